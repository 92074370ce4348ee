/*
 * Draws the text and tick marks of a radar-style chart inside a rectangle. DrawRadialLabels puts
 * one category label past the rim at the end of each spoke, shifting each text box by angle so it
 * sits outside the circle. DrawCircularLabels sends each spoke (rim to center) to arvf(), writes
 * value labels up the vertical spoke, then sends major and minor tick segments across every spoke
 * at each ring. Both methods take the spoke count from the largest group size in the series and
 * step clockwise from straight up. Both return early when the rectangle is empty or a flag on the
 * scale is false.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
	internal static void DrawRadialLabels(RenderContext2 context, SeriesCollection2 series, AxisScale scale, Rectangle bounds)
	{
		if (ShapeGeometry2.IsEmptyRect(bounds))
		{
			return;
		}
		if (!scale.__n19581e27de7ced00ff1ce50b())
		{
			return;
		}
		if (scale.__n6f4b6612125fb3a0daecd279() == ValueKind8.None)
		{
			return;
		}
		ChartModel chartModel = scale.arvd();
		LabelStyle labelStyle = scale.arvi();
		series.own(0);
		ArrayList labelItems;
		// The value of arve() picks which label-item list is read, and each branch also makes its
		// paired call on the same alfb() object.
		if (scale.arve() == 0)
		{
			labelItems = chartModel.alfb().owm();
			chartModel.alfb().owq();
		}
		else
		{
			labelItems = chartModel.alfb().owo();
			chartModel.alfb().owr();
		}
		float offset = scale.arvi().abkm();
		int spokeCount = AxisLabelLayout.LargestGroupSize(series.owu());
		// One spoke per item of the largest group, evenly spaced: 5 spokes give a step of 2π/5, or
		// 72°.
		double step = 6.283185307179586 / spokeCount;
		double centerX = bounds.X + bounds.Width / 2.0;
		double centerY = bounds.Y + bounds.Height / 2.0;
		// Starting one step above π/2 makes the first decrement land on straight up. Later spokes
		// run clockwise into negative angles, down to just above -270°.
		double angle = 1.5707963267948966 + step;
		// Integer division, so a width of 201 gives a radius of 100.
		double radius = bounds.Width / 2;
		for (int index = 0; index < spokeCount; index++)
		{
			angle -= step;
			string text;
			Color color = labelStyle.__n6b86b273ff34fce19d6b804e();
			SizeF maxSize = new SizeF(scale.aruc, scale.arud);
			// With the style flag set, each spoke uses the format and flag of the label item at
			// its own index. An index past the list gets an empty format and false.
			if (labelStyle.__n4e07408562bedb8b60ce05c1() && labelItems.Count > 0)
			{
				string format = (index < labelItems.Count) ? ((LabelItem)labelItems[index]).__nd4735e3a265e16eee03f5971() : string.Empty;
				bool itemFlag = index < labelItems.Count && ((LabelItem)labelItems[index]).__n6b86b273ff34fce19d6b804e();
				text = CellRenderer3.FormatValue(chartModel.__n3d914f9348c9cc0ff8a79716(), scale.arui[index], format, itemFlag);
				color = CellRenderer3.ResolveColor(scale.arui[index], format, color);
			}
			else
			{
				text = FormatCellValue(scale, scale.arui[index]);
				color = CellRenderer3.ResolveColor(scale.arui[index], labelStyle.__nd4735e3a265e16eee03f5971(), color);
			}
			Font font = labelStyle.__n5feceb66ffc86f38d952786c();
			int rotation = labelStyle.__nef2d127de37b942baad06145();
			Size size = TextMeasurer3.ague(scale.arvd().__n5feceb66ffc86f38d952786c(), text, rotation, font, maxSize, TextAlignment.Center, TextAlignment.Center);
			// Position is worked out in math coordinates, with y pointing up and the origin at the
			// center, and the offset pushing the label beyond the rim.
			double x = (radius + offset) * Math.Cos(angle);
			double y = (radius + offset) * Math.Sin(angle);
			double degrees = angle / 3.141592653589793 * 180.0;
			// These bands slide the box horizontally so it clears the circle. At 90° (top), x
			// moves left by 45·w/90 = w/2, which centers it. At -90° (bottom), x also moves by
			// -w/2. Between -135° and -225° (left side), the whole width goes left. Near 0°
			// (right), x is unchanged, so the box starts at the rim.
			if (degrees >= -135.0 && degrees <= -45.0)
			{
				x = (float)(x + (degrees + 45.0) * size.Width / 90.0);
			}
			else if (degrees <= -225.0 && degrees >= -270.0)
			{
				x = (float)(x - (degrees + 315.0) * size.Width / 90.0);
			}
			else if (degrees <= 90.0 && degrees >= 45.0)
			{
				x = (float)(x - (degrees - 45.0) * size.Width / 90.0);
			}
			else if (degrees <= -135.0 && degrees >= -225.0)
			{
				x -= size.Width;
			}
			// Because y marks the box's top edge after the flip, adding h lifts the whole box
			// above the rim point, and near 0° adding 45·h/90 = h/2 centers it. At -90°, y is
			// unchanged, so the box hangs below the rim.
			if (degrees >= -225.0 && degrees <= -135.0)
			{
				y = (float)(y - (degrees + 135.0) * size.Height / 90.0);
			}
			else if (degrees >= -45.0 && degrees <= 45.0)
			{
				y = (float)(y + (degrees + 45.0) * size.Height / 90.0);
			}
			else if ((degrees <= -225.0 && degrees >= -270.0) || (degrees <= 90.0 && degrees >= 45.0))
			{
				y += size.Height;
			}
			x = centerX + x;
			// Screen y grows downward, so the math-space y is subtracted from the center.
			y = centerY - y;
			Rectangle labelBounds = new Rectangle((int)x, (int)y, size.Width, size.Height);
			DrawRotatedText(context, labelBounds, text, rotation, font, color, TextAlignment.Center, TextAlignment.Center);
		}
	}

	internal static void DrawCircularLabels(RenderContext2 context, SeriesCollection2 series, AxisScale scale, Rectangle bounds)
	{
		if (ShapeGeometry2.IsEmptyRect(bounds))
		{
			return;
		}
		if (!scale.__n19581e27de7ced00ff1ce50b())
		{
			return;
		}
		DataSeries firstSeries = series.own(0);
		ChartModel chartModel = scale.arvd();
		LabelStyle labelStyle = scale.arvi();
		// The first data point of the first series supplies an optional format and may be null.
		DataPoint2 dataPoint = firstSeries.agxm().hju(0);
		bool useDataPointFormat = labelStyle.__n4e07408562bedb8b60ce05c1() && dataPoint != null;
		int spokeCount = AxisLabelLayout.LargestGroupSize(series.owu());
		double step = 6.283185307179586 / spokeCount;
		double centerX = bounds.X + bounds.Width / 2.0;
		double centerY = bounds.Y + bounds.Height / 2.0;
		PointF center = new PointF((float)centerX, (float)centerY);
		double angle = 1.5707963267948966 + step;
		double radius = bounds.Width / 2;
		// Each spoke's rim point and the center are passed to arvf(), using the same clockwise
		// angles as DrawRadialLabels.
		for (int spoke = 0; spoke < spokeCount; spoke++)
		{
			angle -= step;
			double endX = centerX + radius * Math.Cos(angle);
			double endY = centerY - radius * Math.Sin(angle);
			PointF end = new PointF((float)endX, (float)endY);
			scale.arvf().__n5feceb66ffc86f38d952786c(end, center);
		}
		// Sorts arui in place, and values refers to the same list, so the neighbour comparisons
		// below compare adjacent values.
		scale.arui.Sort();
		double maximum = scale.arvk();
		double minimum = scale.arvl();
		double majorUnit = scale.arvm();
		double minorUnit = scale.arvn();
		ArrayList values = scale.arui;
		if (scale.__n19581e27de7ced00ff1ce50b() && scale.__n6f4b6612125fb3a0daecd279() != ValueKind8.None)
		{
			for (int index = 0; index < scale.arui.Count; index++)
			{
				double value = Convert.ToDouble(values[index]);
				// Position uses the raw value, while the text uses the value converted by arux()
				// when the flag is set.
				double labelValue = scale.__ne7f6c011776e8db7cd330b54() ? scale.arux(value) : value;
				bool isStepValue;
				// Indices 0 and 1 compare with the next value, and later ones with the previous. A
				// single value counts as a step. Example with major unit 10 and values 0, 10, 20,
				// 25: the first three pass, and 25 (gap 5) is skipped.
				if (index - 1 > 0)
				{
					isStepValue = Math.Abs(ShapeGeometry2.SubtractRounded(value, Convert.ToDouble(values[index - 1]))) == majorUnit;
				}
				else
				{
					isStepValue = index + 1 >= values.Count || Math.Abs(ShapeGeometry2.SubtractRounded(value, Convert.ToDouble(values[index + 1]))) == majorUnit;
				}
				if (!isStepValue)
				{
					continue;
				}
				double distance = Math.Abs(value - minimum);
				// Linear map from minimum at the center to maximum at the rim: radius 100, range
				// 0–50 and value 20 give 40.
				double labelRadius = radius * distance / (maximum - minimum);
				// cos(π/2) is 0, so every value label sits on the vertical spoke above the center.
				double x = centerX + labelRadius * Math.Cos(1.5707963267948966);
				double y = centerY - labelRadius * Math.Sin(1.5707963267948966);
				string text = FormatCellValue(scale, labelValue);
				Color color = scale.arvi().__n6b86b273ff34fce19d6b804e();
				color = CellRenderer3.ResolveColor(labelValue, scale.arvi().__nd4735e3a265e16eee03f5971(), color);
				if (useDataPointFormat)
				{
					text = CellRenderer3.FormatValue(chartModel.__n3d914f9348c9cc0ff8a79716(), labelValue, dataPoint.__n4523540f1504cd17100c4835(), dataPoint.__n4ec9599fc203d176a301536c());
					color = CellRenderer3.ResolveColor(labelValue, dataPoint.__n4523540f1504cd17100c4835(), color);
				}
				Font font = scale.arvi().__n5feceb66ffc86f38d952786c();
				int rotation = scale.arvi().__nef2d127de37b942baad06145();
				Size size = TextMeasurer3.ague(scale.arvd().__n5feceb66ffc86f38d952786c(), text, rotation, font, bounds.Size, TextAlignment.Center, TextAlignment.Center);
				// The label's right edge ends left of the spoke, with a gap of 0.011 times a value
				// read from the chart model.
				x = x - size.Width - scale.arvd().__nd4735e3a265e16eee03f5971() * 0.011;
				y -= size.Height / 2;
				Rectangle labelBounds = new Rectangle((int)x, (int)y, size.Width, size.Height);
				DrawRotatedText(context, labelBounds, text, rotation, font, color, TextAlignment.Center, TextAlignment.Center);
				angle = 1.5707963267948966;
			}
		}
		// When alel is set and this scale is the model's alfd() scale, ring limits come from the
		// artw–artz fields, passed through arvc() when the flag is set.
		if (scale.arvd().alel && object.ReferenceEquals(scale, scale.arvd().alfd()))
		{
			maximum = scale.__ne7f6c011776e8db7cd330b54() ? scale.arvc(scale.artw) : scale.artw;
			minimum = scale.__ne7f6c011776e8db7cd330b54() ? scale.arvc(scale.artx) : scale.artx;
			majorUnit = scale.__ne7f6c011776e8db7cd330b54() ? scale.arvc(scale.arty) : scale.arty;
			minorUnit = scale.__ne7f6c011776e8db7cd330b54() ? scale.arvc(scale.artz) : scale.artz;
		}
		else
		{
			maximum = scale.arvk();
			minimum = scale.arvl();
			majorUnit = scale.arvm();
			minorUnit = scale.arvn();
		}
		if (majorUnit > 0.0)
		{
			// Rings run from one unit above minimum up to maximum inclusive: range 0–50 with unit
			// 10 gives rings at 10, 20, 30, 40 and 50.
			for (double value = minimum + majorUnit; value <= maximum; value = ShapeGeometry2.AddRounded(value, majorUnit))
			{
				double ringRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
				angle = 1.5707963267948966;
				for (int spoke = 0; spoke < spokeCount; spoke++)
				{
					if (!scale.arvg().agyw() && scale.__n3fdba35f04dc8c462986c992() != BorderStyle8.None && !scale.arvh().agyw() && scale.__n19581e27de7ced00ff1ce50b())
					{
						// The two points lie at distance sqrt(r²+L²) and at angles ±atan(L/r), so
						// the segment is perpendicular to the spoke, 2L long and centered on the
						// ring point.
						double halfAngle = Math.Atan(scale.arvo() / ringRadius);
						double tickRadius = Math.Sqrt(Math.Pow(ringRadius, 2.0) + Math.Pow((double)scale.arvo(), 2.0));
						PointF start = new PointF((float)(centerX + tickRadius * Math.Cos(angle + halfAngle)), (float)(centerY - tickRadius * Math.Sin(angle + halfAngle)));
						PointF end = new PointF((float)(centerX + tickRadius * Math.Cos(angle - halfAngle)), (float)(centerY - tickRadius * Math.Sin(angle - halfAngle)));
						scale.arvf().__n5feceb66ffc86f38d952786c(start, end);
					}
					angle -= step;
				}
			}
		}
		if (minorUnit > 0.0)
		{
			for (double value = minimum + minorUnit; value <= maximum; value = ShapeGeometry2.AddRounded(value, minorUnit))
			{
				double ringRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
				angle = 1.5707963267948966;
				for (int spoke = 0; spoke < spokeCount; spoke++)
				{
					// Minor ticks use their own length from arvp() and a separate style check.
					if (!scale.arvh().agyw() && scale.__n4523540f1504cd17100c4835() != BorderStyle8.None && scale.__n19581e27de7ced00ff1ce50b())
					{
						double halfAngle = Math.Atan(scale.arvp() / ringRadius);
						double tickRadius = Math.Sqrt(Math.Pow(ringRadius, 2.0) + Math.Pow((double)scale.arvp(), 2.0));
						PointF start = new PointF((float)(centerX + tickRadius * Math.Cos(angle + halfAngle)), (float)(centerY - tickRadius * Math.Sin(angle + halfAngle)));
						PointF end = new PointF((float)(centerX + tickRadius * Math.Cos(angle - halfAngle)), (float)(centerY - tickRadius * Math.Sin(angle - halfAngle)));
						scale.arvf().__n5feceb66ffc86f38d952786c(start, end);
					}
					angle -= step;
				}
			}
		}
	}
}
