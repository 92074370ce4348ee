/*
 * Builds the tick values for a chart value axis from a step and a range, and estimates how much
 * room the axis labels need. ComputeTickSequence fills a caller-supplied list, always ending in
 * top-to-bottom order. It may then add or drop an edge tick, depending on how much of the range
 * the data fills. MeasureLabelSize reads those ticks back from the axis and formats each one to
 * size the labels. SplitScaledValue and SplitMantissaExponent round a magnitude up on its two
 * leading digits and pick a matching step.
 */
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

internal partial class ChartLayoutHelper
{
    /// <summary>
    /// Threshold on the share of the span from the opposite axis end to an edge tick that the data
    /// covers; above it an extra tick is added, at or below it a tick may be dropped.
    /// </summary>
    private const double FillRatio = 0.9523809523809523;

    /// <summary>
    /// Mode 1 walks down from maximum, mode 2 walks up from minimum, and any other mode walks out
    /// from zero in both directions. For example, mode 2 with minimum 0, maximum 5 and step 2
    /// collects 0, 2, 4, 6 (6 is still below 5 + 2), then reverses them to 6, 4, 2, 0.
    /// </summary>
    private static void ComputeTickSequence(ValueAxis axis, int mode, double step, double minimum, double maximum, ArrayList values, double dataMaximum, double dataMinimum, bool trimTop, bool trimBottom, bool forceTrim)
    {
        ChartModel2 chart = axis.GetChartModel();
        // Zero is normally kept as an edge tick; only a bubble chart whose axis includes zero lets
        // a zero tick be trimmed or extended past.
        bool allowZero = IsBubble(chart.GetChartType()) && axis.IncludesZero();
        bool trimEdges = AllowsEdgeTickTrim(axis.GetChartModel());
        values.Clear();
        if (mode == 1)
        {
            int digits = MathUtil.GetDecimalDigits(step);
            double value = maximum;
            // The loop can add one value below minimum, as long as it is less than a step away, so
            // the bottom tick can reach past the range.
            while (value >= minimum || MathUtil.Subtract(minimum, value) < step)
            {
                // Rounding to the step's decimal places keeps repeated subtraction from drifting,
                // for example 0.30000000000000004 instead of 0.3.
                value = Math.Round(value, digits);
                // A fixed axis minimum replaces any tick that falls below it.
                if (!axis.IsMinimumAuto() && value < axis.GetMinimum())
                {
                    values.Add(axis.GetMinimum());
                }
                else
                {
                    values.Add(value);
                }
                value -= step;
            }
            if (trimBottom)
            {
                double last = int.MaxValue;
                if (values.Count > 0)
                {
                    last = (double)values[values.Count - 1];
                }
                // If the data minimum sits more than a step above the bottom tick, that tick is
                // dropped when the data would fill at most FillRatio of the span down to the tick
                // above it. Otherwise, if the data already fills more than FillRatio, one more
                // step is added below.
                if (MathUtil.Subtract(dataMinimum, last) > step && (Math.Round(last, 5) != 0 || allowZero))
                {
                    last += step;
                    if ((dataMinimum - maximum) / (last - maximum) <= FillRatio)
                    {
                        values.RemoveAt(values.Count - 1);
                    }
                }
                else if ((dataMinimum - maximum) / (last - maximum) > FillRatio && (Math.Round(last, 5) != 0 || allowZero))
                {
                    values.Add(Math.Round(last - step, digits));
                }
            }
        }
        else if (mode == 2)
        {
            int digits = MathUtil.GetDecimalDigits(step);
            double value = minimum;
            while (value <= maximum || value < maximum + step)
            {
                value = Math.Round(value, digits);
                if (!axis.IsMaximumAuto() && value > axis.GetMaximum())
                {
                    values.Add(axis.GetMaximum());
                }
                else
                {
                    values.Add(value);
                }
                value += step;
            }
            if (trimTop)
            {
                double last = int.MinValue;
                if (values.Count > 0)
                {
                    last = (double)values[values.Count - 1];
                }
                if (MathUtil.Subtract(last, dataMaximum) > step && (last != 0 || allowZero))
                {
                    last -= step;
                    if ((dataMaximum - minimum) / (last - minimum) <= FillRatio)
                    {
                        values.RemoveAt(values.Count - 1);
                    }
                }
                else if ((dataMaximum - minimum) / (last - minimum) > FillRatio && (last != 0 || allowZero))
                {
                    values.Add(Math.Round(last + step, digits));
                }
            }
            // Ticks were built upward, so reversing restores the descending order mode 1 produces.
            values.Reverse();
        }
        else
        {
            int digits = MathUtil.GetDecimalDigits(step);
            // Upward pass from zero; the result is reversed later so zero ends up last before the
            // negative ticks are appended.
            double value = 0;
            while (value <= maximum || MathUtil.Subtract(value, maximum) < step)
            {
                value = Math.Round(value, digits);
                if (!axis.IsMaximumAuto() && value > axis.GetMaximum())
                {
                    values.Add(axis.GetMaximum());
                }
                else
                {
                    values.Add(value);
                }
                value += step;
            }
            if (trimTop)
            {
                double last = int.MinValue;
                if (values.Count > 0)
                {
                    last = (double)values[values.Count - 1];
                }
                // In this mode the fill ratio is measured against the data's own span, not the
                // axis minimum, and a zero edge gets no special treatment.
                if (last - dataMaximum > step)
                {
                    last -= step;
                    if ((dataMaximum - dataMinimum) / (last - dataMinimum) <= FillRatio)
                    {
                        values.RemoveAt(values.Count - 1);
                    }
                }
                else if ((dataMaximum - dataMinimum) / (last - dataMinimum) > FillRatio)
                {
                    values.Add(Math.Round(last + step, digits));
                }
            }
            values.Reverse();
            // Negative ticks start one step below zero, so zero is not added twice, and are
            // appended in descending order after the reversed positive part.
            value = 0 - step;
            while (value >= minimum || MathUtil.Subtract(minimum, value) < step)
            {
                value = Math.Round(value, digits);
                if (!axis.IsMinimumAuto() && value < axis.GetMinimum())
                {
                    values.Add(axis.GetMinimum());
                }
                else
                {
                    values.Add(value);
                }
                value -= step;
            }
            if (trimBottom)
            {
                double last = int.MaxValue;
                if (values.Count > 0)
                {
                    last = (double)values[values.Count - 1];
                }
                if (dataMinimum - last > step)
                {
                    last += step;
                    if ((dataMinimum - dataMaximum) / (last - dataMaximum) <= FillRatio)
                    {
                        values.RemoveAt(values.Count - 1);
                    }
                }
                else if ((dataMinimum - dataMaximum) / (last - dataMaximum) > FillRatio)
                {
                    values.Add(Math.Round(last - step, digits));
                }
            }
        }
        // A single tick or none is left untouched.
        if (values.Count < 2)
        {
            return;
        }
        if (forceTrim || trimEdges)
        {
            // Index 0 is the top tick because every mode leaves the list descending. It is removed
            // only if it lies a full step above the data, is nonzero, and at least two ticks would
            // remain.
            double first = (double)values[0];
            if (first >= dataMaximum + step && first != 0 && trimTop && values.Count >= 3)
            {
                values.RemoveAt(0);
            }
        }
        if (forceTrim || trimEdges)
        {
            double last = (double)values[values.Count - 1];
            if (last <= MathUtil.Subtract(dataMinimum, step) && last != 0 && trimBottom && values.Count >= 3)
            {
                values.RemoveAt(values.Count - 1);
            }
        }
    }

    /// <summary>
    /// Returns the total extent along the axis, in pixels, of the labels for all tick gaps, or 0
    /// for pie charts. Only the longest formatted label, by character count, is measured, and its
    /// width (horizontal) or height is multiplied by the number of gaps between ticks.
    /// </summary>
    internal static int MeasureLabelSize(RenderContext3 context, ValueAxis axis, bool horizontal, ChartSeries2 series, Rectangle bounds)
    {
        if (axis.GetChartKind() == ChartKind.Pie)
        {
            return 0;
        }
        ChartType_Chart chartType = series.GetChartType();
        TextStyle2 font = axis.GetFont();
        DataPoint2 label = series.ValueAxis().AllLabel(0);
        string format = label != null ? label.GetNumFormat() : null;
        bool sourLi = label != null && label.GetSourceLinked();
        bool useLabelFormat = false;
        // The first data label's number format and source-link flag are used only when the axis
        // font asks for the source format and such a label exists; otherwise the axis's own
        // formatter is used.
        if (font.UseSourceFormat() && label != null)
        {
            useLabelFormat = true;
        }
        string longest = "";
        for (int index = 0; index < axis.TickValues.Count; index++)
        {
            double value = (double)axis.TickValues[index];
            // Percent-stacked ticks are turned into fractions, and the format is cleared for this
            // and every later tick.
            if (IsPercentStacked(chartType))
            {
                value /= 100d;
                format = "";
            }
            string text;
            // The display unit enum is used as a power-of-ten multiplier on the tick value before
            // formatting.
            value *= Math.Pow(10d, (double)(int)axis.GetScale().GetDisplayUnit());
            if (useLabelFormat)
            {
                text = TableCellPainter.FormatValue((object)value, format, sourLi);
            }
            else
            {
                text = ChartLabelLayout3.FormatAxisValue(axis, (object)value);
            }
            if (text.Length > longest.Length)
            {
                longest = text;
            }
        }
        Size size = new Size(bounds.Width, bounds.Height);
        Size gge = TextMeasurer.MeasureString(axis.GetChartModel().GetChart(), longest, font.GetFamily(), font.GetSize(), size, TextAlignment.Center, TextAlignment.Center);
        float Hei = 0f;
        if (horizontal)
        {
            Hei = gge.Width * (axis.TickValues.Count - 1);
        }
        else
        {
            Hei = gge.Height * (axis.TickValues.Count - 1);
        }
        // Adding 0.5 before truncating rounds the non-negative product to the nearest pixel.
        return (int)(Hei + 0.5);
    }

    /// <summary>
    /// Applies SplitMantissaExponent to the absolute value and restores the sign on both outputs.
    /// Zero returns 0 and 0. For example, -37 gives step -5 and limit -40.
    /// </summary>
    private static void SplitScaledValue(double dValue, out double dStep, out double dLimit)
    {
        bool flag = true;
        if (dValue < 0)
        {
            flag = false;
        }
        dValue = Math.Abs(dValue);
        dStep = 0;
        dLimit = 0;
        if (dValue > 1)
        {
            ChartLayoutHelper.SplitMantissaExponent(dValue, out dStep, out dLimit);
        }
        else
        {
            // Values up to 1, including 1 itself, are scaled up by their decimal digit count
            // first. For instance, if that count is 2, then 0.37 becomes 37, yielding 5 and 40,
            // which are scaled back to 0.05 and 0.4.
            if (dValue == 0)
            {
                return;
            }
            int pos = MathUtil.GetDecimalDigits(dValue);
            double num = dValue * Math.Pow(10, (double)pos);
            ChartLayoutHelper.SplitMantissaExponent(num, out dStep, out dLimit);
            dStep = dStep / Math.Pow(10, (double)pos);
            dLimit = dLimit / Math.Pow(10, (double)pos);
        }
        if (!flag)
        {
            dStep = -dStep;
            dLimit = -dLimit;
        }
    }

    /// <summary>
    /// Rounds a positive value up on its first two significant digits to a limit and picks a step
    /// of 2, 5 or 10 in the same magnitude. For 37 the digits 3 and 7 become 40 with step 5; for
    /// 1234 the digits 1 and 2 become 14, giving limit 1400 with step 200.
    /// </summary>
    private static void SplitMantissaExponent(double dValue, out double dStep, out double dLimit)
    {
        char c = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        dValue = Math.Abs(dValue);
        dStep = 1;
        dLimit = 1;
        string text = dValue.ToString();
        string exponent = "";
        if (text.IndexOf("") > 0)
        {
            string[] parts = text.Split(new char[]
            {
                'E'
            });
            text = parts[0];
            exponent = "" + parts[1];
        }
        int first = int.Parse(text[0].ToString());
        int second = 0;
        if (text.Length > 1)
        {
            // When the second character is the culture's decimal separator, the digit after it is
            // the second significant digit, as in 3.7.
            if (text[1] == c)
            {
                second = int.Parse(text[2].ToString());
            }
            else
            {
                second = int.Parse(text[1].ToString());
            }
        }
        // A leading 1 rounds the second digit up to the next even number, which is always above
        // the original.
        if (first == 1)
        {
            int half = second / 2;
            half++;
            second = half * 2;
            dStep = 2;
        }
        else if (first >= 5)
        {
            first++;
            dStep = 10;
            second = 0;
        }
        else
        {
            // For leading digits 2 to 4, a second digit of 0 or 5 becomes 5; any other second
            // digit rolls up to the next tens. For example, 30 and 35 both give 35, while 37 gives
            // 40.
            if (second % 5 > 0)
            {
                first++;
                second = 0;
            }
            else
            {
                second = 5;
            }
            dStep = 5;
        }
        int length = text.Length;
        int separator = text.IndexOf(c, 0);
        if (separator > 0)
        {
            length = separator;
        }
        // Digits before the separator set the power of ten: "37" uses 10^0, while "3.7" uses
        // 10^-1, giving step 0.5 and limit 4.
        dStep = dStep * Math.Pow(10, (double)(length - 2));
        dLimit = (first * 10 + second) * Math.Pow(10, (double)(length - 2));
        if (exponent != "")
        {
            dStep = Convert.ToDouble(dStep.ToString() + exponent);
            dLimit = Convert.ToDouble(dLimit.ToString() + exponent);
        }
    }
}
