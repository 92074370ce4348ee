/*
 * Writes the styled cells of a table grid into a sheet. Each region method first gets a context
 * from atos. It then takes a series of CellStyle4 ranges from CellAccessor and passes each to a
 * fill routine in a fixed sequence. Each cell is written through CellWriter3.hbh, which receives
 * the grid cell atos.fzy[row, column], a range, a new CellFormat5 with some flags set, and the
 * matching cellTables entry. Columns are selected by the names in atpo and rows by the names in
 * atpm. Those names start with a marker string from RecordTableEnumerator.b, followed by
 * '+'-separated integers that ParseIntegers turns into a level list. LinkCellBorders separately
 * makes the borders that adjacent cells share agree with each other.
 */
using System;

internal partial class SheetRecordWriter2
{
    /// <summary>
    /// Render the main region of the table.
    /// </summary>
    private void RenderMainRegion()
    {
        // The key is passed to RecordTableEnumerator.b, and the string it returns is the marker
        // that the column names in the level loop below are tested against.
        int nameKey = 9;
        // One context serves every CellAccessor lookup in this method, so all ranges come from the
        // same sheet context.
        SheetContext3 a = atos.fyc.tjp.lmv().afnh();
        CellStyle4 leadingRange = CellAccessor.atiu(a);
        atrt(leadingRange);
        atru(leadingRange);
        CellStyle4 columnRange = CellAccessor.ativ(a);
        FillColumnBands(columnRange);
        CellStyle4 footerRange = CellAccessor.atiw(a);
        atrp(footerRange);
        CellStyle4 headerRange = CellAccessor.atix(a);
        atro(headerRange);
        CellStyle4 dataRange = CellAccessor.atiy(a);
        // Offset of the first column after the leading columns; for example, fyr 5 and fyn 2 give
        // 3. atpo is indexed relative to this value.
        int firstColumn = atos.fyr - atos.fyn;
        int rowIdx = 0;
        // The data range goes on row 1 when gbd has any entries, and on row 0 otherwise.
        if (atos.gbd().Count() > 0)
            rowIdx = 1;
        for (int i = firstColumn; i < columnCount; i++)
        {
            var cell = new CellFormat5();
            // The fixed value 22 is passed in place of atpp, which the other writes use.
            CellWriter3.hbh(atos.fzy[rowIdx, i], dataRange, cell, 22, cellTables[rowIdx, i]);
        }

        CellStyle4 appendRange = CellAccessor.atiz(a);
        AppendRange(appendRange, appendRange, appendRange);
        CellStyle4 trailingRange = CellAccessor.atja(a);
        FillTrailingCells(trailingRange);
        CellStyle4 rangeCells = CellAccessor.atjb(a);
        atrr(rangeCells);
        CellStyle4 prefixedRange = CellAccessor.atjc(a);
        ApplyPrefixedRange(prefixedRange, prefixedRange, prefixedRange);
        int firstRow = atos.fyq - atos.fyl;
        firstColumn = atos.fyr - atos.fyn;
        CellStyle4 labelRange = CellAccessor.atjd(a);
        // The label range is applied twice, from firstRow to the last row: once in the first data
        // column and once in column 0.
        ApplyCellStyles(labelRange, firstRow, firstColumn, true);
        ApplyCellStyles(labelRange, firstRow, 0, true);
        CellStyle4 prefixRange = CellAccessor.atje(a);
        CellStyle4 prefixCells = CellAccessor.atjf(a);
        FillPrefixedCells(prefixRange, prefixCells, prefixCells);
        // The flag is true when no record in gbe reports qmv, which includes an empty record list.
        // It picks the span range variant and decides whether the sheet rows are written.
        bool noEmptyRow = HasEmptyRow(atos.gbe());
        CellStyle4 spanRange = CellAccessor.atjg(a, noEmptyRow);
        AppendSpan(spanRange, spanRange, spanRange);
        if (noEmptyRow)
        {
            CellStyle4 sheetRows = CellAccessor.atjx(a);
            WriteSheetRows(sheetRows);
        }
        CellStyle4 rowNameRange = CellAccessor.atbs(a);
        RenderRowNames(rowNameRange);
        CellStyle4 indexRange = CellAccessor.atjh(a);
        SplitIndexList(indexRange);
        CellStyle4 rowSpanRange = CellAccessor.atji(a);
        WriteRowSpan(rowSpanRange);

        // The level handling below runs only when gbd holds at least two entries.
        if (atos.gbd().Count() <= 1)
            return;

        labelRange = CellAccessor.atjd(a);
        CellStyle4 secondLevelRange = CellAccessor.atjj(a);
        CellStyle4 thirdLevelRange = CellAccessor.atjk(a);
        int levelRow = atos.fyq - atos.fyl;
        firstColumn = atos.fyr - atos.fyn;
        for (int i = firstColumn; i < columnCount; i++)
        {
            // atpo starts at the first data column, so column i reads entry i - firstColumn;
            // columns without a name are skipped.
            var name = (string)atpo[i - firstColumn];
            if (name == null)
                continue;

            // Columns whose name does not start with the marker get no level styling.
            if (!name.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey)))
            {
                if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey))
                    ApplyCellStyles(labelRange, 1, i, true);
                continue;
            }

            string tableName = name.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey).Length);
            // The text after the marker is split on '+' and parsed, so the marker followed by
            // "2+3" yields levels {2, 3}.
            int[] levels = ParseIntegers(tableName.Split('+'));
            // A column whose first level is 1 gets the label styles from row 1 down to the last
            // row.
            if (levels[0] == 1)
                ApplyCellStyles(labelRange, 1, i, true);

            // When gbd has at least three entries and the second level is 2, the row-2 cell of
            // this column takes the second-level range with tkv set.
            if (atos.gbd().Count() >= 3 && levels[1] == 2)
            {
                var cell = new CellFormat5();
                cell.tkv = true;
                CellWriter3.hbh(atos.fzy[2, i], secondLevelRange, cell, atpp, cellTables[2, i]);
            }

            // The row-3 cell takes the third-level range when gbd has at least four entries and
            // either the third or the second level is 3.
            if (atos.gbd().Count() >= 4 && (levels[2] == 3 || levels[1] == 3))
            {
                var cell = new CellFormat5();
                cell.tkv = true;
                CellWriter3.hbh(atos.fzy[3, i], thirdLevelRange, cell, atpp, cellTables[3, i]);
            }

            // When the first level is 2, the row-2 cell is written and the second-level range is
            // also applied to the whole column from levelRow down.
            if (atos.gbd().Count() >= 3 && levels[0] == 2)
            {
                var cell = new CellFormat5();
                cell.tkv = true;
                CellWriter3.hbh(atos.fzy[2, i], secondLevelRange, cell, atpp, cellTables[2, i]);
                ApplyCellStyles(secondLevelRange, levelRow, i, true);
            }

            // Same as the level-2 case, but for row 3 and the third-level range.
            if (atos.gbd().Count() >= 4 && levels[0] == 3)
            {
                var cell = new CellFormat5();
                cell.tkv = true;
                CellWriter3.hbh(atos.fzy[3, i], thirdLevelRange, cell, atpp, cellTables[3, i]);
                ApplyCellStyles(thirdLevelRange, levelRow, i, true);
            }
        }
    }

    /// <summary>
    /// Render the footer region of the table.
    /// </summary>
    private void RenderFooterRegion()
    {
        // Follows the same sequence as the main region, with footer-specific accessors and added
        // row bands (FillRowBands and atrv).
        SheetContext3 a = atos.fyc.tjp.lmv().afnh();
        CellStyle4 va = CellAccessor.atjm(a);
        atrs(va);
        CellStyle4 fdr = CellAccessor.atjn(a);
        atrt(fdr);
        CellStyle4 a2 = CellAccessor.atjo(a);
        FillColumnBands(a2);
        CellStyle4 a3 = CellAccessor.atbv(a);
        FillRowBands(a3);
        CellStyle4 a4 = CellAccessor.atbu(a);
        atrv(a4);
        CellStyle4 h = CellAccessor.atjp(a);
        atrp(h);
        CellStyle4 c = CellAccessor.atjq(a);
        atro(c);
        CellStyle4 a5 = CellAccessor.atjr(a);
        AppendRange(a5, a5, a5);
        CellStyle4 e = CellAccessor.atjs(a);
        FillTrailingCells(e);
        CellStyle4 a6 = CellAccessor.atjt(a);
        ApplyPrefixedRange(a6, a6, a6);
        CellStyle4 ata = CellAccessor.atju(a);
        FillPrefixedCells(ata, ata, ata);
        bool cr = HasEmptyRow(atos.gbe());
        // The empty-row flag picks the atbt span variant here, as atjg does in the main region.
        CellStyle4 b = CellAccessor.atbt(a, cr);
        AppendSpan(b, b, b);
        if (cr)
        {
            CellStyle4 fe = CellAccessor.atjx(a);
            WriteSheetRows(fe);
        }
        CellStyle4 frzRange = CellAccessor.atjv(a);
        SplitIndexList(frzRange);
        CellStyle4 spanRange = CellAccessor.atjw(a);
        WriteRowSpan(spanRange);
        CellStyle4 namedRange = CellAccessor.atbx(a);
        // Named-range level styles are applied last, after all band and span writes.
        RenderNamedRanges(namedRange);
    }

    /// <summary>
    /// Render the header region of the table.
    /// </summary>
    private void RenderHeaderRegion()
    {
        SheetContext3 a = atos.fyc.tjp.lmv().afnh();
        // The header uses a single range and passes it to both atrt and atru.
        CellStyle4 va = CellAccessor.atka(a);
        atrt(va);
        atru(va);
    }

    /// <summary>
    /// Apply the styles of the first level to the columns whose name carries the level list.
    /// </summary>
    /// <param name="tableRange">the table data range</param>
    private void RenderNamedRanges(CellStyle4 tableRange)
    {
        // The marker key here is 14, so these names are matched against a different marker than
        // the main region's.
        int nameKey = 14;
        if (atos.gbd().Count() <= 1)
            return;

        int firstColumn = atos.fyr - atos.fyn;
        for (int i = firstColumn; i < columnCount; i++)
        {
            var name = (string)atpo[i - firstColumn];
            if (name == null)
                continue;

            if (!name.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey)))
                continue;

            string tableName = name.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey).Length);
            int[] levels = ParseIntegers(tableName.Split('+'));
            // Only the first-level rule is applied; the second- and third-level cell writes of the
            // main region are not repeated here.
            if (levels[0] == 1)
                ApplyCellStyles(tableRange, 1, i, true);
        }
    }

    /// <summary>
    /// Write the first row for every column.
    /// </summary>
    private void RenderLeadingColumns(CellStyle4 frzRange)
    {
        // Every column of row 0 gets tkt and tku; ApplyBorderEdges receives the column index
        // together with the bounds 0 and columnCount - 1.
        for (int i = 0; i < columnCount; i++)
        {
            var cell = new CellFormat5();
            ApplyBorderEdges(cell, i, 0, columnCount - 1);
            cell.tkt = true;
            cell.tku = true;
            CellWriter3.hbh(atos.fzy[0, i], frzRange, cell, atpp, cellTables[0, i]);
        }
    }

    /// <summary>
    /// Write the first row of the last column.
    /// </summary>
    private void RenderLastColumnCell(CellStyle4 frzRange)
    {
        var cell = new CellFormat5();
        cell.tkt = true;
        cell.tku = true;
        cell.tkv = true;
        cell.tkw = true;
        // Only the last cell of row 0 is written, with all four flags set; this requires
        // columnCount to be at least 1.
        CellWriter3.hbh(atos.fzy[0, columnCount - 1], frzRange, cell, atpp, cellTables[0, columnCount - 1]);
    }

    /// <summary>
    /// Write the cells whose name ends with the current record count.
    /// </summary>
    private void RenderNamedCellRows(CellStyle4 sumRange)
    {
        int nameKey = 17;
        // Nothing is written when gbe is empty.
        if (atos.gbe().Count() <= 0)
            return;

        // The column one to the left of the first data column; for example, fyr 5 and fyn 2 give
        // column 2.
        int col = atos.fyr - 1 - atos.fyn;
        int firstRow = atos.fyq - atos.fyl;
        for (int i = firstRow; i < columnCount; i++)
        {
            // atpm is indexed relative to firstRow, so loop index i reads entry i - firstRow.
            var name = (string)atpm[i - firstRow];
            if (name == null)
                continue;

            if (!name.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey)))
                continue;

            string tableName = name.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey).Length);
            int[] levels = ParseIntegers(tableName.Split('+'));
            // A row is written only when its last level equals the record count; for example,
            // "1+2+3" qualifies when gbe holds three records.
            if (levels[levels.Length - 1] != atos.gbe().Count())
                continue;

            var cell = new CellFormat5();
            CellWriter3.hbh(atos.fzy[i, col], sumRange, cell, atpp, cellTables[i, col]);
        }
    }

    /// <summary>
    /// Write whole rows whose name starts at the first level.
    /// </summary>
    private void RenderCellRange(CellStyle4 tableRange)
    {
        int nameKey = 12;
        // Requires at least two records in gbe.
        if (atos.gbe().Count() <= 1)
            return;

        int firstRow = atos.fyq - atos.fyl;
        for (int i = firstRow; i < rowCount; i++)
        {
            var name = (string)atpm[i - firstRow];
            if (name == null)
                continue;

            if (!name.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey)))
                continue;

            string tableName = name.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey).Length);
            int[] levels = ParseIntegers(tableName.Split('+'));
            // Only rows whose first level is 1 are filled, and each of their columns gets tkt set.
            if (levels[0] != 1)
                continue;

            for (int j = 0; j < columnCount; j++)
            {
                var cell = new CellFormat5();
                cell.tkt = true;
                CellWriter3.hbh(atos.fzy[i, j], tableRange, cell, atpp, cellTables[i, j]);
            }
        }
    }

    /// <summary>
    /// Write the data rows of every named column.
    /// </summary>
    private void RenderRowNames(CellStyle4 ctblRange)
    {
        int nameKey = 16;
        int firstColumn = atos.fyr - atos.fyn;
        int firstRow = atos.fyq - atos.fyl;
        // Each marked column is filled from firstRow to the last row with the given range, with no
        // flags set.
        for (int i = firstColumn; i < columnCount; i++)
        {
            var name = (string)atpo[i - firstColumn];
            if (name == null)
                continue;

            if (!name.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey)))
                continue;

            for (int j = firstRow; j < rowCount; j++)
            {
                var cell = new CellFormat5();
                CellWriter3.hbh(atos.fzy[j, i], ctblRange, cell, atpp, cellTables[j, i]);
            }
        }
    }

    /// <summary>
    /// Write the data cells of every row that is not named.
    /// </summary>
    private void RenderColumnNames(CellStyle4 columnRange)
    {
        int nameKey = 17;
        int firstColumn = atos.fyr - atos.fyn;
        int firstRow = atos.fyq - atos.fyl;
        for (int i = firstColumn; i < columnCount; i++)
        {
            for (int j = firstRow; j < rowCount; j++)
            {
                var name = (string)atpm[j - firstRow];
                // atpm is read once per cell. Rows whose name carries this marker are left out,
                // while rows without a name are written.
                if (name != null
                    && (name.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey))
                        || name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey)))
                    continue;

                var cell = new CellFormat5();
                CellWriter3.hbh(atos.fzy[j, i], columnRange, cell, atpp, cellTables[j, i]);
            }
        }
    }

    /// <summary>
    /// Write the cells of one column from the given row on.
    /// </summary>
    /// <param name="tableRange"></param>
    /// <param name="firstRow">first row index</param>
    /// <param name="column">column index</param>
    /// <param name="fullRange">write up to the last row</param>
    private void ApplyCellStyles(CellStyle4 tableRange, int firstRow, int column, bool fullRange)
    {
        // By default the cells run down to the last row of the grid.
        int lastRow = rowCount - 1;
        // Rows are trimmed only when fullRange is false and gbs holds. Outside Compact mode one
        // row is dropped; in Compact mode with more than one record, the gbg count is dropped. For
        // example, rowCount 10 with three gbg entries gives lastRow 6.
        if (!fullRange && atos.gbs())
        {
            if (atoz != LayoutMode.Compact)
                lastRow--;
            else if (atos.gbe().Count() > 1)
                lastRow -= atos.gbg().Count();
        }

        for (int i = firstRow; i <= lastRow; i++)
        {
            var cell = new CellFormat5();
            // Every cell written by this method gets tkv set.
            cell.tkv = true;
            CellWriter3.hbh(atos.fzy[i, column], tableRange, cell, atpp, cellTables[i, column]);
        }
    }

    /// <summary>
    /// Stops and returns false at the first record whose qmv is true; otherwise it returns true,
    /// and it returns true for an empty list.
    /// </summary>
    private bool HasEmptyRow(RecordList2 records)
    {
        for (int i = 0; i < records.Count(); i++)
        {
            if (records.aqse(i).qmv())
                return false;
        }
        return true;
    }

    /// <summary>
    /// Make the borders that neighbouring cells share agree, keeping the wider one.
    /// </summary>
    private void LinkCellBorders(CellStyle4[,] cells, System.Collections.Hashtable[,] borderTables, int rows, int columns)
    {
        // The vertical pass starts at row 1 so that each cell can be compared with the cell above
        // it.
        for (int i = 1; i < rows; i++)
        {
            for (int j = 0; j < columns; j++)
            {
                // If the top border in borderTables is wider than the upper cell's bottom border,
                // it is copied onto that bottom border and the bottom border is marked with apat.
                // For example, widths 3 and 1 give both sides width 3. Equal widths are left
                // unchanged.
                if (cells[i, j].apaq(RecordKind.TopBorder)
                    && (int)borderTables[i, j][PropertyKind3.TopBorder] > (int)borderTables[i - 1, j][PropertyKind3.BottomBorder])
                {
                    cells[i - 1, j].apba().aayy(PropertyKind3.BottomBorder).bbas(cells[i, j].apba().aayy(PropertyKind3.TopBorder));
                    cells[i - 1, j].apat(RecordKind.BottomBorder);
                }

                // This is the reverse case: a wider bottom border on the upper cell is copied down
                // onto the lower cell's top border.
                if (cells[i - 1, j].apaq(RecordKind.BottomBorder)
                    && (int)borderTables[i - 1, j][PropertyKind3.BottomBorder] > (int)borderTables[i, j][PropertyKind3.TopBorder])
                {
                    cells[i, j].apba().aayy(PropertyKind3.TopBorder).bbas(cells[i - 1, j].apba().aayy(PropertyKind3.BottomBorder));
                    cells[i, j].apat(RecordKind.TopBorder);
                }
            }
        }

        // The horizontal pass works the same way, comparing each cell's left border with the right
        // border of the cell to its left.
        for (int i = 0; i < rows; i++)
        {
            for (int j = 1; j < columns; j++)
            {
                if (cells[i, j].apaq(RecordKind.LeftBorder)
                    && (int)borderTables[i, j][PropertyKind3.LeftBorder] > (int)borderTables[i, j - 1][PropertyKind3.RightBorder])
                {
                    cells[i, j - 1].apba().aayy(PropertyKind3.RightBorder).bbas(cells[i, j].apba().aayy(PropertyKind3.LeftBorder));
                    cells[i, j - 1].apat(RecordKind.RightBorder);
                }

                if (cells[i, j - 1].apaq(RecordKind.RightBorder)
                    && (int)borderTables[i, j - 1][PropertyKind3.RightBorder] > (int)borderTables[i, j][PropertyKind3.LeftBorder])
                {
                    cells[i, j].apba().aayy(PropertyKind3.LeftBorder).bbas(cells[i, j - 1].apba().aayy(PropertyKind3.RightBorder));
                    cells[i, j].apat(RecordKind.LeftBorder);
                }
            }
        }
    }
}
