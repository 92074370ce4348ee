/*
 * Builds a flat-topped hexagon whose slanted sides cut in by 24% of the shorter bound, and fits
 * the title between those slants. BuildPath stores the cut in the inset field and DrawText reads
 * it. BuildPath must therefore run first for the text box to match the outline; before any
 * BuildPath call, inset is 0.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class HexagonShape : ShapeBase2 {
	private float inset;

	internal HexagonShape(IGraphicsCanvas canvas, float x, float y, DiagramElement element) : base(canvas, x, y, element) {
	}

	internal override GraphicsPath BuildPath(RectangleF bounds) {
		GraphicsPath path = new GraphicsPath();
		// For a 100 by 50 bounds, inset is 12. That puts the top and bottom corners at 12 and 88,
		// and the side points at 0 and 100, halfway down. Corners are offset by float_4 and
		// float_5, not by bounds.X and bounds.Y. A zero or negative size gives inset <= 0, and a
		// plain rectangle is returned instead.
		inset = Math.Min(bounds.Width, bounds.Height) * 0.24f;
		if (inset <= 0f) {
			path.AddRectangle(bounds);
			path.CloseFigure();
			return path;
		}
		PointF[] points = new PointF[6];
		points[0] = new PointF(inset + float_4, float_5);
		points[1] = new PointF(bounds.Width - inset + float_4, float_5);
		points[2] = new PointF(bounds.Width + float_4, bounds.Height / 2f + float_5);
		points[3] = new PointF(bounds.Width - inset + float_4, bounds.Height + float_5);
		points[4] = new PointF(inset + float_4, bounds.Height + float_5);
		points[5] = new PointF(float_4, bounds.Height / 2f + float_5);
		path.AddLine(points[0], points[1]);
		path.AddLine(points[1], points[2]);
		path.AddLine(points[2], points[3]);
		path.AddLine(points[3], points[4]);
		path.AddLine(points[4], points[5]);
		path.AddLine(points[5], points[0]);
		path.CloseFigure();
		return path;
	}

	internal override void DrawText() {
		interface83_0.ResetClip();
		RectangleF textRect = Parent.Bounds();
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
		// Shifting X by inset and cutting Width by twice inset keeps the text inside the slants:
		// 12 and 24 for the example above.
		textRect.X += (float)Parent.Background().method_0() + inset;
		textRect.Y += (float)Parent.Background().method_2();
		textRect.Width -= inset * 2f;
		if (textRect.Height < Parent.TextFont().Height) {
			float offset = (Parent.TextFont().Height - textRect.Height) / 2f;
			textRect = new RectangleF(textRect.X, textRect.Y - offset, textRect.Width, (float)Parent.TextFont().Height);
		}
		DrawingHelper.smethod_6(interface83_0, Parent, textRect, Parent.Title(), Parent.Mode(), Parent.TextFont(), Parent.TextColor(), Parent.PrimaryAlignment(), Parent.SecondaryAlignment());
	}
}
