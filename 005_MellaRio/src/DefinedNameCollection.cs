/*
 * Keeps CellColor entries, each built from a name and either one rectangle of cell bounds or a
 * list of areas, in the CollectionBase inner list and returns them by position. Every Add overload
 * appends one entry and returns its index. A null name is rejected with a FormulaException before
 * anything is built or stored.
 */
using System.Collections;

// ReSharper disable CheckNamespace

internal partial class DefinedNameCollection : CollectionBase
{
    public CellColor this[int index]
    {
        get
        {
            // The cast assumes every stored item is a CellColor; an index outside 0 to Count-1
            // throws from the inner list.
            return (CellColor)InnerList[index];
        }
    }

    private Worksheet2 m_book;

    internal DefinedNameCollection(Worksheet2 book)
    {
        m_book = book;
    }

    /// <summary>
    /// This is the only overload that validates the four coordinates before they become bounds.
    /// </summary>
    public int Add(string strName, int intLeft, int intTop, int intRight, int intBottom)
    {
        if (strName == null)
            throw new FormulaException(ErrorCode3.ArgumentNull, "");

        //Check Parameter
        NameValidator.CheckBounds(intLeft, intTop, intRight, intBottom);

        CellBounds bounds = default(CellBounds);
        bounds.Left = intLeft;
        bounds.Top = intTop;
        bounds.Right = intRight;
        bounds.Bottom = intBottom;

        CellColor newName = new CellColor(this, strName, bounds);

        InnerList.Add(newName);

        // Count is read after the append, so with two entries already stored the new one gets
        // index 2.
        return this.Count - 1;
    }

    internal int Add(CellColor newName)
    {
        InnerList.Add(newName);

        return this.Count - 1;
    }

    /// <summary>
    /// The bounds are used as given, without the NameValidator check.
    /// </summary>
    internal int Add(string strName, CellBounds bounds)
    {
        if (strName == null)
            throw new FormulaException(ErrorCode3.ArgumentNull, "");

        CellColor newName = new CellColor(this, strName, bounds);

        InnerList.Add(newName);

        return this.Count - 1;
    }

    internal int Add(string strName, ArrayList arrAreas)
    {
        if (strName == null)
            throw new FormulaException(ErrorCode3.ArgumentNull, "");

        CellColor newName = new CellColor(this, strName, arrAreas);

        InnerList.Add(newName);

        return this.Count - 1;
    }

    internal void CopyFrom(DefinedNameCollection source)
    {
        // Existing entries are removed before the source is walked.
        InnerList.Clear();

        for (int i = 0; i < source.Count; i++)
        {
            CellColor sourceName = source[i];
            CellColor newName = new CellColor(this);
            newName.CloneAll(sourceName);
        }
    }
}
