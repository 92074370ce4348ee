internal partial struct ChartLayoutEngine
{
    /// <summary>
    /// Draws one data point as a solid whose top and bottom outlines are tables of PointF keyed by
    /// whole degrees. When depth is nonzero, the side band is filled in shaded segments first, and
    /// the outlines and edges are drawn afterwards. Both tables need every key from 0 to 360,
    /// because a missing key makes the unboxing cast throw.
    /// </summary>
    private static void DrawCurves(RenderContext3 context, DataPoint2 point, System.Collections.Hashtable topPoints, System.Collections.Hashtable bottomPoints, float depth)
    {
        point.ajua().ahyj();
        ChartModel2 model = point.ajuc();
        ChartFill fill = point.ajud();
        int startAngle = model.__n785f3ec7eb32f30b90cd0fcf();
        System.Drawing.PointF topRight;
        System.Drawing.PointF topLeft;
        int topRightKey;
        int topLeftKey;
        System.Drawing.PointF bottomRight;
        System.Drawing.PointF bottomLeft;
        int bottomRightKey;
        int bottomLeftKey;
        // The leftmost and rightmost points by X are where the band begins and ends and where the
        // end edges are drawn. Their top keys also bound the arcs passed to DrawSegment.
        ChartLayoutEngine.FindExtents(topPoints, out topRight, out topLeft, out topRightKey, out topLeftKey);
        ChartLayoutEngine.FindExtents(bottomPoints, out bottomRight, out bottomLeft, out bottomRightKey, out bottomLeftKey);
        if (depth != 0f)
        {
            int baseAngle = 180;
            int fullCircle = 360;
            // shade is declared outside the loop. When startAngle is negative or above 360 the
            // shading branches are skipped and every segment keeps 0.5.
            float shade = 0.5f;
            float step = 7.5f;
            // The band spans 180 degrees, from 180 + startAngle to 360 + startAngle.
            float angle = baseAngle + startAngle;
            while (angle <= fullCircle + startAngle)
            {
                // Fractional angles are truncated to keys, so 187.5 reads key 187, and the modulo
                // folds angles of 360 and above back onto the table.
                int startKey = (int)(angle % 360f);
                System.Drawing.PointF topStart = (System.Drawing.PointF)topPoints[startKey];
                System.Drawing.PointF bottomStart = (System.Drawing.PointF)bottomPoints[startKey];
                // The first segment starts exactly at the leftmost extents, not at the tabled
                // point for its angle.
                if (angle == baseAngle + startAngle)
                {
                    topStart = topLeft;
                    bottomStart = bottomLeft;
                }
                float sweep = step;
                float offset = angle - baseAngle;
                // offset runs from startAngle to startAngle + 180. A segment starting at one of
                // these offsets spans 15 degrees. The startAngle conditions pick whichever of 45,
                // 135, 225, 315 or 405 is the shading peak for the current bracket. The exact
                // float test only matches once angle lies on the 7.5 grid.
                if ((offset == 45f && startAngle <= 30) || (offset == 135f && startAngle > 30) || offset == 90f || offset == 180f || (offset == 225f && startAngle > 120) || offset == 270f || (offset == 315f && startAngle > 210) || offset == 360f || (offset == 405f && startAngle > 300) || offset == 450f)
                {
                    sweep = 2f * step;
                }
                // Shortening the first segment puts later starts on multiples of 7.5. For
                // startAngle 10, 10 % 7.5 is 2.5, so the sweep is 5 and the next start is 195,
                // which is 26 × 7.5.
                if (angle == baseAngle + startAngle)
                {
                    sweep = step - startAngle % step;
                }
                int endKey;
                // Clamps the last segment at 360 + startAngle, so its end key becomes startAngle
                // modulo 360.
                if (angle + sweep > fullCircle + startAngle)
                {
                    endKey = (fullCircle + startAngle) % 360;
                }
                else
                {
                    endKey = (int)((angle + sweep) % 360f);
                }
                System.Drawing.PointF topEnd = (System.Drawing.PointF)topPoints[endKey];
                System.Drawing.PointF bottomEnd = (System.Drawing.PointF)bottomPoints[endKey];
                // The last segment ends exactly at the rightmost extents, where the end edge is
                // drawn later.
                if (angle + sweep >= fullCircle + startAngle)
                {
                    topEnd = topRight;
                    bottomEnd = bottomRight;
                }
                System.Drawing.Drawing2D.GraphicsPath segmentPath = new System.Drawing.Drawing2D.GraphicsPath();
                System.Drawing.PointF[] topEdge = new System.Drawing.PointF[(int)sweep + 1];
                int count = 0;
                for (int index = (int)angle; index <= (int)angle + (int)sweep; index++)
                {
                    topEdge[count] = (System.Drawing.PointF)topPoints[index % 360];
                    count++;
                }
                // Each segment is a quadrilateral: top start to top end, down to the bottom end,
                // back along the bottom, and up to the top start.
                segmentPath.AddLine(topStart, topEnd);
                segmentPath.AddLine(topEnd, bottomEnd);
                System.Drawing.PointF[] bottomEdge = new System.Drawing.PointF[(int)sweep + 1];
                count = 0;
                for (int index = (int)angle + (int)sweep; index >= (int)angle; index--)
                {
                    bottomEdge[count] = (System.Drawing.PointF)bottomPoints[index % 360];
                    count++;
                }
                segmentPath.AddLine(bottomEnd, bottomStart);
                segmentPath.AddLine(bottomStart, topStart);
                // Shade rises linearly to 1.0 at the bracket's peak offset and falls after it. For
                // startAngle 0 the first segment gets 0.75. At offset 45 both formulas give 1.0,
                // as 0.75 + 0.25 and 1.125 − 0.125.
                if (startAngle >= 0)
                {
                    if (startAngle <= 30)
                    {
                        if (offset < 45f)
                        {
                            shade = 0.75f + 0.5f * (offset / 90f);
                        }
                        else
                        {
                            shade = 1.125f - 0.5f * (offset / 180f);
                        }
                    }
                    else if (startAngle <= 120)
                    {
                        if (offset < 135f)
                        {
                            shade = 0.625f + 0.5f * (offset / 180f);
                        }
                        else
                        {
                            shade = 1.375f - 0.5f * (offset / 180f);
                        }
                    }
                    else if (startAngle <= 210)
                    {
                        if (offset < 225f)
                        {
                            shade = 0.625f + 0.5f * ((offset - 90f) / 180f);
                        }
                        else
                        {
                            shade = 1.375f - 0.5f * ((offset - 90f) / 180f);
                        }
                    }
                    else if (startAngle <= 300)
                    {
                        if (offset < 315f)
                        {
                            shade = 0.625f + 0.5f * ((offset - 180f) / 180f);
                        }
                        else
                        {
                            shade = 1.375f - 0.5f * ((offset - 180f) / 180f);
                        }
                    }
                    else if (startAngle <= 360)
                    {
                        if (offset < 405f)
                        {
                            shade = 0.625f + 0.5f * ((offset - 270f) / 180f);
                        }
                        else
                        {
                            shade = 1.375f - 0.5f * ((offset - 270f) / 180f);
                        }
                    }
                }
                // A shade of exactly 1.0 can only occur at a peak offset, and it is lowered by
                // 1/90 to about 0.989.
                if (shade == 1f)
                {
                    shade -= 0.011111111f;
                }
                System.Drawing.Brush segmentBrush = BrushFactory.ahyg(fill, PathConverter.amfa(segmentPath), shade);
                context.__n5feceb66ffc86f38d952786c(segmentBrush, segmentPath);
                // The two steps add up to angle += sweep, so a doubled or shortened segment
                // advances the loop by its real width.
                angle += sweep - step;
                angle += step;
            }
        }
        System.Drawing.Pen pen = PenFactory.amig(point.ajue());
        System.Drawing.Drawing2D.GraphicsPath topPath = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.Drawing2D.GraphicsPath bottomPath = new System.Drawing.Drawing2D.GraphicsPath();
        // Both arrays take indices 0 through 360, so topPoints must hold at least 361 entries.
        System.Drawing.PointF[] topCurve = new System.Drawing.PointF[topPoints.Count];
        System.Drawing.PointF[] bottomCurve = new System.Drawing.PointF[topPoints.Count];
        for (int index = 0; index <= 360; index++)
        {
            topCurve[index] = (System.Drawing.PointF)topPoints[index];
            bottomCurve[index] = (System.Drawing.PointF)bottomPoints[index];
        }
        topPath.AddCurve(topCurve);
        bottomPath.AddCurve(bottomCurve);
        // The sign of this model value picks which outline is painted with a brush. For nonzero
        // depth, a positive value with negative depth draws the same as a negative value with
        // positive depth, and the reverse also holds. With zero depth only the shade differs, 0.7
        // versus 0. A zero value draws only straight chords.
        if (model.__n5f9c4ab08cac7457e9111a30() > 0)
        {
            if (depth < 0f)
            {
                System.Drawing.Brush brush = BrushFactory.ahyg(fill, PathConverter.amfa(bottomPath), 0.7f);
                context.__n5feceb66ffc86f38d952786c(brush, bottomPath);
                context.__n5feceb66ffc86f38d952786c(pen, bottomPath);
                // DrawSegment receives the rightmost key first and the leftmost second, so the arc
                // runs up in key order from leftmost to rightmost.
                ChartLayoutEngine.DrawSegment(context, topRightKey, topLeftKey, topPoints, pen);
            }
            else if (depth > 0f)
            {
                // The brush is built from the bottom path even though it paints the top path.
                System.Drawing.Brush brush = BrushFactory.ahyg(fill, PathConverter.amfa(bottomPath), 0f);
                context.__n5feceb66ffc86f38d952786c(brush, topPath);
                context.__n5feceb66ffc86f38d952786c(pen, topPath);
                // The top extents' keys are reused here to index the bottom table.
                ChartLayoutEngine.DrawSegment(context, topRightKey, topLeftKey, bottomPoints, pen);
            }
            else
            {
                System.Drawing.Brush brush = BrushFactory.ahyg(fill, PathConverter.amfa(bottomPath), 0.7f);
                context.__n5feceb66ffc86f38d952786c(brush, topPath);
                context.__n5feceb66ffc86f38d952786c(pen, topPath);
            }
        }
        else if (model.__n5f9c4ab08cac7457e9111a30() >= 0)
        {
            context.__n6b86b273ff34fce19d6b804e(pen, topLeft.X, topLeft.Y, topRight.X, topRight.Y);
            context.__n6b86b273ff34fce19d6b804e(pen, bottomLeft.X, bottomLeft.Y, bottomRight.X, bottomRight.Y);
        }
        else
        {
            if (depth < 0f)
            {
                System.Drawing.Brush brush = BrushFactory.ahyg(fill, PathConverter.amfa(bottomPath), 0f);
                context.__n5feceb66ffc86f38d952786c(brush, topPath);
                context.__n5feceb66ffc86f38d952786c(pen, topPath);
                ChartLayoutEngine.DrawSegment(context, topRightKey, topLeftKey, bottomPoints, pen);
            }
            else if (depth > 0f)
            {
                System.Drawing.Brush brush = BrushFactory.ahyg(fill, PathConverter.amfa(bottomPath), 0.7f);
                context.__n5feceb66ffc86f38d952786c(brush, bottomPath);
                context.__n5feceb66ffc86f38d952786c(pen, bottomPath);
                ChartLayoutEngine.DrawSegment(context, topRightKey, topLeftKey, topPoints, pen);
            }
            else
            {
                System.Drawing.Brush brush = BrushFactory.ahyg(fill, PathConverter.amfa(bottomPath), 0f);
                context.__n5feceb66ffc86f38d952786c(brush, topPath);
                context.__n5feceb66ffc86f38d952786c(pen, topPath);
            }
        }
        if (depth != 0f)
        {
            // These edges join the top and bottom extents at each end of the band.
            context.__n6b86b273ff34fce19d6b804e(pen, topLeft.X, topLeft.Y, bottomLeft.X, bottomLeft.Y);
            context.__n6b86b273ff34fce19d6b804e(pen, topRight.X, topRight.Y, bottomRight.X, bottomRight.Y);
        }
    }

    /// <summary>
    /// Scans the table once for the smallest and largest X. PointF.Empty, which is (0,0), also
    /// marks a result not yet set, so a best point at exactly (0,0) is replaced by the next point
    /// whatever its X. Ties keep the first point met, in Hashtable order. An empty table gives
    /// Empty points and keys of 0.
    /// </summary>
    private static void FindExtents(System.Collections.Hashtable points, out System.Drawing.PointF rightmost, out System.Drawing.PointF leftmost, out int rightmostKey, out int leftmostKey)
    {
        rightmost = System.Drawing.PointF.Empty;
        leftmost = System.Drawing.PointF.Empty;
        rightmostKey = 0;
        leftmostKey = 0;
        System.Collections.IDictionaryEnumerator enumerator = points.GetEnumerator();
        while (enumerator.MoveNext())
        {
            System.Drawing.PointF current = (System.Drawing.PointF)enumerator.Value;
            if (rightmost == System.Drawing.PointF.Empty || current.X > rightmost.X)
            {
                rightmost = current;
                rightmostKey = (int)enumerator.Key;
            }
            if (leftmost == System.Drawing.PointF.Empty || current.X < leftmost.X)
            {
                leftmost = current;
                leftmostKey = (int)enumerator.Key;
            }
        }
    }

    /// <summary>
    /// Reversing writes from the end, so [a, b, c] becomes [c, b, a]. An empty list gives an empty
    /// array.
    /// </summary>
    internal static System.Drawing.PointF[] ToPointArray(System.Collections.ArrayList points, bool reverse)
    {
        System.Drawing.PointF[] result = new System.Drawing.PointF[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            if (reverse)
            {
                result[points.Count - 1 - i] = (System.Drawing.PointF)points[i];
            }
            else
            {
                result[i] = (System.Drawing.PointF)points[i];
            }
        }
        return result;
    }

    /// <summary>
    /// Strokes a spline through the points from startAngle up to endAngle in one-degree steps. If
    /// startAngle is greater, endAngle gains 360 so the range wraps: 350 and 10 become 350 to 370,
    /// which reads 21 points from keys 350–359 and 0–10.
    /// </summary>
    internal static void DrawSegment(RenderContext3 context, int endAngle, int startAngle, System.Collections.Hashtable points, System.Drawing.Pen pen)
    {
        if (startAngle > endAngle)
        {
            endAngle += 360;
        }
        // After the adjustment endAngle is at least startAngle, so the length is the inclusive
        // degree count.
        System.Drawing.PointF[] array = new System.Drawing.PointF[System.Math.Abs(endAngle - startAngle + 1)];
        int count = 0;
        for (int angle = startAngle; angle <= endAngle; angle++)
        {
            array[count] = (System.Drawing.PointF)points[angle % 360];
            count++;
        }
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath.AddCurve(array);
        context.__n5feceb66ffc86f38d952786c(pen, graphicsPath);
    }
}
