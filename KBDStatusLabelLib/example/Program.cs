using System;
using System.Windows.Forms;
using KBDStatusLabelLib;

namespace KBDStatusLabelExample
{
	/// <summary>
	/// Puts a KBDStatusLabel on a form and starts it. The command line names the terminal type
	/// and the modes to switch on, for example "Jet alpha blue".
	/// </summary>
	public class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			KBDStatusLabel Status = new KBDStatusLabel();
			if(args.Length > 0)
				Status.TerminalType = (TerminalTypes)Enum.Parse(typeof(TerminalTypes), args[0], true);
			Status.AlphaModeOff();
			Status.YellowModeOff();
			Status.BlueModeOff();
			foreach(string Mode in args)
			{
				if(Mode == "alpha") Status.AlphaModeOn();
				if(Mode == "yellow") Status.YellowModeOn();
				if(Mode == "blue") Status.BlueModeOn();
			}
			Form StatusForm = new Form();
			StatusForm.Text = "KBDStatusLabel " + Status.TerminalType;
			StatusForm.Controls.Add(Status);
			Status.Start();
			Application.Run(StatusForm);
		}
	}
}
