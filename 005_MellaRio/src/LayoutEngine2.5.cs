/*
 * Sets axis tick and label spacing, rotates and positions axis titles, and converts an axis
 * crossing value into a pixel coordinate. ArrangeChildren runs the tick and label adjustment over
 * the chart's five axes. Each title helper first flips its orientation flag for Bar and Bar3D axis
 * kinds, then sets a rotation or writes coordinates straight into the title frame's Bounds. The
 * static EdgeMargin and Gap values are shared by the placement helpers. Both interpolation methods
 * clamp the crossing value into the axis range, write the clamped value back through SetCrossesAt,
 * and map it linearly onto the span from start to start + length.
 */
using System.Collections;
using System.Drawing;

internal partial class LayoutEngine2
{
    /// <summary>
    /// Smallest distance PlaceBesideTarget keeps between a title and the chart edge when it decides
    /// whether the title fits next to its target.
    /// </summary>
    public static int EdgeMargin;

    /// <summary>
    /// Extra spacing DockIntoRectangle removes from the rectangle along with the title's own size.
    /// </summary>
    public static int Gap;

    #region Interface

    internal static void ArrangeChildren(ChartModel chart)
    {
        // The five axes are handled in the same way, so their order does not change the result.
        ArrangeGrid(chart.GetPrimaryCategoryAxis());
        ArrangeGrid(chart.GetSecondaryCategoryAxis());
        ArrangeGrid(chart.GetPrimaryValueAxis());
        ArrangeGrid(chart.GetSecondaryValueAxis());
        ArrangeGrid(chart.GetSeriesAxis());
    }

    private static void ArrangeGrid(ValueAxis axis)
    {
        CellStyle5 style = axis.GetCellStyle();
        // Label spacing grows by one for every three font points, e.g. size 10 gives (10 - 1) / 3
        // + 1 = 4 and size 1 gives 1; the cast drops any fractional point size.
        axis.SetLabelSpacing(((int)style.GetFont().Size - 1) / 3 + 1);
        // Scales the major tick to 70% and rounds to the nearest integer, e.g. 7 becomes (int)(4.9
        // + 0.5) = 5.
        axis.SetMajorTickLength((int)(axis.GetMajorTickLength() * 0.7f + 0.5f));
        if (axis.GetMinorTickLength() == axis.GetMajorTickLength())
        {
            axis.SetMajorTickLength(axis.GetMajorTickLength() - 1);
        }
        if (axis.GetMinorTickLength() < 1)
        {
            axis.SetMajorTickLength(1);
        }
    }

    /// <summary>
    /// Returns true only for the fifteen clustered, stacked and 100%-stacked bar kinds in their
    /// plain, 3D, cylinder, cone and pyramid forms.
    /// </summary>
    internal static bool IsHiddenKind(ElementKind2 kind)
    {
        switch (kind)
        {
            case ElementKind2.BarClustered:
            case ElementKind2.BarStacked:
            case ElementKind2.Bar100PercentStacked:
            case ElementKind2.Bar3DClustered:
            case ElementKind2.Bar3DStacked:
            case ElementKind2.Bar3D100PercentStacked:
            case ElementKind2.CylinderBarClustered:
            case ElementKind2.CylinderBarStacked:
            case ElementKind2.CylinderBar100PercentStacked:
            case ElementKind2.ConeBarClustered:
            case ElementKind2.ConeBarStacked:
            case ElementKind2.ConeBar100PercentStacked:
            case ElementKind2.PyramidBarClustered:
            case ElementKind2.PyramidBarStacked:
            case ElementKind2.PyramidBar100PercentStacked:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Turns the title to 90 degrees only when the orientation flag, after the bar flip, is set and
    /// the title allows automatic rotation. Otherwise the existing rotation is left as it is.
    /// </summary>
    private static void ApplyBorderStyle(ValueAxis axis, bool rotate)
    {
        axis.GetChart();
        if (axis.GetAxisKind() == CellKind4.Bar || axis.GetAxisKind() == CellKind4.Bar3D)
        {
            rotate = !rotate;
        }
        if (rotate && axis.GetTitle().IsAutoRotated)
        {
            axis.GetTitle().SetRotation(90);
        }
    }

    /// <summary>
    /// Follows the same rule as ApplyBorderStyle, but reads and sets the rotation through the axis
    /// text format.
    /// </summary>
    private static void ApplyFrameStyle(ValueAxis axis, bool rotate)
    {
        axis.GetChart();
        if (axis.GetAxisKind() == CellKind4.Bar || axis.GetAxisKind() == CellKind4.Bar3D)
        {
            rotate = !rotate;
        }
        if (rotate && axis.GetTextFormat().IsAutoRotated())
        {
            axis.GetTextFormat().SetRotation(90);
        }
    }

    /// <summary>
    /// Reserves room for the title along one edge of bounds and shrinks bounds by the title size
    /// plus Gap. Example for a non-opposite horizontal axis: bounds Y=0, Height=300, title height
    /// 20 and Gap 4 put the title at Y=0 and leave bounds at Y=24, Height=276.
    /// </summary>
    private static void DockIntoRectangle(ValueAxis axis, ref Rectangle bounds, bool vertical, Size size)
    {
        Size frameSize = new Size(size.Width, size.Height);
        axis.GetChart();
        if (axis.GetAxisKind() == CellKind4.Bar || axis.GetAxisKind() == CellKind4.Bar3D)
        {
            vertical = !vertical;
        }
        if (!vertical)
        {
            if (!axis.IsOpposite)
            {
                axis.GetTitle().GetFrame().Bounds.Y = bounds.Y;
                bounds.Y += frameSize.Height + Gap;
                bounds.Height -= frameSize.Height + Gap;
            }
            else
            {
                // An opposite axis takes the bottom strip, so only the height shrinks and bounds.Y
                // stays where it is.
                axis.GetTitle().GetFrame().Bounds.Y = bounds.Bottom - frameSize.Height;
                bounds.Height -= frameSize.Height + Gap;
            }
        }
        else
        {
            if (!axis.IsOpposite)
            {
                // A non-opposite vertical title takes the right strip, so only the width shrinks.
                axis.GetTitle().GetFrame().Bounds.X = bounds.Right - frameSize.Width;
                bounds.Width -= frameSize.Width + Gap;
            }
            else
            {
                axis.GetTitle().GetFrame().Bounds.X = bounds.X;
                bounds.X += frameSize.Width + Gap;
                bounds.Width -= frameSize.Width + Gap;
            }
        }
        // Only the coordinate on the docking side is set here. The other coordinate is left for a
        // later step such as CenterOnAnchor.
        axis.GetTitle().GetFrame().Bounds.Size = frameSize;
    }

    /// <summary>
    /// Puts the title frame directly beside target without changing the title's size. If the space
    /// between target and the chart edge is smaller than the title plus EdgeMargin, a frame that
    /// can shift is pinned EdgeMargin from that edge. A frame that cannot shift stays against the
    /// target anyway.
    /// </summary>
    private static void PlaceBesideTarget(ValueAxis axis, Rectangle target, bool vertical)
    {
        Size frameSize = new Size(axis.GetTitle().GetFrame().Bounds.Size.Width, axis.GetTitle().GetFrame().Bounds.Size.Height);
        ChartModel chart = axis.GetChart();
        if (axis.GetAxisKind() == CellKind4.Bar || axis.GetAxisKind() == CellKind4.Bar3D)
        {
            vertical = !vertical;
        }
        if (!vertical)
        {
            if (!axis.IsOpposite)
            {
                // Example: target.Y=30, title height 20 and EdgeMargin 5 give 30 >= 25, so the
                // title sits at Y=10. With target.Y=20 it moves to Y=5 if it can shift, or to Y=0
                // if it cannot.
                if (target.Y >= frameSize.Height + EdgeMargin)
                {
                    axis.GetTitle().GetFrame().Bounds.Y = target.Y - frameSize.Height;
                }
                else if (axis.GetTitle().GetFrame().CanShiftVertically())
                {
                    axis.GetTitle().GetFrame().Bounds.Y = EdgeMargin;
                }
                else
                {
                    axis.GetTitle().GetFrame().Bounds.Y = target.Y - frameSize.Height;
                }
            }
            else
            {
                // Measures the free space below the target against the full chart height.
                if (chart.GetHeight() - target.Bottom >= frameSize.Height + EdgeMargin)
                {
                    axis.GetTitle().GetFrame().Bounds.Y = target.Bottom;
                }
                else if (axis.GetTitle().GetFrame().CanShiftVertically())
                {
                    axis.GetTitle().GetFrame().Bounds.Y = chart.GetHeight() - frameSize.Height - EdgeMargin;
                }
                else
                {
                    axis.GetTitle().GetFrame().Bounds.Y = target.Bottom;
                }
            }
        }
        else
        {
            if (!axis.IsOpposite)
            {
                // Measures the free space to the right of the target against the full chart width.
                if (chart.GetWidth() - target.Right >= frameSize.Width + EdgeMargin)
                {
                    axis.GetTitle().GetFrame().Bounds.X = target.Right;
                }
                else if (axis.GetTitle().GetFrame().CanShiftHorizontally())
                {
                    axis.GetTitle().GetFrame().Bounds.X = chart.GetWidth() - frameSize.Width - EdgeMargin;
                }
                else
                {
                    axis.GetTitle().GetFrame().Bounds.X = target.Right;
                }
            }
            else
            {
                // For an opposite vertical axis the title always ends at target.X. The margin is
                // subtracted only when the frame cannot shift horizontally.
                if (axis.GetTitle().GetFrame().CanShiftHorizontally())
                {
                    if (target.X < frameSize.Width + EdgeMargin)
                    {
                        axis.GetTitle().GetFrame().Bounds.X = target.X - frameSize.Width;
                    }
                    else
                    {
                        axis.GetTitle().GetFrame().Bounds.X = target.X - frameSize.Width;
                    }
                }
                else
                {
                    axis.GetTitle().GetFrame().Bounds.X = target.X - frameSize.Width - EdgeMargin;
                }
            }
        }
    }

    /// <summary>
    /// Centres the title on the plot area along the axis direction. Example: plot X=50, width 400
    /// and title width 100 give X = 50 + (400 - 100) / 2 = 200. Integer division drops any odd
    /// pixel.
    /// </summary>
    private static void CenterOnAnchor(ValueAxis axis, bool vertical)
    {
        ChartModel chart = axis.GetChart();
        if (axis.GetAxisKind() == CellKind4.Bar || axis.GetAxisKind() == CellKind4.Bar3D)
        {
            vertical = !vertical;
        }
        if (!vertical)
        {
            axis.GetTitle().GetFrame().Bounds.X = chart.GetPlotArea().Bounds.X + (chart.GetPlotArea().Bounds.Width - axis.GetTitle().GetFrame().Bounds.Width) / 2;
        }
        else
        {
            axis.GetTitle().GetFrame().Bounds.Y = chart.GetPlotArea().Bounds.Y + (chart.GetPlotArea().Bounds.Height - axis.GetTitle().GetFrame().Bounds.Height) / 2;
        }
    }

    /// <summary>
    /// Crossing mode Maximum overrides the stored crossing value. On a log axis the value, maximum
    /// and minimum are all converted to log scale before clamping, and the result is converted back
    /// before it is stored.
    /// </summary>
    internal static float InterpolateValue(ValueAxis axis, int start, int length, bool reverse)
    {
        float position = 0f;
        bool inverted;
        if (!reverse)
        {
            inverted = axis.IsReversed();
        }
        else
        {
            inverted = !axis.IsReversed();
        }
        double value = axis.IsLogScale() ? MathUtil.ToLogScale(axis.GetCrossesAt()) : axis.GetCrossesAt();
        double maxValue = axis.IsLogScale() ? MathUtil.ToLogScale(axis.GetMaximum()) : axis.GetMaximum();
        double minValue = axis.IsLogScale() ? MathUtil.ToLogScale(axis.GetMinimum()) : axis.GetMinimum();
        if (axis.GetCrossesMode() == Level.Maximum)
        {
            value = maxValue;
        }
        if (value > maxValue)
        {
            value = maxValue;
        }
        if (value < minValue)
        {
            value = minValue;
        }
        axis.SetCrossesAt(axis.IsLogScale() ? MathUtil.FromLogScale(value) : value);
        // When the result is not inverted, the maximum maps to start. Example: min 0, max 100,
        // value 25, start 10 and length 200 give 10 + 75 / 100 * 200 = 160, and the inverted case
        // gives 60.
        if (inverted)
        {
            position = (float)(start + (value - minValue) / (maxValue - minValue) * length);
        }
        else
        {
            position = (float)(start + (maxValue - value) / (maxValue - minValue) * length);
        }
        return position;
    }

    /// <summary>
    /// Converts the crossing value into a position along a category axis. It has three cases: date
    /// categories, series that use a value axis, and plain category indices counted from 1. An
    /// empty series collection returns 0 and leaves the axis untouched.
    /// </summary>
    internal static float InterpolateWithTable(ValueAxis axis, int start, int length, bool reverse, SeriesCollection series)
    {
        if (series.Count == 0)
        {
            return 0f;
        }
        float position = 0f;
        bool inverted;
        if (!reverse)
        {
            inverted = axis.IsReversed();
        }
        else
        {
            inverted = !axis.IsReversed();
        }
        ChartModel chart = axis.GetChart();
        if (axis.GetCategoryType() == Orientation3.Date)
        {
            AxisScale unit = axis.GetBaseUnit();
            int maxDate = (int)axis.GetMaximum();
            int minDate = (int)axis.GetMinimum();
            int span = 0;
            // When ticks sit between categories, one base unit is added to the maximum date so the
            // span covers the last category's full width.
            if (axis.IsBetweenTicks() || chart.IsBetweenCategories())
            {
                maxDate = DashPainter.AddDateUnits(unit, unit, 1, maxDate, chart.UsesDate1904());
                span = DashPainter.CalculateDateDifference(unit, maxDate, minDate, axis.GetChart().UsesDate1904());
            }
            else
            {
                span = DashPainter.CalculateDateDifference(unit, maxDate, minDate, axis.GetChart().UsesDate1904());
                // Keeps the divisor nonzero when the minimum and maximum fall in the same unit.
                if (span == 0)
                {
                    span = 1;
                }
            }
            // Snaps the crossing date to the start of its base-unit period before it is clamped.
            int crossDate = DashPainter.GetPeriodStart(unit, (int)axis.GetCrossesAt(), chart.UsesDate1904());
            if (axis.GetCrossesMode() == Level.Maximum)
            {
                crossDate = maxDate;
            }
            if (crossDate > maxDate)
            {
                crossDate = maxDate;
            }
            else if (crossDate < minDate)
            {
                crossDate = minDate;
            }
            axis.SetCrossesAt((double)crossDate);
            // Unlike InterpolateValue, the non-inverted case here measures from start, so the
            // minimum date maps to start.
            if (!inverted)
            {
                position = start + (float)DashPainter.CalculateDateDifference(unit, crossDate, minDate, axis.GetChart().UsesDate1904()) / (float)span * length;
            }
            else
            {
                position = start + length - (float)DashPainter.CalculateDateDifference(unit, crossDate, minDate, axis.GetChart().UsesDate1904()) / (float)span * length;
            }
            return position;
        }

        // The upper bound is the largest category count across the series, plus one when ticks sit
        // between categories.
        int groupSize = GetMaxGroupSize((IList)series.GetItems());
        int upper = groupSize;
        if (axis.IsBetweenTicks() || chart.IsBetweenCategories())
        {
            upper++;
        }
        int lower = 1;
        // Forces a span of at least one so the division below never divides by zero, for example
        // when there are no categories or only one.
        if (upper <= lower)
        {
            upper = 2;
        }
        double value = axis.GetCrossesAt();
        if (axis.GetCrossesMode() == Level.Maximum)
        {
            value = upper;
        }
        if (value > upper)
        {
            value = upper;
        }
        else if (value < lower)
        {
            value = lower;
        }

        // When the first series uses a value axis, this branch recomputes the value from the raw
        // crossing value, so the category clamp above does not affect it.
        if (series.GetSeries(0).UsesValueAxis())
        {
            value = axis.IsLogScale() ? MathUtil.ToLogScale(axis.GetCrossesAt()) : axis.GetCrossesAt();
            double maxValue = axis.IsLogScale() ? MathUtil.ToLogScale(axis.GetMaximum()) : axis.GetMaximum();
            double minValue = axis.IsLogScale() ? MathUtil.ToLogScale(axis.GetMinimum()) : axis.GetMinimum();
            if (axis.GetCrossesMode() == Level.Maximum)
            {
                value = maxValue;
            }
            if (value > maxValue)
            {
                value = maxValue;
            }
            if (value < minValue)
            {
                value = minValue;
            }
            axis.SetCrossesAt(axis.IsLogScale() ? MathUtil.FromLogScale(value) : value);
            if (!inverted)
            {
                position = (float)(start + (value - minValue) / (maxValue - minValue) * length);
            }
            else
            {
                position = (float)(start + (maxValue - value) / (maxValue - minValue) * length);
            }
            return position;
        }

        axis.SetCrossesAt(value);
        if (!inverted)
        {
            // Example: four categories between ticks give upper=5 and lower=1, so value 3 lands at
            // start + 2 / 4 * length, the midpoint.
            position = (float)(start + (value - lower) / (upper - lower) * length);
        }
        else
        {
            position = (float)(start + (upper - value) / (upper - lower) * length);
        }
        return position;
    }

    #endregion
}
