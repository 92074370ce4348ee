/*
 * Fits the tick step of a value axis to its data range and to the room its labels have.
 * LayoutTicks widens an all-zero range, sets percent-stacked bounds and picks an anchor mode from
 * which bounds are automatic and which end tick is zero. It then calls AdjustTickStep and writes
 * the first tick, last tick and step back to the axis. AdjustTickStep compares the gap between
 * ticks with the label font size, rescales the step and lays out the shared tick list again
 * through LayoutTickValues. ComputeTicks extends candidate bounds from an anchor in steps of
 * majorUnit and rescales majorUnit by the resulting step count. MeasureLabelSpacing measures the
 * narrowest formatted tick label.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial class ChartLayoutHelper
{

    internal static void ComputeTicks(ValueAxis axis, double rangeMin, double rangeMax, ref double majorUnit, int anchorMode, double dataMax, double dataMin, bool autoMax, bool autoMin, bool adjustBounds)
    {
        // axisMin and axisMax start at the given range, and each anchor mode replaces only the
        // sides it computes. They serve only to count steps at the end, since majorUnit is the
        // only result passed back to the caller.
        double axisMin = rangeMin;
        double axisMax = rangeMax;
        bool keepZeroBound = IsBubble(axis.pcx().__n4a44dc15364204a80fe80e90()) && axis.pct();
        HasScatterSeries(axis.pcx());
        double step = majorUnit;
        // The precision from MathUtil.avmv(step) is used to round every cursor and every extended
        // bound below.
        int decimals = MathUtil.avmv(step);

        // Mode 1 keeps axisMax at rangeMax and walks a cursor from rangeMax to find axisMin. Mode
        // 2 mirrors this from rangeMin to find axisMax, and any other mode walks both sides
        // starting from zero.
        if (anchorMode == 1)
        {
            double cursor = rangeMax;
            if (axis.__n670671cd97404156226e5079())
            {
                // axisMin keeps the last rounded cursor, and the loop exits only once the cursor
                // lies below rangeMin by at least majorUnit.
                while (cursor >= rangeMin || rangeMin - cursor < majorUnit)
                {
                    cursor = Math.Round(cursor, decimals);
                    axisMin = cursor;
                    cursor = MathUtil.avmv(cursor, step);
                }
                if (adjustBounds || HasScatterSeries(axis.pcx()))
                {
                    if (axisMin <= MathUtil.avmv(dataMin, step) && Math.Round(axisMin, 5) != 0d && autoMin)
                    {
                        axisMin = MathUtil.avmp(axisMin, step);
                    }
                }
                if (!(MathUtil.avmv(dataMin, axisMin) > majorUnit) || (axisMin == 0d && !keepZeroBound))
                {
                    // Extends axisMin one more step when dataMin sits close to it relative to the
                    // span down from rangeMax. With rangeMax 100, axisMin -20 and dataMin -19.5,
                    // the ratio is 119.5/120, about 0.996, so axisMin becomes -20 minus majorUnit.
                    // A zero bound is extended only when keepZeroBound is set.
                    if ((dataMin - rangeMax) / (axisMin - rangeMax) > 0.9523809523809523 && (Math.Round(axisMin, 5) != 0d || keepZeroBound))
                    {
                        axisMin = Math.Round(axisMin - majorUnit, decimals);
                    }
                }
            }
            else
            {
                // When the axis check fails, no walk is done and the lower bound is read from the
                // axis itself.
                axisMin = axis.__nf5ca38f748a1d6eaf726b8a4();
            }
        }
        else if (anchorMode == 2)
        {
            double cursor = rangeMin;
            if (axis.__n59e19706d51d39f66711c265())
            {
                // Mirror of the lower walk: it exits once the cursor is at least majorUnit above
                // rangeMax.
                while (cursor <= rangeMax || cursor < rangeMax + majorUnit)
                {
                    cursor = Math.Round(cursor, decimals);
                    axisMax = cursor;
                    cursor = MathUtil.avmp(cursor, step);
                }
                if (adjustBounds || HasScatterSeries(axis.pcx()))
                {
                    if (axisMax >= dataMax + majorUnit && axisMax != 0d && autoMax)
                    {
                        axisMax = MathUtil.avmv(axisMax, step);
                    }
                }
                if (!(MathUtil.avmv(axisMax, dataMax) > majorUnit) || (axisMax == 0d && !keepZeroBound))
                {
                    // Same closeness test as on the lower side, measured up from rangeMin.
                    if ((dataMax - rangeMin) / (axisMax - rangeMin) > 0.9523809523809523 && (axisMax != 0d || keepZeroBound))
                    {
                        axisMax = Math.Round(axisMax + majorUnit, decimals);
                    }
                }
            }
            else
            {
                axisMax = axis.__nb17ef6d19c7a5b1ee83b907c();
            }
        }
        else
        {
            // Both walks start from zero rather than from the opposite end of the range.
            double cursor = 0d;
            if (axis.__n670671cd97404156226e5079())
            {
                while (cursor >= rangeMin || rangeMin - cursor < majorUnit)
                {
                    cursor = Math.Round(cursor, decimals);
                    axisMin = cursor;
                    cursor = MathUtil.avmv(cursor, step);
                }
                if (adjustBounds || HasScatterSeries(axis.pcx()))
                {
                    if (axisMin <= MathUtil.avmv(dataMin, step) && Math.Round(axisMin, 5) != 0d && autoMin)
                    {
                        axisMin = MathUtil.avmp(axisMin, step);
                    }
                }
                // Unlike modes 1 and 2, keepZeroBound plays no part here, so a bound that rounds
                // to zero is never extended.
                if (!(MathUtil.avmv(dataMin, axisMin) > majorUnit) || Math.Round(axisMin, 5) == 0d)
                {
                    if ((dataMin - rangeMax) / (axisMin - rangeMax) > 0.9523809523809523 && Math.Round(axisMin, 5) != 0d)
                    {
                        axisMin = Math.Round(axisMin - majorUnit, decimals);
                    }
                }
            }
            else
            {
                axisMin = axis.__nf5ca38f748a1d6eaf726b8a4();
            }

            cursor = 0d;
            if (axis.__n59e19706d51d39f66711c265())
            {
                while (cursor <= rangeMax || cursor < rangeMax + majorUnit)
                {
                    cursor = Math.Round(cursor, decimals);
                    axisMax = cursor;
                    cursor = MathUtil.avmp(cursor, step);
                }
                if (adjustBounds || HasScatterSeries(axis.pcx()))
                {
                    if (axisMax >= dataMax + majorUnit && axisMax != 0d && autoMax)
                    {
                        axisMax = MathUtil.avmv(axisMax, step);
                    }
                }
                if (!(MathUtil.avmv(axisMax, dataMax) > majorUnit) || axisMax == 0d)
                {
                    if ((dataMax - rangeMin) / (axisMax - rangeMin) > 0.9523809523809523 && axisMax != 0d)
                    {
                        axisMax = Math.Round(axisMax + majorUnit, decimals);
                    }
                }
            }
            else
            {
                axisMax = axis.__nb17ef6d19c7a5b1ee83b907c();
            }
        }

        double originalUnit = majorUnit;
        // Example: axisMin 0, axisMax 50 and majorUnit 10 give 5 steps, under the limit of 11 (10
        // for bubble charts), so the step goes through ScaleFromNiceValue. If that yields 2, the
        // span of 50 exceeds 10 × 2 and majorUnit is restored to 10.
        double stepCount = (axisMax - axisMin) / majorUnit;
        int maxSteps = IsBubble(axis.pcx().__n4a44dc15364204a80fe80e90()) ? 10 : 11;
        // With too many steps the unit is rescaled by ScaleToNiceValue and kept without the span
        // check.
        if (stepCount >= maxSteps)
        {
            ScaleToNiceValue(ref majorUnit);
            return;
        }
        ScaleFromNiceValue(ref majorUnit);
        if (axisMax - axisMin > 10d * majorUnit)
        {
            majorUnit = originalUnit;
        }
    }

    /// <summary>
    /// ticks is the axis's own pci list, read with its first entry as the top bound and its last as
    /// the bottom, as the writes at the end show.
    /// </summary>
    internal static void LayoutTicks(ValueAxis axis, double dataMax, double dataMin, ChartType_Chart chartType, float axisLength, bool recalculate, ChartSeries2 series, bool autoMax, bool autoMin, bool autoMajorUnit)
    {
        axis.pcx();
        ArrayList ticks = axis.pci;
        if (axis.__n6f4b6612125fb3a0daecd279() == ChartKind.Series)
        {
            return;
        }
        if (ticks.Count <= 2)
        {
            return;
        }

        double rangeMax = dataMax;
        double rangeMin = dataMin;
        // An all-zero range is set to 0..1 on the axis and both bounds are then treated as fixed,
        // which makes the anchor choice below fall to mode 2.
        if (dataMax == dataMin && dataMax == 0d)
        {
            axis.__n4e07408562bedb8b60ce05c1(1d);
            dataMax = 1d;
            rangeMax = 1d;
            axis.__nef2d127de37b942baad06145(0d);
            autoMax = false;
            autoMin = false;
        }

        // Without recalculation, or with a fixed major unit, only the zero-range widening above is
        // applied.
        if (!recalculate || !autoMajorUnit)
        {
            return;
        }

        bool isPercentStacked = IsPercentStacked(chartType);
        if (isPercentStacked)
        {
            if (dataMax == 100d && autoMax)
            {
                axis.__n4e07408562bedb8b60ce05c1(100d);
            }
            if (dataMin == -100d && autoMin)
            {
                axis.__nef2d127de37b942baad06145(-100d);
            }
        }

        double minTick = (double)axis.pci[axis.pci.Count - 1];
        double maxTick = (double)axis.pci[0];
        int anchorMode;
        // With both bounds automatic, a zero bottom tick gives mode 2 and a zero top tick gives
        // mode 1; the top check runs last, so it wins when both are zero. Only autoMin gives mode
        // 1, and every other case, including two fixed bounds, gives mode 2.
        if (autoMax && autoMin)
        {
            anchorMode = 3;
            if (minTick == 0d)
            {
                anchorMode = 2;
            }
            if (maxTick == 0d)
            {
                anchorMode = 1;
            }
        }
        else if (autoMin)
        {
            anchorMode = 1;
        }
        else
        {
            anchorMode = 2;
        }

        double majorUnit = axis.__n8527a891e224136950ff32ca();
        // rangeMax and rangeMin arrive in AdjustTickStep as its dataMax and dataMin, so the
        // widened 1 is what it sees in the zero-range case.
        AdjustTickStep(ref majorUnit, axis, series, axisLength, anchorMode, minTick, maxTick, rangeMax, rangeMin, autoMax, autoMin, isPercentStacked);
        // The count is checked again because AdjustTickStep hands this same list to
        // LayoutTickValues.
        if (ticks.Count < 2)
        {
            return;
        }

        axis.__n4e07408562bedb8b60ce05c1((double)ticks[0]);
        axis.__nef2d127de37b942baad06145((double)ticks[ticks.Count - 1]);
        axis.pcs(majorUnit);
        // When the axis flag is set, pcw gets a fifth of the unit read back from the axis, for
        // example 2 for 10.
        if (axis.__n624b60c58c9d8bfb6ff1886c())
        {
            axis.pcw(axis.__n8527a891e224136950ff32ca() / 5d);
        }
    }

    private static void AdjustTickStep(ref double majorUnit, ValueAxis axis, ChartSeries2 series, float axisLength, int anchorMode, double minTick, double maxTick, double dataMax, double dataMin, bool autoMax, bool autoMin, bool isPercentStacked)
    {
        ChartModel2 model = axis.pcx();
        ArrayList ticks = axis.pci;
        if (axis.__n6f4b6612125fb3a0daecd279() == ChartKind.Series)
        {
            return;
        }
        if (ticks.Count <= 2)
        {
            return;
        }

        float fontSize = axis.pdc().rdm();
        // The gap is the axis length per interval: 200 over 11 ticks gives 20, and with a font
        // size of 10 the ratio is 2.
        float tickSpacing = axisLength / (axis.pci.Count - 1);

        // Above 9 font sizes per gap, the step is rescaled only for scatter charts or when a bound
        // is fixed. Ratios from 3 to 9, or above 9 with both bounds automatic and no scatter
        // series, leave the step unchanged.
        if (tickSpacing / fontSize > 9f && (HasScatterSeries(model) || !autoMax || !autoMin))
        {
            ScaleFromNiceValue(ref majorUnit);
            // If the tick span exceeds 11 of the new units, ScaleToNiceValue is applied and the
            // list is not laid out again.
            if ((double)ticks[0] - (double)ticks[ticks.Count - 1] > 11d * majorUnit)
            {
                ScaleToNiceValue(ref majorUnit);
                return;
            }
            LayoutTickValues(axis, anchorMode, majorUnit, minTick, maxTick, ticks, dataMax, dataMin, autoMax, autoMin, isPercentStacked);
            return;
        }

        // Below 3 font sizes per gap, the step is rescaled, the ticks are laid out again and the
        // check repeats on the new list. It stops once the ratio is no longer under 3 or two or
        // fewer ticks remain.
        if (tickSpacing / fontSize < 3f)
        {
            ScaleToNiceValue(ref majorUnit);
            LayoutTickValues(axis, anchorMode, majorUnit, minTick, maxTick, ticks, dataMax, dataMin, autoMax, autoMin, isPercentStacked);
            AdjustTickStep(ref majorUnit, axis, series, axisLength, anchorMode, minTick, maxTick, dataMax, dataMin, autoMax, autoMin, isPercentStacked);
        }
    }

    /// <summary>
    /// Returns the width of the narrowest tick label as it would be drawn. With no ticks it returns
    /// int.MaxValue as a float.
    /// </summary>
    private static float MeasureLabelSpacing(ValueAxis axis, ChartSeries2 series, float axisLength)
    {
        ChartType_Chart chartType = series.__n7902699be42c8a8e46fbbb45();
        TextStyle2 style = axis.pdc();
        DataPoint2 point = series.axuv().ahyk(0);
        string format = point != null ? point.__ne629fa6598d732768f7c726b() : null;
        bool linkedFormat = point != null && point.__nb17ef6d19c7a5b1ee83b907c();
        bool usePointFormat = false;
        // The first data point's format is used only when the style flag is set and that point
        // exists; otherwise each label goes through ChartLabelLayout3.FormatAxisValue.
        if (style.__n4e07408562bedb8b60ce05c1() && point != null)
        {
            usePointFormat = true;
        }

        float minWidth = int.MaxValue;
        for (int index = 0; index < axis.pci.Count; index++)
        {
            double value = (double)axis.pci[index];
            // Percent-stacked ticks are divided by 100, so 50 becomes 0.5. The format is replaced
            // from TextLineFormatCollection.b and stays replaced for later ticks.
            if (IsPercentStacked(chartType))
            {
                value /= 100d;
                format = TextLineFormatCollection.b("", 8);
            }
            // The value is then multiplied by ten to the integer power read through axis.pcs();
            // for example, a power of -3 turns 2000 into 2.
            value *= Math.Pow(10d, (int)axis.pcs().__n6b86b273ff34fce19d6b804e());

            string text;
            if (usePointFormat)
            {
                text = TableCellPainter.FormatValue((object)value, format, linkedFormat);
            }
            else
            {
                text = ChartLabelLayout3.FormatAxisValue(axis, (object)value);
            }

            // Each label is measured centred in a box sized from the chart model, and only its
            // width is compared.
            Size bounds = new Size(axis.pcx().__n5feceb66ffc86f38d952786c(), axis.pcx().__n6b86b273ff34fce19d6b804e());
            Size size = TextMeasurer.vcx(axis.pcx().__n0b918943df0962bc7a1824c0(), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), bounds, TextAlignment.Center, TextAlignment.Center);
            if (size.Width < minWidth)
            {
                minWidth = size.Width;
            }
        }
        return minWidth;
    }
}
