/*
 * Keeps the worksheet's merged-cell ranges in columnRangeBinding and its row and column outline
 * groups in rowIndex and columnSizes. Merge folds every stored merge that overlaps the new range
 * into one bounding range. It repeats until the bounding range stops growing, then stores it. The
 * query methods scan the stored merges in order and answer from the first match. The grouping
 * methods add or remove a span, resize the outline strip from the span depth, and may record a
 * ShiftRangeCommand for undo, ending with a repaint.
 */
using System;
using System.Collections.Generic;

using System.Collections;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Spire.Spreadsheet.Forms;

internal partial class Worksheet2 : IWorksheet
{
    /// <summary>
    /// Changes the caller's range in place when clamping, and only clamps indices that are too
    /// large. Example: merging rows 0–1, columns 0–1 when rows 1–3, columns 1–3 are already merged.
    /// The scan finds that merge at cell (1,1) and grows destRange to rows 0–3, columns 0–3. That
    /// merge is unmerged, and the call repeats with the larger range. The second pass finds no
    /// overlap and stores rows 0–3, columns 0–3.
    /// </summary>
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
        // A null range or a single cell is not stored as a merge.
        if ((range.Top == range.Bottom) && (range.Left == range.Right))
        {
            return;
        }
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
        // destRange starts as a copy of the clamped range, so the check after the scan can tell
        // whether any overlapping merge pushed an edge outward.
        destRange = new CellRangeInfo(range.Top, range.Left, range.Bottom, range.Right);
        for (int rowNum = range.Top; rowNum <= range.Bottom; rowNum++)
        {
            for (int colNum = range.Left; colNum <= range.Right; colNum++)
            {
                addr = new CellAdressInfo(rowNum, colNum);
                // Every stored merge containing this cell is collected and widens destRange. A
                // merge covering several cells of the range is added once for each such cell.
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
                    // Disposes the enumerator if it implements IDisposable, the same cleanup a
                    // foreach loop performs. The scans below repeat this pattern.
                    IDisposable disposable = enum2 as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }
        int num4 = 0;
        while (num4 < list.Count)
        {
            if (list[num4] != null)
            {
                // Each collected entry is passed to Unmerge, which removes the first stored merge
                // that intersects it.
                this.Unmerge((CellRangeInfo)list[num4]);
            }
            num4++;
        }
        // If any edge grew, the bigger area may now overlap merges that the first scan did not
        // reach. The call repeats on destRange until a pass adds no growth.
        if ((destRange.Top != range.Top) || (destRange.Bottom != range.Bottom) || (destRange.Left != range.Left) || (destRange.Right != range.Right))
        {
            this.Merge(destRange);
            return;
        }
        // Reached only when no overlapping merge widened the range.
        this.columnRangeBinding.AddRange(destRange);
        this.spreadsheet.Invalidate();
    }

    public void Merge(int fromRow, int fromCol, int toRow, int toCol)
    {
        // CellRangeInfo takes top, left, bottom, right, so rows and columns are paired here the
        // same way as in the range overload.
        CellRangeInfo range = new CellRangeInfo(fromRow, fromCol, toRow, toCol);
        this.Merge(range);
    }

    /// <summary>
    /// Removes at most one stored merge: the first, in stored order, whose IntersectRange with the
    /// given range is non-null. Any overlap is enough, not only an exact match. The sheet is
    /// repainted even when nothing was removed.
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

    internal void RemoveMergesAt(CellAdressInfo cell)
    {
        // Walks the stored merges from the last index down. Each one containing the cell is handed
        // to Unmerge, which removes the first stored merge intersecting it.
        for (int i = this.columnRangeBinding.Count - 1; i >= 0; i--)
        {
            CellRangeInfo info = this.columnRangeBinding.GetRange(i);
            if (info.ContainsCell(cell))
            {
                this.Unmerge(info);
            }
        }
        this.spreadsheet.Invalidate();
    }

    internal void RemoveMergesAt(int row, int column)
    {
        CellAdressInfo addr = new CellAdressInfo(row, column);
        this.RemoveMergesAt(addr);
    }

    public void RemoveAllMerges()
    {
        // Repaints only when there was something to clear.
        if (this.columnRangeBinding.Count > 0)
        {
            this.columnRangeBinding.Clear();
            this.spreadsheet.Invalidate();
        }
    }

    /// <summary>
    /// True as soon as any stored merge contains the cell, including the merge's top-left cell.
    /// </summary>
    internal bool IsMergedCell(CellAdressInfo cell)
    {
        IEnumerator enum2 = this.columnRangeBinding.GetEnumerator();
        try
        {
            while (enum2.MoveNext())
            {
                CellRangeInfo info = (CellRangeInfo)enum2.Current;
                if (info.ContainsCell(cell))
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

    internal bool IsMergedCellAt(int row, int column)
    {
        return this.IsMergedCell(new CellAdressInfo(row, column));
    }

    /// <summary>
    /// Returns the first stored merge containing the cell, or null if the cell is not merged.
    /// </summary>
    internal CellRangeInfo GetMergeAt(CellAdressInfo cell)
    {
        IEnumerator enum2 = this.columnRangeBinding.GetEnumerator();
        try
        {
            while (enum2.MoveNext())
            {
                CellRangeInfo info = (CellRangeInfo)enum2.Current;
                if (info.ContainsCell(cell))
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

    /// <summary>
    /// Looks only at the column span of each merge, whatever rows it covers.
    /// </summary>
    internal bool IsColumnMerged(int column)
    {
        IEnumerator enum2 = this.columnRangeBinding.GetEnumerator();
        try
        {
            while (enum2.MoveNext())
            {
                CellRangeInfo info = (CellRangeInfo)enum2.Current;
                if (info.ContainsColumn(column))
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

    /// <summary>
    /// Looks only at the row span of each merge, whatever columns it covers.
    /// </summary>
    internal bool IsRowMerged(int row)
    {
        IEnumerator enum2 = this.columnRangeBinding.GetEnumerator();
        try
        {
            while (enum2.MoveNext())
            {
                CellRangeInfo info = (CellRangeInfo)enum2.Current;
                if (info.ContainsRow(row))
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
    /// An out-of-range index gives null instead of throwing. Valid indices run from 0 to
    /// MergeRangesCount − 1.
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
    /// Requires all four edges to match a stored merge. A range lying inside a larger merge gives
    /// false.
    /// </summary>
    internal bool IsExactMerge(CellRangeInfo bounds)
    {
        IEnumerator enum2 = this.columnRangeBinding.GetEnumerator();
        try
        {
            while (enum2.MoveNext())
            {
                CellRangeInfo range = (CellRangeInfo)enum2.Current;
                if ((((bounds.Left == range.Left) && (bounds.Right == range.Right)) && (bounds.Top == range.Top)) && (bounds.Bottom == range.Bottom))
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
        // end is begin plus count. For example, begin 4 and count 3 give end 7, which is passed on
        // as given. This overload passes false for visible, the same as the collapsed overload
        // with collapsed true, and records only when the undo manager can record.
        int end = begin + count;
        this.GroupRowsRecorded(begin, end, false, this.spreadsheet.UndoManager.CanRecord);
    }

    public void GroupRows(int begin, int count, int level, bool collapsed)
    {
        int end = begin + count;
        // Uses AddSpan with an explicit outline level instead of InsertSpan. It passes record as
        // true, so only EnableUndo decides whether an undo step is stored.
        this.GroupRowsLevel(begin, end, level, !collapsed, true);
    }

    public void GroupRows(int begin, int count, bool collapsed)
    {
        int end = begin + count;
        // Records whenever EnableUndo is set, without consulting UndoManager.CanRecord.
        this.GroupRowsRecorded(begin, end, !collapsed, true);
    }

    internal void GroupRowsRecorded(int start, int end, bool visible, bool record)
    {
        this.rowIndex.InsertSpan(start, end, visible);
        // The outline strip above the rows is 20 units for each span depth level plus one. For
        // example, a depth of 2 gives 60.
        this.firstVisibleRow2 = (this.rowIndex.Depth + 1) * 20;
        if (record && (this.spreadsheet.EnableUndo))
        {
            // The first flag is true in the row methods and false in the column methods. The
            // second is true when grouping and false when ungrouping. The span bounds and
            // visibility are stored so the step can be undone.
            ShiftRangeCommand cav = ShiftRangeCommand.Create(this, true, true, start, end, visible);
            this.spreadsheet.UndoManager.Record(cav);
        }
        this.spreadsheet.Invalidate();
    }

    internal void GroupRowsLevel(int start, int end, int level, bool visible, bool record)
    {
        this.rowIndex.AddSpan(start, end, level, visible);
        this.firstVisibleRow2 = (this.rowIndex.Depth + 1) * 20;
        if (record && (this.spreadsheet.EnableUndo))
        {
            ShiftRangeCommand cav = ShiftRangeCommand.Create(this, true, true, start, end, visible);
            this.spreadsheet.UndoManager.Record(cav);
        }
        this.spreadsheet.Invalidate();
    }

    public void UngroupRows(int begin, int count)
    {
        int end = begin + count;
        this.UngroupRowsRecorded(begin, end, this.spreadsheet.UndoManager.CanRecord);
    }

    internal void UngroupRowsRecorded(int start, int end, bool record)
    {
        // ReplaceRange removes the grouping between start and end.
        this.rowIndex.ReplaceRange(start, end);
        if (this.rowIndex.Spans.Count > 0)
        {
            this.firstVisibleRow2 = (this.rowIndex.Depth + 1) * 20;
        }
        else
        {
            // With no spans left, the outline strip is set to 0 instead of the depth formula.
            this.firstVisibleRow2 = 0;
        }
        if (record && (this.spreadsheet.EnableUndo))
        {
            // Records an ungroup step for rows, so visibility is passed as false.
            ShiftRangeCommand cav = ShiftRangeCommand.Create(this, true, false, start, end, false);
            this.spreadsheet.UndoManager.Record(cav);
        }
        this.spreadsheet.Invalidate();
    }

    public void GroupColumns(int begin, int count)
    {
        int end = begin + count;
        this.GroupColumnsRecorded(begin, end, false, this.spreadsheet.UndoManager.CanRecord);
    }

    public void GroupColumns(int begin, int count, bool collapsed)
    {
        int end = begin + count;
        this.GroupColumnsRecorded(begin, end, !collapsed, this.spreadsheet.UndoManager.CanRecord);
    }

    internal void GroupColumnsRecorded(int start, int end, bool visible, bool record)
    {
        this.columnSizes.InsertSpan(start, end, visible);
        // Columns use the same 20-units-per-level rule as rows. Here it applies to HeaderWidth,
        // the strip beside the columns.
        this.HeaderWidth = (this.columnSizes.Depth + 1) * 20;
        if (record && (this.spreadsheet.EnableUndo))
        {
            ShiftRangeCommand cav = ShiftRangeCommand.Create(this, false, true, start, end, visible);
            this.spreadsheet.UndoManager.Record(cav);
        }
        this.spreadsheet.Invalidate();
    }

    /// <summary>
    /// Does the same work as GroupColumnsLevel, inline. Whether an undo step is recorded depends on
    /// both UndoManager.CanRecord and EnableUndo.
    /// </summary>
    public void GroupColumns(int begin, int count, int level, bool collapsed)
    {
        int end = begin + count;
        this.columnSizes.AddSpan(begin, end, level, !collapsed);
        this.HeaderWidth = (this.columnSizes.Depth + 1) * 20;
        if (this.spreadsheet.UndoManager.CanRecord && (this.spreadsheet.EnableUndo))
        {
            ShiftRangeCommand cav = ShiftRangeCommand.Create(this, false, true, begin, end, !collapsed);
            this.spreadsheet.UndoManager.Record(cav);
        }
        this.spreadsheet.Invalidate();
    }

    /// <summary>
    /// Adds the span at an explicit outline level. Unlike GroupColumnsRecorded, it does not let
    /// InsertSpan choose the level.
    /// </summary>
    internal void GroupColumnsLevel(int start, int end, int level, bool visible, bool record)
    {
        this.columnSizes.AddSpan(start, end, level, visible);
        this.HeaderWidth = (this.columnSizes.Depth + 1) * 20;
        if (record && (this.spreadsheet.EnableUndo))
        {
            ShiftRangeCommand cav = ShiftRangeCommand.Create(this, false, true, start, end, visible);
            this.spreadsheet.UndoManager.Record(cav);
        }
        this.spreadsheet.Invalidate();
    }

    public void UngroupColumns(int begin, int count)
    {
        int end = begin + count;
        // Passes the computed end and the undo manager's CanRecord on to ResizeColumns.
        this.ResizeColumns(begin, end, this.spreadsheet.UndoManager.CanRecord);
    }
}
