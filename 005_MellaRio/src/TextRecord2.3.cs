/*
 * Holds a caption string for a BIFF record: CopyFromBuffer parses it from RecordData, while
 * GetRecordSize and UpdateStoreSize size it and write it back. The stored size is 3 bytes plus 2
 * per character, and a null or empty caption yields a zero-length record.
 */
using System;
using System.IO;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.CodeName)]
internal class TextRecord2 : BiffDataRecord
{
    private string m_strCaption;

    public string Caption
    {
        get { return m_strCaption; }
        set { m_strCaption = value; }
    }

    public TextRecord2()
    {
    }

    public TextRecord2(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public TextRecord2(int iReserve)
        : base(iReserve)
    {
    }

    public override void CopyFromBuffer()
    {
        // An empty record leaves the caption untouched.
        if (Length <= 0)
            return;

        fdi();
        // The character count comes from offset 0 and the text is read starting at offset 2.
        int length = fcs(0);
        int size;
        m_strCaption = __n5feceb66ffc86f38d952786c(2, length, out size);

        // The 3 fixed bytes plus the bytes the string consumed must equal the record length
        // exactly, otherwise RecordException is thrown.
        if (3 + size != Length)
            throw new RecordException(RecordTableEnumerator.b("", 0));
    }

    public override void UpdateStoreSize(ExcelVersion version)
    {
        // The version argument is ignored; sizing always uses Version97to2003.
        m_iLength = GetStoreSize(ExcelVersion.Version97to2003);
        if (m_iLength > 0)
        {
            RecordData = new byte[m_iLength];
            fdc(0, m_strCaption);
        }
    }

    public override int GetRecordSize(ExcelVersion version)
    {
        int length = m_strCaption != null ? m_strCaption.Length : 0;
        if (length == 0)
            return 0;

        // For example, "Total" gives 3 + 5 * 2 = 13 bytes.
        return 3 + m_strCaption.Length * 2;
    }
}
