/*
 * Draws the ticks, row labels and grouped header columns of chart axes from a ChartSeries2's
 * settings. DrawBranch places evenly spaced ticks along a horizontal span. DrawRows handles a
 * vertical axis: it draws the axis line and then, row by row, the labels and ticks. When group
 * data exists, DrawRows passes the outermost column position to DrawColumns, which stacks header
 * cells beside the axis and calls DrawLabels for each cell's child boundaries. Every method is
 * static, and the flag __n44cb730c420480a0477b505a reverses the direction in which positions
 * advance.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer4
{
	private static void DrawBranch(RenderContext2 context, ChartSeries2 series, bool mirrored, float baseline, float start, float end, Rectangle bounds)
	{
		// With no tick style there is nothing to draw, so the method returns before any step is
		// computed.
		if (series.__n4523540f1504cd17100c4835() == BorderStyle8.None)
		{
			return;
		}
		ChartSeries2 source = SelectSourceElement(series);
		bool drawBefore = false;
		bool drawAfter = false;
		// "Before" ticks run from the baseline toward smaller coordinates (baseline - pap) and
		// "after" ticks toward larger ones. Cross draws both; Inside and Outside draw one side,
		// which mirrored swaps.
		switch (series.__n4523540f1504cd17100c4835())
		{
		case BorderStyle8.Cross:
			drawBefore = true;
			drawAfter = true;
			break;
		case BorderStyle8.Inside:
			drawBefore = true;
			if (mirrored)
			{
				drawBefore = false;
				drawAfter = true;
			}
			// When the source element has ozk set, the side chosen above is swapped again. For
			// example, unmirrored Inside normally draws before, but with ozk it draws after.
			if (source.ozk)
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
		case BorderStyle8.Outside:
			drawAfter = true;
			if (mirrored)
			{
				drawAfter = false;
				drawBefore = true;
			}
			if (source.ozk)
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
		// Converts the value interval into pixels over the value range. For example, an interval
		// of 10 over a range 0..100 drawn across 200 pixels gives a step of 20.
		float step = (float)(series.__n4ec9599fc203d176a301536c() / (series.__nb17ef6d19c7a5b1ee83b907c() - series.__nf5ca38f748a1d6eaf726b8a4()) * (end - start));
		float first;
		// When reversed, the ticks start at the end of the span and the negated step walks back
		// toward start.
		if (series.__n44cb730c420480a0477b505a())
		{
			first = end;
			step = -step;
		}
		else
		{
			first = start;
		}
		float position = first;
		// The do-while draws at least one tick. A zero step stops the loop after that first tick,
		// and the loop also ends once the position leaves [start, end].
		do
		{
			if (drawBefore)
			{
				LineRenderer.DrawLine(context, position, baseline, position, baseline - series.pap(), series.pae());
			}
			if (drawAfter)
			{
				LineRenderer.DrawLine(context, position, baseline, position, baseline + series.pap(), series.pae());
			}
			position += step;
		}
		while (step != 0f && start <= position && position <= end);
	}

	internal static void DrawRows(RenderContext2 context, ChartSeries2 series, bool flipped, float axisX, Rectangle bounds, int rowCount)
	{
		if (MathHelper.ayjr(bounds))
		{
			return;
		}
		// With no label position the block renderer takes over entirely, and no axis line or
		// labels are drawn here.
		if (series.__n4e07408562bedb8b60ce05c1() == LabelPosition2.None)
		{
			RenderBlock(context, series, flipped, axisX, bounds);
			return;
		}
		LineRenderer.DrawLine(context, axisX, bounds.Y, axisX, bounds.Bottom, series.pae());
		ChartModel4 model = series.pab();
		float labelX = 0f;
		float textX = 0f;
		// The label gap adds the tick length pap to pao and the style's hni value, so labels clear
		// the ticks.
		float offset = series.pao() + series.pap() + series.pah().hni();
		float halfLabelHeight = series.ozc / 2f;
		TextAlignment alignment = TextAlignment.Right;
		float labelExtent = 0f;
		if (series.pah().__nef2d127de37b942baad06145() == 0)
		{
			labelExtent = series.ozc;
		}
		else if (Math.Abs(series.pah().__nef2d127de37b942baad06145()) == 90)
		{
			labelExtent = series.ozb;
		}
		// Labels whose extent in the current rotation (0 or ±90 degrees) exceeds 1.5 times the
		// style's Height are centered instead of right-aligned. Other rotations leave the extent
		// at 0, which keeps the default alignment.
		if (labelExtent > series.pah().__n5feceb66ffc86f38d952786c().Height * 1.5f)
		{
			alignment = TextAlignment.Center;
		}
		// ozi picks the label side: 1 is left of bounds, 2 is right of bounds with left alignment,
		// and 3 sits beside the axis on the side given by flipped. ozi 0 draws no labels.
		if (series.ozi == 1)
		{
			labelX = bounds.X - series.oze - offset;
			textX = bounds.X - offset;
		}
		else if (series.ozi == 2)
		{
			labelX = bounds.Right + offset;
			textX = bounds.Right + offset;
			alignment = TextAlignment.Left;
		}
		else if (series.ozi == 3)
		{
			if (flipped)
			{
				labelX = axisX + offset;
				textX = axisX + offset;
				alignment = TextAlignment.Left;
			}
			else
			{
				labelX = axisX - offset - series.oze;
				textX = axisX - offset;
			}
		}
		int divisions;
		// Rows placed between ticks need rowCount divisions, and rows placed on ticks need one
		// fewer, with a minimum of 1. For example, a height of 300 with 4 rows gives a rowHeight
		// of 75 or 100.
		if (series.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
		{
			divisions = rowCount;
		}
		else
		{
			divisions = rowCount - 1;
			if (divisions == 0)
			{
				divisions = 1;
			}
		}
		double rowHeight = (double)bounds.Height / (double)divisions;
		TextStyle style = series.pah();
		ArrayList labels;
		ArrayList[] groups;
		// pac selects which pair of label and group lists is read from the model.
		if (series.pac() == 0)
		{
			labels = model.ahcs().aryk();
			groups = model.ahcs().aryo();
		}
		else
		{
			labels = model.ahcs().arym();
			groups = model.ahcs().aryp();
		}
		bool useLabels = false;
		if (style.__n4e07408562bedb8b60ce05c1() && labels.Count > 0)
		{
			useLabels = true;
		}
		for (int row = 0; row < rowCount; row++)
		{
			// Row r's label sits r rows from the origin edge, plus half a row in between-ticks
			// mode. Row r's tick sits at r+1 rows. For example, with Y=0, height 300, rowHeight
			// 100 and no reversal, row 0's tick is at 200 and its label is at 300.
			double labelCenter = (row + 1) * rowHeight;
			if (series.__n5feceb66ffc86f38d952786c() || series.pab().__ne29c9c180c6279b0b02abd6a())
			{
				labelCenter += rowHeight / 2d;
			}
			float tickY;
			float labelY;
			if (series.__n44cb730c420480a0477b505a())
			{
				tickY = (float)(bounds.Y + (row + 1) * rowHeight);
				labelY = (float)(bounds.Y + labelCenter - rowHeight);
			}
			else
			{
				tickY = (float)(bounds.Y + bounds.Height - (row + 1) * rowHeight);
				labelY = (float)(bounds.Y + bounds.Height - labelCenter + rowHeight);
			}
			// A label is drawn only every __n535fa30d7e25dd8a49f15367 rows, and only for rows that
			// have a value in ozh.
			if (series.ozi != 0 && row % series.__n535fa30d7e25dd8a49f15367() == 0 && row < series.ozh.Count)
			{
				string text;
				Color color = style.__n6b86b273ff34fce19d6b804e();
				if (useLabels)
				{
					string labelText = row < labels.Count ? ((CellValue3)labels[row]).__nd4735e3a265e16eee03f5971() : "";
					bool labelFlag = row < labels.Count ? ((CellValue3)labels[row]).__n6b86b273ff34fce19d6b804e() : false;
					text = TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), series.ozh[row], labelText, labelFlag);
					color = TextFormatter.bbja(series.ozh[row], labelText, color);
				}
				else
				{
					text = FormatCellValue(series, series.ozh[row]);
					color = TextFormatter.bbja(series.ozh[row], style.__nd4735e3a265e16eee03f5971(), color);
				}
				RectangleF labelBounds = new RectangleF(labelX, labelY - halfLabelHeight, series.oze, series.ozd);
				// Rotations of 0 or 90 degrees draw into a fixed box centered on labelY. Other
				// angles draw from a point with ellipsizing.
				if (style.__nef2d127de37b942baad06145() == 0 || style.__nef2d127de37b942baad06145() == 90)
				{
					DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
				}
				else
				{
					DrawEllipsizedText(context, text, new PointF(textX, labelY), new SizeF(series.ozb, series.ozc), style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, series.ozv());
				}
			}
			// The tick at the origin edge belongs to no row's (row + 1) position, so it is drawn
			// once, on the first pass.
			if (row == 0)
			{
				float firstTick = series.__n44cb730c420480a0477b505a() ? bounds.Y : bounds.Bottom;
				if (firstTick >= bounds.Y && firstTick <= bounds.Y + bounds.Height)
				{
					DrawSegment(context, series, flipped, axisX, firstTick);
				}
				float firstMinor = firstTick;
				if (series.__n44cb730c420480a0477b505a())
				{
					firstMinor -= (float)(rowHeight * series.__nb7a56873cd771f2c446d369b() / 2d);
				}
				else
				{
					firstMinor += (float)(rowHeight * series.__nb7a56873cd771f2c446d369b() / 2d);
				}
				if (firstMinor >= bounds.Y && firstMinor <= bounds.Y + bounds.Height)
				{
					RenderRun(context, series, flipped, axisX, firstMinor, bounds);
				}
			}
			// Every __nb7a56873cd771f2c446d369b rows a segment is drawn at the tick, with a run
			// half that interval back toward the origin. Positions outside the bounds are skipped.
			if ((row + 1) % series.__nb7a56873cd771f2c446d369b() == 0)
			{
				if (tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height)
				{
					DrawSegment(context, series, flipped, axisX, tickY);
				}
				float minorY = tickY;
				if (series.__n44cb730c420480a0477b505a())
				{
					minorY -= (float)(rowHeight * series.__nb7a56873cd771f2c446d369b() / 2d);
				}
				else
				{
					minorY += (float)(rowHeight * series.__nb7a56873cd771f2c446d369b() / 2d);
				}
				if (minorY >= bounds.Y && minorY <= bounds.Y + bounds.Height)
				{
					RenderRun(context, series, flipped, axisX, minorY, bounds);
				}
			}
		}
		// Group columns need groups, labels and a label side. If any is missing, only the per-row
		// labels remain.
		if (groups == null || groups.Length <= 0 || labels.Count <= 0 || series.ozi == 0)
		{
			return;
		}
		// The columns start this far out from the label area: one gap per group plus one more.
		// growRight tells DrawColumns to advance back toward the bounds.
		float groupsWidth = offset * (groups.Length + 1);
		bool growRight = false;
		float lineStart = bounds.X;
		if (series.ozi == 1)
		{
			labelX = bounds.X - series.ozb - groupsWidth;
			growRight = true;
			lineStart = bounds.X;
		}
		else if (series.ozi == 2)
		{
			labelX = bounds.Right + groupsWidth + series.ozb;
			growRight = false;
			lineStart = bounds.Right;
		}
		else if (series.ozi == 3)
		{
			if (flipped)
			{
				labelX = axisX + groupsWidth + series.ozb;
				growRight = false;
			}
			else
			{
				labelX = axisX - groupsWidth - series.ozb;
				growRight = true;
			}
			lineStart = axisX;
		}
		float groupY = series.__n44cb730c420480a0477b505a() ? bounds.Y : bounds.Bottom;
		DrawColumns(context, groups, growRight, series, style, rowHeight, bounds, offset, lineStart, labelX, groupY);
	}

	/// <summary>
	/// Each group becomes one column of cells rotated 90 degrees. Each cell spans CountNestedItems
	/// rows and is centered in that span. Separator lines run from lineStart to the column at each
	/// cell's start, and a closing line follows each group.
	/// </summary>
	private static void DrawColumns(RenderContext2 context, ArrayList[] groups, bool growRight, ChartSeries2 series, TextStyle style, double rowHeight, Rectangle bounds, float spacing, float lineStart, float columnX, float currentY)
	{
		float startY = currentY;
		for (int groupIndex = 0; groupIndex < groups.Length; groupIndex++)
		{
			Size textSize = new Size(0, 0);
			IList group = groups[groupIndex];
			for (int itemIndex = 0; itemIndex < group.Count; itemIndex++)
			{
				CellValue3 cell = (CellValue3)group[itemIndex];
				int span = CountNestedItems(cell);
				float extent = (float)(span * rowHeight);
				string text = TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), cell.__n5feceb66ffc86f38d952786c(), cell.__nd4735e3a265e16eee03f5971(), cell.__n6b86b273ff34fce19d6b804e());
				RenderContext2 measureContext = series.pab().__n5feceb66ffc86f38d952786c();
				textSize = TextMeasurer.msy(measureContext, text, 90, style.__n5feceb66ffc86f38d952786c(), new SizeF(bounds.Width, bounds.Height), TextAlignment.Center, TextAlignment.Center);
				// When growing left, the text's right edge sits at columnX; otherwise its left
				// edge does.
				float textX = growRight ? columnX : columnX - textSize.Width;
				float textY;
				if (series.__n44cb730c420480a0477b505a())
				{
					// Centers the text in the cell's span. For example, with a span of 3 rows of
					// 100 starting at 300 unreversed, the center is 150.
					textY = currentY + extent / 2f - textSize.Height / 2;
				}
				else
				{
					textY = currentY - extent / 2f - textSize.Height / 2;
				}
				RectangleF textBounds = new RectangleF(textX, textY, textSize.Width, textSize.Height);
				DrawRotatedText(context, Rectangle.Round(textBounds), text, 90, style.__n5feceb66ffc86f38d952786c(), style.__n6b86b273ff34fce19d6b804e(), TextAlignment.Center, TextAlignment.Middle);
				LineRenderer.DrawLine(context, lineStart, currentY, columnX, currentY, series.pae());
				// Child boundaries are drawn only when a border style is set and the cell has
				// children. Their lines extend one gap past this column's text.
				if (series.__n3fdba35f04dc8c462986c992() != BorderStyle8.None && cell.__nef2d127de37b942baad06145() != null)
				{
					float labelEnd = growRight ? columnX + (spacing + textSize.Width) : columnX - (spacing + textSize.Width);
					DrawLabels(context, cell.__nef2d127de37b942baad06145(), lineStart, labelEnd, currentY, series, rowHeight);
				}
				if (series.__n44cb730c420480a0477b505a())
				{
					currentY += extent;
				}
				else
				{
					currentY -= extent;
				}
			}
			// This closes the final cell of the group. currentY then resets so the next column
			// starts at the same origin edge.
			LineRenderer.DrawLine(context, lineStart, currentY, columnX, currentY, series.pae());
			currentY = startY;
			// The next column shifts by the measured width of this group's last cell plus the gap.
			// An empty group shifts by the gap alone.
			columnX = growRight ? columnX + textSize.Width + spacing : columnX - textSize.Width - spacing;
		}
	}

	/// <summary>
	/// Draws one line at the far edge of each child item. The position accumulates each child's
	/// span in rows, so the last line lands where the parent's children end.
	/// </summary>
	private static void DrawLabels(RenderContext2 context, ItemList4 items, float lineStart, float lineEnd, float startY, ChartSeries2 series, double rowHeight)
	{
		float y = startY;
		for (int index = 0; index < items.Count; index++)
		{
			CellValue3 cell = (CellValue3)(object)items.__n5feceb66ffc86f38d952786c(index);
			int span = CountNestedItems(cell);
			float extent = (float)(span * rowHeight);
			if (series.__n44cb730c420480a0477b505a())
			{
				y += extent;
			}
			else
			{
				y -= extent;
			}
			LineRenderer.DrawLine(context, lineStart, y, lineEnd, y, series.pae());
		}
	}
}
