/*
 * Builds a GraphicsPath for a rectangle with one corner rounded, the corner chosen by
 * ShapeData.arme. The radius is 16 percent of the shorter side when ShapeData.armr is null or its
 * mmn list is empty. Otherwise it is mmn[0] parts of 100000 of that side, and a radius of zero or
 * less gives a plain rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PartialRoundShape : ShapePainter2
{
	internal PartialRoundShape(RenderContext2 context, float firstValue, float secondValue, ShapeStyle5 style)
		: base(context, firstValue, secondValue, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float radius = 0f;
		float diameter = 0f;
		GraphicsPath graphicsPath = new GraphicsPath();
		if (ShapeData.armr == null)
		{
			radius = Math.Min(bounds.Width, bounds.Height) * 0.16f;
		}
		else if (ShapeData.armr.mmn.Count <= 0)
		{
			radius = Math.Min(bounds.Width, bounds.Height) * 0.16f;
		}
		else
		{
			// For example, bounds of 300 by 120 with mmn[0] of 50000 give a radius of 120 * 50000
			// / 100000 = 60, drawn in a corner square 120 wide.
			radius = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(ShapeData.armr.mmn[0]) / 100000f;
		}
		if (radius <= 0f)
		{
			graphicsPath.AddRectangle(bounds);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		diameter = radius * 2f;
		SizeF size = new SizeF(diameter, diameter);
		RectangleF rect = new RectangleF(bounds.Location, size);
		PointF[] points = new PointF[5];
		// Here 1 rounds top-right, 2 bottom-right, 3 bottom-left and 4 top-left, a different
		// mapping from the one MultiCornerShape uses for the same field. Any other value leaves
		// the path empty.
		int corner = ShapeData.arme;
		switch (corner)
		{
		case 1:
			points[0] = new PointF(bounds.X, bounds.Y);
			points[1] = new PointF(bounds.Right - radius, bounds.Y);
			points[2] = new PointF(bounds.Right, radius + bounds.Y);
			points[3] = new PointF(bounds.Right, bounds.Bottom);
			points[4] = new PointF(bounds.X, bounds.Bottom);
			rect.X = bounds.Right - diameter;
			graphicsPath.AddArc(rect, 270f, 90f);
			graphicsPath.AddLine(points[3], points[4]);
			graphicsPath.AddLine(points[4], points[0]);
			break;
		case 2:
			points[0] = new PointF(bounds.X, bounds.Y);
			points[1] = new PointF(bounds.Right, bounds.Y);
			points[2] = new PointF(bounds.Right, bounds.Bottom - radius);
			points[3] = new PointF(bounds.Right - radius, bounds.Bottom);
			points[4] = new PointF(bounds.X, bounds.Bottom);
			graphicsPath.AddLine(points[0], points[1]);
			rect.X = bounds.Right - diameter;
			rect.Y = bounds.Bottom - diameter;
			graphicsPath.AddArc(rect, 0f, 90f);
			graphicsPath.AddLine(points[4], points[0]);
			break;
		case 3:
			points[0] = new PointF(bounds.X, bounds.Y);
			points[1] = new PointF(bounds.Right, bounds.Y);
			points[2] = new PointF(bounds.Right, bounds.Bottom);
			points[3] = new PointF(bounds.Right - radius, bounds.Bottom);
			points[4] = new PointF(bounds.X, bounds.Bottom - radius);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			rect.X = bounds.Right - diameter;
			rect.Y = bounds.Bottom - diameter;
			rect.X = bounds.Left;
			// The square ends up at the left edge, one diameter above the bottom, so the 90-to-180
			// sweep rounds the bottom-left corner.
			graphicsPath.AddArc(rect, 90f, 90f);
			break;
		case 4:
			points[0] = new PointF(radius + bounds.X, bounds.Y);
			points[1] = new PointF(bounds.Right, bounds.Y);
			points[2] = new PointF(bounds.Right, bounds.Bottom);
			points[3] = new PointF(bounds.X, bounds.Bottom);
			points[4] = new PointF(bounds.X, radius + bounds.Y);
			graphicsPath.AddArc(rect, 180f, 90f);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[3]);
			break;
		}
		// CloseFigure adds the remaining edge from the last segment's end back to the start of the
		// first one.
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
