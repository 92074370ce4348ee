/*
 * Keeps filter columns in a list that the lookup methods expect to be in ascending FieldIndex
 * order. FindOrInsertColumn and InsertSorted both place new entries so that order holds. MergeFrom
 * builds on FindOrInsertColumn to fold another collection's columns into this one.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.AutoFilter;
using MellaRio.Core.Spreadsheet.Collections;

[System.Reflection.DefaultMember("Item")]
internal partial class FilterColumnCollection : CollectionBase
{
    private XlsAutoFiltersCollection m_owner;

    internal XlsAutoFiltersCollection Owner
    {
        get
        {
            return m_owner;
        }
    }

    internal FilterColumnCollection(XlsAutoFiltersCollection owner)
    {
        m_owner = owner;
    }

    public void RemoveColumn(int index)
    {
        InnerList.RemoveAt(index);
    }

    public FilterColumn ItemAt(int index)
    {
        return (FilterColumn)InnerList[index];
    }

    /// <summary>
    /// A linear scan returns the existing column with this FieldIndex. Otherwise it creates a
    /// column owned by this collection and inserts it before the first larger index, or appends it.
    /// With indices [1, 4] and fieldIndex 3, the new column lands at position 1, giving [1, 3, 4].
    /// </summary>
    public FilterColumn FindOrInsertColumn(int fieldIndex)
    {
        for (int i = 0; i < InnerList.Count; i++)
        {
            FilterColumn column = (FilterColumn)InnerList[i];
            if (column.FieldIndex == fieldIndex)
            {
                return column;
            }
            if (column.FieldIndex > fieldIndex)
            {
                FilterColumn inserted = new FilterColumn(this, fieldIndex);
                InnerList.Insert(i, inserted);
                return inserted;
            }
        }
        FilterColumn added = new FilterColumn(this, fieldIndex);
        InnerList.Add(added);
        return added;
    }

    /// <summary>
    /// Scans from the end, and an equal FieldIndex replaces the stored object. It returns the
    /// position the column now occupies. With [2, 5, 9] and a column of 6, position 1 holds 5, so
    /// the column goes in at 2.
    /// </summary>
    internal int InsertSorted(FilterColumn column)
    {
        if (InnerList.Count == 0)
        {
            InnerList.Add(column);
            return 0;
        }
        for (int i = InnerList.Count - 1; i >= 0; i--)
        {
            FilterColumn current = (FilterColumn)InnerList[i];
            if (current.FieldIndex == column.FieldIndex)
            {
                InnerList[i] = column;
                return i;
            }
            if (current.FieldIndex < column.FieldIndex)
            {
                if (i != InnerList.Count - 1)
                {
                    InnerList.Insert(i + 1, column);
                }
                else
                {
                    InnerList.Add(column);
                }
                return i + 1;
            }
        }
        InnerList.Insert(0, column);
        return 0;
    }

    internal void MergeFrom(FilterColumnCollection source)
    {
        if (source.InnerList == null || source.InnerList.Count == 0)
        {
            return;
        }
        foreach (FilterColumn column in source.InnerList)
        {
            // The target is this collection's own column, found or newly created, not the source
            // object. bddv is then called on it with the source column.
            FilterColumn target = FindOrInsertColumn(column.FieldIndex);
            target.bddv(column);
        }
    }

    /// <summary>
    /// Appends with no ordering check, so the ordered lookups rely on callers adding columns in
    /// ascending FieldIndex.
    /// </summary>
    public void AddColumn(FilterColumn column)
    {
        InnerList.Add(column);
    }
}
