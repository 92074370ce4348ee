/*
 * Computes screen points for 3D chart segments and passes them to drawing helpers.
 * BuildLeaderPoints builds an eight-point box for one data point and hands it to DrawSlice3D.
 * LayoutLabelGroups samples two elliptical outlines at one-degree steps and hands them to
 * DrawCurves. Both place every point through GetCornerPoint, using a sideways offset derived from
 * the point's index among count slots, with OffsetByQuadrant and AdjustByDirection as sign
 * helpers. DrawStoredPaths walks stored point pairs and calls DrawConnector for each consecutive
 * pair, which fills and outlines the quadrilateral between them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayoutEngine
{
    /// <summary>
    /// Fills points 0-3 with the outer face and 4-7 with the inner face, the inner face shifted
    /// down by depth. The outer face runs from start to start+size along the axis and spans
    /// 2*thickness sideways.
    /// </summary>
    private static void BuildLeaderPoints(RenderContext3 context, DataPoint2 dataPoint, ChartModel2 chart, float origin, float depth, float start, float size, float thickness, int index, int count, float ratio)
    {
        float gap = thickness * chart.__nc2356069e9d1e79ca9243781() / 100f;
        PointF[] points = new PointF[8];
        float axisStart = chart.cxr().axsp();
        ValueAxis axis = chart.cxp();
        float outerEdge = start;
        // Centres the inner face inside the outer span. For example, start=10, size=20 and
        // ratio=0.5 give 15..25 inside 10..30.
        float innerEdge = start + size * (1f - ratio) / 2f;
        float step = chart.cxr().axsr() / count;
        float half = count / 2f;
        // When the axis flag is set, the index is reversed, so with count=4 index 1 becomes 4.
        if (axis.__n2c624232cdd221771294dfbb())
            index = count + 1 - index;
        bool mirrored = false;
        // Slots in the first half of a non-reversed axis are mirrored. Their offset is negated,
        // and corner modes 0/1 are used instead of 3/2.
        if (index <= half && !axis.__n2c624232cdd221771294dfbb())
            mirrored = true;
        // For example, count=4, step=10, thickness=3 and gap=0 give lateral=((1-2)*10-3)*2=-26 for
        // index 1; mirroring turns this into 26.
        float lateral = ((index - half) * step - gap / 2f - thickness) * 2f;
        int nearMode, farMode;
        if (mirrored)
        {
            lateral = -lateral;
            nearMode = 0;
            farMode = 1;
        }
        else
        {
            nearMode = 3;
            farMode = 2;
        }
        // The first pass writes slots 0,3 (outer) and 4,7 (inner); the second pass writes 1,2 and
        // 5,6. This keeps each face's four corners in drawing order around the quadrilateral.
        int pairOffset = 3;
        float distance;
        PointF corner;
        for (int i = 0; i < 2; i++)
        {
            // The distance is always positive, so the side of axisStart is carried by choosing the
            // near or far corner mode.
            if (outerEdge <= axisStart)
            {
                distance = 2f * (axisStart - outerEdge);
                points[i] = GetCornerPoint(chart, origin, distance, lateral, nearMode);
                if (mirrored)
                    lateral -= thickness * 2f;
                else
                    lateral += thickness * 2f;
                points[i + pairOffset] = GetCornerPoint(chart, origin, distance, lateral, nearMode);
            }
            else
            {
                distance = 2f * (outerEdge - axisStart);
                points[i] = GetCornerPoint(chart, origin, distance, lateral, farMode);
                if (mirrored)
                    lateral -= thickness * 2f;
                else
                    lateral += thickness * 2f;
                points[i + pairOffset] = GetCornerPoint(chart, origin, distance, lateral, farMode);
            }
            // Resets lateral, which the outer step just moved by 2*thickness, so the inner face
            // starts from the same base offset.
            lateral = ((index - half) * step - gap / 2f - thickness) * 2f;
            if (mirrored)
                lateral = -lateral;
            if (innerEdge <= axisStart)
            {
                distance = 2f * (axisStart - innerEdge);
                // AdjustByDirection adds thickness*(1-ratio) and the width is 2*thickness*ratio.
                // This keeps the inner face centred on lateral+thickness, matching the outer face;
                // with ratio=0 both inner corners fall on that centre line.
                corner = GetCornerPoint(chart, origin, distance, AdjustByDirection(lateral, mirrored, thickness, ratio), nearMode);
                points[i + 4] = new PointF(corner.X, corner.Y + depth);
                // The inner edge steps sideways by the thickness scaled by ratio, so a narrower
                // inner edge keeps its width instead of collapsing.
                if (ratio != 0f)
                {
                    if (mirrored)
                        lateral -= thickness * 2f * ratio;
                    else
                        lateral += thickness * 2f * ratio;
                }
                corner = GetCornerPoint(chart, origin, distance, AdjustByDirection(lateral, mirrored, thickness, ratio), nearMode);
                points[i + pairOffset + 4] = new PointF(corner.X, corner.Y + depth);
            }
            else
            {
                distance = 2f * (innerEdge - axisStart);
                corner = GetCornerPoint(chart, origin, distance, AdjustByDirection(lateral, mirrored, thickness, ratio), farMode);
                points[i + 4] = new PointF(corner.X, corner.Y + depth);
                if (ratio != 0f)
                {
                    if (mirrored)
                        lateral -= thickness * 2f * ratio;
                    else
                        lateral += thickness * 2f * ratio;
                }
                corner = GetCornerPoint(chart, origin, distance, AdjustByDirection(lateral, mirrored, thickness, ratio), farMode);
                points[i + pairOffset + 4] = new PointF(corner.X, corner.Y + depth);
            }
            // Moves both edges to the far end of their spans for the second pass.
            pairOffset = 1;
            outerEdge += size;
            innerEdge += size * ratio;
            lateral = ((index - half) * step - gap / 2f - thickness) * 2f;
            if (mirrored)
                lateral = -lateral;
        }
        DrawSlice3D(context, chart, dataPoint, points, depth);
    }

    /// <summary>
    /// Builds two closed outlines keyed by whole-degree angle 0..360. The outer outline has axial
    /// half-length size/2 and sideways half-width thickness. The inner one is scaled by ratio and
    /// shifted down by depth. Both are handed to DrawCurves.
    /// </summary>
    private static void LayoutLabelGroups(RenderContext3 context, DataPoint2 dataPoint, ChartModel2 chart, float origin, float depth, float start, float size, float thickness, int index, int count, float ratio)
    {
        float axisStart = chart.cxr().axsp();
        Hashtable outer = new Hashtable();
        Hashtable inner = new Hashtable();
        float center = start + size / 2f;
        float gap = thickness * chart.__nc2356069e9d1e79ca9243781() / 100f;
        ValueAxis axis = chart.cxp();
        float step = chart.cxr().axsr() / count;
        float half = count / 2f;
        if (axis.__n2c624232cdd221771294dfbb())
            index = count + 1 - index;
        bool mirrored = false;
        if (index <= half && !axis.__n2c624232cdd221771294dfbb())
            mirrored = true;
        // Uses thickness/2 rather than thickness, so lateral is the centre line of the slot.
        float lateral = ((index - half) * step - gap / 2f - thickness / 2f) * 2f;
        int nearMode, farMode;
        if (mirrored)
        {
            lateral = -lateral;
            nearMode = 0;
            farMode = 1;
        }
        else
        {
            nearMode = 3;
            farMode = 2;
        }
        // At angle 90, cos=0 and sin=1, so the point sits at center with full thickness offset. At
        // angle 0 it sits at center+size/2 with no offset.
        for (int angle = 0; angle <= 180; angle++)
        {
            double radians = angle * Math.PI / 180d;
            float offset = (float)(thickness * Math.Sin(radians));
            float edge = (float)(center + size / 2f * Math.Cos(radians));
            float distance;
            int mode;
            if (edge <= axisStart)
            {
                distance = 2f * (axisStart - edge);
                mode = nearMode;
            }
            else
            {
                distance = 2f * (edge - axisStart);
                mode = farMode;
            }
            // Each angle also fills its mirror key 360-angle with the offset sign flipped by
            // OffsetByQuadrant. The ContainsKey checks stop a duplicate add at 180, whose mirror
            // is itself, so the table ends with 361 keys.
            if (!outer.ContainsKey(360 - angle))
                outer.Add(360 - angle, GetCornerPoint(chart, origin, distance, OffsetByQuadrant(360 - angle, mirrored, lateral, offset), mode));
            if (!outer.ContainsKey(angle))
                outer.Add(angle, GetCornerPoint(chart, origin, distance, OffsetByQuadrant(angle, mirrored, lateral, offset), mode));
            edge = (float)(center + size / 2f * ratio * Math.Cos(radians));
            offset = (float)(thickness * ratio * Math.Sin(radians));
            if (edge <= axisStart)
            {
                distance = 2f * (axisStart - edge);
                mode = nearMode;
            }
            else
            {
                distance = 2f * (edge - axisStart);
                mode = farMode;
            }
            if (!inner.ContainsKey(360 - angle))
            {
                PointF point = GetCornerPoint(chart, origin, distance, OffsetByQuadrant(360 - angle, mirrored, lateral, offset), mode);
                point.Y += depth;
                inner.Add(360 - angle, point);
            }
            if (!inner.ContainsKey(angle))
            {
                PointF point = GetCornerPoint(chart, origin, distance, OffsetByQuadrant(angle, mirrored, lateral, offset), mode);
                point.Y += depth;
                inner.Add(angle, point);
            }
        }
        DrawCurves(context, dataPoint, outer, inner, depth);
    }

    /// <summary>
    /// Keys above 180 take the opposite side of value from keys up to 180. Mirroring swaps the two
    /// sides.
    /// </summary>
    private static float OffsetByQuadrant(int angle, bool mirrored, float value, float offset)
    {
        if (mirrored)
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
    /// Moves value away from the slot base by thickness*(1-ratio), following the slot's mirrored
    /// direction.
    /// </summary>
    private static float AdjustByDirection(float value, bool mirrored, float thickness, float ratio)
    {
        if (mirrored)
            value -= thickness * (1f - ratio);
        else
            value += thickness * (1f - ratio);
        return value;
    }

    /// <summary>
    /// Each non-null entry is an object[] holding a DataPoint2 and a PointF[]; a null entry breaks
    /// the chain. Lists with fewer than two entries draw nothing.
    /// </summary>
    private static void DrawStoredPaths(RenderContext3 context, ChartModel2 chart, IList entries)
    {
        if (entries.Count <= 1)
            return;
        PointF[] previous = null;
        int first = 0;
        // Leading nulls are skipped, and the first real entry only becomes the starting pair;
        // nothing is drawn for it.
        while (first < entries.Count && entries[first] == null)
            first++;
        if (first < entries.Count)
        {
            object[] firstEntry = (object[])entries[first];
            previous = (PointF[])firstEntry[1];
            first++;
        }
        for (int i = first; i < entries.Count; i++)
        {
            if (entries[i] == null)
            {
                // Clearing previous makes the next entry start a new run instead of joining across
                // the break. DrawConnector returns early for it.
                previous = null;
                continue;
            }
            object[] entry = (object[])entries[i];
            DataPoint2 dataPoint = (DataPoint2)entry[0];
            PointF[] current = (PointF[])entry[1];
            DrawConnector(context, chart, dataPoint, previous, current);
            previous = current;
        }
    }

    /// <summary>
    /// Draws the quadrilateral previous[0], current[0], current[1], previous[1], filled and then
    /// outlined edge by edge. The fill comes from a factory overload chosen by how the pairs lie
    /// relative to the chart's __n785f3ec7eb32f30b90cd0fcf value.
    /// </summary>
    private static void DrawConnector(RenderContext3 context, ChartModel2 chart, DataPoint2 dataPoint, PointF[] previous, PointF[] current)
    {
        if (previous == null || current == null || dataPoint == null)
            return;
        ChartFill fill = dataPoint.ajud();
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(new PointF[] { previous[0], current[0], current[1], previous[1] });
        path.CloseAllFigures();
        Brush brush = BrushFactory.ahyg(fill, PathConverter.amfa(path));
        Pen pen = PenFactory.amig(dataPoint.ajue());
        // For values 0, 180 and 360 the choice depends on whether current[1] lies below
        // current[0]. The result is reversed between 0/360 and 180.
        if (chart.__n785f3ec7eb32f30b90cd0fcf() == 0 || chart.__n785f3ec7eb32f30b90cd0fcf() == 360 || chart.__n785f3ec7eb32f30b90cd0fcf() == 180)
        {
            if (current[1].Y > current[0].Y)
            {
                if (chart.__n785f3ec7eb32f30b90cd0fcf() == 0 || chart.__n785f3ec7eb32f30b90cd0fcf() == 360)
                    brush = BrushFactory.ahyg(fill, PathConverter.amfa(path), 0.6666667f);
                else
                    brush = BrushFactory.ahyg(fill, PathConverter.amfa(path));
            }
            else
            {
                if (chart.__n785f3ec7eb32f30b90cd0fcf() == 0 || chart.__n785f3ec7eb32f30b90cd0fcf() == 360)
                    brush = BrushFactory.ahyg(fill, PathConverter.amfa(path));
                else
                    brush = BrushFactory.ahyg(fill, PathConverter.amfa(path), 0.6666667f);
            }
        }
        else if (chart.__n785f3ec7eb32f30b90cd0fcf() == 90 || chart.__n785f3ec7eb32f30b90cd0fcf() == 270)
        {
            if (current[0].Y > previous[0].Y)
                brush = BrushFactory.ahyg(fill, PathConverter.amfa(path));
            else
                brush = BrushFactory.ahyg(fill, PathConverter.amfa(path), 0.6666667f);
        }
        else if (previous[1].X != current[1].X && previous[1].Y != current[1].Y)
        {
            float baseline = 0f;
            // Fits a line through previous[1] and current[1] with Y negated, then compares
            // current[0] with it. For example, (0,10) and (10,0) give slope 1 and intercept -10;
            // current[0]=(10,20) then gives actual -20 and expected 0.
            float slope = (baseline - previous[1].Y - (baseline - current[1].Y)) / (previous[1].X - current[1].X);
            float intercept = baseline - current[1].Y - slope * current[1].X;
            float actual = baseline - current[0].Y;
            float expected = slope * current[0].X + intercept;
            if ((chart.__n785f3ec7eb32f30b90cd0fcf() > 0 && chart.__n785f3ec7eb32f30b90cd0fcf() < 90)
                || (chart.__n785f3ec7eb32f30b90cd0fcf() > 270 && chart.__n785f3ec7eb32f30b90cd0fcf() < 360))
            {
                if (actual > expected)
                    brush = BrushFactory.ahyg(fill, PathConverter.amfa(path), 0.6666667f);
                else
                    brush = BrushFactory.ahyg(fill, PathConverter.amfa(path));
            }
            else if (chart.__n785f3ec7eb32f30b90cd0fcf() > 90 && chart.__n785f3ec7eb32f30b90cd0fcf() < 270)
            {
                if (actual < expected)
                    brush = BrushFactory.ahyg(fill, PathConverter.amfa(path), 0.6666667f);
                else
                    brush = BrushFactory.ahyg(fill, PathConverter.amfa(path));
            }
        }
        // The fill is drawn first, so the four outline segments stay visible on top of it.
        context.__n5feceb66ffc86f38d952786c(brush, path);
        context.__n5feceb66ffc86f38d952786c(pen, previous[0], current[0]);
        context.__n5feceb66ffc86f38d952786c(pen, current[0], current[1]);
        context.__n5feceb66ffc86f38d952786c(pen, current[1], previous[1]);
        context.__n5feceb66ffc86f38d952786c(pen, previous[1], previous[0]);
    }
}
