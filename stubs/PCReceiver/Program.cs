// Stand-in for the PC that receives the terminal's scans: listens on TCP port 51237, echoes each
// received line back exactly, CR LF included, as the acknowledgement that TCPMessage waits for,
// and prints each line it received. One connection at a time, until the program is stopped.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

public class PCReceiver
{
	public static void Main(string[] args)
	{
		TcpListener Listener = new TcpListener(IPAddress.Any, 51237);
		Listener.Start();
		Console.WriteLine("Listening on port 51237");
		while(true)
		{
			using(TcpClient Client = Listener.AcceptTcpClient())
			using(NetworkStream Stream = Client.GetStream())
			{
				StreamReader Reader = new StreamReader(Stream, Encoding.ASCII);
				string Line;
				while((Line = Reader.ReadLine()) != null)
				{
					byte[] Echo = Encoding.ASCII.GetBytes(Line + "\r\n");
					Stream.Write(Echo, 0, Echo.Length);
					Console.WriteLine(Line);
				}
			}
		}
	}
}
