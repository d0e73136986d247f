/*
 * Sends text lines over TCP to a host found by resolving a fixed name, and treats the same line
 * coming back as the acknowledgement. ConnectToHost resolves the address and then replaces the
 * socket with a newly connected one. SendMessage needs that connected socket: it adds CRLF, sends,
 * and compares one read of the reply with what was sent. The failures these methods catch ask the
 * user through a Yes/No box, where No returns false and Yes tries again.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.Text;
using System.Windows.Forms;

	public class TCPMessage
	{
		private IPHostEntry TheIPHost;
		private IPEndPoint remoteEndPoint;
		private Socket SockClient = null;
		
		private int ServIPPort = 51237;

		public TCPMessage()
		{
			if(SockClient == null)
				SockClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		}


		private bool GetHostIPAddress()
		{
			bool RetOk = false;
			while(!RetOk)
			{
				try
				{
					// A failed lookup, or an empty address list throwing on index 0, goes to the
					// catch; the loop repeats until a lookup succeeds or the user answers No.
					TheIPHost = Dns.GetHostEntry("ppp_peer");
					// Gets the first IP address in the list
					IPAddress addr = TheIPHost.AddressList[0];
				  	remoteEndPoint = new IPEndPoint(addr, ServIPPort);
					RetOk = true;
				}
				catch 
				{
					if(MessageBox.Show("PDT Not Connected. Retry?", "Error", 
					MessageBoxButtons.YesNo, MessageBoxIcon.Question, 
					MessageBoxDefaultButton.Button1) == DialogResult.No)
					{
						return(false);
					}
				}
			}
			return(true);
		}

		public bool ConnectToHost()
		{
			if(!GetHostIPAddress())
				return(false);
			try
			{
				// A closed socket cannot be reused, so the old one is closed and a new one is
				// created on every connect attempt.
				SockClient.Close();
				SockClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				SockClient.Connect(remoteEndPoint);
			}
			catch(SocketException se)
			{
				SockClient.Close();
				// Answering Yes tries the connect again.
				if(MessageBox.Show("Failed to connect to host "+se.Message, "Error", 
					MessageBoxButtons.YesNo, MessageBoxIcon.Question, 
					MessageBoxDefaultButton.Button1) == DialogResult.No)
				{
					return(false);
				}
				// Retrying re-enters the whole method, so the name is resolved again on each
				// attempt, and each Yes adds a stack frame.
				return(ConnectToHost());
			}


			if(!SockClient.Connected)
			{
				SockClient.Close();
				if(MessageBox.Show("Failed to connect to host (2)", "Error", 
					MessageBoxButtons.YesNo, MessageBoxIcon.Question, 
					MessageBoxDefaultButton.Button1) == DialogResult.No)
				{
					return(false);
				}
				return(ConnectToHost());
			}
			return(true);
		}

		public bool SendMessage(string OutMessage)
		{
	
			string InString;
			int nBytesRead;
			bool RecOk = false;

			while(!RecOk)
			{
				try
				{
					string Msg = String.Format("{0}\r\n", OutMessage);
					byte[] message = Encoding.ASCII.GetBytes(Msg);

					SockClient.Send(message);

					// Now wait for the ack back
					byte[] InBytes = new Byte[1024];
					// Only one Receive of up to 1024 bytes is compared, and it must equal the sent
					// text exactly, CRLF included: sending "ABC" expects the 5 bytes "ABC\r\n".
					nBytesRead = SockClient.Receive(InBytes);
					InString = Encoding.ASCII.GetString(InBytes, 0, nBytesRead);
					if(Msg == InString)
						return(true);
					else
						if(MessageBox.Show("No response from PC. Retry?", "Error", 
							MessageBoxButtons.YesNo, MessageBoxIcon.Question, 
							MessageBoxDefaultButton.Button1) == DialogResult.No)
							return(false);
				}
				catch (SocketException se)
				{
					if(MessageBox.Show("Failed to send. Retry?\r\n("+
						se.Message+")", "Retry", 
						MessageBoxButtons.YesNo, MessageBoxIcon.Question, 
						MessageBoxDefaultButton.Button1) == DialogResult.No)
						return(false);
					else
						if(!ConnectToHost())
							return(false);
				}
			}
			return(true);
		}
	}
