/*
 * Builds a hexagon-like outline with one rounded end and one pointed tip. Shape.ausl values 1 or 2
 * put the half-ellipse on the right, and 3 or 4 put it on the left. Any other value adds no
 * segments before the figure is closed.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class HexagonShape : ShapeRenderer3
{
    // Methods
    internal HexagonShape(RenderContext2 context, float left, float top, ShapeStyle style)
        : base(context, left, top, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        GraphicsPath path = new GraphicsPath();
        int direction = Shape.ausl;

        if ((direction == 1) || (direction == 2))
        {
            // The arc's box covers the right third: with width 60 it spans x+40 to x+60 and sweeps
            // from top to bottom, meeting the flat edges at x+50.
            path.AddArc(x + ((width * 2f) / 3f), y, width / 3f, height, 270f, 180f);
            path.AddLine(x + ((width * 5f) / 6f), y + height, x + (width / 6f), y + height);
            path.AddLine(x + (width / 6f), y + height, x, y + (height / 2f));
            path.AddLine(x, y + (height / 2f), x + (width / 6f), y);
            path.AddLine(x + (width / 6f), y, x + ((5f * width) / 6f), y);
        }
        else if ((direction == 3) || (direction == 4))
        {
            // Mirror case: the arc fills the left third, sweeping bottom to top, and the tip sits
            // at x+width, halfway down.
            path.AddArc(x, y, width / 3f, height, 90f, 180f);
            path.AddLine(x + (width / 6f), y, x + ((5f * width) / 6f), y);
            path.AddLine(x + ((5f * width) / 6f), y, x + width, y + (height / 2f));
            path.AddLine(x + width, y + (height / 2f), x + ((5f * width) / 6f), y + height);
            path.AddLine(x + ((5f * width) / 6f), y + height, x + (width / 6f), y + height);
        }
        path.CloseFigure();
        return path;
    }
}
