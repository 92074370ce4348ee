/*
 * Resizes columns and auto-fits row heights and column widths, and tracks which row and column
 * open the scrollable area of the sheet. Every AutoFit overload goes through one lazily created
 * AutoFitter, with the row or column span defaulting to the whole sheet. The scroll methods keep
 * the shared firstVisibleRow and firstVisibleColumn fields within the sheet and past the frozen
 * panes. The Sum methods use those fields to total only the frozen and scrolled-in parts of a
 * range. Hiding a sheet through IWorksheet.IsVisible moves the active sheet away from it before
 * SwitchActiveSheet runs.
 */
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Collections;

internal partial class Worksheet2 : IWorksheet
{
    #region Kind: private method
    /// <summary>
    /// 获得sheet的自定义属性。
    /// </summary>
    /// <returns></returns>
    internal WorksheetCustomPropertyCollection GetCustomProperties()
    {
        // Returns the field without creating it, unlike the IWorksheet.WorksheetCustomProperties
        // getter, which fills in an empty collection when the field is null.
        return this.customProperties;
    }
    #endregion

    #region Kind: internal method

    internal void ResizeColumns(int firstIndex, int lastIndex, bool addUndoAction)
    {
        columnSizes.ReplaceRange(firstIndex, lastIndex);

        if (columnSizes.Spans.Count > 0)
        {
            // The header strip is 20 units wide per level, counting Depth plus one: for example,
            // Depth 2 gives 60. It drops to 0 when no spans remain.
            HeaderWidth = (columnSizes.Depth + 1) * 20;
        }
        else
        {
            HeaderWidth = 0;
        }

        if (addUndoAction)
        {
            if (spreadsheet.EnableUndo)
            {
                // An undo entry is recorded only when the caller asks for one and the spreadsheet
                // has undo enabled.
                var action = ShiftRangeCommand.Create(this, false, false, firstIndex, lastIndex, false);
                spreadsheet.UndoManager.AddAction(action);
            }
        }

        spreadsheet.Invalidate();
    }

    /// <summary>
    /// 多行列尺寸变更的类
    /// </summary>
    private AutoFitter RangeSizesDefiner
    {
        get
        {
            // The AutoFitter is created on first use and then reused by every AutoFit overload
            // below.
            if (autoFitter == null)
            {
                autoFitter = new AutoFitter(this);
            }

            return autoFitter;
        }
    }
    /// <summary>
    /// 在指定行范围内自动计算列宽
    /// </summary>
    /// <param name="column">列索引</param>
    /// <param name="firstRow">计算时参考的第一行</param>
    /// <param name="lastRow">计算时参考的最后一行</param>
    public void AutoFitColumn(int column, int firstRow, int lastRow)
    {
        // AutoFit takes (isRow, firstRow, firstColumn, lastRow, lastColumn); false selects column
        // widths. Here only rows firstRow..lastRow are measured for the one column.
        RangeSizesDefiner.AutoFit(false, firstRow, column, lastRow, column);
    }
    /// <summary>
    /// 自动计算列宽
    /// </summary>
    /// <param name="column">列索引</param>
    public void AutoFitColumn(int column)
    {
        RangeSizesDefiner.AutoFit(false, 0, column, RowCount() - 1, column);
    }
    /// <summary>
    /// 自动计算多列的列宽
    /// </summary>
    /// <param name="firstColumn">第一列索引</param>
    /// <param name="lastColumn">最后一列索引</param>
    public void AutoFitColumn(int firstColumn, int lastColumn)
    {
        RangeSizesDefiner.AutoFit(false, 0, firstColumn, RowCount() - 1, lastColumn);
    }
    /// <summary>
    /// 自动计算列宽
    /// </summary>
    public void AutoFitColumn()
    {
        RangeSizesDefiner.AutoFit(false, 0, 0, RowCount() - 1, ColumnCount() - 1);
    }
    /// <summary>
    /// 在指定列范围内自动计算行高
    /// </summary>
    /// <param name="row">行索引</param>
    /// <param name="firstColumn">计算时参考的第一列</param>
    /// <param name="lastColumn">计算时参考的最后一列</param>
    public void AutoFitRow(int row, int firstColumn, int lastColumn)
    {
        // Passing true fits the height of the single row, measuring only columns
        // firstColumn..lastColumn.
        RangeSizesDefiner.AutoFit(true, row, firstColumn, row, lastColumn);
    }
    /// <summary>
    /// 自动计算行高
    /// </summary>
    /// <param name="row">行索引</param>
    public void AutoFitRow(int row)
    {
        RangeSizesDefiner.AutoFit(true, row, 0, row, ColumnCount() - 1);
    }
    /// <summary>
    /// 自动计算多行的行高
    /// </summary>
    /// <param name="firstRow">第一行索引</param>
    /// <param name="lastRow">最后一行索引</param>
    public void AutoFitRow(int firstRow, int lastRow)
    {
        RangeSizesDefiner.AutoFit(true, firstRow, 0, lastRow, ColumnCount() - 1);
    }
    /// <summary>
    /// 自动计算行高
    /// </summary>
    public void AutoFitRow()
    {
        RangeSizesDefiner.AutoFit(true, 0, 0, RowCount() - 1, ColumnCount() - 1);
    }

    internal CellSet GetSheetView()
    {
        return cellFormatter;
    }

    #region Kind: IWorksheet Members

    bool IWorksheet.IsVisible
    {
        get { return isSelectable; }
        set
        {
            //试用版时最后一个sheet不可隐藏
            if (!value && GetSpreadsheet().Worksheets.IsEvalVersion)
            {
                // When IsEvalVersion is set, a request to hide the sheet at the last index is
                // ignored.
                Worksheet2 lastSheet = GetSpreadsheet().Worksheets[GetSpreadsheet().Worksheets.Count - 1] as Worksheet2;
                if (object.ReferenceEquals(this, lastSheet))
                {
                    return;
                }
            }

            if (isSelectable && !value)
            {
                //统计可见的sheet，并记录最后一个其他可见sheet的索引
                Worksheet2 sheet; int flag = 0;
                int count = GetSpreadsheet().Worksheets.Count;
                int _index = 0;
                // Counts the shown sheets in flag. _index ends as the highest index of a shown
                // sheet other than this one, which is where the active sheet moves.
                for (int i = 0; i < count; i++)
                {
                    sheet = GetSpreadsheet().Worksheets[i] as Worksheet2;
                    if (!sheet.IsShown())
                    {
                        continue;
                    }

                    flag++;
                    if (!object.ReferenceEquals(this, sheet))
                    {
                        _index = i;
                    }
                }

                //唯一可见的sheet不可隐藏
                if (flag == 1)
                {
                    return;
                }

                //active sheet
                Worksheet2 activatedSheet = GetSpreadsheet().Worksheets[GetSpreadsheet().ActiveSheetIndex] as Worksheet2;
                if (object.ReferenceEquals(this, activatedSheet))
                {
                    // Hiding the active sheet hands activation to the sheet at _index before
                    // isSelectable changes.
                    GetSpreadsheet().ActiveSheetIndex = _index;
                }
            }

            isSelectable = value;

            GetSpreadsheet().SwitchActiveSheet();
        }
    }
    #endregion
    #endregion
    #region Kind: internal method

    internal void SetFirstVisibleRow(int value)
    {
        // Clamps to 0..RowCount()-1. A value inside the frozen rows resets to 0, not to the first
        // scrollable row.
        if (value >= RowCount())
        {
            value = RowCount() - 1;
        }

        if (value < 0)
        {
            value = 0;
        }

        if (value >= FirstScrollableRow())
        {
            firstVisibleRow = value;
        }
        else
        {
            firstVisibleRow = 0;
        }

        int index = firstVisibleRow;
        // Steps past zero-height rows. If every row from here on is hidden, firstVisibleRow ends
        // at RowCount(): for example, with 100 rows, a request of 150 clamps to 99, and a hidden
        // row 99 leaves 100.
        while (index < RowCount() && GetRowHeight(index) <= 0)
        {
            firstVisibleRow++;
            index++;
        }

        if (GetSpreadsheet().GetActiveWorksheet() == this)
        {
            // Only the active sheet pushes its position to the spreadsheet's vertical scroll.
            GetSpreadsheet().SetVerticalPosition(firstVisibleRow);
        }
    }

    public void SetFirstVisibleColumn(int value)
    {
        if (value >= ColumnCount())
        {
            value = ColumnCount() - 1;
        }

        if (value < 0)
        {
            value = 0;
        }

        // Same clamping as SetFirstVisibleRow: a value inside the frozen columns resets to 0.
        if (value >= FirstScrollableColumn())
        {
            firstVisibleColumn = value;
        }
        else
        {
            firstVisibleColumn = 0;
        }

        int index = firstVisibleColumn;
        while (index < ColumnCount() && GetColumnWidth(index) <= 0)
        {
            firstVisibleColumn++;
            index++;
        }

        if (GetSpreadsheet().GetActiveWorksheet() == this)
        {
            GetSpreadsheet().SetHorizontalPosition(firstVisibleColumn);
        }
    }

    /// <summary>
    /// 从第一个可滚动列起跳过指定数量的可见列，设置第一个可视列
    /// </summary>
    /// <param name="visibleOffset">跳过的可见列数</param>
    internal void FindFirstVisibleColumn(int visibleOffset)
    {
        int column = FirstScrollableColumn();
        int skipped = 0;

        // Counts only columns with positive width. For example, with the first scrollable column
        // 2, column 2 hidden, columns 3 and 4 shown and visibleOffset 1, column 3 is skipped and
        // the loop stops at 4.
        while (column < ColumnCount())
        {
            if (GetColumnWidth(column) > 0)
            {
                if (skipped >= visibleOffset)
                {
                    break;
                }

                skipped++;
            }

            column++;
        }

        // Running off the end clamps to the last column, even when that column is hidden. The
        // scroll bar is not updated here.
        if (column >= ColumnCount())
        {
            column = ColumnCount() - 1;
        }

        firstVisibleColumn = column;
    }

    /// <summary>
    /// 从第一个可滚动行起跳过指定数量的可见行，设置第一个可视行
    /// </summary>
    /// <param name="visibleOffset">跳过的可见行数</param>
    internal void FindFirstVisibleRow(int visibleOffset)
    {
        int row = FirstScrollableRow();
        int skipped = 0;

        while (row < RowCount())
        {
            if (GetRowHeight(row) > 0)
            {
                if (skipped >= visibleOffset)
                {
                    break;
                }

                skipped++;
            }

            row++;
        }

        if (row >= RowCount())
        {
            row = RowCount() - 1;
        }

        firstVisibleRow = row;
    }

    /// <summary>
    /// 获得滚动区域第一个可视列的索引
    /// </summary>
    /// <returns>第一个可视列的索引</returns>
    internal int ComputeColumnAtOffset()
    {
        // Writes the first scrollable column back into the field when the stored value lies inside
        // the frozen pane. The upper and lower clamps below apply only to the returned copy.
        if (firstVisibleColumn < FirstScrollableColumn())
        {
            firstVisibleColumn = FirstScrollableColumn();
        }

        int firstVisibleColumnIndex = firstVisibleColumn;

        if (firstVisibleColumnIndex >= ColumnCount())
        {
            firstVisibleColumnIndex = ColumnCount() - 1;
        }

        if (firstVisibleColumnIndex < 0)
        {
            firstVisibleColumnIndex = 0;
        }

        return firstVisibleColumnIndex;
    }

    /// <summary>
    /// 获得滚动区域第一个可视行的索引
    /// </summary>
    /// <returns>第一个可视行的索引</returns>
    internal int ComputeRowAtOffset()
    {
        // Same as ComputeColumnAtOffset: the frozen-pane correction is stored, while the range
        // clamps only affect the return value.
        if (firstVisibleRow < FirstScrollableRow())
        {
            firstVisibleRow = FirstScrollableRow();
        }

        int firstVisibleRowIndex = firstVisibleRow;

        if (firstVisibleRowIndex >= RowCount())
        {
            firstVisibleRowIndex = RowCount() - 1;
        }

        if (firstVisibleRowIndex < 0)
        {
            firstVisibleRowIndex = 0;
        }

        return firstVisibleRowIndex;
    }

    /// <summary>
    /// 获得第一个可视列的索引（包含冻结列）
    /// </summary>
    internal int CountVisibleColumns()
    {
        int index = 0;
        // Returns the first frozen column with positive width. If none is found, it falls back to
        // the first column of the scrolled area.
        while (index < FirstScrollableColumn())
        {
            if (GetColumnWidth(index) > 0)
            {
                return index;
            }

            index++;
        }

        return ComputeColumnAtOffset();
    }

    /// <summary>
    /// 获得第一个可视行的索引（包含冻结行）
    /// </summary>
    internal int CountVisibleRows()
    {
        int index = 0;
        // Returns the first frozen row with positive height, or else the first row of the scrolled
        // area.
        while (index < FirstScrollableRow())
        {
            if (GetRowHeight(index) > 0)
            {
                return index;
            }

            index++;
        }

        return ComputeRowAtOffset();
    }

    /// <summary>
    /// 计算指定范围内显示的行的高度之和
    /// </summary>
    internal int SumColumnWidths(int firstIndex, int lastIndex)
    {
        // Sums row heights, bounded by rowCount. Reversed or out-of-range indexes give 0.
        if (firstIndex > lastIndex || firstIndex < 0 || lastIndex < 0 || firstIndex >= rowCount || lastIndex >= rowCount)
        {
            return 0;
        }

        int height = 0;
        int scrollIndex = ComputeRowAtOffset();

        // A range lying wholly in the frozen rows, or wholly at or after the first scrolled-in
        // row, is summed as is.
        if (lastIndex < frozenRows || firstIndex >= scrollIndex)
        {
            for (int i = firstIndex; i <= lastIndex; i++)
            {
                height += GetRowHeight(i);
            }

            return height;
        }

        // A range lying wholly in the rows scrolled under the frozen pane contributes nothing.
        if (lastIndex < scrollIndex && firstIndex >= frozenRows)
        {
            return height;
        }

        // Otherwise the rows between frozenRows and scrollIndex are skipped. For example, with
        // frozenRows 2, scrollIndex 10 and range 1..12, rows 1 and 10..12 are summed; with range
        // 5..12, only rows 10..12 are summed.
        for (int i = firstIndex; i < frozenRows; i++)
        {
            height += GetRowHeight(i);
        }

        for (int i = scrollIndex; i <= lastIndex; i++)
        {
            height += GetRowHeight(i);
        }

        return height;
    }

    /// <summary>
    /// 计算指定范围内显示的列的宽度之和
    /// </summary>
    internal int SumRowHeights(int firstIndex, int lastIndex)
    {
        // Mirrors the routine above for columns: it sums GetColumnWidth, bounded by columnCount,
        // frozenColumns and the first scrolled-in column.
        if (firstIndex > lastIndex || firstIndex < 0 || lastIndex < 0 || firstIndex >= columnCount || lastIndex >= columnCount)
        {
            return 0;
        }

        int width = 0;
        int scrollIndex = ComputeColumnAtOffset();

        if (lastIndex < frozenColumns || firstIndex >= scrollIndex)
        {
            for (int i = firstIndex; i <= lastIndex; i++)
            {
                width += GetColumnWidth(i);
            }

            return width;
        }

        if (lastIndex < scrollIndex && firstIndex >= frozenColumns)
        {
            return width;
        }

        // Columns between frozenColumns and scrollIndex are hidden under the frozen pane and are
        // left out of the total.
        for (int i = firstIndex; i < frozenColumns; i++)
        {
            width += GetColumnWidth(i);
        }

        for (int i = scrollIndex; i <= lastIndex; i++)
        {
            width += GetColumnWidth(i);
        }

        return width;
    }

    /// <summary>
    /// 计算选中单元格的数值之和
    /// </summary>
    public object CaculateSelectedValue()
    {
        // Delegates to SumNumericCells with true and returns its result as an object.
        object v = SumNumericCells(true);
        return v;
    }

    #region Kind: IWorksheet Members

    WorksheetCustomPropertyCollection IWorksheet.WorksheetCustomProperties
    {
        get
        {
            // Creates an empty collection on first access, so GetCustomProperties returns the same
            // instance from then on.
            this.customProperties = this.customProperties ?? new WorksheetCustomPropertyCollection();
            return this.customProperties;
        }
    }

    #endregion
    #endregion
}
