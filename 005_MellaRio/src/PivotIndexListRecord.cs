/*
 * Keeps a record's payload in its own byte array. OnDataChanged copies the first m_iLength bytes
 * out of the base record data. WriteRecord later writes that array back through SetBytes.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Record that keeps the raw bytes of a pivot index list.
/// </summary>
[CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotIndexList)]
internal class PivotIndexListRecord : SpreadsheetRecordBase
{
    private byte[] data;

    public PivotIndexListRecord()
    {
    }

    public PivotIndexListRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public PivotIndexListRecord(int length) : base(length)
    {
    }

    public byte[] Data3
    {
        get { return data; }
    }

    public byte[] Data2
    {
        set
        {
            // Rejecting null here matters because WriteRecord reads data.Length without a check.
            if (value == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
            data = value;
        }
    }

    public override void OnDataChanged()
    {
        data = new byte[m_iLength];
        Array.Copy(Data, 0, data, 0, m_iLength);
    }

    public override void WriteRecord(ExcelVersion version)
    {
        bool autoGrow = AutoGrowData;
        AutoGrowData = true;
        // The record length is taken from the stored array, so a payload set through Data2 changes
        // the written size.
        m_iLength = data.Length;
        SetBytes(0, data, 0, m_iLength);
        // Restores the caller's AutoGrowData setting, which was switched on only so SetBytes could
        // take the whole array.
        AutoGrowData = autoGrow;
    }
}
