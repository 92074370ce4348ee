/*
 * Builds the outline of a trapezoid inside a bounding rectangle as a four-point GraphicsPath. The
 * narrow edge depends on ShapeContext.CurrentMode, and its corners are inset 20% of the width from
 * each side.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TrapezoidShape : ShapeBase
{
    internal TrapezoidShape(RenderContext context, float x, float y, DrawingShape shape) : base(context, x, y, shape)
    {
    }

    internal override GraphicsPath GetPath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        PointF[] points = new PointF[4];
        // For bounds X=0, width 100: in modes 2 and 3 the top edge runs from 20 to 80 and the
        // bottom spans 0 to 100, while modes 1 and 4 mirror this with the narrow edge at the
        // bottom. Any other mode leaves all four points at the PointF default (0, 0).
        switch (ShapeContext.CurrentMode)
        {
            case 2:
            case 3:
                points[0] = new PointF(x + width * 0.2f, y);
                points[1] = new PointF(x + width * 0.8f, y);
                points[2] = new PointF(x + width, y + height);
                points[3] = new PointF(x, y + height);
                break;
            case 1:
            case 4:
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + width, y);
                points[2] = new PointF(x + 0.8f * width, y + height);
                points[3] = new PointF(x + 0.2f * width, y + height);
                break;
        }
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(points);
        return path;
    }
}
