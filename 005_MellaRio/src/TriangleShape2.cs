/*
 * Builds a closed isosceles triangle spanning the bounds' width and height, offset by hfa and hfb,
 * that points up or down according to ShapeHost.aurq.
 */
using MellaRio.Core;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TriangleShape2 : ShapeBase
{
	internal TriangleShape2(RenderContext context, float width, float height, ShapeStyle style) : base(context, width, height, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[3];
		float halfWidth = bounds.Width / 2f;
		switch (ShapeHost.aurq)
		{
		// Values 1 and 4 put the apex at the middle of the top edge, at hfa + 40 for width 80,
		// with the base along the bottom. Values 2 and 3 put the base along the top and the apex
		// at the bottom middle.
		case 1:
		case 4:
			points[0] = new PointF(halfWidth + hfa, hfb);
			points[1] = new PointF(bounds.Width + hfa, bounds.Height + hfb);
			points[2] = new PointF(hfa, bounds.Height + hfb);
			break;
		case 2:
		case 3:
			points[0] = new PointF(hfa, hfb);
			points[1] = new PointF(bounds.Width + hfa, hfb);
			points[2] = new PointF(halfWidth + hfa, bounds.Height + hfb);
			break;
		}
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
