/*
 * Builds the outline of an isosceles triangle whose apex sits at the horizontal midpoint of its
 * box. Rect supplies only width and height; the vertices are placed from OriginLeft and OriginTop.
 * FlipModes 1 and 4 point the apex up and 2 and 3 point it down; any other value leaves all three
 * points at (0,0).
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// 三角形，等腰
/// </summary>
internal class Triangle2 : ShapeRenderer3
{
    internal Triangle2(RenderContext2 super, float x, float y, ShapeStyle shapetype)
        : base(super, x, y, shapetype)
    {
    }


    internal override GraphicsPath GetPath(RectangleF rect)
    {
        GraphicsPath geometryPath = new GraphicsPath();
        PointF[] points = new PointF[3];
        // The apex lies half the width in from OriginLeft, whichever way it points.
        float MidpointX = rect.Width / 2.0f;
        switch (Shape.FlipMode)
        {
            case 1:
            case 4:
                // Apex at top centre, base along the bottom edge from right to left.
                points[0] = new PointF(MidpointX + OriginLeft, OriginTop);
                points[1] = new PointF(rect.Width + OriginLeft, rect.Height + OriginTop);
                points[2] = new PointF(OriginLeft, rect.Height + OriginTop);
                break;
            case 2:
            case 3:
                // Base along the top edge, apex at bottom centre.
                points[0] = new PointF(OriginLeft, OriginTop);
                points[1] = new PointF(rect.Width + OriginLeft, OriginTop);
                points[2] = new PointF(MidpointX + OriginLeft, rect.Height + OriginTop);
                break;
        }
        // Three explicit edges, then CloseFigure, so the outline ends where it began.
        geometryPath.AddLine(points[0], points[1]);
        geometryPath.AddLine(points[1], points[2]);
        geometryPath.AddLine(points[2], points[0]);
        geometryPath.CloseFigure();
        return geometryPath;
    }
}
