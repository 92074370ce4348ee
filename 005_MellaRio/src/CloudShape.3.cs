/*
 * Draws a cloud outline from eleven elliptical arcs whose boxes and angles are fixed fractions of
 * the layout rectangle, so the cloud stretches with the layout.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

internal class CloudShape : ShapeElement
{
    internal CloudShape(RenderContext renderContext, float left, float top, ShapeStyle3 style) : base(renderContext, left, top, style)
    {		
    }

    internal override GraphicsPath GetShapePath(RectangleF layout)
    {
        float x = layout.X;
        float y = layout.Y;
        float width = layout.Width;
        float height = layout.Height;
        GraphicsPath path = new GraphicsPath();
        // The arcs run clockwise around the cloud, starting at its upper left, and GraphicsPath
        // joins each arc's start to the previous arc's end with a straight segment. On a 100x100
        // layout, this first arc's box is at (8.8, 9.7) and measures 31.8 by 44.5, starting at 165
        // degrees and sweeping 150.
        path.AddArc(x + (0.088f * width), y + (0.097f * height), 0.318f * width, 0.445f * height, 165f, 150f);
        path.AddArc(x + (0.307f * width), y + (0.034f * height), 0.25f * width, 0.371f * height, 210f, 103f);
        path.AddArc(x + (0.503f * width), y + (0.008f * height), 0.212f * width, 0.329f * height, 180f, 133f);
        path.AddArc(x + (0.663f * width), y + (0.005f * height), 0.231f * width, 0.19f * height, 195f, 192f);
        path.AddArc(x + (0.736f * width), y + (0.132f * height), 0.243f * width, 0.329f * height, 283f, 127f);
        path.AddArc(x + (0.7f * width), y + (0.281f * height), 0.3f * width, 0.426f * height, 322f, 122f);
        path.AddArc(x + (0.597f * width), y + (0.511f * height), 0.271f * width, 0.374f * height, 300f, 182f);
        path.AddArc(x + (0.356f * width), y + (0.61f * height), 0.313f * width, 0.392f * height, 0f, 165f);
        path.AddArc(x + (0.127f * width), y + (0.555f * height), 0.32f * width, 0.392f * height, 54f, 101f);
        path.AddArc(x + (0.021f * width), y + (0.539f * height), 0.266f * width, 0.297f * height, 87f, 135f);
        path.AddArc(x + (0.005f * width), y + (0.342f * height), 0.21f * width, 0.268f * height, 80f, 179f);
        return path;
    }
}
