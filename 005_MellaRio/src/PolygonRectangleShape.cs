using System.Drawing;
using System.Drawing.Drawing2D;

internal class PolygonRectangleShape : ShapeRenderer3
{
	internal PolygonRectangleShape(RenderContext2 parCanvas, float parX, float parY, ShapeStyle parShapeBean)
		: base(parCanvas, parX, parY, parShapeBean)
	{
	}

	internal override GraphicsPath getPath(RectangleF parRect)
	{
		float x = parRect.X;
		float y = parRect.Y;
		float width = parRect.Width;
		float height = parRect.Height;
		// Indices 2 and 3 are filled out of order, so the polygon visits top-left, top-right,
		// bottom-left, bottom-right.
		PointF[] array = new PointF[4];
		array[0] = new PointF(x, y);
		array[1] = new PointF(x + width, y);
		array[3] = new PointF(x + width, y + height);
		array[2] = new PointF(x, y + height);
		GraphicsPath graphicsPath = new GraphicsPath();
		// This order makes the edges cross, giving a bow-tie outline rather than a rectangle.
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
