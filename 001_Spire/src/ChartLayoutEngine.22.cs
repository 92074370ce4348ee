/*
 * Draws one data point as an eight-cornered box, and builds the outline points that DrawCurves
 * receives. DrawSlice3D first outlines the box edges, then fills two side faces chosen by
 * model.ajov(), then one end face chosen by GetRotationX() and the sign of depth, each fill before
 * its outline. LayoutPieLabels samples whole degrees into two Hashtables, the second offset in Y
 * by depth, and passes both to DrawCurves. ComputeArcPoint applies the same baseline and
 * corner-code rules to a single angle.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;

internal partial struct ChartLayoutEngine
{
    /// <summary>
    /// When depth is non-zero, corners must hold at least eight points, and corners[i] is joined to
    /// corners[i + 4]. When depth is zero, only corners 0 to 3 are read. One fill and one pen serve
    /// every face, so faces differ only by the third argument passed to BrushFactory.ahyg.
    /// </summary>
    private static void DrawSlice3D(RenderContext3 renderer, ChartModel2 model, DataPoint2 point, PointF[] corners, float depth)
    {
        ChartFill fill = point.ajud();
        Pen pen = PenFactory.amig(point.ajue());
        // These four segments outline the quad of corners 0 to 3 and are drawn in both the flat
        // and the deep case.
        renderer.ajuz(pen, corners[0], corners[1]);
        renderer.ajuz(pen, corners[1], corners[2]);
        renderer.ajuz(pen, corners[2], corners[3]);
        renderer.ajuz(pen, corners[0], corners[3]);

        // An exact zero depth leaves a single quad, so it is filled and outlined here, and the
        // method returns before any index above 3 is read.
        if (depth == 0)
        {
            GraphicsPath flat = new GraphicsPath();
            flat.AddPolygon(new PointF[4] { corners[0], corners[1], corners[2], corners[3] });
            Brush flatBrush;
            // The factor follows the sign of GetRotationX(): zero or below uses 0, above zero uses
            // 2/3. The end caps below use these same two values, 0 for quad 0 to 3 and 2/3 for
            // quad 4 to 7.
            if (model.GetRotationX() <= 0)
            {
                flatBrush = BrushFactory.ahyg(fill, PathConverter.amfa(flat), 0f);
            }
            else
            {
                flatBrush = BrushFactory.ahyg(fill, PathConverter.amfa(flat), 2f / 3f);
            }
            // Filling before outlining keeps the outline visible over the fill.
            renderer.ajuz(flatBrush, flat);
            renderer.ajuz(pen, flat);
            return;
        }

        // This adds the quad of corners 4 to 7 and the four edges corners[i] to corners[i + 4].
        // All twelve edges are drawn before any face is filled, so later fills paint over these
        // edges where they overlap.
        renderer.ajuz(pen, corners[4], corners[5]);
        renderer.ajuz(pen, corners[5], corners[6]);
        renderer.ajuz(pen, corners[6], corners[7]);
        renderer.ajuz(pen, corners[4], corners[7]);
        renderer.ajuz(pen, corners[0], corners[4]);
        renderer.ajuz(pen, corners[1], corners[5]);
        renderer.ajuz(pen, corners[2], corners[6]);
        renderer.ajuz(pen, corners[3], corners[7]);

        // Each 45-unit band of model.ajov() fills two side faces: the first with ahyg's default,
        // the second with 0.5. Both are then outlined. The default face per band, from the first
        // band up, is 0-1-5-4, 1-2-6-5, 1-2-6-5, 2-3-7-6, 2-3-7-6, 3-0-4-7, 3-0-4-7, 0-1-5-4. Any
        // value at or below 45, including negatives, and exactly 360 take this first band. A value
        // above 360 matches no band, so no side face is filled.
        if (model.ajov() <= 45 || model.ajov() == 360)
        {
            GraphicsPath gp = new GraphicsPath();
            gp.AddPolygon(new PointF[4] { corners[0], corners[1], corners[5], corners[4] });
            Brush brush1 = BrushFactory.ahyg(fill, PathConverter.amfa(gp));
            renderer.ajuz(brush1, gp);
            GraphicsPath gp2 = new GraphicsPath();
            gp2.AddPolygon(new PointF[4] { corners[1], corners[2], corners[6], corners[5] });
            Brush brush2 = BrushFactory.ahyg(fill, PathConverter.amfa(gp2), 0.5f);
            renderer.ajuz(brush2, gp2);
            renderer.ajuz(pen, gp);
            renderer.ajuz(pen, gp2);
        }
        else if (model.ajov() <= 90)
        {
            // The same two faces as the first band are used here, with their roles swapped, so
            // 0-1-5-4 now gets the 0.5 factor.
            GraphicsPath gp = new GraphicsPath();
            gp.AddPolygon(new PointF[4] { corners[1], corners[2], corners[6], corners[5] });
            Brush brush1 = BrushFactory.ahyg(fill, PathConverter.amfa(gp));
            renderer.ajuz(brush1, gp);
            GraphicsPath gp2 = new GraphicsPath();
            gp2.AddPolygon(new PointF[4] { corners[0], corners[1], corners[5], corners[4] });
            Brush brush2 = BrushFactory.ahyg(fill, PathConverter.amfa(gp2), 0.5f);
            renderer.ajuz(brush2, gp2);
            renderer.ajuz(pen, gp);
            renderer.ajuz(pen, gp2);
        }
        else if (model.ajov() <= 135)
        {
            // Example: ajov() = 100 lands here and fills 1-2-6-5 with the default, then 2-3-7-6
            // with 0.5.
            GraphicsPath gp = new GraphicsPath();
            gp.AddPolygon(new PointF[4] { corners[1], corners[2], corners[6], corners[5] });
            Brush brush1 = BrushFactory.ahyg(fill, PathConverter.amfa(gp));
            renderer.ajuz(brush1, gp);
            GraphicsPath gp2 = new GraphicsPath();
            gp2.AddPolygon(new PointF[4] { corners[2], corners[3], corners[7], corners[6] });
            Brush brush2 = BrushFactory.ahyg(fill, PathConverter.amfa(gp2), 0.5f);
            renderer.ajuz(brush2, gp2);
            renderer.ajuz(pen, gp);
            renderer.ajuz(pen, gp2);
        }
        else if (model.ajov() <= 180)
        {
            GraphicsPath gp = new GraphicsPath();
            gp.AddPolygon(new PointF[4] { corners[2], corners[3], corners[7], corners[6] });
            Brush brush1 = BrushFactory.ahyg(fill, PathConverter.amfa(gp));
            renderer.ajuz(brush1, gp);
            GraphicsPath gp2 = new GraphicsPath();
            gp2.AddPolygon(new PointF[4] { corners[1], corners[2], corners[6], corners[5] });
            Brush brush2 = BrushFactory.ahyg(fill, PathConverter.amfa(gp2), 0.5f);
            renderer.ajuz(brush2, gp2);
            renderer.ajuz(pen, gp);
            renderer.ajuz(pen, gp2);
        }
        else if (model.ajov() <= 225)
        {
            GraphicsPath gp = new GraphicsPath();
            gp.AddPolygon(new PointF[4] { corners[2], corners[3], corners[7], corners[6] });
            Brush brush1 = BrushFactory.ahyg(fill, PathConverter.amfa(gp));
            renderer.ajuz(brush1, gp);
            GraphicsPath gp2 = new GraphicsPath();
            gp2.AddPolygon(new PointF[4] { corners[3], corners[0], corners[4], corners[7] });
            Brush brush2 = BrushFactory.ahyg(fill, PathConverter.amfa(gp2), 0.5f);
            renderer.ajuz(brush2, gp2);
            renderer.ajuz(pen, gp);
            renderer.ajuz(pen, gp2);
        }
        else if (model.ajov() <= 270)
        {
            GraphicsPath gp = new GraphicsPath();
            gp.AddPolygon(new PointF[4] { corners[3], corners[0], corners[4], corners[7] });
            Brush brush1 = BrushFactory.ahyg(fill, PathConverter.amfa(gp));
            renderer.ajuz(brush1, gp);
            GraphicsPath gp2 = new GraphicsPath();
            gp2.AddPolygon(new PointF[4] { corners[2], corners[3], corners[7], corners[6] });
            Brush brush2 = BrushFactory.ahyg(fill, PathConverter.amfa(gp2), 0.5f);
            renderer.ajuz(brush2, gp2);
            renderer.ajuz(pen, gp);
            renderer.ajuz(pen, gp2);
        }
        else if (model.ajov() <= 315)
        {
            GraphicsPath gp = new GraphicsPath();
            gp.AddPolygon(new PointF[4] { corners[3], corners[0], corners[4], corners[7] });
            Brush brush1 = BrushFactory.ahyg(fill, PathConverter.amfa(gp));
            renderer.ajuz(brush1, gp);
            GraphicsPath gp2 = new GraphicsPath();
            gp2.AddPolygon(new PointF[4] { corners[0], corners[1], corners[5], corners[4] });
            Brush brush2 = BrushFactory.ahyg(fill, PathConverter.amfa(gp2), 0.5f);
            renderer.ajuz(brush2, gp2);
            renderer.ajuz(pen, gp);
            renderer.ajuz(pen, gp2);
        }
        else if (model.ajov() < 360)
        {
            GraphicsPath gp = new GraphicsPath();
            gp.AddPolygon(new PointF[4] { corners[0], corners[1], corners[5], corners[4] });
            Brush brush1 = BrushFactory.ahyg(fill, PathConverter.amfa(gp));
            renderer.ajuz(brush1, gp);
            GraphicsPath gp2 = new GraphicsPath();
            gp2.AddPolygon(new PointF[4] { corners[3], corners[0], corners[4], corners[7] });
            Brush brush2 = BrushFactory.ahyg(fill, PathConverter.amfa(gp2), 0.5f);
            renderer.ajuz(brush2, gp2);
            renderer.ajuz(pen, gp);
            renderer.ajuz(pen, gp2);
        }

        // Zero depth has already returned, so depth <= 0 here means negative. Rotation above zero
        // with negative depth, or below zero with positive depth, fills quad 4 to 7 with 2/3. The
        // other two combinations fill quad 0 to 3 with 0. A rotation of exactly zero draws no end
        // cap.
        if (model.GetRotationX() > 0)
        {
            if (depth <= 0)
            {
                GraphicsPath top = new GraphicsPath();
                top.AddPolygon(new PointF[4] { corners[4], corners[5], corners[6], corners[7] });
                Brush topBrush = BrushFactory.ahyg(fill, PathConverter.amfa(top), 2f / 3f);
                renderer.ajuz(topBrush, top);
                renderer.ajuz(pen, top);
            }
            else
            {
                // The cap is drawn after the side faces, so it paints over them where they
                // overlap.
                GraphicsPath bottom = new GraphicsPath();
                bottom.AddPolygon(new PointF[4] { corners[0], corners[1], corners[2], corners[3] });
                Brush bottomBrush = BrushFactory.ahyg(fill, PathConverter.amfa(bottom), 0f);
                renderer.ajuz(bottomBrush, bottom);
                renderer.ajuz(pen, bottom);
            }
        }
        else if (model.GetRotationX() < 0)
        {
            if (depth <= 0)
            {
                GraphicsPath bottom = new GraphicsPath();
                bottom.AddPolygon(new PointF[4] { corners[0], corners[1], corners[2], corners[3] });
                Brush bottomBrush = BrushFactory.ahyg(fill, PathConverter.amfa(bottom), 0f);
                renderer.ajuz(bottomBrush, bottom);
                renderer.ajuz(pen, bottom);
            }
            else
            {
                GraphicsPath top = new GraphicsPath();
                top.AddPolygon(new PointF[4] { corners[4], corners[5], corners[6], corners[7] });
                Brush topBrush = BrushFactory.ahyg(fill, PathConverter.amfa(top), 2f / 3f);
                renderer.ajuz(topBrush, top);
                renderer.ajuz(pen, top);
            }
        }
    }

    /// <summary>
    /// Fills two Hashtables keyed by int degree from 0 to 360: one using topScale, and one using
    /// bottomScale with Y offset by depth. Both go to DrawCurves with depth.
    /// </summary>
    private static void LayoutPieLabels(RenderContext3 renderer, DataPoint2 point, ChartModel2 model, float left, float width, float radius, float anchor, float depth, float bottomScale, float topScale)
    {
        float baseline = model.cxr().axsp();
        // The result of this call is not kept. It runs before either table is filled.
        point.ajua().ahyj();
        Hashtable topPoints = new Hashtable();
        Hashtable bottomPoints = new Hashtable();
        // This value is combined with the cosine term below to give y, which is then compared with
        // baseline.
        float center = left + width / 2f;
        // Each pass fills keys i and 360 - i, so 181 passes cover all 361 keys. At i = 180 both
        // keys are 180. The ContainsKey checks keep the second Add from throwing, so key 180 keeps
        // the value computed for 360 - i.
        for (int i = 0; i <= 180; i++)
        {
            double angle = (double)i * Math.PI / 180.0;
            // offset is 0 at i = 0 and i = 180 and equals radius at i = 90. It is always
            // non-negative for non-negative radius.
            float offset = (float)(radius * Math.Sin(angle));
            float y = (float)(center + width * topScale / 2f * Math.Cos(angle));
            float distance;
            // distance is twice the gap between y and baseline, so it is never negative. At or
            // below baseline, key 360 - i gets code 0 and key i gets code 3; otherwise they get 1
            // and 2. Example: left 10, width 100, topScale 1, baseline 40 gives center 60. At i =
            // 0, y = 110, distance = 140, offset 0, codes 1 and 2. At i = 90, y is about 60 and
            // distance about 40.
            if (y <= baseline)
            {
                distance = 2f * (baseline - y);
                if (!topPoints.ContainsKey(360 - i))
                {
                    topPoints.Add(360 - i, GetCornerPoint(model, anchor, distance, offset * topScale, 0));
                }
                if (!topPoints.ContainsKey(i))
                {
                    topPoints.Add(i, GetCornerPoint(model, anchor, distance, offset * topScale, 3));
                }
            }
            else
            {
                distance = 2f * (y - baseline);
                if (!topPoints.ContainsKey(360 - i))
                {
                    topPoints.Add(360 - i, GetCornerPoint(model, anchor, distance, offset * topScale, 1));
                }
                if (!topPoints.ContainsKey(i))
                {
                    topPoints.Add(i, GetCornerPoint(model, anchor, distance, offset * topScale, 2));
                }
            }

            // The bottom pass reuses angle and offset but recomputes y with bottomScale. So a
            // key's corner code can differ between the two tables.
            y = (float)(center + width * bottomScale / 2f * Math.Cos(angle));
            if (y <= baseline)
            {
                distance = 2f * (baseline - y);
                if (!bottomPoints.ContainsKey(360 - i))
                {
                    PointF item = GetCornerPoint(model, anchor, distance, offset * bottomScale, 0);
                    // PointF is a struct, so the shift applies to the local copy before it is
                    // stored. Only bottom points carry the depth offset.
                    item.Y += depth;
                    bottomPoints.Add(360 - i, item);
                }
                if (!bottomPoints.ContainsKey(i))
                {
                    PointF item2 = GetCornerPoint(model, anchor, distance, offset * bottomScale, 3);
                    item2.Y += depth;
                    bottomPoints.Add(i, item2);
                }
            }
            else
            {
                distance = 2f * (y - baseline);
                if (!bottomPoints.ContainsKey(360 - i))
                {
                    PointF item3 = GetCornerPoint(model, anchor, distance, offset * bottomScale, 1);
                    item3.Y += depth;
                    bottomPoints.Add(360 - i, item3);
                }
                if (!bottomPoints.ContainsKey(i))
                {
                    PointF item4 = GetCornerPoint(model, anchor, distance, offset * bottomScale, 2);
                    item4.Y += depth;
                    bottomPoints.Add(i, item4);
                }
            }
        }

        // Each table holds 361 entries with boxed int keys 0 to 360.
        DrawCurves(renderer, point, topPoints, bottomPoints, depth);
    }

    /// <summary>
    /// Computes one point for any angle in degrees, using topScale and the same baseline and center
    /// rules as LayoutPieLabels. Degrees from 180 to 360 inclusive get code 0 or 1. Every other
    /// value, including below 0 or above 360, gets code 3 or 2.
    /// </summary>
    private static PointF ComputeArcPoint(RenderContext3 renderer, DataPoint2 point, ChartModel2 model, float left, float width, float radius, float anchor, float depth, float bottomScale, float topScale, double degrees)
    {
        float baseline = model.cxr().axsp();
        float center = left + width / 2f;
        double angle = degrees * Math.PI / 180.0;
        // The radius argument is scaled by sin(angle), as in LayoutPieLabels. For example,
        // radius 100 at 90 degrees stays 100.
        radius = (float)(radius * Math.Sin(angle));
        float y = (float)(center + width * topScale / 2f * Math.Cos(angle));
        float distance;
        // Example: degrees 270, left 10, width 100, topScale 1, baseline 40. Cos is about 0, so y
        // is about 60, above 40, giving distance about 40. Since 270 lies within 180 to 360, code
        // 1 is used. Sin 270 = -1 turns radius negative.
        if (y <= baseline)
        {
            distance = 2f * (baseline - y);
            if (degrees >= 180.0 && degrees <= 360.0)
            {
                return GetCornerPoint(model, anchor, distance, radius * topScale, 0);
            }

            return GetCornerPoint(model, anchor, distance, radius * topScale, 3);
        }

        distance = 2f * (y - baseline);
        // The 180 and 360 bounds are inclusive, so both endpoints take codes 0 and 1. Degrees 0
        // takes code 3 or 2.
        if (degrees >= 180.0 && degrees <= 360.0)
        {
            return GetCornerPoint(model, anchor, distance, radius * topScale, 1);
        }

        return GetCornerPoint(model, anchor, distance, radius * topScale, 2);
    }
}
