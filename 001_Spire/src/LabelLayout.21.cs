/*
 * Draws three-dimensional shapes for chart data points with GDI+. One shape is a shaded box built
 * from eight projected corners; the other is a pair of dial rings built from sampled half-ellipse
 * points. DrawShadedCube outlines the box, picks two side faces by the chart's rotation and one
 * cap by elevation and height, and fills each with a brush made from the point's fill.
 * DrawDialSegments samples degrees 0 to 180 and mirrors each sample to 360 minus that degree. It
 * stores an outer and an inner ring in hashtables keyed by degree and hands both to
 * DrawPolarCurve. ComputeArcPoint evaluates one outer-ring point for a single angle.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class LabelLayout {
    /// <summary>
    /// Corners 0-3 form one quad and 4-7 the other, with corner i joined to corner i+4. A zero
    /// height reads only the first four corners; any other height indexes all eight.
    /// </summary>
    private static void DrawShadedCube(RenderContext5 context, ChartData chart, DataPoint2 point, PointF[] corners, float height) {
        Angles fill = point.GetFill();
        Pen pen = Painter.CreatePen(point.GetLine());
        context.DrawLine(pen, corners[0], corners[1]);
        context.DrawLine(pen, corners[1], corners[2]);
        context.DrawLine(pen, corners[2], corners[3]);
        context.DrawLine(pen, corners[0], corners[3]);

        // With zero height the box collapses to its base quad. That quad is filled with factor 0
        // when elevation is zero or below and with 0.6666667 otherwise, and no side faces are
        // drawn.
        if (height == 0f) {
            GraphicsPath basePath = new GraphicsPath();
            basePath.AddPolygon(new PointF[] { corners[0], corners[1], corners[2], corners[3] });
            Brush baseBrush;
            if (chart.GetElevation() <= 0) {
                baseBrush = BrushFactory.CreateBrush(fill, PathHelper.GetBounds(basePath), 0f);
            } else {
                baseBrush = BrushFactory.CreateBrush(fill, PathHelper.GetBounds(basePath), 0.6666667f);
            }
            context.FillPath(baseBrush, basePath);
            context.DrawPath(pen, basePath);
            return;
        }

        context.DrawLine(pen, corners[4], corners[5]);
        context.DrawLine(pen, corners[5], corners[6]);
        context.DrawLine(pen, corners[6], corners[7]);
        context.DrawLine(pen, corners[4], corners[7]);
        context.DrawLine(pen, corners[0], corners[4]);
        context.DrawLine(pen, corners[1], corners[5]);
        context.DrawLine(pen, corners[2], corners[6]);
        context.DrawLine(pen, corners[3], corners[7]);

        // Each face pairs one edge of the first quad with the matching edge of the second; faceA,
        // for example, joins edge 0-1 to edge 4-5.
        int[] faceA = new int[] { 0, 1, 5, 4 };
        int[] faceB = new int[] { 1, 2, 6, 5 };
        int[] faceC = new int[] { 2, 3, 7, 6 };
        int[] faceD = new int[] { 3, 0, 4, 7 };

        int rotation = chart.GetRotation();
        int[] litFace = null;
        int[] shadedFace = null;
        // Each 45-degree band picks one lit face and one shaded face; rotation 100, for example,
        // gives lit faceB and shaded faceC. Negative rotations fall into the first branch. A value
        // above 360 matches no branch, so litFace stays null and no side faces are filled.
        if (rotation <= 45 || rotation == 360) {
            litFace = faceA;
            shadedFace = faceB;
        } else if (rotation <= 90) {
            litFace = faceB;
            shadedFace = faceA;
        } else if (rotation <= 135) {
            litFace = faceB;
            shadedFace = faceC;
        } else if (rotation <= 180) {
            litFace = faceC;
            shadedFace = faceB;
        } else if (rotation <= 225) {
            litFace = faceC;
            shadedFace = faceD;
        } else if (rotation <= 270) {
            litFace = faceD;
            shadedFace = faceC;
        } else if (rotation <= 315) {
            litFace = faceD;
            shadedFace = faceA;
        } else if (rotation < 360) {
            litFace = faceA;
            shadedFace = faceD;
        }

        // The lit face uses the brush without a factor and the shaded face uses 0.5. Both faces
        // are filled before either is outlined, so neither fill covers the other face's border.
        if (litFace != null) {
            GraphicsPath litPath = new GraphicsPath();
            litPath.AddPolygon(new PointF[] { corners[litFace[0]], corners[litFace[1]], corners[litFace[2]], corners[litFace[3]] });
            Brush litBrush = BrushFactory.CreateBrush(fill, PathHelper.GetBounds(litPath));
            context.FillPath(litBrush, litPath);
            GraphicsPath shadedPath = new GraphicsPath();
            shadedPath.AddPolygon(new PointF[] { corners[shadedFace[0]], corners[shadedFace[1]], corners[shadedFace[2]], corners[shadedFace[3]] });
            Brush shadedBrush = BrushFactory.CreateBrush(fill, PathHelper.GetBounds(shadedPath), 0.5f);
            context.FillPath(shadedBrush, shadedPath);
            context.DrawPath(pen, litPath);
            context.DrawPath(pen, shadedPath);
        }

        // A zero elevation skips the cap entirely.
        int elevation = chart.GetElevation();
        if (elevation == 0) {
            return;
        }

        GraphicsPath capPath = new GraphicsPath();
        Brush capBrush;
        // Only one cap is shaded. When the elevation and the height have the same sign, the quad
        // at corners 0-3 is used. Otherwise the opposite quad at corners 4-7 is used. The factor
        // follows the elevation as for a flat base: 0.6666667 above, 0 below.
        if ((elevation > 0) == (height > 0f)) {
            capPath.AddPolygon(new PointF[] { corners[0], corners[1], corners[2], corners[3] });
            capBrush = BrushFactory.CreateBrush(fill, PathHelper.GetBounds(capPath), elevation > 0 ? 0.6666667f : 0f);
        } else {
            capPath.AddPolygon(new PointF[] { corners[4], corners[5], corners[6], corners[7] });
            capBrush = BrushFactory.CreateBrush(fill, PathHelper.GetBounds(capPath), elevation > 0 ? 0.6666667f : 0f);
        }
        context.FillPath(capBrush, capPath);
        context.DrawPath(pen, capPath);
    }

    /// <summary>
    /// The point's path is reset first. Outer points are placed at top with outerScale; inner
    /// points use innerScale and are then moved down by depth.
    /// </summary>
    private static void DrawDialSegments(RenderContext5 context, DataPoint2 point, ChartData chart, float left, float width, float height, float top, float depth, float innerScale, float outerScale) {
        float centerX = chart.GetPlotArea().GetCenterX();
        point.GetPath().Reset();
        Hashtable outer = new Hashtable();
        Hashtable inner = new Hashtable();
        float middle = left + width / 2f;
        // The loop takes 181 samples. Degree 0 fills keys 0 and 360, and degree 180 yields key 180
        // twice. The ContainsKey checks stop Hashtable.Add from throwing ArgumentException on that
        // duplicate.
        for (int degree = 0; degree <= 180; degree++) {
            double angle = degree * 3.141592653589793 / 180d;
            float offsetY = (float)(height * Math.Sin(angle));
            // The value comes from middle plus half the scaled width times the cosine. With left
            // 0, width 100 and outerScale 1, degree 0 gives 50 + 50 = 100; for centerX 50 the span
            // is then 2 × 50 = 100.
            float edgeX = (float)(middle + width * outerScale / 2f * Math.Cos(angle));
            float span;
            // The corner index passed to GetCornerPoint depends on which side of the plot centre
            // the sample falls: 0 and 3 for the left side or on centre, 1 and 2 for the right.
            if (edgeX <= centerX) {
                span = 2f * (centerX - edgeX);
                if (!outer.ContainsKey(360 - degree)) {
                    outer.Add(360 - degree, GetCornerPoint(chart, top, span, offsetY * outerScale, 0));
                }
                if (!outer.ContainsKey(degree)) {
                    outer.Add(degree, GetCornerPoint(chart, top, span, offsetY * outerScale, 3));
                }
            } else {
                span = 2f * (edgeX - centerX);
                if (!outer.ContainsKey(360 - degree)) {
                    outer.Add(360 - degree, GetCornerPoint(chart, top, span, offsetY * outerScale, 1));
                }
                if (!outer.ContainsKey(degree)) {
                    outer.Add(degree, GetCornerPoint(chart, top, span, offsetY * outerScale, 2));
                }
            }

            edgeX = (float)(middle + width * innerScale / 2f * Math.Cos(angle));
            if (edgeX <= centerX) {
                span = 2f * (centerX - edgeX);
                if (!inner.ContainsKey(360 - degree)) {
                    PointF lower = GetCornerPoint(chart, top, span, offsetY * innerScale, 0);
                    // Only inner points get the depth offset, so the inner ring sits lower than
                    // the outer one.
                    lower.Y += depth;
                    inner.Add(360 - degree, lower);
                }
                if (!inner.ContainsKey(degree)) {
                    PointF upper = GetCornerPoint(chart, top, span, offsetY * innerScale, 3);
                    upper.Y += depth;
                    inner.Add(degree, upper);
                }
            } else {
                span = 2f * (edgeX - centerX);
                if (!inner.ContainsKey(360 - degree)) {
                    PointF lower = GetCornerPoint(chart, top, span, offsetY * innerScale, 1);
                    lower.Y += depth;
                    inner.Add(360 - degree, lower);
                }
                if (!inner.ContainsKey(degree)) {
                    PointF upper = GetCornerPoint(chart, top, span, offsetY * innerScale, 2);
                    upper.Y += depth;
                    inner.Add(degree, upper);
                }
            }
        }
        // Both tables are complete here, with keys 0 through 360.
        DrawPolarCurve(context, point, outer, inner, depth);
    }

    /// <summary>
    /// This uses the outer-ring formulas for an arbitrary angle in degrees and returns the point
    /// without adding anything to a table.
    /// </summary>
    private static PointF ComputeArcPoint(RenderContext5 context, DataPoint2 point, ChartData chart, float left, float width, float height, float top, float depth, float innerScale, float outerScale, double degrees) {
        float centerX = chart.GetPlotArea().GetCenterX();
        float middle = left + width / 2f;
        double angle = degrees * 3.141592653589793 / 180d;
        // Here the vertical offset uses height, as DrawDialSegments does.
        float offsetY = (float)(height * Math.Sin(angle));
        float edgeX = (float)(middle + width * outerScale / 2f * Math.Cos(angle));
        float span;
        if (edgeX <= centerX) {
            span = 2f * (centerX - edgeX);
            // Angles from 180 to 360 inclusive take corner index 0 or 1; every other value,
            // including negatives and angles above 360, takes 3 or 2.
            if (degrees >= 180d && degrees <= 360d) {
                return GetCornerPoint(chart, top, span, offsetY * outerScale, 0);
            }
            return GetCornerPoint(chart, top, span, offsetY * outerScale, 3);
        }
        span = 2f * (edgeX - centerX);
        if (degrees >= 180d && degrees <= 360d) {
            return GetCornerPoint(chart, top, span, offsetY * outerScale, 1);
        }
        return GetCornerPoint(chart, top, span, offsetY * outerScale, 2);
    }
}
