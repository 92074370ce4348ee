/*
 * Draws multi-level axis labels with their separator lines, and provides text drawing helpers that
 * can rotate text and trim it with an ellipsis. LayoutColumns walks the label levels row by row
 * and centres each label over its span. For each item with children it calls LayoutItems, which
 * marks the children's boundaries with lines on the next row. The text helpers translate and
 * rotate the RenderContext around an anchor, then call ResetTransform after drawing. That clears
 * any transform the caller had set as well. ResolveTarget picks the owner's axis that matches a
 * node's kind, and ClearSelectionState hides category tick labels for some series.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

internal partial struct LabelRenderer
{
	/// <summary>
	/// Each entry of levels is one row of labels. levelY moves by spacing plus that row's measured
	/// label height, downward or upward. Each item spans CountNestedItems(item) * unitWidth,
	/// starting from startX. The text angle is fixed at 0.
	/// </summary>
	private static void LayoutColumns(RenderContext context, ArrayList[] levels, float startX, float startY, float spacing, bool downward, LayoutNode node, double unitWidth, TextStyle style, Alignment4 verticalAlignment, float baseY, Rectangle bounds, bool vertical)
	{
		int angle = 0;
		float levelY = startY;
		IList items;
		SizeF cellSize;
		Size labelSize;
		for (int i = 0; i < levels.Length; i++)
		{
			items = levels[i];
			cellSize = new SizeF(0f, 0f);
			if (vertical)
			{
				// The division happens on ints before the cast, so Height 100 with 3 items gives
				// 33, not 33.33. An empty level throws DivideByZeroException.
				cellSize.Height = (float)(bounds.Height / items.Count);
				cellSize.Width = (float)bounds.Width * 0.5f;
			}
			else
			{
				cellSize.Width = (float)(bounds.Width / items.Count);
				cellSize.Height = (float)bounds.Height * 0.5f;
			}
			// One size is measured for the whole row, so every label in a level shares the same
			// width and height.
			labelSize = LabelRenderer.MeasureItemsSize(context, items, angle, style, cellSize);
			float x = startX;
			for (int j = 0; j < items.Count; j++)
			{
				CellValue3 item = (CellValue3)items[j];
				string text = TextFormatter2.FormatValue(node.GetOwner().GetFormatProvider(), item.GetValue(), item.GetFormatCode(), item.GetFormatIndex());
				int count = LabelRenderer.CountNestedItems(item);
				// Example: 3 nested items with unitWidth 20 give width 60. With x = 100 and a
				// label 40 wide, left = 100 + 30 - 20 = 110, which centres the label at 130, the
				// middle of the span 100 to 160.
				float width = (float)((double)count * unitWidth);
				float left;
				if (node.IsReversed())
				{
					// When reversed, the span extends to the left of x, so the label is centred at
					// x - width / 2.
					left = x - width / 2f - (float)(labelSize.Width / 2);
				}
				else
				{
					left = x + width / 2f - (float)(labelSize.Width / 2);
				}
				float top;
				if (downward)
				{
					top = levelY;
				}
				else
				{
					// Going upward, the label's bottom edge sits on levelY instead of its top.
					top = levelY - (float)labelSize.Height;
				}
				RectangleF labelRectangle = new RectangleF(left, top, (float)labelSize.Width, (float)labelSize.Height);
				LabelRenderer.DrawAlignedText(context, Rectangle.Round(labelRectangle), text, angle, style.GetFont(), style.GetColor(), Alignment4.Center, verticalAlignment);
				// Marks the leading edge of this item's span with a line from baseY to the current
				// row.
				LineRenderer.DrawLine(context, x, baseY, x, levelY, node.GetLineStyle());
				if (node.GetEdge() != EdgeKind.Hidden && item.GetChildren() != null)
				{
					float childY;
					if (downward)
					{
						// childY is one row beyond the current one, in the same direction that
						// levelY advances.
						childY = levelY + (spacing + (float)labelSize.Height);
					}
					else
					{
						childY = levelY - (spacing + (float)labelSize.Height);
					}
					LabelRenderer.LayoutItems(context, item.GetChildren(), x, baseY, childY, downward, node, unitWidth);
				}
				if (node.IsReversed())
				{
					x -= width;
				}
				else
				{
					x += width;
				}
			}
			// After the inner loop, x sits at the far edge of the last span, so this line closes
			// the row.
			LineRenderer.DrawLine(context, x, baseY, x, levelY, node.GetLineStyle());
			if (downward)
			{
				levelY += spacing + (float)labelSize.Height;
			}
			else
			{
				levelY -= spacing + (float)labelSize.Height;
			}
		}
	}

	/// <summary>
	/// x moves before each line is drawn, so lines fall on each child's trailing edge. The caller's
	/// line already covers the leading edge. Example: startX 100, children with counts 1 and 2,
	/// unitWidth 20 give lines at 120 and 160. No labels are drawn and there is no further
	/// recursion.
	/// </summary>
	private static void LayoutItems(RenderContext context, ItemList2 items, float startX, float startY, float endY, bool downward, LayoutNode node, double unitWidth)
	{
		float x = startX;
		for (int i = 0; i < items.Count; i++)
		{
			CellValue3 item = (CellValue3)(object)items.GetItem(i);
			int count = LabelRenderer.CountNestedItems(item);
			float width = (float)((double)count * unitWidth);
			if (node.IsReversed())
			{
				x -= width;
			}
			else
			{
				x += width;
			}
			LineRenderer.DrawLine(context, x, startY, x, endY, node.GetLineStyle());
		}
	}

	/// <summary>
	/// Returns null for any node kind not listed here.
	/// </summary>
	internal static LayoutNode ResolveTarget(LayoutNode node)
	{
		LayoutNode target = null;
		if (node.GetKind() == NodeKind2.Value)
		{
			target = node.GetOwner().GetValueAxis();
		}
		else if (node.GetKind() == NodeKind2.Series)
		{
			target = node.GetOwner().GetSeriesAxis();
		}
		else if (node.GetKind() == NodeKind2.Category)
		{
			target = node.GetOwner().GetCategoryAxis();
		}
		else if (node.GetKind() == NodeKind2.SecondaryValue)
		{
			target = node.GetOwner().GetSecondaryValueAxis();
		}
		return target;
	}

	/// <summary>
	/// Uses three cases. Angle 0 draws straight into bounds. Angle ±90 rotates about the box centre
	/// and swaps width and height, so the text wraps within the turned box. Any other angle
	/// measures the text unwrapped, up to the box diagonal, and centres it on the box centre.
	/// </summary>
	public static void DrawAlignedText(RenderContext context, Rectangle bounds, string text, int angle, Font font, Color color, Alignment4 horizontalAlignment, Alignment4 verticalAlignment)
	{
		StringFormat stringFormat = new StringFormat();
		stringFormat.Alignment = TextMeasure.ToStringAlignment(horizontalAlignment);
		stringFormat.LineAlignment = TextMeasure.ToStringAlignment(verticalAlignment);
		int absoluteAngle = Math.Abs(angle);
		if (absoluteAngle != 0)
		{
			if (absoluteAngle == 90)
			{
				context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
				// The angle is negated because GDI+ rotates clockwise for positive angles on a
				// y-down surface, so a positive angle turns the text counterclockwise.
				context.RotateTransform((float)(-(float)angle));
				// Example: a box 40 wide and 100 high becomes (-50, -20, 100, 40), which is
				// centred on the translated origin.
				bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
				context.DrawString(text, font, new SolidBrush(color), bounds, stringFormat);
				context.ResetTransform();
			}
			else
			{
				double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2.0) + Math.Pow((double)bounds.Height, 2.0));
				// Plain assignment replaces every format flag with NoWrap only.
				stringFormat.FormatFlags = StringFormatFlags.NoWrap;
				SizeF sizeF = context.MeasureString(text, font, (int)diagonal, stringFormat);
				context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
				context.RotateTransform((float)(-(float)angle));
				RectangleF rectangleF = new RectangleF(-sizeF.Width / 2f, -sizeF.Height / 2f, sizeF.Width, sizeF.Height);
				context.DrawString(text, font, new SolidBrush(color), rectangleF, stringFormat);
				context.ResetTransform();
			}
		}
		else
		{
			context.DrawString(text, font, new SolidBrush(color), bounds, stringFormat);
		}
	}

	/// <summary>
	/// The text's horizontal extent after rotation is w·cos + h·sin. If that exceeds maxSize.Width,
	/// the layout width is shrunk until the rotated extent fits, and EllipsisCharacter trimming
	/// cuts the text. Example at angle 0: text 120 wide with maxSize.Width 80 gets width 80.
	/// </summary>
	internal static void DrawTruncatedString(RenderContext context, string text, PointF location, SizeF maxSize, int angle, Font font, Color color, BlockKind position)
	{
		Brush brush = new SolidBrush(color);
		try
		{
			StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
			stringFormat.Trimming = StringTrimming.EllipsisCharacter;
			// Measures with a fresh typographic format rather than stringFormat, so trimming does
			// not affect the measured size.
			SizeF sizeF = context.MeasureString(text, font, location, new StringFormat(StringFormat.GenericTypographic));
			double radians = Math.Abs((double)angle) / 180.0 * 3.1415926535897931;
			float rotatedWidth = (float)(sizeF.Width * Math.Cos(radians) + sizeF.Height * Math.Sin(radians));
			float width = 0f;
			if ((double)rotatedWidth <= maxSize.Width)
			{
				width = sizeF.Width;
			}
			else
			{
				width = (float)(((double)maxSize.Width - (double)sizeF.Height * Math.Sin(radians)) / Math.Cos(radians));
			}
			// Half of the rotated height's horizontal share, used to shift the text sideways away
			// from the anchor point.
			float offset = (float)(sizeF.Height * Math.Sin(radians)) / 2f;
			context.TranslateTransform(location.X, location.Y);
			context.RotateTransform((float)(-(float)angle));
			RectangleF layoutRectangle = RectangleF.Empty;
			// For Top, positive angles right-align the text so it ends at the anchor, and other
			// angles left-align it from the anchor. Bottom uses the opposite sign test, so both
			// positions treat angle 0 as Near.
			if (position == BlockKind.Top)
			{
				if (angle > 0)
				{
					layoutRectangle = new RectangleF(-width, 0f, width, sizeF.Height);
					stringFormat.Alignment = StringAlignment.Far;
					context.TranslateTransform(-offset, 0f);
				}
				else
				{
					layoutRectangle = new RectangleF(0f, 0f, width, sizeF.Height);
					stringFormat.Alignment = StringAlignment.Near;
					context.TranslateTransform(offset, 0f);
				}
				// Moves the box up by half its height so the text is centred vertically on the
				// anchor.
				layoutRectangle.Y -= sizeF.Height / 2f;
			}
			else if (position == BlockKind.Bottom)
			{
				if (angle >= 0)
				{
					layoutRectangle = new RectangleF(0f, 0f, width, sizeF.Height);
					stringFormat.Alignment = StringAlignment.Near;
					context.TranslateTransform(offset, 0f);
				}
				else
				{
					layoutRectangle = new RectangleF(-width, 0f, width, sizeF.Height);
					stringFormat.Alignment = StringAlignment.Far;
					context.TranslateTransform(-offset, 0f);
				}
				layoutRectangle.Y -= sizeF.Height / 2f;
			}
			else if (position == BlockKind.Left)
			{
				// Left places the text so it ends at the anchor. Any other position starts the
				// text at the anchor.
				layoutRectangle = new RectangleF(-width, -sizeF.Height / 2f, width, sizeF.Height);
				stringFormat.Alignment = StringAlignment.Far;
				context.TranslateTransform(-offset, 0f);
			}
			else
			{
				layoutRectangle = new RectangleF(0f, -sizeF.Height / 2f, width, sizeF.Height);
				stringFormat.Alignment = StringAlignment.Near;
				context.TranslateTransform(offset, 0f);
			}
			layoutRectangle.Height += 3f;
			context.DrawString(text, font, brush, layoutRectangle, stringFormat);
			context.ResetTransform();
		}
		finally
		{
			// Runs even if measuring or drawing throws, so the brush is always disposed.
			if (brush != null)
			{
				((IDisposable)brush).Dispose();
			}
		}
	}

	/// <summary>
	/// Same transform handling as DrawAlignedText. At angle 0 and ±90, however, the typographic
	/// format with LineLimit and ellipsis trimming shows only whole lines and ends cut text with an
	/// ellipsis. Any other angle keeps the ellipsis but replaces LineLimit with NoWrap.
	/// </summary>
	public static void DrawTextInBox(RenderContext context, Rectangle bounds, string text, int angle, Font font, Color color, Alignment4 horizontalAlignment, Alignment4 verticalAlignment)
	{
		StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.Alignment = TextMeasure.ToStringAlignment(horizontalAlignment);
		stringFormat.LineAlignment = TextMeasure.ToStringAlignment(verticalAlignment);
		stringFormat.FormatFlags |= StringFormatFlags.LineLimit;
		stringFormat.Trimming = StringTrimming.EllipsisCharacter;
		int absoluteAngle = Math.Abs(angle);
		if (absoluteAngle != 0)
		{
			if (absoluteAngle == 90)
			{
				context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
				context.RotateTransform((float)(-(float)angle));
				bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
				context.DrawString(text, font, new SolidBrush(color), bounds, stringFormat);
				context.ResetTransform();
			}
			else
			{
				double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2.0) + Math.Pow((double)bounds.Height, 2.0));
				// Plain assignment drops the LineLimit flag set above, leaving only NoWrap.
				stringFormat.FormatFlags = StringFormatFlags.NoWrap;
				SizeF sizeF = context.MeasureString(text, font, (int)diagonal, stringFormat);
				context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
				context.RotateTransform((float)(-(float)angle));
				RectangleF rectangleF = new RectangleF(-sizeF.Width / 2f, -sizeF.Height / 2f, sizeF.Width, sizeF.Height);
				context.DrawString(text, font, new SolidBrush(color), rectangleF, stringFormat);
				context.ResetTransform();
			}
		}
		else
		{
			context.DrawString(text, font, new SolidBrush(color), bounds, stringFormat);
		}
	}

	/// <summary>
	/// The checks run in order. A locked series returns first. Any series with an index of 0 or
	/// more also returns unchanged. For the remaining series, a flat value axis hides both category
	/// axes completely. Otherwise, tick labels are hidden on both category axes only when the
	/// primary axis uses the Standard position.
	/// </summary>
	internal static void ClearSelectionState(ChartSeries series)
	{
		if (series.GetOptions().IsLocked())
		{
			return;
		}
		bool isFlat = false;
		// A value axis whose minimum equals its maximum counts as flat.
		if (series.GetValueAxis().GetMinimum() == series.GetValueAxis().GetMaximum())
		{
			isFlat = true;
		}
		if (series.GetIndex() >= 0)
		{
			return;
		}
		if (isFlat)
		{
			series.GetCategoryAxis().SetTickLabelPosition(AxisKind2.Hidden);
			series.GetSecondaryCategoryAxis().SetTickLabelPosition(AxisKind2.Hidden);
			series.GetCategoryAxis().SetVisible(false);
			series.GetSecondaryCategoryAxis().SetVisible(false);
			return;
		}
		if (series.GetCategoryAxis().GetTickLabelPosition() == AxisKind2.Standard)
		{
			series.GetCategoryAxis().SetTickLabelPosition(AxisKind2.Hidden);
			series.GetSecondaryCategoryAxis().SetTickLabelPosition(AxisKind2.Hidden);
		}
	}
}
