/*
 * Orders ChartSeries by Index and breaks ties by IndexInParent. Both arguments must be
 * ChartSeries, or the casts throw.
 */
using System.Collections;

class EntryComparer : IComparer
{
    #region IComparer 成员

    public int Compare(object x, object y)
    {
        ChartSeries s1 = (ChartSeries)x;
        ChartSeries s2 = (ChartSeries)y;
        if (s1.Index > s2.Index)
        {
            return 1;
        }
        if (s1.Index != s2.Index)
        {
            return -1;
        }
        // Example: with Index 2 on both, IndexInParent 0 versus 3 gives -1.
        if (s1.IndexInParent() < s2.IndexInParent())
        {
            return -1;
        }
        if (s1.IndexInParent() > s2.IndexInParent())
        {
            return 1;
        }
        return 0;
    }

    #endregion
}
