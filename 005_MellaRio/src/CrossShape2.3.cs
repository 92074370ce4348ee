/*
 * Builds a plus-shaped outline by cutting a square notch of size armInset out of each corner of
 * the bounds, offset by hfa and hfb. The inset is the smaller side of the bounds times the first
 * shape parameter over 21600, or times 0.24 when there are no parameters. A zero or negative inset
 * gives the plain rectangle instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

internal class CrossShape2 : ShapeBase {
	// Methods
	internal CrossShape2(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style) {
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds) {
		float armInset;
		GraphicsPath path;
		PointF[] points;
		armInset = 0f;
		path = new GraphicsPath();
		points = new PointF[12];
		if (hey.ausc.agss.Count > 0) {
			// Example: bounds 100x80 with no parameters gives an inset of 80*0.24 = 19.2, so the
			// top arm spans x from 19.2 to 80.8.
			armInset = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(((ShapeParameter) hey.ausc.agss[0]).xze()) / 21600f;
		} else {
			armInset = Math.Min(bounds.Width, bounds.Height) * 0.24f;
		}
		if (armInset <= 0f) {
			// This path uses the X and Y of bounds itself rather than the hfa and hfb offsets.
			path.AddRectangle(bounds);
			path.CloseFigure();
			return path;
		}
		// The twelve points run clockwise from the top of the left arm, two per corner notch, and
		// the figure closes back to the first point.
		points[0] = new PointF(this.hfa, armInset + this.hfb);
		points[1] = new PointF(armInset + this.hfa, armInset + this.hfb);
		points[2] = new PointF(armInset + this.hfa, this.hfb);
		points[3] = new PointF((bounds.Width - armInset) + this.hfa, this.hfb);
		points[4] = new PointF((bounds.Width - armInset) + this.hfa, armInset + this.hfb);
		points[5] = new PointF(bounds.Width + this.hfa, armInset + this.hfb);
		points[6] = new PointF(bounds.Width + this.hfa, (bounds.Height - armInset) + this.hfb);
		points[7] = new PointF((bounds.Width - armInset) + this.hfa, (bounds.Height - armInset) + this.hfb);
		points[8] = new PointF((bounds.Width - armInset) + this.hfa, bounds.Height + this.hfb);
		points[9] = new PointF(armInset + this.hfa, bounds.Height + this.hfb);
		points[10] = new PointF(armInset + this.hfa, (bounds.Height - armInset) + this.hfb);
		points[11] = new PointF(this.hfa, (bounds.Height - armInset) + this.hfb);
		path.AddLine(points[0], points[1]);
		path.AddLine(points[1], points[2]);
		path.AddLine(points[2], points[3]);
		path.AddLine(points[3], points[4]);
		path.AddLine(points[4], points[5]);
		path.AddLine(points[5], points[6]);
		path.AddLine(points[6], points[7]);
		path.AddLine(points[7], points[8]);
		path.AddLine(points[8], points[9]);
		path.AddLine(points[9], points[10]);
		path.AddLine(points[10], points[11]);
		path.AddLine(points[11], points[0]);
		path.CloseFigure();
		return path;
	}
}
