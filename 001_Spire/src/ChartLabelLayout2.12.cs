/*
 * Computes where each bar of one series in a 100%-stacked column chart is drawn, so that data
 * labels can be placed against it. It returns a list of entries that pair a point with its bar
 * rectangle. First it picks the primary or secondary axes and categories, then it derives the zero
 * line, the category slot width and the series mean. For each category it finds the bar's
 * horizontal position and its stacked share of the category total. It draws any error bars, clips
 * the rectangle to the plot bounds and records it. Rectangles for data labels go to
 * CollectLabelRects through a shared mergedRects list.
 */
using System;
using System.Collections;
using System.Drawing;

using Spire.Presentation.Converter.Cells.Charts.Interface.Entity;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using Spire.Presentation.Converter.Cells.Charts.Interface;
using System.Collections.Generic;

internal partial struct ChartLabelLayout2
{
    private static ArrayList LayoutLabels(RenderContext2 context, ChartSeries3 series, Rectangle bounds)
    {
        ChartModel2 chart = series.GetChart();
        ChartGrouping group = series.GetGrouping();
        ChartType_Chart chartType = ChartType_Chart.Column100PercentStacked;
        ChartBuilder builder = chart.GetBuilder();
        // Overlap and gap width arrive as percentages and become fractions here, so 50 becomes
        // 0.5.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;

        AxisScale categoryAxis;
        AxisScale valueAxis;
        int seriesCount;
        ArrayList categories;
        // The series' grouping picks one matching set of axes, series count and category list, and
        // the rest of the method uses only that set.
        if (group == ChartGrouping.Primary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
            seriesCount = builder.CountSeries(ChartGrouping.Primary, chartType);
            categories = ChartLayoutHelper2.CollectDescendants(chart.GetBuilder().GetPrimaryCategories(), chart.IsMultiLevel());
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            seriesCount = builder.CountSeries(ChartGrouping.Secondary, chartType);
            categories = ChartLayoutHelper2.CollectDescendants(chart.GetBuilder().GetSecondaryCategories(), chart.IsMultiLevel());
        }

        float zeroY;
        // The zero line sits max/(max-min) of the height from the top, or from the bottom when
        // reversed. For example, min -50, max 100 and height 300 give zeroY = bounds.Y + 200.
        if (valueAxis.IsReversed())
        {
            zeroY = bounds.Bottom - (float)valueAxis.GetMax() / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueAxis.GetMax() / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * bounds.Height;
        }

        double axisMin = valueAxis.GetMin();
        double axisMax = valueAxis.GetMax();
        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        SeriesRange range = categoryAxis.GetRange();
        int minCategory = (int)categoryAxis.GetMin();
        int maxCategory = (int)categoryAxis.GetMax();
        int slotCount;
        // With cross-between, categories fill slots between ticks, so one more slot than the
        // category span is needed. Otherwise the span is used directly, with at least 1 slot so
        // that the division below never uses zero.
        if (categoryAxis.IsCrossBetween() || chart.IsAxisCrossBetween())
        {
            slotCount = AxisLabelLayout.GetCategoryOffset(range, maxCategory, minCategory, chart.IsMultiLevel()) + 1;
        }
        else
        {
            slotCount = AxisLabelLayout.GetCategoryOffset(range, maxCategory, minCategory, chart.IsMultiLevel());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        ArrayList mergedRects = new ArrayList();
        double average = 0d;
        int averagedCount = 0;
        // The mean of the visible, non-empty points is used only to place standard-deviation error
        // bars.
        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint3 dataPoint = series.GetDataPoints().GetAt(index);
            if (dataPoint != null && !dataPoint.IsEmpty() && !dataPoint.IsHidden())
            {
                average += dataPoint.GetValue();
                averagedCount++;
            }
        }
        // Empty and hidden points are left out of the sum and the divisor.
        if (averagedCount > 0)
        {
            average /= averagedCount;
        }

        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            DataPoint3 point = series.GetDataPoints().GetAt(categoryIndex);
            // Bar width divides the slot among the series, less the overlapped parts, plus one
            // gap. For example, slot 90, 2 series, overlap 0 and gap 1 give 90 / 3 = 30, with
            // gapSpace 30.
            float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapWidth = barWidth * overlap;
            float gapSpace = barWidth * gapWidth;
            // Category labels are parsed as integers, normalized against the axis range and turned
            // into a slot offset from the axis minimum.
            int category = int.Parse(categories[categoryIndex].ToString());
            category = AxisLabelLayout.NormalizeCategory(range, category, chart.IsMultiLevel());
            int offset = AxisLabelLayout.GetCategoryOffset(range, category, minCategory, chart.IsMultiLevel());
            float slotOffset = (float)(slotWidth * offset);
            // Without cross-between, categories are centered on their ticks, so the slot starts
            // half a slot earlier.
            if (!categoryAxis.IsCrossBetween() && !chart.IsAxisCrossBetween())
            {
                slotOffset -= (float)(slotWidth / 2d);
            }

            float barX;
            // On a reversed axis the bar is placed from the right edge and its own width is
            // subtracted. Otherwise it starts half a gap plus one pixel past the slot start, so
            // with the numbers above it sits at X + 90*offset + 16.
            if (categoryAxis.IsReversed())
            {
                barX = bounds.X + bounds.Width - slotOffset - gapSpace / 2f - barWidth - 1f;
            }
            else
            {
                barX = bounds.X + slotOffset + gapSpace / 2f + 1f;
            }

            IList stackedSeries = builder.GetSeriesByType(group, new ChartType_Chart[] { chartType });
            int seriesPosition = builder.GetSeriesIndex(series, group, new ChartType_Chart[] { chartType });
            // If the series is not among the stacked series of this type, the method stops and
            // returns the entries gathered so far.
            if (seriesPosition == -1)
            {
                return result;
            }
            int seriesId = series.GetIndex();
            // Each earlier series in the stack shifts the bar by its width minus the overlap, to
            // the left on a reversed axis.
            if (categoryAxis.IsReversed())
            {
                barX -= seriesPosition * (barWidth - overlapWidth);
            }
            else
            {
                barX += seriesPosition * (barWidth - overlapWidth);
            }

            ArrayList labelRects = new ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                double stackTop = value;
                double total = 0d;
                // Positive or zero values stack only on earlier positive values, and negative values
                // only on earlier non-positive ones. This keeps the two sides of the zero line apart.
                if (value >= 0d)
                {
                    for (int i = 0; i < seriesPosition; i++)
                    {
                        DataPoint3 previous = ((ChartSeries3)stackedSeries[i]).GetDataPoints().GetAt(categoryIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.GetValue();
                            if (previousValue > 0d)
                            {
                                stackTop += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < seriesPosition; i++)
                    {
                        DataPoint3 previous = ((ChartSeries3)stackedSeries[i]).GetDataPoints().GetAt(categoryIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.GetValue();
                            if (previousValue <= 0d)
                            {
                                stackTop += previousValue;
                            }
                        }
                    }
                }

                // The total is the sum of absolute values over every stacked series at this
                // category, so negative parts also count toward the 100%.
                for (int i = 0; i < stackedSeries.Count; i++)
                {
                    DataPoint3 other = ((ChartSeries3)stackedSeries[i]).GetDataPoints().GetAt(categoryIndex);
                    if (other != null)
                    {
                        total += Math.Abs(other.GetValue());
                    }
                }
                // A zero total would make the ratio undefined, so the category is skipped,
                // including its label rectangles.
                if (total == 0d)
                {
                    continue;
                }

                // Heights are percentages of the total mapped onto the axis range. For example,
                // values 30 then 10 give total 40. For the second series this gives a height of
                // 25%, which is 50 px on a 0..100 axis of height 200, and a stackTop of 100%,
                // which is 200 px.
                float barHeight = (float)Math.Abs(value) * 100f / (float)total / (float)(axisMax - axisMin) * bounds.Height;
                float barTop = (float)Math.Abs(stackTop) * 100f / (float)total / (float)(axisMax - axisMin) * bounds.Height;
                bool isZero = false;
                if (barHeight == 0f)
                {
                    isZero = true;
                }

                DataLabel4 errorBars = series.GetErrorBars();
                PointF errorPoint = new PointF(barX + barWidth / 2f, zeroY);
                float plusSize = 0f;
                float minusSize = 0f;
                // Error bar sizes are converted to pixels as multiples of the major unit times the
                // pixel distance between ticks.
                if (errorBars != null)
                {
                    double size;
                    double customValue = 0d;
                    double tickInterval = valueAxis.Ticks.Count > 1 ? (double)bounds.Height / (valueAxis.Ticks.Count - 1) : 0d;
                    switch (errorBars.GetValueType())
                    {
                        case LabelPosition2.Custom:
                            // An index past the end of the custom values yields 0. If conversion
                            // throws, the exception is logged and customValue keeps the value it
                            // held before.
                            try
                            {
                                customValue = errorBars.GetPlusValues().Count <= categoryIndex
                                    ? 0d
                                    : Convert.ToDouble(errorBars.GetPlusValues()[categoryIndex]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            size = tickInterval * (customValue / valueAxis.GetMajorUnit());
                            // The size goes through a string round trip into a float, and the
                            // float stays 0 if the parse fails.
                            float.TryParse(size.ToString(), out plusSize);
                            try
                            {
                                customValue = errorBars.GetMinusValues().Count <= categoryIndex
                                    ? 0d
                                    : Convert.ToDouble(errorBars.GetMinusValues()[categoryIndex]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            size = tickInterval * (customValue / valueAxis.GetMajorUnit());
                            float.TryParse(size.ToString(), out minusSize);
                            break;
                        case LabelPosition2.FixedValue:
                            size = tickInterval * (errorBars.GetAmount() / valueAxis.GetMajorUnit());
                            float.TryParse(size.ToString(), out plusSize);
                            minusSize = plusSize;
                            break;
                        case LabelPosition2.Percentage:
                            size = tickInterval * (point.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetAmount() / 100d));
                            float.TryParse(size.ToString(), out plusSize);
                            minusSize = plusSize;
                            break;
                        case LabelPosition2.StandardDeviation:
                            // Standard-deviation bars are drawn at the series mean rather than at
                            // the bar end, which is why the rendering below excludes this case.
                            size = tickInterval * errorBars.GetAmount();
                            float.TryParse(size.ToString(), out plusSize);
                            minusSize = plusSize;
                            float meanY = zeroY - (float)(average / (axisMax - axisMin) * bounds.Height);
                            errorBars.Render(new PointF(errorPoint.X, meanY), plusSize, minusSize);
                            break;
                        case LabelPosition2.StandardError:
                            // Standard error uses a fixed multiple of the tick interval: 1.2 when
                            // the plot is at least as wide as tall, and 0.8 otherwise.
                            if (bounds.Height <= bounds.Width)
                            {
                                plusSize = (float)(tickInterval * 1.2);
                            }
                            else
                            {
                                plusSize = (float)(tickInterval * 0.8);
                            }
                            minusSize = plusSize;
                            break;
                    }

                    // At this point barTop is still a distance from zero, so the error point moves
                    // from the zero line to the bar's far end. The point moves up for positive
                    // values unless the axis is reversed.
                    if (errorBars.GetValueType() != LabelPosition2.StandardDeviation)
                    {
                        if (valueAxis.IsReversed())
                        {
                            if (value < 0d)
                            {
                                errorPoint.Y -= barTop;
                            }
                            else
                            {
                                errorPoint.Y += barTop;
                            }
                        }
                        else
                        {
                            if (value < 0d)
                            {
                                errorPoint.Y += barTop;
                            }
                            else
                            {
                                errorPoint.Y -= barTop;
                            }
                        }
                        errorBars.Render(errorPoint, plusSize, minusSize);
                    }
                }

                // barTop now turns from a distance into the rectangle's top coordinate. With the
                // earlier example and zeroY at the bottom of a 200 px plot, the top becomes zeroY
                // - 200.
                if (valueAxis.IsReversed())
                {
                    barTop = value < 0d ? zeroY - barTop : zeroY + barTop - barHeight;
                }
                else
                {
                    barTop = value < 0d ? zeroY + barTop - barHeight : zeroY - barTop;
                }

                // A visible border takes one pixel from the height, and the rectangle below adds
                // one pixel back.
                if (point.GetBorder().IsVisible())
                {
                    barHeight--;
                }

                RectangleF rect = new RectangleF(barX, barTop, barWidth, barHeight + 1f);
                // The rectangle is clipped to the top of the plot, and to the bottom only when it
                // extends more than one pixel past it.
                if (rect.Y < bounds.Y)
                {
                    rect.Height -= bounds.Y - rect.Y;
                    rect.Y = bounds.Y;
                }
                if (rect.Bottom > bounds.Bottom + 1)
                {
                    rect.Height -= rect.Bottom - bounds.Bottom;
                }

                // Horizontal clipping applies only when the bar overlaps the bounds at all. A bar
                // that lies entirely outside produces no entry.
                if (rect.Right >= bounds.X && rect.Left <= bounds.Right)
                {
                    if (rect.X < bounds.X)
                    {
                        rect.Width -= bounds.X - rect.X;
                        rect.X = bounds.X;
                    }
                    else if (rect.Right > bounds.Right)
                    {
                        rect.Width -= rect.Right - bounds.Right;
                    }

                    // A clipped bar is kept only if about a third of its width is still visible.
                    // For barWidth 31, that means at least width 9.
                    if (rect.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        if (!isZero)
                        {
                            ClipToPlotArea(context, point, rect, zeroY, valueAxis, bounds);
                        }

                        object[] entry = new object[5];
                        bool isAbove;
                        // A bar whose center lies above the zero line counts as above. A zero
                        // value is placed above unless the value axis is reversed.
                        if (rect.Y + rect.Height / 2f < zeroY)
                        {
                            isAbove = true;
                        }
                        else if (value != 0d)
                        {
                            isAbove = false;
                        }
                        else
                        {
                            isAbove = !valueAxis.IsReversed();
                        }

                        // Each entry holds the series index, the category index, the rectangle,
                        // the category axis and the above flag, in that order.
                        entry[0] = seriesId;
                        entry[1] = categoryIndex;
                        entry[2] = rect;
                        entry[3] = categoryAxis;
                        entry[4] = isAbove;
                        if (!point.IsEmpty())
                        {
                            result.Add(entry);
                        }
                        if (series.HasDataLabels())
                        {
                            // Label rectangles are stored as rectangle and flag pairs.
                            labelRects.Add(rect);
                            labelRects.Add(isAbove);
                        }
                    }
                }
            }

            // This runs for every category that was not skipped, even with no rectangles, and
            // mergedRects carries state from one category to the next.
            CollectLabelRects(context, series, ref mergedRects, labelRects);
        }
        return result;
    }
}
