/*
 * Draws sized circles for a series' data points and widens automatic scatter-axis ranges so the
 * data keep a margin from the axis edges. BuildPlotRows maps each point into the plot rectangle,
 * hands error-bar geometry to the series' error-bar objects and calls TryDrawBubble. TryDrawBubble
 * sizes each circle against the largest size found by GetMaxBubbleSize and a unit from
 * GetRectScaleUnit. RenderChartSeries turns that same unit into axis units as a margin, moves
 * automatic limits out by a major unit, may rebuild ticks at double spacing, and writes the
 * results back to the axes. Tick lists hold the largest value at index 0 and the smallest last.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout3
{
    /// <summary>
    /// Draws every drawable point of one series clipped to plotArea and returns one object[4] per
    /// drawn circle: series index, point index, centre PointF and the X axis object. Only the first
    /// pointCount points are read.
    /// </summary>
    internal static ArrayList BuildPlotRows(RenderContext2 context, ChartModel3 series, Rectangle plotArea, float originY, double originValue, int pointCount)
    {
        // The graphics state is saved before the clip is replaced and restored at the end, so the
        // caller's clip and transform come back unchanged.
        GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(plotArea);
        ChartModel4 chart = series.GetChart();
        ChartSeries2 xAxis;
        ChartSeries2 yAxis;
        // Scatter-positioned series take their axes from the scatter axis pair; all others use the
        // category and value axes.
        if (series.GetPosition() != LegendPosition.Scatter)
        {
            xAxis = chart.GetCategoryAxis();
            yAxis = chart.GetValueAxis();
        }
        else
        {
            xAxis = chart.GetScatterXAxis();
            yAxis = chart.GetScatterYAxis();
        }
        SeriesCollection allSeries = chart.GetSeries();

        // On log axes the limits and the origin are moved into log10 space, so the later mapping
        // stays linear in that space.
        double yMin = yAxis.IsLogScale() ? MathHelper.Log10(yAxis.GetMinValue()) : yAxis.GetMinValue();
        double yMax = yAxis.IsLogScale() ? MathHelper.Log10(yAxis.GetMaxValue()) : yAxis.GetMaxValue();
        if (yAxis.IsLogScale())
        {
            originValue = MathHelper.Log10(originValue);
        }
        double xMin = xAxis.IsLogScale() ? MathHelper.Log10(xAxis.GetMinValue()) : xAxis.GetMinValue();
        double xMax = xAxis.IsLogScale() ? MathHelper.Log10(xAxis.GetMaxValue()) : xAxis.GetMaxValue();

        ArrayList rows = new ArrayList();
        double xScale = plotArea.Width / (xMax - xMin);
        // The largest size is taken across all bubble series of the chart, not just this one, so
        // circles in different series share one scale.
        double maxSize = GetMaxBubbleSize(allSeries);
        int seriesIndex = series.GetIndex();
        DataPointCollection2 points = series.GetPoints();

        for (int index = 0; index < pointCount; index++)
        {
            DataPoint3 point = points.GetAt(index);
            // Null and blank points produce neither a circle nor an error bar.
            if (point == null || point.IsBlank())
            {
                continue;
            }
            // Points with no X value, or with X or Y outside the current axis limits, are skipped
            // entirely.
            if (point.IsXBlank()
                || point.GetYValue() > yMax
                || point.GetYValue() < yMin
                || point.GetXValue() > xMax
                || point.GetXValue() < xMin)
            {
                continue;
            }

            // Worked example: plotArea X=10, Width=400, xMin=0, xMax=100 gives xScale=4. A point
            // at X=25 maps to 100 pixels, so x becomes 110, or 10+400-100=310 on a reversed axis.
            double x = (float)xScale * (point.GetXValue() - xMin);
            if (!xAxis.IsReversed())
            {
                x = plotArea.X + x;
            }
            else
            {
                x = plotArea.X + plotArea.Width - x;
            }

            double y = originY;
            double yValue = point.GetYValue();
            // Offset is measured from the origin value, not from yMin. For example, origin 0,
            // range 0..50, height 200 and Y=20 give an offset of 80 pixels.
            double yOffset = (yValue - originValue) / (yMax - yMin) * plotArea.Height;

            BarSeries errorBarX = series.GetErrorBarX();
            // The error-bar anchor is the point's screen position. Y grows downward on screen, so
            // a normal axis subtracts the offset and a reversed axis adds it.
            PointF barPoint = new PointF((float)x, originY);
            if (yAxis.IsReversed())
            {
                barPoint.Y += (float)yOffset;
            }
            else
            {
                barPoint.Y -= (float)yOffset;
            }
            double plus = 0.0;
            double minus = 0.0;
            float plusLength = 0f;
            float minusLength = 0f;
            if (errorBarX != null)
            {
                switch (errorBarX.GetErrorType())
                {
                    // Custom values are looked up by point index. A point with no matching entry
                    // gets 0 on that side.
                    case LabelMode.Custom:
                        plus = errorBarX.GetPlusValues().Count > index ? errorBarX.ConvertValue(errorBarX.GetPlusValues()[index]) : 0.0;
                        minus = errorBarX.GetMinusValues().Count > index ? errorBarX.ConvertValue(errorBarX.GetMinusValues()[index]) : 0.0;
                        break;
                    case LabelMode.Fixed:
                        plus = errorBarX.GetAmount();
                        minus = plus;
                        break;
                    case LabelMode.Percent:
                        // Percent mode works on the absolute X value. Amount 10 at X=25 gives 2.5
                        // units each way, which is 2.5/100*400=10 pixels on the example axis.
                        plus = errorBarX.GetAmount() * Math.Abs(point.GetXValue()) / 100.0;
                        minus = plus;
                        break;
                }
                // Data-unit lengths become pixels through the axis span, the same way as the point
                // position.
                plusLength = (float)(plus / (xMax - xMin) * plotArea.Width);
                minusLength = (float)(minus / (xMax - xMin) * plotArea.Width);
                errorBarX.AddPoint(barPoint, plusLength, minusLength);
            }

            BarSeries errorBarY = series.GetErrorBarY();
            // The plus and minus values are reset so no X error-bar value carries over into the Y
            // bar.
            plus = 0.0;
            minus = 0.0;
            plusLength = 0f;
            minusLength = 0f;
            if (errorBarY != null)
            {
                switch (errorBarY.GetErrorType())
                {
                    case LabelMode.Custom:
                        plus = errorBarY.GetPlusValues().Count > index ? errorBarY.ConvertValue(errorBarY.GetPlusValues()[index]) : 0.0;
                        minus = errorBarY.GetMinusValues().Count > index ? errorBarY.ConvertValue(errorBarY.GetMinusValues()[index]) : 0.0;
                        break;
                    case LabelMode.Fixed:
                        plus = errorBarY.GetAmount();
                        minus = plus;
                        break;
                    case LabelMode.Percent:
                        plus = errorBarY.GetAmount() * Math.Abs(point.GetYValue()) / 100.0;
                        minus = plus;
                        break;
                }
                // Y lengths are scaled by plot height; the direction of drawing is left to the
                // error-bar object.
                plusLength = (float)plus / (float)(yMax - yMin) * plotArea.Height;
                minusLength = (float)minus / (float)(yMax - yMin) * plotArea.Height;
                errorBarY.AddPoint(barPoint, plusLength, minusLength);
            }

            // The circle centre uses the same origin-relative offset and the same reversal rule as
            // the error-bar anchor.
            if (yAxis.IsReversed())
            {
                y += yOffset;
            }
            else
            {
                y -= yOffset;
            }

            PointF center = new PointF((float)x, (float)y);
            float diameter = 0f;
            // A row is recorded, and the point's Diameter set, only when TryDrawBubble actually
            // drew something.
            if (TryDrawBubble(context, center, series, point, maxSize, (int)GetRectScaleUnit(plotArea), ref diameter))
            {
                object[] row = new object[4];
                row[0] = seriesIndex;
                row[1] = index;
                row[2] = center;
                row[3] = xAxis;
                point.Diameter = diameter;
                rows.Add(row);
            }
        }

        context.Restore(state);
        return rows;
    }

    /// <summary>
    /// Draws one circle and reports its pixel diameter through the ref parameter. It returns false
    /// without drawing when the size is zero, or negative while negatives are hidden.
    /// </summary>
    private static bool TryDrawBubble(RenderContext2 context, PointF center, ChartModel3 series, DataPoint3 point, double maxSize, int scaleUnit, ref float diameter)
    {
        double size = point.GetSize();
        float scale = series.GetBubbleScale() / 100f;
        FlagResult sizeMode = series.GetSizeRepresents();
        bool showNegative = series.GetShowNegative();
        if (size == 0.0)
        {
            return false;
        }
        if (showNegative)
        {
            // With negatives shown, a negative size is drawn at its magnitude.
            size = Math.Abs(size);
        }
        else if (size < 0.0)
        {
            return false;
        }

        double ratio;
        double radius;
        // In Area mode the circle area grows with size, so the radius goes with sqrt(size). A size
        // equal to maxSize gets radius scaleUnit: with scaleUnit 30 and maxSize 50, size 50 gives
        // 30 and size 12.5 gives 15.
        if (sizeMode == FlagResult.Area)
        {
            ratio = Math.PI * Math.Pow((double)scaleUnit, 2.0) / maxSize;
            radius = Math.Sqrt(size * ratio / Math.PI);
        }
        else
        {
            // In the other mode the radius grows linearly: ratio=2*30/50=1.2, so size 50 gives
            // radius 30 and size 25 gives 15.
            ratio = 2 * scaleUnit / maxSize;
            radius = size * ratio / 2.0;
        }
        // The series' bubble scale is a percentage, so 100 leaves the radius as computed.
        radius *= scale;
        RectangleF bounds = new RectangleF(center.X - (float)radius, center.Y - (float)radius, 2f * (float)radius, 2f * (float)radius);

        // The fill step is skipped when the fill type is zero, but the border is still drawn.
        if ((int)point.GetFill().GetFillType() != 0)
        {
            // Negative sizes, which only get this far when negatives are shown, are filled with
            // solid white instead of the point's fill.
            if (point.GetSize() > 0.0)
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

        using (Pen pen = LineRenderer.CreatePen(point.GetBorder()))
        {
            context.DrawEllipse(pen, bounds);
        }
        diameter = bounds.Width;
        return true;
    }

    /// <summary>
    /// Returns the largest size among non-blank points of Bubble and Bubble3D series. Sizes are
    /// absolute values where that series shows negatives. It returns 0 when there are no such
    /// points or all sizes are non-positive.
    /// </summary>
    private static double GetMaxBubbleSize(SeriesCollection allSeries)
    {
        double maxSize = 0.0;
        for (int seriesIndex = 0; seriesIndex < allSeries.Count; seriesIndex++)
        {
            ChartModel3 series = allSeries.GetAt(seriesIndex);
            bool showNegative = series.GetShowNegative();
            if (series.GetChartType() != TokenKind.Bubble && series.GetChartType() != TokenKind.Bubble3D)
            {
                continue;
            }
            DataPointCollection2 points = series.GetPoints();
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                DataPoint3 point = points.GetAt(pointIndex);
                if (point == null || point.IsBlank())
                {
                    continue;
                }
                double size = point.GetSize();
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
    /// The scale unit is one eighth of the rectangle's shorter side; for example, 400x240 gives
    /// 240/8=30.
    /// </summary>
    internal static float GetRectScaleUnit(Rectangle rect)
    {
        RectangleF rectF = new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
        return GetRectFScaleUnit(rectF);
    }

    internal static float GetRectFScaleUnit(RectangleF rect)
    {
        float smaller = (rect.Width > rect.Height) ? rect.Height : rect.Width;
        return smaller / 8f;
    }

    /// <summary>
    /// Adjusts non-log scatter axes whose limits or units are flagged automatic, so the plotted
    /// data keep at least one scale unit of clearance. Log-scale axes are left untouched.
    /// </summary>
    internal static void RenderChartSeries(RenderContext2 context, SeriesCollection allSeries, Rectangle plotArea, int pointCount, bool autoXMajor, bool autoXMinor, bool autoXMax, bool autoXMin, bool autoYMajor, bool autoYMinor, bool autoYMax, bool autoYMin)
    {
        ChartModel4 chart = allSeries.GetAt(0).GetChart();
        ChartSeries2 xAxis = chart.GetScatterXAxis();
        ChartSeries2 yAxis = chart.GetScatterYAxis();

        double yMin = yAxis.IsLogScale() ? MathHelper.Log10(yAxis.GetMinValue()) : yAxis.GetMinValue();
        double yMax = yAxis.IsLogScale() ? MathHelper.Log10(yAxis.GetMaxValue()) : yAxis.GetMaxValue();
        // Major units on log axes are converted to log10 as well, though only non-log axes use
        // them below.
        double yUnit = yAxis.IsLogScale() ? MathHelper.Log10(yAxis.GetMajorUnit()) : yAxis.GetMajorUnit();
        double xMin = xAxis.IsLogScale() ? MathHelper.Log10(xAxis.GetMinValue()) : xAxis.GetMinValue();
        double xMax = xAxis.IsLogScale() ? MathHelper.Log10(xAxis.GetMaxValue()) : xAxis.GetMaxValue();
        double xUnit = xAxis.IsLogScale() ? MathHelper.Log10(xAxis.GetMajorUnit()) : xAxis.GetMajorUnit();

        // The data bounds start at half of each axis span. They stay there only if GetDataBounds
        // finds no values.
        double dataMaxX = (xMax - xMin) / 2.0;
        double dataMinX = dataMaxX;
        double dataMaxY = (yMax - yMin) / 2.0;
        double dataMinY = dataMaxY;
        GetDataBounds(allSeries, pointCount, ref dataMaxX, ref dataMinX, ref dataMaxY, ref dataMinY);

        double scaleUnit = GetRectScaleUnit(plotArea);
        // The pixel scale unit is converted into axis units. A unit of 30 on a 400-pixel axis
        // spanning 100 gives a margin of 7.5.
        double xMargin = scaleUnit * (xMax - xMin) / plotArea.Width;
        double yMargin = scaleUnit * (yMax - yMin) / plotArea.Height;

        if (!yAxis.IsLogScale())
        {
            ArrayList yTicks = yAxis.TickValues;
            bool yChanged = false;
            // When the lowest data value plus margin reaches the minimum, the minimum drops one
            // major unit and the margin is recomputed for the wider span before the maximum check.
            if (autoYMin && dataMinY - yMargin <= yMin)
            {
                yMin = MathHelper.Subtract(yMin, yUnit);
                yTicks.Add(yMin);
                yMargin = scaleUnit * (yMax - yMin) / plotArea.Height;
                yChanged = true;
            }
            if (autoYMax && dataMaxY + yMargin >= yMax)
            {
                yMax = MathHelper.Add(yMax, yUnit);
                yTicks.Insert(0, yMax);
                yMargin = scaleUnit * (yMax - yMin) / plotArea.Height;
                yChanged = true;
            }
            // With more than 11 ticks, if the data come within 0.35 of a unit of either end tick,
            // the unit doubles and the tick list is rebuilt between the old end ticks.
            if (autoYMajor && yTicks.Count > 11)
            {
                double minGap = yUnit * 0.35;
                if (dataMinY - yMargin - (double)yTicks[yTicks.Count - 1] < minGap
                    || (double)yTicks[0] - (dataMaxY + yMargin) < minGap)
                {
                    yChanged = true;
                    yUnit *= 2.0;
                    double top = (double)yTicks[0];
                    double bottom = (double)yTicks[yTicks.Count - 1];
                    double step = yUnit;
                    int decimals = MathHelper.GetDecimals(step);
                    yTicks.Clear();
                    int mode = GetExpandMode(autoYMax, autoYMin, top, bottom);
                    // Mode 1 counts down from the top tick. It continues past the bottom while the
                    // Subtract test stays under one step, so the list reaches down to about the
                    // old bottom.
                    if (mode == 1)
                    {
                        double value = top;
                        while (value > bottom || MathHelper.Subtract(bottom, value) < step)
                        {
                            value = MathHelper.Round(value, decimals);
                            yTicks.Add(value);
                            value -= step;
                        }
                    }
                    else if (mode == 2)
                    {
                        // Mode 2 counts up from the bottom and then reverses, keeping the largest
                        // value first.
                        double value = bottom;
                        while (value <= top || MathHelper.Subtract(value, top) < step)
                        {
                            value = MathHelper.Round(value, decimals);
                            yTicks.Add(value);
                            value += step;
                        }
                        yTicks.Reverse();
                    }
                    else
                    {
                        // Mode 3 builds from zero both ways, up to the top and then down from
                        // -step, so zero always stays a tick.
                        double value = 0.0;
                        while (value <= top || MathHelper.Subtract(value, top) < step)
                        {
                            value = MathHelper.Round(value, decimals);
                            yTicks.Add(value);
                            value += step;
                        }
                        yTicks.Reverse();
                        value = -step;
                        while (value > bottom || MathHelper.Subtract(bottom, value) < step)
                        {
                            value = MathHelper.Round(value, decimals);
                            yTicks.Add(value);
                            value -= step;
                        }
                    }
                }
            }
            if (yChanged)
            {
                // New limits and units are written back only when at least two ticks exist.
                // ChartRenderer4.DrawDataLabel is still called whenever something changed.
                if (yTicks.Count >= 2)
                {
                    if (autoYMax)
                    {
                        yAxis.SetMaxValue((double)yTicks[0]);
                    }
                    if (autoYMin)
                    {
                        yAxis.SetMinValue((double)yTicks[yTicks.Count - 1]);
                    }
                    if (autoYMajor)
                    {
                        yAxis.SetMajorUnit(yUnit);
                    }
                    if (autoYMinor)
                    {
                        // The minor unit is always one fifth of the major unit.
                        yAxis.SetMinorUnit(yUnit / 5.0);
                    }
                }
                ChartRenderer4.DrawDataLabel(context, yAxis, allSeries.GetAt(0), false);
            }
        }

        if (!xAxis.IsLogScale())
        {
            ArrayList xTicks = xAxis.TickValues;
            bool xChanged = false;
            if (autoXMin && dataMinX - xMargin <= xMin)
            {
                xMin = MathHelper.Subtract(xMin, xUnit);
                xTicks.Add(xMin);
                xMargin = scaleUnit * (xMax - xMin) / plotArea.Width;
                xChanged = true;
            }
            if (autoXMax && dataMaxX + xMargin >= xMax)
            {
                xMax = MathHelper.Add(xMax, xUnit);
                xTicks.Insert(0, xMax);
                xMargin = scaleUnit * (xMax - xMin) / plotArea.Width;
                xChanged = true;
            }
            // A further unit is added past the minimum when the data span, including margins,
            // measured against the distance from xMin to the far data edge exceeds the fixed
            // ratio. The new limit is rounded to the unit's decimals.
            if (autoXMin)
            {
                int decimals = MathHelper.GetDecimals(xUnit);
                if ((dataMinX - xMargin - (dataMaxX + xMargin)) / (xMin - (dataMaxX + xMargin)) > 0.9523809523809523)
                {
                    double value = MathHelper.Round(xMin - xUnit, decimals);
                    xTicks.Add(value);
                    xMin = value;
                    xMargin = scaleUnit * (xMax - xMin) / plotArea.Width;
                    xChanged = true;
                }
            }
            if (autoXMax)
            {
                int decimals = MathHelper.GetDecimals(xUnit);
                if ((dataMaxX + xMargin - (dataMinX - xMargin)) / (xMax - (dataMinX - xMargin)) > 0.9523809523809523)
                {
                    double value = MathHelper.Round(xMax + xUnit, decimals);
                    xTicks.Insert(0, value);
                    xMax = value;
                    xMargin = scaleUnit * (xMax - xMin) / plotArea.Width;
                    xChanged = true;
                }
            }
            // Unlike Y, the X rebuild only needs more than 11 ticks; it has no clearance test.
            if (autoXMajor && xTicks.Count > 11)
            {
                xChanged = true;
                xUnit *= 2.0;
                double right = (double)xTicks[0];
                double left = (double)xTicks[xTicks.Count - 1];
                double step = xUnit;
                int decimals = MathHelper.GetDecimals(step);
                xTicks.Clear();
                int mode = GetExpandMode(autoXMax, autoXMin, right, left);
                if (mode == 1)
                {
                    double value = right;
                    while (value > left || MathHelper.Subtract(left, value) < step)
                    {
                        value = MathHelper.Round(value, decimals);
                        xTicks.Add(value);
                        value -= step;
                    }
                }
                else if (mode == 2)
                {
                    double value = left;
                    while (value <= right || MathHelper.Subtract(value, right) < step)
                    {
                        value = MathHelper.Round(value, decimals);
                        xTicks.Add(value);
                        value += step;
                    }
                    xTicks.Reverse();
                }
                else
                {
                    double value = 0.0;
                    while (value <= right || MathHelper.Subtract(value, right) < step)
                    {
                        value = MathHelper.Round(value, decimals);
                        xTicks.Add(value);
                        value += step;
                    }
                    xTicks.Reverse();
                    value = -step;
                    while (value > left || MathHelper.Subtract(left, value) < step)
                    {
                        value = MathHelper.Round(value, decimals);
                        xTicks.Add(value);
                        value -= step;
                    }
                }
            }
            if (xChanged)
            {
                if (xTicks.Count >= 2)
                {
                    if (autoXMax)
                    {
                        xAxis.SetMaxValue((double)xTicks[0]);
                    }
                    if (autoXMin)
                    {
                        xAxis.SetMinValue((double)xTicks[xTicks.Count - 1]);
                    }
                    if (autoXMajor)
                    {
                        xAxis.SetMajorUnit(xUnit);
                    }
                    if (autoXMinor)
                    {
                        xAxis.SetMinorUnit(xUnit / 5.0);
                    }
                }
                // ChartRenderer4.MeasureCell is called after any X change, even if the values were
                // not written back.
                ChartRenderer4.MeasureCell(context, xAxis, plotArea, pointCount, false, allSeries.GetAt(0));
            }
        }
    }

    /// <summary>
    /// Selects how ticks are rebuilt. With both limits automatic, a zero minimum gives 2, a zero
    /// maximum gives 1, and otherwise 3. With only the minimum automatic it gives 1. Every other
    /// case gives 2.
    /// </summary>
    private static int GetExpandMode(bool autoMax, bool autoMin, double max, double min)
    {
        if (autoMax && autoMin)
        {
            if (min == 0.0)
            {
                return 2;
            }
            if (max == 0.0)
            {
                return 1;
            }
            return 3;
        }
        if (!autoMax && autoMin)
        {
            return 1;
        }
        return 2;
    }

    /// <summary>
    /// Scans the first pointCount points of every series. X bounds include points whose Y is blank,
    /// as long as X is present. Y bounds use only non-blank points. Each bound keeps the caller's
    /// value until a first qualifying value replaces it.
    /// </summary>
    private static void GetDataBounds(SeriesCollection allSeries, int pointCount, ref double maxX, ref double minX, ref double maxY, ref double minY)
    {
        bool hasX = false;
        bool hasY = false;
        for (int seriesIndex = 0; seriesIndex < allSeries.Count; seriesIndex++)
        {
            DataPointCollection2 points = allSeries.GetAt(seriesIndex).GetPoints();
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint3 point = points.GetAt(pointIndex);
                if (point == null)
                {
                    continue;
                }
                if (!point.IsXBlank())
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
                if (point.IsBlank())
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
