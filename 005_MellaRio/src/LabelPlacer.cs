/*
 * Turns bubble-series points into pixel positions, error-bar placements and bubble outlines, and
 * widens automatic axis ranges and tick steps so the bubbles fit. BuildSeriesLayout maps each
 * point into the plot bounds through the series' primary or secondary axis ranges. It sizes each
 * bubble against the largest bubble size found across all bubble series, so every series shares
 * one size scale, and stores the bubble's pixel width on the point's weight field.
 * RenderSeriesLabels reads the primary axes of the first series, edits their tick lists and limits
 * in place, and redraws only the axes it changed.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Lays out bubble series points and fits the axis scales around them.
/// </summary>
internal struct LabelPlacer
{
    /// <summary>
    /// Places the points of a series inside the given bounds and returns one entry per placed point.
    /// </summary>
    internal static ArrayList BuildSeriesLayout(RenderContext context, DataPoint series, Rectangle bounds, float originY, double baseValue, int pointCount)
    {
        // The saved graphics state is restored just before returning, so the reset and the clip to
        // the plot bounds only affect drawing done here, such as the white fill in
        // CreateBubbleRegion.
        GraphicsState state = context.Save();
        context.Reset();
        context.SetClip(bounds);

        Analyzer axes = series.Axes();
        ValueRange horizontal, vertical;
        if (series.AxisGroup() != AxisSide.Primary)
        {
            horizontal = axes.SecondaryXRange();
            vertical = axes.SecondaryYRange();
        }
        else
        {
            horizontal = axes.PrimaryXRange();
            vertical = axes.PrimaryYRange();
        }

        SeriesCollection allSeries = axes.AllSeries();

        // On a logarithmic axis the bounds and the base value are taken in log space, so the later
        // differences and ratios use those converted values.
        double minY = vertical.IsLogScale() ? vertical.ToLog(vertical.Minimum()) : vertical.Minimum();
        double maxY = vertical.IsLogScale() ? vertical.ToLog(vertical.Maximum()) : vertical.Maximum();
        baseValue = vertical.IsLogScale() ? vertical.ToLog(baseValue) : baseValue;
        double minX = horizontal.IsLogScale() ? horizontal.ToLog(horizontal.Minimum()) : horizontal.Minimum();
        double maxX = horizontal.IsLogScale() ? horizontal.ToLog(horizontal.Maximum()) : horizontal.Maximum();

        ArrayList result = new ArrayList();
        // Pixels per horizontal unit: with a width of 400 and a range of 0 to 10, scaleX is 40.
        double scaleX = bounds.Width / (maxX - minX);
        // The largest size across every bubble series sets the size scale, so equal sizes draw
        // equally large in different series.
        double maxSize = MaxBubbleSize(allSeries, minY, maxY, minX, maxX);
        int seriesIndex = series.Index();
        ChartSheet points = series.Points();

        for (int index = 0; index < pointCount; index++)
        {
            ChartElement point = points.GetAt(index);
            // Null, blank and IsActive points get no entry and keep their previous weight.
            if (point == null || point.IsBlank() || point.IsActive())
                continue;
            // Left is checked against the vertical range and Top against the horizontal range. A
            // point outside either range is dropped.
            if (point.Left() > maxY || point.Left() < minY || point.Top() > maxX || point.Top() < minX)
                continue;

            // With scaleX 40 and minX 0, a Top of 2.5 gives 100 pixels from the left edge. On a
            // reversed axis it is measured from the right edge, so it lands 300 pixels from the
            // left.
            double x = (float)scaleX * (point.Top() - minX);
            if (!horizontal.IsReversed())
                x = bounds.X + x;
            else
                x = bounds.X + bounds.Width - x;

            double y = originY;
            // Vertical pixel distance from the base value: with base 0, a range of 0 to 100 and a
            // height of 200, a Left of 25 gives an offset of 50.
            double offset = (point.Left() - baseValue) / (maxY - minY) * bounds.Height;
            AxisScale xErrorBars = series.XErrorBars();
            // The error-bar anchor starts on the same origin line as the bubble and gets the same
            // vertical offset below, so both bar types are placed at the bubble's centre.
            PointF barPoint = new PointF((float)x, originY);
            double plus = 0d, minus = 0d;
            float plusSize = 0f, minusSize = 0f;

            if (xErrorBars != null)
            {
                switch (xErrorBars.ValueType())
                {
                    case Alignment2.Custom:
                        // Custom amounts are looked up per point index. A list shorter than the
                        // index yields zero for that side.
                        plus = xErrorBars.PlusValues().Count > index ? xErrorBars.ToDouble(xErrorBars.PlusValues()[index]) : 0d;
                        minus = xErrorBars.MinusValues().Count > index ? xErrorBars.ToDouble(xErrorBars.MinusValues()[index]) : 0d;
                        break;
                    case Alignment2.Fixed:
                        plus = xErrorBars.Amount();
                        minus = plus;
                        break;
                    case Alignment2.Percentage:
                        // Percentage amounts scale with the point's magnitude: an Amount of 10 and
                        // a Top of -30 give 3 on each side.
                        plus = xErrorBars.Amount() * Math.Abs(point.Top()) / 100d;
                        minus = plus;
                        break;
                }
                // Data amounts become pixels by the same ratio as the positions: 3 units on a 0 to
                // 10 axis 400 wide give 120 pixels.
                plusSize = (float)(plus / (maxX - minX) * bounds.Width);
                minusSize = (float)(minus / (maxX - minX) * bounds.Width);
            }

            // A reversed vertical axis puts larger values lower on screen, so the offset is added
            // instead of subtracted.
            if (vertical.IsReversed())
                barPoint.Y += (float)offset;
            else
                barPoint.Y -= (float)offset;

            if (xErrorBars != null)
                xErrorBars.Place(barPoint, plusSize, minusSize);

            AxisScale yErrorBars = series.YErrorBars();
            // Resetting here stops the horizontal bar amounts from carrying over into the vertical
            // bars when the series has no vertical bars or uses an unmatched value type.
            plus = 0d;
            minus = 0d;
            plusSize = 0f;
            minusSize = 0f;

            if (yErrorBars != null)
            {
                switch (yErrorBars.ValueType())
                {
                    case Alignment2.Custom:
                        plus = yErrorBars.PlusValues().Count > index ? yErrorBars.ToDouble(yErrorBars.PlusValues()[index]) : 0d;
                        minus = yErrorBars.MinusValues().Count > index ? yErrorBars.ToDouble(yErrorBars.MinusValues()[index]) : 0d;
                        break;
                    case Alignment2.Fixed:
                        plus = yErrorBars.Amount();
                        minus = plus;
                        break;
                    case Alignment2.Percentage:
                        plus = yErrorBars.Amount() * Math.Abs(point.Left()) / 100d;
                        minus = plus;
                        break;
                }
                // Vertical amounts scale by the bounds height and the vertical range, mirroring
                // the horizontal conversion.
                plusSize = (float)plus / (float)(maxY - minY) * bounds.Height;
                minusSize = (float)minus / (float)(maxY - minY) * bounds.Height;
                yErrorBars.Place(barPoint, plusSize, minusSize);
            }

            // The bubble centre gets the same offset as the error-bar anchor above.
            if (vertical.IsReversed())
                y += offset;
            else
                y -= offset;

            PointF center = new PointF((float)x, (float)y);
            float width = 0f;
            // The size unit is one eighth of the shorter side of the bounds. A false result means
            // no bubble, so no entry is added.
            if (!CreateBubbleRegion(context, center, series, point, maxSize, (int)ComputeRectangleUnit(bounds), ref width))
                continue;

            // Each entry holds the series index, the point index, the pixel centre and the
            // horizontal range used, in that order.
            object[] entry = new object[4];
            entry[0] = seriesIndex;
            entry[1] = index;
            entry[2] = center;
            entry[3] = horizontal;
            // The point keeps the bubble's drawn width in pixels.
            point.weight = width;
            result.Add(entry);
        }

        context.Restore(state);
        return result;
    }

    /// <summary>
    /// Builds the bubble outline of a point; returns false when the point gets no bubble.
    /// </summary>
    private static bool CreateBubbleRegion(RenderContext context, PointF center, DataPoint series, ChartElement point, double maxSize, int unit, ref float width)
    {
        double radius;
        double size = point.Scale();
        float scale = series.BubbleScale() / 100f;
        MarkerShape sizeRepresents = series.SizeRepresents();
        bool showNegative = series.ShowNegativeBubbles();

        // A zero size never gets a bubble. This also means every remaining point has a non-zero
        // size when maxSize is divided into below.
        if (size == 0d)
            return false;

        // When negative bubbles are shown, the magnitude sets the size; otherwise negative points
        // are dropped.
        if (showNegative)
            size = Math.Abs(size);
        else if (size < 0d)
            return false;

        double factor;
        // A non-zero sizeRepresents makes the radius proportional to size (radius = size * unit /
        // maxSize); otherwise the area is proportional (radius = unit * sqrt(size / maxSize)).
        // With unit 50, maxSize 100 and size 25, that gives 12.5 and 25 respectively; the largest
        // bubble has radius unit in both modes.
        if (sizeRepresents != 0)
        {
            factor = 2 * unit / maxSize;
            radius = size * factor / 2d;
        }
        else
        {
            factor = Math.PI * Math.Pow((double)unit, 2d) / maxSize;
            radius = Math.Sqrt(size * factor / Math.PI);
        }

        // BubbleScale is a percentage, so 100 leaves the radius unchanged and 50 halves it.
        radius *= scale;
        // The bounding square is centred on the point, and its side is the rounded-up diameter.
        RectangleF rect = new RectangleF(center.X - (float)radius, center.Y - (float)radius, (float)MathUtil.RoundUp(2f * (float)radius), (float)MathUtil.RoundUp(2f * (float)radius));
        GraphicsPath path = new GraphicsPath();
        path.AddEllipse(rect);

        // For a non-zero Kind, the sign of the raw size decides the handling. Positive bubbles
        // pass their outline to the series, while shown negative bubbles have their square filled
        // white instead.
        if (point.Series().Kind() != 0)
        {
            if (point.Scale() > 0d)
                point.Series().SetPath(path);
            else
                context.Fill(new SolidBrush(Color.White), rect);
        }

        point.Shape().SetPath(path);
        // The drawn width is handed back to BuildSeriesLayout through the ref parameter.
        width = rect.Width;
        return true;
    }

    /// <summary>
    /// Returns the largest bubble size over all bubble series.
    /// </summary>
    private static double MaxBubbleSize(SeriesCollection seriesList, double minY, double maxY, double minX, double maxX)
    {
        // The maximum starts at zero, so when negative bubbles are hidden, negative sizes never
        // raise it.
        double max = 0d;
        for (int s = 0; s < seriesList.Count; s++)
        {
            DataPoint series = seriesList.GetAt(s);
            bool showNegative = series.ShowNegativeBubbles();
            // Only bubble and 3D bubble series contribute; other chart types in the collection are
            // ignored.
            if (series.ChartType() != FormatOptions.Bubble && series.ChartType() != FormatOptions.Bubble3D)
                continue;

            ChartSheet points = series.Points();
            // This loop covers every stored point of each series, not just a leading count.
            for (int i = 0; i < points.Count; i++)
            {
                ChartElement point = points.GetAt(i);
                if (point == null || point.IsBlank())
                    continue;

                double size = point.Scale();
                if (showNegative)
                    size = Math.Abs(size);
                if (max < size)
                    max = size;
            }
        }
        return max;
    }

    /// <summary>
    /// Returns an eighth of the shorter side of the rectangle.
    /// </summary>
    internal static float ComputeRectangleUnit(Rectangle rect)
    {
        RectangleF rectF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        return ComputeRectangleFUnit(rectF);
    }

    /// <summary>
    /// Returns an eighth of the shorter side of the rectangle.
    /// </summary>
    internal static float ComputeRectangleFUnit(RectangleF rect)
    {
        // With a 400 by 240 rectangle, the shorter side is 240, giving a unit of 30.
        float side = rect.Width > rect.Height ? rect.Height : rect.Width;
        return side / 8f;
    }

    /// <summary>
    /// Widens the automatic axis ranges and tick steps so the bubbles fit, then redraws the changed axes.
    /// </summary>
    internal static void RenderSeriesLabels(RenderContext context, SeriesCollection seriesList, Rectangle bounds, int pointCount, bool autoMajorX, bool autoMinorX, bool autoMaxX, bool autoMinX, bool autoMajorY, bool autoMinorY, bool autoMaxY, bool autoMinY)
    {
        // Only the primary axes of the first series are adjusted, whichever series the bubbles
        // belong to.
        Analyzer axes = seriesList.GetAt(0).Axes();
        ValueRange horizontal = axes.PrimaryXRange();
        ValueRange vertical = axes.PrimaryYRange();

        double minY = vertical.Minimum();
        double maxY = vertical.Maximum();
        double unitY = vertical.MajorUnit();
        double minX = horizontal.Minimum();
        double maxX = horizontal.Maximum();
        double unitX = horizontal.MajorUnit();

        // These half-span values remain as the data bounds only if ComputeBounds finds no
        // qualifying point.
        double dataMaxX = (maxX - minX) / 2d;
        double dataMinX = dataMaxX;
        double dataMaxY = (maxY - minY) / 2d;
        double dataMinY = dataMaxY;
        ComputeBounds(seriesList, pointCount, ref dataMaxX, ref dataMinX, ref dataMaxY, ref dataMinY);

        double unit = ComputeRectangleUnit(bounds);
        // The pixel unit becomes axis units: a 30-pixel unit on a 0 to 10 axis 400 wide gives a
        // pad of 0.75.
        double padX = unit * (maxX - minX) / bounds.Width;
        double padY = unit * (maxY - minY) / bounds.Height;

        if (!vertical.IsLogScale())
        {
            // Tick lists are ordered from largest to smallest, so index 0 holds the maximum and
            // the last item holds the minimum.
            ArrayList ticks = vertical.TickValues;
            bool changed = false;

            // If the padded data edge reaches the axis limit, the limit grows by one major unit.
            // The pad is then recomputed because it depends on the range.
            if (autoMinY && dataMinY - padY <= minY)
            {
                minY = MathUtil.Subtract(minY, unitY);
                ticks.Add(minY);
                padY = unit * (maxY - minY) / bounds.Height;
                changed = true;
            }

            if (autoMaxY && dataMaxY + padY >= maxY)
            {
                maxY = MathUtil.Add(maxY, unitY);
                ticks.Insert(0, maxY);
                padY = unit * (maxY - minY) / bounds.Height;
                changed = true;
            }

            // With more than eleven ticks, the step doubles only if a padded data edge lies within
            // 0.35 of a major unit of the outer tick. The test reads the old tick list before it
            // is cleared.
            if (autoMajorY && vertical.TickValues.Count > 11)
            {
                double gap = unitY * 0.35;
                if (dataMinY - padY - (double)ticks[ticks.Count - 1] < gap || (double)ticks[0] - (dataMaxY + padY) < gap)
                {
                    changed = true;
                    unitY *= 2d;
                    double first = (double)ticks[0];
                    double last = (double)ticks[ticks.Count - 1];
                    double step = unitY;
                    int digits = MathUtil.DecimalPlaces(step);
                    ticks.Clear();
                    // first is the top tick and last is the bottom tick, passed as
                    // ChooseDirection's max and min.
                    int direction = ChooseDirection(autoMaxY, autoMinY, first, last);

                    if (direction == 1)
                    {
                        // Walks down from the top until one tick sits at or below the bottom:
                        // first 10, last 0 and step 4 give 10, 6, 2, -2.
                        double value = first;
                        while (value > last || MathUtil.Subtract(last, value) < step)
                        {
                            // Each value is rounded before the step is applied, so floating-point
                            // drift does not build up across ticks.
                            value = MathUtil.Round(value, digits);
                            ticks.Add(value);
                            value -= step;
                        }
                    }
                    else if (direction == 2)
                    {
                        // Walks up from the bottom and then reverses: last 0, first 10 and step 4
                        // give 12, 8, 4, 0.
                        double value = last;
                        while (value <= first || MathUtil.Subtract(value, first) < step)
                        {
                            value = MathUtil.Round(value, digits);
                            ticks.Add(value);
                            value += step;
                        }
                        ticks.Reverse();
                    }
                    else
                    {
                        // Builds outward from zero so that zero stays a tick: first 10, last -5
                        // and step 4 give 12, 8, 4, 0, -4, -8.
                        double value = 0d;
                        while (value <= first || MathUtil.Subtract(value, first) < step)
                        {
                            value = MathUtil.Round(value, digits);
                            ticks.Add(value);
                            value += step;
                        }
                        ticks.Reverse();
                        value = -step;
                        while (value > last || MathUtil.Subtract(last, value) < step)
                        {
                            value = MathUtil.Round(value, digits);
                            ticks.Add(value);
                            value -= step;
                        }
                    }
                }
            }

            if (changed)
            {
                // Limits and units are written only for the automatic settings. The minor unit is
                // always one fifth of the major unit.
                if (ticks.Count >= 2)
                {
                    if (autoMaxY)
                        vertical.SetMaximum((double)ticks[0]);
                    if (autoMinY)
                        vertical.SetMinimum((double)ticks[ticks.Count - 1]);
                    if (autoMajorY)
                        vertical.SetMajorUnit(unitY);
                    if (autoMinorY)
                        vertical.SetMinorUnit(unitY / 5d);
                }
                // The vertical axis is redrawn only when its ticks or limits changed.
                ChartRenderer.DrawVerticalAxis(context, vertical, seriesList.GetAt(0), false);
            }
        }

        // A logarithmic horizontal axis is left as it is; the vertical axis has already been
        // handled by this point.
        if (horizontal.IsLogScale())
            return;

        ArrayList xTicks = horizontal.TickValues;
        bool xChanged = false;

        if (autoMinX && dataMinX - padX <= minX)
        {
            minX = MathUtil.Subtract(minX, unitX);
            xTicks.Add(minX);
            padX = unit * (maxX - minX) / bounds.Width;
            xChanged = true;
        }

        if (autoMaxX && dataMaxX + padX >= maxX)
        {
            maxX = MathUtil.Add(maxX, unitX);
            xTicks.Insert(0, maxX);
            padX = unit * (maxX - minX) / bounds.Width;
            xChanged = true;
        }

        // Measured from the padded data top, this is the fraction of the distance to the axis
        // minimum that the padded data covers. With minX 0, data from 0.9 to 9 and a pad of 0.5,
        // it is -9.1 / -9.5, about 0.958, so the minimum moves down one more unit.
        if (autoMinX)
        {
            int digits = MathUtil.DecimalPlaces(unitX);
            if ((dataMinX - padX - (dataMaxX + padX)) / (minX - (dataMaxX + padX)) > 0.9523809523809523)
            {
                minX = MathUtil.Round(minX - unitX, digits);
                xTicks.Add(minX);
                padX = unit * (maxX - minX) / bounds.Width;
                xChanged = true;
            }
        }

        // Mirror test for the maximum, measured from the padded data bottom up to the axis
        // maximum.
        if (autoMaxX)
        {
            int digits = MathUtil.DecimalPlaces(unitX);
            if ((dataMaxX + padX - (dataMinX - padX)) / (maxX - (dataMinX - padX)) > 0.9523809523809523)
            {
                maxX = MathUtil.Round(maxX + unitX, digits);
                xTicks.Insert(0, maxX);
                padX = unit * (maxX - minX) / bounds.Width;
                xChanged = true;
            }
        }

        // Unlike the vertical axis, there is no gap test here, so more than eleven ticks always
        // doubles the horizontal step.
        if (autoMajorX && xTicks.Count > 11)
        {
            xChanged = true;
            unitX *= 2d;
            double first = (double)xTicks[0];
            double last = (double)xTicks[xTicks.Count - 1];
            double step = unitX;
            int digits = MathUtil.DecimalPlaces(step);
            xTicks.Clear();
            int direction = ChooseDirection(autoMaxX, autoMinX, first, last);

            if (direction == 1)
            {
                double value = first;
                while (value > last || MathUtil.Subtract(last, value) < step)
                {
                    value = MathUtil.Round(value, digits);
                    xTicks.Add(value);
                    value -= step;
                }
            }
            else if (direction == 2)
            {
                double value = last;
                while (value <= first || MathUtil.Subtract(value, first) < step)
                {
                    value = MathUtil.Round(value, digits);
                    xTicks.Add(value);
                    value += step;
                }
                xTicks.Reverse();
            }
            else
            {
                double value = 0d;
                while (value <= first || MathUtil.Subtract(value, first) < step)
                {
                    value = MathUtil.Round(value, digits);
                    xTicks.Add(value);
                    value += step;
                }
                xTicks.Reverse();
                value = -step;
                while (value > last || MathUtil.Subtract(last, value) < step)
                {
                    value = MathUtil.Round(value, digits);
                    xTicks.Add(value);
                    value -= step;
                }
            }
        }

        if (!xChanged)
            return;

        if (xTicks.Count >= 2)
        {
            if (autoMaxX)
                horizontal.SetMaximum((double)xTicks[0]);
            if (autoMinX)
                horizontal.SetMinimum((double)xTicks[xTicks.Count - 1]);
            if (autoMajorX)
                horizontal.SetMajorUnit(unitX);
            if (autoMinorX)
                horizontal.SetMinorUnit(unitX / 5d);
        }
        // Reached only when the horizontal ticks or limits changed.
        ChartRenderer.DrawHorizontalAxis(context, horizontal, bounds, bounds, pointCount, false, seriesList.GetAt(0));
    }

    /// <summary>
    /// Chooses how new ticks are generated: 1 walks down from the maximum,
    /// 2 walks up from the minimum, 3 starts at zero in both directions.
    /// </summary>
    private static int ChooseDirection(bool autoMax, bool autoMin, double max, double min)
    {
        // With both limits automatic, zero anchors the ticks: a zero minimum walks up, a zero
        // maximum walks down, and otherwise the walk starts at zero in both directions.
        if (autoMax && autoMin)
        {
            if (min == 0d)
                return 2;
            return max != 0d ? 3 : 1;
        }
        // With only the minimum automatic, the fixed maximum is kept and ticks walk down from it.
        // Every other case walks up from the minimum.
        if (!autoMax && autoMin)
            return 1;
        return 2;
    }

    /// <summary>
    /// Collects the smallest and largest horizontal and vertical values of the points.
    /// </summary>
    private static void ComputeBounds(SeriesCollection seriesList, int pointCount, ref double maxX, ref double minX, ref double maxY, ref double minY)
    {
        // The flags let the first qualifying point replace the caller's default bounds instead of
        // being compared against them.
        bool hasX = false;
        bool hasY = false;

        for (int s = 0; s < seriesList.Count; s++)
        {
            ChartSheet points = seriesList.GetAt(s).Points();
            for (int i = 0; i < pointCount; i++)
            {
                ChartElement point = points.GetAt(i);

                // Horizontal bounds include blank points but skip IsActive ones.
                if (point != null && !point.IsActive())
                {
                    if (!hasX)
                    {
                        maxX = point.Top();
                        minX = maxX;
                        hasX = true;
                    }
                    else
                    {
                        if (point.Top() > maxX)
                            maxX = point.Top();
                        if (point.Top() < minX)
                            minX = point.Top();
                    }
                }

                // Vertical bounds skip blank points but do not check IsActive, so the two sets of
                // points can differ.
                if (point == null || point.IsBlank())
                    continue;

                if (!hasY)
                {
                    maxY = point.Left();
                    minY = maxY;
                    hasY = true;
                }
                else
                {
                    if (point.Left() > maxY)
                        maxY = point.Left();
                    if (point.Left() < minY)
                        minY = point.Left();
                }
            }
        }
    }
}
