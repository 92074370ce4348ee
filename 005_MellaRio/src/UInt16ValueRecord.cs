/*
 * Holds a record whose whole payload is one unsigned 16-bit value. ParseStructure reads it at the
 * given start, and InfillInternalData writes it back and fixes the length at 2 bytes.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System.IO;

#pragma warning disable 1591

[RecordType(TBIFFRecord.StreamId)]
[CLSCompliant(false)]
internal class UInt16ValueRecord : BiffRecordRaw, IRecordStorage
{
    /// <summary>
    /// Payload size in bytes; GetDataSize and InfillInternalData use the same literal 2.
    /// </summary>
    private const int RecordSize = 2;
    [FieldLayout(0, 2)]
    private ushort m_value;

    public ushort RawValue
    {
        get
        {
            return m_value;
        }
        set
        {
            m_value = value;
        }
    }

    public UInt16ValueRecord() :
        base()
    {
    }

    public UInt16ValueRecord(Stream stream, out int iLength)
                            : base(stream, out iLength)
    {
    }

    public UInt16ValueRecord(int id) : base(id)
    {
    }

    public override void ParseStructure
      (DataProvider storage, int iStart, int iLen, ExcelVersion version)
    {
        m_value = storage.ReadUInt16(iStart);
    }

    public override void InfillInternalData
      (DataProvider storage, int iStart, ExcelVersion version)
    {
        storage.WriteUInt16(iStart, m_value);
        m_iLength = 2;
    }

    public override int GetDataSize(ExcelVersion version)
    {
        return 2;
    }
}
