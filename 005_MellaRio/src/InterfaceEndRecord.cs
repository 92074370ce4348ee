/*
 * Defines a record with no data of its own. Both version bounds return 0, ResetState clears data
 * through ResetData, and ApplyVersion sets the length to 0 whatever version is passed.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[BiffRecordAttribute(TBIFFRecord.InterfaceEnd)]
internal class InterfaceEndRecord : BiffRecord2
{
    #region Property

    public override int GetMinVersion()
    {
        return 0;
    }

    public override int GetMaxVersion()
    {
        return 0;
    }

    #endregion
    #region Ctor

    public InterfaceEndRecord()
    {
    }

    public InterfaceEndRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public InterfaceEndRecord(int size) : base(size)
    {
    }

    #endregion

    public override void ResetState()
    {
        ResetData();
    }

    public override void ApplyVersion(ExcelVersion version)
    {
        m_iLength = 0;
    }
}
