/*
 * Represents a rectangular block of cells on one CellGrid, stored as a CellRange4 whose aedv and
 * aedw hold the first and last row and whose aedx and aedy hold the first and last column, both
 * inclusive. Read-only members derive sizes, addresses and cell access from those four values, and
 * the bulk methods (clearing, fills, borders) walk the bounds and call into the grid cell by cell.
 * Border and format methods keep a Hashtable keyed by each cell's ComputeIndex, so that cells
 * sharing an index are resolved once and the rest reuse the cached status. Intersects, Subtract
 * and Split compare the bounds of two ranges on the same grid instance. The move and copy methods
 * (ShiftBy, MergeFrom, CopyFormatFrom, Assign, CopyTo, CopyValuesFrom) move cells, row and column
 * entries, merged areas and sheet-level collections, and they walk backwards when source and
 * target overlap so that each source cell is read before a write lands on it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal partial class CellRange3
{
    /// <summary>
    /// Every cell lookup and edit goes through this grid. Intersects, Subtract and Split compare it
    /// by reference, so two ranges on different grid instances never combine, even when their
    /// bounds match.
    /// </summary>
    private CellGrid grid;
    /// <summary>
    /// A null value means the range is unnamed. The Name setter trims and truncates the value,
    /// while SetNameUnchecked, CopyFrom and CopyValuesFrom store it as given.
    /// </summary>
    private string rangeName;
    /// <summary>
    /// Inclusive bounds: aedv to aedw are rows and aedx to aedy are columns. The code builds it
    /// with default(...) and then sets fields, so it is a value type, and each "CellRange4 bounds =
    /// area" line takes a separate copy.
    /// </summary>
    private CellRange4 area;

    /// <summary>
    /// Takes a start cell plus counts and stores inclusive end indices. For example, row 4, column
    /// 2, rowCount 3 and columnCount 5 give rows 4..6 and columns 2..6.
    /// </summary>
    internal CellRange3(int row, int column, int rowCount, int columnCount, CellGrid grid)
    {
        // The key goes to RecordTableEnumerator.b with an empty string to build the exception
        // text. The same pattern recurs in every member that throws or formats text.
        int messageKey = 14;
        // Only a zero count throws here; the checks that follow don't look at the sign of either
        // count.
        if (rowCount == 0 || columnCount == 0)
        {
            throw new RecordException(ErrorCode.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey));
        }

        this.grid = grid;
        int lastRow = row + rowCount - 1;
        // The last column goes through a ushort cast, so any sum above 65535 wraps before it is
        // stored in aedy.
        ushort lastColumn = (ushort)(column + columnCount - 1);
        area.aedv = row;
        area.aedx = column;
        area.aedw = lastRow;
        area.aedy = lastColumn;
    }

    /// <summary>
    /// Both arguments are offsets from the range's top-left, not sheet indices. The row offset is
    /// checked against Width, which counts rows, and the column offset against Height, which counts
    /// columns.
    /// </summary>
    public CellValue8 this[int row, int column]
    {
        get
        {
            int messageKey = 1;
            if (row < 0 || row >= Width || column < 0 || column >= Height)
            {
                throw new RecordException(ErrorCode.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey));
            }

            // Maps the offsets onto the grid. For a range starting at row 10, column 3, this[0, 1]
            // calls agqe(10, 4, false). This getter returns the result without a null check,
            // whereas GetCellAt uses agpy.
            return grid.agqe(Left + row, Top + column, false);
        }
    }

    /// <summary>
    /// Returns a copy of the bounds, so changing the returned struct does not move this range.
    /// </summary>
    internal CellRange4 Bounds
    {
        get { return area; }
    }

    /// <summary>
    /// Counts rows: aedw - aedv + 1. Rows 4..6 give 3. The indexer, MergeFrom and ShiftBy all treat
    /// this value as the row count.
    /// </summary>
    public int Width
    {
        get { return area.aedw - area.aedv + 1; }
    }

    /// <summary>
    /// Counts columns: aedy - aedx + 1. Columns 2..6 give 5.
    /// </summary>
    public int Height
    {
        get { return area.aedy - area.aedx + 1; }
    }

    /// <summary>
    /// The first row index (aedv). ClearContents and ApplyFormat pass it to the grid as the
    /// starting row.
    /// </summary>
    public int Left
    {
        get { return area.aedv; }
    }

    /// <summary>
    /// The first column index (aedx).
    /// </summary>
    public int Top
    {
        get { return area.aedx; }
    }

    /// <summary>
    /// Returns whatever grid.agpp() returns. Most of the methods below reach sheet-level
    /// collections through this call, using Sheet or grid.agpp() interchangeably.
    /// </summary>
    public WorkbookContext Sheet
    {
        get { return grid.agpp(); }
    }

    /// <summary>
    /// The getter returns the stored name. The setter also registers the current bounds under the
    /// name, so the name table is kept in step with area.
    /// </summary>
    public string Name
    {
        get { return rangeName; }
        set
        {
            // A null value fails here with NullReferenceException before any state changes.
            string trimmed = value.Trim();
            // The length cap applies after trimming. A 300-character value surrounded by spaces
            // first loses the spaces and then keeps its first 255 characters.
            if (trimmed.Length > 255)
            {
                trimmed = trimmed.Substring(0, 255);
            }

            rangeName = trimmed;
            // The string overload of qpo yields an index in the name table reached through
            // grid.agqu().tbx(). The int overload then returns the Formula3 for that index.
            int nameIndex = grid.agqu().tbx().qpo(rangeName);
            Formula3 formula = grid.agqu().tbx().qpo(nameIndex);
            // Writes the current area into the name's formula. ShiftBy reassigns Name after it
            // changes area for this reason, so the formula picks up the moved bounds.
            formula.aaea(grid.agpp().lpx(), area);
        }
    }

    /// <summary>
    /// Builds the text from fixed pieces returned by RecordTableEnumerator.b, the sheet name, and
    /// one or two corners. Each corner is the DateConverter.avfu text for a column followed by a
    /// one-based row number.
    /// </summary>
    public string Address
    {
        get
        {
            int messageKey = 16;
            StringBuilder builder = new StringBuilder();
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey));
            string sheetName = grid.agpp().lns();
            // The sheet name is wrapped in extra pieces only when NameValidator2.bbjm accepts it.
            // Otherwise the name is appended as is.
            if (NameValidator2.bbjm(sheetName))
            {
                sheetName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey) + sheetName +
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey);
            }

            builder.Append(sheetName);
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey));
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey));
            // Corner text comes from the column first (aedx), then the row plus one, so a range
            // starting at row 0 prints row number 1.
            builder.Append(DateConverter.avfu(Bounds.aedx));
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey));
            builder.Append(Bounds.aedv + 1);
            // A single-cell range stops after the first corner. Any wider or taller range adds a
            // separator and the bottom-right corner built the same way from aedy and aedw.
            if (Bounds.aedv != Bounds.aedw || Bounds.aedx != Bounds.aedy)
            {
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey));
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey));
                builder.Append(DateConverter.avfu(Bounds.aedy));
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey));
                builder.Append(Bounds.aedw + 1);
            }

            return builder.ToString();
        }
    }

    /// <summary>
    /// Used by ToString. Each corner goes through DateConverter.avft with row first and column
    /// second. Unlike Address, it has no sheet prefix.
    /// </summary>
    internal string ReferenceText
    {
        get
        {
            int messageKey = 3;
            // When the first and last cell coincide, only one corner is returned. Otherwise both
            // corners are joined with the piece for key 3.
            if (Bounds.aedv == Bounds.aedw && Bounds.aedx == Bounds.aedy)
            {
                return DateConverter.avft(Bounds.aedv, Bounds.aedx);
            }

            return DateConverter.avft(Bounds.aedv, Bounds.aedx) +
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey) + DateConverter.avft(Bounds.aedw, Bounds.aedy);
        }
    }

    /// <summary>
    /// The getter reads grid.agqt for the first column only, so a range whose columns differ
    /// reports the first one's value. The setter writes the same value to every column in the
    /// range.
    /// </summary>
    public double PointHeight
    {
        get { return grid.agqt(Top); }
        set
        {
            // Height counts columns. When the range spans at least 16384 of them, one
            // grid.ApplyWidth call replaces the per-column loop. Unlike PointWidth, this setter
            // applies no range check to value.
            if (Height >= 16384)
            {
                grid.ApplyWidth(value);
                return;
            }

            // The loop reads a local copy of the bounds and calls agpq once per column, aedx
            // through aedy inclusive.
            CellRange4 bounds = area;
            for (int column = bounds.aedx; column <= bounds.aedy; column++)
            {
                grid.agpq(column, value);
            }
        }
    }

    /// <summary>
    /// The getter reads grid.agqm for the first row only. The setter applies the value to every row
    /// of the range.
    /// </summary>
    public double PointWidth
    {
        get { return grid.agqm(Left); }
        set
        {
            // Values below 0 or above 409 throw before any row is touched, so a rejected value
            // leaves every row unchanged.
            if (value < 0 || value > 409)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Width counts rows. When the range spans at least 1048576 rows, a single
            // grid.SetPoints call replaces the per-row agqb loop.
            if (Width >= 1048576)
            {
                grid.SetPoints(value);
                return;
            }

            CellRange4 bounds = area;
            for (int row = bounds.aedv; row <= bounds.aedw; row++)
            {
                grid.agqb(row, value);
            }
        }
    }

    /// <summary>
    /// Passes the grid and a copy of the current bounds. A ShiftBy after the enumerator is created
    /// does not change what it walks.
    /// </summary>
    public IEnumerator GetEnumerator2()
    {
        return new NestedRangeEnumerator(grid, area);
    }

    /// <summary>
    /// Two ranges intersect when, on each axis, the larger start is not past the smaller end. Rows
    /// 2..5 and 5..7 share row 5 and pass; rows 2..5 and 6..7 fail. A null argument throws at
    /// other.grid.
    /// </summary>
    public bool Intersects(CellRange3 other)
    {
        if (!ReferenceEquals(grid, other.grid))
        {
            return false;
        }

        // first is the larger of the two starting rows and last the smaller of the two ending
        // rows; the column test below reuses the same two locals.
        int first = area.aedv < other.area.aedv ? other.area.aedv : area.aedv;
        int last = area.aedw > other.area.aedw ? other.area.aedw : area.aedw;
        if (first > last)
        {
            return false;
        }

        first = area.aedx < other.area.aedx ? other.area.aedx : area.aedx;
        last = area.aedy > other.area.aedy ? other.area.aedy : area.aedy;
        return first <= last;
    }

    /// <summary>
    /// Returns the overlap of the two ranges rather than a difference. It gives null for different
    /// grids or no overlap. For example, rows 2..5 and columns 1..3 against rows 4..9 and columns
    /// 2..8 give a new range with rows 4..5 and columns 2..3.
    /// </summary>
    public CellRange3 Subtract(CellRange3 other)
    {
        if (!ReferenceEquals(grid, other.grid))
        {
            return null;
        }

        int firstRow = area.aedv < other.area.aedv ? other.area.aedv : area.aedv;
        int lastRow = area.aedw > other.area.aedw ? other.area.aedw : area.aedw;
        if (firstRow > lastRow)
        {
            return null;
        }

        int firstColumn = area.aedx < other.area.aedx ? other.area.aedx : area.aedx;
        int lastColumn = area.aedy > other.area.aedy ? other.area.aedy : area.aedy;
        if (firstColumn > lastColumn)
        {
            return null;
        }

        // If the overlap is all of this range, the method returns this same instance rather than a
        // copy. Callers that change the result therefore change an operand.
        if (firstRow == area.aedv && firstColumn == area.aedx && lastRow == area.aedw && lastColumn == area.aedy)
        {
            return this;
        }

        // Likewise, the method returns other itself when other lies wholly inside this range.
        if (firstRow == other.area.aedv && firstColumn == other.area.aedx && lastRow == other.area.aedw && lastColumn == other.area.aedy)
        {
            return other;
        }

        return new CellRange3(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, grid);
    }

    /// <summary>
    /// Returns CellRange3 pieces that together cover the union of the two ranges. The list holds
    /// one range when the two fit together as a rectangle, both originals when they cannot be
    /// joined, and up to three pieces when they overlap unevenly.
    /// </summary>
    public ArrayList Split(CellRange3 other)
    {
        ArrayList result = new ArrayList();
        if (!ReferenceEquals(grid, other.grid))
        {
            result.Add(this);
            result.Add(other);
            return result;
        }

        // As in Subtract, firstRow is the larger starting row and lastRow the smaller ending row.
        // For two ranges that overlap, these give the shared rows.
        int firstRow = area.aedv < other.area.aedv ? other.area.aedv : area.aedv;
        int lastRow = area.aedw > other.area.aedw ? other.area.aedw : area.aedw;
        if (firstRow > lastRow)
        {
            // Without shared rows, the ranges can join only if one ends right above the other and
            // both have the same columns. Rows 0..2 and 3..5, both on columns 1..4, give firstRow
            // 3 and lastRow 2, so they become one range over rows 0..5.
            if (lastRow + 1 != firstRow || area.aedx != other.area.aedx || area.aedy != other.area.aedy)
            {
                result.Add(this);
                result.Add(other);
                return result;
            }

            int top = area.aedv > other.area.aedv ? other.area.aedv : area.aedv;
            int bottom = area.aedw < other.area.aedw ? other.area.aedw : area.aedw;
            result.Add(new CellRange3(top, area.aedx, bottom - top + 1, area.aedy - area.aedx + 1, grid));
            return result;
        }

        int firstColumn = area.aedx < other.area.aedx ? other.area.aedx : area.aedx;
        int lastColumn = area.aedy > other.area.aedy ? other.area.aedy : area.aedy;
        if (firstColumn > lastColumn)
        {
            // This is the same adjacency rule turned sideways. The ranges must have identical
            // rows, and one must end in the column just before the other begins.
            if (lastColumn + 1 != firstColumn || area.aedv != other.area.aedv || area.aedw != other.area.aedw)
            {
                result.Add(this);
                result.Add(other);
                return result;
            }

            int left = area.aedx > other.area.aedx ? other.area.aedx : area.aedx;
            int right = area.aedy < other.area.aedy ? other.area.aedy : area.aedy;
            result.Add(new CellRange3(area.aedv, left, area.aedw - area.aedv + 1, right - left + 1, grid));
            return result;
        }

        // When this lies wholly inside other, other alone covers the union. The reverse case below
        // returns this alone.
        if (firstRow == area.aedv && lastRow == area.aedw && firstColumn == area.aedx && lastColumn == area.aedy)
        {
            result.Add(other);
            return result;
        }

        if (firstRow == other.area.aedv && lastRow == other.area.aedw && firstColumn == other.area.aedx && lastColumn == other.area.aedy)
        {
            result.Add(this);
            return result;
        }

        // Equal row spans with overlapping columns join into one rectangle over the combined
        // columns. The next test does the same for equal column spans.
        if (area.aedv == other.area.aedv && area.aedw == other.area.aedw)
        {
            int rowLeft = area.aedx > other.area.aedx ? other.area.aedx : area.aedx;
            int rowRight = area.aedy < other.area.aedy ? other.area.aedy : area.aedy;
            result.Add(new CellRange3(area.aedv, rowLeft, area.aedw - area.aedv + 1, rowRight - rowLeft + 1, grid));
            return result;
        }

        if (area.aedx == other.area.aedx && area.aedy == other.area.aedy)
        {
            int columnTop = area.aedv > other.area.aedv ? other.area.aedv : area.aedv;
            int columnBottom = area.aedw < other.area.aedw ? other.area.aedw : area.aedw;
            result.Add(new CellRange3(columnTop, area.aedx, columnBottom - columnTop + 1, area.aedy - area.aedx + 1, grid));
            return result;
        }

        // General overlap: upper is the range that starts on the higher row. The pieces are a head
        // (upper's rows before lower starts), a middle over the shared rows, and a tail below the
        // shared rows.
        CellRange4 upper = area;
        CellRange4 lower = other.area;
        if (upper.aedv > lower.aedv)
        {
            CellRange4 swap = upper;
            upper = lower;
            lower = swap;
        }

        CellRange3 head = null;
        // The head exists only when the starting rows differ. It covers upper.aedv up to
        // lower.aedv - 1 and uses upper's own columns.
        if (upper.aedv < lower.aedv)
        {
            head = new CellRange3(upper.aedv, upper.aedx, lower.aedv - upper.aedv, upper.aedy - upper.aedx + 1, grid);
            result.Add(head);
        }

        // The column spans overlap at this point, so over the shared rows the two spans join into
        // one contiguous run from minColumn to maxColumn. The middle piece needs no gaps.
        int minColumn = area.aedx < other.area.aedx ? area.aedx : other.area.aedx;
        int maxColumn = area.aedy > other.area.aedy ? area.aedy : other.area.aedy;
        CellRange3 middle;
        // If the head already spans the combined columns, it is stretched down to lastRow and
        // serves as the middle. It is already in the list, so nothing new is added.
        if (head != null && head.area.aedx == minColumn && head.area.aedy == maxColumn)
        {
            head.area.aedw = lastRow;
            middle = head;
        }
        else
        {
            middle = new CellRange3(firstRow, minColumn, lastRow - firstRow + 1, maxColumn - minColumn + 1, grid);
            result.Add(middle);
        }

        // When both ranges end on the same row, there is nothing below the shared rows.
        if (upper.aedw == lower.aedw)
        {
            return result;
        }

        CellRange4 tail = default(CellRange4);
        // The tail runs from one past the earlier end to the later end and takes the columns of
        // the range that ends lower. For example, rows 0..3 columns 0..1 against rows 2..5 columns
        // 1..4 give a head with rows 0..1 and columns 0..1, a middle with rows 2..3 and columns
        // 0..4, and a tail with rows 4..5 and columns 1..4.
        if (upper.aedw <= lower.aedw)
        {
            tail.aedv = upper.aedw + 1;
            tail.aedw = lower.aedw;
            tail.aedx = lower.aedx;
            tail.aedy = lower.aedy;
        }
        else
        {
            tail.aedv = lower.aedw + 1;
            tail.aedw = upper.aedw;
            tail.aedx = upper.aedx;
            tail.aedy = upper.aedy;
        }

        // A tail whose columns match the middle is absorbed by stretching the middle's last row,
        // which avoids adding a fourth rectangle.
        if (middle != null && middle.area.aedx == tail.aedx && middle.area.aedy == tail.aedy)
        {
            middle.area.aedw = tail.aedw;
            return result;
        }

        result.Add(new CellRange3(tail.aedv, tail.aedx, tail.aedw - tail.aedv + 1, tail.aedy - tail.aedx + 1, grid));
        return result;
    }

    /// <summary>
    /// Replaces area with the bounds that SheetRangeHelper.AdjustColumnBounds computes from the
    /// current area, column and count. The name formula is not refreshed here.
    /// </summary>
    internal void Resize(int column, int count)
    {
        bool adjusted = false;
        area = SheetRangeHelper.AdjustColumnBounds(area, column, count, ref adjusted);
    }

    /// <summary>
    /// Moves row bounds by count relative to row, and both results are capped at 1048575. With rows
    /// 10..20, ExtendTo(5, 3) gives 13..23, ExtendTo(15, 3) gives 10..23, and ExtendTo(25, 3)
    /// changes nothing.
    /// </summary>
    internal void ExtendTo(int row, int count)
    {
        if (area.aedv >= row)
        {
            int first = area.aedv + count;
            // The start moves only if the result is not negative. The end then moves on its own,
            // so ExtendTo(5, -3) on rows 10..20 gives 7..17.
            if (first >= 0)
            {
                area.aedv = first <= 1048575 ? first : 1048575;
            }

            int last = area.aedw + count;
            area.aedw = last <= 1048575 ? last : 1048575;
            return;
        }

        // A range that ends before row is above the affected rows and keeps its bounds.
        if (area.aedw < row)
        {
            return;
        }

        // Here row lies inside the range after its start, so only the last row moves. A result
        // below zero leaves the range unchanged.
        int lastRow = area.aedw + count;
        if (lastRow < 0)
        {
            return;
        }

        area.aedw = lastRow <= 1048575 ? lastRow : 1048575;
    }

    /// <summary>
    /// Stores the value without trimming, truncating or registering it in the name table, unlike
    /// the Name setter.
    /// </summary>
    internal void SetNameUnchecked(string value)
    {
        rangeName = value;
    }

    /// <summary>
    /// Passes the first row, first column, row count and column count, in that order, to grid.agpt.
    /// </summary>
    public void ClearContents()
    {
        grid.agpt(Left, Top, Width, Height);
    }

    /// <summary>
    /// Same four arguments as ClearContents, sent to the four-argument agqe overload rather than
    /// the three-argument one that returns a cell.
    /// </summary>
    public void ApplyFormat()
    {
        grid.agqe(Left, Top, Width, Height);
    }

    /// <summary>
    /// Two modes. When format.agcu() is true, every cell gets the single index of style. Otherwise
    /// each cell's own style is combined with style and format through NameValidator2.bbjf. style
    /// is dereferenced on the first line, so a null style throws there.
    /// </summary>
    public void Draw(CellStyle5 style, CellFormat4 format)
    {
        if (style.apbr() == null)
        {
            style.apbj(grid.agqu());
        }

        CellRange4 bounds = area;
        CellBlockCollection blocks = grid.agpo();
        // The block cursor is reset before the row loops, which call FindOrInsertBlock once per
        // row in ascending order.
        blocks.ResetCursor();
        if (format.agcu())
        {
            int styleIndex = -1;
            if (style != null)
            {
                // In this mode the style index is resolved once, through Sheet.lnj().tch, and then
                // stamped on every cell of every row.
                styleIndex = Sheet.lnj().tch(style);
            }

            for (int row = bounds.aedv; row <= bounds.aedw; row++)
            {
                // FindOrInsertBlock supplies the row's block, and akcn(column) is used to reach
                // each cell in it before its status is set.
                CellInfo4 block = blocks.FindOrInsertBlock(row, false, true);
                for (int column = bounds.aedx; column <= bounds.aedy; column++)
                {
                    CellValue8 cell = block.akcn(column);
                    cell.SetStatus(styleIndex);
                }
            }

            return;
        }

        // The cache maps a cell's ComputeIndex to the status its combined style produced. If 100
        // cells share index 7, bbjf and Locate run once and the other 99 only call SetStatus.
        Hashtable cache = new Hashtable();
        for (int row = bounds.aedv; row <= bounds.aedw; row++)
        {
            CellInfo4 block = blocks.FindOrInsertBlock(row, false, true);
            for (int column = bounds.aedx; column <= bounds.aedy; column++)
            {
                CellValue8 cell = block.akcn(column);
                int index = cell.ComputeIndex();
                if (cache[index] == null)
                {
                    CellStyle5 cellStyle = cell.ube();
                    NameValidator2.bbjf(style, cellStyle, format);
                    cell.Locate(cellStyle);
                    cache.Add(index, cell.GetStatus());
                }
                else
                {
                    cell.SetStatus((int)cache[index]);
                }
            }
        }
    }

    public void Fill(CellStyle5 style)
    {
        int styleIndex = -1;
        if (style != null)
        {
            styleIndex = grid.agqu().tch(style);
        }

        FillColumn(styleIndex);
    }

    internal void FillColumn(int styleIndex)
    {
        CellRange4 bounds = area;
        for (int row = bounds.aedv; row <= bounds.aedw; row++)
        {
            for (int column = bounds.aedx; column <= bounds.aedy; column++)
            {
                CellValue8 cell = grid.agqe(row, column, false);
                cell.SetStatus(styleIndex);
            }
        }
    }

    /// <summary>
    /// Draws an outline of one line style and colour on the range's perimeter only. Interior cells
    /// are not touched. Corners get both of their outer sides, and the layout differs for a single
    /// cell, a single row, a single column, and a block.
    /// </summary>
    public void ApplyBorders(ArrowType lineStyle, Color color)
    {
        CellStyle5 style;
        CellValue8 cell;
        Hashtable cache;
        int row = area.aedv;
        int column = area.aedx;
        // A single cell gets all four sides in one style update.
        if (area.aedv == area.aedw)
        {
            if (area.aedx == area.aedy)
            {
                cell = grid.agqe(row, area.aedx, false);
                style = cell.ube();
                style.apbj(BorderSide2.Left, lineStyle, color);
                style.apbj(BorderSide2.Right, lineStyle, color);
                style.apbj(BorderSide2.Top, lineStyle, color);
                style.apbj(BorderSide2.Bottom, lineStyle, color);
                cell.Locate(style);
                return;
            }

            // In a one-row range, the left end gets left, top and bottom. The cells between get
            // top and bottom, and the right end gets right, top and bottom.
            cell = grid.agqe(row, area.aedx, false);
            style = cell.ube();
            style.apbj(BorderSide2.Left, lineStyle, color);
            style.apbj(BorderSide2.Top, lineStyle, color);
            style.apbj(BorderSide2.Bottom, lineStyle, color);
            cell.Locate(style);
            // Each edge loop starts with a fresh cache, because the cached status depends on which
            // sides were added. A status built for a top-edge cell must not be reused on a
            // different edge.
            cache = new Hashtable();
            for (column = area.aedx + 1; column < area.aedy; column++)
            {
                cell = grid.agqe(row, column, false);
                int index = cell.ComputeIndex();
                if (cache[index] == null)
                {
                    style = cell.ube();
                    style.apbj(BorderSide2.Top, lineStyle, color);
                    style.apbj(BorderSide2.Bottom, lineStyle, color);
                    cell.Locate(style);
                    cache.Add(index, cell.GetStatus());
                }
                else
                {
                    cell.SetStatus((int)cache[index]);
                }
            }

            cell = grid.agqe(area.aedv, area.aedy, false);
            style = cell.ube();
            style.apbj(BorderSide2.Right, lineStyle, color);
            style.apbj(BorderSide2.Top, lineStyle, color);
            style.apbj(BorderSide2.Bottom, lineStyle, color);
            cell.Locate(style);
            return;
        }

        // In a one-column range, the top cell gets left, right and top, the cells between get left
        // and right, and the bottom cell adds bottom.
        if (area.aedx == area.aedy)
        {
            cell = grid.agqe(row, column, false);
            style = cell.ube();
            style.apbj(BorderSide2.Left, lineStyle, color);
            style.apbj(BorderSide2.Right, lineStyle, color);
            style.apbj(BorderSide2.Top, lineStyle, color);
            cell.Locate(style);
            cache = new Hashtable();
            for (row = area.aedv + 1; row < area.aedw; row++)
            {
                cell = grid.agqe(row, column, false);
                int index = cell.ComputeIndex();
                if (cache[index] == null)
                {
                    style = cell.ube();
                    style.apbj(BorderSide2.Left, lineStyle, color);
                    style.apbj(BorderSide2.Right, lineStyle, color);
                    cell.Locate(style);
                    cache.Add(index, cell.GetStatus());
                }
                else
                {
                    cell.SetStatus((int)cache[index]);
                }
            }

            // When the loop exits, row equals area.aedw, so this is the bottom cell of the column.
            cell = grid.agqe(row, column, false);
            style = cell.ube();
            style.apbj(BorderSide2.Left, lineStyle, color);
            style.apbj(BorderSide2.Right, lineStyle, color);
            style.apbj(BorderSide2.Bottom, lineStyle, color);
            cell.Locate(style);
            return;
        }

        // Block layout: first the top row from left to right, then the bottom row, then the left
        // and right columns without their corner rows, so no corner is styled twice.
        cell = grid.agqe(row, column, false);
        style = cell.ube();
        style.apbj(BorderSide2.Left, lineStyle, color);
        style.apbj(BorderSide2.Top, lineStyle, color);
        cell.Locate(style);
        cache = new Hashtable();
        for (column++; column < area.aedy; column++)
        {
            cell = grid.agqe(row, column, false);
            int index = cell.ComputeIndex();
            if (cache[index] == null)
            {
                style = cell.ube();
                style.apbj(BorderSide2.Top, lineStyle, color);
                cell.Locate(style);
                cache.Add(index, cell.GetStatus());
            }
            else
            {
                cell.SetStatus((int)cache[index]);
            }
        }

        // When the column loop exits, column equals area.aedy, so this is the top-right corner.
        cell = grid.agqe(row, column, false);
        style = cell.ube();
        style.apbj(BorderSide2.Right, lineStyle, color);
        style.apbj(BorderSide2.Top, lineStyle, color);
        cell.Locate(style);
        row = area.aedw;
        column = area.aedx;
        cell = grid.agqe(row, column, false);
        style = cell.ube();
        style.apbj(BorderSide2.Left, lineStyle, color);
        style.apbj(BorderSide2.Bottom, lineStyle, color);
        cell.Locate(style);
        cache = new Hashtable();
        for (column++; column < area.aedy; column++)
        {
            cell = grid.agqe(row, column, false);
            int index = cell.ComputeIndex();
            if (cache[index] == null)
            {
                style = cell.ube();
                style.apbj(BorderSide2.Bottom, lineStyle, color);
                cell.Locate(style);
                cache.Add(index, cell.GetStatus());
            }
            else
            {
                cell.SetStatus((int)cache[index]);
            }
        }

        // The bottom-row loop also leaves column at area.aedy, so this is the bottom-right corner.
        cell = grid.agqe(row, column, false);
        style = cell.ube();
        style.apbj(BorderSide2.Right, lineStyle, color);
        style.apbj(BorderSide2.Bottom, lineStyle, color);
        cell.Locate(style);
        // Side columns run from the second row to the next-to-last row; those loops skip ranges
        // with fewer than three rows because the corners were already handled.
        column = area.aedx;
        cache = new Hashtable();
        for (row = area.aedv + 1; row < area.aedw; row++)
        {
            cell = grid.agqe(row, column, false);
            int index = cell.ComputeIndex();
            if (cache[index] == null)
            {
                style = cell.ube();
                style.apbj(BorderSide2.Left, lineStyle, color);
                cell.Locate(style);
                cache.Add(index, cell.GetStatus());
            }
            else
            {
                cell.SetStatus((int)cache[index]);
            }
        }

        column = area.aedy;
        cache = new Hashtable();
        for (row = area.aedv + 1; row < area.aedw; row++)
        {
            cell = grid.agqe(row, column, false);
            int index = cell.ComputeIndex();
            if (cache[index] == null)
            {
                style = cell.ube();
                style.apbj(BorderSide2.Right, lineStyle, color);
                cell.Locate(style);
                cache.Add(index, cell.GetStatus());
            }
            else
            {
                cell.SetStatus((int)cache[index]);
            }
        }
    }

    /// <summary>
    /// Uses the same cell layout as ApplyBorders, but each side takes its own entry. Index 0 is
    /// top, 1 bottom, 2 left and 3 right. Every layout reads all four entries, so both arrays need
    /// at least four elements or an IndexOutOfRangeException is thrown.
    /// </summary>
    public void ApplyBordersPerSide(ArrowType[] lineStyles, Color[] colors)
    {
        CellStyle5 style;
        CellValue8 cell;
        Hashtable cache;
        int row = area.aedv;
        int column = area.aedx;
        if (area.aedv == area.aedw)
        {
            if (area.aedx == area.aedy)
            {
                cell = grid.agqe(row, area.aedx, false);
                style = cell.ube();
                style.apbj(BorderSide2.Left, lineStyles[2], colors[2]);
                style.apbj(BorderSide2.Right, lineStyles[3], colors[3]);
                style.apbj(BorderSide2.Top, lineStyles[0], colors[0]);
                style.apbj(BorderSide2.Bottom, lineStyles[1], colors[1]);
                cell.Locate(style);
                return;
            }

            cell = grid.agqe(row, area.aedx, false);
            style = cell.ube();
            style.apbj(BorderSide2.Left, lineStyles[2], colors[2]);
            style.apbj(BorderSide2.Top, lineStyles[0], colors[0]);
            style.apbj(BorderSide2.Bottom, lineStyles[1], colors[1]);
            cell.Locate(style);
            cache = new Hashtable();
            for (column = area.aedx + 1; column < area.aedy; column++)
            {
                cell = grid.agqe(row, column, false);
                int index = cell.ComputeIndex();
                if (cache[index] == null)
                {
                    style = cell.ube();
                    style.apbj(BorderSide2.Top, lineStyles[0], colors[0]);
                    style.apbj(BorderSide2.Bottom, lineStyles[1], colors[1]);
                    cell.Locate(style);
                    cache.Add(index, cell.GetStatus());
                }
                else
                {
                    cell.SetStatus((int)cache[index]);
                }
            }

            cell = grid.agqe(area.aedv, area.aedy, false);
            style = cell.ube();
            style.apbj(BorderSide2.Right, lineStyles[3], colors[3]);
            style.apbj(BorderSide2.Top, lineStyles[0], colors[0]);
            style.apbj(BorderSide2.Bottom, lineStyles[1], colors[1]);
            cell.Locate(style);
            return;
        }

        if (area.aedx == area.aedy)
        {
            cell = grid.agqe(row, column, false);
            style = cell.ube();
            style.apbj(BorderSide2.Left, lineStyles[2], colors[2]);
            style.apbj(BorderSide2.Right, lineStyles[3], colors[3]);
            style.apbj(BorderSide2.Top, lineStyles[0], colors[0]);
            cell.Locate(style);
            cache = new Hashtable();
            for (row = area.aedv + 1; row < area.aedw; row++)
            {
                cell = grid.agqe(row, column, false);
                int index = cell.ComputeIndex();
                if (cache[index] == null)
                {
                    style = cell.ube();
                    style.apbj(BorderSide2.Left, lineStyles[2], colors[2]);
                    style.apbj(BorderSide2.Right, lineStyles[3], colors[3]);
                    cell.Locate(style);
                    cache.Add(index, cell.GetStatus());
                }
                else
                {
                    cell.SetStatus((int)cache[index]);
                }
            }

            cell = grid.agqe(row, column, false);
            style = cell.ube();
            style.apbj(BorderSide2.Left, lineStyles[2], colors[2]);
            style.apbj(BorderSide2.Right, lineStyles[3], colors[3]);
            style.apbj(BorderSide2.Bottom, lineStyles[1], colors[1]);
            cell.Locate(style);
            return;
        }

        cell = grid.agqe(row, column, false);
        style = cell.ube();
        style.apbj(BorderSide2.Left, lineStyles[2], colors[2]);
        style.apbj(BorderSide2.Top, lineStyles[0], colors[0]);
        cell.Locate(style);
        cache = new Hashtable();
        for (column++; column < area.aedy; column++)
        {
            cell = grid.agqe(row, column, false);
            int index = cell.ComputeIndex();
            if (cache[index] == null)
            {
                style = cell.ube();
                style.apbj(BorderSide2.Top, lineStyles[0], colors[0]);
                cell.Locate(style);
                cache.Add(index, cell.GetStatus());
            }
            else
            {
                cell.SetStatus((int)cache[index]);
            }
        }

        cell = grid.agqe(row, column, false);
        style = cell.ube();
        style.apbj(BorderSide2.Right, lineStyles[3], colors[3]);
        style.apbj(BorderSide2.Top, lineStyles[0], colors[0]);
        cell.Locate(style);
        row = area.aedw;
        column = area.aedx;
        cell = grid.agqe(row, column, false);
        style = cell.ube();
        style.apbj(BorderSide2.Left, lineStyles[2], colors[2]);
        style.apbj(BorderSide2.Bottom, lineStyles[1], colors[1]);
        cell.Locate(style);
        cache = new Hashtable();
        for (column++; column < area.aedy; column++)
        {
            cell = grid.agqe(row, column, false);
            int index = cell.ComputeIndex();
            if (cache[index] == null)
            {
                style = cell.ube();
                style.apbj(BorderSide2.Bottom, lineStyles[1], colors[1]);
                cell.Locate(style);
                cache.Add(index, cell.GetStatus());
            }
            else
            {
                cell.SetStatus((int)cache[index]);
            }
        }

        cell = grid.agqe(row, column, false);
        style = cell.ube();
        style.apbj(BorderSide2.Right, lineStyles[3], colors[3]);
        style.apbj(BorderSide2.Bottom, lineStyles[1], colors[1]);
        cell.Locate(style);
        column = area.aedx;
        cache = new Hashtable();
        for (row = area.aedv + 1; row < area.aedw; row++)
        {
            cell = grid.agqe(row, column, false);
            int index = cell.ComputeIndex();
            if (cache[index] == null)
            {
                style = cell.ube();
                style.apbj(BorderSide2.Left, lineStyles[2], colors[2]);
                cell.Locate(style);
                cache.Add(index, cell.GetStatus());
            }
            else
            {
                cell.SetStatus((int)cache[index]);
            }
        }

        column = area.aedy;
        cache = new Hashtable();
        for (row = area.aedv + 1; row < area.aedw; row++)
        {
            cell = grid.agqe(row, column, false);
            int index = cell.ComputeIndex();
            if (cache[index] == null)
            {
                style = cell.ube();
                style.apbj(BorderSide2.Right, lineStyles[3], colors[3]);
                cell.Locate(style);
                cache.Add(index, cell.GetStatus());
            }
            else
            {
                cell.SetStatus((int)cache[index]);
            }
        }
    }

    /// <summary>
    /// Applies one side's border along the matching edge only. Left and Right walk every row at the
    /// first or last column, while Top and Bottom walk every column at the first or last row. Any
    /// other side value matches no case and changes nothing.
    /// </summary>
    public void ApplyEdgeBorder(BorderSide2 side, ArrowType lineStyle, Color color)
    {
        CellRange4 bounds = area;
        // One cache serves the whole call; only one case runs, so every cached status comes from
        // the same side edit.
        Hashtable cache = new Hashtable();
        switch (side)
        {
            case BorderSide2.Left:
                for (int row = bounds.aedv; row <= bounds.aedw; row++)
                {
                    CellValue8 cell = grid.agqe(row, bounds.aedx, false);
                    int index = cell.ComputeIndex();
                    if (cache[index] == null)
                    {
                        CellStyle5 style = cell.ube();
                        // Unlike ApplyBorders, this edits the BorderSide object returned by
                        // apbq().aazn(side) in place. It sets the line style with bbbk and the
                        // colour with bbbj, and then hands the style back with Locate.
                        BorderSide border = style.apbq().aazn(BorderSide2.Left);
                        border.bbbk(lineStyle);
                        border.bbbj(color);
                        cell.Locate(style);
                        cache.Add(index, cell.GetStatus());
                    }
                    else
                    {
                        cell.SetStatus((int)cache[index]);
                    }
                }

                return;
            case BorderSide2.Right:
                for (int row = bounds.aedv; row <= bounds.aedw; row++)
                {
                    CellValue8 cell = grid.agqe(row, bounds.aedy, false);
                    int index = cell.ComputeIndex();
                    if (cache[index] == null)
                    {
                        CellStyle5 style = cell.ube();
                        BorderSide border = style.apbq().aazn(BorderSide2.Right);
                        border.bbbk(lineStyle);
                        border.bbbj(color);
                        cell.Locate(style);
                        cache.Add(index, cell.GetStatus());
                    }
                    else
                    {
                        cell.SetStatus((int)cache[index]);
                    }
                }

                return;
            case BorderSide2.Top:
                for (int column = bounds.aedx; column <= bounds.aedy; column++)
                {
                    CellValue8 cell = grid.agqe(bounds.aedv, column, false);
                    int index = cell.ComputeIndex();
                    if (cache[index] == null)
                    {
                        CellStyle5 style = cell.ube();
                        BorderSide border = style.apbq().aazn(BorderSide2.Top);
                        border.bbbk(lineStyle);
                        border.bbbj(color);
                        cell.Locate(style);
                        cache.Add(index, cell.GetStatus());
                    }
                    else
                    {
                        cell.SetStatus((int)cache[index]);
                    }
                }

                return;
            case BorderSide2.Bottom:
                for (int column = bounds.aedx; column <= bounds.aedy; column++)
                {
                    CellValue8 cell = grid.agqe(bounds.aedw, column, false);
                    int index = cell.ComputeIndex();
                    if (cache[index] == null)
                    {
                        CellStyle5 style = cell.ube();
                        BorderSide border = style.apbq().aazn(BorderSide2.Bottom);
                        border.bbbk(lineStyle);
                        border.bbbj(color);
                        cell.Locate(style);
                        cache.Add(index, cell.GetStatus());
                    }
                    else
                    {
                        cell.SetStatus((int)cache[index]);
                    }
                }

                return;
        }
    }

    /// <summary>
    /// Copies bounds and name but keeps this range's own grid. The name is not re-registered, so
    /// the name table is not updated for the copied bounds.
    /// </summary>
    internal void CopyFrom(CellRange3 other)
    {
        area = other.area;
        rangeName = other.rangeName;
    }

    /// <summary>
    /// Moves one column entry in grid.Cells(). If fromColumn has no entry (arda returns -1), any
    /// entry at toColumn is removed, so the destination ends up empty as the source was.
    /// </summary>
    private void MoveColumn(int fromColumn, int toColumn)
    {
        int index = grid.Cells().arda(fromColumn);
        if (index == -1)
        {
            index = grid.Cells().arda(toColumn);
            if (index == -1)
            {
                return;
            }

            grid.Cells().RemoveAt(index);
            return;
        }

        BlockInfo source = grid.Cells().arcw(index);
        // The source entry is taken out of the list before arcy runs for the target column. Its
        // index from arda is therefore used while it is still valid.
        grid.Cells().RemoveAt(index);
        BlockInfo target = grid.Cells().arcy(toColumn);
        target.xvc(source);
    }

    /// <summary>
    /// Row-block counterpart of MoveColumn, using FindBlockIndex, RemoveBlockAt and
    /// FindOrInsertBlock on grid.agpo(). An empty source row also clears the destination row block.
    /// </summary>
    private void MoveRow(int fromRow, int toRow)
    {
        int index = grid.agpo().FindBlockIndex(fromRow);
        if (index == -1)
        {
            index = grid.agpo().FindBlockIndex(toRow);
            if (index == -1)
            {
                return;
            }

            grid.agpo().RemoveBlockAt(index);
            return;
        }

        CellInfo4 source = grid.agpo().GetBlock(index);
        grid.agpo().RemoveBlockAt(index);
        CellInfo4 target = grid.agpo().FindOrInsertBlock(toRow, false, true);
        target.akco(source);
    }

    /// <summary>
    /// Moves one cell from offset (rowOffset, columnOffset) within this range to the same offset
    /// from (row, column). A missing source cell empties the destination position.
    /// </summary>
    private void MoveCell(int rowOffset, int columnOffset, int row, int column)
    {
        CellValue8 source = grid.agpy(area.aedv + rowOffset, area.aedx + columnOffset);
        if (source == null)
        {
            grid.agpo().RemoveCells(row + rowOffset, column + columnOffset);
            return;
        }

        source.Refresh();
        // The source is removed from its own position before the destination is fetched. The local
        // reference keeps its data alive for the copy through uaf.
        grid.agpo().RemoveCells(source.uac(), source.Column());
        // The destination column is cast to short, so a value above 32767 wraps.
        CellValue8 target = grid.agqe(row + rowOffset, (short)(column + columnOffset), false);
        target.uaf(source);
        // Only formula cells need their raw bytes passed through MessageRouter.WriteSessionOffset
        // with the old area and new origin, and then written back.
        if (!target.HasFormula())
        {
            return;
        }

        byte[] data = target.GetRawBytes();
        MessageRouter.WriteSessionOffset(area, row, column, grid.agpp(), true, data, -1, -1);
        target.uaf(data);
    }

    /// <summary>
    /// Moves the range so its top-left becomes (row, column). It carries the cells, formula
    /// references, defined names, anchored items and merged areas along. area keeps the old bounds
    /// until near the end, because every adjustment step needs them.
    /// </summary>
    public void ShiftBy(int row, int column)
    {
        // Moving to the current position does nothing, and no grid state changes.
        if (row == area.aedv && column == area.aedx)
        {
            return;
        }

        grid.agqu().tcn().afnt();
        // The target is built from Width and Height, so the constructor's zero-count check passes
        // for any existing range. Its bounds are used below to skip cells already adjusted.
        CellRange3 target = new CellRange3(row, column, Width, Height, grid);
        int rowCount = Width;
        int columnCount = Height;
        // When the row count equals 65536, whole column entries move too. The loop direction
        // follows the move direction: forward when moving left and backward when moving right, so
        // no entry is overwritten before it moves.
        if (Width == 65536)
        {
            if (area.aedx >= column)
            {
                for (int i = 0; i < columnCount; i++)
                {
                    MoveColumn(area.aedx + i, column + i);
                }
            }
            else
            {
                for (int i = columnCount - 1; i >= 0; i--)
                {
                    MoveColumn(area.aedx + i, column + i);
                }
            }
        }

        // When the column count equals 256, whole row blocks move, with the same direction rule
        // applied to rows.
        if (Height == 256)
        {
            if (area.aedv >= row)
            {
                for (int i = 0; i < rowCount; i++)
                {
                    MoveRow(area.aedv + i, row + i);
                }
            }
            else
            {
                for (int i = rowCount - 1; i >= 0; i--)
                {
                    MoveRow(area.aedv + i, row + i);
                }
            }
        }

        // If the new origin falls inside the range after its start on either axis, a forward copy
        // would overwrite cells not yet read. For example, rows 10..19 moved to row 12 copy row 19
        // first, then 18, and so on.
        bool insideRows = row > area.aedv && row <= area.aedw && column >= area.aedx && column <= area.aedy;
        bool insideColumns = row >= area.aedv && row <= area.aedw && column > area.aedx && column <= area.aedy;
        if (insideRows || insideColumns)
        {
            for (int r = rowCount - 1; r >= 0; r--)
            {
                for (int c = columnCount - 1; c >= 0; c--)
                {
                    MoveCell(r, c, row, column);
                }
            }
        }
        else
        {
            for (int r = 0; r < rowCount; r++)
            {
                for (int c = 0; c < columnCount; c++)
                {
                    MoveCell(r, c, row, column);
                }
            }
        }

        // Rewrites formula cells elsewhere on the grid that may refer to the moved block.
        for (int i = 0; i < grid.agpo().Count; i++)
        {
            CellInfo4 block = grid.agpo().GetBlock(i);
            for (int j = 0; j < block.akck(); j++)
            {
                CellValue8 cell = block.akco(j);
                if (!cell.HasFormula())
                {
                    continue;
                }

                // Cells inside the destination were written by MoveCell, which already ran
                // WriteSessionOffset on formula cells, so they are skipped to avoid a second
                // adjustment.
                if (cell.uac() >= row && cell.uac() <= target.area.aedw && cell.Column() >= column && cell.Column() <= target.area.aedy)
                {
                    continue;
                }

                if (cell.IsMerged())
                {
                    cell.ReplaceBytes();
                }

                // Cells for which HasSpan is true are skipped after the IsMerged handling and keep
                // their bytes.
                if (cell.HasSpan())
                {
                    continue;
                }

                byte[] data = cell.GetRawBytes();
                MessageRouter.WriteSessionOffset(area, row, column, grid.agpp(), true, data, -1, -1);
                cell.uaf(data);
            }
        }

        WorkbookContext context = grid.agpp();
        NameTable2 names = context.lnj().tbx();
        // Each defined name's formula bytes, when present, get the same offset rewrite and are
        // stored back with aaec.
        for (int i = 0; i < names.Count; i++)
        {
            Formula3 formula = names.qpo(i);
            byte[] data = formula.aaeb();
            if (data != null)
            {
                MessageRouter.WriteSessionOffset(area, row, column, grid.agpp(), true, data, -1, -1);
                formula.aaec(data);
            }
        }

        for (int i = 0; i < context.lnl().Count; i++)
        {
            CellRange9 item = context.lnl().odv(i);
            // Items are picked by their tiz/tjb position inside the old Bounds. This test depends
            // on area still holding the pre-move rectangle.
            if (item.tiz() < Bounds.aedv || item.tiz() > Bounds.aedw || item.tjb() < Bounds.aedx || item.tjb() > Bounds.aedy)
            {
                continue;
            }

            // The anchor keeps its offset within the range, and the tiy() point keeps its distance
            // from the anchor. For a range at (4,1) moved to (14,1), an item at (5,2) with tiy at
            // (7,4) becomes (15,2) with tiy at (17,4).
            int rowOffset = item.tiz() - Bounds.aedv;
            int columnOffset = item.tjb() - Bounds.aedx;
            int oldRow = item.tiz();
            int oldColumn = item.tjb();
            item.tja(row + rowOffset);
            item.tit(column + columnOffset);
            rowOffset = item.tiy().fup() - oldRow;
            columnOffset = item.tiy().fut() - oldColumn;
            item.tiy().fuq(item.tiz() + rowOffset);
            item.tiy().fuu(item.tjb() + columnOffset);
        }

        grid.agpy().lwd(area, rowCount, columnCount, row, column);
        // Only now is area replaced with the new bounds; every earlier step had to see the old
        // rectangle.
        area = default(CellRange4);
        area.aedv = row;
        area.aedx = column;
        area.aedw = row + rowCount - 1;
        area.aedy = column + columnCount - 1;
        // Reassigning the name re-registers it, so the name formula gets the new bounds.
        if (rangeName != null)
        {
            Name = rangeName;
        }
    }

    /// <summary>
    /// Copies cells from other into this range, starting at this range's top-left. The copy is
    /// clipped to the smaller size on each axis, so a 5x4 source into a 3x10 target copies 3 rows
    /// by 4 columns.
    /// </summary>
    public void MergeFrom(CellRange3 other)
    {
        Sheet.lnk().afnt();
        // The loz() collection is transferred only when the source sheet has entries. It is mapped
        // from other's bounds to this range's bounds.
        if (other.grid.agpp().loz().Count != 0)
        {
            grid.agpp().loz().attt(other.grid.agpp().loz(), other.Bounds, Bounds);
        }

        CellRange4 source = other.area;
        CellRange4 target = area;
        int rowCount = source.aedw - source.aedv + 1;
        int columnCount = source.aedy - source.aedx + 1;
        int targetRows = target.aedw - target.aedv + 1;
        int targetColumns = target.aedy - target.aedx + 1;
        if (rowCount > targetRows)
        {
            rowCount = targetRows;
        }

        if (columnCount > targetColumns)
        {
            columnCount = targetColumns;
        }

        // On the same grid, a target that starts below the source but within its clipped rows, and
        // within its clipped columns, is copied from the bottom-right backwards, so source cells
        // are read before a write lands on them.
        if (ReferenceEquals(other.grid, grid) && target.aedv > source.aedv && target.aedv <= source.aedv + rowCount &&
            target.aedx >= source.aedx && target.aedx <= source.aedx + columnCount)
        {
            for (int r = rowCount - 1; r >= 0; r--)
            {
                for (int c = columnCount - 1; c >= 0; c--)
                {
                    // Each source cell present is passed to ucd on the target cell from agqe. A
                    // blank source position calls uah on any existing target cell, so blanks carry
                    // over.
                    CellValue8 sourceCell = other.grid.agpy(source.aedv + r, source.aedx + c);
                    if (sourceCell != null)
                    {
                        grid.agqe(target.aedv + r, target.aedx + c, false).ucd(sourceCell);
                    }
                    else
                    {
                        CellValue8 targetCell = grid.agpy(target.aedv + r, target.aedx + c);
                        if (targetCell != null)
                        {
                            targetCell.uah();
                        }
                    }
                }
            }

            return;
        }

        for (int r = 0; r < rowCount; r++)
        {
            for (int c = 0; c < columnCount; c++)
            {
                CellValue8 sourceCell = other.grid.agpy(source.aedv + r, source.aedx + c);
                if (sourceCell != null)
                {
                    grid.agqe(target.aedv + r, target.aedx + c, false).ucd(sourceCell);
                }
                else
                {
                    CellValue8 targetCell = grid.agpy(target.aedv + r, target.aedx + c);
                    if (targetCell != null)
                    {
                        targetCell.uah();
                    }
                }
            }
        }

        ApplyToCells(target);
    }

    /// <summary>
    /// Same clipping and overlap rule as MergeFrom. For each source cell, non-string kinds pass
    /// uce() to uaf and string kinds pass FormatText() to uab. Blank sources call uah on the
    /// target.
    /// </summary>
    public void CopyFormatFrom(CellRange3 other)
    {
        CellRange4 source = other.area;
        CellRange4 target = area;
        int rowCount = source.aedw - source.aedv + 1;
        int columnCount = source.aedy - source.aedx + 1;
        int targetRows = target.aedw - target.aedv + 1;
        int targetColumns = target.aedy - target.aedx + 1;
        if (rowCount > targetRows)
        {
            rowCount = targetRows;
        }

        if (columnCount > targetColumns)
        {
            columnCount = targetColumns;
        }

        if (ReferenceEquals(other.grid, grid) && target.aedv > source.aedv && target.aedv <= source.aedv + rowCount &&
            target.aedx >= source.aedx && target.aedx <= source.aedx + columnCount)
        {
            for (int r = rowCount - 1; r >= 0; r--)
            {
                for (int c = columnCount - 1; c >= 0; c--)
                {
                    CellValue8 sourceCell = other.grid.agpy(source.aedv + r, source.aedx + c);
                    if (sourceCell != null)
                    {
                        if (sourceCell.ValueKind() != CellKind5.String)
                        {
                            grid.agqe(target.aedv + r, target.aedx + c, false).uaf(sourceCell.uce());
                        }
                        else
                        {
                            grid.agqe(target.aedv + r, target.aedx + c, false).uab(sourceCell.FormatText());
                        }
                    }
                    else
                    {
                        CellValue8 targetCell = grid.agpy(target.aedv + r, target.aedx + c);
                        if (targetCell != null)
                        {
                            targetCell.uah();
                        }
                    }
                }
            }

            return;
        }

        for (int r = 0; r < rowCount; r++)
        {
            for (int c = 0; c < columnCount; c++)
            {
                CellValue8 sourceCell = other.grid.agpy(source.aedv + r, source.aedx + c);
                if (sourceCell != null)
                {
                    if (sourceCell.ValueKind() != CellKind5.String)
                    {
                        grid.agqe(target.aedv + r, target.aedx + c, false).uaf(sourceCell.uce());
                    }
                    else
                    {
                        grid.agqe(target.aedv + r, target.aedx + c, false).uab(sourceCell.FormatText());
                    }
                }
                else
                {
                    CellValue8 targetCell = grid.agpy(target.aedv + r, target.aedx + c);
                    if (targetCell != null)
                    {
                        targetCell.uah();
                    }
                }
            }
        }

        ApplyToCells(target);
    }

    /// <summary>
    /// Calls qsd on each item from Sheet.lop() for which qru() is true. Its qrn must lie within the
    /// bounds' rows, with qrr at or after the first column and qrp at or before the last. For
    /// bounds on columns 2..5, an item with qrr 3 and qrp 4 passes.
    /// </summary>
    internal void ApplyToCells(CellRange4 bounds)
    {
        foreach (CellIterator item in Sheet.lop())
        {
            if (!item.qru())
            {
                continue;
            }

            if (item.qrn() < bounds.aedv || item.qrn() > bounds.aedw || item.qrp() > bounds.aedy || item.qrr() < bounds.aedx)
            {
                continue;
            }

            item.qsd();
        }
    }

    /// <summary>
    /// Copies style indexes cell by cell from other, clipped to the smaller size, then copies
    /// merged areas and the lqq collection. When the copied row count is 65536 or the column count
    /// is 256, whole column or row entries are first replaced as well.
    /// </summary>
    public void Assign(CellRange3 other)
    {
        CopyOptions options = new CopyOptions(false, MapMode.All);
        CellRange4 source = other.area;
        CellRange4 target = area;
        int rowCount = source.aedw - source.aedv + 1;
        int columnCount = source.aedy - source.aedx + 1;
        int targetRows = target.aedw - target.aedv + 1;
        int targetColumns = target.aedy - target.aedx + 1;
        if (rowCount > targetRows)
        {
            rowCount = targetRows;
        }

        if (columnCount > targetColumns)
        {
            columnCount = targetColumns;
        }

        if (rowCount == 65536)
        {
            // Target column entries in the copied span are removed first. Each source entry is
            // then handed to the target column at the same offset from the start, xuz() +
            // target.aedx - source.aedx. The source loop covers the full source width, not only
            // the clipped count.
            for (int column = target.aedx; column < target.aedx + columnCount; column++)
            {
                int index = grid.Cells().arda(column);
                if (index != -1)
                {
                    grid.Cells().RemoveAt(index);
                }
            }

            for (int column = source.aedx; column <= source.aedy; column++)
            {
                int index = other.grid.Cells().arda(column);
                if (index == -1)
                {
                    continue;
                }

                BlockInfo sourceInfo = other.grid.Cells().arcw(index);
                BlockInfo targetInfo = grid.Cells().arcy(sourceInfo.xuz() + target.aedx - source.aedx);
                targetInfo.xvc(sourceInfo);
            }
        }

        if (columnCount == 256)
        {
            // Row-block version of the loop above. The destination row is akce + target.aedv -
            // source.aedv.
            for (int row = target.aedv; row < target.aedv + rowCount; row++)
            {
                int index = grid.agpo().FindBlockIndex(row);
                if (index != -1)
                {
                    grid.agpo().RemoveBlockAt(index);
                }
            }

            for (int row = source.aedv; row <= source.aedw; row++)
            {
                int index = other.grid.agpo().FindBlockIndex(row);
                if (index == -1)
                {
                    continue;
                }

                CellInfo4 sourceBlock = other.grid.agpo().GetBlock(index);
                CellInfo4 targetBlock = grid.agpo().FindOrInsertBlock(sourceBlock.akce + target.aedv - source.aedv, false, true);
                targetBlock.akco(sourceBlock);
            }
        }

        // When both grids share the same agqu() context, style indexes can be copied as plain
        // numbers. Otherwise each index must be translated through the source context's tch.
        bool sameContext = ReferenceEquals(grid.agqu(), other.grid.agqu());
        for (int r = 0; r < rowCount; r++)
        {
            for (int c = 0; c < columnCount; c++)
            {
                // The source index comes from other.GetStyleIndex, which may swap in a style with
                // a top border borrowed from the cell above. The target index is the raw FindSlot
                // value.
                int sourceIndex = other.GetStyleIndex(source.aedv + r, source.aedx + c);
                int targetIndex = grid.FindSlot(target.aedv + r, target.aedx + c);
                if (sourceIndex == targetIndex && sameContext)
                {
                    continue;
                }

                // Both -1 and 15 are treated alike. When source and target are each one of those
                // two values, the cell is left alone, and no target cell is created for it.
                if ((sourceIndex == -1 || sourceIndex == 15) && (targetIndex == -1 || targetIndex == 15))
                {
                    continue;
                }

                CellValue8 cell = grid.agqe(target.aedv + r, target.aedx + c, false);
                if (sameContext || sourceIndex == -1 || sourceIndex == 15)
                {
                    cell.SetStatus(sourceIndex);
                }
                else
                {
                    cell.Locate(other.grid.agqu().tch(sourceIndex));
                }
            }
        }

        CopyMergedAreas(other, false);
        if (other.grid.agpp().lqq().Count != 0)
        {
            grid.agpp().lqq().apgv(other.grid.agpp().lqq(), other.area, area, options, false);
        }
    }

    /// <summary>
    /// Returns the FindSlot index for a cell of this range, with one adjustment. A first-row cell
    /// without a top border, sitting under a cell whose bottom border is set, gets the index of a
    /// new style that copies that bottom border onto its top.
    /// </summary>
    private int GetStyleIndex(int row, int column)
    {
        SheetContext3 context = grid.agqu();
        int index = grid.FindSlot(row, column);
        CellStyle5 style = context.tec();
        CellStyle5 merged = null;
        // For -1 and 15, the context's default style from tec() is examined instead of looking the
        // index up in tea().
        if (index != -1 && index != 15)
        {
            style = context.tea().aayo(index);
        }

        // Only the range's first row is checked, and row 0 is excluded because there is no row
        // above it to read.
        if (row == area.aedv && row != 0 && style.apbq().aazn(BorderSide2.Top).bbbj() == 0)
        {
            CellValue8 above = grid.agpy(row - 1, column);
            if (above != null && above.HasRecord())
            {
                CellStyle5 aboveStyle = above.ube();
                if (aboveStyle.apbq().aazn(BorderSide2.Bottom).bbbj() != 0)
                {
                    merged = new CellStyle5(context);
                    // merged starts as a copy of the cell's style through apbm. It then takes the
                    // value from the bottom border's bbbj() through bbbk, plus bbbf through gzm,
                    // and aayr registers it to produce the returned index.
                    merged.apbm(style);
                    BorderSide border = merged.apbq().aazn(BorderSide2.Top);
                    border.bbbk(aboveStyle.apbq().aazn(BorderSide2.Bottom).bbbj());
                    border.bbbf.gzm(aboveStyle.apbq().aazn(BorderSide2.Bottom).bbbf);
                }
            }
        }

        if (merged != null)
        {
            index = context.tea().aayr(merged);
        }

        return index;
    }

    /// <summary>
    /// Replaces merged areas inside this range with copies of the merged areas inside other's
    /// range. Each copy keeps its offset from the top-left corner, or swaps row and column offsets
    /// and extents when transpose is true.
    /// </summary>
    private void CopyMergedAreas(CellRange3 other, bool transpose)
    {
        CellRange4 target = Bounds;
        CellRange4 source = other.Bounds;
        for (int i = 0; i < grid.agpy().Count; i++)
        {
            CellRange4 merged = grid.agpy().lwd(i);
            // Only merged areas wholly inside the target are removed. After RemoveAt, i is
            // decremented so the entry that moved into slot i is still checked.
            if (merged.aedv < target.aedv || merged.aedw > target.aedw || merged.aedx < target.aedx || merged.aedy > target.aedy)
            {
                continue;
            }

            grid.agpy().RemoveAt(i);
            i--;
        }

        // The count is taken before any copies are added. When other shares this grid, the new
        // copies therefore do not feed back into the loop.
        int count = other.grid.agpy().Count;
        for (int i = 0; i < count; i++)
        {
            CellRange4 merged = other.grid.agpy().lwd(i);
            if (merged.aedv < source.aedv || merged.aedw > source.aedw || merged.aedx < source.aedx || merged.aedy > source.aedy)
            {
                continue;
            }

            // For a source at (2,3) with a merged area (4,3)-(5,6) and a target at (10,0), the
            // copy is (12,0)-(13,3). Transposed, it covers rows 10..13 and columns 2..3.
            int rowOffset = merged.aedv - source.aedv;
            int columnOffset = merged.aedx - source.aedx;
            int rows = merged.aedw - merged.aedv + 1;
            int columns = merged.aedy - merged.aedx + 1;
            CellRange4 copy = default(CellRange4);
            if (!transpose)
            {
                copy.aedv = target.aedv + rowOffset;
                copy.aedw = copy.aedv + rows - 1;
                copy.aedx = target.aedx + columnOffset;
                copy.aedy = copy.aedx + columns - 1;
            }
            else
            {
                copy.aedv = target.aedv + columnOffset;
                copy.aedw = copy.aedv + columns - 1;
                copy.aedx = target.aedx + rowOffset;
                copy.aedy = copy.aedx + rows - 1;
            }

            grid.agpy().lwd(copy);
        }
    }

    /// <summary>
    /// Data flows from other into this range. When this range has several columns and other has
    /// exactly one, the one-column source is copied into each column of this range in turn.
    /// </summary>
    public void CopyTo(CellRange3 other, CopyOptions2 options)
    {
        if (Height == 1 || other.Height != 1)
        {
            CopyToCore(other, options);
            return;
        }

        int firstColumn = Top;
        int columnCount = Height;
        for (int i = 0; i < columnCount; i++)
        {
            // area is narrowed to a single column for each call, so Bounds inside CopyToCore
            // reflects that column. For columns 3..5, the three calls see 3..3, then 4..4, then
            // 5..5.
            area.aedy = area.aedx = i + firstColumn;
            CopyToCore(other, options);
        }

        // The original columns are restored only after the loop. If CopyToCore throws, area keeps
        // whichever single column was active.
        area.aedx = firstColumn;
        area.aedy = firstColumn + columnCount - 1;
    }

    /// <summary>
    /// Copies from other into this range according to options.hzz(). The cell copy is plain or
    /// transposed depending on options.iab(), and the switches that follow carry merged areas, lqq,
    /// lnl, lpz and lpu entries for the kinds listed in each switch.
    /// </summary>
    private void CopyToCore(CellRange3 other, CopyOptions2 options)
    {
        CellGrid source = other.grid;
        // The ColumnWidths kind copies only the agqt value for each column and returns. A target
        // column is written only when its value differs from the source by more than
        // double.Epsilon.
        if (options.hzz() == BorderKind.ColumnWidths)
        {
            for (int column = other.Bounds.aedx; column <= other.Bounds.aedy; column++)
            {
                int offset = column - other.Bounds.aedx;
                double sourceWidth = source.agqt(column);
                double targetWidth = grid.agqt(Bounds.aedx + offset);
                if (Math.Abs(sourceWidth - targetWidth) > double.Epsilon)
                {
                    grid.agpq(Bounds.aedx + offset, sourceWidth);
                }
            }

            return;
        }

        CopyOptions copyOptions = new CopyOptions(false);
        if (!options.iab())
        {
            switch (options.hzz())
            {
                case BorderKind.All:
                case BorderKind.AllExceptBorders:
                case BorderKind.Formats:
                case BorderKind.Formulas:
                case BorderKind.FormulasAndNumberFormats:
                case BorderKind.Values:
                case BorderKind.ValuesAndNumberFormats:
                {
                    int rowCount = other.Bounds.aedw - other.Bounds.aedv + 1;
                    int columnCount = other.Bounds.aedy - other.Bounds.aedx + 1;
                    object overlap = null;
                    // Overlap buffering applies only on the same grid, when
                    // SheetRangeHelper.FindOverlap returns a rectangle. Source cells inside that
                    // rectangle are cloned before any write, so overwriting the target cannot
                    // change what is still to be read.
                    if (ReferenceEquals(grid, source))
                    {
                        overlap = SheetRangeHelper.FindOverlap(other.Bounds, Bounds);
                    }

                    if (overlap != null)
                    {
                        CellRange4 shared = (CellRange4)overlap;
                        CellValue8[][] buffer = new CellValue8[rowCount][];
                        for (int r = 0; r < rowCount; r++)
                        {
                            CellInfo4 sourceRow = source.agpz(r + other.Bounds.aedv);
                            if (sourceRow == null)
                            {
                                continue;
                            }

                            buffer[r] = new CellValue8[columnCount];
                            for (int c = 0; c < columnCount; c++)
                            {
                                CellValue8 cell = sourceRow.akct(c + other.Bounds.aedx);
                                if (cell == null)
                                {
                                    continue;
                                }

                                // Cells outside the shared rectangle are buffered by reference;
                                // only those inside it get a new CellValue8 filled through uaf.
                                if (cell.uac() < shared.aedv || cell.uac() > shared.aedw || cell.Column() < shared.aedx || cell.Column() > shared.aedy)
                                {
                                    buffer[r][c] = cell;
                                }
                                else
                                {
                                    CellValue8 copy = new CellValue8(cell.uac(), (short)cell.Column(), source);
                                    copy.uaf(cell);
                                    buffer[r][c] = copy;
                                }
                            }
                        }

                        for (int r = 0; r < rowCount; r++)
                        {
                            if (buffer[r] != null)
                            {
                                for (int c = 0; c < columnCount; c++)
                                {
                                    if (buffer[r][c] != null)
                                    {
                                        CellValue8 targetCell = grid.agqe(r + Bounds.aedv, c + Bounds.aedx, false);
                                        targetCell.uab(buffer[r][c], options.hzz());
                                    }
                                    else if (!options.iaa())
                                    {
                                        CellValue8 targetCell = grid.agpy(r + Bounds.aedv, c + Bounds.aedx);
                                        if (targetCell != null)
                                        {
                                            targetCell.uab(default(CellValue8), options.hzz());
                                        }
                                    }
                                }
                            }
                            else if (!options.iaa())
                            {
                                CellInfo4 targetRow = grid.agpz(r + Bounds.aedv);
                                if (targetRow == null)
                                {
                                    continue;
                                }

                                for (int c = 0; c < columnCount; c++)
                                {
                                    CellValue8 targetCell = targetRow.akct(c + Bounds.aedx);
                                    if (targetCell != null)
                                    {
                                        targetCell.uab(default(CellValue8), options.hzz());
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int r = 0; r < rowCount; r++)
                        {
                            CellInfo4 sourceRow = source.agpz(r + other.Bounds.aedv);
                            if (sourceRow != null)
                            {
                                for (int c = 0; c < columnCount; c++)
                                {
                                    CellValue8 cell = sourceRow.akct(c + other.Bounds.aedx);
                                    if (cell != null)
                                    {
                                        CellValue8 targetCell = grid.agqe(r + Bounds.aedv, c + Bounds.aedx, false);
                                        targetCell.uab(cell, options.hzz());
                                    }
                                    else if (!options.iaa())
                                    {
                                        CellValue8 targetCell = grid.agpy(r + Bounds.aedv, c + Bounds.aedx);
                                        if (targetCell != null)
                                        {
                                            targetCell.uab(cell, options.hzz());
                                        }
                                    }
                                }
                            }
                            else if (!options.iaa())
                            {
                                CellInfo4 targetRow = grid.agpz(r + Bounds.aedv);
                                if (targetRow == null)
                                {
                                    continue;
                                }

                                for (int c = 0; c < columnCount; c++)
                                {
                                    CellValue8 targetCell = targetRow.akct(c + Bounds.aedx);
                                    if (targetCell != null)
                                    {
                                        targetCell.uab(default(CellValue8), options.hzz());
                                    }
                                }
                            }
                        }
                    }

                    break;
                }
            }
        }
        else
        {
            // Transposed copy: a source cell at row offset r and column offset c lands at
            // (Bounds.aedv + c, Bounds.aedx + r). An offset of (1, 3) lands three rows down and
            // one column right. This path does no overlap buffering.
            switch (options.hzz())
            {
                case BorderKind.All:
                case BorderKind.AllExceptBorders:
                case BorderKind.Formulas:
                case BorderKind.FormulasAndNumberFormats:
                case BorderKind.Values:
                case BorderKind.ValuesAndNumberFormats:
                {
                    int rowCount = other.Bounds.aedw - other.Bounds.aedv + 1;
                    int columnCount = other.Bounds.aedy - other.Bounds.aedx + 1;
                    for (int r = 0; r < rowCount; r++)
                    {
                        CellInfo4 sourceRow = source.agpz(r + other.Bounds.aedv);
                        if (sourceRow != null)
                        {
                            for (int c = 0; c < columnCount; c++)
                            {
                                CellValue8 cell = sourceRow.akct(c + other.Bounds.aedx);
                                if (cell != null)
                                {
                                    CellValue8 targetCell = grid.agqe(c + Bounds.aedv, r + Bounds.aedx, false);
                                    targetCell.uab(cell, options.hzz());
                                }
                                else if (!options.iaa())
                                {
                                    CellValue8 targetCell = grid.agpy(c + Bounds.aedv, r + Bounds.aedx);
                                    if (targetCell != null)
                                    {
                                        targetCell.uab(cell, options.hzz());
                                    }
                                }
                            }
                        }
                        else if (!options.iaa())
                        {
                            for (int c = 0; c < columnCount; c++)
                            {
                                CellValue8 targetCell = grid.agpy(c + Bounds.aedv, r + Bounds.aedx);
                                if (targetCell != null)
                                {
                                    targetCell.uab(default(CellValue8), options.hzz());
                                }
                            }
                        }
                    }

                    break;
                }
            }
        }

        // The follow-up switches are independent, so All and AllExceptBorders run every step.
        // Formats, Comments and Validation each run only their own step.
        switch (options.hzz())
        {
            case BorderKind.All:
            case BorderKind.AllExceptBorders:
            case BorderKind.Formats:
                CopyMergedAreas(other, options.iab());
                grid.agpp().lqq().apgv(source.agpp().lqq(), other.Bounds, Bounds, copyOptions, options.iab());
                break;
        }

        switch (options.hzz())
        {
            case BorderKind.All:
            case BorderKind.AllExceptBorders:
            case BorderKind.Comments:
                grid.agpp().lnl().odv(other, this, options.iab());
                break;
        }

        switch (options.hzz())
        {
            case BorderKind.All:
            case BorderKind.AllExceptBorders:
            case BorderKind.Validation:
                grid.agpp().lpz().bbcy(source.agpp().lpz(), other.Bounds, Bounds, copyOptions, options.iab());
                break;
        }

        switch (options.hzz())
        {
            case BorderKind.All:
            case BorderKind.AllExceptBorders:
                // lpu entries are copied only for the plain, non-transposed case and only when the
                // source sheet has any.
                if (source.agpp().lpu().Count != 0 && !options.iab())
                {
                    grid.agpp().lpu().vyd(source.agpp().lpu(), other.area, area, copyOptions);
                }

                break;
        }
    }

    /// <summary>
    /// Copies values from other into this range, clipped to the smaller size. Name, comments,
    /// merged areas and the loz, lpu, lpz and lqq collections follow.
    /// </summary>
    public void CopyValuesFrom(CellRange3 other)
    {
        Sheet.lnk().afnt();
        // On the same grid, a source with the same top-left that fits inside this range makes the
        // call return right after afnt().
        if (ReferenceEquals(grid, other.grid) && other.Left == Left && other.Top == Top && other.Width <= Width && other.Height <= Height)
        {
            return;
        }

        CopyOptions options = new CopyOptions(false, MapMode.All);
        CellRange4 source = other.area;
        CellRange4 target = area;
        int rowCount = source.aedw - source.aedv + 1;
        int columnCount = source.aedy - source.aedx + 1;
        int targetRows = target.aedw - target.aedv + 1;
        int targetColumns = target.aedy - target.aedx + 1;
        if (rowCount > targetRows)
        {
            rowCount = targetRows;
        }

        if (columnCount > targetColumns)
        {
            columnCount = targetColumns;
        }

        // Every visible formula cell in the full source range calls Refresh before copying.
        for (int row = source.aedv; row <= source.aedw; row++)
        {
            CellInfo4 sourceRow = other.grid.agpz(row);
            if (sourceRow == null)
            {
                continue;
            }

            for (int column = source.aedx; column <= source.aedy; column++)
            {
                CellValue8 cell = sourceRow.akct(column);
                if (cell != null && cell.HasFormula() && cell.IsVisible())
                {
                    cell.Refresh();
                }
            }
        }

        if (rowCount == 65536)
        {
            for (int column = target.aedx; column < target.aedx + columnCount; column++)
            {
                int index = grid.Cells().arda(column);
                if (index != -1)
                {
                    grid.Cells().RemoveAt(index);
                }
            }

            for (int column = source.aedx; column <= source.aedy; column++)
            {
                int index = other.grid.Cells().arda(column);
                if (index == -1)
                {
                    continue;
                }

                BlockInfo sourceInfo = other.grid.Cells().arcw(index);
                BlockInfo targetInfo = grid.Cells().arcy(sourceInfo.xuz() + target.aedx - source.aedx);
                targetInfo.xvc(sourceInfo);
            }
        }

        if (columnCount == 256)
        {
            for (int row = target.aedv; row < target.aedv + rowCount; row++)
            {
                int index = grid.agpo().FindBlockIndex(row);
                if (index != -1)
                {
                    grid.agpo().RemoveBlockAt(index);
                }
            }

            for (int row = source.aedv; row <= source.aedw; row++)
            {
                int index = other.grid.agpo().FindBlockIndex(row);
                if (index == -1)
                {
                    continue;
                }

                CellInfo4 sourceBlock = other.grid.agpo().GetBlock(index);
                CellInfo4 targetBlock = grid.agpo().FindOrInsertBlock(sourceBlock.akce + target.aedv - source.aedv, false, true);
                targetBlock.akco(sourceBlock);
            }
        }

        // Same backward-order rule as MergeFrom for a target that overlaps the source further down
        // and right. Present source cells go through ubk, and blanks call uah on the target.
        if (ReferenceEquals(other.grid, grid) && target.aedv > source.aedv && target.aedv <= source.aedv + rowCount &&
            target.aedx >= source.aedx && target.aedx <= source.aedx + columnCount)
        {
            for (int r = rowCount - 1; r >= 0; r--)
            {
                for (int c = columnCount - 1; c >= 0; c--)
                {
                    CellValue8 sourceCell = other.grid.agpy(source.aedv + r, source.aedx + c);
                    if (sourceCell != null)
                    {
                        CellValue8 targetCell = grid.agqe(target.aedv + r, target.aedx + c, false);
                        targetCell.ubk(sourceCell);
                    }
                    else
                    {
                        CellValue8 targetCell = grid.agpy(target.aedv + r, target.aedx + c);
                        if (targetCell != null)
                        {
                            targetCell.uah();
                        }
                    }
                }
            }
        }
        else
        {
            for (int r = 0; r < rowCount; r++)
            {
                CellInfo4 sourceRow = other.grid.agpz(source.aedv + r);
                if (sourceRow != null)
                {
                    // In the forward path, the target row block is found or inserted once per
                    // source row that exists. Cells are then fetched through akcn, while blank
                    // positions use akct, which does not create cells.
                    CellInfo4 targetRow = grid.agpo().FindOrInsertBlock(target.aedv + r, false, true);
                    for (int c = 0; c < columnCount; c++)
                    {
                        CellValue8 sourceCell = sourceRow.akct(source.aedx + c);
                        if (sourceCell != null)
                        {
                            CellValue8 targetCell = targetRow.akcn(target.aedx + c);
                            targetCell.ubk(sourceCell);
                        }
                        else
                        {
                            CellValue8 targetCell = targetRow.akct(target.aedx + c);
                            if (targetCell != null)
                            {
                                targetCell.uah();
                            }
                        }
                    }
                }
                else
                {
                    CellInfo4 targetRow = grid.agpz(target.aedv + r);
                    if (targetRow == null)
                    {
                        continue;
                    }

                    for (int c = 0; c < columnCount; c++)
                    {
                        CellValue8 targetCell = targetRow.akct(target.aedx + c);
                        if (targetCell != null)
                        {
                            targetCell.uah();
                        }
                    }
                }
            }

            ApplyToCells(target);
        }

        grid.agpp().lnl().odv(other, this, false);
        // The name is copied directly, without re-registering it for this range's bounds.
        rangeName = other.rangeName;
        CopyMergedAreas(other, false);
        if (other.grid.agpp().loz().Count != 0)
        {
            grid.agpp().loz().attt(other.grid.agpp().loz(), other.Bounds, Bounds);
        }

        if (other.grid.agpp().lpu().Count != 0)
        {
            grid.agpp().lpu().vyd(other.grid.agpp().lpu(), other.area, area, options);
        }

        if (other.grid.agpp().lpz().Count != 0)
        {
            grid.agpp().lpz().bbcy(other.grid.agpp().lpz(), other.area, area, options, false);
        }

        if (other.grid.agpp().lqq().Count != 0)
        {
            grid.agpp().lqq().apgv(other.grid.agpp().lqq(), other.area, area, options, false);
        }
    }

    /// <summary>
    /// Same offset check as the indexer, but reads through grid.agpy, whose results the other
    /// methods in this class check for null.
    /// </summary>
    public CellValue8 GetCellAt(int row, int column)
    {
        int messageKey = 16;
        if (row < 0 || row >= Width || column < 0 || column >= Height)
        {
            throw new RecordException(ErrorCode.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey));
        }

        return grid.agpy(Left + row, Top + column);
    }

    /// <summary>
    /// Formats a pattern from RecordTableEnumerator.b. A named range passes the name and a
    /// sheet-qualified ReferenceText; an unnamed one passes only the sheet-qualified ReferenceText.
    /// </summary>
    public override string ToString()
    {
        int messageKey = 12;
        if (rangeName != null)
        {
            return string.Format
            (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey),
            rangeName, string.Concat(grid.agpp().lns(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey),
            ReferenceText));
        }

        return string.Format
        (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey),
        string.Concat(grid.agpp().lns(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey),
        ReferenceText));
    }
}
