/*
 * Draws rows of item labels with vertical separator lines, plus helpers that draw text at an angle
 * and one that resets the orientations of two members of a model. LayoutItemColumns walks each
 * list in columns, centres each item's text over a span of span × unitWidth, and draws a line at
 * each item boundary. When the axis layout mode is not Flat and an item has children, it calls
 * DrawItemRow one band further out. Each row moves the running y by its spacing plus its label
 * height. The axis flag read through __n2c624232cdd221771294dfbb reverses the x direction
 * everywhere it is read.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3
{
	private static void LayoutItemColumns(RenderContext2 context, ArrayList[] columns, float startX, float startY, float spacing, bool downward, ValueAxis axis, double unitWidth, TextFormat format, Alignment lineAlignment, float lineTop, Rectangle bounds, bool vertical)
	{
		IList items = null;
		SizeF cellSize = default(SizeF);
		Size size = default(Size);
		int angle = 0;
		float y = startY;
		for (int column = 0; column < columns.Length; column++)
		{
			items = columns[column];
			cellSize = new SizeF(0f, 0f);
			if (vertical)
			{
				// Integer division happens before the cast, so a 100-pixel height over 3 items
				// gives 33, not 33.33. An empty list throws DivideByZeroException.
				cellSize.Height = (float)(bounds.Height / items.Count);
				cellSize.Width = (float)bounds.Width * 0.5f;
			}
			else
			{
				cellSize.Width = (float)(bounds.Width / items.Count);
				cellSize.Height = (float)bounds.Height * 0.5f;
			}
			// One label size is computed per row and used for every item in it, so all labels in a
			// row share the same width and height.
			size = ffx(context, items, angle, format, cellSize);
			float x = startX;
			for (int i = 0; i < items.Count; i++)
			{
				LabelItem item = (LabelItem)items[i];
				string text = TextFormatter2.bavo(item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
				int span = ffw(item);
				// For example, a span of 3 with unitWidth 12.5 gives a width of 37.5.
				float width = (float)(span * unitWidth);
				// Each label is centred on the middle of its span. With x=10, width=40 and a label
				// width of 20, the label's left edge is 10+20-10=20 normally, or 10-20-10=-20 when
				// the direction is reversed.
				float left = (!axis.__n2c624232cdd221771294dfbb()) ? (x + width / 2f - size.Width / 2) : (x - width / 2f - size.Width / 2);
				float top = downward ? y : (y - size.Height);
				Rectangle rectangle = Rectangle.Round(new RectangleF(left, top, size.Width, size.Height));
				DrawRotatedText(context, rectangle, text, angle, format.__n5feceb66ffc86f38d952786c(), format.__n6b86b273ff34fce19d6b804e(), Alignment.Center, lineAlignment);
				// This draws the boundary at the item's starting edge. The line after the loop
				// adds the closing edge of the last item.
				LineDrawer.amil(context, x, lineTop, x, y, axis.pdc());
				if (axis.__n3fdba35f04dc8c462986c992() != LayoutMode.Flat && item.__nef2d127de37b942baad06145() != null)
				{
					// The child row's lines reach one band past this row, by the same spacing plus
					// label height that y advances by below.
					float rowY = downward ? (y + (spacing + size.Height)) : (y - (spacing + size.Height));
					DrawItemRow(context, item.__nef2d127de37b942baad06145(), x, lineTop, rowY, downward, axis, unitWidth);
				}
				if (axis.__n2c624232cdd221771294dfbb())
				{
					x -= width;
				}
				else
				{
					x += width;
				}
			}
			LineDrawer.amil(context, x, lineTop, x, y, axis.pdc());
			if (downward)
			{
				// With spacing 4 and a label height of 16, each row moves y by 20.
				y += spacing + size.Height;
			}
			else
			{
				y -= spacing + size.Height;
			}
		}
	}

	private static void DrawItemRow(RenderContext2 context, ItemList items, float startX, float top, float bottom, bool downward, ValueAxis axis, double unitWidth)
	{
		// x is advanced before each line is drawn, so the lines mark the far edge of each item.
		// The starting edge is left to the caller, which has already drawn it.
		float x = startX;
		for (int i = 0; i < items.get_Count(); i++)
		{
			LabelItem item = (LabelItem)items.__n5feceb66ffc86f38d952786c(i);
			int span = ffw(item);
			float width = (float)(span * unitWidth);
			if (axis.__n2c624232cdd221771294dfbb())
			{
				x -= width;
			}
			else
			{
				x += width;
			}
			LineDrawer.amil(context, x, top, x, bottom, axis.pdc());
		}
	}

	internal static ValueAxis SelectSubject(ValueAxis axis)
	{
		// Any kind not listed in the switch leaves the result null.
		ValueAxis result = null;
		switch (axis.pdb())
		{
		case AxisKind.Category:
			result = axis.pda().cxr();
			break;
		case AxisKind.Value:
			result = axis.pda().cxj();
			break;
		case AxisKind.SecondaryCategory:
			result = axis.pda().cxs();
			break;
		case AxisKind.SecondaryValue:
			result = axis.pda().cxk();
			break;
		}
		return result;
	}

	public static void DrawRotatedText(RenderContext2 context, Rectangle bounds, string text, int angle, Font font, Color color, Alignment horizontal, Alignment vertical)
	{
		StringFormat stringFormat = new StringFormat();
		stringFormat.Alignment = TextMeasurer.vdd(horizontal);
		stringFormat.LineAlignment = TextMeasurer.vdd(vertical);
		int absAngle = Math.Abs(angle);
		// Only 0 and ±90 use the given bounds as the layout box. Any other angle is laid out from
		// the measured text size.
		if (absAngle == 0)
		{
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
		}
		else if (absAngle == 90)
		{
			context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
			context.__n5feceb66ffc86f38d952786c(-angle);
			// The box swaps width and height and is centred on (0,0). For example, (10,20,60,30)
			// becomes (-15,-30,30,60).
			bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
			context.__n4e07408562bedb8b60ce05c1();
		}
		else
		{
			// The diagonal of the bounds is the widest the text can use; a 30×40 box gives 50.
			double diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2.0) + Math.Pow(bounds.Height, 2.0));
			// Assigning NoWrap replaces any other format flags, so the text is measured and drawn
			// on one line.
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			SizeF sizeF = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, stringFormat);
			context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
			context.__n5feceb66ffc86f38d952786c(-angle);
			RectangleF rect = new RectangleF((float)(-sizeF.Width / 2.0), (float)(-sizeF.Height / 2.0), sizeF.Width, sizeF.Height);
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), rect, stringFormat);
			context.__n4e07408562bedb8b60ce05c1();
		}
	}

	internal static void DrawAngledText(RenderContext2 context, string text, PointF origin, SizeF available, int angle, Font font, Color color, HorizontalAlignment alignment)
	{
		float tx = 0f;
		RectangleF rect = default(RectangleF);
		Brush brush = new SolidBrush(color);
		StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.Trimming = StringTrimming.EllipsisCharacter;
		// Measuring uses a fresh typographic format without ellipsis trimming, so sizeF is the
		// full text size.
		SizeF sizeF = context.__n5feceb66ffc86f38d952786c(text, font, origin, new StringFormat(StringFormat.GenericTypographic));
		double radians = (double)Math.Abs(angle) / 180.0 * Math.PI;
		// This is the horizontal extent of the turned text. For an 80×10 text at 30°, it is
		// 80·0.866 + 10·0.5 ≈ 74.3.
		float extent = (float)(sizeF.Width * Math.Cos(radians) + sizeF.Height * Math.Sin(radians));
		float textWidth = 0f;
		if (extent > available.Width)
		{
			// The text is shortened until its turned extent fits. With 60 available in that
			// example, the width becomes (60 − 5) / 0.866 ≈ 63.5, and the ellipsis trimming cuts
			// the rest.
			textWidth = (float)((available.Width - sizeF.Height * Math.Sin(radians)) / Math.Cos(radians));
		}
		else
		{
			textWidth = sizeF.Width;
		}
		// This is half the vertical rise of the text height at this angle; the example gives
		// 10·0.5/2 = 2.5.
		tx = (float)(sizeF.Height * Math.Sin(radians)) / 2f;
		context.__n4e07408562bedb8b60ce05c1(origin.X, origin.Y);
		context.__n5feceb66ffc86f38d952786c(-angle);
		rect = RectangleF.Empty;
		switch (alignment)
		{
		case HorizontalAlignment.Center:
			// For Center, text at zero or negative angles extends forward from the origin, and
			// text at positive angles ends at it.
			if (angle <= 0)
			{
				rect = new RectangleF(0f, 0f, textWidth, sizeF.Height);
				stringFormat.Alignment = StringAlignment.Near;
				context.__n4e07408562bedb8b60ce05c1(tx, 0f);
			}
			else
			{
				rect = new RectangleF(0f - textWidth, 0f, textWidth, sizeF.Height);
				stringFormat.Alignment = StringAlignment.Far;
				context.__n4e07408562bedb8b60ce05c1(-tx, 0f);
			}
			rect.Y -= sizeF.Height / 2f;
			break;
		case HorizontalAlignment.Distributed:
			// Distributed uses the opposite sign test from Center, so a zero angle falls on the
			// forward side in both cases.
			if (angle >= 0)
			{
				rect = new RectangleF(0f, 0f, textWidth, sizeF.Height);
				stringFormat.Alignment = StringAlignment.Near;
				context.__n4e07408562bedb8b60ce05c1(tx, 0f);
			}
			else
			{
				rect = new RectangleF(0f - textWidth, 0f, textWidth, sizeF.Height);
				stringFormat.Alignment = StringAlignment.Far;
				context.__n4e07408562bedb8b60ce05c1(-tx, 0f);
			}
			rect.Y -= sizeF.Height / 2f;
			break;
		case HorizontalAlignment.Right:
			rect = new RectangleF(0f - textWidth, 0f - sizeF.Height / 2f, textWidth, sizeF.Height);
			stringFormat.Alignment = StringAlignment.Far;
			context.__n4e07408562bedb8b60ce05c1(-tx, 0f);
			break;
		default:
			rect = new RectangleF(0f, 0f - sizeF.Height / 2f, textWidth, sizeF.Height);
			stringFormat.Alignment = StringAlignment.Near;
			context.__n4e07408562bedb8b60ce05c1(tx, 0f);
			break;
		}
		// One extra pixel of height is added to the layout box before drawing.
		rect.Height += 1f;
		context.__n5feceb66ffc86f38d952786c(text, font, brush, rect, stringFormat);
		context.__n4e07408562bedb8b60ce05c1();
	}

	public static void DrawRotatedClippedText(RenderContext2 context, Rectangle bounds, string text, int angle, Font font, Color color, Alignment horizontal, Alignment vertical)
	{
		StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.Alignment = TextMeasurer.vdd(horizontal);
		stringFormat.LineAlignment = TextMeasurer.vdd(vertical);
		// LineLimit and ellipsis trimming apply only to the 0 and ±90 branches. The other branch
		// assigns NoWrap, which drops LineLimit.
		stringFormat.FormatFlags |= StringFormatFlags.LineLimit;
		stringFormat.Trimming = StringTrimming.EllipsisCharacter;
		int absAngle = Math.Abs(angle);
		if (absAngle == 0)
		{
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
		}
		else if (absAngle == 90)
		{
			context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
			context.__n5feceb66ffc86f38d952786c(-angle);
			bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
			context.__n4e07408562bedb8b60ce05c1();
		}
		else
		{
			double diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2.0) + Math.Pow(bounds.Height, 2.0));
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			SizeF sizeF = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, stringFormat);
			context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
			context.__n5feceb66ffc86f38d952786c(-angle);
			RectangleF rect = new RectangleF((float)(-sizeF.Width / 2.0), (float)(-sizeF.Height / 2.0), sizeF.Width, sizeF.Height);
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), rect, stringFormat);
			context.__n4e07408562bedb8b60ce05c1();
		}
	}

	internal static void ResetPairedChannels(ChartModel2 source)
	{
		bool flag = false;
		// When source.cxq().artp() is true, nothing changes.
		if (source.cxq().artp())
		{
			return;
		}
		// The flag is set when the two values read from cxr() are equal.
		if (source.cxr().__nf5ca38f748a1d6eaf726b8a4() == source.cxr().__n4b227777d4dd1fc61c6f884f())
		{
			flag = true;
		}
		// The orientations change only when this value is not at least zero.
		if (!(source.__n5f9c4ab08cac7457e9111a30() >= 0))
		{
			if (flag)
			{
				// When the flag is set, both cxj() and cxt() get Rotated270 and their reversing
				// flag is cleared, whatever their current orientation.
				source.cxj().pcv(Orientation.Rotated270);
				source.cxt().pcv(Orientation.Rotated270);
				source.cxj().__n2c624232cdd221771294dfbb(false);
				source.cxt().__n2c624232cdd221771294dfbb(false);
			}
			else if (source.cxj().__n6f4b6612125fb3a0daecd279() == Orientation.Vertical)
			{
				// Otherwise, both are rotated only when cxj() is currently Vertical, and their
				// reversing flag is left as it is.
				source.cxj().pcv(Orientation.Rotated270);
				source.cxt().pcv(Orientation.Rotated270);
			}
		}
	}
}
