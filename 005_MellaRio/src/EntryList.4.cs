/*
 * Keeps an ordered list of BlockGroup entries for one worksheet and answers lookups by cell
 * position, name or id with linear scans that return the first match in insertion order. AddEntry,
 * AddRangeEntry and CopyFrom first increment the sqp counter on the worksheet's GetRows() object,
 * then build each new group with the name "RowInfo" plus that counter and the counter itself. A
 * counter of 4 therefore yields RowInfo5 and the value 5. The removal loops step the index back
 * after RemoveAt so the element that shifts into the freed slot is still tested.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.CodeDom.Compiler;
using Spire.License;
using LanvoDex;
using System.Windows.Forms;
using System.Collections.Generic;
using MellaRio;
internal class EntryList : CollectionBase
{
    /// <summary>
    /// Source of the shared sqp counter used when creating groups; also exposed through Owner.
    /// </summary>
    private WorksheetRecord worksheet;

    internal EntryList(WorksheetRecord worksheet)
    {
        this.worksheet = worksheet;
    }

    internal CellFormat7 GetCell(int row, int column)
    {
        BlockGroup group = this.FindByPosition(row, column);

        if (group != null)
        {
            return group.qhj(row, column);
        }

        // Null when no group's bounds contain the cell.
        return null;
    }

    internal void CopyFrom(EntryList source)
    {
        // Existing entries are dropped first, so the result holds only copies of the source.
        this.Clear();
        int index = 0;

        while (index < source.Count)
        {
            BlockGroup sourceGroup = source[index];
            // Each copy gets a fresh counter value rather than the source group's, e.g. with sqp
            // at 4 and two source groups the copies become RowInfo5 and RowInfo6.
            this.worksheet.GetRows().sqp++;
            BlockGroup group = new BlockGroup(this, "RowInfo" + this.worksheet.GetRows().sqp, this.worksheet.GetRows().sqp);
            group.qhj(sourceGroup);
            this.InnerList.Add(group);
            ++index;
        }
    }

    internal BlockGroup FindByPosition(int row, int column)
    {
        BlockGroup group = null;
        int index = 0;

        while (index < this.Count)
        {
            group = (BlockGroup)this.InnerList[index];

            // Bounds are inclusive on both ends; when groups overlap, the earliest added wins.
            if (row <= group.qhn() && row >= group.qhk() && column <= group.qhp() && column >= group.qhl())
            {
                return group;
            }

            ++index;
        }

        return null;
    }

    public BlockGroup this[int index]
    {
        get
        {
            return (BlockGroup)this.InnerList[index];
        }
    }

    public BlockGroup this[string name]
    {
        get
        {
            int index = 0;

            while (index < this.InnerList.Count)
            {
                BlockGroup group = (BlockGroup)this.InnerList[index];

                // Comparison ignores case by upper-casing both sides; this indexer matches on qib
                // while FindByName matches on qiy.
                if (group.qib().ToUpper() == name.ToUpper())
                {
                    return group;
                }

                ++index;
            }

            return null;
        }
    }

    internal BlockGroup FindByName(string name)
    {
        int index = 0;

        while (index < this.InnerList.Count)
        {
            BlockGroup group = (BlockGroup)this.InnerList[index];

            if (group.qiy().ToUpper() == name.ToUpper())
            {
                return group;
            }

            ++index;
        }

        return null;
    }

    public int AddEntry(int firstRow, int firstColumn, int lastRow, int lastColumn, bool flag)
    {
        this.worksheet.GetRows().sqp++;
        BlockGroup group = new BlockGroup(this, "RowInfo" + this.worksheet.GetRows().sqp, this.worksheet.GetRows().sqp);
        group.qhj(firstRow, firstColumn, lastRow, lastColumn, flag);
        this.InnerList.Add(group);
        // Index of the group just appended at the end of the list.
        return this.Count - 1;
    }

    public int AddRangeEntry(string startCell, string endCell, bool flag)
    {
        // Both cell strings are turned into row and column numbers before the group is built, so
        // afterwards this path matches AddEntry.
        DateConverter3.atxt(startCell, out int startRow, out int startColumn);
        DateConverter3.atxt(endCell, out int endRow, out int endColumn);
        this.worksheet.GetRows().sqp++;
        BlockGroup group = new BlockGroup(this, "RowInfo" + this.worksheet.GetRows().sqp, this.worksheet.GetRows().sqp);
        group.qhj(startRow, startColumn, endRow, endColumn, flag);
        this.InnerList.Add(group);
        return this.Count - 1;
    }

    internal void RemoveContaining(int row, int column)
    {
        int index = 0;

        while (index < this.Count)
        {
            if (this[index].qia(row, column))
            {
                // With index 2 removed, index drops to 1 and the ++ below brings it back to 2,
                // which now holds the former element 3.
                this.RemoveAt(index--);
            }

            ++index;
        }
    }

    internal void RemoveMatching(CellRange4 range, int value, Criteria3 criteria)
    {
        int index = 0;

        while (index < this.Count)
        {
            if (this[index].qhj(range, value, criteria))
            {
                this.RemoveAt(index--);
            }

            ++index;
        }
    }

    internal bool ContainsRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        int index = 0;

        while (index < this.Count)
        {
            // True only when every group's qhj check passes; an empty list returns true.
            if (!this[index].qhj(firstRow, firstColumn, lastRow, lastColumn))
            {
                return false;
            }

            ++index;
        }

        return true;
    }

    internal void RemoveByPosition(int row, int column)
    {
        int index = 0;

        while (index < this.Count)
        {
            if (this[index].qhu(row, column))
            {
                this.RemoveAt(index--);
            }

            ++index;
        }
    }

    /// <summary>
    /// Appends the group as given without touching the sqp counter or assigning a name.
    /// </summary>
    internal int Add(BlockGroup group)
    {
        this.InnerList.Add(group);
        return this.Count - 1;
    }

    internal BlockGroup FindById(int id)
    {
        int index = 0;

        while (index < this.Count)
        {
            if (this[index].qhi() == id)
            {
                return this[index];
            }

            ++index;
        }

        return null;
    }

    internal WorksheetRecord Owner
    {
        get
        {
            return this.worksheet;
        }
    }

    internal bool ContainsPosition(int row, int column)
    {
        int index = 0;
        BlockGroup group;

        while (index < this.Count)
        {
            group = this[index];

            // Matches only groups whose qjp() is true, on the exact row adcy and a column from
            // adda to LastColumn inclusive.
            if (group.qjp() && row == group.qix().afrc().adcy && column >= group.qix().afrc().adda && column <= group.qix().afrc().LastColumn)
            {
                return true;
            }

            ++index;
        }

        return false;
    }

    internal void Recalculate()
    {
        int num = 0;

        while (num < Count)
        {
            // Calls qjq on each group in list order.
            this[num].qjq();
            num++;
        }
    }

    public void ResetEntries()
    {
        int num = 0;

        while (num < Count)
        {
            this[num].qhz();
            num++;
        }
    }

    internal void RemoveEntry(BlockGroup group)
    {
        // Removes the first reference equal to the group; nothing happens when it is absent.
        this.InnerList.Remove(group);
    }
}
