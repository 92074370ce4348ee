/*
 * Computes pixel geometry for bar-style series in a chart area and passes it to drawing helpers.
 * CreateSeriesPoints builds per-category points for one series, stacked as percentages of each
 * category's absolute total. It also draws drop lines, high-low lines, series-line rectangles,
 * error bars and connectors, and returns label data. DrawClusteredBars, DrawVerticalLines and
 * DrawPercentLines lay out one bar slot per category and draw through smethod_48 and smethod_47.
 * Each hands off to a sibling (DrawStackedBars, DrawHorizontalLines, PlaceLeaderLabels) when the
 * item axis reports SelectionMode2.Value2; the two siblings shown place categories by axis
 * interval index rather than by sequential slot. No state is kept between calls: every value is
 * re-read from the ChartArea and its series.
 */
using System.Drawing;

internal partial struct BarLayout {
    /// <summary>
    /// Returns a list of four-element arrays {colorIndex, category index, point, item axis}, one
    /// for each drawn point of series. Points for other series in the same group are also computed,
    /// because high-low lines and series-line rectangles compare Y positions across series. Each Y
    /// is a percentage of the category's absolute total, scaled by the range-axis span into
    /// rect.Height. baseLineY is used only as the far end of drop lines.
    /// </summary>
    private static System.Collections.ArrayList CreateSeriesPoints(IGraphicsCanvas canvas, ChartSeries series, 
        System.Drawing.Rectangle rect, float baseLineY) {
        ChartArea chartArea = series.method_2();
        // The same exclusion array goes to method_21 and method_23, so list and seriesIndex are
        // computed over one filtered set; the stacking loops index list by seriesIndex and depend
        // on that match.
        ChartKind[] excludeOption = new ChartKind[2] { ChartKind.const_39, ChartKind.const_42 };
        AccessLevel category = series.method_22();
        SeriesCollection seriesCollection = chartArea.method_7();
        // Stored as a fraction, so a setting of 150 becomes 1.5; it divides the slot width when
        // sizing series-line rectangles further down.
        float seriesGapWidthRate = series.__n3881cb4abec8244bb9f1f261() / 100f;
        ChartAxis rangeAxis;
        ChartAxis itemAxis;
        System.Collections.ArrayList catValues;
        // Value0 selects the method_1/method_9 axis pair and the category values from method_0;
        // any other value selects method_2/method_10 and method_2.
        if (category == AccessLevel.Value0) {
            itemAxis = chartArea.method_1();
            rangeAxis = chartArea.method_9();
            catValues = SeriesValueHelper.smethod_84(chartArea.method_7().method_0(), chartArea.__nc9921ec50396ad7d9aecf10f());
        } else {
            itemAxis = chartArea.method_2();
            rangeAxis = chartArea.method_10();
            catValues = SeriesValueHelper.smethod_84(chartArea.method_7().method_2(), chartArea.__nc9921ec50396ad7d9aecf10f());
        }
        float zeroPosValue = 0f;
        // Pixel Y of the range axis zero. With rect.Y 10, Height 200, __nd3d27c4a5258b3c1648283f7
        // 100 and __n56e1a10eef361a7de3ba7295 -100, the false branch gives 10 + 100/200*200 = 110
        // and the true branch gives 210 - 100 = 110. With a lower bound of 0, the false branch
        // puts zero at the bottom (210) and the true branch puts it at the top (10).
        if (!rangeAxis.__n7031245003a5041e8b66955c()) {
            zeroPosValue = rect.Y + (float)rangeAxis.__nd3d27c4a5258b3c1648283f7() / (float)(rangeAxis.__nd3d27c4a5258b3c1648283f7() - rangeAxis.__n56e1a10eef361a7de3ba7295()) * rect.Height;
        }
        else {
            zeroPosValue = rect.Bottom - (float)rangeAxis.__nd3d27c4a5258b3c1648283f7() / (float)(rangeAxis.__nd3d27c4a5258b3c1648283f7() - rangeAxis.__n56e1a10eef361a7de3ba7295()) * rect.Height;
        }
        bool showDropLines = series.__n1c9be2ad2374a9c64c0c951e();
        ChartGridLines dropLines = series.method_14();
        ChartGridLines highLowLines = series.method_15();
        BarShape solidLine = series.method_17();
        BarShape invisibleLine = series.method_18();
        int catCount = catValues.Count;
        RankTier itemAxisIntervalUnit = itemAxis.__n02c48cb5daf7fcc504965c5f();
        int itemAxisMin = (int)itemAxis.__n56e1a10eef361a7de3ba7295();
        int intvNum = (int)itemAxis.__nd3d27c4a5258b3c1648283f7();
        int showItemIndex = 0;
        // Number of slots across rect. When both flags are false it is the interval count from
        // smethod_32, raised to 1 if that is 0 so that itemWidth has a non-zero divisor. Otherwise
        // it is one more than that count, which gives room for the half-slot centring applied to
        // each point.
        if (!itemAxis.__n3f0903e7038c3d6a89ebfffa() && !chartArea.__n0af72d3f56f39a01b652fd81()) {
            showItemIndex = AxisIntervalMath.smethod_32(itemAxisIntervalUnit, intvNum, itemAxisMin, chartArea.__nc9921ec50396ad7d9aecf10f());
            if (showItemIndex == 0) {
                showItemIndex = 1;
            }
        }
        else {
            showItemIndex = AxisIntervalMath.smethod_32(itemAxisIntervalUnit, intvNum, itemAxisMin, chartArea.__nc9921ec50396ad7d9aecf10f()) + 1;
        }

        // Slot width in pixels: a rect 400 wide with 4 slots gives 100 per slot.
        double itemWidth = rect.Width * 1.0 / showItemIndex;
        float displayItemInterval = 0f;
        System.Collections.ArrayList labelInfos = new System.Collections.ArrayList();
        System.Collections.ArrayList allSeriesPoints = new System.Collections.ArrayList();
        System.Collections.ArrayList ownPoints = new System.Collections.ArrayList();
        System.Collections.IList list = seriesCollection.method_21(category, excludeOption);
        for (int i = 0; i < list.Count; i++) {
            ChartSeries currentSeries = (ChartSeries)list[i];
            // When method_36 is true, only series itself is processed. Otherwise every series in
            // list is processed if series has either of the two flags checked next; without them,
            // only series itself is processed.
            if (!chartArea.method_36() || currentSeries.Equals(series)) {
                if (!series.__n23babd11e932617e38103663() && !series.__ndb2a47a4184e4a96613dc187() && !currentSeries.Equals(series)) {
                    continue;
                }

                // Position of the current series inside list, used as the number of earlier series
                // whose values are stacked beneath it.
                int seriesIndex = seriesCollection.method_23(currentSeries, category, excludeOption);
                int colorIndex = currentSeries.method_30();
                System.Collections.ArrayList seriesPoints = new System.Collections.ArrayList();
                for (int j = 0; j < catCount; j++) {
                    DataPoint dataPoint = currentSeries.method_11().method_1(j);
                    // A null placeholder keeps seriesPoints and ownPoints indexed by category for
                    // empty or flagged points.
                    if (dataPoint == null || dataPoint.imethod_2()) {
                        seriesPoints.Add(null);
                        if (currentSeries.Equals(series)) {
                            ownPoints.Add(null);
                        }
                        continue;
                    }

                    // Category values must format as integer text, since int.Parse throws
                    // FormatException otherwise.
                    int catValIndex = int.Parse(catValues[j].ToString());
                    catValIndex = AxisIntervalMath.smethod_35(itemAxisIntervalUnit, catValIndex, chartArea.__nc9921ec50396ad7d9aecf10f());
                    int intervalIndex = AxisIntervalMath.smethod_32(itemAxisIntervalUnit, catValIndex, itemAxisMin, chartArea.__nc9921ec50396ad7d9aecf10f());
                    float catValPos = (float)(itemWidth * intervalIndex);
                    // Overwritten for every non-null point, so after the loops it holds the value
                    // from the last point visited, or 0 if none was.
                    displayItemInterval = (float)(itemWidth * AxisIntervalMath.smethod_32(itemAxisIntervalUnit, AxisIntervalMath.smethod_34(itemAxis.__n02c48cb5daf7fcc504965c5f(), itemAxis.__n6d79f1fd468e9230b0b429e7(), (int)itemAxis.__nfa75e3257135c036ce5b58f8(), catValIndex, chartArea.__nc9921ec50396ad7d9aecf10f()), catValIndex, chartArea.__nc9921ec50396ad7d9aecf10f()));
                    // Shifts the point to the centre of its slot: with 100-pixel slots, interval 2
                    // moves from 200 to 250.
                    if (itemAxis.__n3f0903e7038c3d6a89ebfffa() || chartArea.__n0af72d3f56f39a01b652fd81()) {
                        catValPos += (float)(itemWidth / 2.0);
                    }

                    float xValue = 0f;
                    // When the item axis flag is set, X is measured from the right edge of rect
                    // instead of the left.
                    if (itemAxis.__n7031245003a5041e8b66955c()) {
                        xValue = rect.X + rect.Width - catValPos;
                    }
                    else {
                        xValue = rect.X + catValPos;
                    }

                    double value = dataPoint.__na85700f27edee9e1be1fc1c1();
                    double stackedValue = value;
                    double totalValue = 0.0;
                    // Positive values stack on the positive values of earlier series, and negative
                    // values stack on the non-positive ones. With earlier values 3 and -2 and a
                    // current value of 5, stackedValue is 5 + 3 = 8.
                    if (value >= 0.0) {
                        for (int k = 0; k < seriesIndex; k++) {
                            DataPoint previousPoint = ((ChartSeries)list[k]).method_11().method_1(j);
                            if (previousPoint != null) {
                                double previousValue = previousPoint.__na85700f27edee9e1be1fc1c1();
                                if (previousValue > 0.0) {
                                    stackedValue += previousValue;
                                }
                            }
                        }
                    }
                    else {
                        for (int l = 0; l < seriesIndex; l++) {
                            DataPoint previousPoint = ((ChartSeries)list[l]).method_11().method_1(j);
                            if (previousPoint != null) {
                                double previousValue = previousPoint.__na85700f27edee9e1be1fc1c1();
                                if (previousValue <= 0.0) {
                                    stackedValue += previousValue;
                                }
                            }
                        }
                    }

                    // The total covers every series in list, including later ones and flagged
                    // points; only null points are skipped. With values 3, -2 and 5, the total is
                    // 10.
                    for (int m = 0; m < list.Count; m++) {
                        DataPoint otherPoint = ((ChartSeries)list[m]).method_11().method_1(j);
                        if (otherPoint != null) {
                            double otherValue = otherPoint.__na85700f27edee9e1be1fc1c1();
                            totalValue += System.Math.Abs(otherValue);
                        }
                    }

                    // When the total is zero, no entry at all is added for this category, not even
                    // a null, so later indexes in seriesPoints shift down by one.
                    if (totalValue != 0.0) {
                        // Distance from the zero line in pixels: stacked 8 of a total of 10 is 80
                        // percent, and with a span of 100 and a rect height of 200 that is
                        // 80/100*200 = 160.
                        float barExtent = (float)System.Math.Abs(stackedValue) * 100f / (float)totalValue / (float)(rangeAxis.__nd3d27c4a5258b3c1648283f7() - rangeAxis.__n56e1a10eef361a7de3ba7295()) * rect.Height;
                        
                        DataLabel2 dataLabel = series.method_5();
                        if (dataLabel != null && dataLabel.__ne05ce462bf969b02c6032dad() != AuthScheme.Value2 && currentSeries.Equals(series)) {
                            PointF pointF = new PointF(xValue, zeroPosValue);
                            double firstAmount = 0.0;
                            double secondAmount = 0.0;
                            float firstLength = 0f;
                            float secondLength = 0f;
                            // Value0 reads per-category amounts from two lists, falling back to 0
                            // past their end. Value1 uses one fixed amount for both. Value2 treats
                            // that amount as a percent of the point's absolute value.
                            switch (dataLabel.__n15afb8c282ceb822a70985bd()) {
                                case NodeKind3.Value0:
                                    firstAmount = ((dataLabel.__n2766e60a59bd7d5e6080c40e().Count > j) ? dataLabel.method_3(dataLabel.__n2766e60a59bd7d5e6080c40e()[j]) : 0.0);
                                    secondAmount = ((dataLabel.__nb5eaf72f420fd39c5074ef2c().Count > j) ? dataLabel.method_3(dataLabel.__nb5eaf72f420fd39c5074ef2c()[j]) : 0.0);
                                    break;
                                case NodeKind3.Value1:
                                    firstAmount = dataLabel.__nfe1efa6701e9c6ed86da6152();
                                    secondAmount = firstAmount;
                                    break;
                                case NodeKind3.Value2:
                                    // A setting of 10 on a value of -40 gives 10*40/100 = 4 for
                                    // both amounts.
                                    firstAmount = dataLabel.__nfe1efa6701e9c6ed86da6152() * System.Math.Abs(value) / 100.0;
                                    secondAmount = firstAmount;
                                    break;
                            }

                            // Amounts are turned into percent of the category total and then into
                            // pixels on the same scale as barExtent: 4 of a total of 80 is 5
                            // percent, which is 10 pixels on a 100 span and 200 height.
                            secondAmount = totalValue != 0.0 ? secondAmount * 100.0 / totalValue : 0.0;
                            firstAmount = totalValue != 0.0 ? firstAmount * 100.0 / totalValue : 0.0;
                            firstLength = (float)firstAmount / (float)(rangeAxis.__nd3d27c4a5258b3c1648283f7() - rangeAxis.__n56e1a10eef361a7de3ba7295()) * rect.Height;
                            secondLength = (float)secondAmount / (float)(rangeAxis.__nd3d27c4a5258b3c1648283f7() - rangeAxis.__n56e1a10eef361a7de3ba7295()) * rect.Height;
                            // The label anchor starts on the zero line and moves by barExtent
                            // toward the bar end. Negative values go the opposite way, and the
                            // range axis flag swaps both directions.
                            if (!rangeAxis.__n7031245003a5041e8b66955c()) {
                                if (value < 0.0) {
                                    pointF.Y += barExtent;
                                }
                                else {
                                    pointF.Y -= barExtent;
                                }
                            }
                            else if (value < 0.0) {
                                pointF.Y -= barExtent;
                            }
                            else {
                                pointF.Y += barExtent;
                            }

                            dataLabel.method_0(pointF, firstLength, secondLength);
                        }

                        // barExtent changes from a length into an absolute Y, using the same
                        // direction rules as the label anchor.
                        if (!rangeAxis.__n7031245003a5041e8b66955c()) {
                            if (value < 0.0) {
                                barExtent = zeroPosValue + barExtent;
                            }
                            else {
                                barExtent = zeroPosValue - barExtent;
                            }
                        }
                        else if (value < 0.0) {
                            barExtent = zeroPosValue - barExtent;
                        }
                        else {
                            barExtent = zeroPosValue + barExtent;
                        }

                        PointF point = new PointF(xValue, barExtent);
                        // The first point is appended. Later points go through InsertPointSorted,
                        // which receives the item axis flag, so insertion may not follow category
                        // order.
                        if (seriesPoints.Count == 0) {
                            seriesPoints.Add(point);
                        }
                        else {
                            InsertPointSorted(point, seriesPoints, itemAxis.__n7031245003a5041e8b66955c());
                        }

                        // Drop lines, own points and label data are produced for series itself and
                        // for no other series in the group.
                        if (currentSeries.Equals(series)) {
                            if (showDropLines) {
                                dropLines.method_12(xValue, barExtent, xValue, baseLineY);
                            }

                            ownPoints.Add(point);
                            labelInfos.Add(new object[4] { colorIndex, j, point, itemAxis });
                        }
                    }
                }

                // The smoothed line is drawn once all categories of series are placed, so it
                // receives the complete point list including null placeholders.
                if (currentSeries.Equals(series)) {
                    DrawSmoothedLine(canvas, currentSeries, seriesPoints, rect);
                }

                // Every series that reached this point contributes its list, in list order, for
                // the cross-series pass below.
                allSeriesPoints.Add(seriesPoints);
            }
        }

        // Cross-series pass, skipped when method_36 is true; in that case allSeriesPoints holds
        // only the series itself.
        if (!chartArea.method_36()) {
            for (int n = 0; n < catCount; n++) {
                bool hasMax = false;
                bool hasMin = false;
                float maxY = 0f;
                float minY = 0f;
                float pointX = 0f;
                bool hasFirst = false;
                bool hasLast = false;
                float firstY = 0f;
                float lastY = 0f;
                for (int num = 0; num < allSeriesPoints.Count; num++) {
                    System.Collections.ArrayList seriesPoints = (System.Collections.ArrayList)allSeriesPoints[num];
                    // Skips series lists that are shorter than n (possible after a zero-total
                    // category) or that hold a null for this category.
                    if (seriesPoints.Count <= n || seriesPoints[n] == null) {
                        continue;
                    }

                    PointF point = (PointF)seriesPoints[n];
                    pointX = point.X;
                    // The first point seeds maxY and the second sets minY to the smaller of the
                    // two. Later points widen the range, so hasMin needs at least two points.
                    if (!hasMax) {
                        maxY = point.Y;
                        hasMax = true;
                    }
                    else if (!hasMin) {
                        if (maxY < point.Y) {
                            minY = maxY;
                            maxY = point.Y;
                            hasMin = true;
                        }
                        else {
                            minY = point.Y;
                            hasMin = true;
                        }
                    }
                    else {
                        if (maxY < point.Y) {
                            maxY = point.Y;
                        }

                        if (minY > point.Y) {
                            minY = point.Y;
                        }
                    }

                    // firstY comes only from the first list and lastY only from the last. With a
                    // single list, num 0 takes the first branch, so hasLast stays false and no
                    // series-line rectangle is drawn.
                    if (num == 0) {
                        firstY = point.Y;
                        hasFirst = true;
                    }
                    else if (num == allSeriesPoints.Count - 1) {
                        lastY = point.Y;
                        hasLast = true;
                    }
                }

                if (series.__ndb2a47a4184e4a96613dc187() && hasMax && hasMin) {
                    highLowLines.method_12(pointX, maxY, pointX, minY);
                }

                if (series.__n23babd11e932617e38103663() && hasFirst && hasLast) {
                    // The slot width shrinks by the gap rate and is truncated: 100 / (1 + 1.5) =
                    // 40 pixels.
                    int barWidth = (int)(displayItemInterval / (1f + seriesGapWidthRate));
                    RectangleF serieslineRect;
                    serieslineRect = default(RectangleF);
                    // The rectangle spans from firstY to lastY, centred on the last X seen. The
                    // shape from method_18 is used when firstY is not below lastY in value, and
                    // the shape from method_17 otherwise.
                    if (firstY <= lastY) {
                        serieslineRect.Width = barWidth;
                        serieslineRect.Height = lastY - firstY;
                        serieslineRect.X = pointX - (serieslineRect.Width / 2f);
                        serieslineRect.Y = firstY;
                        FitTitleBounds(canvas, invisibleLine, serieslineRect);
                    }
                    else {
                        serieslineRect.Width = barWidth;
                        serieslineRect.Height = firstY - lastY;
                        serieslineRect.X = pointX - (serieslineRect.Width / 2f);
                        serieslineRect.Y = lastY;
                        FitTitleBounds(canvas, solidLine, serieslineRect);
                    }
                }
            }
        }

        // Both error-bar sets are drawn after all points, using the full rect.
        DrawingUtilities.DrawErrorBars(canvas, series.method_5(), series.method_24(), rect);
        DrawingUtilities.DrawErrorBars(canvas, series.method_6(), series.method_24(), rect);
        if (!chartArea.method_36()) {
            ConnectorRenderer.smethod_1(canvas, series, ownPoints, rect);
        }

        // Only points of series itself are returned; entries are in category order, since they are
        // appended as each category is processed.
        return labelInfos;
    }
    /// <summary>
    /// Draws one bar for each series in each category, side by side, in slots of equal width. Each
    /// bar's height is the difference between baseValue and the point value, scaled by the
    /// range-axis span. Label data for all categories is collected and passed to smethod_47 once at
    /// the end.
    /// </summary>
    internal static void DrawClusteredBars(IGraphicsCanvas canvas, 
        ChartArea chartArea, float baseLineY, double baseValue, int categoryCount) {
        SeriesCollection seriesCollection = chartArea.method_7();
        int seriesCount = seriesCollection.Count;
        ChartAxis rangeAxis = chartArea.method_9();
        ChartAxis itemAxis = chartArea.method_1();
        // Value2 switches to DrawStackedBars, which positions categories by their axis interval
        // instead of their sequence; categoryCount is not passed on.
        if (itemAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2) {
            DrawStackedBars(canvas, chartArea, baseLineY, baseValue);
            return;
        }

        System.Collections.ArrayList labelInfos = new System.Collections.ArrayList();
        float categoryWidth = chartArea.method_13().method_7() / categoryCount;
        float barWidth = chartArea.method_13().method_14(big: false, categoryCount, seriesCount);
        float depth = chartArea.method_13().method_15();
        // The gap is a percent of bar width: a width of 20 at 150 gives 30, and half of it offsets
        // the first bar in each category.
        float gapWidth = barWidth * chartArea.__n64b46ac44c4e9af752c1600f() / 100f;
        for (int i = 0; i < categoryCount; i++) {
            int categoryIndex = i;
            // Above 180, categories and series are visited in reverse order. x still comes from
            // each one's own index, so only the drawing order changes, not the positions.
            if (chartArea.__n9ddb966ab2d989ea7044e527() > 180) {
                categoryIndex = categoryCount - 1 - i;
            }

            System.Collections.IList list = seriesCollection.method_20();
            // scale is reset per category and passed by ref to every smethod_48 call in that
            // category, so those calls can share it.
            double scale = 1.0;
            for (int j = 0; j < list.Count; j++) {
                int seriesIndex = j;
                if (chartArea.__n9ddb966ab2d989ea7044e527() > 180) {
                    seriesIndex = list.Count - 1 - j;
                }

                ChartSeries chartSeries = (ChartSeries)list[seriesIndex];
                int colorIndex = chartSeries.method_30();
                float seriesOffset = (float)seriesIndex * barWidth;
                // With a category width of 100, category 2, a gap of 30, series 1 and a bar width
                // of 20, x = 200 + 15 + 20 = 235 before the method_3 offset is added.
                float x = categoryWidth * (float)categoryIndex + gapWidth / 2f + seriesOffset;
                x = chartArea.method_13().method_3() + x;
                DataPointCollection points = chartSeries.method_11();
                int pointIndex = categoryIndex;
                // With the item axis flag set, data is read from the mirrored category, so the
                // last point lands in the first slot.
                if (itemAxis.__n7031245003a5041e8b66955c()) {
                    pointIndex = categoryCount - 1 - categoryIndex;
                }

                DataPoint dataPoint = points.method_1(pointIndex);
                if (dataPoint != null && !dataPoint.imethod_2()) {
                    double axisValue = rangeAxis.method_23(dataPoint.__na85700f27edee9e1be1fc1c1());
                    // baseValue minus the axis value means a point above the base gives a negative
                    // height. The range axis flag then inverts the sign.
                    float height = (float)DrawingUtilities.SubtractWithPrecision(baseValue, axisValue) / (float)(rangeAxis.__nd3d27c4a5258b3c1648283f7() - rangeAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
                    if (rangeAxis.__n7031245003a5041e8b66955c()) {
                        height = 0f - height;
                    }

                    smethod_48(canvas, dataPoint, chartArea, x, barWidth, depth, baseLineY, height, double.NaN, ref scale);
                    bool isPositive = true;
                    // True when the height is zero or negative, so a bar exactly at the base
                    // counts as positive here.
                    isPositive = (DrawingUtilities.SubtractWithPrecision(height, 0.0) <= 0.0);
                    PointF labelPoint = smethod_45(chartArea, x, barWidth, depth, baseLineY, height, isPositive);
                    labelInfos.Add(new object[4] { colorIndex, pointIndex, labelPoint, isPositive });
                }
            }
        }

        smethod_47(canvas, chartArea, labelInfos);
    }

    /// <summary>
    /// Same drawing as DrawClusteredBars, but categories come from the category values and each is
    /// placed in the slot of its interval index. Intervals without data leave empty slots.
    /// </summary>
    private static void DrawStackedBars(IGraphicsCanvas canvas, 
        ChartArea chartArea, float baseLineY, double baseValue) {
        SeriesCollection seriesCollection = chartArea.method_7();
        int seriesCount = seriesCollection.Count;
        ChartAxis rangeAxis = chartArea.method_9();
        ChartAxis itemAxis = chartArea.method_1();
        System.Collections.ArrayList labelInfos = new System.Collections.ArrayList();
        int itemAxisMax = (int)itemAxis.__nd3d27c4a5258b3c1648283f7();
        int itemAxisMin = (int)itemAxis.__n56e1a10eef361a7de3ba7295();
        RankTier itemAxisIntervalUnit = itemAxis.__n02c48cb5daf7fcc504965c5f();
        // One slot per interval between the two item-axis bounds inclusive, hence the +1.
        int intervalCount = AxisIntervalMath.smethod_32(itemAxisIntervalUnit, itemAxisMax, itemAxisMin, chartArea.__nc9921ec50396ad7d9aecf10f()) + 1;
        float categoryWidth = chartArea.method_13().method_7() / intervalCount;
        float barWidth = chartArea.method_13().method_14(big: false, intervalCount, seriesCount);
        float depth = chartArea.method_13().method_15();
        float gapWidth = barWidth * chartArea.__n64b46ac44c4e9af752c1600f() / 100f;
        System.Collections.ArrayList catValues = SeriesValueHelper.smethod_84(chartArea.method_7().method_0(), chartArea.__nc9921ec50396ad7d9aecf10f());
        int count = catValues.Count;
        for (int k = 0; k < count; k++) {
            int categoryIndex = k;
            if (chartArea.__n9ddb966ab2d989ea7044e527() > 180) {
                categoryIndex = count - 1 - k;
            }

            // Category values must parse as integers; they are mapped through smethod_35 before
            // their interval index is taken.
            int catValIndex = int.Parse(catValues[categoryIndex].ToString());
            catValIndex = AxisIntervalMath.smethod_35(itemAxisIntervalUnit, catValIndex, chartArea.__nc9921ec50396ad7d9aecf10f());
            int intervalIndex = AxisIntervalMath.smethod_32(itemAxisIntervalUnit, catValIndex, (int)itemAxis.__n56e1a10eef361a7de3ba7295(), chartArea.__nc9921ec50396ad7d9aecf10f());
            // A category at interval 3 with slots 50 wide starts 150 pixels past the plot offset
            // plus half the gap.
            float categoryOffset = (float)(categoryWidth * intervalIndex);
            float categoryX = chartArea.method_13().method_3() + gapWidth / 2f + categoryOffset;
            System.Collections.IList list = seriesCollection.method_20();
            double scale = 1.0;
            for (int l = 0; l < list.Count; l++) {
                int seriesIndex = l;
                if (chartArea.__n9ddb966ab2d989ea7044e527() > 180) {
                    seriesIndex = list.Count - 1 - l;
                }

                ChartSeries chartSeries = (ChartSeries)list[seriesIndex];
                int colorIndex = chartSeries.method_30();
                float seriesOffset = (float)seriesIndex * barWidth;
                float x = categoryX + seriesOffset;
                DataPointCollection points = chartSeries.method_11();
                int pointIndex = categoryIndex;
                if (itemAxis.__n7031245003a5041e8b66955c()) {
                    pointIndex = count - 1 - categoryIndex;
                }

                DataPoint dataPoint = points.method_1(pointIndex);
                if (dataPoint != null && !dataPoint.imethod_2()) {
                    double axisValue = rangeAxis.method_23(dataPoint.__na85700f27edee9e1be1fc1c1());
                    float height = (float)DrawingUtilities.SubtractWithPrecision(baseValue, axisValue) / (float)(rangeAxis.__nd3d27c4a5258b3c1648283f7() - rangeAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
                    if (rangeAxis.__n7031245003a5041e8b66955c()) {
                        height = 0f - height;
                    }

                    smethod_48(canvas, dataPoint, chartArea, x, barWidth, depth, baseLineY, height, double.NaN, ref scale);
                    bool isPositive = true;
                    // Uses a strict comparison, so a zero-height bar counts as not positive,
                    // unlike the clustered path.
                    isPositive = DrawingUtilities.SubtractWithPrecision(height, 0.0) < 0.0;
                    PointF labelPoint = smethod_45(chartArea, x, barWidth, depth, baseLineY, height, isPositive);
                    labelInfos.Add(new object[4] { colorIndex, pointIndex, labelPoint, isPositive });
                }
            }
        }

        smethod_47(canvas, chartArea, labelInfos);
    }
    /// <summary>
    /// Draws stacked bars in a single bar column per category; all series share one slot width
    /// because method_14 is given a series count of 1. Bars are drawn per category through a
    /// pending list, and labels are flushed per category.
    /// </summary>
    internal static void DrawVerticalLines(IGraphicsCanvas canvas, 
        ChartArea chartArea, double baseValue, int categoryCount) {
        SeriesCollection seriesCollection = chartArea.method_7();
        ChartAxis rangeAxis = chartArea.method_9();
        ChartAxis itemAxis = chartArea.method_1();
        System.Collections.IList list = seriesCollection.method_20();
        // baseKind 1 sets the baseline to the range axis value from __n56e1a10eef361a7de3ba7295, 2
        // to the value from __nd3d27c4a5258b3c1648283f7, and anything else leaves it at 0.
        int baseKind = SeriesValueHelper.smethod_38(list);
        double baseLine = 0.0;
        if (baseKind == 1) {
            baseLine = rangeAxis.__n56e1a10eef361a7de3ba7295();
        }
        else if (baseKind == 2) {
            baseLine = rangeAxis.__nd3d27c4a5258b3c1648283f7();
        }

        // Pixel Y of the baseline. With method_5 300, bounds -50 and 150, baseline 0, plot height
        // 200 and the flag false: 300 - |(-50 - 0)/200|*200 = 250.
        float zeroPos = 0f;
        if (chartArea.method_9().__n7031245003a5041e8b66955c()) {
            zeroPos = chartArea.method_13().method_5() - (float)System.Math.Abs((rangeAxis.__nd3d27c4a5258b3c1648283f7() - baseLine) / (float)(rangeAxis.__nd3d27c4a5258b3c1648283f7() - rangeAxis.__n56e1a10eef361a7de3ba7295())) * chartArea.method_13().method_11();
        }
        else {
            zeroPos = chartArea.method_13().method_5() - (float)System.Math.Abs((rangeAxis.__n56e1a10eef361a7de3ba7295() - baseLine) / (float)(rangeAxis.__nd3d27c4a5258b3c1648283f7() - rangeAxis.__n56e1a10eef361a7de3ba7295())) * chartArea.method_13().method_11();
        }

        // Hands off with the already computed zeroPos. DrawHorizontalLines recomputes baseLine
        // itself.
        if (itemAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2) {
            DrawHorizontalLines(canvas, chartArea, zeroPos, baseValue);
            return;
        }

        System.Collections.ArrayList labelInfos = new System.Collections.ArrayList();
        float categoryWidth = chartArea.method_13().method_7() / categoryCount;
        float barWidth = chartArea.method_13().method_14(big: false, categoryCount, 1);
        float depth = chartArea.method_13().method_15();
        float gapWidth = barWidth * chartArea.__n64b46ac44c4e9af752c1600f() / 100f;
        for (int i = 0; i < categoryCount; i++) {
            int categoryIndex = i;
            if (chartArea.__n9ddb966ab2d989ea7044e527() > 180) {
                categoryIndex = categoryCount - 1 - i;
            }

            float x = chartArea.method_13().method_3() + categoryWidth * (float)categoryIndex + gapWidth / 2f;
            // Bars for one category are collected first and drawn after all series are seen, in
            // whatever order smethod_44 leaves them.
            System.Collections.ArrayList pending = new System.Collections.ArrayList();
            for (int j = 0; j < list.Count; j++) {
                ChartSeries chartSeries = (ChartSeries)list[j];
                int colorIndex = chartSeries.method_30();
                DataPointCollection points = chartSeries.method_11();
                int pointIndex = categoryIndex;
                if (itemAxis.__n7031245003a5041e8b66955c()) {
                    pointIndex = categoryCount - 1 - categoryIndex;
                }

                DataPoint dataPoint = points.method_1(pointIndex);
                int seriesIndex = j;
                if (dataPoint == null || dataPoint.imethod_2()) continue;
                double value = dataPoint.__na85700f27edee9e1be1fc1c1();
                // Points are drawn only when AdjustValueWithinLimits returns true. It may also
                // rewrite value and provides the stacked value.
                if (DrawingUtilities.AdjustValueWithinLimits(ref value, out double stackedValue, list, seriesIndex, pointIndex, rangeAxis.__nd3d27c4a5258b3c1648283f7(), rangeAxis.__n56e1a10eef361a7de3ba7295())) {
                    // Only the first series in the list has the baseline removed from its own
                    // value. Both non-zero kinds do the same subtraction.
                    if (baseKind == 1 && j == 0) {
                        value -= baseLine;
                    }
                    else if (baseKind == 2 && j == 0) {
                        value -= baseLine;
                    }

                    // With span 100 and plot height 200, value 20 and stackedValue 50 give height
                    // 40 and top 100. The flag-false branch sets y = zeroPos - 60 and flips height
                    // to -40, so the bar extends 40 pixels upward from y.
                    float height = (float)value / (float)(rangeAxis.__nd3d27c4a5258b3c1648283f7() - rangeAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
                    float top = (float)(stackedValue - baseLine) / (float)(rangeAxis.__nd3d27c4a5258b3c1648283f7() - rangeAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
                    float y = 0f;
                    if (rangeAxis.__n7031245003a5041e8b66955c()) {
                        y = zeroPos + (top - height);
                    }
                    else {
                        y = zeroPos - (top - height);
                        height = 0f - height;
                    }

                    // Slots hold boxed float x, y and height and a boxed double stackedValue; the
                    // unboxing casts below need exactly these types or throw InvalidCastException.
                    object[] entry = new object[5]
                    {
                    dataPoint, x, y, height, stackedValue
                    };
                    smethod_44(value, entry, pending, rangeAxis);
                    PointF labelPoint = smethod_46(chartArea, x, barWidth, depth, y, height);
                    // These label entries have three elements, without the positive flag used by
                    // the clustered paths.
                    labelInfos.Add(new object[3] { colorIndex, pointIndex, labelPoint });
                }
            }

            double scale = 1.0;
            // stackedValue is passed here instead of NaN. scale starts at 1 for each category and
            // is shared across its bars.
            for (int k = 0; k < pending.Count; k++) {
                object[] array = (object[])pending[k];
                DataPoint pendingPoint = (DataPoint)array[0];
                smethod_48(canvas, pendingPoint, chartArea, (float)array[1], barWidth, depth, (float)array[2], (float)array[3], (double)array[4], ref scale);
            }

            // Both lists are emptied after each category, so smethod_47 receives only that
            // category's labels.
            pending.Clear();
            smethod_47(canvas, chartArea, labelInfos);
            labelInfos.Clear();
        }
    }

    /// <summary>
    /// Interval-positioned counterpart of DrawVerticalLines. Categories map to slots by their axis
    /// interval index, and zeroPos comes from the caller, while the baseline is recomputed from the
    /// series list.
    /// </summary>
    private static void DrawHorizontalLines(IGraphicsCanvas canvas, ChartArea chartArea, float zeroPos, double baseValue) {
        SeriesCollection seriesCollection = chartArea.method_7();
        ChartAxis rangeAxis = chartArea.method_9();
        ChartAxis itemAxis = chartArea.method_1();
        int baseKind = SeriesValueHelper.smethod_38(seriesCollection.method_20());
        double baseLine = 0.0;
        if (baseKind == 1) {
            baseLine = rangeAxis.__n56e1a10eef361a7de3ba7295();
        }
        else if (baseKind == 2) {
            baseLine = rangeAxis.__nd3d27c4a5258b3c1648283f7();
        }
        System.Collections.ArrayList labelInfos = new System.Collections.ArrayList();
        int itemAxisMax = (int)itemAxis.__nd3d27c4a5258b3c1648283f7();
        int itemAxisMin = (int)itemAxis.__n56e1a10eef361a7de3ba7295();
        RankTier itemAxisIntervalUnit = itemAxis.__n02c48cb5daf7fcc504965c5f();
        // One slot per item-axis interval inclusive of both bounds; bars use a series count of 1,
        // so all series share one column.
        int intervalCount = AxisIntervalMath.smethod_32(itemAxisIntervalUnit, itemAxisMax, itemAxisMin, chartArea.__nc9921ec50396ad7d9aecf10f()) + 1;
        float categoryWidth = chartArea.method_13().method_7() / intervalCount;
        float barWidth = chartArea.method_13().method_14(big: false, intervalCount, 1);
        float depth = chartArea.method_13().method_15();
        float gapWidth = barWidth * chartArea.__n64b46ac44c4e9af752c1600f() / 100f;
        System.Collections.ArrayList catValues = SeriesValueHelper.smethod_84(chartArea.method_7().method_0(), chartArea.__nc9921ec50396ad7d9aecf10f());
        int count = catValues.Count;
        for (int i = 0; i < count; i++) {
            int categoryIndex = i;
            if (chartArea.__n9ddb966ab2d989ea7044e527() > 180) {
                categoryIndex = count - 1 - i;
            }

            // Category text must parse as an integer; the mapped value picks the slot through
            // smethod_32 against the item-axis value from __n56e1a10eef361a7de3ba7295.
            int catValIndex = int.Parse(catValues[categoryIndex].ToString());
            catValIndex = AxisIntervalMath.smethod_35(itemAxisIntervalUnit, catValIndex, chartArea.__nc9921ec50396ad7d9aecf10f());
            int intervalIndex = AxisIntervalMath.smethod_32(itemAxisIntervalUnit, catValIndex, (int)itemAxis.__n56e1a10eef361a7de3ba7295(), chartArea.__nc9921ec50396ad7d9aecf10f());
            float categoryOffset = (float)(categoryWidth * intervalIndex);
            float x = chartArea.method_13().method_3() + gapWidth / 2f + categoryOffset;
            System.Collections.ArrayList pending = new System.Collections.ArrayList();
            System.Collections.IList list = seriesCollection.method_20();
            for (int j = 0; j < list.Count; j++) {
                ChartSeries chartSeries = (ChartSeries)list[j];
                int colorIndex = chartSeries.method_30();
                DataPointCollection points = chartSeries.method_11();
                int pointIndex = categoryIndex;
                if (itemAxis.__n7031245003a5041e8b66955c()) {
                    pointIndex = count - 1 - categoryIndex;
                }

                DataPoint dataPoint = points.method_1(pointIndex);
                int seriesIndex = j;
                if (dataPoint == null || dataPoint.imethod_2()) continue;
                double value = dataPoint.__na85700f27edee9e1be1fc1c1();
                if (DrawingUtilities.AdjustValueWithinLimits(ref value, out double stackedValue, list, seriesIndex, pointIndex, rangeAxis.__nd3d27c4a5258b3c1648283f7(), rangeAxis.__n56e1a10eef361a7de3ba7295())) {
                    // As in DrawVerticalLines, only the first series has the baseline removed, for
                    // either non-zero kind.
                    if ((baseKind == 1 || baseKind == 2) && j == 0) {
                        value -= baseLine;
                    }

                    float height = (float)value / (float)(rangeAxis.__nd3d27c4a5258b3c1648283f7() - rangeAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
                    float top = (float)(stackedValue - baseLine) / (float)(rangeAxis.__nd3d27c4a5258b3c1648283f7() - rangeAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
                    float y = 0f;
                    if (rangeAxis.__n7031245003a5041e8b66955c()) {
                        y = zeroPos + (top - height);
                    }
                    else {
                        y = zeroPos - (top - height);
                        height = 0f - height;
                    }

                    object[] entry = new object[5]
                    {
                    dataPoint, x, y, height, stackedValue
                    };
                    smethod_44(value, entry, pending, rangeAxis);
                    PointF labelPoint = smethod_46(chartArea, x, barWidth, depth, y, height);
                    labelInfos.Add(new object[3] { colorIndex, pointIndex, labelPoint });
                }
            }

            double scale = 1.0;
            for (int k = 0; k < pending.Count; k++) {
                object[] array = (object[])pending[k];
                DataPoint pendingPoint = (DataPoint)array[0];
                smethod_48(canvas, pendingPoint, chartArea, (float)array[1], barWidth, depth, (float)array[2], (float)array[3], (double)array[4], ref scale);
            }

            pending.Clear();
            smethod_47(canvas, chartArea, labelInfos);
            labelInfos.Clear();
        }
    }

    /// <summary>
    /// Draws 100-percent stacked bars: each value is scaled against the sum of absolute values in
    /// its category. Categories with a zero total are skipped. Layout, deferred drawing and
    /// per-category label flushing follow DrawVerticalLines.
    /// </summary>
    internal static void DrawPercentLines(IGraphicsCanvas canvas, 
        ChartArea chartArea, double baseValue, int categoryCount) {
        SeriesCollection seriesCollection = chartArea.method_7();
        ChartAxis rangeAxis = chartArea.method_9();
        ChartAxis itemAxis = chartArea.method_1();
        // The baseline is fixed at 0 here. With method_5 300, bounds 0 and 100 and plot height
        // 200, the flag-false branch gives 300 - 0 = 300 and the flag-true branch gives 300 - 200
        // = 100.
        float zeroPos = 0f;
        if (chartArea.method_9().__n7031245003a5041e8b66955c()) {
            zeroPos = chartArea.method_13().method_5() - (float)System.Math.Abs(rangeAxis.__nd3d27c4a5258b3c1648283f7() * 1f / (float)(rangeAxis.__nd3d27c4a5258b3c1648283f7() - rangeAxis.__n56e1a10eef361a7de3ba7295())) * chartArea.method_13().method_11();
        }
        else {
            zeroPos = chartArea.method_13().method_5() - (float)System.Math.Abs(rangeAxis.__n56e1a10eef361a7de3ba7295() * 1f / (float)(rangeAxis.__nd3d27c4a5258b3c1648283f7() - rangeAxis.__n56e1a10eef361a7de3ba7295())) * chartArea.method_13().method_11();
        }
        // Value2 switches to PlaceLeaderLabels with the computed zeroPos.
        if (itemAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2) {
            PlaceLeaderLabels(canvas, chartArea, zeroPos, baseValue);
            return;
        }
        System.Collections.ArrayList labelInfos = new System.Collections.ArrayList();
        float categoryWidth = chartArea.method_13().method_7() / categoryCount;
        float barWidth = chartArea.method_13().method_14(big: false, categoryCount, 1);
        float depth = chartArea.method_13().method_15();
        float gapWidth = barWidth * (float)chartArea.__n64b46ac44c4e9af752c1600f() / 100f;
        for (int i = 0; i < categoryCount; i++) {
            int categoryIndex = i;
            if (chartArea.__n9ddb966ab2d989ea7044e527() > 180) {
                categoryIndex = categoryCount - 1 - i;
            }

            float x = chartArea.method_13().method_3() + categoryWidth * (float)categoryIndex + gapWidth / 2f;
            System.Collections.ArrayList pending = new System.Collections.ArrayList();
            System.Collections.IList list = seriesCollection.method_20();
            for (int j = 0; j < list.Count; j++) {
                ChartSeries chartSeries = (ChartSeries)list[j];
                int colorIndex = chartSeries.method_30();
                DataPointCollection points = chartSeries.method_11();
                int pointIndex = categoryIndex;
                if (itemAxis.__n7031245003a5041e8b66955c()) {
                    pointIndex = categoryCount - 1 - categoryIndex;
                }

                DataPoint dataPoint = points.method_1(pointIndex);
                int seriesIndex = j;
                if (dataPoint == null || dataPoint.imethod_2()) continue;
                // The total is taken per category from all series in the list; when it is zero, no
                // bar or label is produced for that series.
                double total = DrawingUtilities.SumAbsoluteValues(list, pointIndex);
                if (total != 0.0) {
                    double value = dataPoint.__na85700f27edee9e1be1fc1c1();
                    double stackedValue = value;
                    if (DrawingUtilities.AdjustValueByPercent(ref value, out stackedValue, list, seriesIndex, pointIndex, rangeAxis, total)) {
                        // The value becomes a percent of the total before scaling: 25 of 50 is 50
                        // percent, which is 100 pixels with a span of 100 and a plot height of
                        // 200.
                        float height = (float)value * 100f / (float)total / (float)(rangeAxis.__nd3d27c4a5258b3c1648283f7() - rangeAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
                        float top = (float)stackedValue * 100f / (float)total / (float)(rangeAxis.__nd3d27c4a5258b3c1648283f7() - rangeAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
                        float y = 0f;
                        if (rangeAxis.__n7031245003a5041e8b66955c()) {
                            y = zeroPos + (top - height);
                        }
                        else {
                            y = zeroPos - (top - height);
                            height = 0f - height;
                        }

                        object[] entry = new object[5]
                        {
                    dataPoint, x, y, height, stackedValue
                        };
                        smethod_44(value, entry, pending, rangeAxis);
                        PointF labelPoint = smethod_46(chartArea, x, barWidth, depth, y, height);
                        labelInfos.Add(new object[3] { colorIndex, pointIndex, labelPoint });
                    }
                }
            }

            // As in the other line variants, pending bars draw after the category's series loop,
            // with scale reset to 1 for each category.
            double scale = 1.0;
            for (int k = 0; k < pending.Count; k++) {
                object[] array = (object[])pending[k];
                DataPoint pendingPoint = (DataPoint)array[0];
                smethod_48(canvas, pendingPoint, chartArea, (float)array[1], barWidth, depth, (float)array[2], (float)array[3], (double)array[4], ref scale);
            }

            pending.Clear();
            smethod_47(canvas, chartArea, labelInfos);
            labelInfos.Clear();
        }
    }
}
