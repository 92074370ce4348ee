/*
 * Draws axis labels in nested levels with tick lines between them, and provides helpers that draw
 * text flat, at 90 degrees or at other angles. LayoutColumns goes through the label levels one at
 * a time. It measures each level, centres each label over the span of its leaf cells, and passes
 * expanded children to LayoutRow to draw their boundary lines. The text helpers move the context
 * to the centre of the bounds, rotate it, draw the text and then call ResetTransform.
 * MeasureLayout stores the largest label size on the canvas, and ApplyStyleState may hide the
 * category axes based on the value axis and cross value.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelPainter
{
	/// <summary>
	/// Each entry of columns is one level of labels. For every level, x starts again at startX, and
	/// top moves by spacing plus that level's measured height, down or up depending on downward.
	/// </summary>
	private static void LayoutColumns(RenderContext context, ArrayList[] columns, float startX, float startY, float spacing, bool downward, ChartCanvas canvas, double unit, ChartLabelStyle style, Alignment verticalAlignment, float lineTop, Rectangle bounds, bool vertical)
	{
		PlotArea2 plotArea = style.Owner().PlotArea();
		// Rotation is fixed at zero, so every level is measured and drawn as flat text.
		int rotation = 0;
		float top = startY;
		for (int column = 0; column < columns.Length; column++)
		{
			IList items = columns[column];
			SizeF cellSize = new SizeF(0f, 0f);
			// Integer division splits the bounds evenly, so a 100-high bounds with 3 items gives
			// cells 33 high. A level with no items throws DivideByZeroException here.
			if (vertical)
			{
				cellSize.Height = (float)(bounds.Height / items.Count);
				cellSize.Width = (float)bounds.Width * 0.5f;
			}
			else
			{
				cellSize.Width = (float)(bounds.Width / items.Count);
				cellSize.Height = (float)bounds.Height * 0.5f;
			}
			Size blockSize = MeasureItems(context, items, rotation, style, cellSize);
			float x = startX;
			for (int n = 0; n < items.Count; n++)
			{
				LabelItem item = (LabelItem)items[n];
				string text = TextFormatter.FormatLabel(plotArea.NumberFormat(), item.Value(), item.Label(), item.Key());
				int leafCount = CountLeaves((CellCollection)item);
				// The item's span along the axis: 3 leaves with unit 20 give a span of 60.
				float span = (float)(leafCount * unit);
				float left;
				// Centres the text block on the middle of the span. For example, x=100, span 60
				// and block width 40 give left = 100+30-20 = 110 when not reversed; when reversed
				// the block is centred at x-30 instead.
				if (canvas.IsReversed())
				{
					left = x - span / 2f - blockSize.Width / 2;
				}
				else
				{
					left = x + span / 2f - blockSize.Width / 2;
				}
				// When downward is set the text hangs below top; otherwise its bottom edge sits on
				// top.
				float textTop = downward ? top : top - blockSize.Height;
				RectangleF rectangleF = new RectangleF(left, textTop, (float)blockSize.Width, (float)blockSize.Height);
				DrawEllipsizedText(context, Rectangle.Round(rectangleF), text, rotation, style.Font(), style.Color(), Alignment.Center, verticalAlignment);
				// Draws the tick at the item's starting edge. The far edge of the item is drawn as
				// the next item's start, or by the line after the loop.
				canvas.LineRenderer().DrawLine(x, lineTop, x, top);
				// Children are laid out one level further out, and only when labels are not
				// collapsed.
				if (canvas.GetLabelPosition() != LabelPosition.Collapsed && item.Children() != null)
				{
					float childTop = downward ? top + (spacing + blockSize.Height) : top - (spacing + blockSize.Height);
					LayoutRow(context, item.Children(), x, lineTop, childTop, downward, canvas, unit);
				}
				if (canvas.IsReversed())
				{
					x -= span;
				}
				else
				{
					x += span;
				}
			}
			// Closes the far edge of the last item in the level.
			canvas.LineRenderer().DrawLine(x, lineTop, x, top);
			if (downward)
			{
				top += spacing + blockSize.Height;
			}
			else
			{
				top -= spacing + blockSize.Height;
			}
		}
	}

	/// <summary>
	/// Draws one line after each child's span. The child's starting edge is not drawn here, because
	/// the caller has already drawn it at startX.
	/// </summary>
	private static void LayoutRow(RenderContext context, ItemList items, float startX, float lineTop, float lineBottom, bool downward, ChartCanvas canvas, double unit)
	{
		float span = default(float);
		float position = startX;
		for (int i = 0; i < items.Count; i++)
		{
			LabelItem item = (LabelItem)(object)items.GetItem(i);
			int leafCount = CountLeaves((CellCollection)item);
			span = (float)(leafCount * unit);
			if (canvas.IsReversed())
			{
				position -= span;
			}
			else
			{
				position += span;
			}
			canvas.LineRenderer().DrawLine(position, lineTop, position, lineBottom);
		}
	}

	/// <summary>
	/// Maps the canvas kind to the matching axis of its plot area. Any other kind returns null, so
	/// callers must handle a null result.
	/// </summary>
	internal static ChartCanvas ResolveSubobject(ChartCanvas canvas)
	{
		switch (canvas.Kind())
		{
		case CellValueType.Primary:
			return canvas.PlotArea().ValueAxis();
		case CellValueType.Category:
			return canvas.PlotArea().CategoryAxis();
		case CellValueType.Series:
			return canvas.PlotArea().SeriesAxis();
		case CellValueType.Secondary:
			return canvas.PlotArea().SecondaryValueAxis();
		default:
			return null;
		}
	}

	public static void DrawRotatedText(RenderContext context, Rectangle bounds, string text, int rotation, Font font, Color color, Alignment horizontalAlignment, Alignment verticalAlignment)
	{
		StringFormat stringFormat = new StringFormat();
		stringFormat.Alignment = TextMeasurer.ToStringAlignment(horizontalAlignment);
		stringFormat.LineAlignment = TextMeasurer.ToStringAlignment(verticalAlignment);
		// Only the absolute angle chooses the case. The sign still sets the direction through
		// Rotate(-rotation).
		int angle = Math.Abs(rotation);
		switch (angle)
		{
		case 0:
			context.DrawString(text, font, new SolidBrush(color), bounds, stringFormat);
			break;
		case 90:
		{
			context.Translate(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
			context.Rotate(-rotation);
			// Swaps width and height around the new origin, so that after the 90-degree turn the
			// layout box covers the original bounds.
			Rectangle layoutRectangle = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
			context.DrawString(text, font, new SolidBrush(color), layoutRectangle, stringFormat);
			context.ResetTransform();
			break;
		}
		default:
		{
			// Text at other angles is measured unwrapped, with the bounds' diagonal as the width
			// limit. Bounds of 30x40 give 50. The text is then drawn centred on the bounds' centre
			// and can extend past them.
			double diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2.0) + Math.Pow(bounds.Height, 2.0));
			// This assignment replaces all format flags instead of adding to them.
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			SizeF textSize = context.MeasureString(text, font, (int)diagonal, stringFormat);
			context.Translate(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
			context.Rotate(-rotation);
			RectangleF layoutRectangle2 = new RectangleF((0f - textSize.Width) / 2f, (0f - textSize.Height) / 2f, textSize.Width, textSize.Height);
			context.DrawString(text, font, new SolidBrush(color), layoutRectangle2, stringFormat);
			context.ResetTransform();
			break;
		}
		}
	}

	public static void DrawEllipsizedText(RenderContext context, Rectangle bounds, string text, int rotation, Font font, Color color, Alignment horizontalAlignment, Alignment verticalAlignment)
	{
		// Unlike DrawRotatedText, this uses GenericTypographic layout. It sets ellipsis trimming
		// only in the 90-degree case.
		StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.Alignment = TextMeasurer.ToStringAlignment(horizontalAlignment);
		stringFormat.LineAlignment = TextMeasurer.ToStringAlignment(verticalAlignment);
		int angle = Math.Abs(rotation);
		switch (angle)
		{
		case 0:
			context.DrawString(text, font, new SolidBrush(color), bounds, stringFormat);
			break;
		case 90:
		{
			context.Translate(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
			context.Rotate(-rotation);
			Rectangle layoutRectangle = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
			stringFormat.Trimming = StringTrimming.EllipsisCharacter;
			context.DrawString(text, font, new SolidBrush(color), layoutRectangle, stringFormat);
			context.ResetTransform();
			break;
		}
		default:
		{
			double diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2.0) + Math.Pow(bounds.Height, 2.0));
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			SizeF textSize = context.MeasureString(text, font, (int)diagonal, stringFormat);
			context.Translate(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
			context.Rotate(-rotation);
			RectangleF layoutRectangle2 = new RectangleF((0f - textSize.Width) / 2f, (0f - textSize.Height) / 2f, textSize.Width, textSize.Height);
			context.DrawString(text, font, new SolidBrush(color), layoutRectangle2, stringFormat);
			context.ResetTransform();
			break;
		}
		}
	}

	internal static void DrawAngledText(RenderContext context, string text, PointF origin, SizeF maxSize, int angle, Font font, Color color, AlignmentMode mode)
	{
		// The angle must be nonzero and within -90..90; any other value throws.
		if (angle > 90 || angle < -90 || angle == 0)
		{
			throw new Exception("");
		}
		Brush brush = new SolidBrush(color);
		StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.Trimming = StringTrimming.EllipsisCharacter;
		SizeF textSize = context.MeasureString(text, font, origin, new StringFormat(StringFormat.GenericTypographic));
		double radians = Math.Abs(angle) / 180.0 * 3.1415926535897931;
		// The horizontal footprint of the rotated text box. Text 100 wide and 10 high at 30
		// degrees gives 100*0.866 + 10*0.5 ≈ 91.6.
		float rotatedWidth = (float)((double)textSize.Width * Math.Cos(radians) + (double)textSize.Height * Math.Sin(radians));
		float width;
		if (rotatedWidth <= maxSize.Width)
		{
			width = textSize.Width;
		}
		else
		{
			// When the footprint is too wide, this solves for the text width that fits. With
			// maxSize.Width 60, (60-5)/0.866 ≈ 63.5. The ellipsis trimming then shortens the text
			// to that width.
			width = (float)((maxSize.Width - textSize.Height * Math.Sin(radians)) / Math.Cos(radians));
		}
		// Half the vertical component of the text height. The text is shifted by this amount away
		// from the origin on the side it is aligned to.
		float offset = (float)(textSize.Height * Math.Sin(radians)) / 2f;
		context.Translate(origin.X, origin.Y);
		context.Rotate(-angle);
		bool alignFar;
		// Auto ends positive angles at the origin, and Opposite does so for negative angles. Any
		// other mode aligns far only for End.
		if (mode == AlignmentMode.Auto)
		{
			alignFar = angle > 0;
		}
		else if (mode == AlignmentMode.Opposite)
		{
			alignFar = angle < 0;
		}
		else
		{
			alignFar = mode == AlignmentMode.End;
		}
		RectangleF rectangleF;
		if (alignFar)
		{
			rectangleF = new RectangleF(0f - width, 0f, width, textSize.Height);
			stringFormat.Alignment = StringAlignment.Far;
			context.Translate(0f - offset, 0f);
		}
		else
		{
			rectangleF = new RectangleF(0f, 0f, width, textSize.Height);
			stringFormat.Alignment = StringAlignment.Near;
			context.Translate(offset, 0f);
		}
		// Centres the line vertically on the origin. The height gets 3 units more than the
		// measured height.
		rectangleF.Y -= textSize.Height / 2f;
		rectangleF.Height += 3f;
		context.DrawString(text, font, brush, rectangleF, stringFormat);
		context.ResetTransform();
	}

	public static void DrawWrappedText(RenderContext context, Rectangle bounds, string text, int rotation, Font font, Color color, Alignment horizontalAlignment, Alignment verticalAlignment)
	{
		StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.Alignment = TextMeasurer.ToStringAlignment(horizontalAlignment);
		stringFormat.LineAlignment = TextMeasurer.ToStringAlignment(verticalAlignment);
		// LineLimit shows only whole lines and ellipsis trims any overflow. Because NoWrap is not
		// set, text wraps in the 0 and 90-degree cases.
		stringFormat.FormatFlags |= StringFormatFlags.LineLimit;
		stringFormat.Trimming = StringTrimming.EllipsisCharacter;
		int angle = Math.Abs(rotation);
		switch (angle)
		{
		case 0:
			context.DrawString(text, font, new SolidBrush(color), bounds, stringFormat);
			break;
		case 90:
		{
			context.Translate(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
			context.Rotate(-rotation);
			Rectangle layoutRectangle = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
			context.DrawString(text, font, new SolidBrush(color), layoutRectangle, stringFormat);
			context.ResetTransform();
			break;
		}
		default:
		{
			double diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2.0) + Math.Pow(bounds.Height, 2.0));
			// This replaces the flags, so the angled case drops LineLimit and draws a single
			// unwrapped line.
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			SizeF textSize = context.MeasureString(text, font, (int)diagonal, stringFormat);
			context.Translate(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
			context.Rotate(-rotation);
			RectangleF layoutRectangle2 = new RectangleF((0f - textSize.Width) / 2f, (0f - textSize.Height) / 2f, textSize.Width, textSize.Height);
			context.DrawString(text, font, new SolidBrush(color), layoutRectangle2, stringFormat);
			context.ResetTransform();
			break;
		}
		}
	}

	internal static void ApplyStyleState(PlotArea2 plotArea)
	{
		// Manual layout is left untouched.
		if (plotArea.Layout().IsManual())
		{
			return;
		}
		bool emptyRange = false;
		if (plotArea.ValueAxis().Minimum() == plotArea.ValueAxis().Maximum())
		{
			emptyRange = true;
		}
		// Only a negative cross value goes on to change the category axes.
		if (plotArea.CrossValue() >= 0)
		{
			return;
		}
		// When the value range is empty, both category axes are hidden and also disabled.
		// Otherwise they are only hidden, and only when the category layout is Auto or the value
		// axis is not reversed.
		if (emptyRange)
		{
			plotArea.CategoryAxis().SetLayoutMode(LayoutMode.Hidden);
			plotArea.SecondaryCategoryAxis().SetLayoutMode(LayoutMode.Hidden);
			plotArea.CategoryAxis().SetEnabled(false);
			plotArea.SecondaryCategoryAxis().SetEnabled(false);
		}
		else if (plotArea.CategoryAxis().GetLayoutMode() == LayoutMode.Auto || !plotArea.ValueAxis().IsReversed())
		{
			plotArea.CategoryAxis().SetLayoutMode(LayoutMode.Hidden);
			plotArea.SecondaryCategoryAxis().SetLayoutMode(LayoutMode.Hidden);
		}
	}

	internal static Size MeasureLayout(RenderContext context, ChartCanvas canvas, ArrayList labels, Rectangle bounds)
	{
		// A hidden axis or an empty label list measures as zero and leaves the canvas fields
		// unchanged.
		if (canvas.GetLayoutMode() == LayoutMode.Hidden)
		{
			return new Size(0, 0);
		}
		if (labels.Count == 0)
		{
			return new Size(0, 0);
		}
		ChartLabelStyle style = canvas.LabelStyle();
		int baseWidth = 250;
		SizeF cellSize = new SizeF(0f, 0f);
		canvas.PlotArea();
		int count = labels.Count;
		// Integer division runs before the ratio is applied. A width of 500 with 3 labels and
		// ratio 0.8 gives 166*0.8 = 132.8.
		cellSize.Width = (float)(bounds.Width / count * canvas.WidthRatio());
		cellSize.Height = (float)bounds.Height * 0.5f;
		int maxWidth = 0;
		int maxHeight = 0;
		for (int i = 0; i < labels.Count; i++)
		{
			// Indexes canvas.Labels using the count of labels, so canvas.Labels needs at least
			// that many entries.
			string text = GetLabelText(canvas, canvas.Labels[i]);
			Size size = TextMeasurer.MeasureText(context, text, style.Rotation(), style.Font(), cellSize, Alignment.Center, Alignment.Center);
			// Width and height are maximised separately, so they can come from different labels.
			if (maxWidth <= size.Width)
			{
				maxWidth = size.Width;
			}
			if (maxHeight <= size.Height)
			{
				maxHeight = size.Height;
			}
			// On the first label only, measures an empty string over the full bounds and sets the
			// style width to that width times Scale, divided by 250.
			if (i == 0)
			{
				Size sample = TextMeasurer.MeasureText(canvas.PlotArea().Context(), "", style.Rotation(), style.Font(), bounds.Size, Alignment.Center, Alignment.Center);
				canvas.LabelStyle().SetWidth(sample.Width * canvas.LabelStyle().Scale() / baseWidth);
			}
		}
		// The canvas keeps the same maximum size that is returned to the caller.
		canvas.LabelWidth = maxWidth;
		canvas.LabelHeight = maxHeight;
		return new Size(maxWidth, maxHeight);
	}
}
