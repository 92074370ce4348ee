/*
 * Inserts a total row for each run of equal values in a group column of a cell range. Each total
 * row gets one range formula per chosen column and a styled label, and a grand-total row is added
 * when replacing. WriteRange is the entry point. It stores its arguments in fields, picks the
 * label column, turns the total column offsets into absolute columns and visits every row through
 * grid.agpl(). It can also strip earlier total rows, and it then calls WriteTotalsBelow (top-down
 * scan) or WriteTotalsAbove (bottom-up scan). Both writers share the range, cursor and column
 * fields and grow range.aedw as they add rows. They build each formula as prefix, column text,
 * start row, colon, column text, end row and ')'.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class RecordRowWriter {
    /// <summary>
    /// Working area; the writers add one to range.aedw for each total row they insert.
    /// </summary>
    private CellRange4 range;
    private ColorIndex2 function;
    /// <summary>
    /// Absolute columns to total. WriteRange converts the caller's offsets in place, so the array
    /// passed in is changed as well.
    /// </summary>
    private int[] totalColumns;
    /// <summary>
    /// When true, old total rows are removed first and blank group cells are skipped. When false,
    /// existing total rows met during a scan are stepped over.
    /// </summary>
    private bool replace;
    private bool pageBreaks;
    /// <summary>
    /// Read only by WriteTotalsAbove, where setting it keeps the scan from stopping on an existing
    /// total in the first row.
    /// </summary>
    private bool summaryBelow;
    /// <summary>
    /// Set true in the constructor and changed by no member of this class, so every WriteRuns call
    /// below runs.
    /// </summary>
    private bool groupRows;
    /// <summary>
    /// Row cursor shared by WriteRange's loops and both writers; each loop sets it before use.
    /// </summary>
    private int currentRow;
    private int groupColumn;
    private CellGrid grid;
    private CellBlockCollection rows;
    private int labelColumn;
    /// <summary>
    /// Column text for each entry of totalColumns, in the same order, used on both sides of the
    /// colon in every formula.
    /// </summary>
    private string[] columnNames;
    private string functionName;
    private string grandTotalLabel;

    /// <summary>
    /// Caches owner.agpo() as rows. Both labels hold placeholder text until WriteRange rebuilds
    /// them from the function.
    /// </summary>
    internal RecordRowWriter(CellGrid owner) {
        functionName = RecordTableEnumerator.b("", 11);
        grandTotalLabel = RecordTableEnumerator.b("", 11);
        grid = owner;
        rows = owner.agpo();
        groupRows = true;
    }

    /// <summary>
    /// groupBy and each entry of totals are offsets from area.aedx. summaryBelowData is used as
    /// given only when replaceExisting is true; otherwise the first row decides the direction.
    /// </summary>
    internal void WriteRange(CellRange4 area, int groupBy, ColorIndex2 subtotalFunction, int[] totals,
        bool replaceExisting, bool addPageBreaks, bool summaryBelowData) {
        range = area;
        groupColumn = groupBy;
        function = subtotalFunction;
        totalColumns = totals;
        replace = replaceExisting;
        pageBreaks = addPageBreaks;
        summaryBelow = summaryBelowData;
        functionName = FormatMappings.ColorIndexToNameWithOptions(subtotalFunction, grid.agqu().tcn().afnp());
        grandTotalLabel = RecordTableEnumerator.b("", 9) + functionName;
        // The label defaults to the group column and moves only when that column is also being
        // totalled.
        labelColumn = area.aedx + groupBy;
        var found = false;
        // Sets found when groupBy is among the totals; there is no early exit, so duplicates make
        // no difference.
        for (var i = totals.Length - 1; i >= 0; i--) {
            if (totals[i] == groupBy) {
                found = true;
            }
        }

        if (found) {
            found = false;
            // Searches leftwards for the nearest column that isn't totalled, so the label doesn't
            // land on a formula. Example: groupBy 2 with totals {2, 3} picks offset 1.
            for (var column = groupBy - 1; column >= 0; column--) {
                found = true;
                for (var i = totals.Length - 1; i >= 0; i--) {
                    if (totals[i] == column) {
                        found = false;
                        break;
                    }
                }

                if (found) {
                    labelColumn = area.aedx + column;
                    break;
                }
            }

            // Every column from offset 0 to groupBy is totalled, as with groupBy 2 and totals {0,
            // 1, 2}. The label then takes the first column, grid.Refresh is called on it and both
            // column bounds move right by one. This happens before the totals are made absolute,
            // so they use the new aedx.
            if (!found) {
                labelColumn = area.aedx;
                grid.Refresh(area.aedx);
                area.aedx = area.aedx + 1;
                area.aedy = area.aedy + 1;
            }
        }

        columnNames = new string[totals.Length];
        for (var i = 0; i < totals.Length; i++) {
            // Uses the absolute column, which is the value totals[i] holds after the next line.
            columnNames[i] = DateConverter.avfu(totals[i] + area.aedx);
            totals[i] += area.aedx;
        }

        // Looks up currentRow + 1 in grid.agpl() for each row of the range and passes any index
        // other than -1 to qpf.
        for (currentRow = area.aedv; currentRow <= area.aedw; currentRow++) {
            var breakIndex = grid.agpl().qpe(currentRow + 1);
            if (breakIndex != -1) {
                grid.agpl().qpf(breakIndex);
            }
        }

        // From here groupColumn is absolute, like totalColumns and labelColumn.
        groupColumn = area.aedx + groupBy;
        if (!replaceExisting) {
            // If the first row already holds a formula starting with b("", 1), totals are written
            // above; otherwise below.
            summaryBelowData = !RowHasSubtotal(area.aedv);
        } else {
            var outlined = false;
            for (currentRow = area.aedv; currentRow <= area.aedw; currentRow++) {
                // Rows with no block are skipped. A nonzero akde() is cleared to 0 and noted so
                // that the outline level is recomputed afterwards.
                var row = rows.FindOrInsertBlock(currentRow, true, false);
                if (row == null) {
                    continue;
                }

                if (row.akde() != 0) {
                    row.akcn((byte)0);
                    outlined = true;
                }

                // A row whose total column holds a formula starting with b("", 9) is passed to
                // grid.InsertRow. The range end then drops by one and currentRow steps back, so
                // the row now at this index is checked on the next pass.
                for (var i = 0; i < totals.Length; i++) {
                    var cell = row.akct(totals[i]);
                    if (cell != null && cell.HasFormula() &&
                        cell.Formula2().StartsWith(RecordTableEnumerator.b("", 9))) {
                        var removedRow = currentRow;
                        currentRow--;
                        grid.InsertRow(removedRow);
                        area.aedw = area.aedw - 1;
                        break;
                    }
                }
            }

            if (outlined) {
                var level = 0;
                // Finds the highest akde() among blocks inside the range. The break at the first
                // block past aedw relies on GetBlock yielding blocks in ascending akce order.
                for (var i = 0; i < rows.Count; i++) {
                    var block = rows.GetBlock(i);
                    if (block.akce < area.aedv) {
                        continue;
                    }

                    if (block.akce > area.aedw) {
                        break;
                    }

                    if (block.akde() > level) {
                        level = block.akde();
                    }
                }

                grid.SetColumnOutlineLevel((byte)level);
            }
        }

        if (summaryBelowData) {
            WriteTotalsBelow();
            return;
        }

        WriteTotalsAbove();
    }

    /// <summary>
    /// Returns the first column with a non-formula value, but only if a formula starting with b("",
    /// 14) follows it in the row. It returns -1 when there is no such formula or when that formula
    /// comes before any value; null, uag() and other formulas are skipped.
    /// </summary>
    private int FindFirstValueColumn(CellInfo4 row) {
        var first = -1;
        for (var column = range.aedx; column <= range.aedy; column++) {
            var cell = row.akct(column);
            if (cell == null || cell.uag()) {
                continue;
            }

            if (!cell.HasFormula()) {
                if (first == -1) {
                    first = column;
                }

                continue;
            }

            if (cell.Formula2().StartsWith(RecordTableEnumerator.b("", 14))) {
                return first;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns false for a row with no block. Only columns inside the range are tested, against
    /// b("", 1).
    /// </summary>
    private bool RowHasSubtotal(int rowIndex) {
        var row = grid.agpo().FindOrInsertBlock(rowIndex, true, false);
        if (row == null) {
            return false;
        }

        for (var column = range.aedx; column <= range.aedy; column++) {
            var cell = row.akct(column);
            if (cell != null && cell.HasFormula() &&
                cell.Formula2().StartsWith(RecordTableEnumerator.b("", 1))) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same test as RowHasSubtotal on a row already fetched, but against b("", 0).
    /// </summary>
    private bool HasSubtotal(CellInfo4 row) {
        for (var column = range.aedx; column <= range.aedy; column++) {
            var cell = row.akct(column);
            if (cell != null && cell.HasFormula() &&
                cell.Formula2().StartsWith(RecordTableEnumerator.b("", 0))) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Top-down writer. groupStart is the current group's first row and groupText its value.
    /// groupEnd, when not -1, marks an existing total row found mid-scan. It limits the outline run
    /// and makes the cursor skip past the total rows that follow.
    /// </summary>
    private void WriteTotalsBelow() {
        var reachedEnd = false;
        var groupEnd = -1;
        var groupText = "";
        var groupStart = -1;
        var functionValue = FormatMappings.ColorIndexToValue(function);
        // b("", 3) appears twice here around the function value, and again between group text and
        // functionName in labels.
        var prefix = RecordTableEnumerator.b("", 3) + functionValue + RecordTableEnumerator.b("", 3);
        // One style is registered through tch for every label; its index is applied with
        // SetStatus.
        var style = new CellStyle5(grid.agqu());
        style.apcl().xpx(true);
        style.apbg(true);
        var styleIndex = grid.agqu().tch(style);
        currentRow = range.aedv;
        while (currentRow <= range.aedw) {
            var hasSubtotal = false;
            var row = rows.FindOrInsertBlock(currentRow, true, false);
            if (row == null) {
                currentRow++;
                continue;
            }

            var cell = row.akct(groupColumn);
            // Skipped when replacing. Otherwise a blank on the last row ends the scan but still
            // gets a total. Elsewhere the row counts as an existing total only if
            // FindFirstValueColumn finds a value, and is skipped if not.
            if (cell == null || cell.ValueKind() == CellKind5.Blank) {
                if (replace) {
                    currentRow++;
                    continue;
                }

                if (range.aedw == currentRow) {
                    reachedEnd = true;
                } else {
                    if (FindFirstValueColumn(row) != -1) {
                        groupEnd = currentRow;
                        hasSubtotal = true;
                    }

                    if (!hasSubtotal) {
                        currentRow++;
                        continue;
                    }
                }
            }

            if (!hasSubtotal) {
                var text = cell.FormatText();
                if (groupStart == -1) {
                    groupText = text;
                    // currentRow is never below range.aedv here, so the first group always starts
                    // at range.aedv, even after skipped rows.
                    groupStart = currentRow > range.aedv ? range.aedv : currentRow;
                    currentRow++;
                    continue;
                }

                // Values are compared ignoring case. The second test keeps any row not past
                // groupStart in the current group.
                if (string.Compare(text, groupText, true) == 0 || groupStart + 1 > currentRow) {
                    groupText = text;
                    currentRow++;
                    continue;
                }

                // Without replace, a value change that already has a total is stepped over instead
                // of getting a second one; groupEnd becomes the row after it.
                if (!replace && RowHasSubtotal(currentRow)) {
                    if (groupEnd == -1) {
                        groupEnd = currentRow + 1;
                    }

                    if (currentRow != range.aedw) {
                        currentRow++;
                        continue;
                    }

                    reachedEnd = true;
                }
            }

            grid.DetachAll(currentRow);
            range.aedw++;
            // Example: with column text X, groupStart 4 and currentRow 9, the formula is the
            // prefix followed by X5:X9).
            for (var i = 0; i < totalColumns.Length; i++) {
                var formula = new StringBuilder(prefix);
                formula.Append(columnNames[i]);
                formula.Append(groupStart + 1);
                formula.Append(':');
                formula.Append(columnNames[i]);
                formula.Append(currentRow);
                formula.Append(')');
                grid.agqe(currentRow, totalColumns[i], false).WriteValue(formula.ToString());
            }

            var labelCell = grid.agqe(currentRow, labelColumn, false);
            labelCell.uab(groupText + RecordTableEnumerator.b("", 3) + functionName);
            labelCell.SetStatus(styleIndex);
            // The outline run ends just above the new total, or just above an existing total if
            // one was met.
            if (groupRows) {
                if (groupEnd == -1) {
                    grid.WriteRuns(groupStart, currentRow - 1, false);
                } else {
                    grid.WriteRuns(groupStart, groupEnd - 1, false);
                }
            }

            // qpf is called on the row after the total only if pageBreaks is set and the scan
            // hasn't reached the end.
            if (pageBreaks && !reachedEnd) {
                grid.agpl().qpf(currentRow + 1, 0);
            }

            // cell still belongs to the row that triggered this total, so its text becomes the
            // next group's value.
            groupText = cell.FormatText();
            // The next group starts one row on. The loop's trailing increment then passes that
            // row, since its value is already in groupText.
            if (groupEnd == -1) {
                currentRow++;
                groupStart = currentRow;
            } else {
                currentRow++;
                groupStart = currentRow + 1;
                currentRow++;
                while (currentRow < range.aedw) {
                    var next = grid.agpo().FindOrInsertBlock(currentRow, true, false);
                    if (next == null || !HasSubtotal(next)) {
                        groupStart = currentRow;
                        break;
                    }

                    currentRow++;
                }

                if (currentRow == range.aedw) {
                    reachedEnd = true;
                } else {
                    currentRow--;
                }
            }

            groupEnd = -1;
            if (reachedEnd) {
                break;
            }

            currentRow++;
        }

        // Last group: its total goes at currentRow, past the last scanned row, and range.aedw is
        // not grown here.
        if (!reachedEnd && groupStart != -1) {
            grid.Detach(currentRow, 1);
            var labelCell = grid.agqe(currentRow, labelColumn, false);
            labelCell.uab(groupText + RecordTableEnumerator.b("", 3) + functionName);
            labelCell.SetStatus(styleIndex);
            if (groupRows) {
                grid.WriteRuns(groupStart, currentRow - 1, false);
            }

            for (var i = 0; i < totalColumns.Length; i++) {
                var formula = new StringBuilder(prefix);
                formula.Append(columnNames[i]);
                formula.Append(groupStart + 1);
                formula.Append(':');
                formula.Append(columnNames[i]);
                formula.Append(currentRow);
                formula.Append(')');
                grid.agqe(currentRow, totalColumns[i], false).WriteValue(formula.ToString());
            }

            currentRow++;
            // The grand total, spanning range.aedv + 1 to range.aedw + 1, is written on the next
            // row only when replace is set.
            if (replace) {
                grid.Detach(currentRow, 1);
                labelCell = grid.agqe(currentRow, labelColumn, false);
                labelCell.uab(grandTotalLabel);
                labelCell.SetStatus(styleIndex);
                for (var i = 0; i < totalColumns.Length; i++) {
                    var formula = new StringBuilder(prefix);
                    formula.Append(columnNames[i]);
                    formula.Append(range.aedv + 1);
                    formula.Append(':');
                    formula.Append(columnNames[i]);
                    formula.Append(range.aedw + 1);
                    formula.Append(')');
                    grid.agqe(currentRow, totalColumns[i], false).WriteValue(formula.ToString());
                }
            }
        }

        // Outer run over every row from range.aedv to just above currentRow.
        if (groupRows && !reachedEnd) {
            grid.WriteRuns(range.aedv, currentRow - 1, false);
        }

        // Called after the last written row whatever pageBreaks is.
        grid.agpl().qpf(currentRow + 1, 0);
    }

    /// <summary>
    /// Bottom-up counterpart of WriteTotalsBelow. Here groupStart is the current group's bottom
    /// row, and each total goes at the row just after the value change.
    /// </summary>
    private void WriteTotalsAbove() {
        var reachedStart = false;
        var groupEnd = -1;
        var groupText = "";
        var groupStart = -1;
        var functionValue = FormatMappings.ColorIndexToValue(function);
        // The row test further down uses b("", 2), which is how this prefix begins, so it matches
        // totals of this form.
        var prefix = RecordTableEnumerator.b("", 2) + functionValue + RecordTableEnumerator.b("", 2);
        var style = new CellStyle5(grid.agqu());
        style.apcl().xpx(true);
        style.apbg(true);
        var styleIndex = grid.agqu().tch(style);
        currentRow = range.aedw;
        while (currentRow >= range.aedv) {
            var cell = grid.agpo().FindOrCreateCell(currentRow, groupColumn, true, false, false);
            if (cell == null || cell.ValueKind() == CellKind5.Blank) {
                currentRow--;
                continue;
            }

            var text = cell.FormatText();
            if (groupStart == -1) {
                groupText = text;
                // currentRow is never above range.aedw here, so the first group always ends at
                // range.aedw.
                groupStart = currentRow < range.aedw ? range.aedw : currentRow;
                currentRow--;
                continue;
            }

            // Compared with ==, so unlike the top-down scan, case matters.
            if (text == groupText) {
                currentRow--;
                continue;
            }

            // Existing totals are detected only through the total columns. Such a row is stepped
            // over unless it is the first row and summaryBelow is false; in that case it ends the
            // scan after one more total.
            if (!replace) {
                var row = grid.agpo().FindOrInsertBlock(currentRow, true, false);
                var hasSubtotal = false;
                for (var i = 0; i < totalColumns.Length; i++) {
                    var total = row.akct(totalColumns[i]);
                    if (total != null && total.HasFormula() &&
                        total.Formula2().StartsWith(RecordTableEnumerator.b("", 2))) {
                        hasSubtotal = true;
                        break;
                    }
                }

                if (hasSubtotal) {
                    if (groupEnd == -1) {
                        groupEnd = currentRow;
                    }

                    if (summaryBelow || currentRow != range.aedv) {
                        currentRow--;
                        continue;
                    }

                    reachedStart = true;
                }
            }

            // groupStart is raised by one because the total row sits at or above every row of the
            // group. Example: a value change at 3 with the group at 4 to 7 gives totalRow 4,
            // groupStart 8 and the formula X6:X9).
            var totalRow = currentRow + 1;
            groupStart++;
            grid.DetachAll(totalRow);
            range.aedw++;
            for (var i = 0; i < totalColumns.Length; i++) {
                var formula = new StringBuilder(prefix);
                formula.Append(columnNames[i]);
                formula.Append(totalRow + 2);
                formula.Append(':');
                formula.Append(columnNames[i]);
                formula.Append(groupStart + 1);
                formula.Append(')');
                grid.agqe(totalRow, totalColumns[i], false).WriteValue(formula.ToString());
            }

            var labelCell = grid.agqe(totalRow, labelColumn, false);
            labelCell.uab(groupText + RecordTableEnumerator.b("", 2) + functionName);
            labelCell.SetStatus(styleIndex);
            // The run starts below the total row, or below an existing total if one was met, and
            // ends at groupStart.
            if (groupRows) {
                if (groupEnd == -1) {
                    grid.WriteRuns(totalRow + 1, groupStart, false);
                } else {
                    grid.WriteRuns(groupEnd + 2, groupStart, false);
                }
            }

            groupEnd = -1;
            if (pageBreaks && !reachedStart) {
                grid.agpl().qpf(groupStart + 1, 0);
            }

            groupText = text;
            // The value-change row becomes the bottom row of the next group.
            groupStart = currentRow;
            if (reachedStart) {
                break;
            }

            currentRow--;
        }

        // When the scan ran past the top, this puts currentRow on range.aedv, where the topmost
        // group's total is written.
        currentRow++;
        if (!reachedStart) {
            groupStart++;
            grid.Detach(currentRow, 1);
            range.aedw++;
            var labelCell = grid.agqe(currentRow, labelColumn, false);
            labelCell.uab(groupText + RecordTableEnumerator.b("", 2) + functionName);
            labelCell.SetStatus(styleIndex);
            if (groupRows) {
                grid.WriteRuns(currentRow + 1, groupStart, false);
            }

            for (var i = 0; i < totalColumns.Length; i++) {
                var formula = new StringBuilder(prefix);
                formula.Append(columnNames[i]);
                formula.Append(currentRow + 2);
                formula.Append(':');
                formula.Append(columnNames[i]);
                formula.Append(groupStart + 1);
                formula.Append(')');
                grid.agqe(currentRow, totalColumns[i], false).WriteValue(formula.ToString());
            }

            // The grand total uses the same index after another Detach(currentRow, 1), spanning
            // range.aedv + 2 to range.aedw + 1.
            if (replace) {
                grid.Detach(currentRow, 1);
                range.aedw++;
                labelCell = grid.agqe(currentRow, labelColumn, false);
                labelCell.uab(grandTotalLabel);
                labelCell.SetStatus(styleIndex);
                for (var i = 0; i < totalColumns.Length; i++) {
                    var formula = new StringBuilder(prefix);
                    formula.Append(columnNames[i]);
                    formula.Append(range.aedv + 2);
                    formula.Append(':');
                    formula.Append(columnNames[i]);
                    formula.Append(range.aedw + 1);
                    formula.Append(')');
                    grid.agqe(currentRow, totalColumns[i], false).WriteValue(formula.ToString());
                }
            }
        }

        // Outer run from the row after range.aedv to the grown range end.
        if (groupRows) {
            grid.WriteRuns(range.aedv + 1, range.aedw, false);
        }

        // qpf is called on the row after the last groupStart whatever pageBreaks is.
        grid.agpl().qpf(groupStart + 1, 0);
    }
}
