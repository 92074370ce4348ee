/*
 * Draws the value-axis parts of a chart. DrawPolarSeries draws concentric polygon gridlines for
 * polar charts, one ring per major and minor unit step; its scale comes from the chart's custom
 * values when the node is the primary axis, otherwise from the node's computed scale.
 * DrawCartesianSeries draws the axis line, then positions the tick-label column and the
 * display-unit label from LabelPosition. It then walks TickValues, drawing a formatted label and a
 * decoration at each kept tick. The unit label's X and Y are set before the tick loop, and its
 * width and height are set just before DrawLabelBox at the end.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer
{
	internal static void DrawPolarSeries(RenderContext context, LayoutNode node, Rectangle bounds, int sides)
	{
		if (MathHelper3.IsEmpty(bounds))
		{
			return;
		}
		// Angle between polygon vertices; for example, 5 sides gives 2π/5, or 72 degrees.
		double step = 6.2831853071795862 / sides;
		double centerX = bounds.X + bounds.Width / 2.0;
		double centerY = bounds.Y + bounds.Height / 2.0;
		double radius = bounds.Width / 2;
		double maximum;
		double minimum;
		double majorUnit;
		double minorUnit;
		// Custom limits apply only to the chart's primary axis, and on a log axis they are
		// converted so they match the log-space values of the computed scale.
		if (node.GetChart().UsesCustomScale && node == node.GetChart().GetPrimaryAxis())
		{
			maximum = node.IsLogScale() ? MathHelper3.ToLogScale(node.CustomMaximum) : node.CustomMaximum;
			minimum = node.IsLogScale() ? MathHelper3.ToLogScale(node.CustomMinimum) : node.CustomMinimum;
			majorUnit = node.IsLogScale() ? MathHelper3.ToLogScale(node.CustomMajorUnit) : node.CustomMajorUnit;
			minorUnit = node.IsLogScale() ? MathHelper3.ToLogScale(node.CustomMinorUnit) : node.CustomMinorUnit;
		}
		else
		{
			maximum = node.GetMaximum();
			minimum = node.GetMinimum();
			majorUnit = node.GetMajorUnit();
			minorUnit = node.GetMinorUnit();
		}
		if (majorUnit > 0.0)
		{
			// Rings start one unit above the minimum, so none is drawn at the center; for example,
			// min 0, max 100 and unit 20 give rings at 20, 40, 60, 80 and 100.
			for (double value = minimum + majorUnit; value <= maximum; value = MathHelper3.AddRounded(value, majorUnit))
			{
				// Radius grows linearly with the value; with radius 100 in that example, value 40
				// gives a 40-pixel ring.
				double ringRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
				// The first vertex is straight up at π/2, and because Y is subtracted while the
				// angle decreases, the vertices run clockwise on screen.
				double angle = 1.5707963267948966;
				PointF previous = PointF.Empty;
				for (int side = 0; side < sides; side++)
				{
					if (node.GetMajorGridLine().IsVisible())
					{
						PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
						if (side == 0)
						{
							// On the first side, previous is seeded with the vertex one step back,
							// the polygon's last vertex, so the first segment closes the ring.
							previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + step)), (float)(centerY - ringRadius * Math.Sin(angle + step)));
						}
						// A segment is skipped when neither axis moves more than one pixel;
						// previous is then kept, so the next segment starts from the last drawn
						// vertex.
						if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
						{
							LineRenderer.DrawLine(context, current, previous, node.GetMajorGridLine());
							previous = current;
						}
					}
					angle -= step;
				}
			}
		}
		if (minorUnit > 0.0)
		{
			// Same ring walk as for the major unit, using the minor gridline style; minor rings
			// are drawn after the major ones.
			for (double value = minimum + minorUnit; value <= maximum; value = MathHelper3.AddRounded(value, minorUnit))
			{
				double ringRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
				double angle = 1.5707963267948966;
				PointF previous = PointF.Empty;
				for (int side = 0; side < sides; side++)
				{
					if (node.GetMinorGridLine().IsVisible())
					{
						PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
						if (side == 0)
						{
							previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + step)), (float)(centerY - ringRadius * Math.Sin(angle + step)));
						}
						if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
						{
							LineRenderer.DrawLine(context, current, previous, node.GetMinorGridLine());
							previous = current;
						}
					}
					angle -= step;
				}
			}
		}
	}

	internal static void DrawCartesianSeries(RenderContext context, LayoutNode node, bool isMirrored, float axisX, Rectangle plotArea, CellItem cell)
	{
		if (MathHelper3.IsEmpty(plotArea))
		{
			return;
		}
		CellKind4 kind = cell.GetKind();
		TextStyle style = node.GetTextStyle();
		// Only the cell's first data point supplies the number format and the local-format flag;
		// with no point, the format is empty and source-linked formatting stays off.
		DataPoint2 point = cell.GetPoints().GetItem(0);
		string numberFormat = point != null ? point.GetNumberFormat() : "";
		bool formatFlag = point != null && point.IsFormatLocal();
		bool useSourceFormat = false;
		if (style.IsSourceLinked() && point != null)
		{
			useSourceFormat = true;
		}
		LineRenderer.DrawLine(context, axisX, plotArea.Y, axisX, plotArea.Bottom, node.GetAxisLine());
		LayoutBox2 unitLabel = node.GetDisplayUnitLabel();
		Alignment4 alignment = Alignment4.Right;
		float labelX = 0f;
		// Twice the label spacing, used as the gap before labels on the right and taken off each
		// label's width.
		float spacing = 2 * node.GetLabelSpacing();
		float halfHeight = node.LabelHeight / 2f;
		// Position 1 puts right-aligned labels left of the plot area, 2 puts left-aligned labels
		// right of it, and 3 places them beside the axis line on a side chosen by isMirrored; 0
		// draws no label text.
		if (node.LabelPosition == 1)
		{
			labelX = plotArea.X - node.LabelWidth;
			unitLabel.GetFrame().Bounds.X = (int)labelX - unitLabel.GetFrame().Bounds.Width;
		}
		else if (node.LabelPosition == 2)
		{
			alignment = Alignment4.Left;
			labelX = plotArea.Right;
			labelX += spacing;
			unitLabel.GetFrame().Bounds.X = (int)(labelX + node.LabelWidth);
		}
		else if (node.LabelPosition == 3)
		{
			if (!isMirrored)
			{
				labelX = axisX - node.LabelWidth;
				unitLabel.GetFrame().Bounds.X = (int)labelX - unitLabel.GetFrame().Bounds.Width;
			}
			else
			{
				alignment = Alignment4.Left;
				labelX = axisX;
				labelX += spacing;
				unitLabel.GetFrame().Bounds.X = (int)(labelX + node.LabelWidth);
			}
		}
		unitLabel.GetFrame().Bounds.Y = plotArea.Y;
		ArrayList ticks = node.TickValues;
		double maximum = node.GetMaximum();
		double minimum = node.GetMinimum();
		double majorUnit = node.GetMajorUnit();
		node.GetMinorUnit();
		double tolerance = 1E-10;
		// On a reversed axis, GetAxisMinimum maps to the top of the plot area and GetAxisMaximum
		// to the bottom.
		if (node.IsReversed())
		{
			for (int index = 0; index < ticks.Count; index++)
			{
				double tickValue = Convert.ToDouble(ticks[index]);
				double displayValue = node.IsLogScale() ? MathHelper3.FromLogScale(tickValue) : tickValue;
				// A tick is skipped when its gap to a neighbour differs from majorUnit by more
				// than the relative tolerance; for example, unit 10 and ticks 20 and 25 give
				// |10−5|/10 = 0.5, so the tick is skipped.
				if (index - 1 > 0 && Math.Abs(MathHelper3.SubtractRounded(majorUnit, Math.Abs(MathHelper3.SubtractRounded(tickValue, Convert.ToDouble(ticks[index - 1]))))) / majorUnit > tolerance)
				{
					continue;
				}
				if (index + 1 < ticks.Count && Math.Abs(MathHelper3.SubtractRounded(majorUnit, Math.Abs(MathHelper3.SubtractRounded(tickValue, Convert.ToDouble(ticks[index + 1]))))) / majorUnit > tolerance)
				{
					continue;
				}
				// Example: axis 0 to 100, tick 25, plot Y 50 and height 200 give y = 50 + 0.25·200
				// = 100.
				float y = (float)(plotArea.Y + (tickValue - node.GetAxisMinimum()) / (node.GetAxisMaximum() - node.GetAxisMinimum()) * plotArea.Height);
				if (node.LabelPosition != 0)
				{
					if (AxisScaleCalculator.IsSeparatorKind(kind))
					{
						// For separator kinds, the value is divided by 100 and the number format
						// is replaced.
						displayValue /= 100.0;
						numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
					}
					if (!node.IsLogScale())
					{
						// On linear axes, the value is scaled by ten to the display unit label's
						// exponent.
						displayValue *= Math.Pow(10.0, (int)node.GetDisplayUnitLabel().GetUnitExponent());
					}
					Color color = style.GetColor();
					string text;
					// Source-linked text uses the first point's format and the chart's workbook;
					// otherwise FormatCellText builds the text and the color comes from the
					// style's own format.
					if (useSourceFormat)
					{
						text = TextFormatter2.FormatValue(node.GetChart().GetWorkbook(), displayValue, numberFormat, formatFlag);
						color = TextFormatter2.ResolveColor(displayValue, numberFormat, color);
					}
					else
					{
						text = FormatCellText(node, displayValue);
						color = TextFormatter2.ResolveColor(displayValue, style.GetNumberFormat(), color);
					}
					// The label box is centred vertically on the tick.
					RectangleF labelBounds = new RectangleF(labelX, y - halfHeight, node.LabelWidth - spacing, node.LabelHeight);
					DrawAlignedText(context, Rectangle.Round(labelBounds), text, style.GetRotation(), style.GetFont(), color, alignment, Alignment4.Center);
				}
				// The decoration is drawn at every kept tick, even when LabelPosition 0 hides the
				// text.
				DrawDecoration(context, node, isMirrored, axisX, y);
			}
		}
		else
		{
			for (int index = ticks.Count - 1; index >= 0; index--)
			{
				double tickValue = Convert.ToDouble(ticks[index]);
				double displayValue = node.IsLogScale() ? MathHelper3.FromLogScale(tickValue) : tickValue;
				if (index - 1 > 0 && Math.Abs(MathHelper3.SubtractRounded(majorUnit, Math.Abs(MathHelper3.SubtractRounded(tickValue, Convert.ToDouble(ticks[index - 1]))))) / majorUnit > tolerance)
				{
					continue;
				}
				if (index + 1 < ticks.Count && Math.Abs(MathHelper3.SubtractRounded(majorUnit, Math.Abs(MathHelper3.SubtractRounded(tickValue, Convert.ToDouble(ticks[index + 1]))))) / majorUnit > tolerance)
				{
					continue;
				}
				// Example: max 100, min 0, tick 25, plot Y 50 and height 200 give y = 50 +
				// 0.75·200 = 200.
				float y = (float)(plotArea.Y + (maximum - tickValue) / (maximum - minimum) * plotArea.Height);
				if (node.LabelPosition != 0)
				{
					if (AxisScaleCalculator.IsSeparatorKind(kind))
					{
						displayValue /= 100.0;
						numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
					}
					if (!node.IsLogScale())
					{
						displayValue *= Math.Pow(10.0, (int)node.GetDisplayUnitLabel().GetUnitExponent());
					}
					Color color = style.GetColor();
					string text;
					if (useSourceFormat)
					{
						text = TextFormatter2.FormatValue(node.GetChart().GetWorkbook(), displayValue, numberFormat, formatFlag);
						color = TextFormatter2.ResolveColor(displayValue, numberFormat, color);
					}
					else
					{
						text = FormatCellText(node, displayValue);
						color = TextFormatter2.ResolveColor(displayValue, style.GetNumberFormat(), color);
					}
					RectangleF labelBounds = new RectangleF(labelX, y - halfHeight, node.LabelWidth - spacing, node.LabelHeight);
					DrawAlignedText(context, Rectangle.Round(labelBounds), text, style.GetRotation(), style.GetFont(), color, alignment, Alignment4.Center);
				}
				DrawDecoration(context, node, isMirrored, axisX, y);
			}
		}
		// After the ticks, a decoration spanning the full plot height is drawn along the axis.
		DrawDecorationWithThickness(context, node, isMirrored, axisX, plotArea.Y, plotArea.Bottom);
		// The unit label frame takes the plot area's size before the box is drawn.
		unitLabel.GetFrame().SetWidth(plotArea.Width);
		unitLabel.GetFrame().SetHeight(plotArea.Height);
		ShapeRenderer.DrawLabelBox(node.GetChart(), unitLabel);
	}
}
