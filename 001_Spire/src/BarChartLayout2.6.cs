/*
 * Lays out horizontal 100%-stacked bars for one series and returns their rectangles. It picks the
 * primary or secondary axes from the series' grouping and splits the plot height into category
 * slots. For each category, the bar width is the point's share of the absolute total across every
 * series of the same type and grouping, and the bar is placed after the earlier series' same-sign
 * values. Along the way it sizes and places the series' data label through label.aepb and paints
 * bar borders through PaintBarBorder. It also hands each category's bars list to DrawConnector,
 * which shares one connectors list across all categories.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct BarChartLayout2
{
    /// <summary>
    /// Returns a list of four-element object arrays (row, category index, clipped RectangleF,
    /// label-right flag), one for each drawn, non-hidden point. It stops early with the partial
    /// list if the series is not found among its peers.
    /// </summary>
    private static ArrayList LayoutPercentStackedBars(RenderContext2 context, ChartModel2 source, ChartSeries2 series, Rectangle bounds, float baseX)
    {
        ChartGrouping grouping = series.axvi();
        ChartType_Chart chartType = ChartType_Chart.Bar100PercentStacked;
        ChartSeriesCollection collection = source.cxp();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        int groupCount;
        ArrayList layout;
        // The primary grouping takes cxj/cxr as its axes and lays out by Categories. Any other
        // grouping takes cxk/cxs and lays out by SeriesNames. groupCount counts the series of this
        // chart type in the same grouping, and those series share each slot.
        if (grouping == ChartGrouping.SeriesAxisType_PlotArea)
        {
            categoryAxis = source.cxj();
            valueAxis = source.cxr();
            groupCount = collection.CountByAxisAndType(ChartGrouping.SeriesAxisType_PlotArea, chartType);
            layout = ListHelper.vdo(source.cxp().Categories(), source.__n9f14025af0065b30e47e23eb());
        }
        else
        {
            categoryAxis = source.cxk();
            valueAxis = source.cxs();
            groupCount = collection.CountByAxisAndType(ChartGrouping.SeriesAxisType_SecondPlotArea, chartType);
            layout = ListHelper.vdo(source.cxp().SeriesNames(), source.__n9f14025af0065b30e47e23eb());
        }

        double minimum = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double maximum = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        float gapRatio = series.__n4ec9599fc203d176a301536c() / 100f;
        float overlapRatio = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList result = new ArrayList();
        int categoryCount = layout.Count;
        SeriesRange range = categoryAxis.__n4523540f1504cd17100c4835();
        int rangeStart = (int) categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int rangeEnd = (int) categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        int slotCount;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || source.__n624b60c58c9d8bfb6ff1886c())
        {
            slotCount = LabelLayout3.ffw(range, rangeEnd, rangeStart, source.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            slotCount = LabelLayout3.ffw(range, rangeEnd, rangeStart, source.__n9f14025af0065b30e47e23eb());
            if (slotCount == 0)
                slotCount = 1;
        }

        // With a bounds height of 300 and 3 slots, each slot is 100 units tall.
        double slotHeight = (double) bounds.Height / slotCount;
        // Mean of the non-hidden points; only the Average marker sizing uses it.
        double average = 0d;
        int averagedCount = 0;
        for (int i = 0; i < categoryCount; i++)
        {
            DataPoint2 point = series.axva().ahyq(i);
            if (point != null && !point.__n5feceb66ffc86f38d952786c())
            {
                average += point.__n3fdba35f04dc8c462986c992();
                averagedCount++;
            }
        }
        // If every point is null or hidden, the guard skips the division and average stays 0.
        if (averagedCount > 0)
        {
            average /= averagedCount;
        }

        // Passed by ref to DrawConnector on every category, so it carries state from one category
        // to the next.
        ArrayList connectors = new ArrayList();
        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint2 dataPoint = series.axva().ahyq(index);
            // The slot is divided among the group's bars, less the shared gaps, plus the overlap.
            // With slotHeight 100, groupCount 2, gapRatio 0.5 and overlapRatio 1.0, the divisor is
            // 2 - 0.5 + 1 = 2.5. That gives barHeight 40, gap 20 and overlap 40.
            float barHeight = (float) (slotHeight / (groupCount - gapRatio * (groupCount - 1) + overlapRatio));
            float gap = barHeight * gapRatio;
            float overlap = barHeight * overlapRatio;
            // Each layout entry's text must be an integer, otherwise int.Parse throws.
            int category = int.Parse(layout[index].ToString());
            category = LabelLayout3.ffx(range, category, source.__n9f14025af0065b30e47e23eb());
            int slot = LabelLayout3.ffw(range, category, rangeStart, source.__n9f14025af0065b30e47e23eb());
            // With slotHeight 100 and slot 1, offset is 100, or 50 after the half-slot shift when
            // both flags are clear.
            float offset = (float) (slotHeight * slot);
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !source.__n624b60c58c9d8bfb6ff1886c())
                offset -= (float) (slotHeight / 2d);

            float top;
            // When the flag is set, bars are measured downward from the top of bounds. When it is
            // clear, they are measured upward from the bottom, with the bar's own height
            // subtracted.
            if (categoryAxis.__n2c624232cdd221771294dfbb())
                top = (float) (bounds.Y + offset + overlap / 2f);
            else
                top = bounds.Y + bounds.Height - barHeight - offset - overlap / 2f;

            // The peer list and this series' position in it are looked up again on every category.
            // A missing series ends the layout at once.
            IList sameSeries = collection.GetSeriesByAxisAndTypes(grouping, new ChartType_Chart[] { chartType });
            int seriesIndex = collection.IndexOfSeries(series, grouping, new ChartType_Chart[] { chartType });
            if (seriesIndex == -1)
                return result;

            int row = series.axvk();
            if (categoryAxis.__n2c624232cdd221771294dfbb())
                top += seriesIndex * (barHeight - gap);
            else
                top -= seriesIndex * (barHeight - gap);

            ArrayList bars = new ArrayList();
            if (dataPoint != null)
            {
                double value = dataPoint.__n3fdba35f04dc8c462986c992();
                double stacked = value;
                double total = 0d;
                // stacked is the value plus the earlier peers' values of the same sign. Positive
                // values add only peers above 0, and negative values add peers at or below 0. With
                // earlier peers 30 and -10 and a current value of 20, stacked is 50.
                if (value >= 0d)
                {
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DataPoint2 other = ((ChartSeries2) sameSeries[i]).axva().ahyq(index);
                        if (other != null)
                        {
                            double otherValue = other.__n3fdba35f04dc8c462986c992();
                            if (otherValue > 0d)
                                stacked += otherValue;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DataPoint2 other = ((ChartSeries2) sameSeries[i]).axva().ahyq(index);
                        if (other != null)
                        {
                            double otherValue = other.__n3fdba35f04dc8c462986c992();
                            if (otherValue <= 0d)
                                stacked += otherValue;
                        }
                    }
                }
                // total sums the absolute values of all peers at this category, this series
                // included. With peers 30, -10 and 20, total is 60.
                for (int i = 0; i < sameSeries.Count; i++)
                {
                    DataPoint2 other = ((ChartSeries2) sameSeries[i]).axva().ahyq(index);
                    if (other != null)
                        total += Math.Abs(other.__n3fdba35f04dc8c462986c992());
                }

                float barWidth = 0f;
                float barX = 0f;
                // Both sizes are percentages of total, scaled by the value axis span onto
                // bounds.Width. With value 20, stacked 50, total 60, an axis from 0 to 100 and a
                // width of 600, barWidth is 200 and barX is 500. A total of 0 leaves both at 0, so
                // the bar counts as empty.
                if (total != 0d)
                {
                    barWidth = (float) Math.Abs(value) * 100f / (float) total / (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    barX = (float) Math.Abs(stacked) * 100f / (float) total / (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                }
                bool isEmpty = barWidth == 0f;

                DataLabel3 label = series.axuu();
                // The label anchor starts at baseX and is centred vertically on the bar.
                PointF labelPoint = new PointF(baseX, top + barHeight / 2f);
                float labelWidth = 0f;
                float labelHeight = 0f;
                if (label != null)
                {
                    LabelPosition2 position = label.__n7902699be42c8a8e46fbbb45();
                    double scaled;
                    // Only the Auto case uses tickInterval. It is 0 when pcl has fewer than two
                    // entries.
                    double tickInterval = valueAxis.pcl.Count > 1 ? (double)bounds.Height / (valueAxis.pcl.Count - 1) : 0d;
                    switch (position)
                    {
                        // Width and height come from two per-index lists, where a missing index
                        // gives 0. If a conversion fails, size keeps its previous value: 0 for the
                        // width, or the width's size for the height.
                        case LabelPosition2.PerPoint:
                            double size = 0d;
                            try
                            {
                                size = label.__nef2d127de37b942baad06145().Count <= index ? 0d : Convert.ToDouble(label.__nef2d127de37b942baad06145()[index]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aeqe(ex);
                            }
                            scaled = bounds.Width / (maximum - minimum) * size;
                            // Converting through text means a failed parse leaves labelWidth at 0.
                            float.TryParse(scaled.ToString(), out labelWidth);
                            try
                            {
                                size = label.__ne7f6c011776e8db7cd330b54().Count <= index ? 0d : Convert.ToDouble(label.__ne7f6c011776e8db7cd330b54()[index]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aeqe(ex);
                            }
                            scaled = bounds.Width / (maximum - minimum) * size;
                            float.TryParse(scaled.ToString(), out labelHeight);
                            break;
                        case LabelPosition2.Fixed:
                            // A single label size is scaled by the value axis and used for both
                            // sides, so the label is square.
                            scaled = bounds.Width / (maximum - minimum) * label.__n4e07408562bedb8b60ce05c1();
                            float.TryParse(scaled.ToString(), out labelWidth);
                            labelHeight = labelWidth;
                            break;
                        case LabelPosition2.Proportional:
                            // The label side is the point's value times the label percentage,
                            // scaled like the bar.
                            scaled = bounds.Width / (maximum - minimum) * (dataPoint.__n3fdba35f04dc8c462986c992() * (label.__n4e07408562bedb8b60ce05c1() / 100d));
                            float.TryParse(scaled.ToString(), out labelWidth);
                            labelHeight = labelWidth;
                            break;
                        case LabelPosition2.Average:
                            // Sizes the label from the series average. The label gets its own Y
                            // from labelY, and its X is shifted as in the shared branch below.
                            // Then aepb is called here, so the shared block after the switch skips
                            // this case.
                            scaled = bounds.Width / (maximum - minimum) * (average * label.__n4e07408562bedb8b60ce05c1());
                            float.TryParse(scaled.ToString(), out labelWidth);
                            labelHeight = labelWidth;
                            float labelY = (float) (average / (maximum - minimum) * bounds.Height) - bounds.Y / categoryCount;
                            if (valueAxis.__n2c624232cdd221771294dfbb())
                            {
                                if (value < 0d)
                                    labelPoint.X += barX;
                                else
                                    labelPoint.X -= barX;
                            }
                            else
                            {
                                if (value < 0d)
                                    labelPoint.X -= barX;
                                else
                                    labelPoint.X += barX;
                            }
                            label.aepb(new PointF(labelPoint.X, labelY), labelWidth, labelHeight);
                            break;
                        case LabelPosition2.Auto:
                            // The label is 1.2 tick intervals wide when the plot is at least as
                            // tall as wide… when the plot is wide or square, and 0.8 tick
                            // intervals when it is taller than wide.
                            if (bounds.Height <= bounds.Width)
                                labelWidth = (float) (tickInterval * 1.2);
                            else
                                labelWidth = (float) (tickInterval * 0.8);
                            labelHeight = labelWidth;
                            break;
                    }

                    // The label moves from baseX by barX, which places it at the bar's far stacked
                    // edge. The direction depends on the value sign and on the value axis flag.
                    if (position != LabelPosition2.Average)
                    {
                        if (valueAxis.__n2c624232cdd221771294dfbb())
                        {
                            if (value < 0d)
                                labelPoint.X += barX;
                            else
                                labelPoint.X -= barX;
                        }
                        else
                        {
                            if (value < 0d)
                                labelPoint.X -= barX;
                            else
                                labelPoint.X += barX;
                        }
                        label.aepb(labelPoint, labelWidth, labelHeight);
                    }
                }

                float left;
                // The bar spans from baseX offset by barX - barWidth to baseX offset by barX, on
                // the side given by the sign and the axis flag. With barX 500 and barWidth 200, a
                // positive bar on an unflagged axis covers baseX+300 to baseX+500.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    if (value >= 0d)
                        left = baseX - barX;
                    else
                        left = baseX + barX - barWidth;
                }
                else
                {
                    if (value >= 0d)
                        left = baseX + barX - barWidth;
                    else
                        left = baseX - barX;
                }

                RectangleF barRect = new RectangleF(left, top, barWidth, barHeight);
                // Clips the bar vertically to bounds, allowing the bottom to overhang by up to 1
                // unit.
                if (barRect.Y < bounds.Y)
                {
                    barRect.Height -= bounds.Y - barRect.Y;
                    barRect.Y = bounds.Y;
                }
                if (barRect.Bottom > bounds.Bottom + 1)
                    barRect.Height -= barRect.Bottom - bounds.Bottom;

                // Bars lying wholly outside bounds horizontally are dropped. Otherwise the left
                // overflow is clipped, or failing that the right overflow.
                if (barRect.Right >= bounds.X && barRect.Left <= bounds.Right)
                {
                    if (barRect.X < bounds.X)
                    {
                        barRect.Width -= bounds.X - barRect.X;
                        barRect.X = bounds.X;
                    }
                    else if (barRect.Right > bounds.Right)
                    {
                        barRect.Width -= barRect.Right - bounds.Right;
                    }

                    // Skips bars clipped below about a third of full height. With barHeight 40,
                    // the bar needs a height of at least 12.
                    if (barRect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        // Zero-width bars get no border, but they still produce a result entry.
                        if (!isEmpty)
                            PaintBarBorder(context, dataPoint, barRect, source.__ne7f6c011776e8db7cd330b54(series.__n7a61b53701befdae0eeeffae()).par(row), baseX, valueAxis);

                        object[] item = new object[4];
                        bool labelRight;
                        // The label goes right unless the bar's centre lies left of baseX. A zero
                        // value falls back to the axis flag.
                        if (barRect.X + barRect.Width / 2f < baseX)
                            labelRight = false;
                        else if (value != 0d)
                            labelRight = true;
                        else
                            labelRight = !valueAxis.__n2c624232cdd221771294dfbb();

                        item[0] = row;
                        item[1] = index;
                        item[2] = barRect;
                        item[3] = labelRight;
                        // Hidden points are still painted above but left out of the returned list.
                        if (!dataPoint.__n5feceb66ffc86f38d952786c())
                            result.Add(item);

                        // When the series flag is set, bars gets a rectangle and side pair for
                        // DrawConnector to join with the previous category.
                        if (series.__neb1e33e8a81b697b75855af6())
                        {
                            bars.Add(barRect);
                            bars.Add(labelRight);
                        }
                    }
                }
            }
            // DrawConnector is called for every category, including ones with an empty bars list
            // from a null or skipped point.
            DrawConnector(context, series, ref connectors, bars);
        }
        return result;
    }
}
