/*
 * Draws bubble-chart points and widens axis ranges so the bubbles fit. BuildLabelRows maps each
 * sample of one series to pixels inside the clipped plot rectangle, draws its error bars and
 * bubble, and returns one row per drawn bubble. DrawSeries is a separate pass over all series that
 * extends the primary axis minimum and maximum and rebuilds their tick lists so edge bubbles are
 * not cut off. Both passes size bubbles from GetRectangleUnit, one eighth of the shorter side.
 * Tick lists keep the axis maximum at index 0 and the minimum at the end.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Has only static members and keeps no instance state.
/// </summary>
internal struct GraphRenderer
{
    /// <summary>
    /// Draws the first pointCount samples of one series as bubbles around the baseY/baseValue line.
    /// It returns an ArrayList of object[4] rows, one per bubble actually drawn.
    /// </summary>
    internal static ArrayList BuildLabelRows(RenderContext context, DataSeries series, Rectangle bounds, float baseY, double baseValue, int pointCount)
    {
        // The saved state is restored just before returning, so the clip set here does not leak
        // into later drawing. ResetClip comes first so that bounds replaces any existing clip
        // instead of being intersected with it.
        GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(bounds);
        ChartModel2 chart = series.GetChart();
        ValueRange xRange;
        ValueRange yRange;
        // Series bound to any non-primary axis group use the secondary ranges.
        if (series.GetAxisGroup() != AxisKind.Primary)
        {
            xRange = chart.GetSecondaryXRange();
            yRange = chart.GetSecondaryYRange();
        }
        else
        {
            xRange = chart.GetPrimaryXRange();
            yRange = chart.GetPrimaryYRange();
        }
        SeriesCollection seriesCollection = chart.GetSeriesCollection();

        // On log-scale axes, limits and baseValue are converted once so that the later pixel
        // arithmetic stays linear.
        double minY = yRange.IsLogScale() ? MathHelper2.ToLogScale(yRange.GetMinimum()) : yRange.GetMinimum();
        double maxY = yRange.IsLogScale() ? MathHelper2.ToLogScale(yRange.GetMaximum()) : yRange.GetMaximum();
        baseValue = yRange.IsLogScale() ? MathHelper2.ToLogScale(baseValue) : baseValue;
        double minX = xRange.IsLogScale() ? MathHelper2.ToLogScale(xRange.GetMinimum()) : xRange.GetMinimum();
        double maxX = xRange.IsLogScale() ? MathHelper2.ToLogScale(xRange.GetMaximum()) : xRange.GetMaximum();

        ArrayList rows = new ArrayList();
        // Gives pixels per X data unit. Example: Width 200 over a range of 0 to 100 gives 2.
        double scaleX = bounds.Width / (maxX - minX);
        // Taken over every bubble series in the chart, not only this one, so equal sizes draw
        // equally large across series.
        double maxBubbleSize = GetMaxBubbleSize(seriesCollection);
        int seriesIndex = series.GetIndex();
        SampleCollection samples = series.GetSamples();

        for (int index = 0; index < pointCount; index++)
        {
            DataPoint3 point = samples.GetSample(index);
            // Points with no value or category produce no bubble and no row.
            if (point == null || point.IsValueEmpty() || point.IsCategoryEmpty())
            {
                continue;
            }
            if (point.GetYValue() > maxY || point.GetYValue() < minY || point.GetXValue() > maxX || point.GetXValue() < minX)
            {
                continue;
            }

            // Example: bounds.X 10, scaleX 2, value 25 and minX 0 give an offset of 50. That is
            // pixel 60, or 10 + 200 − 50 = 160 when the axis is reversed.
            double x = (float)scaleX * (point.GetXValue() - minX);
            if (!xRange.IsReversed())
            {
                x = bounds.X + x;
            }
            else
            {
                x = bounds.X + bounds.Width - x;
            }

            double y = baseY;
            double yValue = point.GetYValue();
            // Pixel distance from the base line. Example: baseValue 0, range 0 to 50, Height 100
            // and value 20 give 40, which is subtracted from baseY unless the Y axis is reversed.
            double offsetY = (yValue - baseValue) / (maxY - minY) * bounds.Height;
            Axis xBars = series.GetXErrorBars();
            // Both error-bar sets are anchored at the bubble centre. It is computed here because y
            // itself is only finalized after the bars are drawn.
            PointF barOrigin = new PointF((float)x, baseY);
            if (yRange.IsReversed())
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
            // Custom takes the per-point entry when the list is long enough, otherwise 0. Fixed
            // uses one amount on both sides. Percentage scales the amount by the point's
            // magnitude, for example 10% of X = 50 gives 5. Any other value type leaves both
            // lengths at 0.
            if (xBars != null)
            {
                switch (xBars.GetValueType())
                {
                    case LabelPosition.Custom:
                        plus = xBars.GetPlusValues().Count > index ? xBars.EvaluateValue(xBars.GetPlusValues()[index]) : 0d;
                        minus = xBars.GetMinusValues().Count > index ? xBars.EvaluateValue(xBars.GetMinusValues()[index]) : 0d;
                        break;
                    case LabelPosition.Fixed:
                        plus = xBars.GetAmount();
                        minus = plus;
                        break;
                    case LabelPosition.Percentage:
                        plus = xBars.GetAmount() * Math.Abs(point.GetXValue()) / 100d;
                        minus = plus;
                        break;
                }
                // Converts data units to pixels. Example: 5 over a range of 100 and a width of 200
                // gives 10 px.
                plusLength = (float)(plus / (maxX - minX) * bounds.Width);
                minusLength = (float)(minus / (maxX - minX) * bounds.Width);
                xBars.Draw(barOrigin, plusLength, minusLength);
            }

            Axis yBars = series.GetYErrorBars();
            plus = 0d;
            minus = 0d;
            plusLength = 0f;
            minusLength = 0f;
            if (yBars != null)
            {
                switch (yBars.GetValueType())
                {
                    case LabelPosition.Custom:
                        plus = yBars.GetPlusValues().Count > index ? yBars.EvaluateValue(yBars.GetPlusValues()[index]) : 0d;
                        minus = yBars.GetMinusValues().Count > index ? yBars.EvaluateValue(yBars.GetMinusValues()[index]) : 0d;
                        break;
                    case LabelPosition.Fixed:
                        plus = yBars.GetAmount();
                        minus = plus;
                        break;
                    case LabelPosition.Percentage:
                        plus = yBars.GetAmount() * Math.Abs(point.GetYValue()) / 100d;
                        minus = plus;
                        break;
                }
                // Same conversion as for X, but vertical, so it uses the Y range and
                // bounds.Height.
                plusLength = (float)plus / (float)(maxY - minY) * bounds.Height;
                minusLength = (float)minus / (float)(maxY - minY) * bounds.Height;
                yBars.Draw(barOrigin, plusLength, minusLength);
            }

            if (yRange.IsReversed())
            {
                y += offsetY;
            }
            else
            {
                y -= offsetY;
            }

            PointF center = new PointF((float)x, (float)y);
            float width = 0f;
            // Points whose bubble is rejected (zero size, or negative while negatives are hidden)
            // add no row.
            if (!TryDrawBubble(context, center, series, point, maxBubbleSize, (int)GetRectangleUnit(bounds), ref width))
            {
                continue;
            }
            // Row layout: series index, point index, pixel centre, and the X range used. The drawn
            // diameter is stored on the point itself.
            object[] row = new object[4];
            row[0] = seriesIndex;
            row[1] = index;
            row[2] = center;
            row[3] = xRange;
            point.BubbleWidth = width;
            rows.Add(row);
        }

        context.Restore(state);
        return rows;
    }

    /// <summary>
    /// Draws one bubble and reports its pixel diameter through width. It returns false without
    /// drawing when the size is rejected.
    /// </summary>
    private static bool TryDrawBubble(RenderContext context, PointF center, DataSeries series, DataPoint3 point, double maxBubbleSize, int unit, ref float width)
    {
        double size = point.GetBubbleSize();
        float scale = series.GetBubbleScale() / 100f;
        ClipMode sizeMode = series.GetSizeRepresents();
        bool showNegative = series.ShowsNegativeBubbles();
        // Zero-size bubbles are never drawn, even when negatives are shown.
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
        // In width mode the radius is linear in size, and the largest bubble gets radius unit. In
        // area mode the radius grows with the square root. Example: unit 25, max 100, size 25
        // gives radius 6.25 in width mode and 12.5 in area mode, before the percentage scale is
        // applied.
        if (sizeMode != ClipMode.Area)
        {
            ratio = 2 * unit / maxBubbleSize;
            radius = size * ratio / 2d;
        }
        else
        {
            ratio = Math.PI * Math.Pow(unit, 2d) / maxBubbleSize;
            radius = Math.Sqrt(size * ratio / Math.PI);
        }
        // The series bubble scale is a percentage, so 50 halves the radius.
        radius *= scale;
        RectangleF rect = new RectangleF(center.X - (float)radius, center.Y - (float)radius, 2f * (float)radius, 2f * (float)radius);

        if (point.GetFill().GetFillKind() != FillKind.None)
        {
            // Tests the raw size, not its absolute value. Negative bubbles shown via Math.Abs are
            // therefore filled plain white instead of with the point's fill.
            if (!(point.GetBubbleSize() > 0d))
            {
                using (Brush brush = new SolidBrush(Color.White))
                {
                    context.FillEllipse(brush, rect);
                }
            }
            else
            {
                using (Brush brush = BrushPainter.CreateBrush(point.GetFill(), rect))
                {
                    context.FillEllipse(brush, rect);
                }
            }
        }

        // The outline is drawn whether or not a fill was painted.
        using (Pen pen = PenFactory.CreatePen(point.GetLine()))
        {
            context.DrawEllipse(pen, rect);
        }
        width = rect.Width;
        return true;
    }

    /// <summary>
    /// Finds the largest bubble size across every Bubble or Bubble3D series, scanning all samples
    /// regardless of pointCount. It starts at 0, so negative sizes only count when the series shows
    /// negatives, which takes their absolute value.
    /// </summary>
    private static double GetMaxBubbleSize(SeriesCollection seriesCollection)
    {
        double maxSize = 0d;
        double size = 0d;
        for (int i = 0; i < seriesCollection.Count; i++)
        {
            DataSeries series = seriesCollection.GetSeries(i);
            bool showNegative = series.ShowsNegativeBubbles();
            if (series.GetChartType() != TokenKind.Bubble && series.GetChartType() != TokenKind.Bubble3D)
            {
                continue;
            }
            SampleCollection samples = series.GetSamples();
            for (int j = 0; j < samples.Count; j++)
            {
                DataPoint3 point = samples.GetSample(j);
                if (point == null || point.IsValueEmpty())
                {
                    continue;
                }
                size = point.GetBubbleSize();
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

    internal static float GetRectangleUnit(Rectangle rect)
    {
        RectangleF rectF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        return GetRectangleFUnit(rectF);
    }

    internal static float GetRectangleFUnit(RectangleF rect)
    {
        // One eighth of the shorter side. Example: 400×240 gives 30.
        float side = rect.Width > rect.Height ? rect.Height : rect.Width;
        return side / 8f;
    }

    /// <summary>
    /// Widens the primary X and Y axes so that bubbles at the data extremes fit. The auto flags say
    /// which limits and units may be rewritten. Changed ranges are re-measured for labels.
    /// </summary>
    internal static void DrawSeries(RenderContext context, SeriesCollection seriesCollection, Rectangle bounds, int pointCount, bool autoXMajor, bool autoXMinor, bool autoXMax, bool autoXMin, bool autoYMajor, bool autoYMinor, bool autoYMax, bool autoYMin)
    {
        ChartModel2 chart = seriesCollection.GetSeries(0).GetChart();
        ValueRange xRange = chart.GetPrimaryXRange();
        ValueRange yRange = chart.GetPrimaryYRange();

        double minY = yRange.IsLogScale() ? MathHelper2.ToLogScale(yRange.GetMinimum()) : yRange.GetMinimum();
        double maxY = yRange.IsLogScale() ? MathHelper2.ToLogScale(yRange.GetMaximum()) : yRange.GetMaximum();
        double yUnit = yRange.IsLogScale() ? MathHelper2.ToLogScale(yRange.GetMajorUnit()) : yRange.GetMajorUnit();
        double minX = xRange.IsLogScale() ? MathHelper2.ToLogScale(xRange.GetMinimum()) : xRange.GetMinimum();
        double maxX = xRange.IsLogScale() ? MathHelper2.ToLogScale(xRange.GetMaximum()) : xRange.GetMaximum();
        double xUnit = xRange.IsLogScale() ? MathHelper2.ToLogScale(xRange.GetMajorUnit()) : xRange.GetMajorUnit();

        // Starting value used when no point supplies data bounds: half the axis span.
        double maxDataX = (maxX - minX) / 2d;
        double minDataX = maxDataX;
        double maxDataY = (maxY - minY) / 2d;
        double minDataY = maxDataY;
        ComputeDataBounds(seriesCollection, pointCount, ref maxDataX, ref minDataX, ref maxDataY, ref minDataY);
        double unit = GetRectangleUnit(bounds);
        // The bubble unit converted from pixels into data units. Example: unit 30, span 100 and
        // width 400 give a margin of 7.5.
        double marginX = unit * (maxX - minX) / bounds.Width;
        double marginY = unit * (maxY - minY) / bounds.Height;

        // Y adjustments are skipped entirely on log scale.
        if (!yRange.IsLogScale())
        {
            ArrayList yTicks = yRange.TickValues;
            bool yChanged = false;
            // Extends the minimum by one major unit when the padded data reaches it. The new tick
            // is appended because the smallest value stays last. The margin is recomputed since
            // the span changed.
            if (autoYMin && minDataY - marginY <= minY)
            {
                minY = MathHelper2.Subtract(minY, yUnit);
                yTicks.Add(minY);
                marginY = unit * (maxY - minY) / bounds.Height;
                yChanged = true;
            }
            if (autoYMax && maxDataY + marginY >= maxY)
            {
                maxY = MathHelper2.Add(maxY, yUnit);
                yTicks.Insert(0, maxY);
                marginY = unit * (maxY - minY) / bounds.Height;
                yChanged = true;
            }
            // With more than 11 ticks, the unit is doubled and the ticks rebuilt, but only if the
            // padded data sits within 0.35 of a major unit of the outer tick.
            if (autoYMajor && yRange.TickValues.Count > 11)
            {
                double threshold = yUnit * 0.35;
                if (minDataY - marginY - (double)yTicks[yTicks.Count - 1] < threshold || (double)yTicks[0] - (maxDataY + marginY) < threshold)
                {
                    yChanged = true;
                    yUnit *= 2d;
                    double top = (double)yTicks[0];
                    double bottom = (double)yTicks[yTicks.Count - 1];
                    double step = yUnit;
                    int digits = MathHelper2.GetDecimalDigits(step);
                    yTicks.Clear();
                    // Mode 1 steps down from the top, mode 2 steps up from the bottom, and mode 3
                    // builds outward from zero so that 0 stays a tick.
                    int mode = GetAxisExtendMode(autoYMax, autoYMin, top, bottom);
                    if (mode == 1)
                    {
                        double value = top;
                        // Stops at the first tick at or below bottom, so the range stays covered.
                        // Example: top 10, bottom 0, step 4 gives 10, 6, 2, −2.
                        while (value > bottom || MathHelper2.Subtract(bottom, value) < step)
                        {
                            value = MathHelper2.Round(value, digits);
                            yTicks.Add(value);
                            value -= step;
                        }
                    }
                    else if (mode == 2)
                    {
                        double value = bottom;
                        while (value <= top || MathHelper2.Subtract(value, top) < step)
                        {
                            value = MathHelper2.Round(value, digits);
                            yTicks.Add(value);
                            value += step;
                        }
                        yTicks.Reverse();
                    }
                    else
                    {
                        // Example: top 10, bottom −5, step 4 gives 0, 4, 8, 12, reversed to 12, 8,
                        // 4, 0, followed by −4 and −8.
                        double value = 0d;
                        while (value <= top || MathHelper2.Subtract(value, top) < step)
                        {
                            value = MathHelper2.Round(value, digits);
                            yTicks.Add(value);
                            value += step;
                        }
                        yTicks.Reverse();
                        value = -step;
                        while (value > bottom || MathHelper2.Subtract(bottom, value) < step)
                        {
                            value = MathHelper2.Round(value, digits);
                            yTicks.Add(value);
                            value -= step;
                        }
                    }
                }
            }
            if (yChanged)
            {
                // Limits are only written back when at least two ticks remain. Labels are still
                // re-measured when the range changed.
                if (yTicks.Count >= 2)
                {
                    if (autoYMax)
                    {
                        yRange.SetMaximum((double)yTicks[0]);
                    }
                    if (autoYMin)
                    {
                        yRange.SetMinimum((double)yTicks[yTicks.Count - 1]);
                    }
                    if (autoYMajor)
                    {
                        yRange.SetMajorUnit(yUnit);
                    }
                    if (autoYMinor)
                    {
                        yRange.SetMinorUnit(yUnit / 5d);
                    }
                }
                LabelLayout2.MeasureRadarLabels(context, yRange, seriesCollection.GetSeries(0), false);
            }
        }

        // A log-scale X axis gets no adjustment at all.
        if (xRange.IsLogScale())
        {
            return;
        }

        ArrayList xTicks = xRange.TickValues;
        bool xChanged = false;
        if (autoXMin && minDataX - marginX <= minX)
        {
            minX = MathHelper2.Subtract(minX, xUnit);
            xTicks.Add(minX);
            marginX = unit * (maxX - minX) / bounds.Width;
            xChanged = true;
        }
        if (autoXMax && maxDataX + marginX >= maxX)
        {
            maxX = MathHelper2.Add(maxX, xUnit);
            xTicks.Insert(0, maxX);
            marginX = unit * (maxX - minX) / bounds.Width;
            xChanged = true;
        }
        if (autoXMin)
        {
            int digits = MathHelper2.GetDecimalDigits(xUnit);
            // Takes the share of the distance from the padded data maximum down to the axis
            // minimum that the padded data spans. Above about 95.2%, one more major unit is added
            // below. Example: padded max 100, axis min 0, and a padded min of 4 gives 0.96, which
            // triggers the extension.
            if ((minDataX - marginX - (maxDataX + marginX)) / (minX - (maxDataX + marginX)) > 0.9523809523809523)
            {
                double value = MathHelper2.Round(minX - xUnit, digits);
                xTicks.Add(value);
                minX = value;
                marginX = unit * (maxX - minX) / bounds.Width;
                xChanged = true;
            }
        }
        if (autoXMax)
        {
            int digits = MathHelper2.GetDecimalDigits(xUnit);
            // Mirror of the check above, but for the top of the axis.
            if ((maxDataX + marginX - (minDataX - marginX)) / (maxX - (minDataX - marginX)) > 0.9523809523809523)
            {
                double value = MathHelper2.Round(maxX + xUnit, digits);
                xTicks.Insert(0, value);
                maxX = value;
                marginX = unit * (maxX - minX) / bounds.Width;
                xChanged = true;
            }
        }
        // Unlike the Y axis, X ticks are rebuilt whenever there are more than 11, with no gap
        // test.
        if (autoXMajor && xTicks.Count > 11)
        {
            xChanged = true;
            xUnit *= 2d;
            double first = (double)xTicks[0];
            double last = (double)xTicks[xTicks.Count - 1];
            double step = xUnit;
            int digits = MathHelper2.GetDecimalDigits(step);
            xTicks.Clear();
            int mode = GetAxisExtendMode(autoXMax, autoXMin, first, last);
            if (mode == 1)
            {
                double value = first;
                while (value > last || MathHelper2.Subtract(last, value) < step)
                {
                    value = MathHelper2.Round(value, digits);
                    xTicks.Add(value);
                    value -= step;
                }
            }
            else if (mode == 2)
            {
                double value = last;
                while (value <= first || MathHelper2.Subtract(value, first) < step)
                {
                    value = MathHelper2.Round(value, digits);
                    xTicks.Add(value);
                    value += step;
                }
                xTicks.Reverse();
            }
            else
            {
                double value = 0d;
                while (value <= first || MathHelper2.Subtract(value, first) < step)
                {
                    value = MathHelper2.Round(value, digits);
                    xTicks.Add(value);
                    value += step;
                }
                xTicks.Reverse();
                value = -step;
                while (value > last || MathHelper2.Subtract(last, value) < step)
                {
                    value = MathHelper2.Round(value, digits);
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
                    xRange.SetMaximum((double)xTicks[0]);
                }
                if (autoXMin)
                {
                    xRange.SetMinimum((double)xTicks[xTicks.Count - 1]);
                }
                if (autoXMajor)
                {
                    xRange.SetMajorUnit(xUnit);
                }
                if (autoXMinor)
                {
                    xRange.SetMinorUnit(xUnit / 5d);
                }
            }
            LabelLayout2.MeasureLayout(context, xRange, bounds, pointCount, false, seriesCollection.GetSeries(0));
        }
    }

    /// <summary>
    /// When both limits are automatic, the result is 3 unless one end is already zero. A zero
    /// minimum wins over a zero maximum. Only-min-auto anchors at the fixed top (mode 1). Every
    /// other combination anchors at the bottom (mode 2).
    /// </summary>
    private static int GetAxisExtendMode(bool autoMax, bool autoMin, double max, double min)
    {
        if (autoMax && autoMin)
        {
            int mode = 3;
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
            return 1;
        }
        return 2;
    }

    /// <summary>
    /// Writes data extremes into the ref arguments, but only once a qualifying point exists.
    /// Otherwise the caller's starting values remain.
    /// </summary>
    private static void ComputeDataBounds(SeriesCollection seriesCollection, int pointCount, ref double maxX, ref double minX, ref double maxY, ref double minY)
    {
        bool hasX = false;
        bool hasY = false;
        for (int i = 0; i < seriesCollection.Count; i++)
        {
            SampleCollection samples = seriesCollection.GetSeries(i).GetSamples();
            for (int j = 0; j < pointCount; j++)
            {
                DataPoint3 point = samples.GetSample(j);
                // X bounds include points whose value is empty but whose category is set. Y bounds
                // need a non-empty value.
                if (point != null && !point.IsCategoryEmpty())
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
                if (point == null || point.IsValueEmpty())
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
