/// <summary>
/// Builds a seven-pointed star outline whose inner depth comes from the element's first adjust
/// value. The geometry override rescales the height and width by trigonometric factors. It then
/// walks seven steps, each adding a line from an outer point to an inner point and on to the next
/// outer point. Every coordinate is truncated to a whole number.
/// </summary>
internal class SevenStepArcShape : ShapeElement {
	
	internal SevenStepArcShape(RenderContext context, float x, float y, ShapeStyle3 style)
		: base(context, x, y, style) {
	}
	
	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float inset;
		if (element.arlw != null && element.arlw.mls.Count > 0) {
			// Both branches give the height. A stored value counts in parts per 100000 of that
			// side, so the default 35591 on a height of 200 gives an inset of 71.182.
			float side = width > height ? System.Math.Min(width, height) : System.Math.Max(width, height);
			inset = side * System.Convert.ToSingle(element.arlw.mls[0]) / 100000f;
		} else {
			float side = width > height ? System.Math.Min(width, height) : System.Math.Max(width, height);
			inset = side * 35591f / 100000f;
		}
		height = (float)(2f * height / (1d + System.Math.Sin(AngleMath.agsk(64.28571428571429))));
		width = (float)(width / System.Math.Cos(AngleMath.agsk(12.857142857142858)));
		float offset = bounds.Height / 2f - inset;
		float innerHeight = height - 2f * offset;
		float innerWidth = innerHeight * width / height;
		// With c as the cosine used for the width, shifting left by width·(1−c)/2 keeps the
		// horizontal centre at the original left + width/2.
		left = (float)(left - width * (1d - System.Math.Cos(AngleMath.agsk(12.857142857142858))) / 2d);
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] points = new System.Drawing.PointF[3];
		for (int step = 0; step < 7; step++) {
			// Outer angles are -12 + step*360/7 with integer division, so step 1 gives 39 and step
			// 2 gives 90. Inner points sit 24 further on, at 12 + step*360/7.
			points[0] = new System.Drawing.PointF((float)(int)(left + width / 2f + System.Math.Cos(AngleMath.agsk(-12 + step * 360 / 7)) * width / 2d), (float)(int)(top + height / 2f - System.Math.Sin(AngleMath.agsk(-12 + step * 360 / 7)) * height / 2d));
			points[2] = new System.Drawing.PointF((float)(int)(left + width / 2f + System.Math.Cos(AngleMath.agsk(-12 + (step + 1) * 360 / 7)) * width / 2d), (float)(int)(top + height / 2f - System.Math.Sin(AngleMath.agsk(-12 + (step + 1) * 360 / 7)) * height / 2d));
			points[1] = new System.Drawing.PointF((float)(int)(left + width / 2f + System.Math.Cos(AngleMath.agsk(12 + step * 360 / 7)) * innerWidth / 2d), (float)(int)(top + height / 2f - System.Math.Sin(AngleMath.agsk(12 + step * 360 / 7)) * innerHeight / 2d));
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
		}
		return path;
	}
}
