/*
 * Fits trend curves to chart data series and draws them, together with their equation and R²
 * labels. RenderSeries runs first: for each visible trendline it gathers the series' usable
 * points, runs a least-squares fit picked by curve kind, and stores the coefficients and R² on the
 * trendline. DrawSeriesMarkers (horizontal category axis) or RenderSeriesItems (vertical category
 * axis) then turns those coefficients into pixels inside the plot bounds. Each line or curve draw
 * records trendline.EndPoint, so DrawDataLabels has to run after drawing, because it anchors every
 * label box to that point. Drawing and labelling skip any trendline whose coefficients are null or
 * contain NaN, moving averages included.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct ChartRenderer3
{
    /// <summary>
    /// Fits every visible trendline of every series and writes coefficients and R² back onto the
    /// trendline. The Fit* methods overwrite their input arrays in place (log transforms, intercept
    /// subtraction), so the points are gathered again for each trendline instead of once per
    /// series.
    /// </summary>
    internal static void RenderSeries(ChartModel2 chart)
    {
        foreach (DataSeries series in chart.GetSeriesCollection())
        {
            // Series without trendlines are skipped before any axis lookup.
            if (series.GetTrendlines().Count == 0)
            {
                continue;
            }

            // The axis is chosen only by IsOnPrimaryAxis; both branches take a category axis.
            ValueRange range;
            if (!series.IsOnPrimaryAxis())
            {
                range = chart.GetSecondaryCategoryAxis();
            }
            else
            {
                range = chart.GetPrimaryCategoryAxis();
            }

            for (int i = 0; i < series.GetTrendlines().Count; i++)
            {
                double[] yValues;
                double[] xValues;
                // Gathered inside the loop because an earlier fit may already have replaced these
                // arrays' values with logarithms or intercept-shifted values.
                CollectPoints(series, range, out yValues, out xValues);
                // Stays 0 for moving averages, since that case never assigns it, so SetRSquared
                // stores 0 for them.
                double rSquared = 0.0;
                Bounds trendline = series.GetTrendlines().GetTrendline(i);
                // An invisible trendline keeps whatever coefficients and R² it had before; nothing
                // on it is reset.
                if (!trendline.GetLineFormat().IsVisible())
                {
                    continue;
                }

                // A fit needs at least two points. CollectPoints sizes both arrays from the same
                // count, so this check and the next always agree.
                if (xValues.Length < 2)
                {
                    continue;
                }

                if (yValues.Length < 2)
                {
                    continue;
                }

                // Only Exponential, Linear and Polynomial honour the fixed-intercept setting;
                // Logarithmic and Power always fit their constant freely.
                switch (trendline.GetCurveKind())
                {
                    case CurveKind.Exponential:
                        trendline.SetCoefficients(FitExponential(yValues, xValues, trendline.HasIntercept(), trendline.GetIntercept(), out rSquared));
                        break;
                    case CurveKind.Linear:
                        trendline.SetCoefficients(FitLinear(yValues, xValues, trendline.HasIntercept(), trendline.GetIntercept(), out rSquared));
                        break;
                    case CurveKind.Logarithmic:
                        trendline.SetCoefficients(FitLogarithmic(yValues, xValues, out rSquared));
                        break;
                    // Moving averages keep their current coefficients; their values are computed
                    // from the samples at draw time.
                    case CurveKind.MovingAverage:
                        break;
                    case CurveKind.Polynomial:
                        trendline.SetCoefficients(FitPolynomial(yValues, xValues, trendline.GetOrder(), trendline.HasIntercept(), trendline.GetIntercept(), out rSquared));
                        break;
                    case CurveKind.Power:
                        trendline.SetCoefficients(FitPower(yValues, xValues, out rSquared));
                        break;
                }

                trendline.SetRSquared(rSquared);
            }
        }
    }

    /// <summary>
    /// Draws the trendlines of one series for charts whose category axis runs horizontally across
    /// bounds.Width and whose value axis runs vertically; an empty plot rectangle draws nothing.
    /// </summary>
    internal static void DrawSeriesMarkers(RenderContext context, DataSeries series, Rectangle bounds, float baseline, double origin)
    {
        if (MathHelper2.IsEmpty(bounds))
        {
            return;
        }

        for (int i = 0; i < series.GetTrendlines().Count; i++)
        {
            Bounds trendline = series.GetTrendlines().GetTrendline(i);
            if (!trendline.GetLineFormat().IsVisible())
            {
                continue;
            }

            // A trendline that was never fitted, or whose fit produced NaN, is skipped here. This
            // check applies to moving averages too, even though they do not use the coefficients.
            if (!HasValidCoefficients(trendline.GetCoefficients()))
            {
                continue;
            }

            // Exponential, logarithmic, polynomial and power curves are sampled point by point. A
            // linear fit needs only its two end points, and a moving average is built from the
            // samples themselves.
            switch (trendline.GetCurveKind())
            {
                case CurveKind.Exponential:
                case CurveKind.Logarithmic:
                case CurveKind.Polynomial:
                case CurveKind.Power:
                    DrawCurvedTrendline(context, series, bounds, baseline, origin, trendline);
                    break;
                case CurveKind.Linear:
                    DrawLinearTrendline(context, series, bounds, baseline, origin, trendline);
                    break;
                case CurveKind.MovingAverage:
                    DrawMovingAverage(context, series, bounds, baseline, origin, trendline);
                    break;
            }
        }
    }

    /// <summary>
    /// Draws a linear fit as one straight segment between the pixel positions of the range start
    /// and end. Example with a between-tick axis: categories 1..5, major unit 1, width 500 give
    /// span 5 and scale 100, and a range 1..5 maps to x = Left+50 and x = Left+450.
    /// </summary>
    private static void DrawLinearTrendline(RenderContext context, DataSeries series, Rectangle bounds, float baseline, double origin, Bounds trendline)
    {
        // Repeats the caller's visibility check, so the method is also safe to call directly.
        if (!trendline.GetLineFormat().IsVisible())
        {
            return;
        }

        ChartModel2 chart = series.GetChart();
        ValueRange categoryAxis;
        ValueRange valueAxis;
        // Any axis kind other than Secondary uses the primary category and value axes.
        if (series.GetAxisKind() != AxisKind.Secondary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }

        double start;
        double end;
        // The range is the spread of sample x positions, widened by the trendline's backward and
        // forward extensions.
        GetTrendlineRange(series, trendline, out start, out end);
        // On a logarithmic axis the limits and the origin move to log10 space, so the pixel
        // fraction below is measured along the log scale.
        double valueMin = valueAxis.IsLogarithmic() ? MathHelper2.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        double valueMax = valueAxis.IsLogarithmic() ? MathHelper2.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        origin = valueAxis.IsLogarithmic() ? MathHelper2.Log10(origin) : origin;
        double majorUnit = categoryAxis.IsLogarithmic() ? MathHelper2.Log10(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
        double categoryMax = categoryAxis.IsLogarithmic() ? MathHelper2.Log10(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
        double categoryMin = categoryAxis.IsLogarithmic() ? MathHelper2.Log10(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
        // On a date axis the major unit is replaced by a day count that AddDateUnits derives from
        // the unit, its scale and the chart's 1904-date setting. This keeps the half-slot offset
        // below in the same units as the dates.
        if (categoryAxis.GetScaleKind() == ScaleKind2.Date)
        {
            majorUnit = LabelLayout2.AddDateUnits(ScaleInfo.Days, categoryAxis.GetMajorUnitScale(), (int)categoryAxis.GetMajorUnit(), 0, series.GetChart().UsesDate1904());
        }

        double span;
        double startOffset;
        double endOffset;
        // When categories sit between tick marks (or in a column layout), each category takes a
        // slot one major unit wide. The span grows by one unit and points shift half a unit to the
        // slot centres. The end offset adds unit minus half a unit, which is the same half-unit
        // shift.
        if (categoryAxis.IsBetweenTickMarks() || chart.IsColumnLayout())
        {
            span = categoryMax - categoryMin + majorUnit;
            startOffset = start - categoryMin + majorUnit / 2.0;
            endOffset = end - categoryMin + majorUnit - majorUnit / 2.0;
        }
        else
        {
            span = categoryMax - categoryMin;
            startOffset = start - categoryMin;
            endOffset = end - categoryMin;
        }

        // Pixels per axis unit along the category direction. The caller's empty-bounds check does
        // not stop span from being zero when the axis minimum equals its maximum.
        double scale = bounds.Width / span;
        double x1 = startOffset * scale;
        // A reversed category axis is measured leftwards from the right edge instead of rightwards
        // from the left edge.
        if (!categoryAxis.IsReversed())
        {
            x1 = bounds.Left + x1;
        }
        else
        {
            x1 = bounds.Right - x1;
        }

        // baseline is the pixel row of the origin value. The fitted value's distance from the
        // origin, as a fraction of the value range, is scaled to the plot height. Example: range
        // 0..100, height 200, value 50, origin 0 gives an offset of 100 pixels.
        double y1 = baseline;
        double offset1 = (Evaluate(trendline, start) - origin) / (valueMax - valueMin) * bounds.Height;
        // Screen y grows downward, so on a normal axis larger values move up (subtract), and on a
        // reversed axis they move down (add).
        if (valueAxis.IsReversed())
        {
            y1 += offset1;
        }
        else
        {
            y1 -= offset1;
        }

        double x2 = endOffset * scale;
        if (!categoryAxis.IsReversed())
        {
            x2 = bounds.Left + x2;
        }
        else
        {
            x2 = bounds.Right - x2;
        }

        double y2 = baseline;
        double offset2 = (Evaluate(trendline, end) - origin) / (valueMax - valueMin) * bounds.Height;
        if (valueAxis.IsReversed())
        {
            y2 += offset2;
        }
        else
        {
            y2 -= offset2;
        }

        PenFactory.DrawLine(context, (float)x1, (float)y1, (float)x2, (float)y2, trendline.GetLineFormat());
        // The second point is stored so DrawDataLabels can place the equation or R² box next to
        // the end of the line.
        trendline.EndPoint = new PointF((float)x2, (float)y2);
    }

    /// <summary>
    /// Draws a non-linear fit by evaluating it about once per pixel column and joining the samples
    /// with a smooth curve. Unlike the linear version, the sampled range is clamped to the category
    /// axis limits.
    /// </summary>
    private static void DrawCurvedTrendline(RenderContext context, DataSeries series, Rectangle bounds, float baseline, double origin, Bounds trendline)
    {
        if (!trendline.GetLineFormat().IsVisible())
        {
            return;
        }

        ChartModel2 chart = series.GetChart();
        ValueRange categoryAxis;
        ValueRange valueAxis;
        if (series.GetAxisKind() != AxisKind.Secondary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }

        double valueMin = valueAxis.IsLogarithmic() ? MathHelper2.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        double valueMax = valueAxis.IsLogarithmic() ? MathHelper2.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        origin = valueAxis.IsLogarithmic() ? MathHelper2.Log10(origin) : origin;
        double start;
        double end;
        GetTrendlineRange(series, trendline, out start, out end);
        double majorUnit = categoryAxis.IsLogarithmic() ? MathHelper2.Log10(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
        double categoryMax = categoryAxis.IsLogarithmic() ? MathHelper2.Log10(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
        double categoryMin = categoryAxis.IsLogarithmic() ? MathHelper2.Log10(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
        if (categoryAxis.GetScaleKind() == ScaleKind2.Date)
        {
            majorUnit = LabelLayout2.AddDateUnits(ScaleInfo.Days, categoryAxis.GetMajorUnitScale(), (int)categoryAxis.GetMajorUnit(), 0, series.GetChart().UsesDate1904());
        }

        double span;
        if (categoryAxis.IsBetweenTickMarks() || chart.IsColumnLayout())
        {
            span = categoryMax - categoryMin + majorUnit;
        }
        else
        {
            span = categoryMax - categoryMin;
        }

        IList points = new ArrayList();
        // Axis units per pixel. Example: span 5 over 500 pixels gives step 0.01, so a range of
        // 1..5 yields about 401 samples.
        double step = span / bounds.Width;
        // Clamping keeps the curve inside the plot even when forward or backward extension pushes
        // the range past the axis.
        double first = start < categoryMin ? categoryMin : start;
        double last = end > categoryMax ? categoryMax : end;
        // The step is added repeatedly in floating point, so the final sample may fall just short
        // of last. When first exceeds last, no points are produced.
        for (double value = first; value <= last; value += step)
        {
            double x;
            // Uses the same slot-centre shift as the span computation, so the first slot's curve
            // starts half a unit in.
            if (categoryAxis.IsBetweenTickMarks() || chart.IsColumnLayout())
            {
                x = (value - categoryMin + majorUnit / 2.0) * bounds.Width / span;
            }
            else
            {
                x = (value - categoryMin) * bounds.Width / span;
            }

            if (!categoryAxis.IsReversed())
            {
                x = bounds.Left + x;
            }
            else
            {
                x = bounds.Right - x;
            }

            double y = baseline;
            // Evaluate applies the fitted formula directly to the axis-unit x value, in the same
            // units used for fitting.
            double offset = (Evaluate(trendline, value) - origin) / (valueMax - valueMin) * bounds.Height;
            if (valueAxis.IsReversed())
            {
                y += offset;
            }
            else
            {
                y -= offset;
            }

            points.Add(new PointF((float)x, (float)y));
        }

        // smooth is true here, so DrawPolyline uses DrawCurve rather than straight segments.
        DrawPolyline(context, points, trendline, true);
        // When the range produced no samples, EndPoint keeps its previous value, and any label is
        // placed from that.
        if (points.Count > 0)
        {
            trendline.EndPoint = (PointF)points[points.Count - 1];
        }
    }

    /// <summary>
    /// Draws a moving average as straight segments through the mean of each window of `period`
    /// consecutive sorted samples. Each point sits at the x value of the window's last sample. This
    /// path never sets EndPoint.
    /// </summary>
    private static void DrawMovingAverage(RenderContext context, DataSeries series, Rectangle bounds, float baseline, double origin, Bounds trendline)
    {
        if (!trendline.GetLineFormat().IsVisible())
        {
            return;
        }

        ChartModel2 chart = series.GetChart();
        ValueRange categoryAxis;
        ValueRange valueAxis;
        if (series.GetAxisKind() != AxisKind.Secondary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }

        double valueMin = valueAxis.IsLogarithmic() ? MathHelper2.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        double valueMax = valueAxis.IsLogarithmic() ? MathHelper2.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        origin = valueAxis.IsLogarithmic() ? MathHelper2.Log10(origin) : origin;
        double start;
        double end;
        GetTrendlineRange(series, trendline, out start, out end);
        double majorUnit = categoryAxis.IsLogarithmic() ? MathHelper2.Log10(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
        double categoryMax = categoryAxis.IsLogarithmic() ? MathHelper2.Log10(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
        double categoryMin = categoryAxis.IsLogarithmic() ? MathHelper2.Log10(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
        if (categoryAxis.GetScaleKind() == ScaleKind2.Date)
        {
            majorUnit = LabelLayout2.AddDateUnits(ScaleInfo.Days, categoryAxis.GetMajorUnitScale(), (int)categoryAxis.GetMajorUnit(), 0, series.GetChart().UsesDate1904());
        }

        double span;
        if (categoryAxis.IsBetweenTickMarks() || chart.IsColumnLayout())
        {
            span = categoryMax - categoryMin + majorUnit;
        }
        else
        {
            span = categoryMax - categoryMin;
        }

        // Pixels per axis unit; here it multiplies sample x values directly instead of being
        // recomputed per point.
        double scale = bounds.Width / span;
        IList points = new ArrayList();
        SampleCollection samples = series.GetSamples();
        ArrayList sortedSamples = samples.GetSortedSamples();
        // Starting at period-1 makes every window full. Example: period 3 over five samples gives
        // points at indices 2, 3 and 4 only.
        for (int index = trendline.GetPeriod() - 1; index < sortedSamples.Count; index++)
        {
            DataPoint3 sample = (DataPoint3)sortedSamples[index];
            double average;
            // ComputeAverage returns true when every sample in the window is missing. That point
            // is dropped, and the line joins the neighbouring averages directly.
            if (ComputeAverage(index, trendline.GetPeriod(), sortedSamples, out average))
            {
                continue;
            }

            double x;
            if (categoryAxis.IsBetweenTickMarks() || chart.IsColumnLayout())
            {
                x = (sample.GetXValue() - categoryMin + majorUnit / 2.0) * scale;
            }
            else
            {
                x = (sample.GetXValue() - categoryMin) * scale;
            }

            if (!categoryAxis.IsReversed())
            {
                x = bounds.Left + x;
            }
            else
            {
                x = bounds.Right - x;
            }

            double y = baseline;
            // Same baseline-relative scaling as the fitted curves, but applied to the raw average
            // without a log transform.
            double offset = (average - origin) / (valueMax - valueMin) * bounds.Height;
            if (valueAxis.IsReversed())
            {
                y += offset;
            }
            else
            {
                y -= offset;
            }

            points.Add(new PointF((float)x, (float)y));
        }

        // smooth is false, so averages are joined by straight DrawLines segments.
        DrawPolyline(context, points, trendline, false);
    }

    /// <summary>
    /// Counterpart of DrawSeriesMarkers for charts whose category axis runs vertically along
    /// bounds.Height and whose value axis runs horizontally from baseline. It uses the same skip
    /// rules and dispatch.
    /// </summary>
    internal static void RenderSeriesItems(RenderContext context, DataSeries series, Rectangle bounds, float baseline, double origin)
    {
        if (MathHelper2.IsEmpty(bounds))
        {
            return;
        }

        for (int i = 0; i < series.GetTrendlines().Count; i++)
        {
            Bounds trendline = series.GetTrendlines().GetTrendline(i);
            if (!trendline.GetLineFormat().IsVisible())
            {
                continue;
            }

            if (!HasValidCoefficients(trendline.GetCoefficients()))
            {
                continue;
            }

            switch (trendline.GetCurveKind())
            {
                case CurveKind.Exponential:
                case CurveKind.Logarithmic:
                case CurveKind.Polynomial:
                case CurveKind.Power:
                    DrawRotatedCurvedTrendline(context, series, bounds, baseline, origin, trendline);
                    break;
                case CurveKind.Linear:
                    DrawRotatedLinearTrendline(context, series, bounds, baseline, origin, trendline);
                    break;
                case CurveKind.MovingAverage:
                    DrawRotatedMovingAverage(context, series, bounds, baseline, origin, trendline);
                    break;
            }
        }
    }

    /// <summary>
    /// Rotated linear trendline: category offsets are scaled by the plot height and value offsets
    /// by its width. The category axis grows upward from the bottom edge, or downward from the top
    /// when reversed.
    /// </summary>
    private static void DrawRotatedLinearTrendline(RenderContext context, DataSeries series, Rectangle bounds, float baseline, double origin, Bounds trendline)
    {
        if (!trendline.GetLineFormat().IsVisible())
        {
            return;
        }

        ChartModel2 chart = series.GetChart();
        ValueRange categoryAxis;
        ValueRange valueAxis;
        if (series.GetAxisKind() != AxisKind.Secondary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }

        double start;
        double end;
        GetTrendlineRange(series, trendline, out start, out end);
        double valueMin = valueAxis.IsLogarithmic() ? MathHelper2.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        double valueMax = valueAxis.IsLogarithmic() ? MathHelper2.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        origin = valueAxis.IsLogarithmic() ? MathHelper2.Log10(origin) : origin;
        double majorUnit = categoryAxis.IsLogarithmic() ? MathHelper2.Log10(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
        double categoryMax = categoryAxis.IsLogarithmic() ? MathHelper2.Log10(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
        double categoryMin = categoryAxis.IsLogarithmic() ? MathHelper2.Log10(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
        if (categoryAxis.GetScaleKind() == ScaleKind2.Date)
        {
            majorUnit = LabelLayout2.AddDateUnits(ScaleInfo.Days, categoryAxis.GetMajorUnitScale(), (int)categoryAxis.GetMajorUnit(), 0, series.GetChart().UsesDate1904());
        }

        double span;
        double startOffset;
        double endOffset;
        if (categoryAxis.IsBetweenTickMarks() || chart.IsColumnLayout())
        {
            span = categoryMax - categoryMin + majorUnit;
            startOffset = start - categoryMin + majorUnit / 2.0;
            endOffset = end - categoryMin + majorUnit - majorUnit / 2.0;
        }
        else
        {
            span = categoryMax - categoryMin;
            startOffset = start - categoryMin;
            endOffset = end - categoryMin;
        }

        // Pixels per axis unit, now along the vertical category direction.
        double scale = bounds.Height / span;
        double y1 = startOffset * scale;
        // Reversal is the mirror of the horizontal case: a reversed axis counts down from Top, a
        // normal one up from Bottom.
        if (categoryAxis.IsReversed())
        {
            y1 = bounds.Top + y1;
        }
        else
        {
            y1 = bounds.Bottom - y1;
        }

        // baseline here is the pixel column of the origin value. Larger values move right on a
        // normal value axis and left on a reversed one.
        double x1 = baseline;
        double offset1 = (Evaluate(trendline, start) - origin) / (valueMax - valueMin) * bounds.Width;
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

        double x2 = baseline;
        double offset2 = (Evaluate(trendline, end) - origin) / (valueMax - valueMin) * bounds.Width;
        if (valueAxis.IsReversed())
        {
            x2 -= offset2;
        }
        else
        {
            x2 += offset2;
        }

        PenFactory.DrawLine(context, (float)x1, (float)y1, (float)x2, (float)y2, trendline.GetLineFormat());
        // Recorded so DrawDataLabels can anchor the label to this end.
        trendline.EndPoint = new PointF((float)x2, (float)y2);
    }

    /// <summary>
    /// Rotated counterpart of DrawCurvedTrendline, sampling about once per pixel row. Unlike the
    /// horizontal version, start and end are not clamped to the category axis limits, so extensions
    /// can sample outside the axis.
    /// </summary>
    private static void DrawRotatedCurvedTrendline(RenderContext context, DataSeries series, Rectangle bounds, float baseline, double origin, Bounds trendline)
    {
        if (!trendline.GetLineFormat().IsVisible())
        {
            return;
        }

        ChartModel2 chart = series.GetChart();
        ValueRange categoryAxis;
        ValueRange valueAxis;
        if (series.GetAxisKind() != AxisKind.Secondary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }

        double valueMin = valueAxis.IsLogarithmic() ? MathHelper2.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        double valueMax = valueAxis.IsLogarithmic() ? MathHelper2.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        origin = valueAxis.IsLogarithmic() ? MathHelper2.Log10(origin) : origin;
        double start;
        double end;
        GetTrendlineRange(series, trendline, out start, out end);
        double majorUnit = categoryAxis.IsLogarithmic() ? MathHelper2.Log10(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
        double categoryMax = categoryAxis.IsLogarithmic() ? MathHelper2.Log10(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
        double categoryMin = categoryAxis.IsLogarithmic() ? MathHelper2.Log10(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
        if (categoryAxis.GetScaleKind() == ScaleKind2.Date)
        {
            majorUnit = LabelLayout2.AddDateUnits(ScaleInfo.Days, categoryAxis.GetMajorUnitScale(), (int)categoryAxis.GetMajorUnit(), 0, series.GetChart().UsesDate1904());
        }

        double span;
        if (categoryAxis.IsBetweenTickMarks() || chart.IsColumnLayout())
        {
            span = categoryMax - categoryMin + majorUnit;
        }
        else
        {
            span = categoryMax - categoryMin;
        }

        IList points = new ArrayList();
        // Axis units per pixel row; the curve gets roughly as many samples as the plot is tall.
        double step = span / bounds.Height;
        for (double value = start; value <= end; value += step)
        {
            double y;
            if (categoryAxis.IsBetweenTickMarks() || chart.IsColumnLayout())
            {
                y = (value - categoryMin + majorUnit / 2.0) * bounds.Height / span;
            }
            else
            {
                y = (value - categoryMin) * bounds.Height / span;
            }

            // A reversed category axis runs from Top downward, a normal one from Bottom upward,
            // matching the rotated linear trendline.
            if (categoryAxis.IsReversed())
            {
                y = bounds.Top + y;
            }
            else
            {
                y = bounds.Bottom - y;
            }

            double x = baseline;
            double offset = (Evaluate(trendline, value) - origin) / (valueMax - valueMin) * bounds.Width;
            if (valueAxis.IsReversed())
            {
                x -= offset;
            }
            else
            {
                x += offset;
            }

            points.Add(new PointF((float)x, (float)y));
        }

        // EndPoint is left unchanged when no samples were produced.
        DrawPolyline(context, points, trendline, true);
        if (points.Count > 0)
        {
            trendline.EndPoint = (PointF)points[points.Count - 1];
        }
    }

    /// <summary>
    /// Rotated moving average: same windowing as DrawMovingAverage. Sample x values are placed
    /// along the height, and averages are offset horizontally from baseline.
    /// </summary>
    private static void DrawRotatedMovingAverage(RenderContext context, DataSeries series, Rectangle bounds, float baseline, double origin, Bounds trendline)
    {
        if (!trendline.GetLineFormat().IsVisible())
        {
            return;
        }

        ChartModel2 chart = series.GetChart();
        ValueRange categoryAxis;
        ValueRange valueAxis;
        if (series.GetAxisKind() != AxisKind.Secondary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }

        double valueMin = valueAxis.IsLogarithmic() ? MathHelper2.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        double valueMax = valueAxis.IsLogarithmic() ? MathHelper2.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        origin = valueAxis.IsLogarithmic() ? MathHelper2.Log10(origin) : origin;
        double start;
        double end;
        GetTrendlineRange(series, trendline, out start, out end);
        double majorUnit = categoryAxis.IsLogarithmic() ? MathHelper2.Log10(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
        double categoryMax = categoryAxis.IsLogarithmic() ? MathHelper2.Log10(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
        double categoryMin = categoryAxis.IsLogarithmic() ? MathHelper2.Log10(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
        if (categoryAxis.GetScaleKind() == ScaleKind2.Date)
        {
            majorUnit = LabelLayout2.AddDateUnits(ScaleInfo.Days, categoryAxis.GetMajorUnitScale(), (int)categoryAxis.GetMajorUnit(), 0, series.GetChart().UsesDate1904());
        }

        double span;
        if (categoryAxis.IsBetweenTickMarks() || chart.IsColumnLayout())
        {
            span = categoryMax - categoryMin + majorUnit;
        }
        else
        {
            span = categoryMax - categoryMin;
        }

        double scale = bounds.Height / span;
        IList points = new ArrayList();
        SampleCollection samples = series.GetSamples();
        ArrayList sortedSamples = samples.GetSortedSamples();
        for (int index = trendline.GetPeriod() - 1; index < sortedSamples.Count; index++)
        {
            DataPoint3 sample = (DataPoint3)sortedSamples[index];
            double average;
            // Windows whose samples are all missing produce no point.
            if (ComputeAverage(index, trendline.GetPeriod(), sortedSamples, out average))
            {
                continue;
            }

            double y;
            if (categoryAxis.IsBetweenTickMarks() || chart.IsColumnLayout())
            {
                y = (sample.GetXValue() - categoryMin + majorUnit / 2.0) * scale;
            }
            else
            {
                y = (sample.GetXValue() - categoryMin) * scale;
            }

            if (categoryAxis.IsReversed())
            {
                y = bounds.Top + y;
            }
            else
            {
                y = bounds.Bottom - y;
            }

            double x = baseline;
            double offset = (average - origin) / (valueMax - valueMin) * bounds.Width;
            if (valueAxis.IsReversed())
            {
                x -= offset;
            }
            else
            {
                x += offset;
            }

            points.Add(new PointF((float)x, (float)y));
        }

        // Drawn as straight segments, with no EndPoint update.
        DrawPolyline(context, points, trendline, false);
    }

    /// <summary>
    /// Averages the y values of samples index-period+1 through index, leaving out null or empty
    /// samples from both the sum and the divisor. It returns true only when the whole window is
    /// missing, and then sets average to 0. Example: period 3 with values 4, empty, 8 gives 12/2 =
    /// 6 and returns false. Callers must pass index ≥ period-1 so the window starts inside the
    /// list.
    /// </summary>
    private static bool ComputeAverage(int index, int period, ArrayList samples, out double average)
    {
        double sum = 0.0;
        int missing = 0;
        for (int i = index - period + 1; i <= index; i++)
        {
            DataPoint3 sample = (DataPoint3)samples[i];
            if (sample == null || sample.IsEmpty())
            {
                missing++;
                continue;
            }

            sum += sample.GetYValue();
        }

        // Testing for a fully missing window first avoids dividing by zero below.
        if (period == missing)
        {
            average = 0.0;
            return true;
        }

        average = sum / (period - missing);
        return false;
    }

    /// <summary>
    /// Evaluates a fitted trendline at x using the coefficient layout each Fit* method produces.
    /// Exponential [m, b] gives b·e^(m·x). Linear [slope, constant]. Logarithmic [a, b] gives a·ln
    /// x + b. Power [exponent, factor] gives factor·x^exponent. Other kinds, such as moving
    /// average, return 0.
    /// </summary>
    private static double Evaluate(Bounds trendline, double x)
    {
        double[] array = trendline.GetCoefficients();
        switch (trendline.GetCurveKind())
        {
            case CurveKind.Exponential:
                return array[1] * Math.Pow(2.718281828459045, array[0] * x);
            case CurveKind.Linear:
                return array[0] * x + array[1];
            case CurveKind.Logarithmic:
                return array[0] * Math.Log(x) + array[1];
            // Coefficients are taken highest power first, with the last entry the constant.
            // Example: [2, 3, 1] at x = 2 gives 2·4 + 3·2 + 1 = 15.
            case CurveKind.Polynomial:
                double num = 0.0;
                for (int num2 = 0; num2 < array.Length; num2++)
                {
                    num += array[num2] * Math.Pow(x, array.Length - 1 - num2);
                }

                return num;
            case CurveKind.Power:
                return array[1] * Math.Pow(x, array[0]);
            default:
                return 0.0;
        }
    }

    /// <summary>
    /// Strokes the points with the trendline's line format, as a smooth curve or as straight
    /// segments depending on smooth. Fewer than two points draw nothing and create no pen.
    /// </summary>
    internal static void DrawPolyline(RenderContext context, IList points, Bounds trendline, bool smooth)
    {
        PointF[] array = new PointF[points.Count];
        points.CopyTo(array, 0);
        if (array.Length <= 1)
        {
            return;
        }

        // The pen is disposed in the finally block, so it is released even if a draw call throws.
        Pen pen = PenFactory.CreatePen(trendline.GetLineFormat());
        try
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
        finally
        {
            if (pen != null)
            {
                pen.Dispose();
            }
        }
    }

    /// <summary>
    /// Builds parallel x/y arrays from the series samples that are non-null, not empty and not
    /// hidden, keeping the samples' order. It takes three passes over the samples: the smallest
    /// usable x, the usable count, then the fill. Example: five samples, one of them empty, give
    /// two arrays of length 4.
    /// </summary>
    private static void CollectPoints(DataSeries series, ValueRange range, out double[] yValues, out double[] xValues)
    {
        double minimum = 2147483647.0;
        for (int i = 0; i < series.GetSamples().Count; i++)
        {
            DataPoint3 sample = series.GetSamples().GetSample(i);
            if (sample == null || sample.IsEmpty() || sample.IsHidden())
            {
                continue;
            }

            if (sample.GetXValue() < minimum)
            {
                minimum = sample.GetXValue();
            }
        }

        // Starts from the total and subtracts every sample the fill loop will skip, so the arrays
        // are filled exactly, with no unused trailing slots.
        int count = series.GetSamples().Count;
        for (int i = 0; i < series.GetSamples().Count; i++)
        {
            DataPoint3 sample = series.GetSamples().GetSample(i);
            if (sample == null || sample.IsEmpty() || sample.IsHidden())
            {
                count--;
            }
        }

        yValues = new double[count];
        xValues = new double[count];
        int index = 0;
        for (int i = 0; i < series.GetSamples().Count; i++)
        {
            DataPoint3 sample = series.GetSamples().GetSample(i);
            if (sample == null || sample.IsEmpty() || sample.IsHidden())
            {
                continue;
            }

            yValues[index] = sample.GetYValue();
            xValues[index] = sample.IsHidden() ? minimum : sample.GetXValue();
            index++;
        }
    }

    /// <summary>
    /// Computes the x range a trendline covers: the minimum and maximum GetXPosition over non-null,
    /// non-hidden samples (empty samples still count), widened by the backward and forward
    /// settings. Example: positions 2, 5, 3 with backward 1 and forward 2 give 1..7.
    /// </summary>
    private static void GetTrendlineRange(DataSeries series, Bounds trendline, out double minimum, out double maximum)
    {
        minimum = 2147483647.0;
        maximum = -2147483648.0;
        SampleCollection samples = series.GetSamples();
        // flag is true until the first counted sample, which seeds both minimum and maximum;
        // afterwards the comparisons only widen them.
        bool flag = true;
        for (int i = 0; i < samples.Count; i++)
        {
            if (samples.GetItem(i) == null)
            {
                continue;
            }

            if (samples.GetItem(i).IsHidden())
            {
                continue;
            }

            double value = samples.GetItem(i).GetXPosition();
            if (flag)
            {
                minimum = value;
                maximum = value;
                flag = false;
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

        // With no counted samples the range collapses to 0..0 before the extensions are applied.
        if (flag)
        {
            minimum = 0.0;
            maximum = 0.0;
        }

        minimum -= trendline.GetBackward();
        maximum += trendline.GetForward();
    }

    /// <summary>
    /// Accepts any non-null array with no NaN entry. An empty array, or one holding infinities,
    /// still passes.
    /// </summary>
    private static bool HasValidCoefficients(double[] coefficients)
    {
        if (coefficients == null)
        {
            return false;
        }

        for (int i = 0; i < coefficients.Length; i++)
        {
            if (double.IsNaN(coefficients[i]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Least-squares straight-line fit through FitMatrix, using a one-column design matrix of x
    /// values. Returns the coefficient row from matrix[0] and reads R² from matrix[2][0].
    /// </summary>
    private static double[] FitLinear(double[] yValues, double[] xValues, bool hasIntercept, double intercept, out double rSquared)
    {
        double[][] array = new double[yValues.Length][];
        for (int i = 0; i < yValues.Length; i++)
        {
            array[i] = new double[] { xValues[i] };
        }

        object[][] matrix;
        // Without a fixed intercept, FitMatrix.Fit estimates the constant too.
        if (!hasIntercept)
        {
            matrix = FitMatrix.Fit(yValues, array);
        }
        else
        {
            // With a fixed intercept, the intercept is subtracted from every y (in place, changing
            // the caller's array) and the fit is forced through zero. Example: intercept 2 and y =
            // [5, 8] fit [3, 6] through the origin.
            for (int i = 0; i < yValues.Length; i++)
            {
                yValues[i] -= intercept;
            }

            matrix = FitMatrix.FitWithoutConstant(yValues, array);
        }

        double[] array2 = new double[matrix[0].Length];
        for (int i = 0; i < array2.Length; i++)
        {
            array2[i] = (double)matrix[0][i];
            // The last returned coefficient is overwritten with the fixed intercept, so Evaluate
            // adds it back as the constant term.
            if (i == array2.Length - 1 && hasIntercept)
            {
                array2[i] = intercept;
            }
        }

        rSquared = (double)matrix[2][0];
        return array2;
    }

    /// <summary>
    /// Polynomial least-squares fit: each row of the design matrix holds x, x², …, x^order, and the
    /// intercept is handled as in FitLinear. Example: x = 3 with order 3 gives the row [3, 9, 27].
    /// </summary>
    private static double[] FitPolynomial(double[] yValues, double[] xValues, int order, bool hasIntercept, double intercept, out double rSquared)
    {
        double[][] array = new double[xValues.Length][];
        // A polynomial of order n-1 already passes through n points, so the order is capped there.
        // Example: 3 points with order 5 become order 2.
        if (order > xValues.Length - 1)
        {
            order = xValues.Length - 1;
        }

        for (int i = 0; i < xValues.Length; i++)
        {
            array[i] = new double[order];
            array[i][0] = xValues[i];
            // Each power is built by multiplying the previous column by x instead of calling
            // Math.Pow.
            for (int j = 1; j < order; j++)
            {
                array[i][j] = xValues[i] * array[i][j - 1];
            }
        }

        object[][] matrix;
        if (!hasIntercept)
        {
            matrix = FitMatrix.Fit(yValues, array);
        }
        else
        {
            for (int i = 0; i < yValues.Length; i++)
            {
                yValues[i] -= intercept;
            }

            matrix = FitMatrix.FitWithoutConstant(yValues, array);
        }

        double[] array2 = new double[matrix[0].Length];
        for (int i = 0; i < array2.Length; i++)
        {
            array2[i] = (double)matrix[0][i];
            if (i == array2.Length - 1 && hasIntercept)
            {
                array2[i] = intercept;
            }
        }

        rSquared = (double)matrix[2][0];
        return array2;
    }

    /// <summary>
    /// Fits y = b·x^m by fitting ln y = m·ln x + ln b as a line, then exponentiating the constant.
    /// Both input arrays are overwritten with their logarithms. Example: points (1,2) and (2,8)
    /// give slope 2 and constant ln 2, so the result is [2, 2], that is y = 2x².
    /// </summary>
    private static double[] FitPower(double[] yValues, double[] xValues, out double rSquared)
    {
        int i = 0;
        for (i = 0; i < yValues.Length; i++)
        {
            yValues[i] = Math.Log(yValues[i]);
            xValues[i] = Math.Log(xValues[i]);
        }

        double[] array = FitLinear(yValues, xValues, false, 0.0, out rSquared);
        array[1] = Math.Exp(array[1]);
        return array;
    }

    /// <summary>
    /// Fits y = a·ln x + b by replacing x with ln x (in place) and fitting a free line. The result
    /// [a, b] needs no transformation back.
    /// </summary>
    private static double[] FitLogarithmic(double[] yValues, double[] xValues, out double rSquared)
    {
        int i = 0;
        for (i = 0; i < yValues.Length; i++)
        {
            xValues[i] = Math.Log(xValues[i]);
        }

        double[] result = FitLinear(yValues, xValues, false, 0.0, out rSquared);
        return result;
    }

    /// <summary>
    /// Fits y = b·e^(m·x) by fitting ln y = m·x + ln b, replacing y with its logarithm in place.
    /// Example: data on y = 3e^(0.5x) give slope 0.5 and constant ln 3, so the result is [0.5, 3].
    /// </summary>
    private static double[] FitExponential(double[] yValues, double[] xValues, bool hasIntercept, double intercept, out double rSquared)
    {
        for (int i = 0; i < yValues.Length; i++)
        {
            yValues[i] = Math.Log(yValues[i]);
        }

        double num = 0.0;
        // A fixed intercept b becomes ln b in the log-space fit, so FitLinear shifts y by ln b and
        // forces the line through it.
        if (hasIntercept)
        {
            num = Math.Log(intercept);
        }

        double[] array = FitLinear(yValues, xValues, hasIntercept, num, out rSquared);
        // The stored constant must be in the original scale: the fixed intercept is put back as
        // given, while a free constant is exponentiated out of log space.
        if (hasIntercept)
        {
            array[1] = intercept;
        }
        else
        {
            array[1] = Math.Exp(array[1]);
        }

        return array;
    }

    /// <summary>
    /// Draws each visible, fitted trendline's label beside the EndPoint recorded by the draw pass.
    /// When the data label has custom text, that text is drawn instead. Otherwise the equation and
    /// R² lines are built from text pieces and laid out so that a second piece is raised in a
    /// smaller font.
    /// </summary>
    internal static void DrawDataLabels(RenderContext context, DataSeries series)
    {
        bool isBar = false;
        // For bar charts the label is centred horizontally 10 pixels below the end point. For
        // other kinds it sits 8 pixels to the left of the end point, vertically centred on it.
        if (series.GetKind() == TokenKind.Bar || series.GetKind() == TokenKind.BarStacked || series.GetKind() == TokenKind.BarStacked100)
        {
            isBar = true;
        }

        for (int i = 0; i < series.GetTrendlines().Count; i++)
        {
            Bounds trendline = series.GetTrendlines().GetTrendline(i);
            if (!trendline.GetLineFormat().IsVisible())
            {
                continue;
            }

            if (!HasValidCoefficients(trendline.GetCoefficients()))
            {
                continue;
            }

            // Any non-null custom text takes this branch and ends with continue, so the equation
            // and R² are never shown for it. Empty custom text without a manual size draws nothing
            // at all.
            string customText = null;
            if (trendline.GetDataLabel().GetCustomText() != null)
            {
                customText = trendline.GetDataLabel().GetCustomText();
                // With a manual size, the frame keeps its stored width and height, and the label's
                // own text is drawn through DrawLabelText rather than customText. Example:
                // EndPoint (300, 120) with an 80×20 frame gives the rectangle (212, 110, 80, 20).
                if (trendline.GetLabel().HasManualSize())
                {
                    SliceLabel frameLabel = trendline.GetLabel();
                    Size frameSize = new Size(frameLabel.GetFrame().GetWidth(), frameLabel.GetFrame().GetHeight());
                    Rectangle frameRectangle = new Rectangle((int)trendline.EndPoint.X - frameSize.Width - 8, (int)trendline.EndPoint.Y - frameSize.Height / 2, frameSize.Width, frameSize.Height);
                    if (isBar)
                    {
                        frameRectangle = new Rectangle((int)trendline.EndPoint.X - frameSize.Width / 2, (int)trendline.EndPoint.Y + 10, frameSize.Width, frameSize.Height);
                    }

                    frameLabel.GetFrame().OuterRect = new Rectangle(frameRectangle.X, frameRectangle.Y, frameRectangle.Width, frameRectangle.Height);
                    frameLabel.GetFrame().UpdateLayout();
                    RectangleF frameText = new RectangleF(frameLabel.GetFrame().InnerRect.X, frameLabel.GetFrame().InnerRect.Y, frameLabel.GetFrame().GetWidth(), frameLabel.GetFrame().InnerRect.Height);
                    DrawLabelText(context, frameText, frameLabel);
                }
                else if (customText != "")
                {
                    SliceLabel textLabel = trendline.GetLabel();
                    SizeF area = new SizeF((float)trendline.GetLabelArea().GetWidth(), (float)trendline.GetLabelArea().GetHeight());
                    // Without a manual size, the text is measured within the trendline's label
                    // area, using the label's rotation, font and alignments, to size the box.
                    Size textSize = TextMeasurer.MeasureBlock(context, customText, textLabel.GetRotation(), textLabel.GetFrame().GetFont(), area, textLabel.GetHorizontalAlignment(), textLabel.GetVerticalAlignment());
                    Rectangle textRectangle = new Rectangle((int)trendline.EndPoint.X - textSize.Width - 8, (int)trendline.EndPoint.Y - textSize.Height / 2, textSize.Width, textSize.Height);
                    if (isBar)
                    {
                        textRectangle = new Rectangle((int)trendline.EndPoint.X - textSize.Width / 2, (int)trendline.EndPoint.Y + 10, textSize.Width, textSize.Height);
                    }

                    textLabel.GetFrame().OuterRect = new Rectangle(textRectangle.X, textRectangle.Y, textRectangle.Width, textRectangle.Height);
                    textLabel.GetFrame().UpdateLayout();
                    RectangleF textBounds = new RectangleF(textLabel.GetFrame().InnerRect.X, textLabel.GetFrame().InnerRect.Y, textLabel.GetFrame().InnerRect.Width, textLabel.GetFrame().InnerRect.Height);
                    // AdjustBounds fits the box to the label area. The fill and border are then
                    // drawn 4 pixels taller on each side than the text rectangle.
                    TextFormatter.AdjustBounds(ref textBounds, trendline.GetLabelArea());
                    RectangleF textFrame = textBounds;
                    textFrame.Inflate(0f, 4f);
                    BrushPainter.PaintFill(context, textFrame, textLabel.GetFrame().GetFill());
                    PenFactory.DrawBorder(context, textFrame, textLabel.GetFrame().GetBorder());
                    TextFormatter.DrawText(context, textLabel, Rectangle.Round(textBounds), customText, textLabel.GetRotation(), textLabel.GetFrame().GetFont(), textLabel.GetFrame().GetColor(), textLabel.GetHorizontalAlignment(), textLabel.GetVerticalAlignment());
                }

                continue;
            }

            // Each equationParts or rSquaredParts entry is one run of text. With two or more
            // entries, entry 1 is drawn in the reduced font and raised, and entry 2 returns to the
            // base line. Entries past index 2 are neither measured nor drawn.
            ArrayList equationParts = new ArrayList();
            ArrayList rSquaredParts = new ArrayList();
            if (trendline.DisplayEquation())
            {
                double[] data = trendline.GetCoefficients();
                // data holds the raw coefficients and array their formatted strings. Signs and the
                // |c| = 1 case are decided from the raw values, and the formatted text is spliced
                // in.
                string[] array = FormatCoefficients(series.GetChart(), trendline.GetCoefficients(), trendline);
                string part;
                // A polynomial with fewer than three coefficients is labelled as a line, because
                // the polynomial branch reads data[2].
                switch (trendline.GetCurveKind() == CurveKind.Polynomial && data.Length < 3 ? CurveKind.Linear : trendline.GetCurveKind())
                {
                    // Two entries: the factor b (coefficient 1) in the base run, then the exponent
                    // built from m (coefficient 0) in the raised run. A magnitude of exactly 1
                    // gets fixed text in place of the number.
                    case CurveKind.Exponential:
                        part = RecordTableEnumerator.b("", 10);
                        if (data[1] < 0.0)
                        {
                            part += RecordTableEnumerator.b("", 10);
                        }

                        if (Math.Abs(data[1]) != 1.0)
                        {
                            part = string.Concat(part, array[1], RecordTableEnumerator.b("", 10));
                        }
                        else
                        {
                            part += RecordTableEnumerator.b("", 10);
                        }

                        equationParts.Add(part);
                        part = "";
                        if (data[0] < 0.0)
                        {
                            part += RecordTableEnumerator.b("", 10);
                        }

                        if (Math.Abs(data[0]) != 1.0)
                        {
                            part = string.Concat(part, array[0], RecordTableEnumerator.b("", 10));
                        }
                        else
                        {
                            part += RecordTableEnumerator.b("", 10);
                        }

                        equationParts.Add(part);
                        break;
                    // A single run. The constant is appended only when it is non-zero, with a
                    // separator chosen by its sign.
                    case CurveKind.Linear:
                        part = RecordTableEnumerator.b("", 10);
                        if (data[0] < 0.0)
                        {
                            part += RecordTableEnumerator.b("", 10);
                        }

                        if (Math.Abs(data[0]) != 1.0)
                        {
                            part = string.Concat(part, array[0], RecordTableEnumerator.b("", 10));
                        }
                        else
                        {
                            part += RecordTableEnumerator.b("", 10);
                        }

                        if (data[1] != 0.0)
                        {
                            if (data[1] > 0.0)
                            {
                                part += RecordTableEnumerator.b("", 10);
                            }
                            else if (data[1] < 0.0)
                            {
                                part += RecordTableEnumerator.b("", 10);
                            }

                            part += array[1];
                        }

                        equationParts.Add(part);
                        break;
                    // The run is added only inside the non-zero constant check, so a logarithmic
                    // fit with a zero constant shows no equation run.
                    case CurveKind.Logarithmic:
                        part = RecordTableEnumerator.b("", 10);
                        if (data[0] < 0.0)
                        {
                            part += RecordTableEnumerator.b("", 10);
                        }

                        if (Math.Abs(data[0]) != 1.0)
                        {
                            part = string.Concat(part, array[0], RecordTableEnumerator.b("", 10));
                        }
                        else
                        {
                            part += RecordTableEnumerator.b("", 10);
                        }

                        if (data[1] != 0.0)
                        {
                            if (data[1] > 0.0)
                            {
                                part += RecordTableEnumerator.b("", 10);
                            }
                            else if (data[1] < 0.0)
                            {
                                part += RecordTableEnumerator.b("", 10);
                            }

                            part += array[1];
                            equationParts.Add(part);
                        }

                        break;
                    // When the leading coefficient is non-zero it becomes the base run and a fixed
                    // raised run follows. The remaining terms go into a third run. If it is zero,
                    // only the remaining terms form a single unraised run.
                    case CurveKind.Polynomial:
                        part = RecordTableEnumerator.b("", 10);
                        if (data[0] != 0.0)
                        {
                            if (data[0] < 0.0)
                            {
                                part += RecordTableEnumerator.b("", 10);
                            }

                            if (Math.Abs(data[0]) != 1.0)
                            {
                                part = string.Concat(part, array[0], RecordTableEnumerator.b("", 10));
                            }
                            else
                            {
                                part += RecordTableEnumerator.b("", 10);
                            }

                            equationParts.Add(part);
                            equationParts.Add(RecordTableEnumerator.b("", 10));
                        }

                        part = "";
                        if (data[1] != 0.0)
                        {
                            if (data[1] < 0.0)
                            {
                                part += RecordTableEnumerator.b("", 10);
                            }
                            else
                            {
                                part += RecordTableEnumerator.b("", 10);
                            }

                            if (Math.Abs(data[1]) != 1.0)
                            {
                                part = string.Concat(part, array[1], RecordTableEnumerator.b("", 10));
                            }
                            else
                            {
                                part += RecordTableEnumerator.b("", 10);
                            }
                        }

                        if (data[2] != 0.0)
                        {
                            if (data[2] > 0.0)
                            {
                                part += RecordTableEnumerator.b("", 10);
                            }
                            else if (data[2] < 0.0)
                            {
                                part += RecordTableEnumerator.b("", 10);
                            }

                            part += array[2];
                        }

                        equationParts.Add(part);
                        break;
                    // Two entries: the factor (coefficient 1) in the base run and the exponent
                    // (coefficient 0) in the raised run. The exponent's number is always shown,
                    // even when its magnitude is 1.
                    case CurveKind.Power:
                        part = RecordTableEnumerator.b("", 10);
                        if (data[1] < 0.0)
                        {
                            part += RecordTableEnumerator.b("", 10);
                        }

                        if (Math.Abs(data[1]) != 1.0)
                        {
                            part = string.Concat(part, array[1], RecordTableEnumerator.b("", 10));
                        }
                        else
                        {
                            part += RecordTableEnumerator.b("", 10);
                        }

                        equationParts.Add(part);
                        part = "";
                        if (data[0] < 0.0)
                        {
                            part += RecordTableEnumerator.b("", 10);
                        }

                        part += array[0];
                        equationParts.Add(part);
                        break;
                }
            }

            // When shown, R² always adds exactly three runs, which the measuring and drawing code
            // below depends on: a prefix, a fixed raised run and the value.
            if (trendline.DisplayRSquared())
            {
                string prefix = "";
                prefix += RecordTableEnumerator.b("", 10);
                rSquaredParts.Add(prefix);
                rSquaredParts.Add(RecordTableEnumerator.b("", 10));
                bool useDefaultFormat = true;
                string format = RecordTableEnumerator.b("", 10);
                // A non-empty number format on the data label overrides the default, unless it
                // matches the default keyword case-insensitively, in which case the default
                // handling comes back.
                if (trendline.GetDataLabel().GetNumberFormat() != "")
                {
                    format = trendline.GetDataLabel().GetNumberFormat();
                    useDefaultFormat = false;
                    if (format.ToLower().Equals(RecordTableEnumerator.b("", 10)))
                    {
                        format = RecordTableEnumerator.b("", 10);
                        useDefaultFormat = true;
                    }
                }

                string value = RecordTableEnumerator.b("", 10);
                string text = SpreadsheetFormatter.FormatWithContext(series.GetChart().GetFormatContext(), trendline.GetRSquared(), format);
                // With the default format, a value that parses as non-zero has its trailing zeros
                // trimmed. A value that formats to zero is rewritten with a fixed ToString format.
                // If that output has an exponent, only the mantissa is trimmed before the pieces
                // are joined back. double.Parse reads the text with the current culture.
                if (useDefaultFormat)
                {
                    if (double.Parse(text) != 0.0)
                    {
                        text = TrimTrailingZeros(text);
                    }
                    else
                    {
                        double rSquared = trendline.GetRSquared();
                        text = rSquared.ToString(RecordTableEnumerator.b("", 10));
                        string[] pieces = text.Split('E');
                        if (pieces.Length > 1)
                        {
                            text = string.Concat(TrimTrailingZeros(pieces[0]), RecordTableEnumerator.b("", 10));
                            for (int k = 1; k < pieces.Length; k++)
                            {
                                text += pieces[k];
                            }
                        }
                    }
                }

                value += text;
                rSquaredParts.Add(value);
            }

            string equation = "";
            for (int k = 0; k < equationParts.Count; k++)
            {
                equation += (string)equationParts[k];
            }

            string rSquaredText = "";
            for (int k = 0; k < rSquaredParts.Count; k++)
            {
                rSquaredText += (string)rSquaredParts[k];
            }

            // A trendline with neither an equation nor R² enabled gets no box.
            if (equation == "" && rSquaredText == "")
            {
                continue;
            }

            SliceLabel label = trendline.GetLabel();
            // Raised runs use a font 70% of the label font size.
            Font font = new Font(label.GetTextStyle().GetFont().FontFamily, label.GetTextStyle().GetFont().Size * 0.7f);
            SizeF equationSize = new SizeF(0f, 0f);
            if (equationParts.Count > 0)
            {
                // A single run is measured as one string. With more runs, their widths are summed,
                // and only the base run's height counts.
                if (equationParts.Count == 1)
                {
                    equationSize = TextMeasurer.MeasureString(context, equation, label.GetTextStyle().GetFont());
                }
                else
                {
                    // The base run and the tail are measured in the full font and the raised run
                    // in the reduced font, matching how they are drawn below.
                    SizeF partSize = TextMeasurer.MeasureString(context, (string)equationParts[0], label.GetTextStyle().GetFont());
                    equationSize.Width += partSize.Width;
                    equationSize.Height += partSize.Height;
                    partSize = TextMeasurer.MeasureString(context, (string)equationParts[1], font);
                    equationSize.Width += partSize.Width;
                    if (equationParts.Count > 2)
                    {
                        partSize = TextMeasurer.MeasureString(context, (string)equationParts[2], label.GetTextStyle().GetFont());
                        equationSize.Width += partSize.Width;
                    }
                }
            }

            SizeF rSquaredSize = new SizeF(0f, 0f);
            if (rSquaredParts.Count > 0)
            {
                SizeF partSize = TextMeasurer.MeasureString(context, (string)rSquaredParts[0], label.GetTextStyle().GetFont());
                rSquaredSize.Width += partSize.Width;
                rSquaredSize.Height += partSize.Height;
                partSize = TextMeasurer.MeasureString(context, (string)rSquaredParts[1], font);
                rSquaredSize.Width += partSize.Width;
                partSize = TextMeasurer.MeasureString(context, (string)rSquaredParts[2], label.GetTextStyle().GetFont());
                rSquaredSize.Width += partSize.Width;
            }

            // A quarter of the line height is the raise applied to the smaller run. Multi-run
            // lines grow by that much so the lowered base run still fits.
            float equationShift = equationSize.Height / 4f;
            if (equationParts.Count > 1)
            {
                equationSize.Height += equationShift;
            }

            float rSquaredShift = rSquaredSize.Height / 4f;
            if (equationParts.Count > 1)
            {
                rSquaredSize.Height += rSquaredShift;
            }

            // The box is as wide as the wider line and as tall as both lines stacked, and it is
            // anchored like the custom-text box.
            float width = equationSize.Width > rSquaredSize.Width ? equationSize.Width : rSquaredSize.Width;
            float height = equationSize.Height + rSquaredSize.Height;
            RectangleF rectangleF = new RectangleF(trendline.EndPoint.X - width - 8f, trendline.EndPoint.Y - height / 2f, width, height);
            if (isBar)
            {
                rectangleF = new RectangleF(trendline.EndPoint.X - width / 2f, trendline.EndPoint.Y + 10f, width, height);
            }

            label.GetFrame().OuterRect = Rectangle.Round(rectangleF);
            label.GetFrame().UpdateLayout();
            // The inner rectangle is normalised, fitted to the label area and then padded by 2
            // pixels horizontally and 4 vertically for the fill and border.
            RectangleF rectangleF2 = PathBounds.Normalize(PathBounds.ToBounds(label.GetFrame().InnerRect));
            TextFormatter.AdjustBounds(ref rectangleF2, trendline.GetLabelArea());
            RectangleF frameBounds = PathBounds.Normalize(rectangleF2);
            frameBounds.Inflate(2f, 4f);
            BrushPainter.PaintFill(context, frameBounds, label.GetFrame().GetFill());
            PenFactory.DrawBorder(context, frameBounds, label.GetFrame().GetBorder());
            PointF point2 = rectangleF2.Location;
            float equationOffset = 0f;
            float rSquaredOffset = 0f;
            // The narrower line is indented by half the width difference so both lines are
            // centred. Example: equation 120 wide and R² 80 wide shift the R² line by 20.
            if (!(equationSize.Width > rSquaredSize.Width))
            {
                equationOffset = (rSquaredSize.Width - equationSize.Width) / 2f;
            }
            else
            {
                rSquaredOffset = (equationSize.Width - rSquaredSize.Width) / 2f;
            }

            if (equationParts.Count > 0)
            {
                // A single equation run is drawn at the box corner with the frame font, without
                // the centring offset.
                if (equationParts.Count == 1)
                {
                    context.DrawString(equation, label.GetFrame().GetFont(), new SolidBrush(label.GetFrame().GetColor()), point2);
                }
                else
                {
                    // The base run is drawn a quarter-height lower. The next start point moves
                    // right by its width and back up, so the smaller run sits raised, and the tail
                    // drops down again.
                    point2.X += equationOffset;
                    point2.Y += equationShift;
                    string basePart = (string)equationParts[0];
                    context.DrawString(basePart, label.GetFrame().GetFont(), new SolidBrush(label.GetFrame().GetColor()), point2);
                    point2.X += TextMeasurer.MeasureString(context, basePart, label.GetFrame().GetFont()).Width;
                    point2.Y -= equationShift;
                    string exponentPart = (string)equationParts[1];
                    context.DrawString(exponentPart, font, new SolidBrush(label.GetFrame().GetColor()), point2);
                    if (equationParts.Count > 2)
                    {
                        point2.X += TextMeasurer.MeasureString(context, exponentPart, font).Width;
                        point2.Y += equationShift;
                        string tailPart = (string)equationParts[2];
                        context.DrawString(tailPart, label.GetFrame().GetFont(), new SolidBrush(label.GetFrame().GetColor()), point2);
                    }
                }
            }

            if (rSquaredParts.Count > 0)
            {
                // The R² line starts at the left of the box, directly below the equation block,
                // plus its own centring offset and quarter-height shift.
                point2.X = rectangleF2.X;
                point2.Y = rectangleF2.Y + equationSize.Height;
                point2.X += rSquaredOffset;
                point2.Y += rSquaredShift;
                string basePart = (string)rSquaredParts[0];
                context.DrawString(basePart, label.GetFrame().GetFont(), new SolidBrush(label.GetFrame().GetColor()), point2);
                point2.X += TextMeasurer.MeasureString(context, basePart, label.GetFrame().GetFont()).Width;
                point2.Y -= rSquaredShift;
                string exponentPart = (string)rSquaredParts[1];
                context.DrawString(exponentPart, font, new SolidBrush(label.GetFrame().GetColor()), point2);
                if (rSquaredParts.Count > 2)
                {
                    point2.X += TextMeasurer.MeasureString(context, exponentPart, font).Width;
                    point2.Y += rSquaredShift;
                    string tailPart = (string)rSquaredParts[2];
                    context.DrawString(tailPart, label.GetFrame().GetFont(), new SolidBrush(label.GetFrame().GetColor()), point2);
                }
            }
        }
    }

    /// <summary>
    /// Draws the label's own text in bounds, mapping its horizontal and vertical alignment to
    /// string alignments for the cell text layout.
    /// </summary>
    private static void DrawLabelText(RenderContext context, RectangleF bounds, SliceLabel label)
    {
        CalloutStyle stringFormat = new CalloutStyle();
        stringFormat.SetAlignment(TextMeasurer.ToStringAlignment(label.GetHorizontalAlignment()));
        stringFormat.SetLineAlignment(TextMeasurer.ToStringAlignment(label.GetVerticalAlignment()));
        new CellTextLayout(bounds, stringFormat, label.GetText(), label.GetFrame().GetFont())
            .Draw(context);
    }

    /// <summary>
    /// Removes trailing '0' characters and the current culture's decimal separator from the end of
    /// text, stopping at the first other character. Example: "0.9500" becomes "0.95" and "1.000"
    /// becomes "1". Null or empty input returns "".
    /// </summary>
    private static string TrimTrailingZeros(string text)
    {
        if (text == null)
        {
            return "";
        }

        if (text == "")
        {
            return "";
        }

        char c2 = Convert.ToChar(global::System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int num = text.Length - 1;
        while (num >= 0 && (text[num] == '0' || text[num] == c2))
        {
            num--;
        }

        return text.Substring(0, num + 1);
    }
}
