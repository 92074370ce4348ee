/*
 * Holds a record's payload as an array of 16-bit page item indexes: Deserialize turns the raw
 * DataArray bytes into that array, Serialize writes the array back into DataArray, and the
 * property lets callers swap the array in between.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

[RecordType(TBIFFRecord.PageItemIndexes)]
[CLSCompliant(false)]
internal partial class PageItemIndexesRecord : BiffRecordBase
{
    public PageItemIndexesRecord()
    {
    }

    public PageItemIndexesRecord(Stream stream, out int iSize)
        : base(stream, out iSize)
    {
    }

    public PageItemIndexesRecord(int iRow)
        : base(iRow)
    {
    }

    #region Properties
    public ushort[] PageItemIndex
    {
        get { return m_pageItemIndex; }
        // Null is rejected here, so any array assigned through the property can later be
        // serialized.
        set
        {
            if (value == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
            m_pageItemIndex = value;
        }
    }
    #endregion
    #region IMethods

    public override void Deserialize()
    {
        // Each index takes two bytes, so a 6-byte payload yields three entries.
        int count = m_iLength / 2;
        m_pageItemIndex = new ushort[count];
        System.Buffer.BlockCopy(DataArray, 0, m_pageItemIndex, 0, m_iLength);
    }

    public override void Serialize(ExcelVersion version)
    {
        // Two bytes per entry, so three entries give a 6-byte DataArray; BlockCopy copies the
        // values in the machine's byte order.
        int recordLength = m_pageItemIndex.Length * 2;
        DataArray = new byte[recordLength];
        System.Buffer.BlockCopy(m_pageItemIndex, 0, DataArray, 0, recordLength);
    }

    #endregion
}
