/*
 * Builds a closed outline of a rectangle with a square notch cut from each corner. It is traced as
 * twelve points, going clockwise from the left edge and offset by hel and hem.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class NotchedFrameShape : ShapeBase2
{
	internal NotchedFrameShape(RenderContext context, float offsetX, float offsetY, ShapeStyle style) : base(context, offsetX, offsetY, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[12];
		float notch = 0f;
		// The notch side is 0.24 of the shorter side by default, or the first adjust value in
		// 1/21600 units of that side. A 100 × 50 box gives 12 by default, or 12.5 for a value of
		// 5400.
		if (ShapeContext.aurl.agsc.Count <= 0)
		{
			notch = Math.Min(bounds.Width, bounds.Height) * 0.24f;
		}
		else
		{
			notch = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 21600f;
		}
		// A zero or negative notch falls back to the plain bounds rectangle, which uses bounds.X
		// and bounds.Y rather than hel and hem.
		if (notch <= 0f)
		{
			graphicsPath.AddRectangle(bounds);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		points[0] = new PointF(hel, notch + hem);
		points[1] = new PointF(notch + hel, notch + hem);
		points[2] = new PointF(notch + hel, hem);
		points[3] = new PointF(bounds.Width - notch + hel, hem);
		points[4] = new PointF(bounds.Width - notch + hel, notch + hem);
		points[5] = new PointF(bounds.Width + hel, notch + hem);
		points[6] = new PointF(bounds.Width + hel, bounds.Height - notch + hem);
		points[7] = new PointF(bounds.Width - notch + hel, bounds.Height - notch + hem);
		points[8] = new PointF(bounds.Width - notch + hel, bounds.Height + hem);
		points[9] = new PointF(notch + hel, bounds.Height + hem);
		points[10] = new PointF(notch + hel, bounds.Height - notch + hem);
		points[11] = new PointF(hel, bounds.Height - notch + hem);
		// The twelfth line returns to points[0], so the outline is already joined before
		// CloseFigure.
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[7]);
		graphicsPath.AddLine(points[7], points[8]);
		graphicsPath.AddLine(points[8], points[9]);
		graphicsPath.AddLine(points[9], points[10]);
		graphicsPath.AddLine(points[10], points[11]);
		graphicsPath.AddLine(points[11], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
