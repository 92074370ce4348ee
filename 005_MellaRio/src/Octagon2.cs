/*
 * Builds the outline of an octagon that fits its rectangle by cutting the same distance d off each
 * corner along both axes. d comes from the first shape adjustment as a fraction of 21600 of the
 * shorter side, or is 30% of the shorter side if there is none. Rect supplies only the size;
 * vertices are placed from OriginLeft and OriginTop.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class Octagon2 : ShapeRenderer3
{
    internal Octagon2(RenderContext2 super, float x, float y, ShapeStyle shapetype)
        : base(super, x, y, shapetype)
    {
    }


    internal override GraphicsPath GetPath(RectangleF rect)
    {
        GraphicsPath path = new GraphicsPath();
        float d;
        if (Shape.ShapeProperties.ShapeAdjustments.Count > 0)
        {
            // Example: a 100 x 60 rect with adjustment value 5400 gives d = 60 * 5400 / 21600 =
            // 15.
            d = Math.Min(rect.Width, rect.Height) * (System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetValue()) / 21600.0f);
        }
        else
        {
            d = Math.Min(rect.Width, rect.Height) * 0.3f;
        }
        // A zero or negative cut has no corners to cut, so a plain rectangle is returned; it is
        // placed at rect's own X and Y rather than at the origin fields.
        if (d <= 0) { path.AddRectangle(rect); path.CloseFigure(); return path; }

        PointF[] points = new PointF[8];
        // Vertices run clockwise from the left end of the top edge, two per side, each d in from
        // the corner it flanks.
        points[0] = new PointF(d + OriginLeft, OriginTop);
        points[1] = new PointF(rect.Width - d + OriginLeft, OriginTop);
        points[2] = new PointF(rect.Width + OriginLeft, d + OriginTop);
        points[3] = new PointF(rect.Width + OriginLeft, rect.Height - d + OriginTop);
        points[4] = new PointF(rect.Width - d + OriginLeft, rect.Height + OriginTop);
        points[5] = new PointF(d + OriginLeft, rect.Height + OriginTop);
        points[6] = new PointF(OriginLeft, rect.Height - d + OriginTop);
        points[7] = new PointF(OriginLeft, d + OriginTop);
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[7]);
        path.AddLine(points[7], points[0]);
        path.CloseFigure();
        return path;
    }
}
