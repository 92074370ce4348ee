/*
 * Lays out one series of a 100%-stacked horizontal bar chart. It picks the primary or secondary
 * axis pair for the series and finds the zero origin on the value axis. For each data point it
 * then builds a bar whose length is the point's share of the absolute total across all stacked
 * series at that category. Bars are clipped to the plot bounds, drawn through DrawBarFrame, and
 * returned as object[4] entries of series order, point index, rectangle and side of the origin.
 * Data labels are sized and placed along the way, and DrawBarConnector runs once per point with a
 * connector list kept across points. When the category axis label position is High,
 * LayoutBarSeries does the whole job instead.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Returns an ArrayList of object[4] entries, one per visible non-excluded point. It returns an
    /// empty list when the series is not found among the Bar100PercentStacked series of its axis
    /// group.
    /// </summary>
    internal static ArrayList LayoutSeries(RenderContext3 context, ChartModel2 chart, ChartSeries2 series, Rectangle bounds, int categoryCount)
    {
        AxisGroup axisGroup = series.axvd();
        // Only this chart type is counted and listed, so bars of other types in the same group do
        // not take part in stacking or bar height.
        ChartType_Chart chartType = ChartType_Chart.Bar100PercentStacked;
        ChartBuilder seriesCollection = chart.cxl();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        int seriesCount;
        if (axisGroup == AxisGroup.Primary)
        {
            categoryAxis = chart.cxf();
            valueAxis = chart.cxn();
            // seriesCount is the number of series of this type in the chosen group and feeds the
            // bar-height formula below.
            seriesCount = seriesCollection.atjf(AxisGroup.Primary, chartType);
        }
        else
        {
            categoryAxis = chart.cxg();
            valueAxis = chart.cxo();
            seriesCount = seriesCollection.atjf(AxisGroup.Secondary, chartType);
        }

        float origin;
        if (!valueAxis.__n2c624232cdd221771294dfbb())
        {
            // The origin is the fraction of the axis range that lies below zero, measured
            // from the left edge. With min -50, max 50 and a width of 200, it sits at X + 100. A
            // reversed axis measures it from the right edge instead.
            origin = bounds.X + (float)(-valueAxis.__nf5ca38f748a1d6eaf726b8a4()) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
        }
        else
        {
            origin = bounds.Right - (float)(-valueAxis.__nf5ca38f748a1d6eaf726b8a4()) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
        }

        // The High case returns early, so none of the stacking, label or clipping steps below
        // apply to it.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.High)
        {
            return LayoutBarSeries(context, chart, series, bounds, origin);
        }

        double axisMin = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double axisMax = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        // Both settings are stored as percentages, so a stored 150 becomes 1.5 here.
        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList result = new ArrayList();

        int categorySlots;
        // With either flag set, each category gets a full slot. Otherwise there are categoryCount
        // - 1 slots, raised to 1 so a single category does not divide by zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
        {
            categorySlots = categoryCount;
        }
        else
        {
            categorySlots = categoryCount - 1;
            if (categorySlots == 0)
            {
                categorySlots = 1;
            }
        }

        double categoryHeight = (double)bounds.Height / (double)categorySlots;
        IList seriesList = seriesCollection.atjd(axisGroup, new ChartType_Chart[] { chartType });
        // An index of -1 means the series is not in the filtered list, and nothing is laid out.
        int seriesIndex = seriesCollection.atjd(series, axisGroup, new ChartType_Chart[] { chartType });
        if (seriesIndex == -1)
        {
            return result;
        }

        int seriesOrder = series.axvf();
        ArrayList connectorPoints = new ArrayList();
        PointCollection points = series.axuv();
        // The sum skips null points and points with the __n5feceb66ffc86f38d952786c flag, but it
        // is divided by the full point count. It is only read by the Average label mode.
        double average = 0d;
        for (int index = 0; index < points.Count; index++)
        {
            DataPoint2 point = series.axuv().ahyk(index);
            if (point != null && !point.__n5feceb66ffc86f38d952786c())
            {
                average += point.__n3fdba35f04dc8c462986c992();
            }
        }
        average /= points.Count;

        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            DataPoint2 dataPoint = points.ahyk(pointIndex);
            // Example: a category height of 60, 3 series, overlap 1.0 and gap 1.5 give 60 / (3 - 2
            // + 1.5) = 24. The overlap is then 24, the gap 36, and every offset 0, so all stacked
            // bars share one row starting 18 into the slot.
            float barHeight = (float)categoryHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float offset = seriesIndex * (barHeight - overlapHeight);
            float barTop = (float)categoryHeight * pointIndex + gapHeight / 2f + offset;
            // In the counted-slot mode the bars are pulled back half a category, so they centre on
            // the slot boundary instead of filling the slot.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__n624b60c58c9d8bfb6ff1886c())
            {
                barTop -= (float)(categoryHeight / 2d);
            }
            // When the category axis flag is not set, rows are counted from the bottom.
            // Subtracting barHeight makes the top edge land correctly after the flip.
            if (categoryAxis.__n2c624232cdd221771294dfbb())
            {
                barTop = bounds.Y + barTop;
            }
            else
            {
                barTop = bounds.Y + bounds.Height - barTop - barHeight;
            }

            ArrayList labelInfo = new ArrayList();
            if (dataPoint != null)
            {
                double value = dataPoint.__n3fdba35f04dc8c462986c992();
                double stackEnd = value;
                double total = 0d;
                // stackEnd becomes this bar's far end. Positive values stack on earlier positive
                // values, and negative values on earlier zero or negative values, so the two
                // directions grow apart from the origin.
                if (value >= 0d)
                {
                    for (int row = 0; row < seriesIndex; row++)
                    {
                        DataPoint2 previous = ((ChartSeries2)seriesList[row]).axuv().ahyk(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.__n3fdba35f04dc8c462986c992();
                            if (previousValue > 0d)
                            {
                                stackEnd += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int row = 0; row < seriesIndex; row++)
                    {
                        DataPoint2 previous = ((ChartSeries2)seriesList[row]).axuv().ahyk(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.__n3fdba35f04dc8c462986c992();
                            if (previousValue <= 0d)
                            {
                                stackEnd += previousValue;
                            }
                        }
                    }
                }

                // The total sums the absolute values of every series at this point, including
                // series after this one, so the stack always fills the whole 100% span.
                for (int index = 0; index < seriesList.Count; index++)
                {
                    DataPoint2 other = ((ChartSeries2)seriesList[index]).axuv().ahyk(pointIndex);
                    if (other != null)
                    {
                        double otherValue = other.__n3fdba35f04dc8c462986c992();
                        total += Math.Abs(otherValue);
                    }
                }

                float barWidth = 0f;
                float barX = 0f;
                // Example: values 30, 50, 40 give a total of 120. With an axis of 0 to 100 and a
                // width of 300, the second series gets a width of 50/120 of 300, which is 125, and
                // a far end of 80/120 of 300, which is 200. At this stage barX is still a distance
                // from the origin, not a coordinate.
                if (total != 0d)
                {
                    barWidth = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    barX = (float)Math.Abs(stackEnd) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                }
                // A zero total leaves the width at 0, so the frame is skipped further down, but
                // the entry can still be returned.
                bool isEmptyBar = barWidth == 0f;

                DataLabel2 dataLabel = series.axup();
                PointF labelPoint = new PointF(origin, barTop + barHeight / 2f);
                float labelWidth = 0f;
                float labelHeight = 0f;
                if (dataLabel != null)
                {
                    double size;
                    double customValue;
                    // The spacing between value-axis ticks is only used by the Auto label mode. It
                    // stays 0 when there are fewer than two ticks.
                    double tickInterval = valueAxis.pci.Count > 1 ? (double)bounds.Height / (valueAxis.pci.Count - 1) : 0d;
                    switch (dataLabel.__n7902699be42c8a8e46fbbb45())
                    {
                        case TabStop.Custom:
                            customValue = 0d;
                            try
                            {
                                // An index past the end of the list gives 0. A conversion failure
                                // is logged and does not stop the layout.
                                customValue = dataLabel.__nef2d127de37b942baad06145().Count <= pointIndex ? 0d : Convert.ToDouble(dataLabel.__nef2d127de37b942baad06145()[pointIndex]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }
                            // Label sizes are scaled by the plot width over the value-axis range.
                            // A custom value that cannot be read is logged and left at 0.
                            size = bounds.Width / (axisMax - axisMin) * customValue;
                            // Going through a string means a size that does not parse leaves
                            // labelWidth at 0.
                            float.TryParse(size.ToString(), out labelWidth);
                            try
                            {
                                customValue = dataLabel.__ne7f6c011776e8db7cd330b54().Count <= pointIndex ? 0d : Convert.ToDouble(dataLabel.__ne7f6c011776e8db7cd330b54()[pointIndex]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }
                            size = bounds.Width / (axisMax - axisMin) * customValue;
                            float.TryParse(size.ToString(), out labelHeight);
                            break;
                        case TabStop.Fixed:
                            size = bounds.Width / (axisMax - axisMin) * dataLabel.__n4e07408562bedb8b60ce05c1();
                            float.TryParse(size.ToString(), out labelWidth);
                            labelHeight = labelWidth;
                            break;
                        case TabStop.Proportional:
                            // The Proportional size follows the point's own value, scaled by the
                            // label setting as a percentage.
                            size = bounds.Width / (axisMax - axisMin) * (dataPoint.__n3fdba35f04dc8c462986c992() * (dataLabel.__n4e07408562bedb8b60ce05c1() / 100d));
                            float.TryParse(size.ToString(), out labelWidth);
                            labelHeight = labelWidth;
                            break;
                        case TabStop.Average:
                            // The Average mode places its own label at labelY and calls aeov here.
                            // The shift and aeov call below are skipped for this mode.
                            size = bounds.Width / (axisMax - axisMin) * (average * dataLabel.__n4e07408562bedb8b60ce05c1());
                            float.TryParse(size.ToString(), out labelWidth);
                            labelHeight = labelWidth;
                            float labelY = (float)(average / (axisMax - axisMin) * bounds.Height) - bounds.Y / points.Count;
                            if (valueAxis.__n2c624232cdd221771294dfbb())
                            {
                                if (value < 0d)
                                {
                                    labelPoint.X += barX;
                                }
                                else
                                {
                                    labelPoint.X -= barX;
                                }
                            }
                            else
                            {
                                if (value < 0d)
                                {
                                    labelPoint.X -= barX;
                                }
                                else
                                {
                                    labelPoint.X += barX;
                                }
                            }
                            PointF labelAnchor = new PointF(labelPoint.X, labelY);
                            dataLabel.aeov(labelAnchor, labelWidth, labelHeight);
                            break;
                        case TabStop.Auto:
                            // In the Auto mode the label is square: 1.2 tick intervals when the
                            // plot is at least as tall as wide, otherwise 0.8.
                            if (bounds.Height <= bounds.Width)
                            {
                                labelWidth = (float)(tickInterval * 1.2);
                            }
                            else
                            {
                                labelWidth = (float)(tickInterval * 0.8);
                            }
                            labelHeight = labelWidth;
                            break;
                    }

                    // The label moves from the origin to the far end of the stack. This must
                    // happen before barX is turned into an absolute left edge below, because it
                    // relies on barX still being a distance.
                    if (dataLabel.__n7902699be42c8a8e46fbbb45() != TabStop.Average)
                    {
                        if (!valueAxis.__n2c624232cdd221771294dfbb())
                        {
                            if (value < 0d)
                            {
                                labelPoint.X -= barX;
                            }
                            else
                            {
                                labelPoint.X += barX;
                            }
                        }
                        else
                        {
                            if (value < 0d)
                            {
                                labelPoint.X += barX;
                            }
                            else
                            {
                                labelPoint.X -= barX;
                            }
                        }
                    }

                    if (dataLabel.__n7902699be42c8a8e46fbbb45() != TabStop.Average)
                    {
                        dataLabel.aeov(labelPoint, labelWidth, labelHeight);
                    }
                }

                // The distance becomes the rectangle's left edge. In the earlier example, a
                // positive bar spans origin + 75 to origin + 200. With the origin flag set, the
                // layout is mirrored around the origin.
                if (!valueAxis.__n2c624232cdd221771294dfbb())
                {
                    if (value >= 0d)
                    {
                        barX = origin + barX - barWidth;
                    }
                    else
                    {
                        barX = origin - barX;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        barX = origin - barX;
                    }
                    else
                    {
                        barX = origin + barX - barWidth;
                    }
                }

                RectangleF barRect = new RectangleF(barX, barTop, barWidth, barHeight);
                // The left side is clipped exactly to the plot.
                if (barRect.X < bounds.X)
                {
                    barRect.Width -= bounds.X - barRect.X;
                    barRect.X = bounds.X;
                }
                // The right side gets a one-pixel tolerance before it is trimmed back to
                // bounds.Right.
                if (barRect.Right > bounds.Right + 1)
                {
                    barRect.Width -= barRect.Right - bounds.Right;
                }
                // A bar lying wholly above or below the plot is dropped: it is not drawn, not
                // returned and adds no label info. Only one of the top or bottom edges is trimmed.
                if (barRect.Bottom >= bounds.Y && barRect.Y <= bounds.Bottom)
                {
                    if (barRect.Y < bounds.Y)
                    {
                        barRect.Height -= bounds.Y - barRect.Y;
                        barRect.Y = bounds.Y;
                    }
                    else if (barRect.Bottom > bounds.Bottom)
                    {
                        barRect.Height -= barRect.Bottom - bounds.Bottom;
                    }

                    // Heavily clipped bars are dropped. For a barHeight of 24 the threshold is
                    // 23/3, about 7.67, so the clipped height must be at least about 6.67.
                    if (barRect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmptyBar)
                        {
                            DrawBarFrame(context, dataPoint, barRect, chart.__ne7f6c011776e8db7cd330b54(series.__n7a61b53701befdae0eeeffae()).pao(seriesOrder), origin, valueAxis);
                        }

                        object[] barInfo = new object[4];
                        bool isRightSide;
                        // A bar centred left of the origin is on the left side. A zero-value bar
                        // at the origin counts as right, unless the value axis flag is set.
                        if (barRect.X + barRect.Width / 2f < origin)
                        {
                            isRightSide = false;
                        }
                        else if (value != 0d)
                        {
                            isRightSide = true;
                        }
                        else if (!valueAxis.__n2c624232cdd221771294dfbb())
                        {
                            isRightSide = true;
                        }
                        else
                        {
                            isRightSide = false;
                        }

                        barInfo[0] = seriesOrder;
                        barInfo[1] = pointIndex;
                        barInfo[2] = barRect;
                        barInfo[3] = isRightSide;
                        // Points with this flag still draw a frame but are left out of the
                        // returned list.
                        if (!dataPoint.__n5feceb66ffc86f38d952786c())
                        {
                            result.Add(barInfo);
                        }
                        if (series.__neb1e33e8a81b697b75855af6())
                        {
                            labelInfo.Add(barRect);
                            labelInfo.Add(isRightSide);
                        }
                    }
                }
            }

            // This runs for every point, null or not, with connectorPoints passed by reference so
            // that it builds up across the whole series. labelInfo stays empty for null points and
            // for dropped bars.
            DrawBarConnector(context, series, ref connectorPoints, labelInfo);
        }

        return result;
    }
}
