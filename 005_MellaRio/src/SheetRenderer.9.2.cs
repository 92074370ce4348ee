/*
 * Paints parts of a report grid cell by cell. Each method works out a band of rows and columns
 * from offsets on asie. For each cell or run it builds a fresh CellStyle2 and passes the position
 * and the run's bounds to SetBorderEdges or SetBorderSides. It then hands the grid cell, the
 * target range, the style, a per-method constant and the matching cellFormats entry to
 * CellPainter.han. Cells are chosen either by fixed extents or by testing names in rowNames and
 * asiy against marker prefixes, while the frame methods paint ShadowGrid with borderEdgeFlags only
 * when hasBorder is set.
 */
using System;

using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Paints the cells of a report area with their styles and borders.
/// </summary>
internal partial class SheetRenderer
{
    #region Methods

    /// <summary>
    /// Paints the rows whose name starts with the row marker.
    /// </summary>
    /// <param name="range"></param>
    /// <param name="isRepeat"></param>
    private void RenderRows(CellRange range, bool isRepeat)
    {
        // The column bound reuses the expression that the other methods use for the last header
        // row, and the start row reuses their first-data-column expression, so both depend only on
        // asie's offsets.
        int lastCol = asie.Center - 1 - asie.Top;
        int firstRow = asie.BaseRow - asie.Left;

        for (int iRow = firstRow; iRow < rowCount; iRow++)
        {
            // rowNames is indexed relative to firstRow, so entry 0 names row firstRow; a null
            // entry means the row is skipped.
            string name = (string)rowNames[iRow - firstRow];
            string prefix = RecordTableEnumerator.b("", 14);

            if (name == null || !name.StartsWith(prefix))
                continue;

            // Columns start at 1, so column 0 is never painted here, and the edge bounds passed
            // are 1 to lastCol to match.
            for (int iCol = 1; iCol <= lastCol; iCol++)
            {
                CellStyle2 style = new CellStyle2();
                SetBorderEdges(style, iCol, 1, lastCol);
                style.tbi = true;
                style.tbj = true;
                CellPainter.han(asie.Grid[iCol, iRow], range, style, DefaultLimit, cellFormats[iCol, iRow]);
            }
        }
    }

    /// <summary>
    /// Paints the columns whose name starts with the column marker.
    /// </summary>
    /// <param name="range"></param>
    /// <param name="isRepeat"></param>
    private void RenderColumns(CellRange range, bool isRepeat)
    {
        // The same two offsets as in RenderRows are used here, but with the roles of rows and
        // columns swapped: rows run from 0 to lastRow and columns start at firstCol.
        int lastRow = asie.Center - 1 - asie.Top;
        int firstCol = asie.BaseRow - asie.Left;

        for (int iCol = firstCol; iCol < columnCount; iCol++)
        {
            // asiy is indexed relative to firstCol, so entry 0 names the first data column.
            string name = (string)asiy[iCol - firstCol];
            string prefix = RecordTableEnumerator.b("", 17);

            if (name == null || !name.StartsWith(prefix))
                continue;

            // Every row from 0 through lastRow of a matching column is painted, and its side
            // borders are bounded by 0 and lastRow.
            for (int iRow = 0; iRow <= lastRow; iRow++)
            {
                CellStyle2 style = new CellStyle2();
                SetBorderSides(style, iRow, 0, lastRow);
                style.tbg = true;
                style.tbh = true;
                CellPainter.han(asie.Grid[iCol, iRow], range, style, 19, cellFormats[iCol, iRow]);
            }
        }
    }

    /// <summary>
    /// Paints the header cells of the spanned columns.
    /// </summary>
    /// <param name="range"></param>
    private void RenderSpannedRows(CellRange range)
    {
        int lastRow = asie.Center - 1 - asie.Top;
        int firstCol = asie.BaseRow - asie.Left;

        for (int iCol = firstCol; iCol < columnCount; iCol++)
        {
            string name = (string)asiy[iCol - firstCol];

            // This differs from RenderColumns only in the marker prefix being tested; the row
            // range, style flags and constant are the same.
            if (name == null || !name.StartsWith(RecordTableEnumerator.b("", 18)))
                continue;

            for (int iRow = 0; iRow <= lastRow; iRow++)
            {
                CellStyle2 style = new CellStyle2();
                SetBorderSides(style, iRow, 0, lastRow);
                style.tbg = true;
                style.tbh = true;
                CellPainter.han(asie.Grid[iCol, iRow], range, style, 19, cellFormats[iCol, iRow]);
            }
        }
    }

    /// <summary>
    /// Paints the first column below the header.
    /// </summary>
    /// <param name="range"></param>
    private void RenderRightBand(CellRange range)
    {
        // The band exists only when the Primary count is positive; with zero or less nothing is
        // painted.
        if (asie.Primary().apmf() <= 0)
            return;

        // Rows start just after the header rows and run to the last row, and the side-border
        // bounds use that same range.
        int firstRow = asie.Center - asie.Top;
        int iCol = 0;

        for (int iRow = firstRow; iRow < rowCount; iRow++)
        {
            CellStyle2 style = new CellStyle2();
            SetBorderSides(style, iRow, firstRow, rowCount - 1);
            style.tbg = true;
            style.tbh = true;
            CellPainter.han(asie.Grid[iCol, iRow], range, style, 22, cellFormats[iCol, iRow]);
        }
    }

    /// <summary>
    /// Paints the last header column above the data.
    /// </summary>
    /// <param name="range"></param>
    private void RenderLeftBand(CellRange range)
    {
        // The band is skipped unless the Secondary count is positive.
        if (asie.Secondary().apmf() <= 0)
            return;

        int lastRow = asie.Center - 1 - asie.Top;
        // This selects the column directly before the first data column, which is BaseRow - Left.
        // For example, with BaseRow 3 and Left 0 it is column 2.
        int iCol = asie.BaseRow - 1 - asie.Left;

        for (int iRow = 0; iRow <= lastRow; iRow++)
        {
            CellStyle2 style = new CellStyle2();
            SetBorderSides(style, iRow, 0, lastRow);
            style.tbg = true;
            style.tbh = true;
            CellPainter.han(asie.Grid[iCol, iRow], range, style, 22, cellFormats[iCol, iRow]);
        }
    }

    /// <summary>
    /// Paints the merged header cells of the first level.
    /// </summary>
    /// <param name="range"></param>
    private void RenderMergedCells(CellRange range)
    {
        // Merged headers are painted only when the Secondary count is above one.
        if (asie.Secondary().apmf() <= 1)
            return;

        int firstCol = asie.BaseRow - asie.Left;
        int lastCol = columnCount - 1;

        // When fixed, the column range is shortened: by one column outside the Tabular layout, or
        // by the Fallback count inside it. The check at the top already ensures the Secondary
        // count is above one.
        if (asie.IsFixed())
        {
            if (asil != LayoutMode.Tabular)
            {
                lastCol--;
            }
            else if (asie.Secondary().apmf() > 1)
            {
                lastCol -= asie.Fallback().apmf();
            }
        }

        for (int iCol = firstCol; iCol <= lastCol; iCol++)
        {
            string name = (string)asiy[iCol - firstCol];

            if (name == null || !name.StartsWith(RecordTableEnumerator.b("", 5)))
                continue;

            // The text after the marker is split on '+' into integers. For example, a suffix of
            // "1+3" gives levels {1, 3}.
            string rest = name.Substring(RecordTableEnumerator.b("", 5).Length);
            char[] delim = { '+' };
            int[] levels = ParseIntArray(rest.Split(delim));

            // Only names whose first level is 1 are painted. A null or empty parse result is
            // treated the same as a non-matching name.
            if (levels == null || levels.Length == 0 || levels[0] != 1)
                continue;

            // All four style flags are set, and one style is reused for every row of the column.
            CellStyle2 style = new CellStyle2();
            style.tbh = true;
            style.tbi = true;
            style.tbj = true;
            style.tbg = true;

            int firstRow = 0;
            int lastRow = 0;

            // A single level whose relative column is not in asiz extends the paint down through
            // the last header row. Otherwise only row 0 is painted; for example, "1+3" paints row
            // 0 alone.
            if (levels.Length == 1 && !asiz.Contains(iCol - firstCol))
                lastRow = asie.Center - 1 - asie.Top;

            for (int iRow = firstRow; iRow <= lastRow; iRow++)
            {
                CellPainter.han(asie.Grid[iCol, iRow], range, style, DefaultLimit, cellFormats[iCol, iRow]);
            }
        }
    }

    /// <summary>
    /// Paints the cells of the rows that carry no row marker.
    /// </summary>
    /// <param name="range"></param>
    private void RenderBottomCells(CellRange range)
    {
        // Only rows below the header are visited, and a single column is painted in each of them.
        int firstRow = asie.Center - asie.Top;
        int iCol = 0;

        // The painted column is the Primary count when that count is positive, and column 0
        // otherwise.
        if (asie.Primary().apmf() > 0)
            iCol = asie.Primary().apmf();

        for (int iRow = firstRow; iRow < rowCount; iRow++)
        {
            string name = (string)rowNames[iRow - firstRow];

            // This is the inverse of the marker test in RenderMergedCells: rows whose name carries
            // that marker are skipped, and rows with a null name are painted.
            if (name != null && name.StartsWith(RecordTableEnumerator.b("", 5)))
                continue;

            CellStyle2 style = new CellStyle2();
            CellPainter.han(asie.Grid[iCol, iRow], range, style, 24, cellFormats[iCol, iRow]);
        }
    }

    /// <summary>
    /// Paints every cell of the frame and of the grid.
    /// </summary>
    /// <param name="range"></param>
    private void RenderAllCells(CellRange range)
    {
        // The frame is Tertiary-count cells wide and two rows high. Edges are bounded by the frame
        // width and sides by rows 0 and 1.
        if (hasBorder)
        {
            for (int i = 0; i < asie.Tertiary().apmf(); i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    CellStyle2 frameStyle = new CellStyle2();
                    SetBorderEdges(frameStyle, i, 0, asie.Tertiary().apmf() - 1);
                    SetBorderSides(frameStyle, j, 0, 1);
                    CellPainter.han(asie.ShadowGrid[i, j], range, frameStyle, 0, borderEdgeFlags[i, j]);
                }
            }
        }

        // Every grid cell is painted, with border bounds spanning the whole grid so that only the
        // outermost cells meet the first or last index.
        for (int iCol = 0; iCol < columnCount; iCol++)
        {
            for (int iRow = 0; iRow < rowCount; iRow++)
            {
                CellStyle2 style = new CellStyle2();
                SetBorderEdges(style, iCol, 0, columnCount - 1);
                SetBorderSides(style, iRow, 0, rowCount - 1);
                CellPainter.han(asie.Grid[iCol, iRow], range, style, 0, cellFormats[iCol, iRow]);
            }
        }
    }

    /// <summary>
    /// Paints the first row of the frame.
    /// </summary>
    /// <param name="range"></param>
    private void RenderFrozenColumns(CellRange range)
    {
        // Without a border there is no frame to paint.
        if (!hasBorder)
            return;

        for (int i = 0; i < asie.Tertiary().apmf(); i++)
        {
            CellStyle2 style = new CellStyle2();
            style.tbi = true;
            style.tbj = true;
            SetBorderEdges(style, i, 0, asie.Tertiary().apmf() - 1);
            // Row 0 of ShadowGrid is paired with row 0 of borderEdgeFlags, and RenderFrozenRows
            // does the same for row 1.
            CellPainter.han(asie.ShadowGrid[i, 0], range, style, 1, borderEdgeFlags[i, 0]);
        }
    }

    /// <summary>
    /// Paints the second row of the frame.
    /// </summary>
    /// <param name="range"></param>
    private void RenderFrozenRows(CellRange range)
    {
        if (!hasBorder)
            return;

        for (int i = 0; i < asie.Tertiary().apmf(); i++)
        {
            CellStyle2 style = new CellStyle2();
            style.tbi = true;
            style.tbj = true;
            SetBorderEdges(style, i, 0, asie.Tertiary().apmf() - 1);
            CellPainter.han(asie.ShadowGrid[i, 1], range, style, 2, borderEdgeFlags[i, 1]);
        }
    }

    /// <summary>
    /// Paints alternating row bands of the given heights.
    /// </summary>
    /// <param name="firstRange"></param>
    /// <param name="secondRange"></param>
    /// <param name="firstSize"></param>
    /// <param name="secondSize"></param>
    private void RenderRowSpan(CellRange firstRange, CellRange secondRange, int firstSize, int secondSize)
    {
        // Row bands are painted only when the outline flag is set.
        if (!asie.Outline())
            return;

        // The sum of the two sizes must be positive, since the modulo below throws
        // DivideByZeroException when it is zero.
        int period = firstSize + secondSize;
        int firstRow = asie.Center - asie.Top;
        int firstCol = asie.BaseRow - asie.Left;

        for (int iRow = firstRow; iRow < rowCount; iRow++)
        {
            // For example, with sizes 2 and 1 the period is 3: offsets 0 and 1 fall in the first
            // band, and offset 2 gives secondOffset 0, which falls in the second band.
            int offset = (iRow - firstRow) % period;

            if (offset >= 0 && offset < firstSize && firstRange != null)
            {
                CellStyle2 style = new CellStyle2();
                // The side borders depend only on the offset within the band, so they are set once
                // per row; the edges are then updated for each column before painting.
                SetBorderSides(style, offset, 0, firstSize - 1);

                for (int iCol = firstCol; iCol < columnCount; iCol++)
                {
                    // The same style object is changed before each paint, so it must be edged for
                    // this column before han is called.
                    SetBorderEdges(style, iCol, firstCol, columnCount - 1);
                    CellPainter.han(asie.Grid[iCol, iRow], firstRange, style, 3, cellFormats[iCol, iRow]);
                }
            }

            int secondOffset = offset - firstSize;

            // A null range drops that band entirely, leaving its rows unpainted by this method.
            if (secondOffset < 0 || secondOffset >= secondSize || secondRange == null)
                continue;

            CellStyle2 secondStyle = new CellStyle2();
            SetBorderSides(secondStyle, secondOffset, 0, secondSize - 1);

            for (int iCol = firstCol; iCol < columnCount; iCol++)
            {
                SetBorderEdges(secondStyle, iCol, firstCol, columnCount - 1);
                CellPainter.han(asie.Grid[iCol, iRow], secondRange, secondStyle, 4, cellFormats[iCol, iRow]);
            }
        }
    }

    /// <summary>
    /// Paints alternating column bands of the given widths.
    /// </summary>
    /// <param name="firstRange"></param>
    /// <param name="secondRange"></param>
    /// <param name="firstSize"></param>
    /// <param name="secondSize"></param>
    private void RenderColumnSpan(CellRange firstRange, CellRange secondRange, int firstSize, int secondSize)
    {
        // This mirrors RenderRowSpan with rows and columns swapped, and it runs only when the
        // compact flag is set.
        if (!asie.Compact())
            return;

        int period = firstSize + secondSize;
        int firstRow = 0;
        int firstCol = asie.BaseRow - asie.Left;

        for (int iCol = firstCol; iCol < columnCount; iCol++)
        {
            // Bands are counted from the first data column, but every row from 0 is painted,
            // header rows included.
            int offset = (iCol - firstCol) % period;

            if (offset >= 0 && offset < firstSize && firstRange != null)
            {
                CellStyle2 style = new CellStyle2();
                SetBorderEdges(style, offset, 0, firstSize - 1);

                for (int iRow = firstRow; iRow < rowCount; iRow++)
                {
                    SetBorderSides(style, iRow, firstRow, rowCount - 1);
                    CellPainter.han(asie.Grid[iCol, iRow], firstRange, style, 5, cellFormats[iCol, iRow]);
                }
            }

            int secondOffset = offset - firstSize;

            // For example, with sizes 1 and 2, offsets 1 and 2 give secondOffset 0 and 1, which
            // both fall in the second band.
            if (secondOffset < 0 || secondOffset >= secondSize || secondRange == null)
                continue;

            CellStyle2 secondStyle = new CellStyle2();
            SetBorderEdges(secondStyle, secondOffset, 0, secondSize - 1);

            for (int iRow = firstRow; iRow < rowCount; iRow++)
            {
                SetBorderSides(secondStyle, iRow, firstRow, rowCount - 1);
                CellPainter.han(asie.Grid[iCol, iRow], secondRange, secondStyle, 6, cellFormats[iCol, iRow]);
            }
        }
    }

    /// <summary>
    /// Paints the header rows above the data.
    /// </summary>
    /// <param name="range"></param>
    private void RenderTopCells(CellRange range)
    {
        // Both the row-totals flag and a positive Primary or Secondary count are required.
        if (!asie.ShowRowTotals())
            return;

        if (asie.Secondary().apmf() <= 0 && asie.Primary().apmf() <= 0)
            return;

        // Rows 0 through lastRow are the header rows across all columns.
        int lastRow = asie.Center - 1 - asie.Top;

        for (int iCol = 0; iCol < columnCount; iCol++)
        {
            for (int iRow = 0; iRow <= lastRow; iRow++)
            {
                CellStyle2 style = new CellStyle2();
                SetBorderEdges(style, iCol, 0, columnCount - 1);
                SetBorderSides(style, iRow, 0, lastRow);
                CellPainter.han(asie.Grid[iCol, iRow], range, style, 8, cellFormats[iCol, iRow]);
            }
        }
    }

    /// <summary>
    /// Paints the header columns left of the data.
    /// </summary>
    /// <param name="range"></param>
    private void RenderLeftCells(CellRange range)
    {
        if (!asie.ShowColumnTotals())
            return;

        // When the first data column is 0, lastCol is -1 and no column is painted.
        int lastCol = asie.BaseRow - 1 - asie.Left;

        for (int iCol = 0; iCol <= lastCol; iCol++)
        {
            for (int iRow = 0; iRow < rowCount; iRow++)
            {
                CellStyle2 style = new CellStyle2();
                SetBorderEdges(style, iCol, 0, lastCol);
                SetBorderSides(style, iRow, 0, rowCount - 1);
                CellPainter.han(asie.Grid[iCol, iRow], range, style, 9, cellFormats[iCol, iRow]);
            }
        }
    }

    #endregion
}
