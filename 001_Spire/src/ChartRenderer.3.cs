/*
 * Fits trendline coefficients to chart series data and then draws the trendlines and their labels.
 * RenderChart runs first. For each series it builds paired y and x arrays with GetSeriesData,
 * picks a Fit method by each BrushSettings item's Scope, and stores the coefficients and r-squared
 * on that item. DrawCategorySeries and DrawScatterSeries later read the stored coefficients, turn
 * them into pixel points through Evaluate or ComputeAverage, and draw them with Painter or
 * DrawPolyline. The curve and straight-line paths also leave their last drawn point in
 * trendline.wqs. DrawChartLabels anchors each item's text at that wqs point, so it relies on the
 * drawing methods having run first.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

internal partial struct ChartRenderer
{
    /// <summary>
    /// Works through each series from chart.dto() and each BrushSettings item in the series' ᜉ()
    /// list. For an item that passes the checks below, it stores r-squared through ᜂ and, for
    /// fitted kinds, the coefficients through ᜀ. The Draw and label methods read back what is
    /// stored here.
    /// </summary>
    internal static void RenderChart(ChartData chart)
    {
        foreach (DataSeries series in chart.dto())
        {
            // A series whose ᜉ() list is empty is skipped before any point data is gathered.
            if (series.ᜉ().Count == 0)
            {
                continue;
            }
            AxisRange axis = series.ᜣ() ? chart.ᜣ() : chart.dtm();
            for (int i = 0; i < series.ᜉ().Count; i++)
            {
                double[] yValues;
                double[] xValues;
                // Fresh arrays are built for every item because FitPower, FitLogarithmic,
                // FitExponential and the fixed-intercept path of FitLinear overwrite them in place
                // with logarithms or shifted values. Reusing one pair of arrays would feed one
                // item's transformed data into the next item's fit.
                GetSeriesData(series, axis, out yValues, out xValues);
                double rSquared = 0d;
                BrushSettings trendline = series.ᜉ().ᜁ(i);
                // Items whose ᜆ().ᜆ() is false are left untouched. Fitting also needs at least two
                // points that survived GetSeriesData; with fewer, nothing is written to the item,
                // not even r-squared.
                if (!trendline.ᜆ().ᜆ() || xValues.Length < 2 || yValues.Length < 2)
                {
                    continue;
                }
                // Evaluate reads the same Scope values, so each Fit method must return
                // coefficients in the layout Evaluate expects. For Option0 and Option5 the
                // multiplier sits at index 1 and the rate or exponent at index 0. For Option1 and
                // Option2 the slope sits at index 0 and the constant at index 1.
                switch (trendline.ᜋ())
                {
                    case Scope.Option0:
                        trendline.ᜀ(FitExponential(yValues, xValues, trendline.ᜎ(), trendline.ᜅ(), out rSquared));
                        break;
                    case Scope.Option1:
                        trendline.ᜀ(FitLinear(yValues, xValues, trendline.ᜎ(), trendline.ᜅ(), out rSquared));
                        break;
                    case Scope.Option2:
                        trendline.ᜀ(FitLogarithmic(yValues, xValues, out rSquared));
                        break;
                    // Option3 fits nothing here: the item's coefficients are not replaced and
                    // rSquared stays 0, which is what gets stored below. Its drawing averages raw
                    // points instead of evaluating a fit.
                    case Scope.Option3:
                        break;
                    case Scope.Option4:
                        // The polynomial order comes from trendline.ᜐ(). The fixed-intercept pair
                        // (flag ᜎ(), value ᜅ()) is shared with the linear and exponential fits.
                        trendline.ᜀ(FitPolynomial(yValues, xValues, trendline.ᜐ(), trendline.ᜎ(), trendline.ᜅ(), out rSquared));
                        break;
                    case Scope.Option5:
                        trendline.ᜀ(FitPower(yValues, xValues, out rSquared));
                        break;
                }
                // Every item that reaches the switch gets rSquared written. For Option3 and for
                // any Scope value not listed, that value is 0.
                trendline.ᜂ(rSquared);
            }
        }
    }

    /// <summary>
    /// Draws each drawable item of a series in the orientation where category positions run across
    /// bounds.Width and values rise or fall from baseline over bounds.Height. The value origin is
    /// the value that sits exactly on baseline.
    /// </summary>
    internal static void DrawCategorySeries(RenderContext5 context, DataSeries series, Rectangle bounds, float baseline, double origin)
    {
        // Nothing is drawn when ShapeLayoutHelper.IsEmptyRect reports the bounds empty.
        if (ShapeLayoutHelper.IsEmptyRect(bounds))
        {
            return;
        }
        for (int i = 0; i < series.ᜉ().Count; i++)
        {
            BrushSettings trendline = series.ᜉ().ᜁ(i);
            // An item is drawn only when ᜆ().ᜆ() is true and its coefficient array ᜌ() is non-null
            // and free of NaN. The Option3 moving average needs a valid array here too, even
            // though it never reads the coefficients.
            if (!trendline.ᜆ().ᜆ() || !HasValues(trendline.ᜌ()))
            {
                continue;
            }
            // Option1 is drawn as one straight segment between its two ends. Option3 is drawn as a
            // polyline through window averages. Option0, Option2, Option4 and Option5 are sampled
            // along the category range and drawn smooth.
            switch (trendline.ᜋ())
            {
                case Scope.Option0:
                case Scope.Option2:
                case Scope.Option4:
                case Scope.Option5:
                    DrawCategoryCurve(context, series, bounds, baseline, origin, trendline);
                    break;
                case Scope.Option1:
                    DrawCategoryLinear(context, series, bounds, baseline, origin, trendline);
                    break;
                case Scope.Option3:
                    DrawCategoryMovingAverage(context, series, bounds, baseline, origin, trendline);
                    break;
            }
        }
    }

    /// <summary>
    /// Same dispatch as DrawCategorySeries, but for the orientation where category positions run up
    /// bounds.Height and value offsets extend sideways from baseline over bounds.Width.
    /// </summary>
    internal static void DrawScatterSeries(RenderContext5 context, DataSeries series, Rectangle bounds, float baseline, double origin)
    {
        if (ShapeLayoutHelper.IsEmptyRect(bounds))
        {
            return;
        }
        for (int i = 0; i < series.ᜉ().Count; i++)
        {
            BrushSettings trendline = series.ᜉ().ᜁ(i);
            if (!trendline.ᜆ().ᜆ() || !HasValues(trendline.ᜌ()))
            {
                continue;
            }
            switch (trendline.ᜋ())
            {
                case Scope.Option0:
                case Scope.Option2:
                case Scope.Option4:
                case Scope.Option5:
                    DrawScatterCurve(context, series, bounds, baseline, origin, trendline);
                    break;
                case Scope.Option1:
                    DrawScatterLinear(context, series, bounds, baseline, origin, trendline);
                    break;
                case Scope.Option3:
                    DrawScatterMovingAverage(context, series, bounds, baseline, origin, trendline);
                    break;
            }
        }
    }

    /// <summary>
    /// Draws a straight Option1 trendline. Only the two ends, at minX and maxX, are evaluated and
    /// joined by one Painter.ᜁ segment, so no sampling is needed.
    /// </summary>
    private static void DrawCategoryLinear(RenderContext5 context, DataSeries series, Rectangle bounds, float baseline, double origin, BrushSettings trendline)
    {
        if (!trendline.ᜆ().ᜆ())
        {
            return;
        }
        ChartData chart = series.ᜫ();
        SeriesKind kind = series.ᝃ();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        // A series whose ᝃ() is not SeriesKind.ᜀ uses chart.ᜣ() and chart.ᜊ() as its category and
        // value axes. A SeriesKind.ᜀ series uses chart.dtm() and chart.ᜐ(). Every Draw method in
        // this file repeats this selection.
        if (kind != SeriesKind.ᜀ)
        {
            categoryAxis = chart.ᜣ();
            valueAxis = chart.ᜊ();
        }
        else
        {
            categoryAxis = chart.dtm();
            valueAxis = chart.ᜐ();
        }
        double minX;
        double maxX;
        // minX and maxX span the ᜉ() values of the usable points, widened by the item's own
        // extensions (see GetXRange).
        GetXRange(series, trendline, out minX, out maxX);
        // When an axis's ᜋ() flag is set, its bounds, unit and (for the value axis) the origin are
        // passed through ShapeLayoutHelper.ToLog10. All later ratios are then taken against those
        // converted numbers.
        double valueMin = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(valueAxis.__n9ba8e90e2376b82eff7294a5()) : valueAxis.__n9ba8e90e2376b82eff7294a5();
        double valueMax = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(valueAxis.__n72e339a6c48df2d7f70e5ceb()) : valueAxis.__n72e339a6c48df2d7f70e5ceb();
        origin = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(origin) : origin;
        double unit = categoryAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(categoryAxis.ᜇ()) : categoryAxis.ᜇ();
        double categoryMax = categoryAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(categoryAxis.__n72e339a6c48df2d7f70e5ceb()) : categoryAxis.__n72e339a6c48df2d7f70e5ceb();
        double categoryMin = categoryAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(categoryAxis.__n9ba8e90e2376b82eff7294a5()) : categoryAxis.__n9ba8e90e2376b82eff7294a5();
        // For this axis type, the unit read from ᜇ() above is replaced by the value LabelMetrics.ᜀ
        // computes from the axis and the chart's ᜰ().
        if (categoryAxis.__nf49f21b85715087a7275ff65() == spr᩻.ᜂ)
        {
            unit = LabelMetrics.ᜀ(ValueRange.ᜀ, categoryAxis.__n844e20388dd97f9e974f1348(), (int)categoryAxis.ᜇ(), 0, series.ᜫ().ᜰ());
        }
        double span;
        double start;
        double end;
        // When categoryAxis.ᜌ() or the chart's __n7e6de8310002e8a3b1672ab1() flag is set, the span
        // gains one extra unit and both ends move half a unit inward. Example: categoryMin 1,
        // categoryMax 5 and unit 1 give span 5, start 0.5 and end 4.5 for minX 1 and maxX 5.
        // Without the flag, the same values give span 4, start 0 and end 4.
        if (categoryAxis.ᜌ() || chart.__n7e6de8310002e8a3b1672ab1())
        {
            span = categoryMax - categoryMin + unit;
            start = minX - categoryMin + unit / 2d;
            end = maxX - categoryMin + unit - unit / 2d;
        }
        else
        {
            span = categoryMax - categoryMin;
            start = minX - categoryMin;
            end = maxX - categoryMin;
        }
        // Continuing the example with bounds.Width 500: scale is 100 pixels per unit, so x1 lands
        // 50 and x2 450 pixels in from the left edge. When categoryAxis.ᜎ() is set, both are
        // measured in from the right edge.
        double scale = bounds.Width / span;
        double x1 = start * scale;
        x1 = categoryAxis.ᜎ() ? bounds.Right - x1 : bounds.Left + x1;
        double y1 = baseline;
        // The vertical offset is the value's share of the value range times bounds.Height.
        // Example: value 30, origin 0, range 0 to 100 and height 200 give 60 pixels. That offset
        // is subtracted from baseline (upward on screen) normally, and added when valueAxis.ᜎ() is
        // set.
        double offset1 = (Evaluate(trendline, minX) - origin) / (valueMax - valueMin) * bounds.Height;
        if (valueAxis.ᜎ())
        {
            y1 += offset1;
        }
        else
        {
            y1 -= offset1;
        }
        double x2 = end * scale;
        x2 = categoryAxis.ᜎ() ? bounds.Right - x2 : bounds.Left + x2;
        double y2 = baseline;
        double offset2 = (Evaluate(trendline, maxX) - origin) / (valueMax - valueMin) * bounds.Height;
        if (valueAxis.ᜎ())
        {
            y2 += offset2;
        }
        else
        {
            y2 -= offset2;
        }
        Painter.ᜁ(context, (float)x1, (float)y1, (float)x2, (float)y2, trendline.ᜆ());
        // The end evaluated at maxX is kept in wqs; DrawChartLabels places this item's label
        // relative to it.
        trendline.wqs = new PointF((float)x2, (float)y2);
    }

    /// <summary>
    /// Draws a curved trendline (Option0, 2, 4 or 5) by evaluating the stored fit at evenly spaced
    /// category positions. The points are joined with DrawPolyline in smooth mode, and the position
    /// mapping matches DrawCategoryLinear.
    /// </summary>
    private static void DrawCategoryCurve(RenderContext5 context, DataSeries series, Rectangle bounds, float baseline, double origin, BrushSettings trendline)
    {
        if (!trendline.ᜆ().ᜆ())
        {
            return;
        }
        ChartData chart = series.ᜫ();
        SeriesKind kind = series.ᝃ();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        if (kind != SeriesKind.ᜀ)
        {
            categoryAxis = chart.ᜣ();
            valueAxis = chart.ᜊ();
        }
        else
        {
            categoryAxis = chart.dtm();
            valueAxis = chart.ᜐ();
        }
        double valueMin = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(valueAxis.__n9ba8e90e2376b82eff7294a5()) : valueAxis.__n9ba8e90e2376b82eff7294a5();
        double valueMax = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(valueAxis.__n72e339a6c48df2d7f70e5ceb()) : valueAxis.__n72e339a6c48df2d7f70e5ceb();
        origin = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(origin) : origin;
        double minX;
        double maxX;
        GetXRange(series, trendline, out minX, out maxX);
        double unit = categoryAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(categoryAxis.ᜇ()) : categoryAxis.ᜇ();
        double categoryMax = categoryAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(categoryAxis.__n72e339a6c48df2d7f70e5ceb()) : categoryAxis.__n72e339a6c48df2d7f70e5ceb();
        double categoryMin = categoryAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(categoryAxis.__n9ba8e90e2376b82eff7294a5()) : categoryAxis.__n9ba8e90e2376b82eff7294a5();
        if (categoryAxis.__nf49f21b85715087a7275ff65() == spr᩻.ᜂ)
        {
            unit = LabelMetrics.ᜀ(ValueRange.ᜀ, categoryAxis.__n844e20388dd97f9e974f1348(), (int)categoryAxis.ᜇ(), 0, series.ᜫ().ᜰ());
        }
        bool betweenCategories = categoryAxis.ᜌ() || chart.__n7e6de8310002e8a3b1672ab1();
        double span = betweenCategories ? categoryMax - categoryMin + unit : categoryMax - categoryMin;
        ArrayList points = new ArrayList();
        // step is the span covered by one pixel, giving roughly one sample per horizontal pixel.
        // Example: span 5 over 500 pixels gives step 0.01, so a range from 1 to 5 yields about 400
        // samples.
        double step = span / bounds.Width;
        // Sampling is clamped to the axis range, so the curve stops at categoryMin and categoryMax
        // even when GetXRange widened minX or maxX beyond them.
        double start = minX < categoryMin ? categoryMin : minX;
        double end = maxX > categoryMax ? categoryMax : maxX;
        // Because position grows by repeated floating-point addition, the last sample can fall
        // slightly short of end.
        for (double position = start; position <= end; position += step)
        {
            double x;
            if (betweenCategories)
            {
                x = (position - categoryMin + unit / 2d) * bounds.Width / span;
            }
            else
            {
                x = (position - categoryMin) * bounds.Width / span;
            }
            x = categoryAxis.ᜎ() ? bounds.Right - x : bounds.Left + x;
            double y = baseline;
            // For Option2, Math.Log in Evaluate gives NaN for negative positions and negative
            // infinity at zero. Such results pass into the point's coordinates unchanged.
            double offset = (Evaluate(trendline, position) - origin) / (valueMax - valueMin) * bounds.Height;
            if (valueAxis.ᜎ())
            {
                y += offset;
            }
            else
            {
                y -= offset;
            }
            points.Add(new PointF((float)x, (float)y));
        }
        // Smooth mode is requested; DrawPolyline draws nothing when fewer than two samples were
        // produced.
        DrawPolyline(context, points, trendline, true);
        // The last sample becomes the label anchor in wqs. When no sample was produced, wqs keeps
        // whatever it held before.
        if (points.Count > 0)
        {
            trendline.wqs = (PointF)points[points.Count - 1];
        }
    }

    /// <summary>
    /// Draws an Option3 trendline. For each data point from index ᜇ()-1 onward, it averages the ᜇ()
    /// points ending there and plots that average at the point's own ᜍ() position. The results are
    /// joined with straight segments.
    /// </summary>
    private static void DrawCategoryMovingAverage(RenderContext5 context, DataSeries series, Rectangle bounds, float baseline, double origin, BrushSettings trendline)
    {
        if (!trendline.ᜆ().ᜆ())
        {
            return;
        }
        ChartData chart = series.ᜫ();
        SeriesKind kind = series.ᝃ();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        if (kind != SeriesKind.ᜀ)
        {
            categoryAxis = chart.ᜣ();
            valueAxis = chart.ᜊ();
        }
        else
        {
            categoryAxis = chart.dtm();
            valueAxis = chart.ᜐ();
        }
        double valueMin = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(valueAxis.__n9ba8e90e2376b82eff7294a5()) : valueAxis.__n9ba8e90e2376b82eff7294a5();
        double valueMax = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(valueAxis.__n72e339a6c48df2d7f70e5ceb()) : valueAxis.__n72e339a6c48df2d7f70e5ceb();
        origin = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(origin) : origin;
        double unit = categoryAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(categoryAxis.ᜇ()) : categoryAxis.ᜇ();
        double categoryMax = categoryAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(categoryAxis.__n72e339a6c48df2d7f70e5ceb()) : categoryAxis.__n72e339a6c48df2d7f70e5ceb();
        double categoryMin = categoryAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(categoryAxis.__n9ba8e90e2376b82eff7294a5()) : categoryAxis.__n9ba8e90e2376b82eff7294a5();
        if (categoryAxis.__nf49f21b85715087a7275ff65() == spr᩻.ᜂ)
        {
            unit = LabelMetrics.ᜀ(ValueRange.ᜀ, categoryAxis.__n844e20388dd97f9e974f1348(), (int)categoryAxis.ᜇ(), 0, series.ᜫ().ᜰ());
        }
        bool betweenCategories = categoryAxis.ᜌ() || chart.__n7e6de8310002e8a3b1672ab1();
        double span = betweenCategories ? categoryMax - categoryMin + unit : categoryMax - categoryMin;
        double scale = bounds.Width / span;
        ArrayList points = new ArrayList();
        // Points are taken from series.ᜐ() by list index, so each averaging window follows list
        // order, not sorted positions.
        BeamGroup group = series.ᜐ();
        ArrayList dataPoints = group.ᜂ();
        // Starting at period-1 makes every window full-length. Example: a period of 2 over five
        // points plots averages at indices 1 to 4. A period larger than the point count plots
        // nothing.
        for (int i = trendline.ᜇ() - 1; i < dataPoints.Count; i++)
        {
            DataPoint2 point = (DataPoint2)dataPoints[i];
            double average;
            // A window whose points are all null or flagged by ᜁ() adds no point, rather than
            // plotting an average of 0.
            if (ComputeAverage(i, trendline.ᜇ(), dataPoints, out average))
            {
                continue;
            }
            double x;
            if (betweenCategories)
            {
                // The x position is the current point's ᜍ(), not an evaluated coordinate, and it
                // is not clamped to the axis range.
                x = (point.ᜍ() - categoryMin + unit / 2d) * scale;
            }
            else
            {
                x = (point.ᜍ() - categoryMin) * scale;
            }
            x = categoryAxis.ᜎ() ? bounds.Right - x : bounds.Left + x;
            double y = baseline;
            double offset = (average - origin) / (valueMax - valueMin) * bounds.Height;
            if (valueAxis.ᜎ())
            {
                y += offset;
            }
            else
            {
                y -= offset;
            }
            points.Add(new PointF((float)x, (float)y));
        }
        // Drawn unsmoothed. Unlike the fitted cases, wqs is not updated here, so this item's label
        // uses whatever anchor was stored before.
        DrawPolyline(context, points, trendline, false);
    }

    /// <summary>
    /// Straight-line variant for the rotated orientation. Category positions scale over
    /// bounds.Height, measured up from bounds.Bottom, or down from bounds.Top when categoryAxis.ᜎ()
    /// is set. Value offsets scale over bounds.Width, measured right from baseline, or left when
    /// valueAxis.ᜎ() is set.
    /// </summary>
    private static void DrawScatterLinear(RenderContext5 context, DataSeries series, Rectangle bounds, float baseline, double origin, BrushSettings trendline)
    {
        if (!trendline.ᜆ().ᜆ())
        {
            return;
        }
        ChartData chart = series.ᜫ();
        SeriesKind kind = series.ᝃ();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        if (kind != SeriesKind.ᜀ)
        {
            categoryAxis = chart.ᜣ();
            valueAxis = chart.ᜊ();
        }
        else
        {
            categoryAxis = chart.dtm();
            valueAxis = chart.ᜐ();
        }
        double minX;
        double maxX;
        GetXRange(series, trendline, out minX, out maxX);
        double valueMin = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(valueAxis.__n9ba8e90e2376b82eff7294a5()) : valueAxis.__n9ba8e90e2376b82eff7294a5();
        double valueMax = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(valueAxis.__n72e339a6c48df2d7f70e5ceb()) : valueAxis.__n72e339a6c48df2d7f70e5ceb();
        origin = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(origin) : origin;
        double unit = categoryAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(categoryAxis.ᜇ()) : categoryAxis.ᜇ();
        double categoryMax = categoryAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(categoryAxis.__n72e339a6c48df2d7f70e5ceb()) : categoryAxis.__n72e339a6c48df2d7f70e5ceb();
        double categoryMin = categoryAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(categoryAxis.__n9ba8e90e2376b82eff7294a5()) : categoryAxis.__n9ba8e90e2376b82eff7294a5();
        if (categoryAxis.__nf49f21b85715087a7275ff65() == spr᩻.ᜂ)
        {
            unit = LabelMetrics.ᜀ(ValueRange.ᜀ, categoryAxis.__n844e20388dd97f9e974f1348(), (int)categoryAxis.ᜇ(), 0, series.ᜫ().ᜰ());
        }
        double span;
        double start;
        double end;
        if (categoryAxis.ᜌ() || chart.__n7e6de8310002e8a3b1672ab1())
        {
            span = categoryMax - categoryMin + unit;
            start = minX - categoryMin + unit / 2d;
            end = maxX - categoryMin + unit - unit / 2d;
        }
        else
        {
            span = categoryMax - categoryMin;
            start = minX - categoryMin;
            end = maxX - categoryMin;
        }
        // Example: span 5 over bounds.Height 250 gives 50 pixels per unit, so start 0.5 puts y1 25
        // pixels above bounds.Bottom in the normal direction.
        double scale = bounds.Height / span;
        double y1 = start * scale;
        y1 = categoryAxis.ᜎ() ? bounds.Top + y1 : bounds.Bottom - y1;
        double x1 = baseline;
        // Example: value 30, origin 0, range 0 to 100 and bounds.Width 400 put x1 120 pixels to
        // the right of baseline, or to its left when valueAxis.ᜎ() is set.
        double offset1 = (Evaluate(trendline, minX) - origin) / (valueMax - valueMin) * bounds.Width;
        if (valueAxis.ᜎ())
        {
            x1 -= offset1;
        }
        else
        {
            x1 += offset1;
        }
        double y2 = end * scale;
        y2 = categoryAxis.ᜎ() ? bounds.Top + y2 : bounds.Bottom - y2;
        double x2 = baseline;
        double offset2 = (Evaluate(trendline, maxX) - origin) / (valueMax - valueMin) * bounds.Width;
        if (valueAxis.ᜎ())
        {
            x2 -= offset2;
        }
        else
        {
            x2 += offset2;
        }
        Painter.ᜁ(context, (float)x1, (float)y1, (float)x2, (float)y2, trendline.ᜆ());
        // As in the upright case, the maxX end becomes the label anchor.
        trendline.wqs = new PointF((float)x2, (float)y2);
    }

    /// <summary>
    /// Curved variant for the rotated orientation. It samples one step per vertical pixel and maps
    /// positions up bounds.Height and values across bounds.Width.
    /// </summary>
    private static void DrawScatterCurve(RenderContext5 context, DataSeries series, Rectangle bounds, float baseline, double origin, BrushSettings trendline)
    {
        if (!trendline.ᜆ().ᜆ())
        {
            return;
        }
        ChartData chart = series.ᜫ();
        SeriesKind kind = series.ᝃ();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        if (kind != SeriesKind.ᜀ)
        {
            categoryAxis = chart.ᜣ();
            valueAxis = chart.ᜊ();
        }
        else
        {
            categoryAxis = chart.dtm();
            valueAxis = chart.ᜐ();
        }
        double valueMin = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(valueAxis.__n9ba8e90e2376b82eff7294a5()) : valueAxis.__n9ba8e90e2376b82eff7294a5();
        double valueMax = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(valueAxis.__n72e339a6c48df2d7f70e5ceb()) : valueAxis.__n72e339a6c48df2d7f70e5ceb();
        origin = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(origin) : origin;
        double minX;
        double maxX;
        GetXRange(series, trendline, out minX, out maxX);
        double unit = categoryAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(categoryAxis.ᜇ()) : categoryAxis.ᜇ();
        double categoryMax = categoryAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(categoryAxis.__n72e339a6c48df2d7f70e5ceb()) : categoryAxis.__n72e339a6c48df2d7f70e5ceb();
        double categoryMin = categoryAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(categoryAxis.__n9ba8e90e2376b82eff7294a5()) : categoryAxis.__n9ba8e90e2376b82eff7294a5();
        if (categoryAxis.__nf49f21b85715087a7275ff65() == spr᩻.ᜂ)
        {
            unit = LabelMetrics.ᜀ(ValueRange.ᜀ, categoryAxis.__n844e20388dd97f9e974f1348(), (int)categoryAxis.ᜇ(), 0, series.ᜫ().ᜰ());
        }
        bool betweenCategories = categoryAxis.ᜌ() || chart.__n7e6de8310002e8a3b1672ab1();
        double span = betweenCategories ? categoryMax - categoryMin + unit : categoryMax - categoryMin;
        ArrayList points = new ArrayList();
        double step = span / bounds.Height;
        // Unlike DrawCategoryCurve, the sampled range here runs from minX to maxX as returned by
        // GetXRange, with no clamping to categoryMin or categoryMax.
        for (double position = minX; position <= maxX; position += step)
        {
            double y;
            if (betweenCategories)
            {
                y = (position - categoryMin + unit / 2d) * bounds.Height / span;
            }
            else
            {
                y = (position - categoryMin) * bounds.Height / span;
            }
            y = categoryAxis.ᜎ() ? bounds.Top + y : bounds.Bottom - y;
            double x = baseline;
            double offset = (Evaluate(trendline, position) - origin) / (valueMax - valueMin) * bounds.Width;
            if (valueAxis.ᜎ())
            {
                x -= offset;
            }
            else
            {
                x += offset;
            }
            points.Add(new PointF((float)x, (float)y));
        }
        DrawPolyline(context, points, trendline, true);
        if (points.Count > 0)
        {
            // The last sample becomes the label anchor, as in the upright curve.
            trendline.wqs = (PointF)points[points.Count - 1];
        }
    }

    /// <summary>
    /// Moving-average variant for the rotated orientation. Windows, skipping and the unsmoothed
    /// polyline work as in DrawCategoryMovingAverage, with positions mapped over bounds.Height and
    /// averages over bounds.Width.
    /// </summary>
    private static void DrawScatterMovingAverage(RenderContext5 context, DataSeries series, Rectangle bounds, float baseline, double origin, BrushSettings trendline)
    {
        if (!trendline.ᜆ().ᜆ())
        {
            return;
        }
        ChartData chart = series.ᜫ();
        SeriesKind kind = series.ᝃ();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        if (kind != SeriesKind.ᜀ)
        {
            categoryAxis = chart.ᜣ();
            valueAxis = chart.ᜊ();
        }
        else
        {
            categoryAxis = chart.dtm();
            valueAxis = chart.ᜐ();
        }
        double valueMin = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(valueAxis.__n9ba8e90e2376b82eff7294a5()) : valueAxis.__n9ba8e90e2376b82eff7294a5();
        double valueMax = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(valueAxis.__n72e339a6c48df2d7f70e5ceb()) : valueAxis.__n72e339a6c48df2d7f70e5ceb();
        origin = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(origin) : origin;
        double unit = categoryAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(categoryAxis.ᜇ()) : categoryAxis.ᜇ();
        double categoryMax = categoryAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(categoryAxis.__n72e339a6c48df2d7f70e5ceb()) : categoryAxis.__n72e339a6c48df2d7f70e5ceb();
        double categoryMin = categoryAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(categoryAxis.__n9ba8e90e2376b82eff7294a5()) : categoryAxis.__n9ba8e90e2376b82eff7294a5();
        if (categoryAxis.__nf49f21b85715087a7275ff65() == spr᩻.ᜂ)
        {
            unit = LabelMetrics.ᜀ(ValueRange.ᜀ, categoryAxis.__n844e20388dd97f9e974f1348(), (int)categoryAxis.ᜇ(), 0, series.ᜫ().ᜰ());
        }
        bool betweenCategories = categoryAxis.ᜌ() || chart.__n7e6de8310002e8a3b1672ab1();
        double span = betweenCategories ? categoryMax - categoryMin + unit : categoryMax - categoryMin;
        double scale = bounds.Height / span;
        ArrayList points = new ArrayList();
        BeamGroup group = series.ᜐ();
        ArrayList dataPoints = group.ᜂ();
        for (int i = trendline.ᜇ() - 1; i < dataPoints.Count; i++)
        {
            DataPoint2 point = (DataPoint2)dataPoints[i];
            double average;
            if (ComputeAverage(i, trendline.ᜇ(), dataPoints, out average))
            {
                continue;
            }
            double y;
            if (betweenCategories)
            {
                y = (point.ᜍ() - categoryMin + unit / 2d) * scale;
            }
            else
            {
                y = (point.ᜍ() - categoryMin) * scale;
            }
            y = categoryAxis.ᜎ() ? bounds.Top + y : bounds.Bottom - y;
            double x = baseline;
            double offset = (average - origin) / (valueMax - valueMin) * bounds.Width;
            if (valueAxis.ᜎ())
            {
                x -= offset;
            }
            else
            {
                x += offset;
            }
            points.Add(new PointF((float)x, (float)y));
        }
        DrawPolyline(context, points, trendline, false);
    }

    /// <summary>
    /// Averages the window of period points that ends at index end. It returns true when every
    /// point in the window is null or flagged by ᜁ(), which makes the caller skip that window.
    /// Otherwise it returns false with the average. The caller must pass end of at least period-1
    /// so the window starts at index 0 or later.
    /// </summary>
    private static bool ComputeAverage(int end, int period, ArrayList points, out double average)
    {
        double sum = 0d;
        int skipped = 0;
        for (int i = end - period + 1; i <= end; i++)
        {
            DataPoint2 point = (DataPoint2)points[i];
            if (point == null || point.ᜁ())
            {
                skipped++;
                continue;
            }
            // This reads the same __ne22aa5195d3e052c35b9387e() value that GetSeriesData passes to
            // the fits as y.
            sum += point.__ne22aa5195d3e052c35b9387e();
        }
        // The sum is divided by the number of points actually used, not by period, so gaps do not
        // pull the average toward zero. Example: period 3 over values 2, null, 8 skips one point,
        // sums 10 and returns 5.
        if (period == skipped)
        {
            average = 0d;
            return true;
        }
        average = sum / (period - skipped);
        return false;
    }

    /// <summary>
    /// Evaluates the item's stored fit at x, choosing the formula by the item's Scope. It assumes
    /// the coefficient layout produced by the matching Fit method.
    /// </summary>
    private static double Evaluate(BrushSettings trendline, double x)
    {
        double[] coefficients = trendline.ᜌ();
        switch (trendline.ᜋ())
        {
            case Scope.Option0:
                // The base is Euler's number, so this equals c1 × Math.Exp(c0 × x). FitExponential
                // stores the multiplier at index 1 and the rate at index 0.
                return coefficients[1] * Math.Pow(2.718281828459045, coefficients[0] * x);
            case Scope.Option1:
                return coefficients[0] * x + coefficients[1];
            case Scope.Option2:
                return coefficients[0] * Math.Log(x) + coefficients[1];
            case Scope.Option4:
            {
                double result = 0d;
                // Coefficients are read highest power first. Example: [2, 3, 4] at x = 2 gives 2·4
                // + 3·2 + 4 = 18.
                for (int i = 0; i < coefficients.Length; i++)
                {
                    result += coefficients[i] * Math.Pow(x, coefficients.Length - 1 - i);
                }
                return result;
            }
            case Scope.Option5:
                // Power form c1 × x^c0; Math.Pow returns NaN for negative x with a non-integer
                // exponent.
                return coefficients[1] * Math.Pow(x, coefficients[0]);
            // Option3 and any other Scope evaluate to 0.
            default:
                return 0d;
        }
    }

    /// <summary>
    /// Copies the points into an array and draws them with the pen that Painter.ᜀ builds from the
    /// item's ᜆ() settings. smooth selects context.ᜂ; otherwise context.ᜃ is used. Every element
    /// must be a boxed PointF for CopyTo into a PointF[] to succeed, and lists of zero or one point
    /// draw nothing.
    /// </summary>
    internal static void DrawPolyline(RenderContext5 context, IList points, BrushSettings trendline, bool smooth)
    {
        PointF[] array = new PointF[points.Count];
        points.CopyTo(array, 0);
        if (array.Length > 1)
        {
            Pen pen = Painter.ᜀ(trendline.ᜆ());
            if (smooth)
            {
                context.ᜂ(pen, array);
            }
            else
            {
                context.ᜃ(pen, array);
            }
        }
    }

    /// <summary>
    /// Builds parallel y and x arrays from series.ᜐ() for fitting, in list order. Points that are
    /// null or flagged by ᜁ() are dropped. Points flagged by ᜏ() are kept, but their x is replaced
    /// by the smallest ᜍ() among usable points that are not ᜏ()-flagged.
    /// </summary>
    private static void GetSeriesData(DataSeries series, AxisRange axis, out double[] values, out double[] xValues)
    {
        // 2147483647.0 equals int.MaxValue and serves as the starting minimum. If no point
        // qualifies, it stays and becomes the x of every ᜏ()-flagged point.
        double minX = 2147483647.0;
        for (int i = 0; i < series.ᜐ().Count; i++)
        {
            DataPoint2 point = series.ᜐ().ᜁ(i);
            if (point != null && !point.ᜁ() && !point.ᜏ() && point.ᜍ() < minX)
            {
                minX = point.ᜍ();
            }
        }
        // The array length is the list count minus the dropped points, so the third loop fills
        // exactly count entries. Example: points with ᜍ() 3, 5 and 4, where the 5 is ᜏ()-flagged,
        // give xValues 3, 3, 4.
        int count = series.ᜐ().Count;
        for (int i = 0; i < series.ᜐ().Count; i++)
        {
            DataPoint2 point = series.ᜐ().ᜁ(i);
            if (point == null || point.ᜁ())
            {
                count--;
            }
        }
        values = new double[count];
        xValues = new double[count];
        int index = 0;
        for (int i = 0; i < series.ᜐ().Count; i++)
        {
            DataPoint2 point = series.ᜐ().ᜁ(i);
            if (point == null || point.ᜁ())
            {
                continue;
            }
            values[index] = point.__ne22aa5195d3e052c35b9387e();
            if (point.ᜏ())
            {
                xValues[index] = minX;
            }
            else
            {
                xValues[index] = point.ᜍ();
            }
            index++;
        }
    }

    /// <summary>
    /// Finds the smallest and largest ᜉ() value over points that are non-null and not flagged by
    /// ᜁ(). It then widens the range by trendline.ᜂ() below and trendline.ᜊ() above. Example:
    /// values 2, 7 and 4 with extensions 1 and 3 give min 1 and max 10.
    /// </summary>
    private static void GetXRange(DataSeries series, BrushSettings trendline, out double min, out double max)
    {
        min = 2147483647.0;
        max = -2147483648.0;
        BeamGroup points = series.ᜐ();
        bool first = true;
        for (int i = 0; i < points.Count; i++)
        {
            if (points.ᜀ(i) == null || points.ᜀ(i).ᜁ())
            {
                continue;
            }
            double value = points.ᜀ(i).ᜉ();
            // The first accepted value seeds both ends, so the int-range starting values survive
            // only when nothing is accepted.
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
        // With no accepted point the range collapses to 0..0 before the extensions are applied, so
        // the result is just -ᜂ() to ᜊ().
        if (first)
        {
            min = 0d;
            max = 0d;
        }
        min = min - trendline.ᜂ();
        max = max + trendline.ᜊ();
    }

    /// <summary>
    /// Returns true only for a non-null array with no NaN entry; the Draw and label methods use it
    /// to decide whether an item's coefficients can be used.
    /// </summary>
    private static bool HasValues(double[] values)
    {
        if (values == null)
        {
            return false;
        }
        for (int i = 0; i < values.Length; i++)
        {
            if (double.IsNaN(values[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Fits y = c0·x + c1 with a single predictor column. Without a fixed intercept, the result
    /// comes from sprᤸ.ᜁ. With one, y is first shifted by the intercept and sprᤸ.ᜀ is used instead.
    /// result[0] supplies the coefficients and result[2][0] the r-squared.
    /// </summary>
    private static double[] FitLinear(double[] yValues, double[] xValues, bool setIntercept, double intercept, out double rSquared)
    {
        double[][] matrix = new double[yValues.Length][];
        for (int i = 0; i < yValues.Length; i++)
        {
            matrix[i] = new double[1] { xValues[i] };
        }
        object[][] result;
        if (!setIntercept)
        {
            result = sprᤸ.ᜁ(yValues, matrix);
        }
        else
        {
            for (int i = 0; i < yValues.Length; i++)
            {
                // This loop overwrites the caller's yValues. RenderChart rebuilds the arrays for
                // each item, so the shift never piles up across items.
                yValues[i] = yValues[i] - intercept;
            }
            result = sprᤸ.ᜀ(yValues, matrix);
        }
        double[] coefficients = new double[result[0].Length];
        for (int i = 0; i < coefficients.Length; i++)
        {
            coefficients[i] = (double)result[0][i];
            // The last slot is forced to the requested intercept, which Evaluate reads as the
            // constant term. Example: intercept 4 leaves [slope, 4].
            if (i == coefficients.Length - 1 && setIntercept)
            {
                coefficients[i] = intercept;
            }
        }
        rSquared = (double)result[2][0];
        return coefficients;
    }

    /// <summary>
    /// Builds a matrix of powers x, x², …, x^order for each point and fits it the same way as
    /// FitLinear, including the in-place intercept shift and the overwrite of the last coefficient.
    /// </summary>
    private static double[] FitPolynomial(double[] yValues, double[] xValues, int order, bool setIntercept, double intercept, out double rSquared)
    {
        double[][] matrix = new double[xValues.Length][];
        // The order is capped at one less than the number of points. Example: three points with
        // order 5 are fitted with order 2.
        if (order > xValues.Length - 1)
        {
            order = xValues.Length - 1;
        }
        for (int i = 0; i < xValues.Length; i++)
        {
            // Each column multiplies the previous one by x. Example: for x = 3 and order 2, the
            // row is [3, 9].
            matrix[i] = new double[order];
            matrix[i][0] = xValues[i];
            for (int j = 1; j < order; j++)
            {
                matrix[i][j] = xValues[i] * matrix[i][j - 1];
            }
        }
        object[][] result;
        if (!setIntercept)
        {
            result = sprᤸ.ᜁ(yValues, matrix);
        }
        else
        {
            for (int i = 0; i < yValues.Length; i++)
            {
                yValues[i] = yValues[i] - intercept;
            }
            result = sprᤸ.ᜀ(yValues, matrix);
        }
        double[] coefficients = new double[result[0].Length];
        for (int i = 0; i < coefficients.Length; i++)
        {
            coefficients[i] = (double)result[0][i];
            if (i == coefficients.Length - 1 && setIntercept)
            {
                // As in FitLinear, a fixed intercept replaces the last returned coefficient.
                coefficients[i] = intercept;
            }
        }
        rSquared = (double)result[2][0];
        return coefficients;
    }

    /// <summary>
    /// Takes natural logs of both arrays in place and fits a straight line, ln y = c0·ln x + c1.
    /// Exponentiating c1 gives the multiplier Evaluate uses in c1·x^c0. Example: for data on y =
    /// 2x³, the log-space line has slope 3 and constant ln 2, which this step turns back into 2.
    /// </summary>
    private static double[] FitPower(double[] yValues, double[] xValues, out double rSquared)
    {
        for (int i = 0; i < yValues.Length; i++)
        {
            // Math.Log gives NaN for negative input and negative infinity for zero, and those
            // values go straight into the fit.
            yValues[i] = Math.Log(yValues[i]);
            xValues[i] = Math.Log(xValues[i]);
        }
        double[] result = FitLinear(yValues, xValues, false, 0d, out rSquared);
        result[1] = Math.Exp(result[1]);
        return result;
    }

    /// <summary>
    /// Replaces each x by ln x in place and fits y = c0·ln x + c1, the form Evaluate uses for
    /// Option2; y is left unchanged.
    /// </summary>
    private static double[] FitLogarithmic(double[] yValues, double[] xValues, out double rSquared)
    {
        for (int i = 0; i < yValues.Length; i++)
        {
            xValues[i] = Math.Log(xValues[i]);
        }
        double[] result = FitLinear(yValues, xValues, false, 0d, out rSquared);
        return result;
    }

    /// <summary>
    /// Fits ln y linearly against x, so c0 is the rate and exp(c1) the multiplier in c1·e^(c0·x).
    /// With a fixed intercept, the intercept is logged before being passed on, and the original
    /// value is put back into index 1 afterward.
    /// </summary>
    private static double[] FitExponential(double[] yValues, double[] xValues, bool setIntercept, double intercept, out double rSquared)
    {
        for (int i = 0; i < yValues.Length; i++)
        {
            yValues[i] = Math.Log(yValues[i]);
        }
        double logIntercept = 0d;
        if (setIntercept)
        {
            // Example: intercept 5 is passed to FitLinear as ln 5 ≈ 1.609. FitLinear writes 1.609
            // into index 1, which the branch below replaces with 5.
            logIntercept = Math.Log(intercept);
        }
        double[] result = FitLinear(yValues, xValues, setIntercept, logIntercept, out rSquared);
        if (setIntercept)
        {
            result[1] = intercept;
        }
        else
        {
            result[1] = Math.Exp(result[1]);
        }
        return result;
    }

    /// <summary>
    /// Draws the text for each drawable item, anchored at the wqs point left by the drawing
    /// methods. Custom text from the item's __n9ba8e90e2376b82eff7294a5() object takes priority.
    /// Otherwise an equation line and an r-squared line are assembled, measured, centered against
    /// each other and drawn over a filled and outlined background.
    /// </summary>
    internal static void DrawChartLabels(RenderContext5 context, DataSeries series)
    {
        bool below = false;
        // For these three AxisKind values the label is centered horizontally 10 pixels below the
        // anchor. For any other kind, its right edge sits 8 pixels left of the anchor and it is
        // centered vertically on it.
        if (series.ᜮ() == AxisKind.ᜆ || series.ᜮ() == AxisKind.ᜇ || series.ᜮ() == AxisKind.ᜈ)
        {
            below = true;
        }
        for (int index = 0; index < series.ᜉ().Count; index++)
        {
            BrushSettings trendline = series.ᜉ().ᜁ(index);
            if (!trendline.ᜆ().ᜆ() || !HasValues(trendline.ᜌ()))
            {
                continue;
            }
            string text = null;
            // Non-null custom text replaces the generated equation. The continue at the end of
            // this block skips the equation path even when the custom text is empty and nothing
            // gets drawn.
            if (trendline.__n9ba8e90e2376b82eff7294a5().ᜏ() != null)
            {
                text = trendline.__n9ba8e90e2376b82eff7294a5().ᜏ();
                // When ᜐ() on the custom text object has entries, the label size comes from the
                // model's stored width and height, and the text is drawn through DrawTextBlock.
                if (trendline.__n9ba8e90e2376b82eff7294a5().ᜐ().Count > 0)
                {
                    ShapeState label = trendline.wqu();
                    Size labelSize = new Size(label.Model().__ne22aa5195d3e052c35b9387e(), label.Model().__n9ba8e90e2376b82eff7294a5());
                    // Example: anchor (300, 200) and size 80 by 20 give a rectangle at (212, 190).
                    // In the below case it is at (260, 210).
                    Rectangle labelBounds = new Rectangle((int)trendline.wqs.X - labelSize.Width - 8, (int)trendline.wqs.Y - labelSize.Height / 2, labelSize.Width, labelSize.Height);
                    if (below)
                    {
                        labelBounds = new Rectangle((int)trendline.wqs.X - labelSize.Width / 2, (int)trendline.wqs.Y + 10, labelSize.Width, labelSize.Height);
                    }
                    // yxu is assigned and yyi() is called before yxt is read. The drawn rectangle
                    // comes from yxt, not directly from labelBounds.
                    label.Model().yxu = labelBounds;
                    label.Model().yyi();
                    RectangleF textBounds = new RectangleF((float)label.Model().yxt.X, (float)label.Model().yxt.Y, (float)label.Model().__ne22aa5195d3e052c35b9387e(), (float)label.Model().yxt.Height);
                    DrawTextBlock(context, textBounds, label);
                }
                else if (text != "")
                {
                    // Plain text is measured by TextMeasurer2.ᜁ within a maximum size taken from
                    // wqt(). It is then drawn by sprḴ.ᜀ over a background that extends 4 pixels
                    // above and below the text.
                    ShapeState label = trendline.wqu();
                    SizeF maxSize = new SizeF((float)trendline.wqt().__n9d088a6996e792cf3545a42f(), (float)trendline.wqt().ᜤ());
                    Size textSize = TextMeasurer2.ᜁ(context, text, label.__n6235e2d6b703075f237d6e78(), label.Model().ᜆ(), maxSize, label.FillMode(), label.StrokeMode());
                    Rectangle labelBounds = new Rectangle((int)trendline.wqs.X - textSize.Width - 8, (int)trendline.wqs.Y - textSize.Height / 2, textSize.Width, textSize.Height);
                    if (below)
                    {
                        labelBounds = new Rectangle((int)trendline.wqs.X - textSize.Width / 2, (int)trendline.wqs.Y + 10, textSize.Width, textSize.Height);
                    }
                    label.Model().yxu = labelBounds;
                    label.Model().yyi();
                    RectangleF textBounds = new RectangleF((float)label.Model().yxt.X, (float)label.Model().yxt.Y, (float)label.Model().yxt.Width, (float)label.Model().yxt.Height);
                    // sprḴ.ᜀ adjusts textBounds by reference against wqt(), and the background
                    // rectangle is copied from the adjusted value.
                    sprḴ.ᜀ(ref textBounds, trendline.wqt());
                    RectangleF backgroundBounds = textBounds;
                    backgroundBounds.Inflate(0f, 4f);
                    BrushFactory.ᜀ(context, backgroundBounds, label.Model().yye());
                    Painter.ᜀ(context, backgroundBounds, label.Model().ᜟ());
                    sprḴ.ᜀ(context, label, Rectangle.Round(textBounds), text, label.__n6235e2d6b703075f237d6e78(), label.Model().ᜆ(), label.Model().ᜈ(), label.FillMode(), label.StrokeMode());
                }
                continue;
            }
            // equation holds up to three pieces drawn left to right; the second piece is drawn in
            // a smaller font and raised. rSquaredParts holds exactly three pieces whenever
            // r-squared is shown, laid out the same way.
            ArrayList equation = new ArrayList();
            ArrayList rSquaredParts = new ArrayList();
            // ᜈ() turns on the equation text. terms holds formatted coefficient texts from ᜀ,
            // indexed like coefficients.
            if (trendline.ᜈ())
            {
                double[] coefficients = trendline.ᜌ();
                string[] terms = ᜀ(trendline.ᜌ(), trendline);
                // A polynomial with fewer than three coefficients is laid out as a linear
                // equation, because the Option4 branch reads indices 0 to 2.
                switch (trendline.ᜋ() == Scope.Option4 && coefficients.Length < 3 ? Scope.Option1 : trendline.ᜋ())
                {
                    // All literal pieces come from TextLineFormatCollection.b. A negative
                    // coefficient adds an extra fixed piece, and a coefficient whose magnitude is
                    // exactly 1 has its formatted term replaced by a fixed piece. The multiplier
                    // from index 1 is the first entry, and the rate from index 0 becomes the
                    // second, small and raised entry.
                    case Scope.Option0:
                        text = Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                        if (coefficients[1] < 0d)
                        {
                            text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                        }
                        if (Math.Abs(coefficients[1]) != 1d)
                        {
                            text = string.Concat(text, terms[1], Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
                        }
                        else
                        {
                            text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                        }
                        equation.Add(text);
                        text = "";
                        if (coefficients[0] < 0d)
                        {
                            text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                        }
                        if (Math.Abs(coefficients[0]) != 1d)
                        {
                            text = string.Concat(text, terms[0], Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
                        }
                        else
                        {
                            text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                        }
                        equation.Add(text);
                        break;
                    // Linear layout: one entry. The constant from index 1 is appended only when
                    // nonzero, with one fixed connector for positive values and another for
                    // negative values.
                    case Scope.Option1:
                        text = Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                        if (coefficients[0] < 0d)
                        {
                            text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                        }
                        if (Math.Abs(coefficients[0]) != 1d)
                        {
                            text = string.Concat(text, terms[0], Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
                        }
                        else
                        {
                            text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                        }
                        if (coefficients[1] != 0d)
                        {
                            if (coefficients[1] > 0d)
                            {
                                text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                            }
                            else if (coefficients[1] < 0d)
                            {
                                text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                            }
                            text += terms[1];
                        }
                        equation.Add(text);
                        break;
                    // Logarithmic layout built from coefficients 0 and 1 with the same sign and
                    // magnitude-1 rules as the linear case.
                    case Scope.Option2:
                        text = Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                        if (coefficients[0] < 0d)
                        {
                            text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                        }
                        if (Math.Abs(coefficients[0]) != 1d)
                        {
                            text = string.Concat(text, terms[0], Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
                        }
                        else
                        {
                            text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                        }
                        if (coefficients[1] != 0d)
                        {
                            if (coefficients[1] > 0d)
                            {
                                text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                            }
                            else if (coefficients[1] < 0d)
                            {
                                text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                            }
                            text += terms[1];
                            equation.Add(text);
                        }
                        break;
                    // Quadratic layout from the first three coefficients. When coefficients[0] is
                    // nonzero, its text and a fixed piece form the first two entries, the second
                    // drawn small and raised. The terms from indices 1 and 2 are joined into the
                    // last entry, and zero coefficients are left out.
                    case Scope.Option4:
                        text = Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                        if (coefficients[0] != 0d)
                        {
                            if (coefficients[0] < 0d)
                            {
                                text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                            }
                            if (Math.Abs(coefficients[0]) != 1d)
                            {
                                text = string.Concat(text, terms[0], Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
                            }
                            else
                            {
                                text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                            }
                            equation.Add(text);
                            equation.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
                        }
                        text = "";
                        if (coefficients[1] != 0d)
                        {
                            if (coefficients[1] < 0d)
                            {
                                text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                            }
                            else
                            {
                                text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                            }
                            if (Math.Abs(coefficients[1]) != 1d)
                            {
                                text = string.Concat(text, terms[1], Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
                            }
                            else
                            {
                                text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                            }
                        }
                        if (coefficients[2] != 0d)
                        {
                            if (coefficients[2] > 0d)
                            {
                                text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                            }
                            else if (coefficients[2] < 0d)
                            {
                                text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                            }
                            text += terms[2];
                        }
                        equation.Add(text);
                        break;
                    // Power layout: the multiplier from index 1 is the first entry, and the
                    // exponent from index 0 is the second, small and raised entry.
                    case Scope.Option5:
                        text = Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                        if (coefficients[1] < 0d)
                        {
                            text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                        }
                        if (Math.Abs(coefficients[1]) != 1d)
                        {
                            text = string.Concat(text, terms[1], Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
                        }
                        else
                        {
                            text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                        }
                        equation.Add(text);
                        text = "";
                        if (coefficients[0] < 0d)
                        {
                            text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                        }
                        text += terms[0];
                        equation.Add(text);
                        break;
                }
            }
            // ᜍ() turns on the r-squared line: two fixed pieces followed by the value. The value
            // uses a fixed default format unless the item's ᜌ() format string is non-empty.
            if (trendline.ᜍ())
            {
                text = "";
                text += Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                rSquaredParts.Add(text);
                rSquaredParts.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
                bool useDefaultFormat = true;
                string format = Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                if (trendline.__n9ba8e90e2376b82eff7294a5().ᜌ() != "")
                {
                    format = trendline.__n9ba8e90e2376b82eff7294a5().ᜌ();
                    useDefaultFormat = false;
                }
                text = Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
                double rSquared = trendline.ᜏ();
                // ToString here and double.Parse below both use the current culture, so the
                // separator round-trips and matches the one TrimTrailingZeros looks for.
                string value = rSquared.ToString(format);
                if (useDefaultFormat)
                {
                    // With the default format, a nonzero result only loses its trailing zeros. A
                    // result that formats to zero is reformatted with a second fixed format; if
                    // that text contains an 'E', the part before it is trimmed and rejoined with a
                    // fixed piece and the text after it. Example: parts '1.20' and '-005' become
                    // '1.2', the fixed piece, then '-005'.
                    if (double.Parse(value) != 0d)
                    {
                        value = TrimTrailingZeros(value);
                    }
                    else
                    {
                        rSquared = trendline.ᜏ();
                        value = rSquared.ToString(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
                        string[] parts = value.Split(new char[1] { 'E' });
                        if (parts.Length > 1)
                        {
                            value = string.Concat(TrimTrailingZeros(parts[0]), Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
                            for (int i = 1; i < parts.Length; i++)
                            {
                                value += parts[i];
                            }
                        }
                    }
                }
                text += value;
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
            // An item with neither equation nor r-squared text draws nothing and gets no
            // background.
            if (equationText == "" && rSquaredText == "")
            {
                continue;
            }
            ShapeState state = trendline.wqu();
            // The second piece of each line is drawn in this font, at 70% of the host font's size.
            Font smallFont = new Font(state.Host().ᜂ().FontFamily, state.Host().ᜂ().Size * 0.7f);
            SizeF equationSize = new SizeF(0f, 0f);
            // Width adds up the pieces measured one by one in their own fonts, while height comes
            // only from the first piece (or from the whole text when there is a single entry).
            if (equation.Count > 0)
            {
                if (equation.Count == 1)
                {
                    equationSize = TextMeasurer2.ᜄ(context, equationText, state.Host().ᜂ());
                }
                else
                {
                    string first = (string)equation[0];
                    SizeF firstSize = TextMeasurer2.ᜄ(context, first, state.Host().ᜂ());
                    equationSize.Width += firstSize.Width;
                    equationSize.Height += firstSize.Height;
                    string second = (string)equation[1];
                    SizeF secondSize = TextMeasurer2.ᜄ(context, second, smallFont);
                    equationSize.Width += secondSize.Width;
                    if (equation.Count > 2)
                    {
                        string third = (string)equation[2];
                        SizeF thirdSize = TextMeasurer2.ᜄ(context, third, state.Host().ᜂ());
                        equationSize.Width += thirdSize.Width;
                    }
                }
            }
            SizeF rSquaredSize = new SizeF(0f, 0f);
            if (rSquaredParts.Count > 0)
            {
                string first = (string)rSquaredParts[0];
                SizeF firstSize = TextMeasurer2.ᜄ(context, first, state.Host().ᜂ());
                rSquaredSize.Width += firstSize.Width;
                rSquaredSize.Height += firstSize.Height;
                string second = (string)rSquaredParts[1];
                SizeF secondSize = TextMeasurer2.ᜄ(context, second, smallFont);
                rSquaredSize.Width += secondSize.Width;
                string third = (string)rSquaredParts[2];
                SizeF thirdSize = TextMeasurer2.ᜄ(context, third, state.Host().ᜂ());
                rSquaredSize.Width += thirdSize.Width;
            }
            // A quarter of each line's height is the shift that raises the second piece. Both
            // heights grow by it whenever the equation has more than one entry. Example: equation
            // height 20 gives shift 5 and height 25.
            float equationShift = equationSize.Height / 4f;
            if (equation.Count > 1)
            {
                equationSize.Height += equationShift;
            }
            float rSquaredShift = rSquaredSize.Height / 4f;
            if (equation.Count > 1)
            {
                rSquaredSize.Height += rSquaredShift;
            }
            // The box is as wide as the wider line and as tall as both lines together. It is
            // placed by the same left or below rule used for custom text.
            float width = equationSize.Width > rSquaredSize.Width ? equationSize.Width : rSquaredSize.Width;
            float height = equationSize.Height + rSquaredSize.Height;
            RectangleF labelArea = new RectangleF(trendline.wqs.X - width - 8f, trendline.wqs.Y - height / 2f, width, height);
            if (below)
            {
                labelArea = new RectangleF(trendline.wqs.X - width / 2f, trendline.wqs.Y + 10f, width, height);
            }
            state.Model().yxu = Rectangle.Round(labelArea);
            state.Model().yyi();
            // The text area is read from yxt after yxu is set and yyi() runs, then adjusted
            // against wqt() by sprḴ.ᜀ. The background is that area grown 2 pixels sideways and 4
            // vertically, filled through BrushFactory.ᜀ and outlined through Painter.ᜀ.
            RectangleF textArea = sprỔ.ᜀ(sprỔ.ᜁ(state.Model().yxt));
            sprḴ.ᜀ(ref textArea, trendline.wqt());
            RectangleF backgroundArea = sprỔ.ᜀ(textArea);
            backgroundArea.Inflate(2f, 4f);
            BrushFactory.ᜀ(context, backgroundArea, state.Model().yye());
            Painter.ᜀ(context, backgroundArea, state.Model().ᜟ());
            PointF position = textArea.Location;
            float equationIndent = 0f;
            float rSquaredIndent = 0f;
            // The narrower line is indented by half the width difference so the two lines are
            // centered on each other. Example: widths 120 and 80 indent the r-squared line by 20.
            if (equationSize.Width > rSquaredSize.Width)
            {
                rSquaredIndent = (equationSize.Width - rSquaredSize.Width) / 2f;
            }
            else
            {
                equationIndent = (rSquaredSize.Width - equationSize.Width) / 2f;
            }
            // A single-entry equation is drawn at the area's top-left with no shift. Multi-entry
            // lines are drawn piece by piece: each move right is the measured width of the
            // previous piece, and the second piece sits one shift higher than its neighbours.
            if (equation.Count > 0)
            {
                if (equation.Count == 1)
                {
                    context.ᜀ(equationText, state.Model().ᜆ(), new SolidBrush(state.Model().ᜈ()), position);
                }
                else
                {
                    position.X += equationIndent;
                    position.Y += equationShift;
                    string first = (string)equation[0];
                    context.ᜀ(first, state.Model().ᜆ(), new SolidBrush(state.Model().ᜈ()), position);
                    SizeF firstSize = TextMeasurer2.ᜄ(context, first, state.Model().ᜆ());
                    position.X += firstSize.Width;
                    position.Y -= equationShift;
                    string second = (string)equation[1];
                    context.ᜀ(second, smallFont, new SolidBrush(state.Model().ᜈ()), position);
                    if (equation.Count > 2)
                    {
                        SizeF secondSize = TextMeasurer2.ᜄ(context, second, smallFont);
                        position.X += secondSize.Width;
                        position.Y += equationShift;
                        string third = (string)equation[2];
                        context.ᜀ(third, state.Model().ᜆ(), new SolidBrush(state.Model().ᜈ()), position);
                    }
                }
            }
            if (rSquaredParts.Count > 0)
            {
                // The r-squared line restarts at the area's left edge plus its indent. It starts
                // below the equation's full height, which already includes that line's shift when
                // the equation has several entries.
                position.X = textArea.X;
                position.Y = textArea.Y + equationSize.Height;
                position.X += rSquaredIndent;
                position.Y += rSquaredShift;
                string first = (string)rSquaredParts[0];
                context.ᜀ(first, state.Model().ᜆ(), new SolidBrush(state.Model().ᜈ()), position);
                SizeF firstSize = TextMeasurer2.ᜄ(context, first, state.Model().ᜆ());
                position.X += firstSize.Width;
                position.Y -= rSquaredShift;
                string second = (string)rSquaredParts[1];
                context.ᜀ(second, smallFont, new SolidBrush(state.Model().ᜈ()), position);
                if (rSquaredParts.Count > 2)
                {
                    SizeF secondSize = TextMeasurer2.ᜄ(context, second, smallFont);
                    position.X += secondSize.Width;
                    position.Y += rSquaredShift;
                    string third = (string)rSquaredParts[2];
                    context.ᜀ(third, state.Model().ᜆ(), new SolidBrush(state.Model().ᜈ()), position);
                }
            }
        }
    }

    /// <summary>
    /// Draws a label's formatted text inside bounds. Horizontal and vertical alignment are mapped
    /// by TextMeasurer2.ᜀ from the state's FillMode() and StrokeMode(), and the drawing is done by
    /// TextBlockRenderer.
    /// </summary>
    private static void DrawTextBlock(RenderContext5 context, RectangleF bounds, ShapeState state)
    {
        sprᵨ format = new sprᵨ();
        format.Alignment = TextMeasurer2.ᜀ(state.FillMode());
        format.LineAlignment = TextMeasurer2.ᜀ(state.StrokeMode());
        TextBlockRenderer renderer = new TextBlockRenderer(bounds, format, state.Format(), state.Model().ᜆ());
        renderer.Draw(context);
    }

    /// <summary>
    /// Strips trailing '0' characters and any trailing decimal separator of the current culture,
    /// working back from the end. Example: '0.9500' gives '0.95' and '2.000' gives '2'. A string
    /// made only of zeros and separators reduces to the empty string.
    /// </summary>
    private static string TrimTrailingZeros(string value)
    {
        if (value == null || value == "")
        {
            return "";
        }
        // Convert.ToChar throws when the culture's decimal separator is not exactly one character
        // long.
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int end = value.Length - 1;
        char current = value[end];
        while (current == '0' || current == separator)
        {
            end--;
            // This check stops the loop once every character has been stripped, so Substring(0, 0)
            // then returns the empty string instead of indexing before the start.
            if (end < 0)
            {
                break;
            }
            current = value[end];
        }
        return value.Substring(0, end + 1);
    }
}
