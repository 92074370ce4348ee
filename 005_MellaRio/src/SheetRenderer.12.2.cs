/*
 * Renders label-driven content into the cell grid held in cellData, reading one label per grid row
 * from columnNames and one per grid column from rowNames, and comparing each label with strings
 * produced by RecordTableEnumerator.b. Labels carry 1-based record numbers after the matched text,
 * either one number or several joined with '+'. WriteCellFormulas and WriteRowFormulas pass
 * matching cells to CellPainter.han together with their entry in cellFormats. WriteRangeFormulas
 * instead copies each chosen Record2's qek() and qdv() values into grid cells through anwj and
 * anwa. All three methods share cellData, the two label arrays, columnCount, rowCount and
 * cellFormats, so these must be filled before any of them runs.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRenderer
{
    // Methods
    private void WriteCellFormulas(CellRange range)
    {
        // With zero or one Secondary() records nothing is painted; limit below is apmf() - 2, so
        // it is never negative past this point.
        if (cellData.Secondary().apmf() <= 1)
        {
            return;
        }
        // Every painted row spans the same column range, from Center - 1 - Top through rowCount -
        // 1.
        int firstColumn = cellData.Center - 1 - cellData.Top;
        int lastColumn = rowCount - 1;
        // offset is the first grid row handled, and columnNames is indexed from it, so grid row
        // offset reads columnNames[0].
        int offset = cellData.BaseRow - cellData.Left;
        int limit = cellData.Secondary().apmf() - 2;
        for (int row = offset; row < columnCount; row++)
        {
            bool marked = false;
            string name = (string) columnNames[row - offset];
            // A row whose own label starts with the matched string is skipped, even if the label
            // after it would mark it.
            if (name != null)
            {
                if (name.StartsWith(RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 19)))
                {
                    continue;
                }
                if (name.StartsWith(RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 19)))
                {
                    continue;
                }
            }
            // The last row has no label after it, so it is never marked and never painted.
            if (row < columnCount - 1)
            {
                string next = (string) columnNames[row + 1 - offset];
                if (next != null)
                {
                    if (next.StartsWith(RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 19)))
                    {
                        marked = true;
                    }
                    else if (next.StartsWith(RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 19)))
                    {
                        marked = true;
                    }
                    else if (next.StartsWith(RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 19)))
                    {
                        // The numbers after the matched text are split on '+', so a label ending
                        // in "2+7" yields the indices 2 and 7.
                        string text = next.Substring(RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 19).Length);
                        int[] indices = ParseIntArray(text.Split(new char[] { '+' }));
                        if (indices != null)
                        {
                            for (int k = 0; k < indices.Length; k++)
                            {
                                // limit + 1 equals apmf() - 1; with 4 records, indices 3 and 5
                                // mark the row because 3 <= 3, while indices 4 and 5 alone would
                                // not.
                                if (indices[k] <= limit + 1)
                                {
                                    marked = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            if (!marked)
            {
                continue;
            }
            // One style object with tbh set is made per marked row and passed for every column of
            // that row.
            CellStyle2 style = new CellStyle2();
            style.tbh = true;
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                CellPainter.han(cellData.Grid[row, column], range, style, DefaultLimit, cellFormats[row, column]);
            }
        }
    }

    private void WriteRowFormulas()
    {
        // The session is fetched once and used for every range that RangeFactory.arvf builds in
        // the loop.
        Session session = cellData.Host.tab.lfz().aeno();
        int firstRow = cellData.BaseRow - cellData.Left;
        int lastRow = columnCount - 1;
        CellRange target = null;
        int column = 0;
        int index = 0;
        // The emptiness test is done once before the loop; when it is true, only entries whose
        // CountFittingColumns result is nonzero are painted.
        bool empty = AllCellsEmpty(cellData.Secondary());
        for (int row = firstRow; row <= lastRow; row++)
        {
            string name = (string) columnNames[row - firstRow];
            if (name == null)
            {
                continue;
            }
            if (name.StartsWith(RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 17)))
            {
                string text = name.Substring(RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 17).Length);
                int[] indices = ParseIntArray(text.Split(new char[] { '+' }));
                for (int k = 0; k < indices.Length; k++)
                {
                    // Label numbers are 1-based, so a label number of 3 is passed as 2 to both
                    // FindCellCount and CountFittingColumns.
                    column = FindCellCount(indices[k] - 1);
                    index = CountFittingColumns(indices[k] - 1);
                    if (!empty || index != 0)
                    {
                        target = RangeFactory.arvf(session, index);
                        CellStyle2 style = new CellStyle2();
                        CellPainter.han(cellData.Grid[row, column], target, style, 25, cellFormats[row, column]);
                    }
                }
            }
            else if (name.StartsWith(RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 17)))
            {
                // The rest of the label must be a single integer; int.Parse throws FormatException
                // otherwise, and this stops the whole method.
                int number = int.Parse(name.Substring(RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 17).Length));
                column = FindCellCount(number - 1);
                index = CountFittingColumns(number - 1);
                if (!empty || index != 0)
                {
                    target = RangeFactory.arvf(session, index);
                    CellStyle2 style = new CellStyle2();
                    CellPainter.han(cellData.Grid[row, column], target, style, 25, cellFormats[row, column]);
                }
            }
            else if (name == RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 17))
            {
                // An exact match always targets grid column 0 and is painted with 29 rather than
                // 25, and only when the records are not all empty.
                column = 0;
                if (!empty)
                {
                    target = RangeFactory.arvf(session, 0);
                    CellStyle2 style = new CellStyle2();
                    CellPainter.han(cellData.Grid[row, column], target, style, 29, cellFormats[row, column]);
                }
            }
        }
    }

    private void WriteRangeFormulas()
    {
        // The result of this chain is not kept; the method goes on using cellData directly.
        cellData.Host.tab.lfz().aeno();
        int firstRow = cellData.BaseRow - cellData.Left;
        int lastRow = columnCount - 1;
        int column = 0;
        // First pass: each row label picks Secondary() records and writes them into the row at the
        // column FindCellCount returns.
        for (int row = firstRow; row <= lastRow; row++)
        {
            string name = (string) columnNames[row - firstRow];
            if (name == null)
            {
                continue;
            }
            if (name.StartsWith(RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 10)))
            {
                string text = name.Substring(RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 10).Length);
                int[] indices = ParseIntArray(text.Split(new char[] { '+' }));
                for (int k = 0; k < indices.Length; k++)
                {
                    Record2 record = cellData.Secondary().apmg(indices[k] - 1);
                    // Records whose qdt() is true are skipped, so their cells receive no anwj or
                    // anwa call.
                    if (!record.qdt())
                    {
                        column = FindCellCount(indices[k] - 1);
                        cellData.Grid[row, column].anwj(record.qek());
                        cellData.Grid[row, column].anwa(record.qdv());
                    }
                }
            }
            else if (name.StartsWith(RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 10)))
            {
                int number = int.Parse(name.Substring(RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 10).Length));
                Record2 record = cellData.Secondary().apmg(number - 1);
                if (!record.qdt())
                {
                    column = FindCellCount(number - 1);
                    cellData.Grid[row, column].anwj(record.qek());
                    cellData.Grid[row, column].anwa(record.qdv());
                }
            }
            else if (name == RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 10))
            {
                // An exact match always uses the first record and writes it to column 0 without
                // the qdt() check, guarded only by the record count.
                if (cellData.Secondary().apmf() > 0)
                {
                    Record2 record = cellData.Secondary().apmg(0);
                    column = 0;
                    cellData.Grid[row, column].anwj(record.qek());
                    cellData.Grid[row, column].anwa(record.qdv());
                }
            }
        }

        // Second pass runs over grid columns starting at Center - Top, one column later than the
        // start used in WriteCellFormulas.
        int firstColumn = cellData.Center - cellData.Top;
        int lastColumn = rowCount - 1;
        int targetRow = 0;
        for (int col = firstColumn; col <= lastColumn; col++)
        {
            string name = (string) rowNames[col - firstColumn];
            if (name == null)
            {
                continue;
            }
            if (name.StartsWith(RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 10)))
            {
                string text = name.Substring(RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 10).Length);
                int[] indices = ParseIntArray(text.Split(new char[] { '+' }));
                for (int k = 0; k < indices.Length; k++)
                {
                    Record2 record = cellData.Primary().apmg(indices[k] - 1);
                    if (!record.qdt())
                    {
                        // The 1-based record number is used directly as the grid row, so number 1
                        // writes grid row 1 and this pass never writes row 0.
                        targetRow = indices[k];
                        cellData.Grid[targetRow, col].anwj(record.qek());
                        cellData.Grid[targetRow, col].anwa(record.qdv());
                    }
                }
            }
            else if (name.StartsWith(RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 10)))
            {
                int number = int.Parse(name.Substring(RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 10).Length));
                Record2 record = cellData.Primary().apmg(number - 1);
                if (!record.qdt())
                {
                    targetRow = number;
                    cellData.Grid[targetRow, col].anwj(record.qek());
                    cellData.Grid[targetRow, col].anwa(record.qdv());
                }
            }
            else if (name == RecordTableEnumerator.b("\x1f\x34\x1b\x36\x0a", 10))
            {
                if (cellData.Primary().apmf() > 0)
                {
                    Record2 record = cellData.Primary().apmg(0);
                    targetRow = 1;
                    cellData.Grid[targetRow, col].anwj(record.qek());
                    cellData.Grid[targetRow, col].anwa(record.qdv());
                }
            }
        }

        // Without Fallback() records the method ends here and the first two passes are its only
        // output.
        if (cellData.Fallback().apmf() <= 0)
        {
            return;
        }
        int count = cellData.Fallback().apmf();
        for (int col = firstColumn; col <= lastColumn; col++)
        {
            // Records repeat across the columns: with 3 records, column offsets 0, 1, 2 and 3 use
            // records 0, 1, 2 and 0.
            Record2 record = cellData.Fallback().apmg((col - firstColumn) % count);
            // Each record goes to every row in firstRow through lastRow, and because this pass
            // runs last, its anwj and anwa calls come after those of the earlier passes on the
            // same cells.
            for (int row = firstRow; row <= lastRow; row++)
            {
                cellData.Grid[row, col].anwj(record.qek());
                cellData.Grid[row, col].anwa(record.qdv());
            }
        }
    }
}
