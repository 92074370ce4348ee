/*
 * Exposes where a ChartShape sits and how large it is as integer properties that read and write
 * fields of the CellLayout returned by GetProperties().awxj(). Most getters choose a branch by
 * testing fsj(), IsNestedDefault() and IsFrozen2(), then Mode(). Each branch either returns a
 * stored field as is, scales it as a fraction of 4000 rounded by adding 0.5, or combines several
 * fields through helpers such as fsj, fsg, fvj and MeasureSpan. Every setter ignores writes while
 * IsNestedDefault() is true, and several switch the mode to BoundedInside for the write and put
 * the saved mode back afterwards. The double, points and inches properties only convert units and
 * then go through the integer Size, Offset, Length and Gap properties.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartShape
{
    /// <summary>
    /// The nested-default path and the general path both return element 0 of the pair that
    /// fsj(start, row, span) yields; RowHeight takes element 1 of the same call.
    /// </summary>
    public int ColumnWidth
    {
        get
        {
            if (fsj())
            {
                return 0;
            }
            if (IsNestedDefault())
            {
                // Tag must hold a CellRange13 in this state, otherwise the cast throws
                // InvalidCastException.
                CellRange13 range = (CellRange13)Tag;
                // Row index plus span count is scaled by range.fvh() over 4000 and rounded half
                // up; e.g. row index 1000, span 1000 and fvh() 400 give 2000 * 400 / 4000 = 200,
                // and 200.5 truncates to 200.
                int extent = (int)((GetProperties().awxj().GetRowIndex() + GetProperties().awxj().GetSpanCount()) * range.fvh() / 4000f + 0.5);
                int[] nestedSpans = fsj(range.fut(), range.fuv(), extent);
                return nestedSpans[0];
            }
            if (IsFrozen2())
            {
                return 0;
            }
            // In DataOnly mode the stored end offset is returned directly, without calling fsj.
            if (Mode() == AnchorKind2.DataOnly)
            {
                return GetProperties().awxj().GetEndOffset();
            }
            // Only BoundedInside passes the stored start offset and row index; any other mode
            // passes zeros and folds the row index into the span, so row index 300 and span 700
            // become fsj(0, 0, 1000).
            int start = 0;
            int row = 0;
            int span = GetProperties().awxj().GetSpanCount();
            if (Mode() == AnchorKind2.BoundedInside)
            {
                start = GetProperties().awxj().GetStartOffset();
                row = GetProperties().awxj().GetRowIndex();
            }
            else
            {
                span += GetProperties().awxj().GetRowIndex();
            }
            int[] spans = fsj(start, row, span);
            return spans[0];
        }
        set
        {
            // Values below 0 or above CellLayout.DefaultHeight are dropped silently, neither
            // clamped nor thrown, and so are writes in the fsj(), nested-default and frozen
            // states.
            if (value < 0)
            {
                return;
            }
            if (value > CellLayout.DefaultHeight)
            {
                return;
            }
            if (fsj())
            {
                return;
            }
            if (IsNestedDefault())
            {
                return;
            }
            if (IsFrozen2())
            {
                return;
            }
            // The width is read under the caller's mode, before ApplyMode switches to
            // BoundedInside.
            int width = ResolveWidth();
            AnchorKind2 mode = Mode();
            ApplyMode(AnchorKind2.BoundedInside);
            int depth = GetProperties().awxj().GetDepth();
            // Element 0 of the pair from ftj becomes the group level and element 1 the column
            // index; the saved mode is applied again once both are written.
            int[] spans = ftj(width, value, depth);
            GetProperties().awxj().SetGroupLevel(spans[0]);
            GetProperties().awxj().SetColumnIndex(spans[1]);
            ApplyMode(mode);
        }
    }

    /// <summary>
    /// Mirrors ColumnWidth branch for branch but returns element 1 of the fsj pair, and in DataOnly
    /// mode returns the span count instead of the end offset.
    /// </summary>
    public int RowHeight
    {
        get
        {
            if (fsj())
            {
                return 0;
            }
            if (IsNestedDefault())
            {
                CellRange13 range = (CellRange13)Tag;
                int extent = (int)((GetProperties().awxj().GetRowIndex() + GetProperties().awxj().GetSpanCount()) * range.fvh() / 4000f + 0.5);
                int[] nestedSpans = fsj(range.fut(), range.fuv(), extent);
                return nestedSpans[1];
            }
            if (IsFrozen2())
            {
                return 0;
            }
            if (Mode() == AnchorKind2.DataOnly)
            {
                return GetProperties().awxj().GetSpanCount();
            }
            int start = 0;
            int row = 0;
            int span = GetProperties().awxj().GetSpanCount();
            if (Mode() == AnchorKind2.BoundedInside)
            {
                start = GetProperties().awxj().GetStartOffset();
                row = GetProperties().awxj().GetRowIndex();
            }
            else
            {
                span += GetProperties().awxj().GetRowIndex();
            }
            int[] spans = fsj(start, row, span);
            return spans[1];
        }
        set
        {
            // There is no 0 to DefaultHeight range check here; the value goes to
            // NameValidator2.bbjf before any state test, so that call runs even when the write is
            // then ignored.
            NameValidator2.bbjf(value);
            if (fsj())
            {
                return;
            }
            if (IsNestedDefault())
            {
                return;
            }
            if (IsFrozen2())
            {
                return;
            }
            // The current height is read through the getter under the original mode, before
            // ApplyMode switches to BoundedInside.
            int height = RowHeight;
            AnchorKind2 mode = Mode();
            ApplyMode(AnchorKind2.BoundedInside);
            int span = GetProperties().awxj().GetSpanCount();
            // fsg takes the new value first and the old height second; element 0 becomes the start
            // offset and element 1 the row index.
            int[] spans = fsg(value, height, span);
            GetProperties().awxj().SetStartOffset(spans[0]);
            GetProperties().awxj().SetRowIndex(spans[1]);
            ApplyMode(mode);
        }
    }

    /// <summary>
    /// Combines ColumnWidth and RowHeight through fvj, and returns 0 whenever RowHeight is 0 so fvj
    /// is never called with a zero last argument.
    /// </summary>
    public int Padding
    {
        get
        {
            int column = ColumnWidth;
            int row = RowHeight;
            if (row == 0)
            {
                return 0;
            }
            return fvj(column, 0, column, row);
        }
        set
        {
            // The accepted range is 0 to CellLayout.DefaultWidth inclusive; anything else, or the
            // fsj(), nested-default or frozen states, leaves the shape unchanged.
            if (value < 0)
            {
                return;
            }
            if (value > CellLayout.DefaultWidth)
            {
                return;
            }
            if (fsj())
            {
                return;
            }
            if (IsNestedDefault())
            {
                return;
            }
            if (IsFrozen2())
            {
                return;
            }
            int column = ColumnWidth;
            AnchorKind2 mode = Mode();
            ApplyMode(AnchorKind2.BoundedInside);
            int span = GetProperties().awxj().GetSpanCount();
            // The arguments come in the opposite order to the RowHeight setter, current column
            // width first and new value second, and the results go to the same start offset and
            // row index.
            int[] spans = fsg(column, value, span);
            GetProperties().awxj().SetStartOffset(spans[0]);
            GetProperties().awxj().SetRowIndex(spans[1]);
            ApplyMode(mode);
        }
    }

    /// <summary>
    /// Built like Padding from ResolveWidth(), ResolveHeight() and MeasureSpan, but with no state
    /// checks; a zero height gives 0.
    /// </summary>
    public int Border2
    {
        get
        {
            int width = ResolveWidth();
            int height = ResolveHeight();
            if (height == 0)
            {
                return 0;
            }
            return MeasureSpan(width, 0, width, height);
        }
    }

    public int Size
    {
        get
        {
            if (IsNestedDefault())
            {
                CellRange13 range = (CellRange13)Tag;
                // The span count is a fraction of 4000 of range.fvh(); e.g. span 2000 with fvh()
                // 300 gives 2000 / 4000 * 300 = 150, rounded half up.
                return (int)(GetProperties().awxj().GetSpanCount() / 4000f * range.fvh() + 0.5);
            }
            if (IsFrozen2())
            {
                switch (Mode())
                {
                    case AnchorKind2.BoundedInside:
                        return GetProperties().awxj().GetSpanCount();
                    case AnchorKind2.DataOnly:
                        {
                            WorkbookContext2 context = (WorkbookContext2)GetContext().vyn();
                            // The distance from row index to span count is scaled by the context's
                            // fvh(); a frozen mode other than BoundedInside or DataOnly falls
                            // through to 0.
                            return (int)(context.roc().fvh() * (GetProperties().awxj().GetSpanCount() - GetProperties().awxj().GetRowIndex()) / 4000f + 0.5);
                        }
                }
                return 0;
            }
            // Outside the frozen state, BoundedInside and WholeSheet both expose the raw span
            // count, and any other mode combines start, row, end and span through fvj.
            if (Mode() == AnchorKind2.BoundedInside)
            {
                return GetProperties().awxj().GetSpanCount();
            }
            if (Mode() == AnchorKind2.WholeSheet)
            {
                return GetProperties().awxj().GetSpanCount();
            }
            int start = GetProperties().awxj().GetStartOffset();
            int end = GetProperties().awxj().GetEndOffset();
            int row = GetProperties().awxj().GetRowIndex();
            int span = GetProperties().awxj().GetSpanCount();
            return fvj(start, row, end, span);
        }
        set
        {
            // Writes are ignored in the nested-default state, and in the frozen state for modes
            // other than BoundedInside and DataOnly.
            if (IsNestedDefault())
            {
                return;
            }
            if (IsFrozen2())
            {
                switch (Mode())
                {
                    case AnchorKind2.BoundedInside:
                        GetProperties().awxj().SetSpanCount(value);
                        return;
                    case AnchorKind2.DataOnly:
                        {
                            WorkbookContext2 context = (WorkbookContext2)GetContext().vyn();
                            // Inverse of the frozen DataOnly getter: the value is scaled back to
                            // units of 4000, the row index is added back, and the sum is capped at
                            // 4000 with no lower bound; e.g. value 150, fvh() 300 and row index
                            // 500 give 2000 + 500 = 2500.
                            int scaled = (int)(4000f * value / context.roc().fvh() + 0.5) + GetProperties().awxj().GetRowIndex();
                            CellLayout layout = GetProperties().awxj();
                            layout.SetSpanCount(scaled > 4000 ? 4000 : scaled);
                            return;
                        }
                }
                return;
            }
            if (Mode() == AnchorKind2.BoundedInside)
            {
                GetProperties().awxj().SetSpanCount(value);
                return;
            }
            if (Mode() == AnchorKind2.WholeSheet)
            {
                GetProperties().awxj().SetSpanCount(value);
                return;
            }
            int start = GetProperties().awxj().GetStartOffset();
            int row = GetProperties().awxj().GetRowIndex();
            // fsj splits the new size into an end offset (element 0) and a span count (element 1),
            // and the start offset and row index are left as they were.
            int[] spans = fsj(start, row, value);
            GetProperties().awxj().SetEndOffset(spans[0]);
            GetProperties().awxj().SetSpanCount(spans[1]);
        }
    }

    /// <summary>
    /// ftk converts on read and fsg on write, so every write still obeys the Size setter's state
    /// rules.
    /// </summary>
    public double SizeAsDouble
    {
        get
        {
            return ftk(Size);
        }
        set
        {
            Size = fsg(value);
        }
    }

    public double SizeInPoints
    {
        get
        {
            // Scales Size by 72 over GetSourcePalette().tel(); e.g. if tel() returns 96, a Size of
            // 48 reads as 36, and the setter applies the inverse and rounds half up.
            return Size * 72f / GetSourcePalette().tel();
        }
        set
        {
            Size = (int)(value * GetSourcePalette().tel() / 72d + 0.5);
        }
    }

    /// <summary>
    /// fwu converts on read and fsj on write, around the integer Size.
    /// </summary>
    public double SizeInInches
    {
        get
        {
            return fwu(Size);
        }
        set
        {
            Size = fsj(value);
        }
    }

    /// <summary>
    /// Same structure as Size on the other axis: depth in place of span count, column index in
    /// place of row index, fvm() in place of fvh(), and MeasureSpan and ComputeSpans in place of
    /// fvj and fsj.
    /// </summary>
    public int Offset
    {
        get
        {
            if (IsNestedDefault())
            {
                CellRange13 range = (CellRange13)Tag;
                // Depth as a fraction of 4000 of range.fvm(); e.g. depth 1000 and fvm() 800 give
                // 200.
                return (int)(GetProperties().awxj().GetDepth() * range.fvm() / 4000f + 0.5);
            }
            if (IsFrozen2())
            {
                switch (Mode())
                {
                    case AnchorKind2.BoundedInside:
                        return GetProperties().awxj().GetDepth();
                    case AnchorKind2.DataOnly:
                        {
                            WorkbookContext2 context = (WorkbookContext2)GetContext().vyn();
                            return (int)(context.roc().fvm() * (GetProperties().awxj().GetDepth() - GetProperties().awxj().GetColumnIndex()) / 4000f + 0.5);
                        }
                }
                return 0;
            }
            if (Mode() == AnchorKind2.BoundedInside)
            {
                return GetProperties().awxj().GetDepth();
            }
            if (Mode() == AnchorKind2.WholeSheet)
            {
                return GetProperties().awxj().GetDepth();
            }
            int level = GetProperties().awxj().GetGroupLevel();
            int extent = GetProperties().awxj().GetExtent();
            int column = GetProperties().awxj().GetColumnIndex();
            int depth = GetProperties().awxj().GetDepth();
            return MeasureSpan(level, column, extent, depth);
        }
        set
        {
            if (IsNestedDefault())
            {
                return;
            }
            if (IsFrozen2())
            {
                switch (Mode())
                {
                    case AnchorKind2.BoundedInside:
                        GetProperties().awxj().SetDepth(value);
                        return;
                    case AnchorKind2.DataOnly:
                        {
                            WorkbookContext2 context = (WorkbookContext2)GetContext().vyn();
                            // Adds back the column index that the getter subtracts and caps the
                            // sum at 4000, so reading a value and writing it back returns the same
                            // value, apart from rounding and the cap.
                            int scaled = (int)(4000f * value / context.roc().fvm() + 0.5) + GetProperties().awxj().GetColumnIndex();
                            CellLayout layout = GetProperties().awxj();
                            layout.SetDepth(scaled > 4000 ? 4000 : scaled);
                            return;
                        }
                }
                return;
            }
            if (Mode() == AnchorKind2.BoundedInside)
            {
                GetProperties().awxj().SetDepth(value);
                return;
            }
            if (Mode() == AnchorKind2.WholeSheet)
            {
                GetProperties().awxj().SetDepth(value);
                return;
            }
            int level = GetProperties().awxj().GetGroupLevel();
            int column = GetProperties().awxj().GetColumnIndex();
            // ComputeSpans returns the new extent in element 0 and the new depth in element 1.
            int[] spans = ComputeSpans(level, column, value);
            GetProperties().awxj().SetExtent(spans[0]);
            GetProperties().awxj().SetDepth(spans[1]);
        }
    }

    public double OffsetAsDouble
    {
        get
        {
            return ftk(Offset);
        }
        set
        {
            Offset = fsg(value);
        }
    }

    public double OffsetInPoints
    {
        get
        {
            // Uses the same 72 over tel() factor as SizeInPoints.
            return Offset * 72f / GetSourcePalette().tel();
        }
        set
        {
            Offset = (int)(value * GetSourcePalette().tel() / 72d + 0.5);
        }
    }

    public double OffsetInInches
    {
        get
        {
            return fwu(Offset);
        }
        set
        {
            Offset = fsj(value);
        }
    }

    /// <summary>
    /// The getter has no fsj() or nested-default test; only the frozen state is handled separately.
    /// </summary>
    public int Length
    {
        get
        {
            if (IsFrozen2())
            {
                WorkbookContext2 context = (WorkbookContext2)GetContext().vyn();
                // When frozen, the row index is read as a fraction of 4000 of the context's fvh().
                return (int)(context.roc().fvh() * GetProperties().awxj().GetRowIndex() / 4000f + 0.5);
            }
            CellGrid grid = GetMetrics().lnm();
            // Otherwise the size that agqq reports for ResolveTop() is scaled by ResolveBottom()
            // relative to CellLayout.DefaultWidth.
            int rowSize = grid.agqq(ResolveTop());
            return (int)(rowSize * ResolveBottom() / CellLayout.DefaultWidth + 0.5);
        }
        set
        {
            if (IsNestedDefault())
            {
                return;
            }
            if (IsFrozen2())
            {
                WorkbookContext2 context = (WorkbookContext2)GetContext().vyn();
                // Scaled to units of 4000 and capped there, with no lower bound, before it is
                // stored as the row index.
                int scaled = (int)(value * 4000f / context.roc().fvh() + 0.5);
                if (scaled > 4000)
                {
                    scaled = 4000;
                }
                GetProperties().awxj().SetRowIndex(scaled);
                return;
            }
            CellGrid grid = GetMetrics().lnm();
            int rowSize = grid.agqq(ResolveTop());
            // A value larger than the size at ResolveTop() throws ArgumentException instead of
            // being capped; a value in range is stored through SetRight as its share of
            // CellLayout.DefaultWidth, so 10 on a size of 40 stores a quarter of DefaultWidth,
            // rounded.
            if (rowSize < value)
            {
                throw new ArgumentException(RecordTableEnumerator.b("", 4));
            }
            SetRight((int)(value * CellLayout.DefaultWidth / rowSize + 0.5));
        }
    }

    /// <summary>
    /// ftk converts on read and fsg on write, so the exception rule of the Length setter still
    /// applies.
    /// </summary>
    public double LengthAsDouble
    {
        get
        {
            return ftk(Length);
        }
        set
        {
            Length = fsg(value);
        }
    }

    /// <summary>
    /// fwu converts on read and fsj on write, around the integer Length.
    /// </summary>
    public double LengthInInches
    {
        get
        {
            return fwu(Length);
        }
        set
        {
            Length = fsj(value);
        }
    }

    /// <summary>
    /// Column counterpart of Length: it tests fsj() first, uses the column index and fvm() when
    /// frozen, and otherwise scales agqf at ResolveLeft() by ResolveRight() over
    /// CellLayout.DefaultHeight.
    /// </summary>
    public int Gap
    {
        get
        {
            if (fsj())
            {
                return 0;
            }
            if (IsFrozen2())
            {
                WorkbookContext2 context = (WorkbookContext2)GetContext().vyn();
                return (int)(GetProperties().awxj().GetColumnIndex() * context.roc().fvm() / 4000f + 0.5);
            }
            CellGrid grid = GetMetrics().lnm();
            int columnSize = grid.agqf(ResolveLeft());
            return (int)(columnSize * ResolveRight() / CellLayout.DefaultHeight + 0.5);
        }
        set
        {
            if (IsNestedDefault())
            {
                return;
            }
            if (IsFrozen2())
            {
                WorkbookContext2 context = (WorkbookContext2)GetContext().vyn();
                // Capped at 4000 before it is stored as the column index.
                int scaled = (int)(value * 4000f / context.roc().fvm() + 0.5);
                if (scaled > 4000)
                {
                    scaled = 4000;
                }
                GetProperties().awxj().SetColumnIndex(scaled);
                return;
            }
            CellGrid grid = GetMetrics().lnm();
            int columnSize = grid.agqf(ResolveLeft());
            // As in Length, values above the column size throw, and others are stored through
            // SetBottom as a share of CellLayout.DefaultHeight.
            if (columnSize < value)
            {
                throw new ArgumentException(RecordTableEnumerator.b("", 10));
            }
            SetBottom((int)(value * CellLayout.DefaultHeight / columnSize + 0.5));
        }
    }

    /// <summary>
    /// ftk converts on read and fsg on write, around the integer Gap.
    /// </summary>
    public double GapAsDouble
    {
        get
        {
            return ftk(Gap);
        }
        set
        {
            Gap = fsg(value);
        }
    }

    /// <summary>
    /// fwu converts on read and fsj on write, around the integer Gap.
    /// </summary>
    public double GapInInches
    {
        get
        {
            return fwu(Gap);
        }
        set
        {
            Gap = fsj(value);
        }
    }

    /// <summary>
    /// Read-only: 0 when frozen, the raw column index in WholeSheet mode unless nested-default, and
    /// otherwise MeasureSpan over ResolveLeft() and ResolveRight() from a zero origin.
    /// </summary>
    internal int Margin
    {
        get
        {
            if (IsFrozen2())
            {
                return 0;
            }
            if (Mode() == AnchorKind2.WholeSheet && !IsNestedDefault())
            {
                return GetProperties().awxj().GetColumnIndex();
            }
            return MeasureSpan(0, 0, ResolveLeft(), ResolveRight());
        }
    }
}
