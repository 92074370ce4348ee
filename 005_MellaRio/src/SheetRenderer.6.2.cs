/*
 * Paints the renderer's cell grid in two stages. First it fetches a sequence of CellRange objects
 * from RangeFactory for the current session and hands each one to its matching render method. Then
 * it applies styling driven by marker names: rows and columns whose names start with the prefix
 * returned by RecordTableEnumerator.b carry '+'-separated numbers that select row blocks, column
 * borders, separators and highlighted positions. Every styled cell goes through CellPainter.han
 * with a fresh CellStyle2 and the cellFormats entry at the same coordinates. All passes share
 * cellData, rowNames, columnNames, rowCount and columnCount, and index the name lists relative to
 * the first data row or column.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRenderer
{
    private void BuildRanges()
    {
        // rtf is the second argument of every marker-prefix lookup below, so all checks compare
        // against the same prefix.
        int rtf = 2;
        // The session from the host tab is the only input RangeFactory receives, so every range
        // below is resolved against it.
        Session session = cellData.Host.tab.lfz().aeno();
        CellRange allCells = RangeFactory.arxc(session);
        RenderAllCells(allCells);
        CellRange frozenColumns = RangeFactory.arxd(session);
        RenderFrozenColumns(frozenColumns);
        CellRange topCells = RangeFactory.arxe(session);
        RenderTopCells(topCells);
        CellRange grid = RangeFactory.arxf(session);
        WriteGrid(grid);
        CellRange leftBand = RangeFactory.arxg(session);
        RenderLeftBand(leftBand);
        CellRange rightBand = RangeFactory.arxh(session);
        RenderRightBand(rightBand);
        CellRange rowMarker = RangeFactory.arxi(session);
        ApplyRowMarkers(rowMarker, rowMarker, rowMarker);
        CellRange mergedCells = RangeFactory.arxj(session);
        RenderMergedCells(mergedCells);
        CellRange columnMarker = RangeFactory.arxk(session);
        CellRange columnMarkerEnd = RangeFactory.arxl(session);
        ApplyColumnMarkers(columnMarker, columnMarkerEnd, columnMarkerEnd);
        CellRange rowTotals = RangeFactory.arve(session);
        RenderRowTotals(rowTotals);
        CellRange rowLabels = RangeFactory.arvd(session);
        RenderRowLabels(rowLabels);
        CellRange columnGroups = RangeFactory.arvd(session);
        RenderColumnGroups(columnGroups);
        CellRange span = RangeFactory.arxq(session);
        RenderSpan(span);
        CellRange singleRow = RangeFactory.arxv(session);
        RenderRow(singleRow);
        CellRange rows = RangeFactory.arxu(session);
        RenderRows(rows, false);
        // columnOffset is the first data column, and columnNames is indexed by column minus this
        // offset, so name index 0 belongs to that column.
        int columnOffset = cellData.BaseRow - cellData.Left;

        // Level-1 row blocks are painted only when Primary().apmf() is at least 2.
        if (cellData.Primary().apmf() >= 2)
        {
            // rowOffset is the first data row, and rowNames is indexed relative to it; both
            // cursors start there.
            int rowOffset = cellData.Center - cellData.Top;
            int start = rowOffset;
            int end = rowOffset;
            // After a block is painted, opening is false, so the next level-1 marker that starts a
            // scan only resets the flag, and the level-1 marker after that opens the next block.
            bool opening = true;
            while (start < rowCount)
            {
                string label = (string)rowNames[start - rowOffset];
                if (label != null && label.StartsWith(RecordTableEnumerator.b("", rtf)))
                {
                    // The text after the prefix is split on '+', so a name of prefix followed by
                    // "1+3" yields parts [1, 3] through ParseIntArray, and parts[0] selects the
                    // level.
                    int[] parts = ParseIntArray(label.Substring(RecordTableEnumerator.b("", rtf).Length).Split('+'));
                    if (parts[0] == 1)
                    {
                        if (opening)
                        {
                            opening = false;
                            end = start + 1;
                            // The block runs forward until a row named exactly the bare prefix or
                            // another level-1 marker, whichever comes first; null names never stop
                            // it.
                            while (end < rowCount)
                            {
                                label = (string)rowNames[end - rowOffset];
                                if (label != null)
                                {
                                    if (label == RecordTableEnumerator.b("", rtf))
                                    {
                                        break;
                                    }
                                    if (label.StartsWith(RecordTableEnumerator.b("", rtf)))
                                    {
                                        parts = ParseIntArray(label.Substring(RecordTableEnumerator.b("", rtf).Length).Split('+'));
                                        if (parts[0] == 1)
                                        {
                                            break;
                                        }
                                    }
                                }
                                end++;
                            }
                            // If no terminator was found, end is set to the last row index, and
                            // the painting loop runs up to but not including end.
                            if (end == rowCount)
                            {
                                end = rowCount - 1;
                            }
                            CellRange first = RangeFactory.arxm(session);
                            CellRange marked = RangeFactory.arxn(session);
                            CellRange plain = RangeFactory.arxo(session);
                            for (int current = start; current < end; current++)
                            {
                                CellStyle2 style = new CellStyle2();
                                CellPainter.han(cellData.Grid[1, current], first, style, 3, cellFormats[1, current]);
                                columnOffset = cellData.BaseRow - cellData.Left;
                                string currentLabel = (string)rowNames[current - rowOffset];
                                // Marker rows inside the block get the marked range and all other
                                // rows get plain, while column 1 always receives the first range.
                                CellRange fill = currentLabel != null && currentLabel.StartsWith(RecordTableEnumerator.b("", rtf)) ? marked : plain;
                                for (int column = columnOffset; column < columnCount; column++)
                                {
                                    string columnName = (string)columnNames[column - columnOffset];
                                    // Columns named exactly the bare prefix are left unpainted
                                    // inside the block.
                                    if (columnName != RecordTableEnumerator.b("", rtf))
                                    {
                                        CellPainter.han(cellData.Grid[column, current], fill, style, 3, cellFormats[column, current]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            opening = true;
                        }
                    }
                }
                // Moving start to end + 1 skips past a block's closing row; when no block was
                // painted, end still equals start, so this simply advances by one row.
                end++;
                start = end;
            }
        }

        // The column pass reads marker numbers from column names, parsed the same way as row
        // names.
        columnOffset = cellData.BaseRow - cellData.Left;
        for (int column = columnOffset; column < columnCount; column++)
        {
            string columnName = (string)columnNames[column - columnOffset];
            if (columnName == null || !columnName.StartsWith(RecordTableEnumerator.b("", rtf)))
            {
                continue;
            }
            int[] parts = ParseIntArray(columnName.Substring(RecordTableEnumerator.b("", rtf).Length).Split('+'));
            // A leading 1 gives the column a border style with tbg set on every row, from row 0
            // through the last.
            if (parts[0] == 1)
            {
                CellRange border = RangeFactory.arxr(session);
                for (int current = 0; current < rowCount; current++)
                {
                    CellStyle2 borderStyle = new CellStyle2();
                    borderStyle.tbg = true;
                    CellPainter.han(cellData.Grid[column, current], border, borderStyle, DefaultLimit, cellFormats[column, current]);
                }
            }
            // When the last number equals Secondary().apmf(), separator styling covers the data
            // rows only, from rowOffset to the last row. SetBorderSides receives the current row
            // plus the first and last data rows so it can place the sides.
            if (parts[parts.Length - 1] == cellData.Secondary().apmf())
            {
                CellRange separator = RangeFactory.arxs(session);
                for (int current = cellData.Center - cellData.Top; current < rowCount; current++)
                {
                    CellStyle2 separatorStyle = new CellStyle2();
                    SetBorderSides(separatorStyle, current, cellData.Center - cellData.Top, rowCount - 1);
                    separatorStyle.tbh = true;
                    CellPainter.han(cellData.Grid[column, current], separator, separatorStyle, 0, cellFormats[column, current]);
                }
            }
        }

        // Level-2 blocks need Primary().apmf() of at least 3. A row counts as a level-2 marker
        // when its first or second number is 2, so a name ending in "1+2" qualifies.
        if (cellData.Primary().apmf() >= 3)
        {
            int rowOffset = cellData.Center - cellData.Top;
            int start = rowOffset;
            int end = rowOffset;
            while (start < rowCount)
            {
                string label = (string)rowNames[start - rowOffset];
                if (label != null && label.StartsWith(RecordTableEnumerator.b("", rtf)))
                {
                    int[] parts = ParseIntArray(label.Substring(RecordTableEnumerator.b("", rtf).Length).Split('+'));
                    if (parts[0] == 2 || (parts.Length >= 2 && parts[1] == 2))
                    {
                        // The scan ends at the bare prefix or the next level-2 marker, and the
                        // skip at the loop's end then passes over that closing row.
                        end = start + 1;
                        while (end < rowCount)
                        {
                            label = (string)rowNames[end - rowOffset];
                            if (label != null)
                            {
                                if (label == RecordTableEnumerator.b("", rtf))
                                {
                                    break;
                                }
                                if (label.StartsWith(RecordTableEnumerator.b("", rtf)))
                                {
                                    parts = ParseIntArray(label.Substring(RecordTableEnumerator.b("", rtf).Length).Split('+'));
                                    if (parts[0] == 2 || (parts.Length >= 2 && parts[1] == 2))
                                    {
                                        break;
                                    }
                                }
                            }
                            end++;
                        }
                        if (end == rowCount)
                        {
                            end = rowCount - 1;
                        }
                        CellRange summary = RangeFactory.arxp(session);
                        for (int current = start; current < end; current++)
                        {
                            CellStyle2 summaryStyle = new CellStyle2();
                            summaryStyle.tbi = true;
                            // Summary styling with tbi set goes to column 2 and to every column
                            // from columnOffset to the end of each block row.
                            CellPainter.han(cellData.Grid[2, current], summary, summaryStyle, DefaultLimit, cellFormats[1, current]);
                            columnOffset = cellData.BaseRow - cellData.Left;
                            for (int column = columnOffset; column < columnCount; column++)
                            {
                                CellPainter.han(cellData.Grid[column, current], summary, summaryStyle, DefaultLimit, cellFormats[column, current]);
                            }
                        }
                    }
                }
                end++;
                start = end;
            }
        }

        // Position highlighting runs only when Secondary().apmf() is at least 3.
        if (cellData.Secondary().apmf() >= 3)
        {
            // groupRows holds the odd indices 1, 3, 5 and so on. For apmf() equal to 7, groupCount
            // is (7 - 1) / 2 = 3, and lastRow steps from -1 to 1, 3, 5.
            int groupCount = (cellData.Secondary().apmf() - 1) / 2;
            ArrayList groupRows = new ArrayList();
            int lastRow = -1;
            for (int index = 0; index < groupCount; index++)
            {
                lastRow += 2;
                groupRows.Add(lastRow);
            }
            for (int column = columnOffset; column < columnCount; column++)
            {
                string columnName = (string)columnNames[column - columnOffset];
                if (columnName == null || !columnName.StartsWith(RecordTableEnumerator.b("", rtf)))
                {
                    continue;
                }
                // In this pass each number in a column name is a one-based row position, and the
                // cell painted is at row position - 1.
                int[] positions = ParseIntArray(columnName.Substring(RecordTableEnumerator.b("", rtf).Length).Split('+'));
                for (int index = 0; index < positions.Length; index++)
                {
                    bool highlight = false;
                    // A position is highlighted when its zero-based row is 0 or one of groupRows.
                    // With groupRows {1, 3, 5}, that means positions 1, 2, 4 and 6.
                    if (positions[index] - 1 == 0)
                    {
                        highlight = true;
                    }
                    if (groupRows.Contains(positions[index] - 1))
                    {
                        highlight = true;
                    }
                    if (highlight)
                    {
                        CellRange position = RangeFactory.arxt(session);
                        CellStyle2 positionStyle = new CellStyle2();
                        positionStyle.tbi = true;
                        CellPainter.han(cellData.Grid[column, positions[index] - 1], position, positionStyle, DefaultLimit, cellFormats[column, positions[index] - 1]);
                    }
                }
            }
        }
    }
}
