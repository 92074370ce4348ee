/*
 * Builds a cell format for a position in the grid by layering area formats, copies a snapshot into
 * this one with its bounds shifted along one axis, and links a snapshot's current entry into the
 * workbook's shared value list. BuildPath starts from the current entry's whole-table element and
 * adds area formats one after another through ApplyArea, so the order of its checks is the order
 * in which areas are applied. CopyFrom and CopyFromShifted share the same steps and differ only in
 * which bounds they shift. Attach uses the workbook context reached through Book.Model.
 */
using System;
using System.Collections;

internal partial class GridSnapshot
{
    /// <summary>
    /// Returns the layered format for row A_0 and column A_1, or null when the position lies
    /// outside the OriginX..EndX and ColLeft..ColRight bounds.
    /// </summary>
    internal CellComment BuildPath(int A_0, int A_1)
    {
        CellComment loc1 = null;
        ChartSeries2 loc2 = null;
        ArrayList loc3 = null;
        int loc4 = 0;
        int[] loc5 = null;
        ArrayList loc7 = null;
        int loc8 = 0;
        int[] loc9 = null;
        CellValueObject loc10 = null;
        // Both ranges are inclusive, so the cells on EndX and ColRight still get a format.
        if (A_0 >= this.OriginX && A_0 <= this.EndX && A_1 >= this.ColLeft && A_1 <= this.ColRight)
        {
            loc10 = this.CurrentEntry();
            loc1 = null;
            loc2 = null;
            loc2 = loc10.GetStyle().GetElement(MergeSource.WholeTable);
            // When the whole-table element is missing, loc1 stays null and that null is still
            // passed to every ApplyArea call below.
            if (loc2 != null)
            {
                loc1 = loc2.CloneFormat();
            }
            // Inclusive on both ends, so this spans count + 1 rows: with OriginX 3 and two row
            // fields, rows 3, 4 and 5 all match.
            if (A_0 >= this.OriginX && A_0 <= this.OriginX + this.RowFields().GetCount())
            {
                this.ApplyArea(loc1, MergeSource.RowFieldArea);
            }
            if (A_1 >= this.ColLeft && A_1 <= this.ColLeft + this.ColumnFields().GetCount())
            {
                this.ApplyArea(loc1, MergeSource.ColumnFieldArea);
            }
            if (A_0 == this.CellX)
            {
                this.ApplyArea(loc1, MergeSource.HeaderRow);
            }
            if (A_0 == this.CellX + 1)
            {
                this.ApplyArea(loc1, MergeSource.SubheaderRow);
            }
            if (A_0 == this.CellY)
            {
                this.ApplyArea(loc1, MergeSource.DataRowStart);
            }
            if (A_0 == this.CellY + 1)
            {
                this.ApplyArea(loc1, MergeSource.DataRowNext);
            }
            // These blocks overlap, so one cell can get the same area more than once. With four
            // column fields and A_0 == CellX + 1, A_1 >= ColLeft + 1, it gets ColumnSubheading2
            // here, ColumnSubheading2 again in the next block, then ColumnSubheading3.
            if (this.ColumnFields().GetCount() >= 4)
            {
                if (A_0 == CellX && A_1 >= ColLeft + 2)
                {
                    this.ApplyArea(loc1, MergeSource.ColumnSubheading1);
                }
                if (A_0 == CellX + 1 && A_1 >= ColLeft + 1)
                {
                    this.ApplyArea(loc1, MergeSource.ColumnSubheading2);
                }
                if (A_0 == CellX + 2)
                {
                    this.ApplyArea(loc1, MergeSource.ColumnSubheading3);
                }
            }
            if (this.ColumnFields().GetCount() >= 3)
            {
                if (A_0 == CellX + 1 && A_1 >= ColLeft + 1)
                {
                    this.ApplyArea(loc1, MergeSource.ColumnSubheading2);
                }
                if (A_0 == CellX + 2)
                {
                    this.ApplyArea(loc1, MergeSource.ColumnSubheading3);
                }
            }
            if (this.ColumnFields().GetCount() >= 2 && A_0 == CellX + 1 && A_1 >= ColLeft + 1)
            {
                this.ApplyArea(loc1, MergeSource.ColumnSubheading3);
            }
            // Mirrors the column-field blocks, but here A_1 is compared against CellY and A_0
            // against OriginX.
            if (this.RowFields().GetCount() >= 4)
            {
                if (A_1 == CellY && A_0 >= OriginX + 2)
                {
                    this.ApplyArea(loc1, MergeSource.RowSubheading1);
                }
                if (A_1 == CellY + 1 && A_0 >= OriginX + 1)
                {
                    this.ApplyArea(loc1, MergeSource.RowSubheading2);
                }
                if (A_1 == CellY + 2)
                {
                    this.ApplyArea(loc1, MergeSource.RowSubheading3);
                }
            }
            if (this.RowFields().GetCount() >= 3)
            {
                if (A_1 == CellY + 1 && A_0 >= OriginX + 1)
                {
                    this.ApplyArea(loc1, MergeSource.RowSubheading2);
                }
                if (A_1 == CellY + 2)
                {
                    this.ApplyArea(loc1, MergeSource.RowSubheading3);
                }
            }
            if (this.RowFields().GetCount() >= 2 && A_1 == CellY + 1 && A_0 >= OriginX + 1)
            {
                this.ApplyArea(loc1, MergeSource.RowSubheading3);
            }
            // On the last column, LastColumnTotal is applied once for each Columns entry whose
            // second int is 13, so two such entries apply it twice.
            if (A_1 == this.ColRight)
            {
                loc3 = this.Columns;
                loc4 = 0;
                while (loc4 < loc3.Count)
                {
                    loc5 = (int[])loc3[loc4];
                    if (loc5[1] == 13)
                    {
                        this.ApplyArea(loc1, MergeSource.LastColumnTotal);
                    }
                    loc4++;
                }
            }
            // Same scan as for columns, over RowRecords, for the last row.
            if (A_0 == this.EndX)
            {
                loc7 = this.RowRecords;
                loc8 = 0;
                while (loc8 < loc7.Count)
                {
                    loc9 = (int[])loc7[loc8];
                    if (loc9[1] == 13)
                    {
                        this.ApplyArea(loc1, MergeSource.LastRowTotal);
                    }
                    loc8++;
                }
            }
            // Checked last, so TopLeftCell is applied after every other area that matches the
            // origin cell.
            if (A_0 == this.OriginX && A_1 == this.ColLeft)
            {
                this.ApplyArea(loc1, MergeSource.TopLeftCell);
            }
            return loc1;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Fills this snapshot from A_0 and moves its row bounds so that they start at A_1. Column
    /// bounds are kept as they are.
    /// </summary>
    internal void CopyFrom(GridSnapshot A_0, int A_1)
    {
        // When the source has masks, only those are deep-copied and the method returns, so bounds,
        // formatter, node and layout are not copied at all.
        if (A_0.Masks != null)
        {
            this.Masks = new ArrayList();
            foreach (byte[] loc5 in A_0.Masks)
            {
                byte[] loc6 = new byte[loc5.Length];
                loc5.CopyTo(loc6, 0);
                this.Masks.Add(loc6);
            }
            return;
        }
        // Each row value moves by A_1 - A_0.OriginX. With source OriginX 5, EndX 20 and A_1 10,
        // the offset is 5, so EndX becomes 25 and CellX and ShiftA also move up by 5.
        this.OriginX = A_1;
        this.ColLeft = A_0.ColLeft;
        this.EndX = A_0.EndX + A_1 - A_0.OriginX;
        this.ColRight = A_0.ColRight;
        this.CellY = A_0.CellY;
        this.CellX = A_0.CellX + A_1 - A_0.OriginX;
        this.ShiftA = A_0.ShiftA + A_1 - A_0.OriginX;
        this.IsCompact = A_0.IsCompact;
        // RowRecords and Columns are copied only for compact snapshots. Each int[] gets its own
        // new array, so BuildPath's scans never see the source's arrays.
        if (this.IsCompact)
        {
            if (A_0.RowRecords != null)
            {
                this.RowRecords = new ArrayList(A_0.RowRecords.Count);
                foreach (int[] loc1 in A_0.RowRecords)
                {
                    int[] loc2 = new int[loc1.Length];
                    loc1.CopyTo(loc2, 0);
                    this.RowRecords.Add(loc2);
                }
            }
            if (A_0.Columns != null)
            {
                this.Columns = new ArrayList(A_0.Columns.Count);
                foreach (int[] loc3 in A_0.Columns)
                {
                    int[] loc4 = new int[loc3.Length];
                    loc3.CopyTo(loc4, 0);
                    this.Columns.Add(loc4);
                }
            }
        }
        // New helper objects are built around this snapshot and then filled from the source's.
        // This uses this.Book, which must already be set.
        this.Formatter = new CellFormatter(this);
        this.Formatter.CopyFrom(A_0.Formatter);
        SheetModel loc7 = this.Book.Model;
        this.Node = loc7.GetParser().GetFactory().CloneNode(A_0.Node, loc7);
        this.Layout = new LayoutEngine(this, A_0.GetLayoutOptions());
        this.Layout.CopyFrom(A_0.Layout);
        this.ColumnFinder = new ColumnFinder(this);
        this.ColumnFinder.CopyFrom(A_0.ColumnFinder);
        this.Hyperlinks = new HyperlinkCollection();
        this.Hyperlinks.CopyFrom(A_0.Hyperlinks);
        // Metrics is not recreated, so this.Metrics must already exist before the copy.
        this.Metrics.CopyFrom(A_0.Metrics);
    }

    /// <summary>
    /// Same as CopyFrom, except the column axis moves so that it starts at A_1 and the row bounds
    /// stay unchanged.
    /// </summary>
    internal void CopyFromShifted(GridSnapshot A_0, int A_1)
    {
        if (A_0.Masks != null)
        {
            this.Masks = new ArrayList();
            foreach (byte[] loc5 in A_0.Masks)
            {
                byte[] loc6 = new byte[loc5.Length];
                loc5.CopyTo(loc6, 0);
                this.Masks.Add(loc6);
            }
            return;
        }
        this.OriginX = A_0.OriginX;
        this.ColLeft = A_1;
        this.EndX = A_0.EndX;
        // Offset is A_1 - A_0.ColLeft. For example, with ColLeft 2, ColRight 9 and A_1 6, ColRight
        // becomes 13. CellY moves by the same 4.
        this.ColRight = A_0.ColRight + A_1 - A_0.ColLeft;
        this.CellY = A_0.CellY + A_1 - A_0.ColLeft;
        this.CellX = A_0.CellX;
        this.ShiftA = A_0.ShiftA;
        this.IsCompact = A_0.IsCompact;
        if (this.IsCompact)
        {
            if (A_0.RowRecords != null)
            {
                this.RowRecords = new ArrayList(A_0.RowRecords.Count);
                foreach (int[] loc1 in A_0.RowRecords)
                {
                    int[] loc2 = new int[loc1.Length];
                    loc1.CopyTo(loc2, 0);
                    this.RowRecords.Add(loc2);
                }
            }
            if (A_0.Columns != null)
            {
                this.Columns = new ArrayList(A_0.Columns.Count);
                foreach (int[] loc3 in A_0.Columns)
                {
                    int[] loc4 = new int[loc3.Length];
                    loc3.CopyTo(loc4, 0);
                    this.Columns.Add(loc4);
                }
            }
        }
        this.Formatter = new CellFormatter(this);
        this.Formatter.CopyFrom(A_0.Formatter);
        SheetModel loc7 = this.Book.Model;
        this.Node = loc7.GetParser().GetFactory().CloneNode(A_0.Node, loc7);
        this.Layout = new LayoutEngine(this, A_0.GetLayoutOptions());
        this.Layout.CopyFrom(A_0.Layout);
        this.ColumnFinder = new ColumnFinder(this);
        this.ColumnFinder.CopyFrom(A_0.ColumnFinder);
        this.Hyperlinks = new HyperlinkCollection();
        this.Hyperlinks.CopyFrom(A_0.Hyperlinks);
        this.Metrics.CopyFrom(A_0.Metrics);
    }

    /// <summary>
    /// Links A_0's current entry into the workbook value list and makes the matching list object
    /// this snapshot's active entry.
    /// </summary>
    public void Attach(GridSnapshot A_0)
    {
        WorkbookContext2 loc1 = this.Book.Model.GetParent().GetContext();
        // Nothing changes when A_0 has entries but no active entry.
        if (A_0.Entries.Count == 0 || A_0.activeEntry != null)
        {
            // FindOrAdd returns the index for the entry's id, so repeated attaches with the same
            // id resolve to the same list object, which Assign then refreshes from the source.
            int loc2 = loc1.GetValues().FindOrAdd(A_0.CurrentEntry().GetId());
            CellValueObject loc3 = loc1.GetValues().GetAt(loc2);
            loc3.Assign(A_0.CurrentEntry());
            this.SetEntryId(loc3.GetId());
            this.activeEntry = loc3;
        }
    }
}
