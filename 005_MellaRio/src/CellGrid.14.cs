using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Web.UI.WebControls;

internal partial class CellGrid : IEnumerable
{
    /// <summary>
    /// Writes the text of a <see cref="DataGrid"/> into the current sheet.
    /// </summary>
    /// <param name="grid">DataGrid to be written.</param>
    /// <param name="rowIndex">Row index where the grid is written.</param>
    /// <param name="columnIndex">Column index where the grid is written.</param>
    /// <param name="insertRows">Specifies whether rows are inserted for the grid.</param>
    /// <returns>The number of written rows.</returns>
    public int WriteDataGridRows(DataGrid grid, int rowIndex, int columnIndex, bool insertRows)
    {
        GetWorkbook().GetApplication().CheckState();
        NameValidator2.ValidateCellIndex(rowIndex, columnIndex);

        int dataRows = grid.Items.Count;

        if (rowIndex + dataRows > 1048576)
        {
            dataRows = 1048575 - rowIndex + 1;
        }

        if (insertRows)
        {
            Detach(rowIndex + 1, dataRows);

            CellInfo4 aggregate = GetRowBlocks().FindOrInsertBlock(rowIndex, true, false);

            if (aggregate != null)
            {
                for (int i = 0; i < aggregate.Count(); i++)
                {
                    CellValue8 range = aggregate.GetCell(i);
                    int aggregateRowIndex = range.Row() + dataRows;
                    GetCell(aggregateRowIndex, range.Column(), false).SetStatus(range.ReadValue());
                }
            }
        }

        for (int i = 0; i < dataRows; i++)
        {
            DataGridItem gridRow = grid.Items[i];

            for (int j = 0; j < gridRow.Cells.Count; j++)
            {
                string text = gridRow.Cells[j].Text;

                if (text == null || text == "")
                {
                    continue;
                }

                if (text == "")
                {
                    GetCell(rowIndex + i, columnIndex + j, false).SetText(null);
                }
                else
                {
                    GetCell(rowIndex + i, columnIndex + j, false).SetText(text);
                }
            }
        }

        return dataRows;
    }

    /// <summary>
    /// Writes the rows of a <see cref="GridView"/> into the current sheet.
    /// </summary>
    /// <param name="grid">GridView to be written.</param>
    /// <param name="rowIndex">Row index where the grid is written.</param>
    /// <param name="columnIndex">Column index where the grid is written.</param>
    /// <param name="insertRows">Specifies whether rows are inserted for the grid.</param>
    /// <param name="convertText">Passed on when the text of a cell is set.</param>
    /// <param name="importStyle">Specifies whether the style of the grid is applied to the cells.</param>
    /// <returns>The number of written rows.</returns>        
    public int WriteGridViewRows(GridView grid, int rowIndex, int columnIndex, bool insertRows, bool convertText, bool importStyle)
    {
        GetWorkbook().GetApplication().CheckState();

        if (grid.Rows.Count == 0)
        {
            return 0;
        }

        int index = grid.Rows.Count;

        if (insertRows)
        {
            Detach(rowIndex, index);
        }

        int row = rowIndex;
        int column = columnIndex;
        CellStyle5 columnStyleFormat = null;
        int dpi = GetWorkbook().GetDpi();

        //Gets style from the grid.
        if (importStyle)
            columnStyleFormat = StyleHelper.ApplyGridStyle(this, grid, dpi);

        StyleHelper.ToPoints(0d, grid.Height, dpi);
        StyleHelper.ToPoints(0d, grid.Width, dpi);

        //Fills the data.
        for (int r = 0; r < index; r++, row++)
        {
            GridViewRow gridRow = grid.Rows[r];
            TableCellCollection cells = gridRow.Cells;
            column = columnIndex;

            if (!gridRow.Visible)
            {
                GetRowBlocks().FindOrInsertBlock(row, false, true).SetHidden(true);
            }

            for (int c = 0; c < cells.Count; c++, column++)
            {
                TableCell cell = cells[c];

                //Skips past a merged area that holds the cell.
                for (int m = 0; m < GetMergedRanges().Count; m++)
                {
                    CellRange4 range = GetMergedRanges().GetRange(m);
                    if (range.FirstRow <= row && range.LastRow >= row &&
                        range.FirstColumn <= column && range.LastColumn >= column)
                    {
                        column = range.LastColumn + 1;
                        break;
                    }
                }

                CellValue8 cellRange = GetCell(row, column, false);
                cellRange.SetText(cells[c].Text, convertText);
                cellRange.Locate(columnStyleFormat);

                if (cell.ColumnSpan > 1)
                {
                    MergeCells(row, column, cell.RowSpan, cell.ColumnSpan);
                    column += cell.ColumnSpan - 1;
                }
                else if (cell.RowSpan > 1)
                {
                    MergeCells(row, column, cell.RowSpan, cell.ColumnSpan);
                }
            }
        }

        return index;
    }

    private CellStyle5 CreateCellFormat(TableCell cell)
    {
        CellStyle5 result = new CellStyle5(GetWorkbook());
        result.GetFont().SetName(cell.Font.Name);
        result.GetFont().SetBold(cell.Font.Bold);
        result.GetFont().SetItalic(cell.Font.Italic);
        result.GetFont().SetStrikeout(cell.Font.Strikeout);
        if (cell.Font.Underline)
        {
            result.GetFont().SetUnderline(FillType2.Single);
        }
        if (!cell.Font.Size.Unit.IsEmpty)
        {
            result.GetFont().SetSize(ConvertUnitToPoints(cell.Font.Size.Unit, 10.0));
        }
        result.GetFont().SetColor(cell.ForeColor);
        if (!cell.BackColor.IsEmpty)
        {
            result.SetFillPattern(BorderStyle2.Solid);
            result.SetBackColor(cell.BackColor);
        }
        BorderStyle borderStyle = cell.BorderStyle;
        switch (borderStyle)
        {
        case BorderStyle.Dotted:
            result.GetBorders().SetAll(ArrowType.Dotted, cell.BorderColor);
            break;
        case BorderStyle.Dashed:
            result.GetBorders().SetAll(ArrowType.Dashed, cell.BorderColor);
            break;
        case BorderStyle.Solid:
            {
                double num = ConvertUnitToPoints(cell.BorderWidth, 1.0);
                ArrowType lineStyle = ArrowType.Thin;
                if (num < 0.5)
                {
                    lineStyle = ArrowType.Hair;
                }
                else if (num > 2.0)
                {
                    lineStyle = ArrowType.Thick;
                }
                result.GetBorders().SetAll(lineStyle, cell.BorderColor);
                break;
            }
        case BorderStyle.Double:
            result.GetBorders().SetAll(ArrowType.Double, cell.BorderColor);
            break;
        }
        if (cell.HorizontalAlign == HorizontalAlign.Left)
        {
            result.SetHorizontalAlignment(TextAlignment3.Left);
        }
        else if (cell.HorizontalAlign == HorizontalAlign.Center)
        {
            result.SetHorizontalAlignment(TextAlignment3.Center);
        }
        else if (cell.HorizontalAlign == HorizontalAlign.Right)
        {
            result.SetHorizontalAlignment(TextAlignment3.Right);
        }
        else if (cell.HorizontalAlign == HorizontalAlign.Justify)
        {
            result.SetHorizontalAlignment(TextAlignment3.Justify);
        }
        if (cell.VerticalAlign == VerticalAlign.Top)
        {
            result.SetVerticalAlignment(TextAlignment3.Top);
        }
        else if (cell.VerticalAlign == VerticalAlign.Middle)
        {
            result.SetVerticalAlignment(TextAlignment3.Center);
        }
        else if (cell.VerticalAlign == VerticalAlign.Bottom)
        {
            result.SetVerticalAlignment(TextAlignment3.Bottom);
        }
        if (cell.Wrap)
        {
            result.SetWrapText(cell.Wrap);
        }
        return result;
    }

    private double ConvertUnitToPoints(Unit unit, double defaultValue)
    {
        UnitType type = unit.Type;
        switch (type)
        {
        default:
            switch (type)
            {
            default:
                return defaultValue;
            case UnitType.Pica:
            case UnitType.Percentage:
                return unit.Value * 12.0;
            case UnitType.Mm:
                return unit.Value * 72.0 / 25.4;
            case UnitType.Cm:
                return unit.Value * 72.0 / 2.54;
            }
        case UnitType.Pixel:
            return unit.Value * 72.0 / GetWorkbook().GetDpi();
        case UnitType.Point:
            return unit.Value;
        case UnitType.Inch:
            return unit.Value * 72.0;
        }
    }

    /// <summary>
    /// Writes all items and columns of a <see cref="DataGrid"/> into the current sheet.
    /// </summary>
    /// <param name="grid">DataGrid to be written.</param>
    /// <param name="rowIndex">Row index where the grid is written.</param>
    /// <param name="columnIndex">Column index where the grid is written.</param>
    /// <param name="insertRows">Specifies whether rows are inserted for the grid.</param>
    /// <returns>The number of written rows.</returns>        
    public int WriteDataGrid(DataGrid grid, int rowIndex, int columnIndex, bool insertRows)
    {
        return WriteDataGridRange(grid, rowIndex, columnIndex, grid.Items.Count, grid.Columns.Count, insertRows);
    }

    /// <summary>
    /// Writes a <see cref="DataGrid"/> into the current sheet.
    /// </summary>
    /// <param name="grid">DataGrid to be written.</param>
    /// <param name="rowIndex">Row index where the grid is written.</param>
    /// <param name="columnIndex">Column index where the grid is written.</param>
    /// <param name="dataRows">The number of rows to write.</param>
    /// <param name="dataColumns">The number of columns to write.</param>
    /// <param name="insertRows">Specifies whether rows are inserted for the grid.</param>
    /// <returns>The number of written rows.</returns>
    public int WriteDataGridRange(DataGrid grid, int rowIndex, int columnIndex, int dataRows, int dataColumns, bool insertRows)
    {
        return WriteDataGridCells(grid, rowIndex, columnIndex, dataRows, dataColumns, insertRows, false);
    }

    /// <summary>
    /// Writes a <see cref="DataGrid"/> into the current sheet with the formatting of its cells.
    /// </summary>
    /// <param name="grid">DataGrid to be written.</param>
    /// <param name="rowIndex">Row index where the grid is written.</param>
    /// <param name="columnIndex">Column index where the grid is written.</param>
    /// <param name="dataRows">The number of rows to write.</param>
    /// <param name="dataColumns">The number of columns to write.</param>
    /// <param name="insertRows">Specifies whether rows are inserted for the grid.</param>
    /// <param name="preserveFormulas">Not used.</param>
    /// <returns>The number of written rows.</returns>
    public int WriteDataGridCells(DataGrid grid, int rowIndex, int columnIndex, int dataRows, int dataColumns, bool insertRows, bool preserveFormulas)
    {
        GetWorkbook().GetApplication().CheckState();
        NameValidator2.ValidateCellIndex(rowIndex, columnIndex);

        if (rowIndex + dataRows > 1048576)
        {
            dataRows = 1048575 - rowIndex + 1;
        }

        if (columnIndex + dataColumns > 16384)
        {
            dataColumns = 16383 - columnIndex + 1;
        }

        if (grid.Items.Count < dataRows)
        {
            dataRows = grid.Items.Count;
        }

        if (insertRows)
        {
            Detach(rowIndex + 1, dataRows);

            CellInfo4 aggregate = GetRowBlocks().FindOrInsertBlock(rowIndex, true, false);

            if (aggregate != null)
            {
                for (int i = 0; i < aggregate.Count(); i++)
                {
                    CellValue8 range = aggregate.GetCell(i);
                    int aggregateRowIndex = range.Row() + dataRows;
                    GetCell(aggregateRowIndex, range.Column(), false).SetStatus(range.ReadValue());
                }
            }
        }

        for (int i = 0; i < dataRows; ++i)
        {
            DataGridItem gridRow = grid.Items[i];

            CellValue8 range = null;

            for (int j = 0; j < gridRow.Cells.Count; j++)
            {
                TableCell gridCell = gridRow.Cells[j];
                string text = gridCell.Text;
                CellStyle5 format = CreateCellFormat(gridCell);

                if (text == null || text == "")
                {
                    continue;
                }

                range = GetCell(rowIndex + i, columnIndex + j, false);

                if (text == @"")
                {
                    // Stamp on empty cell with formatting  
                    range.SetText(null);
                    range.Locate(format);
                    continue;
                }

                range.Locate(format);

                if (NameValidator2.IsNumeric(text))
                {
                    try
                    {
                        double var = double.Parse(text);
                        range.SetNumber(var);
                    }
                    catch
                    {
                        range.SetText(text);
                    }
                }
                else if (text[0] >= '0' && text[0] <= '9')
                {
                    WriteCellValue(text, range);
                }
                else if (text.Length <= 3)
                {
                    range.SetText(text);
                }
                else
                {
                    string prefix = text.Substring(0, 3).ToUpper();

                    if (LookupTables2.DatePrefixes == null)
                    {
                        Dictionary<string, int> lookup = new Dictionary<string, int>(12);
                        lookup[""] = 0;
                        lookup[""] = 1;
                        lookup[""] = 2;
                        lookup[""] = 3;
                        lookup[""] = 4;
                        lookup[""] = 5;
                        lookup[""] = 6;
                        lookup[""] = 7;
                        lookup[""] = 8;
                        lookup[""] = 9;
                        lookup[""] = 10;
                        lookup[""] = 11;
                        LookupTables2.DatePrefixes = lookup;
                    }

                    int position;
                    if (LookupTables2.DatePrefixes.TryGetValue(prefix, out position))
                    {
                        WriteCellValue(text, range);
                    }
                    else
                    {
                        range.SetText(text);
                    }
                }
            }
        }

        return dataRows;
    }

    private void WriteCellValue(string text, CellValue8 cell)
    {
        try
        {
            DateTime dateTime = DateTime.Parse(text);
            cell.SetDateTime(dateTime);
        }
        catch
        {
            cell.SetText(text);
        }
    }

    /// <summary>
    /// Returns the next cell after the given one whose formula equals the given text.
    /// </summary>
    /// <param name="formula">The formula to look for.</param>
    /// <param name="after">The cell after which the search starts, or null to search from the first cell.</param>
    /// <returns>The found cell, or null.</returns>
    public CellValue8 GetOrAddCell(string formula, CellValue8 after)
    {
        int firstBlock = 0;
        int firstCell = -1;

        if (after != null)
        {
            agow.TryFindRange(after.Row(), after.Column(), out firstBlock, out firstCell);
        }

        for (int i = firstBlock; i < agow.Count; i++)
        {
            CellInfo4 block = agow.GetBlock(i);

            for (int j = i == firstBlock ? firstCell + 1 : 0; j < block.Count(); j++)
            {
                CellValue8 cell = block.GetCell(j);
                if (cell.HasFormula() && cell.Formula2() == formula)
                {
                    return cell;
                }
            }
        }

        return null;
    }
}
