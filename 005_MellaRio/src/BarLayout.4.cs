/*
 * Lays out stacked chart series in pixel space. LayoutColumns and LayoutMultiLevelColumns turn
 * each category's value into a point whose height adds the same-sign values of series earlier in
 * the stack. LayoutRangeBars turns each value into a rectangle sized as its percentage of the
 * absolute total across its group. All three measure from a zero line derived from the value axis
 * and the plot rectangle, and LayoutColumns and LayoutRangeBars hand off to another path when the
 * category axis reports SelectionMode2.Value2. Along the way they pass error-bar origins and
 * lengths, drop lines, hi-low lines and up/down bar rectangles to the series' own objects and
 * helper renderers, then return an ArrayList of object arrays that describe each laid-out point.
 * The methods here are static and work only through their parameters and locals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal partial struct BarLayout
{
    /// <summary>
    /// Builds one PointF per category for `series` on an evenly divided category axis, stacking
    /// each value on the same-sign values of the series before it. When up/down bars or hi-low
    /// lines are enabled, it also collects points for the other stacked series so those markers can
    /// span them. It returns object[] { seriesIndex, categoryIndex, PointF, categoryAxis } for each
    /// non-empty point of `series` only. `categoryCount` bounds the per-category loops, while the
    /// segment count that sets the spacing may come from the category axis instead.
    /// </summary>
    internal static ArrayList LayoutColumns(IGraphicsCanvas canvas, ChartSeries series, Rectangle plotArea, float bottomY, int categoryCount)
    {
        ChartArea chartArea = series.method_2();
        ChartKind[] keys = new ChartKind[] { ChartKind.const_38, ChartKind.const_41 };
        AccessLevel axisGroup = series.method_22();
        ChartAxis categoryAxis;
        ChartAxis valueAxis;
        // Axis group AccessLevel.Value0 takes its axes from chartArea.method_1 and method_9; every
        // other group uses method_2 and method_10.
        if (axisGroup == AccessLevel.Value0)
        {
            categoryAxis = chartArea.method_1();
            valueAxis = chartArea.method_9();
        }
        else
        {
            categoryAxis = chartArea.method_2();
            valueAxis = chartArea.method_10();
        }
        // In this axis mode, positions come from parsed category values rather than an even split,
        // so the whole layout is done by LayoutMultiLevelColumns and nothing below runs.
        if (categoryAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
        {
            return BarLayout.LayoutMultiLevelColumns(canvas, series, plotArea, bottomY);
        }
        // zeroY is the pixel row where a value of zero sits: the plot height is scaled by __nd3d…
        // over the span (__nd3d… minus __n56e…). For example, with Y = 10, Height = 300, __nd3d… =
        // 100 and __n56e… = -50, the normal branch gives 10 + 100/150·300 = 210. The reversed
        // branch measures from Bottom = 310 and gives 310 − 200 = 110.
        float zeroY = 0f;
        if (!valueAxis.__n7031245003a5041e8b66955c())
        {
            zeroY = (float)plotArea.Y + (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height;
        }
        else
        {
            zeroY = (float)plotArea.Bottom - (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height;
        }
        SeriesCollection seriesCollection = chartArea.method_7();
        // The series' __n3881… result is divided by 100, so 150 becomes 1.5. It is used only for
        // the width of up/down bars.
        float gapWidth = series.__n3881cb4abec8244bb9f1f261() / 100f;
        bool showDropLines = series.__n1c9be2ad2374a9c64c0c951e();
        ChartGridLines dropLines = series.method_14();
        ChartGridLines hiLowLines = series.method_15();
        BarShape upBars = series.method_17();
        BarShape downBars = series.method_18();
        ArrayList result = new ArrayList();
        int segmentCount = 0;
        int pointCount = categoryCount;
        // When bool_12 is set, the spacing count comes from the category axis's __nd3d… value,
        // truncated to int, instead of categoryCount.
        if (categoryAxis.bool_12)
        {
            pointCount = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
        }
        // If neither flag is set, points sit on segment boundaries, so n points need n − 1
        // segments, with a floor of 1 so that a single point does not divide by zero. Otherwise
        // each point gets its own segment and is centred in it later. With 5 points and a
        // 400-pixel width this gives 100 or 80 pixels per segment.
        if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chartArea.__n0af72d3f56f39a01b652fd81())
        {
            segmentCount = pointCount - 1;
            if (segmentCount == 0)
            {
                segmentCount = 1;
            }
        }
        else
        {
            segmentCount = pointCount;
        }
        double categoryWidth = (double)plotArea.Width / (double)segmentCount;
        // allSeriesPoints holds one list per processed series, each indexed by category with null
        // for gaps. currentSeriesPoints holds the same for `series` alone and goes to
        // ConnectorRenderer at the end.
        ArrayList allSeriesPoints = new ArrayList();
        ArrayList currentSeriesPoints = new ArrayList();
        // The stack order is the order of this list: for any series, entries 0..stackIndex−1 are
        // the ones whose values are added beneath it.
        IList stackedSeries = seriesCollection.method_21(axisGroup, keys);
        for (int i = 0; i < stackedSeries.Count; i++)
        {
            ChartSeries other = (ChartSeries)stackedSeries[i];
            int stackIndex = seriesCollection.method_23(other, axisGroup, keys);
            int seriesIndex = other.method_30();
            // When chartArea.method_36() is true, only `series` itself is laid out. This also
            // means the cross-series pass below never runs.
            if (!chartArea.method_36() || other.Equals(series))
            {
                // Other series are needed only for the up/down bar and hi-low line pass, which is
                // gated by these same two flags, so without them only `series` is processed.
                if (series.__n23babd11e932617e38103663() || series.__ndb2a47a4184e4a96613dc187() || other.Equals(series))
                {
                    ArrayList seriesPoints = new ArrayList();
                    DataPointCollection dataPoints = other.method_11();
                    for (int index = 0; index < categoryCount; index++)
                    {
                        DataPoint dataPoint = dataPoints.method_1(index);
                        // A null or imethod_2 point still adds a null placeholder, so that entry m
                        // of every list stays aligned with category m in the pass over
                        // allSeriesPoints.
                        if (dataPoint != null && !dataPoint.imethod_2())
                        {
                            // X is categoryWidth × index plus 1, shifted by half a segment in
                            // centred mode, then mirrored when the category axis is reversed. For
                            // example, with width 80 and index 2: 161, then 201 when centred; on a
                            // plot with X = 20 and Width = 400 that becomes 221, or 20 + 400 − 201
                            // = 219 when reversed.
                            double x = (float)categoryWidth * index + 1f;
                            if (categoryAxis.__n3f0903e7038c3d6a89ebfffa() || chartArea.__n0af72d3f56f39a01b652fd81())
                            {
                                x += (float)(categoryWidth / 2.0);
                            }
                            if (categoryAxis.__n7031245003a5041e8b66955c())
                            {
                                x = (double)plotArea.X + (double)plotArea.Width - x;
                            }
                            else
                            {
                                x = (double)plotArea.X + x;
                            }
                            double value = dataPoint.__na85700f27edee9e1be1fc1c1();
                            double stackedValue = value;
                            // Positive and negative values stack separately. A value of 0 or more
                            // adds only the positive values below it, and a negative value adds
                            // only the values of 0 or less below it. With earlier values 3, −2 and
                            // 5, a value of 4 stacks to 12 and a value of −1 stacks to −3.
                            if (value >= 0.0)
                            {
                                for (int k = 0; k < stackIndex; k++)
                                {
                                    DataPoint below = ((ChartSeries)stackedSeries[k]).method_11().method_1(index);
                                    if (below != null)
                                    {
                                        double belowValue = below.__na85700f27edee9e1be1fc1c1();
                                        if (belowValue > 0.0)
                                        {
                                            stackedValue += belowValue;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                for (int l = 0; l < stackIndex; l++)
                                {
                                    DataPoint below = ((ChartSeries)stackedSeries[l]).method_11().method_1(index);
                                    if (below != null)
                                    {
                                        double belowValue = below.__na85700f27edee9e1be1fc1c1();
                                        if (belowValue <= 0.0)
                                        {
                                            stackedValue += belowValue;
                                        }
                                    }
                                }
                            }
                            // barEnd is first the stacked magnitude converted to pixels with the
                            // same scale as zeroY. For example, 12 over a span of 150 on a
                            // 300-pixel plot gives 24. The sign of the raw value decides below
                            // which way it is applied.
                            float barEnd = (float)Math.Abs(stackedValue) / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height;
                            DataLabel2 errorBars = series.method_5();
                            // Error bars come from `series`, not `other`, and are set up only
                            // while laying out `series` itself and when their __ne05… result is
                            // not AuthScheme.Value2.
                            if (errorBars != null && errorBars.__ne05ce462bf969b02c6032dad() != AuthScheme.Value2 && other.Equals(series))
                            {
                                PointF errorOrigin = new PointF((float)x, zeroY);
                                double plusValue = 0.0;
                                double minusValue = 0.0;
                                float plusLength = 0f;
                                float minusLength = 0f;
                                if (errorBars != null)
                                {
                                    // NodeKind3.Value0 reads per-point plus and minus amounts from
                                    // two lists through method_3, and uses 0 where a list is
                                    // shorter than the index. Value1 uses one fixed amount for
                                    // both. Value2 takes that amount as a percentage of the
                                    // unstacked |value|, so 10 with a value of 40 gives 4. Any
                                    // other mode leaves both at 0.
                                    switch (errorBars.__n15afb8c282ceb822a70985bd())
                                    {
                                        case NodeKind3.Value0:
                                            if (errorBars.__n2766e60a59bd7d5e6080c40e().Count > index)
                                            {
                                                plusValue = errorBars.method_3(errorBars.__n2766e60a59bd7d5e6080c40e()[index]);
                                            }
                                            else
                                            {
                                                plusValue = 0.0;
                                            }
                                            if (errorBars.__nb5eaf72f420fd39c5074ef2c().Count > index)
                                            {
                                                minusValue = errorBars.method_3(errorBars.__nb5eaf72f420fd39c5074ef2c()[index]);
                                            }
                                            else
                                            {
                                                minusValue = 0.0;
                                            }
                                            break;
                                        case NodeKind3.Value1:
                                            plusValue = (double)errorBars.__nfe1efa6701e9c6ed86da6152();
                                            minusValue = plusValue;
                                            break;
                                        case NodeKind3.Value2:
                                            plusValue = (double)errorBars.__nfe1efa6701e9c6ed86da6152() * Math.Abs(value) / 100.0;
                                            minusValue = plusValue;
                                            break;
                                    }
                                    plusLength = (float)plusValue / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height;
                                    minusLength = (float)minusValue / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height;
                                    // The error-bar origin starts at zeroY and moves to the bar's
                                    // end. On a normal axis positive values move up, by
                                    // subtracting, and negative values move down; a reversed axis
                                    // flips this. The same rule turns barEnd into an absolute Y
                                    // below.
                                    if (!valueAxis.__n7031245003a5041e8b66955c())
                                    {
                                        if (value < 0.0)
                                        {
                                            errorOrigin.Y += barEnd;
                                        }
                                        else
                                        {
                                            errorOrigin.Y -= barEnd;
                                        }
                                    }
                                    else if (value < 0.0)
                                    {
                                        errorOrigin.Y -= barEnd;
                                    }
                                    else
                                    {
                                        errorOrigin.Y += barEnd;
                                    }
                                }
                                if (other.Equals(series))
                                {
                                    errorBars.method_0(errorOrigin, plusLength, minusLength);
                                }
                            }
                            if (!valueAxis.__n7031245003a5041e8b66955c())
                            {
                                if (value < 0.0)
                                {
                                    barEnd = zeroY + barEnd;
                                }
                                else
                                {
                                    barEnd = zeroY - barEnd;
                                }
                            }
                            else if (value < 0.0)
                            {
                                barEnd = zeroY - barEnd;
                            }
                            else
                            {
                                barEnd = zeroY + barEnd;
                            }
                            PointF point = new PointF((float)x, barEnd);
                            seriesPoints.Add(point);
                            // Only `series` draws a drop line, from its point straight down to
                            // bottomY, and adds entries to currentSeriesPoints and result. Other
                            // series only feed allSeriesPoints.
                            if (other.Equals(series))
                            {
                                if (showDropLines)
                                {
                                    dropLines.method_12((float)x, barEnd, (float)x, bottomY);
                                }
                                currentSeriesPoints.Add(point);
                                result.Add(new object[] { seriesIndex, index, point, categoryAxis });
                            }
                        }
                        else
                        {
                            seriesPoints.Add(null);
                            if (other.Equals(series))
                            {
                                currentSeriesPoints.Add(null);
                            }
                        }
                    }
                    // The count includes null placeholders, so two categories with one empty still
                    // pass this check.
                    if (other.Equals(series) && seriesPoints.Count > 1)
                    {
                        BarLayout.DrawSmoothedLine(canvas, series, seriesPoints, plotArea);
                    }
                    allSeriesPoints.Add(seriesPoints);
                }
            }
        }
        // For each category, the points of all collected series are scanned to find the largest
        // and smallest Y for the hi-low line and the first and last series' Y for the up/down bar.
        if (!chartArea.method_36())
        {
            for (int m = 0; m < categoryCount; m++)
            {
                bool hasMax = false;
                bool hasMin = false;
                float maxY = 0f;
                float minY = 0f;
                float x = 0f;
                bool hasFirst = false;
                bool hasLast = false;
                float firstY = 0f;
                float lastY = 0f;
                for (int n = 0; n < allSeriesPoints.Count; n++)
                {
                    ArrayList seriesPoints = (ArrayList)allSeriesPoints[n];
                    if (seriesPoints.Count > m && seriesPoints[m] != null)
                    {
                        PointF point = (PointF)seriesPoints[m];
                        x = point.X;
                        // The minimum is recorded only once a second point exists, so a category
                        // with a single point draws no hi-low line. For Ys of 50, 80 and 30 the
                        // result is maxY 80 and minY 30. Note that maxY is the larger pixel Y,
                        // which is lower on screen.
                        if (!hasMax)
                        {
                            maxY = point.Y;
                            hasMax = true;
                        }
                        else if (!hasMin)
                        {
                            if (maxY < point.Y)
                            {
                                minY = maxY;
                                maxY = point.Y;
                                hasMin = true;
                            }
                            else
                            {
                                minY = point.Y;
                                hasMin = true;
                            }
                        }
                        else
                        {
                            if (maxY < point.Y)
                            {
                                maxY = point.Y;
                            }
                            if (minY > point.Y)
                            {
                                minY = point.Y;
                            }
                        }
                        // firstY comes only from the first list and lastY only from the last list.
                        // If there is only one list, or either of them holds null at this
                        // category, no up/down bar is drawn. x is the X of the last non-null point
                        // seen.
                        if (n == 0)
                        {
                            firstY = point.Y;
                            hasFirst = true;
                        }
                        else if (n == allSeriesPoints.Count - 1)
                        {
                            lastY = point.Y;
                            hasLast = true;
                        }
                    }
                }
                if (series.__ndb2a47a4184e4a96613dc187() && hasMax && hasMin)
                {
                    hiLowLines.method_12(x, maxY, x, minY);
                }
                if (series.__n23babd11e932617e38103663() && hasFirst && hasLast)
                {
                    // The bar width is the segment width divided by 1 + gapWidth and truncated;
                    // for example, 80 / 2.5 gives 32. The rectangle is centred on x and spans from
                    // firstY to lastY. If firstY is at or above lastY on screen, downBars is used,
                    // otherwise upBars.
                    int barWidth = (int)(categoryWidth / (1f + gapWidth));
                    RectangleF barRect = default(RectangleF);
                    if (firstY <= lastY)
                    {
                        barRect.Width = (float)barWidth;
                        barRect.Height = lastY - firstY;
                        barRect.X = x - barRect.Width / 2f;
                        barRect.Y = firstY;
                        BarLayout.FitTitleBounds(canvas, downBars, barRect);
                    }
                    else
                    {
                        barRect.Width = (float)barWidth;
                        barRect.Height = firstY - lastY;
                        barRect.X = x - barRect.Width / 2f;
                        barRect.Y = lastY;
                        BarLayout.FitTitleBounds(canvas, upBars, barRect);
                    }
                }
            }
        }
        // Both error-bar objects of `series` are drawn once, after every point has passed its
        // origin and lengths through method_0 above.
        DrawingUtilities.DrawErrorBars(canvas, series.method_5(), series.method_24(), plotArea);
        DrawingUtilities.DrawErrorBars(canvas, series.method_6(), series.method_24(), plotArea);
        if (!chartArea.method_36())
        {
            ConnectorRenderer.smethod_1(canvas, series, currentSeriesPoints, plotArea);
        }
        return result;
    }

    /// <summary>
    /// Does the same stacking, error-bar, drop-line, hi-low and up/down bar work as LayoutColumns,
    /// but places each point by its parsed category value measured in baseUnit intervals from the
    /// axis start, rather than by its index. The category list comes from
    /// SeriesValueHelper.smethod_84, and its Count replaces the caller's categoryCount. Each
    /// entry's ToString() must parse as an int, or int.Parse throws FormatException.
    /// </summary>
    private static ArrayList LayoutMultiLevelColumns(IGraphicsCanvas canvas, ChartSeries series, Rectangle plotArea, float bottomY)
    {
        ChartArea chartArea = series.method_2();
        ChartKind[] keys = new ChartKind[] { ChartKind.const_38, ChartKind.const_41 };
        AccessLevel axisGroup = series.method_22();
        SeriesCollection seriesCollection = chartArea.method_7();
        float gapWidth = series.__n3881cb4abec8244bb9f1f261() / 100f;
        ChartAxis categoryAxis;
        ChartAxis valueAxis;
        ArrayList categories;
        if (axisGroup == AccessLevel.Value0)
        {
            categoryAxis = chartArea.method_1();
            valueAxis = chartArea.method_9();
            categories = SeriesValueHelper.smethod_84(chartArea.method_7().method_0(), chartArea.__nc9921ec50396ad7d9aecf10f());
        }
        else
        {
            categoryAxis = chartArea.method_2();
            valueAxis = chartArea.method_10();
            categories = SeriesValueHelper.smethod_84(chartArea.method_7().method_2(), chartArea.__nc9921ec50396ad7d9aecf10f());
        }
        float zeroY = 0f;
        if (!valueAxis.__n7031245003a5041e8b66955c())
        {
            zeroY = (float)plotArea.Y + (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height;
        }
        else
        {
            zeroY = (float)plotArea.Bottom - (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height;
        }
        bool showDropLines = series.__n1c9be2ad2374a9c64c0c951e();
        ChartGridLines dropLines = series.method_14();
        ChartGridLines hiLowLines = series.method_15();
        BarShape upBars = series.method_17();
        BarShape downBars = series.method_18();
        int categoryCount = categories.Count;
        // The axis bounds are truncated to int before being passed to AxisIntervalMath, so
        // fractional bounds lose their fractional part.
        RankTier baseUnit = categoryAxis.__n02c48cb5daf7fcc504965c5f();
        int axisMin = (int)categoryAxis.__n56e1a10eef361a7de3ba7295();
        int axisMax = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
        int segmentCount = 0;
        // The segment count is the number of baseUnit intervals between the bounds from
        // smethod_32, with a floor of 1. Centred mode adds one extra interval instead, so that the
        // last category has room for its half-segment shift.
        if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chartArea.__n0af72d3f56f39a01b652fd81())
        {
            segmentCount = AxisIntervalMath.smethod_32(baseUnit, axisMax, axisMin, chartArea.__nc9921ec50396ad7d9aecf10f());
            if (segmentCount == 0)
            {
                segmentCount = 1;
            }
        }
        else
        {
            segmentCount = AxisIntervalMath.smethod_32(baseUnit, axisMax, axisMin, chartArea.__nc9921ec50396ad7d9aecf10f()) + 1;
        }
        // unitWidth is the pixel width of one interval; for example, a 400-pixel plot with 20
        // intervals gives 20.
        double unitWidth = (double)plotArea.Width / (double)segmentCount;
        // categoryWidth is overwritten for every laid-out point, so all up/down bars below use the
        // width computed for the last one.
        float categoryWidth = 0f;
        ArrayList result = new ArrayList();
        ArrayList allSeriesPoints = new ArrayList();
        ArrayList currentSeriesPoints = new ArrayList();
        IList stackedSeries = seriesCollection.method_21(axisGroup, keys);
        for (int i = 0; i < stackedSeries.Count; i++)
        {
            ChartSeries other = (ChartSeries)stackedSeries[i];
            if (!chartArea.method_36() || other.Equals(series))
            {
                if (series.__n23babd11e932617e38103663() || series.__ndb2a47a4184e4a96613dc187() || other.Equals(series))
                {
                    int stackIndex = seriesCollection.method_23(other, axisGroup, keys);
                    int seriesIndex = other.method_30();
                    ArrayList seriesPoints = new ArrayList();
                    for (int index = 0; index < categoryCount; index++)
                    {
                        DataPoint dataPoint = other.method_11().method_1(index);
                        if (dataPoint != null && !dataPoint.imethod_2())
                        {
                            // The category value is adjusted by smethod_35, and its interval count
                            // from axisMin sets the offset. For example, with unitWidth 20 and
                            // unitOffset 3 the offset is 60, or 70 in centred mode. Unlike
                            // LayoutColumns, no extra pixel is added.
                            int category = int.Parse(categories[index].ToString());
                            category = AxisIntervalMath.smethod_35(baseUnit, category, chartArea.__nc9921ec50396ad7d9aecf10f());
                            int unitOffset = AxisIntervalMath.smethod_32(baseUnit, category, axisMin, chartArea.__nc9921ec50396ad7d9aecf10f());
                            float offset = (float)(unitWidth * (double)unitOffset);
                            // The width of this category is unitWidth times the number of
                            // intervals between the value from smethod_34, built from the category
                            // axis's settings and this category, and the category itself.
                            categoryWidth = (float)(unitWidth * (double)AxisIntervalMath.smethod_32(baseUnit, AxisIntervalMath.smethod_34(categoryAxis.__n02c48cb5daf7fcc504965c5f(), categoryAxis.__n6d79f1fd468e9230b0b429e7(), (int)categoryAxis.__nfa75e3257135c036ce5b58f8(), category, chartArea.__nc9921ec50396ad7d9aecf10f()), category, chartArea.__nc9921ec50396ad7d9aecf10f()));
                            if (categoryAxis.__n3f0903e7038c3d6a89ebfffa() || chartArea.__n0af72d3f56f39a01b652fd81())
                            {
                                offset += (float)(unitWidth / 2.0);
                            }
                            float pos;
                            if (categoryAxis.__n7031245003a5041e8b66955c())
                            {
                                pos = (float)plotArea.X + (float)plotArea.Width - offset;
                            }
                            else
                            {
                                pos = (float)plotArea.X + offset;
                            }
                            // Stacking still looks up earlier series by the same list index, not
                            // by category value, so the series are expected to share the category
                            // order from smethod_84.
                            double value = dataPoint.__na85700f27edee9e1be1fc1c1();
                            double stackedValue = value;
                            if (value >= 0.0)
                            {
                                for (int k = 0; k < stackIndex; k++)
                                {
                                    DataPoint below = ((ChartSeries)stackedSeries[k]).method_11().method_1(index);
                                    if (below != null)
                                    {
                                        double belowValue = below.__na85700f27edee9e1be1fc1c1();
                                        if (belowValue > 0.0)
                                        {
                                            stackedValue += belowValue;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                for (int l = 0; l < stackIndex; l++)
                                {
                                    DataPoint below = ((ChartSeries)stackedSeries[l]).method_11().method_1(index);
                                    if (below != null)
                                    {
                                        double belowValue = below.__na85700f27edee9e1be1fc1c1();
                                        if (belowValue <= 0.0)
                                        {
                                            stackedValue += belowValue;
                                        }
                                    }
                                }
                            }
                            float barEnd = (float)Math.Abs(stackedValue) / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height;
                            DataLabel2 errorBars = series.method_5();
                            if (errorBars != null && errorBars.__ne05ce462bf969b02c6032dad() != AuthScheme.Value2 && other.Equals(series))
                            {
                                PointF errorOrigin = new PointF(pos, zeroY);
                                double plusValue = 0.0;
                                double minusValue = 0.0;
                                float plusLength = 0f;
                                float minusLength = 0f;
                                if (errorBars != null)
                                {
                                    switch (errorBars.__n15afb8c282ceb822a70985bd())
                                    {
                                        case NodeKind3.Value0:
                                            if (errorBars.__n2766e60a59bd7d5e6080c40e().Count > index)
                                            {
                                                plusValue = errorBars.method_3(errorBars.__n2766e60a59bd7d5e6080c40e()[index]);
                                            }
                                            else
                                            {
                                                plusValue = 0.0;
                                            }
                                            if (errorBars.__nb5eaf72f420fd39c5074ef2c().Count > index)
                                            {
                                                minusValue = errorBars.method_3(errorBars.__nb5eaf72f420fd39c5074ef2c()[index]);
                                            }
                                            else
                                            {
                                                minusValue = 0.0;
                                            }
                                            break;
                                        case NodeKind3.Value1:
                                            plusValue = (double)errorBars.__nfe1efa6701e9c6ed86da6152();
                                            minusValue = plusValue;
                                            break;
                                        case NodeKind3.Value2:
                                            plusValue = (double)errorBars.__nfe1efa6701e9c6ed86da6152() * Math.Abs(value) / 100.0;
                                            minusValue = plusValue;
                                            break;
                                    }
                                    plusLength = (float)plusValue / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height;
                                    minusLength = (float)minusValue / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height;
                                    if (!valueAxis.__n7031245003a5041e8b66955c())
                                    {
                                        if (value < 0.0)
                                        {
                                            errorOrigin.Y += barEnd;
                                        }
                                        else
                                        {
                                            errorOrigin.Y -= barEnd;
                                        }
                                    }
                                    else if (value < 0.0)
                                    {
                                        errorOrigin.Y -= barEnd;
                                    }
                                    else
                                    {
                                        errorOrigin.Y += barEnd;
                                    }
                                }
                                if (other.Equals(series))
                                {
                                    errorBars.method_0(errorOrigin, plusLength, minusLength);
                                }
                            }
                            if (!valueAxis.__n7031245003a5041e8b66955c())
                            {
                                if (value < 0.0)
                                {
                                    barEnd = zeroY + barEnd;
                                }
                                else
                                {
                                    barEnd = zeroY - barEnd;
                                }
                            }
                            else if (value < 0.0)
                            {
                                barEnd = zeroY - barEnd;
                            }
                            else
                            {
                                barEnd = zeroY + barEnd;
                            }
                            PointF point = new PointF(pos, barEnd);
                            // On a reversed category axis, each point after the first goes through
                            // InsertPointSorted, so its position in the list is decided there.
                            // Nulls and the points of a non-reversed axis are simply appended.
                            if (seriesPoints.Count == 0 || !categoryAxis.__n7031245003a5041e8b66955c())
                            {
                                seriesPoints.Add(point);
                            }
                            else
                            {
                                BarLayout.InsertPointSorted(point, seriesPoints, categoryAxis.__n7031245003a5041e8b66955c());
                            }
                            if (other.Equals(series))
                            {
                                if (showDropLines)
                                {
                                    dropLines.method_12(pos, barEnd, pos, bottomY);
                                }
                                currentSeriesPoints.Add(point);
                                result.Add(new object[] { seriesIndex, index, point, categoryAxis });
                            }
                        }
                        else
                        {
                            seriesPoints.Add(null);
                            if (other.Equals(series))
                            {
                                currentSeriesPoints.Add(null);
                            }
                        }
                    }
                    // Unlike LayoutColumns, there is no check for more than one point here, so
                    // DrawSmoothedLine is called even for one or zero entries.
                    if (other.Equals(series))
                    {
                        BarLayout.DrawSmoothedLine(canvas, other, seriesPoints, plotArea);
                    }
                    allSeriesPoints.Add(seriesPoints);
                }
            }
        }
        // This cross-series pass follows the same rules as in LayoutColumns: hi-low lines need two
        // points, and up/down bars need both the first and the last list to have a point at the
        // category.
        if (!chartArea.method_36())
        {
            for (int m = 0; m < categoryCount; m++)
            {
                bool hasMax = false;
                bool hasMin = false;
                float maxY = 0f;
                float minY = 0f;
                float x = 0f;
                bool hasFirst = false;
                bool hasLast = false;
                float firstY = 0f;
                float lastY = 0f;
                for (int n = 0; n < allSeriesPoints.Count; n++)
                {
                    ArrayList seriesPoints = (ArrayList)allSeriesPoints[n];
                    if (seriesPoints.Count > m && seriesPoints[m] != null)
                    {
                        PointF point = (PointF)seriesPoints[m];
                        x = point.X;
                        if (!hasMax)
                        {
                            maxY = point.Y;
                            hasMax = true;
                        }
                        else if (!hasMin)
                        {
                            if (maxY < point.Y)
                            {
                                minY = maxY;
                                maxY = point.Y;
                                hasMin = true;
                            }
                            else
                            {
                                minY = point.Y;
                                hasMin = true;
                            }
                        }
                        else
                        {
                            if (maxY < point.Y)
                            {
                                maxY = point.Y;
                            }
                            if (minY > point.Y)
                            {
                                minY = point.Y;
                            }
                        }
                        if (n == 0)
                        {
                            firstY = point.Y;
                            hasFirst = true;
                        }
                        else if (n == allSeriesPoints.Count - 1)
                        {
                            lastY = point.Y;
                            hasLast = true;
                        }
                    }
                }
                if (series.__ndb2a47a4184e4a96613dc187() && hasMax && hasMin)
                {
                    hiLowLines.method_12(x, maxY, x, minY);
                }
                if (series.__n23babd11e932617e38103663() && hasFirst && hasLast)
                {
                    // categoryWidth here holds the value from the last laid-out point, not from
                    // category m.
                    int barWidth = (int)(categoryWidth / (1f + gapWidth));
                    RectangleF barRect = default(RectangleF);
                    if (firstY <= lastY)
                    {
                        barRect.Width = (float)barWidth;
                        barRect.Height = lastY - firstY;
                        barRect.X = x - barRect.Width / 2f;
                        barRect.Y = firstY;
                        BarLayout.FitTitleBounds(canvas, downBars, barRect);
                    }
                    else
                    {
                        barRect.Width = (float)barWidth;
                        barRect.Height = firstY - lastY;
                        barRect.X = x - barRect.Width / 2f;
                        barRect.Y = lastY;
                        BarLayout.FitTitleBounds(canvas, upBars, barRect);
                    }
                }
            }
        }
        DrawingUtilities.DrawErrorBars(canvas, series.method_5(), series.method_24(), plotArea);
        DrawingUtilities.DrawErrorBars(canvas, series.method_6(), series.method_24(), plotArea);
        if (!chartArea.method_36())
        {
            ConnectorRenderer.smethod_1(canvas, series, currentSeriesPoints, plotArea);
        }
        return result;
    }

    /// <summary>
    /// Builds one rectangle per data point of `series` only. Each rectangle's height is the point's
    /// percentage of the summed absolute values of all group members (ChartKind.const_16) at that
    /// index, stacked above the same-sign percentages of earlier members. Bars sit side by side
    /// within a category according to stack position, overlap and gap. The method returns object[]
    /// { seriesIndex, index, unclipped RectangleF, categoryAxis, isAboveZero } for points that stay
    /// visible enough after clipping, and passes each point's clipped segments to ConnectSegments.
    /// </summary>
    internal static ArrayList LayoutRangeBars(IGraphicsCanvas canvas, ChartSeries series, Rectangle plotArea, int categoryCount)
    {
        ChartArea chartArea = series.method_2();
        AccessLevel axisGroup = series.method_22();
        ChartKind groupKind = ChartKind.const_16;
        SeriesCollection seriesCollection = chartArea.method_7();
        ChartAxis categoryAxis;
        ChartAxis valueAxis;
        int groupCount;
        if (axisGroup == AccessLevel.Value0)
        {
            categoryAxis = chartArea.method_1();
            valueAxis = chartArea.method_9();
            // groupCount is the number of group members on this axis group, and it divides the
            // category into bar slots below.
            groupCount = seriesCollection.method_17(AccessLevel.Value0, groupKind);
        }
        else
        {
            categoryAxis = chartArea.method_2();
            valueAxis = chartArea.method_10();
            groupCount = seriesCollection.method_17(AccessLevel.Value1, groupKind);
        }
        // This axis mode is laid out entirely by LayoutColumnSeries.
        if (categoryAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
        {
            return BarLayout.LayoutColumnSeries(canvas, series, plotArea);
        }
        float zeroY = 0f;
        if (!valueAxis.__n7031245003a5041e8b66955c())
        {
            zeroY = (float)plotArea.Y + (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height;
        }
        else
        {
            zeroY = (float)plotArea.Bottom - (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height;
        }
        // Overlap and gap width are entered as percentages of a bar's width, so 20 and 150 become
        // 0.2 and 1.5.
        float overlap = series.__nd6c76e13bcba4c31455923d4() / 100f;
        float gapWidth = series.__n3881cb4abec8244bb9f1f261() / 100f;
        ArrayList result = new ArrayList();
        int segmentCount = 0;
        int pointCount = categoryCount;
        if (categoryAxis.bool_12)
        {
            pointCount = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
        }
        if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chartArea.__n0af72d3f56f39a01b652fd81())
        {
            segmentCount = pointCount - 1;
            if (segmentCount == 0)
            {
                segmentCount = 1;
            }
        }
        else
        {
            segmentCount = pointCount;
        }
        double categoryWidth = (double)plotArea.Width / (double)segmentCount;
        float groupOffset = 0f;
        IList stackedSeries = seriesCollection.method_21(axisGroup, new ChartKind[]
        {
            groupKind
        });
        int stackIndex = seriesCollection.method_23(series, axisGroup, new ChartKind[]
        {
            groupKind
        });
        // A series that is not found among the group members yields an empty result, with no error
        // bars or segments.
        if (stackIndex == -1)
        {
            return result;
        }
        int seriesIndex = series.method_30();
        DataPointCollection dataPoints = series.method_11();
        // previousSegments is passed by reference to ConnectSegments on each point, so that call
        // can carry state from one point to the next.
        ArrayList previousSegments = new ArrayList();
        // This loop runs over the series' own points, not categoryCount, so a series longer than
        // the category count is laid out past the last category.
        for (int index = 0; index < dataPoints.Count; index++)
        {
            DataPoint dataPoint = dataPoints.method_1(index);
            // Each category holds groupCount bars, shrunk by the overlap between neighbours, plus
            // one gap. For example, with width 100, groupCount 3, overlap 0.2 and gap 1.5 the
            // divisor is 3 − 0.4 + 1.5 = 4.1, so barWidth is about 24.4. At stackIndex 1 the left
            // edge is about 100·index + 18.3 + 19.5.
            float barWidth = (float)categoryWidth / ((float)groupCount - overlap * ((float)groupCount - 1f) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gap = barWidth * gapWidth;
            groupOffset = (float)stackIndex * (barWidth - overlapWidth);
            float left = (float)categoryWidth * index + gap / 2f + groupOffset;
            // When points sit on boundaries rather than in segments, the group is shifted back by
            // half a category so that it is centred on the boundary.
            if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chartArea.__n0af72d3f56f39a01b652fd81())
            {
                left -= (float)(categoryWidth / 2.0);
            }
            // On a reversed category axis, the bar's left edge is mirrored and then moved back by
            // barWidth, so the rectangle covers the mirrored span.
            if (categoryAxis.__n7031245003a5041e8b66955c())
            {
                left = (float)plotArea.X + (float)plotArea.Width - left - barWidth;
            }
            else
            {
                left = (float)plotArea.X + left;
            }
            ArrayList segments = new ArrayList();
            // A null point produces an empty segment list, which is still passed to
            // ConnectSegments below.
            if (dataPoint != null)
            {
                double value = dataPoint.__na85700f27edee9e1be1fc1c1();
                double stackedValue = value;
                double total = 0.0;
                if (value >= 0.0)
                {
                    for (int j = 0; j < stackIndex; j++)
                    {
                        DataPoint below = ((ChartSeries)stackedSeries[j]).method_11().method_1(index);
                        if (below != null)
                        {
                            double belowValue = below.__na85700f27edee9e1be1fc1c1();
                            if (belowValue > 0.0)
                            {
                                stackedValue += belowValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < stackIndex; k++)
                    {
                        DataPoint below = ((ChartSeries)stackedSeries[k]).method_11().method_1(index);
                        if (below != null)
                        {
                            double belowValue = below.__na85700f27edee9e1be1fc1c1();
                            if (belowValue <= 0.0)
                            {
                                stackedValue += belowValue;
                            }
                        }
                    }
                }
                // The total includes every group member at this index, including `series` and
                // later members, with negatives counted by absolute value.
                for (int l = 0; l < stackedSeries.Count; l++)
                {
                    DataPoint member = ((ChartSeries)stackedSeries[l]).method_11().method_1(index);
                    if (member != null)
                    {
                        double memberValue = member.__na85700f27edee9e1be1fc1c1();
                        total += Math.Abs(memberValue);
                    }
                }
                // A zero total skips the point entirely, including the ConnectSegments call at the
                // end of the loop body.
                if (total == 0.0 || total == 0.0)
                {
                    continue;
                }
                // Both heights are percentages of the total, scaled by the axis span. For example,
                // with values 10 (earlier) and 30 (this one) and a total of 50: 30 gives 60% and
                // the stacked 40 gives 80%. With a span of 100 on a 200-pixel plot these are 120
                // and 160 pixels.
                float barHeight = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height;
                float barEnd = (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height;
                bool isEmpty = false;
                // A zero-height bar still gets a rectangle and a result entry, but no data label.
                if (barHeight == 0f)
                {
                    isEmpty = true;
                }
                DataLabel2 errorBars = series.method_5();
                // There is no check on other series here because only `series` is laid out, so
                // every point may receive an error-bar origin.
                if (errorBars != null && errorBars.__ne05ce462bf969b02c6032dad() != AuthScheme.Value2)
                {
                    PointF errorOrigin = new PointF(left + barWidth / 2f, zeroY);
                    double plusValue = 0.0;
                    double minusValue = 0.0;
                    float plusLength = 0f;
                    float minusLength = 0f;
                    if (errorBars != null)
                    {
                        switch (errorBars.__n15afb8c282ceb822a70985bd())
                        {
                            case NodeKind3.Value0:
                                if (errorBars.__n2766e60a59bd7d5e6080c40e().Count > index)
                                {
                                    plusValue = errorBars.method_3(errorBars.__n2766e60a59bd7d5e6080c40e()[index]);
                                }
                                else
                                {
                                    plusValue = 0.0;
                                }
                                if (errorBars.__nb5eaf72f420fd39c5074ef2c().Count > index)
                                {
                                    minusValue = errorBars.method_3(errorBars.__nb5eaf72f420fd39c5074ef2c()[index]);
                                }
                                else
                                {
                                    minusValue = 0.0;
                                }
                                break;
                            case NodeKind3.Value1:
                                plusValue = (double)errorBars.__nfe1efa6701e9c6ed86da6152();
                                minusValue = plusValue;
                                break;
                            case NodeKind3.Value2:
                                plusValue = (double)errorBars.__nfe1efa6701e9c6ed86da6152() * Math.Abs(value) / 100.0;
                                minusValue = plusValue;
                                break;
                        }
                        // The error amounts are converted to the same percentage-of-total scale as
                        // the bar before being turned into pixels.
                        minusValue = total != 0.0 ? minusValue * 100.0 / total : 0.0;
                        plusValue = total != 0.0 ? plusValue * 100.0 / total : 0.0;
                        plusLength = (float)plusValue / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height;
                        minusLength = (float)minusValue / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height;
                        // For negative values the plus length is negated before it is passed to
                        // method_0.
                        if (value < 0.0)
                        {
                            plusLength = -plusLength;
                        }
                        if (!valueAxis.__n7031245003a5041e8b66955c())
                        {
                            if (value < 0.0)
                            {
                                errorOrigin.Y += barEnd;
                            }
                            else
                            {
                                errorOrigin.Y -= barEnd;
                            }
                        }
                        else if (value < 0.0)
                        {
                            errorOrigin.Y -= barEnd;
                        }
                        else
                        {
                            errorOrigin.Y += barEnd;
                        }
                    }
                    errorBars.method_0(errorOrigin, plusLength, minusLength);
                }
                // barEnd now becomes the rectangle's top Y. Positive bars on a normal axis have
                // their top at zeroY − barEnd; negative ones start at zeroY + barEnd − barHeight.
                // Continuing the example with zeroY 210, a positive bar has its top at 50 and
                // spans 50 to 170, so its bottom sits on the 40-pixel stack of the earlier member.
                if (!valueAxis.__n7031245003a5041e8b66955c())
                {
                    if (value < 0.0)
                    {
                        barEnd = zeroY + barEnd - barHeight;
                    }
                    else
                    {
                        barEnd = zeroY - barEnd;
                    }
                }
                else if (value < 0.0)
                {
                    barEnd = zeroY - barEnd;
                }
                else
                {
                    barEnd = zeroY + barEnd - barHeight;
                }
                // When this flag is set the height is reduced by 1, which cancels the +1 added to
                // the rectangle below.
                if (dataPoint.method_5().method_3())
                {
                    barHeight -= 1f;
                }
                RectangleF barRect = new RectangleF(left, barEnd, barWidth, barHeight + 1f);
                // fullRect keeps the unclipped geometry for the result, while barRect is clipped
                // for the label and the segments.
                RectangleF fullRect = new RectangleF(barRect.X, barRect.Y, barRect.Width, barRect.Height);
                // Vertical clipping trims the top to plotArea.Y. The bottom is trimmed to
                // plotArea.Bottom only when it overshoots by more than one pixel.
                if (barRect.Y < (float)plotArea.Y)
                {
                    barRect.Height -= (float)plotArea.Y - barRect.Y;
                    barRect.Y = (float)plotArea.Y;
                }
                if (barRect.Bottom > (float)(plotArea.Bottom + 1))
                {
                    barRect.Height -= barRect.Bottom - (float)plotArea.Bottom;
                }
                // Bars entirely outside the plot horizontally are dropped: they get no label, no
                // result entry and no segments. Otherwise only one side is trimmed, the left side
                // taking priority.
                if (barRect.Right >= (float)plotArea.X && barRect.Left <= (float)plotArea.Right)
                {
                    if (barRect.X < (float)plotArea.X)
                    {
                        barRect.Width -= (float)plotArea.X - barRect.X;
                        barRect.X = (float)plotArea.X;
                    }
                    else if (barRect.Right > (float)plotArea.Right)
                    {
                        barRect.Width -= barRect.Right - (float)plotArea.Right;
                    }
                    // Bars trimmed to less than about a third of their width are dropped. For
                    // example, with barWidth 25 the threshold is 8, so the clipped width must be
                    // at least 7.
                    if (barRect.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            BarLayout.PlaceDataLabel(canvas, dataPoint, barRect, zeroY, valueAxis, plotArea);
                        }
                        bool isAboveZero;
                        // The bar counts as above zero if its clipped centre lies above zeroY on
                        // screen. A zero value instead takes the negation of the value axis's
                        // reversed flag, and everything else is below.
                        if (barRect.Y + barRect.Height / 2f < zeroY)
                        {
                            isAboveZero = true;
                        }
                        else if (value == 0.0)
                        {
                            isAboveZero = !valueAxis.__n7031245003a5041e8b66955c();
                        }
                        else
                        {
                            isAboveZero = false;
                        }
                        object[] item = new object[]
                        {
                            seriesIndex,
                            index,
                            fullRect,
                            categoryAxis,
                            isAboveZero
                        };
                        // The label is placed before this check, so an imethod_2 point can still
                        // get a label but has no result entry.
                        if (!dataPoint.imethod_2())
                        {
                            result.Add(item);
                        }
                        // The clipped rectangle and its above-zero flag are added as a pair, and
                        // only when the series' __n357f… flag is set.
                        if (series.__n357fa0f58abce7dc57c17aff())
                        {
                            segments.Add(barRect);
                            segments.Add(isAboveZero);
                        }
                    }
                }
            }
            BarLayout.ConnectSegments(canvas, series, ref previousSegments, segments);
        }
        return result;
    }
}
