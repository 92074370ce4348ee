/*
 * Draws the concentric grid of a radial chart inside a square-ish bounds: for each value level
 * from min plus one unit up to max it places one point per spoke on a ring and either joins those
 * points into a closed polygon or marks each with a short tangential tick. A primary pass uses the
 * primary unit and tick size, then a secondary pass repeats it with the secondary unit. Level
 * limits and units come from one of two sources on the scale, and each pass chooses ring edges or
 * ticks from state on scale objects.
 */
using System;
using System.Drawing;

internal partial struct AxisLabelLayout {
	internal static void ArrangeRadially(RenderContext2 context, AxisScale scale, Rectangle bounds, int count) {
		// Nothing is drawn when MathHelper.rch reports true for the bounds.
		if (MathHelper.rch(bounds)) {
			return;
		}

		float primaryTickSize = ScaleByPointFour(scale.ahyc().__n5feceb66ffc86f38d952786c().Size);
		float secondaryTickSize = ScaleByPointTwoEight(scale.ahyc().__n5feceb66ffc86f38d952786c().Size);
		// Angle between spokes: count 6 gives 2π/6 ≈ 1.047 rad (60°).
		double step = 6.283185307179586 / count;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		// Only the width sets the radius, halved by integer division, so width 201 gives 100.
		double radius = bounds.Width / 2;

		double max;
		double min;
		double primaryUnit;
		double secondaryUnit;
		// The raw fields are used, passed through ahxv when __ne7f6c011776e8db7cd330b54 is true,
		// only when aggp holds and this scale is the one aghg returns; otherwise the accessor
		// methods supply them.
		if (scale.ahxw().aggp && ReferenceEquals(scale, scale.ahxw().aghg())) {
			max = scale.__ne7f6c011776e8db7cd330b54() ? scale.ahxv(scale.ahwx) : scale.ahwx;
			min = scale.__ne7f6c011776e8db7cd330b54() ? scale.ahxv(scale.ahwy) : scale.ahwy;
			primaryUnit = scale.__ne7f6c011776e8db7cd330b54() ? scale.ahxv(scale.ahwz) : scale.ahwz;
			secondaryUnit = scale.__ne7f6c011776e8db7cd330b54() ? scale.ahxv(scale.ahxa) : scale.ahxa;
		} else {
			max = scale.__n4a44dc15364204a80fe80e90();
			min = scale.ahye();
			primaryUnit = scale.ahyf();
			secondaryUnit = scale.ahyg();
		}

		if (primaryUnit > 0d) {
			for (double level = min + primaryUnit; level <= max; level = MathHelper.rce(level, primaryUnit)) {
				// The ring radius is proportional to the level's offset from min: radius 100, min
				// 0, max 50, level 10 gives 20.
				double ringRadius = radius * Math.Abs(level - min) / (max - min);
				// Starting at π/2 with Y subtracted puts the first spoke at the top, and
				// decreasing angle steps clockwise on screen.
				double angle = 1.5707963267948966;
				PointF previous = PointF.Empty;
				for (int index = 0; index < count; index++) {
					if (scale.ahxz().tde()) {
						PointF current = new PointF((float) (centerX + ringRadius * Math.Cos(angle)), (float) (centerY - ringRadius * Math.Sin(angle)));
						if (index == 0) {
							// The point at angle+step is where the last spoke lands, so the first
							// segment closes the polygon.
							previous = new PointF((float) (centerX + ringRadius * Math.Cos(angle + step)), (float) (centerY - ringRadius * Math.Sin(angle + step)));
						}
						// Edges shorter than one pixel on both axes are skipped, and previous
						// stays put, so the next edge is measured from the last drawn point.
						if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f) {
							scale.ahxz().__n5feceb66ffc86f38d952786c(current, previous);
							previous = current;
						}
					} else if (scale.__n3fdba35f04dc8c462986c992() != LayoutMode.None && !scale.ahya().tde() && scale.__n19581e27de7ced00ff1ce50b()) {
						// Both ends lie at distance sqrt(r²+t²), rotated by ±atan(t/r), giving a
						// segment of length 2t perpendicular to the spoke and centred on the ring
						// point.
						double halfAngle = Math.Atan(primaryTickSize / ringRadius);
						double length = Math.Sqrt(Math.Pow(ringRadius, 2d) + Math.Pow(primaryTickSize, 2d));
						PointF start = new PointF((float) (centerX + length * Math.Cos(angle + halfAngle)), (float) (centerY - length * Math.Sin(angle + halfAngle)));
						PointF end = new PointF((float) (centerX + length * Math.Cos(angle - halfAngle)), (float) (centerY - length * Math.Sin(angle - halfAngle)));
						scale.ahxy().__n5feceb66ffc86f38d952786c(start, end);
					}
					angle -= step;
				}
			}
		}

		if (secondaryUnit > 0d) {
			// The secondary pass mirrors the primary one with the secondary unit and tick size,
			// drawing edges through ahya and ticks through ahxy.
			for (double level = min + secondaryUnit; level <= max; level = MathHelper.rce(level, secondaryUnit)) {
				double ringRadius = radius * Math.Abs(level - min) / (max - min);
				double angle = 1.5707963267948966;
				PointF previous = PointF.Empty;
				for (int index = 0; index < count; index++) {
					if (scale.ahya().tde()) {
						PointF current = new PointF((float) (centerX + ringRadius * Math.Cos(angle)), (float) (centerY - ringRadius * Math.Sin(angle)));
						if (index == 0) {
							previous = new PointF((float) (centerX + ringRadius * Math.Cos(angle + step)), (float) (centerY - ringRadius * Math.Sin(angle + step)));
						}
						if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f) {
							scale.ahya().__n5feceb66ffc86f38d952786c(current, previous);
							previous = current;
						}
					} else if (scale.__n4523540f1504cd17100c4835() != LayoutMode.None && scale.__n19581e27de7ced00ff1ce50b()) {
						double halfAngle = Math.Atan(secondaryTickSize / ringRadius);
						double length = Math.Sqrt(Math.Pow(ringRadius, 2d) + Math.Pow(secondaryTickSize, 2d));
						PointF start = new PointF((float) (centerX + length * Math.Cos(angle + halfAngle)), (float) (centerY - length * Math.Sin(angle + halfAngle)));
						PointF end = new PointF((float) (centerX + length * Math.Cos(angle - halfAngle)), (float) (centerY - length * Math.Sin(angle - halfAngle)));
						scale.ahxy().__n5feceb66ffc86f38d952786c(start, end);
					}
					angle -= step;
				}
			}
		}
	}
}
