/*
 * Draws a three-dimensional cylinder on the render context. DrawCylinder samples a top ring and a
 * bottom ring at every whole degree through GetCornerPoint and stores the points in two Hashtables
 * keyed 0..360, with the bottom ring shifted by depth. DrawCylinderBody reads those tables
 * directly. It fills the side wall as shaded strips, fills and outlines one cap, chosen by the
 * signs of elevation and depth, and then draws the silhouette lines. GetEllipsePoint computes a
 * single ring point using the same side and selector rule.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayoutHelper {
    /// <summary>
    /// Builds the two rings for one cylinder and passes them to DrawCylinderBody. radiusY sets each
    /// ring's vertical half-extent, and topScale and bottomScale resize each ring separately. depth
    /// is added to the Y of every bottom point.
    /// </summary>
    private static void DrawCylinder(RenderContext context, DataPoint3 point, ChartModel model, float left, float width, float radiusY, float offset, float depth, float bottomScale, float topScale) {
        float centerX = model.GetCenterPoint().GetX();
        point.GetParent().GetModel();
        Hashtable topPoints = new Hashtable();
        Hashtable bottomPoints = new Hashtable();
        // middle is the horizontal centre of the cylinder, and each ring's X is measured from it.
        float middle = left + width / 2f;
        // Each degree from 0 to 180 fills two keys, degree and 360 - degree, so half a turn covers
        // the whole 0..360 range. The ContainsKey guards matter at 0, which fills keys 0 and 360,
        // and at 180, where both keys are 180 and only the first point is kept, leaving 361
        // entries.
        for (int degree = 0; degree <= 180; degree++) {
            double angle = degree * 3.141592653589793 / 180d;
            // sin is non-negative over 0..180, so both mirrored keys share this height;
            // GetCornerPoint's selector argument tells them apart.
            float height = (float)(radiusY * Math.Sin(angle));
            float x = (float)(middle + width * topScale / 2f * Math.Cos(angle));
            float size;
            // size is twice the horizontal distance from the model centre. The selector depends on
            // which side of centerX the point lies: 1 and 2 on the right, 0 and 3 on the left,
            // with 1 or 0 used for the 360 - degree key. Example: centerX 100 and x 130 give size
            // 60 with selectors 1 and 2.
            if (x > centerX) {
                size = 2f * (x - centerX);
                if (!topPoints.ContainsKey(360 - degree)) {
                    topPoints.Add(360 - degree, GetCornerPoint(model, offset, size, height * topScale, 1));
                }
                if (!topPoints.ContainsKey(degree)) {
                    topPoints.Add(degree, GetCornerPoint(model, offset, size, height * topScale, 2));
                }
            } else {
                size = 2f * (centerX - x);
                if (!topPoints.ContainsKey(360 - degree)) {
                    topPoints.Add(360 - degree, GetCornerPoint(model, offset, size, height * topScale, 0));
                }
                if (!topPoints.ContainsKey(degree)) {
                    topPoints.Add(degree, GetCornerPoint(model, offset, size, height * topScale, 3));
                }
            }
            // The bottom ring is sampled the same way, with bottomScale applied to both its width
            // and its height.
            x = (float)(middle + width * bottomScale / 2f * Math.Cos(angle));
            if (x > centerX) {
                size = 2f * (x - centerX);
                if (!bottomPoints.ContainsKey(360 - degree)) {
                    PointF pointF = GetCornerPoint(model, offset, size, height * bottomScale, 1);
                    // Shifting by depth moves the bottom ring off the top ring; the band between
                    // the two rings becomes the side wall.
                    pointF.Y += depth;
                    bottomPoints.Add(360 - degree, pointF);
                }
                if (!bottomPoints.ContainsKey(degree)) {
                    PointF pointF2 = GetCornerPoint(model, offset, size, height * bottomScale, 2);
                    pointF2.Y += depth;
                    bottomPoints.Add(degree, pointF2);
                }
            } else {
                size = 2f * (centerX - x);
                if (!bottomPoints.ContainsKey(360 - degree)) {
                    PointF pointF3 = GetCornerPoint(model, offset, size, height * bottomScale, 0);
                    pointF3.Y += depth;
                    bottomPoints.Add(360 - degree, pointF3);
                }
                if (!bottomPoints.ContainsKey(degree)) {
                    PointF pointF4 = GetCornerPoint(model, offset, size, height * bottomScale, 3);
                    pointF4.Y += depth;
                    bottomPoints.Add(degree, pointF4);
                }
            }
        }
        DrawCylinderBody(context, point, topPoints, bottomPoints, depth);
    }

    /// <summary>
    /// Returns one ring point for any degrees value. Degrees in 180..360 take the selectors that
    /// DrawCylinder gives the 360 - degree keys. halfHeight is overwritten from width, so the
    /// vertical extent follows width / 2 scaled by topScale. Example: degrees 270 gives halfHeight
    /// -width/2 and x close to middle.
    /// </summary>
    private static PointF GetEllipsePoint(RenderContext context, DataPoint3 point, ChartModel model, float left, float width, float halfHeight, float offset, float depth, float bottomScale, float topScale, double degrees) {
        float centerX = model.GetCenterPoint().GetX();
        float middle = left + width / 2f;
        double angle = degrees * 3.141592653589793 / 180d;
        halfHeight = (float)(width / 2f * Math.Sin(angle));
        float x = (float)(middle + width / 2f * Math.Cos(angle));
        float size;
        if (x > centerX) {
            size = 2f * (x - centerX);
            if (degrees >= 180d && degrees <= 360d) {
                return GetCornerPoint(model, offset, size, halfHeight * topScale, 1);
            }
            return GetCornerPoint(model, offset, size, halfHeight * topScale, 2);
        }
        size = 2f * (centerX - x);
        if (degrees >= 180d && degrees <= 360d) {
            return GetCornerPoint(model, offset, size, halfHeight * topScale, 0);
        }
        return GetCornerPoint(model, offset, size, halfHeight * topScale, 3);
    }

    /// <summary>
    /// Paints a cylinder from two rings keyed 0..360. It draws the side wall first, only when depth
    /// is non-zero, then one filled and outlined cap, then the silhouette lines. GetArcEnds
    /// supplies each ring's visible arc end points and the degree range that DrawArcEdge uses.
    /// </summary>
    private static void DrawCylinderBody(RenderContext context, DataPoint3 point, Hashtable topPoints, Hashtable bottomPoints, float depth) {
        point.GetParent().GetModel();
        ChartModel model = point.GetChartModel();
        BrushPalette palette = point.GetPalette();
        int rotation = model.GetRotation();
        PointF topEnd;
        PointF topStart;
        int arcFrom;
        int arcTo;
        PointF bottomEnd;
        PointF bottomStart;
        int bottomFrom;
        int bottomTo;
        GetArcEnds(topPoints, out topEnd, out topStart, out arcFrom, out arcTo);
        GetArcEnds(bottomPoints, out bottomEnd, out bottomStart, out bottomFrom, out bottomTo);
        // Walks from 180 + rotation to 360 + rotation in strips of 7.5 degrees. Each strip is
        // filled as a quadrilateral between the rings with its own shade, and the caps are painted
        // after the strips.
        if (depth != 0f) {
            int start = 180;
            int end = 360;
            float shade = 0.5f;
            float baseStep = 7.5f;
            float current = start + rotation;
            while (current <= end + rotation) {
                // Keys are whole degrees, so the fractional current is truncated and wrapped; for
                // example, current 397.5 reads key 37.
                int index = (int)(current % 360f);
                PointF segmentTop = (PointF)topPoints[index];
                PointF segmentBottom = (PointF)bottomPoints[index];
                // The first strip starts at the exact arc start points from GetArcEnds, not at a
                // sampled degree.
                if (current == start + rotation) {
                    segmentTop = topStart;
                    segmentBottom = bottomStart;
                }
                float relative = current - start;
                float step = baseStep;
                // At these relative angles the strip widens to 15 degrees. The optional angles
                // depend on the rotation band and match the turning points of the shading ramps
                // below.
                if ((relative == 45f && rotation <= 30)
                    || (relative == 135f && rotation > 30)
                    || relative == 90f
                    || relative == 180f
                    || (relative == 225f && rotation > 120)
                    || relative == 270f
                    || (relative == 315f && rotation > 210)
                    || relative == 360f
                    || (relative == 405f && rotation > 300)
                    || relative == 450f) {
                    step = 2f * baseStep;
                }
                if (current == start + rotation) {
                    // The first step snaps current onto a multiple of 7.5. With rotation 10,
                    // current starts at 190, the step is 7.5 - 2.5 = 5, and the next strip starts
                    // at 195.
                    step = baseStep - rotation % baseStep;
                }
                int nextIndex;
                // A step that would pass the arc end is clamped to the end key, and a strip that
                // reaches the end closes on the exact end points from GetArcEnds.
                if (current + step > end + rotation) {
                    nextIndex = (end + rotation) % 360;
                } else {
                    nextIndex = (int)((current + step) % 360f);
                }
                PointF nextTop = (PointF)topPoints[nextIndex];
                PointF nextBottom = (PointF)bottomPoints[nextIndex];
                if (current + step >= end + rotation) {
                    nextTop = topEnd;
                    nextBottom = bottomEnd;
                }
                GraphicsPath segment = new GraphicsPath();
                segment.AddLine(segmentTop, nextTop);
                segment.AddLine(nextTop, nextBottom);
                segment.AddLine(nextBottom, segmentBottom);
                segment.AddLine(segmentBottom, segmentTop);
                // Shade rises linearly to a peak and then falls, and the 90-degree rotation band
                // decides where the peak lies. With rotation 0, relative 0 gives 0.75, relative 45
                // gives 1.0 and relative 180 gives 0.625. A rotation outside 0..360 reuses the
                // previous strip's shade, which is 0.5 for the first strip.
                if (rotation >= 0 && rotation <= 360) {
                    if (rotation <= 30) {
                        if (relative < 45f) {
                            shade = 0.75f + 0.5f * (relative / 90f);
                        } else {
                            shade = 1.125f - 0.5f * (relative / 180f);
                        }
                    } else if (rotation <= 120) {
                        if (relative < 135f) {
                            shade = 0.625f + 0.5f * (relative / 180f);
                        } else {
                            shade = 1.375f - 0.5f * (relative / 180f);
                        }
                    } else if (rotation <= 210) {
                        if (relative < 225f) {
                            shade = 0.625f + 0.5f * ((relative - 90f) / 180f);
                        } else {
                            shade = 1.375f - 0.5f * ((relative - 90f) / 180f);
                        }
                    } else if (rotation <= 300) {
                        if (relative < 315f) {
                            shade = 0.625f + 0.5f * ((relative - 180f) / 180f);
                        } else {
                            shade = 1.375f - 0.5f * ((relative - 180f) / 180f);
                        }
                    } else {
                        if (relative < 405f) {
                            shade = 0.625f + 0.5f * ((relative - 270f) / 180f);
                        } else {
                            shade = 1.375f - 0.5f * ((relative - 270f) / 180f);
                        }
                    }
                }
                // A shade of exactly 1 becomes about 0.9889 (1 - 1/90) before the brush is built.
                if (shade == 1f) {
                    shade -= 0.011111111f;
                }
                using (Brush brush = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(segment), shade)) {
                    context.FillPath(brush, segment);
                }
                // Together these two additions advance current by step.
                current += step - baseStep;
                current += baseStep;
            }
        }
        // The pen is disposed in the finally block on every exit path.
        Pen pen = StrokeDrawer.CreatePen(point.GetStroke());
        try {
            GraphicsPath topPath = new GraphicsPath();
            GraphicsPath bottomPath = new GraphicsPath();
            // Both arrays are sized from topPoints and filled by keys 0..360 in order, so each
            // table must hold exactly those 361 keys. A missing key yields null, and the PointF
            // cast then throws.
            PointF[] topCurve = new PointF[topPoints.Count];
            PointF[] bottomCurve = new PointF[topPoints.Count];
            for (int i = 0; i <= 360; i++) {
                topCurve[i] = (PointF)topPoints[i];
                bottomCurve[i] = (PointF)bottomPoints[i];
            }
            topPath.AddCurve(topCurve);
            bottomPath.AddCurve(bottomCurve);
            // With positive elevation, negative depth fills the bottom ring at shade 0.7 and
            // outlines the top ring's arc, while positive depth fills the top ring at shade 0.
            // Zero depth fills only the top ring at 0.7. The brush bounds always come from
            // bottomPath, even when topPath is filled.
            if (model.GetElevation() > 0) {
                if (depth < 0f) {
                    using (Brush brush = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(bottomPath), 0.7f)) {
                        context.FillPath(brush, bottomPath);
                    }
                    context.DrawPath(pen, bottomPath);
                    DrawArcEdge(context, arcFrom, arcTo, topPoints, pen);
                } else if (depth > 0f) {
                    using (Brush brush = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(bottomPath), 0f)) {
                        context.FillPath(brush, topPath);
                    }
                    context.DrawPath(pen, topPath);
                    DrawArcEdge(context, arcFrom, arcTo, bottomPoints, pen);
                } else {
                    using (Brush brush = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(bottomPath), 0.7f)) {
                        context.FillPath(brush, topPath);
                    }
                    context.DrawPath(pen, topPath);
                }
            } else if (model.GetElevation() >= 0) {
                context.DrawLine(pen, topStart.X, topStart.Y, topEnd.X, topEnd.Y);
                context.DrawLine(pen, bottomStart.X, bottomStart.Y, bottomEnd.X, bottomEnd.Y);
            } else {
                if (depth < 0f) {
                    using (Brush brush = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(bottomPath), 0f)) {
                        context.FillPath(brush, topPath);
                    }
                    context.DrawPath(pen, topPath);
                    DrawArcEdge(context, arcFrom, arcTo, bottomPoints, pen);
                } else if (depth > 0f) {
                    using (Brush brush = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(bottomPath), 0.7f)) {
                        context.FillPath(brush, bottomPath);
                    }
                    context.DrawPath(pen, bottomPath);
                    DrawArcEdge(context, arcFrom, arcTo, topPoints, pen);
                } else {
                    using (Brush brush = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(bottomPath), 0f)) {
                        context.FillPath(brush, topPath);
                    }
                    context.DrawPath(pen, topPath);
                }
            }
            // A non-zero depth gets two lines joining the matching arc ends of the top and bottom
            // rings, which close the wall's sides.
            if (depth != 0f) {
                context.DrawLine(pen, topStart.X, topStart.Y, bottomStart.X, bottomStart.Y);
                context.DrawLine(pen, topEnd.X, topEnd.Y, bottomEnd.X, bottomEnd.Y);
            }
        } finally {
            if (pen != null) {
                pen.Dispose();
            }
        }
    }
}
