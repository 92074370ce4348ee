/*
 * Builds the outline path for ShapeBase: a band whose two ends are half-ellipses 0.3 of the width
 * across, joined by straight top and bottom edges.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BraceShape : ShapeBase
{
	internal BraceShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
	{
	}

	internal override GraphicsPath BuildPath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		// Clockwise from 270° (the top) through 0° to 90°, giving the end that bulges right.
		graphicsPath.AddArc(x + 0.7f * width, y, 0.3f * width, height, 270f, 180f);
		graphicsPath.AddLine(x + 0.85f * width, y + height, x + 0.15f * width, y + height);
		graphicsPath.AddArc(x, y, 0.3f * width, height, 90f, 180f);
		graphicsPath.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);
		return graphicsPath;
	}
}
