/*
 * Builds a closed outline that is straight on one side and half an ellipse on the other, with
 * shape.flipType choosing the rounded side.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BracketShape : ShapeBase
{
	internal BracketShape(IGraphicsCanvas graphics, float offsetX, float offsetY, DrawingShape drawingShape)
		: base(graphics, offsetX, offsetY, drawingShape)
	{
	}

	internal override GraphicsPath CreateBracketPath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		// A flipType of 1 or 2 rounds the right side with an arc from 270 through 0 to 90 degrees,
		// and 3 or 4 rounds the left. Any other value adds no segments before CloseFigure.
		switch (shape.flipType)
		{
		case 1:
		case 2:
			graphicsPath.AddLine(x, y, x + 0.5f * width, y);
			graphicsPath.AddArc(x, y, width, height, 270f, 180f);
			graphicsPath.AddLine(x + width / 2f, y + height, x, y + height);
			graphicsPath.AddLine(x, y + height, x, y);
			break;
		case 3:
		case 4:
			graphicsPath.AddArc(x, y, width, height, 90f, 180f);
			graphicsPath.AddLine(x + width / 2f, y, x + width, y);
			graphicsPath.AddLine(x + width, y, x + width, y + height);
			graphicsPath.AddLine(x + width, y + height, x + width / 2f, y + height);
			break;
		}
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
