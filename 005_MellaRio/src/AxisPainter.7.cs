/*
 * Draws one axis's labels, tick strokes and group captions. Horizontal axes are handed to
 * PaintColumn. Otherwise DrawRowLabels draws the axis line and splits the bounds height into equal
 * slots. It places a text label per slot and draws strokes at interval boundaries through
 * DrawUnderline and DrawLabelBlock. It then hands grouped items to DrawLabelGroups, which draws
 * rotated captions in columns beyond the labels, with DrawLabelList adding separator lines for
 * nested items.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisPainter
{
	internal static void DrawRowLabels(RenderContext3 context, AxisRange axis, bool mirrored, float axisPosition, Rectangle bounds, int labelCount)
	{
		// When MathUtil.adhg reports on the bounds, nothing is drawn, not even the axis line.
		if (MathUtil.adhg(bounds))
		{
			return;
		}
		if (axis.__n4e07408562bedb8b60ce05c1() == Direction.Horizontal)
		{
			PaintColumn(context, axis, mirrored, axisPosition, bounds);
			return;
		}
		axis.apyk().__n5feceb66ffc86f38d952786c(axisPosition, (float)bounds.Y, axisPosition, (float)bounds.Bottom);
		TextMetrics metrics = axis.apyi();
		float labelX = 0f;
		float anchorX = 0f;
		// This sum is the gap between the axis and the label column; it also sets the spacing
		// between group columns further down.
		float offset = axis.apyt() + axis.apyu() + axis.apyn().aaar();
		float halfLabelHeight = axis.apxi / 2f;
		TextAlignment alignment = TextAlignment.Right;
		float labelExtent = 0f;
		// Only rotations of 0 and ±90 set an extent; other angles leave 0, so the default
		// alignment is kept.
		if (axis.apyn().__nef2d127de37b942baad06145() == 0)
		{
			labelExtent = axis.apxi;
		}
		else if (Math.Abs(axis.apyn().__nef2d127de37b942baad06145()) == 90)
		{
			labelExtent = axis.apxh;
		}
		// Example: with a Height of 10, an extent of 16 exceeds 15, so labels are centred instead
		// of right-aligned.
		if (labelExtent > axis.apyn().__n5feceb66ffc86f38d952786c().Height * 1.5f)
		{
			alignment = TextAlignment.Center;
		}
		// apxo selects placement: 1 is left of the bounds, 2 is right of them and left-aligned,
		// and 3 is beside axisPosition on the side given by mirrored. Any other value leaves the
		// positions at 0, and for 0 the label and group drawing is skipped later.
		if (axis.apxo == 1)
		{
			labelX = bounds.X - axis.apxk - offset;
			anchorX = bounds.X - offset;
		}
		else if (axis.apxo == 2)
		{
			labelX = bounds.Right + offset;
			anchorX = bounds.Right + offset;
			alignment = TextAlignment.Left;
		}
		else if (axis.apxo == 3)
		{
			if (mirrored)
			{
				labelX = axisPosition + offset;
				anchorX = axisPosition + offset;
				alignment = TextAlignment.Left;
			}
			else
			{
				labelX = axisPosition - offset - axis.apxk;
				anchorX = axisPosition - offset;
			}
		}
		// With either flag set, each label sits in the middle of its own slot; otherwise labels
		// sit on slot boundaries, so there is one slot fewer. The clamp keeps a single label from
		// dividing by zero. Example: height 100 and 5 labels give slots of 20 or 25.
		int slotCount = 0;
		if (axis.__n5feceb66ffc86f38d952786c() || metrics.__ne29c9c180c6279b0b02abd6a())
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
		LabelStyle style = axis.apyn();
		ArrayList items;
		ArrayList[] groups;
		if (axis.apyj() != 0)
		{
			items = metrics.ajms().oaz();
			groups = metrics.ajms().obc();
		}
		else
		{
			items = metrics.ajms().oax();
			groups = metrics.ajms().obb();
		}
		bool useItemText = false;
		if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
		{
			useItemText = true;
		}
		for (int index = 0; index < labelCount; index++)
		{
			// Without reversal, labelY works out to bottom minus index times slotHeight (index 0
			// at the bottom edge), shifted by half a slot when centred. tickY is always the far
			// edge of the current slot.
			double slotEnd = (index + 1) * slotHeight;
			if (axis.__n5feceb66ffc86f38d952786c() || axis.apyi().__ne29c9c180c6279b0b02abd6a())
			{
				slotEnd += slotHeight / 2d;
			}
			float tickY;
			float labelY;
			if (axis.__n73475cb40a568e8da8a045ce())
			{
				tickY = (float)(bounds.Y + (index + 1) * slotHeight);
				labelY = (float)(bounds.Y + slotEnd - slotHeight);
			}
			else
			{
				tickY = (float)(bounds.Y + bounds.Height - (index + 1) * slotHeight);
				labelY = (float)(bounds.Y + bounds.Height - slotEnd + slotHeight);
			}
			// Example: a step of 2 labels indices 0, 2, 4, and so on, and only while apxn has an
			// entry for that index.
			if (axis.apxo != 0 && index % axis.__n535fa30d7e25dd8a49f15367() == 0 && index < axis.apxn.Count)
			{
				string text = "";
				Color color = style.__n6b86b273ff34fce19d6b804e();
				// Item text and flag come from the entry at the same index, falling back to empty
				// text and false when items is shorter than the labels.
				if (useItemText)
				{
					string itemText = "";
					bool itemFlag = false;
					if (index < items.Count)
					{
						itemText = ((LabelItem2)items[index]).__nd4735e3a265e16eee03f5971();
					}
					if (index < items.Count)
					{
						itemFlag = ((LabelItem2)items[index]).__n6b86b273ff34fce19d6b804e();
					}
					text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), axis.apxn[index], itemText, itemFlag);
					color = TextFormatter2.wtg(axis.apxn[index], itemText, color);
				}
				else
				{
					text = FormatCellText(axis, axis.apxn[index]);
					color = TextFormatter2.wtg(axis.apxn[index], style.__nd4735e3a265e16eee03f5971(), color);
				}
				// The box is shifted up by half of apxi so the label is vertically centred on
				// labelY.
				RectangleF labelRect = new RectangleF(labelX, labelY - halfLabelHeight, axis.apxk, axis.apxj);
				// Angles 0 and 90 are drawn inside a rounded box with the chosen alignment. Any
				// other angle, including -90, is drawn from the anchor point instead.
				if (style.__nef2d127de37b942baad06145() == 0 || style.__nef2d127de37b942baad06145() == 90)
				{
					DrawRotatedText(context, Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
				}
				else
				{
					DrawAngledText(context, text, new PointF(anchorX, labelY), new SizeF(axis.apxk, axis.apxj), style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, axis.apyb());
				}
			}
			// The starting edge gets a stroke at the first label. Its block is placed half an
			// interval span further, using the same rule as later ticks.
			if (index == 0)
			{
				float firstTickY;
				if (axis.__n73475cb40a568e8da8a045ce())
				{
					firstTickY = bounds.Y;
				}
				else
				{
					firstTickY = bounds.Bottom;
				}
				if (firstTickY >= bounds.Y && firstTickY <= bounds.Y + bounds.Height)
				{
					DrawUnderline(context, axis, mirrored, axisPosition, firstTickY);
				}
				float firstBlockY = firstTickY;
				if (axis.__n73475cb40a568e8da8a045ce())
				{
					firstBlockY -= (float)(slotHeight * axis.__nb7a56873cd771f2c446d369b() / 2d);
				}
				else
				{
					firstBlockY += (float)(slotHeight * axis.__nb7a56873cd771f2c446d369b() / 2d);
				}
				if (firstBlockY >= bounds.Y && firstBlockY <= bounds.Y + bounds.Height)
				{
					DrawLabelBlock(context, axis, mirrored, axisPosition, firstBlockY, bounds);
				}
			}
			// Example: slotHeight 20 and interval 2 put strokes after slots 2, 4, and so on. Each
			// block sits 20 back toward the start, at the middle of the two-slot span.
			if ((index + 1) % axis.__nb7a56873cd771f2c446d369b() == 0)
			{
				if (tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height)
				{
					DrawUnderline(context, axis, mirrored, axisPosition, tickY);
				}
				float blockY = tickY;
				if (axis.__n73475cb40a568e8da8a045ce())
				{
					blockY -= (float)(slotHeight * axis.__nb7a56873cd771f2c446d369b() / 2d);
				}
				else
				{
					blockY += (float)(slotHeight * axis.__nb7a56873cd771f2c446d369b() / 2d);
				}
				if (blockY >= bounds.Y && blockY <= bounds.Y + bounds.Height)
				{
					DrawLabelBlock(context, axis, mirrored, axisPosition, blockY, bounds);
				}
			}
		}
		// Group columns need groups, items and a nonzero placement.
		if (groups == null || groups.Length <= 0 || items.Count <= 0 || axis.apxo == 0)
		{
			return;
		}
		// Example: offset 4 with 2 groups pushes the first group column 12 past the widest label
		// (apxh).
		float groupOffset = offset * (groups.Length + 1);
		bool groupMirrored = false;
		float lineStart = bounds.X;
		// labelX becomes the outer end of the first column. groupMirrored makes DrawLabelGroups
		// step the following columns back toward the axis.
		if (axis.apxo == 1)
		{
			labelX = bounds.X - axis.apxh - groupOffset;
			groupMirrored = true;
			lineStart = bounds.X;
		}
		else if (axis.apxo == 2)
		{
			labelX = bounds.Right + groupOffset + axis.apxh;
			groupMirrored = false;
			lineStart = bounds.Right;
		}
		else if (axis.apxo == 3)
		{
			if (mirrored)
			{
				labelX = axisPosition + groupOffset + axis.apxh;
				groupMirrored = false;
			}
			else
			{
				labelX = axisPosition - groupOffset - axis.apxh;
				groupMirrored = true;
			}
			lineStart = axisPosition;
		}
		float groupStart;
		// Groups advance from the same edge and in the same direction as the slots.
		if (axis.__n73475cb40a568e8da8a045ce())
		{
			groupStart = bounds.Y;
		}
		else
		{
			groupStart = bounds.Bottom;
		}
		DrawLabelGroups(context, groups, groupMirrored, axis, style, slotHeight, bounds, offset, lineStart, labelX, groupStart);
	}

	/// <summary>
	/// For each column, walks its items from the starting position. Each item spans CountListItems
	/// times slotHeight, and its caption is rotated 90 degrees and centred on that span, with a
	/// separator line at the item's start. Example: 3 entries at slotHeight 20 span 60, with the
	/// caption centred 30 in.
	/// </summary>
	private static void DrawLabelGroups(RenderContext3 context, ArrayList[] groups, bool mirrored, AxisRange axis, LabelStyle style, double slotHeight, Rectangle bounds, float spacing, float lineStart, float lineEnd, float position)
	{
		TextMetrics metrics = axis.apyi();
		float startPosition = position;
		for (int i = 0; i < groups.Length; i++)
		{
			// size carries over from the last item, so the last caption's width sets the step to
			// the next column; an empty group steps by spacing alone.
			Size size = new Size(0, 0);
			IList group = groups[i];
			for (int j = 0; j < group.Count; j++)
			{
				LabelItem2 item = (LabelItem2)group[j];
				int itemCount = CountListItems((CellList)item);
				float extent = (float)(itemCount * slotHeight);
				string text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
				size = TextLayoutHelper.MeasureRotatedText(axis.apyi().__n5feceb66ffc86f38d952786c(), text, 90, style.__n5feceb66ffc86f38d952786c(), new SizeF((float)bounds.Size.Width, (float)bounds.Size.Height), TextAlignment.Center, TextAlignment.Center);
				float textX;
				if (mirrored)
				{
					textX = lineEnd;
				}
				else
				{
					textX = lineEnd - size.Width;
				}
				float textY;
				if (axis.__n73475cb40a568e8da8a045ce())
				{
					textY = position + extent / 2f - size.Height / 2;
				}
				else
				{
					textY = position - extent / 2f - size.Height / 2;
				}
				RectangleF textRect = new RectangleF(textX, textY, (float)size.Width, (float)size.Height);
				DrawRotatedText(context, Rectangle.Round(textRect), text, 90, style.__n5feceb66ffc86f38d952786c(), style.__n6b86b273ff34fce19d6b804e(), TextAlignment.Center, TextAlignment.Bottom);
				axis.apyk().__n5feceb66ffc86f38d952786c(lineStart, position, lineEnd, position);
				// Nested lists are drawn only when the edge kind is not None. Their lines stop
				// short of the caption by its width plus spacing.
				if (axis.__n3fdba35f04dc8c462986c992() != EdgeKind.None && item.__nef2d127de37b942baad06145() != null)
				{
					float listEnd;
					if (mirrored)
					{
						listEnd = lineEnd + (spacing + size.Width);
					}
					else
					{
						listEnd = lineEnd - (spacing + size.Width);
					}
					DrawLabelList(context, item.__nef2d127de37b942baad06145(), lineStart, listEnd, position, axis, slotHeight);
				}
				if (axis.__n73475cb40a568e8da8a045ce())
				{
					position += extent;
				}
				else
				{
					position -= extent;
				}
			}
			// Closes the column at the end of its last span before the position is reset for the
			// next column.
			axis.apyk().__n5feceb66ffc86f38d952786c(lineStart, position, lineEnd, position);
			position = startPosition;
			if (mirrored)
			{
				lineEnd = lineEnd + size.Width + spacing;
			}
			else
			{
				lineEnd = lineEnd - size.Width - spacing;
			}
		}
	}

	/// <summary>
	/// The line at the starting position itself is drawn by the caller. Here a line is drawn only
	/// at the end of each entry's span.
	/// </summary>
	private static void DrawLabelList(RenderContext3 context, ItemList2 items, float lineStart, float lineEnd, float position, AxisRange axis, double slotHeight)
	{
		float current = position;
		for (int i = 0; i < items.Count; i++)
		{
			object entry = items.__n5feceb66ffc86f38d952786c(i);
			LabelItem2 item = (LabelItem2)entry;
			int itemCount = CountListItems((CellList)item);
			float extent = (float)(itemCount * slotHeight);
			if (axis.__n73475cb40a568e8da8a045ce())
			{
				current += extent;
			}
			else
			{
				current -= extent;
			}
			axis.apyk().__n5feceb66ffc86f38d952786c(lineStart, current, lineEnd, current);
		}
	}

	/// <summary>
	/// Draws a stroke of length apyu after x, before x, both or neither. Cross draws both. Inside
	/// draws after, or before when mirrored, and the source's apxq flag swaps the side again.
	/// Outside is the reverse of Inside. None, and any value without a case, draws nothing.
	/// </summary>
	private static void DrawLabelBlock(RenderContext3 context, AxisRange axis, bool mirrored, float x, float y, Rectangle bounds)
	{
		// Only the apxq flag is read from the resolved source.
		AxisRange source = ResolveTextSource(axis);
		bool drawAfter = false;
		bool drawBefore = false;
		EdgeKind edge = axis.__n4523540f1504cd17100c4835();
		switch (edge)
		{
			case EdgeKind.Cross:
				drawAfter = true;
				drawBefore = true;
				break;
			case EdgeKind.Inside:
				drawAfter = true;
				if (mirrored)
				{
					drawAfter = false;
					drawBefore = true;
				}
				if (source.apxq)
				{
					if (mirrored)
					{
						drawAfter = true;
						drawBefore = false;
					}
					else
					{
						drawAfter = false;
						drawBefore = true;
					}
				}
				break;
			case EdgeKind.None:
				break;
			case EdgeKind.Outside:
				drawBefore = true;
				if (mirrored)
				{
					drawBefore = false;
					drawAfter = true;
				}
				if (source.apxq)
				{
					if (mirrored)
					{
						drawAfter = false;
						drawBefore = true;
					}
					else
					{
						drawAfter = true;
						drawBefore = false;
					}
				}
				break;
		}
		if (drawAfter)
		{
			axis.apyk().__n5feceb66ffc86f38d952786c(x, y, x + axis.apyu(), y);
		}
		if (drawBefore)
		{
			axis.apyk().__n5feceb66ffc86f38d952786c(x - axis.apyu(), y, x, y);
		}
	}
}
