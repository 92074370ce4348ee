internal partial class SheetRecordWriter2
{
    /// <summary>
    /// Styles the field-label block in two passes. The first walks each field except the last, row
    /// by row, splitting its column into spans at break tags. The second reads every tagged row and
    /// styles its subtotal and total cells. The three numbered groups of label, range and end
    /// styles are chosen per field by BuildFormatArgs.
    /// </summary>
    private void WriteBlock(CellStyle4 labelStyle1, CellStyle4 rangeStyle1, CellStyle4 endStyle1, CellStyle4 labelStyle2, CellStyle4 rangeStyle2, CellStyle4 endStyle2, CellStyle4 labelStyle3, CellStyle4 rangeStyle3, CellStyle4 endStyle3, CellStyle4 totalStyle, CellStyle4 totalEndStyle)
    {
        // Passed as the second argument of every b call below whose result is tested against the
        // row tags.
        int tagKey = 19;
        if (!atos.gdt())
        {
            return;
        }
        // With one field or fewer there is nothing before the last field, so the first loop would
        // not run.
        if (atos.gbe().aqsf() <= 1)
        {
            return;
        }
        // Row tags in atpm are indexed from this row, so atpm[0] belongs to firstRow. For example,
        // fyq 5 and fyl 2 give firstRow 3.
        int firstRow = atos.fyq - atos.fyl;
        // With rowCount 10, lastRow starts at 9. If gbs holds, outside DataOnRows it drops to 8;
        // under DataOnRows with gbg().aqsf() of 2 it drops to 7, keeping the trailing rows out of
        // the block.
        int lastRow = rowCount - 1;
        if (atos.gbs())
        {
            if (atoz != LayoutMode.DataOnRows)
            {
                lastRow--;
            }
            else if (atos.gbe().aqsf() > 1)
            {
                lastRow -= atos.gbg().aqsf();
            }
        }

        int column = 0;
        int startRow = firstRow;
        // column advances only for fields that take a column; startRow moves down one for each qmv
        // field met, so later fields start lower.
        for (int fieldIndex = 0; fieldIndex < atos.gbe().aqsf() - 1; fieldIndex++)
        {
            BlockNode field = atos.gbe().aqse(fieldIndex);
            // A qmv field writes nothing here. It still takes a column unless qog also holds,
            // which matches the count in CountCellsUpTo.
            if (field.qmv())
            {
                startRow++;
                if (!field.qog())
                {
                    column++;
                }
                continue;
            }
            CellStyle4 style = null;
            int styleId = 0;
            // BuildFormatArgs returns null or a pair of the style and its style id; a null style
            // skips the field entirely.
            object[] formatArgs = BuildFormatArgs(fieldIndex, new CellStyle4[] { labelStyle1, labelStyle2, labelStyle3 });
            if (formatArgs != null)
            {
                style = (CellStyle4)formatArgs[0];
                styleId = (int)formatArgs[1];
            }
            if (style == null)
            {
                continue;
            }
            // pendingStart holds the row where the next span begins; skipNext drops the break row
            // that the look-ahead already found.
            int pendingStart = -1;
            bool skipNext = false;
            int spanStart = startRow;
            int spanEnd = lastRow;
            for (int row = startRow; row <= lastRow; row++)
            {
                if (skipNext)
                {
                    skipNext = false;
                    continue;
                }
                // A new span opens on the row after a break, and its end is reset to lastRow until
                // another break is seen.
                if (pendingStart != -1)
                {
                    spanStart = pendingStart;
                    spanEnd = lastRow;
                    pendingStart = -1;
                }
                string tag = (string)atpm[row - firstRow];
                if (tag != null)
                {
                    if (tag.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tagKey)))
                    {
                        // The text after the prefix must be an integer, or int.Parse throws a
                        // FormatException. A level no higher than fieldIndex + 1 breaks this
                        // field's span; deeper levels are ignored.
                        int level = int.Parse(tag.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tagKey).Length));
                        if (level <= fieldIndex + 1)
                        {
                            pendingStart = row + 1;
                            continue;
                        }
                    }
                    else if (tag.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tagKey)))
                    {
                        pendingStart = row + 1;
                        continue;
                    }
                }
                // The look-ahead closes the current span on this row when the next row is a break.
                // For example, rows 3 to 9 with a level-1 tag on row 6 and fieldIndex 0 give spans
                // 3..5 and 7..9, and row 6 is skipped.
                if (row < lastRow)
                {
                    string nextTag = (string)atpm[row + 1 - firstRow];
                    if (nextTag != null)
                    {
                        if (nextTag.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tagKey)))
                        {
                            int nextLevel = int.Parse(nextTag.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tagKey).Length));
                            if (nextLevel <= fieldIndex + 1)
                            {
                                skipNext = true;
                                pendingStart = row + 2;
                                spanEnd = row;
                            }
                        }
                        else if (nextTag.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tagKey)))
                        {
                            skipNext = true;
                            pendingStart = row + 2;
                            spanEnd = row;
                        }
                    }
                }
                // The span bounds go to ApplyBorderSides with the row; block cells also set tkv
                // and tkw before being written with the field's style id.
                CellFormat5 format = new CellFormat5();
                ApplyBorderSides(format, row, spanStart, spanEnd);
                format.tkv = true;
                format.tkw = true;
                CellWriter3.hbh(atos.fzy[row, column], style, format, styleId, cellTables[row, column]);
            }
            column++;
        }

        // The second pass handles tagged rows. The text after the prefix is a '+'-separated list
        // of 1-based field indexes, each parsed by ParseIntegers.
        for (int row = firstRow; row <= lastRow; row++)
        {
            string tag = (string)atpm[row - firstRow];
            if (tag == null)
            {
                continue;
            }
            if (!tag.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tagKey)))
            {
                continue;
            }
            string indexList = tag.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tagKey).Length);
            char[] separators = new char[1];
            separators[0] = '+';
            int[] indexes = ParseIntegers(indexList.Split(separators));
            for (int k = 0; k < indexes.Length; k++)
            {
                // CountCellsUpTo turns a field index into its cell column. An index equal to the
                // field count is clamped inside it, so with 4 fields index 4 counts fields 0 to 2.
                int cellColumn = CountCellsUpTo(indexes[k] - 1);
                // An index one past the last field marks a grand-total row: style id 27 goes at
                // the counted column and at the last column, and no field lookup follows.
                if (indexes[k] == atos.gbe().aqsf())
                {
                    if (totalStyle != null)
                    {
                        CellFormat5 totalFormat = new CellFormat5();
                        totalFormat.tkt = true;
                        totalFormat.tku = true;
                        totalFormat.tkv = true;
                        totalFormat.tkw = true;
                        CellWriter3.hbh(atos.fzy[row, cellColumn], totalStyle, totalFormat, 27, cellTables[row, cellColumn]);
                    }
                    if (totalEndStyle != null)
                    {
                        CellFormat5 totalEndFormat = new CellFormat5();
                        totalEndFormat.tkt = true;
                        totalEndFormat.tku = true;
                        totalEndFormat.tkv = true;
                        totalEndFormat.tkw = true;
                        CellWriter3.hbh(atos.fzy[row, columnCount - 1], totalEndStyle, totalEndFormat, 27, cellTables[row, columnCount - 1]);
                    }
                    continue;
                }
                BlockNode field = atos.gbe().aqse(indexes[k] - 1);
                // Only qmv fields get subtotal styling; those fields were skipped in the first
                // pass.
                if (!field.qmv())
                {
                    continue;
                }
                CellStyle4 style = null;
                int styleId = 0;
                object[] formatArgs;
                // Only the last index in a tag gets the full range. Earlier indexes get just the
                // label cell in the else branch.
                if (k == indexes.Length - 1)
                {
                    formatArgs = BuildFormatArgs(indexes[k] - 1, new CellStyle4[] { rangeStyle1, rangeStyle2, rangeStyle3 });
                    if (formatArgs != null)
                    {
                        style = (CellStyle4)formatArgs[0];
                        styleId = (int)formatArgs[1];
                    }
                    if (style != null)
                    {
                        // The range runs to the grid's last column. When HasMoreCells finds no
                        // later qmv field, it stops at fyr - 1 - fyn instead.
                        int lastColumn = columnCount - 1;
                        if (HasMoreCells(indexes[k] - 1))
                        {
                            lastColumn = atos.fyr - 1 - atos.fyn;
                        }
                        // Range cells set tkt and tku, and ApplyBorderEdges receives each column
                        // with the range's first and last columns.
                        for (int col = cellColumn; col <= lastColumn; col++)
                        {
                            CellFormat5 rangeFormat = new CellFormat5();
                            ApplyBorderEdges(rangeFormat, col, cellColumn, lastColumn);
                            rangeFormat.tkt = true;
                            rangeFormat.tku = true;
                            CellWriter3.hbh(atos.fzy[row, col], style, rangeFormat, styleId, cellTables[row, col]);
                        }
                        style = null;
                    }
                    // The label and end styles are written after the range, so their calls come
                    // last for the first and last cells of the row.
                    formatArgs = BuildFormatArgs(indexes[k] - 1, new CellStyle4[] { labelStyle1, labelStyle2, labelStyle3 });
                    if (formatArgs != null)
                    {
                        style = (CellStyle4)formatArgs[0];
                        styleId = (int)formatArgs[1];
                    }
                    if (style != null)
                    {
                        CellFormat5 labelFormat = new CellFormat5();
                        labelFormat.tkt = true;
                        labelFormat.tku = true;
                        labelFormat.tkv = true;
                        labelFormat.tkw = true;
                        CellWriter3.hbh(atos.fzy[row, cellColumn], style, labelFormat, styleId, cellTables[row, cellColumn]);
                    }
                    style = null;
                    formatArgs = BuildFormatArgs(indexes[k] - 1, new CellStyle4[] { endStyle1, endStyle2, endStyle3 });
                    if (formatArgs != null)
                    {
                        style = (CellStyle4)formatArgs[0];
                        styleId = (int)formatArgs[1];
                    }
                    if (style != null)
                    {
                        CellFormat5 endFormat = new CellFormat5();
                        endFormat.tkt = true;
                        endFormat.tku = true;
                        endFormat.tkv = true;
                        endFormat.tkw = true;
                        CellWriter3.hbh(atos.fzy[row, columnCount - 1], style, endFormat, styleId, cellTables[row, columnCount - 1]);
                        style = null;
                    }
                }
                else
                {
                    formatArgs = BuildFormatArgs(indexes[k] - 1, new CellStyle4[] { labelStyle1, labelStyle2, labelStyle3 });
                    if (formatArgs != null)
                    {
                        style = (CellStyle4)formatArgs[0];
                        styleId = (int)formatArgs[1];
                    }
                    if (style != null)
                    {
                        CellFormat5 labelFormat = new CellFormat5();
                        labelFormat.tkt = true;
                        labelFormat.tku = true;
                        labelFormat.tkv = true;
                        labelFormat.tkw = true;
                        CellWriter3.hbh(atos.fzy[row, cellColumn], style, labelFormat, styleId, cellTables[row, cellColumn]);
                    }
                    style = null;
                }
            }
        }
    }

    /// <summary>
    /// Styles a column band on the right edge, from the first body row to the last. The cell grid
    /// passed to ApplyBorderSides and ApplyBorderEdges is bounded on both axes, and style id is 28.
    /// </summary>
    private void WriteRowSpan(CellStyle4 style)
    {
        if (!atos.gbu())
        {
            return;
        }
        // One gbd entry that satisfies qmt means no band is drawn.
        if (atos.gbd().aqsf() == 1 && atos.gbd().aqse(0).qmt())
        {
            return;
        }
        // Row 0 is included only when gbd is empty. Otherwise the band starts at row 1.
        int firstRow = 1;
        if (atos.gbd().aqsf() == 0)
        {
            firstRow = 0;
        }
        int lastRow = rowCount - 1;
        int lastColumn = columnCount - 1;
        int firstColumn = lastColumn;
        // Normally only the last column is styled. Under DataOnColumns with more than one gbd
        // entry, the last gbg().aqsf() columns are: columnCount 10 and 3 give columns 7 to 9.
        if (atoz == LayoutMode.DataOnColumns && atos.gbd().aqsf() > 1)
        {
            firstColumn = firstColumn - atos.gbg().aqsf() + 1;
        }
        for (int row = firstRow; row <= lastRow; row++)
        {
            for (int col = firstColumn; col <= lastColumn; col++)
            {
                CellFormat5 format = new CellFormat5();
                ApplyBorderSides(format, row, firstRow, lastRow);
                ApplyBorderEdges(format, col, firstColumn, lastColumn);
                CellWriter3.hbh(atos.fzy[row, col], style, format, 28, cellTables[row, col]);
            }
        }
    }

    /// <summary>
    /// Styles the same column band as WriteRowSpan but on its first row only, setting tkt and tku.
    /// It uses the same guards and style id 28.
    /// </summary>
    private void WriteColumnSpan(CellStyle4 style)
    {
        if (!atos.gbu())
        {
            return;
        }
        if (atos.gbd().aqsf() == 1 && atos.gbd().aqse(0).qmt())
        {
            return;
        }
        // Row 1, or row 0 when gbd is empty, as in WriteRowSpan.
        int row = 1;
        if (atos.gbd().aqsf() == 0)
        {
            row = 0;
        }
        int lastColumn = columnCount - 1;
        int firstColumn = lastColumn;
        if (atoz == LayoutMode.DataOnColumns && atos.gbd().aqsf() > 1)
        {
            firstColumn = firstColumn - atos.gbg().aqsf() + 1;
        }
        for (int col = firstColumn; col <= lastColumn; col++)
        {
            CellFormat5 format = new CellFormat5();
            ApplyBorderEdges(format, col, firstColumn, lastColumn);
            format.tkt = true;
            format.tku = true;
            CellWriter3.hbh(atos.fzy[row, col], style, format, 28, cellTables[row, col]);
        }
    }

    /// <summary>
    /// Styles the first column over the bottom rows with style id 29. It does this only when gbs
    /// holds and gbe is neither a single qmt entry nor empty while gbg has more than one entry.
    /// </summary>
    private void FillGridBounds(CellStyle4 style)
    {
        if (!atos.gbs())
        {
            return;
        }
        if (atos.gbe().aqsf() == 1 && atos.gbe().aqse(0).qmt())
        {
            return;
        }
        if (atos.gbe().aqsf() == 0 && atos.gbg().aqsf() > 1)
        {
            return;
        }
        int lastRow = rowCount - 1;
        int firstRow = lastRow;
        // Normally just the last row. Under DataOnRows with more than one gbd entry, the last
        // gbg().aqsf() rows are used, mirroring the column rule in WriteRowSpan.
        if (atoz == LayoutMode.DataOnRows && atos.gbd().aqsf() > 1)
        {
            firstRow = firstRow - atos.gbg().aqsf() + 1;
        }
        for (int row = firstRow; row <= lastRow; row++)
        {
            CellFormat5 format = new CellFormat5();
            ApplyBorderSides(format, row, firstRow, lastRow);
            format.tkv = true;
            format.tkw = true;
            // Only tkv and tkw are set beside the ApplyBorderSides result, since the cells form a
            // single column.
            CellWriter3.hbh(atos.fzy[row, 0], style, format, 29, cellTables[row, 0]);
        }
    }

    /// <summary>
    /// Styles the bottom rows across every column with style id 29. It uses the same guards and row
    /// range as FillGridBounds, and both edge helpers see the full block bounds.
    /// </summary>
    private void SplitIndexList(CellStyle4 style)
    {
        if (!atos.gbs())
        {
            return;
        }
        if (atos.gbe().aqsf() == 1 && atos.gbe().aqse(0).qmt())
        {
            return;
        }
        if (atos.gbe().aqsf() == 0 && atos.gbg().aqsf() > 1)
        {
            return;
        }
        int firstColumn = 0;
        int lastColumn = columnCount - 1;
        int lastRow = rowCount - 1;
        int firstRow = lastRow;
        if (atoz == LayoutMode.DataOnRows && atos.gbd().aqsf() > 1)
        {
            firstRow = firstRow - atos.gbg().aqsf() + 1;
        }
        for (int col = firstColumn; col <= lastColumn; col++)
        {
            for (int row = firstRow; row <= lastRow; row++)
            {
                CellFormat5 format = new CellFormat5();
                ApplyBorderEdges(format, col, firstColumn, lastColumn);
                ApplyBorderSides(format, row, firstRow, lastRow);
                CellWriter3.hbh(atos.fzy[row, col], style, format, 29, cellTables[row, col]);
            }
        }
    }

    /// <summary>
    /// Returns false at the first qmv field from index up to the second-to-last field. It returns
    /// true otherwise, including when index is already at or past the second-to-last field and the
    /// loop never runs.
    /// </summary>
    private bool HasMoreCells(int index)
    {
        for (int i = index; i < atos.gbe().aqsf() - 1; i++)
        {
            BlockNode node = atos.gbe().aqse(i);
            if (node.qmv())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Counts the fields before index that take a cell column, meaning those not both qmv and qog.
    /// Zero or negative index gives 0.
    /// </summary>
    private int CountCellsUpTo(int index)
    {
        int count = 0;
        // Clamping lets the grand-total index, one past the last field, map onto the fields before
        // the last one.
        if (index >= atos.gbe().aqsf())
        {
            index = atos.gbe().aqsf() - 1;
        }
        for (int i = 0; i < index; i++)
        {
            BlockNode node = atos.gbe().aqse(i);
            if (!node.qmv() || !node.qog())
            {
                count++;
            }
        }
        return count;
    }
}
