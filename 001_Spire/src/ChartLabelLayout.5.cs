/*
 * Lays out a horizontal category axis: it adds the axis line to the axis path, places and draws
 * each category label, and adds tick separators and group border ticks. MeasureRows does the
 * layout, first choosing a label baseline from the axis position and the plain or multi-level
 * label source. It then divides the plot width into equal category units that drive every x
 * coordinate. PaintRowBorders is the helper that adds the short vertical tick segments for group
 * boundaries to the same path.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout
{
	private static void PaintRowBorders(RenderContext3 A_0, AxisScale2 A_1, bool A_2, float A_3, float A_4, Rectangle A_5)
	{
		// The reversal test uses the root owner's orientation, not A_1's own.
		AxisScale2 owner = ChartLabelLayout.GetRootOwner(A_1);
		bool drawBefore = false;
		bool drawAfter = false;
		// A_2 says which side of the axis line the labels are on. Cross draws on both sides,
		// Inside draws on the side away from A_2, and Outside draws on the A_2 side. A reversed
		// owner swaps the sides for Inside and Outside.
		switch (A_1.GetTickMark())
		{
		case FillKind3.Cross:
			drawBefore = true;
			drawAfter = true;
			break;
		case FillKind3.Inside:
			drawBefore = !A_2;
			drawAfter = A_2;
			if (owner.IsReversed())
			{
				drawBefore = A_2;
				drawAfter = !A_2;
			}
			break;
		case FillKind3.Outside:
			drawBefore = A_2;
			drawAfter = !A_2;
			if (owner.IsReversed())
			{
				drawBefore = !A_2;
				drawAfter = A_2;
			}
			break;
		}
		// Tick length scales with the label font size, so larger text gets longer ticks.
		float length = ChartLabelLayout.GetTickLength(A_1.GetTextStyle().GetFont().Size);
		if (drawBefore)
		{
			A_1.GetPath().AddLine(A_3, A_4 - length, A_3, A_4);
		}
		if (drawAfter)
		{
			A_1.GetPath().AddLine(A_3, A_4, A_3, A_4 + length);
		}
	}

	private static void MeasureRows(RenderContext3 A_0, AxisScale2 A_1, bool A_2, float A_3, Rectangle A_4)
	{
		ArrayList categories = A_1.Categories;
		ChartModel chart = A_1.GetChart();
		A_1.GetPath().AddLine((float)A_4.X, A_3, (float)A_4.Right, A_3);
		float labelTop = 0f;
		float gap = A_1.GetTextStyle().GetSpacing();
		// Position 0 means no labels are drawn, so the extra gap and the label top (left at 0) do
		// not matter then.
		if (A_1.Position != 0)
		{
			gap += ChartLabelLayout.GetLabelGap(A_1.GetTextStyle().GetFont().Size);
		}
		float textTop = 0f;
		if (A_1.Position == 1)
		{
			// Position 1 puts labels below the rectangle, 2 above it, and 3 beside the axis line
			// at A_3, above it when A_2 is set.
			labelTop = A_4.Bottom + gap;
			textTop = A_4.Bottom + gap;
		}
		else if (A_1.Position == 2)
		{
			labelTop = A_4.Y - gap - A_1.LabelHeight;
			textTop = A_4.Y - gap;
		}
		else if (A_1.Position == 3)
		{
			if (A_2)
			{
				labelTop = A_3 - gap - A_1.LabelHeight;
				textTop = A_3 - gap;
			}
			else
			{
				labelTop = A_3 + gap;
				textTop = A_3 + gap;
			}
		}

		TextStyle3 style = A_1.GetTextStyle();
		ArrayList labels;
		ArrayList[] levels;
		if ((int)A_1.GetAxisGroup() != 0)
		{
			labels = chart.GetMultiLevelData().GetSecondaryLabels();
			levels = chart.GetMultiLevelData().GetSecondaryLevels();
		}
		else
		{
			labels = chart.GetMultiLevelData().GetPrimaryLabels();
			levels = chart.GetMultiLevelData().GetPrimaryLevels();
		}
		bool useLabels = false;
		// The multi-level label list is used only when it has entries, so an empty list falls back
		// to plain category formatting.
		if (style.IsMultiLevel() && labels.Count > 0)
		{
			useLabels = true;
		}
		if (levels != null && levels.Length > 0 && labels.Count > 0)
		{
			useLabels = true;
		}

		int count;
		int first = (int)A_1.GetFirstIndex();
		int last = (int)A_1.GetLastIndex();
		PairedIndex tickMark = A_1.GetTickMark();
		// With an offset, one extra unit is reserved so that the categories sit between the edges.
		// Otherwise count is forced to at least 1 so that the division below cannot be by zero.
		if (chart.GetLayout().HasOffset() || chart.IsCategoryOffset())
		{
			count = ChartLabelLayout.CountCategories(tickMark, first, last, chart.GetData()) + 1;
		}
		else
		{
			count = ChartLabelLayout.CountCategories(tickMark, first, last, chart.GetData());
			if (count == 0)
			{
				count = 1;
			}
		}

		// For example, a width of 300 with count 6 gives units of 50.
		double unit = (double)A_4.Width / (double)count;
		bool reversed = A_1.IsReversedOrder();
		float step = 0f;
		float labelX = 0f;
		float textX = 0f;
		float tickX = reversed ? (float)(A_4.X + A_4.Width) : (float)A_4.X;
		SizeF labelSize = new SizeF(A_1.LabelWidth, A_1.LabelHeight);
		Color color = default(Color);

		for (int index = 0; index < categories.Count; index++)
		{
			int category = Convert.ToInt32(categories[index]);
			int span = ChartLabelLayout.CountCategories(tickMark, category, last, chart.GetData());
			// The label x comes from the span to the last category. For example, a span of 2 with
			// unit 50 gives offset 100, and 125 when centered.
			float offset = (float)(unit * span);
			// tickX builds up from the start edge by the width of the group that ends at this
			// category.
			step = (float)(unit * ChartLabelLayout.CountCategories(tickMark, ChartLabelLayout.ResolveIndex(A_1.GetTickMark(), A_1.GetPrimaryIndex(), (int)A_1.GetPrimaryLevel(), category, chart.GetData()), category, chart.GetData()));
			if (A_1.IsCentered() || chart.IsCategoryOffset())
			{
				offset += (float)(unit / 2.0);
			}
			if (!reversed)
			{
				labelX = A_4.X + offset;
				textX = labelX;
				tickX += step;
			}
			else
			{
				labelX = A_4.X + A_4.Width - offset;
				textX = labelX;
				tickX -= step;
			}

			if (A_1.Position != 0 && index % A_1.GetTickLabelSkip() == 0)
			{
				string text;
				color = style.GetColor();
				if (useLabels)
				{
					// If a label has no matching list entry, an empty format and no source link
					// are used.
					string format = index < labels.Count ? ((ListItem)labels[index]).GetFormatCode() : "";
					bool linked = index < labels.Count && ((ListItem)labels[index]).IsSourceLinked();
					text = TextLayoutHelper.FormatValue(categories[index], format, linked);
					color = TextLayoutHelper.ResolveColor(categories[index], format, color);
				}
				else
				{
					text = ChartLabelLayout.FormatCategory(A_1, categories[index]);
					color = TextLayoutHelper.ResolveColor(categories[index], style.GetNumberFormat(), color);
				}

				float height = A_1.LabelHeight;
				Size measured = TextMeasurer2.MeasureText(A_0, text, style.GetRotation(), style.GetFont(), labelSize, TextAlignment.Center, TextAlignment.Center);
				// The box height shrinks to the measured text height when that is smaller, never
				// larger.
				if (measured.Height < A_1.LabelHeight)
				{
					height = measured.Height;
				}
				RectangleF bounds = new RectangleF(labelX - A_1.LabelWidth / 2f, labelTop, A_1.LabelWidth, height);
				int rotation = style.GetRotation();
				// Right-angle rotations draw inside a rounded rectangle. Other angles are drawn
				// around the anchor point (textX, textTop).
				if (rotation == 0 || rotation == 90 || rotation == -90)
				{
					ChartLabelLayout.DrawTextRotated(A_0, Rectangle.Round(bounds), text, style.GetRotation(), style.GetFont(), color, TextAlignment.Center, TextAlignment.Center);
				}
				else
				{
					ChartLabelLayout.DrawRotatedText(A_0, text, new PointF(textX, textTop), new SizeF(A_1.LabelWidth, height), style.GetRotation(), style.GetFont(), color, A_1.GetLabelFormat());
				}
			}

			// Separators outside the rectangle's horizontal span are skipped.
			if (index % A_1.GetTickMarkSkip() == 0 && tickX >= A_4.X && tickX <= A_4.X + A_4.Width)
			{
				ChartLabelLayout.DrawSeparator(A_0, A_1, A_2, tickX, A_3, A_4);
			}
		}

		float position = reversed ? (float)(A_4.X + A_4.Width) : (float)A_4.X;
		int current = last;
		int row = ChartLabelLayout.ResolveIndex(A_1.GetTickMark(), A_1.GetPrimaryIndex(), (int)A_1.GetPrimaryLevel(), last, chart.GetData());
		// This walks the groups back from the last category, moving position by each group's
		// width. When the secondary index meets the current row, the row boundary is absorbed and
		// no border is drawn there.
		while (true)
		{
			bool drawBorder = true;
			int next = ChartLabelLayout.ResolveIndex(A_1.GetTickMark(), A_1.GetSecondaryIndex(), (int)A_1.GetSecondaryLevel(), current, chart.GetData());
			if (next == row)
			{
				drawBorder = false;
				row = ChartLabelLayout.ResolveIndex(A_1.GetTickMark(), A_1.GetPrimaryIndex(), (int)A_1.GetPrimaryLevel(), row, chart.GetData());
			}
			if (next >= row)
			{
				row = ChartLabelLayout.ResolveIndex(A_1.GetTickMark(), A_1.GetPrimaryIndex(), (int)A_1.GetPrimaryLevel(), row, chart.GetData());
			}
			float width = (float)(unit * ChartLabelLayout.CountCategories(tickMark, next, current, chart.GetData()));
			if (reversed)
			{
				position -= width;
			}
			else
			{
				position += width;
			}
			if (drawBorder && position >= A_4.X && position <= A_4.X + A_4.Width)
			{
				ChartLabelLayout.PaintRowBorders(A_0, A_1, A_2, position, A_3, A_4);
			}
			current = next;
			// The walk stops once position leaves the rectangle horizontally.
			if (!(position >= A_4.X) || !(position <= A_4.X + A_4.Width))
			{
				break;
			}
		}
	}
}
