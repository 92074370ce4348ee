/*
 * Builds a fixed 11-point zigzag outline, like a jagged bolt, scaled to the bounds' width and
 * height. No adjustments are read. The shape's flip mode picks one of four mirror images of the
 * same point set. Points are placed from OriginX and OriginY, not from the bounds' position.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal class PolygonShapeGeometry : ShapeRenderer6
{
	internal PolygonShapeGeometry(RenderContext2 context, float x, float y, ShapeStyle style)
		: base(context, x, y, style)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		// Only the size is taken from bounds, and position comes from the renderer's origin.
		float x = OriginX;
		float y = OriginY;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] points = new PointF[11];
		// Each case lists the same outline as fractions of width and height. Only FlipMode values
		// 1 to 4 assign points.
		switch (Shape.FlipMode)
		{
		case 3:
			points[0] = new PointF(x, y);
			points[1] = new PointF(x + 0.3f * width, y + 0.4f * height);
			points[2] = new PointF(x + 0.23f * width, y + 0.44f * height);
			points[3] = new PointF(x + 0.49f * width, y + 0.68f * height);
			points[4] = new PointF(x + 0.4f * width, y + 0.72f * height);
			points[5] = new PointF(x + 0.6f * width, y + height);
			points[6] = new PointF(x + width, y + 0.82f * height);
			points[7] = new PointF(x + 0.65f * width, y + 0.6f * height);
			points[8] = new PointF(x + 0.76f * width, y + 0.54f * height);
			points[9] = new PointF(x + 0.41f * width, y + 0.35f * height);
			points[10] = new PointF(x + 0.53f * width, y + 0.3f * height);
			break;
		// Case 2 is case 3 mirrored left to right. Each x fraction f becomes 1 - f, so (0.3, 0.4)
		// becomes (0.7, 0.4).
		case 2:
			points[0] = new PointF(x + width, y);
			points[1] = new PointF(x + 0.7f * width, y + 0.4f * height);
			points[2] = new PointF(x + 0.77f * width, y + 0.44f * height);
			points[3] = new PointF(x + 0.51f * width, y + 0.68f * height);
			points[4] = new PointF(x + 0.6f * width, y + 0.72f * height);
			points[5] = new PointF(x + 0.4f * width, y + height);
			points[6] = new PointF(x, y + 0.82f * height);
			points[7] = new PointF(x + 0.35f * width, y + 0.6f * height);
			points[8] = new PointF(x + 0.24f * width, y + 0.54f * height);
			points[9] = new PointF(x + 0.59f * width, y + 0.35f * height);
			points[10] = new PointF(x + 0.47f * width, y + 0.3f * height);
			break;
		// Case 4 is case 3 mirrored top to bottom, with its points listed from a different
		// starting vertex. For example, case 3's (0, 0) appears here as (0, 1).
		case 4:
			points[0] = new PointF(x + width, y + 0.18f * height);
			points[1] = new PointF(x + 0.6f * width, y);
			points[2] = new PointF(x + 0.4f * width, y + 0.28f * height);
			points[3] = new PointF(x + 0.49f * width, y + 0.32f * height);
			points[4] = new PointF(x + 0.23f * width, y + 0.56f * height);
			points[5] = new PointF(x + 0.3f * width, y + 0.6f * height);
			points[6] = new PointF(x, y + height);
			points[7] = new PointF(x + 0.53f * width, y + 0.7f * height);
			points[8] = new PointF(x + 0.41f * width, y + 0.65f * height);
			points[9] = new PointF(x + 0.76f * width, y + 0.46f * height);
			points[10] = new PointF(x + 0.65f * width, y + 0.4f * height);
			break;
		// Case 1 is case 4 mirrored left to right. For example, case 4's (1, 0.18) becomes (0,
		// 0.18).
		case 1:
			points[0] = new PointF(x, y + 0.18f * height);
			points[1] = new PointF(x + 0.4f * width, y);
			points[2] = new PointF(x + 0.6f * width, y + 0.28f * height);
			points[3] = new PointF(x + 0.51f * width, y + 0.32f * height);
			points[4] = new PointF(x + 0.77f * width, y + 0.56f * height);
			points[5] = new PointF(x + 0.7f * width, y + 0.6f * height);
			points[6] = new PointF(x + width, y + height);
			points[7] = new PointF(x + 0.47f * width, y + 0.7f * height);
			points[8] = new PointF(x + 0.59f * width, y + 0.65f * height);
			points[9] = new PointF(x + 0.24f * width, y + 0.46f * height);
			points[10] = new PointF(x + 0.35f * width, y + 0.4f * height);
			break;
		}
		// The polygon is already closed by AddPolygon, and the extra CloseFigure leaves that
		// figure as it is.
		graphicsPath.AddPolygon(points);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
