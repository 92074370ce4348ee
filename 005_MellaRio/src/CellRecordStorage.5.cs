/*
 * Reads and writes cell records kept in one byte buffer of dataLength bytes, where each record
 * starts with a 16-bit code and a 16-bit body length. Field offsets and widths depend on ᜆ(): the
 * 97to2003 case uses 16-bit fields, the 2007, 2010 and 2013 cases use 32-bit ones, and any other
 * value throws NotSupportedException. Each cell reader finds a record by index through
 * FindRecordOffset or SeekRecord, checks its code, and returns 0, null or NaN when the record is
 * missing or of another kind. FillStream copies the buffer to a writer and can encrypt each record
 * body on the way.
 */
using System;
using System.Globalization;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Security;

internal partial class CellRecordStorage : IDisposable, IRecordStorage, IBlockWriter
{
	#region Versioned values

	/// <summary>
	/// Writes the first body field just after the 4-byte record header, as 16 bits for 97to2003 and
	/// 32 bits for the later versions; for 97to2003 the value is truncated to ushort.
	/// </summary>
	private void WriteVersionedValue(int offsetInStream, int value)
	{
		switch (ᜆ())
		{
			case ExcelVersion.Version97to2003:
				dataProvider.WriteUInt16(offsetInStream + 4, (ushort)value);
				break;
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
				dataProvider.WriteInt32(offsetInStream + 4, value);
				break;
			default:
				throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Reads the second body field, which follows a first field of 2 or 4 bytes, so it sits at
	/// offset+6 for 97to2003 and at offset+8 otherwise; WriteFieldIndex writes the same position.
	/// </summary>
	public int ReadVersionedIndex(int offsetInStream)
	{
		switch (ᜆ())
		{
			case ExcelVersion.Version97to2003:
				return dataProvider.ReadUInt16(offsetInStream + 4 + 2);
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
				return dataProvider.ReadInt32(offsetInStream + 4 + 4);
			default:
				throw new NotSupportedException();
		}
	}

	private void WriteFieldIndex(int offsetInStream, int value)
	{
		switch (ᜆ())
		{
			case ExcelVersion.Version97to2003:
				dataProvider.WriteUInt16(offsetInStream + 4 + 2, (ushort)value);
				break;
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
				dataProvider.WriteInt32(offsetInStream + 4 + 4, value);
				break;
			default:
				throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Reads the last field of the record body. For example, with recordLength 10 in 97to2003 it
	/// reads the Int16 at offset+4+8.
	/// </summary>
	private int ReadFieldValue(int offsetInStream, int recordLength)
	{
		switch (ᜆ())
		{
			case ExcelVersion.Version97to2003:
				return dataProvider.ReadInt16(offsetInStream + 4 + recordLength - 2);
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
				return dataProvider.ReadInt32(offsetInStream + 4 + recordLength - 4);
			default:
				throw new NotSupportedException();
		}
	}

	[CLSCompliant(false)]
	public ushort ReadFlags(int offsetInStream, bool isAbsolute)
	{
		// A relative offset points at the record start, so the 4-byte header and the 4 bytes of
		// fields before the flags are skipped; the later versions add 4 more bytes for their wider
		// field. An absolute offset is read as given.
		if (!isAbsolute)
		{
			offsetInStream += 8;
			ExcelVersion version = ᜆ();
			if (version == ExcelVersion.Version2007 ||
				version == ExcelVersion.Version2010 ||
				version == ExcelVersion.Version2013)
			{
				offsetInStream += 4;
			}
		}
		return dataProvider.ReadUInt16(offsetInStream);
	}

	private void WriteFlags(int offsetInStream, ushort value)
	{
		// Uses the same layout as ReadFlags with a relative offset: 8 bytes, plus 4 for 2007, 2010
		// and 2013.
		int position = offsetInStream + 4 + 4;
		ExcelVersion version = ᜆ();
		if (version == ExcelVersion.Version2007 ||
			version == ExcelVersion.Version2010 ||
			version == ExcelVersion.Version2013)
		{
			position += 4;
		}
		dataProvider.WriteUInt16(position, value);
	}

	#endregion

	#region ScanRecords

	/// <summary>
	/// Walks all records and lets every formula record process its data.
	/// </summary>
	internal void ScanRecords()
	{
		int offset = 0;
		// The loop depends on SkipRecord2 moving the offset forward, and it stops once the offset
		// reaches dataLength.
		while (offset < dataLength)
		{
			TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(offset);
			if (code == TBIFFRecord.Formula)
			{
				FormulaRecord.ᜀ(dataProvider, offset);
			}
			offset = SkipRecord2(offset);
		}
	}

	#endregion

	#region IRecordStorage

	/// <summary>
	/// The interface members return -1 as a fixed value, and the StreamPos setter ignores what it
	/// is given.
	/// </summary>
	TBIFFRecord IRecordStorage.TypeCode
	{
		get
		{
			return (TBIFFRecord)(-1);
		}
	}

	int IRecordStorage.RecordCode
	{
		get
		{
			return -1;
		}
	}

	bool IRecordStorage.NeedDataArray
	{
		get
		{
			return true;
		}
	}

	long IRecordStorage.StreamPos
	{
		get
		{
			return -1L;
		}
		set
		{
		}
	}

	/// <summary>
	/// Calls Save first so that dataLength is current, then leaves out 4 header bytes and clamps at
	/// zero: 104 bytes give 100, and 2 bytes give 0.
	/// </summary>
	public int GetStoreSize(ExcelVersion version)
	{
		Save();
		return Math.Max(0, dataLength - 4);
	}

	/// <summary>
	/// Writes all records into the stream, encrypting each record when an encryptor is given.
	/// </summary>
	public int FillStream(BinaryWriter stream, DataProvider data, IEncryptor encryptor, int encryptedDataLen)
	{
		if (stream == null)
			throw new ArgumentNullException();

		ArrayDataProvider provider = (ArrayDataProvider)data;
		byte[] buffer = provider.ᜅ();

		// With no encryptor the whole buffer is written in one call.
		if (encryptor == null)
		{
			dataProvider.WriteInto(stream, 0, dataLength, buffer);
			return dataLength;
		}

		int readPosition = 0;
		int writePosition = 0;
		int bufferLength = buffer.Length;

		while (readPosition < dataLength)
		{
			short recordCode = dataProvider.ReadInt16(readPosition);
			int size = dataProvider.ReadUInt16(readPosition + 2);
			// The encryptor's position counter also counts the 4 header bytes, even though headers
			// are written without encryption, so each body is encrypted at its true position in
			// the output stream.
			encryptedDataLen += 4;
			readPosition += 4;

			// Flushes what is already in the staging buffer when the next record would not fit in
			// it.
			if (writePosition + size + 4 > bufferLength)
			{
				provider.WriteInto(stream, 0, writePosition, buffer);
				writePosition = 0;
			}

			provider.WriteInt16(writePosition, recordCode);
			writePosition += 2;
			provider.WriteInt16(writePosition, (short)size);
			writePosition += 2;
			dataProvider.CopyTo(readPosition, buffer, writePosition, size);
			// Only the body bytes copied into the staging buffer are encrypted, in place.
			encryptor.Encrypt(provider, writePosition, size, encryptedDataLen);
			writePosition += size;
			encryptedDataLen += size;
			readPosition += size;
		}

		if (writePosition != 0)
		{
			provider.WriteInto(stream, 0, writePosition, buffer);
		}
		// Returns dataLength whether or not encryption was used.
		return dataLength;
	}

	#endregion

	#region Cell readers

	public int ReadIntegerCell(int index)
	{
		bool found;
		int offset = FindRecordOffset(index, out found);
		if (!found)
			return 0;

		int code = dataProvider.ReadInt16(offset);
		if (code != 517)
			return 0;

		int value = BoolErrRecord.ᜂ(dataProvider, offset, ᜆ());
		// A nonzero high byte marks the non-integer case, so 0x0001 returns 1 and 0x0107 returns
		// 0; ReadStringCell accepts the opposite case.
		if ((value & 0xFF00) != 0)
			return 0;
		return value;
	}

	public int ReadRkInteger(int index)
	{
		bool found;
		int offset = FindRecordOffset(index, out found);
		if (!found)
			return 0;

		int code = dataProvider.ReadInt16(offset);
		if (code != 6)
			return 0;

		ulong result = (ulong)FormulaRecord.ᜃ(dataProvider, offset, ᜆ());
		// Accepts the value only when its top 16 bits are all set and its low byte is 1.
		if ((result & 0xFFFF0000000000FFUL) != 0xFFFF000000000001UL)
			return 0;
		return (int)(result & 0xFF0000UL);
	}

	public string ReadStringCell(int index)
	{
		bool found;
		int offset = FindRecordOffset(index, out found);
		if (!found)
			return null;

		int code = dataProvider.ReadInt16(offset);
		if (code != 517)
			return null;

		int value = BoolErrRecord.ᜂ(dataProvider, offset, ᜆ());
		// Needs a nonzero high byte and passes only the low byte to hpa, so 0x0107 becomes hpa(7).
		if ((value & 0xFF00) == 0)
			return null;
		return hpa(value & 0xFF);
	}

	public string ReadLabelCell(int index)
	{
		bool found;
		int offset = FindRecordOffset(index, out found);
		if (!found)
			return null;

		int code = dataProvider.ReadInt16(offset);
		if (code != 6)
			return null;

		ulong result = (ulong)FormulaRecord.ᜃ(dataProvider, offset, ᜆ());
		// Accepts the value when its top 16 bits are all set and its low byte is 2, and passes
		// bits 16 to 23 to hpa: 0xFFFF000000070002 becomes hpa(7).
		if ((result & 0xFFFF0000000000FFUL) != 0xFFFF000000000002UL)
			return null;
		return hpa((int)((result & 0xFF0000UL) >> 16));
	}

	public double ReadDateValue(int index)
	{
		bool found;
		bool isRk;
		int offset = SeekRecord(index, out found, out isRk, true);
		if (!found)
			return double.NaN;

		// For an RK hit, SeekRecord returns an offset where the 32-bit value is 2 bytes in.
		if (isRk)
			return RecordType638.ᜂ(dataProvider.ReadInt32(offset + 2));

		int code = dataProvider.ReadInt16(offset);
		if (code == 515)
			return NumericRecordReader.ᜂ(dataProvider, offset, ᜆ());

		if (code == 638)
		{
			int rkValue = RecordType638.ᜂ(dataProvider, offset, ᜆ());
			return RecordType638.ᜂ(rkValue);
		}

		if (code != 253)
			return double.NaN;

		// A shared-string cell is read as a date only when its number format holds more than one
		// search term and the text parses exactly in that format.
		int sstIndex = sprỼ.ᜂ(dataProvider, offset, ᜆ());
		string text = workbook.InnerSST[sstIndex].ᜏ();
		string format = ((IWorksheet)worksheet)[sheetIndex, index + 1].NumberFormat;
		XlsRange range = ((IWorksheet)worksheet)[sheetIndex, index + 1] as XlsRange;

		if (!ContainsSearchTerm(format))
			return double.NaN;

		// Keeps only the first section of the format, so "dd/MM/yyyy;@" becomes "dd/MM/yyyy".
		int separator = format.IndexOf(';');
		if (separator != -1)
			format = format.Remove(separator, format.Length - separator);

		DateTime date;
		if (!DateTime.TryParseExact(text, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
			return double.NaN;

		DateTime parsed;
		// When the cell is an XlsRange and its ᜁ call succeeds, that date replaces the one from
		// TryParseExact.
		if (range != null && range.ᜁ(text, out parsed))
			date = parsed;

		return date.ToOADate();
	}

	/// <summary>
	/// Returns true if the format holds more than one of the search terms.
	/// </summary>
	private bool ContainsSearchTerm(string format)
	{
		int matches = 0;
		// Each term is counted at most once, however often it appears in the format.
		foreach (string term in searchTerms)
		{
			if (format.Contains(term))
				matches++;
		}
		return matches > 1;
	}

	public double ReadDoubleCell(int index)
	{
		bool found;
		int offset = FindRecordOffset(index, out found);
		if (!found)
			return double.NaN;

		int code = dataProvider.ReadInt16(offset);
		if (code != 6)
			return double.NaN;

		return FormulaRecord.ᜂ(dataProvider, offset, ᜆ());
	}

	public string ReadSharedString(int index, SSTDictionary sst)
	{
		bool found;
		int offset = FindRecordOffset(index, out found);
		if (!found)
			return null;

		int code = dataProvider.ReadInt16(offset);
		if (code == 253)
		{
			int sstIndex = sprỼ.ᜂ(dataProvider, offset, ᜆ());
			return RichTextRunList.ᜀ(sst[sstIndex]);
		}

		// Text for codes 516 and 214 sits 10 bytes into the record, or 14 bytes for versions other
		// than 97to2003.
		if (code != 516 && code != 214)
			return null;

		int stringOffset = 10;
		if (ᜆ() != ExcelVersion.Version97to2003)
			stringOffset += 4;

		int bytesRead;
		return dataProvider.ReadString16Bit(offset + stringOffset, out bytesRead);
	}

	public string ReadStringRecord(int index)
	{
		bool found;
		int offset = FindRecordOffset(index, out found);
		if (found)
			return ReadStringAt(offset);
		return null;
	}

	public string ReadStringAt(int offsetInStream)
	{
		TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(offsetInStream);
		if (code != TBIFFRecord.Formula)
			return null;

		int formulaLength = dataProvider.ReadInt16(offsetInStream + 2);
		// Moves past the formula record's 4-byte header and its body, to the record that directly
		// follows it.
		offsetInStream += 4 + formulaLength;
		// Returns null when the formula record is the last one in the buffer.
		if (offsetInStream >= dataLength)
			return null;

		code = (TBIFFRecord)dataProvider.ReadInt16(offsetInStream);
		if (code != TBIFFRecord.String)
			return null;

		offsetInStream += 4;
		// The String record body starts with a 16-bit character count, and the text follows it.
		int length = dataProvider.ReadInt16(offsetInStream);
		int bytesRead;
		return dataProvider.ReadString(offsetInStream + 2, length, out bytesRead, false);
	}

	public Ptg[] ReadFormulaTokens(int index)
	{
		bool found;
		int offset = FindRecordOffset(index, out found);
		if (!found)
			return null;

		int code = dataProvider.ReadInt16(offset);
		if (code != 6)
			return null;

		return FormulaRecord.ᜄ(dataProvider, offset, ᜆ());
	}

	#endregion
}
