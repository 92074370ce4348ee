/*
 * Measures and paints a data table under a chart: column labels from the axis values, optional
 * grouped level labels, one row per legend item with an optional marker, and each point's
 * formatted value in its column. MeasureContent stores each series' padded text size in
 * series.size_0, MeasureHeight sizes the header and level labels and passes the header height to
 * grid.method_14, and PaintGrid places rows from the stored sizes, so the measuring calls must run
 * first. A reversed axis flips column and point order.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal struct ListPainter
{
	internal static void PaintGrid(IGraphicsCanvas canvas, GridContext grid, bool showAllItems)
	{
		// Nothing is drawn when the chart's first flag is false or chart.method_8().method_22() is
		// true.
		if (!grid.method_0().__n0af72d3f56f39a01b652fd81() || grid.method_0().method_8().method_22())
		{
			return;
		}
		ChartModel chart = grid.method_0();
		// The current hint is saved for restoring at the end; switching to antialiasing and
		// restoring are guarded by the same condition.
		TextRenderingHint previousHint = chart.__n0961b355f556faa2ab4820cc().GetTextRenderingHint();
		if (chart.method_3().method_2().method_4())
		{
			chart.__n0961b355f556faa2ab4820cc().SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		chart.__n991d20d00bd0d38a1b51956d();
		bool reversed = chart.method_1().__n7031245003a5041e8b66955c();
		int x = grid.rectangle_0.X;
		int y = grid.rectangle_0.Y;
		int width = grid.rectangle_0.Width;
		Size headerSize = grid.method_9();
		int height = headerSize.Height + grid.method_11();
		LineDrawer.smethod_2(canvas, chart.method_6());
		ArrayList rows = grid.method_7().method_4(true, showAllItems);
		Rectangle tableRect = new Rectangle(x, y, width, height);
		// tableRect spans the header strip; legendRect holds the rows, widened leftward by the
		// header width and starting method_11 below y, e.g. x 100 and header width 60 give a left
		// edge of 40.
		Rectangle legendRect = new Rectangle(x - headerSize.Width, y + grid.method_11(), width + headerSize.Width, headerSize.Height);
		if (grid.__n2eae939c432cbe7b133931cf())
		{
			LineRenderer.smethod_7(canvas, tableRect, grid.method_1());
			LineRenderer.smethod_7(canvas, legendRect, grid.method_1());
		}
		if (grid.__n11f5f00af612a1c8b6a3a653())
		{
			float lineY = legendRect.Top;
			// Separators accumulate row heights from legendRect.Top and stop one row short:
			// heights 20, 25 and 30 from top 50 give lines at 70 and 95, none under the last row.
			for (int i = 0; i < rows.Count - 1; i++)
			{
				ChartSeries2 rowSeries = ((RowEntry)rows[i]).method_5();
				float left = legendRect.Left;
				lineY += (float)rowSeries.size_0.Height;
				float right = legendRect.Right;
				float endY = lineY;
				LineRenderer.smethod_0(canvas, left, lineY, right, endY, grid.method_1());
			}
		}
		int columnCount = chart.method_7().method_12();
		Font font = grid.__nd0b1ff1bafc37092aa95337a();
		using (Brush brush = new SolidBrush(grid.__n062b12bea3ec66de6cd2e411()))
		{
			// Columns split the width evenly, e.g. 600 over 4 gives 150; when reversed, column j
			// shows axis value columnCount - j - 1.
			float columnWidth = (float)width / (float)columnCount;
			for (int j = 0; j < columnCount; j++)
			{
				if (grid.__n8c2322e783cdc074e0cac1c7())
				{
					float lineX = (float)x + columnWidth * (float)j;
					float lineTop = tableRect.Top;
					float lineX2 = lineX;
					float lineBottom = lineTop + grid.method_13();
					LineRenderer.smethod_0(canvas, lineX, lineTop, lineX2, lineBottom, grid.method_1());
				}
				int index = j;
				if (reversed)
				{
					index = columnCount - j - 1;
				}
				// An index past the axis values yields an empty label; otherwise the ToString text
				// only decides whether the formatted text replaces it.
				string label = ((index > chart.method_7().method_0().Count - 1) ? "" : ((AxisValue)chart.method_7().method_0()[index]).imethod_0().ToString());
				RectangleF labelRect = new RectangleF((float)x + (float)j * columnWidth, (float)(y + grid.method_2()), columnWidth, (float)(grid.method_13() - grid.method_2()));
				if (label != "")
				{
					label = LabelLayout.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), ((AxisValue)chart.method_7().method_0()[index]).imethod_0(), ((AxisValue)chart.method_7().method_0()[index]).imethod_4(), ((AxisValue)chart.method_7().method_0()[index]).imethod_2());
				}
				StringFormat labelFormat = new StringFormat(StringFormat.GenericTypographic)
				{
					LineAlignment = StringAlignment.Near,
					Alignment = StringAlignment.Center
				};
				canvas.DrawStringFormattedRectF(label, font, brush, labelRect, labelFormat);
			}
			ArrayList[] levels = chart.method_7().method_4();
			// Level labels need at least one level and one axis value; levels[0][0] is read next,
			// so the first level must not be empty.
			if (levels != null && levels.Length != 0 && chart.method_7().method_0().Count > 0)
			{
				Axis axis = chart.method_1();
				float spacing = grid.method_2();
				AxisValue firstValue = (AxisValue)((IList)levels[0])[0];
				string text = LabelLayout.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), firstValue.imethod_0(), firstValue.imethod_4(), firstValue.imethod_2());
				TextMeasurer2.MeasureRotatedTextForSize(axis.method_6().__n0961b355f556faa2ab4820cc(), text, 0, font, new Size(width, grid.method_11()), TextAlignmentMode.const_1, TextAlignmentMode.const_1);
				float lineTop = y;
				// With downward false, DrawLevelLabels stacks levels upward from legendRect.Top; a
				// reversed axis starts at the right edge because spans are then subtracted.
				bool downward = false;
				float startY = legendRect.Top;
				float startX = ((!reversed) ? tableRect.Left : tableRect.Right);
				DrawLevelLabels(canvas, levels, startX, startY, spacing, downward, axis, columnWidth, grid, TextAlignmentMode.const_1, lineTop, tableRect, unused: false);
			}
			float rowTop = legendRect.Top;
			for (int k = 0; k < rows.Count; k++)
			{
				ChartSeries2 series = ((RowEntry)rows[k]).method_5();
				PointF location = new PointF((float)legendRect.Left + (float)grid.method_3(), rowTop + (float)grid.method_2());
				float textWidth = series.size_0.Width;
				float textHeight = series.size_0.Height;
				// With markers on, the marker sits method_4 from the left at width method_5, and
				// the text is shifted right and narrowed by their sum, e.g. 4 + 16 moves it 20.
				if (grid.__n511cbb2579c9869ac4ef4c5d())
				{
					RectangleF markerRect = new RectangleF((float)legendRect.Left + (float)grid.method_4(), rowTop + (float)grid.method_2(), grid.method_5(), grid.method_8());
					PaintItemMarker(canvas, grid, markerRect, series);
					location.X += (float)grid.method_4() + (float)grid.method_5();
					textWidth -= (float)grid.method_4() + (float)grid.method_5();
				}
				string cellText = series.__n0009b288f2f9d148c5230d5a();
				RectangleF layoutRectangle = new RectangleF(location.X, location.Y, textWidth, textHeight);
				StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
				canvas.DrawStringFormattedRectF(cellText, font, brush, layoutRectangle, stringFormat);
				// Point l fills column l with a separator at its right edge except after the last
				// point; reversed reads points from the end, and points whose imethod_2() is true
				// get no text.
				for (int l = 0; l < series.method_11().Count; l++)
				{
					if (grid.__n8c2322e783cdc074e0cac1c7() && l < series.method_11().Count - 1)
					{
						float lineX = (float)x + (float)(l + 1) * columnWidth;
						float lineTop = rowTop;
						float lineX2 = lineX;
						float lineBottom = rowTop + series.size_0.Height;
						LineRenderer.smethod_0(canvas, lineX, lineTop, lineX2, lineBottom, grid.method_1());
					}
					int pointIndex = l;
					if (reversed)
					{
						pointIndex = series.method_11().Count - l - 1;
					}
					DataPoint2 point = series.method_11().method_1(pointIndex);
					if (!point.imethod_2())
					{
						string numberFormat = point.__n401920c8c822fae55bc260e2();
						bool linked = point.__n9e4d320ebf9272a22e175eda();
						cellText = LabelLayout.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), point.__na85700f27edee9e1be1fc1c1(), numberFormat, linked);
						RectangleF cellRect = new RectangleF((float)x + (float)l * columnWidth, rowTop + (float)grid.method_2(), columnWidth, series.size_0.Height - 2 * grid.method_2());
						StringFormat cellFormat = new StringFormat(StringFormat.GenericTypographic)
						{
							Alignment = StringAlignment.Center,
							LineAlignment = StringAlignment.Near
						};
						canvas.DrawStringFormattedRectF(cellText, font, brush, cellRect, cellFormat);
					}
				}
				// Rows advance by the size_0 heights MeasureContent stored.
				rowTop += series.size_0.Height;
			}
		}
		if (chart.method_3().method_2().method_4())
		{
			chart.__n0961b355f556faa2ab4820cc().SetTextRenderingHint(previousHint);
		}
	}

	/// <summary>
	/// Picks the legend symbol by series kind: a centred square for const_12 and const_13, a line
	/// with an optional symbol when method_33() is true, otherwise a full-width bar.
	/// </summary>
	internal static void PaintItemMarker(IGraphicsCanvas canvas, GridContext grid, RectangleF bounds, ChartSeries2 series)
	{
		if (series.__nc67fd9afce6a35f293257508() == ChartKind.const_12 || series.__nc67fd9afce6a35f293257508() == ChartKind.const_13)
		{
			float size = grid.method_6();
			// The square of side method_6 is centred vertically, e.g. bounds height 20 and side 10
			// put it 5 below the top.
			RectangleF boxRect = new RectangleF(bounds.X, bounds.Y + (bounds.Height - size) / 2f, size, size);
			using (Brush brush = BrushFactory2.smethod_1(series.method_8(), boxRect))
			{
				canvas.FillRectF(brush, boxRect);
			}
			using Pen pen = LineRenderer.smethod_5(series.method_7());
			canvas.DrawRectangleOutlineF(pen, boxRect);
			return;
		}
		if (series.method_33())
		{
			if (series.method_7().method_1())
			{
				LineRenderer.smethod_0(canvas, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, series.method_7());
			}
			if (series.method_9().__naa93eca2eaea7ddd6aebc7f4() != WeekDay.Value5)
			{
				float centerX = bounds.X + bounds.Width / 2f;
				float centerY = bounds.Y + bounds.Height / 2f;
				float markerSize;
				// A zero symbol size falls back to bounds.Height * LineDrawer.float_0, called D
				// here.
				if (series.method_9().__n6648c30e96b6009b6d393b84() == 0f)
				{
					markerSize = bounds.Height * LineDrawer.float_0;
				}
				else
				{
					// Otherwise the imethod_2() value is converted by * 72 / page scale and
					// truncated; if it fits within D, method_9's own size is kept.
					int scaledSize = (int)(series.__n6fc22b9cd8ca1eac82776989().imethod_2() * 72f / canvas.GetPageScale());
					if ((float)scaledSize <= bounds.Height * LineDrawer.float_0)
					{
						markerSize = series.method_9().__n6648c30e96b6009b6d393b84();
					}
					else
					{
						// A larger value grows D by its ratio to method_3's value, capped at 1, so
						// the marker is at most 2D (ratio 0.5 gives 1.5D), then converted back by
						// page scale / 72 and rounded to the nearest whole number.
						float ratio = (float)scaledSize / series.method_2().method_3().__n75a4334ef12edd024fa2588a();
						if (ratio > 1f)
						{
							ratio = 1f;
						}
						markerSize = bounds.Height * LineDrawer.float_0 * (1f + ratio);
						markerSize = (float)(int)(markerSize * canvas.GetPageScale() / 72f + 0.5f);
					}
				}
				LineDrawer.smethod_8(canvas, centerX, centerY, series.method_9(), markerSize, true);
			}
			return;
		}
		// Other kinds get a bar of height method_6, centred vertically, filled then outlined.
		float barWidth = bounds.Width;
		float barHeight = grid.method_6();
		RectangleF rectangle = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - barHeight / 2f, barWidth, barHeight);
		BrushFactory2.smethod_0(canvas, rectangle, series.method_8());
		LineRenderer.smethod_2(canvas, rectangle, series.method_7());
	}

	/// <summary>
	/// Draws each level of grouped labels as one row: every label in a level shares the size of its
	/// largest label and is centred over its span, AxisCalculator.smethod_34(value) * unitWidth,
	/// while cellX moves right, or left on a reversed axis, by that span.
	/// </summary>
	private static void DrawLevelLabels(IGraphicsCanvas canvas, ArrayList[] levels, float startX, float startY, float spacing, bool downward, Axis axis, double unitWidth, GridContext grid, TextAlignmentMode alignment, float lineTop, Rectangle bounds, bool unused)
	{
		ChartModel chart = grid.method_0();
		int rotation = 0;
		float rowY = startY;
		SizeF proposedSize = new SizeF((float)unitWidth, (float)bounds.Height / 2f);
		for (int i = 0; i < levels.Length; i++)
		{
			IList level = levels[i];
			Size size = MeasureItems(canvas, level, rotation, grid, proposedSize);
			float cellX = startX;
			for (int j = 0; j < level.Count; j++)
			{
				AxisValue value = (AxisValue)level[j];
				string text = LabelLayout.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), value.imethod_0(), value.imethod_4(), value.imethod_2());
				float span = (float)(AxisCalculator.smethod_34(value) * unitWidth);
				float labelX;
				if (!axis.__n7031245003a5041e8b66955c())
				{
					// E.g. cellX 100, a span of 3 units of 50 and label width 40 give labelX 100 +
					// 75 - 20 = 155.
					labelX = cellX + span / 2f - size.Width / 2;
				}
				else
				{
					labelX = cellX - span / 2f - size.Width / 2;
				}
				float labelY = (downward ? rowY : (rowY - (float)size.Height));
				RectangleF labelRect = new RectangleF(labelX, labelY, size.Width, size.Height);
				AxisCalculator.smethod_39(canvas, Rectangle.Round(labelRect), text, rotation, grid.__nd0b1ff1bafc37092aa95337a(), grid.__n062b12bea3ec66de6cd2e411(), TextAlignmentMode.const_1, alignment);
				// When this axis option is on, a line marks the cell's start and the value's
				// children get separators reaching one level further, spacing plus label height
				// beyond rowY.
				if (axis.method_6().__n460d0b64b69217ef61966e16().imethod_7())
				{
					LineRenderer.smethod_0(canvas, cellX, lineTop, cellX, rowY, grid.method_1());
				}
				if (axis.method_6().__n460d0b64b69217ef61966e16().imethod_7())
				{
					float lineEnd = (downward ? (rowY + (spacing + (float)size.Height)) : (rowY - (spacing + (float)size.Height)));
					DrawLevelSeparators(canvas, value.__n569233db7e7cd2120eafdcc2(), cellX, lineTop, lineEnd, downward, axis, unitWidth);
				}
				if (!axis.__n7031245003a5041e8b66955c())
				{
					cellX += span;
				}
				else
				{
					cellX -= span;
				}
			}
			if (axis.method_6().__n460d0b64b69217ef61966e16().imethod_7())
			{
				LineRenderer.smethod_0(canvas, cellX, lineTop, cellX, rowY, grid.method_1());
			}
			// Each level moves rowY by spacing plus that level's label height.
			if (downward)
			{
				rowY += spacing + (float)size.Height;
			}
			else
			{
				rowY -= spacing + (float)size.Height;
			}
		}
	}

	/// <summary>
	/// Takes the widest width and tallest height separately, so (30, 12) and (20, 18) give (30,
	/// 18); an empty list gives (0, 0).
	/// </summary>
	internal static Size MeasureItems(IGraphicsCanvas canvas, IList items, int rotation, GridContext grid, SizeF proposedSize)
	{
		int maxWidth = 0;
		int maxHeight = 0;
		for (int i = 0; i < items.Count; i++)
		{
			AxisValue value = (AxisValue)items[i];
			string text = LabelLayout.smethod_6(grid.method_0().__ne5a335c614c1c91ed88ba0e0(), value.imethod_0(), value.imethod_4(), value.imethod_2());
			Size size = TextMeasurer2.MeasureRotatedText(canvas, text, rotation, grid.__nd0b1ff1bafc37092aa95337a(), proposedSize, TextAlignmentMode.const_1, TextAlignmentMode.const_1);
			if (size.Width > maxWidth)
			{
				maxWidth = size.Width;
			}
			if (size.Height > maxHeight)
			{
				maxHeight = size.Height;
			}
		}
		return new Size(maxWidth, maxHeight);
	}

	/// <summary>
	/// Advances by each child's span before drawing, so lines mark each child's end, using pen
	/// settings from axis.method_6().method_4() rather than the grid's.
	/// </summary>
	private static void DrawLevelSeparators(IGraphicsCanvas canvas, IObjectList2 items, float startX, float top, float bottom, bool downward, Axis axis, double unitWidth)
	{
		float lineX = startX;
		for (int i = 0; i < items.Count; i++)
		{
			float span = (float)(AxisCalculator.smethod_34((AxisValue)(object)items.imethod_0(i)) * unitWidth);
			if (!axis.__n7031245003a5041e8b66955c())
			{
				lineX += span;
			}
			else
			{
				lineX -= span;
			}
			LineRenderer.smethod_0(canvas, lineX, top, lineX, bottom, axis.method_6().method_4().method_1());
		}
	}

	internal static Size MeasureContent(IGraphicsCanvas canvas, GridContext grid, Rectangle bounds)
	{
		if (!grid.method_0().__n0af72d3f56f39a01b652fd81())
		{
			return new Size(0, 0);
		}
		grid.method_0();
		// Text may wrap within a third of bounds, e.g. 600 by 300 gives 200 by 100, narrowed
		// further by the marker gap and width when markers are on.
		SizeF maxTextSize = new SizeF((int)((float)bounds.Width / 3f), (int)((float)bounds.Height / 3f));
		int markerWidth = grid.method_5();
		if (grid.__n511cbb2579c9869ac4ef4c5d())
		{
			maxTextSize.Width -= (float)grid.method_4() + (float)markerWidth;
		}
		SizeF total = new SizeF(0f, 0f);
		ItemCollection items = grid.method_7();
		for (int i = 0; i < items.Count; i++)
		{
			ChartSeries2 series = items.method_6(i).method_5();
			string text = series.__n0009b288f2f9d148c5230d5a();
			SizeF itemSize = TextMeasurer2.MeasureWrappedText(canvas, text, grid.__nd0b1ff1bafc37092aa95337a(), maxTextSize);
			itemSize.Width += 2 * grid.method_3();
			itemSize.Height += 2 * grid.method_2();
			if (grid.__n511cbb2579c9869ac4ef4c5d())
			{
				itemSize.Width += (float)grid.method_4() + (float)markerWidth;
			}
			// Each rounded-up size is kept on the series for PaintGrid; the total takes the widest
			// item and summed heights, rounded up once at the end.
			series.size_0 = new Size(ChartHelpers.RoundUp(itemSize.Width), ChartHelpers.RoundUp(itemSize.Height));
			if (total.Width < itemSize.Width)
			{
				total.Width = itemSize.Width;
			}
			total.Height += itemSize.Height;
		}
		return new Size(ChartHelpers.RoundUp(total.Width), ChartHelpers.RoundUp(total.Height));
	}

	internal static int MeasureHeight(IGraphicsCanvas canvas, GridContext grid, Rectangle bounds)
	{
		Size charSize = TextMeasurer2.MeasureSingleLineText(canvas, "a", grid.__nd0b1ff1bafc37092aa95337a());
		Font font = grid.__nd0b1ff1bafc37092aa95337a();
		int height = 0;
		ChartModel chart = grid.method_0();
		ArrayList values = chart.method_7().method_0();
		ArrayList[] levels = chart.method_7().method_4();
		// Each label may use one column's width and half the bounds height; with no axis values
		// the text "123" is measured so the header still gets a height.
		float columnWidth = (float)bounds.Width / (float)values.Count;
		SizeF proposedSize = new SizeF(columnWidth, (float)bounds.Height / 2f);
		Size maxSize = new Size(0, 0);
		if (values.Count > 0)
		{
			for (int i = 0; i < values.Count; i++)
			{
				AxisValue value = (AxisValue)values[i];
				string text = LabelLayout.smethod_6(grid.method_0().__ne5a335c614c1c91ed88ba0e0(), value.imethod_0(), value.imethod_4(), value.imethod_2());
				Size size = TextMeasurer2.MeasureRotatedText(canvas, text, 0, font, proposedSize, TextAlignmentMode.const_1, TextAlignmentMode.const_1);
				if (size.Width > maxSize.Width)
				{
					maxSize.Width = size.Width;
				}
				if (size.Height > maxSize.Height)
				{
					maxSize.Height = size.Height;
				}
			}
		}
		else
		{
			maxSize = TextMeasurer2.MeasureRotatedText(canvas, "123", 0, font, proposedSize, TextAlignmentMode.const_1, TextAlignmentMode.const_1);
		}
		// Labels are capped at two heights of "a", e.g. character height 14 caps a 40-tall label
		// at 28.
		if (maxSize.Height > charSize.Height * 2)
		{
			maxSize.Height = charSize.Height * 2;
		}
		// The header height, e.g. 28 + 2 * 3 = 34 with method_2 of 3, goes to grid.method_14
		// before method_13 is added.
		grid.method_14(maxSize.Height + grid.method_2() * 2);
		height += grid.method_13();
		int levelsHeight = 0;
		// Each level adds method_2 plus its tallest label, e.g. heights 16 and 18 with method_2 of
		// 3 add 40.
		if (levels != null && levels.Length != 0 && values.Count > 0)
		{
			height += grid.method_2() * levels.Length;
			for (int k = 0; k < levels.Length; k++)
			{
				IList level = levels[k];
				Size levelSize = MeasureItems(canvas, level, 0, grid, proposedSize);
				levelsHeight += levelSize.Height;
			}
		}
		height += levelsHeight;
		return height;
	}
}
