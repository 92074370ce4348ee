/*
 * Returns the given rectangle as a path built from its four corners. AddPolygon closes the figure,
 * so the edge from the last corner back to the first is included.
 */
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
		// The polygon visits top-left, top-right,
		// bottom-right, bottom-left.
		PointF[] array = new PointF[4];
		array[0] = new PointF(x, y);
		array[1] = new PointF(x + width, y);
		array[2] = new PointF(x + width, y + height);
		array[3] = new PointF(x, y + height);
		GraphicsPath graphicsPath = new GraphicsPath();
		// This order traces the outline of a rectangle.
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
