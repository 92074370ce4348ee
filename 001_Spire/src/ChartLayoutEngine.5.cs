/*
 * Lays out and draws the line-type series that share one axis group of a chart, and collects label
 * positions for them. RenderSeries picks the primary or secondary axes and maps each category
 * index of every matching series to a screen point. It draws error bars, drop lines, markers and
 * connecting lines only for the series passed in. It then walks all those series per category to
 * draw high-low lines and up/down bars. Unless it hands off to BuildDataPoints, it returns
 * object[4] entries that RenderAllSeries unpacks in the same order, so the two methods must agree
 * on that layout.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayoutEngine
{
    /// <summary>
    /// Coordinates are computed for every line series on the same axis group so the per-category
    /// pass at the end can compare them, but label entries come only from the points of series.
    /// </summary>
    internal static ArrayList RenderSeries(RenderContext3 context, ChartSeries2 series,
        Rectangle bounds, float baseline, double crossValue, int pointCount)
    {
        ArrayList labelEntries = new ArrayList();
        ChartModel2 model = series.axun();
        // These two chart types are passed to atjd below to select the series that take part in
        // the layout.
        Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] lineTypes =
            new Spire.Presentation.Converter.Cells.Charts.Interface.Enums.
                ChartType_Chart[2];

        lineTypes[0] = Spire.Presentation.Converter.Cells.Charts.Interface.Enums.
            ChartType_Chart.Line;

        lineTypes[1] =
            Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart
                .LineWithDataMarkers;

        AxisGroup axisGroup = series.axvd();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;

        // Any axis group other than Secondary uses the first pair of axes.
        if (axisGroup != AxisGroup.Secondary)
        {
            categoryAxis = model.cxg();
            valueAxis = model.cxo();
        }
        else
        {
            categoryAxis = model.cxf();
            valueAxis = model.cxn();
        }

        // When the category axis reports LabelPosition.Left, layout goes to BuildDataPoints and
        // none of the code below runs; crossValue is narrowed to float on the way.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.Left)
            return BuildDataPoints(context, series, bounds, baseline, (double)(float)crossValue);

        ChartBuilder allSeries = model.cxl();
        // The gap value is divided by 100, so 150 becomes 1.5, which later sizes the up/down bars.
        float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;

        // When this value axis flag is set, max, min and the crossing value all pass through
        // MathUtil.avmt, so the offset arithmetic below compares values on the same scale.
        double maxValue = valueAxis.__ne7f6c011776e8db7cd330b54()
            ? MathUtil.avmt(valueAxis.__nb17ef6d19c7a5b1ee83b907c())
            : valueAxis.__nb17ef6d19c7a5b1ee83b907c();

        double minValue = valueAxis.__ne7f6c011776e8db7cd330b54()
            ? MathUtil.avmt(valueAxis.__nf5ca38f748a1d6eaf726b8a4())
            : valueAxis.__nf5ca38f748a1d6eaf726b8a4();

        crossValue = valueAxis.__ne7f6c011776e8db7cd330b54()
            ? MathUtil.avmt(crossValue)
            : crossValue;

        bool hasDropLines = series.__n9400f1b21cb527d7fa3d3eab();
        LabelFormat dropLines = series.axuy();
        LabelFormat highLowLines = series.axuz();
        BarStyle upBars = series.__n4e07408562bedb8b60ce05c1();
        BarStyle downBars = series.axvb();
        int columnCount;

        // The column count decides whether points sit in column centers or on column edges. With 5
        // points over a width of 400, the flag case gives 5 columns of 80 and X = 80*i + 1 + 40;
        // otherwise 4 columns of 100 give X = 100*i + 1. A single point would give 0 columns, so
        // the count is raised to 1.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
        {
            columnCount = pointCount;
        }
        else
        {
            columnCount = pointCount - 1;

            if (columnCount == 0)
                columnCount = 1;
        }

        double columnWidth = (double)bounds.Width / (double)columnCount;
        ArrayList seriesPoints = new ArrayList();
        // seriesPoints receives one list per series returned here, in this order, and the up/down
        // bar logic treats index 0 and the last index as the first and last series.
        IList lineSeries = allSeries.atjd(axisGroup, lineTypes);

        for (int seriesIndex = 0; seriesIndex < lineSeries.Count; seriesIndex++)
        {
            ChartSeries2 current = (ChartSeries2)lineSeries[seriesIndex];
            int currentIndex = current.axvf();
            // This is the starting pen; each drawn point replaces it below, so DrawSeriesLines
            // receives the pen of the last point not skipped, or this one if every point is
            // skipped.
            Pen pen = PenFactory.amig(current.axur());
            ArrayList points = new ArrayList();
            PointCollection dataPoints = current.axuv();
            double average = 0d;
            int averagedCount = 0;

            // The mean of the usable values is needed only by the StandardDeviation error bar
            // case; it stays 0 when no point qualifies.
            for (int k = 0; k < pointCount; k++)
            {
                DataPoint2 dataPoint = dataPoints.ahyk(k);

                if (dataPoint != null && !dataPoint.__n5feceb66ffc86f38d952786c())
                {
                    average += dataPoint.__n3fdba35f04dc8c462986c992();
                    averagedCount++;
                }
            }

            // The divisor is the number of points that were summed.
            if (averagedCount > 0)
            {
                average /= averagedCount;
            }

            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint2 point = dataPoints.ahyk(pointIndex);

                // The null placeholder keeps list positions aligned with category indexes, which
                // the per-category pass relies on when it reads points[pointIndex].
                if (point == null || point.__n5feceb66ffc86f38d952786c() || point.ajui())
                {
                    points.Add(null);
                    continue;
                }

                pen = PenFactory.amig(point.ajue());
                double positionX = (float)columnWidth * pointIndex + 1f;

                if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
                    positionX += (float)(columnWidth / 2d);

                // When this category axis flag is set, X is mirrored from the right edge, so index
                // 0 lands at the far right.
                if (!categoryAxis.__n2c624232cdd221771294dfbb())
                    positionX = bounds.X + positionX;
                else
                    positionX = bounds.X + bounds.Width - positionX;

                double positionY = baseline;
                double value = point.__n3fdba35f04dc8c462986c992();
                // The offset is the value's distance from the crossing value scaled to the plot
                // height: value 30, cross 0, range 0 to 100 and height 200 give 60 pixels. These
                // pixels are subtracted from the baseline unless the value axis flag checked below
                // adds them.
                double offset = (value - crossValue) / (maxValue - minValue) * bounds.Height;
                // Error bar settings come from series, not current, yet they are evaluated for
                // every series in the list; drawing is limited to series further down.
                DataLabel2 errorBars = series.axup();
                PointF errorOrigin = new PointF((float)positionX, baseline);
                float plus = 0f;
                float minus = 0f;

                if (errorBars != null)
                {
                    double scaled;

                    // This is the height between adjacent entries of pci, e.g. 200 pixels over 5
                    // entries gives 50. With fewer than two entries it is 0, and every computed
                    // error amount becomes 0.
                    double tickInterval = valueAxis.pci.Count > 1 ? (double)bounds.Height / (valueAxis.pci.Count - 1) : 0d;
                    switch (errorBars.__n7902699be42c8a8e46fbbb45())
                    {
                        case TabStop.Custom:
                            double amount = 0d;

                            // A missing or unconvertible entry leaves amount at 0 after logging,
                            // so the bar has no extent on that side.
                            try
                            {
                                amount = errorBars.__nef2d127de37b942baad06145().Count <= pointIndex
                                    ? 0d
                                    : Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[pointIndex]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }

                            // Data units become pixels through the axis divisor: tick 50, amount
                            // 10 and divisor 20 give 25 pixels.
                            scaled = tickInterval *
                                     (amount / valueAxis.__n8527a891e224136950ff32ca());
                            // The value round-trips through a string in the current culture; if
                            // parsing fails, plus becomes 0.
                            float.TryParse(scaled.ToString(), out plus);

                            // If this conversion throws, amount still holds the plus-side value
                            // from above.
                            try
                            {
                                amount = errorBars.__ne7f6c011776e8db7cd330b54().Count > pointIndex
                                    ? Convert.ToDouble(errorBars.__ne7f6c011776e8db7cd330b54()[pointIndex])
                                    : 0d;
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }

                            scaled = tickInterval *
                                     (amount / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(scaled.ToString(), out minus);
                            break;

                        case TabStop.FixedValue:
                            scaled = tickInterval *
                                     (errorBars.__n4e07408562bedb8b60ce05c1() /
                                      valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(scaled.ToString(), out plus);
                            minus = plus;
                            break;

                        case TabStop.Percentage:
                            // This case takes a percentage of the point's own value: value 40,
                            // divisor 20, 10 percent and tick 50 give 50 * 2 * 0.1 = 10 pixels on
                            // each side.
                            scaled = tickInterval *
                                     (point.__n3fdba35f04dc8c462986c992() /
                                      valueAxis.__n8527a891e224136950ff32ca() *
                                      (errorBars.__n4e07408562bedb8b60ce05c1() / 100d));
                            float.TryParse(scaled.ToString(), out plus);
                            minus = plus;
                            break;

                        case TabStop.StandardDeviation:
                            // Unlike the other cases, this one does not divide by the axis
                            // divisor; the amount is the tick interval times the series average
                            // times the configured value.
                            scaled = tickInterval * average *
                                     errorBars.__n4e07408562bedb8b60ce05c1();
                            float.TryParse(scaled.ToString(), out plus);
                            minus = plus;

                            // bounds.Y / pointCount is integer division. The bar is drawn from
                            // meanPoint here rather than from errorOrigin, which is why the call
                            // after the switch excludes this case.
                            float center = (float)((average - crossValue) / (maxValue - minValue) * bounds.Height) -
                                           bounds.Y / pointCount;

                            if (valueAxis.__n2c624232cdd221771294dfbb())
                                errorOrigin.Y += (float)offset;
                            else
                                errorOrigin.Y -= (float)offset;

                            PointF meanPoint = new PointF(errorOrigin.X, center);

                            if (current.Equals(series))
                                errorBars.aeov(meanPoint, plus, minus);
                            break;

                        case TabStop.StandardError:
                            // Standard error ignores the data: wide or square plots get 1.2 tick
                            // intervals, tall plots 0.8.
                            if (bounds.Height <= bounds.Width)
                                plus = (float)(tickInterval * 1.2);
                            else
                                plus = (float)(tickInterval * 0.8);

                            minus = plus;
                            break;
                    }

                    // For every type but StandardDeviation, the bar origin follows the point
                    // vertically by the same offset as positionY.
                    if (errorBars.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
                    {
                        if (valueAxis.__n2c624232cdd221771294dfbb())
                            errorOrigin.Y += (float)offset;
                        else
                            errorOrigin.Y -= (float)offset;
                    }
                }

                // Error bars are drawn only for the series being rendered, and only when it has
                // settings.
                if (current.Equals(series) && errorBars != null &&
                    errorBars.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
                    errorBars.aeov(errorOrigin, plus, minus);

                if (valueAxis.__n2c624232cdd221771294dfbb())
                    positionY += offset;
                else
                    positionY -= offset;

                PointF location = new PointF((float)positionX, (float)positionY);
                points.Add(location);

                // Drop lines, markers and label entries are produced only for series; the other
                // series contribute positions only.
                if (current.Equals(series))
                {
                    if (hasDropLines)
                        PenFactory.amif(context, (float)positionX, (float)positionY, (float)positionX, baseline,
                            dropLines);

                    ShapeDrawer2.tfd(context, (float)positionX, (float)positionY, point.ajub(),
                        (float)point.ajub().__nd4735e3a265e16eee03f5971());

                    // The entry layout [series index, point index, location, category axis] must
                    // match the casts in RenderAllSeries.
                    object[] entry = new object[4];
                    entry[0] = currentIndex;
                    entry[1] = pointIndex;
                    entry[2] = location;
                    entry[3] = categoryAxis;
                    labelEntries.Add(entry);
                }
            }

            // The connecting lines receive the list with its null gaps.
            if (current.Equals(series))
                DrawSeriesLines(context, series, (IList)points, pen, bounds);

            seriesPoints.Add(points);
        }

        // For each category, the points of all line series at that index are compared to draw
        // high-low lines and up/down bars.
        for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
        {
            bool hasMaxY = false;
            bool hasMinY = false;
            float maxY = 0f;
            float minY = 0f;
            float lineX = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;

            for (int k = 0; k < seriesPoints.Count; k++)
            {
                ArrayList points = (ArrayList)seriesPoints[k];

                if (points.Count <= pointIndex || points[pointIndex] == null)
                    continue;

                PointF location = (PointF)points[pointIndex];
                lineX = location.X;

                // Y values are screen coordinates, so maxY is the lowest point drawn and minY the
                // highest; minY exists only once two series have a point here. Ys of 120, 80 and
                // 150 give maxY 120, then minY 80, then maxY 150.
                if (!hasMaxY)
                {
                    maxY = location.Y;
                    hasMaxY = true;
                }
                else if (hasMinY)
                {
                    if (maxY < location.Y)
                        maxY = location.Y;

                    if (minY > location.Y)
                        minY = location.Y;
                }
                else if (maxY < location.Y)
                {
                    minY = maxY;
                    maxY = location.Y;
                    hasMinY = true;
                }
                else
                {
                    minY = location.Y;
                    hasMinY = true;
                }

                // firstY comes only from the series at index 0 and lastY only from the last one,
                // so with a single series, or when either lacks a point here, no bar is drawn.
                if (k == 0)
                {
                    firstY = location.Y;
                    hasFirst = true;
                }
                else if (k == seriesPoints.Count - 1)
                {
                    lastY = location.Y;
                    hasLast = true;
                }
            }

            // TryClipLabel may adjust the endpoints by reference (lineX is passed for both X
            // values), and the line is drawn only when it returns true.
            if (series.__nf5ca38f748a1d6eaf726b8a4() && hasMaxY && hasMinY &&
                TryClipLabel(bounds, ref lineX, ref maxY, ref lineX, ref minY))
                PenFactory.amif(context, lineX, maxY, lineX, minY, highLowLines);

            if (series.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
            {
                // Bar width shrinks with the gap ratio and is truncated: a column of 100 with gap
                // 1.5 gives 100 / 2.5 = 40.
                int barWidth = (int)(columnWidth / (1f + gapRatio));
                RectangleF bar = default(RectangleF);

                // When firstY is at or above lastY on screen, the bar is filled with downBars,
                // otherwise with upBars; equal Ys give a zero-height down bar.
                if (firstY <= lastY)
                {
                    bar.Width = (float)barWidth;
                    bar.Height = lastY - firstY;
                    bar.X = lineX - bar.Width / 2f;
                    bar.Y = firstY;
                    FillBarBackground(context, downBars, bar);
                }
                else
                {
                    bar.Width = (float)barWidth;
                    bar.Height = firstY - lastY;
                    bar.X = lineX - bar.Width / 2f;
                    bar.Y = lastY;
                    FillBarBackground(context, upBars, bar);
                }
            }
        }

        // Holds entries only for the drawn points of the rendered series, in category order.
        return labelEntries;
    }

    /// <summary>
    /// Places a callout for each entry produced by RenderSeries, unpacking the object[4] in the
    /// order it was built.
    /// </summary>
    internal static void RenderAllSeries(RenderContext3 context, ChartModel2 model, ArrayList entries)
    {
        for (int index = 0; index < entries.Count; index++)
        {
            object[] entry = (object[])entries[index];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            PointF location = (PointF)entry[2];
            ValueAxis axis = (ValueAxis)entry[3];

            // The callout size is the same for every entry: a model value times MathUtil.avmn,
            // truncated to int.
            int size = (int)(model.__n5feceb66ffc86f38d952786c() *
                             MathUtil.avmn);

            LayoutCallout(context, axis, seriesIndex, pointIndex, location, size);
        }
    }
}
