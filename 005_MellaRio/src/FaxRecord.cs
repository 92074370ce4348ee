/*
 * Carries a raw payload under the Continue record type, with its length and bytes set directly by
 * callers. It writes and resets nothing itself and reports m_iLength as its size.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[BiffRecord(TBIFFRecord.Continue)]
[CLSCompliant(false)]
internal class FaxRecord : BiffRecord2, IBiffRecord2
{
    public override bool IsDataRequired
    {
        get { return true; }
    }

    public void SetLength(int length)
    {
        m_iLength = length;
    }

    public void SetData(byte[] data)
    {
        m_data = data;
    }

    public FaxRecord()
    {
    }

    public override void Reset()
    {
    }

    public override void WriteRecordData(ExcelVersion version)
    {
    }

    public override int GetSize(ExcelVersion version)
    {
        return m_iLength;
    }
}
