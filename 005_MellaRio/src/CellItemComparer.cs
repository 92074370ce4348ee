/*
 * Orders LinkInfo objects ascending by the integer NumberFormatter3.amfe derives from each one's
 * aavv, for use with non-generic sorting.
 */
using System.Collections;

internal class CellItemComparer : IComparer
{
    int System.Collections.IComparer.Compare(object x, object y)
    {
        // Both arguments are cast without a check, so any other type throws InvalidCastException.
        LinkInfo first = (LinkInfo)x;
        LinkInfo second = (LinkInfo)y;
        int firstIndex = NumberFormatter3.amfe(first.aavv);
        int secondIndex = NumberFormatter3.amfe(second.aavv);
        if (firstIndex > secondIndex)
        {
            return 1;
        }
        if (secondIndex > firstIndex)
        {
            return -1;
        }
        return 0;
    }
}
