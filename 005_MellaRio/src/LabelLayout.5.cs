/*
 * Draws a date-scaled category axis: the axis line, one label per category and the tick marks
 * along the line. PaintCells spaces categories by their base-unit distance from the axis minimum.
 * It draws major ticks through LayoutRow at the end of each category's major-step slot. It then
 * walks from the minimum in minor steps, calling PaintBands for each minor position that stays
 * inside the bounds and does not land on a major step.
 */
using Spire.License;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Windows.Forms;
internal partial struct LabelLayout
{
	/// <summary>
	/// Draws one minor tick at (x, y). Cross extends it both ways; Inside and Outside pick a side
	/// by comparing isTopSide with CrossesAtMaximum on the target from SelectRangeTarget. Any other
	/// tick-mark value draws nothing.
	/// </summary>
	private static void PaintBands(RenderContext context, Canvas2 canvas, bool isTopSide, float x, float y, Rectangle bounds)
	{
		Canvas2 target = SelectRangeTarget(canvas);
		bool drawAbove = false;
		bool drawBelow = false;
		switch (canvas.GetMinorTickMark())
		{
			case LabelPosition4.Cross:
				drawAbove = true;
				drawBelow = true;
				break;
			case LabelPosition4.Inside:
			{
				bool sameSide = isTopSide == target.CrossesAtMaximum;
				drawAbove = sameSide;
				drawBelow = !sameSide;
				break;
			}
			case LabelPosition4.Outside:
			{
				bool sameSide = isTopSide == target.CrossesAtMaximum;
				drawAbove = !sameSide;
				drawBelow = sameSide;
				break;
			}
		}
		if (drawAbove)
		{
			canvas.GetGraphics().DrawLine(x, y - canvas.GetMinorTickLength(), x, y);
		}
		if (drawBelow)
		{
			canvas.GetGraphics().DrawLine(x, y, x, y + canvas.GetMinorTickLength());
		}
	}
	private static void PaintCells(RenderContext context, Canvas2 canvas, bool isTopSide, float axisY, Rectangle bounds)
	{
		ArrayList categories = canvas.Categories;
		PlotArea2 plotArea = canvas.GetPlotArea();
		canvas.GetGraphics().DrawLine((float)bounds.X, axisY, (float)bounds.Right, axisY);
		float labelTop = 0f;
		float gap = canvas.GetLabelStyle().GetSpacing();
		// When LabelPlacement is 0, labels are skipped later, so the major tick length is added to
		// the gap only for the placements that draw labels.
		if (canvas.LabelPlacement != 0)
		{
			gap += canvas.GetMajorTickLength();
		}
		float textY = 0f;
		if (canvas.LabelPlacement == 1)
		{
			labelTop = bounds.Bottom + gap;
			textY = bounds.Bottom + gap;
		}
		else
		{
			if (canvas.LabelPlacement == 2)
			{
				labelTop = bounds.Y - gap - canvas.LabelHeight;
				textY = bounds.Y - gap;
			}
			else
			{
				// Placement 3 puts labels beside the axis line, on the far side from the plot when
				// isTopSide is true; 1 and 2 put them below or above the bounds.
				if (canvas.LabelPlacement == 3)
				{
					if (isTopSide)
					{
						labelTop = axisY - gap - canvas.LabelHeight;
						textY = axisY - gap;
					}
					else
					{
						labelTop = axisY + gap;
						textY = axisY + gap;
					}
				}
			}
		}
		LabelStyle style = canvas.GetLabelStyle();
		ArrayList labels;
		ArrayList[] labelLevels;
		if ((int)canvas.GetAxisGroup() != 0)
		{
			labels = plotArea.GetLabelSource().GetSecondaryCategoryLabels();
			labelLevels = plotArea.GetLabelSource().GetSecondaryCategoryLevels();
		}
		else
		{
			labels = plotArea.GetLabelSource().GetPrimaryCategoryLabels();
			labelLevels = plotArea.GetLabelSource().GetPrimaryCategoryLevels();
		}
		// The label source's formats are used when the style is source-linked or multi-level
		// labels exist, and only if there is at least one label.
		bool useLabelSource = false;
		if (style.IsSourceLinked() && labels.Count > 0)
		{
			useLabelSource = true;
		}
		if (labelLevels != null && labelLevels.Length > 0 && labels.Count > 0)
		{
			useLabelSource = true;
		}
		int unitCount;
		int maximum = (int)canvas.GetMaximum();
		int minimum = (int)canvas.GetMinimum();
		ScaleInfo baseUnit = canvas.GetBaseUnit();
		// With a category gap or bar series, one extra unit is reserved so the categories sit
		// inside the slots. For example, a difference of 10 units gives unitCount 11, so a
		// 550-pixel width yields 50 pixels per unit.
		if (plotArea.GetOptions().IsCategoryGap() || plotArea.HasBarSeries())
		{
			unitCount = CalculateDateDifference(baseUnit, maximum, minimum, plotArea.IsDate1904()) + 1;
		}
		else
		{
			unitCount = CalculateDateDifference(baseUnit, maximum, minimum, plotArea.IsDate1904());
			// A zero span is forced to one unit so the division below never divides by zero.
			if (unitCount == 0)
			{
				unitCount = 1;
			}
		}
		double unitWidth = (double)bounds.Width / (double)unitCount;
		// Tick positions accumulate from the starting edge, which is the right edge when the axis
		// is reversed.
		float tickX = canvas.IsReversed() ? (float)(bounds.X + bounds.Width) : (float)bounds.X;
		SizeF maxLabelSize = new SizeF(canvas.LabelWidth, canvas.LabelHeight);
		for (int i = 0; i < categories.Count; i++)
		{
			int value = Convert.ToInt32(canvas.Categories[i]);
			float offset = (float)(unitWidth * CalculateDateDifference(baseUnit, value, minimum, plotArea.IsDate1904()));
			// The slot width is the distance from this category to its next major step. tickX
			// advances by it, so each major tick falls at the end of the category's slot.
			float slotWidth = (float)(unitWidth * CalculateDateDifference(baseUnit, AddDateInterval(canvas.GetBaseUnit(), canvas.GetMajorUnit(), (int)canvas.GetMajorStep(), value, plotArea.IsDate1904()), value, plotArea.IsDate1904()));
			// Centering shifts the label by half a unit; at 50 pixels per unit a category 3 units
			// from the minimum is labeled at 175.
			if (canvas.IsLabelCentered() || plotArea.HasBarSeries())
			{
				offset += (float)(unitWidth / 2.0);
			}
			float labelX;
			if (canvas.IsReversed())
			{
				labelX = bounds.X + bounds.Width - offset;
				tickX -= slotWidth;
			}
			else
			{
				labelX = bounds.X + offset;
				tickX += slotWidth;
			}
			if (canvas.LabelPlacement != 0 && i % canvas.GetLabelInterval() == 0)
			{
				string text = "";
				Color color = style.GetColor();
				if (useLabelSource)
				{
					// Categories beyond the label list fall back to an empty format and non-date
					// formatting.
					string format = (i < labels.Count) ? ((CellValue4)labels[i]).GetFormat() : "";
					bool isDate = (i < labels.Count) ? ((CellValue4)labels[i]).IsDate() : false;
					text = TextFormatter2.FormatValue(plotArea.GetWorkbook(), canvas.Categories[i], format, isDate);
					color = TextFormatter2.GetFormatColor(canvas.Categories[i], format, color);
				}
				else
				{
					text = FormatCellValue(canvas, canvas.Categories[i]);
					color = TextFormatter2.GetFormatColor(canvas.Categories[i], style.GetNumberFormat(), color);
				}
				float textHeight = canvas.LabelHeight;
				Size textSize = TextLayoutHelper.MeasureTextSize2(context, text, style.GetRotation(), style.GetFont(), maxLabelSize, TextAlignment.Center, TextAlignment.Center);
				// The box is shrunk to the measured text height, never grown past LabelHeight.
				if (textSize.Height < canvas.LabelHeight)
				{
					textHeight = textSize.Height;
				}
				RectangleF layoutRectangle = new RectangleF(labelX - canvas.LabelWidth / 2f, labelTop, canvas.LabelWidth, textHeight);
				int rotation = style.GetRotation();
				// Axis-aligned rotations are drawn trimmed into the layout box. Any other angle is
				// drawn around the anchor point at textY.
				if (rotation == 0 || rotation == 90 || rotation == -90)
				{
					DrawTrimmedRotatedText(context, Rectangle.Round(layoutRectangle), text, style.GetRotation(), style.GetFont(), color, TextAlignment.Center, TextAlignment.Center);
				}
				else
				{
					DrawAngledText(context, text, new PointF(labelX, textY), new SizeF(canvas.LabelWidth, textHeight), style.GetRotation(), style.GetFont(), color, canvas.GetTextOrientation());
				}
			}
			if (i % canvas.GetTickMarkInterval() == 0 && tickX >= bounds.X && tickX <= bounds.X + bounds.Width)
			{
				LayoutRow(context, canvas, isTopSide, tickX, axisY, bounds);
			}
		}
		float minorX = canvas.IsReversed() ? (float)(bounds.X + bounds.Width) : (float)bounds.X;
		int previous = minimum;
		int nextMajor = AddDateInterval(canvas.GetBaseUnit(), canvas.GetMajorUnit(), (int)canvas.GetMajorStep(), minimum, plotArea.IsDate1904());
		// Runs at least once and steps by the minor unit until the position leaves the bounds or
		// unitWidth is not positive.
		do
		{
			bool drawMinor = true;
			int current = AddDateInterval(canvas.GetBaseUnit(), canvas.GetMinorUnit(), (int)canvas.GetMinorStep(), previous, plotArea.IsDate1904());
			// A minor step landing exactly on a major step is skipped, because a major tick
			// already sits there, and the next major target moves on.
			if (current == nextMajor)
			{
				drawMinor = false;
				nextMajor = AddDateInterval(canvas.GetBaseUnit(), canvas.GetMajorUnit(), (int)canvas.GetMajorStep(), nextMajor, plotArea.IsDate1904());
			}
			// Advances the major target again when the minor step has reached or passed it, so the
			// next comparison aims at the following major step.
			if (current >= nextMajor)
			{
				nextMajor = AddDateInterval(canvas.GetBaseUnit(), canvas.GetMajorUnit(), (int)canvas.GetMajorStep(), nextMajor, plotArea.IsDate1904());
			}
			float step = (float)(unitWidth * CalculateDateDifference(baseUnit, current, previous, plotArea.IsDate1904()));
			if (canvas.IsReversed())
			{
				minorX -= step;
			}
			else
			{
				minorX += step;
			}
			if (drawMinor && minorX >= bounds.X && minorX <= bounds.X + bounds.Width)
			{
				PaintBands(context, canvas, isTopSide, minorX, axisY, bounds);
			}
			previous = current;
		}
		while (unitWidth > 0 && minorX >= bounds.X && minorX <= bounds.X + bounds.Width);
	}
}
