/*
 * Copies records from a RecordInput into a worksheet's row list, starting at a given row and
 * column. WriteSheetRange first has ReadValueChunks settle the column count and the source column
 * indices in the ReadOptions. It then reads records one at a time, builds rows in a separate
 * RecordList3 and splices them into the sheet at the end. In insert mode the sheet row at the
 * start serves as a template and existing rows are shifted down; otherwise existing rows are
 * reused in place. WriteCellValue stores each value and picks a number format, sharing a per-call
 * cache of style lookups.
 */
using System;
using System.Collections;

internal class RecordTableBuilder {
    /// <summary>
    /// Makes pbag's column count and column index array agree, returning false when there is
    /// nothing to write. rw is the first target column, since WriteSheetRange passes its column
    /// here. The count comes from the index array's length if one is set, otherwise from the
    /// option, or from the number of source names when the option is negative. It is clipped at
    /// column 16383: starting at 16380 with 10 columns gives 16383 - 16380 + 1 = 4.
    /// </summary>
    public static bool ReadValueChunks(RecordInput stxt, int rw, ReadOptions pbag) {
        string[] names = stxt.GetColumnNames();
        // A null name list is an error, while an empty one only means there is no data.
        if (names == null) {
            throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 13));
        }
        if (names.Length == 0) {
            return false;
        }
        int count = pbag.GetColumnCount();
        if (pbag.GetColumnIndices() == null) {
            if (count < 0) {
                count = names.Length;
            }
        } else {
            count = pbag.GetColumnIndices().Length;
        }
        if (count == 0) {
            return false;
        }
        if (rw + count > 16383) {
            count = 16383 - rw + 1;
        }
        pbag.SetColumnCount(count);
        // Without explicit indices, the target columns map one-to-one onto the first count source
        // columns.
        if (pbag.GetColumnIndices() == null) {
            pbag.SetColumnIndices(new int[count]);
            for (int c = 0; c < count; c++) {
                pbag.GetColumnIndices()[c] = c;
            }
            return true;
        }
        // Keeps only the leading indices when clipping has lowered the count below the array
        // length.
        if (count < pbag.GetColumnIndices().Length) {
            int[] trimmed = new int[count];
            for (int c = 0; c < count; c++) {
                trimmed[c] = pbag.GetColumnIndices()[c];
            }
            pbag.SetColumnIndices(trimmed);
        }
        return true;
    }
    /// <summary>
    /// Writes records from stxt starting at row rw and column ints, and returns the number of sheet
    /// rows written, header row included. A null propBag is replaced with default options.
    /// </summary>
    internal static int WriteSheetRange(RecordInput stxt, RecordTable3 wshTbl, int rw, int ints, ReadOptions propBag) {
        wshTbl.GetRowList().ResetCursor();
        wshTbl.Book().GetCalcEngine().ClearCache();
        NameValidator.ValidateCellIndex(rw, ints);
        if (propBag == null) {
            propBag = new ReadOptions();
        }
        if (!ReadValueChunks(stxt, ints, propBag)) {
            return 0;
        }
        int[] columns = propBag.GetColumnIndices();
        int rowCount = propBag.GetRowCount();
        // A negative row count means the count is taken from the source.
        if (rowCount < 0) {
            rowCount = stxt.GetRecordCount();
        }
        bool insert = propBag.GetInsertRows();
        RecordList3 newRows;
        if (rowCount <= -1) {
            rowCount = 1048575 - rw + 1;
            newRows = new RecordList3(wshTbl, wshTbl.Parent, 64);
        } else {
            // The header row counts toward the total, so a count of 3 with names exported writes
            // the header plus 3 records.
            if (propBag.GetExportColumnNames()) {
                rowCount++;
            }
            // Clipped so the last row is 1048575: starting at 1048570 with 10 rows gives 1048575 -
            // 1048570 + 1 = 6.
            if (rw + rowCount > 1048575) {
                rowCount = 1048575 - rw + 1;
            }
            newRows = new RecordList3(wshTbl, wshTbl.Parent, rowCount);
        }
        int written = 0;
        Hashtable formatCache = new Hashtable();
        int columnCount = propBag.GetColumnCount();
        CellRow row;
        Cell4 cell;
        object value;
        bool blank;
        object defaultValue;
        if (insert) {
            row = wshTbl.GetRowList().FindOrInsertRun(rw, true, false);
            int[][] leftCells = null;
            int[][] rightCells = null;
            int extra = 0;
            Hashtable styleByColumn = new Hashtable();
            // Inclusive last target column, so start column 2 with 3 columns gives 4.
            int lastColumn = ints + columnCount - 1;
            if (row != null) {
                ArrayList left = new ArrayList();
                ArrayList right = new ArrayList();
                // Splits the template row's cells into three groups. Cells left and right of the
                // target range keep their column and style ordinal and are recreated on every new
                // row. Cells inside the range only lend their style ordinal to the new cell in the
                // same column.
                for (int k = 0; k < row.GetCellCount(); k++) {
                    Cell4 existing = row.GetCellAt(k);
                    if (existing.GetColumn() < ints) {
                        left.Add(new int[] { existing.GetColumn(), existing.Ordinal });
                    } else if (existing.GetColumn() <= lastColumn) {
                        styleByColumn[existing.GetColumn()] = existing.Ordinal;
                    } else {
                        right.Add(new int[] { existing.GetColumn(), existing.Ordinal });
                    }
                }
                if (left.Count > 0) {
                    leftCells = new int[left.Count][];
                    for (int k = 0; k < left.Count; k++) {
                        leftCells[k] = (int[])left[k];
                    }
                    extra += left.Count;
                }
                if (right.Count > 0) {
                    rightCells = new int[right.Count][];
                    for (int k = 0; k < right.Count; k++) {
                        rightCells[k] = (int[])right[k];
                    }
                    extra += right.Count;
                }
            }
            // Every new row copies the template row before its own cells are set.
            CellRow templateRow = row;
            int rowIndex = rw;
            if (propBag.GetExportColumnNames()) {
                row = newRows.AddNewRun(rw, columnCount + extra);
                if (templateRow != null) {
                    row.CopyFrom(templateRow);
                }
                if (leftCells != null) {
                    for (int k = 0; k < leftCells.Length; k++) {
                        cell = row.GetCell(leftCells[k][0]);
                        cell.Ordinal = leftCells[k][1];
                    }
                }
                string[] names = stxt.GetColumnNames();
                for (int k = 0; k < columns.Length; k++) {
                    cell = row.GetOrAddCell(ints + k, false, false);
                    object style = styleByColumn[ints + k];
                    if (style != null) {
                        cell.Ordinal = (int)style;
                    }
                    cell.SetText(names[columns[k]]);
                }
                if (rightCells != null) {
                    for (int k = 0; k < rightCells.Length; k++) {
                        cell = row.GetCell(rightCells[k][0]);
                        cell.Ordinal = rightCells[k][1];
                    }
                }
                written++;
                rowIndex++;
            }
            // Stops after rowCount rows in total, header included, or at the row limit when
            // rowCount is -1.
            while (stxt.Read()) {
                if (rowCount == -1) {
                    if (rowIndex > 1048575) {
                        break;
                    }
                } else if (written >= rowCount) {
                    break;
                }
                written++;
                row = newRows.AddNewRun(rowIndex, columnCount + extra);
                if (templateRow != null) {
                    row.CopyFrom(templateRow);
                }
                if (leftCells != null) {
                    for (int k = 0; k < leftCells.Length; k++) {
                        cell = row.GetCell(leftCells[k][0]);
                        cell.Ordinal = leftCells[k][1];
                    }
                }
                for (int k = 0; k < columnCount; k++) {
                    value = stxt.GetValue(columns[k]);
                    blank = IsBlankValue(value);
                    object style = styleByColumn[ints + k];
                    defaultValue = propBag.GetDefaultValue(k);
                    // A blank value with no style to keep and no default leaves the cell absent.
                    if (blank && style == null && defaultValue == null) {
                        continue;
                    }
                    cell = row.GetCell(ints + k);
                    if (style != null) {
                        cell.Ordinal = (int)style;
                    }
                    WriteCellValue(cell, value, blank, defaultValue, propBag, k, formatCache);
                }
                if (rightCells != null) {
                    for (int k = 0; k < rightCells.Length; k++) {
                        cell = row.GetCell(rightCells[k][0]);
                        cell.Ordinal = rightCells[k][1];
                    }
                }
                rowIndex++;
            }
            // Rows are shifted down first to open room, then newRows are spliced into the gap; the
            // shift adjusts neither references nor formats.
            if (newRows.Count > 0) {
                CellFormatOptions options = new CellFormatOptions();
                options.UpdateReferences = false;
                options.CopyFormats = false;
                wshTbl.InsertRows(rw, newRows.Count, options);
                wshTbl.GetRowList().SpliceRuns(-1, -1, 0, newRows);
            }
            return written;
        }
        int mergedCells = 0;
        // Overwrite mode writes the header straight into the sheet row, creating it if needed, and
        // data then starts one row lower.
        if (propBag.GetExportColumnNames()) {
            string[] names = stxt.GetColumnNames();
            row = wshTbl.GetRowList().FindOrInsertRun(rw, false, false);
            for (int k = 0; k < columns.Length; k++) {
                cell = row.GetOrAddCell(ints + k, false, true);
                cell.SetText(names[columns[k]]);
            }
            rw++;
            written = 1;
        }
        int currentRow = rw;
        int runIndex;
        // runIndex tracks the position in the existing row list, and the runs from firstRun up to
        // the last matched one are replaced by the final splice.
        wshTbl.GetRowList().TryFindRun(currentRow, out runIndex);
        int firstRun = runIndex;
        while (stxt.Read()) {
            if (rowCount == -1) {
                if (currentRow > 1048575) {
                    break;
                }
            } else if (written >= rowCount) {
                break;
            }
            written++;
            bool isNew = false;
            // A fresh row is built past the end of the existing runs, or where the next existing
            // run belongs to a different row. A matching row is moved into newRows, and its cell
            // count is added to mergedCells.
            if (runIndex == -1 || runIndex >= wshTbl.GetRowList().Count) {
                row = newRows.AddNewRun(currentRow, columnCount);
                isNew = true;
            } else {
                row = wshTbl.GetRowList().GetRunAt(runIndex);
                if (row.RowIndex != currentRow) {
                    row = newRows.AddNewRun(currentRow, columnCount);
                    isNew = true;
                } else {
                    mergedCells += row.GetCellCount();
                    runIndex++;
                    row = newRows.AppendRun(row);
                }
            }
            if (isNew) {
                for (int k = 0; k < columnCount; k++) {
                    value = stxt.GetValue(columns[k]);
                    blank = IsBlankValue(value);
                    defaultValue = propBag.GetDefaultValue(k);
                    if (blank && defaultValue == null) {
                        continue;
                    }
                    cell = row.GetCell(ints + k);
                    WriteCellValue(cell, value, blank, defaultValue, propBag, k, formatCache);
                }
            } else {
                for (int k = 0; k < columnCount; k++) {
                    value = stxt.GetValue(columns[k]);
                    blank = IsBlankValue(value);
                    defaultValue = propBag.GetDefaultValue(k);
                    // On existing rows every target cell is visited; the second argument is true
                    // only for a blank value with no default.
                    cell = row.GetOrAddCell(ints + k, blank && defaultValue == null, false);
                    WriteCellValue(cell, value, blank, defaultValue, propBag, k, formatCache);
                }
            }
            currentRow++;
        }
        if (newRows.Count > 0) {
            // Replaces the runs from firstRun to runIndex - 1 with newRows, passing mergedCells,
            // the number of cells held by the reused rows.
            wshTbl.GetRowList().SpliceRuns(firstRun, runIndex - 1, mergedCells, newRows);
        }
        return written;
    }
    /// <summary>
    /// Returns true only for null, DBNull or a type code of Empty; every other value counts as
    /// present.
    /// </summary>
    internal static bool IsBlankValue(object name) {
        if (name == null) {
            return true;
        }
        System.TypeCode name2 = System.Type.GetTypeCode(name.GetType());
        switch (name2) {
        case System.TypeCode.DBNull:
        case System.TypeCode.Empty:
            return true;
        case System.TypeCode.Object:
            return false;
        default:
            return false;
        }
    }
    /// <summary>
    /// Stores a value in cell and may attach a number format. b marks a blank value, and then
    /// boolValue, the column default, is stored instead. Format precedence is the column's entry in
    /// GetNumberFormats, then the date format for date values, then format index 14 when the cell's
    /// style shows no format.
    /// </summary>
    internal static void WriteCellValue(Cell4 cell, object cellValue, bool b, object boolValue, ReadOptions pbag, int i, System.Collections.Hashtable renderIndex) {
        if (cell == null) {
            return;
        }
        if (b) {
            cell.SetValue(boolValue);
        } else if (!pbag.GetConvertStrings()) {
            cell.SetValue(cellValue);
        } else if (cellValue is string) {
            cell.SetText((string)cellValue, true);
        } else {
            cell.SetValue(cellValue);
        }
        if (pbag.GetNumberFormats() != null && i < pbag.GetNumberFormats().Length && pbag.GetNumberFormats()[i] != null && pbag.GetNumberFormats()[i] != "") {
            CellStyle2 t = cell.NewEmptyNode();
            t.SetNumberFormat(pbag.GetNumberFormats()[i]);
            cell.Attach(t);
            return;
        }
        if (!SpreadsheetValueHelpers.IsDateTime(cellValue)) {
            return;
        }
        if (pbag.GetDateFormat() != null && pbag.GetDateFormat() != "") {
            CellStyle2 t = cell.NewEmptyNode();
            t.SetNumberFormat(pbag.GetDateFormat());
            cell.Attach(t);
            return;
        }
        // renderIndex caches, per style position, whether that style already has a number format,
        // so each position is resolved once per WriteSheetRange call.
        int key = cell.ComputePosition();
        bool value = false;
        if (renderIndex[key] == null) {
            CellStyle2 cTXO = null;
            Workbook2 xls = cell.OwnerSheet().Book();
            // Positions outside this range fall back to style 15.
            if (key >= 0 && key <= xls.GetStyles().Count) {
                cTXO = xls.GetStyles().GetStyle(key);
            } else {
                cTXO = xls.GetStyles().GetStyle(15);
            }
            // A style counts as formatted when it has a nonzero format index or a non-empty format
            // string.
            if (cTXO.GetNumberFormatIndex() != 0) {
                value = true;
            } else if (cTXO.GetNumberFormat() == null) {
                value = false;
            } else {
                value = cTXO.GetNumberFormat() != "";
            }
            renderIndex[key] = value;
        } else {
            value = (bool)renderIndex[key];
        }
        if (!value) {
            CellStyle2 cs = cell.NewEmptyNode();
            cs.SetNumberFormatIndex(14);
            cell.Attach(cs);
        }
    }
    public RecordTableBuilder() {
    }
}
