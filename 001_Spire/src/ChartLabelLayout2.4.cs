/*
 * Draws a chart series' points as one or more curves, cutting the run into pieces where a steep
 * jump carries the line out of or back into a bounding rectangle. FitCurve walks the points once
 * and collects them in a buffer. It flushes that buffer either through DrawCurve or straight to
 * the context's drawing call with tension 0.5. DrawCurve lowers the tension for pieces with a
 * large extent, and IsPointInBounds with IsPointInRect report whether a point lies outside the
 * rectangle. CopyPointRange slices the buffer into inclusive ranges that share their split point.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLabelLayout2
{
    private static void FitCurve(RenderContext2 context, ChartSeries3 series, ArrayList points, Rectangle bounds)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] pathPoints = MathHelper.rce(points);
        // With zero or one point there is nothing to draw, and the method returns before the pen
        // is built.
        if (pathPoints.Length <= 1)
        {
            return;
        }
        path.AddCurve(pathPoints);
        // The path is used only to obtain the pen from the series and is not touched afterwards.
        Pen pen = series.avkk().tdc(path);

        const float truncateMark = 0.3f;
        const float afterCoord = 0.5f;

        // Too few points for a curve: draw them with the line tension
        const int minCurveLength = 3;
        if (points.Count < minCurveLength)
        {
            context.__n5feceb66ffc86f38d952786c(pen, ToPointArray(points), afterCoord);
            return;
        }

        ArrayList result = new ArrayList();
        bool hasOutsidePoint = false;
        bool hasInsidePoint = false;
        // trailingIndex is the read position in points; the inner scan below moves it ahead and
        // then steps it back, so the outer increment lands on the next unread point.
        int trailingIndex = 0;
        while (trailingIndex < points.Count)
        {
            PointF currentPoint = (PointF)points[trailingIndex];
            result.Add(currentPoint);

            if (result.Count >= minCurveLength)
            {
                PointF firstPoint = (PointF)result[result.Count - 3];
                PointF middlePoint = (PointF)result[result.Count - 2];
                float slope = (currentPoint.Y - middlePoint.Y) / (currentPoint.X - middlePoint.X);
                float previousRise = middlePoint.Y - firstPoint.Y;
                float rise = currentPoint.Y - middlePoint.Y;
                // Only a steep, accelerating jump reaches the bounds test. For example, first
                // (9,4), middle (10,5) and current (11,50) give slope 45 and rise ratio 45/1, so
                // the check falls through. Any gentler point skips the test and leaves both flags
                // unchanged.
                if (Math.Abs(slope) < 2f || rise / previousRise < 8f)
                {
                    trailingIndex++;
                    continue;
                }
            }

            // A true result here means the point lies outside bounds.
            bool isCurrentOutside = IsPointInBounds(currentPoint, bounds);
            if (!isCurrentOutside)
            {
                // When the line re-enters after an outside stretch, the buffer is flushed with the
                // truncation tension and restarts from this inside point, so the next piece joins
                // it.
                if (hasOutsidePoint)
                {
                    DrawCurve(context, pen, ToPointArray(result), truncateMark);
                    result.Clear();
                    result.Add(currentPoint);
                    hasOutsidePoint = false;
                    hasInsidePoint = false;
                }
            }
            else if (hasInsidePoint)
            {
                // splitIndex marks the point just before the jump out; the scan then appends each
                // following outside point and stops at the first inside one.
                int splitIndex = result.Count - 2;
                trailingIndex++;
                while (trailingIndex < points.Count)
                {
                    PointF nextPoint = (PointF)points[trailingIndex];
                    if (!IsPointInBounds(nextPoint, bounds))
                    {
                        break;
                    }
                    result.Add(nextPoint);
                    trailingIndex++;
                }
                // Stepping back makes the outer increment resume at the inside point that ended
                // the scan.
                trailingIndex--;
                PointF lastDrawn = (PointF)result[result.Count - 1];

                // With no inside stretch before the split, the whole buffer is drawn as one
                // truncated curve.
                if (result.Count == 2 || splitIndex == 0)
                {
                    DrawCurve(context, pen, ToPointArray(result), truncateMark);
                    result.Clear();
                    result.Add(lastDrawn);
                    hasOutsidePoint = false;
                    hasInsidePoint = false;
                }
                else if (result.Count > 2)
                {
                    // Otherwise the part up to the split is drawn with tension 0.5, and the part
                    // from the split on goes through DrawCurve with the truncation tension; both
                    // arrays hold the split point, so the pieces meet.
                    context.__n5feceb66ffc86f38d952786c(pen, CopyPointRange(result, 0, splitIndex), afterCoord);
                    DrawCurve(context, pen, CopyPointRange(result, splitIndex, result.Count - 1), truncateMark);
                    result.Clear();
                    result.Add(lastDrawn);
                    hasOutsidePoint = false;
                    hasInsidePoint = false;
                }
            }

            if (isCurrentOutside)
            {
                hasOutsidePoint = true;
            }
            else
            {
                hasInsidePoint = true;
            }
            trailingIndex++;
        }

        // A leftover buffer is drawn with 0.5 when no outside point was seen since the last flush,
        // and through DrawCurve otherwise.
        if (result.Count <= 1)
        {
            return;
        }
        if (!hasOutsidePoint)
        {
            context.__n5feceb66ffc86f38d952786c(pen, ToPointArray(result), afterCoord);
        }
        else
        {
            DrawCurve(context, pen, ToPointArray(result), truncateMark);
        }
    }

    private static void DrawCurve(RenderContext2 context, Pen pen, PointF[] points, float tension)
    {
        // An empty array leaves every extent at zero, so len is 0 and the tension stays as passed
        // in.
        float minX = 0.0f;
        float maxX = 0.0f;
        float minY = 0.0f;
        float maxY = 0.0f;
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

        int xlen = MathHelper.rce((double)(maxX - minX));
        int ylen = MathHelper.rce((double)(maxY - minY));
        int len = xlen > ylen ? xlen : ylen;

        // Large value ranges get a smaller tension
        if (len > 4)
        {
            // Example: an extent of 6 gives 0.3 × 10^-2 = 0.003, with each unit above 4 dividing
            // the tension by ten.
            tension *= (float)Math.Pow(10d, (double)(4 - len));
        }
        context.__n5feceb66ffc86f38d952786c(pen, points, tension);
    }

    private static PointF[] CopyPointRange(IList points, int startIndex, int endIndex)
    {/* Both the first and the last index are included in the range */
        // Example: startIndex 1 and endIndex 3 give a three-point array.
        var result_list = new PointF[endIndex - startIndex + 1];
        for (int i = startIndex; i <= endIndex; ++i)
        {
            result_list[i - startIndex] = (PointF)points[i];
        }
        return result_list;
    }

    private static bool IsPointInBounds(PointF point, Rectangle bounds)
    {
        // The integer rectangle is converted to floats; a point lying exactly on an edge counts as
        // inside.
        RectangleF rectangleF = new RectangleF(
            (float)bounds.X,
            (float)bounds.Y,
            (float)bounds.Width,
            (float)bounds.Height);
        return IsPointInRect(point, rectangleF);
    }

    /// <summary>
    /// Returns true when the point lies outside the given area.
    /// </summary>
    private static bool IsPointInRect(PointF point, RectangleF rectangleF)
    {
        // Comparison between x and the boundary (left and right)
        if (point.X < rectangleF.X | point.X > rectangleF.Right)
        {
            return true;
        }
        // Comparison between y and the boundary (up and down)
        if (point.Y < rectangleF.Y || point.Y > rectangleF.Bottom)
        {
            return true;
        }
        return false;
    }
}
