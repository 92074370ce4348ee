/*
 * Builds a parallelogram outline whose top and bottom edges are offset by a slant equal to 30% of
 * the shorter side. Orientations 1 and 3 lean one way, and 2 and 4 lean the other.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ParallelogramShape : ShapeBase
{
	internal ParallelogramShape(RenderContext context, float x, float y, ShapeStyle style)
		: base(context, x, y, style)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		PointF[] points = new PointF[4];
		// With bounds of 200 by 100 the slant is 30, so the top edge runs from x = 30 to x = 200.
		float slant = 0.3f * Math.Min(bounds.Width, bounds.Height);
		switch (Style.Orientation)
		{
		case 1:
		case 3:
			// Corners are placed from OffsetX and OffsetY rather than from bounds.X and bounds.Y.
			points[0] = new PointF(slant + OffsetX, OffsetY);
			points[1] = new PointF(bounds.Width + OffsetX, OffsetY);
			points[2] = new PointF(bounds.Width - slant + OffsetX, bounds.Height + OffsetY);
			points[3] = new PointF(OffsetX, bounds.Height + OffsetY);
			break;
		case 2:
		case 4:
			points[0] = new PointF(OffsetX, OffsetY);
			points[1] = new PointF(bounds.Width - slant + OffsetX, OffsetY);
			points[2] = new PointF(bounds.Width + OffsetX, bounds.Height + OffsetY);
			points[3] = new PointF(slant + OffsetX, bounds.Height + OffsetY);
			break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
