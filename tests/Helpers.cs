using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

// The forms, the keypad driver and port 51237 are shared by the whole process.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Answers the MessageBoxes a test reaches, so no test can hang, and reaches a form's controls and
/// handlers as its events would.
/// </summary>
static class Helpers
{
	const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

	/// <summary>
	/// Runs Act on this thread, answers each MessageBox it shows, and returns their texts.
	/// </summary>
	public static string Answer(DialogResult Answer, Action Act)
	{
		string Shown = "";
		Timer Answerer = new Timer();
		Answerer.Interval = 50;
		Answerer.Tick += delegate
		{
			foreach (Form Box in Application.OpenForms)
			{
				if (Box.GetType().Name == "MessageBoxForm")
				{
					Shown += Box.GetType().GetField("msgbox_text", Private).GetValue(Box) + "|";
					Box.DialogResult = Answer;
					break;
				}
			}
		};
		Answerer.Start();
		try { Act(); }
		finally { Answerer.Dispose(); }
		return Shown;
	}

	/// <summary>
	/// Pumps this thread's messages until Done or five seconds have passed.
	/// </summary>
	public static bool PumpUntil(Func<bool> Done)
	{
		Stopwatch Waited = Stopwatch.StartNew();
		while (!Done() && Waited.ElapsedMilliseconds < 5000)
			Application.DoEvents();
		return Done();
	}

	public static T Field<T>(object Owner, string Name)
	{
		return (T)Owner.GetType().GetField(Name, Private).GetValue(Owner);
	}

	public static void Call(object Owner, string Name, params object[] Args)
	{
		Owner.GetType().GetMethod(Name, Private).Invoke(Owner, Args);
	}

	public static string PLURecord(string Barcode, string Description, string Price, string SoH)
	{
		return String.Format("{0,50}{1,50}{2,11}{3,11}\r\n", Barcode, Description, Price, SoH);
	}

	/// <summary>
	/// A scan file written through UserFile, one record per barcode with quantities 1, 2, 3 ...
	/// </summary>
	public static string ScanFile(params string[] Barcodes)
	{
		string Path = System.IO.Path.GetTempFileName();
		UserFile Scans = new UserFile(Path);
		Scans.Open();
		for (int i = 0; i < Barcodes.Length; i++)
			Scans.CreateNewRecord(Barcodes[i], i + 1, "", "", "");
		Scans.Close();
		return Path;
	}
}
