/*
 * Computes screen rectangles for the bars of one data series and provides a helper that inserts a
 * point into an X-sorted list. LayoutBars handles a horizontal category axis itself and hands a
 * vertical one to CalculateBarLayout. It divides the plot bounds into category slots and places
 * each series of the same axis group side by side inside a slot. Each value is stacked on the
 * same-signed values of earlier series in that group. Each kept bar adds an entry to the returned
 * list, and for every point ClipBars is called with a list shared across all points.
 * InsertSortedPoint works on its own on an ArrayList of boxed PointF values that may contain null
 * gaps.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Inserts point so that the non-null entries between start and end stay ascending by X,
    /// halving the range and recursing. Null entries are skipped rather than compared. A point
    /// whose X equals an existing one goes after it, so equal X values keep their insertion order.
    /// </summary>
    static private void InsertSortedPoint(
        PointF point,
        int start,
        int end,
        ArrayList points)
    {
        int span = end - start;
        if (span == 0)
        {
            // A null slot gives nothing to compare, so the point goes just after the range,
            // appended when end is the last index.
            if (points[start] == null)
            {
                if (end != points.Count - 1)
                    points.Insert(end + 1, (object)point);
                else
                    points.Add((object)point);
                return;
            }
            PointF single = (PointF)points[start];
            if (point.X >= single.X)
            {
                if (end != points.Count - 1)
                    points.Insert(end + 1, (object)point);
                else
                    points.Add((object)point);
            }
            else
                points.Insert(start, (object)point);
            return;
        }
        // Two slots: a null at either end shrinks this to the one-slot case. Otherwise, for X
        // values 2 and 5 at indexes 4 and 5, a point with X 3 is inserted at 5 and pushes the 5 to
        // index 6.
        if (span == 1)
        {
            if (points[start] == null)
            {
                InsertSortedPoint(point, start + 1, end, points);
                return;
            }
            if (points[end] == null)
            {
                InsertSortedPoint(point, start, end - 1, points);
                return;
            }
            PointF first = (PointF)points[start];
            PointF last = (PointF)points[end];
            if (point.X >= last.X)
            {
                if (end != points.Count - 1)
                    points.Insert(end + 1, (object)point);
                else
                    points.Add((object)point);
            }
            else if (point.X >= first.X)
                points.Insert(end, (object)point);
            else
                points.Insert(start, (object)point);
            return;
        }
        // Trims nulls from both ends so low and high are real points; if the ends meet, the
        // one-slot case decides.
        while (points[start] == null)
        {
            ++start;
            if (start == end)
            {
                InsertSortedPoint(point, start, end, points);
                return;
            }
        }
        while (points[end] == null)
        {
            --end;
            if (start == end)
            {
                InsertSortedPoint(point, start, end, points);
                return;
            }
        }
        PointF low = (PointF)points[start];
        PointF high = (PointF)points[end];
        // A point at or beyond both ends of the range needs no search.
        if (point.X >= high.X)
        {
            if (end != points.Count - 1)
                points.Insert(end + 1, (object)point);
            else
                points.Add((object)point);
            return;
        }
        if (point.X < low.X)
        {
            points.Insert(start, (object)point);
            return;
        }
        // The upper probe walks forward past nulls and stops at end at the latest, because
        // trimming left points[end] non-null.
        int middle = (end + start) / 2;
        int upper = middle;
        while (points[upper] == null)
            ++upper;
        // At or past the upper probe, only the right part is searched; when upper sits right
        // before end, the point belongs between them.
        if (upper < end && point.X >= ((PointF)points[upper]).X)
        {
            if (end - upper != 1)
                InsertSortedPoint(point, upper + 1, end - 1, points);
            else
                points.Insert(end, (object)point);
            return;
        }
        // The lower probe walks back past nulls and is stopped by the non-null start.
        int lower = middle;
        while (points[lower] == null)
            --lower;
        // Only nulls lie between start and middle, and the point is below upper, or below high
        // when upper is end, so it goes at upper.
        if (lower <= start)
        {
            points.Insert(upper, (object)point);
            return;
        }
        if (point.X >= ((PointF)points[lower]).X)
            points.Insert(lower + 1, (object)point);
        else if (middle - start != 1)
            InsertSortedPoint(point, start + 1, lower - 1, points);
        else
            points.Insert(lower, (object)point);
    }

    /// <summary>
    /// Returns an empty list when the engine doesn't list the series for its axis and the plot
    /// area. pointCount only sets the slot count, while the loop runs over the series' own values.
    /// </summary>
    static internal ArrayList LayoutBars(
        RenderContext context,
        DataSeries2 series,
        Rectangle bounds,
        int pointCount)
    {
        ChartArea area = series.GetArea();
        ElementKind2 element = ElementKind2.PlotArea;
        LayoutEngine engine = area.GetLayoutEngine();
        AxisKind axisKind = series.GetAxisKind();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        int groupSize;
        // Secondary-axis series use the secondary axes and count only secondary series for the
        // group size.
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = area.SecondaryCategoryAxis();
            valueAxis = area.SecondaryValueAxis();
            groupSize = engine.CountSeries(AxisKind.Secondary, element);
        }
        else
        {
            categoryAxis = area.PrimaryCategoryAxis();
            valueAxis = area.PrimaryValueAxis();
            groupSize = engine.CountSeries(AxisKind.Primary, element);
        }
        if (categoryAxis.GetOrientation() == Orientation3.Vertical)
            return CalculateBarLayout(context, series, bounds);

        // Baseline is the Y of value zero: for max 100, min -50 and height 300 it is bounds.Y +
        // 200, or bounds.Bottom - 200 when reversed.
        float baseline;
        if (valueAxis.IsReversed())
            baseline = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        else
            baseline = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;

        // Overlap and gap width arrive as percentages and become fractions of one bar width.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList layouts = new ArrayList();
        int slotCount = pointCount;
        if (categoryAxis.IsMaximumFixed)
            slotCount = (int)categoryAxis.GetMaximum();
        int divisions;
        // With bars between categories, 5 points give 5 slots; on tick marks they give 4
        // intervals, and a single point keeps the full width.
        if (categoryAxis.IsBetweenCategories() || area.CrossesBetween())
        {
            divisions = slotCount;
        }
        else
        {
            divisions = slotCount - 1;
            if (divisions == 0)
                divisions = 1;
        }

        double slotWidth = (double)bounds.Width / (double)divisions;
        float offset = 0f;
        IList groupSeries = engine.GetSeries(axisKind, new ElementKind2[] { element });
        // The position within the group sets both the horizontal offset and which earlier series
        // are stacked under this one.
        int seriesIndex = engine.IndexOf(series, axisKind, new ElementKind2[] { element });
        if (seriesIndex == -1)
            return layouts;

        // The series' own index goes into each layout entry and may differ from seriesIndex.
        int seriesNumber = series.GetIndex();
        ValueList values = series.GetValues();
        // Shared by reference across every ClipBars call of this layout.
        ArrayList clipped = new ArrayList();
        for (int pointIndex = 0; pointIndex < values.Count; ++pointIndex)
        {
            DataPoint2 point = values.GetPoint(pointIndex);
            // The group plus gap fill one slot: slot 120, three series, no overlap, gap 1.5 gives
            // bar 26.67 and gap 40, since 3 × 26.67 + 40 = 120.
            float barWidth = (float)slotWidth / (groupSize - overlap * (groupSize - 1) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gap = barWidth * gapWidth;
            // offset is seriesIndex times the step within the slot; for
            // seriesIndex 0 it stays zero.
            offset = seriesIndex * (barWidth - overlapWidth);
            float left = (float)slotWidth * pointIndex + gap / 2f + offset;
            // On tick marks the group is centred on the category by shifting back half a slot.
            if (!categoryAxis.IsBetweenCategories() && !area.CrossesBetween())
                left -= (float)(slotWidth / 2d);
            // A reversed category axis mirrors the bar inside the bounds, so its right edge
            // becomes the left.
            if (!categoryAxis.IsReversed())
                left = bounds.X + left;
            else
                left = bounds.X + bounds.Width - left - barWidth;

            // Stays empty for a null point or a dropped bar, yet ClipBars is still called with it.
            ArrayList regions = new ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                double stacked = value;
                // Positive values stack on earlier positive values, others on earlier non-positive
                // ones, so stacked is the far edge of this bar's stack.
                if (value >= 0d)
                {
                    for (int other = 0; other < seriesIndex; ++other)
                    {
                        DataPoint2 below = ((DataSeries2)groupSeries[other]).GetValues().GetPoint(pointIndex);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue > 0d)
                                stacked += belowValue;
                        }
                    }
                }
                else
                {
                    for (int other = 0; other < seriesIndex; ++other)
                    {
                        DataPoint2 below = ((DataSeries2)groupSeries[other]).GetValues().GetPoint(pointIndex);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue <= 0d)
                                stacked += belowValue;
                        }
                    }
                }

                // height is this bar alone and top is the whole stack up to its far edge, both in
                // pixels.
                float height = (float)Math.Abs(value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                float top = (float)Math.Abs(stacked) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                bool isFlat = height == 0f;

                PlotSeries errorBars = series.GetPlotSeries();
                if (errorBars != null && errorBars.GetValueKind() != ValueKind4.None)
                {
                    // The plot series gets an anchor at the bar's horizontal centre, moved below
                    // from the baseline to the far end of the stack.
                    PointF anchor = new PointF(left + barWidth / 2f, baseline);
                    double minus = 0d;
                    double plus = 0d;
                    switch (errorBars.Kind())
                    {
                        // Custom takes minus from Labels and plus from Values at this index, or
                        // zero when a list is too short; Fixed uses Opacity() for both; Percentage
                        // scales Opacity() by |value| / 100.
                        case LabelPosition2.Custom:
                            if (errorBars.Labels().Count > pointIndex)
                                minus = errorBars.ConvertToDouble(errorBars.Labels()[pointIndex]);
                            else
                                minus = 0d;
                            if (errorBars.Values().Count > pointIndex)
                                plus = errorBars.ConvertToDouble(errorBars.Values()[pointIndex]);
                            else
                                plus = 0d;
                            break;
                        case LabelPosition2.Fixed:
                            minus = errorBars.Opacity();
                            plus = minus;
                            break;
                        case LabelPosition2.Percentage:
                            minus = errorBars.Opacity() * Math.Abs(value) / 100d;
                            plus = minus;
                            break;
                    }
                    float minusHeight = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                    float plusHeight = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                    // The anchor moves away from the baseline in the value's direction, which
                    // flips on a reversed value axis.
                    if (valueAxis.IsReversed())
                    {
                        if (value <= 0d)
                            anchor.Y -= top;
                        else
                            anchor.Y += top;
                    }
                    else
                    {
                        if (value <= 0d)
                            anchor.Y += top;
                        else
                            anchor.Y -= top;
                    }
                    errorBars.AddPoint(anchor, minusHeight, plusHeight);
                }

                // Unreversed, baseline 200, value 30 over an earlier 20 and range 150 with height
                // 300 give height 60, top 100 and barTop 100, so the bar spans 100 to 160.
                float barTop;
                if (valueAxis.IsReversed())
                    barTop = value < 0d ? baseline - top : baseline + top - height;
                else
                    barTop = value < 0d ? baseline + top - height : baseline - top;

                // A visible border takes back the extra pixel added to the rectangle height.
                if (point.GetBorder().IsVisible())
                    height--;

                RectangleF barBounds = new RectangleF(left, barTop, barWidth, height + 1f);
                // The unclipped rectangle is kept for the layout entry.
                RectangleF original = new RectangleF(barBounds.X, barBounds.Y, barBounds.Width, barBounds.Height);
                // Clips to the top of the bounds and, past a one-pixel allowance, to the bottom.
                if (barBounds.Y < bounds.Y)
                {
                    barBounds.Height -= bounds.Y - barBounds.Y;
                    barBounds.Y = bounds.Y;
                }
                if (barBounds.Bottom > bounds.Bottom + 1)
                    barBounds.Height -= barBounds.Bottom - bounds.Bottom;

                // Bars wholly outside horizontally are dropped; an overlapping bar is trimmed on
                // at most one side.
                if (barBounds.Right >= bounds.X && barBounds.Left <= bounds.Right)
                {
                    if (barBounds.X < bounds.X)
                    {
                        barBounds.Width -= bounds.X - barBounds.X;
                        barBounds.X = bounds.X;
                    }
                    else if (barBounds.Right > bounds.Right)
                    {
                        barBounds.Width -= barBounds.Right - bounds.Right;
                    }

                    // Keeps a bar only when about a third stays visible: bar width 31 needs a
                    // clipped width of at least 9.
                    if (barBounds.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        if (!isFlat)
                            FitCellBounds(context, point, barBounds, baseline, valueAxis, bounds);

                        object[] layout = new object[5];
                        bool above;
                        // A bar centred above the baseline counts as above; a zero-value bar
                        // counts as above unless the value axis is reversed.
                        if (barBounds.Y + barBounds.Height / 2f < baseline)
                            above = true;
                        else if (value == 0d)
                            above = !valueAxis.IsReversed();
                        else
                            above = false;

                        // Entry layout: series number, point index, unclipped rectangle, category
                        // axis, above flag; empty points get none.
                        layout[0] = (object)seriesNumber;
                        layout[1] = (object)pointIndex;
                        layout[2] = (object)original;
                        layout[3] = categoryAxis;
                        layout[4] = (object)above;
                        if (!point.IsEmpty())
                            layouts.Add((object)layout);

                        // Regions hold the clipped rectangle followed by its above flag.
                        if (series.HasRegions())
                        {
                            regions.Add((object)barBounds);
                            regions.Add((object)above);
                        }
                    }
                }
            }
            ClipBars(context, series, ref clipped, regions);
        }
        return layouts;
    }
}
