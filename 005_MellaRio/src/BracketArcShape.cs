/*
 * Outlines a shape whose left and right ends are half-ellipses 0.3 of the width across, joined by
 * straight top and bottom edges.
 */
#region Using

using System.Drawing.Drawing2D;
using System.Drawing;

#endregion

internal class BracketArcShape : ShapeBase2
{
    internal BracketArcShape(RenderContext context, float x, float y, ShapeStyle2 style) : base(context, x, y, style)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        GraphicsPath graphicsPath = new GraphicsPath();
        // Angles run clockwise with y pointing down, so starting at 270 and sweeping 180 traces
        // the top, then the right edge, then the bottom, and ends where the bottom line begins.
        graphicsPath.AddArc(x + 0.7f * width, y, 0.3f * width, height, 270f, 180f);
        graphicsPath.AddLine(x + 0.85f * width, y + height, x + 0.15f * width, y + height);
        graphicsPath.AddArc(x, y, 0.3f * width, height, 90f, 180f);
        graphicsPath.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);
        return graphicsPath;
    }
}
