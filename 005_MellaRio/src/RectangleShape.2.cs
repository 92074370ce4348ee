/*
 * Returns a path that holds only the given rectangle, unchanged.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RectangleShape : ShapeRenderer3
{
	internal RectangleShape(RenderContext2 parCanvas, float parX, float parY, ShapeStyle parShapeBean)
		: base(parCanvas, parX, parY, parShapeBean)
	{
	}

	internal override GraphicsPath getPath(RectangleF parRect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(parRect);
		return graphicsPath;
	}
}
