/*
 * Builds an eight-sided outline by cutting an equal inset off each corner of the shape rectangle.
 * The inset comes from the first shape parameter scaled by adjustScale against the shorter side
 * or, when there is no parameter, is 0.3 of the shorter side.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core;

internal class OctagonShape : ShapeBase2
{
	internal OctagonShape(IGraphicsCanvas canvas, float left, float top, DiagramElement element)
		: base(canvas, left, top, element)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float inset = ((element.Controller.Parameters.Count <= 0) ? (Math.Min(rect.Width, rect.Height) * 0.3f) : (Math.Min(rect.Width, rect.Height) * (System.Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[0]).GetValue()) / adjustScale)));
		// A zero or negative inset falls back to the plain rectangle, which is placed by rect
		// itself rather than by the offsets.
		if (inset <= 0f)
		{
			graphicsPath.AddRectangle(rect);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// Example: a 100 by 60 rectangle with no parameter gives an inset of 18, so the top edge
		// runs from x 18 to 82 and the right edge from y 18 to 42, before the offsets are added.
		PointF[] points = new PointF[8]
		{
			new PointF(inset + offsetX, offsetY),
			new PointF(rect.Width - inset + offsetX, offsetY),
			new PointF(rect.Width + offsetX, inset + offsetY),
			new PointF(rect.Width + offsetX, rect.Height - inset + offsetY),
			new PointF(rect.Width - inset + offsetX, rect.Height + offsetY),
			new PointF(inset + offsetX, rect.Height + offsetY),
			new PointF(offsetX, rect.Height - inset + offsetY),
			new PointF(offsetX, inset + offsetY)
		};
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[7]);
		graphicsPath.AddLine(points[7], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
