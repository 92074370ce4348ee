/// <summary>
/// Holds a fixed index and returns it, or one less when the caller passes the flag and the resolver
/// was built with the shift option.
/// </summary>
internal class IndexResolver : IFormatPart
{
    private int index;
    private bool shiftWhenFlagged;

    internal IndexResolver(int index, bool shiftWhenFlagged)
    {
        this.index = index;
        this.shiftWhenFlagged = shiftWhenFlagged;
    }

    public int GetIndex(string text, bool flagged)
    {
        if (flagged && shiftWhenFlagged)
        {
            return index - 1;
        }

        return index;
    }
}
