/*
 * Handles the PivotIndexList BIFF record by keeping its payload as a raw byte array. RefreshData
 * copies the first m_iLength bytes of dug into a new array. Write sets the length from that array
 * and writes it from offset 0.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[BiffRecordAttribute(TBIFFRecord.PivotIndexList)]
[CLSCompliant(false)]
internal class PivotIndexRecord : StringHelper
{
    private byte[] m_data;

    public PivotIndexRecord()
    {
    }

    public PivotIndexRecord(Stream A_0, out int A_1)
        : base(A_0, out A_1)
    {
    }

    public PivotIndexRecord(int iRecCode)
        : base(iRecCode)
    {
    }

    public byte[] Data
    {
        get
        {
            return m_data;
        }
        // Null is rejected, so Write can read Length without a check.
        set
        {
            int num = 8;
            if (value == null)
            {
                throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            }

            m_data = value;
        }
    }

    public override void RefreshData()
    {
        m_data = new byte[m_iLength];
        System.Array.Copy(dug, 0, m_data, 0, m_iLength);
    }

    public override void Write(ExcelVersion A_0)
    {
        bool autoGrowData = AutoGrowData;
        // Auto-grow is turned on so the whole payload fits, and the caller's setting is put back
        // afterwards.
        AutoGrowData = true;
        m_iLength = m_data.Length;
        this.__n5feceb66ffc86f38d952786c(0, m_data, 0, m_iLength);
        AutoGrowData = autoGrowData;
    }
}
