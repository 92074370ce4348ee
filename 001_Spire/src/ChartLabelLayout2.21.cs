/*
 * Computes chart points for bars placed in equal slots along the plot area's length and passes
 * them to drawing routines. Each method turns a slot index into a doubled position measured from
 * the middle slot (count/2), flips the index when the scale is reversed, and picks one of four
 * corner kinds for GetBranchCorners. The kind depends on which half of the slots the bar is in and
 * whether a level lies below or above the plot baseline. DrawBranchPair sends boxes and pyramids
 * to DrawSpokeGroup, which builds eight corners, and cylinders and cones to CollectSpokePoints,
 * which samples two elliptical rings; a taper of 1 keeps the top full size and 0 collapses it.
 * RenderStoredPaths draws connectors between consecutive stored point arrays.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout2
{
    /// <summary>
    /// Returns the two outer corners of a bar's end at level value. Example: count 4, index 1, slot
    /// width 50, gap 0, width 10 gives middle 2 and position ((2-1)*50+0+10)*2 = 120 for the first
    /// point and 100 for the second.
    /// </summary>
    internal static PointF[] ComputeArcPoints(RenderContext2 context, ChartModel2 model, float depth, float depthOffset, float value, float width, int index, int count)
    {
        float gap = width * model.GetGapWidth() / 100f;
        PointF[] points = new PointF[2];
        float baseline = model.GetPlotArea().GetBaseline();
        AxisScale scale = model.GetScale();
        float slotWidth = model.GetPlotArea().GetLength() / count;
        float middle = count / 2f;
        bool reversed = scale.IsReversed();
        // Once reversed, the first branch below can never run because it also requires !reversed,
        // so reversed bars always use kinds 2 and 3.
        if (reversed)
            index = count + 1 - index;

        float position;
        float extent;
        if (index <= middle && !reversed)
        {
            position = ((middle - index) * slotWidth + gap / 2f + width) * 2f;
            if (value <= baseline)
            {
                // Extent is twice the distance from the baseline, so it is never negative; the
                // side of the baseline is carried by the kind (0 below, 1 above in this half).
                extent = 2f * (baseline - value);
                points[0] = GetBranchCorners(model, depth + depthOffset, extent, position, 0);
                position -= width * 2f;
                points[1] = GetBranchCorners(model, depth + depthOffset, extent, position, 0);
            }
            else
            {
                extent = 2f * (value - baseline);
                points[0] = GetBranchCorners(model, depth + depthOffset, extent, position, 1);
                position -= width * 2f;
                points[1] = GetBranchCorners(model, depth + depthOffset, extent, position, 1);
            }
        }
        else
        {
            // Right half of the slots: the position grows from the slot outward and the second
            // point steps +2*width, mirroring the subtraction in the other branch.
            position = ((index - middle) * slotWidth - gap / 2f - width) * 2f;
            if (value <= baseline)
            {
                extent = 2f * (baseline - value);
                points[0] = GetBranchCorners(model, depth + depthOffset, extent, position, 3);
                position += width * 2f;
                points[1] = GetBranchCorners(model, depth + depthOffset, extent, position, 3);
            }
            else
            {
                extent = 2f * (value - baseline);
                points[0] = GetBranchCorners(model, depth + depthOffset, extent, position, 2);
                position += width * 2f;
                points[1] = GetBranchCorners(model, depth + depthOffset, extent, position, 2);
            }
        }
        return points;
    }

    /// <summary>
    /// Shape kinds not listed here draw nothing.
    /// </summary>
    private static void DrawBranchPair(RenderContext2 context, DataPoint3 point, ChartModel2 model, float depth, float offsetY, float bottom, float height, float width, int index, int count)
    {
        ChartSeries3 series = point.GetParent().GetSeries();
        switch (series.GetShapeKind())
        {
            case BranchKind.Box:
                DrawSpokeGroup(context, point, model, depth, offsetY, bottom, height, width, index, count, 1f);
                return;
            case BranchKind.Pyramid:
                DrawSpokeGroup(context, point, model, depth, offsetY, bottom, height, width, index, count, 0f);
                return;
            case BranchKind.Cylinder:
                CollectSpokePoints(context, point, model, depth, offsetY, bottom, height, width, index, count, 1f);
                return;
            case BranchKind.Cone:
                CollectSpokePoints(context, point, model, depth, offsetY, bottom, height, width, index, count, 0f);
                return;
        }
    }

    /// <summary>
    /// Fills corners 0–3 at the base level and 4–7 at the top level, shifted by offsetY, then hands
    /// all eight to DrawBoxFaces.
    /// </summary>
    private static void DrawSpokeGroup(RenderContext2 context, DataPoint3 point, ChartModel2 model, float depth, float offsetY, float bottom, float height, float width, int index, int count, float taper)
    {
        float gap = width * model.GetGapWidth() / 100f;
        PointF[] corners = new PointF[8];
        float baseline = model.GetPlotArea().GetBaseline();
        AxisScale scale = model.GetScale();
        float lower = bottom;
        // With taper 1, upper starts equal to lower (a full box); with taper 0 it sits half a
        // height up and never moves, giving a single apex level.
        float upper = bottom + height * (1f - taper) / 2f;
        float slotWidth = model.GetPlotArea().GetLength() / count;
        float middle = count / 2f;
        bool reversed = scale.IsReversed();
        if (reversed)
            index = count + 1 - index;
        bool mirrored = index <= middle && !reversed;

        int belowKind;
        int aboveKind;
        if (mirrored)
        {
            belowKind = 0;
            aboveKind = 1;
        }
        else
        {
            belowKind = 3;
            aboveKind = 2;
        }

        // Mirrored bars extend toward lower positions, matching the position -= width*2 step in
        // ComputeArcPoints.
        float step = mirrored ? -width * 2f : width * 2f;
        // Row 0 fills indices 0 and 3 and row 1 fills 1 and 2, so the base corners run round in
        // order 0-1-2-3 and the top corners 4-5-6-7.
        int second = 3;
        for (int row = 0; row < 2; row++)
        {
            float position = ((index - middle) * slotWidth - gap / 2f - width) * 2f;
            if (mirrored)
                position = -position;

            float extent;
            int kind;
            if (lower <= baseline)
            {
                extent = 2f * (baseline - lower);
                kind = belowKind;
            }
            else
            {
                extent = 2f * (lower - baseline);
                kind = aboveKind;
            }
            // The base position is recomputed each row because the previous row advanced it by
            // step.
            corners[row] = GetBranchCorners(model, depth, extent, position, kind);
            position += step;
            corners[row + second] = GetBranchCorners(model, depth, extent, position, kind);

            position = ((index - middle) * slotWidth - gap / 2f - width) * 2f;
            if (mirrored)
                position = -position;

            if (upper <= baseline)
            {
                extent = 2f * (baseline - upper);
                kind = belowKind;
            }
            else
            {
                extent = 2f * (upper - baseline);
                kind = aboveKind;
            }
            // AdjustRadius moves the top inward by width*(1-taper); with taper 0 the position is
            // not stepped, so all four top corners land on the footprint's centre and form a
            // pyramid apex.
            PointF top = GetBranchCorners(model, depth, extent, AdjustRadius(position, mirrored, width, taper), kind);
            corners[row + 4] = new PointF(top.X, top.Y + offsetY);
            if (taper == 1f)
                position += step;
            top = GetBranchCorners(model, depth, extent, AdjustRadius(position, mirrored, width, taper), kind);
            corners[row + second + 4] = new PointF(top.X, top.Y + offsetY);

            second = 1;
            // The base rows sit one height apart; the top rows follow only by height*taper, so
            // with taper 0 both top rows stay at the apex level.
            lower += height;
            upper += height * taper;
        }
        DrawBoxFaces(context, model, point, corners, offsetY);
    }

    /// <summary>
    /// Samples an ellipse around the bar's centre for the base and the top and stores the points in
    /// hashtables keyed by whole degrees 0–360.
    /// </summary>
    private static void CollectSpokePoints(RenderContext2 context, DataPoint3 point, ChartModel2 model, float depth, float offsetY, float bottom, float height, float width, int index, int count, float taper)
    {
        float baseline = model.GetPlotArea().GetBaseline();
        Hashtable bottomRing = new Hashtable();
        Hashtable topRing = new Hashtable();
        float center = bottom + height / 2f;
        float gap = width * model.GetGapWidth() / 100f;
        AxisScale scale = model.GetScale();
        float slotWidth = model.GetPlotArea().GetLength() / count;
        float middle = count / 2f;
        bool reversed = scale.IsReversed();
        if (reversed)
            index = count + 1 - index;
        bool mirrored = index <= middle && !reversed;

        // Centre of the box footprint: the box spans P to P+2*width, and P+width equals this
        // formula with width/2 in place of width.
        float position = ((index - middle) * slotWidth - gap / 2f - width / 2f) * 2f;
        int belowKind;
        int aboveKind;
        if (mirrored)
        {
            position = -position;
            belowKind = 0;
            aboveKind = 1;
        }
        else
        {
            belowKind = 3;
            aboveKind = 2;
        }

        // Each pass fills angle and 360-angle, so keys 0 to 360 are all covered. At 180 both keys
        // coincide, and the ContainsKey checks stop Hashtable.Add from throwing on the duplicate.
        for (int angle = 0; angle <= 180; angle++)
        {
            double radians = angle * Math.PI / 180d;
            float offset = (float)(width * Math.Sin(radians));
            float level = (float)(center + height / 2f * Math.Cos(radians));

            float extent;
            int kind;
            if (level <= baseline)
            {
                extent = 2f * (baseline - level);
                kind = belowKind;
            }
            else
            {
                extent = 2f * (level - baseline);
                kind = aboveKind;
            }
            if (!bottomRing.ContainsKey(360 - angle))
                bottomRing.Add(360 - angle, GetBranchCorners(model, depth, extent, ResolveAngleOffset(360 - angle, mirrored, position, offset), kind));
            if (!bottomRing.ContainsKey(angle))
                bottomRing.Add(angle, GetBranchCorners(model, depth, extent, ResolveAngleOffset(angle, mirrored, position, offset), kind));

            // The top ring uses the same ellipse scaled by taper; with taper 0 every top point
            // collapses to the centre, giving a cone tip.
            level = (float)(center + height / 2f * taper * Math.Cos(radians));
            offset = (float)(width * taper * Math.Sin(radians));
            if (level <= baseline)
            {
                extent = 2f * (baseline - level);
                kind = belowKind;
            }
            else
            {
                extent = 2f * (level - baseline);
                kind = aboveKind;
            }
            if (!topRing.ContainsKey(360 - angle))
            {
                PointF top = GetBranchCorners(model, depth, extent, ResolveAngleOffset(360 - angle, mirrored, position, offset), kind);
                top.Y += offsetY;
                topRing.Add(360 - angle, top);
            }
            if (!topRing.ContainsKey(angle))
            {
                PointF top = GetBranchCorners(model, depth, extent, ResolveAngleOffset(angle, mirrored, position, offset), kind);
                top.Y += offsetY;
                topRing.Add(angle, top);
            }
        }
        DrawRingSurface(context, point, bottomRing, topRing, offsetY);
    }

    /// <summary>
    /// Sin(360-a) equals -sin(a), so angles above 180 use the opposite sign of the offset; mirrored
    /// bars reverse both signs. Example: position 100, offset 5, not mirrored gives 105 for 30
    /// degrees and 95 for 330.
    /// </summary>
    private static float ResolveAngleOffset(int angle, bool mirrored, float position, float offset)
    {
        if (mirrored)
        {
            if (angle > 180)
                return position + offset;
            return position - offset;
        }
        if (angle > 180)
            return position - offset;
        return position + offset;
    }

    /// <summary>
    /// Pulls a top corner toward the footprint centre by width*(1-taper), subtracting on the
    /// mirrored side; taper 1 leaves value unchanged.
    /// </summary>
    private static float AdjustRadius(float value, bool mirrored, float width, float taper)
    {
        if (mirrored)
            value -= width * (1f - taper);
        else
            value += width * (1f - taper);
        return value;
    }

    /// <summary>
    /// Each entry is either null or an object array holding a DataPoint3 and its PointF array;
    /// fewer than two entries draw nothing.
    /// </summary>
    private static void RenderStoredPaths(RenderContext2 context, ChartModel2 model, IList entries)
    {
        if (entries.Count <= 1)
            return;

        PointF[] previous = null;
        int start = 0;
        // Skips leading nulls so that the first real entry becomes the starting point and is not
        // itself drawn as a connector.
        while (start < entries.Count)
        {
            if (entries[start] != null)
            {
                object[] first = (object[])entries[start];
                previous = (PointF[])first[1];
                start++;
                break;
            }
            start++;
        }

        for (int i = start; i < entries.Count; i++)
        {
            // A null entry breaks the chain: the next entry is passed to DrawConnector with a null
            // previous array.
            if (entries[i] == null)
            {
                previous = null;
                continue;
            }
            object[] entry = (object[])entries[i];
            DataPoint3 point = (DataPoint3)entry[0];
            PointF[] current = (PointF[])entry[1];
            DrawConnector(context, model, point, previous, current);
            previous = current;
        }
    }
}
