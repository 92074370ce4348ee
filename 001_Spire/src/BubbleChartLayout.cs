/*
 * Maps the points of one bubble series into a plot rectangle, draws their X and Y error bars and
 * bubbles, and separately widens the primary axes so bubbles near the edges still fit.
 * BuildSeriesEntries clips to the bounds, converts each point to pixels using the axis group of
 * the series, and draws bubbles through DrawBubble. Bubble radii are scaled against the largest
 * size found by GetMaxBubbleSize across every bubble series, so all series share one size scale.
 * LayoutBubbleLabels compares the data extents from GetDataExtents, padded by a bubble radius in
 * data units, with the axis limits. It adds major units where needed, rebuilds crowded tick lists
 * through GetTickMode and FillTickValues, then writes bounds and units back to the axes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

/// <summary>
/// Lays out and renders bubble chart series
/// </summary>
internal struct BubbleChartLayout
{
    /// <summary>
    /// render the bubbles of one series and collect the drawn entries
    /// </summary>
    /// <param name="context"></param>
    /// <param name="series"></param>
    /// <param name="bounds"></param>
    /// <param name="baseY"></param>
    /// <param name="crossValue"></param>
    /// <param name="pointCount"></param>
    /// <returns></returns>
    internal static ArrayList BuildSeriesEntries(RenderContext3 context, ChartSeries2 series, Rectangle bounds, float baseY, double crossValue, int pointCount)
    {
        // Save the state so the clip can be undone by Restore before returning; ResetClip comes
        // first so the clip is exactly bounds, not intersected with an earlier clip.
        GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(bounds);
        ChartModel chart = series.GetChart();
        AxisGroup axisGroup = series.GetAxisGroup();

        AxisScale2 xAxis;
        AxisScale2 yAxis;
        if (axisGroup == AxisGroup.Primary)
        {
            xAxis = chart.GetPrimaryXAxis();
            yAxis = chart.GetPrimaryYAxis();
        }
        else
        {
            xAxis = chart.GetSecondaryXAxis();
            yAxis = chart.GetSecondaryYAxis();
        }

        ChartBuilder allSeries = chart.GetSeries();
        // On logarithmic axes the limits and the cross value go through ToLogValue, so the range
        // arithmetic below happens in the axis's own scale.
        double yMin = yAxis.IsLogarithmic() ? yAxis.ToLogValue(yAxis.GetMinimum()) : yAxis.GetMinimum();
        double yMax = yAxis.IsLogarithmic() ? yAxis.ToLogValue(yAxis.GetMaximum()) : yAxis.GetMaximum();
        crossValue = yAxis.IsLogarithmic() ? yAxis.ToLogValue(crossValue) : crossValue;
        double xMin = xAxis.IsLogarithmic() ? xAxis.ToLogValue(xAxis.GetMinimum()) : xAxis.GetMinimum();
        double xMax = xAxis.IsLogarithmic() ? xAxis.ToLogValue(xAxis.GetMaximum()) : xAxis.GetMaximum();

        ArrayList entries = new ArrayList();
        // Pixels per X unit; for example a width of 400 with xMin 0 and xMax 10 gives 40.
        double xScale = bounds.Width / (xMax - xMin);
        // Taken over all series of the chart, not just this one, so equal sizes give equal bubbles
        // in every series.
        double maxBubbleSize = GetMaxBubbleSize(allSeries, yMin, yMax, xMin, xMax);
        int seriesIndex = series.GetIndex();
        DataPointCollection2 points = series.GetDataPoints();

        // These means feed only the standard deviation error bars. The divisor is the number of
        // points that were summed.
        double meanX = 0d;
        double meanY = 0d;
        int summedCount = 0;
        for (int index = 0; index < pointCount; index++)
        {
            DataPoint point = points.GetItem(index);
            if (point == null || point.IsYEmpty() || point.IsXEmpty())
            {
                continue;
            }
            meanX += point.GetX();
            meanY += point.GetY();
            summedCount++;
        }
        meanX /= summedCount;
        meanY /= summedCount;

        // Main pass: empty points and points outside either axis range are skipped entirely, with
        // no bubble, no error bars and no entry.
        for (int index = 0; index < pointCount; index++)
        {
            DataPoint point = points.GetItem(index);
            if (point == null || point.IsYEmpty() || point.IsXEmpty())
            {
                continue;
            }
            if (point.GetY() > yMax || point.GetY() < yMin || point.GetX() > xMax || point.GetX() < xMin)
            {
                continue;
            }

            // With the numbers above, X = 2.5 gives 100 px; with bounds.X = 50 that is 150, or 50
            // + 400 - 100 = 350 when the axis is reversed.
            double pointX = (float)xScale * (point.GetX() - xMin);
            if (!xAxis.IsReversed())
            {
                pointX = bounds.X + pointX;
            }
            else
            {
                pointX = bounds.X + bounds.Width - pointX;
            }

            // baseY is the pixel row of crossValue, and offsetY is the signed distance from it;
            // for example height 300, yMin 0, yMax 30, cross 0 and Y = 10 give offsetY 100, so the
            // center sits 100 px above baseY because screen Y grows downward.
            double pointY = baseY;
            double offsetY = (point.GetY() - crossValue) / (yMax - yMin) * bounds.Height;
            SeriesFormat xErrorBars = series.GetXErrorBars();
            // errorOrigin is the bubble center, computed on its own because pointY itself is only
            // shifted after the error bars are drawn.
            PointF errorOrigin = new PointF((float)pointX, baseY);
            float plusLength = 0f;
            float minusLength = 0f;

            if (yAxis.IsReversed())
            {
                errorOrigin.Y += (float)offsetY;
            }
            else
            {
                errorOrigin.Y -= (float)offsetY;
            }

            if (xErrorBars != null)
            {
                // Most types turn a data amount into pixels as the width of one tick interval
                // times the amount in major units; for example width 400, 5 ticks, major unit 2
                // and a fixed value of 1 give 100 * 0.5 = 50 px.
                TabStop xErrorType = xErrorBars.GetValueType();
                switch (xErrorType)
                {
                    case TabStop.Custom:
                        double errorValue = 0d;
                        // Custom lengths come from per-point plus and minus lists; an index past a
                        // list's end counts as 0, and a conversion failure is logged instead of
                        // thrown.
                        try
                        {
                            errorValue = xErrorBars.GetPlusValues().Count <= index ? 0d : Convert.ToDouble(xErrorBars.GetPlusValues()[index]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        // The double is passed through a string into a float; if parsing fails,
                        // TryParse leaves the length at 0.
                        float.TryParse((bounds.Width / (xAxis.TickValues.Count - 1) * (errorValue / xAxis.GetMajorUnit())).ToString(), out plusLength);
                        try
                        {
                            errorValue = xErrorBars.GetMinusValues().Count <= index ? 0d : Convert.ToDouble(xErrorBars.GetMinusValues()[index]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        float.TryParse((bounds.Width / (xAxis.TickValues.Count - 1) * (errorValue / xAxis.GetMajorUnit())).ToString(), out minusLength);
                        break;
                    case TabStop.FixedValue:
                        float.TryParse((bounds.Width / (xAxis.TickValues.Count - 1) * (xErrorBars.GetValue() / xAxis.GetMajorUnit())).ToString(), out plusLength);
                        minusLength = plusLength;
                        break;
                    case TabStop.Percentage:
                        // Percentage scales with the point's own X value, so points farther from
                        // zero get longer bars.
                        float.TryParse((bounds.Width / (xAxis.TickValues.Count - 1) * (point.GetX() / xAxis.GetMajorUnit()) * (xErrorBars.GetValue() / 100d)).ToString(), out plusLength);
                        minusLength = plusLength;
                        break;
                    // Standard deviation is drawn once here, at the mean X position instead of at
                    // the point, which is why the shared Draw call after the switch is skipped for
                    // this type.
                    case TabStop.StandardDeviation:
                        float.TryParse((bounds.Width / (xAxis.TickValues.Count - 1) * meanX * xErrorBars.GetValue()).ToString(), out plusLength);
                        minusLength = plusLength;
                        double meanPosition = (float)xScale * (meanX - xMin);
                        // For cross-between axes or a category offset, the mean is moved half an X
                        // unit left.
                        if (xAxis.IsCrossBetween() || chart.HasCategoryOffset())
                        {
                            meanPosition -= (float)(xScale / 2d);
                        }
                        if (!xAxis.IsReversed())
                        {
                            meanPosition = bounds.X + meanPosition;
                        }
                        else
                        {
                            meanPosition = bounds.X + bounds.Width - meanPosition;
                        }
                        xErrorBars.Draw(new PointF((float)meanPosition, errorOrigin.Y), plusLength, minusLength);
                        break;
                    case TabStop.StandardError:
                        // Standard error ignores the data: the length is 1.2 tick intervals when
                        // the plot is no wider than tall, otherwise 0.8.
                        if (bounds.Width <= bounds.Height)
                        {
                            plusLength = (float)(bounds.Width / (xAxis.TickValues.Count - 1) * 1.2);
                        }
                        else
                        {
                            plusLength = (float)(bounds.Width / (xAxis.TickValues.Count - 1) * 0.8);
                        }
                        minusLength = plusLength;
                        break;
                }
                // Every other type, including types not listed in the switch (with both lengths
                // still 0), is drawn centered on the bubble.
                if (xErrorType != TabStop.StandardDeviation)
                {
                    xErrorBars.Draw(errorOrigin, plusLength, minusLength);
                }
            }

            SeriesFormat yErrorBars = series.GetYErrorBars();
            // Reset so that lengths left over from the X bars never leak into the Y bars.
            plusLength = 0f;
            minusLength = 0f;
            if (yErrorBars != null)
            {
                TabStop yErrorType = yErrorBars.GetValueType();
                // With fewer than two ticks the interval is 0, so every Y error length comes out
                // 0.
                double tickInterval = yAxis.TickValues.Count > 1 ? (double)bounds.Height / (yAxis.TickValues.Count - 1) : 0d;
                switch (yErrorType)
                {
                    case TabStop.Custom:
                        double errorValue = 0d;
                        try
                        {
                            errorValue = yErrorBars.GetPlusValues().Count <= index ? 0d : Convert.ToDouble(yErrorBars.GetPlusValues()[index]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        float.TryParse((tickInterval * (errorValue / yAxis.GetMajorUnit())).ToString(), out plusLength);
                        try
                        {
                            errorValue = yErrorBars.GetMinusValues().Count <= index ? 0d : Convert.ToDouble(yErrorBars.GetMinusValues()[index]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        float.TryParse((tickInterval * (errorValue / yAxis.GetMajorUnit())).ToString(), out minusLength);
                        break;
                    case TabStop.FixedValue:
                        float.TryParse((tickInterval * (yErrorBars.GetValue() / yAxis.GetMajorUnit())).ToString(), out plusLength);
                        minusLength = plusLength;
                        break;
                    case TabStop.Percentage:
                        float.TryParse((tickInterval * (point.GetY() / yAxis.GetMajorUnit() * (yErrorBars.GetValue() / 100d))).ToString(), out plusLength);
                        minusLength = plusLength;
                        break;
                    case TabStop.StandardDeviation:
                        float.TryParse((tickInterval * meanY * yErrorBars.GetValue()).ToString(), out plusLength);
                        minusLength = plusLength;
                        // The mean Y is converted to pixels exactly like offsetY, and the bar is
                        // drawn at the bubble's X but at the mean's height.
                        float averageStep = (float)((meanY - crossValue) / (yMax - yMin) * bounds.Height);
                        float meanPositionY = yAxis.IsReversed() ? baseY + averageStep : baseY - averageStep;
                        yErrorBars.Draw(new PointF(errorOrigin.X, meanPositionY), plusLength, minusLength);
                        break;
                    case TabStop.StandardError:
                        // The test is the reverse of the X case: 1.2 intervals when the plot is no
                        // taller than wide.
                        if (bounds.Height <= bounds.Width)
                        {
                            plusLength = (float)(tickInterval * 1.2);
                        }
                        else
                        {
                            plusLength = (float)(tickInterval * 0.8);
                        }
                        minusLength = plusLength;
                        break;
                }
                if (yErrorType != TabStop.StandardDeviation)
                {
                    yErrorBars.Draw(errorOrigin, plusLength, minusLength);
                }
            }

            // The vertical shift is applied only now, upward unless the Y axis is reversed.
            if (yAxis.IsReversed())
            {
                pointY += offsetY;
            }
            else
            {
                pointY -= offsetY;
            }

            PointF center = new PointF((float)pointX, (float)pointY);
            // The maximum radius is an eighth of the shorter side of bounds, truncated to int. An
            // entry holds the series index, the point index, the center and the X axis, and is
            // added only when DrawBubble reports the bubble as shown.
            if (DrawBubble(context, center, series, point, maxBubbleSize, (int)GetBubbleRadius(bounds)))
            {
                object[] entry = new object[4];
                entry[0] = seriesIndex;
                entry[1] = index;
                entry[2] = center;
                entry[3] = xAxis;
                entries.Add(entry);
            }
        }

        // Undo the clip set at the start before handing back the entries.
        context.Restore(state);
        return entries;
    }

    /// <summary>
    /// draw a single bubble, returns false when the bubble is not shown
    /// </summary>
    private static bool DrawBubble(RenderContext3 context, PointF center, ChartSeries2 series, DataPoint point, double maxBubbleSize, int maxRadius)
    {
        // Zero sizes are never drawn. Negative sizes are drawn at their absolute value only when
        // the series shows negative bubbles; otherwise they are dropped.
        double size = point.GetBubbleSize();
        float scale = series.GetBubbleScale() / 100f;
        MarkerStyle2 sizeRepresents = series.GetSizeRepresents();
        bool showNegative = series.ShowNegativeBubbles();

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

        double radius;
        // For Area the bubble area is proportional to size, giving maxRadius * sqrt(size /
        // maxBubbleSize): with maxRadius 40, maximum size 100 and size 25 the radius is 20. For
        // the other setting the diameter is proportional, so the same inputs give 10.
        if (sizeRepresents == MarkerStyle2.Area)
        {
            double ratio = Math.PI * Math.Pow((double)maxRadius, 2d) / maxBubbleSize;
            radius = Math.Sqrt(size * ratio / Math.PI);
        }
        else
        {
            double ratio = 2 * maxRadius / maxBubbleSize;
            radius = size * ratio / 2d;
        }
        // The series scale is a percentage; 150 makes every radius 1.5 times larger.
        radius *= scale;

        // A square box centered on the point, with its side passed through RoundSize.
        RectangleF ellipseBounds = new RectangleF(center.X - (float)radius, center.Y - (float)radius, (float)MathHelper3.RoundSize(2f * (float)radius), (float)MathHelper3.RoundSize(2f * (float)radius));
        GraphicsPath path = new GraphicsPath();
        path.AddEllipse(ellipseBounds);

        // Fill only when the fill type is not 0. The check below reads the raw size, so a negative
        // bubble gets a plain white fill instead of the point's own fill. The border is drawn
        // whenever the bubble is shown.
        if ((int)point.GetFill().GetFillType() != 0)
        {
            if (point.GetBubbleSize() > 0d)
            {
                point.GetFill().Fill(path);
            }
            else
            {
                context.FillEllipse(new SolidBrush(Color.White), ellipseBounds);
            }
        }
        point.GetBorder().Draw(path);
        return true;
    }

    /// <summary>
    /// largest bubble size of all bubble series
    /// </summary>
    private static double GetMaxBubbleSize(ChartBuilder allSeries, double yMin, double yMax, double xMin, double xMax)
    {
        // Only Bubble and Bubble3D series count, and all their points are scanned, not just the
        // first pointCount. The axis range is not checked, and points with an empty X still count.
        double maxSize = 0d;
        for (int seriesIndex = 0; seriesIndex < allSeries.Count; seriesIndex++)
        {
            ChartSeries2 series = allSeries.GetSeries(seriesIndex);
            bool showNegative = series.ShowNegativeBubbles();
            if (series.GetChartType() != ChartType_Chart.Bubble && series.GetChartType() != ChartType_Chart.Bubble3D)
            {
                continue;
            }
            DataPointCollection2 points = series.GetDataPoints();
            for (int index = 0; index < points.Count; index++)
            {
                DataPoint point = points.GetItem(index);
                if (point == null || point.IsYEmpty())
                {
                    continue;
                }
                double size = point.GetBubbleSize();
                // Without negative display a negative size can't beat the starting 0, so the
                // result is 0 when no size is positive.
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
    /// One eighth of the shorter side; a 400 by 300 rectangle gives 37.5.
    /// </summary>
    internal static float GetBubbleRadius(Rectangle bounds)
    {
        RectangleF area = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        return GetMinSideRadius(area);
    }

    internal static float GetMinSideRadius(RectangleF bounds)
    {
        float side = bounds.Width > bounds.Height ? bounds.Height : bounds.Width;
        return side / 8f;
    }

    /// <summary>
    /// widen the axes so that the bubbles fit into the plot area
    /// </summary>
    internal static void LayoutBubbleLabels(RenderContext3 context, ChartBuilder allSeries, Rectangle bounds, int pointCount, bool xMajorAuto, bool xMinorAuto, bool xMaxAuto, bool xMinAuto, bool yMajorAuto, bool yMinorAuto, bool yMaxAuto, bool yMinAuto)
    {
        // Works on the chart of series 0 and on its primary axes only.
        ChartModel chart = allSeries.GetSeries(0).GetChart();
        AxisScale2 xAxis = chart.GetPrimaryXAxis();
        AxisScale2 yAxis = chart.GetPrimaryYAxis();
        double yMin = yAxis.GetMinimum();
        double yMax = yAxis.GetMaximum();
        double yUnit = yAxis.GetMajorUnit();
        double xMin = xAxis.GetMinimum();
        double xMax = xAxis.GetMaximum();
        double xUnit = xAxis.GetMajorUnit();
        // Half the axis span is the fallback extent, kept only when no point supplies an X or Y
        // value.
        double maxX = (xMax - xMin) / 2d;
        double minX = maxX;
        double maxY = (yMax - yMin) / 2d;
        double minY = maxY;
        GetDataExtents(allSeries, pointCount, ref maxX, ref minX, ref maxY, ref minY);
        double radius = GetBubbleRadius(bounds);
        // The pixel radius is expressed in data units per axis; 37.5 px over a span of 10 across
        // 400 px is about 0.94 units.
        double radiusX = radius * (xMax - xMin) / bounds.Width;
        double radiusY = radius * (yMax - yMin) / bounds.Height;

        if (!yAxis.IsLogarithmic())
        {
            ArrayList yTicks = yAxis.TickValues;
            bool yChanged = false;
            // Tick lists run from the maximum at index 0 down to the minimum at the end, so a
            // lower minimum is appended and a higher maximum is inserted at 0. After each widening
            // the data radius is recomputed, because the span has grown.
            if (yMinAuto && minY - radiusY <= yMin)
            {
                yMin = MathHelper3.Subtract(yMin, yUnit);
                yTicks.Add(yMin);
                radiusY = radius * (yMax - yMin) / bounds.Height;
                yChanged = true;
            }
            if (yMaxAuto && maxY + radiusY >= yMax)
            {
                yMax = MathHelper3.Add(yMax, yUnit);
                yTicks.Insert(0, yMax);
                radiusY = radius * (yMax - yMin) / bounds.Height;
                yChanged = true;
            }
            // Past 11 ticks, the major unit is doubled and the ticks rebuilt from the first to the
            // last value, but only if the padded data comes within 35% of a unit of either outer
            // tick.
            if (yMajorAuto && yAxis.TickValues.Count > 11)
            {
                double margin = yUnit * 0.35;
                if (minY - radiusY - (double)yTicks[yTicks.Count - 1] < margin || (double)yTicks[0] - (maxY + radiusY) < margin)
                {
                    yChanged = true;
                    yUnit *= 2d;
                    double first = (double)yTicks[0];
                    double last = (double)yTicks[yTicks.Count - 1];
                    int decimals = MathHelper3.GetDecimals(yUnit);
                    yTicks.Clear();
                    int mode = GetTickMode(yMaxAuto, yMinAuto, first, last);
                    FillTickValues(yTicks, mode, first, last, yUnit, decimals);
                }
            }
            if (yChanged)
            {
                // Values are written back only when at least two ticks remain. The first tick
                // becomes the bound for an automatic maximum and the last for an automatic
                // minimum, and the minor unit is set to a fifth of the major unit.
                if (yTicks.Count >= 2)
                {
                    if (yMaxAuto)
                    {
                        yAxis.SetBound((double)yTicks[0]);
                    }
                    if (yMinAuto)
                    {
                        yAxis.SetBound((double)yTicks[yTicks.Count - 1]);
                    }
                    if (yMajorAuto)
                    {
                        yAxis.SetMajorUnit(yUnit);
                    }
                    if (yMinorAuto)
                    {
                        yAxis.SetMinorUnit(yUnit / 5d);
                    }
                }
                // Labels are measured again whenever the Y range or unit changed.
                ChartLabelLayout.MeasureRadialBlock(context, yAxis, allSeries.GetSeries(0), false);
            }
        }

        // A logarithmic X axis leaves X untouched, but any Y changes above have already been
        // applied.
        if (xAxis.IsLogarithmic())
        {
            return;
        }

        ArrayList xTicks = xAxis.TickValues;
        bool xChanged = false;
        if (xMinAuto && minX - radiusX <= xMin)
        {
            xMin = MathHelper3.Subtract(xMin, xUnit);
            xTicks.Add(xMin);
            radiusX = radius * (xMax - xMin) / bounds.Width;
            xChanged = true;
        }
        if (xMaxAuto && maxX + radiusX >= xMax)
        {
            xMax = MathHelper3.Add(xMax, xUnit);
            xTicks.Insert(0, xMax);
            radiusX = radius * (xMax - xMin) / bounds.Width;
            xChanged = true;
        }
        // A second widening step: the padded data span is compared with the distance from xMin to
        // the padded right edge. For example, a padded span from 0.2 to 9 with xMin 0 gives 8.8 /
        // 9, about 0.978, which is above the threshold, so one more unit is added.
        if (xMinAuto)
        {
            int decimals = MathHelper3.GetDecimals(xUnit);
            if ((minX - radiusX - (maxX + radiusX)) / (xMin - (maxX + radiusX)) > 0.9523809523809523)
            {
                double value = Math.Round(xMin - xUnit, decimals);
                xTicks.Add(value);
                xMin = value;
                radiusX = radius * (xMax - xMin) / bounds.Width;
                xChanged = true;
            }
        }
        if (xMaxAuto)
        {
            int decimals = MathHelper3.GetDecimals(xUnit);
            if ((maxX + radiusX - (minX - radiusX)) / (xMax - (minX - radiusX)) > 0.9523809523809523)
            {
                double value = Math.Round(xMax + xUnit, decimals);
                xTicks.Insert(0, value);
                xMax = value;
                radiusX = radius * (xMax - xMin) / bounds.Width;
                xChanged = true;
            }
        }
        // Unlike Y, doubling here depends only on there being more than 11 ticks, with no margin
        // test.
        if (xMajorAuto && xTicks.Count > 11)
        {
            xChanged = true;
            xUnit *= 2d;
            double first = (double)xTicks[0];
            double last = (double)xTicks[xTicks.Count - 1];
            int decimals = MathHelper3.GetDecimals(xUnit);
            xTicks.Clear();
            int mode = GetTickMode(xMaxAuto, xMinAuto, first, last);
            FillTickValues(xTicks, mode, first, last, xUnit, decimals);
        }
        if (!xChanged)
        {
            return;
        }
        if (xTicks.Count >= 2)
        {
            if (xMaxAuto)
            {
                xAxis.SetBound((double)xTicks[0]);
            }
            if (xMinAuto)
            {
                xAxis.SetBound((double)xTicks[xTicks.Count - 1]);
            }
            if (xMajorAuto)
            {
                xAxis.SetMajorUnit(xUnit);
            }
            if (xMinorAuto)
            {
                xAxis.SetMinorUnit(xUnit / 5d);
            }
        }
        // X labels are laid out again for the new range and unit.
        ChartLabelLayout.LayoutLabels(context, xAxis, bounds, pointCount, false, allSeries.GetSeries(0));
    }

    /// <summary>
    /// refill the tick values from the first to the last one with the given step
    /// </summary>
    private static void FillTickValues(ArrayList ticks, int mode, double first, double last, double step, int decimals)
    {
        double value;
        // Mode 1 steps down from first, mode 2 steps up from last and then reverses, and mode 3
        // builds from 0 outward on both sides. In each mode the list ends up ordered from high to
        // low.
        if (mode == 1)
        {
            value = first;
            while (value > last || MathHelper3.Subtract(last, value) < step)
            {
                // Rounding to the unit's decimals keeps repeated subtraction from leaving values
                // like 0.30000000000000004.
                value = Math.Round(value, decimals);
                ticks.Add(value);
                value -= step;
            }
        }
        else if (mode == 2)
        {
            value = last;
            while (value <= first || MathHelper3.Subtract(value, first) < step)
            {
                value = Math.Round(value, decimals);
                ticks.Add(value);
                value += step;
            }
            ticks.Reverse();
        }
        else
        {
            // Mode 3 fills 0 up to first, reverses that part, then appends -step downward to last,
            // so 0 is always a tick.
            value = 0d;
            while (value <= first || MathHelper3.Subtract(value, first) < step)
            {
                value = Math.Round(value, decimals);
                ticks.Add(value);
                value += step;
            }
            ticks.Reverse();
            value = -step;
            while (value > last || MathHelper3.Subtract(last, value) < step)
            {
                value = Math.Round(value, decimals);
                ticks.Add(value);
                value -= step;
            }
        }
    }

    /// <summary>
    /// As called, firstAuto is the automatic maximum and lastAuto the automatic minimum. When both
    /// are automatic, the mode is 3 unless first is 0 (mode 1) or last is 0 (mode 2, which wins
    /// when both are 0). For example first 12 and last -4 give mode 3. Only an automatic minimum
    /// gives 1, and any other case gives 2.
    /// </summary>
    private static int GetTickMode(bool firstAuto, bool lastAuto, double first, double last)
    {
        int mode = 2;
        if (firstAuto && lastAuto)
        {
            mode = 3;
            if (first == 0d)
            {
                mode = 1;
            }
            if (last == 0d)
            {
                mode = 2;
            }
        }
        else if (!firstAuto && lastAuto)
        {
            mode = 1;
        }
        return mode;
    }

    /// <summary>
    /// find the range of the x and y values of all series
    /// </summary>
    private static void GetDataExtents(ChartBuilder allSeries, int pointCount, ref double maxX, ref double minX, ref double maxY, ref double minY)
    {
        // The first value found replaces the fallback passed in, so those defaults survive only
        // when no point has a value. X and Y are tracked separately, and a point with an empty X
        // can still set the Y range.
        bool hasX = false;
        bool hasY = false;
        for (int seriesIndex = 0; seriesIndex < allSeries.Count; seriesIndex++)
        {
            DataPointCollection2 points = allSeries.GetSeries(seriesIndex).GetDataPoints();
            // The first pointCount points of every series are scanned, whatever the chart type.
            for (int index = 0; index < pointCount; index++)
            {
                DataPoint point = points.GetItem(index);
                if (point != null && !point.IsXEmpty())
                {
                    if (!hasX)
                    {
                        maxX = point.GetX();
                        minX = maxX;
                        hasX = true;
                    }
                    else
                    {
                        if (point.GetX() > maxX)
                        {
                            maxX = point.GetX();
                        }
                        if (point.GetX() < minX)
                        {
                            minX = point.GetX();
                        }
                    }
                }

                if (point == null || point.IsYEmpty())
                {
                    continue;
                }
                if (!hasY)
                {
                    maxY = point.GetY();
                    minY = maxY;
                    hasY = true;
                }
                else
                {
                    if (point.GetY() > maxY)
                    {
                        maxY = point.GetY();
                    }
                    if (point.GetY() < minY)
                    {
                        minY = point.GetY();
                    }
                }
            }
        }
    }
}
