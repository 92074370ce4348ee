/*
 * Fits and draws the bubbles of a bubble chart and widens automatic axis ranges so that bubbles
 * near the edges are not cut off. BuildSeriesMarkers maps each point of one series into plot-area
 * pixels through that series' axis pair. It registers error-bar spans with the series'
 * accumulators, draws the bubble through DrawBubble, and returns one record per bubble drawn.
 * Bubble sizes are scaled against the largest bubble size of all bubble series, found by
 * GetMaxBubbleSize. RenderSeriesLayer works on the primary axes: it extends automatic minimums and
 * maximums by a major unit when bubble edges reach them, and may double the major unit and rebuild
 * the tick list. Tick lists are kept highest-first, and any changed values are written back to the
 * axes before labels are laid out again.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Holds only static methods and has no fields, so no state is shared between calls apart from the
/// axes, points and accumulators passed in.
/// </summary>
internal struct ChartRenderer
{
    /// <summary>
    /// zeroY is the pixel row where baseValue lies, and each point's vertical offset is measured
    /// from it. Each returned element is an object[4] of series index, point index, pixel centre
    /// and x axis, added only for bubbles that DrawBubble actually drew.
    /// </summary>
    internal static ArrayList BuildSeriesMarkers(RenderContext3 context, ChartSeries2 series, Rectangle plotArea, float zeroY, double baseValue, int pointCount)
    {
        // The clip is narrowed to the plot area for drawing, and the saved state is restored just
        // before returning.
        GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(plotArea);
        ChartData2 chartData = series.GetChartData();
        AxisScale xAxis;
        AxisScale yAxis;
        // Any axis group other than Primary selects the secondary category and value axes.
        if (series.GetAxisGroup() != Orientation3.Primary)
        {
            xAxis = chartData.GetSecondaryCategoryAxis();
            yAxis = chartData.GetSecondaryValueAxis();
        }
        else
        {
            xAxis = chartData.GetPrimaryCategoryAxis();
            yAxis = chartData.GetPrimaryValueAxis();
        }
        SeriesCollection allSeries = chartData.GetSeriesCollection();

        // For log-scale axes, the bounds and baseValue are moved to log10 space, so the pixel
        // mapping below stays linear in that space.
        double minY = yAxis.IsLogScale() ? MathUtil2.Log10(yAxis.GetMinValue()) : yAxis.GetMinValue();
        double maxY = yAxis.IsLogScale() ? MathUtil2.Log10(yAxis.GetMaxValue()) : yAxis.GetMaxValue();
        if (yAxis.IsLogScale())
        {
            baseValue = MathUtil2.Log10(baseValue);
        }
        double minX = xAxis.IsLogScale() ? MathUtil2.Log10(xAxis.GetMinValue()) : xAxis.GetMinValue();
        double maxX = xAxis.IsLogScale() ? MathUtil2.Log10(xAxis.GetMaxValue()) : xAxis.GetMaxValue();

        ArrayList markers = new ArrayList();
        // Pixels per x unit, e.g. width 400 over a range of 0 to 20 gives 20.
        double scaleX = plotArea.Width / (maxX - minX);
        // Taken over every bubble series in the chart, so all series share one size scale.
        double maxBubbleSize = GetMaxBubbleSize(allSeries);
        int seriesIndex = series.GetIndex();
        SeriesCollection2 points = series.GetPoints();

        // Loops to the pointCount argument rather than the collection's own count. Null points are
        // skipped by the check below.
        for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
        {
            DataPoint point = points.GetSeries(pointIndex);
            if (point == null || point.IsEmpty() || point.IsXEmpty())
            {
                continue;
            }
            // Points whose raw X or Y value lies outside the axis bounds are dropped entirely
            // rather than drawn partly clipped.
            if (point.GetYValue() > maxY || point.GetYValue() < minY)
            {
                continue;
            }
            if (point.GetXValue() > maxX || point.GetXValue() < minX)
            {
                continue;
            }

            // Example: x value 5, minX 0 and 20 px per unit give 100. With plot X 50 and width
            // 400, the result is 150, or 50 + 400 - 100 = 350 when the axis is reversed.
            double x = (float)scaleX * (point.GetXValue() - minX);
            if (!xAxis.IsReverseOrder())
            {
                x = plotArea.X + x;
            }
            else
            {
                x = plotArea.X + plotArea.Width - x;
            }

            double centerY = zeroY;
            double yValue = point.GetYValue();
            // Measured from baseValue, not from minY. For example, base 0, value 30, a range of 0
            // to 60 and height 300 give 150 px, applied upward unless the value axis is reversed.
            double offsetY = (yValue - baseValue) / (maxY - minY) * plotArea.Height;
            Accumulator xErrorBars = series.GetXErrorBars();
            // Both error bar kinds start from the same origin, moved to the point's height.
            PointF barOrigin = new PointF((float)x, zeroY);
            if (yAxis.IsReverseOrder())
            {
                barOrigin.Y += (float)offsetY;
            }
            else
            {
                barOrigin.Y -= (float)offsetY;
            }
            double plus = 0d;
            double minus = 0d;
            float plusLength = 0f;
            float minusLength = 0f;

            // The accumulator receives the shared origin plus the plus and minus spans already
            // converted to pixels.
            if (xErrorBars != null)
            {
                switch (xErrorBars.GetValueType())
                {
                    // Custom values are read per point, and a list shorter than the point index
                    // gives 0 for that side.
                    case LabelPosition.Custom:
                        plus = xErrorBars.GetPlusValues().Count > pointIndex ? xErrorBars.ToDouble(xErrorBars.GetPlusValues()[pointIndex]) : 0d;
                        minus = xErrorBars.GetMinusValues().Count > pointIndex ? xErrorBars.ToDouble(xErrorBars.GetMinusValues()[pointIndex]) : 0d;
                        break;
                    case LabelPosition.Fixed:
                        plus = xErrorBars.GetValue();
                        minus = plus;
                        break;
                    // Uses the absolute value, so 10 percent of x = -40 gives 4 on each side.
                    case LabelPosition.Percentage:
                        plus = xErrorBars.GetValue() * Math.Abs(point.GetXValue()) / 100d;
                        minus = plus;
                        break;
                }
                // Converted with the same scale as positions, e.g. 2 units over a range of 20 in a
                // width of 400 gives 40 px.
                plusLength = (float)(plus / (maxX - minX) * plotArea.Width);
                minusLength = (float)(minus / (maxX - minX) * plotArea.Width);
                xErrorBars.Add(barOrigin, plusLength, minusLength);
            }

            // Reset so that no value from the x-error-bar pass carries over to the y bars.
            Accumulator yErrorBars = series.GetYErrorBars();
            plus = 0d;
            minus = 0d;
            plusLength = 0f;
            minusLength = 0f;

            if (yErrorBars != null)
            {
                switch (yErrorBars.GetValueType())
                {
                    case LabelPosition.Custom:
                        plus = yErrorBars.GetPlusValues().Count > pointIndex ? yErrorBars.ToDouble(yErrorBars.GetPlusValues()[pointIndex]) : 0d;
                        minus = yErrorBars.GetMinusValues().Count > pointIndex ? yErrorBars.ToDouble(yErrorBars.GetMinusValues()[pointIndex]) : 0d;
                        break;
                    case LabelPosition.Fixed:
                        plus = yErrorBars.GetValue();
                        minus = plus;
                        break;
                    case LabelPosition.Percentage:
                        plus = yErrorBars.GetValue() * Math.Abs(point.GetYValue()) / 100d;
                        minus = plus;
                        break;
                }
                // Same conversion against the value range and plot height, e.g. 6 units over 60 in
                // 300 px gives 30 px.
                plusLength = (float)plus / (float)(maxY - minY) * plotArea.Height;
                minusLength = (float)minus / (float)(maxY - minY) * plotArea.Height;
                yErrorBars.Add(barOrigin, plusLength, minusLength);
            }

            // Ends at the same row as barOrigin.Y, so error bars and bubble share a centre.
            if (yAxis.IsReverseOrder())
            {
                centerY += offsetY;
            }
            else
            {
                centerY -= offsetY;
            }

            PointF center = new PointF((float)x, (float)centerY);
            float diameter = 0f;
            // The marker size in pixels is the largest possible bubble radius. When DrawBubble
            // declines, no record is added and BubbleDiameter keeps its old value.
            if (!DrawBubble(context, center, series, point, maxBubbleSize, (int)GetMarkerSize(plotArea), ref diameter))
            {
                continue;
            }

            object[] marker = new object[4];
            marker[0] = seriesIndex;
            marker[1] = pointIndex;
            marker[2] = center;
            marker[3] = xAxis;
            // The drawn diameter in pixels is stored on the point for use after this method
            // returns.
            point.BubbleDiameter = diameter;
            markers.Add(marker);
        }

        context.Restore(state);
        return markers;
    }

    /// <summary>
    /// Returns false without drawing for a zero size, or for a negative size when negative bubbles
    /// are hidden. diameter is set only when true is returned.
    /// </summary>
    private static bool DrawBubble(RenderContext3 context, PointF center, ChartSeries2 series, DataPoint point, double maxBubbleSize, int markerSize, ref float diameter)
    {
        double size = point.GetBubbleSize();
        float scale = series.GetBubbleScale() / 100f;
        MarkerStyle2 sizeRepresents = series.GetSizeRepresents();
        bool showNegative = series.ShowNegativeBubbles();

        // Zero is tested before the absolute value is taken, so a zero-sized bubble is never
        // drawn.
        if (size == 0d)
        {
            return false;
        }
        if (showNegative)
        {
            size = Math.Abs(size);
        }
        else if (size < 0d)
        {
            return false;
        }

        double ratio;
        double radius;
        // The size of the largest bubble maps to a radius of markerSize in both modes. With
        // markerSize 50, largest 10 and size 5, diameter mode gives radius 25, and area mode gives
        // sqrt(5 * pi * 2500 / 10 / pi), about 35.4.
        if (sizeRepresents != MarkerStyle2.Area)
        {
            ratio = 2 * markerSize / maxBubbleSize;
            radius = size * ratio / 2d;
        }
        else
        {
            ratio = Math.PI * Math.Pow((double)markerSize, 2d) / maxBubbleSize;
            radius = Math.Sqrt(size * ratio / Math.PI);
        }

        // The series bubble scale is a percentage, so 100 leaves the radius unchanged and 50
        // halves it.
        radius *= scale;
        RectangleF bounds = new RectangleF(center.X - (float)radius, center.Y - (float)radius, 2f * (float)radius, 2f * (float)radius);

        if (point.GetFill().GetFillType() != FillType.None)
        {
            // Tests the original signed size, because the local size may have been made absolute.
            // A shown negative bubble is filled white instead of with its own fill.
            if (point.GetBubbleSize() > 0d)
            {
                using (Brush brush = BrushFactory.CreateBrush(point.GetFill(), bounds))
                {
                    context.FillEllipse(brush, bounds);
                }
            }
            else
            {
                using (Brush brush = new SolidBrush(Color.White))
                {
                    context.FillEllipse(brush, bounds);
                }
            }
        }

        // The border is drawn whether or not a fill was applied.
        using (Pen pen = LineDrawer.CreatePen(point.GetBorder()))
        {
            context.DrawEllipse(pen, bounds);
        }

        // Equal to twice the scaled radius.
        diameter = bounds.Width;
        return true;
    }

    /// <summary>
    /// Considers only Bubble and Bubble3D series and scans each series' full point collection.
    /// Negative sizes count by absolute value only where that series shows negative bubbles. With
    /// no positive size, the result is 0.
    /// </summary>
    private static double GetMaxBubbleSize(SeriesCollection seriesList)
    {
        double maxSize = 0d;
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            ChartSeries2 series = seriesList.GetAt(seriesIndex);
            bool showNegative = series.ShowNegativeBubbles();
            if (series.GetChartType() != TokenKind3.Bubble && series.GetChartType() != TokenKind3.Bubble3D)
            {
                continue;
            }

            SeriesCollection2 points = series.GetPoints();
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                DataPoint point = points.GetSeries(pointIndex);
                if (point == null || point.IsEmpty())
                {
                    continue;
                }
                double size = point.GetBubbleSize();
                if (showNegative)
                {
                    size = Math.Abs(size);
                }
                if (maxSize < size)
                {
                    maxSize = size;
                }
            }
        }
        return maxSize;
    }

    /// <summary>
    /// One eighth of the shorter side of the plot area, e.g. 400 by 240 gives 30 px.
    /// </summary>
    internal static float GetMarkerSize(Rectangle bounds)
    {
        RectangleF rect = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        return GetMinorAxisUnit(rect);
    }

    internal static float GetMinorAxisUnit(RectangleF bounds)
    {
        float shortSide = bounds.Width > bounds.Height ? bounds.Height : bounds.Width;
        return shortSide / 8f;
    }

    /// <summary>
    /// Reads the chart data of the first series, so seriesList must not be empty, and adjusts only
    /// the primary axes. Each auto flag allows the matching axis property to be rewritten, and
    /// properties whose flag is false are left as they are.
    /// </summary>
    internal static void RenderSeriesLayer(RenderContext3 context, SeriesCollection seriesList, Rectangle plotArea, int pointCount,
        bool autoMajorX, bool autoMinorX, bool autoMaxX, bool autoMinX,
        bool autoMajorY, bool autoMinorY, bool autoMaxY, bool autoMinY)
    {
        ChartData2 chartData = seriesList.GetAt(0).GetChartData();
        AxisScale xAxis = chartData.GetPrimaryCategoryAxis();
        AxisScale yAxis = chartData.GetPrimaryValueAxis();

        double minY = yAxis.IsLogScale() ? MathUtil2.Log10(yAxis.GetMinValue()) : yAxis.GetMinValue();
        double maxY = yAxis.IsLogScale() ? MathUtil2.Log10(yAxis.GetMaxValue()) : yAxis.GetMaxValue();
        double majorY = yAxis.IsLogScale() ? MathUtil2.Log10(yAxis.GetMajorUnit()) : yAxis.GetMajorUnit();
        double minX = xAxis.IsLogScale() ? MathUtil2.Log10(xAxis.GetMinValue()) : xAxis.GetMinValue();
        double maxX = xAxis.IsLogScale() ? MathUtil2.Log10(xAxis.GetMaxValue()) : xAxis.GetMaxValue();
        double majorX = xAxis.IsLogScale() ? MathUtil2.Log10(xAxis.GetMajorUnit()) : xAxis.GetMajorUnit();

        // Starts at half the axis range, and these starting values stay in use only when
        // GetValueRange finds no qualifying point.
        double dataMaxX = (maxX - minX) / 2d;
        double dataMinX = dataMaxX;
        double dataMaxY = (maxY - minY) / 2d;
        double dataMinY = dataMaxY;
        GetValueRange(seriesList, pointCount, ref dataMaxX, ref dataMinX, ref dataMaxY, ref dataMinY);

        double markerSize = GetMarkerSize(plotArea);
        // Converts the marker radius from pixels to axis units, e.g. 30 px over a range of 0 to
        // 100 in 300 px gives 10.
        double radiusX = markerSize * (maxX - minX) / plotArea.Width;
        double radiusY = markerSize * (maxY - minY) / plotArea.Height;

        // The value axis is adjusted only on a linear scale. The x axis is handled separately
        // below.
        if (!yAxis.IsLogScale())
        {
            // The axis tick list is changed in place. Its highest tick is at index 0, which is why
            // the maximum is inserted first and the minimum appended.
            ArrayList ticks = yAxis.TickValues;
            bool changed = false;

            // When the lowest bubble edge reaches the minimum, the minimum moves down by one major
            // unit, and the radius is recomputed for the wider range.
            if (autoMinY && dataMinY - radiusY <= minY)
            {
                minY = MathUtil2.Subtract(minY, majorY);
                ticks.Add(minY);
                radiusY = markerSize * (maxY - minY) / plotArea.Height;
                changed = true;
            }

            if (autoMaxY && dataMaxY + radiusY >= maxY)
            {
                maxY = MathUtil2.ScaleByExponent(maxY, majorY);
                ticks.Insert(0, maxY);
                radiusY = markerSize * (maxY - minY) / plotArea.Height;
                changed = true;
            }

            // More than 11 ticks triggers a rebuild with a doubled step, but only when the data
            // edge is within 0.35 of a major unit of the end ticks.
            if (autoMajorY && ticks.Count > 11)
            {
                double margin = majorY * 0.35;
                if (dataMinY - radiusY - (double)ticks[ticks.Count - 1] < margin || (double)ticks[0] - (dataMaxY + radiusY) < margin)
                {
                    changed = true;
                    majorY *= 2d;
                    double first = (double)ticks[0];
                    double last = (double)ticks[ticks.Count - 1];
                    double step = majorY;
                    int digits = MathUtil2.GetDecimalPlaces(step);
                    ticks.Clear();
                    // Order 1 walks downward from the first tick. Order 2 walks upward from the
                    // last tick and reverses. Order 3 builds outward from zero in both directions.
                    int order = GetTickOrder(autoMaxY, autoMinY, first, last);

                    if (order == 1)
                    {
                        double tick = first;
                        // Keeps adding while the tick is above last or Subtract(last, tick) is
                        // under one step, so the list runs past the old lowest tick.
                        while (tick > last || MathUtil2.Subtract(last, tick) < step)
                        {
                            tick = MathUtil2.ScaleByExponent(tick, digits);
                            ticks.Add(tick);
                            tick -= step;
                        }
                    }
                    else if (order == 2)
                    {
                        double tick = last;
                        while (tick <= first || MathUtil2.Subtract(tick, first) < step)
                        {
                            tick = MathUtil2.ScaleByExponent(tick, digits);
                            ticks.Add(tick);
                            tick += step;
                        }
                        ticks.Reverse();
                    }
                    else
                    {
                        // The first pass goes upward from zero and is reversed to highest-first.
                        // The second starts one step below zero and appends downward, so zero is
                        // always included.
                        double tick = 0d;
                        while (tick <= first || MathUtil2.Subtract(tick, first) < step)
                        {
                            tick = MathUtil2.ScaleByExponent(tick, digits);
                            ticks.Add(tick);
                            tick += step;
                        }
                        ticks.Reverse();
                        tick = -step;
                        while (tick > last || MathUtil2.Subtract(last, tick) < step)
                        {
                            tick = MathUtil2.ScaleByExponent(tick, digits);
                            ticks.Add(tick);
                            tick -= step;
                        }
                    }
                }
            }

            // New bounds and units are written back only with at least two ticks. The label area
            // is re-measured whenever anything changed.
            if (changed)
            {
                if (ticks.Count >= 2)
                {
                    if (autoMaxY)
                    {
                        yAxis.SetMaxValue((double)ticks[0]);
                    }
                    if (autoMinY)
                    {
                        yAxis.SetMinValue((double)ticks[ticks.Count - 1]);
                    }
                    if (autoMajorY)
                    {
                        yAxis.SetMajorUnit(majorY);
                    }
                    if (autoMinorY)
                    {
                        yAxis.SetMinorUnit(majorY / 5d);
                    }
                }
                LabelLayout.MeasureLabelArea(context, yAxis, seriesList.GetAt(0), false);
            }
        }

        // X adjustments are skipped on a log scale, after any value-axis changes are already
        // applied.
        if (xAxis.IsLogScale())
        {
            return;
        }

        ArrayList xTicks = xAxis.TickValues;
        bool xChanged = false;

        if (autoMinX && dataMinX - radiusX <= minX)
        {
            minX = MathUtil2.Subtract(minX, majorX);
            xTicks.Add(minX);
            radiusX = markerSize * (maxX - minX) / plotArea.Width;
            xChanged = true;
        }

        if (autoMaxX && dataMaxX + radiusX >= maxX)
        {
            maxX = MathUtil2.ScaleByExponent(maxX, majorX);
            xTicks.Insert(0, maxX);
            radiusX = markerSize * (maxX - minX) / plotArea.Width;
            xChanged = true;
        }

        // A second extension is made when the lower bubble edge sits close to minX compared with
        // the whole data span. For example, an upper edge of 100, a lower edge of 2 and minX 0
        // give 98/100 = 0.98, which passes the threshold and adds one major unit below.
        if (autoMinX)
        {
            int digits = MathUtil2.GetDecimalPlaces(majorX);
            if ((dataMinX - radiusX - (dataMaxX + radiusX)) / (minX - (dataMaxX + radiusX)) > 0.9523809523809523)
            {
                double extended = MathUtil2.ScaleByExponent(minX - majorX, digits);
                xTicks.Add(extended);
                minX = extended;
                radiusX = markerSize * (maxX - minX) / plotArea.Width;
                xChanged = true;
            }
        }

        // Mirrors the check above for the upper end, adding one major unit above and inserting it
        // at the front of the list.
        if (autoMaxX)
        {
            int digits = MathUtil2.GetDecimalPlaces(majorX);
            if ((dataMaxX + radiusX - (dataMinX - radiusX)) / (maxX - (dataMinX - radiusX)) > 0.9523809523809523)
            {
                double extended = MathUtil2.ScaleByExponent(maxX + majorX, digits);
                xTicks.Insert(0, extended);
                maxX = extended;
                radiusX = markerSize * (maxX - minX) / plotArea.Width;
                xChanged = true;
            }
        }

        // Unlike the value axis, the x axis doubles its major unit whenever there are more than 11
        // ticks, without a margin test.
        if (autoMajorX && xTicks.Count > 11)
        {
            xChanged = true;
            majorX *= 2d;
            double first = (double)xTicks[0];
            double last = (double)xTicks[xTicks.Count - 1];
            double step = majorX;
            int digits = MathUtil2.GetDecimalPlaces(step);
            xTicks.Clear();
            int order = GetTickOrder(autoMaxX, autoMinX, first, last);

            if (order == 1)
            {
                double tick = first;
                while (tick > last || MathUtil2.Subtract(last, tick) < step)
                {
                    tick = MathUtil2.ScaleByExponent(tick, digits);
                    xTicks.Add(tick);
                    tick -= step;
                }
            }
            else if (order == 2)
            {
                double tick = last;
                while (tick <= first || MathUtil2.Subtract(tick, first) < step)
                {
                    tick = MathUtil2.ScaleByExponent(tick, digits);
                    xTicks.Add(tick);
                    tick += step;
                }
                xTicks.Reverse();
            }
            else
            {
                double tick = 0d;
                while (tick <= first || MathUtil2.Subtract(tick, first) < step)
                {
                    tick = MathUtil2.ScaleByExponent(tick, digits);
                    xTicks.Add(tick);
                    tick += step;
                }
                xTicks.Reverse();
                tick = -step;
                while (tick > last || MathUtil2.Subtract(last, tick) < step)
                {
                    tick = MathUtil2.ScaleByExponent(tick, digits);
                    xTicks.Add(tick);
                    tick -= step;
                }
            }
        }

        // With no change, the axis and its layout are left untouched.
        if (!xChanged)
        {
            return;
        }

        if (xTicks.Count >= 2)
        {
            if (autoMaxX)
            {
                xAxis.SetMaxValue((double)xTicks[0]);
            }
            if (autoMinX)
            {
                xAxis.SetMinValue((double)xTicks[xTicks.Count - 1]);
            }
            if (autoMajorX)
            {
                xAxis.SetMajorUnit(majorX);
            }
            if (autoMinorX)
            {
                xAxis.SetMinorUnit(majorX / 5d);
            }
        }
        // The x axis is laid out again with the plot area and point count, whereas the value axis
        // is only re-measured.
        LabelLayout.LayoutAxis(context, xAxis, plotArea, pointCount, false, seriesList.GetAt(0));
    }

    /// <summary>
    /// With both ends automatic, the result is 3 unless an end tick is zero. With only the minimum
    /// automatic, the result is 1. Otherwise it is 2.
    /// </summary>
    private static int GetTickOrder(bool autoMax, bool autoMin, double firstTick, double lastTick)
    {
        int order = 2;
        if (autoMax && autoMin)
        {
            order = 3;
            // When both ends are zero the later check wins and order 2 is used.
            if (firstTick == 0d)
            {
                order = 1;
            }
            if (lastTick == 0d)
            {
                order = 2;
            }
            return order;
        }
        if (!autoMax && autoMin)
        {
            return 1;
        }
        return order;
    }

    /// <summary>
    /// Scans pointCount points in every series, of any chart type. X extremes come from points with
    /// a non-empty X, and Y extremes from non-empty points. A ref pair with no qualifying point
    /// keeps its incoming values.
    /// </summary>
    private static void GetValueRange(SeriesCollection seriesList, int pointCount, ref double maxX, ref double minX, ref double maxY, ref double minY)
    {
        bool hasX = false;
        bool hasY = false;
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            SeriesCollection2 points = seriesList.GetAt(seriesIndex).GetPoints();
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint point = points.GetSeries(pointIndex);

                if (point != null && !point.IsXEmpty())
                {
                    if (!hasX)
                    {
                        maxX = point.GetXValue();
                        minX = maxX;
                        hasX = true;
                    }
                    else
                    {
                        if (point.GetXValue() > maxX)
                        {
                            maxX = point.GetXValue();
                        }
                        if (point.GetXValue() < minX)
                        {
                            minX = point.GetXValue();
                        }
                    }
                }

                if (point != null && !point.IsEmpty())
                {
                    if (!hasY)
                    {
                        maxY = point.GetYValue();
                        minY = maxY;
                        hasY = true;
                    }
                    else
                    {
                        if (point.GetYValue() > maxY)
                        {
                            maxY = point.GetYValue();
                        }
                        if (point.GetYValue() < minY)
                        {
                            minY = point.GetYValue();
                        }
                    }
                }
            }
        }
    }
}
