/*
 * Builds the bounds as a closed four-point polygon, listing corners clockwise from top-left. It
 * uses bounds.X and bounds.Y directly rather than the inherited offsets.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RectangleShape : ShapeBase
{
	internal RectangleShape(IGraphicsCanvas graphics, float offsetX, float offsetY, DrawingShape drawingShape)
		: base(graphics, offsetX, offsetY, drawingShape)
	{
	}

	internal override GraphicsPath CreateRectanglePath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] points = new PointF[4]
		{
			new PointF(x, y),
			new PointF(x + width, y),
			new PointF(x + width, y + height),
			new PointF(x, y + height)
		};
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
