/*
 * Computes screen points for 3D chart bars and passes them to drawing helpers. A bar slot is
 * placed by an offset and a span. The offset comes from its distance to the middle of the category
 * range, measured in slot widths and adjusted by the gap and the depth. The span is twice its
 * distance from the baseline. GetCornerPoint turns each offset and span into a point: corner codes
 * 0 and 1 serve the left half and 3 and 2 the right half, each pair split by below or above the
 * baseline. PaintSliceSegments sends box and pyramid bars to a flat-faced builder and cylinder and
 * cone bars to an elliptical builder, where a topRatio of 1 keeps the top as large as the bottom
 * and 0 shrinks it to an apex. RenderSeriesPoints joins consecutive point arrays of a series into
 * path segments, breaking the chain at null entries.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
    /// <summary>
    /// Returns two points at the same span whose offsets differ by 2*depth, so they mark both edges
    /// of the bar's depth at height value. Example: count 4 gives half 2; index 1, not reversed,
    /// gives offset (slotWidth + gap/2 + depth)*2, and the second point lies at that offset minus
    /// 2*depth.
    /// </summary>
    internal static PointF[] ComputeArcPoints(RenderContext3 context, ChartModel model, float left, float shift, float value, float depth, int index, int count)
    {
        // The gap is a percentage of the depth; depth 20 with a gap percent of 50 gives 10.
        float gap = depth * model.GetGapPercent() / 100f;
        PointF[] points = new PointF[2];
        float baseline = model.GetPlotArea().GetBaseline();
        AxisScale2 scale = model.GetCategoryScale();
        float slotWidth = model.GetPlotArea().GetWidth() / count;
        float half = count / 2f;
        if (scale.IsReversed())
        {
            // Mirrors the slot index on a reversed scale, so with count 4 index 1 becomes 4.
            index = count + 1 - index;
        }

        float offset;
        float span;
        // Because the test also requires a non-reversed scale, a reversed scale always takes the
        // right-hand branch, whatever the mirrored index.
        if (index <= half && !scale.IsReversed())
        {
            offset = ((half - index) * slotWidth + gap / 2f + depth) * 2f;
            if (value <= baseline)
            {
                // Span is doubled in the same way as the offset; a value at or below the baseline
                // uses corner 0, a value above it uses corner 1.
                span = 2f * (baseline - value);
                points[0] = GetCornerPoint(model, left + shift, span, offset, 0);
                offset -= depth * 2f;
                points[1] = GetCornerPoint(model, left + shift, span, offset, 0);
            }
            else
            {
                span = 2f * (value - baseline);
                points[0] = GetCornerPoint(model, left + shift, span, offset, 1);
                offset -= depth * 2f;
                points[1] = GetCornerPoint(model, left + shift, span, offset, 1);
            }
        }
        else
        {
            // Right-hand offsets count up from the middle, so the second point moves outward by
            // adding 2*depth, the opposite of the left branch.
            offset = ((index - half) * slotWidth - gap / 2f - depth) * 2f;
            if (value <= baseline)
            {
                span = 2f * (baseline - value);
                points[0] = GetCornerPoint(model, left + shift, span, offset, 3);
                offset += depth * 2f;
                points[1] = GetCornerPoint(model, left + shift, span, offset, 3);
            }
            else
            {
                span = 2f * (value - baseline);
                points[0] = GetCornerPoint(model, left + shift, span, offset, 2);
                offset += depth * 2f;
                points[1] = GetCornerPoint(model, left + shift, span, offset, 2);
            }
        }

        return points;
    }

    /// <summary>
    /// Bar types other than the four listed match no case and draw nothing.
    /// </summary>
    private static void PaintSliceSegments(RenderContext3 context, DataPoint point, ChartModel model, float left, float offsetY, float start, float length, float depth, int index, int count)
    {
        ChartSeries2 series = point.GetParent().GetSeries();
        switch (series.GetBarType())
        {
            case BarType.Box:
                PaintSliceFill(context, point, model, left, offsetY, start, length, depth, index, count, 1f);
                break;
            case BarType.Pyramid:
                PaintSliceFill(context, point, model, left, offsetY, start, length, depth, index, count, 0f);
                break;
            case BarType.Cylinder:
                PaintRingSegments(context, point, model, left, offsetY, start, length, depth, index, count, 1f);
                break;
            case BarType.Cone:
                PaintRingSegments(context, point, model, left, offsetY, start, length, depth, index, count, 0f);
                break;
        }
    }

    /// <summary>
    /// Builds eight points: 0 to 3 form the bottom face and 4 to 7 the top face, raised by offsetY,
    /// and hands them to DrawSphereFaces.
    /// </summary>
    private static void PaintSliceFill(RenderContext3 context, DataPoint point, ChartModel model, float left, float offsetY, float start, float length, float depth, int index, int count, float topRatio)
    {
        float gap = depth * model.GetGapPercent() / 100f;
        PointF[] points = new PointF[8];
        float baseline = model.GetPlotArea().GetBaseline();
        AxisScale2 scale = model.GetCategoryScale();
        float bottom = start;
        // For a box (topRatio 1) top equals start; for a pyramid (topRatio 0) top sits at start +
        // length/2, the middle of the bar's length.
        float top = start + length * (1f - topRatio) / 2f;
        float slotWidth = model.GetPlotArea().GetWidth() / count;
        float half = count / 2f;
        if (scale.IsReversed())
        {
            index = count + 1 - index;
        }

        bool leftSide = index <= half && !scale.IsReversed();
        // On the left side this expression is negated below, which yields the same left-hand
        // offset that ComputeArcPoints uses.
        float offset = ((index - half) * slotWidth - gap / 2f - depth) * 2f;
        int cornerBelow;
        int cornerAbove;
        if (leftSide)
        {
            offset = -offset;
            cornerBelow = 0;
            cornerAbove = 1;
        }
        else
        {
            cornerBelow = 3;
            cornerAbove = 2;
        }

        // The first pass writes indices 0, 3, 4 and 7 at the start of the bar, and the second
        // pass, with step 1, writes 1, 2, 5 and 6 at start + length.
        int step = 3;
        float span;
        PointF corner;
        for (int i = 0; i < 2; i++)
        {
            int bottomCorner;
            if (bottom <= baseline)
            {
                span = 2f * (baseline - bottom);
                bottomCorner = cornerBelow;
            }
            else
            {
                span = 2f * (bottom - baseline);
                bottomCorner = cornerAbove;
            }

            points[i] = GetCornerPoint(model, left, span, offset, bottomCorner);
            if (leftSide)
            {
                offset -= depth * 2f;
            }
            else
            {
                offset += depth * 2f;
            }
            points[i + step] = GetCornerPoint(model, left, span, offset, bottomCorner);

            // The offset was moved by 2*depth for the second bottom point, so it is rebuilt before
            // the top points are placed.
            offset = ((index - half) * slotWidth - gap / 2f - depth) * 2f;
            if (leftSide)
            {
                offset = -offset;
            }

            int topCorner;
            if (top <= baseline)
            {
                span = 2f * (baseline - top);
                topCorner = cornerBelow;
            }
            else
            {
                span = 2f * (top - baseline);
                topCorner = cornerAbove;
            }

            // AdjustRadiusOffset pulls the top point inward by depth*(1 - topRatio), which is no
            // change for a box.
            corner = GetCornerPoint(model, left, span, AdjustRadiusOffset(offset, leftSide, depth, topRatio), topCorner);
            points[i + 4] = new PointF(corner.X, corner.Y + offsetY);
            // For a pyramid the offset is not advanced, so both top points of a pass land on the
            // same spot and points 4 to 7 meet in one apex.
            if (topRatio == 1f)
            {
                if (leftSide)
                {
                    offset -= depth * 2f;
                }
                else
                {
                    offset += depth * 2f;
                }
            }
            corner = GetCornerPoint(model, left, span, AdjustRadiusOffset(offset, leftSide, depth, topRatio), topCorner);
            points[i + step + 4] = new PointF(corner.X, corner.Y + offsetY);

            step = 1;
            bottom += length;
            // With topRatio 0 the top stays at the middle of the length; with 1 it moves along
            // with the bottom.
            top += length * topRatio;
            offset = ((index - half) * slotWidth - gap / 2f - depth) * 2f;
            if (leftSide)
            {
                offset = -offset;
            }
        }

        DrawSphereFaces(context, model, point, points, offsetY);
    }

    /// <summary>
    /// Samples an ellipse at every whole degree for the bottom ring and a scaled ellipse for the
    /// top ring, keys them by angle 0 to 360, and passes both tables to DrawRingFaces.
    /// </summary>
    private static void PaintRingSegments(RenderContext3 context, DataPoint point, ChartModel model, float left, float offsetY, float start, float length, float depth, int index, int count, float topRatio)
    {
        float baseline = model.GetPlotArea().GetBaseline();
        Hashtable bottomPoints = new Hashtable();
        Hashtable topPoints = new Hashtable();
        float center = start + length / 2f;
        float gap = depth * model.GetGapPercent() / 100f;
        AxisScale2 scale = model.GetCategoryScale();
        float slotWidth = model.GetPlotArea().GetWidth() / count;
        float half = count / 2f;
        if (scale.IsReversed())
        {
            index = count + 1 - index;
        }

        bool leftSide = index <= half && !scale.IsReversed();
        // Uses depth/2 rather than depth because the ring points spread by ±delta around the
        // middle of the bar's depth.
        float offset = ((index - half) * slotWidth - gap / 2f - depth / 2f) * 2f;
        int cornerBelow;
        int cornerAbove;
        if (leftSide)
        {
            offset = -offset;
            cornerBelow = 0;
            cornerAbove = 1;
        }
        else
        {
            cornerBelow = 3;
            cornerAbove = 2;
        }

        // Each of the 181 angles yields a point for itself and a mirrored point for 360 - angle,
        // together filling keys 0 through 360.
        for (int angle = 0; angle <= 180; angle++)
        {
            double radians = angle * Math.PI / 180d;
            float delta = (float)(depth * Math.Sin(radians));
            float position = (float)(center + length / 2f * Math.Cos(radians));
            float span;
            int corner;
            if (position <= baseline)
            {
                span = 2f * (baseline - position);
                corner = cornerBelow;
            }
            else
            {
                span = 2f * (position - baseline);
                corner = cornerAbove;
            }

            // At angle 180 both keys are 180, so this guard keeps the Hashtable from throwing on a
            // duplicate key; at angle 0, keys 360 and 0 are distinct and both are added.
            if (!bottomPoints.ContainsKey(360 - angle))
            {
                bottomPoints.Add(360 - angle, GetCornerPoint(model, left, span, AdjustAngleOffset(360 - angle, leftSide, offset, delta), corner));
            }
            if (!bottomPoints.ContainsKey(angle))
            {
                bottomPoints.Add(angle, GetCornerPoint(model, left, span, AdjustAngleOffset(angle, leftSide, offset, delta), corner));
            }

            // The top ellipse is scaled by topRatio; for a cone (0) every top point collapses to
            // center with delta 0, forming the tip.
            position = (float)(center + length / 2f * topRatio * Math.Cos(radians));
            delta = (float)(depth * topRatio * Math.Sin(radians));
            if (position <= baseline)
            {
                span = 2f * (baseline - position);
                corner = cornerBelow;
            }
            else
            {
                span = 2f * (position - baseline);
                corner = cornerAbove;
            }

            if (!topPoints.ContainsKey(360 - angle))
            {
                PointF mirrored = GetCornerPoint(model, left, span, AdjustAngleOffset(360 - angle, leftSide, offset, delta), corner);
                mirrored.Y += offsetY;
                topPoints.Add(360 - angle, mirrored);
            }
            if (!topPoints.ContainsKey(angle))
            {
                PointF current = GetCornerPoint(model, left, span, AdjustAngleOffset(angle, leftSide, offset, delta), corner);
                current.Y += offsetY;
                topPoints.Add(angle, current);
            }
        }

        DrawRingFaces(context, point, bottomPoints, topPoints, offsetY);
    }

    /// <summary>
    /// Gives the delta opposite signs for angles above 180 and for angles up to 180, so mirrored
    /// angles fall on opposite sides of the offset; the signs swap between the left and right
    /// halves to match their opposite offset directions.
    /// </summary>
    private static float AdjustAngleOffset(int angle, bool leftSide, float offset, float delta)
    {
        if (leftSide)
        {
            if (angle > 180)
            {
                return offset + delta;
            }
            return offset - delta;
        }

        if (angle > 180)
        {
            return offset - delta;
        }
        return offset + delta;
    }

    /// <summary>
    /// The two edge offsets of a bar lie 2*depth apart, so shifting by depth places a pyramid's
    /// apex midway between them, while a box (topRatio 1) is left unchanged.
    /// </summary>
    private static float AdjustRadiusOffset(float offset, bool leftSide, float depth, float topRatio)
    {
        if (leftSide)
        {
            offset -= depth * (1f - topRatio);
        }
        else
        {
            offset += depth * (1f - topRatio);
        }
        return offset;
    }

    /// <summary>
    /// Each non-null entry is an object array holding a DataPoint and its PointF array; null
    /// entries mark breaks in the series.
    /// </summary>
    private static void RenderSeriesPoints(RenderContext3 context, ChartModel model, IList entries)
    {
        // Fewer than two entries give nothing to join.
        if (entries.Count <= 1)
        {
            return;
        }

        PointF[] previous = null;
        int first = 0;
        // Finds the first non-null entry to seed previous; if every entry is null, first reaches
        // Count and the loop below never runs.
        while (first < entries.Count)
        {
            if (entries[first] != null)
            {
                object[] firstEntry = (object[])entries[first];
                previous = (PointF[])firstEntry[1];
                first++;
                break;
            }
            first++;
        }

        for (int i = first; i < entries.Count; i++)
        {
            if (entries[i] == null)
            {
                // A null entry breaks the chain, so the next entry is drawn with a null previous.
                previous = null;
                continue;
            }

            object[] entry = (object[])entries[i];
            DataPoint point = (DataPoint)entry[0];
            PointF[] current = (PointF[])entry[1];
            DrawPathSegment(context, model, point, previous, current);
            previous = current;
        }
    }
}
