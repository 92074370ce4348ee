/*
 * Lays out, draws and measures the label text of chart axis cells. LayoutItemColumns draws labels
 * in nested levels: each item gets a slot whose width scales with its nested count, its label is
 * centred over that slot, separator lines mark slot edges, and LayoutRunRow draws the separators
 * of child items. Three string drawers share one angle scheme: 0 and ±90 degrees fit the given
 * rectangle, while any other angle is measured unwrapped and centred on the rectangle's centre.
 * DrawAngledText anchors text at a point instead. The remaining methods map a node kind to an area
 * cell, switch off axes for some rotated areas, and record the largest label size on a cell.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct CellTextRenderer
{
	/// <summary>
	/// Each level is one band of labels, and bands stack from top downward or upward. x starts at
	/// left for every level and moves right, or left when the cell is reversed.
	/// </summary>
	private static void LayoutItemColumns(RenderContext graphics, ArrayList[] levels, float left, float top, float spacing, bool downward,
		CellContext2 cell, double unitWidth, LabelStyle style, Alignment4 verticalAlign, float lineTop, Rectangle bounds, bool vertical)
	{
		ChartArea area = style.GetOwner().GetArea();
		// Labels here are always measured and drawn unrotated.
		int angle = 0;
		float levelTop = top;

		for (int level = 0; level < levels.Length; level++)
		{
			IList items = levels[level];
			SizeF cellSize = new SizeF(0, 0);

			if (!vertical)
			{
				// Integer division truncates before the cast. For example, a width of 100 over 3
				// items gives 33, and an empty level throws DivideByZeroException.
				cellSize.Width = (float)(bounds.Width / items.Count);
				cellSize.Height = bounds.Height * 0.5f;
			}
			else
			{
				cellSize.Height = (float)(bounds.Height / items.Count);
				cellSize.Width = bounds.Width * 0.5f;
			}

			// The level is measured once, so every label in it gets the same box.
			Size labelSize = MeasureCellGroup(graphics, items, angle, style, cellSize);
			float x = left;

			for (int index = 0; index < items.Count; index++)
			{
				Item item = (Item)items[index];
				string text = TextFormatter3.Format(area.GetNumberFormat(), item.GetValue(), item.GetFormat(), item.GetSource());
				int count = SumNestedCounts((IMeasurable)item);
				// An item with a nested count of 3 and a unitWidth of 20 spans 60 units.
				float width = (float)(count * unitWidth);

				float labelLeft;
				if (cell.IsReversed())
				{
					// In a reversed cell the slot extends left of x. With x=100, width 60 and a
					// label 40 wide, the label starts at 100-30-20=50; the normal branch gives
					// 110.
					labelLeft = x - width / 2f - labelSize.Width / 2;
				}
				else
				{
					labelLeft = x + width / 2f - labelSize.Width / 2;
				}

				float labelTop;
				if (downward)
				{
					labelTop = levelTop;
				}
				else
				{
					// Going upward, the label sits above levelTop, so its bottom edge is on
					// levelTop.
					labelTop = levelTop - labelSize.Height;
				}

				RectangleF labelRect = new RectangleF(labelLeft, labelTop, labelSize.Width, labelSize.Height);
				DrawTrimmedText(graphics, Rectangle.Round(labelRect), text, angle, style.GetFont(), style.GetColor(), Alignment4.Center, verticalAlign);
				// Draws the separator at the slot's leading edge, from lineTop to the current
				// band.
				cell.GetLinePainter().DrawLine(x, lineTop, x, levelTop);

				// Child separators are skipped when the edge is Hidden or the item has no
				// children.
				if (cell.GetEdge() != EdgeKind.Hidden && item.GetChildren() != null)
				{
					float childTop;
					if (downward)
					{
						// Child separators run to the far side of the next band, one label height
						// plus spacing beyond this one.
						childTop = levelTop + (spacing + labelSize.Height);
					}
					else
					{
						childTop = levelTop - (spacing + labelSize.Height);
					}
					LayoutRunRow(graphics, item.GetChildren(), x, lineTop, childTop, downward, cell, unitWidth);
				}

				if (cell.IsReversed())
				{
					x -= width;
				}
				else
				{
					x += width;
				}
			}

			// After the loop x is the trailing edge of the last slot, which closes the row.
			cell.GetLinePainter().DrawLine(x, lineTop, x, levelTop);

			if (!downward)
			{
				// Moves to the next band, so spacing and label height accumulate per level.
				levelTop -= spacing + labelSize.Height;
			}
			else
			{
				levelTop += spacing + labelSize.Height;
			}
		}
	}

	/// <summary>
	/// Draws only separator lines, no text. x advances before each line, so lines fall on the
	/// trailing edges of the child slots, and the leading edge is the parent's line.
	/// </summary>
	private static void LayoutRunRow(RenderContext graphics, ItemList2 items, float left, float lineTop, float lineBottom, bool downward,
		CellContext2 cell, double unitWidth)
	{
		float x = left;
		for (int index = 0; index < items.Count; index++)
		{
			Item item = (Item)items.GetItem(index);
			int count = SumNestedCounts((IMeasurable)item);
			float width = (float)(count * unitWidth);

			if (cell.IsReversed())
			{
				x -= width;
			}
			else
			{
				x += width;
			}

			cell.GetLinePainter().DrawLine(x, lineTop, x, lineBottom);
		}
	}

	/// <summary>
	/// Returns the area's cell for the four listed kinds and null for any other kind.
	/// </summary>
	internal static CellContext2 ResolveCellStyle(CellContext2 cell)
	{
		CellContext2 result = null;

		if (cell.GetKind() == NodeKind2.Value)
		{
			result = cell.GetArea().GetValueCell();
		}
		else if (cell.GetKind() == NodeKind2.SecondaryValue)
		{
			result = cell.GetArea().GetSecondaryValueCell();
		}
		else if (cell.GetKind() == NodeKind2.Category)
		{
			result = cell.GetArea().GetCategoryCell();
		}
		else if (cell.GetKind() == NodeKind2.SecondaryCategory)
		{
			result = cell.GetArea().GetSecondaryCategoryCell();
		}

		return result;
	}

	/// <summary>
	/// Only |angle| 0 and 90 use rect as the layout box. Other angles ignore rect's shape and use
	/// only its centre and diagonal.
	/// </summary>
	public static void DrawRotatedText(RenderContext graphics, Rectangle rect, string text, int angle, Font font, Color color,
		Alignment4 horizontalAlign, Alignment4 verticalAlign)
	{
		StringFormat format = new StringFormat();
		format.Alignment = TextMeasurer2.ToStringAlignment(horizontalAlign);
		format.LineAlignment = TextMeasurer2.ToStringAlignment(verticalAlign);

		int complexStep = Math.Abs(angle);
		if (complexStep == 0)
		{
			graphics.DrawString(text, font, new SolidBrush(color), rect, format);
		}
		else if (complexStep == 90)
		{
			graphics.TranslateTransform(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
			// Negating the angle turns a positive angle counterclockwise on screen, where y grows
			// downward.
			graphics.RotateTransform(-angle);

			// After a 90-degree turn, width and height swap, and the box is centred on the new
			// origin.
			rect = new Rectangle(-rect.Height / 2, -rect.Width / 2, rect.Height, rect.Width);
			graphics.DrawString(text, font, new SolidBrush(color), rect, format);
			graphics.ResetTransform();
		}
		else
		{
			// Measures against the rectangle's diagonal, for example 50 for a 30×40 rectangle.
			double maximalWidth = Math.Sqrt(Math.Pow(rect.Width, 2) + Math.Pow(rect.Height, 2));

			// Assigning the flags replaces any earlier ones, so the text stays on one line.
			format.FormatFlags = StringFormatFlags.NoWrap;
			SizeF size = graphics.MeasureString(text, font, (int)maximalWidth, format);

			graphics.TranslateTransform(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
			graphics.RotateTransform(-angle);
			RectangleF newRect = new RectangleF(-size.Width / 2, -size.Height / 2, size.Width, size.Height);

			graphics.DrawString(text, font, new SolidBrush(color), newRect, format);
			graphics.ResetTransform();
		}
	}

	/// <summary>
	/// Same scheme as DrawRotatedText, but with typographic spacing, and with ellipsis trimming
	/// applied only in the 90-degree branch.
	/// </summary>
	public static void DrawTrimmedText(RenderContext graphics, Rectangle rect, string text, int angle, Font font, Color color,
		Alignment4 horizontalAlign, Alignment4 verticalAlign)
	{
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		format.Alignment = TextMeasurer2.ToStringAlignment(horizontalAlign);
		format.LineAlignment = TextMeasurer2.ToStringAlignment(verticalAlign);

		int complexStep = Math.Abs(angle);
		if (complexStep == 0)
		{
			graphics.DrawString(text, font, new SolidBrush(color), rect, format);
		}
		else if (complexStep == 90)
		{
			graphics.TranslateTransform(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
			graphics.RotateTransform(-angle);

			rect = new Rectangle(-rect.Height / 2, -rect.Width / 2, rect.Height, rect.Width);
			format.Trimming = StringTrimming.EllipsisCharacter;
			graphics.DrawString(text, font, new SolidBrush(color), rect, format);
			graphics.ResetTransform();
		}
		else
		{
			double maximalWidth = Math.Sqrt(Math.Pow(rect.Width, 2) + Math.Pow(rect.Height, 2));

			format.FormatFlags = StringFormatFlags.NoWrap;
			SizeF size = graphics.MeasureString(text, font, (int)maximalWidth, format);

			graphics.TranslateTransform(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
			graphics.RotateTransform(-angle);
			RectangleF newRect = new RectangleF(-size.Width / 2, -size.Height / 2, size.Width, size.Height);

			graphics.DrawString(text, font, new SolidBrush(color), newRect, format);
			graphics.ResetTransform();
		}
	}

	/// <summary>
	/// Unlike the rectangle-based drawers, this one rotates about point itself and limits the text
	/// so its rotated footprint fits size.Width.
	/// </summary>
	internal static void DrawAngledText(RenderContext graphics, string text, PointF point, SizeF size, int angle, Font font,
		Color color, BlockKind placement)
	{
		// Only nonzero angles from -90 to 90 inclusive are accepted.
		if (angle > 90 || angle < -90 || angle == 0)
		{
			throw new Exception(RecordTableEnumerator.GetString("", 10));
		}

		Brush brush = new SolidBrush(color);
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		format.Trimming = StringTrimming.EllipsisCharacter;
		SizeF textSize = graphics.MeasureString(text, font, point, new StringFormat(StringFormat.GenericTypographic));

		double range = Math.Abs(angle) / 180d * Math.PI;
		// Horizontal extent of the rotated text. A 100×20 text at 30 degrees gives 86.6+10=96.6.
		float length = (float)(textSize.Width * Math.Cos(range) + textSize.Height * Math.Sin(range));
		float width = 0;

		if (length <= size.Width)
		{
			width = textSize.Width;
		}
		else
		{
			// When the text is too long, it solves for the text width that fits. With size.Width
			// 80, the example above gives (80-10)/0.866≈80.8, and longer text is cut with an
			// ellipsis.
			width = (float)((size.Width - textSize.Height * Math.Sin(range)) / Math.Cos(range));
		}

		// Half of the rotated height's horizontal share, for example 5 at 30 degrees. It shifts
		// the box away from the anchor along the text direction.
		float additionalMove = (float)(textSize.Height * Math.Sin(range)) / 2;

		graphics.TranslateTransform(point.X, point.Y);
		graphics.RotateTransform(-angle);

		RectangleF rect = RectangleF.Empty;

		// In Automatic mode a positive angle ends the text at the point, and a negative angle
		// starts it there. Inverted swaps the two cases.
		if (placement == BlockKind.Automatic)
		{
			if (angle > 0)
			{
				rect = new RectangleF(-width, 0, width, textSize.Height);
				format.Alignment = StringAlignment.Far;
				graphics.TranslateTransform(-additionalMove, 0);
			}
			else
			{
				rect = new RectangleF(0, 0, width, textSize.Height);
				format.Alignment = StringAlignment.Near;
				graphics.TranslateTransform(additionalMove, 0);
			}
			// Centres the text line on the anchor point across its thickness.
			rect.Y -= textSize.Height / 2;
		}
		else if (placement == BlockKind.Inverted)
		{
			if (angle >= 0)
			{
				rect = new RectangleF(0, 0, width, textSize.Height);
				format.Alignment = StringAlignment.Near;
				graphics.TranslateTransform(additionalMove, 0);
			}
			else
			{
				rect = new RectangleF(-width, 0, width, textSize.Height);
				format.Alignment = StringAlignment.Far;
				graphics.TranslateTransform(-additionalMove, 0);
			}
			rect.Y -= textSize.Height / 2;
		}
		else if (placement == BlockKind.Far)
		{
			rect = new RectangleF(-width, -textSize.Height / 2, width, textSize.Height);
			format.Alignment = StringAlignment.Far;
			graphics.TranslateTransform(-additionalMove, 0);
		}
		else
		{
			rect = new RectangleF(0, -textSize.Height / 2, width, textSize.Height);
			format.Alignment = StringAlignment.Near;
			graphics.TranslateTransform(additionalMove, 0);
		}

		// Adds three units of height so the last line has room to draw.
		rect.Height += 3;
		graphics.DrawString(text, font, brush, rect, format);
		graphics.ResetTransform();
	}

	/// <summary>
	/// LineLimit and ellipsis apply at 0 and 90 degrees. In the arbitrary-angle branch the flags
	/// are replaced by NoWrap, while the trimming setting stays.
	/// </summary>
	public static void DrawWrappedText(RenderContext graphics, Rectangle rect, string text, int angle, Font font, Color color,
		Alignment4 horizontalAlign, Alignment4 verticalAlign)
	{
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		format.Alignment = TextMeasurer2.ToStringAlignment(horizontalAlign);
		format.LineAlignment = TextMeasurer2.ToStringAlignment(verticalAlign);
		format.FormatFlags |= StringFormatFlags.LineLimit;
		format.Trimming = StringTrimming.EllipsisCharacter;

		int complexStep = Math.Abs(angle);
		if (complexStep == 0)
		{
			graphics.DrawString(text, font, new SolidBrush(color), rect, format);
		}
		else if (complexStep == 90)
		{
			graphics.TranslateTransform(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
			graphics.RotateTransform(-angle);

			rect = new Rectangle(-rect.Height / 2, -rect.Width / 2, rect.Height, rect.Width);

			graphics.DrawString(text, font, new SolidBrush(color), rect, format);
			graphics.ResetTransform();
		}
		else
		{
			double maximalWidth = Math.Sqrt(Math.Pow(rect.Width, 2) + Math.Pow(rect.Height, 2));

			format.FormatFlags = StringFormatFlags.NoWrap;
			SizeF size = graphics.MeasureString(text, font, (int)maximalWidth, format);

			graphics.TranslateTransform(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
			graphics.RotateTransform(-angle);
			RectangleF newRect = new RectangleF(-size.Width / 2, -size.Height / 2, size.Width, size.Height);

			graphics.DrawString(text, font, new SolidBrush(color), newRect, format);
			graphics.ResetTransform();
		}
	}

	/// <summary>
	/// Does nothing for fixed options or a rotation of zero or more. The flat test runs first, but
	/// it only matters for negative rotation.
	/// </summary>
	internal static void ResetCellState(ChartArea area)
	{
		if (area.GetOptions().IsFixed())
		{
			return;
		}

		bool isFlat = false;
		// When the value range collapses to a single value, the category and series axes are
		// hidden entirely below.
		if (area.GetValueCell().GetMinimum() == area.GetValueCell().GetMaximum())
		{
			isFlat = true;
		}

		if (area.GetRotation() >= 0)
		{
			return;
		}

		if (isFlat)
		{
			area.GetCategoryCell().SetAxisKind(AxisKind2.None);
			area.GetSeriesCell().SetAxisKind(AxisKind2.None);
			area.GetCategoryCell().SetVisible(false);
			area.GetSeriesCell().SetVisible(false);
			return;
		}

		// If the category axis is Standard or the value cell is not reversed, both axes lose their
		// kind but keep their visibility.
		if (area.GetCategoryCell().GetAxisKind() == AxisKind2.Standard || !area.GetValueCell().IsReversed())
		{
			area.GetCategoryCell().SetAxisKind(AxisKind2.None);
			area.GetSeriesCell().SetAxisKind(AxisKind2.None);
		}
	}

	/// <summary>
	/// Returns 0×0 when the cell has no axis kind or there are no texts. Otherwise it stores the
	/// largest label width and height on the cell and returns them.
	/// </summary>
	internal static Size MeasureColumns(RenderContext graphics, CellContext2 cell, ArrayList texts, Rectangle possiblePlotRect)
	{
		if (cell.GetAxisKind() == AxisKind2.None)
		{
			return new Size(0, 0);
		}

		if (texts.Count == 0)
		{
			return new Size(0, 0);
		}

		LabelStyle style = cell.GetLabelStyle();
		int referenceWidth = 250;
		SizeF possibleSize = new SizeF(0, 0);
		int count = texts.Count;
		// Integer division comes first: 500 over 3 texts gives 166, which is then scaled by the
		// cell's width factor.
		possibleSize.Width = (float)(possiblePlotRect.Width / count * cell.GetWidthFactor());
		possibleSize.Height = possiblePlotRect.Height * 0.5f;

		int maxWidth = 0;
		int maxHeight = 0;

		for (int i = 0; i < texts.Count; i++)
		{
			// Texts supplies only the count, and the strings come from cell.Values.
			string text = FormatCellValue(cell, cell.Values[i]);
			Size size = TextMeasurer2.MeasureText(graphics, text, style.GetAngle(), style.GetFont(), possibleSize, Alignment4.Center, Alignment4.Center);

			if (size.Width > maxWidth)
			{
				maxWidth = size.Width;
			}

			if (size.Height > maxHeight)
			{
				maxHeight = size.Height;
			}

			if (i == 0)
			{
				Size referenceSize = TextMeasurer2.MeasureText(cell.GetArea().GetRenderContext(), RecordTableEnumerator.GetString("", 12),
					style.GetAngle(), style.GetFont(), possiblePlotRect.Size, Alignment4.Center, Alignment4.Center);
				// Runs once per call and scales the existing value. A reference text 500 wide with
				// a scale of 1 gives 500×1/250=2.
				style.SetScale(referenceSize.Width * style.GetScale() / referenceWidth);
			}
		}

		cell.LabelWidth = maxWidth;
		cell.LabelHeight = maxHeight;
		return new Size(maxWidth, maxHeight);
	}
}
