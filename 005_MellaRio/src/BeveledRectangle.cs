/// <summary>
/// Draws a rectangle with one corner cut off diagonally, plus a small triangular facet along the
/// cut, sized from the shape model and placed at hdp/hdq. The constructor only forwards position
/// and style to ShapeBase. The draw method picks the cut corner from arkt, fills and then strokes
/// both polygons, calls the base routine, and restores the canvas smoothing mode it switched to
/// anti-aliasing.
/// </summary>
internal class BeveledRectangle : ShapeBase {
	internal BeveledRectangle(RenderContext context, float left, 
       float top, ShapeStyle2 style)
		: base(context, left, top, style) { }

	internal override void __n5feceb66ffc86f38d952786c() {
		float left = hdp;
		float top = hdq;
		float width = ShapeModel.armb().Width;
		float height = ShapeModel.armb().Height;
		float bevelRatio = 0;
		if(ShapeModel.arlg != null && ShapeModel.arlg.mld.Count > 0) {
			// The adjustment value is scaled by 100000, so 25000 gives a ratio of 0.25; without an
			// adjustment the ratio falls back to 0.17.
			bevelRatio = System.Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f;
		} else {
			bevelRatio = 0.17f;
		}

		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);
		System.Drawing.Pen pen = DrawingHelper2.otf(ShapeModel.armd());

		// The cut is measured against the shorter side, so a 200 by 100 shape with ratio 0.17 gets
		// a bevel of 17.
		float bevel = bevelRatio * (width > height ? height : width);

		// The current mode is saved here so it can be restored at the very end, after the base
		// call.
		System.Drawing.Drawing2D.SmoothingMode previousMode = Canvas.__n8527a891e224136950ff32ca();
		Canvas.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

		System.Drawing.PointF[] outline = new System.Drawing.PointF[5];
		System.Drawing.PointF[] bevelFace = new System.Drawing.PointF[3];
		System.Drawing.PointF point1, point2, point3, point4, point5, innerPoint;

		// Each case sets the corner to cut: 1 is bottom-right, 2 is top-right, 3 is top-left and 4
		// is bottom-left.
		switch(ShapeModel.arkt) {
			case 1:
				point1 = new System.Drawing.PointF(left, top);
				point2 = new System.Drawing.PointF(left + width, top);
				point3 = new System.Drawing.PointF(left + width, top + height - bevel);
				point4 = new System.Drawing.PointF(left + width - bevel, top + height);
				point5 = new System.Drawing.PointF(left, top + height);
				// The facet's inner point sits 0.8 of the bevel in from the corner on both axes,
				// so a bevel of 17 gives an inset of 13.6.
				innerPoint = new System.Drawing.PointF(left + width - bevel * 0.8f, top + height - bevel * 0.8f);
				outline[0] = point1;
				outline[1] = point2;
				outline[2] = point3;
				outline[3] = point4;
				outline[4] = point5;
				bevelFace[0] = point3;
				bevelFace[1] = point4;
				bevelFace[2] = innerPoint;
				break;

			case 2:
				point1 = new System.Drawing.PointF(left, top);
				point2 = new System.Drawing.PointF(left + width - bevel, top);
				point3 = new System.Drawing.PointF(left + width, top + bevel);
				point4 = new System.Drawing.PointF(left + width, top + height);
				point5 = new System.Drawing.PointF(left, top + height);
				innerPoint = new System.Drawing.PointF(left + width - bevel * 0.8f, top + bevel * 0.8f);
				outline[0] = point1;
				outline[1] = point2;
				outline[2] = point3;
				outline[3] = point4;
				outline[4] = point5;
				bevelFace[0] = point2;
				bevelFace[1] = point3;
				bevelFace[2] = innerPoint;
				break;

			case 3:
				point1 = new System.Drawing.PointF(left + bevel, top);
				point2 = new System.Drawing.PointF(left + width, top);
				point3 = new System.Drawing.PointF(left + width, top + height);
				point4 = new System.Drawing.PointF(left, top + height);
				point5 = new System.Drawing.PointF(left, top + bevel);
				innerPoint = new System.Drawing.PointF(left + bevel * 0.8f, top + bevel * 0.8f);
				outline[0] = point1;
				outline[1] = point2;
				outline[2] = point3;
				outline[3] = point4;
				outline[4] = point5;
				bevelFace[0] = point1;
				bevelFace[1] = point5;
				bevelFace[2] = innerPoint;
				break;

			case 4:
				point1 = new System.Drawing.PointF(left, top);
				point2 = new System.Drawing.PointF(left + width, top);
				point3 = new System.Drawing.PointF(left + width, top + height);
				point4 = new System.Drawing.PointF(left + bevel, top + height);
				point5 = new System.Drawing.PointF(left, top + height - bevel);
				innerPoint = new System.Drawing.PointF(left + bevel * 0.8f, top + height - bevel * 0.8f);
				outline[0] = point1;
				outline[1] = point2;
				outline[2] = point3;
				outline[3] = point4;
				outline[4] = point5;
				bevelFace[0] = point4;
				bevelFace[1] = point5;
				bevelFace[2] = innerPoint;
				break;
		}

		// The brush is built over the full bounding rectangle rather than the cut outline, so a
		// fill that depends on the path spans the whole box; the facet gets the same brush.
		if(!ShapeModel.armc().aefp()) {
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			path.AddRectangle(bounds);
			System.Drawing.Brush brush = DrawingHelper2.otf(ShapeModel.armc(), path);
			Canvas.__n6b86b273ff34fce19d6b804e(brush, outline);
			Canvas.__n6b86b273ff34fce19d6b804e(brush, bevelFace);
		}

		// Stroking after filling keeps the edges drawn on top of the fill.
		if(!ShapeModel.armd().akwo()) {
			Canvas.__n4b227777d4dd1fc61c6f884f(pen, outline);
			Canvas.__n4b227777d4dd1fc61c6f884f(pen, bevelFace);
		}

		// The base routine runs before the smoothing mode is restored, so it also draws with
		// anti-aliasing.
		base.__n6b86b273ff34fce19d6b804e();
		Canvas.__n5feceb66ffc86f38d952786c(previousMode);
	}
}
