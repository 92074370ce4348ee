internal partial class RecordTable3 {
    /// <summary>
    /// Twelve decoded strings compared by FillDataGridCore against the upper-cased first three
    /// characters of a cell's text. A match sends the text through WriteCellValue, which tries date
    /// parsing, instead of storing it as plain text.
    /// </summary>
    private static readonly string[] DatePrefixes = new string[] {
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 6),
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 6),
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 6),
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 6),
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 6),
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 6),
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 6),
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 6),
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 6),
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 6),
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 6),
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 6)
    };

    /// <summary>
    /// Copies the Text of each DataGrid item's cells into the sheet, with the grid's first item
    /// going to `row` and its first cell to `column`. Every value is stored as text, with no number
    /// or date parsing. Returns the number of items written, which can be fewer than
    /// grid.Items.Count near the last sheet row.
    /// </summary>
    public int FillDataGrid(System.Web.UI.WebControls.DataGrid grid, int row, int column, bool insertRows) {
        // The owner's state is checked before any sheet change is made.
        Book().Owner().CheckState();
        NameValidator.ValidateCell(row, column);
        int count = grid.Items.Count;
        // Clamps the item count so the last row written is at most 1048575. Example: row 1048570
        // with 10 items gives count 1048575 - 1048570 + 1 = 6, so rows 1048570 to 1048575 are
        // written.
        if (row + count > 1048576) {
            count = 1048575 - row + 1;
        }
        if (insertRows) {
            // Inserts `count` rows below the anchor row. Each existing cell of the anchor row then
            // hands its Position() to the cell `count` rows further down in the same column. If
            // the anchor row has no CellRow, that copy is skipped.
            InsertRows(row + 1, count);
            CellRow templateRow = RowList().GetRow(row, true, false);
            if (templateRow != null) {
                for (int i = 0; i < templateRow.CellCount(); i++) {
                    Cell4 source = templateRow.CellAt(i);
                    int targetRow = source.Row() + count;
                    GetCell(targetRow, source.Column(), false).SetPosition(source.Position());
                }
            }
        }
        for (int itemIndex = 0; itemIndex < count; itemIndex++) {
            System.Web.UI.WebControls.DataGridItem item = grid.Items[itemIndex];
            for (int cellIndex = 0; cellIndex < item.Cells.Count; cellIndex++) {
                string text = item.Cells[cellIndex].Text;
                // Null or empty text leaves the target cell untouched, so earlier content in that
                // position survives.
                if (text == null || text == "") {
                    continue;
                }
                // This decoded marker text clears the target cell instead of being written
                // literally.
                if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 18)) {
                    GetCell(row + itemIndex, column + cellIndex, false).SetText(null);
                } else {
                    GetCell(row + itemIndex, column + cellIndex, false).SetText(text);
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Writes the GridView's rows cell by cell starting at (row, column), moving right past merged
    /// areas and column spans as it goes. Returns the number of grid rows, or 0 for an empty grid,
    /// in which case no rows are inserted.
    /// </summary>
    public int FillGridView(System.Web.UI.WebControls.GridView grid, int row, int column, bool insertRows, bool parseValues, bool applyStyle) {
        Book().Owner().CheckState();
        if (grid.Rows.Count == 0) {
            return 0;
        }
        int count = grid.Rows.Count;
        if (insertRows) {
            // Unlike FillDataGrid, rows are inserted at `row` itself, not below it.
            InsertRows(row, count);
        }
        int currentRow = row;
        int currentColumn = column;
        CellStyle2 style = null;
        int dpi = Book().Dpi();
        if (applyStyle) {
            // One style is built for the whole grid and attached to every written cell. When
            // applyStyle is false, null is attached.
            style = GridViewStyleConverter.BuildCellStyle(this, grid, dpi);
        }
        GridViewStyleConverter.ConvertUnitToPoints(0d, grid.Height, dpi);
        GridViewStyleConverter.ConvertUnitToPoints(0d, grid.Width, dpi);
        for (int rowIndex = 0; rowIndex < count; rowIndex++) {
            System.Web.UI.WebControls.GridViewRow gridRow = grid.Rows[rowIndex];
            System.Web.UI.WebControls.TableCellCollection cells = gridRow.Cells;
            currentColumn = column;
            // A grid row that is not visible marks the matching sheet row hidden, but its cells
            // are still written.
            if (!gridRow.Visible) {
                RowList().GetRow(currentRow, false, true).SetHidden(true);
            }
            for (int cellIndex = 0; cellIndex < cells.Count; cellIndex++) {
                System.Web.UI.WebControls.TableCell tableCell = cells[cellIndex];
                // If the current position lies inside an area held by Sheet(), the column jumps
                // just past that area. Left and Right bound the rows; Top and Bottom bound the
                // columns. Example: an area covering rows 2 to 3 and columns 4 to 5, with the
                // position at (3, 4), moves currentColumn to 6. Only the first matching area is
                // applied.
                for (int rangeIndex = 0; rangeIndex < Sheet().Count; rangeIndex++) {
                    CellBounds bounds = Sheet().ItemAt(rangeIndex);
                    if (bounds.Left <= currentRow && bounds.Right >= currentRow && bounds.Top <= currentColumn && bounds.Bottom >= currentColumn) {
                        currentColumn = bounds.Bottom + 1;
                        break;
                    }
                }
                Cell4 cell = GetCell(currentRow, currentColumn, false);
                cell.SetText(tableCell.Text, parseValues);
                cell.Attach(style);
                // A spanned cell calls ApplyCellStyle with its spans. A column span also advances
                // the column by span - 1, and together with the increment below, the next cell
                // lands `span` columns later. Example: ColumnSpan 3 at column 2 puts the next cell
                // at column 5.
                if (tableCell.ColumnSpan > 1) {
                    ApplyCellStyle(currentRow, currentColumn, tableCell.RowSpan, tableCell.ColumnSpan);
                    currentColumn += tableCell.ColumnSpan - 1;
                } else if (tableCell.RowSpan > 1) {
                    ApplyCellStyle(currentRow, currentColumn, tableCell.RowSpan, tableCell.ColumnSpan);
                }
                currentColumn++;
            }
            currentRow++;
        }
        return count;
    }

    public int FillDataGridAll(System.Web.UI.WebControls.DataGrid grid, int row, int column, bool insertRows) {
        // Uses every grid item as the row count and grid.Columns.Count as the column count.
        return FillDataGridSized(grid, row, column, grid.Items.Count, grid.Columns.Count, insertRows);
    }

    private void WriteCellValue(string text, Cell4 cell) {
        try {
            // DateTime.Parse uses the current culture. Any parse failure stores the original text
            // unchanged.
            System.DateTime date = System.DateTime.Parse(text);
            cell.SetDate(date);
        } catch {
            cell.SetText(text);
        }
    }

    public int FillDataGridSized(System.Web.UI.WebControls.DataGrid grid, int row, int column, int rowCount, int columnCount, bool insertRows) {
        // Always passes false for the last parameter.
        return FillDataGridCore(grid, row, column, rowCount, columnCount, insertRows, false);
    }

    /// <summary>
    /// Writes DataGrid cells as typed values with per-cell styles built from each TableCell.
    /// Returns the number of items written after clamping.
    /// </summary>
    public int FillDataGridCore(System.Web.UI.WebControls.DataGrid grid, int row, int column, int rowCount, int columnCount, bool insertRows, bool reserved) {
        Book().Owner().CheckState();
        NameValidator.ValidateCell(row, column);
        // Limits rows to 1048576 and columns to 16384. Example: column 16380 with columnCount 10
        // gives 16383 - 16380 + 1 = 4. After that, rowCount never exceeds the number of grid
        // items.
        if (row + rowCount > 1048576) {
            rowCount = 1048575 - row + 1;
        }
        if (column + columnCount > 16384) {
            columnCount = 16383 - column + 1;
        }
        if (grid.Items.Count < rowCount) {
            rowCount = grid.Items.Count;
        }
        if (insertRows) {
            // Same anchor-row insertion and Position copy as in FillDataGrid, using the clamped
            // rowCount.
            InsertRows(row + 1, rowCount);
            CellRow templateRow = RowList().GetRow(row, true, false);
            if (templateRow != null) {
                for (int i = 0; i < templateRow.CellCount(); i++) {
                    Cell4 source = templateRow.CellAt(i);
                    int targetRow = source.Row() + rowCount;
                    GetCell(targetRow, source.Column(), false).SetPosition(source.Position());
                }
            }
        }
        for (int itemIndex = 0; itemIndex < rowCount; itemIndex++) {
            System.Web.UI.WebControls.DataGridItem item = grid.Items[itemIndex];
            Cell4 cell = null;
            for (int cellIndex = 0; cellIndex < item.Cells.Count; cellIndex++) {
                System.Web.UI.WebControls.TableCell tableCell = item.Cells[cellIndex];
                string text = tableCell.Text;
                // The style is built before the empty check, but empty cells are skipped without
                // attaching it.
                CellStyle2 style = CreateCellStyle(tableCell);
                if (text == null || text == "") {
                    continue;
                }
                cell = GetCell(row + itemIndex, column + cellIndex, false);
                // The marker text clears the cell but still applies the cell's style.
                if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 6)) {
                    cell.SetText(null);
                    cell.Attach(style);
                    continue;
                }
                cell.Attach(style);
                // Text that NameValidator accepts as a number is parsed with the current culture.
                // If double.Parse throws, the text is kept as a string.
                if (NameValidator.IsNumber(text)) {
                    try {
                        double number = double.Parse(text);
                        cell.SetNumber(number);
                    } catch {
                        cell.SetText(text);
                    }
                    continue;
                }
                // Text starting with a digit that was not taken as a number gets a date attempt,
                // falling back to text.
                if (text[0] >= '0' && text[0] <= '9') {
                    WriteCellValue(text, cell);
                    continue;
                }
                // Texts of three characters or fewer cannot match a prefix test, so they are
                // stored as text.
                if (text.Length <= 3) {
                    cell.SetText(text);
                    continue;
                }
                // ToUpper uses the current culture. The comparison against DatePrefixes is an
                // exact string match.
                string prefix = text.Substring(0, 3).ToUpper();
                if (System.Array.IndexOf(DatePrefixes, prefix) >= 0) {
                    WriteCellValue(text, cell);
                } else {
                    cell.SetText(text);
                }
            }
        }
        return rowCount;
    }

    /// <summary>
    /// Translates a TableCell's font, colours, border, alignment and wrap setting into a new
    /// CellStyle2 for the book.
    /// </summary>
    private CellStyle2 CreateCellStyle(System.Web.UI.WebControls.TableCell tableCell) {
        CellStyle2 style = new CellStyle2(Book());
        style.Font().SetName(tableCell.Font.Name);
        style.Font().SetBold(tableCell.Font.Bold);
        style.Font().SetItalic(tableCell.Font.Italic);
        style.Font().SetStrikeout(tableCell.Font.Strikeout);
        if (tableCell.Font.Underline) {
            style.Font().SetUnderline(ColorKind.Single);
        }
        System.Web.UI.WebControls.FontUnit fontSize = tableCell.Font.Size;
        System.Web.UI.WebControls.Unit sizeUnit = fontSize.Unit;
        // Font size is set only for a non-empty unit. Unit types that ConvertUnitToPoints does not
        // handle give 10 points.
        if (!sizeUnit.IsEmpty) {
            FontInfo4 font = style.Font();
            System.Web.UI.WebControls.FontUnit size = tableCell.Font.Size;
            font.SetSize(ConvertUnitToPoints(size.Unit, 10d));
        }
        // The fore colour is set even when it is empty. The back colour only applies, as a solid
        // fill, when it is not empty.
        style.Font().SetColor(tableCell.ForeColor);
        System.Drawing.Color backColor = tableCell.BackColor;
        if (!backColor.IsEmpty) {
            style.SetFillPattern(ValueKind2.Solid);
            style.SetBackColor(tableCell.BackColor);
        }
        switch (tableCell.BorderStyle) {
        case System.Web.UI.WebControls.BorderStyle.Dotted:
            style.Borders().SetBorder(PatternKind.Dotted, tableCell.BorderColor);
            break;
        case System.Web.UI.WebControls.BorderStyle.Dashed:
            style.Borders().SetBorder(PatternKind.Dashed, tableCell.BorderColor);
            break;
        case System.Web.UI.WebControls.BorderStyle.Solid:
            // Solid borders pick their line kind from the width in points: below 0.5 is Hair,
            // above 2 is Thick, otherwise Thin. Example: 1px at 96 DPI is 0.75pt, giving Thin,
            // while 3px is 2.25pt, giving Thick. An unhandled width unit counts as 1 point, giving
            // Thin. Border styles not listed leave the borders unset.
            double borderWidth = ConvertUnitToPoints(tableCell.BorderWidth, 1d);
            PatternKind lineKind = PatternKind.Thin;
            if (borderWidth < 0.5) {
                lineKind = PatternKind.Hair;
            } else if (borderWidth > 2d) {
                lineKind = PatternKind.Thick;
            }
            style.Borders().SetBorder(lineKind, tableCell.BorderColor);
            break;
        case System.Web.UI.WebControls.BorderStyle.Double:
            style.Borders().SetBorder(PatternKind.Double, tableCell.BorderColor);
            break;
        }
        // NotSet and other unlisted alignments leave the style's alignment as it was.
        switch (tableCell.HorizontalAlign) {
        case System.Web.UI.WebControls.HorizontalAlign.Left:
            style.SetHorizontalAlignment(LineStyle3.Left);
            break;
        case System.Web.UI.WebControls.HorizontalAlign.Center:
            style.SetHorizontalAlignment(LineStyle3.Center);
            break;
        case System.Web.UI.WebControls.HorizontalAlign.Right:
            style.SetHorizontalAlignment(LineStyle3.Right);
            break;
        case System.Web.UI.WebControls.HorizontalAlign.Justify:
            style.SetHorizontalAlignment(LineStyle3.Justify);
            break;
        }
        switch (tableCell.VerticalAlign) {
        case System.Web.UI.WebControls.VerticalAlign.Top:
            style.SetVerticalAlignment(LineStyle3.Top);
            break;
        case System.Web.UI.WebControls.VerticalAlign.Middle:
            style.SetVerticalAlignment(LineStyle3.Center);
            break;
        case System.Web.UI.WebControls.VerticalAlign.Bottom:
            style.SetVerticalAlignment(LineStyle3.Bottom);
            break;
        }
        // Wrap is only ever switched on, never explicitly off.
        if (tableCell.Wrap) {
            style.SetWrapText(tableCell.Wrap);
        }
        return style;
    }

    /// <summary>
    /// Converts a web Unit to points. Unhandled types such as Em or Ex return `fallback`.
    /// </summary>
    private double ConvertUnitToPoints(System.Web.UI.WebControls.Unit unit, double fallback) {
        switch (unit.Type) {
        case System.Web.UI.WebControls.UnitType.Pixel:
            // Pixels are scaled by the book's DPI. Example: 96px at 96 DPI gives 72pt.
            return unit.Value * 72d / Book().Dpi();
        case System.Web.UI.WebControls.UnitType.Point:
            return unit.Value;
        case System.Web.UI.WebControls.UnitType.Pica:
        // Pica and Percentage share the same factor of 12 points per unit.
        case System.Web.UI.WebControls.UnitType.Percentage:
            return unit.Value * 12d;
        case System.Web.UI.WebControls.UnitType.Inch:
            return unit.Value * 72d;
        case System.Web.UI.WebControls.UnitType.Mm:
            // 25.4mm and 2.54cm both come out as 72pt, one inch.
            return unit.Value * 72d / 25.4;
        case System.Web.UI.WebControls.UnitType.Cm:
            return unit.Value * 72d / 2.54;
        default:
            return fallback;
        }
    }

    /// <summary>
    /// Returns the first cell after `after`, in agpr's row and cell order, that has a value and
    /// whose DisplayText2 equals `text` exactly (case-sensitive). Returns null if no such cell
    /// exists.
    /// </summary>
    public Cell4 FindCellByKey(string text, Cell4 after) {
        int startRow = 0;
        int startCell = -1;
        if (after != null) {
            // With no `after`, startCell stays -1 so the scan begins at cell 0 of row 0. Otherwise
            // it resumes one cell past the index Locate reports. Later rows always start at cell
            // 0.
            agpr.Locate(after.Row(), after.Column(), out startRow, out startCell);
        }
        for (int rowIndex = startRow; rowIndex < agpr.Count; rowIndex++) {
            CellRow cellRow = agpr.RowAt(rowIndex);
            int cellIndex = rowIndex == startRow ? startCell + 1 : 0;
            for (; cellIndex < cellRow.CellCount(); cellIndex++) {
                Cell4 cell = cellRow.CellAt(cellIndex);
                if (cell.HasCellValue() && cell.DisplayText2() == text) {
                    return cell;
                }
            }
        }
        return null;
    }
}
