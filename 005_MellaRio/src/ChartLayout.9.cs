/*
 * Turns one stacked line series into screen points inside a plot rectangle, stacking each value on
 * the same-signed values of the series before it in its stack. The other series of the stack are
 * walked only when the flags that gate high-low lines and up-down bars are set; their per-category
 * points feed a second pass that draws those lines and bars. Along the way it draws error bars,
 * drop lines and the series path, and collects one label entry for each drawn point. A Time
 * category axis hands the whole job to LayoutSeries.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Lays out chart series inside the specified bounds.
/// </summary>
internal partial struct ChartLayout
{
    /// <summary>
    /// Computes the points of a stacked line series and returns its label entries.
    /// </summary>
    /// <param name="context">The render context.</param>
    /// <param name="chart">The series being rendered.</param>
    /// <param name="rect">The plot rectangle.</param>
    /// <param name="dropLineEnd">The Y coordinate where drop lines end.</param>
    /// <param name="pointCount">The number of points per series.</param>
    /// <returns>The label entries of the rendered series.</returns>
    internal static ArrayList BuildSeriesPoints(RenderContext2 context, DataSeries chart, Rectangle rect, float dropLineEnd, int pointCount)
    {
        ChartModel model = chart.agxe();
        // Only series of these two stacked kinds on the same axis group form the stack that values
        // are summed over.
        TokenKind[] chartTypes = new TokenKind[2];
        chartTypes[0] = TokenKind.StackedLine;
        chartTypes[1] = TokenKind.StackedLineMarkers;
        LegendPosition axisGroup = chart.agxv();

        AxisScale categoryAxis;
        AxisScale valueAxis;
        // The secondary group reads both axes from the secondary getters, so a series is scaled
        // against the axes of its own group.
        if (axisGroup == LegendPosition.Secondary)
        {
            categoryAxis = model.__n3fdba35f04dc8c462986c992();
            valueAxis = model.alfd();
        }
        else
        {
            categoryAxis = model.alex();
            valueAxis = model.alfe();
        }

        // Returns early, before any stacking, drop lines or labels are computed here.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Time)
            return LayoutSeries(context, chart, rect, dropLineEnd);

        float baseY;
        // The baseline is where value zero sits: the ratio of __nb17… to (__nb17… minus __nf5ca…)
        // scaled to the height, measured up from the bottom when the axis flag is set and down
        // from the top otherwise.
        if (valueAxis.__n73475cb40a568e8da8a045ce())
            baseY = rect.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;
        else
            baseY = rect.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;

        SeriesCollection2 seriesList = model.alfb();
        float gapScale = chart.__n4523540f1504cd17100c4835() / 100f;
        bool showDropLines = chart.__n9400f1b21cb527d7fa3d3eab();
        ArrowLineStyle dropLines = chart.__nef2d127de37b942baad06145();
        ArrowLineStyle highLowLines = chart.agxp();
        Segment risingBars = chart.__n4b227777d4dd1fc61c6f884f();
        Segment fallingBars = chart.agxr();
        ArrayList labels = new ArrayList();

        int categoryCount = pointCount;
        // The cast truncates, so a fractional count loses its fraction.
        if (categoryAxis.arum)
            categoryCount = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        int slotCount;
        // Centered placement gives each category a full slot; otherwise points sit on slot edges,
        // so n categories need n-1 gaps.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            // A single category would give zero gaps and divide by zero below, so one slot is used
            // instead.
            if (slotCount == 0)
                slotCount = 1;
        }

        // Example: width 400 with 5 edge-placed categories gives 4 slots of 100; centered gives 5
        // slots of 80.
        double slotWidth = (double)rect.Width / (double)slotCount;
        ArrayList seriesPoints = new ArrayList();
        ArrayList ownPoints = new ArrayList();
        IList stacked = seriesList.own(axisGroup, chartTypes);

        // Loop for each series of the stack
        for (int seriesIndex = 0; seriesIndex < stacked.Count; seriesIndex++)
        {
            DataSeries current = (DataSeries)stacked[seriesIndex];
            // stackIndex bounds the summing loops below, so only series before it in stacked are
            // added to this one.
            int stackIndex = seriesList.own(current, axisGroup, chartTypes);
            int seriesId = current.agxx();

            // With alfv set, only the rendered series is processed, and the second pass at the end
            // is skipped too.
            if (model.alfv() && !current.Equals(chart))
                continue;
            // Other series are kept only when high-low lines or up-down bars need them.
            if (!chart.__n6f4b6612125fb3a0daecd279() && !chart.__nf5ca38f748a1d6eaf726b8a4() && !current.Equals(chart))
                continue;

            ArrayList points = new ArrayList();
            DataPointCollection values = current.agxm();
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint2 point = values.GetPoint(pointIndex);
                // A null placeholder keeps every list aligned by pointIndex, which the second pass
                // depends on.
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    points.Add(null);
                    if (current.Equals(chart))
                        ownPoints.Add(null);
                    continue;
                }

                // Example: slot 100, index 2 gives 201, and centering adds 50 for 251; a flipped
                // category axis then mirrors it from the right edge.
                double x = (float)slotWidth * pointIndex + 1f;
                if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
                    x += (float)(slotWidth / 2d);
                if (categoryAxis.__n73475cb40a568e8da8a045ce())
                    x = rect.X + rect.Width - x;
                else
                    x = rect.X + x;

                double value = point.__n8527a891e224136950ff32ca();
                double total = value;
                // Positive values stack only on earlier positive values and negative ones only on
                // earlier non-positive ones, so the two signs build separate stacks. Example:
                // value 3 over earlier 2, -1 and 4 gives 9; value -2 over earlier -1 gives -3.
                if (value >= 0d)
                {
                    for (int below = 0; below < stackIndex; below++)
                    {
                        DataPoint2 belowPoint = ((DataSeries)stacked[below]).agxm().GetPoint(pointIndex);
                        // Earlier series with no point at this index add nothing.
                        if (belowPoint != null)
                        {
                            double belowValue = belowPoint.__n8527a891e224136950ff32ca();
                            if (belowValue > 0d)
                                total += belowValue;
                        }
                    }
                }
                else
                {
                    for (int below = 0; below < stackIndex; below++)
                    {
                        DataPoint2 belowPoint = ((DataSeries)stacked[below]).agxm().GetPoint(pointIndex);
                        if (belowPoint != null)
                        {
                            double belowValue = belowPoint.__n8527a891e224136950ff32ca();
                            if (belowValue <= 0d)
                                total += belowValue;
                        }
                    }
                }

                // This is a pixel distance from the baseline, and the sign of value picks the
                // direction below. Example: total 9, axis span 20, height 200 gives 90.
                float y = (float)Math.Abs(total) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;

                SeriesErrorBars errorBars = chart.agxg();
                // Error bars are drawn only for the rendered series, not for the other series of
                // the stack.
                if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != FlagKind.None && current.Equals(chart))
                {
                    PointF origin = new PointF((float)x, baseY);
                    double plus = 0d;
                    double minus = 0d;
                    switch (errorBars.__ne7f6c011776e8db7cd330b54())
                    {
                        // Custom amounts come per index from two lists; an index past the end of a
                        // list counts as zero.
                        case LabelMode.Custom:
                            if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex)
                                plus = errorBars.yct(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex]);
                            else
                                plus = 0d;
                            if (errorBars.__nef2d127de37b942baad06145().Count > pointIndex)
                                minus = errorBars.yct(errorBars.__nef2d127de37b942baad06145()[pointIndex]);
                            else
                                minus = 0d;
                            break;
                        case LabelMode.Fixed:
                            plus = errorBars.__nd4735e3a265e16eee03f5971();
                            minus = plus;
                            break;
                        // Example: amount 10 on value -5 gives 0.5 each way, using the series' own
                        // value rather than the stacked total.
                        case LabelMode.Percentage:
                            plus = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    float plusHeight = (float)plus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;
                    float minusHeight = (float)minus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;

                    // The origin is shifted the same way the point itself is placed below, so the
                    // bars start at the plotted point.
                    if (valueAxis.__n73475cb40a568e8da8a045ce())
                    {
                        if (value < 0d)
                            origin.Y -= y;
                        else
                            origin.Y += y;
                    }
                    else
                    {
                        if (value < 0d)
                            origin.Y += y;
                        else
                            origin.Y -= y;
                    }

                    errorBars.yct(origin, plusHeight, minusHeight);
                }

                // With the flipped value axis, positive values move down from the baseline;
                // otherwise they move up.
                if (valueAxis.__n73475cb40a568e8da8a045ce())
                {
                    if (value < 0d)
                        y = baseY - y;
                    else
                        y = baseY + y;
                }
                else
                {
                    if (value < 0d)
                        y = baseY + y;
                    else
                        y = baseY - y;
                }

                PointF location = new PointF((float)x, (float)y);
                points.Add(location);

                // Drop lines, own points and labels come only from the rendered series.
                if (current.Equals(chart))
                {
                    if (showDropLines)
                        dropLines.__n5feceb66ffc86f38d952786c((float)x, (float)y, (float)x, dropLineEnd);

                    ownPoints.Add(location);
                    // Each label entry holds the series id, the point index, the location and the
                    // category axis, in that order.
                    object[] label = new object[4];
                    label[0] = seriesId;
                    label[1] = pointIndex;
                    label[2] = location;
                    label[3] = categoryAxis;
                    labels.Add(label);
                }
            }

            // Count includes null placeholders, so this tests pointCount rather than the number of
            // real points.
            if (current.Equals(chart) && points.Count > 1)
                RenderPath(context, chart, points, rect);

            seriesPoints.Add(points);
        }

        if (!model.alfv())
        {
            // Second pass: for each category, scans the points of every collected series to find
            // the Y extremes and the first and last Y values.
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                bool hasMax = false;
                bool hasMin = false;
                float maxY = 0f;
                float minY = 0f;
                float centerX = 0f;
                bool hasFirst = false;
                bool hasLast = false;
                float firstY = 0f;
                float lastY = 0f;

                for (int listIndex = 0; listIndex < seriesPoints.Count; listIndex++)
                {
                    ArrayList points = (ArrayList)seriesPoints[listIndex];
                    if (points.Count <= pointIndex || points[pointIndex] == null)
                        continue;

                    PointF position = (PointF)points[pointIndex];
                    centerX = position.X;

                    // The first point found sets maxY, the second sorts itself against it into
                    // minY, and later points only widen the range. One point alone leaves hasMin
                    // false and draws no line.
                    if (!hasMax)
                    {
                        maxY = position.Y;
                        hasMax = true;
                    }
                    else if (!hasMin)
                    {
                        if (maxY < position.Y)
                        {
                            minY = maxY;
                            maxY = position.Y;
                        }
                        else
                        {
                            minY = position.Y;
                        }
                        hasMin = true;
                    }
                    else
                    {
                        if (maxY < position.Y)
                            maxY = position.Y;
                        if (minY > position.Y)
                            minY = position.Y;
                    }

                    // First and last refer to positions in seriesPoints, so a null at either end
                    // leaves the flag unset. With a single list, index 0 never counts as last.
                    if (listIndex == 0)
                    {
                        firstY = position.Y;
                        hasFirst = true;
                    }
                    else if (listIndex == seriesPoints.Count - 1)
                    {
                        lastY = position.Y;
                        hasLast = true;
                    }
                }

                // centerX is the X of the last series that had a point at this index.
                if (chart.__nf5ca38f748a1d6eaf726b8a4() && hasMax && hasMin)
                    highLowLines.__n5feceb66ffc86f38d952786c(centerX, maxY, centerX, minY);

                if (chart.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
                {
                    // Example: slot 100 with gap 150 gives 100 / 2.5 = 40 pixels, truncated to
                    // int.
                    int barWidth = (int)(slotWidth / (1f + gapScale));
                    RectangleF bar = default(RectangleF);
                    // A first Y at or above the last Y on screen draws with fallingBars, spanning
                    // the two Y values and centered on centerX; otherwise risingBars is used.
                    if (firstY <= lastY)
                    {
                        bar.Width = (float)barWidth;
                        bar.Height = lastY - firstY;
                        bar.X = centerX - bar.Width / 2f;
                        bar.Y = firstY;
                        ClipLabelRect(context, fallingBars, bar);
                    }
                    else
                    {
                        bar.Width = (float)barWidth;
                        bar.Height = firstY - lastY;
                        bar.X = centerX - bar.Width / 2f;
                        bar.Y = lastY;
                        ClipLabelRect(context, risingBars, bar);
                    }
                }
            }

            // Only the rendered series' points, nulls included, are passed on.
            PointLayoutBuilder.ClipPoints(context, chart, ownPoints, rect);
        }

        return labels;
    }
}
