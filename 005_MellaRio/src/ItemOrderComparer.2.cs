using System.Collections;

using MellaRio;
using Spire.License;

// Orders break entries by capacity, then by count.
// The page-break rows' comparer, renamed: ItemOrderComparer is the series comparer of ItemOrderComparer.cs.
internal partial class BreakRowComparer : System.Collections.IComparer
{
    // first: first entry
    // second: second entry
    // Returns 1 if first sorts after second, otherwise -1.
    public int Compare(object first, object second)
    {
        BreakRow a = (BreakRow)first;
        BreakRow b = (BreakRow)second;

        // Never returns 0, even for equal entries, so a sort may place equal items in any order.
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
        return -1;
    }
}
