using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Represents a list of fill settings.
/// </summary>
internal partial class ItemCollection2 : IEnumerable
{
    /// <summary>
    /// Starts as null and nothing in this class assigns it, so Count, the indexer, Add and
    /// enumeration all require items to be set elsewhere first.
    /// </summary>
    private ArrayList items = null;

    /// <summary>
    /// Gets the count of fill settings.
    /// </summary>
    public int Count
    {
        get
        {
            return items.Count;
        }
    }

    /// <summary>
    /// Gets fill settings with the specified index.
    /// </summary>
    public FillSettings this[int index]
    {
        get
        {
            return (FillSettings)items[index];
        }
    }

    /// <summary>
    /// Gets fill settings with the specified kind.
    /// </summary>
    public FillSettings FindByKey(CellKind key)
    {
        // Linear scan in insertion order; the first match wins, so a duplicate kind added later is
        // never returned.
        foreach (FillSettings item in this)
        {
            if (item.Kind == key)
            {
                return item;
            }
        }

        // Null, not an exception, when the list is empty or no kind matches.
        return null;
    }

    /// <summary>
    /// Gets fill settings with the specified name.
    /// </summary>
    public FillSettings FindByName(string name)
    {
        foreach (FillSettings item in this)
        {
            // Ordinal, case-sensitive string comparison; a null name matches only an item whose
            // Name is null.
            if (item.Name == name)
            {
                return item;
            }
        }

        return null;
    }


    /// <summary>
    /// Returns the zero-based index the item was stored at.
    /// </summary>
    internal int Add(FillSettings item)
    {
        return items.Add(item);
    }

    public IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }
}
