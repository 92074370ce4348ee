/*
 * Generates the tick values for a numeric chart axis, estimates how much room their formatted
 * labels take, and rounds a raw value up to a leading-two-digit figure paired with a step.
 * BuildAxisTicks refills the caller's list in descending order: it walks down from the axis
 * maximum (mode 1), up from the axis minimum (mode 2), or outward from zero (any other mode). It
 * then adds or drops an edge tick by comparing the data extent with the tick span.
 * ComputeCellWidth formats every value in scale.TickValues, measures the longest label and
 * multiplies by the number of gaps. NormalizeMantissa handles sign and values of 1 or less, then
 * hands the magnitude to SplitScientificParts.
 */
using System;
using MellaRio;
using System.Collections;
using MellaRio.Core;
using System.Globalization;
internal partial struct AxisLabelLayout {
    /// <summary>
    /// The list is cleared first and always ends up ordered from highest to lowest value, whichever
    /// mode runs.
    /// </summary>
    private static void BuildAxisTicks(AxisScale scale, int mode, double step, double axisMinimum, double axisMaximum, System.Collections.ArrayList ticks, double dataMaximum, double dataMinimum, bool trimMaximum, bool trimMinimum, bool forceTrim) {
        double valueDown = default;
        int digitsDown = default;
        double lowestTick = default, valueUp = default;
        int digitsUp = default;
        double highestTick = default, value = default;
        int digits = default;
        double topTick = default, bottomTick = default;
        ChartModel chart = scale.GetChart();
        IsOperandStart(scale.GetChart());
        System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        ticks.Clear();
        if (mode == 1) {
            // Mode 1 walks down from the axis maximum. The loop goes on past axisMinimum until a
            // value sits a full step below it, so the last tick is the first one at or below the
            // minimum. For example, with max 100, min 5 and step 20 it yields 100, 80, 60, 40, 20,
            // 0.
            valueDown = axisMaximum;
            digitsDown = ShapeGeometry2.CountDecimalDigits(step);
            while (valueDown >= axisMinimum || ShapeGeometry2.SubtractRounded(axisMinimum, valueDown) < step || (axisMinimum == step && valueDown > 0.0) || axisMinimum == valueDown) {
                valueDown = ShapeGeometry2.RoundToPrecision(valueDown, digitsDown);
                // When the minimum is fixed rather than automatic, a value below it is replaced by
                // that fixed minimum, so the list never goes under it.
                if (!scale.IsAutoMinimum() && valueDown < scale.GetMinimum()) {
                    ticks.Add(scale.GetMinimum());
                } else {
                    ticks.Add(valueDown);
                }
                valueDown -= step;
            }
            // The last entry is the lowest tick. The large default only applies to an empty list.
            if (trimMinimum) {
                lowestTick = 2.147483647e+09;
                if (ticks.Count > 0) {
                    lowestTick = (double)ticks[ticks.Count - 1];
                }
                // If the data minimum lies more than a step above the lowest tick, that tick is
                // dropped when the data would still fill no more than 20/21 of the span from
                // axisMaximum to the tick one step higher.
                if (ShapeGeometry2.SubtractRounded(dataMinimum, lowestTick) > step && lowestTick != 0.0) {
                    lowestTick += step;
                    if ((dataMinimum - axisMaximum) / (lowestTick - axisMaximum) <= 0.9523809523809523) {
                        ticks.RemoveAt(ticks.Count - 1);
                    }
                } else if ((dataMinimum - axisMaximum) / (lowestTick - axisMaximum) > 0.9523809523809523 && lowestTick != 0.0) {
                    valueDown = ShapeGeometry2.RoundToPrecision(lowestTick - step, digitsDown);
                    ticks.Add(valueDown);
                }
            }
        } else
        if (mode == 2) {
            // Mode 2 mirrors mode 1 upward from the axis minimum. The loop stops only once a value
            // reaches axisMaximum plus one step, and a fixed maximum caps the values.
            valueUp = axisMinimum;
            digitsUp = ShapeGeometry2.CountDecimalDigits(step);
            while (valueUp <= axisMaximum || valueUp < axisMaximum + step || (valueUp == step && axisMaximum > 0.0) || valueUp == axisMaximum) {
                valueUp = ShapeGeometry2.RoundToPrecision(valueUp, digitsUp);
                if (!scale.IsAutoMaximum() && valueUp > scale.GetMaximum()) {
                    ticks.Add(scale.GetMaximum());
                } else {
                    ticks.Add(valueUp);
                }
                valueUp += step;
            }
            // Same 20/21 rule as the minimum side, measured from axisMinimum toward the highest
            // tick.
            if (trimMaximum) {
                highestTick = -2.147483648e+09;
                if (ticks.Count > 0) {
                    highestTick = (double)ticks[ticks.Count - 1];
                }
                if (ShapeGeometry2.SubtractRounded(highestTick, dataMaximum) > step && highestTick != 0.0) {
                    highestTick -= step;
                    if ((dataMaximum - axisMinimum) / (highestTick - axisMinimum) <= 0.9523809523809523) {
                        ticks.RemoveAt(ticks.Count - 1);
                    }
                } else if ((dataMaximum - axisMinimum) / (highestTick - axisMinimum) > 0.9523809523809523 && highestTick != 0.0) {
                    valueUp = ShapeGeometry2.RoundToPrecision(highestTick + step, digitsUp);
                    ticks.Add(valueUp);
                }
            }
            // The ticks were built ascending, so reversing them gives the same descending order as
            // mode 1.
            ticks.Reverse();
        } else {
            // The default mode anchors the ticks at zero: non-negative values are built upward
            // first, then negative ones are appended, so zero is always a tick.
            value = 0.00;
            digits = ShapeGeometry2.CountDecimalDigits(step);
            while (value <= axisMaximum || ShapeGeometry2.SubtractRounded(value, axisMaximum) < step || (value == step && axisMaximum > 0.0) || value == axisMaximum) {
                value = ShapeGeometry2.RoundToPrecision(value, digits);
                if (!scale.IsAutoMaximum() && value > scale.GetMaximum()) {
                    ticks.Add(scale.GetMaximum());
                } else {
                    ticks.Add(value);
                }
                value += step;
            }
            if (trimMaximum) {
                topTick = -2.147483648e+09;
                if (ticks.Count > 0) {
                    topTick = (double)ticks[ticks.Count - 1];
                }
                // Unlike modes 1 and 2, this trim measures the ratio from dataMinimum rather than
                // from an axis bound, and a zero top tick is not excluded.
                if (topTick - dataMaximum > step) {
                    topTick -= step;
                    if ((dataMaximum - dataMinimum) / (topTick - dataMinimum) <= 0.9523809523809523) {
                        ticks.RemoveAt(ticks.Count - 1);
                    }
                } else if ((dataMaximum - dataMinimum) / (topTick - dataMinimum) > 0.9523809523809523) {
                    value = ShapeGeometry2.RoundToPrecision(topTick + step, digits);
                    ticks.Add(value);
                }
            }
            // After reversing, the positive part runs from highest down to 0, so the negative
            // ticks added next continue the descending order.
            ticks.Reverse();
            // Negative ticks start one step below zero so that zero is not added twice.
            value = 0.00 - step;
            while (value >= axisMinimum || ShapeGeometry2.SubtractRounded(axisMinimum, value) < step || (axisMinimum == step && value > 0.0) || axisMinimum == value) {
                value = ShapeGeometry2.RoundToPrecision(value, digits);
                if (!scale.IsAutoMinimum() && value < scale.GetMinimum()) {
                    ticks.Add(scale.GetMinimum());
                } else {
                    ticks.Add(value);
                }
                value -= step;
            }
            if (trimMinimum) {
                bottomTick = 2.147483647e+09;
                if (ticks.Count > 0) {
                    bottomTick = (double)ticks[ticks.Count - 1];
                }
                // The mirror of the upper trim: it drops or adds the bottom tick using the ratio
                // measured from dataMaximum.
                if (dataMinimum - bottomTick > step) {
                    bottomTick += step;
                    if ((dataMinimum - dataMaximum) / (bottomTick - dataMaximum) <= 0.9523809523809523) {
                        ticks.RemoveAt(ticks.Count - 1);
                    }
                } else if ((dataMinimum - dataMaximum) / (bottomTick - dataMaximum) > 0.9523809523809523) {
                    value = ShapeGeometry2.RoundToPrecision(bottomTick - step, digits);
                    ticks.Add(value);
                }
            }
        }
        // A single tick or an empty list is left as is; the edge trims below need at least three
        // ticks.
        if (ticks.Count < 2) {
            return;
        }
        // This drops the top tick when it lies a whole step or more above the data maximum. It
        // only applies when forceTrim is set or IsOperandStart(chart) is true, and only when
        // maximum trimming is on.
        if (forceTrim || IsOperandStart(chart)) {
            if ((double)ticks[0] >= dataMaximum + step && (double)ticks[0] != 0.0 && trimMaximum && ticks.Count >= 3) {
                ticks.RemoveAt(0);
            }
        }
        // Same for the bottom tick. The count is checked again, so both edges can be removed only
        // when at least four ticks were present.
        if (forceTrim || IsOperandStart(chart)) {
            if ((double)ticks[ticks.Count - 1] <= ShapeGeometry2.SubtractRounded(dataMinimum, step) && (double)ticks[ticks.Count - 1] != 0.0 && trimMinimum && ticks.Count >= 3) {
                ticks.RemoveAt(ticks.Count - 1);
            }
        }
    }
    /// <summary>
    /// Returns 0 for text-valued axes. Otherwise the result is one label's measured width
    /// (horizontal) or height (vertical) times the number of gaps between ticks. For example, 6
    /// ticks whose longest label is 30 wide give 5 × 30 = 150.
    /// </summary>
    internal static int ComputeCellWidth(RenderContext2 context, AxisScale scale, bool horizontal, DataSeries series, System.Drawing.Rectangle bounds) {
        if (scale.GetValueKind() == ValueKind8.Text) {
            return 0;
        }
        TokenKind kind = series.GetKind();
        ChartModel chart = scale.GetChart();
        LabelStyle labelStyle = scale.GetLabelStyle();
        // The format and source link of the first data point apply to every tick label. With no
        // first point, the scale's own formatting is used.
        DataPoint2 firstPoint = series.GetDataPoints().GetItem(0);
        string numberFormat = firstPoint != null ? firstPoint.GetNumberFormat() : "";
        bool sourceLinked = firstPoint != null && firstPoint.IsSourceLinked();
        bool useNumberFormat = false;
        if (labelStyle.IsVisible() && firstPoint != null) {
            useNumberFormat = true;
        }
        string longestText = "";
        int n = 0;
        while (n < scale.TickValues.Count) {
            double d = (double)scale.TickValues[n];
            // Percent-stacked kinds store ticks as whole percentages, so each value is divided by
            // 100 and given a fixed replacement format.
            if (kind == TokenKind.PercentStacked || kind == TokenKind.PercentStacked3D) {
                d /= 100.00;
                numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            }
            string text = "";
            // The display unit's power rescales the value before formatting, so labels show the
            // unit-adjusted figure.
            d *= System.Math.Pow(10.00, (int)scale.GetDisplayUnit().GetPower());
            if (useNumberFormat) {
                text = CellRenderer3.FormatValue(chart.GetWorkbook(), d, numberFormat, sourceLinked);
            } else {
                text = LabelLayout2.FormatCellValue(scale, d);
            }
            // The longest label is picked by character count, not by measured width.
            if (text.Length > longestText.Length) {
                longestText = text;
            }
            n++;
        }
        System.Drawing.Size area = new System.Drawing.Size(bounds.Width, bounds.Height);
        System.Drawing.Size textSize = TextMeasurer3.MeasureText(scale.GetChart().GetMeasureContext(), longestText, labelStyle.GetRotation(), labelStyle.GetFont(), area, TextAlignment.Center, TextAlignment.Center);
        float width = 0f;
        int numberOfGaps = scale.TickValues.Count - 1;
        if (horizontal) {
            width = textSize.Width * numberOfGaps;
        } else {
            width = textSize.Height * numberOfGaps;
        }
        // Adding 0.5 before the cast rounds the positive width to the nearest integer.
        return (int)(width + 0.5);
    }
    /// <summary>
    /// The sign is set aside so the split works on the magnitude and is reapplied to both outputs.
    /// A zero input returns 0 and 0.
    /// </summary>
    private static void NormalizeMantissa(double value, out double step, out double rounded) {
        bool positive = true;
        if (value < 0.0) {
            positive = false;
        }
        value = System.Math.Abs(value);
        step = 0.00;
        rounded = 0.00;
        if (value > 1.00) {
            SplitScientificParts(value, out step, out rounded);
        } else {
            if (value == 0.0) {
                return;
            }
            // Values of 1 or less are scaled up by a power of ten given by their decimal-digit
            // count, split, then scaled back. If CountDecimalDigits(0.37) gives 2, then 37 splits
            // to step 5 and rounded 40, returned as 0.05 and 0.4.
            int digits = ShapeGeometry2.CountDecimalDigits(value);
            double scaledValue = value * System.Math.Pow(10.00, digits);
            SplitScientificParts(scaledValue, out step, out rounded);
            step = step / System.Math.Pow(10.00, digits);
            rounded = rounded / System.Math.Pow(10.00, digits);
        }
        if (!positive) {
            step = -step;
            rounded = -rounded;
        }
    }
    /// <summary>
    /// Reads the first two significant digits from the value's text and rounds them up. The step is
    /// 2 when the lead digit is 1, 5 for 2 to 4, and 10 for 5 to 9. Both results are scaled by the
    /// number of integer digits.
    /// </summary>
    private static void SplitScientificParts(double value, out double step, out double rounded) {
        char separator = System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        value = System.Math.Abs(value);
        step = 1.00;
        rounded = 1.00;
        string text = value.ToString();
        int firstDigit = default, secondDigit = default, length = default, separatorIndex = default;
        string exponent = "";
        // A value whose text holds the marker after its first character is split at 'E'. The
        // mantissa is processed, and the exponent part is appended back at the end.
        if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)) > 0) {
            string[] parts = text.Split('E');
            text = parts[0];
            exponent = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + parts[1];
        }
        char leading = text[0];
        firstDigit = int.Parse(leading.ToString());
        secondDigit = 0;
        if (text.Length > 1) {
            // When the second character is the culture's decimal separator, the second digit is
            // read after it. For example, "5.3" gives 5 and 3.
            if (text[1] == separator) {
                char afterSeparator = text[2];
                secondDigit = int.Parse(afterSeparator.ToString());
            } else {
                char next = text[1];
                secondDigit = int.Parse(next.ToString());
            }
        }
        // Lead digit 1: the second digit becomes the next even number, so 12 becomes 14 with step
        // 2.
        if (firstDigit == 1) {
            int half = secondDigit / 2;
            half++;
            secondDigit = half * 2;
            step = 2.00;
        } else if (firstDigit >= 5) {
            firstDigit++;
            step = 10.00;
            secondDigit = 0;
        } else {
            // Lead 2 to 4: a second digit of 0 or 5 becomes 5. Any other second digit rolls the
            // lead up, so 37 becomes 40 and 30 becomes 35, both with step 5.
            if (secondDigit % 5 <= 0) {
                secondDigit = 5;
            } else {
                firstDigit++;
                secondDigit = 0;
            }
            step = 5.00;
        }
        // The integer-digit count sets the scale. With "1234.5" the separator is at index 4, so
        // both values are multiplied by 10^2, giving step 200 and rounded 1400. A one-digit value
        // like 5 scales by 10^-1, giving 6 and step 1.
        length = text.Length;
        separatorIndex = text.IndexOf(separator, 0);
        if (separatorIndex > 0) {
            length = separatorIndex;
        }
        step = step * System.Math.Pow(10.00, (length - 2));
        rounded = (firstDigit * 10 + secondDigit) * System.Math.Pow(10.00, (length - 2));
        if (exponent != "") {
            step = Convert.ToDouble(step.ToString() + exponent);
            rounded = Convert.ToDouble(rounded.ToString() + exponent);
        }
    }
}
