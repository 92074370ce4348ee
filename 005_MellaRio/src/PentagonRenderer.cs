/*
 * Builds a closed five-sided outline in a frame whose top-left corner is (float_4, float_5), using
 * only the width and height of bounds. int_3 chooses between two forms. Values 1 and 4 give an
 * upright pentagon with a top vertex and a flat base. Values 2 and 3 give the same pentagon
 * flipped vertically.
 */
using System.Drawing;
using System.Drawing.Drawing2D;


internal class PentagonRenderer : ShapeBase
{
    //Methods
    internal PentagonRenderer(IGraphicsCanvas canvas, float offsetX, float offsetY, DrawingShape shape) : base(canvas, offsetX, offsetY, shape)
    {
    }
    internal override GraphicsPath CreateOutlinePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath_pentagon;
        graphicsPath_pentagon = new GraphicsPath();
        PointF[] pointF_points = new PointF[5];
        // For any other int_3 the points keep their default (0, 0), so the path collapses to a
        // single point at the origin.
        switch (this.class1065_0.int_3)
        {
            case 2:
            case 3:
                // For a 100 × 100 bounds with zero offsets this gives (19, 0), (81, 0), (100, 62),
                // (50, 100) and (0, 62).
                pointF_points[0] = new PointF(this.float_4 + bounds.Width / 2f * 0.38f, this.float_5);
                pointF_points[1] = new PointF(bounds.Width / 2f + bounds.Width / 2f * 0.62f + this.float_4, this.float_5);
                pointF_points[2] = new PointF(bounds.Width + this.float_4, bounds.Height / 2f + bounds.Height / 2f * 0.24f + this.float_5);
                pointF_points[3] = new PointF(bounds.Width / 2f + this.float_4, this.float_5 + bounds.Height);
                pointF_points[4] = new PointF(this.float_4, bounds.Height / 2f + bounds.Height / 2f * 0.24f + this.float_5);
                break;
            case 1:
            case 4:
                // For a 100 × 100 bounds with zero offsets: (50, 0), (100, 38), (81, 100), (19,
                // 100), (0, 38). The 0.24 factor sets the side vertices at 38% of the height, and
                // 0.62 sets the base corners at 19% and 81% of the width.
                pointF_points[0] = new PointF(bounds.Width / 2f + this.float_4, this.float_5);
                pointF_points[1] = new PointF(bounds.Width + this.float_4, bounds.Height / 2f - bounds.Height / 2f * 0.24f + this.float_5);
                pointF_points[2] = new PointF(bounds.Width / 2f + bounds.Width / 2f * 0.62f + this.float_4, bounds.Height + this.float_5);
                pointF_points[3] = new PointF(bounds.Width / 2f - bounds.Width / 2f * 0.62f + this.float_4, bounds.Height + this.float_5);
                pointF_points[4] = new PointF(this.float_4, bounds.Height / 2f - bounds.Height / 2f * 0.24f + this.float_5);
                break;
        }
        // The vertices are joined in array order, and the fifth line returns to the first point
        // before CloseFigure.
        graphicsPath_pentagon.AddLine(pointF_points[0], pointF_points[1]);
        graphicsPath_pentagon.AddLine(pointF_points[1], pointF_points[2]);
        graphicsPath_pentagon.AddLine(pointF_points[2], pointF_points[3]);
        graphicsPath_pentagon.AddLine(pointF_points[3], pointF_points[4]);
        graphicsPath_pentagon.AddLine(pointF_points[4], pointF_points[0]);
        graphicsPath_pentagon.CloseFigure();

        return graphicsPath_pentagon;
    }
}
