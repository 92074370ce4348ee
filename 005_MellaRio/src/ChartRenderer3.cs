/*
 * Fits chart trendlines to series data and turns the results into geometry and label text.
 * RenderSeries runs first: for each visible trendline it gathers the series' kept points, fits
 * coefficients by least squares (on log-transformed data for exponential, power and logarithmic
 * kinds), and stores them with R². RenderSeriesPoints and RenderSeriesLabels then map those
 * coefficients through the axis scales into a line or path on the trendline's shape, and record
 * EndPoint. RenderChartFrame runs last and places the equation, R², custom or rich label next to
 * that EndPoint, so it must follow the drawing step.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct ChartRenderer3
{
    /// <summary>
    /// Fits every trendline of every series and stores its coefficients and R² on the trendline.
    /// Series without trendlines are skipped. The drawing and label methods read these coefficients
    /// later and skip trendlines whose coefficients are null or contain NaN.
    /// </summary>
    internal static void RenderSeries(ChartModel chart)
    {
        foreach (DataSeries series in chart.GetSeriesCollection())
        {
            if (series.GetTrendlines().Count == 0)
                continue;
            // The category axis is chosen with IsPrimaryAxis here, while the drawing code chooses
            // axes through GetAxisGroup in GetAxes.
            AxisScale categoryAxis = series.IsPrimaryAxis() ? chart.GetPrimaryCategoryAxis() : chart.GetSecondaryCategoryAxis();
            for (int index = 0; index < series.GetTrendlines().Count; index++)
            {
                double[] yValues;
                double[] xValues;
                // The values are collected again for each trendline because the fit methods change
                // the arrays in place. FitPower and FitLogarithmic replace values with their
                // logarithms, and a fixed intercept is subtracted from the Y values. Reusing one
                // set of arrays would feed the second trendline data the first one had already
                // transformed.
                CollectSeriesValues(series, categoryAxis, out yValues, out xValues);
                double rSquared = 0d;
                CellBorder trendline = series.GetTrendlines().GetItem(index);
                // At least two kept points are needed for a fit. A hidden or under-filled
                // trendline keeps whatever coefficients it already had, and its R² is not
                // overwritten.
                if (!trendline.GetShape().IsVisible() || xValues.Length < 2 || yValues.Length < 2)
                    continue;
                // Each fit returns coefficients in the order EvaluateTrendline reads them. Index 0
                // is the slope, rate, exponent or highest-power term, and the last entry is the
                // constant or multiplier.
                switch (trendline.GetTrendlineType())
                {
                    case SeriesKind.Exponential:
                        trendline.SetCoefficients(FitExponential(yValues, xValues, trendline.HasIntercept(), trendline.GetIntercept(), out rSquared));
                        break;
                    case SeriesKind.Linear:
                        trendline.SetCoefficients(FitLinear(yValues, xValues, trendline.HasIntercept(), trendline.GetIntercept(), out rSquared));
                        break;
                    case SeriesKind.Logarithmic:
                        trendline.SetCoefficients(FitLogarithmic(yValues, xValues, out rSquared));
                        break;
                    // A moving average has no coefficients to fit. Its R² is still set to 0 below,
                    // because rSquared starts at 0 and no fit changes it.
                    case SeriesKind.MovingAverage:
                        break;
                    case SeriesKind.Polynomial:
                        trendline.SetCoefficients(FitPolynomial(yValues, xValues, trendline.GetOrder(), trendline.HasIntercept(), trendline.GetIntercept(), out rSquared));
                        break;
                    case SeriesKind.Power:
                        trendline.SetCoefficients(FitPower(yValues, xValues, out rSquared));
                        break;
                }
                // This runs for every trendline that passed the visibility and point-count check,
                // including moving averages.
                trendline.SetRSquared(rSquared);
            }
        }
    }

    /// <summary>
    /// Builds geometry for each visible trendline with valid coefficients, with categories along
    /// the horizontal pixel axis and values measured up from baseline. Exponential, logarithmic,
    /// polynomial and power kinds become a sampled curve. Linear becomes a single segment. A moving
    /// average becomes a path through averaged points. An empty bounds rectangle skips all of them.
    /// </summary>
    internal static void RenderSeriesPoints(RenderContext2 context, DataSeries series, Rectangle bounds, float baseline, double crossValue)
    {
        if (ShapeGeometry2.IsEmptyRect(bounds))
            return;
        for (int index = 0; index < series.GetTrendlines().Count; index++)
        {
            CellBorder trendline = series.GetTrendlines().GetItem(index);
            // HasNoNaN also rejects a null coefficient array. This covers trendlines RenderSeries
            // never fitted, and fits that took the logarithm of zero or negative data.
            if (!trendline.GetShape().IsVisible() || !HasNoNaN(trendline.GetCoefficients()))
                continue;
            switch (trendline.GetTrendlineType())
            {
                case SeriesKind.Exponential:
                case SeriesKind.Logarithmic:
                case SeriesKind.Polynomial:
                case SeriesKind.Power:
                    DrawVerticalCurveTrendline(context, series, bounds, baseline, crossValue, trendline);
                    break;
                case SeriesKind.Linear:
                    DrawVerticalLinearTrendline(context, series, bounds, baseline, crossValue, trendline);
                    break;
                case SeriesKind.MovingAverage:
                    DrawVerticalMovingAverage(context, series, bounds, baseline, crossValue, trendline);
                    break;
            }
        }
    }

    /// <summary>
    /// Applies the same selection as RenderSeriesPoints but dispatches to the Horizontal variants.
    /// In those, categories run up the vertical pixel axis from bounds.Bottom and values are
    /// measured sideways from baseline.
    /// </summary>
    internal static void RenderSeriesLabels(RenderContext2 context, DataSeries series, Rectangle bounds, float baseline, double crossValue)
    {
        if (ShapeGeometry2.IsEmptyRect(bounds))
            return;
        for (int index = 0; index < series.GetTrendlines().Count; index++)
        {
            CellBorder trendline = series.GetTrendlines().GetItem(index);
            if (!trendline.GetShape().IsVisible() || !HasNoNaN(trendline.GetCoefficients()))
                continue;
            switch (trendline.GetTrendlineType())
            {
                case SeriesKind.Exponential:
                case SeriesKind.Logarithmic:
                case SeriesKind.Polynomial:
                case SeriesKind.Power:
                    DrawHorizontalCurveTrendline(context, series, bounds, baseline, crossValue, trendline);
                    break;
                case SeriesKind.Linear:
                    DrawHorizontalLinearTrendline(context, series, bounds, baseline, crossValue, trendline);
                    break;
                case SeriesKind.MovingAverage:
                    DrawHorizontalMovingAverage(context, series, bounds, baseline, crossValue, trendline);
                    break;
            }
        }
    }

    /// <summary>
    /// Chooses the secondary category and value axes only when the series' axis group is Secondary.
    /// Every other group maps to the primary axes.
    /// </summary>
    private static void GetAxes(DataSeries series, out ChartModel chart, out AxisScale categoryAxis, out AxisScale valueAxis)
    {
        chart = series.GetChart();
        if (series.GetAxisGroup() != LegendPosition.Secondary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }
    }

    /// <summary>
    /// Converts a value into the axis's own coordinate space, so that positions, spans and steps on
    /// a logarithmic axis are all compared after the same log transform.
    /// </summary>
    private static double ScaleValue(AxisScale axis, double value)
    {
        return axis.IsLogarithmic() ? axis.ToLogScale(value) : value;
    }

    /// <summary>
    /// Returns the width of one category slot in axis space. On a date axis the plain major unit is
    /// replaced by the result of LabelLayout2.AddDateInterval. That call gets the major unit
    /// truncated to int, so 1.5 is passed as 1, along with the chart's 1904 date flag.
    /// </summary>
    private static double GetCategoryStep(DataSeries series, AxisScale categoryAxis)
    {
        double step = ScaleValue(categoryAxis, categoryAxis.GetMajorUnit());
        if (categoryAxis.GetAxisType() == LabelPosition2.Date)
            step = LabelLayout2.AddDateInterval(AxisScale2.Months, categoryAxis.GetBaseUnit(), (int)categoryAxis.GetMajorUnit(), 0, series.GetChart().IsDate1904());
        return step;
    }

    /// <summary>
    /// In a centered layout, one extra step is added to the axis span and points sit half a step
    /// into their slot. The drawing methods apply this consistently.
    /// </summary>
    private static bool IsCentered(ChartModel chart, AxisScale categoryAxis)
    {
        return categoryAxis.IsCrossBetween() || chart.IsCategoryCentered();
    }

    /// <summary>
    /// Sets the shape to one straight segment between the fitted values at the range start and end.
    /// The end of that segment becomes EndPoint, which the label code uses as its anchor.
    /// </summary>
    private static void DrawVerticalLinearTrendline(RenderContext2 context, DataSeries series, Rectangle bounds, float baseline, double crossValue, CellBorder trendline)
    {
        if (!trendline.GetShape().IsVisible())
            return;
        ChartModel chart;
        AxisScale categoryAxis;
        AxisScale valueAxis;
        GetAxes(series, out chart, out categoryAxis, out valueAxis);
        double rangeStart;
        double rangeEnd;
        // The range comes from the series' X values, extended by the trendline's backward and
        // period settings. It is not clipped to the axis here, so the segment can reach past the
        // plot.
        GetTrendlineRange(series, trendline, out rangeStart, out rangeEnd);
        double valueMin = ScaleValue(valueAxis, valueAxis.GetMinimum());
        double valueMax = ScaleValue(valueAxis, valueAxis.GetMaximum());
        crossValue = ScaleValue(valueAxis, crossValue);
        double step = GetCategoryStep(series, categoryAxis);
        double categoryMax = ScaleValue(categoryAxis, categoryAxis.GetMaximum());
        double categoryMin = ScaleValue(categoryAxis, categoryAxis.GetMinimum());
        double span;
        double startOffset;
        double endOffset;
        // Worked example: categoryMin 1, categoryMax 5 and step 1 give a centered span of 5. With
        // rangeStart 1 and rangeEnd 5, the offsets are 0.5 and 4.5. Without centering, the span is
        // 4 and the offsets are 0 and 4. The end offset "+ step - step / 2" works out to a half
        // step, like the start.
        if (IsCentered(chart, categoryAxis))
        {
            span = categoryMax - categoryMin + step;
            startOffset = rangeStart - categoryMin + step / 2d;
            endOffset = rangeEnd - categoryMin + step - step / 2d;
        }
        else
        {
            span = categoryMax - categoryMin;
            startOffset = rangeStart - categoryMin;
            endOffset = rangeEnd - categoryMin;
        }
        // Pixels per axis unit. In the example above, a 500-pixel-wide bounds gives 100 when
        // centered, so x1 = Left + 50 and x2 = Left + 450. A reversed category axis measures the
        // same distances from Right.
        double scale = bounds.Width / span;
        double x1 = startOffset * scale;
        x1 = categoryAxis.IsReversed() ? bounds.Right - x1 : bounds.Left + x1;
        double y1 = baseline;
        // The value maps to pixels as its distance from crossValue, as a fraction of the value
        // range, times the bounds height. With range 0 to 100, height 400, cross 0 and a fitted
        // value of 25, the offset is 100, and y sits 100 pixels above baseline. Because screen Y
        // grows downward, a non-reversed axis subtracts the offset.
        double offset1 = (EvaluateTrendline(trendline, rangeStart) - crossValue) / (valueMax - valueMin) * bounds.Height;
        y1 = valueAxis.IsReversed() ? y1 + offset1 : y1 - offset1;
        double x2 = endOffset * scale;
        x2 = categoryAxis.IsReversed() ? bounds.Right - x2 : bounds.Left + x2;
        double y2 = baseline;
        double offset2 = (EvaluateTrendline(trendline, rangeEnd) - crossValue) / (valueMax - valueMin) * bounds.Height;
        y2 = valueAxis.IsReversed() ? y2 + offset2 : y2 - offset2;
        // The shape stores the geometry. The context parameter is not drawn on here.
        trendline.GetShape().SetLine((float)x1, (float)y1, (float)x2, (float)y2);
        trendline.EndPoint = new PointF((float)x2, (float)y2);
    }

    /// <summary>
    /// Samples the fitted curve about once per pixel across the category range and passes the
    /// points to DrawPathFromPoints as a smoothed curve. The last sample becomes EndPoint for the
    /// label.
    /// </summary>
    private static void DrawVerticalCurveTrendline(RenderContext2 context, DataSeries series, Rectangle bounds, float baseline, double crossValue, CellBorder trendline)
    {
        if (!trendline.GetShape().IsVisible())
            return;
        ChartModel chart;
        AxisScale categoryAxis;
        AxisScale valueAxis;
        GetAxes(series, out chart, out categoryAxis, out valueAxis);
        double valueMin = ScaleValue(valueAxis, valueAxis.GetMinimum());
        double valueMax = ScaleValue(valueAxis, valueAxis.GetMaximum());
        crossValue = ScaleValue(valueAxis, crossValue);
        double rangeStart;
        double rangeEnd;
        GetTrendlineRange(series, trendline, out rangeStart, out rangeEnd);
        double step = GetCategoryStep(series, categoryAxis);
        double categoryMax = ScaleValue(categoryAxis, categoryAxis.GetMaximum());
        double categoryMin = ScaleValue(categoryAxis, categoryAxis.GetMinimum());
        bool centered = IsCentered(chart, categoryAxis);
        // The span used here must match the one in the X mapping below. Otherwise samples would
        // drift relative to the series' own points.
        double span = centered ? categoryMax - categoryMin + step : categoryMax - categoryMin;
        IList points = new ArrayList();
        // One axis-space step per pixel of width. With a span of 5 and a width of 500 pixels, the
        // value advances 0.01 per sample.
        double increment = span / bounds.Width;
        // The vertical curve is clipped to the axis minimum and maximum before sampling. This also
        // keeps samples inside the domain the axis displays. The horizontal variant does not clip.
        double start = rangeStart < categoryMin ? categoryMin : rangeStart;
        double end = rangeEnd > categoryMax ? categoryMax : rangeEnd;
        // Floating-point accumulation means the last sample can fall just short of end. In that
        // case the curve ends up to one increment before the range end.
        for (double value = start; value <= end; value += increment)
        {
            double x = centered
                ? (value - categoryMin + step / 2d) * bounds.Width / span
                : (value - categoryMin) * bounds.Width / span;
            x = categoryAxis.IsReversed() ? bounds.Right - x : bounds.Left + x;
            double y = baseline;
            double offset = (EvaluateTrendline(trendline, value) - crossValue) / (valueMax - valueMin) * bounds.Height;
            y = valueAxis.IsReversed() ? y + offset : y - offset;
            points.Add(new PointF((float)x, (float)y));
        }
        // Fewer than two samples leave the shape's path unchanged, because DrawPathFromPoints
        // returns early.
        DrawPathFromPoints(context, points, trendline, true);
        // EndPoint is only updated when at least one sample was taken. An empty range leaves the
        // previous EndPoint in place.
        if (points.Count > 0)
            trendline.EndPoint = (PointF)points[points.Count - 1];
    }

    /// <summary>
    /// Draws a moving average from the series' own points, one vertex per point that has enough
    /// preceding points to fill a full period. The vertices are joined without smoothing. EndPoint
    /// is not updated here.
    /// </summary>
    private static void DrawVerticalMovingAverage(RenderContext2 context, DataSeries series, Rectangle bounds, float baseline, double crossValue, CellBorder trendline)
    {
        if (!trendline.GetShape().IsVisible())
            return;
        ChartModel chart;
        AxisScale categoryAxis;
        AxisScale valueAxis;
        GetAxes(series, out chart, out categoryAxis, out valueAxis);
        double valueMin = ScaleValue(valueAxis, valueAxis.GetMinimum());
        double valueMax = ScaleValue(valueAxis, valueAxis.GetMaximum());
        crossValue = ScaleValue(valueAxis, crossValue);
        double step = GetCategoryStep(series, categoryAxis);
        double categoryMax = ScaleValue(categoryAxis, categoryAxis.GetMaximum());
        double categoryMin = ScaleValue(categoryAxis, categoryAxis.GetMinimum());
        bool centered = IsCentered(chart, categoryAxis);
        double span = centered ? categoryMax - categoryMin + step : categoryMax - categoryMin;
        double scale = bounds.Width / span;
        IList points = new ArrayList();
        DataPointCollection seriesPoints = series.GetPoints();
        // The averages are taken over the sorted copy, so the window runs along the order
        // GetSortedCopy produces and not the original point order.
        ArrayList sortedPoints = seriesPoints.GetSortedCopy();
        // The first vertex is at index period - 1, the earliest point with a full window behind
        // it. A period of 3 starts at the third point. A period longer than the series yields no
        // vertices.
        for (int index = trendline.GetPeriod() - 1; index < sortedPoints.Count; index++)
        {
            DataPoint2 point = (DataPoint2)sortedPoints[index];
            double average;
            // Windows made only of null or blank points are skipped. Other windows average just
            // their non-blank values.
            if (IsMovingAverageEmpty(index, trendline.GetPeriod(), sortedPoints, out average))
                continue;
            double x = centered
                ? (point.GetX() - categoryMin + step / 2d) * scale
                : (point.GetX() - categoryMin) * scale;
            x = categoryAxis.IsReversed() ? bounds.Right - x : bounds.Left + x;
            double y = baseline;
            double offset = (average - crossValue) / (valueMax - valueMin) * bounds.Height;
            y = valueAxis.IsReversed() ? y + offset : y - offset;
            points.Add(new PointF((float)x, (float)y));
        }
        // Passing false makes DrawPathFromPoints use AddPolygon instead of AddCurve, so the
        // average follows straight segments between the vertices.
        DrawPathFromPoints(context, points, trendline, false);
    }

    /// <summary>
    /// Works like DrawVerticalLinearTrendline with the roles of the pixel axes swapped. Categories
    /// map to Y starting from bounds.Bottom, or from Top when reversed, and values map to X from
    /// baseline.
    /// </summary>
    private static void DrawHorizontalLinearTrendline(RenderContext2 context, DataSeries series, Rectangle bounds, float baseline, double crossValue, CellBorder trendline)
    {
        if (!trendline.GetShape().IsVisible())
            return;
        ChartModel chart;
        AxisScale categoryAxis;
        AxisScale valueAxis;
        GetAxes(series, out chart, out categoryAxis, out valueAxis);
        double rangeStart;
        double rangeEnd;
        GetTrendlineRange(series, trendline, out rangeStart, out rangeEnd);
        double valueMin = ScaleValue(valueAxis, valueAxis.GetMinimum());
        double valueMax = ScaleValue(valueAxis, valueAxis.GetMaximum());
        crossValue = ScaleValue(valueAxis, crossValue);
        double step = GetCategoryStep(series, categoryAxis);
        double categoryMax = ScaleValue(categoryAxis, categoryAxis.GetMaximum());
        double categoryMin = ScaleValue(categoryAxis, categoryAxis.GetMinimum());
        double span;
        double startOffset;
        double endOffset;
        if (IsCentered(chart, categoryAxis))
        {
            span = categoryMax - categoryMin + step;
            startOffset = rangeStart - categoryMin + step / 2d;
            endOffset = rangeEnd - categoryMin + step - step / 2d;
        }
        else
        {
            span = categoryMax - categoryMin;
            startOffset = rangeStart - categoryMin;
            endOffset = rangeEnd - categoryMin;
        }
        // Pixels per category unit now come from the bounds height, because categories run
        // vertically.
        double scale = bounds.Height / span;
        double y1 = startOffset * scale;
        // A non-reversed category axis grows upward, so the offset is subtracted from Bottom.
        y1 = categoryAxis.IsReversed() ? bounds.Top + y1 : bounds.Bottom - y1;
        double x1 = baseline;
        // The value offset is scaled by the bounds width. It is added to baseline for a normal
        // axis, because values grow to the right.
        double offset1 = (EvaluateTrendline(trendline, rangeStart) - crossValue) / (valueMax - valueMin) * bounds.Width;
        x1 = valueAxis.IsReversed() ? x1 - offset1 : x1 + offset1;
        double y2 = endOffset * scale;
        y2 = categoryAxis.IsReversed() ? bounds.Top + y2 : bounds.Bottom - y2;
        double x2 = baseline;
        double offset2 = (EvaluateTrendline(trendline, rangeEnd) - crossValue) / (valueMax - valueMin) * bounds.Width;
        x2 = valueAxis.IsReversed() ? x2 - offset2 : x2 + offset2;
        trendline.GetShape().SetLine((float)x1, (float)y1, (float)x2, (float)y2);
        trendline.EndPoint = new PointF((float)x2, (float)y2);
    }

    /// <summary>
    /// Samples the fitted curve once per pixel of height along the category direction. It produces
    /// the same kind of smoothed path and EndPoint as the vertical curve, but the sampling range
    /// comes straight from GetTrendlineRange without clipping to the axis.
    /// </summary>
    private static void DrawHorizontalCurveTrendline(RenderContext2 context, DataSeries series, Rectangle bounds, float baseline, double crossValue, CellBorder trendline)
    {
        if (!trendline.GetShape().IsVisible())
            return;
        ChartModel chart;
        AxisScale categoryAxis;
        AxisScale valueAxis;
        GetAxes(series, out chart, out categoryAxis, out valueAxis);
        double valueMin = ScaleValue(valueAxis, valueAxis.GetMinimum());
        double valueMax = ScaleValue(valueAxis, valueAxis.GetMaximum());
        crossValue = ScaleValue(valueAxis, crossValue);
        double rangeStart;
        double rangeEnd;
        GetTrendlineRange(series, trendline, out rangeStart, out rangeEnd);
        double step = GetCategoryStep(series, categoryAxis);
        double categoryMax = ScaleValue(categoryAxis, categoryAxis.GetMaximum());
        double categoryMin = ScaleValue(categoryAxis, categoryAxis.GetMinimum());
        bool centered = IsCentered(chart, categoryAxis);
        double span = centered ? categoryMax - categoryMin + step : categoryMax - categoryMin;
        IList points = new ArrayList();
        // One axis-space step per vertical pixel. With a span of 4 over 200 pixels, the value
        // advances 0.02 per sample.
        double increment = span / bounds.Height;
        // The samples are not clipped to the axis minimum and maximum here, unlike the vertical
        // variant, so points can fall outside bounds.
        for (double value = rangeStart; value <= rangeEnd; value += increment)
        {
            double y = centered
                ? (value - categoryMin + step / 2d) * bounds.Height / span
                : (value - categoryMin) * bounds.Height / span;
            y = categoryAxis.IsReversed() ? bounds.Top + y : bounds.Bottom - y;
            double x = baseline;
            double offset = (EvaluateTrendline(trendline, value) - crossValue) / (valueMax - valueMin) * bounds.Width;
            x = valueAxis.IsReversed() ? x - offset : x + offset;
            points.Add(new PointF((float)x, (float)y));
        }
        DrawPathFromPoints(context, points, trendline, true);
        if (points.Count > 0)
            trendline.EndPoint = (PointF)points[points.Count - 1];
    }

    /// <summary>
    /// Moving average with categories along the vertical pixel axis. Its window rule and vertex
    /// selection match DrawVerticalMovingAverage, only the X and Y mapping is swapped.
    /// </summary>
    private static void DrawHorizontalMovingAverage(RenderContext2 context, DataSeries series, Rectangle bounds, float baseline, double crossValue, CellBorder trendline)
    {
        if (!trendline.GetShape().IsVisible())
            return;
        ChartModel chart;
        AxisScale categoryAxis;
        AxisScale valueAxis;
        GetAxes(series, out chart, out categoryAxis, out valueAxis);
        double valueMin = ScaleValue(valueAxis, valueAxis.GetMinimum());
        double valueMax = ScaleValue(valueAxis, valueAxis.GetMaximum());
        crossValue = ScaleValue(valueAxis, crossValue);
        double step = GetCategoryStep(series, categoryAxis);
        double categoryMax = ScaleValue(categoryAxis, categoryAxis.GetMaximum());
        double categoryMin = ScaleValue(categoryAxis, categoryAxis.GetMinimum());
        bool centered = IsCentered(chart, categoryAxis);
        double span = centered ? categoryMax - categoryMin + step : categoryMax - categoryMin;
        double scale = bounds.Height / span;
        IList points = new ArrayList();
        DataPointCollection seriesPoints = series.GetPoints();
        ArrayList sortedPoints = seriesPoints.GetSortedCopy();
        for (int index = trendline.GetPeriod() - 1; index < sortedPoints.Count; index++)
        {
            DataPoint2 point = (DataPoint2)sortedPoints[index];
            double average;
            if (IsMovingAverageEmpty(index, trendline.GetPeriod(), sortedPoints, out average))
                continue;
            double y = centered
                ? (point.GetX() - categoryMin + step / 2d) * scale
                : (point.GetX() - categoryMin) * scale;
            y = categoryAxis.IsReversed() ? bounds.Top + y : bounds.Bottom - y;
            double x = baseline;
            double offset = (average - crossValue) / (valueMax - valueMin) * bounds.Width;
            x = valueAxis.IsReversed() ? x - offset : x + offset;
            points.Add(new PointF((float)x, (float)y));
        }
        DrawPathFromPoints(context, points, trendline, false);
    }

    /// <summary>
    /// Averages the period points ending at index and reports whether all of them were empty. The
    /// caller guarantees index is at least period - 1, so the window never starts below 0. Example:
    /// period 3 with Y values 2, blank, 8 gives a sum of 10 over 2 points, so the average is 5 and
    /// the method returns false.
    /// </summary>
    private static bool IsMovingAverageEmpty(int index, int period, ArrayList points, out double average)
    {
        double sum = 0d;
        int emptyCount = 0;
        for (int i = index - period + 1; i <= index; i++)
        {
            DataPoint2 point = (DataPoint2)points[i];
            if (point == null || point.IsBlank())
                emptyCount++;
            else
                sum += point.GetY();
        }
        // The division only runs when at least one point in the window has a value, so it never
        // divides by zero.
        if (period != emptyCount)
        {
            average = sum / (period - emptyCount);
            return false;
        }
        average = 0d;
        return true;
    }

    /// <summary>
    /// Evaluates the stored fit at x. The coefficient order matches what the Fit methods return. A
    /// moving average or an unknown kind yields 0, because those are drawn from point averages and
    /// never evaluated.
    /// </summary>
    private static double EvaluateTrendline(CellBorder trendline, double x)
    {
        double[] coefficients = trendline.GetCoefficients();
        switch (trendline.GetTrendlineType())
        {
            case SeriesKind.Exponential:
                // The exponential form is y = b·e^(a·x). Index 0 is the rate a, and index 1 is the
                // multiplier b, which FitExponential has already turned back from its logarithm.
                return coefficients[1] * Math.Pow(Math.E, coefficients[0] * x);
            case SeriesKind.Linear:
                return coefficients[0] * x + coefficients[1];
            case SeriesKind.Logarithmic:
                return coefficients[0] * Math.Log(x) + coefficients[1];
            case SeriesKind.MovingAverage:
                return 0d;
            case SeriesKind.Polynomial:
                // The polynomial form runs from the highest power down. With coefficients {2, 3,
                // 1} at x = 2, the result is 2·4 + 3·2 + 1 = 15. The last coefficient is the
                // constant.
                double result = 0d;
                for (int i = 0; i < coefficients.Length; i++)
                    result += coefficients[i] * Math.Pow(x, (double)(coefficients.Length - 1 - i));
                return result;
            case SeriesKind.Power:
                return coefficients[1] * Math.Pow(x, coefficients[0]);
            default:
                return 0d;
        }
    }

    /// <summary>
    /// Stores the points as a path on the trendline's shape. It uses a cardinal spline when smooth
    /// is true, and AddPolygon otherwise.
    /// </summary>
    internal static void DrawPathFromPoints(RenderContext2 context, IList points, CellBorder trendline, bool smooth)
    {
        PointF[] pointArray = new PointF[points.Count];
        points.CopyTo(pointArray, 0);
        // Zero or one point cannot form a path, so the shape keeps whatever path it had.
        if (pointArray.Length <= 1)
            return;
        GraphicsPath path = new GraphicsPath();
        // A new GraphicsPath is created on every call and handed to the shape, which holds it from
        // then on.
        if (smooth)
            path.AddCurve(pointArray);
        else
            path.AddPolygon(pointArray);
        trendline.GetShape().SetPath(path);
    }

    /// <summary>
    /// Extracts parallel Y and X arrays from the series, keeping only points that are non-null,
    /// non-blank and not hidden. Both arrays share the same index for each kept point. Five points
    /// with one null and one blank give arrays of length 3.
    /// </summary>
    private static void CollectSeriesValues(DataSeries series, AxisScale categoryAxis, out double[] yValues, out double[] xValues)
    {
        // The first pass finds the smallest X among the kept points, starting from int.MaxValue.
        double minX = int.MaxValue;
        for (int i = 0; i < series.GetPoints().Count; i++)
        {
            DataPoint2 point = series.GetPoints().GetPoint(i);
            if (point == null || point.IsBlank() || point.IsHidden())
                continue;
            if (point.GetX() < minX)
                minX = point.GetX();
        }
        // The count starts from the total and drops once for each skipped point, using the same
        // test as the fill loop. This keeps the array length equal to the number of values
        // written.
        int count = series.GetPoints().Count;
        for (int i = 0; i < series.GetPoints().Count; i++)
        {
            DataPoint2 point = series.GetPoints().GetPoint(i);
            if (point == null || point.IsBlank() || point.IsHidden())
                count--;
        }
        // Fresh arrays are returned on each call. The fit methods rely on this, because they
        // transform these arrays in place.
        yValues = new double[count];
        xValues = new double[count];
        int target = 0;
        for (int i = 0; i < series.GetPoints().Count; i++)
        {
            DataPoint2 point = series.GetPoints().GetPoint(i);
            if (point == null || point.IsBlank() || point.IsHidden())
                continue;
            yValues[target] = point.GetY();
            if (!point.IsHidden())
                xValues[target] = point.GetX();
            else
                xValues[target] = minX;
            target++;
        }
    }

    /// <summary>
    /// Finds the X extent of the non-null, non-hidden points, then widens it by the trendline's
    /// backward setting on the low side and its period setting on the high side. Blank points count
    /// here, though CollectSeriesValues excludes them. A series with no such points starts from 0
    /// to 0.
    /// </summary>
    private static void GetTrendlineRange(DataSeries series, CellBorder trendline, out double minimum, out double maximum)
    {
        minimum = int.MaxValue;
        maximum = int.MinValue;
        DataPointCollection points = series.GetPoints();
        bool first = true;
        for (int i = 0; i < points.Count; i++)
        {
            // The first counted point seeds both bounds. This replaces the int.MaxValue and
            // int.MinValue starting values before any comparison.
            if (points.GetPointAt(i) == null || points.GetPointAt(i).IsHidden())
                continue;
            double value = points.GetPointAt(i).GetXValue();
            if (first)
            {
                minimum = value;
                maximum = value;
                first = false;
            }
            if (value < minimum)
                minimum = value;
            if (value > maximum)
                maximum = value;
        }
        // With no qualifying points the extremes would still be the int sentinels, so both are
        // reset to 0 before the extension is applied.
        if (first)
        {
            minimum = 0d;
            maximum = 0d;
        }
        // Example: X values 1 to 5 with backward 0.5 and period 2 give the range -0.5 to 7.
        minimum = minimum - trendline.GetBackward();
        maximum = maximum + trendline.GetPeriod();
    }

    /// <summary>
    /// Returns true only for a non-null array without NaN. Infinities pass this check.
    /// </summary>
    private static bool HasNoNaN(double[] values)
    {
        if (values == null)
            return false;
        foreach (double value in values)
        {
            if (double.IsNaN(value))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Least-squares fit of Y against a single X column. The report's first row holds the
    /// coefficients and the value at report[2][0] is R². With a fixed intercept, the intercept is
    /// subtracted from the Y values first. The last coefficient is then replaced by the intercept
    /// itself, so EvaluateTrendline adds it back.
    /// </summary>
    private static double[] FitLinear(double[] yValues, double[] xValues, bool hasIntercept, double intercept, out double rSquared)
    {
        // Each row holds one regressor, so the returned coefficients are the slope followed by the
        // constant.
        double[][] matrix = new double[yValues.Length][];
        for (int i = 0; i < yValues.Length; i++)
            matrix[i] = new double[] { xValues[i] };
        object[][] report = null;
        // The two MatrixMath calls are chosen by whether an intercept is fixed. Without one,
        // ComputeClusterReport runs on the raw Y values.
        if (!hasIntercept)
        {
            report = MatrixMath.ComputeClusterReport(yValues, matrix);
        }
        else
        {
            // This changes the caller's yValues array. Example: intercept 2 turns Y values 5 and 7
            // into 3 and 5 before fitting.
            for (int i = 0; i < yValues.Length; i++)
                yValues[i] = yValues[i] - intercept;
            report = MatrixMath.ComputeLinearFitReport(yValues, matrix);
        }
        double[] coefficients = new double[report[0].Length];
        for (int i = 0; i < coefficients.Length; i++)
        {
            coefficients[i] = (double)report[0][i];
            // The last coefficient is the constant term. With a fixed intercept it is forced to
            // that intercept, whatever the fit reported.
            if (i == coefficients.Length - 1 && hasIntercept)
                coefficients[i] = intercept;
        }
        // R² is taken from the shifted data when an intercept is fixed, so it describes the fit
        // after subtracting the intercept.
        rSquared = (double)report[2][0];
        return coefficients;
    }

    /// <summary>
    /// Polynomial least-squares fit. Each row holds x, x², … up to the order, and the same
    /// intercept handling as FitLinear applies. The coefficients run from the highest power down to
    /// the constant, as EvaluateTrendline expects.
    /// </summary>
    private static double[] FitPolynomial(double[] yValues, double[] xValues, int order, bool hasIntercept, double intercept, out double rSquared)
    {
        double[][] matrix = new double[xValues.Length][];
        // n points can fix at most an n-1 degree polynomial. Three points with order 4 are fitted
        // as order 2.
        if (order > xValues.Length - 1)
            order = xValues.Length - 1;
        // Each power is built from the previous column. For x = 3 and order 3, the row is 3, 9,
        // 27.
        for (int row = 0; row < xValues.Length; row++)
        {
            matrix[row] = new double[order];
            matrix[row][0] = xValues[row];
            for (int column = 1; column < order; column++)
                matrix[row][column] = xValues[row] * matrix[row][column - 1];
        }
        object[][] report = null;
        if (!hasIntercept)
        {
            report = MatrixMath.ComputeClusterReport(yValues, matrix);
        }
        else
        {
            for (int i = 0; i < yValues.Length; i++)
                yValues[i] = yValues[i] - intercept;
            report = MatrixMath.ComputeLinearFitReport(yValues, matrix);
        }
        double[] coefficients = new double[report[0].Length];
        for (int i = 0; i < coefficients.Length; i++)
        {
            coefficients[i] = (double)report[0][i];
            if (i == coefficients.Length - 1 && hasIntercept)
                coefficients[i] = intercept;
        }
        rSquared = (double)report[2][0];
        return coefficients;
    }

    /// <summary>
    /// Power fit y = b·x^a, done as a linear fit of ln y against ln x. Coefficient 0 is the
    /// exponent a, and coefficient 1 is converted from ln b back to b. Zero or negative data
    /// produce NaN or infinite logs, and NaN coefficients make the trendline skipped when drawn.
    /// </summary>
    private static double[] FitPower(double[] yValues, double[] xValues, out double rSquared)
    {
        for (int i = 0; i < yValues.Length; i++)
        {
            // Both arrays are overwritten with their logarithms. The caller collects fresh arrays
            // for each trendline because of this.
            yValues[i] = Math.Log(yValues[i]);
            xValues[i] = Math.Log(xValues[i]);
        }
        double[] coefficients = FitLinear(yValues, xValues, false, 0d, out rSquared);
        // Example: a fitted constant of ln 2 ≈ 0.693 becomes the multiplier 2.
        coefficients[1] = Math.Exp(coefficients[1]);
        return coefficients;
    }

    /// <summary>
    /// Logarithmic fit y = a·ln x + b. Only X is log-transformed, and the linear coefficients are
    /// used as they come.
    /// </summary>
    private static double[] FitLogarithmic(double[] yValues, double[] xValues, out double rSquared)
    {
        for (int i = 0; i < yValues.Length; i++)
            xValues[i] = Math.Log(xValues[i]);
        double[] coefficients = FitLinear(yValues, xValues, false, 0d, out rSquared);
        return coefficients;
    }

    /// <summary>
    /// Exponential fit y = b·e^(a·x), done as a linear fit of ln y against x. A fixed intercept is
    /// applied in log space as ln(intercept), and the stored multiplier is then set back to the
    /// plain intercept.
    /// </summary>
    private static double[] FitExponential(double[] yValues, double[] xValues, bool hasIntercept, double intercept, out double rSquared)
    {
        for (int i = 0; i < yValues.Length; i++)
            yValues[i] = Math.Log(yValues[i]);
        double logIntercept = 0d;
        // A fixed intercept of zero or less makes this logarithm infinite or NaN, and that value
        // enters the fit.
        if (hasIntercept)
            logIntercept = Math.Log(intercept);
        double[] coefficients = FitLinear(yValues, xValues, hasIntercept, logIntercept, out rSquared);
        // Without a fixed intercept the fitted ln b is exponentiated. With one, the original
        // intercept replaces the logged value FitLinear put in this slot.
        if (!hasIntercept)
            coefficients[1] = Math.Exp(coefficients[1]);
        else
            coefficients[1] = intercept;
        return coefficients;
    }

    /// <summary>
    /// Builds and places the text label of each drawable trendline, anchored at the EndPoint set by
    /// the drawing methods. A custom text label takes priority over the generated equation and R²
    /// text.
    /// </summary>
    internal static void RenderChartFrame(RenderContext2 context, DataSeries series)
    {
        bool isBarChart = false;
        // Bar-type charts put the label centered below the end point. All other chart types put it
        // to the left of the end point and vertically centered on it.
        if (series.GetChartType() == TokenKind.Bar
            || series.GetChartType() == TokenKind.BarStacked
            || series.GetChartType() == TokenKind.BarPercentStacked)
            isBarChart = true;
        for (int index = 0; index < series.GetTrendlines().Count; index++)
        {
            CellBorder trendline = series.GetTrendlines().GetItem(index);
            if (!trendline.GetShape().IsVisible() || !HasNoNaN(trendline.GetCoefficients()))
                continue;
            // A non-null custom text replaces the equation and R² output entirely, thanks to the
            // continue below.
            if (trendline.GetLabel().GetText() != null)
            {
                string customText = trendline.GetLabel().GetText();
                // Plain custom text is measured and drawn only when it is non-empty. Rich text is
                // drawn from the label's own frame size, whatever the text value is.
                if (!trendline.GetLabel().HasRichText())
                {
                    if (customText != "")
                        DrawCustomLabel(context, trendline, customText, isBarChart);
                }
                else
                {
                    DrawRichLabel(context, trendline, isBarChart);
                }
                // The custom-text path ends here, whether or not anything was drawn.
                continue;
            }
            ArrayList equationParts = new ArrayList();
            ArrayList rSquaredParts = new ArrayList();
            if (trendline.DisplayEquation())
                AddEquationParts(series.GetChart(), trendline, equationParts);
            if (trendline.DisplayRSquared())
                AddRSquaredParts(series.GetChart(), trendline, rSquaredParts);
            // The joined strings are only used to tell whether anything was produced and for
            // single-part measuring. DrawTrendlineLabel draws multi-part text from the part lists
            // themselves.
            string equation = "";
            for (int i = 0; i < equationParts.Count; i++)
                equation += (string)equationParts[i];
            string rSquaredText = "";
            for (int i = 0; i < rSquaredParts.Count; i++)
                rSquaredText += (string)rSquaredParts[i];
            // A trendline with neither the equation nor R² enabled gets no label frame layout at
            // all.
            if (equation == "" && rSquaredText == "")
                continue;
            DrawTrendlineLabel(context, series, trendline, equation, equationParts, rSquaredParts, isBarChart);
        }
    }

    /// <summary>
    /// Appends the equation text as parts. DrawTrendlineLabel draws part 0 in the normal font, part
    /// 1 in a smaller raised font, and part 2 in the normal font again. A sign piece is added for
    /// negative coefficients. The formatted coefficient from FormatEquationTerms is shown only when
    /// its magnitude is not 1, and a fixed piece is used otherwise.
    /// </summary>
    private static void AddEquationParts(ChartModel chart, CellBorder trendline, ArrayList parts)
    {
        double[] coefficients = trendline.GetCoefficients();
        string[] terms = FormatEquationTerms(chart, trendline.GetCoefficients(), trendline);
        string text;
        // A polynomial with fewer than three coefficients has degree 1 or less, so it is formatted
        // with the linear rules.
        switch (trendline.GetTrendlineType() == SeriesKind.Polynomial && coefficients.Length < 3 ? SeriesKind.Linear : trendline.GetTrendlineType())
        {
            case SeriesKind.Exponential:
                text = RecordTableEnumerator.DecodeString("", 0);
                if (coefficients[1] < 0d)
                    text += RecordTableEnumerator.DecodeString("", 0);
                // This magnitude check repeats in every case, so a coefficient of exactly 1 or -1
                // gets a fixed piece instead of its number.
                if (Math.Abs(coefficients[1]) != 1d)
                    text = string.Concat(text, terms[1], RecordTableEnumerator.DecodeString("", 0));
                else
                    text += RecordTableEnumerator.DecodeString("", 0);
                parts.Add(text);
                text = "";
                if (coefficients[0] < 0d)
                    text += RecordTableEnumerator.DecodeString("", 0);
                if (Math.Abs(coefficients[0]) != 1d)
                    text = string.Concat(text, terms[0], RecordTableEnumerator.DecodeString("", 0));
                else
                    text += RecordTableEnumerator.DecodeString("", 0);
                parts.Add(text);
                break;
            case SeriesKind.Linear:
                text = RecordTableEnumerator.DecodeString("", 0);
                if (coefficients[0] < 0d)
                    text += RecordTableEnumerator.DecodeString("", 0);
                if (Math.Abs(coefficients[0]) != 1d)
                    text = string.Concat(text, terms[0], RecordTableEnumerator.DecodeString("", 0));
                else
                    text += RecordTableEnumerator.DecodeString("", 0);
                if (coefficients[1] != 0d)
                {
                    if (coefficients[1] > 0d)
                        text += RecordTableEnumerator.DecodeString("", 0);
                    else if (coefficients[1] < 0d)
                        text += RecordTableEnumerator.DecodeString("", 0);
                    text += terms[1];
                }
                parts.Add(text);
                break;
            case SeriesKind.Logarithmic:
                text = RecordTableEnumerator.DecodeString("", 0);
                if (coefficients[0] < 0d)
                    text += RecordTableEnumerator.DecodeString("", 0);
                if (Math.Abs(coefficients[0]) != 1d)
                    text = string.Concat(text, terms[0], RecordTableEnumerator.DecodeString("", 0));
                else
                    text += RecordTableEnumerator.DecodeString("", 0);
                if (coefficients[1] != 0d)
                {
                    if (coefficients[1] > 0d)
                        text += RecordTableEnumerator.DecodeString("", 0);
                    else if (coefficients[1] < 0d)
                        text += RecordTableEnumerator.DecodeString("", 0);
                    text += terms[1];
                    parts.Add(text);
                }
                break;
            // Formats coefficients 0 to 2. When the leading coefficient is nonzero it yields three
            // parts, with the raised second part drawn as a superscript. Otherwise it yields only
            // the remaining terms as a single part.
            case SeriesKind.Polynomial:
                text = RecordTableEnumerator.DecodeString("", 0);
                if (coefficients[0] != 0d)
                {
                    if (coefficients[0] < 0d)
                        text += RecordTableEnumerator.DecodeString("", 0);
                    if (Math.Abs(coefficients[0]) != 1d)
                        text = string.Concat(text, terms[0], RecordTableEnumerator.DecodeString("", 0));
                    else
                        text += RecordTableEnumerator.DecodeString("", 0);
                    parts.Add(text);
                    // This fixed piece is the second part, so DrawTrendlineLabel draws it in the
                    // small raised font.
                    parts.Add(RecordTableEnumerator.DecodeString("", 0));
                }
                text = "";
                if (coefficients[1] != 0d)
                {
                    if (coefficients[1] < 0d)
                        text += RecordTableEnumerator.DecodeString("", 0);
                    else
                        text += RecordTableEnumerator.DecodeString("", 0);
                    if (Math.Abs(coefficients[1]) != 1d)
                        text = string.Concat(text, terms[1], RecordTableEnumerator.DecodeString("", 0));
                    else
                        text += RecordTableEnumerator.DecodeString("", 0);
                }
                // The constant is appended only when it is nonzero, with its sign piece in front,
                // so a zero constant leaves no trailing term.
                if (coefficients[2] != 0d)
                {
                    if (coefficients[2] > 0d)
                        text += RecordTableEnumerator.DecodeString("", 0);
                    else if (coefficients[2] < 0d)
                        text += RecordTableEnumerator.DecodeString("", 0);
                    text += terms[2];
                }
                parts.Add(text);
                break;
            // The power equation has two parts. The second part holds the exponent, coefficient 0,
            // which DrawTrendlineLabel draws raised in the small font.
            case SeriesKind.Power:
                text = RecordTableEnumerator.DecodeString("", 0);
                if (coefficients[1] < 0d)
                    text += RecordTableEnumerator.DecodeString("", 0);
                if (Math.Abs(coefficients[1]) != 1d)
                    text = string.Concat(text, terms[1], RecordTableEnumerator.DecodeString("", 0));
                else
                    text += RecordTableEnumerator.DecodeString("", 0);
                parts.Add(text);
                text = "";
                if (coefficients[0] < 0d)
                    text += RecordTableEnumerator.DecodeString("", 0);
                text += terms[0];
                parts.Add(text);
                break;
        }
    }

    /// <summary>
    /// Produces three R² parts: a fixed lead-in, a piece drawn in the small raised font, and the
    /// formatted value. The label's number format is used when set. Otherwise, or when it matches a
    /// specific general-format name, general formatting applies and trailing zeros are trimmed.
    /// </summary>
    private static void AddRSquaredParts(ChartModel chart, CellBorder trendline, ArrayList parts)
    {
        string text = "";
        text += RecordTableEnumerator.DecodeString("", 0);
        parts.Add(text);
        parts.Add(RecordTableEnumerator.DecodeString("", 0));
        bool isGeneral = true;
        // This default format is used when the label has no number format of its own.
        string format = RecordTableEnumerator.DecodeString("", 0);
        if (trendline.GetLabel().GetNumberFormat() != "")
        {
            format = trendline.GetLabel().GetNumberFormat();
            isGeneral = false;
            if (format.ToLower().Equals(RecordTableEnumerator.DecodeString("", 0)))
            {
                format = RecordTableEnumerator.DecodeString("", 0);
                isGeneral = true;
            }
        }
        text = RecordTableEnumerator.DecodeString("", 0);
        string formatted = NumberFormatter.FormatWithEvaluator(chart.GetFormatEvaluator(), trendline.GetRSquared(), format);
        // General formatting could show a tiny nonzero R² as 0, so a value that parses as 0 is
        // reformatted from the raw double below.
        if (isGeneral)
        {
            // double.Parse uses the current culture, matching the culture-aware separator
            // TrimTrailingZeros looks for. Example: "0.8500" is trimmed to "0.85".
            if (double.Parse(formatted) != 0d)
            {
                formatted = TrimTrailingZeros(formatted);
            }
            else
            {
                double rSquared = trendline.GetRSquared();
                // When this format produces exponent notation, the mantissa before 'E' has its
                // trailing zeros trimmed, a fixed piece is put in its place, and the exponent text
                // after the split is appended.
                formatted = rSquared.ToString(RecordTableEnumerator.DecodeString("", 0));
                string[] pieces = formatted.Split(new char[] { 'E' });
                if (pieces.Length > 1)
                {
                    formatted = string.Concat(TrimTrailingZeros(pieces[0]), RecordTableEnumerator.DecodeString("", 0));
                    for (int i = 1; i < pieces.Length; i++)
                        formatted += pieces[i];
                }
            }
        }
        text += formatted;
        parts.Add(text);
    }

    /// <summary>
    /// Measures the equation and R² rows, stacks them into one box, places the box next to
    /// EndPoint, clamps it to the plot area, and draws each part. Raised parts are drawn in a font
    /// at 70% size, lifted by a quarter of the row height.
    /// </summary>
    private static void DrawTrendlineLabel(RenderContext2 context, DataSeries series, CellBorder trendline, string equation, ArrayList equationParts, ArrayList rSquaredParts, bool isBarChart)
    {
        SliceLabel label = trendline.GetLabel();
        var frame = label.GetFrame();
        Font font = frame.GetFont();
        // A new Font is created on every call for the raised parts.
        Font smallFont = new Font(font.FontFamily, font.Size * 0.7f);
        SizeF equationSize = new SizeF(0f, 0f);
        if (equationParts.Count > 0)
        {
            if (equationParts.Count == 1)
            {
                equationSize = TextMeasurer3.MeasureString(context, equation, font);
            }
            else
            {
                SizeF partSize = TextMeasurer3.MeasureString(context, (string)equationParts[0], font);
                equationSize.Width += partSize.Width;
                equationSize.Height += partSize.Height;
                partSize = TextMeasurer3.MeasureString(context, (string)equationParts[1], smallFont);
                equationSize.Width += partSize.Width;
                if (equationParts.Count > 2)
                {
                    partSize = TextMeasurer3.MeasureString(context, (string)equationParts[2], font);
                    equationSize.Width += partSize.Width;
                }
            }
        }
        SizeF rSquaredSize = new SizeF(0f, 0f);
        if (rSquaredParts.Count > 0)
        {
            SizeF partSize = TextMeasurer3.MeasureString(context, (string)rSquaredParts[0], font);
            rSquaredSize.Width += partSize.Width;
            rSquaredSize.Height += partSize.Height;
            partSize = TextMeasurer3.MeasureString(context, (string)rSquaredParts[1], smallFont);
            rSquaredSize.Width += partSize.Width;
            partSize = TextMeasurer3.MeasureString(context, (string)rSquaredParts[2], font);
            rSquaredSize.Width += partSize.Width;
        }
        // A quarter of the row height is the vertical shift between normal and raised parts. A
        // 16-pixel row shifts by 4, and multi-part rows grow by that amount to fit the raised
        // part.
        float equationRise = equationSize.Height / 4f;
        if (equationParts.Count > 1)
            equationSize.Height += equationRise;
        float rSquaredRise = rSquaredSize.Height / 4f;
        if (equationParts.Count > 1)
            rSquaredSize.Height += rSquaredRise;
        // The box is as wide as the wider row and as tall as both rows together.
        float width = equationSize.Width > rSquaredSize.Width ? equationSize.Width : rSquaredSize.Width;
        float height = equationSize.Height + rSquaredSize.Height;
        // The box sits 8 pixels left of the end point, vertically centered on it, and is then
        // moved by the label offsets. Those offsets are fractions of the plot size, so 0.1 on a
        // 400-pixel-wide plot moves it 40 pixels right.
        float left = trendline.EndPoint.X - width - 8f;
        Size plotSize = series.GetChart().GetPlotSize();
        // GetLabelOffsetX and GetLabelOffsetY scale with the plot size, so a manual label position
        // follows the plot when it resizes.
        left = left + plotSize.Width * trendline.GetLabelOffsetX();
        float top = trendline.EndPoint.Y - height / 2f;
        plotSize = series.GetChart().GetPlotSize();
        RectangleF labelBounds = new RectangleF(left, top + plotSize.Height * trendline.GetLabelOffsetY(), width, height);
        // For bar charts the label offsets are ignored and the box is centered 10 pixels below the
        // end point.
        if (isBarChart)
            labelBounds = new RectangleF(trendline.EndPoint.X - width / 2f, trendline.EndPoint.Y + 10f, width, height);
        // The frame computes its own text bounds from these bounds. Drawing then uses
        // frame.TextBounds, not the rectangle built here.
        frame.Bounds = Rectangle.Round(labelBounds);
        frame.UpdateLayout();
        RectangleF textBounds = new RectangleF((float)frame.TextBounds.X, (float)frame.TextBounds.Y, (float)frame.TextBounds.Width, (float)frame.TextBounds.Height);
        // Clamping keeps the text rectangle within the trendline's plot area before it is used as
        // the fill and border area.
        trendline.GetShape().GetPlotArea().ClampRectangle(ref textBounds);
        RectangleF background = textBounds;
        // The fill and border extend 2 pixels beyond the text horizontally and 4 pixels
        // vertically.
        background.Inflate(2f, 4f);
        frame.GetFill().SetArea(background);
        frame.GetBorder().SetArea(background);
        PointF location = textBounds.Location;
        float equationIndent = 0f;
        float rSquaredIndent = 0f;
        // The narrower row is indented by half the difference. An equation 120 wide over an R² row
        // 80 wide indents the R² row by 20.
        if (!(equationSize.Width > rSquaredSize.Width))
            equationIndent = (rSquaredSize.Width - equationSize.Width) / 2f;
        else
            rSquaredIndent = (equationSize.Width - rSquaredSize.Width) / 2f;
        if (equationParts.Count > 0)
        {
            if (equationParts.Count == 1)
            {
                context.DrawString(equation, font, new SolidBrush(frame.GetColor()), location);
            }
            else
            {
                // Part 0 is drawn lowered by the rise. Moving back up by the same amount then
                // leaves the raised part at the row's top.
                location.X += equationIndent;
                location.Y += equationRise;
                string part = (string)equationParts[0];
                context.DrawString(part, font, new SolidBrush(frame.GetColor()), location);
                SizeF partSize = TextMeasurer3.MeasureString(context, part, font);
                location.X += partSize.Width;
                location.Y -= equationRise;
                // The raised part uses the small font, and part 2, when present, returns to the
                // lowered baseline just after it.
                part = (string)equationParts[1];
                context.DrawString(part, smallFont, new SolidBrush(frame.GetColor()), location);
                if (equationParts.Count > 2)
                {
                    partSize = TextMeasurer3.MeasureString(context, part, smallFont);
                    location.X += partSize.Width;
                    location.Y += equationRise;
                    part = (string)equationParts[2];
                    context.DrawString(part, font, new SolidBrush(frame.GetColor()), location);
                }
            }
        }
        // The R² row starts below the full equation height, including that row's rise padding, and
        // uses the same lowered, raised, lowered pattern.
        if (rSquaredParts.Count > 0)
        {
            location.X = textBounds.X;
            location.Y = textBounds.Y + equationSize.Height;
            location.X += rSquaredIndent;
            location.Y += rSquaredRise;
            string part = (string)rSquaredParts[0];
            context.DrawString(part, font, new SolidBrush(frame.GetColor()), location);
            SizeF partSize = TextMeasurer3.MeasureString(context, part, font);
            location.X += partSize.Width;
            location.Y -= rSquaredRise;
            part = (string)rSquaredParts[1];
            context.DrawString(part, smallFont, new SolidBrush(frame.GetColor()), location);
            if (rSquaredParts.Count > 2)
            {
                partSize = TextMeasurer3.MeasureString(context, part, smallFont);
                location.X += partSize.Width;
                location.Y += rSquaredRise;
                part = (string)rSquaredParts[2];
                context.DrawString(part, font, new SolidBrush(frame.GetColor()), location);
            }
        }
    }

    /// <summary>
    /// Lays out and draws plain custom label text with the label's rotation and alignment. It uses
    /// the same placement rule as the generated label, but without the label offsets.
    /// </summary>
    private static void DrawCustomLabel(RenderContext2 context, CellBorder trendline, string text, bool isBarChart)
    {
        SliceLabel label = trendline.GetLabel();
        var frame = label.GetFrame();
        SizeF layoutSize = new SizeF((float)trendline.GetShape().GetPlotArea().GetWidth(), (float)trendline.GetShape().GetPlotArea().GetHeight());
        // The text is measured against the plot area size, so wrapping and rotation follow the
        // space the label could use.
        Size textSize = TextMeasurer3.MeasureString(context, text, label.GetRotation(), frame.GetFont(), layoutSize, label.GetHorizontalAlignment(), label.GetVerticalAlignment());
        // The box sits 8 pixels left of the end point and is centered vertically on it. The
        // integer coordinate casts truncate fractions.
        Rectangle bounds = new Rectangle((int)trendline.EndPoint.X - textSize.Width - 8, (int)trendline.EndPoint.Y - textSize.Height / 2, textSize.Width, textSize.Height);
        if (isBarChart)
            bounds = new Rectangle((int)trendline.EndPoint.X - textSize.Width / 2, (int)trendline.EndPoint.Y + 10, textSize.Width, textSize.Height);
        frame.Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        frame.UpdateLayout();
        RectangleF textBounds = new RectangleF((float)frame.TextBounds.X, (float)frame.TextBounds.Y, (float)frame.TextBounds.Width, (float)frame.TextBounds.Height);
        trendline.GetShape().GetPlotArea().ClampRectangle(ref textBounds);
        RectangleF background = textBounds;
        // The background is padded only vertically, by 4 pixels, while the generated label also
        // pads 2 pixels horizontally.
        background.Inflate(0f, 4f);
        frame.GetFill().SetArea(background);
        frame.GetBorder().SetArea(background);
        // The text is drawn into the clamped text bounds rounded to whole pixels.
        CellRenderer3.DrawText(context, label, Rectangle.Round(textBounds), text, label.GetRotation(), frame.GetFont(), frame.GetColor(), label.GetHorizontalAlignment(), label.GetVerticalAlignment());
    }

    /// <summary>
    /// Places a rich-text label with the frame's own width and height as its size, using the same
    /// end-point placement rule as the other labels, then renders it through a LabelBox.
    /// </summary>
    private static void DrawRichLabel(RenderContext2 context, CellBorder trendline, bool isBarChart)
    {
        SliceLabel label = trendline.GetLabel();
        var frame = label.GetFrame();
        // No measuring is done here. The frame's stored size determines the box.
        Size size = new Size(frame.GetWidth(), frame.GetHeight());
        Rectangle bounds = new Rectangle((int)trendline.EndPoint.X - size.Width - 8, (int)trendline.EndPoint.Y - size.Height / 2, size.Width, size.Height);
        if (isBarChart)
            bounds = new Rectangle((int)trendline.EndPoint.X - size.Width / 2, (int)trendline.EndPoint.Y + 10, size.Width, size.Height);
        frame.Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        frame.UpdateLayout();
        // The width comes from the frame and not from the laid-out text bounds, and no clamping to
        // the plot area is applied here.
        RectangleF textBounds = new RectangleF((float)frame.TextBounds.X, (float)frame.TextBounds.Y, (float)frame.GetWidth(), (float)frame.TextBounds.Height);
        DrawLabelBox(context, textBounds, label);
    }

    /// <summary>
    /// Converts the label's horizontal and vertical alignment to string alignments and has a
    /// LabelBox draw the rich text in the given bounds with the frame's font.
    /// </summary>
    private static void DrawLabelBox(RenderContext2 context, RectangleF bounds, SliceLabel label)
    {
        StringAlignmentPair alignment = new StringAlignmentPair();
        alignment.Horizontal = TextMeasurer3.ToStringAlignment(label.GetHorizontalAlignment());
        alignment.Vertical = TextMeasurer3.ToStringAlignment(label.GetVerticalAlignment());
        LabelBox box = new LabelBox(bounds, alignment, label.GetRichText(), label.GetFrame().GetFont());
        box.Draw(context);
    }

    /// <summary>
    /// Strips trailing '0' characters and the decimal separator from the end of a formatted number.
    /// Null or empty input returns an empty string. Example: "0.8500" becomes "0.85" and "1.000"
    /// becomes "1".
    /// </summary>
    private static string TrimTrailingZeros(string text)
    {
        if (text == null || text == "")
            return "";
        // The separator comes from the current culture, so "0,50" is trimmed to "0,5" under a
        // culture that uses a comma.
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int index = text.Length - 1;
        char current = text[index];
        // An all-zero or separator-only string drops index below 0 and yields an empty result.
        while (current == '0' || current == separator)
        {
            index--;
            if (index < 0)
                break;
            current = text[index];
        }
        return text.Substring(0, index + 1);
    }
}
