/*
 * A plain holder that pairs an XlsRange with a BiffRecord2 through getter and setter methods; both
 * start null, and nothing here checks or links the two.
 */
using System.Runtime.CompilerServices;
using MellaRio.Core.Spreadsheet;

internal class RangeRecordPair
{
    private XlsRange range;
    private BiffRecord2 record;

    [SpecialName]
    public XlsRange Range()
    {
        return this.range;
    }

    [SpecialName]
    public void SetRange(XlsRange value)
    {
        this.range = value;
    }

    [SpecialName]
    internal BiffRecord2 Record()
    {
        return this.record;
    }

    [SpecialName]
    internal void SetRecord(BiffRecord2 value)
    {
        this.record = value;
    }
}
