/*
 * Draws line-series geometry on a RenderContext: curve segments styled per data point, polylines
 * broken at sharp bends, and marker glyphs for points inside a plot rectangle. DrawAngledPath
 * first thins near-duplicate points with RemoveEmptyPoints, then uses ComputeAngle at each
 * interior vertex to decide whether to extend the current run or flush it through DrawPointPath.
 * Point lists arrive as untyped IList or ArrayList values holding boxed PointF, which ToPointArray
 * and ToPointArrayRange unbox into arrays.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayout3
{
    private static void DrawSegmentRuns(RenderContext graph, DataSeries series, PointF[] pts, float tension, int maxStep, int lastStep, ArrayList outPonits)
    {
        // i counts only the steps that pass the filters, so pts index i lines up with the i-th
        // drawn step. Each accepted step draws the single curve segment starting at pts[i], in
        // that step's own line format.
        for (int i = 0, step = maxStep + 1; step <= lastStep; step++)
        {
            // Steps listed in outPonits, steps past the series end and missing points are skipped
            // without advancing i.
            if (outPonits.Contains(step))
                continue;
            if (step >= series.Count)
                continue;
            DataPoint temp = series.GetPoint(step);
            if (temp == null)
                continue;

            Pen outPen = StrokeDrawing.CreatePen(temp.GetLineFormat());
            if (i < pts.Length - 1)
            {
                graph.DrawCurve(outPen, pts, i, 1, tension);
            }
            i++;
        }
    }

    private static PointF[] ToPointArray(IList list)
    {
        PointF[] points = new PointF[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            // Every entry must be a boxed PointF, or the unboxing cast throws.
            points[i] = (PointF)list[i];
        }
        return points;
    }

    private static PointF[] ToPointArrayRange(IList list, int startPos, int endPos)
    {
        // endPos is inclusive: startPos 2 and endPos 4 copy list[2], list[3] and list[4] into a
        // three-point array.
        PointF[] points = new PointF[endPos - startPos + 1];
        for (int i = startPos; i <= endPos; i++)
        {
            points[i-startPos] = (PointF)list[i];
        }
        return points;
    }

    private static void DrawAngledPath(RenderContext graph, PointF[] pts, DataPoint point)
    {
        // With fewer than three points there is no bend to test, so the first two are joined
        // directly. At least two points are required.
        if (pts.Length < 3)
        {
            StrokeDrawing.DrawLine(graph, pts[0], pts[1], point.GetLineFormat());
            return;
        }

        RemoveEmptyPoints(ref pts);
        ArrayList list = new ArrayList();
        PointF pre = pts[0];
        PointF next = pts[1];

        list.Add(pre);
        list.Add(next);
        
        for (int i = 2; i < pts.Length; i++)
        {
            PointF curPos = pts[i];
            // ComputeAngle returns the angle at next, where 180 degrees means the three points are
            // collinear.
            double degree = ComputeAngle(pre, next, curPos);
            degree = degree * 180 / Math.PI;

            // For pre (0,0), next (10,0) and curPos (20,0), the angle is 180 degrees and the run
            // keeps growing. For curPos (0,1), cosB is about 200/201, giving roughly 5.7 degrees.
            // A NaN angle fails the test below 30, so it also extends the run.
            if (!(degree < 30))
            {
                list.Add(curPos);
                pre = next;
                next = curPos;
                continue;
            }

            // On a sharp turn, the run so far is flushed and the turning segment is stroked on its
            // own. That segment then seeds the next run.
            DrawPointPath(graph, list, point);
            StrokeDrawing.DrawLine(graph, next, curPos, point.GetLineFormat());

            pre = next;
            next = curPos;

            list.Clear();
            list.Add(pre);
            list.Add(next);
        }

        if (list.Count <= 1)
            return;

        DrawPointPath(graph, list, point);
    }

    private static double ComputeAngle(PointF a, PointF b, PointF c)
    {
        double ab = Math.Sqrt(Math.Pow(b.Y - a.Y, 2) + Math.Pow(b.X - a.X, 2));
        double bc = Math.Sqrt(Math.Pow(c.Y - b.Y, 2) + Math.Pow(c.X - b.X, 2));
        double ac = Math.Sqrt(Math.Pow(c.Y - a.Y, 2) + Math.Pow(c.X - a.X, 2));
        // Law of cosines for the angle at b, in radians from 0 to pi. A zero-length ab or bc gives
        // 0/0 and yields NaN.
        double cosB = (Math.Pow(ab, 2) + Math.Pow(bc, 2) - Math.Pow(ac, 2)) / (2 * ab * bc);
        return Math.Acos(cosB);
    }

    private static void DrawPointPath(RenderContext graph, ArrayList list, DataPoint point)
    {
        // Two points need no path, so they become a plain line.
        if (list.Count == 2)
        {
            StrokeDrawing.DrawLine(graph, (PointF)list[0], (PointF)list[1], point.GetLineFormat());
            return;
        }

        GraphicsPath path;
        path = new GraphicsPath();
        PointF[] pointFArr = ToPointArray(list);
        path.AddLines(pointFArr);
        Pen pen = StrokeDrawing.CreatePen(point.GetLineFormat());
        graph.DrawPath(pen, path);
        pen.Dispose();
    }

    private static void SimplifyPoints(ArrayList list)
    {
        PointF point = PointF.Empty;

        if (list.Count > 0)
        {
            point = (PointF)list[0];
        }

        for (int index = 1; index < list.Count; index++)
        {
            PointF curPoint = (PointF)list[index];

            if (list.Count <= 2)
                return;

            // Each point is compared with the last kept point, not the previous original one.
            // Removal stops once two points remain.
            if (Math.Abs(point.X - curPoint.X) < 1 && Math.Abs(point.Y - curPoint.Y) < 1)
            {
                list.RemoveAt(index);
                index--;
                continue;
            }
            point = (PointF)list[index];
        }
    }

    private static void RemoveEmptyPoints(ref PointF[] pts)
    {
        PointF point = PointF.Empty;

        if (pts.Length > 0)
        {
            point = pts[0];
        }

        int zeroCount = 0;
        for (int index = 1; index < pts.Length; index++)
        {
            PointF curPoint = pts[index];

            // At most enough points are dropped to leave two.
            if (pts.Length - zeroCount <= 2)
                break;

            if (Math.Abs(point.X - curPoint.X) < 1 && Math.Abs(point.Y - curPoint.Y) < 1)
            {
                // Dropped slots are marked Empty here and removed in the compaction below. The ref
                // parameter lets the caller receive the shorter array.
                pts[index] = PointF.Empty;
                zeroCount++;
                continue;
            }
            point = pts[index];
        }

        if (zeroCount > 0)
        {
            PointF[] newPoints = new PointF[pts.Length - zeroCount];

            for (int i = 0, j = 0; j < pts.Length; j++)
            {
                if (pts[j].IsEmpty)
                    continue;
                newPoints[i] = pts[j];
                i++;
            }
            pts = newPoints;
        }
    }

    internal static void DrawVisiblePoints(RenderContext graph, ChartSeries2 series, IList pts, Rectangle bounds)
    {
        bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // Growing the rectangle by one pixel on each side keeps points on the edge. Bounds
        // (10,10,100,50) become (9,9,102,52), so X from 9 through 111 is accepted.
        bounds.Inflate(1, 1);

        for (int i = 0; i < pts.Count; i++)
        {
            // The list position i is also the series point index. Null entries mark gaps.
            DataPoint point = series.Values2().GetPoint(i);
            object item = pts[i];

            if (item == null)
                continue;

            PointF pointF = (PointF)item;

            if (pointF.X < bounds.X)
                continue;
            if (pointF.X > bounds.Right)
                continue;
            if (pointF.Y < bounds.Y)
                continue;
            if (pointF.Y > bounds.Bottom)
                continue;
            if (!point.GetMarker().IsVisible())
                continue;

            ParagraphLayout.DrawBulletGlyph(graph, pointF.X, pointF.Y, point.GetMarker(), (float)point.GetMarker().GetSize());
        }
    }
}
