/*
 * Lays out one chart series inside a plot rectangle. LayoutDataPoints turns each data point's two
 * values into pixel positions and hands x and y error bars to rcv on the series' SeriesFormat
 * objects. It then passes the positions to ChartLayout2.DrawSeriesLines and CollectVisiblePoints,
 * and returns label entries for points whose label flag is set. The positions list stays
 * index-aligned with the series' data points, holding null for every point that gets no position,
 * so CollectVisiblePoints can pair entry i with data point i again. Horizontal placement uses a
 * per-unit slot width; vertical placement maps the y axis span onto bounds.Height from a base
 * line.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

/// <summary>
/// A stateless holder for static layout methods; it has no fields.
/// </summary>
internal struct ChartLayoutHelper3 {
    /// <summary>
    /// Returns a list of four-element object arrays, one per labelled point. The count argument
    /// bounds every loop, so dataPoints.aeoa must answer for indices 0 to count-1. baseY is the
    /// pixel row of the base line and baseValue the data value drawn on it.
    /// </summary>
    internal static ArrayList LayoutDataPoints(RenderContext3 context, ChartSeries2 series, Rectangle bounds, float baseY, double baseValue, int count) {
        ChartModel chart = series.avkb();
        AxisGroup axisGroup = series.avkr();
        AxisScale2 xAxis, yAxis;
        // The secondary group reads its pair of axes from the chart through different getters than
        // every other group does.
        if (axisGroup == AxisGroup.Secondary) {
            xAxis = chart.__n6b51d431df5d7f141cbececc();
            yAxis = chart.agha();
        } else {
            xAxis = chart.aggt();
            yAxis = chart.aghb();
        }
        _ = series.__n4523540f1504cd17100c4835() / 100f;

        double yMin = yAxis.__ne7f6c011776e8db7cd330b54() ? yAxis.ahxp(yAxis.__nf5ca38f748a1d6eaf726b8a4()) : yAxis.__nf5ca38f748a1d6eaf726b8a4();
        double yMax = yAxis.__ne7f6c011776e8db7cd330b54() ? yAxis.ahxp(yAxis.__nb17ef6d19c7a5b1ee83b907c()) : yAxis.__nb17ef6d19c7a5b1ee83b907c();
        if (yAxis.__ne7f6c011776e8db7cd330b54()) {
            baseValue = yAxis.ahxp(baseValue);
        }
        // The x range gets the same treatment, but only with the x axis' own flag.
        double xMin = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.ahxp(xAxis.__nf5ca38f748a1d6eaf726b8a4()) : xAxis.__nf5ca38f748a1d6eaf726b8a4();
        double xMax = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.ahxp(xAxis.__nb17ef6d19c7a5b1ee83b907c()) : xAxis.__nb17ef6d19c7a5b1ee83b907c();

        series.__n9400f1b21cb527d7fa3d3eab();
        series.avkm();
        series.avkn();
        series.__n4e07408562bedb8b60ce05c1();
        series.avkp();

        ArrayList labelEntries = new ArrayList();
        // Default slot width is pixels per x unit. For example, a width of 400 over xMin 0 and
        // xMax 4 gives 100.
        double slotWidth = bounds.Width / (xMax - xMin);
        bool isBarLayout = false;

        // In the horizontal group the slot width is replaced by bounds.Width divided by a division
        // count chosen below.
        if (axisGroup == AxisGroup.Horizontal) {
            double divisions = 0d;
            ChartType_Chart chartType = chart.__nda4ea2a5506f2693eae190d9().__n5feceb66ffc86f38d952786c(0).__n8527a891e224136950ff32ca();
            // The bar test reads the chart type of item 0 from the chart's collection, so only
            // that first entry decides it.
            bool isBarChart = chartType == ChartType_Chart.Bar
                || chartType == ChartType_Chart.Bar100PercentStacked
                || chartType == ChartType_Chart.Bar3D100PercentStacked
                || chartType == ChartType_Chart.Bar3DClustered
                || chartType == ChartType_Chart.Bar3DStacked
                || chartType == ChartType_Chart.BarStacked;
            // Bar types without the x axis flag divide the width by the span between
            // chart.__ne7f6c011776e8db7cd330b54's two range values. isBarLayout later stops the
            // half-slot shift.
            if (isBarChart && !xAxis.__n19581e27de7ced00ff1ce50b()) {
                divisions = chart.__ne7f6c011776e8db7cd330b54().__nb17ef6d19c7a5b1ee83b907c() - chart.__ne7f6c011776e8db7cd330b54().__nf5ca38f748a1d6eaf726b8a4();
                isBarLayout = true;
                // For plain Bar only, xMin is also moved to the lower of those range values, which
                // changes every pointX computed below.
                if (chartType == ChartType_Chart.Bar && !chart.__n31489056e0916d59fe3add79().__n19581e27de7ced00ff1ce50b()) {
                    xMin = chart.__ne7f6c011776e8db7cd330b54().__nf5ca38f748a1d6eaf726b8a4();
                }
            } else if (xAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c()) {
                // With either flag set, each point owns a whole slot, so count divisions are used.
                // Five points over 400 pixels give 80.
                divisions = count;
            } else {
                divisions = count - 1;
                if (divisions == 0d) {
                    divisions = 1d;
                }
            }
            slotWidth = bounds.Width / divisions;
        } else if (xAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c()) {
            xAxis.__nb17ef6d19c7a5b1ee83b907c();
            if (xAxis.__n5feceb66ffc86f38d952786c()) {
                slotWidth = bounds.Width / (xMax - xMin + 1d);
            }
        }

        ArrayList points = new ArrayList();
        DataPointCollection2 dataPoints = series.avkj();
        double meanX = 0d;
        double meanY = 0d;
        int summedCount = 0;
        // First pass sums both values of the usable points for the standard deviation error bars.
        for (int index = 0; index < count; index++) {
            DataPoint point = dataPoints.aeoa(index);
            if (point == null || point.__n5feceb66ffc86f38d952786c() || point.__n6b86b273ff34fce19d6b804e()) {
                continue;
            }
            meanX += point.__neb1e33e8a81b697b75855af6();
            meanY += point.__n3fdba35f04dc8c462986c992();
            summedCount++;
        }
        // The sums skip null, hidden and blank points, and so does the divisor. With no summed
        // point both means stay 0.
        if (summedCount > 0) {
            meanX /= summedCount;
            meanY /= summedCount;
        }

        // allBlank ends true only when every point from 0 to count-1 has the
        // __n6b86b273ff34fce19d6b804e flag set.
        bool allBlank = true;
        for (int index = 0; index < count; index++) {
            if (!dataPoints.aeoa(index).__n6b86b273ff34fce19d6b804e()) {
                allBlank = false;
            }
        }

        // Second pass computes positions. Each index adds exactly one entry, null or PointF, which
        // keeps the index alignment.
        for (int index = 0; index < count; index++) {
            DataPoint point = dataPoints.aeoa(index);
            // Flagged blank points become null unless all points are blank; in that case they are
            // laid out like the rest.
            if (point == null || point.__n5feceb66ffc86f38d952786c() || (point.__n6b86b273ff34fce19d6b804e() && !allBlank)) {
                points.Add(null);
                continue;
            }

            // The slot width is narrowed to float before multiplying. With slot 100, xMin 0 and x
            // value 2 the offset is 200.
            double pointX = (float)slotWidth * (point.__neb1e33e8a81b697b75855af6() - xMin);
            // Centred layouts pull the point back half a slot. With slot 80 and x 2 the offset
            // becomes 160 - 40 = 120.
            if ((xAxis.__n5feceb66ffc86f38d952786c() && !isBarLayout) || chart.__n624b60c58c9d8bfb6ff1886c()) {
                pointX -= (float)(slotWidth / 2d);
            }
            // A set reverse flag mirrors from the right edge. With X 50, width 400 and offset 100,
            // pointX is 350 instead of 150.
            if (xAxis.__n2c624232cdd221771294dfbb()) {
                pointX = bounds.X + bounds.Width - pointX;
            } else {
                pointX = bounds.X + pointX;
            }

            double pointY = baseY;
            // This is a fraction of the y span scaled to the height. With baseValue 0, span 0 to
            // 10, height 200 and value 5 the offset is 100 pixels.
            double offsetY = (point.__n3fdba35f04dc8c462986c992() - baseValue) / (yMax - yMin) * bounds.Height;
            SeriesFormat xErrorBars = series.avke();
            // barPoint starts on the base line at the point's x. The error bar code below moves
            // its Y before each rcv call.
            PointF barPoint = new PointF((float)pointX, baseY);
            float plusLength = 0f;
            float minusLength = 0f;
            double length;

            // Every x error bar length scales bounds.Width / (ahxb.Count - 1) by a value divided
            // by the x axis' __n8527a891e224136950ff32ca. Width and count are both int, so that
            // first quotient is integer division.
            if (xErrorBars != null) {
                switch (xErrorBars.__n7902699be42c8a8e46fbbb45()) {
                case TabStop.Custom: {
                    double xErrorValue = 0d;
                    try {
                        // An index past the end of the list gives 0. If the conversion throws, the
                        // exception is logged and the value from before stays, which is 0 here.
                        xErrorValue = xErrorBars.__nef2d127de37b942baad06145().Count <= index ? 0d : Convert.ToDouble(xErrorBars.__nef2d127de37b942baad06145()[index]);
                    } catch (Exception ex) {
                        ErrorLogger.aepy(ex);
                    }
                    length = bounds.Width / (xAxis.ahxb.Count - 1) * (xErrorValue / xAxis.__n8527a891e224136950ff32ca());
                    // If the text of length does not parse back, TryParse leaves the length at 0.
                    float.TryParse(length.ToString(), out plusLength);
                    try {
                        // If this conversion throws, xErrorValue keeps the plus value read just
                        // above, so minus then equals plus.
                        xErrorValue = xErrorBars.__ne7f6c011776e8db7cd330b54().Count <= index ? 0d : Convert.ToDouble(xErrorBars.__ne7f6c011776e8db7cd330b54()[index]);
                    } catch (Exception ex) {
                        ErrorLogger.aepy(ex);
                    }
                    length = bounds.Width / (xAxis.ahxb.Count - 1) * (xErrorValue / xAxis.__n8527a891e224136950ff32ca());
                    float.TryParse(length.ToString(), out minusLength);
                    break;
                }
                case TabStop.FixedValue:
                    // A fixed value gives the same length on both sides.
                    length = bounds.Width / (xAxis.ahxb.Count - 1) * (xErrorBars.__n4e07408562bedb8b60ce05c1() / xAxis.__n8527a891e224136950ff32ca());
                    float.TryParse(length.ToString(), out plusLength);
                    minusLength = plusLength;
                    break;
                case TabStop.Percentage:
                    // Percentage scales by the point's own x value and by the series value as a
                    // percent. For example, 10 percent of x 3 takes 0.3 units.
                    length = bounds.Width / (xAxis.ahxb.Count - 1) * (point.__neb1e33e8a81b697b75855af6() / xAxis.__n8527a891e224136950ff32ca()) * (xErrorBars.__n4e07408562bedb8b60ce05c1() / 100d);
                    float.TryParse(length.ToString(), out plusLength);
                    minusLength = plusLength;
                    break;
                case TabStop.StandardDeviation: {
                    // This length uses the x mean from the first pass times the series value, and
                    // does not divide by the axis value.
                    length = bounds.Width / (xAxis.ahxb.Count - 1) * meanX * xErrorBars.__n4e07408562bedb8b60ce05c1();
                    float.TryParse(length.ToString(), out plusLength);
                    minusLength = plusLength;
                    if (yAxis.__n2c624232cdd221771294dfbb()) {
                        barPoint.Y += (float)offsetY;
                    } else {
                        barPoint.Y -= (float)offsetY;
                    }
                    // The bar is drawn at the mean x, placed the same way as pointX: half-slot
                    // shift, then mirroring. The half-slot shift here does not check isBarLayout.
                    double meanPx = (float)slotWidth * (meanX - xMin);
                    if (xAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c()) {
                        meanPx -= (float)(slotWidth / 2d);
                    }
                    if (xAxis.__n2c624232cdd221771294dfbb()) {
                        meanPx = bounds.X + bounds.Width - meanPx;
                    } else {
                        meanPx = bounds.X + meanPx;
                    }
                    PointF meanPoint = new PointF((float)meanPx, barPoint.Y);
                    xErrorBars.rcv(meanPoint, plusLength, minusLength);
                    break;
                }
                case TabStop.StandardError:
                    // Standard error has no data term: it is 1.2 slots when the plot is at most as
                    // wide as it is high, and 0.8 slots otherwise.
                    if (bounds.Width <= bounds.Height) {
                        plusLength = (float)(bounds.Width / (xAxis.ahxb.Count - 1) * 1.2);
                    } else {
                        plusLength = (float)(bounds.Width / (xAxis.ahxb.Count - 1) * 0.8);
                    }
                    minusLength = plusLength;
                    break;
                }
                // Every other case draws at the point's own x, lifted by offsetY in the y axis
                // direction.
                if (xErrorBars.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation) {
                    if (yAxis.__n2c624232cdd221771294dfbb()) {
                        barPoint.Y += (float)offsetY;
                    } else {
                        barPoint.Y -= (float)offsetY;
                    }
                    xErrorBars.rcv(barPoint, plusLength, minusLength);
                }
            }

            SeriesFormat yErrorBars = series.avkd();
            plusLength = 0f;
            minusLength = 0f;
            if (yErrorBars != null) {
                // Pixels per y tick gap, for example 200 pixels over 6 ticks gives 40. With fewer
                // than two ticks it is 0, so every y error length is 0.
                double tickInterval = yAxis.ahxb.Count > 1 ? (double)bounds.Height / (yAxis.ahxb.Count - 1) : 0d;
                switch (yErrorBars.__n7902699be42c8a8e46fbbb45()) {
                // Custom y bars read the same two lists as the x case. A failed second conversion
                // leaves minus equal to plus in the same way.
                case TabStop.Custom: {
                    double yErrorValue = 0d;
                    try {
                        yErrorValue = yErrorBars.__nef2d127de37b942baad06145().Count <= index ? 0d : Convert.ToDouble(yErrorBars.__nef2d127de37b942baad06145()[index]);
                    } catch (Exception ex) {
                        ErrorLogger.aepy(ex);
                    }
                    // Ticks are converted through the y axis' __n8527a891e224136950ff32ca value.
                    // With 40 pixels per gap, an axis value of 2 and an error of 3, the length is
                    // 60.
                    length = tickInterval * (yErrorValue / yAxis.__n8527a891e224136950ff32ca());
                    float.TryParse(length.ToString(), out plusLength);
                    try {
                        yErrorValue = yErrorBars.__ne7f6c011776e8db7cd330b54().Count <= index ? 0d : Convert.ToDouble(yErrorBars.__ne7f6c011776e8db7cd330b54()[index]);
                    } catch (Exception ex) {
                        ErrorLogger.aepy(ex);
                    }
                    length = tickInterval * (yErrorValue / yAxis.__n8527a891e224136950ff32ca());
                    float.TryParse(length.ToString(), out minusLength);
                    break;
                }
                case TabStop.FixedValue:
                    length = tickInterval * (yErrorBars.__n4e07408562bedb8b60ce05c1() / yAxis.__n8527a891e224136950ff32ca());
                    float.TryParse(length.ToString(), out plusLength);
                    minusLength = plusLength;
                    break;
                case TabStop.Percentage:
                    length = tickInterval * (point.__n3fdba35f04dc8c462986c992() / yAxis.__n8527a891e224136950ff32ca() * (yErrorBars.__n4e07408562bedb8b60ce05c1() / 100d));
                    float.TryParse(length.ToString(), out plusLength);
                    minusLength = plusLength;
                    break;
                case TabStop.StandardDeviation: {
                    // This is the y mean times the series value, in tick gaps.
                    length = tickInterval * meanY * yErrorBars.__n4e07408562bedb8b60ce05c1();
                    float.TryParse(length.ToString(), out plusLength);
                    minusLength = plusLength;
                    // The deviation bar is placed from the average value, measured from the base line in
                    // the direction of the vertical axis.
                    float averageStep = (float)((meanY - baseValue) / (yMax - yMin) * bounds.Height);
                    float meanPy = yAxis.__n2c624232cdd221771294dfbb() ? baseY + averageStep : baseY - averageStep;
                    PointF meanPoint = new PointF(barPoint.X, meanPy);
                    yErrorBars.rcv(meanPoint, plusLength, minusLength);
                    break;
                }
                case TabStop.StandardError:
                    // Same 1.2 and 0.8 rule as the x bars, with width and height swapped: 40 pixel
                    // gaps give 48 or 32.
                    if (bounds.Height <= bounds.Width) {
                        plusLength = (float)(tickInterval * 1.2);
                    } else {
                        plusLength = (float)(tickInterval * 0.8);
                    }
                    minusLength = plusLength;
                    break;
                }
                // The y error bar is drawn at the point's own position, lifted to its y value.
                if (yErrorBars.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation) {
                    // Y is set absolutely rather than adjusted, so the offset already added by the
                    // x error bar code is not applied twice.
                    barPoint.Y = yAxis.__n2c624232cdd221771294dfbb() ? baseY + (float)offsetY : baseY - (float)offsetY;
                    yErrorBars.rcv(barPoint, plusLength, minusLength);
                }
            }

            // The marker uses the same offset and direction as the error bars: down the screen
            // when the y axis flag is set, up otherwise.
            if (yAxis.__n2c624232cdd221771294dfbb()) {
                pointY += offsetY;
            } else {
                pointY -= offsetY;
            }

            PointF location = new PointF((float)pointX, (float)pointY);
            points.Add(location);
            DataLabel label = point.amia();
            // Each entry holds series.avkt(), the index, the pixel location and the x axis, in
            // that order.
            if (label.__ne7f6c011776e8db7cd330b54()) {
                object[] entry = new object[4];
                entry[0] = series.avkt();
                entry[1] = index;
                entry[2] = location;
                entry[3] = xAxis;
                labelEntries.Add(entry);
            }
        }

        // Lines are drawn only when the list has at least two entries, counting null placeholders.
        if (points.Count > 1) {
            ChartLayout2.DrawSeriesLines(context, series, points, bounds);
        }
        // Runs even with a single point, so a lone marker is still handled.
        CollectVisiblePoints(context, series, points, bounds);
        return labelEntries;
    }

    /// <summary>
    /// Gives each in-bounds point's amhx object its pixel position through atgu, but only when atgx
    /// returns true. Entry i of points is read against data point i, so the list must keep
    /// LayoutDataPoints' alignment.
    /// </summary>
    internal static void CollectVisiblePoints(RenderContext3 context, ChartSeries2 series, IList points, Rectangle bounds) {
        bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        bounds.Inflate(1, 1);
        for (int index = 0; index < points.Count; index++) {
            DataPoint point = series.avkj().aeoa(index);
            object item = points[index];
            if (item == null) {
                continue;
            }
            PointF location = (PointF)item;
            // Points outside the widened rectangle are skipped and get no position.
            if (location.X < bounds.X || location.Y < bounds.Y || location.X > bounds.Right || location.Y > bounds.Bottom) {
                continue;
            }
            if (!point.amhx().atgx()) {
                continue;
            }
            point.amhx().atgu(location.X, location.Y);
        }
    }
}
