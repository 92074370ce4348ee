internal sealed partial class CellGrid : ShapeBase, Spire.Presentation.ITable {

    /// <summary>
    /// Applies one banding style to every other row, starting at startRow and stopping before
    /// endRow, by writing into the shared fills, fonts and lines grids. In lines, the third index 0
    /// is the vertical edge left of a column, 1 is the horizontal edge above a row, 2 is the down
    /// diagonal and 3 is the up diagonal. Fills, fonts and diagonals are stored only at a block's
    /// top-left cell. A null style part leaves the existing entry unchanged.
    /// </summary>
    private void ApplyRowBanding(int startRow, int endRow, ShapeFill[,] fills, FontSettings[,] fonts, LineFormat2[,,] lines, ShapeFill fill, FontSettings font, LineFormat2 left, LineFormat2 top, LineFormat2 right, LineFormat2 bottom, LineFormat2 insideHorizontal, LineFormat2 insideVertical, LineFormat2 diagonalDown, LineFormat2 diagonalUp) {
        int columnCount = ((Spire.Presentation.ITable)this).ColumnsList.Count;
        // Rows in the band share startRow's parity. For example, startRow 1 gives parity 1, so
        // rows 1, 3 and 5 are banded, and a neighbour whose block starts on an odd row counts as
        // part of the band.
        int parity = startRow & 1;
        // Holds the banded row two above the current one, or null on the first pass. It decides
        // whether the shared edge above is an inside edge or an outer edge.
        Spire.Presentation.TableRow previousRow = null;
        for (int rowIndex = startRow; rowIndex < endRow; rowIndex += 2) {
            Spire.Presentation.TableRow row = rows.afn(rowIndex);
            int columnIndex = 0;
            while (columnIndex < columnCount) {
                Spire.Presentation.Cell cell = row.acak(columnIndex);
                // Covered cells and blocks whose row span runs past endRow get no banding. The
                // scan jumps by the owner's column span so it lands on the next block's first
                // column.
                if (cell.MergedTo != null || rowIndex + cell.RowSpan > endRow) {
                    columnIndex += cell.MergedTo != null ? cell.MergedTo.ColSpan : cell.ColSpan;
                    continue;
                }
                int rowSpan = cell.RowSpan;
                int colSpan = cell.ColSpan;
                for (int offset = 0; offset < colSpan; offset++) {
                    // If the banded cell two rows up spans an even number of rows, it ends exactly
                    // at this row, so the edge lies between two banded blocks and takes
                    // insideHorizontal. Otherwise the row above is unbanded and the edge takes
                    // top. For example, a RowSpan of 2 at row 0 reaches down to row 2.
                    if (previousRow != null && (previousRow[columnIndex + offset].RowSpan & 1) != 1) {
                        if (insideHorizontal != null) {
                            lines[rowIndex, columnIndex + offset, 1] = insideHorizontal;
                        }
                    } else if (top != null) {
                        lines[rowIndex, columnIndex + offset, 1] = top;
                    }
                    // An odd span ends on a row of the other parity, so the block's lower edge
                    // faces an unbanded row. For example, RowSpan 1 at row 2 writes the bottom
                    // line at lines[3, c, 1], so the first dimension must extend one past the last
                    // row.
                    if (bottom != null && (rowSpan & 1) == 1) {
                        lines[rowIndex + rowSpan, columnIndex + offset, 1] = bottom;
                    }
                }
                // The neighbouring columns are null at the table's outer edges, so the checks
                // below fall back to the outer left and right lines.
                Spire.Presentation.TableColumn leftColumn = columnIndex > 0 ? columns.aet(columnIndex - 1) : null;
                Spire.Presentation.TableColumn rightColumn = columnIndex + colSpan < columnCount ? columns.aet(columnIndex + colSpan) : null;
                for (int offset = 0; offset < rowSpan; offset++) {
                    // If the cell to the left starts on a banded row, both sides of the vertical
                    // edge are banded and insideVertical is used. Otherwise the edge is outer and
                    // takes left.
                    if (leftColumn != null && (leftColumn[rowIndex + offset].FirstRowIndex & 1) == parity) {
                        if (insideVertical != null) {
                            lines[rowIndex + offset, columnIndex, 0] = insideVertical;
                        }
                    } else if (left != null) {
                        lines[rowIndex + offset, columnIndex, 0] = left;
                    }
                    // The right edge is drawn only where it faces the table edge or a block
                    // starting on an unbanded row. Inside right edges are left for the next
                    // block's left test, which writes to the same slot at columnIndex + colSpan.
                    if (right != null && (rightColumn == null || (rightColumn[rowIndex + offset].FirstRowIndex & 1) != parity)) {
                        lines[rowIndex + offset, columnIndex + colSpan, 0] = right;
                    }
                }
                if (fill != null) {
                    fills[rowIndex, columnIndex] = fill;
                }
                if (font != null) {
                    fonts[rowIndex, columnIndex] = font;
                }
                if (diagonalDown != null) {
                    lines[rowIndex, columnIndex, 2] = diagonalDown;
                }
                if (diagonalUp != null) {
                    lines[rowIndex, columnIndex, 3] = diagonalUp;
                }
                // Move past the whole block, so the merged columns under it are not visited.
                columnIndex += colSpan;
            }
            previousRow = row;
        }
    }

    /// <summary>
    /// Column-wise mirror of ApplyRowBanding. It walks every other column from startColumn to
    /// before endColumn and moves down each column block by block. Vertical edges are decided by
    /// column-span parity, and horizontal edges by the parity of the neighbouring cells' first
    /// column.
    /// </summary>
    private void ApplyColumnBanding(int startColumn, int endColumn, ShapeFill[,] fills, FontSettings[,] fonts, LineFormat2[,,] lines, ShapeFill fill, FontSettings font, LineFormat2 left, LineFormat2 top, LineFormat2 right, LineFormat2 bottom, LineFormat2 insideHorizontal, LineFormat2 insideVertical, LineFormat2 diagonalDown, LineFormat2 diagonalUp) {
        int rowCount = ((Spire.Presentation.ITable)this).TableRows.Count;
        // As in row banding, columns of startColumn's parity are banded, so parity 0 covers
        // columns 0, 2, 4 and so on.
        int parity = startColumn & 1;
        Spire.Presentation.TableColumn previousColumn = null;
        for (int columnIndex = startColumn; columnIndex < endColumn; columnIndex += 2) {
            Spire.Presentation.TableColumn column = columns.aet(columnIndex);
            int rowIndex = 0;
            while (rowIndex < rowCount) {
                Spire.Presentation.Cell cell = column.acak(rowIndex);
                // Skips covered cells and blocks whose column span crosses endColumn, advancing by
                // the owner's row span.
                if (cell.MergedTo != null || columnIndex + cell.ColSpan > endColumn) {
                    rowIndex += cell.MergedTo != null ? cell.MergedTo.RowSpan : cell.RowSpan;
                    continue;
                }
                int colSpan = cell.ColSpan;
                int rowSpan = cell.RowSpan;
                for (int offset = 0; offset < rowSpan; offset++) {
                    // The banded column two to the left ends exactly at this column when its
                    // ColSpan is even, so the left edge is shared between bands and takes
                    // insideVertical. Otherwise it takes left.
                    if (previousColumn != null && (previousColumn[rowIndex + offset].ColSpan & 1) != 1) {
                        if (insideVertical != null) {
                            lines[rowIndex + offset, columnIndex, 0] = insideVertical;
                        }
                    } else if (left != null) {
                        lines[rowIndex + offset, columnIndex, 0] = left;
                    }
                    // An odd ColSpan ends on an unbanded column. For example, ColSpan 1 at column
                    // 0 writes right at lines[r, 1, 0].
                    if (right != null && (colSpan & 1) == 1) {
                        lines[rowIndex + offset, columnIndex + colSpan, 0] = right;
                    }
                }
                Spire.Presentation.TableRow upperRow = rowIndex > 0 ? rows.afn(rowIndex - 1) : null;
                Spire.Presentation.TableRow lowerRow = rowIndex + rowSpan < rowCount ? rows.afn(rowIndex + rowSpan) : null;
                for (int offset = 0; offset < colSpan; offset++) {
                    // If the cell above starts in a banded column, the top edge lies inside the
                    // band and takes insideHorizontal. Otherwise it takes top.
                    if (upperRow != null && (upperRow[columnIndex + offset].FirstColumnIndex & 1) == parity) {
                        if (insideHorizontal != null) {
                            lines[rowIndex, columnIndex + offset, 1] = insideHorizontal;
                        }
                    } else if (top != null) {
                        lines[rowIndex, columnIndex + offset, 1] = top;
                    }
                    // The bottom edge is written only against the table's lower edge or a block
                    // starting in an unbanded column. The first dimension index rowIndex + rowSpan
                    // can equal rowCount.
                    if (bottom != null && (lowerRow == null || (lowerRow[columnIndex + offset].FirstColumnIndex & 1) != parity)) {
                        lines[rowIndex + rowSpan, columnIndex + offset, 1] = bottom;
                    }
                }
                if (fill != null) {
                    fills[rowIndex, columnIndex] = fill;
                }
                if (font != null) {
                    fonts[rowIndex, columnIndex] = font;
                }
                if (diagonalDown != null) {
                    lines[rowIndex, columnIndex, 2] = diagonalDown;
                }
                if (diagonalUp != null) {
                    lines[rowIndex, columnIndex, 3] = diagonalUp;
                }
                rowIndex += rowSpan;
            }
            previousColumn = column;
        }
    }

    /// <summary>
    /// Styles a single cell, such as a corner cell, by drawing its full outer border with no inside
    /// and outside logic. Because it writes into the same grids, calling it after the banding
    /// passes overwrites what they wrote for that block.
    /// </summary>
    private void ApplyCellStyle(int rowIndex, int columnIndex, ShapeFill[,] fills, FontSettings[,] fonts, LineFormat2[,,] lines, StyleFlags style, FontSettings font, Spire.Presentation.ActiveSlide slide, SlideTransitionState state, Spire.Presentation.Theme theme, Spire.Presentation.Drawing.GraphicFrame frame) {
        ShapeFill fill;
        FontSettings cellFont;
        LineFormat2 left, top, right, bottom, insideHorizontal, insideVertical, diagonalDown, diagonalUp;
        // If the style defines no fill, border, diagonal or font, nothing is written.
        if (!TryCreateStyleParts(style, font, slide, state, theme, frame, out fill, out cellFont, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp)) {
            return;
        }
        // The table indexer takes the column first, then the row.
        Spire.Presentation.Cell cell = ((Spire.Presentation.ITable)this)[columnIndex, rowIndex];
        if (cell.MergedTo != null) {
            cell = cell.MergedTo;
        }
        // A covered cell is redirected to its merge owner, so borders surround the whole merged
        // block and the fill lands on the owner's position.
        columnIndex = cell.FirstColumnIndex;
        rowIndex = cell.FirstRowIndex;
        // Top and bottom edges run across every column of the block. For a 2×3 block at (1, 0),
        // top goes to lines[1, 0..2, 1] and bottom goes to lines[3, 0..2, 1].
        for (int offset = 0; offset < cell.ColSpan; offset++) {
            if (top != null) {
                lines[rowIndex, columnIndex + offset, 1] = top;
            }
            if (bottom != null) {
                lines[rowIndex + cell.RowSpan, columnIndex + offset, 1] = bottom;
            }
        }
        // Left and right edges run down every row of the block, at columnIndex and columnIndex +
        // ColSpan.
        for (int offset = 0; offset < cell.RowSpan; offset++) {
            if (left != null) {
                lines[rowIndex + offset, columnIndex, 0] = left;
            }
            if (right != null) {
                lines[rowIndex + offset, columnIndex + cell.ColSpan, 0] = right;
            }
        }
        if (fill != null) {
            fills[rowIndex, columnIndex] = fill;
        }
        if (cellFont != null) {
            fonts[rowIndex, columnIndex] = cellFont;
        }
        if (diagonalDown != null) {
            lines[rowIndex, columnIndex, 2] = diagonalDown;
        }
        if (diagonalUp != null) {
            lines[rowIndex, columnIndex, 3] = diagonalUp;
        }
    }

    /// <summary>
    /// Turns a style description into concrete fill, border, diagonal and font objects. Each part
    /// is built only when its flag is non-zero and is null otherwise. The return value tells
    /// callers whether anything at all was produced.
    /// </summary>
    internal static bool TryCreateStyleParts(StyleFlags style, FontSettings font, Spire.Presentation.ActiveSlide slide, SlideTransitionState state, Spire.Presentation.Theme theme, Spire.Presentation.Drawing.GraphicFrame frame, out ShapeFill fill, out FontSettings cellFont, out LineFormat2 left, out LineFormat2 top, out LineFormat2 right, out LineFormat2 bottom, out LineFormat2 insideHorizontal, out LineFormat2 insideVertical, out LineFormat2 diagonalDown, out LineFormat2 diagonalUp) {
        bool created = false;

        // Each part gets its own ShapeContext built from the same frame, slide and state. The
        // part's format is resolved against the slide and theme.
        if (style.Presence.nlf != 0) {
            ShapeContext context = new ShapeContext(frame, null, null, slide, state);
            CellFillFormat[] fillFormats = new CellFillFormat[1];
            fillFormats[0] = style.Presence.nlk(slide, theme);
            fill = new ShapeFill(context, fillFormats);
            created = true;
        } else {
            fill = null;
        }

        // The four outer borders are read from FlagOne for left, FlagThree for top, FlagTwo for
        // right and FlagFour for bottom, so the flag numbering does not follow that order.
        if (style.FlagOne.dzt != 0) {
            ShapeContext context = new ShapeContext(frame, null, null, slide, state);
            LineFormatBase[] formats = new LineFormatBase[1];
            formats[0] = style.FlagOne.dzz(slide, theme);
            left = new LineFormat2(context, formats);
            created = true;
        } else {
            left = null;
        }

        if (style.FlagThree.dzt != 0) {
            ShapeContext context = new ShapeContext(frame, null, null, slide, state);
            LineFormatBase[] formats = new LineFormatBase[1];
            formats[0] = style.FlagThree.dzz(slide, theme);
            top = new LineFormat2(context, formats);
            created = true;
        } else {
            top = null;
        }

        if (style.FlagTwo.dzt != 0) {
            ShapeContext context = new ShapeContext(frame, null, null, slide, state);
            LineFormatBase[] formats = new LineFormatBase[1];
            formats[0] = style.FlagTwo.dzz(slide, theme);
            right = new LineFormat2(context, formats);
            created = true;
        } else {
            right = null;
        }

        if (style.FlagFour.dzt != 0) {
            ShapeContext context = new ShapeContext(frame, null, null, slide, state);
            LineFormatBase[] formats = new LineFormatBase[1];
            formats[0] = style.FlagFour.dzz(slide, theme);
            bottom = new LineFormat2(context, formats);
            created = true;
        } else {
            bottom = null;
        }

        // FlagFive and FlagSix supply the inside horizontal and inside vertical lines. The
        // single-cell path in ApplyCellStyle ignores them.
        if (style.FlagFive.dzt != 0) {
            ShapeContext context = new ShapeContext(frame, null, null, slide, state);
            LineFormatBase[] formats = new LineFormatBase[1];
            formats[0] = style.FlagFive.dzz(slide, theme);
            insideHorizontal = new LineFormat2(context, formats);
            created = true;
        } else {
            insideHorizontal = null;
        }

        if (style.FlagSix.dzt != 0) {
            ShapeContext context = new ShapeContext(frame, null, null, slide, state);
            LineFormatBase[] formats = new LineFormatBase[1];
            formats[0] = style.FlagSix.dzz(slide, theme);
            insideVertical = new LineFormat2(context, formats);
            created = true;
        } else {
            insideVertical = null;
        }

        if (style.FlagSeven.dzt != 0) {
            ShapeContext context = new ShapeContext(frame, null, null, slide, state);
            LineFormatBase[] formats = new LineFormatBase[1];
            formats[0] = style.FlagSeven.dzz(slide, theme);
            diagonalDown = new LineFormat2(context, formats);
            created = true;
        } else {
            diagonalDown = null;
        }

        if (style.FlagEight.dzt != 0) {
            ShapeContext context = new ShapeContext(frame, null, null, slide, state);
            LineFormatBase[] formats = new LineFormatBase[1];
            formats[0] = style.FlagEight.dzz(slide, theme);
            diagonalUp = new LineFormat2(context, formats);
            created = true;
        } else {
            diagonalUp = null;
        }

        // The font is passed through unchanged whenever its FontState is non-zero. No copy is
        // made, so every cell it is assigned to shares the same FontSettings instance.
        if (font.FontState == 0) {
            cellFont = null;
        } else {
            cellFont = font;
            created = true;
        }

        // True if at least one part, including the font, was created, even when every border is
        // null.
        return created;
    }
}
