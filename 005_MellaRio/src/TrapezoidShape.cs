/*
 * Builds a four-sided outline whose top and bottom edges are offset from each other by 0.3 times
 * the shorter side. shape.flipType chooses the direction of the lean.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TrapezoidShape : ShapeBase
{
	internal TrapezoidShape(IGraphicsCanvas graphics, float offsetX, float offsetY, DrawingShape drawingShape)
		: base(graphics, offsetX, offsetY, drawingShape)
	{
	}

	internal override GraphicsPath CreateTrapezoidPath(RectangleF bounds)
	{
		PointF[] points = new PointF[4];
		float inset = 0.3f * Math.Min(bounds.Width, bounds.Height);
		// For 200 by 100 the inset is 30, so flipType 1 or 3 gives a top edge from 30 to 200 and a
		// bottom edge from 0 to 170. A flipType of 2 or 4 reverses this. Any other value leaves
		// all four points at (0, 0).
		switch (shape.flipType)
		{
		case 1:
		case 3:
			points[0] = new PointF(inset + left, top);
			points[1] = new PointF(bounds.Width + left, top);
			points[2] = new PointF(bounds.Width - inset + left, bounds.Height + top);
			points[3] = new PointF(left, bounds.Height + top);
			break;
		case 2:
		case 4:
			points[0] = new PointF(left, top);
			points[1] = new PointF(bounds.Width - inset + left, top);
			points[2] = new PointF(bounds.Width + left, bounds.Height + top);
			points[3] = new PointF(inset + left, bounds.Height + top);
			break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
