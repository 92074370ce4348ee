/*
 * Positions and draws data-point labels, and strokes a series' screen points as connected lines or
 * curves. PlaceLabel measures a label and picks its top edge from the label's placement and the
 * inside flag. For bar series it pulls the label back within the bar, then sizes the label frame
 * and draws its text. RenderPathSegments nulls points that fail the entry clip test. It then
 * either splits the points into runs at gaps and hands each run to DrawSegmentRuns, or builds
 * angled paths that restart wherever a point's format changes. DrawSegmentRuns cuts runs at steep
 * jumps that change the clip result and passes the pieces to StrokeSmoothPoints, which lowers
 * curve tension for large spans.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayout3
{
    /// <summary>
    /// The vertical position comes from the placement switch, where the inside flag swaps the two
    /// edges. The extra 5 after a top edge and the -1 before a bottom edge leave a small gap from
    /// that edge.
    /// </summary>
    private static void PlaceLabel(RenderContext context, AxisRange range, int seriesIndex, int pointIndex, RectangleF bounds, bool inside, int textIndex)
    {
        NodeList nodes = range.Owner().Nodes();
        SliceLabel label = nodes.SeriesAt(seriesIndex).Values2().PointAt(pointIndex).Label();
        SizeF size = TextLayoutHelper.MeasureText(context, range, nodes, seriesIndex, pointIndex, textIndex);
        // Centres the measured text horizontally on bounds. Example: X 100, width 40 and text
        // width 20 give x = 110.
        float x = bounds.X + bounds.Width / 2f - size.Width / 2f;
        float y;
        switch (label.Placement())
        {
            case LabelPlacement.Center:
                {
                    y = bounds.Y + bounds.Height / 2f - size.Height / 2f;
                    break;
                }
            case LabelPlacement.InsideBase:
                {
                    if (inside)
                    {
                        y = bounds.Y + bounds.Height - size.Height;
                        int dis = -1;
                        y += dis;
                    }
                    else
                    {
                        y = bounds.Y;
                        int dis = 5;
                        y += dis;
                    }
                    break;
                }
            case LabelPlacement.InsideEnd:
                {
                    if (inside)
                    {
                        y = bounds.Y;
                        int dis = 5;
                        y += dis;
                    }
                    else
                    {
                        y = bounds.Y + bounds.Height - size.Height;
                        int dis = -1;
                        y += dis;
                    }
                    break;
                }
            default:
                {
                    if (inside)
                    {
                        // With inside set, the label sits just above bounds.Y. Otherwise it sits 5
                        // units below bounds.Bottom.
                        y = bounds.Y - size.Height;
                        int dis = -1;
                        y += dis;
                    }
                    else
                    {
                        y = bounds.Y + bounds.Height;
                        int dis = 5;
                        y += dis;
                    }
                    break;
                }
        }

        ChartSeries2 series = nodes.SeriesAt(seriesIndex);
        // Bar labels only. With inside set, a label whose bottom plus Padding passes bounds.Bottom
        // moves up by exactly the overflow. Otherwise a label above bounds.Y drops to bounds.Y.
        // Example: bottom 200, y 190, height 12 and padding 2 give an overflow of 4, so y becomes
        // 186.
        if (series.IsAnyKind(new SymbolSet[] { SymbolSet.Bar }))
        {
            if (inside)
            {
                if (y + TextLayoutHelper.Padding + size.Height > bounds.Bottom)
                {
                    y -= y + TextLayoutHelper.Padding + size.Height - bounds.Bottom;
                }
            }
            else if (y < bounds.Y)
            {
                y += bounds.Y - y;
            }
        }

        // Position is rounded to the nearest unit while size is rounded up, so the frame is at
        // least as large as the measured text. Arrange runs after Bounds is set and before
        // TextBounds is read for drawing.
        label.Frame().Bounds = new Rectangle(GeometryHelper.RoundToInt(x), GeometryHelper.RoundToInt(y), GeometryHelper.CeilToInt(size.Width), GeometryHelper.CeilToInt(size.Height));
        label.Frame().Arrange();
        TextLayoutHelper.DrawTextInRectangle(context, range, nodes, seriesIndex, pointIndex, label.Frame().TextBounds);
    }

    /// <summary>
    /// The graphics state is saved first and restored at the end, so the clip set here does not
    /// reach later drawing. The caller's points list is changed in place: entries that fail the
    /// clip filter become null.
    /// </summary>
    internal static void RenderPathSegments(RenderContext context, ChartSeries2 series, IList points, Pen pen, Rectangle clip)
    {
        GraphicsState state = context.SaveState();
        // Read before SetClip, so the filter below uses the clip in effect on entry, not clip.
        RectangleF clipBounds = context.GetClipBounds();
        context.SetClip(clip);
        // For the four line kinds every point takes part. For other kinds, a data point's blank,
        // invisible and marked flags decide whether it is passed over.
        bool drawAllPoints = series.CurrentKind() == SymbolSet.LineMarkers
            || series.CurrentKind() == SymbolSet.StackedLineMarkers
            || series.CurrentKind() == SymbolSet.Line
            || series.CurrentKind() == SymbolSet.StackedLine;

        for (int i = 0; i < points.Count; i++)
        {
            if (points[i] == null)
            {
                continue;
            }
            PointF point = (PointF)points[i];
            // Each point is scaled down by ten before the test against the entry clip bounds. A
            // failing point is nulled, so the later loops treat it as a gap.
            if (StrokeDrawing.IsOutside(new PointF(point.X / 10f, point.Y / 10f), clipBounds))
            {
                points[i] = null;
            }
        }

        if (series.SplitsOnGaps())
        {
            if (points.Count > 1)
            {
                ArrayList run = new ArrayList();
                int runStart = 0;
                ArrayList skipped = new ArrayList();
                for (int index = 0; index < points.Count; index++)
                {
                    DataPoint dataPoint = series.Values2().PointAt(index);
                    // For radar kinds the last screen point closes the shape, so its data comes
                    // from point 0.
                    if (index == points.Count - 1
                        && (series.CurrentKind() == SymbolSet.Radar || series.CurrentKind() == SymbolSet.RadarMarkers))
                    {
                        dataPoint = series.Values2().PointAt(0);
                    }

                    // A missing data point ends the current run, as a nulled screen point does
                    // below. The run is drawn only with at least two points, and skipped is reset
                    // along with it.
                    if (dataPoint == null)
                    {
                        if (run.Count > 1)
                        {
                            DrawSegmentRuns(context, pen, run, clip, runStart, index, skipped, series);
                        }
                        run.Clear();
                        skipped.Clear();
                        continue;
                    }

                    // Filtered points are recorded in skipped but do not end the run, so the line
                    // bridges them. DrawSegmentRuns uses skipped to map run positions back to data
                    // indices.
                    if (!drawAllPoints && (dataPoint.IsBlank() || dataPoint.IsInvisible() || !dataPoint.IsMarked()))
                    {
                        skipped.Add(index);
                        continue;
                    }

                    if (points[index] == null)
                    {
                        if (run.Count > 1)
                        {
                            DrawSegmentRuns(context, pen, run, clip, runStart, index, skipped, series);
                        }
                        run.Clear();
                        skipped.Clear();
                        continue;
                    }

                    PointF point = (PointF)points[index];
                    run.Add(point);
                    if (run.Count == 1)
                    {
                        runStart = index;
                    }
                }

                if (run.Count > 1)
                {
                    // The final run is closed with the last index as its end.
                    DrawSegmentRuns(context, pen, run, clip, runStart, points.Count - 1, skipped, series);
                }
            }
        }
        else if (points.Count > 1)
        {
            ArrayList pathPoints = new ArrayList();
            object previous = points[0];
            // currentPoint is the data point whose format styles the path being built. It is
            // non-null whenever pathPoints holds two or more points, because each add after the
            // first comes with a non-null nextPoint, so the Format call below has an object.
            DataPoint currentPoint = series.Values2().PointAt(0);
            if (previous != null)
            {
                pathPoints.Add(previous);
            }

            for (int index = 1; index < points.Count; index++)
            {
                object point = points[index];
                DataPoint nextPoint = series.Values2().PointAt(index);
                if (index == points.Count - 1
                    && (series.CurrentKind() == SymbolSet.Radar || series.CurrentKind() == SymbolSet.RadarMarkers))
                {
                    nextPoint = series.Values2().PointAt(0);
                }

                // A filtered point is passed over without ending the path, so the line runs
                // straight past it.
                if (nextPoint != null && !drawAllPoints
                    && (nextPoint.IsBlank() || nextPoint.IsInvisible() || nextPoint.IsMarked()))
                {
                    continue;
                }

                // A gap ends the path. The point at the gap is not carried over, so the next path
                // begins with the following point.
                if (nextPoint == null || point == null)
                {
                    if (pathPoints.Count > 1)
                    {
                        DrawAngledPath(context, ToPointArray(pathPoints), currentPoint);
                    }
                    pathPoints.Clear();
                    currentPoint = nextPoint;
                    continue;
                }

                // On a format change the path so far is drawn with the old format, and a new path
                // starts from its last point so the pieces stay joined. Example: formats A, A, B
                // at points 0, 1, 2 draw 0–1 with A, then 1–2 with B.
                if (pathPoints.Count > 1 && !currentPoint.Format.SameAs(nextPoint.Format))
                {
                    DrawAngledPath(context, ToPointArray(pathPoints), currentPoint);
                    currentPoint = nextPoint;
                    PointF lastPoint = (PointF)pathPoints[pathPoints.Count - 1];
                    pathPoints.Clear();
                    pathPoints.Add(lastPoint);
                    pathPoints.Add(point);
                    continue;
                }

                pathPoints.Add(point);
                currentPoint = nextPoint;
            }

            if (pathPoints.Count > 1)
            {
                DrawAngledPath(context, ToPointArray(pathPoints), currentPoint);
            }
        }

        context.RestoreState(state);
    }

    /// <summary>
    /// Receives one run of screen points together with the data index range it covers; both indices
    /// are recomputed here as the points are walked. Runs of fewer than three points are drawn as
    /// one curve at tension 0.5, or through the overload taking the series values when the series
    /// is Hidden.
    /// </summary>
    private static void DrawSegmentRuns(RenderContext context, Pen pen, IList points, Rectangle clip, int startIndex, int endIndex, ArrayList skipped, ChartSeries2 series)
    {
        float tension = 0.3f;
        float curveTension = 0.5f;
        int minPoints = 3;
        if (points.Count < minPoints)
        {
            PointF[] all = ToPointArray(points);
            if (series.Hidden())
            {
                DrawSegmentRuns(context, series.Values2(), all, curveTension, startIndex, endIndex, skipped);
                return;
            }
            context.DrawCurve(pen, all, curveTension);
            return;
        }

        ArrayList run = new ArrayList();
        bool wasInside = false;
        bool wasOutside = false;
        // endIndex tracks the data index of the latest point added. It steps by one per point and
        // jumps over any index in skipped, since skipped points were left out of the run. Example:
        // startIndex 4 and skipped {6} map the run's points to 4, 5 and 7.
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
                while (skipped.Contains(endIndex))
                {
                    endIndex++;
                }
            }

            // Only a sharp change reaches the clip check: the last slope must be at least 2 in
            // size and the rise at least 8 times the previous rise. Otherwise the point joins the
            // run without touching the flags. Example: y values 10, 11 and 30 at unit x steps give
            // slope 19 and ratio 19, so the point is checked. Float division by zero throws
            // nothing, and NaN fails both tests.
            if (run.Count >= 3)
            {
                PointF first = (PointF)run[run.Count - 3];
                PointF second = (PointF)run[run.Count - 2];
                float slope = (point.Y - second.Y) / (point.X - second.X);
                float previousRise = second.Y - first.Y;
                float rise = point.Y - second.Y;
                if (Math.Abs(slope) < 2f || rise / previousRise < 8f)
                {
                    continue;
                }
            }

            // inside holds the IsOutside result against clip; the branches below split the run
            // where this value changes between points.
            bool inside = StrokeDrawing.IsOutside(point, clip);
            if (!inside)
            {
                // A false result after a true one flushes the run as a smooth stroke and restarts
                // it from this point. The flags are reset here and set again for this point below.
                if (wasInside)
                {
                    StrokeSmoothPoints(context, pen, ToPointArray(run), tension, startIndex, endIndex, skipped, series);
                    run.Clear();
                    run.Add(point);
                    startIndex = endIndex;
                    wasInside = false;
                    wasOutside = false;
                }
            }
            else if (wasOutside)
            {
                // split is the position of the point before this one. Following points that also
                // give true are pulled into this run. index is stepped back so the loop's
                // increment lands on the first point that did not.
                int split = run.Count - 1 - 1;
                index++;
                while (index < points.Count)
                {
                    PointF next = (PointF)points[index];
                    if (!StrokeDrawing.IsOutside(next, clip))
                    {
                        break;
                    }
                    run.Add(next);
                    index++;
                }
                index--;

                // With only two points, or a split at the start, there is nothing to divide, so
                // the whole run is stroked smoothly.
                if (run.Count == 2 || split == 0)
                {
                    StrokeSmoothPoints(context, pen, ToPointArray(run), tension, startIndex, endIndex, skipped, series);
                    run.Clear();
                    run.Add(point);
                    startIndex = endIndex;
                    wasInside = false;
                    wasOutside = false;
                }
                else if (run.Count > 2)
                {
                    // Otherwise the part up to split is drawn at the plain 0.5 tension. The rest,
                    // from split onward, is stroked smoothly with its start index moved on by
                    // split.
                    PointF[] head = ToPointArrayRange(run, 0, split);
                    if (series.Hidden())
                    {
                        DrawSegmentRuns(context, series.Values2(), head, curveTension, startIndex, startIndex + split, skipped);
                    }
                    else
                    {
                        context.DrawCurve(pen, head, curveTension);
                    }
                    StrokeSmoothPoints(context, pen, ToPointArrayRange(run, split, run.Count - 1), tension, startIndex + split, endIndex, skipped, series);
                    run.Clear();
                    run.Add(point);
                    startIndex = endIndex;
                    wasInside = false;
                    wasOutside = false;
                }
            }

            if (!inside)
            {
                wasOutside = true;
            }
            else
            {
                wasInside = true;
            }
        }

        // Leftover points are stroked smoothly if a true result was seen in this run; otherwise
        // they are drawn at tension 0.5.
        if (run.Count > 1)
        {
            if (wasInside)
            {
                StrokeSmoothPoints(context, pen, ToPointArray(run), tension, startIndex, endIndex, skipped, series);
                return;
            }
            PointF[] rest = ToPointArray(run);
            if (series.Hidden())
            {
                DrawSegmentRuns(context, series.Values2(), rest, curveTension, startIndex, endIndex, skipped);
                return;
            }
            context.DrawCurve(pen, rest, curveTension);
        }
    }

    /// <summary>
    /// Takes the larger of the magnitudes reported for the bounding box's width and height. Above
    /// 4, it scales tension down by a factor of ten per step, giving large spans a flatter curve.
    /// Example: magnitude 6 turns 0.3 into 0.3 × 10^-2 = 0.003. An empty array leaves the box at
    /// zero size.
    /// </summary>
    private static void StrokeSmoothPoints(RenderContext context, Pen pen, PointF[] points, float tension, int startIndex, int endIndex, ArrayList skipped, ChartSeries2 series)
    {
        float minX = 0f;
        float maxX = 0f;
        float minY = 0f;
        float maxY = 0f;
        // The first point seeds all four bounds, so later points can only widen them.
        for (int i = 0; i < points.Length; i++)
        {
            if (i == 0)
            {
                minX = points[i].X;
                maxX = minX;
                minY = points[i].Y;
                maxY = minY;
                continue;
            }
            if (points[i].X < minX)
            {
                minX = points[i].X;
            }
            if (points[i].X > maxX)
            {
                maxX = points[i].X;
            }
            if (points[i].Y < minY)
            {
                minY = points[i].Y;
            }
            if (points[i].Y > maxY)
            {
                maxY = points[i].Y;
            }
        }

        int widthMagnitude = GeometryHelper.GetMagnitude((double)(maxX - minX));
        int heightMagnitude = GeometryHelper.GetMagnitude((double)(maxY - minY));
        int magnitude = widthMagnitude > heightMagnitude ? widthMagnitude : heightMagnitude;
        if (magnitude > 4)
        {
            tension *= (float)Math.Pow(10d, (double)(4 - magnitude));
        }

        // Hidden series go through the overload taking the series values instead of drawing with
        // pen.
        if (series.Hidden())
        {
            DrawSegmentRuns(context, series.Values2(), points, tension, startIndex, endIndex, skipped);
            return;
        }
        context.DrawCurve(pen, points, tension);
    }
}
