/*
 * Computes the column rectangles for one series of a clustered chart inside a plot rectangle and
 * returns one entry per bar that stays visible. The axis group chooses primary or secondary axes,
 * and a low category label position hands the whole job to ComputeBarLayouts. Each data value is
 * mapped through the value-axis range, log-transformed when the axis uses a log scale, into a
 * signed pixel height from the baseline. Error-bar geometry is stored on the series' error-bar
 * object, and each surviving bar is clipped to the bounds and passed to DrawBarSegment.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayoutEngine
{
    /// <summary>
    /// baseline is the pixel y of the value-axis origin, and origin is that origin in data units.
    /// The method returns an empty list when the series is not found among the group's Column
    /// series.
    /// </summary>
    internal static ArrayList CollectLabelLayouts(RenderContext3 context, ChartSeries2 series, Rectangle bounds, float baseline, double origin, int categoryCount)
    {
        ArrayList arrayList = new ArrayList();
        ChartModel2 chart = series.GetChart();
        ChartBuilder seriesCollection = chart.GetSeries();
        AxisGroup axisGroup = series.GetAxisGroup();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        int groupSeriesCount;
        if (axisGroup == AxisGroup.Primary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
            groupSeriesCount = seriesCollection.GetGroupSeriesCount(AxisGroup.Primary);
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            groupSeriesCount = seriesCollection.GetGroupSeriesCount(AxisGroup.Secondary);
        }
        // A low label position returns the ComputeBarLayouts result directly, so none of the
        // layout below runs.
        if (categoryAxis.GetLabelPosition() == LabelPosition.Low)
        {
            return ComputeBarLayouts(context, series, bounds, baseline, origin);
        }
        double max = valueAxis.IsLogScale() ? MathUtil.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double min = valueAxis.IsLogScale() ? MathUtil.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        origin = valueAxis.IsLogScale() ? MathUtil.ToLogScale(origin) : origin;
        // With no first series in the group, the defaults are no overlap and a gap of 150 percent
        // of a bar width.
        float overlap = 0f;
        float gapWidth = 1.5f;
        ChartSeries2 groupSeries = chart.GetSeries().GetFirstSeries(axisGroup);
        if (groupSeries != null)
        {
            // Percentages become fractions: an overlap of 100 gives 1, and a gap width of 150
            // gives 1.5.
            overlap = groupSeries.GetOverlap() / 100f;
            gapWidth = groupSeries.GetGapWidth() / 100f;
        }
        int slotCount;
        // Between-category or bar charts get one slot per category. Otherwise points sit on ticks,
        // so 5 categories give 4 slots, and a single category is kept at 1 slot to avoid dividing
        // by zero.
        if (categoryAxis.IsBetweenCategories() || chart.HasBars())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        double categoryWidth = (double)bounds.Width / (double)slotCount;
        Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] chartType = new Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[1] { Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Column };
        // This is the series' position among Column series in its group, and it drives the
        // horizontal shift inside each cluster.
        int positionInGroup = seriesCollection.GetGroupSeriesIndex(series, axisGroup, chartType);
        if (positionInGroup == -1)
        {
            return arrayList;
        }
        int seriesIndex = series.GetIndex();
        PointCollection points = series.GetDataPoints();
        // The sum covers only non-empty points but is divided by the full count. The result is
        // used only for standard deviation error bars.
        double average = 0.0;
        int index = 0;
        while (index < points.Count)
        {
            DataPoint2 current = points.Get(index);
            if (current != null && !current.IsEmpty())
            {
                average += current.GetValue();
            }
            index++;
        }
        average /= points.Count;
        int pointIndex = 0;
        while (pointIndex < points.Count)
        {
            DataPoint2 point = points.Get(pointIndex);
            // For example, a category width of 100, 3 series, overlap 0 and gap 1.5 give a bar
            // width of 100/4.5 ≈ 22.2. Series 1 at point 2 then starts at 200 + 11.1 + 22.2 ≈
            // 233.3.
            float barWidth = (float)categoryWidth / (groupSeriesCount - overlap * (groupSeriesCount - 1) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gapOffset = barWidth * gapWidth;
            float shift = positionInGroup * (barWidth - overlapWidth);
            float left = (float)categoryWidth * pointIndex + gapOffset / 2f + shift;
            // On-tick layout moves the cluster back by half a category so it straddles the tick.
            if (!categoryAxis.IsBetweenCategories() && !chart.HasBars())
            {
                left -= (float)(categoryWidth / 2d);
            }
            // A reversed axis mirrors the bar within the bounds. It also subtracts the bar width,
            // so the mirrored right edge becomes the new left edge.
            if (categoryAxis.IsReversed())
            {
                left = bounds.X + bounds.Width - left - barWidth;
            }
            else
            {
                left = bounds.X + left;
            }
            // Empty or null points still use up a slot position but add no entry and no error bar.
            if (point == null || point.IsEmpty())
            {
                pointIndex++;
                continue;
            }
            double value = point.GetValue();
            // The height is signed. With origin 0, value 50, range 0 to 100 and a height of 200,
            // it is -100, meaning the bar extends upward on a normal axis.
            float barHeight = (float)(origin - value) / (float)(max - min) * bounds.Height;
            bool isZero = false;
            if (barHeight == 0f)
            {
                isZero = true;
            }
            DataLabel2 errorBars = series.GetErrorBars();
            PointF center = new PointF(left + barWidth / 2f, baseline);
            float plus = 0f;
            float minus = 0f;
            if (errorBars != null)
            {
                // This is the pixel spacing between ticks, and it is 0 with fewer than two ticks.
                // Error amounts convert as amount / major unit × spacing. For example, 5 ticks
                // over 200 px and an amount of 10 with a major unit of 20 give 25 px.
                double tickInterval = valueAxis.TickValues.Count > 1 ? (double)bounds.Height / (valueAxis.TickValues.Count - 1) : 0d;
                switch (errorBars.GetErrorBarType())
                {
                    case TabStop.Custom:
                        {
                            double customValue = 0.0;
                            try
                            {
                                // A point past the end of the list gets 0. If conversion throws,
                                // customValue keeps its previous value, so a failed minus value
                                // reuses the plus value.
                                customValue = (errorBars.GetPlusValues().Count > pointIndex) ? Convert.ToDouble(errorBars.GetPlusValues()[pointIndex]) : 0.0;
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            double plusValue = tickInterval * (customValue / valueAxis.GetMajorUnit());
                            // The value goes through a string round-trip. A failed parse leaves
                            // plus at 0.
                            float.TryParse(plusValue.ToString(), out plus);
                            try
                            {
                                customValue = (errorBars.GetMinusValues().Count > pointIndex) ? Convert.ToDouble(errorBars.GetMinusValues()[pointIndex]) : 0.0;
                            }
                            catch (Exception ex2)
                            {
                                ErrorLogger.Log(ex2);
                            }
                            double minusValue = tickInterval * (customValue / valueAxis.GetMajorUnit());
                            float.TryParse(minusValue.ToString(), out minus);
                            break;
                        }
                    case TabStop.FixedValue:
                        {
                            double fixedValue = tickInterval * (errorBars.GetAmount() / valueAxis.GetMajorUnit());
                            float.TryParse(fixedValue.ToString(), out plus);
                            minus = plus;
                            break;
                        }
                    case TabStop.Percentage:
                        {
                            // Percentage errors scale with this point's own value.
                            double percentValue = tickInterval * (point.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetAmount() / 100d));
                            float.TryParse(percentValue.ToString(), out plus);
                            minus = plus;
                            break;
                        }
                    case TabStop.StandardDeviation:
                        {
                            double sumSquares = 0.0;
                            for (int i = 0; i < points.Count; i++)
                            {
                                DataPoint2 other = points.Get(i);
                                double otherValue = (other != null && !other.IsEmpty()) ? other.GetValue() : 0.0;
                                sumSquares += (otherValue - average) * (otherValue - average);
                            }
                            // This is the sample deviation, using n − 1, with empty points counted
                            // as 0. A single point gives 0.
                            double deviation = points.Count > 1 ? Math.Sqrt(sumSquares / (points.Count - 1)) : 0.0;
                            double deviationValue = tickInterval * (deviation * errorBars.GetAmount() / valueAxis.GetMajorUnit());
                            float.TryParse(deviationValue.ToString(), out plus);
                            minus = plus;
                            // Here bounds.Y / categoryCount is integer division, because both
                            // operands are int.
                            float deviationY = (float)((average - origin) / (max - min) * bounds.Height) - bounds.Y / categoryCount;
                            if (valueAxis.IsReversed())
                            {
                                center.Y -= barHeight;
                            }
                            else
                            {
                                center.Y += barHeight;
                            }
                            errorBars.SetGeometry(new PointF(center.X, deviationY), plus, minus);
                            break;
                        }
                    case TabStop.StandardError:
                        // Standard error ignores the amount and uses 0.8 of the tick spacing for
                        // tall plots and 1.2 for wide ones.
                        if (bounds.Height > bounds.Width)
                        {
                            plus = (float)(tickInterval * 0.8);
                        }
                        else
                        {
                            plus = (float)(tickInterval * 1.2);
                        }
                        minus = plus;
                        break;
                }
                // This moves the error-bar anchor from the baseline to the value end of the bar.
                if (errorBars.GetErrorBarType() != TabStop.StandardDeviation)
                {
                    if (valueAxis.IsReversed())
                    {
                        center.Y -= barHeight;
                    }
                    else
                    {
                        center.Y += barHeight;
                    }
                }
            }
            // This check runs only when errorBars is present.
            if (errorBars != null && errorBars.GetErrorBarType() != TabStop.StandardDeviation)
            {
                errorBars.SetGeometry(center, plus, minus);
            }
            // This step normalizes the bar to a positive height and a top edge. On a normal axis,
            // a negative height flips sign and moves the top above the baseline. On a reversed
            // axis, a positive height moves the top up instead.
            float top = baseline;
            if (valueAxis.IsReversed())
            {
                if (barHeight < 0f)
                {
                    barHeight = -barHeight;
                }
                else
                {
                    top -= barHeight;
                }
            }
            else if (barHeight < 0f)
            {
                barHeight = -barHeight;
                top -= barHeight;
            }
            // The extra pixel of height keeps a bar visible even when its computed height is 0.
            RectangleF rectangleF = new RectangleF(left, top, barWidth, barHeight + 1f);
            if (rectangleF.Y < bounds.Y)
            {
                rectangleF.Height -= bounds.Y - rectangleF.Y;
                rectangleF.Y = bounds.Y;
            }
            // The bottom is trimmed only when it overshoots by more than 1 px, and it is then cut
            // to bounds.Bottom exactly.
            if (rectangleF.Bottom > bounds.Bottom + 1)
            {
                rectangleF.Height -= rectangleF.Bottom - bounds.Bottom;
            }
            // Bars lying wholly outside the bounds horizontally produce no entry.
            if (rectangleF.Right >= bounds.X && rectangleF.Left <= bounds.Right)
            {
                if (rectangleF.X < bounds.X)
                {
                    rectangleF.Width -= bounds.X - rectangleF.X;
                    rectangleF.X = bounds.X;
                }
                else if (rectangleF.Right > bounds.Right)
                {
                    rectangleF.Width -= rectangleF.Right - bounds.Right;
                }
                // A clipped bar survives only if it keeps roughly a third of its width. For a bar
                // width of 22.2 the limit is 21.2/3 ≈ 7.07, so the clipped width must be at least
                // 6.07.
                if (rectangleF.Width + 1f >= (barWidth - 1f) / 3f)
                {
                    if (!isZero)
                    {
                        DrawBarSegment(context, point, rectangleF, chart.GetPalette(series.GetStyle()).GetColor(seriesIndex), baseline, valueAxis);
                    }
                    bool isAbove;
                    // A bar starting above the baseline counts as above. A zero value on the
                    // baseline falls back to the axis direction.
                    if (rectangleF.Y < baseline)
                    {
                        isAbove = true;
                    }
                    else if (value != 0.0)
                    {
                        isAbove = false;
                    }
                    else
                    {
                        isAbove = !valueAxis.IsReversed();
                    }
                    // Each entry holds the series index, point index, clipped rectangle, category
                    // axis and the above flag, in that order.
                    arrayList.Add(new object[5] { seriesIndex, pointIndex, rectangleF, categoryAxis, isAbove });
                }
            }
            pointIndex++;
        }
        return arrayList;
    }
}
