/*
 * Lays out and draws bubble-chart points and adjusts the chart's automatic axis ranges to fit the
 * bubbles. LayoutSegments maps each data point of one series to pixel coordinates, draws its X and
 * Y error bars, and sizes its bubble through DrawBubble. Bubble radii are relative to the largest
 * bubble size found by GetMaxBubbleSize across every bubble series. The largest radius is one
 * eighth of the plot's shorter side (ComputeMinSideTick). PlotSeries uses the same pixel value as
 * a margin around the data extents from ComputeDataExtents, widening automatic axis bounds,
 * doubling the major unit when ticks grow too many, and writing the result back to the axes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout
{
    /// <summary>
    /// Returns one entry per bubble that was drawn, in point order, and sets BubbleDiameter on each
    /// such point as a side effect.
    /// </summary>
    internal static ArrayList LayoutSegments(RenderContext context, DataSeries series, Rectangle bounds, float originY, double originValue, int pointCount)
    {
        // Clipping to bounds keeps bubbles and error bars inside the plot area; the saved state is
        // restored just before returning.
        GraphicsState savedState = context.SaveState();
        context.ResetClip();
        context.SetClip(bounds);
        Worksheet3 chart = series.GetChart();
        ScaleMode scaleMode = series.GetScaleMode();
        AxisScale xAxis;
        AxisScale yAxis;
        // Any scale mode other than Primary selects the secondary axis pair.
        if (scaleMode != ScaleMode.Primary)
        {
            xAxis = chart.GetSecondaryXAxis();
            yAxis = chart.GetSecondaryYAxis();
        }
        else
        {
            xAxis = chart.GetPrimaryXAxis();
            yAxis = chart.GetPrimaryYAxis();
        }
        SeriesList seriesList = chart.GetSeries();

        // On a logarithmic axis the limits and the origin are moved into log space so the linear
        // pixel mapping below can be applied to them.
        double yMin = yAxis.IsLogarithmic() ? yAxis.ToLogValue(yAxis.GetMinimum()) : yAxis.GetMinimum();
        double yMax = yAxis.IsLogarithmic() ? yAxis.ToLogValue(yAxis.GetMaximum()) : yAxis.GetMaximum();
        if (yAxis.IsLogarithmic())
            originValue = yAxis.ToLogValue(originValue);
        double xMin = xAxis.IsLogarithmic() ? xAxis.ToLogValue(xAxis.GetMinimum()) : xAxis.GetMinimum();
        double xMax = xAxis.IsLogarithmic() ? xAxis.ToLogValue(xAxis.GetMaximum()) : xAxis.GetMaximum();

        ArrayList result = new ArrayList();
        // Pixels per axis unit: a 400-pixel-wide plot over an X range of 0 to 10 gives 40.
        double xScale = bounds.Width / (xMax - xMin);
        // Computed over all bubble series of the chart, so equal sizes give equal radii in every
        // series.
        double maxBubbleSize = GetMaxBubbleSize(seriesList, yMin, yMax, xMin, xMax);
        int seriesIndex = series.GetIndex();
        CellList2 points = series.GetDataPoints();

        for (int index = 0; index < pointCount; index++)
        {
            DataPoint point = points.GetItem(index);
            // Points with a missing X or Y, or lying outside the axis range, produce no bubble and
            // no entry.
            if (point == null || point.IsYValueEmpty() || point.IsXValueEmpty())
                continue;
            if (point.GetYValue() > yMax || point.GetYValue() < yMin
                || point.GetXValue() > xMax || point.GetXValue() < xMin)
                continue;

            // With xScale 40, xMin 0 and bounds.X 20, an X value of 2.5 gives 100, so the point
            // sits at 120, or at 20 + 400 - 100 = 320 on a reversed axis.
            double x = (float)xScale * (point.GetXValue() - xMin);
            if (!xAxis.IsReversed())
                x = bounds.X + x;
            else
                x = bounds.X + bounds.Width - x;

            double pointY = originY;
            double yValue = point.GetYValue();
            // Signed pixel distance from the origin line: Y range 0 to 100, height 300 and origin
            // 0 give 90 pixels for a value of 30.
            double yOffset = (yValue - originValue) / (yMax - yMin) * bounds.Height;

            AxisModel xErrorBars = series.GetXErrorBars();
            // The error bars start at the bubble center; the Y offset is added on a reversed Y
            // axis because pixel Y grows downward.
            PointF errorBarOrigin = new PointF((float)x, originY);
            if (yAxis.IsReversed())
                errorBarOrigin.Y += (float)yOffset;
            else
                errorBarOrigin.Y -= (float)yOffset;
            double plusAmount = 0d;
            double minusAmount = 0d;
            float plusLength = 0f;
            float minusLength = 0f;
            if (xErrorBars != null)
            {
                switch (xErrorBars.GetValueType())
                {
                    case LabelAlignment.Custom:
                        // Custom amounts are read per point index; if a list has fewer entries
                        // than the index, that side gets 0.
                        plusAmount = xErrorBars.GetPlusValues().Count > index ? xErrorBars.ToDouble(xErrorBars.GetPlusValues()[index]) : 0d;
                        minusAmount = xErrorBars.GetMinusValues().Count > index ? xErrorBars.ToDouble(xErrorBars.GetMinusValues()[index]) : 0d;
                        break;
                    case LabelAlignment.FixedValue:
                        plusAmount = xErrorBars.GetAmount();
                        minusAmount = plusAmount;
                        break;
                    case LabelAlignment.Percentage:
                        // Percentage mode scales by the magnitude of the value, so 10 percent of
                        // an X value of -20 gives 2 on each side.
                        plusAmount = xErrorBars.GetAmount() * Math.Abs(point.GetXValue()) / 100d;
                        minusAmount = plusAmount;
                        break;
                }
                // Amounts in axis units become pixel lengths with the same scale as the point
                // positions.
                plusLength = (float)(plusAmount / (xMax - xMin) * bounds.Width);
                minusLength = (float)(minusAmount / (xMax - xMin) * bounds.Width);
                xErrorBars.Draw(errorBarOrigin, plusLength, minusLength);
            }

            AxisModel yErrorBars = series.GetYErrorBars();
            plusAmount = 0d;
            minusAmount = 0d;
            plusLength = 0f;
            minusLength = 0f;
            if (yErrorBars != null)
            {
                switch (yErrorBars.GetValueType())
                {
                    case LabelAlignment.Custom:
                        plusAmount = yErrorBars.GetPlusValues().Count > index ? yErrorBars.ToDouble(yErrorBars.GetPlusValues()[index]) : 0d;
                        minusAmount = yErrorBars.GetMinusValues().Count > index ? yErrorBars.ToDouble(yErrorBars.GetMinusValues()[index]) : 0d;
                        break;
                    case LabelAlignment.FixedValue:
                        plusAmount = yErrorBars.GetAmount();
                        minusAmount = plusAmount;
                        break;
                    case LabelAlignment.Percentage:
                        plusAmount = yErrorBars.GetAmount() * Math.Abs(point.GetYValue()) / 100d;
                        minusAmount = plusAmount;
                        break;
                }
                // Same conversion against the plot height for the Y error bars.
                plusLength = (float)plusAmount / (float)(yMax - yMin) * bounds.Height;
                minusLength = (float)minusAmount / (float)(yMax - yMin) * bounds.Height;
                yErrorBars.Draw(errorBarOrigin, plusLength, minusLength);
            }

            // The bubble center gets the same vertical offset as the error bar origin.
            if (yAxis.IsReversed())
                pointY += yOffset;
            else
                pointY -= yOffset;

            PointF center = new PointF((float)x, (float)pointY);
            float diameter = 0f;
            // The int cast truncates the maximum radius: a 400 by 300 plot gives 37.5 and passes
            // 37.
            if (!DrawBubble(context, center, series, point, maxBubbleSize, (int)ComputeMinSideTickOfRect(bounds), ref diameter))
                continue;

            // Entry layout: series index, point index, bubble center, and the X axis used.
            object[] entry = new object[4];
            entry[0] = seriesIndex;
            entry[1] = index;
            entry[2] = center;
            entry[3] = xAxis;
            point.BubbleDiameter = diameter;
            result.Add(entry);
        }

        context.RestoreState(savedState);
        return result;
    }

    /// <summary>
    /// Sizes one bubble from its point's bubble size relative to maxBubbleSize, hands the ellipse
    /// path to the point's fill and border, and reports the pixel diameter; returns false when the
    /// point gets no bubble.
    /// </summary>
    private static bool DrawBubble(RenderContext context, PointF center, DataSeries series, DataPoint point, double maxBubbleSize, int maxBubbleRadius, ref float diameter)
    {
        double radius;
        double size = point.GetBubbleSize();
        float scale = series.GetBubbleScale() / 100f;
        DashPattern2 sizeRepresents = series.GetSizeRepresents();
        bool showNegative = series.ShowNegativeBubbles();

        // A zero size is never drawn; a negative size is drawn at its magnitude only when negative
        // bubbles are shown, otherwise skipped.
        if (size == 0d)
            return false;
        if (showNegative)
            size = Math.Abs(size);
        else if (size < 0d)
            return false;

        double factor;
        // Size as width: the radius is linear in size, so with radius limit 50 and largest size
        // 100, a size of 25 gets radius 12.5.
        if (sizeRepresents != DashPattern2.Area)
        {
            factor = 2 * maxBubbleRadius / maxBubbleSize;
            radius = size * factor / 2d;
        }
        else
        {
            // Size as area: the radius grows with the square root of size, so the same size of 25
            // gets radius 50 * sqrt(0.25) = 25.
            factor = Math.PI * Math.Pow(maxBubbleRadius, 2d) / maxBubbleSize;
            radius = Math.Sqrt(size * factor / Math.PI);
        }

        // The series bubble scale is a percentage, so 150 makes every bubble 1.5 times larger.
        radius *= scale;
        // Width and height are the doubled radius rounded up by the helper, so the reported
        // diameter is a whole number.
        RectangleF bubbleRect = new RectangleF(center.X - (float)radius, center.Y - (float)radius,
            (float)DrawingHelper.ToCeilingInt(2f * (float)radius), (float)DrawingHelper.ToCeilingInt(2f * (float)radius));
        GraphicsPath path = new GraphicsPath();
        path.AddEllipse(bubbleRect);

        // With a fill set, a bubble whose stored size is negative (shown at its magnitude) is
        // filled white directly instead of getting the point's fill path.
        if (point.GetFill().GetFillType() != 0)
        {
            if (point.GetBubbleSize() > 0d)
                point.GetFill().SetPath(path);
            else
                context.FillEllipse(new SolidBrush(Color.White), bubbleRect);
        }

        // The border always gets the path, whatever the fill type.
        point.GetBorder().SetPath(path);
        diameter = bubbleRect.Width;
        return true;
    }

    /// <summary>
    /// Scans every data point of every bubble or 3D bubble series, not only the first pointCount,
    /// and returns the largest bubble size.
    /// </summary>
    private static double GetMaxBubbleSize(SeriesList seriesList, double yMin, double yMax, double xMin, double xMax)
    {
        double maxSize = 0d;
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries series = seriesList.GetItem(seriesIndex);
            bool showNegative = series.ShowNegativeBubbles();
            if (series.GetChartType() != TokenKind.Bubble && series.GetChartType() != TokenKind.Bubble3D)
                continue;

            CellList2 points = series.GetDataPoints();
            for (int index = 0; index < points.Count; index++)
            {
                DataPoint point = points.GetItem(index);
                // Only a missing Y excludes a point here; a point with a missing X still counts
                // toward the maximum.
                if (point == null || point.IsYValueEmpty())
                    continue;
                double size = point.GetBubbleSize();
                if (showNegative)
                    size = Math.Abs(size);
                // Starting from 0 means negative sizes, when negative bubbles are hidden, never
                // become the maximum; with no usable sizes the result is 0.
                if (maxSize < size)
                    maxSize = size;
            }
        }
        return maxSize;
    }

    internal static float ComputeMinSideTickOfRect(Rectangle rect)
    {
        RectangleF rectF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        return ComputeMinSideTick(rectF);
    }

    /// <summary>
    /// One eighth of the shorter side: 400 by 300 gives 300 / 8 = 37.5.
    /// </summary>
    internal static float ComputeMinSideTick(RectangleF rect)
    {
        float side;
        if (rect.Width > rect.Height)
            side = rect.Height;
        else
            side = rect.Width;
        return side / 8f;
    }

    /// <summary>
    /// Widens the primary axes of a bubble chart so bubbles near the data edges fit, changing only
    /// the bounds and units whose auto flag is set; the Y axis is handled first and is skipped when
    /// logarithmic, while a logarithmic X axis ends the method.
    /// </summary>
    internal static void PlotSeries(RenderContext context, SeriesList seriesList, Rectangle bounds, int pointCount,
        bool autoXMajorUnit, bool autoXMinorUnit, bool autoXMaximum, bool autoXMinimum,
        bool autoYMajorUnit, bool autoYMinorUnit, bool autoYMaximum, bool autoYMinimum)
    {
        // The chart is taken from the first series, so the list must hold at least one series.
        Worksheet3 chart = seriesList.GetItem(0).GetChart();
        AxisScale xAxis = chart.GetPrimaryXAxis();
        AxisScale yAxis = chart.GetPrimaryYAxis();
        double yMin = yAxis.GetMinimum();
        double yMax = yAxis.GetMaximum();
        double yMajor = yAxis.GetMajorUnit();
        double xMin = xAxis.GetMinimum();
        double xMax = xAxis.GetMaximum();
        double xMajor = xAxis.GetMajorUnit();
        // These start values remain only if ComputeDataExtents finds no X or no Y value.
        double dataXMax = (xMax - xMin) / 2d;
        double dataXMin = dataXMax;
        double dataYMax = (yMax - yMin) / 2d;
        double dataYMin = dataYMax;
        ComputeDataExtents(seriesList, pointCount, ref dataXMax, ref dataXMin, ref dataYMax, ref dataYMin);
        // The margin is the largest bubble radius in pixels converted to axis units: with 37.5
        // pixels, Y range 0 to 100 and height 300, yMargin is 12.5.
        double tick = ComputeMinSideTickOfRect(bounds);
        double xMargin = tick * (xMax - xMin) / bounds.Width;
        double yMargin = tick * (yMax - yMin) / bounds.Height;

        if (!yAxis.IsLogarithmic())
        {
            // The tick list is kept in descending order: the maximum at index 0 and the minimum
            // last.
            ArrayList yTicks = yAxis.TickValues;
            bool yChanged = false;
            // When the lowest data value minus the margin reaches the axis minimum, one major unit
            // is added below and the margin is recomputed for the wider range.
            if (autoYMinimum && dataYMin - yMargin <= yMin)
            {
                yMin = DrawingHelper.SubtractRounded(yMin, yMajor);
                yTicks.Add(yMin);
                yMargin = tick * (yMax - yMin) / bounds.Height;
                yChanged = true;
            }
            // Likewise, one major unit is added above when the highest data value plus the margin
            // reaches the axis maximum.
            if (autoYMaximum && dataYMax + yMargin >= yMax)
            {
                yMax = DrawingHelper.AddRounded(yMax, yMajor);
                yTicks.Insert(0, yMax);
                yMargin = tick * (yMax - yMin) / bounds.Height;
                yChanged = true;
            }
            // With more than eleven ticks, the unit doubles only when a data edge (including its
            // margin) lies within 0.35 of a major unit of the outermost tick.
            if (autoYMajorUnit && yTicks.Count > 11)
            {
                double threshold = yMajor * 0.35;
                if (dataYMin - yMargin - (double)yTicks[yTicks.Count - 1] < threshold
                    || (double)yTicks[0] - (dataYMax + yMargin) < threshold)
                {
                    yChanged = true;
                    yMajor *= 2d;
                    double first = (double)yTicks[0];
                    double last = (double)yTicks[yTicks.Count - 1];
                    double unit = yMajor;
                    int digits = DrawingHelper.GetDisplayDigitCount(unit);
                    yTicks.Clear();
                    // The list is rebuilt at the doubled unit from one anchor: the old top tick,
                    // the old bottom tick, or zero.
                    int anchorMode = GetTickAnchorMode(autoYMaximum, autoYMinimum, first, last);
                    if (anchorMode == 1)
                    {
                        // Steps down from the old top tick and stops after the first tick at or
                        // below the old bottom, so the new range still covers the old one.
                        double value = first;
                        while (value > last || DrawingHelper.SubtractRounded(last, value) < unit)
                        {
                            value = DrawingHelper.RoundToSignificantDigits(value, digits);
                            yTicks.Add(value);
                            value -= unit;
                        }
                    }
                    else if (anchorMode == 2)
                    {
                        // Steps up from the old bottom tick past the old top, then reverses to
                        // restore descending order.
                        double value = last;
                        while (value <= first || DrawingHelper.SubtractRounded(value, first) < unit)
                        {
                            value = DrawingHelper.RoundToSignificantDigits(value, digits);
                            yTicks.Add(value);
                            value += unit;
                        }
                        yTicks.Reverse();
                    }
                    else
                    {
                        // Builds ticks from zero upward past the old top, reverses them, then
                        // appends ticks from minus one unit downward past the old bottom, so zero
                        // is always a tick.
                        double value = 0d;
                        while (value <= first || DrawingHelper.SubtractRounded(value, first) < unit)
                        {
                            value = DrawingHelper.RoundToSignificantDigits(value, digits);
                            yTicks.Add(value);
                            value += unit;
                        }
                        yTicks.Reverse();
                        value = -unit;
                        while (value > last || DrawingHelper.SubtractRounded(last, value) < unit)
                        {
                            value = DrawingHelper.RoundToSignificantDigits(value, digits);
                            yTicks.Add(value);
                            value -= unit;
                        }
                    }
                }
            }
            // Bounds and units are written back only when the flag is set and at least two ticks
            // exist; the minor unit is always one fifth of the major unit.
            if (yChanged)
            {
                if (yTicks.Count >= 2)
                {
                    if (autoYMaximum)
                        yAxis.SetMaximum((double)yTicks[0]);
                    if (autoYMinimum)
                        yAxis.SetMinimum((double)yTicks[yTicks.Count - 1]);
                    if (autoYMajorUnit)
                        yAxis.SetMajorUnit(yMajor);
                    if (autoYMinorUnit)
                        yAxis.SetMinorUnit(yMajor / 5d);
                }
                // The vertical axis is re-applied whenever the Y range changed, even if nothing
                // was written back.
                ChartRenderer.ApplyVerticalAxis(context, yAxis, seriesList.GetItem(0), false);
            }
        }

        // A logarithmic X axis gets none of the adjustments below.
        if (xAxis.IsLogarithmic())
            return;

        ArrayList xTicks = xAxis.TickValues;
        bool xChanged = false;
        if (autoXMinimum && dataXMin - xMargin <= xMin)
        {
            xMin = DrawingHelper.SubtractRounded(xMin, xMajor);
            xTicks.Add(xMin);
            xMargin = tick * (xMax - xMin) / bounds.Width;
            xChanged = true;
        }
        if (autoXMaximum && dataXMax + xMargin >= xMax)
        {
            xMax = DrawingHelper.AddRounded(xMax, xMajor);
            xTicks.Insert(0, xMax);
            xMargin = tick * (xMax - xMin) / bounds.Width;
            xChanged = true;
        }
        if (autoXMinimum)
        {
            int digits = DrawingHelper.GetDisplayDigitCount(xMajor);
            // The ratio compares the data span with margins to the distance from the axis minimum
            // to the upper data edge: xMin 0 with edges 2 and 91 gives 89 / 91, about 0.978, above
            // the limit, so with major unit 10 a tick at -10 is added.
            if ((dataXMin - xMargin - (dataXMax + xMargin)) / (xMin - (dataXMax + xMargin)) > 0.9523809523809523)
            {
                double extended = DrawingHelper.RoundToSignificantDigits(xMin - xMajor, digits);
                xTicks.Add(extended);
                xMin = extended;
                xMargin = tick * (xMax - xMin) / bounds.Width;
                xChanged = true;
            }
        }
        if (autoXMaximum)
        {
            int digits = DrawingHelper.GetDisplayDigitCount(xMajor);
            // Mirror check for the upper end, adding one major unit above the current maximum.
            if ((dataXMax + xMargin - (dataXMin - xMargin)) / (xMax - (dataXMin - xMargin)) > 0.9523809523809523)
            {
                double extended = DrawingHelper.RoundToSignificantDigits(xMax + xMajor, digits);
                xTicks.Insert(0, extended);
                xMax = extended;
                xMargin = tick * (xMax - xMin) / bounds.Width;
                xChanged = true;
            }
        }
        // Unlike the Y axis, the X major unit doubles whenever there are more than eleven ticks,
        // with no check on how close the data edges are.
        if (autoXMajorUnit && xTicks.Count > 11)
        {
            xChanged = true;
            xMajor *= 2d;
            double first = (double)xTicks[0];
            double last = (double)xTicks[xTicks.Count - 1];
            double unit = xMajor;
            int digits = DrawingHelper.GetDisplayDigitCount(unit);
            xTicks.Clear();
            int anchorMode = GetTickAnchorMode(autoXMaximum, autoXMinimum, first, last);
            if (anchorMode == 1)
            {
                double value = first;
                while (value > last || DrawingHelper.SubtractRounded(last, value) < unit)
                {
                    value = DrawingHelper.RoundToSignificantDigits(value, digits);
                    xTicks.Add(value);
                    value -= unit;
                }
            }
            else if (anchorMode == 2)
            {
                double value = last;
                while (value <= first || DrawingHelper.SubtractRounded(value, first) < unit)
                {
                    value = DrawingHelper.RoundToSignificantDigits(value, digits);
                    xTicks.Add(value);
                    value += unit;
                }
                xTicks.Reverse();
            }
            else
            {
                double value = 0d;
                while (value <= first || DrawingHelper.SubtractRounded(value, first) < unit)
                {
                    value = DrawingHelper.RoundToSignificantDigits(value, digits);
                    xTicks.Add(value);
                    value += unit;
                }
                xTicks.Reverse();
                value = -unit;
                while (value > last || DrawingHelper.SubtractRounded(last, value) < unit)
                {
                    value = DrawingHelper.RoundToSignificantDigits(value, digits);
                    xTicks.Add(value);
                    value -= unit;
                }
            }
        }

        if (!xChanged)
            return;

        // Same write-back rule as for the Y axis: bounds come from the first and last ticks.
        if (xTicks.Count >= 2)
        {
            if (autoXMaximum)
                xAxis.SetMaximum((double)xTicks[0]);
            if (autoXMinimum)
                xAxis.SetMinimum((double)xTicks[xTicks.Count - 1]);
            if (autoXMajorUnit)
                xAxis.SetMajorUnit(xMajor);
            if (autoXMinorUnit)
                xAxis.SetMinorUnit(xMajor / 5d);
        }
        // The horizontal axis is re-applied only when some X adjustment happened; the early return
        // above skips it otherwise.
        ChartRenderer.ApplyHorizontalAxis(context, xAxis, bounds, bounds, pointCount, false, seriesList.GetItem(0));
    }

    /// <summary>
    /// Chooses how the tick list is rebuilt after the major unit doubles. Mode 1 steps down from
    /// maxValue, mode 2 steps up from minValue, and mode 3 walks outward from zero in both
    /// directions so that zero stays on a tick. With both bounds automatic, a zero minimum gives
    /// mode 2 and a zero maximum gives mode 1.
    /// </summary>
    private static int GetTickAnchorMode(bool autoMaximum, bool autoMinimum, double maxValue, double minValue)
    {
        // The minimum check runs last, so with both bounds automatic and both values zero the
        // result is mode 2.
        if (autoMaximum && autoMinimum)
        {
            int mode = maxValue != 0d ? 3 : 1;
            if (minValue == 0d)
                mode = 2;
            return mode;
        }
        // Only the minimum automatic gives mode 1, so the fixed maximum stays as the anchor; every
        // other combination, including neither bound automatic, gives mode 2.
        if (!autoMaximum && autoMinimum)
            return 1;
        return 2;
    }

    /// <summary>
    /// Finds the largest and smallest X and Y values over the first pointCount points of every
    /// series; X and Y are tracked separately, so a point with only one value still counts for that
    /// axis.
    /// </summary>
    private static void ComputeDataExtents(SeriesList seriesList, int pointCount, ref double maxX, ref double minX, ref double maxY, ref double minY)
    {
        bool hasX = false;
        bool hasY = false;
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            CellList2 points = seriesList.GetItem(seriesIndex).GetDataPoints();
            for (int index = 0; index < pointCount; index++)
            {
                DataPoint point = points.GetItem(index);
                if (point != null && !point.IsXValueEmpty())
                {
                    // The first value found replaces the caller's defaults for both bounds; if
                    // none is found, those defaults are kept unchanged.
                    if (!hasX)
                    {
                        maxX = point.GetXValue();
                        minX = maxX;
                        hasX = true;
                    }
                    else
                    {
                        if (point.GetXValue() > maxX)
                            maxX = point.GetXValue();
                        if (point.GetXValue() < minX)
                            minX = point.GetXValue();
                    }
                }

                if (point == null || point.IsYValueEmpty())
                    continue;

                if (!hasY)
                {
                    maxY = point.GetYValue();
                    minY = maxY;
                    hasY = true;
                }
                else
                {
                    if (point.GetYValue() > maxY)
                        maxY = point.GetYValue();
                    if (point.GetYValue() < minY)
                        minY = point.GetYValue();
                }
            }
        }
    }
}
