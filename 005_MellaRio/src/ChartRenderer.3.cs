/*
 * Fits trendlines to chart series and draws them, together with their text labels. DrawChartSeries
 * fits each visible trendline to the series' kept points and stores its coefficients and R² on the
 * trendline. DrawDataPoints is the drawing pass where the category runs horizontally, and
 * DrawSeries is the one where it runs vertically. Both read the stored coefficients back through
 * EvaluateTrendline, map them to pixels and draw the line. The linear and curved drawers record
 * their last pixel in aaop, and RenderChartLabels later anchors the custom text or the equation
 * and R² box at that point. So the state passed between the stages lives on the trendline objects.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Globalization;

internal partial struct ChartRenderer
{

    /// <summary>
    /// Fitting pass over every series of the chart. Each trendline gets its own freshly collected
    /// value arrays, because every fitter rewrites its input arrays in place (shifting y, or taking
    /// logarithms). Reusing one pair of arrays across trendlines would feed already transformed
    /// data into the next fit.
    /// </summary>
    internal static void DrawChartSeries(ChartModel chart)
    {
        SeriesCollection seriesCollection = chart.agbb();
        foreach (DataSeries series in seriesCollection)
        {
            // A series whose trendline collection is empty has nothing to fit, so its points are
            // never collected.
            if (series.mnc().Count == 0)
            {
                continue;
            }

            ValueAxis axis;
            // When this flag is true the series uses agax; otherwise it uses agaw. The chosen axis
            // is handed to CollectPointValues along with the series.
            if (series.__n4a44dc15364204a80fe80e90())
            {
                axis = chart.agax();
            }
            else
            {
                axis = chart.agaw();
            }

            for (int index = 0; index < series.mnc().Count; index++)
            {
                double[] yValues;
                double[] xValues;
                // This call sits inside the trendline loop on purpose, so each fit starts from
                // unmodified point values; see the method comment above.
                CollectPointValues(series, axis, out yValues, out xValues);
                double rSquared = 0;
                AxisItem trendline = series.mnc().akbz(index);

                // A fit runs only when the trendline's stroke reports axbb() true and at least two
                // kept points exist. In every other case the coefficients and R² already stored on
                // the trendline are left exactly as they were.
                if (!trendline.aaos().axbb() || xValues.Length < 2 || yValues.Length < 2)
                {
                    continue;
                }

                // MovingAverage has no case here, so no coefficients are written for it and
                // rSquared stays at its initial 0. It is still stored on the trendline below.
                switch (trendline.__n4fc82b26aecb47d2868c4efb())
                {
                    case TrendlineKind.Exponential:
                        // Exponential, linear and polynomial fits receive the fixed-intercept flag
                        // aaou() and the intercept value __ne7f6c011776e8db7cd330b54().
                        // Logarithmic and power fits take neither.
                        trendline.__n5feceb66ffc86f38d952786c(FitExponential(yValues, xValues, trendline.aaou(), trendline.__ne7f6c011776e8db7cd330b54(), out rSquared));
                        break;
                    case TrendlineKind.Linear:
                        trendline.__n5feceb66ffc86f38d952786c(FitLinear(yValues, xValues, trendline.aaou(), trendline.__ne7f6c011776e8db7cd330b54(), out rSquared));
                        break;
                    case TrendlineKind.Logarithmic:
                        trendline.__n5feceb66ffc86f38d952786c(FitLogarithmic(yValues, xValues, out rSquared));
                        break;
                    case TrendlineKind.Polynomial:
                        // The polynomial order comes from __n19581e27de7ced00ff1ce50b().
                        // FitPolynomial lowers it to one less than the number of points when it is
                        // larger.
                        trendline.__n5feceb66ffc86f38d952786c(FitPolynomial(yValues, xValues, trendline.__n19581e27de7ced00ff1ce50b(), trendline.aaou(), trendline.__ne7f6c011776e8db7cd330b54(), out rSquared));
                        break;
                    case TrendlineKind.Power:
                        trendline.__n5feceb66ffc86f38d952786c(FitPower(yValues, xValues, out rSquared));
                        break;
                }
                // This runs after whichever case matched, and also when none matched, in which
                // case the stored value is 0.
                trendline.__nd4735e3a265e16eee03f5971(rSquared);
            }
        }
    }

    /// <summary>
    /// Drawing pass for layouts where the category axis runs horizontally and values run
    /// vertically. Nothing is drawn when MathUtil.awzw(bounds) is true. A trendline is drawn only
    /// if its stroke's axbb() is true and its stored coefficients pass HasValidCoefficients.
    /// </summary>
    internal static void DrawDataPoints(RenderContext context, DataSeries series, Rectangle bounds,
        float baseline, double origin)
    {
        if (MathUtil.awzw(bounds))
        {
            return;
        }

        for (int index = 0; index < series.mnc().Count; ++index)
        {
            AxisItem trendline = series.mnc().akbz(index);
            if (!trendline.aaos().axbb())
            {
                continue;
            }
            // This skips trendlines that were never fitted (null coefficients) and fits that
            // produced NaN. An example of the latter is Math.Log applied to negative input in the
            // log-based fitters.
            if (!HasValidCoefficients(trendline.__n4b227777d4dd1fc61c6f884f()))
            {
                continue;
            }

            // A linear fit needs only its two end points. A moving average is built from the raw
            // points rather than from coefficients. The other four shapes are sampled along the
            // category range.
            switch (trendline.__n4fc82b26aecb47d2868c4efb())
            {
                case TrendlineKind.Linear:
                    DrawLinearTrendline(context, series, bounds, baseline, origin, trendline);
                    break;
                case TrendlineKind.MovingAverage:
                    DrawMovingAverageTrendline(context, series, bounds, baseline, origin, trendline);
                    break;
                case TrendlineKind.Exponential:
                case TrendlineKind.Logarithmic:
                case TrendlineKind.Polynomial:
                case TrendlineKind.Power:
                    DrawCurvedTrendline(context, series, bounds, baseline, origin, trendline);
                    break;
            }
        }
    }

    /// <summary>
    /// Draws a fitted straight line as a single segment between the trendline evaluated at the two
    /// ends of its x range. Afterwards it records the end pixel in aaop for RenderChartLabels.
    /// </summary>
    private static void DrawLinearTrendline(RenderContext context, DataSeries series, Rectangle bounds,
        float baseline, double origin, AxisItem trendline)
    {
        if (!trendline.aaos().axbb())
        {
            return;
        }

        ChartModel chart = series.mmt();
        AxisKind axisKind = series.mnm();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;

        // Any axis kind other than Secondary uses the agax/agbe pair; Secondary uses agaw/agbd.
        // The same choice is repeated in every drawer below.
        if (axisKind != AxisKind.Secondary)
        {
            categoryAxis = chart.agax();
            valueAxis = chart.agbe();
        }
        else
        {
            categoryAxis = chart.agaw();
            valueAxis = chart.agbd();
        }

        double startX;
        double endX;
        // The x range runs from the smallest to the largest kept category value, widened by the
        // trendline's backward and forward extensions.
        GetTrendlineXRange(series, trendline, out startX, out endX);

        // When __n3fdba35f04dc8c462986c992() is true, the value bounds and the origin all pass
        // through MathUtil.awzv. This keeps them in the same space, so the pixel formula below
        // compares like with like. The category values get the same treatment from the category
        // axis' own flag.
        double valueMin = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double valueMax = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        origin = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(origin) : origin;
        double unitWidth = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(categoryAxis.__n8527a891e224136950ff32ca()) : categoryAxis.__n8527a891e224136950ff32ca();
        double categoryMax = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        double categoryMin = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();

        // On a time-scale category axis the unit width is replaced by DashPainter.AddDateUnits,
        // computed at Day scale from the axis' base value and its integer unit count.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation3.TimeScale)
        {
            unitWidth = DashPainter.AddDateUnits(AxisScale.Day, categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), 0, series.mmt().__n7a61b53701befdae0eeeffae());
        }

        double span;
        double startOffset;
        double endOffset;
        // With this flag the plot gets one extra unit of width, and points sit in the middle of
        // their unit. For example, min 1, max 5 and unitWidth 1 give span 5, and startX 1 gives
        // offset 0.5. Without the flag the span is 4 and the offset is 0.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            span = categoryMax - categoryMin + unitWidth;
            startOffset = startX - categoryMin + unitWidth / 2d;
            // Adding unitWidth and then subtracting half of it amounts to adding half a unit, the
            // same centring used for startOffset. For example, endX 5, min 1 and unitWidth 1 give
            // 4.5.
            endOffset = endX - categoryMin + unitWidth - unitWidth / 2d;
        }
        else
        {
            span = categoryMax - categoryMin;
            startOffset = startX - categoryMin;
            endOffset = endX - categoryMin;
        }

        // Pixels per category unit. For example, a width of 500 and span 5 give 100, so the start
        // offset 0.5 above lands 50 pixels in.
        double scale = bounds.Width / span;

        double x1 = startOffset * scale;
        // When the category axis reports __n2c624232cdd221771294dfbb() true, offsets are measured
        // leftwards from the right edge instead of rightwards from the left edge.
        if (!categoryAxis.__n2c624232cdd221771294dfbb())
        {
            x1 = bounds.Left + x1;
        }
        else
        {
            x1 = bounds.Right - x1;
        }

        double y1 = baseline;
        // The fitted value relative to the origin, as a fraction of the value range, scaled to the
        // height. For example, value 25, origin 0 and range 0..100 at height 200 give 50. By
        // default this is subtracted from the baseline, because screen y grows downward.
        double startDelta = (EvaluateTrendline(trendline, startX) - origin) / (valueMax - valueMin) * bounds.Height;
        // A value axis reporting __n2c624232cdd221771294dfbb() true flips the direction, so larger
        // values move down from the baseline.
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            y1 += startDelta;
        }
        else
        {
            y1 -= startDelta;
        }

        double x2 = endOffset * scale;
        if (!categoryAxis.__n2c624232cdd221771294dfbb())
        {
            x2 = bounds.Left + x2;
        }
        else
        {
            x2 = bounds.Right - x2;
        }

        double y2 = baseline;
        double endDelta = (EvaluateTrendline(trendline, endX) - origin) / (valueMax - valueMin) * bounds.Height;
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            y2 += endDelta;
        }
        else
        {
            y2 -= endDelta;
        }

        StrokeDrawer.DrawLineSegment(context, (float)x1, (float)y1, (float)x2, (float)y2, trendline.aaos());

        // The end point is kept so that RenderChartLabels can place this trendline's label next to
        // where the line stops.
        trendline.aaop = new PointF((float)x2, (float)y2);
    }

    /// <summary>
    /// Draws exponential, logarithmic, polynomial and power fits as a sampled polyline. It takes
    /// roughly one sample per horizontal pixel from the clamped x range, and maps each sample
    /// exactly as DrawLinearTrendline maps its end points.
    /// </summary>
    private static void DrawCurvedTrendline(RenderContext context, DataSeries series, Rectangle bounds,
        float baseline, double origin, AxisItem trendline)
    {
        if (!trendline.aaos().axbb())
        {
            return;
        }

        ChartModel chart = series.mmt();
        AxisKind axisKind = series.mnm();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;

        if (axisKind != AxisKind.Secondary)
        {
            categoryAxis = chart.agax();
            valueAxis = chart.agbe();
        }
        else
        {
            categoryAxis = chart.agaw();
            valueAxis = chart.agbd();
        }

        double valueMin = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double valueMax = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        origin = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(origin) : origin;

        double startX;
        double endX;
        GetTrendlineXRange(series, trendline, out startX, out endX);

        double unitWidth = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(categoryAxis.__n8527a891e224136950ff32ca()) : categoryAxis.__n8527a891e224136950ff32ca();
        double categoryMax = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        double categoryMin = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();

        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation3.TimeScale)
        {
            unitWidth = DashPainter.AddDateUnits(AxisScale.Day, categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), 0, series.mmt().__n7a61b53701befdae0eeeffae());
        }

        double span;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            span = categoryMax - categoryMin + unitWidth;
        }
        else
        {
            span = categoryMax - categoryMin;
        }

        IList points = new ArrayList();
        // One step covers one pixel's worth of category units. For example, span 5 over 500 pixels
        // gives steps of 0.01.
        double step = span / bounds.Width;
        // The sampled range is clamped to the category axis bounds, so any part of the extended x
        // range lying outside the axis is not sampled here.
        double current = startX < categoryMin ? categoryMin : startX;
        double last = endX > categoryMax ? categoryMax : endX;

        // If the clamped start is already past the clamped end, no points are produced, and
        // DrawPolyline then draws nothing.
        while (current <= last)
        {
            double x;
            if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
            {
                // This is the same half-unit centring as in the linear drawer, applied to each
                // sample instead of to two end points.
                x = (current - categoryMin + unitWidth / 2d) * bounds.Width / span;
            }
            else
            {
                x = (current - categoryMin) * bounds.Width / span;
            }

            if (!categoryAxis.__n2c624232cdd221771294dfbb())
            {
                x = bounds.Left + x;
            }
            else
            {
                x = bounds.Right - x;
            }

            double y = baseline;
            double delta = (EvaluateTrendline(trendline, current) - origin) / (valueMax - valueMin) * bounds.Height;
            if (valueAxis.__n2c624232cdd221771294dfbb())
            {
                y += delta;
            }
            else
            {
                y -= delta;
            }

            PointF point = new PointF((float)x, (float)y);
            points.Add(point);
            current += step;
        }

        // Smoothing is requested for fitted curves, so the samples are joined by the context's
        // smooth drawing call.
        DrawPolyline(context, points, trendline, true);

        // aaop moves to the last sample only when at least one sample exists. Otherwise the
        // previously stored anchor stays in place.
        if (points.Count > 0)
        {
            trendline.aaop = (PointF)points[points.Count - 1];
        }
    }

    /// <summary>
    /// Draws a moving average from the series' raw points rather than from fitted coefficients.
    /// There is one vertex per data point whose trailing window holds at least one usable value,
    /// and vertices are joined by straight segments. Unlike the linear and curved drawers, it
    /// leaves aaop untouched.
    /// </summary>
    private static void DrawMovingAverageTrendline(RenderContext context, DataSeries series, Rectangle bounds,
        float baseline, double origin, AxisItem trendline)
    {
        if (!trendline.aaos().axbb())
        {
            return;
        }

        ChartModel chart = series.mmt();
        AxisKind axisKind = series.mnm();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;

        if (axisKind != AxisKind.Secondary)
        {
            categoryAxis = chart.agax();
            valueAxis = chart.agbe();
        }
        else
        {
            categoryAxis = chart.agaw();
            valueAxis = chart.agbd();
        }

        double valueMin = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double valueMax = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        origin = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(origin) : origin;

        double startX;
        double endX;
        GetTrendlineXRange(series, trendline, out startX, out endX);

        double unitWidth = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(categoryAxis.__n8527a891e224136950ff32ca()) : categoryAxis.__n8527a891e224136950ff32ca();
        double categoryMax = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        double categoryMin = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();

        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation3.TimeScale)
        {
            unitWidth = DashPainter.AddDateUnits(AxisScale.Day, categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), 0, series.mmt().__n7a61b53701befdae0eeeffae());
        }

        double span;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            span = categoryMax - categoryMin + unitWidth;
        }
        else
        {
            span = categoryMax - categoryMin;
        }

        // Pixels per category unit, as in DrawLinearTrendline. Each vertex's x is its data point's
        // category value multiplied by this.
        double scale = bounds.Width / span;
        IList points = new ArrayList();
        NodeList nodes = series.mnb();
        // The window reads this list by position, so position, not category value, decides which
        // points are averaged together.
        ArrayList dataPoints = nodes.__nd4735e3a265e16eee03f5971();

        // The first vertex is at index period - 1, the first position with a full trailing window.
        // For example, period 3 over five points gives vertices at indexes 2, 3 and 4.
        for (int index = trendline.__n4a44dc15364204a80fe80e90() - 1; index < dataPoints.Count; index++)
        {
            DataPoint3 dataPoint = (DataPoint3)dataPoints[index];
            double average;
            // A window whose points are all null or flagged yields no vertex at all, rather than a
            // vertex at average 0.
            if (IsWindowEmpty(index, trendline.__n4a44dc15364204a80fe80e90(), dataPoints, out average))
            {
                continue;
            }

            double x;
            if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
            {
                // The x position comes from the current data point's own category value, centred
                // in its unit when the flag is set. It is not an evaluated sample position.
                x = (dataPoint.__n19581e27de7ced00ff1ce50b() - categoryMin + unitWidth / 2d) * scale;
            }
            else
            {
                x = (dataPoint.__n19581e27de7ced00ff1ce50b() - categoryMin) * scale;
            }

            if (!categoryAxis.__n2c624232cdd221771294dfbb())
            {
                x = bounds.Left + x;
            }
            else
            {
                x = bounds.Right - x;
            }

            double y = baseline;
            double delta = (average - origin) / (valueMax - valueMin) * bounds.Height;
            if (valueAxis.__n2c624232cdd221771294dfbb())
            {
                y += delta;
            }
            else
            {
                y -= delta;
            }

            PointF point = new PointF((float)x, (float)y);
            points.Add(point);
        }
        // Averages are joined with straight segments, so no smoothing is requested.
        DrawPolyline(context, points, trendline, false);
    }

    /// <summary>
    /// Drawing pass for layouts where the category axis runs vertically and values run
    /// horizontally. It follows the same guards and kind dispatch as DrawDataPoints, with each
    /// drawer swapping the roles of x and y.
    /// </summary>
    internal static void DrawSeries(RenderContext context, DataSeries series, Rectangle bounds,
        float baseline, double origin)
    {
        if (MathUtil.awzw(bounds))
        {
            return;
        }

        for (int index = 0; index < series.mnc().Count; index++)
        {
            AxisItem trendline = series.mnc().akbz(index);
            if (!trendline.aaos().axbb())
            {
                continue;
            }
            if (!HasValidCoefficients(trendline.__n4b227777d4dd1fc61c6f884f()))
            {
                continue;
            }

            // Linear, moving-average and the four curved kinds go to the bar-layout counterparts
            // of the column-layout drawers.
            switch (trendline.__n4fc82b26aecb47d2868c4efb())
            {
                case TrendlineKind.Linear:
                    DrawBarLinearTrendline(context, series, bounds, baseline, origin, trendline);
                    break;
                case TrendlineKind.MovingAverage:
                    DrawBarMovingAverageTrendline(context, series, bounds, baseline, origin, trendline);
                    break;
                case TrendlineKind.Exponential:
                case TrendlineKind.Logarithmic:
                case TrendlineKind.Polynomial:
                case TrendlineKind.Power:
                    DrawBarCurvedTrendline(context, series, bounds, baseline, origin, trendline);
                    break;
            }
        }
    }

    /// <summary>
    /// Counterpart of DrawLinearTrendline with the axes swapped. Category offsets become y
    /// positions along the height, and fitted values become x offsets from the baseline across the
    /// width. The end point is stored in aaop as before.
    /// </summary>
    private static void DrawBarLinearTrendline(RenderContext context, DataSeries series, Rectangle bounds,
        float baseline, double origin, AxisItem trendline)
    {
        if (!trendline.aaos().axbb())
        {
            return;
        }

        ChartModel chart = series.mmt();
        AxisKind axisKind = series.mnm();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;

        if (axisKind != AxisKind.Secondary)
        {
            categoryAxis = chart.agax();
            valueAxis = chart.agbe();
        }
        else
        {
            categoryAxis = chart.agaw();
            valueAxis = chart.agbd();
        }

        double startX;
        double endX;
        GetTrendlineXRange(series, trendline, out startX, out endX);

        double valueMin = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double valueMax = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        origin = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(origin) : origin;
        double unitWidth = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(categoryAxis.__n8527a891e224136950ff32ca()) : categoryAxis.__n8527a891e224136950ff32ca();
        double categoryMax = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        double categoryMin = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();

        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation3.TimeScale)
        {
            unitWidth = DashPainter.AddDateUnits(AxisScale.Day, categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), 0, series.mmt().__n7a61b53701befdae0eeeffae());
        }

        double span;
        double startOffset;
        double endOffset;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            span = categoryMax - categoryMin + unitWidth;
            startOffset = startX - categoryMin + unitWidth / 2d;
            endOffset = endX - categoryMin + unitWidth - unitWidth / 2d;
        }
        else
        {
            span = categoryMax - categoryMin;
            startOffset = startX - categoryMin;
            endOffset = endX - categoryMin;
        }

        // Pixels per category unit along the vertical extent, since the category runs vertically
        // here.
        double scale = bounds.Height / span;

        double y1 = startOffset * scale;
        // The flag's sense is the opposite of the column layout's. When the flag is true, offsets
        // count down from the top. When it is false, they count up from the bottom, so smaller
        // categories sit lower.
        if (categoryAxis.__n2c624232cdd221771294dfbb())
        {
            y1 = bounds.Top + y1;
        }
        else
        {
            y1 = bounds.Bottom - y1;
        }

        double x1 = baseline;
        // The value offset uses the width instead of the height. For example, value 25, origin 0
        // and range 0..100 at width 400 give 100 pixels.
        double startDelta = (EvaluateTrendline(trendline, startX) - origin) / (valueMax - valueMin) * bounds.Width;
        // By default the offset is added, so larger values move right of the baseline. The flag
        // makes it move left instead.
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            x1 -= startDelta;
        }
        else
        {
            x1 += startDelta;
        }

        double y2 = endOffset * scale;
        if (categoryAxis.__n2c624232cdd221771294dfbb())
        {
            y2 = bounds.Top + y2;
        }
        else
        {
            y2 = bounds.Bottom - y2;
        }

        double x2 = baseline;
        double endDelta = (EvaluateTrendline(trendline, endX) - origin) / (valueMax - valueMin) * bounds.Width;
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            x2 -= endDelta;
        }
        else
        {
            x2 += endDelta;
        }

        StrokeDrawer.DrawLineSegment(context, (float)x1, (float)y1, (float)x2, (float)y2, trendline.aaos());

        // This anchor is read by RenderChartLabels, which for bar charts centres the label under
        // this point.
        trendline.aaop = new PointF((float)x2, (float)y2);
    }

    /// <summary>
    /// Bar-layout counterpart of DrawCurvedTrendline. It samples about one point per vertical pixel
    /// and maps each sample's category to y and its fitted value to x.
    /// </summary>
    private static void DrawBarCurvedTrendline(RenderContext context, DataSeries series, Rectangle bounds,
        float baseline, double origin, AxisItem trendline)
    {
        if (!trendline.aaos().axbb())
        {
            return;
        }

        ChartModel chart = series.mmt();
        AxisKind axisKind = series.mnm();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;

        if (axisKind != AxisKind.Secondary)
        {
            categoryAxis = chart.agax();
            valueAxis = chart.agbe();
        }
        else
        {
            categoryAxis = chart.agaw();
            valueAxis = chart.agbd();
        }

        double valueMin = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double valueMax = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        origin = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(origin) : origin;

        double startX;
        double endX;
        GetTrendlineXRange(series, trendline, out startX, out endX);

        double unitWidth = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(categoryAxis.__n8527a891e224136950ff32ca()) : categoryAxis.__n8527a891e224136950ff32ca();
        double categoryMax = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        double categoryMin = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();

        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation3.TimeScale)
        {
            unitWidth = DashPainter.AddDateUnits(AxisScale.Day, categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), 0, series.mmt().__n7a61b53701befdae0eeeffae());
        }

        double span;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            span = categoryMax - categoryMin + unitWidth;
        }
        else
        {
            span = categoryMax - categoryMin;
        }

        IList points = new ArrayList();
        // The step is one pixel's worth of category units along the height. For example, span 5
        // over 250 pixels gives 0.02.
        double step = span / bounds.Height;
        // Sampling starts at startX and runs to endX as given by GetTrendlineXRange, with no
        // clamping to the category axis bounds.
        double current = startX;

        while (current <= endX)
        {
            double y;
            if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
            {
                y = (current - categoryMin + unitWidth / 2d) * bounds.Height / span;
            }
            else
            {
                y = (current - categoryMin) * bounds.Height / span;
            }

            if (categoryAxis.__n2c624232cdd221771294dfbb())
            {
                y = bounds.Top + y;
            }
            else
            {
                y = bounds.Bottom - y;
            }

            double x = baseline;
            double delta = (EvaluateTrendline(trendline, current) - origin) / (valueMax - valueMin) * bounds.Width;
            if (valueAxis.__n2c624232cdd221771294dfbb())
            {
                x -= delta;
            }
            else
            {
                x += delta;
            }

            PointF point = new PointF((float)x, (float)y);
            points.Add(point);
            current += step;
        }

        DrawPolyline(context, points, trendline, true);

        // The last sample becomes the label anchor only when one exists; otherwise aaop keeps its
        // earlier value.
        if (points.Count > 0)
        {
            trendline.aaop = (PointF)points[points.Count - 1];
        }
    }

    /// <summary>
    /// Bar-layout moving average. It uses the same trailing-window averaging as
    /// DrawMovingAverageTrendline, with each data point's category value mapped to y and its
    /// average mapped to x. It leaves aaop unchanged.
    /// </summary>
    private static void DrawBarMovingAverageTrendline(RenderContext context, DataSeries series, Rectangle bounds,
        float baseline, double origin, AxisItem trendline)
    {
        if (!trendline.aaos().axbb())
        {
            return;
        }

        ChartModel chart = series.mmt();
        AxisKind axisKind = series.mnm();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;

        if (axisKind != AxisKind.Secondary)
        {
            categoryAxis = chart.agax();
            valueAxis = chart.agbe();
        }
        else
        {
            categoryAxis = chart.agaw();
            valueAxis = chart.agbd();
        }

        double valueMin = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double valueMax = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        origin = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(origin) : origin;

        double startX;
        double endX;
        GetTrendlineXRange(series, trendline, out startX, out endX);

        double unitWidth = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(categoryAxis.__n8527a891e224136950ff32ca()) : categoryAxis.__n8527a891e224136950ff32ca();
        double categoryMax = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        double categoryMin = categoryAxis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();

        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation3.TimeScale)
        {
            unitWidth = DashPainter.AddDateUnits(AxisScale.Day, categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), 0, series.mmt().__n7a61b53701befdae0eeeffae());
        }

        double span;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            span = categoryMax - categoryMin + unitWidth;
        }
        else
        {
            span = categoryMax - categoryMin;
        }

        double scale = bounds.Height / span;
        IList points = new ArrayList();
        NodeList nodes = series.mnb();
        ArrayList dataPoints = nodes.__nd4735e3a265e16eee03f5971();

        // As in the column layout, vertices start once a full window of period points is
        // available. For example, period 2 over four points gives three vertices.
        for (int index = trendline.__n4a44dc15364204a80fe80e90() - 1; index < dataPoints.Count; index++)
        {
            DataPoint3 dataPoint = (DataPoint3)dataPoints[index];
            double average;
            if (IsWindowEmpty(index, trendline.__n4a44dc15364204a80fe80e90(), dataPoints, out average))
            {
                continue;
            }

            double y;
            if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
            {
                // The y position is the data point's category value times pixels per unit, plus
                // half a unit when the centring flag is set.
                y = (dataPoint.__n19581e27de7ced00ff1ce50b() - categoryMin + unitWidth / 2d) * scale;
            }
            else
            {
                y = (dataPoint.__n19581e27de7ced00ff1ce50b() - categoryMin) * scale;
            }

            if (categoryAxis.__n2c624232cdd221771294dfbb())
            {
                y = bounds.Top + y;
            }
            else
            {
                y = bounds.Bottom - y;
            }

            double x = baseline;
            double delta = (average - origin) / (valueMax - valueMin) * bounds.Width;
            if (valueAxis.__n2c624232cdd221771294dfbb())
            {
                x -= delta;
            }
            else
            {
                x += delta;
            }

            PointF point = new PointF((float)x, (float)y);
            points.Add(point);
        }
        // Straight segments join the averages, so no smoothing is requested.
        DrawPolyline(context, points, trendline, false);
    }

    /// <summary>
    /// Averages the period points ending at position index, leaving out null points and points
    /// whose __n5feceb66ffc86f38d952786c() is true. It returns true only when every point in the
    /// window was left out, and then the average is set to 0.
    /// </summary>
    private static bool IsWindowEmpty(int index, int period, ArrayList dataPoints, out double average)
    {
        double sum = 0;
        int skipped = 0;

        // The window covers positions index - period + 1 through index. Callers start index at
        // period - 1, so the first window begins at position 0.
        for (int position = index - period + 1; position <= index; position++)
        {
            DataPoint3 dataPoint = (DataPoint3)dataPoints[position];
            // Left-out points reduce the divisor instead of counting as zero. For example, a
            // window of 2, (left out), 6 averages to 8 / 2 = 4, not 8 / 3.
            if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c())
            {
                skipped++;
                continue;
            }

            sum += dataPoint.__n8527a891e224136950ff32ca();
        }

        // The caller skips the vertex in this case, so a run of empty points leaves a gap in the
        // line rather than dropping it to 0.
        if (period == skipped)
        {
            average = 0;
            return true;
        }

        // The divisor is the number of kept points, which is always at least 1 here because of the
        // check above.
        average = sum / (period - skipped);
        return false;
    }

    /// <summary>
    /// Evaluates the stored fit at one category value. The coefficient layout per kind matches what
    /// the fitters below return, so changing one side means changing the other. Kinds without a
    /// case, such as MovingAverage, evaluate to 0.
    /// </summary>
    private static double EvaluateTrendline(AxisItem trendline, double x)
    {
        double[] coefficients = trendline.__n4b227777d4dd1fc61c6f884f();
        TrendlineKind kind = trendline.__n4fc82b26aecb47d2868c4efb();
        switch (kind)
        {
            case TrendlineKind.Exponential:
                // Exponential: coefficients are [rate, factor]. For example, [0.5, 2] at x = 2
                // gives 2·e¹ ≈ 5.44.
                return coefficients[1] * Math.Pow(Math.E, coefficients[0] * x);
            case TrendlineKind.Linear:
                // Linear: coefficients are [slope, constant]. For example, [2, 3] at x = 4 gives
                // 11.
                return coefficients[0] * x + coefficients[1];
            case TrendlineKind.Logarithmic:
                // Logarithmic: [factor, constant] applied to the natural log of x. For example,
                // [2, 1] at x = e gives 3. For x ≤ 0, Math.Log gives a NaN or infinite result.
                return coefficients[0] * Math.Log(x) + coefficients[1];
            case TrendlineKind.Polynomial:
                double result = 0;
                for (int index = 0; index < coefficients.Length; index++)
                {
                    // Polynomial: the highest power comes first and the constant last. For
                    // example, [1, 0, -2] at x = 3 gives 9 + 0 - 2 = 7.
                    result += coefficients[index] * Math.Pow(x, coefficients.Length - 1 - index);
                }
                return result;
            case TrendlineKind.Power:
                // Power: [exponent, factor]. For example, [2, 3] at x = 2 gives 12.
                return coefficients[1] * Math.Pow(x, coefficients[0]);
            default:
                return 0;
        }
    }

    /// <summary>
    /// Strokes the given points as one polyline with a pen built from the trendline's stroke. When
    /// smooth is true it uses the context's __nd4735e3a265e16eee03f5971 call; otherwise it uses
    /// __n4e07408562bedb8b60ce05c1.
    /// </summary>
    internal static void DrawPolyline(RenderContext context, IList points, AxisItem trendline, bool smooth)
    {
        // A line needs at least two points; with zero or one, nothing is drawn and no pen is
        // created.
        if (points.Count <= 1)
        {
            return;
        }
        PointF[] pointArray = new PointF[points.Count];
        points.CopyTo(pointArray, 0);
        // The using block disposes the pen when drawing finishes, including when the drawing call
        // throws.
        using (Pen pen = StrokeDrawer.CreatePen(trendline.aaos()))
        {
            if (smooth)
            {
                context.__nd4735e3a265e16eee03f5971(pen, pointArray);
            }
            else
            {
                context.__n4e07408562bedb8b60ce05c1(pen, pointArray);
            }
        }
    }

    /// <summary>
    /// Builds parallel y and x arrays from the series' points for fitting. Points that are null, or
    /// that report __n5feceb66ffc86f38d952786c() or __n6b86b273ff34fce19d6b804e() true, are left
    /// out. Kept points keep their original order, so index i in both arrays refers to the same
    /// point.
    /// </summary>
    private static void CollectPointValues(DataSeries series, ValueAxis axis, out double[] yValues,
        out double[] xValues)
    {
        // The search starts from int.MaxValue, so any kept point replaces it. If nothing is kept,
        // the value stays at int.MaxValue.
        double minimumX = 2147483647;

        for (int index = 0; index < series.mnb().Count; index++)
        {
            DataPoint3 dataPoint = series.mnb().ong(index);
            if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c() || dataPoint.__n6b86b273ff34fce19d6b804e())
            {
                continue;
            }

            if (dataPoint.__n19581e27de7ced00ff1ce50b() < minimumX)
            {
                minimumX = dataPoint.__n19581e27de7ced00ff1ce50b();
            }
        }

        // The second pass counts the kept points so both arrays can be sized exactly. For example,
        // five points with two left out give arrays of length 3.
        int count = series.mnb().Count;
        for (int index = 0; index < series.mnb().Count; index++)
        {
            DataPoint3 dataPoint = series.mnb().ong(index);
            if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c() || dataPoint.__n6b86b273ff34fce19d6b804e())
            {
                count--;
            }
        }

        // When every point is left out, both arrays are empty, and DrawChartSeries then skips the
        // fit because of its length check.
        yValues = new double[count];
        xValues = new double[count];

        int valueIndex = 0;
        for (int index = 0; index < series.mnb().Count; index++)
        {
            DataPoint3 dataPoint = series.mnb().ong(index);
            if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c() || dataPoint.__n6b86b273ff34fce19d6b804e())
            {
                continue;
            }

            // Arrays are written with a separate running index, so left-out points leave no holes.
            yValues[valueIndex] = dataPoint.__n8527a891e224136950ff32ca();
            if (!dataPoint.__n6b86b273ff34fce19d6b804e())
            {
                xValues[valueIndex] = dataPoint.__n19581e27de7ced00ff1ce50b();
            }
            else
            {
                xValues[valueIndex] = minimumX;
            }
            valueIndex++;
        }
    }

    /// <summary>
    /// Finds the x extent of the series' points and widens it by the trendline's backward and
    /// forward extensions. This is the range that the linear and curved drawers evaluate. Points
    /// that are null or report __n6b86b273ff34fce19d6b804e() true are ignored.
    /// </summary>
    private static void GetTrendlineXRange(DataSeries series, AxisItem trendline, out double minimum,
        out double maximum)
    {
        minimum = 2147483647;
        maximum = -2147483648;
        NodeList nodes = series.mnb();
        bool isFirst = true;

        for (int index = 0; index < nodes.Count; ++index)
        {
            if (nodes.__n5feceb66ffc86f38d952786c(index) == null)
            {
                continue;
            }
            if (nodes.__n5feceb66ffc86f38d952786c(index).__n6b86b273ff34fce19d6b804e())
            {
                continue;
            }
            double x = nodes.__n5feceb66ffc86f38d952786c(index).__n19581e27de7ced00ff1ce50b();
            // The first usable point seeds both bounds, so the int sentinels above never take part
            // in the comparisons.
            if (isFirst)
            {
                minimum = x;
                maximum = x;
                isFirst = false;
            }
            if (x < minimum)
            {
                minimum = x;
            }
            if (x > maximum)
            {
                maximum = x;
            }
        }

        // With no usable point the range collapses to 0..0 before the extensions are applied.
        if (isFirst)
        {
            minimum = 0;
            maximum = 0;
        }
        // The backward extension __nd4735e3a265e16eee03f5971() is subtracted and the forward
        // extension __nef2d127de37b942baad06145() is added. For example, x from 1 to 10 with
        // extensions 2 and 3 gives the range -1 to 13.
        minimum = minimum - trendline.__nd4735e3a265e16eee03f5971();
        maximum = maximum + trendline.__nef2d127de37b942baad06145();
    }

    /// <summary>
    /// Guards the drawing and labelling passes. Null coefficients are rejected, and so is any array
    /// containing NaN. An empty array counts as valid.
    /// </summary>
    private static bool HasValidCoefficients(double[] coefficients)
    {
        if (coefficients != null)
        {
            foreach (double coefficient in coefficients)
            {
                if (double.IsNaN(coefficient))
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Least-squares line through the points, returning coefficients in the [slope, constant] order
    /// that EvaluateTrendline reads. R² is taken from result[2][0] of the StatisticsHelpers result.
    /// With a fixed intercept, yValues is shifted in place before fitting.
    /// </summary>
    private static double[] FitLinear(double[] yValues, double[] xValues, bool hasFixedIntercept, double intercept,
        out double rSquared)
    {
        // Each row holds one regressor, the point's x value.
        double[][] regressors = new double[yValues.Length][];
        for (int index = 0; index < yValues.Length; index++)
        {
            regressors[index] = new double[] { xValues[index] };
        }

        object[][] result;
        // Without a fixed intercept, FitPrincipalComponents is used. With one, the shifted values
        // go to ComputeScoreMatrix.
        if (!hasFixedIntercept)
        {
            result = StatisticsHelpers.FitPrincipalComponents(yValues, regressors);
        }
        else
        {
            // Subtracting the fixed intercept turns the fit into one through the origin. For
            // example, intercept 5 turns y values 7 and 9 into 2 and 4. This overwrites the
            // caller's array.
            for (int index = 0; index < yValues.Length; index++)
            {
                yValues[index] = yValues[index] - intercept;
            }
            result = StatisticsHelpers.ComputeScoreMatrix(yValues, regressors);
        }

        // The coefficient count follows result[0], whichever helper produced it.
        double[] coefficients = new double[result[0].Length];
        for (int index = 0; index < coefficients.Length; index++)
        {
            coefficients[index] = (double)result[0][index];
            // With a fixed intercept, the last slot (the constant in EvaluateTrendline's layout)
            // is overwritten with the requested intercept.
            if (index == coefficients.Length - 1 && hasFixedIntercept)
            {
                coefficients[index] = intercept;
            }
        }
        // The result entries are boxed objects, so this cast expects result[2][0] to hold a
        // double.
        rSquared = (double)result[2][0];
        return coefficients;
    }

    /// <summary>
    /// Least-squares polynomial. Each row's regressors are x, x², …, x^order, and the constant is
    /// handled as in FitLinear. The result is read by EvaluateTrendline with the highest power
    /// first and the constant last, which is the slot the fixed-intercept step writes.
    /// </summary>
    private static double[] FitPolynomial(double[] yValues, double[] xValues, int order, bool hasFixedIntercept, double intercept,
        out double rSquared)
    {
        double[][] regressors = new double[xValues.Length][];
        // n points can determine at most an order n - 1 polynomial. For example, order 5 with
        // three points becomes order 2.
        if (order > xValues.Length - 1)
        {
            order = xValues.Length - 1;
        }

        // Each power is built from the previous one. For example, x = 2 with order 3 gives the row
        // [2, 4, 8].
        for (int row = 0; row < xValues.Length; row++)
        {
            regressors[row] = new double[order];
            regressors[row][0] = xValues[row];
            for (int column = 1; column < order; column++)
            {
                regressors[row][column] = xValues[row] * regressors[row][column - 1];
            }
        }

        object[][] result;
        if (!hasFixedIntercept)
        {
            result = StatisticsHelpers.FitPrincipalComponents(yValues, regressors);
        }
        else
        {
            for (int index = 0; index < yValues.Length; index++)
            {
                yValues[index] = yValues[index] - intercept;
            }
            result = StatisticsHelpers.ComputeScoreMatrix(yValues, regressors);
        }

        double[] coefficients = new double[result[0].Length];
        for (int index = 0; index < coefficients.Length; index++)
        {
            coefficients[index] = (double)result[0][index];
            // The fixed intercept replaces the last coefficient, matching the constant slot in
            // EvaluateTrendline's polynomial layout.
            if (index == coefficients.Length - 1 && hasFixedIntercept)
            {
                coefficients[index] = intercept;
            }
        }
        rSquared = (double)result[2][0];
        return coefficients;
    }

    /// <summary>
    /// Power fit y = a·x^b as a straight line in log-log space: ln y = b·ln x + ln a. It returns
    /// [b, a], the order EvaluateTrendline's power case reads. Both input arrays are replaced by
    /// their logarithms in place.
    /// </summary>
    private static double[] FitPower(double[] yValues, double[] xValues, out double rSquared)
    {
        for (int index = 0; index < yValues.Length; index++)
        {
            // For non-positive values Math.Log gives NaN or negative infinity.
            // HasValidCoefficients refuses to draw any fit whose coefficients end up NaN.
            yValues[index] = Math.Log(yValues[index]);
            xValues[index] = Math.Log(xValues[index]);
        }
        double[] coefficients = FitLinear(yValues, xValues, false, 0d, out rSquared);
        // The linear fit's constant is ln a, so exponentiating it restores a. For example, y = 3x²
        // fits as [2, ln 3] and becomes [2, 3].
        coefficients[1] = Math.Exp(coefficients[1]);
        return coefficients;
    }

    /// <summary>
    /// Logarithmic fit y = c0·ln x + c1 as a linear fit against ln x. Only xValues are changed in
    /// place, and the [factor, constant] order matches EvaluateTrendline.
    /// </summary>
    private static double[] FitLogarithmic(double[] yValues, double[] xValues, out double rSquared)
    {
        for (int index = 0; index < yValues.Length; index++)
        {
            xValues[index] = Math.Log(xValues[index]);
        }

        return FitLinear(yValues, xValues, false, 0d, out rSquared);
    }

    /// <summary>
    /// Exponential fit y = a·e^(b·x) as a linear fit of ln y against x. It returns [b, a] for
    /// EvaluateTrendline's exponential case. yValues are replaced by their logarithms in place.
    /// </summary>
    private static double[] FitExponential(double[] yValues, double[] xValues, bool hasFixedIntercept, double intercept,
        out double rSquared)
    {
        for (int index = 0; index < yValues.Length; index++)
        {
            yValues[index] = Math.Log(yValues[index]);
        }

        double logIntercept = 0;
        if (hasFixedIntercept)
        {
            // A fixed intercept is passed to FitLinear in log space, since the fit happens on ln
            // y.
            logIntercept = Math.Log(intercept);
        }

        double[] coefficients = FitLinear(yValues, xValues, hasFixedIntercept, logIntercept, out rSquared);

        // Without a fixed intercept, the fitted constant ln a is exponentiated. For example, y =
        // 2e^(0.5x) fits as [0.5, ln 2] and becomes [0.5, 2]. With one, FitLinear wrote
        // ln(intercept) into the slot, so the original intercept is put back.
        if (!hasFixedIntercept)
        {
            coefficients[1] = Math.Exp(coefficients[1]);
        }
        else
        {
            coefficients[1] = intercept;
        }
        return coefficients;
    }

    /// <summary>
    /// Draws each visible, validly fitted trendline's label at the anchor aaop left by the drawing
    /// pass. A trendline with custom text gets that text. Otherwise an equation line and an R² line
    /// are assembled from parts and drawn, with the part after the first in a smaller raised font.
    /// Labels sit to the left of the anchor, or centred below it for bar charts.
    /// </summary>
    internal static void RenderChartLabels(RenderContext context, DataSeries series)
    {
        int stringKey = 3;
        bool isBarChart = false;

        // Only these three element kinds count as bar charts here. They change where labels sit
        // relative to the anchor.
        if (series.mnn() == ElementKind2.Bar || series.mnn() == ElementKind2.BarStacked || series.mnn() == ElementKind2.BarPercentStacked)
        {
            isBarChart = true;
        }

        for (int index = 0; index < series.mnc().Count; index++)
        {
            AxisItem trendline = series.mnc().akbz(index);
            if (!trendline.aaos().axbb())
            {
                continue;
            }
            if (!HasValidCoefficients(trendline.__n4b227777d4dd1fc61c6f884f()))
            {
                continue;
            }

            string text = null;
            // A non-null custom text takes over the label entirely. The equation and R² are not
            // built for this trendline even when the custom text is empty.
            if (trendline.__n6b51d431df5d7f141cbececc().__ne629fa6598d732768f7c726b() != null)
            {
                text = trendline.__n6b51d431df5d7f141cbececc().__ne629fa6598d732768f7c726b();
                // When aaqe() is true, the box size comes from the label's own stored dimensions
                // instead of from measuring the text.
                if (trendline.aaov().aaqe())
                {
                    SliceLabel fixedLabel = trendline.aaov();
                    Size fixedSize = new Size(fixedLabel.aaqc().__n4ec9599fc203d176a301536c(), fixedLabel.aaqc().__n535fa30d7e25dd8a49f15367());
                    // The box ends 8 pixels left of the anchor and is vertically centred on it.
                    // For example, anchor (300, 120) and size 80×30 give a box at (212, 105). For
                    // bar charts it is centred horizontally 10 pixels below, at (260, 130).
                    Rectangle fixedBounds = new Rectangle((int)trendline.aaop.X - fixedSize.Width - 8, (int)trendline.aaop.Y - fixedSize.Height / 2, fixedSize.Width, fixedSize.Height);
                    if (isBarChart)
                    {
                        fixedBounds = new Rectangle((int)trendline.aaop.X - fixedSize.Width / 2, (int)trendline.aaop.Y + 10, fixedSize.Width, fixedSize.Height);
                    }
                    // The code sets afxv, calls afyq() and only then reads afxu for the layout
                    // rectangle, so these steps must stay in this order.
                    fixedLabel.aaqc().afxv = new Rectangle(fixedBounds.X, fixedBounds.Y, fixedBounds.Width, fixedBounds.Height);
                    fixedLabel.aaqc().afyq();
                    RectangleF layoutBounds = new RectangleF((float)fixedLabel.aaqc().afxu.X, (float)fixedLabel.aaqc().afxu.Y, (float)fixedLabel.aaqc().__n4ec9599fc203d176a301536c(), (float)fixedLabel.aaqc().afxu.Height);
                    DrawLabelLayout(context, layoutBounds, fixedLabel);
                }
                else if (text != "")
                {
                    // For an empty custom string this branch is skipped, so nothing is drawn for
                    // the trendline.
                    SliceLabel customLabel = trendline.aaov();
                    // The text is measured within a maximum size taken from two values of aaor().
                    // The measured size then sizes and positions the box the same way as the
                    // fixed-size case.
                    SizeF maximumSize = new SizeF((float)trendline.aaor().__nd4735e3a265e16eee03f5971(), (float)trendline.aaor().__n4e07408562bedb8b60ce05c1());
                    Size textSize = TextMeasurer.mkb(context, text, customLabel.__n19581e27de7ced00ff1ce50b(), customLabel.aaqc().__n5f9c4ab08cac7457e9111a30(), maximumSize, customLabel.__n4a44dc15364204a80fe80e90(), customLabel.__n4fc82b26aecb47d2868c4efb());
                    Rectangle textBounds = new Rectangle((int)trendline.aaop.X - textSize.Width - 8, (int)trendline.aaop.Y - textSize.Height / 2, textSize.Width, textSize.Height);
                    if (isBarChart)
                    {
                        textBounds = new Rectangle((int)trendline.aaop.X - textSize.Width / 2, (int)trendline.aaop.Y + 10, textSize.Width, textSize.Height);
                    }
                    customLabel.aaqc().afxv = new Rectangle(textBounds.X, textBounds.Y, textBounds.Width, textBounds.Height);
                    customLabel.aaqc().afyq();
                    RectangleF textFrame = new RectangleF((float)customLabel.aaqc().afxu.X, (float)customLabel.aaqc().afxu.Y, (float)customLabel.aaqc().afxu.Width, (float)customLabel.aaqc().afxu.Height);
                    // The text frame is adjusted with aaor() before drawing. The background is
                    // then grown 4 pixels above and below it for painting and outlining, while the
                    // text itself goes into the unadjusted rounded frame.
                    TextFormatter.azyd(ref textFrame, trendline.aaor());
                    RectangleF background = textFrame;
                    background.Inflate(0f, 4f);
                    BrushFactory.PaintWithBrush(context, background, customLabel.aaqc().afyj());
                    StrokeDrawer.DrawRectangle(context, background, customLabel.aaqc().afyk());
                    TextFormatter.azyd(context, customLabel, Rectangle.Round(textFrame), text, customLabel.__n19581e27de7ced00ff1ce50b(), customLabel.aaqc().__n5f9c4ab08cac7457e9111a30(), customLabel.aaqc().__n4e07408562bedb8b60ce05c1(), customLabel.__n4a44dc15364204a80fe80e90(), customLabel.__n4fc82b26aecb47d2868c4efb());
                }
                // This skips the equation and R² code for any trendline with custom text, whether
                // or not anything was drawn.
                continue;
            }

            // Each list holds text parts drawn left to right: part 0 in the base font, part 1 in
            // the smaller raised font, and part 2, when present, back in the base font. A single
            // part is drawn as plain text.
            ArrayList equationParts = new ArrayList();
            ArrayList rSquaredParts = new ArrayList();

            // The equation is built only when __n4e07408562bedb8b60ce05c1() is true.
            // coefficientTexts from kav are indexed in step with the coefficients.
            if (trendline.__n4e07408562bedb8b60ce05c1())
            {
                double[] coefficients = trendline.__n4b227777d4dd1fc61c6f884f();
                string[] coefficientTexts = kav(series.mmt(), trendline.__n4b227777d4dd1fc61c6f884f(), trendline);
                // A polynomial with fewer than three coefficients is labelled as linear, because
                // the polynomial case reads coefficients[2]. For example, an order-1 fit returns
                // two coefficients, which the linear case handles.
                switch (trendline.__n4fc82b26aecb47d2868c4efb() == TrendlineKind.Polynomial && coefficients.Length < 3 ? TrendlineKind.Linear : trendline.__n4fc82b26aecb47d2868c4efb())
                {
                    case TrendlineKind.Exponential:
                        text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        // Negative coefficients add a sign piece ahead of their text. The
                        // coefficient text then follows unless its magnitude is exactly 1.
                        if (coefficients[1] < 0)
                        {
                            text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        }
                        // A coefficient of magnitude exactly 1 has its number left out, and a
                        // different fixed piece is appended in its place.
                        if (Math.Abs(coefficients[1]) != 1)
                        {
                            text = string.Concat(text, coefficientTexts[1], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                        }
                        else
                        {
                            text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        }
                        // The first exponential part goes in the base font. The rate term added
                        // next becomes the raised second part.
                        equationParts.Add(text);
                        text = "";
                        if (coefficients[0] < 0)
                        {
                            text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        }
                        if (Math.Abs(coefficients[0]) != 1)
                        {
                            text = string.Concat(text, coefficientTexts[0], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                        }
                        else
                        {
                            text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        }
                        // Two parts make the drawing code raise the second one by a quarter of the
                        // base text height.
                        equationParts.Add(text);
                        break;
                    case TrendlineKind.Linear:
                        text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        if (coefficients[0] < 0)
                        {
                            text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        }
                        if (Math.Abs(coefficients[0]) != 1)
                        {
                            text = string.Concat(text, coefficientTexts[0], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                        }
                        else
                        {
                            text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        }
                        // A zero constant is left out entirely. Otherwise a different piece is
                        // appended for positive and negative values before the constant's text.
                        if (coefficients[1] != 0)
                        {
                            if (coefficients[1] > 0)
                            {
                                text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                            }
                            else if (coefficients[1] < 0)
                            {
                                text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                            }
                            text += coefficientTexts[1];
                        }
                        // A linear equation is always a single part, so it is measured and drawn
                        // in one call.
                        equationParts.Add(text);
                        break;
                    case TrendlineKind.Logarithmic:
                        text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        if (coefficients[0] < 0)
                        {
                            text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        }
                        if (Math.Abs(coefficients[0]) != 1)
                        {
                            text = string.Concat(text, coefficientTexts[0], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                        }
                        else
                        {
                            text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        }
                        // Here the part is added only inside this check, so a logarithmic fit with
                        // a zero constant contributes no equation part at all.
                        if (coefficients[1] != 0)
                        {
                            if (coefficients[1] > 0)
                            {
                                text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                            }
                            else if (coefficients[1] < 0)
                            {
                                text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                            }
                            text += coefficientTexts[1];
                            equationParts.Add(text);
                        }
                        break;
                    case TrendlineKind.Polynomial:
                        // Only the first three coefficients are read. For a quadratic [a, b, c],
                        // the a term becomes part 0, a raised piece becomes part 1, and the b and
                        // c terms are joined into part 2.
                        text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        if (coefficients[0] != 0)
                        {
                            if (coefficients[0] < 0)
                            {
                                text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                            }
                            if (Math.Abs(coefficients[0]) != 1)
                            {
                                text = string.Concat(text, coefficientTexts[0], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                            }
                            else
                            {
                                text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                            }
                            equationParts.Add(text);
                            // The raised piece is added only when the leading coefficient is
                            // non-zero. Otherwise the remaining text becomes the sole part and is
                            // drawn without raising.
                            equationParts.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                        }
                        text = "";
                        if (coefficients[1] != 0)
                        {
                            if (coefficients[1] < 0)
                            {
                                text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                            }
                            else
                            {
                                text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                            }
                            if (Math.Abs(coefficients[1]) != 1)
                            {
                                text = string.Concat(text, coefficientTexts[1], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                            }
                            else
                            {
                                text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                            }
                        }
                        // A zero constant is omitted, as in the linear case. Any non-zero constant
                        // gets a sign-dependent piece before its text.
                        if (coefficients[2] != 0)
                        {
                            if (coefficients[2] > 0)
                            {
                                text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                            }
                            else if (coefficients[2] < 0)
                            {
                                text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                            }
                            text += coefficientTexts[2];
                        }
                        // This part is added even when it ended up empty.
                        equationParts.Add(text);
                        break;
                    case TrendlineKind.Power:
                        // A power equation has two parts: the factor term in the base font and the
                        // exponent text raised.
                        text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        if (coefficients[1] < 0)
                        {
                            text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        }
                        if (Math.Abs(coefficients[1]) != 1)
                        {
                            text = string.Concat(text, coefficientTexts[1], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                        }
                        else
                        {
                            text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        }
                        equationParts.Add(text);
                        text = "";
                        if (coefficients[0] < 0)
                        {
                            text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        }
                        // The exponent's text is always written, including when its magnitude is
                        // 1. Only its sign piece depends on the value.
                        text += coefficientTexts[0];
                        equationParts.Add(text);
                        break;
                }
            }

            // The R² line is built only when __n535fa30d7e25dd8a49f15367() is true. It always has
            // three parts (base, raised piece, value), which the measuring code below relies on.
            if (trendline.__n535fa30d7e25dd8a49f15367())
            {
                text = "";
                text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                rSquaredParts.Add(text);
                rSquaredParts.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                // The default format keeps general handling on. A non-empty custom format turns it
                // off, unless its lower-cased form equals one specific fixed string, which
                // restores the default.
                bool useGeneralFormat = true;
                string numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                if (trendline.__n6b51d431df5d7f141cbececc().__n6b51d431df5d7f141cbececc() != "")
                {
                    numberFormat = trendline.__n6b51d431df5d7f141cbececc().__n6b51d431df5d7f141cbececc();
                    useGeneralFormat = false;
                    if (numberFormat.ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
                    {
                        numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        useGeneralFormat = true;
                    }
                }

                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                // The stored R² from aaow() is formatted with the chart's
                // __n02d20bbd7e394ad5999a4ceb() setting and the chosen format.
                string valueText = FormatHelper.advx(series.mmt().__n02d20bbd7e394ad5999a4ceb(), (object)trendline.aaow(), numberFormat);
                if (useGeneralFormat)
                {
                    // double.Parse uses the current culture, the same culture whose decimal
                    // separator TrimTrailingZeros strips. A non-zero value simply loses trailing
                    // zeros, for example 0.98500 becomes 0.985.
                    if (double.Parse(valueText) != 0)
                    {
                        valueText = TrimTrailingZeros(valueText);
                    }
                    else
                    {
                        // A value that formats as zero is reformatted with a different format
                        // string. If the result contains an 'E', the mantissa is trimmed and the
                        // remaining pieces are appended after a fixed piece.
                        double rSquared = trendline.aaow();
                        valueText = rSquared.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                        string[] valueParts = valueText.Split(new char[] { 'E' });
                        if (valueParts.Length > 1)
                        {
                            valueText = string.Concat(TrimTrailingZeros(valueParts[0]), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                            for (int partIndex = 1; partIndex < valueParts.Length; partIndex++)
                            {
                                valueText += valueParts[partIndex];
                            }
                        }
                    }
                }
                text += valueText;
                rSquaredParts.Add(text);
            }

            string equationText = "";
            for (int partIndex = 0; partIndex < equationParts.Count; partIndex++)
            {
                equationText += (string)equationParts[partIndex];
            }

            string rSquaredText = "";
            for (int partIndex = 0; partIndex < rSquaredParts.Count; partIndex++)
            {
                rSquaredText += (string)rSquaredParts[partIndex];
            }

            // Nothing is drawn when neither line produced any text, for example when both flags
            // are off.
            if (equationText == "" && rSquaredText == "")
            {
                continue;
            }

            SliceLabel label = trendline.aaov();
            // The raised parts use 70% of the label font size. For example, a 10-point font gives
            // 7-point raised text.
            Font superscriptFont = new Font(label.__n6b86b273ff34fce19d6b804e().__nd4735e3a265e16eee03f5971().FontFamily, label.__n6b86b273ff34fce19d6b804e().__nd4735e3a265e16eee03f5971().Size * 0.7f);
            SizeF equationSize = new SizeF(0f, 0f);

            if (equationParts.Count > 0)
            {
                if (equationParts.Count == 1)
                {
                    equationSize = TextMeasurer.mke(context, equationText, label.__n6b86b273ff34fce19d6b804e().__nd4735e3a265e16eee03f5971());
                }
                else
                {
                    // For multipart text the widths are summed, but the height is taken from part
                    // 0 alone. The raised rise is added separately below.
                    SizeF partSize = TextMeasurer.mke(context, (string)equationParts[0], label.__n6b86b273ff34fce19d6b804e().__nd4735e3a265e16eee03f5971());
                    equationSize.Width += partSize.Width;
                    equationSize.Height += partSize.Height;
                    partSize = TextMeasurer.mke(context, (string)equationParts[1], superscriptFont);
                    equationSize.Width += partSize.Width;
                    if (equationParts.Count > 2)
                    {
                        partSize = TextMeasurer.mke(context, (string)equationParts[2], label.__n6b86b273ff34fce19d6b804e().__nd4735e3a265e16eee03f5971());
                        equationSize.Width += partSize.Width;
                    }
                }
            }

            SizeF rSquaredSize = new SizeF(0f, 0f);
            // Parts 0, 1 and 2 are read directly, which works because the R² list always holds
            // exactly three parts.
            if (rSquaredParts.Count > 0)
            {
                SizeF partSize = TextMeasurer.mke(context, (string)rSquaredParts[0], label.__n6b86b273ff34fce19d6b804e().__nd4735e3a265e16eee03f5971());
                rSquaredSize.Width += partSize.Width;
                rSquaredSize.Height += partSize.Height;
                partSize = TextMeasurer.mke(context, (string)rSquaredParts[1], superscriptFont);
                rSquaredSize.Width += partSize.Width;
                partSize = TextMeasurer.mke(context, (string)rSquaredParts[2], label.__n6b86b273ff34fce19d6b804e().__nd4735e3a265e16eee03f5971());
                rSquaredSize.Width += partSize.Width;
            }

            // The rise is a quarter of the text height. For example, height 16 gives 4. Part 0 is
            // drawn this far lower than the raised part, so the line grows by the same amount.
            float equationRise = equationSize.Height / 4f;
            if (equationParts.Count > 1)
            {
                equationSize.Height += equationRise;
            }

            float rSquaredRise = rSquaredSize.Height / 4f;
            // The R² line's extra height is also conditioned on equationParts.Count > 1.
            if (equationParts.Count > 1)
            {
                rSquaredSize.Height += rSquaredRise;
            }

            // The box is as wide as the wider line and as tall as both lines together.
            float labelWidth = equationSize.Width > rSquaredSize.Width ? equationSize.Width : rSquaredSize.Width;
            float labelHeight = equationSize.Height + rSquaredSize.Height;
            // This uses the same placement as the custom-text box. For example, anchor (300, 120)
            // with a 90×40 label gives (202, 100), or (255, 130) for bar charts.
            RectangleF labelBounds = new RectangleF(trendline.aaop.X - labelWidth - 8f, trendline.aaop.Y - labelHeight / 2f, labelWidth, labelHeight);
            if (isBarChart)
            {
                labelBounds = new RectangleF(trendline.aaop.X - labelWidth / 2f, trendline.aaop.Y + 10f, labelWidth, labelHeight);
            }

            // As in the custom-text case, afxv is assigned and afyq() is called before afxu is
            // read back to obtain the text area.
            label.aaqc().afxv = Rectangle.Round(labelBounds);
            label.aaqc().afyq();
            RectangleF textArea = PathConverter.acrl(PathConverter.acrm(label.aaqc().afxu));
            TextFormatter.azyd(ref textArea, trendline.aaor());
            RectangleF frame = PathConverter.acrl(textArea);
            // The frame is grown 2 pixels on each side and 4 pixels above and below the text area
            // before it is painted and outlined.
            frame.Inflate(2f, 4f);
            BrushFactory.PaintWithBrush(context, frame, label.aaqc().afyj());
            StrokeDrawer.DrawRectangle(context, frame, label.aaqc().afyk());
            PointF location = textArea.Location;
            float equationIndent = 0f;
            float rSquaredIndent = 0f;
            // The narrower line is indented by half the width difference to centre it. For
            // example, widths 90 and 60 give a 15-pixel indent.
            if (equationSize.Width > rSquaredSize.Width)
            {
                rSquaredIndent = (equationSize.Width - rSquaredSize.Width) / 2f;
            }
            else
            {
                equationIndent = (rSquaredSize.Width - equationSize.Width) / 2f;
            }

            if (equationParts.Count > 0)
            {
                if (equationParts.Count == 1)
                {
                    context.__n5feceb66ffc86f38d952786c(equationText, label.aaqc().__n5f9c4ab08cac7457e9111a30(), new SolidBrush(label.aaqc().__n4e07408562bedb8b60ce05c1()), location);
                }
                else
                {
                    // The base part is drawn lowered by the rise. Moving back up by the rise then
                    // puts the raised part at the text area's original top.
                    location.X += equationIndent;
                    location.Y += equationRise;
                    string basePart = (string)equationParts[0];
                    context.__n5feceb66ffc86f38d952786c(basePart, label.aaqc().__n5f9c4ab08cac7457e9111a30(), new SolidBrush(label.aaqc().__n4e07408562bedb8b60ce05c1()), location);
                    SizeF basePartSize = TextMeasurer.mke(context, basePart, label.aaqc().__n5f9c4ab08cac7457e9111a30());
                    location.X += basePartSize.Width;
                    location.Y -= equationRise;
                    string exponentPart = (string)equationParts[1];
                    context.__n5feceb66ffc86f38d952786c(exponentPart, superscriptFont, new SolidBrush(label.aaqc().__n4e07408562bedb8b60ce05c1()), location);
                    if (equationParts.Count > 2)
                    {
                        SizeF exponentSize = TextMeasurer.mke(context, exponentPart, superscriptFont);
                        location.X += exponentSize.Width;
                        // The tail part returns to the base line, level with part 0.
                        location.Y += equationRise;
                        string tailPart = (string)equationParts[2];
                        context.__n5feceb66ffc86f38d952786c(tailPart, label.aaqc().__n5f9c4ab08cac7457e9111a30(), new SolidBrush(label.aaqc().__n4e07408562bedb8b60ce05c1()), location);
                    }
                }
            }

            if (rSquaredParts.Count > 0)
            {
                // The R² line starts at the text area's left edge and below the equation's height,
                // which already includes the equation's rise.
                location.X = textArea.X;
                location.Y = textArea.Y + equationSize.Height;
                location.X += rSquaredIndent;
                location.Y += rSquaredRise;
                string basePart = (string)rSquaredParts[0];
                context.__n5feceb66ffc86f38d952786c(basePart, label.aaqc().__n5f9c4ab08cac7457e9111a30(), new SolidBrush(label.aaqc().__n4e07408562bedb8b60ce05c1()), location);
                SizeF basePartSize = TextMeasurer.mke(context, basePart, label.aaqc().__n5f9c4ab08cac7457e9111a30());
                location.X += basePartSize.Width;
                location.Y -= rSquaredRise;
                string exponentPart = (string)rSquaredParts[1];
                context.__n5feceb66ffc86f38d952786c(exponentPart, superscriptFont, new SolidBrush(label.aaqc().__n4e07408562bedb8b60ce05c1()), location);
                // This check always passes, since the R² list has three parts.
                if (rSquaredParts.Count > 2)
                {
                    SizeF exponentSize = TextMeasurer.mke(context, exponentPart, superscriptFont);
                    location.X += exponentSize.Width;
                    location.Y += rSquaredRise;
                    string tailPart = (string)rSquaredParts[2];
                    context.__n5feceb66ffc86f38d952786c(tailPart, label.aaqc().__n5f9c4ab08cac7457e9111a30(), new SolidBrush(label.aaqc().__n4e07408562bedb8b60ce05c1()), location);
                }
            }
        }
    }

    /// <summary>
    /// Draws a fixed-size custom label by building a LabelLayout from two label settings, each
    /// passed through TextMeasurer.mkc. TextLayout then lays out the label's runs in the given
    /// bounds with the label font.
    /// </summary>
    private static void DrawLabelLayout(RenderContext context, RectangleF bounds, SliceLabel label)
    {
        var layout = new LabelLayout();
        layout.aoha(TextMeasurer.mkc(label.__n4a44dc15364204a80fe80e90()));
        layout.aohb(TextMeasurer.mkc(label.__n4fc82b26aecb47d2868c4efb()));
        var textLayout = new TextLayout(bounds, layout, label.__nb17ef6d19c7a5b1ee83b907c(), label.aaqc().__n5f9c4ab08cac7457e9111a30());
        textLayout.DrawRuns(context);
    }

    /// <summary>
    /// Strips trailing '0' characters and current-culture decimal separators from the end of a
    /// number string. For example, "2.500" becomes "2.5" and "3.000" becomes "3". Null or empty
    /// input returns an empty string.
    /// </summary>
    private
    static string TrimTrailingZeros(string value)
    {
        if (value == null)
        {
            return "";
        }

        if (value == "")
        {
            return "";
        }

        // The separator comes from NumberFormatInfo.CurrentInfo, matching double.Parse in
        // RenderChartLabels. Convert.ToChar requires it to be a single character.
        char decimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int position = value.Length - 1;

        // The scan stops at the first character from the end that is neither '0' nor the
        // separator. A string made only of such characters is trimmed to empty.
        while (position >= 0)
        {
            char current = value[position];

            if (current != '0' && current != decimalSeparator)
            {
                break;
            }

            position--;
        }

        // Substring keeps everything up to and including the stopping position. A position of -1
        // yields an empty string.
        return value.Substring(0, position + 1);
    }

}
