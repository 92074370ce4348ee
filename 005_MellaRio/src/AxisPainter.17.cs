/*
 * Draws an axis whose labels are spaced by date units. It draws the axis line, plus a copy moved
 * by the crossing offset, then one label per value in a rectangle placed along that line, and
 * finally calls DrawCurve. The date difference between the axis minimum and maximum, in the axis's
 * date unit, sets how many equal steps the line is split into. Each label box depends on whether
 * labels sit between ticks or on them, on the metrics direction, and on the line's slope. Text and
 * colour come from the value's number format, or from per-item formats when the style has them.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisPainter
{
	private static void DrawLabels2(RenderContext3 context, AxisRange axis)
	{
		TextMetrics metrics = axis.GetMetrics();
		metrics.GetPlotBounds();
		PointF[] line = CurveGeometry.GetAxisLine(metrics);
		double crossOffset;
		// On a reversed scale the offset is measured down from the maximum, so the shift counts
		// from the opposite end.
		if (metrics.GetScale().IsReversed())
		{
			crossOffset = metrics.GetScale().GetMaximum() - metrics.GetScale().GetCrossesAt();
		}
		else
		{
			crossOffset = metrics.GetScale().GetCrossesAt() - metrics.GetScale().GetMinimum();
		}
		// Turns the crossing offset into pixels as a share of the range times the plot height,
		// truncated to int. For example, min 0, max 10, crossing 5 and height 200 give 5/10*200 =
		// 100.
		int shift = (int)(crossOffset / (metrics.GetScale().GetMaximum() - metrics.GetScale().GetMinimum()) * metrics.GetPlotBounds().GetHeight());
		if (shift != 0)
		{
			// Screen Y grows downward, so subtracting the shift draws the copy higher up.
			axis.GetLinePainter().DrawLine(line[0].X, line[0].Y - shift, line[1].X, line[1].Y - shift);
		}
		if (metrics.GetDirection() >= 0)
		{
			axis.GetLinePainter().DrawLine(line[0].X, line[0].Y, line[1].X, line[1].Y);
		}
		// With High labels the local line moves by the shift, so every box below is placed against
		// the crossing line.
		if (axis.GetLabelPosition() == LayoutMode2.High)
		{
			line[0].Y -= shift;
			line[1].Y -= shift;
		}
		metrics.GetLabelSource();
		LabelStyle style = axis.GetLabelStyle();
		ArrayList items = metrics.GetLabelSource().GetItems();
		// The tick length and line width are added only when labels are shown, so text clears the
		// ticks.
		float padding = axis.GetLabelStyle().GetOffset();
		if (axis.GetLabelPosition() != LayoutMode2.None)
		{
			padding += axis.GetTickLength() + axis.GetLineWidth();
		}
		// The slope's size lies in 0 to π/2. A vertical line takes π/2 directly to avoid dividing
		// by zero. Boxes below switch layout at π/4.
		double angle = (line[1].X == line[0].X) ? (Math.PI / 2.0) : Math.Atan(Math.Abs((line[0].Y - line[1].Y) / (line[1].X - line[0].X)));
		int maximum = (int)axis.GetMaximum();
		int minimum = (int)axis.GetMinimum();
		Affine2D unit = axis.GetDateUnit();
		// Between ticks, each label fills an interval, so one extra interval is added. On ticks,
		// the count is raised to at least 1 so the step division below never divides by zero.
		bool betweenTicks = axis.IsBetweenTicks() || metrics.IsBetweenTicks();
		int count;
		if (betweenTicks)
		{
			count = CalculateDateDifference(unit, maximum, minimum, axis.GetMetrics().Use1904Dates()) + 1;
		}
		else
		{
			count = CalculateDateDifference(unit, maximum, minimum, axis.GetMetrics().Use1904Dates());
			if (count == 0)
			{
				count = 1;
			}
		}
		// For example, a line from X 0 to 400 with count 4 gives a stepX of 100.
		float stepX = (float)(line[1].X - line[0].X) / count;
		float stepY = (float)(line[1].Y - line[0].Y) / count;
		ArrayList values = axis.Values;
		for (int index = 0; index < values.Count; index++)
		{
			int valueIndex = index;
			// A reversed axis walks the values backward, while index still picks the slot, so slot
			// 0 shows the last value.
			if (axis.IsReversed())
			{
				valueIndex = values.Count - 1 - index;
			}
			string text = "";
			Color color = style.GetColor();
			if (valueIndex < axis.Values.Count)
			{
				text = FormatCellText(axis, axis.Values[valueIndex]);
				color = TextFormatter2.ResolveColor(axis.Values[valueIndex], style.GetNumberFormat(), color);
				// Item formats replace both text and colour. A value past the item list gets an
				// empty format and is not source-linked.
				if (style.HasItemFormats() && items.Count > 0)
				{
					string format = (valueIndex < items.Count) ? ((LabelItem2)items[valueIndex]).GetNumberFormat() : "";
					bool linked = (valueIndex < items.Count) ? ((LabelItem2)items[valueIndex]).IsSourceLinked() : false;
					text = TextFormatter2.FormatValue(metrics.GetFormatProvider(), axis.Values[valueIndex], format, linked);
					color = TextFormatter2.ResolveColor(axis.Values[valueIndex], format, color);
				}
			}
			// Text and colour are still worked out, but nothing is drawn for this value.
			if (axis.GetLabelPosition() == LayoutMode2.None)
			{
				continue;
			}
			// Stays zero-sized when no branch below matches, for example with a negative direction
			// and no crossing offset.
			RectangleF bounds = new RectangleF(0f, 0f, 0f, 0f);
			if (betweenTicks)
			{
				if (metrics.GetDirection() >= 0)
				{
					if (line[0].Y == line[1].Y)
					{
						// On a negative step the interval's left edge is the next tick. For
						// example, X 400, stepX -100 and index 0 give X 300 and width 100.
						bounds.X = (stepX < 0f) ? (line[0].X + (index + 1) * stepX) : (line[0].X + index * stepX);
						bounds.Y = line[0].Y + padding;
						bounds.Width = Math.Abs(stepX);
						bounds.Height = axis.LabelHeight;
					}
					else if (angle <= Math.PI / 4.0)
					{
						bounds.X = (stepX < 0f) ? (line[0].X + (index + 1) * stepX) : (line[0].X + index * stepX);
						bounds.Y = (stepY > 0f) ? (line[0].Y + (index + 1) * stepY) : (line[0].Y + index * stepY);
						bounds.Width = axis.LabelWidth;
						bounds.Height = axis.LabelHeight;
					}
					else
					{
						bounds.X = (stepY > 0f) ? (line[0].X + index * stepX) : (line[0].X + (index + 1) * stepX);
						// Padding is scaled by sin(angle) across the line. The sign of stepX*stepY
						// picks the side, and on the left side the label width is subtracted so
						// the box ends near the line.
						bounds.X = (stepX * stepY <= 0f) ? (bounds.X + padding * (float)Math.Sin(angle)) : (bounds.X - padding * (float)Math.Sin(angle) - axis.LabelWidth);
						bounds.Y = (stepY > 0f) ? (line[0].Y + index * stepY) : (line[0].Y + (index + 1) * stepY);
						// Centres the label vertically inside its interval, scaled by sin(angle).
						bounds.Y += (Math.Abs(stepY) - axis.LabelHeight) * (float)Math.Sin(angle) / 2f;
						bounds.Width = axis.LabelWidth;
						bounds.Height = axis.LabelHeight;
					}
				}
				else if (metrics.GetDirection() < 0 && crossOffset != 0.0 && axis.GetLabelPosition() == LayoutMode2.High)
				{
					if (line[0].Y == line[1].Y)
					{
						bounds.X = (stepX > 0f) ? (line[0].X + index * stepX) : (line[0].X + (index + 1) * stepX);
						// Above the line, the box's bottom edge sits padding pixels over it.
						bounds.Y = line[0].Y - axis.LabelHeight - padding;
						bounds.Width = Math.Abs(stepX);
						bounds.Height = axis.LabelHeight;
					}
					else if (angle <= Math.PI / 4.0)
					{
						bounds.X = (stepX < 0f) ? (line[0].X + (index + 1) * stepX) : (line[0].X + index * stepX);
						bounds.Y = (stepY < 0f) ? (line[0].Y + (index + 1) * stepY) : (line[0].Y + index * stepY);
						bounds.Y -= axis.LabelHeight;
						bounds.Width = axis.LabelWidth;
						bounds.Height = axis.LabelHeight;
					}
					else
					{
						bounds.X = (stepY < 0f) ? (line[0].X + index * stepX) : (line[0].X + (index + 1) * stepX);
						bounds.X = (stepX * stepY >= 0f) ? (bounds.X + padding * (float)Math.Sin(angle)) : (bounds.X - padding * (float)Math.Sin(angle) - axis.LabelWidth);
						bounds.Y = (stepY < 0f) ? (line[0].Y + index * stepY) : (line[0].Y + (index + 1) * stepY);
						bounds.Y -= (Math.Abs(stepY) - axis.LabelHeight) * (float)Math.Sin(angle) / 2f;
						bounds.Y -= axis.LabelHeight;
						bounds.Width = axis.LabelWidth;
						bounds.Height = axis.LabelHeight;
					}
				}
			}
			else if (metrics.GetDirection() >= 0)
			{
				if (line[0].Y == line[1].Y)
				{
					// On ticks, the box is centred on the tick. For example, X 0, stepX 100 and
					// index 2 give X 150 and width 100, centred on 200.
					bounds.X = (stepX < 0f) ? (line[0].X + index * stepX + stepX / 2f) : (line[0].X + index * stepX - stepX / 2f);
					bounds.Y = line[0].Y + padding;
					bounds.Width = Math.Abs(stepX);
					bounds.Height = axis.LabelHeight;
				}
				else if (angle <= Math.PI / 4.0)
				{
					bounds.X = line[0].X + index * stepX - Math.Abs(stepX) / 2f;
					bounds.Y = line[0].Y + index * stepY + padding;
					bounds.Width = Math.Abs(stepX);
					bounds.Height = axis.LabelHeight;
				}
				else
				{
					bounds.X = line[0].X + index * stepX;
					bounds.X = (stepX * stepY <= 0f) ? (bounds.X + padding * (float)Math.Sin(angle)) : (bounds.X - padding * (float)Math.Sin(angle) - axis.LabelWidth);
					// Centres the label vertically on its tick.
					bounds.Y = line[0].Y + index * stepY - axis.LabelHeight / 2f;
					bounds.Width = axis.LabelWidth;
					bounds.Height = axis.LabelHeight;
				}
			}
			else if (metrics.GetDirection() < 0 && crossOffset != 0.0 && axis.GetLabelPosition() == LayoutMode2.High)
			{
				if (line[0].Y == line[1].Y)
				{
					bounds.X = (stepX > 0f) ? (line[0].X + index * stepX - stepX / 2f) : (line[0].X + index * stepX + stepX / 2f);
					bounds.Y = line[0].Y - axis.LabelHeight - padding;
					bounds.Width = Math.Abs(stepX);
					bounds.Height = axis.LabelHeight;
				}
				else if (angle <= Math.PI / 4.0)
				{
					bounds.X = line[0].X + index * stepX - Math.Abs(stepX) / 2f;
					bounds.Y = line[0].Y + index * stepY;
					bounds.Y -= axis.LabelHeight + padding;
					bounds.Width = Math.Abs(stepX);
					bounds.Height = axis.LabelHeight;
				}
				else
				{
					bounds.X = (stepY < 0f) ? (line[0].X + index * stepX) : (line[0].X + index * stepX);
					bounds.X = (stepX * stepY >= 0f) ? (bounds.X + padding * (float)Math.Sin(angle)) : (bounds.X - padding * (float)Math.Sin(angle) - axis.LabelWidth);
					bounds.Y = line[0].Y + index * stepY - axis.LabelHeight / 2f;
					bounds.Width = axis.LabelWidth;
					bounds.Height = axis.LabelHeight;
				}
			}
			// The box is rounded to whole pixels, and the text is centred both ways at the style's
			// rotation.
			DrawRotatedText(context, Rectangle.Round(bounds), text, style.GetRotation(), style.GetFont(), color, TextAlignment.Center, TextAlignment.Center);
		}
		// The curve is drawn after the labels, with the same pixel shift.
		DrawCurve(context, axis, shift);
	}
}
