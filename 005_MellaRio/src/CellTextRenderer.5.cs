/*
 * Draws a horizontal date-category axis. CountRows draws the axis line across the plot bounds,
 * then walks the axis values to place each label and major tick, and finally steps through minor
 * units from the minimum to draw minor ticks through RenderRow. Positions come from a
 * per-base-unit width: the plot width divided by the date span between minimum and maximum,
 * measured from the right edge when the axis is reversed. Labels use either per-item number
 * formats from the category data or the axis's own format.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellTextRenderer
{
	/// <summary>
	/// Draws one vertical tick of GetTickLength at x, going up from y, down from y, or both, as
	/// chosen by the minor tick kind; any other kind draws nothing.
	/// </summary>
	private static void RenderRow(RenderContext context, CellContext2 cell, bool flipped, float x, float y, Rectangle bounds)
	{
		CellContext2 style = ResolveCellStyle(cell);
		bool drawUp = false;
		bool drawDown = false;
		EdgeKind kind = cell.GetMinorTickMark();
		switch (kind)
		{
		case EdgeKind.Cross:
			drawUp = true;
			drawDown = true;
			break;
		case EdgeKind.Inside:
			// Inside and Outside pick opposite sides, and which side is up depends on whether
			// flipped matches CrossesAtMaximum of the resolved style, so either condition alone
			// mirrors the tick.
			drawUp = flipped == style.CrossesAtMaximum;
			drawDown = !drawUp;
			break;
		case EdgeKind.Outside:
			drawDown = flipped == style.CrossesAtMaximum;
			drawUp = !drawDown;
			break;
		}
		if (drawUp)
		{
			cell.GetLineRenderer().DrawLine(x, y - cell.GetTickLength(), x, y);
		}
		if (drawDown)
		{
			cell.GetLineRenderer().DrawLine(x, y, x, y + cell.GetTickLength());
		}
	}

	private static void CountRows(RenderContext context, CellContext2 cell, bool flipped, float axisY, Rectangle bounds)
	{
		ArrayList values = cell.Values;
		ChartArea area = cell.GetChartArea();
		cell.GetLineRenderer().DrawLine((float)bounds.X, axisY, (float)bounds.Right, axisY);
		float labelTop = 0f;
		float offset = cell.GetLabelStyle().GetOffset();
		// LabelPosition 0 means no labels are drawn; every other position adds the label gap to
		// the style offset.
		if (cell.LabelPosition != 0)
		{
			offset += cell.GetLabelGap();
		}
		float anchorY = 0f;
		// labelTop is the rectangle top for straight text, and anchorY is the edge nearest the
		// axis or bounds for angled text, so for placements above, labelTop sits one LabelHeight
		// higher than anchorY.
		if (cell.LabelPosition == 1)
		{
			labelTop = bounds.Bottom + offset;
			anchorY = bounds.Bottom + offset;
		}
		else if (cell.LabelPosition == 2)
		{
			labelTop = bounds.Y - offset - cell.LabelHeight;
			anchorY = bounds.Y - offset;
		}
		else if (cell.LabelPosition == 3)
		{
			// When labels sit beside the axis, they go above it if flipped and below it otherwise.
			if (flipped)
			{
				labelTop = axisY - offset - cell.LabelHeight;
				anchorY = axisY - offset;
			}
			else
			{
				labelTop = axisY + offset;
				anchorY = axisY + offset;
			}
		}
		LabelStyle style = cell.GetLabelStyle();
		ArrayList items;
		ArrayList[] groups;
		if ((int)cell.GetAxisGroup() != 0)
		{
			items = area.GetCategoryData().GetSecondaryItems();
			groups = area.GetCategoryData().GetSecondaryGroups();
		}
		else
		{
			items = area.GetCategoryData().GetPrimaryItems();
			groups = area.GetCategoryData().GetPrimaryGroups();
		}
		// Per-item number formats apply when the label style is source linked or when category
		// groups exist, in both cases only if there are items.
		bool useItemFormats = style.IsSourceLinked() && items.Count > 0;
		if (groups != null && groups.Length > 0 && items.Count > 0)
		{
			useItemFormats = true;
		}
		int maximum = (int)cell.GetMaximum();
		int minimum = (int)cell.GetMinimum();
		DateUnit baseUnit = cell.GetBaseUnit();
		int span;
		// Bar layouts count both endpoints so each category gets a full slot. With a difference of
		// 10 units and a width of 200, span is 11 and unitWidth is about 18.2; otherwise span is
		// 10 and unitWidth is 20, and a zero span is raised to 1 so the division stays finite.
		if (area.GetChartFormat().IsBarLayout() || area.HasBarSeries())
		{
			span = GetDateDifference(baseUnit, maximum, minimum, cell.GetChartArea().IsDate1904()) + 1;
		}
		else
		{
			span = GetDateDifference(baseUnit, maximum, minimum, cell.GetChartArea().IsDate1904());
			if (span == 0)
			{
				span = 1;
			}
		}
		double unitWidth = (double)bounds.Width / (double)span;
		float intervalWidth = 0f;
		float labelX = 0f;
		// tickX starts at the leading edge and advances by one major interval per value, so each
		// major tick lands at the end of that value's interval rather than at its label.
		float tickX = cell.IsReversed() ? bounds.X + bounds.Width : bounds.X;
		SizeF maxSize = new SizeF(cell.LabelWidth, cell.LabelHeight);
		for (int index = 0; index < values.Count; index++)
		{
			int value = Convert.ToInt32(cell.Values[index]);
			int units = GetDateDifference(baseUnit, value, minimum, cell.GetChartArea().IsDate1904());
			float position = (float)(unitWidth * units);
			// This is the width of one major step from this value, found by adding the major unit
			// and measuring the date difference back to the value.
			intervalWidth = (float)(unitWidth * GetDateDifference(baseUnit, AddDateInterval(cell.GetBaseUnit(), cell.GetMajorUnitScale(), (int)cell.GetMajorUnit(), value, cell.GetChartArea().IsDate1904()), value, cell.GetChartArea().IsDate1904()));
			if (cell.IsBetweenTicks() || area.HasBarSeries())
			{
				// Centers the label in its unit slot; with unitWidth 20 it moves 10 pixels in.
				position += (float)(unitWidth / 2d);
			}
			if (cell.IsReversed())
			{
				labelX = bounds.X + bounds.Width - position;
				tickX -= intervalWidth;
			}
			else
			{
				labelX = bounds.X + position;
				tickX += intervalWidth;
			}
			if (cell.LabelPosition != 0 && index % cell.GetLabelSpacing() == 0)
			{
				string text = "";
				Color color = style.GetColor();
				if (useItemFormats)
				{
					string numberFormat = index < items.Count ? ((Item)items[index]).GetNumberFormat() : "";
					bool sourceLinked = index < items.Count ? ((Item)items[index]).IsSourceLinked() : false;
					text = TextFormatter3.FormatValue(area.GetWorkbook(), cell.Values[index], numberFormat, sourceLinked);
					color = TextFormatter3.GetValueColor(cell.Values[index], numberFormat, color);
				}
				else
				{
					text = FormatCellValue(cell, cell.Values[index]);
					color = TextFormatter3.GetValueColor(cell.Values[index], style.GetNumberFormat(), color);
				}
				float labelHeight = cell.LabelHeight;
				Size textSize = TextMeasurer2.MeasureText(context, text, style.GetRotation(), style.GetFont(), maxSize, Alignment4.Center, Alignment4.Center);
				// The measured height is used when it is shorter, so the text box shrinks to fit
				// the text but never exceeds LabelHeight.
				if (textSize.Height < cell.LabelHeight)
				{
					labelHeight = textSize.Height;
				}
				RectangleF labelRect = new RectangleF((float)(labelX - cell.LabelWidth / 2f), labelTop, cell.LabelWidth, labelHeight);
				// Only axis-aligned rotations use the rectangle path; any other angle is drawn
				// around the anchor point.
				if (style.GetRotation() == 0 || style.GetRotation() == 90 || style.GetRotation() == -90)
				{
					DrawTrimmedText(context, Rectangle.Round(labelRect), text, style.GetRotation(), style.GetFont(), color, Alignment4.Center, Alignment4.Center);
				}
				else
				{
					DrawAngledText(context, text, new PointF(labelX, anchorY), new SizeF(cell.LabelWidth, labelHeight), style.GetRotation(), style.GetFont(), color, cell.GetTextFormat());
				}
			}
			// Major ticks follow the tick spacing and are skipped when they fall outside the plot
			// bounds.
			if (index % cell.GetTickSpacing() == 0 && tickX >= bounds.X && tickX <= bounds.X + bounds.Width)
			{
				RenderBorder(context, cell, flipped, tickX, axisY, bounds);
			}
		}
		float minorX = cell.IsReversed() ? bounds.X + bounds.Width : bounds.X;
		int previous = minimum;
		// Minor ticks walk from the minimum in minor units while nextMajor tracks the next major
		// boundary, so a minor step landing exactly on that boundary is not drawn over the major
		// tick.
		int nextMajor = AddDateInterval(cell.GetBaseUnit(), cell.GetMajorUnitScale(), (int)cell.GetMajorUnit(), minimum, cell.GetChartArea().IsDate1904());
		// The loop runs at least once and stops when minorX leaves the bounds on either side.
		do
		{
			bool drawMinor = true;
			int current = AddDateInterval(cell.GetBaseUnit(), cell.GetMinorUnitScale(), (int)cell.GetMinorUnit(), previous, cell.GetChartArea().IsDate1904());
			if (current == nextMajor)
			{
				drawMinor = false;
				nextMajor = AddDateInterval(cell.GetBaseUnit(), cell.GetMajorUnitScale(), (int)cell.GetMajorUnit(), nextMajor, cell.GetChartArea().IsDate1904());
			}
			// Handles a minor step that overshoots the boundary, keeping nextMajor ahead of
			// current.
			if (current >= nextMajor)
			{
				nextMajor = AddDateInterval(cell.GetBaseUnit(), cell.GetMajorUnitScale(), (int)cell.GetMajorUnit(), nextMajor, cell.GetChartArea().IsDate1904());
			}
			float step = (float)(unitWidth * GetDateDifference(baseUnit, current, previous, cell.GetChartArea().IsDate1904()));
			// A zero step would leave minorX unchanged and the loop would never end, so the walk
			// stops here.
			if (step == 0f)
			{
				break;
			}
			if (cell.IsReversed())
			{
				minorX -= step;
			}
			else
			{
				minorX += step;
			}
			if (drawMinor && minorX >= bounds.X && minorX <= bounds.X + bounds.Width)
			{
				RenderRow(context, cell, flipped, minorX, axisY, bounds);
			}
			previous = current;
		}
		while (minorX >= bounds.X && minorX <= bounds.X + bounds.Width);
	}
}
