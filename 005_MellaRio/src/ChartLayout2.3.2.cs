/*
 * Positions and draws data labels, and strokes series lines for the chart layout. PlaceLabel
 * resolves a label's position and computes its rectangle against the point's bounds. It stores
 * that rectangle in the label layout, then draws the text inside the layout's text bounds.
 * DrawPathSegments clips drawing to a rectangle and breaks the point list into runs at null points
 * and missing data points. Smoothed runs go to DrawSimplifiedRun; straight runs are drawn as
 * polylines that split where the line format changes. The graphics state is saved before the clip
 * is set and restored at the end.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout2
{
    /// <summary>
    /// Computes the label rectangle from the measured text size and the point bounds; inverted
    /// swaps which edge counts as the end. Example with bounds Y 100, Height 50 and a label 12
    /// high: Center gives 119, and InsideEnd gives 105, or 137 when inverted. InsideBase is the
    /// reverse. Any other position puts the label outside the bounds, at 155, or 87 when inverted.
    /// </summary>
    private static void PlaceLabel(RenderContext2 context, ChartSeries2 series, int seriesIndex, int pointIndex, RectangleF bounds, bool inverted, int labelIndex)
    {
        SeriesCollection collection = series.GetChart().GetSeriesCollection();
        LabelInfo labelInfo = collection.GetSeriesModel(seriesIndex).GetDataPoints().GetPoint(pointIndex).GetLabelInfo();
        SizeF size = TextFormatter.MeasureLabel(context, series, collection, seriesIndex, pointIndex, labelIndex);
        // The label is always centred horizontally on the bounds; only y depends on the position.
        float x = bounds.X + bounds.Width / 2f - size.Width / 2f;
        float y = 0f;

        LabelPosition position = labelInfo.GetPosition();
        if (position == LabelPosition.Automatic)
        {
            // Automatic has no fixed placement, so the series' chart type picks one before the
            // switch.
            position = TextFormatter.GetDefaultLabelPosition(collection.GetSeries(seriesIndex).GetChartType());
        }

        switch (position)
        {
            case LabelPosition.Center:
                y = bounds.Y + bounds.Height / 2f - size.Height / 2f;
                break;
            case LabelPosition.InsideEnd:
                if (inverted)
                {
                    y = bounds.Y + bounds.Height - size.Height - 1f;
                }
                else
                {
                    y = bounds.Y + 5f;
                }
                break;
            case LabelPosition.InsideBase:
                if (inverted)
                {
                    y = bounds.Y + 5f;
                }
                else
                {
                    y = bounds.Y + bounds.Height - size.Height - 1f;
                }
                break;
            // Every position not matched above, including a chart-type default that is none of the
            // three, places the label outside the bounds.
            default:
                if (inverted)
                {
                    y = bounds.Y - size.Height - 1f;
                }
                else
                {
                    y = bounds.Y + bounds.Height + 5f;
                }
                break;
        }

        ChartModel3 model = collection.GetSeriesModel(seriesIndex);
        // Stacked columns keep the label from crossing the bounds. An inverted label whose bottom
        // plus LabelPadding passes bounds.Bottom moves up by the excess. Any other label above
        // bounds.Y moves down to it.
        if (model.IsAnyOf(new TokenKind[] { TokenKind.ColumnStacked }))
        {
            if (inverted)
            {
                if (y + TextFormatter.LabelPadding + size.Height > bounds.Bottom)
                {
                    y -= y + TextFormatter.LabelPadding + size.Height - bounds.Bottom;
                }
            }
            else if (y < bounds.Y)
            {
                y += bounds.Y - y;
            }
        }

        // The float rectangle is converted through MathHelper before it is stored. Update runs
        // after Bounds is set and before TextBounds is read for drawing.
        labelInfo.GetLayout().Bounds = new Rectangle(MathHelper.ToCoordinate(x), MathHelper.ToCoordinate(y), MathHelper.ToLength(size.Width), MathHelper.ToLength(size.Height));
        labelInfo.GetLayout().Update();
        TextFormatter.DrawLabel(context, series, collection, seriesIndex, pointIndex, labelInfo.GetLayout().TextBounds);
    }

    /// <summary>
    /// Draws one series line from points, a list of PointF values or nulls indexed like the model's
    /// data points. The list is changed in place.
    /// </summary>
    internal static void DrawPathSegments(RenderContext2 context, ChartModel3 model, IList points, Pen pen, Rectangle clipRect)
    {
        // Clip bounds are read before SetClip, so the test below uses the clip that was active on
        // entry.
        GraphicsState state = context.SaveState();
        RectangleF clipBounds = context.GetClipBounds();
        context.SetClip(clipRect);

        // Scatter line types draw through empty, hidden and excluded points instead of leaving
        // them out.
        bool includeAll = false;
        if (model.GetChartType() == TokenKind.ScatterLineMarkers
            || model.GetChartType() == TokenKind.ScatterSmoothMarkers
            || model.GetChartType() == TokenKind.ScatterLine
            || model.GetChartType() == TokenKind.ScatterSmooth)
        {
            includeAll = true;
        }

        // Each non-null point is divided by 10 on both axes and tested against the entry clip
        // bounds. A point for which PointInRect returns true becomes null, which later ends a run
        // just like a missing value.
        for (int i = 0; i < points.Count; i++)
        {
            if (points[i] != null)
            {
                PointF point = (PointF)points[i];
                if (LineRenderer.PointInRect(new PointF(point.X / 10f, point.Y / 10f), clipBounds))
                {
                    points[i] = null;
                }
            }
        }

        // Smoothed lines collect runs of consecutive drawable points. A null point or a missing
        // data point closes the run, and only runs of two or more points are drawn.
        if (model.IsSmoothed())
        {
            if (points.Count > 1)
            {
                ArrayList run = new ArrayList();
                int runStart = 0;
                ArrayList skipped = new ArrayList();
                for (int index = 0; index < points.Count; index++)
                {
                    DataPoint3 dataPoint = model.GetDataPoints().GetPoint(index);
                    // For radar charts the last point closes the loop, so whether it is left out
                    // is decided by the first data point.
                    if (index == points.Count - 1
                        && (model.GetChartType() == TokenKind.Radar || model.GetChartType() == TokenKind.RadarMarkers))
                    {
                        dataPoint = model.GetDataPoints().GetPoint(0);
                    }

                    // Hidden, empty or excluded points are left out without ending the run. Their
                    // indices go to skipped so DrawSimplifiedRun can step past them when mapping
                    // run positions back to data indices.
                    if (dataPoint != null && !includeAll
                        && (dataPoint.IsEmpty() || dataPoint.IsHidden() || dataPoint.IsExcluded()))
                    {
                        skipped.Add(index);
                        continue;
                    }

                    if (dataPoint == null || points[index] == null)
                    {
                        if (run.Count > 1)
                        {
                            DrawSimplifiedRun(context, pen, run, clipRect, runStart, index, skipped, model);
                        }
                        run.Clear();
                        skipped.Clear();
                        continue;
                    }

                    run.Add((PointF)points[index]);
                    // runStart holds the data index of the run's first point; for example it is 4
                    // when points 0 to 3 were null.
                    if (run.Count == 1)
                    {
                        runStart = index;
                    }
                }

                if (run.Count > 1)
                {
                    // The final run ends at the last list index, since no gap closed it.
                    DrawSimplifiedRun(context, pen, run, clipRect, runStart, points.Count - 1, skipped, model);
                }
            }
        }
        else if (points.Count > 1)
        {
            // For straight lines, the first loop finds the first point that is not left out. It
            // sets pathPoint to that point's data point and adds the point's value to the path if
            // the value is not null.
            ArrayList path = new ArrayList();
            DataPoint3 pathPoint = null;

            for (int index = 0; index < points.Count; index++)
            {
                DataPoint3 dataPoint = model.GetDataPoints().GetPoint(index);
                if (dataPoint != null && !includeAll
                    && (dataPoint.IsEmpty() || dataPoint.IsHidden() || dataPoint.IsExcluded()))
                {
                    continue;
                }

                object value = points[index];
                pathPoint = dataPoint;
                if (value != null)
                {
                    path.Add(value);
                }
                break;
            }

            for (int index = 1; index < points.Count; index++)
            {
                object value = points[index];
                DataPoint3 dataPoint = model.GetDataPoints().GetPoint(index);
                if (index == points.Count - 1
                    && (model.GetChartType() == TokenKind.Radar || model.GetChartType() == TokenKind.RadarMarkers))
                {
                    dataPoint = model.GetDataPoints().GetPoint(0);
                }

                if (dataPoint != null && !includeAll
                    && (dataPoint.IsEmpty() || dataPoint.IsHidden() || dataPoint.IsExcluded()))
                {
                    continue;
                }

                if (dataPoint == null || value == null)
                {
                    // A gap flushes the path, and pathPoint becomes the gap's data point, which
                    // may be null. The Count check below keeps a null pathPoint from being read,
                    // so the next point simply joins the empty path.
                    if (path.Count > 1)
                    {
                        DrawPolyline(context, ToPointArray(path), pathPoint);
                    }
                    path.Clear();
                    pathPoint = dataPoint;
                    continue;
                }

                // A point joins the path while the path holds at most one point or the line
                // formats match. Otherwise the path is drawn with the previous point's format, and
                // a new one starts from its last point so the two polylines meet.
                if (path.Count <= 1 || pathPoint.GetLineFormat().Matches(dataPoint.GetLineFormat()))
                {
                    path.Add(value);
                }
                else
                {
                    DrawPolyline(context, ToPointArray(path), pathPoint);
                    PointF lastPoint = (PointF)path[path.Count - 1];
                    path.Clear();
                    path.Add(lastPoint);
                    path.Add(value);
                }
                pathPoint = dataPoint;
            }

            if (path.Count > 1)
            {
                DrawPolyline(context, ToPointArray(path), pathPoint);
            }
        }

        // Restoring the saved state removes the clip set on entry.
        context.RestoreState(state);
    }

    /// <summary>
    /// Draws one smoothed run, where startIndex and endIndex are data indices. Run positions map to
    /// data indices by stepping over skippedIndices. Runs under three points are drawn as one curve
    /// at tension 0.5. Longer runs are split where points cross clipRect and drawn as curves or
    /// through DrawCurvedSegments at tension 0.3.
    /// </summary>
    private static void DrawSimplifiedRun(RenderContext2 context, Pen pen, IList points, Rectangle clipRect, int startIndex, int endIndex, ArrayList skippedIndices, ChartModel3 model)
    {
        float segmentTension = 0.3f;
        float curveTension = 0.5f;
        int minPoints = 3;

        if (points.Count < minPoints)
        {
            PointF[] allPoints = ToPointArray(points);
            // When points carry their own formats, the data points from startIndex to endIndex go
            // to DrawSampledPoints instead of a single pen.
            if (model.HasPointFormats())
            {
                DrawSampledPoints(context, model.GetDataPoints(), allPoints, curveTension, startIndex, endIndex, skippedIndices);
            }
            else
            {
                context.DrawCurve(pen, allPoints, curveTension);
            }
            return;
        }

        ArrayList run = new ArrayList();
        bool hasInside = false;
        bool hasOutside = false;
        // endIndex restarts at startIndex and advances with each added point, skipping
        // skippedIndices; from start 2 with index 3 skipped, the second point maps to 4.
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

            // A point reaches the clip test only if the line turns steeply and sharply. It stays
            // in the run untested when the last slope is under 2 in absolute value, or when its
            // rise is under 8 times the previous rise. With (0,0), (1,1), (2,20) the slope is 19
            // and the ratio is 19, so the point is tested.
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

            bool inside = LineRenderer.PointInRect(point, clipRect);
            if (inside)
            {
                // When a point comes back inside after outside points, splitIndex marks the point
                // before it. The following points reported inside are added to the run at once,
                // and index steps back so the loop resumes at the first point not taken.
                if (hasOutside)
                {
                    int splitIndex = run.Count - 1 - 1;
                    index++;
                    while (index < points.Count)
                    {
                        PointF next = (PointF)points[index];
                        if (!LineRenderer.PointInRect(next, clipRect))
                        {
                            break;
                        }
                        run.Add(next);
                        index++;
                    }
                    index--;

                    // With no earlier part to split off, the whole run goes to DrawCurvedSegments.
                    // Otherwise the head, from position 0 to splitIndex, is drawn as a plain
                    // curve, and the part from splitIndex to the end is drawn as segments. The run
                    // then restarts from the current point.
                    if (run.Count == 2 || splitIndex == 0)
                    {
                        DrawCurvedSegments(context, pen, ToPointArray(run), segmentTension, startIndex, endIndex, skippedIndices, model);
                        run.Clear();
                        run.Add(point);
                        startIndex = endIndex;
                        hasInside = false;
                        hasOutside = false;
                    }
                    else if (run.Count > 2)
                    {
                        PointF[] head = CopyPointRange(run, 0, splitIndex);
                        if (model.HasPointFormats())
                        {
                            DrawSampledPoints(context, model.GetDataPoints(), head, curveTension, startIndex, startIndex + splitIndex, skippedIndices);
                        }
                        else
                        {
                            context.DrawCurve(pen, head, curveTension);
                        }
                        DrawCurvedSegments(context, pen, CopyPointRange(run, splitIndex, run.Count - 1), segmentTension, startIndex + splitIndex, endIndex, skippedIndices, model);
                        run.Clear();
                        run.Add(point);
                        startIndex = endIndex;
                        hasInside = false;
                        hasOutside = false;
                    }
                }
                hasInside = true;
            }
            else
            {
                // Leaving the clip after inside points flushes the run as curved segments and
                // starts a new run at this point.
                if (hasInside)
                {
                    DrawCurvedSegments(context, pen, ToPointArray(run), segmentTension, startIndex, endIndex, skippedIndices, model);
                    run.Clear();
                    run.Add(point);
                    startIndex = endIndex;
                    hasInside = false;
                    hasOutside = false;
                }
                hasOutside = true;
            }
        }

        // A single leftover point draws nothing. A run that ended inside uses curved segments; any
        // other run is drawn as a single curve.
        if (run.Count <= 1)
        {
            return;
        }

        if (hasInside)
        {
            DrawCurvedSegments(context, pen, ToPointArray(run), segmentTension, startIndex, endIndex, skippedIndices, model);
            return;
        }

        PointF[] remaining = ToPointArray(run);
        if (model.HasPointFormats())
        {
            DrawSampledPoints(context, model.GetDataPoints(), remaining, curveTension, startIndex, endIndex, skippedIndices);
        }
        else
        {
            context.DrawCurve(pen, remaining, curveTension);
        }
    }
}
