/*
 * Reads and writes a string record: a 16-bit character count followed by text stored either one
 * byte per character or as wide characters. Setting Text recomputes both the count and the
 * wideness. GetStoreSize sizes the body from them, and InfillInternalData then writes it at the
 * given offset.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.String)]
[CLSCompliant(false)]
internal class StringRecord4 : BiffRecordRaw, IRecordStorage
{
	/// <summary>
	/// Two bytes of count plus the one flags byte that precedes the characters.
	/// </summary>
	private const int DEF_FIXED_SIZE = 3;

	[RecordField(0, 2)]
	private ushort m_usStringLength;

	private string m_strValue;

	private bool m_bIsUnicode;

	public string Text
	{
		get
		{
			return m_strValue;
		}
		set
		{
			m_strValue = value;
			// Null gives a count of 0, and lengths over 65535 wrap in the cast.
			m_usStringLength = (value == null) ? (ushort)0 : (ushort)value.Length;
			// Text is stored wide only when it is not all ASCII.
			m_bIsUnicode = !RawDataRecord.IsAsciiString(value);
		}
	}

	public override int GetHeaderSize()
	{
		return 4;
	}

	public StringRecord4()
	{
	}

	public StringRecord4(System.IO.Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public StringRecord4(int reserve)
		: base(reserve)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		m_usStringLength = provider.ReadUInt16(offset);
		int bytesRead;
		// Text starts right after the two-byte count and spans m_usStringLength characters.
		m_strValue = provider.ReadString(offset + 2, m_usStringLength, out bytesRead, false);
		// Wide text takes two bytes per character after the flags byte, so reading more bytes than
		// the flags byte plus one per character means wide text.
		m_bIsUnicode = m_strValue.Length + 1 < bytesRead;
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		// m_iLength is refreshed from the current text before the body is written.
		m_iLength = GetStoreSize(version);
		provider.WriteUInt16(offset, m_usStringLength);
		int position = offset + 2;
		provider.WriteStringNoLenUpdateOffset(ref position, m_strValue, m_bIsUnicode);
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		int length;
		if (!m_bIsUnicode)
		{
			length = (m_strValue == null) ? 0 : m_strValue.Length;
		}
		else
		{
			// Wide text takes two bytes per UTF-16 unit, so "hé" gives 4 bytes and a store size of
			// 7, while narrow "hi" gives 2 bytes and a size of 5.
			length = (m_strValue == null) ? 0 : Encoding.Unicode.GetByteCount(m_strValue);
		}
		return DEF_FIXED_SIZE + length;
	}
}
