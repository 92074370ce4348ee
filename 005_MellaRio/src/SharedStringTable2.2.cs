/*
 * Holds the shared string table as an array whose entries are either plain strings or formatted
 * RichTextString objects, and converts it to and from record bytes. ReadRecord reads the total and
 * unique counts, checks the unique count against the record length, then parses each string in
 * turn and keeps formatting runs only when a string has them. WriteRecord first reserves buffer
 * capacity through SkipStrings. It then streams every entry through a BiffStreamWriter, recording
 * a per-string offset and record size while WriteString and WriteBytes split data across continue
 * records. GetSize calls InfillInternalData once when NeedInfill is set, then returns the stored
 * length.
 */
#pragma warning disable 1591

using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents the SST record.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.SST)]
internal partial class SharedStringTable2 : BiffRecordBase
{
	#region Properties

	/// <summary>
	/// Gets or sets total string count.
	/// </summary>
	public uint TotalCount
	{
		get { return m_iTotalStringCount; }
		set { m_iTotalStringCount = value; }
	}

	/// <summary>
	/// Gets unique strings count.
	/// </summary>
	public uint UniqueCount
	{
		get { return m_iUniqueCount; }
	}

	/// <summary>
	/// Gets or sets unique strings table array.
	/// </summary>
	public object[] Entries
	{
		get { return m_pStringsTable; }
		set
		{
		    if (value == null)
		        throw new ArgumentNullException("UniqueStringsTable");

		    m_pStringsTable = value;
			// Replacing the entries also resets UniqueCount to the array length, so the two never
			// disagree.
			m_iUniqueCount = (uint)m_pStringsTable.Length;
		}
	}

	/// <summary>
	/// Gets string continue offsets array.
	/// </summary>
	public int[] Offsets
	{
		get { return m_pOffsetArrays; }
	}

	/// <summary>
	/// Gets string lengths array.
	/// </summary>
	public int[] Sizes
	{
		get { return m_pLengthArrays; }
	}

	/// <summary>
	/// Gets or sets a value indicating whether the record is dirty.
	/// </summary>
	public bool Dirty { get; set; }

	public override bool AllowsContinue
	{
		get { return true; }
	}

	#endregion

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the 
	/// <see cref="SharedStringTable2"/> class.
	/// </summary>
	public SharedStringTable2()
	{
		Dirty = true;
	}

	#endregion

	#region Methods

	public override void ReadRecord()
	{
		m_iTotalStringCount = m_data.ReadUInt32(0);
		// With m_iLength 20 the check below allows at most (20-8)/3 = 4 strings; Math.Max makes
		// the cap 0 for a record shorter than 8 bytes.
		m_iUniqueCount = m_data.ReadUInt32(4);

		// Every string occupies at least 3 bytes (character count and option flags).
		if (m_iUniqueCount > (uint)Math.Max(0, m_iLength - 8) / 3)
			throw new RecordFormatException("");

		m_pStringsTable = new object[m_iUniqueCount];

		int iPos = 8; //0x08 - start position of strings and lengths
		int iRecordCount = m_arrRecords.Count;
		int iContinueIndex = 0;

		// Empty prototype that is cloned for each formatted string.
		RichTextString stringData = new RichTextString(0);
		int i = 0;

		while (i < m_iUniqueCount)
		{
			// Each string needs at least its 3-byte header before the record end.
			if (3 + iPos > m_iLength)
				throw new RecordFormatException("");

			int iParsedLength;
			byte[] formatting;
			byte[] extended;
			string str = ParseStringExpanded(iPos, m_arrRecords, iRecordCount, ref iContinueIndex,
			                                 out iParsedLength, out formatting, out extended);

			object record;
			// Strings without formatting runs are stored as plain strings, not RichTextString.
			if (formatting == null || formatting.Length <= 0)
			{
				record = str;
			}
			else
			{
				RichTextString richString = stringData.Clone();
				richString.Text = str;
				richString.FormattingRuns = formatting;
				record = richString;
			}

			m_pStringsTable[i] = record;
			iPos += iParsedLength;
			++i;
		}

		// The raw bytes are dropped once every string has been parsed.
		m_data.Clear();
	}

	public override void WriteRecord(ExcelVersion version)
	{
		// Old continue records are discarded; SkipStrings only grows m_data's capacity.
		m_arrRecords.Clear();
		SkipStrings();
		// The total count is overwritten with the unique count, so the written header holds two
		// equal values.
		m_iTotalStringCount = m_iUniqueCount;

		m_data.WriteUInt32(0, m_iTotalStringCount);
		m_data.WriteUInt32(4, m_iUniqueCount);
		m_iLength = 8;

		m_pLengthArrays = new int[m_iUniqueCount];
		m_pOffsetArrays = new int[m_iUniqueCount];

		byte[] pString = null;
		byte[] pByteLength = null;

		object pStr;
		string source;
		RichTextString.StringType highByte;
		ushort nChar;
		int nLength, iLength;
		int iCounter = 0;
		BiffStreamWriter biff = new BiffStreamWriter(this, 4);

		while (iCounter < m_iUniqueCount)
		{
			// Parsing string
			pStr = m_pStringsTable[iCounter];
			var stringData = pStr as RichTextString;
			iLength = 0;
			highByte = RichTextString.StringType.Unicode;
			var encoding = System.Text.Encoding.Unicode;

			if (stringData != null)
			{
				source = stringData.Text;
				iLength = stringData.ExtendedDataSize;
				highByte = stringData.Type;
			}
			else
			{
				source = (string)pStr;
			}

			// For ASCII text the low flag bit is cleared and UTF8 gives one byte per character:
			// "abc" takes 3 bytes instead of 6.
			if (BiffRecord2.IsAsciiString(source))
			{
				highByte = (RichTextString.StringType)((byte)highByte & 0xfe);
				encoding = System.Text.Encoding.UTF8;
			}

			nChar = (ushort)source.Length;
			nLength = encoding.GetByteCount(source);

			int iDataSizeLen = nLength + 3;
			// Writing strings data
			ResizeBuffer(ref pString, iDataSizeLen);
			ResizeBuffer(ref pByteLength, iLength);
			encoding.GetBytes(source, 0, nChar, pString, 0);

			if (iLength > 0)
				stringData.CopyExtendedData(pByteLength, 0, false);

			// The offset and size are captured before a continue may be started for this string.
			m_pOffsetArrays[iCounter] = biff.Position + 4;
			m_pLengthArrays[iCounter] = biff.CurrentRecordSize;

			// Fewer than 20 free bytes starts a continue record, so the character count and flags
			// are not split from the text.
			if (biff.AvailableSpace < 20)
				biff.StartContinue();

			biff.WriteUInt16(nChar);
			WriteString(biff, highByte, iLength, nLength, pString);
			WriteBytes(biff, pByteLength, iLength);

			++iCounter;
		}

		m_iLength = biff.RecordsLength;
		m_arrContinueRecords = biff.GetRecords();
		biff.Dispose();
	}

	#endregion

	#region Private Methods

	private void WriteString(BiffStreamWriter biff, RichTextString.StringType stringType, int iExtendedLength, int iDataLength, byte[] pString)
	{
		int iPos = 0;

		do
		{
			// The flag byte is written again at the start of each continue chunk.
			biff.WriteByte((byte)stringType);

			// The run count is written only before the first chunk: 12 bytes of extended data give
			// 3.
			if (iPos == 0 && iExtendedLength > 0)
				biff.WriteUInt16((ushort)(iExtendedLength / 4));

			int count = Math.Min(biff.AvailableSpace, iDataLength - iPos);
			// Two-byte text is cut at an even byte count, so 7 free bytes write 6 and no character
			// is split.
			if (((byte)stringType & 1) != 0)
				count = count / 2 * 2;

			biff.Write(pString, iPos, count);
			iPos += count;

			if (iPos < iDataLength)
				biff.StartContinue();

			// Later chunks keep only the low flag bit and drop the rest.
			stringType = ((byte)stringType & 1) == 0
				? RichTextString.StringType.NonUnicode
				: RichTextString.StringType.Unicode;
		}
		while (iPos < iDataLength);
	}

	private void WriteBytes(BiffStreamWriter biff, byte[] data, int size)
	{
		int i = 0;

		while (i < size)
		{
			// Data is written in whole 4-byte units: with 10 bytes free and 12 left, 8 are
			// written.
			int iSizeSpace = Math.Min(biff.AvailableSpace, size - i) / 4 * 4;
			biff.Write(data, i, iSizeSpace);
			biff.UpdateContinue();
			i += iSizeSpace;

			if (i < size)
				biff.StartContinue();
		}
	}

	private void SkipStrings()
	{
		object pString;
		RichTextString pWextString;
		string TmpString;
		int iSize = 0;

		int i = 0;

		while (i < m_iUniqueCount)
		{
			pString = m_pStringsTable[i];
			if ((pWextString = pString as RichTextString) != null)
			{
				TmpString = pWextString.Text;
				if (pWextString.FormattingRunCount > 0)
					iSize += pWextString.FormattingRunCount * 4 + 2;
			}
			else
			{
				TmpString = (string)pString;
			}

			// Estimate of 2 bytes per character plus a 3-byte header, and 4 per formatting run
			// plus 2 for their count.
			iSize += TmpString.Length * 2 + 3;
			i++;
		}
		// Adds a 0.1% margin, so 5000 becomes 5005.
		iSize += iSize / 1000;
		m_data.EnsureCapacity(8 + iSize);
	}

	/// <summary>
	/// Only grows the buffer; a larger one is reused, and a replaced buffer starts zeroed.
	/// </summary>
	public static void ResizeBuffer(ref byte[] buffer, int size)
	{
		var currSize = buffer != null ? buffer.Length : 0;

		if (currSize < size)
			buffer = new byte[size];
	}

	public override int GetSize(ExcelVersion version)
	{
		if (NeedInfill)
		{
			InfillInternalData(version);
			NeedInfill = false;
		}

		return m_iLength;
	}
	#endregion
}
