/*
 * Static axis-layout helpers for charts, with no shared state between them. BuildTickValues clears
 * the caller's ArrayList and refills it with rounded tick values in descending order from top to
 * bottom. It then adds or drops an end tick depending on how fully the data range fills the tick
 * span, and may push one more tick onto the top for some axis kinds. MeasureLabelExtent formats
 * each value of axis.ahxh, measures the longest label, and scales it by the number of gaps between
 * ticks. ParseSignedNumberParts strips the sign, passes the magnitude (rescaled when it is at most
 * 1) to ParseNumberParts, then restores the scale and the sign on both outputs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutHelper2
{
    private static void BuildTickValues(AxisScale axis, int mode, double step, double minimum, double maximum, ArrayList values, double dataMaximum, double dataMinimum, bool adjustMaximum, bool adjustMinimum, bool trimEnds)
    {
        // A tick list is grown or trimmed at an end by comparing the data span to the tick span
        // against this ratio: a data span above it gets an extra tick, one at or below it loses
        // the surplus tick.
        const double fillRatio = 0.9523809523809523;
        ChartModel2 chartAxis = axis.ahxw();
        IsRadarChart(axis.ahxw());
        char numberDecimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        // The list is caller-owned and reused, so it is emptied first; every branch below appends
        // to it.
        values.Clear();
        switch (mode)
        {
            // Mode 1 walks downward from maximum, so the list is already in descending order.
            case 1:
                {
                    double value = maximum;
                    int decimalRoundingNumber = MathHelper.rci(step);
                    while (value >= minimum || MathHelper.rci(minimum, value) < step)
                    {
                        value = Math.Round(value, decimalRoundingNumber);
                        // When the axis getter __n670671cd97404156226e5079() returns false, a tick
                        // below __nf5ca38f748a1d6eaf726b8a4() is replaced by that bound rather
                        // than dropped.
                        if (!axis.__n670671cd97404156226e5079() && value < axis.__nf5ca38f748a1d6eaf726b8a4())
                        {
                            values.Add(axis.__nf5ca38f748a1d6eaf726b8a4());
                        }
                        else
                        {
                            values.Add(value);
                        }
                        value -= step;
                    }
                    if (adjustMinimum)
                    {
                        // This sentinel, int.MaxValue as a double, stands in for the last tick
                        // only when the loop added nothing.
                        double lastValue = 2147483647.0;
                        if (values.Count > 0)
                        {
                            lastValue = (double)values[values.Count - 1];
                        }
                        if (MathHelper.rci(dataMinimum, lastValue) > step && Math.Round(lastValue, 5) != 0.0)
                        {
                            lastValue += step;
                            if ((dataMinimum - maximum) / (lastValue - maximum) <= fillRatio)
                            {
                                values.RemoveAt(values.Count - 1);
                            }
                        }
                        else if ((dataMinimum - maximum) / (lastValue - maximum) > fillRatio && Math.Round(lastValue, 5) != 0.0)
                        {
                            // The extra tick is one step below the current bottom, rounded to the
                            // same number of decimals as the others.
                            value = Math.Round(lastValue - step, decimalRoundingNumber);
                            values.Add(value);
                        }
                    }
                    break;
                }
            // Mode 2 builds upward from minimum and is reversed at the end, so callers get the
            // same descending order as mode 1.
            case 2:
                {
                    double value = minimum;
                    int decimalRoundingNumber = MathHelper.rci(step);
                    while (value <= maximum || value < maximum + step)
                    {
                        value = Math.Round(value, decimalRoundingNumber);
                        if (!axis.__n59e19706d51d39f66711c265() && value > axis.__nb17ef6d19c7a5b1ee83b907c())
                        {
                            values.Add(axis.__nb17ef6d19c7a5b1ee83b907c());
                        }
                        else
                        {
                            values.Add(value);
                        }
                        value += step;
                    }
                    if (adjustMaximum)
                    {
                        // This sentinel, int.MinValue as a double, is used only when no tick was
                        // produced.
                        double lastValue = -2147483648.0;
                        if (values.Count > 0)
                        {
                            lastValue = (double)values[values.Count - 1];
                        }
                        if (MathHelper.rci(lastValue, dataMaximum) > step && lastValue != 0.0)
                        {
                            lastValue -= step;
                            if ((dataMaximum - minimum) / (lastValue - minimum) <= fillRatio)
                            {
                                values.RemoveAt(values.Count - 1);
                            }
                        }
                        else if ((dataMaximum - minimum) / (lastValue - minimum) > fillRatio && lastValue != 0.0)
                        {
                            value = Math.Round(lastValue + step, decimalRoundingNumber);
                            values.Add(value);
                        }
                    }
                    // The reversal puts the largest tick first, matching the other modes.
                    values.Reverse();
                    break;
                }
            // The default mode anchors ticks at zero. It builds the positive side upward from 0,
            // reverses it, then appends the negative side downward from -step, so zero is always a
            // tick.
            default:
                {
                    double value = 0.0;
                    int decimalRoundingNumber = MathHelper.rci(step);
                    while (value <= maximum || MathHelper.rci(value, maximum) < step)
                    {
                        value = Math.Round(value, decimalRoundingNumber);
                        if (!axis.__n59e19706d51d39f66711c265() && value > axis.__nb17ef6d19c7a5b1ee83b907c())
                        {
                            values.Add(axis.__nb17ef6d19c7a5b1ee83b907c());
                        }
                        else
                        {
                            values.Add(value);
                        }
                        value += step;
                    }
                    if (adjustMaximum)
                    {
                        double topValue = -2147483648.0;
                        if (values.Count > 0)
                        {
                            topValue = (double)values[values.Count - 1];
                        }
                        // Example with dataMinimum 0, dataMaximum 96, step 10 and a top tick of
                        // 100: 100 - 96 is not above 10, and 96/100 = 0.96 exceeds the ratio, so
                        // 110 is added. With dataMaximum 90 the ratio is 0.9 and nothing changes.
                        if (topValue - dataMaximum > step)
                        {
                            topValue -= step;
                            if ((dataMaximum - dataMinimum) / (topValue - dataMinimum) <= fillRatio)
                            {
                                values.RemoveAt(values.Count - 1);
                            }
                        }
                        else if ((dataMaximum - dataMinimum) / (topValue - dataMinimum) > fillRatio)
                        {
                            value = Math.Round(topValue + step, decimalRoundingNumber);
                            values.Add(value);
                        }
                    }
                    // The reversal must happen before the negative ticks are appended, so the
                    // whole list ends up descending.
                    values.Reverse();
                    // Starting at -step instead of 0 keeps zero from being added twice.
                    value = -step;
                    while (value >= minimum || MathHelper.rci(minimum, value) < step)
                    {
                        value = Math.Round(value, decimalRoundingNumber);
                        if (!axis.__n670671cd97404156226e5079() && value < axis.__nf5ca38f748a1d6eaf726b8a4())
                        {
                            values.Add(axis.__nf5ca38f748a1d6eaf726b8a4());
                        }
                        else
                        {
                            values.Add(value);
                        }
                        value -= step;
                    }
                    if (adjustMinimum)
                    {
                        double bottomValue = 2147483647.0;
                        if (values.Count > 0)
                        {
                            bottomValue = (double)values[values.Count - 1];
                        }
                        // This mirrors the top-end check on the negative side, measuring the spans
                        // from dataMaximum downward.
                        if (dataMinimum - bottomValue > step)
                        {
                            bottomValue += step;
                            if ((dataMinimum - dataMaximum) / (bottomValue - dataMaximum) <= fillRatio)
                            {
                                values.RemoveAt(values.Count - 1);
                            }
                        }
                        else if ((dataMinimum - dataMaximum) / (bottomValue - dataMaximum) > fillRatio)
                        {
                            value = Math.Round(bottomValue - step, decimalRoundingNumber);
                            values.Add(value);
                        }
                    }
                    break;
                }
        }
        if (values.Count >= 2)
        {
            // End trimming applies when trimEnds is set or the axis model is a radar chart. It
            // only runs with at least three ticks, so at least two always remain.
            if (trimEnds || IsRadarChart(chartAxis))
            {
                // The top tick is dropped when it sits a full step or more above the data maximum,
                // is non-zero, and maximum adjustment was requested.
                if ((double)values[0] >= dataMaximum + step && (double)values[0] != 0.0 && adjustMaximum && values.Count >= 3)
                {
                    values.RemoveAt(0);
                }
            }
            if (trimEnds || IsRadarChart(chartAxis))
            {
                if ((double)values[values.Count - 1] <= MathHelper.rci(dataMinimum, step) &&
                    (double)values[values.Count - 1] != 0.0 && adjustMinimum && values.Count >= 3)
                {
                    values.RemoveAt(values.Count - 1);
                }
            }
        }
        // An empty list returns here, which keeps the values[0] reads below in range.
        if (values.Count <= 0)
        {
            return;
        }
        // The axis-kind tests in this block and the next are disjoint, so at most one extra tick
        // is pushed onto the top.
        if (chartAxis.__nda4ea2a5506f2693eae190d9().__n5feceb66ffc86f38d952786c(0)
                .__nef2d127de37b942baad06145() != null &&
            chartAxis.__nda4ea2a5506f2693eae190d9().__n5feceb66ffc86f38d952786c(0)
                .__nef2d127de37b942baad06145()
                .__nd4735e3a265e16eee03f5971() > 0.0 &&
            (axis.ahxx() == AxisKind.Category || axis.ahxx() == AxisKind.Date))
        {
            int decimalRoundingNumber2 = MathHelper.rci(step);
            double valueAfterInsert = Math.Round(Convert.ToDouble(values[0]) + step, decimalRoundingNumber2);

            values.Insert(0, valueAfterInsert);
        }
        if (chartAxis.__nda4ea2a5506f2693eae190d9().__n5feceb66ffc86f38d952786c(0)
                .__n4b227777d4dd1fc61c6f884f() != null &&
            chartAxis.__nda4ea2a5506f2693eae190d9().__n5feceb66ffc86f38d952786c(0)
                .__n4b227777d4dd1fc61c6f884f()
                .__nd4735e3a265e16eee03f5971() > 0.0 &&
            (axis.ahxx() == AxisKind.Value || axis.ahxx() == AxisKind.Series))
        {
            int decimalRoundingNumber2 = MathHelper.rci(step);
            double valueAfterInsert = Math.Round(Convert.ToDouble(values[0]) + step, decimalRoundingNumber2);

            values.Insert(0, valueAfterInsert);
        }
    }

    /// <summary>
    /// Returns 0 when the axis orientation is None. Otherwise it returns the longest label's width
    /// (horizontal) or height, multiplied by the number of tick gaps. For example, 6 ticks with a
    /// longest label 30 wide give 30 × 5 = 150.
    /// </summary>
    internal static float MeasureLabelExtent(RenderContext2 context, AxisScale axis, bool horizontal, ChartSeries3 series, Rectangle bounds)
    {
        if (axis.__n6f4b6612125fb3a0daecd279() == Orientation.None)
        {
            return 0f;
        }
        ChartType_Chart chartType = series.__n7902699be42c8a8e46fbbb45();
        TextStyle2 textStyle = axis.ahyc();
        DataPoint3 dataPoint = series.avko().aeog(0);
        string format = dataPoint != null ? dataPoint.__ne629fa6598d732768f7c726b() : null;
        // The linked flag is passed to TextFormatter.cud together with the format string, and only
        // when the style calls for formatting.
        bool linked = dataPoint != null && dataPoint.__nb17ef6d19c7a5b1ee83b907c();
        bool useFormat = false;
        // Data-point formatting is used only when the text style getter returns true and the
        // series has a first data point; otherwise AxisLabelLayout.pag formats each value.
        if (textStyle.__n4e07408562bedb8b60ce05c1() && dataPoint != null)
        {
            useFormat = true;
        }
        string text = "";
        for (int i = 0; i < axis.ahxh.Count; i++)
        {
            double value = (double)axis.ahxh[i];
            // For 100% stacked bar or column charts, tick values are treated as percentages: each
            // is divided by 100 and formatted with the string from TextLineFormatCollection.b.
            // Once set, that format stays in place for the rest of the loop.
            if (chartType == ChartType_Chart.Bar100PercentStacked ||
                chartType == ChartType_Chart.Column100PercentStacked)
            {
                value /= 100.0;
                format = TextLineFormatCollection.b("", 19);
            }
            string label;
            if (useFormat)
            {
                label = TextFormatter.cud(value, format, linked);
            }
            else
            {
                label = AxisLabelLayout.pag(axis, value);
            }
            // The longest label is chosen by character count, not by measured width.
            if (label.Length > text.Length)
            {
                text = label;
            }
        }
        // The measuring area is the full bounds size, and the text is centred on both axes.
        Size size = new Size(bounds.Width, bounds.Height);
        SizeF sizeF = TextMeasurer2.aemv(axis.ahxw().__n0b918943df0962bc7a1824c0(), text, textStyle.__nef2d127de37b942baad06145(), textStyle.__n5feceb66ffc86f38d952786c(), size, Alignment.Center, Alignment.Center);
        if (horizontal)
        {
            return sizeF.Width * (axis.ahxh.Count - 1);
        }
        return sizeF.Height * (axis.ahxh.Count - 1);
    }

    /// <summary>
    /// Splits a value into two parts that carry the value's sign. Example: -250 becomes
    /// ParseNumberParts(250) with both outputs negated.
    /// </summary>
    private static void ParseSignedNumberParts(double value, out double first, out double second)
    {
        bool isPositive = true;
        if (value < 0.0)
        {
            isPositive = false;
        }
        value = Math.Abs(value);
        first = 0.0;
        second = 0.0;
        // Magnitudes above 1 go straight to ParseNumberParts. Exactly 1 and smaller values take
        // the rescaling branch.
        if (value > 1.0)
        {
            ParseNumberParts(value, out first, out second);
        }
        else
        {
            // Zero returns with both parts at 0 and skips the power-of-ten scaling.
            if (value == 0.0)
            {
                return;
            }
            int exponent = MathHelper.rci(value);
            // The magnitude is multiplied by 10 to the exponent from MathHelper.rci before
            // parsing. Both results are divided by the same factor afterwards, so they come back
            // in the original scale.
            double scaled = value * Math.Pow(10.0, exponent);
            ParseNumberParts(scaled, out first, out second);

            first /= Math.Pow(10.0, exponent);
            second /= Math.Pow(10.0, exponent);
        }
        // The sign is applied last, to both parts, because all the work above runs on the absolute
        // value.
        if (!isPositive)
        {
            first = -first;
            second = -second;
        }
    }
}
