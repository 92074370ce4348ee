/*
 * Builds a band outline with one convex and one concave half-elliptical end, mirrored according to
 * class1065_0.int_3.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BracketShape2 : ShapeBase
{
	internal BracketShape2(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
	{
	}

	internal override GraphicsPath BuildPath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		// Values 1 and 2 put the convex end on the left, and 3 and 4 put it on the right; any
		// other value returns an empty path.
		switch (class1065_0.int_3)
		{
		case 1:
		case 2:
			graphicsPath.AddArc(x, y, 0.3f * width, height, 90f, 180f);
			graphicsPath.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);
			// A negative sweep runs counterclockwise, so this half-ellipse bows into the band
			// instead of out of it.
			graphicsPath.AddArc(x + 0.85f * width, y, 0.3f * width, height, 270f, -180f);
			graphicsPath.AddLine(x + 0.85f * width, y + height, x + 0.15f * width, y + height);
			break;
		case 3:
		case 4:
			graphicsPath.AddLine(x, y, x + 0.15f * width, y);
			graphicsPath.AddArc(x + bounds.Width * 0.7f, y, 0.3f * width, height, 270f, 180f);
			graphicsPath.AddLine(x + 0.85f * width, y + height, x, y + height);
			graphicsPath.AddArc(x - 0.15f * width, y, 0.3f * width, height, 90f, -180f);
			break;
		}
		return graphicsPath;
	}
}
