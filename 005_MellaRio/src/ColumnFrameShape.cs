/*
 * Draws a rectangle with two vertical dividers at one eighth and seven eighths of its width, then
 * places the title in the band between them. DrawShape fills and outlines under anti-aliasing. It
 * calls DrawText before restoring the old smoothing mode. DrawText narrows the text box so it fits
 * between the dividers.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ColumnFrameShape : ShapeBase2 {
	internal ColumnFrameShape(IGraphicsCanvas canvas, float x, float y, DiagramElement element) : base(canvas, x, y, element) {
	}

	internal override void DrawShape() {
		float x = float_4;
		float y = float_5;
		float width = Parent.Bounds().Width;
		float height = Parent.Bounds().Height;
		RectangleF rect = new RectangleF(x, y, width, height);
		SmoothingMode oldMode = interface83_0.GetSmoothingMode();
		interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle(rect);
		System.Drawing.Brush brush = DrawingHelper.smethod_0(Parent.Sizer(), path);
		System.Drawing.Pen pen = DrawingHelper.smethod_4(Parent.Spacer());
		// Fill and frame are separate switches. A true Sizer().method_0() skips the fill, and a
		// true Spacer().method_0() skips the outline and both dividers.
		if (!Parent.Sizer().method_0()) {
			interface83_0.FillRectangleFSpan(brush, rect, -1f);
		}
		if (!Parent.Spacer().method_0()) {
			interface83_0.DrawRectOutlineFloats(pen, x, y, width, height);
			interface83_0.DrawLineFloats(pen, x + width / 8f, y, x + width / 8f, y + height, -1, -1);
			interface83_0.DrawLineFloats(pen, x + (7f * width / 8f), y, x + (7f * width / 8f), y + height, -1, -1);
		}
		DrawText();
		interface83_0.SetSmoothingMode(oldMode);
	}

	internal override void DrawText() {
		interface83_0.ResetClip();
		// The box is three quarters of the bounds width, and it is later shifted right by
		// Parent.Width()/8. With a width of 80, it starts 10 past the left edge and is 60 wide, so
		// it ends at the divider at 70.
		RectangleF textRect = new RectangleF(Parent.Bounds().X, Parent.Bounds().Y, Parent.Bounds().Width * 3f / 4f, Parent.Bounds().Height);
		if (!Parent.Spacer().method_0()) {
			textRect.Inflate(-(Parent.Spacer().method_12() / 2f), -(Parent.Spacer().method_12() / 2f));
		}
		float indent = DrawingHelper.smethod_14(Parent.TextFont());
		if (Parent.PrimaryAlignment() != TextAlignment2.const_7) {
			if (Parent.PrimaryAlignment() == TextAlignment2.const_9) {
				textRect.X += indent;
			} else if (Parent.PrimaryAlignment() == default(TextAlignment2) || Parent.PrimaryAlignment() == TextAlignment2.const_8) {
				textRect.Width -= indent;
			}
		} else {
			textRect.X += indent;
		}
		textRect.X += (float)Parent.Background().method_0() + Parent.Width() / 8f;
		textRect.Y += (float)Parent.Background().method_2();
		if (textRect.Height < Parent.TextFont().Height) {
			float offset = (Parent.TextFont().Height - textRect.Height) / 2f;
			textRect = new RectangleF(textRect.X, textRect.Y - offset, textRect.Width, (float)Parent.TextFont().Height);
		}
		DrawingHelper.smethod_6(interface83_0, Parent, textRect, Parent.Title(), Parent.Mode(), Parent.TextFont(), Parent.TextColor(), Parent.PrimaryAlignment(), Parent.SecondaryAlignment());
	}
}
