/// <summary>
/// Paints a flat shape with rounded ends inside the element's box, taking its position from
/// originX/originY and its size from element.armr(). The draw override fills and then strokes, each
/// step skipped by its own style check, and then calls base.LayoutContent so that text lands on
/// top. Antialiasing stays on for the whole sequence, and the smoothing mode read at the start is
/// handed back to graphics last.
/// </summary>
internal class FramedRectanglePainter : ShapeElement {
	
	internal FramedRectanglePainter(RenderContext context, float x, float y, ShapeStyle3 style)
		: base(context, x, y, style) {
	}
	
	internal override void __n5feceb66ffc86f38d952786c() {
		float left = originX;
		float top = originY;
		float width = element.armr().Width;
		float height = element.armr().Height;
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);
		System.Drawing.Drawing2D.SmoothingMode smoothing = graphics.__n8527a891e224136950ff32ca();
		graphics.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		System.Drawing.Drawing2D.GraphicsPath boundsPath = new System.Drawing.Drawing2D.GraphicsPath();
		boundsPath.AddRectangle(bounds);
		System.Drawing.Brush brush = ShapeGeometry2.CreatePathBrush(element.arms(), boundsPath);
		System.Drawing.Pen pen = ShapeGeometry2.CreatePen(element.armt());
		if (!element.arms().aegf()) {
			// The fill runs only when element.arms().aegf() is false. The brush is used first on
			// the right third of the box (x from 2w/3, w/3 wide) and then on the outline path.
			graphics.__n5feceb66ffc86f38d952786c(brush, left + 2f * width / 3f, top, width / 3f, height);
			System.Drawing.Drawing2D.GraphicsPath outline = new System.Drawing.Drawing2D.GraphicsPath();
			// The outline is a half-ellipse from 90° sweeping 180° in the right third, then the
			// bottom edge from 5w/6 back to w/6, then the matching half-ellipse in the left third,
			// then the top edge out to 5w/6. For a width of 120, the two half-ellipses are centred
			// at x 100 and x 20.
			outline.AddArc(left + 2f * width / 3f, top, width / 3f, height, 90f, 180f);
			outline.AddLine(left + 5f * width / 6f, top + height, left + width / 6f, top + height);
			outline.AddArc(left, top, width / 3f, height, 90f, 180f);
			outline.AddLine(left + width / 6f, top, left + 5f * width / 6f, top);
			outline.CloseFigure();
			graphics.__n5feceb66ffc86f38d952786c(brush, outline);
		}
		if (!element.armt().akxe()) {
			graphics.__n5feceb66ffc86f38d952786c(pen, left + 2f * width / 3f, top, width / 3f, height);
			graphics.__n5feceb66ffc86f38d952786c(pen, left + 2f * width / 3f, top, width / 3f, height, 90f, 180f);
			graphics.__n6b86b273ff34fce19d6b804e(pen, left + 5f * width / 6f, top + height, left + width / 6f, top + height);
			graphics.__n5feceb66ffc86f38d952786c(pen, left, top, width / 3f, height, 90f, 180f);
			graphics.__n6b86b273ff34fce19d6b804e(pen, left + width / 6f, top, left + 5f * width / 6f, top);
		}
		base.LayoutContent();
		graphics.__n5feceb66ffc86f38d952786c(smoothing);
	}
}
