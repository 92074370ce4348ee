/*
 * Builds a closed outline in a rectangle, picked by DrawingState.aqec: 1 or 2 give a flat left
 * side with a half-ellipse on the right, 3 or 4 the mirror image, and any other value returns an
 * empty path.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BracketShapePath : ShapeBase
{
	internal BracketShapePath(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
	{
		float x = A_0.X;
		float y = A_0.Y;
		float width = A_0.Width;
		float height = A_0.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		switch (DrawingState.aqec)
		{
		case 1:
		case 2:
			graphicsPath.AddLine(x, y, x + 0.5f * width, y);
			// Sweeping 180 degrees from 270 traces the right half of the ellipse, from top centre
			// down to bottom centre.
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
