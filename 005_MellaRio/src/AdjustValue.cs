/// <summary>
/// Holds an integer start and end as two freely settable properties; nothing here checks their
/// order or ties them together.
/// </summary>
internal class AdjustValue
{
    private int rangeStart;
    private int rangeEnd;

    internal int RangeStart
    {
        get
        {
            return rangeStart;
        }
        set
        {
            rangeStart = value;
        }
    }

    internal int RangeEnd
    {
        get
        {
            return rangeEnd;
        }
        set
        {
            rangeEnd = value;
        }
    }
}
