/*
 * Draws a series' points as curves that are split into pieces by slope and by whether the points
 * fall outside a rectangle. DrawSegments turns the point list into a path, gets its pen from the
 * series, and draws short lists in one call. Longer lists are walked once, building steep and flat
 * groups and runs that start or stop when points cross the rectangle edge. DrawPoints draws each
 * run, using a tension scaled to the run's size, and CopyRange takes slices of the current run.
 * The pen is disposed at the end, except on the early return for one point or none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartLayout
{
    private static void DrawSegments(RenderContext context, DataSeries2 series,
        ArrayList points, Rectangle bounds)
    {
        Pen pen;
        pen = null;
        GraphicsPath graphicsPath = new GraphicsPath();
        // Fewer than two converted points leave nothing to draw, so the method returns before any
        // pen is created.
        PointF[] pts = MathHelper.aduq(points);
        if (pts.Length <= 1)
        {
            return;
        }
        graphicsPath.AddCurve(pts);
        pen = series.afvo().__n6b86b273ff34fce19d6b804e(graphicsPath);
        int keyIndex = 12;
        float lineTension;
        float curveTension;
        lineTension = 0.3f;
        curveTension = 0.5f;
        int minCount;
        minCount = 3;
        // With one or two points there is no slope to compare, so the whole list is drawn at once
        // with the 0.5 tension.
        if (points.Count < minCount)
        {
            context.__n5feceb66ffc86f38d952786c(pen, ToPointArray(points), curveTension);
        }
        else
        {
            ArrayList current = new ArrayList();
            bool clippedRun = false;
            bool visibleRun = false;
            Dictionary<string, ArrayList> groups = new Dictionary<string, ArrayList>();
            ArrayList steep = new ArrayList();
            ArrayList flat = new ArrayList();
            bool startSteep = true;
            bool startFlat = true;
            bool drawRemaining = true;
            int index = 0;
            while (index < points.Count)
            {
                PointF point = (PointF)points[index];
                current.Add(point);
                if (current.Count >= 3)
                {
                    PointF first = (PointF)current[current.Count - 3];
                    PointF middle = (PointF)current[current.Count - 2];
                    // A zero X step gives an infinite float slope rather than an exception, and
                    // that counts as steep in the test below.
                    float slope = (point.Y - middle.Y) / (point.X - middle.X);
                    float previousRise = middle.Y - first.Y;
                    float rise = point.Y - middle.Y;
                    // A segment is steep only if its slope magnitude is at least 236 and it
                    // advances less than one unit in X.
                    if (Math.Abs(slope) >= 236f && point.X - middle.X < 1f)
                    {
                        // On the first steep segment after a flat stretch, the flat group is
                        // stored if it holds more than one point, keyed by the prefix plus the
                        // current index.
                        if (startSteep)
                        {
                            steep = new ArrayList();
                            if (flat.Count > 1)
                            {
                                groups.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex) + index, flat);
                            }
                            startFlat = true;
                        }
                        // At the third point the two earlier points seed the group, so the group
                        // begins at the walk's start.
                        if (current.Count == 3)
                        {
                            steep.Add(first);
                            steep.Add(middle);
                        }
                        // An empty group is seeded with the previous point so the steep piece
                        // joins the point before it.
                        if (steep.Count == 0)
                        {
                            steep.Add(middle);
                        }
                        steep.Add(point);
                        startSteep = false;
                        // The last point of the walk stores the open group, because no later
                        // change of kind would store it.
                        if (index == points.Count - 1)
                        {
                            groups.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex) + index, steep);
                        }
                    }
                    else
                    {
                        if (startFlat)
                        {
                            flat = new ArrayList();
                            if (steep.Count > 1)
                            {
                                groups.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex) + index, steep);
                            }
                            startSteep = true;
                        }
                        if (current.Count == 3)
                        {
                            flat.Add(first);
                            flat.Add(middle);
                        }
                        if (flat.Count == 0)
                        {
                            flat.Add(middle);
                        }
                        flat.Add(point);
                        startFlat = false;
                        if (index == points.Count - 1)
                        {
                            groups.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex) + index, flat);
                        }
                    }
                    // Past the first two points, only sharp jumps reach the bounds test: slope
                    // magnitude of at least 2 and a rise at least 8 times the previous rise. Other
                    // points just stay in the current run.
                    if (Math.Abs(slope) < 2f || rise / previousRise < 8f)
                    {
                        index++;
                        continue;
                    }
                }
                // IsInside returns true when the point lies outside the rectangle, so a true value
                // here marks an outside point.
                bool clipped = IsInside(point, bounds);
                if (clipped)
                {
                    if (visibleRun)
                    {
                        // The split falls on the last inside point. For example, five points with
                        // the fifth outside give splitIndex 3, so points 0 to 3 and then 3 to the
                        // end are drawn.
                        int splitIndex = current.Count - 2;
                        // Following outside points are absorbed into the run. The index is stepped
                        // back one so that the loop's own increment lands on the first point back
                        // inside.
                        index++;
                        while (index < points.Count)
                        {
                            PointF next = (PointF)points[index];
                            if (!IsInside(next, bounds))
                            {
                                break;
                            }
                            current.Add(next);
                            index++;
                        }
                        index--;
                        // A run of two points, or a split at its start, has no inside part to draw
                        // apart, so it is drawn whole.
                        if (current.Count == 2 || splitIndex == 0)
                        {
                            DrawPoints(context, pen, ToPointArray(current), lineTension);
                            current.Clear();
                            // The new run restarts from the first outside point, not from the last
                            // absorbed one.
                            current.Add(point);
                            clippedRun = false;
                            visibleRun = false;
                        }
                        else if (current.Count > 2)
                        {
                            context.__n5feceb66ffc86f38d952786c(pen, CopyRange(current, 0, splitIndex), curveTension);
                            DrawPoints(context, pen, CopyRange(current, splitIndex, current.Count - 1), lineTension);
                            current.Clear();
                            current.Add(point);
                            clippedRun = false;
                            visibleRun = false;
                        }
                    }
                    clippedRun = true;
                }
                else
                {
                    // Coming back inside ends an outside run. That run is drawn and a new one
                    // starts at this inside point.
                    if (clippedRun)
                    {
                        DrawPoints(context, pen, ToPointArray(current), lineTension);
                        current.Clear();
                        current.Add(point);
                        clippedRun = false;
                        visibleRun = false;
                    }
                    visibleRun = true;
                }
                index++;
            }
            if (current.Count > 1)
            {
                // A run still outside at the end is drawn directly. Otherwise the stored groups
                // are drawn instead of the open run.
                if (clippedRun)
                {
                    DrawPoints(context, pen, ToPointArray(current), lineTension);
                }
                else
                {
                    foreach (KeyValuePair<string, ArrayList> entry in groups)
                    {
                        // Keys holding the prefix are drawn with the curve tension and stop the
                        // final flat draw. Any other key uses the draw call without a tension.
                        if (entry.Key != null && entry.Key.Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex)))
                        {
                            context.__n5feceb66ffc86f38d952786c(pen, ToPointArray(entry.Value), curveTension);
                            drawRemaining = false;
                        }
                        else
                        {
                            context.__n4e07408562bedb8b60ce05c1(pen, ToPointArray(entry.Value));
                        }
                    }
                    if (drawRemaining)
                    {
                        context.__n5feceb66ffc86f38d952786c(pen, ToPointArray(flat), curveTension);
                    }
                }
            }
        }
        if (pen != null)
        {
            pen.Dispose();
        }
    }

    /// <summary>
    /// Tension is scaled down for runs with a large extent. The bounding box of the points is
    /// measured, MathHelper.aduv is applied to its width and height, and the larger result is
    /// compared with 4.
    /// </summary>
    private static void DrawPoints(RenderContext context, Pen pen,
        PointF[] points, float tension)
    {
        float left;
        left = 0;
        float right;
        right = 0;
        float top;
        top = 0;
        float bottom;
        bottom = 0;
        int i;
        i = 0;
        while (i < points.Length)
        {
            // The first point sets all four edges. For an empty array they stay zero.
            if (i == 0)
            {
                left = points[i].X;
                right = left;
                top = points[i].Y;
                bottom = top;
            }
            else
            {
                if (points[i].X < left)
                {
                    left = points[i].X;
                }
                if (points[i].X > right)
                {
                    right = points[i].X;
                }
                if (points[i].Y < top)
                {
                    top = points[i].Y;
                }
                if (points[i].Y > bottom)
                {
                    bottom = points[i].Y;
                }
            }
            i++;
        }
        int widthDigits;
        widthDigits = MathHelper.aduv(right - left);
        int heightDigits;
        heightDigits = MathHelper.aduv(bottom - top);
        int digits;
        digits = widthDigits > heightDigits ? widthDigits : heightDigits;
        // Above 4, tension shrinks by a power of ten. For example, 6 gives 0.3 × 10^-2 = 0.003.
        if (digits > 4)
        {
            tension *= (float)Math.Pow(10.0, 4 - digits);
        }
        context.__n5feceb66ffc86f38d952786c(pen, points, tension);
    }

    /// <summary>
    /// Copies the points from start to end, with both ends included, so start 0 and end 3 give four
    /// elements. Both ends must be valid indexes of the list.
    /// </summary>
    private static PointF[] CopyRange(IList points, int start, int end)
    {
        PointF[] array;
        array = new PointF[end - start + 1];
        int i;
        i = start;
        while (i <= end)
        {
            array[i - start] = (PointF)points[i];
            i++;
        }
        return array;
    }

    private static bool IsInside(PointF point, Rectangle bounds)
    {
        RectangleF rectangleF;
        rectangleF = new RectangleF(bounds.X, bounds.Y,
            bounds.Width, bounds.Height);
        return IsInBounds(point, rectangleF);
    }

    /// <summary>
    /// Returns true when the point is left of, right of, above or below the rectangle. Points on an
    /// edge count as within it.
    /// </summary>
    private static bool IsInBounds(PointF point, RectangleF bounds)
    {
        if (point.X < bounds.X | point.X > bounds.Right)
        {
            return true;
        }
        if (point.Y < bounds.Y)
        {
            return true;
        }
        if (point.Y > bounds.Bottom)
        {
            return true;
        }
        return false;
    }
}
