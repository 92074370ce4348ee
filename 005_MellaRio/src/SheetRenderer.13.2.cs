/*
 * Paints styled cell ranges onto asie.Grid through CellPainter.han, with one method per region of
 * the rendered sheet. Each Render method first checks flags and record counts on asie and returns
 * early when its region does not apply. It then works out a band of rows or columns from
 * columnCount, rowCount and the apmf() counts of Primary, Secondary and Fallback, and widens or
 * narrows that band in Outline or Tabular mode. A new CellStyle2 is built for every painted cell,
 * and SetBorderEdges or SetBorderSides mark where the cell sits in its band. RenderGrid also reads
 * column keys from asiy and uses FindCellCount and HasCellsFrom to turn a Secondary record index
 * into a grid row.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRenderer
{
    #region Methods
    /// <summary>
    /// Works in two passes and does nothing unless ShowRowTotals is on and Secondary has at least
    /// two records. The first pass paints one row per Secondary record, except the last, across the
    /// column band, and splits it into segments at break columns. The second pass paints the
    /// columns whose asiy key lists record indices.
    /// </summary>
    private void RenderGrid(CellRange startRange1, CellRange spanRange1, CellRange endRange1, CellRange startRange2, CellRange spanRange2, CellRange endRange2, CellRange startRange3, CellRange spanRange3, CellRange endRange3, CellRange totalStart, CellRange totalEnd)
    {
        if (!asie.ShowRowTotals())
        {
            return;
        }
        if (asie.Secondary().apmf() <= 1)
        {
            return;
        }
        // offset maps a grid column to its asiy slot through asiy[column - offset]. For example,
        // BaseRow 3 and Left 1 give offset 2, so grid column 2 reads asiy[0].
        int offset = asie.BaseRow - asie.Left;
        int lastColumn = columnCount - 1;
        // In fixed mode trailing columns are kept out of the band: Outline mode removes the
        // Fallback count, and any other mode removes one column.
        if (asie.IsFixed())
        {
            if (asil == LayoutMode.Outline)
            {
                if (asie.Secondary().apmf() > 1)
                {
                    lastColumn -= asie.Fallback().apmf();
                }
            }
            else
            {
                lastColumn--;
            }
        }

        int rowIndex = 0;
        int startColumn = offset;
        // Stops before the last Secondary record; in the second pass an index equal to apmf()
        // selects totalStart and totalEnd.
        for (int index = 0; index < asie.Secondary().apmf() - 1; index++)
        {
            Record2 record = asie.Secondary().apmg(index);
            // A record with qfe() true gets no row in this pass. It shifts the start column right
            // by one and uses up a row only when qfh() is false, which matches the rows that
            // FindCellCount counts.
            if (record.qfe())
            {
                startColumn++;
                if (!record.qfh())
                {
                    rowIndex++;
                }
                continue;
            }

            CellRange range = null;
            int format = 0;
            // PickCellValues returns a pair, the range and its format, taken from the three start
            // ranges for this index. When it gives no range the record is skipped without
            // advancing rowIndex.
            object[] values = PickCellValues(index, new CellRange[] { startRange1, startRange2, startRange3 });
            if (values != null)
            {
                range = (CellRange)values[0];
                format = (int)values[1];
            }
            if (range == null)
            {
                continue;
            }

            // first and last are the bounds of the current segment passed to SetBorderEdges;
            // nextStart and skipNext move those bounds when a break column is met.
            int nextStart = -1;
            bool skipNext = false;
            int first = startColumn;
            int last = lastColumn;
            for (int column = startColumn; column <= lastColumn; column++)
            {
                if (skipNext)
                {
                    skipNext = false;
                    continue;
                }
                if (nextStart != -1)
                {
                    first = nextStart;
                    last = lastColumn;
                    nextStart = -1;
                }

                // A key with the prefix and a level number at or below index + 1 marks a break
                // column. For index 0 and level 1 the column is left unpainted and the next
                // segment starts at column + 1.
                string key = (string)asiy[column - offset];
                if (key != null)
                {
                    if (key.StartsWith(RecordTableEnumerator.b("", 16)))
                    {
                        int level = int.Parse(key.Substring(RecordTableEnumerator.b("", 16).Length));
                        if (level <= index + 1)
                        {
                            nextStart = column + 1;
                            continue;
                        }
                    }
                    else if (key.StartsWith(RecordTableEnumerator.b("", 16)))
                    {
                        nextStart = column + 1;
                        continue;
                    }
                }

                // Looks one column ahead so the cell before a break closes its segment. With a
                // break at column 5, column 4 gets last = 4, column 5 is skipped and the next
                // segment starts at 6.
                if (column < lastColumn)
                {
                    key = (string)asiy[column + 1 - offset];
                    if (key != null)
                    {
                        if (key.StartsWith(RecordTableEnumerator.b("", 16)))
                        {
                            int level = int.Parse(key.Substring(RecordTableEnumerator.b("", 16).Length));
                            if (level <= index + 1)
                            {
                                skipNext = true;
                                nextStart = column + 2;
                                last = column;
                            }
                        }
                        else if (key.StartsWith(RecordTableEnumerator.b("", 16)))
                        {
                            skipNext = true;
                            nextStart = column + 2;
                            last = column;
                        }
                    }
                }

                CellStyle2 style = new CellStyle2();
                SetBorderEdges(style, column, first, last);
                style.tbi = true;
                style.tbj = true;
                CellPainter.han(asie.Grid[column, rowIndex], range, style, format, cellFormats[column, rowIndex]);
            }
            // Moves down one row only after a record's row has been painted.
            rowIndex++;
        }

        // Second pass: for each column whose key has the prefix, the text after the prefix is
        // split on '+' and ParseIntArray turns the pieces into 1-based record indices, so "2+3"
        // names records 2 and 3.
        for (int column = offset; column <= lastColumn; column++)
        {
            string key = (string)asiy[column - offset];
            if (key == null || !key.StartsWith(RecordTableEnumerator.b("", 16)))
            {
                continue;
            }
            string text = key.Substring(RecordTableEnumerator.b("", 16).Length);
            int[] indices = ParseIntArray(text.Split(new char[] { '+' }));
            for (int k = 0; k < indices.Length; k++)
            {
                // The starting row is the number of rows used by the records before this one.
                int start = FindCellCount(indices[k] - 1);
                // An index one past the last valid record index paints the total ranges with
                // format 27 at the start row and at the bottom row.
                if (indices[k] == asie.Secondary().apmf())
                {
                    if (totalStart != null)
                    {
                        CellStyle2 style = new CellStyle2();
                        style.tbg = true;
                        style.tbh = true;
                        style.tbi = true;
                        style.tbj = true;
                        CellPainter.han(asie.Grid[column, start], totalStart, style, 27, cellFormats[column, start]);
                    }
                    if (totalEnd != null)
                    {
                        CellStyle2 style = new CellStyle2();
                        style.tbg = true;
                        style.tbh = true;
                        style.tbi = true;
                        style.tbj = true;
                        CellPainter.han(asie.Grid[column, rowCount - 1], totalEnd, style, 27, cellFormats[column, rowCount - 1]);
                    }
                    continue;
                }

                // Other indices are painted only when their record has qfe() true, which are the
                // records that took no row in the first pass.
                Record2 record = asie.Secondary().apmg(indices[k] - 1);
                if (!record.qfe())
                {
                    continue;
                }

                CellRange range = null;
                int format = 0;
                object[] values;
                // Only the last index in the list draws the vertical run and its bottom cap.
                // Indices earlier in the list paint only their starting cell.
                if (k == indices.Length - 1)
                {
                    values = PickCellValues(indices[k] - 1, new CellRange[] { spanRange1, spanRange2, spanRange3 });
                    if (values != null)
                    {
                        range = (CellRange)values[0];
                        format = (int)values[1];
                    }
                    if (range != null)
                    {
                        // The run goes down to the bottom row unless HasCellsFrom is true, in
                        // which case it stops at Center - 1 - Top.
                        int end = rowCount - 1;
                        if (HasCellsFrom(indices[k] - 1))
                        {
                            end = asie.Center - 1 - asie.Top;
                        }
                        for (int position = start; position <= end; position++)
                        {
                            CellStyle2 style = new CellStyle2();
                            SetBorderSides(style, position, start, end);
                            style.tbg = true;
                            style.tbh = true;
                            CellPainter.han(asie.Grid[column, position], range, style, format, cellFormats[column, position]);
                        }
                        // range is reset so that a null result from the next PickCellValues does
                        // not repaint the span range as a start cell.
                        range = null;
                    }

                    values = PickCellValues(indices[k] - 1, new CellRange[] { startRange1, startRange2, startRange3 });
                    if (values != null)
                    {
                        range = (CellRange)values[0];
                        format = (int)values[1];
                    }
                    if (range != null)
                    {
                        CellStyle2 style = new CellStyle2();
                        style.tbg = true;
                        style.tbh = true;
                        style.tbi = true;
                        style.tbj = true;
                        CellPainter.han(asie.Grid[column, start], range, style, format, cellFormats[column, start]);
                    }

                    // Reset again for the same reason before the end ranges are chosen.
                    range = null;
                    values = PickCellValues(indices[k] - 1, new CellRange[] { endRange1, endRange2, endRange3 });
                    if (values != null)
                    {
                        range = (CellRange)values[0];
                        format = (int)values[1];
                    }
                    if (range != null)
                    {
                        CellStyle2 style = new CellStyle2();
                        style.tbg = true;
                        style.tbh = true;
                        style.tbi = true;
                        style.tbj = true;
                        CellPainter.han(asie.Grid[column, rowCount - 1], range, style, format, cellFormats[column, rowCount - 1]);
                    }
                }
                else
                {
                    values = PickCellValues(indices[k] - 1, new CellRange[] { startRange1, startRange2, startRange3 });
                    if (values != null)
                    {
                        range = (CellRange)values[0];
                        format = (int)values[1];
                    }
                    if (range != null)
                    {
                        CellStyle2 style = new CellStyle2();
                        style.tbg = true;
                        style.tbh = true;
                        style.tbi = true;
                        style.tbj = true;
                        CellPainter.han(asie.Grid[column, start], range, style, format, cellFormats[column, start]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Paints format 28 over a block of bottom rows, only when IsHidden3 is true and Primary is not
    /// a single record with qdt() true. Column 0 is left out unless Primary is empty. In Tabular
    /// mode with more than one Primary record the block grows upward to Fallback's count: rowCount
    /// 10 and count 3 give rows 7 to 9.
    /// </summary>
    private void RenderRow(CellRange range)
    {
        if (!asie.IsHidden3())
        {
            return;
        }
        if (asie.Primary().apmf() == 1 && asie.Primary().apmg(0).qdt())
        {
            return;
        }
        int firstColumn = 1;
        if (asie.Primary().apmf() == 0)
        {
            firstColumn = 0;
        }
        int lastColumn = columnCount - 1;
        int lastRow = rowCount - 1;
        int firstRow = lastRow;
        if (asil == LayoutMode.Tabular && asie.Primary().apmf() > 1)
        {
            firstRow = firstRow - asie.Fallback().apmf() + 1;
        }
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            for (int row = firstRow; row <= lastRow; row++)
            {
                CellStyle2 style = new CellStyle2();
                SetBorderEdges(style, column, firstColumn, lastColumn);
                SetBorderSides(style, row, firstRow, lastRow);
                CellPainter.han(asie.Grid[column, row], range, style, 28, cellFormats[column, row]);
            }
        }
    }

    /// <summary>
    /// Uses the same row band and skip rules as RenderRow but paints only the first column, setting
    /// tbg and tbh instead of computing edges per column.
    /// </summary>
    private void RenderColumn(CellRange range)
    {
        if (!asie.IsHidden3())
        {
            return;
        }
        if (asie.Primary().apmf() == 1 && asie.Primary().apmg(0).qdt())
        {
            return;
        }
        int column = 1;
        if (asie.Primary().apmf() == 0)
        {
            column = 0;
        }
        int lastRow = rowCount - 1;
        int firstRow = lastRow;
        if (asil == LayoutMode.Tabular && asie.Primary().apmf() > 1)
        {
            firstRow = firstRow - asie.Fallback().apmf() + 1;
        }
        for (int row = firstRow; row <= lastRow; row++)
        {
            CellStyle2 style = new CellStyle2();
            SetBorderSides(style, row, firstRow, lastRow);
            style.tbg = true;
            style.tbh = true;
            CellPainter.han(asie.Grid[column, row], range, style, 28, cellFormats[column, row]);
        }
    }

    /// <summary>
    /// Paints format 29 along row 0 over the trailing column band, only in fixed mode. It returns
    /// when Secondary is a single record with qdt() true, or when Secondary is empty and Fallback
    /// has more than one record. In Outline mode with more than one Primary record the band widens
    /// leftward: columnCount 8 and a Fallback count of 2 give columns 6 and 7.
    /// </summary>
    private void RenderFrame(CellRange range)
    {
        if (!asie.IsFixed())
        {
            return;
        }
        if (asie.Secondary().apmf() == 1 && asie.Secondary().apmg(0).qdt())
        {
            return;
        }
        if (asie.Secondary().apmf() == 0 && asie.Fallback().apmf() > 1)
        {
            return;
        }
        int lastColumn = columnCount - 1;
        int firstColumn = lastColumn;
        if (asil == LayoutMode.Outline && asie.Primary().apmf() > 1)
        {
            firstColumn = firstColumn - asie.Fallback().apmf() + 1;
        }
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            CellStyle2 style = new CellStyle2();
            SetBorderEdges(style, column, firstColumn, lastColumn);
            style.tbi = true;
            style.tbj = true;
            CellPainter.han(asie.Grid[column, 0], range, style, 29, cellFormats[column, 0]);
        }
    }

    /// <summary>
    /// Uses the same checks and column band as RenderFrame but fills every row, with edges marked
    /// on both axes.
    /// </summary>
    private void RenderSpan(CellRange range)
    {
        if (!asie.IsFixed())
        {
            return;
        }
        if (asie.Secondary().apmf() == 1 && asie.Secondary().apmg(0).qdt())
        {
            return;
        }
        if (asie.Secondary().apmf() == 0 && asie.Fallback().apmf() > 1)
        {
            return;
        }
        int lastRow = rowCount - 1;
        int lastColumn = columnCount - 1;
        int firstColumn = lastColumn;
        if (asil == LayoutMode.Outline && asie.Primary().apmf() > 1)
        {
            firstColumn = firstColumn - asie.Fallback().apmf() + 1;
        }
        for (int row = 0; row <= lastRow; row++)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                CellStyle2 style = new CellStyle2();
                SetBorderSides(style, row, 0, lastRow);
                SetBorderEdges(style, column, firstColumn, lastColumn);
                CellPainter.han(asie.Grid[column, row], range, style, 29, cellFormats[column, row]);
            }
        }
    }

    /// <summary>
    /// Returns false as soon as a record from index up to the second-to-last has qfe() true. When
    /// index is past that range the loop does not run and the result is true.
    /// </summary>
    private bool HasCellsFrom(int index)
    {
        for (int i = index; i < asie.Secondary().apmf() - 1; i++)
        {
            if (asie.Secondary().apmg(i).qfe())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Counts the rows used by records before index, skipping records where both qfe() and qfh()
    /// are true. An index at or beyond the count is first lowered to the last record. For records
    /// [qfe false], [qfe true, qfh true], [qfe true, qfh false], index 3 is lowered to 2 and the
    /// count is 1.
    /// </summary>
    private int FindCellCount(int index)
    {
        int count = 0;
        if (index >= asie.Secondary().apmf())
        {
            index = asie.Secondary().apmf() - 1;
        }
        for (int i = 0; i < index; i++)
        {
            Record2 record = asie.Secondary().apmg(i);
            if (!record.qfe() || !record.qfh())
            {
                count++;
            }
        }
        return count;
    }
    #endregion
}
