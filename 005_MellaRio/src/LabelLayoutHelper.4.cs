/*
 * Lays out one line-type chart series on its category and value axes. It computes each point's
 * pixel position, then draws that series' segments, drop lines, error bars and markers, plus the
 * high-low lines and up/down bars, and returns label placement entries for RenderLabels.
 * LayoutPoints makes one pass per related line series to build a run of positions indexed by
 * point. A second pass per category compares those runs to find the high/low and open/close
 * values. FitWithinBounds clips a segment to the plot rectangle with a margin, and each label
 * entry is an object array of series index, point index, location and category axis.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayoutHelper
{
    /// <summary>
    /// Returns a list of object[] { series index, point index, location, category axis } for the
    /// given series only; a date category axis hands the work to the other overload, with baseValue
    /// narrowed to float.
    /// </summary>
    internal static ArrayList LayoutPoints(RenderContext context, DataSeries series, Rectangle bounds, float baseline, double baseValue, int pointCount)
    {
        ArrayList labels = new ArrayList();
        ChartModel chart = series.GetChart();
        // Only Line and LineMarkers series on the same axis group are collected, because only they
        // take part in the high-low and up/down bar comparisons.
        ElementKind2[] kinds = new ElementKind2[2];
        kinds[0] = ElementKind2.Line;
        kinds[1] = ElementKind2.LineMarkers;
        AxisKind axisKind = series.GetAxisKind();

        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        // Any axis kind other than Secondary uses the primary axis pair.
        if (axisKind != AxisKind.Secondary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }

        if (categoryAxis.GetAxisType() == Orientation3.Date)
        {
            return LayoutPoints(context, series, bounds, baseline, (float)baseValue);
        }

        SeriesCollection allSeries = chart.GetSeries();
        float gapRatio = series.GetGapWidth() / 100f;
        // On a logarithmic axis the axis bounds and baseValue are all turned into log10 units
        // before the pixel scale is computed.
        double maximum = valueAxis.IsLogarithmic() ? MathUtil.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double minimum = valueAxis.IsLogarithmic() ? MathUtil.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        if (valueAxis.IsLogarithmic())
        {
            baseValue = MathUtil.Log10(baseValue);
        }

        bool drawDropLines = series.HasDropLines();
        TextStyle dropLineStyle = series.GetDropLineStyle();
        TextStyle highLowStyle = series.GetHighLowLineStyle();
        TextShape upBar = series.GetUpBar();
        TextShape downBar = series.GetDownBar();

        // An explicit category axis maximum replaces the point count, truncated to int.
        int categoryCount = pointCount;
        if (categoryAxis.HasMaximum)
        {
            categoryCount = (int)categoryAxis.GetMaximum();
        }

        // Centered points sit in the middle of each of categoryCount slots, while edge-aligned
        // points need only categoryCount - 1 gaps; one category would give zero gaps, so it is
        // clamped to 1 to avoid dividing by zero. For width 400 and 5 categories, point 0 lands at
        // x 41 when centered (slotWidth 80) and at x 1 otherwise (slotWidth 100).
        bool centered = categoryAxis.IsBetweenTickMarks() || chart.IsCenteredOnCategories();
        int slots;
        if (centered)
        {
            slots = categoryCount;
        }
        else
        {
            slots = categoryCount - 1;
            if (slots == 0)
            {
                slots = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slots;
        ArrayList runs = new ArrayList();
        ArrayList ownPoints = new ArrayList();
        IList related = allSeries.SelectByKind(axisKind, kinds);

        // When the chart is in single-series mode, or the series has neither up/down bars nor
        // high-low lines, other series are skipped because they only feed those comparisons.
        for (int seriesIndex = 0; seriesIndex < related.Count; seriesIndex++)
        {
            DataSeries current = (DataSeries)related[seriesIndex];
            if (chart.IsSingleSeriesMode() && !current.Equals(series))
            {
                continue;
            }
            if (!series.HasUpDownBars() && !series.HasHighLowLines() && !current.Equals(series))
            {
                continue;
            }

            int index = current.GetIndex();
            Pen pen = null;
            // A run holds one entry per point index, with null for missing, empty or hidden
            // points, so the second pass can line up runs by index.
            ArrayList run = new ArrayList();
            NodeList points = current.GetPoints();

            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint3 point = points.GetItem(pointIndex);
                if (point == null || point.IsEmpty() || point.IsHidden())
                {
                    run.Add(null);
                    if (current.Equals(series))
                    {
                        ownPoints.Add(null);
                    }
                    continue;
                }

                // The pen is rebuilt from each visible point's line style and the previous one is
                // disposed, so after the loop it carries the last visible point's style.
                if (pen != null)
                {
                    pen.Dispose();
                }
                pen = StrokeDrawer.CreatePen(point.GetLineStyle());

                double x = (float)slotWidth * pointIndex + 1f;
                if (centered)
                {
                    x += (float)(slotWidth / 2d);
                }
                // A reversed category axis measures x back from the right edge of the bounds.
                if (categoryAxis.IsReversed())
                {
                    x = bounds.X + bounds.Width - x;
                }
                else
                {
                    x = bounds.X + x;
                }

                double y = baseline;
                double value = point.GetValue();
                // Pixel distance from the baseline: with max 100, min 0, height 200 and base 0, a
                // value of 25 gives 50 px, drawn 50 px above the baseline unless the value axis is
                // reversed.
                double offset = (value - baseValue) / (maximum - minimum) * bounds.Height;

                LabelPainter errorBars = series.GetErrorBars();
                // Only non-horizontal error bars are handled here. Custom takes the per-point
                // plus/minus lists and uses 0 past their end, Fixed uses the same amount on both
                // sides, and Percentage takes a share of |value| (amount 10, value -40 gives 4).
                // Any other type leaves both at 0.
                if (errorBars != null && errorBars.GetDirection() != ValueKind4.Horizontal)
                {
                    PointF barOrigin = new PointF((float)x, baseline);
                    double plus = 0d;
                    double minus = 0d;
                    switch (errorBars.GetValueType())
                    {
                        case LabelPosition2.Custom:
                            plus = errorBars.GetPlusValues().Count > pointIndex
                                ? errorBars.ToDouble(errorBars.GetPlusValues()[pointIndex])
                                : 0d;
                            minus = errorBars.GetMinusValues().Count > pointIndex
                                ? errorBars.ToDouble(errorBars.GetMinusValues()[pointIndex])
                                : 0d;
                            break;
                        case LabelPosition2.Fixed:
                            plus = errorBars.GetAmount();
                            minus = plus;
                            break;
                        case LabelPosition2.Percentage:
                            plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    float plusLength = (float)plus / (float)(maximum - minimum) * bounds.Height;
                    float minusLength = (float)minus / (float)(maximum - minimum) * bounds.Height;
                    if (valueAxis.IsReversed())
                    {
                        barOrigin.Y += (float)offset;
                    }
                    else
                    {
                        barOrigin.Y -= (float)offset;
                    }
                    // Error bars are computed for every processed series but recorded only for the
                    // series being laid out.
                    if (current.Equals(series))
                    {
                        errorBars.AddErrorBar(barOrigin, plusLength, minusLength);
                    }
                }

                if (valueAxis.IsReversed())
                {
                    y += offset;
                }
                else
                {
                    y -= offset;
                }

                PointF location = new PointF((float)x, (float)y);
                run.Add(location);
                if (current.Equals(series))
                {
                    // A drop line runs straight down from the point to the baseline.
                    if (drawDropLines)
                    {
                        StrokeDrawer.DrawLineSegment(context, (float)x, (float)y, (float)x, baseline, dropLineStyle);
                    }
                    ownPoints.Add(location);
                    labels.Add(new object[] { index, pointIndex, location, categoryAxis });
                }
            }

            // Only the laid-out series' line is drawn; with no visible point the series line style
            // supplies the pen, and the pen is disposed for every series.
            if (current.Equals(series))
            {
                if (pen == null)
                {
                    pen = StrokeDrawer.CreatePen(current.GetLineStyle());
                }
                DrawSegments(context, series, run, pen, bounds);
            }
            if (pen != null)
            {
                pen.Dispose();
            }
            runs.Add(run);
        }

        // For each category, compares the same index across all runs; Y values are screen pixels,
        // so high holds the largest Y and low the smallest.
        for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
        {
            bool hasFirst = false;
            bool hasRange = false;
            float high = 0f;
            float low = 0f;
            float lineX = 0f;
            bool hasOpen = false;
            bool hasClose = false;
            float open = 0f;
            float close = 0f;

            for (int runIndex = 0; runIndex < runs.Count; runIndex++)
            {
                ArrayList run = (ArrayList)runs[runIndex];
                if (run.Count <= pointIndex || run[pointIndex] == null)
                {
                    continue;
                }

                PointF location = (PointF)run[pointIndex];
                lineX = location.X;
                if (!hasFirst)
                {
                    high = location.Y;
                    hasFirst = true;
                }
                else if (!hasRange)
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
                    hasRange = true;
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

                // Open comes from the first run and close from the last, each only if that run has
                // a point here; with a single run index 0 is also the last, so close is never set
                // and no bar is drawn.
                if (runIndex == 0)
                {
                    open = location.Y;
                    hasOpen = true;
                }
                else if (runIndex == runs.Count - 1)
                {
                    close = location.Y;
                    hasClose = true;
                }
            }

            // lineX is the X of the last run seen and is passed for both endpoints, so the
            // high-low line stays vertical after clipping.
            if (series.HasHighLowLines() && hasFirst && hasRange
                && FitWithinBounds(valueAxis.GetLineWidth(), bounds, ref lineX, ref high, ref lineX, ref low))
            {
                StrokeDrawer.DrawLineSegment(context, lineX, high, lineX, low, highLowStyle);
            }

            if (series.HasUpDownBars() && hasOpen && hasClose)
            {
                // Bar width shrinks the slot by the gap ratio: slotWidth 100 with gap width 150
                // gives 40 px.
                int barWidth = (int)(slotWidth / (1f + gapRatio));
                RectangleF bar = default(RectangleF);
                // The rectangle spans between open and close starting at the smaller Y; open <=
                // close uses the down-bar style, otherwise the up-bar style.
                if (open <= close)
                {
                    bar.Width = barWidth;
                    bar.Height = close - open;
                    bar.X = lineX - bar.Width / 2f;
                    bar.Y = open;
                    DrawCellFrame(context, downBar, bar);
                }
                else
                {
                    bar.Width = barWidth;
                    bar.Height = open - close;
                    bar.X = lineX - bar.Width / 2f;
                    bar.Y = close;
                    DrawCellFrame(context, upBar, bar);
                }
            }
        }

        // Markers are drawn after lines and bars so they sit on top.
        DrawVisiblePoints(context, series, ownPoints, bounds);
        return labels;
    }

    /// <summary>
    /// Returns false when both endpoints lie past the same edge by at least the buffer (1.5 x line
    /// width). Otherwise it moves any coordinate more than the buffer outside back to exactly
    /// buffer outside: line width 2, rec.Y 10 and y1 0 give y1 = 7.
    /// </summary>
    private static bool FitWithinBounds(int lineWidth, Rectangle rec, ref float x1, ref float y1, ref float x2, ref float y2)
    {
        float bufferSize = lineWidth * 1.5f;

        if (x1 + bufferSize <= rec.X && x2 + bufferSize <= rec.X)
        {
            return false;
        }
        if (x1 - bufferSize >= rec.Right && x2 - bufferSize >= rec.Right)
        {
            return false;
        }
        if (y1 + bufferSize <= rec.Y && y2 + bufferSize <= rec.Y)
        {
            return false;
        }
        if (y1 - bufferSize >= rec.Bottom && y2 - bufferSize >= rec.Bottom)
        {
            return false;
        }

        if (x1 + bufferSize < rec.X)
        {
            x1 = rec.X - bufferSize;
        }
        if (x1 - bufferSize > rec.Right)
        {
            x1 = rec.Right + bufferSize;
        }
        if (x2 + bufferSize < rec.X)
        {
            x2 = rec.X - bufferSize;
        }
        if (x2 - bufferSize > rec.Right)
        {
            x2 = rec.Right + bufferSize;
        }
        if (y1 + bufferSize < rec.Y)
        {
            y1 = rec.Y - bufferSize;
        }
        if (y1 - bufferSize > rec.Bottom)
        {
            y1 = rec.Bottom + bufferSize;
        }
        if (y2 + bufferSize < rec.Y)
        {
            y2 = rec.Y - bufferSize;
        }
        if (y2 - bufferSize > rec.Bottom)
        {
            y2 = rec.Bottom + bufferSize;
        }
        return true;
    }

    /// <summary>
    /// Consumes the entries from LayoutPoints in their original order; the label size is the chart
    /// label size times MathUtil.ScaleFactor, truncated to int.
    /// </summary>
    internal static void RenderLabels(RenderContext context, ChartModel chart, ArrayList labels)
    {
        for (int index = 0; index < labels.Count; index++)
        {
            object[] entry = (object[])labels[index];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            PointF location = (PointF)entry[2];
            ValueAxis axis = (ValueAxis)entry[3];
            int size = (int)(chart.GetLabelSize() * MathUtil.ScaleFactor);
            PlaceLabel(context, axis, seriesIndex, pointIndex, location, size);
        }
    }
}
