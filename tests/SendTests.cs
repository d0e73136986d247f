/*
 * Runs Program.Main's send path and TCPMessage against listeners on port 51237: the PCReceiver
 * program, or small loopback listeners that echo once or answer with a different line.
 * Helpers.Answer answers the connection and retry prompts, so a failure ends the test instead of
 * waiting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using JustScanCE;
using Xunit;

/// <summary>
/// Sending the scan file to the PC through TCPMessage; ppp_peer must point at this machine.
/// </summary>
public class SendTests : IDisposable
{
	/// <summary>
	/// With three records, PCReceiver prints its listening line and then three received lines, four
	/// lines in all.
	/// </summary>
	string ScanPath = Helpers.ScanFile("9300601123456", "9310072000015", "5000000000001");

	public void Dispose()
	{
		File.Delete(ScanPath);
	}

	[Fact]
	public void SendDeliversEveryRecordLineToThePCInOrder()
	{
		List<string> Received = new List<string>();
		Process PC = new Process();
		PC.StartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PCReceiver.exe");
		PC.StartInfo.UseShellExecute = false;
		PC.StartInfo.RedirectStandardOutput = true;
		// Output arrives on another thread, so every access to Received takes the lock.
		PC.OutputDataReceived += (Sender, Line) => { lock (Received) if (Line.Data != null) Received.Add(Line.Data); };
		PC.Start();
		PC.BeginOutputReadLine();
		try
		{
			// The first printed line is the listening message, so the listener is up before the
			// send begins.
			Assert.True(Helpers.PumpUntil(() => { lock (Received) return Received.Count == 1; }));
			// No answers any prompt, and an empty result shows that none appeared during the send.
			Assert.Equal("", Helpers.Answer(DialogResult.No, () => Program.Main(new string[] { "send", ScanPath })));
			// Waits without asserting; the comparison below reports any line that is missing.
			Helpers.PumpUntil(() => { lock (Received) return Received.Count == 4; });
		}
		finally
		{
			PC.Kill();
		}
		lock (Received)
			Assert.Equal(File.ReadAllLines(ScanPath), Received.GetRange(1, Received.Count - 1));
	}

	[Fact]
	public void ConnectFailureAsksAndNoEndsTheSend()
	{
		// With nothing listening, the connect fails, and answering No must end the send after that
		// one prompt.
		string Shown = Helpers.Answer(DialogResult.No, () => Program.Main(new string[] { "send", ScanPath }));
		Assert.StartsWith("Failed to connect to host ", Shown);
		Assert.Single(Shown.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
	}

	[Fact]
	public void YesAfterAFailedConnectConnectsAgainOnceThePCListens()
	{
		// The timer starts this listener only on a tick, which runs while the failed connect's
		// MessageBox pumps messages. Yes then retries against a live listener.
		TcpListener PC = new TcpListener(IPAddress.Loopback, 51237);
		Thread Echo = new Thread(() =>
		{
			using (Socket Terminal = PC.AcceptSocket())
			{
				byte[] Line = new byte[1024];
				// Echoes the bytes of a single Receive, which has to stand as the whole
				// acknowledgement.
				Terminal.Send(Line, Terminal.Receive(Line), SocketFlags.None);
			}
		});
		System.Windows.Forms.Timer StartPC = new System.Windows.Forms.Timer();
		StartPC.Interval = 10;
		StartPC.Tick += delegate { StartPC.Stop(); PC.Start(); Echo.Start(); };
		StartPC.Start();
		TCPMessage Message = new TCPMessage();
		try
		{
			Assert.StartsWith("Failed to connect to host ", Helpers.Answer(DialogResult.Yes, () => Assert.True(Message.ConnectToHost())));
			Assert.True(Message.SendMessage("9300601123456"));
		}
		finally
		{
			StartPC.Dispose();
			PC.Stop();
			Echo.Join();
		}
	}

	[Fact]
	public void EchoThatDiffersIsNotTakenAsTheAcknowledgement()
	{
		TcpListener PC = new TcpListener(IPAddress.Loopback, 51237);
		PC.Start();
		Thread Answerer = new Thread(() =>
		{
			using (Socket Terminal = PC.AcceptSocket())
			{
				byte[] Line = new byte[1024];
				Terminal.Receive(Line);
				// A different line must not count as the echo: SendMessage asks to retry and,
				// answered No, returns false.
				Terminal.Send(Encoding.ASCII.GetBytes("something else\r\n"));
			}
		});
		Answerer.Start();
		try
		{
			TCPMessage Message = new TCPMessage();
			Assert.True(Message.ConnectToHost());
			string Shown = Helpers.Answer(DialogResult.No, () => Assert.False(Message.SendMessage("9300601123456")));
			// Exactly one prompt was shown.
			Assert.Equal("No response from PC. Retry?|", Shown);
		}
		finally
		{
			PC.Stop();
			Answerer.Join();
		}
	}
}
