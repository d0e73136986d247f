namespace JustScanCE
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// "JustScanCE scans.dat [plu.dat] [fractions]" opens the View Scanned Items screen on the scan
    /// file; "JustScanCE send scans.dat" sends each record line of the scan file to the PC.
    /// </summary>
    public class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            if ((args.Length == 2) && (args[0] == "send"))
            {
                TCPMessage TheTCPMessage = new TCPMessage();
                if (TheTCPMessage.ConnectToHost())
                {
                    foreach (string Line in File.ReadAllLines(args[1]))
                    {
                        if (!TheTCPMessage.SendMessage(Line))
                        {
                            break;
                        }
                    }
                }
                return;
            }
            bool AllowFractions = Array.IndexOf(args, "fractions") > 0;
            UserFile TheUserFile = new UserFile(args[0]);
            PLUFile ThePLUFile = null;
            bool UsePLUFile = false;
            TheUserFile.Open();
            if ((args.Length > 1) && (args[1] != "fractions"))
            {
                ThePLUFile = new PLUFile(args[1]);
                UsePLUFile = ThePLUFile.Open();
            }
            Application.Run(new FormEnquiry(TheUserFile, ThePLUFile, AllowFractions, UsePLUFile));
            TheUserFile.Close();
            if (ThePLUFile != null)
            {
                ThePLUFile.Close();
            }
        }
    }
}
