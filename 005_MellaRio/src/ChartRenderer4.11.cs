/*
 * Lays out and draws rows of grouped chart labels with tick lines between groups, and provides
 * text helpers that draw rotated or trimmed strings. DrawColumnRows walks each row, measures every
 * label once per row, centres each label over the span its item covers, and draws a vertical line
 * at each boundary. When the series border style is not None, it hands an item's child list to
 * DrawItemSequence, which adds lines at the child boundaries one row further out. Labels go
 * through DrawRotatedText, and the other text helpers share the same pattern of placing the origin
 * at the text and then laying the text out around it.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer4
{
	private static void DrawColumnRows(RenderContext2 context, ArrayList[] rows, float startX, float top, float spacing, bool upward, ChartSeries2 series, double unitWidth, TextStyle style, TextAlignment lineAlignment, float lineBottom, Rectangle bounds, bool vertical)
	{
		// Rotation is fixed at 0, so every label here takes the unrotated branch of
		// DrawRotatedText.
		int rotation = 0;
		// rowY is the edge where the current row starts; it moves outward by one label height plus
		// spacing after each row.
		float rowY = top;
		for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
		{
			IList row = rows[rowIndex];
			SizeF available = new SizeF(0f, 0f);
			if (!vertical)
			{
				// Integer division that is truncated before the cast, so a width of 205 shared by
				// 4 items gives 51. A row with no items throws DivideByZeroException here.
				available.Width = (float)(bounds.Width / row.Count);
				available.Height = bounds.Height * 0.5f;
			}
			else
			{
				available.Height = (float)(bounds.Height / row.Count);
				available.Width = bounds.Width * 0.5f;
			}
			// One size is measured for the whole row, so every label in the row gets the same box,
			// and the row advance uses that one height.
			Size labelSize = MeasureTextSize(context, row, rotation, style, available);
			float x = startX;
			for (int itemIndex = 0; itemIndex < row.Count; itemIndex++)
			{
				CellValue3 item = (CellValue3)row[itemIndex];
				string text = TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
				// The span an item covers is proportional to its nested item count; for example, 3
				// nested items at a unitWidth of 20 give a width of 60.
				int count = CountNestedItems(item);
				float width = (float)(count * unitWidth);
				float left;
				if (series.__n44cb730c420480a0477b505a())
				{
					// When this flag is set, x walks leftward, so the span's centre is x -
					// width/2. With x=100, width 60 and a label 30 wide, left is 100-30-15=55.
					left = x - width / 2f - labelSize.Width / 2;
				}
				else
				{
					// The label is centred on the span's middle; with the same numbers, left is
					// 100+30-15=115.
					left = x + width / 2f - labelSize.Width / 2;
				}
				float labelTop;
				// When upward, the label hangs below rowY; otherwise its bottom edge sits on rowY.
				if (upward)
				{
					labelTop = rowY;
				}
				else
				{
					labelTop = rowY - labelSize.Height;
				}
				RectangleF labelBounds = new RectangleF(left, labelTop, (float)labelSize.Width, (float)labelSize.Height);
				DrawRotatedText(context, Rectangle.Round(labelBounds), text, rotation, style.__n5feceb66ffc86f38d952786c(), style.__n6b86b273ff34fce19d6b804e(), TextAlignment.Center, lineAlignment);
				// The line at x marks the start boundary of the current item and runs from the
				// shared baseline lineBottom out to this row.
				LineRenderer.DrawLine(context, x, lineBottom, x, rowY, series.pae());
				if (series.__n3fdba35f04dc8c462986c992() != BorderStyle8.None && item.__nef2d127de37b942baad06145() != null)
				{
					float childY;
					if (upward)
					{
						// Child lines reach one row beyond the current one, in the same direction
						// that rows advance.
						childY = rowY + (spacing + labelSize.Height);
					}
					else
					{
						childY = rowY - (spacing + labelSize.Height);
					}
					DrawItemSequence(context, item.__nef2d127de37b942baad06145(), x, lineBottom, childY, upward, series, unitWidth);
				}
				// x moves to the item's far boundary, which becomes the next item's start.
				if (series.__n44cb730c420480a0477b505a())
				{
					x -= width;
				}
				else
				{
					x += width;
				}
			}
			// After the loop, x is the far edge of the last item, so this draws the closing
			// boundary that the per-item lines do not draw.
			LineRenderer.DrawLine(context, x, lineBottom, x, rowY, series.pae());
			if (!upward)
			{
				rowY -= spacing + labelSize.Height;
			}
			else
			{
				rowY += spacing + labelSize.Height;
			}
		}
	}

	private static void DrawItemSequence(RenderContext2 context, ItemList4 items, float startX, float lineBottom, float lineTop, bool upward, ChartSeries2 series, double unitWidth)
	{
		// The parent has already drawn the start boundary at startX, so only the end boundaries
		// are drawn here.
		float x = startX;
		for (int index = 0; index < items.Count; index++)
		{
			CellValue3 item = (CellValue3)(object)items.__n5feceb66ffc86f38d952786c(index);
			int count = CountNestedItems(item);
			float width = (float)(count * unitWidth);
			// x advances before the line is drawn, so each line lands on a child's end boundary.
			// With startX 100, child counts 1 and 2, and a unitWidth of 20, the lines fall at 120
			// and 160.
			if (series.__n44cb730c420480a0477b505a())
			{
				x -= width;
			}
			else
			{
				x += width;
			}
			LineRenderer.DrawLine(context, x, lineBottom, x, lineTop, series.pae());
		}
	}

	internal static ChartSeries2 SelectSourceElement(ChartSeries2 series)
	{
		// An anchor mode that matches none of the four cases returns null, so callers must handle
		// null.
		ChartSeries2 result = null;
		switch (series.pac())
		{
			case AnchorMode2.PrimaryCategory:
			{
				result = series.pab().ahcu();
				break;
			}
			case AnchorMode2.PrimaryValue:
			{
				result = series.pab().__n4a44dc15364204a80fe80e90();
				break;
			}
			case AnchorMode2.SecondaryCategory:
			{
				result = series.pab().ahcv();
				break;
			}
			case AnchorMode2.SecondaryValue:
			{
				result = series.pab().ahco();
				break;
			}
		}
		return result;
	}

	/// <summary>
	///     在paint对象的指定矩形范围绘制字符串数据。
	/// </summary>
	/// <param name="p_ToPaint">自定义的画笔对象。</param>
	/// <param name="p_Rectangle">绘制的位置定义。</param>
	/// <param name="p_PrintData">打印字符串数据。</param>
	/// <param name="p_Rotation">p_Graphics 对象按逆时针的旋转角度。</param>
	/// <param name="p_LabelFont">对象的字体。</param>
	/// <param name="p_Color">对象的颜色。</param>
	/// <param name="p_TextAligment">绘制文字的方向（水平对齐的方式）。</param>
	/// <param name="p_LineAlignment">绘制文字的方向（竖直对齐的方式）。</param>
	public static void DrawRotatedText(RenderContext2 p_ToPaint,
					Rectangle p_Rectangle,
					string p_PrintData,
					int p_Rotation,
					Font p_LabelFont,
					Color p_Color,
					TextAlignment p_TextAligment,
					TextAlignment p_LineAlignment)
	{
		StringFormat stringFormat;
		stringFormat = new StringFormat();
		// Both alignments are translated from the chart's TextAlignment into StringAlignment
		// values.
		stringFormat.Alignment = TextMeasurer.msz(p_TextAligment);
		stringFormat.LineAlignment = TextMeasurer.msz(p_LineAlignment);
		int angle;
		angle = Math.Abs(p_Rotation);
		// The switch uses the absolute angle, so -90 also takes the 90 case; the sign still sets
		// the turn direction through -p_Rotation.
		switch (angle)
		{
			case 0:
			{
				p_ToPaint.__n5feceb66ffc86f38d952786c(p_PrintData, p_LabelFont, (Brush)new SolidBrush(p_Color), p_Rectangle, stringFormat);
				break;
			}
			case 90:
			{
				// The origin moves to the rectangle's centre, using integer halves, before the
				// turn so that the text rotates about the middle of the label box.
				p_ToPaint.__n4e07408562bedb8b60ce05c1((float)(p_Rectangle.Left + p_Rectangle.Width / 2), (float)(p_Rectangle.Top + p_Rectangle.Height / 2));
				p_ToPaint.__n5feceb66ffc86f38d952786c((float)(-p_Rotation));
				// Width and height are swapped and the rectangle is centred on the origin, so
				// after a quarter turn the box covers the same screen area as the original one.
				p_Rectangle = new Rectangle(-p_Rectangle.Height / 2, -p_Rectangle.Width / 2, p_Rectangle.Height, p_Rectangle.Width);
				p_ToPaint.__n5feceb66ffc86f38d952786c(p_PrintData, p_LabelFont, (Brush)new SolidBrush(p_Color), p_Rectangle, stringFormat);
				p_ToPaint.__n4e07408562bedb8b60ce05c1();
				break;
			}
			default:
			{
				double diagonal;
				// For any other angle, the box's diagonal is the widest the rotated text could
				// run, so it serves as the width limit when measuring.
				diagonal = Math.Sqrt(Math.Pow((double)p_Rectangle.Width, 2.0) + Math.Pow((double)p_Rectangle.Height, 2.0));
				// This assignment replaces all earlier format flags with NoWrap only, which keeps
				// the text on a single line.
				stringFormat.FormatFlags = StringFormatFlags.NoWrap;
				SizeF textSize;
				textSize = p_ToPaint.__n5feceb66ffc86f38d952786c(p_PrintData, p_LabelFont, (int)diagonal, stringFormat);
				p_ToPaint.__n4e07408562bedb8b60ce05c1((float)(p_Rectangle.Left + p_Rectangle.Width / 2), (float)(p_Rectangle.Top + p_Rectangle.Height / 2));
				p_ToPaint.__n5feceb66ffc86f38d952786c((float)(-p_Rotation));
				RectangleF textBounds;
				// The text is drawn at its measured size and centred on the origin, not fitted to
				// p_Rectangle, so longer text can extend past the original box.
				textBounds = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
				p_ToPaint.__n5feceb66ffc86f38d952786c(p_PrintData, p_LabelFont, (Brush)new SolidBrush(p_Color), textBounds, stringFormat);
				p_ToPaint.__n4e07408562bedb8b60ce05c1();
				break;
			}
		}
	}

	internal static void DrawEllipsizedText(RenderContext2 context, string text, PointF anchor, SizeF available, int rotation, Font font, Color color, AlignmentKind5 alignment)
	{
		using (Brush brush = new SolidBrush(color))
		{
			StringFormat format = new StringFormat(StringFormat.GenericTypographic);
			format.Trimming = StringTrimming.EllipsisCharacter;
			// The size is measured with a fresh typographic format that has no trimming, so
			// textSize is the full, untrimmed extent.
			SizeF textSize = context.__n5feceb66ffc86f38d952786c(text, font, anchor, new StringFormat(StringFormat.GenericTypographic));
			double radians = Math.Abs(rotation) / 180d * Math.PI;
			// The horizontal extent of the rotated text box is w*cos + h*sin. For w=100, h=20 and
			// 30°, that is 86.6+10=96.6.
			float rotatedWidth = (float)(textSize.Width * Math.Cos(radians) + textSize.Height * Math.Sin(radians));
			float textWidth = 0f;
			if (rotatedWidth <= available.Width)
			{
				textWidth = textSize.Width;
			}
			else
			{
				// If the text is too wide, the width is solved so that the rotated extent equals
				// the available width. With 80 available, (80-10)/0.866≈80.8, and the ellipsis
				// trimming then cuts the text to that width. As the angle nears 90, cos approaches
				// 0 and this width grows without bound.
				textWidth = (float)((available.Width - textSize.Height * Math.Sin(radians)) / Math.Cos(radians));
			}
			// Half the height's horizontal projection is used to nudge the text along its own
			// axis, away from the anchor, after rotation.
			float shift = (float)(textSize.Height * Math.Sin(radians)) / 2f;
			context.__n4e07408562bedb8b60ce05c1(anchor.X, anchor.Y);
			context.__n5feceb66ffc86f38d952786c((float)(-rotation));
			bool alignFar;
			// A far alignment makes the text end at the anchor instead of starting there. Bottom
			// and Top choose this from the sign of the rotation, Left always chooses it, and any
			// other value starts the text at the anchor.
			switch (alignment)
			{
				case AlignmentKind5.Bottom:
				{
					alignFar = rotation > 0;
					break;
				}
				case AlignmentKind5.Top:
				{
					alignFar = rotation < 0;
					break;
				}
				case AlignmentKind5.Left:
				{
					alignFar = true;
					break;
				}
				default:
				{
					alignFar = false;
					break;
				}
			}
			RectangleF layout;
			if (alignFar)
			{
				layout = new RectangleF(-textWidth, -textSize.Height / 2f, textWidth, textSize.Height);
				format.Alignment = StringAlignment.Far;
				context.__n4e07408562bedb8b60ce05c1(-shift, 0f);
			}
			else
			{
				layout = new RectangleF(0f, -textSize.Height / 2f, textWidth, textSize.Height);
				format.Alignment = StringAlignment.Near;
				context.__n4e07408562bedb8b60ce05c1(shift, 0f);
			}
			// The layout box is made 3 units taller than the measured height, with its top edge
			// unchanged.
			layout.Height += 3f;
			context.__n5feceb66ffc86f38d952786c(text, font, brush, layout, format);
			context.__n4e07408562bedb8b60ce05c1();
		}
	}

	/// <summary>
	///     在paint对象的指定矩形范围绘制字符串数据。
	/// </summary>
	/// <param name="p_ToPaint">自定义的画笔对象。</param>
	/// <param name="p_Rectangle">绘制的位置定义。</param>
	/// <param name="p_PrintData">打印字符串数据。</param>
	/// <param name="p_Rotation">p_Graphics 对象按逆时针的旋转角度。</param>
	/// <param name="p_LabelFont">对象的字体。</param>
	/// <param name="p_Color">对象的颜色。</param>
	/// <param name="p_TextAligment">绘制文字的方向（水平对齐的方式）。</param>
	/// <param name="p_LineAlignment">绘制文字的方向（竖直对齐的方式）。</param>
	public static void DrawLimitedText(RenderContext2 p_ToPaint,
					Rectangle p_Rectangle,
					string p_PrintData,
					int p_Rotation,
					Font p_LabelFont,
					Color p_Color,
					TextAlignment p_TextAligment,
					TextAlignment p_LineAlignment)
	{
		StringFormat stringFormat;
		// This starts from the typographic format and adds LineLimit and ellipsis trimming, so
		// text that does not fit the box is cut with an ellipsis rather than shown partly.
		stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.Alignment = TextMeasurer.msz(p_TextAligment);
		stringFormat.LineAlignment = TextMeasurer.msz(p_LineAlignment);
		stringFormat.FormatFlags |= StringFormatFlags.LineLimit;
		stringFormat.Trimming = StringTrimming.EllipsisCharacter;
		int angle;
		angle = Math.Abs(p_Rotation);
		switch (angle)
		{
			case 0:
			{
				p_ToPaint.__n5feceb66ffc86f38d952786c(p_PrintData, p_LabelFont, (Brush)new SolidBrush(p_Color), p_Rectangle, stringFormat);
				break;
			}
			case 90:
			{
				p_ToPaint.__n4e07408562bedb8b60ce05c1((float)(p_Rectangle.Left + p_Rectangle.Width / 2), (float)(p_Rectangle.Top + p_Rectangle.Height / 2));
				p_ToPaint.__n5feceb66ffc86f38d952786c((float)(-p_Rotation));
				p_Rectangle = new Rectangle(-p_Rectangle.Height / 2, -p_Rectangle.Width / 2, p_Rectangle.Height, p_Rectangle.Width);
				p_ToPaint.__n5feceb66ffc86f38d952786c(p_PrintData, p_LabelFont, (Brush)new SolidBrush(p_Color), p_Rectangle, stringFormat);
				p_ToPaint.__n4e07408562bedb8b60ce05c1();
				break;
			}
			default:
			{
				double diagonal;
				diagonal = Math.Sqrt(Math.Pow((double)p_Rectangle.Width, 2.0) + Math.Pow((double)p_Rectangle.Height, 2.0));
				// As in DrawRotatedText, this drops LineLimit and keeps only NoWrap, but the
				// ellipsis trimming set above still applies.
				stringFormat.FormatFlags = StringFormatFlags.NoWrap;
				SizeF textSize;
				textSize = p_ToPaint.__n5feceb66ffc86f38d952786c(p_PrintData, p_LabelFont, (int)diagonal, stringFormat);
				p_ToPaint.__n4e07408562bedb8b60ce05c1((float)(p_Rectangle.Left + p_Rectangle.Width / 2), (float)(p_Rectangle.Top + p_Rectangle.Height / 2));
				p_ToPaint.__n5feceb66ffc86f38d952786c((float)(-p_Rotation));
				RectangleF textBounds;
				textBounds = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
				p_ToPaint.__n5feceb66ffc86f38d952786c(p_PrintData, p_LabelFont, (Brush)new SolidBrush(p_Color), textBounds, stringFormat);
				p_ToPaint.__n4e07408562bedb8b60ce05c1();
				break;
			}
		}
	}

	internal static void UpdateSessionState(ChartModel4 model)
	{
		// The method returns before any change if this flag is set or if the value checked below
		// is zero or greater.
		if (model.ahct().aham())
		{
			return;
		}
		// sameRange compares the two values read from ahcu(); the comparison is made once and used
		// after the next guard.
		bool sameRange = model.ahcu().__nf5ca38f748a1d6eaf726b8a4() == model.ahcu().__n4b227777d4dd1fc61c6f884f();
		if (model.__n59e19706d51d39f66711c265() >= 0)
		{
			return;
		}
		if (sameRange)
		{
			// When the two values are equal, both axes switch to Text and the setting passed false
			// is turned off on each.
			model.__n4a44dc15364204a80fe80e90().ozw(ValueKind8.Text);
			model.ahcw().ozw(ValueKind8.Text);
			model.__n4a44dc15364204a80fe80e90().__n2c624232cdd221771294dfbb(false);
			model.ahcw().__n2c624232cdd221771294dfbb(false);
			return;
		}
		// Otherwise, both axes switch to Text only if the first one is currently Category, and the
		// other setting is left unchanged.
		if (model.__n4a44dc15364204a80fe80e90().__n6f4b6612125fb3a0daecd279() == ValueKind8.Category)
		{
			model.__n4a44dc15364204a80fe80e90().ozw(ValueKind8.Text);
			model.ahcw().ozw(ValueKind8.Text);
		}
	}
}
