/*
 * Keeps a list of ColumnSpan items, each holding an index and a first and last bound. Most add
 * methods go through AddColumnRange, which reuses a span that has the same index and whose range
 * contains the new first bound, and otherwise appends a new one; the list is capped at 1024 items.
 * ShiftColumns renumbers or deletes spans when a band of indexes is inserted or removed.
 */
using System.Collections;

internal class ColumnInfoList : System.Collections.CollectionBase
{
    internal ColumnInfoList()
    {
    }

    public ColumnSpan GetItemAt(int index)
    {
        return (ColumnSpan)InnerList[index];
    }

    /// <summary>
    /// The reference is parsed into an index and a position; the result is the first span with that
    /// index whose range covers the position, or null.
    /// </summary>
    public ColumnSpan FindByReference(string reference)
    {
        int iCol;
        int iSCol;

        AddressParser.Parse(reference, out iCol, out iSCol);

        for (int i = 0; i < InnerList.Count; i++)
        {
            ColumnSpan nothing = GetItemAt(i);

            if (nothing.GetLast() >= iSCol &&
                nothing.GetFirst() <= iSCol &&
                nothing.GetIndex() == iCol)
            {
                return nothing;
            }
        }

        return null;
    }

    /// <summary>
    /// A matching span gets both bounds overwritten, so it can grow or shrink. Example: span (2,
    /// 0..10) and a call (2, 5, 20) leave (2, 5..20) and return that span's position. The cap check
    /// comes before the search, so a full list throws even when a span would have been reused.
    /// </summary>
    public int AddColumnRange(int index, int first, int last)
    {
        if (InnerList.Count >= 1024)
        {
            throw new SpreadsheetException(ErrorCode.TooManyItems, "The collection holds too many items.");
        }

        ColumnSpan nothing = null;

        for (int i = 0; i < InnerList.Count; i++)
        {
            nothing = GetItemAt(i);

            if (nothing.GetIndex() == index &&
                nothing.GetFirst() <= first &&
                nothing.GetLast() >= first)
            {
                nothing.SetFirst(first);
                nothing.SetLast(last);
                return i;
            }
        }

        nothing = new ColumnSpan(index);
        nothing.SetFirst(first);
        nothing.SetLast(last);
        InnerList.Add(nothing);

        return (InnerList.Count - 1);
    }

    /// <summary>
    /// Appends unconditionally, skipping both the merge and the 1024 cap.
    /// </summary>
    internal void AddItem(int index, int first, int last)
    {
        ColumnSpan sheetRef = new ColumnSpan(index);
        sheetRef.SetFirst(first);
        sheetRef.SetLast(last);
        InnerList.Add(sheetRef);
    }

    public int AddToEnd(int index)
    {
        return AddColumnRange(index, 0, 16383);
    }

    public int AddSpan(int index, int count)
    {
        return AddColumnRange(index, 0, 16383);
    }

    /// <summary>
    /// Only the first parsed value is used, with a fixed range of 0..255.
    /// </summary>
    public int AddByReference(string reference)
    {
        int sheetIndex = 0;
        int colIndex = 0;
        AddressParser.Parse(reference, out sheetIndex, out colIndex);
        return AddColumnRange(sheetIndex, 0, 255);
    }

    /// <summary>
    /// Copies through AddColumnRange, so source spans may merge with existing ones and the cap
    /// applies.
    /// </summary>
    internal void CopyFrom(ColumnInfoList source)
    {
        for (int index = 0; index < source.InnerList.Count; ++index)
        {
            ColumnSpan sheetRef = source.GetItemAt(index);
            AddColumnRange(sheetRef.GetIndex(), sheetRef.GetFirst(), sheetRef.GetLast());
        }
    }

    public void RemoveItem(int index)
    {
        RemoveAt(index);
    }

    /// <summary>
    /// Returns the position of the first span with this index, or -1.
    /// </summary>
    internal int IndexOfColumn(int index)
    {
        ColumnSpan nothing;

        for (int i = 0; i < InnerList.Count; ++i)
        {
            nothing = (ColumnSpan)InnerList[i];

            if (nothing.GetIndex() == index)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// A shift of zero or more adds shift to every index at or above index. A negative shift
    /// deletes spans inside [index, index - shift) and moves later ones down. Example: index 3 and
    /// shift -2 delete spans 3 and 4, and 5 becomes 3; the iIndex-- after a removal keeps the next
    /// span from being skipped.
    /// </summary>
    internal void ShiftColumns(int index, int shift)
    {
        int iIndex;

        if (shift >= 0)
        {
            for (iIndex = 0; iIndex < InnerList.Count; iIndex++)
            {
                ColumnSpan nothing = (ColumnSpan)InnerList[iIndex];

                if (nothing.GetIndex() >= index)
                {
                    nothing.SetIndex(nothing.GetIndex() + shift);
                }
            }
        }
        else
        {
            int iRow = 0;

            for (iIndex = 0; iIndex < InnerList.Count; iIndex++)
            {
                ColumnSpan nothing = (ColumnSpan)InnerList[iIndex];

                if (nothing.GetIndex() < index)
                {
                    continue;
                }

                if ((index - shift) <= nothing.GetIndex())
                {
                    iRow = nothing.GetIndex() + shift;

                    if (iRow < index)
                    {
                        iRow = index;
                    }

                    nothing.SetIndex(iRow);
                }
                else
                {
                    InnerList.RemoveAt(iIndex--);
                }
            }
        }
    }
}
