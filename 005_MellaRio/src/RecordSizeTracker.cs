/*
 * Collects PathSegment entries and computes a size of 2 per entry, plus 2 in Polygon mode and plus
 * 2 more when UseCompactSize is false.
 */
using System.Collections;
internal class RecordSizeTracker
{
    internal bool hasCompactSize = false;
    internal long minOffset;
    internal long maxOffset;
    private ArrayList entries;
    internal ShapeKind2 Mode = ShapeKind2.Polyline;
    internal bool UseCompactSize = true;
    public ArrayList Entries()
    {
        return entries;
    }
    internal int ComputeSize()
    {
        // For example, 3 entries in Polygon mode with UseCompactSize false give 6 + 2 + 2 = 10.
        int num = 2 * Entries().Count;
        if (Mode == ShapeKind2.Polygon)
        {
            num += 2;
        }
        if (!UseCompactSize)
        {
            num += 2;
        }
        return num;
    }
    public RecordSizeTracker()
    {
        entries = new ArrayList();
    }
    public void AddEntry(PathSegment A_0)
    {
        entries.Add(A_0);
    }
}
