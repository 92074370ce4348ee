/*
 * Renders 3D markers for chart data points through a RenderContext3, using the chart model's
 * rotation and elevation to pick which faces are filled. DrawSphereFaces takes projected corners,
 * strokes the edges, fills two faces chosen by rotation and then a cap chosen by elevation; a
 * marker with zero depth gets only one shaded quad. DrawSphereRings samples half-circles at
 * one-degree steps into two Hashtables keyed by degree and hands them to DrawRings.
 * ComputeSpherePoint rebuilds a single upper-ring point with the same height formula and corner
 * choice. Both ring methods map points through GetCornerPoint with a distance measured from the
 * plot area's vertical center.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Collections;

internal partial struct ChartLayout2
{
    /// <summary>
    /// Draws the edges of a box marker, shades the two side faces that face the viewer
    /// and fills the cap chosen by the chart's elevation.
    /// </summary>
    private static void DrawSphereFaces(RenderContext3 context, ChartModel model, DataPoint point, PointF[] points, float depth)
    {
        // Points holds four front corners (0-3) and, when depth is non-zero, four back corners
        // (4-7) in matching order, so index k+4 lies behind index k; a flat marker needs only the
        // first four.
        PathStyle style = point.GetFillStyle();
        GraphicsPath outline = new GraphicsPath();
        outline.AddPolygon(points);
        // The outline path is built only so the line style can produce a pen for the marker's
        // shape.
        Pen pen = point.GetLineStyle().GetPen(outline);
        context.DrawLine(pen, points[0], points[1]);
        context.DrawLine(pen, points[1], points[2]);
        context.DrawLine(pen, points[2], points[3]);
        context.DrawLine(pen, points[0], points[3]);

        if (depth != 0f)
        {
            context.DrawLine(pen, points[4], points[5]);
            context.DrawLine(pen, points[5], points[6]);
            context.DrawLine(pen, points[6], points[7]);
            context.DrawLine(pen, points[4], points[7]);
            context.DrawLine(pen, points[0], points[4]);
            context.DrawLine(pen, points[1], points[5]);
            context.DrawLine(pen, points[2], points[6]);
            context.DrawLine(pen, points[3], points[7]);
        }

        // A flat marker gets one filled quad, shaded 1/3 for zero or negative elevation and 2/3
        // for positive, whose outline goes to the line style before returning ahead of the
        // rotation logic.
        if (depth == 0f)
        {
            GraphicsPath face = new GraphicsPath();
            face.AddPolygon(new PointF[] { points[0], points[1], points[2], points[3] });
            if (model.GetElevation() <= 0)
            {
                style.FillPath(face, 0.33333334f);
            }
            else
            {
                style.FillPath(face, 0.6666667f);
            }
            point.GetLineStyle().AddPath(face);
            return;
        }

        // Rotation is split into 45-degree sectors, each choosing a face filled at full brush
        // strength and a neighbouring face at half strength. For example rotation 100 falls in the
        // 90–135 sector, so 1-2-6-5 is the main face and 2-3-7-6 the side face. Rotation 0 and 360
        // share the first sector, and a value above 360 matches no sector, so no faces are filled.
        int rotation = model.GetRotation();
        PointF[] mainFace = null;
        PointF[] sideFace = null;
        if (rotation <= 45 || rotation == 360)
        {
            // The shift is parsed from the string returned by TextLineFormatCollection.b and moves
            // the side face's two inner corners left; only this sector applies it.
            float shift = float.Parse(TextLineFormatCollection.b("", 5));
            mainFace = new PointF[] { points[0], points[1], points[5], points[4] };
            sideFace = new PointF[] { new PointF(points[1].X - shift, points[1].Y), points[2], points[6], new PointF(points[5].X - shift, points[5].Y) };
        }
        else if (rotation <= 90)
        {
            mainFace = new PointF[] { points[1], points[2], points[6], points[5] };
            sideFace = new PointF[] { points[0], points[1], points[5], points[4] };
        }
        else if (rotation <= 135)
        {
            mainFace = new PointF[] { points[1], points[2], points[6], points[5] };
            sideFace = new PointF[] { points[2], points[3], points[7], points[6] };
        }
        else if (rotation <= 180)
        {
            mainFace = new PointF[] { points[2], points[3], points[7], points[6] };
            sideFace = new PointF[] { points[1], points[2], points[6], points[5] };
        }
        else if (rotation <= 225)
        {
            mainFace = new PointF[] { points[2], points[3], points[7], points[6] };
            sideFace = new PointF[] { points[3], points[0], points[4], points[7] };
        }
        else if (rotation <= 270)
        {
            mainFace = new PointF[] { points[3], points[0], points[4], points[7] };
            sideFace = new PointF[] { points[2], points[3], points[7], points[6] };
        }
        else if (rotation <= 315)
        {
            mainFace = new PointF[] { points[3], points[0], points[4], points[7] };
            sideFace = new PointF[] { points[0], points[1], points[5], points[4] };
        }
        else if (rotation < 360)
        {
            mainFace = new PointF[] { points[0], points[1], points[5], points[4] };
            sideFace = new PointF[] { points[3], points[0], points[4], points[7] };
        }

        // Both faces are filled before either outline is drawn, so the second fill cannot paint
        // over the first face's edge.
        if (mainFace != null)
        {
            GraphicsPath mainPath = new GraphicsPath();
            mainPath.AddPolygon(mainFace);
            Brush mainBrush = style.GetBrush(mainPath);
            context.FillPath(mainBrush, mainPath);
            GraphicsPath sidePath = new GraphicsPath();
            sidePath.AddPolygon(sideFace);
            Brush sideBrush = style.GetBrush(sidePath, 0.5f);
            context.FillPath(sideBrush, sidePath);
            context.DrawPath(pen, mainPath);
            context.DrawPath(pen, sidePath);
        }

        // Zero elevation fills no cap.
        int elevation = model.GetElevation();
        if (elevation == 0)
        {
            return;
        }

        // The cap reuses the flat-case shades. Elevation and depth signs together choose it:
        // elevation 20 with depth 5 gives true and fills front quad 0-3, while elevation 20 with
        // depth -5 gives false and fills back quad 4-7.
        float shade = elevation > 0 ? 0.6666667f : 0.33333334f;
        bool frontCap = (elevation > 0) == (depth > 0f);
        GraphicsPath cap = new GraphicsPath();
        if (frontCap)
        {
            cap.AddPolygon(new PointF[] { points[0], points[1], points[2], points[3] });
        }
        else
        {
            cap.AddPolygon(new PointF[] { points[4], points[5], points[6], points[7] });
        }
        style.FillPath(cap, shade);
        // The cap outline is handed to the line style rather than stroked here.
        point.GetLineStyle().AddPath(cap);
    }

    /// <summary>
    /// Collects the upper and lower ring points of a sphere marker and draws the rings.
    /// </summary>
    private static void DrawSphereRings(RenderContext3 context, DataPoint point, ChartModel model, float top, float height, float radius, float angle, float offset, float lowerScale, float upperScale)
    {
        // The distance passed to GetCornerPoint is twice the vertical gap between a ring point and
        // this center; points at or above it (y <= centerY) use corner codes 0 and 3, points below
        // use 1 and 2.
        float centerY = model.GetPlotArea().GetCenterY();
        // Keys are whole degrees 0–360: step i fills key i (corner 3 or 2) and its mirror 360 - i
        // (corner 0 or 1) with the same x, so a half-circle sweep yields a full ring.
        Hashtable upperPoints = new Hashtable();
        Hashtable lowerPoints = new Hashtable();
        float middle = top + height / 2f;
        // The ContainsKey guards prevent a duplicate-key exception: at i = 180 the mirror key 360
        // - 180 = 180 is added first and key i is skipped, leaving 361 entries per table.
        for (int i = 0; i <= 180; i++)
        {
            double radians = i * Math.PI / 180d;
            float x = (float)(radius * Math.Sin(radians));
            // upperScale stretches both the vertical half-axis and x for the upper ring, as
            // lowerScale does for the lower one.
            float y = (float)(middle + height * upperScale / 2f * Math.Cos(radians));
            float distance;
            if (y <= centerY)
            {
                distance = 2f * (centerY - y);
                if (!upperPoints.ContainsKey(360 - i))
                {
                    upperPoints.Add(360 - i, GetCornerPoint(model, angle, distance, x * upperScale, 0));
                }
                if (!upperPoints.ContainsKey(i))
                {
                    upperPoints.Add(i, GetCornerPoint(model, angle, distance, x * upperScale, 3));
                }
            }
            else
            {
                distance = 2f * (y - centerY);
                if (!upperPoints.ContainsKey(360 - i))
                {
                    upperPoints.Add(360 - i, GetCornerPoint(model, angle, distance, x * upperScale, 1));
                }
                if (!upperPoints.ContainsKey(i))
                {
                    upperPoints.Add(i, GetCornerPoint(model, angle, distance, x * upperScale, 2));
                }
            }

            // The lower ring reuses the same angle with its own scale, and each projected point is
            // then moved down by offset.
            y = (float)(middle + height * lowerScale / 2f * Math.Cos(radians));
            if (y <= centerY)
            {
                distance = 2f * (centerY - y);
                if (!lowerPoints.ContainsKey(360 - i))
                {
                    PointF corner = GetCornerPoint(model, angle, distance, x * lowerScale, 0);
                    corner.Y += offset;
                    lowerPoints.Add(360 - i, corner);
                }
                if (!lowerPoints.ContainsKey(i))
                {
                    PointF corner = GetCornerPoint(model, angle, distance, x * lowerScale, 3);
                    corner.Y += offset;
                    lowerPoints.Add(i, corner);
                }
            }
            else
            {
                distance = 2f * (y - centerY);
                if (!lowerPoints.ContainsKey(360 - i))
                {
                    PointF corner = GetCornerPoint(model, angle, distance, x * lowerScale, 1);
                    corner.Y += offset;
                    lowerPoints.Add(360 - i, corner);
                }
                if (!lowerPoints.ContainsKey(i))
                {
                    PointF corner = GetCornerPoint(model, angle, distance, x * lowerScale, 2);
                    corner.Y += offset;
                    lowerPoints.Add(i, corner);
                }
            }
        }
        DrawRings(context, point, upperPoints, lowerPoints, offset);
    }

    /// <summary>
    /// Returns the point on the upper ring of a sphere marker at the given angle in degrees.
    /// </summary>
    private static PointF ComputeSpherePoint(RenderContext3 context, DataPoint point, ChartModel model, float top, float height, float radius, float angle, float offset, float lowerScale, float upperScale, double degrees)
    {
        // Follows one step of DrawSphereRings for the upper ring; for degrees below 180 the result
        // equals the upper-ring entry stored under that key.
        float centerY = model.GetPlotArea().GetCenterY();
        float middle = top + height / 2f;
        double radians = degrees * Math.PI / 180d;
        // Radius is overwritten with the sine-scaled half-width before upperScale is applied.
        radius = (float)(radius * Math.Sin(radians));
        float y = (float)(middle + height * upperScale / 2f * Math.Cos(radians));
        // Degrees 180 through 360 take corner 0 or 1, like the mirror keys 360 - i in
        // DrawSphereRings, and lower degrees take 3 or 2; for example 90 above the center gives
        // corner 3 and 270 gives corner 0.
        bool farSide = degrees >= 180d && degrees <= 360d;
        if (y <= centerY)
        {
            float distance = 2f * (centerY - y);
            return GetCornerPoint(model, angle, distance, radius * upperScale, farSide ? 0 : 3);
        }
        float lowerDistance = 2f * (y - centerY);
        return GetCornerPoint(model, angle, lowerDistance, radius * upperScale, farSide ? 1 : 2);
    }
}
