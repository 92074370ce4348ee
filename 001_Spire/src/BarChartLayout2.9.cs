/*
 * Draws one data point of a 3D chart as filled and outlined GDI+ shapes, either as an eight-corner
 * box (DrawArcSegment) or as an elliptical solid built from points sampled at each whole degree
 * (DrawArcOutline). Both methods read the baseline from the chart model and set a span of twice
 * the distance of a level from it. They pass that span to Painter.pam with a selector that depends
 * on which side of the baseline the level lies. The start level uses startScale and the level
 * moved by delta uses endScale, and the sign of delta chooses which faces are drawn.
 * GetExtremePoints gives DrawArcOutline the top and bottom points of each ring, which anchor its
 * side faces and connecting edges.
 */
using System;

internal partial struct BarChartLayout2
{
    /// <summary>
    /// Corners 0 to 3 hold the outline at the two levels, and 4 to 7 are the same points raised by
    /// the scaled depth. Each face is filled through BrushFactory.ahym with a per-face factor, then
    /// stroked with the point's pen.
    /// </summary>
    private static void DrawArcSegment(RenderContext2 context, DataPoint2 point, ChartModel2 source, float position, float depth, float width, float value, float delta, float endScale, float startScale)
    {
        ChartFill fill = point.ajuj();
        System.Drawing.PointF[] corners = new System.Drawing.PointF[8];
        float baseline = source.cxv().axsu();
        float level = value;
        // The first pass writes corners 0 and 3 at the start level; setting offset to 1 makes the
        // second pass write corners 1 and 2 at the end level, so the outline runs 0, 1, 2, 3.
        int offset = 3;
        float scaledWidth = width * startScale;
        float scaledDepth = depth * startScale;
        // The centre moves by depth*(1-scale)/2, e.g. position 10, depth 4, startScale 0.5 gives
        // 10 - 4*0.5/2 = 9.
        float center = position - depth * (1f - startScale) / 2f;
        for (int index = 0; index < 2; index++)
        {
            float span;
            // At or below the baseline the selectors are 0 and 3, above it 1 and 2; e.g. level 3
            // with baseline 1 gives span 2*(3-1) = 4 and selectors 1 and 2, while a level equal to
            // the baseline gives span 0 with selectors 0 and 3.
            if (level <= baseline)
            {
                span = 2f * (baseline - level);
                corners[index] = Painter.pam(source, center, span, scaledWidth, 0);
                corners[index + 4].X = corners[index].X;
                // The raised corner keeps X and moves up on screen, since Y is reduced by the
                // scaled depth.
                corners[index + 4].Y = corners[index].Y - scaledDepth;
                corners[index + offset] = Painter.pam(source, center, span, scaledWidth, 3);
                corners[index + offset + 4].X = corners[index + offset].X;
                corners[index + offset + 4].Y = corners[index + offset].Y - scaledDepth;
            }
            else
            {
                span = 2f * (level - baseline);
                corners[index] = Painter.pam(source, center, span, scaledWidth, 1);
                corners[index + 4].X = corners[index].X;
                corners[index + 4].Y = corners[index].Y - scaledDepth;
                corners[index + offset] = Painter.pam(source, center, span, scaledWidth, 2);
                corners[index + offset + 4].X = corners[index + offset].X;
                corners[index + offset + 4].Y = corners[index + offset].Y - scaledDepth;
            }
            // From here on the values describe the far end: level plus delta, and the end-scale
            // centre, width and depth.
            offset = 1;
            level += delta;
            center = position - depth * (1f - endScale) / 2f;
            scaledWidth = width * endScale;
            scaledDepth = depth * endScale;
        }

        System.Drawing.Pen pen = LineDrawer.amim(point.ajuk());
        // With delta zero the side and top faces are skipped and only the end face below is drawn.
        if (delta != 0f)
        {
            System.Drawing.Drawing2D.GraphicsPath sidePath = new System.Drawing.Drawing2D.GraphicsPath();
            sidePath.AddPolygon(new System.Drawing.PointF[]
            {
                corners[0],
                corners[1],
                corners[5],
                corners[4]
            });
            System.Drawing.Brush sideBrush = BrushFactory.ahym(fill, PathConverter.amfg(sidePath));
            context.__n5feceb66ffc86f38d952786c(sideBrush, sidePath);
            System.Drawing.Drawing2D.GraphicsPath topPath = new System.Drawing.Drawing2D.GraphicsPath();
            topPath.AddPolygon(new System.Drawing.PointF[]
            {
                corners[4],
                corners[5],
                corners[6],
                corners[7]
            });
            // The top face uses factor 0.6666667, while the side face above uses the call without
            // a factor.
            System.Drawing.Brush topBrush = BrushFactory.ahym(fill, PathConverter.amfg(topPath), 0.6666667f);
            context.__n5feceb66ffc86f38d952786c(topBrush, topPath);
            // Outlines are stroked only after both fills, so neither fill paints over the other
            // face's edge.
            context.__n5feceb66ffc86f38d952786c(pen, sidePath);
            context.__n5feceb66ffc86f38d952786c(pen, topPath);
        }

        // Positive delta draws the face at the end level (corners 1, 2, 6, 5) with factor 0.5;
        // negative delta draws the start-level face (0, 3, 7, 4) with factor 0; zero delta draws
        // that start-level face with 0.5.
        if (delta > 0f)
        {
            System.Drawing.Drawing2D.GraphicsPath endPath = new System.Drawing.Drawing2D.GraphicsPath();
            endPath.AddPolygon(new System.Drawing.PointF[]
            {
                corners[1],
                corners[2],
                corners[6],
                corners[5]
            });
            System.Drawing.Brush endBrush = BrushFactory.ahym(fill, PathConverter.amfg(endPath), 0.5f);
            context.__n5feceb66ffc86f38d952786c(endBrush, endPath);
            context.__n5feceb66ffc86f38d952786c(pen, endPath);
        }
        else if (delta < 0f)
        {
            System.Drawing.Drawing2D.GraphicsPath endPath = new System.Drawing.Drawing2D.GraphicsPath();
            endPath.AddPolygon(new System.Drawing.PointF[]
            {
                corners[0],
                corners[3],
                corners[7],
                corners[4]
            });
            System.Drawing.Brush endBrush = BrushFactory.ahym(fill, PathConverter.amfg(endPath), 0f);
            context.__n5feceb66ffc86f38d952786c(endBrush, endPath);
            context.__n5feceb66ffc86f38d952786c(pen, endPath);
        }
        else
        {
            System.Drawing.Drawing2D.GraphicsPath endPath = new System.Drawing.Drawing2D.GraphicsPath();
            endPath.AddPolygon(new System.Drawing.PointF[]
            {
                corners[0],
                corners[3],
                corners[7],
                corners[4]
            });
            System.Drawing.Brush endBrush = BrushFactory.ahym(fill, PathConverter.amfg(endPath), 0.5f);
            context.__n5feceb66ffc86f38d952786c(endBrush, endPath);
            context.__n5feceb66ffc86f38d952786c(pen, endPath);
        }
    }

    /// <summary>
    /// Builds two rings of points, outer at value with startScale and inner at value+delta with
    /// endScale, then fills the slices between them and the cap chosen by delta.
    /// </summary>
    private static void DrawArcOutline(RenderContext2 context, DataPoint2 point, ChartModel2 source, float position, float depth, float radius, float value, float delta, float endScale, float startScale)
    {
        ChartFill fill = point.ajuj();
        float level = value;
        float baseline = source.cxv().axsu();
        // Both tables map an int degree 0..360 to a PointF.
        System.Collections.Hashtable outer = new System.Collections.Hashtable();
        System.Collections.Hashtable inner = new System.Collections.Hashtable();
        // Unlike DrawArcSegment, the centre is shifted by the full half depth and not by the
        // scaled remainder.
        float center = position - depth / 2f;
        // Each degree d in 0..90 fills keys d, 180-d, 180+d and 360-d, so after the loop every key
        // 0..360 exists (361 entries). The ContainsKey checks skip the repeats at d=0 (key 180
        // twice) and d=90 (keys 90 and 270 twice), keeping the first point added.
        for (int degree = 0; degree <= 90; degree++)
        {
            double radians = degree * 3.141592653589793 / 180d;
            // Width follows cos and the near/far offset follows sin: at d=0 the width is
            // radius*startScale and near equals far equals center; at d=90 the width is 0 and
            // near/far are center minus/plus depth*startScale/2.
            float outerWidth = (float)(radius * startScale * Math.Cos(radians));
            float near = (float)(center - depth * startScale / 2f * Math.Sin(radians));
            float far = (float)(center + depth * startScale / 2f * Math.Sin(radians));
            float span;
            if (level <= baseline)
            {
                span = 2f * (baseline - level);
                // Keys 180-d and 180+d use selector 0 (1 above the baseline); keys d and 360-d use
                // selector 3 (2 above it).
                if (!outer.ContainsKey(180 - degree))
                {
                    outer.Add(180 - degree, Painter.pam(source, near, span, outerWidth, 0));
                }
                if (!outer.ContainsKey(180 + degree))
                {
                    outer.Add(180 + degree, Painter.pam(source, far, span, outerWidth, 0));
                }
                if (!outer.ContainsKey(degree))
                {
                    outer.Add(degree, Painter.pam(source, near, span, outerWidth, 3));
                }
                if (!outer.ContainsKey(360 - degree))
                {
                    outer.Add(360 - degree, Painter.pam(source, far, span, outerWidth, 3));
                }
            }
            else
            {
                span = 2f * (level - baseline);
                if (!outer.ContainsKey(180 - degree))
                {
                    outer.Add(180 - degree, Painter.pam(source, near, span, outerWidth, 1));
                }
                if (!outer.ContainsKey(180 + degree))
                {
                    outer.Add(180 + degree, Painter.pam(source, far, span, outerWidth, 1));
                }
                if (!outer.ContainsKey(degree))
                {
                    outer.Add(degree, Painter.pam(source, near, span, outerWidth, 2));
                }
                if (!outer.ContainsKey(360 - degree))
                {
                    outer.Add(360 - degree, Painter.pam(source, far, span, outerWidth, 2));
                }
            }

            // The inner ring repeats the same rules with the level moved by delta and endScale in
            // place of startScale.
            float innerLevel = level + delta;
            float innerWidth = (float)(radius * endScale * Math.Cos(radians));
            near = (float)(center - depth * endScale / 2f * Math.Sin(radians));
            far = (float)(center + depth * endScale / 2f * Math.Sin(radians));
            if (innerLevel <= baseline)
            {
                span = 2f * (baseline - innerLevel);
                if (!inner.ContainsKey(180 - degree))
                {
                    inner.Add(180 - degree, Painter.pam(source, near, span, innerWidth, 0));
                }
                if (!inner.ContainsKey(180 + degree))
                {
                    inner.Add(180 + degree, Painter.pam(source, far, span, innerWidth, 0));
                }
                if (!inner.ContainsKey(degree))
                {
                    inner.Add(degree, Painter.pam(source, near, span, innerWidth, 3));
                }
                if (!inner.ContainsKey(360 - degree))
                {
                    inner.Add(360 - degree, Painter.pam(source, far, span, innerWidth, 3));
                }
            }
            else
            {
                span = 2f * (innerLevel - baseline);
                if (!inner.ContainsKey(180 - degree))
                {
                    inner.Add(180 - degree, Painter.pam(source, near, span, innerWidth, 1));
                }
                if (!inner.ContainsKey(180 + degree))
                {
                    inner.Add(180 + degree, Painter.pam(source, far, span, innerWidth, 1));
                }
                if (!inner.ContainsKey(degree))
                {
                    inner.Add(degree, Painter.pam(source, near, span, innerWidth, 2));
                }
                if (!inner.ContainsKey(360 - degree))
                {
                    inner.Add(360 - degree, Painter.pam(source, far, span, innerWidth, 2));
                }
            }
        }

        System.Drawing.PointF outerBottom;
        System.Drawing.PointF outerTop;
        int outerBottomKey;
        int outerTopKey;
        System.Drawing.PointF innerBottom;
        System.Drawing.PointF innerTop;
        int innerBottomKey;
        int innerTopKey;
        // The top and bottom of each ring bound both the side faces and the straight edges drawn
        // at the end.
        GetExtremePoints(outer, out outerBottom, out outerTop, out outerBottomKey, out outerTopKey);
        GetExtremePoints(inner, out innerBottom, out innerTop, out innerBottomKey, out innerTopKey);

        if (delta != 0f)
        {
            // Side faces are drawn as slices from 90-rotation to 270-rotation, normally 7.5
            // degrees wide.
            int startAngle = 90;
            int endAngle = 270;
            int rotation = source.__n5f9c4ab08cac7457e9111a30();
            float step = 7.5f;
            float current = startAngle - rotation;
            while (current <= endAngle - rotation)
            {
                // The % 360 wraps values above 360, and adding 360 before a second % 360 wraps a
                // negative current (rotation above 90) into 0..360, so the key is in the table.
                int startKey = (int)((current % 360f + 360f) % 360f);
                System.Drawing.PointF outerStart = (System.Drawing.PointF)outer[startKey];
                System.Drawing.PointF innerStart = (System.Drawing.PointF)inner[startKey];
                // The first slice starts at the ring tops instead of the sampled key, and the last
                // slice ends at the ring bottoms.
                if (current == startAngle - rotation)
                {
                    outerStart = outerTop;
                    innerStart = innerTop;
                }
                // offset starts at -rotation. A slice is doubled to 15 degrees at offset 30 when
                // rotation is at most 30, at 75, or at 120 when rotation is above 30; e.g. with
                // rotation 0 the offsets run 0, 7.5, 15, 22.5, 30, 45.
                float offset = current - startAngle;
                float sweep = step;
                if ((offset == 30f && rotation <= 30) || offset == 75f || (offset == 120f && rotation > 30))
                {
                    sweep = 2f * step;
                }
                // A partial first slice realigns later offsets to multiples of 7.5; e.g. rotation
                // 10 gives a first slice from 80 to 82.5, after which the offsets are -7.5, 0, 7.5
                // and can reach the doubling values.
                if (current == startAngle - rotation && rotation % step != 0f)
                {
                    sweep = rotation % step;
                }
                int endKey;
                // A slice that would pass the end is cut to the end angle, wrapped into 0..360 the
                // same way as the start key.
                if (current + sweep > endAngle - rotation)
                {
                    endKey = ((endAngle - rotation) % 360 + 360) % 360;
                }
                else
                {
                    endKey = (int)(((current + sweep) % 360f + 360f) % 360f);
                }
                System.Drawing.PointF outerEnd = (System.Drawing.PointF)outer[endKey];
                System.Drawing.PointF innerEnd = (System.Drawing.PointF)inner[endKey];
                if (current + sweep >= endAngle - rotation)
                {
                    outerEnd = outerBottom;
                    innerEnd = innerBottom;
                }

                System.Drawing.Drawing2D.GraphicsPath facePath = new System.Drawing.Drawing2D.GraphicsPath();
                facePath.AddLine(outerStart, outerEnd);
                facePath.AddLine(outerEnd, innerEnd);
                facePath.AddLine(innerEnd, innerStart);
                facePath.AddLine(innerStart, outerStart);

                float brightness;
                // Outside rotation 0..30 the factor rises from 2/3 at offset 0 to 1 at offset 120
                // and then falls. Otherwise it rises from 0.9166667 to 1 at offset 30 and then
                // falls; e.g. offset 90 gives 1.0833334 - 0.25 = 0.8333334.
                if (rotation < 0 || rotation > 30)
                {
                    if (offset <= 120f)
                    {
                        brightness = 0.6666667f + 0.5f * (offset / 180f);
                    }
                    else
                    {
                        brightness = 1.3333334f - 0.5f * (offset / 180f);
                    }
                }
                else
                {
                    if (offset <= 30f)
                    {
                        brightness = 0.9166667f + 0.5f * (offset / 180f);
                    }
                    else
                    {
                        brightness = 1.0833334f - 0.5f * (offset / 180f);
                    }
                }
                // An exact factor of 1f is lowered by 1/90 to about 0.9888889.
                if (brightness == 1f)
                {
                    brightness -= 0.011111111f;
                }
                System.Drawing.Brush faceBrush = BrushFactory.ahym(fill, PathConverter.amfg(facePath), brightness);
                context.__n5feceb66ffc86f38d952786c(faceBrush, facePath);
                // Together the two increments advance current by sweep, the width of the slice
                // just drawn.
                current += sweep - step;
                current += step;
            }
        }

        System.Drawing.Pen pen = LineDrawer.amim(point.ajuk());
        // The arrays are sized to Count, which is 361, and the loop reads keys 0..360 directly, so
        // it depends on the table being complete.
        System.Drawing.PointF[] outerCurve = new System.Drawing.PointF[outer.Count];
        System.Drawing.PointF[] innerCurve = new System.Drawing.PointF[inner.Count];
        for (int key = 0; key <= 360; key++)
        {
            outerCurve[key] = (System.Drawing.PointF)outer[key];
            innerCurve[key] = (System.Drawing.PointF)inner[key];
        }
        System.Drawing.Drawing2D.GraphicsPath outerPath = new System.Drawing.Drawing2D.GraphicsPath();
        // AddCurve lays a cardinal spline through the ring points in key order.
        outerPath.AddCurve(outerCurve);
        System.Drawing.Drawing2D.GraphicsPath innerPath = new System.Drawing.Drawing2D.GraphicsPath();
        innerPath.AddCurve(innerCurve);

        // When the model returns 0 no cap is filled, and each ring only gets a straight line from
        // its top to its bottom; otherwise the sign of delta chooses the cap.
        if (source.__n785f3ec7eb32f30b90cd0fcf() == 0)
        {
            context.__n6b86b273ff34fce19d6b804e(pen, outerTop.X, outerTop.Y, outerBottom.X, outerBottom.Y);
            context.__n6b86b273ff34fce19d6b804e(pen, innerTop.X, innerTop.Y, innerBottom.X, innerBottom.Y);
        }
        else if (delta > 0f)
        {
            // Positive delta fills and strokes the inner ring with factor 0.7 and passes the outer
            // table with its bottom and top keys to Painter.pam.
            System.Drawing.Brush capBrush = BrushFactory.ahym(fill, PathConverter.amfg(innerPath), 0.7f);
            context.__n5feceb66ffc86f38d952786c(capBrush, innerPath);
            context.__n5feceb66ffc86f38d952786c(pen, innerPath);
            Painter.pam(context, outerBottomKey, outerTopKey, outer, pen);
        }
        else if (delta < 0f)
        {
            // Negative delta fills and strokes the outer ring with factor 0, using a brush built
            // from the inner path bounds, and passes the inner table to Painter.pam with the outer
            // keys.
            System.Drawing.Brush capBrush = BrushFactory.ahym(fill, PathConverter.amfg(innerPath), 0f);
            context.__n5feceb66ffc86f38d952786c(capBrush, outerPath);
            context.__n5feceb66ffc86f38d952786c(pen, outerPath);
            Painter.pam(context, outerBottomKey, outerTopKey, inner, pen);
        }
        else
        {
            // Zero delta fills and strokes only the outer ring, with factor 0.7.
            System.Drawing.Brush capBrush = BrushFactory.ahym(fill, PathConverter.amfg(innerPath), 0.7f);
            context.__n5feceb66ffc86f38d952786c(capBrush, outerPath);
            context.__n5feceb66ffc86f38d952786c(pen, outerPath);
        }

        // These edges join the two rings at their top points and at their bottom points.
        if (delta != 0f)
        {
            context.__n6b86b273ff34fce19d6b804e(pen, outerTop.X, outerTop.Y, innerTop.X, innerTop.Y);
            context.__n6b86b273ff34fce19d6b804e(pen, outerBottom.X, outerBottom.Y, innerBottom.X, innerBottom.Y);
        }
    }

    /// <summary>
    /// Scans every entry and keeps the largest Y as bottom and the smallest Y as top. The strict
    /// comparisons keep the first point met in hashtable order when Y values tie. An empty table
    /// leaves both points Empty and both keys 0. PointF.Empty marks "no point yet", so an entry at
    /// (0, 0) is always replaced by the next entry.
    /// </summary>
    private static void GetExtremePoints(System.Collections.Hashtable points, out System.Drawing.PointF bottom, out System.Drawing.PointF top, out int bottomKey, out int topKey)
    {
        bottom = System.Drawing.PointF.Empty;
        top = System.Drawing.PointF.Empty;
        bottomKey = 0;
        topKey = 0;
        System.Collections.IDictionaryEnumerator enumerator = points.GetEnumerator();
        while (enumerator.MoveNext())
        {
            System.Drawing.PointF current = (System.Drawing.PointF)enumerator.Value;
            if (bottom == System.Drawing.PointF.Empty || current.Y > bottom.Y)
            {
                bottom = current;
                bottomKey = (int)enumerator.Key;
            }
            if (top == System.Drawing.PointF.Empty || current.Y < top.Y)
            {
                top = current;
                topKey = (int)enumerator.Key;
            }
        }
    }
}
