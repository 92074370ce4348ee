/*
 * Draws a banded shape between an upper and a lower polyline as pseudo-3D solids. The shape has a
 * front and a back copy of each polyline. SubdivideCurves unpacks the point pairs into four
 * polylines and walks them one span at a time. FindIntersection splits a span where the upper and
 * lower edges cross. RenderCurveSegment fills each resulting eight-corner box, and RenderCurveBand
 * then paints the front or back face on top. ComputeControlPoints picks two corner points on the
 * side of the plot centre where a position lies.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BezierOutline
{
    /// <summary>
    /// Each pair of entries in curves is an upper array followed by a lower array, each holding a
    /// front point at index 0 and a back point at index 1. Fewer than four entries gives under two
    /// spans, so nothing is drawn. An odd trailing entry is ignored because count is Count / 2.
    /// </summary>
    private static void SubdivideCurves(RenderContext3 context, ChartModel model, DataPoint point, IList curves) {
        if (curves.Count < 4) {
            return;
        }
        if (point == null) {
            return;
        }
        // Six entries give count 3, so three points per polyline and two spans, for j = 1 and j =
        // 2.
        int count = curves.Count / 2;
        PointF[] frontUpper = new PointF[count];
        PointF[] backUpper = new PointF[count];
        PointF[] frontLower = new PointF[count];
        PointF[] backLower = new PointF[count];
        for (int i = 0; i + 1 < curves.Count; i += 2) {
            PointF[] upper = (PointF[])curves[i];
            PointF[] lower = (PointF[])curves[i + 1];
            frontUpper[i / 2] = upper[0];
            backUpper[i / 2] = upper[1];
            frontLower[i / 2] = lower[0];
            backLower[i / 2] = lower[1];
        }
        for (int j = 1; j < count; j++) {
            PointF[] corners = new PointF[8];
            PointF frontCross;
            // When the front edges do not cross strictly inside the span, the whole span is drawn
            // as one box. Corners 0 to 3 form the upper face (front j-1, front j, back j, back
            // j-1) and corners 4 to 7 form the lower face in the same order.
            if (!FindIntersection(frontUpper[j - 1], frontUpper[j], frontLower[j - 1], frontLower[j], out frontCross)) {
                corners[0] = frontUpper[j - 1];
                corners[1] = frontUpper[j];
                corners[2] = backUpper[j];
                corners[3] = backUpper[j - 1];
                corners[4] = frontLower[j - 1];
                corners[5] = frontLower[j];
                corners[6] = backLower[j];
                corners[7] = backLower[j - 1];
                RenderCurveSegment(context, model, point, corners);
                continue;
            }
            PointF backCross;
            // Where both the front and back edges cross, the span is cut into two boxes that meet
            // at the crossing points. Each half then has its upper and lower faces pinched to the
            // crossing on the shared side.
            if (FindIntersection(backUpper[j - 1], backUpper[j], backLower[j - 1], backLower[j], out backCross)) {
                corners[0] = frontUpper[j - 1];
                corners[1] = frontCross;
                corners[2] = backCross;
                corners[3] = backUpper[j - 1];
                corners[4] = frontLower[j - 1];
                corners[5] = frontCross;
                corners[6] = backCross;
                corners[7] = backLower[j - 1];
                RenderCurveSegment(context, model, point, corners);
                // The corners array is reused for the second half, since RenderCurveSegment builds
                // new point arrays for every polygon it adds.
                corners[0] = frontCross;
                corners[1] = frontUpper[j];
                corners[2] = backUpper[j];
                corners[3] = backCross;
                corners[4] = frontCross;
                corners[5] = frontLower[j];
                corners[6] = backLower[j];
                corners[7] = backCross;
                RenderCurveSegment(context, model, point, corners);
            }
        }
        // The band face is painted after every span box, so it covers them.
        RenderCurveBand(context, model, point, frontUpper, backUpper, frontLower, backLower);
    }

    /// <summary>
    /// Treats both segments as lines y = m x + b and reports a crossing only when it falls strictly
    /// inside the x range of both segments. Vertical or parallel segments return false, with
    /// intersection left at the origin. For (0,0)-(2,2) and (0,2)-(2,0): slopes 1 and -1,
    /// intercepts 0 and 2, so x = (2 - 0) / (1 + 1) = 1 and y = 1, and the result is true.
    /// </summary>
    private static bool FindIntersection(PointF start1, PointF end1, PointF start2, PointF end2, out PointF intersection) {
        intersection = new PointF(0f, 0f);
        if (start1.X == end1.X) {
            return false;
        }
        if (start2.X == end2.X) {
            return false;
        }
        float slope1 = (start1.Y - end1.Y) / (start1.X - end1.X);
        float intercept1 = start1.Y - slope1 * start1.X;
        float slope2 = (start2.Y - end2.Y) / (start2.X - end2.X);
        float intercept2 = start2.Y - slope2 * start2.X;
        if (slope1 == slope2) {
            return false;
        }
        intersection.X = (intercept2 - intercept1) / (slope1 - slope2);
        intersection.Y = slope1 * intersection.X + intercept1;
        // Both segments must run the same way in x, either both left to right or both right to
        // left. A crossing exactly at an endpoint does not count.
        if (start1.X < intersection.X && end1.X > intersection.X && start2.X < intersection.X && end2.X > intersection.X) {
            return true;
        }
        if (start1.X > intersection.X && end1.X < intersection.X && start2.X > intersection.X && end2.X < intersection.X) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Expects eight corners: 0 to 3 are the upper face and 4 to 7 the lower face. The full
    /// eight-point polygon is first added to the renderer's outline, then the two faces and an end
    /// face are filled in turn.
    /// </summary>
    private static void RenderCurveSegment(RenderContext3 context, ChartModel model, DataPoint point, PointF[] corners) {
        PathStyle style = point.GetStyle();
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddPolygon(corners);
        point.GetRenderer().AddOutline(graphicsPath);
        // The comparison assumes screen Y grows downward. A larger Y sum means the upper face sits
        // lower on screen.
        bool upperIsLower = corners[0].Y + corners[1].Y + corners[2].Y + corners[3].Y > corners[4].Y + corners[5].Y + corners[6].Y + corners[7].Y;
        // Later fills paint over earlier ones. The Y rotation sign and upperIsLower together
        // decide which horizontal face is drawn first and so ends up behind the other.
        if (model.GetRotationY() > 0) {
            if (upperIsLower) {
                GraphicsPath upperPath = new GraphicsPath();
                upperPath.AddPolygon(new PointF[]
                {
                    corners[0],
                    corners[1],
                    corners[2],
                    corners[3]
                });
                // The same 2/3 factor is passed to style.Fill for both horizontal faces, while the
                // end face below gets 0.5 and the band face gets none.
                style.Fill(upperPath, 2f / 3f);
                point.GetRenderer().Fill(upperPath);
                GraphicsPath lowerPath = new GraphicsPath();
                lowerPath.AddPolygon(new PointF[]
                {
                    corners[4],
                    corners[5],
                    corners[6],
                    corners[7]
                });
                style.Fill(lowerPath, 2f / 3f);
                point.GetRenderer().Fill(lowerPath);
            } else {
                GraphicsPath lowerPath = new GraphicsPath();
                lowerPath.AddPolygon(new PointF[]
                {
                    corners[4],
                    corners[5],
                    corners[6],
                    corners[7]
                });
                style.Fill(lowerPath, 2f / 3f);
                point.GetRenderer().Fill(lowerPath);
                GraphicsPath upperPath = new GraphicsPath();
                upperPath.AddPolygon(new PointF[]
                {
                    corners[0],
                    corners[1],
                    corners[2],
                    corners[3]
                });
                style.Fill(upperPath, 2f / 3f);
                point.GetRenderer().Fill(upperPath);
            }
        } else {
            if (upperIsLower) {
                GraphicsPath lowerPath = new GraphicsPath();
                lowerPath.AddPolygon(new PointF[]
                {
                    corners[4],
                    corners[5],
                    corners[6],
                    corners[7]
                });
                style.Fill(lowerPath, 2f / 3f);
                point.GetRenderer().Fill(lowerPath);
                GraphicsPath upperPath = new GraphicsPath();
                upperPath.AddPolygon(new PointF[]
                {
                    corners[0],
                    corners[1],
                    corners[2],
                    corners[3]
                });
                style.Fill(upperPath, 2f / 3f);
                point.GetRenderer().Fill(upperPath);
            } else {
                GraphicsPath upperPath = new GraphicsPath();
                upperPath.AddPolygon(new PointF[]
                {
                    corners[0],
                    corners[1],
                    corners[2],
                    corners[3]
                });
                style.Fill(upperPath, 2f / 3f);
                point.GetRenderer().Fill(upperPath);
                GraphicsPath lowerPath = new GraphicsPath();
                lowerPath.AddPolygon(new PointF[]
                {
                    corners[4],
                    corners[5],
                    corners[6],
                    corners[7]
                });
                style.Fill(lowerPath, 2f / 3f);
                point.GetRenderer().Fill(lowerPath);
            }
        }
        // Every branch fills the same end face, built from corners 1, 2, 6 and 5 at the j end of
        // the span. A rotation above 360 matches no branch, so no end face is drawn.
        int rotation = model.GetRotationX();
        if (rotation <= 90 || rotation == 360) {
            GraphicsPath sidePath = new GraphicsPath();
            sidePath.AddPolygon(new PointF[]
            {
                corners[1],
                corners[2],
                corners[6],
                corners[5]
            });
            style.Fill(sidePath, 0.5f);
            point.GetRenderer().Fill(sidePath);
            return;
        }
        if (rotation <= 180) {
            GraphicsPath sidePath = new GraphicsPath();
            sidePath.AddPolygon(new PointF[]
            {
                corners[1],
                corners[2],
                corners[6],
                corners[5]
            });
            style.Fill(sidePath, 0.5f);
            point.GetRenderer().Fill(sidePath);
            return;
        }
        if (rotation <= 270) {
            GraphicsPath sidePath = new GraphicsPath();
            sidePath.AddPolygon(new PointF[]
            {
                corners[1],
                corners[2],
                corners[6],
                corners[5]
            });
            style.Fill(sidePath, 0.5f);
            point.GetRenderer().Fill(sidePath);
            return;
        }
        if (rotation < 360) {
            GraphicsPath sidePath = new GraphicsPath();
            sidePath.AddPolygon(new PointF[]
            {
                corners[1],
                corners[2],
                corners[6],
                corners[5]
            });
            style.Fill(sidePath, 0.5f);
            point.GetRenderer().Fill(sidePath);
        }
    }

    /// <summary>
    /// Joins the upper points in order with the lower points reversed to make one closed outline.
    /// With three points per polyline the outline is U0, U1, U2, L2, L1, L0.
    /// </summary>
    private static void RenderCurveBand(RenderContext3 context, ChartModel model, DataPoint point, PointF[] frontUpper, PointF[] backUpper, PointF[] frontLower, PointF[] backLower) {
        PathStyle style = point.GetStyle();
        int rotation = model.GetRotationX();
        // Rotations up to 90 or above 270 through 360 paint the front face. Rotations from above
        // 90 through 270 paint the back face instead. Values above 360 paint neither.
        if (rotation <= 90 || rotation == 360 || (rotation > 270 && rotation < 360)) {
            PointF[] frontOutline = new PointF[frontUpper.Length * 2];
            int i = 0;
            while (i < frontUpper.Length) {
                frontOutline[i] = frontUpper[i];
                frontOutline[frontOutline.Length - 1 - i] = frontLower[i];
                i++;
            }
            GraphicsPath frontPath = new GraphicsPath();
            frontPath.AddPolygon(frontOutline);
            style.Fill(frontPath);
            point.GetRenderer().Fill(frontPath);
            return;
        }
        if (rotation <= 270) {
            PointF[] backOutline = new PointF[backUpper.Length * 2];
            int j = 0;
            while (j < backUpper.Length) {
                backOutline[j] = backUpper[j];
                backOutline[backOutline.Length - 1 - j] = backLower[j];
                j++;
            }
            GraphicsPath backPath = new GraphicsPath();
            backPath.AddPolygon(backOutline);
            style.Fill(backPath);
            point.GetRenderer().Fill(backPath);
        }
    }

    /// <summary>
    /// Returns two corner points from ChartLayout2.GetCornerPoint, using corner indices 1 and 2
    /// when position is past the plot-area centre and 0 and 3 otherwise. The extent is twice the
    /// distance from the centre. For example, a centre of 100 and a position of 130 give an extent
    /// of 60 and corners 1 and 2. A position of 70 gives the same extent with corners 0 and 3.
    /// </summary>
    private static PointF[] ComputeControlPoints(ChartModel model, float position, float depth, float offset, RenderContext3 context) {
        PointF[] points = new PointF[2];
        float center = model.GetPlotArea().GetCenter();
        // A position exactly at the centre takes the else branch, giving an extent of 0 and
        // corners 0 and 3.
        if (position > center) {
            float extent = 2f * (position - center);
            points[0] = ChartLayout2.GetCornerPoint(model, offset, extent, depth, 1);
            points[1] = ChartLayout2.GetCornerPoint(model, offset, extent, depth, 2);
        } else {
            float extent = 2f * (center - position);
            points[0] = ChartLayout2.GetCornerPoint(model, offset, extent, depth, 0);
            points[1] = ChartLayout2.GetCornerPoint(model, offset, extent, depth, 3);
        }
        return points;
    }
}
