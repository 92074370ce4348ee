/*
 * Builds a closed ten-vertex polygon inside the shape's box and returns it for the caller to fill
 * or stroke. The polygon is positioned by originX/originY and scaled by the width and height of
 * the bounds.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OctagonPathBuilder : ShapeBase
{
    internal OctagonPathBuilder(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
    {
    }

    /// <summary>
    /// Horizontal positions use the fractions 0.1, 0.34, 0.66 and 0.9, and vertical ones 0.19, 0.5
    /// and 0.81. The outline is symmetric about both centre lines, with single points at mid-height
    /// on the far left and right. In a 100 by 100 box the top edge runs from x 34 to x 66.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float x = originX;
        float y = originY;
        float width = bounds.Width;
        float height = bounds.Height;
        PointF[] pointFs = new PointF[10];
        pointFs[0] = new PointF(x + 0.34f * width, y);
        pointFs[1] = new PointF(x + 0.66f * width, y);
        pointFs[2] = new PointF(x + 0.9f * width, y + 0.19f * height);
        pointFs[3] = new PointF(x + width, y + 0.5f * height);
        pointFs[4] = new PointF(x + 0.9f * width, y + 0.81f * height);
        pointFs[5] = new PointF(x + 0.66f * width, y + height);
        pointFs[6] = new PointF(x + 0.34f * width, y + height);
        pointFs[7] = new PointF(x + 0.1f * width, y + 0.81f * height);
        pointFs[8] = new PointF(x, y + 0.5f * height);
        pointFs[9] = new PointF(x + 0.1f * width, y + 0.19f * height);
        graphicsPath.AddLine(pointFs[0], pointFs[1]);
        graphicsPath.AddLine(pointFs[1], pointFs[2]);
        graphicsPath.AddLine(pointFs[2], pointFs[3]);
        graphicsPath.AddLine(pointFs[3], pointFs[4]);
        graphicsPath.AddLine(pointFs[4], pointFs[5]);
        graphicsPath.AddLine(pointFs[5], pointFs[6]);
        graphicsPath.AddLine(pointFs[6], pointFs[7]);
        graphicsPath.AddLine(pointFs[7], pointFs[8]);
        graphicsPath.AddLine(pointFs[8], pointFs[9]);
        graphicsPath.AddLine(pointFs[9], pointFs[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
