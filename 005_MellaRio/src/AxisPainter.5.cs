/*
 * Draws a horizontal category or date axis: the axis line, a label for each value, major tick
 * marks and minor tick marks. DrawRowItems lays out the axis and computes positions. It first
 * divides the bounds width into slots, using the difference that CalculateDateDifference gives
 * between maximum and minimum. It then walks the values to place labels and major ticks, and
 * finally steps by the minor unit from the start edge. Minor ticks go through DrawBlockBorders,
 * which draws a short vertical stroke above, below or across the axis point. Major ticks are
 * passed to DrawConnectors.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisPainter
{
	private static void DrawBlockBorders(RenderContext3 context, AxisRange range, bool opposite, float x, float y, Rectangle bounds)
	{
		// The flip flag is read from the source returned by ResolveTextSource rather than from
		// range itself.
		AxisRange source = ResolveTextSource(range);
		bool drawAbove = false;
		bool drawBelow = false;
		// Cross draws on both sides and None draws nothing. For Inside and Outside, the side flips
		// once when opposite is set, and flipping the source swaps the opposite and non-opposite
		// results again.
		switch (range.GetTickMarkKind())
		{
		case EdgeKind.Cross:
			drawAbove = true;
			drawBelow = true;
			break;
		case EdgeKind.Inside:
			drawAbove = true;
			if (opposite)
			{
				drawAbove = false;
				drawBelow = true;
			}
			if (source.IsFlipped)
			{
				if (opposite)
				{
					drawAbove = true;
					drawBelow = false;
				}
				else
				{
					drawAbove = false;
					drawBelow = true;
				}
			}
			break;
		case EdgeKind.None:
			break;
		// Outside is the mirror of Inside: a non-opposite, non-flipped axis draws below and an
		// opposite one draws above.
		case EdgeKind.Outside:
			drawBelow = true;
			if (opposite)
			{
				drawBelow = false;
				drawAbove = true;
			}
			if (source.IsFlipped)
			{
				if (opposite)
				{
					drawAbove = false;
					drawBelow = true;
				}
				else
				{
					drawAbove = true;
					drawBelow = false;
				}
			}
			break;
		}
		// Screen y grows downward, so the above stroke runs from y minus the tick length up to y,
		// and the below stroke runs from y down to y plus the tick length.
		if (drawAbove)
		{
			range.GetLinePainter().DrawLine(x, y - range.GetTickLength(), x, y);
		}
		if (drawBelow)
		{
			range.GetLinePainter().DrawLine(x, y, x, y + range.GetTickLength());
		}
	}

	private static void DrawRowItems(RenderContext3 context, AxisRange range, bool opposite, float axisY, Rectangle bounds)
	{
		ArrayList values = range.Values;
		TextMetrics metrics = range.GetTextMetrics();
		range.GetLinePainter().DrawLine((float)bounds.X, axisY, (float)bounds.Right, axisY);
		float boxTop = 0f;
		float offset = range.GetLabelStyle().GetOffset();
		// Label position 0 means no labels are drawn. Any other position also clears the tick
		// marks, so the tick length is added to the offset.
		if (range.LabelPosition != 0)
		{
			offset += range.GetTickMarkLength();
		}
		float anchorY = 0f;
		// Position 1 places labels under the bounds and 2 places them over the bounds. Position 3
		// places them beside the axis line itself, above it when opposite and below it otherwise.
		if (range.LabelPosition == 1)
		{
			boxTop = bounds.Bottom + offset;
			anchorY = bounds.Bottom + offset;
		}
		else if (range.LabelPosition == 2)
		{
			boxTop = bounds.Y - offset - range.LabelHeight;
			anchorY = bounds.Y - offset;
		}
		else if (range.LabelPosition == 3)
		{
			if (opposite)
			{
				boxTop = axisY - offset - range.LabelHeight;
				anchorY = axisY - offset;
			}
			else
			{
				boxTop = axisY + offset;
				anchorY = axisY + offset;
			}
		}

		LabelStyle style = range.GetLabelStyle();
		ArrayList items;
		ArrayList[] groups;
		// A nonzero format source selects the alternate item and group lists from the format
		// table.
		if ((int)range.GetFormatSource() != 0)
		{
			items = metrics.GetFormatTable().GetAlternateItems();
			groups = metrics.GetFormatTable().GetAlternateGroups();
		}
		else
		{
			items = metrics.GetFormatTable().GetItems();
			groups = metrics.GetFormatTable().GetGroups();
		}
		bool useItemFormats = false;
		// Per-item formats are used when the style is source-linked or groups exist, but in either
		// case only when there is at least one item.
		if (style.IsSourceLinked() && items.Count > 0)
		{
			useItemFormats = true;
		}
		if (groups != null && groups.Length > 0 && items.Count > 0)
		{
			useItemFormats = true;
		}

		int maximum = (int)range.GetMaximum();
		int minimum = (int)range.GetMinimum();
		Affine2D baseUnit = range.GetBaseUnit();
		int slotCount;
		// Shifted or cross-between layouts get one extra slot so each value has a whole cell.
		// Otherwise a zero difference is raised to 1, which keeps the width division below finite.
		if (metrics.GetSettings().IsShifted() || metrics.IsCrossBetween())
		{
			slotCount = CalculateDateDifference(baseUnit, maximum, minimum, range.GetTextMetrics().Is1904DateSystem()) + 1;
		}
		else
		{
			slotCount = CalculateDateDifference(baseUnit, maximum, minimum, range.GetTextMetrics().Is1904DateSystem());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		// For example, a 600-pixel width with min 0 and max 5 under cross-between gives 6 slots,
		// so each slot is 100 wide.
		double unitWidth = (double)bounds.Width / slotCount;
		float majorStep = 0f;
		float labelCenter = 0f;
		float labelX = 0f;
		float tickX;
		if (range.IsReversed())
		{
			tickX = bounds.X + bounds.Width;
		}
		else
		{
			tickX = bounds.X;
		}
		SizeF maxSize = new SizeF(range.LabelWidth, range.LabelHeight);
		for (int index = 0; index < values.Count; index++)
		{
			int value = Convert.ToInt32(range.Values[index]);
			int distance = CalculateDateDifference(baseUnit, value, minimum, range.GetTextMetrics().Is1904DateSystem());
			float position = (float)(unitWidth * distance);
			// majorStep is the pixel width from this value to the value one major interval later.
			// tickX accumulates these widths from the start edge.
			majorStep = (float)(unitWidth * CalculateDateDifference(baseUnit, AddDateInterval(range.GetBaseUnit(), range.GetMajorUnitScale(), (int)range.GetMajorUnit(), value, range.GetTextMetrics().Is1904DateSystem()), value, range.GetTextMetrics().Is1904DateSystem()));
			// Continuing the example, a value at distance 2 sits at 200, and centering shifts it
			// to 250, the middle of its slot.
			if (range.IsCentered() || metrics.IsCrossBetween())
			{
				position += (float)(unitWidth / 2d);
			}
			if (!range.IsReversed())
			{
				labelCenter = bounds.X + position;
				labelX = labelCenter;
				tickX += majorStep;
			}
			else
			{
				labelCenter = bounds.X + bounds.Width - position;
				labelX = labelCenter;
				tickX -= majorStep;
			}

			if (range.LabelPosition != 0 && index % range.GetLabelInterval() == 0)
			{
				string text;
				Color color = style.GetColor();
				if (useItemFormats)
				{
					// Values past the end of the item list fall back to an empty format and an
					// unlinked item.
					string format = index < items.Count ? ((LabelItem2)items[index]).GetNumberFormat() : "";
					bool linked = index < items.Count ? ((LabelItem2)items[index]).IsLinked() : false;
					text = TextFormatter2.FormatValue(metrics.GetFormatProvider(), range.Values[index], format, linked);
					color = TextFormatter2.ResolveValueColor(range.Values[index], format, color);
				}
				else
				{
					text = FormatCellText(range, range.Values[index]);
					color = TextFormatter2.ResolveValueColor(range.Values[index], style.GetNumberFormat(), color);
				}
				float textHeight = range.LabelHeight;
				Size textSize = TextLayoutHelper.MeasureRotatedText(context, text, style.GetRotation(), style.GetFont(), maxSize, TextAlignment.Center, TextAlignment.Center);
				// The label box shrinks to the measured text height when the text is shorter than
				// LabelHeight.
				if (textSize.Height < range.LabelHeight)
				{
					textHeight = textSize.Height;
				}
				RectangleF labelBox = new RectangleF(labelCenter - range.LabelWidth / 2f, boxTop, range.LabelWidth, textHeight);
				// Upright and right-angle rotations are drawn ellipsized inside the box. Any other
				// angle is drawn about the anchor point with the range's text anchor.
				if (style.GetRotation() == 0 || style.GetRotation() == 90 || style.GetRotation() == -90)
				{
					DrawEllipsizedText(context, Rectangle.Round(labelBox), text, style.GetRotation(), style.GetFont(), color, TextAlignment.Center, TextAlignment.Center);
				}
				else
				{
					DrawAngledText(context, text, new PointF(labelX, anchorY), new SizeF(range.LabelWidth, textHeight), style.GetRotation(), style.GetFont(), color, range.GetTextAnchor());
				}
			}

			// Major ticks are drawn only every tick-interval-th value and only while tickX stays
			// within the bounds.
			if (index % range.GetTickInterval() == 0 && tickX >= bounds.X && tickX <= bounds.X + bounds.Width)
			{
				DrawConnectors(context, range, opposite, tickX, axisY, bounds);
			}
		}

		float minorX;
		if (range.IsReversed())
		{
			minorX = bounds.X + bounds.Width;
		}
		else
		{
			minorX = bounds.X;
		}
		int previous = minimum;
		// nextMajor tracks the next major position, so a minor step landing exactly on it is
		// skipped and the major tick is not drawn twice.
		int nextMajor = AddDateInterval(range.GetBaseUnit(), range.GetMajorUnitScale(), (int)range.GetMajorUnit(), minimum, range.GetTextMetrics().Is1904DateSystem());
		do
		{
			bool drawMinor = true;
			int current = AddDateInterval(range.GetBaseUnit(), range.GetMinorUnitScale(), (int)range.GetMinorUnit(), previous, range.GetTextMetrics().Is1904DateSystem());
			if (current == nextMajor)
			{
				drawMinor = false;
				nextMajor = AddDateInterval(range.GetBaseUnit(), range.GetMajorUnitScale(), (int)range.GetMajorUnit(), nextMajor, range.GetTextMetrics().Is1904DateSystem());
			}
			// After a skip, or after a minor step that jumps past the major position, nextMajor is
			// advanced by one more major interval.
			if (current >= nextMajor)
			{
				nextMajor = AddDateInterval(range.GetBaseUnit(), range.GetMajorUnitScale(), (int)range.GetMajorUnit(), nextMajor, range.GetTextMetrics().Is1904DateSystem());
			}
			float step = (float)(unitWidth * CalculateDateDifference(baseUnit, current, previous, range.GetTextMetrics().Is1904DateSystem()));
			// A zero-width step would never move minorX out of the bounds, so it ends the loop.
			if (step == 0f)
			{
				break;
			}
			if (!range.IsReversed())
			{
				minorX += step;
			}
			else
			{
				minorX -= step;
			}
			if (drawMinor && minorX >= bounds.X && minorX <= bounds.X + bounds.Width)
			{
				DrawBlockBorders(context, range, opposite, minorX, axisY, bounds);
			}
			previous = current;
		}
		while (minorX >= bounds.X && minorX <= bounds.X + bounds.Width);
	}
}
