/*
 * Draws the points of bubble series and widens automatic bubble-axis limits so that bubbles fit
 * inside the plot. LayoutLabels maps each point of one series to a pixel position in bounds, using
 * the primary or secondary axes. It then draws the point's error bars and its bubble through
 * DrawBubble, and returns an entry for each bubble drawn. Bubble radii are scaled against the
 * largest size found by GetMaxBubbleSize and against a cell size of one eighth of the shorter side
 * of bounds. RenderSeries works on the primary axes of the first series. It extends automatic
 * limits by a major unit when the data plus one cell of padding reaches an edge, may rebuild the
 * ticks with a doubled major unit when more than eleven ticks remain, and then writes the results
 * back to the axes and re-measures them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartRenderer
{
    /// <summary>
    /// Returns one object[] for each bubble drawn. Points that are null, empty, hidden, outside the
    /// axis limits, or refused by DrawBubble get no entry, and only the first pointCount points are
    /// visited. baseY is the pixel row that crossValue maps to.
    /// </summary>
    internal static ArrayList LayoutLabels(RenderContext context, ChartSeries2 series, Rectangle bounds, float baseY, double crossValue, int pointCount)
    {
        // The state is saved before clipping so that RestoreState at the end removes this clip.
        // The clip stops bubbles and error bars that spill past the plot area from drawing outside
        // bounds.
        GraphicsState state = context.SaveState();
        context.ResetClip();
        context.SetClip(bounds);
        ChartModel2 chartData = series.Presentation();
        ArrowType2 axisGroup = series.Mode();
        AxisRange xAxis;
        AxisRange yAxis;
        // Any mode other than Primary uses the secondary pair of axes.
        if (axisGroup != ArrowType2.Primary)
        {
            xAxis = chartData.GetSecondaryXAxis();
            yAxis = chartData.GetSecondaryYAxis();
        }
        else
        {
            xAxis = chartData.GetPrimaryXAxis();
            yAxis = chartData.GetPrimaryYAxis();
        }
        NodeList seriesList = chartData.GetSeriesList();
        // On logarithmic axes the limits, and below the cross value, move to log10 space so that
        // the linear pixel mapping below spreads the decades evenly.
        double yMin = yAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(yAxis.GetMinimum()) : yAxis.GetMinimum();
        double yMax = yAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(yAxis.GetMaximum()) : yAxis.GetMaximum();
        if (yAxis.IsLogarithmic())
        {
            crossValue = GeometryHelper.ComputeLog10(crossValue);
        }
        double xMin = xAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(xAxis.GetMinimum()) : xAxis.GetMinimum();
        double xMax = xAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(xAxis.GetMaximum()) : xAxis.GetMaximum();

        ArrayList result = new ArrayList();
        // Pixels per X unit: a width of 400 over limits 0 to 10 gives 40.
        double xScale = bounds.Width / (xMax - xMin);
        // Taken over every bubble series in the chart, not only this one, so that all series share
        // one bubble scale.
        double maxBubbleSize = GetMaxBubbleSize(seriesList);
        int seriesIndex = series.IndexInParent();
        DataSeries points = series.Values2();
        for (int index = 0; index < pointCount; index++)
        {
            DataPoint point = points.GetPoint(index);
            if (point == null || point.IsEmpty() || point.IsHidden())
            {
                continue;
            }
            if (point.GetYValue() > yMax || point.GetYValue() < yMin || point.GetXValue() > xMax || point.GetXValue() < xMin)
            {
                continue;
            }

            // With xScale 40 and xMin 0, an X value of 2.5 lies 100 px from the edge. With
            // bounds.X 50 that gives 150, or 50 + 400 - 100 = 350 when the axis is reversed.
            double centerX = (float)xScale * (point.GetXValue() - xMin);
            if (xAxis.IsReversed())
            {
                centerX = bounds.X + bounds.Width - centerX;
            }
            else
            {
                centerX = bounds.X + centerX;
            }

            double centerY = baseY;
            double yValue = point.GetYValue();
            // Signed pixel distance of the point from the cross value. Y 30 with cross 10, limits
            // 0 to 100 and height 200 gives 40 px. It is subtracted from baseY on a normal axis,
            // because screen Y grows downward, and added on a reversed one.
            double offsetY = (yValue - crossValue) / (yMax - yMin) * bounds.Height;
            // ExitPath amounts are scaled by the X span and the width, and Path amounts (below) by
            // the Y span and the height. Both sets of bars start at barOrigin, which ends up at
            // the bubble center.
            ValueSeries xErrorBars = series.ExitPath();
            PointF barOrigin = new PointF((float)centerX, baseY);
            double minus = 0d;
            double plus = 0d;
            float minusLength = 0f;
            float plusLength = 0f;

            if (xErrorBars != null)
            {
                // Custom reads the amounts for this point by index, with 0 when a list is shorter
                // than index; a value that fails to convert is logged instead of thrown.
                // FixedValue uses one amount for both sides. Percentage takes that percent of the
                // absolute X value, so 10 on X -40 gives 4 on each side. Any other type leaves
                // both at 0.
                switch (xErrorBars.GetValueType())
                {
                    case LabelMode.Custom:
                    {
                        double value = 0d;
                        try
                        {
                            value = xErrorBars.GetMinusValues().Count <= index ? 0d : Convert.ToDouble(xErrorBars.GetMinusValues()[index]);
                        }
                        catch (Exception ex)
                        {
                            GraphicsUtils.LogException(ex);
                        }
                        minus = value;
                        try
                        {
                            value = xErrorBars.GetPlusValues().Count <= index ? 0d : Convert.ToDouble(xErrorBars.GetPlusValues()[index]);
                        }
                        catch (Exception ex)
                        {
                            GraphicsUtils.LogException(ex);
                        }
                        plus = value;
                        break;
                    }
                    case LabelMode.FixedValue:
                        minus = xErrorBars.GetValue();
                        plus = minus;
                        break;
                    case LabelMode.Percentage:
                        minus = xErrorBars.GetValue() * Math.Abs(point.GetXValue()) / 100d;
                        plus = minus;
                        break;
                }
                // Amounts become pixels through the same span-to-width ratio as positions: 4 units
                // over a span of 10 and a width of 400 give 160 px.
                minusLength = (float)(minus / (xMax - xMin) * bounds.Width);
                plusLength = (float)(plus / (xMax - xMin) * bounds.Width);
            }
            if (yAxis.IsReversed())
            {
                barOrigin.Y += (float)offsetY;
            }
            else
            {
                barOrigin.Y -= (float)offsetY;
            }
            // Drawn before the bubble, which is filled over the bars afterwards.
            if (xErrorBars != null)
            {
                xErrorBars.Draw(barOrigin, minusLength, plusLength);
            }

            ValueSeries yErrorBars = series.Path();
            minus = 0d;
            plus = 0d;
            minusLength = 0f;
            plusLength = 0f;
            if (yErrorBars != null)
            {
                switch (yErrorBars.GetValueType())
                {
                    case LabelMode.Custom:
                    {
                        double value = 0d;
                        try
                        {
                            value = yErrorBars.GetMinusValues().Count <= index ? 0d : Convert.ToDouble(yErrorBars.GetMinusValues()[index]);
                        }
                        catch (Exception ex)
                        {
                            GraphicsUtils.LogException(ex);
                        }
                        minus = value;
                        try
                        {
                            value = yErrorBars.GetPlusValues().Count <= index ? 0d : Convert.ToDouble(yErrorBars.GetPlusValues()[index]);
                        }
                        catch (Exception ex)
                        {
                            GraphicsUtils.LogException(ex);
                        }
                        plus = value;
                        break;
                    }
                    case LabelMode.FixedValue:
                        minus = yErrorBars.GetValue();
                        plus = minus;
                        break;
                    case LabelMode.Percentage:
                        // Percentage here is taken of the point's absolute Y value.
                        minus = yErrorBars.GetValue() * Math.Abs(point.GetYValue()) / 100d;
                        plus = minus;
                        break;
                }
                // Same conversion as for X, but against the Y span and the height of bounds.
                minusLength = (float)minus / (float)(yMax - yMin) * bounds.Height;
                plusLength = (float)plus / (float)(yMax - yMin) * bounds.Height;
                yErrorBars.Draw(barOrigin, minusLength, plusLength);
            }

            // Repeats the barOrigin shift in double precision, so the bubble center sits at the
            // error-bar origin.
            if (yAxis.IsReversed())
            {
                centerY += offsetY;
            }
            else
            {
                centerY -= offsetY;
            }
            PointF center = new PointF((float)centerX, (float)centerY);
            // The cell size is truncated to int here. A false result, meaning a zero size or an
            // excluded negative size, leaves the point out of the result.
            if (!DrawBubble(context, center, series, point, maxBubbleSize, (int)ComputeCellSize(bounds)))
            {
                continue;
            }
            // Entry layout is fixed by position: [0] is the series index in its parent, [1] the
            // point index, [2] the PointF center and [3] the X axis used.
            object[] entry = new object[4];
            entry[0] = seriesIndex;
            entry[1] = index;
            entry[2] = center;
            entry[3] = xAxis;
            result.Add(entry);
        }
        context.RestoreState(state);
        return result;
    }

    /// <summary>
    /// Returns false without drawing when the size is zero, or when it is negative while Selected()
    /// is false. Otherwise it draws and returns true. Before the Speed() scaling, the largest
    /// bubble has radius cellSize in both modes.
    /// </summary>
    private static bool DrawBubble(RenderContext context, PointF center, ChartSeries2 series, DataPoint point, double maxBubbleSize, int cellSize)
    {
        double size = point.GetBubbleSize();
        float scale = series.Speed() / 100f;
        BorderStyle sizeMode = series.Style();
        bool showNegative = series.Selected();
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
        double ratio;
        if (sizeMode != BorderStyle.Area)
        {
            // Width mode grows the radius linearly, as size * cellSize / maxBubbleSize: cellSize
            // 50, max 20 and size 5 give 12.5.
            ratio = 2 * cellSize / maxBubbleSize;
            radius = size * ratio / 2d;
        }
        else
        {
            // Area mode keeps area proportional to size, so radius = cellSize * sqrt(size /
            // maxBubbleSize). The same size 5 of 20 with cellSize 50 gives 25.
            ratio = Math.PI * Math.Pow(cellSize, 2d) / maxBubbleSize;
            radius = Math.Sqrt(size * ratio / Math.PI);
        }
        // Speed() is read as a percentage: 100 leaves the radius as it is and 50 halves it.
        radius *= scale;
        RectangleF ellipse = new RectangleF(center.X - (float)radius, center.Y - (float)radius, 2f * (float)radius, 2f * (float)radius);
        Brush brush = BrushFactory.CreateBrush(point.GetFill(), ellipse);
        // Fill type 0 leaves only the outline. A negative original size, reachable only when
        // negative sizes are shown, is filled white instead of with the point's fill.
        if (point.GetFill().GetFillType() != 0)
        {
            if (point.GetBubbleSize() > 0d)
            {
                context.FillEllipse(brush, ellipse);
            }
            else
            {
                context.FillEllipse(new SolidBrush(Color.White), ellipse);
            }
        }
        Pen pen = StrokeDrawing.CreatePen(point.GetLine());
        context.DrawEllipse(pen, ellipse);
        return true;
    }

    /// <summary>
    /// Largest bubble size over the Bubble and Bubble3D series. It counts hidden points and every
    /// point of each series, not just the first pointCount. Sizes are made absolute only in series
    /// whose Selected() is true, and starting from 0 means an empty or all-negative set gives 0.
    /// </summary>
    private static double GetMaxBubbleSize(NodeList seriesList)
    {
        double maxSize = 0d;
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            ChartSeries2 series = seriesList.GetSeries(seriesIndex);
            bool includeNegative = series.Selected();
            if (series.CurrentKind() != SymbolSet.Bubble && series.CurrentKind() != SymbolSet.Bubble3D)
            {
                continue;
            }
            DataSeries points = series.Values2();
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                DataPoint point = points.GetPoint(pointIndex);
                if (point == null || point.IsEmpty())
                {
                    continue;
                }
                double size = point.GetBubbleSize();
                if (includeNegative)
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

    internal static float ComputeCellSize(Rectangle bounds)
    {
        RectangleF rect = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        return ComputeShortSide(rect);
    }

    /// <summary>
    /// A 400 by 300 rectangle gives 300 / 8 = 37.5.
    /// </summary>
    internal static float ComputeShortSide(RectangleF bounds)
    {
        float side;
        if (bounds.Width > bounds.Height)
        {
            side = bounds.Height;
        }
        else
        {
            side = bounds.Width;
        }
        return side / 8f;
    }

    /// <summary>
    /// seriesList must hold at least one series, whose chart supplies the primary axes. Each auto
    /// flag lets its axis property change; limits and units are written back only for set flags,
    /// and only when at least two ticks remain. A logarithmic Y axis skips the Y pass, and a
    /// logarithmic X axis returns before the X pass.
    /// </summary>
    internal static void RenderSeries(RenderContext context, NodeList seriesList, Rectangle bounds, int pointCount, bool autoXMajor, bool autoXMinor, bool autoXMax, bool autoXMin, bool autoYMajor, bool autoYMinor, bool autoYMax, bool autoYMin)
    {
        ChartModel2 chartData = seriesList.GetSeries(0).Presentation();
        AxisRange xAxis = chartData.GetPrimaryXAxis();
        AxisRange yAxis = chartData.GetPrimaryYAxis();
        double yMin = yAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(yAxis.GetMinimum()) : yAxis.GetMinimum();
        double yMax = yAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(yAxis.GetMaximum()) : yAxis.GetMaximum();
        double yMajor = yAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(yAxis.GetMajorUnit()) : yAxis.GetMajorUnit();
        double xMin = xAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(xAxis.GetMinimum()) : xAxis.GetMinimum();
        double xMax = xAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(xAxis.GetMaximum()) : xAxis.GetMaximum();
        double xMajor = xAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(xAxis.GetMajorUnit()) : xAxis.GetMajorUnit();

        // Half the axis span is the fallback extent when ComputeBounds finds no qualifying point.
        double dataMaxX = (xMax - xMin) / 2d;
        double dataMinX = dataMaxX;
        double dataMaxY = (yMax - yMin) / 2d;
        double dataMinY = dataMaxY;
        ComputeBounds(seriesList, pointCount, ref dataMaxX, ref dataMinX, ref dataMaxY, ref dataMinY);
        double cellSize = ComputeCellSize(bounds);
        // One cell expressed in axis units, which is the radius of a largest bubble at 100 percent
        // scale. A cell of 37.5 px with span 100 and width 400 gives 9.375.
        double xPadding = cellSize * (xMax - xMin) / bounds.Width;
        double yPadding = cellSize * (yMax - yMin) / bounds.Height;

        if (!yAxis.IsLogarithmic())
        {
            // TickValues is edited in place and runs from the maximum at index 0 to the minimum at
            // the end. That is why a new minimum is appended and a new maximum is inserted at the
            // front.
            ArrayList yTicks = yAxis.TickValues;
            bool yChanged = false;
            // When the padded lowest bubble reaches the minimum, the minimum drops by one major
            // unit and the padding is recomputed for the wider span.
            if (autoYMin && dataMinY - yPadding <= yMin)
            {
                yMin = GeometryHelper.RoundedDifference(yMin, yMajor);
                yTicks.Add(yMin);
                yPadding = cellSize * (yMax - yMin) / bounds.Height;
                yChanged = true;
            }
            if (autoYMax && dataMaxY + yPadding >= yMax)
            {
                yMax = GeometryHelper.RoundedSum(yMax, yMajor);
                yTicks.Insert(0, yMax);
                yPadding = cellSize * (yMax - yMin) / bounds.Height;
                yChanged = true;
            }
            // With more than eleven ticks, the major unit is doubled only when the padded data
            // lies within 0.35 of a major unit of an outer tick. A major unit of 10 gives a margin
            // of 3.5.
            if (autoYMajor && yAxis.TickValues.Count > 11)
            {
                double margin = yMajor * 0.35;
                if (dataMinY - yPadding - (double)yTicks[yTicks.Count - 1] < margin || (double)yTicks[0] - (dataMaxY + yPadding) < margin)
                {
                    yChanged = true;
                    yMajor *= 2d;
                    double top = (double)yTicks[0];
                    double bottom = (double)yTicks[yTicks.Count - 1];
                    double step = yMajor;
                    int digits = GeometryHelper.CountSignificantDigits(step);
                    yTicks.Clear();
                    // Rebuilds the list from the old end ticks with the doubled step. Mode 1
                    // counts down from top; mode 2 counts up from bottom and reverses; mode 3
                    // counts up from zero to top, reverses, then appends from -step downward so
                    // that zero stays on a tick. Each loop carries on past its end tick while
                    // RoundedDifference to that tick is under one step.
                    int mode = ChooseTickMode(autoYMax, autoYMin, top, bottom);
                    if (mode == 1)
                    {
                        double tick = top;
                        while (tick > bottom || GeometryHelper.RoundedDifference(bottom, tick) < step)
                        {
                            // Rounding on each pass keeps the error that builds up from repeated
                            // floating-point steps out of the stored ticks.
                            tick = Math.Round(tick, digits);
                            yTicks.Add(tick);
                            tick -= step;
                        }
                    }
                    else if (mode == 2)
                    {
                        double tick = bottom;
                        while (tick <= top || GeometryHelper.RoundedDifference(tick, top) < step)
                        {
                            tick = Math.Round(tick, digits);
                            yTicks.Add(tick);
                            tick += step;
                        }
                        yTicks.Reverse();
                    }
                    else
                    {
                        double tick = 0d;
                        while (tick <= top || GeometryHelper.RoundedDifference(tick, top) < step)
                        {
                            tick = Math.Round(tick, digits);
                            yTicks.Add(tick);
                            tick += step;
                        }
                        yTicks.Reverse();
                        tick = -step;
                        while (tick > bottom || GeometryHelper.RoundedDifference(bottom, tick) < step)
                        {
                            tick = Math.Round(tick, digits);
                            yTicks.Add(tick);
                            tick -= step;
                        }
                    }
                }
            }
            // Labels are re-measured whenever something changed, even when too few ticks remained
            // to write the limits back.
            if (yChanged)
            {
                if (yTicks.Count >= 2)
                {
                    if (autoYMax)
                    {
                        yAxis.SetMaximum((double)yTicks[0]);
                    }
                    if (autoYMin)
                    {
                        yAxis.SetMinimum((double)yTicks[yTicks.Count - 1]);
                    }
                    if (autoYMajor)
                    {
                        yAxis.SetMajorUnit(yMajor);
                    }
                    if (autoYMinor)
                    {
                        yAxis.SetMinorUnit(yMajor / 5d);
                    }
                }
                LayoutEngine.MeasureLabels(context, yAxis, seriesList.GetSeries(0), false);
            }
        }

        // A logarithmic X axis is left unchanged.
        if (xAxis.IsLogarithmic())
        {
            return;
        }
        ArrayList xTicks = xAxis.TickValues;
        bool xChanged = false;
        if (autoXMin && dataMinX - xPadding <= xMin)
        {
            xMin = GeometryHelper.RoundedDifference(xMin, xMajor);
            xTicks.Add(xMin);
            xPadding = cellSize * (xMax - xMin) / bounds.Width;
            xChanged = true;
        }
        if (autoXMax && dataMaxX + xPadding >= xMax)
        {
            xMax = GeometryHelper.RoundedSum(xMax, xMajor);
            xTicks.Insert(0, xMax);
            xPadding = cellSize * (xMax - xMin) / bounds.Width;
            xChanged = true;
        }
        if (autoXMin)
        {
            int digits = GeometryHelper.CountSignificantDigits(xMajor);
            // Besides the edge test, the minimum moves down one more major unit when the padded
            // data span exceeds the threshold share of the distance from the padded maximum down
            // to xMin. Padded data from 1 to 9 with xMin 0 gives 8/9 = 0.889 and no change. xMin
            // 0.7 gives 8/8.3 = 0.964, and with a major unit of 1 xMin becomes -0.3.
            if ((dataMinX - xPadding - (dataMaxX + xPadding)) / (xMin - (dataMaxX + xPadding)) > 0.9523809523809523)
            {
                double newMin = Math.Round(xMin - xMajor, digits);
                xTicks.Add(newMin);
                xMin = newMin;
                xPadding = cellSize * (xMax - xMin) / bounds.Width;
                xChanged = true;
            }
        }
        if (autoXMax)
        {
            int digits = GeometryHelper.CountSignificantDigits(xMajor);
            // Mirror of the minimum rule, measured from the padded minimum up to xMax.
            if ((dataMaxX + xPadding - (dataMinX - xPadding)) / (xMax - (dataMinX - xPadding)) > 0.9523809523809523)
            {
                double newMax = Math.Round(xMax + xMajor, digits);
                xTicks.Insert(0, newMax);
                xMax = newMax;
                xPadding = cellSize * (xMax - xMin) / bounds.Width;
                xChanged = true;
            }
        }
        // Unlike Y, the X major unit doubles whenever more than eleven ticks exist, with no margin
        // check.
        if (autoXMajor && xTicks.Count > 11)
        {
            xChanged = true;
            xMajor *= 2d;
            double top = (double)xTicks[0];
            double bottom = (double)xTicks[xTicks.Count - 1];
            double step = xMajor;
            int digits = GeometryHelper.CountSignificantDigits(step);
            xTicks.Clear();
            // Regenerates the ticks in the same way as the Y pass.
            int mode = ChooseTickMode(autoXMax, autoXMin, top, bottom);
            if (mode == 1)
            {
                double tick = top;
                while (tick > bottom || GeometryHelper.RoundedDifference(bottom, tick) < step)
                {
                    tick = Math.Round(tick, digits);
                    xTicks.Add(tick);
                    tick -= step;
                }
            }
            else if (mode == 2)
            {
                double tick = bottom;
                while (tick <= top || GeometryHelper.RoundedDifference(tick, top) < step)
                {
                    tick = Math.Round(tick, digits);
                    xTicks.Add(tick);
                    tick += step;
                }
                xTicks.Reverse();
            }
            else
            {
                double tick = 0d;
                while (tick <= top || GeometryHelper.RoundedDifference(tick, top) < step)
                {
                    tick = Math.Round(tick, digits);
                    xTicks.Add(tick);
                    tick += step;
                }
                xTicks.Reverse();
                tick = -step;
                while (tick > bottom || GeometryHelper.RoundedDifference(bottom, tick) < step)
                {
                    tick = Math.Round(tick, digits);
                    xTicks.Add(tick);
                    tick -= step;
                }
            }
        }
        // When nothing changed, the axis is left alone and MeasureCellSize is not called.
        if (!xChanged)
        {
            return;
        }
        if (xTicks.Count >= 2)
        {
            if (autoXMax)
            {
                xAxis.SetMaximum((double)xTicks[0]);
            }
            if (autoXMin)
            {
                xAxis.SetMinimum((double)xTicks[xTicks.Count - 1]);
            }
            if (autoXMajor)
            {
                xAxis.SetMajorUnit(xMajor);
            }
            if (autoXMinor)
            {
                xAxis.SetMinorUnit(xMajor / 5d);
            }
        }
        LayoutEngine.MeasureCellSize(context, xAxis, bounds, pointCount, false, seriesList.GetSeries(0));
    }

    /// <summary>
    /// Returns 3, outward from zero, only when both limits are automatic and neither equals zero. A
    /// zero maximum gives 1 (count down), and a zero minimum gives 2 (count up). With only the
    /// minimum automatic the result is 1; otherwise it is 2.
    /// </summary>
    private static int ChooseTickMode(bool autoMax, bool autoMin, double max, double min)
    {
        int mode = 2;
        if (autoMax && autoMin)
        {
            mode = 3;
            if (max == 0d)
            {
                mode = 1;
            }
            if (min == 0d)
            {
                mode = 2;
            }
            return mode;
        }
        if (!autoMax && autoMin)
        {
            mode = 1;
        }
        return mode;
    }

    /// <summary>
    /// Updates the ref extents from the first pointCount points of each series. The caller's values
    /// are kept when no point qualifies. X extents count non-hidden points, including empty ones,
    /// while Y extents count non-empty points, including hidden ones. The first qualifying point
    /// replaces the starting values rather than being compared with them.
    /// </summary>
    private static void ComputeBounds(NodeList seriesList, int pointCount, ref double maxX, ref double minX, ref double maxY, ref double minY)
    {
        bool hasX = false;
        bool hasY = false;
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries points = seriesList.GetSeries(seriesIndex).Values2();
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint point = points.GetPoint(pointIndex);
                if (point != null && !point.IsHidden())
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
                if (point == null || point.IsEmpty())
                {
                    continue;
                }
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
