/*
 * Draws a horizontal category axis: the axis line, one label per category, major and minor tick
 * marks, and, when category levels exist, multi-level labels through LayoutColumns. Vertical axes
 * are handed off to RenderSeries. DrawAxisLabels splits the bounds width into equal steps and
 * walks the categories once. For each category it places a label and may call DrawTickMarks and
 * DrawGridMarks. Those two helpers decide which side of the axis line a major or minor tick goes
 * on.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
	internal static void DrawAxisLabels(RenderContext3 context, AxisScale axis, bool isAbove, float axisY, Rectangle bounds, int categoryCount, bool wrapText)
	{
		float labelY = 0f;
		TextAlignment alignment = TextAlignment.Near;
		float offset = 0f;
		float textY = 0f;
		// Nothing is drawn for empty bounds, not even the axis line.
		if (MathUtil2.IsEmpty(bounds))
		{
			return;
		}
		if (axis.GetDirection() == Direction.Vertical)
		{
			RenderSeries(context, axis, isAbove, axisY, bounds);
			return;
		}
		LineDrawer.DrawLine(context, bounds.X, axisY, bounds.Right, axisY, axis.GetLineFormat());
		labelY = 0f;
		alignment = TextAlignment.Auto;
		offset = axis.GetTextStyle().GetOffset();
		// LabelPosition 0 suppresses all labels. Any other value pushes the labels out past both
		// tick lengths so they clear the ticks.
		if (axis.LabelPosition != 0)
		{
			offset += axis.GetMajorTickLength() + axis.GetMinorTickLength();
		}
		textY = 0f;
		// Position 1 places labels below the bounds and 2 above them. Position 3 places them
		// beside the axis line, on the side given by isAbove. Labels placed above switch alignment
		// to Near.
		if (axis.LabelPosition == 1)
		{
			labelY = bounds.Bottom + offset;
			textY = bounds.Bottom + offset;
		}
		else if (axis.LabelPosition == 2)
		{
			alignment = TextAlignment.Near;
			// labelY is the top of the label box, so LabelHeight is subtracted to end the box
			// offset above the top edge. textY stays as the anchor point used for angled text.
			labelY = bounds.Y - offset - axis.LabelHeight;
			textY = bounds.Y - offset;
		}
		else if (axis.LabelPosition == 3)
		{
			if (isAbove)
			{
				labelY = axisY - offset - axis.LabelHeight;
				textY = axisY - offset;
				alignment = TextAlignment.Near;
			}
			else
			{
				labelY = axisY + offset;
				textY = axisY + offset;
			}
		}
		ChartData2 data = axis.GetChartData();
		data.GetCategories();
		TextStyle style = axis.GetTextStyle();
		ArrayList items;
		ArrayList[] levels;
		// A nonzero source kind reads the secondary category lists instead of the primary ones.
		if (axis.GetSourceKind() != 0)
		{
			items = data.GetCategories().GetSecondaryItems();
			levels = data.GetCategories().GetSecondaryLevels();
		}
		else
		{
			items = data.GetCategories().GetItems();
			levels = data.GetCategories().GetLevels();
		}
		// When true, label text comes from the category items rather than from formatting the axis
		// values directly.
		bool useItems = false;
		if (style.ShowMultiLevel() && items.Count > 0)
		{
			useItems = true;
		}
		if (levels != null && levels.Length > 0 && items.Count > 0)
		{
			useItems = true;
		}
		int divisions = 0;
		int count = categoryCount;
		if (axis.UseCategoryCount)
		{
			count = (int)axis.GetCategoryCount();
		}
		// Example with count 4 and width 400. If aligned or cross-between, there are 4 divisions
		// and step is 100. Otherwise there are 3 divisions, step is about 133.3, and labels sit on
		// the division points. A count of 1 would give 0 divisions, so it is forced to 1 to avoid
		// dividing by zero.
		if (axis.IsCategoryAligned() || data.IsCrossBetween())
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
		SizeF labelSize = new SizeF(axis.LabelWidth, axis.LabelHeight);
		float lastMajorX = -1f;
		float lastMinorX = -1f;
		for (int index = 0; index < count; index++)
		{
			// With step 100 and aligned categories, index 0 gives labelOffset 100, tickX X+100,
			// labelX X and centerX X+50. In the unaligned case with step 133.3, labelOffset
			// becomes 66.7 and centerX becomes X, so the label centers on the tick point.
			double labelOffset = (index + 1) * step;
			if (!axis.IsCategoryAligned() && !axis.GetChartData().IsCrossBetween())
			{
				labelOffset -= step / 2d;
			}
			float tickX;
			float labelX;
			float centerX;
			// Reversed axes mirror every position from the right edge.
			if (axis.IsReversed())
			{
				tickX = (float)(bounds.X + bounds.Width - (index + 1) * step);
				labelX = (float)(bounds.X + bounds.Width - labelOffset);
				centerX = (float)(bounds.X + bounds.Width - labelOffset + step / 2d);
			}
			else
			{
				tickX = (float)(bounds.X + (index + 1) * step);
				labelX = (float)(bounds.X + labelOffset - step);
				centerX = (float)(bounds.X + labelOffset - step / 2d);
			}
			// A label is drawn only every GetLabelInterval categories and only while a value
			// exists at that index.
			if (axis.LabelPosition != 0 && index % axis.GetLabelInterval() == 0 && index < axis.Values.Count)
			{
				string text = "";
				Color color = style.GetColor();
				if (useItems)
				{
					// An item list shorter than the index yields empty text that is not
					// source-linked.
					string itemText = index < items.Count ? ((LabelItem)items[index]).GetText() : "";
					bool sourceLinked = index < items.Count ? ((LabelItem)items[index]).IsSourceLinked() : false;
					text = TextFormatter.ApplyFormat(axis.GetChartData().GetNumberFormat(), axis.Values[index], itemText, sourceLinked);
					color = TextFormatter.ApplyFormat(axis.Values[index], itemText, color);
				}
				else
				{
					text = FormatCellValue(axis, axis.Values[index]);
					color = TextFormatter.ApplyFormat(axis.Values[index], style.GetNumberFormat(), color);
				}
				float labelHeight = axis.LabelHeight;
				Size measured = TextMeasurer.MeasureText(context, text, style.GetRotation(), style.GetFont(), labelSize, TextAlignment.Center, TextAlignment.Center);
				// The label box shrinks to the measured text height when that is smaller, but
				// never grows beyond LabelHeight.
				if (measured.Height < axis.LabelHeight)
				{
					labelHeight = measured.Height;
				}
				RectangleF labelRect = new RectangleF((float)(labelX + step / 2d - axis.LabelWidth / 2f), labelY, axis.LabelWidth, labelHeight);
				// Rotations of 0 and ±90 are drawn into a centered box. 255 draws stacked text.
				// Any other angle is drawn as truncated text anchored at centerX and textY, using
				// the axis overflow mode.
				if (style.GetRotation() == 0 || style.GetRotation() == 90 || style.GetRotation() == -90)
				{
					TextAlignment horizontal = TextAlignment.Center;
					TextAlignment vertical = TextAlignment.Center;
					if (style.GetRotation() == 90 || style.GetRotation() == -90)
					{
						Size rotatedSize = TextMeasurer.MeasureText(context, text, style.GetRotation(), style.GetFont(), labelRect.Size, horizontal, vertical);
						SizeF textSize = TextMeasurer.MeasureTextSize(context, text, style.GetFont(), new SizeF(labelRect.Height, labelRect.Width));
						// For ±90 degrees, the box is rebuilt from the rotated size. It is then
						// raised by half the gap between the rotated height and the unrotated text
						// width, so the text begins at labelY.
						RectangleF rotatedRect = new RectangleF((float)(labelX + step / 2d - rotatedSize.Width / 2), labelY, (float)rotatedSize.Width, (float)rotatedSize.Height);
						rotatedRect.Y -= (rotatedSize.Height - textSize.Width) / 2f;
						DrawAlignedText(context, Rectangle.Round(rotatedRect), text, style.GetRotation(), style.GetFont(), color, horizontal, vertical);
					}
					else
					{
						DrawAlignedText(context, Rectangle.Round(labelRect), text, style.GetRotation(), style.GetFont(), color, horizontal, vertical);
					}
				}
				else if (style.GetRotation() == 255)
				{
					TextMeasurer.DrawStackedText(context, text, style.GetFont(), color, centerX, labelY, axis.LabelWidth, axis.LabelHeight);
				}
				else
				{
					DrawTruncatedText(context, text, new PointF(centerX, textY), new SizeF(axis.LabelWidth, labelHeight), style.GetRotation(), style.GetFont(), color, axis.GetOverflowMode());
				}
			}
			// On the first category, a major tick is drawn at the start edge, the right edge when
			// reversed. A minor tick is drawn half a tick spacing beyond that edge, but only if it
			// lies strictly inside the bounds.
			if (index == 0)
			{
				float startX;
				if (axis.IsReversed())
				{
					startX = bounds.Right;
				}
				else
				{
					startX = bounds.X;
				}
				if (startX >= bounds.X && startX <= bounds.X + bounds.Width)
				{
					DrawTickMarks(context, axis, isAbove, startX, axisY, bounds);
				}
				float startMinorX = startX;
				if (axis.IsReversed())
				{
					startMinorX += (float)(step * axis.GetTickSpacing() / 2d);
				}
				else
				{
					startMinorX -= (float)(step * axis.GetTickSpacing() / 2d);
				}
				if (startMinorX > bounds.X && startMinorX < bounds.X + bounds.Width)
				{
					DrawGridMarks(context, axis, isAbove, startMinorX, axisY, bounds);
				}
			}
			// Ticks fall every GetTickSpacing categories. With spacing 2 and step 100, indexes 1
			// and 3 put major ticks at X+200 and X+400 and minor ticks at X+100 and X+300.
			if ((index + 1) % axis.GetTickSpacing() == 0)
			{
				// A major tick within half the axis stroke width of the previous major tick is
				// skipped, so coincident ticks are not drawn twice.
				if (tickX >= bounds.X && tickX <= bounds.X + bounds.Width && Math.Abs(lastMajorX - tickX) > (float)axis.GetLineFormat().GetStroke().GetWidth() / 2f)
				{
					DrawTickMarks(context, axis, isAbove, tickX, axisY, bounds);
					lastMajorX = tickX;
				}
				float minorX = tickX;
				if (axis.IsReversed())
				{
					minorX += (float)(step * axis.GetTickSpacing() / 2d);
				}
				else
				{
					minorX -= (float)(step * axis.GetTickSpacing() / 2d);
				}
				if (minorX > bounds.X && minorX < bounds.X + bounds.Width && Math.Abs(lastMinorX - minorX) > (float)axis.GetLineFormat().GetStroke().GetWidth() / 2f)
				{
					DrawGridMarks(context, axis, isAbove, minorX, axisY, bounds);
					lastMinorX = minorX;
				}
			}
		}
		// Multi-level labels need levels, items and visible labels.
		if (levels == null || levels.Length <= 0 || items.Count <= 0 || axis.LabelPosition == 0)
		{
			return;
		}
		// Example: 2 levels with offset 5 reserve (2+1)*5 = 15 units.
		float levelsHeight = (levels.Length + 1) * offset;
		IList firstLevel = levels[0];
		// The first item of the first level is formatted and measured. For position 3, its height
		// is taken back out of the level start.
		LabelItem firstItem = (LabelItem)firstLevel[0];
		string firstText = TextFormatter.ApplyFormat(axis.GetChartData().GetNumberFormat(), firstItem.GetValue(), firstItem.GetText(), firstItem.IsSourceLinked());
		Size firstSize = TextMeasurer.MeasureText(axis.GetChartData().GetRenderContext(), firstText, 0, style.GetFont(), new SizeF(bounds.Size.Width, bounds.Size.Height), TextAlignment.Center, TextAlignment.Center);
		float levelTop = 0f;
		bool levelsAbove = true;
		if (axis.LabelPosition == 1)
		{
			labelY = bounds.Bottom + levelsHeight + axis.LabelSpacing;
			levelTop = bounds.Bottom;
			levelsAbove = false;
		}
		else if (axis.LabelPosition == 2)
		{
			labelY = bounds.Y - levelsHeight - axis.LabelSpacing;
			levelTop = bounds.Y;
			levelsAbove = true;
		}
		else if (axis.LabelPosition == 3)
		{
			if (isAbove)
			{
				labelY = axisY - levelsHeight - axis.LabelSpacing + firstSize.Height;
				levelsAbove = true;
			}
			else
			{
				labelY = axisY + levelsHeight + axis.LabelSpacing - firstSize.Height;
				levelsAbove = false;
			}
			levelTop = axisY;
		}
		float levelStartX;
		if (axis.IsReversed())
		{
			levelStartX = bounds.Right;
		}
		else
		{
			levelStartX = bounds.X;
		}
		// LayoutColumns draws the levels from the same start edge the ticks used.
		LayoutColumns(context, levels, levelStartX, labelY, offset, levelsAbove, axis, step, style, alignment, levelTop, bounds, wrapText);
	}

	/// <summary>
	/// Draws one major tick at x. The upper part runs from y minus the tick length up to y, and the
	/// lower part runs from y down to y plus the length. Cross draws both parts. Inside draws the
	/// upper part unless isAbove, and Outside draws the lower part unless isAbove. When the axis
	/// from GetChildNode is IsOpposite, both choices swap sides. None, and any other value, draws
	/// nothing.
	/// </summary>
	private static void DrawTickMarks(RenderContext3 context, AxisScale axis, bool isAbove, float x, float y, Rectangle bounds)
	{
		AxisScale crossAxis = GetChildNode(axis);
		bool drawUpper = false;
		bool drawLower = false;
		switch (axis.GetMajorTickMark())
		{
		case EdgeKind.Cross:
			drawUpper = true;
			drawLower = true;
			break;
		case EdgeKind.Inside:
			drawUpper = true;
			if (isAbove)
			{
				drawUpper = false;
				drawLower = true;
			}
			if (crossAxis.IsOpposite)
			{
				if (isAbove)
				{
					drawUpper = true;
					drawLower = false;
				}
				else
				{
					drawUpper = false;
					drawLower = true;
				}
			}
			break;
		case EdgeKind.None:
			break;
		case EdgeKind.Outside:
			drawLower = true;
			if (isAbove)
			{
				drawLower = false;
				drawUpper = true;
			}
			if (crossAxis.IsOpposite)
			{
				if (isAbove)
				{
					drawUpper = false;
					drawLower = true;
				}
				else
				{
					drawUpper = true;
					drawLower = false;
				}
			}
			break;
		default:
			break;
		}
		if (drawUpper)
		{
			LineDrawer.DrawLine(context, x, y - axis.GetMajorTickLength(), x, y, axis.GetLineFormat());
		}
		if (drawLower)
		{
			LineDrawer.DrawLine(context, x, y, x, y + axis.GetMajorTickLength(), axis.GetLineFormat());
		}
	}

	/// <summary>
	/// Mirrors DrawTickMarks exactly, but for minor ticks: it reads the minor tick mark kind and
	/// uses the minor tick length.
	/// </summary>
	private static void DrawGridMarks(RenderContext3 context, AxisScale axis, bool isAbove, float x, float y, Rectangle bounds)
	{
		AxisScale crossAxis = GetChildNode(axis);
		bool drawUpper = false;
		bool drawLower = false;
		switch (axis.GetMinorTickMark())
		{
		case EdgeKind.Cross:
			drawUpper = true;
			drawLower = true;
			break;
		case EdgeKind.Inside:
			drawUpper = true;
			if (isAbove)
			{
				drawUpper = false;
				drawLower = true;
			}
			if (crossAxis.IsOpposite)
			{
				if (isAbove)
				{
					drawUpper = true;
					drawLower = false;
				}
				else
				{
					drawUpper = false;
					drawLower = true;
				}
			}
			break;
		case EdgeKind.None:
			break;
		case EdgeKind.Outside:
			drawLower = true;
			if (isAbove)
			{
				drawLower = false;
				drawUpper = true;
			}
			if (crossAxis.IsOpposite)
			{
				if (isAbove)
				{
					drawUpper = false;
					drawLower = true;
				}
				else
				{
					drawUpper = true;
					drawLower = false;
				}
			}
			break;
		default:
			break;
		}
		if (drawUpper)
		{
			LineDrawer.DrawLine(context, x, y - axis.GetMinorTickLength(), x, y, axis.GetLineFormat());
		}
		if (drawLower)
		{
			LineDrawer.DrawLine(context, x, y, x, y + axis.GetMinorTickLength(), axis.GetLineFormat());
		}
	}
}
