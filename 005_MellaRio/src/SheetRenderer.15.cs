internal partial class SheetRenderer
{
    /// <summary>
    /// Styles the footer area in two passes. The first pass walks every footer entry except the
    /// last and fills one column per level, with bands of rows. The second pass reads the row
    /// labels that carry a '+'-separated list of footer indexes and styles those subtotal rows
    /// across the columns. Each style group gives three variants, and BuildArgs picks one of them
    /// for each level.
    /// </summary>
    private void RenderRegion(CellStyle2 itemStyle, CellStyle2 lastItemStyle, CellStyle2 endStyle, CellStyle2 itemStyle2, CellStyle2 lastItemStyle2, CellStyle2 endStyle2, CellStyle2 itemStyle3, CellStyle2 lastItemStyle3, CellStyle2 endStyle3, CellStyle2 grandStyle, CellStyle2 grandEndStyle)
    {
        // The same key goes to every RecordTableEnumerator.b call below, so every prefix test in
        // this method depends on it.
        int decodeKey = 13;
        if (!context.get_Visible())
        {
            return;
        }
        // At least two footer entries are needed, because the first loop only visits levels 0 to
        // aqtq() - 2 and would do nothing otherwise.
        if (context.Footers().aqtq() <= 1)
        {
            return;
        }
        // columnLabels is indexed by row - firstRow, so firstRow maps to label 0 and every label
        // lookup below stays relative to it.
        int firstRow = context.BaseIndex - context.BaseRow;
        // Trailing rows are held back when IsSelected() is true: one row unless mode is
        // (ContentKind2)1, in which case Groups().aqtq() rows are dropped. For example, atrh = 10,
        // mode 1 and three groups give lastRow = 9 - 3 = 6.
        int lastRow = atrh - 1;
        if (context.IsSelected())
        {
            if (mode != (ContentKind2)1)
            {
                lastRow--;
            }
            else if (context.Footers().aqtq() > 1)
            {
                lastRow -= context.Groups().aqtq();
            }
        }

        // column moves on after each level that is rendered, and also after a qof() level whose
        // qpq() is false. This is the same counting rule CountColumnsUpTo uses, so the two passes
        // agree on column positions.
        int column = 0;
        int startRow = firstRow;
        for (int level = 0; level < context.Footers().aqtq() - 1; level++)
        {
            CellEntry3 entry = context.Footers().aqtp(level);
            if (entry.qof())
            {
                // Each qof() level pushes the start row of all later levels down by one, so deeper
                // levels begin lower in the region.
                startRow++;
                if (!entry.qpq())
                {
                    column++;
                }
                continue;
            }
            CellStyle2 style = null;
            int styleIndex = 0;
            // BuildArgs returns the chosen style in slot 0 and its style index in slot 1, or null.
            // A null result or a null style skips the level through continue, so column is not
            // advanced for it.
            object[] args = BuildArgs(level, new CellStyle2[] { itemStyle, itemStyle2, itemStyle3 });
            if (args != null)
            {
                style = (CellStyle2)args[0];
                styleIndex = (int)args[1];
            }
            if (style == null)
            {
                continue;
            }
            // pending holds the row where the next band starts, and skipNext tells the loop to
            // leave the following row unstyled. spanStart and spanEnd mark the band that is passed
            // to ApplyBorderFlags.
            int pending = -1;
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
                // A band start found earlier is applied on the next row that is processed, and the
                // band end is reset to lastRow until another break shortens it.
                if (pending != -1)
                {
                    spanStart = pending;
                    spanEnd = lastRow;
                    pending = -1;
                }
                string label = (string)columnLabels[row - firstRow];
                if (label != null)
                {
                    // The row label is a break at this level when it has the first decoded prefix
                    // with a parsed level of at most level + 1, or when it has the second decoded
                    // prefix. A break row gets no style, and the next band starts on the row after
                    // it.
                    if (label.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", decodeKey)))
                    {
                        // int.Parse throws if the text after the prefix is not an integer, and
                        // that aborts the whole render.
                        int labelLevel = int.Parse(label.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", decodeKey).Length));
                        if (labelLevel <= level + 1)
                        {
                            pending = row + 1;
                            continue;
                        }
                    }
                    else if (label.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", decodeKey)))
                    {
                        pending = row + 1;
                        continue;
                    }
                }
                // The look-ahead only runs below lastRow, so row + 1 stays inside columnLabels. If
                // the next row is a break, the current row closes the band (spanEnd = row), the
                // break row is skipped, and the new band starts at row + 2.
                if (row < lastRow)
                {
                    string nextLabel = (string)columnLabels[row + 1 - firstRow];
                    if (nextLabel != null)
                    {
                        if (nextLabel.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", decodeKey)))
                        {
                            int nextLevel = int.Parse(nextLabel.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", decodeKey).Length));
                            if (nextLevel <= level + 1)
                            {
                                skipNext = true;
                                pending = row + 2;
                                spanEnd = row;
                            }
                        }
                        else if (nextLabel.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", decodeKey)))
                        {
                            skipNext = true;
                            pending = row + 2;
                            spanEnd = row;
                        }
                    }
                }
                // The border flags come from the row's place in its band. tmf and tmg are set on
                // every cell of the column.
                CellRecord4 flags = new CellRecord4();
                ApplyBorderFlags(flags, row, spanStart, spanEnd);
                flags.tmf = true;
                flags.tmg = true;
                // The style is written to the grid cell together with the cellTags entry at the
                // same row and column.
                FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, column], style, flags, styleIndex, cellTags[row, column]);
            }
            column++;
        }

        // In the second pass, a label with the decoded prefix lists footer indexes separated by
        // '+'. The code reads them as 1-based, because it subtracts one before each lookup. For
        // example, the suffix "2+3" gives indexes [2, 3].
        for (int row = firstRow; row <= lastRow; row++)
        {
            string label = (string)columnLabels[row - firstRow];
            if (label == null)
            {
                continue;
            }
            if (!label.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", decodeKey)))
            {
                continue;
            }
            string list = label.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", decodeKey).Length);
            int[] indexes = ParseInts(list.Split(new char[] { '+' }));
            for (int k = 0; k < indexes.Length; k++)
            {
                // The first column of the subtotal is the number of columns that the first pass
                // gave to the entries before it.
                int firstColumn = CountColumnsUpTo(indexes[k] - 1);
                // An index equal to the footer count takes the grand style path. It writes style
                // index 27 at the first column and at the last grid column (atri - 1), with all
                // four flags set.
                if (indexes[k] == context.Footers().aqtq())
                {
                    if (grandStyle != null)
                    {
                        CellRecord4 grandFlags = new CellRecord4();
                        grandFlags.tmd = true;
                        grandFlags.tme = true;
                        grandFlags.tmf = true;
                        grandFlags.tmg = true;
                        FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, firstColumn], grandStyle, grandFlags, 27, cellTags[row, firstColumn]);
                    }
                    if (grandEndStyle != null)
                    {
                        CellRecord4 grandEndFlags = new CellRecord4();
                        grandEndFlags.tmd = true;
                        grandEndFlags.tme = true;
                        grandEndFlags.tmf = true;
                        grandEndFlags.tmg = true;
                        FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, atri - 1], grandEndStyle, grandEndFlags, 27, cellTags[row, atri - 1]);
                    }
                    continue;
                }
                CellEntry3 entry = context.Footers().aqtp(indexes[k] - 1);
                // Any other index is styled only when its footer entry has qof() set.
                if (!entry.qof())
                {
                    continue;
                }
                CellStyle2 style = null;
                int styleIndex = 0;
                object[] args;
                // Only the last index in the list gets the full-width span, followed by the item
                // style at the first column and the end style at the last column. Earlier indexes
                // get only the item cell.
                if (k == indexes.Length - 1)
                {
                    args = BuildArgs(indexes[k] - 1, new CellStyle2[] { lastItemStyle, lastItemStyle2, lastItemStyle3 });
                    if (args != null)
                    {
                        style = (CellStyle2)args[0];
                        styleIndex = (int)args[1];
                    }
                    if (style != null)
                    {
                        int lastColumn = atri - 1;
                        // When no later footer entry before the last one has qof() set, the span
                        // stops at ColumnOffset - 1 - EndRow instead of running to the grid's last
                        // column.
                        if (IsRangeEmpty(indexes[k] - 1))
                        {
                            lastColumn = context.ColumnOffset - 1 - context.EndRow;
                        }
                        for (int col = firstColumn; col <= lastColumn; col++)
                        {
                            CellRecord4 spanFlags = new CellRecord4();
                            // Edge flags come from each column's place between firstColumn and
                            // lastColumn, while tmd and tme are set on every cell of the span.
                            ApplyStyleFlags(spanFlags, col, firstColumn, lastColumn);
                            spanFlags.tmd = true;
                            spanFlags.tme = true;
                            FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, col], style, spanFlags, styleIndex, cellTags[row, col]);
                        }
                        style = null;
                    }
                    args = BuildArgs(indexes[k] - 1, new CellStyle2[] { itemStyle, itemStyle2, itemStyle3 });
                    if (args != null)
                    {
                        style = (CellStyle2)args[0];
                        styleIndex = (int)args[1];
                    }
                    if (style != null)
                    {
                        CellRecord4 itemFlags = new CellRecord4();
                        itemFlags.tmd = true;
                        itemFlags.tme = true;
                        itemFlags.tmf = true;
                        itemFlags.tmg = true;
                        FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, firstColumn], style, itemFlags, styleIndex, cellTags[row, firstColumn]);
                    }
                    style = null;
                    args = BuildArgs(indexes[k] - 1, new CellStyle2[] { endStyle, endStyle2, endStyle3 });
                    if (args != null)
                    {
                        style = (CellStyle2)args[0];
                        styleIndex = (int)args[1];
                    }
                    if (style != null)
                    {
                        CellRecord4 endFlags = new CellRecord4();
                        endFlags.tmd = true;
                        endFlags.tme = true;
                        endFlags.tmf = true;
                        endFlags.tmg = true;
                        FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, atri - 1], style, endFlags, styleIndex, cellTags[row, atri - 1]);
                        style = null;
                    }
                }
                else
                {
                    args = BuildArgs(indexes[k] - 1, new CellStyle2[] { itemStyle, itemStyle2, itemStyle3 });
                    if (args != null)
                    {
                        style = (CellStyle2)args[0];
                        styleIndex = (int)args[1];
                    }
                    if (style != null)
                    {
                        CellRecord4 itemFlags = new CellRecord4();
                        itemFlags.tmd = true;
                        itemFlags.tme = true;
                        itemFlags.tmf = true;
                        itemFlags.tmg = true;
                        FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, firstColumn], style, itemFlags, styleIndex, cellTags[row, firstColumn]);
                    }
                    style = null;
                }
            }
        }
    }

    /// <summary>
    /// Runs only when IsLocked3() is true, and is skipped when the single header entry has qod()
    /// set. It fills a block from row 1 (row 0 when there are no headers) to the last row, over the
    /// right-hand columns, using style index 28.
    /// </summary>
    private void RenderSpans(CellStyle2 style)
    {
        if (!context.IsLocked3())
        {
            return;
        }
        if (context.Headers().aqtq() == 1 && context.Headers().aqtp(0).qod())
        {
            return;
        }
        int firstRow = 1;
        if (context.Headers().aqtq() == 0)
        {
            firstRow = 0;
        }
        int lastRow = atrh - 1;
        int lastColumn = atri - 1;
        int firstColumn = lastColumn;
        // Mode (ContentKind2)2 with several headers widens the block to the last Groups().aqtq()
        // columns. For example, atri = 8 and three groups give columns 5 to 7.
        if (mode == (ContentKind2)2 && context.Headers().aqtq() > 1)
        {
            firstColumn = firstColumn - context.Groups().aqtq() + 1;
        }
        for (int row = firstRow; row <= lastRow; row++)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                CellRecord4 flags = new CellRecord4();
                ApplyBorderFlags(flags, row, firstRow, lastRow);
                ApplyStyleFlags(flags, column, firstColumn, lastColumn);
                FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, column], style, flags, 28, cellTags[row, column]);
            }
        }
    }

    /// <summary>
    /// Uses the same guards and column range as RenderSpans, but styles one row only: row 1, or row
    /// 0 when there are no headers. tmd and tme are forced on every cell.
    /// </summary>
    private void RenderColumns(CellStyle2 style)
    {
        if (!context.IsLocked3())
        {
            return;
        }
        if (context.Headers().aqtq() == 1 && context.Headers().aqtp(0).qod())
        {
            return;
        }
        int row = 1;
        if (context.Headers().aqtq() == 0)
        {
            row = 0;
        }
        int lastColumn = atri - 1;
        int firstColumn = lastColumn;
        if (mode == (ContentKind2)2 && context.Headers().aqtq() > 1)
        {
            firstColumn = firstColumn - context.Groups().aqtq() + 1;
        }
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            CellRecord4 flags = new CellRecord4();
            ApplyStyleFlags(flags, column, firstColumn, lastColumn);
            flags.tmd = true;
            flags.tme = true;
            FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, column], style, flags, 28, cellTags[row, column]);
        }
    }

    /// <summary>
    /// Runs only when IsSelected() is true. It is skipped when the single footer entry has qod()
    /// set, or when there are no footers and more than one group. It styles column 0 of the bottom
    /// rows with style index 29.
    /// </summary>
    private void RenderRows(CellStyle2 style)
    {
        if (!context.IsSelected())
        {
            return;
        }
        if (context.Footers().aqtq() == 1 && context.Footers().aqtp(0).qod())
        {
            return;
        }
        if (context.Footers().aqtq() == 0 && context.Groups().aqtq() > 1)
        {
            return;
        }
        int lastRow = atrh - 1;
        int firstRow = lastRow;
        // The row range grows to the last Groups().aqtq() rows only in mode (ContentKind2)1, and
        // only when there is more than one header.
        if (mode == (ContentKind2)1 && context.Headers().aqtq() > 1)
        {
            firstRow = firstRow - context.Groups().aqtq() + 1;
        }
        for (int row = firstRow; row <= lastRow; row++)
        {
            CellRecord4 flags = new CellRecord4();
            ApplyBorderFlags(flags, row, firstRow, lastRow);
            flags.tmf = true;
            flags.tmg = true;
            FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, 0], style, flags, 29, cellTags[row, 0]);
        }
    }

    /// <summary>
    /// Uses the same guards and row range as RenderRows, but covers every column from 0 to atri -
    /// 1. Each cell gets both edge flag sets from its place in the block.
    /// </summary>
    private void RenderRegion(CellStyle2 style)
    {
        if (!context.IsSelected())
        {
            return;
        }
        if (context.Footers().aqtq() == 1 && context.Footers().aqtp(0).qod())
        {
            return;
        }
        if (context.Footers().aqtq() == 0 && context.Groups().aqtq() > 1)
        {
            return;
        }
        int firstColumn = 0;
        int lastColumn = atri - 1;
        int lastRow = atrh - 1;
        int firstRow = lastRow;
        if (mode == (ContentKind2)1 && context.Headers().aqtq() > 1)
        {
            firstRow = firstRow - context.Groups().aqtq() + 1;
        }
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            for (int row = firstRow; row <= lastRow; row++)
            {
                CellRecord4 flags = new CellRecord4();
                ApplyStyleFlags(flags, column, firstColumn, lastColumn);
                ApplyBorderFlags(flags, row, firstRow, lastRow);
                FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, column], style, flags, 29, cellTags[row, column]);
            }
        }
    }

    /// <summary>
    /// Scans the footer entries from start up to, but not including, the last one. It returns false
    /// at the first qof() entry, and true when there is none, including when start is already past
    /// that range.
    /// </summary>
    private bool IsRangeEmpty(int start)
    {
        for (int index = start; index < context.Footers().aqtq() - 1; index++)
        {
            CellEntry3 entry = context.Footers().aqtp(index);
            if (entry.qof())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Counts the entries before index that are not both qof() and qpq(), after capping index at
    /// aqtq() - 1. For example, with four entries marked [qof and qpq, plain, qof only, any] and
    /// index 3, entries 1 and 2 count, so the result is 2.
    /// </summary>
    private int CountColumnsUpTo(int index)
    {
        int count = 0;
        if (index >= context.Footers().aqtq())
        {
            index = context.Footers().aqtq() - 1;
        }
        for (int i = 0; i < index; i++)
        {
            CellEntry3 entry = context.Footers().aqtp(i);
            if (!entry.qof() || !entry.qpq())
            {
                count++;
            }
        }
        return count;
    }
}
