/*
 * Places a data label's rectangle around a point's bounds and draws a series' screen points as
 * connected lines, breaking them wherever a point is missing. PlaceLabel measures the text,
 * centres it horizontally and picks its vertical place from the label position. For LineStacked
 * series it keeps the label inside the bounds, then stores the rounded rectangle on the label.
 * DrawSegments captures the context's GraphicsState first and hands it back at the end. It then
 * sends the points either through DrawRoundedRun, which splits a run where it crosses the bounds,
 * or through DrawSimplifiedPolyline in straight segments.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayoutHelper
{
    private static void PlaceLabel(RenderContext context, ValueAxis axis, int seriesIndex, int pointIndex, RectangleF bounds, bool invert, int formatIndex)
    {
        SeriesCollection seriesCollection = axis.opx().agbb();
        SliceLabel label = seriesCollection.aqql(seriesIndex).mnb().ong(pointIndex).xie();
        SizeF size = TextFormatter.azyd(context, axis, seriesCollection, seriesIndex, pointIndex, formatIndex);
        // The label is centred on the bounds horizontally, e.g. X=10, Width=40 and a text width of
        // 20 give x = 10 + 20 - 10 = 20.
        float x = bounds.X + bounds.Width / 2f - size.Width / 2f;
        float y = 0f;
        int offset = 0;
        LabelPosition position = label.__n7902699be42c8a8e46fbbb45();
        // Automatic has no fixed place of its own, so it is replaced by the position azyd derives
        // from the kind of the series that aqqj returns.
        if (position == LabelPosition.Automatic)
        {
            position = TextFormatter.azyd(seriesCollection.aqqj(seriesIndex).__n8527a891e224136950ff32ca());
        }
        switch (position)
        {
            case LabelPosition.Center:
                // With Y=100, Height=50 and a text height of 12, y = 100 + 25 - 6 = 119.
                y = bounds.Y + bounds.Height / 2f - size.Height / 2f;
                break;
            // InsideEnd and InsideBase mirror each other on invert. The top edge gets a 5 pixel
            // gap below it, and the bottom edge gets the label's height plus 1 pixel above it.
            case LabelPosition.InsideEnd:
                if (invert)
                {
                    y = bounds.Y + bounds.Height - size.Height;
                    offset = -1;
                }
                else
                {
                    y = bounds.Y;
                    offset = 5;
                }
                y += offset;
                break;
            case LabelPosition.InsideBase:
                if (invert)
                {
                    y = bounds.Y;
                    offset = 5;
                }
                else
                {
                    y = bounds.Y + bounds.Height - size.Height;
                    offset = -1;
                }
                y += offset;
                break;
            // Any other position puts the label outside the bounds. It goes below the bottom with
            // a 5 pixel gap, e.g. 100 + 50 + 5 = 155, or, when inverted, fully above the top with
            // a 1 pixel gap.
            default:
                if (invert)
                {
                    y = bounds.Y - size.Height;
                    offset = -1;
                }
                else
                {
                    y = bounds.Y + bounds.Height;
                    offset = 5;
                }
                y += offset;
                break;
        }
        DataSeries series = seriesCollection.aqql(seriesIndex);
        if (series.__n6b86b273ff34fce19d6b804e(new ElementKind2[] { ElementKind2.LineStacked }))
        {
            // When inverted, the label is pulled up just far enough that y + azyc + its height
            // equals the bottom. Otherwise a label above the top is pushed down to the top edge.
            if (invert)
            {
                if (y + TextFormatter.azyc + size.Height > bounds.Bottom)
                {
                    y -= y + TextFormatter.azyc + size.Height - bounds.Bottom;
                }
            }
            else if (y < bounds.Y)
            {
                y += bounds.Y - y;
            }
        }
        // Position and size are rounded to whole pixels only here, after all placement arithmetic
        // is done in floats.
        label.aaqc().afxv = new Rectangle(MathUtil.awzu(x), MathUtil.awzu(y), MathUtil.awzs(size.Width), MathUtil.awzs(size.Height));
        label.aaqc().afyq();
        TextFormatter.azyd(context, axis, seriesCollection, seriesIndex, pointIndex, label.aaqc().afxu);
    }

    internal static void DrawSegments(RenderContext context, DataSeries series, IList points, Pen pen, Rectangle bounds)
    {
        GraphicsState state = context.__n4b227777d4dd1fc61c6f884f();
        RectangleF clipBounds = context.__ne7f6c011776e8db7cd330b54();
        context.__n4e07408562bedb8b60ce05c1(bounds);
        // Only the four scatter kinds set this, so for them flagged data points are still drawn
        // instead of being dropped.
        bool keepEmptyPoints = false;
        if (series.__n8527a891e224136950ff32ca() == ElementKind2.ScatterLine
            || series.__n8527a891e224136950ff32ca() == ElementKind2.ScatterSmooth
            || series.__n8527a891e224136950ff32ca() == ElementKind2.ScatterLineMarkers
            || series.__n8527a891e224136950ff32ca() == ElementKind2.ScatterSmoothMarkers)
        {
            keepEmptyPoints = true;
        }
        // Every point whose coordinates divided by ten pass ContainsPoint against the clip bounds
        // becomes null. A null later ends the current run or segment just as a missing data point
        // does.
        for (int index = 0; index < points.Count; index++)
        {
            if (points[index] == null)
            {
                continue;
            }
            PointF point = (PointF)points[index];
            if (StrokeDrawer.ContainsPoint(new PointF(point.X / 10f, point.Y / 10f), clipBounds))
            {
                points[index] = null;
            }
        }

        // In this branch, points are gathered into runs of consecutive drawable points, and each
        // run of two or more is handed to DrawRoundedRun.
        if (series.__n6b51d431df5d7f141cbececc())
        {
            if (points.Count > 1)
            {
                ArrayList run = new ArrayList();
                int runStart = 0;
                ArrayList skippedIndices = new ArrayList();
                for (int index = 0; index < points.Count; index++)
                {
                    DataPoint3 dataPoint = series.mnb().ong(index);
                    // For radar kinds the last point closes the shape, so its data point is taken
                    // from index 0. The closing point is then skipped or broken exactly as the
                    // first point is.
                    if (index == points.Count - 1
                        && (series.__n8527a891e224136950ff32ca() == ElementKind2.Radar
                            || series.__n8527a891e224136950ff32ca() == ElementKind2.RadarMarkers))
                    {
                        dataPoint = series.mnb().ong(0);
                    }
                    // A missing data point ends the run. A run holding only one point is dropped
                    // because it has nothing to connect to.
                    if (dataPoint == null)
                    {
                        if (run.Count > 1)
                        {
                            DrawRoundedRun(context, pen, run, bounds, runStart, index, skippedIndices, series);
                        }
                        run.Clear();
                        skippedIndices.Clear();
                        continue;
                    }
                    // Flagged points are left out without breaking the run. Their indices are
                    // recorded so DrawRoundedRun can step over them when it maps run positions
                    // back to series indices.
                    if (!keepEmptyPoints && (dataPoint.__n4e07408562bedb8b60ce05c1() || dataPoint.xii() || dataPoint.__n6b51d431df5d7f141cbececc()))
                    {
                        skippedIndices.Add(index);
                        continue;
                    }
                    if (points[index] == null)
                    {
                        if (run.Count > 1)
                        {
                            DrawRoundedRun(context, pen, run, bounds, runStart, index, skippedIndices, series);
                        }
                        run.Clear();
                        skippedIndices.Clear();
                        continue;
                    }
                    PointF point = (PointF)points[index];
                    run.Add(point);
                    if (run.Count == 1)
                    {
                        runStart = index;
                    }
                }
                // The last run is closed with points.Count - 1 as its end index, whereas runs
                // broken mid-loop pass the index of the breaking point.
                if (run.Count > 1)
                {
                    DrawRoundedRun(context, pen, run, bounds, runStart, points.Count - 1, skippedIndices, series);
                }
            }
        }
        else if (points.Count > 1)
        {
            ArrayList segment = new ArrayList();
            DataPoint3 previous = null;
            // Finds the first point that is not skipped as flagged, seeds the segment with its
            // screen point if it has one, and remembers its data point for the next comparison.
            for (int index = 0; index < points.Count; index++)
            {
                DataPoint3 candidate = series.mnb().ong(index);
                if (candidate != null && !keepEmptyPoints
                    && (candidate.__n4e07408562bedb8b60ce05c1() || candidate.xii() || candidate.__n6b51d431df5d7f141cbececc()))
                {
                    continue;
                }
                object firstPoint = points[index];
                previous = candidate;
                if (firstPoint != null)
                {
                    segment.Add(firstPoint);
                }
                break;
            }

            for (int index = 1; index < points.Count; index++)
            {
                object current = points[index];
                DataPoint3 dataPoint = series.mnb().ong(index);
                if (index == points.Count - 1
                    && (series.__n8527a891e224136950ff32ca() == ElementKind2.Radar
                        || series.__n8527a891e224136950ff32ca() == ElementKind2.RadarMarkers))
                {
                    dataPoint = series.mnb().ong(0);
                }
                // Flagged points are passed over without breaking the segment, so the line joins
                // the points on either side of them.
                if (dataPoint != null && !keepEmptyPoints
                    && (dataPoint.__n4e07408562bedb8b60ce05c1() || dataPoint.xii() || dataPoint.__n6b51d431df5d7f141cbececc()))
                {
                    continue;
                }
                // A missing data point or screen point ends the segment. Only segments with at
                // least two points are drawn.
                if (dataPoint == null || current == null)
                {
                    if (segment.Count > 1)
                    {
                        DrawSimplifiedPolyline(context, ToPointArray(segment), previous);
                    }
                    segment.Clear();
                    previous = dataPoint;
                    continue;
                }
                // When the xid() values of the previous and current data points fail the
                // comparison, the segment so far is drawn with the previous data point. The new
                // segment then starts from its last point, so the two lines still meet.
                if (segment.Count > 1 && !previous.xid().__n5feceb66ffc86f38d952786c(dataPoint.xid()))
                {
                    DrawSimplifiedPolyline(context, ToPointArray(segment), previous);
                    previous = dataPoint;
                    PointF lastPoint = (PointF)segment[segment.Count - 1];
                    segment.Clear();
                    segment.Add(lastPoint);
                    segment.Add(current);
                    continue;
                }
                segment.Add(current);
                previous = dataPoint;
            }
            if (segment.Count > 1)
            {
                DrawSimplifiedPolyline(context, ToPointArray(segment), previous);
            }
        }

        context.__n5feceb66ffc86f38d952786c(state);
    }

    private static void DrawRoundedRun(RenderContext context, Pen pen, IList points, Rectangle bounds, int startIndex, int endIndex, ArrayList skippedIndices, DataSeries series)
    {
        float scaledTension = 0.3f;
        float curveTension = 0.5f;
        // The caller only sends runs of two or more points, so this case is a run of exactly two.
        // It is drawn as one curve with tension 0.5 and no bounds test.
        int minimumCount = 3;
        if (points.Count < minimumCount)
        {
            PointF[] allPoints = ToPointArray(points);
            if (series.__nb17ef6d19c7a5b1ee83b907c())
            {
                DrawPathSegments(context, series.mnb(), allPoints, curveTension, startIndex, endIndex, skippedIndices);
                return;
            }
            context.__n5feceb66ffc86f38d952786c(pen, allPoints, curveTension);
            return;
        }

        ArrayList run = new ArrayList();
        bool seenInside = false;
        bool seenOutside = false;
        // endIndex is recomputed from startIndex as points are added. Each point after the first
        // advances it by one and then past any skipped index, e.g. start 4 with 6 skipped gives 4,
        // 5, 7.
        endIndex = startIndex;
        for (int index = 0; index < points.Count; index++)
        {
            PointF point = (PointF)points[index];
            run.Add(point);
            if (run.Count == 1)
            {
                startIndex = endIndex;
            }
            else
            {
                endIndex++;
                while (skippedIndices.Contains(endIndex))
                {
                    endIndex++;
                }
            }
            // From the third point on, a point is kept without any bounds test unless the last
            // step is steep (|slope| ≥ 2) and rises at least 8 times the step before it. A zero
            // denominator gives infinity or NaN here rather than an exception, and NaN fails both
            // comparisons.
            if (run.Count >= 3)
            {
                PointF first = (PointF)run[run.Count - 3];
                PointF middle = (PointF)run[run.Count - 2];
                float slope = (point.Y - middle.Y) / (point.X - middle.X);
                float previousRise = middle.Y - first.Y;
                float rise = point.Y - middle.Y;
                if (Math.Abs(slope) < 2f || rise / previousRise < 8f)
                {
                    continue;
                }
            }

            bool inside = StrokeDrawer.ContainsPoint(point, bounds);
            if (inside)
            {
                // Here the run re-enters the bounds after being outside. splitIndex is the
                // position of the point just before this one, and the following inside points are
                // pulled into the run; index is stepped back so the loop's increment lands on the
                // first point that is not inside.
                if (seenOutside)
                {
                    int splitIndex = run.Count - 1 - 1;
                    index++;
                    while (index < points.Count)
                    {
                        PointF next = (PointF)points[index];
                        if (!StrokeDrawer.ContainsPoint(next, bounds))
                        {
                            break;
                        }
                        run.Add(next);
                        index++;
                    }
                    index--;
                    // If there is nothing before the outside stretch to draw separately, the whole
                    // run goes through DrawScaledPolyline with tension 0.3. Otherwise the head up
                    // to splitIndex is drawn as a 0.5 tension curve and the rest from splitIndex
                    // with 0.3.
                    if (run.Count == 2 || splitIndex == 0)
                    {
                        DrawScaledPolyline(context, pen, ToPointArray(run), scaledTension, startIndex, endIndex, skippedIndices, series);
                        run.Clear();
                        run.Add(point);
                        startIndex = endIndex;
                        seenInside = false;
                        seenOutside = false;
                    }
                    else if (run.Count > 2)
                    {
                        PointF[] head = ToPointArrayRange(run, 0, splitIndex);
                        if (series.__nb17ef6d19c7a5b1ee83b907c())
                        {
                            DrawPathSegments(context, series.mnb(), head, curveTension, startIndex, startIndex + splitIndex, skippedIndices);
                        }
                        else
                        {
                            context.__n5feceb66ffc86f38d952786c(pen, head, curveTension);
                        }
                        DrawScaledPolyline(context, pen, ToPointArrayRange(run, splitIndex, run.Count - 1), scaledTension, startIndex + splitIndex, endIndex, skippedIndices, series);
                        run.Clear();
                        run.Add(point);
                        startIndex = endIndex;
                        seenInside = false;
                        seenOutside = false;
                    }
                }
            }
            else if (seenInside)
            {
                DrawScaledPolyline(context, pen, ToPointArray(run), scaledTension, startIndex, endIndex, skippedIndices, series);
                run.Clear();
                run.Add(point);
                startIndex = endIndex;
                seenInside = false;
                seenOutside = false;
            }

            // The flags are set after any reset above, so a new run starts out knowing only where
            // its first point lies.
            if (inside)
            {
                seenInside = true;
            }
            else
            {
                seenOutside = true;
            }
        }

        // A single leftover point draws nothing. A run that was inside at some point uses the 0.3
        // tension, and any other run is drawn as the short case is.
        if (run.Count <= 1)
        {
            return;
        }
        if (seenInside)
        {
            DrawScaledPolyline(context, pen, ToPointArray(run), scaledTension, startIndex, endIndex, skippedIndices, series);
            return;
        }
        PointF[] remaining = ToPointArray(run);
        if (series.__nb17ef6d19c7a5b1ee83b907c())
        {
            DrawPathSegments(context, series.mnb(), remaining, curveTension, startIndex, endIndex, skippedIndices);
            return;
        }
        context.__n5feceb66ffc86f38d952786c(pen, remaining, curveTension);
    }
}
