/*
 * Draws the faces of one data point's shape between two levels: the first at f3Height and scaled
 * by f3Scale, the second at f3Height + f3Adjust1 and scaled by f3Adjust2. DrawSegmentFaces joins
 * straight corner points into polygons, and DrawArcOutline samples elliptical rings one degree at
 * a time. Both pick GetCornerPoint corners 0 and 3 when a level is at or below the layout baseline
 * and corners 1 and 2 when it is above it, with an extent of twice the distance to the baseline.
 * Each path goes to the point's PathStyle.Draw, usually with a shade factor, and then to its
 * AxisOwner.Draw. FindBoundaryPoints gives DrawArcOutline the sampled points with the smallest and
 * largest Y.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayoutHelper2
{
    /// <summary>
    /// Builds eight points: the first level fills slots 0 and 3, the second level fills 1 and 2,
    /// and slots 4 to 7 copy slots 0 to 3 moved up by that level's depth. Side, top and front
    /// polygons are then drawn from these slots.
    /// </summary>
    static private void DrawSegmentFaces(RenderContext3 context,
     DataPoint dataPoint, ChartModel chart, float f3Left, float f3Top, float f3Width, float f3Height,
     float f3Adjust1, float f3Adjust2, float f3Scale)
    {
        PathStyle pathStyle = dataPoint.GetPathStyle();
        AxisOwner axisOwner = dataPoint.GetAxisOwner();
        PointF[] points = new PointF[8];
        float baseline = chart.GetLayout().GetBaseline();
        float level = f3Height;
        // Pass 0 writes slots 0 and 3 (0+3), and pass 1 writes slots 1 and 2 (1+1), so one loop
        // body fills both levels.
        int offset = 3;
        float radius = f3Width * f3Scale;
        float depth = f3Top * f3Scale;
        // Centres the scaled shape in the full f3Top span. For example, f3Left 50, f3Top 20 and
        // f3Scale 0.5 give left 45, depth 10 and radius f3Width * 0.5.
        float left = f3Left - f3Top * (1f - f3Scale) / 2f;

        for (int index = 0; index < 2; index++)
        {
            float extent;
            // For example, baseline 4 and level 10 give extent 12 with corners 1 and 2. A second
            // level at 10 + (-8) = 2 gives extent 4 with corners 0 and 3.
            if (level <= baseline)
            {
                extent = 2f * (baseline - level);
                points[index] = ChartLayout2.GetCornerPoint(chart, left, extent, radius, 0);
                points[index + 4].X = points[index].X;
                points[index + 4].Y = points[index].Y - depth;
                points[index + offset] = ChartLayout2.GetCornerPoint(chart, left, extent, radius, 3);
            }
            else
            {
                extent = 2f * (level - baseline);
                points[index] = ChartLayout2.GetCornerPoint(chart, left, extent, radius, 1);
                points[index + 4].X = points[index].X;
                points[index + 4].Y = points[index].Y - depth;
                points[index + offset] = ChartLayout2.GetCornerPoint(chart, left, extent, radius, 2);
            }
            points[index + offset + 4].X = points[index + offset].X;
            points[index + offset + 4].Y = points[index + offset].Y - depth;

            // The second pass uses the second level, with f3Adjust2 in place of f3Scale for the
            // offset, radius and depth.
            offset = 1;
            level += f3Adjust1;
            left = f3Left - f3Top * (1f - f3Adjust2) / 2f;
            radius = f3Width * f3Adjust2;
            depth = f3Top * f3Adjust2;
        }

        // The side and top polygons appear only when the two levels differ. With f3Adjust1 zero
        // they would have no height.
        if (f3Adjust1 != 0f)
        {
            GraphicsPath sidePath = new GraphicsPath();
            sidePath.AddPolygon(new PointF[] { points[0], points[1], points[5], points[4] });
            pathStyle.Draw(sidePath);
            GraphicsPath topPath = new GraphicsPath();
            // The top joins the raised first-level corners 4 and 7 to the raised second-level
            // corners 5 and 6.
            topPath.AddPolygon(new PointF[] { points[4], points[5], points[6], points[7] });
            pathStyle.Draw(topPath, 0.6666667f);
            axisOwner.Draw(sidePath);
            axisOwner.Draw(topPath);
        }

        GraphicsPath facePath = new GraphicsPath();
        // A positive f3Adjust1 draws the front face from the second level's slots at shade 0.5.
        // Otherwise the first level's slots are used, at shade 0 for a negative f3Adjust1 and 0.5
        // for zero.
        if (f3Adjust1 > 0f)
        {
            facePath.AddPolygon(new PointF[] { points[1], points[2], points[6], points[5] });
            pathStyle.Draw(facePath, 0.5f);
        }
        else
        {
            facePath.AddPolygon(new PointF[] { points[0], points[3], points[7], points[4] });
            pathStyle.Draw(facePath, f3Adjust1 < 0f ? 0f : 0.5f);
        }
        axisOwner.Draw(facePath);
    }

    /// <summary>
    /// Samples an outer ring (f3Scale at f3Height) and an inner ring (f3Adjust2 at f3Height +
    /// f3Adjust1) into tables keyed by whole degrees. It shades the band between the two rings in
    /// segments, then draws the curves, their edges and the lines joining them.
    /// </summary>
    static private void DrawArcOutline(RenderContext3 context,
     DataPoint dataPoint, ChartModel chart, float f3Left, float f3Top, float f3Width, float f3Height,
     float f3Adjust1, float f3Adjust2, float f3Scale)
    {
        PathStyle pathStyle = dataPoint.GetPathStyle();
        float level = f3Height;
        float baseline = chart.GetLayout().GetBaseline();
        Hashtable outerPoints = new Hashtable();
        Hashtable innerPoints = new Hashtable();
        // Both rings share this centre. Only their half-widths scale, through f3Top * f3Scale / 2
        // and f3Top * f3Adjust2 / 2.
        float center = f3Left - f3Top / 2f;

        // For angles 0 to 90, the keys 180-a, 180+a, a and 360-a cover every whole degree from 0
        // to 360. That gives 361 entries per table.
        for (int angle = 0; angle <= 90; angle++)
        {
            double radians = angle * Math.PI / 180d;
            float radius = (float)(f3Width * f3Scale * Math.Cos(radians));
            float near = (float)(center - f3Top * f3Scale / 2f * Math.Sin(radians));
            float far = (float)(center + f3Top * f3Scale / 2f * Math.Sin(radians));

            float extent;
            int firstCorner, secondCorner;
            if (level <= baseline)
            {
                extent = 2f * (baseline - level);
                firstCorner = 0;
                secondCorner = 3;
            }
            else
            {
                extent = 2f * (level - baseline);
                firstCorner = 1;
                secondCorner = 2;
            }
            // Where keys meet (180 at angle 0, and 90 and 270 at angle 90), the first point added
            // is kept and later ones are skipped.
            if (!outerPoints.ContainsKey(180 - angle))
                outerPoints.Add(180 - angle, ChartLayout2.GetCornerPoint(chart, near, extent, radius, firstCorner));
            if (!outerPoints.ContainsKey(180 + angle))
                outerPoints.Add(180 + angle, ChartLayout2.GetCornerPoint(chart, far, extent, radius, firstCorner));
            if (!outerPoints.ContainsKey(angle))
                outerPoints.Add(angle, ChartLayout2.GetCornerPoint(chart, near, extent, radius, secondCorner));
            if (!outerPoints.ContainsKey(360 - angle))
                outerPoints.Add(360 - angle, ChartLayout2.GetCornerPoint(chart, far, extent, radius, secondCorner));

            float innerLevel = level + f3Adjust1;
            float innerRadius = (float)(f3Width * f3Adjust2 * Math.Cos(radians));
            near = (float)(center - f3Top * f3Adjust2 / 2f * Math.Sin(radians));
            far = (float)(center + f3Top * f3Adjust2 / 2f * Math.Sin(radians));

            if (innerLevel <= baseline)
            {
                extent = 2f * (baseline - innerLevel);
                firstCorner = 0;
                secondCorner = 3;
            }
            else
            {
                extent = 2f * (innerLevel - baseline);
                firstCorner = 1;
                secondCorner = 2;
            }
            if (!innerPoints.ContainsKey(180 - angle))
                innerPoints.Add(180 - angle, ChartLayout2.GetCornerPoint(chart, near, extent, innerRadius, firstCorner));
            if (!innerPoints.ContainsKey(180 + angle))
                innerPoints.Add(180 + angle, ChartLayout2.GetCornerPoint(chart, far, extent, innerRadius, firstCorner));
            if (!innerPoints.ContainsKey(angle))
                innerPoints.Add(angle, ChartLayout2.GetCornerPoint(chart, near, extent, innerRadius, secondCorner));
            if (!innerPoints.ContainsKey(360 - angle))
                innerPoints.Add(360 - angle, ChartLayout2.GetCornerPoint(chart, far, extent, innerRadius, secondCorner));
        }

        PointF outerMax, outerMin, innerMax, innerMin;
        int outerMaxKey, outerMinKey, innerMaxKey, innerMinKey;
        // The min and max points become the fixed start and end of the shaded band and the ends of
        // the connecting lines.
        FindBoundaryPoints(outerPoints, out outerMax, out outerMin, out outerMaxKey, out outerMinKey);
        FindBoundaryPoints(innerPoints, out innerMax, out innerMin, out innerMaxKey, out innerMinKey);

        // Steps from 90 - rotation to 270 - rotation, mostly 7.5 degrees at a time. Each step
        // fills the quadrilateral between the two rings.
        if (f3Adjust1 != 0f)
        {
            int startAngle = 90;
            int endAngle = 270;
            int rotation = chart.GetRotation();
            float step = 7.5f;
            float current = startAngle - rotation;
            while (current <= endAngle - rotation)
            {
                // Keys are whole degrees, so the cast drops any fraction; a negative current is
                // wrapped into the 0..359 range first so the key is in the map.
                int startKey = (int)(((current % 360f) + 360f) % 360f);
                PointF outerStart = (PointF)outerPoints[startKey];
                PointF innerStart = (PointF)innerPoints[startKey];
                // The first segment starts exactly at each ring's smallest-Y point rather than at
                // the sampled key.
                if (current == startAngle - rotation)
                {
                    outerStart = outerMin;
                    innerStart = innerMin;
                }

                float span = step;
                // These offsets take a double step of 15 degrees. The 30 and 120 cases match where
                // the shade below peaks for each rotation range.
                if ((current - startAngle == 30f && rotation <= 30)
                    || current - startAngle == 75f
                    || (current - startAngle == 120f && rotation > 30))
                {
                    span = 2f * step;
                }
                // Realigns the walk to multiples of 7.5 from startAngle. For example, rotation 10
                // starts current at 80 with span 2.5, so the next segment starts at 82.5.
                if (current == startAngle - rotation && rotation % step != 0f)
                {
                    span = rotation % step;
                }

                int endKey;
                // A span that would run past the end is cut off at the end angle, wrapped into
                // 0..359.
                if (current + span > endAngle - rotation)
                    endKey = (((endAngle - rotation) % 360) + 360) % 360;
                else
                    endKey = (int)((((current + span) % 360f) + 360f) % 360f);
                PointF outerEnd = (PointF)outerPoints[endKey];
                PointF innerEnd = (PointF)innerPoints[endKey];
                // The segment that reaches the end finishes at each ring's largest-Y point.
                if (current + span >= endAngle - rotation)
                {
                    outerEnd = outerMax;
                    innerEnd = innerMax;
                }

                GraphicsPath path = new GraphicsPath();
                path.AddLine(outerStart, outerEnd);
                path.AddLine(outerEnd, innerEnd);
                path.AddLine(innerEnd, innerStart);
                path.AddLine(innerStart, outerStart);

                float shade;
                // With rotation outside 0..30, the shade rises from 0.6667 to 1.0 at offset 120
                // (ratio 2/3) and then falls. Within 0..30 it peaks at offset 30, where 0.9167 +
                // 0.5 * (1/6) gives 1.0.
                float ratio = (current - startAngle) / 180f;
                if (rotation < 0 || rotation > 30)
                {
                    if (current - startAngle <= 120f)
                        shade = 0.6666667f + 0.5f * ratio;
                    else
                        shade = 1.3333334f - 0.5f * ratio;
                }
                else
                {
                    if (current - startAngle <= 30f)
                        shade = 0.9166667f + 0.5f * ratio;
                    else
                        shade = 1.0833334f - 0.5f * ratio;
                }
                // A shade of exactly 1 is lowered by 1/90, so the peak segment is drawn at about
                // 0.9889.
                if (shade == 1f)
                    shade -= 0.011111111f;
                pathStyle.Draw(path, shade);

                current += span;
            }
        }

        AxisOwner axisOwner = dataPoint.GetAxisOwner();
        PointF[] outerCurve = new PointF[outerPoints.Count];
        PointF[] innerCurve = new PointF[innerPoints.Count];
        // Keys 0 and 360 both come from angle 0, where sin is 0, so they hold the same point and
        // the curve closes.
        for (int key = 0; key <= 360; key++)
        {
            outerCurve[key] = (PointF)outerPoints[key];
            innerCurve[key] = (PointF)innerPoints[key];
        }
        GraphicsPath outerPath = new GraphicsPath();
        outerPath.AddCurve(outerCurve);
        GraphicsPath innerPath = new GraphicsPath();
        innerPath.AddCurve(innerCurve);

        // View mode 0 draws only straight lines between each ring's min and max points. Otherwise
        // the curve whose level is further along f3Adjust1 is drawn, and DrawEdgeFaces receives
        // the other ring's table and boundary keys.
        if (chart.GetViewMode() == 0)
        {
            axisOwner.Draw(outerMin.X, outerMin.Y, outerMax.X, outerMax.Y);
            axisOwner.Draw(innerMin.X, innerMin.Y, innerMax.X, innerMax.Y);
        }
        else if (f3Adjust1 > 0f)
        {
            pathStyle.Draw(innerPath, 0.7f);
            axisOwner.Draw(innerPath);
            ChartLayout2.DrawEdgeFaces(context, dataPoint, outerMaxKey, outerMinKey, outerPoints);
        }
        else if (f3Adjust1 < 0f)
        {
            pathStyle.Draw(outerPath, 0f);
            axisOwner.Draw(outerPath);
            ChartLayout2.DrawEdgeFaces(context, dataPoint, innerMaxKey, innerMinKey, innerPoints);
        }
        else
        {
            pathStyle.Draw(outerPath, 0.7f);
            axisOwner.Draw(outerPath);
        }

        // Joins the two rings at their min points and at their max points, closing the band's
        // outline.
        if (f3Adjust1 != 0f)
        {
            axisOwner.Draw(outerMin.X, outerMin.Y, innerMin.X, innerMin.Y);
            axisOwner.Draw(outerMax.X, outerMax.Y, innerMax.X, innerMax.Y);
        }
    }

    /// <summary>
    /// Returns the point with the largest Y and the point with the smallest Y, with their degree
    /// keys. An empty table leaves both points as PointF.Empty and both keys as 0.
    /// </summary>
    static private void FindBoundaryPoints(Hashtable points, out PointF maxPoint, out PointF minPoint, out int maxKey, out int minKey)
    {
        maxPoint = PointF.Empty;
        minPoint = PointF.Empty;
        maxKey = 0;
        minKey = 0;
        IDictionaryEnumerator enumerator = points.GetEnumerator();
        while (enumerator.MoveNext())
        {
            PointF point = (PointF)enumerator.Value;
            // PointF.Empty marks "not yet set". Strict comparisons keep the first entry the
            // enumeration reaches when Y values tie.
            if (maxPoint == PointF.Empty || point.Y > maxPoint.Y)
            {
                maxPoint = point;
                maxKey = (int)enumerator.Key;
            }
            if (minPoint == PointF.Empty || point.Y < minPoint.Y)
            {
                minPoint = point;
                minKey = (int)enumerator.Key;
            }
        }
    }
}
