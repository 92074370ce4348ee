/*
 * Builds the outline of a symmetric trapezoid inside the given bounds, choosing which edge is
 * narrowed from the host's Orientation.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CellPart44 : ShapeBase
{
    internal CellPart44(RenderContext context, float originX, float originY, ShapeStyle style)
        : base(context, originX, originY, style)
    {
    }

    internal override GraphicsPath GetPath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        PointF[] array = new PointF[4];
        // Orientation 1 or 4 keeps the top edge at full width and pulls the bottom corners in by
        // 20% of the width each; 2 or 3 does the reverse. Any other value leaves all four points
        // at (0,0).
        int orientation = ShapeHost.Orientation;
        switch (orientation)
        {
            case 1:
            case 4:
                // For example, bounds (0,0,100,50) with orientation 1 give the points (0,0),
                // (100,0), (80,50) and (20,50).
                array[0] = new PointF(x, y);
                array[1] = new PointF(x + width, y);
                array[2] = new PointF(x + 0.8f * width, y + height);
                array[3] = new PointF(x + 0.2f * width, y + height);
                break;
            case 2:
            case 3:
                array[0] = new PointF(x + bounds.Width * 0.2f, y);
                array[1] = new PointF(x + width * 0.8f, y);
                array[2] = new PointF(x + width, y + height);
                array[3] = new PointF(x, y + height);
                break;
        }
        // A new path is created on each call and returned to the caller.
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddPolygon(array);
        return graphicsPath;
    }
}
