/*
 * Draws an ellipse box crossed by two diagonals, then the element's text. The fill is skipped when
 * Sizer reports method_0, and the outline when Spacer does. The smoothing mode saved at the start
 * is restored only after base.DrawText, so the text is anti-aliased too.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class EllipseShape : ShapeBase2 {
	internal EllipseShape(IGraphicsCanvas canvas, float x, float y, DiagramElement element) : base(canvas, x, y, element) {
	}

	internal override void DrawShape() {
		SmoothingMode oldMode = interface83_0.GetSmoothingMode();
		interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
		float x = float_4;
		float y = float_5;
		float width = Parent.Bounds().Width;
		float height = Parent.Bounds().Height;
		RectangleF rect = new RectangleF(x, y, width, height);
		System.Drawing.Pen pen = DrawingHelper.smethod_4(Parent.Spacer());
		GraphicsPath path = new GraphicsPath();
		path.AddEllipse(rect);
		System.Drawing.Brush brush = DrawingHelper.smethod_0(Parent.Sizer(), path);
		if (!Parent.Sizer().method_0()) {
			interface83_0.FillRectF(brush, rect);
		}
		if (!Parent.Spacer().method_0()) {
			interface83_0.DrawRectFloats(pen, x, y, width, height);
			// Each diagonal joins two points computed as centre plus radius times cosine and
			// centre minus radius times sine. The minus flips the screen's downward Y. The angle
			// pairs 45/225 and 135/315 are each half a turn apart, so both lines pass through the
			// centre.
			interface83_0.DrawLineFloats(pen, x + width / 2f + (float)(width / 2f * Math.Cos(AngleConverter2.ToRadians(45.0))), y + height / 2f - (float)(height / 2f * Math.Sin(AngleConverter2.ToRadians(45.0))), x + width / 2f + (float)(width / 2f * Math.Cos(AngleConverter2.ToRadians(225.0))), y + height / 2f - (float)(height / 2f * Math.Sin(AngleConverter2.ToRadians(225.0))), -1, -1);
			interface83_0.DrawLineFloats(pen, x + width / 2f + (float)(width / 2f * Math.Cos(AngleConverter2.ToRadians(135.0))), y + height / 2f - (float)(height / 2f * Math.Sin(AngleConverter2.ToRadians(135.0))), x + width / 2f + (float)(width / 2f * Math.Cos(AngleConverter2.ToRadians(315.0))), y + height / 2f - (float)(height / 2f * Math.Sin(AngleConverter2.ToRadians(315.0))), -1, -1);
		}
		base.DrawText();
		interface83_0.SetSmoothingMode(oldMode);
	}
}
