using System.Media;
using KBDStatusLabelLib;

/// <summary>
/// The terminal's beeper and keypad as the screens use them.
/// </summary>
public class DeviceSpecific
{
	public static void BadBeep()
	{
		SystemSounds.Hand.Play();
	}

	public static void KeyboardAlphaModeOff()
	{
		new KBDStatusLabel().AlphaModeOff();
	}
}
