/// <summary>
/// Holds a code name string. OnDataChanged decodes it from the raw record bytes and checks that the
/// decoded size matches Length. Write sizes and fills a fresh Data buffer from the string, and
/// GetStoreSize8 gives that size as 3 bytes of header plus two bytes per character.
/// </summary>
[System.CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.CodeName)]
internal class CodeNameRecord : SpreadsheetRecordBase
{
	private string m_codeName;

	public string CodeName
	{
		get
		{
			return m_codeName;
		}
		set
		{
			m_codeName = value;
		}
	}

	public CodeNameRecord()
	{
	}

	public CodeNameRecord(System.IO.Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public CodeNameRecord(int length)
		: base(length)
	{
	}

	public override void OnDataChanged()
	{
		// Empty record data leaves m_codeName unchanged rather than failing.
		if (Length <= 0)
		{
			return;
		}
		LoadFields();
		int nameLength = ReadUInt16(0);
		int bytesRead;
		m_codeName = this.__n5feceb66ffc86f38d952786c(2, nameLength, out bytesRead);
		// The string must fill the record exactly: 3 header bytes plus the bytes the string read
		// must equal Length. Trailing or missing bytes raise InvalidRecordException.
		if (3 + bytesRead != Length)
		{
			throw new InvalidRecordException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("#'(d#Y+5,)0[LQQ\\RdMUM_L\u007f\\XslbŒ\u0007{s€\u0001wǍ\u0086ʓў\u0097ǔöǕǑư\u0001\u0080", 16));
		}
	}

	public override void Write(MellaRio.ExcelVersion version)
	{
		// The 97–2003 size is used whatever version is passed. A null or empty name gives 0, in
		// which case Data is left untouched.
		m_iLength = GetStoreSize(MellaRio.ExcelVersion.Version97to2003);
		if (m_iLength > 0)
		{
			Data = new byte[m_iLength];
			WriteString16(0, m_codeName);
		}
	}

	public override int GetStoreSize8(MellaRio.ExcelVersion version)
	{
		int nameLength = (m_codeName != null) ? m_codeName.Length : 0;
		if (nameLength == 0)
		{
			return 0;
		}
		// Example: "Sheet1" has 6 characters, so 3 + 6 × 2 = 15 bytes.
		return 3 + m_codeName.Length * 2;
	}
}
