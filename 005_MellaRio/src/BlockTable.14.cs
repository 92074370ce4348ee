/*
 * Fills this table's cells from ASP.NET DataGrid and GridView controls, and searches its cells for
 * text. Each import calls Settings().stw().aepa() before touching cells. The DataGrid paths cap
 * the row count, may call RemoveEntries and copy the first row's cells downward, then write each
 * non-empty cell's text. The full ImportDataGrid also builds a style per cell with CreateCellStyle
 * and picks a number, date or text value, while ImportGridView shares one style across cells,
 * skips ranges already in Recorder() and records spans through RecordRange. ToPoints converts web
 * units for fonts and borders, and FindNext walks nodes block by block from a given cell.
 */
using System.Collections.Generic;

internal partial class BlockTable : System.Collections.IEnumerable {
    public int ExportDataGridRows(System.Web.UI.WebControls.DataGrid grid, int firstRow, int firstColumn, bool shiftRows)
    {
        Settings().stw().aepa();
        RangeHelper.babm(firstRow, firstColumn);
        int count = grid.Items.Count;
        // Caps the rows so the last one written is at index 1048575: with firstRow 1048570 and 10
        // items, count becomes 1048575 - 1048570 + 1 = 6, and the loop below reads only the first
        // 6 items.
        if (firstRow + count > 1048576)
        {
            count = 1048575 - firstRow + 1;
        }

        // RemoveEntries starts one row below firstRow; then each cell of the firstRow row is
        // copied to the row count further on, keeping its trz() value, so with count 3 a cell at
        // row 5 goes to row 8. The firstRow cells are not cleared here, and viw may return null,
        // in which case nothing is copied.
        if (shiftRows)
        {
            RemoveEntries(firstRow + 1, count);
            Row2 row = afqt().viw(firstRow, true, false);
            if (row != null)
            {
                for (int index = 0; index < row.ajbj(); index++)
                {
                    Cell2 cell = row.ajbq(index);
                    int target = cell.trx() + count;
                    afqo(target, cell.trz(), false).trw(cell.ttv());
                }
            }
        }

        for (int itemIndex = 0; itemIndex < count; itemIndex++)
        {
            System.Web.UI.WebControls.DataGridItem item = grid.Items[itemIndex];
            for (int cellIndex = 0; cellIndex < item.Cells.Count; cellIndex++)
            {
                string text = item.Cells[cellIndex].Text;
                // Null or empty text leaves the existing cell untouched rather than clearing it.
                if (text == null || text == "")
                {
                    continue;
                }

                // Text equal to the string from RecordTableEnumerator.b is stored as a null value
                // instead of literal text; any other text goes in unparsed through trp.
                if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
                {
                    afqo(firstRow + itemIndex, firstColumn + cellIndex, false).trp((string)null);
                }
                else
                {
                    afqo(firstRow + itemIndex, firstColumn + cellIndex, false).trp(text);
                }
            }
        }

        // Returns the possibly capped count, which is also the distance rows were shifted.
        return count;
    }
    public int ImportGridView(System.Web.UI.WebControls.GridView grid, int firstRow, int firstColumn, bool shiftRows, bool parseValues, bool applyStyles)
    {
        Settings().stw().aepa();
        // An empty grid returns 0 before RemoveEntries runs, so the table is left unchanged.
        if (grid.Rows.Count == 0)
        {
            return 0;
        }

        int rowCount = grid.Rows.Count;
        // Unlike the DataGrid paths, removal starts at firstRow itself and nothing is copied
        // downward.
        if (shiftRows)
        {
            RemoveEntries(firstRow, rowCount);
        }

        int row = firstRow;
        int column = firstColumn;
        CellComment style = null;
        int resolution = Settings().svy();
        // One style is built once by ProgressTracker.baca and passed to every cell; with
        // applyStyles false it stays null and null is still passed to each cell's tro.
        if (applyStyles)
        {
            style = ProgressTracker.baca(this, grid, resolution);
        }

        ProgressTracker.baca(0d, grid.Height, resolution);
        ProgressTracker.baca(0d, grid.Width, resolution);
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            System.Web.UI.WebControls.GridViewRow gridRow = grid.Rows[rowIndex];
            System.Web.UI.WebControls.TableCellCollection cells = gridRow.Cells;
            // column resets for each grid row, while row advances by exactly one per grid row
            // whatever the row spans.
            column = firstColumn;
            // Hidden grid rows are still imported; only the table row at the same index gets
            // ajbj(true).
            if (!gridRow.Visible)
            {
                afqt().viw(row, false, true).ajbj(true);
            }

            for (int cellIndex = 0; cellIndex < cells.Count; cellIndex++)
            {
                System.Web.UI.WebControls.TableCell tableCell = cells[cellIndex];
                // A position inside a range already held in Recorder(), including spans recorded
                // from earlier grid rows, is skipped by jumping past that range's last column
                // adfi. Example: a range over rows 2-3 and columns 1-2 moves a cell arriving at
                // row 3, column 1 to column 3. Only the first matching range is applied per cell.
                for (int rangeIndex = 0; rangeIndex < Recorder().Count; rangeIndex++)
                {
                    Bounds2 range = Recorder().lqi(rangeIndex);
                    if (range.adff <= row && range.adfg >= row && range.adfh <= column && range.adfi >= column)
                    {
                        column = range.adfi + 1;
                        break;
                    }
                }

                Cell2 cell = afqo(row, column, false);
                // parseValues goes along with the raw text, so tro decides whether the text
                // becomes a typed value.
                cell.tro(cells[cellIndex].Text, parseValues);
                cell.tro(style);
                // Spans are recorded from the cell's own position; for a column span the cursor
                // moves to the span's last column before the shared increment, so a 3-column cell
                // at column 4 leaves the next cell at column 7. A row span alone only records the
                // range, which the Recorder() check then skips on later rows.
                if (tableCell.ColumnSpan > 1)
                {
                    RecordRange(row, column, tableCell.RowSpan, tableCell.ColumnSpan);
                    column += tableCell.ColumnSpan - 1;
                }
                else if (tableCell.RowSpan > 1)
                {
                    RecordRange(row, column, tableCell.RowSpan, tableCell.ColumnSpan);
                }

                column++;
            }

            row++;
        }

        // Returns the grid's row count, which, unlike the DataGrid paths, is not capped.
        return rowCount;
    }
    public int ImportDataGrid(System.Web.UI.WebControls.DataGrid grid, int firstRow, int firstColumn, bool shiftRows)
    {
        // Uses the grid's item and column counts as the limits, which the full overload clamps
        // further.
        return this.ImportDataGrid(grid, firstRow, firstColumn, grid.Items.Count, grid.Columns.Count, shiftRows);
    }
    private void SetDateOrText(string text, Cell2 cell)
    {
        // DateTime.Parse uses the current culture; any exception falls back to storing the text
        // unchanged, so a parse failure never escapes.
        try
        {
            System.DateTime date = System.DateTime.Parse(text);
            cell.tro(date);
        }
        catch
        {
            cell.trp(text);
        }
    }
    public int ImportDataGrid(System.Web.UI.WebControls.DataGrid grid, int firstRow, int firstColumn, int maxRows, int maxColumns, bool shiftRows)
    {
        // Passes false for the final option flag.
        return this.ImportDataGrid(grid, firstRow, firstColumn, maxRows, maxColumns, shiftRows, false);
    }
    public int ImportDataGrid(System.Web.UI.WebControls.DataGrid grid, int firstRow, int firstColumn, int maxRows, int maxColumns, bool shiftRows, bool option)
    {
        Settings().stw().aepa();
        RangeHelper.babm(firstRow, firstColumn);
        if (firstRow + maxRows > 1048576)
        {
            maxRows = 1048575 - firstRow + 1;
        }

        // Columns are capped like rows: firstColumn 16380 with 10 columns gives 16383 - 16380 + 1
        // = 4.
        if (firstColumn + maxColumns > 16384)
        {
            maxColumns = 16383 - firstColumn + 1;
        }

        // maxRows never exceeds the items present, so the item loop cannot index past grid.Items.
        if (grid.Items.Count < maxRows)
        {
            maxRows = grid.Items.Count;
        }

        if (shiftRows)
        {
            // Same shift as in ExportDataGridRows, sized by the clamped maxRows.
            RemoveEntries(firstRow + 1, maxRows);
            Row2 row = afqt().viw(firstRow, true, false);
            if (row != null)
            {
                for (int index = 0; index < row.ajbj(); index++)
                {
                    Cell2 moved = row.ajbq(index);
                    int target = moved.trx() + maxRows;
                    afqo(target, moved.trz(), false).trw(moved.ttv());
                }
            }
        }

        for (int itemIndex = 0; itemIndex < maxRows; itemIndex++)
        {
            System.Web.UI.WebControls.DataGridItem item = grid.Items[itemIndex];
            for (int cellIndex = 0; cellIndex < item.Cells.Count; cellIndex++)
            {
                System.Web.UI.WebControls.TableCell tableCell = item.Cells[cellIndex];
                string text = tableCell.Text;
                // A style is built for every grid cell, even those skipped below as empty.
                CellComment style = CreateCellStyle(tableCell);
                if (text == null || text == "")
                {
                    continue;
                }

                Cell2 cell = afqo(firstRow + itemIndex, firstColumn + cellIndex, false);
                // This string clears the value but still applies the cell's style.
                if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
                {
                    cell.trp((string)null);
                    cell.tro(style);
                    continue;
                }

                // The style is set before the value, so every branch below shares it.
                cell.tro(style);
                // Text that RangeHelper.babt accepts is parsed with double.Parse in the current
                // culture; if parsing still fails it is kept as text.
                if (RangeHelper.babt(text))
                {
                    try
                    {
                        double number = double.Parse(text);
                        cell.trl(number);
                    }
                    catch
                    {
                        cell.trp(text);
                    }
                }
                else if (text[0] < '0' || text[0] > '9')
                {
                    if (text.Length <= 3)
                    {
                        cell.trp(text);
                        continue;
                    }

                    string prefix = text.Substring(0, 3).ToUpper();
                    // The lookup table is built on first need and kept on AttributeTables, so
                    // later calls and every table instance reuse it.
                    if (AttributeTables.bbek == null)
                    {
                        Dictionary<string, int> prefixes = new Dictionary<string, int>(12);
                        prefixes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 0);
                        prefixes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 1);
                        prefixes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 2);
                        prefixes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 3);
                        prefixes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 4);
                        prefixes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 5);
                        prefixes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 6);
                        prefixes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 7);
                        prefixes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 8);
                        prefixes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 9);
                        prefixes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 10);
                        prefixes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 11);
                        AttributeTables.bbek = prefixes;
                    }

                    int prefixIndex;
                    if (AttributeTables.bbek.TryGetValue(prefix, out prefixIndex))
                    {
                        SetDateOrText(text, cell);
                    }
                    else
                    {
                        cell.trp(text);
                    }
                }
                else
                {
                    // Text starting with a digit that babt rejected is tried as a date, falling
                    // back to text.
                    SetDateOrText(text, cell);
                }
            }
        }

        // Returns the number of grid items written after all caps.
        return maxRows;
    }
    private CellComment CreateCellStyle(System.Web.UI.WebControls.TableCell tableCell)
    {
        // Builds a fresh style per call from the web cell's font, colors, border and alignment;
        // several web defaults are skipped so the style's own defaults remain.
        CellComment style = new CellComment(Settings());
        style.anyr().wwg(tableCell.Font.Name);
        style.anyr().wwn(tableCell.Font.Bold);
        style.anyr().wwl(tableCell.Font.Italic);
        style.anyr().wwm(tableCell.Font.Strikeout);
        // Underline is only ever turned on, never explicitly off.
        if (tableCell.Font.Underline)
        {
            style.anyr().wwg(FlagKind2.Single);
        }

        // An empty font size keeps the style's default; otherwise ToPoints converts it with 10 as
        // the fallback for unit types it does not handle.
        if (!tableCell.Font.Size.Unit.IsEmpty)
        {
            CellContent font = style.anyr();
            font.wwm(ToPoints(tableCell.Font.Size.Unit, 10d));
        }

        // ForeColor is copied even when empty, unlike BackColor, which sets a solid fill only when
        // a color is given.
        style.anyr().wwg(tableCell.ForeColor);
        if (!tableCell.BackColor.IsEmpty)
        {
            style.anxr(FillStyle.Solid);
            style.anxr(tableCell.BackColor);
        }

        // Border styles other than the four listed, such as NotSet or None, add no border.
        switch (tableCell.BorderStyle)
        {
            case System.Web.UI.WebControls.BorderStyle.Dotted:
                style.anxw().aafu(BorderSide3.Dotted, tableCell.BorderColor);
                break;
            case System.Web.UI.WebControls.BorderStyle.Dashed:
                style.anxw().aafu(BorderSide3.Dashed, tableCell.BorderColor);
                break;
            case System.Web.UI.WebControls.BorderStyle.Solid:
                // Solid borders pick a weight from the width in points: at resolution 96 a 1px
                // border gives 0.75 (Thin) and a 3px border gives 2.25 (Thick); below 0.5 is Hair.
                // A width in an unhandled unit counts as 1 point.
                double width = ToPoints(tableCell.BorderWidth, 1d);
                BorderSide3 line = BorderSide3.Thin;
                if (width < 0.5)
                {
                    line = BorderSide3.Hair;
                }
                else if (width > 2d)
                {
                    line = BorderSide3.Thick;
                }

                style.anxw().aafu(line, tableCell.BorderColor);
                break;
            case System.Web.UI.WebControls.BorderStyle.Double:
                style.anxw().aafu(BorderSide3.Double, tableCell.BorderColor);
                break;
        }

        switch (tableCell.HorizontalAlign)
        {
            case System.Web.UI.WebControls.HorizontalAlign.Left:
                style.anxo(CellAlignment.Left);
                break;
            case System.Web.UI.WebControls.HorizontalAlign.Center:
                style.anxo(CellAlignment.Center);
                break;
            case System.Web.UI.WebControls.HorizontalAlign.Right:
                style.anxo(CellAlignment.Right);
                break;
            case System.Web.UI.WebControls.HorizontalAlign.Justify:
                style.anxo(CellAlignment.Justify);
                break;
        }

        switch (tableCell.VerticalAlign)
        {
            case System.Web.UI.WebControls.VerticalAlign.Top:
                style.anxr(CellAlignment.Top);
                break;
            case System.Web.UI.WebControls.VerticalAlign.Middle:
                // The web Middle value maps to the same Center alignment used horizontally.
                style.anxr(CellAlignment.Center);
                break;
            case System.Web.UI.WebControls.VerticalAlign.Bottom:
                style.anxr(CellAlignment.Bottom);
                break;
        }

        // Wrap is only set when true, so false leaves the style's default.
        if (tableCell.Wrap)
        {
            style.anyi(tableCell.Wrap);
        }

        return style;
    }
    private double ToPoints(System.Web.UI.WebControls.Unit unit, double defaultValue)
    {
        // Converts to points at 72 per inch: pixels use the resolution from Settings().svy(), so
        // 96px at 96 gives 72, and 10mm gives 10 * 72 / 25.4, about 28.35.
        switch (unit.Type)
        {
            case System.Web.UI.WebControls.UnitType.Pixel:
                return unit.Value * 72d / Settings().svy();
            case System.Web.UI.WebControls.UnitType.Point:
                return unit.Value;
            case System.Web.UI.WebControls.UnitType.Pica:
            // Pica and Percentage share a factor of 12 points per unit.
            case System.Web.UI.WebControls.UnitType.Percentage:
                return unit.Value * 12d;
            case System.Web.UI.WebControls.UnitType.Inch:
                return unit.Value * 72d;
            case System.Web.UI.WebControls.UnitType.Mm:
                return unit.Value * 72d / 25.4;
            case System.Web.UI.WebControls.UnitType.Cm:
                return unit.Value * 72d / 2.54;
            // Other unit types, such as Em or Ex, return the caller's default.
            default:
                return defaultValue;
        }
    }
    public Cell2 FindNext(string text, Cell2 after)
    {
        // Without a starting cell the search begins at the first cell of block 0, since startIndex
        // -1 becomes index 0 below.
        int startBlock = 0;
        int startIndex = -1;
        if (after != null)
        {
            // Locates after's position in nodes from its trx() and trz() values; the search
            // resumes just past it.
            nodes.viw(after.trx(), after.trz(), out startBlock, out startIndex);
        }

        for (int blockIndex = startBlock; blockIndex < nodes.Count; blockIndex++)
        {
            Row2 block = nodes.vix(blockIndex);
            // Only the starting block skips ahead: with after at block 2, index 4, block 2 is
            // checked from index 5, then every later block from 0.
            int first = blockIndex == startBlock ? startIndex + 1 : 0;
            for (int index = first; index < block.ajbj(); index++)
            {
                Cell2 cell = block.ajbq(index);
                // A cell matches only when tsb() is true and ttb() equals text by ordinal,
                // case-sensitive comparison; the first match in scan order wins.
                if (cell.tsb() && cell.ttb() == text)
                {
                    return cell;
                }
            }
        }

        // Returns null when nothing matches after the start; the search never wraps back to
        // earlier cells.
        return null;
    }
}
