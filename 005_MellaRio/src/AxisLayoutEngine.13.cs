internal partial class AxisLayoutEngine
{
    /// <summary>
    /// Fills values with axis tick positions in descending order, top value first. Mode 1 counts
    /// down from maximum, mode 2 counts up from minimum and then reverses, and any other mode
    /// builds outward from zero in both directions. The adjust flags may then add or drop one tick
    /// at each end, and the trim flags may cut an outer tick.
    /// </summary>
    private static void BuildTickValues(AxisModel axis, int mode, double step, double minimum, double maximum, System.Collections.ArrayList values, double rangeStart, double rangeEnd, bool adjustUpper, bool adjustLower, bool forceTrim)
    {
        SeriesSource source = axis.GetSeriesSource();
        // keepZero lets the end adjustments below treat a zero end tick like any other; without
        // it, a zero end is never added or removed in modes 1 and 2.
        bool keepZero = IsQuoteChar(source.GetTokenKind()) && axis.ShowsZero();
        bool trimEnds = IsTokenTerminator(axis.GetSeriesSource());
        System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        // The list is cleared first, so a caller can reuse it and nothing from an earlier layout
        // survives.
        values.Clear();
        if (mode == 1)
        {
            double value = maximum;
            int digits = ChartRenderer.CountDigits(step);
            // The extra tests after value >= minimum let the loop keep running once value has
            // passed minimum, so the lowest tick can sit at or below minimum.
            while (value >= minimum || ChartRenderer.SubtractRounded(minimum, value) < step || (minimum == step && value > 0d) || minimum == value)
            {
                value = ChartRenderer.RoundToPrecision(value, digits);
                // When the axis has a fixed minimum, any tick that falls below it is replaced by
                // the minimum itself, so no value below a fixed minimum is ever added.
                if (axis.IsMinimumAuto() || !(value < axis.GetMinimum()))
                {
                    values.Add(value);
                }
                else
                {
                    values.Add(axis.GetMinimum());
                }
                value -= step;
            }
            // Only the lowest tick, the last in the list, is looked at here; it is compared with
            // rangeEnd to decide whether to drop it or add one more step below it.
            if (adjustLower)
            {
                // Large placeholder used only when the loop added nothing, so the arithmetic below
                // still has a number to work with.
                double last = 2.147483647E+09;
                if (values.Count > 0)
                {
                    last = (double)values[values.Count - 1];
                }
                if (ChartRenderer.SubtractRounded(rangeEnd, last) > step && (last != 0d || keepZero))
                {
                    last += step;
                    // Here last has moved one step up again, and the ratio compares how far
                    // rangeEnd and that tick lie from maximum; at or under the constant, the
                    // lowest tick is removed.
                    if ((rangeEnd - maximum) / (last - maximum) <= 0.9523809523809523)
                    {
                        values.RemoveAt(values.Count - 1);
                    }
                }
                else if ((rangeEnd - maximum) / (last - maximum) > 0.9523809523809523 && (last != 0d || keepZero))
                {
                    // The extra tick is rounded to the step's digit count, as the loop does, so it
                    // lines up with the others.
                    values.Add(ChartRenderer.RoundToPrecision(last - step, digits));
                }
            }
        }
        else if (mode == 2)
        {
            // Counts up from minimum, so the list is ascending until the Reverse call below.
            double value = minimum;
            int digits = ChartRenderer.CountDigits(step);
            // The value < maximum + step test lets the loop add one tick above maximum before it
            // stops.
            while (value <= maximum || value < maximum + step || (value == step && maximum > 0d) || value == maximum)
            {
                value = ChartRenderer.RoundToPrecision(value, digits);
                if (axis.IsMaximumAuto() || !(value > axis.GetMaximum()))
                {
                    values.Add(value);
                }
                else
                {
                    values.Add(axis.GetMaximum());
                }
                value += step;
            }
            // Mirrors the lower-end adjustment of mode 1, but works on the highest tick, which is
            // still last in the list at this point.
            if (adjustUpper)
            {
                double last = -2.147483648E+09;
                if (values.Count > 0)
                {
                    last = (double)values[values.Count - 1];
                }
                if (ChartRenderer.SubtractRounded(last, rangeStart) > step && (last != 0d || keepZero))
                {
                    last -= step;
                    if ((rangeStart - minimum) / (last - minimum) <= 0.9523809523809523)
                    {
                        values.RemoveAt(values.Count - 1);
                    }
                }
                else if ((rangeStart - minimum) / (last - minimum) > 0.9523809523809523 && (last != 0d || keepZero))
                {
                    values.Add(ChartRenderer.RoundToPrecision(last + step, digits));
                }
            }
            // Reversing makes mode 2 return the same descending order as mode 1.
            values.Reverse();
        }
        else
        {
            // Builds the positive side from zero up and the negative side from -step down, so zero
            // appears once. For maximum 10, minimum -10 and step 5, the first loop gives 0, 5, 10,
            // the reverse makes that 10, 5, 0, and the second loop adds -5 and -10.
            double value = 0d;
            int digits = ChartRenderer.CountDigits(step);
            while (value <= maximum || ChartRenderer.SubtractRounded(value, maximum) < step || (value == step && maximum > 0d) || value == maximum)
            {
                value = ChartRenderer.RoundToPrecision(value, digits);
                if (axis.IsMaximumAuto() || !(value > axis.GetMaximum()))
                {
                    values.Add(value);
                }
                else
                {
                    values.Add(axis.GetMaximum());
                }
                value += step;
            }
            if (adjustUpper)
            {
                double last = -2.147483648E+09;
                if (values.Count > 0)
                {
                    last = (double)values[values.Count - 1];
                }
                // Unlike modes 1 and 2, this test has no zero check, and the ratio uses rangeEnd
                // rather than minimum as its base.
                if (last - rangeStart > step)
                {
                    last -= step;
                    if ((rangeStart - rangeEnd) / (last - rangeEnd) <= 0.9523809523809523)
                    {
                        values.RemoveAt(values.Count - 1);
                    }
                }
                else if ((rangeStart - rangeEnd) / (last - rangeEnd) > 0.9523809523809523)
                {
                    values.Add(ChartRenderer.RoundToPrecision(last + step, digits));
                }
            }
            // After this reverse the highest tick is first and zero is last, so the negative ticks
            // can simply be added after it.
            values.Reverse();
            // Starts one step below zero so that zero is not added twice.
            value = 0d - step;
            while (value >= minimum || ChartRenderer.SubtractRounded(minimum, value) < step || (minimum == step && value > 0d) || minimum == value)
            {
                value = ChartRenderer.RoundToPrecision(value, digits);
                if (axis.IsMinimumAuto() || !(value < axis.GetMinimum()))
                {
                    values.Add(value);
                }
                else
                {
                    values.Add(axis.GetMinimum());
                }
                value -= step;
            }
            // Checks the most negative tick, now at the end of the list, against rangeEnd in the
            // same way.
            if (adjustLower)
            {
                double last = 2.147483647E+09;
                if (values.Count > 0)
                {
                    last = (double)values[values.Count - 1];
                }
                if (rangeEnd - last > step)
                {
                    last += step;
                    if ((rangeEnd - rangeStart) / (last - rangeStart) <= 0.9523809523809523)
                    {
                        values.RemoveAt(values.Count - 1);
                    }
                }
                else if ((rangeEnd - rangeStart) / (last - rangeStart) > 0.9523809523809523)
                {
                    values.Add(ChartRenderer.RoundToPrecision(last - step, digits));
                }
            }
        }
        // With fewer than two ticks the end trimming below is skipped.
        if (values.Count < 2)
        {
            return;
        }
        // Drops the top tick when it lies at least one step above rangeStart, is not zero, and at
        // least three ticks exist, so at least two remain.
        if ((forceTrim || trimEnds) && (double)values[0] >= rangeStart + step && (double)values[0] != 0d && adjustUpper && values.Count >= 3)
        {
            values.RemoveAt(0);
        }
        // The same trim for the bottom tick against rangeEnd; it sees the list as it stands after
        // the top trim.
        if ((forceTrim || trimEnds) && (double)values[values.Count - 1] <= ChartRenderer.SubtractRounded(rangeEnd, step) && (double)values[values.Count - 1] != 0d && adjustLower && values.Count >= 3)
        {
            values.RemoveAt(values.Count - 1);
        }
    }

    /// <summary>
    /// Returns the total pixel extent of the axis labels along the axis: the size of the longest
    /// formatted label times one less than the number of ticks. A Horizontal2 axis always gets 0.
    /// </summary>
    internal static int MeasureLabelSize(RenderContext2 context, AxisModel axis, bool horizontal, ChartGroup group, System.Drawing.Rectangle bounds)
    {
        if (axis.GetAxisKind() == AxisKind.Horizontal2)
        {
            return 0;
        }
        TokenKind kind = group.GetTokenKind();
        CellFormat5 format = axis.GetFormat();
        ChartElement2 element = group.GetSeries().GetAt(0);
        // The first series element supplies the number format and locked flag; with no element the
        // format is empty and the axis formatter is used.
        string numberFormat = element != null ? element.GetAxisInfoExplicit() : "";
        bool locked = element != null && element.GetLocked();
        bool useNumberFormat = false;
        if (format.IsLinkedToSource() && element != null)
        {
            useNumberFormat = true;
        }
        string longest = "";
        // The longest label is chosen by character count, not by measured width, and the first of
        // equal-length labels is kept.
        for (int index = 0; index < axis.Values.Count; index++)
        {
            double number = System.Convert.ToDouble(axis.Values[index]);
            // For this token kind each value is divided by 100 and formatted with a fixed decoded
            // format string.
            if (IsKeywordChar(kind))
            {
                number /= 100d;
                numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 4);
            }
            string text;
            // Scales by ten raised to the display unit's power, so the label text matches the unit
            // shown on the axis.
            number *= System.Math.Pow(10d, (int)axis.GetDisplayUnit().GetPower());
            if (!useNumberFormat)
            {
                text = ValueFormatter.FormatValue(axis, number);
            }
            else
            {
                text = NumberFormatter3.FormatNumber(axis.GetSeriesSource().GetWorkbook(), number, numberFormat, locked);
            }
            if (text.Length > longest.Length)
            {
                longest = text;
            }
        }
        System.Drawing.Size available = new System.Drawing.Size(bounds.Width, bounds.Height);
        System.Drawing.Size size = default(System.Drawing.Size);
        if (format.GetRotation() != 0)
        {
            // The longest label is measured with its rotation, font and the bounds size as the
            // space available.
            size = TextMeasurer2.MeasureText(axis.GetSeriesSource().GetGraphics(), longest, format.GetRotation(), format.GetFont(), available, LabelAlignment.Center, LabelAlignment.Center);
        }
        else
        {
            size = TextMeasurer2.MeasureText(axis.GetSeriesSource().GetGraphics(), longest, format.GetRotation(), format.GetFont(), available, LabelAlignment.Center, LabelAlignment.Center);
        }
        float extent = 0f;
        // Vertical layouts stack labels by height and horizontal layouts by width.
        if (!horizontal)
        {
            extent = size.Height * (axis.Values.Count - 1);
        }
        else
        {
            extent = size.Width * (axis.Values.Count - 1);
        }
        // Adding 0.5 before the int cast rounds a positive extent to the nearest pixel.
        return (int)(extent + 0.5);
    }

    /// <summary>
    /// Splits off the sign, finds rounded step and bound values for the magnitude, and puts the
    /// sign back on both. Zero returns 0 for both. Values up to 1, including 1 itself, are scaled
    /// up by ten to the power of CountDigits, rounded, then scaled back by the same power.
    /// </summary>
    private static void NormalizeRange(double value, out double unit, out double bound)
    {
        bool isPositive = true;
        if (value < 0d)
        {
            isPositive = false;
        }
        value = System.Math.Abs(value);
        unit = 0d;
        bound = 0d;
        if (value > 1d)
        {
            ComputeNiceBounds(value, out unit, out bound);
        }
        else if (value != 0d)
        {
            int digits = ChartRenderer.CountDigits(value);
            double scaled = value * System.Math.Pow(10d, digits);
            ComputeNiceBounds(scaled, out unit, out bound);
            unit = unit / System.Math.Pow(10d, digits);
            bound = bound / System.Math.Pow(10d, digits);
        }
        else
        {
            return;
        }
        if (!isPositive)
        {
            unit = -unit;
            bound = -bound;
        }
    }

    /// <summary>
    /// Rounds a magnitude up from its first two digits. A leading 1 rounds the second digit up to
    /// the next even number with unit 2, a leading 5 to 9 rounds up to the next leading digit with
    /// unit 10, and 2 to 4 round to the next half with unit 5. For 37: 3 and 7 give bound 40 and
    /// unit 5; 12 gives bound 14 and unit 2; 750 gives bound 800 and unit 100.
    /// </summary>
    private static void ComputeNiceBounds(double value, out double unit, out double bound)
    {
        char separator = System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        value = System.Math.Abs(value);
        unit = 1d;
        bound = 1d;
        string text = value.ToString();
        string exponent = "";
        // When the default string of the value is in exponent form, the mantissa is split off at
        // 'E' and the exponent suffix is kept so it can be put back at the end.
        if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 19)) > 0)
        {
            string[] parts = text.Split(new char[] { 'E' });
            text = parts[0];
            exponent = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 19) + parts[1];
        }
        int leading = int.Parse(text[0].ToString());
        int next = 0;
        if (text.Length > 1)
        {
            // When the second character is the decimal separator, as in "3.5", the next digit is
            // read from the character after it.
            if (text[1] == separator)
            {
                next = int.Parse(text[2].ToString());
            }
            else
            {
                next = int.Parse(text[1].ToString());
            }
        }
        if (leading == 1)
        {
            int half = next / 2;
            half++;
            next = half * 2;
            unit = 2d;
        }
        else if (leading >= 5)
        {
            leading++;
            unit = 10d;
            next = 0;
        }
        else
        {
            if (next % 5 > 0)
            {
                leading++;
                next = 0;
            }
            else
            {
                next = 5;
            }
            unit = 5d;
        }
        // The integer digit count sets the scale: with length digits the two leading digits stand
        // for tens, so both results are multiplied by ten to the power of length minus 2. For
        // "3.5" the length is 1, giving unit 0.5 and bound 3.5.
        int length = text.Length;
        int separatorIndex = text.IndexOf(separator, 0);
        if (separatorIndex > 0)
        {
            length = separatorIndex;
        }
        unit = unit * System.Math.Pow(10d, length - 2);
        bound = (leading * 10 + next) * System.Math.Pow(10d, length - 2);
        // The exponent suffix is added back to the text of each result and parsed again, so the
        // mantissa-based results return to the value's real magnitude.
        if (exponent != "")
        {
            unit = System.Convert.ToDouble(unit.ToString() + exponent);
            bound = System.Convert.ToDouble(bound.ToString() + exponent);
        }
    }
}
