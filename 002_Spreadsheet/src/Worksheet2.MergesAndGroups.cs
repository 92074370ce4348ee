using System;
using System.Collections.Generic;

using System.Collections;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Spire.Spreadsheet.Forms;

internal partial class Worksheet2 : IWorksheet
{
    public void Merge(CellRangeInfo range)
    {
        CellRangeInfo destRange;
        CellAdressInfo addr;
        CellRangeInfo test;
        IEnumerator enum2;
        ArrayList list;
        if (range == null)
        {
            return;
        }
        // A one-cell range is not a merge, so nothing is stored for it.
        if ((range.Top == range.Bottom) && (range.Left == range.Right))
        {
            return;
        }
        // Only the upper bounds are clamped to the sheet size, and the caller's range object
        // itself is changed.
        if (range.Top >= this.rowCount)
        {
            range.Top = this.rowCount - 1;
        }
        if (range.Bottom >= this.rowCount)
        {
            range.Bottom = this.rowCount - 1;
        }
        if (range.Left >= this.columnCount)
        {
            range.Left = this.columnCount - 1;
        }
        if (range.Right >= this.columnCount)
        {
            range.Right = this.columnCount - 1;
        }
        list = new ArrayList();
        // destRange starts as a copy so it can grow without touching the caller's range.
        destRange = new CellRangeInfo(range.Top, range.Left, range.Bottom, range.Right);
        for (int rowNum = range.Top; rowNum <= range.Bottom; rowNum++)
        {
            for (int colNum = range.Left; colNum <= range.Right; colNum++)
            {
                addr = new CellAdressInfo(rowNum, colNum);
                // Any existing merge that covers a cell of the new range is collected, and
                // destRange widens to include it. The stored merge therefore becomes the union,
                // and merges never partly overlap.
                enum2 = this.columnRangeBinding.GetEnumerator();
                try
                {
                    while (enum2.MoveNext())
                    {
                        test = (CellRangeInfo)enum2.Current;
                        if (!test.ContainsCell(addr))
                        {
                            continue;
                        }
                        // A merge that covers several cells of the range is added once per cell,
                        // so list can hold duplicates.
                        list.Add(test);
                        if (test.Top < destRange.Top)
                        {
                            destRange.Top = test.Top;
                        }
                        if (test.Bottom > destRange.Bottom)
                        {
                            destRange.Bottom = test.Bottom;
                        }
                        if (test.Left < destRange.Left)
                        {
                            destRange.Left = test.Left;
                        }
                        if (test.Right > destRange.Right)
                        {
                            destRange.Right = test.Right;
                        }
                    }
                }
                finally
                {
                    // A non-generic IEnumerator may still need disposing, so it is released even
                    // when the loop exits early.
                    IDisposable disposable = enum2 as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }
        // The old merges are removed before the union is added, so only the new range covers those
        // cells.
        int num4 = 0;
        while (num4 < list.Count)
        {
            if (list[num4] != null)
            {
                this.Unmerge((CellRangeInfo)list[num4]);
            }
            num4++;
        }
        if ((destRange.Top != range.Top) || (destRange.Bottom != range.Bottom) || (destRange.Left != range.Left) || (destRange.Right != range.Right))
        {
            this.Merge(destRange);
            return;
        }
        this.columnRangeBinding.AddRange(destRange);
        // Redraws the view after the stored merges change.
        this.spreadsheet.Invalidate();
    }

    public void Merge(int fromRow, int fromCol, int toRow, int toCol)
    {
        CellRangeInfo range = new CellRangeInfo(fromRow, fromCol, toRow, toCol);
        this.Merge(range);
    }

    /// <summary>
    /// Removes at most one stored merge, the first one in list order that intersects the given
    /// range. The view is redrawn even when nothing matched.
    /// </summary>
    public void Unmerge(CellRangeInfo range)
    {
        int loc = -1;
        CellRangeInfo found = null;
        for (int i = 0; i < this.columnRangeBinding.Count; i++)
        {
            CellRangeInfo info = this.columnRangeBinding.GetRange(i);
            found = info.IntersectRange(range);
            if (found != null)
            {
                loc = i;
                break;
            }
        }
        if (loc >= 0)
        {
            this.columnRangeBinding.RemoveAt(loc);
        }
        this.spreadsheet.Invalidate();
    }

    internal void RemoveMergesAt(CellAdressInfo A_0)
    {
        // The loop walks backwards because Unmerge removes entries. Going backwards keeps the
        // indices still to be visited valid.
        for (int i = this.columnRangeBinding.Count - 1; i >= 0; i--)
        {
            CellRangeInfo info = this.columnRangeBinding.GetRange(i);
            if (info.ContainsCell(A_0))
            {
                this.Unmerge(info);
            }
        }
        this.spreadsheet.Invalidate();
    }

    internal void RemoveMergesAt(int A_0, int A_1)
    {
        CellAdressInfo addr = new CellAdressInfo(A_0, A_1);
        this.RemoveMergesAt(addr);
    }

    public void RemoveAllMerges()
    {
        // Nothing is redrawn when there were no merges to clear.
        if (this.columnRangeBinding.Count > 0)
        {
            this.columnRangeBinding.Clear();
            this.spreadsheet.Invalidate();
        }
    }

    internal bool IsMergedCell(CellAdressInfo A_0)
    {
        IEnumerator enum2 = this.columnRangeBinding.GetEnumerator();
        try
        {
            while (enum2.MoveNext())
            {
                CellRangeInfo info = (CellRangeInfo)enum2.Current;
                if (info.ContainsCell(A_0))
                {
                    return true;
                }
            }
        }
        finally
        {
            IDisposable disposable = enum2 as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return false;
    }

    internal bool IsMergedCellAt(int A_0, int A_1)
    {
        return this.IsMergedCell(new CellAdressInfo(A_0, A_1));
    }

    /// <summary>
    /// Returns the first stored merge that contains the cell, or null if no merge contains it.
    /// </summary>
    internal CellRangeInfo GetMergeAt(CellAdressInfo A_0)
    {
        IEnumerator enum2 = this.columnRangeBinding.GetEnumerator();
        try
        {
            while (enum2.MoveNext())
            {
                CellRangeInfo info = (CellRangeInfo)enum2.Current;
                if (info.ContainsCell(A_0))
                {
                    return info;
                }
            }
        }
        finally
        {
            IDisposable disposable = enum2 as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return null;
    }

    internal bool IsRowMerged(int A_0)
    {
        IEnumerator enum2 = this.columnRangeBinding.GetEnumerator();
        try
        {
            while (enum2.MoveNext())
            {
                CellRangeInfo info = (CellRangeInfo)enum2.Current;
                if (info.ContainsColumn(A_0))
                {
                    return true;
                }
            }
        }
        finally
        {
            IDisposable disposable = enum2 as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return false;
    }

    internal bool IsColumnMerged(int A_0)
    {
        IEnumerator enum2 = this.columnRangeBinding.GetEnumerator();
        try
        {
            while (enum2.MoveNext())
            {
                CellRangeInfo info = (CellRangeInfo)enum2.Current;
                if (info.ContainsRow(A_0))
                {
                    return true;
                }
            }
        }
        finally
        {
            IDisposable disposable = enum2 as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return false;
    }

    int IWorksheet.MergeRangesCount
    {
        get
        {
            return this.columnRangeBinding.Count;
        }
    }

    /// <summary>
    /// An index out of range returns null instead of throwing.
    /// </summary>
    public CellRangeInfo GetMerge(int index)
    {
        if ((index < 0) || (index >= this.columnRangeBinding.Count))
        {
            return null;
        }
        return this.columnRangeBinding.GetRange(index);
    }

    /// <summary>
    /// True only when some stored merge has exactly these four bounds. A merge that merely contains
    /// the range does not count.
    /// </summary>
    internal bool IsExactMerge(CellRangeInfo A_0)
    {
        IEnumerator enum2 = this.columnRangeBinding.GetEnumerator();
        try
        {
            while (enum2.MoveNext())
            {
                CellRangeInfo range = (CellRangeInfo)enum2.Current;
                if ((((A_0.Left == range.Left) && (A_0.Right == range.Right)) && (A_0.Top == range.Top)) && (A_0.Bottom == range.Bottom))
                {
                    return true;
                }
            }
        }
        finally
        {
            IDisposable disposable = enum2 as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return false;
    }

    public void GroupRows(int begin, int count)
    {
        // The end bound passed on is begin + count, so begin 3 with count 2 gives 5.
        int num = begin + count;
        // Passing false here is the same flag that GroupRows(begin, count, true) would pass.
        // Recording follows the undo manager's CanRecord.
        this.GroupRowsRecorded(begin, num, false, this.spreadsheet.UndoManager.CanRecord);
    }

    public void GroupRows(int begin, int count, int level, bool collapsed)
    {
        int num = begin + count;
        // The collapsed argument is inverted before it is passed on. These overloads always ask
        // for the change to be recorded.
        this.GroupRowsLevel(begin, num, level, !collapsed, true);
    }

    public void GroupRows(int begin, int count, bool collapsed)
    {
        int num = begin + count;
        this.GroupRowsRecorded(begin, num, !collapsed, true);
    }

    internal void GroupRowsRecorded(int A_0, int A_1, bool A_2, bool A_3)
    {
        // The margin must be recomputed after the span is inserted, because the depth may have
        // changed.
        this.rowIndex.InsertSpan(A_0, A_1, A_2);
        // The outline margin is reserved as 20 pixels per level plus one, so a depth of 2 gives (2
        // + 1) * 20 = 60.
        this.firstVisibleRow2 = (this.rowIndex.Depth + 1) * 20;
        // Recording needs both the caller's request and EnableUndo. The command stores the same
        // end bound and flag that were applied here.
        if (A_3 && (this.spreadsheet.EnableUndo))
        {
            ShiftRangeCommand cav = ShiftRangeCommand.Create(this, true, true, A_0, A_1, A_2);
            this.spreadsheet.UndoManager.Record(cav);
        }
        this.spreadsheet.Invalidate();
    }

    internal void GroupRowsLevel(int A_0, int A_1, int A_2, bool A_3, bool A_4)
    {
        this.rowIndex.AddSpan(A_0, A_1, A_2, A_3);
        this.firstVisibleRow2 = (this.rowIndex.Depth + 1) * 20;
        if (A_4 && (this.spreadsheet.EnableUndo))
        {
            ShiftRangeCommand cav = ShiftRangeCommand.Create(this, true, true, A_0, A_1, A_3);
            this.spreadsheet.UndoManager.Record(cav);
        }
        this.spreadsheet.Invalidate();
    }

    public void UngroupRows(int begin, int count)
    {
        int num = begin + count;
        this.UngroupRowsRecorded(begin, num, this.spreadsheet.UndoManager.CanRecord);
    }

    internal void UngroupRowsRecorded(int A_0, int A_1, bool A_2)
    {
        this.rowIndex.ReplaceRange(A_0, A_1);
        // When no spans remain, the outline margin drops to zero instead of keeping one empty
        // level.
        if (this.rowIndex.Spans.Count > 0)
        {
            this.firstVisibleRow2 = (this.rowIndex.Depth + 1) * 20;
        }
        else
        {
            this.firstVisibleRow2 = 0;
        }
        if (A_2 && (this.spreadsheet.EnableUndo))
        {
            // The command is created with the grouping flag false and the state argument false.
            ShiftRangeCommand cav = ShiftRangeCommand.Create(this, true, false, A_0, A_1, false);
            this.spreadsheet.UndoManager.Record(cav);
        }
        this.spreadsheet.Invalidate();
    }

    public void GroupColumns(int begin, int count)
    {
        int num = begin + count;
        this.GroupColumnsRecorded(begin, num, false, this.spreadsheet.UndoManager.CanRecord);
    }

    public void GroupColumns(int begin, int count, bool collapsed)
    {
        int num = begin + count;
        // Unlike the row overload, this one records only when the undo manager's CanRecord allows
        // it.
        this.GroupColumnsRecorded(begin, num, !collapsed, this.spreadsheet.UndoManager.CanRecord);
    }

    internal void GroupColumnsRecorded(int A_0, int A_1, bool A_2, bool A_3)
    {
        this.columnSizes.InsertSpan(A_0, A_1, A_2);
        // Column outline depth sets HeaderWidth at 20 pixels per level plus one.
        this.HeaderWidth = (this.columnSizes.Depth + 1) * 20;
        if (A_3 && (this.spreadsheet.EnableUndo))
        {
            ShiftRangeCommand cav = ShiftRangeCommand.Create(this, false, true, A_0, A_1, A_2);
            this.spreadsheet.UndoManager.Record(cav);
        }
        this.spreadsheet.Invalidate();
    }

    public void GroupColumns(int begin, int count, int level, bool collapsed)
    {
        int num = begin + count;
        // Applies the span directly rather than through GroupColumnsLevel. It still records when
        // both CanRecord and EnableUndo are set.
        this.columnSizes.AddSpan(begin, num, level, !collapsed);
        this.HeaderWidth = (this.columnSizes.Depth + 1) * 20;
        if (this.spreadsheet.UndoManager.CanRecord && (this.spreadsheet.EnableUndo))
        {
            ShiftRangeCommand cav = ShiftRangeCommand.Create(this, false, true, begin, num, !collapsed);
            this.spreadsheet.UndoManager.Record(cav);
        }
        this.spreadsheet.Invalidate();
    }

    internal void GroupColumnsLevel(int A_0, int A_1, int A_2, bool A_3, bool A_4)
    {
        this.columnSizes.AddSpan(A_0, A_1, A_2, A_3);
        this.HeaderWidth = (this.columnSizes.Depth + 1) * 20;
        if (A_4 && (this.spreadsheet.EnableUndo))
        {
            ShiftRangeCommand cav = ShiftRangeCommand.Create(this, false, true, A_0, A_1, A_3);
            this.spreadsheet.UndoManager.Record(cav);
        }
        this.spreadsheet.Invalidate();
    }

    public void UngroupColumns(int begin, int count)
    {
        int num = begin + count;
        // Ungrouping columns goes through ResizeColumns with the end bound begin + count.
        this.ResizeColumns(begin, num, this.spreadsheet.UndoManager.CanRecord);
    }
}
