/*
 * Lays out the rings of a circular value grid and the value labels beside its vertical axis,
 * taking scale limits, steps, the value list and label settings from an AxisRange.
 * LayoutRadialSpokes turns each major and then each minor step value into a ring radius and joins
 * one point per spoke into a closed polygon, handing each segment to apyl() for major rings or
 * apym() for minor rings. RenderRadialLabels first places the label column from the axis placement
 * mode, then walks the axis values in ascending or descending order, maps each kept value to a y
 * coordinate, and formats and draws its text. It calls DrawUnderline for each kept value and once
 * more for the whole span. Both methods return at once when MathUtil.adhg rejects the bounds.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct AxisPainter {
	internal static void LayoutRadialSpokes(RenderContext3 context, AxisRange axis, Rectangle bounds, int spokeCount) {
		if (MathUtil.adhg(bounds)) return ;
		// One spoke per step of this angle: with 6 spokes the step is π/3, so points sit at π/2,
		// π/6, -π/6 and so on.
		double step = (2 * Math.PI) / spokeCount;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		// Width is an int, so this divides as an integer and an odd width loses its half pixel: a
		// width of 201 gives a radius of 100.
		double radius = bounds.Width / 2;
		double maximum, minimum, majorStep, minorStep;
		// The stored fields apxb to apxe are used only when the text metrics flag ajmc is set and
		// this axis is the one returned by ajmu(). When the axis flag is also set, each of those
		// fields is first mapped through apyh.
		if (axis.apyi().ajmc && ReferenceEquals(axis, axis.apyi().ajmu())) {
			bool logarithmic = axis.__ne7f6c011776e8db7cd330b54();
			maximum = logarithmic ? axis.apyh(axis.apxb) : axis.apxb;
			minimum = logarithmic ? axis.apyh(axis.apxc) : axis.apxc;
			majorStep = logarithmic ? axis.apyh(axis.apxd) : axis.apxd;
			minorStep = logarithmic ? axis.apyh(axis.apxe) : axis.apxe;
		}
		else {
			maximum = axis.apyp();
			minimum = axis.apyq();
			majorStep = axis.apyr();
			minorStep = axis.apys();
		}
		if (majorStep > 0d) {
			// The first value must satisfy minimum + step <= maximum, which forces maximum >
			// minimum, so the division below never divides by zero. No ring is drawn at the
			// minimum itself.
			for (double value = minimum + majorStep; value <= maximum; value = MathUtil.adhc(value, majorStep)) {
				// The radius grows linearly from minimum to maximum: with radius 100, minimum 0
				// and maximum 50, the ring for value 10 has a radius of 20.
				double ringRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
				// Starting at π/2 puts the first point straight above the center. The y term is
				// subtracted because screen y grows downward, so decreasing the angle moves
				// clockwise.
				double angle = Math.PI / 2;
				PointF previous = PointF.Empty;
				for (int index = 0; index < spokeCount; index++) {
					if (axis.apyl().afjl()) {
						PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
						// At the first spoke, previous is seeded with the point at angle + step,
						// which is where the last spoke lands. The first segment therefore closes
						// the polygon from the last vertex to the top one.
						if (index == 0) {
							previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + step)), (float)(centerY - ringRadius * Math.Sin(angle + step)));
						}
						// Segments with no more than one pixel of movement on either axis are not
						// drawn, and previous stays put, so a run of tiny steps is merged into one
						// longer segment.
						if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f) {
							axis.apyl().__n5feceb66ffc86f38d952786c(current, previous);
							previous = current;
						}
					}
					angle -= step;
				}
			}
		}
		// Minor rings repeat the major logic with minorStep and the apym() pen object.
		if (minorStep > 0d) {
			for (double value = minimum + minorStep; value <= maximum; value = MathUtil.adhc(value, minorStep)) {
				double ringRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
				double angle = Math.PI / 2;
				PointF previous = PointF.Empty;
				for (int index = 0; index < spokeCount; index++) {
					if (axis.apym().afjl()) {
						PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
						if (index == 0) {
							previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + step)), (float)(centerY - ringRadius * Math.Sin(angle + step)));
						}
						if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f) {
							axis.apym().__n5feceb66ffc86f38d952786c(current, previous);
							previous = current;
						}
					}
					angle -= step;
				}
			}
		}
	}
	internal static void RenderRadialLabels(RenderContext3 context, AxisRange axis, bool placeRight, float axisPosition, Rectangle bounds, CellFormat4 format) {
		if (MathUtil.adhg(bounds)) return ;
		TextMetrics metrics = axis.apyi();
		TokenKind3 numberKind = format.__n4a44dc15364204a80fe80e90();
		LabelStyle labelStyle = axis.apyn();
		CellStyle cellStyle = format.afib().gzj(0);
		// Only the first cell style is consulted. If it is missing, the number format stays empty
		// and the linked flag is false.
		string numberFormat = cellStyle != null ? cellStyle.__n4523540f1504cd17100c4835() : "";
		bool linkedFlag = cellStyle != null && cellStyle.__n4ec9599fc203d176a301536c();
		bool useSourceFormat = false;
		if (labelStyle.__n4e07408562bedb8b60ce05c1() && cellStyle != null) {
			useSourceFormat = true;
		}
		// Passes the vertical segment at axisPosition, from the top to the bottom of bounds, to
		// apyk().
		axis.apyk().__n5feceb66ffc86f38d952786c(axisPosition, (float)bounds.Y, axisPosition, (float)bounds.Bottom);
		PlotLayout layout = axis.apyc();
		TextAlignment alignment = TextAlignment.Right;
		float left = 0f;
		float padding = 2 * axis.apyt();
		float halfHeight = axis.apxi / 2f;
		// apxo selects the label column. With 1, or with 3 and placeRight false, the column is
		// right-aligned ending at axisPosition, and gzw sits left of it. With 2, or with 3 and
		// placeRight true, it is left-aligned after a padding gap, and gzw sits right of it. Any
		// other value leaves left at 0 and gzw.X unchanged.
		if (axis.apxo == 1) {
			left = axisPosition - axis.apxh;
			layout.apue().gzw.X = (int)left - layout.apue().gzw.Width;
		}
		else if (axis.apxo == 2) {
			alignment = TextAlignment.Left;
			left = bounds.Right;
			left += padding;
			layout.apue().gzw.X = (int)(left + axis.apxh);
		}
		else if (axis.apxo == 3) {
			if (placeRight) {
				alignment = TextAlignment.Left;
				left = axisPosition;
				left += padding;
				layout.apue().gzw.X = (int)(left + axis.apxh);
			}
			else {
				left = axisPosition - axis.apxh;
				layout.apue().gzw.X = (int)left - layout.apue().gzw.Width;
			}
		}
		layout.apue().gzw.Y = bounds.Y;
		ArrayList values = axis.apxn;
		double maximum = axis.__ne7f6c011776e8db7cd330b54() ? axis.apyh(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
		double minimum = axis.__ne7f6c011776e8db7cd330b54() ? axis.apyh(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
		double extent = axis.__ne7f6c011776e8db7cd330b54() ? axis.apyh(axis.__n8527a891e224136950ff32ca()) : axis.__n8527a891e224136950ff32ca();
		double tolerance = 1e-10;
		// Runs before either loop, so every DrawRotatedText call reads the style after this
		// adjustment.
		if (labelStyle.__nef2d127de37b942baad06145() == 1000) {
			labelStyle.__n5feceb66ffc86f38d952786c(0);
		}
		// This branch runs ascending and maps the unmapped minimum to the top. With Y 10, height
		// 200, a range of 0 to 100 and a value of 25, labelY is 60. The other branch maps maximum
		// to the top, so the same value gives 160.
		if (axis.__n73475cb40a568e8da8a045ce()) {
			for (int index = 0; index < values.Count; index++) {
				double rawValue = Convert.ToDouble(values[index]);
				double value = axis.__ne7f6c011776e8db7cd330b54() ? axis.apyc(rawValue) : rawValue;
				// Indexes 0 and 1 are compared with the next value and all later ones with the
				// previous value. A value is skipped when the adhh-based relative gap exceeds
				// 1e-10. A lone value has no neighbour to test and is always kept.
				if (index - 1 <= 0) {
					if (index + 1 < values.Count && Math.Abs(MathUtil.adhh(extent, Math.Abs(MathUtil.adhh(rawValue, Convert.ToDouble(values[index + 1]))))) / extent > tolerance) {
						continue;
					}
				}
				else if (Math.Abs(MathUtil.adhh(extent, Math.Abs(MathUtil.adhh(rawValue, Convert.ToDouble(values[index - 1]))))) / extent > tolerance) {
					continue;
				}
				float labelY = (float)(bounds.Y + (rawValue - axis.__nf5ca38f748a1d6eaf726b8a4()) / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height);
				// With apxo 0 no text is drawn, but DrawUnderline still runs for the value.
				if (axis.apxo != 0) {
					if (AngleMath.awiz(numberKind)) {
						value /= 100d;
						// This replacement is never reset, so once it happens, later values in the
						// loop also use the replaced format.
						numberFormat = RecordTableEnumerator.b("", 16);
					}
					// Without the axis flag, the value is scaled by 10 raised to the truncated
					// integer part of the layout's __n6b86b273ff34fce19d6b804e().
					double displayValue = axis.__ne7f6c011776e8db7cd330b54() ? value : value * Math.Pow(10d, (int)axis.apyc().__n6b86b273ff34fce19d6b804e());
					string text;
					Color color = labelStyle.__n6b86b273ff34fce19d6b804e();
					if (useSourceFormat) {
						text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), (object)displayValue, numberFormat, linkedFlag);
						color = TextFormatter2.wtg((object)displayValue, numberFormat, color);
					}
					else {
						text = FormatCellText(axis, (object)displayValue);
						color = TextFormatter2.wtg((object)displayValue, labelStyle.__nd4735e3a265e16eee03f5971(), color);
					}
					// The label box is apxi tall and centered on labelY. Its width is reduced by
					// the same padding that shifted left.
					RectangleF labelBounds = new RectangleF(left, labelY - halfHeight, axis.apxh - padding, axis.apxi);
					DrawRotatedText(context, Rectangle.Round(labelBounds), text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
				}
				DrawUnderline(context, axis, placeRight, axisPosition, labelY);
			}
		}
		else {
			for (int index = values.Count - 1; index >= 0; index--) {
				double rawValue = Convert.ToDouble(values[index]);
				double value = axis.__ne7f6c011776e8db7cd330b54() ? axis.apyc(rawValue) : rawValue;
				if (index - 1 <= 0) {
					if (index + 1 < values.Count && Math.Abs(MathUtil.adhh(extent, Math.Abs(MathUtil.adhh(rawValue, Convert.ToDouble(values[index + 1]))))) / extent > tolerance) {
						continue;
					}
				}
				else if (Math.Abs(MathUtil.adhh(extent, Math.Abs(MathUtil.adhh(rawValue, Convert.ToDouble(values[index - 1]))))) / extent > tolerance) {
					continue;
				}
				float labelY = (float)(bounds.Y + (maximum - rawValue) / (maximum - minimum) * bounds.Height);
				if (axis.apxo != 0) {
					if (AngleMath.awiz(numberKind)) {
						value /= 100d;
						numberFormat = RecordTableEnumerator.b("", 16);
					}
					double displayValue = axis.__ne7f6c011776e8db7cd330b54() ? value : value * Math.Pow(10d, (int)axis.apyc().__n6b86b273ff34fce19d6b804e());
					string text;
					Color color = labelStyle.__n6b86b273ff34fce19d6b804e();
					if (useSourceFormat) {
						text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), (object)displayValue, numberFormat, linkedFlag);
						color = TextFormatter2.wtg((object)displayValue, numberFormat, color);
					}
					else {
						text = FormatCellText(axis, (object)displayValue);
						color = TextFormatter2.wtg((object)displayValue, labelStyle.__nd4735e3a265e16eee03f5971(), color);
					}
					RectangleF labelBounds = new RectangleF(left, labelY - halfHeight, axis.apxh - padding, axis.apxi);
					DrawRotatedText(context, Rectangle.Round(labelBounds), text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
				}
				DrawUnderline(context, axis, placeRight, axisPosition, labelY);
			}
		}
		// The span overload runs once after all per-value calls. Then the layout's
		// __n5feceb66ffc86f38d952786c() is called last.
		DrawUnderline(context, axis, placeRight, axisPosition, (float)bounds.Y, (float)bounds.Bottom);
		layout.__n5feceb66ffc86f38d952786c();
	}
}
