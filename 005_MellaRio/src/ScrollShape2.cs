/*
 * Builds a rectangle outline whose four corners are cut by inward quarter-circle arcs of radius
 * val, each centred on its corner, with straight edges joining them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core;

internal class ScrollShape2 : ShapeBase2
{
	internal ScrollShape2(IGraphicsCanvas canvas, float left, float top, DiagramElement element)
		: base(canvas, left, top, element)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[8];
		float arcSide;
		float val = 0f;
		if (element.Controller.Parameters.Count > 0)
		{
			// The first shape parameter is scaled by adjustScale against the shorter side; without
			// a parameter, val is 0.13 of the height, so a 100 by 60 rectangle gives 7.8.
			val = Math.Min(rect.Width, rect.Height) * System.Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[0]).GetValue()) / adjustScale;
		}
		else
		{
			val = rect.Height * 0.13f;
		}
		if (val <= 0f)
		{
			graphicsPath.AddRectangle(rect);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		arcSide = val * 2f;
		SizeF size = new SizeF(arcSide, arcSide);
		// Moving rect's origin to the offset minus val keeps Width and Height, so Right and Bottom
		// later place the arc box of side 2 * val centred on each corner in turn.
		rect.X = 0f - val + offsetX;
		rect.Y = 0f - val + offsetY;
		points[0] = new PointF(val + offsetX, offsetY);
		points[1] = new PointF(rect.Width - val + offsetX, offsetY);
		points[2] = new PointF(rect.Width + offsetX, val + offsetY);
		points[3] = new PointF(rect.Width + offsetX, rect.Height - val + offsetY);
		points[4] = new PointF(rect.Width - val + offsetX, rect.Height + offsetY);
		points[5] = new PointF(val + offsetX, rect.Height + offsetY);
		points[6] = new PointF(offsetX, rect.Height - val + offsetY);
		points[7] = new PointF(offsetX, val + offsetY);
		graphicsPath.AddLine(points[6], points[7]);
		RectangleF arcRect = new RectangleF(rect.Location, size);
		// Each arc sweeps -90 degrees between the two edge points nearest its corner; this one
		// runs from points[7] to points[0].
		graphicsPath.AddArc(arcRect, 90f, -90f);
		graphicsPath.AddLine(points[0], points[1]);
		arcRect.X = rect.Right;
		graphicsPath.AddArc(arcRect, 180f, -90f);
		graphicsPath.AddLine(points[2], points[3]);
		arcRect.Y = rect.Bottom;
		graphicsPath.AddArc(arcRect, 270f, -90f);
		graphicsPath.AddLine(points[4], points[5]);
		arcRect.X = rect.Left;
		graphicsPath.AddArc(arcRect, 360f, -90f);
		graphicsPath.AddLine(points[6], points[7]);
		return graphicsPath;
	}
}
