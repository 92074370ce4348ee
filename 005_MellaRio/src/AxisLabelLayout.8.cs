/*
 * Widens axis scales so that error bars fit, sets label alignment on the four chart axes, and
 * registers one key per series in the chart's key cache. ExtendForErrorBars walks every series and
 * point, works out each error bar's plus and minus reach, and lifts the value for stacked and
 * percent-stacked types. It then adds ticks one major unit at a time beyond the scale's maximum or
 * minimum. Ticks above go to the front of the tick list and ticks below go to its end, and the
 * scale bound is read back from that end. AlignAxisLabels runs AlignAxisLabel on the primary and
 * secondary category and value axes.
 */
using System;
using System.Collections;

internal partial struct AxisLabelLayout
{
    private static void ExtendForErrorBars(AxisScale scale, SeriesCollection2 collection)
    {
        ArrayList ticks = scale.TickValues;
        AnchorMode2 position = scale.GetPosition();
        // A Left or Right axis reads Y error bars against point values; any other position reads X
        // error bars against category values.
        bool vertical = position == AnchorMode2.Left || position == AnchorMode2.Right;
        IList seriesList = collection.GetItems();
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries series = (DataSeries)seriesList[seriesIndex];
            TokenKind chartType = series.GetChartType();
            SeriesErrorBars errorBars = vertical ? series.GetYErrorBars() : series.GetXErrorBars();
            // Series with no error bars on this direction, or with nothing included, cannot move
            // the scale.
            if (errorBars == null || errorBars.GetInclude() == FlagKind.None)
            {
                continue;
            }
            for (int pointIndex = 0; pointIndex < series.GetPoints().Count; pointIndex++)
            {
                DataPoint2 point = series.GetPoints().GetPoint(pointIndex);
                double value = vertical ? point.GetValue() : point.GetCategoryValue();
                double minus = 0d;
                double plus = 0d;
                // Custom reads per-point lists, and indexes past a list's end count as 0. Fixed
                // uses the same amount on both sides. Percentage scales the absolute value, so
                // amount 10 on value -50 gives 5 each way. Any other mode leaves both at 0, and
                // none of the extensions below then fire.
                switch (errorBars.GetMode())
                {
                    case LabelMode.Custom:
                        minus = errorBars.GetMinusValues().Count > pointIndex
                            ? errorBars.ToDouble(errorBars.GetMinusValues()[pointIndex])
                            : 0d;
                        plus = errorBars.GetPlusValues().Count > pointIndex
                            ? errorBars.ToDouble(errorBars.GetPlusValues()[pointIndex])
                            : 0d;
                        break;
                    case LabelMode.Fixed:
                        minus = errorBars.GetAmount();
                        plus = minus;
                        break;
                    case LabelMode.Percentage:
                        minus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                        plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                        break;
                }

                // Moves value to the top of the stack by adding earlier series at the same index
                // when the signs match (both positive, or both zero or below). With earlier values
                // 3 and -2, a value of 4 becomes 7.
                if (vertical && (chartType == TokenKind.StackedLine || chartType == TokenKind.StackedArea))
                {
                    double total = value;
                    for (int previous = 0; previous < seriesIndex; previous++)
                    {
                        DataPoint2 other = ((DataSeries)seriesList[previous]).GetPoints().GetPoint(pointIndex);
                        // Earlier series with no point at this index add nothing.
                        if (other == null)
                        {
                            continue;
                        }
                        double otherValue = other.GetValue();
                        if (otherValue > 0d && value > 0d)
                        {
                            total += otherValue;
                        }
                        if (otherValue <= 0d && value <= 0d)
                        {
                            total += otherValue;
                        }
                    }
                    value = total;
                }
                else if (vertical && (chartType == TokenKind.PercentStackedLine || chartType == TokenKind.PercentStackedArea))
                {
                    // The stack top is built as in the stacked case and then taken as a percent of
                    // the absolute sum over all series at this index. For values 2, 3 and 5, the
                    // third series gives stacked 10, sum 10 and value 100, and a plus of 1 becomes
                    // 10. Plus and minus fall to 0 when the sum is zero.
                    double stacked = value;
                    double sum = 0d;
                    for (int previous = 0; previous < seriesIndex; previous++)
                    {
                        DataPoint2 other = ((DataSeries)seriesList[previous]).GetPoints().GetPoint(pointIndex);
                        if (other == null)
                        {
                            continue;
                        }
                        double otherValue = other.GetValue();
                        if (otherValue > 0d && value > 0d)
                        {
                            stacked += otherValue;
                        }
                        if (otherValue <= 0d && value <= 0d)
                        {
                            stacked += otherValue;
                        }
                    }
                    for (int index = 0; index < seriesList.Count; index++)
                    {
                        DataPoint2 other = ((DataSeries)seriesList[index]).GetPoints().GetPoint(pointIndex);
                        if (other == null)
                        {
                            continue;
                        }
                        double otherValue = other.GetValue();
                        sum += Math.Abs(otherValue);
                    }
                    value = stacked * 100d / sum;
                    plus = sum != 0d ? plus * 100d / sum : 0d;
                    minus = sum != 0d ? minus * 100d / sum : 0d;
                }

                // Ticks start one unit above the maximum and continue while they stay within one
                // unit past value plus error. With max 10, unit 2, value 9 and plus 4, ticks 12
                // and 14 are inserted at the front, so ticks[0] is 14 and becomes the new maximum.
                if (plus > 0d && plus + value >= scale.GetMaximum()
                    && (errorBars.GetInclude() == FlagKind.Both || errorBars.GetInclude() == FlagKind.Plus))
                {
                    double tick = scale.GetMaximum() + scale.GetMajorUnit();
                    while (tick <= plus + value + scale.GetMajorUnit())
                    {
                        ticks.Insert(0, tick);
                        tick += scale.GetMajorUnit();
                    }
                    scale.SetMaximum((double)ticks[0]);
                }

                // A negative minus amount makes value - minus lie above the value, so it can push
                // the maximum up in the same way.
                if (minus < 0d && value - minus >= scale.GetMaximum()
                    && (errorBars.GetInclude() == FlagKind.Both || errorBars.GetInclude() == FlagKind.Minus))
                {
                    double tick = scale.GetMaximum() + scale.GetMajorUnit();
                    while (tick <= value - minus + scale.GetMajorUnit())
                    {
                        ticks.Insert(0, tick);
                        tick += scale.GetMajorUnit();
                    }
                    scale.SetMaximum((double)ticks[0]);
                }

                // This is the mirror case downward: ticks are appended and the last one becomes
                // the minimum. With min 0, unit 5, value 2 and minus 4 (reach -2), only -5 is
                // added, because -10 is below -7.
                if (minus > 0d && value - minus <= scale.GetMinimum()
                    && (errorBars.GetInclude() == FlagKind.Both || errorBars.GetInclude() == FlagKind.Minus))
                {
                    double tick = scale.GetMinimum() - scale.GetMajorUnit();
                    while (tick >= value - minus - scale.GetMajorUnit())
                    {
                        ticks.Add(tick);
                        tick -= scale.GetMajorUnit();
                    }
                    scale.SetMinimum((double)ticks[ticks.Count - 1]);
                }

                // A negative plus amount reaches below the value, so it can lower the minimum in
                // the same way.
                if (plus < 0d && value + plus <= scale.GetMinimum()
                    && (errorBars.GetInclude() == FlagKind.Both || errorBars.GetInclude() == FlagKind.Plus))
                {
                    double tick = scale.GetMinimum() - scale.GetMajorUnit();
                    while (tick >= value + plus - scale.GetMajorUnit())
                    {
                        ticks.Add(tick);
                        tick -= scale.GetMajorUnit();
                    }
                    scale.SetMinimum((double)ticks[ticks.Count - 1]);
                }
            }
        }
    }

    /// <summary>
    /// Category axes take categoryFlipped and value axes take valueFlipped, for both the primary
    /// and secondary pairs.
    /// </summary>
    private static void AlignAxisLabels(ChartModel chart, bool categoryFlipped, bool valueFlipped)
    {
        AlignAxisLabel(chart.GetPrimaryCategoryAxis(), categoryFlipped);
        AlignAxisLabel(chart.GetPrimaryValueAxis(), valueFlipped);
        AlignAxisLabel(chart.GetSecondaryCategoryAxis(), categoryFlipped);
        AlignAxisLabel(chart.GetSecondaryValueAxis(), valueFlipped);
    }

    private static void AlignAxisLabel(AxisScale axis, bool flipped)
    {
        // When LabelLayout2.ResolveOwnerCell gives null, the axis keeps whatever alignment it
        // already had.
        AxisScale crossAxis = LabelLayout2.ResolveOwnerCell(axis);
        if (crossAxis == null)
        {
            return;
        }

        // True when exactly one of crossing at Maximum or being reversed holds. The Inner variants
        // are chosen then. Whether flipped equals the axis's vertical flag picks the End form over
        // the Start form.
        bool crossed = (crossAxis.GetCrossesMode() == AnchorMode.Maximum) != crossAxis.IsReversed();
        if (crossed)
        {
            axis.SetAlignment(flipped == axis.IsVertical() ? AlignmentKind5.InnerEnd : AlignmentKind5.InnerStart);
        }
        else
        {
            axis.SetAlignment(flipped == axis.IsVertical() ? AlignmentKind5.End : AlignmentKind5.Start);
        }

        // When the cross position is nonzero as an int, the alignment from above stands; otherwise
        // each alignment is swapped for its inner or outer counterpart.
        if ((int)axis.GetCrossPosition() != 0)
        {
            return;
        }

        switch (axis.GetAlignment())
        {
            case AlignmentKind5.Start:
                axis.SetAlignment(AlignmentKind5.InnerStart);
                break;
            case AlignmentKind5.End:
                axis.SetAlignment(AlignmentKind5.InnerEnd);
                break;
            case AlignmentKind5.InnerEnd:
                axis.SetAlignment(AlignmentKind5.End);
                break;
            case AlignmentKind5.InnerStart:
                axis.SetAlignment(AlignmentKind5.Start);
                break;
        }
    }

    /// <summary>
    /// Adds one ColumnKey per series, in collection order. Each key holds the chart, its sheet, the
    /// series index, the series name, ImportMode.Series and the series itself.
    /// </summary>
    internal static void RegisterSeriesKeys(ChartModel chart)
    {
        ArrayList seriesList = chart.GetSeriesCollection().GetItems();
        EntryList4 keys = chart.GetKeyCache().GetKeys();
        for (int index = 0; index < seriesList.Count; index++)
        {
            DataSeries series = (DataSeries)seriesList[index];
            ColumnKey key = new ColumnKey(chart, chart.GetSheet(), index);
            key.Add(series.GetName());
            key.Add(ImportMode.Series);
            key.Add(series);
            keys.Add(key);
        }
    }
}
