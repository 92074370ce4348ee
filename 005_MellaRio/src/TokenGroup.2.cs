/*
 * Groups formula cell objects under a heading-style object. It also carries copied flags and an
 * array index. Children are attached through AddItem, which sets each child's parent. GetSize adds
 * up the byte lengths of nested groups recursively.
 */
using System;
using System.Collections;

internal class TokenGroup : CellObject
{
    private ArrayList items;
    private PtgFlags m_flags;
    private int m_arrayIndex;

    /// <summary>
    /// Starts with an empty item list and fresh flags.
    /// </summary>
    internal TokenGroup(ObjectFactory factory) : base(factory, ItemKind2.Heading, factory)
    {
        items = new ArrayList();
        this.TypeOptions.AllArrowsDown = 0x201;
        m_flags = new PtgFlags();
    }

    #region Properties
    internal PtgFlags Flags
    {
        get { return m_flags; }
    }

    internal int ArrayIndex
    {
        get { return m_arrayIndex; }
        set { m_arrayIndex = value; }
    }

    internal CellObject this[int index]
    {
        get { return (CellObject)items[index]; }
    }

    internal ArrayList Items
    {
        get { return items; }
    }

    #endregion
    #region Methods
    internal int GetSize()
    {
        // The group's own length minus 8 is used unchanged when it is not a group or has no items.
        int length = Length - 8;
        if (!IsGroup || items == null || items.Count == 0)
            return length;
        foreach (CellObject item in items)
        {
            // A nested group adds its recursive size plus 8; for example, Length 20 with a leaf of
            // Length 10 and a subgroup of size 4 gives 12 + 10 + 12 = 34.
            if (item.IsGroup)
                length += ((TokenGroup)item).GetSize() + 8;
            else
                length += item.Length;
        }
        return length;
    }

    internal CellObject[] ToArray()
    {
        // After ClearItems, the array is null rather than empty.
        if (items == null) return null;
        CellObject[] arr = new CellObject[items.Count];
        for (int i = 0; i < items.Count; i++)
        {
            arr[i] = (CellObject)items[i];
        }
        return arr;
    }

    internal void ClearItems()
    {
        // Leaves the list null, so AddItem fails until ResetItems is called.
        items = null;
    }

    internal void ResetItems()
    {
        items = new ArrayList();
    }

    internal void AddItem(CellObject item)
    {
        item.SetParent(this);
        items.Add(item);
    }

    /// <summary>
    /// Copies the heading data and makes a separate copy of the flags, but not the items or
    /// ArrayIndex.
    /// </summary>
    internal void CopyFrom(TokenGroup value, CellStyle2 parent)
    {
        FromHeading(value, parent);
        if (value.m_flags != null)
        {
            this.m_flags = new PtgFlags();
            this.m_flags.CopyFrom(value.m_flags);
        }
    }
    #endregion
}
