/*
 * Builds a closed jagged starburst from 28 vertices given as fixed fractions of the rectangle, so
 * the shape stretches with any width and height.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BurstShape : ShapeBase
{

    internal BurstShape(ShapeContext context, float width, float height, DiagramNode node)
        : base(context, width, height, node)
    {
    }

    internal override GraphicsPath GetOperatorPath(RectangleF rectF)
    {
        float x = rectF.X;
        float y = rectF.Y;
        float width = rectF.Width;
        float height = rectF.Height;

        // Each vertex is x + fx * width, y + fy * height; with x 10 and width 200, the first lies
        // at 10 + 0.0557 * 200 = 21.14. The commented vertices lie on the rectangle's edges, so
        // the outline spans it exactly on both axes.
        PointF[] points = new PointF[] {
		 new PointF(x+ 0.0557f* width , y+ 0.3832f* height),
		new PointF(x+ 0.2516f* width , y+ 0.3641f* height),
		new PointF(x+ 0.2103f* width , y+ 0.1712f* height),
		new PointF(x+ 0.3979f* width , y+ 0.2962f* height),
		new PointF(x+ 0.4516f* width , y+ 0.0898f* height),
		new PointF(x+ 0.532f* width , y+ 0.2038f* height),
		new PointF(x+ 0.6866f* width , y+ 0f* height), // (0.6866,0)
		new PointF(x+ 0.6742f* width , y+ 0.269f* height),
		new PointF(x+ 0.8351f* width , y+ 0.1495f* height),
		new PointF(x+ 0.7588f* width , y+ 0.3044f* height),
		new PointF(x+ 1f* width , y+ 0.3098f* height), // (1,0.3098)
		new PointF(x+ 0.7876f* width , y+ 0.4375f* height),
		new PointF(x+ 0.8474f* width , y+ 0.5245f* height),
		new PointF(x+ 0.7588f* width , y+ 0.5734f* height),
		new PointF(x+ 0.8742f* width , y+ 0.7228f* height),
		new PointF(x+ 0.6784f* width , y+ 0.6658f* height),
		new PointF(x+ 0.6928f* width , y+ 0.8043f* height),
		new PointF(x+ 0.5649f* width , y+ 0.7391f* height),
		new PointF(x+ 0.5402f* width , y+ 0.875f* height),
		new PointF(x+ 0.4598f* width , y+ 0.8043f* height),
		new PointF(x+ 0.4062f* width , y+ 0.913f* height), // (0.4062,0.913)
		new PointF(x+ 0.3505f* width , y+ 0.8397f* height),
		new PointF(x+ 0.2287f* width , y+ 1f* height), // (0.2287,1)
		new PointF(x+ 0.2247f* width , y+ 0.8451f* height),
		new PointF(x+ 0.0619f* width , y+ 0.8261f* height),
		new PointF(x+ 0.1567f* width , y+ 0.712f* height),
		new PointF(x+ 0f* width , y+ 0.5978f* height), // (0,0.5978)
		new PointF(x+ 0.1835f* width , y+ 0.538f* height)};

        // AddPolygon closes the figure itself, joining the last vertex back to the first, so no
        // CloseFigure call follows.
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddPolygon(points);

        return graphicsPath;
    }
}
