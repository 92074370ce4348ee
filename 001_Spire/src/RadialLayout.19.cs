/*
 * Computes screen vertices for three-dimensional box, pyramid, cylinder and cone shapes, and
 * passes them to DrawCube, BuildArcPaths or DrawSegment to be drawn. Each builder places a shape
 * left or right of the chart's midpoint from its index, mirroring the index when the view is
 * looping. It then picks a GetQuadVertex quadrant by comparing each depth with the host's
 * baseline. RenderBranch picks the builder from the series phase, and its percent argument sets
 * how large the top face is relative to the base.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct RadialLayout
{
    // Methods
    internal static PointF[] ComputeArcPoints(RenderContext doc, PrintLayout chart, float startAngle, float rCenter, float thickness, float cxy, int index, int numberOfPoint) {
        // Returns the two ends of one edge, both at angle startAngle + rCenter; yOffset is cxy as
        // a percentage of the chart's maximum width, e.g. cxy 10 with MaximumWidth 50 gives 5.
        float yOffset = cxy * chart.MaximumWidth() / 100f;
        PointF[] tfArray = new PointF[2];
        float baseline = chart.GetPageOneHost().GetBaseline();
        AnimationEffect6 size = chart.GetPageFiveView();
        float step = chart.GetPageOneHost().GetTotalWidth() / numberOfPoint;
        float half = numberOfPoint / 2f;
        // Looping mirrors the index, e.g. with 4 points index 1 becomes 4, and it also forces the
        // right-hand branch below.
        if (size.IsLooping()) {
            index = (numberOfPoint + 1) - index;
        }
        float xOffset;
        float bh;
        int quad;
        // Indexes past the midpoint lie right of centre: with 4 points and index 3, xOffset is
        // (step - yOffset/2 - cxy) * 2, and the second vertex sits 2*cxy further right; quadrant 3
        // or 2 depends on whether thickness is at or below the baseline or above it.
        if ((index > half) || size.IsLooping()) {
            xOffset = (((index - half) * step) - (yOffset / 2f) - cxy) * 2f;
            if (thickness <= baseline) {
                bh = 2f * (baseline - thickness);
                quad = 3;
            } else {
                bh = 2f * (thickness - baseline);
                quad = 2;
            }
            tfArray[0] = GetQuadVertex(chart, startAngle + rCenter, bh, xOffset, quad);
            xOffset += cxy * 2f;
            tfArray[1] = GetQuadVertex(chart, startAngle + rCenter, bh, xOffset, quad);
        } else {
            // The left-hand mirror measures distance as half - index, moves the second vertex
            // 2*cxy further left and uses quadrants 0 and 1 instead.
            xOffset = (((half - index) * step) + (yOffset / 2f) + cxy) * 2f;
            if (thickness <= baseline) {
                bh = 2f * (baseline - thickness);
                quad = 0;
            } else {
                bh = 2f * (thickness - baseline);
                quad = 1;
            }
            tfArray[0] = GetQuadVertex(chart, startAngle + rCenter, bh, xOffset, quad);
            xOffset -= cxy * 2f;
            tfArray[1] = GetQuadVertex(chart, startAngle + rCenter, bh, xOffset, quad);
        }
        return tfArray;
    }

    /// <summary>
    /// Box and Pyramid share the flat-faced builder and Cylinder and Cone the elliptical one;
    /// percent 1 keeps the top face as large as the base and 0 shrinks it to a point, and any other
    /// phase draws nothing.
    /// </summary>
    private static void RenderBranch(RenderContext doc, AnimationSequence2 layout, PrintLayout chart, float rCenter, float thickness, float startAngle, float bubbleXOffset, float cxy, int index, int numberOfPoint) {
        LayoutPhase layoutTarget = layout.Container().GetSeries().GetPhase();
        switch (layoutTarget) {
            case LayoutPhase.Box:
                RadialLayout.RenderBranchSegments(doc, layout, chart, rCenter, thickness, startAngle, bubbleXOffset, cxy, index, numberOfPoint, 1f);
                return;

            case LayoutPhase.Pyramid:
                RadialLayout.RenderBranchSegments(doc, layout, chart, rCenter, thickness, startAngle, bubbleXOffset, cxy, index, numberOfPoint, 0f);
                return;

            case LayoutPhase.Cylinder:
                RadialLayout.RenderRadialBranches(doc, layout, chart, rCenter, thickness, startAngle, bubbleXOffset, cxy, index, numberOfPoint, 1f);
                return;

            case LayoutPhase.Cone:
                RadialLayout.RenderRadialBranches(doc, layout, chart, rCenter, thickness, startAngle, bubbleXOffset, cxy, index, numberOfPoint, 0f);
                return;
        }
    }

    /// <summary>
    /// Builds the base face in pts[0..3] and the top face in pts[4..7] for DrawCube; base depth
    /// starts at startAngle and advances by bubbleXOffset, while top depth starts inset by
    /// bubbleXOffset*(1-percent)/2 and advances by bubbleXOffset*percent, so with percent 0 it
    /// stays at the base centre.
    /// </summary>
    private static void RenderBranchSegments(RenderContext doc, AnimationSequence2 layout, PrintLayout chart, float rCenter, float thickness, float startAngle, float bubbleXOffset, float cxy, int index, int numberOfPoint, float percent) {
        float yOffset = cxy * chart.MaximumWidth() / 100f;
        PointF[] pts = new PointF[8];
        float baseline = chart.GetPageOneHost().GetBaseline();
        AnimationEffect6 size = chart.GetPageFiveView();
        float rCenterHalfWidth = startAngle;
        float rCenterRightAdjusted = startAngle + ((bubbleXOffset * (1f - percent)) / 2f);
        float step = chart.GetPageOneHost().GetTotalWidth() / numberOfPoint;
        float half = numberOfPoint / 2f;
        if (size.IsLooping()) {
            index = (numberOfPoint + 1) - index;
        }
        bool isLeft = (index <= half) && !size.IsLooping();
        // Computed for the right side and negated for the left, so both sides measure outward from
        // the centre.
        float baseOffset = (((index - half) * step) - (yOffset / 2f) - cxy) * 2f;
        int nearQuad = 3;
        int farQuad = 2;
        if (isLeft) {
            baseOffset = -baseOffset;
            nearQuad = 0;
            farQuad = 1;
        }
        // next is 3 on the first pass and 1 on the second, so the first pass fills slots 0 and 3
        // (and 4, 7) and the second fills 1 and 2 (and 5, 6), letting indexes 0 to 3 walk round
        // each face.
        int next = 3;
        for (int side = 0; side < 2; side++) {
            float xOffset = baseOffset;
            float depth;
            int quad;
            if (rCenterHalfWidth <= baseline) {
                depth = 2f * (baseline - rCenterHalfWidth);
                quad = nearQuad;
            } else {
                depth = 2f * (rCenterHalfWidth - baseline);
                quad = farQuad;
            }
            pts[side] = GetQuadVertex(chart, rCenter, depth, xOffset, quad);
            if (isLeft) {
                xOffset -= cxy * 2f;
            } else {
                xOffset += cxy * 2f;
            }
            pts[side + next] = GetQuadVertex(chart, rCenter, depth, xOffset, quad);

            xOffset = baseOffset;
            if (rCenterRightAdjusted <= baseline) {
                depth = 2f * (baseline - rCenterRightAdjusted);
                quad = nearQuad;
            } else {
                depth = 2f * (rCenterRightAdjusted - baseline);
                quad = farQuad;
            }
            // Top vertices move their x by cxy*(1-percent) toward the middle of the base edge and
            // drop by thickness in Y; with percent 0 and cxy 10 the shift is 10, the middle of the
            // 20-wide edge.
            PointF startPoint = GetQuadVertex(chart, rCenter, depth, ApplyAngleOffset(xOffset, isLeft, cxy, percent), quad);
            pts[side + 4].X = startPoint.X;
            pts[side + 4].Y = startPoint.Y + thickness;
            // Only a full-size top gets a second, separate x; otherwise both top vertices of a
            // pass share one x, which with percent 0 makes all four coincide as the apex.
            if (percent == 1f) {
                if (isLeft) {
                    xOffset -= cxy * 2f;
                } else {
                    xOffset += cxy * 2f;
                }
            }
            startPoint = GetQuadVertex(chart, rCenter, depth, ApplyAngleOffset(xOffset, isLeft, cxy, percent), quad);
            pts[side + next + 4].X = startPoint.X;
            pts[side + next + 4].Y = startPoint.Y + thickness;

            next = 1;
            // Advances to the far edge for the second pass.
            rCenterHalfWidth += bubbleXOffset;
            rCenterRightAdjusted += bubbleXOffset * percent;
        }
        DrawCube(doc, chart, layout, pts, thickness);
    }

    /// <summary>
    /// Traces base and top outlines as ellipses keyed by whole degrees 0 to 360 in two Hashtables
    /// for BuildArcPaths; the ellipse is centred at depth startAngle + bubbleXOffset/2 with depth
    /// radius bubbleXOffset/2 and x radius cxy, and the top ring scales both radii by percent and
    /// drops by thickness.
    /// </summary>
    private static void RenderRadialBranches(RenderContext doc, AnimationSequence2 layout, PrintLayout chart, float rCenter, float thickness, float startAngle, float bubbleXOffset, float cxy, int index, int numberOfPoint, float percent) {
        float baseline = chart.GetPageOneHost().GetBaseline();
        Hashtable ht = new Hashtable();
        Hashtable hashtable2 = new Hashtable();
        float center = startAngle + (bubbleXOffset / 2f);
        float yOffset = cxy * chart.MaximumWidth() / 100f;
        AnimationEffect6 size = chart.GetPageFiveView();
        float step = chart.GetPageOneHost().GetTotalWidth() / numberOfPoint;
        float half = numberOfPoint / 2f;
        if (size.IsLooping()) {
            index = (numberOfPoint + 1) - index;
        }
        bool isLeft = (index <= half) && !size.IsLooping();
        // Using cxy/2 puts xOffset on the middle of the 2*cxy-wide span the box shapes use, since
        // (a - cxy)*2 + cxy equals (a - cxy/2)*2.
        float xOffset = (((index - half) * step) - (yOffset / 2f) - (cxy / 2f)) * 2f;
        int nearQuad = 3;
        int farQuad = 2;
        if (isLeft) {
            xOffset = -xOffset;
            nearQuad = 0;
            farQuad = 1;
        }
        // Each step yields the points at angles i and 360 - i, which share a depth and mirror in
        // x, so 181 steps cover the full circle.
        for (int i = 0; i <= 180; i++)
        {
            double radians = i * Math.PI / 180.0;
            float offset = (float) (cxy * Math.Sin(radians));
            float depth = (float) (center + ((bubbleXOffset / 2f) * Math.Cos(radians)));
            float distance;
            int quad;
            if (depth <= baseline) {
                distance = 2f * (baseline - depth);
                quad = nearQuad;
            } else {
                distance = 2f * (depth - baseline);
                quad = farQuad;
            }
            // The guard is needed because i = 180 yields key 180 twice and Hashtable.Add throws on
            // a duplicate key.
            if (!ht.ContainsKey(360 - i))
            {
                ht.Add(360 - i, GetQuadVertex(chart, rCenter, distance, ResolveIntAngleOffset(360 - i, isLeft, xOffset, offset), quad));
            }
            if (!ht.ContainsKey(i))
            {
                ht.Add(i, GetQuadVertex(chart, rCenter, distance, ResolveIntAngleOffset(i, isLeft, xOffset, offset), quad));
            }

            // Top ring: percent 0 collapses every point to the centre, the cone's apex.
            depth = (float) (center + ((bubbleXOffset / 2f * percent) * Math.Cos(radians)));
            offset = (float) (cxy * percent * Math.Sin(radians));
            if (depth <= baseline) {
                distance = 2f * (baseline - depth);
                quad = nearQuad;
            } else {
                distance = 2f * (depth - baseline);
                quad = farQuad;
            }
            if (!hashtable2.ContainsKey(360 - i))
            {
                PointF tf2 = GetQuadVertex(chart, rCenter, distance, ResolveIntAngleOffset(360 - i, isLeft, xOffset, offset), quad);
                tf2.Y += thickness;
                hashtable2.Add(360 - i, tf2);
            }
            if (!hashtable2.ContainsKey(i))
            {
                PointF startPoint = GetQuadVertex(chart, rCenter, distance, ResolveIntAngleOffset(i, isLeft, xOffset, offset), quad);
                startPoint.Y += thickness;
                hashtable2.Add(i, startPoint);
            }
        }
        BuildArcPaths(doc, layout, ht, hashtable2, thickness);
    }

    /// <summary>
    /// On the right side keys up to 180 add the last argument and larger keys subtract it, the
    /// reverse on the left; e.g. right side, xOffset 100 and 5 give 105 at key 90 and 95 at key
    /// 270.
    /// </summary>
    private static float ResolveIntAngleOffset(int index, bool minus, float xOffset, float percent)
    {
        if (minus == true)
        {
            if (index > 180)
            {
                return (xOffset + percent);
            }
            return (xOffset - percent);
        }
        if (index > 180)
        {
            return (xOffset - percent);
        }
        return (xOffset + percent);
    }

    /// <summary>
    /// Moves a top-face x by xOffset*(1-percent): percent 1 leaves it unchanged, percent 0 moves it
    /// the full xOffset, down for isMinus and up otherwise.
    /// </summary>
    private static float ApplyAngleOffset(float startAngle, bool isMinus, float xOffset, float percent)
    {
        if (isMinus == true)
        {
            startAngle -= xOffset * (1f - percent);
        }
        else
        {
            startAngle += xOffset * (1f - percent);
        }
        return startAngle;
    }

    /// <summary>
    /// Draws a segment between consecutive point arrays of whole, whose non-null entries are
    /// object[] pairs of an AnimationSequence2 and a PointF[]; lists with fewer than two entries
    /// draw nothing.
    /// </summary>
    private static void CollectBranchPoints(RenderContext doc, PrintLayout chart, IList whole)
    {
        if (whole.Count <= 1)
        {
            return;
        }
        PointF[] pts = null;
        int i = 0;
        // Takes the first non-null entry as the starting previous points; i then indexes the entry
        // after it, or the list end if every entry is null.
        while (i < whole.Count)
        {
            if (whole[i] == null)
            {
                i++;
                continue;
            }
            object[] objArray = (object[]) whole[i];
            pts = (PointF[]) objArray[1];
            i++;
            break;
        }
        for (int j = i; j < whole.Count; j++)
        {
            if (whole[j] == null)
            {
                // A null entry breaks the chain, so the next entry's DrawSegment call receives
                // null as its previous points.
                pts = null;
                continue;
            }
            object[] objArray2 = (object[]) whole[j];
            AnimationSequence2 view1 = (AnimationSequence2) objArray2[0];
            PointF[] current = (PointF[]) objArray2[1];
            DrawSegment(doc, chart, view1, pts, current);
            pts = current;
        }
    }
}
