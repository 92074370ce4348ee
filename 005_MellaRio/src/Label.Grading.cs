/*
 * Lays out chart axis labels and titles. Helpers shrink label counts and intervals, pick rotation
 * angles from an axis's side and primary flag, and rotate titles and label frames. They also place
 * title frames by docking them to an edge of a shrinking area, setting them beside the plot area,
 * or centering them along it. Each placement helper first inverts its vertical flag when the axis
 * direction is Rotate90 or Rotate270, and the static EdgeMargin and ItemSpacing are gaps shared by
 * that code. BlendColor lowers a color's channels by an amount tied to their sum, and
 * InterpolateValue maps an axis crossing to a pixel offset, writing the clamped crossing back to
 * the axis.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Minimum gap between a title and the chart edge in AlignToTopLeft, used both in the room test
    /// and when a movable title is pulled in from the edge.
    /// </summary>
    public static int EdgeMargin;
    /// <summary>
    /// Gap that DockToEdge removes from the area after each docked title, on top of the title's own
    /// width or height.
    /// </summary>
    public static int ItemSpacing;

    /// <summary>
    /// Returns the color with its channels lowered by about their sum divided by 42; a color with
    /// any zero channel, or whose channels sum to 30 or less, comes back unchanged.
    /// </summary>
    private static Color BlendColor(Color color)
    {
        ColorComponent red = new ColorComponent("", color.R);
        ColorComponent green = new ColorComponent("", color.G);
        ColorComponent blue = new ColorComponent("", color.B);

        if (red.GetValue() != 0 && green.GetValue() != 0 && blue.GetValue() != 0)
        {
            ArrayList components = new ArrayList();
            components.Add(red);
            components.Add(green);
            components.Add(blue);
            // Sort uses ColorComponent's own ordering; the code then treats entry 0 as the
            // smallest, since its value becomes minimum, and the result is still read from red,
            // green and blue.
            components.Sort();

            ColorComponent lowest = (ColorComponent)components[0];
            ColorComponent middle = (ColorComponent)components[1];
            ColorComponent highest = (ColorComponent)components[2];
            int minimum = lowest.GetValue();
            foreach (ColorComponent component in components)
            {
                // Each offset is the first entry's value minus the channel's own, so the first
                // entry gets 0 and, with an ascending order, the others get a non-positive gap.
                component.SetOffset(minimum - component.GetValue());
            }

            int divisor = 42;
            int total = lowest.GetValue() + middle.GetValue() + highest.GetValue();
            int totalOffset = lowest.GetOffset() + middle.GetOffset() + highest.GetOffset();
            // Example (60, 120, 200): total is 380, 380 / 42 is about 9.05, so reduction is 9;
            // offsets are 0, -60 and -140, making totalOffset -200.
            int reduction = ShapeGeometry2.RoundToInt((float)total / (float)divisor);

            if (total > 30)
            {
                // A nonzero offset on the last entry means the channels differ; equal channels
                // take the even split in the else branch.
                if (highest.GetOffset() != 0)
                {
                    // The smallest channel loses exactly 1 here, whatever the reduction.
                    lowest.SetValue(lowest.GetValue() - 1);
                    reduction--;

                    if (middle.GetOffset() != 0)
                    {
                        // The middle channel takes a share of the remaining reduction in
                        // proportion to its offset, the two negative offsets cancelling; in the
                        // example 60 / 200 × 8 = 2.4, ceiled to 3, so middle goes 120 to 117 and
                        // reduction drops to 5.
                        int share = ShapeGeometry2.CeilingToInt((float)middle.GetOffset() / (float)totalOffset * reduction);
                        middle.SetValue(middle.GetValue() - share);
                        reduction -= share;
                    }
                    else
                    {
                        middle.SetValue(middle.GetValue() - 1);
                        reduction--;
                    }

                    // What is left goes to the last channel, which loses at least 1; the example
                    // ends at (59, 117, 195).
                    if (reduction > 0)
                        highest.SetValue(highest.GetValue() - reduction);
                    else
                        highest.SetValue(highest.GetValue() - 1);
                }
                else
                {
                    // reduction / 3 is integer division done before CeilingToInt, so three
                    // channels of 100 (reduction 300 / 42 rounded to 7) each drop by 2.
                    int share = ShapeGeometry2.CeilingToInt(reduction / 3);
                    lowest.SetValue(lowest.GetValue() - share);
                    middle.SetValue(middle.GetValue() - share);
                    highest.SetValue(highest.GetValue() - share);
                }
            }
        }

        return Color.FromArgb(red.GetValue(), green.GetValue(), blue.GetValue());
    }

    /// <summary>
    /// Runs ShrinkElement on five axes, the series axis included, each independently of the others.
    /// </summary>
    internal static void ShrinkAll(ChartModel chart)
    {
        ShrinkElement(chart.GetPrimaryCategoryAxis());
        ShrinkElement(chart.GetSecondaryCategoryAxis());
        ShrinkElement(chart.GetPrimaryValueAxis());
        ShrinkElement(chart.GetSecondaryValueAxis());
        ShrinkElement(chart.GetSeriesAxis());
    }

    private static void ShrinkElement(AxisScale axis)
    {
        LabelStyle style = axis.GetLabelStyle();
        // The interval grows one step per 3 points of truncated font size: 10pt gives (10 - 1) / 3
        // + 1 = 4, 13pt gives 5.
        axis.SetLabelInterval(((int)style.GetFont().Size - 1) / 3 + 1);
        // Count becomes 70% of the maximum, rounded to nearest: a maximum of 10 gives 7, a maximum
        // of 3 gives 2.6, truncated to 2.
        axis.SetLabelCount((int)(axis.GetMaxLabelCount() * 0.7f + 0.5f));

        // Rounding can land on the maximum itself (1 × 0.7 + 0.5 gives 1), so one is taken off to
        // keep the count below it.
        if (axis.GetLabelCount() == axis.GetMaxLabelCount())
            axis.SetLabelCount(axis.GetMaxLabelCount() - 1);

        // This floor runs last, so a maximum of 1 or 0 ends with a count of 1.
        if (axis.GetLabelCount() < 1)
            axis.SetLabelCount(1);
    }

    /// <summary>
    /// True only for the fifteen kinds listed; any other TokenKind returns false.
    /// </summary>
    internal static bool IsStringType(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.String:
            case TokenKind.StringLiteral:
            case TokenKind.QuotedString:
            case TokenKind.StringReference:
            case TokenKind.StringArray:
            case TokenKind.StringRange:
            case TokenKind.Text:
            case TokenKind.TextLiteral:
            case TokenKind.TextReference:
            case TokenKind.Label:
            case TokenKind.LabelReference:
            case TokenKind.LabelRange:
            case TokenKind.Name:
            case TokenKind.NameReference:
            case TokenKind.NameRange:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Sets the title to 90 degrees only when the axis, after the direction swap, is vertical and
    /// its title reports IsRotatable.
    /// </summary>
    private static void RotateShape(AxisScale axis, bool vertical)
    {
        axis.GetChart();
        // A 90 or 270 direction turns the axis a quarter turn, so the caller's vertical flag is
        // inverted; the methods below repeat this swap.
        if (axis.GetDirection() == AnchorMode2.Rotate90 || axis.GetDirection() == AnchorMode2.Rotate270)
            vertical = !vertical;

        if (!vertical)
            return;

        if (!axis.GetTitle().IsRotatable)
            return;

        axis.GetTitle().SetRotation(90);
    }

    /// <summary>
    /// Same decision as RotateShape, applied to the label frame and gated by its CanRotate.
    /// </summary>
    private static void RotateShapeText(AxisScale axis, bool vertical)
    {
        axis.GetChart();
        if (axis.GetDirection() == AnchorMode2.Rotate90 || axis.GetDirection() == AnchorMode2.Rotate270)
            vertical = !vertical;

        if (!vertical)
            return;

        if (!axis.GetLabelFrame().CanRotate())
            return;

        axis.GetLabelFrame().SetRotation(90);
    }

    /// <summary>
    /// Places the title against one edge of area and shrinks area by the title's extent plus
    /// ItemSpacing; area is passed by reference, so repeated calls stack titles inward. Example:
    /// area X 0, width 500, title width 20, ItemSpacing 5 puts a primary vertical title at X 0 and
    /// leaves area at X 25, width 475.
    /// </summary>
    private static void DockToEdge(AxisScale axis, ref Rectangle area, bool vertical, Size titleSize)
    {
        Size size = new Size(titleSize.Width, titleSize.Height);
        axis.GetChart();
        if (axis.GetDirection() == AnchorMode2.Rotate90 || axis.GetDirection() == AnchorMode2.Rotate270)
            vertical = !vertical;

        // Vertical axes take the left edge when primary and the right when secondary; horizontal
        // axes take the bottom when primary and the top when secondary.
        if (vertical)
        {
            if (axis.IsPrimary)
            {
                axis.GetTitle().GetFrame().Bounds.X = area.X;
                area.X += size.Width + ItemSpacing;
                area.Width -= size.Width + ItemSpacing;
            }
            else
            {
                axis.GetTitle().GetFrame().Bounds.X = area.Right - size.Width;
                area.Width -= size.Width + ItemSpacing;
            }
        }
        else
        {
            if (axis.IsPrimary)
            {
                axis.GetTitle().GetFrame().Bounds.Y = area.Bottom - size.Height;
                area.Height -= size.Height + ItemSpacing;
            }
            else
            {
                axis.GetTitle().GetFrame().Bounds.Y = area.Y;
                area.Y += size.Height + ItemSpacing;
                area.Height -= size.Height + ItemSpacing;
            }
        }

        // Size is set last from the copy of titleSize, so every branch leaves the frame at the
        // given size.
        axis.GetTitle().GetFrame().Bounds.Size = size;
    }

    /// <summary>
    /// Places the title just outside the plot area on the axis side, choosing by the room between
    /// plot area and chart edge, then clamps the frame into the chart; it reads the frame's current
    /// size, so that size must already be set.
    /// </summary>
    private static void AlignToTopLeft(AxisScale axis, Rectangle plotArea, bool vertical)
    {
        Size size = new Size(axis.GetTitle().GetFrame().Bounds.Size.Width, axis.GetTitle().GetFrame().Bounds.Size.Height);
        ChartModel chart = axis.GetChart();
        if (axis.GetDirection() == AnchorMode2.Rotate90 || axis.GetDirection() == AnchorMode2.Rotate270)
            vertical = !vertical;

        if (vertical)
        {
            if (axis.IsPrimary)
            {
                // On the left all three cases give plotArea.X - size.Width; a negative result is
                // pulled to 0 by the clamp at the end.
                if (plotArea.X >= size.Width + EdgeMargin)
                    axis.GetTitle().GetFrame().Bounds.X = plotArea.X - size.Width;
                else if (axis.GetTitle().GetFrame().CanMoveHorizontally())
                    axis.GetTitle().GetFrame().Bounds.X = plotArea.X - size.Width;
                else
                    axis.GetTitle().GetFrame().Bounds.X = plotArea.X - size.Width;
            }
            else
            {
                Rectangle chartBounds = chart.GetBounds();
                // With less than width plus EdgeMargin to the right of the plot area, a movable
                // title is pulled in to EdgeMargin from the chart's right edge; otherwise it sits
                // at plotArea.Right.
                if (chartBounds.Right - plotArea.Right >= size.Width + EdgeMargin)
                    axis.GetTitle().GetFrame().Bounds.X = plotArea.Right;
                else if (axis.GetTitle().GetFrame().CanMoveHorizontally())
                    axis.GetTitle().GetFrame().Bounds.X = chart.GetBounds().Right - size.Width - EdgeMargin;
                else
                    axis.GetTitle().GetFrame().Bounds.X = plotArea.Right;
            }
        }
        else
        {
            if (axis.IsPrimary)
            {
                Rectangle chartBounds = chart.GetBounds();
                // Same test below the plot area for a primary horizontal title, measured against
                // the chart's bottom.
                if (chartBounds.Bottom - plotArea.Bottom >= size.Height + EdgeMargin)
                    axis.GetTitle().GetFrame().Bounds.Y = plotArea.Bottom;
                else if (axis.GetTitle().GetFrame().CanMoveVertically())
                    axis.GetTitle().GetFrame().Bounds.Y = chart.GetBounds().Bottom - size.Height - EdgeMargin;
                else
                    axis.GetTitle().GetFrame().Bounds.Y = plotArea.Bottom;
            }
            else
            {
                // Above the plot area, a movable title without room moves to Y = EdgeMargin.
                if (plotArea.Y >= size.Height + EdgeMargin)
                    axis.GetTitle().GetFrame().Bounds.Y = plotArea.Y - size.Height;
                else if (axis.GetTitle().GetFrame().CanMoveVertically())
                    axis.GetTitle().GetFrame().Bounds.Y = EdgeMargin;
                else
                    axis.GetTitle().GetFrame().Bounds.Y = plotArea.Y - size.Height;
            }
        }

        // Only one side is corrected per axis: a left edge below 0 goes to 0, otherwise a right
        // edge past the chart width is pulled back by the frame's width.
        if (axis.GetTitle().GetFrame().Bounds.X < 0)
            axis.GetTitle().GetFrame().Bounds.X = 0;
        else if (axis.GetTitle().GetFrame().Bounds.Right > chart.GetWidth())
            axis.GetTitle().GetFrame().SetLeft(chart.GetWidth() - axis.GetTitle().GetFrame().Bounds.Width);

        if (axis.GetTitle().GetFrame().Bounds.Y < 0)
            axis.GetTitle().GetFrame().Bounds.Y = 0;
        else if (axis.GetTitle().GetFrame().Bounds.Bottom > chart.GetHeight())
            axis.GetTitle().GetFrame().Bounds.Y = chart.GetHeight() - axis.GetTitle().GetFrame().Bounds.Height;
    }

    /// <summary>
    /// Centers the title along the plot area: Y over its height for vertical axes, X over its width
    /// for horizontal ones. Example: plot Y 40, height 300, title height 100 gives 40 + 200 / 2 =
    /// 140.
    /// </summary>
    private static void AlignToCenter(AxisScale axis, bool vertical, Rectangle plotArea)
    {
        axis.GetChart();
        if (axis.GetDirection() == AnchorMode2.Rotate90 || axis.GetDirection() == AnchorMode2.Rotate270)
            vertical = !vertical;

        if (vertical)
        {
            axis.GetTitle().GetFrame().Bounds.Y = plotArea.Y + (plotArea.Height - axis.GetTitle().GetFrame().Bounds.Height) / 2;
            // A title taller than the plot area would start before it, so it is pinned to
            // plotArea.Y; a 400-high title over the same area computes -10 and becomes 40.
            if (axis.GetTitle().GetFrame().Bounds.Y < plotArea.Y)
                axis.GetTitle().GetFrame().Bounds.Y = plotArea.Y;
        }
        else
        {
            axis.GetTitle().GetFrame().Bounds.X = plotArea.X + (plotArea.Width - axis.GetTitle().GetFrame().Bounds.Width) / 2;
            if (axis.GetTitle().GetFrame().Bounds.X < plotArea.X)
                axis.GetTitle().GetFrame().Bounds.X = plotArea.X;
        }
    }

    /// <summary>
    /// Covers the four category and value axes; the series axis is not touched here.
    /// </summary>
    private static void NormalizeGroup(ChartModel chart)
    {
        NormalizeAlignment(chart.GetPrimaryCategoryAxis());
        NormalizeAlignment(chart.GetPrimaryValueAxis());
        NormalizeAlignment(chart.GetSecondaryCategoryAxis());
        NormalizeAlignment(chart.GetSecondaryValueAxis());
    }

    /// <summary>
    /// The angle depends only on side and primary flag: Top and Bottom give None for primary and
    /// UpsideDown for secondary, Left and Right give CounterClockwise for primary and Clockwise for
    /// secondary; any other alignment leaves the angle unchanged.
    /// </summary>
    private static void NormalizeAlignment(AxisScale axis)
    {
        if (axis.GetAlignment() == AlignmentKind5.Top)
        {
            if (!axis.IsPrimary)
                axis.SetRotationAngle(RotationAngle.UpsideDown);
            else
                axis.SetRotationAngle(RotationAngle.None);
        }

        if (axis.GetAlignment() == AlignmentKind5.Bottom)
        {
            if (!axis.IsPrimary)
                axis.SetRotationAngle(RotationAngle.UpsideDown);
            else
                axis.SetRotationAngle(RotationAngle.None);
        }

        if (axis.GetAlignment() == AlignmentKind5.Left)
        {
            if (!axis.IsPrimary)
                axis.SetRotationAngle(RotationAngle.Clockwise);
            else
                axis.SetRotationAngle(RotationAngle.CounterClockwise);
        }

        if (axis.GetAlignment() == AlignmentKind5.Right)
        {
            if (!axis.IsPrimary)
                axis.SetRotationAngle(RotationAngle.Clockwise);
            else
                axis.SetRotationAngle(RotationAngle.CounterClockwise);
        }
    }

    /// <summary>
    /// Returns start plus the crossing's fraction of the axis range times length; as a side effect
    /// the axis's CrossesAt is clamped into the range and stored back.
    /// </summary>
    internal static float InterpolateValue(AxisScale axis, int start, int length, bool reverse)
    {
        float result = 0f;
        bool measureFromMinimum;
        // reverse inverts the axis's own reversal, so the two act as an exclusive or choosing
        // which end the fraction is measured from.
        if (reverse)
            measureFromMinimum = !axis.IsReversed();
        else
            measureFromMinimum = axis.IsReversed();

        // On a logarithmic axis all three values are clamped and interpolated in log space, and
        // the crossing is converted back before it is stored.
        double cross = axis.IsLogarithmic() ? axis.ToLogScale(axis.GetCrossesAt()) : axis.GetCrossesAt();
        double maximum = axis.IsLogarithmic() ? axis.ToLogScale(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.IsLogarithmic() ? axis.ToLogScale(axis.GetMinimum()) : axis.GetMinimum();

        // A Maximum cross mode ignores the stored crossing and uses the top of the range.
        if (axis.GetCrossMode() == AnchorMode.Maximum)
            cross = maximum;

        if (cross > maximum)
            cross = maximum;

        if (cross < minimum)
            cross = minimum;

        axis.SetCrossesAt(axis.IsLogarithmic() ? axis.FromLogScale(cross) : cross);

        // Example: minimum 0, maximum 100, cross 25, start 10, length 200 gives 10 + 0.25 × 200 =
        // 60 from the minimum, or 10 + 0.75 × 200 = 160 from the maximum.
        if (measureFromMinimum)
            result = (float)(start + (cross - minimum) / (maximum - minimum) * length);
        else
            result = (float)(start + (maximum - cross) / (maximum - minimum) * length);

        return result;
    }
}
