/*
 * Builds a closed right triangle in the given size, with the right-angle corner picked by
 * GuideStateCodes.Orientation.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RightTriangleShape : ShapeBase2
{

    internal RightTriangleShape(ShapeContext context, float width, float height, ShapeOptions options)
        : base(context, width, height, options)
    { }

    internal override GraphicsPath GetOperatorPath(RectangleF rectF)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] points = new PointF[3];

        // Only rectF's size is used, and the points are placed from OriginX and OriginY. The right
        // angle lies bottom-left for 1, top-left for 2, top-right for 3 and bottom-right for 4.
        // For example, width 40, height 30 and orientation 2 give corners at the origin, 40 right
        // and 30 down.
        if (1 == GuideStateCodes.Orientation)
        {
            points[0] = new PointF(OriginX, OriginY);
            points[1] = new PointF(rectF.Width + OriginX, rectF.Height + OriginY);
            points[2] = new PointF(OriginX, rectF.Height + OriginY);
        }
        else if (2 == GuideStateCodes.Orientation)
        {
            points[0] = new PointF(OriginX, OriginY);
            points[1] = new PointF(rectF.Width + OriginX, OriginY);
            points[2] = new PointF(OriginX, rectF.Height + OriginY);
        }
        else if (3 == GuideStateCodes.Orientation)
        {
            points[0] = new PointF(OriginX, OriginY);
            points[1] = new PointF(rectF.Width + OriginX, OriginY);
            points[2] = new PointF(rectF.Width + OriginX, rectF.Height + OriginY);
        }
        else if (4 == GuideStateCodes.Orientation)
        {
            points[0] = new PointF(rectF.Width + OriginX, OriginY);
            points[1] = new PointF(rectF.Width + OriginX, rectF.Height + OriginY);
            points[2] = new PointF(OriginX, rectF.Height + OriginY);
        }

        // Three lines plus CloseFigure form one closed figure that can be filled and outlined.
        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[0]);
        graphicsPath.CloseFigure();

        return graphicsPath;
    }
}
