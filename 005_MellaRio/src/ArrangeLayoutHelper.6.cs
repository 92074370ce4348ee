/*
 * Derives tick mark sizes from label fonts, sets axis title and tick label rotation, places axis
 * title frames around a layout rectangle, and turns an axis crossing value into a pixel position
 * along another axis. Each title helper first inverts the vertical flag when the title placement
 * is Opposite or Reversed. ReserveTitleSpace shrinks the caller's rectangle by reference and
 * stores the title frame size, which PlaceTitleOutside and CenterTitle then read. Both cross
 * position methods clamp the crossing value into the axis range and write the clamped value back
 * with SetCrossesAt before scaling it linearly into start..start+length.
 */
using System.Drawing;

internal partial class ArrangeLayoutHelper
{
    /// <summary>
    /// Gap used by PlaceTitleOutside between the title and the bounds or the context edge.
    /// </summary>
    public static int DefaultWidth;
    /// <summary>
    /// Extra gap that ReserveTitleSpace removes from the bounds along with the title size.
    /// </summary>
    public static int DefaultDepth;

    /// <summary>
    /// Updates the five axes in the order shown, and every getter must return an axis because the
    /// helper dereferences it.
    /// </summary>
    internal static void UpdateTickMarkSizes(LayoutContext context)
    {
        UpdateTickMarkSizes(context.GetCategoryAxis());
        UpdateTickMarkSizes(context.GetValueAxis());
        UpdateTickMarkSizes(context.GetSeriesAxis());
        UpdateTickMarkSizes(context.GetSecondaryCategoryAxis());
        UpdateTickMarkSizes(context.GetSecondaryValueAxis());
    }

    /// <summary>
    /// Font size 10 gives a major size of (10-1)/3+1 = 4 through integer division and a minor size
    /// of (int)(4*0.7+0.5) = 3. A fractional size such as 12.7 is truncated to 12 first.
    /// </summary>
    private static void UpdateTickMarkSizes(AxisRange axis)
    {
        DataRange2 labelRange = axis.GetLabelRange();
        axis.SetMajorTickSize(((int)labelRange.GetFont().Size - 1) / 3 + 1);
        // Adding 0.5 before the cast rounds positive products to the nearest integer.
        axis.SetMinorTickSize((int)(axis.GetMajorTickSize() * 0.7f + 0.5f));
        // A major size of 1 rounds to a minor size of 1, drops to 0 here, and is raised back to 1
        // by the next check.
        if (axis.GetMinorTickSize() == axis.GetMajorTickSize())
        {
            axis.SetMinorTickSize(axis.GetMajorTickSize() - 1);
        }
        if (axis.GetMinorTickSize() < 1)
        {
            axis.SetMinorTickSize(1);
        }
    }

    /// <summary>
    /// Returns true only for the fifteen kinds listed and false for every other kind.
    /// </summary>
    internal static bool UsesDepth(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Kind6:
            case TokenKind.Kind7:
            case TokenKind.Kind8:
            case TokenKind.Kind9:
            case TokenKind.Kind10:
            case TokenKind.Kind11:
            case TokenKind.Kind24:
            case TokenKind.Kind25:
            case TokenKind.Kind26:
            case TokenKind.Kind31:
            case TokenKind.Kind32:
            case TokenKind.Kind33:
            case TokenKind.Kind53:
            case TokenKind.Kind54:
            case TokenKind.Kind55:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Sets a 90 degree rotation only when the effective orientation is vertical and AutoRotate is
    /// set, and otherwise leaves the existing rotation unchanged.
    /// </summary>
    private static void ApplyTitleRotation(AxisRange axis, bool isVertical)
    {
        axis.GetContext();
        if (axis.GetTitlePlacement() == AlignmentMode3.Opposite || axis.GetTitlePlacement() == AlignmentMode3.Reversed)
        {
            isVertical = !isVertical;
        }
        if (isVertical && axis.GetTitle().AutoRotate)
        {
            axis.GetTitle().SetRotation(90);
        }
    }

    /// <summary>
    /// The tick labels are flipped by the title placement, not by a placement of their own, so they
    /// follow the same effective orientation as the title.
    /// </summary>
    private static void ApplyLabelRotation(AxisRange axis, bool isVertical)
    {
        axis.GetContext();
        if (axis.GetTitlePlacement() == AlignmentMode3.Opposite || axis.GetTitlePlacement() == AlignmentMode3.Reversed)
        {
            isVertical = !isVertical;
        }
        if (isVertical && axis.GetTickLabels().HasAutoRotation())
        {
            axis.GetTickLabels().SetRotation(90);
        }
    }

    /// <summary>
    /// Vertical primary titles sit at the left edge, and the bounds move right. Vertical secondary
    /// titles sit at the right edge, and the bounds only narrow. Horizontal primary titles sit at
    /// the bottom, and horizontal secondary titles sit at the top. Example: bounds X=0, Width=400,
    /// title width 20, DefaultDepth 5, vertical primary: the title X is 0, and the bounds become
    /// X=25, Width=375.
    /// </summary>
    private static void ReserveTitleSpace(AxisRange axis, ref Rectangle bounds, bool isVertical, Size titleSize)
    {
        Size size = new Size(titleSize.Width, titleSize.Height);
        axis.GetContext();
        if (axis.GetTitlePlacement() == AlignmentMode3.Opposite || axis.GetTitlePlacement() == AlignmentMode3.Reversed)
        {
            isVertical = !isVertical;
        }
        if (isVertical)
        {
            if (axis.IsPrimary)
            {
                axis.GetTitle().GetFrame().Bounds.X = bounds.X;
                bounds.X += size.Width + DefaultDepth;
                bounds.Width -= size.Width + DefaultDepth;
            }
            else
            {
                axis.GetTitle().GetFrame().Bounds.X = bounds.Right - size.Width;
                bounds.Width -= size.Width + DefaultDepth;
            }
        }
        else
        {
            if (axis.IsPrimary)
            {
                axis.GetTitle().GetFrame().Bounds.Y = bounds.Bottom - size.Height;
                bounds.Height -= size.Height + DefaultDepth;
            }
            else
            {
                axis.GetTitle().GetFrame().Bounds.Y = bounds.Y;
                bounds.Y += size.Height + DefaultDepth;
                bounds.Height -= size.Height + DefaultDepth;
            }
        }
        // The size is stored last, after the position, and PlaceTitleOutside and CenterTitle later
        // read it from the frame.
        axis.GetTitle().GetFrame().Bounds.Size = size;
    }

    /// <summary>
    /// Puts the title just outside the given bounds on the side chosen by orientation and
    /// IsPrimary, pulling it back inside the context edge when the frame keeps inside and there is
    /// too little room.
    /// </summary>
    private static void PlaceTitleOutside(AxisRange axis, Rectangle bounds, bool isVertical)
    {
        Size size = axis.GetTitle().GetFrame().Bounds.Size;
        LayoutContext context = axis.GetContext();
        if (axis.GetTitlePlacement() == AlignmentMode3.Opposite || axis.GetTitlePlacement() == AlignmentMode3.Reversed)
        {
            isVertical = !isVertical;
        }
        if (isVertical)
        {
            if (axis.IsPrimary)
            {
                if (axis.GetTitle().GetFrame().KeepsInsideHorizontally())
                {
                    axis.GetTitle().GetFrame().Bounds.X = bounds.X - size.Width;
                }
                else
                {
                    axis.GetTitle().GetFrame().Bounds.X = bounds.X - size.Width - DefaultWidth;
                }
            }
            else
            {
                // Example: context right 500, bounds right 490, title width 20, DefaultWidth 4,
                // frame keeps inside. The room is 10, which is less than 24, so X becomes 476.
                if (context.GetRight() - bounds.Right >= size.Width + DefaultWidth || !axis.GetTitle().GetFrame().KeepsInsideHorizontally())
                {
                    axis.GetTitle().GetFrame().Bounds.X = bounds.Right;
                }
                else
                {
                    axis.GetTitle().GetFrame().Bounds.X = context.GetRight() - size.Width - DefaultWidth;
                }
            }
        }
        else
        {
            if (axis.IsPrimary)
            {
                // Below the bounds when the space down to the context bottom fits the title plus
                // the gap, or when the frame does not keep inside vertically.
                if (context.GetBottom() - bounds.Bottom >= size.Height + DefaultWidth || !axis.GetTitle().GetFrame().KeepsInsideVertically())
                {
                    axis.GetTitle().GetFrame().Bounds.Y = bounds.Bottom;
                }
                else
                {
                    axis.GetTitle().GetFrame().Bounds.Y = context.GetBottom() - size.Height - DefaultWidth;
                }
            }
            else
            {
                // The room above is measured from zero rather than from a context edge, so the
                // fallback position is Y = DefaultWidth.
                if (bounds.Y >= size.Height + DefaultWidth || !axis.GetTitle().GetFrame().KeepsInsideVertically())
                {
                    axis.GetTitle().GetFrame().Bounds.Y = bounds.Y - size.Height;
                }
                else
                {
                    axis.GetTitle().GetFrame().Bounds.Y = DefaultWidth;
                }
            }
        }
    }

    /// <summary>
    /// Centres the title along its axis on the plot frame with integer division. Example: plot
    /// Y=50, height 300, title height 41 gives Y = 50 + 259/2 = 179.
    /// </summary>
    private static void CenterTitle(AxisRange axis, bool isVertical)
    {
        LayoutContext context = axis.GetContext();
        if (axis.GetTitlePlacement() == AlignmentMode3.Opposite || axis.GetTitlePlacement() == AlignmentMode3.Reversed)
        {
            isVertical = !isVertical;
        }
        if (isVertical)
        {
            axis.GetTitle().GetFrame().Bounds.Y = context.GetPlotFrame().Bounds.Y + (context.GetPlotFrame().Bounds.Height - axis.GetTitle().GetFrame().Bounds.Height) / 2;
        }
        else
        {
            axis.GetTitle().GetFrame().Bounds.X = context.GetPlotFrame().Bounds.X + (context.GetPlotFrame().Bounds.Width - axis.GetTitle().GetFrame().Bounds.Width) / 2;
        }
    }

    internal static float ComputeValueCrossPosition(AxisRange axis, int start, int length, bool isHorizontal)
    {
        float position = 0f;
        // Forward means a horizontal axis that is not reversed or a vertical axis that is
        // reversed, and forward positions grow from the minimum.
        bool forward = isHorizontal ? !axis.IsReversed() : axis.IsReversed();

        // On a log scale, the value and both limits are converted by MathHelper.ToLog before
        // clamping, and the clamped value is converted back with FromLog when stored.
        double value = axis.IsLogScale() ? MathHelper.ToLog(axis.GetCrossesAt()) : axis.GetCrossesAt();
        double maximum = axis.IsLogScale() ? MathHelper.ToLog(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.IsLogScale() ? MathHelper.ToLog(axis.GetMinimum()) : axis.GetMinimum();

        // Maximum cross mode ignores the stored crossing value and uses the maximum.
        if (axis.GetCrossMode() == Alignment2.Maximum)
        {
            value = maximum;
        }
        if (value > maximum)
        {
            value = maximum;
        }
        if (value < minimum)
        {
            value = minimum;
        }
        axis.SetCrossesAt(axis.IsLogScale() ? MathHelper.FromLog(value) : value);

        // Example: minimum 0, maximum 100, value 25, start 10, length 200. Forward gives 10 +
        // 0.25*200 = 60, and reverse gives 10 + 0.75*200 = 160.
        if (forward)
        {
            position = (float)(start + (value - minimum) / (maximum - minimum) * length);
        }
        else
        {
            position = (float)(start + (maximum - value) / (maximum - minimum) * length);
        }
        return position;
    }

    internal static float ComputeCategoryCrossPosition(AxisRange axis, int start, int length, bool isHorizontal, SeriesCollection series)
    {
        // Without series there is nothing to cross, so the position is 0.
        if (series.Count == 0)
        {
            return 0f;
        }
        float position = 0f;
        bool backward = isHorizontal ? axis.IsReversed() : !axis.IsReversed();
        LayoutContext context = axis.GetContext();

        // Date axes measure the crossing in base units counted by Arithmetic.CountUnits from the
        // minimum, using the context's 1904 date setting.
        if (axis.GetAxisKind() == Alignment3.Date)
        {
            ScaleInfo unit = axis.GetBaseUnit();
            int maximum = (int)axis.GetMaximum();
            int minimum = (int)axis.GetMinimum();
            int unitCount = 0;
            // Between-category layout or bar series extend the maximum by one base unit, so the
            // last date gets a full slot.
            if (axis.IsBetweenCategories() || context.HasBarSeries())
            {
                maximum = Arithmetic.AddInterval(unit, unit, 1, maximum, context.Uses1904Dates());
                unitCount = Arithmetic.CountUnits(unit, maximum, minimum, axis.GetContext().Uses1904Dates());
            }
            else
            {
                unitCount = Arithmetic.CountUnits(unit, maximum, minimum, axis.GetContext().Uses1904Dates());
                // Keeps the unit count from being 0 when minimum and maximum fall in the same
                // unit, because it is used as a divisor.
                if (unitCount == 0)
                {
                    unitCount = 1;
                }
            }

            // The crossing value is passed through AlignToUnit with the base unit before clamping,
            // and the clamped value is stored back.
            int crossValue = Arithmetic.AlignToUnit(unit, (int)axis.GetCrossesAt(), context.Uses1904Dates());
            if (axis.GetCrossMode() == Alignment2.Maximum)
            {
                crossValue = maximum;
            }
            if (crossValue > maximum)
            {
                crossValue = maximum;
            }
            else if (crossValue < minimum)
            {
                crossValue = minimum;
            }
            axis.SetCrossesAt(crossValue);

            if (backward)
            {
                position = start + length - (float)Arithmetic.CountUnits(unit, crossValue, minimum, axis.GetContext().Uses1904Dates()) / (float)unitCount * length;
            }
            else
            {
                position = start + (float)Arithmetic.CountUnits(unit, crossValue, minimum, axis.GetContext().Uses1904Dates()) / (float)unitCount * length;
            }
            return position;
        }

        // The slot count is the largest category data count, plus one for between-category layout
        // or bar series, and is at least 2 so that categoryCount-1 is never zero.
        int categoryCount = GetMaxCount(series.GetCategoryData());
        if (axis.IsBetweenCategories() || context.HasBarSeries())
        {
            categoryCount++;
        }
        if (categoryCount <= 1)
        {
            categoryCount = 2;
        }

        double category = axis.GetCrossesAt();
        if (axis.GetCrossMode() == Alignment2.Maximum)
        {
            category = categoryCount;
        }
        if (category > categoryCount)
        {
            category = categoryCount;
        }
        else if (category < 1)
        {
            category = 1;
        }

        // Only the first series decides whether the axis is positioned by category index or by
        // value.
        if (!series.GetItem(0).UsesValueAxis())
        {
            axis.SetCrossesAt(category);
            if (backward)
            {
                // Example: 4 categories between ticks gives 5 slots. A crossing at 2 with start 0
                // and length 400 lands at 300 when backward and at (2-1)/4*400 = 100 otherwise.
                position = (float)(start + (categoryCount - category) / (categoryCount - 1) * length);
            }
            else
            {
                position = (float)(start + (category - 1) / (categoryCount - 1) * length);
            }
            return position;
        }

        // Value-scaled category axes repeat the value axis clamping and log conversion, but the
        // direction uses the opposite orientation rule.
        double value = axis.IsLogScale() ? MathHelper.ToLog(axis.GetCrossesAt()) : axis.GetCrossesAt();
        double upper = axis.IsLogScale() ? MathHelper.ToLog(axis.GetMaximum()) : axis.GetMaximum();
        double lower = axis.IsLogScale() ? MathHelper.ToLog(axis.GetMinimum()) : axis.GetMinimum();

        if (axis.GetCrossMode() == Alignment2.Maximum)
        {
            value = upper;
        }
        if (value > upper)
        {
            value = upper;
        }
        if (value < lower)
        {
            value = lower;
        }
        axis.SetCrossesAt(axis.IsLogScale() ? MathHelper.FromLog(value) : value);

        if (backward)
        {
            position = (float)(start + (upper - value) / (upper - lower) * length);
        }
        else
        {
            position = (float)(start + (value - lower) / (upper - lower) * length);
        }
        return position;
    }
}
