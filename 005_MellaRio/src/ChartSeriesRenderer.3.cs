/*
 * Places bubble chart points in plot-area pixels and widens the primary axes so the bubbles fit.
 * CollectDataLabels maps each point that lies inside the axis ranges to a pixel position, in log
 * space where an axis is logarithmic. It hands each point's center and error lengths to the
 * series' error-bar series, then builds its bubble outline with TryCreateBubble. Bubble radii are
 * scaled against the largest bubble size of all bubble series and a cell size of one eighth of the
 * plot's shorter side. DrawSeriesLine finds the data extent with GetDataBounds and extends an auto
 * minimum or maximum by one major unit when the data plus a one-cell margin reaches it. When too
 * many ticks result, it doubles the major unit and rebuilds the ticks from an origin chosen by
 * GetTickOrigin. The tick lists are treated as descending, with the largest value at index 0 and
 * the smallest last.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Lays out bubble chart points and adjusts the ranges of their axes.
/// </summary>
internal struct ChartSeriesRenderer {

    /// <summary>
    /// Computes the bubbles and error bars of a series and collects the placed points.
    /// </summary>
    /// <param name="context">The render context.</param>
    /// <param name="series">The series to lay out.</param>
    /// <param name="bounds">The plot area.</param>
    /// <param name="baseline">The vertical position of the crossing value.</param>
    /// <param name="crossValue">The value where the axes cross.</param>
    /// <param name="pointCount">The number of points to lay out.</param>
    /// <returns>Entries holding the series index, point index, center and horizontal axis.</returns>
    internal static ArrayList CollectDataLabels(RenderContext context, DataSeries2 series, Rectangle bounds, float baseline,
                double crossValue, int pointCount) {
        // The clip to the plot area covers the whole loop, including the white fills
        // TryCreateBubble may draw directly; the state is restored once after the loop, since
        // skipped points only continue.
        GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(bounds);
        ChartArea area = series.GetChartArea();
        AxisRange xAxis;
        AxisRange yAxis;
        // A series in any group other than the primary one is laid out against the secondary axes.
        if (series.GetAxisGroup() != AxisKind.Primary) {
            xAxis = area.GetSecondaryXAxis();
            yAxis = area.GetSecondaryYAxis();
        }
        else {
            xAxis = area.GetPrimaryXAxis();
            yAxis = area.GetPrimaryYAxis();
        }
        LayoutEngine layout = area.GetLayout();

        // On a logarithmic axis the minimum, maximum and crossing value are converted with
        // LogValue, so the span and baseline arithmetic below works in log space.
        double yMin = yAxis.IsLogarithmic() ? yAxis.LogValue(yAxis.GetMinimum()) : yAxis.GetMinimum();
        double yMax = yAxis.IsLogarithmic() ? yAxis.LogValue(yAxis.GetMaximum()) : yAxis.GetMaximum();
        if (yAxis.IsLogarithmic()) {
            crossValue = yAxis.LogValue(crossValue);
        }
        double xMin = xAxis.IsLogarithmic() ? xAxis.LogValue(xAxis.GetMinimum()) : xAxis.GetMinimum();
        double xMax = xAxis.IsLogarithmic() ? xAxis.LogValue(xAxis.GetMaximum()) : xAxis.GetMaximum();

        ArrayList result = new ArrayList();
        // Pixels per x unit. Example: width 400 and x range 0 to 20 give 20 px per unit, so x = 5
        // lands at bounds.X + 100, or at bounds.X + 300 on a reversed axis.
        double xScale = bounds.Width / (xMax - xMin);
        // Computed once for all bubble series, so bubbles in different series share one size
        // scale.
        double maxBubbleSize = GetMaxBubbleSize(layout, yMin, yMax, xMin, xMax);
        int seriesIndex = series.GetIndex();
        ValueList points = series.GetPoints();
        // The loop is bounded by the pointCount argument, not by the number of points in the list.
        for (int index = 0; index < pointCount; index++) {
            DataPoint2 point = points.GetPoint(index);
            // Points that are null, empty, without X, or outside either axis range get no error
            // bars, no bubble and no result entry.
            if (point == null || point.IsEmpty() || point.IsXEmpty()) {
                continue;
            }
            if (point.GetYValue() > yMax || point.GetYValue() < yMin) {
                continue;
            }
            if (point.GetXValue() > xMax || point.GetXValue() < xMin) {
                continue;
            }

            double position = (float)xScale * (point.GetXValue() - xMin);
            if (!xAxis.IsReversed()) {
                position = bounds.X + position;
            }
            else {
                position = bounds.X + bounds.Width - position;
            }

            // Signed distance from the baseline as a share of the y span. Example: y from 0 to
            // 100, height 200 and crossing at 0 give y = 25 an offset of 50, so the center sits 50
            // px above the baseline, or below it on a reversed axis.
            double offset = (point.GetYValue() - crossValue) / (yMax - yMin) * bounds.Height;
            PointF center = new PointF((float)position, baseline);
            if (yAxis.IsReversed()) {
                center.Y += (float)offset;
            }
            else {
                center.Y -= (float)offset;
            }

            double plus = 0d;
            double minus = 0d;
            float plusLength = 0f;
            float minusLength = 0f;
            // Custom reads per-point plus and minus values by point index and uses 0 when a list
            // is shorter. FixedValue uses the Opacity value for both sides. Percentage takes that
            // value as a percent of |x|; for example, 10 and x = -30 give 3 each way. Other kinds
            // leave both at 0, but AddPoint is still called.
            PlotSeries xErrorBar = series.GetXErrorBar();
            if (xErrorBar != null) {
                switch (xErrorBar.Kind()) {
                    case LabelPosition2.Custom:
                        plus = xErrorBar.Labels().Count > index ? xErrorBar.ConvertToDouble(xErrorBar.Labels()[index]) : 0d;
                        minus = xErrorBar.MinusLabels().Count > index ? xErrorBar.ConvertToDouble(xErrorBar.MinusLabels()[index]) : 0d;
                        break;
                    case LabelPosition2.FixedValue:
                        plus = xErrorBar.Opacity();
                        minus = plus;
                        break;
                    case LabelPosition2.Percentage:
                        plus = xErrorBar.Opacity() * Math.Abs(point.GetXValue()) / 100d;
                        minus = plus;
                        break;
                }
                // Error values are turned into pixels with the same span-to-width ratio as
                // positions: 3 units over a span of 20 and a width of 400 give 60 px.
                plusLength = (float)(plus / (xMax - xMin) * bounds.Width);
                minusLength = (float)(minus / (xMax - xMin) * bounds.Width);
                xErrorBar.AddPoint(center, plusLength, minusLength);
            }

            // Reset so that a missing or unmatched y error bar does not reuse the x values.
            plus = 0d;
            minus = 0d;
            plusLength = 0f;
            minusLength = 0f;
            PlotSeries yErrorBar = series.GetYErrorBar();
            if (yErrorBar != null) {
                switch (yErrorBar.Kind()) {
                    case LabelPosition2.Custom:
                        plus = yErrorBar.Labels().Count > index ? yErrorBar.ConvertToDouble(yErrorBar.Labels()[index]) : 0d;
                        minus = yErrorBar.MinusLabels().Count > index ? yErrorBar.ConvertToDouble(yErrorBar.MinusLabels()[index]) : 0d;
                        break;
                    case LabelPosition2.FixedValue:
                        plus = yErrorBar.Opacity();
                        minus = plus;
                        break;
                    case LabelPosition2.Percentage:
                        plus = yErrorBar.Opacity() * Math.Abs(point.GetYValue()) / 100d;
                        minus = plus;
                        break;
                }
                // The same conversion against the y span and plot height, done in float
                // arithmetic.
                plusLength = (float)plus / (float)(yMax - yMin) * bounds.Height;
                minusLength = (float)minus / (float)(yMax - yMin) * bounds.Height;
                yErrorBar.AddPoint(center, plusLength, minusLength);
            }

            // Recomputes the vertical center in double precision from the same offset, so the
            // bubble and the result entry use this value rather than the float one given to the
            // error bars.
            double centerY = baseline;
            if (yAxis.IsReversed()) {
                centerY += offset;
            }
            else {
                centerY -= offset;
            }
            PointF bubbleCenter = new PointF((float)position, (float)centerY);
            float diameter = 0f;
            // The cell size is truncated to an integer. A point whose bubble is rejected is left
            // out of the result, although its error bars were already added.
            if (!TryCreateBubble(context, bubbleCenter, series, point, maxBubbleSize, (int)GetCellSize(bounds), ref diameter)) {
                continue;
            }
            // Each entry holds the series index, the point index, the bubble center as a PointF
            // and the x axis, in that order; the rounded diameter is also stored on the point.
            object[] entry = new object[4];
            entry[0] = seriesIndex;
            entry[1] = index;
            entry[2] = bubbleCenter;
            entry[3] = xAxis;
            point.BubbleDiameter = diameter;
            result.Add(entry);
        }
        context.Restore(state);
        return result;
    }

    /// <summary>
    /// Builds the bubble outline of a point.
    /// </summary>
    /// <returns>True if the point gets a bubble.</returns>
    private static bool TryCreateBubble(RenderContext context, PointF center, DataSeries2 series, DataPoint2 point, double maxSize, int cellSize, ref float
                diameter) {
        // Zero size never gets a bubble. A negative size is turned positive when the series shows
        // negative bubbles, and is rejected otherwise.
        double size = point.GetSize();
        float scale = series.GetBubbleScale() / 100f;
        MarkerShape sizeMode = series.GetSizeRepresents();
        bool showNegative = series.ShowNegativeBubbles();
        if (size == 0d) {
            return false;
        }
        if (showNegative) {
            size = Math.Abs(size);
        }
        else if (size < 0d) {
            return false;
        }

        double radius;
        double factor;
        // Non-Area mode makes the diameter proportional to size, so the largest size gets radius
        // cellSize: cellSize 50, maxSize 10 and size 5 give factor 10 and radius 25. Area mode
        // makes the area proportional instead: factor 250π gives radius √1250 ≈ 35.4. The series
        // bubble scale is a percentage, so 150 multiplies the radius by 1.5.
        if (sizeMode != MarkerShape.Area) {
            factor = 2 * cellSize / maxSize;
            radius = size * factor / 2d;
        }
        else {
            factor = Math.PI * Math.Pow(cellSize, 2d) / maxSize;
            radius = Math.Sqrt(size * factor / Math.PI);
        }
        radius *= scale;

        // Only width and height are rounded; the corner stays at the exact center minus the
        // radius. The reported diameter is this rounded width.
        RectangleF rect = new RectangleF(center.X - (float)radius, center.Y - (float)radius, (float)MathHelper.Round(2f * (float)radius), (float)MathHelper.Round(2f * (float)radius));
        GraphicsPath path = new GraphicsPath();
        path.AddEllipse(rect);
        // A positive original size sets the ellipse as the point's fill path. A negative size,
        // which only reaches here when negatives are shown, is filled white directly on the
        // context. The border path is set in both cases.
        if (point.GetFillFormat().GetFillType() != FillType.None) {
            if (point.GetSize() > 0d) {
                point.GetFillFormat().SetFillPath(path);
            }
            else {
                context.FillEllipse(new SolidBrush(Color.White), rect);
            }
        }
        point.GetBorderFormat().SetPath(path);
        diameter = rect.Width;
        return true;
    }

    /// <summary>
    /// Gets the largest bubble size of all bubble series.
    /// </summary>
    /// <returns>The largest bubble size.</returns>
    private static double GetMaxBubbleSize(LayoutEngine layout, double yMin, double yMax, double xMin, double xMax) {
        // Only Bubble and Bubble3D series count, and all their points are scanned, not just
        // pointCount. Negative sizes count by magnitude only in series that show negative bubbles.
        // The result is 0 when no size exceeds 0.
        double maxSize = 0d;
        for (int seriesIndex = 0; seriesIndex < layout.Count; seriesIndex++) {
            DataSeries2 series = layout.GetSeries(seriesIndex);
            bool showNegative = series.ShowNegativeBubbles();
            if (series.GetChartType() != ElementKind2.Bubble && series.GetChartType() != ElementKind2.Bubble3D) {
                continue;
            }
            ValueList points = series.GetPoints();
            for (int index = 0; index < points.Count; index++) {
                DataPoint2 point = points.GetPoint(index);
                if (point == null || point.IsEmpty()) {
                    continue;
                }
                double size = point.GetSize();
                if (showNegative) {
                    size = Math.Abs(size);
                }
                if (maxSize < size) {
                    maxSize = size;
                }
            }
        }
        return maxSize;
    }

    /// <summary>
    /// One cell is one eighth of the shorter side of the plot area; for example, 400 by 240 gives
    /// 30.
    /// </summary>
    internal static float GetCellSize(Rectangle rect) {
        RectangleF bounds = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        return GetMinorDimensionUnit(bounds);
    }

    internal static float GetMinorDimensionUnit(RectangleF rect) {
        float side = rect.Width > rect.Height ? rect.Height : rect.Width;
        return side / 8f;
    }

    /// <summary>
    /// Widens the primary axes and their tick steps so that all points fit.
    /// </summary>
    internal static void DrawSeriesLine(RenderContext context, LayoutEngine layout, Rectangle bounds, int pointCount, bool autoMajorX, bool autoMinorX,
                bool autoMaxX, bool autoMinX, bool autoMajorY, bool autoMinorY, bool autoMaxY, bool autoMinY) {
        // Works only on the primary axes of the chart area of the first series.
        ChartArea area = layout.GetSeries(0).GetChartArea();
        AxisRange xAxis = area.GetPrimaryXAxis();
        AxisRange yAxis = area.GetPrimaryYAxis();
        double yMin = yAxis.GetMinimum();
        double yMax = yAxis.GetMaximum();
        double yUnit = yAxis.GetMajorUnit();
        double xMin = xAxis.GetMinimum();
        double xMax = xAxis.GetMaximum();
        double xUnit = xAxis.GetMajorUnit();
        // If GetDataBounds finds no point with an X or Y value, these half-span values are what
        // the edge tests below compare against.
        double dataMaxX = (xMax - xMin) / 2d;
        double dataMinX = dataMaxX;
        double dataMaxY = (yMax - yMin) / 2d;
        double dataMinY = dataMaxY;
        GetDataBounds(layout, pointCount, ref dataMaxX, ref dataMinX, ref dataMaxY, ref dataMinY);
        double cell = GetCellSize(bounds);
        // One cell expressed in axis units. Example: cell 30, y span 100 and height 240 give a
        // margin of 12.5.
        double marginX = cell * (xMax - xMin) / bounds.Width;
        double marginY = cell * (yMax - yMin) / bounds.Height;

        if (!yAxis.IsLogarithmic()) {
            ArrayList yTicks = yAxis.TickValues;
            bool yChanged = false;
            // Extends the minimum by one major unit and appends it as the new last tick. The
            // margin is recomputed for the wider span before the maximum test; each edge moves at
            // most one unit per call.
            if (autoMinY && dataMinY - marginY <= yMin) {
                yMin = MathHelper.Subtract(yMin, yUnit);
                yTicks.Add(yMin);
                marginY = cell * (yMax - yMin) / bounds.Height;
                yChanged = true;
            }
            if (autoMaxY && dataMaxY + marginY >= yMax) {
                yMax = MathHelper.Add(yMax, yUnit);
                yTicks.Insert(0, yMax);
                marginY = cell * (yMax - yMin) / bounds.Height;
                yChanged = true;
            }
            // With more than 11 ticks and the padded data within 0.35 of a unit of either end
            // tick, the unit is doubled and the ticks are rebuilt between the current end ticks.
            if (autoMajorY && yTicks.Count > 11) {
                double threshold = yUnit * 0.35;
                if (dataMinY - marginY - (double)yTicks[yTicks.Count - 1] < threshold
                    || (double)yTicks[0] - (dataMaxY + marginY) < threshold) {
                    yChanged = true;
                    yUnit *= 2d;
                    double top = (double)yTicks[0];
                    double bottom = (double)yTicks[yTicks.Count - 1];
                    double step = yUnit;
                    int decimals = MathHelper.GetDecimalPlaces(step);
                    yTicks.Clear();
                    int origin = GetTickOrigin(autoMaxY, autoMinY, top, bottom);
                    // Counts down from top and stops after the first tick at or below bottom. For
                    // example, top 100, bottom -10 and step 20 give 100 down to -20.
                    if (origin == 1) {
                        double value = top;
                        while (value > bottom || MathHelper.Subtract(bottom, value) < step) {
                            value = MathHelper.Round(value, decimals);
                            yTicks.Add(value);
                            value -= step;
                        }
                    }
                    else if (origin == 2) {
                        double value = bottom;
                        while (value <= top || MathHelper.Subtract(value, top) < step) {
                            value = MathHelper.Round(value, decimals);
                            yTicks.Add(value);
                            value += step;
                        }
                        yTicks.Reverse();
                    }
                    else {
                        double value = 0d;
                        while (value <= top || MathHelper.Subtract(value, top) < step) {
                            value = MathHelper.Round(value, decimals);
                            yTicks.Add(value);
                            value += step;
                        }
                        yTicks.Reverse();
                        value = -step;
                        while (value > bottom || MathHelper.Subtract(bottom, value) < step) {
                            value = MathHelper.Round(value, decimals);
                            yTicks.Add(value);
                            value -= step;
                        }
                    }
                }
            }
            // Values are written back only when at least two ticks exist, and only for the
            // properties under automatic control; the minor unit becomes one fifth of the major
            // unit. Labels are re-measured whenever anything changed.
            if (yChanged) {
                if (yTicks.Count >= 2) {
                    if (autoMaxY) {
                        yAxis.SetMaximum((double)yTicks[0]);
                    }
                    if (autoMinY) {
                        yAxis.SetMinimum((double)yTicks[yTicks.Count - 1]);
                    }
                    if (autoMajorY) {
                        yAxis.SetMajorUnit(yUnit);
                    }
                    if (autoMinorY) {
                        yAxis.SetMinorUnit(yUnit / 5d);
                    }
                }
                GridRenderer.MeasureRadialLabels(context, yAxis, layout.GetSeries(0), false);
            }
        }

        // A logarithmic x axis stops here; the y axis has already been handled.
        if (xAxis.IsLogarithmic()) {
            return;
        }
        ArrayList xTicks = xAxis.TickValues;
        bool xChanged = false;
        if (autoMinX && dataMinX - marginX <= xMin) {
            xMin = MathHelper.Subtract(xMin, xUnit);
            xTicks.Add(xMin);
            marginX = cell * (xMax - xMin) / bounds.Width;
            xChanged = true;
        }
        if (autoMaxX && dataMaxX + marginX >= xMax) {
            xMax = MathHelper.Add(xMax, xUnit);
            xTicks.Insert(0, xMax);
            marginX = cell * (xMax - xMin) / bounds.Width;
            xChanged = true;
        }
        // A second extension of the x minimum. The padded data width is divided by the distance
        // from the axis minimum to the padded data maximum, and a ratio near 1 means the data
        // crowds the minimum. Example: xMin 0, data 1.5 to 20 and margin 1 give 20.5 / 21 ≈ 0.976,
        // which passes the test.
        if (autoMinX) {
            int decimals = MathHelper.GetDecimalPlaces(xUnit);
            if ((dataMinX - marginX - (dataMaxX + marginX)) / (xMin - (dataMaxX + marginX)) > 0.9523809523809523) {
                double value = MathHelper.Round(xMin - xUnit, decimals);
                xTicks.Add(value);
                xMin = value;
                marginX = cell * (xMax - xMin) / bounds.Width;
                xChanged = true;
            }
        }
        // The same ratio test mirrored toward the maximum, inserting the new top tick at index 0.
        if (autoMaxX) {
            int decimals = MathHelper.GetDecimalPlaces(xUnit);
            if ((dataMaxX + marginX - (dataMinX - marginX)) / (xMax - (dataMinX - marginX)) > 0.9523809523809523) {
                double value = MathHelper.Round(xMax + xUnit, decimals);
                xTicks.Insert(0, value);
                xMax = value;
                marginX = cell * (xMax - xMin) / bounds.Width;
                xChanged = true;
            }
        }
        // Unlike the y axis, the x unit is doubled whenever more than 11 ticks exist, with no test
        // of how close the data is to the ends.
        if (autoMajorX && xTicks.Count > 11) {
            xChanged = true;
            xUnit *= 2d;
            double top = (double)xTicks[0];
            double bottom = (double)xTicks[xTicks.Count - 1];
            double step = xUnit;
            int decimals = MathHelper.GetDecimalPlaces(step);
            xTicks.Clear();
            int origin = GetTickOrigin(autoMaxX, autoMinX, top, bottom);
            if (origin == 1) {
                double value = top;
                while (value > bottom || MathHelper.Subtract(bottom, value) < step) {
                    value = MathHelper.Round(value, decimals);
                    xTicks.Add(value);
                    value -= step;
                }
            }
            else if (origin == 2) {
                double value = bottom;
                while (value <= top || MathHelper.Subtract(value, top) < step) {
                    value = MathHelper.Round(value, decimals);
                    xTicks.Add(value);
                    value += step;
                }
                xTicks.Reverse();
            }
            else {
                double value = 0d;
                while (value <= top || MathHelper.Subtract(value, top) < step) {
                    value = MathHelper.Round(value, decimals);
                    xTicks.Add(value);
                    value += step;
                }
                xTicks.Reverse();
                value = -step;
                while (value > bottom || MathHelper.Subtract(bottom, value) < step) {
                    value = MathHelper.Round(value, decimals);
                    xTicks.Add(value);
                    value -= step;
                }
            }
        }
        // When no x change was made, nothing is written back and the layout is not re-measured.
        if (!xChanged) {
            return;
        }
        if (xTicks.Count >= 2) {
            if (autoMaxX) {
                xAxis.SetMaximum((double)xTicks[0]);
            }
            if (autoMinX) {
                xAxis.SetMinimum((double)xTicks[xTicks.Count - 1]);
            }
            if (autoMajorX) {
                xAxis.SetMajorUnit(xUnit);
            }
            if (autoMinorX) {
                xAxis.SetMinorUnit(xUnit / 5d);
            }
        }
        GridRenderer.MeasureLayout(context, xAxis, bounds, bounds, pointCount, false, layout.GetSeries(0));
    }

    /// <summary>
    /// Chooses where tick generation starts: 1 from the maximum, 2 from the minimum, 3 from zero.
    /// </summary>
    private static int GetTickOrigin(bool autoMaximum, bool autoMinimum, double maximum, double minimum) {
        // With both ends automatic, generation starts from an end that is zero, otherwise from
        // zero itself. When only the minimum is automatic, it starts from the maximum; in every
        // other case it starts from the minimum.
        if (autoMaximum && autoMinimum) {
            if (minimum == 0d) {
                return 2;
            }
            if (maximum == 0d) {
                return 1;
            }
            return 3;
        }
        if (!autoMaximum && autoMinimum) {
            return 1;
        }
        return 2;
    }

    /// <summary>
    /// Gets the value range of the points of all series.
    /// </summary>
    private static void GetDataBounds(LayoutEngine layout, int pointCount, ref double maxX, ref double minX, ref double maxY, ref double minY) {
        // X extent comes from points with an X value and Y extent from non-empty points, tracked
        // separately. The first point found replaces the incoming value instead of being compared
        // with it, so values passed in survive only when no point qualifies. Every series is read
        // up to pointCount.
        bool hasX = false;
        bool hasY = false;
        for (int seriesIndex = 0; seriesIndex < layout.Count; seriesIndex++) {
            ValueList points = layout.GetSeries(seriesIndex).GetPoints();
            for (int index = 0; index < pointCount; index++) {
                DataPoint2 point = points.GetPoint(index);
                if (point != null && !point.IsXEmpty()) {
                    if (!hasX) {
                        maxX = point.GetXValue();
                        minX = maxX;
                        hasX = true;
                    }
                    else {
                        if (point.GetXValue() > maxX) {
                            maxX = point.GetXValue();
                        }
                        if (point.GetXValue() < minX) {
                            minX = point.GetXValue();
                        }
                    }
                }
                if (point != null && !point.IsEmpty()) {
                    if (!hasY) {
                        maxY = point.GetYValue();
                        minY = maxY;
                        hasY = true;
                    }
                    else {
                        if (point.GetYValue() > maxY) {
                            maxY = point.GetYValue();
                        }
                        if (point.GetYValue() < minY) {
                            minY = point.GetYValue();
                        }
                    }
                }
            }
        }
    }
}
