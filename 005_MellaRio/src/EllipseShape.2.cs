using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Ellipse shape
/// </summary>
internal class EllipseShape : ShapeRenderer3
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="context">Render context</param>
    /// <param name="left">Left Edge</param>
    /// <param name="top">Top Edge</param>
    /// <param name="style">Shape style</param>
    internal EllipseShape(RenderContext2 context, float left, float top, ShapeStyle style)
        : base(context, left, top, style)
    {
    }

    /// <summary>
    /// To convert the shape type to GraphicsPath
    /// </summary>
    /// <returns>GraphicsPath</returns>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        // Unlike the other shapes, this ignores adjustment values; the ellipse fills the bounds
        // exactly.
        GraphicsPath gp = new GraphicsPath();

        float x = bounds.X, y = bounds.Y, width = bounds.Width, height = bounds.Height;
        // A zero width or height gives a degenerate ellipse with no area.
        gp.AddEllipse(x, y, width, height);

        return gp;
    }
}
