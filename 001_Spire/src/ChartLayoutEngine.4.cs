/*
 * Draws chart series lines and point markers onto a RenderContext3. A smooth outline is drawn
 * either as one curve with a single pen or, when the series asks for it, segment by segment with a
 * pen made from each data point, after its tension has been scaled down for large coordinate
 * ranges. An angled polyline is first thinned of points closer than one unit, then split wherever
 * it turns back sharply, so each run is drawn as its own line or GraphicsPath. Markers are drawn
 * only for points inside a bounding rectangle grown by one unit on each side.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Collections;

internal partial struct ChartLayoutEngine
{
    /// <summary>
    /// Finds the bounding box of points in one pass, seeding min and max from the first point; with
    /// an empty array all four values stay zero.
    /// </summary>
    private static void DrawScaledOutline(RenderContext3 context, Pen pen, PointF[] points, float tension, int startIndex, int endIndex, ArrayList skippedIndices, ChartSeries2 series)
    {
        float minX = 0f;
        float maxX = 0f;
        float minY = 0f;
        float maxY = 0f;
        int i = 0;
        while (i < points.Length)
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
            i++;
        }
        int magnitudeX = MathUtil.avmp((double)(maxX - minX));
        int magnitudeY = MathUtil.avmp((double)(maxY - minY));
        // The larger magnitude decides the scaling: above 4, tension is divided by ten per extra
        // step, so a magnitude of 6 multiplies it by 10^-2 and 0.5 becomes 0.005.
        int magnitude = magnitudeX > magnitudeY ? magnitudeX : magnitudeY;
        if (magnitude > 4)
        {
            tension *= (float)Math.Pow(10.0, (double)(4 - magnitude));
        }
        // When this series check is true, each segment gets its own pen from the series' data
        // points and the pen argument is not used; otherwise the whole array is drawn in one call
        // with that pen.
        if (series.__nb17ef6d19c7a5b1ee83b907c())
        {
            ChartLayoutEngine.DrawSegments(context, series.axuv(), points, tension, startIndex, endIndex, skippedIndices);
            return;
        }
        context.__n5feceb66ffc86f38d952786c(pen, points, tension);
    }

    /// <summary>
    /// Draws one segment per drawable data point from startIndex + 1 through endIndex, skipping
    /// indices listed in skippedIndices, indices at or past dataPoints.Count, and null data points.
    /// </summary>
    private static void DrawSegments(RenderContext3 context, PointCollection dataPoints, PointF[] points, float tension, int startIndex, int endIndex, ArrayList skippedIndices)
    {
        // segment advances only for drawn data points, so it can lag behind i: with startIndex 0
        // and index 2 skipped, data points 1 and 3 draw segments 0 and 1.
        int segment = 0;
        int i = startIndex + 1;
        while (i <= endIndex)
        {
            if (!skippedIndices.Contains(i) && i < dataPoints.Count)
            {
                DataPoint2 dataPoint = dataPoints.ahyk(i);
                if (dataPoint != null)
                {
                    Pen pen = PenFactory.amig(dataPoint.ajue());
                    // A segment starting at index segment needs a following point, so the last
                    // start drawn is points.Length - 2.
                    if (segment < points.Length - 1)
                    {
                        context.__n5feceb66ffc86f38d952786c(pen, points, segment, 1, tension);
                    }
                    // Each pen is created for one data point and disposed right after its segment.
                    pen.Dispose();
                    segment++;
                }
            }
            i++;
        }
    }

    /// <summary>
    /// Unboxes every element as a PointF; any element that is not a boxed PointF makes the cast
    /// throw.
    /// </summary>
    private static PointF[] ToPointArray(System.Collections.IList list)
    {
        PointF[] array = new PointF[list.Count];
        int i = 0;
        while (i < list.Count)
        {
            array[i] = (PointF)list[i];
            i++;
        }
        return array;
    }

    /// <summary>
    /// Copies the inclusive range first..last, so first 2 and last 4 give a three-element array
    /// whose index 0 holds list[2].
    /// </summary>
    private static PointF[] ToPointArrayRange(System.Collections.IList list, int first, int last)
    {
        PointF[] array = new PointF[last - first + 1];
        int index = first;
        while (index <= last)
        {
            array[index - first] = (PointF)list[index];
            index++;
        }
        return array;
    }

    private static void DrawAngledPath(RenderContext3 context, PointF[] points, DataPoint2 dataPoint)
    {
        ArrayList arrayList;
        PointF previous;
        PointF current;
        // Two points need no angle test and go straight to a single line; at least two points are
        // expected.
        if (points.Length < 3)
        {
            PenFactory.amig(context, points[0], points[1], dataPoint.ajue());
            return;
        }
        // After compaction at least two points remain, because CompactPoints stops removing once
        // two are left, so points[1] below exists.
        ChartLayoutEngine.CompactPoints(ref points);
        arrayList = new ArrayList();
        previous = points[0];
        current = points[1];
        arrayList.Add(previous);
        arrayList.Add(current);
        int j = 2;
        while (j < points.Length)
        {
            // Angle at current between the incoming and outgoing segments, converted to degrees:
            // 180 means straight on and 0 means a full reversal.
            double angle = ChartLayoutEngine.GetAngleBetween(previous, current, points[j]);
            angle = angle * 180.0 / 3.1415926535897931;
            // A turn sharper than 30 degrees ends the current run: the run so far is drawn, the
            // sharp segment is drawn as its own line, and a new run starts from that segment. A
            // NaN angle fails this test and extends the run.
            if (angle < 30.0)
            {
                ChartLayoutEngine.DrawPathFromPoints(context, arrayList, dataPoint);
                PenFactory.amig(context, current, points[j], dataPoint.ajue());
                previous = current;
                current = points[j];
                arrayList.Clear();
                arrayList.Add(previous);
                arrayList.Add(current);
            }
            else
            {
                arrayList.Add(points[j]);
                previous = current;
                current = points[j];
            }
            j++;
        }
        if (arrayList.Count > 1)
        {
            ChartLayoutEngine.DrawPathFromPoints(context, arrayList, dataPoint);
        }
    }

    /// <summary>
    /// Returns the angle at vertex in radians by the law of cosines on the three side lengths;
    /// (0,0),(1,0),(2,0) gives sides 1, 1 and 2, cosine -1 and angle π. If vertex equals either end
    /// point the division is 0/0 and the result is NaN.
    /// </summary>
    private static double GetAngleBetween(PointF first, PointF vertex, PointF last)
    {
        double value = Math.Sqrt(Math.Pow((double)(vertex.Y - first.Y), 2.0) + Math.Pow((double)(vertex.X - first.X), 2.0));
        double value2 = Math.Sqrt(Math.Pow((double)(last.Y - vertex.Y), 2.0) + Math.Pow((double)(last.X - vertex.X), 2.0));
        double value3 = Math.Sqrt(Math.Pow((double)(last.Y - first.Y), 2.0) + Math.Pow((double)(last.X - first.X), 2.0));
        double cosine = (Math.Pow(value, 2.0) + Math.Pow(value2, 2.0) - Math.Pow(value3, 2.0)) / (2.0 * value * value2);
        return Math.Acos(cosine);
    }

    /// <summary>
    /// Two points are drawn as a single line; longer lists become one GraphicsPath of connected
    /// lines drawn with one pen, disposed afterwards.
    /// </summary>
    private static void DrawPathFromPoints(RenderContext3 context, ArrayList pointList, DataPoint2 dataPoint)
    {
        if (pointList.Count == 2)
        {
            PenFactory.amig(context, (PointF)pointList[0], (PointF)pointList[1], dataPoint.ajue());
            return;
        }
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] points = ChartLayoutEngine.ToPointArray(pointList);
        graphicsPath.AddLines(points);
        Pen pen = PenFactory.amig(dataPoint.ajue());
        context.__n5feceb66ffc86f38d952786c(pen, graphicsPath);
        pen.Dispose();
    }

    /// <summary>
    /// Removes in place each point closer than one unit in both X and Y to the last kept point,
    /// stopping once only two points remain. Comparing against the last kept point rather than the
    /// neighbour means (0,0),(0.5,0),(0.9,0),(1.2,0) loses the middle two.
    /// </summary>
    private static void RemoveCloseDuplicates(ArrayList pointList)
    {
        PointF point = PointF.Empty;
        if (pointList.Count > 0)
        {
            point = (PointF)pointList[0];
        }
        for (int i = 1; i < pointList.Count; i++)
        {
            PointF pointF = (PointF)pointList[i];
            if (pointList.Count <= 2)
            {
                return;
            }
            if (Math.Abs(point.X - pointF.X) < 1f && Math.Abs(point.Y - pointF.Y) < 1f)
            {
                pointList.RemoveAt(i);
                // Steps back so the element shifted into position i is checked next.
                i--;
            }
            else
            {
                point = (PointF)pointList[i];
            }
        }
    }

    /// <summary>
    /// Applies the same thinning to an array: removed entries are marked PointF.Empty, and the
    /// remaining entries are copied into a new array assigned back through ref.
    /// </summary>
    private static void CompactPoints(ref PointF[] points)
    {
        PointF point = PointF.Empty;
        if (points.Length > 0)
        {
            point = points[0];
        }
        int removed = 0;
        int i = 1;
        while (i < points.Length)
        {
            PointF pointF = points[i];
            // Counting removed entries keeps at least two points in the result.
            if (points.Length - removed <= 2)
            {
                break;
            }
            if (Math.Abs(point.X - pointF.X) < 1f && Math.Abs(point.Y - pointF.Y) < 1f)
            {
                points[i] = PointF.Empty;
                removed++;
            }
            else
            {
                point = points[i];
            }
            i++;
        }
        if (removed > 0)
        {
            PointF[] array = new PointF[points.Length - removed];
            int index = 0;
            for (int source = 0; source < points.Length; source++)
            {
                if (!points[source].IsEmpty)
                {
                    array[index] = points[source];
                    index++;
                }
            }
            points = array;
        }
    }

    /// <summary>
    /// Draws a marker for each non-null point inside bounds, taking its settings from the data
    /// point at the same index in the series.
    /// </summary>
    internal static void DrawPointsInBounds(RenderContext3 context, ChartSeries2 series, IList points, Rectangle bounds)
    {
        bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // Inflate grows the rectangle by one unit on every side, so 10,10,100,50 becomes
        // 9,9,102,52 and points lying just on an edge are still drawn.
        bounds.Inflate(1, 1);
        int i = 0;
        while (i < points.Count)
        {
            // The data point is fetched before the null check, so the series collection is read
            // for every index of points.
            DataPoint2 dataPoint = series.axuv().ahyk(i);
            object obj = points[i];
            if (obj != null)
            {
                PointF pointF = (PointF)obj;
                if (pointF.X >= (float)bounds.X)
                {
                    if (pointF.X <= (float)bounds.Right)
                    {
                        if (pointF.Y >= (float)bounds.Y)
                        {
                            if (pointF.Y <= (float)bounds.Bottom)
                            {
                                // All four bound tests are inclusive; the marker is drawn only
                                // when dataPoint.ajub().avoz() is true, and the same ajub() object
                                // supplies the last float argument.
                                if (dataPoint.ajub().avoz())
                                {
                                    ShapeDrawer2.tfd(context, pointF.X, pointF.Y, dataPoint.ajub(), (float)dataPoint.ajub().__nd4735e3a265e16eee03f5971());
                                }
                            }
                        }
                    }
                }
            }
            i++;
        }
    }
}
