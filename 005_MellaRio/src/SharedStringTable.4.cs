/*
 * Reads and writes the shared string table: a header of two 32-bit counts, total then unique,
 * followed by the strings, each held as a plain string or, when it has formatting runs, as a
 * UnicodeString. ReadData checks the header, walks the strings across continuation boundaries in
 * order, then clears the provider. WriteData first reserves an estimated buffer through Fill. It
 * then writes each string through a ContinuationWriter, where WriteStringData and WriteFormatting
 * split character data and runs between continue records, and it records per-string positions in
 * Offsets and Lengths.
 */
using System;
using System.Text;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// This record contains a list of strings. 
/// <para> SST = the Shared String Table.</para>
/// </summary>
[BiffRecordAttribute(TBIFFRecord.SST)]
[CLSCompliant(false)]
internal class SharedStringTable : BiffRecordBase
{
	#region Private Variables

	private uint m_TotalCount = 0;
	private uint m_UniqueCount = 0;
	/// <summary>
	/// Each entry is either a string or a UnicodeString carrying formatting runs; ReadData and
	/// WriteData both branch on which one it is.
	/// </summary>
	private object[] m_arrStrings = null;
	/// <summary>
	/// This and m_arrLengths are filled by WriteData only, with one entry per unique string:
	/// writer.GetPosition() + 4 here, and writer.GetRecordOffset() in Lengths, both taken before
	/// that string's header.
	/// </summary>
	private int[] m_arrOffsets = null;
	private int[] m_arrLengths = null;

	/// <summary>
	/// Flag indicate if infill need to be done
	/// </summary>
	private bool m_bNeedInfill = true;

	#endregion
	#region Properties

	/// <summary>
	/// Total string count
	/// </summary>
	public uint TotalCount
	{
		get
		{
			return m_TotalCount;
		}
		set
		{
			m_TotalCount = value;
		}
	}

	/// <summary>
	/// Unique string counts
	/// </summary>
	public uint UniqueCount
	{
		get
		{
			return m_UniqueCount;
		}
	}

	/// <summary>
	/// Array of strings
	/// </summary>
	public object[] Strings
	{
		get
		{
			return m_arrStrings;
		}
		set
		{
			if (value == null)
				throw new ArgumentNullException("Set");
			m_arrStrings = value;
			// Setting the array also sets the unique count; TotalCount is left alone until
			// WriteData overwrites it.
			m_UniqueCount = (uint)m_arrStrings.Length;
		}
	}

	public int[] Offsets
	{
		get
		{
			return m_arrOffsets;
		}
	}

	public int[] Lengths
	{
		get
		{
			return m_arrLengths;
		}
	}

	public bool PendingInfill
	{
		get
		{
			return m_bNeedInfill;
		}
		set
		{
			m_bNeedInfill = value;
		}
	}

	public override bool IsContinuable
	{
		get
		{
			return true;
		}
	}

	#endregion

	public SharedStringTable()
	{
		m_bNeedInfill = true;
	}

	#region Methods

	public override void ReadData()
	{
		m_TotalCount = m_provider.ReadUInt32(0);
		m_UniqueCount = m_provider.ReadUInt32(4);

		// Every string takes at least 3 bytes (length and option flags)
		if (m_UniqueCount > (uint)Math.Max(0, m_iLength - 8) / 3)
			throw new RecordFormatException("");

		// Under the count check above, a 20-byte record leaves 12 bytes after the header, so at
		// most 4 strings are accepted.
		m_arrStrings = new object[m_UniqueCount];

		int iIndex = 8;
		// The continue positions tell ReadContinuedString where a string crosses into a continue
		// record; iContinueIndex advances through them across iterations, so the strings must be
		// read in order.
		int iContinueCount = m_arrContinuePos.Count;
		int iContinueIndex = 0;
		UnicodeString template = new UnicodeString(0);

		for (int i = 0; i < m_UniqueCount; i++)
		{
			// Each string needs at least its 3-byte length and flags header to lie inside the
			// record.
			if (iIndex + 3 > m_iLength)
				throw new RecordFormatException("");

			int iMove;
			byte[] arrFormatting;
			byte[] arrExtended;
			// iMove is the number of bytes the string occupied and is used to step iIndex to the
			// next string.
			string str = ReadContinuedString(iIndex, m_arrContinuePos, iContinueCount, ref iContinueIndex, out iMove, out arrFormatting, out arrExtended);
			object item;

			if (arrFormatting == null || arrFormatting.Length <= 0)
			{
				item = str;
			}
			else
			{
				// Produce formatted string
				UnicodeString richString = template.Clone();
				richString.Text = str;
				richString.SetFormatting(arrFormatting);
				item = richString;
			}

			m_arrStrings[i] = item;
			iIndex += iMove;
		}

		// This runs only after every string has been read into m_arrStrings.
		m_provider.Clear();
	}

	public override void WriteData(ExcelVersion version)
	{
		// Positions from an earlier read or write are discarded before new continue records are
		// laid out.
		m_arrContinuePos.Clear();
		Fill();

		// The total count is always written equal to the unique count, overwriting any value set
		// through TotalCount.
		m_TotalCount = m_UniqueCount;
		m_provider.WriteUInt32(0, m_TotalCount);
		m_provider.WriteUInt32(4, m_UniqueCount);
		m_iLength = 8;

		m_arrOffsets = new int[m_UniqueCount];
		m_arrLengths = new int[m_UniqueCount];
		byte[] arrChars = null;
		byte[] arrFormatting = null;
		ContinuationWriter writer = new ContinuationWriter(this, 4);

		for (int i = 0; i < m_UniqueCount; i++)
		{
			object obj = m_arrStrings[i];
			UnicodeString richString = obj as UnicodeString;
			int iFormattingSize = 0;
			UnicodeString.StringType stringType = UnicodeString.StringType.Unicode;
			Encoding encoding = Encoding.Unicode;
			string text;

			if (richString != null)
			{
				text = richString.Text;
				iFormattingSize = richString.GetFormattingSize();
				stringType = richString.GetStringType();
			}
			else
			{
				text = (string)obj;
			}

			// Text that passes the ASCII check is written one byte per char: bit 0 of the option
			// flags is cleared, and UTF-8, which uses one byte for such chars, does the encoding.
			if (BiffRecord.IsAsciiString(text))
			{
				// 1-byte chars
				stringType = (UnicodeString.StringType)((byte)stringType & 0xFE);
				encoding = Encoding.UTF8;
			}

			// The length field counts chars, not bytes.
			ushort charsCount = (ushort)text.Length;
			int iBytesCount = encoding.GetByteCount(text);
			// The buffers only grow, so they are reused across strings; arrChars gets 3 spare
			// bytes.
			ResizeBuffer(ref arrChars, iBytesCount + 3);
			ResizeBuffer(ref arrFormatting, iFormattingSize);
			encoding.GetBytes(text, 0, charsCount, arrChars, 0);

			if (iFormattingSize > 0)
				richString.SerializeFormatting(arrFormatting, 0, false);

			m_arrOffsets[i] = writer.GetPosition() + 4;
			m_arrLengths[i] = writer.GetRecordOffset();

			// Starting a continue record when fewer than 20 bytes remain keeps a string's length
			// and option header in one record with the start of its data.
			if (writer.GetFreeSpace() < 20)
				writer.StartContinue();

			//
			// Write String length & Option flags
			//
			writer.WriteUInt16(charsCount);
			WriteStringData(writer, stringType, iFormattingSize, iBytesCount, arrChars);
			WriteFormatting(writer, arrFormatting, iFormattingSize);
		}

		m_iLength = writer.GetTotalSize();
		m_data = writer.GetData();
		writer.Dispose();
	}

	/// <summary>
	/// Writes option flags and chars array, splitting it between continue records.
	/// </summary>
	private void WriteStringData(ContinuationWriter writer, UnicodeString.StringType stringType, int iFormattingSize, int iBytesCount, byte[] data)
	{
		// CurMarker counts the bytes of character data already written.
		int CurMarker = 0;

		// A do loop is used so that an empty string still gets its option flags byte.
		do
		{
			//	Option flags
			writer.WriteByte((byte)stringType);

			// The run count, which is the formatting size divided by 4 because each run takes 4
			// bytes, appears only in the first chunk.
			if (CurMarker == 0 && iFormattingSize > 0)
				writer.WriteUInt16((ushort)(iFormattingSize / 4));

			// Each chunk takes as much of the remaining data as the current record has room for.
			int BytesCount = Math.Min(writer.GetFreeSpace(), iBytesCount - CurMarker);

			//	Unicode chars are not split
			if (((byte)stringType & 1) != 0)
				BytesCount = BytesCount / 2 * 2;

			writer.WriteBytes(data, CurMarker, BytesCount);
			CurMarker += BytesCount;

			if (CurMarker < iBytesCount)
				writer.StartContinue();

			//	Continued parts keep only the chars width flag
			stringType = ((byte)stringType & 1) == 0
				? UnicodeString.StringType.NonUnicode
				: UnicodeString.StringType.Unicode;
		}
		while (CurMarker < iBytesCount);
	}

	/// <summary>
	/// Writes formatting runs, splitting them between continue records.
	/// </summary>
	private void WriteFormatting(ContinuationWriter writer, byte[] array, int iLength)
	{
		int CurMarker = 0;

		while (CurMarker < iLength)
		{
			// Rounding down to a multiple of 4 keeps any run from being split across records; e.g.
			// 10 free bytes take 8.
			int BytesCount = Math.Min(writer.GetFreeSpace(), iLength - CurMarker) / 4 * 4;
			writer.WriteBytes(array, CurMarker, BytesCount);
			writer.UpdateContinue();

			CurMarker += BytesCount;

			if (CurMarker < iLength)
				writer.StartContinue();
		}
	}

	/// <summary>
	/// Measures the length of sst record and reserves the data buffer for it.
	/// </summary>
	private void Fill()
	{
		// The estimate counts 2 bytes per char plus a 3-byte header for every string, and 4 bytes
		// per run plus 2 for the run count on rich strings.
		int iStringLength = 0;

		for (int i = 0; i < m_UniqueCount; i++)
		{
			object obj = m_arrStrings[i];
			UnicodeString richString = obj as UnicodeString;
			string text;

			if (richString != null)
			{
				text = richString.Text;
				int iRunCount = richString.GetRunCount();

				if (iRunCount > 0)
					iStringLength += richString.GetRunCount() * 4 + 2;
			}
			else
			{
				text = (string)obj;
			}

			iStringLength += text.Length * 2 + 3;
		}

		// About 0.1% is added on top, e.g. 10000 bytes become 10010; the 8 covers the header with
		// the two counts.
		iStringLength += iStringLength / 1000;

		m_provider.EnsureCapacity(8 + iStringLength);
	}

	public static void ResizeBuffer(ref byte[] buffer, int iSize)
	{
		// A null buffer counts as length 0, and a new array does not keep the old contents, so
		// callers write into it after resizing.
		int iLength = buffer != null ? buffer.Length : 0;

		if (iLength < iSize)
			buffer = new byte[iSize];
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		// Internal data is built only while the infill flag is set, and the flag is then cleared,
		// so later calls just return the stored length.
		if (NeedInfill)
		{
			FillInternalData(version);
			NeedInfill = false;
		}

		return m_iLength;
	}

	#endregion
}
