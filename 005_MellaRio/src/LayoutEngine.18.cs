/*
 * Recomputes the tick list of an automatically scaled value axis and writes the resulting maximum,
 * minimum, major unit and, when automatic, minor unit back to the canvas. GenerateAxisTicks picks
 * an anchoring mode from which axis ends are automatic and where zero falls. RefineTickSpacing
 * then compares the pixel gap between ticks with the label font height, adjusts the major unit and
 * has CollectTickValues refill the tick list in place. The tick list is ordered from largest to
 * smallest, so index 0 is the top of the axis. MeasureLabelWidth formats each tick as a label and
 * measures the narrowest one.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Does nothing for a fixed layout or a list of two or fewer ticks; otherwise the tick list is
    /// rebuilt and its first and last entries become the axis maximum and minimum.
    /// </summary>
    internal static void GenerateAxisTicks(Canvas2 canvas, double maximum, double minimum, TokenKind seriesKind, float axisLength, bool adjustTicks, Series2 series, bool isMaxAuto, bool isMinAuto, bool autoScale)
    {
        PlotArea2 plotArea = canvas.GetPlotArea();
        ArrayList ticks = canvas.TickValues;
        if (canvas.GetLayoutMode() == LayoutMode2.Fixed)
        {
            return;
        }
        if (ticks.Count <= 2)
        {
            return;
        }
        // An all-zero data range gets a 0 to 1 axis, and both ends are then treated as fixed, so
        // neither is extended later.
        if (maximum == minimum && maximum == 0.0)
        {
            canvas.SetMaximum(1.0);
            maximum = 1.0;
            canvas.SetMinimum(0.0);
            isMaxAuto = false;
            isMinAuto = false;
        }
        if (!adjustTicks || !autoScale)
        {
            return;
        }
        bool isPercent = seriesKind == TokenKind.PercentStackedColumn
            || seriesKind == TokenKind.PercentStackedBar
            || plotArea.GetChartKind() == TokenKind.PercentStackedArea
            || plotArea.GetChartKind() == TokenKind.PercentStackedLine;
        if (isPercent)
        {
            if (maximum == 100.0 && isMaxAuto)
            {
                canvas.SetMaximum(100.0);
            }
            if (minimum == -100.0 && isMinAuto)
            {
                canvas.SetMinimum(-100.0);
            }
        }
        int tickMode;
        // The list is ordered from largest to smallest, so the last entry is the lowest tick and
        // the first entry the highest; both are read before the list is refilled.
        double lowTick = (double)canvas.TickValues[canvas.TickValues.Count - 1];
        double highTick = (double)canvas.TickValues[0];
        // Mode 1 anchors at the top tick and steps down, mode 2 anchors at the bottom tick and
        // steps up, and mode 3 steps both ways from zero. With both ends automatic, a top tick of
        // zero wins over a bottom tick of zero, because its check runs last.
        if (isMaxAuto && isMinAuto)
        {
            tickMode = 3;
            if (lowTick == 0.0)
            {
                tickMode = 2;
            }
            if (highTick == 0.0)
            {
                tickMode = 1;
            }
        }
        else if (isMaxAuto || !isMinAuto)
        {
            tickMode = 2;
        }
        else
        {
            tickMode = 1;
        }
        double majorUnit = canvas.GetMajorUnit();
        RefineTickSpacing(ref majorUnit, canvas, series, axisLength, tickMode, lowTick, highTick, maximum, minimum, isMaxAuto, isMinAuto, isPercent);
        // The tick list is read again here because CollectTickValues clears and refills the list
        // it is given.
        if (ticks.Count < 2)
        {
            return;
        }
        canvas.SetMaximum((double)ticks[0]);
        canvas.SetMinimum((double)ticks[ticks.Count - 1]);
        canvas.SetMajorUnit(majorUnit);
        if (canvas.HasAutoMinorUnit())
        {
            // The minor unit is a fifth of the major unit, for example 4 for a major unit of 20.
            canvas.SetMinorUnit(canvas.GetMajorUnit() / 5.0);
        }
    }

    private static void RefineTickSpacing(ref double majorUnit, Canvas2 canvas, Series2 series, float axisLength, int tickMode, double lowTick, double highTick, double maximum, double minimum, bool isMaxAuto, bool isMinAuto, bool isPercent)
    {
        PlotArea2 plotArea = canvas.GetPlotArea();
        ArrayList ticks = canvas.TickValues;
        if (canvas.GetLayoutMode() == LayoutMode2.Fixed || ticks.Count <= 2)
        {
            return;
        }
        float labelHeight = canvas.GetLabelStyle().GetFontHeight();
        // Pixel gap between neighbouring ticks: a 300-pixel axis with 11 ticks gives 30, which
        // with a 12-pixel font is a ratio of 2.5 and takes the crowded branch below.
        float slot = axisLength / (canvas.TickValues.Count - 1);
        // Wide gaps, more than nine label heights, are only refined when the plot area starts
        // numerically or an axis end is fixed by the user.
        if (slot / labelHeight > 9f && (IsNumericStart(plotArea) || !isMaxAuto || !isMinAuto))
        {
            ReduceMagnitude(ref majorUnit);
            // If the smaller unit would need more than eleven intervals to span the current ticks,
            // the unit is normalized again and the existing ticks are kept.
            if ((double)ticks[0] - (double)ticks[ticks.Count - 1] > 11.0 * majorUnit)
            {
                NormalizeMagnitude(ref majorUnit);
                return;
            }
            double spacing = majorUnit;
            CollectTickValues(canvas, tickMode, spacing, lowTick, highTick, ticks, maximum, minimum, isMaxAuto, isMinAuto, isPercent);
            return;
        }
        if (slot / labelHeight < 3f)
        {
            NormalizeMagnitude(ref majorUnit);
            double spacing = majorUnit;
            CollectTickValues(canvas, tickMode, spacing, lowTick, highTick, ticks, maximum, minimum, isMaxAuto, isMinAuto, isPercent);
            // Runs again with the refilled list until the gap is no longer under three label
            // heights or the list has two or fewer ticks.
            RefineTickSpacing(ref majorUnit, canvas, series, axisLength, tickMode, lowTick, highTick, maximum, minimum, isMaxAuto, isMinAuto, isPercent);
        }
    }

    private static float MeasureLabelWidth(Canvas2 canvas, Series2 series, float axisLength)
    {
        TokenKind kind = series.GetKind();
        PlotArea2 plotArea = canvas.GetPlotArea();
        LabelStyle style = canvas.GetLabelStyle();
        DataPoint2 point = series.GetDataPoints().GetAt(0);
        string format = point != null ? point.GetNumberFormat() : null;
        bool formatFlag = point != null && point.IsFormatLinked();
        bool useSourceFormat = style.IsLinkedToSource() && point != null;
        // Starts as a very large sentinel, so an empty tick list returns this value rather than a
        // real width.
        float minWidth = 2.1474836E+09f;
        for (int index = 0; index < canvas.TickValues.Count; index++)
        {
            double value = (double)canvas.TickValues[index];
            // Percent-stacked ticks run from 0 to 100, so they are scaled to fractions before
            // formatting.
            if (kind == TokenKind.PercentStackedColumn || kind == TokenKind.PercentStackedBar)
            {
                value /= 100.0;
                format = "";
            }
            // Applies the display unit exponent, for example an exponent of 3 turns a tick of 5
            // into 5000.
            value *= Math.Pow(10.0, (int)canvas.GetDisplayUnit().GetExponent());
            string text;
            // Only the first data point's number format is used, and only when the label style is
            // linked to the source.
            if (useSourceFormat)
            {
                text = TextFormatter2.FormatValue(plotArea.GetFormatContext(), value, format, formatFlag);
            }
            else
            {
                text = LabelLayout.FormatCellValue(canvas, value);
            }
            Size bounds = new Size(canvas.GetPlotArea().GetWidth(), canvas.GetPlotArea().GetHeight());
            Size size = TextLayoutHelper.MeasureTextSize(canvas.GetPlotArea().GetGraphics(), text, style.GetRotation(), style.GetFont(), bounds, TextAlignment.Center, TextAlignment.Center);
            if (size.Width < minWidth)
            {
                minWidth = size.Width;
            }
        }
        return minWidth;
    }

    private static void CollectTickValues(Canvas2 canvas, int tickMode, double step, double lowTick, double highTick, ArrayList values, double maximum, double minimum, bool isMaxAuto, bool isMinAuto, bool isPercent)
    {
        // When the data extent covers more than this fraction of the span out to the outermost
        // tick, one extra tick is added for margin.
        const double FillRatio = 0.9523809523809523;
        PlotArea2 plotArea = canvas.GetPlotArea();
        IsNumericStart(canvas.GetPlotArea());
        values.Clear();
        if (tickMode == 1)
        {
            double value = highTick;
            int decimals = MathHelper.GetDecimalPlaces(step);
            // Steps down until the value falls a whole step below lowTick. With highTick 100,
            // lowTick 15 and step 20 this yields 100, 80, 60, 40, 20, 0.
            while (value >= lowTick || lowTick - value < step)
            {
                value = MathHelper.RoundTo(value, decimals);
                // With a user-set minimum, any tick below it is replaced by the limit itself.
                if (!isMinAuto && value < canvas.GetMinimumLimit())
                {
                    values.Add(canvas.GetMinimumLimit());
                }
                else
                {
                    values.Add(value);
                }
                value -= step;
            }
            if (isMinAuto)
            {
                double last = 2147483647.0;
                if (values.Count > 0)
                {
                    last = (double)values[values.Count - 1];
                }
                // The outermost tick is more than a step below the data, so it is dropped unless
                // the tick before it fails to reach past the fill ratio.
                if (minimum - last > step && last != 0.0)
                {
                    last += step;
                    if ((minimum - highTick) / (last - highTick) <= FillRatio)
                    {
                        values.RemoveAt(values.Count - 1);
                    }
                }
                else if ((minimum - highTick) / (last - highTick) > FillRatio && last != 0.0)
                {
                    values.Add(MathHelper.RoundTo(last - step, decimals));
                }
            }
        }
        else if (tickMode == 2)
        {
            double value = lowTick;
            int decimals = MathHelper.GetDecimalPlaces(step);
            // Mirror of mode 1: steps up from lowTick until the value passes highTick by a whole
            // step, then the list is reversed into descending order.
            while (value <= highTick || value < highTick + step)
            {
                value = MathHelper.RoundTo(value, decimals);
                if (!isMaxAuto && value > canvas.GetMaximumLimit())
                {
                    values.Add(canvas.GetMaximumLimit());
                }
                else
                {
                    values.Add(value);
                }
                value += step;
            }
            if (isMaxAuto)
            {
                double last = -2147483648.0;
                if (values.Count > 0)
                {
                    last = (double)values[values.Count - 1];
                }
                if (last - maximum > step && last != 0.0)
                {
                    last -= step;
                    if ((maximum - lowTick) / (last - lowTick) <= FillRatio)
                    {
                        values.RemoveAt(values.Count - 1);
                    }
                }
                else if ((maximum - lowTick) / (last - lowTick) > FillRatio && last != 0.0)
                {
                    values.Add(MathHelper.RoundTo(last + step, decimals));
                }
            }
            values.Reverse();
        }
        else
        {
            // Builds the non-negative ticks upward from zero and reverses them, then appends the
            // negative ticks below zero, so the list stays descending with zero in it.
            double value = 0.0;
            int decimals = MathHelper.GetDecimalPlaces(step);
            while (value <= highTick || value - highTick < step)
            {
                value = MathHelper.RoundTo(value, decimals);
                values.Add(value);
                value += step;
            }
            if (isMaxAuto)
            {
                double last = -2147483648.0;
                if (values.Count > 0)
                {
                    last = (double)values[values.Count - 1];
                }
                // Unlike modes 1 and 2, there is no zero check here, because zero is always the
                // anchor of this mode.
                if (last - maximum > step)
                {
                    last -= step;
                    if ((maximum - minimum) / (last - minimum) <= FillRatio)
                    {
                        values.RemoveAt(values.Count - 1);
                    }
                }
                else if ((maximum - minimum) / (last - minimum) > FillRatio)
                {
                    values.Add(MathHelper.RoundTo(last + step, decimals));
                }
            }
            values.Reverse();
            // Negative ticks start one step below zero, so zero is not added twice.
            value = 0.0 - step;
            while (value >= lowTick || lowTick - value < step)
            {
                value = MathHelper.RoundTo(value, decimals);
                values.Add(value);
                value -= step;
            }
            if (isMinAuto)
            {
                double last = 2147483647.0;
                if (values.Count > 0)
                {
                    last = (double)values[values.Count - 1];
                }
                if (minimum - last > step)
                {
                    last += step;
                    // The fill ratio for the bottom end is measured against the data maximum
                    // instead of a tick.
                    if ((minimum - maximum) / (last - maximum) <= FillRatio)
                    {
                        values.RemoveAt(values.Count - 1);
                    }
                }
                else if ((minimum - maximum) / (last - maximum) > FillRatio)
                {
                    values.Add(MathHelper.RoundTo(last - step, decimals));
                }
            }
        }
        if (values.Count < 2)
        {
            return;
        }
        // For percent or numeric-start charts with more than three ticks, a nonzero top tick that
        // sits a full step or more above the data is trimmed when the maximum is automatic.
        if ((isPercent || IsNumericStart(plotArea))
            && (double)values[0] >= maximum + step
            && (double)values[0] != 0.0
            && isMaxAuto
            && values.Count > 3)
        {
            values.RemoveAt(0);
        }
        // Same trimming for the bottom tick, which must sit a full step or more below the data
        // minimum and have an automatic minimum.
        if ((isPercent || IsNumericStart(plotArea))
            && (double)values[values.Count - 1] <= minimum - step
            && (double)values[values.Count - 1] != 0.0
            && isMinAuto
            && values.Count > 3)
        {
            values.RemoveAt(values.Count - 1);
        }
    }
}
