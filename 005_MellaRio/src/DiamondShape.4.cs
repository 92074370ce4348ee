/*
 * Builds a rhombus path whose vertices are the midpoints of the bounds' sides, plus a horizontal
 * line joining its left and right vertices.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DiamondShape : ShapeBase
{
	internal DiamondShape(RenderContext context, float width, float height, ShapeStyle style)
		: base(context, width, height, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] points = new PointF[4]
		{
			new PointF(x + width / 2f, y),
			new PointF(x + width, y + height / 2f),
			new PointF(x + width / 2f, y + height),
			new PointF(x, y + height / 2f)
		};
		GraphicsPath obj = new GraphicsPath();
		obj.AddPolygon(points);
		// The polygon is closed, so this line is a separate segment across the middle.
		obj.AddLine(x, y + height / 2f, x + width, y + height / 2f);
		return obj;
	}
}
