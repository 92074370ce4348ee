/*
 * Holds LabeledOwner items in an ArrayList, with indexed access, enumeration and a lookup by
 * owner.
 */
using System.Collections;

internal partial class EffectNodeCollection : IEnumerable
{
    private ArrayList items;

    internal int Count() => 
        this.items.Count;

    internal LabeledOwner GetItem(int index) => 
        (LabeledOwner) this.items[index];

    /// <summary>
    /// Scans in insertion order and returns the first item whose owner equals target, or null when
    /// none matches.
    /// </summary>
    internal LabeledOwner FindByTarget(CellKind target)
    {
        foreach (LabeledOwner current in this)
        {
            if (current.owner == target)
            {
                return current;
            }
        }
        return null;
    }

    internal int Add(LabeledOwner item) => 
        this.items.Add(item);

    public IEnumerator GetEnumerator() => 
        this.items.GetEnumerator();
}
