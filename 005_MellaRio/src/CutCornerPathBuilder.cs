/*
 * Returns a closed five-point polygon for the given bounds: a rectangle with one corner cut off by
 * a diagonal that runs 20% of the width and 20% of the height. The orientation selects the corner:
 * 1 cuts the top-left, 2 the bottom-left, 3 the bottom-right and 4 the top-right. The points are
 * absolute, built from bounds.X and bounds.Y rather than from the painter's origin.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CutCornerPathBuilder : ShapePainter2
{
    internal CutCornerPathBuilder(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        PointF[] points = new PointF[5];
        switch (ShapeData.Orientation)
        {
            // For example, orientation 1 with bounds (0, 0, 100, 50) gives (20, 0), (100, 0),
            // (100, 50), (0, 50) and (0, 10).
            case 1:
                points[0] = new PointF(left + 0.2f * width, top);
                points[1] = new PointF(left + width, top);
                points[2] = new PointF(left + width, top + height);
                points[3] = new PointF(left, top + height);
                points[4] = new PointF(left, top + 0.2f * height);
                break;
            case 2:
                points[0] = new PointF(left, top);
                points[1] = new PointF(left + width, top);
                points[2] = new PointF(left + width, top + height);
                points[3] = new PointF(left + 0.2f * width, top + height);
                points[4] = new PointF(left, top + 0.8f * height);
                break;
            case 3:
                points[0] = new PointF(left, top);
                points[1] = new PointF(left + width, top);
                points[2] = new PointF(left + width, top + 0.8f * height);
                points[3] = new PointF(left + 0.8f * width, top + height);
                points[4] = new PointF(left, top + height);
                break;
            case 4:
                points[0] = new PointF(left, top);
                points[1] = new PointF(left + 0.8f * width, top);
                points[2] = new PointF(left + width, top + 0.2f * height);
                points[3] = new PointF(left + width, top + height);
                points[4] = new PointF(left, top + height);
                break;
        }

        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(points);
        return path;
    }
}
