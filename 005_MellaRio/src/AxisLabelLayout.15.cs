/*
 * Computes automatic major ticks for a linear value axis. BuildAxisTicks checks that the scale is
 * linear and automatic and already holds more than two ticks, then picks a growth mode from which
 * ends are automatic and where zero falls, and passes it to AdjustTickValue. AdjustTickValue
 * compares the on-screen gap between ticks with the label font height, makes the major unit finer
 * or coarser, and has CollectTickSeries rebuild scale.TickValues in place. The tick list is kept
 * highest-first, so index 0 becomes the axis maximum and the last entry the minimum when
 * BuildAxisTicks writes them back with the major and minor units.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Works on the ticks already stored in scale.TickValues, so it does nothing useful until an
    /// earlier pass has filled that list with more than two values.
    /// </summary>
    internal static void BuildAxisTicks(AxisScale scale, double maxValue, double minValue, TokenKind kind, float length, bool autoScale, DataSeries series, bool autoMax, bool autoMin, bool autoUnit)
    {
        ChartModel chart = scale.GetChart();
        ArrayList ticks = scale.TickValues;
        if (scale.GetValueKind() == ValueKind8.Logarithmic)
        {
            return;
        }

        if (ticks.Count <= 2)
        {
            return;
        }

        double max = maxValue;
        double min = minValue;
        // An all-zero range gets a fixed 0 to 1 span, and both ends are treated as fixed from here
        // on, so the later trimming never stretches an empty axis.
        if (maxValue == minValue && maxValue == 0d)
        {
            scale.SetMaxValue(1d);
            maxValue = 1d;
            max = 1d;
            scale.SetMinValue(0d);
            autoMax = false;
            autoMin = false;
        }

        if (!autoScale || !autoUnit)
        {
            return;
        }

        // The stacked-percent test looks at both the passed series kind and the chart's own kind,
        // so either one can turn on percent handling.
        bool percent = kind == TokenKind.PercentStacked
            || kind == TokenKind.PercentStackedBar
            || chart.GetChartKind() == TokenKind.PercentStackedArea
            || chart.GetChartKind() == TokenKind.PercentStackedLine;

        if (percent)
        {
            if (maxValue == 100d && autoMax)
            {
                scale.SetMaxValue(100d);
            }

            if (minValue == -100d && autoMin)
            {
                scale.SetMinValue(-100d);
            }
        }

        int mode;
        // The list is highest-first, so the last entry is the lowest tick and entry 0 the highest.
        double lowest = (double)scale.TickValues[scale.TickValues.Count - 1];
        double highest = (double)scale.TickValues[0];
        if (autoMax && autoMin)
        {
            // Mode 3 grows ticks both ways from zero. When the lowest tick is 0 the axis only
            // needs to grow up (mode 2), and when the highest is 0 it only needs to grow down
            // (mode 1). For example, ticks 40..0 give mode 2.
            mode = 3;
            if (lowest == 0d)
            {
                mode = 2;
            }

            if (highest == 0d)
            {
                mode = 1;
            }
        }
        else if (autoMax || !autoMin)
        {
            // Mode 2 covers a fixed minimum and also the case where both ends are fixed. Mode 1 is
            // left for a fixed maximum with an automatic minimum.
            mode = 2;
        }
        else
        {
            mode = 1;
        }

        double unit = scale.GetMajorUnit();
        AdjustTickValue(ref unit, scale, series, length, mode, lowest, highest, max, min, autoMax, autoMin, percent);

        // After the adjustment the list may have been rebuilt with fewer than two ticks, and then
        // the scale keeps its previous bounds and unit.
        if (ticks.Count < 2)
        {
            return;
        }

        scale.SetMaxValue((double)ticks[0]);
        scale.SetMinValue((double)ticks[ticks.Count - 1]);
        scale.SetMajorUnit(unit);
        if (scale.IsAutoMinorUnit())
        {
            // With an automatic minor unit there are five minor divisions per major step, e.g. a
            // major unit of 10 gives 2.
            scale.SetMinorUnit(scale.GetMajorUnit() / 5d);
        }
    }

    /// <summary>
    /// Recurses until labels sit at least three font heights apart or the list shrinks to two
    /// ticks. Each pass changes unit by reference and rebuilds the shared tick list.
    /// </summary>
    private static void AdjustTickValue(ref double unit, AxisScale scale, DataSeries series, float length, int mode, double low, double high, double maxValue, double minValue, bool autoMax, bool autoMin, bool percent)
    {
        ChartModel chart = scale.GetChart();
        ArrayList ticks = scale.TickValues;
        if (scale.GetValueKind() == ValueKind8.Logarithmic)
        {
            return;
        }

        if (ticks.Count <= 2)
        {
            return;
        }

        float fontHeight = scale.GetLabelStyle().GetFontHeight();
        // This is the pixel gap between neighbouring ticks. For example, a length of 300 with 11
        // ticks gives 30, and with a 12-high font the ratio is 2.5, which takes the coarser-step
        // branch below.
        float spacing = length / (scale.TickValues.Count - 1);

        // Very wide gaps try a finer unit only when zero-based layout applies or one end is fixed.
        // If the current span would then need more than 11 steps, the unit is rounded back up and
        // the ticks are left as they were.
        if (spacing / fontHeight > 9f && (IsOperandStart(chart) || !autoMax || !autoMin))
        {
            RoundDownToNiceStep(ref unit);
            if ((double)ticks[0] - (double)ticks[ticks.Count - 1] > 11d * unit)
            {
                RoundUpToNiceStep(ref unit);
                return;
            }

            CollectTickSeries(scale, mode, unit, low, high, ticks, maxValue, minValue, autoMax, autoMin, percent);
            return;
        }

        if (spacing / fontHeight < 3f)
        {
            RoundUpToNiceStep(ref unit);
            CollectTickSeries(scale, mode, unit, low, high, ticks, maxValue, minValue, autoMax, autoMin, percent);
            // This pass reads the new tick count through scale.TickValues, which is the same list
            // CollectTickSeries just refilled.
            AdjustTickValue(ref unit, scale, series, length, mode, low, high, maxValue, minValue, autoMax, autoMin, percent);
        }
    }

    /// <summary>
    /// Returns the narrowest formatted tick label, not the widest. With no ticks it returns the
    /// starting value.
    /// </summary>
    private static float MeasureLabelWidth(AxisScale scale, DataSeries series, float length)
    {
        TokenKind kind = series.GetChartKind();
        ChartModel chart = scale.GetChart();
        LabelStyle style = scale.GetLabelStyle();
        DataPoint2 point = series.GetDataPoints().GetItem(0);
        string numberFormat = point != null ? point.GetNumberFormat() : "";
        bool formatLinked = point != null && point.IsFormatLinked();
        bool useSourceFormat = false;
        // Source formatting is used only when the label style links to the source and the series
        // has a first data point to take the format from.
        if (style.IsLinkedToSource() && point != null)
        {
            useSourceFormat = true;
        }

        float width = 2.1474836e+09f;
        for (int index = 0; index < scale.TickValues.Count; index++)
        {
            double value = (double)scale.TickValues[index];
            if (kind == TokenKind.PercentStacked || kind == TokenKind.PercentStackedBar)
            {
                // Percent-stacked tick values are stored as 0..100 and are scaled to fractions
                // before formatting.
                value /= 100d;
                numberFormat = RecordTableEnumerator.Decode("", 1);
            }

            string text = "";
            // The display unit works as a power-of-ten exponent, so a unit of 3 multiplies the
            // value by 1000.
            value *= Math.Pow(10d, (double)(int)scale.GetDisplayUnit().GetUnit());
            if (useSourceFormat)
            {
                text = CellRenderer3.FormatValue(chart.GetWorkbook(), (object)value, numberFormat, formatLinked);
            }
            else
            {
                text = LabelLayout2.FormatCellValue(scale, (object)value);
            }

            Size bounds = new Size(scale.GetChart().GetWidth(), scale.GetChart().GetHeight());
            Size textSize = TextMeasurer3.MeasureText(scale.GetChart().GetGraphics(), text, style.GetFont(), style.GetRotation(), bounds, TextAlignment.Center, TextAlignment.Center);
            if (textSize.Width < width)
            {
                width = textSize.Width;
            }
        }

        return width;
    }

    /// <summary>
    /// Clears the shared list and fills it again at multiples of step, ending highest-first in
    /// every mode. Extra ticks are added or removed at each automatic end depending on how far the
    /// data reaches into the last step.
    /// </summary>
    private static void CollectTickSeries(AxisScale scale, int mode, double step, double low, double high, ArrayList ticks, double maxValue, double minValue, bool autoMax, bool autoMin, bool percent)
    {
        // An automatic end gains one more tick only when the data covers more than this share of
        // the span out to the current end tick.
        const double fillRatio = 0.9523809523809523;
        ChartModel chart = scale.GetChart();
        ticks.Clear();

        if (mode == 1)
        {
            double value = high;
            int digits = ShapeGeometry2.CountDecimalDigits(step);
            // The loop keeps going until a tick lands at or below low, but less than one step
            // below it. For example, high 10, low 2.5 and step 2 give 10, 8, 6, 4, 2.
            while (value >= low || low - value < step)
            {
                // Each value is rounded to the step's decimal digits, so repeated subtraction does
                // not pile up floating-point drift.
                value = ShapeGeometry2.RoundToPrecision(value, digits);
                // With a fixed minimum, any tick past the bound is replaced by the bound itself.
                if (!autoMin && value < scale.GetMinBound())
                {
                    ticks.Add(scale.GetMinBound());
                }
                else
                {
                    ticks.Add(value);
                }

                value -= step;
            }

            if (autoMin)
            {
                double lowest = int.MaxValue;
                if (ticks.Count > 0)
                {
                    lowest = (double)ticks[ticks.Count - 1];
                }

                // For example, high 10, lowest tick 2, minValue 2.2 and step 2 give
                // (2.2-10)/(2-10) = 0.975, which is above the ratio, so 0 is appended. If the data
                // minimum sits more than a step above the end, the last tick is dropped unless the
                // data would fill too little of the span without it.
                if (minValue - lowest > step && lowest != 0d)
                {
                    lowest += step;
                    if ((minValue - high) / (lowest - high) <= fillRatio)
                    {
                        ticks.RemoveAt(ticks.Count - 1);
                    }
                }
                else if ((minValue - high) / (lowest - high) > fillRatio && lowest != 0d)
                {
                    ticks.Add(ShapeGeometry2.RoundToPrecision(lowest - step, digits));
                }
            }
        }
        else if (mode == 2)
        {
            double value = low;
            int digits = ShapeGeometry2.CountDecimalDigits(step);
            // This mirrors mode 1 upward from low. The list is built in ascending order and
            // reversed afterwards to keep it highest-first.
            while (value <= high || value < high + step)
            {
                value = ShapeGeometry2.RoundToPrecision(value, digits);
                if (!autoMax && value > scale.GetMaxBound())
                {
                    ticks.Add(scale.GetMaxBound());
                }
                else
                {
                    ticks.Add(value);
                }

                value += step;
            }

            if (autoMax)
            {
                double highest = int.MinValue;
                if (ticks.Count > 0)
                {
                    highest = (double)ticks[ticks.Count - 1];
                }

                if (highest - maxValue > step && highest != 0d)
                {
                    highest -= step;
                    if ((maxValue - low) / (highest - low) <= fillRatio)
                    {
                        ticks.RemoveAt(ticks.Count - 1);
                    }
                }
                else if ((maxValue - low) / (highest - low) > fillRatio && highest != 0d)
                {
                    ticks.Add(ShapeGeometry2.RoundToPrecision(highest + step, digits));
                }
            }

            ticks.Reverse();
        }
        else
        {
            double value = 0d;
            int digits = ShapeGeometry2.CountDecimalDigits(step);
            // The positive half is built from 0 up past high and trimmed against the data maximum.
            // It is reversed, and the negative half is then appended from -step downward, so zero
            // always appears exactly once.
            while (value <= high || value - high < step)
            {
                value = ShapeGeometry2.RoundToPrecision(value, digits);
                ticks.Add(value);
                value += step;
            }

            if (autoMax)
            {
                double highest = int.MinValue;
                if (ticks.Count > 0)
                {
                    highest = (double)ticks[ticks.Count - 1];
                }

                if (highest - maxValue > step)
                {
                    highest -= step;
                    if ((maxValue - minValue) / (highest - minValue) <= fillRatio)
                    {
                        ticks.RemoveAt(ticks.Count - 1);
                    }
                }
                else if ((maxValue - minValue) / (highest - minValue) > fillRatio)
                {
                    ticks.Add(ShapeGeometry2.RoundToPrecision(highest + step, digits));
                }
            }

            ticks.Reverse();

            value = 0d - step;
            // The negative ticks are appended in descending order, which keeps the whole list
            // highest-first after the reverse above.
            while (value >= low || low - value < step)
            {
                value = ShapeGeometry2.RoundToPrecision(value, digits);
                ticks.Add(value);
                value -= step;
            }

            if (autoMin)
            {
                double lowest = int.MaxValue;
                if (ticks.Count > 0)
                {
                    lowest = (double)ticks[ticks.Count - 1];
                }

                if (minValue - lowest > step)
                {
                    lowest += step;
                    if ((minValue - maxValue) / (lowest - maxValue) <= fillRatio)
                    {
                        ticks.RemoveAt(ticks.Count - 1);
                    }
                }
                else if ((minValue - maxValue) / (lowest - maxValue) > fillRatio)
                {
                    ticks.Add(ShapeGeometry2.RoundToPrecision(lowest - step, digits));
                }
            }
        }

        if (ticks.Count < 2)
        {
            return;
        }

        // For percent or zero-based layouts, an automatic end tick that sits a full step or more
        // past the data is dropped, but only when more than three ticks remain and the tick is not
        // zero.
        if ((percent || IsOperandStart(chart))
            && (double)ticks[0] >= maxValue + step
            && (double)ticks[0] != 0d
            && autoMax
            && ticks.Count > 3)
        {
            ticks.RemoveAt(0);
        }

        if ((percent || IsOperandStart(chart))
            && (double)ticks[ticks.Count - 1] <= minValue - step
            && (double)ticks[ticks.Count - 1] != 0d
            && autoMin
            && ticks.Count > 3)
        {
            ticks.RemoveAt(ticks.Count - 1);
        }
    }
}
