/*
 * Draws a data series' polyline onto a RenderContext and paints its point markers.
 * DrawScaledPolyline finds the points' bounding box, reduces the curve tension when the larger
 * extent is big, and then either draws the whole curve with one pen or hands off to
 * DrawPathSegments, which draws it piece by piece with a pen made from each node.
 * DrawSimplifiedPolyline first drops near-duplicate points, then splits the line at sharp turns;
 * straight runs become one path and each turn segment becomes a single line. DrawVisiblePoints
 * paints markers only for points inside slightly inflated bounds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

#pragma warning disable CS1591

internal partial struct LabelLayoutHelper
{
    private static void DrawScaledPolyline(RenderContext context, Pen pen, PointF[] points, float tension, int startIndex, int endIndex, ArrayList excluded, DataSeries series)
    {
        // The bounds start at zero, but the first point overwrites them, so all-negative
        // coordinates still work. An empty array leaves every bound at zero.
        float minX = 0f;
        float maxX = 0f;
        float minY = 0f;
        float maxY = 0f;
        for (int i = 0; i < points.Length; i++)
        {
            if (i == 0)
            {
                minX = points[i].X;
                maxX = minX;
                minY = points[i].Y;
                maxY = minY;
            }
            else
            {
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
        }

        int width = MathUtil.awzr((double)(maxX - minX));
        int height = MathUtil.awzr((double)(maxY - minY));
        // The extent is the larger of the converted width and height, so one very tall or very
        // wide series is enough to trigger damping.
        int extent = ((width > height) ? width : height);
        if (extent > 4)
        {
            // The tension shrinks tenfold for each unit of extent above 4. For example, an extent
            // of 6 multiplies it by 10^-2, so 0.5 becomes 0.005.
            tension *= (float)Math.Pow(10.0, 4 - extent);
        }

        // When the series check is false, the whole array is drawn in one call with the caller's
        // pen. Otherwise each node supplies its own pen.
        if (!series.__nb17ef6d19c7a5b1ee83b907c())
        {
            context.__n5feceb66ffc86f38d952786c(pen, points, tension);
        }
        else
        {
            DrawPathSegments(context, series.mnb(), points, tension, startIndex, endIndex, excluded);
        }
    }

    private static void DrawPathSegments(RenderContext context, NodeList nodes, PointF[] points, float tension, int startIndex, int endIndex, ArrayList excluded)
    {
        // The segment counter only moves forward for nodes that are actually processed. Excluded,
        // out-of-range and null nodes do not consume a segment, so points[segment] follows the
        // drawn nodes rather than the node index i.
        int segment = 0;
        for (int i = startIndex + 1; i <= endIndex; i++)
        {
            if (excluded.Contains(i) || i >= nodes.Count)
            {
                continue;
            }

            DataPoint3 point = nodes.ong(i);
            if (point == null)
            {
                continue;
            }

            Pen pen = StrokeDrawer.CreatePen(point.xid());
            try
            {
                // Node i draws the single curve piece from points[segment] to the next point. Once
                // no pair is left, drawing stops but the counter still advances.
                if (segment < points.Length - 1)
                {
                    context.__n5feceb66ffc86f38d952786c(pen, points, segment, 1, tension);
                }

                segment++;
            }
            finally
            {
                // The pen is disposed in the finally block so it is released even if the draw call
                // throws.
                if (pen != null)
                {
                    pen.Dispose();
                }
            }
        }
    }

    private static PointF[] ToPointArray(IList list)
    {
        PointF[] array = new PointF[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            // Each element is unboxed to PointF, so any other element type throws.
            array[i] = (PointF)list[i];
        }

        return array;
    }

    private static PointF[] ToPointArrayRange(IList list, int first, int last)
    {
        // The range is inclusive at both ends. For example, first 2 and last 5 give a four-element
        // array.
        PointF[] array = new PointF[last - first + 1];
        for (int i = first; i <= last; i++)
        {
            array[i - first] = (PointF)list[i];
        }

        return array;
    }

    private static void DrawSimplifiedPolyline(RenderContext context, PointF[] points, DataPoint3 point)
    {
        // With fewer than three points only the first two are joined, so at least two points must
        // be passed in.
        if (points.Length < 3)
        {
            StrokeDrawer.DrawLine(context, points[0], points[1], point.xid());
            return;
        }

        // Removing near-duplicates first keeps the angle test from seeing zero-length sides in
        // most cases.
        RemoveEmptyPoints(ref points);
        ArrayList run = new ArrayList();
        PointF previous = points[0];
        PointF current = points[1];
        run.Add(previous);
        run.Add(current);
        for (int i = 2; i < points.Length; i++)
        {
            PointF next = points[i];
            // This is the angle at current between previous and next, where 180° means straight.
            // For example, (0,0),(10,0),(20,0) gives cosine -1, so 180°, and the point stays in
            // the run. (0,0),(10,0),(1,0) gives cosine 1, so 0°, and the line splits there.
            double angle = ComputeAngle(previous, current, next);
            angle = angle * 180.0 / Math.PI;
            if (angle < 30.0)
            {
                // At a sharp turn the current run is closed off, the turning segment is drawn on
                // its own, and a new run begins from current and next.
                DrawPathOutline(context, run, point);
                StrokeDrawer.DrawLine(context, current, next, point.xid());
                previous = current;
                current = next;
                run.Clear();
                run.Add(previous);
                run.Add(current);
            }
            else
            {
                run.Add(next);
                previous = current;
                current = next;
            }
        }

        // Draws whatever run is left after the last point.
        if (run.Count > 1)
        {
            DrawPathOutline(context, run, point);
        }
    }

    private static double ComputeAngle(PointF first, PointF vertex, PointF last)
    {
        double sideA = Math.Sqrt(Math.Pow(vertex.Y - first.Y, 2.0) + Math.Pow(vertex.X - first.X, 2.0));
        double sideB = Math.Sqrt(Math.Pow(last.Y - vertex.Y, 2.0) + Math.Pow(last.X - vertex.X, 2.0));
        double opposite = Math.Sqrt(Math.Pow(last.Y - first.Y, 2.0) + Math.Pow(last.X - first.X, 2.0));
        // This is the law of cosines. If a side is zero the ratio becomes NaN, the angle
        // comparison fails, and the point simply joins the run.
        double cosine = (Math.Pow(sideA, 2.0) + Math.Pow(sideB, 2.0) - Math.Pow(opposite, 2.0)) / (2.0 * sideA * sideB);
        return Math.Acos(cosine);
    }

    private static void DrawPathOutline(RenderContext context, ArrayList run, DataPoint3 point)
    {
        if (run.Count == 2)
        {
            StrokeDrawer.DrawLine(context, (PointF)run[0], (PointF)run[1], point.xid());
            return;
        }

        // Runs longer than two points go into one GraphicsPath so the joins are stroked as one
        // connected figure.
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] points = ToPointArray(run);
        graphicsPath.AddLines(points);
        {
            Pen pen = StrokeDrawer.CreatePen(point.xid());
            try
            {
                context.__n5feceb66ffc86f38d952786c(pen, graphicsPath);
            }
            finally
            {
                if (pen != null)
                {
                    pen.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Removes, in place, each point that lies within 1 unit in both X and Y of the last kept
    /// point. It stops once only two points remain. For example, (0,0),(0.5,0.5),(0.9,0.2),(3,3)
    /// leaves (0,0),(3,3).
    /// </summary>
    private static void RemoveCollinearPoints(ArrayList list)
    {
        PointF previous = PointF.Empty;
        if (list.Count > 0)
        {
            previous = (PointF)list[0];
        }

        for (int i = 1; i < list.Count; i++)
        {
            PointF current = (PointF)list[i];
            if (list.Count <= 2)
            {
                return;
            }

            if (Math.Abs(previous.X - current.X) < 1f && Math.Abs(previous.Y - current.Y) < 1f)
            {
                list.RemoveAt(i);
                // Stepping back means the element that shifted into slot i gets checked next.
                i--;
            }
            else
            {
                previous = (PointF)list[i];
            }
        }
    }

    /// <summary>
    /// Uses the same nearness rule as RemoveCollinearPoints, but on an array. Dropped slots are
    /// first marked PointF.Empty and then compacted into a new, shorter array that replaces the
    /// caller's reference.
    /// </summary>
    private static void RemoveEmptyPoints(ref PointF[] points)
    {
        PointF previous = PointF.Empty;
        if (points.Length > 0)
        {
            previous = points[0];
        }

        int removed = 0;
        for (int i = 1; i < points.Length; i++)
        {
            PointF current = points[i];
            // Thinning stops once only two points would remain.
            if (points.Length - removed <= 2)
            {
                break;
            }

            if (Math.Abs(previous.X - current.X) < 1f && Math.Abs(previous.Y - current.Y) < 1f)
            {
                points[i] = PointF.Empty;
                removed++;
            }
            else
            {
                previous = points[i];
            }
        }

        if (removed > 0)
        {
            PointF[] array = new PointF[points.Length - removed];
            int index = 0;
            for (int j = 0; j < points.Length; j++)
            {
                if (!points[j].IsEmpty)
                {
                    array[index] = points[j];
                    index++;
                }
            }

            points = array;
        }
    }

    internal static void DrawVisiblePoints(RenderContext context, DataSeries series, IList points, Rectangle bounds)
    {
        bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // Growing the bounds by one unit on each side keeps markers that sit on the edge.
        bounds.Inflate(1, 1);
        for (int i = 0; i < points.Count; i++)
        {
            object obj = points[i];
            if (obj == null)
            {
                continue;
            }

            // The node is read by the same index as the points list, so the list must line up with
            // the series nodes. Null entries are skipped.
            DataPoint3 point = series.mnb().ong(i);
            PointF location = (PointF)obj;
            if (location.X < bounds.X || location.X > bounds.Right || location.Y < bounds.Y || location.Y > bounds.Bottom)
            {
                continue;
            }

            // A marker is painted only when the point's marker object passes kcc(). Its
            // __nd4735e3a265e16eee03f5971 value is passed as the float argument.
            if (point.__n4b227777d4dd1fc61c6f884f().kcc())
            {
                BackgroundPainter.mkn(context, location.X, location.Y, point.__n4b227777d4dd1fc61c6f884f(), (float)point.__n4b227777d4dd1fc61c6f884f().__nd4735e3a265e16eee03f5971(), false);
            }
        }
    }
}
