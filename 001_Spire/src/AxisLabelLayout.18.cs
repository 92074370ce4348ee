/*
 * Computes the tick values for one chart value axis and measures the space their labels need.
 * LayoutChartSeries drives the work: it gives an all-zero range a span, has ComputeAxisBounds pick
 * the lower and upper bounds, step and fill mode, and has FillTickLabels rebuild the shared ticks
 * list from largest to smallest. It then compares MeasureLabelOffset's label extent with the
 * length available and grows the step until the labels fit. The other helpers convert list items,
 * round bounds and scan a chart's series kinds.
 */
using System;
using System.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Builds a new list with the ConvertToInt result for each item, in the same order; every item
    /// must implement IValueHolder or the cast throws, and an empty input gives an empty list.
    /// </summary>
    internal static System.Collections.ArrayList CollectDescendants(System.Collections.ArrayList items, bool flag)
    {
        System.Collections.ArrayList result = new ArrayList();
        for (int i = 0; i < items.Count; i++)
        {
            int value = ConvertToInt(((IValueHolder)items[i]).__n5feceb66ffc86f38d952786c(), flag);
            result.Add(value);
        }
        return result;
    }

    /// <summary>
    /// The caller's ticks list is cleared and refilled, possibly several times, and is left holding
    /// the final ticks; chartType is not read here.
    /// </summary>
    internal static void LayoutChartSeries(RenderContext3 context, AxisScale2 axis, double maximum, double minimum, System.Collections.ArrayList ticks, ChartType_Chart chartType, System.Drawing.Rectangle bounds, bool horizontal, ChartSeries2 series)
    {
        // These hold the range as passed in (or the 10 set below) because ComputeAxisBounds may
        // overwrite minimum and maximum through ref.
        double originalMaximum = maximum;
        double originalMinimum = minimum;
        axis.ahxq();

        // A range of exactly 0 to 0 would leave no span to divide, so it becomes 0 to 10.
        if (maximum == minimum && maximum == 0.0)
        {
            axis.__nef2d127de37b942baad06145(10.0);
            maximum = 10.0;
            originalMaximum = 10.0;
            axis.__nef2d127de37b942baad06145(1.0);
        }

        bool autoMaximum = axis.__n59e19706d51d39f66711c265();
        bool autoMinimum = axis.__n670671cd97404156226e5079();
        double step = 0.0;
        int mode = 1;
        bool percent = series.avkz();

        if (percent)
        {
            if (maximum == 100.0 && axis.__n59e19706d51d39f66711c265())
            {
                axis.__nef2d127de37b942baad06145(100.0);
            }

            if (minimum >= 1.0 && axis.__n670671cd97404156226e5079())
            {
                axis.__nef2d127de37b942baad06145(1.0);
            }
        }

        double upper = 0.0;
        double lower = 0.0;
        // mode comes back as 1 or 2, and step as 1 or the value from ahxp.
        ComputeAxisBounds(ref upper, ref lower, ref minimum, ref maximum, ref step, ref mode, axis, horizontal);
        FillTickLabels(axis, mode, step, lower, upper, ticks, originalMaximum, originalMinimum, autoMaximum, autoMinimum, percent);
        int labelExtent = MeasureLabelOffset(context, axis, horizontal, series, bounds);
        int available = 0;

        // The available length is the width or height of the bounds, unless the aghh test passes,
        // in which case it is read from aghe.
        if (axis.ahxq().aghh())
        {
            if (horizontal)
            {
                available = (int)axis.ahxq().aghe().agel();
            }
            else
            {
                available = (int)axis.ahxq().aghe().agen();
            }
        }
        else
        {
            if (horizontal)
            {
                available = bounds.Width;
            }
            else
            {
                available = bounds.Height;
            }
        }

        // Each pass raises the step by one, refills the ticks and measures again. The loop stops
        // once the labels fit, three or fewer ticks remain, or nothing is available (0). For
        // example, ticks 0 to 10 at step 1 give 11 labels; at step 2 there are 6.
        while (axis.__n35135aaa6cc23891b40cb3f3() && ticks.Count > 3 && labelExtent > available && available != 0)
        {
            step++;
            FillTickLabels(axis, mode, step, lower, upper, ticks, originalMaximum, originalMinimum, autoMaximum, autoMinimum, percent);
            labelExtent = MeasureLabelOffset(context, axis, horizontal, series, bounds);
        }

        // With fewer than two ticks there is no first and last pair, so the axis values below are
        // left unchanged.
        if (ticks.Count < 2)
            return;

        // The list runs from largest to smallest, so index 0 is the top tick and the last index
        // the bottom one.
        axis.__nef2d127de37b942baad06145(axis.ahxl((double)ticks[0]));
        axis.__nef2d127de37b942baad06145(axis.ahxl((double)ticks[ticks.Count - 1]));

        if (axis.__n35135aaa6cc23891b40cb3f3())
        {
            axis.__nd4735e3a265e16eee03f5971(axis.ahxl(step));
        }

        if (axis.__n624b60c58c9d8bfb6ff1886c())
        {
            axis.__n7902699be42c8a8e46fbbb45(axis.__n8527a891e224136950ff32ca());
        }
    }

    /// <summary>
    /// Writes back the tick bounds, step and fill mode. Under the last three flag cases it also
    /// overwrites minimum or maximum, or both, through ref.
    /// </summary>
    private static void ComputeAxisBounds(ref double upper, ref double lower, ref double minimum, ref double maximum, ref double step, ref int mode, AxisScale2 axis, bool horizontal)
    {
        double roundedMinimum;
        double roundedMaximum;
        step = 1.0;

        if (axis.__n35135aaa6cc23891b40cb3f3())
        {
            // In this branch the step stays 1 and each end is rounded by the helpers below.
            roundedMinimum = NegatableCeiling(minimum);
            roundedMaximum = NegatableFloor(maximum);
        }
        else
        {
            step = axis.ahxp(axis.__n8527a891e224136950ff32ca());
            // The int casts truncate toward zero, and the maximum gains one step of headroom: a
            // maximum of 7.8 with step 2 gives 9.
            roundedMinimum = (int)minimum;
            roundedMaximum = (int)maximum + step;
        }

        lower = roundedMinimum;
        upper = roundedMaximum;

        // When both flags hold, mode 2 is used. If both rounded ends are non-negative the lower
        // bound is pinned to 0, so a range of 3 to 9 is drawn from 0; otherwise it starts at the
        // rounded minimum.
        if (axis.__n59e19706d51d39f66711c265() && axis.__n670671cd97404156226e5079())
        {
            if (roundedMinimum >= 0.0 && roundedMaximum >= 0.0)
            {
                axis.__nef2d127de37b942baad06145(axis.ahxl(0.0));
                mode = 2;
                lower = 0.0;
            }
            else
            {
                axis.__nef2d127de37b942baad06145(axis.ahxl(roundedMinimum));
                mode = 2;
                lower = roundedMinimum;
            }
            return;
        }

        // Mode 1 is chosen only here, where the upper bound comes from the axis and ticks are
        // counted down from it.
        if (!axis.__n59e19706d51d39f66711c265() && axis.__n670671cd97404156226e5079())
        {
            mode = 1;
            upper = axis.ahxp(axis.__nb17ef6d19c7a5b1ee83b907c());
            maximum = upper;
            return;
        }

        if (axis.__n59e19706d51d39f66711c265() && !axis.__n670671cd97404156226e5079())
        {
            mode = 2;
            lower = axis.ahxp(axis.__nf5ca38f748a1d6eaf726b8a4());
            minimum = lower;
            return;
        }

        mode = 2;
        lower = axis.ahxp(axis.__nf5ca38f748a1d6eaf726b8a4());
        upper = axis.ahxp(axis.__nb17ef6d19c7a5b1ee83b907c());
        minimum = axis.ahxp(axis.__nf5ca38f748a1d6eaf726b8a4());
        maximum = axis.ahxp(axis.__nb17ef6d19c7a5b1ee83b907c());
    }

    /// <summary>
    /// Rebuilds ticks from scratch. Mode 1 counts down from upper. Mode 2 counts up from lower and
    /// then reverses. Any other mode counts up from zero, reverses, then appends the values below
    /// zero. A value past a bound whose flag is false is replaced by that bound's axis value.
    /// </summary>
    private static void FillTickLabels(AxisScale2 axis, int mode, double step, double lower, double upper, System.Collections.ArrayList ticks, double originalMaximum, double originalMinimum, bool autoMaximum, bool autoMinimum, bool percent)
    {
        ticks.Clear();

        if (mode == 1)
        {
            double value = upper;
            while (value >= lower || MathHelper3.rcf(lower, value) < step)
            {
                if (!axis.__n670671cd97404156226e5079() && value < axis.ahxy())
                {
                    ticks.Add(axis.ahxy());
                }
                else
                {
                    ticks.Add(value);
                }
                value -= step;
            }
            return;
        }

        if (mode == 2)
        {
            double value = lower;
            // The second test allows one tick past a fractional upper bound: with lower 0, upper
            // 3.5 and step 1 the ticks are 0 to 4, while an upper of 3 stops at 3.
            while (value <= upper || value < upper + step)
            {
                if (!axis.__n59e19706d51d39f66711c265() && value > axis.__n4a44dc15364204a80fe80e90())
                {
                    ticks.Add(axis.__n4a44dc15364204a80fe80e90());
                }
                else
                {
                    ticks.Add(value);
                }
                value += step;
            }
            // Reversing puts the largest value first, matching the order mode 1 produces.
            ticks.Reverse();
            return;
        }

        double current = 0.0;
        while (current <= upper || MathHelper3.rcf(current, upper) < step)
        {
            if (!axis.__n59e19706d51d39f66711c265() && current > axis.__n4a44dc15364204a80fe80e90())
            {
                ticks.Add(axis.__n4a44dc15364204a80fe80e90());
            }
            else
            {
                ticks.Add(current);
            }
            current += step;
        }

        ticks.Reverse();
        // Zero was already added by the upward pass, so the downward pass starts one step below
        // it.
        current = 0.0 - step;

        while (current >= lower || MathHelper3.rcf(lower, current) < step)
        {
            if (!axis.__n670671cd97404156226e5079() && current < axis.ahxy())
            {
                ticks.Add(axis.ahxy());
            }
            else
            {
                ticks.Add(current);
            }
            current -= step;
        }
    }

    /// <summary>
    /// Rounds the magnitude up and keeps the sign: 2.3 gives 3 and -2.3 gives -3.
    /// </summary>
    private static int ToIntAwayFromZero(double value)
    {
        if (value >= 0.0)
        {
            return (int)System.Math.Ceiling(value);
        }

        return -(int)System.Math.Ceiling(-value);
    }

    private static int MeasureLabelOffset(RenderContext3 context, AxisScale2 axis, bool horizontal, ChartSeries2 series, System.Drawing.Rectangle bounds)
    {
        // Axes of the Series kind take no label space.
        if (axis.__n6f4b6612125fb3a0daecd279() == ChartKind.Series)
        {
            return 0;
        }

        TextStyle3 style = axis.ahxw();
        DataPoint point = series.avkj().aeoa(0);
        string format = point != null ? point.__ne629fa6598d732768f7c726b() : null;
        bool linked = point != null && point.__nb17ef6d19c7a5b1ee83b907c();
        bool useFormat = false;

        // Formatted text is used only when the style test passes and the series has a first data
        // point.
        if (style.__n4e07408562bedb8b60ce05c1() && point != null)
        {
            useFormat = true;
        }

        int offset = 0;

        for (int j = 0; j < axis.ahxb.Count; j++)
        {
            double value = axis.ahxl((double)axis.ahxb[j]);

            if (series.avkz())
            {
                value /= 100.0;
                // The format string is replaced here and stays replaced for every later label.
                format = "";
            }

            string text;
            if (useFormat)
            {
                text = TextLayoutHelper.FormatValue(value, format, linked);
            }
            else
            {
                text = ChartLabelLayout.pad(axis, value);
            }

            System.Drawing.Size area = new System.Drawing.Size(bounds.Width, bounds.Height);
            System.Drawing.Size size = TextMeasurer2.aemo(axis.ahxq().__n0b918943df0962bc7a1824c0(), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), area, TextAlignment.Center, TextAlignment.Center);
            // The first and last labels count half their size, since they can overhang the axis
            // ends. Each label then subtracts 1 (edge) or 2 (interior). Widths 20, 30 and 20 give
            // 9 + 28 + 9 = 46.
            bool edge = j == 0 || j == axis.ahxb.Count - 1;

            if (horizontal)
            {
                if (edge)
                {
                    offset += size.Width / 2;
                }
                else
                {
                    offset += size.Width;
                }
            }
            else
            {
                if (edge)
                {
                    offset += size.Height / 2;
                }
                else
                {
                    offset += size.Height;
                }
            }

            if (edge)
            {
                offset--;
            }
            else
            {
                offset -= 2;
            }
        }

        // offset is already an int, so adding 0.5 and casting returns it unchanged when it is not
        // negative; a negative -1 becomes 0.
        return (int)(offset + 0.5);
    }

    /// <summary>
    /// A negative input returns the negated rcd of its magnitude. A non-negative input returns rcd
    /// of the value, plus one when that differs from the value.
    /// </summary>
    private static double NegatableFloor(double value)
    {
        bool positive = true;

        if (value < 0.0)
        {
            positive = false;
        }

        value = System.Math.Abs(value);

        if (!positive)
        {
            double truncated = MathHelper3.rcd(value);
            return -truncated;
        }

        double result = MathHelper3.rcd(value);

        if (result != value)
        {
            result++;
        }

        return result;
    }

    /// <summary>
    /// The sign handling is the mirror of NegatableFloor: a non-negative input returns rcd as is,
    /// while a negative one gets the extra one on its magnitude before being negated.
    /// </summary>
    private static double NegatableCeiling(double value)
    {
        bool positive = true;

        if (value < 0.0)
        {
            positive = false;
        }

        value = System.Math.Abs(value);

        if (positive)
        {
            double truncated = MathHelper3.rcd(value);
            return truncated;
        }

        double result = MathHelper3.rcd(value);

        if (result != value)
        {
            result++;
        }

        return -result;
    }

    /// <summary>
    /// Returns false as soon as any series is Radar, RadarFilled or RadarWithDataMarkers. Otherwise
    /// it returns true if any series is visible. An empty series collection returns false.
    /// </summary>
    private static bool HasRadarSeries(ChartModel chart)
    {
        for (int i = 0; i < chart.__nda4ea2a5506f2693eae190d9().Count; i++)
        {
            IChartSeries2 item = chart.__nda4ea2a5506f2693eae190d9().__n5feceb66ffc86f38d952786c(i);

            if (item.GetChartKind() == ChartType_Chart.Radar
                || item.GetChartKind() == ChartType_Chart.RadarFilled
                || item.GetChartKind() == ChartType_Chart.RadarWithDataMarkers)
            {
                return false;
            }
        }

        for (int i = 0; i < chart.__nda4ea2a5506f2693eae190d9().Count; i++)
        {
            IChartSeries2 item = chart.__nda4ea2a5506f2693eae190d9().__n5feceb66ffc86f38d952786c(i);

            if (item.IsVisible())
            {
                return true;
            }
        }

        return false;
    }
}
