/*
 * Builds a scroll outline and lowers its text below the top curl. Parent.zoom picks one of two
 * curl directions, 1 and 3 or 2 and 4, which mirror each other; any other value leaves the path
 * empty. DrawText inset and aligns the box as the other text shapes do, then moves it down by a
 * fifth of Parent.Height().
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ScrollShape : ShapeBase2 {
	internal ScrollShape(IGraphicsCanvas canvas, float x, float y, DiagramElement element) : base(canvas, x, y, element) {
	}

	internal override GraphicsPath BuildPath(RectangleF bounds) {
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		GraphicsPath path = new GraphicsPath();
		switch (Parent.zoom) {
			case 1:
			case 3:
				// The top and bottom edges are each two half-ellipses, 0.5 wide and 0.2 high.
				// Opposite sweep signs make one half dip and the other rise. The straight sides
				// run from 0.1 to 0.9 of the height, the middles of those curl bands.
				path.AddArc(x, y, 0.5f * width, 0.2f * height, 180f, -180f);
				path.AddArc(x + 0.5f * width, y, 0.5f * width, 0.2f * height, 180f, 180f);
				path.AddLine(x + width, y + 0.1f * height, x + width, y + 0.9f * height);
				path.AddArc(x + 0.5f * width, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, -180f);
				path.AddArc(x, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, 180f);
				path.AddLine(x, y + 0.9f * height, x, y + 0.1f * height);
				break;
			case 2:
			case 4:
				path.AddArc(x, y, 0.5f * width, 0.2f * height, 180f, 180f);
				path.AddArc(x + bounds.Width * 0.5f, y, 0.5f * width, 0.2f * height, 180f, -180f);
				path.AddLine(x + width, y + 0.1f * height, x + width, y + 0.9f * height);
				path.AddArc(x + bounds.Width * 0.5f, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, 180f);
				path.AddArc(x, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, -180f);
				path.AddLine(x, y + 0.9f * height, x, y + 0.1f * height);
				break;
		}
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
		textRect.X += (float)Parent.Background().method_0();
		textRect.Y += (float)Parent.Background().method_2() + 0.2f * Parent.Height();
		// When the box is shorter than the font, it grows to the font height around the same
		// centre. A 10-high box with a 16-high font moves up 3 and becomes 16 high.
		if (textRect.Height < Parent.TextFont().Height) {
			float offset = (Parent.TextFont().Height - textRect.Height) / 2f;
			textRect = new RectangleF(textRect.X, textRect.Y - offset, textRect.Width, (float)Parent.TextFont().Height);
		}
		DrawingHelper.smethod_6(interface83_0, Parent, textRect, Parent.Title(), Parent.Mode(), Parent.TextFont(), Parent.TextColor(), Parent.PrimaryAlignment(), Parent.SecondaryAlignment());
	}
}
