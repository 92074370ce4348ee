/*
 * Selection editing and data binding for the worksheet. ExpandSelection and the four Extend
 * methods all reshape the last entry of cellRanges around activeCell, or add a first range when
 * the list is empty. Arrow-style moves go through GetAdjacentIndex, so hidden rows and columns
 * (zero size) are skipped. The import methods resolve their source to a DataView in
 * ImportDataSource and then bind it. The export methods hand the cell bounds to
 * HeaderTableBuilder.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using Spire.Spreadsheet.Forms;

internal partial class Worksheet2 : IWorksheet
{
    /// <summary>
    /// Orders the two corners so that Left &lt;= Right and Top &lt;= Bottom. For example, start
    /// (row 5, col 7) and end (row 2, col 3) give Top 2, Bottom 5, Left 3, Right 7.
    /// </summary>
    private CellRangeInfo BuildRange(CellAdressInfo start, CellAdressInfo end)
    {
        int column = start.Column;
        int row = start.Row;
        int endColumn = end.Column;
        int endRow = end.Row;
        CellRangeInfo info = new CellRangeInfo(row, column, endRow, endColumn);
        if (column > endColumn)
        {
            info.Left = endColumn;
            info.Right = column;
        }
        if (row > endRow)
        {
            info.Top = endRow;
            info.Bottom = row;
        }
        return info;
    }

    /// <summary>
    /// Uses the active cell and the given address as opposite corners. If ranges already exist, the
    /// last one is overwritten in place, so earlier ranges of a multi-range selection stay as they
    /// are. If none exist, a new range is built and added.
    /// </summary>
    internal CellRangeInfo ExpandSelection(CellAdressInfo address)
    {
        CellRangeInfo item = null;
        int count = cellRanges.Count;
        if (count != 0)
        {
            int top = address.Row;
            int bottom = activeCell.Row;
            int left = address.Column;
            int right = activeCell.Column;
            int swap;
            if (left > right)
            {
                swap = left;
                left = right;
                right = swap;
            }
            if (top > bottom)
            {
                swap = top;
                top = bottom;
                bottom = swap;
            }
            // The same object stays in cellRanges, so callers see the updated bounds through it.
            item = cellRanges.GetRange(count - 1);
            item.Left = left;
            item.Right = right;
            item.Top = top;
            item.Bottom = bottom;
        }
        else
        {
            item = this.BuildRange(activeCell, address);
            cellRanges.AddRange(item);
        }
        return item;
    }

    /// <summary>
    /// Finds the nearest visible column or row, meaning width or height greater than 0. Left,
    /// Right, Up and Down step first and then test, so the start index itself is never returned
    /// unless no visible neighbour exists. For example, from column 5 with column 4 hidden and
    /// column 3 visible, Left returns 3.
    /// </summary>
    internal int GetAdjacentIndex(SelectionType selectionType, int index)
    {
        int current = index;
        switch (selectionType)
        {
            case SelectionType.Left:
                while (current > 0)
                {
                    current--;
                    if (this.GetColumnWidth(current) > 0)
                    {
                        return current;
                    }
                }
                // No visible column was found before column 0, so control falls to the final
                // return of the unchanged index.
                break;

            case SelectionType.Right:
                while (current < (columnCount - 1))
                {
                    current++;
                    if (this.GetColumnWidth(current) > 0)
                    {
                        return current;
                    }
                }
                break;

            case SelectionType.Up:
                while (current > 0)
                {
                    current--;
                    if (this.GetRowHeight(current) > 0)
                    {
                        return current;
                    }
                }
                break;

            case SelectionType.Down:
                while (current < (rowCount - 1))
                {
                    current++;
                    if (this.GetRowHeight(current) > 0)
                    {
                        return current;
                    }
                }
                break;

            // Home and End scan from the sheet edge inward. If every column up to the far edge is
            // hidden, the last index tested is returned even though it is hidden.
            case SelectionType.Home:
                current = 0;
                while (current < (columnCount - 1))
                {
                    if (this.GetColumnWidth(current) > 0)
                    {
                        return current;
                    }
                    current++;
                }
                return current;

            case SelectionType.End:
                current = columnCount - 1;
                while (current > 0)
                {
                    if (this.GetColumnWidth(current) > 0)
                    {
                        return current;
                    }
                    current--;
                }
                return current;

            // Prior and Next test the start row first, so a visible start row is returned
            // unchanged. The scan stops at row 0 or rowCount - 1 without testing that row.
            case SelectionType.Prior:
                while (current > 0)
                {
                    if (this.GetRowHeight(current) > 0)
                    {
                        return current;
                    }
                    current--;
                }
                return current;

            case SelectionType.Next:
                while (current < (rowCount - 1))
                {
                    if (this.GetRowHeight(current) > 0)
                    {
                        return current;
                    }
                    current++;
                }
                return current;
        }
        return index;
    }

    /// <summary>
    /// If the range does not reach right of the active column, its left edge moves out one visible
    /// column. Otherwise, if it is anchored on the left at the active column, its right edge moves
    /// in, shrinking the selection.
    /// </summary>
    internal CellRangeInfo ExtendLeft()
    {
        CellRangeInfo item = null;
        int count = cellRanges.Count;
        if (count != 0)
        {
            item = cellRanges.GetRange(count - 1);
            if ((item.Left > 0) && (item.Right <= activeCell.Column))
            {
                item.Left = this.GetAdjacentIndex(SelectionType.Left, item.Left);
            }
            else if ((item.Left == activeCell.Column) && (item.Right > 0))
            {
                item.Right = this.GetAdjacentIndex(SelectionType.Left, item.Right);
            }
        }
        else if (activeCell.Column > 0)
        {
            // With no selection yet, creates a one-row range from the next visible column on the
            // left to the active cell.
            item = new CellRangeInfo(activeCell.Row, this.GetAdjacentIndex(SelectionType.Left, activeCell.Column), activeCell.Row, activeCell.Column);
            cellRanges.AddRange(item);
        }
        return item;
    }

    /// <summary>
    /// If the left edge lies left of the active cell, the range shrinks by moving Left right.
    /// Otherwise Right grows until it reaches the last column.
    /// </summary>
    internal CellRangeInfo ExtendRight()
    {
        int count = cellRanges.Count;
        CellRangeInfo item = null;
        if (count != 0)
        {
            item = cellRanges.GetRange(count - 1);
            if (item.Left < activeCell.Column)
            {
                item.Left = this.GetAdjacentIndex(SelectionType.Right, item.Left);
            }
            else if (item.Right < (columnCount - 1))
            {
                item.Right = this.GetAdjacentIndex(SelectionType.Right, item.Right);
            }
        }
        else if (activeCell.Column < (columnCount - 1))
        {
            // The new range spans the active cell and the next visible column to its right, within
            // the active row.
            item = new CellRangeInfo(activeCell.Row, activeCell.Column, activeCell.Row, this.GetAdjacentIndex(SelectionType.Right, activeCell.Column));
            cellRanges.AddRange(item);
        }
        return item;
    }

    /// <summary>
    /// Mirrors ExtendLeft on rows: grows Top upward while the range ends at or above the active
    /// row, otherwise pulls Bottom up when Top is at the active row.
    /// </summary>
    internal CellRangeInfo ExtendUp()
    {
        int count = cellRanges.Count;
        CellRangeInfo item = null;
        if (count != 0)
        {
            item = cellRanges.GetRange(cellRanges.Count - 1);
            if ((item.Top > 0) && (item.Bottom <= activeCell.Row))
            {
                item.Top = this.GetAdjacentIndex(SelectionType.Up, item.Top);
            }
            else if ((item.Top == activeCell.Row) && (item.Bottom > 0))
            {
                item.Bottom = this.GetAdjacentIndex(SelectionType.Up, item.Bottom);
            }
        }
        else if (activeCell.Row > 0)
        {
            item = new CellRangeInfo(this.GetAdjacentIndex(SelectionType.Up, activeCell.Row), activeCell.Column, activeCell.Row, activeCell.Column);
            cellRanges.AddRange(item);
        }
        return item;
    }

    /// <summary>
    /// Mirrors ExtendRight on rows: first shrinks from the top while Top is above the active row,
    /// then grows Bottom down to rowCount - 1.
    /// </summary>
    internal CellRangeInfo ExtendDown()
    {
        int count = cellRanges.Count;
        CellRangeInfo item = null;
        if (count != 0)
        {
            item = cellRanges.GetRange(cellRanges.Count - 1);
            if (item.Top < activeCell.Row)
            {
                item.Top = this.GetAdjacentIndex(SelectionType.Down, item.Top);
            }
            else if (item.Bottom < (rowCount - 1))
            {
                item.Bottom = this.GetAdjacentIndex(SelectionType.Down, item.Bottom);
            }
        }
        else if (activeCell.Row < (rowCount - 1))
        {
            item = new CellRangeInfo(activeCell.Row, activeCell.Column, this.GetAdjacentIndex(SelectionType.Down, activeCell.Row), activeCell.Column);
            cellRanges.AddRange(item);
        }
        return item;
    }

    public void ImportDataView(DataView view, int firstRow, int firstColumn)
    {
        if (view == null)
        {
            throw new ArgumentNullException(HeaderClickEventHandler.DecodeString("衋襯㫖侼Ớ䙠", 1));
        }
        // An empty table name is passed because a view needs no table lookup.
        this.ImportDataSource(view, string.Empty, firstRow, firstColumn);
    }

    /// <summary>
    /// A null or empty tableName selects the first table of the set.
    /// </summary>
    public void ImportDataSet(DataSet dataSet, string tableName, int firstRow, int firstColumn)
    {
        this.ImportDataSource(dataSet, tableName, firstRow, firstColumn);
    }

    /// <summary>
    /// Formula cells are exported without computed values here; the overload below lets the caller
    /// choose.
    /// </summary>
    public DataTable ExportDataTable(int firstRow, int firstColumn, int lastRow, int lastColumn, bool exportColumnNames)
    {
        HeaderTableBuilder builder = new HeaderTableBuilder(this, firstRow, firstColumn, lastRow, lastColumn);
        return builder.BuildTable(exportColumnNames, false);
    }

    public DataTable ExportDataTable(int firstRow, int firstColumn, int lastRow, int lastColumn, bool exportColumnNames, bool computedFormulaValue)
    {
        HeaderTableBuilder builder = new HeaderTableBuilder(this, firstRow, firstColumn, lastRow, lastColumn);
        return builder.BuildTable(exportColumnNames, computedFormulaValue);
    }

    /// <summary>
    /// Accepts a DataSet, DataTable or DataView and resolves each to a DataView. Any other IList or
    /// IListSource passes the first type check but leaves defaultView null and throws below.
    /// hasChanges is cleared before validation, so it is false even when the import throws.
    /// </summary>
    internal void ImportDataSource(object source, string tableName, int firstRow, int firstColumn)
    {
        DataView defaultView = null;
        hasChanges = false;
        if (source == null)
        {
            throw new Exception(HeaderClickEventHandler.DecodeString("猱焠怢渤匦", 0x11));
        }
        if (!(source is IList) && !(source is IListSource))
        {
            throw new Exception(HeaderClickEventHandler.DecodeString("猱焠怢渤匦", 0x11));
        }
        // A DataSet needs at least one table. A named table that the set does not contain throws
        // rather than falling back to the first table.
        if (source is DataSet)
        {
            DataSet set = (DataSet) source;
            if (set.Tables.Count == 0)
            {
                throw new Exception(HeaderClickEventHandler.DecodeString("猱焠怢渤匦", 0x11));
            }
            if ((tableName == null) || (tableName == ""))
            {
                defaultView = set.Tables[0].DefaultView;
            }
            else if (set.Tables.Contains(tableName))
            {
                defaultView = set.Tables[tableName].DefaultView;
            }
            else
            {
                throw new Exception(HeaderClickEventHandler.DecodeString("猱焠怢渤匦", 0x11));
            }
        }
        // DataSet is not a DataTable, so this check runs independently of the block above and does
        // not replace the view chosen there.
        if (source is DataTable)
        {
            defaultView = ((DataTable) source).DefaultView;
        }
        else if (source is DataView)
        {
            defaultView = (DataView) source;
            // A view that is not attached to a table is rejected.
            if (defaultView.Table == null)
            {
                throw new Exception(HeaderClickEventHandler.DecodeString("猱焠怢渤匦", 0x11));
            }
        }
        if (defaultView == null)
        {
            throw new Exception(HeaderClickEventHandler.DecodeString("猱焠怢渤匦", 0x11));
        }
        // The view, the original source and the table name are stored before binding, so these
        // fields reflect the new source during BindDataView.
        this.dataView = defaultView;
        this.dataSource = source;
        this.caption = tableName;
        this.BindDataView(defaultView, firstRow, firstColumn);
    }
}
