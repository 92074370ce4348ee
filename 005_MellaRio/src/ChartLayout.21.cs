/*
 * Computes screen points for 3D bars laid out round a circular plot. A category's index picks an
 * angle band, and a horizontal position picks a ring size; both go to RotatePoint with a quadrant
 * number. Up to half the category count on an unreversed axis the angle is negated and quadrants 0
 * and 1 are used; otherwise the angle stays positive with quadrants 3 and 2, the first of each
 * pair when the position is at or left of the plot centre. AddArcSegments picks straight or curved
 * outlines by bar shape, and JoinPointLists links consecutive point arrays through
 * DrawEdgeSegments.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial struct ChartLayout {
    /// <summary>
    /// Returns two points at the same ring size, one on each edge of the index's angle band.
    /// Example: count 4, extent 100, height 10, depth percent 50, index 3 unreversed gives top 5
    /// and step 25, so the first angle is ((3-2)*25-2.5-10)*2 = 25 and the second is 25+20 = 45.
    /// </summary>
    internal static PointF[] GetArcPoints(RenderContext2 context, ChartModel model,
        float x, float paddingLeft, float position, float height, int index, int count) {
        float top;
        PointF[] points;
        float rightCenter;
        AxisScale scale;
        float angleStep;
        float centerRadius;
        float innerRingSize;
        float dropCenterY;

        // top is the gap between neighbouring bands, a depth-percent share of height; half of it
        // is taken off each band.
        top = height * model.GetDepthPercent() / 100f;
        points = new PointF[2];

        rightCenter = model.GetPlotArea().GetCenter();

        scale = model.GetAxisScale();

        angleStep = model.GetPlotArea().GetExtent() / count;

        centerRadius = count / 2f;

        // Mirrors the index so a reversed axis fills bands from the other end; with count 4, index
        // 1 becomes 4.
        if (scale.IsReversed()) {
            index = count + 1 - index;
        }

        // A reversed axis always takes this branch, so it uses quadrants 3 and 2 and the positive
        // angle whatever the index.
        if (index > centerRadius || scale.IsReversed()) {
            dropCenterY = ((index - centerRadius) * angleStep - top / 2f - height) * 2f;

            if (position <= rightCenter) {
                // The ring size is twice the horizontal distance from the centre, so a position 15
                // left of centre gives 30.
                innerRingSize = 2f * (rightCenter - position);

                points[0] = RotatePoint(model, x + paddingLeft, innerRingSize, dropCenterY, 3);

                dropCenterY += height * 2f;

                points[1] = RotatePoint(model, x + paddingLeft, innerRingSize, dropCenterY, 3);
            } else {
                innerRingSize = 2f * (position - rightCenter);

                points[0] = RotatePoint(model, x + paddingLeft, innerRingSize, dropCenterY, 2);

                dropCenterY += height * 2f;

                points[1] = RotatePoint(model, x + paddingLeft, innerRingSize, dropCenterY, 2);
            }
        } else {
            // The lower half negates the upper formula, and its second point then steps down by
            // 2*height instead of up.
            dropCenterY = ((centerRadius - index) * angleStep + top / 2f + height) * 2f;

            if (position <= rightCenter) {
                innerRingSize = 2f * (rightCenter - position);

                points[0] = RotatePoint(model, x + paddingLeft, innerRingSize, dropCenterY, 0);

                dropCenterY -= height * 2f;

                points[1] = RotatePoint(model, x + paddingLeft, innerRingSize, dropCenterY, 0);
            } else {
                innerRingSize = 2f * (position - rightCenter);

                points[0] = RotatePoint(model, x + paddingLeft, innerRingSize, dropCenterY, 1);

                dropCenterY -= height * 2f;

                points[1] = RotatePoint(model, x + paddingLeft, innerRingSize, dropCenterY, 1);
            }
        }

        return points;
    }

    /// <summary>
    /// A shape outside the four cases draws nothing, since the switch has no default.
    /// </summary>
    private static void AddArcSegments(RenderContext2 context, DataPoint2 point, ChartModel model,
        float x, float offsetY, float left, float width, float depth, int index, int count) {
        DataSeries series = point.GetOwner().GetSeries();
        ZoomMode2 shape = series.GetBarShape();

        switch (shape) {
            case ZoomMode2.Box:
                AddBandPoints(context, point, model, x, offsetY, left, width, depth, index, count, 1f);
                return;
            case ZoomMode2.Pyramid:
                AddBandPoints(context, point, model, x, offsetY, left, width, depth, index, count, 0f);
                return;
            case ZoomMode2.Cylinder:
                AddCurvePoints(context, point, model, x, offsetY, left, width, depth, index, count, 1f);
                return;
            case ZoomMode2.Cone:
                AddCurvePoints(context, point, model, x, offsetY, left, width, depth, index, count, 0f);
                return;
        }
    }

    /// <summary>
    /// Builds eight corners, 0 to 3 round the bottom face and 4 to 7 in the same order round the
    /// top face raised by offsetY, then hands them to DrawCube.
    /// </summary>
    private static void AddBandPoints(RenderContext2 context, DataPoint2 point, ChartModel model,
        float x, float offsetY, float left, float width, float depth, int index, int count, float topScale) {
        float gap = depth * model.GetDepthPercent() / 100f;
        PointF[] corners = new PointF[8];
        float center = model.GetPlotArea().GetCenter();
        AxisScale scale = model.GetAxisScale();
        float bottomLeft = left;
        // With topScale 0 the top starts at the bar's middle and never widens in the loop, so all
        // four top corners meet in one apex.
        float topLeft = left + width * (1f - topScale) / 2f;
        float angleStep = model.GetPlotArea().GetExtent() / count;
        float half = count / 2f;

        if (scale.IsReversed()) {
            index = count + 1 - index;
        }

        // Index 2 of count 4 counts as lower half, index 3 does not; the lower half negates the
        // angle and steps it downward.
        bool lowerHalf = index <= half && !scale.IsReversed();

        // First edge of the band: index 3, count 4, step 25, gap 5, depth 10 gives (25-2.5-10)*2 =
        // 25, and the second edge lies 2*depth = 20 further.
        float angle = ((index - half) * angleStep - gap / 2f - depth) * 2f;

        int leftQuadrant, rightQuadrant;
        if (lowerHalf) {
            angle = -angle;
            leftQuadrant = 0;
            rightQuadrant = 1;
        } else {
            leftQuadrant = 3;
            rightQuadrant = 2;
        }

        // span sends row 0's second point to slot 3 and row 1's to slot 2, keeping the bottom
        // corners in order round the face.
        int span = 3;
        PointF rotated = PointF.Empty;
        float ringSize;

        for (int row = 0; row < 2; row++) {
            if (bottomLeft <= center) {
                ringSize = 2f * (center - bottomLeft);
                corners[row] = RotatePoint(model, x, ringSize, angle, leftQuadrant);

                if (lowerHalf) {
                    angle -= depth * 2f;
                } else {
                    angle += depth * 2f;
                }

                corners[row + span] = RotatePoint(model, x, ringSize, angle, leftQuadrant);
            } else {
                ringSize = 2f * (bottomLeft - center);
                corners[row] = RotatePoint(model, x, ringSize, angle, rightQuadrant);

                if (lowerHalf) {
                    angle -= depth * 2f;
                } else {
                    angle += depth * 2f;
                }

                corners[row + span] = RotatePoint(model, x, ringSize, angle, rightQuadrant);
            }

            // The bottom step left angle on the second edge, so the top face starts again from the
            // first.
            angle = ((index - half) * angleStep - gap / 2f - depth) * 2f;
            if (lowerHalf) {
                angle = -angle;
            }

            if (topLeft <= center) {
                ringSize = 2f * (center - topLeft);
                // AdjustAngle shifts by depth*(1-topScale); for a pyramid that is half the 2*depth
                // band, centring the apex.
                rotated = RotatePoint(model, x, ringSize, AdjustAngle(angle, lowerHalf, depth, topScale), leftQuadrant);
                corners[row + 4] = new PointF(rotated.X, rotated.Y + offsetY);

                // Only a full-size top advances to the second edge; with topScale 0 both top
                // points share one angle.
                if (topScale == 1f) {
                    if (lowerHalf) {
                        angle -= depth * 2f;
                    } else {
                        angle += depth * 2f;
                    }
                }

                rotated = RotatePoint(model, x, ringSize, AdjustAngle(angle, lowerHalf, depth, topScale), leftQuadrant);
                corners[row + span + 4] = new PointF(rotated.X, rotated.Y + offsetY);
            } else {
                ringSize = 2f * (topLeft - center);
                rotated = RotatePoint(model, x, ringSize, AdjustAngle(angle, lowerHalf, depth, topScale), rightQuadrant);
                corners[row + 4] = new PointF(rotated.X, rotated.Y + offsetY);

                if (topScale == 1f) {
                    if (lowerHalf) {
                        angle -= depth * 2f;
                    } else {
                        angle += depth * 2f;
                    }
                }

                rotated = RotatePoint(model, x, ringSize, AdjustAngle(angle, lowerHalf, depth, topScale), rightQuadrant);
                corners[row + span + 4] = new PointF(rotated.X, rotated.Y + offsetY);
            }

            // The second pass handles the right edge of the bar.
            span = 1;
            bottomLeft += width;
            topLeft += width * topScale;

            angle = ((index - half) * angleStep - gap / 2f - depth) * 2f;
            if (lowerHalf) {
                angle = -angle;
            }
        }

        DrawCube(context, model, point, corners, offsetY);
    }

    /// <summary>
    /// Traces bottom and top ellipses for a cylinder or cone, keyed by degree 0 to 360, and passes
    /// both tables to DrawBandBetween.
    /// </summary>
    private static void AddCurvePoints(RenderContext2 context, DataPoint2 point, ChartModel model,
        float x, float offsetY, float left, float width, float depth, int index, int count, float topScale) {
        float center = model.GetPlotArea().GetCenter();
        Hashtable bottomPoints = new Hashtable();
        Hashtable topPoints = new Hashtable();
        float middle = left + width / 2f;
        float gap = depth * model.GetDepthPercent() / 100f;
        AxisScale scale = model.GetAxisScale();
        float angleStep = model.GetPlotArea().GetExtent() / count;
        float half = count / 2f;

        if (scale.IsReversed()) {
            index = count + 1 - index;
        }

        bool lowerHalf = index <= half && !scale.IsReversed();

        // Only half the depth is subtracted here, so angle is the band's midline and the ellipse
        // spreads depth to either side.
        float angle = ((index - half) * angleStep - gap / 2f - depth / 2f) * 2f;

        int leftQuadrant, rightQuadrant;
        if (lowerHalf) {
            angle = -angle;
            leftQuadrant = 0;
            rightQuadrant = 1;
        } else {
            leftQuadrant = 3;
            rightQuadrant = 2;
        }

        // Each step fills keys degree and 360-degree, the mirrored half; cos sweeps across the
        // width and sin across the depth.
        for (int degree = 0; degree <= 180; degree++) {
            double radians = degree * Math.PI / 180d;
            float offset = (float)(depth * Math.Sin(radians));
            float position = (float)(middle + width / 2f * Math.Cos(radians));
            float ringSize;
            int quadrant;

            if (position <= center) {
                ringSize = 2f * (center - position);
                quadrant = leftQuadrant;
            } else {
                ringSize = 2f * (position - center);
                quadrant = rightQuadrant;
            }

            // Hashtable.Add throws on a duplicate key, and degree 180 yields key 180 twice, so the
            // checks are needed.
            if (!bottomPoints.ContainsKey(360 - degree)) {
                bottomPoints.Add(360 - degree,
                    RotatePoint(model, x, ringSize, GetAngleOffset(360 - degree, lowerHalf, angle, offset), quadrant));
            }

            if (!bottomPoints.ContainsKey(degree)) {
                bottomPoints.Add(degree,
                    RotatePoint(model, x, ringSize, GetAngleOffset(degree, lowerHalf, angle, offset), quadrant));
            }

            // topScale 0 shrinks the top ellipse to the middle with no depth offset, giving the
            // cone tip.
            position = (float)(middle + width / 2f * topScale * Math.Cos(radians));
            offset = (float)(depth * topScale * Math.Sin(radians));

            if (position <= center) {
                ringSize = 2f * (center - position);
                quadrant = leftQuadrant;
            } else {
                ringSize = 2f * (position - center);
                quadrant = rightQuadrant;
            }

            if (!topPoints.ContainsKey(360 - degree)) {
                PointF topPoint = RotatePoint(model, x, ringSize, GetAngleOffset(360 - degree, lowerHalf, angle, offset), quadrant);
                topPoint.Y += offsetY;
                topPoints.Add(360 - degree, topPoint);
            }

            if (!topPoints.ContainsKey(degree)) {
                PointF topPoint = RotatePoint(model, x, ringSize, GetAngleOffset(degree, lowerHalf, angle, offset), quadrant);
                topPoint.Y += offsetY;
                topPoints.Add(degree, topPoint);
            }
        }

        DrawBandBetween(context, point, bottomPoints, topPoints, offsetY);
    }

    /// <summary>
    /// Keys above 180 go to the other side of the midline; upper half, angle 25, offset 3: degree
    /// 90 gives 28, degree 270 gives 22. The lower half swaps signs because its angle was negated.
    /// </summary>
    private static float GetAngleOffset(int degree, bool lowerHalf, float angle, float offset) {
        if (lowerHalf) {
            return degree > 180 ? angle + offset : angle - offset;
        }
        return degree > 180 ? angle - offset : angle + offset;
    }

    /// <summary>
    /// Depth 10 and topScale 0 move an upper-half angle from 25 to 35.
    /// </summary>
    private static float AdjustAngle(float angle, bool lowerHalf, float depth, float topScale) {
        if (lowerHalf) {
            angle -= depth * (1f - topScale);
        } else {
            angle += depth * (1f - topScale);
        }
        return angle;
    }

    /// <summary>
    /// Each non-null item must be an object[] with a DataPoint2 at 0 and a PointF[] at 1, or the
    /// casts throw; a null item breaks the chain.
    /// </summary>
    private static void JoinPointLists(RenderContext2 context, ChartModel model, IList items) {
        if (items.Count <= 1) {
            return;
        }

        PointF[] previous = null;
        int start = 0;

        // Leading nulls are skipped, and the first real array becomes previous without being drawn
        // itself.
        while (start < items.Count && items[start] == null) {
            start++;
        }

        if (start < items.Count) {
            previous = (PointF[])((object[])items[start])[1];
            start++;
        }

        for (int i = start; i < items.Count; i++) {
            // The item after a null is passed with a null previous: for [A, null, B, C], B gets
            // null and C gets B.
            if (items[i] == null) {
                previous = null;
                continue;
            }

            object[] entry = (object[])items[i];
            DataPoint2 point = (DataPoint2)entry[0];
            PointF[] points = (PointF[])entry[1];

            DrawEdgeSegments(context, model, point, previous, points);

            previous = points;
        }
    }
}
