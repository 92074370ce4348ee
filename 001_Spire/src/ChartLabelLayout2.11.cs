/*
 * Computes the bar rectangles of one 100%-stacked column series and returns them as entries for
 * label placement. Along the way it positions the series' error-bar object and joins consecutive
 * bars with series lines. LayoutPercentStackedColumns picks the axes by the series' grouping and
 * derives the zero line and the category slot width from the value axis and the drawing rectangle.
 * For each point it stacks the value on earlier same-type series of the same sign and scales it by
 * the category's total of absolute values. AddSeriesLine is called once per point and keeps the
 * previous bar in a list it replaces, so points must be visited in index order.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLabelLayout2
{
    internal static ArrayList LayoutPercentStackedColumns(RenderContext2 chart, ChartSeries3 chartGroup, System.Drawing.Rectangle drawRec, int z)
    {
        ChartModel2 plotArea = chartGroup.avkg();
        ChartGrouping grouping = chartGroup.avkw();
        ChartType_Chart chartType = ChartType_Chart.Column100PercentStacked;
        ChartBuilder builder = plotArea.aghe();

        AxisScale categoryAxis;
        AxisScale valueAxis;
        int groupCount;
        // Primary grouping reads one pair of axes and counts primary series of this chart type;
        // any other grouping reads the other pair.
        if (grouping == ChartGrouping.Primary)
        {
            categoryAxis = plotArea.__n6b51d431df5d7f141cbececc();
            valueAxis = plotArea.aghg();
            groupCount = builder.avly(ChartGrouping.Primary, chartType);
        }
        else
        {
            categoryAxis = plotArea.aggz();
            valueAxis = plotArea.aghh();
            groupCount = builder.avly(ChartGrouping.Secondary, chartType);
        }

        // With the category axis at the Left position, layout is handed to LayoutLabels and none
        // of the column geometry below runs.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Left)
        {
            return LayoutLabels(chart, chartGroup, drawRec);
        }

        float zeroLine = 0f;
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            zeroLine = drawRec.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * drawRec.Height;
        }
        else
        {
            zeroLine = drawRec.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * drawRec.Height;
        }

        // Both chart group settings are percentages and are turned into fractions, so 50 becomes
        // 0.5.
        float itemPadding = chartGroup.__n4ec9599fc203d176a301536c() / 100f;
        float groupPadding = chartGroup.__n4523540f1504cd17100c4835() / 100f;
        ArrayList elementRec = new ArrayList();

        int categoryCount = 0;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || plotArea.__n624b60c58c9d8bfb6ff1886c())
        {
            categoryCount = z;
        }
        else
        {
            categoryCount = z - 1;
            if (categoryCount == 0)
            {
                categoryCount = 1;
            }
        }

        double categoryWidth = (double)drawRec.Width / (double)categoryCount;
        IList sameTypeSeries = builder.avlw(grouping, new ChartType_Chart[] { chartType });
        // seriesOrder is this series' position among the same-type series; -1 means it was not
        // found.
        int seriesOrder = builder.avlw(chartGroup, grouping, new ChartType_Chart[] { chartType });
        if (seriesOrder == -1)
        {
            return elementRec;
        }

        int seriesIndex = chartGroup.avky();
        PointCollection points = chartGroup.avko();
        ArrayList previousLine = new ArrayList();

        // Only non-null points that pass both flag checks are summed, but the sum is divided by
        // the full point count. The average is used only by the StandardDeviation case.
        double average = 0d;
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint3 point = points.aeog(i);
            if (point != null && !point.__n5feceb66ffc86f38d952786c() && !point.__n6b86b273ff34fce19d6b804e())
            {
                average += point.__n3fdba35f04dc8c462986c992();
            }
        }
        average /= points.Count;

        for (int i = 0; i < points.Count; i++)
        {
            DataPoint3 point = points.aeog(i);
            // Example: categoryWidth 120, groupCount 3, itemPadding 0.5 and groupPadding 1 give a
            // divisor of 3 - 1 + 1 = 3. That makes barWidth 40, overlapWidth 20 and gapWidth 40.
            // For seriesOrder 1 at i = 0, left = 0 + 20 + 20 = 40.
            float barWidth = (float)categoryWidth / (groupCount - itemPadding * (groupCount - 1) + groupPadding);
            float overlapWidth = barWidth * itemPadding;
            float gapWidth = barWidth * groupPadding;
            float groupOffset = seriesOrder * (barWidth - overlapWidth);
            float left = (float)categoryWidth * i + gapWidth / 2f + groupOffset;

            // With z - 1 slots, bars are shifted back half a slot so they centre on the category
            // positions instead of between them.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !plotArea.__n624b60c58c9d8bfb6ff1886c())
            {
                left -= (float)(categoryWidth / 2d);
            }

            // When the category axis flag is set, the position is mirrored from the right edge,
            // and barWidth is subtracted so left is still the bar's left edge.
            if (categoryAxis.__n2c624232cdd221771294dfbb())
            {
                left = drawRec.X + drawRec.Width - left - barWidth;
            }
            else
            {
                left = drawRec.X + left;
            }

            // currentLine stays empty for null points and for bars dropped below, so the previous
            // bar is kept for the next series-line segment.
            ArrayList currentLine = new ArrayList();
            if (point != null)
            {
                double value = point.__n3fdba35f04dc8c462986c992();
                double stackedValue = value;
                double total = 0d;

                // Positive or zero values stack only on earlier positive values, and negative values
                // only on earlier values that are zero or below, so each sign builds its own stack
                // away from the zero line.
                if (value >= 0d)
                {
                    // Only series before this one in order contribute, so stackedValue is this
                    // segment's far edge measured from zero. Example: earlier values 30 and -10
                    // with this value 20 give 50.
                    for (int j = 0; j < seriesOrder; j++)
                    {
                        DataPoint3 other = ((ChartSeries3)sameTypeSeries[j]).avko().aeog(i);
                        if (other != null)
                        {
                            double otherValue = other.__n3fdba35f04dc8c462986c992();
                            if (otherValue > 0d)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < seriesOrder; j++)
                    {
                        DataPoint3 other = ((ChartSeries3)sameTypeSeries[j]).avko().aeog(i);
                        if (other != null)
                        {
                            double otherValue = other.__n3fdba35f04dc8c462986c992();
                            if (otherValue <= 0d)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }

                // The total covers every same-type series at this index, taking absolute values,
                // so both signs share one full plot height.
                for (int j = 0; j < sameTypeSeries.Count; j++)
                {
                    DataPoint3 other = ((ChartSeries3)sameTypeSeries[j]).avko().aeog(i);
                    if (other != null)
                    {
                        total += Math.Abs(other.__n3fdba35f04dc8c462986c992());
                    }
                }

                // A zero total skips the rest of the iteration, including AddSeriesLine, so
                // previousLine carries over to the next point.
                if (total == 0d)
                {
                    continue;
                }

                // Continuing the example with total 60 and height 300: barHeight = 20/60*300 = 100
                // and barTop = 50/60*300 = 250. barTop is still an offset from the zero line, not
                // a coordinate.
                float barHeight = (float)Math.Abs(value) / (float)total * drawRec.Height;
                float barTop = (float)Math.Abs(stackedValue) / (float)total * drawRec.Height;
                // A zero-height bar still gets an entry but skips ClipToPlotArea.
                bool isEmpty = false;
                if (barHeight == 0f)
                {
                    isEmpty = true;
                }

                DataLabel4 errorBar = chartGroup.avki();
                PointF center = new PointF(left + barWidth / 2f, zeroLine);
                float plusSize = 0f;
                float minusSize = 0f;

                if (errorBar != null)
                {
                    double size;
                    // tickInterval is the pixel spacing between consecutive ahxh entries across
                    // the height, or 0 when there are fewer than two.
                    double tickInterval = valueAxis.ahxh.Count > 1 ? (double)drawRec.Height / (valueAxis.ahxh.Count - 1) : 0d;
                    switch (errorBar.__n7902699be42c8a8e46fbbb45())
                    {
                        // Plus and minus amounts come from two per-point lists, with 0 used past
                        // the end of a list. A conversion exception is logged and customValue
                        // keeps its previous value. Each amount is divided by an axis reading and
                        // multiplied by tickInterval.
                        case LabelPosition2.Custom:
                            double customValue = 0d;
                            try
                            {
                                customValue = errorBar.__nef2d127de37b942baad06145().Count <= i
                                    ? 0d
                                    : Convert.ToDouble(errorBar.__nef2d127de37b942baad06145()[i]);
                            }
                            catch (Exception e)
                            {
                                ErrorLogger.aeqe(e);
                            }
                            size = tickInterval * (customValue / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(size.ToString(), out plusSize);

                            try
                            {
                                customValue = errorBar.__ne7f6c011776e8db7cd330b54().Count <= i
                                    ? 0d
                                    : Convert.ToDouble(errorBar.__ne7f6c011776e8db7cd330b54()[i]);
                            }
                            catch (Exception e)
                            {
                                ErrorLogger.aeqe(e);
                            }
                            size = tickInterval * (customValue / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(size.ToString(), out minusSize);
                            break;

                        case LabelPosition2.FixedValue:
                            size = tickInterval * (errorBar.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(size.ToString(), out plusSize);
                            minusSize = plusSize;
                            break;

                        case LabelPosition2.Percentage:
                            size = tickInterval * (point.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (errorBar.__n4e07408562bedb8b60ce05c1() / 100d));
                            float.TryParse(size.ToString(), out plusSize);
                            minusSize = plusSize;
                            break;

                        case LabelPosition2.StandardDeviation:
                            size = tickInterval * errorBar.__n4e07408562bedb8b60ce05c1();
                            float.TryParse(size.ToString(), out plusSize);
                            minusSize = plusSize;
                            float meanY = zeroLine - (float)(average / (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * drawRec.Height);
                            errorBar.rcy(new PointF(center.X, meanY), plusSize, minusSize);
                            break;

                        // StandardError uses 1.2 tick intervals when the plot is at least as wide
                        // as it is tall, and 0.8 otherwise.
                        case LabelPosition2.StandardError:
                            if (drawRec.Height <= drawRec.Width)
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

                    if (errorBar.__n7902699be42c8a8e46fbbb45() != LabelPosition2.StandardDeviation)
                    {
                        // The centre moves from the zero line by barTop so the error bar sits at
                        // this segment's far edge. The direction flips with the value's sign and
                        // with the value axis flag.
                        if (valueAxis.__n2c624232cdd221771294dfbb())
                        {
                            if (value < 0d)
                            {
                                center.Y -= barTop;
                            }
                            else
                            {
                                center.Y += barTop;
                            }
                        }
                        else
                        {
                            if (value < 0d)
                            {
                                center.Y += barTop;
                            }
                            else
                            {
                                center.Y -= barTop;
                            }
                        }

                        errorBar.rcy(center, plusSize, minusSize);
                    }
                }

                // This turns the barTop offset into the rectangle's top Y. Example with the flag
                // clear, a positive value and zeroLine 400: 400 - 250 = 150, so the bar spans 150
                // to 250.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    if (value < 0d)
                    {
                        barTop = zeroLine - barTop;
                    }
                    else
                    {
                        barTop = zeroLine + barTop - barHeight;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        barTop = zeroLine + barTop - barHeight;
                    }
                    else
                    {
                        barTop = zeroLine - barTop;
                    }
                }

                if (point.amif().tde())
                {
                    barHeight--;
                }

                RectangleF rec = new RectangleF(left, barTop, barWidth, barHeight + 1f);

                // align up
                if (rec.Y < drawRec.Y)
                {
                    rec.Height = rec.Height - (drawRec.Y - rec.Y);
                    rec.Y = (float)drawRec.Y;
                }
                // align down
                if (rec.Bottom > drawRec.Bottom + 1)
                {
                    rec.Height = rec.Height - (rec.Bottom - drawRec.Bottom);
                }

                // A bar lying wholly outside the plot horizontally gets no entry and no
                // series-line data; otherwise it is trimmed to the plot.
                if (rec.Right >= drawRec.X && rec.Left <= drawRec.Right)
                {
                    // align left
                    if (rec.X < drawRec.X)
                    {
                        rec.Width = rec.Width - (drawRec.X - rec.X);
                        rec.X = (float)drawRec.X;
                    }
                    // align right
                    if (rec.Right > drawRec.Right)
                    {
                        rec.Width = rec.Width - (rec.Right - drawRec.Right);
                    }

                    // A bar is kept only if its trimmed width is at least about a third of
                    // barWidth. For barWidth 40 that means width + 1 >= 13.
                    if (rec.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            ClipToPlotArea(chart, point, rec, zeroLine, valueAxis, drawRec);
                        }

                        object[] entry = new object[5];
                        bool isUp;
                        // The up flag comes from the bar's midpoint relative to the zero line. For
                        // a zero value, which has no direction, it comes from the value axis flag
                        // instead.
                        if (rec.Y + rec.Height / 2f < zeroLine)
                        {
                            isUp = true;
                        }
                        else if (value != 0d)
                        {
                            isUp = false;
                        }
                        else
                        {
                            isUp = !valueAxis.__n2c624232cdd221771294dfbb();
                        }

                        entry[0] = seriesIndex;
                        entry[1] = i;
                        entry[2] = rec;
                        entry[3] = categoryAxis;
                        entry[4] = isUp;

                        // A point with this flag set gets no label entry but can still feed the
                        // series line.
                        if (!point.__n5feceb66ffc86f38d952786c())
                        {
                            elementRec.Add(entry);
                        }

                        // Series-line data is the rectangle followed by the up flag, which is the
                        // order AddSeriesLine reads.
                        if (chartGroup.__neb1e33e8a81b697b75855af6())
                        {
                            currentLine.Add(rec);
                            currentLine.Add(isUp);
                        }
                    }
                }
            }

            // previousLine is passed by ref so AddSeriesLine can replace it with this bar's data.
            AddSeriesLine(chart, chartGroup, ref previousLine, currentLine);
        }

        return elementRec;
    }

    /// <summary>
    /// recoder holds the previous bar and offsetRecoder the current one, each as [RectangleF, bool
    /// up flag]. A segment is drawn only when both hold data and the series flag is set. recoder is
    /// replaced only when the current list is non-empty, so a skipped bar lets the line bridge to
    /// the next drawn bar.
    /// </summary>
    private static void AddSeriesLine(RenderContext2 chart, ChartSeries3 chartGroup, ref ArrayList recoder, ArrayList offsetRecoder)
    {
        if (recoder.Count > 0 && offsetRecoder.Count > 0 && chartGroup.__neb1e33e8a81b697b75855af6())
        {
            var orgRec = (RectangleF) recoder[0];
            var orgStackedOpt = (bool) recoder[1];

            var offsetRec = (RectangleF) offsetRecoder[0];
            var offsetStackedOpt = (bool) offsetRecoder[1];

            PointF start, finish;

            // If the previous bar is to the left, the line runs from its right edge to the current
            // bar's left edge; otherwise, as on a mirrored category axis, it runs from its left
            // edge to the current bar's right edge. Up bars connect at their top and others at
            // their bottom.
            if (orgRec.X < offsetRec.X)
            {
                if (orgStackedOpt == true)
                {
                    start = new PointF(orgRec.Right, orgRec.Top);
                }
                else
                {
                    start = new PointF(orgRec.Right, orgRec.Bottom);
                }

                if (offsetStackedOpt == true)
                {
                    finish = new PointF(offsetRec.Left, offsetRec.Top);
                }
                else
                {
                    finish = new PointF(offsetRec.Left, offsetRec.Bottom);
                }
            }
            else
            {
                if (orgStackedOpt == true)
                {
                    start = new PointF(orgRec.Left, orgRec.Top);
                }
                else
                {
                    start = new PointF(orgRec.Left, orgRec.Bottom);
                }

                if (offsetStackedOpt == true)
                {
                    finish = new PointF(offsetRec.Right, offsetRec.Top);
                }
                else
                {
                    finish = new PointF(offsetRec.Right, offsetRec.Bottom);
                }
            }

            // The two endpoints are passed to the object returned by avkv().
            chartGroup.avkv().__n5feceb66ffc86f38d952786c(start, finish);
        }

        if (offsetRecoder.Count > 0)
        {
            recoder = offsetRecoder;
        }
    }
}
