/*
 * Computes the point paths for one series of a stacked area chart, plus the error bar geometry of
 * its points. It picks the category and value axes for the grouping and derives the pixel row of
 * value zero and the width of each category slot. It then walks the target series and the series
 * stacked just below it (if any), producing a list of points sorted by X for each. Values of every
 * lower series are added in, and error bar extents are handed to the series' error bar object. The
 * per-series point lists go to AppendOutline together with the shared result list, which is
 * returned.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutBuilder
{
    /// <summary>
    /// 求数据点线路
    /// </summary>
    private static ArrayList BuildPointLayout(RenderContext2 context, ChartModel2 model, ChartSeries3 series, Rectangle bounds, float baseline, ChartGrouping grouping)
    {
        // Returned empty when the grouping has no series of the stacked-area type.
        ArrayList result = new ArrayList();
        ChartType_Chart chartType = ChartType_Chart.AreaStacked;
        ChartBuilder builder = model.aghe();
        ChartSeries3 firstSeries = model.aghe().avlw(grouping, chartType);
        if (firstSeries == null)
        {
            return result;
        }

        AxisScale categoryAxis;
        AxisScale valueAxis;
        ArrayList categories;
        // The secondary grouping reads a different pair of axes and a different category source
        // than every other grouping.
        if (grouping == ChartGrouping.Secondary)
        {
            categoryAxis = model.__n6b51d431df5d7f141cbececc();
            valueAxis = model.aghg();
            categories = ChartLayoutHelper2.CollectDescendants(model.aghe().avlv(), model.__n9f14025af0065b30e47e23eb());
        }
        else
        {
            categoryAxis = model.aggz();
            valueAxis = model.aghh();
            categories = ChartLayoutHelper2.CollectDescendants(model.aghe().avlx(), model.__n9f14025af0065b30e47e23eb());
        }

        // zeroY places value zero at the fraction max/(max-min) of the height. For example, min
        // -10, max 30, Y 0, height 200 gives 30/40*200 = 150 in the else branch, measured down
        // from the top. The first branch measures the same distance up from the bottom.
        float zeroY;
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            zeroY = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }

        double axisMin = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double axisMax = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        bool outlineFlag = firstSeries.__n9400f1b21cb527d7fa3d3eab();
        OutlineFormat outline = firstSeries.avkr();
        int categoryCount = categories.Count;
        SeriesRange range = categoryAxis.__n4523540f1504cd17100c4835();
        int rangeMin = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int rangeMax = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int slotCount;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
        {
            slotCount = AxisLabelLayout.paf(range, rangeMax, rangeMin, model.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            slotCount = AxisLabelLayout.paf(range, rangeMax, rangeMin, model.__n9f14025af0065b30e47e23eb());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // For example, width 400 with 4 slots gives 100 pixels per slot.
        double slotWidth = (double)bounds.Width / (double)slotCount;
        ArrayList pointLists = new ArrayList();
        IList stackedSeries = builder.avlw(grouping, new ChartType_Chart[] { chartType });
        ArrayList drawnSeries = new ArrayList();
        // The series' position in stacking order selects the series just beneath it. The points of
        // that lower series are built as well, so the region between the two can be outlined.
        int seriesIndex = builder.avlw(series, grouping, new ChartType_Chart[] { chartType });
        ChartSeries3 previousSeries = null;
        if (seriesIndex > 0)
        {
            previousSeries = builder.avlw(seriesIndex - 1, grouping, new ChartType_Chart[] { chartType });
        }

        if (previousSeries != null)
        {
            drawnSeries.Add(previousSeries);
        }

        drawnSeries.Add(series);

        // Each series in drawnSeries yields one entry in pointLists, so the two lists stay
        // parallel by index.
        for (int s = 0; s < drawnSeries.Count; s++)
        {
            ChartSeries3 current = (ChartSeries3)drawnSeries[s];
            int stackIndex = builder.avlw(current, grouping, new ChartType_Chart[] { chartType });
            int dataIndex = current.avky();
            ArrayList points = new ArrayList();
            // The mean is used only by the standard deviation error bar, and is taken over this
            // series' own values.
            double mean = 0d;
            int averagedCount = 0;
            for (int p = 0; p < categoryCount; p++)
            {
                DataPoint3 point = builder.avlw(dataIndex).avko().aeog(p);
                if (point != null && !point.__n5feceb66ffc86f38d952786c())
                {
                    mean += point.__n3fdba35f04dc8c462986c992();
                    averagedCount++;
                }
            }

            // The sum skips null points and points flagged by this check, and so does the divisor.
            if (averagedCount > 0)
            {
                mean /= averagedCount;
            }

            for (int p = 0; p < categoryCount; p++)
            {
                DataPoint3 dataPoint = builder.avlw(dataIndex).avko().aeog(p);
                // Category entries must print as integers; int.Parse throws FormatException
                // otherwise.
                int row = int.Parse(categories[p].ToString());
                row = AxisLabelLayout.pag(range, row, model.__n9f14025af0065b30e47e23eb());
                int slot = AxisLabelLayout.paf(range, row, rangeMin, model.__n9f14025af0065b30e47e23eb());
                float offset = (float)(slotWidth * slot);
                AxisLabelLayout.paf(range, AxisLabelLayout.pag(categoryAxis.__n4523540f1504cd17100c4835(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), row, model.__n9f14025af0065b30e47e23eb()), row, model.__n9f14025af0065b30e47e23eb());
                if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
                {
                    offset += (float)(slotWidth / 2d);
                }

                float pointX;
                // This branch measures X from the right edge, mirroring the category order.
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    pointX = bounds.X + bounds.Width - offset;
                }
                else
                {
                    pointX = bounds.X + offset;
                }

                // A missing point is pinned to the baseline, and no error bar is produced for it.
                if (dataPoint == null)
                {
                    points.Add(new PointF(pointX, baseline));
                    continue;
                }

                double total = dataPoint.__n3fdba35f04dc8c462986c992();
                // Stacking adds the same category's value from every series with a lower stack
                // index. For example, own value 5 with series below at 10 and 5 gives a total of
                // 20.
                for (int k = 0; k < stackIndex; k++)
                {
                    DataPoint3 below = ((ChartSeries3)stackedSeries[k]).avko().aeog(p);
                    if (below != null)
                    {
                        total += below.__n3fdba35f04dc8c462986c992();
                    }
                }

                // pointY is the total's magnitude scaled to pixels. With total 20, range 40 and
                // height 200, it is 100; from zeroY 150 the else branch yields 150 - 100 = 50.
                // Negative totals go the other way from zeroY.
                float pointY = (float)Math.Abs(total) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    pointY = total <= 0d ? zeroY - pointY : zeroY + pointY;
                }
                else
                {
                    pointY = total <= 0d ? zeroY + pointY : zeroY - pointY;
                }

                PointF location = new PointF(pointX, pointY);
                if (points.Count == 0)
                {
                    points.Add(location);
                }
                else
                {
                    // Inserts before the first point with larger X, keeping the list sorted by X.
                    // Points with equal X keep their arrival order.
                    int n = 0;
                    for (; n < points.Count; n++)
                    {
                        if (points[n] != null && location.X < ((PointF)points[n]).X)
                        {
                            points.Insert(n, location);
                            break;
                        }
                    }

                    if (n == points.Count)
                    {
                        points.Add(location);
                    }
                }

                // Error bars are computed only for the requested series, not for the series below
                // it.
                if (!current.Equals(series))
                {
                    continue;
                }

                DataLabel4 errorBar = series.avki();
                float plus = 0f;
                float minus = 0f;
                if (errorBar == null)
                {
                    continue;
                }

                double length;
                // tickInterval is the pixel distance between value axis ticks. For example, 5
                // ticks over height 200 gives 50; it is 0 with fewer than two ticks, which zeroes
                // the tick-based bar lengths.
                double tickInterval = valueAxis.ahxh.Count > 1 ? (double)bounds.Height / (valueAxis.ahxh.Count - 1) : 0d;
                switch (errorBar.__n7902699be42c8a8e46fbbb45())
                {
                    // Custom reads the plus amount and the minus amount from two separate lists by
                    // category index. An index past the end of a list gives 0.
                    case LabelPosition2.Custom:
                        {
                            double amount = 0d;
                            try
                            {
                                // If conversion throws, the error is logged and amount stays 0.
                                amount = errorBar.__nef2d127de37b942baad06145().Count <= p ? 0d : Convert.ToDouble(errorBar.__nef2d127de37b942baad06145()[p]);
                            }
                            catch (Exception ex) { ErrorLogger.aeqe(ex); }

                            // The amount is divided by the value axis's
                            // __n8527a891e224136950ff32ca() and multiplied by tickInterval. For
                            // example, amount 10, divisor 5 and interval 50 gives 100 pixels.
                            length = tickInterval * (amount / valueAxis.__n8527a891e224136950ff32ca());
                            // The value round-trips through text; if parsing fails, TryParse sets
                            // plus to 0.
                            float.TryParse(length.ToString(), out plus);
                            try
                            {
                                amount = errorBar.__ne7f6c011776e8db7cd330b54().Count > p ? Convert.ToDouble(errorBar.__ne7f6c011776e8db7cd330b54()[p]) : 0d;
                            }
                            catch (Exception ex) { ErrorLogger.aeqe(ex); }

                            length = tickInterval * (amount / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(length.ToString(), out minus);
                            break;
                        }

                    case LabelPosition2.FixedValue:
                        // A fixed value gives symmetric bars of equal length above and below.
                        length = tickInterval * (errorBar.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
                        float.TryParse(length.ToString(), out plus);
                        minus = plus;
                        break;

                    case LabelPosition2.Percentage:
                        // Percentage scales the point's own (unstacked) value by the percent, e.g.
                        // 10 at 20% is treated like 2.
                        length = tickInterval * (dataPoint.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (errorBar.__n4e07408562bedb8b60ce05c1() / 100d));
                        float.TryParse(length.ToString(), out plus);
                        minus = plus;
                        break;

                    case LabelPosition2.StandardDeviation:
                        {
                            length = tickInterval * mean * errorBar.__n4e07408562bedb8b60ce05c1();
                            float.TryParse(length.ToString(), out plus);
                            minus = plus;
                            float meanY = (float)(mean / (axisMax - axisMin) * bounds.Height) - bounds.Y / categoryCount;
                            errorBar.rcy(new PointF(location.X, meanY), plus, minus);
                            break;
                        }

                    case LabelPosition2.StandardError:
                        // Standard error uses a fixed multiple of the tick interval: 1.2 when the
                        // plot is no taller than wide, otherwise 0.8.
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

                if (errorBar.__n7902699be42c8a8e46fbbb45() != LabelPosition2.StandardDeviation)
                {
                    errorBar.rcy(location, plus, minus);
                }
            }

            pointLists.Add(points);
        }

        // result gets no entries in this method itself; it is passed to AppendOutline together
        // with the parallel series and point lists.
        AppendOutline(context, drawnSeries, pointLists, baseline, outlineFlag, outline, result, categoryAxis);
        return result;
    }
}
