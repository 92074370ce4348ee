/*
 * Defines BIFF record classes that fill their fields from a DataProvider at a given offset in
 * ParseStructure and write them back in InfillInternalData. OffsetRecord only adds a settable
 * stream position on top of BiffRecordRaw's constructors. RecordType239 is a fixed six-byte record
 * of three 16-bit words. RecordType205 holds one string plus a width flag, set either during
 * parsing or when Text is assigned, that picks both the write routine and the computed store size.
 */
using System;
using System.IO;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
class OffsetRecord : BiffRecordRaw, IRecordStorage
{
	/// <summary>
	/// Backing field for StreamPosition; it stays zero until the setter is called.
	/// </summary>
	protected long streamPosition = 0;

	protected OffsetRecord() : base() { }

	protected OffsetRecord(System.IO.Stream stream, out int removedBytes)
		: base(stream, out removedBytes) { }

	protected OffsetRecord(BinaryReader reader, out int removedBytes)
		: base(reader, out removedBytes) { }

	protected OffsetRecord(int id) : base(id) { }

	#region Properties
	public override long StreamPosition
	{
		get { return streamPosition;}
		set { streamPosition = value; }
	}

	#endregion
}

[CLSCompliant(false)]
[BiffRecord(TBIFFRecord.UnkMarker)]
class RecordType239 : BiffRecordRaw
{
	private const ushort DefaultSecondWord = 55;

	/// <summary>
	/// Both lengths are fixed at 6 because the record is three ushort fields at offsets 0, 2 and 4.
	/// </summary>
	public override int ParsedLength { get { return 6; } }
	public override int DataLength { get { return 6; } }



	#region Data
	/// <summary>
	/// Ignored
	/// </summary>
	[BiffField(0, 2)]
	private ushort _ignored1;

	[BiffField(2, 2)]
	private ushort _unknown = 55;

	/// <summary>
	/// Ignored
	/// </summary>
	[BiffField(4, 2)]
	private ushort _ignored2;



	#endregion

	#region Properties

	public ushort FirstWord
	{
		get { return _ignored1; }
		set { _ignored1 = value; }
	}

	public ushort SecondWord
	{
		get { return _unknown; }
		set { _unknown = value; }
	}

	public ushort ThirdWord
	{
		get { return _ignored2; }
		set { _ignored2 = value; }
	}

	#endregion

	#region Methods

	public RecordType239() : base() { }

	public RecordType239(Stream stream, out int removedBytes)
		: base(stream, out removedBytes) { }

	public RecordType239(int id) : base(id) { }



	/// <summary>
	/// Reads three consecutive 16-bit words at rgbOffset, rgbOffset+2 and rgbOffset+4; iRecordSize
	/// and version are not used.
	/// </summary>
	public override void ParseStructure(DataProvider provider, int rgbOffset,
										 int iRecordSize, ExcelVersion version)
	{
		_ignored1 = provider.ReadUInt16(rgbOffset);
		rgbOffset += 2;
		_unknown = provider.ReadUInt16(rgbOffset);
		rgbOffset += 2;
		_ignored2 = provider.ReadUInt16(rgbOffset);
	}

	/// <summary>
	/// Resets the fields to 0, 55, 0 before writing, so parsed or assigned values do not reach the
	/// output.
	/// </summary>
	public override void InfillInternalData(DataProvider provider, int rgbOffset, ExcelVersion version)
	{
		_ignored1 = 0;
		_unknown = 55;
		_ignored2 = 0;
		provider.WriteUInt16(rgbOffset, _ignored1);
		rgbOffset += 2;
		provider.WriteUInt16(rgbOffset, _unknown);
		rgbOffset += 2;
		provider.WriteUInt16(rgbOffset, _ignored2);
	}

	#endregion
}

/// <summary>
/// String used by pivot dialog box.
/// </summary>
[CLSCompliant(false)]
[BiffRecord(TBIFFRecord.PivotString)]
class RecordType205 : BiffRecordRaw, IValueHolder, IRecordStorage
{

	#region Data
	[BiffField(0, TFieldType.String16Bit)]
	private string m_string;

	private bool m_bUse16BitCharacters;

	#endregion

	#region Methods

	public RecordType205() : base() { }

	public RecordType205(Stream stream, out int removedBytes)
		: base(stream, out removedBytes) { }

	public RecordType205(int id) : base(id) { }

	#endregion
	#region Properties
	public string Value
	{
		get { return m_string; }
	}

	public string Text
	{
		set
		{
			if (value == null)
				throw new ArgumentNullException("String");
			m_string = value;
			// The width flag follows each newly assigned value.
			m_bUse16BitCharacters = BiffRecord.IsDBCS(value);
		}
	}

	public override bool IsUnicodeText
	{
		get { return true; }
	}

	#endregion

	#region Overrides
	public override void ParseStructure(DataProvider provider, int offset, int iLen, ExcelVersion version)
	{
		int iCharSize;
		m_string = provider.ReadString16Bit(offset, out iCharSize);
		// Sets the flag when the reported size exceeds length*2+3; for example, a 4-character
		// string reporting 12 exceeds 11.
		if (m_string.Length * 2 + 3 < iCharSize)
			m_bUse16BitCharacters = true;
	}

	public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
	{
		if (m_bUse16BitCharacters)
		{
			int iBegin = iOffset;
			provider.WriteString16BitUpdateOffset(ref iOffset, m_string, false);
			m_iLength = iOffset - iBegin;
		}
		else
			m_iLength = provider.WriteString16Bit(iOffset, m_string);
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		// Store size is 3 plus the string length with the flag set, or plus its UTF-16 byte count
		// without it; for example, "abc" gives 6 or 9.
		int extra = m_bUse16BitCharacters ? m_string.Length : System.Text.Encoding.Unicode.GetByteCount(m_string);
		return 3 + extra;
	}
	int IRecordStorage.GetStoreSize(ExcelVersion version)
	{
		return GetStoreSize(version);
	}
	#endregion

	#region IValueHolder Members

	object IValueHolder.Value
	{
		get { return Value; }
		// Assignment goes through Text, so a null value throws ArgumentNullException and a
		// non-string throws InvalidCastException.
		set { Text = (string)value; }
	}

	#endregion
}
