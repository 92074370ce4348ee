/*
 * Builds a parallelogram outline whose top and bottom edges are offset by 21% of the shorter side,
 * slanting one way or the other according to ShapeHost.FlipMode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ParallelogramShape : ShapeBase
{
    internal ParallelogramShape(RenderContext shape, float width, float height, ShapeStyle shapeTypeModel)
        : base(shape, width, height, shapeTypeModel)
    {

    }
    internal override GraphicsPath GetBasisPath(RectangleF rect)
    {
        // Position comes from OriginX and OriginY; only the size is taken from rect.
        float x = OriginX;
        float y = OriginY;
        float width = rect.Width;
        float height = rect.Height;
        PointF[] pointStart = new PointF[4];
        // Example: a 200 × 100 rectangle gives an offset of 21.
        float gunter = 0.21f * Math.Min(width, height);
        switch (ShapeHost.FlipMode)
        {
            // FlipMode 2 and 4 shift the bottom edge right, while 1 and 3 shift the top edge
            // right; other values leave all four points at PointF.Empty.
            case 2:
            case 4:
                pointStart[0] = new PointF(0 + x, 0 + y);
                pointStart[1] = new PointF(width - gunter + x, 0 + y);
                pointStart[2] = new PointF(width + x, height + y);
                pointStart[3] = new PointF(gunter + x, height + y);
                break;
            case 1:
            case 3:
                pointStart[0] = new PointF(gunter + x, 0 + y);
                pointStart[1] = new PointF(width + x, 0 + y);
                pointStart[2] = new PointF(width - gunter + x, height + y);
                pointStart[3] = new PointF(0 + x, height + y);
                break;
            default:
                break;
        }
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(pointStart);
        return path;
    }
}
