/*
 * Computes the tick values for a chart value axis and widens the tick step until the measured
 * labels fit. LayoutSeries is the entry point. It patches an all-zero range, has ResolveOffsets
 * choose the bounds, step and direction mode, and has BuildTickValues refill the caller's ticks
 * list. MeasureLabelOffset then sums the label sizes. While labels overflow, the step grows by one
 * and the ticks are rebuilt and measured again. The first tick, the last tick and the step are
 * finally written back to the AxisScale.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Recurses on each node's child list and adds the returned list as one element, so the result
    /// mirrors the tree as nested ArrayLists. A leaf yields an empty list, so two leaf nodes give a
    /// list holding two empty lists. Every element must be a ChildNode or the cast throws.
    /// </summary>
    internal static ArrayList CollectDescendants(ArrayList nodes, bool flag)
    {
        ArrayList result = new ArrayList();
        for (int i = 0; i < nodes.Count; i++)
        {
            ArrayList children = CollectDescendants(((ChildNode)nodes[i]).__n5feceb66ffc86f38d952786c(), flag);
            result.Add(children);
        }
        return result;
    }

    internal static void LayoutSeries(RenderContext2 context, AxisScale axis, double maximum, double minimum, ArrayList ticks, TokenKind chartKind, Rectangle bounds, bool isHorizontal, DataSeries series)
    {
        // Keeps the incoming data range, because ResolveOffsets may overwrite minimum and maximum
        // through ref.
        double dataMax = maximum;
        double dataMin = minimum;
        axis.arvd();
        // A range of exactly zero to zero is replaced so that tick generation has a non-empty
        // span. arve gets 10, __nef2d127de37b942baad06145 gets 1, and maximum and dataMax become
        // 10.
        if (maximum == minimum && maximum == 0d)
        {
            axis.arve(10d);
            maximum = 10d;
            dataMax = 10d;
            axis.__nef2d127de37b942baad06145(1d);
        }

        // The auto flags are read after any adjustment above and are passed to BuildTickValues
        // unchanged across rebuilds.
        bool isMaxAuto = axis.__n59e19706d51d39f66711c265();
        bool isMinAuto = axis.__n670671cd97404156226e5079();
        double step = 0d;
        int mode = 1;
        bool seriesFlag = series.agyd();
        // When series.agyd() is true, a maximum of exactly 100 is pinned through arve(100), and a
        // minimum of at least 1 is set to 1, each only when its auto flag holds.
        if (seriesFlag)
        {
            if (maximum == 100d && axis.__n59e19706d51d39f66711c265())
            {
                axis.arve(100d);
            }
            if (minimum >= 1d && axis.__n670671cd97404156226e5079())
            {
                axis.__nef2d127de37b942baad06145(1d);
            }
        }

        double axisMax = 0d;
        double axisMin = 0d;
        ResolveOffsets(ref axisMax, ref axisMin, ref minimum, ref maximum, ref step, ref mode, axis, isHorizontal);
        BuildTickValues(axis, mode, step, axisMin, axisMax, ticks, dataMax, dataMin, isMaxAuto, isMinAuto, seriesFlag);
        int labelExtent = MeasureLabelOffset(context, axis, isHorizontal, series, bounds);

        // The available length comes from the chart's alfh() size when alfl() is true, otherwise
        // from the bounds. Width is used for horizontal axes and height for vertical ones.
        int available;
        if (axis.arvd().alfl())
        {
            if (isHorizontal)
            {
                available = (int)axis.arvd().alfh().aguy();
            }
            else
            {
                available = (int)axis.arvd().alfh().agva();
            }
        }
        else if (isHorizontal)
        {
            available = bounds.Width;
        }
        else
        {
            available = bounds.Height;
        }

        // Runs only when __n35135aaa6cc23891b40cb3f3 is true, more than three ticks exist and
        // available is nonzero. Each pass adds 1 to the step and rebuilds the ticks. Over 0 to 10
        // in mode 2, steps 1, 2 and 3 give 11, 6 and 5 ticks. The loop stops once three ticks or
        // fewer remain.
        while (axis.__n35135aaa6cc23891b40cb3f3() && ticks.Count > 3 && labelExtent > available && available != 0)
        {
            step++;
            BuildTickValues(axis, mode, step, axisMin, axisMax, ticks, dataMax, dataMin, isMaxAuto, isMinAuto, seriesFlag);
            labelExtent = MeasureLabelOffset(context, axis, isHorizontal, series, bounds);
        }

        // With fewer than two ticks the axis keeps the bounds set so far.
        if (ticks.Count < 2)
        {
            return;
        }
        // Ticks are stored in descending order, so index 0 is the highest value and the last index
        // the lowest.
        axis.arve(axis.arux((double)ticks[0]));
        axis.__nef2d127de37b942baad06145(axis.arux((double)ticks[ticks.Count - 1]));
        if (axis.__n35135aaa6cc23891b40cb3f3())
        {
            axis.aruy(axis.arux(step));
        }
        if (axis.__n624b60c58c9d8bfb6ff1886c())
        {
            axis.__ne7f6c011776e8db7cd330b54(axis.__n8527a891e224136950ff32ca());
        }
    }

    private static void ResolveOffsets(ref double axisMax, ref double axisMin, ref double minimum, ref double maximum, ref double step, ref int mode, AxisScale axis, bool isHorizontal)
    {
        double lower;
        double upper;
        // A step of 1 is the default whenever __n35135aaa6cc23891b40cb3f3 is true.
        step = 1d;
        if (!axis.__n35135aaa6cc23891b40cb3f3())
        {
            step = axis.arvc(axis.__n8527a891e224136950ff32ca());
            // The int casts truncate toward zero, so a minimum of -2.5 becomes -2. The upper end
            // gains one step above the truncated maximum.
            lower = (int)minimum;
            upper = (int)maximum + step;
        }
        else
        {
            // Otherwise both ends are rounded outward to integers, the minimum down and the
            // maximum up.
            lower = ComputeSignedMagnitude(minimum);
            upper = ComputeStepSize(maximum);
        }
        axisMin = lower;
        axisMax = upper;

        bool isMaxAuto = axis.__n59e19706d51d39f66711c265();
        bool isMinAuto = axis.__n670671cd97404156226e5079();
        // With both ends automatic, a range that is entirely non-negative starts at zero. For
        // example, lower 3 and upper 8 give axisMin 0. Otherwise axisMin starts at lower. Both
        // cases count upward (mode 2).
        if (isMaxAuto && isMinAuto)
        {
            if (lower >= 0d && upper >= 0d)
            {
                axis.__nef2d127de37b942baad06145(axis.arux(0d));
                mode = 2;
                axisMin = 0d;
            }
            else
            {
                axis.__nef2d127de37b942baad06145(axis.arux(lower));
                mode = 2;
                axisMin = lower;
            }
            return;
        }
        // With only the minimum automatic, the top is fixed from the axis and ticks count downward
        // (mode 1). The caller's maximum is overwritten with that top.
        if (isMinAuto)
        {
            mode = 1;
            axisMax = axis.arvc(axis.__nb17ef6d19c7a5b1ee83b907c());
            maximum = axisMax;
            return;
        }
        // With only the maximum automatic, the bottom is fixed from the axis and ticks count
        // upward.
        if (isMaxAuto)
        {
            mode = 2;
            axisMin = axis.arvc(axis.__nf5ca38f748a1d6eaf726b8a4());
            minimum = axisMin;
            return;
        }
        // With neither end automatic, both bounds come from the axis and the caller's range is
        // replaced by them.
        mode = 2;
        axisMin = axis.arvc(axis.__nf5ca38f748a1d6eaf726b8a4());
        axisMax = axis.arvc(axis.__nb17ef6d19c7a5b1ee83b907c());
        minimum = axis.arvc(axis.__nf5ca38f748a1d6eaf726b8a4());
        maximum = axis.arvc(axis.__nb17ef6d19c7a5b1ee83b907c());
    }

    private static void BuildTickValues(AxisScale axis, int mode, double step, double axisMin, double axisMax, ArrayList ticks, double dataMax, double dataMin, bool isMaxAuto, bool isMinAuto, bool seriesFlag)
    {
        // Clearing is required because LayoutSeries calls this repeatedly on the same list.
        ticks.Clear();
        double value;
        if (mode == 1)
        {
            // Mode 1 walks down from axisMax. The SubtractRounded test admits ticks just below
            // axisMin. When the minimum is not automatic, values under arvl() are replaced by
            // arvl().
            value = axisMax;
            while (value >= axisMin || ShapeGeometry2.SubtractRounded(axisMin, value) < step)
            {
                if (!axis.__n670671cd97404156226e5079() && value < axis.arvl())
                {
                    ticks.Add(axis.arvl());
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
            // Mode 2 walks up from axisMin and continues while value is below axisMax plus step,
            // so one tick may overshoot. Over 0 to 10 with step 3 it yields 0, 3, 6, 9, 12. Values
            // above arvk() are clamped to arvk() when the maximum is not automatic. The list is
            // then reversed to descending order.
            value = axisMin;
            while (value <= axisMax || value < axisMax + step)
            {
                if (!axis.__n59e19706d51d39f66711c265() && value > axis.arvk())
                {
                    ticks.Add(axis.arvk());
                }
                else
                {
                    ticks.Add(value);
                }
                value += step;
            }
            ticks.Reverse();
            return;
        }

        // Any other mode builds the ticks from zero upward, reverses them, then appends values
        // from minus one step downward. The whole list ends up descending across zero.
        value = 0d;
        while (value <= axisMax || ShapeGeometry2.SubtractRounded(value, axisMax) < step)
        {
            if (!axis.__n59e19706d51d39f66711c265() && value > axis.arvk())
            {
                ticks.Add(axis.arvk());
            }
            else
            {
                ticks.Add(value);
            }
            value += step;
        }
        ticks.Reverse();

        value = 0d - step;
        while (value >= axisMin || ShapeGeometry2.SubtractRounded(axisMin, value) < step)
        {
            if (!axis.__n670671cd97404156226e5079() && value < axis.arvl())
            {
                ticks.Add(axis.arvl());
            }
            else
            {
                ticks.Add(value);
            }
            value -= step;
        }
    }

    /// <summary>
    /// Rounds the magnitude up and keeps the sign, so 2.1 gives 3 and -2.1 gives -3.
    /// </summary>
    private static int CeilingAwayFromZero(double value)
    {
        if (value >= 0d)
        {
            return (int)Math.Ceiling(value);
        }
        return -(int)Math.Ceiling(-value);
    }

    private static int MeasureLabelOffset(RenderContext2 context, AxisScale axis, bool isHorizontal, DataSeries series, Rectangle bounds)
    {
        // A zero extent cannot exceed a positive available length, so the widening loop in
        // LayoutSeries does not run for this kind.
        if (axis.__n6f4b6612125fb3a0daecd279() == ValueKind8.Series)
        {
            return 0;
        }

        ChartModel chart = axis.arvd();
        LabelStyle labelStyle = axis.arvi();
        DataPoint2 point = series.agxm().hju(0);
        string numberFormat = point != null ? point.__n4523540f1504cd17100c4835() : "";
        bool linked = point != null && point.__n4ec9599fc203d176a301536c();
        bool useSourceFormat = false;
        // The first data point's number format is used only when the style flag is set and that
        // point exists. Otherwise the axis formats each value.
        if (labelStyle.__n4e07408562bedb8b60ce05c1() && point != null)
        {
            useSourceFormat = true;
        }

        int total = 0;
        for (int index = 0; index < axis.arui.Count; index++)
        {
            double value = axis.arux((double)axis.arui[index]);
            // For agyd() series every value is divided by 100 and the format is replaced before
            // the text is measured.
            if (series.agyd())
            {
                value /= 100d;
                numberFormat = RecordTableEnumerator.b("", 18);
            }

            string text;
            if (useSourceFormat)
            {
                text = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), value, numberFormat, linked);
            }
            else
            {
                text = LabelLayout2.FormatCellValue(axis, value);
            }

            Size maxSize = new Size(bounds.Width, bounds.Height);
            Size size = TextMeasurer3.agud(axis.arvd().__n5feceb66ffc86f38d952786c(), text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), maxSize, TextAlignment.Center, TextAlignment.Center);

            // The first and last labels count half their size, and every label is reduced by 1
            // (edge) or 2 (inner). Three horizontal labels each 40 wide give 19 + 38 + 19 = 76.
            bool isEdge = index == 0 || index == axis.arui.Count - 1;
            if (isHorizontal)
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
    /// Rounds toward positive infinity, via FloorToInt plus one for positive non-integers. So 2.3
    /// gives 3, and -2.7 gives -2.
    /// </summary>
    private static double ComputeStepSize(double value)
    {
        bool positive = true;
        if (value < 0d)
        {
            positive = false;
        }
        value = Math.Abs(value);
        if (!positive)
        {
            double floor = ShapeGeometry2.FloorToInt(value);
            return -floor;
        }
        double result = ShapeGeometry2.FloorToInt(value);
        if (result != value)
        {
            result++;
        }
        return result;
    }

    /// <summary>
    /// Rounds toward negative infinity, so 2.7 gives 2 and -2.3 gives -3. ResolveOffsets uses this
    /// for the lower end.
    /// </summary>
    private static double ComputeSignedMagnitude(double value)
    {
        bool positive = true;
        if (value < 0d)
        {
            positive = false;
        }
        value = Math.Abs(value);
        if (positive)
        {
            double floor = ShapeGeometry2.FloorToInt(value);
            return floor;
        }
        double result = ShapeGeometry2.FloorToInt(value);
        if (result != value)
        {
            result++;
        }
        return -result;
    }

    private static bool ContainsDigitChar(ChartModel chart)
    {
        // The stock-kind scan runs over every item first, so any stock item returns false even if
        // an earlier item would satisfy the second test.
        for (int i = 0; i < chart.__n4523540f1504cd17100c4835().Count; i++)
        {
            IDocumentReader item = chart.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(i);
            TokenKind kind = item.__n8527a891e224136950ff32ca();
            if (kind == TokenKind.StockHighLowClose || kind == TokenKind.StockVolumeHighLowClose || kind == TokenKind.StockOpenHighLowClose)
            {
                return false;
            }
        }
        // Otherwise returns true as soon as any item's __n4a44dc15364204a80fe80e90() is true. An
        // empty collection returns false.
        for (int j = 0; j < chart.__n4523540f1504cd17100c4835().Count; j++)
        {
            IDocumentReader item = chart.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(j);
            if (item.__n4a44dc15364204a80fe80e90())
            {
                return true;
            }
        }
        return false;
    }
}
