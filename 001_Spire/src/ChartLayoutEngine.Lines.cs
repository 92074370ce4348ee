// Pieces of ChartLayoutEngine moved out of ChartLayoutEngine.3.cs (DrawSeriesLines, DrawLineSegments) and
// ChartLayoutEngine.5.cs (TryClipLabel), whose label steps wait on TableCellPainter.cs: the line layouts call these alone.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutEngine
{
    internal static void DrawSeriesLines(RenderContext3 context, ChartSeries2 series, IList points, Pen pen, Rectangle plotBounds)
    {
        // The graphics state is restored on every return path, so the plot clip never leaks to the
        // caller.
        GraphicsState state = context.SaveState();
        RectangleF clipBounds = context.GetClipBounds();
        context.SetClip(plotBounds);
        bool stacked = false;
        switch (series.GetChartType())
        {
            case ChartType_Chart.Line100PercentStacked:
            case ChartType_Chart.Line100PercentStackedWithDataMarkers:
            case ChartType_Chart.LineStacked:
            case ChartType_Chart.LineStackedWithDataMarkers:
                stacked = true;
                break;
        }
        for (int index = 0; index<points.Count; index++)
        {
            if (points[index]==null)
            {
                continue;
            }
            PointF point = (PointF)points[index];
            // Points are checked at one tenth of their value against the clip bounds saved before
            // the plot clip was set. Points outside are set to null in the caller's list, which
            // breaks the line there.
            if (PenFactory.IsOutside(new PointF(point.X/10f, point.Y/10f), clipBounds))
            {
                points[index] = null;
            }
        }
        bool isRadar = series.GetChartType()==ChartType_Chart.Radar||series.GetChartType()==ChartType_Chart.RadarWithDataMarkers;
        if (!series.IsSmooth())
        {
            if (points.Count<=1)
            {
                context.RestoreState(state);
                return;
            }
            ArrayList pathPoints = new ArrayList();
            object firstPoint = points[0];
            DataPoint2 currentPoint = series.GetDataPoints().GetPoint(0);
            if (firstPoint!=null)
            {
                pathPoints.Add(firstPoint);
            }
            for (int index = 1; index<points.Count; index++)
            {
                object point = points[index];
                DataPoint2 dataPoint = series.GetDataPoints().GetPoint(index);
                // A radar line closes back on its first point, so the closing point takes point
                // 0's data point and format.
                if (index==points.Count-1&&isRadar)
                {
                    dataPoint = series.GetDataPoints().GetPoint(0);
                }
                // Non-stacked series skip blank, hidden or skipped points and join their
                // neighbours directly. Stacked series keep them in the line.
                if (dataPoint!=null&&!stacked&&(dataPoint.IsBlank()||dataPoint.IsHidden()||dataPoint.IsSkipped()))
                {
                    continue;
                }
                // A missing data point or a clipped point breaks the line. The path so far is
                // drawn on its own, and a new one starts after the gap.
                if (dataPoint==null||point==null)
                {
                    if (pathPoints.Count>1)
                    {
                        DrawAngledPath(context, ToPointArray(pathPoints), currentPoint);
                    }
                    pathPoints.Clear();
                    currentPoint = dataPoint;
                    continue;
                }
                // When the format changes, the path so far is drawn. The new path starts from its
                // last point, so the two paths meet with no gap.
                if (!currentPoint.GetFormat().IsSameAs(dataPoint.GetFormat())&&pathPoints.Count>1)
                {
                    DrawAngledPath(context, ToPointArray(pathPoints), currentPoint);
                    currentPoint = dataPoint;
                    PointF lastPoint = (PointF)pathPoints[pathPoints.Count-1];
                    pathPoints.Clear();
                    pathPoints.Add(lastPoint);
                    pathPoints.Add(point);
                    continue;
                }
                pathPoints.Add(point);
                currentPoint = dataPoint;
            }
            if (pathPoints.Count>1)
            {
                DrawAngledPath(context, ToPointArray(pathPoints), currentPoint);
            }
            context.RestoreState(state);
            return;
        }
        if (points.Count<=1)
        {
            context.RestoreState(state);
            return;
        }
        ArrayList segment = new ArrayList();
        int segmentStart = 0;
        ArrayList skipped = new ArrayList();
        for (int index = 0; index<points.Count; index++)
        {
            DataPoint2 dataPoint = series.GetDataPoints().GetPoint(index);
            if (index==points.Count-1&&isRadar)
            {
                dataPoint = series.GetDataPoints().GetPoint(0);
            }
            if (dataPoint!=null&&!stacked&&(dataPoint.IsBlank()||dataPoint.IsHidden()||dataPoint.IsSkipped()))
            {
                // Skipped indices are remembered so the later segment drawing can map curve points
                // back to the right data points.
                skipped.Add(index);
                continue;
            }
            if (dataPoint==null||points[index]==null)
            {
                if (segment.Count>1)
                {
                    DrawLineSegments(context, pen, segment, plotBounds, segmentStart, index, skipped, series);
                }
                segment.Clear();
                skipped.Clear();
                continue;
            }
            segment.Add((PointF)points[index]);
            if (segment.Count==1)
            {
                segmentStart = index;
            }
        }
        if (segment.Count>1)
        {
            DrawLineSegments(context, pen, segment, plotBounds, segmentStart, points.Count-1, skipped, series);
        }
        context.RestoreState(state);
    }

    private static void DrawLineSegments(RenderContext3 context, Pen pen, IList points, Rectangle bounds, int startIndex, int endIndex, ArrayList skipped, ChartSeries2 series)
    {
        // The outline tension applies to the parts that leave the bounds; the normal curve uses
        // the looser tension.
        float outlineTension = 0.3f;
        float curveTension = 0.5f;
        int minimumCount = 3;
        // Too few points to test for steep jumps, so the segment is drawn as one curve.
        if (points.Count<minimumCount)
        {
            PointF[] allPoints = ToPointArray(points);
            // With per-point formats, each span is drawn in its own point's format instead of with
            // the shared pen.
            if (series.HasPointFormats())
            {
                DrawSegments(context, series.GetDataPoints(), allPoints, curveTension, startIndex, endIndex, skipped);
            }
            else
            {
                context.DrawCurve(pen, allPoints, curveTension);
            }
            return;
        }
        ArrayList segment = new ArrayList();
        bool hasOutside = false;
        bool hasInside = false;
        // endIndex follows the data-point index of the newest point in the segment, and skipped
        // indices are stepped over. This keeps per-point formats lined up even though blank or
        // hidden points are missing from the list.
        endIndex = startIndex;
        int index = 0;
        while (index<points.Count)
        {
            PointF point = (PointF)points[index];
            segment.Add(point);
            if (segment.Count==1)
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
            if (segment.Count>=minimumCount)
            {
                PointF first = (PointF)segment[segment.Count-3];
                PointF middle = (PointF)segment[segment.Count-2];
                float slope = (point.Y-middle.Y)/(point.X-middle.X);
                float previousRise = middle.Y-first.Y;
                float rise = point.Y-middle.Y;
                // Only a sharp jump is checked against the bounds: the slope must be at least 2
                // and the rise at least 8 times the previous rise. For example, a rise of 1 then
                // 10 gives a ratio of 10. Smaller changes are added without a check. A zero
                // previous rise gives an infinite or NaN ratio, and NaN fails the comparison, so
                // that point is checked.
                if (Math.Abs(slope)<2f||rise/previousRise<8f)
                {
                    index++;
                    continue;
                }
            }
            bool outside = PenFactory.IsOutside(point, bounds);
            if (!outside)
            {
                if (hasOutside)
                {
                    DrawScaledOutline(context, pen, ToPointArray(segment), outlineTension, startIndex, endIndex, skipped, series);
                    segment.Clear();
                    segment.Add(point);
                    startIndex = endIndex;
                    hasOutside = false;
                    hasInside = false;
                }
            }
            else if (hasInside)
            {
                // Gathers the run of points that follow outside the bounds. The index is stepped
                // back afterwards so the loop's own increment lands on the first point back
                // inside.
                int splitIndex = segment.Count-2;
                index++;
                while (index<points.Count)
                {
                    PointF next = (PointF)points[index];
                    if (!PenFactory.IsOutside(next, bounds))
                    {
                        break;
                    }
                    segment.Add(next);
                    index++;
                }
                index--;
                if (segment.Count==2||splitIndex==0)
                {
                    DrawScaledOutline(context, pen, ToPointArray(segment), outlineTension, startIndex, endIndex, skipped, series);
                    segment.Clear();
                    segment.Add(point);
                    startIndex = endIndex;
                    hasOutside = false;
                    hasInside = false;
                }
                else if (segment.Count>2)
                {
                    // The part before the split is drawn as a normal curve. The part from the
                    // split point to the end, which includes the outside run, is drawn as an
                    // outline.
                    PointF[] head = ToPointArrayRange(segment, 0, splitIndex);
                    if (series.HasPointFormats())
                    {
                        DrawSegments(context, series.GetDataPoints(), head, curveTension, startIndex, startIndex+splitIndex, skipped);
                    }
                    else
                    {
                        context.DrawCurve(pen, head, curveTension);
                    }
                    DrawScaledOutline(context, pen, ToPointArrayRange(segment, splitIndex, segment.Count-1), outlineTension, startIndex+splitIndex, endIndex, skipped, series);
                    segment.Clear();
                    segment.Add(point);
                    startIndex = endIndex;
                    hasOutside = false;
                    hasInside = false;
                }
            }
            if (outside)
            {
                hasOutside = true;
            }
            else
            {
                hasInside = true;
            }
            index++;
        }
        // A single point left over cannot form a curve.
        if (segment.Count<=1)
        {
            return;
        }
        if (hasOutside)
        {
            DrawScaledOutline(context, pen, ToPointArray(segment), outlineTension, startIndex, endIndex, skipped, series);
            return;
        }
        PointF[] remaining = ToPointArray(segment);
        if (series.HasPointFormats())
        {
            DrawSegments(context, series.GetDataPoints(), remaining, curveTension, startIndex, endIndex, skipped);
        }
        else
        {
            context.DrawCurve(pen, remaining, curveTension);
        }
    }

    /// <summary>
    /// Returns false when both ends lie on the same outer side of the bounds, more than the margin
    /// away. Otherwise each end is pulled back to within the margin outside the bounds.
    /// </summary>
    private static bool TryClipLabel(Rectangle bounds, ref float x1, ref float y1, ref float x2, ref float y2)
    {
        float margin = ChartLabelLayout3.ffr * 1.5f;

        if (x1 + margin <= bounds.X && x2 + margin <= bounds.X)
            return false;

        if (x1 - margin >= bounds.Right && x2 - margin >= bounds.Right)
            return false;

        if (y1 + margin <= bounds.Y && y2 + margin <= bounds.Y)
            return false;

        if (y1 - margin >= bounds.Bottom && y2 - margin >= bounds.Bottom)
            return false;

        if (x1 + margin < bounds.X)
            x1 = bounds.X - margin;

        if (x1 - margin > bounds.Right)
            x1 = bounds.Right + margin;

        if (x2 + margin < bounds.X)
            x2 = bounds.X - margin;

        if (x2 - margin > bounds.Right)
            x2 = bounds.Right + margin;

        if (y1 + margin < bounds.Y)
            y1 = bounds.Y - margin;

        if (y1 - margin > bounds.Bottom)
            y1 = bounds.Bottom + margin;

        if (y2 + margin < bounds.Y)
            y2 = bounds.Y - margin;

        if (y2 - margin > bounds.Bottom)
            y2 = bounds.Bottom + margin;

        return true;
    }
}
