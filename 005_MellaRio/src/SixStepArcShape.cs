/// <summary>
/// Builds a six-pointed star outline from a zigzag of twelve lines. Its inner depth comes from the
/// element's first adjust value, or from 28868 parts per 100000 of the side. Outer points lie on an
/// ellipse of the full height and a widened width, and inner points on a smaller ellipse of the
/// same proportions. All coordinates are truncated to whole numbers.
/// </summary>
internal class SixStepArcShape : ShapeElement {
	
	internal SixStepArcShape(RenderContext context, float x, float y, ShapeStyle3 style)
		: base(context, x, y, style) {
	}
	
	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float inset;
		if (element.arlw != null && element.arlw.mls.Count > 0) {
			// Either branch yields the height. With the default value, a height of 200 gives an
			// inset of 57.736.
			float side = width > height ? System.Math.Min(width, height) : System.Math.Max(width, height);
			inset = side * System.Convert.ToSingle(element.arlw.mls[0]) / 100000f;
		} else {
			float side = width > height ? System.Math.Min(width, height) : System.Math.Max(width, height);
			inset = side * 28868f / 100000f;
		}
		width = (float)(width / System.Math.Cos(AngleMath.agsk(30d)));
		float offset = height / 2f - inset;
		// Since offset is height/2 − inset, innerHeight works out to 2·inset.
		float innerHeight = height - 2f * offset;
		float innerWidth = innerHeight * width / height;
		// With c as the cosine used for the width, moving left by width·(1−c)/2 keeps the centre
		// at the original left + width/2.
		left = (float)(left - width * (1d - System.Math.Cos(AngleMath.agsk(30d))) / 2d);
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] points = new System.Drawing.PointF[3];
		for (int step = 0; step < 6; step++) {
			// Outer points sit at -30 + 60·step and inner points at 60·step, so each step runs
			// from an outer point to an inner point and on to the next outer point.
			points[0] = new System.Drawing.PointF((float)(int)(left + width / 2f + System.Math.Cos(AngleMath.agsk(-30 + step * 60)) * width / 2d), (float)(int)(top + height / 2f + -System.Math.Sin(AngleMath.agsk(-30 + step * 60)) * height / 2d));
			points[2] = new System.Drawing.PointF((float)(int)(left + width / 2f + System.Math.Cos(AngleMath.agsk(-30 + (step + 1) * 60)) * width / 2d), (float)(int)(top + height / 2f + -System.Math.Sin(AngleMath.agsk(-30 + (step + 1) * 60)) * height / 2d));
			points[1] = new System.Drawing.PointF((float)(int)(left + width / 2f + System.Math.Cos(AngleMath.agsk(step * 60)) * innerWidth / 2d), (float)(int)(top + height / 2f + -System.Math.Sin(AngleMath.agsk(step * 60)) * innerHeight / 2d));
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
		}
		return path;
	}
}
