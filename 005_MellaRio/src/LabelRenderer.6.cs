/*
 * Draws category-axis decorations for a chart: major tick marks along a horizontal axis, and for a
 * vertical axis its line, category labels, tick marks and, when the data carries grouped levels,
 * outer rows of rotated group labels with separator lines. DrawTreeLevel derives one slot height
 * per category from the bounds and walks the categories from the bottom up, or top down when
 * reversed. It then passes the level arrays to DrawChildBranches, which calls DrawColumnChain for
 * nested children. Positions in every method follow IsReversed, and the side of the axis follows
 * the mirrored flag and LabelPlacement.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer
{
	/// <summary>
	/// Draws major ticks across a horizontal axis at axisY, upward ("before", axisY minus tick
	/// length) and/or downward ("after"). Inside and Outside each pick one side, mirrored swaps it
	/// and an IsOpposite target swaps it back; Cross draws both sides.
	/// </summary>
	private static void DrawRowSegment(RenderContext context, LayoutNode node, bool mirrored, float axisY, float start, float end, Rectangle bounds)
	{
		if (node.GetMajorTickMark() == EdgeKind.None)
		{
			return;
		}
		LayoutNode target = ResolveTarget(node);
		bool drawBefore = false;
		bool drawAfter = false;
		switch (node.GetMajorTickMark())
		{
		case EdgeKind.Cross:
			drawBefore = true;
			drawAfter = true;
			break;
		case EdgeKind.Inside:
			drawBefore = true;
			if (mirrored)
			{
				drawBefore = false;
				drawAfter = true;
			}
			if (target.IsOpposite)
			{
				if (mirrored)
				{
					drawBefore = true;
					drawAfter = false;
				}
				else
				{
					drawBefore = false;
					drawAfter = true;
				}
			}
			break;
		case EdgeKind.Outside:
			drawAfter = true;
			if (mirrored)
			{
				drawAfter = false;
				drawBefore = true;
			}
			if (target.IsOpposite)
			{
				if (mirrored)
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
		// Pixel distance between major ticks is the major unit as a fraction of the value range,
		// times the axis length. Example: unit 20, range 0 to 100, start 0 and end 200 give 40, so
		// ticks fall at 0, 40 and so on up to 200.
		float step = (float)(node.GetMajorUnit() / (node.GetMaximum() - node.GetMinimum()) * (end - start));
		float position;
		if (node.IsReversed())
		{
			position = end;
			step = -step;
		}
		else
		{
			position = start;
		}
		// The do-while draws at least one tick. It stops once the position leaves [start, end],
		// and a zero step stops it after the first tick.
		do
		{
			if (drawBefore)
			{
				LineRenderer.DrawLine(context, position, axisY, position, axisY - node.GetTickLength(), node.GetLinePen());
			}
			if (drawAfter)
			{
				LineRenderer.DrawLine(context, position, axisY, position, axisY + node.GetTickLength(), node.GetLinePen());
			}
			position += step;
		}
		while (step != 0 && start <= position && position <= end);
	}

	/// <summary>
	/// Draws a vertical category axis at axisX within bounds. Labels go left of bounds (placement
	/// 1), right of bounds (2) or beside the axis on the side given by mirrored (3); placement 0
	/// draws no labels and no level rows.
	/// </summary>
	internal static void DrawTreeLevel(RenderContext context, LayoutNode node, bool mirrored, float axisX, Rectangle bounds, int categoryCount)
	{
		if (MathHelper3.IsEmpty(bounds))
		{
			return;
		}
		// With no label position the layout is left to LayoutCells and nothing below runs.
		if (node.GetLabelPosition() == Orientation3.None)
		{
			LayoutCells(context, node, mirrored, axisX, bounds);
			return;
		}
		LineRenderer.DrawLine(context, axisX, bounds.Y, axisX, bounds.Bottom, node.GetLinePen());
		ChartSeries series = node.GetSeries();
		float labelX = 0f;
		float textX = 0f;
		float offset = node.GetLabelOffset() + node.GetTickLength() + node.GetTextStyle().GetPadding();
		float halfHeight = node.MaxLabelHeight / 2f;
		Alignment4 alignment = Alignment4.Right;
		float extent = 0f;
		// Labels taller than 1.5 font heights are centred instead of right-aligned; the height
		// counts when unrotated and the width at ±90. Other rotations keep the default alignment.
		if (node.GetTextStyle().GetRotation() == 0)
		{
			extent = node.MaxLabelHeight;
		}
		else if (Math.Abs(node.GetTextStyle().GetRotation()) == 90)
		{
			extent = node.MaxLabelWidth;
		}
		if (extent > node.GetTextStyle().GetFont().Height * 1.5f)
		{
			alignment = Alignment4.Center;
		}
		switch (node.LabelPlacement)
		{
		case 1:
			labelX = bounds.X - node.LabelBoxWidth - offset;
			textX = bounds.X - offset;
			break;
		case 2:
			labelX = bounds.Right + offset;
			textX = bounds.Right + offset;
			alignment = Alignment4.Left;
			break;
		case 3:
			if (mirrored)
			{
				labelX = axisX + offset;
				textX = axisX + offset;
				alignment = Alignment4.Left;
			}
			else
			{
				labelX = axisX - offset - node.LabelBoxWidth;
				textX = axisX - offset;
			}
			break;
		}
		// Labels between ticks need one slot per category, while labels on ticks need one fewer,
		// at least 1 so that one category does not divide by zero. Example: height 300 and 4
		// categories give a slot of 75 between ticks and 100 on ticks.
		int divisions = 0;
		if (node.IsBetweenTickMarks() || series.CentersLabels())
		{
			divisions = categoryCount;
		}
		else
		{
			divisions = categoryCount - 1;
			if (divisions == 0)
			{
				divisions = 1;
			}
		}
		double slot = (double)bounds.Height / (double)divisions;
		TextStyle style = node.GetTextStyle();
		ArrayList labels;
		ArrayList[] levels;
		// Category source 0 reads the primary labels and levels; any other value reads the
		// secondary ones.
		if (node.GetCategorySource() == 0)
		{
			labels = series.GetData().GetPrimaryLabels();
			levels = series.GetData().GetPrimaryLevels();
		}
		else
		{
			labels = series.GetData().GetSecondaryLabels();
			levels = series.GetData().GetSecondaryLevels();
		}
		// Source-linked formatting applies only when there are label cells to take formats from.
		bool useLabels = style.IsSourceLinked() && labels.Count > 0;
		for (int index = 0; index < categoryCount; index++)
		{
			// Non-reversed positions are measured up from the bottom edge. With slot 75 and labels
			// between ticks, category 0 gets its tick at bottom minus 75 and its label at bottom
			// minus 37.5; on ticks, its label sits on the bottom edge.
			double center = (index + 1) * slot;
			if (node.IsBetweenTickMarks() || node.GetSeries().CentersLabels())
			{
				center += slot / 2d;
			}
			float tickY;
			float labelY;
			if (node.IsReversed())
			{
				tickY = (float)(bounds.Y + (index + 1) * slot);
				labelY = (float)(bounds.Y + center - slot);
			}
			else
			{
				tickY = (float)(bounds.Y + bounds.Height - (index + 1) * slot);
				labelY = (float)(bounds.Y + bounds.Height - center + slot);
			}
			// Indexes that are not a multiple of the label interval, or lie past the category
			// list, get no label.
			if (node.LabelPlacement != 0 && index % node.GetLabelInterval() == 0 && index < node.Categories.Count)
			{
				string text = "";
				Color color = style.GetColor();
				if (useLabels)
				{
					string format = index < labels.Count ? ((CellValue3)labels[index]).GetNumberFormat() : "";
					bool linked = index < labels.Count && ((CellValue3)labels[index]).IsFormatLinked();
					text = TextFormatter2.FormatValue(node.GetSeries().GetFormatProvider(), node.Categories[index], format, linked);
					color = TextFormatter2.ResolveColor(node.Categories[index], format, color);
				}
				else
				{
					text = FormatCellText(node, node.Categories[index]);
					color = TextFormatter2.ResolveColor(node.Categories[index], style.GetNumberFormat(), color);
				}
				RectangleF labelBounds = new RectangleF(labelX, labelY - halfHeight, node.LabelBoxWidth, node.LabelBoxHeight);
				// Only rotations 0 and 90 use the aligned box; other angles, including -90, are
				// drawn as truncated strings anchored at textX.
				if (style.GetRotation() == 0 || style.GetRotation() == 90)
				{
					DrawAlignedText(context, Rectangle.Round(labelBounds), text, style.GetRotation(), style.GetFont(), color, alignment, Alignment4.Center);
				}
				else
				{
					DrawTruncatedString(context, text, new PointF(textX, labelY), new SizeF(node.MaxLabelWidth, node.MaxLabelHeight), style.GetRotation(), style.GetFont(), color, node.GetTextOptions());
				}
			}
			// The first category also marks the starting edge, which no (index + 1) tick covers.
			if (index == 0)
			{
				float first = node.IsReversed() ? bounds.Y : bounds.Bottom;
				if (first >= bounds.Y && first <= bounds.Y + bounds.Height)
				{
					DrawDecoration(context, node, mirrored, axisX, first);
				}
				float firstMinor = first;
				if (node.IsReversed())
				{
					firstMinor -= (float)(slot * node.GetTickInterval() / 2d);
				}
				else
				{
					firstMinor += (float)(slot * node.GetTickInterval() / 2d);
				}
				if (firstMinor >= bounds.Y && firstMinor <= bounds.Y + bounds.Height)
				{
					DrawAlignedRule(context, node, mirrored, axisX, firstMinor, bounds);
				}
			}
			// A major mark goes on every tick-interval-th category boundary, with a second mark
			// half an interval back toward the previous one; the range checks drop any mark
			// outside bounds.
			if ((index + 1) % node.GetTickInterval() == 0)
			{
				if (tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height)
				{
					DrawDecoration(context, node, mirrored, axisX, tickY);
				}
				float minor = tickY;
				if (node.IsReversed())
				{
					minor -= (float)(slot * node.GetTickInterval() / 2d);
				}
				else
				{
					minor += (float)(slot * node.GetTickInterval() / 2d);
				}
				if (minor >= bounds.Y && minor <= bounds.Y + bounds.Height)
				{
					DrawAlignedRule(context, node, mirrored, axisX, minor, bounds);
				}
			}
		}
		// Group level rows need level arrays, label cells and a label placement.
		if (levels == null || levels.Length <= 0 || labels.Count <= 0 || node.LabelPlacement == 0)
		{
			return;
		}
		// Outer rows start one offset per level, plus one for the tick labels, beyond the axis
		// side. The X chosen here is the outermost edge; DrawChildBranches steps each later level
		// back toward the axis, and branchMirrored gives that direction.
		float levelOffset = offset * (levels.Length + 1);
		bool branchMirrored = false;
		float lineX = bounds.X;
		switch (node.LabelPlacement)
		{
		case 1:
			labelX = bounds.X - node.MaxLabelWidth - levelOffset;
			branchMirrored = true;
			lineX = bounds.X;
			break;
		case 2:
			labelX = bounds.Right + levelOffset + node.MaxLabelWidth;
			branchMirrored = false;
			lineX = bounds.Right;
			break;
		case 3:
			if (mirrored)
			{
				labelX = axisX + levelOffset + node.MaxLabelWidth;
				branchMirrored = false;
			}
			else
			{
				labelX = axisX - levelOffset - node.MaxLabelWidth;
				branchMirrored = true;
			}
			lineX = axisX;
			break;
		}
		float startY = node.IsReversed() ? bounds.Y : bounds.Bottom;
		DrawChildBranches(context, levels, branchMirrored, node, style, slot, bounds, offset, lineX, labelX, startY);
	}

	/// <summary>
	/// Draws each level as a column of rotated group labels. Each item covers
	/// CountNestedItems(item) slots, its label is centred on that span, and a line from lineStart
	/// to levelX marks the span's leading edge. After the last item a closing line is drawn,
	/// position returns to origin and levelX moves by the last measured width plus the gap, so an
	/// empty level moves by the gap alone.
	/// </summary>
	private static void DrawChildBranches(RenderContext context, ArrayList[] levels, bool mirrored, LayoutNode node, TextStyle style, double slot, Rectangle bounds, float gap, float lineStart, float levelX, float position)
	{
		float origin = position;
		for (int level = 0; level < levels.Length; level++)
		{
			Size size = new Size(0, 0);
			IList items = levels[level];
			for (int k = 0; k < items.Count; k++)
			{
				CellValue3 item = (CellValue3)items[k];
				int count = CountNestedItems(item);
				// Example: slot 50 and a count of 3 give span 150; starting at 400 on a
				// non-reversed axis, the label centres at 325 and the next item starts at 250.
				float span = (float)(count * slot);
				string text = TextFormatter2.FormatValue(node.GetSeries().GetFormatProvider(), item.GetValue(), item.GetNumberFormat(), item.IsFormatLinked());
				RenderContext measureContext = node.GetSeries().GetRenderContext();
				size = TextMeasure.MeasureText(measureContext, text, 90, style.GetFont(), new SizeF(bounds.Size.Width, bounds.Size.Height), Alignment4.Center, Alignment4.Center);
				// When mirrored, labels extend rightward from levelX; otherwise they end at
				// levelX.
				float left = mirrored ? levelX : levelX - size.Width;
				float top;
				if (node.IsReversed())
				{
					top = position + span / 2f - size.Height / 2;
				}
				else
				{
					top = position - span / 2f - size.Height / 2;
				}
				RectangleF textBounds = new RectangleF(left, top, size.Width, size.Height);
				DrawAlignedText(context, Rectangle.Round(textBounds), text, 90, style.GetFont(), style.GetColor(), Alignment4.Center, Alignment4.Bottom);
				LineRenderer.DrawLine(context, lineStart, position, levelX, position, node.GetLinePen());
				// Children get their own boundary lines only when minor tick marks are on, and
				// those lines run past this level's label by the gap.
				if (node.GetMinorTickMark() != EdgeKind.None && item.GetChildren() != null)
				{
					float chainEnd = mirrored ? levelX + (gap + size.Width) : levelX - (gap + size.Width);
					DrawColumnChain(context, item.GetChildren(), lineStart, chainEnd, position, node, slot);
				}
				if (node.IsReversed())
				{
					position += span;
				}
				else
				{
					position -= span;
				}
			}
			LineRenderer.DrawLine(context, lineStart, position, levelX, position, node.GetLinePen());
			position = origin;
			levelX = mirrored ? levelX + size.Width + gap : levelX - size.Width - gap;
		}
	}

	/// <summary>
	/// Draws a line at the far edge of each child's span, advancing from y by each child's count
	/// times slot. The advance comes before the draw, so no line lands on y itself.
	/// </summary>
	private static void DrawColumnChain(RenderContext context, ItemList2 items, float startX, float endX, float y, LayoutNode node, double slot)
	{
		float position = y;
		for (int i = 0; i < items.Count; i++)
		{
			CellValue3 item = (CellValue3)(object)items.GetItem(i);
			int count = CountNestedItems(item);
			float span = (float)(count * slot);
			if (node.IsReversed())
			{
				position += span;
			}
			else
			{
				position -= span;
			}
			LineRenderer.DrawLine(context, startX, position, endX, position, node.GetLinePen());
		}
	}
}
