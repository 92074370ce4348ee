using System.Drawing;
using System.Drawing.Drawing2D;

internal class RectangleShape : ShapeBase
{
	internal RectangleShape(RenderContext context, float offsetX, float offsetY, ShapeStyle2 style) : base(context, offsetX, offsetY, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		// Slot 2 holds the bottom-right corner and slot 3 the bottom-left, so the polygon runs
		// top-left, top-right, bottom-right, bottom-left.
		PointF[] points = new PointF[4];
		points[0] = new PointF(x, y);
		points[1] = new PointF(x + width, y);
		points[2] = new PointF(x + width, y + height);
		points[3] = new PointF(x, y + height);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
