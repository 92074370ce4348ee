/*
 * Computes screen points for one segment of a 3D chart and sends them to drawing helpers. A
 * segment is either a box with eight corners or a ring traced around an ellipse one degree at a
 * time. Both builders place the segment in depth the same way, from its index among count slots,
 * and map each point through GetCornerPoint. RenderPathSequence walks a list of point pairs and
 * has FillSegmentQuad fill and outline the four-sided face between each neighbouring pair,
 * choosing a darker shade from the chart's rotation.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayoutHelper
{
    /// <summary>
    /// Slots 0–3 hold the outer rectangle spanning left to left+width. Slots 4–7 hold an inner
    /// rectangle that is narrowed by widthRatio in width and in depth, centred inside the outer
    /// one, and shifted down by offsetY. DrawShadedCube receives all eight slots.
    /// </summary>
    private static void BuildSegmentPoints(RenderContext context, DataPoint3 point, ChartModel chart, float position, float offsetY, float left, float width, float depth, int index, int count, float widthRatio)
    {
        // The gap is a percentage of depth: a depth of 10 and a chart value of 20 give a gap of 2.
        float gap = depth * chart.__n5f9c4ab08cac7457e9111a30() / 100f;
        PointF[] points = new PointF[8];
        float center = chart.agbh().hjz();
        ValueAxis axis = chart.agbf();
        float outerX = left;
        // The inner edge starts half the removed width in: left 0, width 40 and ratio 0.5 give
        // innerX 10, which reaches 30 after the per-row increment.
        float innerX = left + width * (1f - widthRatio) / 2f;
        // Each of the count slots gets an equal share of hjw(), and middle marks the halfway slot.
        float step = chart.agbh().hjw() / count;
        float middle = count / 2f;
        // With the axis flag set the index is reversed (count 4 turns index 1 into 4), and front
        // then stays false for every index.
        if (axis.__n2c624232cdd221771294dfbb())
            index = count + 1 - index;
        bool front = false;
        if (index <= middle && !axis.__n2c624232cdd221771294dfbb())
            front = true;

        // Example: count 4, step 25, gap 0 and depth 10 give ((1-2)*25-10)*2 = -70 for index 1,
        // which is negated to 70 as a front slot. Index 3 gives 30 and stays at the back.
        float depthOffset = ((index - middle) * step - gap / 2f - depth) * 2f;
        int lowCorner;
        int highCorner;
        // lowCorner is used when a point's x is at or left of center, and highCorner when it is to
        // the right.
        if (front)
        {
            depthOffset = -depthOffset;
            lowCorner = 0;
            highCorner = 1;
        }
        else
        {
            lowCorner = 3;
            highCorner = 2;
        }

        int offset = 3;
        float distance;
        PointF corner = PointF.Empty;
        // Row 0 handles the left edge and writes slots 0 and 3. Row 1 handles the right edge and
        // writes slots 1 and 2. Slots 0 and 1 therefore sit at the base depth and slots 2 and 3
        // one step further, so the slots run around the rectangle in order.
        for (int row = 0; row < 2; row++)
        {
            if (outerX <= center)
            {
                // Distance is twice the horizontal gap from center, whichever side the point is
                // on.
                distance = 2f * (center - outerX);
                points[row] = GetCornerPoint(chart, position, distance, depthOffset, lowCorner);
                // The far point of each edge is 2*depth away, lower for front slots and higher for
                // back slots.
                if (front)
                    depthOffset -= depth * 2f;
                else
                    depthOffset += depth * 2f;
                points[row + offset] = GetCornerPoint(chart, position, distance, depthOffset, lowCorner);
            }
            else
            {
                distance = 2f * (outerX - center);
                points[row] = GetCornerPoint(chart, position, distance, depthOffset, highCorner);
                if (front)
                    depthOffset -= depth * 2f;
                else
                    depthOffset += depth * 2f;
                points[row + offset] = GetCornerPoint(chart, position, distance, depthOffset, highCorner);
            }

            // This reset makes the inner edge start from the same base depth as the outer edge.
            depthOffset = ((index - middle) * step - gap / 2f - depth) * 2f;
            if (front)
                depthOffset = -depthOffset;

            if (innerX <= center)
            {
                distance = 2f * (center - innerX);
                corner = GetCornerPoint(chart, position, distance, AdjustCoordinate(depthOffset, front, depth, widthRatio), lowCorner);
                points[row + 4].X = corner.X;
                // Only the inner points get offsetY; the outer points keep the unshifted Y.
                points[row + 4].Y = corner.Y + offsetY;
                // The inner edge takes the outer depth step scaled by widthRatio, and
                // AdjustCoordinate pulls both points inward by depth*(1-widthRatio) to centre it.
                if (widthRatio != 0f)
                {
                    if (front)
                        depthOffset -= depth * 2f * widthRatio;
                    else
                        depthOffset += depth * 2f * widthRatio;
                }
                corner = GetCornerPoint(chart, position, distance, AdjustCoordinate(depthOffset, front, depth, widthRatio), lowCorner);
                points[row + offset + 4].X = corner.X;
                points[row + offset + 4].Y = corner.Y + offsetY;
            }
            else
            {
                distance = 2f * (innerX - center);
                corner = GetCornerPoint(chart, position, distance, AdjustCoordinate(depthOffset, front, depth, widthRatio), highCorner);
                points[row + 4].X = corner.X;
                points[row + 4].Y = corner.Y + offsetY;
                if (widthRatio != 0f)
                {
                    if (front)
                        depthOffset -= depth * 2f * widthRatio;
                    else
                        depthOffset += depth * 2f * widthRatio;
                }
                corner = GetCornerPoint(chart, position, distance, AdjustCoordinate(depthOffset, front, depth, widthRatio), highCorner);
                points[row + offset + 4].X = corner.X;
                points[row + offset + 4].Y = corner.Y + offsetY;
            }

            // From the second row on, offset 1 sends the outer points to slots 1 and 2 and the
            // inner points to 5 and 6.
            offset = 1;
            outerX += width;
            innerX += width * widthRatio;
            // This reset makes the next row start again at the base depth.
            depthOffset = ((index - middle) * step - gap / 2f - depth) * 2f;
            if (front)
                depthOffset = -depthOffset;
        }

        DrawShadedCube(context, chart, point, points, offsetY);
    }

    /// <summary>
    /// Depth is placed as in BuildSegmentPoints, except the base uses depth/2 and so sits at the
    /// middle of the depth band. Points are keyed by whole degrees and handed to DrawArcOutline.
    /// </summary>
    private static void DrawArcSegments(RenderContext context, DataPoint3 point, ChartModel chart, float position, float offsetY, float left, float width, float depth, int index, int count, float widthRatio)
    {
        float center = chart.agbh().hjz();
        Hashtable outerPoints = new Hashtable();
        Hashtable innerPoints = new Hashtable();
        float middleX = left + width / 2f;
        float gap = depth * chart.__n5f9c4ab08cac7457e9111a30() / 100f;
        ValueAxis axis = chart.agbf();
        float step = chart.agbh().hjw() / count;
        float middle = count / 2f;
        if (axis.__n2c624232cdd221771294dfbb())
            index = count + 1 - index;
        bool front = false;
        if (index <= middle && !axis.__n2c624232cdd221771294dfbb())
            front = true;

        // With count 4, step 25, gap 0 and depth 10, index 3 gives (25-5)*2 = 40, where the box
        // formula gives 30.
        float depthOffset = ((index - middle) * step - gap / 2f - depth / 2f) * 2f;
        int lowCorner;
        int highCorner;
        if (front)
        {
            depthOffset = -depthOffset;
            lowCorner = 0;
            highCorner = 1;
        }
        else
        {
            lowCorner = 3;
            highCorner = 2;
        }

        // Each pass writes the key angle and the key 360-angle, so the keys cover 0 to 360 with
        // 361 entries. At 180 both names are the same key, and the ContainsKey checks stop a
        // second Add, which Hashtable rejects with an exception.
        for (int angle = 0; angle <= 180; angle++)
        {
            int mirrored = 360 - angle;
            double radians = angle * Math.PI / 180d;
            // The sine is never negative from 0 to 180, so offset is at least 0, and
            // ResolveAngleOffset decides which side it lands on. The cosine places angle 0 at the
            // right end and 180 at the left end.
            float offset = (float)(depth * Math.Sin(radians));
            float x = (float)(middleX + width / 2f * Math.Cos(radians));
            float distance;
            if (x <= center)
            {
                distance = 2f * (center - x);
                if (!outerPoints.ContainsKey(mirrored))
                    outerPoints.Add(mirrored, GetCornerPoint(chart, position, distance, ResolveAngleOffset(mirrored, front, depthOffset, offset), lowCorner));
                if (!outerPoints.ContainsKey(angle))
                    outerPoints.Add(angle, GetCornerPoint(chart, position, distance, ResolveAngleOffset(angle, front, depthOffset, offset), lowCorner));
            }
            else
            {
                distance = 2f * (x - center);
                if (!outerPoints.ContainsKey(mirrored))
                    outerPoints.Add(mirrored, GetCornerPoint(chart, position, distance, ResolveAngleOffset(mirrored, front, depthOffset, offset), highCorner));
                if (!outerPoints.ContainsKey(angle))
                    outerPoints.Add(angle, GetCornerPoint(chart, position, distance, ResolveAngleOffset(angle, front, depthOffset, offset), highCorner));
            }

            // The inner ring scales both radii by widthRatio around the same middleX and base
            // depth, so it is concentric with the outer ring. Its Y values are then shifted by
            // offsetY.
            x = (float)(middleX + width / 2f * widthRatio * Math.Cos(radians));
            offset = (float)(depth * widthRatio * Math.Sin(radians));
            PointF corner;
            if (x <= center)
            {
                distance = 2f * (center - x);
                if (!innerPoints.ContainsKey(mirrored))
                {
                    corner = GetCornerPoint(chart, position, distance, ResolveAngleOffset(mirrored, front, depthOffset, offset), lowCorner);
                    corner.Y += offsetY;
                    innerPoints.Add(mirrored, corner);
                }
                if (!innerPoints.ContainsKey(angle))
                {
                    corner = GetCornerPoint(chart, position, distance, ResolveAngleOffset(angle, front, depthOffset, offset), lowCorner);
                    corner.Y += offsetY;
                    innerPoints.Add(angle, corner);
                }
            }
            else
            {
                distance = 2f * (x - center);
                if (!innerPoints.ContainsKey(mirrored))
                {
                    corner = GetCornerPoint(chart, position, distance, ResolveAngleOffset(mirrored, front, depthOffset, offset), highCorner);
                    corner.Y += offsetY;
                    innerPoints.Add(mirrored, corner);
                }
                if (!innerPoints.ContainsKey(angle))
                {
                    corner = GetCornerPoint(chart, position, distance, ResolveAngleOffset(angle, front, depthOffset, offset), highCorner);
                    corner.Y += offsetY;
                    innerPoints.Add(angle, corner);
                }
            }
        }

        DrawArcOutline(context, point, outerPoints, innerPoints, offsetY);
    }

    /// <summary>
    /// Example: front, value 30, offset 5 gives 25 at angle 90 and 35 at 270. A back segment swaps
    /// these, giving 35 at 90 and 25 at 270.
    /// </summary>
    private static float ResolveAngleOffset(int angle, bool front, float value, float offset)
    {
        if (front)
        {
            if (angle > 180)
                return value + offset;
            return value - offset;
        }
        if (angle > 180)
            return value - offset;
        return value + offset;
    }

    /// <summary>
    /// Example: back slot, depth 10, ratio 0.5, base 30 gives inner points at 35 and 40+5 = 45,
    /// centred in the outer span 30 to 50. A ratio of 0 puts both inner points on the midline at
    /// 40.
    /// </summary>
    private static float AdjustCoordinate(float value, bool front, float depth, float ratio)
    {
        if (front)
            value -= depth * (1f - ratio);
        else
            value += depth * (1f - ratio);
        return value;
    }

    /// <summary>
    /// Each item is either null or an object[] holding a DataPoint3 and a PointF[] with at least
    /// two points.
    /// </summary>
    private static void RenderPathSequence(RenderContext context, ChartModel chart, IList items)
    {
        // Fewer than two items cannot form a pair.
        if (items.Count <= 1)
            return;

        PointF[] previous = null;
        int start = 0;
        // The first non-null item becomes previous, and drawing resumes from the item after it.
        while (start < items.Count)
        {
            if (items[start] != null)
            {
                object[] first = (object[])items[start];
                previous = (PointF[])first[1];
                start++;
                break;
            }
            start++;
        }

        for (int i = start; i < items.Count; i++)
        {
            if (items[i] == null)
            {
                // A null breaks the run. The next item then reaches FillSegmentQuad with a null
                // previous, which draws nothing, and it becomes the new previous.
                previous = null;
                continue;
            }
            object[] entry = (object[])items[i];
            DataPoint3 dataPoint = (DataPoint3)entry[0];
            PointF[] current = (PointF[])entry[1];
            FillSegmentQuad(context, chart, dataPoint, previous, current);
            previous = current;
        }
    }

    /// <summary>
    /// Builds the quad previous[0], current[0], current[1], previous[1], fills it with a normal or
    /// shaded brush, and then strokes its four edges.
    /// </summary>
    private static void FillSegmentQuad(RenderContext context, ChartModel chart, DataPoint3 point, PointF[] previous, PointF[] current)
    {
        if (previous == null || current == null || point == null)
            return;

        BrushPalette palette = point.xic();
        GraphicsPath path = new GraphicsPath();
        PointF[] corners = new PointF[4];
        corners[0] = previous[0];
        corners[1] = current[0];
        corners[2] = current[1];
        corners[3] = previous[1];
        path.AddPolygon(corners);
        path.CloseAllFigures();
        Brush brush = null;
        using (Pen pen = StrokeDrawer.CreatePen(point.xid()))
        {
            // The rotation is compared to exact values. Values that fall in no tested case leave
            // shade false.
            int rotation = chart.__nc2356069e9d1e79ca9243781();
            bool shade = false;
            if (rotation == 0 || rotation == 360 || rotation == 180)
            {
                // Example: current[0]=(10,50) and current[1]=(10,60) are shaded at 0 or 360 and
                // not shaded at 180.
                bool straight = rotation == 0 || rotation == 360;
                if (current[1].Y > current[0].Y)
                    shade = straight;
                else
                    shade = !straight;
            }
            else if (rotation == 90 || rotation == 270)
            {
                // At 90 or 270, the face is shaded whenever current[0].Y is not greater than
                // previous[0].Y.
                shade = !(current[0].Y > previous[0].Y);
            }
            else if (previous[1].X != current[1].X && previous[1].Y != current[1].Y)
            {
                // This builds the line through previous[1] and current[1] with Y negated. Example:
                // (0,10) and (10,20) give slope -1 and intercept -10. Then current[0]=(10,5) gives
                // startY -5, which is above lineY -20, so the face is shaded at rotation 45 and
                // not at 135. If the points share an X or a Y value, this branch is skipped.
                float slope = (-previous[1].Y + current[1].Y) / (previous[1].X - current[1].X);
                float intercept = -current[1].Y - slope * current[1].X;
                float startY = -current[0].Y;
                float lineY = slope * current[0].X + intercept;
                if ((rotation > 0 && rotation < 90) || (rotation > 270 && rotation < 360))
                    shade = startY > lineY;
                else if (rotation > 90 && rotation < 270)
                    shade = startY < lineY;
            }

            // Only the shaded face passes the extra 0.6666667f argument to CreateBrush.
            if (shade)
                brush = BrushFactory.CreateBrush(palette, PathConverter.acrl(path), 0.6666667f);
            else
                brush = BrushFactory.CreateBrush(palette, PathConverter.acrl(path));

            // The fill is drawn first, so the four pen strokes that follow lie on top of it.
            context.__n5feceb66ffc86f38d952786c(brush, path);
            context.__n5feceb66ffc86f38d952786c(pen, previous[0], current[0]);
            context.__n5feceb66ffc86f38d952786c(pen, current[0], current[1]);
            context.__n5feceb66ffc86f38d952786c(pen, current[1], previous[1]);
            context.__n5feceb66ffc86f38d952786c(pen, previous[1], previous[0]);
            // The brush is disposed here, while the using block disposes the pen.
            if (brush != null)
                brush.Dispose();
        }
    }
}
