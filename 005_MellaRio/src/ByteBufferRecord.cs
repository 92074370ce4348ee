/*
 * Keeps a record's payload as a plain byte array. CopyToBuffer copies the first m_iLength bytes of
 * the inherited fbq buffer into m_data, and WriteData writes m_data back out through the base
 * class, resetting m_iLength to the array's length.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Represents the PivotIndexList record as raw bytes.
/// </summary>
[RecordType(TBIFFRecord.PivotIndexList)]
[CLSCompliant(false)]
internal class ByteBufferRecord : BiffRecordBase3
{
    private byte[] m_data;

    public ByteBufferRecord()
    {
    }

    public ByteBufferRecord(Stream A_0, out int A_1)
        : base(A_0, out A_1)
    {
    }

    public ByteBufferRecord(int A_0)
        : base(A_0)
    {
    }

    public byte[] Data
    {
        get
        {
            return m_data;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
            m_data = value;
        }
    }

    public override void CopyToBuffer()
    {
        // m_iLength must not exceed the length of fbq, or Array.Copy throws.
        m_data = new byte[m_iLength];
        Array.Copy(fbq, 0, m_data, 0, m_iLength);
    }

    public override void WriteData(ExcelVersion A_0)
    {
        // AutoGrowData is switched on only for this one write, and the caller's setting is
        // restored afterwards.
        bool g = AutoGrowData;
        AutoGrowData = true;
        // m_data must have been filled by CopyToBuffer or the Data setter first, because the
        // default constructor leaves it null.
        m_iLength = m_data.Length;
        __n5feceb66ffc86f38d952786c(0, m_data, 0, m_iLength);
        AutoGrowData = g;
    }
}
