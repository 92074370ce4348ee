/*
 * Draws a rectangle with two diagonal strokes and then its text, with anti-aliasing switched on
 * for this call only. The rectangle sits at OffsetX and OffsetY with the size of AppState's
 * bounds. The fill is painted first so the outline and diagonals land on top, and each is skipped
 * when its style reports none.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
internal class CrossedRectangleShape : ShapeBase
{
	internal CrossedRectangleShape(RenderContext3 context, float x, float y, ShapeStyle style)
	: base(context, x, y, style)
	{
	}
	internal override void Draw()
	{
		// Saved so that the caller's smoothing mode is put back at the end.
		System.Drawing.Drawing2D.SmoothingMode smoothingModeValue = Painter.GetSmoothingMode();
		Painter.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		float num = OffsetX;
		float num2 = OffsetY;
		float num3 = AppState.GetBounds().Width;
		float num4 = AppState.GetBounds().Height;
		System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(num, num2, num3, num4);
		System.Drawing.Pen pen = DrawingHelper.CreatePen(AppState.GetLine());
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddRectangle(rectangleF);
		System.Drawing.Brush brush = DrawingHelper.CreatePathBrush(AppState.GetFill(), graphicsPath);
		if (!AppState.GetFill().IsNoFill())
		{
			Painter.FillRectangle(brush, rectangleF);
		}
		if (!AppState.GetLine().IsNoLine())
		{
			// The diagonals end at 45, 135, 225 and 315 degrees on the ellipse inscribed in the
			// rectangle, not at its corners. For 200 by 100 at 0,0 the first runs from (170.71,
			// 14.64) to (29.29, 85.36). Y is subtracted so that positive angles point up on
			// screen.
			float centerX = num + num3 / 2f;
			float centerY = num2 + num4 / 2f;
			float radiusX = num3 / 2f;
			float radiusY = num4 / 2f;
			Painter.DrawRectangle(pen, num, num2, num3, num4);
			Painter.DrawLine(pen,
				centerX + (float)(radiusX * System.Math.Cos(AngleConverter2.ToRadians(45d))),
				centerY - (float)(radiusY * System.Math.Sin(AngleConverter2.ToRadians(45d))),
				centerX + (float)(radiusX * System.Math.Cos(AngleConverter2.ToRadians(225d))),
				centerY - (float)(radiusY * System.Math.Sin(AngleConverter2.ToRadians(225d))));
			Painter.DrawLine(pen,
				centerX + (float)(radiusX * System.Math.Cos(AngleConverter2.ToRadians(135d))),
				centerY - (float)(radiusY * System.Math.Sin(AngleConverter2.ToRadians(135d))),
				centerX + (float)(radiusX * System.Math.Cos(AngleConverter2.ToRadians(315d))),
				centerY - (float)(radiusY * System.Math.Sin(AngleConverter2.ToRadians(315d))));
		}
		// Text is drawn after the strokes so it sits on top of them.
		base.DrawContent();
		Painter.SetSmoothingMode(smoothingModeValue);
	}
}
