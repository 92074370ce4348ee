internal partial struct DashPainter {
	internal static void DrawRadarPolygon(RenderContext context, ValueAxis axis, System.Drawing.Rectangle bounds, int sides) {
		if (MathUtil.IsEmpty(bounds)) return;
		// Each polygon vertex is one step around the full turn, so a chart with five sides puts
		// its vertices 72 degrees apart.
		double step = 6.283185307179586 / sides;
		double centerX = bounds.X + bounds.Width / 2.0;
		double centerY = bounds.Y + bounds.Height / 2.0;
		double radius = bounds.Width / 2;
		double maximum, minimum, majorUnit, minorUnit;
		// The primary value axis of a radar chart reads its raw limits and units from the axis
		// properties and converts them to log10 when the axis is logarithmic. Every other axis
		// takes them from the getter methods as they are.
		if (axis.GetChart().IsRadar && object.ReferenceEquals(axis, axis.GetChart().GetPrimaryValueAxis())) {
			if (axis.IsLogScale())
				maximum = MathUtil.Log10(axis.MaximumValue);
			else
				maximum = axis.MaximumValue;
			if (axis.IsLogScale())
				minimum = MathUtil.Log10(axis.MinimumValue);
			else
				minimum = axis.MinimumValue;
			if (axis.IsLogScale())
				majorUnit = MathUtil.Log10(axis.MajorUnitValue);
			else
				majorUnit = axis.MajorUnitValue;
			if (axis.IsLogScale())
				minorUnit = MathUtil.Log10(axis.MinorUnitValue);
			else
				minorUnit = axis.MinorUnitValue;
		} else {
			maximum = axis.GetMaximum();
			minimum = axis.GetMinimum();
			majorUnit = axis.GetMajorUnit();
			minorUnit = axis.GetMinorUnit();
		}
		// A unit of zero or less would never move the loop variable forward, so the ring loop runs
		// only for a positive unit.
		if (majorUnit > 0) {
			// The first ring starts one unit above the minimum, so no zero-radius ring is drawn at
			// the centre. The loop keeps going while the value is at or below the maximum.
			for (double value = minimum + majorUnit; value <= maximum; value = MathUtil.Add(value, majorUnit)) {
				// The ring radius is the value's share of the axis range. For minimum 0, maximum
				// 100, majorUnit 20 and radius 150, the rings have radii 30, 60, 90, 120 and 150.
				double ringRadius = radius * System.Math.Abs(value - minimum) / (maximum - minimum);
				// The first vertex sits straight up from the centre, and each step moves the angle
				// clockwise.
				double angle = 1.5707963267948966;
				System.Drawing.PointF previous = System.Drawing.PointF.Empty;
				for (int index = 0; index < sides; index++) {
					if (axis.GetMajorGridLines().IsVisible()) {
						System.Drawing.PointF current = new System.Drawing.PointF((float)(centerX + ringRadius * System.Math.Cos(angle)), (float)(centerY - ringRadius * System.Math.Sin(angle)));
						// At the first vertex, previous is set to the point one step back, which
						// is the last vertex of the ring. The first segment therefore closes the
						// polygon.
						if (index == 0)
							previous = new System.Drawing.PointF((float)(centerX + ringRadius * System.Math.Cos(angle + step)), (float)(centerY - ringRadius * System.Math.Sin(angle + step)));
						// Segments no longer than one pixel on both axes are skipped, and previous
						// is then left unchanged. The next drawn segment joins up from the last
						// point that was kept.
						if (System.Math.Abs(current.X - previous.X) > 1f || System.Math.Abs(current.Y - previous.Y) > 1f) {
							StrokeDrawer.DrawLine(context, current, previous, axis.GetMajorGridLines());
							previous = current;
						}
					}
					angle -= step;
				}
			}
		}
		if (minorUnit > 0) {
			for (double value = minimum + minorUnit; value <= maximum; value = MathUtil.Add(value, minorUnit)) {
				double ringRadius = radius * System.Math.Abs(value - minimum) / (maximum - minimum);
				double angle = 1.5707963267948966;
				System.Drawing.PointF previous = System.Drawing.PointF.Empty;
				for (int index = 0; index < sides; index++) {
					if (axis.GetMinorGridLines().IsVisible()) {
						System.Drawing.PointF current = new System.Drawing.PointF((float)(centerX + ringRadius * System.Math.Cos(angle)), (float)(centerY - ringRadius * System.Math.Sin(angle)));
						if (index == 0)
							previous = new System.Drawing.PointF((float)(centerX + ringRadius * System.Math.Cos(angle + step)), (float)(centerY - ringRadius * System.Math.Sin(angle + step)));
						if (System.Math.Abs(current.X - previous.X) > 1f || System.Math.Abs(current.Y - previous.Y) > 1f) {
							StrokeDrawer.DrawLine(context, current, previous, axis.GetMinorGridLines());
							previous = current;
						}
					}
					angle -= step;
				}
			}
		}
	}

	internal static void DrawDataLabels(RenderContext context, ValueAxis axis, bool crossesAtMaximum, float axisX, System.Drawing.Rectangle bounds, DataSeries series) {
		if (MathUtil.IsEmpty(bounds)) return;
		ElementKind2 drawing = series.GetKind();
		CellStyle5 extra = axis.GetLabelStyle();
		// The number format and the 1904 date flag come from the first data point of the series.
		// They are empty or false when that point is null.
		DataPoint3 timingCategoryAxis = series.GetDataPoints().GetPoint(0);
		string fill = timingCategoryAxis != null ? timingCategoryAxis.GetNumberFormat() : "";
		bool label = timingCategoryAxis != null && timingCategoryAxis.IsDate1904();
		bool third = false;
		// When the label style is source-linked and a first point exists, labels use that point's
		// format instead of the axis number format.
		if (extra.IsSourceLinked() && timingCategoryAxis != null)
			third = true;

		// The axis line is drawn vertically at axisX across the full height of bounds.
		StrokeDrawer.DrawLineSegment(context, axisX, bounds.Y, axisX, bounds.Bottom, axis.GetAxisLine());
		PlotArea2 data = axis.GetPlotArea();
		TextAlignment additional = TextAlignment.Right;
		float left = 0f;
		float tickLength = 2 * axis.GetTickMarkLength();
		float halfHeight = axis.LabelHeight / 2f;
		// The tick label position decides where the label column starts and which way its text is
		// aligned. It also moves the plot area frame's X next to the labels. For position 2 with
		// bounds.Right 400 and a tick mark length of 3, left becomes 406 and the frame starts at
		// 406 plus LabelWidth.
		if (axis.TickLabelPosition == 1) {
			left = bounds.X - axis.LabelWidth;
			data.GetFrame().Bounds.X = (int)left - data.GetFrame().Bounds.Width;
		} else if (axis.TickLabelPosition == 2) {
			additional = TextAlignment.Left;
			left = bounds.Right;
			left += tickLength;
			data.GetFrame().Bounds.X = (int)(left + axis.LabelWidth);
		} else if (axis.TickLabelPosition == 3) {
			// With the position-3 layout, the labels sit before axisX, or after it when the axis
			// crosses at the maximum.
			if (!crossesAtMaximum) {
				left = axisX - axis.LabelWidth;
				data.GetFrame().Bounds.X = (int)left - data.GetFrame().Bounds.Width;
			} else {
				additional = TextAlignment.Left;
				left = axisX;
				left += tickLength;
				data.GetFrame().Bounds.X = (int)(left + axis.LabelWidth);
			}
		}

		data.GetFrame().Bounds.Y = bounds.Y;
		System.Collections.ArrayList ticks = axis.TickValues;
		double maximum = axis.GetMaximum();
		double minimum = axis.GetMinimum();
		double majorUnit = axis.GetMajorUnit();
		axis.GetMinorUnit();
		double tolerance = 1e-10;
		int stringId = 17;
		if (axis.IsReversed()) {
			for (int index = 0; index < ticks.Count; index++) {
				double tick = System.Convert.ToDouble(ticks[index]);
				double value;
				if (axis.IsLogScale())
					value = MathUtil.Pow10(tick);
				else
					value = tick;
				// From index 2 on, a tick is checked against the gap to the one before it. Indices
				// 0 and 1 are checked against the next tick. A tick is skipped when that gap
				// differs from majorUnit by more than the relative tolerance. With majorUnit 10
				// and ticks 0, 10, 20, 25, the gap of 5 gives 0.5, so 25 is skipped.
				if (index - 1 > 0) {
					if (System.Math.Abs(MathUtil.Subtract(majorUnit, System.Math.Abs(MathUtil.Subtract(tick, System.Convert.ToDouble(ticks[index - 1]))))) / majorUnit > tolerance)
						continue;
				} else if (index + 1 < ticks.Count) {
					if (System.Math.Abs(MathUtil.Subtract(majorUnit, System.Math.Abs(MathUtil.Subtract(tick, System.Convert.ToDouble(ticks[index + 1]))))) / majorUnit > tolerance)
						continue;
				}
				// On a reversed axis, the scale minimum maps to the top of bounds.
				float y = (float)(bounds.Y + (tick - axis.GetScaleMinimum()) / (axis.GetScaleMaximum() - axis.GetScaleMinimum()) * bounds.Height);
				if (axis.TickLabelPosition != 0) {
					// For this series kind, the value is divided by 100, and the format is
					// replaced with the string resource selected by stringId.
					if (LayoutEngine2.IsDelimiter(drawing)) {
						value /= 100d;
						fill = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringId);
					}
					// Linear values are scaled by the display unit exponent, truncated to an
					// integer. An exponent of 3 multiplies by 1000.
					if (!axis.IsLogScale())
						value = value * System.Math.Pow(10d, (int)axis.GetPlotArea().GetDisplayUnitExponent());
					string text;
					System.Drawing.Color color = extra.GetFontColor();
					if (!third) {
						text = FormatCellValue(axis, value);
						color = TextFormatter.GetValueColor(value, extra.GetNumberFormat(), color);
					} else {
						text = TextFormatter.FormatValue(axis.GetChart().GetWorkbook(), value, fill, label);
						color = TextFormatter.GetValueColor(value, fill, color);
					}
					// The label box is centred vertically on the tick's y and is LabelWidth minus
					// tickLength wide.
					System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(left, y - halfHeight, axis.LabelWidth - tickLength, axis.LabelHeight);
					DrawRotatedText(context, System.Drawing.Rectangle.Round(rectangle), text, extra.GetRotation(), extra.GetFont(), color, additional, TextAlignment.Center);
				}
				// Tick marks are drawn for every tick that passed the spacing check, even when
				// labels are hidden.
				DrawDashes(context, axis, crossesAtMaximum, axisX, y);
			}
		} else {
			for (int index = ticks.Count - 1; index >= 0; index--) {
				double tick = System.Convert.ToDouble(ticks[index]);
				double value;
				if (axis.IsLogScale())
					value = MathUtil.Pow10(tick);
				else
					value = tick;
				if (index - 1 > 0) {
					if (System.Math.Abs(MathUtil.Subtract(majorUnit, System.Math.Abs(MathUtil.Subtract(tick, System.Convert.ToDouble(ticks[index - 1]))))) / majorUnit > tolerance)
						continue;
				} else if (index + 1 < ticks.Count) {
					if (System.Math.Abs(MathUtil.Subtract(majorUnit, System.Math.Abs(MathUtil.Subtract(tick, System.Convert.ToDouble(ticks[index + 1]))))) / majorUnit > tolerance)
						continue;
				}
				// On a normal axis, the maximum maps to the top. With Y 50, height 200, range 0 to
				// 100 and tick 25, y is 50 + 0.75 × 200 = 200.
				float y = (float)(bounds.Y + (maximum - tick) / (maximum - minimum) * bounds.Height);
				if (axis.TickLabelPosition != 0) {
					if (LayoutEngine2.IsDelimiter(drawing)) {
						value /= 100d;
						fill = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringId);
					}
					if (!axis.IsLogScale())
						value = value * System.Math.Pow(10d, (int)axis.GetPlotArea().GetDisplayUnitExponent());
					string text;
					System.Drawing.Color color = extra.GetFontColor();
					if (!third) {
						text = FormatCellValue(axis, value);
						color = TextFormatter.GetValueColor(value, extra.GetNumberFormat(), color);
					} else {
						text = TextFormatter.FormatValue(axis.GetChart().GetWorkbook(), value, fill, label);
						color = TextFormatter.GetValueColor(value, fill, color);
					}
					System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(left, y - halfHeight, axis.LabelWidth - tickLength, axis.LabelHeight);
					DrawRotatedText(context, System.Drawing.Rectangle.Round(rectangle), text, extra.GetRotation(), extra.GetFont(), color, additional, TextAlignment.Center);
				}
				DrawDashes(context, axis, crossesAtMaximum, axisX, y);
			}
		}
		// After the per-tick marks, the overload with two coordinates covers the whole span from
		// top to bottom of bounds.
		DrawDashes(context, axis, crossesAtMaximum, axisX, (float)bounds.Y, (float)bounds.Bottom);
		// The frame gets the size of bounds only after its position has been set. Layout is
		// applied to the plot area last, once both are in place.
		data.GetFrame().SetWidth(bounds.Width);
		data.GetFrame().SetHeight(bounds.Height);
		Painter.ApplyLayout(axis.GetChart(), data);
	}
}
