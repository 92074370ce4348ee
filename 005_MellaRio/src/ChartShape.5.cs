/*
 * Converts between sheet positions given as a cell plus an offset and pixel distances, and writes
 * the shape's layout into binary anchor records. An offset is scaled so that
 * CellLayout.DefaultWidth or DefaultHeight spans a whole cell: an offset of half that value is the
 * middle of the cell. The Measure methods add up pixels from one cell position to another. The
 * Locate methods walk from a position by a pixel distance and return the landing cell and offset
 * as a two-element array. Sizes come from the grid behind GetMetrics().GetGrid(), and
 * WriteAnchorRecord delegates its middle 16 bytes to WriteAnchorData.
 */
using System;

internal partial class ChartShape {
    /// <summary>
    /// Returns the vertical pixel distance from (startRow, startOffset) down to (endRow, endOffset)
    /// as three parts: what is left of the start row below its offset, every row strictly between,
    /// and the end row above its offset.
    /// </summary>
    internal int MeasureHeight(int startRow, int startOffset, int endRow, int endOffset) {
        int firstRow;
        int index = 0;
        int counted = 0;
        int total, height;
        CellGrid grid;
        CellInfo4 info;

        total = 0;
        height = 0;
        grid = GetMetrics().GetGrid();
        if (endRow != startRow) {
            height = grid.GetRowHeight(startRow);
            // Keeps the part of the start row below the offset: a 20-pixel row with an offset of
            // half DefaultHeight adds 20 - 10 = 10.
            total += height - (int)(startOffset * height / CellLayout.DefaultHeight + 0.5);
            // startRow now marks the first row in between; firstRow keeps the original start for
            // the count of rows without an entry.
            firstRow = startRow++;

            index = 0;
            counted = 0;
            grid.GetRowInfos().FindIndex(startRow,out index);

            while (index < grid.GetRowInfos().Count) {
                info = grid.GetRowInfos().GetAt(index);
                if (info.Row >= startRow) {
                    if (info.Row >= endRow) {
                        break;
                    }
                    counted++;
                    // Row entries store heights that are divided by 1440 and scaled by the
                    // vertical DPI, which turns twips into pixels.
                    total += (int)(info.GetHeight() * GetSourcePalette().GetDpiY() / 1440 + 0.5);
                }
                index++;
            }

            // Rows in between that have no entry are not visited by the loop, so they are counted
            // here and each gets the grid's default height in points converted at DpiY/72. Rows 2
            // to 7 with one entry found leave 7 - 2 - 1 - 1 = 3 default rows.
            int remaining = endRow - firstRow - 1 - counted;
            if (remaining > 0) {
                total += remaining * (int)(grid.RoundedPoints() * GetSourcePalette().GetDpiY() / 72d + 0.5);
            }
        }
        else {
            height = grid.GetRowHeight(startRow);
            // When both ends are in the same row, only the offset difference scaled by that row's
            // height is returned; it is negative if endOffset is below startOffset.
            return ((int)((endOffset - startOffset) * height / CellLayout.DefaultHeight + 0.5));
        }

        height = grid.GetRowHeight(endRow);
        total += ((int)(endOffset * height / CellLayout.DefaultHeight + 0.5));

        return (total);
    }


    /// <summary>
    /// Same three-part sum as MeasureHeight but across columns, using column entries from
    /// grid.Cells().
    /// </summary>
    internal int MeasureWidth(int startColumn, int startOffset, int endColumn, int endOffset) {
        int firstColumn;
        int index = 0;
        int counted = 0;
        int total, width;
        CellGrid grid;
        BlockInfo info;

        total = 0;
        width = 0;
        grid = GetMetrics().GetGrid();
        if (endColumn != startColumn) {
            width = grid.GetColumnWidth(startColumn);
            total += width - (int)(startOffset * width / CellLayout.DefaultWidth + 0.5);
            firstColumn = startColumn++;

            counted = 0;
            grid.Cells().FindIndex(startColumn,out index);

            while (index < grid.Cells().Count) {
                info = grid.Cells().GetAt(index);
                if (info.GetColumn() >= startColumn) {
                    if (info.GetColumn() >= endColumn) {
                        break;
                    }
                    counted++;
                    // Hidden columns with an entry still raise counted, so they are excluded from
                    // the default sum, but they add no width.
                    if (!info.IsHidden()) {
                        total += NameValidator2.ToPixels(info.GetWidth(), GetSourcePalette());
                    }
                }
                index++;
            }
            // Columns not covered by the loop are summed by SumWidths over the range that starts
            // counted columns past the original start and ends just before endColumn.
            total += grid.Cells().SumWidths(firstColumn + counted + 1,endColumn - 1,true,true);
        }
        else {
            width = grid.GetColumnWidth(startColumn);
            return ((int)((endOffset - startOffset) * width / CellLayout.DefaultWidth + 0.5));
        }

        width = grid.GetColumnWidth(endColumn);
        total += ((int)((endOffset) * width / CellLayout.DefaultWidth + 0.5));

        return (total);
    }

    /// <summary>
    /// Differs from MeasureWidth by using GetColumnPixelWidth for the two end columns, passing
    /// false as the first SumWidths flag, and returning 0 when endColumn lies before startColumn.
    /// </summary>
    internal int MeasurePixelWidth(int startColumn, int startOffset, int endColumn, int endOffset) {
        int total, width, firstColumn;
        int index = 0;
        int counted = 0;
        CellGrid grid;
        BlockInfo info;

        total = 0;
        width = 0;
        grid = GetMetrics().GetGrid();

        if (endColumn != startColumn) {
            if (endColumn < startColumn) {
                return 0;
            }

            width = grid.GetColumnPixelWidth(startColumn);
            total += width - (int)(startOffset * width / CellLayout.DefaultWidth + 0.5);
            firstColumn = startColumn++;

            counted = 0;
            grid.Cells().FindIndex(startColumn,out index);

            while (index < grid.Cells().Count) {
                info = grid.Cells().GetAt(index);

                if (info.GetColumn() >= startColumn) {
                    if (info.GetColumn() >= endColumn) {
                        break;
                    }
                    counted++;
                    if (!info.IsHidden()) {
                        total += NameValidator2.ToPixels(info.GetWidth(), GetSourcePalette());
                    }
                }

                index++;
            }

            total += grid.Cells().SumWidths(firstColumn + counted + 1,endColumn - 1,false,true);
        }
        else {
            width = grid.GetColumnPixelWidth(startColumn);
            return ((int)((endOffset - startOffset) * width / CellLayout.DefaultWidth + 0.5));
        }

        width = grid.GetColumnPixelWidth(endColumn);
        total += ((int)((endOffset) * width / CellLayout.DefaultWidth + 0.5));

        return total;
    }

    /// <summary>
    /// Moves distance pixels to the right from (column, offset) and returns {column, offset} of the
    /// landing point.
    /// </summary>
    internal int[] LocateColumnAfter(int column, int offset, int distance) {
        int width;
        int rest;
        int[] result = new  int[2];
        CellGrid  grid = GetMetrics().GetGrid();
        double size;

        width = 0;
        if (offset != 0) {
            width = grid.GetColumnPixelWidth(column);
            // rest is the pixels from the offset to the column's right edge; if the move fits
            // inside them, only the offset grows.
            rest = (int)(width - width * offset / CellLayout.DefaultWidth + 0.5);
            if (distance <= rest) {
                result[0] = column;
                result[1] = (int)(distance * CellLayout.DefaultWidth / width + offset + 0.5);
                return result;
            }
            column++;
            // Past the current column the walk starts at the next column's left edge with the
            // unused distance.
            distance -= rest;
        }

        int index = 0;
        grid.Cells().FindIndex(column,out index);

        while (true) {
            if (index < grid.Cells().Count) {
                BlockInfo info = grid.Cells().GetAt(index);
                // The entry cursor advances only when it matches the current column; columns with
                // no entry fall back to the grid's GetWidth.
                if (info.GetColumn() == column) {
                    index++;
                    if (info.IsHidden()) {
                        size = 0d;
                    }
                    else {
                        size = info.Width;
                    }
                }
                else {
                    size = grid.Cells().GetWidth(column,false);
                }
            }
            else {
                size = grid.Cells().GetWidth(column,false);
            }

            width = NameValidator2.ToPixels(size,GetSourcePalette());
            distance -= width;

            if (distance <= 0) {
                break;
            }

            column++;
            // Walking past the last column index stops at the right edge of column 16383,
            // expressed as a full DefaultWidth offset.
            if (column > 16383) {
                result[0] = 16383;
                result[1] = (int)CellLayout.DefaultWidth;
                return result;
            }
        }

        // A negative distance means the landing point is inside the last column walked: distance +
        // width is the pixels used in it. Width 64 and distance -16 give 48/64, an offset of three
        // quarters of DefaultWidth.
        if (distance != 0) {
            result[0] = column;
            result[1] = (int)((distance + width) * CellLayout.DefaultWidth / width + 0.5);
            return (result);
        }

        if (column == 16383) {
            result[0] = 16383;
            result[1] = (int)CellLayout.DefaultWidth;
            return result;
        }

        // An exact fit ends on the column's right edge, returned as the next column with offset 0.
        result[0] = column + 1;
        return (result);
    }

    /// <summary>
    /// Moves distance pixels up from (row, offset) and returns {row, offset}; running past row 0
    /// gives {0, 0}.
    /// </summary>
    internal int[] LocateRowBefore(int row, int offset, int distance) {
        int height;
        int part = 0;
        int[] result = new  int[2];
        CellGrid  grid = GetMetrics().GetGrid();

        height = 0;
        if (offset != 0) {
            height = grid.GetRowPixelHeight(row);
            // part is the pixels between the row's top and the offset; a move within them only
            // shrinks the offset.
            part = (int)(height * offset / CellLayout.DefaultHeight + 0.5);

            if (distance <= part) {
                result[0] = row;
                result[1] = (int)((part - distance) * CellLayout.DefaultHeight / height + 0.5);
                return (result);
            }
            distance -= part;
        }

        // With zero offset the walk starts at the row above, so a zero distance lands on that row
        // with a full DefaultHeight offset, its bottom edge.
        row--;
        while (row >= 0) {
            height = grid.GetRowPixelHeight(row);
            distance -= height;

            if (distance <= 0) {
                break;
            }

            row--;
        }

        if (distance > 0) {
            return (result);
        }

        if (distance != 0) {
            result[0] = row;
            // -distance is the part of this row still above the landing point: height 20 and
            // distance -5 give an offset of a quarter of DefaultHeight.
            result[1] = (int)(-distance * CellLayout.DefaultHeight / height + 0.5);
        }
        else if (row > 0) {
            // An exact fit lands on the row's top edge, offset 0; for row 0 the zeroed array
            // already holds this.
            result[0] = row;
        }

        return (result);
    }

    /// <summary>
    /// Column version of LocateRowBefore, except that a zero distance returns the input position
    /// unchanged.
    /// </summary>
    internal int[] LocateColumnBefore(int column, int offset, int distance) {
        int width;
        CellGrid grid;
        int part = 0;
        int[] result = new int[2];

        if (distance == 0) {
            result[0] = column;
            result[1] = offset;
            return result;
        }

        width = 0;
        grid = GetMetrics().GetGrid();

        if (offset != 0) {
            width = grid.GetColumnPixelWidth(column);
            part = (int)(width * offset / CellLayout.DefaultWidth + 0.5);

            if (distance <= part) {
                result[0] = column;
                result[1] = (int)((part - distance) * CellLayout.DefaultWidth / width + 0.5);
                return result;
            }
            distance -= part;
        }

        column--;
        while (column >= 0) {
            width = grid.GetColumnPixelWidth(column);
            distance -= width;
            if (distance <= 0) {
                break;
            }

            column--;
        }

        if (distance > 0) {
            return result;
        }

        if (distance != 0) {
            result[0] = column;
            result[1] = (int)(-distance * CellLayout.DefaultWidth / width + 0.5);
        }
        else if (column > 0) {
            result[0] = column;
        }

        return result;
    }

    /// <summary>
    /// Converts inches to pixels with the horizontal DPI, rounding to the nearest pixel.
    /// </summary>
    private int InchesToPixels(double inches) {
        return ((int)(inches * GetSourcePalette().GetDpiX() + 0.5));
    }

    internal double PixelsToInches(double pixels) {
        return (pixels / GetSourcePalette().GetDpiX());
    }

    private int CentimetersToPixels(double centimeters) {
        // The constant is centimetres per inch held as a single-precision 2.54, so centimetres
        // become inches before scaling by DpiX.
        return ((int)(centimeters * GetSourcePalette().GetDpiX() / 2.5399999618530273 + 0.5));
    }

    internal double PixelsToCentimeters(int pixels) {
        return (pixels * 2.5399999618530273 / GetSourcePalette().GetDpiX());
    }

    /// <summary>
    /// True only when the shape is docked as a chart, is the chart of sheet 0, and the metrics
    /// report a chart sheet.
    /// </summary>
    private bool IsFirstChartSheet {
        get {
            if (Dock() != ElementKind4.Chart) {
                return false;
            }
            if (this != GetMetrics().GetSheets().GetItem(0).GetChart()) {
                return false;
            }
            return (GetMetrics().GetSheetKind() == SheetKind.Chart);
        }
    }

    /// <summary>
    /// Writes a 32-byte block: an 8-byte header, four 32-bit bounds in the platform's byte order,
    /// and an 8-byte trailer. Header bytes other than those set here keep what the buffer held.
    /// </summary>
    internal int WriteScaledAnchor(byte[] buffer,int position,ScaleParams scale) {
        buffer[position + 2] = (byte)15;
        buffer[position + 3] = (byte)(0xf0);
        buffer[position + 4] = (byte)16;

        position += 8;

        // Each bound scales a layout value by value/4000 of the scale factor: ScaleX 8000 and a
        // GetRowIndex of 1000 give OffsetX + 2000. The horizontal bounds come from GetRowIndex and
        // GetSpanCount, the vertical ones from GetColumnIndex and GetDepth.
        int left = scale.OffsetX + (int)(scale.ScaleX * (GetProperties().GetLayout().GetRowIndex() / 4000f) + 0.5);
        Array.Copy(BitConverter.GetBytes(left),0,buffer,position,4);
        position += 4;

        int top = scale.OffsetY + (int)(scale.ScaleY * (GetProperties().GetLayout().GetColumnIndex() / 4000f) + 0.5);
        Array.Copy(BitConverter.GetBytes(top),0,buffer,position,4);
        position += 4;

        int value = 0;

        // The right and bottom bounds are extents added to left and top, not separate positions.
        value = (int)(scale.ScaleX * (GetProperties().GetLayout().GetSpanCount() / 4000f) + 0.5) + left;
        Array.Copy(BitConverter.GetBytes(value),0,buffer,position,4);
        position += 4;

        value = (int)(scale.ScaleY * (GetProperties().GetLayout().GetDepth() / 4000f) + 0.5) + top;
        Array.Copy(BitConverter.GetBytes(value),0,buffer,position,4);
        position += 4;

        buffer[position + 2] = 17;
        buffer[position + 3] = 0xf0;

        position += 8;

        // The fixed 32 is the 8 + 16 + 8 bytes written above.
        return (32);
    }

    /// <summary>
    /// Writes a 34-byte record: an 8-byte header, a 2-byte kind, the 16 bytes from WriteAnchorData
    /// and an 8-byte trailer; the 34 returned is that fixed sum.
    /// </summary>
    internal int WriteAnchorRecord(byte[] buffer,int position) {
        AnchorKind2 savedMode;
        AnchorKind2 style;
        int columnIndex, rowIndex, depth, spanCount, groupLevel, startOffset, extent, endOffset;

        buffer[position + 2] = 16;
        buffer[position + 3] = 0xf0;
        buffer[position + 4] = 18;

        position += 8;
        style = GetProperties().GetLayout().GetLineStyle();

        switch (style) {
            case AnchorKind2.Drawing:
                buffer[position] = (byte)3;
                break;
            case AnchorKind2.Image:
                buffer[position] = (byte)2;
                break;
            // Any other style writes 1 only when the layout is visible; otherwise the byte keeps
            // the buffer's value.
            default:
                if (GetProperties().GetLayout().GetVisible()) {
                    buffer[position] = (byte)1;
                }
                break;
        }

        position += 2;

        // WriteAnchorData is written in Group mode; other modes switch to it just for the write.
        if (Mode() == AnchorKind2.Group) {
            position = WriteAnchorData(buffer,position);
        }
        else {
            // The eight layout values are saved before ApplyMode and written back afterwards, so
            // switching modes for the write leaves the layout as it was.
            columnIndex = GetProperties().GetLayout().GetColumnIndex();
            rowIndex = GetProperties().GetLayout().GetRowIndex();
            depth = GetProperties().GetLayout().GetDepth();
            spanCount = GetProperties().GetLayout().GetSpanCount();
            groupLevel = GetProperties().GetLayout().GetGroupLevel();
            startOffset = GetProperties().GetLayout().GetStartOffset();
            extent = GetProperties().GetLayout().GetExtent();
            endOffset = GetProperties().GetLayout().GetEndOffset();

            savedMode = Mode();
            ApplyMode(AnchorKind2.Group);

            position = WriteAnchorData(buffer,position);

            GetProperties().GetLayout().SetColumnIndex(columnIndex);
            GetProperties().GetLayout().SetGroupLevel(groupLevel);
            GetProperties().GetLayout().SetRowIndex(rowIndex);
            GetProperties().GetLayout().SetStartOffset(startOffset);
            GetProperties().GetLayout().SetDepth(depth);
            GetProperties().GetLayout().SetExtent(extent);
            GetProperties().GetLayout().SetSpanCount(spanCount);
            GetProperties().GetLayout().SetEndOffset(endOffset);

            // The saved mode goes back through SetLineStyle rather than ApplyMode, so only the
            // style value is restored.
            GetProperties().GetLayout().SetLineStyle(savedMode);
        }

        buffer[position + 2] = 17;
        buffer[position + 3] = 0xf0;

        position += 8;
        return (34);
    }

    /// <summary>
    /// Writes 16 bytes and returns the advanced position: four 32-bit layout values when IsFrozen2
    /// is set, otherwise four slots of two 16-bit values each.
    /// </summary>
    internal int WriteAnchorData(byte[] buffer,int position) {
        if (IsFrozen2()) {
            Array.Copy(BitConverter.GetBytes(GetProperties().GetLayout().GetRowIndex()),0,buffer,position,4);
            position += 4;

            Array.Copy(BitConverter.GetBytes(GetProperties().GetLayout().GetColumnIndex()),0,buffer,position,4);
            position += 4;

            Array.Copy(BitConverter.GetBytes(GetProperties().GetLayout().GetSpanCount()),0,buffer,position,4);
            position += 4;

            Array.Copy(BitConverter.GetBytes(GetProperties().GetLayout().GetDepth()),0,buffer,position,4);
            position += 4;

            return (position);
        }

        // In each slot only the first value is range-checked; above its limit the slot gets a
        // fixed byte pattern, otherwise both values are cast to ushort, which keeps their low 16
        // bits (70000 becomes 4464).
        if (GetProperties().GetLayout().GetStartOffset() > 255) {
            buffer[position] = (byte)255;
            buffer[position + 1] = (byte)0;
            buffer[position + 2] = (byte)0;
            buffer[position + 3] = (byte)4;
        }
        else {
            Array.Copy(BitConverter.GetBytes((ushort)GetProperties().GetLayout().GetStartOffset()),0,buffer,position,2);
            Array.Copy(BitConverter.GetBytes((ushort)GetProperties().GetLayout().GetRowIndex()),0,buffer,position + 2,2);
        }
        position += 4;

        if (GetProperties().GetLayout().GetGroupLevel() > 65535) {
            buffer[position] = (byte)255;
            buffer[position + 1] = (byte)255;
            buffer[position + 2] = (byte)0;
            buffer[position + 3] = (byte)1;
        }
        else {
            Array.Copy(BitConverter.GetBytes((ushort)GetProperties().GetLayout().GetGroupLevel()),0,buffer,position,2);
            Array.Copy(BitConverter.GetBytes((ushort)GetProperties().GetLayout().GetColumnIndex()),0,buffer,position + 2,2);
        }
        position += 4;

        if (GetProperties().GetLayout().GetEndOffset() > 255) {
            buffer[position] = (byte)255;
            buffer[position + 1] = (byte)0;
            buffer[position + 2] = (byte)0;
            buffer[position + 3] = (byte)4;
        }
        else {
            Array.Copy(BitConverter.GetBytes((ushort)GetProperties().GetLayout().GetEndOffset()),0,buffer,position,2);
            Array.Copy(BitConverter.GetBytes((ushort)GetProperties().GetLayout().GetSpanCount()),0,buffer,position + 2,2);
        }
        position += 4;

        // The last slot pairs the extent with the depth, matching the offset-with-index pairing of
        // the three slots before it.
        if (GetProperties().GetLayout().GetExtent() > 65535) {
            buffer[position] = (byte)255;
            buffer[position + 1] = (byte)255;
            buffer[position + 2] = (byte)0;
            buffer[position + 3] = (byte)1;
        }
        else {
            Array.Copy(BitConverter.GetBytes((ushort)GetProperties().GetLayout().GetExtent()),0,buffer,position,2);
            Array.Copy(BitConverter.GetBytes((ushort)GetProperties().GetLayout().GetDepth()),0,buffer,position + 2,2);
        }
        position += 4;

        return (position);
    }
}
