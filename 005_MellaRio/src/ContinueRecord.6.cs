/*
 * Stands for a BIFF Continue record whose payload and length are set from outside through
 * SetLength and SetData rather than parsed; Reset and InitializeData do nothing.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System.Runtime.CompilerServices;

[BiffRecordType(TBIFFRecord.Continue)]
[CLSCompliant(false)]
internal class ContinueRecord : BiffRecordBase2, IBiffWritable
{

    #region IBiffWritable Members
    public override bool CanHaveContinue
    {
        get { return true; }
    }
    public void SetLength(int value)
    {
        m_iLength = value;
    }
    public void SetData(byte[] data)
    {
        m_arrData = data;
    }
    #endregion

    #region Ctor
    public ContinueRecord()
    {
    }
    #endregion Ctor

    #region Overrides
    public override void Reset()
    {

    }

    public override void InitializeData(ExcelVersion BinVersions)
    {

    }

    /// <summary>
    /// The reported size is whatever SetLength last stored, not computed from the data array.
    /// </summary>
    public override int GetSize(ExcelVersion a_officeVersion)
    {
        return m_iLength;
    }
    #endregion
}
