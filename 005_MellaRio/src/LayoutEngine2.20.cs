/*
 * Computes the ticks for a numeric chart axis and widens their spacing until the labels fit the
 * space available. ArrangeElements is the entry point: it resolves extents with ResolveExtents and
 * fills the caller's tick list with CollectTickValues. It then repeatedly measures the labels with
 * MeasureLabelWidth, raising the interval until they fit, and writes the final first tick, last
 * tick and interval back onto the axis. The tick list is shared and rebuilt in place on every
 * pass, so callers must read it only after ArrangeElements returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal partial class LayoutEngine2
{
    /// <summary>
    /// Converts each entry of items to a boxed int through ConvertToInt, passing flag through
    /// unchanged. Every entry must be a LabelItem2 or the cast throws InvalidCastException. Result
    /// order matches input order, and an empty list gives an empty result.
    /// </summary>
    internal static System.Collections.ArrayList FlattenItems(System.Collections.IList items, bool flag)
    {
        ArrayList arrayList = new ArrayList();
        int index = 0;
        while (index < items.Count)
        {
            int value = ConvertToInt(((LabelItem2)items[index]).__n5feceb66ffc86f38d952786c(), flag);
            arrayList.Add(value);
            index++;
        }

        return arrayList;
    }

    /// <summary>
    /// The incoming maximum and minimum are copied first because ResolveExtents may overwrite them
    /// by ref. The tick loops still need the caller's values for clamping decisions.
    /// </summary>
    internal static void ArrangeElements(RenderContext context, ValueAxis axis, double maximum, double minimum, ArrayList ticks, ElementKind2 kind, Rectangle bounds, bool horizontal, DataSeries series)
    {
        double originalMaximum = maximum;
        double originalMinimum = minimum;
        axis.opx();
        // An all-zero range would produce no usable spacing, so it is replaced with a default
        // range of 0 to 10.
        if (maximum == minimum && maximum == 0.0)
        {
            axis.opr(10.0);
            maximum = 10.0;
            originalMaximum = 10.0;
            axis.__n4e07408562bedb8b60ce05c1(1.0);
        }

        // Both axis flags are captured before ResolveExtents runs, so CollectTickValues sees their
        // values from entry.
        bool flagA = axis.__n59e19706d51d39f66711c265();
        bool flagB = axis.__n670671cd97404156226e5079();
        double interval = 0.0;
        int mode = 1;
        bool percentMode = series.mnw();
        // In percent mode, a data maximum of exactly 100 is pinned on the axis, and so is a
        // minimum of 1 or more. Each is pinned only when its matching axis flag is set.
        if (percentMode)
        {
            if (maximum == 100.0 && axis.__n59e19706d51d39f66711c265())
            {
                axis.opr(100.0);
            }

            if (minimum >= 1.0 && axis.__n670671cd97404156226e5079())
            {
                axis.__n4e07408562bedb8b60ce05c1(1.0);
            }
        }

        double upper = 0.0;
        double lower = 0.0;
        ResolveExtents(ref upper, ref lower, ref minimum, ref maximum, ref interval, ref mode, axis, horizontal);
        CollectTickValues(axis, mode, interval, lower, upper, ticks, originalMaximum, originalMinimum, flagA, flagB, percentMode);
        int labelSize = MeasureLabelWidth(context, axis, horizontal, series, bounds);
        int available = 0;
        // The length the labels must fit into comes from the axis's own layout when it has one,
        // otherwise from the width or height of bounds.
        if (axis.opx().agbi())
        {
            if (horizontal)
            {
                available = (int)axis.opx().agbh().hjv();
            }
            else
            {
                available = (int)axis.opx().agbh().hjx();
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

        // Runs only in automatic spacing mode. Each pass adds 1 to the interval and rebuilds and
        // remeasures the ticks. It stops once the labels fit, three or fewer ticks remain, or no
        // length is known (available is 0).
        while (axis.__n35135aaa6cc23891b40cb3f3() && ticks.Count > 3 && labelSize > available && available != 0)
        {
            interval++;
            CollectTickValues(axis, mode, interval, lower, upper, ticks, originalMaximum, originalMinimum, flagA, flagB, percentMode);
            labelSize = MeasureLabelWidth(context, axis, horizontal, series, bounds);
        }

        // With fewer than two ticks there is no range to store, so the axis keeps its earlier
        // values.
        if (ticks.Count < 2)
        {
            return;
        }

        // CollectTickValues leaves the list in descending order, so the first entry goes to the
        // axis maximum and the last entry to the minimum.
        axis.opr(MathUtil.awzw((double)ticks[0]));
        axis.__n4e07408562bedb8b60ce05c1(MathUtil.awzw((double)ticks[ticks.Count - 1]));
        if (axis.__n35135aaa6cc23891b40cb3f3())
        {
            axis.__n4b227777d4dd1fc61c6f884f(MathUtil.awzw(interval));
        }

        if (axis.__n624b60c58c9d8bfb6ff1886c())
        {
            axis.__ne7f6c011776e8db7cd330b54(axis.__n8527a891e224136950ff32ca());
        }
    }

    /// <summary>
    /// Returns through ref the bounds the tick loops walk, the starting interval, and a mode (1
    /// counts down from upper, 2 counts up from lower). Where an axis flag is clear, the matching
    /// bound is taken from the axis's stored value instead of from the data.
    /// </summary>
    private static void ResolveExtents(ref double upper, ref double lower, ref double minimum, ref double maximum, ref double interval, ref int mode, ValueAxis axis, bool horizontal)
    {
        double low;
        double high;
        // Automatic spacing always starts at 1; ArrangeElements then raises it until the labels
        // fit. Otherwise the axis's stored interval is used, and upper is padded by one interval
        // beyond the truncated maximum.
        interval = 1.0;
        bool automatic = axis.__n35135aaa6cc23891b40cb3f3();
        if (automatic)
        {
            low = TruncateAwayFromZero(minimum);
            high = TruncateTowardZero(maximum);
        }
        else
        {
            interval = MathUtil.awzv(axis.__n8527a891e224136950ff32ca());
            low = (int)minimum;
            high = (int)maximum + interval;
        }

        lower = low;
        upper = high;
        if (axis.__n59e19706d51d39f66711c265() && axis.__n670671cd97404156226e5079())
        {
            mode = 3;
            // A range that is entirely non-negative is anchored at zero. For example, data from 3
            // to 47 walks upward from 0.
            if (low >= 0.0 && high >= 0.0)
            {
                axis.__n4e07408562bedb8b60ce05c1(MathUtil.awzw(0.0));
                mode = 2;
                lower = 0.0;
                return;
            }

            if (!automatic)
            {
                axis.__n4e07408562bedb8b60ce05c1(MathUtil.awzw(low));
                mode = 2;
                lower = low;
                return;
            }
        }
        else if (!axis.__n59e19706d51d39f66711c265() && axis.__n670671cd97404156226e5079())
        {
            mode = 1;
            upper = MathUtil.awzv(axis.__nb17ef6d19c7a5b1ee83b907c());
            maximum = upper;
            return;
        }

        if (axis.__n59e19706d51d39f66711c265() && !axis.__n670671cd97404156226e5079())
        {
            mode = 2;
            lower = MathUtil.awzv(axis.__nf5ca38f748a1d6eaf726b8a4());
            minimum = lower;
            return;
        }

        mode = 2;
        lower = MathUtil.awzv(axis.__nf5ca38f748a1d6eaf726b8a4());
        upper = MathUtil.awzv(axis.__nb17ef6d19c7a5b1ee83b907c());
        minimum = MathUtil.awzv(axis.__nf5ca38f748a1d6eaf726b8a4());
        maximum = MathUtil.awzv(axis.__nb17ef6d19c7a5b1ee83b907c());
    }

    /// <summary>
    /// Clears ticks and refills it in descending order. In mode 2, lower 0, upper 10 and interval 1
    /// give 10, 9, …, 0. With interval 3 they give 0, 3, 6, 9, 12 before reversal, since a step may
    /// overshoot upper by less than one interval.
    /// </summary>
    private static void CollectTickValues(ValueAxis axis, int mode, double interval, double lower, double upper, ArrayList ticks, double maximum, double minimum, bool flagA, bool flagB, bool percentMode)
    {
        ticks.Clear();
        if (mode == 1)
        {
            double value = upper;
            while (value >= lower || MathUtil.awzx(lower, value) < interval)
            {
                // When the axis flag is clear, a tick below the axis's limit is replaced by that
                // limit, so no tick passes it.
                if (!axis.__n670671cd97404156226e5079() && value < axis.oqe())
                {
                    ticks.Add(axis.oqe());
                }
                else
                {
                    ticks.Add(value);
                }

                value -= interval;
            }
        }
        else if (mode == 2)
        {
            double value = lower;
            while (value <= upper || value < upper + interval)
            {
                if (!axis.__n59e19706d51d39f66711c265() && value > axis.oqd())
                {
                    ticks.Add(axis.oqd());
                }
                else
                {
                    ticks.Add(value);
                }

                value += interval;
            }

            ticks.Reverse();
        }
        else
        {
            double value = 0.0;
            while (value <= upper || MathUtil.awzx(value, upper) < interval)
            {
                if (!axis.__n59e19706d51d39f66711c265() && value > axis.oqd())
                {
                    ticks.Add(axis.oqd());
                }
                else
                {
                    ticks.Add(value);
                }

                value += interval;
            }

            ticks.Reverse();
            value = 0.0 - interval;
            while (value >= lower || MathUtil.awzx(lower, value) < interval)
            {
                if (!axis.__n670671cd97404156226e5079() && value < axis.oqe())
                {
                    ticks.Add(axis.oqe());
                }
                else
                {
                    ticks.Add(value);
                }

                value -= interval;
            }
        }
    }

    /// <summary>
    /// Uses Math.Ceiling on the magnitude, so 2.3 gives 3, -2.3 gives -3, and 0 gives 0.
    /// </summary>
    private static int RoundAwayFromZero(double value)
    {
        if (value < 0.0)
        {
            return -(int)Math.Ceiling(0.0 - value);
        }

        return (int)Math.Ceiling(value);
    }

    /// <summary>
    /// Returns 0 when the axis's item kind is None. Otherwise it sums each label's extent along the
    /// axis, counting the first and last labels at half size. It then takes off 1 for each end
    /// label and 2 for each inner one. For example, widths 20, 30 and 40 give 9 + 28 + 19 = 56.
    /// </summary>
    private static int MeasureLabelWidth(RenderContext context, ValueAxis axis, bool horizontal, DataSeries series, Rectangle bounds)
    {
        if (axis.__n6f4b6612125fb3a0daecd279() == ItemKind.None)
        {
            return 0;
        }

        CellStyle5 style = axis.__ne7f6c011776e8db7cd330b54();
        // The format code and source-link setting come from the series' first data point. With no
        // point, the code falls back to the axis's own formatter.
        DataPoint3 point = series.mnb().ong(0);
        string formatCode = point != null ? point.__n4523540f1504cd17100c4835() : "";
        bool sourceLinked = point != null && point.__n4ec9599fc203d176a301536c();
        bool useFormatCode = false;
        if (style.__n4e07408562bedb8b60ce05c1() && point != null)
        {
            useFormatCode = true;
        }

        int total = 0;
        for (int i = 0; i < axis.opc.Count; i++)
        {
            double value = MathUtil.awzw((double)axis.opc[i]);
            // Percent values are scaled down by 100 and formatted with a fixed code instead of the
            // point's code.
            if (series.mnw())
            {
                value /= 100.0;
                formatCode = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
            }

            string text;
            if (useFormatCode)
            {
                text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), value, formatCode, sourceLinked);
            }
            else
            {
                text = DashPainter.FormatCellValue(axis, value);
            }

            Size area = new Size(bounds.Width, bounds.Height);
            Size size = TextMeasurer.mkc(axis.opx().__n5feceb66ffc86f38d952786c(), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), area, TextAlignment.Center, TextAlignment.Center);
            bool isEdge = i == 0 || i == axis.opc.Count - 1;
            if (horizontal)
            {
                total += isEdge ? size.Width / 2 : size.Width;
            }
            else
            {
                total += isEdge ? size.Height / 2 : size.Height;
            }

            if (isEdge)
            {
                total--;
            }
            else
            {
                total -= 2;
            }
        }

        return (int)(total + 0.5);
    }

    /// <summary>
    /// For positive input, the awzt result is raised by 1 when it differs from the input. For
    /// negative input, the awzt result of the magnitude is negated without that step.
    /// </summary>
    private static double TruncateTowardZero(double value)
    {
        bool positive = true;
        if (value < 0.0)
        {
            positive = false;
        }

        value = Math.Abs(value);
        if (positive)
        {
            double result = MathUtil.awzt(value);
            if (result != value)
            {
                result++;
            }

            return result;
        }

        double truncated = MathUtil.awzt(value);
        return 0.0 - truncated;
    }

    /// <summary>
    /// Mirrors TruncateTowardZero. Positive input returns the awzt result as it is, while negative
    /// input is raised by 1 in magnitude when it was not already exact, and then negated.
    /// </summary>
    private static double TruncateAwayFromZero(double value)
    {
        bool positive = true;
        if (value < 0.0)
        {
            positive = false;
        }

        value = Math.Abs(value);
        if (positive)
        {
            return MathUtil.awzt(value);
        }

        double result = MathUtil.awzt(value);
        if (result != value)
        {
            result++;
        }

        return 0.0 - result;
    }

    /// <summary>
    /// Returns false as soon as any plot is a stock chart type, even if another plot would qualify.
    /// Otherwise it returns true if any plot's flag is set, and false when there are no plots.
    /// </summary>
    private static bool IsValidSeriesData(ChartModel chart)
    {
        for (int index = 0; index < chart.__n4523540f1504cd17100c4835().Count; index++)
        {
            IPlotHost plot = chart.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(index);
            if (plot.__n8527a891e224136950ff32ca() == ElementKind2.StockHighLowClose
                || plot.__n8527a891e224136950ff32ca() == ElementKind2.StockVolumeHighLowClose
                || plot.__n8527a891e224136950ff32ca() == ElementKind2.StockOpenHighLowClose)
            {
                return false;
            }
        }

        for (int index = 0; index < chart.__n4523540f1504cd17100c4835().Count; index++)
        {
            IPlotHost plot = chart.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(index);
            if (plot.__n4a44dc15364204a80fe80e90())
            {
                return true;
            }
        }

        return false;
    }
}
