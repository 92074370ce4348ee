/*
 * Draws a horizontal category axis: the axis line, one label per category at the label interval,
 * major and minor tick marks, and optional extra rows for multi-level category labels. RenderItems
 * places the label row from TickLabelPosition and splits the bounds width into equal steps. For
 * each category it places a label and hands tick drawing to RenderLeadingEdge for major ticks and
 * RenderTrailingEdge for minor ticks. After the loop, DrawColumnRows draws any multi-level label
 * rows.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer4
{
	internal static void RenderItems(RenderContext2 context, ChartSeries2 series, bool labelsAbove, float axisY, Rectangle bounds, int itemCount, bool flag)
	{
		// An empty bounds rectangle draws nothing, not even the axis line.
		if (MathHelper.IsEmpty(bounds))
		{
			return;
		}
		// In series label mode RenderSeries does all the drawing and none of the code below runs.
		if (series.GetLabelMode() == LabelPosition2.Series)
		{
			RenderSeries(context, series, labelsAbove, axisY, bounds);
			return;
		}

		LineRenderer.DrawLine(context, bounds.X, axisY, bounds.Right, axisY, series.GetLinePen());
		float labelY = 0f;
		TextAlignment alignment = TextAlignment.Top;
		// When labels are shown, both tick lengths are added to the padding, so labels start
		// beyond the longest tick on either side.
		float offset = series.GetLabelStyle().GetPadding();
		if (series.TickLabelPosition != 0)
		{
			offset += series.GetMajorTickLength() + series.GetMinorTickLength();
		}
		float textY = 0f;
		// Position code 1 puts labels below the bounds and 2 puts them above. Code 3 puts them
		// beside the axis line, on the side given by labelsAbove. Code 0 draws no labels.
		if (series.TickLabelPosition == 1)
		{
			labelY = bounds.Bottom + offset;
			textY = bounds.Bottom + offset;
		}
		else if (series.TickLabelPosition == 2)
		{
			alignment = TextAlignment.Bottom;
			// For labels above, the box starts LabelHeight higher, so its bottom edge sits at
			// offset from the bounds top, and the alignment switches to Bottom.
			labelY = bounds.Y - offset - series.LabelHeight;
			textY = bounds.Y - offset;
		}
		else if (series.TickLabelPosition == 3)
		{
			if (labelsAbove)
			{
				labelY = axisY - offset - series.LabelHeight;
				textY = axisY - offset;
				alignment = TextAlignment.Bottom;
			}
			else
			{
				labelY = axisY + offset;
				textY = axisY + offset;
			}
		}

		ChartModel4 chart = series.GetChart();
		chart.GetCategoryData();
		TextStyle style = series.GetLabelStyle();
		ArrayList labels;
		ArrayList[] levels;
		// A nonzero axis group reads the secondary category labels and levels instead of the
		// primary ones.
		if (series.GetAxisGroup() != 0)
		{
			labels = chart.GetCategoryData().GetSecondaryLabels();
			levels = chart.GetCategoryData().GetSecondaryLevels();
		}
		else
		{
			labels = chart.GetCategoryData().GetPrimaryLabels();
			levels = chart.GetCategoryData().GetPrimaryLevels();
		}

		// Number formats come from the source label cells when the style asks for them, or
		// whenever multi-level data exists, but only if any labels are present.
		bool useSourceLabels = false;
		if (style.UseSourceLabels() && labels.Count > 0)
		{
			useSourceLabels = true;
		}
		if (levels != null && levels.Length > 0 && labels.Count > 0)
		{
			useSourceLabels = true;
		}

		int divisions;
		int count = itemCount;
		if (series.HasCategoryCount)
		{
			count = (int)series.GetCategoryCount();
		}
		// With cross-between or a bar chart, each category gets a full slot, giving count
		// divisions. Otherwise categories sit on the division points, giving count - 1 intervals.
		// That value is raised to 1 for a single category, so the step never divides by zero. For
		// example, a width of 400 with 5 categories gives a step of 80 or 100.
		if (series.IsCrossBetween() || chart.IsBarChart())
		{
			divisions = count;
		}
		else
		{
			divisions = count - 1;
			if (divisions == 0)
			{
				divisions = 1;
			}
		}

		double step = (double)bounds.Width / (double)divisions;
		SizeF maxSize = new SizeF(series.LabelWidth, series.LabelHeight);
		float lastMajorX = -1f;
		float lastMinorX = -1f;
		for (int index = 0; index < count; index++)
		{
			// position is the far edge of slot index. In on-tick mode it moves back half a step.
			// With a step of 100, index 0 then gives labelX = X - 50 and centerX = X, so the label
			// centres on the tick.
			double position = (index + 1) * step;
			if (!series.IsCrossBetween() && !series.GetChart().IsBarChart())
			{
				position -= step / 2d;
			}

			float majorX;
			float labelX;
			float centerX;
			// Right-to-left mirrors every x from the right edge. majorX is always the slot
			// boundary after this index.
			if (series.IsRightToLeft())
			{
				majorX = (float)(bounds.X + bounds.Width - (index + 1) * step);
				labelX = (float)(bounds.X + bounds.Width - position);
				centerX = (float)(bounds.X + bounds.Width - position + step / 2d);
			}
			else
			{
				majorX = (float)(bounds.X + (index + 1) * step);
				labelX = (float)(bounds.X + position - step);
				centerX = (float)(bounds.X + position - step / 2d);
			}

			// A label is drawn only when labels are visible, the index is a multiple of the label
			// interval, and a category value exists for it.
			if (series.TickLabelPosition != 0 && index % series.GetTickLabelInterval() == 0 && index < series.Categories.Count)
			{
				string text;
				Color color = style.GetColor();
				if (useSourceLabels)
				{
					// When there are fewer label cells than categories, the format is empty and
					// not linked.
					string format = index < labels.Count ? ((CellValue3)labels[index]).GetNumberFormat() : "";
					bool linked = index < labels.Count ? ((CellValue3)labels[index]).IsFormatLinked() : false;
					text = TextFormatter.FormatValue(series.GetChart().GetWorkbook(), series.Categories[index], format, linked);
					color = TextFormatter.GetFormatColor(series.Categories[index], format, color);
				}
				else
				{
					text = FormatCellValue(series, series.Categories[index]);
					color = TextFormatter.GetFormatColor(series.Categories[index], style.GetNumberFormat(), color);
				}

				float height = series.LabelHeight;
				Size textSize = TextMeasurer.MeasureRotatedText(context, text, style.GetRotation(), style.GetFont(), maxSize, TextAlignment.Center, TextAlignment.Center);
				// The label box uses the measured text height when it is smaller than LabelHeight.
				if (textSize.Height < series.LabelHeight)
				{
					height = textSize.Height;
				}
				RectangleF labelRect = new RectangleF((float)(labelX + step / 2d - series.LabelWidth / 2f), labelY, series.LabelWidth, height);

				// Rotations 0 and ±90 are drawn in a box centred on the slot. Other angles use
				// ellipsized text anchored at centerX and textY. The value 255 draws stacked text.
				if (style.GetRotation() == 0 || style.GetRotation() == 90 || style.GetRotation() == -90)
				{
					TextAlignment horizontal = TextAlignment.Center;
					TextAlignment vertical = TextAlignment.Center;
					if (style.GetRotation() == 90 || style.GetRotation() == -90)
					{
						// For ±90 the box takes the rotated measurement and is centred on the
						// slot. It then moves up by half the difference between the rotated height
						// and the unrotated text width, measured with the box sides swapped.
						Size rotatedSize = TextMeasurer.MeasureRotatedText(context, text, style.GetRotation(), style.GetFont(), labelRect.Size, horizontal, vertical);
						SizeF plainSize = TextMeasurer.MeasureText(context, text, style.GetFont(), new SizeF(labelRect.Height, labelRect.Width));
						RectangleF rotatedRect = new RectangleF((float)(labelX + step / 2d - rotatedSize.Width / 2), labelY, (float)rotatedSize.Width, (float)rotatedSize.Height);
						rotatedRect.Y -= (rotatedSize.Height - plainSize.Width) / 2f;
						DrawRotatedText(context, Rectangle.Round(rotatedRect), text, style.GetRotation(), style.GetFont(), color, horizontal, vertical);
					}
					else
					{
						DrawRotatedText(context, Rectangle.Round(labelRect), text, style.GetRotation(), style.GetFont(), color, horizontal, vertical);
					}
				}
				else if (style.GetRotation() != 255)
				{
					DrawEllipsizedText(context, text, new PointF(centerX, textY), new SizeF(series.LabelWidth, height), style.GetRotation(), style.GetFont(), color, series.GetTextOptions());
				}
				else
				{
					TextMeasurer.DrawStackedText(context, text, style.GetFont(), color, centerX, labelY, series.LabelWidth, series.LabelHeight);
				}
			}

			// The slot-boundary ticks below only fall after each slot, so the first iteration also
			// draws a major tick at the start edge: the left edge, or the right edge in
			// right-to-left mode.
			if (index == 0)
			{
				float edgeX;
				if (series.IsRightToLeft())
				{
					edgeX = bounds.Right;
				}
				else
				{
					edgeX = bounds.X;
				}
				if (edgeX >= bounds.X && edgeX <= bounds.X + bounds.Width)
				{
					RenderLeadingEdge(context, series, labelsAbove, edgeX, axisY, bounds);
				}
				float edgeMinorX = edgeX;
				if (series.IsRightToLeft())
				{
					edgeMinorX += (float)(step * series.GetTickMarkInterval() / 2d);
				}
				else
				{
					edgeMinorX -= (float)(step * series.GetTickMarkInterval() / 2d);
				}
				// The minor tick sits half a tick interval outward from the start edge. Unlike the
				// major check, this bounds check is strict.
				if (edgeMinorX > bounds.X && edgeMinorX < bounds.X + bounds.Width)
				{
					RenderTrailingEdge(context, series, labelsAbove, edgeMinorX, axisY, bounds);
				}
			}

			// A major tick falls on the boundary after every tick-interval-th slot. Its minor tick
			// lies half an interval back. For example, with interval 2 and step 50, index 1 gives
			// majorX = X + 100 and minorX = X + 50.
			if ((index + 1) % series.GetTickMarkInterval() == 0)
			{
				// A tick within half the pen width of the previous one is skipped, so the same
				// spot is not drawn twice. The last-x values start at -1.
				if (majorX >= bounds.X && majorX <= bounds.X + bounds.Width
					&& Math.Abs(lastMajorX - majorX) > (float)series.GetLinePen().GetLine().GetWidth() / 2f)
				{
					RenderLeadingEdge(context, series, labelsAbove, majorX, axisY, bounds);
					lastMajorX = majorX;
				}
				float minorX = majorX;
				if (series.IsRightToLeft())
				{
					minorX += (float)(step * series.GetTickMarkInterval() / 2d);
				}
				else
				{
					minorX -= (float)(step * series.GetTickMarkInterval() / 2d);
				}
				if (minorX > bounds.X && minorX < bounds.X + bounds.Width
					&& Math.Abs(lastMinorX - minorX) > (float)series.GetLinePen().GetLine().GetWidth() / 2f)
				{
					RenderTrailingEdge(context, series, labelsAbove, minorX, axisY, bounds);
					lastMinorX = minorX;
				}
			}
		}

		// Multi-level rows are drawn only when level data and labels exist and labels are visible.
		if (levels == null || levels.Length <= 0 || labels.Count <= 0 || series.TickLabelPosition == 0)
		{
			return;
		}

		// Each level takes one offset, plus one more. The row height is measured unrotated from
		// the first cell of the first level, so that level must hold at least one cell.
		float levelsOffset = (levels.Length + 1) * offset;
		IList firstLevel = levels[0];
		CellValue3 firstCell = (CellValue3)firstLevel[0];
		string sampleText = TextFormatter.FormatValue(series.GetChart().GetWorkbook(), firstCell.GetValue(), firstCell.GetNumberFormat(), firstCell.IsFormatLinked());
		RenderContext2 measureContext = series.GetChart().GetContext();
		Font font = style.GetFont();
		Size rowSize = TextMeasurer.MeasureRotatedText(measureContext, sampleText, 0, font, new SizeF((float)bounds.Size.Width, (float)bounds.Size.Height), TextAlignment.Center, TextAlignment.Center);
		float rowBase = 0f;
		bool above = true;
		// The same position codes place the rows beyond all levels plus LabelMargin. For code 3
		// they are pulled one row height back toward the axis. rowBase is the line the rows are
		// laid out from.
		if (series.TickLabelPosition == 1)
		{
			labelY = bounds.Bottom + levelsOffset + series.LabelMargin;
			rowBase = bounds.Bottom;
			above = false;
		}
		else if (series.TickLabelPosition == 2)
		{
			labelY = bounds.Y - levelsOffset - series.LabelMargin;
			rowBase = bounds.Y;
			above = true;
		}
		else if (series.TickLabelPosition == 3)
		{
			if (labelsAbove)
			{
				labelY = axisY - levelsOffset - series.LabelMargin + rowSize.Height;
				above = true;
			}
			else
			{
				labelY = axisY + levelsOffset + series.LabelMargin - rowSize.Height;
				above = false;
			}
			rowBase = axisY;
		}

		float startX;
		if (series.IsRightToLeft())
		{
			startX = bounds.Right;
		}
		else
		{
			startX = bounds.X;
		}
		DrawColumnRows(context, levels, startX, labelY, offset, above, series, step, style, alignment, rowBase, bounds, flag);
	}

	/// <summary>
	/// Draws a major tick at x, from axisY minus the major length to axisY ("before"), from axisY
	/// to plus that length ("after"), or both. Cross draws both sides. Inside draws before, or
	/// after when labelsAbove, and a reversed source series swaps the side. Outside always takes
	/// the side opposite Inside. Any other style draws nothing.
	/// </summary>
	private static void RenderLeadingEdge(RenderContext2 context, ChartSeries2 series, bool labelsAbove, float x, float axisY, Rectangle bounds)
	{
		ChartSeries2 source = SelectSourceElement(series);
		bool drawBefore = false;
		bool drawAfter = false;
		switch (series.GetMajorTickMark())
		{
			case BorderStyle8.Cross:
				drawBefore = true;
				drawAfter = true;
				break;
			case BorderStyle8.Inside:
				drawBefore = true;
				if (labelsAbove)
				{
					drawBefore = false;
					drawAfter = true;
				}
				if (source.IsReversed)
				{
					if (labelsAbove)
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
				if (labelsAbove)
				{
					drawAfter = false;
					drawBefore = true;
				}
				if (source.IsReversed)
				{
					if (labelsAbove)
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

		if (drawBefore)
		{
			LineRenderer.DrawLine(context, x, axisY - series.GetMajorTickLength(), x, axisY, series.GetLinePen());
		}
		if (drawAfter)
		{
			LineRenderer.DrawLine(context, x, axisY, x, axisY + series.GetMajorTickLength(), series.GetLinePen());
		}
	}

	/// <summary>
	/// Applies the same side rules as RenderLeadingEdge, but uses the minor tick style and minor
	/// tick length.
	/// </summary>
	private static void RenderTrailingEdge(RenderContext2 context, ChartSeries2 series, bool labelsAbove, float x, float axisY, Rectangle bounds)
	{
		ChartSeries2 source = SelectSourceElement(series);
		bool drawBefore = false;
		bool drawAfter = false;
		switch (series.GetMinorTickMark())
		{
			case BorderStyle8.Cross:
				drawBefore = true;
				drawAfter = true;
				break;
			case BorderStyle8.Inside:
				drawBefore = true;
				if (labelsAbove)
				{
					drawBefore = false;
					drawAfter = true;
				}
				if (source.IsReversed)
				{
					if (labelsAbove)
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
				if (labelsAbove)
				{
					drawAfter = false;
					drawBefore = true;
				}
				if (source.IsReversed)
				{
					if (labelsAbove)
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

		if (drawBefore)
		{
			LineRenderer.DrawLine(context, x, axisY - series.GetMinorTickLength(), x, axisY, series.GetLinePen());
		}
		if (drawAfter)
		{
			LineRenderer.DrawLine(context, x, axisY, x, axisY + series.GetMinorTickLength(), series.GetLinePen());
		}
	}
}
