/*
 * Draws one data point's bar piece in one of two shapes, a flat-faced solid built from eight
 * vertices or a rounded solid built from two rings of points sampled once per whole degree. Both
 * methods place every vertex with LabelLayout3.ComputeArcVertex, measuring from the chart baseline
 * chart.msh().fly(), and pick its mode by which side of that baseline the start or end value lies.
 * Each face gets a brush from BrushFactory.ath with a per-face shade factor and an outline pen
 * from point.clu(). The first end is sized by startScale and the second by endScale.
 * CollectEndpoints finds the lowest and highest ring points that DrawTree uses as silhouette
 * corners.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarLayout
{
    /// <summary>
    /// Builds a four-corner outline for the start value offset and another for offset + length,
    /// then draws the side and cap faces between them and one end face chosen by the sign of
    /// length.
    /// </summary>
    private static void DrawSegment(RenderContext context, DataPoint point, ChartModel2 chart, float position, float depth, float width, float offset, float length, float endScale, float startScale)
    {
        Bounds2 bounds = point.clt();
        // Slots 0 and 3 hold the start outline and 1 and 2 the end outline; slots 4 to 7 repeat
        // slots 0 to 3 raised by the scaled depth.
        var vertices = new PointF[8];
        float baseline = chart.msh().fly();
        float current = offset;
        // The partner slot is index + 3 on the start pass (slot 3) and index + 1 on the end pass
        // (slot 2), which gives the 0-1-2-3 order used by the polygons below.
        int step = 3;
        float scaledWidth = width * startScale;
        float scaledDepth = depth * startScale;
        // Keeps a scaled end centred in the full depth, e.g. depth 20 and startScale 0.5 give
        // center = position - 5.
        float center = position - depth * (1f - startScale) / 2f;
        for (int index = 0; index < 2; ++index)
        {
            // Values at or below the baseline use modes 0 and 3, values above it use 1 and 2, with
            // a span of twice the distance to the baseline.
            if (current <= baseline)
            {
                float span = 2f * (baseline - current);
                vertices[index] = LabelLayout3.ComputeArcVertex(chart, center, span, scaledWidth, 0);
                vertices[index + 4].X = vertices[index].X;
                // The raised copy only shifts Y, so it keeps the same X as the slot below it.
                vertices[index + 4].Y = vertices[index].Y - scaledDepth;
                vertices[index + step] = LabelLayout3.ComputeArcVertex(chart, center, span, scaledWidth, 3);
                vertices[index + step + 4].X = vertices[index + step].X;
                vertices[index + step + 4].Y = vertices[index + step].Y - scaledDepth;
            }
            else
            {
                float span = 2f * (current - baseline);
                vertices[index] = LabelLayout3.ComputeArcVertex(chart, center, span, scaledWidth, 1);
                vertices[index + 4].X = vertices[index].X;
                vertices[index + 4].Y = vertices[index].Y - scaledDepth;
                vertices[index + step] = LabelLayout3.ComputeArcVertex(chart, center, span, scaledWidth, 2);
                vertices[index + step + 4].X = vertices[index + step].X;
                vertices[index + step + 4].Y = vertices[index + step].Y - scaledDepth;
            }
            // Moves to the end pass: the next value is offset + length, and the centre, width and
            // depth are all recomputed with endScale.
            step = 1;
            current += length;
            center = position - depth * (1f - endScale) / 2f;
            scaledWidth = width * endScale;
            scaledDepth = depth * endScale;
        }
        Pen pen = StrokeDrawing.CreatePen(point.clu());
        // A zero length leaves both outlines at the same value, so only the end face below is
        // drawn.
        if (length != 0f)
        {
            var sidePath = new GraphicsPath();
            sidePath.AddPolygon(new PointF[4] { vertices[0], vertices[1], vertices[5], vertices[4] });
            var sideBrush = BrushFactory.ath(bounds, GeometryConverter.GetPathBounds(sidePath));
            // Each face is handed to the context first with its brush and then, after the fills,
            // with the pen.
            context.__n5feceb66ffc86f38d952786c(sideBrush, sidePath);
            var capPath = new GraphicsPath();
            capPath.AddPolygon(new PointF[4] { vertices[4], vertices[5], vertices[6], vertices[7] });
            var capBrush = BrushFactory.ath(bounds, GeometryConverter.GetPathBounds(capPath), 2 / 3f);
            context.__n5feceb66ffc86f38d952786c(capBrush, capPath);
            context.__n5feceb66ffc86f38d952786c(pen, sidePath);
            context.__n5feceb66ffc86f38d952786c(pen, capPath);
        }
        // Positive length draws the face on the 1-2 side, negative length draws the 0-3 face with
        // shade 0, and zero length draws the 0-3 face with shade 0.5.
        if (length > 0f)
        {
            var endPath = new GraphicsPath();
            endPath.AddPolygon(new PointF[4] { vertices[1], vertices[2], vertices[6], vertices[5] });
            var endBrush = BrushFactory.ath(bounds, GeometryConverter.GetPathBounds(endPath), 0.5f);
            context.__n5feceb66ffc86f38d952786c(endBrush, endPath);
            context.__n5feceb66ffc86f38d952786c(pen, endPath);
        }
        else if (length < 0f)
        {
            var endPath = new GraphicsPath();
            endPath.AddPolygon(new PointF[4] { vertices[0], vertices[3], vertices[7], vertices[4] });
            var endBrush = BrushFactory.ath(bounds, GeometryConverter.GetPathBounds(endPath), 0f);
            context.__n5feceb66ffc86f38d952786c(endBrush, endPath);
            context.__n5feceb66ffc86f38d952786c(pen, endPath);
        }
        else
        {
            var endPath = new GraphicsPath();
            endPath.AddPolygon(new PointF[4] { vertices[0], vertices[3], vertices[7], vertices[4] });
            var endBrush = BrushFactory.ath(bounds, GeometryConverter.GetPathBounds(endPath), 0.5f);
            context.__n5feceb66ffc86f38d952786c(endBrush, endPath);
            context.__n5feceb66ffc86f38d952786c(pen, endPath);
        }
    }

    /// <summary>
    /// Samples a start ring and an end ring of 361 points, fills the band between them in 7.5
    /// degree slices from the top corner to the bottom corner, then draws a cap face and the
    /// outline edges.
    /// </summary>
    private static void DrawTree(RenderContext context, DataPoint point, ChartModel2 chart, float position, float depth, float width, float offset, float length, float endScale, float startScale)
    {
        Bounds2 bounds = point.clt();
        float start = offset;
        float baseline = chart.msh().fly();
        // Both tables map a whole degree from 0 to 360 to a point, and both 0 and 360 are present.
        var startPoints = new Hashtable();
        var endPoints = new Hashtable();
        // The ring centre sits half the depth before position, and Y moves by depth times scale
        // over two times the sine of the angle.
        float center = position - depth / 2f;
        for (int degree = 0; degree <= 90; degree++)
        {
            double radians = degree * 3.141592653589793 / 180d;
            float startX = (float)(width * startScale * Math.Cos(radians));
            float upperY = (float)(center - depth * startScale / 2f * Math.Sin(radians));
            float lowerY = (float)(center + depth * startScale / 2f * Math.Sin(radians));
            float span;
            if (start <= baseline)
            {
                span = 2f * (baseline - start);
                // Mirrored keys collide at degree 0 (180 twice) and degree 90 (90 and 270 twice);
                // Hashtable.Add throws on a duplicate key, so these checks keep the first point
                // and skip the others.
                if (!startPoints.ContainsKey(180 - degree))
                    startPoints.Add(180 - degree, LabelLayout3.ComputeArcVertex(chart, upperY, span, startX, 0));
                if (!startPoints.ContainsKey(180 + degree))
                    startPoints.Add(180 + degree, LabelLayout3.ComputeArcVertex(chart, lowerY, span, startX, 0));
                if (!startPoints.ContainsKey(degree))
                    startPoints.Add(degree, LabelLayout3.ComputeArcVertex(chart, upperY, span, startX, 3));
                if (!startPoints.ContainsKey(360 - degree))
                    startPoints.Add(360 - degree, LabelLayout3.ComputeArcVertex(chart, lowerY, span, startX, 3));
            }
            else
            {
                span = 2f * (start - baseline);
                if (!startPoints.ContainsKey(180 - degree))
                    startPoints.Add(180 - degree, LabelLayout3.ComputeArcVertex(chart, upperY, span, startX, 1));
                if (!startPoints.ContainsKey(180 + degree))
                    startPoints.Add(180 + degree, LabelLayout3.ComputeArcVertex(chart, lowerY, span, startX, 1));
                if (!startPoints.ContainsKey(degree))
                    startPoints.Add(degree, LabelLayout3.ComputeArcVertex(chart, upperY, span, startX, 2));
                if (!startPoints.ContainsKey(360 - degree))
                    startPoints.Add(360 - degree, LabelLayout3.ComputeArcVertex(chart, lowerY, span, startX, 2));
            }

            // start never changes inside the loop, so every pass measures the end ring from the
            // same offset + length.
            float end = start + length;
            float endX = (float)(width * endScale * Math.Cos(radians));
            upperY = (float)(center - depth * endScale / 2f * Math.Sin(radians));
            lowerY = (float)(center + depth * endScale / 2f * Math.Sin(radians));
            if (end <= baseline)
            {
                span = 2f * (baseline - end);
                if (!endPoints.ContainsKey(180 - degree))
                    endPoints.Add(180 - degree, LabelLayout3.ComputeArcVertex(chart, upperY, span, endX, 0));
                if (!endPoints.ContainsKey(180 + degree))
                    endPoints.Add(180 + degree, LabelLayout3.ComputeArcVertex(chart, lowerY, span, endX, 0));
                if (!endPoints.ContainsKey(degree))
                    endPoints.Add(degree, LabelLayout3.ComputeArcVertex(chart, upperY, span, endX, 3));
                if (!endPoints.ContainsKey(360 - degree))
                    endPoints.Add(360 - degree, LabelLayout3.ComputeArcVertex(chart, lowerY, span, endX, 3));
            }
            else
            {
                span = 2f * (end - baseline);
                if (!endPoints.ContainsKey(180 - degree))
                    endPoints.Add(180 - degree, LabelLayout3.ComputeArcVertex(chart, upperY, span, endX, 1));
                if (!endPoints.ContainsKey(180 + degree))
                    endPoints.Add(180 + degree, LabelLayout3.ComputeArcVertex(chart, lowerY, span, endX, 1));
                if (!endPoints.ContainsKey(degree))
                    endPoints.Add(degree, LabelLayout3.ComputeArcVertex(chart, upperY, span, endX, 2));
                if (!endPoints.ContainsKey(360 - degree))
                    endPoints.Add(360 - degree, LabelLayout3.ComputeArcVertex(chart, lowerY, span, endX, 2));
            }
        }

        PointF startBottom, startTop, endBottom, endTop;
        int startBottomKey, startTopKey;
        // The point with the largest Y becomes the bottom corner and the one with the smallest Y
        // the top corner; only the start ring's keys are kept.
        CollectEndpoints(startPoints, out startBottom, out startTop, out startBottomKey, out startTopKey);
        CollectEndpoints(endPoints, out endBottom, out endTop, out _, out _);

        if (length != 0f)
        {
            int topAngle = 90;
            int bottomAngle = 270;
            int rotation = chart.__n5f9c4ab08cac7457e9111a30();
            float stepAngle = 7.5f;
            float angle = topAngle - rotation;
            while (angle <= bottomAngle - rotation)
            {
                // Wraps a possibly negative angle into 0 to 359, e.g. -20 becomes 340; the int
                // cast drops any half degree, so 82.5 reads key 82.
                int fromKey = (int)((angle % 360f + 360f) % 360f);
                PointF startFrom = (PointF)startPoints[fromKey];
                PointF endFrom = (PointF)endPoints[fromKey];
                // The first slice starts at the exact top corners instead of the table point for
                // that angle.
                if (angle == topAngle - rotation)
                {
                    startFrom = startTop;
                    endFrom = endTop;
                }

                float sweep = stepAngle;
                // At these offsets from 90 degrees the slice covers two steps (15 degrees) instead
                // of one.
                if ((angle - topAngle == 30f && rotation <= 30) || angle - topAngle == 75f || (angle - topAngle == 120f && rotation > 30))
                    sweep = 2f * stepAngle;
                // Aligns later slices to the 7.5 grid, e.g. rotation 10 makes the first slice 2.5
                // degrees wide, so the next one starts at 82.5.
                if (angle == topAngle - rotation && rotation % stepAngle != 0f)
                    sweep = rotation % stepAngle;

                int toKey;
                // A slice that would pass the bottom angle is clamped to the bottom key, and the
                // exact bottom corners replace its end points.
                if (angle + sweep > bottomAngle - rotation)
                    toKey = ((bottomAngle - rotation) % 360 + 360) % 360;
                else
                    toKey = (int)(((angle + sweep) % 360f + 360f) % 360f);
                PointF startTo = (PointF)startPoints[toKey];
                PointF endTo = (PointF)endPoints[toKey];
                if (angle + sweep >= bottomAngle - rotation)
                {
                    startTo = startBottom;
                    endTo = endBottom;
                }

                // Each slice is a four-sided band running along the start ring, across to the end
                // ring, back along it and across again.
                var slicePath = new GraphicsPath();
                slicePath.AddLine(startFrom, startTo);
                slicePath.AddLine(startTo, endTo);
                slicePath.AddLine(endTo, endFrom);
                slicePath.AddLine(endFrom, startFrom);

                float shade;
                // Shade peaks at 1 where the offset from 90 degrees is 30 (rotation 0 to 30) or
                // 120 (otherwise); e.g. rotation 20 gives offset -20 on the first slice and shade
                // 0.9166667 - 0.0555556 ≈ 0.861.
                if (rotation < 0 || rotation > 30)
                {
                    if (angle - topAngle <= 120f)
                        shade = 0.6666667f + 0.5f * ((angle - topAngle) / 180f);
                    else
                        shade = 1.3333334f - 0.5f * ((angle - topAngle) / 180f);
                }
                else
                {
                    if (angle - topAngle <= 30f)
                        shade = 0.9166667f + 0.5f * ((angle - topAngle) / 180f);
                    else
                        shade = 1.0833334f - 0.5f * ((angle - topAngle) / 180f);
                }
                // A shade landing exactly on 1 is moved to 1 - 1/90 ≈ 0.98889.
                if (shade == 1f)
                    shade -= 0.011111111f;

                Brush sliceBrush = BrushFactory.ath(bounds, GeometryConverter.GetPathBounds(slicePath), shade);
                context.__n5feceb66ffc86f38d952786c(sliceBrush, slicePath);
                // These two steps together advance angle by sweep.
                angle += sweep - stepAngle;
                angle += stepAngle;
            }
        }

        Pen pen = StrokeDrawing.CreatePen(point.clu());
        var startOutline = new PointF[startPoints.Count];
        var endOutline = new PointF[endPoints.Count];
        // Copies the points in key order from 0 to 360, which needs both tables to hold exactly
        // those 361 keys.
        for (int key = 0; key <= 360; key++)
        {
            startOutline[key] = (PointF)startPoints[key];
            endOutline[key] = (PointF)endPoints[key];
        }
        var startPath = new GraphicsPath();
        startPath.AddCurve(startOutline);
        var endPath = new GraphicsPath();
        endPath.AddCurve(endOutline);

        // When this chart value is 0, each ring is shown only as a line from its top corner to its
        // bottom corner; otherwise a cap is filled and outlined according to the sign of length.
        if (chart.__n785f3ec7eb32f30b90cd0fcf() == 0)
        {
            context.__n6b86b273ff34fce19d6b804e(pen, startTop.X, startTop.Y, startBottom.X, startBottom.Y);
            context.__n6b86b273ff34fce19d6b804e(pen, endTop.X, endTop.Y, endBottom.X, endBottom.Y);
        }
        else if (length > 0f)
        {
            Brush capBrush = BrushFactory.ath(bounds, GeometryConverter.GetPathBounds(endPath), 0.7f);
            context.__n5feceb66ffc86f38d952786c(capBrush, endPath);
            context.__n5feceb66ffc86f38d952786c(pen, endPath);
            LabelLayout3.ljk(context, startBottomKey, startTopKey, startPoints, pen);
        }
        else if (length < 0f)
        {
            Brush capBrush = BrushFactory.ath(bounds, GeometryConverter.GetPathBounds(endPath), 0f);
            context.__n5feceb66ffc86f38d952786c(capBrush, startPath);
            context.__n5feceb66ffc86f38d952786c(pen, startPath);
            LabelLayout3.ljk(context, startBottomKey, startTopKey, endPoints, pen);
        }
        else
        {
            Brush capBrush = BrushFactory.ath(bounds, GeometryConverter.GetPathBounds(endPath), 0.7f);
            context.__n5feceb66ffc86f38d952786c(capBrush, startPath);
            context.__n5feceb66ffc86f38d952786c(pen, startPath);
        }

        // With a nonzero length, lines joining the two top corners and the two bottom corners
        // finish the silhouette.
        if (length != 0f)
        {
            context.__n6b86b273ff34fce19d6b804e(pen, startTop.X, startTop.Y, endTop.X, endTop.Y);
            context.__n6b86b273ff34fce19d6b804e(pen, startBottom.X, startBottom.Y, endBottom.X, endBottom.Y);
        }
    }

    /// <summary>
    /// Scans the table once and returns the point with the largest Y as highest and the one with
    /// the smallest Y as lowest, with their keys. Ties keep the first point met, and an empty table
    /// returns PointF.Empty and key 0 for both.
    /// </summary>
    private static void CollectEndpoints(Hashtable points, out PointF highest, out PointF lowest, out int highestKey, out int lowestKey)
    {
        highest = PointF.Empty;
        lowest = PointF.Empty;
        highestKey = 0;
        lowestKey = 0;
        var enumerator = points.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var current = (PointF)enumerator.Value;
            // Both picks start as PointF.Empty, so the first value read sets both of them.
            if (highest == PointF.Empty || current.Y > highest.Y)
            {
                highest = current;
                highestKey = (int)enumerator.Key;
            }
            if (lowest == PointF.Empty || current.Y < lowest.Y)
            {
                lowest = current;
                lowestKey = (int)enumerator.Key;
            }
        }
    }
}
