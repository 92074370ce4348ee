/*
 * Builds an irregular closed blob from eleven elliptical arcs. Each arc's bounding box and angles
 * are fixed fractions of rect, so the shape scales with rect's size and follows its position. The
 * arcs run clockwise around the outline from the upper left.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

class BlobShape : ShapeBase
{
    internal BlobShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
        : base(canvas, x, y, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF rect)
    {
        float x = rect.X;
        float y = rect.Y;
        float width = rect.Width;
        float height = rect.Height;
        GraphicsPath path = new GraphicsPath();
        // AddArc joins each new arc to the previous one's end point with a straight segment, so
        // all the arcs form one figure. For a 100 by 100 rect at the origin, this first box sits
        // at (8.8, 9.7) and measures 31.8 by 44.5.
        path.AddArc(x + 0.088f * width, y + 0.097f * height, 0.318f * width, 0.445f * height, 165f, 150f);
        path.AddArc(x + 0.307f * width, y + 0.034f * height, 0.25f * width, 0.371f * height, 210f, 103f);
        path.AddArc(x + 0.503f * width, y + 0.008f * height, 0.212f * width, 0.329f * height, 180f, 133f);
        path.AddArc(x + 0.663f * width, y + 0.005f * height, 0.231f * width, 0.19f * height, 195f, 192f);
        path.AddArc(x + 0.736f * width, y + 0.132f * height, 0.243f * width, 0.329f * height, 283f, 127f);
        path.AddArc(x + 0.7f * width, y + 0.281f * height, 0.3f * width, 0.426f * height, 322f, 122f);
        path.AddArc(x + 0.597f * width, y + 0.511f * height, 0.271f * width, 0.374f * height, 300f, 182f);
        path.AddArc(x + 0.356f * width, y + 0.61f * height, 0.313f * width, 0.392f * height, 0f, 165f);
        path.AddArc(x + 0.127f * width, y + 0.555f * height, 0.32f * width, 0.392f * height, 54f, 101f);
        path.AddArc(x + 0.021f * width, y + 0.539f * height, 0.266f * width, 0.297f * height, 87f, 135f);
        path.AddArc(x + 0.005f * width, y + 0.342f * height, 0.21f * width, 0.268f * height, 80f, 179f);
        return path;
    }
}
