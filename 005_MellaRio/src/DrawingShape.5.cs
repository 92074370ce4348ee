/*
 * Measures distances in pixels across a sheet's rows and columns, converts pixel distances back
 * into a cell index plus an offset inside that cell, and serializes a shape's anchor into byte
 * records. Each measurement reads sizes from the table returned by Metrics().GetCellTable(),
 * rounding every partial size by adding 0.5 before truncating. ComputeBounds walks rightwards from
 * a start cell, while ComputeLeftBounds and ComputeRightBounds walk leftwards. WriteCellData fills
 * its anchor block through WriteBorderStyles, and both it and WriteShapeAnchor read the anchor
 * from Commands().GetAnchor().
 */
using System;

internal partial class DrawingShape
{
    /// <summary>
    /// Returns the pixel span from startOffset in startRow to endOffset in endRow, where offsets
    /// are fractions of UnitScale.RowUnits; endRow is expected not to be below startRow.
    /// </summary>
    internal int ComputeSpanWidth(int startRow, int startOffset, int endRow, int endOffset)
    {
        int total = 0;
        int size = 0;
        RecordTable3 table = Metrics().GetCellTable();
        // When both ends share a row, only the difference of the offsets counts, scaled by that
        // row's size.
        if (endRow == startRow)
        {
            size = table.GetColumnWidthInPixels(startRow);
            return (int)((endOffset - startOffset) * size / UnitScale.RowUnits + 0.5);
        }
        size = table.GetColumnWidthInPixels(startRow);
        // The first row contributes only the part after startOffset, for example size 20 with
        // startOffset at a quarter of RowUnits adds 20 - 5 = 15.
        total += size - (int)(startOffset * size / UnitScale.RowUnits + 0.5);
        int firstRow = startRow;
        startRow++;
        int index = 0;
        int listed = 0;
        // FindIndex positions the scan at the first record for startRow or later; the skip and
        // break below keep only rows strictly between the two ends.
        table.RowRecords().FindIndex(startRow, out index);
        for (; index < table.RowRecords().Count; index++)
        {
            CellRow row = table.RowRecords().GetAt(index);
            if (row.RowIndex < startRow)
                continue;
            if (row.RowIndex >= endRow)
                break;
            listed++;
            // Rows that have a record use their own height, scaled by DpiY / 1440.
            total += (int)(row.GetHeight() * Options().DpiY() / 1440 + 0.5);
        }
        // Rows between the ends without a record count at the table's default size, e.g. startRow
        // 2 and endRow 6 leave rows 3 to 5, and with one listed row remaining is 6 - 2 - 1 - 1 =
        // 2.
        int remaining = endRow - firstRow - 1 - listed;
        if (remaining > 0)
        {
            total += remaining * (int)(table.PointWidth() * Options().DpiY() / 72d + 0.5);
        }
        // The last row contributes only the part before endOffset.
        size = table.GetColumnWidthInPixels(endRow);
        total += (int)(endOffset * size / UnitScale.RowUnits + 0.5);
        return total;
    }

    /// <summary>
    /// Same measurement as ComputeSpanWidth but across columns, with offsets as fractions of
    /// UnitScale.ColumnUnits and end sizes taken from GetColumnPixelsAdjusted.
    /// </summary>
    internal int ComputeCellSpanWidth(int startColumn, int startOffset, int endColumn, int endOffset)
    {
        int total = 0;
        int size = 0;
        RecordTable3 table = Metrics().GetCellTable();
        if (endColumn == startColumn)
        {
            size = table.GetColumnPixelsAdjusted(startColumn);
            return (int)((endOffset - startOffset) * size / UnitScale.ColumnUnits + 0.5);
        }
        size = table.GetColumnPixelsAdjusted(startColumn);
        total += size - (int)(startOffset * size / UnitScale.ColumnUnits + 0.5);
        int firstColumn = startColumn;
        startColumn++;
        int listed = 0;
        int index;
        table.Styles().FindIndex(startColumn, out index);
        for (; index < table.Styles().Count; index++)
        {
            // Listed column records add their converted width unless hidden; a hidden column still
            // counts as listed so it is not counted again by SumWidths.
            CellRecord5 record = table.Styles().GetAt(index);
            if (record.GetColumn() < startColumn)
                continue;
            if (record.GetColumn() >= endColumn)
                break;
            listed++;
            if (!record.IsHidden())
            {
                total += NameValidator.ToPixels(record.GetWidth(), Options());
            }
        }
        // Columns after firstColumn + listed up to endColumn - 1 are summed by the table; the
        // third argument here is true, unlike ComputeRangeWidth.
        total += table.Styles().SumWidths(firstColumn + listed + 1, endColumn - 1, true, true);
        size = table.GetColumnPixelsAdjusted(endColumn);
        total += (int)(endOffset * size / UnitScale.ColumnUnits + 0.5);
        return total;
    }

    /// <summary>
    /// Differs from ComputeCellSpanWidth in using GetColumnScaledWidth for the end columns,
    /// returning 0 when endColumn is left of startColumn, and passing false as SumWidths' third
    /// argument.
    /// </summary>
    internal int ComputeRangeWidth(int startColumn, int startOffset, int endColumn, int endOffset)
    {
        int total = 0;
        int size = 0;
        RecordTable3 table = Metrics().GetCellTable();
        if (endColumn == startColumn)
        {
            size = table.GetColumnScaledWidth(startColumn);
            return (int)((endOffset - startOffset) * size / UnitScale.ColumnUnits + 0.5);
        }
        if (endColumn < startColumn)
        {
            return 0;
        }
        size = table.GetColumnScaledWidth(startColumn);
        total += size - (int)(startOffset * size / UnitScale.ColumnUnits + 0.5);
        int firstColumn = startColumn;
        startColumn++;
        int listed = 0;
        int index;
        table.Styles().FindIndex(startColumn, out index);
        for (; index < table.Styles().Count; index++)
        {
            CellRecord5 record = table.Styles().GetAt(index);
            if (record.GetColumn() < startColumn)
                continue;
            if (record.GetColumn() >= endColumn)
                break;
            listed++;
            if (!record.IsHidden())
            {
                total += NameValidator.ToPixels(record.GetWidth(), Options());
            }
        }
        total += table.Styles().SumWidths(firstColumn + listed + 1, endColumn - 1, false, true);
        size = table.GetColumnScaledWidth(endColumn);
        total += (int)(endOffset * size / UnitScale.ColumnUnits + 0.5);
        return total;
    }

    /// <summary>
    /// Finds where a point lands after moving distance pixels right from offset in column,
    /// returning the column in result[0] and the offset within it, in ColumnUnits, in result[1].
    /// </summary>
    internal int[] ComputeBounds(int column, int offset, int distance)
    {
        int[] result = new int[2];
        int size = 0;
        RecordTable3 table = Metrics().GetCellTable();
        if (offset != 0)
        {
            size = table.GetColumnScaledWidth(column);
            // Pixels left in the starting column after the offset; with size 64 and offset at half
            // of ColumnUnits this is 32.
            int remaining = (int)(size - size * offset / UnitScale.ColumnUnits + 0.5);
            if (distance <= remaining)
            {
                result[0] = column;
                // A move that fits inside the start column only adds to the offset: in the example
                // above a distance of 16 adds a quarter of ColumnUnits.
                result[1] = (int)(distance * UnitScale.ColumnUnits / size + offset + 0.5);
                return result;
            }
            column++;
            distance -= remaining;
        }
        int index = 0;
        table.Styles().FindIndex(column, out index);
        // Column records are read in step with the column counter, advancing index only when a
        // record matches; columns without a record take the table's width for that column.
        while (true)
        {
            double width;
            if (index >= table.Styles().Count)
            {
                width = table.Styles().GetWidth(column, false);
            }
            else
            {
                CellRecord5 record = table.Styles().GetAt(index);
                if (record.GetColumn() != column)
                {
                    width = table.Styles().GetWidth(column, false);
                }
                else
                {
                    index++;
                    width = record.IsHidden() ? 0d : record.Width;
                }
            }
            size = NameValidator.ToPixels(width, Options());
            distance -= size;
            if (distance <= 0)
                break;
            column++;
            // Past column 16383 the result is pinned to the end of that column.
            if (column > 16383)
            {
                result[0] = 16383;
                result[1] = (int)UnitScale.ColumnUnits;
                return result;
            }
        }
        // Landing exactly on a column's right edge gives the start of the next column, with
        // result[1] left at 0, except at column 16383, which is pinned to its end instead.
        if (distance == 0)
        {
            if (column == 16383)
            {
                result[0] = 16383;
                result[1] = (int)UnitScale.ColumnUnits;
                return result;
            }
            result[0] = column + 1;
            return result;
        }
        result[0] = column;
        // Distance is now negative, so distance + size is the number of pixels used inside the
        // final column, converted to a fraction of ColumnUnits.
        result[1] = (int)((distance + size) * UnitScale.ColumnUnits / size + 0.5);
        return result;
    }

    /// <summary>
    /// Moves distance pixels left from offset in column, using GetColumnPixelWidth and RowUnits,
    /// and returns the column and remaining offset as in ComputeBounds.
    /// </summary>
    internal int[] ComputeLeftBounds(int column, int offset, int distance)
    {
        int[] result = new int[2];
        int size = 0;
        RecordTable3 table = Metrics().GetCellTable();
        if (offset != 0)
        {
            size = table.GetColumnPixelWidth(column);
            // Pixels to the left of the offset inside the start column; a move that fits is taken
            // out of this, and used - distance becomes the new offset.
            int used = (int)(size * offset / UnitScale.RowUnits + 0.5);
            if (distance <= used)
            {
                result[0] = column;
                result[1] = (int)((used - distance) * UnitScale.RowUnits / size + 0.5);
                return result;
            }
            distance -= used;
        }
        column--;
        while (column >= 0)
        {
            size = table.GetColumnPixelWidth(column);
            distance -= size;
            if (distance <= 0)
                break;
            column--;
        }
        // Running out of columns with distance still left returns column 0, offset 0.
        if (distance > 0)
        {
            return result;
        }
        // Landing exactly on a left edge gives offset 0 in that column; column 0 is already the
        // default value of result[0].
        if (distance == 0)
        {
            if (column > 0)
            {
                result[0] = column;
            }
            return result;
        }
        result[0] = column;
        // The overshoot -distance is the part of this column to the right of the landing point, so
        // it becomes the offset.
        result[1] = (int)(-distance * UnitScale.RowUnits / size + 0.5);
        return result;
    }

    /// <summary>
    /// Same leftward walk as ComputeLeftBounds, using GetColumnScaledWidth and ColumnUnits; a zero
    /// distance returns the input column and offset unchanged.
    /// </summary>
    internal int[] ComputeRightBounds(int column, int offset, int distance)
    {
        int[] result = new int[2];
        if (distance == 0)
        {
            result[0] = column;
            result[1] = offset;
            return result;
        }
        int size = 0;
        RecordTable3 table = Metrics().GetCellTable();
        if (offset != 0)
        {
            size = table.GetColumnScaledWidth(column);
            int used = (int)(size * offset / UnitScale.ColumnUnits + 0.5);
            if (distance <= used)
            {
                result[0] = column;
                result[1] = (int)((used - distance) * UnitScale.ColumnUnits / size + 0.5);
                return result;
            }
            distance -= used;
        }
        column--;
        while (column >= 0)
        {
            size = table.GetColumnScaledWidth(column);
            distance -= size;
            if (distance <= 0)
                break;
            column--;
        }
        if (distance > 0)
        {
            return result;
        }
        if (distance == 0)
        {
            if (column > 0)
            {
                result[0] = column;
            }
            return result;
        }
        result[0] = column;
        result[1] = (int)(-distance * UnitScale.ColumnUnits / size + 0.5);
        return result;
    }

    private int ToDeviceUnits(double value)
    {
        return (int)(value * Options().DpiX() + 0.5);
    }

    internal double ToPoints(double value)
    {
        return value / Options().DpiX();
    }

    /// <summary>
    /// ToDrawingUnits and FromDrawingUnits are inverse scalings by DpiX and the same constant,
    /// apart from the rounding in ToDrawingUnits.
    /// </summary>
    private int ToDrawingUnits(double value)
    {
        return (int)(value * Options().DpiX() / 2.5399999618530273 + 0.5);
    }

    internal double FromDrawingUnits(int value)
    {
        return value * 2.5399999618530273 / Options().DpiX();
    }

    /// <summary>
    /// True only for a Chart-aligned shape that is the first item of the sheet's shape list on a
    /// sheet whose kind is Chart.
    /// </summary>
    private bool IsPrimaryView
    {
        get
        {
            if (GetAlignment() != NodeKind.Chart)
                return false;
            if (!ReferenceEquals(this, Metrics().Shapes().GetItem(0).GetShape()))
                return false;
            return Metrics().GetSheetKind() == SheetKind2.Chart;
        }
    }

    /// <summary>
    /// Writes an 8-byte header, four 32-bit values and an 8-byte trailer, always 32 bytes; header
    /// bytes not set here keep whatever the buffer already held.
    /// </summary>
    internal int WriteShapeAnchor(byte[] buffer, int offset, Bounds bounds)
    {
        buffer[offset + 2] = 15;
        buffer[offset + 3] = 240;
        buffer[offset + 4] = 16;
        offset += 8;
        // Anchor offsets are scaled by their value over 4000; column offsets scale by bounds.Top
        // and row offsets by bounds.Bottom, as the code uses these fields.
        int left = bounds.Left + (int)(bounds.Top * (Commands().GetAnchor().FirstColumnOffset() / 4000f) + 0.5);
        // BitConverter writes in the machine's byte order.
        Array.Copy(BitConverter.GetBytes(left), 0, buffer, offset, 4);
        offset += 4;
        int top = bounds.Right + (int)(bounds.Bottom * (Commands().GetAnchor().FirstRowOffset() / 4000f) + 0.5);
        Array.Copy(BitConverter.GetBytes(top), 0, buffer, offset, 4);
        offset += 4;
        int value = 0;
        // The third and fourth values are the first two plus the scaled last offsets, so they
        // depend on left and top written just before.
        value = (int)(bounds.Top * (Commands().GetAnchor().LastColumnOffset() / 4000f) + 0.5) + left;
        Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset, 4);
        offset += 4;
        value = (int)(bounds.Bottom * (Commands().GetAnchor().LastRowOffset() / 4000f) + 0.5) + top;
        Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset, 4);
        offset += 4;
        buffer[offset + 2] = 17;
        buffer[offset + 3] = 240;
        offset += 8;
        return 32;
    }

    /// <summary>
    /// Writes a header, a placement byte plus one skipped byte, the 16-byte anchor from
    /// WriteBorderStyles and an 8-byte trailer, 34 bytes in all.
    /// </summary>
    internal int WriteCellData(byte[] buffer, int offset)
    {
        buffer[offset + 2] = 16;
        buffer[offset + 3] = 240;
        buffer[offset + 4] = 18;
        offset += 8;
        switch (Commands().GetAnchor().GetPlacement())
        {
            case CellKind7.FreeFloating:
                buffer[offset] = 3;
                break;
            case CellKind7.Move:
                buffer[offset] = 2;
                break;
            default:
                // For any other placement the byte is written only when the anchor sizes with
                // cells; otherwise it keeps its earlier value.
                if (Commands().GetAnchor().SizesWithCells())
                {
                    buffer[offset] = 1;
                }
                break;
        }
        offset += 2;
        // WriteBorderStyles writes the anchor as it stands, so any other mode is switched to
        // MoveAndSize just for this call.
        if (GetMode() == CellKind7.MoveAndSize)
        {
            offset = WriteBorderStyles(buffer, offset);
        }
        else
        {
            // All eight anchor values are saved before SetMode and written back afterwards,
            // together with the saved placement, so the anchor ends as it began.
            int firstRowOffset = Commands().GetAnchor().FirstRowOffset();
            int firstColumnOffset = Commands().GetAnchor().FirstColumnOffset();
            int lastRowOffset = Commands().GetAnchor().LastRowOffset();
            int lastColumnOffset = Commands().GetAnchor().LastColumnOffset();
            int firstRow = Commands().GetAnchor().FirstRow();
            int firstColumn = Commands().GetAnchor().FirstColumn();
            int lastRow = Commands().GetAnchor().LastRow();
            int lastColumn = Commands().GetAnchor().LastColumn();
            CellKind7 mode = GetMode();
            SetMode(CellKind7.MoveAndSize);
            offset = WriteBorderStyles(buffer, offset);
            Commands().GetAnchor().SetFirstRowOffset(firstRowOffset);
            Commands().GetAnchor().SetFirstRow(firstRow);
            Commands().GetAnchor().SetFirstColumnOffset(firstColumnOffset);
            Commands().GetAnchor().SetFirstColumn(firstColumn);
            Commands().GetAnchor().SetLastRowOffset(lastRowOffset);
            Commands().GetAnchor().SetLastRow(lastRow);
            Commands().GetAnchor().SetLastColumnOffset(lastColumnOffset);
            Commands().GetAnchor().SetLastColumn(lastColumn);
            Commands().GetAnchor().SetPlacement(mode);
        }
        buffer[offset + 2] = 17;
        buffer[offset + 3] = 240;
        offset += 8;
        return 34;
    }

    /// <summary>
    /// Writes a 16-byte anchor block and returns the offset after it; a locked shape writes the
    /// four offsets as 32-bit values.
    /// </summary>
    internal int WriteBorderStyles(byte[] buffer, int offset)
    {
        if (IsLocked())
        {
            Array.Copy(BitConverter.GetBytes(Commands().GetAnchor().FirstColumnOffset()), 0, buffer, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(Commands().GetAnchor().FirstRowOffset()), 0, buffer, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(Commands().GetAnchor().LastColumnOffset()), 0, buffer, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(Commands().GetAnchor().LastRowOffset()), 0, buffer, offset, 4);
            offset += 4;
            return offset;
        }
        // Otherwise each corner takes a 16-bit index and a 16-bit offset; a column above 255 or a
        // row above 65535 is written as fixed bytes instead.
        if (Commands().GetAnchor().FirstColumn() <= 255)
        {
            Array.Copy(BitConverter.GetBytes((ushort)Commands().GetAnchor().FirstColumn()), 0, buffer, offset, 2);
            // The offset is cast to ushort, so only its low 16 bits are kept.
            Array.Copy(BitConverter.GetBytes((ushort)Commands().GetAnchor().FirstColumnOffset()), 0, buffer, offset + 2, 2);
        }
        else
        {
            buffer[offset] = 255;
            buffer[offset + 1] = 0;
            buffer[offset + 2] = 0;
            buffer[offset + 3] = 4;
        }
        offset += 4;
        if (Commands().GetAnchor().FirstRow() <= 65535)
        {
            Array.Copy(BitConverter.GetBytes((ushort)Commands().GetAnchor().FirstRow()), 0, buffer, offset, 2);
            Array.Copy(BitConverter.GetBytes((ushort)Commands().GetAnchor().FirstRowOffset()), 0, buffer, offset + 2, 2);
        }
        else
        {
            buffer[offset] = 255;
            buffer[offset + 1] = 255;
            buffer[offset + 2] = 0;
            buffer[offset + 3] = 1;
        }
        offset += 4;
        if (Commands().GetAnchor().LastColumn() <= 255)
        {
            Array.Copy(BitConverter.GetBytes((ushort)Commands().GetAnchor().LastColumn()), 0, buffer, offset, 2);
            Array.Copy(BitConverter.GetBytes((ushort)Commands().GetAnchor().LastColumnOffset()), 0, buffer, offset + 2, 2);
        }
        else
        {
            buffer[offset] = 255;
            buffer[offset + 1] = 0;
            buffer[offset + 2] = 0;
            buffer[offset + 3] = 4;
        }
        offset += 4;
        if (Commands().GetAnchor().LastRow() <= 65535)
        {
            Array.Copy(BitConverter.GetBytes((ushort)Commands().GetAnchor().LastRow()), 0, buffer, offset, 2);
            Array.Copy(BitConverter.GetBytes((ushort)Commands().GetAnchor().LastRowOffset()), 0, buffer, offset + 2, 2);
        }
        else
        {
            buffer[offset] = 255;
            buffer[offset + 1] = 255;
            buffer[offset + 2] = 0;
            buffer[offset + 3] = 1;
        }
        offset += 4;
        return offset;
    }
}
