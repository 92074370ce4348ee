/*
 * Draws a chart's data table: a header row of category labels, optional nested category levels,
 * then one row per visible series holding its name, an optional legend key and the formatted value
 * of each point in the category columns. MeasureContent and MeasureHeight prepare state that
 * RenderTable reads back. MeasureContent stores each series' RowSize, and MeasureHeight stores the
 * header height in the options, so both must run before drawing. Header cells, level labels and
 * value cells share one column width, the bounds width divided by the category count. When the
 * category range is reversed, category and point order are mirrored.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using MellaRio.Core.Spreadsheet.Collections;

#pragma warning disable 1591
internal partial struct TableRenderer
{
	#region Methods

	/// <summary>
	/// Returns without drawing when the chart has no data table or its plot area is hidden. Row
	/// heights come from each series' RowSize, so MeasureContent must have filled them first.
	/// </summary>
	internal static void RenderTable(RenderContext context, RenderOptions options, bool includeAll)
	{
		if (!options.GetChart().HasDataTable())
			return ;
		if (options.GetChart().GetPlotArea().IsHidden())
			return ;
		ChartModel2 chart = options.GetChart();
		// The current hint is kept so the anti-alias switch below can be undone at the end, under
		// the same setting check.
		TextRenderingHint savedHint = chart.GetContext().GetTextRenderingHint();
		if (chart.GetSettings().GetTextOptions().IsAntiAlias())
		{
			chart.GetContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		// Layout is refreshed before the category range's direction and the option sizes are read.
		chart.UpdateLayout();
		bool reversed = chart.GetCategoryRange().IsReversed();
		int left = options.Bounds.X;
		int top = options.Bounds.Y;
		int width = options.Bounds.Width;
		Size headerSize = options.GetHeaderSize();
		int height = headerSize.Height + options.GetHeaderRowHeight();
		CellDrawer.PrepareContext(context, options.GetChart().GetDisplaySettings());
		ArrayList entries = options.GetEntries().GetVisible(true, includeAll);
		Rectangle tableRect = new Rectangle(left, top, width, height);
		// The series area extends headerSize.Width to the left of the bounds for the name column
		// and starts one header row below the top.
		Rectangle seriesRect = new Rectangle(left - headerSize.Width, top + options.GetHeaderRowHeight(), width + headerSize.Width, headerSize.Height);
		if (options.ShowOutline())
		{
			PenFactory.DrawRectangle(context, tableRect, options.GetBorderPen());
			PenFactory.DrawRectangle(context, seriesRect, options.GetBorderPen());
		}
		if (options.ShowHorizontalLines())
		{
			float lineY = seriesRect.Top;
			// Stops one short of the count, so lines fall only between rows. For example, three
			// rows get two lines, at the bottoms of rows 0 and 1.
			for (int i = 0; i < entries.Count - 1; i++)
			{
				DataSeries series = ((EntryLink)entries[i]).GetSeries();
				lineY += series.RowSize.Height;
				PenFactory.DrawLine(context, seriesRect.Left, lineY, seriesRect.Right, lineY, options.GetBorderPen());
			}
		}
		int categoryCount = chart.GetCategories().GetCount();
		Font font = options.GetFont();
		Brush brush = new SolidBrush(options.GetTextColor());
		try
		{
			// For example, a width of 300 with 4 categories gives 75-unit columns.
			float cellWidth = (float)width / (float)categoryCount;
			for (int i = 0; i < categoryCount; i++)
			{
				// In the header, each column's left edge gets a line only as tall as the header
				// height.
				if (options.ShowVerticalLines())
				{
					float lineX = left + cellWidth * i;
					float lineTop = tableRect.Top;
					PenFactory.DrawLine(context, lineX, lineTop, lineX, lineTop + options.GetHeaderHeight(), options.GetBorderPen());
				}
				int index = i;
				// Mirrors the column order. With 4 categories, column 0 shows category 3.
				if (reversed)
				{
					index = categoryCount - i - 1;
				}
				string text;
				// The category count can exceed the items list; columns past the list get empty
				// text.
				if (index > chart.GetCategories().GetItems().Count - 1)
				{
					text = "";
				}
				else
				{
					text = ((SeriesItem)chart.GetCategories().GetItems()[index]).GetValue().ToString();
				}
				RectangleF textRect = new RectangleF(left + i * cellWidth, (float)(top + options.GetPaddingY()), cellWidth, (float)(options.GetHeaderHeight() - options.GetPaddingY()));
				// Each label is centered horizontally in its column and aligned to the top.
				StringFormat format = new StringFormat(StringFormat.GenericTypographic);
				format.LineAlignment = StringAlignment.Near;
				format.Alignment = StringAlignment.Center;
				context.DrawString(text, font, brush, textRect, format);
			}
			ArrayList[] levels = chart.GetCategories().GetLevels();
			// Levels are drawn only when at least one level exists and there is at least one
			// category item.
			if (levels != null && levels.Length > 0 && chart.GetCategories().GetItems().Count > 0)
			{
				ValueRange range = chart.GetCategoryRange();
				float spacing = options.GetPaddingY();
				IList firstLevel = levels[0];
				SeriesItem firstItem = (SeriesItem)firstLevel[0];
				string firstText = TextFormatter.FormatValue(chart.GetFormatContext(), firstItem.GetValue(), firstItem.GetNumberFormat(), firstItem.IsSourceLinked());
				TextMeasurer.MeasureText(range.GetChart().GetContext(), firstText, 0, font, new Size(width, options.GetHeaderRowHeight()), TextAlignment.Center, TextAlignment.Center);
				// When the range is reversed, drawing starts at the right edge so
				// DrawCategoryLevels walks leftward.
				float startX = reversed ? tableRect.Right : tableRect.Left;
				// Passing downward as false stacks the levels upward from the top of the series
				// area. The table top is the upper end of their separator lines.
				DrawCategoryLevels(context, levels, startX, seriesRect.Top, spacing, false, range, (double)cellWidth, options, TextAlignment.Center, top, tableRect, false);
			}
			// rowTop advances by each RowSize height, the same steps used for the horizontal lines
			// above.
			float rowTop = seriesRect.Top;
			for (int i = 0; i < entries.Count; i++)
			{
				DataSeries series = ((EntryLink)entries[i]).GetSeries();
				PointF textPos = new PointF((float)(seriesRect.Left + options.GetPaddingX()), rowTop + options.GetPaddingY());
				float textWidth = series.RowSize.Width;
				float textHeight = series.RowSize.Height;
				// The key sits left of the name. The name is then shifted right and narrowed by
				// the key margin plus the key width.
				if (options.ShowLegendKeys())
				{
					RectangleF keyRect = new RectangleF((float)(seriesRect.Left + options.GetKeyMargin()), rowTop + options.GetPaddingY(), (float)options.GetKeyWidth(), options.GetKeyHeight());
					RenderItem(context, options, keyRect, series);
					textPos.X += options.GetKeyMargin() + options.GetKeyWidth();
					textWidth -= options.GetKeyMargin() + options.GetKeyWidth();
				}
				string name = series.GetName();
				RectangleF nameRect = new RectangleF(textPos.X, textPos.Y, textWidth, textHeight);
				StringFormat nameFormat = new StringFormat(StringFormat.GenericTypographic);
				context.DrawString(name, font, brush, nameRect, nameFormat);
				// Value cells are counted by the series' points, not by the category count.
				for (int j = 0; j < series.GetPoints().Count; j++)
				{
					// Each value column gets a separator at its right edge, spanning this row
					// only. The last column gets none.
					if (options.ShowVerticalLines() && j < series.GetPoints().Count - 1)
					{
						float lineX = left + (j + 1) * cellWidth;
						PenFactory.DrawLine(context, lineX, rowTop, lineX, rowTop + series.RowSize.Height, options.GetBorderPen());
					}
					int pointIndex = j;
					if (reversed)
					{
						pointIndex = series.GetPoints().Count - j - 1;
					}
					DataPoint3 point = series.GetPoints().GetPoint(pointIndex);
					// An empty point leaves its cell blank. Its separator is already drawn because
					// that step comes before this check.
					if (point.IsEmpty())
					{
						continue;
					}
					string numberFormat = point.GetNumberFormat();
					bool linked = point.IsSourceLinked();
					string valueText = TextFormatter.FormatValue(chart.GetFormatContext(), (object)point.GetValue(), numberFormat, linked);
					RectangleF valueRect = new RectangleF(left + j * cellWidth, rowTop + options.GetPaddingY(), cellWidth, (float)(series.RowSize.Height - 2 * options.GetPaddingY()));
					StringFormat valueFormat = new StringFormat(StringFormat.GenericTypographic);
					valueFormat.Alignment = StringAlignment.Center;
					valueFormat.LineAlignment = StringAlignment.Near;
					context.DrawString(valueText, font, brush, valueRect, valueFormat);
				}
				rowTop += series.RowSize.Height;
			}
		}
		finally
		{
			// The brush is disposed even if drawing throws.
			if (brush != null)
			{
				((IDisposable)brush).Dispose();
			}
		}
		if (chart.GetSettings().GetTextOptions().IsAntiAlias())
		{
			chart.GetContext().SetTextRenderingHint(savedHint);
		}
	}

	/// <summary>
	/// Draws a legend key inside the given bounds, in one of three forms. Bar and column series get
	/// a filled, outlined square of marker size, centered vertically. Series without a line get a
	/// full-width band of marker-size height. All others get a horizontal line through the middle
	/// plus a centered marker unless the shape is None.
	/// </summary>
	internal static void RenderItem(RenderContext context, RenderOptions options, RectangleF bounds, DataSeries series)
	{
		if (series.GetKind() == TokenKind.Bar || series.GetKind() == TokenKind.Column)
		{
			float keySize = options.GetMarkerSize();
			RectangleF keyRect = new RectangleF(bounds.X, bounds.Y + (bounds.Height - keySize) / 2f, keySize, keySize);
			Brush brush = BrushPainter.CreateBrush(series.GetFill(), keyRect);
			try
			{
				context.FillRectangle(brush, keyRect);
			}
			finally
			{
				if (brush != null)
				{
					((IDisposable)brush).Dispose();
				}
			}
			Pen pen = PenFactory.CreatePen(series.GetLine());
			try
			{
				context.DrawRectangle(pen, keyRect);
			}
			finally
			{
				if (pen != null)
				{
					((IDisposable)pen).Dispose();
				}
			}
			return ;
		}
		if (!series.HasLine())
		{
			float fillWidth = bounds.Width;
			float fillHeight = options.GetMarkerSize();
			RectangleF fillRect = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - fillHeight / 2f, fillWidth, fillHeight);
			BrushPainter.PaintFill(context, fillRect, series.GetFill());
			PenFactory.DrawRectangle(context, fillRect, series.GetLine());
			return ;
		}
		if (series.GetLine().IsVisible())
		{
			PenFactory.DrawLine(context, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, series.GetLine());
		}
		if (series.GetMarker().GetShape() == MarkerShape.None)
			return ;
		float centerX = bounds.X + bounds.Width / 2f;
		float centerY = bounds.Y + bounds.Height / 2f;
		float markerSize;
		if (series.GetMarker().GetSize() != 0)
		{
			// Converts the marker format size from pixels to points and truncates it. For example,
			// 12 at 96 dpi gives 9.
			int pointSize = (int)(series.GetMarkerFormat().GetSize() * 72 / context.GetDpi());
			// A marker that fits within the bounds height times MarkerScale keeps its own size.
			// Otherwise it is scaled from that limit.
			if (pointSize <= bounds.Height * CellDrawer.MarkerScale)
			{
				markerSize = series.GetMarker().GetSize();
			}
			else
			{
				// The ratio is capped at 1, so the scaled marker is between one and two times the
				// limit. For example, a limit of 6 with ratio 0.5 gives 9 points, which at 96 dpi
				// becomes (int)(12 + 0.5) = 12.
				float ratio = pointSize / series.GetChart().GetSettings().GetBaseMarkerSize();
				if (ratio > 1f)
				{
					ratio = 1f;
				}
				markerSize = bounds.Height * CellDrawer.MarkerScale * (1f + ratio);
				markerSize = (int)(markerSize * context.GetDpi() / 72f + 0.5);
			}
		}
		else
		{
			// A marker size of zero falls back to the height-based limit, with no dpi conversion.
			markerSize = bounds.Height * CellDrawer.MarkerScale;
		}
		CellDrawer.DrawMarker(context, centerX, centerY, series.GetMarker(), markerSize, true);
	}

	/// <summary>
	/// Draws each category level as a band of labels. Each item spans CountNestedItems times
	/// cellWidth, and its label, sized to the level's largest label, is centered over that span.
	/// itemX walks right, or left when the range is reversed. After each level, levelY moves by
	/// spacing plus the level height: down when downward is set, up otherwise. Rotation is always
	/// 0.
	/// </summary>
	private static void DrawCategoryLevels(RenderContext context, ArrayList[] levels, float startX, float startY, float spacing, bool downward, ValueRange range, double cellWidth, RenderOptions options, TextAlignment alignment, float lineTop, Rectangle bounds, bool reserved)
	{
		ChartModel2 chart = options.GetChart();
		int rotation = 0;
		float levelY = startY;
		SizeF maxSize = new SizeF((float)cellWidth, bounds.Height / 2f);
		for (int levelIndex = 0; levelIndex < levels.Length; levelIndex++)
		{
			IList level = levels[levelIndex];
			Size levelSize = MeasureItems(context, level, rotation, options, maxSize);
			float itemX = startX;
			for (int itemIndex = 0; itemIndex < level.Count; itemIndex++)
			{
				SeriesItem item = (SeriesItem)level[itemIndex];
				string text = TextFormatter.FormatValue(chart.GetFormatContext(), item.GetValue(), item.GetNumberFormat(), item.IsSourceLinked());
				int span = LabelLayout2.CountNestedItems(item);
				float itemWidth = (float)(span * cellWidth);
				float textX;
				if (range.IsReversed())
				{
					// For example, reversed with itemX 200, span 2 and cellWidth 50 puts the
					// center at 150. A level width of 40 then gives textX 130.
					textX = itemX - itemWidth / 2f - levelSize.Width / 2;
				}
				else
				{
					textX = itemX + itemWidth / 2f - levelSize.Width / 2;
				}
				// When stacking upward, the label box sits above levelY.
				float textY = downward ? levelY : levelY - levelSize.Height;
				RectangleF textRect = new RectangleF(textX, textY, (float)levelSize.Width, (float)levelSize.Height);
				LabelLayout2.DrawRotatedString(context, Rectangle.Round(textRect), text, rotation, options.GetFont(), options.GetTextColor(), TextAlignment.Center, alignment);
				// A line marks each item's starting edge, running from lineTop to levelY. The line
				// after the loop closes the last item's far edge.
				if (range.GetChart().GetTableSettings().ShowVerticalLines())
				{
					PenFactory.DrawLine(context, itemX, lineTop, itemX, levelY, options.GetBorderPen());
				}
				// Items with children get boundary lines between their children. These reach one
				// level step past the current level.
				if (range.GetChart().GetTableSettings().ShowVerticalLines() && item.GetChildren() != null)
				{
					float separatorBottom;
					if (downward)
					{
						separatorBottom = levelY + (spacing + levelSize.Height);
					}
					else
					{
						separatorBottom = levelY - (spacing + levelSize.Height);
					}
					DrawLevelSeparators(context, item.GetChildren(), itemX, lineTop, separatorBottom, downward, range, cellWidth);
				}
				if (range.IsReversed())
				{
					itemX -= itemWidth;
				}
				else
				{
					itemX += itemWidth;
				}
			}
			if (range.GetChart().GetTableSettings().ShowVerticalLines())
			{
				PenFactory.DrawLine(context, itemX, lineTop, itemX, levelY, options.GetBorderPen());
			}
			if (downward)
			{
				levelY += spacing + levelSize.Height;
			}
			else
			{
				levelY -= spacing + levelSize.Height;
			}
		}
	}

	/// <summary>
	/// Returns the widest width and the tallest height found, which may come from different items.
	/// An empty list gives 0 by 0.
	/// </summary>
	internal static Size MeasureItems(RenderContext context, IList items, int rotation, RenderOptions options, SizeF maxSize)
	{
		int maxWidth = 0;
		int maxHeight = 0;
		for (int i = 0; i < items.Count; i++)
		{
			SeriesItem item = (SeriesItem)items[i];
			string text = TextFormatter.FormatValue(options.GetChart().GetFormatContext(), item.GetValue(), item.GetNumberFormat(), item.IsSourceLinked());
			Size size = TextMeasurer.MeasureText(context, text, rotation, options.GetFont(), maxSize, TextAlignment.Center, TextAlignment.Center);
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
	/// Draws a line after each child's span, so the last line falls at the parent's far edge. The
	/// pen comes from the chart's data table options, not from the passed options.
	/// </summary>
	private static void DrawLevelSeparators(RenderContext context, NodeList2 children, float startX, float top, float bottom, bool downward, ValueRange range, double cellWidth)
	{
		float lineX = startX;
		for (int i = 0; i < children.Count; i++)
		{
			SeriesItem child = (SeriesItem)(object)children.GetItem(i);
			int span = LabelLayout2.CountNestedItems(child);
			float childWidth = (float)(span * cellWidth);
			if (range.IsReversed())
			{
				lineX -= childWidth;
			}
			else
			{
				lineX += childWidth;
			}
			PenFactory.DrawLine(context, lineX, top, lineX, bottom, range.GetChart().GetDataTableOptions().GetBorderPen());
		}
	}

	/// <summary>
	/// Sizes the series-name column and stores each series' RowSize for RenderTable. Each name is
	/// measured, padded on both sides and widened for the key. The result takes the widest row as
	/// its width and the sum of row heights as its height. For example, three 60 by 14 names with
	/// padding 4 and 2 and no keys give 68 by 54.
	/// </summary>
	internal static Size MeasureContent(RenderContext context, RenderOptions options, Rectangle bounds)
	{
		if (!options.GetChart().HasDataTable())
		{
			return new Size(0, 0);
		}
		// Integer division happens before the float conversion, so a width of 100 allows 33.
		SizeF maxSize = new SizeF((float)(bounds.Width / 3), (float)(bounds.Height / 3));
		int keyWidth = options.GetKeyWidth();
		if (options.ShowLegendKeys())
		{
			// Space for the key is removed from the text limit here and added back to the row
			// width below.
			maxSize.Width -= options.GetKeyMargin() + keyWidth;
		}
		SizeF total = new SizeF(0f, 0f);
		PageCollection entries = options.GetEntries();
		// Every entry is measured, while RenderTable draws only the visible ones.
		for (int i = 0; i < entries.Count; i++)
		{
			EntryLink entry = entries.FindPage(i);
			DataSeries series = entry.GetSeries();
			string name = series.GetName();
			SizeF size = TextMeasurer.MeasureString(context, name, options.GetFont(), maxSize);
			size.Width += 2 * options.GetPaddingX();
			size.Height += 2 * options.GetPaddingY();
			if (options.ShowLegendKeys())
			{
				size.Width += options.GetKeyMargin() + keyWidth;
			}
			series.RowSize = new Size(MathHelper2.ToInt(size.Width), MathHelper2.ToInt(size.Height));
			if (total.Width < size.Width)
			{
				total.Width = size.Width;
			}
			total.Height += size.Height;
		}
		return new Size(MathHelper2.ToInt(total.Width), MathHelper2.ToInt(total.Height));
	}

	/// <summary>
	/// Computes the header height and stores it in the options for RenderTable. It then adds one
	/// padding step plus the tallest label for each category level and returns the total.
	/// </summary>
	internal static int MeasureHeight(RenderContext context, RenderOptions options, Rectangle bounds)
	{
		Size lineSize = TextMeasurer.MeasureLine(context, RecordTableEnumerator.b("", 5), options.GetFont());
		int height = 0;
		Font font = options.GetFont();
		ChartModel2 chart = options.GetChart();
		ArrayList categories = chart.GetCategories().GetItems();
		ArrayList[] levels = chart.GetCategories().GetLevels();
		float cellWidth = (float)bounds.Width / (float)categories.Count;
		SizeF maxSize = new SizeF(cellWidth, bounds.Height / 2f);
		Size headerSize = new Size(0, 0);
		// With no categories, a fixed sample string sets the header size instead.
		if (categories.Count <= 0)
		{
			headerSize = TextMeasurer.MeasureText(context, RecordTableEnumerator.b("", 5), 0, font, maxSize, TextAlignment.Center, TextAlignment.Center);
		}
		else
		{
			for (int i = 0; i < categories.Count; i++)
			{
				SeriesItem item = (SeriesItem)categories[i];
				string text = TextFormatter.FormatValue(options.GetChart().GetFormatContext(), item.GetValue(), item.GetNumberFormat(), item.IsSourceLinked());
				Size size = TextMeasurer.MeasureText(context, text, 0, font, maxSize, TextAlignment.Center, TextAlignment.Center);
				if (size.Width > headerSize.Width)
				{
					headerSize.Width = size.Width;
				}
				if (size.Height > headerSize.Height)
				{
					headerSize.Height = size.Height;
				}
			}
		}
		// Caps the header text at two reference lines. For example, a line height of 15 limits it
		// to 30, and padding of 3 on each side then stores 36.
		if (headerSize.Height > lineSize.Height * 2)
		{
			headerSize.Height = lineSize.Height * 2;
		}
		options.SetHeaderHeight(headerSize.Height + options.GetPaddingY() * 2);
		height += options.GetHeaderHeight();
		int levelsHeight = 0;
		if (levels != null && levels.Length > 0 && categories.Count > 0)
		{
			// Adds one vertical padding per level, matching the spacing that DrawCategoryLevels
			// adds between levels.
			height += options.GetPaddingY() * levels.Length;
			for (int i = 0; i < levels.Length; i++)
			{
				IList level = levels[i];
				Size levelSize = MeasureItems(context, level, 0, options, maxSize);
				levelsHeight += levelSize.Height;
			}
		}
		height += levelsHeight;
		return height;
	}
	#endregion
}
