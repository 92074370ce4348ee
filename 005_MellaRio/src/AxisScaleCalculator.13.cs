/*
 * Builds the list of axis tick values for a chart axis and estimates the room its tick labels
 * need. It also has helpers that round a magnitude up to a two-digit figure and pick a matching
 * step. CollectTickValues fills a caller-supplied ArrayList according to a scale mode, then trims
 * or extends the ends against the data range; for a positive step, the finished list runs from the
 * highest tick to the lowest in each mode. MeasureLabelSpacing formats each value in node.ope and
 * sizes the longest label. NormalizeToMantissa handles the sign and values of one or below, and
 * leaves the digit rounding to ParseScientificParts.
 */
using System;
using System.Globalization;
using System.Drawing;

internal partial class AxisScaleCalculator
{
    /// <summary>
    /// Mode 1 walks down from maximum and mode 2 walks up from minimum. Any other mode builds
    /// upward from zero to maximum, then downward from -step to minimum. A value beyond the node's
    /// limit is replaced by that limit unless the node's flag is set. adjustTop and adjustBottom
    /// allow one tick to be added or dropped at that end, and forceTrim enables a final trim.
    /// </summary>
    private static void CollectTickValues(LayoutNode node, int scaleMode, double step, double minimum, double maximum,
        System.Collections.ArrayList ticks, double dataMax, double dataMin,
        bool adjustTop, bool adjustBottom, bool forceTrim)
    {
        ChartSeries val = node.opz();
        // isOpen0 can only be true when the series passes IsLineBreakKind. In modes 1 and 2 it
        // lets the end adjustment run even when the end tick is exactly zero.
        bool isOpen0 = IsLineBreakKind(val.__n6b51d431df5d7f141cbececc()) ? node.opv() : false;
        bool isClose0 = IsNumericStart(node.opz());
        // The list is reused, so earlier contents are discarded before any mode fills it.
        ticks.Clear();
        switch (scaleMode)
        {
            case 1:
                {
                    double num = maximum;
                    int decPos = MathHelper3.axaf(step);
                    // The clauses after num >= minimum can carry the walk past minimum; the
                    // adjustBottom block then decides whether that extra tick stays.
                    while (num >= minimum || MathHelper3.axaf(minimum, num) < step || (minimum == step && num > 0.0) || minimum == num)
                    {
                        // The rounded value is stored back into num, so the next subtraction
                        // starts from the awzz result and not from the raw difference.
                        num = MathHelper3.awzz(num, decPos);
                        // The loop continues from the unclamped num, so the lower bound can be
                        // added on more than one pass.
                        if (!node.__n670671cd97404156226e5079() && num < node.__nf5ca38f748a1d6eaf726b8a4())
                        {
                            ticks.Add(node.__nf5ca38f748a1d6eaf726b8a4());
                        }
                        else
                        {
                            ticks.Add(num);
                        }
                        num -= step;
                    }
                    if (adjustBottom)
                    {
                        // This sentinel is only used when no tick was collected.
                        double last = 2147483647.0;
                        if (ticks.Count > 0)
                        {
                            last = (double)ticks[ticks.Count - 1];
                        }
                        // If the gap test passes, the local value steps back one tick and the last
                        // tick is dropped when the data span reaches no more than the threshold
                        // ratio of the span to that tick. Otherwise, one tick below is appended
                        // when the ratio is above the threshold.
                        if (MathHelper3.axaf(dataMin, last) > step && (last != 0.0 || isOpen0))
                        {
                            last += step;
                            if ((dataMin - maximum) / (last - maximum) <= 0.9523809523809523)
                            {
                                ticks.RemoveAt(ticks.Count - 1);
                            }
                        }
                        else if ((dataMin - maximum) / (last - maximum) > 0.9523809523809523 && (last != 0.0 || isOpen0))
                        {
                            ticks.Add(MathHelper3.awzz(last - step, decPos));
                        }
                    }
                    break;
                }
            case 2:
                {
                    double num21 = minimum;
                    double nthPow2 = step;
                    int decPos6 = MathHelper3.axaf(nthPow2);
                    // The clause num21 < maximum + step admits one value above maximum if it is
                    // under maximum + step. With minimum 0, maximum 95 and step 10, the condition
                    // admits 100 but not 110.
                    while (num21 <= maximum || num21 < maximum + step || (num21 == step && maximum > 0.0) || num21 == maximum)
                    {
                        num21 = MathHelper3.awzz(num21, decPos6);
                        if (!node.__n59e19706d51d39f66711c265() && num21 > node.__nb17ef6d19c7a5b1ee83b907c())
                        {
                            ticks.Add(node.__nb17ef6d19c7a5b1ee83b907c());
                        }
                        else
                        {
                            ticks.Add(num21);
                        }
                        num21 += step;
                    }
                    if (adjustTop)
                    {
                        double last = -2147483648.0;
                        if (ticks.Count > 0)
                        {
                            last = (double)ticks[ticks.Count - 1];
                        }
                        if (MathHelper3.axaf(last, dataMax) > step && (last != 0.0 || isOpen0))
                        {
                            last -= step;
                            if ((dataMax - minimum) / (last - minimum) <= 0.9523809523809523)
                            {
                                ticks.RemoveAt(ticks.Count - 1);
                            }
                        }
                        else if ((dataMax - minimum) / (last - minimum) > 0.9523809523809523 && (last != 0.0 || isOpen0))
                        {
                            ticks.Add(MathHelper3.awzz(last + step, decPos6));
                        }
                    }
                    // Reversing puts the list in the same top-down order that mode 1 produces
                    // directly.
                    ticks.Reverse();
                    break;
                }
            default:
                {
                    double num9 = 0.0;
                    double nthPow = step;
                    int decPos = MathHelper3.axaf(nthPow);
                    while (num9 <= maximum || MathHelper3.axaf(num9, maximum) < step || (num9 == step && maximum > 0.0) || num9 == maximum)
                    {
                        num9 = MathHelper3.awzz(num9, decPos);
                        if (!node.__n59e19706d51d39f66711c265() && num9 > node.__nb17ef6d19c7a5b1ee83b907c())
                        {
                            ticks.Add(node.__nb17ef6d19c7a5b1ee83b907c());
                        }
                        else
                        {
                            ticks.Add(num9);
                        }
                        num9 += step;
                    }
                    if (adjustTop)
                    {
                        double top = -2147483648.0;
                        if (ticks.Count > 0)
                        {
                            top = (double)ticks[ticks.Count - 1];
                        }
                        // This mode compares plain differences. Example: ticks up to 100, step 10,
                        // dataMax 85 and dataMin 0 give 100 - 85 = 15 > 10, so top becomes 90.
                        // Then 85/90 ≈ 0.944 is not above 0.9523809523809523, so the tick 100 is
                        // removed.
                        if (top - dataMax > step)
                        {
                            top -= step;
                            if ((dataMax - dataMin) / (top - dataMin) <= 0.9523809523809523)
                            {
                                ticks.RemoveAt(ticks.Count - 1);
                            }
                        }
                        else if ((dataMax - dataMin) / (top - dataMin) > 0.9523809523809523)
                        {
                            ticks.Add(MathHelper3.awzz(top + step, decPos));
                        }
                    }
                    // The list is reversed before the negative half, so the positive ticks run
                    // down to zero and the negatives appended next continue the descending order.
                    ticks.Reverse();
                    // The walk starts at -step so that zero, already collected above, is not added
                    // twice.
                    num9 = 0.0 - step;
                    while (num9 >= minimum || MathHelper3.axaf(minimum, num9) < step || (minimum == step && num9 > 0.0) || minimum == num9)
                    {
                        num9 = MathHelper3.awzz(num9, decPos);
                        if (!node.__n670671cd97404156226e5079() && num9 < node.__nf5ca38f748a1d6eaf726b8a4())
                        {
                            ticks.Add(node.__nf5ca38f748a1d6eaf726b8a4());
                        }
                        else
                        {
                            ticks.Add(num9);
                        }
                        num9 -= step;
                    }
                    if (adjustBottom)
                    {
                        double bottom = 2147483647.0;
                        if (ticks.Count > 0)
                        {
                            bottom = (double)ticks[ticks.Count - 1];
                        }
                        // This mirrors the top adjustment. The local bottom moves up one step only
                        // to compute the ratio; the removal drops the actual last tick.
                        if (dataMin - bottom > step)
                        {
                            bottom += step;
                            if ((dataMin - dataMax) / (bottom - dataMax) <= 0.9523809523809523)
                            {
                                ticks.RemoveAt(ticks.Count - 1);
                            }
                        }
                        else if ((dataMin - dataMax) / (bottom - dataMax) > 0.9523809523809523)
                        {
                            ticks.Add(MathHelper3.awzz(bottom - step, decPos));
                        }
                    }
                    break;
                }
        }
        // With fewer than two ticks there is nothing to trim.
        if (ticks.Count < 2)
        {
            return;
        }
        // The top tick is dropped only when it is nonzero and lies at least one full step above
        // dataMax. The ticks.Count >= 3 test leaves at least two ticks.
        if ((forceTrim || isClose0) && (double)ticks[0] >= dataMax + step && (double)ticks[0] != 0.0 && adjustTop && ticks.Count >= 3)
        {
            ticks.RemoveAt(0);
        }
        // The same trim applies at the bottom, comparing the last tick with
        // MathHelper3.axaf(dataMin, step).
        if ((forceTrim || isClose0) && (double)ticks[ticks.Count - 1] <= MathHelper3.axaf(dataMin, step)
            && (double)ticks[ticks.Count - 1] != 0.0 && adjustBottom && ticks.Count >= 3)
        {
            ticks.RemoveAt(ticks.Count - 1);
        }
    }

    /// <summary>
    /// Returns 0 for Series axes. Otherwise it multiplies the measured width (horizontal) or height
    /// of the longest formatted value by Count - 1 and rounds half up. Example: 5 values whose
    /// widest label measures 30 give 30 * 4 = 120 when horizontal.
    /// </summary>
    internal static int MeasureLabelSpacing(RenderContext context, LayoutNode node, bool horizontal, CellItem cell, Rectangle bounds)
    {
        if (node.__n6f4b6612125fb3a0daecd279() == AxisKind2.Series)
        {
            return 0;
        }
        CellKind4 scaling = cell.mnp();
        TextStyle tickLabelFont = node.__ne7f6c011776e8db7cd330b54();
        DataPoint2 category = cell.mnd().oni(0);
        // The number format comes from the first data point of the cell and is empty when there is
        // none.
        string labelFormat = category != null ? category.__n4523540f1504cd17100c4835() : "";
        bool linkedToSource = category != null && category.__n4ec9599fc203d176a301536c();
        bool useSourceFormat = false;
        // The source format is used only when the font flag is set and a first data point exists.
        if (tickLabelFont.__n4e07408562bedb8b60ce05c1() && category != null)
        {
            useSourceFormat = true;
        }
        string stringTemplate = "";
        int charNumber = 0;
        while (charNumber < node.ope.Count)
        {
            double minValue = Convert.ToDouble(node.ope[charNumber]);
            // For this cell kind, each value is divided by 100 before the power-of-ten scaling
            // below, and labelFormat is replaced on every pass.
            if (IsSeparatorKind(scaling))
            {
                minValue /= (double)(100);
                labelFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
            }
            string labelContent = "";
            // The exponent is truncated to an int before 10 is raised to it, so only whole powers
            // are applied.
            minValue *= System.Math.Pow(10.0, (double)((int)node.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e()));
            if (useSourceFormat)
            {
                labelContent = TextFormatter2.azyl(node.opz().__n02d20bbd7e394ad5999a4ceb(), minValue, labelFormat, linkedToSource);
            }
            else
            {
                labelContent = LabelRenderer.FormatCellText(node, minValue);
            }
            // The longest label is chosen by character count, not measured width, and a later
            // string wins only if it is strictly longer.
            if (labelContent.Length > stringTemplate.Length)
            {
                stringTemplate = labelContent;
            }
            charNumber++;
        }
        Size size = new Size(bounds.Width, bounds.Height);
        size = TextMeasure.mkd(node.opz().__n5feceb66ffc86f38d952786c(), stringTemplate, tickLabelFont.__nef2d127de37b942baad06145(),
            tickLabelFont.__n19581e27de7ced00ff1ce50b(), size, Alignment4.Center, Alignment4.Center);

        float sizeInInts = 0f;
        if (horizontal)
        {
            sizeInInts = size.Width * (node.ope.Count - 1);
        }
        else
        {
            sizeInInts = size.Height * (node.ope.Count - 1);
        }

        // Adding 0.5 before the int cast rounds non-negative sizes to the nearest whole number.
        return (int)(sizeInInts + 0.5);
    }
    /// <summary>
    /// Zero returns both outputs as 0. Values above 1 are parsed directly. Values up to and
    /// including 1 are scaled by 10 to the power from axaf, parsed, then scaled back. A negative
    /// input gets both outputs negated after the magnitude is processed.
    /// </summary>
    private static void NormalizeToMantissa(double value, out double majorUnit, out double roundedValue)
    {
        bool neg = false;
        if (value < 0)
        {
            neg = true;
        }
        value = System.Math.Abs(value);
        majorUnit = 0.0;
        roundedValue = 0.0;
        if (value > 1)
        {
            ParseScientificParts(value, out majorUnit, out roundedValue);
        }
        else if (value != 0)
        {
            int decPos = MathHelper3.axaf(value);
            double num = value * System.Math.Pow(10.0, (double)(decPos));
            ParseScientificParts(num, out majorUnit, out roundedValue);
            majorUnit = majorUnit / System.Math.Pow(10.0, (double)(decPos));
            roundedValue = roundedValue / System.Math.Pow(10.0, (double)(decPos));
        }
        else
        {
            return;
        }
        if (neg)
        {
            majorUnit = -majorUnit;
            roundedValue = -roundedValue;
        }
    }
    private static void ParseScientificParts(double value, out double majorUnit, out double roundedValue)
    {
        // Convert.ToChar needs the culture's decimal separator to be exactly one character;
        // otherwise it throws FormatException.
        char ch = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        value = System.Math.Abs(value);
        majorUnit = 1.0;
        roundedValue = 1.0;
        string text = value.ToString();
        string eStr = "";
        // When the text contains the marker returned by RecordTableEnumerator.b, it is split at
        // 'E'. The mantissa is parsed, and the exponent part is kept for re-attachment at the end.
        if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) > 0)
        {
            string[] strs = text.Split('E');
            text = strs[0];
            eStr = (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + strs[1]);
        }
        // The first digit and the next digit, skipping the separator, form the two-digit figure.
        // Single-digit text leaves the second digit at 0.
        char ch2 = text[0];
        int num = int.Parse(ch2.ToString());
        int num2 = 0;
        if (text.Length > 1)
        {
            if (text[1] == ch)
            {
                char ch3 = text[2];
                num2 = int.Parse(ch3.ToString());
            }
            else
            {
                char ch4 = text[1];
                num2 = int.Parse(ch4.ToString());
            }
        }
        // A leading 1 rounds the second digit up to the next even digit with unit 2. For example,
        // 137 becomes 140 with majorUnit 20.
        if (num == 1)
        {
            int quinten = num2 / 2;
            quinten++;
            num2 = (quinten) * 2;
            majorUnit = (double)(2);
        }
        else if (num >= 5)
        {
            // A leading 5 to 9 bumps the first digit with unit 10. For example, 720 becomes 800
            // with majorUnit 100, and 950 yields num 10, so roundedValue is 1000.
            num++;
            majorUnit = (double)(10);
            num2 = 0;
        }
        else
        {
            // For a leading 2 to 4, a second digit other than 0 or 5 bumps the first digit, so 347
            // becomes 400 with majorUnit 50. A second digit of 0 or 5 becomes 5, so 200 and 250
            // both become 250.
            if (num2 % 5 > 0)
            {
                num++;
                num2 = 0;
            }
            else
            {
                num2 = 5;
            }
            majorUnit = (double)(5);
        }
        // startPosition counts the integer digits, so 10^(startPosition - 2) scales the two-digit
        // figure back to the input's magnitude.
        int startPosition = text.Length;
        int nDSIndex = text.IndexOf(ch, 0);
        if (nDSIndex > 0)
        {
            startPosition = nDSIndex;
        }
        majorUnit = majorUnit * System.Math.Pow(10.0, (double)(startPosition - 2));
        roundedValue = (double)(num * 10 + num2) * System.Math.Pow(10.0, (double)(startPosition - 2));
        if (eStr != "")
        {
            // The exponent is restored by appending it to each result's string and converting back
            // to a double.
            majorUnit = Convert.ToDouble(majorUnit.ToString() + eStr);
            roundedValue = Convert.ToDouble(roundedValue.ToString() + eStr);
        }
    }
}
