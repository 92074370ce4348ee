/*
 * Copies rows from a SourceReader into a worksheet from a given row and column, optionally
 * starting with a header row of the reader's names. TryFillIndexRows first settles how many
 * columns are written and which source index feeds each target column, and stores both back into
 * the RowBuffer that WriteRowRange then reads. WriteRowRange either inserts new rows, repeating
 * the existing row's per-cell CompareResult on each of them, or overwrites rows in place. Either
 * way it collects the rows in a CellBlock2 that is handed to the sheet in one call at the end.
 * WriteCellValue sets each value and picks its number format.
 */
using System;
using System.Collections;

internal class CellGridWriter {
    /// <summary>
    /// 准备要写入的列映射，返回是否有可写入的列
    /// </summary>
    /// <param name="reader">数据源</param>
    /// <param name="startColumn">起始列序号</param>
    /// <param name="buffer">行缓冲设置</param>
    /// <returns></returns>
    public static bool TryFillIndexRows(SourceReader reader, //
        int startColumn, //
        RowBuffer buffer //
        ) {
        // The reader's names decide whether anything can be written: null throws a
        // SpreadsheetException, and an empty array returns false with the buffer untouched.
        string[] names = reader.__n5feceb66ffc86f38d952786c();
        if (names == null)
            throw new SpreadsheetException(ErrorCode.JavaLangArraynegativearraysize, //$NON-NLS-1$
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        if (names.Length == 0) return false;

        // A column map from bapz() overrides the bapy() count. Without a map, a negative count
        // means one column per name, and a zero count from either source means nothing to write.
        int count = buffer.bapy();
        if (buffer.bapz() == null) {
            if (count < 0)
                count = names.Length;
        } else {
            count = buffer.bapz().Length;
        }
        if (count == 0) return false;

        // Clamps the count so the last target column is at most 16383; for example startColumn
        // 16380 with 10 columns gives 16383 - 16380 + 1 = 4.
        if (startColumn + count > 16383) {
            count = 16383 - startColumn + 1;
        }
        buffer.bapx(count);

        // Without a map an identity map is built, so a count of 3 sends target columns 0, 1 and 2
        // to source indexes 0, 1 and 2.
        if (buffer.bapz() == null) {
            buffer.bapx(new int[count]);
            for (int i = 0; i < count; i++)
                buffer.bapz()[i] = i;
            return true;
        }

        // A map is only shortened when the clamp above cut the count below its length; the first
        // count entries are kept in order.
        if (count >= buffer.bapz().Length) return true;

        int[] trimmed = new int[count];
        int index = 0;
        while (index < count) {
            trimmed[index] = buffer.bapz()[index];
            index++;
        }
        buffer.bapx(trimmed);
        return true;
    }

    internal static int WriteRowRange(SourceReader reader, //
                            Worksheet2 sheet, //
                            int row, //
                            int column, //
                            RowBuffer buffer //
                            ) {
        sheet.agoy().wbu();
        sheet.agqe().tby().afnd();

        TextHelper2.bbil(row, column);

        // A null buffer is replaced by a new RowBuffer, so callers may pass none; TryFillIndexRows
        // then fills in its column map and count.
        if (buffer == null)
            buffer = new RowBuffer();

        if (!TryFillIndexRows(reader, column, buffer))
            return 0;

        int[] columnMap = buffer.bapz();
        // rowLimit comes from bapx() and falls back to the reader's value when negative. A value
        // still at or below -1 means no limit, so it becomes the number of rows left up to
        // 1048575, and the block starts with capacity 64.
        int rowLimit = buffer.bapx();
        if (rowLimit < 0)
            rowLimit = reader.__n6b86b273ff34fce19d6b804e();
        bool insertRows = buffer.bapu();

        CellBlock2 block;
        if (rowLimit <= -1) {
            rowLimit = 1048575 - row + 1;
            block = new CellBlock2(sheet, sheet.agoa, 64);
        } else {
            // The header row counts toward written, so the limit grows by one; for example row
            // 1048570 with 10 rows and a header gives 11, which is clamped to 1048575 - 1048570 +
            // 1 = 6.
            if (buffer.bapw())
                rowLimit++;
            if (row + rowLimit > 1048575)
                rowLimit = 1048575 - row + 1;
            block = new CellBlock2(sheet, sheet.agoa, rowLimit);
        }

        CellRange7 range = null;
        int written = 0;
        object defaultValue = null;
        Hashtable dateFormatCache = new Hashtable();
        object value = null;
        bool isEmpty = false;
        int columnCount = buffer.bapy();
        Cell5 cell;

        // Insert mode splits the existing row at row, which may be null, into cells left of the
        // written columns, inside them and right of them. It keeps each cell's CompareResult so
        // that every inserted row repeats it.
        if (insertRows) {
            range = sheet.agoy().wbs(row, true, false);
            int[][] leftCells = null;
            int[][] rightCells = null;
            int extraCells = 0;
            Hashtable innerValues = new Hashtable();
            // lastColumn is inclusive; column 2 with 3 columns covers columns 2 to 4.
            int lastColumn = column + columnCount - 1;

            if (range != null) {
                ArrayList leftList = new ArrayList();
                ArrayList rightList = new ArrayList();
                for (int k = 0; k < range.akbu(); k++) {
                    Cell5 existing = range.akby(k);
                    if (existing.ColumnIndex() < column) {
                        leftList.Add(new int[] { existing.ColumnIndex(), existing.CompareResult });
                    } else if (existing.ColumnIndex() <= lastColumn) {
                        // Cells inside the written span are keyed by column index so the data loop
                        // can restore their CompareResult before writing the new value.
                        innerValues[existing.ColumnIndex()] = existing.CompareResult;
                    } else {
                        rightList.Add(new int[] { existing.ColumnIndex(), existing.CompareResult });
                    }
                }
                if (leftList.Count > 0) {
                    leftCells = new int[leftList.Count][];
                    for (int j = 0; j < leftList.Count; j++)
                        leftCells[j] = (int[])leftList[j];
                    // extraCells enlarges each new range's capacity so the copied left and right
                    // cells fit next to the data columns.
                    extraCells += leftList.Count;
                }
                if (rightList.Count > 0) {
                    rightCells = new int[rightList.Count][];
                    for (int j = 0; j < rightList.Count; j++)
                        rightCells[j] = (int[])rightList[j];
                    extraCells += rightList.Count;
                }
            }

            CellRange7 templateRange = range;
            int targetRow = row;
            written = 0;

            // Left cells, then data columns, then right cells are added, which keeps each row's
            // cells in ascending column order.
            if (buffer.bapw()) {
                range = block.wbt(row, columnCount + extraCells);
                if (templateRange != null)
                    range.akby(templateRange);
                if (leftCells != null) {
                    for (int j = 0; j < leftCells.Length; j++) {
                        cell = range.akca(leftCells[j][0]);
                        cell.CompareResult = leftCells[j][1];
                    }
                }
                string[] names = reader.__n5feceb66ffc86f38d952786c();
                for (int j = 0; j < columnMap.Length; j++) {
                    cell = range.akbx(column + j, false, false);
                    object saved = innerValues[column + j];
                    if (saved != null)
                        cell.CompareResult = (int)saved;
                    cell.SetStringValue(names[columnMap[j]]);
                }
                if (rightCells != null) {
                    for (int j = 0; j < rightCells.Length; j++) {
                        cell = range.akca(rightCells[j][0]);
                        cell.CompareResult = rightCells[j][1];
                    }
                }
                written++;
                targetRow++;
            }

            // The loop ends when the reader has no more rows or written reaches rowLimit.
            while (reader.__n4e07408562bedb8b60ce05c1()) {
                if (rowLimit == -1) {
                    if (targetRow > 1048575)
                        break;
                } else if (written >= rowLimit) {
                    break;
                }

                written++;
                range = block.wbt(targetRow, columnCount + extraCells);
                if (templateRange != null)
                    range.akby(templateRange);
                if (leftCells != null) {
                    for (int j = 0; j < leftCells.Length; j++) {
                        cell = range.akca(leftCells[j][0]);
                        cell.CompareResult = leftCells[j][1];
                    }
                }
                for (int j = 0; j < columnCount; j++) {
                    value = reader.__n5feceb66ffc86f38d952786c(columnMap[j]);
                    isEmpty = IsEmptyValue(value);
                    object saved = innerValues[column + j];
                    defaultValue = buffer.bapt(j);
                    // A data cell is created only when the value is non-empty, an existing cell
                    // stood at that column, or the column has a default; otherwise the new row has
                    // no cell there.
                    if (!isEmpty || saved != null || defaultValue != null) {
                        cell = range.akca(column + j);
                        if (saved != null)
                            cell.CompareResult = (int)saved;
                        WriteCellValue(cell, value, isEmpty, defaultValue, buffer, j, dateFormatCache);
                    }
                }
                if (rightCells != null) {
                    for (int j = 0; j < rightCells.Length; j++) {
                        cell = range.akca(rightCells[j][0]);
                        cell.CompareResult = rightCells[j][1];
                    }
                }
                targetRow++;
            }

            // Nothing is inserted when no row was built. Otherwise agpl is called at row for
            // block.Count rows, and the block goes to wbs with -1, -1 and 0 instead of the index
            // range and replaced-cell count passed by the overwrite path.
            if (block.Count > 0) {
                RangeOptions options = new RangeOptions();
                options.nde = false;
                options.ndd = false;
                sheet.agpl(row, block.Count, options);
                sheet.agoy().wbs(-1, -1, 0, block);
            }
            return written;
        }

        // Overwrite mode writes the header straight into the sheet's own range for row, so the
        // data starts one row lower with written already at 1.
        int replacedCells = 0;
        if (buffer.bapw()) {
            string[] names = reader.__n5feceb66ffc86f38d952786c();
            range = sheet.agoy().wbs(row, false, false);
            for (int j = 0; j < columnMap.Length; j++) {
                cell = range.akbx(column + j, false, true);
                cell.SetStringValue(names[columnMap[j]]);
            }
            row++;
            written = 1;
        }

        int currentRow = row;
        int existingIndex;
        // The out-parameter overload returns the position of the sheet's range for currentRow;
        // firstIndex keeps it for the final hand-over.
        sheet.agoy().wbs(currentRow, out existingIndex);
        int firstIndex = existingIndex;
        bool isNewRange = false;

        while (reader.__n4e07408562bedb8b60ce05c1()) {
            if (rowLimit == -1) {
                if (currentRow > 1048575)
                    break;
            } else if (written >= rowLimit) {
                break;
            }

            written++;
            isNewRange = false;
            // The index only advances on a match, so gaps get new ranges. With existing ranges at
            // rows 5 and 7 and rows 5 to 7 written, row 5 reuses its range, row 6 gets a new one
            // because the next range is at row 7, and row 7 reuses that range.
            if (existingIndex == -1 || existingIndex >= sheet.agoy().Count) {
                range = block.wbt(currentRow, columnCount);
                isNewRange = true;
            } else {
                range = sheet.agoy().wbt(existingIndex);
                if (range.akbo != currentRow) {
                    range = block.wbt(currentRow, columnCount);
                    isNewRange = true;
                } else {
                    // A reused range adds its cell count to replacedCells and is moved into the
                    // block by block.wbs.
                    replacedCells += range.akbu();
                    existingIndex++;
                    range = block.wbs(range);
                }
            }

            // In a reused range every mapped column reaches WriteCellValue, even an empty value
            // with no default; skipStyle is true only in that case.
            if (!isNewRange) {
                for (int j = 0; j < columnCount; j++) {
                    value = reader.__n5feceb66ffc86f38d952786c(columnMap[j]);
                    isEmpty = IsEmptyValue(value);
                    defaultValue = buffer.bapt(j);
                    bool skipStyle = isEmpty && defaultValue == null;
                    cell = range.akbx(column + j, skipStyle, false);
                    WriteCellValue(cell, value, isEmpty, defaultValue, buffer, j, dateFormatCache);
                }
            } else {
                for (int j = 0; j < columnCount; j++) {
                    value = reader.__n5feceb66ffc86f38d952786c(columnMap[j]);
                    isEmpty = IsEmptyValue(value);
                    defaultValue = buffer.bapt(j);
                    // New ranges get cells only for non-empty values or for columns with a
                    // default.
                    if (!isEmpty || defaultValue != null) {
                        cell = range.akca(column + j);
                        WriteCellValue(cell, value, isEmpty, defaultValue, buffer, j, dateFormatCache);
                    }
                }
            }
            currentRow++;
        }

        // The block takes the place of the sheet ranges from firstIndex to existingIndex - 1, and
        // the call passes the number of cells those ranges held.
        if (block.Count > 0)
            sheet.agoy().wbs(firstIndex, existingIndex - 1, replacedCells, block);
        return written;
    }

    internal static bool IsEmptyValue(object value) {
        if (value == null) return true;
        // DBNull counts as empty alongside null; any other non-null value, of any type, counts as
        // present.
        switch (Type.GetTypeCode(value.GetType())) {
            case TypeCode.Empty:
            case TypeCode.DBNull:
                return true;
            default:
                return false;
        }
    }

    internal static void WriteCellValue(Cell5 cell, object value, bool isEmpty, object defaultValue, RowBuffer buffer, int columnIndex, Hashtable dateFormatCache) {
        if (cell == null) return;

        // Empty values take the column default, which may be null. When baps() is true, strings go
        // through SetTextFlagged with true instead of SetObjectValue.
        if (isEmpty) {
            cell.SetObjectValue(defaultValue);
        } else if (buffer.baps() && value is string) {
            cell.SetTextFlagged((string)value, true);
        } else {
            cell.SetObjectValue(value);
        }

        // A non-empty per-column format wins over everything below and is applied whatever the
        // value's type.
        if (buffer.bapt() != null && columnIndex < buffer.bapt().Length
            && buffer.bapt()[columnIndex] != null && buffer.bapt()[columnIndex] != "") {
            CellStyle4 columnStyle = cell.NewRecord();
            columnStyle.apaq(buffer.bapt()[columnIndex]);
            cell.Resolve(columnStyle);
            return;
        }

        // Only values that IsDateTime accepts get a date format, and the check looks at value, not
        // at the default.
        if (!SpreadsheetDateHelper.IsDateTime(value)) return;

        // A non-empty bapv() string is used as the format for every such date.
        if (buffer.bapv() != null && buffer.bapv() != "") {
            CellStyle4 dateStyle = cell.NewRecord();
            dateStyle.apaq(buffer.bapv());
            cell.Resolve(dateStyle);
            return;
        }

        // Otherwise the style at the cell's slot is checked for a format: a nonzero apcb() or a
        // non-empty apce() counts as one, and slots outside the checked range fall back to entry
        // 15.
        int slot = cell.ComputeSlot();
        bool hasFormat = false;
        if (dateFormatCache[slot] == null) {
            CellStyle4 baseStyle = null;
            SheetContext3 context = cell.Owner().agqe();
            if (slot >= 0 && slot <= context.tdl().Count)
                baseStyle = context.tdl().aaxz(slot);
            else
                baseStyle = context.tdl().aaxz(15);

            if (baseStyle.apcb() != 0)
                hasFormat = true;
            else if (baseStyle.apce() == null)
                hasFormat = false;
            else
                hasFormat = baseStyle.apce() != "";
            // Results are cached per slot for the whole WriteRowRange call, which creates
            // dateFormatCache.
            dateFormatCache[slot] = hasFormat;
        } else {
            hasFormat = (bool)dateFormatCache[slot];
        }

        // A date whose slot style has no format gets a new record with apbl(14) resolved onto the
        // cell.
        if (!hasFormat) {
            CellStyle4 defaultDateStyle = cell.NewRecord();
            defaultDateStyle.apbl(14);
            cell.Resolve(defaultDateStyle);
        }
    }
}
