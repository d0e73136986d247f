/*
 * Checks KBDStatusLabel through its public mode switches and through its private timer and tick
 * handler, which Helpers reaches. Each test starts on a Jet terminal with alpha, yellow and blue
 * modes off, and checks the Text and BackColor that a tick sets, calling the tick directly or
 * waiting for it with PumpUntil.
 */
using System.Drawing;
using System.Windows.Forms;
using KBDStatusLabelLib;
using Xunit;

public class KBDStatusLabelTests
{
	KBDStatusLabel Status = new KBDStatusLabel();

	/// <summary>
	/// The modes are read back through the keypad driver, which the whole process shares, so each
	/// test clears them first.
	/// </summary>
	public KBDStatusLabelTests()
	{
		Status.TerminalType = TerminalTypes.Jet;
		Status.AlphaModeOff();
		Status.YellowModeOff();
		Status.BlueModeOff();
	}

	void Tick(TerminalTypes Type, string Text, Color Colour)
	{
		Status.TerminalType = Type;
		Helpers.Call(Status, "timerKbdStatus_Tick", null, null);
		Assert.Equal(Text, Status.Text);
		Assert.Equal(Colour, Status.BackColor);
	}

	[Fact]
	public void StartedLabelShowsKeypadStateOnEachTickUntilStopped()
	{
		Timer Ticker = Helpers.Field<Timer>(Status, "timerKbdStatus");
		Status.TimerIntervalMS = 20;
		// Setting 0 after 20 leaves the interval at 20, so a zero interval is ignored.
		Status.TimerIntervalMS = 0;
		Assert.Equal(20, Ticker.Interval);
		Status.TerminalType = TerminalTypes.Skorpio;
		Status.AlphaModeOn();
		Status.Start();
		Assert.True(Helpers.PumpUntil(() => Status.Text == " ABC"));
		Assert.Equal(Color.Yellow, Status.BackColor);
		Status.BlueModeOn();
		Assert.True(Helpers.PumpUntil(() => Status.Text == " Fun"));
		// Once stopped, no tick runs, so clearing blue leaves " Fun" shown; this PumpUntil is
		// expected to run its full five seconds.
		Status.Stop();
		Status.BlueModeOff();
		Helpers.PumpUntil(() => Status.Text != " Fun");
		Assert.Equal(" Fun", Status.Text);
		Status.Start();
		// Dispose must leave the timer stopped even though Start was just called.
		Status.Dispose();
		Assert.False(Ticker.Enabled);
	}

	[Fact]
	public void ModesSwitchAndReadBackThroughTheDriverAndSkorpioAlphaIsYellow()
	{
		Status.AlphaModeOn();
		Assert.True(Status.IsAlphaModeOn());
		Assert.False(Status.IsYellowModeOn());
		Status.AlphaModeOff();
		Assert.False(Status.IsAlphaModeOn());
		Status.YellowModeOn();
		Status.BlueModeOn();
		Assert.True(Status.IsYellowModeOn() && Status.IsBlueModeOn());
		Status.YellowModeOff();
		Status.BlueModeOff();
		Assert.False(Status.IsYellowModeOn() || Status.IsBlueModeOn());

		// On Skorpio, alpha mode reads back as yellow, and turning yellow off clears alpha as
		// well.
		Status.TerminalType = TerminalTypes.Skorpio;
		Status.AlphaModeOn();
		Assert.True(Status.IsYellowModeOn());
		Status.YellowModeOff();
		Assert.False(Status.IsAlphaModeOn());
	}

	[Fact]
	public void TickGivesBlueOverYellowOverAlphaInEachTerminalsColours()
	{
		Tick(TerminalTypes.Memor, " 123", Color.LightGray);
		Status.AlphaModeOn();
		Tick(TerminalTypes.Memor, " ABC", Color.LightGray);
		Status.YellowModeOn();
		// Yellow wins over alpha. Memor and Skorpio colour it yellow, while Jet keeps light gray.
		Tick(TerminalTypes.Memor, " Fun", Color.Yellow);
		Tick(TerminalTypes.Jet, " ABC", Color.LightGray);
		Tick(TerminalTypes.Skorpio, " ABC", Color.Yellow);
		Status.BlueModeOn();
		// Blue wins over yellow, coloured orange on Jet and blue on the others.
		Tick(TerminalTypes.Memor, " Fun", Color.Blue);
		Tick(TerminalTypes.Jet, " Fun", Color.Orange);
		Tick(TerminalTypes.Skorpio, " Fun", Color.Blue);
	}
}
