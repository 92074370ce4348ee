/*
 * Models a record that carries no data, tagged with the End record type. Its minimum size is zero,
 * and serializing only resets the length to zero, so the body stays empty.
 */
using System;
using System.IO;

[CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.End)]
internal class EmptyBiffRecord : BiffRecord2
{

    #region ctor

    public EmptyBiffRecord()
        : base()
    {
    }

    public EmptyBiffRecord(Stream stream, out int iLength)
        : base(stream, out iLength)
    {
    }

    public EmptyBiffRecord(int iLength) : base(iLength)
    {
    }
    #endregion

    #region Properties
    public override int MinimumRecordSize
    {
        get { return 0; }
    }
    #endregion

    #region PrepareRecord
    public override void PrepareRecord()
    {
        // Preparing this record is just the shared structure parsing. No fields are read here
        // because the record has none.
        ParseStructure();
    }
    #endregion

    #region Serialize
    public override void Serialize(MellaRio.ExcelVersion version)
    {
        m_iLength = 0;
    }
    #endregion
}
