/*
 * Draws a vertical axis inside a rectangle: its line, its labels, its tick marks and any grouped
 * level columns beside it. LayoutNodes is the entry point. It splits the bounds height into equal
 * steps and, for each step, draws a label, then ticks through DrawPadding and LayoutHeaders. After
 * that loop, if level collections exist, it passes them to LayoutColumns. LayoutColumns stacks
 * rotated group captions and separator lines, and uses LayoutItems for one level of child
 * separators. The scale's ahxc value (1, 2 or 3) sets where labels go: left of the bounds, right
 * of the bounds, or beside position. The flipped flag swaps the side in the third case.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout
{

	internal static void LayoutNodes(RenderContext3 context, AxisScale2 scale, bool flipped, float position, Rectangle bounds, int count)
	{
		if (MathHelper3.rce(bounds))
		{
			return;
		}
		// When the label position is None, all drawing goes to LayoutLines, and none of the label,
		// tick or level logic below runs.
		if (scale.__n4e07408562bedb8b60ce05c1() == LabelPosition.None)
		{
			LayoutLines(context, scale, flipped, position, bounds);
			return;
		}
		scale.ahxs().__n5feceb66ffc86f38d952786c(position, (float)bounds.Y, position, (float)bounds.Bottom);
		ChartModel model = scale.ahxq();
		float labelX = 0f;
		float textX = 0f;
		float fontSize = scale.ahxw().__n5feceb66ffc86f38d952786c().Size;
		// This margin is the gap between the axis and the label text, and it is reused later for
		// level column spacing.
		float margin = pac(fontSize) + pad(fontSize) + scale.ahxw().tcl();
		float halfHeight = scale.ahww / 2f;
		TextAlignment alignment = TextAlignment.Right;
		float extent = 0f;
		if (scale.ahxw().__nef2d127de37b942baad06145() == 0)
		{
			extent = scale.ahww;
		}
		else if (Math.Abs(scale.ahxw().__nef2d127de37b942baad06145()) == 90)
		{
			extent = scale.ahwv;
		}
		// The choice between a centered and a side-aligned label depends on the label extent. The
		// extent is ahww at rotation 0 and ahwv at ±90; at any other angle it stays 0. For
		// example, with a font height of 10, an extent of 20 exceeds 15 and gives Center.
		if (extent > scale.ahxw().__n5feceb66ffc86f38d952786c().Height * 1.5f)
		{
			alignment = TextAlignment.Center;
		}
		// When ahxc is 0 both X values stay 0, but no label is drawn in that case, because the
		// label step below requires ahxc to be non-zero.
		if (scale.ahxc == 1)
		{
			labelX = bounds.X - scale.ahwy - margin;
			textX = bounds.X - margin;
		}
		else if (scale.ahxc == 2)
		{
			labelX = bounds.Right + margin;
			textX = bounds.Right + margin;
			alignment = TextAlignment.Left;
		}
		else if (scale.ahxc == 3)
		{
			if (flipped)
			{
				labelX = position + margin;
				textX = position + margin;
				alignment = TextAlignment.Left;
			}
			else
			{
				labelX = position - margin - scale.ahwy;
				textX = position - margin;
			}
		}
		// Centered categories give one division per item; otherwise items sit on division lines.
		// For example, a height of 200 with count 5 gives a step of 40 when centered and 50 when
		// not. A count of 1 is raised to one division so the step is never divided by zero.
		int divisions;
		if (scale.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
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
		double step = (double)bounds.Height / (double)divisions;
		TextStyle3 style = scale.ahxw();
		ArrayList levelLabels;
		ArrayList[] levels;
		if (scale.ahxr() != 0)
		{
			levelLabels = model.aggy().avls();
			levels = model.aggy().avlv();
		}
		else
		{
			levelLabels = model.aggy().avlq();
			levels = model.aggy().avlu();
		}
		bool useLevelLabels = style.__n4e07408562bedb8b60ce05c1() && levelLabels.Count > 0;
		for (int index = 0; index < count; index++)
		{
			// The extra half step moves labels between tick marks instead of onto them.
			double offset = (index + 1) * step;
			if (scale.__n5feceb66ffc86f38d952786c() || scale.ahxq().__n624b60c58c9d8bfb6ff1886c())
			{
				offset += step / 2d;
			}
			float tickY;
			float labelY;
			float textY;
			// Label i sits i steps from the starting edge, while tick i sits i+1 steps away. For
			// example, with Y 0, height 200, step 50 and a bottom-up axis, index 0 puts its label
			// at 200 and its tick at 150.
			if (scale.__n2c624232cdd221771294dfbb())
			{
				tickY = (float)(bounds.Y + (index + 1) * step);
				labelY = (float)(bounds.Y + offset - step);
				textY = (float)(bounds.Y + offset - step);
			}
			else
			{
				tickY = (float)(bounds.Y + bounds.Height - (index + 1) * step);
				labelY = (float)(bounds.Y + bounds.Height - offset + step);
				textY = (float)(bounds.Y + bounds.Height - offset + step);
			}
			// A label is drawn only at every n-th index, where n is the scale's interval value,
			// and only while ahxb has an entry for that index.
			if (scale.ahxc != 0 && index % scale.__n535fa30d7e25dd8a49f15367() == 0 && index < scale.ahxb.Count)
			{
				string text;
				Color color = style.__n6b86b273ff34fce19d6b804e();
				if (useLevelLabels)
				{
					// Indexes past the level label list fall back to empty text and a false flag.
					string levelText = index < levelLabels.Count ? ((ListItem)levelLabels[index]).__nd4735e3a265e16eee03f5971() : "";
					bool levelFlag = index < levelLabels.Count ? ((ListItem)levelLabels[index]).__n6b86b273ff34fce19d6b804e() : false;
					text = TextLayoutHelper.FormatValue(scale.ahxb[index], levelText, levelFlag);
					color = TextLayoutHelper.ResolveColor(scale.ahxb[index], levelText, color);
				}
				else
				{
					text = pad(scale, scale.ahxb[index]);
					color = TextLayoutHelper.ResolveColor(scale.ahxb[index], style.__nd4735e3a265e16eee03f5971(), color);
				}
				RectangleF labelRect = new RectangleF(labelX, labelY - halfHeight, scale.ahwy, scale.ahwx);
				// Rotations of 0 and 90 are drawn into the label rectangle. Any other angle,
				// including -90, goes through DrawRotatedText anchored at textX and textY.
				if (style.__nef2d127de37b942baad06145() == 0 || style.__nef2d127de37b942baad06145() == 90)
				{
					DrawText(context, Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
				}
				else
				{
					DrawRotatedText(context, text, new PointF(textX, textY), new SizeF(scale.ahwy, scale.ahwx), style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, scale.ahxk());
				}
			}
			// The loop's ticks start one step in, so the tick and header at the starting edge are
			// drawn here once.
			if (index == 0)
			{
				float firstTickY = scale.__n2c624232cdd221771294dfbb() ? bounds.Y : bounds.Bottom;
				if (firstTickY >= bounds.Y && firstTickY <= bounds.Y + bounds.Height)
				{
					DrawPadding(context, scale, flipped, position, firstTickY);
				}
				float firstHeaderY = firstTickY;
				if (scale.__n2c624232cdd221771294dfbb())
				{
					// The header mark is moved back by half a group. For example, step 50 and a
					// group of 2 move it 50 toward the start.
					firstHeaderY -= (float)(step * scale.__nb7a56873cd771f2c446d369b() / 2d);
				}
				else
				{
					firstHeaderY += (float)(step * scale.__nb7a56873cd771f2c446d369b() / 2d);
				}
				if (firstHeaderY >= bounds.Y && firstHeaderY <= bounds.Y + bounds.Height)
				{
					LayoutHeaders(context, scale, flipped, position, firstHeaderY, bounds);
				}
			}
			// Ticks and headers are drawn only after every full group of steps, and only if they
			// fall inside the bounds.
			if ((index + 1) % scale.__nb7a56873cd771f2c446d369b() == 0)
			{
				if (tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height)
				{
					DrawPadding(context, scale, flipped, position, tickY);
				}
				float headerY = tickY;
				if (scale.__n2c624232cdd221771294dfbb())
				{
					headerY -= (float)(step * scale.__nb7a56873cd771f2c446d369b() / 2d);
				}
				else
				{
					headerY += (float)(step * scale.__nb7a56873cd771f2c446d369b() / 2d);
				}
				if (headerY >= bounds.Y && headerY <= bounds.Y + bounds.Height)
				{
					LayoutHeaders(context, scale, flipped, position, headerY, bounds);
				}
			}
		}
		// Level columns need a non-empty level array, level labels and a labelled side.
		if (levels == null || levels.Length <= 0 || levelLabels.Count <= 0 || scale.ahxc == 0)
		{
			return;
		}
		// Room is reserved for one margin per level plus one. For example, 2 levels with a margin
		// of 6 give 18.
		float levelsWidth = margin * (levels.Length + 1);
		bool leftSide = false;
		float lineX = bounds.X;
		if (scale.ahxc == 1)
		{
			labelX = bounds.X - scale.ahwv - levelsWidth;
			leftSide = true;
		}
		else if (scale.ahxc == 2)
		{
			labelX = bounds.Right + levelsWidth + scale.ahwv;
			leftSide = false;
			lineX = bounds.Right;
		}
		else if (scale.ahxc == 3)
		{
			if (flipped)
			{
				labelX = position + levelsWidth + scale.ahwv;
				leftSide = false;
			}
			else
			{
				labelX = position - levelsWidth - scale.ahwv;
				leftSide = true;
			}
			lineX = position;
		}
		float levelY = scale.__n2c624232cdd221771294dfbb() ? bounds.Y : bounds.Bottom;
		LayoutColumns(context, levels, leftSide, scale, style, step, bounds, margin, lineX, labelX, levelY);
	}

	/// <summary>
	/// Every column restarts at the same starting Y. Its items are stacked along the axis, each
	/// span times step tall. After each column, columnX moves outward by the width of that column's
	/// last measured text plus the margin.
	/// </summary>
	private static void LayoutColumns(RenderContext3 context, ArrayList[] columns, bool leftSide, AxisScale2 scale, TextStyle3 style, double step, Rectangle bounds, float margin, float lineX, float columnX, float startY)
	{
		float originY = startY;
		for (int column = 0; column < columns.Length; column++)
		{
			Size textSize = new Size(0, 0);
			IList items = columns[column];
			for (int index = 0; index < items.Count; index++)
			{
				ListItem item = (ListItem)items[index];
				int span = pad((IValueHolder)item);
				float height = (float)(span * step);
				string text = TextLayoutHelper.FormatValue(item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
				// Text is measured rotated 90 degrees so its size matches what DrawText draws
				// below.
				textSize = TextMeasurer2.aemq(scale.ahxq().__n0b918943df0962bc7a1824c0(), text, 90, style.__n5feceb66ffc86f38d952786c(), new SizeF(bounds.Width, (float)bounds.Height), TextAlignment.Center, TextAlignment.Center);
				// On the left side the text starts at columnX; on the right side it ends at
				// columnX.
				float textX = leftSide ? columnX : columnX - textSize.Width;
				float textY;
				if (scale.__n2c624232cdd221771294dfbb())
				{
					// The text is centered within the item's span, which grows downward or upward
					// depending on axis direction.
					textY = startY + height / 2f - textSize.Height / 2;
				}
				else
				{
					textY = startY - height / 2f - textSize.Height / 2;
				}
				RectangleF textRect = new RectangleF(textX, textY, (float)textSize.Width, (float)textSize.Height);
				DrawText(context, Rectangle.Round(textRect), text, 90, style.__n5feceb66ffc86f38d952786c(), style.__n6b86b273ff34fce19d6b804e(), TextAlignment.Center, TextAlignment.Bottom);
				scale.ahxs().__n5feceb66ffc86f38d952786c(lineX, startY, columnX, startY);
				if (scale.__n3fdba35f04dc8c462986c992() != FillKind3.None && item.__nef2d127de37b942baad06145() != null)
				{
					// Child separators reach one text width plus margin past the column, on its
					// outward side.
					float childX = leftSide ? columnX + (margin + textSize.Width) : columnX - (margin + textSize.Width);
					LayoutItems(context, item.__nef2d127de37b942baad06145(), lineX, childX, startY, scale, step);
				}
				if (scale.__n2c624232cdd221771294dfbb())
				{
					startY += height;
				}
				else
				{
					startY -= height;
				}
			}
			scale.ahxs().__n5feceb66ffc86f38d952786c(lineX, startY, columnX, startY);
			startY = originY;
			columnX = leftSide ? columnX + textSize.Width + margin : columnX - textSize.Width - margin;
		}
	}

	/// <summary>
	/// Draws only separator lines, from lineX to endX, at the far end of each child item. Each line
	/// is placed by adding that item's span times step to the running Y.
	/// </summary>
	private static void LayoutItems(RenderContext3 context, IItemList items, float lineX, float endX, float startY, AxisScale2 scale, double step)
	{
		float y = startY;
		for (int index = 0; index < items.Count; index++)
		{
			ListItem item = (ListItem)(object)items.__n5feceb66ffc86f38d952786c(index);
			int span = pad((IValueHolder)item);
			float height = (float)(span * step);
			if (scale.__n2c624232cdd221771294dfbb())
			{
				y += height;
			}
			else
			{
				y -= height;
			}
			scale.ahxs().__n5feceb66ffc86f38d952786c(lineX, y, endX, y);
		}
	}

	/// <summary>
	/// Chooses which sides of position get a short horizontal tick at y. Cross draws both sides.
	/// Inside draws right, or left when flipped; Outside does the opposite. A set ahxe on the owner
	/// from GetRootOwner reverses either choice, and any other fill kind draws nothing.
	/// </summary>
	private static void LayoutHeaders(RenderContext3 context, AxisScale2 scale, bool flipped, float position, float y, Rectangle bounds)
	{
		AxisScale2 owner = GetRootOwner(scale);
		bool drawRight = false;
		bool drawLeft = false;
		switch (scale.__n4523540f1504cd17100c4835())
		{
			case FillKind3.Cross:
				drawRight = true;
				drawLeft = true;
				break;
			case FillKind3.Inside:
				drawRight = true;
				if (flipped)
				{
					drawRight = false;
					drawLeft = true;
				}
				if (owner.ahxe)
				{
					if (flipped)
					{
						drawRight = true;
						drawLeft = false;
					}
					else
					{
						drawRight = false;
						drawLeft = true;
					}
				}
				break;
			case FillKind3.Outside:
				drawLeft = true;
				if (flipped)
				{
					drawLeft = false;
					drawRight = true;
				}
				if (owner.ahxe)
				{
					if (flipped)
					{
						drawRight = false;
						drawLeft = true;
					}
					else
					{
						drawRight = true;
						drawLeft = false;
					}
				}
				break;
		}
		float length = pad(scale.ahxw().__n5feceb66ffc86f38d952786c().Size);
		if (drawRight)
		{
			scale.ahxs().__n5feceb66ffc86f38d952786c(position, y, position + length, y);
		}
		if (drawLeft)
		{
			scale.ahxs().__n5feceb66ffc86f38d952786c(position - length, y, position, y);
		}
	}
}
