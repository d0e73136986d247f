// Stand-in for the terminal's laser scanner. Each line on standard input, "barcode [symbology]",
// is one trigger pull. It is raised on a background thread, as the real scanner's event comes off
// the UI thread, and only while the scanner is enabled; a line read while disabled is dropped.
using System;
using System.Threading;

public class BLLaserScanner2
{
	public delegate void ScannedEventHandler(string BarcodeStr, string Symbology);
	public static event ScannedEventHandler Scanned;
	private static bool Enabled = false;

	static BLLaserScanner2()
	{
		Thread Trigger = new Thread(new ThreadStart(ReadTriggers));
		Trigger.IsBackground = true;
		Trigger.Start();
	}

	public static void ScannerEnable()
	{
		Enabled = true;
	}

	public static void ScannerDisable()
	{
		Enabled = false;
	}

	private static void ReadTriggers()
	{
		string Line;
		while((Line = Console.In.ReadLine()) != null)
		{
			string[] Parts = Line.Trim().Split(new char[] {' '}, 2);
			ScannedEventHandler Handler = Scanned;
			if(Enabled && Handler != null && Parts[0].Length > 0)
				Handler(Parts[0], (Parts.Length > 1) ? Parts[1] : "Unknown");
		}
	}
}
