/*
 * Gives a diagram element a jagged burst outline. The base ShapeBase2 does the drawing, and
 * CreatePath is the only logic this class adds: it maps a fixed list of relative vertices onto
 * whatever rectangle it is given, so the burst stretches with the bounds instead of keeping its
 * proportions.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ExplosionShape : ShapeBase2
{
    internal ExplosionShape(IGraphicsCanvas canvas, float sizeX, float sizeY, DiagramElement element)
        : base(canvas, sizeX, sizeY, element)
    {
    }

    /// <summary>
    /// Each vertex is x + fx * width, y + fy * height, with fx and fy between 0 and 1. For bounds
    /// (10, 20, 200, 100) the first vertex lands at (21.14, 58.32).
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        // The 28 vertices alternate between outer tips and inner notches. One has fx 0, one fx 1,
        // one fy 0 and one fy 1, so the outline touches all four edges of the bounds.
        PointF[] points = new PointF[] {
            new PointF(x + 0.0557f * width, y + 0.3832f * height),
            new PointF(x + 0.2516f * width, y + 0.3641f * height),
            new PointF(x + 0.2103f * width, y + 0.1712f * height),
            new PointF(x + 0.3979f * width, y + 0.2962f * height),
            new PointF(x + 0.4516f * width, y + 0.0898f * height),
            new PointF(x + 0.532f * width, y + 0.2038f * height),
            new PointF(x + 0.6866f * width, y + 0f * height),
            new PointF(x + 0.6742f * width, y + 0.269f * height),
            new PointF(x + 0.8351f * width, y + 0.1495f * height),
            new PointF(x + 0.7588f * width, y + 0.3044f * height),
            new PointF(x + 1f * width, y + 0.3098f * height),
            new PointF(x + 0.7876f * width, y + 0.4375f * height),
            new PointF(x + 0.8474f * width, y + 0.5245f * height),
            new PointF(x + 0.7588f * width, y + 0.5734f * height),
            new PointF(x + 0.8742f * width, y + 0.7228f * height),
            new PointF(x + 0.6784f * width, y + 0.6658f * height),
            new PointF(x + 0.6928f * width, y + 0.8043f * height),
            new PointF(x + 0.5649f * width, y + 0.7391f * height),
            new PointF(x + 0.5402f * width, y + 0.875f * height),
            new PointF(x + 0.4598f * width, y + 0.8043f * height),
            new PointF(x + 0.4062f * width, y + 0.913f * height),
            new PointF(x + 0.3505f * width, y + 0.8397f * height),
            new PointF(x + 0.2287f * width, y + 1f * height),
            new PointF(x + 0.2247f * width, y + 0.8451f * height),
            new PointF(x + 0.0619f * width, y + 0.8261f * height),
            new PointF(x + 0.1567f * width, y + 0.712f * height),
            new PointF(x + 0f * width, y + 0.5978f * height),
            new PointF(x + 0.1835f * width, y + 0.538f * height)
        };
        GraphicsPath result = new GraphicsPath();
        // AddPolygon closes the figure from the last vertex back to the first, so the list does
        // not repeat its starting point.
        result.AddPolygon(points);
        return result;
    }
}
