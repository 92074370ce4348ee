/// <summary>
/// Pairs a CurveOffset range with a long Value. The string constructor resolves start, end and
/// value through the same lookup and items, while the long constructor takes them as given.
/// </summary>
internal class RecordLocator
{
    public CurveOffset Offset;

    public long Value;

    public RecordLocator(string start, string end, string value, System.Collections.IDictionary lookup, System.Collections.ArrayList items)
    {
        Offset = new CurveOffset(start, end, lookup, items);
        Value = Codec.adhn(value, lookup, items);
    }

    public RecordLocator(long start, long end, long value)
    {
        Offset = new CurveOffset(start, end);
        Value = value;
    }
}
