/*
 * Draws the inside of a value axis: radar gridline rings for a polar chart, and a vertical axis
 * line with its tick labels. Both methods return at once for empty bounds and take every scale
 * value from the axis passed in. DrawRadarPoints turns each major and minor unit step into a
 * polygon centred in the bounds. DrawAxisLabels keeps only ticks spaced one major step apart, maps
 * each to a Y position, formats and draws its label, and calls LayoutLine for each tick and once
 * for the whole span before committing the label layout.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct CellTextRenderer
{
	/// <summary>
	/// Draws one polygon ring per major unit and per minor unit, each with pointCount vertices. If
	/// pointCount is zero, the vertex loops never run, so nothing is drawn.
	/// </summary>
	internal static void DrawRadarPoints(RenderContext context, CellContext2 axis, Rectangle bounds, int pointCount)
	{
		if (MathHelper.IsEmpty(bounds))
		{
			return;
		}
		// With pointCount 6, step is π/3. Vertices start at angle π/2, the top of the circle, and
		// angle decreases while Y subtracts the sine, so the ring is drawn clockwise.
		double step = 2 * Math.PI / pointCount;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		double radius = bounds.Width / 2;

		// The axis's own limits are used only when the chart area has a fixed scale and this axis
		// is its primary axis. On a logarithmic axis they are first mapped through ToScale.
		// Otherwise the auto values are used as they are.
		if (axis.GetChartArea().HasFixedScale && object.ReferenceEquals(axis, axis.GetChartArea().GetPrimaryAxis()))
		{
			double maximum = axis.IsLogarithmic() ? axis.ToScale(axis.MaxValue) : axis.MaxValue;
			double minimum = axis.IsLogarithmic() ? axis.ToScale(axis.MinValue) : axis.MinValue;
			double majorUnit = axis.IsLogarithmic() ? axis.ToScale(axis.MajorUnit) : axis.MajorUnit;
			double minorUnit = axis.IsLogarithmic() ? axis.ToScale(axis.MinorUnit) : axis.MinorUnit;

			if (majorUnit > 0d)
			{
				// Rings start one unit above the minimum, so no ring is drawn at the centre. With
				// minimum 0, maximum 100, unit 20 and radius 50, the rings have radii 10, 20, 30,
				// 40 and 50.
				for (double value = minimum + majorUnit; value <= maximum; value = MathHelper.SafeAdd(value, majorUnit))
				{
					double ringRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
					double angle = Math.PI / 2;
					PointF previous = PointF.Empty;
					for (int index = 0; index < pointCount; index++)
					{
						if (axis.GetMajorGridLines().IsVisible())
						{
							PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
							if (index == 0)
							{
								// On the first vertex, previous is set to the vertex at angle +
								// step, which is the last vertex visited. The first segment
								// therefore closes the polygon.
								previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + step)), (float)(centerY - ringRadius * Math.Sin(angle + step)));
							}
							// Segments of at most one pixel in both X and Y are skipped, and
							// previous is left unchanged. The next drawn segment then starts from
							// the last point actually drawn.
							if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
							{
								axis.GetMajorGridLines().DrawLine(current, previous);
								previous = current;
							}
						}
						angle -= step;
					}
				}
			}

			// Minor rings use the same geometry as the major rings and are drawn after them, with
			// the minor gridline style.
			if (minorUnit > 0d)
			{
				for (double value = minimum + minorUnit; value <= maximum; value = MathHelper.SafeAdd(value, minorUnit))
				{
					double ringRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
					double angle = Math.PI / 2;
					PointF previous = PointF.Empty;
					for (int index = 0; index < pointCount; index++)
					{
						if (axis.GetMinorGridLines().IsVisible())
						{
							PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
							if (index == 0)
							{
								previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + step)), (float)(centerY - ringRadius * Math.Sin(angle + step)));
							}
							if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
							{
								axis.GetMinorGridLines().DrawLine(current, previous);
								previous = current;
							}
						}
						angle -= step;
					}
				}
			}
		}
		else
		{
			// Auto values are used without any logarithmic mapping, unlike the fixed-scale branch.
			double maximum = axis.GetAutoMaximum();
			double minimum = axis.GetAutoMinimum();
			double majorUnit = axis.GetAutoMajorUnit();
			double minorUnit = axis.GetAutoMinorUnit();

			if (majorUnit > 0d)
			{
				for (double value = minimum + majorUnit; value <= maximum; value = MathHelper.SafeAdd(value, majorUnit))
				{
					double ringRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
					double angle = Math.PI / 2;
					PointF previous = PointF.Empty;
					for (int index = 0; index < pointCount; index++)
					{
						if (axis.GetMajorGridLines().IsVisible())
						{
							PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
							if (index == 0)
							{
								previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + step)), (float)(centerY - ringRadius * Math.Sin(angle + step)));
							}
							if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
							{
								axis.GetMajorGridLines().DrawLine(current, previous);
								previous = current;
							}
						}
						angle -= step;
					}
				}
			}

			if (minorUnit > 0d)
			{
				for (double value = minimum + minorUnit; value <= maximum; value = MathHelper.SafeAdd(value, minorUnit))
				{
					double ringRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
					double angle = Math.PI / 2;
					PointF previous = PointF.Empty;
					for (int index = 0; index < pointCount; index++)
					{
						if (axis.GetMinorGridLines().IsVisible())
						{
							PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
							if (index == 0)
							{
								previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + step)), (float)(centerY - ringRadius * Math.Sin(angle + step)));
							}
							if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
							{
								axis.GetMinorGridLines().DrawLine(current, previous);
								previous = current;
							}
						}
						angle -= step;
					}
				}
			}
		}
	}

	/// <summary>
	/// Draws the axis line at axisX, places the label column according to LabelPosition, then draws
	/// a label for each kept tick. A LabelPosition of 0 draws no label text, but every tick still
	/// reaches LayoutLine.
	/// </summary>
	internal static void DrawAxisLabels(RenderContext context, CellContext2 axis, bool isOpposite, float axisX, Rectangle bounds, CellFormat3 format)
	{
		if (MathHelper.IsEmpty(bounds))
		{
			return;
		}
		ChartArea chartArea = axis.GetChartArea();
		CellKind4 kind = format.GetKind();
		LabelStyle labelStyle = axis.GetLabelStyle();
		// Only the first data point of the format supplies the linked number format. Series
		// formatting is used only when the label style is linked to source and that point exists.
		DataPoint point = format.GetPoints().GetItem(0);
		string numberFormat = point != null ? point.GetNumberFormat() : "";
		bool sourceLinked = point != null && point.IsSourceLinked();
		bool useSeriesFormat = false;
		if (labelStyle.IsLinkedToSource() && point != null)
		{
			useSeriesFormat = true;
		}

		axis.GetAxisLine().DrawLine(axisX, bounds.Y, axisX, bounds.Bottom);
		ItemLayout layout = axis.GetLabelLayout();
		Alignment4 alignment = Alignment4.Right;
		float left = 0f;
		// The gap between the axis and left-aligned labels is twice the tick length. The same
		// amount is also subtracted from each label's width.
		float padding = 2 * axis.GetTickLength();
		float halfHeight = axis.LabelHeight / 2f;

		// Position 1 puts right-aligned labels just left of the axis. Position 2 puts left-aligned
		// labels past the right edge of the bounds. Position 3 puts them beside the axis, on the
		// side chosen by isOpposite.
		if (axis.LabelPosition == 1)
		{
			left = axisX - axis.LabelWidth;
			layout.GetFrame().Bounds.X = (int)left - layout.GetFrame().Bounds.Width;
		}
		else if (axis.LabelPosition == 2)
		{
			alignment = Alignment4.Left;
			left = bounds.Right;
			left += padding;
			layout.GetFrame().Bounds.X = (int)(left + axis.LabelWidth);
		}
		else if (axis.LabelPosition == 3)
		{
			if (isOpposite)
			{
				alignment = Alignment4.Left;
				left = axisX;
				left += padding;
				layout.GetFrame().Bounds.X = (int)(left + axis.LabelWidth);
			}
			else
			{
				left = axisX - axis.LabelWidth;
				layout.GetFrame().Bounds.X = (int)left - layout.GetFrame().Bounds.Width;
			}
		}

		layout.GetFrame().Bounds.Y = bounds.Y;
		ArrayList ticks = axis.TickValues;
		double maximum = axis.IsLogarithmic() ? axis.ToScale(axis.GetMaximum()) : axis.GetMaximum();
		double minimum = axis.IsLogarithmic() ? axis.ToScale(axis.GetMinimum()) : axis.GetMinimum();
		double majorStep = axis.IsLogarithmic() ? axis.ToScale(axis.GetMajorStep()) : axis.GetMajorStep();
		double tolerance = 1e-10;
		if (labelStyle.GetRotation() == 1000)
		{
			// The reset is stored back into the label style, so later calls also see a rotation of
			// 0.
			labelStyle.SetRotation(0);
		}

		if (axis.IsReversed())
		{
			for (int index = 0; index < ticks.Count; index++)
			{
				double tick = Convert.ToDouble(ticks[index]);
				double value = axis.IsLogarithmic() ? axis.FromScale(tick) : tick;
				// Ticks from index 2 onward are checked against the tick before them; indices 0
				// and 1 are checked against the tick after them. With majorStep 10 and ticks 0,
				// 10, 20, 25, the tick 25 gives |10 − 5| / 10 = 0.5, which is above the tolerance,
				// so it is skipped.
				if (index - 1 > 0)
				{
					if (Math.Abs(MathHelper.SafeSubtract(majorStep, Math.Abs(MathHelper.SafeSubtract(tick, Convert.ToDouble(ticks[index - 1]))))) / majorStep > tolerance)
					{
						continue;
					}
				}
				else if (index + 1 < ticks.Count)
				{
					if (Math.Abs(MathHelper.SafeSubtract(majorStep, Math.Abs(MathHelper.SafeSubtract(tick, Convert.ToDouble(ticks[index + 1]))))) / majorStep > tolerance)
					{
						continue;
					}
				}

				// When reversed, the minimum maps to the top. With Y 10, height 200, range 0 to
				// 100 and tick 25, the position is 10 + 0.25 × 200 = 60.
				float position = (float)(bounds.Y + (tick - minimum) / (maximum - minimum) * bounds.Height);
				if (axis.LabelPosition != 0)
				{
					if (SeriesFactory.IsPercentKind(kind))
					{
						value /= 100d;
						// This assignment replaces the outer numberFormat, so the new format also
						// applies to every later tick.
						numberFormat = RecordTableEnumerator.DecodeString("", 1);
					}
					string text;
					if (!axis.IsLogarithmic())
					{
						// The display unit power is truncated to an int. A power of 3 turns 2.5
						// into 2500 before formatting. Logarithmic axes are not scaled.
						value = value * Math.Pow(10d, (int)axis.GetLabelLayout().GetDisplayUnitPower());
					}
					Color color = labelStyle.GetFontColor();
					if (!useSeriesFormat)
					{
						text = FormatCellValue(axis, value);
						// The font colour is passed in as the default; GetNumberColor may replace
						// it based on the value and the number format.
						color = TextFormatter3.GetNumberColor(value, labelStyle.GetNumberFormat(), color);
					}
					else
					{
						text = TextFormatter3.FormatNumber(chartArea.GetFormatProvider(), value, numberFormat, sourceLinked);
						color = TextFormatter3.GetNumberColor(value, numberFormat, color);
					}
					// The label box is centred vertically on the tick position and is LabelWidth
					// minus padding wide.
					RectangleF labelBounds = new RectangleF(left, position - halfHeight, axis.LabelWidth - padding, axis.LabelHeight);
					DrawRotatedText(context, Rectangle.Round(labelBounds), text, labelStyle.GetRotation(), labelStyle.GetFont(), color, alignment, Alignment4.Middle);
				}
				LayoutLine(context, axis, isOpposite, axisX, position);
			}
		}
		else
		{
			// The non-reversed loop walks the ticks from the last index to the first, applying the
			// same spacing check.
			for (int index = ticks.Count - 1; index >= 0; index--)
			{
				double tick = Convert.ToDouble(ticks[index]);
				double value = axis.IsLogarithmic() ? axis.FromScale(tick) : tick;
				if (index - 1 > 0)
				{
					if (Math.Abs(MathHelper.SafeSubtract(majorStep, Math.Abs(MathHelper.SafeSubtract(tick, Convert.ToDouble(ticks[index - 1]))))) / majorStep > tolerance)
					{
						continue;
					}
				}
				else if (index + 1 < ticks.Count)
				{
					if (Math.Abs(MathHelper.SafeSubtract(majorStep, Math.Abs(MathHelper.SafeSubtract(tick, Convert.ToDouble(ticks[index + 1]))))) / majorStep > tolerance)
					{
						continue;
					}
				}

				// Here the maximum maps to the top. With the same numbers as above, tick 25 lands
				// at 10 + 0.75 × 200 = 160.
				float position = (float)(bounds.Y + (maximum - tick) / (maximum - minimum) * bounds.Height);
				if (axis.LabelPosition != 0)
				{
					if (SeriesFactory.IsPercentKind(kind))
					{
						value /= 100d;
						numberFormat = RecordTableEnumerator.DecodeString("", 1);
					}
					string text;
					if (!axis.IsLogarithmic())
					{
						value = value * Math.Pow(10d, (int)axis.GetLabelLayout().GetDisplayUnitPower());
					}
					Color color = labelStyle.GetFontColor();
					if (!useSeriesFormat)
					{
						text = FormatCellValue(axis, value);
						color = TextFormatter3.GetNumberColor(value, labelStyle.GetNumberFormat(), color);
					}
					else
					{
						text = TextFormatter3.FormatNumber(chartArea.GetFormatProvider(), value, numberFormat, sourceLinked);
						color = TextFormatter3.GetNumberColor(value, numberFormat, color);
					}
					RectangleF labelBounds = new RectangleF(left, position - halfHeight, axis.LabelWidth - padding, axis.LabelHeight);
					DrawRotatedText(context, Rectangle.Round(labelBounds), text, labelStyle.GetRotation(), labelStyle.GetFont(), color, alignment, Alignment4.Middle);
				}
				LayoutLine(context, axis, isOpposite, axisX, position);
			}
		}

		// After all the ticks, LayoutLine is called once more with the full vertical span of the
		// bounds. The label layout is committed only after that.
		LayoutLine(context, axis, isOpposite, axisX, bounds.Y, bounds.Bottom);
		layout.Commit();
	}
}
