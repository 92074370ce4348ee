/*
 * Reads and writes a shape's visibility, width, text block and anchor placement, which it keeps in
 * two places: the option table from GetProperties().GetOptions() and the layout from
 * GetProperties().GetLayout(). Most placement setters follow one pattern. They save the kind from
 * Mode(), write raw layout fields, tag those fields with SetLineStyle in the kind they were
 * written in, then call ApplyMode with the saved kind. Pixel offsets become layout units by
 * scaling against a column or row size from the sheet metrics, rounding half up. Context must be
 * set first, because the metrics, palette and owner lookups all go through it.
 */
using System;
using System.Collections;

internal partial class ChartShape
{
    public bool IsVisible2()
    {
        // retValue is true only for the TextBox and Comment kinds and is passed to GetValue
        // together with key 127, bit 7. SetVisible writes that same key and bit.
        bool retValue = false;
        ElementKind4 token = this.Dock();
        switch (token)
        {
            case ElementKind4.TextBox:
                // fall through
            case ElementKind4.Comment:
                retValue = true;
                break;
        }
        bool result = this.GetProperties().GetOptions().GetValue((ushort)127, 7, retValue);
        return result;
    }

    public void SetVisible(bool bVal)
    {
        this.GetProperties().GetOptions().SetValue((ushort)127, 7, bVal);
    }

    /// <summary>
    /// The cast truncates toward zero, so a stored width of 12.9 gives 12.
    /// </summary>
    public int GetWholeWidth()
    {
        return (int)this.GetWidth();
    }

    public void SetWholeWidth(int value)
    {
        this.SetWidth((double)value);
    }

    public double GetWidth()
    {
        // The width is kept as a float under option key 4, so a value read back carries only float
        // precision.
        double result = this.GetProperties().GetOptions().GetValue((ushort)4, 0f);
        return result;
    }

    public void SetWidth(double d)
    {
        // Nothing happens when the width is unchanged. The layout is rewritten only when the
        // nested shape in Tag is not in its default state.
        if (this.GetWidth() != d)
        {
            if (!this.IsNestedDefault())
            {
                AnchorKind2 old = this.Mode();
                this.ApplyMode(AnchorKind2.Absolute);
                // GetWidth still returns the old width here, because ApplyWidth runs last. The
                // rotated bounds therefore come from the old width and the mirrored bounds from
                // the new one. If ApplyWidth moved earlier, both would come from d.
                int[] bound = this.GetRotatedBounds(this.GetWidth());
                this.Properties.GetLayout().SetRowIndex(bound[0]);
                this.Properties.GetLayout().SetColumnIndex(bound[1]);
                this.Properties.GetLayout().SetSpanCount(bound[2]);
                this.Properties.GetLayout().SetDepth(bound[3]);
                bound = this.GetMirroredBounds(d);
                this.Properties.GetLayout().SetRowIndex(bound[0]);
                this.Properties.GetLayout().SetColumnIndex(bound[1]);
                this.Properties.GetLayout().SetSpanCount(bound[2]);
                this.Properties.GetLayout().SetDepth(bound[3]);
                // Restores the saved kind after the fields were written in Absolute mode.
                this.ApplyMode(old);
            }
            this.ApplyWidth(d);
        }
    }

    /// <summary>
    /// Stores the width without touching the layout. SetWidth calls it after its bound adjustments.
    /// </summary>
    internal void ApplyWidth(double d)
    {
        this.GetProperties().GetOptions().SetValue((ushort)4, (float)d);
    }

    internal CellBlock AddText(string text)
    {
        // A temporary tracker places the text in a single cell at 0,0 spanning 1 by 1. Block 0 is
        // stored under option 50050, and bit 3 of option 959 is set. ClearText undoes exactly
        // these two writes.
        BoundsTracker borders = new BoundsTracker(null);
        borders.SetText(0, 0, 1, 1, text);
        this.GetProperties().GetOptions().SetValue((ushort)50050, AccessFlags2.ReadWrite, (object)borders.GetBlock(0));
        this.GetProperties().GetOptions().SetValue((ushort)959, 3, true);
        return borders.GetBlock(0);
    }

    public void ClearText()
    {
        this.GetProperties().GetOptions().RemoveValue((ushort)50050);
        this.GetProperties().GetOptions().SetValue((ushort)959, 3, false);
    }

    internal CellBlock GetPropertyHandle()
    {
        return this.GetProperties().GetOptions().GetCellBlock();
    }

    internal object GetTag()
    {
        return this.Tag;
    }

    internal void SetTag(object value)
    {
        this.Tag = value;
    }

    /// <summary>
    /// Copies each reference-type part into a fresh object instead of sharing it. Series entries
    /// are appended to FormatRules without clearing what is already there. The image bytes are
    /// transcoded between the two shapes' palettes, so both shapes need their Context set first.
    /// </summary>
    internal void CopyFrom(ChartShape src, CopyOptions options)
    {
        if (src.OwningWorkbook != null)
        {
            // A new ChangeHost receives the three copied fields, so the two shapes do not share
            // one host.
            this.OwningWorkbook = new ChangeHost();
            this.OwningWorkbook.Kind = src.OwningWorkbook.Kind;
            this.OwningWorkbook.Index = src.OwningWorkbook.Index;
            this.OwningWorkbook.Value = src.OwningWorkbook.Value;
        }

        this.ImageBytes = BinaryEncoder.Transcode(src.GetSourcePalette(), this.GetSourcePalette(), src.ImageBytes, 0, 0, 0);
        this.GetProperties().CopyFrom(src.GetProperties());
        if (src.Fill != null)
        {
            this.Shapes.CopyFill(src.Fill);
        }
        // When the source has a text format, it is copied into this shape's existing format
        // object. This shape must therefore already hold one.
        if (src.GetTextFormat() != null)
        {
            this.GetTextFormat().CopyFrom(src.GetTextFormat());
        }
        else
        {
            this.SetTextFormat(null);
        }
        this.Name = src.Name;
        this.HasGridlines = src.HasGridlines;
        this.Caption = src.Caption;
        this.HasGridlines = src.HasGridlines;
        if (src.Layout != null)
        {
            this.Layout = new CellValueSource(this);
            this.Layout.CopyFrom(src.Layout);
        }
        if (src.Border != null)
        {
            this.Border = new BorderFormat(this.Flags());
            this.Border.CopyFrom(src.Border);
        }
        if (src.Series != null)
        {
            // The try/finally disposes the enumerator when it implements IDisposable, the same
            // cleanup a foreach loop would do.
            IEnumerator enumerator = null;
            try
            {
                if (src.Series.Entries != null)
                {
                    enumerator = src.Series.Entries.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        ChartEntry val = (ChartEntry)enumerator.Current;
                        // Each entry is cloned through CopyFrom, so later edits to the source
                        // entries do not reach this shape.
                        ChartEntry clone = new ChartEntry();
                        clone.CopyFrom(val);
                        this.FormatRules.GetItems().Add(clone);
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Places the shape on whole cells with every fine offset set to zero. The mapping is h to
    /// StartOffset, w to GroupLevel, y to EndOffset and x to Extent. When the current kind is
    /// already Relative, no retag or reapply happens.
    /// </summary>
    public void SetPlacement(int w, int h, int x, int y)
    {
        AnchorKind2 old = this.Mode();
        this.GetProperties().GetLayout().SetStartOffset(h);
        this.GetProperties().GetLayout().SetRowIndex(0);
        this.GetProperties().GetLayout().SetGroupLevel(w);
        this.GetProperties().GetLayout().SetColumnIndex(0);
        this.GetProperties().GetLayout().SetEndOffset(y);
        this.GetProperties().GetLayout().SetSpanCount(0);
        this.GetProperties().GetLayout().SetExtent(x);
        this.GetProperties().GetLayout().SetDepth(0);
        if (old != AnchorKind2.Relative)
        {
            this.GetProperties().GetLayout().SetLineStyle(AnchorKind2.Relative);
            this.ApplyMode(old);
        }
    }

    /// <summary>
    /// Works in Cell mode. The pixel offset h inside column w, and y inside row x, are converted to
    /// layout units. For example, h = 16 in a 64-pixel column gives 16 * DefaultHeight / 64,
    /// rounded. A zero offset skips the pixel lookup and writes 0 directly.
    /// </summary>
    internal void ApplyScaledPlacement(int w, int h, int x, int y)
    {
        AnchorKind2 old = this.Mode();
        this.ApplyMode(AnchorKind2.Cell);
        int d = 0;
        if (h == 0)
        {
            this.GetProperties().GetLayout().SetGroupLevel(w);
            this.GetProperties().GetLayout().SetColumnIndex(0);
        }
        else
        {
            d = this.GetMetrics().GetSheetMetrics().GetColumnPixels(w);
            h = (int)((float)h * CellLayout.DefaultHeight / d + 0.5);
            this.GetProperties().GetLayout().SetGroupLevel(w);
            this.GetProperties().GetLayout().SetColumnIndex(h);
        }
        if (y == 0)
        {
            this.GetProperties().GetLayout().SetStartOffset(x);
            this.GetProperties().GetLayout().SetRowIndex(0);
        }
        else
        {
            d = this.GetMetrics().GetSheetMetrics().GetRowPixels(x);
            y = (int)((float)y * CellLayout.DefaultWidth / d + 0.5);
            this.GetProperties().GetLayout().SetStartOffset(x);
            this.GetProperties().GetLayout().SetRowIndex(y);
        }
        this.ApplyMode(old);
    }

    internal void SetClampedExtent(int leftSpan, int topSpan, int rightSpan, int bottomSpan)
    {
        AnchorKind2 old = this.Mode();
        this.GetProperties().GetLayout().SetRowIndex(leftSpan);
        this.GetProperties().GetLayout().SetColumnIndex(topSpan);
        // Far edges are stored as start plus span, capped at 4000. For example, left 3500 plus
        // right 800 is 4300, which becomes 4000.
        this.GetProperties().GetLayout().SetSpanCount(rightSpan + leftSpan >= 4000 ? 4000 : rightSpan + leftSpan);
        this.GetProperties().GetLayout().SetDepth(bottomSpan + topSpan >= 4000 ? 4000 : bottomSpan + topSpan);
        if (old != AnchorKind2.Relative)
        {
            this.GetProperties().GetLayout().SetLineStyle(AnchorKind2.Relative);
            this.ApplyMode(old);
        }
    }

    /// <summary>
    /// Tags the fields as Absolute before writing them, and never calls ApplyMode, so the current
    /// kind is not reapplied afterward. Left goes to RowIndex and top to ColumnIndex, the same
    /// mapping SetClampedExtent uses.
    /// </summary>
    internal void ApplyBounds(int leftMargin, int topMargin, int rightMargin, int bottomMargin)
    {
        this.GetProperties().GetLayout().SetLineStyle(AnchorKind2.Absolute);
        this.GetProperties().GetLayout().SetColumnIndex(topMargin);
        this.GetProperties().GetLayout().SetRowIndex(leftMargin);
        this.GetProperties().GetLayout().SetSpanCount(rightMargin);
        this.GetProperties().GetLayout().SetDepth(bottomMargin);
    }

    /// <summary>
    /// Reads the four fields in Relative mode, switching in and back only when needed. The right
    /// and bottom values come from SpanCount and Depth, which SetClampedExtent fills with the
    /// capped sums rather than the raw spans.
    /// </summary>
    internal void ReadBounds(out int leftMargin, out int topMargin, out int rightMargin, out int bottomMargin)
    {
        AnchorKind2 old = this.Mode();
        if (old != AnchorKind2.Relative)
        {
            this.ApplyMode(AnchorKind2.Relative);
        }
        leftMargin = this.GetProperties().GetLayout().GetRowIndex();
        topMargin = this.GetProperties().GetLayout().GetColumnIndex();
        rightMargin = this.GetProperties().GetLayout().GetSpanCount();
        bottomMargin = this.GetProperties().GetLayout().GetDepth();
        if (old != AnchorKind2.Relative)
        {
            this.ApplyMode(old);
        }
    }

    /// <summary>
    /// Same save, write, tag and reapply pattern as SetPlacement, but in Cell kind with explicit
    /// fine offsets. Note the argument mapping: rightSpan goes to StartOffset and bottomSpan to
    /// RowIndex.
    /// </summary>
    internal void ApplyExtents(int topSpan, int leftSpan, int rightSpan, int bottomSpan, int heightCustom, int widthCustom)
    {
        AnchorKind2 old = this.Mode();
        this.GetProperties().GetLayout().SetSpanCount(widthCustom);
        this.GetProperties().GetLayout().SetDepth(heightCustom);
        this.GetProperties().GetLayout().SetStartOffset(rightSpan);
        this.GetProperties().GetLayout().SetRowIndex(bottomSpan);
        this.GetProperties().GetLayout().SetGroupLevel(topSpan);
        this.GetProperties().GetLayout().SetColumnIndex(leftSpan);
        if (old != AnchorKind2.Cell)
        {
            this.GetProperties().GetLayout().SetLineStyle(AnchorKind2.Cell);
            this.ApplyMode(old);
        }
    }

    /// <summary>
    /// Three paths. With extended layout, the origin is zeroed and only the size is written. With a
    /// chart owner but no extended layout, the position is expressed relative to the owner's anchor
    /// rectangle on a 0 to 4000 scale. Otherwise, pixel offsets are converted to cell units.
    /// </summary>
    internal void ApplyFullBounds(int h, int w, int x, int y, int heightCustom, int widthCustom)
    {
        AnchorKind2 old = this.Mode();
        if (!this.HasExtendedLayout())
        {
            if (this.IsFrozen2())
            {
                // The anchor rectangle (left, top, width, height) of the owning workbook context
                // is the frame that the relative values are scaled against.
                CellValue2 cp = ((WorkbookContext2)this.GetContext().GetOwner()).GetAnchor();
                int ldist = cp.GetLeft();
                int rdist = cp.GetTop();
                int boundWidth = cp.GetWidth();
                int boundHeight = cp.GetHeight();

                // r and b combine the MeasureOffset and MeasureSpan results with the y and w
                // offsets. They are then compared with the anchor's left and top.
                int r = this.MeasureOffset(0, 0, x, 0) + y;
                int b = this.MeasureSpan(0, 0, h, 0) + w;

                // Example: with ldist 100, boundWidth 400, widthCustom 100 and r 150, the offset
                // is 50. RowIndex becomes 500, and since 150 is less than 400, SpanCount becomes
                // 1000. If r is 200 or more, both fields become 4000.
                if (r > ldist)
                {
                    if (r < ldist + widthCustom)
                    {
                        int offset = r - ldist;
                        this.GetProperties().GetLayout().SetRowIndex((int)(offset * 4000f / boundWidth + 0.5));
                        if (offset + widthCustom < boundWidth)
                        {
                            this.GetProperties().GetLayout().SetSpanCount((int)(widthCustom * 4000f / boundWidth + 0.5));
                        }
                        else
                        {
                            this.GetProperties().GetLayout().SetSpanCount(4000);
                        }
                    }
                    else
                    {
                        this.GetProperties().GetLayout().SetRowIndex(4000);
                        this.GetProperties().GetLayout().SetSpanCount(4000);
                    }
                }
                else
                {
                    // A start at or before the anchor's left edge pins RowIndex to 0. The width is
                    // scaled but capped at 4000 once it reaches the full anchor width.
                    this.GetProperties().GetLayout().SetRowIndex(0);
                    if (widthCustom < boundWidth)
                    {
                        this.GetProperties().GetLayout().SetSpanCount((int)(widthCustom * 4000f / boundWidth + 0.5));
                    }
                    else
                    {
                        this.GetProperties().GetLayout().SetSpanCount(4000);
                    }
                }

                // Makes the same three-way choice for the vertical axis. A b past the covered
                // range gives 4000 for both ColumnIndex and Depth. A b at or before rdist gives
                // ColumnIndex 0. Depth is scaled against boundHeight.
                if (b > rdist)
                {
                    if (b < rdist + widthCustom)
                    {
                        int offset = b - rdist;
                        this.GetProperties().GetLayout().SetColumnIndex((int)(offset * 4000f / boundWidth + 0.5));
                        if (offset + heightCustom < boundHeight)
                        {
                            this.GetProperties().GetLayout().SetDepth((int)(heightCustom * 4000f / boundHeight + 0.5));
                        }
                        else
                        {
                            this.GetProperties().GetLayout().SetDepth(4000);
                        }
                    }
                    else
                    {
                        this.GetProperties().GetLayout().SetColumnIndex(4000);
                        this.GetProperties().GetLayout().SetDepth(4000);
                    }
                }
                else
                {
                    this.GetProperties().GetLayout().SetColumnIndex(0);
                    if (heightCustom < boundHeight)
                    {
                        this.GetProperties().GetLayout().SetDepth((int)(heightCustom * 4000f / boundHeight + 0.5));
                    }
                    else
                    {
                        this.GetProperties().GetLayout().SetDepth(4000);
                    }
                }

                // This branch tags the values as Relative but does not reapply the saved kind,
                // unlike the other branches.
                this.GetProperties().GetLayout().SetLineStyle(AnchorKind2.Relative);
            }
            else
            {
                // Example: column h is 80 pixels wide and w = 20, so w becomes 20 * DefaultHeight
                // / 80, rounded. The row offset is converted the same way. Unlike
                // ApplyScaledPlacement, there is no zero-offset shortcut.
                int scale = 0;
                scale = this.GetMetrics().GetSheetMetrics().GetColumnPixels(h);
                w = (int)((float)w * CellLayout.DefaultHeight / scale + 0.5);
                scale = this.GetMetrics().GetSheetMetrics().GetRowPixels(x);
                y = (int)((float)y * CellLayout.DefaultWidth / scale + 0.5);
                this.GetProperties().GetLayout().SetSpanCount(widthCustom);
                this.GetProperties().GetLayout().SetDepth(heightCustom);
                this.GetProperties().GetLayout().SetStartOffset(x);
                this.GetProperties().GetLayout().SetRowIndex(y);
                this.GetProperties().GetLayout().SetGroupLevel(h);
                this.GetProperties().GetLayout().SetColumnIndex(w);
                if (old != AnchorKind2.Cell)
                {
                    this.GetProperties().GetLayout().SetLineStyle(AnchorKind2.Cell);
                    this.ApplyMode(old);
                }
            }
        }
        else
        {
            // On the extended layout the origin is always 0,0. Outside Cell kind the size becomes
            // a share of the anchor. For example, widthCustom 200 in an 800-wide anchor gives
            // 1000.
            this.GetProperties().GetLayout().SetRowIndex(0);
            this.GetProperties().GetLayout().SetColumnIndex(0);
            if (old != AnchorKind2.Cell)
            {
                CellValue2 cp = ((WorkbookContext2)this.GetContext().GetOwner()).GetAnchor();
                this.GetProperties().GetLayout().SetSpanCount((int)(widthCustom * 4000f / cp.GetWidth() + 0.5));
                this.GetProperties().GetLayout().SetDepth((int)(heightCustom * 4000f / cp.GetHeight() + 0.5));
            }
            else
            {
                this.GetProperties().GetLayout().SetSpanCount(widthCustom);
                this.GetProperties().GetLayout().SetDepth(heightCustom);
            }
        }
    }

    /// <summary>
    /// The reverse of ApplyDetailedBounds. It reads the layout in Relative mode, converts each
    /// stored unit offset back using the column width or row height, then restores the kind. For
    /// example, a ColumnIndex of DefaultHeight / 2 in a 64-wide column gives x = 32.
    /// </summary>
    internal string BuildDescription()
    {
        AnchorKind2 old = this.Mode();
        this.ApplyMode(AnchorKind2.Relative);
        int top = this.GetProperties().GetLayout().GetStartOffset();
        int left = this.GetProperties().GetLayout().GetGroupLevel();
        int scale = this.GetMetrics().GetSheetMetrics().GetColumnWidth(left);
        int x = (int)((float)this.GetProperties().GetLayout().GetColumnIndex() * scale / CellLayout.DefaultHeight + 0.5);
        scale = this.GetMetrics().GetSheetMetrics().GetRowHeight(top);
        int y = (int)((float)this.GetProperties().GetLayout().GetRowIndex() * scale / CellLayout.DefaultWidth + 0.5);
        int bot = this.GetProperties().GetLayout().GetEndOffset();
        int right = this.GetProperties().GetLayout().GetExtent();
        scale = this.GetMetrics().GetSheetMetrics().GetColumnWidth(right);
        int extent_x = (int)((float)this.GetProperties().GetLayout().GetDepth() * scale / CellLayout.DefaultHeight + 0.5);
        scale = this.GetMetrics().GetSheetMetrics().GetRowHeight(bot);
        int extent_y = (int)((float)this.GetProperties().GetLayout().GetSpanCount() * scale / CellLayout.DefaultWidth + 0.5);
        this.ApplyMode(old);
        // The fields appear in this order: top, y, left, x, bot, extent_y, right, extent_x,
        // separated by a comma and a space.
        string retStr = top + ", " + y + ", " + left + ", " + x + ", " + bot + ", " + extent_y + ", " + right + ", " + extent_x; ;

        return retStr;
    }

    /// <summary>
    /// Each pixel offset is scaled against the width or height of its own column or row. An offset
    /// that reaches or passes the cell size becomes the full DefaultHeight or DefaultWidth. For
    /// example, dx1 = 70 in a 64-wide column stores DefaultHeight.
    /// </summary>
    internal void ApplyDetailedBounds(int x1, int dx1, int y1, int dy1, int x2, int dx2, int y2, int dy2)
    {
        AnchorKind2 old = this.Mode();
        int scale = this.GetMetrics().GetSheetMetrics().GetColumnWidth(x1);
        if (scale > dx1)
        {
            dx1 = (int)((float)dx1 * CellLayout.DefaultHeight / scale + 0.5);
        }
        else
        {
            dx1 = (int)CellLayout.DefaultHeight;
        }
        scale = this.GetMetrics().GetSheetMetrics().GetRowHeight(y1);
        if (scale > dy1)
        {
            dy1 = (int)((float)dy1 * CellLayout.DefaultWidth / scale + 0.5);
        }
        else
        {
            dy1 = (int)CellLayout.DefaultWidth;
        }
        this.GetProperties().GetLayout().SetStartOffset(y1);
        this.GetProperties().GetLayout().SetRowIndex(dy1);
        this.GetProperties().GetLayout().SetGroupLevel(x1);
        this.GetProperties().GetLayout().SetColumnIndex(dx1);

        scale = this.GetMetrics().GetSheetMetrics().GetColumnWidth(x2);
        if (scale > dx2)
        {
            dx2 = (int)((float)dx2 * CellLayout.DefaultHeight / scale + 0.5);
        }
        else
        {
            dx2 = (int)CellLayout.DefaultHeight;
        }
        // A row of 16383 or more is clamped to 16383 and given a full-cell offset, with no
        // row-height lookup.
        if (y2 >= 16383)
        {
            y2 = 16383;
            dy2 = (int)CellLayout.DefaultWidth;
        }
        else
        {
            scale = this.GetMetrics().GetSheetMetrics().GetRowHeight(y2);
            if (scale > dy2)
            {
                dy2 = (int)((float)dy2 * CellLayout.DefaultWidth / scale + 0.5);
            }
            else
            {
                dy2 = (int)CellLayout.DefaultWidth;
            }
        }
        this.GetProperties().GetLayout().SetEndOffset(y2);
        this.GetProperties().GetLayout().SetSpanCount(dy2);
        this.GetProperties().GetLayout().SetExtent(x2);
        this.GetProperties().GetLayout().SetDepth(dx2);
        // The result is tagged Relative. The saved kind is reapplied only when it differs.
        if (old != AnchorKind2.Relative)
        {
            this.GetProperties().GetLayout().SetLineStyle(AnchorKind2.Relative);
            this.ApplyMode(old);
        }
    }

    internal ShapeCollection GetContext()
    {
        return this.Context;
    }

    internal void SetContext(ShapeCollection value)
    {
        this.Context = value;
    }

    internal ushort GetShapeId()
    {
        return this.ShapeId;
    }

    internal void SetShapeId(ushort value)
    {
        this.ShapeId = value;
    }

    /// <summary>
    /// Both this and GetMetrics dereference Context, so SetContext must come first.
    /// </summary>
    internal SheetContext3 GetSourcePalette()
    {
        return this.Context.GetWorkbook();
    }

    internal WorkbookContext GetMetrics()
    {
        return this.Context.GetWorksheet();
    }

    internal LayoutContext GetProperties()
    {
        return this.Properties;
    }

    internal RecordFactory3 GetTextFormat()
    {
        return this.Records;
    }

    internal void SetTextFormat(RecordFactory3 value)
    {
        this.Records = value;
    }

    /// <summary>
    /// True only when a text format object exists and the kind is Chart.
    /// </summary>
    public bool HasDefaultState()
    {
        if (this.GetTextFormat() == null)
        {
            return false;
        }
        return this.Dock() == ElementKind4.Chart;
    }

    internal bool IsFrozen2()
    {
        return this.Context.HasChartOwner();
    }

    /// <summary>
    /// True only for a chart-owned shape on a chart sheet. Whenever this is true, IsFrozen2 is true
    /// as well.
    /// </summary>
    internal bool HasExtendedLayout()
    {
        if (this.Context.HasChartOwner())
        {
            return this.GetMetrics().GetSheetKind() == SheetKind.ChartSheet;
        }
        return false;
    }

    internal bool IsGrouped()
    {
        return this.Context.HasGroupOwner();
    }

    /// <summary>
    /// Any Tag that is not a ChartShape, null included, yields false. SetWidth relies on this
    /// result to decide whether to rewrite the layout.
    /// </summary>
    internal bool IsNestedDefault()
    {
        if (this.Tag is ChartShape)
        {
            return ((ChartShape)this.Tag).HasDefaultState();
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns 90 when adjustments exist. Otherwise it returns the base offset plus 8, plus another
    /// 8 in the default state. For example, a base of 20 gives 28 or 36.
    /// </summary>
    internal int ComputeOffset()
    {
        int result = 0;
        if (this.HasAdjustments())
        {
            result = 90;
        }
        else
        {
            result = this.GetProperties().GetBaseOffset() + 8;
            if (this.HasDefaultState())
            {
                result += 8;
            }
        }
        return result;
    }

    internal bool HasAdjustments()
    {
        bool result = false;
        // The do/while(false) loop runs once, and break only exits it early. result stays false
        // for any kind other than AutoShape or when the layout is not visible.
        do
        {
            if (this.Dock() == ElementKind4.AutoShape)
            {
                if (this.GetProperties().GetLayout().GetVisible())
                {
                    // The cast through object succeeds only when the runtime object is a
                    // ChildNode2. Otherwise it throws InvalidCastException.
                    result = ((ChildNode2)(object)this).GetAdjustments() != null;
                    break;
                }
            }
        }
        while (false);
        return result;
    }

    internal bool IsActiveState()
    {
        // True only for the Comment kind. TextBox, which IsVisible2 also treats as visible by
        // default, returns false here.
        ElementKind4 type = this.Dock();
        if (type == ElementKind4.Comment)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
