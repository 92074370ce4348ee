using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Used for splitting long records over multiple blocks on export.
/// </summary>
[RecordType(TBIFFRecord.Continue)]
[CLSCompliant(false)]
internal class ContinueRecord : BiffRecordBase3, IBiffRecordContent
{
    #region	Properties

    public override bool NeedsRawData
    {
        get { return true; }
    }
    #endregion

    #region Constructor

    public ContinueRecord()
    {
    }
    #endregion

    #region Methods

    public void SetLength(int length)
    {
        m_iLength = length;
    }

    /// <summary>
    /// Sets raw data for this record.
    /// </summary>
    public void SetData(byte[] data)
    {
        m_data = data;
    }

    public override void ReadData()
    {

    }

    public override void Serialize(ExcelVersion version)
    {
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return m_iLength;
    }
    #endregion
}
