/*
 * Supplies an ellipse outline: CreatePath returns a new GraphicsPath holding one ellipse that
 * fills the given bounds.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class EllipseShapePath : ShapeBase
{
    internal EllipseShapePath(RenderContext shapes, float x, float y, ShapeStyle model)
        : base(shapes, x, y, model)
    {
        
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath item = new GraphicsPath();
        item.AddEllipse(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        return item;
    }
}
