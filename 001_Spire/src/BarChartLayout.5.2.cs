/*
 * Computes the screen rectangles for one series of a horizontal 100%-stacked bar chart, measured
 * against the primary or secondary axes the series belongs to. For each data point it sizes a bar
 * slot inside the category band and stacks the point after the same-signed values of earlier
 * series in the group. It then scales the point's share of the category's absolute total onto the
 * value axis and clips the rectangle to the plot area. Along the way it places the series' error
 * bars and hands each point's rectangle to DrawRectangleConnector, which shares one connectors
 * list across all points. The returned ArrayList holds one object[4] per kept non-zero bar: series
 * index, point index, bounds and a label-side flag.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Returns an empty list when the series is not among its group's series of this chart type,
    /// and defers entirely to LayoutSeries when the category axis crosses at a custom position.
    /// </summary>
    internal static ArrayList LayoutBars(
        RenderContext2 context,
        ChartModel2 model,
        ChartSeries3 series,
        Rectangle rect,
        int pointsNum)
    {
        ChartGrouping grouping = series.GetAxisGroup();
        // The chart type is fixed, so only series of the 100%-stacked bar type count toward the
        // cluster, the stack and the totals.
        ChartType_Chart chartType = ChartType_Chart.Bar100PercentStacked;
        ChartBuilder builder = model.GetChartBuilder();

        AxisScale categoryAxis;
        AxisScale valueAxis;
        int clusterCount;
        // Primary series use the primary axes; any other grouping falls to the secondary axes and
        // secondary series count.
        if (grouping == ChartGrouping.Primary)
        {
            categoryAxis = model.GetCategoryAxis();
            valueAxis = model.GetValueAxis();
            clusterCount = builder.CountSeries(ChartGrouping.Primary, chartType);
        }
        else
        {
            categoryAxis = model.GetSecondaryCategoryAxis();
            valueAxis = model.GetSecondaryValueAxis();
            clusterCount = builder.CountSeries(ChartGrouping.Secondary, chartType);
        }

        // baseline is the x coordinate of value zero. Example, normal axis with rect.X 10 and
        // width 200: min 0 and max 100 give 210 - 1*200 = 10, the left edge, while min -100 and
        // max 100 give 210 - 0.5*200 = 110, the middle. A reversed axis measures the same fraction
        // from the left edge instead.
        float baseline = 0f;
        if (valueAxis.IsReversed())
        {
            baseline = rect.X + (float)valueAxis.GetMax() / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * rect.Width;
        }
        else
        {
            baseline = rect.Right - (float)valueAxis.GetMax() / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * rect.Width;
        }

        if (categoryAxis.GetCrossPosition() == AxisPosition.Custom)
        {
            return LayoutSeries(context, model, series, rect, baseline);
        }

        double min = valueAxis.GetMin();
        double max = valueAxis.GetMax();
        // Overlap and gap width arrive in percent and become fractions of a bar height, so 100
        // becomes 1.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();

        int categoryCount = 0;
        // Between categories each point owns a band; on ticks n points span n-1 bands, kept at
        // least 1 so a single point does not divide by zero.
        if (categoryAxis.IsBetweenCategories() || model.IsCrossBetween())
        {
            categoryCount = pointsNum;
        }
        else
        {
            categoryCount = pointsNum - 1;
            if (categoryCount == 0)
            {
                categoryCount = 1;
            }
        }

        double categoryHeight = (double)rect.Height / (double)categoryCount;
        IList groupSeries = builder.GetSeries(grouping, new ChartType_Chart[] { chartType });
        int seriesPosition = builder.GetSeriesIndex(series, grouping, new ChartType_Chart[] { chartType });
        if (seriesPosition == -1)
        {
            return new ArrayList();
        }

        int seriesIndex = series.GetIndex();
        PointCollection points = series.GetPoints();
        ArrayList connectors = new ArrayList();

        // Sums only non-empty values but divides by the full point count, so empty or null points
        // pull the average toward zero; it is used only by standard deviation error bars.
        double average = 0d;
        for (int k = 0; k < points.Count; k++)
        {
            DataPoint3 item = points.GetItem(k);
            if (item == null || item.IsEmpty())
            {
                continue;
            }
            average += item.GetValue();
        }
        average /= points.Count;

        for (int j = 0; j < points.Count; j++)
        {
            DataPoint3 point = points.GetItem(j);
            // Example: categoryHeight 60, clusterCount 2, overlap 100% and gap 150% give 60 / (2 -
            // 1 + 1.5) = 24. overlapHeight is then also 24, so seriesOffset is 0 and every series
            // shares one slot, as stacking requires.
            float barHeight = (float)categoryHeight / (clusterCount - overlap * (clusterCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float seriesOffset = seriesPosition * (barHeight - overlapHeight);
            // Offset from the band start is half the gap plus this series' offset; with the
            // numbers above, j = 1 gives 60 + 18 + 0 = 78.
            float top = (float)categoryHeight * j + gapHeight / 2f + seriesOffset;
            if (!categoryAxis.IsBetweenCategories() && !model.IsCrossBetween())
            {
                // With points on ticks the band is centred on the tick, so it moves back half a
                // band.
                top -= (float)(categoryHeight / 2d);
            }
            // A reversed category axis counts down from the top; otherwise bands count up from the
            // bottom, and barHeight is subtracted so top stays the upper edge.
            if (categoryAxis.IsReversed())
            {
                top = rect.Y + top;
            }
            else
            {
                top = rect.Y + rect.Height - top - barHeight;
            }

            // Collects what DrawRectangleConnector gets for this point; it stays empty when the
            // point is null, the bar is culled or the series has no series lines.
            ArrayList bars = new ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                // stacked adds only earlier series (lower positions in groupSeries) of the same
                // sign, so positive and negative values build away from the baseline
                // independently.
                double stacked = value;
                double total = 0d;

                if (value >= 0d)
                {
                    for (int row = 0; row < seriesPosition; row++)
                    {
                        DataPoint3 other = ((ChartSeries3)groupSeries[row]).GetPoints().GetItem(j);
                        if (other == null)
                        {
                            continue;
                        }
                        double otherValue = other.GetValue();
                        if (otherValue > 0d)
                        {
                            stacked += otherValue;
                        }
                    }
                }
                else
                {
                    for (int row = 0; row < seriesPosition; row++)
                    {
                        DataPoint3 other = ((ChartSeries3)groupSeries[row]).GetPoints().GetItem(j);
                        if (other == null)
                        {
                            continue;
                        }
                        double otherValue = other.GetValue();
                        if (otherValue <= 0d)
                        {
                            stacked += otherValue;
                        }
                    }
                }

                // total sums absolute values of every series in the group at this category, this
                // one included, so the shares of all series add up to 100 percent.
                for (int k = 0; k < groupSeries.Count; k++)
                {
                    DataPoint3 other = ((ChartSeries3)groupSeries[k]).GetPoints().GetItem(j);
                    if (other == null)
                    {
                        continue;
                    }
                    total += Math.Abs(other.GetValue());
                }

                if (total == 0d)
                {
                    // Skips the rest of this point, including the DrawRectangleConnector call.
                    continue;
                }

                // Example on a 0 to 100 axis with width 200: an earlier series at 30 and this one
                // at 10 give total 40 and stacked 40. barWidth = 10*100/40/100*200 = 50, and left
                // = 40*100/40/100*200 = 200, the far end of the stack measured from the baseline.
                float barWidth = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * rect.Width;
                float left = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * rect.Width;
                bool isZero = false;
                if (barWidth == 0f)
                {
                    isZero = true;
                }

                DataLabel4 errorBars = series.GetErrorBars();
                // The error bar anchor starts on the baseline, centred vertically on the bar.
                PointF anchor = new PointF(baseline, top + barHeight / 2f);
                float plus = 0f;
                float minus = 0f;
                if (errorBars != null)
                {
                    double length;
                    // Pixel spacing between value-axis ticks, or 0 with fewer than two ticks; only
                    // standard error uses it.
                    double tickInterval = valueAxis.Ticks.Count > 1 ? (double)rect.Height / (valueAxis.Ticks.Count - 1) : 0d;
                    switch (errorBars.GetValueType())
                    {
                        // Plus and minus come from per-point lists; an index past a list's end
                        // gives 0, and a failed conversion is logged and leaves customValue
                        // unchanged. rect.Width / (max - min) turns axis units into pixels.
                        case LabelPosition2.Custom:
                            double customValue = 0d;
                            try
                            {
                                customValue = errorBars.GetPlusValues().Count <= j ? 0d : Convert.ToDouble(errorBars.GetPlusValues()[j]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            length = rect.Width / (max - min) * customValue;
                            // Goes from double to float through the string form; a failed parse
                            // leaves 0, as TryParse does.
                            float.TryParse(length.ToString(), out plus);
                            try
                            {
                                customValue = errorBars.GetMinusValues().Count <= j ? 0d : Convert.ToDouble(errorBars.GetMinusValues()[j]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            length = rect.Width / (max - min) * customValue;
                            float.TryParse(length.ToString(), out minus);
                            break;
                        // The same fixed amount extends on both sides.
                        case LabelPosition2.FixedValue:
                            length = rect.Width / (max - min) * errorBars.GetAmount();
                            float.TryParse(length.ToString(), out plus);
                            minus = plus;
                            break;
                        // The length is the given percentage of this point's own value.
                        case LabelPosition2.Percentage:
                            length = rect.Width / (max - min) * (point.GetValue() * (errorBars.GetAmount() / 100d));
                            float.TryParse(length.ToString(), out plus);
                            minus = plus;
                            break;
                        case LabelPosition2.StandardDeviation:
                            // Uses the average times the amount, and this branch places the error
                            // bar itself at centerY, so the shared shift and placement below are
                            // skipped.
                            length = rect.Width / (max - min) * (average * errorBars.GetAmount());
                            float.TryParse(length.ToString(), out plus);
                            minus = plus;
                            float centerY = (float)(average / (max - min) * rect.Height) - rect.Y / points.Count;
                            if (valueAxis.IsReversed())
                            {
                                if (value < 0d)
                                {
                                    anchor.X += left;
                                }
                                else
                                {
                                    anchor.X -= left;
                                }
                            }
                            else
                            {
                                if (value < 0d)
                                {
                                    anchor.X -= left;
                                }
                                else
                                {
                                    anchor.X += left;
                                }
                            }
                            errorBars.Place(new PointF(anchor.X, centerY), plus, minus);
                            break;
                        case LabelPosition2.StandardError:
                            // Ignores the data: 1.2 tick spacings when the plot is at least as
                            // wide as tall, 0.8 otherwise. Value types not listed leave plus and
                            // minus at 0.
                            if (rect.Height <= rect.Width)
                            {
                                plus = (float)(tickInterval * 1.2);
                            }
                            else
                            {
                                plus = (float)(tickInterval * 0.8);
                            }
                            minus = plus;
                            break;
                    }

                    // Moves the anchor to the far end of the stack: right of the baseline for
                    // positive values on a normal axis, left on a reversed one, and the opposite
                    // for negatives.
                    if (errorBars.GetValueType() != LabelPosition2.StandardDeviation)
                    {
                        if (valueAxis.IsReversed())
                        {
                            if (value < 0d)
                            {
                                anchor.X += left;
                            }
                            else
                            {
                                anchor.X -= left;
                            }
                        }
                        else
                        {
                            if (value < 0d)
                            {
                                anchor.X -= left;
                            }
                            else
                            {
                                anchor.X += left;
                            }
                        }
                    }
                }

                if (errorBars != null && errorBars.GetValueType() != LabelPosition2.StandardDeviation)
                {
                    errorBars.Place(anchor, plus, minus);
                }

                // Turns left from a distance into the bar's left-edge coordinate. Continuing the
                // example with baseline 10 on a normal axis, a positive value gives 10 + 200 - 50
                // = 160, so the bar spans 160 to 210.
                if (valueAxis.IsReversed())
                {
                    if (value >= 0d)
                    {
                        left = baseline - left;
                    }
                    else
                    {
                        left = baseline + left - barWidth;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        left = baseline + left - barWidth;
                    }
                    else
                    {
                        left = baseline - left;
                    }
                }

                RectangleF bounds = new RectangleF(left, top, barWidth, barHeight);
                // Horizontal clipping to the plot area; the right side allows 1 pixel of slack
                // before trimming.
                if (bounds.X < rect.X)
                {
                    bounds.Width -= rect.X - bounds.X;
                    bounds.X = (float)rect.X;
                }
                if (bounds.Right > rect.Right + 1)
                {
                    bounds.Width -= bounds.Right - rect.Right;
                }

                // Bars wholly above or below the plot are dropped; otherwise only one vertical
                // side is trimmed, the top taking precedence.
                if (bounds.Bottom >= rect.Y && bounds.Y <= rect.Bottom)
                {
                    if (bounds.Y < rect.Y)
                    {
                        bounds.Height -= rect.Y - bounds.Y;
                        bounds.Y = (float)rect.Y;
                    }
                    else if (bounds.Bottom > rect.Bottom)
                    {
                        bounds.Height -= bounds.Bottom - rect.Bottom;
                    }

                    // Keeps a bar only if roughly a third of its height is visible: barHeight 24
                    // needs a clipped height of at least 23/3 - 1, about 6.67.
                    if (bounds.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isZero)
                        {
                            ShrinkLabelBounds(context, point, bounds, baseline, valueAxis);
                        }

                        object[] singleSeries = new object[4];
                        bool labelRight;
                        // The label goes left when the bar's centre lies left of the baseline; a
                        // zero value goes right unless the value axis is reversed.
                        if (bounds.X + bounds.Width / 2f < baseline)
                        {
                            labelRight = false;
                        }
                        else if (value != 0d)
                        {
                            labelRight = true;
                        }
                        else
                        {
                            labelRight = !valueAxis.IsReversed();
                        }
                        // Result entry layout: series index, point index, clipped bounds,
                        // label-on-right flag.
                        singleSeries[0] = seriesIndex;
                        singleSeries[1] = j;
                        singleSeries[2] = bounds;
                        singleSeries[3] = labelRight;
                        // Zero-width bars are left out of the result but still reach the connector
                        // list when series lines are on.
                        if (!isZero)
                        {
                            result.Add(singleSeries);
                        }

                        if (series.HasSeriesLines())
                        {
                            bars.Add(bounds);
                            bars.Add(labelRight);
                        }
                    }
                }
            }

            // The same connectors list, passed by ref, is used for every point, so each call sees
            // what earlier calls left in it.
            DrawRectangleConnector(context, series, ref connectors, bars);
        }

        return result;
    }
}
