/*
 * Lays out one series of a 100%-stacked horizontal bar chart. It picks the primary or secondary
 * axes, splits the plot height into category slots, and offsets each bar inside its slot by the
 * series' position and overlap. Each bar's length is its share of the summed absolute values of
 * all same-type series at that point. Each point also gets error bars, clipping to the bounds, a
 * data-label record, and a DrawRectangleConnector call for its series-line rectangles.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Bounds is the plot area and origin is the x pixel that bars grow from. The result holds
    /// object[4] records of series index, point index, clipped rectangle and a grows-right flag,
    /// one per labelled bar.
    /// </summary>
    private static ArrayList LayoutSeries(RenderContext2 context, ChartModel2 chart, ChartSeries3 series, Rectangle bounds, float origin)
    {
        ChartGrouping group = series.GetAxisGroup();
        // The chart type is fixed, so series counting, lookup and stacking only consider
        // 100%-stacked bar series in the same axis group.
        ChartType_Chart chartType = ChartType_Chart.Bar100PercentStacked;
        ChartBuilder builder = chart.GetChartBuilder();

        AxisScale categoryAxis;
        AxisScale valueAxis;
        int seriesCount;
        ArrayList categories;
        // Any grouping other than Primary takes the secondary axes, series count and categories.
        if (group != ChartGrouping.Primary)
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            seriesCount = builder.CountSeries(ChartGrouping.Secondary, chartType);
            categories = ChartLayoutHelper2.CollectDescendants(chart.GetChartBuilder().GetSecondaryCategories(), chart.UsesDateCategories());
        }
        else
        {
            categoryAxis = chart.GetCategoryAxis();
            valueAxis = chart.GetValueAxis();
            seriesCount = builder.CountSeries(ChartGrouping.Primary, chartType);
            categories = ChartLayoutHelper2.CollectDescendants(chart.GetChartBuilder().GetPrimaryCategories(), chart.UsesDateCategories());
        }

        double minimum = valueAxis.GetMinimum();
        double maximum = valueAxis.GetMaximum();
        // Overlap and gap width arrive as percentages and become fractions here; for example a gap
        // width of 150 becomes 1.5.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList labels = new ArrayList();
        int pointCount = categories.Count;
        SeriesRange range = categoryAxis.GetCategoryRange();
        // The category axis limits are truncated to whole numbers before they are used as slot
        // offsets.
        int rangeMin = (int)categoryAxis.GetMinimum();
        int rangeMax = (int)categoryAxis.GetMaximum();

        int slotCount;
        if (categoryAxis.IsBetweenTickMarks() || chart.IsCrossBetween())
        {
            slotCount = AxisLabelLayout.GetCategoryOffset(range, rangeMax, rangeMin, chart.UsesDateCategories()) + 1;
        }
        else
        {
            slotCount = AxisLabelLayout.GetCategoryOffset(range, rangeMax, rangeMin, chart.UsesDateCategories());
            // A single-category range on tick marks would give zero slots, and the slot height
            // below would then divide by zero.
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)bounds.Height / (double)slotCount;
        ArrayList connectors = new ArrayList();
        // The mean of the non-empty point values. It feeds only the standard-deviation error bars.
        // With no non-empty point it stays 0.
        double average = 0d;
        int averagedCount = 0;
        for (int index = 0; index < pointCount; index++)
        {
            DataPoint3 point = series.GetDataPoints().GetPoint(index);
            if (point != null && !point.IsEmpty())
            {
                average += point.GetValue();
                averagedCount++;
            }
        }
        if (averagedCount > 0)
        {
            average /= averagedCount;
        }

        for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
        {
            DataPoint3 point = series.GetDataPoints().GetPoint(pointIndex);
            // The slot holds n bars, minus the overlapped part of n-1 of them, plus one gap. For
            // example, a 100 px slot with 3 series, overlap 0 and gap 1.5 gives 100/(3+1.5), about
            // 22.2 px per bar. The gap is then about 33.3 px, split evenly above and below.
            float barHeight = (float)(slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // The category entry must read as an integer; otherwise int.Parse throws.
            int category = int.Parse(categories[pointIndex].ToString());
            category = AxisLabelLayout.NormalizeCategory(range, category, chart.UsesDateCategories());
            int slot = AxisLabelLayout.GetCategoryOffset(range, category, rangeMin, chart.UsesDateCategories());
            float slotOffset = (float)(slotHeight * slot);
            // On-tick placement shifts the slot back by half, so the bar group is centred on the
            // tick rather than after it.
            if (!categoryAxis.IsBetweenTickMarks() && !chart.IsCrossBetween())
            {
                slotOffset -= (float)(slotHeight / 2d);
            }

            float top;
            // A reversed category axis stacks slots downward from the top edge; otherwise slots
            // stack upward from the bottom, with the bar's top being its bottom minus its height.
            if (categoryAxis.IsReversed())
            {
                top = (float)(bounds.Y + slotOffset + gapHeight / 2f);
            }
            else
            {
                top = bounds.Y + bounds.Height - barHeight - slotOffset - gapHeight / 2f;
            }

            IList seriesList = builder.GetSeries(group, new ChartType_Chart[] { chartType });
            int seriesPosition = builder.IndexOfSeries(series, group, new ChartType_Chart[] { chartType });
            // The lookup does not depend on the point, so a series missing from the builder's list
            // returns an empty result on the first point.
            if (seriesPosition == -1)
            {
                return new ArrayList();
            }

            int row = series.GetIndex();
            // Each later series is offset by one bar minus the overlap. Overlap 0 puts bars side
            // by side; overlap 1 puts them on the same line.
            if (categoryAxis.IsReversed())
            {
                top += seriesPosition * (barHeight - overlapHeight);
            }
            else
            {
                top -= seriesPosition * (barHeight - overlapHeight);
            }

            ArrayList lineRects = new ArrayList();
            if (point != null)
            {
                double pointValue = point.GetValue();
                double stacked = pointValue;
                double total = 0d;
                // Stacked is the distance to this bar's outer end: its own value plus earlier
                // series of the same sign. With values 2, -1 and 3 for series 0 to 2, the third
                // bar gets 3+2=5, since the -1 is stacked on the negative side.
                if (pointValue >= 0d)
                {
                    for (int i = 0; i < seriesPosition; i++)
                    {
                        DataPoint3 previous = ((ChartSeries3)seriesList[i]).GetDataPoints().GetPoint(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.GetValue();
                            if (previousValue > 0d)
                            {
                                stacked += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < seriesPosition; i++)
                    {
                        DataPoint3 previous = ((ChartSeries3)seriesList[i]).GetDataPoints().GetPoint(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.GetValue();
                            if (previousValue <= 0d)
                            {
                                stacked += previousValue;
                            }
                        }
                    }
                }

                // The total sums absolute values across every series in the group, so positive and
                // negative parts together make up 100%.
                for (int i = 0; i < seriesList.Count; i++)
                {
                    DataPoint3 other = ((ChartSeries3)seriesList[i]).GetDataPoints().GetPoint(pointIndex);
                    if (other != null)
                    {
                        double otherValue = other.GetValue();
                        total += Math.Abs(otherValue);
                    }
                }

                // A point where every series is zero or missing is skipped entirely, including its
                // connector call.
                if (total == 0d)
                {
                    continue;
                }

                // Lengths are percentages of the total scaled by the value-axis span. Continuing
                // the example with total 6, an axis span of 100 and a width of 600, barLength is
                // 3*100/6/100*600=300 and the outer end is 5*100/6/100*600=500.
                float barLength = (float)Math.Abs(pointValue) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                float barStart = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                bool zeroLength = barLength == 0f;

                DataLabel4 errorBars = series.GetErrorBars();
                PointF errorPoint = new PointF(origin, top + barHeight / 2f);
                float plus = 0f;
                float minus = 0f;
                if (errorBars != null)
                {
                    float markerY = 0f;
                    double amount;
                    double extent;
                    // Only the standard-error case uses the tick spacing; with fewer than two tick
                    // labels it is zero.
                    double tickInterval = valueAxis.TickLabels.Count > 1 ? (double)bounds.Height / (valueAxis.TickLabels.Count - 1) : 0d;
                    switch (errorBars.GetErrorType())
                    {
                        // Custom error bars read per-point plus and minus amounts, and a point
                        // past the end of either list gets zero on that side.
                        case LabelPosition2.Custom:
                            amount = 0d;
                            try
                            {
                                if (errorBars.GetPlusValues().Count <= pointIndex)
                                {
                                    amount = 0d;
                                }
                                else
                                {
                                    amount = Convert.ToDouble(errorBars.GetPlusValues()[pointIndex]);
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            // The error extent converts a value amount into pixels, using the bounds
                            // width over the value-axis range. Parsing back through a string leaves
                            // plus at zero if the text does not parse.
                            extent = bounds.Width / (maximum - minimum) * amount;
                            float.TryParse(extent.ToString(), out plus);
                            try
                            {
                                if (errorBars.GetMinusValues().Count <= pointIndex)
                                {
                                    amount = 0d;
                                }
                                else
                                {
                                    amount = Convert.ToDouble(errorBars.GetMinusValues()[pointIndex]);
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            extent = bounds.Width / (maximum - minimum) * amount;
                            float.TryParse(extent.ToString(), out minus);
                            break;
                        case LabelPosition2.FixedValue:
                            extent = bounds.Width / (maximum - minimum) * errorBars.GetAmount();
                            float.TryParse(extent.ToString(), out plus);
                            minus = plus;
                            break;
                        case LabelPosition2.Percentage:
                            // The percentage case scales the point's own signed value, so a
                            // negative value yields a negative extent.
                            extent = bounds.Width / (maximum - minimum) * (point.GetValue() * (errorBars.GetAmount() / 100d));
                            float.TryParse(extent.ToString(), out plus);
                            minus = plus;
                            break;
                        case LabelPosition2.StandardDeviation:
                            // The standard-deviation case multiplies the series mean by the
                            // amount. It also computes a separate marker y that replaces the bar
                            // centre when placing.
                            extent = bounds.Width / (maximum - minimum) * (average * errorBars.GetAmount());
                            float.TryParse(extent.ToString(), out plus);
                            minus = plus;
                            markerY = (float)(average / (maximum - minimum) * bounds.Height) - bounds.Y / pointCount;
                            break;
                        case LabelPosition2.StandardError:
                            // The standard-error case ignores the values: it uses 1.2 tick
                            // spacings when the area is no taller than it is wide, otherwise 0.8.
                            if (bounds.Height <= bounds.Width)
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

                    // The error bar anchor moves from the origin to the bar's outer end, on the
                    // side given by the value's sign and the axis direction.
                    if (valueAxis.IsReversed())
                    {
                        if (pointValue < 0d)
                        {
                            errorPoint.X += barStart;
                        }
                        else
                        {
                            errorPoint.X -= barStart;
                        }
                    }
                    else
                    {
                        if (pointValue < 0d)
                        {
                            errorPoint.X -= barStart;
                        }
                        else
                        {
                            errorPoint.X += barStart;
                        }
                    }

                    if (errorBars.GetErrorType() == LabelPosition2.StandardDeviation)
                    {
                        errorBars.Place(new PointF(errorPoint.X, markerY), plus, minus);
                    }
                    else
                    {
                        errorBars.Place(errorPoint, plus, minus);
                    }
                }

                // BarStart turns from an outer-end distance into the rectangle's left x. With
                // origin 50 on a non-reversed axis, the positive bar above gets 50+500-300=250 and
                // spans 250 to 550.
                if (valueAxis.IsReversed())
                {
                    if (pointValue >= 0d)
                    {
                        barStart = origin - barStart;
                    }
                    else
                    {
                        barStart = origin + barStart - barLength;
                    }
                }
                else
                {
                    if (pointValue >= 0d)
                    {
                        barStart = origin + barStart - barLength;
                    }
                    else
                    {
                        barStart = origin - barStart;
                    }
                }

                RectangleF barRect = new RectangleF(barStart, top, barLength, barHeight);
                // Vertical clipping trims bars that spill over the top edge, and the bottom edge
                // allows one pixel of slack.
                if (barRect.Y < bounds.Y)
                {
                    barRect.Height -= bounds.Y - barRect.Y;
                    barRect.Y = (float)bounds.Y;
                }
                if (barRect.Bottom > bounds.Bottom + 1)
                {
                    barRect.Height -= barRect.Bottom - bounds.Bottom;
                }

                // A bar lying wholly left or right of the bounds is dropped; otherwise its width
                // is trimmed to the bounds.
                if (barRect.Right >= bounds.X && barRect.Left <= bounds.Right)
                {
                    if (barRect.X < bounds.X)
                    {
                        barRect.Width -= bounds.X - barRect.X;
                        barRect.X = (float)bounds.X;
                    }
                    if (barRect.Right > bounds.Right)
                    {
                        barRect.Width -= barRect.Right - bounds.Right;
                    }

                    // A bar clipped to under about a third of its height gets no label and no
                    // series line. For example, a 22.2 px bar must keep at least about 6.1 px.
                    if (barRect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!zeroLength)
                        {
                            ShrinkLabelBounds(context, point, barRect, origin, valueAxis);
                        }

                        object[] label = new object[4];
                        bool extendsRight;
                        // The flag tells which way the bar grows from the origin. A bar centred
                        // left of the origin grows left, and a zero value takes its direction from
                        // the axis reversal.
                        if (barRect.X + barRect.Width / 2f < origin)
                        {
                            extendsRight = false;
                        }
                        else if (pointValue == 0d)
                        {
                            extendsRight = !valueAxis.IsReversed();
                        }
                        else
                        {
                            extendsRight = true;
                        }

                        label[0] = row;
                        label[1] = pointIndex;
                        label[2] = barRect;
                        label[3] = extendsRight;
                        // Zero-length bars get no label, but they can still add series-line
                        // entries.
                        if (!zeroLength)
                        {
                            labels.Add(label);
                        }

                        if (series.HasSeriesLines())
                        {
                            // Series-line entries come in pairs of a rectangle followed by its
                            // direction flag.
                            lineRects.Add(barRect);
                            lineRects.Add(extendsRight);
                        }
                    }
                }
            }

            // This runs once per point even when the point is null or its bar was clipped away, in
            // which case the list is empty.
            DrawRectangleConnector(context, series, ref connectors, lineRects);
        }

        return labels;
    }
}
