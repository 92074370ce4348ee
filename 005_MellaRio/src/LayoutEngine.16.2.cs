/*
 * Computes the tick values of a series' value axis and writes them back into the series.
 * BuildTicks handles the degenerate and percent cases, then picks a generation mode from the first
 * and last cached values. FillTickValues tunes the major unit by comparing the spacing between
 * ticks with the label font size. CollectTickSeries rebuilds the ticks with that unit.
 * series.cachePointValueList is both the input and the output: it is read for the current top and
 * bottom ticks and then rewritten in place in descending order. MeasureLabelWidth formats each
 * cached value as a label and returns the smallest measured width.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine
{

    /// <summary>
    /// Recomputes the ticks in cachePointValueList and stores the resulting maximum, minimum, major
    /// unit and minor unit back on the series.
    /// </summary>
    internal static void BuildTicks(DataSeries series, double maxValue, double minValue, SeriesChartKind kind, float axisLength,
        bool applyScale, CellRecord5 record, bool autoMax, bool autoMin, bool isVerticalErrorBar)
    {
        LayoutContext scaling = series.GetLayoutContext();
        ArrayList cachePointValue = series.cachePointValueList;
        if (series.GetAnchorMode() == AnchorMode.None)
        {
            return;
        }
        // Two or fewer cached values leave the series untouched; FillTickValues repeats this
        // guard, and its recursion stops on it.
        if (cachePointValue.Count <= 2)
        {
            return;
        }
        // An all-zero range becomes 0..1. Clearing both auto flags sends the mode choice below to
        // mode 2, which builds upward from the last value.
        if (maxValue == minValue && maxValue == 0d)
        {
            series.SetMaxValue(1d);
            maxValue = 1d;
            series.SetMinValue(0d);
            autoMax = false;
            autoMin = false;
        }
        // The axis is only rescaled when scaling is requested and the series is a vertical error
        // bar.
        if (!applyScale || !isVerticalErrorBar)
        {
            return;
        }

        // Column and bar kinds are tested on the argument, while area and line kinds are tested on
        // the layout context's value kind.
        bool isPercent = kind == SeriesChartKind.ColumnPercentStacked || kind == SeriesChartKind.BarPercentStacked
            || scaling.GetValueKind() == SeriesChartKind.AreaPercentStacked
            || scaling.GetValueKind() == SeriesChartKind.LinePercentStacked;
        if (isPercent)
        {
            // Pins the bound at exactly ±100 only when the automatic value has already reached it.
            if (maxValue == 100d && autoMax)
            {
                series.SetMaxValue(100d);
            }
            if (minValue == -100d && autoMin)
            {
                series.SetMinValue(-100d);
            }
        }

        int mode;
        // The list is kept in descending order, so index 0 holds the top tick and the last index
        // holds the bottom tick.
        double lastValue = (double)series.cachePointValueList[series.cachePointValueList.Count - 1];
        double firstValue = (double)series.cachePointValueList[0];
        // Mode 1 builds downward from the first value, mode 2 builds upward from the last value,
        // and mode 3 builds both ways from zero. For example, with both bounds automatic, ticks
        // 50..0 give lastValue 0 and mode 2, ticks 0..-40 give firstValue 0 and mode 1, and 0..0
        // ends in mode 1 because that test runs last.
        if (autoMax && autoMin)
        {
            mode = 3;
            if (lastValue == 0d)
            {
                mode = 2;
            }
            if (firstValue == 0d)
            {
                mode = 1;
            }
        }
        else if (!autoMax && autoMin)
        {
            mode = 1;
        }
        else
        {
            // Reached when autoMax is false, whatever autoMin is, and when autoMax is true while
            // autoMin is false.
            mode = 2;
        }

        double majorUnit = series.GetMajorUnit();
        FillTickValues(ref majorUnit, series, record, axisLength, mode, lastValue, firstValue,
            maxValue, minValue, autoMax, autoMin, isPercent);
        // CollectTickSeries may shrink the list, so this is checked again before the ends are read
        // back.
        if (cachePointValue.Count < 2)
        {
            return;
        }
        series.SetMaxValue((double)cachePointValue[0]);
        series.SetMinValue((double)cachePointValue[cachePointValue.Count - 1]);
        series.SetMajorUnit(majorUnit);
        if (series.IsAutoMinorUnit())
        {
            // For example, a major unit of 10 gives a minor unit of 2.
            series.SetMinorUnit(series.GetMajorUnit() / 5d);
        }
    }

    /// <summary>
    /// Adjusts majorUnit by reference and regenerates the ticks according to how much room each
    /// interval has relative to the font size.
    /// </summary>
    private static void FillTickValues(ref double majorUnit, DataSeries series, CellRecord5 record, float axisLength,
        int mode, double lastValue, double firstValue, double maxValue, double minValue, bool autoMax, bool autoMin, bool isPercent)
    {
        LayoutContext scaling = series.GetLayoutContext();
        ArrayList cachePointValueList = series.cachePointValueList;
        if (series.GetAnchorMode() == AnchorMode.None)
        {
            return;
        }
        if (cachePointValueList.Count <= 2)
        {
            return;
        }

        float fontSize = series.GetFont().GetSize();
        // The pixels per interval, for example an axis length of 300 with 7 ticks gives 50; with a
        // 10pt font the ratio is 5, so neither branch changes anything.
        float spacing = axisLength / (series.cachePointValueList.Count - 1);
        // Wide spacing only: a ratio above 9 takes this branch only for value-token contexts or
        // when a bound is fixed.
        if (spacing / fontSize > 9f && (IsValueToken(scaling) || !autoMax || !autoMin))
        {
            NormalizeMantissaHalf(ref majorUnit);
            // A range of more than 11 units after half normalization is normalized again, and the
            // method returns without regenerating the ticks.
            if ((double)cachePointValueList[0] - (double)cachePointValueList[cachePointValueList.Count - 1] > 11d * majorUnit)
            {
                NormalizeMantissa(ref majorUnit);
                return;
            }
            CollectTickSeries(series, mode, majorUnit, lastValue, firstValue, cachePointValueList,
                maxValue, minValue, autoMax, autoMin, isPercent);
            return;
        }

        // Narrow spacing: the unit is normalized, the ticks are rebuilt, and the method calls
        // itself. This repeats until the ratio is at least 3, the wide branch is taken, or two or
        // fewer values remain.
        if (spacing / fontSize < 3f)
        {
            NormalizeMantissa(ref majorUnit);
            CollectTickSeries(series, mode, majorUnit, lastValue, firstValue, cachePointValueList,
                maxValue, minValue, autoMax, autoMin, isPercent);
            FillTickValues(ref majorUnit, series, record, axisLength, mode, lastValue, firstValue,
                maxValue, minValue, autoMax, autoMin, isPercent);
        }
    }

    /// <summary>
    /// Formats every cached value the way its label would appear and returns the smallest measured
    /// width. An empty list returns int.MaxValue.
    /// </summary>
    private static float MeasureLabelWidth(DataSeries series, CellRecord5 record, float axisLength)
    {
        SeriesChartKind chartCategoryType = record.GetValueKind();
        LayoutContext scaling = series.GetLayoutContext();
        CellFont font = series.GetFont();
        ChartSeries layoutTarget = record.GetSeriesList().GetItem(0);
        string format = layoutTarget != null ? layoutTarget.GetFormatCode() : "";
        bool sourceLinked = layoutTarget != null && layoutTarget.IsSourceLinked();
        bool useNumberFormat = false;
        if (font.UsesSourceFormat() && layoutTarget != null)
        {
            useNumberFormat = true;
        }

        // Starts at int.MaxValue so that the first measured label always replaces it.
        float minWidth = int.MaxValue;
        for (int num1 = 0; num1 < series.cachePointValueList.Count; num1++)
        {
            double value = (double)series.cachePointValueList[num1];
            if (chartCategoryType == SeriesChartKind.ColumnPercentStacked || chartCategoryType == SeriesChartKind.BarPercentStacked)
            {
                // Percent stacked values are stored as 0..100 and are scaled to fractions here,
                // and the series' format code is dropped.
                value /= 100d;
                format = "";
            }
            string resultString;
            // Applies the display unit as a power of ten taken from the enum's integer value.
            value *= Math.Pow(10.0, (int)series.GetDisplayUnit().GetUnitKind());
            if (useNumberFormat)
            {
                resultString = NumberFormatter.Format(scaling.GetWorkbook(), value, format, sourceLinked);
            }
            else
            {
                resultString = ValueFormatter.Format(series, value);
            }

            Size maxSize = new Size(series.GetLayoutContext().GetWidth(), series.GetLayoutContext().GetHeight());
            Size resultSize = TextMeasurer.MeasureText(series.GetLayoutContext().GetTextFormat(), resultString,
                font.GetFont(), font.GetTextAngle(), maxSize, TextAlignment2.Center, TextAlignment2.Center);
            if (resultSize.Width < minWidth)
            {
                minWidth = resultSize.Width;
            }
        }

        return minWidth;
    }

    /// <summary>
    /// Clears values, which is the series' own list, and refills it with descending ticks spaced by
    /// step. Each tick is rounded to the decimal digits of step.
    /// </summary>
    private static void CollectTickSeries(DataSeries series, int mode, double step, double lastValue, double firstValue,
        ArrayList values, double maxValue, double minValue, bool autoMax, bool autoMin, bool isPercent)
    {
        LayoutContext scaling = series.GetLayoutContext();
        values.Clear();

        switch (mode)
        {
            // Builds from firstValue downward and stops after the first tick that lies less than
            // one step above or at lastValue. For example, first 0, last -95 and step 20 give 0,
            // -20, ..., -100.
            case 1:
                {
                    double value = firstValue;
                    int digits = RoundingHelper.GetDecimalDigits(step);
                    while (value >= lastValue || lastValue - value < step)
                    {
                        value = RoundingHelper.Round(value, digits);
                        // With a fixed minimum, a tick that falls below it is replaced by the
                        // minimum itself.
                        if (!autoMin && value < series.GetFixedMinimum())
                        {
                            values.Add(series.GetFixedMinimum());
                        }
                        else
                        {
                            values.Add(value);
                        }
                        value -= step;
                    }

                    if (autoMin)
                    {
                        double lower = int.MaxValue;
                        if (values.Count > 0)
                        {
                            lower = (double)values[values.Count - 1];
                        }
                        // Headroom rule: if the data minimum is more than a step above the bottom
                        // tick, that tick is dropped when the data covers at most 20/21 of the
                        // span. Otherwise an extra tick is added when the data covers more than
                        // 20/21. For example, first 0, bottom -100 and minValue -96 give a ratio
                        // of 0.96, which is above 0.952, so -120 is added. A bottom tick of zero
                        // skips this rule.
                        if (minValue - lower > step && lower != 0d)
                        {
                            lower += step;
                            if ((minValue - firstValue) / (lower - firstValue) <= (20d / 21d))
                            {
                                values.RemoveAt(values.Count - 1);
                            }
                        }
                        else if ((minValue - firstValue) / (lower - firstValue) > (20d / 21d) && lower != 0d)
                        {
                            values.Add(RoundingHelper.Round(lower - step, digits));
                        }
                    }
                    break;
                }
            case 2:
                {
                    // Mirrors mode 1 upward from lastValue, with the fixed maximum clamp and the
                    // headroom test applied to the top tick.
                    double value = lastValue;
                    int digits = RoundingHelper.GetDecimalDigits(step);
                    while (value <= firstValue || value < firstValue + step)
                    {
                        value = RoundingHelper.Round(value, digits);
                        if (!autoMax && value > series.GetFixedMaximum())
                        {
                            values.Add(series.GetFixedMaximum());
                        }
                        else
                        {
                            values.Add(value);
                        }
                        value += step;
                    }

                    if (autoMax)
                    {
                        double upper = int.MinValue;
                        if (values.Count > 0)
                        {
                            upper = (double)values[values.Count - 1];
                        }
                        if (upper - maxValue > step && upper != 0d)
                        {
                            upper -= step;
                            if ((maxValue - lastValue) / (upper - lastValue) <= (20d / 21d))
                            {
                                values.RemoveAt(values.Count - 1);
                            }
                        }
                        else if ((maxValue - lastValue) / (upper - lastValue) > (20d / 21d) && upper != 0d)
                        {
                            values.Add(RoundingHelper.Round(upper + step, digits));
                        }
                    }
                    // The ticks were built ascending, so reversing them restores descending order.
                    values.Reverse();
                    break;
                }
            default:
                {
                    // Mode 3 first builds from zero up past firstValue, then from one step below
                    // zero down past lastValue, so zero is always a tick.
                    double value = 0d;
                    int digits = RoundingHelper.GetDecimalDigits(step);
                    while (value <= firstValue || value - firstValue < step)
                    {
                        value = RoundingHelper.Round(value, digits);
                        values.Add(value);
                        value += step;
                    }

                    if (autoMax)
                    {
                        double upper = int.MinValue;
                        if (values.Count > 0)
                        {
                            upper = (double)values[values.Count - 1];
                        }
                        // The headroom ratio here is measured against the full data range
                        // (maxValue - minValue) rather than against the opposite end of the ticks.
                        if (upper - maxValue > step)
                        {
                            upper -= step;
                            if ((maxValue - minValue) / (upper - minValue) <= (20d / 21d))
                            {
                                values.RemoveAt(values.Count - 1);
                            }
                        }
                        else if ((maxValue - minValue) / (upper - minValue) > (20d / 21d))
                        {
                            values.Add(RoundingHelper.Round(upper + step, digits));
                        }
                    }

                    // The positive half is reversed before the negative ticks are appended, so the
                    // whole list ends up descending.
                    values.Reverse();
                    value = 0d - step;
                    while (value >= lastValue || lastValue - value < step)
                    {
                        value = RoundingHelper.Round(value, digits);
                        values.Add(value);
                        value -= step;
                    }

                    if (autoMin)
                    {
                        double lower = int.MaxValue;
                        if (values.Count > 0)
                        {
                            lower = (double)values[values.Count - 1];
                        }
                        if (minValue - lower > step)
                        {
                            lower += step;
                            if ((minValue - maxValue) / (lower - maxValue) <= (20d / 21d))
                            {
                                values.RemoveAt(values.Count - 1);
                            }
                        }
                        else if ((minValue - maxValue) / (lower - maxValue) > (20d / 21d))
                        {
                            values.Add(RoundingHelper.Round(lower - step, digits));
                        }
                    }
                    break;
                }
        }

        // The final trims need at least two ticks to compare the two ends.
        if (values.Count < 2)
        {
            return;
        }
        // For percent or value-token axes, an automatic end tick that lies a full step or more
        // beyond the data is removed. A zero tick is never removed, and a tick is removed only
        // while more than three remain.
        if ((isPercent || IsValueToken(scaling)) && (double)values[0] >= maxValue + step
            && (double)values[0] != 0d && autoMax && values.Count > 3)
        {
            values.RemoveAt(0);
        }
        if ((isPercent || IsValueToken(scaling)) && (double)values[values.Count - 1] <= minValue - step
            && (double)values[values.Count - 1] != 0d && autoMin && values.Count > 3)
        {
            values.RemoveAt(values.Count - 1);
        }
    }
}
