/*
 * Static helpers that lay out a chart axis title and map an axis value to a drawing coordinate,
 * plus a color-channel adjustment and a bar-type check. The layout helpers share one rule: when
 * the axis's chart kind is Weekday.Bar3DClustered or Weekday.Area3D they invert their orientation
 * flag before using it. They all write into the title shape reached through
 * axis.GetTitleInfo().GetTitle(). With the same flag value, DockShapeToEdge and
 * PositionShapeInBounds set the title's X when CenterShapeInBounds sets its Y, and the reverse, so
 * each pair fills in complementary coordinates.
 */
using System;
using System.Collections;
using Spire.Presentation.Charts;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

using System.Drawing;

internal partial struct AxisLabelLayout {

    /// <summary>
    /// Lowers the channels of a color by an amount tied to its brightness, spreading the cut by how
    /// far each channel sits from the first channel after sorting. The three-argument
    /// Color.FromArgb used for the result gives full alpha, so the input alpha is not carried over.
    /// </summary>
    private static Color BalanceColorChannels(Color color) {
        // Each channel starts with its 0–255 value as its rank; the names are left empty.
        RankedName red = new RankedName("", color.R);
        RankedName green = new RankedName("", color.G);
        RankedName blue = new RankedName("", color.B);
        // A color with any zero channel is returned with its channel values unchanged.
        if (red.get_Rank() == 0 || green.get_Rank() == 0 || blue.get_Rank() == 0)
            return Color.FromArgb(red.get_Rank(), green.get_Rank(), blue.get_Rank());

        ArrayList channels = new ArrayList();
        channels.Add(red);
        channels.Add(green);
        channels.Add(blue);
        // The sort order comes from RankedName's own comparison, and whichever channel lands first
        // becomes the reference for the weights.
        channels.Sort();
        RankedName first = (RankedName)channels[0];
        RankedName second = (RankedName)channels[1];
        RankedName third = (RankedName)channels[2];
        int reference = first.get_Rank();
        // Weight is the reference rank minus the channel's rank, so the first channel always gets
        // weight 0.
        foreach (RankedName channel in channels) {
            channel.set_Weight(reference - channel.get_Rank());
        }

        int total = first.get_Rank() + second.get_Rank() + third.get_Rank();
        int totalWeight = first.get_Weight() + second.get_Weight() + third.get_Weight();
        // The excess is the channel sum divided by 42 and rounded: for example, 200+100+50 = 350
        // gives 8.33, so 8.
        int excess = MathHelper3.RoundDouble((double)((float)total / 42f));
        // Colors whose channels total 30 or less are returned unchanged.
        if (total > 30) {
            // A zero third weight means the third rank equals the reference. excess / 3 is integer
            // division done before rounding: a sum of 360 gives excess 9 and a cut of 3 from each
            // channel.
            if (third.get_Weight() == 0) {
                int share = MathHelper3.RoundSingle(excess / 3);
                first.set_Rank(first.get_Rank() - share);
                second.set_Rank(second.get_Rank() - share);
                third.set_Rank(third.get_Rank() - share);
            } else {
                // The first channel always loses exactly 1, taken out of the excess budget.
                first.set_Rank(first.get_Rank() - 1);
                excess--;
                if (second.get_Weight() != 0) {
                    // The second channel's cut is its share of the total weight times the
                    // remaining excess.
                    int part = MathHelper3.RoundSingle((float)second.get_Weight() / (float)totalWeight * excess);
                    second.set_Rank(second.get_Rank() - part);
                    excess -= part;
                } else {
                    second.set_Rank(second.get_Rank() - 1);
                    excess--;
                }
                // The third channel takes whatever excess is left, but at least 1.
                if (excess <= 0)
                    third.set_Rank(third.get_Rank() - 1);
                else
                    third.set_Rank(third.get_Rank() - excess);
            }
        }
        return Color.FromArgb(red.get_Rank(), green.get_Rank(), blue.get_Rank());
    }

    /// <summary>
    /// Returns true for the horizontal bar variants, including the pyramid, conical and cylindrical
    /// forms in plain, stacked and 100%-stacked layouts, and false for any other chart type.
    /// </summary>
    internal static bool IsBarChartType(ChartType_Chart chartType) {
        switch (chartType) {
        case ChartType_Chart.Bar:
        case ChartType_Chart.BarStacked:
        case ChartType_Chart.Bar100PercentStacked:
        case ChartType_Chart.Bar3DClustered:
        case ChartType_Chart.Bar3DStacked:
        case ChartType_Chart.Bar3D100PercentStacked:
        case ChartType_Chart.PyramidBar:
        case ChartType_Chart.PyramidBarStacked:
        case ChartType_Chart.PyramidBar100PercentStacked:
        case ChartType_Chart.ConicalBar:
        case ChartType_Chart.ConicalBarStacked:
        case ChartType_Chart.ConicalBar100PercentStacked:
        case ChartType_Chart.CylindricalBar:
        case ChartType_Chart.CylindricalBarStacked:
        case ChartType_Chart.CylindricalBar100PercentStacked:
            return true;
        default:
            return false;
        }
    }

    /// <summary>
    /// Turns the title text to -90 degrees when rotation is requested after the chart-kind
    /// inversion and the title allows rotation.
    /// </summary>
    private static void ApplyTextRotation(AxisScale2 axis, bool rotate) {
        axis.GetChartModel();
        if (axis.GetChartKind() == Weekday.Bar3DClustered || axis.GetChartKind() == Weekday.Area3D)
            rotate = !rotate;
        if (rotate && axis.GetTitleInfo().RotationEnabled) {
            axis.GetTitleInfo().SetRotation(-90);
        }
    }

    /// <summary>
    /// Same rule as ApplyTextRotation, but it uses the axis text body and a +90 degree turn.
    /// </summary>
    private static void ApplyReverseTextRotation(AxisScale2 axis, bool rotate) {
        axis.GetChartModel();
        if (axis.GetChartKind() == Weekday.Bar3DClustered || axis.GetChartKind() == Weekday.Area3D)
            rotate = !rotate;
        if (rotate && axis.GetTextBody().CanRotate()) {
            axis.GetTextBody().SetRotation(90);
        }
    }

    /// <summary>
    /// Reserves room for the title by shrinking the ref bounds by the title size plus ItemSpacing,
    /// and places the title on the vacated edge. For example, with bounds.X = 10 and a title width
    /// of 50 on an opposite axis, the title X becomes 10 and the bounds start at 60 + ItemSpacing.
    /// </summary>
    private static void DockShapeToEdge(AxisScale2 axis, ref Rectangle bounds, bool flip, Size titleSize) {
        var size = new Size(titleSize.Width, titleSize.Height);
        axis.GetChartModel();
        if (axis.GetChartKind() == Weekday.Bar3DClustered || axis.GetChartKind() == Weekday.Area3D)
            flip = !flip;
        // A true flag docks to the left or right edge and sets only X. A false flag docks to the
        // top or bottom and sets only Y.
        if (flip) {
            if (axis.IsOpposite) {
                axis.GetTitleInfo().GetTitle().Bounds.X = bounds.X;
                bounds.X += size.Width + ItemSpacing;
                bounds.Width -= size.Width + ItemSpacing;
            } else {
                axis.GetTitleInfo().GetTitle().Bounds.X = bounds.Right - size.Width;
                bounds.Width -= size.Width + ItemSpacing;
            }
        } else {
            if (axis.IsOpposite) {
                axis.GetTitleInfo().GetTitle().Bounds.Y = bounds.Bottom - size.Height;
                bounds.Height -= size.Height + ItemSpacing;
            } else {
                axis.GetTitleInfo().GetTitle().Bounds.Y = bounds.Y;
                bounds.Y += size.Height + ItemSpacing;
                bounds.Height -= size.Height + ItemSpacing;
            }
        }
        // The title keeps the measured size passed in, whatever its previous size was.
        axis.GetTitleInfo().GetTitle().Bounds.Size = size;
    }

    /// <summary>
    /// Places the title just outside the given bounds, on the side chosen by IsOpposite. If the
    /// preferred side lacks room for the title plus DefaultMargin and the title overlaps, it is
    /// pulled back inside the chart area.
    /// </summary>
    private static void PositionShapeInBounds(AxisScale2 axis, Rectangle bounds, bool flip) {
        var titleSize = axis.GetTitleInfo().GetTitle().Bounds.Size;
        var size = new Size(titleSize.Width, axis.GetTitleInfo().GetTitle().Bounds.Size.Height);
        ChartModel model = axis.GetChartModel();
        if (axis.GetChartKind() == Weekday.Bar3DClustered || axis.GetChartKind() == Weekday.Area3D)
            flip = !flip;
        if (flip) {
            if (axis.IsOpposite) {
                axis.GetTitleInfo().GetTitle().Bounds.X = bounds.X - size.Width;
            } else {
                Rectangle area = model.GetBounds();
                if (area.Right - bounds.Right >= size.Width + DefaultMargin)
                    axis.GetTitleInfo().GetTitle().Bounds.X = bounds.Right;
                else if (axis.GetTitleInfo().GetTitle().OverlapsHorizontally())
                    axis.GetTitleInfo().GetTitle().Bounds.X = model.GetBounds().Right - size.Width - DefaultMargin;
                else
                    axis.GetTitleInfo().GetTitle().Bounds.X = bounds.Right;
            }
        } else {
            if (axis.IsOpposite) {
                Rectangle area = model.GetBounds();
                if (area.Bottom - bounds.Bottom >= size.Height + DefaultMargin)
                    axis.GetTitleInfo().GetTitle().Bounds.Y = bounds.Bottom;
                else if (axis.GetTitleInfo().GetTitle().OverlapsVertically())
                    axis.GetTitleInfo().GetTitle().Bounds.Y = model.GetBounds().Bottom - size.Height - DefaultMargin;
                else
                    axis.GetTitleInfo().GetTitle().Bounds.Y = bounds.Bottom;
            } else {
                // The top side has no area lookup: the room available is bounds.Y itself, measured
                // from 0.
                if (bounds.Y >= size.Height + DefaultMargin)
                    axis.GetTitleInfo().GetTitle().Bounds.Y = bounds.Y - size.Height;
                else if (axis.GetTitleInfo().GetTitle().OverlapsVertically())
                    axis.GetTitleInfo().GetTitle().Bounds.Y = DefaultMargin;
                else
                    axis.GetTitleInfo().GetTitle().Bounds.Y = bounds.Y - size.Height;
            }
        }

        // Clamps the title into the chart on each axis. The lower bound is tested first, so a
        // title wider or taller than the chart stays at 0.
        if (axis.GetTitleInfo().GetTitle().Bounds.X < 0)
            axis.GetTitleInfo().GetTitle().Bounds.X = 0;
        else if (axis.GetTitleInfo().GetTitle().Bounds.Right > model.GetRight())
            axis.GetTitleInfo().GetTitle().Bounds.X = model.GetRight() - axis.GetTitleInfo().GetTitle().Bounds.Width;

        if (axis.GetTitleInfo().GetTitle().Bounds.Y < 0)
            axis.GetTitleInfo().GetTitle().Bounds.Y = 0;
        else if (axis.GetTitleInfo().GetTitle().Bounds.Bottom > model.GetBottom())
            axis.GetTitleInfo().GetTitle().Bounds.Y = model.GetBottom() - axis.GetTitleInfo().GetTitle().Bounds.Height;
    }

    /// <summary>
    /// Centres the title along one direction of the chart model. For example, Top 20, Height 300
    /// and a title height of 40 give Y = 20 + 130 = 150.
    /// </summary>
    private static void CenterShapeInBounds(AxisScale2 axis, bool vertical) {
        ChartModel model = axis.GetChartModel();
        if (axis.GetChartKind() == Weekday.Bar3DClustered || axis.GetChartKind() == Weekday.Area3D)
            vertical = !vertical;
        if (vertical) {
            axis.GetTitleInfo().GetTitle().Bounds.Y = model.Top + (model.Height - axis.GetTitleInfo().GetTitle().Bounds.Height) / 2;
            return;
        }
        axis.GetTitleInfo().GetTitle().Bounds.X = model.Left + (model.Width - axis.GetTitleInfo().GetTitle().Bounds.Width) / 2;
    }

    /// <summary>
    /// Converts the axis cross value into a position along a span of length pixels starting at
    /// start. Log axes are converted with ToScale first.
    /// </summary>
    internal static float InterpolateShapeValue(AxisScale2 axis, int start, int length, bool invert) {
        float result = 0;
        // Reversed order and invert cancel each other out: measuring from the minimum is used when
        // exactly one of them is set.
        bool fromMinimum;
        if (!invert)
            fromMinimum = axis.IsReversedOrder();
        else
            fromMinimum = !axis.IsReversedOrder();

        double value = axis.IsLogarithmic() ? axis.ToScale(axis.GetCrossValue()) : axis.GetCrossValue();
        double maximum = axis.IsLogarithmic() ? axis.ToScale(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.IsLogarithmic() ? axis.ToScale(axis.GetMinimum()) : axis.GetMinimum();
        if (axis.GetCrossKind() == ValueKind.Maximum)
            value = maximum;
        if (value > maximum)
            value = maximum;
        if (value < minimum)
            value = minimum;
        // The clamped value is written back to the axis, converted back with FromScale on log
        // axes.
        axis.SetCrossValue(axis.IsLogarithmic() ? axis.FromScale(value) : value);

        // For example, min 0, max 100, value 25, start 10 and length 200 give 60 from the minimum,
        // or 160 from the maximum.
        if (fromMinimum)
            result = (float)(start + (value - minimum) / (maximum - minimum) * length);
        else
            result = (float)(start + (maximum - value) / (maximum - minimum) * length);
        return result;
    }
}
