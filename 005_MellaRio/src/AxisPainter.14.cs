/*
 * Lays out and draws axis labels for charts with multi-level category cells, and provides the text
 * drawing and measuring helpers that this layout uses. LayoutCellColumns walks label groups level
 * by level and places each label over the span of leaf cells it covers. It draws boundary ticks
 * from the axis line and hands nested children to LayoutCellList for their tick marks. The three
 * rotated-text drawers share one pattern: for a nonzero angle they translate to the centre of the
 * bounds, rotate, draw, then reset the transform. ResetCellState and MeasureCells adjust axis
 * layout state and label sizes before drawing.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct AxisPainter
{
	/// <summary>
	/// Each group is one label row. `level` moves outward by the tallest block plus `spacing` after
	/// each row, and `position` runs along the axis in steps of span × unitWidth, to the left when
	/// the axis is reversed.
	/// </summary>
	private static void LayoutCellColumns(RenderContext3 context, ArrayList[] groups, float start, float top, float spacing, bool downward, AxisRange axis, double unitWidth, LabelStyle style, TextAlignment lineAlignment, float axisLine, Rectangle bounds, bool horizontal)
	{
		TextMetrics metrics = style.GetAxis().GetMetrics();
		int rotation = 0;
		float level = top;
		for (int groupIndex = 0; groupIndex < groups.Length; groupIndex++)
		{
			IList group = groups[groupIndex];
			SizeF cellSize = new SizeF(0f, 0f);
			if (!horizontal)
			{
				// Integer division happens before the float cast: width 100 over 3 items gives 33.
				// A group with zero items makes this division throw.
				cellSize.Width = (float)(bounds.Width / group.Count);
				cellSize.Height = bounds.Height * 0.5f;
			}
			else
			{
				cellSize.Height = (float)(bounds.Height / group.Count);
				cellSize.Width = bounds.Width * 0.5f;
			}
			// One block size is shared by every label in the group, so all labels in a row get the
			// same rectangle size.
			Size blockSize = MeasureTextBlock(context, group, rotation, style, cellSize);
			float position = start;
			for (int itemIndex = 0; itemIndex < group.Count; itemIndex++)
			{
				LabelItem2 item = (LabelItem2)group[itemIndex];
				string text = TextFormatter2.FormatValue(metrics.GetNumberFormat(), item.GetValue(), item.GetSourceFormat(), item.IsSourceLinked());
				// The span is the number of list items under this label, so a parent label is as
				// wide as all the cells it covers.
				int span = CountListItems(item);
				float width = (float)(span * unitWidth);
				float left;
				if (axis.IsReversed())
				{
					// The label is centred on the midpoint of its span. For example, position 50,
					// span 2, unitWidth 20 gives width 40, so left is 70 − blockWidth/2 going
					// forward. On a reversed axis the span lies to the left, so left is 30 −
					// blockWidth/2.
					left = position - width / 2f - blockSize.Width / 2;
				}
				else
				{
					left = position + width / 2f - blockSize.Width / 2;
				}
				// When drawing downward the block starts at `level`; otherwise it ends at `level`,
				// so its bottom touches the current row line.
				float y;
				if (downward)
				{
					y = level;
				}
				else
				{
					y = level - blockSize.Height;
				}
				RectangleF rect = new RectangleF(left, y, blockSize.Width, blockSize.Height);
				DrawEllipsizedText(context, Rectangle.Round(rect), text, rotation, style.GetFont(), style.GetColor(), TextAlignment.Center, lineAlignment);
				// This tick marks the leading boundary of the item. The closing boundary of the
				// last item is drawn after the loop.
				axis.GetLineDrawer().DrawLine(position, axisLine, position, level);
				// Child ticks are only drawn when the axis edge is not Flat. They reach one row
				// further out than this row, which separates the children under their parent
				// label.
				if (axis.GetEdge() != EdgeKind.Flat && item.GetChildren() != null)
				{
					float childLevel;
					if (downward)
					{
						childLevel = level + (spacing + blockSize.Height);
					}
					else
					{
						childLevel = level - (spacing + blockSize.Height);
					}
					LayoutCellList(context, item.GetChildren(), position, axisLine, childLevel, downward, axis, unitWidth);
				}
				if (axis.IsReversed())
				{
					position -= width;
				}
				else
				{
					position += width;
				}
			}
			// `position` now sits past the last item, so this draws the group's closing boundary
			// tick.
			axis.GetLineDrawer().DrawLine(position, axisLine, position, level);
			if (downward)
			{
				level += spacing + blockSize.Height;
			}
			else
			{
				level -= spacing + blockSize.Height;
			}
		}
	}

	/// <summary>
	/// The caller has already drawn the first boundary. This method advances `position` before each
	/// draw, so it places one tick at the trailing edge of every child span. No text is drawn here.
	/// </summary>
	private static void LayoutCellList(RenderContext3 context, ItemList2 items, float start, float axisLine, float level, bool downward, AxisRange axis, double unitWidth)
	{
		float position = start;
		for (int i = 0; i < items.Count; i++)
		{
			LabelItem2 item = (LabelItem2)items.GetItem(i);
			int span = CountListItems(item);
			float width = (float)(span * unitWidth);
			if (axis.IsReversed())
			{
				position -= width;
			}
			else
			{
				position += width;
			}
			axis.GetLineDrawer().DrawLine(position, axisLine, position, level);
		}
	}

	/// <summary>
	/// Maps the axis's cell kind to the matching axis on its metrics. Any kind not listed in the
	/// switch returns null.
	/// </summary>
	internal static AxisRange ResolveTextSource(AxisRange axis)
	{
		AxisRange result = null;
		switch (axis.GetCellKind())
		{
		case CellKind2.Category:
			result = axis.GetMetrics().GetCategoryAxis();
			break;
		case CellKind2.Series:
			result = axis.GetMetrics().GetSeriesAxis();
			break;
		case CellKind2.SecondaryValue:
			result = axis.GetMetrics().GetSecondaryValueAxis();
			break;
		case CellKind2.Value:
			result = axis.GetMetrics().GetValueAxis();
			break;
		}
		return result;
	}

	/// <summary>
	/// At angle 0 the text is drawn straight into the bounds. At ±90 the rectangle is swapped to
	/// height × width and centred on the rotated origin. Any other angle measures the text
	/// unwrapped and centres the measured box. The absolute value picks the branch, but the signed
	/// rotation sets the direction.
	/// </summary>
	public static void DrawRotatedText(RenderContext3 context, Rectangle bounds, string text, int rotation, Font font, Color color, TextAlignment alignment, TextAlignment lineAlignment)
	{
		StringFormat stringFormat = new StringFormat();
		stringFormat.Alignment = TextLayoutHelper.ToStringAlignment(alignment);
		stringFormat.LineAlignment = TextLayoutHelper.ToStringAlignment(lineAlignment);
		int angle = Math.Abs(rotation);
		if (angle != 0)
		{
			if (angle == 90)
			{
				context.Translate(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
				context.Rotate(-rotation);
				// After the 90° rotation, the old height becomes the line width. The rectangle is
				// centred on the translated origin, so it covers the original bounds.
				bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
				context.DrawString(text, font, new SolidBrush(color), bounds, stringFormat);
				context.ResetTransform();
			}
			else
			{
				// The diagonal is the longest straight line that fits in the bounds, so it serves
				// as the width limit when measuring tilted text.
				double diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2.0) + Math.Pow(bounds.Height, 2.0));
				// This assignment replaces any existing flags with NoWrap only.
				stringFormat.FormatFlags = StringFormatFlags.NoWrap;
				SizeF textSize = context.MeasureString(text, font, (int)diagonal, stringFormat);
				context.Translate(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
				context.Rotate(-rotation);
				RectangleF rect = new RectangleF((0f - textSize.Width) / 2f, (0f - textSize.Height) / 2f, textSize.Width, textSize.Height);
				context.DrawString(text, font, new SolidBrush(color), rect, stringFormat);
				context.ResetTransform();
			}
		}
		else
		{
			context.DrawString(text, font, new SolidBrush(color), bounds, stringFormat);
		}
	}

	/// <summary>
	/// Same three branches as DrawRotatedText, but it uses typographic formatting. Ellipsis
	/// trimming is set only in the 90° branch.
	/// </summary>
	public static void DrawEllipsizedText(RenderContext3 context, Rectangle bounds, string text, int rotation, Font font, Color color, TextAlignment alignment, TextAlignment lineAlignment)
	{
		StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.Alignment = TextLayoutHelper.ToStringAlignment(alignment);
		stringFormat.LineAlignment = TextLayoutHelper.ToStringAlignment(lineAlignment);
		int angle = Math.Abs(rotation);
		if (angle != 0)
		{
			if (angle == 90)
			{
				context.Translate(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
				context.Rotate(-rotation);
				bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
				stringFormat.Trimming = StringTrimming.EllipsisCharacter;
				context.DrawString(text, font, new SolidBrush(color), bounds, stringFormat);
				context.ResetTransform();
			}
			else
			{
				double diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2.0) + Math.Pow(bounds.Height, 2.0));
				stringFormat.FormatFlags = StringFormatFlags.NoWrap;
				SizeF textSize = context.MeasureString(text, font, (int)diagonal, stringFormat);
				context.Translate(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
				context.Rotate(-rotation);
				RectangleF rect = new RectangleF((0f - textSize.Width) / 2f, (0f - textSize.Height) / 2f, textSize.Width, textSize.Height);
				context.DrawString(text, font, new SolidBrush(color), rect, stringFormat);
				context.ResetTransform();
			}
		}
		else
		{
			context.DrawString(text, font, new SolidBrush(color), bounds, stringFormat);
		}
	}

	/// <summary>
	/// Draws text tilted about an anchor point and shortens it so its horizontal footprint fits
	/// area.Width. An angle outside −90..90, or exactly 0, throws.
	/// </summary>
	internal static void DrawAngledText(RenderContext3 context, string text, PointF origin, SizeF area, int angle, Font font, Color color, ContentMode mode)
	{
		if (angle > 90 || angle < -90 || angle == 0)
		{
			throw new Exception(RecordTableEnumerator.b("順药ӓڷޮݝܜۣ٦٥؅ۥھښߧځܤ۳̳ίֳѰڴإ؄ٙ'\0", 3));
		}
		SolidBrush solidBrush = new SolidBrush(color);
		StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.Trimming = StringTrimming.EllipsisCharacter;
		SizeF textSize = context.MeasureString(text, font, origin, new StringFormat(StringFormat.GenericTypographic));
		double radians = Math.Abs(angle) / 180.0 * Math.PI;
		// This is the horizontal footprint of the rotated text box, w·cos + h·sin. For a 100×10
		// text at 30°: 86.6 + 5 = 91.6.
		float extent = (float)(textSize.Width * Math.Cos(radians) + textSize.Height * Math.Sin(radians));
		float length = 0f;
		if (extent <= area.Width)
		{
			length = textSize.Width;
		}
		else
		{
			// This solves the footprint formula for the width that fits. With area.Width 80 in the
			// example above, (80 − 5) / 0.866 ≈ 86.6, and ellipsis trimming cuts the rest.
			length = (float)((area.Width - textSize.Height * Math.Sin(radians)) / Math.Cos(radians));
		}
		// Half of the height's horizontal projection, 2.5 in the example. It nudges the box along
		// the text direction so the rotated corner lines up with the anchor.
		float shift = (float)(textSize.Height * Math.Sin(radians)) / 2f;
		context.Translate(origin.X, origin.Y);
		context.Rotate(-angle);
		RectangleF rect = RectangleF.Empty;
		// Top and Bottom choose which side of the anchor the text extends to from the angle's
		// sign; the signs are mirrored between the two modes. Left always ends the text at the
		// anchor, and every other mode starts it there.
		switch (mode)
		{
		case ContentMode.Top:
			if (angle <= 0)
			{
				rect = new RectangleF(0f, 0f, length, textSize.Height);
				stringFormat.Alignment = StringAlignment.Near;
				context.Translate(shift, 0f);
			}
			else
			{
				rect = new RectangleF(0f - length, 0f, length, textSize.Height);
				stringFormat.Alignment = StringAlignment.Far;
				context.Translate(0f - shift, 0f);
			}
			rect.Y -= textSize.Height / 2f;
			break;
		case ContentMode.Bottom:
			if (angle >= 0)
			{
				rect = new RectangleF(0f, 0f, length, textSize.Height);
				stringFormat.Alignment = StringAlignment.Near;
				context.Translate(shift, 0f);
			}
			else
			{
				rect = new RectangleF(0f - length, 0f, length, textSize.Height);
				stringFormat.Alignment = StringAlignment.Far;
				context.Translate(0f - shift, 0f);
			}
			rect.Y -= textSize.Height / 2f;
			break;
		case ContentMode.Left:
			rect = new RectangleF(0f - length, (0f - textSize.Height) / 2f, length, textSize.Height);
			stringFormat.Alignment = StringAlignment.Far;
			context.Translate(0f - shift, 0f);
			break;
		default:
			rect = new RectangleF(0f, (0f - textSize.Height) / 2f, length, textSize.Height);
			stringFormat.Alignment = StringAlignment.Near;
			context.Translate(shift, 0f);
			break;
		}
		rect.Height += 3f;
		context.DrawString(text, font, solidBrush, rect, stringFormat);
		context.ResetTransform();
	}

	/// <summary>
	/// Like DrawEllipsizedText, but LineLimit and ellipsis trimming apply in both the 0° and 90°
	/// branches.
	/// </summary>
	public static void DrawWrappedRotatedText(RenderContext3 context, Rectangle bounds, string text, int rotation, Font font, Color color, TextAlignment alignment, TextAlignment lineAlignment)
	{
		StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.Alignment = TextLayoutHelper.ToStringAlignment(alignment);
		stringFormat.LineAlignment = TextLayoutHelper.ToStringAlignment(lineAlignment);
		stringFormat.FormatFlags |= StringFormatFlags.LineLimit;
		stringFormat.Trimming = StringTrimming.EllipsisCharacter;
		int angle = Math.Abs(rotation);
		if (angle != 0)
		{
			if (angle == 90)
			{
				context.Translate(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
				context.Rotate(-rotation);
				bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
				context.DrawString(text, font, new SolidBrush(color), bounds, stringFormat);
				context.ResetTransform();
			}
			else
			{
				double diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2.0) + Math.Pow(bounds.Height, 2.0));
				// This assignment replaces LineLimit with NoWrap, so text drawn in this branch is
				// a single line.
				stringFormat.FormatFlags = StringFormatFlags.NoWrap;
				SizeF textSize = context.MeasureString(text, font, (int)diagonal, stringFormat);
				context.Translate(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
				context.Rotate(-rotation);
				RectangleF rect = new RectangleF((0f - textSize.Width) / 2f, (0f - textSize.Height) / 2f, textSize.Width, textSize.Height);
				context.DrawString(text, font, new SolidBrush(color), rect, stringFormat);
				context.ResetTransform();
			}
		}
		else
		{
			context.DrawString(text, font, new SolidBrush(color), bounds, stringFormat);
		}
	}

	/// <summary>
	/// Does nothing for a fixed owner or a non-negative direction. Otherwise it turns off the
	/// layout of both category axes. If the value axis range is empty (min equals max), both axes
	/// are also hidden. Otherwise their layout is turned off only when the category layout is High
	/// or the value axis is not reversed.
	/// </summary>
	internal static void ResetCellState(TextMetrics metrics)
	{
		if (metrics.GetOwner().IsFixed())
		{
			return;
		}
		bool flat = false;
		if (metrics.GetValueAxis().GetMaximum() == metrics.GetValueAxis().GetMinimum())
		{
			flat = true;
		}
		if (metrics.GetDirection() >= 0)
		{
			return;
		}
		if (flat)
		{
			metrics.GetCategoryAxis().SetLayoutMode(LayoutMode2.None);
			metrics.GetSecondaryCategoryAxis().SetLayoutMode(LayoutMode2.None);
			metrics.GetCategoryAxis().SetVisible(false);
			metrics.GetSecondaryCategoryAxis().SetVisible(false);
			return;
		}
		if (metrics.GetCategoryAxis().GetLayoutMode() == LayoutMode2.High || !metrics.GetValueAxis().IsReversed())
		{
			metrics.GetCategoryAxis().SetLayoutMode(LayoutMode2.None);
			metrics.GetSecondaryCategoryAxis().SetLayoutMode(LayoutMode2.None);
		}
	}

	/// <summary>
	/// Returns the largest label width and the largest label height, taken separately, so they may
	/// come from different labels. It also stores them on the axis. Layout None or an empty cell
	/// list gives 0×0.
	/// </summary>
	internal static Size MeasureCells(RenderContext3 context, AxisRange axis, ArrayList cells, Rectangle bounds)
	{
		if (axis.GetLayoutMode() == LayoutMode2.None)
		{
			return new Size(0, 0);
		}
		if (cells.Count == 0)
		{
			return new Size(0, 0);
		}
		LabelStyle style = axis.GetLabelStyle();
		int scaleBase = 250;
		SizeF cellSize = new SizeF(0f, 0f);
		TextMetrics metrics = axis.GetMetrics();
		int count = cells.Count;
		// Integer division happens first: 400 / 3 = 133, then times a width ratio of 0.8 gives
		// 106.4 per cell.
		cellSize.Width = (float)(bounds.Width / count * axis.GetWidthRatio());
		cellSize.Height = bounds.Height * 0.5f;
		int maxWidth = 0;
		int maxHeight = 0;
		for (int i = 0; i < cells.Count; i++)
		{
			string text = "";
			// Labels are read by the same index as cells, so the axis needs at least cells.Count
			// labels.
			text = FormatCellText(axis, axis.Labels[i]);
			Size size = TextLayoutHelper.MeasureRotatedText(context, text, style.GetRotation(), style.GetFont(), cellSize, TextAlignment.Center, TextAlignment.Center);
			if (size.Width > maxWidth)
			{
				maxWidth = size.Width;
			}
			if (size.Height > maxHeight)
			{
				maxHeight = size.Height;
			}
			// Only on the first pass is a sample string measured against the full bounds, and the
			// text scale is rescaled relative to 250. A sample width of 125 with scale 1 gives a
			// new scale of 0.5.
			if (i == 0)
			{
				Size sampleSize = TextLayoutHelper.MeasureRotatedText(metrics.GetRenderContext(), RecordTableEnumerator.b("", 5), style.GetRotation(), style.GetFont(), bounds.Size, TextAlignment.Center, TextAlignment.Center);
				axis.GetLabelStyle().SetTextScale(sampleSize.Width * axis.GetLabelStyle().GetTextScale() / scaleBase);
			}
		}
		axis.LabelWidth = maxWidth;
		axis.LabelHeight = maxHeight;
		return new Size(maxWidth, maxHeight);
	}
}
