/*
 * Holds two counts (width, height), two further values (top, bottom) and a mode byte for one
 * Workbook2, and turns them into a list of ChartPoint entries on that workbook. LoadFromText and
 * ApplyBounds fill the fields from parsed text or explicit counts, pass leftover counts to the
 * workbook's lox and lnq, and end in RebuildRuns, which rebuilds the point list and sets mode to
 * match. ApplyHorizontalDelta and ApplyVerticalDelta grow or shrink one axis, then pass each
 * stored range through CellRangeUtil and shift point positions past the changed index. Kind reads
 * and writes mode as a BorderSettings value, filtered by which of top and bottom are nonzero.
 */
using System;

internal class LayoutState
{
    // Fields
    private Workbook2 workbook;
    private int width;
    /// <summary>
    /// Stored as a short, so every int assignment here (Height, CurrentHeight, SetBounds,
    /// SetBoundsRaw, ApplyBounds, LoadFromText) casts, and values outside short's range wrap.
    /// </summary>
    private short height;
    private int top;
    private int bottom;
    /// <summary>
    /// Starts at 3, the value that Kind's getter falls back to (TopLeft, Left or Top) and that its
    /// setter writes when top and bottom are both zero.
    /// </summary>
    private byte mode = 3;

    // Methods
    internal LayoutState(Workbook2 workbook)
    {
        this.workbook = workbook;
    }

    /// <summary>
    /// Width and PrimaryWidth read and write the same field, as do Height and CurrentHeight.
    /// </summary>
    public int Width
    {
        get
        {
            return this.width;
        }
        set
        {
            this.width = value;
        }
    }

    public int Height
    {
        get
        {
            return this.height;
        }
        set
        {
            this.height = (short)value;
        }
    }

    /// <summary>
    /// Which modes matter depends on which of bottom and top are nonzero: with both set, mode 2
    /// gives BottomLeft; with only bottom set, mode 1 gives Right and any other mode gives Left;
    /// with only top set, mode 2 gives Bottom.
    /// </summary>
    public BorderSettings Kind
    {
        get
        {
            if (this.bottom != 0)
            {
                if (this.top != 0)
                {
                    switch (this.mode)
                    {
                        case 0:
                            return BorderSettings.BottomRight;
                        case 1:
                            return BorderSettings.TopRight;
                        case 2:
                            return BorderSettings.BottomLeft;
                        default:
                            return BorderSettings.TopLeft;
                    }
                }
                if (this.mode == 1)
                {
                    return BorderSettings.Right;
                }
                return BorderSettings.Left;
            }
            if (this.top != 0)
            {
                if (this.mode == 2)
                {
                    return BorderSettings.Bottom;
                }
                return BorderSettings.Top;
            }
            return BorderSettings.None;
        }
        // A value that doesn't fit the current top/bottom combination leaves mode unchanged, for
        // example Left while only top is nonzero; with both zero, every value resets mode to 3.
        set
        {
            if (this.bottom != 0)
            {
                if (this.top != 0)
                {
                    if (value == BorderSettings.BottomLeft)
                    {
                        this.mode = 2;
                    }
                    else if (value == BorderSettings.BottomRight)
                    {
                        this.mode = 0;
                    }
                    else if (value == BorderSettings.TopLeft)
                    {
                        this.mode = 3;
                    }
                    else if (value == BorderSettings.TopRight)
                    {
                        this.mode = 1;
                    }
                }
                else if (value == BorderSettings.Left)
                {
                    this.mode = 3;
                }
                else if (value == BorderSettings.Right)
                {
                    this.mode = 1;
                }
            }
            else if (this.top != 0)
            {
                if (value == BorderSettings.Bottom)
                {
                    this.mode = 2;
                }
                else if (value == BorderSettings.Top)
                {
                    this.mode = 3;
                }
            }
            else
            {
                this.mode = 3;
            }
        }
    }

    /// <summary>
    /// Raw access to mode, without the filtering that Kind's setter applies.
    /// </summary>
    internal byte Mode
    {
        get
        {
            return this.mode;
        }
        set
        {
            this.mode = value;
        }
    }

    /// <summary>
    /// Acts only when index is below height and lies in the span that starts at workbook.lpp() and
    /// is bottom long; shrinking is refused once bottom is 1 or less. The delta actually applied
    /// then moves height and every ChartPoint in workbook.lpe().
    /// </summary>
    internal void ApplyHorizontalDelta(int index, int delta)
    {
        if (this.height <= index)
        {
            return;
        }
        if ((this.bottom <= 1) && (delta < 0))
        {
            return;
        }
        int first = this.workbook.lpp();
        if ((index < first) || (index >= (first + this.bottom)))
        {
            return;
        }
        int newBottom = this.bottom + delta;
        if (newBottom > 0)
        {
            this.bottom = newBottom;
        }
        else
        {
            // Clamps bottom to 1 and cuts delta down to the change actually made: bottom 5 with
            // delta -7 gives delta -4 and bottom 1, so height also falls by 4.
            delta = -this.bottom + 1;
            this.bottom = 1;
        }
        ItemList2 list = this.workbook.lpe();
        bool flag = false;
        this.height += (short)delta;
        for (int i = 0; i < list.Count; i++)
        {
            ChartPoint item = (ChartPoint)list[i];
            for (int j = 0; j < item.odr().Count; j++)
            {
                flag = false;
                CellRange4 range = (CellRange4)item.odr()[j];
                // When rxs sets flag, the entry at j is left as it was and the returned range is
                // dropped.
                range = CellRangeUtil.rxs(range, index, delta, ref flag);
                if (!flag)
                {
                    item.odr()[j] = range;
                }
            }
            // Positions at or past index move by delta, and a result under zero is pinned to 0.
            if (item.odt() >= index)
            {
                item.odr(item.odt() + delta);
                if (item.odt() < 0)
                {
                    item.odr(0);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors ApplyHorizontalDelta for width, top and workbook.lpo(), using rxt and the ods/odp
    /// pair.
    /// </summary>
    internal void ApplyVerticalDelta(int index, int delta)
    {
        if (this.width <= index)
        {
            return;
        }
        if ((this.top <= 1) && (delta < 0))
        {
            return;
        }
        int first = this.workbook.lpo();
        if ((index < first) || (index >= (first + this.top)))
        {
            return;
        }
        int newTop = this.top + delta;
        if (newTop > 0)
        {
            this.top = newTop;
        }
        else
        {
            delta = -this.top + 1;
            this.top = 1;
        }
        this.width += delta;
        ItemList2 list = this.workbook.lpe();
        bool flag = false;
        for (int i = 0; i < list.Count; i++)
        {
            ChartPoint item = (ChartPoint)list[i];
            for (int j = 0; j < item.odr().Count; j++)
            {
                flag = false;
                CellRange4 range = (CellRange4)item.odr()[j];
                range = CellRangeUtil.rxt(range, index, delta, ref flag);
                if (!flag)
                {
                    item.odr()[j] = range;
                }
            }
            // A shifted position that falls below index is pinned to index here, not to 0 as in
            // the horizontal case.
            if (item.ods() >= index)
            {
                item.odp(item.ods() + delta);
                if (item.ods() < index)
                {
                    item.odp(index);
                }
            }
        }
    }

    /// <summary>
    /// Copies only the five layout fields; workbook stays the one given to this instance's
    /// constructor.
    /// </summary>
    internal void CopyFrom(LayoutState other)
    {
        this.width = other.width;
        this.height = other.height;
        this.top = other.top;
        this.bottom = other.bottom;
        this.mode = other.mode;
    }

    internal int PrimaryWidth
    {
        get
        {
            return this.width;
        }
        set
        {
            this.width = value;
        }
    }

    internal int CurrentHeight
    {
        get
        {
            return this.height;
        }
        set
        {
            this.height = (short)value;
        }
    }

    internal int Top
    {
        get
        {
            return this.top;
        }
        set
        {
            this.top = value;
        }
    }

    internal int Bottom
    {
        get
        {
            return this.bottom;
        }
        set
        {
            this.bottom = value;
        }
    }

    /// <summary>
    /// avfc splits text into a column count and a row count. A zero count means that axis is
    /// absent, and both zero fall back to 15 columns and 8 rows with fixed top and bottom. top is
    /// built from column values and bottom from row values, each replaced by a fixed total once the
    /// count reaches 15 columns or 8 rows.
    /// </summary>
    internal void LoadFromText(string text)
    {
        Worksheet2 sheet;
        int columns;
        int rows;

        AddressParser.avfc(text, out columns, out rows);
        if (columns == 0)
        {
            if (rows == 0)
            {
                this.bottom = 8070;
                this.top = 4275;
                this.width = 15;
                this.height = 8;
            }
            else
            {
                this.top = 0;
                // At 8 or more rows the offset is 8070, as in the mixed case below.
                if (rows < 8)
                {
                    sheet = this.workbook.lmx();
                    this.bottom = 0;
                    for (int i = 0; i < rows; i++)
                    {
                        this.bottom += sheet.agpd(i);
                    }
                    // Sums the raw row values, then scales by 72*20/tdw() with rounding: a sum of
                    // 40 with tdw() 96 gives 40*1440/96 = 600.
                    this.bottom = (int)((this.bottom * 72f * 20f / this.workbook.lmu().tdw()) + 0.5);
                }
                else
                {
                    this.bottom = 8070;
                }
                this.height = (short)rows;
                this.width = 0;
            }
        }
        else if (rows == 0)
        {
            this.bottom = 0;
            if (columns >= 15)
            {
                this.top = 4275;
            }
            else
            {
                sheet = this.workbook.lmx();
                this.top = 0;
                for (int j = 0; j < columns; j++)
                {
                    // Each column value is multiplied by 20 and rounded on its own: 8.43 becomes
                    // 169, so two such columns give 338.
                    this.top += (int)((sheet.agpw(j) * 20.0) + 0.5);
                }
            }
            this.width = columns;
            this.height = 0;
        }
        else
        {
            if (columns >= 15)
            {
                this.top = 4275;
            }
            else
            {
                sheet = this.workbook.lmx();
                this.top = 0;
                for (int j = 0; j < columns; j++)
                {
                    this.top += (int)((sheet.agpw(j) * 20.0) + 0.5);
                }
            }
            if (rows >= 8)
            {
                this.bottom = 8070;
            }
            else
            {
                sheet = this.workbook.lmx();
                this.bottom = 0;
                for (int i = 0; i < rows; i++)
                {
                    this.bottom += sheet.agpd(i);
                }
                this.bottom = (int)((this.bottom * 72f * 20f / this.workbook.lmu().tdw()) + 0.5);
            }
            this.width = columns;
            this.height = (short)rows;
        }
        // Counts beyond 15 columns and 8 rows go to the workbook: 20 columns and 3 rows pass 5 to
        // lox and 0 to lnq.
        this.workbook.lox(columns - 15 > 0 ? columns - 15 : 0);
        this.workbook.lnq(rows - 8 > 0 ? rows - 8 : 0);
        this.RebuildRuns();
    }

    /// <summary>
    /// Builds a fresh ItemList2, hands it to workbook.lmq, and always adds ChartPoint(3) at (lpo,
    /// lpp) first. With width 0 a single ChartPoint(1) follows; otherwise with height 0 a single
    /// ChartPoint(2) follows; otherwise points 2, 1 and 0 fill the remaining corners. mode ends
    /// equal to the code of the last point added.
    /// </summary>
    internal void RebuildRuns()
    {
        // width is tested first, so when width and height are both zero this branch is taken.
        if (this.width == 0)
        {
            ItemList2 item = new ItemList2(this.workbook);
            this.workbook.lmq(item);
            ChartPoint element = new ChartPoint(3);
            element.odp(this.workbook.lpo(), this.workbook.lpp());
            item.Add(element);
            element = new ChartPoint(1);
            this.mode = 1;
            element.odp(this.width, this.height);
            item.Add(element);
        }
        else if (this.height == 0)
        {
            ItemList2 item = new ItemList2(this.workbook);
            this.workbook.lmq(item);
            ChartPoint element = new ChartPoint(3);
            element.odp(this.workbook.lpo(), this.workbook.lpp());
            item.Add(element);
            element = new ChartPoint(2);
            this.mode = 2;
            element.odp(this.width, this.height);
            item.Add(element);
        }
        else
        {
            ItemList2 item = new ItemList2(this.workbook);
            this.workbook.lmq(item);
            ChartPoint element = new ChartPoint(3);
            element.odp(this.workbook.lpo(), this.workbook.lpp());
            item.Add(element);
            element = new ChartPoint(2);
            element.odp(this.width, this.workbook.lpp());
            item.Add(element);
            element = new ChartPoint(1);
            element.odp(this.workbook.lpo(), this.height);
            item.Add(element);
            element = new ChartPoint(0);
            this.mode = 0;
            element.odp(this.width, this.height);
            item.Add(element);
        }
    }

    /// <summary>
    /// SetBounds and SetBoundsRaw assign the same four fields and differ only in parameter order,
    /// so callers must match the order of the method they call.
    /// </summary>
    internal void SetBounds(int top, int bottom, int width, int height)
    {
        this.top = top;
        this.bottom = bottom;
        this.width = width;
        this.height = (short)height;
    }

    internal void SetBoundsRaw(int width, int height, int top, int bottom)
    {
        this.top = top;
        this.bottom = bottom;
        this.width = width;
        this.height = (short)height;
    }

    /// <summary>
    /// A count whose start is zero is dropped, and if neither axis is left an ArgumentException is
    /// thrown. Unlike LoadFromText, top and bottom here receive the start positions leftColumn and
    /// topRow, clamped to the counts.
    /// </summary>
    internal void ApplyBounds(int columnCount, int rowCount, int leftColumn, int topRow)
    {
        if (leftColumn == 0)
        {
            columnCount = 0;
        }
        if (topRow == 0)
        {
            rowCount = 0;
        }
        if ((columnCount == 0) && (rowCount == 0))
        {
            throw new ArgumentException();
        }
        this.width = columnCount;
        this.height = (short)rowCount;
        this.top = leftColumn;
        this.bottom = topRow;
        int columnOffset = 0;
        int rowOffset = 0;
        if (columnCount != 0)
        {
            if (rowCount != 0)
            {
                this.mode = 0;
                // A start past the count is clamped to the count with no offset: rowCount 4 and
                // topRow 6 give bottom 4 and rowOffset 0.
                if (topRow <= rowCount)
                {
                    rowOffset = rowCount - topRow;
                }
                else
                {
                    this.bottom = rowCount;
                    rowOffset = 0;
                }
            }
            else
            {
                rowOffset = 0;
                this.mode = 2;
                this.bottom = 0;
            }
            if (leftColumn <= columnCount)
            {
                // For example, columnCount 10 and leftColumn 3 give columnOffset 7, so the loop
                // below checks columns 7 to 9.
                columnOffset = columnCount - leftColumn;
            }
            else
            {
                this.top = columnCount;
                columnOffset = 0;
            }
        }
        else
        {
            this.mode = 1;
            this.top = 0;
            columnOffset = 0;
            if (topRow <= rowCount)
            {
                rowOffset = rowCount - topRow;
            }
            else
            {
                this.bottom = rowCount;
                rowOffset = 0;
            }
        }
        Worksheet2 sheet = this.workbook.lmx();
        if (columnOffset != 0)
        {
            // Lowers the offset once for each column that akcl flags within the range.
            for (int i = columnOffset; i < columnCount; i++)
            {
                // i starts from the offset as it was before the loop, so decrementing columnOffset
                // inside the loop moves neither the start nor the bound.
                int index = sheet.agoy().wbx(i);
                if (index != -1)
                {
                    CellRange7 column = sheet.agoy().wbt(index);
                    if (column.akcl())
                    {
                        columnOffset--;
                    }
                }
            }
        }
        if (rowOffset != 0)
        {
            // Applies the same adjustment to rows: each row in range whose entry from arck reports
            // xus() lowers rowOffset by one, and rows for which arck returns -1 are skipped.
            for (int j = rowOffset; j < rowCount; j++)
            {
                int index = sheet.agqj().arck(j);
                if (index != -1)
                {
                    ColumnInfo3 row = sheet.agqj().arcg(index);
                    if (row.xus())
                    {
                        rowOffset--;
                    }
                }
            }
        }
        // The adjusted offsets go to lox and lnq before RebuildRuns, which sets mode again to the
        // same value chosen above.
        this.workbook.lox(columnOffset);
        this.workbook.lnq(rowOffset);
        this.RebuildRuns();
    }
}
