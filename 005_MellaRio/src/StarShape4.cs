/// <summary>
/// Builds the outline of an irregular many-pointed star as one closed polygon of 28 fixed vertices
/// scaled into the given bounds, with no parameters or shared state.
/// </summary>
internal class StarShape4 : ShapeBase {
	// Constructors
	internal StarShape4(RenderContext context, float offsetX, float offsetY, ShapeStyle style)
		: base(context, offsetX, offsetY, style) {
	}

	// Methods
	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(
		System.Drawing.RectangleF bounds) {
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		// Every vertex is a fixed fraction of width and height added to the bounds origin, so the
		// outline stretches with the rectangle. Fractions 0 and 1 occur on both axes, so the
		// outline touches all four edges. For example, bounds at (10, 20) sized 100 by 50 place
		// the first vertex at (15.57, 39.16).
		System.Drawing.PointF[] points = new System.Drawing.PointF[] {
			new System.Drawing.PointF(x + (0.0557f * width), y + (0.3832f * height)),
			new System.Drawing.PointF(x + (0.2516f * width), y + (0.3641f * height)),
			new System.Drawing.PointF(x + (0.2103f * width), y + (0.1712f * height)),
			new System.Drawing.PointF(x + (0.3979f * width), y + (0.2962f * height)),
			new System.Drawing.PointF(x + (0.4516f * width), y + (0.0898f * height)),
			new System.Drawing.PointF(x + (0.532f * width), y + (0.2038f * height)),
			new System.Drawing.PointF(x + (0.6866f * width), y + (0f * height)),
			new System.Drawing.PointF(x + (0.6742f * width), y + (0.269f * height)),
			new System.Drawing.PointF(x + (0.8351f * width), y + (0.1495f * height)),
			new System.Drawing.PointF(x + (0.7588f * width), y + (0.3044f * height)),
			new System.Drawing.PointF(x + (1f * width), y + (0.3098f * height)),
			new System.Drawing.PointF(x + (0.7876f * width), y + (0.4375f * height)),
			new System.Drawing.PointF(x + (0.8474f * width), y + (0.5245f * height)),
			new System.Drawing.PointF(x + (0.7588f * width), y + (0.5734f * height)),
			new System.Drawing.PointF(x + (0.8742f * width), y + (0.7228f * height)),
			new System.Drawing.PointF(x + (0.6784f * width), y + (0.6658f * height)),
			new System.Drawing.PointF(x + (0.6928f * width), y + (0.8043f * height)),
			new System.Drawing.PointF(x + (0.5649f * width), y + (0.7391f * height)),
			new System.Drawing.PointF(x + (0.5402f * width), y + (0.875f * height)),
			new System.Drawing.PointF(x + (0.4598f * width), y + (0.8043f * height)),
			new System.Drawing.PointF(x + (0.4062f * width), y + (0.913f * height)),
			new System.Drawing.PointF(x + (0.3505f * width), y + (0.8397f * height)),
			new System.Drawing.PointF(x + (0.2287f * width), y + (1f * height)),
			new System.Drawing.PointF(x + (0.2247f * width), y + (0.8451f * height)),
			new System.Drawing.PointF(x + (0.0619f * width), y + (0.8261f * height)),
			new System.Drawing.PointF(x + (0.1567f * width), y + (0.712f * height)),
			new System.Drawing.PointF(x + (0f * width), y + (0.5978f * height)),
			new System.Drawing.PointF(x + (0.1835f * width), y + (0.538f * height))
		};
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		// AddPolygon closes the figure from the last vertex back to the first, so no explicit
		// close is needed; a zero width or height collapses the outline to a line.
		path.AddPolygon(points);
		return path;
	}
}
