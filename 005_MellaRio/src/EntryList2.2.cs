/*
 * Keeps an ordered list of CellEntry3 items, each created with a reference back to this list,
 * alongside the CellRecord7 and RecordContext passed in at construction. The two scan methods walk
 * every entry's ColumnGroup cursors to report whether any cell holds a value or a formula.
 */
using System.Collections;

internal partial class EntryList2 : CollectionBase
{
    internal RecordContext Workbook;
    internal CellRecord7 Record;

    internal EntryList2(CellRecord7 record, RecordContext workbook)
    {
        this.Record = record;
        this.Workbook = workbook;
    }

    /// <summary>
    /// Passes false to the CellEntry3 constructor, unlike AddEntry; returns the position of the new
    /// entry, which is always the last one.
    /// </summary>
    internal int AddHiddenEntry()
    {
        this.InnerList.Add(new CellEntry3(this, false));
        return this.Count - 1;
    }

    public int AddEntry()
    {
        this.InnerList.Add(new CellEntry3(this));
        return this.Count - 1;
    }

    public CellEntry3 GetEntry(int index)
    {
        return (CellEntry3) this.InnerList[index];
    }

    /// <summary>
    /// Returns true once any cursor of any entry reports a value; the break leaves only that
    /// entry's cursor loop, so later entries are still visited but the result cannot go back to
    /// false. An empty list returns false.
    /// </summary>
    internal bool HasAnyCell()
    {
        bool found = false;
        for (int i = 0; i < this.Count; i++)
        {
            ColumnGroup columns = this.GetEntry(i).Columns;
            foreach (ValueCursor cursor in columns.GetCursors())
            {
                if (cursor.HasValue())
                {
                    found = true;
                    break;
                }
            }
        }
        return found;
    }

    /// <summary>
    /// Same scan as HasAnyCell, but the test is a cursor kind of ValueKind3.Formula.
    /// </summary>
    internal bool HasCellOfKind()
    {
        bool found = false;
        for (int i = 0; i < this.Count; i++)
        {
            ColumnGroup columns = this.GetEntry(i).Columns;
            foreach (ValueCursor cursor in columns.GetCursors())
            {
                if (cursor.GetKind() == ValueKind3.Formula)
                {
                    found = true;
                    break;
                }
            }
        }
        return found;
    }
}
