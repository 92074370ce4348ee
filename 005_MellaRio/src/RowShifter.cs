/*
 * Inserts a summary row for each run of equal values in one column of a sheet range, plus a
 * grand-total row when existing summaries are being replaced. ShiftRows stores the options in
 * fields and turns the group-by and summary columns into absolute indices. It picks a label
 * column, clears matching entries, and then calls InsertSummariesBelow or InsertSummariesAbove.
 * Both walkers read only the state that ShiftRows sets, so it must run first. Each inserted row
 * raises bounds.adfg by one, which keeps the scan covering the data pushed down.
 */
using System;
using System.Linq;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class RowShifter
{
    /// <summary>
    /// adff and adfg serve as the first and last row, and adfh and adfi as the first and last
    /// column; adfg grows with each inserted summary row.
    /// </summary>
    private Bounds2 bounds;

    private FormulaSource formulaSource;

    /// <summary>
    /// Holds absolute column indices after ShiftRows, because ShiftRows shifts the caller's array
    /// in place.
    /// </summary>
    private int[] subtotalColumns;

    private bool replaceExisting;

    private bool insertPageBreaks;

    private bool summaryBelowData;

    /// <summary>
    /// Set to true in the constructor; it gates every ExtendRange grouping call.
    /// </summary>
    private bool groupRows;

    /// <summary>
    /// Row cursor shared by all three row-walking methods; each one resets it before scanning.
    /// </summary>
    private int currentRow;

    /// <summary>
    /// Relative to bounds.adfh until ShiftRows makes it absolute.
    /// </summary>
    private int groupByColumn;

    private BlockTable sheet;

    private RowList2 rows;

    /// <summary>
    /// Absolute column that receives each group label, chosen so it avoids the summary columns
    /// where possible.
    /// </summary>
    private int labelColumn;

    /// <summary>
    /// One name per summary column from DateConverter.auac, parallel to subtotalColumns and used
    /// inside each formula string.
    /// </summary>
    private string[] columnNames;

    /// <summary>
    /// Appended to every group label; the constructor's value is replaced in ShiftRows.
    /// </summary>
    private string totalSuffix;

    /// <summary>
    /// Written only on the final row added when replaceExisting is set.
    /// </summary>
    private string grandTotalLabel;

    #region constructors

    /// <summary>
    /// 构造方法
    /// </summary>
    /// <param name="sheet">工作表</param>
    internal RowShifter(BlockTable sheet)
    {
        // Placeholder texts; ShiftRows overwrites both before any label is written.
        totalSuffix = RecordTableEnumerator.b("MIEwdALSsW0wKfL8fJi8hZoY5XXuiJzbiJVLmqqTLLr0srg", 4);
        grandTotalLabel = RecordTableEnumerator.b(" click?ItemKey=Table$[", 4);
        this.sheet = sheet;
        // Fetched once and reused by ShiftRows and InsertSummariesBelow; other lookups call
        // sheet.afqt() again.
        rows = sheet.afqt();
        groupRows = true;
    }

    #endregion constructors

    /// <summary>
    /// groupBy and each entry of columns are offsets from range.adfh, and columns is rewritten in
    /// place to absolute indices. summaryBelow is only a request: when replace is false, the first
    /// row of the range decides it instead.
    /// </summary>
    internal void ShiftRows(Bounds2 range, int groupBy, FormulaSource source, int[] columns, bool replace, bool pageBreaks, bool summaryBelow)
    {
        bounds = range;
        groupByColumn = groupBy;
        formulaSource = source;
        subtotalColumns = columns;
        replaceExisting = replace;
        insertPageBreaks = pageBreaks;
        summaryBelowData = summaryBelow;
        // The label suffix depends on the chosen formula source and on a sheet setting.
        totalSuffix = FormulaUtil2.hos(source, sheet.Settings().stw().aeov());
        grandTotalLabel = RecordTableEnumerator.b(" click?ItemKey=Table$[", 8) + totalSuffix;
        // By default the label goes in the group-by column itself.
        labelColumn = range.adfh + groupBy;
        bool found = false;
        // The label needs moving only when the group-by column also receives a summary formula.
        for (int j = columns.Length - 1; j >= 0; j--)
        {
            if (columns[j] == groupBy)
                found = true;
        }

        if (found)
        {
            found = false;
            // Searches leftward for the nearest column that is not summarised. For example,
            // groupBy 2 with columns {1,2} stops at column 0, so labelColumn becomes adfh+0.
            for (int column = groupBy - 1; column >= 0; column--)
            {
                found = true;
                for (int j = columns.Length - 1; j >= 0; j--)
                {
                    if (columns[j] == column)
                    {
                        found = false;
                        break;
                    }
                }

                if (found)
                {
                    labelColumn = range.adfh + column;
                    break;
                }
            }

            // No free column exists, for example when groupBy is 0 or every column to its left is
            // summarised. The label then takes the first column, and range's columns move right by
            // one past it.
            if (!found)
            {
                labelColumn = range.adfh;
                sheet.InvalidateFrom(range.adfh);
                range.adfh = range.adfh + 1;
                range.adfi = range.adfi + 1;
            }
        }

        // Names must be built from the same absolute index that the next line stores, so formulas
        // and cell writes refer to one column.
        columnNames = new string[columns.Length];
        for (int j = 0; j < columns.Length; j++)
        {
            columnNames[j] = DateConverter.auac(columns[j] + range.adfh);
            columns[j] += range.adfh;
        }

        currentRow = range.adff;
        // For each row, looks up an entry keyed by the one-based row number (currentRow+1) and
        // passes it to qhg when the lookup does not return -1.
        while (currentRow <= range.adfg)
        {
            int index = sheet.afqq().qhi(currentRow + 1);
            if (index != -1)
                sheet.afqq().qhg(index);

            currentRow++;
        }

        // Converted only now, because the label search above needed the relative groupBy.
        groupByColumn = range.adfh + groupBy;
        if (replace)
        {
            bool leveled = false;
            currentRow = range.adff;
            // Replace mode resets every nonzero ajbq value to 0 and drops rows whose summary cell
            // holds a formula with the matching prefix.
            while (currentRow <= range.adfg)
            {
                Row2 row = rows.viw(currentRow, true, false);
                if (row != null)
                {
                    if (row.ajbq() != 0)
                    {
                        row.ajbm((byte)0);
                        leveled = true;
                    }

                    for (int j = 0; j < columns.Length; j++)
                    {
                        Cell2 cell = row.ajbw(columns[j]);
                        if (cell == null || !cell.tsb())
                            continue;

                        if (!cell.ttb().StartsWith(RecordTableEnumerator.b("MIawwdALSsW0CPwn", 8)))
                            continue;

                        // The post-decrement hands InvalidateAt the current row, and the later
                        // increment then revisits the same index. The range end shrinks by one to
                        // match.
                        sheet.InvalidateAt(currentRow--);
                        range.adfg = range.adfg - 1;
                        break;
                    }
                }

                currentRow++;
            }

            if (leveled)
            {
                int level = 0;
                // Relies on rows being ordered by ajbd: rows before adff are skipped, and the loop
                // stops at the first row past adfg.
                for (int s = 0; s < rows.Count; s++)
                {
                    Row2 row = rows.vix(s);
                    if (row.ajbd < range.adff)
                        continue;

                    if (row.ajbd > range.adfg)
                        break;

                    if (row.ajbq() > level)
                        level = row.ajbq();
                }

                // Passes the highest ajbq found in the range, which is 0 when the reset cleared
                // them all.
                sheet.SetVerticalAlignment((byte)level);
            }
        }
        else
        {
            // If the first row already carries a matching formula, summaries are placed above the
            // groups instead.
            summaryBelow = !RowHasSubtotal(range.adff);
        }

        if (summaryBelow)
        {
            InsertSummariesBelow();
            return;
        }

        InsertSummariesAbove();
    }

    /// <summary>
    /// Walks the range's columns, ignoring null cells and cells where trt() is true. It returns the
    /// first column whose cell is not a formula once a formula cell with the matching prefix
    /// appears. It returns -1 if no such formula cell is found, or if that cell comes before any
    /// value cell.
    /// </summary>
    private int FindFirstValueColumn(Row2 row)
    {
        int first = -1;
        for (int column = bounds.adfh; column <= bounds.adfi; column++)
        {
            Cell2 cell = row.ajbw(column);
            if (cell == null || cell.trt())
                continue;

            if (!cell.tsb() && first == -1)
                first = column;

            if (cell.tsb() && cell.ttb().StartsWith(RecordTableEnumerator.b("", 1)))
                return first;
        }

        return -1;
    }

    /// <summary>
    /// Same walk as FindFirstValueColumn, but it keeps the last value column seen before the
    /// matching formula cell.
    /// </summary>
    private int FindLastValueColumn(Row2 row)
    {
        int last = -1;
        for (int column = bounds.adfh; column <= bounds.adfi; column++)
        {
            Cell2 cell = row.ajbw(column);
            if (cell == null || cell.trt())
                continue;

            if (!cell.tsb())
                last = column;

            if (cell.tsb() && cell.ttb().StartsWith(RecordTableEnumerator.b("", 4)))
                return last;
        }

        return -1;
    }

    /// <summary>
    /// Reports whether any cell of the row at rowIndex, inside the range's columns, holds a formula
    /// with the given prefix. A missing row gives false.
    /// </summary>
    private bool RowHasSubtotal(int rowIndex)
    {
        Row2 row = sheet.afqt().viw(rowIndex, true, false);
        if (row == null)
            return false;

        for (int column = bounds.adfh; column <= bounds.adfi; column++)
        {
            Cell2 cell = row.ajbw(column);
            if (cell == null || !cell.tsb())
                continue;

            if (cell.ttb().StartsWith(RecordTableEnumerator.b("{", 3)))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Same check as RowHasSubtotal on an already fetched row, using a different prefix string.
    /// </summary>
    private bool HasSubtotal(Row2 row)
    {
        for (int column = bounds.adfh; column <= bounds.adfi; column++)
        {
            Cell2 cell = row.ajbw(column);
            if (cell == null || !cell.tsb() ||
                !cell.ttb().StartsWith(RecordTableEnumerator.b("MIEBBwdALSsW0wLkfp", 8)))
            {
                continue;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Scans top-down and puts each summary row directly under its group. groupStart holds the
    /// group's first row, and nextGroup holds the row where a new group begins after skipped or
    /// existing summary rows.
    /// </summary>
    private void InsertSummariesBelow()
    {
        bool finished = false;
        int nextGroup = -1;
        string groupValue = "";
        int groupStart = -1;
        // The function number is placed between the two prefix strings, so every formula here
        // starts the same way.
        int function = FormulaUtil2.hor(formulaSource);
        string prefix = string.Concat(RecordTableEnumerator.b(" click?ItemKey=Table$[", 7), function, RecordTableEnumerator.b("", 7));
        Cell2 label = null;
        // One shared style is registered once, and its index is applied to every label.
        CellComment style = new CellComment(sheet.Settings());
        style.anyr().wwn(true);
        style.anyi(true);
        int styleIndex = sheet.Settings().stj(style);
        int firstValue = -1;
        currentRow = bounds.adff;
        while (currentRow <= bounds.adfg)
        {
            bool insert = false;
            Row2 row = rows.viw(currentRow, true, false);
            if (row == null)
            {
                currentRow++;
                continue;
            }

            Cell2 cell = row.ajbw(groupByColumn);
            // A blank group-by cell ends a group only if the row has a value column before a
            // matching formula.
            if (cell == null || cell.tse() == CellValueType2.Blank)
            {
                if (replaceExisting)
                {
                    currentRow++;
                    continue;
                }

                if (bounds.adfg == currentRow)
                {
                    finished = true;
                }
                else
                {
                    firstValue = FindFirstValueColumn(row);
                    if (firstValue == -1)
                    {
                        currentRow++;
                        continue;
                    }

                    nextGroup = currentRow;
                    insert = true;
                }
            }

            if (!insert)
            {
                string value = cell.tsj();
                // groupStart is set only once here, and since currentRow starts at bounds.adff,
                // the first group always starts at the range's first row.
                if (groupStart == -1)
                {
                    groupValue = value;
                    groupStart = currentRow > bounds.adff ? bounds.adff : currentRow;
                    currentRow++;
                    continue;
                }

                // Equal values are compared without regard to case.
                if (string.Compare(value, groupValue, true) == 0 || groupStart + 1 > currentRow)
                {
                    groupValue = value;
                    currentRow++;
                    continue;
                }

                // When not replacing, an existing summary row is stepped over, and nextGroup
                // remembers where the following group starts.
                if (!replaceExisting && RowHasSubtotal(currentRow))
                {
                    if (nextGroup == -1)
                        nextGroup = currentRow + 1;

                    if (currentRow != bounds.adfg)
                    {
                        currentRow++;
                        continue;
                    }

                    finished = true;
                }
            }

            // The new row takes index currentRow, so the range end grows by one to keep the scan
            // covering the data pushed down.
            sheet.RemoveAt(currentRow);
            bounds.adfg++;
            for (int j = 0; j < subtotalColumns.Length; j++)
            {
                StringBuilder stringBuilder = new StringBuilder(prefix);
                stringBuilder.Append(columnNames[j]);
                // Rows are written one-based. For example, with groupStart 2 and currentRow 5, the
                // range covers one-based rows 3 to 5, which are zero-based rows 2 to 4, the group
                // just above the new row.
                stringBuilder.Append(groupStart + 1);
                stringBuilder.Append(':');
                stringBuilder.Append(columnNames[j]);
                stringBuilder.Append(currentRow);
                stringBuilder.Append(')');
                sheet.afqo(currentRow, subtotalColumns[j], false).trl(stringBuilder.ToString());
            }

            label = sheet.afqo(currentRow, labelColumn, false);
            label.trp(groupValue + RecordTableEnumerator.b("c", 7) + totalSuffix);
            label.tro(styleIndex);
            if (groupRows)
            {
                if (nextGroup == -1)
                    sheet.ExtendRange(groupStart, currentRow - 1, false);
                else
                    sheet.ExtendRange(groupStart, nextGroup - 1, false);
            }

            if (insertPageBreaks && !finished)
                sheet.afqq().qhf(currentRow + 1, 0);

            // cell was read before the insertion, so its value is the group-by value of the next
            // group.
            groupValue = cell.tsj();
            if (nextGroup == -1)
            {
                currentRow++;
                groupStart = currentRow;
            }
            else
            {
                // Skips past the summary row and the rows that HasSubtotal accepts, so that the
                // next group starts at the first row without one.
                currentRow++;
                groupStart = currentRow + 1;
                currentRow++;
                while (currentRow < bounds.adfg)
                {
                    row = sheet.afqt().viw(currentRow, true, false);
                    if (row == null || !HasSubtotal(row))
                    {
                        groupStart = currentRow;
                        break;
                    }

                    currentRow++;
                }

                if (currentRow != bounds.adfg)
                    currentRow--;
                else
                    finished = true;
            }

            nextGroup = -1;
            if (finished)
                break;

            currentRow++;
        }

        // After the scan, currentRow is just below the last data row, and the final group's
        // summary goes there.
        if (!finished && groupStart != -1)
        {
            sheet.RemoveEntries(currentRow, 1);
            label = sheet.afqo(currentRow, labelColumn, false);
            label.trp(groupValue + RecordTableEnumerator.b("c", 7) + totalSuffix);
            label.tro(styleIndex);
            if (groupRows)
                sheet.ExtendRange(groupStart, currentRow - 1, false);

            for (int j = 0; j < subtotalColumns.Length; j++)
            {
                StringBuilder stringBuilder = new StringBuilder(prefix);
                stringBuilder.Append(columnNames[j]);
                stringBuilder.Append(groupStart + 1);
                stringBuilder.Append(':');
                stringBuilder.Append(columnNames[j]);
                stringBuilder.Append(currentRow);
                stringBuilder.Append(')');
                sheet.afqo(currentRow, subtotalColumns[j], false).trl(stringBuilder.ToString());
            }

            currentRow++;
            if (replaceExisting)
            {
                sheet.RemoveEntries(currentRow, 1);
                label = sheet.afqo(currentRow, labelColumn, false);
                label.trp(grandTotalLabel);
                label.tro(styleIndex);
                for (int j = 0; j < subtotalColumns.Length; j++)
                {
                    StringBuilder stringBuilder = new StringBuilder(prefix);
                    stringBuilder.Append(columnNames[j]);
                    // The grand total spans one-based rows adff+1 to adfg+1, covering the whole
                    // grown range.
                    stringBuilder.Append(bounds.adff + 1);
                    stringBuilder.Append(':');
                    stringBuilder.Append(columnNames[j]);
                    stringBuilder.Append(bounds.adfg + 1);
                    stringBuilder.Append(')');
                    sheet.afqo(currentRow, subtotalColumns[j], false).trl(stringBuilder.ToString());
                }
            }
        }

        if (groupRows && !finished)
            sheet.ExtendRange(bounds.adff, currentRow - 1, false);

        sheet.afqq().qhf(currentRow + 1, 0);
    }

    /// <summary>
    /// Mirror of InsertSummariesBelow that scans bottom-up and puts each summary row above its
    /// group. Values are compared with !=, so case matters here.
    /// </summary>
    private void InsertSummariesAbove()
    {
        bool finished = false;
        int nextGroup = -1;
        string groupValue = "";
        int groupEnd = -1;
        int function = FormulaUtil2.hor(formulaSource);
        string prefix = string.Concat(RecordTableEnumerator.b(" click?ItemKey=Table$[", 15), function, RecordTableEnumerator.b("", 15));
        Cell2 label = null;
        CellComment style = new CellComment(sheet.Settings());
        style.anyr().wwn(true);
        style.anyi(true);
        int styleIndex = sheet.Settings().stj(style);
        currentRow = bounds.adfg;
        while (currentRow >= bounds.adff)
        {
            Cell2 cell = sheet.afqt().viw(currentRow, groupByColumn, true, false, false);
            if (cell != null && cell.tse() != CellValueType2.Blank)
            {
                string value = cell.tsj();
                if (groupEnd == -1)
                {
                    groupValue = value;
                    // Because the scan starts at adfg, the first group found always ends at the
                    // range's last row.
                    groupEnd = currentRow < bounds.adfg ? bounds.adfg : currentRow;
                }
                else if (value != groupValue)
                {
                    if (!replaceExisting)
                    {
                        Row2 row = sheet.afqt().viw(currentRow, true, false);
                        bool subtotal = false;
                        for (int j = 0; j < subtotalColumns.Length; j++)
                        {
                            Cell2 existing = row.ajbw(subtotalColumns[j]);
                            if (existing == null || !existing.tsb())
                                continue;

                            if (!existing.ttb().StartsWith(RecordTableEnumerator.b("c+VSW1SGplJJZ5LB4qeOiNaRNFNq_GyYOqnlX0T", 15)))
                                continue;

                            subtotal = true;
                            break;
                        }

                        if (subtotal)
                        {
                            if (nextGroup == -1)
                                nextGroup = currentRow;

                            // An existing summary row is stepped over, except at the first row
                            // when summaries are not below data; there the walk ends.
                            if (summaryBelowData || currentRow != bounds.adff)
                            {
                                currentRow--;
                                continue;
                            }

                            finished = true;
                        }
                    }

                    // The summary goes just below currentRow, which pushes the lower group down
                    // one row, so groupEnd is incremented. For example, with currentRow 4 and a
                    // group at rows 5 to 8, the data moves to rows 6 to 9, and the formula covers
                    // one-based rows 7 to 10.
                    int summaryRow = currentRow + 1;
                    groupEnd++;
                    sheet.RemoveAt(summaryRow);
                    bounds.adfg++;
                    for (int j = 0; j < subtotalColumns.Length; j++)
                    {
                        StringBuilder stringBuilder = new StringBuilder(prefix);
                        stringBuilder.Append(columnNames[j]);
                        stringBuilder.Append(summaryRow + 2);
                        stringBuilder.Append(':');
                        stringBuilder.Append(columnNames[j]);
                        stringBuilder.Append(groupEnd + 1);
                        stringBuilder.Append(')');
                        sheet.afqo(summaryRow, subtotalColumns[j], false).trl(stringBuilder.ToString());
                    }

                    label = sheet.afqo(summaryRow, labelColumn, false);
                    label.trp(groupValue + RecordTableEnumerator.b("c", 15) + totalSuffix);
                    label.tro(styleIndex);
                    if (groupRows)
                    {
                        if (nextGroup == -1)
                            sheet.ExtendRange(summaryRow + 1, groupEnd, false);
                        else
                            sheet.ExtendRange(nextGroup + 2, groupEnd, false);
                    }

                    nextGroup = -1;
                    if (insertPageBreaks && !finished)
                        sheet.afqq().qhf(groupEnd + 1, 0);

                    groupValue = value;
                    // The upper group ends at the row that broke the run.
                    groupEnd = currentRow;
                    if (finished)
                        break;
                }
            }

            currentRow--;
        }

        // Undoes the loop's last decrement, so the final summary lands at the top row.
        currentRow++;
        if (!finished)
        {
            groupEnd++;
            sheet.RemoveEntries(currentRow, 1);
            bounds.adfg++;
            label = sheet.afqo(currentRow, labelColumn, false);
            label.trp(groupValue + RecordTableEnumerator.b("c", 15) + totalSuffix);
            label.tro(styleIndex);
            if (groupRows)
                sheet.ExtendRange(currentRow + 1, groupEnd, false);

            for (int j = 0; j < subtotalColumns.Length; j++)
            {
                StringBuilder stringBuilder = new StringBuilder(prefix);
                stringBuilder.Append(columnNames[j]);
                stringBuilder.Append(currentRow + 2);
                stringBuilder.Append(':');
                stringBuilder.Append(columnNames[j]);
                stringBuilder.Append(groupEnd + 1);
                stringBuilder.Append(')');
                sheet.afqo(currentRow, subtotalColumns[j], false).trl(stringBuilder.ToString());
            }

            if (replaceExisting)
            {
                // The grand-total row is added above the topmost summary and spans one-based rows
                // adff+2 to adfg+1.
                sheet.RemoveEntries(currentRow, 1);
                bounds.adfg++;
                label = sheet.afqo(currentRow, labelColumn, false);
                label.trp(grandTotalLabel);
                label.tro(styleIndex);
                for (int j = 0; j < subtotalColumns.Length; j++)
                {
                    StringBuilder stringBuilder = new StringBuilder(prefix);
                    stringBuilder.Append(columnNames[j]);
                    stringBuilder.Append(bounds.adff + 2);
                    stringBuilder.Append(':');
                    stringBuilder.Append(columnNames[j]);
                    stringBuilder.Append(bounds.adfg + 1);
                    stringBuilder.Append(')');
                    sheet.afqo(currentRow, subtotalColumns[j], false).trl(stringBuilder.ToString());
                }
            }
        }

        if (groupRows)
            sheet.ExtendRange(bounds.adff + 1, bounds.adfg, false);

        sheet.afqq().qhf(groupEnd + 1, 0);
    }
}
