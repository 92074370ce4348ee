/*
 * Draws chart series lines and point markers onto a RenderContext2. DrawCurvedSegments finds the
 * points' extent, scales the curve tension down for large extents, and then either draws the whole
 * curve with one pen or hands off to DrawSampledPoints for one pen per data point. DrawPolyline
 * first thins out near-duplicate points with RemoveEmptyPoints, then walks the points with
 * AngleBetween and sends each run of gentle turns to DrawPath, breaking the run wherever a turn is
 * sharp. DrawVisiblePoints paints markers only for points inside the given bounds. Every member is
 * static and shares no state; the context and model are passed in on each call.
 */
using System;

internal partial struct ChartLayout2
{
    /// <summary>
    /// Draws a smooth line through the given points using cardinal splines
    /// </summary>
    /// <param name="points">points to draw through</param>
    /// <param name="tension">adjusts the smoothness</param>
    /// <param name="start">the index after which drawing starts</param>
    /// <param name="end">where to stop drawing</param>
    /// <param name="skipped">the indexes of the points to skip</param>
    private static void DrawCurvedSegments(RenderContext2 context, System.Drawing.Pen pen,
    System.Drawing.PointF[] points, float tension, int start, int end, System.Collections.ArrayList skipped,
    ChartModel3 model)
    {
        // The extents stay at 0 when points is empty, because the loop body never runs and nothing
        // overwrites the starting values.
        float minX = 0f, maxX = 0f, minY = 0f, maxY = 0f;

		//find extremums
        int s = 0;
        for (s = 0; s < points.Length; s++)
        {
            if (s == 0)
            {
                minX = maxX = points[s].X;
                minY = maxY = points[s].Y;
                continue;
            }

            if (points[s].X < minX)
                minX = points[s].X;
            else if (points[s].X > maxX)
                maxX = points[s].X;

            if (points[s].Y < minY)
                minY = points[s].Y;
            else if (points[s].Y > maxY)
                maxY = points[s].Y;
        }

        int wDiff = MathHelper.ayjm((double)(maxX - minX));
        int hDiff = MathHelper.ayjm((double)(maxY - minY));
        int maxDiff; //larger of the two

        // Only the larger of the two values drives the tension scaling, so a wide but flat series
        // is scaled the same as a tall, narrow one.
        if (wDiff > hDiff)
        {
            maxDiff = wDiff;
        }
        else
        {
            maxDiff = hDiff;
        }

        int magExp;
        magExp = maxDiff;

        // Each step of magExp above 4 divides tension by ten, so magExp 6 multiplies tension by
        // 10^(4-6) = 0.01, while magExp 4 or below leaves it unchanged.
        if (magExp > 4)
        {
            //scale down
            tension *= (float)Math.Pow(10, 4 - magExp);
        }

        // The pen argument is used only in the else branch; in the sampled branch each segment's
        // pen comes from its own data point.
        if (model.__nb17ef6d19c7a5b1ee83b907c())
        {
            DrawSampledPoints(context, model.mvy(), points,
                     tension, start, end, skipped);
        }
        else
        {
            //draw
            context.__n5feceb66ffc86f38d952786c(pen, points, tension);

        }
    }

    private static void DrawSampledPoints(RenderContext2 context, DataPointCollection2 series,
        System.Drawing.PointF[] points, float tension, int start, int end, System.Collections.ArrayList skipped)
    {
        // segment counts accepted data points rather than data indexes, so points is read in the
        // order points were accepted, whatever gaps the skipped indexes leave.
        int segment = 0;
        int i;
        // Example: with start 0, end 3 and skipped holding 2, index 1 draws from points[0], index
        // 2 is skipped, and index 3 draws from points[1].
        for (i = start + 1; i <= end; i++)
        {
            if (skipped.Contains(i)) continue; //skip marked points
            if (i >= series.Count) continue;

            DataPoint3 s = series.GetAt(i);
            System.Drawing.Pen p = null;
            if (s == null) continue;
            p = LineRenderer.CreatePen(s.yep());

            try
            {
                // The last point has no successor, so no segment starts there, but segment still
                // advances.
                if (segment < points.Length - 1)
                {
                    context.__n5feceb66ffc86f38d952786c(p, points, segment, 1, tension);
                }
                segment++;
            }
            finally
            {
                // The pen is disposed in finally, so a failing draw call does not leak it.
                if (p != null) p.Dispose();
            }
        }
    }

    private static System.Drawing.PointF[] ToPointArray(
        System.Collections.IList list)
    {
        System.Drawing.PointF[] r = new System.Drawing.PointF[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            // Each entry is unboxed to PointF, so a null entry or one of another type throws.
            r[i] = (System.Drawing.PointF)list[i];
        }
        return r;
    }

    private static System.Drawing.PointF[] CopyPointRange(
        System.Collections.IList list, int first, int last)
    {
        // Both bounds are inclusive, so first 2 and last 5 copy four entries.
        System.Drawing.PointF[] r = new System.Drawing.PointF[last - first + 1];

        for (int i = first; i <= last; i++)
        {
            r[i - first] = (System.Drawing.PointF)list[i];
        }
        return r;
    }

    private static void DrawPolyline(RenderContext2 context,
        System.Drawing.PointF[] points, DataPoint3 point)
    {
        System.Collections.ArrayList visited = null;
        System.Drawing.PointF p1, p2;

        int k;

        //only a single line to draw
        if (points.Length < 3)
        {
            // Fewer than three points gives no angle to test, so the first two points are joined
            // directly.
            LineRenderer.DrawLine(context, points[0], points[1], point.yep());
            return;
        }

        // Pruning has to happen before the angle walk, because coinciding points give AngleBetween
        // a zero-length side.
        ChartLayout2.RemoveEmptyPoints(ref points);

        visited = new System.Collections.ArrayList();
        p1 = points[0];
        p2 = points[1];
        visited.Add(p1);
        visited.Add(p2);

        for (k = 2; k < points.Length; k++)
        {
            System.Drawing.PointF c = points[k];
            // The angle at p2 is 180 degrees for a straight continuation and falls towards 0 as
            // the line doubles back on itself.
            double da = ChartLayout2.AngleBetween(p1, p2, c) * 180 / System.Math.PI;

            // A turn of 30 degrees or more extends the current run, so gentle bends stay in one
            // connected path. A NaN angle also fails the < 30 test and is treated the same way.
            if (!(da < 30))
            {
                visited.Add(c);

                p1 = p2;
                p2 = c;

                continue;
            }

            // At a sharp turn the run collected so far is drawn first, then the reversing segment
            // is drawn alone, and a new run starts from that segment's two ends.
            ChartLayout2.DrawPath(context, visited, point);

            LineRenderer.DrawLine(context, p2, c, point.yep());

            p1 = p2;
            p2 = c;

            visited.Clear();
            visited.Add(p1);
            visited.Add(p2);
        }

        // Whatever run is still open when the points run out is drawn here. visited always holds
        // at least two points at this point.
        if (visited.Count > 1)
        {
            ChartLayout2.DrawPath(context, visited, point);
        }
    }

    /// <summary>
    /// Gets the angle between two connecting elements
    /// </summary>
    /// <param name="p1">first element</param>
    /// <param name="p2">common element</param>
    /// <param name="c">last element</param>
    /// <returns>the angle in radians</returns>
    private static double AngleBetween(System.Drawing.PointF p1,
        System.Drawing.PointF p2, System.Drawing.PointF c)
    {
        double La = System.Math.Sqrt(
                    Math.Pow(p2.Y - p1.Y, 2) +
                    Math.Pow(p2.X - p1.X, 2));

        double Lb = System.Math.Sqrt(
                Math.Pow(c.Y - p2.Y, 2) +
                Math.Pow(c.X - p2.X, 2));

        double Lc = System.Math.Sqrt(
                Math.Pow(c.Y - p1.Y, 2) +
                Math.Pow(c.X - p1.X, 2));

        // This is the law of cosines solved for the angle at p2. If p1 equals p2, La and Lc are
        // both zero, so the quotient is 0/0 and the result is NaN.
        double cosine = (Math.Pow(La, 2) + Math.Pow(Lb, 2) - Math.Pow(Lc, 2)) / (2 * La * Lb);

        return System.Math.Acos(cosine);
    }

    /// <summary>
    /// Draws the passed points as a path, or draws a simple line if only two points passed
    /// </summary>
    /// <param name="points">the points to draw</param>
    private static void DrawPath(RenderContext2 context,
     System.Collections.ArrayList points,
       DataPoint3 point)
    {
        // Two points need no path object, so they go straight to LineRenderer.DrawLine.
        if (points.Count == 2)
        {
            LineRenderer.DrawLine(context, (System.Drawing.PointF)points[0], (System.Drawing.PointF)points[1],
                point.yep());
            return;
        }

        System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.PointF[] pathPoints = ChartLayout2.ToPointArray(points);
        // AddLines joins the points into one connected figure, so the pen's joins apply at each
        // interior vertex instead of drawing separate strokes.
        gp.AddLines(pathPoints);

        using (System.Drawing.Pen p = LineRenderer.CreatePen(point.yep()))
        {
            context.__n5feceb66ffc86f38d952786c(p, gp);
        }
    }

    /// <summary>
    /// Removes the points that lie within a pixel of the previously kept point.
    /// Stops when only two points are left.
    /// </summary>
    /// <param name="points">the points to prune</param>
    private static void RemoveCollinearPoints(System.Collections.ArrayList points)
    {
        System.Drawing.PointF last = System.Drawing.PointF.Empty;
        if (points.Count > 0)
        {
            last = (System.Drawing.PointF)points[0];
        }

        for (int i = 1; i < points.Count; i++)
        {
            System.Drawing.PointF p = (System.Drawing.PointF)points[i];

            // Checked on every pass, because removals shrink Count while the loop is running.
            if (points.Count <= 2)
            {
                return;
            }

            float diffX = System.Math.Abs(last.X - p.X);
            float diffY = System.Math.Abs(last.Y - p.Y);

            if (diffX < 1 && diffY < 1)
            {
                points.RemoveAt(i);
                // Stepping i back makes the next pass test the entry that has just shifted into
                // slot i, still against the same kept point.
                i--;
                continue;
            }

            last = (System.Drawing.PointF)points[i];
        }
    }

    /// <summary>
    /// Blanks out the points that lie within a pixel of the previously kept point
    /// and compacts the array, keeping at least two points.
    /// </summary>
    /// <param name="points">the points to prune</param>
    private static void RemoveEmptyPoints(ref System.Drawing.PointF[] points)
    {
        int removed = 0;

        System.Drawing.PointF last = System.Drawing.PointF.Empty;
        System.Drawing.PointF crnt = System.Drawing.PointF.Empty;

        if (points.Length > 0)
        {
            last = points[0];
        }

        for (int i = 1; i < points.Length; i++)
        {
            crnt = points[i];

            // Example: five points all within a pixel of the first. Indexes 1 to 3 are blanked,
            // and at index 4 only two remain, so the loop stops and points[0] and points[4]
            // survive.
            if (points.Length - removed <= 2)
            {
                break;
            }

            float diffY = System.Math.Abs(last.Y - crnt.Y);
            float diffX = System.Math.Abs(last.X - crnt.X);

            if (diffY < 1 && diffX < 1)
            {
                // Marked entries are blanked to PointF.Empty rather than removed, and the
                // compaction below drops every IsEmpty entry.
                points[i] = System.Drawing.PointF.Empty;
                removed++;
                continue;
            }

            last = points[i];
        }

        if (removed <= 0)
        {
            return;
        }

        System.Drawing.PointF[] newPoints = new System.Drawing.PointF[points.Length - removed];
        int newPointsInd = 0;

        for (int i = 0; i < points.Length; i++)
        {
            if (points[i].IsEmpty) continue;
            newPoints[newPointsInd] = points[i];
            newPointsInd++;
        }

        points = newPoints;
    }

    internal static void DrawVisiblePoints(RenderContext2 context,
        ChartModel3 model,
        System.Collections.IList points,
       System.Drawing.Rectangle bounds)
    {
        bounds = new System.Drawing.Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // Inflating by one on each side keeps points that lie up to a pixel outside the bounds.
        bounds.Inflate(1, 1);

        for (int i = 0; i < points.Count; i++)
        {
            object item = points[i];
            if (item == null)
                continue;

            System.Drawing.PointF p = (System.Drawing.PointF)item;
            if (p.X < bounds.X)
                continue;
            if (p.X > bounds.Right)
                continue;
            if (p.Y < bounds.Y)
                continue;
            if (p.Y > bounds.Bottom)
                continue;

            // The list position i is used as the series index, so points must be in the same order
            // as the model's series.
            DataPoint3 s = model.mvy().GetAt(i);

            if (s.yen().kkz())
            {
                CellPainter.mtk(context,
                    p.X, p.Y,
                    s.yen(), (float)s.yen().__nd4735e3a265e16eee03f5971(),
                    false);
            }
        }
    }
}
