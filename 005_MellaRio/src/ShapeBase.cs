internal partial class WorksheetShapeBase
{
    public int GetLeftMargin()
    {
        if (IsDetached())
        {
            return 0;
        }
        if (ParentIsActive())
        {
            DocumentView parent = (DocumentView)Parent;
            // Scales the summed row start and end offsets, read as parts of 4000, by the parent's
            // height and rounds half up. For example, offsets of 1000 and 1000 with a parent
            // height of 400 give 2000 * 400 / 4000 = 200, and adding 0.5 then truncating keeps
            // 200.
            int extent = (int)((GetHost().GetAnchorRange().GetRowStartOffset() + GetHost().GetAnchorRange().GetRowEndOffset()) * parent.GetHeight() / 4000f + 0.5);
            // The extent is resolved from the parent's horizontal and vertical start, not from
            // this shape's own row start, so the pair describes a position measured from the
            // parent.
            int[] parentMargins = ResolveRowPosition(parent.GetHorizontalStart(), parent.GetVerticalStart(), extent);
            return parentMargins[0];
        }
        // An advancing shape reports a left margin of 0. GetWidth and GetColumnOffset measure such
        // a shape against the root shape instead.
        if (CanAdvance())
        {
            return 0;
        }
        // With Start alignment the stored row end is returned directly, with nothing resolved.
        if (GetAlignment() == DirectionKind.Start)
        {
            return GetHost().GetAnchorRange().GetRowEnd();
        }
        int distance = GetHost().GetAnchorRange().GetRowEndOffset();
        int start = 0;
        int startOffset = 0;
        // Outside Center2, the start and end offsets are summed and resolved from position (0, 0).
        // In Center2, only the end offset is resolved, starting from the stored row start and row
        // start offset.
        if (GetAlignment() != DirectionKind.Center2)
        {
            distance += GetHost().GetAnchorRange().GetRowStartOffset();
        }
        else
        {
            start = GetHost().GetAnchorRange().GetRowStart();
            startOffset = GetHost().GetAnchorRange().GetRowStartOffset();
        }
        int[] margins = ResolveRowPosition(start, startOffset, distance);
        // Element 0 of the resolved pair is the left margin. GetRightMargin runs the same chain of
        // checks and returns element 1.
        return margins[0];
    }

    /// <summary>
    /// Moves the shape by rewriting only the row start and the row start offset. The current right
    /// margin and the end offset are kept.
    /// </summary>
    public void SetLeftMargin(int value)
    {
        // Validation runs before the state checks, so a bad value is handled the same way whether
        // or not the shape can be moved.
        NameValidator.ValidateRowOffset(value);
        // Detached, active-parent and advancing shapes ignore the new value. These are the cases
        // where GetLeftMargin does not read a margin from the anchor range.
        if (IsDetached())
        {
            return;
        }
        if (ParentIsActive())
        {
            return;
        }
        if (CanAdvance())
        {
            return;
        }
        // The right margin and the alignment are read before the switch to Center2, so both
        // reflect the shape as it is laid out now.
        int rightMargin = GetRightMargin();
        DirectionKind alignment = GetAlignment();
        // Switching to Center2 first puts the anchor range in the start-cell-plus-offset form that
        // the lines below write. The saved alignment is restored at the end, after the new start
        // is stored.
        ArrangeLayout(DirectionKind.Center2);
        int endOffset = GetHost().GetAnchorRange().GetRowEndOffset();
        // LocateRowPosition returns a cell and offset pair for the new left margin. Element 0
        // becomes the row start and element 1 becomes the row start offset.
        int[] position = LocateRowPosition(value, rightMargin, endOffset);
        GetHost().GetAnchorRange().SetRowStart(position[0]);
        GetHost().GetAnchorRange().SetRowStartOffset(position[1]);
        ArrangeLayout(alignment);
    }

    public int GetRightMargin()
    {
        if (IsDetached())
        {
            return 0;
        }
        if (ParentIsActive())
        {
            DocumentView parent = (DocumentView)Parent;
            int extent = (int)((GetHost().GetAnchorRange().GetRowStartOffset() + GetHost().GetAnchorRange().GetRowEndOffset()) * parent.GetHeight() / 4000f + 0.5);
            int[] parentMargins = ResolveRowPosition(parent.GetHorizontalStart(), parent.GetVerticalStart(), extent);
            return parentMargins[1];
        }
        if (CanAdvance())
        {
            return 0;
        }
        if (GetAlignment() == DirectionKind.Start)
        {
            return GetHost().GetAnchorRange().GetRowEndOffset();
        }
        int distance = GetHost().GetAnchorRange().GetRowEndOffset();
        int start = 0;
        int startOffset = 0;
        if (GetAlignment() != DirectionKind.Center2)
        {
            distance += GetHost().GetAnchorRange().GetRowStartOffset();
        }
        else
        {
            start = GetHost().GetAnchorRange().GetRowStart();
            startOffset = GetHost().GetAnchorRange().GetRowStartOffset();
        }
        int[] margins = ResolveRowPosition(start, startOffset, distance);
        return margins[1];
    }

    /// <summary>
    /// Values below 0 or above CellRange3.MaxRowUnits end the call with a plain return, so an
    /// out-of-range right margin leaves the shape unchanged and gives no signal.
    /// </summary>
    public void SetRightMargin(int value)
    {
        if (value < 0)
        {
            return;
        }
        if (value > CellRange3.MaxRowUnits)
        {
            return;
        }
        if (IsDetached())
        {
            return;
        }
        if (ParentIsActive())
        {
            return;
        }
        if (CanAdvance())
        {
            return;
        }
        // The left margin is read before the switch to Center2, so the new position is built from
        // the current left margin plus the new right margin.
        int leftMargin = GetLeftMargin();
        DirectionKind alignment = GetAlignment();
        ArrangeLayout(DirectionKind.Center2);
        int endOffset = GetHost().GetAnchorRange().GetRowEndOffset();
        int[] position = LocateRowPosition(leftMargin, value, endOffset);
        GetHost().GetAnchorRange().SetRowStart(position[0]);
        GetHost().GetAnchorRange().SetRowStartOffset(position[1]);
        ArrangeLayout(alignment);
    }

    /// <summary>
    /// Mirrors GetLeftMargin on the column side. Column offsets are scaled by the parent's width
    /// instead of its height, and the parent's horizontal and vertical end are the origin for
    /// resolving.
    /// </summary>
    public int GetTopMargin()
    {
        if (IsDetached())
        {
            return 0;
        }
        if (ParentIsActive())
        {
            DocumentView parent = (DocumentView)Parent;
            int extent = (int)((GetHost().GetAnchorRange().GetColumnStartOffset() + GetHost().GetAnchorRange().GetColumnEndOffset()) * parent.GetWidth() / 4000f + 0.5);
            int[] parentMargins = ResolveColumnPosition(parent.GetHorizontalEnd(), parent.GetVerticalEnd(), extent);
            return parentMargins[0];
        }
        if (CanAdvance())
        {
            return 0;
        }
        if (GetAlignment() == DirectionKind.Start)
        {
            // With Start alignment the stored column end is returned as is.
            return GetHost().GetAnchorRange().GetColumnEnd();
        }
        int start = 0;
        int startOffset = 0;
        int distance = GetHost().GetAnchorRange().GetColumnEndOffset();
        if (GetAlignment() != DirectionKind.Center2)
        {
            distance += GetHost().GetAnchorRange().GetColumnStartOffset();
        }
        else
        {
            start = GetHost().GetAnchorRange().GetColumnStart();
            startOffset = GetHost().GetAnchorRange().GetColumnStartOffset();
        }
        int[] margins = ResolveColumnPosition(start, startOffset, distance);
        return margins[0];
    }

    /// <summary>
    /// Follows the same order as SetLeftMargin on columns: save the bottom margin and alignment,
    /// switch to Center2, rewrite the column start and start offset, then restore the alignment.
    /// </summary>
    public void SetTopMargin(int value)
    {
        NameValidator.ValidateColumnOffset(value);
        if (IsDetached())
        {
            return;
        }
        if (ParentIsActive())
        {
            return;
        }
        if (CanAdvance())
        {
            return;
        }
        int bottomMargin = GetBottomMargin();
        DirectionKind alignment = GetAlignment();
        ArrangeLayout(DirectionKind.Center2);
        int endOffset = GetHost().GetAnchorRange().GetColumnEndOffset();
        int[] position = LocateColumnPosition(value, bottomMargin, endOffset);
        GetHost().GetAnchorRange().SetColumnStart(position[0]);
        GetHost().GetAnchorRange().SetColumnStartOffset(position[1]);
        ArrangeLayout(alignment);
    }

    public int GetBottomMargin()
    {
        if (IsDetached())
        {
            return 0;
        }
        if (ParentIsActive())
        {
            DocumentView parent = (DocumentView)Parent;
            int extent = (int)((GetHost().GetAnchorRange().GetColumnStartOffset() + GetHost().GetAnchorRange().GetColumnEndOffset()) * parent.GetWidth() / 4000f + 0.5);
            int[] parentMargins = ResolveColumnPosition(parent.GetHorizontalEnd(), parent.GetVerticalEnd(), extent);
            return parentMargins[1];
        }
        if (CanAdvance())
        {
            return 0;
        }
        if (GetAlignment() == DirectionKind.Start)
        {
            return GetHost().GetAnchorRange().GetColumnEndOffset();
        }
        int start = 0;
        int startOffset = 0;
        int distance = GetHost().GetAnchorRange().GetColumnEndOffset();
        if (GetAlignment() != DirectionKind.Center2)
        {
            distance += GetHost().GetAnchorRange().GetColumnStartOffset();
        }
        else
        {
            start = GetHost().GetAnchorRange().GetColumnStart();
            startOffset = GetHost().GetAnchorRange().GetColumnStartOffset();
        }
        int[] margins = ResolveColumnPosition(start, startOffset, distance);
        return margins[1];
    }

    public void SetBottomMargin(int value)
    {
        // Accepts values only from 0 to CellRange3.MaxColumnUnits. Anything outside that range
        // returns without a change.
        if (value < 0 || value > CellRange3.MaxColumnUnits)
        {
            return;
        }
        if (IsDetached())
        {
            return;
        }
        if (ParentIsActive())
        {
            return;
        }
        if (CanAdvance())
        {
            return;
        }
        int topMargin = GetTopMargin();
        DirectionKind alignment = GetAlignment();
        ArrangeLayout(DirectionKind.Center2);
        int endOffset = GetHost().GetAnchorRange().GetColumnEndOffset();
        int[] position = LocateColumnPosition(topMargin, value, endOffset);
        GetHost().GetAnchorRange().SetColumnStart(position[0]);
        GetHost().GetAnchorRange().SetColumnStartOffset(position[1]);
        ArrangeLayout(alignment);
    }

    public int GetVerticalSpan()
    {
        int topMargin = GetTopMargin();
        int bottomMargin = GetBottomMargin();
        // A zero bottom margin short-circuits to 0 without measuring.
        if (bottomMargin == 0)
        {
            return 0;
        }
        // Measures from offset 0 of the column numbered by the top margin to the bottom margin,
        // taken as an end offset within that same column.
        return MeasureColumnSpan(topMargin, 0, topMargin, bottomMargin);
    }

    public int GetHorizontalSpan()
    {
        int leftMargin = GetLeftMargin();
        int rightMargin = GetRightMargin();
        if (rightMargin == 0)
        {
            return 0;
        }
        // Same measurement on rows: from offset 0 of the left-margin row to the right margin as
        // the end offset.
        return MeasureRowSpan(leftMargin, 0, leftMargin, rightMargin);
    }

    /// <summary>
    /// The result depends on the mode. With an active parent, the column end offset is a fraction
    /// of 4000 of the parent's width. For an advancing shape, Center2 returns the raw end offset
    /// and Start scales the offset difference by the root shape's width. Otherwise, Center2 and the
    /// default alignment return the raw end offset, and any other alignment measures across the
    /// anchor cells.
    /// </summary>
    public int GetWidth()
    {
        if (ParentIsActive())
        {
            DocumentView parent = (DocumentView)Parent;
            // For example, an end offset of 1000 against a parent width of 800 gives 1000 / 4000 *
            // 800 = 200.
            return (int)(GetHost().GetAnchorRange().GetColumnEndOffset() / 4000f * parent.GetWidth() + 0.5);
        }
        if (CanAdvance())
        {
            switch (GetAlignment())
            {
                case DirectionKind.Center2:
                    return GetHost().GetAnchorRange().GetColumnEndOffset();
                case DirectionKind.Start:
                    WorkbookContext2 context = (WorkbookContext2)GetEnvironment().GetContext();
                    // For example, a root width of 800 with start offset 1000 and end offset 3000
                    // gives 800 * 2000 / 4000 = 400.
                    return (int)(context.GetRootShape().GetWidth() * (GetHost().GetAnchorRange().GetColumnEndOffset() - GetHost().GetAnchorRange().GetColumnStartOffset()) / 4000f + 0.5);
            }
            // An advancing shape with any other alignment reports a width of 0.
            return 0;
        }
        if (GetAlignment() == DirectionKind.Center2)
        {
            return GetHost().GetAnchorRange().GetColumnEndOffset();
        }
        if (GetAlignment() == default(DirectionKind))
        {
            return GetHost().GetAnchorRange().GetColumnEndOffset();
        }
        int startColumn = GetHost().GetAnchorRange().GetColumnStart();
        int endColumn = GetHost().GetAnchorRange().GetColumnEnd();
        int startOffset = GetHost().GetAnchorRange().GetColumnStartOffset();
        int endOffset = GetHost().GetAnchorRange().GetColumnEndOffset();
        // Spans from the start column and offset to the end column and offset, both read from the
        // same anchor range.
        int width = MeasureColumnSpan(startColumn, startOffset, endColumn, endOffset);
        return width;
    }

    /// <summary>
    /// Each branch writes the same stored value that GetWidth reads in that mode. A shape with an
    /// active parent ignores the value.
    /// </summary>
    public void SetWidth(int value)
    {
        if (ParentIsActive())
        {
            return;
        }
        if (CanAdvance())
        {
            switch (GetAlignment())
            {
                case DirectionKind.Center2:
                    GetHost().GetAnchorRange().SetColumnEndOffset(value);
                    return;
                case DirectionKind.Start:
                    WorkbookContext2 context = (WorkbookContext2)GetEnvironment().GetContext();
                    // Inverts the Start branch of GetWidth: the width becomes a fraction of 4000
                    // of the root shape's width and is added to the start offset. A width of 400
                    // on a root width of 800 with start offset 1000 gives 2000 + 1000 = 3000.
                    int endOffset = (int)(4000f * value / context.GetRootShape().GetWidth() + 0.5) + GetHost().GetAnchorRange().GetColumnStartOffset();
                    CellRange3 range = GetHost().GetAnchorRange();
                    // The end offset is capped at 4000. There is no lower bound here.
                    range.SetColumnEndOffset(endOffset > 4000 ? 4000 : endOffset);
                    return;
            }
            return;
        }
        if (GetAlignment() == DirectionKind.Center2 || GetAlignment() == default(DirectionKind))
        {
            GetHost().GetAnchorRange().SetColumnEndOffset(value);
            return;
        }
        int startColumn = GetHost().GetAnchorRange().GetColumnStart();
        int startOffset = GetHost().GetAnchorRange().GetColumnStartOffset();
        // Resolves the end cell and offset from the unchanged start plus the requested width. Only
        // the end is rewritten, so the shape keeps its start and grows or shrinks from there.
        int[] end = ResolveColumnPosition(startColumn, startOffset, value);
        GetHost().GetAnchorRange().SetColumnEnd(end[0]);
        GetHost().GetAnchorRange().SetColumnEndOffset(end[1]);
    }

    public double GetWidthCentimeters()
    {
        return ToCentimeters((double)GetWidth());
    }

    public void SetWidthCentimeters(double value)
    {
        SetWidth(FromCentimeters(value));
    }

    public double GetWidthPoints()
    {
        // Converts to points at 72 per inch using the source DPI. At 96 DPI, a width of 96 gives
        // 72 points.
        return GetWidth() * 72f / SourceInfo().GetDpi();
    }

    public void SetWidthPoints(double value)
    {
        // Inverse conversion, rounded half up, so 72 points at 96 DPI becomes 96.
        SetWidth((int)(value * SourceInfo().GetDpi() / 72d + 0.5));
    }

    public double GetWidthMillimeters()
    {
        return ToMillimeters(GetWidth());
    }

    public void SetWidthMillimeters(double value)
    {
        SetWidth(FromMillimeters(value));
    }

    /// <summary>
    /// Same decision chain as GetWidth, on rows, using the parent's height and the root shape's
    /// height.
    /// </summary>
    public int GetHeight()
    {
        if (ParentIsActive())
        {
            DocumentView parent = (DocumentView)Parent;
            return (int)(GetHost().GetAnchorRange().GetRowEndOffset() * parent.GetHeight() / 4000f + 0.5);
        }
        if (CanAdvance())
        {
            switch (GetAlignment())
            {
                case DirectionKind.Center2:
                    return GetHost().GetAnchorRange().GetRowEndOffset();
                case DirectionKind.Start:
                    WorkbookContext2 context = (WorkbookContext2)GetEnvironment().GetContext();
                    return (int)(context.GetRootShape().GetHeight() * (GetHost().GetAnchorRange().GetRowEndOffset() - GetHost().GetAnchorRange().GetRowStartOffset()) / 4000f + 0.5);
            }
            return 0;
        }
        if (GetAlignment() == DirectionKind.Center2)
        {
            return GetHost().GetAnchorRange().GetRowEndOffset();
        }
        if (GetAlignment() == default(DirectionKind))
        {
            return GetHost().GetAnchorRange().GetRowEndOffset();
        }
        int startRow = GetHost().GetAnchorRange().GetRowStart();
        int endRow = GetHost().GetAnchorRange().GetRowEnd();
        int startOffset = GetHost().GetAnchorRange().GetRowStartOffset();
        int endOffset = GetHost().GetAnchorRange().GetRowEndOffset();
        int height = MeasureRowSpan(startRow, startOffset, endRow, endOffset);
        return height;
    }

    public void SetHeight(int value)
    {
        if (ParentIsActive())
        {
            return;
        }
        if (CanAdvance())
        {
            switch (GetAlignment())
            {
                case DirectionKind.Center2:
                    GetHost().GetAnchorRange().SetRowEndOffset(value);
                    return;
                case DirectionKind.Start:
                    WorkbookContext2 context = (WorkbookContext2)GetEnvironment().GetContext();
                    // Same arithmetic as SetWidth on rows. A value of 400 on a root height of 800
                    // with start offset 0 gives an end offset of 2000, capped at 4000 below.
                    int endOffset = (int)(4000f * value / context.GetRootShape().GetHeight() + 0.5) + GetHost().GetAnchorRange().GetRowStartOffset();
                    CellRange3 range = GetHost().GetAnchorRange();
                    range.SetRowEndOffset(endOffset > 4000 ? 4000 : endOffset);
                    return;
            }
            return;
        }
        if (GetAlignment() == DirectionKind.Center2 || GetAlignment() == default(DirectionKind))
        {
            GetHost().GetAnchorRange().SetRowEndOffset(value);
            return;
        }
        int startRow = GetHost().GetAnchorRange().GetRowStart();
        int startOffset = GetHost().GetAnchorRange().GetRowStartOffset();
        // Only the row end and row end offset change; the start stays fixed.
        int[] end = ResolveRowPosition(startRow, startOffset, value);
        GetHost().GetAnchorRange().SetRowEnd(end[0]);
        GetHost().GetAnchorRange().SetRowEndOffset(end[1]);
    }

    public double GetHeightCentimeters()
    {
        return ToCentimeters((double)GetHeight());
    }

    public void SetHeightCentimeters(double value)
    {
        SetHeight(FromCentimeters(value));
    }

    public double GetHeightPoints()
    {
        return GetHeight() * 72f / SourceInfo().GetDpi();
    }

    public void SetHeightPoints(double value)
    {
        SetHeight((int)(value * SourceInfo().GetDpi() / 72d + 0.5));
    }

    public double GetHeightMillimeters()
    {
        return ToMillimeters(GetHeight());
    }

    public void SetHeightMillimeters(double value)
    {
        SetHeight(FromMillimeters(value));
    }

    /// <summary>
    /// An advancing shape scales its column start offset, as a fraction of 4000, by the root
    /// shape's width. Any other shape takes the column width at GetHorizontalEnd() and scales it by
    /// GetVerticalEnd() as a share of CellRange3.MaxColumnUnits.
    /// </summary>
    public int GetColumnOffset()
    {
        if (CanAdvance())
        {
            WorkbookContext2 context = (WorkbookContext2)GetEnvironment().GetContext();
            // For example, a root width of 800 with a column start offset of 1000 gives 800 * 1000
            // / 4000 = 200.
            return (int)(context.GetRootShape().GetWidth() * GetHost().GetAnchorRange().GetColumnStartOffset() / 4000f + 0.5);
        }
        Workbook3 workbook = SourceDetails().GetWorkbook();
        int columnWidth = workbook.GetColumnWidth(GetHorizontalEnd());
        return (int)(columnWidth * GetVerticalEnd() / CellRange3.MaxColumnUnits + 0.5);
    }
}
