/*
 * Draws a chart's data table as a grid: category labels across the top row, optional multi-level
 * category labels, and one row per series holding a legend key, the series name and each data
 * point's formatted value. DrawSheet reads each series' CellSize, which MeasureBlock writes, and
 * the category row height, which MeasureHeight stores on the context, so those measurements must
 * run before drawing. Column width is the table width split evenly by the category count, and a
 * reversed category axis mirrors the order of columns and points. The graphics' text rendering
 * hint is switched to anti-aliasing while drawing and restored afterwards.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial struct GridRenderer
{
	/// <summary>
	/// Returns without drawing when the chart has no data table or the table is hidden.
	/// </summary>
	internal static void DrawSheet(RenderContext2 graphics, RenderContext context, bool reverseOrder)
	{
		if (!context.GetChart().HasDataTable())
		{
			return;
		}
		if (context.GetChart().GetDataTable().IsHidden())
		{
			return;
		}
		ChartModel4 chart = context.GetChart();
		// The current hint is saved so it can be restored at the end; the restore runs under the
		// same anti-alias check that changed it.
		TextRenderingHint textRenderingHint = chart.GetGraphics().GetTextRenderingHint();
		if (chart.GetOptions().GetTextOptions().IsAntiAliased())
		{
			chart.GetGraphics().SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		chart.UpdateLayout();
		bool reversed = chart.GetCategoryAxis().IsReversed();
		int left = context.Bounds.X;
		int top = context.Bounds.Y;
		int width = context.Bounds.Width;
		Size headerSize = context.GetSeriesHeaderSize();
		// The table rectangle spans the category header row plus all series rows, measured from
		// the top of the header.
		int height = headerSize.Height + context.GetHeaderHeight();
		CellPainter.ApplySettings(graphics, context.GetChart().GetRenderSettings());
		ArrayList items = context.GetSeriesItems().GetSortedItems(true, reverseOrder);
		Rectangle tableRect = new Rectangle(left, top, width, height);
		// The header rectangle starts below the category row and reaches left by the series-name
		// column width; e.g. left 100, width 300, header size 80x60 and header height 20 give a
		// rectangle at x 20, y top+20, size 380x60.
		Rectangle headerRect = new Rectangle(left - headerSize.Width, top + context.GetHeaderHeight(), width + headerSize.Width, headerSize.Height);
		if (context.ShowOutline())
		{
			LineRenderer.DrawRectangle(graphics, tableRect, context.GetBorderStyle());
			LineRenderer.DrawRectangle(graphics, headerRect, context.GetBorderStyle());
		}
		if (context.ShowHorizontalBorder())
		{
			float lineY = (float)headerRect.Top;
			// The loop stops one short, so no line is drawn under the last row; the outline
			// supplies that edge. Each line sits at the running sum of row heights: with rows 20,
			// 25 and 20 starting at 50, lines fall at 70 and 95.
			for (int i = 0; i < items.Count - 1; i++)
			{
				LayoutItem item = (LayoutItem)items[i];
				ChartModel3 series = item.GetSeries();
				lineY += series.CellSize.Height;
				LineRenderer.DrawLine(graphics, (float)headerRect.Left, lineY, (float)headerRect.Right, lineY, context.GetBorderStyle());
			}
		}
		int categoryCount = chart.GetCategoryData().GetCategoryCount();
		Font font = context.GetFont();
		Brush brush = new SolidBrush(context.GetTextColor());
		try
		{
			// Columns share the width evenly; 300 pixels over 4 categories gives 75 each.
			float columnWidth = (float)width / (float)categoryCount;
			for (int column = 0; column < categoryCount; column++)
			{
				if (context.ShowVerticalBorder())
				{
					float lineX = left + columnWidth * column;
					float lineTop = tableRect.Top;
					LineRenderer.DrawLine(graphics, lineX, lineTop, lineX, lineTop + context.GetCategoryRowHeight(), context.GetBorderStyle());
				}
				int index = column;
				if (reversed)
				{
					// With a reversed axis, column 0 shows the last category; with 4 categories it
					// shows index 3.
					index = categoryCount - column - 1;
				}
				string text;
				// The category count can exceed the stored categories, and such extra columns get
				// empty text.
				if (index > chart.GetCategoryData().GetCategories().Count - 1)
				{
					text = "";
				}
				else
				{
					text = ((CellValue3)chart.GetCategoryData().GetCategories()[index]).GetValue().ToString();
				}
				// The label box starts one vertical padding below the top and fills the rest of
				// the category row.
				RectangleF textRect = new RectangleF(left + column * columnWidth, (float)(top + context.GetVerticalPadding()), columnWidth, (float)(context.GetCategoryRowHeight() - context.GetVerticalPadding()));
				StringFormat categoryFormat = new StringFormat(StringFormat.GenericTypographic);
				categoryFormat.LineAlignment = StringAlignment.Near;
				categoryFormat.Alignment = StringAlignment.Center;
				graphics.DrawString(text, font, brush, textRect, categoryFormat);
			}
			ArrayList[] levels = chart.GetCategoryData().GetCategoryLevels();
			if (levels != null && levels.Length > 0 && chart.GetCategoryData().GetCategories().Count > 0)
			{
				ChartSeries2 axis = chart.GetCategoryAxis();
				float padding = context.GetVerticalPadding();
				IList firstLevel = levels[0];
				CellValue3 firstCell = (CellValue3)firstLevel[0];
				string firstText = TextFormatter.FormatValue(chart.GetWorkbook(), firstCell.GetValue(), firstCell.GetNumberFormat(), firstCell.IsSourceLinked());
				TextMeasurer.MeasureText(axis.GetAxisRenderer().GetContext(), firstText, 0, font, new Size(width, context.GetHeaderHeight()), TextAlignment.Center, TextAlignment.Center);
				float tickTop = top;
				bool downward = false;
				float levelTop = headerRect.Top;
				float startX = 0f;
				// DrawCategoryLevels steps leftwards on a reversed axis, so it starts at the right
				// edge in that case.
				if (reversed)
				{
					startX = tableRect.Right;
				}
				else
				{
					startX = tableRect.Left;
				}
				// With downward false, each level's labels are placed above levelY, starting at
				// the top of the series rows and stacking upward.
				DrawCategoryLevels(graphics, levels, startX, levelTop, padding, downward, axis, (double)columnWidth, context, TextAlignment.Center, tickTop, tableRect, false);
			}
			float rowTop = headerRect.Top;
			for (int row = 0; row < items.Count; row++)
			{
				LayoutItem item = (LayoutItem)items[row];
				ChartModel3 series = item.GetSeries();
				PointF textOrigin = new PointF((float)(headerRect.Left + context.GetHorizontalPadding()), rowTop + context.GetVerticalPadding());
				float textWidth = series.CellSize.Width;
				float textHeight = series.CellSize.Height;
				// A legend key takes its margin plus width from the left of the name area, so the
				// text moves right and narrows by the same amount.
				if (context.ShowLegendKeys())
				{
					RectangleF keyRect = new RectangleF((float)(headerRect.Left + context.GetKeyMargin()), rowTop + context.GetVerticalPadding(), (float)context.GetKeyWidth(), context.GetKeyHeight());
					DrawCell(graphics, context, keyRect, series);
					textOrigin.X += context.GetKeyMargin() + context.GetKeyWidth();
					textWidth -= context.GetKeyMargin() + context.GetKeyWidth();
				}
				string name = series.GetName();
				RectangleF nameRect = new RectangleF(textOrigin.X, textOrigin.Y, textWidth, textHeight);
				StringFormat nameFormat = new StringFormat(StringFormat.GenericTypographic);
				graphics.DrawString(name, font, brush, nameRect, nameFormat);
				for (int column = 0; column < series.GetDataPoints().Count; column++)
				{
					// Dividers fall on each cell's right edge, at (column+1) times the column
					// width; the last cell gets none.
					if (context.ShowVerticalBorder() && column < series.GetDataPoints().Count - 1)
					{
						float lineX = left + (column + 1) * columnWidth;
						LineRenderer.DrawLine(graphics, lineX, rowTop, lineX, rowTop + series.CellSize.Height, context.GetBorderStyle());
					}
					int pointIndex = column;
					if (reversed)
					{
						// Data points are read from the end when reversed, matching the category
						// order of the header row.
						pointIndex = series.GetDataPoints().Count - column - 1;
					}
					DataPoint3 point = series.GetDataPoints().GetPoint(pointIndex);
					// Blank points leave their cell empty.
					if (!point.IsBlank())
					{
						string numberFormat = point.GetNumberFormat();
						bool sourceLinked = point.IsSourceLinked();
						string valueText = TextFormatter.FormatValue(chart.GetWorkbook(), (object)point.GetValue(), numberFormat, sourceLinked);
						// The value box is inset by the vertical padding at both top and bottom.
						RectangleF valueRect = new RectangleF(left + column * columnWidth, rowTop + context.GetVerticalPadding(), columnWidth, (float)(series.CellSize.Height - 2 * context.GetVerticalPadding()));
						StringFormat valueFormat = new StringFormat(StringFormat.GenericTypographic);
						valueFormat.Alignment = StringAlignment.Center;
						valueFormat.LineAlignment = StringAlignment.Near;
						graphics.DrawString(valueText, font, brush, valueRect, valueFormat);
					}
				}
				// Rows advance by each series' own height, the same sum used to place the
				// horizontal borders.
				rowTop += series.CellSize.Height;
			}
		}
		finally
		{
			if (brush != null)
			{
				brush.Dispose();
			}
		}
		if (chart.GetOptions().GetTextOptions().IsAntiAliased())
		{
			chart.GetGraphics().SetTextRenderingHint(textRenderingHint);
		}
	}

	/// <summary>
	/// Draws one legend key in one of three ways. Bar and column series get a filled, outlined
	/// square of key size centered vertically. Other non-line series get a bar as wide as the
	/// bounds and key size tall. Line series get a horizontal line through the middle, if visible,
	/// plus a marker at the center unless the marker style is None.
	/// </summary>
	internal static void DrawCell(RenderContext2 graphics, RenderContext context, RectangleF bounds, ChartModel3 series)
	{
		if (series.GetChartType() == TokenKind.Bar || series.GetChartType() == TokenKind.Column)
		{
			float keySize = context.GetKeySize();
			RectangleF rect = new RectangleF(bounds.X, bounds.Y + (bounds.Height - keySize) / 2f, keySize, keySize);
			Brush brush = BrushFactory.CreateBrush(series.GetFill(), rect);
			try
			{
				graphics.FillRectangle(brush, rect);
			}
			finally
			{
				if (brush != null)
				{
					brush.Dispose();
				}
			}
			Pen pen = LineRenderer.CreatePen(series.GetLineFormat());
			try
			{
				graphics.DrawRectangle(pen, rect);
			}
			finally
			{
				if (pen != null)
				{
					pen.Dispose();
				}
			}
			return;
		}
		if (!series.IsLineChart())
		{
			float barWidth = bounds.Width;
			float barHeight = context.GetKeySize();
			RectangleF rectangleF = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - barHeight / 2f, barWidth, barHeight);
			BrushFactory.FillRectangle(graphics, rectangleF, series.GetFill());
			LineRenderer.DrawRectangle(graphics, rectangleF, series.GetLineFormat());
			return;
		}
		if (series.GetLineFormat().IsVisible())
		{
			LineRenderer.DrawLine(graphics, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, series.GetLineFormat());
		}
		if (series.GetMarker().GetStyle() == Alignment3.None)
		{
			return;
		}
		float x = bounds.X + bounds.Width / 2f;
		float y = bounds.Y + bounds.Height / 2f;
		float markerSize;
		if (series.GetMarker().GetSize() != 0)
		{
			// The marker format size is converted from device pixels to points (size times 72 over
			// DPI) and truncated to an integer.
			int pointSize = (int)(series.GetMarkerFormat().GetSize() * 72 / graphics.GetDpiY());
			if (pointSize <= bounds.Height * CellPainter.MarkerScale)
			{
				// If the marker fits within the scaled cell height, its own size is used as is.
				markerSize = series.GetMarker().GetSize();
			}
			else
			{
				// Otherwise the size scales with the marker-to-font ratio, capped at 1, so the
				// marker is at most twice the scaled height; a ratio of 0.5 gives 1.5 times. The
				// result is converted back to pixels and rounded.
				float ratio = pointSize / series.GetTextFormat().GetFont().GetSizeInPoints();
				if (ratio > 1f)
				{
					ratio = 1f;
				}
				markerSize = bounds.Height * CellPainter.MarkerScale * (1f + ratio);
				markerSize = (int)(markerSize * graphics.GetDpiY() / 72f + 0.5);
			}
		}
		else
		{
			// A zero marker size falls back to the scaled cell height.
			markerSize = bounds.Height * CellPainter.MarkerScale;
		}
		CellPainter.DrawMarker(graphics, x, y, series.GetMarker(), markerSize, true);
	}

	/// <summary>
	/// Draws nested category labels one level per row. Each cell spans its count of nested items
	/// times the unit width, its label is centered over that span, and x moves right, or left when
	/// reversed, by the span. For example, x 100, span 3, unit 50 and label width 40 give spanWidth
	/// 150 and labelX 155.
	/// </summary>
	private static void DrawCategoryLevels(RenderContext2 graphics, ArrayList[] levels, float startX, float startY, float spacing, bool downward, ChartSeries2 axis, double unitWidth, RenderContext context, TextAlignment alignment, float tickTop, Rectangle bounds, bool skipDividers)
	{
		ChartModel4 chart = context.GetChart();
		int rotation = 0;
		float levelY = startY;
		SizeF maxSize = new SizeF((float)unitWidth, bounds.Height / 2f);
		for (int i = 0; i < levels.Length; i++)
		{
			IList level = levels[i];
			// Every label in a level shares the tallest and widest measured size, so a level's
			// rows stay aligned.
			Size labelSize = MeasureItems(graphics, level, rotation, context, maxSize);
			float x = startX;
			for (int j = 0; j < level.Count; j++)
			{
				CellValue3 cell = (CellValue3)level[j];
				string text = TextFormatter.FormatValue(chart.GetWorkbook(), cell.GetValue(), cell.GetNumberFormat(), cell.IsSourceLinked());
				int span = ChartRenderer4.CountNestedItems(cell);
				float spanWidth = (float)(span * unitWidth);
				float labelX;
				if (axis.IsReversed())
				{
					labelX = x - spanWidth / 2f - labelSize.Width / 2;
				}
				else
				{
					labelX = x + spanWidth / 2f - labelSize.Width / 2;
				}
				// Downward levels hang below levelY; upward ones sit above it.
				float labelY = downward ? levelY : (levelY - labelSize.Height);
				RectangleF labelRect = new RectangleF(labelX, labelY, (float)labelSize.Width, (float)labelSize.Height);
				ChartRenderer4.DrawRotatedText(graphics, Rectangle.Round(labelRect), text, rotation, context.GetFont(), context.GetTextColor(), TextAlignment.Center, alignment);
				if (axis.GetAxisRenderer().GetTickMarks().IsVisible())
				{
					// When tick marks are visible, a line is drawn at each cell's leading edge
					// from tickTop to the level, and child dividers reach one level further.
					LineRenderer.DrawLine(graphics, x, tickTop, x, levelY, context.GetBorderStyle());
					float dividerEnd = downward ? (levelY + (spacing + labelSize.Height)) : (levelY - (spacing + labelSize.Height));
					if (cell.GetChildren() != null)
						DrawLevelDividers(graphics, cell.GetChildren(), x, tickTop, dividerEnd, downward, axis, unitWidth);
				}
				if (axis.IsReversed())
				{
					x -= spanWidth;
				}
				else
				{
					x += spanWidth;
				}
			}
			// A closing tick is drawn at the far edge after the last cell of the level.
			if (axis.GetAxisRenderer().GetTickMarks().IsVisible())
			{
				LineRenderer.DrawLine(graphics, x, tickTop, x, levelY, context.GetBorderStyle());
			}
			// Each level moves by the spacing plus its tallest label.
			if (downward)
			{
				levelY += spacing + labelSize.Height;
			}
			else
			{
				levelY -= spacing + labelSize.Height;
			}
		}
	}

	/// <summary>
	/// Width and height maxima are tracked separately, so they can come from different items; an
	/// empty list yields 0x0.
	/// </summary>
	internal static Size MeasureItems(RenderContext2 graphics, IList items, int rotation, RenderContext context, SizeF maxSize)
	{
		int maxWidth = 0;
		int maxHeight = 0;
		for (int i = 0; i < items.Count; i++)
		{
			CellValue3 cell = (CellValue3)items[i];
			string text = TextFormatter.FormatValue(context.GetChart().GetWorkbook(), cell.GetValue(), cell.GetNumberFormat(), cell.IsSourceLinked());
			Size size = TextMeasurer.MeasureText(graphics, text, rotation, context.GetFont(), maxSize, TextAlignment.Center, TextAlignment.Center);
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
	/// Draws one divider at the far edge of each child, moving by each child's span in turn, so the
	/// lines fall at cumulative offsets from x.
	/// </summary>
	private static void DrawLevelDividers(RenderContext2 graphics, ItemList4 children, float x, float top, float bottom, bool downward, ChartSeries2 axis, double unitWidth)
	{
		float lineX = x;
		for (int i = 0; i < children.Count; i++)
		{
			CellValue3 child = (CellValue3)children.GetItem(i);
			int span = ChartRenderer4.CountNestedItems(child);
			float spanWidth = (float)(span * unitWidth);
			if (axis.IsReversed())
			{
				lineX -= spanWidth;
			}
			else
			{
				lineX += spanWidth;
			}
			LineRenderer.DrawLine(graphics, lineX, top, lineX, bottom, axis.GetAxisRenderer().GetLineFormat().GetPenStyle());
		}
	}

	/// <summary>
	/// Measures the series-name column and stores each series' CellSize for DrawSheet. Returns zero
	/// size when the chart has no data table. Each name is limited to a third of the bounds, less
	/// the key area when keys are shown. The result is the widest row by the sum of row heights;
	/// three names 14 pixels tall with padding 3 give rows of 20 and a total height of 60.
	/// </summary>
	internal static Size MeasureBlock(RenderContext2 graphics, RenderContext context, Rectangle bounds)
	{
		if (!context.GetChart().HasDataTable())
		{
			return new Size(0, 0);
		}
		SizeF maxSize = new SizeF((float)(bounds.Width / 3), (float)(bounds.Height / 3));
		int keyWidth = context.GetKeyWidth();
		if (context.ShowLegendKeys())
		{
			maxSize.Width -= context.GetKeyMargin() + keyWidth;
		}
		SizeF total = new SizeF(0f, 0f);
		ItemList3 items = context.GetSeriesItems();
		for (int i = 0; i < items.Count; i++)
		{
			LayoutItem item = items.GetItem(i);
			ChartModel3 series = item.GetSeries();
			string name = series.GetName();
			SizeF size = TextMeasurer.MeasureString(graphics, name, context.GetFont(), maxSize);
			size.Width += 2 * context.GetHorizontalPadding();
			size.Height += 2 * context.GetVerticalPadding();
			if (context.ShowLegendKeys())
			{
				size.Width += context.GetKeyMargin() + keyWidth;
			}
			series.CellSize = new Size(MathHelper.Round(size.Width), MathHelper.Round(size.Height));
			if (total.Width < size.Width)
			{
				total.Width = size.Width;
			}
			total.Height += size.Height;
		}
		return new Size(MathHelper.Round(total.Width), MathHelper.Round(total.Height));
	}

	/// <summary>
	/// Computes the header height: the category row, whose height is stored on the context for
	/// DrawSheet, plus one padding and the tallest label for each category level.
	/// </summary>
	internal static int MeasureHeight(RenderContext2 graphics, RenderContext context, Rectangle bounds)
	{
		Size lineSize = TextMeasurer.MeasureLine(graphics, " ", context.GetFont());
		int height = 0;
		Font font = context.GetFont();
		ChartModel4 chart = context.GetChart();
		ArrayList categories = chart.GetCategoryData().GetCategories();
		ArrayList[] levels = chart.GetCategoryData().GetCategoryLevels();
		float width = (float)bounds.Width / (float)categories.Count;
		SizeF maxSize = new SizeF(width, bounds.Height / 2f);
		Size labelSize = new Size(0, 0);
		if (categories.Count > 0)
		{
			for (int i = 0; i < categories.Count; i++)
			{
				CellValue3 cell = (CellValue3)categories[i];
				string text = TextFormatter.FormatValue(context.GetChart().GetWorkbook(), cell.GetValue(), cell.GetNumberFormat(), cell.IsSourceLinked());
				Size size = TextMeasurer.MeasureText(graphics, text, 0, font, maxSize, TextAlignment.Center, TextAlignment.Center);
				if (size.Width > labelSize.Width)
				{
					labelSize.Width = size.Width;
				}
				if (size.Height > labelSize.Height)
				{
					labelSize.Height = size.Height;
				}
			}
		}
		else
		{
			labelSize = TextMeasurer.MeasureText(graphics, " ", 0, font, maxSize, TextAlignment.Center, TextAlignment.Center);
		}
		// Category labels are capped at two text lines. A line height of 15 and a tallest label of
		// 45 give 30, and with padding 4 the row height is 38.
		if (labelSize.Height > lineSize.Height * 2)
		{
			labelSize.Height = lineSize.Height * 2;
		}
		context.SetCategoryRowHeight(labelSize.Height + context.GetVerticalPadding() * 2);
		height += context.GetCategoryRowHeight();
		int levelsHeight = 0;
		if (levels != null && levels.Length > 0 && categories.Count > 0)
		{
			// Levels are counted only when categories exist. Two levels with 15-pixel labels add 8
			// plus 30, giving 76 in total with the 38 above.
			height += context.GetVerticalPadding() * levels.Length;
			for (int j = 0; j < levels.Length; j++)
			{
				IList level = levels[j];
				Size size = MeasureItems(graphics, level, 0, context, maxSize);
				levelsHeight += size.Height;
			}
		}
		height += levelsHeight;
		return height;
	}
}
