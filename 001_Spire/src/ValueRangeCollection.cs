/*
 * Keeps at most one ValueRange for each pair of node and property, created the first time that
 * pair is requested.
 */
using System.Collections.Generic;

internal class ValueRangeCollection : IEnumerable<ValueRange>
{
    List<ValueRange> sev = new List<ValueRange>();

    public IEnumerator<ValueRange> GetEnumerator()
    {
        return sev.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return sev.GetEnumerator();
    }

    public ValueRange GetOrAdd(LayoutNode source, ShapeProperty accessory)
    {
        foreach (ValueRange item in sev)
        {
            // A match needs both the same Element and the same Kind; the search is linear over the
            // list.
            if (item.Element == source && item.Kind == accessory) return item;
        }

        ValueRange vb;
        // The node's ehs result is passed as min and its eht result as max.
        vb = new ValueRange(source, accessory, source.ehs(accessory), source.eht(accessory));
        sev.Add(vb);

        return vb;
    }
}
