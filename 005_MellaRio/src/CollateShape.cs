/*
 * Builds a closed four-corner polygon over the bounds, with the corners ordered so that two
 * crossing diagonals take the place of the side edges, giving an hourglass outline.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CollateShape : ShapeBase
{
    internal CollateShape(RenderContext context, float offsetX, float offsetY, ShapeStyle style) : base(context, offsetX, offsetY, style)
    {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
    {
        float left, top, width, height;
        left = bounds.X;
        top = bounds.Y;
        width = bounds.Width;
        height = bounds.Height;
        System.Drawing.PointF[] corners = default;
        // The path follows array index rather than assignment order: top-left, top-right,
        // bottom-left, bottom-right. For bounds (0,0,10,20) the two diagonals cross at (5,10).
        corners = new PointF[4];
        corners[0] = new PointF(left, top);
        corners[1] = new PointF(left+width, top);
        corners[3] = new PointF(left + width, top+height);
        corners[2] = new PointF(left, top+height);
        System.Drawing.Drawing2D.GraphicsPath path = default;
        path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddPolygon(corners);
        return path;
    }
}
