/*
 * Lays out a vertical category axis: it draws the axis line, the row labels, boundary marks and
 * optional rotated group headers. LayoutRows splits the bounds height into equal row slots and
 * places each label against its slot. At the first row and at every interval boundary it calls
 * WrapSegment and LayoutLabels. When description cell lists exist, LayoutColumns then draws one
 * header column per list, moving outward from the labels. LayoutCells adds separator lines for
 * nested child cells. All drawing goes through the canvas and the RenderContext passed in.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
	internal static void LayoutRows(RenderContext context, Canvas2 canvas, bool reversed, float axisPosition, Rectangle bounds, int count)
	{
		if (MathHelper.aevq(bounds))
		{
			return;
		}
		// A MultiLevel scale is drawn entirely by RenderTreeLevel, and none of the row layout
		// below runs.
		if (canvas.__n4e07408562bedb8b60ce05c1() == ScaleKind2.MultiLevel)
		{
			RenderTreeLevel(context, canvas, reversed, axisPosition, bounds);
			return;
		}
		canvas.aruk().__n5feceb66ffc86f38d952786c(axisPosition, (float)bounds.Y, axisPosition, (float)bounds.Bottom);
		PlotArea2 plotArea = canvas.arui();
		float num = 0f;
		float num2 = 0f;
		// num3 is the gap between the axis edge and the label text, made of three canvas measures
		// added together.
		float num3 = canvas.arut() + canvas.aruu() + canvas.arun().abjr();
		// Half of arti; it is subtracted from num8 so the label box is centred on its row
		// position.
		float num4 = canvas.arti / 2f;
		TextAlignment alignment = TextAlignment.Right;
		float labelSize = 0f;
		// Only 0° and ±90° set labelSize, from arti or arth; any other angle leaves it 0, so
		// alignment stays Right.
		if (canvas.arun().__nef2d127de37b942baad06145() == 0)
		{
			labelSize = canvas.arti;
		}
		else if (Math.Abs(canvas.arun().__nef2d127de37b942baad06145()) == 90)
		{
			labelSize = canvas.arth;
		}
		if (labelSize > canvas.arun().__n5feceb66ffc86f38d952786c().Height * 1.5f)
		{
			alignment = TextAlignment.Center;
		}
		// arto picks the label side. 1 places labels left of bounds, right-aligned. 2 places them
		// right of bounds, left-aligned. 3 places them beside axisPosition, with the side set by
		// reversed. Any other value leaves num and num2 at 0.
		if (canvas.arto == 1)
		{
			num = bounds.X - canvas.artk - num3;
			num2 = bounds.X - num3;
		}
		else if (canvas.arto == 2)
		{
			num = bounds.Right + num3;
			num2 = bounds.Right + num3;
			alignment = TextAlignment.Left;
		}
		else if (canvas.arto == 3)
		{
			if (reversed)
			{
				num = axisPosition + num3;
				num2 = axisPosition + num3;
				alignment = TextAlignment.Left;
			}
			else
			{
				num = axisPosition - num3 - canvas.artk;
				num2 = axisPosition - num3;
			}
		}
		int rowCount;
		// When either flag is set, each category gets its own slot. Otherwise count points span
		// count-1 gaps, with a minimum of 1. For example, with Height 300 and count 4, num5 is 100
		// unflagged and 75 flagged.
		if (canvas.__n5feceb66ffc86f38d952786c() || plotArea.__ne29c9c180c6279b0b02abd6a())
		{
			rowCount = count;
		}
		else
		{
			rowCount = count - 1;
			if (rowCount == 0)
			{
				rowCount = 1;
			}
		}
		double num5 = (double)bounds.Height / (double)rowCount;
		LabelStyle labelStyle = canvas.arun();
		ArrayList rects;
		ArrayList[] descRects;
		// A nonzero aruj selects the ovt/ovw pair of lists; zero selects ovr/ovv. The same choice
		// fixes both the row cells and the header columns.
		if ((int)canvas.aruj() != 0)
		{
			rects = plotArea.aleg().ovt();
			descRects = plotArea.aleg().ovw();
		}
		else
		{
			rects = plotArea.aleg().ovr();
			descRects = plotArea.aleg().ovv();
		}
		bool useCellText = labelStyle.__n4e07408562bedb8b60ce05c1() && rects.Count > 0;
		for (int i = 0; i < count; i++)
		{
			// In flagged mode num6 gains half a slot so labels sit mid-slot. With num5 75 and i 0,
			// num8 is bounds.Y+37.5, whereas unflagged it is bounds.Y+0.
			double num6 = (i + 1) * num5;
			if (canvas.__n5feceb66ffc86f38d952786c() || canvas.arui().__ne29c9c180c6279b0b02abd6a())
			{
				num6 += num5 / 2.0;
			}
			float num7;
			float num8;
			// When true, positions run downward from bounds.Y; otherwise they run upward from the
			// bottom. num7 is the far boundary of slot i.
			if (canvas.__n73475cb40a568e8da8a045ce())
			{
				num7 = (float)(bounds.Y + (i + 1) * num5);
				num8 = (float)(bounds.Y + num6 - num5);
			}
			else
			{
				num7 = (float)(bounds.Y + bounds.Height - (i + 1) * num5);
				num8 = (float)(bounds.Y + bounds.Height - num6 + num5);
			}
			// A label is drawn only for rows on the label step and only while artn still holds a
			// value for that row.
			if (canvas.arto != 0 && i % canvas.__n535fa30d7e25dd8a49f15367() == 0 && i < canvas.artn.Count)
			{
				string text;
				Color color = labelStyle.__n6b86b273ff34fce19d6b804e();
				if (useCellText)
				{
					// Rows beyond the cell list fall back to an empty format and a false flag.
					string format = (i < rects.Count) ? ((CellValue4)rects[i]).__nd4735e3a265e16eee03f5971() : "";
					bool flag = i < rects.Count && ((CellValue4)rects[i]).__n6b86b273ff34fce19d6b804e();
					text = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), canvas.artn[i], format, flag);
					color = TextFormatter2.ybm(canvas.artn[i], format, color);
				}
				else
				{
					text = FormatCellValue(canvas, canvas.artn[i]);
					color = TextFormatter2.ybm(canvas.artn[i], labelStyle.__nd4735e3a265e16eee03f5971(), color);
				}
				RectangleF rect = new RectangleF(num, num8 - num4, canvas.artk, canvas.artj);
				// Angles 0 and 90 are drawn inside a box. Every other angle, including -90, is
				// anchored at the point (num2, num8).
				if (labelStyle.__nef2d127de37b942baad06145() == 0 || labelStyle.__nef2d127de37b942baad06145() == 90)
				{
					DrawRotatedText(context, Rectangle.Round(rect), text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
				}
				else
				{
					DrawAngledText(context, text, new PointF(num2, num8), new SizeF(canvas.artk, canvas.artj), labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), color, canvas.arub());
				}
			}
			// The starting edge is handled here because the boundary test below checks i+1 and
			// never fires before the first row ends.
			if (i == 0)
			{
				float num9 = canvas.__n73475cb40a568e8da8a045ce() ? bounds.Y : bounds.Bottom;
				if (num9 >= bounds.Y && num9 <= bounds.Y + bounds.Height)
				{
					WrapSegment(context, canvas, reversed, axisPosition, num9);
				}
				// Moving half an interval against the direction of travel puts num10 beyond the
				// starting edge. The range check then keeps only points that lie inside bounds.
				float num10 = num9;
				if (canvas.__n73475cb40a568e8da8a045ce())
				{
					num10 -= (float)(num5 * canvas.__nb7a56873cd771f2c446d369b() / 2.0);
				}
				else
				{
					num10 += (float)(num5 * canvas.__nb7a56873cd771f2c446d369b() / 2.0);
				}
				if (num10 >= bounds.Y && num10 <= bounds.Y + bounds.Height)
				{
					LayoutLabels(context, canvas, reversed, axisPosition, num10, bounds);
				}
			}
			// This fires every __nb7a56873cd771f2c446d369b rows. num11 moves back to the middle of
			// the interval just closed: with interval 2, num5 50 and i 1, num7 is Y+100 and num11
			// is Y+50.
			if ((i + 1) % canvas.__nb7a56873cd771f2c446d369b() == 0)
			{
				if (num7 >= bounds.Y && num7 <= bounds.Y + bounds.Height)
				{
					WrapSegment(context, canvas, reversed, axisPosition, num7);
				}
				float num11 = num7;
				if (canvas.__n73475cb40a568e8da8a045ce())
				{
					num11 -= (float)(num5 * canvas.__nb7a56873cd771f2c446d369b() / 2.0);
				}
				else
				{
					num11 += (float)(num5 * canvas.__nb7a56873cd771f2c446d369b() / 2.0);
				}
				if (num11 >= bounds.Y && num11 <= bounds.Y + bounds.Height)
				{
					LayoutLabels(context, canvas, reversed, axisPosition, num11, bounds);
				}
			}
		}
		// Headers need description lists, at least one row cell, and a nonzero arto.
		if (descRects == null || descRects.Length <= 0 || rects.Count <= 0 || canvas.arto == 0)
		{
			return;
		}
		// num12 widens the gap by one spacing per column plus one. flag2 true means headers extend
		// leftward, and num13 is where their separator lines begin.
		float num12 = num3 * (descRects.Length + 1);
		bool flag2 = false;
		float num13 = bounds.X;
		if (canvas.arto == 1)
		{
			num = bounds.X - canvas.arth - num12;
			flag2 = true;
			num13 = bounds.X;
		}
		else if (canvas.arto == 2)
		{
			num = bounds.Right + num12 + canvas.arth;
			flag2 = false;
			num13 = bounds.Right;
		}
		else if (canvas.arto == 3)
		{
			if (reversed)
			{
				num = axisPosition + num12 + canvas.arth;
				flag2 = false;
			}
			else
			{
				num = axisPosition - num12 - canvas.arth;
				flag2 = true;
			}
			num13 = axisPosition;
		}
		float num14 = canvas.__n73475cb40a568e8da8a045ce() ? bounds.Y : bounds.Bottom;
		LayoutColumns(context, descRects, flag2, canvas, labelStyle, num5, bounds, num3, num13, num, num14);
	}

	/// <summary>
	/// Each cell covers SumNestedCounts(cell) rows, so its span is count times unitSize. Its text
	/// is measured at 90°, centred in that span, and preceded by a separator line at the span
	/// start. After a column, start resets to its original value and position moves outward by the
	/// last cell's width plus spacing.
	/// </summary>
	private static void LayoutColumns(RenderContext context, ArrayList[] columns, bool reversed, Canvas2 canvas, LabelStyle labelStyle, double unitSize, Rectangle bounds, float spacing, float lineStart, float position, float start)
	{
		PlotArea2 plotArea = canvas.arui();
		float num = start;
		for (int i = 0; i < columns.Length; i++)
		{
			Size size = new Size(0, 0);
			IList list = columns[i];
			for (int j = 0; j < list.Count; j++)
			{
				CellValue4 cell = (CellValue4)list[j];
				int num2 = SumNestedCounts(cell);
				float num3 = (float)(num2 * unitSize);
				string text = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), cell.__n5feceb66ffc86f38d952786c(), cell.__nd4735e3a265e16eee03f5971(), cell.__n6b86b273ff34fce19d6b804e());
				size = TextLayoutHelper.MeasureTextSize2(canvas.arui().__n5feceb66ffc86f38d952786c(), text, 90, labelStyle.__n5feceb66ffc86f38d952786c(), new SizeF(bounds.Size.Width, (float)bounds.Size.Height), TextAlignment.Center, TextAlignment.Center);
				float x = reversed ? position : position - size.Width;
				float y;
				if (canvas.__n73475cb40a568e8da8a045ce())
				{
					y = start + num3 / 2f - size.Height / 2;
				}
				else
				{
					y = start - num3 / 2f - size.Height / 2;
				}
				RectangleF rect = new RectangleF(x, y, (float)size.Width, (float)size.Height);
				DrawRotatedText(context, Rectangle.Round(rect), text, 90, labelStyle.__n5feceb66ffc86f38d952786c(), labelStyle.__n6b86b273ff34fce19d6b804e(), TextAlignment.Center, TextAlignment.Bottom);
				canvas.aruk().__n5feceb66ffc86f38d952786c(lineStart, start, position, start);
				if (canvas.__n3fdba35f04dc8c462986c992() != LabelPosition4.None && cell.__nef2d127de37b942baad06145() != null)
				{
					// Child separators run from lineStart to just past this header text, on the
					// side given by reversed.
					float num4 = reversed ? position + (spacing + size.Width) : position - (spacing + size.Width);
					LayoutCells(context, cell.__nef2d127de37b942baad06145(), lineStart, num4, start, canvas, unitSize);
				}
				if (canvas.__n73475cb40a568e8da8a045ce())
				{
					start += num3;
				}
				else
				{
					start -= num3;
				}
			}
			canvas.aruk().__n5feceb66ffc86f38d952786c(lineStart, start, position, start);
			start = num;
			if (reversed)
			{
				position = position + size.Width + spacing;
			}
			else
			{
				position = position - size.Width - spacing;
			}
		}
	}

	/// <summary>
	/// Advances through the child spans and draws a line at the end of each one. With unitSize 20
	/// and children of 2 and 3 rows, lines fall at start±40 and start±100.
	/// </summary>
	private static void LayoutCells(RenderContext context, NodeList2 nodes, float lineStart, float lineEnd, float start, Canvas2 canvas, double unitSize)
	{
		float num = start;
		for (int i = 0; i < nodes.Count; i++)
		{
			CellValue4 cell = (CellValue4)nodes.__n5feceb66ffc86f38d952786c(i);
			int num2 = SumNestedCounts(cell);
			float num3 = (float)(num2 * unitSize);
			if (canvas.__n73475cb40a568e8da8a045ce())
			{
				num += num3;
			}
			else
			{
				num -= num3;
			}
			canvas.aruk().__n5feceb66ffc86f38d952786c(lineStart, num, lineEnd, num);
		}
	}

	/// <summary>
	/// flag draws a mark of length aruu to the right of x, and flag2 draws one to its left. Cross
	/// draws both. Inside and Outside depend on reversed, and target.artq swaps them. Other
	/// positions draw nothing.
	/// </summary>
	private static void LayoutLabels(RenderContext context, Canvas2 canvas, bool reversed, float x, float y, Rectangle bounds)
	{
		Canvas2 target = SelectRangeTarget(canvas);
		bool flag = false;
		bool flag2 = false;
		switch (canvas.__n4523540f1504cd17100c4835())
		{
		case LabelPosition4.Cross:
			flag = true;
			flag2 = true;
			break;
		case LabelPosition4.Inside:
			if (reversed)
			{
				flag = false;
				flag2 = true;
			}
			else
			{
				flag = true;
			}
			if (target.artq)
			{
				flag = reversed;
				flag2 = !reversed;
			}
			break;
		case LabelPosition4.Outside:
			flag2 = true;
			if (reversed)
			{
				flag2 = false;
				flag = true;
			}
			if (target.artq)
			{
				flag = !reversed;
				flag2 = reversed;
			}
			break;
		}
		if (flag)
		{
			canvas.aruk().__n5feceb66ffc86f38d952786c(x, y, x + canvas.aruu(), y);
		}
		if (flag2)
		{
			canvas.aruk().__n5feceb66ffc86f38d952786c(x - canvas.aruu(), y, x, y);
		}
	}
}
