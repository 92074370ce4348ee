/*
 * Fits trendlines to chart series and draws them with their labels. DrawSeries runs first: for
 * each series it gathers the usable points, fits each visible trendline by its kind through the
 * MatrixMath report methods (some kinds on log-transformed data), and stores the coefficients and
 * R² on the trendline. PlotLinePoints lays categories across the width and values up the height;
 * DrawSeriesItems swaps those roles. Both dispatch each visible trendline with valid coefficients
 * to a drawing method that turns data into pixels and, for linear and curve kinds, records the
 * last drawn point in EndPoint. DrawChartLabels reads that EndPoint, so it must run after drawing;
 * it places either custom text or an equation and R² box beside it.
 */
using Strings = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

internal partial struct ChartRenderer {
    /// <summary>
    /// Computes coefficients and R² for every trendline of every series in the chart. The drawing
    /// methods skip trendlines whose coefficients are null or NaN, so this has to run before them.
    /// A series with no trendlines is skipped before any axis is looked up.
    /// </summary>
    internal static void DrawSeries(ChartModel4 chart) {
        foreach (ChartModel3 series in chart.GetSeries()) {
            if (series.GetTrendlines().Count == 0) {
                continue;
            }
            // The chosen category axis is passed to CollectPoints. Series on the primary axis use
            // the primary category axis and all others the secondary one.
            ChartSeries2 categoryAxis;
            if (series.IsOnPrimaryAxis()) {
                categoryAxis = chart.GetPrimaryCategoryAxis();
            } else {
                categoryAxis = chart.GetSecondaryCategoryAxis();
            }
            for (int index = 0; index < series.GetTrendlines().Count; index++) {
                double[] positions, values;
                // Points are collected again for each trendline because the fit methods overwrite
                // both arrays in place, by subtracting an intercept or taking logarithms. Reusing
                // the arrays would make a second trendline on the same series fit data that has
                // already been transformed.
                CollectPoints(series, categoryAxis, out values, out positions);
                // rSquared stays 0 for kinds this switch does not fit, such as moving averages,
                // and that 0 is still stored after the switch.
                double rSquared = 0.0;
                DataLabel2 trendline = series.GetTrendlines().GetItem(index);
                // A fit needs at least two usable points. A hidden trendline, or one on a series
                // with fewer than two usable points, keeps whatever coefficients and R² it already
                // had, because the loop continues before anything is set.
                if (!trendline.GetLineFormat().IsVisible()
                    || positions.Length < 2 || values.Length < 2) {
                    continue;
                }
                SeriesKind kind = trendline.GetKind();
                // Exponential, linear and polynomial fits honour a fixed intercept. Logarithmic
                // and power fits never receive it.
                switch (kind) {
                    case SeriesKind.Exponential:
                        trendline.SetCoefficients(FitExponential(values, positions,
                            trendline.IsInterceptSet(), trendline.GetIntercept(),
                            out rSquared));
                        break;
                    case SeriesKind.Linear:
                        trendline.SetCoefficients(FitLinear(values, positions,
                            trendline.IsInterceptSet(), trendline.GetIntercept(),
                            out rSquared));
                        break;
                    case SeriesKind.Logarithmic:
                        trendline.SetCoefficients(FitLogarithmic(values, positions,
                            out rSquared));
                        break;
                    case SeriesKind.Polynomial:
                        trendline.SetCoefficients(FitPolynomial(values, positions,
                            trendline.GetOrder(), trendline.IsInterceptSet(),
                            trendline.GetIntercept(), out rSquared));
                        break;
                    case SeriesKind.Power:
                        trendline.SetCoefficients(FitPower(values, positions,
                            out rSquared));
                        break;
                    default:
                        break;
                }
                // Stored for every trendline that reaches this point, including kinds the switch
                // left unfitted, which get 0.
                trendline.SetRSquared(rSquared);
            }
        }
    }

    /// <summary>
    /// Draws the trendlines of one series with categories running horizontally across bounds and
    /// values running vertically from origin. origin is the pixel row where the value equals
    /// crossValue. Empty bounds draw nothing. A trendline is skipped when it is hidden or its
    /// coefficients are null or contain NaN. That test also applies to moving averages, even though
    /// they are drawn from averaged points rather than from coefficients.
    /// </summary>
    internal static void PlotLinePoints(RenderContext2 context, ChartModel3 series,
        System.Drawing.Rectangle bounds, float origin, double crossValue) {
        if (MathHelper.IsEmpty(bounds)) {
            return;
        }
        for (int i = 0; i < series.GetTrendlines().Count; ++i) {
            DataLabel2 trendline = series.GetTrendlines().GetItem(i);
            if (!trendline.GetLineFormat().IsVisible()
                || !HasValidCoefficients(trendline.GetCoefficients())) {
                continue;
            }
            SeriesKind kind = trendline.GetKind();
            switch (kind) {
                case SeriesKind.Linear:
                    DrawLinearTrendline(context, series, bounds, origin, crossValue, trendline);
                    break;
                case SeriesKind.MovingAverage:
                    DrawMovingAverage(context, series, bounds, origin, crossValue, trendline);
                    break;
                // All four curve kinds are sampled through Evaluate and drawn as a smooth curve.
                // Only the linear kind is drawn as a single straight segment.
                case SeriesKind.Exponential:
                case SeriesKind.Logarithmic:
                case SeriesKind.Polynomial:
                case SeriesKind.Power:
                    DrawCurveTrendline(context, series, bounds, origin, crossValue, trendline);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Same dispatch as PlotLinePoints for the transposed layout: categories run vertically, from
    /// the bottom edge upward unless the axis is reversed, and values run horizontally from origin.
    /// </summary>
    internal static void DrawSeriesItems(RenderContext2 context, ChartModel3 series,
        System.Drawing.Rectangle bounds, float origin, double crossValue) {
        if (MathHelper.IsEmpty(bounds)) {
            return;
        }
        for (int i = 0; i < series.GetTrendlines().Count; i++) {
            DataLabel2 trendline = series.GetTrendlines().GetItem(i);
            if (!trendline.GetLineFormat().IsVisible()
                || !HasValidCoefficients(trendline.GetCoefficients())) {
                continue;
            }
            SeriesKind kind = trendline.GetKind();
            switch (kind) {
                case SeriesKind.Linear:
                    DrawLinearTrendlineTransposed(context, series, bounds, origin, crossValue, trendline);
                    break;
                case SeriesKind.MovingAverage:
                    DrawMovingAverageTransposed(context, series, bounds, origin, crossValue, trendline);
                    break;
                case SeriesKind.Exponential:
                case SeriesKind.Logarithmic:
                case SeriesKind.Polynomial:
                case SeriesKind.Power:
                    DrawCurveTrendlineTransposed(context, series, bounds, origin, crossValue, trendline);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Draws a linear trendline as one segment between its fitted values at both ends of the
    /// extended x range. It then stores the far end of the segment in EndPoint so that
    /// DrawChartLabels can place the label there.
    /// </summary>
    private static void DrawLinearTrendline(RenderContext2 context, ChartModel3 series,
        System.Drawing.Rectangle bounds, float origin, double crossValue,
        DataLabel2 trendline)
    {
        if (!trendline.GetLineFormat().IsVisible())
        {
            return;
        }

        ChartModel4 chart = series.GetChart();
        LegendPosition group = series.GetAxisGroup();
        ChartSeries2 categoryAxis;
        ChartSeries2 valueAxis;
        // Any axis group other than Secondary uses the primary axes.
        if (group != LegendPosition.Secondary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }

        double start, end;
        // start and end cover the data x values, widened by the trendline's backward and forward
        // extension.
        GetXRange(series, trendline, out start, out end);
        // On a logarithmic value axis the limits and crossValue are converted to log10, so the
        // pixel mapping below works in log space.
        double valueMin = valueAxis.IsLogarithmic()
            ? MathHelper.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        double valueMax = valueAxis.IsLogarithmic()
            ? MathHelper.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        if (valueAxis.IsLogarithmic())
        {
            crossValue = MathHelper.Log10(crossValue);
        }

        // Category axis unit and limits are converted to log10 on the same condition, so that
        // offsets and range are measured in the same space.
        double unit = categoryAxis.IsLogarithmic()
            ? MathHelper.Log10(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
        double categoryMax = categoryAxis.IsLogarithmic()
            ? MathHelper.Log10(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
        double categoryMin = categoryAxis.IsLogarithmic()
            ? MathHelper.Log10(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
        // For a date category axis the unit is replaced by the result of
        // ChartRenderer4.AddDateInterval, computed from the base unit and the integer part of the
        // major unit.
        if (categoryAxis.GetAxisType() == LabelPosition2.Date)
        {
            unit = ChartRenderer4.AddDateInterval(AxisScale2.Months,
                categoryAxis.GetBaseUnit(), (int)categoryAxis.GetMajorUnit(), 0,
                chart.Uses1904DateSystem());
        }

        double range, startOffset, endOffset;
        // When points sit between categories, or the chart has bar series, the axis gains one
        // extra unit and both ends shift by half a unit. Example: axis 1..5 with unit 1, start 1
        // and end 5 give range 5 and offsets 0.5 and 4.5. Without the shift they give range 4 and
        // offsets 0 and 4.
        if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
        {
            range = categoryMax - categoryMin + unit;
            startOffset = start - categoryMin + unit / 2d;
            endOffset = end - categoryMin + unit - unit / 2d;
        }
        else
        {
            range = categoryMax - categoryMin;
            startOffset = start - categoryMin;
            endOffset = end - categoryMin;
        }

        // Pixels per category unit. Example: width 500 and range 5 give 100, so the offsets 0.5
        // and 4.5 land 50 and 450 pixels from the edge.
        double scale = bounds.Width / range;
        double x1 = startOffset * scale;
        // A reversed category axis measures from the right edge instead of the left.
        if (categoryAxis.IsReversed())
        {
            x1 = bounds.Right - x1;
        }
        else
        {
            x1 = bounds.Left + x1;
        }

        // Pixel y starts at origin and moves by the value's distance from crossValue as a share of
        // the value span. Example: span 0..100, height 200, crossValue 0 and a fitted value of 25
        // give an offset of 50, so y is 50 pixels above origin, or 50 below it on a reversed axis.
        double y1 = origin;
        double offset1 = (Evaluate(trendline, start) - crossValue)
            / (valueMax - valueMin) * bounds.Height;
        if (valueAxis.IsReversed())
        {
            y1 += offset1;
        }
        else
        {
            y1 -= offset1;
        }

        double x2 = endOffset * scale;
        if (categoryAxis.IsReversed())
        {
            x2 = bounds.Right - x2;
        }
        else
        {
            x2 = bounds.Left + x2;
        }

        double y2 = origin;
        double offset2 = (Evaluate(trendline, end) - crossValue)
            / (valueMax - valueMin) * bounds.Height;
        if (valueAxis.IsReversed())
        {
            y2 += offset2;
        }
        else
        {
            y2 -= offset2;
        }

        // The segment uses the trendline's own line format.
        LineRenderer.DrawLine(context, (float)x1, (float)y1, (float)x2, (float)y2,
            trendline.GetLineFormat());
        // Records the end-of-range point, not the start, as the anchor for the label.
        trendline.EndPoint = new System.Drawing.PointF((float)x2, (float)y2);
    }

    /// <summary>
    /// Draws exponential, logarithmic, polynomial and power trendlines by sampling Evaluate at
    /// regular category steps. The samples become pixel points with the same mapping as the linear
    /// case, are stroked as a smooth curve, and the last sample is recorded in EndPoint.
    /// </summary>
    private static void DrawCurveTrendline(RenderContext2 context, ChartModel3 series,
        System.Drawing.Rectangle bounds, float origin, double crossValue,
        DataLabel2 trendline)
    {
        if (!trendline.GetLineFormat().IsVisible())
        {
            return;
        }

        ChartModel4 chart = series.GetChart();
        LegendPosition group = series.GetAxisGroup();
        ChartSeries2 categoryAxis;
        ChartSeries2 valueAxis;
        if (group != LegendPosition.Secondary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }

        double valueMin = valueAxis.IsLogarithmic()
            ? MathHelper.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        double valueMax = valueAxis.IsLogarithmic()
            ? MathHelper.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        if (valueAxis.IsLogarithmic())
        {
            crossValue = MathHelper.Log10(crossValue);
        }

        double start, end;
        GetXRange(series, trendline, out start, out end);
        double unit = categoryAxis.IsLogarithmic()
            ? MathHelper.Log10(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
        double categoryMax = categoryAxis.IsLogarithmic()
            ? MathHelper.Log10(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
        double categoryMin = categoryAxis.IsLogarithmic()
            ? MathHelper.Log10(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
        if (categoryAxis.GetAxisType() == LabelPosition2.Date)
        {
            unit = ChartRenderer4.AddDateInterval(AxisScale2.Months,
                categoryAxis.GetBaseUnit(), (int)categoryAxis.GetMajorUnit(), 0,
                chart.Uses1904DateSystem());
        }

        double range;
        if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
        {
            range = categoryMax - categoryMin + unit;
        }
        else
        {
            range = categoryMax - categoryMin;
        }

        System.Collections.IList points = new System.Collections.ArrayList();
        // One step per pixel of width across the axis range. Example: range 4 and width 400 give a
        // step of 0.01.
        double step = range / bounds.Width;
        // The sampled span is clamped to the axis limits, so a backward or forward extension never
        // draws beyond the axis.
        double first = start < categoryMin ? categoryMin : start;
        double last = end > categoryMax ? categoryMax : end;
        // Samples advance by accumulated floating-point steps. The last sample lies at or below
        // last, not necessarily exactly on it.
        for (double position = first; position <= last; position += step)
        {
            double x;
            if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
            {
                // Same half-unit shift as the linear case when categories are drawn between tick
                // marks or bars are present.
                x = (position - categoryMin + unit / 2d) * bounds.Width / range;
            }
            else
            {
                x = (position - categoryMin) * bounds.Width / range;
            }

            if (categoryAxis.IsReversed())
            {
                x = bounds.Right - x;
            }
            else
            {
                x = bounds.Left + x;
            }

            double y = origin;
            // Evaluate works on the raw category position, and the result is mapped against the
            // possibly logged value limits.
            double offset = (Evaluate(trendline, position) - crossValue)
                / (valueMax - valueMin) * bounds.Height;
            if (valueAxis.IsReversed())
            {
                y += offset;
            }
            else
            {
                y -= offset;
            }

            System.Drawing.PointF point =
                new System.Drawing.PointF((float)x, (float)y);
            points.Add(point);
        }

        // smooth is true, so the samples are drawn as a curve through the points rather than as
        // straight segments.
        StrokePoints(context, points, trendline, true);
        // When no sample fell inside the range, EndPoint keeps its previous value.
        if (points.Count > 0)
        {
            trendline.EndPoint = (System.Drawing.PointF)points[points.Count - 1];
        }
    }

    /// <summary>
    /// Draws a moving average. There is one point for each sorted data point from the period-th
    /// onward, placed at that point's category position, with a height equal to the average of the
    /// window that ends there. The points are joined with straight segments. EndPoint is not
    /// updated here.
    /// </summary>
    private static void DrawMovingAverage(RenderContext2 context, ChartModel3 series,
        System.Drawing.Rectangle bounds, float origin, double crossValue,
        DataLabel2 trendline)
    {
        if (!trendline.GetLineFormat().IsVisible())
        {
            return;
        }

        ChartModel4 chart = series.GetChart();
        LegendPosition group = series.GetAxisGroup();
        ChartSeries2 categoryAxis;
        ChartSeries2 valueAxis;
        if (group != LegendPosition.Secondary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }

        double valueMin = valueAxis.IsLogarithmic()
            ? MathHelper.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        double valueMax = valueAxis.IsLogarithmic()
            ? MathHelper.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        if (valueAxis.IsLogarithmic())
        {
            crossValue = MathHelper.Log10(crossValue);
        }

        double unit = categoryAxis.IsLogarithmic()
            ? MathHelper.Log10(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
        double categoryMax = categoryAxis.IsLogarithmic()
            ? MathHelper.Log10(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
        double categoryMin = categoryAxis.IsLogarithmic()
            ? MathHelper.Log10(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
        if (categoryAxis.GetAxisType() == LabelPosition2.Date)
        {
            unit = ChartRenderer4.AddDateInterval(AxisScale2.Months,
                categoryAxis.GetBaseUnit(), (int)categoryAxis.GetMajorUnit(), 0,
                chart.Uses1904DateSystem());
        }

        double range;
        if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
        {
            range = categoryMax - categoryMin + unit;
        }
        else
        {
            range = categoryMax - categoryMin;
        }

        // Same pixels-per-unit scale as the linear case.
        double scale = bounds.Width / range;
        System.Collections.IList points = new System.Collections.ArrayList();
        DataPointCollection2 dataPoints = series.GetDataPoints();
        // The window follows the order returned by GetSortedItems, not the raw collection order.
        System.Collections.ArrayList sorted = dataPoints.GetSortedItems();
        // Starting at period - 1 makes the first window full. Example: period 3 places the first
        // point at index 2, averaging indexes 0 to 2.
        for (int index = trendline.GetPeriod() - 1; index < sorted.Count; index++)
        {
            DataPoint3 point = (DataPoint3)sorted[index];
            double average;
            // A window made only of null or empty points produces no point, and the line joins its
            // neighbours directly.
            if (IsWindowEmpty(index, trendline.GetPeriod(), sorted, out average))
            {
                continue;
            }

            double x;
            if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
            {
                // The x value comes from the data point's own position, shifted by half a unit
                // under the between-categories or bar rule.
                x = (point.GetPosition() - categoryMin + unit / 2d) * scale;
            }
            else
            {
                x = (point.GetPosition() - categoryMin) * scale;
            }

            if (categoryAxis.IsReversed())
            {
                x = bounds.Right - x;
            }
            else
            {
                x = bounds.Left + x;
            }

            double y = origin;
            double offset = (average - crossValue) / (valueMax - valueMin) * bounds.Height;
            if (valueAxis.IsReversed())
            {
                y += offset;
            }
            else
            {
                y -= offset;
            }

            points.Add(new System.Drawing.PointF((float)x, (float)y));
        }

        // smooth is false, so averages are joined by straight lines.
        StrokePoints(context, points, trendline, false);
    }

    /// <summary>
    /// Transposed form of DrawLinearTrendline. Category positions map onto the height and fitted
    /// values onto the width, measured from origin, with the same range and half-unit rules.
    /// </summary>
    private static void DrawLinearTrendlineTransposed(RenderContext2 context, ChartModel3 series,
        System.Drawing.Rectangle bounds, float origin, double crossValue,
        DataLabel2 trendline)
    {
        if (!trendline.GetLineFormat().IsVisible())
        {
            return;
        }

        ChartModel4 chart = series.GetChart();
        LegendPosition group = series.GetAxisGroup();
        ChartSeries2 categoryAxis;
        ChartSeries2 valueAxis;
        if (group != LegendPosition.Secondary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }

        double start, end;
        GetXRange(series, trendline, out start, out end);
        double valueMin = valueAxis.IsLogarithmic()
            ? MathHelper.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        double valueMax = valueAxis.IsLogarithmic()
            ? MathHelper.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        if (valueAxis.IsLogarithmic())
        {
            crossValue = MathHelper.Log10(crossValue);
        }

        double unit = categoryAxis.IsLogarithmic()
            ? MathHelper.Log10(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
        double categoryMax = categoryAxis.IsLogarithmic()
            ? MathHelper.Log10(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
        double categoryMin = categoryAxis.IsLogarithmic()
            ? MathHelper.Log10(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
        if (categoryAxis.GetAxisType() == LabelPosition2.Date)
        {
            unit = ChartRenderer4.AddDateInterval(AxisScale2.Months,
                categoryAxis.GetBaseUnit(), (int)categoryAxis.GetMajorUnit(), 0,
                chart.Uses1904DateSystem());
        }

        double range, startOffset, endOffset;
        if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
        {
            range = categoryMax - categoryMin + unit;
            startOffset = start - categoryMin + unit / 2d;
            endOffset = end - categoryMin + unit - unit / 2d;
        }
        else
        {
            range = categoryMax - categoryMin;
            startOffset = start - categoryMin;
            endOffset = end - categoryMin;
        }

        // Pixels per category unit along the vertical axis.
        double scale = bounds.Height / range;
        double y1 = startOffset * scale;
        // A reversed category axis counts down from the top. Otherwise positions rise from the
        // bottom edge.
        if (categoryAxis.IsReversed())
        {
            y1 = bounds.Top + y1;
        }
        else
        {
            y1 = bounds.Bottom - y1;
        }

        // Values larger than crossValue move right of origin, or left of it when the value axis is
        // reversed.
        double x1 = origin;
        double offset1 = (Evaluate(trendline, start) - crossValue)
            / (valueMax - valueMin) * bounds.Width;
        if (valueAxis.IsReversed())
        {
            x1 -= offset1;
        }
        else
        {
            x1 += offset1;
        }

        double y2 = endOffset * scale;
        if (categoryAxis.IsReversed())
        {
            y2 = bounds.Top + y2;
        }
        else
        {
            y2 = bounds.Bottom - y2;
        }

        double x2 = origin;
        double offset2 = (Evaluate(trendline, end) - crossValue)
            / (valueMax - valueMin) * bounds.Width;
        if (valueAxis.IsReversed())
        {
            x2 -= offset2;
        }
        else
        {
            x2 += offset2;
        }

        LineRenderer.DrawLine(context, (float)x1, (float)y1, (float)x2, (float)y2,
            trendline.GetLineFormat());
        // Records the end-of-range point as the label anchor.
        trendline.EndPoint = new System.Drawing.PointF((float)x2, (float)y2);
    }

    /// <summary>
    /// Transposed form of DrawCurveTrendline. Samples run along the height, with one step per pixel
    /// of height. This version samples the whole extended span from start to end, without clamping
    /// it to the category axis limits.
    /// </summary>
    private static void DrawCurveTrendlineTransposed(RenderContext2 context, ChartModel3 series,
        System.Drawing.Rectangle bounds, float origin, double crossValue,
        DataLabel2 trendline)
    {
        if (!trendline.GetLineFormat().IsVisible())
        {
            return;
        }

        ChartModel4 chart = series.GetChart();
        LegendPosition group = series.GetAxisGroup();
        ChartSeries2 categoryAxis;
        ChartSeries2 valueAxis;
        if (group != LegendPosition.Secondary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }

        double valueMin = valueAxis.IsLogarithmic()
            ? MathHelper.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        double valueMax = valueAxis.IsLogarithmic()
            ? MathHelper.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        if (valueAxis.IsLogarithmic())
        {
            crossValue = MathHelper.Log10(crossValue);
        }

        double start, end;
        GetXRange(series, trendline, out start, out end);
        double unit = categoryAxis.IsLogarithmic()
            ? MathHelper.Log10(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
        double categoryMax = categoryAxis.IsLogarithmic()
            ? MathHelper.Log10(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
        double categoryMin = categoryAxis.IsLogarithmic()
            ? MathHelper.Log10(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
        if (categoryAxis.GetAxisType() == LabelPosition2.Date)
        {
            unit = ChartRenderer4.AddDateInterval(AxisScale2.Months,
                categoryAxis.GetBaseUnit(), (int)categoryAxis.GetMajorUnit(), 0,
                chart.Uses1904DateSystem());
        }

        double range;
        if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
        {
            range = categoryMax - categoryMin + unit;
        }
        else
        {
            range = categoryMax - categoryMin;
        }

        System.Collections.IList points = new System.Collections.ArrayList();
        // Example: range 5 and height 250 give a step of 0.02.
        double step = range / bounds.Height;
        for (double position = start; position <= end; position += step)
        {
            double y;
            if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
            {
                y = (position - categoryMin + unit / 2d) * bounds.Height / range;
            }
            else
            {
                y = (position - categoryMin) * bounds.Height / range;
            }

            if (categoryAxis.IsReversed())
            {
                // Vertical mapping matches the transposed linear case: down from the top when
                // reversed, up from the bottom otherwise.
                y = bounds.Top + y;
            }
            else
            {
                y = bounds.Bottom - y;
            }

            // Horizontal offset from origin, growing rightward unless the value axis is reversed.
            double x = origin;
            double offset = (Evaluate(trendline, position) - crossValue)
                / (valueMax - valueMin) * bounds.Width;
            if (valueAxis.IsReversed())
            {
                x -= offset;
            }
            else
            {
                x += offset;
            }

            System.Drawing.PointF point =
                new System.Drawing.PointF((float)x, (float)y);
            points.Add(point);
        }

        StrokePoints(context, points, trendline, true);
        // EndPoint is set only when at least one sample was produced.
        if (points.Count > 0)
        {
            trendline.EndPoint = (System.Drawing.PointF)points[points.Count - 1];
        }
    }

    /// <summary>
    /// Transposed form of DrawMovingAverage. Window averages map horizontally from origin and point
    /// positions map vertically. EndPoint is not updated here.
    /// </summary>
    private static void DrawMovingAverageTransposed(RenderContext2 context, ChartModel3 series,
        System.Drawing.Rectangle bounds, float origin, double crossValue,
        DataLabel2 trendline)
    {
        if (!trendline.GetLineFormat().IsVisible())
        {
            return;
        }

        ChartModel4 chart = series.GetChart();
        LegendPosition group = series.GetAxisGroup();
        ChartSeries2 categoryAxis;
        ChartSeries2 valueAxis;
        if (group != LegendPosition.Secondary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }

        double valueMin = valueAxis.IsLogarithmic()
            ? MathHelper.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        double valueMax = valueAxis.IsLogarithmic()
            ? MathHelper.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        if (valueAxis.IsLogarithmic())
        {
            crossValue = MathHelper.Log10(crossValue);
        }

        double unit = categoryAxis.IsLogarithmic()
            ? MathHelper.Log10(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
        double categoryMax = categoryAxis.IsLogarithmic()
            ? MathHelper.Log10(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
        double categoryMin = categoryAxis.IsLogarithmic()
            ? MathHelper.Log10(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
        if (categoryAxis.GetAxisType() == LabelPosition2.Date)
        {
            unit = ChartRenderer4.AddDateInterval(AxisScale2.Months,
                categoryAxis.GetBaseUnit(), (int)categoryAxis.GetMajorUnit(), 0,
                chart.Uses1904DateSystem());
        }

        double range;
        if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
        {
            range = categoryMax - categoryMin + unit;
        }
        else
        {
            range = categoryMax - categoryMin;
        }

        double scale = bounds.Height / range;
        System.Collections.IList points = new System.Collections.ArrayList();
        DataPointCollection2 dataPoints = series.GetDataPoints();
        System.Collections.ArrayList sorted = dataPoints.GetSortedItems();
        // The first point again needs a full window, so the loop starts at index period - 1.
        for (int index = trendline.GetPeriod() - 1; index < sorted.Count; index++)
        {
            DataPoint3 point = (DataPoint3)sorted[index];
            double average;
            if (IsWindowEmpty(index, trendline.GetPeriod(), sorted, out average))
            {
                continue;
            }

            double y;
            if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
            {
                y = (point.GetPosition() - categoryMin + unit / 2d) * scale;
            }
            else
            {
                y = (point.GetPosition() - categoryMin) * scale;
            }

            if (categoryAxis.IsReversed())
            {
                y = bounds.Top + y;
            }
            else
            {
                y = bounds.Bottom - y;
            }

            double x = origin;
            double offset = (average - crossValue) / (valueMax - valueMin) * bounds.Width;
            if (valueAxis.IsReversed())
            {
                x -= offset;
            }
            else
            {
                x += offset;
            }

            points.Add(new System.Drawing.PointF((float)x, (float)y));
        }

        StrokePoints(context, points, trendline, false);
    }

    /// <summary>
    /// Sums the Y values of the period points that end at index, skipping null or empty points, and
    /// returns the mean of the points actually counted. It returns true, with average 0, only when
    /// every point in the window is missing. Example: period 3 with values 2, empty, 8 gives (2 +
    /// 8) / 2 = 5 and false. Callers must keep index at period - 1 or more so that the window never
    /// starts below 0.
    /// </summary>
    private static bool IsWindowEmpty(int index, int period,
        System.Collections.ArrayList points, out double average)
    {
        double sum = 0d;
        int missing = 0;
        for (int i = index - period + 1; i <= index; i++)
        {
            DataPoint3 point = (DataPoint3)points[i];
            if (point == null || point.IsEmpty())
            {
                missing++;
                continue;
            }

            sum += point.GetY();
        }

        if (period == missing)
        {
            average = 0d;
            return true;
        }

        average = sum / (period - missing);
        return false;
    }

    /// <summary>
    /// Computes the trendline's y at x from its stored coefficients. The layout of each kind
    /// matches what the fit methods return: linear is c0·x + c1, exponential is c1·e^(c0·x),
    /// logarithmic is c0·ln x + c1, power is c1·x^c0, and polynomial has the highest power first.
    /// Kinds not listed return 0.
    /// </summary>
    private static double Evaluate(DataLabel2 trendline, double x)
    {
        double[] coefficients = trendline.GetCoefficients();
        SeriesKind kind = trendline.GetKind();
        switch (kind)
        {
            case SeriesKind.Exponential:
                return coefficients[1] * System.Math.Pow(System.Math.E, coefficients[0] * x);
            case SeriesKind.Linear:
                return coefficients[0] * x + coefficients[1];
            case SeriesKind.Logarithmic:
                // Math.Log returns NaN for negative x and negative infinity for 0, so category
                // positions of 0 or less give no finite value here.
                return coefficients[0] * System.Math.Log(x) + coefficients[1];
            case SeriesKind.Polynomial:
            {
                double result = 0d;
                for (int i = 0; i < coefficients.Length; i++)
                {
                    // Coefficient i multiplies x to the power Length - 1 - i, so the last
                    // coefficient is the constant. Example: coefficients [2, 3, 1] at x = 2 give
                    // 2·4 + 3·2 + 1 = 15.
                    result += coefficients[i] * System.Math.Pow(x, (double)(coefficients.Length - 1 - i));
                }

                return result;
            }
            case SeriesKind.Power:
                return coefficients[1] * System.Math.Pow(x, coefficients[0]);
            default:
                return 0d;
        }
    }

    /// <summary>
    /// Copies the collected points into an array and strokes them with a pen built from the
    /// trendline's line format. smooth selects a curve through the points instead of straight
    /// segments. The pen is disposed when the using block ends.
    /// </summary>
    internal static void StrokePoints(RenderContext2 context, System.Collections.IList points,
        DataLabel2 trendline, bool smooth)
    {
        System.Drawing.PointF[] array = new System.Drawing.PointF[points.Count];
        points.CopyTo(array, 0);
        // With zero points or one point there is nothing to join, so nothing is drawn.
        if (array.Length <= 1)
        {
            return;
        }

        using (System.Drawing.Pen pen = LineRenderer.CreatePen(trendline.GetLineFormat()))
        {
            if (smooth)
            {
                context.DrawCurve(pen, array);
            }
            else
            {
                context.DrawLines(pen, array);
            }
        }
    }

    /// <summary>
    /// Builds parallel arrays of Y values and category positions from the series' data points in
    /// two passes. The first pass counts usable points and the second fills exactly that many
    /// slots. A point is unusable when it is null, empty or excluded. Example: five points with one
    /// empty and one excluded give arrays of length 3, in collection order.
    /// </summary>
    private static void CollectPoints(ChartModel3 series, ChartSeries2 axis,
        out double[] values, out double[] positions)
    {
        int count = series.GetDataPoints().Count;
        for (int i = 0; i < series.GetDataPoints().Count; i++)
        {
            DataPoint3 point = series.GetDataPoints().GetAt(i);
            if (point == null || point.IsEmpty() || point.IsExcluded())
            {
                count--;
            }
        }

        values = new double[count];
        positions = new double[count];
        int index = 0;
        for (int i = 0; i < series.GetDataPoints().Count; i++)
        {
            DataPoint3 point = series.GetDataPoints().GetAt(i);
            if (point == null || point.IsEmpty() || point.IsExcluded())
            {
                continue;
            }

            values[index] = point.GetY();
            positions[index] = point.GetPosition();
            index++;
        }
    }

    /// <summary>
    /// Finds the smallest and largest x value among the points that are neither null nor excluded,
    /// then widens the range by the trendline's backward and forward amounts. Example: x values 1
    /// to 5 with backward 1 and forward 2 give 0 and 7.
    /// </summary>
    private static void GetXRange(ChartModel3 series, DataLabel2 trendline,
        out double minimum, out double maximum)
    {
        // These sentinels are always replaced by the first counted value, so they never survive
        // into the result.
        minimum = 2147483647.0;
        maximum = -2147483648.0;
        DataPointCollection2 points = series.GetDataPoints();
        bool first = true;
        for (int i = 0; i < points.Count; i++)
        {
            if (points.GetPoint(i) == null || points.GetPoint(i).IsExcluded())
            {
                continue;
            }

            double value = points.GetPoint(i).GetXValue();
            if (first)
            {
                minimum = value;
                maximum = value;
                first = false;
            }

            if (value < minimum)
            {
                minimum = value;
            }

            if (value > maximum)
            {
                maximum = value;
            }
        }

        // With no counted points the range collapses to 0..0 before it is widened.
        if (first)
        {
            minimum = 0d;
            maximum = 0d;
        }

        minimum = minimum - trendline.GetBackward();
        maximum = maximum + trendline.GetForward();
    }

    /// <summary>
    /// Coefficients are usable unless the array is null or any entry is NaN. An empty array and
    /// infinite entries both pass this test.
    /// </summary>
    private static bool HasValidCoefficients(double[] coefficients)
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
    /// Fits y = c0·x + c1 with the positions as the single column of the input matrix. With a free
    /// intercept it uses ComputeClusterReport. With a fixed intercept it first subtracts the
    /// intercept from every value, which modifies the caller's array, and uses
    /// ComputeLinearFitReport. Row 0 of the report supplies the coefficients and entry [2][0]
    /// supplies R².
    /// </summary>
    private static double[] FitLinear(double[] values, double[] positions, bool setIntercept,
        double intercept, out double rSquared)
    {
        double[][] matrix = new double[values.Length][];
        for (int i = 0; i < values.Length; i++)
        {
            matrix[i] = new double[] { positions[i] };
        }

        object[][] report;
        if (!setIntercept)
        {
            report = MatrixMath.ComputeClusterReport(values, matrix);
        }
        else
        {
            for (int i = 0; i < values.Length; i++)
            {
                // Example: intercept 2 turns values [5, 7] into [3, 5], so the fit describes the
                // remaining slope.
                values[i] = values[i] - intercept;
            }

            report = MatrixMath.ComputeLinearFitReport(values, matrix);
        }

        double[] coefficients = new double[report[0].Length];
        for (int i = 0; i < coefficients.Length; i++)
        {
            // Report entries are unboxed as double, so they must hold boxed doubles or this cast
            // throws an InvalidCastException.
            coefficients[i] = (double)report[0][i];
            // With a fixed intercept, the last coefficient, which Evaluate uses as the constant,
            // is overwritten with the intercept itself.
            if (i == coefficients.Length - 1 && setIntercept)
            {
                coefficients[i] = intercept;
            }
        }

        rSquared = (double)report[2][0];
        return coefficients;
    }

    /// <summary>
    /// Fits a polynomial using the columns x, x², up to x^order. The order is capped at one less
    /// than the number of points, and the fixed-intercept handling is the same as in FitLinear.
    /// Example: three points with order 4 fit at order 2.
    /// </summary>
    private static double[] FitPolynomial(double[] values, double[] positions, int order,
        bool setIntercept, double intercept, out double rSquared)
    {
        double[][] matrix = new double[positions.Length][];
        if (order > positions.Length - 1)
        {
            order = positions.Length - 1;
        }

        for (int i = 0; i < positions.Length; i++)
        {
            // Each row holds successive powers of its position, each built by multiplying the
            // previous one. Example: x = 3 with order 3 gives [3, 9, 27].
            matrix[i] = new double[order];
            matrix[i][0] = positions[i];
            for (int j = 1; j < order; j++)
            {
                matrix[i][j] = positions[i] * matrix[i][j - 1];
            }
        }

        object[][] report;
        if (!setIntercept)
        {
            report = MatrixMath.ComputeClusterReport(values, matrix);
        }
        else
        {
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = values[i] - intercept;
            }

            report = MatrixMath.ComputeLinearFitReport(values, matrix);
        }

        double[] coefficients = new double[report[0].Length];
        for (int i = 0; i < coefficients.Length; i++)
        {
            coefficients[i] = (double)report[0][i];
            if (i == coefficients.Length - 1 && setIntercept)
            {
                coefficients[i] = intercept;
            }
        }

        // R² is read from the same report entry as in FitLinear.
        rSquared = (double)report[2][0];
        return coefficients;
    }

    /// <summary>
    /// Fits y = b·x^a by fitting ln y = a·ln x + ln b as a straight line. Both arrays are replaced
    /// by their natural logarithms in place. Math.Log gives NaN for negative inputs and negative
    /// infinity for 0, and these values go into the fit.
    /// </summary>
    private static double[] FitPower(double[] values, double[] positions, out double rSquared)
    {
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = System.Math.Log(values[i]);
            positions[i] = System.Math.Log(positions[i]);
        }

        double[] coefficients = FitLinear(values, positions, false, 0d, out rSquared);
        // The fitted constant is ln b, so it is raised back to b. This matches the c1·x^c0 form
        // used by Evaluate.
        coefficients[1] = System.Math.Exp(coefficients[1]);
        return coefficients;
    }

    /// <summary>
    /// Fits y = a·ln x + b as a straight line against the logged positions. Only the positions are
    /// transformed, in place, and the values stay as they are.
    /// </summary>
    private static double[] FitLogarithmic(double[] values, double[] positions, out double rSquared)
    {
        for (int i = 0; i < values.Length; i++)
        {
            positions[i] = System.Math.Log(positions[i]);
        }

        double[] coefficients = FitLinear(values, positions, false, 0d, out rSquared);
        return coefficients;
    }

    /// <summary>
    /// Fits y = b·e^(a·x) by fitting ln y = a·x + ln b as a straight line, logging the values in
    /// place. A fixed intercept is passed to FitLinear as its logarithm, because the fit works in
    /// log space.
    /// </summary>
    private static double[] FitExponential(double[] values, double[] positions, bool setIntercept,
        double intercept, out double rSquared)
    {
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = System.Math.Log(values[i]);
        }

        double logIntercept = 0d;
        if (setIntercept)
        {
            logIntercept = System.Math.Log(intercept);
        }

        double[] coefficients = FitLinear(values, positions, setIntercept, logIntercept, out rSquared);
        // With a free intercept the fitted constant is ln b and is exponentiated back. With a
        // fixed intercept FitLinear left its logarithm there, so the intercept itself is restored.
        if (!setIntercept)
        {
            coefficients[1] = System.Math.Exp(coefficients[1]);
        }
        else
        {
            coefficients[1] = intercept;
        }

        return coefficients;
    }

    /// <summary>
    /// Draws the label of each visible trendline that has valid coefficients, anchored at the
    /// EndPoint recorded during drawing, so it must run after the drawing methods. Custom label
    /// text takes priority. Otherwise an equation line and an R² line are built from parts,
    /// measured, boxed and drawn, with a superscript segment in a smaller font.
    /// </summary>
    internal static void DrawChartLabels(RenderContext2 context, ChartModel3 series)
    {
        // stringKey is passed unchanged to every Strings.b lookup in this method.
        int stringKey = 19;
        bool belowPoint = false;
        // On bar chart kinds the label is centred below the end point. On all other kinds it sits
        // to the left of the end point, centred on it vertically.
        if (series.GetChartKind() == TokenKind.Bar
            || series.GetChartKind() == TokenKind.BarStacked
            || series.GetChartKind() == TokenKind.BarPercentStacked)
        {
            belowPoint = true;
        }

        for (int index = 0; index < series.GetTrendlines().Count; index++)
        {
            DataLabel2 trendline = series.GetTrendlines().GetItem(index);
            if (!trendline.GetLineFormat().IsVisible()
                || !HasValidCoefficients(trendline.GetCoefficients()))
            {
                continue;
            }

            string text = null;
            // Any non-null custom text switches to the custom path. The equation and R² are then
            // not drawn, even when the text is empty and there is no rich text.
            if (trendline.GetDataLabel().GetText() != null)
            {
                text = trendline.GetDataLabel().GetText();
                if (trendline.GetLabel().HasRichText())
                {
                    LabelInfo richLabel = trendline.GetLabel();
                    // A rich text label takes its size from its frame, not from measuring the
                    // text.
                    System.Drawing.Size richSize = new System.Drawing.Size(
                        richLabel.GetFrame().GetWidth(), richLabel.GetFrame().GetHeight());
                    System.Drawing.Rectangle richBounds;
                    // Example: EndPoint (300, 100) with a label of 80 by 20 gives a top-left
                    // corner of (212, 90) to the left of the point. Below the point it gives (260,
                    // 110).
                    if (!belowPoint)
                    {
                        richBounds = new System.Drawing.Rectangle(
                            (int)trendline.EndPoint.X - richSize.Width - 8,
                            (int)trendline.EndPoint.Y - richSize.Height / 2,
                            richSize.Width, richSize.Height);
                    }
                    else
                    {
                        richBounds = new System.Drawing.Rectangle(
                            (int)trendline.EndPoint.X - richSize.Width / 2,
                            (int)trendline.EndPoint.Y + 10,
                            richSize.Width, richSize.Height);
                    }

                    // The frame is given the requested bounds and laid out. The area actually
                    // drawn is then read back from the frame's resulting Bounds.
                    richLabel.GetFrame().RequestedBounds = new System.Drawing.Rectangle(
                        richBounds.X, richBounds.Y, richBounds.Width, richBounds.Height);
                    richLabel.GetFrame().UpdateLayout();
                    System.Drawing.RectangleF richArea = new System.Drawing.RectangleF(
                        (float)richLabel.GetFrame().Bounds.X, (float)richLabel.GetFrame().Bounds.Y,
                        (float)richLabel.GetFrame().GetWidth(), (float)richLabel.GetFrame().Bounds.Height);
                    DrawRichLabel(context, richArea, richLabel);
                }
                else if (text != "")
                {
                    LabelInfo label = trendline.GetLabel();
                    System.Drawing.SizeF layoutSize = new System.Drawing.SizeF(
                        (float)trendline.GetLabelLayout().GetWidth(),
                        (float)trendline.GetLabelLayout().GetHeight());
                    // Plain text is measured with the label's rotation, font and alignments inside
                    // the size taken from the label layout.
                    System.Drawing.Size textSize = TextMeasurer.MeasureText(context, text,
                        label.GetRotation(), label.GetFrame().GetFont(), layoutSize,
                        label.GetHorizontalAlignment(), label.GetVerticalAlignment());
                    System.Drawing.Rectangle textBounds;
                    if (!belowPoint)
                    {
                        textBounds = new System.Drawing.Rectangle(
                            (int)trendline.EndPoint.X - textSize.Width - 8,
                            (int)trendline.EndPoint.Y - textSize.Height / 2,
                            textSize.Width, textSize.Height);
                    }
                    else
                    {
                        textBounds = new System.Drawing.Rectangle(
                            (int)trendline.EndPoint.X - textSize.Width / 2,
                            (int)trendline.EndPoint.Y + 10,
                            textSize.Width, textSize.Height);
                    }

                    label.GetFrame().RequestedBounds = new System.Drawing.Rectangle(
                        textBounds.X, textBounds.Y, textBounds.Width, textBounds.Height);
                    label.GetFrame().UpdateLayout();
                    System.Drawing.RectangleF textArea = new System.Drawing.RectangleF(
                        (float)label.GetFrame().Bounds.X, (float)label.GetFrame().Bounds.Y,
                        (float)label.GetFrame().Bounds.Width, (float)label.GetFrame().Bounds.Height);
                    // ApplyLayout adjusts the area from the trendline's label layout before the
                    // box and the text are drawn.
                    TextFormatter.ApplyLayout(ref textArea, trendline.GetLabelLayout());
                    System.Drawing.RectangleF boxArea = textArea;
                    // The background box extends 4 pixels above and below the text, but not
                    // sideways.
                    boxArea.Inflate(0f, 4f);
                    BrushFactory.FillRectangle(context, boxArea, label.GetFrame().GetFill());
                    LineRenderer.DrawRectangle(context, boxArea, label.GetFrame().GetBorder());
                    TextFormatter.DrawText(context, label, System.Drawing.Rectangle.Round(textArea),
                        text, label.GetRotation(), label.GetFrame().GetFont(),
                        label.GetFrame().GetColor(), label.GetHorizontalAlignment(),
                        label.GetVerticalAlignment());
                }

                continue;
            }

            // Equation parts are drawn in sequence: index 0 in the normal font, index 1 raised in
            // the small font, and index 2 back in the normal font. R² parts follow the same
            // three-slot pattern.
            System.Collections.ArrayList equation = new System.Collections.ArrayList();
            System.Collections.ArrayList rSquaredParts = new System.Collections.ArrayList();
            if (trendline.DisplayEquation())
            {
                double[] coefficients = trendline.GetCoefficients();
                // terms[i] is the formatted text of coefficients[i].
                string[] terms = FormatCoefficients(series.GetChart(), trendline.GetCoefficients(), trendline);
                // A polynomial with fewer than three coefficients is labelled as linear, because
                // the polynomial branch reads coefficients[2].
                SeriesKind kind = trendline.GetKind() == SeriesKind.Polynomial && coefficients.Length < 3 ? SeriesKind.Linear : trendline.GetKind();
                switch (kind)
                {
                    // Exponential produces two parts: a base that carries c1, then a superscript
                    // that carries c0. For each coefficient a sign piece is added when it is
                    // negative, and a coefficient of magnitude exactly 1 is replaced by a fixed
                    // piece instead of its formatted term.
                    case SeriesKind.Exponential:
                        text = Strings.b("", stringKey);
                        if (coefficients[1] < 0d)
                        {
                            text += Strings.b("", stringKey);
                        }

                        if (System.Math.Abs(coefficients[1]) != 1d)
                        {
                            text = string.Concat(text, terms[1], Strings.b("", stringKey));
                        }
                        else
                        {
                            text += Strings.b("", stringKey);
                        }

                        equation.Add(text);
                        text = "";
                        if (coefficients[0] < 0d)
                        {
                            text += Strings.b("", stringKey);
                        }

                        if (System.Math.Abs(coefficients[0]) != 1d)
                        {
                            text = string.Concat(text, terms[0], Strings.b("", stringKey));
                        }
                        else
                        {
                            text += Strings.b("", stringKey);
                        }

                        equation.Add(text);
                        break;
                    // Linear produces one part holding the slope term, followed by the constant. A
                    // zero constant is left out, and otherwise it is preceded by a sign piece
                    // chosen by its sign.
                    case SeriesKind.Linear:
                        text = Strings.b("", stringKey);
                        if (coefficients[0] < 0d)
                        {
                            text += Strings.b("", stringKey);
                        }

                        if (System.Math.Abs(coefficients[0]) != 1d)
                        {
                            text = string.Concat(text, terms[0], Strings.b("", stringKey));
                        }
                        else
                        {
                            text += Strings.b("", stringKey);
                        }

                        if (coefficients[1] != 0d)
                        {
                            if (coefficients[1] > 0d)
                            {
                                text += Strings.b("", stringKey);
                            }
                            else if (coefficients[1] < 0d)
                            {
                                text += Strings.b("", stringKey);
                            }

                            text += terms[1];
                        }

                        equation.Add(text);
                        break;
                    case SeriesKind.Logarithmic:
                        text = Strings.b("", stringKey);
                        if (coefficients[0] < 0d)
                        {
                            text += Strings.b("", stringKey);
                        }

                        if (System.Math.Abs(coefficients[0]) != 1d)
                        {
                            text = string.Concat(text, terms[0], Strings.b("", stringKey));
                        }
                        else
                        {
                            text += Strings.b("", stringKey);
                        }

                        if (coefficients[1] != 0d)
                        {
                            if (coefficients[1] > 0d)
                            {
                                text += Strings.b("", stringKey);
                            }
                            else if (coefficients[1] < 0d)
                            {
                                text += Strings.b("", stringKey);
                            }

                            text += terms[1];
                            equation.Add(text);
                        }

                        break;
                    // Polynomial emits the leading c0 term and a fixed superscript piece only when
                    // c0 is nonzero. The c1 and c2 terms then form one more part, each left out
                    // when it is zero. When c0 is 0 the equation is a single part.
                    case SeriesKind.Polynomial:
                        text = Strings.b("", stringKey);
                        if (coefficients[0] != 0d)
                        {
                            if (coefficients[0] < 0d)
                            {
                                text += Strings.b("", stringKey);
                            }

                            if (System.Math.Abs(coefficients[0]) != 1d)
                            {
                                text = string.Concat(text, terms[0], Strings.b("", stringKey));
                            }
                            else
                            {
                                text += Strings.b("", stringKey);
                            }

                            equation.Add(text);
                            equation.Add(Strings.b("", stringKey));
                        }

                        text = "";
                        if (coefficients[1] != 0d)
                        {
                            if (coefficients[1] < 0d)
                            {
                                text += Strings.b("", stringKey);
                            }
                            else
                            {
                                text += Strings.b("", stringKey);
                            }

                            if (System.Math.Abs(coefficients[1]) != 1d)
                            {
                                text = string.Concat(text, terms[1], Strings.b("", stringKey));
                            }
                            else
                            {
                                text += Strings.b("", stringKey);
                            }
                        }

                        if (coefficients[2] != 0d)
                        {
                            if (coefficients[2] > 0d)
                            {
                                text += Strings.b("", stringKey);
                            }
                            else if (coefficients[2] < 0d)
                            {
                                text += Strings.b("", stringKey);
                            }

                            text += terms[2];
                        }

                        equation.Add(text);
                        break;
                    // Power mirrors exponential, with c1 in the base and c0 in the superscript.
                    // The exponent's formatted term is always printed, even when its magnitude is
                    // 1.
                    case SeriesKind.Power:
                        text = Strings.b("", stringKey);
                        if (coefficients[1] < 0d)
                        {
                            text += Strings.b("", stringKey);
                        }

                        if (System.Math.Abs(coefficients[1]) != 1d)
                        {
                            text = string.Concat(text, terms[1], Strings.b("", stringKey));
                        }
                        else
                        {
                            text += Strings.b("", stringKey);
                        }

                        equation.Add(text);
                        text = "";
                        if (coefficients[0] < 0d)
                        {
                            text += Strings.b("", stringKey);
                        }

                        text += terms[0];
                        equation.Add(text);
                        break;
                    default:
                        break;
                }
            }

            // The R² line always has three parts: a prefix, a small raised piece, and the
            // formatted value.
            if (trendline.DisplayRSquared())
            {
                text = "";
                text += Strings.b("", stringKey);
                rSquaredParts.Add(text);
                rSquaredParts.Add(Strings.b("", stringKey));
                bool useDefaultFormat = true;
                string numberFormat = Strings.b("", stringKey);
                // A non-empty number format on the data label replaces the default. A format that
                // matches a fixed string once lower-cased is treated as the default again.
                if (trendline.GetDataLabel().GetNumberFormat() != "")
                {
                    numberFormat = trendline.GetDataLabel().GetNumberFormat();
                    useDefaultFormat = false;
                    if (numberFormat.ToLower().Equals(Strings.b("", stringKey)))
                    {
                        numberFormat = Strings.b("", stringKey);
                        useDefaultFormat = true;
                    }
                }

                text = Strings.b("", stringKey);
                string formatted = NumberFormatter.FormatWithEvaluator(
                    series.GetChart().GetWorkbook(), (object)trendline.GetRSquared(), numberFormat);
                // With the default format, trailing zeros are trimmed. When the formatted value
                // reads as 0, the raw R² is formatted again with another format, split at 'E', and
                // the mantissa is trimmed before the exponent digits are appended.
                if (useDefaultFormat)
                {
                    // double.Parse uses the current culture, the same culture whose decimal
                    // separator TrimZeros strips.
                    if (double.Parse(formatted) != 0d)
                    {
                        formatted = TrimZeros(formatted);
                    }
                    else
                    {
                        double rSquared = trendline.GetRSquared();
                        formatted = rSquared.ToString(Strings.b("", stringKey));
                        string[] parts = formatted.Split(new char[] { 'E' });
                        if (parts.Length > 1)
                        {
                            formatted = string.Concat(TrimZeros(parts[0]), Strings.b("", stringKey));
                            for (int i = 1; i < parts.Length; i++)
                            {
                                formatted += parts[i];
                            }
                        }
                    }
                }

                text += formatted;
                rSquaredParts.Add(text);
            }

            string equationText = "";
            for (int i = 0; i < equation.Count; i++)
            {
                equationText += (string)equation[i];
            }

            string rSquaredText = "";
            for (int i = 0; i < rSquaredParts.Count; i++)
            {
                rSquaredText += (string)rSquaredParts[i];
            }

            // A trendline with neither an equation nor R² to show draws no label at all.
            if (equationText == "" && rSquaredText == "")
            {
                continue;
            }

            LabelInfo info = trendline.GetLabel();
            // The superscript font is 70% of the label font size. Example: 10 pt gives 7 pt.
            System.Drawing.Font smallFont = new System.Drawing.Font(
                info.GetTextStyle().GetFont().FontFamily,
                info.GetTextStyle().GetFont().Size * 0.7f);
            System.Drawing.SizeF equationSize = new System.Drawing.SizeF(0f, 0f);
            if (equation.Count > 0)
            {
                // A single-part equation is measured as one string. With several parts the widths
                // are summed, and the height is taken from the base part alone.
                if (equation.Count == 1)
                {
                    equationSize = TextMeasurer.MeasureString(context, equationText,
                        info.GetTextStyle().GetFont());
                }
                else
                {
                    System.Drawing.SizeF part = TextMeasurer.MeasureString(context,
                        (string)equation[0], info.GetTextStyle().GetFont());
                    equationSize.Width += part.Width;
                    equationSize.Height += part.Height;
                    part = TextMeasurer.MeasureString(context, (string)equation[1], smallFont);
                    equationSize.Width += part.Width;
                    if (equation.Count > 2)
                    {
                        part = TextMeasurer.MeasureString(context, (string)equation[2],
                            info.GetTextStyle().GetFont());
                        equationSize.Width += part.Width;
                    }
                }
            }

            System.Drawing.SizeF rSquaredSize = new System.Drawing.SizeF(0f, 0f);
            if (rSquaredParts.Count > 0)
            {
                System.Drawing.SizeF part = TextMeasurer.MeasureString(context,
                    (string)rSquaredParts[0], info.GetTextStyle().GetFont());
                rSquaredSize.Width += part.Width;
                rSquaredSize.Height += part.Height;
                part = TextMeasurer.MeasureString(context, (string)rSquaredParts[1], smallFont);
                rSquaredSize.Width += part.Width;
                part = TextMeasurer.MeasureString(context, (string)rSquaredParts[2],
                    info.GetTextStyle().GetFont());
                rSquaredSize.Width += part.Width;
            }

            // The raised parts sit a quarter of the line height higher. Example: a 16-pixel line
            // is raised 4 pixels, and the block grows by those 4 pixels when a superscript is
            // present.
            float equationRise = equationSize.Height / 4f;
            if (equation.Count > 1)
            {
                equationSize.Height += equationRise;
            }

            float rSquaredRise = rSquaredSize.Height / 4f;
            if (equation.Count > 1)
            {
                rSquaredSize.Height += rSquaredRise;
            }

            // The box is as wide as the wider line and as tall as both lines together.
            float width;
            if (equationSize.Width > rSquaredSize.Width)
            {
                width = equationSize.Width;
            }
            else
            {
                width = rSquaredSize.Width;
            }

            float height = equationSize.Height + rSquaredSize.Height;
            System.Drawing.RectangleF labelArea;
            // Placement follows the same rule as custom text: 8 pixels to the left and centred
            // vertically, or centred and 10 pixels below on bar kinds.
            if (!belowPoint)
            {
                labelArea = new System.Drawing.RectangleF(trendline.EndPoint.X - width - 8f,
                    trendline.EndPoint.Y - height / 2f, width, height);
            }
            else
            {
                labelArea = new System.Drawing.RectangleF(trendline.EndPoint.X - width / 2f,
                    trendline.EndPoint.Y + 10f, width, height);
            }

            info.GetFrame().RequestedBounds = System.Drawing.Rectangle.Round(labelArea);
            info.GetFrame().UpdateLayout();
            // The frame's laid-out Bounds is converted through PathConverter to a RectangleF, then
            // adjusted by the label layout.
            System.Drawing.RectangleF textBox = PathConverter.ToRectangleF(
                PathConverter.FromRectangle(info.GetFrame().Bounds));
            TextFormatter.ApplyLayout(ref textBox, trendline.GetLabelLayout());
            System.Drawing.RectangleF frameArea = PathConverter.ToRectangleF(textBox);
            // The drawn box extends 2 pixels on each side and 4 pixels above and below the text
            // area.
            frameArea.Inflate(2f, 4f);
            BrushFactory.FillRectangle(context, frameArea, info.GetFrame().GetFill());
            LineRenderer.DrawRectangle(context, frameArea, info.GetFrame().GetBorder());
            System.Drawing.PointF location = textBox.Location;
            float equationIndent = 0f;
            float rSquaredIndent = 0f;
            if (!(equationSize.Width > rSquaredSize.Width))
            {
                equationIndent = (rSquaredSize.Width - equationSize.Width) / 2f;
            }
            else
            {
                rSquaredIndent = (equationSize.Width - rSquaredSize.Width) / 2f;
            }

            if (equation.Count > 0)
            {
                if (equation.Count == 1)
                {
                    context.DrawString(equationText, info.GetFrame().GetFont(),
                        new System.Drawing.SolidBrush(info.GetFrame().GetColor()), location);
                }
                else
                {
                    // The base part is drawn lowered by the rise, the superscript at the original
                    // top, and the remainder lowered again, each starting where the previous
                    // part's measured width ends.
                    location.X += equationIndent;
                    location.Y += equationRise;
                    string baseText = (string)equation[0];
                    context.DrawString(baseText, info.GetFrame().GetFont(),
                        new System.Drawing.SolidBrush(info.GetFrame().GetColor()), location);
                    System.Drawing.SizeF measured = TextMeasurer.MeasureString(context, baseText,
                        info.GetFrame().GetFont());
                    location.X += measured.Width;
                    location.Y -= equationRise;
                    string exponent = (string)equation[1];
                    context.DrawString(exponent, smallFont,
                        new System.Drawing.SolidBrush(info.GetFrame().GetColor()), location);
                    if (equation.Count > 2)
                    {
                        measured = TextMeasurer.MeasureString(context, exponent, smallFont);
                        location.X += measured.Width;
                        location.Y += equationRise;
                        string rest = (string)equation[2];
                        context.DrawString(rest, info.GetFrame().GetFont(),
                            new System.Drawing.SolidBrush(info.GetFrame().GetColor()), location);
                    }
                }
            }

            if (rSquaredParts.Count > 0)
            {
                // The R² line starts at the left of the text box, directly below the equation
                // block's height, and uses the same lowered-base and raised-superscript pattern.
                location.X = textBox.X;
                location.Y = textBox.Y + equationSize.Height;
                location.X += rSquaredIndent;
                location.Y += rSquaredRise;
                string baseText = (string)rSquaredParts[0];
                context.DrawString(baseText, info.GetFrame().GetFont(),
                    new System.Drawing.SolidBrush(info.GetFrame().GetColor()), location);
                System.Drawing.SizeF measured = TextMeasurer.MeasureString(context, baseText,
                    info.GetFrame().GetFont());
                location.X += measured.Width;
                location.Y -= rSquaredRise;
                string exponent = (string)rSquaredParts[1];
                context.DrawString(exponent, smallFont,
                    new System.Drawing.SolidBrush(info.GetFrame().GetColor()), location);
                if (rSquaredParts.Count > 2)
                {
                    measured = TextMeasurer.MeasureString(context, exponent, smallFont);
                    location.X += measured.Width;
                    location.Y += rSquaredRise;
                    string value = (string)rSquaredParts[2];
                    context.DrawString(value, info.GetFrame().GetFont(),
                        new System.Drawing.SolidBrush(info.GetFrame().GetColor()), location);
                }
            }
        }
    }

    /// <summary>
    /// Draws a rich text label in the given area, mapping the label's horizontal and vertical
    /// alignments to string alignments and handing the rich text and frame font to a LabelBox.
    /// </summary>
    private static void DrawRichLabel(RenderContext2 context, System.Drawing.RectangleF area,
        LabelInfo label)
    {
        StringAlignmentPair alignment = new StringAlignmentPair();
        alignment.Horizontal = TextMeasurer.ToStringAlignment(label.GetHorizontalAlignment());
        alignment.Vertical = TextMeasurer.ToStringAlignment(label.GetVerticalAlignment());
        LabelBox box = new LabelBox(area, alignment, label.GetRichText(),
            label.GetFrame().GetFont());
        box.Draw(context);
    }

    /// <summary>
    /// Strips trailing '0' characters and the current culture's decimal separator from the end of
    /// the text. Null or empty text returns an empty string. Example: with '.' as separator,
    /// "0.9500" becomes "0.95" and "1.000" becomes "1".
    /// </summary>
    private static string TrimZeros(string text)
    {
        if (text == null || text == "")
        {
            return "";
        }

        char separator = System.Convert.ToChar(
            System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int end = text.Length - 1;
        char current = text[end];
        while (current == '0' || current == separator)
        {
            end--;
            // When every character is stripped the loop stops at -1, and Substring returns an
            // empty string.
            if (end < 0)
            {
                break;
            }

            current = text[end];
        }

        return text.Substring(0, end + 1);
    }
}
