/// <summary>
/// Returns a fixed count, one less only when the caller asks for adjustment and the counter was
/// built as exclusive.
/// </summary>
internal class RangeCounter : CounterBase
{
    // Fields
    private int count;
    private bool exclusive;

    // Methods
    internal RangeCounter(int count, bool exclusive)
    {
        this.count = count;
        this.exclusive = exclusive;
    }

    public int GetCount(string text, bool adjust)
    {
        if (adjust && this.exclusive)
        {
            return (this.count - 1);
        }
        return this.count;
    }
}
