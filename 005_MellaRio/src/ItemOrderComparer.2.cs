using System.Collections;

using MellaRio;
using Spire.License;

// Orders break entries by capacity, then by count.
// The page-break rows' comparer, renamed: ItemOrderComparer is the series comparer of ItemOrderComparer.cs.
internal partial class BreakRowComparer : System.Collections.IComparer
{
    // first: first entry
    // second: second entry
    // Returns 1 if first sorts after second, 0 if they are equal, otherwise -1.
    public int Compare(object first, object second)
    {
        BreakRow a = (BreakRow)first;
        BreakRow b = (BreakRow)second;

        if (a.GetCapacity() > b.GetCapacity())
        {
            return 1;
        }
        if (a.GetCapacity() != b.GetCapacity())
        {
            return -1;
        }
        if (a.GetCount() > b.GetCount())
        {
            return 1;
        }
        if (a.GetCount() == b.GetCount())
        {
            return 0;
        }
        return -1;
    }
}
