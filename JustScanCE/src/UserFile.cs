using System;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Globalization;

/// <summary>
/// Fixed-length record file of scans, browsed through one current record that every read
/// overwrites.
/// </summary>
public  class  UserFile
{
	private const int DESCLEN = 50;
	private const int PRICELEN = 11;
	private const int DATETIMELEN = 17;
	/// <summary>
	/// Each record is 152 bytes: barcode 50, quantity 11, description 50, price 11, stock on hand
	/// 11, timestamp 17, then CR LF; record N starts at byte N*152.
	/// </summary>
	private const int USERRECLEN = (50+11+DESCLEN+PRICELEN+PRICELEN+DATETIMELEN+2);
	public int BARCODELEN = 50;
	public int QUANTLEN = 11;

	// File for scanned data
	private string UserFilename;			// The file name
	private FileStream fsUser;				// The file object
	public long CurrRecordNb;				// The index of the current record
	public long RecordCount;				// The number of records in the file
	public string UserRecStr;				// String containing current records text
	public UserMemRecord CurrUserRec;		// The current record buffer

    public class UserMemRecord
    {
        public string  Barcode;
        public double  Quantity;
        public string  Description;
        public string  Price;
        public string  StockOnHand;
        public string  DateTimeStr;
    }
	
	public UserFile(string Filename)
	{
		UserFilename = Filename;
		fsUser = null;
		CurrRecordNb = 0;
		RecordCount = 0;
		UserRecStr = "";
	}

	public bool Open()
	{
		CurrRecordNb = 0;
		try
		{
			fsUser = File.Open(UserFilename, FileMode.OpenOrCreate, 
				FileAccess.ReadWrite);
			// A trailing partial record left by an interrupted write is not counted, because the
			// division truncates.
			RecordCount = fsUser.Length / USERRECLEN;
			CurrUserRec = new UserMemRecord();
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
		if(fsUser != null)
			fsUser.Close();
	}
	
	public void Delete()
	{
		fsUser.Close();
		File.Delete(UserFilename);
	}

	public string ManipulateBarcode(string BarcodeIn, string BarcodeTypeIn)
	{
		BarcodeIn = BarcodeIn.Trim();
		// Format string
		BarcodeIn = String.Format("{0, 50:s}", BarcodeIn);
		return(BarcodeIn);
	}

	/// <summary>
	/// Fills CurrUserRec from record RecordNb and makes it current; on any failure the current
	/// record number is left unchanged.
	/// </summary>
	private bool ReadRecord(long RecordNb)
	{
		if(RecordCount == 0) return(false);
		
		try
		{
			Encoding enc = Encoding.ASCII;
			byte[] rec = new byte[USERRECLEN];
			fsUser.Seek(RecordNb*USERRECLEN, SeekOrigin.Begin);
			fsUser.Read(rec, 0, USERRECLEN);
			UserRecStr = enc.GetString(rec, 0, USERRECLEN);
			// The barcode keeps its padding, so searches must compare against a key padded to 50
			// characters, as ManipulateBarcode produces.
			CurrUserRec.Barcode = UserRecStr.Substring(0, BARCODELEN);
			UserRecStr = UserRecStr.Remove(0, BARCODELEN);
			// A quantity field that is not numeric throws here and reports a read error for the
			// whole record.
			CurrUserRec.Quantity = Convert.ToDouble(UserRecStr.Substring(0, QUANTLEN));
			UserRecStr = UserRecStr.Remove(0, QUANTLEN);
			CurrUserRec.Description = UserRecStr.Substring(0, DESCLEN).Trim();
			UserRecStr = UserRecStr.Remove(0, DESCLEN);
			CurrUserRec.Price = UserRecStr.Substring(0, PRICELEN).Trim();
			UserRecStr = UserRecStr.Remove(0, PRICELEN);
			CurrUserRec.StockOnHand = UserRecStr.Substring(0, QUANTLEN).Trim();
			UserRecStr = UserRecStr.Remove(0, QUANTLEN);
			CurrUserRec.DateTimeStr = UserRecStr.Substring(0, DATETIMELEN).Trim();
			CurrRecordNb = RecordNb;
			return(true);
		}
		catch
		{
			MessageBox.Show("Error Reading User File", "Error", MessageBoxButtons.OK, 
				MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			return(false);
		}
	}
	
	public bool ReadFirstRecord()
	{
		// Sets the current record to the first record
		CurrRecordNb = 0;
		if(!ReadRecord(CurrRecordNb))
			return(false);
		return(true);
	}

	public bool ReadNextRecord()
	{
		// Moves the current record pointer to the next record
		if(CurrRecordNb+1 >= RecordCount)
			return(false);
		else
		{
			CurrRecordNb++;
			if(!ReadRecord(CurrRecordNb))
				return(false);
		}
		return(true);
	}

	public bool ReadPrevRecord()
	{
		// Moves the current record pointer to the prev record
		if((CurrRecordNb-1) < 0)
			return(false);
		else
		{
			CurrRecordNb--;
			if(!ReadRecord(CurrRecordNb))
				return(false);
		}
		return(true);
	}

	public bool ReadLastRecord()
	{
		// Sets the current record to the last record
		CurrRecordNb = RecordCount-1;
		if(!ReadRecord(CurrRecordNb))
			return(false);
		return(true);
	}

	/// <summary>
	/// Gives the 17-character timestamp, for example 05/03/24 14:07:09, which fills the timestamp
	/// field exactly.
	/// </summary>
	private string GetDateTimeStr(DateTime ThisDateTime)
	{
		CultureInfo ThisCI = new CultureInfo("en-AU");
		ThisCI.DateTimeFormat.ShortDatePattern = "dd/MM/yy";
		ThisCI.DateTimeFormat.DateSeparator = "/";
		ThisCI.DateTimeFormat.ShortTimePattern = "HH:mm:ss";
		ThisCI.DateTimeFormat.TimeSeparator = ":";
		return(ThisDateTime.ToString("dd/MM/yy HH:mm:ss", ThisCI));
	}

	private bool WriteRecord(long RecordNb, bool UpdateDateTime)
	{
		// Writes the current record to the record number

		// First change quantity into a real length string
		string QuantStr;
		try
		{
			// Width 11 with three decimals, for example 12.5 becomes "     12.500"; a value that
			// needs more than 11 characters is replaced by the largest value that fits.
			QuantStr = String.Format("{0,11:f3}", CurrUserRec.Quantity);
			if(QuantStr.Length > PRICELEN)
				QuantStr = "9999999.999";
		}
		catch
		{
			MessageBox.Show("Error Writing User File - Invalid Data Format", "Error", MessageBoxButtons.OK, 
				MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			return(false);
		}
		try
		{
			Encoding enc = Encoding.ASCII;
			byte[] rec = new byte[USERRECLEN];
			// Only appends stamp the current time; updates and deletions keep the original scan
			// time.
			if(UpdateDateTime)
			{
				UserRecStr = String.Format(
					"{0,50}{1,11}{2,50}{3,11}{4,11}{5,17}\r\n", 
					CurrUserRec.Barcode, 
					QuantStr, 
					CurrUserRec.Description, 
					CurrUserRec.Price,
					CurrUserRec.StockOnHand,
					GetDateTimeStr(DateTime.Now)
					);
		    }
			else
			{
				UserRecStr = String.Format(
					"{0,50}{1,11}{2,50}{3,11}{4,11}{5,17}\r\n", 
					CurrUserRec.Barcode, 
					QuantStr, 
					CurrUserRec.Description, 
					CurrUserRec.Price,
					CurrUserRec.StockOnHand,
					CurrUserRec.DateTimeStr
					);
			}
			// Fields longer than their width are not truncated by the format, so only the first
			// 152 bytes are written and the rest is dropped; a shorter string makes the Write
			// throw.
			rec = enc.GetBytes(UserRecStr);
			fsUser.Seek(RecordNb*USERRECLEN, SeekOrigin.Begin);
			fsUser.Write(rec, 0, USERRECLEN);
			// Recounted after every write so an append at RecordCount extends the file by one
			// record.
			RecordCount = fsUser.Length / USERRECLEN;
			return(true);
		}
		catch
		{
			MessageBox.Show("Error Writing User File", "Error", MessageBoxButtons.OK, 
				MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			return(false);
		}
	}

	public bool AddToExistingRecord(double Qty)
	{
		CurrUserRec.Quantity += Qty;
		return(UpdateRecord());
	}

	private bool UpdateRecord()
	{
		return(WriteRecord(CurrRecordNb, false));
	}
	
	/// <summary>
	/// Deletion keeps the record in place so record numbers stay stable; it is marked by barcode
	/// and zero quantity.
	/// </summary>
	public bool DeleteRecord()
	{
		CurrUserRec.Barcode = "DELETED";
		CurrUserRec.Quantity = 0;
		return(UpdateRecord());
	}
	
	private bool AppendRecord()
	{
		return(WriteRecord(RecordCount, true));
	}

	public bool CreateNewRecord(string Barc, double Qty, string Desc, string Price, string SoH)
	{
		// Creates a new record in the file
		CurrUserRec.Barcode = Barc;
		CurrUserRec.Quantity = Qty;
		CurrUserRec.Description = Desc;
		CurrUserRec.Price = Price;
		CurrUserRec.StockOnHand = SoH;
		return(AppendRecord());
	}

	public bool SeqSearchForFirstBarcode(string SearchKey)
	{
		// From top of file
		// Stops on first occurance, does not update index file
		if(ReadFirstRecord())
		{
			do
			{
				if(string.Compare(SearchKey, CurrUserRec.Barcode) == 0)
					// Found matching barcode
					return(true);
			} while(ReadNextRecord());
		}
		return(false);
	}

	public bool SeqSearchForNextBarcode(string SearchKey)
	{
		// From current record++
		// Stops on first occurance, does not update index file
		if(ReadNextRecord())
		{
			do
			{
				if(string.Compare(SearchKey, CurrUserRec.Barcode) == 0)
					// Found matching barcode
					return(true);
			} while(ReadNextRecord());
			}
		return(false);
	}

	/// <summary>
	/// The search moves the current record, so the old one is read back afterwards and CurrUserRec
	/// is restored to it.
	/// </summary>
	public bool CheckForNextBarcode(string SearchKey)
	{
		// From current record++
		// Stops on first occurance, leaves current record as it was
		long OldRecordNb = CurrRecordNb;
		bool result = SeqSearchForNextBarcode(SearchKey);
		ReadRecord(OldRecordNb);
		return(result);
	}

	public bool SeqSearchForPrevBarcode(string SearchKey)
	{
		// From current record--
		// Stops on first occurance, does not update index file
		// stops on first occurance
		if(ReadPrevRecord())
		{
			do
			{
				if(string.Compare(SearchKey, CurrUserRec.Barcode) == 0)
					// Found matching barcode
					return(true);
			} while(ReadPrevRecord());
		}
		return(false);
	}

	public bool CheckForPrevBarcode(string SearchKey)
	{
		// From current record--
		// Stops on first occurance, leaves current record as it was
		long OldRecordNb = CurrRecordNb;
		bool result = SeqSearchForPrevBarcode(SearchKey);
		ReadRecord(OldRecordNb);
		return(result);
	}

	public string GetQtyString(bool AllowFracs)
	{
		if(AllowFracs)
			return(String.Format("{0:f3}", CurrUserRec.Quantity));
		else
		{
			// Whole-number display rounds a fractional quantity rather than truncating it.
			return(String.Format("{0:f0}", CurrUserRec.Quantity));
		}
	}
}
