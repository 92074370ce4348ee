/*
 * Outlines a band with rounded ends: a right half-ellipse, a bottom line, a left half-ellipse and
 * a top line, each end cap 0.3 of the width wide and full height.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ScrollShape3 : ShapeRenderer3
{
    internal ScrollShape3(RenderContext2 context, float originX, float originY, ShapeStyle style) : base(context, originX, originY, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        GraphicsPath graphicsPath = new GraphicsPath();
        // Starts at the top (270 degrees) and sweeps 180 clockwise, ending at x 0.85·width where
        // the bottom line begins.
        graphicsPath.AddArc(left + 0.7f * width, top, 0.3f * width, height, 270f, 180f);
        graphicsPath.AddLine(left + 0.85f * width, top + height, left + 0.15f * width, top + height);
        graphicsPath.AddArc(left, top, 0.3f * width, height, 90f, 180f);
        graphicsPath.AddLine(left + 0.15f * width, top, left + 0.85f * width, top);
        return graphicsPath;
    }
}
