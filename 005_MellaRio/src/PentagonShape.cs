/*
 * Builds the bounds as a polygon with one corner clipped off, and shape.flipType chooses which
 * corner.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PentagonShape : ShapeBase
{
	internal PentagonShape(IGraphicsCanvas graphics, float offsetX, float offsetY, DrawingShape drawingShape)
		: base(graphics, offsetX, offsetY, drawingShape)
	{
	}

	internal override GraphicsPath CreatePentagonPath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] points = new PointF[5];
		// Each cut runs in 20% of the width and 20% of the height from its corner. 1 clips
		// top-left, 2 bottom-left, 3 bottom-right and 4 top-right. For 100 by 50 at the origin,
		// flipType 1 cuts from (20, 0) to (0, 10). Any other value leaves all five points at (0,
		// 0).
		switch (shape.flipType)
		{
		case 1:
			points[0] = new PointF(x + 0.2f * width, y);
			points[1] = new PointF(x + width, y);
			points[2] = new PointF(x + width, y + height);
			points[3] = new PointF(x, y + height);
			points[4] = new PointF(x, y + 0.2f * height);
			break;
		case 2:
			points[0] = new PointF(x, y);
			points[1] = new PointF(x + width, y);
			points[2] = new PointF(x + width, y + height);
			points[3] = new PointF(x + 0.2f * width, y + height);
			points[4] = new PointF(x, y + 0.8f * height);
			break;
		case 3:
			points[0] = new PointF(x, y);
			points[1] = new PointF(x + width, y);
			points[2] = new PointF(x + width, y + 0.8f * height);
			points[3] = new PointF(x + 0.8f * width, y + height);
			points[4] = new PointF(x, y + height);
			break;
		case 4:
			points[0] = new PointF(x, y);
			points[1] = new PointF(x + 0.8f * width, y);
			points[2] = new PointF(x + width, y + 0.2f * height);
			points[3] = new PointF(x + width, y + height);
			points[4] = new PointF(x, y + height);
			break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
