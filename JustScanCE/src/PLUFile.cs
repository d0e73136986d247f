using System;
using System.IO;
using System.Windows.Forms;
using System.Text;

/// <summary>
/// Fixed-length product file that the PC hands the terminal, sorted by barcode and searched
/// through one current record that every read overwrites.
/// </summary>
public  class  PLUFile
{
	private const int BARCODELEN = 50;
	private const int DESCLEN = 50;
	private const int PRICELEN = 11;
	/// <summary>
	/// Each record is 124 bytes: barcode 50, right-aligned and space-padded as the scan file
	/// writes it, description 50, price 11, stock on hand 11, then CR LF.
	/// </summary>
	private const int PLURECLEN = (BARCODELEN+DESCLEN+PRICELEN+PRICELEN+2);

	private string PLUFilename;				// The file name
	private FileStream fsPLU;				// The file object
	public long CurrRecordNb;				// The index of the current record
	public long RecordCount;				// The number of records in the file
	public PLUMemRecord CurrPLURec;			// The current record buffer

	public class PLUMemRecord
	{
		public string  Barcode;
		public string  Description;
		public string  Price;
		public string  StockOnHand;
	}

	public PLUFile(string Filename)
	{
		PLUFilename = Filename;
		fsPLU = null;
		CurrRecordNb = 0;
		RecordCount = 0;
	}

	public bool Open()
	{
		CurrRecordNb = 0;
		try
		{
			fsPLU = File.Open(PLUFilename, FileMode.Open, FileAccess.Read);
			RecordCount = fsPLU.Length / PLURECLEN;
			InitCurrPLURec();
			return(true);
		}
		catch
		{
			RecordCount = 0;
			return(false);
		}
	}

	public void Close()
	{
		if(fsPLU != null)
			fsPLU.Close();
	}

	private bool ReadRecord(long RecordNb)
	{
		try
		{
			Encoding enc = Encoding.ASCII;
			byte[] rec = new byte[PLURECLEN];
			fsPLU.Seek(RecordNb*PLURECLEN, SeekOrigin.Begin);
			fsPLU.Read(rec, 0, PLURECLEN);
			string PLURecStr = enc.GetString(rec, 0, PLURECLEN);
			CurrPLURec.Barcode = PLURecStr.Substring(0, BARCODELEN);
			PLURecStr = PLURecStr.Remove(0, BARCODELEN);
			CurrPLURec.Description = PLURecStr.Substring(0, DESCLEN).Trim();
			PLURecStr = PLURecStr.Remove(0, DESCLEN);
			CurrPLURec.Price = PLURecStr.Substring(0, PRICELEN).Trim();
			PLURecStr = PLURecStr.Remove(0, PRICELEN);
			CurrPLURec.StockOnHand = PLURecStr.Substring(0, PRICELEN).Trim();
			CurrRecordNb = RecordNb;
			return(true);
		}
		catch
		{
			MessageBox.Show("Error Reading PLU File", "Error", MessageBoxButtons.OK, 
				MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			return(false);
		}
	}

	public bool BinSearchForBarcode(string SearchKey)
	{
		// Makes the found record current; the key is padded to 50 as ManipulateBarcode pads it
		long Low = 0;
		long High = RecordCount-1;
		while(Low <= High)
		{
			long Mid = (Low+High)/2;
			if(!ReadRecord(Mid))
				return(false);
			int Cmp = string.CompareOrdinal(SearchKey, CurrPLURec.Barcode);
			if(Cmp == 0)
				// Found matching barcode
				return(true);
			if(Cmp < 0)
				High = Mid-1;
			else
				Low = Mid+1;
		}
		return(false);
	}

	public void InitCurrPLURec()
	{
		CurrPLURec = new PLUMemRecord();
		CurrPLURec.Barcode = "";
		CurrPLURec.Description = "";
		CurrPLURec.Price = "";
		CurrPLURec.StockOnHand = "";
	}

	public string GetDescString()
	{
		return(CurrPLURec.Description);
	}

	public string GetPriceString()
	{
		return(CurrPLURec.Price);
	}

	public string GetSOHString()
	{
		return(CurrPLURec.StockOnHand);
	}
}
