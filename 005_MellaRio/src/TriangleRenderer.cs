/*
 * Builds a closed right-triangle path in a frame at (float_4, float_5), sized by the width and
 * height of bounds. int_3 places the right angle: 1 bottom-left, 2 top-left, 3 top-right, 4
 * bottom-right. Any other value leaves all three points at (0, 0), so the path collapses to a
 * point at the origin.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TriangleRenderer : ShapeBase
{
    //Methods
    internal TriangleRenderer(IGraphicsCanvas canvas, float offsetX, float offsetY, DrawingShape shape) : base(canvas, offsetX, offsetY, shape)
    {
    }
    internal override GraphicsPath CreateOutlinePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath_triangle;
        graphicsPath_triangle = new GraphicsPath();
        PointF[] pointF_points = new PointF[3];
        switch (class1065_0.int_3)
        {
            case 1:
                // Each case keeps three of the frame's four corners, and the corner left out is
                // the one diagonally opposite the right angle.
                pointF_points[0] = new PointF(float_4, float_5);
                pointF_points[1] = new PointF(bounds.Width + float_4, bounds.Height + float_5);
                pointF_points[2] = new PointF(float_4, bounds.Height + float_5);
                break;
            case 2:
                pointF_points[0] = new PointF(float_4, float_5);
                pointF_points[1] = new PointF(bounds.Width + float_4, float_5);
                pointF_points[2] = new PointF(float_4, bounds.Height + float_5);
                break;
            case 3:
                pointF_points[0] = new PointF(float_4, float_5);
                pointF_points[1] = new PointF(bounds.Width + float_4, float_5);
                pointF_points[2] = new PointF(bounds.Width + float_4, bounds.Height + float_5);
                break;
            case 4:
                pointF_points[0] = new PointF(bounds.Width + float_4, float_5);
                pointF_points[1] = new PointF(bounds.Width + float_4, bounds.Height + float_5);
                pointF_points[2] = new PointF(float_4, bounds.Height + float_5);
                break;
        }
        graphicsPath_triangle.AddLine(pointF_points[0], pointF_points[1]);
        graphicsPath_triangle.AddLine(pointF_points[1], pointF_points[2]);
        graphicsPath_triangle.AddLine(pointF_points[2], pointF_points[0]);
        graphicsPath_triangle.CloseFigure();

        return graphicsPath_triangle;
    }
}
