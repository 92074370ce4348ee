/*
 * Fits chart trendlines to series data and draws them, with their equation and R² labels, onto a
 * plot area. ComputeTrendlines runs first: it gathers each series' X and Y values, fits a linear,
 * polynomial, power, logarithmic or exponential model, and stores the coefficients and R² on each
 * trendline. The draw methods then turn those coefficients into pixels through Evaluate and record
 * each line's EndPoint. Column-style layouts map values to plot height, and bar layouts map them
 * to plot width. DrawTrendlineLabels must run after drawing, because it anchors each label box to
 * that stored EndPoint.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartRenderer2 {
    /// <summary>
    /// Fills in coefficients and R² for every trendline of every series. A moving average has no
    /// case in the switch, so it keeps its coefficients but still gets SetRSquared(0).
    /// </summary>
    internal static void ComputeTrendlines(ChartModel chart) {
        foreach (ChartSeries2 series in chart.GetSeriesCollection()) {
            if (series.GetTrendlines().Count == 0) {
                continue;
            }
            AxisScale2 categoryAxis = series.IsPrimary() ? chart.GetPrimaryCategoryAxis() : chart.GetSecondaryCategoryAxis();
            for (int i = 0; i < series.GetTrendlines().Count; i++) {
                double[] yValues;
                double[] xValues;
                // Values are collected again for each trendline because FitPower, FitLogarithmic,
                // FitExponential and the fixed-intercept branches of FitLinear and FitPolynomial
                // overwrite the arrays in place. Sharing the arrays would feed one fit's
                // transformed data into the next.
                CollectValues(series, categoryAxis, out yValues, out xValues);
                double rSquared = 0d;
                CellReference trendline = series.GetTrendlines().GetItem(i);
                // Hidden trendlines, and series with fewer than two non-empty points, are skipped
                // before SetRSquared, so their earlier coefficients and R² stay as they were. The
                // draw methods then rely on HasValidCoefficients to decide whether anything is
                // drawn.
                if (!trendline.GetLine().IsVisible() || xValues.Length < 2 || yValues.Length < 2) {
                    continue;
                }
                switch (trendline.GetKind()) {
                    case SixKind.Polynomial:
                        trendline.SetCoefficients(FitPolynomial(yValues, xValues, trendline.GetOrder(), trendline.HasIntercept(), trendline.GetIntercept(), out rSquared));
                        break;
                    case SixKind.Linear:
                        trendline.SetCoefficients(FitLinear(yValues, xValues, trendline.HasIntercept(), trendline.GetIntercept(), out rSquared));
                        break;
                    case SixKind.Power:
                        trendline.SetCoefficients(FitPower(yValues, xValues, out rSquared));
                        break;
                    case SixKind.Logarithmic:
                        trendline.SetCoefficients(FitLogarithmic(yValues, xValues, out rSquared));
                        break;
                    case SixKind.Exponential:
                        trendline.SetCoefficients(FitExponential(yValues, xValues, trendline.HasIntercept(), trendline.GetIntercept(), out rSquared));
                        break;
                }
                trendline.SetRSquared(rSquared);
            }
        }
    }

    /// <summary>
    /// Draws each visible trendline of a series on a column-oriented plot, where categories run
    /// left to right and values rise or fall from baseline. baseline is the pixel Y at which a
    /// fitted value equals crossValue. Trendlines with null coefficients, or with any NaN
    /// coefficient, are skipped; this covers fits that ComputeTrendlines never reached and fits
    /// whose logarithms produced NaN.
    /// </summary>
    internal static void DrawTrendlines(RenderContext3 context, ChartSeries2 series, Rectangle plotArea, float baseline, double crossValue) {
        if (MathHelper3.IsEmpty(plotArea)) {
            return;
        }
        for (int i = 0; i < series.GetTrendlines().Count; i++) {
            CellReference trendline = series.GetTrendlines().GetItem(i);
            if (!trendline.GetLine().IsVisible() || !HasValidCoefficients(trendline.GetCoefficients())) {
                continue;
            }
            switch (trendline.GetKind()) {
                case SixKind.Exponential:
                case SixKind.Logarithmic:
                case SixKind.Polynomial:
                case SixKind.Power:
                    DrawCurveTrendline(context, series, plotArea, baseline, crossValue, trendline);
                    break;
                case SixKind.Linear:
                    DrawLinearTrendline(context, series, plotArea, baseline, crossValue, trendline);
                    break;
                case SixKind.MovingAverage:
                    DrawMovingAverage(context, series, plotArea, baseline, crossValue, trendline);
                    break;
            }
        }
    }

    /// <summary>
    /// Draws a straight segment between the fitted values at the two ends of the extended X range,
    /// so only two points are evaluated. When categories sit between tick marks, or the chart has
    /// any column series, the span gets one extra unit and the positions shift by half a unit.
    /// </summary>
    private static void DrawLinearTrendline(RenderContext3 context, ChartSeries2 series, Rectangle plotArea, float baseline, double crossValue, CellReference trendline) {
        if (!trendline.GetLine().IsVisible()) {
            return;
        }
        ChartModel chart = series.GetChart();
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        // Any axis group other than Secondary uses the primary axes.
        if (series.GetAxisGroup() != AxisGroup.Secondary) {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        } else {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }
        double minX;
        double maxX;
        GetXRange(series, trendline, out minX, out maxX);
        // For logarithmic axes, the axis limits and crossValue are moved into log space, so the
        // offsets below are computed in the same space as the limits.
        double minValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        double maxValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        crossValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(crossValue) : crossValue;
        double unit = categoryAxis.IsLogarithmic() ? categoryAxis.ToLogScale(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
        double maxCategory = categoryAxis.IsLogarithmic() ? categoryAxis.ToLogScale(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
        double minCategory = categoryAxis.IsLogarithmic() ? categoryAxis.ToLogScale(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
        // On date axes, the major unit is replaced by its length converted from the axis base unit
        // into days, using the chart's date system.
        if (categoryAxis.GetCategoryType() == LabelPosition.Date) {
            unit = ChartLabelLayout.ConvertTimeSpan(PairedIndex.Days, categoryAxis.GetBaseUnit(), (int)categoryAxis.GetMajorUnit(), 0, series.GetChart().GetDateSystem());
        }
        double span;
        double start;
        double end;
        // Example: categories 1 to 5, unit 1, minX 1, maxX 5, width 500. Between categories, span
        // is 5, start 0.5, end 4.5 and scale 100 pixels per unit, so the line runs from 50 to 450
        // pixels past Left. On tick marks, span is 4, start 0, end 4 and scale 125, so it runs
        // from 0 to 500.
        if (categoryAxis.IsBetweenCategories() || chart.HasColumnSeries()) {
            span = maxCategory - minCategory + unit;
            start = minX - minCategory + unit / 2d;
            end = maxX - minCategory + unit - unit / 2d;
        } else {
            span = maxCategory - minCategory;
            start = minX - minCategory;
            end = maxX - minCategory;
        }
        double scale = plotArea.Width / span;
        double x1 = start * scale;
        // A reversed category axis measures from Right towards Left instead.
        x1 = !categoryAxis.IsReversed() ? plotArea.Left + x1 : plotArea.Right - x1;
        double y1 = baseline;
        // The vertical offset is the fitted value's distance from crossValue, as a fraction of the
        // value-axis range, times the plot height. Example: axis 0 to 10, height 200, crossValue 0
        // and a fitted value of 5 give 100 pixels. The offset is subtracted from baseline (moving
        // up) unless the value axis is reversed.
        double startOffset = (Evaluate(trendline, minX) - crossValue) / (maxValue - minValue) * plotArea.Height;
        if (valueAxis.IsReversed()) {
            y1 += startOffset;
        } else {
            y1 -= startOffset;
        }
        double x2 = end * scale;
        x2 = !categoryAxis.IsReversed() ? plotArea.Left + x2 : plotArea.Right - x2;
        double y2 = baseline;
        double endOffset = (Evaluate(trendline, maxX) - crossValue) / (maxValue - minValue) * plotArea.Height;
        if (valueAxis.IsReversed()) {
            y2 += endOffset;
        } else {
            y2 -= endOffset;
        }
        // The current smoothing mode is saved and restored around the draw. Antialiasing is
        // switched on only when the end points differ by more than one pixel vertically; otherwise
        // the mode already set is used.
        SmoothingMode smoothing = context.GetSmoothingMode();
        if (Math.Abs(y2 - y1) > 1d) {
            context.SetSmoothingMode(SmoothingMode.AntiAlias);
        }
        trendline.GetLine().DrawLine((float)x1, (float)y1, (float)x2, (float)y2);
        context.SetSmoothingMode(smoothing);
        // EndPoint is the maxX end in pixels; DrawTrendlineLabels anchors the label box to it.
        trendline.EndPoint = new PointF((float)x2, (float)y2);
    }

    /// <summary>
    /// Samples the fitted curve along the category axis and draws the samples as a smoothed curve.
    /// It is used for the exponential, logarithmic, polynomial and power kinds, all of which are
    /// evaluated through Evaluate.
    /// </summary>
    private static void DrawCurveTrendline(RenderContext3 context, ChartSeries2 series, Rectangle plotArea, float baseline, double crossValue, CellReference trendline) {
        if (!trendline.GetLine().IsVisible()) {
            return;
        }
        ChartModel chart = series.GetChart();
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        if (series.GetAxisGroup() != AxisGroup.Secondary) {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        } else {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }
        double minValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        double maxValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        crossValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(crossValue) : crossValue;
        double minX;
        double maxX;
        GetXRange(series, trendline, out minX, out maxX);
        double unit = categoryAxis.IsLogarithmic() ? categoryAxis.ToLogScale(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
        double maxCategory = categoryAxis.IsLogarithmic() ? categoryAxis.ToLogScale(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
        double minCategory = categoryAxis.IsLogarithmic() ? categoryAxis.ToLogScale(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
        if (categoryAxis.GetCategoryType() == LabelPosition.Date) {
            unit = ChartLabelLayout.ConvertTimeSpan(PairedIndex.Days, categoryAxis.GetBaseUnit(), (int)categoryAxis.GetMajorUnit(), 0, series.GetChart().GetDateSystem());
        }
        double span;
        if (categoryAxis.IsBetweenCategories() || chart.HasColumnSeries()) {
            span = maxCategory - minCategory + unit;
        } else {
            span = maxCategory - minCategory;
        }
        ArrayList points = new ArrayList();
        // step is the category distance covered by one pixel, which gives about one sample per
        // pixel column: a span of 5 over 500 pixels samples every 0.01. Sampling is clamped to the
        // axis minimum and maximum, even when a forward or backward extension pushes minX or maxX
        // past them.
        double step = span / plotArea.Width;
        double start = minX < minCategory ? minCategory : minX;
        double end = maxX > maxCategory ? maxCategory : maxX;
        // x advances by repeated floating-point addition, so the last sample can fall slightly
        // short of end. That last sample becomes EndPoint.
        for (double x = start; x <= end; x += step) {
            double px;
            if (categoryAxis.IsBetweenCategories() || chart.HasColumnSeries()) {
                // Same mapping as DrawLinearTrendline, with a half-unit shift when categories are
                // between tick marks or column series exist.
                px = (x - minCategory + unit / 2d) * plotArea.Width / span;
            } else {
                px = (x - minCategory) * plotArea.Width / span;
            }
            px = !categoryAxis.IsReversed() ? plotArea.Left + px : plotArea.Right - px;
            double py = baseline;
            double offset = (Evaluate(trendline, x) - crossValue) / (maxValue - minValue) * plotArea.Height;
            if (valueAxis.IsReversed()) {
                py += offset;
            } else {
                py -= offset;
            }
            points.Add(new PointF((float)px, (float)py));
        }
        // With smooth set to true, DrawPoints joins the samples with a cardinal spline, and fewer
        // than two samples draw nothing. EndPoint is updated only when at least one sample exists;
        // otherwise it keeps its previous value.
        DrawPoints(context, points, trendline, true);
        if (points.Count > 0) {
            trendline.EndPoint = (PointF)points[points.Count - 1];
        }
    }

    /// <summary>
    /// Plots a trailing moving average of the series' Y values as straight segments. It reads the
    /// data points directly instead of coefficients, takes each point's own X value for the
    /// horizontal position, and leaves EndPoint unchanged.
    /// </summary>
    private static void DrawMovingAverage(RenderContext3 context, ChartSeries2 series, Rectangle plotArea, float baseline, double crossValue, CellReference trendline) {
        if (!trendline.GetLine().IsVisible()) {
            return;
        }
        ChartModel chart = series.GetChart();
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        if (series.GetAxisGroup() != AxisGroup.Secondary) {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        } else {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }
        double minValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        double maxValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        crossValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(crossValue) : crossValue;
        double unit = categoryAxis.IsLogarithmic() ? categoryAxis.ToLogScale(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
        double maxCategory = categoryAxis.IsLogarithmic() ? categoryAxis.ToLogScale(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
        double minCategory = categoryAxis.IsLogarithmic() ? categoryAxis.ToLogScale(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
        if (categoryAxis.GetCategoryType() == LabelPosition.Date) {
            unit = ChartLabelLayout.ConvertTimeSpan(PairedIndex.Days, categoryAxis.GetBaseUnit(), (int)categoryAxis.GetMajorUnit(), 0, series.GetChart().GetDateSystem());
        }
        double span;
        if (categoryAxis.IsBetweenCategories() || chart.HasColumnSeries()) {
            span = maxCategory - minCategory + unit;
        } else {
            span = maxCategory - minCategory;
        }
        double scale = plotArea.Width / span;
        ArrayList points = new ArrayList();
        DataPointCollection2 dataPoints = series.GetDataPoints();
        ArrayList values = dataPoints.ToArrayList();
        // Iteration starts at period - 1, so the first window already holds period points.
        // Example: period 3 over five points draws averages at indices 2, 3 and 4, each over the
        // current point and the two before it.
        for (int i = trendline.GetPeriod() - 1; i < values.Count; i++) {
            DataPoint point = (DataPoint)values[i];
            double average;
            // A window in which every point is null or empty produces no vertex, so the polyline
            // joins the neighbouring averages across the gap.
            if (IsWindowEmpty(i, trendline.GetPeriod(), values, out average)) {
                continue;
            }
            double px;
            if (categoryAxis.IsBetweenCategories() || chart.HasColumnSeries()) {
                px = (point.GetXValue() - minCategory + unit / 2d) * scale;
            } else {
                px = (point.GetXValue() - minCategory) * scale;
            }
            px = !categoryAxis.IsReversed() ? plotArea.Left + px : plotArea.Right - px;
            double py = baseline;
            double offset = (average - crossValue) / (maxValue - minValue) * plotArea.Height;
            if (valueAxis.IsReversed()) {
                py += offset;
            } else {
                py -= offset;
            }
            points.Add(new PointF((float)px, (float)py));
        }
        // With smooth set to false, the averages are joined with straight line segments.
        DrawPoints(context, points, trendline, false);
    }

    /// <summary>
    /// Counterpart of DrawTrendlines for bar layouts, where categories run along the vertical axis
    /// and values extend horizontally from baseline, which here is a pixel X position. The same
    /// skipping rules apply: hidden lines and null or NaN coefficients are not drawn.
    /// </summary>
    internal static void DrawBarTrendlines(RenderContext3 context, ChartSeries2 series, Rectangle plotArea, float baseline, double crossValue) {
        if (MathHelper3.IsEmpty(plotArea)) {
            return;
        }
        for (int i = 0; i < series.GetTrendlines().Count; i++) {
            CellReference trendline = series.GetTrendlines().GetItem(i);
            if (!trendline.GetLine().IsVisible() || !HasValidCoefficients(trendline.GetCoefficients())) {
                continue;
            }
            switch (trendline.GetKind()) {
                case SixKind.Exponential:
                case SixKind.Logarithmic:
                case SixKind.Polynomial:
                case SixKind.Power:
                    DrawCurveBarTrendline(context, series, plotArea, baseline, crossValue, trendline);
                    break;
                case SixKind.Linear:
                    DrawLinearBarTrendline(context, series, plotArea, baseline, crossValue, trendline);
                    break;
                case SixKind.MovingAverage:
                    DrawMovingAverageBar(context, series, plotArea, baseline, crossValue, trendline);
                    break;
            }
        }
    }

    /// <summary>
    /// Uses the same span and start/end arithmetic as DrawLinearTrendline with the axes swapped:
    /// category positions are scaled by plot height and value offsets by plot width.
    /// </summary>
    private static void DrawLinearBarTrendline(RenderContext3 context, ChartSeries2 series, Rectangle plotArea, float baseline, double crossValue, CellReference trendline) {
        if (!trendline.GetLine().IsVisible()) {
            return;
        }
        ChartModel chart = series.GetChart();
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        if (series.GetAxisGroup() != AxisGroup.Secondary) {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        } else {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }
        double minX;
        double maxX;
        GetXRange(series, trendline, out minX, out maxX);
        double minValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        double maxValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        crossValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(crossValue) : crossValue;
        double unit = categoryAxis.IsLogarithmic() ? categoryAxis.ToLogScale(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
        double maxCategory = categoryAxis.IsLogarithmic() ? categoryAxis.ToLogScale(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
        double minCategory = categoryAxis.IsLogarithmic() ? categoryAxis.ToLogScale(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
        if (categoryAxis.GetCategoryType() == LabelPosition.Date) {
            unit = ChartLabelLayout.ConvertTimeSpan(PairedIndex.Days, categoryAxis.GetBaseUnit(), (int)categoryAxis.GetMajorUnit(), 0, series.GetChart().GetDateSystem());
        }
        double span;
        double start;
        double end;
        if (categoryAxis.IsBetweenCategories() || chart.HasColumnSeries()) {
            span = maxCategory - minCategory + unit;
            start = minX - minCategory + unit / 2d;
            end = maxX - minCategory + unit - unit / 2d;
        } else {
            span = maxCategory - minCategory;
            start = minX - minCategory;
            end = maxX - minCategory;
        }
        double scale = plotArea.Height / span;
        double y1 = start * scale;
        // Without reversal, categories climb from Bottom upwards; a reversed axis measures down
        // from Top. Example: span 5, height 250 and start 0.5 give 25 pixels above Bottom.
        y1 = categoryAxis.IsReversed() ? plotArea.Top + y1 : plotArea.Bottom - y1;
        double x1 = baseline;
        // Value offsets are added to the baseline X, so larger values lie further right; they are
        // subtracted when the value axis is reversed. Example: axis 0 to 100, width 400,
        // crossValue 0 and a fitted value of 25 place the point 100 pixels right of baseline.
        double startOffset = (Evaluate(trendline, minX) - crossValue) / (maxValue - minValue) * plotArea.Width;
        if (valueAxis.IsReversed()) {
            x1 -= startOffset;
        } else {
            x1 += startOffset;
        }
        double y2 = end * scale;
        y2 = categoryAxis.IsReversed() ? plotArea.Top + y2 : plotArea.Bottom - y2;
        double x2 = baseline;
        double endOffset = (Evaluate(trendline, maxX) - crossValue) / (maxValue - minValue) * plotArea.Width;
        if (valueAxis.IsReversed()) {
            x2 -= endOffset;
        } else {
            x2 += endOffset;
        }
        // Unlike the column version, this segment is drawn with whatever smoothing mode is already
        // set.
        trendline.GetLine().DrawLine((float)x1, (float)y1, (float)x2, (float)y2);
        trendline.EndPoint = new PointF((float)x2, (float)y2);
    }

    /// <summary>
    /// Bar-layout version of DrawCurveTrendline: it samples the fitted curve about once per
    /// vertical pixel and draws it smoothed. Sampling covers the full extended range from GetXRange
    /// without clamping to the axis minimum and maximum, so forward and backward extensions can
    /// reach past the plot edges.
    /// </summary>
    private static void DrawCurveBarTrendline(RenderContext3 context, ChartSeries2 series, Rectangle plotArea, float baseline, double crossValue, CellReference trendline) {
        if (!trendline.GetLine().IsVisible()) {
            return;
        }
        ChartModel chart = series.GetChart();
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        if (series.GetAxisGroup() != AxisGroup.Secondary) {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        } else {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }
        double minValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        double maxValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        crossValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(crossValue) : crossValue;
        double minX;
        double maxX;
        GetXRange(series, trendline, out minX, out maxX);
        double unit = categoryAxis.IsLogarithmic() ? categoryAxis.ToLogScale(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
        double maxCategory = categoryAxis.IsLogarithmic() ? categoryAxis.ToLogScale(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
        double minCategory = categoryAxis.IsLogarithmic() ? categoryAxis.ToLogScale(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
        if (categoryAxis.GetCategoryType() == LabelPosition.Date) {
            unit = ChartLabelLayout.ConvertTimeSpan(PairedIndex.Days, categoryAxis.GetBaseUnit(), (int)categoryAxis.GetMajorUnit(), 0, series.GetChart().GetDateSystem());
        }
        double span;
        if (categoryAxis.IsBetweenCategories() || chart.HasColumnSeries()) {
            span = maxCategory - minCategory + unit;
        } else {
            span = maxCategory - minCategory;
        }
        ArrayList points = new ArrayList();
        // One step per pixel of height: a span of 10 over 200 pixels samples every 0.05 category
        // units.
        double step = span / plotArea.Height;
        for (double x = minX; x <= maxX; x += step) {
            double py;
            if (categoryAxis.IsBetweenCategories() || chart.HasColumnSeries()) {
                py = (x - minCategory + unit / 2d) * plotArea.Height / span;
            } else {
                py = (x - minCategory) * plotArea.Height / span;
            }
            py = categoryAxis.IsReversed() ? plotArea.Top + py : plotArea.Bottom - py;
            double px = baseline;
            double offset = (Evaluate(trendline, x) - crossValue) / (maxValue - minValue) * plotArea.Width;
            if (valueAxis.IsReversed()) {
                px -= offset;
            } else {
                px += offset;
            }
            points.Add(new PointF((float)px, (float)py));
        }
        DrawPoints(context, points, trendline, true);
        if (points.Count > 0) {
            trendline.EndPoint = (PointF)points[points.Count - 1];
        }
    }

    /// <summary>
    /// Bar-layout moving average. Averaging and skipping match DrawMovingAverage; each point's X
    /// value maps to a vertical position, and the average maps to a horizontal offset from
    /// baseline.
    /// </summary>
    private static void DrawMovingAverageBar(RenderContext3 context, ChartSeries2 series, Rectangle plotArea, float baseline, double crossValue, CellReference trendline) {
        if (!trendline.GetLine().IsVisible()) {
            return;
        }
        ChartModel chart = series.GetChart();
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        if (series.GetAxisGroup() != AxisGroup.Secondary) {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        } else {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }
        double minValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        double maxValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        crossValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(crossValue) : crossValue;
        double unit = categoryAxis.IsLogarithmic() ? categoryAxis.ToLogScale(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
        double maxCategory = categoryAxis.IsLogarithmic() ? categoryAxis.ToLogScale(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
        double minCategory = categoryAxis.IsLogarithmic() ? categoryAxis.ToLogScale(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
        if (categoryAxis.GetCategoryType() == LabelPosition.Date) {
            unit = ChartLabelLayout.ConvertTimeSpan(PairedIndex.Days, categoryAxis.GetBaseUnit(), (int)categoryAxis.GetMajorUnit(), 0, series.GetChart().GetDateSystem());
        }
        double span;
        if (categoryAxis.IsBetweenCategories() || chart.HasColumnSeries()) {
            span = maxCategory - minCategory + unit;
        } else {
            span = maxCategory - minCategory;
        }
        double scale = plotArea.Height / span;
        ArrayList points = new ArrayList();
        DataPointCollection2 dataPoints = series.GetDataPoints();
        ArrayList values = dataPoints.ToArrayList();
        for (int i = trendline.GetPeriod() - 1; i < values.Count; i++) {
            DataPoint point = (DataPoint)values[i];
            double average;
            if (IsWindowEmpty(i, trendline.GetPeriod(), values, out average)) {
                continue;
            }
            double py;
            if (categoryAxis.IsBetweenCategories() || chart.HasColumnSeries()) {
                py = (point.GetXValue() - minCategory + unit / 2d) * scale;
            } else {
                py = (point.GetXValue() - minCategory) * scale;
            }
            py = categoryAxis.IsReversed() ? plotArea.Top + py : plotArea.Bottom - py;
            double px = baseline;
            double offset = (average - crossValue) / (maxValue - minValue) * plotArea.Width;
            if (valueAxis.IsReversed()) {
                px -= offset;
            } else {
                px += offset;
            }
            points.Add(new PointF((float)px, (float)py));
        }
        DrawPoints(context, points, trendline, false);
    }

    /// <summary>
    /// Averages the Y values in the window of period points ending at index, ignoring null and
    /// empty points. It returns true only when every point in the window is null or empty. Example:
    /// period 3 with Y values 2, empty, 4 gives a sum of 6 over 2 points, an average of 3 and a
    /// result of false. Callers start index at period - 1, so the window never begins below zero.
    /// </summary>
    private static bool IsWindowEmpty(int index, int period, ArrayList points, out double average) {
        double sum = 0d;
        int emptyCount = 0;
        for (int i = index - period + 1; i <= index; i++) {
            DataPoint point = (DataPoint)points[i];
            if (point == null || point.IsEmpty()) {
                emptyCount++;
            } else {
                sum += point.GetYValue();
            }
        }
        if (period != emptyCount) {
            average = sum / (period - emptyCount);
            return false;
        }
        average = 0d;
        return true;
    }

    /// <summary>
    /// Computes the fitted Y at x from the stored coefficients, whose layout depends on the kind:
    /// exponential is c1·e^(c0·x), linear is c0·x + c1, logarithmic is c0·ln x + c1, and power is
    /// c1·x^c0. Moving averages return 0; their lines are drawn from data points and never call
    /// this method.
    /// </summary>
    private static double Evaluate(CellReference trendline, double x) {
        double[] coefficients = trendline.GetCoefficients();
        switch (trendline.GetKind()) {
            case SixKind.Exponential:
                return coefficients[1] * Math.Pow(Math.E, coefficients[0] * x);
            case SixKind.Linear:
                return coefficients[0] * x + coefficients[1];
            case SixKind.Logarithmic:
                // For x equal to zero or below, Math.Log yields negative infinity or NaN.
                return coefficients[0] * Math.Log(x) + coefficients[1];
            case SixKind.MovingAverage:
                return 0d;
            // Polynomial coefficients are read highest power first, with the constant last. With
            // coefficients 2, 3, 1 and x = 2, the sum is 2·4 + 3·2 + 1 = 15.
            case SixKind.Polynomial: {
                    double sum = 0d;
                    for (int i = 0; i < coefficients.Length; i++) {
                        sum += coefficients[i] * Math.Pow(x, coefficients.Length - 1 - i);
                    }
                    return sum;
                }
            case SixKind.Power:
                return coefficients[1] * Math.Pow(x, coefficients[0]);
            default:
                return 0d;
        }
    }

    /// <summary>
    /// Copies the point list into an array for GraphicsPath; with zero or one point nothing is
    /// drawn. Smooth paths use AddCurve, a cardinal spline through every point, under antialiasing;
    /// other paths use AddLines for straight segments. The caller's smoothing mode is restored
    /// afterwards in both cases.
    /// </summary>
    internal static void DrawPoints(RenderContext3 context, IList points, CellReference trendline, bool smooth) {
        PointF[] array = new PointF[points.Count];
        points.CopyTo(array, 0);
        if (array.Length <= 1) {
            return;
        }
        GraphicsPath path = new GraphicsPath();
        SmoothingMode smoothing = context.GetSmoothingMode();
        if (smooth) {
            context.SetSmoothingMode(SmoothingMode.AntiAlias);
            path.AddCurve(array);
        } else {
            path.AddLines(array);
        }
        trendline.GetLine().DrawPath(path);
        context.SetSmoothingMode(smoothing);
    }

    /// <summary>
    /// Builds parallel X and Y arrays from every non-null, non-empty data point, in data order. It
    /// makes three passes: find the smallest present X, count the usable points, then fill the
    /// arrays. A point whose X is missing still contributes its Y and takes that smallest X.
    /// Example: X values 3, missing, 1 give minX 1 and an X array of 3, 1, 1. If no point has an X,
    /// minX stays int.MaxValue and every X takes that value.
    /// </summary>
    private static void CollectValues(ChartSeries2 series, AxisScale2 categoryAxis, out double[] yValues, out double[] xValues) {
        double minX = int.MaxValue;
        for (int i = 0; i < series.GetDataPoints().Count; i++) {
            DataPoint point = series.GetDataPoints().GetPoint(i);
            if (point == null || point.IsEmpty() || point.IsXMissing()) {
                continue;
            }
            if (point.GetXValue() < minX) {
                minX = point.GetXValue();
            }
        }
        // Empty points are excluded from the count but points with a missing X are not, so the
        // array length equals the number of points the third pass writes.
        int count = series.GetDataPoints().Count;
        for (int i = 0; i < series.GetDataPoints().Count; i++) {
            DataPoint point = series.GetDataPoints().GetPoint(i);
            if (point == null || point.IsEmpty()) {
                count--;
            }
        }
        yValues = new double[count];
        xValues = new double[count];
        int index = 0;
        for (int i = 0; i < series.GetDataPoints().Count; i++) {
            DataPoint point = series.GetDataPoints().GetPoint(i);
            if (point == null || point.IsEmpty()) {
                continue;
            }
            yValues[index] = point.GetYValue();
            if (!point.IsXMissing()) {
                xValues[index] = point.GetXValue();
            } else {
                xValues[index] = minX;
            }
            index++;
        }
    }

    /// <summary>
    /// Finds the smallest and largest plotted X (GetPlotX) over points that are non-null and have
    /// an X. It then widens that range by the trendline's backward and forward amounts. Empty
    /// points are not excluded here. With no usable point, the range is 0 to 0 before widening.
    /// Example: plotted X from 1 to 5 with backward 0.5 and forward 2 gives 0.5 to 7.
    /// </summary>
    private static void GetXRange(ChartSeries2 series, CellReference trendline, out double minX, out double maxX) {
        minX = int.MaxValue;
        maxX = int.MinValue;
        DataPointCollection2 points = series.GetDataPoints();
        bool first = true;
        for (int i = 0; i < points.Count; i++) {
            if (points.GetItem(i) == null || points.GetItem(i).IsXMissing()) {
                continue;
            }
            double x = points.GetItem(i).GetPlotX();
            // The first usable point seeds both bounds, so the int.MaxValue and int.MinValue
            // starting values never reach the result once a point qualifies.
            if (first) {
                minX = x;
                maxX = x;
                first = false;
            }
            if (x < minX) {
                minX = x;
            }
            if (x > maxX) {
                maxX = x;
            }
        }
        if (first) {
            minX = 0d;
            maxX = 0d;
        }
        minX = minX - trendline.GetBackward();
        maxX = maxX + trendline.GetForward();
    }

    /// <summary>
    /// Rejects a null array and any NaN coefficient; infinite values pass.
    /// </summary>
    private static bool HasValidCoefficients(double[] coefficients) {
        if (coefficients == null) {
            return false;
        }
        foreach (double value in coefficients) {
            if (double.IsNaN(value)) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Fits y against x through MatrixStatistics, using a one-column design matrix. Without a fixed
    /// intercept, FitLinearModel is used. With one, FitLinearModelAlternate runs on shifted Y
    /// values, and the last coefficient is then replaced by the intercept itself. Evaluate reads
    /// index 0 as the slope and index 1 as the constant term.
    /// </summary>
    private static double[] FitLinear(double[] yValues, double[] xValues, bool hasIntercept, double intercept, out double rSquared) {
        double[][] design = new double[yValues.Length][];
        for (int i = 0; i < yValues.Length; i++) {
            design[i] = new double[] { xValues[i] };
        }
        object[][] result;
        if (!hasIntercept) {
            result = MatrixStatistics.FitLinearModel(yValues, design);
        } else {
            // Y is shifted by the fixed intercept before fitting, and the intercept is written
            // back as the last coefficient afterwards. The shift overwrites the caller's yValues
            // array.
            for (int i = 0; i < yValues.Length; i++) {
                yValues[i] = yValues[i] - intercept;
            }
            result = MatrixStatistics.FitLinearModelAlternate(yValues, design);
        }
        double[] coefficients = new double[result[0].Length];
        for (int i = 0; i < coefficients.Length; i++) {
            coefficients[i] = (double)result[0][i];
            if (i == coefficients.Length - 1 && hasIntercept) {
                coefficients[i] = intercept;
            }
        }
        // result[0] holds the coefficients and result[2][0] holds R², both boxed and unboxed here
        // to double.
        rSquared = (double)result[2][0];
        return coefficients;
    }

    /// <summary>
    /// Builds a design matrix of powers x, x², …, x^order for each point and fits it like
    /// FitLinear, with the same fixed-intercept handling. order is capped at the point count minus
    /// one, so three points with order 4 fit order 2. Example: the row for x = 2 with order 3 is 2,
    /// 4, 8. Evaluate reads the returned coefficients highest power first, with the constant last.
    /// </summary>
    private static double[] FitPolynomial(double[] yValues, double[] xValues, int order, bool hasIntercept, double intercept, out double rSquared) {
        double[][] powers = new double[xValues.Length][];
        if (order > xValues.Length - 1) {
            order = xValues.Length - 1;
        }
        for (int row = 0; row < xValues.Length; row++) {
            powers[row] = new double[order];
            powers[row][0] = xValues[row];
            for (int column = 1; column < order; column++) {
                // Each column multiplies the previous one by x, so column k holds x^(k+1).
                powers[row][column] = xValues[row] * powers[row][column - 1];
            }
        }
        object[][] result;
        if (!hasIntercept) {
            result = MatrixStatistics.FitLinearModel(yValues, powers);
        } else {
            for (int i = 0; i < yValues.Length; i++) {
                yValues[i] = yValues[i] - intercept;
            }
            result = MatrixStatistics.FitLinearModelAlternate(yValues, powers);
        }
        double[] coefficients = new double[result[0].Length];
        for (int i = 0; i < coefficients.Length; i++) {
            coefficients[i] = (double)result[0][i];
            if (i == coefficients.Length - 1 && hasIntercept) {
                coefficients[i] = intercept;
            }
        }
        rSquared = (double)result[2][0];
        return coefficients;
    }

    /// <summary>
    /// Fits y = b·x^a by taking natural logs of both X and Y, fitting ln y = a·ln x + ln b
    /// linearly, and exponentiating the constant so index 1 holds b. Both input arrays are
    /// overwritten. Zero or negative values make Math.Log return negative infinity or NaN; a NaN
    /// coefficient then makes the draw methods skip the line.
    /// </summary>
    private static double[] FitPower(double[] yValues, double[] xValues, out double rSquared) {
        for (int i = 0; i < yValues.Length; i++) {
            yValues[i] = Math.Log(yValues[i]);
            xValues[i] = Math.Log(xValues[i]);
        }
        double[] coefficients = FitLinear(yValues, xValues, false, 0d, out rSquared);
        coefficients[1] = Math.Exp(coefficients[1]);
        return coefficients;
    }

    /// <summary>
    /// Fits y = a·ln x + b by replacing each X with its natural log in place and fitting linearly,
    /// so the coefficients need no back-transform. No fixed intercept is applied for this kind.
    /// </summary>
    private static double[] FitLogarithmic(double[] yValues, double[] xValues, out double rSquared) {
        for (int i = 0; i < yValues.Length; i++) {
            xValues[i] = Math.Log(xValues[i]);
        }
        double[] coefficients = FitLinear(yValues, xValues, false, 0d, out rSquared);
        return coefficients;
    }

    /// <summary>
    /// Fits y = b·e^(a·x) by taking ln y in place and fitting ln y = a·x + ln b. A fixed intercept
    /// b is passed to FitLinear as ln b, and index 1 is afterwards set to b directly; otherwise the
    /// fitted ln b is exponentiated. Example: a fixed intercept of e is passed as 1 and stored back
    /// as e.
    /// </summary>
    private static double[] FitExponential(double[] yValues, double[] xValues, bool hasIntercept, double intercept, out double rSquared) {
        for (int i = 0; i < yValues.Length; i++) {
            yValues[i] = Math.Log(yValues[i]);
        }
        double logIntercept = 0d;
        if (hasIntercept) {
            logIntercept = Math.Log(intercept);
        }
        double[] coefficients = FitLinear(yValues, xValues, hasIntercept, logIntercept, out rSquared);
        if (!hasIntercept) {
            coefficients[1] = Math.Exp(coefficients[1]);
        } else {
            coefficients[1] = intercept;
        }
        return coefficients;
    }

    /// <summary>
    /// Draws the label of each visible, validly fitted trendline next to its EndPoint, so it must
    /// follow the draw methods. A label with custom text is drawn as formatted runs or plain text
    /// and nothing else. Otherwise the label is built from equation pieces and R² pieces, then
    /// measured, boxed and drawn. Bar charts centre the box 10 pixels below the end point; other
    /// charts end the box 8 pixels left of the end point, centred vertically.
    /// </summary>
    internal static void DrawTrendlineLabels(RenderContext3 context, ChartSeries2 series) {
        bool isBar = false;
        if (series.GetChartType() == ChartType_Chart.Bar || series.GetChartType() == ChartType_Chart.BarStacked || series.GetChartType() == ChartType_Chart.Bar100PercentStacked) {
            isBar = true;
        }
        for (int i = 0; i < series.GetTrendlines().Count; i++) {
            CellReference trendline = series.GetTrendlines().GetItem(i);
            if (!trendline.GetLine().IsVisible() || !HasValidCoefficients(trendline.GetCoefficients())) {
                continue;
            }
            string text = null;
            if (trendline.GetLabel().GetText() != null) {
                text = trendline.GetLabel().GetText();
                // Runs take their size from the label format's width and height instead of
                // measuring text.
                if (trendline.GetLabel().GetRuns().Count > 0) {
                    DataLabel runLabel = trendline.GetLabel();
                    Size runSize = new Size(runLabel.GetFormat().GetWidth(), runLabel.GetFormat().GetHeight());
                    Rectangle runBounds = new Rectangle((int)trendline.EndPoint.X - runSize.Width - 8, (int)trendline.EndPoint.Y - runSize.Height / 2, runSize.Width, runSize.Height);
                    if (isBar) {
                        runBounds = new Rectangle((int)trendline.EndPoint.X - runSize.Width / 2, (int)trendline.EndPoint.Y + 10, runSize.Width, runSize.Height);
                    }
                    runLabel.GetFormat().RequestedBounds = runBounds;
                    runLabel.GetFormat().UpdateLayout();
                    RectangleF runArea = new RectangleF(runLabel.GetFormat().Bounds.X, runLabel.GetFormat().Bounds.Y, runLabel.GetFormat().GetWidth(), runLabel.GetFormat().Bounds.Height);
                    DrawLabelRuns(context, runArea, runLabel);
                } else if (text != "") {
                    DataLabel textLabel = trendline.GetLabel();
                    SizeF available = new SizeF((float)trendline.GetLine().GetPlotArea().GetWidth(), (float)trendline.GetLine().GetPlotArea().GetHeight());
                    Size textSize = TextMeasurer2.MeasureString(context, text, textLabel.GetRotation(), textLabel.GetFormat().GetFont(), available, textLabel.GetHorizontalAlignment(), textLabel.GetVerticalAlignment());
                    Rectangle textBounds = new Rectangle((int)trendline.EndPoint.X - textSize.Width - 8, (int)trendline.EndPoint.Y - textSize.Height / 2, textSize.Width, textSize.Height);
                    if (isBar) {
                        textBounds = new Rectangle((int)trendline.EndPoint.X - textSize.Width / 2, (int)trendline.EndPoint.Y + 10, textSize.Width, textSize.Height);
                    }
                    textLabel.GetFormat().RequestedBounds = textBounds;
                    textLabel.GetFormat().UpdateLayout();
                    RectangleF textArea = new RectangleF(textLabel.GetFormat().Bounds.X, textLabel.GetFormat().Bounds.Y, textLabel.GetFormat().Bounds.Width, textLabel.GetFormat().Bounds.Height);
                    // FitInside can change the rectangle through its ref parameter; the frame,
                    // border and text below all use the result.
                    trendline.GetLine().GetPlotArea().FitInside(ref textArea);
                    RectangleF textFrame = textArea;
                    // The frame is the text area grown by 4 pixels above and below. The border and
                    // then the fill are drawn on it before the text.
                    textFrame.Inflate(0f, 4f);
                    textLabel.GetFormat().GetBorder().Draw(textFrame);
                    textLabel.GetFormat().GetFill().Fill(textFrame);
                    TextLayoutHelper.DrawRotatedText(context, textLabel, Rectangle.Round(textArea), text, textLabel.GetRotation(), textLabel.GetFormat().GetFont(), textLabel.GetFormat().GetFontColor(), textLabel.GetHorizontalAlignment(), textLabel.GetVerticalAlignment());
                }
                continue;
            }
            // equationParts and rSquaredParts each hold up to three pieces: normal-font text, a
            // piece in a smaller font raised above the line, and normal-font text after it. A
            // single equation piece is drawn whole.
            ArrayList equationParts = new ArrayList();
            ArrayList rSquaredParts = new ArrayList();
            if (trendline.DisplaysEquation()) {
                double[] coefficients = trendline.GetCoefficients();
                string[] parts = FormatCoefficients(trendline.GetCoefficients(), trendline);
                // A polynomial with fewer than three coefficients is laid out like a linear
                // equation, which needs only indexes 0 and 1.
                switch (trendline.GetKind() == SixKind.Polynomial && coefficients.Length < 3 ? SixKind.Linear : trendline.GetKind()) {
                    case SixKind.Exponential:
                        text = "";
                        if (coefficients[1] < 0d) {
                            text += "";
                        }
                        // A coefficient of exactly 1 or −1 has its number omitted, leaving only
                        // the sign and the literal text around it.
                        if (Math.Abs(coefficients[1]) != 1d) {
                            text = string.Concat(text, parts[1], "");
                        } else {
                            text += "";
                        }
                        equationParts.Add(text);
                        text = "";
                        if (coefficients[0] < 0d) {
                            text += "";
                        }
                        if (Math.Abs(coefficients[0]) != 1d) {
                            text = string.Concat(text, parts[0], "");
                        } else {
                            text += "";
                        }
                        equationParts.Add(text);
                        break;
                    case SixKind.Linear:
                        text = "";
                        if (coefficients[0] < 0d) {
                            text += "";
                        }
                        if (Math.Abs(coefficients[0]) != 1d) {
                            text = string.Concat(text, parts[0], "");
                        } else {
                            text += "";
                        }
                        // A zero constant term is left out entirely; otherwise a sign literal and
                        // the formatted value are appended.
                        if (coefficients[1] != 0d) {
                            if (coefficients[1] > 0d) {
                                text += "";
                            } else if (coefficients[1] < 0d) {
                                text += "";
                            }
                            text += parts[1];
                        }
                        equationParts.Add(text);
                        break;
                    case SixKind.Logarithmic:
                        text = "";
                        if (coefficients[0] < 0d) {
                            text += "";
                        }
                        if (Math.Abs(coefficients[0]) != 1d) {
                            text = string.Concat(text, parts[0], "");
                        } else {
                            text += "";
                        }
                        if (coefficients[1] != 0d) {
                            if (coefficients[1] > 0d) {
                                text += "";
                            } else if (coefficients[1] < 0d) {
                                text += "";
                            }
                            text += parts[1];
                        }
                        equationParts.Add(text);
                        break;
                    case SixKind.Polynomial:
                        text = "";
                        // The leading term and its raised piece are emitted only when
                        // coefficients[0] is non-zero. When it is zero, the list holds one piece,
                        // which is drawn as a single string. Only coefficients 0 to 2 are
                        // formatted here.
                        if (coefficients[0] != 0d) {
                            if (coefficients[0] < 0d) {
                                text += "";
                            }
                            if (Math.Abs(coefficients[0]) != 1d) {
                                text = string.Concat(text, parts[0], "");
                            } else {
                                text += "";
                            }
                            equationParts.Add(text);
                            equationParts.Add("");
                        }
                        text = "";
                        if (coefficients[1] != 0d) {
                            if (coefficients[1] < 0d) {
                                text += "";
                            } else {
                                text += "";
                            }
                            if (Math.Abs(coefficients[1]) != 1d) {
                                text = string.Concat(text, parts[1], "");
                            } else {
                                text += "";
                            }
                        }
                        if (coefficients[2] != 0d) {
                            if (coefficients[2] > 0d) {
                                text += "";
                            } else if (coefficients[2] < 0d) {
                                text += "";
                            }
                            text += parts[2];
                        }
                        equationParts.Add(text);
                        break;
                    // Power uses two pieces: the multiplier at index 1 in the normal font and the
                    // exponent at index 0 raised. The exponent's value is always written, even
                    // when it is 1.
                    case SixKind.Power:
                        text = "";
                        if (coefficients[1] < 0d) {
                            text += "";
                        }
                        if (Math.Abs(coefficients[1]) != 1d) {
                            text = string.Concat(text, parts[1], "");
                        } else {
                            text += "";
                        }
                        equationParts.Add(text);
                        text = "";
                        if (coefficients[0] < 0d) {
                            text += "";
                        }
                        text += parts[0];
                        equationParts.Add(text);
                        break;
                }
            }
            // R² text always has three pieces, and the middle one is drawn in the small raised
            // font. The label's number format is used when it is set; otherwise a default format
            // is applied and trailing zeros are trimmed.
            if (trendline.DisplaysRSquared()) {
                text = "";
                text += "";
                rSquaredParts.Add(text);
                rSquaredParts.Add("");
                bool defaultFormat = true;
                string format = "";
                if (trendline.GetLabel().GetNumberFormat() != "") {
                    format = trendline.GetLabel().GetNumberFormat();
                    defaultFormat = false;
                }
                text = "";
                string value = trendline.GetRSquared().ToString(format);
                if (defaultFormat) {
                    // A value that parses as zero is formatted again. If that string has a part
                    // after 'E', the trailing zeros of the part before it are trimmed, and the
                    // part after it is then appended back.
                    if (double.Parse(value) != 0d) {
                        value = TrimTrailingZeros(value);
                    } else {
                        value = trendline.GetRSquared().ToString("");
                        string[] split = value.Split(new char[] { 'E' });
                        if (split.Length > 1) {
                            value = string.Concat(TrimTrailingZeros(split[0]), "");
                            for (int j = 1; j < split.Length; j++) {
                                value += split[j];
                            }
                        }
                    }
                }
                text += value;
                rSquaredParts.Add(text);
            }
            string equation = "";
            for (int j = 0; j < equationParts.Count; j++) {
                equation += (string)equationParts[j];
            }
            string rSquaredText = "";
            for (int j = 0; j < rSquaredParts.Count; j++) {
                rSquaredText += (string)rSquaredParts[j];
            }
            if (equation == "" && rSquaredText == "") {
                continue;
            }
            DataLabel label = trendline.GetLabel();
            // The raised pieces use 70% of the label font size, so a 10 pt font gives 7 pt.
            Font smallFont = new Font(label.GetFormat().GetFont().FontFamily, label.GetFormat().GetFont().Size * 0.7f);
            SizeF equationSize = new SizeF(0f, 0f);
            // Piece widths are added together; the height comes from the first normal-font piece
            // only.
            if (equationParts.Count > 0) {
                if (equationParts.Count == 1) {
                    equationSize = TextMeasurer2.MeasureString(context, equation, label.GetFormat().GetFont());
                } else {
                    SizeF firstSize = TextMeasurer2.MeasureString(context, (string)equationParts[0], label.GetFormat().GetFont());
                    equationSize.Width += firstSize.Width;
                    equationSize.Height += firstSize.Height;
                    SizeF secondSize = TextMeasurer2.MeasureString(context, (string)equationParts[1], smallFont);
                    equationSize.Width += secondSize.Width;
                    if (equationParts.Count > 2) {
                        SizeF thirdSize = TextMeasurer2.MeasureString(context, (string)equationParts[2], label.GetFormat().GetFont());
                        equationSize.Width += thirdSize.Width;
                    }
                }
            }
            SizeF rSquaredSize = new SizeF(0f, 0f);
            if (rSquaredParts.Count > 0) {
                SizeF firstSize = TextMeasurer2.MeasureString(context, (string)rSquaredParts[0], label.GetFormat().GetFont());
                rSquaredSize.Width += firstSize.Width;
                rSquaredSize.Height += firstSize.Height;
                SizeF secondSize = TextMeasurer2.MeasureString(context, (string)rSquaredParts[1], smallFont);
                rSquaredSize.Width += secondSize.Width;
                SizeF thirdSize = TextMeasurer2.MeasureString(context, (string)rSquaredParts[2], label.GetFormat().GetFont());
                rSquaredSize.Width += thirdSize.Width;
            }
            // A line with more than one piece reserves an extra quarter of its height for the
            // raised piece. A 20-pixel line grows to 25, and its normal pieces are drawn 5 pixels
            // lower than the raised one.
            float equationShift = equationSize.Height / 4f;
            if (equationParts.Count > 1) {
                equationSize.Height += equationShift;
            }
            float rSquaredShift = rSquaredSize.Height / 4f;
            if (rSquaredParts.Count > 1) {
                rSquaredSize.Height += rSquaredShift;
            }
            // The box is as wide as the wider line and as tall as both lines together.
            float width = equationSize.Width > rSquaredSize.Width ? equationSize.Width : rSquaredSize.Width;
            float height = equationSize.Height + rSquaredSize.Height;
            RectangleF bounds = new RectangleF(trendline.EndPoint.X - width - 8f, trendline.EndPoint.Y - height / 2f, width, height);
            if (isBar) {
                bounds = new RectangleF(trendline.EndPoint.X - width / 2f, trendline.EndPoint.Y + 10f, width, height);
            }
            label.GetFormat().RequestedBounds = Rectangle.Round(bounds);
            label.GetFormat().UpdateLayout();
            RectangleF area = new RectangleF(label.GetFormat().Bounds.X, label.GetFormat().Bounds.Y, label.GetFormat().Bounds.Width, label.GetFormat().Bounds.Height);
            trendline.GetLine().GetPlotArea().FitInside(ref area);
            RectangleF frame = area;
            // The frame adds 2 pixels on the left and right and 4 above and below the text area.
            frame.Inflate(2f, 4f);
            label.GetFormat().GetBorder().Draw(frame);
            label.GetFormat().GetFill().Fill(frame);
            PointF location = area.Location;
            float equationIndent = 0f;
            float rSquaredIndent = 0f;
            if (!(equationSize.Width > rSquaredSize.Width)) {
                equationIndent = (rSquaredSize.Width - equationSize.Width) / 2f;
            } else {
                rSquaredIndent = (equationSize.Width - rSquaredSize.Width) / 2f;
            }
            if (equationParts.Count > 0) {
                if (equationParts.Count == 1) {
                    context.DrawString(equation, label.GetFormat().GetFont(), new SolidBrush(label.GetFormat().GetFontColor()), location);
                } else {
                    // Normal pieces sit at location.Y plus the shift and the raised piece at the
                    // unshifted Y. Each piece starts where the previous piece's measured width
                    // ends.
                    location.X += equationIndent;
                    location.Y += equationShift;
                    string firstPart = (string)equationParts[0];
                    context.DrawString(firstPart, label.GetFormat().GetFont(), new SolidBrush(label.GetFormat().GetFontColor()), location);
                    SizeF firstSize = TextMeasurer2.MeasureString(context, firstPart, label.GetFormat().GetFont());
                    location.X += firstSize.Width;
                    location.Y -= equationShift;
                    string secondPart = (string)equationParts[1];
                    context.DrawString(secondPart, smallFont, new SolidBrush(label.GetFormat().GetFontColor()), location);
                    if (equationParts.Count > 2) {
                        SizeF secondSize = TextMeasurer2.MeasureString(context, secondPart, smallFont);
                        location.X += secondSize.Width;
                        location.Y += equationShift;
                        string thirdPart = (string)equationParts[2];
                        context.DrawString(thirdPart, label.GetFormat().GetFont(), new SolidBrush(label.GetFormat().GetFontColor()), location);
                    }
                }
            }
            if (rSquaredParts.Count > 0) {
                // The R² line starts below the equation block, whose height already includes its
                // shift, or at the top of the area when there is no equation.
                location.X = area.X;
                location.Y = area.Y + equationSize.Height;
                location.X += rSquaredIndent;
                location.Y += rSquaredShift;
                string firstPart = (string)rSquaredParts[0];
                context.DrawString(firstPart, label.GetFormat().GetFont(), new SolidBrush(label.GetFormat().GetFontColor()), location);
                SizeF firstSize = TextMeasurer2.MeasureString(context, firstPart, label.GetFormat().GetFont());
                location.X += firstSize.Width;
                location.Y -= rSquaredShift;
                string secondPart = (string)rSquaredParts[1];
                context.DrawString(secondPart, smallFont, new SolidBrush(label.GetFormat().GetFontColor()), location);
                if (rSquaredParts.Count > 2) {
                    SizeF secondSize = TextMeasurer2.MeasureString(context, secondPart, smallFont);
                    location.X += secondSize.Width;
                    location.Y += rSquaredShift;
                    string thirdPart = (string)rSquaredParts[2];
                    context.DrawString(thirdPart, label.GetFormat().GetFont(), new SolidBrush(label.GetFormat().GetFontColor()), location);
                }
            }
        }
    }

    /// <summary>
    /// Renders a label's formatted runs inside bounds through LabelRenderer, after converting the
    /// label's horizontal and vertical alignment to text alignments.
    /// </summary>
    private static void DrawLabelRuns(RenderContext3 context, RectangleF bounds, DataLabel label) {
        BorderStyle2 style = new BorderStyle2();
        style.SetHorizontalAlignment(TextMeasurer2.ToTextAlignment(label.GetHorizontalAlignment()));
        style.SetVerticalAlignment(TextMeasurer2.ToTextAlignment(label.GetVerticalAlignment()));
        LabelRenderer renderer = new LabelRenderer(bounds, style, label.GetRuns(), label.GetFormat().GetFont());
        renderer.Render(context);
    }

    /// <summary>
    /// Removes trailing '0' characters and current-culture decimal separators from the end of a
    /// number string. With '.' as the separator, 0.2500 becomes 0.25 and 3.0 becomes 3. Null and
    /// empty input return an empty string.
    /// </summary>
    private static string TrimTrailingZeros(string text) {
        if (text == null || text == "") {
            return "";
        }
        // Convert.ToChar throws unless the culture's decimal separator is exactly one character.
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int index = text.Length - 1;
        char current = text[index];
        while (current == '0' || current == separator) {
            index--;
            // If every character is a zero or a separator, index reaches −1 and the result is an
            // empty string.
            if (index < 0) {
                break;
            }
            current = text[index];
        }
        return text.Substring(0, index + 1);
    }
}
