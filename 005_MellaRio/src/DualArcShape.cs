/*
 * Builds an outline fitted to the bounds whose top and bottom edges are each two side-by-side
 * half-ellipse arcs, joined by straight left and right sides. DialSettings.aomw picks which way
 * the arcs bulge; values other than 1 to 4 give an empty path.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DualArcShape : ShapeBase
{
    internal DualArcShape(RenderContext context, float left, float top, ShapeStyle style)
        : base(context, left, top, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        GraphicsPath graphicsPath = new GraphicsPath();
        // Each ellipse is half the width and a fifth of the height: for 100 by 50 bounds at the
        // origin they are 50 by 10, and the right side runs from y 5 to y 45.
        switch (DialSettings.aomw)
        {
            case 1:
            case 3:
                graphicsPath.AddArc(x, y, 0.5f * width, 0.2f * height, 180f, -180f);
                graphicsPath.AddArc(x + 0.5f * width, y, 0.5f * width, 0.2f * height, 180f, 180f);
                graphicsPath.AddLine(x + width, y + 0.1f * height, x + width, y + 0.9f * height);
                graphicsPath.AddArc(x + 0.5f * width, y + 0.8f * height, 0.5f * width, 0.2f * height, 0.0f, -180f);
                graphicsPath.AddArc(x, y + 0.8f * height, 0.5f * width, 0.2f * height, 0.0f, 180f);
                graphicsPath.AddLine(x, y + 0.9f * height, x, y + 0.1f * height);
                break;
            // Every sweep sign is flipped from cases 1 and 3, so each arc traces the other half of
            // its ellipse and the wave is mirrored.
            case 2:
            case 4:
                graphicsPath.AddArc(x, y, 0.5f * width, 0.2f * height, 180f, 180f);
                graphicsPath.AddArc(x + bounds.Width * 0.5f, y, 0.5f * width, 0.2f * height, 180f, -180f);
                graphicsPath.AddLine(x + width, y + 0.1f * height, x + width, y + 0.9f * height);
                graphicsPath.AddArc(x + bounds.Width * 0.5f, y + 0.8f * height, 0.5f * width, 0.2f * height, 0.0f, 180f);
                graphicsPath.AddArc(x, y + 0.8f * height, 0.5f * width, 0.2f * height, 0.0f, -180f);
                graphicsPath.AddLine(x, y + 0.9f * height, x, y + 0.1f * height);
                break;
        }
        return graphicsPath;
    }
}
