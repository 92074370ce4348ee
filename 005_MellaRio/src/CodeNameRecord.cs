/*
 * Keeps a code name string for a raw BIFF record. SyncLength parses it out of the record bytes,
 * WriteData serializes it into a fresh byte array, and GetStoreSize10 computes the byte size from
 * the current name.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.CodeName)]
[System.CLSCompliant(false)]
internal class CodeNameRecord : RawDataRecord {
	private string m_codeName;

	public string CodeName {
		get {
			return m_codeName;
		}
		set {
			m_codeName = value;
		}
	}

	public CodeNameRecord() {
	}

	public CodeNameRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize) {
	}

	public CodeNameRecord(int reserve)
		: base(reserve) {
	}

	public override void SyncLength() {
		if (Length <= 0)
		{
			return;
		}
		ApplyFields();
		// The first two bytes hold the character count, and the string itself starts at offset 2.
		int length = ReadUInt16(0);
		int size;
		m_codeName = this.__n5feceb66ffc86f38d952786c(2, length, out size);
		// The parsed string plus a three-byte header must fill the record exactly; any leftover or
		// missing bytes raise a RecordFormatException.
		if (3 + size != Length)
		{
			throw new RecordFormatException(RecordTableEnumerator.b("awzau{\" ï¬ˆ  { w\x007f} zw£”„Š¤" + "”–˜Ž˜”²š¸œŠª" + "ŽœŠ™®˜¹Šœ™°³»Š…°’¶‹Š˜›Š”²—" + "”Þ˜”¢é¡º¥±­–Ÿª¬¤—ºº†º¥±­–Ÿª¬¤—¸Ÿ©·†šº¥±" + "­–Ÿª¬¶†", 17));
		}
	}

	public override void WriteData(MellaRio.ExcelVersion version) {
		// The size is always computed for the 97–2003 format, whatever version is passed; a null
		// or empty name gives 0 and leaves RecordBytes untouched.
		m_iLength = GetStoreSize(MellaRio.ExcelVersion.Version97to2003);
		if (m_iLength <= 0)
		{
			return;
		}
		RecordBytes = new byte[m_iLength];
		WriteUInt16LengthString(0, m_codeName);
	}

	public override int GetStoreSize10(MellaRio.ExcelVersion version) {
		int length = (m_codeName == null) ? 0 : m_codeName.Length;
		if (length != 0)
		{
			// Three header bytes plus two bytes per character, so "Sheet1" gives 3 + 12 = 15.
			return 3 + m_codeName.Length * 2;
		}
		return 0;
	}
}
