internal partial class EntryComparer : System.Collections.IComparer
{
    /// <summary>
    /// Orders Cell3 entries by descending xuh() value: a larger value returns -1 so it sorts first,
    /// and equal values return 0.
    /// </summary>
    int System.Collections.IComparer.Compare(object x, object y)
    {
        Cell3 first = (Cell3)x;
        Cell3 second = (Cell3)y;
        if (first.xuh() > second.xuh())
        {
            return -1;
        }
        if (first.xuh() < second.xuh())
        {
            return 1;
        }
        return 0;
    }
}
