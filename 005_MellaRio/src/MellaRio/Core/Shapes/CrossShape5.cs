/*
 * Builds the outline of a plus-shaped cross by cutting a square notch from each corner of a box of
 * the given width and height. CreateCrossPath sizes the notch from the first controller parameter
 * or a default, and returns either a closed 12-point outline or, when the notch is not positive, a
 * plain rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MellaRio.Core.Shapes;

internal class CrossShape5 : ShapeBase2
{
	internal CrossShape5(IGraphicsCanvas graphics, float x, float y, DiagramElement owner)
		: base(graphics, x, y, owner)
	{
	}

	internal override GraphicsPath CreateCrossPath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[12];
		float num = 0f;
		if (element.Controller.Parameters.Count > 0)
		{
			// The notch side is the smaller of width and height times the parameter over
			// adjustDivisor, or 0.24 of it; a 100 by 60 box gets 14.4, leaving a horizontal arm
			// 31.2 high and a vertical arm 71.2 wide.
			num = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[0]).GetValue()) / adjustDivisor;
		}
		else
		{
			num = Math.Min(bounds.Width, bounds.Height) * 0.24f;
		}
		if (num <= 0f)
		{
			// The fallback rectangle keeps the position of bounds, whereas the notched outline
			// below sits at offsetX and offsetY and takes only its size from bounds.
			graphicsPath.AddRectangle(bounds);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// Points run clockwise from the left edge of the top-left notch, visiting each notch's
		// edge point, inner corner and next edge point in turn.
		array[0] = new PointF(offsetX, num + offsetY);
		array[1] = new PointF(num + offsetX, num + offsetY);
		array[2] = new PointF(num + offsetX, offsetY);
		array[3] = new PointF(bounds.Width - num + offsetX, offsetY);
		array[4] = new PointF(bounds.Width - num + offsetX, num + offsetY);
		array[5] = new PointF(bounds.Width + offsetX, num + offsetY);
		array[6] = new PointF(bounds.Width + offsetX, bounds.Height - num + offsetY);
		array[7] = new PointF(bounds.Width - num + offsetX, bounds.Height - num + offsetY);
		array[8] = new PointF(bounds.Width - num + offsetX, bounds.Height + offsetY);
		array[9] = new PointF(num + offsetX, bounds.Height + offsetY);
		array[10] = new PointF(num + offsetX, bounds.Height - num + offsetY);
		array[11] = new PointF(offsetX, bounds.Height - num + offsetY);
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[5]);
		graphicsPath.AddLine(array[5], array[6]);
		graphicsPath.AddLine(array[6], array[7]);
		graphicsPath.AddLine(array[7], array[8]);
		graphicsPath.AddLine(array[8], array[9]);
		graphicsPath.AddLine(array[9], array[10]);
		graphicsPath.AddLine(array[10], array[11]);
		graphicsPath.AddLine(array[11], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
