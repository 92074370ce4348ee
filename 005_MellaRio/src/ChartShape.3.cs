/*
 * Exposes a chart shape's title check, lock, freeze, dock and flag settings, and reads and writes
 * its anchor position. Lock, freeze and dock go through the text format, with fallback values when
 * it is absent. Anchor coordinates live in one layout record whose fields mean different things
 * under each AnchorKind2 mode. ApplyMode rewrites them between the Dirty, Clean and Traditional
 * forms, and the anchor setters switch to Clean, write one field, then switch back. The Resolve
 * methods read those fields, scaling by the parent range for nested shapes and returning 0 for
 * detached or frozen shapes.
 */
using System;

internal partial class ChartShape
{
    public bool HasTitle()
    {
        // A null or empty option value both count as no title.
        string str = this.GetProperties().GetOptions().GetStringValue(0xc0c0);
        return ((str != null) && (str != ""));
    }

    public ViewSnapshot Snapshot()
    {
        return new ViewSnapshot(this);
    }

    internal ViewAdapter Adapter()
    {
        return new ViewAdapter(this);
    }

    /// <summary>
    /// With no text format the shape reports itself as locked, not unlocked.
    /// </summary>
    public bool IsLocked()
    {
        return ((this.GetTextFormat() == null) || this.GetTextFormat().IsLocked());
    }

    /// <summary>
    /// Without a text format the call does nothing, so IsLocked keeps returning true afterwards.
    /// </summary>
    public void SetLocked(bool value)
    {
        if (this.GetTextFormat() != null)
        {
            this.GetTextFormat().SetLocked(value);
        }
    }

    /// <summary>
    /// Like IsLocked, a missing text format reads as frozen.
    /// </summary>
    public bool IsFrozen()
    {
        return ((this.GetTextFormat() == null) || this.GetTextFormat().IsFrozen());
    }

    public void SetFrozen(bool value)
    {
        if (this.GetTextFormat() != null)
        {
            this.GetTextFormat().SetFrozen(value);
        }
    }

    public bool IsFixed()
    {
        return this.IsFrozen();
    }

    public void FreezeView(bool value)
    {
        this.SetFrozen(true);
    }

    /// <summary>
    /// ElementKind4.QuestionMark is the fallback when there is no text format.
    /// </summary>
    public ElementKind4 Dock()
    {
        return ((this.GetTextFormat() == null) ? ElementKind4.QuestionMark : this.GetTextFormat().GetDock());
    }

    internal void SetDock(ElementKind4 value)
    {
        this.GetTextFormat().SetDock(value);
    }

    /// <summary>
    /// The stored value is read as-is and returned only if ElementIndex defines it; anything else
    /// maps to FF_NOMINAL, so the result is always a named member.
    /// </summary>
    public ElementIndex Flags()
    {
        return (Enum.IsDefined(typeof(ElementIndex), this.GetProperties().GetFlagsRecord().GetValue()) ? ((ElementIndex)this.GetProperties().GetFlagsRecord().GetValue()) : ElementIndex.FF_NOMINAL);
    }

    public void SetFlags(ElementIndex value)
    {
        // The enum value is narrowed to short before it is stored in the flags record.
        this.GetProperties().GetFlagsRecord().SetValue((short)value);
    }

    public AnchorKind2 Mode()
    {
        return this.GetProperties().GetLayout().GetLineStyle();
    }

    /// <summary>
    /// Converts the layout fields in place from the current line style to the requested one, then
    /// records the new style. Detached shapes, nested default shapes and a request for the style
    /// already held return without change. If the current style is none of Dirty, Clean or
    /// Traditional, nothing is changed.
    /// </summary>
    public void ApplyMode(AnchorKind2 mode)
    {
        if (this.IsDetached())
        {
            return;
        }
        if (this.IsNestedDefault())
        {
            return;
        }
        if (this.GetProperties().GetLayout().GetLineStyle() == mode)
        {
            return;
        }
        int num = 0;
        int num2 = 0;
        // Frozen shapes only rescale SpanCount and Depth against the workbook's default shape; a
        // request for Traditional leaves them and the style untouched.
        if (this.IsFrozen2())
        {
            if (mode != AnchorKind2.Traditional)
            {
                WorkbookContext2 sheet = (WorkbookContext2) this.GetContext().GetWorkbook();
                num = sheet.GetDefaultShape().Size();
                num2 = sheet.GetDefaultShape().Offset();
                // From Dirty the sizes become 4000ths of the default shape, e.g. Size 800,
                // SpanCount 2500, RowIndex 500 gives 800*2000/4000+0.5 = 400.
                if (this.GetProperties().GetLayout().GetLineStyle() == AnchorKind2.Dirty)
                {
                    this.GetProperties().GetLayout().SetSpanCount((int) (((num * (this.GetProperties().GetLayout().GetSpanCount() - this.GetProperties().GetLayout().GetRowIndex())) / 4000f) + 0.5));
                    this.GetProperties().GetLayout().SetDepth((int) (((num2 * (this.GetProperties().GetLayout().GetDepth() - this.GetProperties().GetLayout().GetColumnIndex())) / 4000f) + 0.5));
                }
                else
                {
                    // The inverse of the Dirty branch: with Size 800 and SpanCount 400,
                    // 400*4000/800+0.5 = 2000, plus RowIndex 500 gives back 2500.
                    this.GetProperties().GetLayout().SetSpanCount((int) (((this.GetProperties().GetLayout().GetSpanCount() * 4000f) / num) + 0.5) + this.GetProperties().GetLayout().GetRowIndex());
                    this.GetProperties().GetLayout().SetDepth((int) (((this.GetProperties().GetLayout().GetDepth() * 4000f) / num2) + 0.5) + this.GetProperties().GetLayout().GetColumnIndex());
                }
                this.GetProperties().GetLayout().SetLineStyle(mode);
            }
            return;
        }
        int num5 = 0;
        int num6 = 0;
        int num7 = 0;
        int num8 = 0;
        int num9 = 0;
        int num10 = 0;
        int num11 = 0;
        int num12 = 0;
        // Dirty holds a start pair (GroupLevel, ColumnIndex) and (StartOffset, RowIndex) plus an
        // end pair (Extent, Depth) and (EndOffset, SpanCount); all eight are captured before any
        // are overwritten.
        if (this.GetProperties().GetLayout().GetLineStyle() == AnchorKind2.Dirty)
        {
            num5 = this.GetProperties().GetLayout().GetGroupLevel();
            num6 = this.GetProperties().GetLayout().GetColumnIndex();
            num7 = this.GetProperties().GetLayout().GetStartOffset();
            num8 = this.GetProperties().GetLayout().GetRowIndex();
            num9 = this.GetProperties().GetLayout().GetExtent();
            num10 = this.GetProperties().GetLayout().GetDepth();
            num11 = this.GetProperties().GetLayout().GetEndOffset();
            num12 = this.GetProperties().GetLayout().GetSpanCount();
            // For Traditional the start pairs are collapsed into single measured values from the
            // origin (0, 0), stored back into RowIndex and ColumnIndex.
            if (mode == AnchorKind2.Traditional)
            {
                num = this.MeasureCrossSpan(0, 0, num7, num8);
                num2 = this.MeasureSpan(0, 0, num5, num6);
                this.GetProperties().GetLayout().SetColumnIndex(num2);
                this.GetProperties().GetLayout().SetRowIndex(num);
            }
            // Both Clean and Traditional replace the end pairs with the measured distance from
            // start to end, stored in SpanCount and Depth.
            num = this.MeasureCrossSpan(num7, num8, num11, num12);
            num2 = this.MeasureSpan(num5, num6, num9, num10);
            this.GetProperties().GetLayout().SetSpanCount(num);
            this.GetProperties().GetLayout().SetDepth(num2);
            this.GetProperties().GetLayout().SetLineStyle(mode);
        }
        else if (this.GetProperties().GetLayout().GetLineStyle() == AnchorKind2.Clean)
        {
            num5 = this.GetProperties().GetLayout().GetGroupLevel();
            num6 = this.GetProperties().GetLayout().GetColumnIndex();
            num7 = this.GetProperties().GetLayout().GetStartOffset();
            num8 = this.GetProperties().GetLayout().GetRowIndex();
            // Clean keeps the start pairs and a size in SpanCount and Depth; going to Dirty turns
            // each size into an end pair via the Compute methods, whose two-element result
            // overwrites EndOffset/SpanCount and Extent/Depth.
            if (mode == AnchorKind2.Dirty)
            {
                num = this.GetProperties().GetLayout().GetSpanCount();
                num2 = this.GetProperties().GetLayout().GetDepth();
                int[] numArray = this.ComputeCrossSpans(num7, num8, num);
                this.GetProperties().GetLayout().SetEndOffset(numArray[0]);
                this.GetProperties().GetLayout().SetSpanCount(numArray[1]);
                numArray = this.ComputeSpans(num5, num6, num2);
                this.GetProperties().GetLayout().SetExtent(numArray[0]);
                this.GetProperties().GetLayout().SetDepth(numArray[1]);
            }
            else if (mode == AnchorKind2.Traditional)
            {
                num = this.MeasureCrossSpan(0, 0, num7, num8);
                this.GetProperties().GetLayout().SetRowIndex(num);
                num2 = this.MeasureSpan(0, 0, num5, num6);
                this.GetProperties().GetLayout().SetColumnIndex(num2);
            }
            this.GetProperties().GetLayout().SetLineStyle(mode);
        }
        else if (this.GetProperties().GetLayout().GetLineStyle() == AnchorKind2.Traditional)
        {
            num = this.GetProperties().GetLayout().GetRowIndex();
            num2 = this.GetProperties().GetLayout().GetColumnIndex();
            int[] numArray2 = this.ComputeSpans(0, 0, num2);
            this.GetProperties().GetLayout().SetGroupLevel(numArray2[0]);
            this.GetProperties().GetLayout().SetColumnIndex(numArray2[1]);
            num5 = numArray2[0];
            num6 = numArray2[1];
            numArray2 = this.ComputeCrossSpans(0, 0, num);
            this.GetProperties().GetLayout().SetStartOffset(numArray2[0]);
            this.GetProperties().GetLayout().SetRowIndex(numArray2[1]);
            num7 = numArray2[0];
            num8 = numArray2[1];
            // The freshly computed start pairs (num5 to num8) are the base from which the end
            // pairs are computed.
            if (mode == AnchorKind2.Dirty)
            {
                num = this.GetProperties().GetLayout().GetSpanCount();
                num2 = this.GetProperties().GetLayout().GetDepth();
                numArray2 = this.ComputeSpans(num5, num6, num2);
                this.GetProperties().GetLayout().SetExtent(numArray2[0]);
                this.GetProperties().GetLayout().SetDepth(numArray2[1]);
                numArray2 = this.ComputeCrossSpans(num7, num8, num);
                this.GetProperties().GetLayout().SetEndOffset(numArray2[0]);
                this.GetProperties().GetLayout().SetSpanCount(numArray2[1]);
            }
            this.GetProperties().GetLayout().SetLineStyle(mode);
        }
    }

    /// <summary>
    /// Nested default shapes store ColumnIndex in 4000ths of the parent's Offset, e.g. 1000 with
    /// Offset 2000 gives 500, which is then laid out from the parent's left/right pair. Clean and
    /// Dirty return the stored GroupLevel; Traditional expands ColumnIndex from (0, 0).
    /// </summary>
    public int ResolveLeft()
    {
        if (this.IsDetached())
        {
            return 0;
        }
        if (this.IsNestedDefault())
        {
            CellRange13 parent = (CellRange13) this.Tag;
            int y = (int) (((this.GetProperties().GetLayout().GetColumnIndex() * parent.Offset()) / 4000f) + 0.5);
            int[] numArray = this.ComputeSpans(parent.ResolveLeft(), parent.ResolveRight(), y);
            return numArray[0];
        }
        if (this.IsFrozen2())
        {
            return 0;
        }
        if ((this.Mode() == AnchorKind2.Clean) || (this.Mode() == AnchorKind2.Dirty))
        {
            return this.GetProperties().GetLayout().GetGroupLevel();
        }
        int[] numArray2 = this.ComputeSpans(0, 0, this.GetProperties().GetLayout().GetColumnIndex());
        return numArray2[0];
    }

    /// <summary>
    /// Switching to Clean first means GroupLevel is written in start-pair form; restoring the old
    /// mode recomputes every other field from it.
    /// </summary>
    public void SetTop(int value)
    {
        NameValidator2.ValidateVertical(value);
        if (this.IsDetached() || this.IsNestedDefault() || this.IsFrozen2())
        {
            return;
        }
        AnchorKind2 mode = this.Mode();
        this.ApplyMode(AnchorKind2.Clean);
        // This is the field that ResolveLeft returns in Clean and Dirty modes.
        this.GetProperties().GetLayout().SetGroupLevel(value);
        this.ApplyMode(mode);
    }

    /// <summary>
    /// Second element of the same pair ResolveLeft reads; in Clean and Dirty it is ColumnIndex
    /// capped at CellLayout.DefaultHeight.
    /// </summary>
    public int ResolveRight()
    {
        if (this.IsDetached())
        {
            return 0;
        }
        if (this.IsNestedDefault())
        {
            CellRange13 parent = (CellRange13) this.Tag;
            int y = (int) (((this.GetProperties().GetLayout().GetColumnIndex() * parent.Offset()) / 4000f) + 0.5);
            int[] numArray = this.ComputeSpans(parent.ResolveLeft(), parent.ResolveRight(), y);
            return numArray[1];
        }
        if (this.IsFrozen2())
        {
            return 0;
        }
        if ((this.Mode() == AnchorKind2.Clean) || (this.Mode() == AnchorKind2.Dirty))
        {
            if (this.GetProperties().GetLayout().GetColumnIndex() > CellLayout.DefaultHeight)
            {
                return (int) CellLayout.DefaultHeight;
            }
            return this.GetProperties().GetLayout().GetColumnIndex();
        }
        int[] numArray2 = this.ComputeSpans(0, 0, this.GetProperties().GetLayout().GetColumnIndex());
        return numArray2[1];
    }

    /// <summary>
    /// Values outside 0 to CellLayout.DefaultHeight are ignored without error.
    /// </summary>
    public void SetBottom(int value)
    {
        if ((value < 0) || (value > CellLayout.DefaultHeight))
        {
            return;
        }
        if (this.IsDetached() || this.IsNestedDefault() || this.IsFrozen2())
        {
            return;
        }
        AnchorKind2 mode = this.Mode();
        this.ApplyMode(AnchorKind2.Clean);
        // ColumnIndex is the field ResolveRight reads back.
        this.GetProperties().GetLayout().SetColumnIndex(value);
        this.ApplyMode(mode);
    }

    /// <summary>
    /// Vertical counterpart of ResolveLeft: RowIndex scaled by the parent's Size, and StartOffset
    /// in Clean and Dirty modes.
    /// </summary>
    public int ResolveTop()
    {
        if (this.IsDetached())
        {
            return 0;
        }
        if (this.IsNestedDefault())
        {
            CellRange13 parent = (CellRange13) this.Tag;
            int y = (int) (((this.GetProperties().GetLayout().GetRowIndex() * parent.Size()) / 4000f) + 0.5);
            int[] numArray = this.ComputeCrossSpans(parent.ResolveTop(), parent.ResolveBottom(), y);
            return numArray[0];
        }
        if (this.IsFrozen2())
        {
            return 0;
        }
        if ((this.Mode() == AnchorKind2.Clean) || (this.Mode() == AnchorKind2.Dirty))
        {
            return this.GetProperties().GetLayout().GetStartOffset();
        }
        int[] numArray2 = this.ComputeCrossSpans(0, 0, this.GetProperties().GetLayout().GetRowIndex());
        return numArray2[0];
    }

    public void SetLeft(int value)
    {
        // StartOffset is what ResolveTop returns, so this moves the same coordinate that
        // ResolveTop reads.
        NameValidator2.ValidateHorizontal(value);
        if (this.IsDetached() || this.IsNestedDefault() || this.IsFrozen2())
        {
            return;
        }
        AnchorKind2 mode = this.Mode();
        this.ApplyMode(AnchorKind2.Clean);
        this.GetProperties().GetLayout().SetStartOffset(value);
        this.ApplyMode(mode);
    }

    /// <summary>
    /// In Clean and Dirty, RowIndex is returned capped at CellLayout.DefaultWidth.
    /// </summary>
    public int ResolveBottom()
    {
        if (this.IsDetached())
        {
            return 0;
        }
        if (this.IsNestedDefault())
        {
            CellRange13 parent = (CellRange13) this.Tag;
            int y = (int) (((this.GetProperties().GetLayout().GetRowIndex() * parent.Size()) / 4000f) + 0.5);
            int[] numArray = this.ComputeCrossSpans(parent.ResolveTop(), parent.ResolveBottom(), y);
            return numArray[1];
        }
        if (this.IsFrozen2())
        {
            return 0;
        }
        if ((this.Mode() == AnchorKind2.Clean) || (this.Mode() == AnchorKind2.Dirty))
        {
            if (this.GetProperties().GetLayout().GetRowIndex() > CellLayout.DefaultWidth)
            {
                return (int) CellLayout.DefaultWidth;
            }
            return this.GetProperties().GetLayout().GetRowIndex();
        }
        int[] numArray2 = this.ComputeCrossSpans(0, 0, this.GetProperties().GetLayout().GetRowIndex());
        return numArray2[1];
    }

    /// <summary>
    /// Values outside 0 to CellLayout.DefaultWidth are ignored; the written RowIndex is what
    /// ResolveBottom reads.
    /// </summary>
    public void SetRight(int value)
    {
        if ((value < 0) || (value > CellLayout.DefaultWidth))
        {
            return;
        }
        if (this.IsDetached() || this.IsNestedDefault() || this.IsFrozen2())
        {
            return;
        }
        AnchorKind2 mode = this.Mode();
        this.ApplyMode(AnchorKind2.Clean);
        this.GetProperties().GetLayout().SetRowIndex(value);
        this.ApplyMode(mode);
    }

    /// <summary>
    /// Starts from ResolveWidth and only adjusts it in Dirty mode on an expanded grid. An empty
    /// block list returns 0; otherwise the last block that is not hidden caps the result at its
    /// index. If every block is hidden, the width is returned unchanged.
    /// </summary>
    public int FindLastIndex()
    {
        int num2 = this.ResolveWidth();
        if (this.Mode() != AnchorKind2.Dirty)
        {
            return num2;
        }
        CellGrid grid = this.GetMetrics().GetGrid();
        if (!grid.IsExpanded())
        {
            return num2;
        }
        CellBlockCollection blocks = grid.GetBlocks();
        if (blocks.Count == 0)
        {
            return 0;
        }
        int count = blocks.Count - 1;
        while (count >= 0)
        {
            CellInfo4 info = blocks.GetBlock(count);
            if (!info.IsHidden())
            {
                if (num2 > info.GetIndex())
                {
                    num2 = info.GetIndex();
                }
                return num2;
            }
            count--;
        }
        return num2;
    }

    /// <summary>
    /// Returns the first element of the end pair. Dirty stores it as Extent; Clean computes it from
    /// the start pair plus Depth; Traditional computes it from (0, 0) with ColumnIndex+Depth.
    /// Nested shapes scale ColumnIndex+Depth by the parent's Offset in 4000ths.
    /// </summary>
    public int ResolveWidth()
    {
        if (this.IsDetached())
        {
            return 0;
        }
        if (this.IsNestedDefault())
        {
            CellRange13 parent = (CellRange13) this.Tag;
            int num3 = (int) ((((this.GetProperties().GetLayout().GetColumnIndex() + this.GetProperties().GetLayout().GetDepth()) * parent.Offset()) / 4000f) + 0.5);
            int[] numArray2 = this.ComputeSpans(parent.ResolveLeft(), parent.ResolveRight(), num3);
            return numArray2[0];
        }
        if (this.IsFrozen2())
        {
            return 0;
        }
        if (this.Mode() == AnchorKind2.Dirty)
        {
            return this.GetProperties().GetLayout().GetExtent();
        }
        int y = this.GetProperties().GetLayout().GetDepth();
        int start = 0;
        int end = 0;
        if (this.Mode() == AnchorKind2.Clean)
        {
            start = this.GetProperties().GetLayout().GetGroupLevel();
            end = this.GetProperties().GetLayout().GetColumnIndex();
        }
        else
        {
            y += this.GetProperties().GetLayout().GetColumnIndex();
        }
        int[] numArray = this.ComputeSpans(start, end, y);
        return numArray[0];
    }

    public void ApplyScale(int value)
    {
        NameValidator2.ValidateVertical(value);
        if (this.IsDetached() || this.IsNestedDefault() || this.IsFrozen2())
        {
            return;
        }
        // Height is read before the mode switch so it reflects the shape's current layout, not the
        // Clean intermediate.
        int height = this.ResolveHeight();
        AnchorKind2 mode = this.Mode();
        this.ApplyMode(AnchorKind2.Clean);
        int y = this.GetProperties().GetLayout().GetDepth();
        // The scaled pair replaces the start pair (GroupLevel, ColumnIndex) while Depth stays as
        // the size, so restoring the mode moves the end pair with it.
        int[] numArray = this.ComputeScaledSpans(value, height, y);
        this.GetProperties().GetLayout().SetGroupLevel(numArray[0]);
        this.GetProperties().GetLayout().SetColumnIndex(numArray[1]);
        this.ApplyMode(mode);
    }

    /// <summary>
    /// Same computation as ResolveWidth but returns the second element of the end pair, which Dirty
    /// stores directly in Depth.
    /// </summary>
    public int ResolveHeight()
    {
        if (this.IsDetached())
        {
            return 0;
        }
        if (this.IsNestedDefault())
        {
            CellRange13 parent = (CellRange13) this.Tag;
            int num2 = (int) ((((this.GetProperties().GetLayout().GetColumnIndex() + this.GetProperties().GetLayout().GetDepth()) * parent.Offset()) / 4000f) + 0.5);
            int[] numArray = this.ComputeSpans(parent.ResolveLeft(), parent.ResolveRight(), num2);
            return numArray[1];
        }
        if (this.IsFrozen2())
        {
            return 0;
        }
        if (this.Mode() == AnchorKind2.Dirty)
        {
            return this.GetProperties().GetLayout().GetDepth();
        }
        int y = this.GetProperties().GetLayout().GetDepth();
        int start = 0;
        int end = 0;
        if (this.Mode() == AnchorKind2.Clean)
        {
            start = this.GetProperties().GetLayout().GetGroupLevel();
            end = this.GetProperties().GetLayout().GetColumnIndex();
        }
        else
        {
            y += this.GetProperties().GetLayout().GetColumnIndex();
        }
        int[] numArray2 = this.ComputeSpans(start, end, y);
        return numArray2[1];
    }
}
