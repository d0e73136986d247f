/*
 * Builds scan files with Helpers.ScanFile and PLU files from Helpers.PLURecord in temporary files,
 * then drives UserFile and PLUFile through their public calls and checks the current record that
 * each call leaves behind. Each test closes its file object before deleting the temporary file.
 */
using System.IO;
using Xunit;

/// <summary>
/// The scan file's records and barcode searches, and the PLU file's binary search.
/// </summary>
public class FileTests
{
	[Fact]
	public void UserFileAppendsReadsBackUpdatesAndDeletesRecords()
	{
		string ScanPath = Helpers.ScanFile("111", "222");
		UserFile Scans = new UserFile(ScanPath);
		Scans.Open();
		Assert.Equal(2, Scans.RecordCount);
		Assert.True(Scans.ReadLastRecord());
		Assert.Equal(Scans.ManipulateBarcode("222", "Unknown"), Scans.CurrUserRec.Barcode);
		Assert.Equal(2.0, Scans.CurrUserRec.Quantity);
		// The scan time is kept so that the check after reopening can show that deleting rewrites
		// barcode and quantity but leaves the time unchanged.
		string Scanned = Scans.CurrUserRec.DateTimeStr;
		// Adds 0.25 to the current last record's quantity of 2, so the second record read back
		// below must hold 2.25.
		Assert.True(Scans.AddToExistingRecord(0.25));
		Assert.True(Scans.ReadFirstRecord() && Scans.ReadNextRecord());
		Assert.Equal(2.25, Scans.CurrUserRec.Quantity);
		// ReadNextRecord left the second and last record current, so that is the one deleted, and
		// ReadLastRecord finds it after reopening.
		Assert.True(Scans.DeleteRecord());
		Scans.Close();

		// Reopening reads the record from disk instead of the in-memory current record, so the
		// checks that follow see what was written.
		Scans.Open();
		Assert.True(Scans.ReadLastRecord());
		Assert.Equal("DELETED", Scans.CurrUserRec.Barcode.Trim());
		Assert.Equal(0.0, Scans.CurrUserRec.Quantity);
		Assert.Equal(Scanned, Scans.CurrUserRec.DateTimeStr);
		Assert.False(Scans.ReadNextRecord());
		Scans.Close();
		File.Delete(ScanPath);
	}

	[Fact]
	public void UserFileFindsNextAndPreviousRecordsWithTheSameBarcode()
	{
		string ScanPath = Helpers.ScanFile("111", "222", "111", "222", "111");
		UserFile Scans = new UserFile(ScanPath);
		Scans.Open();
		// The test expects a key built from " 111 " to match records created from the bare "111".
		string Key = Scans.ManipulateBarcode(" 111 ", "Unknown");
		// The first search stops at record 0, and the next one skips the 222 at record 1 to land
		// on record 2.
		Assert.True(Scans.SeqSearchForFirstBarcode(Key));
		Assert.True(Scans.SeqSearchForNextBarcode(Key));
		Assert.Equal(2, Scans.CurrRecordNb);
		// CheckForNextBarcode must report the 111 at record 4 yet leave record 2, quantity 3,
		// current.
		Assert.True(Scans.CheckForNextBarcode(Key));
		Assert.Equal(2, Scans.CurrRecordNb);
		Assert.Equal(3.0, Scans.CurrUserRec.Quantity);
		Assert.True(Scans.SeqSearchForPrevBarcode(Key));
		Assert.Equal(0, Scans.CurrRecordNb);
		// Record 0 holds the first 111, so there is no earlier one.
		Assert.False(Scans.CheckForPrevBarcode(Key));
		Assert.False(Scans.SeqSearchForFirstBarcode(Scans.ManipulateBarcode("333", "Unknown")));
		Scans.Close();
		File.Delete(ScanPath);
	}

	[Fact]
	public void PLUFileFindsTheFirstAndLastRecordsAndMissesAnAbsentBarcode()
	{
		// The records are written in ascending order of their right-aligned barcodes, which the
		// binary search needs.
		string PLUPath = Path.GetTempFileName();
		File.WriteAllText(PLUPath, Helpers.PLURecord("111", "First", "1.00", "1") +
			Helpers.PLURecord("222", "Second", "2.00", "2") + Helpers.PLURecord("333", "Third", "3.00", "3") +
			Helpers.PLURecord("444", "Last", "4.50", "4"));
		PLUFile Products = new PLUFile(PLUPath);
		Assert.True(Products.Open());
		// The key is padded to the same right-aligned width of 50 as the stored barcodes; 111 and
		// 444 sit at the edges, Low 0 and High 3.
		Assert.True(Products.BinSearchForBarcode(string.Format("{0,50}", "111")));
		Assert.Equal("First", Products.GetDescString());
		Assert.True(Products.BinSearchForBarcode(string.Format("{0,50}", "444")));
		Assert.Equal("Last", Products.GetDescString());
		Assert.Equal("4.50", Products.GetPriceString());
		Assert.Equal("4", Products.GetSOHString());
		// With 250, Mid 1 (222) sets Low to 2 and Mid 2 (333) sets High to 1. With 999, Low climbs
		// through 2, 3 and 4. Both searches end with Low past High.
		Assert.False(Products.BinSearchForBarcode(string.Format("{0,50}", "250")));
		Assert.False(Products.BinSearchForBarcode(string.Format("{0,50}", "999")));
		Products.Close();
		File.Delete(PLUPath);
	}
}
