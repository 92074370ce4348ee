using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout3
{
	/// <summary>
	/// Lays out rows of labels, one row per entry of levels, each holding ChartDataPoint2 items.
	/// Each row sits one step from the last, the step being spacing plus that row's measured text
	/// height. y grows when upward is true and shrinks otherwise. Within a row x starts at startX
	/// and moves by each item's width, backward when the axis flag tested below is true.
	/// </summary>
	private static void LayoutItems(RenderContext3 context, ArrayList[] levels, float startX, float startY, float spacing, bool upward, ValueAxis axis, double unitSize, TextStyle2 style, TextAlignment alignment, float lineTop, Rectangle bounds, bool vertical)
	{
		// rotation stays 0, so every label here is measured and drawn through the unrotated path.
		int rotation = 0;
		float y = startY;
		for (int level = 0; level < levels.Length; level++)
		{
			IList items = levels[level];
			// Horizontal layout splits the bounds width evenly between the row's items and allows
			// half the height; vertical layout swaps the roles. Example: width 600 with 4 items
			// offers 150 wide and half the bounds height.
			SizeF available = new SizeF(0f, 0f);
			if (!vertical)
			{
				available.Width = (float)(bounds.Width / items.Count);
				available.Height = bounds.Height * 0.5f;
			}
			else
			{
				available.Height = (float)(bounds.Height / items.Count);
				available.Width = bounds.Width * 0.5f;
			}
			// One size serves the whole row, so every label in it gets the same box.
			Size textSize = MeasureTextBlock(context, items, rotation, style, available);
			float x = startX;
			for (int index = 0; index < items.Count; index++)
			{
				ChartDataPoint2 item = (ChartDataPoint2)items[index];
				string text = TableCellPainter.FormatValue(item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
				int count = CountNestedItems(item);
				// Example: an item with 3 nested items and unitSize 20 spans 60.
				float width = (float)(count * unitSize);
				float labelX;
				// Centres the label on the item's span. When the flag is true the span runs
				// leftward from x, so its middle is x - width/2; otherwise it is x + width/2.
				// Example: x 100, width 60, text width 40 gives 110 in the second case.
				if (axis.__n2c624232cdd221771294dfbb())
				{
					labelX = x - width / 2f - textSize.Width / 2;
				}
				else
				{
					labelX = x + width / 2f - textSize.Width / 2;
				}
				float labelY;
				// Upward rows hang the label from y; otherwise the label's bottom edge rests on y.
				if (upward)
				{
					labelY = y;
				}
				else
				{
					labelY = y - textSize.Height;
				}
				RectangleF labelBounds = new RectangleF(labelX, labelY, (float)textSize.Width, (float)textSize.Height);
				DrawLabel(context, Rectangle.Round(labelBounds), text, rotation, style.__n5feceb66ffc86f38d952786c(), style.__n6b86b273ff34fce19d6b804e(), TextAlignment.Center, alignment);
				// Separator at the item's starting edge, from lineTop to the current row position.
				PenFactory.amif(context, x, lineTop, x, y, axis.pcz());
				// Nested items get their own separators one row further out, except when the axis
				// reports Gradient fill.
				if (axis.__n3fdba35f04dc8c462986c992() != FillKind3.Gradient && item.__nef2d127de37b942baad06145() != null)
				{
					float childY;
					if (upward)
					{
						childY = y + (spacing + textSize.Height);
					}
					else
					{
						childY = y - (spacing + textSize.Height);
					}
					LayoutRow(context, item.__nef2d127de37b942baad06145(), x, lineTop, childY, upward, axis, unitSize);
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
			// Closing separator past the last item, so a row of n items draws n + 1 lines.
			PenFactory.amif(context, x, lineTop, x, y, axis.pcz());
			if (!upward)
			{
				y -= spacing + textSize.Height;
			}
			else
			{
				y += spacing + textSize.Height;
			}
		}
	}

	/// <summary>
	/// Draws only lines, no text. Unlike LayoutItems, x moves before each line, so lines mark the
	/// far edge of each child. The starting edge at startX is left to the caller's own separator.
	/// </summary>
	private static void LayoutRow(RenderContext3 context, IItemList items, float startX, float lineTop, float lineBottom, bool upward, ValueAxis axis, double unitSize)
	{
		float x = startX;
		for (int index = 0; index < items.Count; index++)
		{
			ChartDataPoint2 item = (ChartDataPoint2)items.__n5feceb66ffc86f38d952786c(index);
			int count = CountNestedItems(item);
			float width = (float)(count * unitSize);
			if (axis.__n2c624232cdd221771294dfbb())
			{
				x -= width;
			}
			else
			{
				x += width;
			}
			PenFactory.amif(context, x, lineTop, x, lineBottom, axis.pcz());
		}
	}

	/// <summary>
	/// Maps the axis's Weekday value to one of four objects reached through pcx(). Any other value
	/// yields null, so callers must handle a null result.
	/// </summary>
	internal static ValueAxis ResolveLabelStyle(ValueAxis axis)
	{
		switch (axis.pcy())
		{
		case Weekday.Sunday:
			return axis.pcx().cxn();
		case Weekday.Monday:
			return axis.pcx().cxf();
		case Weekday.Tuesday:
			return axis.pcx().cxo();
		case Weekday.Wednesday:
			return axis.pcx().cxg();
		default:
			return null;
		}
	}

	/// <summary>
	/// Chooses by absolute angle. At 0 the text goes straight into bounds. At 90 it is turned about
	/// the box centre with width and height swapped. Any other angle measures the text unwrapped,
	/// limited to the box diagonal, and draws it centred on the rotation point.
	/// </summary>
	public static void DrawLabel(RenderContext3 context, Rectangle bounds, string text, int angle, Font font, Color color, TextAlignment horizontal, TextAlignment vertical)
	{
		StringFormat stringFormat = new StringFormat();
		stringFormat.Alignment = TextMeasurer.vcx(horizontal);
		stringFormat.LineAlignment = TextMeasurer.vcx(vertical);
		int absoluteAngle = Math.Abs(angle);
		if (absoluteAngle == 0)
		{
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
			return;
		}
		if (absoluteAngle == 90)
		{
			// The call with the box centre opens the rotated drawing, and the argument-less call
			// at the end of the branch closes it.
			context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
			context.__n5feceb66ffc86f38d952786c((float)(-angle));
			// The swapped box is centred on the origin. Example: a 40 by 100 box becomes (-50,
			// -20, 100, 40).
			bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
			context.__n4e07408562bedb8b60ce05c1();
			return;
		}
		// The diagonal is the longest line the box can hold at any angle. Example: 30 by 40 gives
		// 50.
		double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2.0) + Math.Pow((double)bounds.Height, 2.0));
		stringFormat.FormatFlags = StringFormatFlags.NoWrap;
		SizeF sizeF = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, stringFormat);
		context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
		context.__n5feceb66ffc86f38d952786c((float)(-angle));
		RectangleF textBounds = new RectangleF(-sizeF.Width / 2f, -sizeF.Height / 2f, sizeF.Width, sizeF.Height);
		context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), textBounds, stringFormat);
		context.__n4e07408562bedb8b60ce05c1();
	}

	/// <summary>
	/// Draws text rotated by -angle about location, trimmed with an ellipsis so that its rotated
	/// horizontal extent fits maxSize.Width.
	/// </summary>
	internal static void DrawTrimmedText(RenderContext3 context, string text, PointF location, SizeF maxSize, int angle, Font font, Color color, LineJoin position)
	{
		Brush brush = new SolidBrush(color);
		StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.Trimming = StringTrimming.EllipsisCharacter;
		SizeF sizeF = context.__n5feceb66ffc86f38d952786c(text, font, location, new StringFormat(StringFormat.GenericTypographic));
		// Taking the absolute value gives both rotation directions the same extent.
		double radians = Math.Abs(angle) / 180.0 * 3.1415926535897931;
		// Horizontal extent of the rotated box is w·cos + h·sin. Example: w 100, h 20 at 30
		// degrees gives 86.6 + 10 = 96.6.
		float rotatedWidth = (float)(sizeF.Width * Math.Cos(radians) + sizeF.Height * Math.Sin(radians));
		float textWidth = 0f;
		if (rotatedWidth <= maxSize.Width)
		{
			textWidth = sizeF.Width;
		}
		else
		{
			// Solves the same formula for the width that fits. With maxSize.Width 80 in the
			// example above, (80 - 10) / 0.866 ≈ 80.8.
			textWidth = (float)((maxSize.Width - sizeF.Height * Math.Sin(radians)) / Math.Cos(radians));
		}
		// Half the height's sine projection, used to push the text clear of the anchor on the side
		// it is drawn.
		float offset = (float)(sizeF.Height * Math.Sin(radians)) / 2f;
		context.__n4e07408562bedb8b60ce05c1(location.X, location.Y);
		context.__n5feceb66ffc86f38d952786c((float)(-angle));
		RectangleF textLayoutArea = RectangleF.Empty;
		// position picks the side of the anchor. Miter draws after it for angle <= 0 and before it
		// otherwise. MiterClipped uses the opposite sign test. Bevel always draws before it, right
		// aligned. Any other value always draws after it.
		if (position == LineJoin.Miter)
		{
			if (angle <= 0)
			{
				textLayoutArea = new RectangleF(0f, 0f, textWidth, sizeF.Height);
				stringFormat.Alignment = StringAlignment.Near;
				context.__n4e07408562bedb8b60ce05c1(offset, 0f);
			}
			else
			{
				textLayoutArea = new RectangleF(-textWidth, 0f, textWidth, sizeF.Height);
				stringFormat.Alignment = StringAlignment.Far;
				context.__n4e07408562bedb8b60ce05c1(-offset, 0f);
			}
			// Centres the box vertically on the anchor.
			textLayoutArea.Y -= sizeF.Height / 2f;
		}
		else if (position == LineJoin.MiterClipped)
		{
			if (angle >= 0)
			{
				textLayoutArea = new RectangleF(0f, 0f, textWidth, sizeF.Height);
				stringFormat.Alignment = StringAlignment.Near;
				context.__n4e07408562bedb8b60ce05c1(offset, 0f);
			}
			else
			{
				textLayoutArea = new RectangleF(-textWidth, 0f, textWidth, sizeF.Height);
				stringFormat.Alignment = StringAlignment.Far;
				context.__n4e07408562bedb8b60ce05c1(-offset, 0f);
			}
			textLayoutArea.Y -= sizeF.Height / 2f;
		}
		else if (position == LineJoin.Bevel)
		{
			textLayoutArea = new RectangleF(-textWidth, -sizeF.Height / 2f, textWidth, sizeF.Height);
			stringFormat.Alignment = StringAlignment.Far;
			context.__n4e07408562bedb8b60ce05c1(-offset, 0f);
		}
		else
		{
			textLayoutArea = new RectangleF(0f, -sizeF.Height / 2f, textWidth, sizeF.Height);
			stringFormat.Alignment = StringAlignment.Near;
			context.__n4e07408562bedb8b60ce05c1(offset, 0f);
		}
		// One extra unit of height to fit the line box.
		textLayoutArea.Height += 1f;
		context.__n5feceb66ffc86f38d952786c(text, font, brush, textLayoutArea, stringFormat);
		context.__n4e07408562bedb8b60ce05c1();
	}

	/// <summary>
	/// Follows the same three angle cases as DrawLabel. The unrotated and 90-degree cases use the
	/// typographic format, with ellipsis trimming and a line limit. The general case replaces the
	/// flags with NoWrap, as DrawLabel does.
	/// </summary>
	public static void DrawAlignedText(RenderContext3 context, Rectangle bounds, string text, int angle, Font font, Color color, TextAlignment horizontal, TextAlignment vertical)
	{
		StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.Alignment = TextMeasurer.vcx(horizontal);
		stringFormat.LineAlignment = TextMeasurer.vcx(vertical);
		stringFormat.FormatFlags |= StringFormatFlags.LineLimit;
		stringFormat.Trimming = StringTrimming.EllipsisCharacter;
		int absoluteAngle = Math.Abs(angle);
		if (absoluteAngle == 0)
		{
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
			return;
		}
		if (absoluteAngle == 90)
		{
			context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
			context.__n5feceb66ffc86f38d952786c((float)(-angle));
			bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
			context.__n4e07408562bedb8b60ce05c1();
			return;
		}
		double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2.0) + Math.Pow((double)bounds.Height, 2.0));
		stringFormat.FormatFlags = StringFormatFlags.NoWrap;
		SizeF sizeF = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, stringFormat);
		context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
		context.__n5feceb66ffc86f38d952786c((float)(-angle));
		RectangleF rectangleF = new RectangleF(-sizeF.Width / 2f, -sizeF.Height / 2f, sizeF.Width, sizeF.Height);
		context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), rectangleF, stringFormat);
		context.__n4e07408562bedb8b60ce05c1();
	}

	/// <summary>
	/// Returns early when model.cxm().artk() is true or when the model value tested below is zero
	/// or more. Otherwise it sets both cxf() and cxp() to Line. When the two cxn() values match, it
	/// also clears the flag on both. Otherwise it changes the kind only when cxf() currently
	/// reports Column.
	/// </summary>
	internal static void ResetState(ChartModel2 model)
	{
		if (model.cxm().artk())
		{
			return;
		}
		// Computed before the second early return but used only after it.
		bool flag = false;
		if (model.cxn().__nf5ca38f748a1d6eaf726b8a4() == model.cxn().__n4b227777d4dd1fc61c6f884f())
		{
			flag = true;
		}
		if (model.__n5f9c4ab08cac7457e9111a30() >= 0)
		{
			return;
		}
		if (flag)
		{
			model.cxf().pcs(ChartKind.Line);
			model.cxp().pcs(ChartKind.Line);
			model.cxf().__n2c624232cdd221771294dfbb(false);
			model.cxp().__n2c624232cdd221771294dfbb(false);
			return;
		}
		if (model.cxf().__n6f4b6612125fb3a0daecd279() == ChartKind.Column)
		{
			model.cxf().pcs(ChartKind.Line);
			model.cxp().pcs(ChartKind.Line);
		}
	}
}
