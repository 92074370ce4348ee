/*
 * Draws a chart's category axis: tick marks, per-category labels and nested group labels. DrawRow
 * draws tick marks across a horizontal run at major-unit steps. DrawCells draws a vertical axis:
 * the axis line, one label per slot, ticks at each tick group, and then the group levels through
 * DrawGroups; horizontal axes go to DrawRunColumns instead. DrawGroups lays each level's items out
 * as bands sized by slot height and calls DrawBarSegments for child boundaries. Bounds, the axis's
 * reversed flag and flip decide which side labels and ticks fall on.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
	/// <summary>
	/// Draws vertical tick strokes at y = position, stepping x across start..end; drawBefore
	/// strokes upward by the tick length, drawAfter downward.
	/// </summary>
	private static void DrawRow(RenderContext3 context, AxisScale axis, bool flip, float position, float start, float end, Rectangle bounds)
	{
		if (axis.GetTickMark() == EdgeKind.None)
		{
			return;
		}
		AxisScale crossAxis = GetChildNode(axis);
		bool drawBefore = false;
		bool drawAfter = false;
		// Cross draws both sides. For Inside and Outside, flip swaps the side, and a crossing axis
		// at its maximum swaps it again.
		switch (axis.GetTickMark())
		{
			case EdgeKind.Cross:
				drawBefore = true;
				drawAfter = true;
				break;
			// Inside with no flip and no max crossing draws upward; with both set the two swaps
			// cancel and it still draws upward.
			case EdgeKind.Inside:
				drawBefore = true;
				if (flip)
				{
					drawBefore = false;
					drawAfter = true;
				}
				if (crossAxis.CrossesAtMaximum)
				{
					if (!flip)
					{
						drawBefore = false;
						drawAfter = true;
					}
					else
					{
						drawBefore = true;
						drawAfter = false;
					}
				}
				break;
			// Outside mirrors Inside: downward by default, upward when exactly one of flip and the
			// max crossing is set.
			case EdgeKind.Outside:
				drawAfter = true;
				if (flip)
				{
					drawAfter = false;
					drawBefore = true;
				}
				if (crossAxis.CrossesAtMaximum)
				{
					if (flip)
					{
						drawBefore = false;
						drawAfter = true;
					}
					else
					{
						drawBefore = true;
						drawAfter = false;
					}
				}
				break;
		}
		// Major unit as a share of the value range, scaled to pixels. Example: unit 10, range
		// 0..50, span 200 px gives a 40 px step. A zero range is not guarded here; a zero step
		// stops the loop after one tick.
		float step = (float)(axis.GetMajorUnit() / (axis.GetMaximum() - axis.GetMinimum()) * (end - start));
		// A reversed axis starts at end and walks back toward start with a negative step.
		float first;
		if (axis.IsReversed())
		{
			first = end;
			step = -step;
		}
		else
		{
			first = start;
		}
		float x = first;
		// The do-while always draws the first tick, then stops once x leaves start..end.
		do
		{
			if (drawBefore)
			{
				LineDrawer.DrawLine(context, x, position, x, position - axis.GetTickLength(), axis.GetLineColor());
			}
			if (drawAfter)
			{
				LineDrawer.DrawLine(context, x, position, x, position + axis.GetTickLength(), axis.GetLineColor());
			}
			x += step;
		}
		while (step != 0 && start <= x && x <= end);
	}

	/// <summary>
	/// labelCount is the number of category slots; a horizontal axis is handed off whole, so the
	/// rest lays out only vertical axes.
	/// </summary>
	internal static void DrawCells(RenderContext3 context, AxisScale axis, bool flip, float position, Rectangle bounds, int labelCount)
	{
		if (MathUtil2.IsEmpty(bounds))
		{
			return;
		}
		if (axis.GetDirection() == Direction.Horizontal)
		{
			DrawRunColumns(context, axis, flip, position, bounds);
			return;
		}
		LineDrawer.DrawLine(context, position, bounds.Y, position, bounds.Bottom, axis.GetLineColor());
		ChartData2 chartData = axis.GetChartData();
		float labelX = 0f;
		float textX = 0f;
		// Gap between the axis and its labels: label offset, tick length and text margin added
		// together.
		float offset = axis.GetLabelOffset() + axis.GetTickLength() + axis.GetTextStyle().GetMargin();
		float halfHeight = axis.MaxLabelHeight / 2f;
		TextAlignment alignment = TextAlignment.Right;
		float labelExtent = 0f;
		// Labels whose extent tops 1.5 font heights are centered instead of right-aligned;
		// rotations other than 0 and ±90 leave the extent at zero, so they stay right-aligned.
		if (axis.GetTextStyle().GetRotation() == 0)
		{
			labelExtent = axis.MaxLabelHeight;
		}
		else if (Math.Abs(axis.GetTextStyle().GetRotation()) == 90)
		{
			labelExtent = axis.MaxLabelWidth;
		}
		if (labelExtent > axis.GetTextStyle().GetFont().Height * 1.5f)
		{
			alignment = TextAlignment.Center;
		}
		// 1 places labels left of the plot, 2 right of it, 3 beside the axis line on the side set
		// by flip; 0 draws no labels, so labelX is unused then.
		if (axis.LabelPosition == 1)
		{
			labelX = bounds.X - axis.LabelBoxWidth - offset;
			textX = bounds.X - offset;
		}
		else if (axis.LabelPosition == 2)
		{
			labelX = bounds.Right + offset;
			textX = bounds.Right + offset;
			alignment = TextAlignment.Left;
		}
		else if (axis.LabelPosition == 3)
		{
			if (flip)
			{
				labelX = position + offset;
				textX = position + offset;
				alignment = TextAlignment.Left;
			}
			else
			{
				labelX = position - offset - axis.LabelBoxWidth;
				textX = position - offset;
			}
		}
		// Between-category layouts give each label its own slot; on-tick layouts have one slot
		// fewer. Example: 5 labels on ticks over 200 px give 4 slots of 50 px; a single label
		// still gets one slot.
		int slotCount;
		if (axis.IsBetweenCategories() || chartData.PlotsBetweenCategories())
		{
			slotCount = labelCount;
		}
		else
		{
			slotCount = labelCount - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotHeight = (double)bounds.Height / (double)slotCount;
		TextStyle style = axis.GetTextStyle();
		ArrayList sourceLabels;
		ArrayList[] groupLevels;
		if ((int)axis.GetAxisGroup() == 0)
		{
			sourceLabels = chartData.GetCategoryData().GetPrimaryLabels();
			groupLevels = chartData.GetCategoryData().GetPrimaryLevels();
		}
		else
		{
			sourceLabels = chartData.GetCategoryData().GetSecondaryLabels();
			groupLevels = chartData.GetCategoryData().GetSecondaryLevels();
		}
		bool useSourceFormat = false;
		if (style.IsLinkedToSource() && sourceLabels.Count > 0)
		{
			useSourceFormat = true;
		}
		for (int index = 0; index < labelCount; index++)
		{
			// Example, between categories, 4 slots of 50 px, bounds 0..200, index 0: center 75,
			// labelY = 200 − 75 + 50 = 175, the first slot's midpoint, while tickY = 150, its top.
			double center = (index + 1) * slotHeight;
			if (axis.IsBetweenCategories() || axis.GetChartData().PlotsBetweenCategories())
			{
				center += slotHeight / 2d;
			}
			float tickY;
			float labelY;
			if (!axis.IsReversed())
			{
				tickY = (float)(bounds.Y + bounds.Height - (index + 1) * slotHeight);
				labelY = (float)(bounds.Y + bounds.Height - center + slotHeight);
			}
			else
			{
				tickY = (float)(bounds.Y + (index + 1) * slotHeight);
				labelY = (float)(bounds.Y + center - slotHeight);
			}
			// A tick label skip of 2 labels indices 0, 2, 4; indices past axis.Labels get no text.
			if (axis.LabelPosition != 0 && index % axis.GetTickLabelSkip() == 0 && index < axis.Labels.Count)
			{
				string text = "";
				Color color = style.GetColor();
				// Linked formats come per index from the source labels; an index past them uses an
				// empty format and no local formatting.
				if (useSourceFormat)
				{
					string format = index < sourceLabels.Count ? ((LabelItem)sourceLabels[index]).GetNumberFormat() : "";
					bool localFormat = index < sourceLabels.Count ? ((LabelItem)sourceLabels[index]).UsesLocalFormat() : false;
					text = TextFormatter.ApplyFormat(axis.GetChartData().GetFormatContext(), axis.Labels[index], format, localFormat);
					color = TextFormatter.ApplyFormat(axis.Labels[index], format, color);
				}
				else
				{
					text = FormatCellValue(axis, axis.Labels[index]);
					color = TextFormatter.ApplyFormat(axis.Labels[index], style.GetNumberFormat(), color);
				}
				// The box is centered on labelY by half the tallest label height.
				RectangleF labelBox = new RectangleF(labelX, labelY - halfHeight, axis.LabelBoxWidth, axis.LabelBoxHeight);
				// Only 0 and 90 degrees use the box layout; every other angle goes through
				// DrawTruncatedText, clipped to the largest label size.
				if (style.GetRotation() == 0 || style.GetRotation() == 90)
				{
					DrawAlignedText(context, Rectangle.Round(labelBox), text, style.GetRotation(), style.GetFont(), color, alignment, TextAlignment.Center);
				}
				else
				{
					DrawTruncatedText(context, text, new PointF(textX, labelY), new SizeF(axis.MaxLabelWidth, axis.MaxLabelHeight), style.GetRotation(), style.GetFont(), color, axis.GetTextOverflow());
				}
			}
			// The first pass also draws the boundary tick at the axis start, bottom or top when
			// reversed.
			if (index == 0)
			{
				float firstY = axis.IsReversed() ? bounds.Y : bounds.Bottom;
				if (firstY >= bounds.Y && firstY <= bounds.Y + bounds.Height)
				{
					DrawBorderedLine(context, axis, flip, position, firstY);
				}
				float firstMid = firstY;
				if (axis.IsReversed())
				{
					firstMid -= (float)(slotHeight * axis.GetTickMarkSkip() / 2d);
				}
				else
				{
					firstMid += (float)(slotHeight * axis.GetTickMarkSkip() / 2d);
				}
				if (firstMid >= bounds.Y && firstMid <= bounds.Y + bounds.Height)
				{
					DrawRunSegment(context, axis, flip, position, firstMid, bounds);
				}
			}
			// With a tick mark skip of 2 and 50 px slots, ticks fall after indices 1, 3, …, and
			// each midpoint sits half a group (50 px) back toward the previous tick; points
			// outside bounds are dropped.
			if ((index + 1) % axis.GetTickMarkSkip() == 0)
			{
				if (tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height)
				{
					DrawBorderedLine(context, axis, flip, position, tickY);
				}
				float midY = tickY;
				if (axis.IsReversed())
				{
					midY -= (float)(slotHeight * axis.GetTickMarkSkip() / 2d);
				}
				else
				{
					midY += (float)(slotHeight * axis.GetTickMarkSkip() / 2d);
				}
				if (midY >= bounds.Y && midY <= bounds.Y + bounds.Height)
				{
					DrawRunSegment(context, axis, flip, position, midY, bounds);
				}
			}
		}
		// Group levels need source labels and a visible label position.
		if (groupLevels == null || groupLevels.Length <= 0 || sourceLabels.Count <= 0 || axis.LabelPosition == 0)
		{
			return;
		}
		// Pushes the groups out one offset per level plus one. Example: offset 8 with 2 levels
		// gives 24 px.
		float groupOffset = offset * (groupLevels.Length + 1);
		// growRight puts text at the edge and moves later levels rightward; otherwise text ends at
		// the edge and levels move leftward. lineStart is where separator lines begin.
		bool growRight = false;
		float lineStart = bounds.X;
		if (axis.LabelPosition == 1)
		{
			labelX = bounds.X - axis.MaxLabelWidth - groupOffset;
			growRight = true;
			lineStart = bounds.X;
		}
		else if (axis.LabelPosition == 2)
		{
			labelX = bounds.Right + groupOffset + axis.MaxLabelWidth;
			growRight = false;
			lineStart = bounds.Right;
		}
		else if (axis.LabelPosition == 3)
		{
			if (flip)
			{
				labelX = position + groupOffset + axis.MaxLabelWidth;
				growRight = false;
			}
			else
			{
				labelX = position - groupOffset - axis.MaxLabelWidth;
				growRight = true;
			}
			lineStart = position;
		}
		float groupY = axis.IsReversed() ? bounds.Y : bounds.Bottom;
		DrawGroups(context, groupLevels, growRight, axis, style, slotHeight, bounds, offset, lineStart, labelX, groupY);
	}

	/// <summary>
	/// For each level, position walks from the axis start through the items and is reset for the
	/// next level; edge steps outward level by level.
	/// </summary>
	private static void DrawGroups(RenderContext3 context, ArrayList[] levels, bool growRight, AxisScale axis, TextStyle style, double unitHeight, Rectangle bounds, float margin, float lineStart, float edge, float position)
	{
		float startPosition = position;
		for (int level = 0; level < levels.Length; level++)
		{
			Size textSize = new Size(0, 0);
			IList items = levels[level];
			for (int index = 0; index < items.Count; index++)
			{
				LabelItem item = (LabelItem)items[index];
				int span = CountNestedItems(item);
				// An item spans as many slots as CountNestedItems returns. Example: span 3 with 40
				// px slots gives a 120 px band.
				float height = (float)(span * unitHeight);
				string text = TextFormatter.ApplyFormat(axis.GetChartData().GetFormatContext(), item.GetValue(), item.GetNumberFormat(), item.UsesLocalFormat());
				RenderContext3 measureContext = axis.GetChartData().GetRenderContext();
				textSize = TextMeasurer.MeasureText(measureContext, text, 90, style.GetFont(), new SizeF(bounds.Size.Width, (float)bounds.Size.Height), TextAlignment.Center, TextAlignment.Center);
				float textX = growRight ? edge : edge - textSize.Width;
				float textY;
				// Centers the rotated text on the band, which grows downward from position when
				// reversed and upward otherwise.
				if (axis.IsReversed())
				{
					textY = position + height / 2f - textSize.Height / 2;
				}
				else
				{
					textY = position - height / 2f - textSize.Height / 2;
				}
				RectangleF textBox = new RectangleF(textX, textY, (float)textSize.Width, (float)textSize.Height);
				DrawAlignedText(context, Rectangle.Round(textBox), text, 90, style.GetFont(), style.GetColor(), TextAlignment.Center, TextAlignment.Middle);
				// Separator line at the start of each item's band.
				LineDrawer.DrawLine(context, lineStart, position, edge, position, axis.GetLineColor());
				// Child boundaries are drawn only when minor tick marks are on; they reach past
				// this level's text by one margin.
				if (axis.GetMinorTickMark() != EdgeKind.None && item.GetChildren() != null)
				{
					float barX = growRight ? edge + (margin + textSize.Width) : edge - (margin + textSize.Width);
					DrawBarSegments(context, item.GetChildren(), lineStart, barX, position, axis, unitHeight);
				}
				if (axis.IsReversed())
				{
					position += height;
				}
				else
				{
					position -= height;
				}
			}
			// Closes the level's last band with a line at its far end.
			LineDrawer.DrawLine(context, lineStart, position, edge, position, axis.GetLineColor());
			position = startPosition;
			// The next level's edge moves by the width of the last item measured, plus margin; an
			// empty level moves it by the margin alone.
			edge = growRight ? edge + textSize.Width + margin : edge - textSize.Width - margin;
		}
	}

	/// <summary>
	/// Draws one line per child at the far end of its band, running from x1 to x2.
	/// </summary>
	private static void DrawBarSegments(RenderContext3 context, ItemList2 items, float x1, float x2, float start, AxisScale axis, double unitHeight)
	{
		float y = start;
		for (int index = 0; index < items.Count; index++)
		{
			LabelItem item = (LabelItem)items.GetItem(index);
			int span = CountNestedItems(item);
			float height = (float)(span * unitHeight);
			// y advances before drawing, so no line is drawn at the start of the first child.
			if (axis.IsReversed())
			{
				y += height;
			}
			else
			{
				y -= height;
			}
			LineDrawer.DrawLine(context, x1, y, x2, y, axis.GetLineColor());
		}
	}
}
