/*
 * Builds a scroll outline from two half-ellipse arcs, each 0.3 of the width wide and the full
 * height, joined by straight top and bottom edges. Variants 1 and 2 give a rounded left end and an
 * inward curve on the right; variants 3 and 4 mirror that, and any other variant returns an empty
 * path.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ScrollShape : ShapeRenderer3
{
    internal ScrollShape(RenderContext2 context, float left, float top, ShapeStyle style)
        : base(context, left, top, style)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        var graphicsPath = new GraphicsPath();

        switch (Shape.Variant)
        {
            case 1:
                // The left arc sweeps clockwise from the bottom through (x, mid-height) to the
                // top. The path joins each new segment to the last point, so the top line ending
                // at 0.85 of the width links to the next arc's start at the full width.
                graphicsPath.AddArc(x, y, 0.3f * width, height, 90f, 180f);
                graphicsPath.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);
                graphicsPath.AddArc(x + 0.85f * width, y, 0.3f * width, height, 270f, -180f);
                graphicsPath.AddLine(x + 0.85f * width, y + height, x + 0.15f * width, y + height);
                break;
            case 2:
                graphicsPath.AddArc(x, y, 0.3f * width, height, 90f, 180f);
                graphicsPath.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);
                graphicsPath.AddArc(x + 0.85f * width, y, 0.3f * width, height, 270f, -180f);
                graphicsPath.AddLine(x + 0.85f * width, y + height, x + 0.15f * width, y + height);
                break;
            case 3:
                graphicsPath.AddLine(x, y, x + 0.15f * width, y);
                graphicsPath.AddArc(x + bounds.Width * 0.7f, y, 0.3f * width, height, 270f, 180f);
                graphicsPath.AddLine(x + 0.85f * width, y + height, x, y + height);
                graphicsPath.AddArc(x - 0.15f * width, y, 0.3f * width, height, 90f, -180f);
                break;
            case 4:
                graphicsPath.AddLine(x, y, x + 0.15f * width, y);
                graphicsPath.AddArc(x + bounds.Width * 0.7f, y, 0.3f * width, height, 270f, 180f);
                graphicsPath.AddLine(x + 0.85f * width, y + height, x, y + height);
                graphicsPath.AddArc(x - 0.15f * width, y, 0.3f * width, height, 90f, -180f);
                break;
        }

        return graphicsPath;
    }
}
