/*
 * Builds a capsule-like outline for the shape base to render: two half-ellipses, each 30% of the
 * rectangle's width wide and its full height tall, joined by straight top and bottom edges.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

internal class CurvedTabStyle : ShapeBase
{
    internal CurvedTabStyle(RenderContext baseShapeContainer, float width, float height, ShapeStyle shape)
        : base(baseShapeContainer, width, height, shape)
    {
    }

    internal override GraphicsPath CreateRenderingShape(RectangleF rErect)
    {
        float xErect = rErect.X;
        float yErect = rErect.Y;
        float hErect = rErect.Width;
        float wErect = rErect.Height;

        GraphicsPath path = new GraphicsPath();
        // hErect holds the width, so on a 100-wide rectangle the caps' centres sit at x+15 and
        // x+85, where both straight edges start and end.
        path.AddArc(xErect + 0.7f * hErect, yErect, 0.3f * hErect, wErect, 270, 180);
        path.AddLine(xErect + 0.85f * hErect, yErect + wErect, xErect + 0.15f * hErect, yErect + wErect);
        path.AddArc(xErect, yErect, 0.3f * hErect, wErect, 90, 180);
        path.AddLine(xErect + 0.15f * hErect, yErect, xErect + 0.85f * hErect, yErect);

        return path;
    }
}
