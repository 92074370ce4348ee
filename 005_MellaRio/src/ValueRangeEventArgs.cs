/// <summary>
/// Event data carrying a pair of long values, a start and an end, set once by the constructor and
/// read-only afterwards; no order between them is enforced.
/// </summary>
internal class ValueRangeEventArgs : System.EventArgs
{
    private long startValue;

    private long endValue;

    public long StartValue
    {
        get
        {
            return startValue;
        }
    }

    public long EndValue
    {
        get
        {
            return endValue;
        }
    }

    public ValueRangeEventArgs(long start, long end)
    {
        startValue = start;
        endValue = end;
    }
}
