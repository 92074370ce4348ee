/*
 * Holds a pivot index list record's payload as a raw byte array, which is filled from the parsed
 * buffer by CopyFromBuffer or set through Data, and written back by Serialize.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotIndexList)]
class PivotIndexListRecord : BiffRecordBase
{
    private byte[] m_data;

    public PivotIndexListRecord()
    {
    }

    public PivotIndexListRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public PivotIndexListRecord(int length) : base(length)
    {
    }

    public byte[] Data
    {
        get { return m_data; }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            m_data = value;
        }
    }

    /// <summary>
    /// Copies the first m_iLength bytes of the base buffer into a new array.
    /// </summary>
    public override void CopyFromBuffer()
    {
        m_data = new byte[m_iLength];
        Array.Copy(m_buffer, 0, m_data, 0, m_iLength);
    }

    public override void Serialize(ExcelVersion version)
    {
        // Growth is enabled only while writing, so SetBytes can fit all of m_data, and the prior
        // setting is restored afterwards; m_data must already be set.
        bool autoGrow = AutoGrowData;
        AutoGrowData = true;
        m_iLength = m_data.Length;
        SetBytes(0, m_data, 0, m_iLength);
        AutoGrowData = autoGrow;
    }
}
