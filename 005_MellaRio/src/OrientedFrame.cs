/// <summary>
/// Draws a frame made of a centre panel, two end pieces and two fold pieces, optionally mirrored.
/// The constructor hands the canvas a flip matrix chosen by ShapeHost.aurq. The drawing method asks
/// CreateSegmentPath for each piece, fills all five before stroking them, and finishes with
/// base.DrawContent. CreateSegmentPath recomputes foldDepth and centerHalfWidth on every call, so
/// the fields hold the values from the last piece built.
/// </summary>
class OrientedFrame : ShapeBase {
	// Fields
	float centerHalfWidth;
	float foldDepth;

	// Constructors
	internal OrientedFrame(RenderContext context, float offsetX, float offsetY, ShapeStyle style)
		: base(context, offsetX, offsetY, style) {
		System.Drawing.Drawing2D.Matrix bothFlip, horizontalFlip, verticalFlip;
		// Each matrix negates an axis and translates by the autq() size, so the flipped drawing
		// stays in the same area; in case 1, a point at y maps to autq().Height - y. Any value
		// other than 3, 1 or 4 leaves coordinates untouched.
		switch (ShapeHost.aurq) {
			case 3:
				bothFlip = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, ShapeHost.autq().Width,
					ShapeHost.autq().Height);
				Canvas.__n6b86b273ff34fce19d6b804e(bothFlip);
				break;
			case 1:
				verticalFlip = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, ShapeHost.autq().Height);
				Canvas.__n6b86b273ff34fce19d6b804e(verticalFlip);
				break;
			case 4:
				horizontalFlip = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, ShapeHost.autq().Width, 0f);
				Canvas.__n6b86b273ff34fce19d6b804e(horizontalFlip);
				break;
		}
	}

	// Methods
	internal override void __n5feceb66ffc86f38d952786c() {
		float left = ShapeHost.ausp();
		float top = ShapeHost.ausr();
		float width = ShapeHost.ausm();
		float height = ShapeHost.auso();
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);
		System.Drawing.Drawing2D.GraphicsPath boundsPath = new System.Drawing.Drawing2D.GraphicsPath();
		boundsPath.AddRectangle(bounds);
		BrushFactory.hfk(ShapeHost.ausw(), boundsPath);
		System.Drawing.Pen pen = BrushFactory.hfk(ShapeHost.ausx());
		System.Drawing.Drawing2D.GraphicsPath centerPath = CreateSegmentPath(left, top, width, height, 0);
		System.Drawing.Brush centerBrush = BrushFactory.hfk(ShapeHost.ausw(), centerPath);
		System.Drawing.Drawing2D.GraphicsPath leftEndPath = CreateSegmentPath(left, top, width, height, 1);
		System.Drawing.Brush leftEndBrush = BrushFactory.hfk(ShapeHost.ausw(), leftEndPath);
		System.Drawing.Drawing2D.GraphicsPath rightEndPath = CreateSegmentPath(left, top, width, height, 2);
		System.Drawing.Brush rightEndBrush = BrushFactory.hfk(ShapeHost.ausw(), rightEndPath);
		System.Drawing.Drawing2D.GraphicsPath leftFoldPath = CreateSegmentPath(left, top, width, height, 3);
		System.Drawing.Brush leftFoldBrush = BrushFactory.hfk(ShapeHost.ausw(), leftFoldPath, 0.8f, 0f);
		System.Drawing.Drawing2D.GraphicsPath rightFoldPath = CreateSegmentPath(left, top, width, height, 4);
		System.Drawing.Brush rightFoldBrush = BrushFactory.hfk(ShapeHost.ausw(), rightFoldPath, 0.8f, 0f);

		// All fills run before any stroke, so no fill can cover an outline.
		if (!ShapeHost.ausw().xyy()) {
			Canvas.__n5feceb66ffc86f38d952786c(centerBrush, centerPath);
			Canvas.__n5feceb66ffc86f38d952786c(leftEndBrush, leftEndPath);
			Canvas.__n5feceb66ffc86f38d952786c(rightEndBrush, rightEndPath);
			Canvas.__n5feceb66ffc86f38d952786c(leftFoldBrush, leftFoldPath);
			Canvas.__n5feceb66ffc86f38d952786c(rightFoldBrush, rightFoldPath);
		}

		if (!ShapeHost.ausx().ayef()) {
			Canvas.__n5feceb66ffc86f38d952786c(pen, centerPath);
			Canvas.__n5feceb66ffc86f38d952786c(pen, leftEndPath);
			Canvas.__n5feceb66ffc86f38d952786c(pen, rightEndPath);
			Canvas.__n5feceb66ffc86f38d952786c(pen, leftFoldPath);
			Canvas.__n5feceb66ffc86f38d952786c(pen, rightFoldPath);
		}

		base.DrawContent();
	}

	/// <summary>
	/// Returns one piece: 0 is the centre panel, 1 the left end, 2 the right end, 3 the left fold,
	/// and any other value the right fold. The arguments position the piece, but fold depth and
	/// centre width scale from ShapeHost.auso() and ausm().
	/// </summary>
	internal System.Drawing.Drawing2D.GraphicsPath CreateSegmentPath(float x,
		float y, float width, float height, int segment) {
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

		// Parameter values are divided by 21600. With two values, the first sets the fold depth
		// and the second sets the centre width inversely: a second value of 0 gives the full third
		// of ausm(), and 21600 gives 0.
		if (ShapeHost.ausc.agss.Count == 2) {
			foldDepth = ShapeHost.auso() * System.Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[0]).xze()) / 21600f;
			centerHalfWidth = ShapeHost.ausm() / 3f * System.Convert.ToSingle(21600f -
				((ShapeParameter)ShapeHost.ausc.agss[1]).xze()) / 21600f;
		} else if (ShapeHost.ausc.agss.Count == 1) {
			// A single value is matched by its xzf() tag: 327 sets the fold depth and 328 the
			// centre width, and whichever is not matched falls back to its default.
			ShapeParameter parameter = (ShapeParameter)ShapeHost.ausc.agss[0];
			if (parameter.xzf() == 327) {
				foldDepth = ShapeHost.auso() * System.Convert.ToSingle(parameter.xze()) / 21600f;
			} else {
				foldDepth = ShapeHost.auso() * 5452f / 21600f;
			}
			if (parameter.xzf() == 328) {
				centerHalfWidth = ShapeHost.ausm() / 3f * System.Convert.ToSingle(21600f - parameter.xze()) / 21600f;
			} else {
				centerHalfWidth = ShapeHost.ausm() / 3f * 18753f / 21600f;
			}
		} else {
			// Defaults: auso() 216 gives a fold depth of 216 * 5452 / 21600 = 54.52, and ausm()
			// 300 gives a centre half width of 100 * 18753 / 21600 ≈ 86.82.
			foldDepth = ShapeHost.auso() * 5452f / 21600f;
			centerHalfWidth = ShapeHost.ausm() / 3f * 18753f / 21600f;
		}

		// Continuing with width 300 and height 216, endWidth = 150 - 86.82 = 63.18 and foldTop =
		// 161.48, and foldHeight equals foldDepth, 54.52.
		float endWidth = width / 2f - centerHalfWidth;
		float foldTop = height - foldDepth;
		float foldHeight = height - foldTop;

		if (segment == 0) {
			// Corner arcs use ellipses 0.0555 * width wide and foldHeight / 2 tall; 0.0277 * width
			// is about half that width, so each straight edge starts where its arc ends. The panel
			// is two figures: the lower edge, then the sides and upper edge.
			path.AddArc(x + endWidth, y + foldTop, 0.0555f * width, foldHeight / 2f, 180f, 90f);
			path.AddLine(x + endWidth + (0.0277f * width), y + foldTop, x + width - (0.0277f * width) - endWidth,
				y + foldTop);
			path.AddArc(x + width - (0.0555f * width) - endWidth, y + foldTop, 0.0555f * width, foldHeight / 2f,
				-90f, 90f);
			path.StartFigure();
			path.AddLine(x + width - endWidth, y + height - (3f * foldHeight / 4f), x + width - endWidth,
				y + (foldHeight / 4f));
			path.AddArc(x + width - (0.0555f * width) - endWidth, y, 0.0555f * width, foldHeight / 2f, 0f, -90f);
			path.AddLine(x + width - endWidth - (0.0277f * width), y, x + endWidth + (0.0277f * width), y);
			path.AddArc(x + endWidth, y, 0.0555f * width, foldHeight / 2f, 270f, -90f);
			path.AddLine(x + endWidth, y + (foldHeight / 4f), x + endWidth, y + height - (3f * foldHeight / 4f));
		} else if (segment == 1) {
			// Left end: runs from the left edge to the panel edge, curls under through two arcs,
			// returns along the bottom to the left edge, goes in to a notch at 0.125 * width, and
			// closes.
			path.AddLine(x, y + foldHeight, x + endWidth, y + foldHeight);
			path.AddLine(x + endWidth, y + foldHeight, x + endWidth, y + height - (3f * foldHeight / 4f));
			path.AddArc(x + endWidth, y + foldTop, 0.0555f * width, foldHeight / 2f, 180f, -90f);
			path.AddLine(x + endWidth + (0.0277f * width), y + height - (foldHeight / 2f),
				x + endWidth + (0.1f * width), y + height - (foldHeight / 2f));
			path.AddArc(x + endWidth + (0.0722f * width), y + foldTop + (foldHeight / 2f), 0.0555f * width,
				foldHeight / 2f, 270f, 180f);
			path.AddLine(x, y + height, x + (0.125f * width), y + foldHeight + (foldTop / 2f));
			path.AddLine(x + (0.125f * width), y + foldHeight + (foldTop / 2f), x, y + foldHeight);
			path.CloseFigure();
		} else if (segment == 2) {
			// Mirror of the left end about the vertical centre, with the notch at 0.875 * width.
			path.AddLine(x + width, y + foldHeight, x + width - endWidth, y + foldHeight);
			path.AddLine(x + width - endWidth, y + foldHeight, x + width - endWidth,
				y + height - (3f * foldHeight / 4f));
			path.AddArc(x + width - (0.0555f * width) - endWidth, y + foldTop, 0.0555f * width, foldHeight / 2f,
				0f, 90f);
			path.AddArc(x + width - endWidth - (0.1277f * width), y + foldTop + (foldHeight / 2f), 0.0555f * width,
				foldHeight / 2f, 270f, -180f);
			path.AddLine(x + width, y + height, x + (0.875f * width), y + foldHeight + (foldTop / 2f));
			path.AddLine(x + (0.875f * width), y + foldHeight + (foldTop / 2f), x + width, y + foldHeight);
			path.CloseFigure();
		} else if (segment == 3) {
			// Fold pieces stay open: two arcs, then a separate line up from near the bottom to
			// foldTop and back toward the panel edge.
			path.AddArc(x + endWidth, y + foldTop, 0.0555f * width, foldHeight / 2f, 270f, -180f);
			path.AddArc(x + endWidth + (0.0722f * width), y + foldTop + (foldHeight / 2f), 0.0555f * width,
				foldHeight / 2f, 270f, 90f);
			path.StartFigure();
			path.AddLine(x + endWidth + (0.1277f * width), y + height - (foldHeight / 4f),
				x + endWidth + (0.1277f * width), y + foldTop);
			path.AddLine(x + endWidth + (0.1277f * width), y + foldTop, x + endWidth + (0.0277f * width),
				y + foldTop);
		} else {
			// Mirror of the left fold, reached for segment 4 and for any value outside 0 to 3.
			path.AddArc(x + width - (0.0555f * width) - endWidth, y + foldTop, 0.0555f * width, foldHeight / 2f,
				270f, 180f);
			path.AddArc(x + width - endWidth - (0.1277f * width), y + foldTop + (foldHeight / 2f), 0.0555f * width,
				foldHeight / 2f, 270f, -90f);
			path.StartFigure();
			path.AddLine(x + width - endWidth - (0.1277f * width), y + height - (foldHeight / 4f),
				x + width - endWidth - (0.1277f * width), y + foldTop);
			path.AddLine(x + width - endWidth - (0.1277f * width), y + foldTop,
				x + width - endWidth - (0.0277f * width), y + foldTop);
		}

		return path;
	}
}
