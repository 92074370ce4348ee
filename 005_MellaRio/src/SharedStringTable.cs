/*
 * Holds the shared string table's items, which are plain strings or formatted UnicodeString
 * objects, and moves them between these objects and record bytes. Parse reads two 32-bit header
 * values, then walks the strings one after another with ReadString, using m_splices as the record
 * split points, and finally clears the raw data. Serialize reserves buffer space with
 * InitStructure and writes the header. It then passes each item through a RecordWriter: length,
 * flag byte and characters via WriteString, then formatting runs via WriteHexData. Each item's
 * writer positions are stored in OffsetArray and CharCountArray. GetStoreSize runs InfillData
 * first when NeedInfill is set.
 */
using System;
using System.Collections.Generic;
using System.Text;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Shared string table record
/// </summary>
[CLSCompliant(false)]
[BiffRecordType(TBIFFRecord.SST)]
internal class SharedStringTable : BiffRecord
{
	#region Properties

	/// <summary>
	/// Reads and writes the first header value; Serialize overwrites it with the item count.
	/// </summary>
	public uint RecordID
	{
		get
		{
			return startOffset;
		}
		set
		{
			startOffset = value;
		}
	}
	
	/// <summary>
	/// Returns the item count, which Parse and the Table setter keep in step with the items array.
	/// </summary>
	public uint DataLength
	{
		get 
		{			
			return itemCount;
		}
	}
	
	public object[] Table
	{
		get
		{
			return items;
		}
		set
		{
            // Rejecting null keeps the item count derived from a real array.
            if (value == null) 
            {
                throw new ArgumentNullException("value");
            }

			items = value; 
			itemCount = (uint)items.Length;
		}
	}
					
	/// <summary>
	/// Both position arrays are filled only by Serialize and are null before it runs.
	/// </summary>
	public int[] OffsetArray
	{
		get
		{
			return offsets;
		}
	}
	public int[] CharCountArray
	{
		get
		{
			return lengths;
		}
	}
			
	public bool IsShort
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}

	public override bool NeedDataArray
	{
		get
		{
			return true;
		}
	}
	
	#endregion

	#region Constructor

	public SharedStringTable()
	{
		// IsShort defaults to true.
		isEnabled = true;
	}

	#endregion

	#region Public

	#region DefaultImplementations

	public override void Parse()
	{
		startOffset = m_data.ReadUInt32(0);
		itemCount = m_data.ReadUInt32(4);
		// Each string takes at least 3 bytes, so ten items need at least 38 bytes including the
		// 8-byte header. The long casts keep the product from overflowing for very large counts.
		if ((long)itemCount * 3 > (long)m_iLength - 8)
			throw new BiffFormatException("");
		items = new object[itemCount];
		int iOffset = 8;
		int iDataLen = m_splices.Count;

		int iDataValid = 0;
		UnicodeString helper = new UnicodeString(0);
		int i = 0;

        while (i < itemCount)
        {
            if (3 + iOffset > m_iLength)
                throw new BiffFormatException("");

            int iLen;
            byte[] arrData;
            byte[] arrDBCSInfo;
            string str = this.ReadString(iOffset, (IList<int>)m_splices, iDataLen, ref iDataValid, 
                out iLen, out arrData, out arrDBCSInfo);

            object item = str;
            // Only items that come with extra data from ReadString become UnicodeString objects
            // holding that data; all others stay plain strings.
            if (arrData != null && arrData.Length > 0)
            {
				UnicodeString helperTemp = helper.FindAfterMe();
				helperTemp.SetText(str);
				helperTemp.Append(arrData);
				item = helperTemp;
            }

            items[i] = item;
			iOffset += iLen;
			i++;
		}

		m_data.Clear();
	}
	
	public override void Serialize(ExcelVersion version)
	{
		m_splices.Clear();
		InitStructure();
		// The first header value is rewritten to equal the item count.
		startOffset = itemCount;
		m_data.WriteUInt32(0, startOffset);
		m_data.WriteUInt32(4, itemCount);
		m_iLength = 8;

		this.offsets = new int[itemCount];
		this.lengths = new int[itemCount];

		byte[] temp = null, tempHelper = null;

		RecordWriter sstSpliter = new RecordWriter(this, 4);
		for (int i = 0; i < itemCount; i++)
		{
			object item = items[i];
			UnicodeString helper = item as UnicodeString;
			int iRichTextLength = 0;
			UnicodeString.StringType stype = UnicodeString.StringType.Unicode;
			Encoding ecd = Encoding.Unicode;
			string str;

			if (helper == null)
			{
				str = (string)item;
			}
			else
			{
				str = helper.GetData();
				iRichTextLength = helper.GetFormattingRunsLength();
				stype = helper.GetStringType();
			}

			// Pure ASCII text clears the low flag bit, which WriteString treats as the Unicode
			// bit, and is encoded one byte per character. For example, "abc" takes 3 bytes instead
			// of 6.
			if (BiffRecordBase3.IsAsciiString(str))
			{
				stype = (UnicodeString.StringType)(byte)((byte)stype & 0xFE);
				ecd = Encoding.UTF8;
			}

			ushort usLength = (ushort)str.Length;
			int byteCount = ecd.GetByteCount(str);
			int dataLength = byteCount + 3;

			CheckArray(ref temp, dataLength);
			CheckArray(ref tempHelper, iRichTextLength);
			ecd.GetBytes(str, 0, usLength, temp, 0);

			if (iRichTextLength > 0)
				helper.WriteFormattingRuns(tempHelper, 0, false);

			// set mark data
			this.offsets[i] = sstSpliter.GetCurCoutinueOffset() + 4;
			// Both values are read before anything for item i is written, so they mark where that
			// item starts.
			this.lengths[i] = sstSpliter.GetCurrentRecordOffset();

			// A continuation record begins when fewer than 20 bytes remain, so an item's header is
			// never started near the end of a record.
			if (sstSpliter.GetRemainLen() < 20)
				sstSpliter.StartContinueRecord();

			sstSpliter.WriteData(usLength);
			this.WriteString(sstSpliter, stype, iRichTextLength, byteCount, temp);
			this.WriteHexData(sstSpliter, tempHelper, iRichTextLength);
		}
		this.m_iLength = sstSpliter.ExportPackage();
		m_nRecordID = sstSpliter.OriginalRecord;
		sstSpliter.Dispose();
		sstSpliter = null;
	}
	/// <summary>
	/// Deferred data is filled in once, before the first size query.
	/// </summary>
	public override int GetStoreSize(ExcelVersion version)
	{
		if ( NeedInfill )
		{
			InfillData(version);
			NeedInfill = false;
		}
		return m_iLength;
	}

	#endregion

	#endregion

	#region Serilize methods

	/// <summary>
	/// Estimates the size of the serialized strings and reserves the data buffer.
	/// </summary>
	private void InitStructure()
	{
		int iLength = 0;

		for (int i = 0; i < itemCount; i++)
		{
			object item = items[i];
			UnicodeString helper = item as UnicodeString;
			string data;
			if (helper == null)
			{
				data = (string)item;
			}
			else
			{
				data = helper.GetData();
				int iRuns = helper.GetFormattingRunsCount();
				if (iRuns > 0)
					iLength += iRuns * 4 + 2;
			}
			// Estimates 2 bytes per character plus 3 header bytes, and 4 bytes per formatting run
			// plus 2 for the run count.
			iLength += data.Length * 2 + 3;
		}

		// Adds 0.1% slack, so an estimate of 5000 bytes becomes 5005.
		iLength += iLength / 1000;
		m_data.EnsureCapacity(8 + iLength);
	}

	/// <summary>
	/// Only grows the buffer and never clears it, so bytes past the requested length may be left
	/// over from earlier items.
	/// </summary>
	public static void CheckArray(ref byte[] arrDest, int iLength)
	{
		int iArrLength = (arrDest == null) ? 0 : arrDest.Length;
		if (iArrLength < iLength)
			arrDest = new byte[iLength];
	}

	private void WriteHexData(RecordWriter sstSpliter, byte[] data, int iLength)
	{
		if (iLength <= 0)
			return;

		int iOffset = 0;

		do
		{
			// Writes whole 4-byte runs only, so a run never spans two records. With 10 bytes free
			// and 12 to write, 8 go now and 4 go after the continuation.
			int curCount = System.Math.Min(sstSpliter.GetRemainLen(), iLength - iOffset) / 4 * 4;

			sstSpliter.WriteData(data, iOffset, curCount);
			sstSpliter.CommitData();

			iOffset += curCount;

			if (iOffset < iLength)
				sstSpliter.StartContinueRecord();
		}
		while (iOffset < iLength);

	}

	private void WriteString(RecordWriter sstSpliter, UnicodeString.StringType iOptionFlags, int iRichTextLength, int iDataLength, byte[] arrData)
	{
		int iOffset = 0, curCount;

		do
		{
			// The flag byte is repeated at the start of every piece of the string, and the run
			// count is written only in the first piece.
			sstSpliter.WriteData((byte)iOptionFlags);

			if (iOffset == 0 && iRichTextLength > 0)
				sstSpliter.WriteData((ushort)(iRichTextLength / 4));

			curCount = System.Math.Min(sstSpliter.GetRemainLen(), iDataLength - iOffset);
			// Unicode text is cut at even byte counts so no character is split. With 7 bytes free,
			// only 6 are written.
			if (((byte)iOptionFlags & 1) != 0)
				curCount = curCount / 2 * 2;

			sstSpliter.WriteData(arrData, iOffset, curCount);
			iOffset += curCount;

			if (iOffset < iDataLength)
				sstSpliter.StartContinueRecord();

			// Continuation pieces keep only the Unicode bit of the original flags, chosen as
			// NonUnicode or Unicode.
			iOptionFlags = (((byte)iOptionFlags & 1) == 0)
				? UnicodeString.StringType.NonUnicode
				: UnicodeString.StringType.Unicode;
		}
		while (iOffset < iDataLength);
	}

	#endregion

	#region Private Fields

	private uint startOffset;
	private uint itemCount;

	private object[] items;
	private int[] offsets;
	private int[] lengths;


	private bool isEnabled;

	#endregion
}
