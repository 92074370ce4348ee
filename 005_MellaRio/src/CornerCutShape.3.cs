/*
 * Builds a four-sided outline whose shape depends on the shared GuideStateCodes.Current value.
 * Values 1 to 4 each move one corner inward by 20% of the height; any other value gives the full
 * rectangle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CornerCutShape : ShapeBase2
{
	internal CornerCutShape(ShapeContext context, float width, float height, ShapeOptions options) : base(context, width, height, options)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] points;
		// The corners are top-left (1), bottom-left (2), bottom-right (3) and top-right (4). With
		// height 50, the moved corner shifts 10 units vertically.
		switch (GuideStateCodes.Current)
		{
		case 1:
			points = new PointF[]
			{
				new PointF(x, y + 0.2f * bounds.Height),
				new PointF(x + width, y),
				new PointF(x + width, y + height),
				new PointF(x, y + height)
			};
			break;
		case 2:
			points = new PointF[]
			{
				new PointF(x, y),
				new PointF(x + width, y),
				new PointF(x + width, y + height),
				new PointF(x, y + 0.8f * height)
			};
			break;
		case 3:
			points = new PointF[]
			{
				new PointF(x, y),
				new PointF(x + width, y),
				new PointF(x + width, y + 0.8f * height),
				new PointF(x, y + height)
			};
			break;
		case 4:
			points = new PointF[]
			{
				new PointF(x, y),
				new PointF(x + width, y + 0.2f * height),
				new PointF(x + width, y + height),
				new PointF(x, y + height)
			};
			break;
		default:
			points = new PointF[]
			{
				new PointF(x, y),
				new PointF(x + width, y),
				new PointF(x + width, y + height),
				new PointF(x, y + height)
			};
			break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
