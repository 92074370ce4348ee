/*
 * Fits trendlines to chart series and draws them, along with their equation and R-squared labels.
 * RenderSeries runs the fitting pass. For each trend it gathers a series' point values, fits the
 * chosen model through MatrixStatistics, and passes the coefficients to trend.amjb and the fit
 * quality to trend.__nd4735e3a265e16eee03f5971. RenderPointLayout handles charts whose categories
 * run across and values run up, and RenderPoints handles the transposed layout. Both read
 * coefficients from trend.amjg() and map them into pixels inside the given bounds. The linear and
 * curve drawers store their last drawn point in trend.amja, which RenderChartLabels later uses as
 * the anchor for each label.
 */
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

internal partial struct ChartRenderer
{
    /// <summary>
    /// Fitting pass over every series returned by chart.cxl(). A series with no trend elements is
    /// skipped. A trend is fitted only when trend.amjc().avpg() holds and at least two values were
    /// collected; otherwise it keeps whatever coefficients and fit value it already had. The
    /// enumerator is walked by hand inside try/finally, which behaves the same as a foreach loop.
    /// </summary>
    internal static void RenderSeries(ChartModel2 chart)
    {
        ChartBuilder seriesList = chart.cxl();
        IEnumerator enumerator = seriesList.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ChartSeries2 series = (ChartSeries2)enumerator.Current;
                // An empty trend collection means there is nothing to fit for this series.
                if (series.axuw().Count == 0)
                {
                    continue;
                }
                // The axis depends on a per-series flag and is only passed through to
                // CollectPointValues.
                ValueAxis axis = series.__n4a44dc15364204a80fe80e90() ? chart.cxg() : chart.cxf();
                for (int index = 0; index < series.axuw().Count; index++)
                {
                    double[] yValues;
                    double[] xValues;
                    // The arrays are rebuilt for every trend, not once per series. The power,
                    // logarithmic, exponential and fixed-intercept fits overwrite their input
                    // arrays in place, so reusing one array across trends would feed
                    // already-transformed values into the next fit.
                    CollectPointValues(series, axis, out yValues, out xValues);
                    // Starts at zero, so the moving-average case, which fits nothing, stores a fit
                    // value of 0.
                    double rSquared = 0d;
                    ChartElement trend = series.axuw().tfk(index);
                    // Least-squares fitting needs at least two points. This continue also skips
                    // the store below, so a skipped trend keeps its earlier fit value.
                    if (!trend.amjc().avpg() || xValues.Length < 2 || yValues.Length < 2)
                    {
                        continue;
                    }
                    // Exponential, linear and polynomial fits receive trend.amje() as the
                    // has-intercept flag and the __ne7f6c011776e8db7cd330b54 value as the fixed
                    // intercept. Logarithmic and power fits take neither and always estimate both
                    // coefficients.
                    switch (trend.__n4fc82b26aecb47d2868c4efb())
                    {
                        case SixKind.Exponential:
                            trend.amjb(FitExponential(yValues, xValues, trend.amje(), trend.__ne7f6c011776e8db7cd330b54(), out rSquared));
                            break;
                        case SixKind.Linear:
                            trend.amjb(FitLinear(yValues, xValues, trend.amje(), trend.__ne7f6c011776e8db7cd330b54(), out rSquared));
                            break;
                        case SixKind.Logarithmic:
                            trend.amjb(FitLogarithmic(yValues, xValues, out rSquared));
                            break;
                        // A moving average has no fitted coefficients; its line is computed from
                        // the data points at draw time.
                        case SixKind.MovingAverage:
                            break;
                        case SixKind.Polynomial:
                            // The polynomial order comes from trend.__n19581e27de7ced00ff1ce50b()
                            // and is capped by FitPolynomial at one less than the number of
                            // points.
                            trend.amjb(FitPolynomial(yValues, xValues, trend.__n19581e27de7ced00ff1ce50b(), trend.amje(), trend.__ne7f6c011776e8db7cd330b54(), out rSquared));
                            break;
                        case SixKind.Power:
                            trend.amjb(FitPower(yValues, xValues, out rSquared));
                            break;
                    }
                    trend.__nd4735e3a265e16eee03f5971(rSquared);
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Drawing pass for the layout where the category axis runs horizontally across bounds.Width
    /// and values rise from the baseline over bounds.Height. Nothing is drawn when
    /// MathUtil.avmu(bounds) is true. A trend is skipped if its style test fails or if its
    /// coefficient array is null or holds a NaN; this check also applies to moving averages, even
    /// though their line ignores the coefficients.
    /// </summary>
    internal static void RenderPointLayout(RenderContext3 context, ChartSeries2 series, Rectangle bounds, float baseline, double minValue)
    {
        if (MathUtil.avmu(bounds))
        {
            return;
        }
        for (int index = 0; index < series.axuw().Count; index++)
        {
            ChartElement trend = series.axuw().tfk(index);
            if (!trend.amjc().avpg() || !AreCoefficientsValid(trend.amjg()))
            {
                continue;
            }
            switch (trend.__n4fc82b26aecb47d2868c4efb())
            {
                case SixKind.Exponential:
                case SixKind.Logarithmic:
                case SixKind.Polynomial:
                case SixKind.Power:
                    DrawCurveTrend(context, series, bounds, baseline, minValue, trend);
                    break;
                case SixKind.Linear:
                    DrawLinearTrend(context, series, bounds, baseline, minValue, trend);
                    break;
                case SixKind.MovingAverage:
                    DrawMovingAverageTrend(context, series, bounds, baseline, minValue, trend);
                    break;
            }
        }
    }

    /// <summary>
    /// Draws a linear trend as one straight segment between its values at the two ends of the
    /// series X range, after GetSeriesRange has widened that range by the trend's extension
    /// amounts. Series outside the primary axis group use chart.cxg() and chart.cxo(); primary ones
    /// use chart.cxf() and chart.cxn(). The segment end is stored in trend.amja as the label
    /// anchor.
    /// </summary>
    private static void DrawLinearTrend(RenderContext3 context, ChartSeries2 series, Rectangle bounds, float baseline, double minValue, ChartElement trend)
    {
        if (!trend.amjc().avpg())
        {
            return;
        }
        ChartModel2 chart = series.axun();
        AxisGroup group = series.axvd();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        if (group != AxisGroup.Primary)
        {
            categoryAxis = chart.cxg();
            valueAxis = chart.cxo();
        }
        else
        {
            categoryAxis = chart.cxf();
            valueAxis = chart.cxn();
        }
        double startX;
        double endX;
        GetSeriesRange(series, trend, out startX, out endX);
        // When the value axis flag __ne7f6c011776e8db7cd330b54 is set, the axis minimum, maximum
        // and the baseline value minValue all go through MathUtil.avmt, so that all three are in
        // the same scale before the ratio below uses them.
        double valueMin = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double valueMax = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        minValue = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(minValue) : minValue;
        // The category unit and bounds get the same MathUtil.avmt treatment when the category axis
        // carries that flag.
        double majorUnit = categoryAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(categoryAxis.__n8527a891e224136950ff32ca()) : categoryAxis.__n8527a891e224136950ff32ca();
        double categoryMax = categoryAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        double categoryMin = categoryAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        // On a date category axis the unit is recomputed from the axis base unit and major unit
        // through AddDateUnits counted in days. This replaces the value computed just above.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.Date)
        {
            majorUnit = ChartLabelLayout3.AddDateUnits(PairedIndex.Days, categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), 0, series.axun().__n9f14025af0065b30e47e23eb());
        }
        double span;
        double startOffset;
        double endOffset;
        // When either flag is set, each category occupies a full slot. The span grows by one unit
        // and both ends shift half a unit right; endOffset simplifies to the same half-unit shift
        // as startOffset. Example: categoryMin 1, categoryMax 5, majorUnit 1 gives span 5, and
        // startX 1 maps to offset 0.5.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
        {
            span = categoryMax - categoryMin + majorUnit;
            startOffset = startX - categoryMin + majorUnit / 2d;
            endOffset = endX - categoryMin + majorUnit - majorUnit / 2d;
        }
        else
        {
            span = categoryMax - categoryMin;
            startOffset = startX - categoryMin;
            endOffset = endX - categoryMin;
        }
        // Pixels per category unit. Example: width 500 and span 5 give 100, so an offset of 0.5
        // lands 50 pixels in from the starting edge.
        double scale = bounds.Width / span;
        double x1 = startOffset * scale;
        // With the reverse flag set, offsets are measured leftward from the right edge; otherwise
        // rightward from the left edge.
        x1 = categoryAxis.__n2c624232cdd221771294dfbb() ? bounds.Right - x1 : bounds.Left + x1;
        double y1 = baseline;
        double startValue = EvaluateTrend(trend, startX);
        // The value's share of the axis range is scaled to the plot height. Example: minValue 0,
        // axis 0 to 100, height 200 and a trend value of 25 give 50 pixels. That distance is
        // subtracted from the baseline, moving up the screen, unless the value axis is reversed.
        double startDelta = (startValue - minValue) / (valueMax - valueMin) * bounds.Height;
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            y1 += startDelta;
        }
        else
        {
            y1 -= startDelta;
        }
        double x2 = endOffset * scale;
        x2 = categoryAxis.__n2c624232cdd221771294dfbb() ? bounds.Right - x2 : bounds.Left + x2;
        double y2 = baseline;
        double endValue = EvaluateTrend(trend, endX);
        double endDelta = (endValue - minValue) / (valueMax - valueMin) * bounds.Height;
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            y2 += endDelta;
        }
        else
        {
            y2 -= endDelta;
        }
        // The segment is stroked with the trend's line settings from trend.amjc().
        PenFactory.amif(context, (float)x1, (float)y1, (float)x2, (float)y2, trend.amjc());
        // The label placement in RenderChartLabels reads this end point.
        trend.amja = new PointF((float)x2, (float)y2);
    }

    /// <summary>
    /// Draws an exponential, logarithmic, polynomial or power trend by evaluating it at evenly
    /// spaced X values and joining the samples with a curved polyline. The axis choice, scaling and
    /// centering follow the same rules as DrawLinearTrend. The sampled range is the series range,
    /// widened by the trend extensions and then clipped to the category axis bounds.
    /// </summary>
    private static void DrawCurveTrend(RenderContext3 context, ChartSeries2 series, Rectangle bounds, float baseline, double minValue, ChartElement trend)
    {
        if (!trend.amjc().avpg())
        {
            return;
        }
        ChartModel2 chart = series.axun();
        AxisGroup group = series.axvd();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        if (group != AxisGroup.Primary)
        {
            categoryAxis = chart.cxg();
            valueAxis = chart.cxo();
        }
        else
        {
            categoryAxis = chart.cxf();
            valueAxis = chart.cxn();
        }
        double valueMin = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double valueMax = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        minValue = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(minValue) : minValue;
        double seriesMin;
        double seriesMax;
        GetSeriesRange(series, trend, out seriesMin, out seriesMax);
        double majorUnit = categoryAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(categoryAxis.__n8527a891e224136950ff32ca()) : categoryAxis.__n8527a891e224136950ff32ca();
        double categoryMax = categoryAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        double categoryMin = categoryAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.Date)
        {
            majorUnit = ChartLabelLayout3.AddDateUnits(PairedIndex.Days, categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), 0, series.axun().__n9f14025af0065b30e47e23eb());
        }
        bool centered = categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c();
        double span = centered ? categoryMax - categoryMin + majorUnit : categoryMax - categoryMin;
        ArrayList points = new ArrayList();
        // One step per pixel column. Example: span 5 over 500 pixels gives a step of 0.01 category
        // units.
        double step = span / bounds.Width;
        // Clipping to the axis range keeps the curve inside the plot horizontally, even when the
        // forward or backward extension would run past it.
        double startX = seriesMin < categoryMin ? categoryMin : seriesMin;
        double endX = seriesMax > categoryMax ? categoryMax : seriesMax;
        for (double xValue = startX; xValue <= endX; xValue += step)
        {
            double px;
            if (centered)
            {
                // Same half-unit shift as the linear case, applied to each sample.
                px = (xValue - categoryMin + majorUnit / 2d) * bounds.Width / span;
            }
            else
            {
                px = (xValue - categoryMin) * bounds.Width / span;
            }
            px = categoryAxis.__n2c624232cdd221771294dfbb() ? bounds.Right - px : bounds.Left + px;
            double py = baseline;
            double value = EvaluateTrend(trend, xValue);
            // Maps the sampled trend value to a vertical pixel distance from the baseline, using
            // the same ratio as DrawLinearTrend.
            double delta = (value - minValue) / (valueMax - valueMin) * bounds.Height;
            if (valueAxis.__n2c624232cdd221771294dfbb())
            {
                py += delta;
            }
            else
            {
                py -= delta;
            }
            points.Add(new PointF((float)px, (float)py));
        }
        // Passing true selects the curved drawing call; DrawPolyline draws nothing with fewer than
        // two samples.
        DrawPolyline(context, points, trend, true);
        // When the range is empty no samples exist, and amja keeps its previous value.
        if (points.Count > 0)
        {
            trend.amja = (PointF)points[points.Count - 1];
        }
    }

    /// <summary>
    /// Draws a moving average as straight segments. There is one vertex per data point, starting at
    /// the first point whose window is full, and each vertex sits at that point's own X value
    /// (__n19581e27de7ced00ff1ce50b). The window length is trend.__n4a44dc15364204a80fe80e90().
    /// Unlike the other drawers, this one does not update trend.amja.
    /// </summary>
    private static void DrawMovingAverageTrend(RenderContext3 context, ChartSeries2 series, Rectangle bounds, float baseline, double minValue, ChartElement trend)
    {
        if (!trend.amjc().avpg())
        {
            return;
        }
        ChartModel2 chart = series.axun();
        AxisGroup group = series.axvd();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        if (group != AxisGroup.Primary)
        {
            categoryAxis = chart.cxg();
            valueAxis = chart.cxo();
        }
        else
        {
            categoryAxis = chart.cxf();
            valueAxis = chart.cxn();
        }
        double valueMin = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double valueMax = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        minValue = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(minValue) : minValue;
        double majorUnit = categoryAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(categoryAxis.__n8527a891e224136950ff32ca()) : categoryAxis.__n8527a891e224136950ff32ca();
        double categoryMax = categoryAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        double categoryMin = categoryAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.Date)
        {
            majorUnit = ChartLabelLayout3.AddDateUnits(PairedIndex.Days, categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), 0, series.axun().__n9f14025af0065b30e47e23eb());
        }
        bool centered = categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c();
        double span = centered ? categoryMax - categoryMin + majorUnit : categoryMax - categoryMin;
        double scale = bounds.Width / span;
        ArrayList linePoints = new ArrayList();
        PointCollection dataPoints = series.axuv();
        ArrayList points = dataPoints.ahyl();
        // The first full window ends at index period - 1. Example: with period 3, the first vertex
        // is at index 2 and averages points 0 to 2.
        for (int index = trend.__n4a44dc15364204a80fe80e90() - 1; index < points.Count; index++)
        {
            DataPoint2 point = (DataPoint2)points[index];
            double average;
            // A true result means every point in the window was empty, so no vertex is added and
            // the polyline joins the neighbouring vertices across the gap.
            if (MovingAverageAt(index, trend.__n4a44dc15364204a80fe80e90(), points, out average))
            {
                continue;
            }
            double px;
            if (centered)
            {
                // X comes from the data point itself, not from its position in the list.
                px = (point.__n19581e27de7ced00ff1ce50b() - categoryMin + majorUnit / 2d) * scale;
            }
            else
            {
                px = (point.__n19581e27de7ced00ff1ce50b() - categoryMin) * scale;
            }
            px = categoryAxis.__n2c624232cdd221771294dfbb() ? bounds.Right - px : bounds.Left + px;
            double py = baseline;
            // The average is mapped with the same ratio as the fitted trends, so a value equal to
            // minValue sits on the baseline.
            double delta = (average - minValue) / (valueMax - valueMin) * bounds.Height;
            if (valueAxis.__n2c624232cdd221771294dfbb())
            {
                py += delta;
            }
            else
            {
                py -= delta;
            }
            linePoints.Add(new PointF((float)px, (float)py));
        }
        // False selects the straight-segment drawing call, so the averages are joined point to
        // point.
        DrawPolyline(context, linePoints, trend, false);
    }

    /// <summary>
    /// Drawing pass for the transposed layout: categories run vertically over bounds.Height and
    /// values extend sideways from the baseline over bounds.Width. The early exit and the per-trend
    /// checks are the same as in RenderPointLayout.
    /// </summary>
    internal static void RenderPoints(RenderContext3 context, ChartSeries2 series, Rectangle bounds, float baseline, double minValue)
    {
        if (MathUtil.avmu(bounds))
        {
            return;
        }
        for (int index = 0; index < series.axuw().Count; index++)
        {
            ChartElement trend = series.axuw().tfk(index);
            if (!trend.amjc().avpg() || !AreCoefficientsValid(trend.amjg()))
            {
                continue;
            }
            switch (trend.__n4fc82b26aecb47d2868c4efb())
            {
                case SixKind.Exponential:
                case SixKind.Logarithmic:
                case SixKind.Polynomial:
                case SixKind.Power:
                    DrawCurveTrendHorizontal(context, series, bounds, baseline, minValue, trend);
                    break;
                case SixKind.Linear:
                    DrawLinearTrendHorizontal(context, series, bounds, baseline, minValue, trend);
                    break;
                case SixKind.MovingAverage:
                    DrawMovingAverageTrendHorizontal(context, series, bounds, baseline, minValue, trend);
                    break;
            }
        }
    }

    /// <summary>
    /// Transposed version of DrawLinearTrend. Category offsets are scaled by the height and
    /// measured upward from the bottom, or downward from the top when the category axis is
    /// reversed. Value distances are scaled by the width and added to the baseline, moving right,
    /// or subtracted when the value axis is reversed.
    /// </summary>
    private static void DrawLinearTrendHorizontal(RenderContext3 context, ChartSeries2 series, Rectangle bounds, float baseline, double minValue, ChartElement trend)
    {
        if (!trend.amjc().avpg())
        {
            return;
        }
        ChartModel2 chart = series.axun();
        AxisGroup group = series.axvd();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        if (group != AxisGroup.Primary)
        {
            categoryAxis = chart.cxg();
            valueAxis = chart.cxo();
        }
        else
        {
            categoryAxis = chart.cxf();
            valueAxis = chart.cxn();
        }
        double startX;
        double endX;
        GetSeriesRange(series, trend, out startX, out endX);
        double valueMin = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double valueMax = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        minValue = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(minValue) : minValue;
        double majorUnit = categoryAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(categoryAxis.__n8527a891e224136950ff32ca()) : categoryAxis.__n8527a891e224136950ff32ca();
        double categoryMax = categoryAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        double categoryMin = categoryAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.Date)
        {
            majorUnit = ChartLabelLayout3.AddDateUnits(PairedIndex.Days, categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), 0, series.axun().__n9f14025af0065b30e47e23eb());
        }
        double span;
        double startOffset;
        double endOffset;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
        {
            span = categoryMax - categoryMin + majorUnit;
            startOffset = startX - categoryMin + majorUnit / 2d;
            endOffset = endX - categoryMin + majorUnit - majorUnit / 2d;
        }
        else
        {
            span = categoryMax - categoryMin;
            startOffset = startX - categoryMin;
            endOffset = endX - categoryMin;
        }
        // Pixels per category unit along the vertical extent. Example: height 300 and span 6 give
        // 50.
        double scale = bounds.Height / span;
        double y1 = startOffset * scale;
        // Measuring up from Bottom places larger categories higher on screen; the reverse flag
        // flips this so offsets are measured down from Top.
        y1 = categoryAxis.__n2c624232cdd221771294dfbb() ? bounds.Top + y1 : bounds.Bottom - y1;
        double x1 = baseline;
        double startValue = EvaluateTrend(trend, startX);
        // Example: minValue 0, axis 0 to 50, width 400 and a trend value of 10 place the start 80
        // pixels right of the baseline.
        double startDelta = (startValue - minValue) / (valueMax - valueMin) * bounds.Width;
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            x1 -= startDelta;
        }
        else
        {
            x1 += startDelta;
        }
        double y2 = endOffset * scale;
        y2 = categoryAxis.__n2c624232cdd221771294dfbb() ? bounds.Top + y2 : bounds.Bottom - y2;
        double x2 = baseline;
        double endValue = EvaluateTrend(trend, endX);
        double endDelta = (endValue - minValue) / (valueMax - valueMin) * bounds.Width;
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            x2 -= endDelta;
        }
        else
        {
            x2 += endDelta;
        }
        PenFactory.amif(context, (float)x1, (float)y1, (float)x2, (float)y2, trend.amjc());
        // Stored as the label anchor, as in the vertical version.
        trend.amja = new PointF((float)x2, (float)y2);
    }

    /// <summary>
    /// Transposed version of DrawCurveTrend. It samples one step per pixel row and converts each
    /// sample's category offset to a vertical position and its trend value to a horizontal one. The
    /// sampled range runs from the widened series minimum to the widened series maximum, without
    /// clipping to the category axis bounds.
    /// </summary>
    private static void DrawCurveTrendHorizontal(RenderContext3 context, ChartSeries2 series, Rectangle bounds, float baseline, double minValue, ChartElement trend)
    {
        if (!trend.amjc().avpg())
        {
            return;
        }
        ChartModel2 chart = series.axun();
        AxisGroup group = series.axvd();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        if (group != AxisGroup.Primary)
        {
            categoryAxis = chart.cxg();
            valueAxis = chart.cxo();
        }
        else
        {
            categoryAxis = chart.cxf();
            valueAxis = chart.cxn();
        }
        double valueMin = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double valueMax = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        minValue = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(minValue) : minValue;
        double seriesMin;
        double seriesMax;
        GetSeriesRange(series, trend, out seriesMin, out seriesMax);
        double majorUnit = categoryAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(categoryAxis.__n8527a891e224136950ff32ca()) : categoryAxis.__n8527a891e224136950ff32ca();
        double categoryMax = categoryAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        double categoryMin = categoryAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.Date)
        {
            majorUnit = ChartLabelLayout3.AddDateUnits(PairedIndex.Days, categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), 0, series.axun().__n9f14025af0065b30e47e23eb());
        }
        bool centered = categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c();
        double span = centered ? categoryMax - categoryMin + majorUnit : categoryMax - categoryMin;
        ArrayList points = new ArrayList();
        // One category step per pixel row; example: span 6 over 300 pixels gives 0.02.
        double step = span / bounds.Height;
        for (double xValue = seriesMin; xValue <= seriesMax; xValue += step)
        {
            double py;
            if (centered)
            {
                py = (xValue - categoryMin + majorUnit / 2d) * bounds.Height / span;
            }
            else
            {
                py = (xValue - categoryMin) * bounds.Height / span;
            }
            // The vertical direction follows the same reverse rule as DrawLinearTrendHorizontal.
            py = categoryAxis.__n2c624232cdd221771294dfbb() ? bounds.Top + py : bounds.Bottom - py;
            double px = baseline;
            double value = EvaluateTrend(trend, xValue);
            double delta = (value - minValue) / (valueMax - valueMin) * bounds.Width;
            if (valueAxis.__n2c624232cdd221771294dfbb())
            {
                px -= delta;
            }
            else
            {
                px += delta;
            }
            points.Add(new PointF((float)px, (float)py));
        }
        // Curved drawing; the last sample becomes the label anchor when any samples were made.
        DrawPolyline(context, points, trend, true);
        if (points.Count > 0)
        {
            trend.amja = (PointF)points[points.Count - 1];
        }
    }

    /// <summary>
    /// Transposed version of DrawMovingAverageTrend. Each data point's X sets the vertical position
    /// and its window average sets the horizontal distance from the baseline. Empty windows are
    /// skipped, and the vertices are joined with straight segments.
    /// </summary>
    private static void DrawMovingAverageTrendHorizontal(RenderContext3 context, ChartSeries2 series, Rectangle bounds, float baseline, double minValue, ChartElement trend)
    {
        if (!trend.amjc().avpg())
        {
            return;
        }
        ChartModel2 chart = series.axun();
        AxisGroup group = series.axvd();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        if (group != AxisGroup.Primary)
        {
            categoryAxis = chart.cxg();
            valueAxis = chart.cxo();
        }
        else
        {
            categoryAxis = chart.cxf();
            valueAxis = chart.cxn();
        }
        double valueMin = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double valueMax = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        minValue = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(minValue) : minValue;
        double majorUnit = categoryAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(categoryAxis.__n8527a891e224136950ff32ca()) : categoryAxis.__n8527a891e224136950ff32ca();
        double categoryMax = categoryAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        double categoryMin = categoryAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.Date)
        {
            majorUnit = ChartLabelLayout3.AddDateUnits(PairedIndex.Days, categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), 0, series.axun().__n9f14025af0065b30e47e23eb());
        }
        bool centered = categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c();
        double span = centered ? categoryMax - categoryMin + majorUnit : categoryMax - categoryMin;
        double scale = bounds.Height / span;
        ArrayList linePoints = new ArrayList();
        PointCollection dataPoints = series.axuv();
        ArrayList points = dataPoints.ahyl();
        // As in the vertical version, the loop starts at the first index whose window of length
        // period fits inside the list.
        for (int index = trend.__n4a44dc15364204a80fe80e90() - 1; index < points.Count; index++)
        {
            DataPoint2 point = (DataPoint2)points[index];
            double average;
            if (MovingAverageAt(index, trend.__n4a44dc15364204a80fe80e90(), points, out average))
            {
                continue;
            }
            double py;
            if (centered)
            {
                py = (point.__n19581e27de7ced00ff1ce50b() - categoryMin + majorUnit / 2d) * scale;
            }
            else
            {
                py = (point.__n19581e27de7ced00ff1ce50b() - categoryMin) * scale;
            }
            py = categoryAxis.__n2c624232cdd221771294dfbb() ? bounds.Top + py : bounds.Bottom - py;
            double px = baseline;
            double delta = (average - minValue) / (valueMax - valueMin) * bounds.Width;
            if (valueAxis.__n2c624232cdd221771294dfbb())
            {
                px -= delta;
            }
            else
            {
                px += delta;
            }
            linePoints.Add(new PointF((float)px, (float)py));
        }
        DrawPolyline(context, linePoints, trend, false);
    }

    /// <summary>
    /// Averages the window of period points ending at index, counting only points that are non-null
    /// and whose __n5feceb66ffc86f38d952786c test is false, and dividing by the number of points
    /// counted. Example: period 3 with values 2, an empty point, then 6 gives a sum of 8 with one
    /// skipped, so the average is 4 and the result is false. The caller must ensure index - period
    /// + 1 is not negative.
    /// </summary>
    private static bool MovingAverageAt(int index, int period, ArrayList points, out double average)
    {
        double sum = 0d;
        int skipped = 0;
        for (int i = index - period + 1; i <= index; i++)
        {
            DataPoint2 point = (DataPoint2)points[i];
            if (point == null || point.__n5feceb66ffc86f38d952786c())
            {
                skipped++;
                continue;
            }
            sum += point.__n3fdba35f04dc8c462986c992();
        }
        // When every point in the window was skipped there is nothing to divide by, so the method
        // returns true to tell the caller to add no vertex.
        if (period == skipped)
        {
            average = 0d;
            return true;
        }
        average = sum / (period - skipped);
        return false;
    }

    /// <summary>
    /// Turns a trend's coefficients into a Y value at x. Exponential is c1·e^(c0·x), linear is c0·x
    /// + c1, logarithmic is c0·ln x + c1, and power is c1·x^c0. A polynomial reads its coefficients
    /// highest power first, with the last entry as the constant term. Moving average and any other
    /// kind return 0, because they are not drawn from coefficients.
    /// </summary>
    private static double EvaluateTrend(ChartElement trend, double x)
    {
        double[] coefficients = trend.amjg();
        SixKind kind = trend.__n4fc82b26aecb47d2868c4efb();
        switch (kind)
        {
            case SixKind.Exponential:
                return coefficients[1] * Math.Pow(Math.E, coefficients[0] * x);
            case SixKind.Linear:
                return coefficients[0] * x + coefficients[1];
            case SixKind.Logarithmic:
                return coefficients[0] * Math.Log(x) + coefficients[1];
            case SixKind.MovingAverage:
                return 0d;
            case SixKind.Polynomial:
                // Example: coefficients [2, 3, 1] at x = 2 give 2·4 + 3·2 + 1 = 15.
                double result = 0d;
                for (int i = 0; i < coefficients.Length; i++)
                {
                    result += coefficients[i] * Math.Pow(x, (double)(coefficients.Length - 1 - i));
                }
                return result;
            case SixKind.Power:
                return coefficients[1] * Math.Pow(x, coefficients[0]);
            default:
                return 0d;
        }
    }

    /// <summary>
    /// Copies the collected points into an array and strokes them with a pen built from
    /// trend.amjc(). The curved flag decides which context drawing call is used. Callers add only
    /// boxed PointF values, which CopyTo needs in order to fill the PointF array.
    /// </summary>
    internal static void DrawPolyline(RenderContext3 context, IList points, ChartElement trend, bool curved)
    {
        PointF[] array = new PointF[points.Count];
        points.CopyTo(array, 0);
        // A single point or none cannot form a line, so nothing is drawn.
        if (array.Length <= 1)
        {
            return;
        }
        Pen pen = PenFactory.amig(trend.amjc());
        if (!curved)
        {
            context.__n4e07408562bedb8b60ce05c1(pen, array);
        }
        else
        {
            context.__nd4735e3a265e16eee03f5971(pen, array);
        }
    }

    /// <summary>
    /// Builds parallel Y and X arrays for fitting. Null points and points whose
    /// __n5feceb66ffc86f38d952786c test is true are dropped entirely. Points flagged by
    /// __n6b86b273ff34fce19d6b804e keep their Y value but take as X the smallest X among unflagged
    /// points. Example: X values 3, a flagged point, and 5 give the flagged point an X of 3.
    /// </summary>
    private static void CollectPointValues(ChartSeries2 series, ValueAxis axis, out double[] yValues, out double[] xValues)
    {
        // Stays at int.MaxValue if no unflagged point exists, and that value is then used as the X
        // of every flagged point.
        double minX = int.MaxValue;
        for (int i = 0; i < series.axuv().Count; i++)
        {
            DataPoint2 point = series.axuv().ahyk(i);
            if (point == null || point.__n5feceb66ffc86f38d952786c() || point.__n6b86b273ff34fce19d6b804e())
            {
                continue;
            }
            if (point.__n19581e27de7ced00ff1ce50b() < minX)
            {
                minX = point.__n19581e27de7ced00ff1ce50b();
            }
        }
        // Counts survivors with exactly the same filter as the fill loop below, so the arrays come
        // out sized exactly. Both filters must change together.
        int count = series.axuv().Count;
        for (int i = 0; i < series.axuv().Count; i++)
        {
            DataPoint2 point = series.axuv().ahyk(i);
            if (point == null || point.__n5feceb66ffc86f38d952786c())
            {
                count--;
            }
        }
        yValues = new double[count];
        xValues = new double[count];
        int position = 0;
        for (int i = 0; i < series.axuv().Count; i++)
        {
            DataPoint2 point = series.axuv().ahyk(i);
            if (point == null || point.__n5feceb66ffc86f38d952786c())
            {
                continue;
            }
            yValues[position] = point.__n3fdba35f04dc8c462986c992();
            if (!point.__n6b86b273ff34fce19d6b804e())
            {
                xValues[position] = point.__n19581e27de7ced00ff1ce50b();
            }
            else
            {
                xValues[position] = minX;
            }
            position++;
        }
    }

    /// <summary>
    /// Finds the X extent of the series, ignoring null points and points flagged by
    /// __n6b86b273ff34fce19d6b804e. The range is 0 to 0 when no point qualifies. The minimum is
    /// then lowered by trend.__nd4735e3a265e16eee03f5971() and the maximum raised by
    /// trend.__nef2d127de37b942baad06145(). Example: points spanning 1 to 10 with extensions 2 and
    /// 3 give -1 to 13.
    /// </summary>
    private static void GetSeriesRange(ChartSeries2 series, ChartElement trend, out double min, out double max)
    {
        min = int.MaxValue;
        max = int.MinValue;
        PointCollection points = series.axuv();
        bool first = true;
        for (int i = 0; i < points.Count; i++)
        {
            if (points.__n5feceb66ffc86f38d952786c(i) == null || points.__n5feceb66ffc86f38d952786c(i).__n6b86b273ff34fce19d6b804e())
            {
                continue;
            }
            double value = points.__n5feceb66ffc86f38d952786c(i).__n19581e27de7ced00ff1ce50b();
            // The first qualifying value seeds both bounds, so the int.MaxValue and int.MinValue
            // starting values never survive once any point qualifies.
            if (first)
            {
                min = value;
                max = value;
                first = false;
            }
            if (value < min)
            {
                min = value;
            }
            if (value > max)
            {
                max = value;
            }
        }
        if (first)
        {
            min = 0d;
            max = 0d;
        }
        min = min - trend.__nd4735e3a265e16eee03f5971();
        max = max + trend.__nef2d127de37b942baad06145();
    }

    /// <summary>
    /// Gives false for a null array or for one with any NaN entry. An empty array gives true, and
    /// infinite values are not rejected.
    /// </summary>
    private static bool AreCoefficientsValid(double[] coefficients)
    {
        if (coefficients == null)
        {
            return false;
        }
        foreach (double value in coefficients)
        {
            if (double.IsNaN(value))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Fits y = a·x + b with a one-column design matrix of X values. Without a fixed intercept,
    /// FitLinearModel estimates every coefficient. With one, the intercept is subtracted from each
    /// Y in the caller's array, FitLinearModelAlternate is used, and the last coefficient is then
    /// overwritten with the intercept. Coefficients come from fit[0] and the fit value from
    /// fit[2][0]. Example: intercept 5 turns Y values 7 and 9 into 2 and 4.
    /// </summary>
    private static double[] FitLinear(double[] yValues, double[] xValues, bool hasIntercept, double intercept, out double rSquared)
    {
        double[][] matrix = new double[yValues.Length][];
        for (int i = 0; i < yValues.Length; i++)
        {
            matrix[i] = new double[] { xValues[i] };
        }
        object[][] fit = null;
        if (!hasIntercept)
        {
            fit = MatrixStatistics.FitLinearModel(yValues, matrix);
        }
        else
        {
            for (int i = 0; i < yValues.Length; i++)
            {
                yValues[i] = yValues[i] - intercept;
            }
            fit = MatrixStatistics.FitLinearModelAlternate(yValues, matrix);
        }
        // Results arrive as objects and are unboxed one by one; the last slot is the constant term
        // that EvaluateTrend adds unscaled.
        double[] coefficients = new double[fit[0].Length];
        for (int i = 0; i < coefficients.Length; i++)
        {
            coefficients[i] = (double)fit[0][i];
            if (i == coefficients.Length - 1 && hasIntercept)
            {
                coefficients[i] = intercept;
            }
        }
        rSquared = (double)fit[2][0];
        return coefficients;
    }

    /// <summary>
    /// Fits a polynomial by building one design column per power of X, from x up to x^order, and
    /// then follows the same intercept rules as FitLinear.
    /// </summary>
    private static double[] FitPolynomial(double[] yValues, double[] xValues, int order, bool hasIntercept, double intercept, out double rSquared)
    {
        double[][] matrix = new double[xValues.Length][];
        // Caps the order at one less than the number of points. Example: 3 points with order 4
        // requested are fitted at order 2.
        if (order > xValues.Length - 1)
        {
            order = xValues.Length - 1;
        }
        // Each row is built by repeated multiplication. Example: x = 2 with order 3 gives the row
        // [2, 4, 8].
        for (int row = 0; row < xValues.Length; row++)
        {
            matrix[row] = new double[order];
            matrix[row][0] = xValues[row];
            for (int column = 1; column < order; column++)
            {
                matrix[row][column] = xValues[row] * matrix[row][column - 1];
            }
        }
        object[][] fit = null;
        if (!hasIntercept)
        {
            fit = MatrixStatistics.FitLinearModel(yValues, matrix);
        }
        else
        {
            for (int i = 0; i < yValues.Length; i++)
            {
                yValues[i] = yValues[i] - intercept;
            }
            fit = MatrixStatistics.FitLinearModelAlternate(yValues, matrix);
        }
        double[] coefficients = new double[fit[0].Length];
        for (int i = 0; i < coefficients.Length; i++)
        {
            coefficients[i] = (double)fit[0][i];
            if (i == coefficients.Length - 1 && hasIntercept)
            {
                coefficients[i] = intercept;
            }
        }
        rSquared = (double)fit[2][0];
        return coefficients;
    }

    /// <summary>
    /// Fits y = b·x^a by taking logarithms of both arrays in place and fitting ln y = a·ln x + ln
    /// b. The second coefficient is then exponentiated back to b, matching EvaluateTrend's c1·x^c0.
    /// A fixed intercept is never applied here.
    /// </summary>
    private static double[] FitPower(double[] yValues, double[] xValues, out double rSquared)
    {
        for (int i = 0; i < yValues.Length; i++)
        {
            yValues[i] = Math.Log(yValues[i]);
            xValues[i] = Math.Log(xValues[i]);
        }
        double[] coefficients = FitLinear(yValues, xValues, false, 0d, out rSquared);
        coefficients[1] = Math.Exp(coefficients[1]);
        return coefficients;
    }

    /// <summary>
    /// Replaces each X with ln x in place and fits y = a·ln x + b linearly, giving the coefficient
    /// order EvaluateTrend expects for the logarithmic case. The loop length uses yValues, which
    /// CollectPointValues makes the same size as xValues.
    /// </summary>
    private static double[] FitLogarithmic(double[] yValues, double[] xValues, out double rSquared)
    {
        for (int i = 0; i < yValues.Length; i++)
        {
            xValues[i] = Math.Log(xValues[i]);
        }
        return FitLinear(yValues, xValues, false, 0d, out rSquared);
    }

    /// <summary>
    /// Fits y = b·e^(a·x) by replacing each Y with ln y in place and fitting ln y = a·x + ln b.
    /// With a fixed intercept, the fit is pinned at ln of that intercept and the stored coefficient
    /// is the intercept itself. Example: an intercept of 2 fits with about 0.693 and stores 2.
    /// Without one, the fitted constant is exponentiated.
    /// </summary>
    private static double[] FitExponential(double[] yValues, double[] xValues, bool hasIntercept, double intercept, out double rSquared)
    {
        for (int i = 0; i < yValues.Length; i++)
        {
            yValues[i] = Math.Log(yValues[i]);
        }
        double logIntercept = 0d;
        if (hasIntercept)
        {
            logIntercept = Math.Log(intercept);
        }
        double[] coefficients = FitLinear(yValues, xValues, hasIntercept, logIntercept, out rSquared);
        if (!hasIntercept)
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
    /// Draws one label per drawable trend, anchored at trend.amja. The label goes 8 pixels to the
    /// left of the anchor and is centred on it vertically; for the three bar chart types it is
    /// centred horizontally 10 pixels below. If the label has explicit text, that text (rich runs
    /// or plain text) is drawn instead of a generated label. Otherwise an equation and/or a second
    /// line is built from the coefficients and trend.amjh().
    /// </summary>
    internal static void RenderChartLabels(RenderContext3 context, ChartSeries2 series)
    {
        // Every text piece below is fetched through TextLineFormatCollection.b with this same key.
        int key = 15;
        bool isBarChart = false;
        // Bar chart types switch label placement from beside the anchor to below it.
        if (series.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Bar
            || series.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.BarStacked
            || series.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Bar100PercentStacked)
        {
            isBarChart = true;
        }
        for (int index = 0; index < series.axuw().Count; index++)
        {
            ChartElement trend = series.axuw().tfk(index);
            if (!trend.amjc().avpg() || !AreCoefficientsValid(trend.amjg()))
            {
                continue;
            }
            string text = null;
            // Explicit label text takes precedence: once handled, the continue skips the generated
            // equation. Empty explicit text draws nothing but still suppresses the generated
            // label.
            if (trend.__n6b51d431df5d7f141cbececc().__nb17ef6d19c7a5b1ee83b907c() != null)
            {
                text = trend.__n6b51d431df5d7f141cbececc().__nb17ef6d19c7a5b1ee83b907c();
                if (trend.__n6b51d431df5d7f141cbececc().__n4523540f1504cd17100c4835().Count > 0)
                {
                    BoundsHolder richLabel = trend.amjf();
                    Size richSize = new Size(richLabel.amli().__n4b227777d4dd1fc61c6f884f(), richLabel.amli().__nef2d127de37b942baad06145());
                    // Example: anchor (300, 200) and size 80×20 give the rectangle (212, 190, 80,
                    // 20); the bar-chart variant gives (260, 210, 80, 20).
                    Rectangle richRect = new Rectangle((int)trend.amja.X - richSize.Width - 8, (int)trend.amja.Y - richSize.Height / 2, richSize.Width, richSize.Height);
                    if (isBarChart)
                    {
                        richRect = new Rectangle((int)trend.amja.X - richSize.Width / 2, (int)trend.amja.Y + 10, richSize.Width, richSize.Height);
                    }
                    // The requested rectangle is assigned to arsm and amli().artf() is called; the
                    // drawn bounds are then read back from arsl.
                    richLabel.amli().arsm = richRect;
                    richLabel.amli().artf();
                    RectangleF richBounds = new RectangleF((float)richLabel.amli().arsl.X, (float)richLabel.amli().arsl.Y, (float)richLabel.amli().__n4b227777d4dd1fc61c6f884f(), (float)richLabel.amli().arsl.Height);
                    DrawRichLabel(context, richBounds, richLabel);
                }
                else if (text != "")
                {
                    BoundsHolder textLabel = trend.amjf();
                    // The measured text size is limited by a size taken from trend.amjb(), the
                    // same object the drawn rectangle is later clamped to.
                    SizeF maxSize = new SizeF((float)trend.amjb().__n5feceb66ffc86f38d952786c(), (float)trend.amjb().__n6b86b273ff34fce19d6b804e());
                    Size textSize = TextMeasurer.vcw(context, text, textLabel.__n4a44dc15364204a80fe80e90(), textLabel.amli().__nc2356069e9d1e79ca9243781(), maxSize, textLabel.__n4fc82b26aecb47d2868c4efb(), textLabel.__n6b51d431df5d7f141cbececc());
                    Rectangle textRect = new Rectangle((int)trend.amja.X - textSize.Width - 8, (int)trend.amja.Y - textSize.Height / 2, textSize.Width, textSize.Height);
                    if (isBarChart)
                    {
                        textRect = new Rectangle((int)trend.amja.X - textSize.Width / 2, (int)trend.amja.Y + 10, textSize.Width, textSize.Height);
                    }
                    textLabel.amli().arsm = textRect;
                    textLabel.amli().artf();
                    RectangleF clipped = new RectangleF((float)textLabel.amli().arsl.X, (float)textLabel.amli().arsl.Y, (float)textLabel.amli().arsl.Width, (float)textLabel.amli().arsl.Height);
                    // Clamps the text rectangle to trend.amjb() before drawing the fill, the
                    // border and the text.
                    TableCellPainter.ClampToBounds(ref clipped, trend.amjb());
                    RectangleF textFrame = clipped;
                    // Growing the frame by 4 pixels above and below gives the fill and border room
                    // around the text.
                    textFrame.Inflate(0f, 4f);
                    BrushFactory.ahyg(context, textFrame, textLabel.amli().arsy());
                    PenFactory.amig(context, textFrame, textLabel.amli().arsz());
                    TableCellPainter.DrawRotatedText(context, textLabel, Rectangle.Round(clipped), text, textLabel.__n4a44dc15364204a80fe80e90(), textLabel.amli().__nc2356069e9d1e79ca9243781(), textLabel.amli().__n4e07408562bedb8b60ce05c1(), textLabel.__n4fc82b26aecb47d2868c4efb(), textLabel.__n6b51d431df5d7f141cbececc());
                }
                continue;
            }

            ArrayList equationParts = new ArrayList();
            ArrayList rSquaredParts = new ArrayList();
            // The equation part is built only when this trend flag is set; the later block for the
            // second line has its own flag.
            if (trend.__n4e07408562bedb8b60ce05c1())
            {
                double[] coefficients = trend.amjg();
                string[] formatted = FormatCoefficients(trend.amjg(), trend);
                // A polynomial with fewer than three coefficients is laid out with the linear
                // template. The polynomial branch reads exactly three coefficients, so
                // coefficients beyond the third are not shown.
                switch (trend.__n4fc82b26aecb47d2868c4efb() == SixKind.Polynomial && coefficients.Length < 3 ? SixKind.Linear : trend.__n4fc82b26aecb47d2868c4efb())
                {
                    case SixKind.Exponential:
                        // Exponential produces two parts: the base text with the formatted second
                        // coefficient, then the exponent text with the first coefficient. The
                        // second part is later drawn raised, in the smaller font.
                        text = TextLineFormatCollection.b("", key);
                        if (coefficients[1] < 0d)
                        {
                            text += TextLineFormatCollection.b("", key);
                        }
                        // Each template writes a coefficient's formatted text only when its
                        // magnitude is not 1, and otherwise uses a fixed piece; a negative
                        // coefficient adds an extra piece before it.
                        if (Math.Abs(coefficients[1]) != 1d)
                        {
                            text = string.Concat(text, formatted[1], TextLineFormatCollection.b("", key));
                        }
                        else
                        {
                            text += TextLineFormatCollection.b("", key);
                        }
                        equationParts.Add(text);
                        text = "";
                        if (coefficients[0] < 0d)
                        {
                            text += TextLineFormatCollection.b("", key);
                        }
                        if (Math.Abs(coefficients[0]) != 1d)
                        {
                            text = string.Concat(text, formatted[0], TextLineFormatCollection.b("", key));
                        }
                        else
                        {
                            text += TextLineFormatCollection.b("", key);
                        }
                        equationParts.Add(text);
                        break;
                    case SixKind.Linear:
                        text = TextLineFormatCollection.b("", key);
                        if (coefficients[0] < 0d)
                        {
                            text += TextLineFormatCollection.b("", key);
                        }
                        if (Math.Abs(coefficients[0]) != 1d)
                        {
                            text = string.Concat(text, formatted[0], TextLineFormatCollection.b("", key));
                        }
                        else
                        {
                            text += TextLineFormatCollection.b("", key);
                        }
                        // The linear constant is appended only when it is non-zero. Its leading
                        // piece depends on the sign, and the whole equation forms one part.
                        if (coefficients[1] != 0d)
                        {
                            if (coefficients[1] > 0d)
                            {
                                text += TextLineFormatCollection.b("", key);
                            }
                            else if (coefficients[1] < 0d)
                            {
                                text += TextLineFormatCollection.b("", key);
                            }
                            text += formatted[1];
                        }
                        equationParts.Add(text);
                        break;
                    case SixKind.Logarithmic:
                        text = TextLineFormatCollection.b("", key);
                        if (coefficients[0] < 0d)
                        {
                            text += TextLineFormatCollection.b("", key);
                        }
                        if (Math.Abs(coefficients[0]) != 1d)
                        {
                            text = string.Concat(text, formatted[0], TextLineFormatCollection.b("", key));
                        }
                        else
                        {
                            text += TextLineFormatCollection.b("", key);
                        }
                        if (coefficients[1] != 0d)
                        {
                            if (coefficients[1] > 0d)
                            {
                                text += TextLineFormatCollection.b("", key);
                            }
                            else if (coefficients[1] < 0d)
                            {
                                text += TextLineFormatCollection.b("", key);
                            }
                            text += formatted[1];
                            equationParts.Add(text);
                        }
                        break;
                    case SixKind.Polynomial:
                        // A polynomial yields up to three parts. When the leading coefficient is
                        // non-zero, its term and a fixed raised piece are added first; the
                        // remaining text carries the second and third coefficients. If the leading
                        // coefficient is zero, only one part is produced and it is drawn without
                        // raised text.
                        text = TextLineFormatCollection.b("", key);
                        if (coefficients[0] != 0d)
                        {
                            if (coefficients[0] < 0d)
                            {
                                text += TextLineFormatCollection.b("", key);
                            }
                            if (Math.Abs(coefficients[0]) != 1d)
                            {
                                text = string.Concat(text, formatted[0], TextLineFormatCollection.b("", key));
                            }
                            else
                            {
                                text += TextLineFormatCollection.b("", key);
                            }
                            equationParts.Add(text);
                            equationParts.Add(TextLineFormatCollection.b("", key));
                        }
                        text = "";
                        if (coefficients[1] != 0d)
                        {
                            if (coefficients[1] < 0d)
                            {
                                text += TextLineFormatCollection.b("", key);
                            }
                            else
                            {
                                text += TextLineFormatCollection.b("", key);
                            }
                            if (Math.Abs(coefficients[1]) != 1d)
                            {
                                text = string.Concat(text, formatted[1], TextLineFormatCollection.b("", key));
                            }
                            else
                            {
                                text += TextLineFormatCollection.b("", key);
                            }
                        }
                        if (coefficients[2] != 0d)
                        {
                            if (coefficients[2] > 0d)
                            {
                                text += TextLineFormatCollection.b("", key);
                            }
                            else if (coefficients[2] < 0d)
                            {
                                text += TextLineFormatCollection.b("", key);
                            }
                            text += formatted[2];
                        }
                        equationParts.Add(text);
                        break;
                    case SixKind.Power:
                        // Power produces two parts: the base text with the formatted second
                        // coefficient, then the raised exponent built from the first coefficient's
                        // text.
                        text = TextLineFormatCollection.b("", key);
                        if (coefficients[1] < 0d)
                        {
                            text += TextLineFormatCollection.b("", key);
                        }
                        if (Math.Abs(coefficients[1]) != 1d)
                        {
                            text = string.Concat(text, formatted[1], TextLineFormatCollection.b("", key));
                        }
                        else
                        {
                            text += TextLineFormatCollection.b("", key);
                        }
                        equationParts.Add(text);
                        text = "";
                        if (coefficients[0] < 0d)
                        {
                            text += TextLineFormatCollection.b("", key);
                        }
                        text += formatted[0];
                        equationParts.Add(text);
                        break;
                }
            }

            // The second line is made of three parts: a base piece, a raised piece and the
            // formatted value of trend.amjh(). The measuring and drawing code relies on that
            // count.
            if (trend.__n4b227777d4dd1fc61c6f884f())
            {
                text = "";
                text += TextLineFormatCollection.b("", key);
                rSquaredParts.Add(text);
                rSquaredParts.Add(TextLineFormatCollection.b("", key));
                bool useDefaultFormat = true;
                string numberFormat = TextLineFormatCollection.b("", key);
                // A non-empty number format on the label replaces the default one and turns off
                // the zero-trimming steps below.
                if (trend.__n6b51d431df5d7f141cbececc().__n3fdba35f04dc8c462986c992() != "")
                {
                    numberFormat = trend.__n6b51d431df5d7f141cbececc().__n3fdba35f04dc8c462986c992();
                    useDefaultFormat = false;
                }
                text = TextLineFormatCollection.b("", key);
                string rSquaredText = trend.amjh().ToString(numberFormat);
                if (useDefaultFormat)
                {
                    // With the default format, a non-zero result has its trailing zeros trimmed. A
                    // value that formats to zero is formatted again with another format. If that
                    // text contains 'E', its mantissa is trimmed, a fixed piece is inserted, and
                    // the exponent text follows.
                    if (double.Parse(rSquaredText) != 0d)
                    {
                        rSquaredText = TrimZeros(rSquaredText);
                    }
                    else
                    {
                        rSquaredText = trend.amjh().ToString(TextLineFormatCollection.b("", key));
                        string[] parts = rSquaredText.Split(new char[] { 'E' });
                        if (parts.Length > 1)
                        {
                            rSquaredText = string.Concat(TrimZeros(parts[0]), TextLineFormatCollection.b("", key));
                            for (int i = 1; i < parts.Length; i++)
                            {
                                rSquaredText += parts[i];
                            }
                        }
                    }
                }
                text += rSquaredText;
                rSquaredParts.Add(text);
            }

            string equationText = "";
            for (int i = 0; i < equationParts.Count; i++)
            {
                equationText += (string)equationParts[i];
            }
            string rSquaredLine = "";
            for (int i = 0; i < rSquaredParts.Count; i++)
            {
                rSquaredLine += (string)rSquaredParts[i];
            }
            // When neither line has text, no frame or label is drawn.
            if (equationText == "" && rSquaredLine == "")
            {
                continue;
            }

            BoundsHolder label = trend.amjf();
            // The raised pieces use the label's font family at 70% of its size; for example, a
            // 10-point font gives 7 points.
            Font superscriptFont = new Font(label.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971().FontFamily, label.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971().Size * 0.7f);
            SizeF equationSize = new SizeF(0f, 0f);
            // A one-part equation is measured as a whole. Otherwise the parts are measured
            // separately: the base in the label font, the raised part in the smaller font, and the
            // optional tail in the label font. Only the base part contributes height.
            if (equationParts.Count > 0)
            {
                if (equationParts.Count == 1)
                {
                    equationSize = TextMeasurer.vcz(context, equationText, label.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971());
                }
                else
                {
                    SizeF partSize = TextMeasurer.vcz(context, (string)equationParts[0], label.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971());
                    equationSize.Width += partSize.Width;
                    equationSize.Height += partSize.Height;
                    partSize = TextMeasurer.vcz(context, (string)equationParts[1], superscriptFont);
                    equationSize.Width += partSize.Width;
                    if (equationParts.Count > 2)
                    {
                        partSize = TextMeasurer.vcz(context, (string)equationParts[2], label.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971());
                        equationSize.Width += partSize.Width;
                    }
                }
            }
            SizeF rSquaredSize = new SizeF(0f, 0f);
            if (rSquaredParts.Count > 0)
            {
                SizeF partSize = TextMeasurer.vcz(context, (string)rSquaredParts[0], label.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971());
                rSquaredSize.Width += partSize.Width;
                rSquaredSize.Height += partSize.Height;
                partSize = TextMeasurer.vcz(context, (string)rSquaredParts[1], superscriptFont);
                rSquaredSize.Width += partSize.Width;
                partSize = TextMeasurer.vcz(context, (string)rSquaredParts[2], label.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971());
                rSquaredSize.Width += partSize.Width;
            }
            // Raised text sits a quarter of the base height up. Example: a base height of 16 gives
            // a rise of 4, and the equation block grows to 20 to make room.
            float equationRise = equationSize.Height / 4f;
            if (equationParts.Count > 1)
            {
                equationSize.Height += equationRise;
            }
            float rSquaredRise = rSquaredSize.Height / 4f;
            if (equationParts.Count > 1)
            {
                rSquaredSize.Height += rSquaredRise;
            }
            // The frame is as wide as the wider line and as tall as both lines stacked; it is
            // placed with the same offsets as the explicit-text labels.
            float width = equationSize.Width > rSquaredSize.Width ? equationSize.Width : rSquaredSize.Width;
            float height = equationSize.Height + rSquaredSize.Height;
            RectangleF labelRect = new RectangleF(trend.amja.X - width - 8f, trend.amja.Y - height / 2f, width, height);
            if (isBarChart)
            {
                labelRect = new RectangleF(trend.amja.X - width / 2f, trend.amja.Y + 10f, width, height);
            }
            label.amli().arsm = Rectangle.Round(labelRect);
            label.amli().artf();
            RectangleF textArea = PathConverter.amfa(PathConverter.amfb(label.amli().arsl));
            TableCellPainter.ClampToBounds(ref textArea, trend.amjb());
            RectangleF frame = PathConverter.amfa(textArea);
            // The drawn frame extends 2 pixels sideways and 4 vertically beyond the clamped text
            // area.
            frame.Inflate(2f, 4f);
            BrushFactory.ahyg(context, frame, label.amli().arsy());
            PenFactory.amig(context, frame, label.amli().arsz());
            PointF position = textArea.Location;
            float equationIndent = 0f;
            float rSquaredIndent = 0f;
            // The narrower line is indented by half the width difference so both are centred.
            // Example: an equation 120 wide over a 80-wide second line indents the second line by
            // 20.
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
                    // A single-part equation is drawn at the text area's corner without the
                    // centring indent.
                    context.__n5feceb66ffc86f38d952786c(equationText, label.amli().__nc2356069e9d1e79ca9243781(), new SolidBrush(label.amli().__n4e07408562bedb8b60ce05c1()), position);
                }
                else
                {
                    position.X += equationIndent;
                    // The base part is drawn one rise lower, the raised part at the original
                    // height just after it, and the tail drops back down, so the raised text sits
                    // a quarter line above its neighbours.
                    position.Y += equationRise;
                    string basePart = (string)equationParts[0];
                    context.__n5feceb66ffc86f38d952786c(basePart, label.amli().__nc2356069e9d1e79ca9243781(), new SolidBrush(label.amli().__n4e07408562bedb8b60ce05c1()), position);
                    SizeF basePartSize = TextMeasurer.vcz(context, basePart, label.amli().__nc2356069e9d1e79ca9243781());
                    position.X += basePartSize.Width;
                    position.Y -= equationRise;
                    string superscriptPart = (string)equationParts[1];
                    context.__n5feceb66ffc86f38d952786c(superscriptPart, superscriptFont, new SolidBrush(label.amli().__n4e07408562bedb8b60ce05c1()), position);
                    if (equationParts.Count > 2)
                    {
                        SizeF superscriptSize = TextMeasurer.vcz(context, superscriptPart, superscriptFont);
                        position.X += superscriptSize.Width;
                        position.Y += equationRise;
                        string tailPart = (string)equationParts[2];
                        context.__n5feceb66ffc86f38d952786c(tailPart, label.amli().__nc2356069e9d1e79ca9243781(), new SolidBrush(label.amli().__n4e07408562bedb8b60ce05c1()), position);
                    }
                }
            }
            if (rSquaredParts.Count > 0)
            {
                // The second line starts at the left of the text area, directly below the equation
                // block, with its own indent and rise applied.
                position.X = textArea.X;
                position.Y = textArea.Y + equationSize.Height;
                position.X += rSquaredIndent;
                position.Y += rSquaredRise;
                string basePart = (string)rSquaredParts[0];
                context.__n5feceb66ffc86f38d952786c(basePart, label.amli().__nc2356069e9d1e79ca9243781(), new SolidBrush(label.amli().__n4e07408562bedb8b60ce05c1()), position);
                SizeF basePartSize = TextMeasurer.vcz(context, basePart, label.amli().__nc2356069e9d1e79ca9243781());
                position.X += basePartSize.Width;
                position.Y -= rSquaredRise;
                string superscriptPart = (string)rSquaredParts[1];
                context.__n5feceb66ffc86f38d952786c(superscriptPart, superscriptFont, new SolidBrush(label.amli().__n4e07408562bedb8b60ce05c1()), position);
                if (rSquaredParts.Count > 2)
                {
                    SizeF superscriptSize = TextMeasurer.vcz(context, superscriptPart, superscriptFont);
                    position.X += superscriptSize.Width;
                    position.Y += rSquaredRise;
                    string tailPart = (string)rSquaredParts[2];
                    context.__n5feceb66ffc86f38d952786c(tailPart, label.amli().__nc2356069e9d1e79ca9243781(), new SolidBrush(label.amli().__n4e07408562bedb8b60ce05c1()), position);
                }
            }
        }
    }

    /// <summary>
    /// Draws label rich text runs through LabelRenderer inside the given bounds. Two border
    /// settings are derived through TextMeasurer.vcx from the label's properties.
    /// </summary>
    private static void DrawRichLabel(RenderContext3 context, RectangleF bounds, BoundsHolder label)
    {
        BorderStyle2 border = new BorderStyle2();
        border.apwa(TextMeasurer.vcx(label.__n4fc82b26aecb47d2868c4efb()));
        border.apwb(TextMeasurer.vcx(label.__n6b51d431df5d7f141cbececc()));
        LabelRenderer renderer = new LabelRenderer(bounds, border, label.__n4523540f1504cd17100c4835(), label.amli().__nc2356069e9d1e79ca9243781());
        renderer.atgd(context);
    }

    /// <summary>
    /// Removes trailing '0' characters and current-culture decimal separators from the end of a
    /// number string. Example: "0.9500" with a '.' separator gives "0.95", and "1.000" gives "1".
    /// Null or empty input returns "". A string made only of zeros and separators is reduced to "",
    /// which is why the caller checks for a zero value before trimming.
    /// </summary>
    private static string TrimZeros(string A_0)
    {
        if (string.IsNullOrEmpty(A_0))
        {
            return "";
        }
        char decimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int num = A_0.Length - 1;
        char c = A_0[num];
        while (c == '0' || c == decimalSeparator)
        {
            num--;
            // Stops at the start of the string so the index never goes below zero.
            if (num < 0)
            {
                break;
            }
            c = A_0[num];
        }
        return A_0.Substring(0, num + 1);
    }
}
