/*
 * Three renderers lay out one styled sheet each: a grid view, a totals view and a header-rows
 * view. Each one gets the workbook from the context and asks LabelFactory for a fresh CellStyle2
 * for every pass. It then calls the shared writers in a fixed order. Last come passes driven by
 * labels: atra holds column labels and columnLabels holds row labels, and labels that start with a
 * marker string get extra styling through FormulaMerger.CopyCellFormulaIndexed or FillRecordRange.
 * How many header and footer levels there are, read through aqtq(), decides which of these passes
 * run.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRenderer
{
    /// <summary>
    /// Renders the grid view. It writes the shared grid, section and record passes first, then the
    /// header-level passes, the footer-level passes and the corner passes, which depend on how many
    /// levels the Headers() and Footers() collections report.
    /// </summary>
    private void RenderGrid()
    {
        // The same workbook instance goes to every LabelFactory call below, so all the styles this
        // method creates belong to one workbook.
        Workbook2 workbook = context.Book.tkz.lof().afos();
        CellStyle2 gridStyle = LabelFactory.CreateFiveCellStyle(workbook);
        WriteGridColumns(gridStyle);
        WriteGridRows(gridStyle);
        CellStyle2 columnStyle = LabelFactory.CreateFlaggedStyle(workbook);
        WriteColumnRecords2(columnStyle);
        CellStyle2 sectionStyle = LabelFactory.CreateFlaggedWhiteGridStyle(workbook);
        WriteColumnSection(sectionStyle);
        CellStyle2 rowSectionStyle = LabelFactory.CreateDeferredFlaggedStyle(workbook);
        WriteRowSection(rowSectionStyle);

        // The level-1 header pass needs at least two header levels. With a single level there is
        // no upper header row to style apart from the rest.
        if (context.Headers().aqtq() >= 2)
        {
            CellStyle2 fillStyle = LabelFactory.CreateGreyFilledStyle(workbook);
            // This is the first label column. Labels in atra are indexed from it, so the entry for
            // column index is atra[index - start], and the loop covers start up to atri.
            int start = context.ColumnOffset - context.EndRow;
            // The level never changes, so this pass only touches row 1 of CellGrid and cellTags.
            int level = 1;
            for (int index = start; index < atri; index++)
            {
                string label = (string)atra[index - start];
                // A cell is styled when its label is null or differs from the marker returned by
                // RecordTableEnumerator.b with argument 8. Only a column whose label equals that
                // marker exactly is skipped.
                if (label == null || label != RecordTableEnumerator.b("", 8))
                {
                    CellRecord4 record = new CellRecord4();
                    FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[level, index], fillStyle, record, 22, cellTags[level, index]);
                }
            }
        }

        CellStyle2 recordStyle = LabelFactory.CreateFlaggedSingleCellStyle(workbook);
        WriteRecords(recordStyle, recordStyle, recordStyle);
        CellStyle2 subtotalStyle = LabelFactory.CreateWhiteBlackFrameStyle(workbook);
        WriteSubtotals(subtotalStyle);
        CellStyle2 rowLabelStyle = LabelFactory.CreateGreyFlaggedCellStyle(workbook);
        CellStyle2 rowLabelMiddleStyle = LabelFactory.CreateFlaggedTripleCellStyle(workbook);
        CellStyle2 rowLabelLastStyle = LabelFactory.CreateTripleCellStyle(workbook);
        WriteRowLabeledRecords(rowLabelStyle, rowLabelMiddleStyle, rowLabelLastStyle);
        // Computed once from the footers. It feeds both block-style factories and also decides
        // whether WriteFormulaCells runs later.
        bool allCells = HasAllCells(context.Footers());
        CellStyle2 blockStyle = LabelFactory.CreateConditionalPairStyle(workbook, allCells);
        CellStyle2 blockAltStyle = LabelFactory.CreateConditionalReverseStyle(workbook, allCells);
        WriteBlockRecords(blockStyle, blockStyle, blockAltStyle);
        CellStyle2 typedStyle = LabelFactory.CreateTyped(workbook);
        WriteRowRecords(typedStyle);
        CellStyle2 regionStyle = LabelFactory.CreateFlaggedTripleAltStyle(workbook);
        RenderRegion(regionStyle);
        CellStyle2 columnItemStyle = LabelFactory.CreateSingleRowPairStyle(workbook);
        WriteColumnItems(columnItemStyle, false);
        CellStyle2 spanStyle = LabelFactory.CreatePatternedPairStyle(workbook);
        RenderSpans(spanStyle);
        CellStyle2 rowItemStyle = LabelFactory.CreateFlaggedAltStyle(workbook);
        WriteRowItems(rowItemStyle, false);
        CellStyle2 singleCellStyle = LabelFactory.CreateSingleCellStyle(workbook);

        // With more than one footer level, the row range from the first data row at column 0 gets
        // the single-cell style.
        if (context.Footers().aqtq() > 1)
        {
            FillRecordRange(singleCellStyle, context.BaseIndex - context.BaseRow, 0, true);
        }

        // Second header pass. A column marked as level 1, or carrying the bare marker, gets a
        // single-cell range fill starting at row 1.
        if (context.Headers().aqtq() > 1)
        {
            int start = context.ColumnOffset - context.EndRow;
            for (int index = start; index < atri; index++)
            {
                string label = (string)atra[index - start];
                if (label == null)
                {
                    continue;
                }
                if (label.StartsWith(RecordTableEnumerator.b("", 8)))
                {
                    // The text after the marker is split on '+' and parsed into numbers. For
                    // example, a label of marker plus "1+2" gives parts {1, 2}, and parts[0] == 1
                    // selects the column.
                    int[] parts = ParseInts(label.Substring(RecordTableEnumerator.b("", 8).Length).Split('+'));
                    if (parts[0] == 1)
                    {
                        FillRecordRange(singleCellStyle, 1, index, true);
                    }
                }
                else if (label == RecordTableEnumerator.b("", 8))
                {
                    // A label that is just the marker, with no numeric suffix, is treated the same
                    // as level 1.
                    FillRecordRange(singleCellStyle, 1, index, true);
                }
            }
        }

        CellStyle2 columnLabelStyle = LabelFactory.CreateFlaggedTripleElevenStyle(workbook);
        WriteColumnLabeledRecords(columnLabelStyle);
        if (allCells)
        {
            CellStyle2 formulaStyle = LabelFactory.atlj(workbook);
            WriteFormulaCells(formulaStyle);
        }
        CellStyle2 columnRecordStyle = LabelFactory.CreateSingleCellAtdaStyle(workbook);
        WriteColumnRecords(columnRecordStyle);

        // Walks the row labels in columnLabels, indexed from firstRow the same way atra is indexed
        // from the first label column.
        int firstRow = context.BaseIndex - context.BaseRow;
        for (int row = firstRow; row < atrh; row++)
        {
            string label = (string)columnLabels[row - firstRow];
            if (label == null || !label.StartsWith(RecordTableEnumerator.b("", 8)))
            {
                continue;
            }
            int[] parts = ParseInts(label.Substring(RecordTableEnumerator.b("", 8).Length).Split('+'));
            // The corner cell is styled only for rows whose first level is 1 and whose last level
            // equals the footer count. With three footer levels, a label of marker plus "1+2+3"
            // qualifies, but marker plus "1+2" does not.
            if (parts[0] != 1 || context.Footers().aqtq() <= 1 || parts[parts.Length - 1] != context.Footers().aqtq())
            {
                continue;
            }
            CellStyle2 cornerStyle = LabelFactory.CreateSingleCellEighteenStyle(workbook);
            // This is the column just left of the first label column, where the row labels end.
            int lastColumn = context.ColumnOffset - 1 - context.EndRow;
            CellRecord4 record = new CellRecord4();
            record.tmf = true;
            FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, lastColumn], cornerStyle, record, atrb, cellTags[row, lastColumn]);
        }

        // The crossing pass below needs more than two levels on both axes.
        if (context.Footers().aqtq() <= 2 || context.Headers().aqtq() <= 2)
        {
            return;
        }

        // Every cell where a marked row of level other than 1 crosses a marked column of level
        // other than 1 gets the left-cell style.
        int baseRow = context.BaseIndex - context.BaseRow;
        int baseColumn = context.ColumnOffset - context.EndRow;
        CellStyle2 leftStyle = LabelFactory.CreateLeftCellStyle(workbook);
        for (int row = baseRow; row < atrh; row++)
        {
            string rowLabel = (string)columnLabels[row - baseRow];
            if (rowLabel == null || !rowLabel.StartsWith(RecordTableEnumerator.b("", 8)))
            {
                continue;
            }
            // Here the whole text after the marker is read as one integer instead of being split
            // on '+'. Rows whose value is 1 are skipped.
            if (int.Parse(rowLabel.Substring(RecordTableEnumerator.b("", 8).Length)) == 1)
            {
                continue;
            }
            for (int column = baseColumn; column < atri; column++)
            {
                string columnLabel = (string)atra[column - baseColumn];
                if (columnLabel == null || !columnLabel.StartsWith(RecordTableEnumerator.b("", 8)))
                {
                    continue;
                }
                // Same rule for columns: level-1 column labels are left alone, so only inner
                // crossings are restyled.
                if (int.Parse(columnLabel.Substring(RecordTableEnumerator.b("", 8).Length)) == 1)
                {
                    continue;
                }
                CellRecord4 record = new CellRecord4();
                record.tmf = true;
                FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, column], leftStyle, record, atrb, cellTags[row, column]);
            }
        }
    }

    /// <summary>
    /// Renders the totals view. After the common passes, columns whose label starts with the marker
    /// for argument 5 get styling per level, depending on the numbers that follow the marker and on
    /// how many header levels exist.
    /// </summary>
    private void RenderTotals()
    {
        Workbook2 workbook = context.Book.tkz.lof().afos();
        CellStyle2 gridStyle = LabelFactory.CreateQuadCellStyle(workbook);
        WriteGridColumns(gridStyle);
        WriteGridRows(gridStyle);
        int baseRow = context.BaseIndex - context.BaseRow;
        int baseColumn = context.ColumnOffset - context.EndRow;
        CellStyle2 rangeStyle = LabelFactory.atjg(workbook);
        // The same range style fills from the first data row twice: once starting at the first
        // label column and once starting at column 0.
        FillRecordRange(rangeStyle, baseRow, baseColumn, true);
        FillRecordRange(rangeStyle, baseRow, 0, true);
        CellStyle2 sectionStyle = LabelFactory.CreateMaroonStyle(workbook);
        WriteColumnSection(sectionStyle);
        CellStyle2 headerStyle = LabelFactory.CreateRotatedMaroonStyle(workbook);
        // With exactly one header level, the rotated black style is used instead of the rotated
        // maroon one. It is passed as the first WriteRecords style, while the other two stay the
        // triple black style.
        if (context.Headers().aqtq() == 1)
        {
            headerStyle = LabelFactory.CreateRotatedBlackStyle(workbook);
        }

        CellStyle2 recordStyle = LabelFactory.CreateTripleBlackStyle(workbook);
        WriteRecords(headerStyle, recordStyle, recordStyle);
        CellStyle2 rowItemStyle = LabelFactory.CreateBlackFilledPatternStyle(workbook);
        WriteRowItems(rowItemStyle, true);
        CellStyle2 labeledStyle = LabelFactory.CreateDualAtdaStyle(workbook);
        WriteLabeledRecords(labeledStyle, labeledStyle, labeledStyle);
        CellStyle2 rowLabelStyle = LabelFactory.atiz(workbook);
        CellStyle2 rowLabelAltStyle = LabelFactory.atja(workbook);
        WriteRowLabeledRecords(rowLabelStyle, rowLabelAltStyle, rowLabelAltStyle);
        bool allCells = HasAllCells(context.Footers());
        CellStyle2 blockStyle = LabelFactory.atjb(workbook, allCells);
        WriteBlockRecords(blockStyle, blockStyle, blockStyle);
        CellStyle2 columnLabelStyle = LabelFactory.atjk(workbook);
        WriteColumnLabeledRecords(columnLabelStyle);
        CellStyle2 typedStyle = LabelFactory.CreateTyped(workbook);
        WriteRowRecords(typedStyle);
        CellStyle2 regionStyle = LabelFactory.atjc(workbook);
        RenderRegion(regionStyle);
        CellStyle2 spanStyle = LabelFactory.atje(workbook);
        RenderSpans(spanStyle);
        CellStyle2 columnStyle = LabelFactory.atjd(workbook);
        RenderColumns(columnStyle);
        if (allCells)
        {
            CellStyle2 formulaStyle = LabelFactory.atlj(workbook);
            WriteFormulaCells(formulaStyle);
        }

        // The level-driven pass below needs two or more header levels.
        if (context.Headers().aqtq() <= 1)
        {
            return;
        }

        CellStyle2 totalStyle = LabelFactory.atjh(workbook);
        CellStyle2 secondLevelStyle = LabelFactory.atji(workbook);
        CellStyle2 thirdLevelStyle = LabelFactory.atjj(workbook);
        // This row is where level-2 and level-3 range fills start.
        int levelRow = context.BaseIndex - context.BaseRow;
        baseColumn = context.ColumnOffset - context.EndRow;
        for (int column = baseColumn; column < atri; column++)
        {
            string label = (string)atra[column - baseColumn];
            if (label == null)
            {
                continue;
            }
            if (label.StartsWith(RecordTableEnumerator.b("", 5)))
            {
                // The parts are read by position. For a label of marker plus "1+2" with three
                // header levels, parts[0] == 1 fills column from row 1 with the total style, and
                // parts[1] == 2 styles the single cell at row 2.
                int[] parts = ParseInts(label.Substring(RecordTableEnumerator.b("", 5).Length).Split('+'));
                if (parts[0] == 1)
                {
                    FillRecordRange(totalStyle, 1, column, true);
                }
                if (context.Headers().aqtq() >= 3 && parts[1] == 2)
                {
                    CellRecord4 record = new CellRecord4();
                    record.tmf = true;
                    FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[2, column], secondLevelStyle, record, atrb, cellTags[2, column]);
                }
                // The third-level cell is styled when level 3 appears in either the second or the
                // third position and there are at least four header levels.
                if (context.Headers().aqtq() >= 4 && (parts[2] == 3 || parts[1] == 3))
                {
                    CellRecord4 record = new CellRecord4();
                    record.tmf = true;
                    FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[3, column], thirdLevelStyle, record, atrb, cellTags[3, column]);
                }
                // A column that starts at level 2 gets its row-2 cell styled and also a range fill
                // from the base row in the same second-level style.
                if (context.Headers().aqtq() >= 3 && parts[0] == 2)
                {
                    CellRecord4 record = new CellRecord4();
                    record.tmf = true;
                    FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[2, column], secondLevelStyle, record, atrb, cellTags[2, column]);
                    FillRecordRange(secondLevelStyle, levelRow, column, true);
                }
                // The same rule applies for a column starting at level 3, using row 3 and the
                // third-level style.
                if (context.Headers().aqtq() >= 4 && parts[0] == 3)
                {
                    CellRecord4 record = new CellRecord4();
                    record.tmf = true;
                    FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[3, column], thirdLevelStyle, record, atrb, cellTags[3, column]);
                    FillRecordRange(thirdLevelStyle, levelRow, column, true);
                }
            }
            else if (label == RecordTableEnumerator.b("", 5))
            {
                // A bare marker with no suffix fills from row 1 with the total style, as level 1
                // does.
                FillRecordRange(totalStyle, 1, column, true);
            }
        }
    }

    /// <summary>
    /// Renders the header-rows view. After the common passes, it styles header cells for columns
    /// whose label starts with the marker for argument 4.
    /// </summary>
    private void RenderHeaderRows()
    {
        Workbook2 workbook = context.Book.tkz.lof().afos();
        CellStyle2 gridStyle = LabelFactory.atjl(workbook);
        WriteGridColumns(gridStyle);
        WriteGridRows(gridStyle);
        CellStyle2 rowRecordStyle = LabelFactory.CreateSingleCellFour(workbook);
        WriteRowRecords2(rowRecordStyle);
        CellStyle2 columnRecordStyle = LabelFactory.atjm(workbook);
        WriteColumnRecords2(columnRecordStyle);
        CellStyle2 sectionStyle = LabelFactory.atjn(workbook);
        WriteColumnSection(sectionStyle);
        CellStyle2 rowSectionStyle = LabelFactory.atjo(workbook);
        WriteRowSection(rowSectionStyle);
        int baseColumn = context.ColumnOffset - context.EndRow;

        // With two or more header levels, the row-1 cell of each column marked as level 1 gets
        // levelStyle. The 22 and the new record are passed the same way as in the grid view.
        if (context.Headers().aqtq() >= 2)
        {
            CellStyle2 levelStyle = LabelFactory.atjp(workbook);
            int level = 1;
            for (int column = baseColumn; column < atri; column++)
            {
                string label = (string)atra[column - baseColumn];
                if (label == null || !label.StartsWith(RecordTableEnumerator.b("", 4)))
                {
                    continue;
                }
                int[] parts = ParseInts(label.Substring(RecordTableEnumerator.b("", 4).Length).Split('+'));
                if (parts[0] != 1)
                {
                    continue;
                }
                CellRecord4 record = new CellRecord4();
                FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[level, column], levelStyle, record, 22, cellTags[level, column]);
            }
        }

        CellStyle2 recordStyle = LabelFactory.atjq(workbook);
        CellStyle2 recordAltStyle = LabelFactory.atjr(workbook);
        WriteRecords(recordStyle, recordAltStyle, recordAltStyle);
        CellStyle2 columnLabelStyle = LabelFactory.atkf(workbook);
        WriteColumnLabeledRecords(columnLabelStyle);
        CellStyle2 subtotalStyle = LabelFactory.atjs(workbook);
        WriteSubtotals(subtotalStyle);
        CellStyle2 labeledStyle = LabelFactory.atjt(workbook);
        WriteLabeledRecords(labeledStyle, labeledStyle, labeledStyle);
        // Both fills start at the first data row. One starts at the first label column and the
        // other at column 0, so both label areas share rangeStyle.
        int baseRow = context.BaseIndex - context.BaseRow;
        baseColumn = context.ColumnOffset - context.EndRow;
        CellStyle2 rangeStyle = LabelFactory.atju(workbook);
        FillRecordRange(rangeStyle, baseRow, baseColumn, true);
        FillRecordRange(rangeStyle, baseRow, 0, true);
        CellStyle2 rowLabelStyle = LabelFactory.atjv(workbook);
        CellStyle2 rowLabelMiddleStyle = LabelFactory.atjw(workbook);
        CellStyle2 rowLabelLastStyle = LabelFactory.atjx(workbook);
        WriteRowLabeledRecords(rowLabelStyle, rowLabelMiddleStyle, rowLabelLastStyle);
        // The allCells result picks the variant of both block styles and gates the formula-cell
        // pass.
        bool allCells = HasAllCells(context.Footers());
        CellStyle2 blockStyle = LabelFactory.atjy(workbook, allCells);
        CellStyle2 blockAltStyle = LabelFactory.atjz(workbook, allCells);
        WriteBlockRecords(blockStyle, blockAltStyle, blockAltStyle);
        if (allCells)
        {
            CellStyle2 formulaStyle = LabelFactory.atlj(workbook);
            WriteFormulaCells(formulaStyle);
        }

        CellStyle2 typedStyle = LabelFactory.CreateTyped(workbook);
        WriteRowRecords(typedStyle);
        CellStyle2 regionStyle = LabelFactory.atkc(workbook);
        RenderRegion(regionStyle);
        CellStyle2 spanStyle = LabelFactory.atkb(workbook);
        RenderSpans(spanStyle);
        CellStyle2 rowItemStyle = LabelFactory.atka(workbook);
        WriteRowItems(rowItemStyle, false);

        // The final header pass needs two or more header levels.
        if (context.Headers().aqtq() <= 1)
        {
            return;
        }

        CellStyle2 headerStyle = LabelFactory.atke(workbook);
        baseColumn = context.ColumnOffset - context.EndRow;
        for (int column = baseColumn; column < atri; column++)
        {
            string label = (string)atra[column - baseColumn];
            if (label == null)
            {
                continue;
            }
            if (label.StartsWith(RecordTableEnumerator.b("", 4)))
            {
                int[] parts = ParseInts(label.Substring(RecordTableEnumerator.b("", 4).Length).Split('+'));
                // A column whose first level equals the header count gets only its single cell at
                // that row styled. Any lower level is range-filled from that row. With three
                // levels, marker plus "3" styles cell (3, column), while marker plus "2" calls
                // FillRecordRange(headerStyle, 2, column, true).
                if (parts[0] == context.Headers().aqtq())
                {
                    CellRecord4 record = new CellRecord4();
                    record.tmf = true;
                    FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[parts[0], column], headerStyle, record, atrb, cellTags[parts[0], column]);
                }
                else
                {
                    FillRecordRange(headerStyle, parts[0], column, true);
                }
            }
            else if (label == RecordTableEnumerator.b("", 4))
            {
                // A bare marker is handled as a level-1 column and range-filled from row 1.
                FillRecordRange(headerStyle, 1, column, true);
            }
        }
    }
}
