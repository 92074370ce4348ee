/*
 * Builds a capsule-like outline spanning the bounds: two half-ellipses, each 30 percent of the
 * width wide and the full height tall, joined by straight top and bottom edges.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TabShape : ShapePainter2
{
	internal TabShape(RenderContext2 context, float firstValue, float secondValue, ShapeStyle5 style)
		: base(context, firstValue, secondValue, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		// For a width of 100, the flat edges run from x+15 to x+85, and the last line ends where
		// this first arc begins.
		graphicsPath.AddArc(x + 0.7f * width, y, 0.3f * width, height, 270f, 180f);
		graphicsPath.AddLine(x + 0.85f * width, y + height, x + 0.15f * width, y + height);
		graphicsPath.AddArc(x, y, 0.3f * width, height, 90f, 180f);
		graphicsPath.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);
		return graphicsPath;
	}
}
