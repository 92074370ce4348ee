/*
 * Lays out and draws one stacked line series inside a plot rectangle, and returns label anchors
 * for that series' non-empty points. Charts whose category axis uses dates are handed to
 * BuildPlotItems instead. A first pass walks the stacked line series of the model's axis group. It
 * stacks each point on the same-signed values of earlier series, maps the total to pixels, and
 * draws error bars, drop lines and the model's own path. Other series are only measured, and only
 * when high-low lines or up-down bars need them. A second pass compares those positions per
 * category to draw high-low lines and up-down bars, and markers are drawn last.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2 {
    /// <summary>
    /// Returns a list of object[4] entries holding series index, point index, PointF location and
    /// category axis. dropLineBottom is the y coordinate where drop lines end, and pointCount is
    /// the number of categories visited.
    /// </summary>
    internal static ArrayList BuildSeriesLayout(RenderContext2 context, ChartModel3 model, Rectangle bounds, float dropLineBottom, int pointCount) {
        ArrayList labels = new ArrayList();
        ChartModel4 chart = model.GetChart();
        // The same two kinds filter the series list and the CountBefore call, so stacking only
        // sums over stacked line series.
        TokenKind[] kinds = new TokenKind[2];
        kinds[0] = TokenKind.LineStacked;
        kinds[1] = TokenKind.LineMarkersStacked;
        LegendPosition axisGroup = model.GetAxisGroup();
        ChartSeries2 categoryAxis;
        ChartSeries2 valueAxis;
        // Any axis group other than Secondary uses the primary axes.
        if (axisGroup != LegendPosition.Secondary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }
        if (categoryAxis.GetLabelPosition() == LabelPosition2.Date)
        {
            return BuildPlotItems(context, model, bounds, dropLineBottom);
        }
        float zeroY = 0f;
        if (valueAxis.IsReversed())
        {
            // zeroY is the pixel row of the value 0. With min -50, max 100, height 300 and top 0,
            // the non-reversed branch gives 100/150*300 = 200; a reversed axis measures the same
            // distance up from the bottom.
            zeroY = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }
        SeriesCollection seriesCollection = chart.GetSeriesCollection();
        int seriesCount = seriesCollection.Count;
        float gapWidth = model.GetGapWidth() / 100f;
        valueAxis.GetMinimum();
        valueAxis.GetMaximum();
        bool hasDropLines = model.HasDropLines();
        AxisLabelOptions dropLineFormat = model.GetDropLineFormat();
        AxisLabelOptions highLowLineFormat = model.GetHighLowLineFormat();
        CellLayout upBars = model.GetUpBars();
        CellLayout downBars = model.GetDownBars();
        int categoryCount = 0;
        // A fixed category-axis maximum replaces the point count when spacing categories.
        int maxCategories = pointCount;
        if (categoryAxis.IsMaximumFixed)
        {
            maxCategories = (int)categoryAxis.GetMaximum();
        }
        // Centered or between-category layouts give each point a full slot. Otherwise points sit
        // on slot edges, so 5 points span 4 slots, and a single point still gets one slot.
        if (categoryAxis.IsCategoryCentered() || chart.IsBetweenCategories())
        {
            categoryCount = maxCategories;
        }
        else
        {
            categoryCount = maxCategories - 1;
            if (categoryCount == 0)
            {
                categoryCount = 1;
            }
        }
        // For example, a width of 400 with 4 slots gives 100 pixels per category.
        double categoryWidth = (double)bounds.Width / (double)categoryCount;
        // seriesPoints holds one list per processed series, indexed by point with null for missing
        // points. currentPoints holds only the model's own locations for marker drawing.
        ArrayList seriesPoints = new ArrayList();
        ArrayList currentPoints = new ArrayList();
        IList groupSeries = seriesCollection.Filter(axisGroup, kinds);
        for (int seriesIndex = 0; seriesIndex < groupSeries.Count; seriesIndex++)
        {
            ChartModel3 series = (ChartModel3)groupSeries[seriesIndex];
            // Single-series charts process only the model itself.
            if (chart.IsSingleSeries() && !series.Equals(model))
            {
                continue;
            }
            // Other series are measured only when high-low lines or up-down bars need their
            // positions.
            if (!model.HasUpDownBars() && !model.HasHighLowLines() && !series.Equals(model))
            {
                continue;
            }
            // precedingCount is the number of leading entries of groupSeries whose values are
            // stacked beneath this series.
            int precedingCount = seriesCollection.CountBefore(series, axisGroup, kinds);
            int seriesNumber = series.GetIndex();
            Pen pen = null;
            ArrayList points = new ArrayList();
            DataPointCollection2 dataPoints = series.GetDataPoints();
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint3 point = dataPoints.GetAt(pointIndex);
                if (point == null)
                {
                    // Adding null keeps every list aligned with point indexes, so the second pass
                    // can look points up by index.
                    points.Add(null);
                    if (series.Equals(model))
                    {
                        currentPoints.Add(null);
                    }
                    continue;
                }
                if (pen != null)
                {
                    pen.Dispose();
                }
                // A new pen is made for each non-null point, with the previous one disposed first.
                // The pen left from the last point draws the series path.
                pen = LineRenderer.CreatePen(point.GetLineFormat());
                // The +1 offsets x by one pixel. With a width of 100, point 2 lands at 201, or 251
                // when centered, before bounds.X is added or the axis mirrors it.
                double x = (float)categoryWidth * pointIndex + 1f;
                if (categoryAxis.IsCategoryCentered() || chart.IsBetweenCategories())
                {
                    x += (float)(categoryWidth / 2d);
                }
                if (categoryAxis.IsReversed())
                {
                    x = bounds.X + bounds.Width - x;
                }
                else
                {
                    x = bounds.X + x;
                }
                double value = point.GetValue();
                double stackedValue = value;
                // A non-negative value adds only the positive values below it, and a negative
                // value adds only the values at or below zero. With 3 and -2 below, a 4 stacks to
                // 7 and a -1 stacks to -3, so the total keeps the sign of the value.
                if (value >= 0d)
                {
                    for (int below = 0; below < precedingCount; below++)
                    {
                        DataPoint3 belowPoint = ((ChartModel3)groupSeries[below]).GetDataPoints().GetAt(pointIndex);
                        if (belowPoint == null)
                        {
                            continue;
                        }
                        double belowValue = belowPoint.GetValue();
                        if (belowValue > 0d)
                        {
                            stackedValue += belowValue;
                        }
                    }
                }
                else
                {
                    for (int below = 0; below < precedingCount; below++)
                    {
                        DataPoint3 belowPoint = ((ChartModel3)groupSeries[below]).GetDataPoints().GetAt(pointIndex);
                        if (belowPoint == null)
                        {
                            continue;
                        }
                        double belowValue = belowPoint.GetValue();
                        if (belowValue <= 0d)
                        {
                            stackedValue += belowValue;
                        }
                    }
                }
                // y is first just the pixel length of the stacked total. With a range of 150 and a
                // height of 300, a total of 7 gives 14 pixels; the direction is applied further
                // down.
                float y = (float)Math.Abs(stackedValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                BarSeries errorBars = model.GetErrorBars();
                // Horizontal error bars are not drawn here.
                if (errorBars != null && errorBars.GetDirection() != FlagKind.Horizontal)
                {
                    PointF origin = new PointF((float)x, zeroY);
                    double plus = 0d;
                    double minus = 0d;
                    float plusHeight = 0f;
                    float minusHeight = 0f;
                    if (!point.IsEmpty())
                    {
                        switch (errorBars.GetValueType())
                        {
                        // Custom amounts are read per point index, and an index past the end of a
                        // list counts as 0.
                        case LabelMode.Custom:
                            if (errorBars.GetPlusValues().Count > pointIndex)
                            {
                                plus = errorBars.Evaluate(errorBars.GetPlusValues()[pointIndex]);
                            }
                            else
                            {
                                plus = 0d;
                            }
                            if (errorBars.GetMinusValues().Count > pointIndex)
                            {
                                minus = errorBars.Evaluate(errorBars.GetMinusValues()[pointIndex]);
                            }
                            else
                            {
                                minus = 0d;
                            }
                            break;
                        case LabelMode.FixedValue:
                            plus = errorBars.GetAmount();
                            minus = plus;
                            break;
                        case LabelMode.Percentage:
                            // Percentage bars use the point's own value, not the stacked total. 10
                            // percent of -40 gives 4 in both directions.
                            plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                        }
                        plusHeight = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                        minusHeight = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                        // The origin is moved from zeroY onto the stacked point, using the same
                        // direction rules as the point itself.
                        if (valueAxis.IsReversed())
                        {
                            if (value < 0d)
                            {
                                origin.Y -= y;
                            }
                            else
                            {
                                origin.Y += y;
                            }
                        }
                        else
                        {
                            if (value < 0d)
                            {
                                origin.Y += y;
                            }
                            else
                            {
                                origin.Y -= y;
                            }
                        }
                    }
                    // Error bars are drawn only for the model's series. Empty points keep zero
                    // heights and are skipped.
                    if (series.Equals(model) && !point.IsEmpty())
                    {
                        errorBars.Draw(origin, plusHeight, minusHeight);
                    }
                }
                // On a normal axis positive totals go up (smaller y) from zeroY; a reversed axis
                // flips that.
                if (valueAxis.IsReversed())
                {
                    if (value < 0d)
                    {
                        y = zeroY - y;
                    }
                    else
                    {
                        y = zeroY + y;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        y = zeroY + y;
                    }
                    else
                    {
                        y = zeroY - y;
                    }
                }
                PointF location = new PointF((float)x, y);
                points.Add(location);
                // Series other than the model only record their positions for the second pass.
                if (!series.Equals(model))
                {
                    continue;
                }
                if (hasDropLines)
                {
                    // The drop line runs vertically from the point down to dropLineBottom.
                    LineRenderer.DrawLine(context, (float)x, y, (float)x, dropLineBottom, dropLineFormat);
                }
                currentPoints.Add(location);
                if (!point.IsEmpty())
                {
                    // Labels are collected only for non-empty points of the model's series.
                    object[] label = new object[4];
                    label[0] = seriesNumber;
                    label[1] = pointIndex;
                    label[2] = location;
                    label[3] = categoryAxis;
                    labels.Add(label);
                }
            }
            if (series.Equals(model))
            {
                // If every point was null no pen exists yet, so the series-level line format is
                // used.
                if (pen == null)
                {
                    pen = LineRenderer.CreatePen(series.GetLineFormat());
                }
                // The list passed in may contain null entries where points were missing.
                DrawPathSegments(context, series, points, pen, bounds);
            }
            if (pen != null)
            {
                pen.Dispose();
            }
            seriesPoints.Add(points);
        }
        // The second pass looks at one category at a time across all measured series.
        for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
        {
            bool hasHigh = false;
            bool hasLow = false;
            float high = 0f;
            float low = 0f;
            float centerX = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;
            for (int index = 0; index < seriesPoints.Count; index++)
            {
                ArrayList points = (ArrayList)seriesPoints[index];
                if (points.Count <= pointIndex || points[pointIndex] == null)
                {
                    continue;
                }
                PointF location = (PointF)points[pointIndex];
                centerX = location.X;
                // high ends as the largest y and low as the smallest; both are set only once at
                // least two series have a point in this category.
                if (!hasHigh)
                {
                    high = location.Y;
                    hasHigh = true;
                }
                else if (!hasLow)
                {
                    if (high < location.Y)
                    {
                        low = high;
                        high = location.Y;
                    }
                    else
                    {
                        low = location.Y;
                    }
                    hasLow = true;
                }
                else
                {
                    if (high < location.Y)
                    {
                        high = location.Y;
                    }
                    if (low > location.Y)
                    {
                        low = location.Y;
                    }
                }
                // First and last are taken by position in seriesPoints. With only one list the
                // else branch never runs, so no up-down bar is drawn.
                if (index == 0)
                {
                    firstY = location.Y;
                    hasFirst = true;
                }
                else if (index == seriesPoints.Count - 1)
                {
                    lastY = location.Y;
                    hasLast = true;
                }
            }
            // FitsWithinBounds receives the coordinates by reference and decides whether the
            // high-low line is drawn.
            if (model.HasHighLowLines() && hasHigh && hasLow && FitsWithinBounds(valueAxis.GetOrientation(), bounds, ref centerX, ref high, ref centerX, ref low))
            {
                LineRenderer.DrawLine(context, centerX, high, centerX, low, highLowLineFormat);
            }
            if (model.HasUpDownBars() && hasFirst && hasLast)
            {
                // The bar width is the category width divided by 1 plus the gap ratio, truncated.
                // A gap of 150 with 100-pixel categories gives 40.
                int barWidth = (int)(categoryWidth / (1f + gapWidth));
                RectangleF barBounds = default(RectangleF);
                // The bar spans the two y values and is centered on the category. When the first
                // series' y is not below the last's, the down-bar fill is used; otherwise the
                // up-bar fill.
                if (firstY <= lastY)
                {
                    barBounds.Width = (float)barWidth;
                    barBounds.Height = lastY - firstY;
                    barBounds.X = centerX - barBounds.Width / 2f;
                    barBounds.Y = firstY;
                    DrawBarFill(context, downBars, barBounds);
                }
                else
                {
                    barBounds.Width = (float)barWidth;
                    barBounds.Height = firstY - lastY;
                    barBounds.X = centerX - barBounds.Width / 2f;
                    barBounds.Y = lastY;
                    DrawBarFill(context, upBars, barBounds);
                }
            }
        }
        // Markers are drawn after lines, error bars and bars, using only the model's own points.
        DrawVisiblePoints(context, model, currentPoints, bounds);
        return labels;
    }
}
