/*
 * Draws a rectangle with two diagonal lines crossing at its centre, then the text, and restores
 * the canvas smoothing mode afterwards. The diagonals end on the ellipse inscribed in the
 * rectangle, not at its corners.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class EllipseCrossShape : ShapeBase
{
	internal EllipseCrossShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
	{
	}

	internal override void DrawBody()
	{
		SmoothingMode smoothingMode = interface83_0.GetSmoothingMode();
		interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
		// Position comes from float_4 and float_5 and size from Frame(), unlike DiamondCrossShape,
		// which uses float_0, float_1, Width() and Height().
		float left = float_4;
		float top = float_5;
		float width = class1065_0.Frame().Width;
		float height = class1065_0.Frame().Height;
		RectangleF rectangleF = new RectangleF(left, top, width, height);
		Pen pen = GraphicsHelper.CreateLinePen(class1065_0.Outline());
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle(rectangleF);
		// The brush is built before the fill test, so it is created even when no fill is drawn.
		Brush brush = GraphicsHelper.CreatePathFillBrush(class1065_0.TextBody(), path);
		if (!class1065_0.TextBody().method_1())
		{
			interface83_0.FillRectF(brush, rectangleF);
		}
		if (!class1065_0.Outline().method_3())
		{
			interface83_0.DrawRectFloats(pen, left, top, width, height);
			// The point at angle a on the inscribed ellipse is (centre x + w/2·cos a, centre y −
			// h/2·sin a); y is subtracted because screen y grows downward. For a 100 by 60
			// rectangle at (0,0), 45° gives (85.36, 8.79) and 225° gives (14.64, 51.21).
			interface83_0.DrawLineFloats(pen, left + width / 2f + (float)((double)(width / 2f) * Math.Cos(AngleConverter.DegreesToRadians(45.0))), top + height / 2f - (float)((double)(height / 2f) * Math.Sin(AngleConverter.DegreesToRadians(45.0))), left + width / 2f + (float)((double)(width / 2f) * Math.Cos(AngleConverter.DegreesToRadians(225.0))), top + height / 2f - (float)((double)(height / 2f) * Math.Sin(AngleConverter.DegreesToRadians(225.0))), -1, -1);
			interface83_0.DrawLineFloats(pen, left + width / 2f + (float)((double)(width / 2f) * Math.Cos(AngleConverter.DegreesToRadians(135.0))), top + height / 2f - (float)((double)(height / 2f) * Math.Sin(AngleConverter.DegreesToRadians(135.0))), left + width / 2f + (float)((double)(width / 2f) * Math.Cos(AngleConverter.DegreesToRadians(315.0))), top + height / 2f - (float)((double)(height / 2f) * Math.Sin(AngleConverter.DegreesToRadians(315.0))), -1, -1);
		}
		base.DrawText();
		interface83_0.SetSmoothingMode(smoothingMode);
	}
}
