/*
 * Builds an 11-vertex zigzag polygon scaled to the bounds' width and height, with one vertex on a
 * corner of the box as its far point. ShapeHost.aurq chooses one of four mirror images of the same
 * outline. The polygon is positioned at hfa and hfb rather than at bounds.X and bounds.Y.
 */
using MellaRio.Core;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class StarShape3 : ShapeBase
{
	internal StarShape3(RenderContext context, float width, float height, ShapeStyle style) : base(context, width, height, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float x = hfa;
		float y = hfb;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] points = new PointF[11];
		// Each vertex is a fixed fraction of width and height, so with width 200 and height 100,
		// case 1 puts points[4] at (x + 154, y + 56).
		switch (ShapeHost.aurq)
		{
		// Value 1 is the base layout, which reaches the bottom-right corner (x + width, y +
		// height) at points[6].
		case 1:
			points[0] = new PointF(x, y + 0.18f * height);
			points[1] = new PointF(x + 0.4f * width, y);
			points[2] = new PointF(x + 0.6f * width, y + 0.28f * height);
			points[3] = new PointF(x + 0.51f * width, y + 0.32f * height);
			points[4] = new PointF(x + 0.77f * width, y + 0.56f * height);
			points[5] = new PointF(x + 0.7f * width, y + 0.6f * height);
			points[6] = new PointF(x + width, y + height);
			points[7] = new PointF(x + 0.47f * width, y + 0.7f * height);
			points[8] = new PointF(x + 0.59f * width, y + 0.65f * height);
			points[9] = new PointF(x + 0.24f * width, y + 0.46f * height);
			points[10] = new PointF(x + 0.35f * width, y + 0.4f * height);
			break;
		// Value 2 is value 1 flipped top to bottom, so each y fraction f becomes 1 - f, and its
		// far point lies at the top-right corner.
		case 2:
			points[0] = new PointF(x + width, y);
			points[1] = new PointF(x + 0.7f * width, y + 0.4f * height);
			points[2] = new PointF(x + 0.77f * width, y + 0.44f * height);
			points[3] = new PointF(x + 0.51f * width, y + 0.68f * height);
			points[4] = new PointF(x + 0.6f * width, y + 0.72f * height);
			points[5] = new PointF(x + 0.4f * width, y + height);
			points[6] = new PointF(x, y + 0.82f * height);
			points[7] = new PointF(x + 0.35f * width, y + 0.6f * height);
			points[8] = new PointF(x + 0.24f * width, y + 0.54f * height);
			points[9] = new PointF(x + 0.59f * width, y + 0.35f * height);
			points[10] = new PointF(x + 0.47f * width, y + 0.3f * height);
			break;
		// Value 3 is value 2 flipped left to right, so its far point lies at the top-left corner.
		case 3:
			points[0] = new PointF(x, y);
			points[1] = new PointF(x + 0.3f * width, y + 0.4f * height);
			points[2] = new PointF(x + 0.23f * width, y + 0.44f * height);
			points[3] = new PointF(x + 0.49f * width, y + 0.68f * height);
			points[4] = new PointF(x + 0.4f * width, y + 0.72f * height);
			points[5] = new PointF(x + 0.6f * width, y + height);
			points[6] = new PointF(x + width, y + 0.82f * height);
			points[7] = new PointF(x + 0.65f * width, y + 0.6f * height);
			points[8] = new PointF(x + 0.76f * width, y + 0.54f * height);
			points[9] = new PointF(x + 0.41f * width, y + 0.35f * height);
			points[10] = new PointF(x + 0.53f * width, y + 0.3f * height);
			break;
		// Value 4 is value 1 flipped left to right, so its far point lies at the bottom-left
		// corner.
		case 4:
			points[0] = new PointF(x + width, y + 0.18f * height);
			points[1] = new PointF(x + 0.6f * width, y);
			points[2] = new PointF(x + 0.4f * width, y + 0.28f * height);
			points[3] = new PointF(x + 0.49f * width, y + 0.32f * height);
			points[4] = new PointF(x + 0.23f * width, y + 0.56f * height);
			points[5] = new PointF(x + 0.3f * width, y + 0.6f * height);
			points[6] = new PointF(x, y + height);
			points[7] = new PointF(x + 0.53f * width, y + 0.7f * height);
			points[8] = new PointF(x + 0.41f * width, y + 0.65f * height);
			points[9] = new PointF(x + 0.76f * width, y + 0.46f * height);
			points[10] = new PointF(x + 0.65f * width, y + 0.4f * height);
			break;
		}
		graphicsPath.AddPolygon(points);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
