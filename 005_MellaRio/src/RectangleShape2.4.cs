/*
 * Shape whose outline is exactly the given bounds rectangle; the constructor passes context, size
 * and style to the base class.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RectangleShape2 : ShapeBase
{
    internal RectangleShape2(RenderContext context, float width, float height, ShapeStyle2 style) : base(context, width, height, style) { }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        // Each call builds a new GraphicsPath, which the caller then owns and must dispose.
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(bounds);
        return path;
    }
}
