/*
 * Positions and draws the bubbles of one chart series inside a plot rectangle, and widens the
 * primary axes so edge bubbles fit. PlotSeries maps each point's X and Y to pixels using the axis
 * ranges, taken as log10 of the bounds on logarithmic axes. It draws optional X and Y error bars
 * from the bubble's center, then passes the point to DrawBubble. DrawBubble scales the radius
 * against the largest bubble size found across all bubble series by GetMaxBubbleSize. The size
 * unit is one eighth of the plot area's smaller side. RenderAxes uses GetDataBounds and that unit
 * to push auto minimums and maximums out by a major step or double the major unit, rebuilding tick
 * lists ordered from largest at index 0 to smallest at the end before writing values back to the
 * axes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Lays out and draws bubble chart series and adjusts their axes.
/// </summary>
internal partial struct ChartLayout2
{
    #region Methods

    /// <summary>
    /// Returns one object[4] per drawn bubble, holding series index, point index, pixel center and
    /// category axis. Points that are null, have an empty X or Y, lie outside the axis range, or
    /// are rejected by DrawBubble get no entry. Every path through the loop reaches the Restore at
    /// the end, so the caller's clip comes back.
    /// </summary>
    internal static ArrayList PlotSeries(
        RenderContext context,
        DataSeries series,
        Rectangle plotArea,
        float baseline,
        double crossValue,
        int pointCount)
    {
        // The state is saved before the clip is replaced so Restore can return the caller's clip.
        // Clipping to plotArea keeps bubbles that cross the edge from painting outside it.
        GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(plotArea);

        ChartModel chart = series.Chart;
        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        // Points on the secondary group are placed against the secondary axes, so both mappings
        // below follow the series' own axis group.
        if (series.AxisGroup == AxisKind.Primary)
        {
            categoryAxis = chart.PrimaryCategoryAxis;
            valueAxis = chart.PrimaryValueAxis;
        }
        else
        {
            categoryAxis = chart.SecondaryCategoryAxis;
            valueAxis = chart.SecondaryValueAxis;
        }
        SeriesCollection allSeries = chart.Series;

        // On log axes the bounds and the cross value become exponents, so the linear interpolation
        // below works in log space; an axis from 1 to 1000 becomes 0 to 3.
        double minY = valueAxis.IsLogScale ? MathUtil.Log10(valueAxis.MinValue) : valueAxis.MinValue;
        double maxY = valueAxis.IsLogScale ? MathUtil.Log10(valueAxis.MaxValue) : valueAxis.MaxValue;
        crossValue = valueAxis.IsLogScale ? MathUtil.Log10(crossValue) : crossValue;
        double minX = categoryAxis.IsLogScale ? MathUtil.Log10(categoryAxis.MinValue) : categoryAxis.MinValue;
        double maxX = categoryAxis.IsLogScale ? MathUtil.Log10(categoryAxis.MaxValue) : categoryAxis.MaxValue;

        ArrayList result = new ArrayList();
        // Pixels per X unit; a width of 400 over a range of 0 to 10 gives 40.
        double scaleX = plotArea.Width / (maxX - minX);
        // Computed once across every bubble series so bubbles in different series share one size
        // scale.
        double maxBubbleSize = GetMaxBubbleSize(allSeries);
        int seriesIndex = series.Index;
        NodeList points = series.Points;

        for (int index = 0; index < pointCount; index++)
        {
            DataPoint3 point = points.GetItem(index);
            if (point == null || point.IsYEmpty || point.IsXEmpty)
                continue;

            if (point.YValue > maxY || point.YValue < minY
                || point.XValue > maxX || point.XValue < minX)
                continue;

            // Pixel distance from the range start. With X 2.5, minX 0, scale 40 and plotArea.X 50,
            // that is 100, placing the point at 150, or at 50 + 400 - 100 = 350 on a reversed
            // axis.
            double x = (float)scaleX * (point.XValue - minX);
            if (categoryAxis.IsReversed)
                x = plotArea.X + plotArea.Width - x;
            else
                x = plotArea.X + x;

            // y starts at baseline, the pixel row of crossValue. offset is the pixel distance of
            // YValue from it: Y 30, cross 0, range 0 to 100 and height 200 give 60.
            double y = baseline;
            double offset = (point.YValue - crossValue) / (maxY - minY) * plotArea.Height;

            // Uses the same offset as the bubble center, so the error bars start exactly at the
            // bubble's middle.
            PointF errorOrigin = new PointF((float)x, baseline);
            if (valueAxis.IsReversed)
                errorOrigin.Y += (float)offset;
            else
                errorOrigin.Y -= (float)offset;

            // error bars along the X axis
            LabelPainter xErrorBars = series.XErrorBars;
            if (xErrorBars != null)
            {
                double plus = 0d;
                double minus = 0d;
                // Custom takes per-point plus and minus values by index, falling back to 0 when a
                // list is shorter. FixedValue uses Amount on both sides. Percentage takes Amount
                // percent of the magnitude: Amount 10 with X of -20 gives 2 each way. Any other
                // type leaves both lengths at 0.
                switch (xErrorBars.ValueType)
                {
                    case LabelPosition2.Custom:
                        plus = xErrorBars.PlusValues.Count > index ? xErrorBars.GetValue(xErrorBars.PlusValues[index]) : 0d;
                        minus = xErrorBars.MinusValues.Count > index ? xErrorBars.GetValue(xErrorBars.MinusValues[index]) : 0d;
                        break;
                    case LabelPosition2.FixedValue:
                        plus = xErrorBars.Amount;
                        minus = plus;
                        break;
                    case LabelPosition2.Percentage:
                        plus = xErrorBars.Amount * Math.Abs(point.XValue) / 100d;
                        minus = plus;
                        break;
                }

                // Converts data units to pixels on the same scale as the points: 1 unit over a
                // range of 10 on a width of 400 is 40 pixels.
                float plusLength = (float)(plus / (maxX - minX) * plotArea.Width);
                float minusLength = (float)(minus / (maxX - minX) * plotArea.Width);
                xErrorBars.Draw(errorOrigin, plusLength, minusLength);
            }

            // error bars along the Y axis
            LabelPainter yErrorBars = series.YErrorBars;
            if (yErrorBars != null)
            {
                double plus = 0d;
                double minus = 0d;
                switch (yErrorBars.ValueType)
                {
                    case LabelPosition2.Custom:
                        plus = yErrorBars.PlusValues.Count > index ? yErrorBars.GetValue(yErrorBars.PlusValues[index]) : 0d;
                        minus = yErrorBars.MinusValues.Count > index ? yErrorBars.GetValue(yErrorBars.MinusValues[index]) : 0d;
                        break;
                    case LabelPosition2.FixedValue:
                        plus = yErrorBars.Amount;
                        minus = plus;
                        break;
                    case LabelPosition2.Percentage:
                        plus = yErrorBars.Amount * Math.Abs(point.YValue) / 100d;
                        minus = plus;
                        break;
                }

                // The Y counterpart of the conversion above, scaled by plot height instead of
                // width.
                float plusLength = (float)plus / (float)(maxY - minY) * plotArea.Height;
                float minusLength = (float)minus / (float)(maxY - minY) * plotArea.Height;
                yErrorBars.Draw(errorOrigin, plusLength, minusLength);
            }

            // Screen Y grows downward, so a normal axis moves points above the baseline up by
            // subtracting; a reversed axis adds.
            if (valueAxis.IsReversed)
                y += offset;
            else
                y -= offset;

            PointF center = new PointF((float)x, (float)y);
            float width = 0f;
            // A false result means nothing was drawn, for zero size or hidden negative size, and
            // the point is left out of the result. The size unit is truncated to whole pixels.
            if (!DrawBubble(context, center, series, point, maxBubbleSize, (int)GetSizeUnit(plotArea), ref width))
                continue;

            object[] entry = new object[4];
            entry[0] = seriesIndex;
            entry[1] = index;
            entry[2] = center;
            entry[3] = categoryAxis;
            // Records the drawn diameter on the point itself alongside the returned entry.
            point.BubbleWidth = width;
            result.Add(entry);
        }

        context.Restore(state);
        return result;
    }

    /// <summary>
    /// Draws one ellipse centered on center and reports its diameter through width. It returns
    /// false without drawing when the size is zero, or negative while negative bubbles are hidden.
    /// </summary>
    private static bool DrawBubble(
        RenderContext context,
        PointF center,
        DataSeries series,
        DataPoint3 point,
        double maxBubbleSize,
        int sizeUnit,
        ref float width)
    {
        double size = point.BubbleSize;
        float scale = series.BubbleScale / 100f;
        MarkerShape sizeRepresents = series.SizeRepresents;
        bool showNegative = series.ShowNegativeBubbles;

        if (size == 0d)
            return false;

        // When negatives are shown, their magnitude sets the radius; the sign only changes the
        // fill further down.
        if (showNegative)
            size = Math.Abs(size);
        else if (size < 0d)
            return false;

        double radius;
        // In both modes the largest bubble gets radius sizeUnit. Area mode makes area proportional
        // to size: sizeUnit 50, max 20 and size 5 give radius sqrt(5 * 2500 / 20) = 25. The other
        // mode is linear: factor 100 / 20 = 5, so radius 5 * 5 / 2 = 12.5, and size 20 gives 50.
        if (sizeRepresents == MarkerShape.Area)
        {
            double factor = Math.PI * Math.Pow((double)sizeUnit, 2d) / maxBubbleSize;
            radius = Math.Sqrt(size * factor / Math.PI);
        }
        else
        {
            double factor = 2 * sizeUnit / maxBubbleSize;
            radius = size * factor / 2d;
        }

        // BubbleScale is a percentage; 100 keeps the radius and 50 halves it.
        radius *= scale;
        RectangleF bounds = new RectangleF(
            center.X - (float)radius,
            center.Y - (float)radius,
            2f * (float)radius,
            2f * (float)radius);

        // Zero sizes returned earlier, so the else branch only sees negative sizes, which are
        // filled white rather than with the point's fill. The border is drawn whether or not a
        // fill is drawn.
        if (point.Fill.FillType != FillType.None)
        {
            if (point.BubbleSize > 0d)
            {
                using (Brush brush = BrushFactory.CreateBrush(point.Fill, bounds))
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

        using (Pen pen = StrokeDrawer.CreatePen(point.Border))
        {
            context.DrawEllipse(pen, bounds);
        }

        width = bounds.Width;
        return true;
    }

    /// <summary>
    /// Finds the largest bubble size over non-empty-Y points in Bubble and Bubble3D series, using
    /// magnitudes when a series shows negatives. Because the maximum starts at 0, hidden negatives
    /// never count, and the result is 0 when no point is positive.
    /// </summary>
    private static double GetMaxBubbleSize(SeriesCollection seriesList)
    {
        double maxSize = 0d;
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries series = seriesList.GetSeries(seriesIndex);
            bool showNegative = series.ShowNegativeBubbles;

            if (series.ChartType != ElementKind2.Bubble && series.ChartType != ElementKind2.Bubble3D)
                continue;

            NodeList points = series.Points;
            for (int i = 0; i < points.Count; i++)
            {
                DataPoint3 point = points.GetItem(i);
                if (point == null || point.IsYEmpty)
                    continue;

                double size = point.BubbleSize;
                if (showNegative)
                    size = Math.Abs(size);

                if (maxSize < size)
                    maxSize = size;
            }
        }

        return maxSize;
    }

    /// <summary>
    /// One eighth of the smaller side; a 400 by 200 area gives 25.
    /// </summary>
    internal static float GetSizeUnit(Rectangle area)
    {
        RectangleF bounds = new RectangleF((float)area.X, (float)area.Y, (float)area.Width, (float)area.Height);
        return GetSmallerDimension(bounds);
    }

    internal static float GetSmallerDimension(RectangleF area)
    {
        float smaller = area.Width > area.Height ? area.Height : area.Width;
        return smaller / 8f;
    }

    /// <summary>
    /// Works only on the primary axes of the first series' chart and only changes values whose auto
    /// flag is set. A logarithmic value axis skips the Y block, and a logarithmic category axis
    /// ends the method early.
    /// </summary>
    internal static void RenderAxes(
        RenderContext context,
        SeriesCollection seriesList,
        Rectangle plotArea,
        int pointCount,
        bool autoMajorX,
        bool autoMinorX,
        bool autoMaxX,
        bool autoMinX,
        bool autoMajorY,
        bool autoMinorY,
        bool autoMaxY,
        bool autoMinY)
    {
        ChartModel chart = seriesList.GetSeries(0).Chart;
        ValueAxis categoryAxis = chart.PrimaryCategoryAxis;
        ValueAxis valueAxis = chart.PrimaryValueAxis;

        double minY = valueAxis.IsLogScale ? MathUtil.Log10(valueAxis.MinValue) : valueAxis.MinValue;
        double maxY = valueAxis.IsLogScale ? MathUtil.Log10(valueAxis.MaxValue) : valueAxis.MaxValue;
        double majorY = valueAxis.IsLogScale ? MathUtil.Log10(valueAxis.MajorUnit) : valueAxis.MajorUnit;
        double minX = categoryAxis.IsLogScale ? MathUtil.Log10(categoryAxis.MinValue) : categoryAxis.MinValue;
        double maxX = categoryAxis.IsLogScale ? MathUtil.Log10(categoryAxis.MaxValue) : categoryAxis.MaxValue;
        double majorX = categoryAxis.IsLogScale ? MathUtil.Log10(categoryAxis.MajorUnit) : categoryAxis.MajorUnit;

        // Both data bounds are seeded with half the axis span; GetDataBounds replaces a seed only
        // when some point has that coordinate.
        double dataMaxX = (maxX - minX) / 2d;
        double dataMinX = dataMaxX;
        double dataMaxY = (maxY - minY) / 2d;
        double dataMinY = dataMaxY;
        GetDataBounds(seriesList, pointCount, ref dataMaxX, ref dataMinX, ref dataMaxY, ref dataMinY);

        double sizeUnit = GetSizeUnit(plotArea);
        // The margin converts the largest bubble's radius in pixels to axis units: sizeUnit 25 on
        // a range of 0 to 100 over 400 pixels is 6.25. It is recomputed after each extension
        // because the range has grown.
        double marginX = sizeUnit * (maxX - minX) / plotArea.Width;
        double marginY = sizeUnit * (maxY - minY) / plotArea.Height;

        if (!valueAxis.IsLogScale)
        {
            ArrayList ticksY = valueAxis.TickValues;
            bool changedY = false;

            // If the lowest data value minus the margin reaches the minimum, the minimum drops by
            // one major step and its tick goes at the end of the list.
            if (autoMinY && dataMinY - marginY <= minY)
            {
                minY = MathUtil.Subtract(minY, majorY);
                ticksY.Add(minY);
                marginY = sizeUnit * (maxY - minY) / plotArea.Height;
                changedY = true;
            }

            // The new maximum tick is inserted at index 0, keeping the largest value first.
            if (autoMaxY && dataMaxY + marginY >= maxY)
            {
                maxY = MathUtil.Add(maxY, majorY);
                ticksY.Insert(0, maxY);
                marginY = sizeUnit * (maxY - minY) / plotArea.Height;
                changedY = true;
            }

            // With more than eleven ticks, the major unit doubles only if the padded data still
            // lies within 0.35 of a major step of either end tick. The whole list is then rebuilt.
            if (autoMajorY && valueAxis.TickValues.Count > 11)
            {
                double threshold = majorY * 0.35;
                if (dataMinY - marginY - (double)ticksY[ticksY.Count - 1] < threshold
                    || (double)ticksY[0] - (dataMaxY + marginY) < threshold)
                {
                    changedY = true;
                    majorY *= 2d;
                    double top = (double)ticksY[0];
                    double bottom = (double)ticksY[ticksY.Count - 1];
                    double step = majorY;
                    int decimals = MathUtil.GetDecimals(step);
                    ticksY.Clear();
                    // Direction 1 steps down from top, 2 steps up from bottom and then reverses,
                    // and 3 steps both ways from zero so zero stays a tick.
                    int direction = GetTickDirection(autoMaxY, autoMinY, top, bottom);

                    if (direction == 1)
                    {
                        double tick = top;
                        // The loop also runs while the tick is less than one step below bottom, so
                        // the last tick may fall at or past bottom and still cover the data.
                        while (tick > bottom || MathUtil.Subtract(bottom, tick) < step)
                        {
                            tick = MathUtil.Round(tick, decimals);
                            ticksY.Add(tick);
                            tick -= step;
                        }
                    }
                    else if (direction == 2)
                    {
                        double tick = bottom;
                        while (tick <= top || MathUtil.Subtract(tick, top) < step)
                        {
                            tick = MathUtil.Round(tick, decimals);
                            ticksY.Add(tick);
                            tick += step;
                        }
                        ticksY.Reverse();
                    }
                    else
                    {
                        double tick = 0d;
                        while (tick <= top || MathUtil.Subtract(tick, top) < step)
                        {
                            tick = MathUtil.Round(tick, decimals);
                            ticksY.Add(tick);
                            tick += step;
                        }
                        // The upward run is reversed to keep the list ordered from top to bottom.
                        ticksY.Reverse();

                        tick = -step;
                        while (tick > bottom || MathUtil.Subtract(bottom, tick) < step)
                        {
                            tick = MathUtil.Round(tick, decimals);
                            ticksY.Add(tick);
                            tick -= step;
                        }
                    }
                }
            }

            // Values are written back only when at least two ticks exist, with the first as max
            // and the last as min. The minor unit is a fifth of the major, so major 4 gives 0.8.
            // Labels are remeasured because the range or step changed.
            if (changedY)
            {
                if (ticksY.Count >= 2)
                {
                    if (autoMaxY)
                        valueAxis.MaxValue = (double)ticksY[0];
                    if (autoMinY)
                        valueAxis.MinValue = (double)ticksY[ticksY.Count - 1];
                    if (autoMajorY)
                        valueAxis.MajorUnit = majorY;
                    if (autoMinorY)
                        valueAxis.MinorUnit = majorY / 5d;
                }

                DashPainter.MeasureAxisLabel(context, valueAxis, seriesList.GetSeries(0), false);
            }
        }

        if (categoryAxis.IsLogScale)
            return;

        ArrayList ticksX = categoryAxis.TickValues;
        bool changedX = false;

        if (autoMinX && dataMinX - marginX <= minX)
        {
            minX = MathUtil.Subtract(minX, majorX);
            ticksX.Add(minX);
            marginX = sizeUnit * (maxX - minX) / plotArea.Width;
            changedX = true;
        }

        if (autoMaxX && dataMaxX + marginX >= maxX)
        {
            maxX = MathUtil.Add(maxX, majorX);
            ticksX.Insert(0, maxX);
            marginX = sizeUnit * (maxX - minX) / plotArea.Width;
            changedX = true;
        }

        // Extends the minimum again when the padded data span is a large share of the distance
        // from minX to the padded maximum. With padded data 10 to 90, minX 7 gives 80 / 83 = 0.964
        // and extends; minX 0 gives 80 / 90 = 0.889 and does not.
        if (autoMinX)
        {
            int minDecimals = MathUtil.GetDecimals(majorX);
            if ((dataMinX - marginX - (dataMaxX + marginX)) / (minX - (dataMaxX + marginX)) > 0.9523809523809523)
            {
                double newMin = MathUtil.Round(minX - majorX, minDecimals);
                ticksX.Add(newMin);
                minX = newMin;
                marginX = sizeUnit * (maxX - minX) / plotArea.Width;
                changedX = true;
            }
        }

        if (autoMaxX)
        {
            int maxDecimals = MathUtil.GetDecimals(majorX);
            // The mirror test for the maximum, measured from the padded data minimum up to maxX.
            if ((dataMaxX + marginX - (dataMinX - marginX)) / (maxX - (dataMinX - marginX)) > 0.9523809523809523)
            {
                double newMax = MathUtil.Round(maxX + majorX, maxDecimals);
                ticksX.Insert(0, newMax);
                maxX = newMax;
                marginX = sizeUnit * (maxX - minX) / plotArea.Width;
                changedX = true;
            }
        }

        // Unlike the Y block, X doubles the major unit whenever there are more than eleven ticks,
        // with no closeness test.
        if (autoMajorX && ticksX.Count > 11)
        {
            changedX = true;
            majorX *= 2d;
            double top = (double)ticksX[0];
            double bottom = (double)ticksX[ticksX.Count - 1];
            double step = majorX;
            int decimals = MathUtil.GetDecimals(step);
            ticksX.Clear();
            int direction = GetTickDirection(autoMaxX, autoMinX, top, bottom);

            if (direction == 1)
            {
                double tick = top;
                while (tick > bottom || MathUtil.Subtract(bottom, tick) < step)
                {
                    tick = MathUtil.Round(tick, decimals);
                    ticksX.Add(tick);
                    tick -= step;
                }
            }
            else if (direction == 2)
            {
                double tick = bottom;
                while (tick <= top || MathUtil.Subtract(tick, top) < step)
                {
                    tick = MathUtil.Round(tick, decimals);
                    ticksX.Add(tick);
                    tick += step;
                }
                ticksX.Reverse();
            }
            else
            {
                double tick = 0d;
                while (tick <= top || MathUtil.Subtract(tick, top) < step)
                {
                    tick = MathUtil.Round(tick, decimals);
                    ticksX.Add(tick);
                    tick += step;
                }
                ticksX.Reverse();

                tick = -step;
                while (tick > bottom || MathUtil.Subtract(bottom, tick) < step)
                {
                    tick = MathUtil.Round(tick, decimals);
                    ticksX.Add(tick);
                    tick -= step;
                }
            }
        }

        // Without any change, neither the axis nor its labels are touched.
        if (!changedX)
            return;

        if (ticksX.Count >= 2)
        {
            if (autoMaxX)
                categoryAxis.MaxValue = (double)ticksX[0];
            if (autoMinX)
                categoryAxis.MinValue = (double)ticksX[ticksX.Count - 1];
            if (autoMajorX)
                categoryAxis.MajorUnit = majorX;
            if (autoMinorX)
                categoryAxis.MinorUnit = majorX / 5d;
        }

        DashPainter.MeasureLabels(context, categoryAxis, plotArea, pointCount, false, seriesList.GetSeries(0));
    }

    /// <summary>
    /// With both ends automatic, it returns 2 when bottom is 0, 1 when top is 0, and otherwise 3,
    /// for example top 50 and bottom -20. With only one automatic end, the fixed end is the start:
    /// 1 counts down from top when only min is automatic, otherwise 2 counts up from bottom.
    /// </summary>
    private static int GetTickDirection(bool autoMax, bool autoMin, double top, double bottom)
    {
        if (autoMax && autoMin)
        {
            if (bottom == 0d)
                return 2;

            return top == 0d ? 1 : 3;
        }

        return autoMin ? 1 : 2;
    }

    /// <summary>
    /// Scans the first pointCount points of every series, not only bubble series, tracking X and Y
    /// separately. The first non-empty value of each coordinate overwrites the caller's seed, and
    /// later values widen the range.
    /// </summary>
    private static void GetDataBounds(
        SeriesCollection seriesList,
        int pointCount,
        ref double maxX,
        ref double minX,
        ref double maxY,
        ref double minY)
    {
        bool hasX = false;
        bool hasY = false;

        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            NodeList points = seriesList.GetSeries(seriesIndex).Points;
            for (int i = 0; i < pointCount; i++)
            {
                DataPoint3 point = points.GetItem(i);

                if (point != null && !point.IsXEmpty)
                {
                    if (!hasX)
                    {
                        maxX = point.XValue;
                        minX = maxX;
                        hasX = true;
                    }
                    else
                    {
                        if (point.XValue > maxX)
                            maxX = point.XValue;
                        if (point.XValue < minX)
                            minX = point.XValue;
                    }
                }

                if (point != null && !point.IsYEmpty)
                {
                    if (!hasY)
                    {
                        maxY = point.YValue;
                        minY = maxY;
                        hasY = true;
                    }
                    else
                    {
                        if (point.YValue > maxY)
                            maxY = point.YValue;
                        if (point.YValue < minY)
                            minY = point.YValue;
                    }
                }
            }
        }
    }

    #endregion
}
