/*
 * Builds a closed twelve-sided path inside the shape's box and returns it for the caller to fill
 * or stroke. The path is placed at originX/originY and sized by the width and height of the
 * bounds.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DodecagonPathBuilder : ShapeBase
{
    internal DodecagonPathBuilder(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
    {
    }

    /// <summary>
    /// Each vertex sits at a fixed fraction of the width and height (0, 0.14, 0.37, 0.63, 0.86 or
    /// 1) and is symmetric about both centre lines. The polygon therefore stretches with the box
    /// rather than keeping equal sides: in a 100 by 100 box the top edge runs from x 37 to x 63.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float x = originX;
        float y = originY;
        float width = bounds.Width;
        float height = bounds.Height;
        PointF[] pointFs = new PointF[12];
        pointFs[0] = new PointF(x + 0.37f * width, y);
        pointFs[1] = new PointF(x + 0.63f * width, y);
        pointFs[2] = new PointF(x + 0.86f * width, y + 0.14f * height);
        pointFs[3] = new PointF(x + width, y + 0.37f * height);
        pointFs[4] = new PointF(x + width, y + 0.63f * height);
        pointFs[5] = new PointF(x + 0.86f * width, y + 0.86f * height);
        pointFs[6] = new PointF(x + 0.63f * width, y + height);
        pointFs[7] = new PointF(x + 0.37f * width, y + height);
        pointFs[8] = new PointF(x + 0.14f * width, y + 0.86f * height);
        pointFs[9] = new PointF(x, y + 0.63f * height);
        pointFs[10] = new PointF(x, y + 0.37f * height);
        pointFs[11] = new PointF(x + 0.14f * width, y + 0.14f * height);
        // The points are joined clockwise on screen, starting with the top edge, into a single
        // figure that CloseFigure ends.
        graphicsPath.AddLine(pointFs[0], pointFs[1]);
        graphicsPath.AddLine(pointFs[1], pointFs[2]);
        graphicsPath.AddLine(pointFs[2], pointFs[3]);
        graphicsPath.AddLine(pointFs[3], pointFs[4]);
        graphicsPath.AddLine(pointFs[4], pointFs[5]);
        graphicsPath.AddLine(pointFs[5], pointFs[6]);
        graphicsPath.AddLine(pointFs[6], pointFs[7]);
        graphicsPath.AddLine(pointFs[7], pointFs[8]);
        graphicsPath.AddLine(pointFs[8], pointFs[9]);
        graphicsPath.AddLine(pointFs[9], pointFs[10]);
        graphicsPath.AddLine(pointFs[10], pointFs[11]);
        graphicsPath.AddLine(pointFs[11], pointFs[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
