/*
 * Supplies an ellipse outline: CreatePath returns a new GraphicsPath holding one ellipse inscribed
 * exactly in the given bounds, and the caller then owns it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class EllipseShape : ShapeBase2
{
    // Methods
    internal EllipseShape(RenderContext context, float width, float height, ShapeProperties properties) : base(context, width, height, properties)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddEllipse(bounds.X, bounds.Y, bounds.Width, bounds.Height);

        return path;
    }
}
