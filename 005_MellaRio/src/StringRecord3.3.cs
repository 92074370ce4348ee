/*
 * Holds the single text of a Header or Footer record, reading it as a 16-bit string from a data
 * provider and writing it back the same way.
 */
using System;
using System.IO;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[RecordType(TBIFFRecord.Header)]
[RecordType(TBIFFRecord.Footer)]
[CLSCompliant(false)]
internal class StringRecord3 : BiffRecordRaw, IRecordStorage
{
	/// <summary>
	/// An empty or null text gives a store size of 0, so the record carries no payload.
	/// </summary>
	private string headerFooter = string.Empty;
	public string Text
	{
		get
		{
			return headerFooter;
		}
		set
		{
			headerFooter = value;
		}
	}
	public override int DataLength
	{
		get
		{
			// Reports 0 whatever the text is; the size actually written comes from GetStoreSize3.
			return 0;
		}
	}
	public StringRecord3()
	{
	}
	public StringRecord3(Stream stream, out int length)
		: base(stream, out length)
	{
	}
	public StringRecord3(int length)
		: base(length)
	{
	}
	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		if (m_iLength > 0)
		{
			int num = default(int);
			headerFooter = provider.ReadString16Bit(offset, out num);
			// The bytes consumed by the string read must equal the record length exactly,
			// otherwise the record is rejected.
			if (num != m_iLength)
			{
				throw new InvalidRecordException(RecordTableEnumerator.b("", 6));
			}
		}
	}
	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		// The length is recomputed first, so an empty text writes nothing.
		m_iLength = GetStoreSize(version);
		if (m_iLength > 0)
		{
			provider.WriteString16BitUpdateOffset(ref offset, headerFooter);
		}
	}
	public override int GetStoreSize3(ExcelVersion version)
	{
		if (headerFooter == null || headerFooter.Length == 0)
		{
			return 0;
		}
		// The size is 3 bytes plus the UTF-16 bytes of the text: "Abc" gives 3 + 6 = 9.
		return 3 + Encoding.Unicode.GetByteCount(headerFooter);
	}
}
