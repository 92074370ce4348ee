/*
 * Turns the values of a 100%-stacked area series into pixel points, attaches error bars to them,
 * and draws the resulting filled areas. CollectSeriesPoints builds one sorted point list for the
 * requested series and, when there is one, for the series just before it in the stack. It then
 * hands both lists to LayoutBranches, which fills the array that is returned. DrawSeries takes
 * such point lists and closes each one down to a baseline to make a filled polygon, collects label
 * anchors and can add drop lines, all inside a clip region. ComputeBounds gives the
 * integer-aligned box around a point array.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct BezierOutline
{
    private static ArrayList CollectSeriesPoints(RenderContext3 context, ChartModel chart, ChartSeries2 series, Rectangle plotArea, float baseline, AxisGroup axisGroup)
    {
        // Result list filled by LayoutBranches at the end; it comes back empty when no base series
        // exists for this axis group and chart type.
        ArrayList arr = new ArrayList();
        ChartType_Chart chartType = ChartType_Chart.Area100PercentStacked;
        ChartBuilder builder = chart.aggy();
        ChartSeries2 base2 = chart.aggy().avlr(axisGroup, chartType);
        if (base2 == null)
        {
            return arr;
        }

        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        ArrayList categories;
        // The secondary group takes its category axis, value axis and category list from one set
        // of members, and every other group from another, so all later scaling follows the chosen
        // pair.
        if (axisGroup == AxisGroup.Secondary)
        {
            categoryAxis = chart.__n6b51d431df5d7f141cbececc();
            valueAxis = chart.agha();
            categories = AxisLabelLayout.CollectDescendants(chart.aggy().avlq(), chart.__n9f14025af0065b30e47e23eb());
        }
        else
        {
            categoryAxis = chart.aggt();
            valueAxis = chart.aghb();
            categories = AxisLabelLayout.CollectDescendants(chart.aggy().avls(), chart.__n9f14025af0065b30e47e23eb());
        }

        // zeroY is the pixel row of value zero, measured up from Bottom or down from Y depending
        // on the flag. Example: Bottom 300, Height 200, range -50..50 gives 300 - 50/100*200 =
        // 200, the middle row.
        float zeroY;
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            zeroY = plotArea.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
        }
        else
        {
            zeroY = plotArea.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
        }

        double minValue = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double maxValue = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        bool stacked = base2.__n9400f1b21cb527d7fa3d3eab();
        AxisOwner place2 = base2.avkm();
        int categoryCount = categories.Count;
        PairedIndex pairedIndex = categoryAxis.__n4523540f1504cd17100c4835();
        int minIndex = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maxIndex = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        // When either flag is set, one extra slot is reserved and points are later shifted half a
        // slot to sit centered. Otherwise the count is raised to at least 1 so slotWidth stays
        // finite.
        int slotCount;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
        {
            slotCount = ChartLabelLayout.pac(pairedIndex, maxIndex, minIndex, chart.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            slotCount = ChartLabelLayout.pac(pairedIndex, maxIndex, minIndex, chart.__n9f14025af0065b30e47e23eb());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)plotArea.Width / (double)slotCount;
        ArrayList idx3 = new ArrayList();
        IList stackSeries = builder.avlr(axisGroup, new ChartType_Chart[] { chartType });
        ArrayList idx2 = new ArrayList();
        // idx2 holds the previous stack member first and then the series itself, and idx3 gets
        // their point lists in that same order, so LayoutBranches can pair each series with its
        // list by position.
        int seriesIndex = builder.avlr(series, axisGroup, new ChartType_Chart[] { chartType });
        ChartSeries2 previous = null;
        if (seriesIndex > 0)
        {
            previous = builder.avlr(seriesIndex - 1, axisGroup, new ChartType_Chart[] { chartType });
        }
        if (previous != null)
        {
            idx2.Add(previous);
        }
        idx2.Add(series);

        for (int num12 = 0; num12 < idx2.Count; num12++)
        {
            ChartSeries2 current = (ChartSeries2)idx2[num12];
            // stackCount is the position of current within the stack. The first stackCount entries
            // of stackSeries are added to each point's own value to get its cumulative height.
            int stackCount = builder.avlr(current, axisGroup, new ChartType_Chart[] { chartType });
            int seriesKey = current.avkt();
            ArrayList list = new ArrayList();

            // Population mean and standard deviation over all categories, both divided by
            // categoryCount. A null or flagged point is skipped in the mean but counts as 0 in the
            // deviation. Example: values 2, 4, 6 give mean 4 and deviation sqrt(8/3), about 1.63.
            double mean = 0d;
            for (int num13 = 0; num13 < categoryCount; num13++)
            {
                DataPoint obj = builder.avlr(seriesKey).avkj().aeoa(num13);
                if (obj != null && !obj.__n5feceb66ffc86f38d952786c())
                {
                    mean += obj.__n3fdba35f04dc8c462986c992();
                }
            }
            mean /= categoryCount;
            double deviation = 0d;
            for (int num13 = 0; num13 < categoryCount; num13++)
            {
                DataPoint obj = builder.avlr(seriesKey).avkj().aeoa(num13);
                double objValue = (obj != null && !obj.__n5feceb66ffc86f38d952786c()) ? obj.__n3fdba35f04dc8c462986c992() : 0d;
                deviation += (objValue - mean) * (objValue - mean);
            }
            deviation = Math.Sqrt(deviation / categoryCount);

            for (int num13 = 0; num13 < categoryCount; num13++)
            {
                DataPoint point = builder.avlr(seriesKey).avkj().aeoa(num13);
                // Category entries must be integer text or int.Parse throws. The row is mapped
                // through pad and pac to a slot index. Example: slotWidth 50 and slot 3 give
                // offset 150, or 175 when centered.
                int row = int.Parse(categories[num13].ToString());
                row = ChartLabelLayout.pad(pairedIndex, row, chart.__n9f14025af0065b30e47e23eb());
                int slot = ChartLabelLayout.pac(pairedIndex, row, minIndex, chart.__n9f14025af0065b30e47e23eb());
                float offset = (float)(slotWidth * slot);
                ChartLabelLayout.pac(pairedIndex, ChartLabelLayout.pad(categoryAxis.__n4523540f1504cd17100c4835(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), row, chart.__n9f14025af0065b30e47e23eb()), row, chart.__n9f14025af0065b30e47e23eb());
                if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
                {
                    offset += (float)(slotWidth / 2d);
                }

                float pointX;
                // When this flag is set, x is counted leftward from the right edge of the plot
                // area.
                if (!categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    pointX = plotArea.X + offset;
                }
                else
                {
                    pointX = plotArea.X + plotArea.Width - offset;
                }

                // A missing point sits on the baseline, is appended without the sorted insert
                // below, and gets no error bar.
                if (point == null)
                {
                    list.Add(new PointF(pointX, baseline));
                    continue;
                }

                // total is this point's value plus those of the series below it at the same
                // category.
                double total = point.__n3fdba35f04dc8c462986c992();
                for (int j = 0; j < stackCount; j++)
                {
                    DataPoint below = ((ChartSeries2)stackSeries[j]).avkj().aeoa(num13);
                    if (below != null)
                    {
                        total += below.__n3fdba35f04dc8c462986c992();
                    }
                }

                double sum = 0d;
                // The divisor is the sum of absolute values across the whole stack, so the top of
                // the stack reaches 100. If every value is zero or missing, the sum is zero and
                // the share is taken as zero.
                for (int j = 0; j < stackSeries.Count; j++)
                {
                    DataPoint other = ((ChartSeries2)stackSeries[j]).avkj().aeoa(num13);
                    if (other != null)
                    {
                        sum += Math.Abs(other.__n3fdba35f04dc8c462986c992());
                    }
                }

                // The share of the stack in percent is scaled by the value axis span. Example:
                // total 30, sum 60, axis 0..100, Height 200 gives 50% and 100 px from zeroY. Sign
                // and axis flag then pick the direction.
                float pointY = sum == 0d ? 0f : (float)Math.Abs(total) * 100f / (float)sum / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    pointY = total <= 0d ? zeroY - pointY : zeroY + pointY;
                }
                else
                {
                    pointY = total <= 0d ? zeroY + pointY : zeroY - pointY;
                }

                // The location goes before the first entry with a larger X, or at the end, so
                // computed points stay in ascending X and equal X values keep their arrival order.
                PointF location = new PointF(pointX, pointY);
                if (list.Count == 0)
                {
                    list.Add(location);
                }
                else
                {
                    int pos = 0;
                    while (pos < list.Count)
                    {
                        if (list[pos] != null && location.X < ((PointF)list[pos]).X)
                        {
                            list.Insert(pos, location);
                            break;
                        }
                        pos++;
                    }
                    if (pos == list.Count)
                    {
                        list.Add(location);
                    }
                }

                // Only the requested series gets error bars; the previous series contributes its
                // outline alone.
                if (!current.Equals(series))
                {
                    continue;
                }

                SeriesFormat errorBars = series.avkd();
                float plus = 0f;
                float minus = 0f;
                if (errorBars == null)
                {
                    continue;
                }

                // Each case turns a data amount into pixels as Height / max(ahxb.Count - 1, 1) *
                // amount / __n8527a891e224136950ff32ca(). If float.TryParse fails, plus or minus
                // becomes 0.
                double barValue;
                switch (errorBars.__n7902699be42c8a8e46fbbb45())
                {
                    // Plus and minus come from two per-category lists; an index past a list's end
                    // gives 0. If a conversion throws, the error is logged and barValue keeps its
                    // earlier value, which is the plus amount when the minus conversion fails.
                    case TabStop.Custom:
                        barValue = 0d;
                        try
                        {
                            barValue = errorBars.__nef2d127de37b942baad06145().Count > num13
                                ? Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[num13])
                                : 0d;
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.aepy(ex);
                        }
                        float.TryParse(((double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * (barValue / valueAxis.__n8527a891e224136950ff32ca())).ToString(), out plus);
                        try
                        {
                            barValue = errorBars.__ne7f6c011776e8db7cd330b54().Count <= num13
                                ? 0d
                                : Convert.ToDouble(errorBars.__ne7f6c011776e8db7cd330b54()[num13]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.aepy(ex);
                        }
                        float.TryParse(((double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * (barValue / valueAxis.__n8527a891e224136950ff32ca())).ToString(), out minus);
                        break;
                    case TabStop.FixedValue:
                        float.TryParse(((double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * (errorBars.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca())).ToString(), out plus);
                        minus = plus;
                        break;
                    // The percentage is taken of the point's own value, not of the stacked total
                    // or its 100% share.
                    case TabStop.Percentage:
                        float.TryParse(((double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * (point.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (errorBars.__n4e07408562bedb8b60ce05c1() / 100d))).ToString(), out plus);
                        minus = plus;
                        break;
                    // This bar is drawn here, centered on the series mean rather than on the
                    // point, which is why the call after the switch skips this type.
                    case TabStop.StandardDeviation:
                        float.TryParse(((double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * (deviation * errorBars.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca())).ToString(), out plus);
                        minus = plus;
                        float meanOffset = (float)(mean / (maxValue - minValue) * plotArea.Height);
                        float meanY = valueAxis.__n2c624232cdd221771294dfbb() ? zeroY + meanOffset : zeroY - meanOffset;
                        errorBars.rcv(new PointF(location.X, meanY), plus, minus);
                        break;
                    // The length is a fixed multiple of one vertical unit, 1.2 when the plot is at
                    // least as wide as tall and 0.8 otherwise, independent of the data.
                    case TabStop.StandardError:
                        if (plotArea.Height <= plotArea.Width)
                        {
                            plus = (float)((double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * 1.2);
                        }
                        else
                        {
                            plus = (float)((double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * 0.8);
                        }
                        minus = plus;
                        break;
                }

                if (errorBars.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
                {
                    errorBars.rcv(location, plus, minus);
                }
            }

            idx3.Add(list);
        }

        // LayoutBranches receives both series with their point lists and fills arr.
        LayoutBranches(context, idx2, idx3, baseline, stacked, place2, arr, categoryAxis);
        return arr;
    }

    /// <summary>
    /// Empty input yields (0, 0, 1, 1). Left and top are truncated toward zero, and width and
    /// height are rounded up from those truncated edges with a minimum of 1. Example: X from 2.7 to
    /// 5.2 gives left 2 and width ceil(3.2) = 4.
    /// </summary>
    internal static RectangleF ComputeBounds(PointF[] points)
    {
        float num18 = 0f;
        float num19 = 0f;
        float num20 = 0f;
        float num21 = 0f;
        if (points.Length > 0)
        {
            PointF point2 = points[0];
            num18 = point2.X;
            num19 = point2.X;
            num20 = point2.Y;
            num21 = point2.Y;
        }
        int i;
        for (i = 1; i < points.Length; i++)
        {
            PointF pointF2 = points[i];
            if (pointF2.X < num18)
            {
                num18 = pointF2.X;
            }
            if (pointF2.X > num19)
            {
                num19 = pointF2.X;
            }
            if (pointF2.Y < num20)
            {
                num20 = pointF2.Y;
            }
            if (pointF2.Y > num21)
            {
                num21 = pointF2.Y;
            }
        }
        float num2 = (int)num18;
        float num3 = (int)num20;
        float num4 = (int)Math.Ceiling((double)(num19 - num2));
        if (num4 == 0f)
        {
            num4 = 1f;
        }
        float num5 = (int)Math.Ceiling((double)(num21 - num3));
        if (num5 == 0f)
        {
            num5 = 1f;
        }
        return new RectangleF(num2, num3, num4, num5);
    }

    private static void DrawSeries(RenderContext3 context, ChartSeries2 series, IList pointLists, float baseline, bool showDropLines, AxisOwner dropLines, ArrayList labelAnchors, AxisScale2 axis, Rectangle plotArea)
    {
        // The clip starts one pixel below the plot top and reaches one pixel past its bottom. The
        // graphics state saved here is handed back at the end, so the clip does not leak to later
        // drawing.
        Rectangle clip = new Rectangle(plotArea.X, plotArea.Y + 1, plotArea.Width, plotArea.Height + 1);
        GraphicsState state = context.__n4b227777d4dd1fc61c6f884f();
        context.__ne7f6c011776e8db7cd330b54();
        context.__n4e07408562bedb8b60ce05c1(clip);

        for (int c = 0; c < pointLists.Count; c++)
        {
            ArrayList points = (ArrayList)pointLists[c];
            // Lists with fewer than two points are skipped, since they cannot enclose an area.
            if (points.Count < 2)
            {
                continue;
            }

            PointF first = (PointF)points[0];
            // A segment from the first point straight down to the baseline goes to the same avkf()
            // object that later gets the outline path.
            series.avkf().__n5feceb66ffc86f38d952786c(first.X, first.Y, first.X, baseline);
            // The polygon runs forward through the points and back along their baseline
            // projections. Example: A, B, C becomes A, B, C, C', B', A', one closed band.
            PointF[] array = new PointF[2 * points.Count];
            for (int k = 0; k < points.Count; k++)
            {
                PointF value = (PointF)points[k];
                array[k] = value;
                array[array.Length - 1 - k] = new PointF(value.X, baseline);
                // Each anchor records series key, point index, the midpoint between the point and
                // the baseline, and the axis.
                labelAnchors.Add(new object[]
                {
                    series.avkt(),
                    k,
                    new PointF(value.X, (value.Y + array[array.Length - 1 - k].Y) / 2f),
                    axis
                });
            }

            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(array);
            // The same path is given first to avkg() and then to avkf().
            series.avkg().__n5feceb66ffc86f38d952786c(path);
            series.avkf().__n5feceb66ffc86f38d952786c(path);
        }

        // Drop lines are drawn only for interior points; the first and last of each list are left
        // out.
        if (showDropLines)
        {
            for (int n = 0; n < pointLists.Count; n++)
            {
                ArrayList points = (ArrayList)pointLists[n];
                for (int k = 1; k < points.Count - 1; k++)
                {
                    PointF point = (PointF)points[k];
                    dropLines.__n5feceb66ffc86f38d952786c(point.X, point.Y, point.X, baseline);
                }
            }
        }

        context.__n5feceb66ffc86f38d952786c(state);
    }
}
