/*
 * Applies styles to a workbook's cell grid in one ordered pass: BuildRanges takes each style from
 * a single SheetContext3 and hands it to a series of writer methods, then runs four passes of its
 * own driven by marker-prefixed strings in columnLabels and rowKeys. A marked string carries
 * '+'-separated integers after the marker, and ParseIntegers turns them into the values that
 * decide column grouping levels, band rows, footer spans and highlighted columns. Column labels
 * are indexed relative to BottomOffset - EndRow and row keys relative to CaretRow - StartRow. The
 * passes' loops run rows up to columnCount and columns up to columnCount2, and each cell is
 * written through CellWriter4.CopyRecordToTableByIndex with a BorderStyle5 whose flags the pass
 * sets.
 */
using System;
using System.Collections;

internal partial class SheetExporter
{
    #region Methods
    private void BuildRanges()
    {
        const int markerKey = 18;
        // marker is the prefix that identifies a structured label or key in the passes below, and
        // a string exactly equal to marker also acts as a stop when scanning for the end of a
        // group.
        string marker = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", markerKey);

        // Every style used in this method, including those fetched inside the passes below, comes
        // from this one context.
        SheetContext3 context = workbook.Context.tke.lnk().afnx();

        CellStyle5 gridStyle = CellAccessor.ateh(context);
        WriteGridBlocks(gridStyle);
        CellStyle5 footerRowsStyle = CellAccessor.atei(context);
        WriteFooterRows(footerRowsStyle);
        CellStyle5 bandCellsStyle = CellAccessor.atej(context);
        WriteBandCells(bandCellsStyle);
        CellStyle5 columnRecordsStyle = CellAccessor.atek(context);
        WriteColumnRecords(columnRecordsStyle);
        CellStyle5 columnSpanStyle = CellAccessor.atel(context);
        WriteSpanAlongColumns(columnSpanStyle);
        CellStyle5 rowSpanStyle = CellAccessor.atem(context);
        WriteSpanAlongRows(rowSpanStyle);
        CellStyle5 blockStyle = CellAccessor.aten(context);
        CellStyle5 blockStyle2 = blockStyle;
        CellStyle5 blockStyle3 = blockStyle;
        BuildBlocks(blockStyle, blockStyle2, blockStyle3);
        CellStyle5 prefixedStyle = CellAccessor.ateo(context);
        WritePrefixedCells(prefixedStyle);
        CellStyle5 rangeRowsStyle = CellAccessor.atep(context);
        CellStyle5 rangeRowsStyle2 = CellAccessor.ateq(context);
        CellStyle5 rangeRowsStyle3 = rangeRowsStyle2;
        WriteRangeRows(rangeRowsStyle, rangeRowsStyle2, rangeRowsStyle3);
        CellStyle5 headerCellsStyle = CellAccessor.atcj(context);
        ApplyHeaderCells(headerCellsStyle);
        CellStyle5 rowCellsStyle = CellAccessor.atci(context);
        ApplyRowCells(rowCellsStyle);
        CellStyle5 formulaStyle = CellAccessor.atci(context);
        ApplyFormulaByRow(formulaStyle);
        CellStyle5 topEdgeStyle = CellAccessor.atev(context);
        WriteTopEdge(topEdgeStyle);
        CellStyle5 leftEdgeStyle = CellAccessor.atfa(context);
        WriteLeftEdge(leftEdgeStyle);
        CellStyle5 rowBlockStyle = CellAccessor.atez(context);
        WriteRowBlock(rowBlockStyle, false);

        // rowOffset is the first data row, and rowKeys[row - rowOffset] gives that grid row's key.
        int rowOffset = workbook.CaretRow - workbook.StartRow;

        //header column groups
        if (workbook.Headers().aqsv() >= 2)
        {
            // This pass groups columns on level-1 starts (first parsed value 1) and runs only when
            // Headers().aqsv() is at least 2; columnLabels[col - colOffset] is the label of grid
            // column col.
            int colOffset = workbook.BottomOffset - workbook.EndRow;
            int first = colOffset;
            int last = colOffset;
            // open toggles on each level-1 start that is reached as a start: a start found with
            // open true is styled and clears it, and the next one only sets it back, so reached
            // starts alternate between styled and skipped.
            bool open = true;

            // At the end of each iteration first is set equal to last, so an unmarked or
            // non-starting column advances first by exactly one.
            while (first < columnCount2)
            {
                string label = (string)columnLabels[first - colOffset];
                if (label != null && label.StartsWith(marker))
                {
                    int[] parts = ParseIntegers(label.Substring(marker.Length).Split(new char[] { '+' }));
                    if (parts[0] == 1)
                    {
                        if (open)
                        {
                            open = false;
                            // Null labels are passed over, and scanning stops at a label equal to
                            // marker or at the next level-1 start.
                            for (last = first + 1; last < columnCount2; last++)
                            {
                                string next = (string)columnLabels[last - colOffset];
                                if (next == null)
                                    continue;
                                if (next == marker)
                                    break;
                                if (next.StartsWith(marker))
                                {
                                    int[] nextParts = ParseIntegers(next.Substring(marker.Length).Split(new char[] { '+' }));
                                    if (nextParts[0] == 1)
                                        break;
                                }
                            }
                            // With no stop found, last is clamped to the final column, which the
                            // styling loop still excludes because it runs col < last; e.g.
                            // columnCount2 = 10 and a start at 4 gives last 9 and styles columns 4
                            // to 8.
                            if (last == columnCount2)
                                last = columnCount2 - 1;

                            CellStyle5 groupHeaderStyle = CellAccessor.ater(context);
                            CellStyle5 markedStyle = CellAccessor.ates(context);
                            CellStyle5 plainStyle = CellAccessor.atet(context);
                            CellStyle5 style = null;
                            // Row 1 gets groupHeaderStyle, then every data row whose key is not
                            // exactly marker gets markedStyle if this column's own label is marked
                            // and plainStyle otherwise; e.g. level-1 starts at columns 2 and 6
                            // style columns 2 to 5.
                            for (int col = first; col < last; col++)
                            {
                                BorderStyle5 border = new BorderStyle5();
                                CellWriter4.CopyRecordToTableByIndex(workbook.Cells[1, col], groupHeaderStyle, border, 3, CellFlagTables[1, col]);
                                rowOffset = workbook.CaretRow - workbook.StartRow;

                                string colLabel = (string)columnLabels[col - colOffset];
                                if (colLabel != null && colLabel.StartsWith(marker))
                                    style = markedStyle;
                                else
                                    style = plainStyle;

                                for (int row = rowOffset; row < columnCount; row++)
                                {
                                    string key = (string)rowKeys[row - rowOffset];
                                    if (key != marker)
                                        CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, col], style, border, 3, CellFlagTables[row, col]);
                                }
                            }
                        }
                        else
                        {
                            open = true;
                        }
                    }
                }
                // Resuming after the stop column means that column is never examined as a start; a
                // group from column 2 stopped at 6 continues scanning at 7.
                last++;
                first = last;
            }
        }

        //band rows and footer spans
        rowOffset = workbook.CaretRow - workbook.StartRow;
        // Each marked row is checked for two independent cases, so one row can receive both the
        // band style and the footer style.
        for (int row = rowOffset; row < columnCount; row++)
        {
            string key = (string)rowKeys[row - rowOffset];
            if (key == null || !key.StartsWith(marker))
                continue;

            int[] values = ParseIntegers(key.Substring(marker.Length).Split(new char[] { '+' }));
            // A first value of 1 bands the whole row starting at column 0, not at colOffset, with
            // tli set on each cell's border.
            if (values[0] == 1)
            {
                CellStyle5 bandStyle = CellAccessor.atew(context);
                for (int col = 0; col < columnCount2; col++)
                {
                    BorderStyle5 border = new BorderStyle5();
                    border.tli = true;
                    CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, col], bandStyle, border, ChunkSize, CellFlagTables[row, col]);
                }
            }

            // A last value equal to Footers().aqsv() styles the row from colOffset to the final
            // column; SetFlagsForMerge gets the column and both ends of that span, and tlj is set
            // after it.
            if (values[values.Length - 1] == workbook.Footers().aqsv())
            {
                CellStyle5 footerStyle = CellAccessor.atex(context);
                for (int col = workbook.BottomOffset - workbook.EndRow; col < columnCount2; col++)
                {
                    BorderStyle5 border = new BorderStyle5();
                    SetFlagsForMerge(border, col, workbook.BottomOffset - workbook.EndRow, columnCount2 - 1);
                    border.tlj = true;
                    CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, col], footerStyle, border, 0, CellFlagTables[row, col]);
                }
            }
        }

        //second level column groups
        if (workbook.Headers().aqsv() >= 3)
        {
            // Level-2 starts are labels whose first or second parsed value is 2, such as marker
            // followed by 2 or by 1+2; unlike the first pass there is no toggle, so every start
            // reached is styled.
            int colOffset = workbook.BottomOffset - workbook.EndRow;
            int first = colOffset;
            int last = colOffset;

            while (first < columnCount2)
            {
                string label = (string)columnLabels[first - colOffset];
                if (label != null && label.StartsWith(marker))
                {
                    int[] parts = ParseIntegers(label.Substring(marker.Length).Split(new char[] { '+' }));
                    if (parts[0] == 2 || (parts.Length >= 2 && parts[1] == 2))
                    {
                        // The scan stops at a label equal to marker or at another level-2 start,
                        // and is clamped to the last column in the same way as the first pass.
                        for (last = first + 1; last < columnCount2; last++)
                        {
                            string next = (string)columnLabels[last - colOffset];
                            if (next == null)
                                continue;
                            if (next == marker)
                                break;
                            if (!next.StartsWith(marker))
                                continue;
                            int[] nextParts = ParseIntegers(next.Substring(marker.Length).Split(new char[] { '+' }));
                            if (nextParts[0] == 2 || (nextParts.Length >= 2 && nextParts[1] == 2))
                                break;
                        }
                        if (last == columnCount2)
                            last = columnCount2 - 1;

                        CellStyle5 groupStyle = CellAccessor.ateu(context);
                        // Row 2 and all data rows, including those whose key equals marker, get
                        // groupStyle with tlk set, and one border object is shared by all writes
                        // for the column.
                        for (int col = first; col < last; col++)
                        {
                            BorderStyle5 border = new BorderStyle5();
                            border.tlk = true;
                            CellWriter4.CopyRecordToTableByIndex(workbook.Cells[2, col], groupStyle, border, ChunkSize, CellFlagTables[1, col]);
                            rowOffset = workbook.CaretRow - workbook.StartRow;
                            for (int row = rowOffset; row < columnCount; row++)
                                CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, col], groupStyle, border, ChunkSize, CellFlagTables[row, col]);
                        }
                    }
                }
                last++;
                first = last;
            }
        }

        //highlighted positions
        if (workbook.Footers().aqsv() >= 3)
        {
            // pairCount odd positions are collected as 1, 3, 5 and so on; e.g. Footers().aqsv() =
            // 6 gives pairCount 2 and positions {1, 3}, while 7 gives {1, 3, 5}.
            int pairCount = (workbook.Footers().aqsv() - 1) / 2;
            ArrayList oddPositions = new ArrayList();
            int position = -1;
            for (int n = 0; n < pairCount; n++)
            {
                position += 2;
                oddPositions.Add(position);
            }

            // rowOffset still holds CaretRow - StartRow as assigned in the earlier passes.
            for (int row = rowOffset; row < columnCount; row++)
            {
                string key = (string)rowKeys[row - rowOffset];
                if (key == null || !key.StartsWith(marker))
                    continue;

                // Each parsed value v names column v - 1, which is highlighted when it is column 0
                // or one of the odd positions; with {1, 3}, values 1, 2 and 4 highlight columns 0,
                // 1 and 3, while 3 does not.
                int[] positions = ParseIntegers(key.Substring(marker.Length).Split(new char[] { '+' }));
                for (int p = 0; p < positions.Length; p++)
                {
                    bool highlight = false;
                    if (positions[p] - 1 == 0)
                        highlight = true;
                    // ArrayList.Contains compares the boxed integers by value, so this lookup
                    // matches the positions stored above.
                    if (oddPositions.Contains(positions[p] - 1))
                        highlight = true;

                    if (highlight)
                    {
                        CellStyle5 highlightStyle = CellAccessor.atey(context);
                        BorderStyle5 border = new BorderStyle5();
                        border.tlk = true;
                        CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, positions[p] - 1], highlightStyle, border, ChunkSize, CellFlagTables[row, positions[p] - 1]);
                    }
                }
            }
        }
    }
    #endregion
}
