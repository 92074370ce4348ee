/*
 * Works out the fill, text font and border lines for every grid position of a table shape and
 * writes them into three output arrays. Table-style parts from Document are laid on in a fixed
 * order: whole table, horizontal bands, vertical bands, last column, first column, last row, first
 * row, then the four corner cells. Wherever a later layer has a value, it overwrites what earlier
 * layers wrote. The cells' own formatting is applied after all style layers and overrides them.
 * The border array has one extra row and one extra column for the bottom and right table edges,
 * with four slots at each position.
 */
#region Using

using System;
using System.Xml.Serialization;
using Spire.Presentation;
using Spire.Presentation.Drawing;

#endregion

internal sealed partial class CellGrid : ShapeBase, ITable
{
    /// <summary>
    /// The border slots are: 0 is the left (vertical) line at [row, column], 1 its top (horizontal)
    /// line, 2 the down diagonal and 3 the up diagonal. Index rowCount in the first dimension holds
    /// bottom-edge lines, and index columnCount in the second holds right-edge lines, so a 2 by 3
    /// table gets a 3 by 4 by 4 array. Fills and fonts are written at the first row and column a
    /// merged cell covers. Positions no layer writes stay null.
    /// </summary>
    internal void CollectTableCells(TransformMatrix transform, SlideTransitionState state, out LineFormat2[, ,] borders, out ShapeFill[,] fills, out FontSettings[,] fonts)
    {
        int rowCount = rows.Count;
        int columnCount = columns.Count;
        borders = new LineFormat2[rowCount + 1, columnCount + 1, 4];
        fills = new ShapeFill[rowCount, columnCount];
        fonts = new FontSettings[rowCount, columnCount];
        // slide and theme are read once here and shared by every style lookup below.
        ActiveSlide slide = Slide;
        Theme theme = slide.Theme;
        // A new 72 by 72 frame at the origin, not this shape's own frame, goes to every style
        // lookup and to every context built for direct formatting.
        GraphicFrame frame = new GraphicFrame(0f, 0f, 72f, 72f, false, false, 0f);

        // Without a Document no style layer is applied, and only the cells' own formatting in the
        // pass after this block fills the arrays.
        if (Document != null)
        {
            ShapeFill fill;
            FontSettings font;
            LineFormat2 left, top, right, bottom, insideHorizontal, insideVertical, diagonalDown, diagonalUp;

            // The whole-table part writes its values even when they are null, unlike the row and
            // column layers below, so it sets the base that later layers overwrite.
            if (TryGetStylePart(Document.WholeTableStyle, Document.WholeTableTextStyle, slide, state, theme, frame, out fill, out font, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp))
            {
                // Row 0 gets the outer top line and every later row gets insideHorizontal. Column
                // 0 gets the outer left line and every later column gets insideVertical.
                LineFormat2 horizontal = top;
                for (int row = 0; row < rowCount; row++)
                {
                    LineFormat2 vertical = left;
                    for (int column = 0; column < columnCount; column++)
                    {
                        fills[row, column] = fill;
                        fonts[row, column] = font;
                        borders[row, column, 2] = diagonalDown;
                        borders[row, column, 3] = diagonalUp;
                        borders[row, column, 0] = vertical;
                        borders[row, column, 1] = horizontal;
                        vertical = insideVertical;
                    }
                    // The extra column at index columnCount takes the outer right line for each
                    // row.
                    borders[row, columnCount, 0] = right;
                    horizontal = insideHorizontal;
                }
                // The extra row at index rowCount takes the outer bottom line for each column.
                for (int column = 0; column < columnCount; column++)
                {
                    borders[rowCount, column, 1] = bottom;
                }
            }

            // Band ranges leave out the header and total rows or columns when those flags are on.
            // With 6 rows and both FirstRow and LastRow on, firstBandRow is 1 and lastBandRow is
            // 5; with both off they are 0 and 6.
            int firstBandRow = ((ITable)this).FirstRow ? 1 : 0;
            int lastBandRow = ((ITable)this).LastRow ? rowCount - 1 : rowCount;
            int firstBandColumn = ((ITable)this).FirstCol ? 1 : 0;
            int lastBandColumn = ((ITable)this).LastCol ? columnCount - 1 : columnCount;

            if (((ITable)this).HorizontalBanding)
            {
                if (TryGetStylePart(Document.Band1HStyle, Document.Band1HTextStyle, slide, state, theme, frame, out fill, out font, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp))
                {
                    ApplyStripeStyle(firstBandRow, lastBandRow, fills, fonts, borders, fill, font, left, top, right, bottom, insideHorizontal, insideVertical, diagonalDown, diagonalUp);
                }
                // The second horizontal band part is applied over the same range as the first,
                // starting one row later.
                if (TryGetStylePart(Document.Band2HStyle, Document.Band2HTextStyle, slide, state, theme, frame, out fill, out font, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp))
                {
                    ApplyStripeStyle(firstBandRow + 1, lastBandRow, fills, fonts, borders, fill, font, left, top, right, bottom, insideHorizontal, insideVertical, diagonalDown, diagonalUp);
                }
            }

            if (((ITable)this).VerticalBanding)
            {
                if (TryGetStylePart(Document.Band1VStyle, Document.Band1VTextStyle, slide, state, theme, frame, out fill, out font, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp))
                {
                    ApplyBandStyle(firstBandColumn, lastBandColumn, fills, fonts, borders, fill, font, left, top, right, bottom, insideHorizontal, insideVertical, diagonalDown, diagonalUp);
                }
                // The second vertical band part is applied over the same range as the first,
                // starting one column later.
                if (TryGetStylePart(Document.Band2VStyle, Document.Band2VTextStyle, slide, state, theme, frame, out fill, out font, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp))
                {
                    ApplyBandStyle(firstBandColumn + 1, lastBandColumn, fills, fonts, borders, fill, font, left, top, right, bottom, insideHorizontal, insideVertical, diagonalDown, diagonalUp);
                }
            }

            // Last-column layer: walks the cells of the final grid column top to bottom, stepping
            // by each cell's RowSpan. Each cell is styled at the first column it covers, so a cell
            // merged across several columns gets its left line at its own left edge. Each value is
            // written only when it is not null.
            if (((ITable)this).LastCol && TryGetStylePart(Document.LastColumnStyle, Document.LastColumnTextStyle, slide, state, theme, frame, out fill, out font, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp))
            {
                TableColumn lastColumn = columns.GetColumn(columnCount - 1);
                // Seeding previousSpan with the first cell's own span makes the width-step loop
                // below empty on the first pass.
                int previousSpan = lastColumn[0].ColSpan;
                LineFormat2 horizontal = top;
                int row = 0;
                while (row < rowCount)
                {
                    Cell cell = lastColumn[row];
                    int span = cell.ColSpan;
                    int firstColumn = cell.FirstColumnIndex;
                    // Every grid row a tall cell covers gets the left line at the cell's start and
                    // the right line at the table edge.
                    for (int offset = 0; offset < cell.RowSpan; offset++)
                    {
                        if (left != null)
                        {
                            borders[row + offset, firstColumn, 0] = left;
                        }
                        if (right != null)
                        {
                            borders[row + offset, columnCount, 0] = right;
                        }
                    }
                    if (fill != null)
                    {
                        fills[row, firstColumn] = fill;
                    }
                    if (font != null)
                    {
                        fonts[row, firstColumn] = font;
                    }
                    if (diagonalDown != null)
                    {
                        borders[row, firstColumn, 2] = diagonalDown;
                    }
                    if (diagonalUp != null)
                    {
                        borders[row, firstColumn, 3] = diagonalUp;
                    }
                    int nextRow = row + cell.RowSpan;
                    // When the previous cell and this one differ in width, the horizontal line
                    // between them is split. The part only the wider cell covers is a side
                    // boundary of the styled area and takes the left line. The shared part takes
                    // top on the first pass and insideHorizontal after. Example with 5 columns,
                    // previous span 1 and span 3: columns 2 and 3 get left, and column 4 gets the
                    // horizontal line.
                    int minSpan = Math.Min(previousSpan, span);
                    int maxSpan = Math.Max(previousSpan, span);
                    if (left != null)
                    {
                        for (int column = columnCount - maxSpan; column < columnCount - minSpan; column++)
                        {
                            borders[row, column, 1] = left;
                        }
                    }
                    if (horizontal != null)
                    {
                        for (int column = columnCount - minSpan; column < columnCount; column++)
                        {
                            borders[row, column, 1] = horizontal;
                        }
                    }
                    horizontal = insideHorizontal;
                    previousSpan = span;
                    row = nextRow;
                }
                // The bottom edge is styled across the width of the last cell in this column only.
                if (bottom != null)
                {
                    Cell lastCell = lastColumn[rowCount - 1];
                    for (int column = columnCount - lastCell.ColSpan; column < columnCount; column++)
                    {
                        borders[rowCount, column, 1] = bottom;
                    }
                }
            }

            // First-column layer mirrors the last-column one from the left table edge. Cells here
            // start at column 0, so the right line goes at column index span, just past the cell.
            // In a width step, columns from 0 up to the narrower span get the horizontal line, and
            // columns from the narrower up to the wider span take the right line.
            if (((ITable)this).FirstCol && TryGetStylePart(Document.FirstColumnStyle, Document.FirstColumnTextStyle, slide, state, theme, frame, out fill, out font, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp))
            {
                TableColumn firstColumnCells = columns.GetColumn(0);
                int previousSpan = firstColumnCells.GetCellAt(0).ColSpan;
                LineFormat2 horizontal = top;
                int row = 0;
                while (row < rowCount)
                {
                    Cell cell = firstColumnCells.GetCellAt(row);
                    int span = cell.ColSpan;
                    for (int offset = 0; offset < cell.RowSpan; offset++)
                    {
                        if (left != null)
                        {
                            borders[row + offset, 0, 0] = left;
                        }
                        if (right != null)
                        {
                            borders[row + offset, span, 0] = right;
                        }
                    }
                    if (fill != null)
                    {
                        fills[row, 0] = fill;
                    }
                    if (font != null)
                    {
                        fonts[row, 0] = font;
                    }
                    if (diagonalDown != null)
                    {
                        borders[row, 0, 2] = diagonalDown;
                    }
                    if (diagonalUp != null)
                    {
                        borders[row, 0, 3] = diagonalUp;
                    }
                    int nextRow = row + cell.RowSpan;
                    int minSpan = Math.Min(previousSpan, span);
                    int maxSpan = Math.Max(previousSpan, span);
                    // Example: previous span 2 and span 1 give column 0 the horizontal line and
                    // column 1 the right line.
                    if (horizontal != null)
                    {
                        for (int column = 0; column < minSpan; column++)
                        {
                            borders[row, column, 1] = horizontal;
                        }
                    }
                    if (right != null)
                    {
                        for (int column = minSpan; column < maxSpan; column++)
                        {
                            borders[row, column, 1] = right;
                        }
                    }
                    horizontal = insideHorizontal;
                    previousSpan = span;
                    row = nextRow;
                }
                if (bottom != null)
                {
                    // The bottom edge covers the columns of the last cell in the first column.
                    Cell lastCell = firstColumnCells[rowCount - 1];
                    for (int column = 0; column < lastCell.ColSpan; column++)
                    {
                        borders[rowCount, column, 1] = bottom;
                    }
                }
            }

            // Last-row layer is the last-column layer turned on its side. It walks the final grid
            // row left to right by ColSpan and writes top at each cell's first covered row and
            // bottom in the extra row. Where side-by-side cells differ in height, the vertical
            // line between them takes top on the part only the taller cell covers, and left or
            // insideVertical on the shared part.
            if (((ITable)this).LastRow && TryGetStylePart(Document.LastRowStyle, Document.LastRowTextStyle, slide, state, theme, frame, out fill, out font, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp))
            {
                TableRow lastRow = rows.GetRow(rowCount - 1);
                int previousSpan = lastRow[0].RowSpan;
                LineFormat2 vertical = left;
                int column = 0;
                while (column < columnCount)
                {
                    Cell cell = lastRow[column];
                    int span = cell.RowSpan;
                    int firstRow = cell.FirstRowIndex;
                    for (int offset = 0; offset < cell.ColSpan; offset++)
                    {
                        if (top != null)
                        {
                            borders[firstRow, column + offset, 1] = top;
                        }
                        if (bottom != null)
                        {
                            borders[rowCount, column + offset, 1] = bottom;
                        }
                    }
                    if (fill != null)
                    {
                        fills[firstRow, column] = fill;
                    }
                    if (font != null)
                    {
                        fonts[firstRow, column] = font;
                    }
                    if (diagonalDown != null)
                    {
                        borders[firstRow, column, 2] = diagonalDown;
                    }
                    if (diagonalUp != null)
                    {
                        borders[firstRow, column, 3] = diagonalUp;
                    }
                    int nextColumn = column + cell.ColSpan;
                    int minSpan = Math.Min(previousSpan, span);
                    int maxSpan = Math.Max(previousSpan, span);
                    if (top != null)
                    {
                        // Example with 4 rows, previous span 1 and span 2: row 2 gets top, and row
                        // 3 gets the vertical line.
                        for (int row = rowCount - maxSpan; row < rowCount - minSpan; row++)
                        {
                            borders[row, column, 0] = top;
                        }
                    }
                    if (vertical != null)
                    {
                        for (int row = rowCount - minSpan; row < rowCount; row++)
                        {
                            borders[row, column, 0] = vertical;
                        }
                    }
                    vertical = insideVertical;
                    previousSpan = span;
                    column = nextColumn;
                }
                if (right != null)
                {
                    Cell lastCell = lastRow[columnCount - 1];
                    // The right edge is styled for the rows the last cell of this row spans.
                    for (int row = rowCount - lastCell.RowSpan; row < rowCount; row++)
                    {
                        borders[row, columnCount, 0] = right;
                    }
                }
            }

            // First-row layer mirrors the first-column logic on its side. Bottom is written at row
            // index span under each cell. In a height step, rows from 0 up to the shorter span
            // take the vertical line, and rows from there up to the taller span take bottom.
            if (((ITable)this).FirstRow && TryGetStylePart(Document.FirstRowStyle, Document.FirstRowTextStyle, slide, state, theme, frame, out fill, out font, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp))
            {
                TableRow firstRowCells = rows.GetRow(0);
                int previousSpan = firstRowCells.GetCellAt(0).RowSpan;
                LineFormat2 vertical = left;
                int column = 0;
                while (column < columnCount)
                {
                    Cell cell = firstRowCells.GetCellAt(column);
                    int span = cell.RowSpan;
                    for (int offset = 0; offset < cell.ColSpan; offset++)
                    {
                        if (top != null)
                        {
                            borders[0, column + offset, 1] = top;
                        }
                        if (bottom != null)
                        {
                            borders[span, column + offset, 1] = bottom;
                        }
                    }
                    if (fill != null)
                    {
                        fills[0, column] = fill;
                    }
                    if (font != null)
                    {
                        fonts[0, column] = font;
                    }
                    if (diagonalDown != null)
                    {
                        borders[0, column, 2] = diagonalDown;
                    }
                    if (diagonalUp != null)
                    {
                        borders[0, column, 3] = diagonalUp;
                    }
                    int nextColumn = column + cell.ColSpan;
                    int minSpan = Math.Min(previousSpan, span);
                    int maxSpan = Math.Max(previousSpan, span);
                    if (vertical != null)
                    {
                        for (int row = 0; row < minSpan; row++)
                        {
                            borders[row, column, 0] = vertical;
                        }
                    }
                    if (bottom != null)
                    {
                        for (int row = minSpan; row < maxSpan; row++)
                        {
                            borders[row, column, 0] = bottom;
                        }
                    }
                    vertical = insideVertical;
                    previousSpan = span;
                    column = nextColumn;
                }
                if (right != null)
                {
                    Cell lastCell = firstRowCells[columnCount - 1];
                    for (int row = 0; row < lastCell.RowSpan; row++)
                    {
                        borders[row, columnCount, 0] = right;
                    }
                }
            }

            // Corner cells are the last style layer. Each is applied only when both flags meeting
            // at that corner are on, so it overrides the row and column layers at that position.
            if (((ITable)this).FirstRow && ((ITable)this).FirstCol)
            {
                ApplyCornerStyle(0, 0, fills, fonts, borders, Document.NorthWestCellStyle, Document.NorthWestCellTextStyle, slide, state, theme, frame);
            }
            if (((ITable)this).FirstRow && ((ITable)this).LastCol)
            {
                ApplyCornerStyle(0, columnCount - 1, fills, fonts, borders, Document.NorthEastCellStyle, Document.NorthEastCellTextStyle, slide, state, theme, frame);
            }
            if (((ITable)this).LastRow && ((ITable)this).FirstCol)
            {
                ApplyCornerStyle(rowCount - 1, 0, fills, fonts, borders, Document.SouthWestCellStyle, Document.SouthWestCellTextStyle, slide, state, theme, frame);
            }
            if (((ITable)this).LastRow && ((ITable)this).LastCol)
            {
                ApplyCornerStyle(rowCount - 1, columnCount - 1, fills, fonts, borders, Document.SouthEastCellStyle, Document.SouthEastCellTextStyle, slide, state, theme, frame);
            }
        }

        // Direct-formatting pass: each fill or border a cell defines overwrites what the style
        // layers left, using contexts built with the given transform. previousRow and
        // previousColumn let a merged cell's top and left edges be split where the cells above or
        // to its left change.
        TableRow previousRow = null;
        for (int row = 0; row < rowCount; row++)
        {
            TableRow currentRow = rows.GetRow(row);
            TableColumn previousColumn = null;
            int column = 0;
            while (column < columnCount)
            {
                Cell cell = currentRow.GetCellAt(column);
                // A position covered by a merge jumps to the column past the merge root's extent,
                // and previousColumn moves to the root's first column. The root's own formatting
                // was written when the root was visited.
                if (cell.MergedTo != null)
                {
                    column = cell.MergedTo.FirstColumnIndex + cell.MergedTo.ColSpan;
                    previousColumn = cell.MergedTo.FirstTableColumn;
                    continue;
                }

                // Fill is tested with EffectiveFillType, while borders test the line's own
                // FillType. UnDefined leaves the style layers' value in place.
                if (cell.FillFormat.EffectiveFillType != FillFormatType.UnDefined)
                {
                    fills[row, column] = new ShapeFill(new ShapeContext(frame, transform, null, slide, state), new CellFillFormat[] { cell.FillFormat });
                }
                if (cell.BorderDiagonalDown.FillFormat.FillType != FillFormatType.UnDefined)
                {
                    borders[row, column, 2] = new LineFormat2(new ShapeContext(frame, transform, null, slide, state), new LineFormatBase[] { cell.BorderDiagonalDown });
                }
                if (cell.BorderDiagonalUp.FillFormat.FillType != FillFormatType.UnDefined)
                {
                    borders[row, column, 3] = new LineFormat2(new ShapeContext(frame, transform, null, slide, state), new LineFormatBase[] { cell.BorderDiagonalUp });
                }
                // This sets only the top slot of the cell's first column. The branches below
                // spread it across the whole ColSpan.
                if (cell.BorderTop.FillFormat.FillType != FillFormatType.UnDefined)
                {
                    borders[row, column, 1] = new LineFormat2(new ShapeContext(frame, transform, null, slide, state), new LineFormatBase[] { cell.BorderTop });
                }

                // For a wide cell below an earlier row, the top edge is split at the boundaries of
                // the cells above. Each segment ends at whichever comes first, this cell's end or
                // the above cell's end, and takes its line from the current row's grid cell at the
                // segment start. The root's BorderTop decides whether any segment is written.
                // Example: a cell at column 1 with ColSpan 3 under cells covering columns 1 to 2
                // and 3: columns 1 and 2 use this cell's top line, and column 3 uses the current
                // row's cell at column 3.
                if (previousRow != null && cell.ColSpan > 1)
                {
                    Cell source = cell;
                    int offset = 0;
                    while (offset < cell.ColSpan)
                    {
                        Cell above = previousRow[column + offset];
                        int aboveEnd = above.FirstColumnIndex + above.ColSpan;
                        int end = Math.Min(column + cell.ColSpan, aboveEnd);
                        if (cell.BorderTop.FillFormat.FillType != FillFormatType.UnDefined)
                        {
                            LineFormat2 topBorder = new LineFormat2(new ShapeContext(frame, transform, null, slide, state), new LineFormatBase[] { source.BorderTop });
                            for (int index = column + offset; index < end; index++)
                            {
                                borders[row, index, 1] = topBorder;
                            }
                        }
                        offset = end - column;
                        source = currentRow.GetCellAt(end);
                    }
                }
                else if (cell.BorderTop.FillFormat.FillType != FillFormatType.UnDefined)
                {
                    // On row 0, or for a one-column cell, a single shared line object covers every
                    // column of the top edge.
                    LineFormat2 topBorder = new LineFormat2(new ShapeContext(frame, transform, null, slide, state), new LineFormatBase[] { cell.BorderTop });
                    for (int offset = 0; offset < cell.ColSpan; offset++)
                    {
                        borders[row, column + offset, 1] = topBorder;
                    }
                }

                // Tall cells get the same split on their left edge against the cells of
                // previousColumn. Each segment's line comes from this cell's first column at the
                // row where the segment starts.
                if (previousColumn != null && cell.RowSpan > 1)
                {
                    Cell source = cell;
                    int offset = 0;
                    while (offset < cell.RowSpan)
                    {
                        Cell beside = previousColumn[row + offset];
                        int besideEnd = beside.FirstRowIndex + beside.RowSpan;
                        int end = Math.Min(row + cell.RowSpan, besideEnd);
                        if (cell.BorderLeft.FillFormat.FillType != FillFormatType.UnDefined)
                        {
                            LineFormat2 leftBorder = new LineFormat2(new ShapeContext(frame, transform, null, slide, state), new LineFormatBase[] { source.BorderLeft });
                            for (int index = row + offset; index < end; index++)
                            {
                                borders[index, column, 0] = leftBorder;
                            }
                        }
                        offset = end - row;
                        source = cell.FirstTableColumn.GetCellAt(end);
                    }
                }
                else if (cell.BorderLeft.FillFormat.FillType != FillFormatType.UnDefined)
                {
                    // One shared line object is written on the left edge for every row the cell
                    // covers.
                    LineFormat2 leftBorder = new LineFormat2(new ShapeContext(frame, transform, null, slide, state), new LineFormatBase[] { cell.BorderLeft });
                    for (int offset = 0; offset < cell.RowSpan; offset++)
                    {
                        borders[row + offset, column, 0] = leftBorder;
                    }
                }

                // previousColumn becomes the first column of the cell just processed, and the next
                // cell reads its left neighbours from that column.
                column += cell.ColSpan;
                previousColumn = cell.FirstTableColumn;
            }

            // The row's entry at index columnCount, one past the last column, supplies this row's
            // right-edge line and the top line in the extra column.
            Cell edgeCell = currentRow.GetCellAt(columnCount);
            if (edgeCell.BorderLeft.FillFormat.FillType != FillFormatType.UnDefined)
            {
                borders[row, columnCount, 0] = new LineFormat2(new ShapeContext(frame, transform, null, slide, state), new LineFormatBase[] { edgeCell.BorderLeft });
            }
            if (edgeCell.BorderTop.FillFormat.FillType != FillFormatType.UnDefined)
            {
                borders[row, columnCount, 1] = new LineFormat2(new ShapeContext(frame, transform, null, slide, state), new LineFormatBase[] { edgeCell.BorderTop });
            }
            previousRow = currentRow;
        }

        // Bottom edge: the last row's cells are walked by ColSpan, and a defined BorderBottom is
        // written in the extra row at each cell's starting column only.
        TableRow lastRowCells = ((ITable)this).TableRows.GetRow(rowCount - 1);
        int bottomColumn = 0;
        while (bottomColumn < columnCount)
        {
            Cell cell = lastRowCells[bottomColumn];
            if (cell.BorderBottom.FillFormat.FillType != FillFormatType.UnDefined)
            {
                borders[rowCount, bottomColumn, 1] = new LineFormat2(new ShapeContext(frame, transform, null, slide, state), new LineFormatBase[] { cell.BorderBottom });
            }
            bottomColumn += cell.ColSpan;
        }
    }
}
