/*
 * Holds a BIFF record's payload as a raw byte array. LoadData copies the first m_iLength bytes of
 * the read buffer into byteCode. WriteTo writes byteCode back at offset 0 and takes the length
 * from it.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[BiffRecordBegin(TBIFFRecord.PivotIndexList)]
[CLSCompliant(false)]
internal partial class PivotIndexListRecord : BiffRecordBase
{
    public PivotIndexListRecord() : base()
    {
    }
    public PivotIndexListRecord(Stream stream, out int iLen) : base(stream, out iLen)
    {
    }
    public PivotIndexListRecord(int iLen) : base(iLen)
    {
    }
    public byte[] CodeHandle
    {
        get
        {
            return byteCode;
        }
        set
        {
            int num = 18;
            // A null value is rejected because WriteTo reads byteCode.Length.
            if (value == null)
            {
                throw new ArgumentNullException
                    (RecordTableEnumerator.GetString("", num));
            }
            byteCode = value;
        }
    }
    public override void LoadData()
    {
        byteCode = new byte[m_iLength];
        Array.Copy(buffer, 0, byteCode, 0, m_iLength);
    }
    public override void WriteTo(ExcelVersion visitor)
    {
        bool autoGrowData = AutoGrowData;
        // Growth is switched on so the whole array fits during the write, then put back to the
        // caller's setting.
        AutoGrowData = true;
        m_iLength = byteCode.Length;
        Write(0, byteCode, 0, m_iLength);
        AutoGrowData = autoGrowData;
    }
}
