/// <summary>
/// Describes a jagged star-like outline as a fixed 28-point polygon scaled to any box, and places
/// text in an inner rectangle of the element. The geometry override maps each point as a fraction
/// of the width and height from the box's top-left corner, so the outline stretches with the box
/// instead of keeping its proportions. LayoutContent derives the text box from element.arnp(),
/// narrows it for the stroke and the alignment, shifts it by the arme() offsets and hands it to
/// ShapeGeometry2.DrawRotatedText.
/// </summary>
internal class JaggedStarShape : ShapeElement {
	
	internal JaggedStarShape(RenderContext context, float x, float y, ShapeStyle3 style)
		: base(context, x, y, style) {
	}
	
	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		System.Drawing.PointF[] points = new System.Drawing.PointF[28];
		// The fractions reach 0 and 1 on every side: point 26 is at x 0, point 10 at x 1, point 6
		// at y 0 and point 22 at y 1. The polygon therefore spans the whole box. For a 200×100 box
		// at the origin, point 10 is (200, 30.98).
		points[0] = new System.Drawing.PointF(left + 0.0557f * width, top + 0.3832f * height);
		points[1] = new System.Drawing.PointF(left + 0.2516f * width, top + 0.3641f * height);
		points[2] = new System.Drawing.PointF(left + 0.2103f * width, top + 0.1712f * height);
		points[3] = new System.Drawing.PointF(left + 0.3979f * width, top + 0.2962f * height);
		points[4] = new System.Drawing.PointF(left + 0.4516f * width, top + 0.0898f * height);
		points[5] = new System.Drawing.PointF(left + 0.532f * width, top + 0.2038f * height);
		points[6] = new System.Drawing.PointF(left + 0.6866f * width, top + 0f * height);
		points[7] = new System.Drawing.PointF(left + 0.6742f * width, top + 0.269f * height);
		points[8] = new System.Drawing.PointF(left + 0.8351f * width, top + 0.1495f * height);
		points[9] = new System.Drawing.PointF(left + 0.7588f * width, top + 0.3044f * height);
		points[10] = new System.Drawing.PointF(left + 1f * width, top + 0.3098f * height);
		points[11] = new System.Drawing.PointF(left + 0.7876f * width, top + 0.4375f * height);
		points[12] = new System.Drawing.PointF(left + 0.8474f * width, top + 0.5245f * height);
		points[13] = new System.Drawing.PointF(left + 0.7588f * width, top + 0.5734f * height);
		points[14] = new System.Drawing.PointF(left + 0.8742f * width, top + 0.7228f * height);
		points[15] = new System.Drawing.PointF(left + 0.6784f * width, top + 0.6658f * height);
		points[16] = new System.Drawing.PointF(left + 0.6928f * width, top + 0.8043f * height);
		points[17] = new System.Drawing.PointF(left + 0.5649f * width, top + 0.7391f * height);
		points[18] = new System.Drawing.PointF(left + 0.5402f * width, top + 0.875f * height);
		points[19] = new System.Drawing.PointF(left + 0.4598f * width, top + 0.8043f * height);
		points[20] = new System.Drawing.PointF(left + 0.4062f * width, top + 0.913f * height);
		points[21] = new System.Drawing.PointF(left + 0.3505f * width, top + 0.8397f * height);
		points[22] = new System.Drawing.PointF(left + 0.2287f * width, top + 1f * height);
		points[23] = new System.Drawing.PointF(left + 0.2247f * width, top + 0.8451f * height);
		points[24] = new System.Drawing.PointF(left + 0.0619f * width, top + 0.8261f * height);
		points[25] = new System.Drawing.PointF(left + 0.1567f * width, top + 0.712f * height);
		points[26] = new System.Drawing.PointF(left + 0f * width, top + 0.5978f * height);
		points[27] = new System.Drawing.PointF(left + 0.1835f * width, top + 0.538f * height);
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		// AddPolygon closes the figure from point 27 back to point 0.
		path.AddPolygon(points);
		return path;
	}
	
	internal override void LayoutContent() {
		// The text box sits 28% in and 36% down, and is 37% wide and 40% tall. A 200×100 box at
		// the origin gives (56, 36) sized 74×40.
		System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(
			element.arnp().X + element.arnp().Width * 0.28f,
			element.arnp().Y + element.arnp().Height * 0.36f,
			element.arnp().Width * 0.37f,
			element.arnp().Height * 0.4f);
		if (!element.armt().akxe()) {
			// A negative Inflate moves every edge inward by half of akxk(). With akxk() at 4, the
			// box above becomes (58, 38) sized 70×36. This step is skipped when akxe() is true.
			textBounds.Inflate(-(element.armt().akxk() / 2f), -(element.armt().akxk() / 2f));
		}
		float padding = ShapeGeometry2.GetFontPadding(element.armu());
		// Right and BottomRight shift the box right by the padding and keep its width. Left and
		// BottomLeft keep X and lose that much width. Any other kind leaves the box as it is.
		if (element.armw() == ShapeKind2.Right || element.armw() == ShapeKind2.BottomRight) {
			textBounds.X += padding;
		} else if (element.armw() == ShapeKind2.Left || element.armw() == ShapeKind2.BottomLeft) {
			textBounds.Width -= padding;
		}
		textBounds.X += (float)element.arme().aefu();
		textBounds.Y += (float)element.arme().aefw();
		ShapeGeometry2.DrawRotatedText(graphics, element, textBounds, element.arng(), element.arna(), element.armu(), element.armv(), element.armw(), element.army());
	}
}
