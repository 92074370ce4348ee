/*
 * Fills in a sheet's cells, ranges and rows. For the current Session it fetches CellRange values
 * from RangeFactory and hands each one to a render or marker method in a fixed sequence.
 * WriteCells, WriteRanges and WriteRows each reach that Session through asie.Host.tab, run their
 * range-based calls, and then scan the row names in rowNames (and, in WriteCells, the column names
 * in asiy) for marker prefixes. The suffix after a prefix is split on '+' into integers, and its
 * first value, and sometimes its second, decides which rows or columns get extra styling through
 * SetCellRange or CellPainter.han. All three methods share rowCount, columnCount, cellFormats and
 * the grid offsets Center - Top (first body row) and BaseRow - Left (first body column).
 */
using System;
internal partial class SheetRenderer {
    /// <summary>
    /// Renders the cell layout. After the range calls it optionally runs a vertical title-span pass
    /// over rows, then a pass over TITLE_HORIZ columns.
    /// </summary>
    private void WriteCells() {
        Session tab = asie.Host.tab.lfz().aeno();
        CellRange wholeTable = RangeFactory.arxw(tab);
        RenderAllCells(wholeTable);
        CellRange frozenColumns = RangeFactory.arxx(tab);
        RenderFrozenColumns(frozenColumns);
        CellRange topCells = RangeFactory.arvg(tab);
        RenderTopCells(topCells);
        CellRange grid = RangeFactory.arxy(tab);
        WriteGrid(grid);
        CellRange leftBand = RangeFactory.arxz(tab);
        RenderLeftBand(leftBand);
        CellRange rightBand = RangeFactory.arya(tab);
        RenderRightBand(rightBand);
        CellRange frame = RangeFactory.aryb(tab);
        // The same frame range fills all three header-marker slots; lowerHorizontalEdge4 and
        // lowerHorizontalEdge5 are only aliases of it.
        CellRange lowerHorizontalEdge4 = frame;
        CellRange lowerHorizontalEdge5 = frame;
        ApplyHeaderMarkers(frame, lowerHorizontalEdge4, lowerHorizontalEdge5);
        // Only the middle corner-marker slot gets a range here; the first and last are passed as
        // null.
        CellRange noStart = null;
        CellRange corner = RangeFactory.aryj(tab);
        CellRange noEnd = null;
        ApplyCornerMarkers(noStart, corner, noEnd);
        CellRange merged = RangeFactory.aryc(tab);
        RenderMergedCells(merged);
        CellRange columnMarkers = RangeFactory.aryd(tab);
        CellRange columnMarkers2 = RangeFactory.arye(tab);
        CellRange noMarker = null;
        ApplyColumnMarkers(columnMarkers, columnMarkers2, noMarker);
        CellRange transposed = RangeFactory.aryf(tab);
        WriteTransposedGrid(transposed);
        CellRange spannedRows = RangeFactory.arvz(tab);
        RenderSpannedRows(spannedRows);
        CellRange span = RangeFactory.aryg(tab);
        RenderSpan(span);
        CellRange row = RangeFactory.aryi(tab);
        RenderRow(row);
        CellRange rows = RangeFactory.aryh(tab);
        RenderRows(rows, false);
        // coloff is the first body column; column names in asiy are indexed relative to it, so
        // asiy[0] belongs to column coloff.
        int coloff = asie.BaseRow - asie.Left;
        // The title-span pass runs only when Primary().apmf() is at least 2. Row r's name is
        // rowNames[r - firstRow], so rowNames[0] is the row at Center - Top.
        if (asie.Primary().apmf() >= 2) {
            int firstRow = asie.Center - asie.Top;
            int start = firstRow;
            int end = firstRow;
            bool open = false;
            CellRange horizTitleRow = RangeFactory.arym(tab);
            // Worked example with markers whose first value is 1 at firstRow+2 and firstRow+5, and
            // BOTTOM_TITLE at firstRow+8. Row +2 opens a span. Rows +3 and +4 are marked false.
            // Row +5 closes it, the forward scan stops at +8, rows +5 to +7 are painted, row +8 is
            // marked false, and scanning resumes at +9.
            while (start < rowCount) {
                string name = (string) rowNames[start - firstRow];
                string recordDescriptionKey = "TITLE_NAMES_VERT";
                // Rows without the TITLE_NAMES_VERT prefix, including null names, are marked false
                // in horizTitleRow and leave the open state unchanged.
                if (name == null || !name.StartsWith(recordDescriptionKey)) {
                    SetCellRange(horizTitleRow, coloff, start, false);
                } else {
                    string procName = name.Substring(recordDescriptionKey.Length);
                    int[] args = ParseIntArray(procName.Split(new char[] { '+' }));
                    // Only a first suffix value of 1 toggles a span; any other value is treated
                    // like an unmarked row.
                    if (args[0] != 1) {
                        SetCellRange(horizTitleRow, coloff, start, false);
                    } else if (!open) {
                        SetCellRange(horizTitleRow, coloff, start, true);
                        open = true;
                    } else {
                        // A second marker closes the span. The scan then looks for the next
                        // BOTTOM_TITLE row or another first-value-1 marker, which becomes the
                        // exclusive end.
                        open = false;
                        end = start + 1;
                        while (end < rowCount) {
                            string next = (string) rowNames[end - firstRow];
                            if (next != null) {
                                if (next == "BOTTOM_TITLE")
                                    break;
                                if (next.StartsWith(recordDescriptionKey)) {
                                    string nextName = next.Substring(recordDescriptionKey.Length);
                                    int[] nextArgs = ParseIntArray(nextName.Split(new char[] { '+' }));
                                    if (nextArgs[0] == 1)
                                        break;
                                }
                            }
                            end++;
                        }
                        // If no stop row is found, end is clamped to the last row so the
                        // SetCellRange call after the loop stays inside the grid.
                        if (end == rowCount)
                            end = rowCount - 1;
                        CellRange plainStyle = RangeFactory.aryk(tab);
                        CellRange altStyle = RangeFactory.aryl(tab);
                        CellRange rowStyle = null;
                        for (int r = start; r < end; r++) {
                            // Only the first painted row is marked true; the rest of the span is
                            // marked false.
                            SetCellRange(horizTitleRow, coloff, r, r == start);
                            CellStyle2 style = new CellStyle2 ();
                            // Column 1 always gets plainStyle. The body columns use plainStyle or
                            // altStyle, depending on whether the row name starts with
                            // BOTTOM_NAMES.
                            CellPainter.han(asie.Grid[1, r], plainStyle, style, 3, cellFormats[1, r]);
                            string rowName = (string) rowNames[r - firstRow];
                            if (rowName != null && rowName.StartsWith("BOTTOM_NAMES"))
                                rowStyle = altStyle;
                            else
                                rowStyle = plainStyle;
                            coloff = asie.BaseRow - asie.Left;
                            for (int c = coloff; c < columnCount; c++) {
                                string day = (string) asiy[c - coloff];
                                // Columns named SHEET_NAME or SHEET_DATE are left unpainted;
                                // unnamed (null) columns are painted.
                                if (day == null || (day != "SHEET_NAME" && day != "SHEET_DATE"))
                                    CellPainter.han(asie.Grid[c, r], rowStyle, style, 3, cellFormats[c, r]);
                            }
                        }
                        SetCellRange(horizTitleRow, coloff, end, false);
                    }
                }
                // In the closing branch this steps past the stop row. In the other branches it
                // simply advances one row, because end still equals start.
                end++;
                start = end;
            }
        }
        // Every column whose name is TITLE_HORIZ followed by a first value of 1 gets each of its
        // rows painted with columnStyle.
        for (int col = coloff; col < columnCount; col++) {
            string columnName = (string) asiy[col - coloff];
            string recordDescriptionKey = "TITLE_HORIZ";
            if (columnName == null || !columnName.StartsWith(recordDescriptionKey))
                continue;
            string procName = columnName.Substring(recordDescriptionKey.Length);
            int[] sameCoordinates = ParseIntArray(procName.Split(new char[] { '+' }));
            if (sameCoordinates[0] != 1)
                continue;
            CellRange columnStyle = RangeFactory.aryn(tab);
            for (int gap = 0; gap < rowCount; gap++) {
                CellStyle2 locking = new CellStyle2 ();
                // These cells get tbg set and are painted with DefaultLimit rather than the 3 used
                // by the title pass.
                locking.tbg = true;
                CellPainter.han(asie.Grid[col, gap], columnStyle, locking, DefaultLimit, cellFormats[col, gap]);
            }
        }
    }
    /// <summary>
    /// Renders range-level styling. It marks label rows, optionally paints the column left of the
    /// body, sets the body origin and assigns CONTENT_NAMES_CYCLE rows to first- or second-level
    /// ranges.
    /// </summary>
    private void WriteRanges() {
        Session tab = asie.Host.tab.lfz().aeno();
        CellRange frozenColumns = RangeFactory.aryo(tab);
        RenderFrozenColumns(frozenColumns);
        CellRange frozenRows = RangeFactory.aryp(tab);
        RenderFrozenRows(frozenRows);
        CellRange grid = RangeFactory.aryq(tab);
        WriteGrid(grid);
        CellRange leftBand = RangeFactory.aryw(tab);
        RenderLeftBand(leftBand);
        CellRange rightBand = RangeFactory.aryx(tab);
        RenderRightBand(rightBand);
        CellRange rowMarkers = RangeFactory.aryr(tab);
        CellRange lowerHorizontalEdge4 = rowMarkers;
        CellRange lowerHorizontalEdge5 = rowMarkers;
        ApplyRowMarkers(rowMarkers, lowerHorizontalEdge4, lowerHorizontalEdge5);
        CellRange labelStyle = RangeFactory.arys(tab);
        int lastRow = asie.Center - asie.Top;
        int column = 0;
        // The label column is 0, or 1 once Primary().apmf() is positive.
        if (asie.Primary().apmf() > 0)
            column = 1;
        // A row gets labelStyle if its name is CONTENT_NAMES_LEFT with first value 1, or exactly
        // MERGE_END_TITLE or MERGE_TITLE_NAMES; null names are skipped.
        for (int i = lastRow; i < rowCount; i++) {
            bool marked = false;
            string name = (string) rowNames[i - lastRow];
            if (name != null) {
                string recordDescriptionKey = "CONTENT_NAMES_LEFT";
                if (name.StartsWith(recordDescriptionKey)) {
                    string processName = name.Substring(recordDescriptionKey.Length);
                    int[] argsFromMethodName = ParseIntArray(processName.Split(new char[] { '+' }));
                    if (argsFromMethodName[0] == 1)
                        marked = true;
                } else if (name == "MERGE_END_TITLE") {
                    marked = true;
                } else if (name == "MERGE_TITLE_NAMES") {
                    marked = true;
                }
            }
            if (marked) {
                CellStyle2 style = new CellStyle2 ();
                CellPainter.han(asie.Grid[column, i], labelStyle, style, 22, cellFormats[column, i]);
            }
        }
        CellRange headerStyle = RangeFactory.aryt(tab);
        CellRange markerStyle = RangeFactory.aryu(tab);
        CellRange markerStyle2 = markerStyle;
        ApplyHeaderMarkers(headerStyle, markerStyle, markerStyle2);
        CellRange bottomCells = RangeFactory.aryv(tab);
        RenderBottomCells(bottomCells);
        CellRange corner = RangeFactory.aryy(tab);
        ApplyCornerMarkers(corner, null, null);
        // When Secondary().apmf() exceeds 1, the column just left of the body is painted with tbh
        // set. Painting starts one row above the first body row.
        if (asie.Secondary().apmf() > 1) {
            lastRow = asie.Center - 1 - asie.Top;
            column = asie.BaseRow - asie.Left - 1;
            CellRange lastColumnStyle = RangeFactory.arzd(tab);
            for (int i = lastRow; i < rowCount; i++) {
                CellStyle2 style = new CellStyle2 ();
                style.tbh = true;
                CellPainter.han(asie.Grid[column, i], lastColumnStyle, style, 22, cellFormats[column, i]);
            }
        }
        CellRange rowLabels = RangeFactory.arvd(tab);
        RenderRowLabels(rowLabels);
        CellRange columnGroups = RangeFactory.arvd(tab);
        RenderColumnGroups(columnGroups);
        CellRange columnMarkers = RangeFactory.aryz(tab);
        ApplyColumnMarkers(columnMarkers, null, null);
        CellRange markers = RangeFactory.arza(tab);
        // The first marker slot is null and the same range fills the other two.
        ApplyMarkers(null, markers, markers);
        lastRow = asie.Center - asie.Top;
        int width = asie.BaseRow - asie.Left;
        CellRange body = RangeFactory.arvf(tab, RangeProperty.Body);
        CellRange firstLevel = RangeFactory.arvf(tab, RangeProperty.FirstLevel);
        CellRange secondLevel = RangeFactory.arvf(tab, RangeProperty.SecondLevel);
        // Marks the body range at its origin cell, the first body column and first body row,
        // before the level ranges are set.
        SetCellRange(body, width, lastRow, true);
        if (asie.Primary().apmf() > 1) {
            for (int i = lastRow; i < rowCount; i++) {
                string worksheet = (string) rowNames[i - lastRow];
                string recordDescriptionKey = "CONTENT_NAMES_CYCLE";
                if (worksheet == null || !worksheet.StartsWith(recordDescriptionKey))
                    continue;
                string closestPath = worksheet.Substring(recordDescriptionKey.Length);
                // Worked example: a row named CONTENT_NAMES_CYCLE followed by 1+2 parses to [1,
                // 2], so it is set in firstLevel at column 1 and also in secondLevel at column 2.
                // A suffix of 2 alone sets only secondLevel.
                int[] jq = ParseIntArray(closestPath.Split(new char[] { '+' }));
                if (jq[0] == 1)
                    SetCellRange(firstLevel, 1, i, true);
                if (jq[0] == 2 || (jq.Length >= 2 && jq[1] == 2))
                    SetCellRange(secondLevel, 2, i, true);
            }
        }
        CellRange summaryRow = RangeFactory.arzb(tab);
        RenderRow(summaryRow);
        CellRange summarySpan = RangeFactory.arzc(tab);
        RenderSpan(summarySpan);
    }
    /// <summary>
    /// Renders row-oriented styling. The frozen range serves both frozen columns and frozen rows,
    /// and the same range objects fill several marker slots.
    /// </summary>
    private void WriteRows() {
        Session tab = asie.Host.tab.lfz().aeno();
        CellRange allCells = RangeFactory.arzf(tab);
        RenderAllCells(allCells);
        CellRange frozen = RangeFactory.arzg(tab);
        RenderFrozenColumns(frozen);
        RenderFrozenRows(frozen);
        CellRange topCells = RangeFactory.arzh(tab);
        RenderTopCells(topCells);
        CellRange grid = RangeFactory.arzi(tab);
        WriteGrid(grid);
        CellRange leftBand = RangeFactory.arzj(tab);
        RenderLeftBand(leftBand);
        CellRange rightBand = RangeFactory.arzk(tab);
        RenderRightBand(rightBand);
        CellRange labelStyle = RangeFactory.arzl(tab);
        int lastRow = asie.Center - asie.Top;
        int column = 0;
        if (asie.Primary().apmf() > 0)
            column = 1;
        // Unlike WriteRanges, every row from the first body row on gets labelStyle in the label
        // column, whatever its name.
        for (int i = lastRow; i < rowCount; i++) {
            CellStyle2 style = new CellStyle2 ();
            CellPainter.han(asie.Grid[column, i], labelStyle, style, 22, cellFormats[column, i]);
        }
        CellRange rowMarkers = RangeFactory.arzm(tab);
        ApplyRowMarkers(rowMarkers, rowMarkers, rowMarkers);
        CellRange rows = RangeFactory.arzn(tab);
        // Passes true here, where WriteCells passes false for the same call.
        RenderRows(rows, true);
        CellRange corner = RangeFactory.arzo(tab);
        ApplyCornerMarkers(corner, corner, corner);
        CellRange columnMarkers = RangeFactory.arzp(tab);
        CellRange columnMarkers2 = RangeFactory.arzq(tab);
        ApplyColumnMarkers(columnMarkers, columnMarkers2, columnMarkers2);
        // Cell formulas are written only when AllCellsEmpty reports true for the secondary source.
        bool allEmpty = AllCellsEmpty(asie.Secondary());
        if (allEmpty) {
            CellRange formulas = RangeFactory.asdj(tab);
            WriteCellFormulas(formulas);
        }
        CellRange transposed = RangeFactory.arzw(tab);
        WriteTransposedGrid(transposed);
        CellRange span = RangeFactory.arzt(tab);
        RenderSpan(span);
        CellRange row = RangeFactory.arzs(tab);
        RenderRow(row);
        // Subtotal and total rows are marked in column 1 only when Primary().apmf() exceeds 1.
        if (asie.Primary().apmf() > 1) {
            CellRange subtotalStyle = RangeFactory.arzu(tab);
            CellRange totalStyle = RangeFactory.arzv(tab);
            lastRow = asie.Center - asie.Top;
            for (int i = lastRow; i < rowCount; i++) {
                string name = (string) rowNames[i - lastRow];
                if (name == null)
                    continue;
                string recordDescriptionKey = "TITLE_VERT";
                // The prefix is TITLE_VERT, which does not match TITLE_NAMES_VERT names, because
                // those continue with NAMES after TITLE_.
                if (name.StartsWith(recordDescriptionKey)) {
                    string processName = name.Substring(recordDescriptionKey.Length);
                    int[] argsFromMethodName = ParseIntArray(processName.Split(new char[] { '+' }));
                    if (argsFromMethodName[0] == 1)
                        SetCellRange(subtotalStyle, 1, i, true);
                } else if (name == "ADJUST_METHOD") {
                    SetCellRange(subtotalStyle, 1, i, true);
                } else if (name == "BOTTOM_TITLE") {
                    SetCellRange(totalStyle, 1, i, true);
                }
            }
        }
    }
}
