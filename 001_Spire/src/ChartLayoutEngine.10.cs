/*
 * Lays out one stacked-line series inside a plot rectangle, draws it, and returns label anchor
 * entries for its points. It picks the primary or secondary axes from the series' axis group, and
 * hands off to BuildLineSeries when the category axis reports LabelPosition.None. Otherwise it
 * walks every stacked-line series in the same group so that each value can be stacked onto the
 * series below it. Only the series passed in gets markers, drop lines, connecting lines and label
 * placement; the others only supply stacked positions. Those per-series point lists are then
 * scanned column by column to draw high-low lines and up/down bars across the whole stack.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutEngine
{
    /// <summary>
    /// Returns an ArrayList of object[4] entries {series order, point index, PointF, category
    /// axis}, one for each point of the given series that is non-null and not flagged by
    /// __n5feceb66ffc86f38d952786c. pointCount bounds every loop over points, and dropLineEnd is
    /// the Y where drop lines stop.
    /// </summary>
    internal static ArrayList LayoutChartSeries(RenderContext3 context, ChartSeries2 series, System.Drawing.Rectangle bounds, float dropLineEnd, int pointCount)
    {
        ArrayList labelEntries = new ArrayList();
        ChartModel2 chart = series.axun();
        // Only these two chart types count as members of the stack. atjd uses them both to list
        // the members and to find each member's position among them.
        ChartType_Chart[] stackedTypes = new ChartType_Chart[2];
        stackedTypes[0] = ChartType_Chart.LineStacked;
        stackedTypes[1] = ChartType_Chart.LineStackedWithDataMarkers;
        AxisGroup axisGroup = series.axvd();

        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        // Any group other than Secondary falls to the first pair of axes.
        if (axisGroup != AxisGroup.Secondary)
        {
            categoryAxis = chart.cxg();
            valueAxis = chart.cxo();
        }
        else
        {
            categoryAxis = chart.cxf();
            valueAxis = chart.cxn();
        }

        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.None)
        {
            return BuildLineSeries(context, series, bounds, dropLineEnd);
        }

        float baselineY;
        // baselineY is the Y coordinate of value zero. For example, with max 10, min -10 and
        // height 200, the unflagged branch gives Y + 10/20*200 = Y + 100, the middle of the
        // rectangle. The flagged branch measures the same distance up from the bottom, so the axis
        // runs the other way.
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            baselineY = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }
        else
        {
            baselineY = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }

        ChartBuilder seriesCollection = chart.cxl();
        int seriesCount = seriesCollection.Count;
        // The percentage becomes a fraction, so 150 turns into 1.5. The up/down bar width at the
        // end uses it.
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        double axisMin = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double axisMax = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        bool hasDropLines = series.__n9400f1b21cb527d7fa3d3eab();
        LabelFormat dropLineFormat = series.axuy();
        LabelFormat highLowFormat = series.axuz();
        BarStyle upBarStyle = series.__n4e07408562bedb8b60ce05c1();
        BarStyle downBarStyle = series.axvb();

        int slotCount;
        // When either flag holds, each point fills a whole slot and sits at its centre. Otherwise
        // points sit on slot boundaries, so n points span n-1 intervals. A single point would give
        // 0 intervals, so it is reset to 1 to keep the slot width division below finite.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
        {
            slotCount = pointCount;
        }
        else
        {
            slotCount = pointCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // With a width of 400 and 5 points, centred mode gives slots of 80 and boundary mode gives
        // slots of 100.
        double slotWidth = (double)bounds.Width / (double)slotCount;
        ArrayList seriesPointLists = new ArrayList();
        IList stackedSeries = seriesCollection.atjd(axisGroup, stackedTypes);

        for (int seriesIndex = 0; seriesIndex < stackedSeries.Count; seriesIndex++)
        {
            ChartSeries2 current = (ChartSeries2)stackedSeries[seriesIndex];
            // stackIndex is the position of the current series in the stack. Only the series
            // before it are added beneath its values.
            int stackIndex = seriesCollection.atjd(current, axisGroup, stackedTypes);
            int seriesOrder = current.axvf();
            // This series-level pen is replaced by each non-null point's pen, so the connecting
            // lines use the pen of the last non-null point.
            Pen pen = PenFactory.amig(current.axur());
            ArrayList points = new ArrayList();
            ArrayList categoryPoints = new ArrayList();
            PointCollection dataPoints = current.axuv();

            // The average comes from the series being laid out, not from the current one, and
            // missing or flagged points are left out of the sum and the divisor. For example,
            // values 2, 4 and one missing point give 6/2 = 3.
            double average = 0d;
            int averagedCount = 0;
            for (int avgIndex = 0; avgIndex < pointCount; avgIndex++)
            {
                DataPoint2 averagedPoint = series.axuv().ahyk(avgIndex);
                if (averagedPoint != null && !averagedPoint.__n5feceb66ffc86f38d952786c())
                {
                    average += averagedPoint.__n3fdba35f04dc8c462986c992();
                    averagedCount++;
                }
            }
            if (averagedCount > 0)
            {
                average /= averagedCount;
            }

            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                // A null point still adds a null entry to both lists. This keeps list indexes
                // equal to point indexes, which the column scan below relies on.
                DataPoint2 dataPoint = dataPoints.ahyk(pointIndex);
                if (dataPoint == null)
                {
                    points.Add((object)null);
                    categoryPoints.Add(null);
                    continue;
                }

                pen = PenFactory.amig(dataPoint.ajue());
                // For example, with a slot width of 80 at index 2 this gives 161, plus 40 in
                // centred mode. The result is then added to bounds.X, or mirrored from the right
                // edge when the category axis flag is set.
                double pointX = (float)slotWidth * pointIndex + 1f;
                if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
                {
                    pointX += (float)(slotWidth / 2d);
                }

                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    pointX = bounds.X + bounds.Width - pointX;
                }
                else
                {
                    pointX = bounds.X + pointX;
                }

                double value = dataPoint.__n3fdba35f04dc8c462986c992();
                double stackedValue = value;
                // Positive values stack only on positive values below them, and negative values
                // only on zero or negative ones, so both directions grow away from the baseline.
                // With lower values 3 and -2, a current value of 4 becomes 7 and a current value
                // of -1 becomes -3.
                if (value >= 0d)
                {
                    for (int lowerIndex = 0; lowerIndex < stackIndex; lowerIndex++)
                    {
                        DataPoint2 lowerPoint = ((ChartSeries2)stackedSeries[lowerIndex]).axuv().ahyk(pointIndex);
                        if (lowerPoint != null)
                        {
                            double lowerValue = lowerPoint.__n3fdba35f04dc8c462986c992();
                            if (lowerValue > 0d)
                            {
                                stackedValue += lowerValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int lowerIndex = 0; lowerIndex < stackIndex; lowerIndex++)
                    {
                        DataPoint2 lowerPoint = ((ChartSeries2)stackedSeries[lowerIndex]).axuv().ahyk(pointIndex);
                        if (lowerPoint != null)
                        {
                            double lowerValue = lowerPoint.__n3fdba35f04dc8c462986c992();
                            if (lowerValue <= 0d)
                            {
                                stackedValue += lowerValue;
                            }
                        }
                    }
                }

                // Here pointY is a pixel distance from the baseline, not a coordinate. Abs drops
                // the sign, and the direction is restored from value further down. For example, a
                // stacked value of 7 with a range of 20 and a height of 200 gives 70.
                float pointY = (float)Math.Abs(stackedValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                // The label is always the one from the series being laid out, even while other
                // stack members are processed. Its placement is stored only for that series.
                DataLabel2 dataLabel = series.axup();
                PointF labelAnchor = new PointF((float)pointX, baselineY);
                float labelWidth = 0f;
                float labelHeight = 0f;

                if (dataLabel != null && !dataPoint.__n5feceb66ffc86f38d952786c())
                {
                    double scaled;
                    double labelValue;
                    // tickInterval is the pixel spacing between adjacent pci entries. With fewer
                    // than two entries it is 0, which makes every scaled label size 0.
                    double tickInterval = valueAxis.pci.Count > 1 ? (double)bounds.Height / (valueAxis.pci.Count - 1) : 0d;
                    switch (dataLabel.__n7902699be42c8a8e46fbbb45())
                    {
                        // Custom reads the width and height per point from two lists, and an index
                        // past the end of a list gives 0. If the second conversion throws,
                        // labelValue still holds the width value.
                        case TabStop.Custom:
                            labelValue = 0d;
                            try
                            {
                                labelValue = dataLabel.__nef2d127de37b942baad06145().Count <= pointIndex ? 0d : Convert.ToDouble(dataLabel.__nef2d127de37b942baad06145()[pointIndex]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }

                            scaled = tickInterval * (labelValue / valueAxis.__n8527a891e224136950ff32ca());
                            // The size goes through a string and TryParse, so a failed parse
                            // leaves labelWidth at 0.
                            float.TryParse(scaled.ToString(), out labelWidth);

                            try
                            {
                                labelValue = dataLabel.__ne7f6c011776e8db7cd330b54().Count <= pointIndex ? 0d : Convert.ToDouble(dataLabel.__ne7f6c011776e8db7cd330b54()[pointIndex]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }

                            scaled = tickInterval * (labelValue / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(scaled.ToString(), out labelHeight);
                            break;

                        case TabStop.Fixed:
                            // Fixed uses one number from the label for every point, and the height
                            // equals the width.
                            scaled = tickInterval * (dataLabel.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(scaled.ToString(), out labelWidth);
                            labelHeight = labelWidth;
                            break;

                        case TabStop.Proportional:
                            // Proportional scales with the point's own raw value, not its stacked
                            // value, times the label's number read as a percentage.
                            scaled = tickInterval * (dataPoint.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (dataLabel.__n4e07408562bedb8b60ce05c1() / 100d));
                            float.TryParse(scaled.ToString(), out labelWidth);
                            labelHeight = labelWidth;
                            break;

                        case TabStop.Average:
                        {
                            // Average uses the mean computed before the point loop, so every point
                            // of a series gets the same size.
                            scaled = tickInterval * average * dataLabel.__n4e07408562bedb8b60ce05c1();
                            float.TryParse(scaled.ToString(), out labelWidth);
                            labelHeight = labelWidth;
                            float labelOffsetY = (float)(average / (axisMax - axisMin) * bounds.Height) - bounds.Y / pointCount;

                            // The anchor's Y is shifted here, but the stored placement below uses
                            // only its X together with labelOffsetY.
                            if (valueAxis.__n2c624232cdd221771294dfbb())
                            {
                                if (value < 0d)
                                {
                                    labelAnchor.Y -= pointY;
                                }
                                else
                                {
                                    labelAnchor.Y += pointY;
                                }
                            }
                            else
                            {
                                if (value < 0d)
                                {
                                    labelAnchor.Y += pointY;
                                }
                                else
                                {
                                    labelAnchor.Y -= pointY;
                                }
                            }

                            PointF labelPoint = new PointF(labelAnchor.X, labelOffsetY);
                            // Only the series being laid out records this placement. The general
                            // placement call after the switch skips Average.
                            if (current.Equals((object)series))
                            {
                                dataLabel.aeov(labelPoint, labelWidth, labelHeight);
                            }
                            break;
                        }

                        case TabStop.Auto:
                            // A wide or square plot gets labels of 1.2 tick intervals, and a tall
                            // plot gets 0.8.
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

                    // For the other modes, the anchor moves away from the baseline by pointY in
                    // the direction of the raw value's sign. The direction is inverted when the
                    // value axis flag is set.
                    if (dataLabel.__n7902699be42c8a8e46fbbb45() != TabStop.Average)
                    {
                        if (valueAxis.__n2c624232cdd221771294dfbb())
                        {
                            if (value < 0d)
                            {
                                labelAnchor.Y -= pointY;
                            }
                            else
                            {
                                labelAnchor.Y += pointY;
                            }
                        }
                        else
                        {
                            if (value < 0d)
                            {
                                labelAnchor.Y += pointY;
                            }
                            else
                            {
                                labelAnchor.Y -= pointY;
                            }
                        }
                    }
                }

                if (current.Equals((object)series) && !dataPoint.__n5feceb66ffc86f38d952786c() && dataLabel != null && dataLabel.__n7902699be42c8a8e46fbbb45() != TabStop.Average)
                {
                    dataLabel.aeov(labelAnchor, labelWidth, labelHeight);
                }

                // This turns the distance into a screen coordinate. For example, a baseline of
                // 300, a distance of 70 and a positive value on an unflagged axis give 230.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    if (value < 0d)
                    {
                        pointY = baselineY - pointY;
                    }
                    else
                    {
                        pointY = baselineY + pointY;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        pointY = baselineY + pointY;
                    }
                    else
                    {
                        pointY = baselineY - pointY;
                    }
                }

                PointF point = new PointF((float)pointX, (float)pointY);
                // Both lists receive the same point. categoryPoints feeds the column scan, and
                // points feeds line drawing.
                categoryPoints.Add(point);
                points.Add((object)point);

                if (current.Equals((object)series))
                {
                    if (hasDropLines)
                    {
                        // The drop line runs vertically from the point down or up to dropLineEnd.
                        PenFactory.amif(context, (float)pointX, (float)pointY, (float)pointX, dropLineEnd, dropLineFormat);
                    }

                    // A marker is drawn for every non-null point, including flagged ones. A label
                    // entry is added only for unflagged points.
                    ShapeDrawer2.tfd(context, (float)pointX, (float)pointY, dataPoint.ajub(), (float)dataPoint.ajub().__nd4735e3a265e16eee03f5971());

                    if (!dataPoint.__n5feceb66ffc86f38d952786c())
                    {
                        object[] entry = new object[4];
                        entry[0] = seriesOrder;
                        entry[1] = pointIndex;
                        entry[2] = point;
                        entry[3] = categoryAxis;
                        labelEntries.Add((object)entry);
                    }
                }
            }

            if (current.Equals((object)series))
            {
                // Lines are drawn only for the series being laid out. The other stack members only
                // contribute positions.
                DrawSeriesLines(context, current, (IList)points, pen, bounds);
            }

            seriesPointLists.Add(categoryPoints);
        }

        // Each column index is scanned across all stack members to find the extreme Ys and the
        // first and last members' Ys.
        for (int columnIndex = 0; columnIndex < pointCount; columnIndex++)
        {
            bool hasHigh = false;
            bool hasLow = false;
            float maxY = 0f;
            float minY = 0f;
            float columnX = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;

            for (int listIndex = 0; listIndex < seriesPointLists.Count; listIndex++)
            {
                ArrayList seriesPoints = (ArrayList)seriesPointLists[listIndex];
                if (seriesPoints.Count <= columnIndex || seriesPoints[columnIndex] == null)
                {
                    continue;
                }

                PointF point = (PointF)seriesPoints[columnIndex];
                columnX = point.X;

                // The first point seeds maxY, the second decides which of the two is min, and
                // later points only widen the range. With Ys of 120, 80 and 150, this gives max
                // 150 and min 80. Larger Y is lower on screen.
                if (!hasHigh)
                {
                    maxY = point.Y;
                    hasHigh = true;
                }
                else if (!hasLow)
                {
                    if (maxY < point.Y)
                    {
                        minY = maxY;
                        maxY = point.Y;
                    }
                    else
                    {
                        minY = point.Y;
                    }
                    hasLow = true;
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

                // firstY comes only from stack member 0 and lastY only from the last member. With
                // a single member, index 0 takes the first branch, so hasLast stays false and no
                // bar is drawn.
                if (listIndex == 0)
                {
                    firstY = point.Y;
                    hasFirst = true;
                }
                else if (listIndex == seriesPointLists.Count - 1)
                {
                    lastY = point.Y;
                    hasLast = true;
                }
            }

            // A high-low line needs at least two points in the column, and TryClipLabel must
            // return true. Its ref arguments can change the endpoints before drawing.
            if (series.__nf5ca38f748a1d6eaf726b8a4() && hasHigh && hasLow && TryClipLabel(bounds, ref columnX, ref maxY, ref columnX, ref minY))
            {
                PenFactory.amif(context, columnX, maxY, columnX, minY, highLowFormat);
            }

            if (series.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
            {
                // The bar width is the slot width divided by 1 plus the gap, truncated to an int.
                // For example, 80/(1+1.5) gives 32.
                int barWidth = (int)(slotWidth / (1f + gapWidth));
                RectangleF barRect = default(RectangleF);
                // When the first member's Y is at or above the last member's Y on screen, the bar
                // uses downBarStyle; otherwise it uses upBarStyle. Either way the rectangle spans
                // between the two Ys and is centred on the column.
                if (firstY <= lastY)
                {
                    barRect.Width = (float)barWidth;
                    barRect.Height = lastY - firstY;
                    barRect.X = columnX - barRect.Width / 2f;
                    barRect.Y = firstY;
                    FillBarBackground(context, downBarStyle, barRect);
                }
                else
                {
                    barRect.Width = (float)barWidth;
                    barRect.Height = firstY - lastY;
                    barRect.X = columnX - barRect.Width / 2f;
                    barRect.Y = lastY;
                    FillBarBackground(context, upBarStyle, barRect);
                }
            }
        }

        // The list holds entries only for the passed series' unflagged points, in point order.
        return labelEntries;
    }
}
