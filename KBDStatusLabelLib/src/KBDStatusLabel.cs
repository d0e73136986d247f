/*
 * Shows the keyboard's input mode in a Windows Forms label by polling native KBDStatus.dll
 * functions on a timer. Start enables the timer and Stop disables it. Each tick reads the alpha,
 * yellow and blue states and sets the label's text and background color according to TerminalType.
 * TerminalType also decides which native function backs the alpha state: on Skorpio it is the
 * yellow-mode function. The public Is, On and Off methods call the same native functions directly
 * and work without the timer.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace KBDStatusLabelLib
{
	/// <summary>
	/// Summary description for KBDStatusLabel.
	/// </summary>
	public class KBDStatusLabel : System.Windows.Forms.Label
	{
        /// <summary>
        /// Polling period in milliseconds; the field keeps any value assigned, even one that is
        /// zero or negative.
        /// </summary>
        private int intTimerInterval = 300;
        private TerminalTypes ttypeTerminalType = TerminalTypes.Skorpio;

		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timerKbdStatus;
        private datalogic.device.Device device1;

        /// <summary>
        /// A value of zero or less is stored for the getter but not passed to the timer, so after
        /// setting 500 and then 0 the timer still fires every 500 ms.
        /// </summary>
        [System.ComponentModel.DefaultValue(300)]
        public int TimerIntervalMS
        {
            set
            {
                intTimerInterval = value;
                if (timerKbdStatus != null && value > 0)
                {
                    timerKbdStatus.Interval = value;
                }
            }
            get { return intTimerInterval; }
        }
        /// <summary>
        /// Read on every tick and every alpha call, so a change takes effect on the next poll
        /// without restarting the timer.
        /// </summary>
        [System.ComponentModel.DefaultValue(TerminalTypes.Skorpio)]
        public TerminalTypes TerminalType
        {
            set { ttypeTerminalType = value; }
            get { return ttypeTerminalType; }
        }

 
        /// <summary>
        /// Each Get function returns one mode flag and each Set function passes the requested state
        /// for that flag.
        /// </summary>
        [DllImport("KBDStatus.dll")]
        static extern bool DLKBD_GetAlphaMode();
        [DllImport("KBDStatus.dll")]
        static extern bool DLKBD_SetAlphaMode(bool OnOrOff);
        [DllImport("KBDStatus.dll")]
        static extern bool DLKBD_GetYellowMode();
        [DllImport("KBDStatus.dll")]
        static extern bool DLKBD_SetYellowMode(bool OnOrOff);
        [DllImport("KBDStatus.dll")]
        static extern bool DLKBD_GetBlueMode();
        [DllImport("KBDStatus.dll")]
        static extern bool DLKBD_SetBlueMode(bool OnOrOff);

        

		public KBDStatusLabel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // The Forms timer starts disabled, so nothing polls until Start is called; this line
            // only copies the default interval into it.
            timerKbdStatus.Interval = intTimerInterval;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container holds both the timer and the device object, so disposing it disposes
			// them as well.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.timerKbdStatus = new System.Windows.Forms.Timer(this.components);
            this.device1 = new datalogic.device.Device();
            this.components.Add(this.device1);
            this.SuspendLayout();
            // 
            // timerKbdStatus
            // 
            this.timerKbdStatus.Tick += new System.EventHandler(this.timerKbdStatus_Tick);
            // 
            // KBDStatusLabelLib
            // 
            this.ResumeLayout(false);
        }
		#endregion

        /// <summary>
        /// Once enabled, the timer raises timerKbdStatus_Tick on the UI thread every
        /// TimerIntervalMS.
        /// </summary>
        public void Start()
        {
            timerKbdStatus.Enabled = true;
        }
        public void Stop()
        {
            timerKbdStatus.Enabled = false;
        }

        /// <summary>
        /// Within each branch the checks run in order and every match overwrites the text and
        /// color, so the last true check wins: on Skorpio with alpha and blue both on, the label
        /// ends up blue with " Fun".
        /// </summary>
        private void timerKbdStatus_Tick(object sender, EventArgs e)
        {
            if (ttypeTerminalType == TerminalTypes.Skorpio)
            {
                if ( IsAlphaModeOn() )
                {
                    this.BackColor = System.Drawing.Color.Yellow;
                    this.Text = " ABC";
                }
                else
                {
                    this.BackColor = System.Drawing.Color.LightGray;
                    this.Text = " 123";
                }
                if ( IsBlueModeOn() )
                {
                    this.BackColor = System.Drawing.Color.Blue;
                    this.Text = " Fun";
                }
            }
            else if (ttypeTerminalType == TerminalTypes.Jet)
            {
                // On Jet the alpha and numeric states both use light gray, so only the text tells
                // them apart; blue mode shows orange.
                if (IsAlphaModeOn())
                {
                    this.BackColor = System.Drawing.Color.LightGray;
                    this.Text = " ABC";
                }
                else
                {
                    this.BackColor = System.Drawing.Color.LightGray;
                    this.Text = " 123";
                }
                if (IsBlueModeOn())
                {
                    this.BackColor = System.Drawing.Color.Orange;
                    this.Text = " Fun";
                }
            }
            else
            {
                // Every type other than Skorpio and Jet also checks yellow mode, and blue is
                // tested last, so blue overrides yellow when both are on.
                if (IsAlphaModeOn())
                {
                    this.BackColor = System.Drawing.Color.LightGray;
                    this.Text = " ABC";
                }
                else
                {
                    this.BackColor = System.Drawing.Color.LightGray;
                    this.Text = " 123";
                }
                if (IsYellowModeOn())
                {
                    this.BackColor = System.Drawing.Color.Yellow;
                    this.Text = " Fun";
                }
                if (IsBlueModeOn())
                {
                    this.BackColor = System.Drawing.Color.Blue;
                    this.Text = " Fun";
                }
            }
        }

        /// <summary>
        /// On Skorpio the alpha state comes from the yellow-mode function, so IsAlphaModeOn and
        /// IsYellowModeOn return the same answer there.
        /// </summary>
        public bool IsAlphaModeOn()
        {
            if (ttypeTerminalType == TerminalTypes.Skorpio)
            {
                if (KBDStatusLabelLib.KBDStatusLabel.DLKBD_GetYellowMode())
                { return true; }
                else
                { return false; }
            }
            else
            {
                if (KBDStatusLabelLib.KBDStatusLabel.DLKBD_GetAlphaMode())
                { return true; }
                else
                { return false; }
            }
        }
        /// <summary>
        /// Mirrors IsAlphaModeOn, so on Skorpio this sets yellow mode; the native return value is
        /// discarded.
        /// </summary>
        public void AlphaModeOn()
        {
            if (ttypeTerminalType == TerminalTypes.Skorpio)
            { KBDStatusLabelLib.KBDStatusLabel.DLKBD_SetYellowMode(true); }
            else
            { KBDStatusLabelLib.KBDStatusLabel.DLKBD_SetAlphaMode(true); }

        }
        public void AlphaModeOff()
        {
            if (ttypeTerminalType == TerminalTypes.Skorpio)
            { KBDStatusLabelLib.KBDStatusLabel.DLKBD_SetYellowMode(false); }
            else
            { KBDStatusLabelLib.KBDStatusLabel.DLKBD_SetAlphaMode(false); }
        }

        /// <summary>
        /// Reads yellow mode whatever TerminalType is set.
        /// </summary>
        public bool IsYellowModeOn()
        {
            if (KBDStatusLabelLib.KBDStatusLabel.DLKBD_GetYellowMode() == true)
            { return true; }
            else
            { return false; }
        }
        public void YellowModeOn()
        {
            KBDStatusLabelLib.KBDStatusLabel.DLKBD_SetYellowMode(true);
        }
        public void YellowModeOff()
        {
            KBDStatusLabelLib.KBDStatusLabel.DLKBD_SetYellowMode(false);
        }

        public bool IsBlueModeOn()
        {
            if (KBDStatusLabelLib.KBDStatusLabel.DLKBD_GetBlueMode() == true)
            { return true; }
            else
            { return false; }
        }
        public void BlueModeOn()
        {
            KBDStatusLabelLib.KBDStatusLabel.DLKBD_SetBlueMode(true);
        }
        public void BlueModeOff()
        {
            KBDStatusLabelLib.KBDStatusLabel.DLKBD_SetBlueMode(false);
        }

 }


    /// <summary>
    /// Only Skorpio and Jet get their own branches in the tick handler; the other three values all
    /// take the shared else path.
    /// </summary>
    public enum TerminalTypes
    {
        Memor = 0,
        Skorpio = 1,
        Jet = 2,
        Kyman = 3,
        Viper = 4
    }
}
