/*
 * Returns a path holding only the ellipse inscribed in the given bounds, as this shape's override
 * of the base renderer's CreatePath.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class EllipseShape3 : ShapeRenderer3
{
    internal EllipseShape3(RenderContext2 context, float left, float top, ShapeStyle style)
        : base(context, left, top, style)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddEllipse(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        return graphicsPath;
    }
}
