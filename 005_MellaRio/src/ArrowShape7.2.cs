/*
 * Builds the outline of a block arrow inside the given bounds, shifted by the hfa and hfb offsets.
 * Up to two shape parameters, each scaled by 21600, set how long the shaft is and how thick it is;
 * when they are absent, fixed fractions of the bounds are used instead. Two degenerate cases
 * return open lines or a triangle early. Otherwise hey.aurq picks the direction: values 1 and 2
 * put the tip at the left edge, and 3 and 4 put it at the right.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape7 : ShapeBase {
	// Methods
	internal ArrowShape7(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style) {
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds) {
		float shaftThickness;
		float shaftLength;
		PointF[] points;
		GraphicsPath path;
		int count;
		shaftThickness = 1f;
		shaftLength = 1f;
		points = new PointF[7];
		path = new GraphicsPath();
		// With one parameter, xzf returning 0x147 makes it control the shaft length, and the
		// thickness keeps its default; any other value makes it control the thickness instead.
		// With two parameters, the first sets the length and the second the thickness.
		count = hey.ausc.agss.Count;
		if (count == 1) {
			if (((ShapeParameter) hey.ausc.agss[0]).xzf() == 0x147) {
				shaftLength = bounds.Width - Convert.ToSingle(((ShapeParameter) hey.ausc.agss[0]).xze()) / 21600f * bounds.Width;
				shaftThickness = bounds.Height - (2f * (bounds.Height * 0.2336574f));
			} else {
				shaftLength = bounds.Width * 0.74703705f;
				shaftThickness = bounds.Height - (2f * (Convert.ToSingle(((ShapeParameter) hey.ausc.agss[0]).xze()) / 21600f * bounds.Height));
			}
		} else if (count == 2) {
			// Example: bounds 100x50 with both parameters 5400. Length is 100 - 0.25*100 = 75, and
			// thickness is 50 - 2*(0.25*50) = 25.
			shaftLength = bounds.Width - Convert.ToSingle(((ShapeParameter) hey.ausc.agss[0]).xze()) / 21600f * bounds.Width;
			shaftThickness = bounds.Height - (2f * (Convert.ToSingle(((ShapeParameter) hey.ausc.agss[1]).xze()) / 21600f * bounds.Height));
		} else {
			// Defaults: the shaft is about 0.533 of the height thick and about 0.747 of the width
			// long.
			shaftThickness = bounds.Height - (2f * (bounds.Height * 0.2336574f));
			shaftLength = bounds.Width * 0.74703705f;
		}
		// A shaft of zero thickness that spans the full width gives three open lines, a horizontal
		// stroke meeting the right edge. With zero length as well, it gives a right-pointing
		// triangle. Neither case calls CloseFigure, and any other length falls through to the
		// seven-point outline.
		if (shaftThickness <= 0f) {
			if (shaftLength == bounds.Width) {
				points[0] = new PointF(this.hfa, bounds.Height / 2f + this.hfb);
				points[1] = new PointF(bounds.Width + this.hfa, this.hfb);
				points[2] = new PointF(bounds.Width + this.hfa, bounds.Height / 2f + this.hfb);
				points[3] = new PointF(bounds.Width + this.hfa, bounds.Height + this.hfb);
				path.AddLine(points[0], points[2]);
				path.AddLine(points[1], points[2]);
				path.AddLine(points[2], points[3]);
				return path;
			}
			if (shaftLength <= 0f) {
				points[0] = new PointF(this.hfa, this.hfb);
				points[1] = new PointF(bounds.Width + this.hfa, bounds.Height / 2f + this.hfb);
				points[2] = new PointF(this.hfa, bounds.Height + this.hfb);
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
				path.AddLine(points[2], points[0]);
				return path;
			}
		}
		switch (hey.aurq) {
			case 1:
			case 2:
				// The tip is at the middle of the left edge, the head's base sits at x = Width -
				// shaftLength, and the shaft runs from there to the right edge, centred
				// vertically.
				points[0] = new PointF(this.hfa, bounds.Height / 2f + this.hfb);
				points[1] = new PointF((bounds.Width - shaftLength) + this.hfa, this.hfb);
				points[2] = new PointF((bounds.Width - shaftLength) + this.hfa, ((bounds.Height - shaftThickness) / 2f) + this.hfb);
				points[3] = new PointF(bounds.Width + this.hfa, ((bounds.Height - shaftThickness) / 2f) + this.hfb);
				points[4] = new PointF(bounds.Width + this.hfa, (((bounds.Height - shaftThickness) / 2f) + shaftThickness) + this.hfb);
				points[5] = new PointF((bounds.Width - shaftLength) + this.hfa, (bounds.Height - ((bounds.Height - shaftThickness) / 2f)) + this.hfb);
				points[6] = new PointF((bounds.Width - shaftLength) + this.hfa, bounds.Height + this.hfb);
				break;
			case 3:
			case 4:
				// The shaft runs from the left edge to x = shaftLength, centred vertically, and
				// the tip is at the middle of the right edge.
				points[0] = new PointF(this.hfa, ((bounds.Height - shaftThickness) / 2f) + this.hfb);
				points[1] = new PointF(shaftLength + this.hfa, ((bounds.Height - shaftThickness) / 2f) + this.hfb);
				points[2] = new PointF(shaftLength + this.hfa, this.hfb);
				points[3] = new PointF(bounds.Width + this.hfa, bounds.Height / 2f + this.hfb);
				points[4] = new PointF(shaftLength + this.hfa, bounds.Height + this.hfb);
				points[5] = new PointF(shaftLength + this.hfa, (bounds.Height - ((bounds.Height - shaftThickness) / 2f)) + this.hfb);
				points[6] = new PointF(this.hfa, (bounds.Height - ((bounds.Height - shaftThickness) / 2f)) + this.hfb);
				break;
		}
		// The seven points are joined in order and closed back to the first.
		path.AddLine(points[0], points[1]);
		path.AddLine(points[1], points[2]);
		path.AddLine(points[2], points[3]);
		path.AddLine(points[3], points[4]);
		path.AddLine(points[4], points[5]);
		path.AddLine(points[5], points[6]);
		path.AddLine(points[6], points[0]);
		path.CloseFigure();
		return path;
	}
}
