/*
 * Builds a closed diamond path whose four points are the midpoints of the sides of a box the size
 * of bounds, placed at the renderer's origin.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DiamondShape2 : ShapeRenderer3
{
	internal DiamondShape2(RenderContext2 context, float offsetX, float offsetY, ShapeStyle style) : base(context, offsetX, offsetY, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[4];
		// Only the size of bounds is used; the position comes from OriginLeft and OriginTop. A 100
		// by 60 box at (10, 5) gives the points (60, 5), (110, 35), (60, 65) and (10, 35).
		array[0] = new PointF(bounds.Width / 2f + OriginLeft, OriginTop);
		array[1] = new PointF(bounds.Width + OriginLeft, bounds.Height / 2f + OriginTop);
		array[2] = new PointF(bounds.Width / 2f + OriginLeft, bounds.Height + OriginTop);
		array[3] = new PointF(OriginLeft, bounds.Height / 2f + OriginTop);
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
