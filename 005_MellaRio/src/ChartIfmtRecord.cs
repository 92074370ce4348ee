/*
 * Holds a chart record whose entire body is one 16-bit format index, stored at the given offset
 * when parsing and written back at the offset when filling data. The record's size is fixed at 2
 * bytes for every Excel version.
 */
using System;
using System.IO;

using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.ChartIfmt)]
internal partial class ChartIfmtRecord : BiffRecordRaw, IRecordStorage
{
    private const int DEF_RECORD_SIZE = 2;

    /// <summary>
    /// The field covers bytes 0 to 2 of the record body, matching DEF_RECORD_SIZE.
    /// </summary>
    [RecordField(0, 2)]
    private ushort m_usFormatIndex;

    public ushort FormatIndex
    {
        get
        {
            return m_usFormatIndex;
        }
        set
        {
            if (value != m_usFormatIndex)
                m_usFormatIndex = value;
        }
    }

    public ChartIfmtRecord()
    {
    }

    public ChartIfmtRecord(Stream mStream, out int iStartRecordPosition)
        : base(mStream, out iStartRecordPosition)
    {
    }

    public ChartIfmtRecord(int recordCode)
        : base(recordCode)
    {
    }

    #region InternalBiffMethods

    public override void ParseStructure(
                            DataProvider data,
                            int iOffset,
                            int iRecordsCount,
                            MellaRio.ExcelVersion version)
    {
        // Only the first two bytes at iOffset are read; iRecordsCount and version are not used.
        m_usFormatIndex = data.ReadUInt16(iOffset);
    }

    public override void InfillInternalData(DataProvider destinationData, int iOffset, MellaRio.ExcelVersion version)
    {
        destinationData.WriteUInt16(iOffset, m_usFormatIndex);
        // Writing resets the stored length to the fixed 2-byte size.
        m_iLength = DEF_RECORD_SIZE;
    }

    public override int GetRecordSize(MellaRio.ExcelVersion version)
    {
        return DEF_RECORD_SIZE;
    }

    #endregion
}
