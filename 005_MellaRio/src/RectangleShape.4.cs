/*
 * Builds a path holding one rectangle figure that covers the given bounds exactly, without reading
 * any adjustment values.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RectangleShape : ShapeBase
{
    internal RectangleShape(RenderContext context, float offsetX, float offsetY, ShapeStyle style) : base(context, offsetX, offsetY, style)
    {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
    {
        System.Drawing.Drawing2D.GraphicsPath path = default;
        path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddRectangle(bounds);
        return path;
    }
}
