/*
 * Lays out the points of one series in a stacked chart where each value is drawn as its share of
 * the column total, together with the series stacked just beneath it. LayoutSeries picks the axis
 * pair for the series' group and hands date category axes to BuildSeries. Otherwise it builds one
 * row of points per chained series, the lower series first, so later rows can reuse earlier ones
 * for gaps. RenderTreeLinks then turns the rows into the returned list.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BranchRenderer
{
    internal static ArrayList LayoutSeries(RenderContext2 sh, ChartModel4 chart,
        ChartModel3 serie, Rectangle rect, float bottom, int n)
    {
        ArrayList list = new ArrayList();
        // With fewer than two categories nothing is laid out and the empty list is returned.
        if (n < 2)
            return list;

        LegendPosition axisGroup = serie.mwh();
        TokenKind axisType = TokenKind.ValueAxis;

        ChartSeries2 categoryAxis;
        ChartSeries2 valueAxis;
        // Primary-group series use one pair of axes and every other group uses the second pair.
        if (axisGroup == LegendPosition.Primary)
        {
            categoryAxis = chart.__n4a44dc15364204a80fe80e90();
            valueAxis = chart.ahcu();
        }
        else
        {
            categoryAxis = chart.ahco();
            valueAxis = chart.ahcv();
        }

        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Date)
            return BuildSeries(sh, chart, serie, rect, bottom, axisGroup);

        // Baseline is the pixel position of zero on the value axis. With value-axis figures 100
        // and 0, the ratio is 100 / (100 - 0) = 1, so the baseline lands a full rect.Height from
        // the edge the flag chooses.
        float baseline;
        if (valueAxis.__n44cb730c420480a0477b505a())
            baseline = rect.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;
        else
            baseline = rect.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;

        SeriesCollection asys = chart.ahcs();
        bool isRaw = serie.__n9400f1b21cb527d7fa3d3eab();
        AxisLabelOptions fillTo = serie.__nef2d127de37b942baad06145();

        // The category axis can override the category count that spaces the x positions, while the
        // loops below still visit n points.
        int categoryCount = n;
        if (categoryAxis.ozo)
            categoryCount = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        // When either flag is set, points sit in the middle of equal slots. Otherwise they sit on
        // slot edges, which needs one gap fewer, with at least one gap. For width 300 and 4
        // categories that gives step 100 and x offsets 1, 101, 201, 301.
        int pointCount;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            pointCount = categoryCount;
        }
        else
        {
            pointCount = categoryCount - 1;
            if (pointCount == 0)
                pointCount = 1;
        }

        double step = (double)rect.Width / (double)pointCount;
        ArrayList stackedRows = new ArrayList();
        IList groupSeries = asys.aryl(axisGroup, new TokenKind[] { axisType });
        // Chain holds the previous series in the same group, if there is one, then this series.
        // Each gets a row in stackedRows, in that order.
        ArrayList chain = new ArrayList();
        int seriesIndex = asys.aryl(serie, axisGroup, new TokenKind[] { axisType });
        ChartModel3 previous = null;
        if (seriesIndex > 0)
            previous = asys.aryl(seriesIndex - 1, axisGroup, new TokenKind[] { axisType });
        if (previous != null)
            chain.Add(previous);
        chain.Add(serie);

        for (int chainIndex = 0; chainIndex < chain.Count; chainIndex++)
        {
            ChartModel3 current = (ChartModel3)chain[chainIndex];
            int currentIndex = asys.aryl(current, axisGroup, new TokenKind[] { axisType });
            int dataIndex = current.mwj();
            ArrayList points = new ArrayList();
            DataPointCollection2 data = asys.aryl(dataIndex).mvy();

            for (int m = 0; m < n; m++)
            {
                DataPoint3 point = data.GetAt(m);
                double xPos = (float)step * m + 1f;
                if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
                    xPos += (float)(step / 2d);

                // This flag on the category axis mirrors x, measuring it from the right edge of
                // rect.
                if (categoryAxis.__n44cb730c420480a0477b505a())
                    xPos = rect.X + rect.Width - xPos;
                else
                    xPos = rect.X + xPos;

                // A missing or flagged point borrows the nearest earlier row's point for the same
                // category, so the stack does not fall to the bottom. Row indexes are mirrored
                // with the axis because rows are filled through InsertPointSorted. The first row
                // has nothing below it and always uses bottom.
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    PointF basePoint = new PointF((float)xPos, bottom);
                    int lowerIndex = categoryAxis.__n44cb730c420480a0477b505a() ? n - 1 - m : m;
                    int prev = chainIndex;
                    while (prev > 0)
                    {
                        if (((ArrayList)stackedRows[prev - 1])[lowerIndex] != null)
                        {
                            basePoint = (PointF)((ArrayList)stackedRows[prev - 1])[lowerIndex];
                            break;
                        }
                        prev--;
                    }

                    if (chainIndex == 0)
                        basePoint = new PointF((float)xPos, bottom);

                    InsertPointSorted(basePoint, points);
                    continue;
                }

                // Total adds this value to the values of all series before it in the group.
                // AbsTotal sums the absolute values of every series in the group. For values 30
                // and 70 with this series second, total is 100 and absTotal is 100.
                double value = point.__n8527a891e224136950ff32ca();
                double total = value;
                double absTotal = 0d;

                for (int k = 0; k < currentIndex; k++)
                {
                    DataPoint3 below = ((ChartModel3)groupSeries[k]).mvy().GetAt(m);
                    if (below != null)
                        total += below.__n8527a891e224136950ff32ca();
                }

                for (int k = 0; k < groupSeries.Count; k++)
                {
                    DataPoint3 other = ((ChartModel3)groupSeries[k]).mvy().GetAt(m);
                    if (other != null)
                        absTotal += Math.Abs(other.__n8527a891e224136950ff32ca());
                }

                // The offset turns total's percentage of absTotal into pixels over the value-axis
                // span. Taking 100% on a span of 100 with height 200 gives 200 px. A zero absTotal
                // leaves the point on the baseline.
                float offset = 0f;
                if (absTotal != 0d)
                    offset = (float)Math.Abs(total) * 100f / (float)absTotal / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;

                // Negative and positive totals move in opposite directions from the baseline, and
                // the value-axis flag swaps those directions.
                if (valueAxis.__n44cb730c420480a0477b505a())
                {
                    if (total <= 0d)
                        offset = baseline - offset;
                    else
                        offset = baseline + offset;
                }
                else
                {
                    if (total <= 0d)
                        offset = baseline + offset;
                    else
                        offset = baseline - offset;
                }

                PointF valuePoint = new PointF((float)xPos, offset);
                InsertPointSorted(valuePoint, points);

                // Error bars are computed only for the requested series, not for the row beneath
                // it.
                if (!current.Equals((object)serie))
                    continue;

                BarSeries errorBars = serie.mvs();
                double plus = 0d;
                double minus = 0d;
                float plusLength = 0f;
                float minusLength = 0f;

                if (errorBars != null)
                {
                    // Custom reads per-category plus and minus values and uses 0 past the end of
                    // either list. Fixed applies one amount both ways. Percentage takes that
                    // amount as a percent of |value|. Any other mode leaves both at 0.
                    switch (errorBars.__ne7f6c011776e8db7cd330b54())
                    {
                        case LabelMode.Custom:
                            if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > m)
                                plus = errorBars.ayli(errorBars.__n4b227777d4dd1fc61c6f884f()[m]);
                            else
                                plus = 0d;

                            if (errorBars.__nef2d127de37b942baad06145().Count > m)
                                minus = errorBars.ayli(errorBars.__nef2d127de37b942baad06145()[m]);
                            else
                                minus = 0d;
                            break;
                        case LabelMode.Fixed:
                            plus = errorBars.__nd4735e3a265e16eee03f5971();
                            minus = plus;
                            break;
                        case LabelMode.Percentage:
                            plus = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    // Error amounts are scaled like the point itself. A fixed 10 with absTotal 200
                    // is 5%, which is 10 px on a span of 100 with height 200.
                    minus = absTotal != 0d ? minus * 100d / absTotal : 0d;
                    plus = absTotal != 0d ? plus * 100d / absTotal : 0d;
                    plusLength = (float)plus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;
                    minusLength = (float)minus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;

                    errorBars.ayli(valuePoint, plusLength, minusLength);
                }
            }

            // Each finished row is stored before the next chain row is laid out, so that row's
            // gaps can look it up.
            stackedRows.Add(points);
        }

        RenderTreeLinks(sh, chain, stackedRows, bottom, isRaw, fillTo, list, categoryAxis, rect);
        return list;
    }
}
