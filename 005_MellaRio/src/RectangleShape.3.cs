/*
 * Gives ShapeElement a plain rectangular outline: CreatePath returns a path holding just the given
 * bounds, with no variants or adjustments.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class RectangleShape : ShapeElement
{
	internal RectangleShape(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(bounds);
		return graphicsPath;
	}
}
