/*
 * Builds three export passes over the workbook's cell grid. Each pass takes one sheet context and
 * pulls a series of CellStyle5 values from CellAccessor, then hands them in a fixed sequence to
 * shared writer helpers. After the general passes, each method walks columnLabels, indexed from
 * BottomOffset - EndRow, and the sheet pass also walks rowKeys, indexed from CaretRow - StartRow.
 * Prefixed entries carry a '+'-separated list of level numbers, and these levels, set against
 * Headers().aqsv() or Footers().aqsv(), decide which cells get a direct
 * CellWriter4.CopyRecordToTableByIndex call and which get a FillRange. CheckValueRange on the
 * footers picks the column style variants and decides whether WriteCellRange runs.
 */
using System;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetExporter
{
    /// <summary>
    /// Writes the sheet records, including the labelled header and footer cells.
    /// </summary>
    private void WriteSheetRecords()
    {
        // One context is fetched up front and passed to every CellAccessor call below, so all
        // styles in this pass are drawn from it.
        SheetContext3 context = workbook.Context.tke.lnk().afnx();
        CellStyle5 footerRows = CellAccessor.athc(context);
        // The same footerRows style is handed to both WriteFooterRows and WriteFooterColumns.
        WriteFooterRows(footerRows);
        WriteFooterColumns(footerRows);
        CellStyle5 columnRecords = CellAccessor.athd(context);
        WriteColumnRecords(columnRecords);
        CellStyle5 columnSpan = CellAccessor.athe(context);
        WriteSpanAlongColumns(columnSpan);
        CellStyle5 rowSpan = CellAccessor.athf(context);
        WriteSpanAlongRows(rowSpan);

        // Header row 1 is written cell by cell only when Headers().aqsv() is at least 2.
        if (workbook.Headers().aqsv() >= 2)
        {
            CellStyle5 headerStyle = CellAccessor.athg(context);
            // Label columns start at BottomOffset - EndRow, and columnLabels is indexed relative
            // to that start; for example BottomOffset 5 and EndRow 2 give firstColumn 3, so column
            // 3 reads columnLabels[0] and the loop stops before columnCount2.
            int firstColumn = workbook.BottomOffset - workbook.EndRow;
            int headerRow = 1;
            for (int column = firstColumn; column < columnCount2; column++)
            {
                // Entries are cast to string, so a non-string entry throws InvalidCastException;
                // null labels are not skipped by the check below and still get a header cell.
                string label = (string)columnLabels[column - firstColumn];
                if (label != null
                    && (label == RecordTableEnumerator.b("", 13) || label == RecordTableEnumerator.b("", 13)))
                    continue;

                // Each header cell gets a fresh default BorderStyle5 and the literal 22, where the
                // later writes pass ChunkSize with tlk set.
                BorderStyle5 border = new BorderStyle5();
                CellWriter4.CopyRecordToTableByIndex(workbook.Cells[headerRow, column], headerStyle, border, 22,
                    CellFlagTables[headerRow, column]);
            }
        }

        CellStyle5 blocks = CellAccessor.athh(context);
        // The single blocks style fills all three BuildBlocks arguments in this pass.
        BuildBlocks(blocks, blocks, blocks);
        CellStyle5 taggedCells = CellAccessor.athi(context);
        WriteTaggedCells(taggedCells);
        CellStyle5 rangeFirst = CellAccessor.athj(context);
        CellStyle5 rangeMiddle = CellAccessor.athk(context);
        CellStyle5 rangeLast = CellAccessor.athl(context);
        WriteRangeRows(rangeFirst, rangeMiddle, rangeLast);
        // The footer range check is computed once and reused both to choose the column style
        // variants and, further down, to decide whether WriteCellRange runs.
        bool inValueRange = CheckValueRange(workbook.Footers());
        CellStyle5 columnsOuter = CellAccessor.athm(context, inValueRange);
        CellStyle5 columnsInner = CellAccessor.athn(context, inValueRange);
        BuildColumns(columnsOuter, columnsOuter, columnsInner);
        CellStyle5 headerCells = CellAccessor.atcj(context);
        ApplyHeaderCells(headerCells);
        CellStyle5 topEdge = CellAccessor.athr(context);
        WriteTopEdge(topEdge);
        CellStyle5 columnBlock = CellAccessor.athq(context);
        WriteColumnBlock(columnBlock, false);
        CellStyle5 leftEdge = CellAccessor.athp(context);
        WriteLeftEdge(leftEdge);
        CellStyle5 rowBlock = CellAccessor.atho(context);
        WriteRowBlock(rowBlock, false);
        CellStyle5 fillStyle = CellAccessor.aths(context);

        // FillRange starts at row CaretRow - StartRow in column 0 only when Footers().aqsv()
        // exceeds 1.
        if (workbook.Footers().aqsv() > 1)
            FillRange(fillStyle, workbook.CaretRow - workbook.StartRow, 0, true);

        if (workbook.Headers().aqsv() > 1)
        {
            int firstColumn = workbook.BottomOffset - workbook.EndRow;
            for (int column = firstColumn; column < columnCount2; column++)
            {
                string label = (string)columnLabels[column - firstColumn];
                if (label == null)
                    continue;

                // A label with this prefix and the suffix "1+2" parses to levels [1, 2]; since
                // levels[0] is 1, FillRange runs from row 1 in that column, while other first
                // levels and null labels are left alone.
                if (label.StartsWith(RecordTableEnumerator.b("", 13)))
                {
                    string levelText = label.Substring(RecordTableEnumerator.b("", 13).Length);
                    // ParseIntegers turns the '+'-separated suffix into the level list, and only
                    // its first entry is checked here.
                    int[] levels = ParseIntegers(levelText.Split('+'));
                    if (levels[0] == 1)
                        FillRange(fillStyle, 1, column, true);
                }
                else if (label == RecordTableEnumerator.b("", 13))
                {
                    FillRange(fillStyle, 1, column, true);
                }
            }
        }

        CellStyle5 rowLabels = CellAccessor.athw(context);
        WriteRowLabelCells(rowLabels);
        if (inValueRange)
        {
            CellStyle5 cellRange = CellAccessor.atko(context);
            WriteCellRange(cellRange);
        }
        CellStyle5 columnArray = CellAccessor.atht(context);
        ApplyColumnArray(columnArray);

        // Row keys are indexed relative to CaretRow - StartRow, and the loop runs up to
        // columnCount.
        int firstRow = workbook.CaretRow - workbook.StartRow;
        for (int row = firstRow; row < columnCount; row++)
        {
            string key = (string)rowKeys[row - firstRow];
            if (key == null || !key.StartsWith(RecordTableEnumerator.b("", 13)))
                continue;

            string levelText = key.Substring(RecordTableEnumerator.b("", 13).Length);
            int[] levels = ParseIntegers(levelText.Split('+'));
            // A row gets a cell in the column just left of the labels only if its levels start at
            // 1 and end at Footers().aqsv(), and that value exceeds 1; with Footers().aqsv() of 3,
            // "1+2+3" qualifies while "1+2" and "2+3" are skipped.
            if (levels[0] != 1 || workbook.Footers().aqsv() <= 1
                || levels[levels.Length - 1] != workbook.Footers().aqsv())
                continue;

            // The style is fetched again on every qualifying row.
            CellStyle5 lastColumnStyle = CellAccessor.athu(context);
            // BottomOffset - 1 - EndRow is one less than the first label column; BottomOffset 5
            // and EndRow 2 give column 2.
            int lastColumn = workbook.BottomOffset - 1 - workbook.EndRow;
            BorderStyle5 border = new BorderStyle5();
            border.tlk = true;
            CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, lastColumn], lastColumnStyle, border, ChunkSize,
                CellFlagTables[row, lastColumn]);
        }

        // The inner grid pass below needs both Footers().aqsv() and Headers().aqsv() above 2;
        // otherwise the method ends here.
        if (workbook.Footers().aqsv() <= 2 || workbook.Headers().aqsv() <= 2)
            return;

        firstRow = workbook.CaretRow - workbook.StartRow;
        int firstLabelColumn = workbook.BottomOffset - workbook.EndRow;
        CellStyle5 innerStyle = CellAccessor.athv(context);
        for (int row = firstRow; row < columnCount; row++)
        {
            string key = (string)rowKeys[row - firstRow];
            if (key == null || !key.StartsWith(RecordTableEnumerator.b("", 13)))
                continue;

            // Here the suffix is parsed with int.Parse as one integer, so a key such as "1+2"
            // throws FormatException; level-1 rows are skipped.
            int rowLevel = int.Parse(key.Substring(RecordTableEnumerator.b("", 13).Length));
            if (rowLevel == 1)
                continue;

            // Each row above level 1 is crossed with every prefixed label column above level 1,
            // and each such intersection is written with innerStyle, a tlk border and ChunkSize.
            for (int column = firstLabelColumn; column < columnCount2; column++)
            {
                string label = (string)columnLabels[column - firstLabelColumn];
                if (label == null || !label.StartsWith(RecordTableEnumerator.b("", 13)))
                    continue;

                // The column labels take the same single-integer parse as the row keys.
                int columnLevel = int.Parse(label.Substring(RecordTableEnumerator.b("", 13).Length));
                if (columnLevel == 1)
                    continue;

                BorderStyle5 border = new BorderStyle5();
                border.tlk = true;
                CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], innerStyle, border, ChunkSize,
                    CellFlagTables[row, column]);
            }
        }
    }

    /// <summary>
    /// Writes the row records, including the level-labelled columns.
    /// </summary>
    private void WriteRowRecords()
    {
        // Same context setup as the sheet pass, but the footer, fill, span and block styles come
        // from a different set of CellAccessor members.
        SheetContext3 context = workbook.Context.tke.lnk().afnx();
        CellStyle5 footerRows = CellAccessor.athx(context);
        WriteFooterRows(footerRows);
        WriteFooterColumns(footerRows);
        int firstRow = workbook.CaretRow - workbook.StartRow;
        int firstColumn = workbook.BottomOffset - workbook.EndRow;
        CellStyle5 fillStyle = CellAccessor.atil(context);
        // FillRange runs twice from row CaretRow - StartRow: once starting at the first label
        // column and once at column 0.
        FillRange(fillStyle, firstRow, firstColumn, true);
        FillRange(fillStyle, firstRow, 0, true);
        CellStyle5 columnSpan = CellAccessor.athy(context);
        WriteSpanAlongColumns(columnSpan);
        CellStyle5 blockStyle = CellAccessor.athz(context);
        // When Headers().aqsv() is exactly 1, the outer block style is swapped for the atia
        // variant while the two inner arguments keep atib.
        if (workbook.Headers().aqsv() == 1)
            blockStyle = CellAccessor.atia(context);

        CellStyle5 blockInner = CellAccessor.atib(context);
        BuildBlocks(blockStyle, blockInner, blockInner);
        CellStyle5 rowBlock = CellAccessor.atic(context);
        // WriteRowBlock gets true here, where the sheet and cell passes pass false.
        WriteRowBlock(rowBlock, true);
        CellStyle5 labeledRows = CellAccessor.atid(context);
        WriteLabeledRows(labeledRows, labeledRows, labeledRows);
        CellStyle5 rangeOuter = CellAccessor.atie(context);
        CellStyle5 rangeInner = CellAccessor.atif(context);
        WriteRangeRows(rangeOuter, rangeInner, rangeInner);
        bool inValueRange = CheckValueRange(workbook.Footers());
        // All three BuildColumns arguments share one style chosen with the value range flag.
        CellStyle5 columns = CellAccessor.atig(context, inValueRange);
        BuildColumns(columns, columns, columns);
        CellStyle5 rowLabels = CellAccessor.atip(context);
        WriteRowLabelCells(rowLabels);
        CellStyle5 headerCells = CellAccessor.atcj(context);
        ApplyHeaderCells(headerCells);
        CellStyle5 topEdge = CellAccessor.atih(context);
        WriteTopEdge(topEdge);
        CellStyle5 leftEdge = CellAccessor.atij(context);
        WriteLeftEdge(leftEdge);
        CellStyle5 bottomEdge = CellAccessor.atii(context);
        WriteBottomEdge(bottomEdge);
        if (inValueRange)
        {
            CellStyle5 cellRange = CellAccessor.atko(context);
            WriteCellRange(cellRange);
        }

        // Without more than one header level the method stops before the level-labelled column
        // work.
        if (workbook.Headers().aqsv() <= 1)
            return;

        // fillStyle is reassigned, so the fill style used earlier in this method is not used past
        // this point.
        fillStyle = CellAccessor.atim(context);
        CellStyle5 secondLevel = CellAccessor.atin(context);
        CellStyle5 thirdLevel = CellAccessor.atio(context);
        firstRow = workbook.CaretRow - workbook.StartRow;
        firstColumn = workbook.BottomOffset - workbook.EndRow;
        for (int column = firstColumn; column < columnCount2; column++)
        {
            string label = (string)columnLabels[column - firstColumn];
            if (label == null)
                continue;

            // This pass recognises labels by the result of b("", 1), not the 13 used by the sheet
            // pass.
            if (label.StartsWith(RecordTableEnumerator.b("", 1)))
            {
                string levelText = label.Substring(RecordTableEnumerator.b("", 1).Length);
                int[] levels = ParseIntegers(levelText.Split('+'));
                if (levels[0] == 1)
                    FillRange(fillStyle, 1, column, true);

                // Higher header counts reach further into the level list: with Headers().aqsv() of
                // 4, a suffix "1+2+3" fills from row 1, writes row 2 because levels[1] is 2, and
                // writes row 3 because levels[2] is 3; reading levels[1] or levels[2] needs the
                // list to hold that many entries.
                if (workbook.Headers().aqsv() >= 3 && levels[1] == 2)
                {
                    BorderStyle5 border = new BorderStyle5();
                    border.tlk = true;
                    CellWriter4.CopyRecordToTableByIndex(workbook.Cells[2, column], secondLevel, border, ChunkSize,
                        CellFlagTables[2, column]);
                }

                if (workbook.Headers().aqsv() >= 4 && (levels[2] == 3 || levels[1] == 3))
                {
                    BorderStyle5 border = new BorderStyle5();
                    border.tlk = true;
                    CellWriter4.CopyRecordToTableByIndex(workbook.Cells[3, column], thirdLevel, border, ChunkSize,
                        CellFlagTables[3, column]);
                }

                // A list starting at 2, such as "2+3+4" with Headers().aqsv() of 4, writes row 2
                // with secondLevel and then fills that column from firstRow with the same style;
                // the levels[1] == 3 check above has already written row 3.
                if (workbook.Headers().aqsv() >= 3 && levels[0] == 2)
                {
                    BorderStyle5 border = new BorderStyle5();
                    border.tlk = true;
                    CellWriter4.CopyRecordToTableByIndex(workbook.Cells[2, column], secondLevel, border, ChunkSize,
                        CellFlagTables[2, column]);
                    FillRange(secondLevel, firstRow, column, true);
                }

                // A list starting at 3 writes row 3 with thirdLevel and fills the column from
                // firstRow.
                if (workbook.Headers().aqsv() >= 4 && levels[0] == 3)
                {
                    BorderStyle5 border = new BorderStyle5();
                    border.tlk = true;
                    CellWriter4.CopyRecordToTableByIndex(workbook.Cells[3, column], thirdLevel, border, ChunkSize,
                        CellFlagTables[3, column]);
                    FillRange(thirdLevel, firstRow, column, true);
                }
            }
            else if (label == RecordTableEnumerator.b("", 1))
            {
                // A label equal to the unsuffixed result fills from row 1 like a level-1 label.
                FillRange(fillStyle, 1, column, true);
            }
        }
    }

    /// <summary>
    /// Writes the cell records, including the level-labelled columns.
    /// </summary>
    private void WriteCellRecords()
    {
        SheetContext3 context = workbook.Context.tke.lnk().afnx();
        CellStyle5 footerRows = CellAccessor.atiq(context);
        WriteFooterRows(footerRows);
        WriteFooterColumns(footerRows);
        CellStyle5 cellRecords = CellAccessor.atcp(context);
        // This calls the WriteCellRecords overload that takes a CellStyle5, not this parameterless
        // method.
        WriteCellRecords(cellRecords);
        CellStyle5 columnRecords = CellAccessor.atir(context);
        WriteColumnRecords(columnRecords);
        CellStyle5 columnSpan = CellAccessor.atis(context);
        WriteSpanAlongColumns(columnSpan);
        CellStyle5 rowSpan = CellAccessor.atit(context);
        WriteSpanAlongRows(rowSpan);
        // firstColumn is computed before the header loop here and recomputed later with the same
        // expression.
        int firstColumn = workbook.BottomOffset - workbook.EndRow;

        if (workbook.Headers().aqsv() >= 2)
        {
            CellStyle5 headerStyle = CellAccessor.atiu(context);
            int headerRow = 1;
            for (int column = firstColumn; column < columnCount2; column++)
            {
                string label = (string)columnLabels[column - firstColumn];
                // Unlike the sheet pass, only labels with the b("", 8) prefix whose levels start
                // at 1 get a header cell in row 1.
                if (label == null || !label.StartsWith(RecordTableEnumerator.b("", 8)))
                    continue;

                string levelText = label.Substring(RecordTableEnumerator.b("", 8).Length);
                int[] levels = ParseIntegers(levelText.Split('+'));
                if (levels[0] != 1)
                    continue;

                BorderStyle5 border = new BorderStyle5();
                CellWriter4.CopyRecordToTableByIndex(workbook.Cells[headerRow, column], headerStyle, border, 22,
                    CellFlagTables[headerRow, column]);
            }
        }

        CellStyle5 blockOuter = CellAccessor.ativ(context);
        CellStyle5 blockInner = CellAccessor.atiw(context);
        // The outer style goes to the first BuildBlocks argument and the inner style to the other
        // two.
        BuildBlocks(blockOuter, blockInner, blockInner);
        CellStyle5 rowLabels = CellAccessor.atjk(context);
        WriteRowLabelCells(rowLabels);
        CellStyle5 taggedCells = CellAccessor.atix(context);
        WriteTaggedCells(taggedCells);
        CellStyle5 labeledRows = CellAccessor.atiy(context);
        WriteLabeledRows(labeledRows, labeledRows, labeledRows);
        int firstRow = workbook.CaretRow - workbook.StartRow;
        firstColumn = workbook.BottomOffset - workbook.EndRow;
        CellStyle5 fillStyle = CellAccessor.atiz(context);
        FillRange(fillStyle, firstRow, firstColumn, true);
        FillRange(fillStyle, firstRow, 0, true);
        CellStyle5 rangeFirst = CellAccessor.atja(context);
        CellStyle5 rangeMiddle = CellAccessor.atjb(context);
        CellStyle5 rangeLast = CellAccessor.atjc(context);
        WriteRangeRows(rangeFirst, rangeMiddle, rangeLast);
        bool inValueRange = CheckValueRange(workbook.Footers());
        CellStyle5 columnsOuter = CellAccessor.atjd(context, inValueRange);
        CellStyle5 columnsInner = CellAccessor.atje(context, inValueRange);
        // Here the outer style is used once and the inner twice, the reverse of the sheet pass's
        // split.
        BuildColumns(columnsOuter, columnsInner, columnsInner);
        // WriteCellRange runs before the header and edge writers in this pass, whereas the sheet
        // and row passes call it after them.
        if (inValueRange)
        {
            CellStyle5 cellRange = CellAccessor.atko(context);
            WriteCellRange(cellRange);
        }
        CellStyle5 headerCells = CellAccessor.atcj(context);
        ApplyHeaderCells(headerCells);
        CellStyle5 topEdge = CellAccessor.atjh(context);
        WriteTopEdge(topEdge);
        CellStyle5 leftEdge = CellAccessor.atjg(context);
        WriteLeftEdge(leftEdge);
        CellStyle5 rowBlock = CellAccessor.atjf(context);
        WriteRowBlock(rowBlock, false);

        if (workbook.Headers().aqsv() <= 1)
            return;

        CellStyle5 levelStyle = CellAccessor.atjj(context);
        firstColumn = workbook.BottomOffset - workbook.EndRow;
        for (int column = firstColumn; column < columnCount2; column++)
        {
            string label = (string)columnLabels[column - firstColumn];
            if (label == null)
                continue;

            if (label.StartsWith(RecordTableEnumerator.b("", 8)))
            {
                string levelText = label.Substring(RecordTableEnumerator.b("", 8).Length);
                int[] levels = ParseIntegers(levelText.Split('+'));
                // The first level picks the target row: with Headers().aqsv() of 3, a suffix "3"
                // writes only Cells[3, column], while "2+3" calls FillRange from row 2 with the
                // same style.
                if (levels[0] == workbook.Headers().aqsv())
                {
                    BorderStyle5 border = new BorderStyle5();
                    border.tlk = true;
                    CellWriter4.CopyRecordToTableByIndex(workbook.Cells[levels[0], column], levelStyle, border,
                        ChunkSize, CellFlagTables[levels[0], column]);
                }
                else
                {
                    FillRange(levelStyle, levels[0], column, true);
                }
            }
            else if (label == RecordTableEnumerator.b("", 8))
            {
                // A label equal to the unsuffixed b("", 8) result fills from row 1.
                FillRange(levelStyle, 1, column, true);
            }
        }
    }
}
