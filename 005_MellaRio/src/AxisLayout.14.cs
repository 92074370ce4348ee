/*
 * Builds the tick values and label extent for a chart value axis. LayoutTicks fills a
 * caller-supplied list from a step and a range in one of three modes: down from the maximum, up
 * from the minimum, or outward from zero. It clamps values to fixed axis bounds, then adds or
 * drops end ticks depending on how far the data reaches toward them. MeasureAxisWidth formats
 * every value in axis.TickValues, measures the longest label and multiplies that size by the
 * number of gaps between ticks. ComputeNiceRange and ComputeNiceStep turn a magnitude into a
 * rounded step and upper limit by reading the leading digits of its text form.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

internal partial struct AxisLayout
{
    private static void LayoutTicks(AxisScale axis, int mode, double step, double minimum, double maximum, ArrayList ticks, double dataMaximum, double dataMinimum, bool trimTop, bool trimBottom, bool forceTrim)
    {
        Worksheet3 sheet = axis.GetWorksheet();
        IsNumberToken(axis.GetWorksheet());
        Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        // The list is reused, so earlier contents are discarded and only this call's ticks remain.
        ticks.Clear();
        if (mode == 1)
        {
            double value = maximum;
            int digits = DrawingHelper.GetDisplayDigitCount(step);
            // The loop also runs while the value is within one step below the minimum, so one tick
            // at or past the minimum is produced.
            while (value >= minimum || DrawingHelper.SubtractRounded(minimum, value) < step || (minimum == step && value > 0.0))
            {
                // Each value is rounded before the step is subtracted, so floating-point error
                // from repeated subtraction does not build up across ticks.
                value = DrawingHelper.RoundToSignificantDigits(value, digits);
                // With a fixed minimum, a value below it is replaced by the minimum itself, so the
                // lowest tick lands exactly on that bound.
                if (!axis.IsAutoMinimum() && value < axis.GetMinimum())
                {
                    ticks.Add(axis.GetMinimum());
                }
                else
                {
                    ticks.Add(value);
                }

                value -= step;
            }

            // The lowest tick is last in the list. If it sits more than a step below the data
            // minimum, it is dropped when the data covers no more than the fixed ratio of the
            // span. If the data reaches beyond that ratio, one more tick below is appended.
            if (trimBottom)
            {
                double lowest = int.MaxValue;
                if (ticks.Count > 0)
                {
                    lowest = (double)ticks[ticks.Count - 1];
                }

                // Requiring a nonzero lowest tick means a zero tick is never removed or extended
                // past.
                if (DrawingHelper.SubtractRounded(dataMinimum, lowest) > step && lowest != 0.0)
                {
                    lowest += step;
                    // For example, with maximum 10, lowest moved up to 2 and data minimum 3, the
                    // ratio is (3-10)/(2-10) = 0.875, so the last tick is removed.
                    if ((dataMinimum - maximum) / (lowest - maximum) <= 0.9523809523809523)
                    {
                        ticks.RemoveAt(ticks.Count - 1);
                    }
                }
                else if ((dataMinimum - maximum) / (lowest - maximum) > 0.9523809523809523 && lowest != 0.0)
                {
                    value = DrawingHelper.RoundToSignificantDigits(lowest - step, digits);
                    ticks.Add(value);
                }
            }
        }
        else if (mode == 2)
        {
            double value = minimum;
            int digits = DrawingHelper.GetDisplayDigitCount(step);
            // Before rounding, minimum 0, maximum 10 and step 4 give 0, 4, 8 and 12, stopping at
            // 16 because it is not below 14.
            while (value <= maximum || value < maximum + step || (value == step && maximum > 0.0))
            {
                value = DrawingHelper.RoundToSignificantDigits(value, digits);
                if (!axis.IsAutoMaximum() && value > axis.GetMaximum())
                {
                    ticks.Add(axis.GetMaximum());
                }
                else
                {
                    ticks.Add(value);
                }

                value += step;
            }

            // This mirrors the bottom trim in mode 1, using the highest tick and measuring the
            // data maximum's share of the span from the minimum.
            if (trimTop)
            {
                double highest = int.MinValue;
                if (ticks.Count > 0)
                {
                    highest = (double)ticks[ticks.Count - 1];
                }

                if (DrawingHelper.SubtractRounded(highest, dataMaximum) > step && highest != 0.0)
                {
                    highest -= step;
                    if ((dataMaximum - minimum) / (highest - minimum) <= 0.9523809523809523)
                    {
                        ticks.RemoveAt(ticks.Count - 1);
                    }
                }
                else if ((dataMaximum - minimum) / (highest - minimum) > 0.9523809523809523 && highest != 0.0)
                {
                    value = DrawingHelper.RoundToSignificantDigits(highest + step, digits);
                    ticks.Add(value);
                }
            }

            // Reversing puts the list in the same highest-first order that mode 1 produces.
            ticks.Reverse();
        }
        else
        {
            // Ticks are anchored at zero: the positive side is built upward from 0, and the
            // negative side is added afterward.
            double value = 0.0;
            int digits = DrawingHelper.GetDisplayDigitCount(step);
            while (value <= maximum || DrawingHelper.SubtractRounded(value, maximum) < step || (value == step && maximum > 0.0))
            {
                value = DrawingHelper.RoundToSignificantDigits(value, digits);
                if (!axis.IsAutoMaximum() && value > axis.GetMaximum())
                {
                    ticks.Add(axis.GetMaximum());
                }
                else
                {
                    ticks.Add(value);
                }

                value += step;
            }

            if (trimTop)
            {
                double highest = int.MinValue;
                if (ticks.Count > 0)
                {
                    highest = (double)ticks[ticks.Count - 1];
                }

                // Unlike the other modes, this uses plain subtraction, has no zero check, and
                // measures the ratio against the data minimum rather than the axis minimum.
                if (highest - dataMaximum > step)
                {
                    highest -= step;
                    if ((dataMaximum - dataMinimum) / (highest - dataMinimum) <= 0.9523809523809523)
                    {
                        ticks.RemoveAt(ticks.Count - 1);
                    }
                }
                else if ((dataMaximum - dataMinimum) / (highest - dataMinimum) > 0.9523809523809523)
                {
                    value = DrawingHelper.RoundToSignificantDigits(highest + step, digits);
                    ticks.Add(value);
                }
            }

            // Reversing here makes the positive part run from highest down to zero, so the
            // negative values appended next keep the list descending.
            ticks.Reverse();
            // Starting one step below zero keeps zero from being added twice.
            value = 0.0 - step;
            while (value >= minimum || DrawingHelper.SubtractRounded(minimum, value) < step || (minimum == step && value > 0.0))
            {
                value = DrawingHelper.RoundToSignificantDigits(value, digits);
                if (!axis.IsAutoMinimum() && value < axis.GetMinimum())
                {
                    ticks.Add(axis.GetMinimum());
                }
                else
                {
                    ticks.Add(value);
                }

                value -= step;
            }

            if (trimBottom)
            {
                double lowest = int.MaxValue;
                if (ticks.Count > 0)
                {
                    lowest = (double)ticks[ticks.Count - 1];
                }

                if (dataMinimum - lowest > step)
                {
                    lowest += step;
                    if ((dataMinimum - dataMaximum) / (lowest - dataMaximum) <= 0.9523809523809523)
                    {
                        ticks.RemoveAt(ticks.Count - 1);
                    }
                }
                else if ((dataMinimum - dataMaximum) / (lowest - dataMaximum) > 0.9523809523809523)
                {
                    value = DrawingHelper.RoundToSignificantDigits(lowest - step, digits);
                    ticks.Add(value);
                }
            }
        }

        // With fewer than two ticks, the outer trims below are skipped.
        if (ticks.Count < 2)
        {
            return;
        }

        // The outer trims drop the first (highest) tick when it lies a full step or more above the
        // data maximum. They drop the last tick when it lies at or below one step under the data
        // minimum. Each trim needs a nonzero tick, its matching trim flag and at least three
        // ticks.
        bool trimOuter = forceTrim || IsNumberToken(sheet);
        if (trimOuter && (double)ticks[0] >= dataMaximum + step && (double)ticks[0] != 0.0 && trimTop && ticks.Count >= 3)
        {
            ticks.RemoveAt(0);
        }

        // The count check comes after the first removal, so a list that has dropped to two ticks
        // keeps both.
        if (trimOuter && (double)ticks[ticks.Count - 1] <= DrawingHelper.SubtractRounded(dataMinimum, step) && (double)ticks[ticks.Count - 1] != 0.0 && trimBottom && ticks.Count >= 3)
        {
            ticks.RemoveAt(ticks.Count - 1);
        }
    }

    internal static int MeasureAxisWidth(RenderContext context, AxisScale axis, bool horizontal, DataSeries series, Rectangle bounds)
    {
        // Hidden labels take no space.
        if (axis.GetLabelPosition() == AlignmentMode5.None)
        {
            return 0;
        }

        TokenKind kind = series.GetChartKind();
        Worksheet3 sheet = axis.GetWorksheet();
        CellRange5 labels = axis.GetTickLabels();
        // The first data point supplies the number format and link flag. When it is null,
        // useFormat stays false and labels go through ChartRenderer.FormatTickLabel.
        DataPoint point = series.GetDataPoints().GetItem(0);
        string format = point != null ? point.GetNumberFormat() : "";
        bool sourceLinked = point != null && point.IsSourceLinked();
        bool useFormat = false;
        if (labels.IsNumberFormatLinked() && point != null)
        {
            useFormat = true;
        }

        string longest = "";
        for (int index = 0; index < axis.TickValues.Count; index++)
        {
            double value = (double)axis.TickValues[index];
            // For percent-stacked kinds, values are divided by 100 and the point's format is
            // replaced by a fixed format string.
            if (kind == TokenKind.PercentStacked || kind == TokenKind.PercentStackedBar)
            {
                value /= 100.0;
                format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
            }

            string text = "";
            // The display unit's exponent scales every value before formatting; an exponent of 2
            // multiplies each value by 100.
            value *= Math.Pow(10.0, (int)axis.GetDisplayUnit().GetExponent());
            if (useFormat)
            {
                text = FormatHelper.FormatValue(sheet.GetCulture(), value, format, sourceLinked);
            }
            else
            {
                text = ChartRenderer.FormatTickLabel(axis, value);
            }

            // The longest label is chosen by character count, not measured width, and only that
            // label is measured.
            if (text.Length > longest.Length)
            {
                longest = text;
            }
        }

        Size available = new Size(bounds.Width, bounds.Height);
        Size textSize = default(Size);
        textSize = TextMeasurer2.MeasureString(axis.GetWorksheet().GetFont(), longest, labels.GetRotation(), labels.GetFont(), available, TextAlignment.Center, TextAlignment.Center);
        float extent = 0f;
        int gaps = axis.TickValues.Count - 1;
        if (horizontal)
        {
            // For example, five ticks with a 30-pixel label give 4 × 30 = 120.
            extent = textSize.Width * gaps;
        }
        else
        {
            extent = textSize.Height * gaps;
        }

        // Adding 0.5 before truncation rounds a nonnegative extent to the nearest integer.
        return (int)(extent + 0.5);
    }

    /// <summary>
    /// Works on the magnitude and reapplies the sign to both outputs. Magnitudes at or below 1 are
    /// scaled up by a power of ten, passed to ComputeNiceStep, then scaled back. Zero leaves step
    /// and limit at 0.
    /// </summary>
    private static void ComputeNiceRange(double value, out double step, out double limit)
    {
        bool positive = true;
        if (value < 0.0)
        {
            positive = false;
        }

        value = Math.Abs(value);
        step = 0.0;
        limit = 0.0;
        if (value > 1.0)
        {
            ComputeNiceStep(value, out step, out limit);
        }
        else
        {
            if (value == 0.0)
            {
                return;
            }

            int digits = DrawingHelper.GetDisplayDigitCount(value);
            double scaled = value * Math.Pow(10.0, digits);
            ComputeNiceStep(scaled, out step, out limit);
            step = step / Math.Pow(10.0, digits);
            limit = limit / Math.Pow(10.0, digits);
        }

        if (!positive)
        {
            step = -step;
            limit = -limit;
        }
    }

    /// <summary>
    /// Reads the first two significant digits from the value's text using the current culture's
    /// decimal separator. A leading 1 rounds the second digit up to the next even digit with step
    /// 2. A leading 5 to 9 bumps the first digit with step 10. A leading 2 to 4 rounds up to the
    /// next 5 with step 5.
    /// </summary>
    private static void ComputeNiceStep(double value, out double step, out double limit)
    {
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        value = Math.Abs(value);
        step = 1.0;
        limit = 1.0;
        string text = value.ToString();
        string exponent = "";
        // When the text is in exponent form, the mantissa is kept for digit reading and the
        // exponent suffix is saved to reapply at the end.
        if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) > 0)
        {
            string[] parts = text.Split(new char[] { 'E' });
            text = parts[0];
            exponent = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + parts[1];
        }

        int first = int.Parse(text[0].ToString());
        int second = 0;
        if (text.Length > 1)
        {
            // A separator in the second position is skipped so the next digit is read.
            if (text[1] == separator)
            {
                second = int.Parse(text[2].ToString());
            }
            else
            {
                second = int.Parse(text[1].ToString());
            }
        }

        if (first == 1)
        {
            // A second digit of 4 becomes 6 and 6 becomes 8. A 9 becomes 10, so a leading 1 and 9
            // give a limit of 20 before scaling.
            int half = second / 2;
            half++;
            second = half * 2;
            step = 2.0;
        }
        else if (first >= 5)
        {
            // For example, 7x becomes 80 before scaling.
            first++;
            step = 10.0;
            second = 0;
        }
        else
        {
            // For example, 37 becomes 40, and 35 becomes 35 with the second digit set to 5.
            if (second % 5 > 0)
            {
                first++;
                second = 0;
            }
            else
            {
                second = 5;
            }

            step = 5.0;
        }

        // The number of integer digits sets the scale. For 140, length 3 multiplies step 2 and
        // limit 16 by 10, giving step 20 and limit 160.
        int length = text.Length;
        int separatorIndex = text.IndexOf(separator, 0);
        if (separatorIndex > 0)
        {
            length = separatorIndex;
        }

        step = step * Math.Pow(10.0, length - 2);
        limit = (first * 10 + second) * Math.Pow(10.0, length - 2);
        // Appending the saved exponent text and parsing again restores the original power of ten.
        if (exponent != "")
        {
            step = Convert.ToDouble(step.ToString() + exponent);
            limit = Convert.ToDouble(limit.ToString() + exponent);
        }
    }
}
