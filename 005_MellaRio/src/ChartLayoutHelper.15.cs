/*
 * Picks axis bounds and a major tick step for a value range, then writes them back to the range.
 * LayoutSeries decides which bounds are automatic and passes a mode to AdjustAxisBound.
 * AdjustAxisBound compares the spacing between ticks with the label text height, changes the step
 * through DecreaseStep or IncreaseStep, and rebuilds the ticks with LayoutTicks. ComputeTickStep
 * finds rounded bounds for a given step and then tightens or loosens that step by tick count.
 * MeasureLabelWidth formats each tick label as it would be drawn and returns the narrowest
 * measured width.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class ChartLayoutHelper
{
    /// <summary>
    /// Mode 1 computes only the minimum, stepping down from maximum. Mode 2 computes only the
    /// maximum, stepping up from minimum. Any other mode computes both bounds, stepping out from
    /// zero. axisMin and axisMax stay local, so the only output is the changed step.
    /// </summary>
    internal static void ComputeTickStep(ValueRange range, double minimum, double maximum, ref double step, int mode, double dataMaximum, double dataMinimum, bool trimMaximum, bool trimMinimum, bool forceTrim)
    {
        double axisMin = minimum;
        double axisMax = maximum;
        // When true, this lets a bound move one extra step even if it sits at zero.
        bool shiftFromZero = ShouldSkipSeries(range.GetChart().GetCrossRange()) && range.IsShiftAllowed();
        int decimals = MathHelper2.GetDecimalPlaces(step);
        if (mode == 1)
        {
            if (range.IsMinAuto())
            {
                double candidate = maximum;
                // The loop stops at the last multiple that lies less than one step below minimum,
                // so axisMin ends at or just under minimum.
                while (candidate >= minimum || minimum - candidate < step)
                {
                    candidate = MathHelper2.Round(candidate, decimals);
                    axisMin = candidate;
                    candidate = MathHelper2.Subtract(candidate, step);
                }
                if ((forceTrim || IsSkippableToken(range.GetChart())) && axisMin <= MathHelper2.Subtract(dataMinimum, step) && axisMin != 0.0 && trimMinimum)
                {
                    axisMin = MathHelper2.Add(axisMin, step);
                }
                // This adds headroom when the data nearly fills the span. For example, with
                // dataMinimum -48, maximum 0 and axisMin -50, the ratio is 0.96, which is above
                // 0.952, so axisMin moves to -60.
                if (!(MathHelper2.Subtract(dataMinimum, axisMin) > step) && (dataMinimum - maximum) / (axisMin - maximum) > 0.9523809523809523 && (axisMin != 0.0 || shiftFromZero))
                {
                    axisMin = MathHelper2.Round(axisMin - step, decimals);
                }
            }
            else
            {
                axisMin = range.GetFixedMin();
            }
        }
        else if (mode == 2)
        {
            if (range.IsMaxAuto())
            {
                double candidate = minimum;
                // For example, with minimum 0, maximum 47 and step 10, axisMax ends at 50, because
                // 60 is neither at most 47 nor under 57.
                while (candidate <= maximum || candidate < maximum + step)
                {
                    candidate = MathHelper2.Round(candidate, decimals);
                    axisMax = candidate;
                    candidate = MathHelper2.Add(candidate, step);
                }
                if ((forceTrim || IsSkippableToken(range.GetChart())) && axisMax >= dataMaximum + step && axisMax != 0.0 && trimMaximum)
                {
                    axisMax = MathHelper2.Subtract(axisMax, step);
                }
                // This mirrors the minimum case. Data maximum 48 against axisMax 50 gives 0.96, so
                // axisMax becomes 60. Data maximum 47 gives 0.94, so axisMax stays at 50.
                if (!(MathHelper2.Subtract(axisMax, dataMaximum) > step) && (dataMaximum - minimum) / (axisMax - minimum) > 0.9523809523809523 && (axisMax != 0.0 || shiftFromZero))
                {
                    axisMax = MathHelper2.Round(axisMax + step, decimals);
                }
            }
            else
            {
                axisMax = range.GetFixedMax();
            }
        }
        else
        {
            if (range.IsMinAuto())
            {
                double candidate = 0.0;
                while (candidate >= minimum || minimum - candidate < step)
                {
                    candidate = MathHelper2.Round(candidate, decimals);
                    axisMin = candidate;
                    candidate = MathHelper2.Subtract(candidate, step);
                }
                if ((forceTrim || IsSkippableToken(range.GetChart())) && axisMin <= MathHelper2.Subtract(dataMinimum, step) && axisMin != 0.0 && trimMinimum)
                {
                    axisMin = MathHelper2.Add(axisMin, step);
                }
                // Unlike mode 1, a zero bound is never pushed further here, because the search
                // started from zero.
                if (!(MathHelper2.Subtract(dataMinimum, axisMin) > step) && (dataMinimum - maximum) / (axisMin - maximum) > 0.9523809523809523 && axisMin != 0.0)
                {
                    axisMin = MathHelper2.Round(axisMin - step, decimals);
                }
            }
            else
            {
                axisMin = range.GetFixedMin();
            }
            if (range.IsMaxAuto())
            {
                double candidate = 0.0;
                while (candidate <= maximum || candidate < maximum + step)
                {
                    candidate = MathHelper2.Round(candidate, decimals);
                    axisMax = candidate;
                    candidate = MathHelper2.Add(candidate, step);
                }
                if ((forceTrim || IsSkippableToken(range.GetChart())) && axisMax >= dataMaximum + step && axisMax != 0.0 && trimMaximum)
                {
                    axisMax = MathHelper2.Subtract(axisMax, step);
                }
                if (!(MathHelper2.Subtract(axisMax, dataMaximum) > step) && (dataMaximum - minimum) / (axisMax - minimum) > 0.9523809523809523 && axisMax != 0.0)
                {
                    axisMax = MathHelper2.Round(axisMax + step, decimals);
                }
            }
            else
            {
                axisMax = range.GetFixedMax();
            }
        }
        double previousStep = step;
        // This counts the intervals that the chosen bounds span at the current step.
        double tickCount = (axisMax - axisMin) / step;
        int tickLimit = ShouldSkipSeries(range.GetChart().GetCrossRange()) ? 10 : 11;
        // Too many ticks makes the step coarser at once, and the method stops there.
        if (tickCount >= tickLimit)
        {
            IncreaseStep(ref step);
            return;
        }
        DecreaseStep(ref step);
        // The finer step is kept only when it gives at most 10 intervals. Otherwise the caller's
        // step is restored.
        if (axisMax - axisMin > 10.0 * step)
        {
            step = previousStep;
        }
    }

    /// <summary>
    /// Nothing changes for logarithmic ranges or for ranges with two or fewer ticks. TickValues is
    /// read as descending, so index 0 is the top tick and the last index is the bottom tick.
    /// </summary>
    internal static void LayoutSeries(ValueRange range, double maximum, double minimum, TokenKind kind, float axisLength, bool autoScale, DataSeries series, bool maximumAuto, bool minimumAuto, bool scaleTicks)
    {
        ArrayList ticks = range.TickValues;
        if (range.GetLayoutMode() == LayoutMode2.Logarithmic)
        {
            return;
        }
        if (ticks.Count <= 2)
        {
            return;
        }
        // An all-zero range is given the fixed bounds 0 to 1. Both bounds then count as manual, so
        // any later mode choice treats them as fixed.
        if (maximum == minimum && maximum == 0.0)
        {
            range.SetMax(1.0);
            maximum = 1.0;
            range.SetMin(0.0);
            maximumAuto = false;
            minimumAuto = false;
        }
        if (!autoScale || !scaleTicks)
        {
            return;
        }
        bool isPercent = IsPercentKind(kind);
        if (isPercent)
        {
            // An automatic percent maximum of exactly 100 is pinned, and the same applies to a
            // minimum of -100.
            if (maximum == 100.0 && maximumAuto)
            {
                range.SetMax(100.0);
            }
            if (minimum == -100.0 && minimumAuto)
            {
                range.SetMin(-100.0);
            }
        }
        int mode = 1;
        double lowest = (double)range.TickValues[range.TickValues.Count - 1];
        double highest = (double)range.TickValues[0];
        // Both bounds are automatic here. A zero bottom tick selects mode 2, which grows only the
        // maximum. A zero top tick selects mode 1 and takes precedence, because it is checked
        // last.
        if (maximumAuto && minimumAuto)
        {
            mode = 3;
            if (lowest == 0.0)
            {
                mode = 2;
            }
            if (highest == 0.0)
            {
                mode = 1;
            }
        }
        else if (maximumAuto || !minimumAuto)
        {
            mode = 2;
        }
        double step = range.GetMajorUnit();
        AdjustAxisBound(ref step, range, series, axisLength, mode, lowest, highest, maximum, minimum, maximumAuto, minimumAuto, isPercent);
        if (ticks.Count < 2)
        {
            return;
        }
        // AdjustAxisBound may have rebuilt the ticks, so the new top and bottom ticks become the
        // range bounds.
        range.SetMax((double)ticks[0]);
        range.SetMin((double)ticks[ticks.Count - 1]);
        range.SetMajorUnit(step);
        if (range.IsMinorUnitAuto())
        {
            // An automatic minor unit is always one fifth of the new major unit.
            range.SetMinorUnit(range.GetMajorUnit() / 5.0);
        }
    }

    private static void AdjustAxisBound(ref double step, ValueRange range, DataSeries series, float axisLength, int mode, double lowest, double highest, double maximum, double minimum, bool maximumAuto, bool minimumAuto, bool isPercent)
    {
        ChartModel2 chart = range.GetChart();
        ArrayList ticks = range.TickValues;
        if (range.GetLayoutMode() == LayoutMode2.Logarithmic)
        {
            return;
        }
        if (ticks.Count <= 2)
        {
            return;
        }
        float labelSize = range.GetLabelStyle().GetTextHeight();
        // This is the pixel gap between neighbouring ticks. Dividing it by the label height gives
        // how many label heights fit between ticks.
        float spacing = axisLength / (range.TickValues.Count - 1);
        // Ticks more than 9 label heights apart are refined, but only when the token check passes
        // or a bound is fixed.
        if (spacing / labelSize > 9f && (IsSkippableToken(chart) || !maximumAuto || !minimumAuto))
        {
            DecreaseStep(ref step);
            // If the finer step would create more than 11 intervals, the step is coarsened back
            // and the ticks are left unchanged.
            if ((double)ticks[0] - (double)ticks[ticks.Count - 1] > 11.0 * step)
            {
                IncreaseStep(ref step);
                return;
            }
            LayoutTicks(range, mode, step, lowest, highest, ticks, maximum, minimum, maximumAuto, minimumAuto, isPercent);
            return;
        }
        // Ticks closer than 3 label heights get a larger step and a new tick layout. The method
        // then calls itself again, and the recursion ends only once the spacing reaches 3 label
        // heights or the tick count drops to 2 or fewer.
        if (spacing / labelSize < 3f)
        {
            IncreaseStep(ref step);
            LayoutTicks(range, mode, step, lowest, highest, ticks, maximum, minimum, maximumAuto, minimumAuto, isPercent);
            AdjustAxisBound(ref step, range, series, axisLength, mode, lowest, highest, maximum, minimum, maximumAuto, minimumAuto, isPercent);
        }
    }

    /// <summary>
    /// The width argument is not read. The result is the smallest label width, not the largest.
    /// </summary>
    private static float MeasureLabelWidth(ValueRange range, DataSeries series, float width)
    {
        TokenKind kind = series.GetValueKind();
        TextStyle style = range.GetLabelStyle();
        DataPoint3 firstPoint = series.GetPoints().GetAt(0);
        string formatCode = firstPoint != null ? firstPoint.GetNumberFormat() : "";
        bool formatOption = firstPoint != null && firstPoint.GetFormatOption();
        bool useSourceFormat = false;
        // Source number formatting is used only when the label style is linked to the source and
        // the series has a first point.
        if (style.IsLinkedToSource() && firstPoint != null)
        {
            useSourceFormat = true;
        }
        // The start value is about int.MaxValue, so the first measured width replaces it. With no
        // ticks, this value is returned unchanged.
        float minWidth = 2.1474836E+09f;
        for (int index = 0; index < range.TickValues.Count; index++)
        {
            double value = (double)range.TickValues[index];
            // Percent values are divided by 100, and the point's own format code is replaced
            // before formatting.
            if (IsPercentKind(kind))
            {
                value /= 100.0;
                formatCode = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 9);
            }
            // The value is scaled by ten to the display unit's power before it is formatted.
            value *= Math.Pow(10.0, (int)range.GetDisplayUnit().GetPowerOfTen());
            string text = useSourceFormat
                ? TextFormatter.Format(range.GetChart().GetWorkbook(), value, formatCode, formatOption)
                : LabelLayout2.FormatCellText(range, value);
            // Each label is measured within the chart's full width and height, centred on both
            // axes.
            Size bounds = new Size(range.GetChart().GetWidth(), range.GetChart().GetHeight());
            Size size = TextMeasurer.MeasureText(range.GetChart().GetRenderContext(), text, style.GetFont(), style.GetTextFormat(), bounds, TextAlignment.Center, TextAlignment.Center);
            if (size.Width < minWidth)
            {
                minWidth = size.Width;
            }
        }
        return minWidth;
    }
}
