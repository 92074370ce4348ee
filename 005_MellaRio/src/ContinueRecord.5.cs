/*
 * Carries a Continue record whose length and payload are supplied from outside through SetLength
 * and SetData. Reset and UpdateData do nothing, so nothing here checks the two against each other.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.Continue)]
internal class ContinueRecord : BiffRecordBase2, IRecordWriter
{
    public override bool NeedsData
    {
        get
        {
            return true;
        }
    }

    public void SetLength(int length)
    {
        this.m_iLength = length;
    }

    public void SetData(byte[] data)
    {
        this.fba = data;
    }

    public ContinueRecord()
        : base()
    {
    }

    public override void Reset()
    {
    }

    public override void UpdateData(ExcelVersion version)
    {
    }

    /// <summary>
    /// This is just the value last passed to SetLength. It is not computed from the data given to
    /// SetData.
    /// </summary>
    public override int GetSize(ExcelVersion version)
    {
        return this.m_iLength;
    }
}
