/// <summary>
/// Draws a zigzag ring inside the shape's bounds and places text in the space the ring encloses.
/// The path method sets innerRadius from the first parameter in ShapeHost.ausc.agss, then traces 24
/// V-shaped teeth around the ellipse. DrawContent shrinks and recentres the text box by that stored
/// radius, so the path must be built first; until then the field is still 0.
/// </summary>
class DialTicks : ShapeBase {
	// Fields
	float innerRadius;

	// Constructors
	internal DialTicks(RenderContext context, float offsetX, float offsetY, ShapeStyle style)
		: base(context, offsetX, offsetY, style) {
	}

	// Methods
	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(
		System.Drawing.RectangleF bounds) {
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;

		// With no parameter the factor is 0.7708333, so height 96 gives 48 * 0.7708333 = 37. A
		// value v gives 1 - v / 10800 instead, so 2700 yields 0.75 and a radius of 36.
		if (ShapeHost.ausc.agss.Count <= 0) {
			innerRadius = height / 2f * 0.7708333f;
		} else {
			innerRadius = height / 2f * (1f -
				System.Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[0]).xze()) / 10800f);
		}

		// innerHeight works out to twice innerRadius, and innerWidth keeps the bounds' aspect
		// ratio: height 96, width 200 and radius 37 give 74 by about 154.2.
		float ringWidth = bounds.Height / 2f - innerRadius;
		float innerHeight = height - 2f * ringWidth;
		float innerWidth = innerHeight * width / height;
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] points = new System.Drawing.PointF[3];

		// Sine is negated because screen y grows downward, and coordinates are truncated to whole
		// pixels. Each AddLine joins the current figure, so the 48 lines form one open figure
		// whose last point, at 360 degrees, lands back on the first.
		for (int index = 0; index < 24; index++) {
			points[0] = new System.Drawing.PointF(
				(int)(left + width / 2f + System.Math.Cos(AngleConverter.ToRadians(index * 15)) * width / 2d),
				(int)(top + height / 2f + -System.Math.Sin(AngleConverter.ToRadians(index * 15)) * height / 2d));
			points[2] = new System.Drawing.PointF(
				(int)(left + width / 2f + System.Math.Cos(AngleConverter.ToRadians((index + 1) * 15)) * width / 2d),
				(int)(top + height / 2f + -System.Math.Sin(AngleConverter.ToRadians((index + 1) * 15)) * height / 2d));
			points[1] = new System.Drawing.PointF(
				(int)(left + width / 2f + System.Math.Cos(AngleConverter.ToRadians(7.5 + index * 15)) * innerWidth / 2d),
				(int)(top + height / 2f + -System.Math.Sin(AngleConverter.ToRadians(7.5 + index * 15)) * innerHeight / 2d));
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
		}

		return path;
	}

	internal override void DrawContent() {
		Canvas.__n4e07408562bedb8b60ce05c1();
		System.Drawing.RectangleF textBounds = ShapeHost.ausv();
		textBounds.Width -= innerRadius;
		textBounds.Height -= innerRadius;

		if (!ShapeHost.ausx().ayef()) {
			textBounds.Inflate(-(ShapeHost.ausx().ayem() / 2f), -(ShapeHost.ausx().ayem() / 2f));
		}

		float fontOffset = BrushFactory.hfk(ShapeHost.ausy());

		if (ShapeHost.auta() == (ShapeKind2)7 || ShapeHost.auta() == (ShapeKind2)9) {
			textBounds.X += fontOffset;
		} else if (ShapeHost.auta() == 0 || ShapeHost.auta() == (ShapeKind2)8) {
			textBounds.Width -= fontOffset;
		}

		textBounds.X += System.Convert.ToSingle(ShapeHost.ausj().aemu()) + innerRadius / 2f;
		textBounds.Y += System.Convert.ToSingle(ShapeHost.ausj().aemw()) + innerRadius / 2f;

		// Grows a text box shorter than ausy().Height to that height while keeping it centred: a
		// height of 20 against 30 moves Y up by 5.
		if (textBounds.Height < ShapeHost.ausy().Height) {
			float shift = (ShapeHost.ausy().Height - textBounds.Height) / 2f;
			textBounds = new System.Drawing.RectangleF(textBounds.X, textBounds.Y - shift, textBounds.Width,
				ShapeHost.ausy().Height);
		}

		BrushFactory.hfk(Canvas, ShapeHost, textBounds, ShapeHost.ausn(), ShapeHost.autd(), ShapeHost.ausy(),
			ShapeHost.ausz(), ShapeHost.auta(), ShapeHost.autb());
	}
}
