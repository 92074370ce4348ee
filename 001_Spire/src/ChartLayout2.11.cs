/*
 * Lays out the bars of one series in a 100%-stacked column chart. It picks the primary or
 * secondary axes, turns each point's share of its category total into a pixel height inside the
 * plot bounds, and stacks that bar on the earlier series of the same group and chart type. It also
 * records error bars on the series format and clips each bar to the bounds. Each kept bar becomes
 * a five-element entry in the returned list, and label placements build up in one shared list
 * across the loop through AddLabelRects. Stacking follows the order in which builder.GetSeries
 * returns the series.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayout2
{
    /// <summary>
    /// Returns one object[5] per drawn, non-empty point: series number, point index, bar rectangle,
    /// category axis and a flag that says whether the label goes above the bar.
    /// </summary>
    private static ArrayList LayoutSeries(RenderContext3 context, ChartSeries2 series, Rectangle bounds)
    {
        ChartModel chart = series.GetChart();
        AxisGroup axisGroup = series.GetAxisGroup();
        // The chart type is fixed, so the series count, the stacking order and the category totals
        // only take in 100%-stacked column series of this axis group.
        ChartType_Chart chartType = ChartType_Chart.Column100PercentStacked;
        ChartBuilder builder = chart.GetSeriesCollection();
        // Overlap and gap width arrive as percentages of a bar width and become fractions here;
        // for example, a gap width of 150 becomes 1.5.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;

        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        int seriesCount;
        ArrayList categories;
        // Any axis group other than Primary takes the secondary axes, series count and categories.
        if (axisGroup != AxisGroup.Primary)
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            seriesCount = builder.CountSeries(AxisGroup.Secondary, chartType);
            categories = AxisLabelLayout.CollectDescendants(chart.GetSeriesCollection().GetSecondaryCategories(), chart.UsesDateCategories());
        }
        else
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
            seriesCount = builder.CountSeries(AxisGroup.Primary, chartType);
            categories = AxisLabelLayout.CollectDescendants(chart.GetSeriesCollection().GetPrimaryCategories(), chart.UsesDateCategories());
        }

        float zeroY;
        if (valueAxis.IsReversed())
        {
            // zeroY is the pixel row of the value zero. With min 0, max 100, Y 10 and height 200,
            // the unreversed branch gives 10 + 100/100*200 = 210 (the bottom), and the reversed
            // branch gives the top.
            zeroY = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }

        double minimum = valueAxis.GetMinimum();
        double maximum = valueAxis.GetMaximum();
        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        PairedIndex baseUnit = categoryAxis.GetBaseUnit();
        int categoryMin = (int)categoryAxis.GetMinimum();
        int categoryMax = (int)categoryAxis.GetMaximum();

        int slotCount;
        // On a time scale, or when the axis crosses between categories, the span holds distance +
        // 1 slots. Otherwise it holds distance slots, with at least one so that slotWidth never
        // divides by zero.
        if (categoryAxis.IsTimeScale() || chart.CrossesBetweenCategories())
        {
            slotCount = ChartLabelLayout.GetUnitDistance(baseUnit, categoryMax, categoryMin, chart.UsesDateCategories()) + 1;
        }
        else
        {
            slotCount = ChartLabelLayout.GetUnitDistance(baseUnit, categoryMax, categoryMin, chart.UsesDateCategories());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        ArrayList labelRects = new ArrayList();
        double average = 0d;
        int averageCount = 0;
        // Only the first categoryCount points count toward the average, and null, empty or blank
        // points are skipped.
        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint point = series.GetPoints().GetAt(index);
            if (point != null && !point.IsEmpty() && !point.IsBlank())
            {
                average += point.GetValue();
                averageCount++;
            }
        }
        // The average covers only the points summed and feeds only the standard deviation error
        // bar. With no such points it stays at zero.
        if (averageCount > 0)
        {
            average /= averageCount;
        }

        for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
        {
            DataPoint dataPoint = series.GetPoints().GetAt(pointIndex);
            // The slot holds seriesCount bars, minus the overlapped parts, plus one gap. For
            // example, slot 100, two series, no overlap and gap 1.5 give 100 / 3.5 ≈ 28.57 px per
            // bar and a gap of 42.86 px.
            float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapWidth = barWidth * overlap;
            float gapSpace = barWidth * gapWidth;
            // Each category must turn into text that int.Parse accepts, or the layout throws. It
            // is then aligned to the base unit before its slot offset is measured from
            // categoryMin.
            int category = int.Parse(categories[pointIndex].ToString());
            category = ChartLabelLayout.AlignToUnit(baseUnit, category, chart.UsesDateCategories());
            int unitOffset = ChartLabelLayout.GetUnitDistance(baseUnit, category, categoryMin, chart.UsesDateCategories());
            float slotOffset = (float)(slotWidth * unitOffset);
            // When categories sit on tick marks rather than between them, the offset moves back
            // half a slot so the group is centred on its tick.
            if (!categoryAxis.IsTimeScale() && !chart.CrossesBetweenCategories())
            {
                slotOffset -= (float)(slotWidth / 2d);
            }

            float barX;
            if (!categoryAxis.IsReversed())
            {
                // A one-pixel inset plus half the gap places the first bar. Reversed axes mirror
                // the same offset from the right edge, so the bar's own width is also subtracted
                // there.
                barX = bounds.X + slotOffset + gapSpace / 2f + 1f;
            }
            else
            {
                barX = bounds.X + bounds.Width - slotOffset - gapSpace / 2f - barWidth - 1f;
            }

            IList stackedSeries = builder.GetSeries(axisGroup, new ChartType_Chart[] { chartType });
            int seriesIndex = builder.IndexOfSeries(series, axisGroup, new ChartType_Chart[] { chartType });
            // If this series is not among the stacked series, layout stops at once and returns
            // whatever entries are already collected.
            if (seriesIndex == -1)
            {
                return result;
            }

            int seriesNumber = series.GetIndex();
            if (!categoryAxis.IsReversed())
            {
                // Each later series in stack order moves one bar width less the overlapped part
                // further along the axis.
                barX += seriesIndex * (barWidth - overlapWidth);
            }
            else
            {
                barX -= seriesIndex * (barWidth - overlapWidth);
            }

            ArrayList pointLabels = new ArrayList();
            // A missing point still passes an empty label list, so a label slot is recorded for
            // this index.
            if (dataPoint == null)
            {
                AddLabelRects(context, series, ref labelRects, pointLabels);
                continue;
            }

            double value = dataPoint.GetValue();
            double stackTop = value;
            double total = 0d;
            // Positive values stack on the positive values of earlier series, and zero or negative
            // values stack on their non-positive values. So stackTop is the far end of this bar
            // measured from zero.
            if (value >= 0d)
            {
                for (int other = 0; other < seriesIndex; other++)
                {
                    DataPoint below = ((ChartSeries2)stackedSeries[other]).GetPoints().GetAt(pointIndex);
                    if (below != null)
                    {
                        double belowValue = below.GetValue();
                        if (belowValue > 0d)
                        {
                            stackTop += belowValue;
                        }
                    }
                }
            }
            else
            {
                for (int other = 0; other < seriesIndex; other++)
                {
                    DataPoint below = ((ChartSeries2)stackedSeries[other]).GetPoints().GetAt(pointIndex);
                    if (below != null)
                    {
                        double belowValue = below.GetValue();
                        if (belowValue <= 0d)
                        {
                            stackTop += belowValue;
                        }
                    }
                }
            }

            // The total is the sum of absolute values of all stacked series at this category, so
            // negative points also count toward the 100%.
            for (int other = 0; other < stackedSeries.Count; other++)
            {
                DataPoint entry = ((ChartSeries2)stackedSeries[other]).GetPoints().GetAt(pointIndex);
                if (entry != null)
                {
                    total += Math.Abs(entry.GetValue());
                }
            }

            // A zero total would divide by zero below. Such a point is skipped without any entry
            // or label rectangle.
            if (total == 0d)
            {
                continue;
            }

            // Height is the share of the total in percent, scaled over the axis range. With value
            // 30, total 120, an axis from 0 to 100 and height 200, the share is 25% and the height
            // 50 px. With 40 stacked below, stackHeight is 70/120 → 116.7 px.
            float barHeight = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
            float stackHeight = (float)Math.Abs(stackTop) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
            bool isZero = barHeight == 0f;

            SeriesFormat errorBars = series.GetErrorBars();
            PointF barCenter = new PointF(barX + barWidth / 2f, zeroY);
            float plus = 0f;
            float minus = 0f;
            if (errorBars != null)
            {
                double amount;
                double tickInterval = valueAxis.TickValues.Count > 1 ? (double)bounds.Height / (valueAxis.TickValues.Count - 1) : 0d;
                // Error types not listed here leave plus and minus at zero, but a bar is still
                // added at the stack end below.
                switch (errorBars.GetErrorValueType())
                {
                    case TabStop.Custom:
                        double customValue = 0d;
                        // A missing custom entry counts as zero. A failed conversion is logged and
                        // leaves customValue as it was: zero on the plus side, and the plus value
                        // on the minus side.
                        try
                        {
                            if (errorBars.GetPlusValues().Count <= pointIndex)
                            {
                                customValue = 0d;
                            }
                            else
                            {
                                customValue = Convert.ToDouble(errorBars.GetPlusValues()[pointIndex]);
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        // Error amounts go from value units to pixels through the tick spacing:
                        // height / (ticks - 1) pixels per major unit. With fewer than two ticks
                        // this is zero.
                        amount = tickInterval * (customValue / valueAxis.GetMajorUnit());
                        // A failed parse sets plus to zero.
                        float.TryParse(amount.ToString(), out plus);
                        try
                        {
                            if (errorBars.GetMinusValues().Count <= pointIndex)
                            {
                                customValue = 0d;
                            }
                            else
                            {
                                customValue = Convert.ToDouble(errorBars.GetMinusValues()[pointIndex]);
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        amount = tickInterval * (customValue / valueAxis.GetMajorUnit());
                        float.TryParse(amount.ToString(), out minus);
                        break;
                    case TabStop.FixedValue:
                        amount = tickInterval * (errorBars.GetValue() / valueAxis.GetMajorUnit());
                        float.TryParse(amount.ToString(), out plus);
                        minus = plus;
                        break;
                    case TabStop.Percentage:
                        // The percentage is taken of this point's raw value, not of its share of
                        // the total.
                        amount = tickInterval * (dataPoint.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetValue() / 100d));
                        float.TryParse(amount.ToString(), out plus);
                        minus = plus;
                        break;
                    case TabStop.StandardDeviation:
                        // Here the setting counts whole tick intervals. The bar is drawn around
                        // the series average at its own Y, not at the top of the stack, and is
                        // added only here.
                        amount = tickInterval * errorBars.GetValue();
                        float.TryParse(amount.ToString(), out plus);
                        minus = plus;
                        float averageY = zeroY - (float)(average / (maximum - minimum) * bounds.Height);
                        PointF averagePoint = new PointF(barCenter.X, averageY);
                        errorBars.AddBar(averagePoint, plus, minus);
                        break;
                    case TabStop.StandardError:
                        // Standard error uses a fixed size: 1.2 tick intervals when the plot is at
                        // least as wide as it is tall, otherwise 0.8.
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

                // All other error bars sit at the far end of the stacked bar. That end moves up
                // for positive values on a normal axis, and the direction flips for negative
                // values or a reversed axis.
                if (errorBars.GetErrorValueType() != TabStop.StandardDeviation)
                {
                    if (!valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            barCenter.Y += stackHeight;
                        }
                        else
                        {
                            barCenter.Y -= stackHeight;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            barCenter.Y -= stackHeight;
                        }
                        else
                        {
                            barCenter.Y += stackHeight;
                        }
                    }
                    errorBars.AddBar(barCenter, plus, minus);
                }
            }

            float barTop;
            if (!valueAxis.IsReversed())
            {
                if (value < 0d)
                {
                    // On a normal axis, a negative bar runs downward from the end of the stack
                    // below it. With zeroY 210, stackHeight 116.7 and barHeight 50, the top is at
                    // 276.7.
                    barTop = zeroY + stackHeight - barHeight;
                }
                else
                {
                    barTop = zeroY - stackHeight;
                }
            }
            else
            {
                if (value < 0d)
                {
                    barTop = zeroY - stackHeight;
                }
                else
                {
                    barTop = zeroY + stackHeight - barHeight;
                }
            }

            // A visible border takes one pixel off, so together with the + 1 below the bar keeps
            // its computed height. Without a border it grows by one pixel.
            if (dataPoint.GetBorder().IsVisible())
            {
                barHeight--;
            }

            RectangleF barRect = new RectangleF(barX, barTop, barWidth, barHeight + 1f);
            // The top is cut to the plot, while the bottom may pass the plot by one pixel before
            // it is trimmed back to bounds.Bottom.
            if (barRect.Y < bounds.Y)
            {
                barRect.Height -= bounds.Y - barRect.Y;
                barRect.Y = (float)bounds.Y;
            }
            if (barRect.Bottom > bounds.Bottom + 1)
            {
                barRect.Height -= barRect.Bottom - bounds.Bottom;
            }

            // Bars wholly outside the plot horizontally are neither clipped nor recorded, though
            // their label call still runs. Only one side is trimmed, left before right.
            if (barRect.Right >= bounds.X && barRect.Left <= bounds.Right)
            {
                if (barRect.X < bounds.X)
                {
                    barRect.Width -= bounds.X - barRect.X;
                    barRect.X = (float)bounds.X;
                }
                else if (barRect.Right > bounds.Right)
                {
                    barRect.Width -= barRect.Right - bounds.Right;
                }

                // A bar cut down to less than about a third of its width is dropped; for a width
                // of 28.57 that means under 8.19 px.
                if (barRect.Width + 1f >= (barWidth - 1f) / 3f)
                {
                    // Zero-height bars are not passed to ClipToBounds, but they still get an entry
                    // and a label position.
                    if (!isZero)
                    {
                        ClipToBounds(context, dataPoint, barRect, zeroY, valueAxis, bounds);
                    }

                    object[] entryData = new object[5];
                    bool labelAbove;
                    // The label goes above when the bar's centre is above the zero line. A zero
                    // value, whose centre is not above that line, goes above only on a normal
                    // axis.
                    if (barRect.Y + barRect.Height / 2f < zeroY)
                    {
                        labelAbove = true;
                    }
                    else if (value != 0d)
                    {
                        labelAbove = false;
                    }
                    else
                    {
                        labelAbove = !valueAxis.IsReversed();
                    }

                    entryData[0] = seriesNumber;
                    entryData[1] = pointIndex;
                    entryData[2] = barRect;
                    entryData[3] = categoryAxis;
                    entryData[4] = labelAbove;
                    // Empty points still have a rectangle worked out and may get a label, but they
                    // get no entry in the result.
                    if (!dataPoint.IsEmpty())
                    {
                        result.Add(entryData);
                    }

                    if (series.ShowsDataLabels())
                    {
                        pointLabels.Add(barRect);
                        pointLabels.Add(labelAbove);
                    }
                }
            }

            // This call runs once per point that gets past the zero-total check, even when no
            // rectangle was added.
            AddLabelRects(context, series, ref labelRects, pointLabels);
        }

        return result;
    }
}
