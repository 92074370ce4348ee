/*
 * Builds a closed outline with one rounded end and one pointed end, joined by straight top and
 * bottom edges. shape.flipType chooses which end is rounded.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SegmentedBracketShape : ShapeBase
{
	internal SegmentedBracketShape(IGraphicsCanvas graphics, float offsetX, float offsetY, DrawingShape drawingShape)
		: base(graphics, offsetX, offsetY, drawingShape)
	{
	}

	internal override GraphicsPath CreateSegmentedBracketPath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		// A flipType of 1 or 2 rounds the right end and points the left end at mid-height, and 3
		// or 4 mirrors this. With width 120 the round end's ellipse is 40 wide and the straight
		// edges run from 20 to 100. Any other value adds no segments.
		switch (shape.flipType)
		{
		case 1:
		case 2:
			graphicsPath.AddArc(x + 2f * width / 3f, y, width / 3f, height, 270f, 180f);
			graphicsPath.AddLine(x + 5f * width / 6f, y + height, x + width / 6f, y + height);
			graphicsPath.AddLine(x + width / 6f, y + height, x, y + height / 2f);
			graphicsPath.AddLine(x, y + height / 2f, x + width / 6f, y);
			graphicsPath.AddLine(x + width / 6f, y, x + 5f * width / 6f, y);
			break;
		case 3:
		case 4:
			graphicsPath.AddArc(x, y, width / 3f, height, 90f, 180f);
			graphicsPath.AddLine(x + width / 6f, y, x + 5f * width / 6f, y);
			graphicsPath.AddLine(x + 5f * width / 6f, y, x + width, y + height / 2f);
			graphicsPath.AddLine(x + width, y + height / 2f, x + 5f * width / 6f, y + height);
			graphicsPath.AddLine(x + 5f * width / 6f, y + height, x + width / 6f, y + height);
			break;
		}
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
