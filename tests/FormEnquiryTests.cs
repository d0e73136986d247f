/*
 * Opens FormEnquiry on temporary scan and PLU files and drives it by invoking its private key and
 * click handlers through reflection, as keypad events would. Helpers.Answer answers any MessageBox
 * and collects its text. Each test checks the labels the form shows, and some reread the scan file
 * to see what was stored. Dispose closes the form and both files before it deletes the files.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JustScanCE;
using Xunit;

/// <summary>
/// The View Scanned Items screen as the start joins it, on a scan file of Milk, Bread, a barcode
/// the PLU file lacks, and Milk again, with quantities 1 to 4.
/// </summary>
public class FormEnquiryTests : IDisposable
{
	/// <summary>
	/// Milk and Bread are in the PLU file that the constructor writes. Unlisted is not, so it
	/// reaches the not-on-file text.
	/// </summary>
	const string Milk = "9300601123456", Bread = "9310072000015", Unlisted = "5000000000001";
	/// <summary>
	/// xUnit creates a new instance for each test, so every test gets its own scan file with
	/// quantities 1 to 4.
	/// </summary>
	string ScanPath = Helpers.ScanFile(Milk, Bread, Unlisted, Milk);
	string PLUPath = Path.GetTempFileName();
	UserFile Scans;
	PLUFile Products;
	FormEnquiry Enquiry;

	public FormEnquiryTests()
	{
		File.WriteAllText(PLUPath, Helpers.PLURecord(Milk, "Milk 2L", "3.50", "24") +
			Helpers.PLURecord(Bread, "Bread", "2.80", "12"));
	}

	public void Dispose()
	{
		if (Enquiry != null && !Enquiry.IsDisposed)
			Enquiry.Close();
		if (Scans != null)
			Scans.Close();
		if (Products != null)
			Products.Close();
		File.Delete(ScanPath);
		File.Delete(PLUPath);
	}

	/// <summary>
	/// The two flags are passed as Program.Main derives them from its arguments. The PLU file is
	/// opened either way, so Dispose can close it.
	/// </summary>
	void Open(bool AllowFractions, bool UsePLUFile)
	{
		Scans = new UserFile(ScanPath);
		Scans.Open();
		Products = new PLUFile(PLUPath);
		Products.Open();
		Enquiry = new FormEnquiry(Scans, Products, AllowFractions, UsePLUFile);
		Enquiry.Show();
	}

	string Shown(string Name)
	{
		return Helpers.Field<Control>(Enquiry, Name).Text;
	}

	bool Visible(string Name)
	{
		return Helpers.Field<Control>(Enquiry, Name).Visible;
	}

	/// <summary>
	/// Invokes a named KeyDown handler with the form as sender and returns the text of every
	/// MessageBox it showed, each answered with Answer.
	/// </summary>
	string Key(string Handler, Keys Pressed, DialogResult Answer = DialogResult.OK)
	{
		return Helpers.Answer(Answer, () => Helpers.Call(Enquiry, Handler, Enquiry, new KeyEventArgs(Pressed)));
	}

	string Enter(string Box, string Typed)
	{
		Helpers.Field<TextBox>(Enquiry, Box).Text = Typed;
		return Key(Box + "_KeyDown", Keys.Return);
	}

	/// <summary>
	/// Closes the scan file before reading, so the line returned is what reached the disk.
	/// </summary>
	string StoredRecord(int RecordNb)
	{
		Scans.Close();
		return File.ReadAllLines(ScanPath)[RecordNb];
	}

	[Fact]
	public void OpeningShowsTheLastRecordWithItsProductDetails()
	{
		Open(false, true);
		Assert.Equal(Milk, Shown("labelBarcode"));
		// With fractions off, the fourth record's quantity shows as 4; the next test shows 4.000
		// with fractions on.
		Assert.Equal("4", Shown("labelQty"));
		Assert.Matches(@"^\d\d/\d\d/\d\d \d\d:\d\d:\d\d$", Shown("labelDateTime"));
		// Reads as current record number over record count.
		Assert.Equal("4/4", Shown("labelRecCount"));
		Assert.Equal("Milk 2L", Shown("labelDescription"));
		Assert.Equal("3.50", Shown("labelPrice"));
		Assert.Equal("24", Shown("labelSoH"));
	}

	[Fact]
	public void WithoutPLUFileProductFieldsAreHiddenAndFractionsShowThreeDecimals()
	{
		Open(true, false);
		Assert.Equal("4.000", Shown("labelQty"));
		Assert.False(Visible("labelDescription") || Visible("labelPrice") || Visible("labelSoH"));
	}

	[Fact]
	public void TypedBarcodeShowsItsFirstRecordAndNextPreviousMoveBetweenItsRecords()
	{
		Open(false, true);
		// An empty return means no MessageBox appeared. The first Milk record is record 1 of 4.
		Assert.Equal("", Enter("textBoxBarcode", Milk));
		Assert.Equal("1/4", Shown("labelRecCount"));
		// F4 moves on to the other Milk record, 4, and F3 moves back to record 1.
		Key("FormEnquiry_KeyDown", Keys.F4);
		Assert.Equal("4/4", Shown("labelRecCount"));
		Key("FormEnquiry_KeyDown", Keys.F3);
		Assert.Equal("1/4", Shown("labelRecCount"));
		// An empty entry leaves the current record in place.
		Assert.Equal("", Enter("textBoxBarcode", ""));
		Assert.Equal("1/4", Shown("labelRecCount"));
		// A barcode that was never scanned brings a message and clears the barcode label.
		Assert.Contains("Item has not been scanned", Enter("textBoxBarcode", "12345"));
		Assert.Equal("", Shown("labelBarcode"));
	}

	[Fact]
	public void ScanWhileBarcodeBoxHasFocusLooksItUp()
	{
		Open(false, true);
		Helpers.Field<TextBox>(Enquiry, "textBoxBarcode").Focus();
		// Reads the event's private static backing field; it is non-null only if opening the form
		// subscribed a handler.
		BLLaserScanner2.ScannedEventHandler Scanned = (BLLaserScanner2.ScannedEventHandler)typeof(BLLaserScanner2)
			.GetField("Scanned", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		Assert.NotNull(Scanned);
		// Raised on another thread, as the scanner raises it. The labels change only while
		// PumpUntil runs this thread's message loop, ending on Bread, record 2.
		new Thread(() => Scanned(Bread, "EAN13")).Start();
		Assert.True(Helpers.PumpUntil(() => Shown("labelRecCount") == "2/4"));
		Assert.Equal("Bread", Shown("labelDescription"));
	}

	[Fact]
	public void ArrowKeysMoveThroughTheFileInOrder()
	{
		Open(false, true);
		// Left goes to the first record, Down to the next, Right to the last, and Up to the
		// previous one, which is Unlisted, record 3.
		Key("FormEnquiry_KeyDown", Keys.Left);
		Assert.Equal("1/4", Shown("labelRecCount"));
		Key("FormEnquiry_KeyDown", Keys.Down);
		Assert.Equal("2/4", Shown("labelRecCount"));
		Key("FormEnquiry_KeyDown", Keys.Right);
		Assert.Equal("4/4", Shown("labelRecCount"));
		Key("FormEnquiry_KeyDown", Keys.Up);
		Assert.Equal(Unlisted, Shown("labelBarcode"));
		Assert.Equal("Item not on file", Shown("labelDescription"));
	}

	[Fact]
	public void ChangeQtyWritesTheNewTotalAndRefusesBadInput()
	{
		Open(false, true);
		// F2 opens quantity entry. With fractions off, 2.5 is refused as well as text.
		Key("FormEnquiry_KeyDown", Keys.F2);
		Assert.Contains("Invalid Quantity", Enter("textBoxQty", "abc"));
		Assert.Contains("Must be an integer", Enter("textBoxQty", "2.5"));
		Helpers.Field<TextBox>(Enquiry, "textBoxQty").Text = "9";
		// Escape abandons the typed 9, leaves the quantity at 4 and hides the box.
		Key("textBoxQty_KeyDown", Keys.Escape);
		Assert.Equal("4", Shown("labelQty"));
		Assert.False(Visible("textBoxQty"));
		Key("FormEnquiry_KeyDown", Keys.F2);
		Assert.Equal("", Enter("textBoxQty", "7"));
		Assert.Equal("7", Shown("labelQty"));
		// Record 3, counted from zero and so the second Milk, holds its quantity in the 11
		// characters from column 50, right-aligned with three decimals even with fractions off.
		Assert.Equal("      7.000", StoredRecord(3).Substring(50, 11));
	}

	[Fact]
	public void FractionalQtyIsTakenWhenFractionsAreAllowed()
	{
		Open(true, false);
		// The click handler starts the same quantity entry as F2.
		Helpers.Call(Enquiry, "BtnChangeQty_Click", null, null);
		Assert.Equal("", Enter("textBoxQty", "2.5"));
		Assert.Equal("      2.500", StoredRecord(3).Substring(50, 11));
	}

	[Fact]
	public void DeleteAsksAndYesMarksTheRecordDeleted()
	{
		Open(false, true);
		Enter("textBoxBarcode", Milk);
		// No leaves the record untouched. Yes clears the shown fields and hides btnNext.
		Assert.Contains("Delete barcode", Key("FormEnquiry_KeyDown", Keys.F5, DialogResult.No));
		Assert.Equal(Milk, Shown("labelBarcode"));
		Key("FormEnquiry_KeyDown", Keys.F5, DialogResult.Yes);
		Assert.Equal("", Shown("labelBarcode") + Shown("labelDescription") + Shown("labelPrice"));
		Assert.False(Visible("btnNext"));
		// The 18 characters from column 43 are the end of the right-aligned barcode field,
		// DELETED, followed by the 11-character quantity.
		Assert.Equal("DELETED      0.000", StoredRecord(0).Substring(43, 18));
	}

	[Fact]
	public void CloseButtonAndEscapeEndTheScreenAndTheProgram()
	{
		Open(false, true);
		Helpers.Call(Enquiry, "buttonClose_Click", null, null);
		Assert.True(Enquiry.IsDisposed);

		// Main runs its own message loop and returns only when its form closes, so this timer
		// presses Escape in the barcode box from inside that loop.
		System.Windows.Forms.Timer Escape = new System.Windows.Forms.Timer();
		Escape.Interval = 50;
		Escape.Tick += delegate
		{
			Escape.Stop();
			// The first form is already disposed, so the one Main opened is the only open form.
			Enquiry = (FormEnquiry)Application.OpenForms[0];
			Key("textBoxBarcode_KeyDown", Keys.Escape);
		};
		Escape.Start();
		Program.Main(new string[] { ScanPath, PLUPath });
		Escape.Dispose();
		// Main has returned and no forms remain, so Escape closed the screen and ended the
		// program.
		Assert.Empty(Application.OpenForms);
	}
}
