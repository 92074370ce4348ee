/*
 * Reads and writes a BIFF CodeName record that holds one name string. Reading takes a 16-bit
 * character count at offset 0 and the string from offset 2, and writing sizes the buffer and
 * writes the name at offset 0.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[BiffRecord(TBIFFRecord.CodeName)]
[CLSCompliant(false)]
internal class CodeNameRecord : BiffRecord2
{
    private string codeName;

    public string CodeName
    {
        get { return codeName; }
        set { codeName = value; }
    }

    public CodeNameRecord()
    {
    }

    public CodeNameRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public CodeNameRecord(int reserve)
        : base(reserve)
    {
    }

    public override void ReadRecordData()
    {
        if (Length <= 0)
            return;

        PrepareData();
        int nameLength = GetUInt16(0);
        int byteCount;
        codeName = GetString(2, nameLength, out byteCount);
        // The record must be exactly 3 bytes longer than the string bytes read; any other length
        // throws.
        if (3 + byteCount != Length)
            throw new InvalidRecordException("Wrong record size.");
    }

    public override void WriteRecordData(ExcelVersion version)
    {
        // The size is always computed for the 97-2003 format, whatever version is passed.
        m_iLength = GetStoreSize(ExcelVersion.Version97to2003);
        if (m_iLength <= 0)
            return;

        m_data = new byte[m_iLength];
        WriteString(0, codeName);
    }

    public override int GetRecordSize(ExcelVersion version)
    {
        int nameLength = codeName != null ? codeName.Length : 0;
        if (nameLength == 0)
            return 0;
        // A null or empty name produces no record; otherwise the size is 3 bytes plus 2 per
        // character, so 6 characters give 15.
        return 3 + codeName.Length * 2;
    }
}
