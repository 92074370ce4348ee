using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutEngine
{
    internal static void PlaceAllLabels(RenderContext3 context, ChartModel2 model, ArrayList entries)
    {
        int index = 0;
        while (index<entries.Count) {
            object[] entry = (object[])entries[index];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            RectangleF bounds = (RectangleF)entry[2];
            ValueAxis axis = (ValueAxis)entry[3];
            bool isNegative = (bool)entry[4];
            // The scale is the same for every entry.
            int scale = (int)(model.GetScale()*MathUtil.ScaleFactor);
            PlaceLabel(context, axis, seriesIndex, pointIndex, bounds, isNegative, scale);
            index++;
        }
    }

    private static void PlaceLabel(RenderContext3 context, ValueAxis axis, int seriesIndex, int pointIndex, RectangleF bounds, bool isNegative, int scale)
    {
        ChartBuilder seriesCollection = axis.GetChart().GetSeriesCollection();
        BoundsHolder label = seriesCollection.GetSeries(seriesIndex).GetDataPoints().GetPoint(pointIndex).GetLabel();
        SizeF size = TableCellPainter.MeasureCell(context, axis, seriesCollection, seriesIndex, pointIndex, scale);
        // The label is always centred across the bar; only y depends on the position.
        float x = bounds.X+bounds.Width/2f-size.Width/2f;
        float y = 0f;
        int offset = 0;
        LabelPosition2 position = label.GetPosition();
        switch (position) {
            case LabelPosition2.Center:
                y = bounds.Y+bounds.Height/2f-size.Height/2f;
                break;
            case LabelPosition2.InsideEnd:
                // A negative bar grows downward, so its end is the bottom edge. The label sits 1
                // above that edge; for a positive bar it sits 5 below the top.
                if (isNegative) {
                    y = bounds.Y+bounds.Height-size.Height;
                    offset = -1;
                } else {
                    y = bounds.Y;
                    offset = 5;
                }
                y += offset;
                break;
            // The base is the opposite edge from the end, so the two cases swap compared with
            // InsideEnd.
            case LabelPosition2.InsideBase:
                if (isNegative) {
                    y = bounds.Y;
                    offset = 5;
                } else {
                    y = bounds.Y+bounds.Height-size.Height;
                    offset = -1;
                }
                y += offset;
                break;
            // Any other position is treated as outside end. The label goes above a positive bar,
            // or below a negative one.
            default:
                if (isNegative) {
                    y = bounds.Y-size.Height;
                    offset = -1;
                } else {
                    y = bounds.Y+bounds.Height;
                    offset = 5;
                }
                y += offset;
                break;
        }
        // Only column series are kept within their bar. A positive label is pushed down so it
        // never starts above the bar's top. A negative label, plus padding, is pulled up so it
        // never passes the bar's bottom.
        if (seriesCollection.GetSeries(seriesIndex).IsOfType(new ChartType_Chart[] { ChartType_Chart.Column }))
        {
            if (!isNegative)
            {
                if (y<bounds.Y)
                {
                    y += bounds.Y-y;
                }
            }
            else if (y+TableCellPainter.LabelPadding+size.Height>bounds.Bottom)
            {
                // For example, if the bottom is 100, the label height 20, the padding 2 and y is
                // 90, then y becomes 78.
                y -= y+TableCellPainter.LabelPadding+size.Height-bounds.Bottom;
            }
        }
        label.GetLayout().Bounds = new Rectangle(MathUtil.ToCoordinate(x), MathUtil.ToCoordinate(y), MathUtil.ToExtent(size.Width), MathUtil.ToExtent(size.Height));
        label.GetLayout().Update();
        TableCellPainter.RenderCell(context, axis, seriesCollection, seriesIndex, pointIndex, label.GetLayout().BoundsF);
    }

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
}
