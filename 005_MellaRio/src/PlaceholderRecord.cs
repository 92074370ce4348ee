/*
 * Represents a record with no body of its own: DataSize is zero, UpdateLength always resets the
 * length to zero, and CopyFromBuffer does nothing.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;

[RecordTypeAttribute(TBIFFRecord.FilterMode)]
[CLSCompliant(false)]
internal partial class PlaceholderRecord : BiffDataRecord
{
    public override int DataSize
    {
        get { return 0; }
    }

    #region ctor

    public PlaceholderRecord()
    {
    }

    public PlaceholderRecord(Stream iStream, out int iStreamPos):
        base(iStream, out iStreamPos)
    {
    }

    public PlaceholderRecord(int iSize):base(iSize)
    {
    }

    #endregion

    #region Methods

    public override void CopyFromBuffer()
    {
    }
    public override void UpdateLength(ExcelVersion version)
    {
        m_iLength = 0;
    }

    #endregion
}
