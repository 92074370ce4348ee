/*
 * Lays out and draws a grid of values for a chart area: a band of category captions across the
 * value columns, optional multi-level category labels, and one row per series showing its name, an
 * optional legend key, and one formatted value per column. CalculateRowHeight measures the caption
 * band from padding, the tallest caption and any category levels. MeasureTableSize sizes the
 * series-name column and the combined height of all rows. DrawRecordCells places borders,
 * captions, levels and values from those sizes, and hands multi-level labels to
 * DrawCategoryLevels, MeasureItems and DrawLevelTicks. When the cell context's reversed flag is
 * set, column order is mirrored.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial struct TableRenderer
{

	/// <summary>
	/// The value columns span left to left + width, and the series-name column sits to their left.
	/// Nothing is drawn when either early-return check hits. The text rendering hint may be
	/// switched to AntiAlias and is put back at the end under the same condition.
	/// </summary>
	internal static void DrawRecordCells(RenderContext context, RenderContext2 table, int left, int top, int width, bool includeHidden)
	{
		if (!table.awzh().__ne29c9c180c6279b0b02abd6a())
		{
			return;
		}
		if (table.awzh().akbf().his())
		{
			return;
		}
		Size markerSize = TextMeasurer2.afsn(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), table.__n5feceb66ffc86f38d952786c());
		// Padding scales the measured marker width by a setting over 300, with integer truncation;
		// for example, a width of 30 and a setting of 100 give 30 * 100 / 300 = 10 pixels.
		int padding = markerSize.Width * table.awzh().akaz().__n785f3ec7eb32f30b90cd0fcf().__n4b227777d4dd1fc61c6f884f() / 300;
		ChartArea chartArea = table.awzh();
		// The hint is saved here so the same value can be restored after all text is drawn.
		TextRenderingHint previousHint = chartArea.__n5feceb66ffc86f38d952786c().__n9400f1b21cb527d7fa3d3eab();
		if (chartArea.akbb().hig().ajys())
		{
			chartArea.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
		}
		chartArea.__n6b51d431df5d7f141cbececc();
		bool reversed = chartArea.akaz().__n2c624232cdd221771294dfbb();
		Size headerSize = table.awzq();
		// headerSize is used as the series-name column width and the total height of all series
		// rows, and awzr() is the height of the caption band above them. headerBounds therefore
		// covers the band plus the rows over the value columns only.
		int tableHeight = headerSize.Height + table.awzr();
		SizeF legendKeySize = LayoutHelper2.awxy(context, table.awzh().akbd());
		ArrayList rows = table.awzo().onb(true, includeHidden);
		Rectangle headerBounds = new Rectangle(left, top, width, tableHeight);
		// bodyBounds starts below the caption band and widens leftward by the name column, so row
		// borders run under the series names too.
		Rectangle bodyBounds = new Rectangle(left - headerSize.Width, top + table.awzr(), width + headerSize.Width, headerSize.Height);
		if (table.__ne7f6c011776e8db7cd330b54())
		{
			table.awzi().afxi(headerBounds);
			table.awzi().afxi(bodyBounds);
		}
		// Rows share the body height evenly; for example, 90 pixels and 3 rows give 30 pixels per
		// row.
		float rowHeight = (float)headerSize.Height / (float)rows.Count;
		if (table.__nef2d127de37b942baad06145())
		{
			// Starting at row 1 draws only the lines between rows, because the outer edges come
			// from the two rectangles.
			for (int row = 1; row < rows.Count; row++)
			{
				float lineLeft = bodyBounds.Left;
				float lineY = bodyBounds.Top + row * rowHeight;
				float lineRight = bodyBounds.Right;
				table.awzi().afxi(lineLeft, lineY, lineRight, lineY);
			}
		}
		int columnCount = chartArea.akbe().omq();
		Font font = table.__n5feceb66ffc86f38d952786c();
		Brush brush = new SolidBrush(table.__n6b86b273ff34fce19d6b804e());
		// For example, a width of 400 over 8 columns gives 50-pixel columns.
		float columnWidth = (float)width / (float)columnCount;
		bool useItemText = false;
		CellContext2 cellContext = chartArea.akaz();
		ArrayList categories = chartArea.akbe().omk();
		ArrayList[] categoryLevels = chartArea.akbe().omo();
		LabelStyle labelStyle = cellContext.__ne7f6c011776e8db7cd330b54();
		// Captions use the item's own text through TextFormatter3 when the label style asks for it
		// or when category levels exist. Otherwise the category value is formatted through
		// FormatCellValue.
		if (labelStyle.__n4e07408562bedb8b60ce05c1() && categories.Count > 0)
		{
			useItemText = true;
		}
		if (categoryLevels != null && categoryLevels.Length > 0 && categories.Count > 0)
		{
			useItemText = true;
		}
		for (int column = 0; column < columnCount; column++)
		{
			if (table.__n4b227777d4dd1fc61c6f884f())
			{
				// This line marks the left edge of each column and runs only through the caption
				// band, of height awzs().
				float lineX = left + columnWidth * column;
				float lineTop = headerBounds.Top;
				float lineBottom = lineTop + table.awzs();
				table.awzi().afxi(lineX, lineTop, lineX, lineBottom);
			}
			int categoryIndex = column;
			if (reversed)
			{
				// Reversing maps column 0 to the last category; with 5 columns, column 1 reads
				// category 3.
				categoryIndex = columnCount - column - 1;
			}
			string caption = "";
			// A column with no matching category keeps an empty caption, so columnCount can exceed
			// the category count without failing here.
			if (categoryIndex <= chartArea.akbe().omk().Count - 1)
			{
				Item category = (Item)categories[categoryIndex];
				if (useItemText)
				{
					string text = categoryIndex < categories.Count ? category.__nd4735e3a265e16eee03f5971() : "";
					bool flag = categoryIndex < categories.Count && category.__n6b86b273ff34fce19d6b804e();
					caption = TextFormatter3.xfy(chartArea.__n3d914f9348c9cc0ff8a79716(), category.__n5feceb66ffc86f38d952786c(), text, flag);
				}
				else
				{
					caption = CellTextRenderer.FormatCellValue(cellContext, category.__n5feceb66ffc86f38d952786c());
				}
			}
			// The caption box starts padding below top and is padding shorter than the band; text
			// is centered horizontally and aligned to the top.
			RectangleF captionBounds = new RectangleF(left + column * columnWidth, (float)(top + padding), columnWidth, (float)(table.awzs() - padding));
			StringFormat captionFormat = new StringFormat(StringFormat.GenericTypographic);
			captionFormat.LineAlignment = StringAlignment.Near;
			captionFormat.Alignment = StringAlignment.Center;
			context.__n5feceb66ffc86f38d952786c(caption, font, brush, captionBounds, captionFormat);
		}
		if (categoryLevels != null && categoryLevels.Length > 0 && chartArea.akbe().omk().Count > 0)
		{
			CellContext2 levelContext = chartArea.akaz();
			float levelSpacing = padding;
			IList firstLevel = categoryLevels[0];
			Item firstItem = (Item)firstLevel[0];
			string firstText = TextFormatter3.xfy(chartArea.__n3d914f9348c9cc0ff8a79716(), firstItem.__n5feceb66ffc86f38d952786c(), firstItem.__nd4735e3a265e16eee03f5971(), firstItem.__n6b86b273ff34fce19d6b804e());
			TextMeasurer2.afsm(levelContext.aqni().__n5feceb66ffc86f38d952786c(), firstText, 0, font, new Size(width, table.awzr()), Alignment4.Center, Alignment4.Center);
			float lineTop = top;
			float levelTop = bodyBounds.Top;
			// When the order is reversed, the walk starts at the right edge because
			// DrawCategoryLevels then steps leftward.
			float start = reversed ? headerBounds.Right : headerBounds.Left;
			// downward is false, so levels stack upward from the top of the rows. lineTop is the
			// table top, so each separator reaches from there down to its level.
			DrawCategoryLevels(context, categoryLevels, start, levelTop, levelSpacing, false, levelContext, (double)columnWidth, table, Alignment4.Center, lineTop, headerBounds, false);
		}
		for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
		{
			TextElement row = (TextElement)rows[rowIndex];
			CellFormat3 series = row.__n5feceb66ffc86f38d952786c();
			float rowTop = bodyBounds.Top + rowIndex * rowHeight;
			float nameOffset = 0f;
			if (table.__n4e07408562bedb8b60ce05c1())
			{
				// The key sits awxt pixels inside the body's left edge, and the name is pushed
				// right by the key width plus that same gap.
				RectangleF keyBounds = new RectangleF((float)(bodyBounds.Left + LayoutHelper2.awxt), rowTop, legendKeySize.Width, rowHeight);
				LayoutHelper2.awxx(context, chartArea.akbd(), keyBounds, row);
				nameOffset = legendKeySize.Width + LayoutHelper2.awxt;
			}
			string name = series.__n19581e27de7ced00ff1ce50b();
			SizeF nameSize = TextMeasurer2.afsm(context, name, font);
			// left - headerSize.Width equals bodyBounds.Left, and the name is vertically centered
			// in its row.
			PointF namePoint = new PointF(left - headerSize.Width + nameOffset, rowTop + rowHeight / 2f - nameSize.Height / 2f);
			context.__n5feceb66ffc86f38d952786c(name, font, brush, namePoint);
			for (int column = 0; column < columnCount; column++)
			{
				// Each row draws the boundary after every column except the last, which the outer
				// rectangle already covers.
				if (table.__n4b227777d4dd1fc61c6f884f() && column < columnCount - 1)
				{
					float lineX = left + (column + 1) * columnWidth;
					float lineBottom = rowTop + rowHeight;
					table.awzi().afxi(lineX, rowTop, lineX, lineBottom);
				}
				// A series with fewer points than columns leaves its trailing cells empty.
				if (column > series.afvv().Count - 1)
				{
					continue;
				}
				int pointIndex = column;
				if (reversed)
				{
					// Reversal counts back from this series' own point count; with 4 points,
					// column 0 reads point 3.
					pointIndex = series.afvv().Count - column - 1;
				}
				DataPoint point = series.afvv().hhe(pointIndex);
				// Points flagged here and points whose value text equals the measured marker
				// string get no text.
				if (point.__n5feceb66ffc86f38d952786c())
				{
					continue;
				}
				if (point.__nb17ef6d19c7a5b1ee83b907c() != null && point.__nb17ef6d19c7a5b1ee83b907c().ToString().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
				{
					continue;
				}
				string text = point.__n4523540f1504cd17100c4835();
				bool flag = point.__n4ec9599fc203d176a301536c();
				string value = TextFormatter3.xfy(chartArea.__n3d914f9348c9cc0ff8a79716(), (object)point.__n8527a891e224136950ff32ca(), text, flag);
				SizeF valueSize = TextMeasurer2.afsm(context, value, font);
				// The value is centered in its cell; with left 100, column 2, width 50 and text
				// width 20, x = 100 + 100 + 25 - 10 = 215.
				PointF valuePoint = new PointF(left + column * columnWidth + columnWidth / 2f - valueSize.Width / 2f, rowTop + rowHeight / 2f - valueSize.Height / 2f);
				context.__n5feceb66ffc86f38d952786c(value, font, brush, valuePoint, new StringFormat(StringFormat.GenericTypographic));
			}
		}
		if (brush != null)
		{
			brush.Dispose();
		}
		if (chartArea.akbb().hig().ajys())
		{
			chartArea.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(previousHint);
		}
	}
	/// <summary>
	/// Each level is measured to its widest and tallest item. The walk then goes through the
	/// level's items, moving x by span = nested count * unitWidth, rightward or leftward when
	/// reversed, and centers each label in its span using the level-wide width. Separators mark
	/// each item start and the end of the last item. After each level, levelTop moves by spacing
	/// plus that level's height in the chosen direction.
	/// </summary>
	private static void DrawCategoryLevels(RenderContext context, ArrayList[] levels, float start, float top, float spacing, bool downward, CellContext2 cellContext, double unitWidth, RenderContext2 table, Alignment4 alignment, float lineTop, Rectangle bounds, bool nested)
	{
		ChartArea chartArea = table.awzh();
		int textAngle = 0;
		float levelTop = top;
		// Each label is measured within one unit of width and half the bounds height.
		SizeF maxSize = new SizeF((float)unitWidth, bounds.Height / 2f);
		for (int level = 0; level < levels.Length; level++)
		{
			IList items = levels[level];
			Size levelSize = MeasureItems(context, items, textAngle, table, maxSize);
			float x = start;
			for (int index = 0; index < items.Count; index++)
			{
				Item item = (Item)items[index];
				string text = TextFormatter3.xfy(chartArea.__n3d914f9348c9cc0ff8a79716(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
				int count = CellTextRenderer.SumNestedCounts((IMeasurable)item);
				float span = (float)(count * unitWidth);
				float textLeft;
				if (cellContext.__n2c624232cdd221771294dfbb())
				{
					// When reversed, x is the item's right edge; for example, x 400, count 2, unit
					// 50 and level width 40 give span 100, center 350 and textLeft 330.
					textLeft = x - span / 2f - levelSize.Width / 2;
				}
				else
				{
					textLeft = x + span / 2f - levelSize.Width / 2;
				}
				// Going upward, the text sits above levelTop; going downward, it hangs below it.
				float textTop = downward ? levelTop : levelTop - levelSize.Height;
				RectangleF textBounds = new RectangleF(textLeft, textTop, (float)levelSize.Width, (float)levelSize.Height);
				CellTextRenderer.DrawTrimmedText(context, Rectangle.Round(textBounds), text, textAngle, table.__n5feceb66ffc86f38d952786c(), table.__n6b86b273ff34fce19d6b804e(), Alignment4.Center, alignment);
				if (cellContext.aqni().__ne629fa6598d732768f7c726b().__n4b227777d4dd1fc61c6f884f())
				{
					table.awzi().afxi(x, lineTop, x, levelTop);
				}
				if (cellContext.aqni().__ne629fa6598d732768f7c726b().__n4b227777d4dd1fc61c6f884f() && item.__nef2d127de37b942baad06145() != null)
				{
					// Ticks for child items reach one level further than the current label row.
					float tickEnd = downward ? levelTop + (spacing + levelSize.Height) : levelTop - (spacing + levelSize.Height);
					DrawLevelTicks(context, item.__nef2d127de37b942baad06145(), x, lineTop, tickEnd, downward, cellContext, unitWidth);
				}
				if (cellContext.__n2c624232cdd221771294dfbb())
				{
					x -= span;
				}
				else
				{
					x += span;
				}
			}
			if (cellContext.aqni().__ne629fa6598d732768f7c726b().__n4b227777d4dd1fc61c6f884f())
			{
				// After the loop, x is past the last item, so this closes the final span.
				table.awzi().afxi(x, lineTop, x, levelTop);
			}
			if (downward)
			{
				levelTop += spacing + levelSize.Height;
			}
			else
			{
				levelTop -= spacing + levelSize.Height;
			}
		}
	}
	/// <summary>
	/// Width and height are maxima taken separately, so the result may not match any single item;
	/// an empty list gives 0 by 0.
	/// </summary>
	internal static Size MeasureItems(RenderContext context, IList items, int textAngle, RenderContext2 table, SizeF maxSize)
	{
		ChartArea chartArea = table.awzh();
		int width = 0;
		int height = 0;
		for (int index = 0; index < items.Count; index++)
		{
			Item item = (Item)items[index];
			string text = TextFormatter3.xfy(chartArea.__n3d914f9348c9cc0ff8a79716(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
			Size size = TextMeasurer2.afsm(context, text, textAngle, table.__n5feceb66ffc86f38d952786c(), maxSize, Alignment4.Center, Alignment4.Center);
			if (size.Width > width)
			{
				width = size.Width;
			}
			if (size.Height > height)
			{
				height = size.Height;
			}
		}
		return new Size(width, height);
	}
	/// <summary>
	/// x moves before each line is drawn, so ticks fall at the end of each child's span; the caller
	/// draws the separator at the start.
	/// </summary>
	private static void DrawLevelTicks(RenderContext context, ItemList2 items, float start, float top, float bottom, bool downward, CellContext2 cellContext, double unitWidth)
	{
		float x = start;
		for (int index = 0; index < items.get_Count(); index++)
		{
			Item item = (Item)items.__n5feceb66ffc86f38d952786c(index);
			int count = CellTextRenderer.SumNestedCounts((IMeasurable)item);
			float span = (float)(count * unitWidth);
			if (cellContext.__n2c624232cdd221771294dfbb())
			{
				x -= span;
			}
			else
			{
				x += span;
			}
			cellContext.aqni().__n2c624232cdd221771294dfbb().awzi().afxi(x, top, x, bottom);
		}
	}
	/// <summary>
	/// Width is the name column plus the optional key and gap, plus one pixel. It is then capped by
	/// two chart-area limits, the second reduced by twice awyc. Height is one row's height times
	/// the count returned by awzh().__n4523540f1504cd17100c4835().
	/// </summary>
	internal static Size MeasureTableSize(RenderContext context, RenderContext2 table)
	{
		SizeF nameSize = MeasureSeriesNames(context, table);
		int width;
		int height;
		if (table.__n4e07408562bedb8b60ce05c1())
		{
			SizeF keySize = LayoutHelper2.awxy(context, table.awzh().akbd());
			// For example, a 16-pixel key, 60-pixel names and an awxt of 4 give (int)76 + 4 + 1 =
			// 81.
			width = (int)(keySize.Width + nameSize.Width) + LayoutHelper2.awxt + 1;
		}
		else
		{
			width = (int)nameSize.Width + 1;
			if (nameSize.Width == 0f)
			{
				// With no name text, the gap still gives the column some width.
				width += LayoutHelper2.awxt;
			}
		}
		if (nameSize.Height != 0f)
		{
			// Adding 0.5 before truncating rounds to the nearest pixel, so 14.6 becomes 15, and
			// then 1 + awxt is added.
			height = (int)(nameSize.Height + 0.5) + 1 + LayoutHelper2.awxt;
		}
		else
		{
			// With zero-height names, a fixed string is measured instead so rows keep a text
			// height.
			SizeF textSize = context.__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), table.__n5feceb66ffc86f38d952786c());
			height = (int)(textSize.Height + 0.5) + 1 + LayoutHelper2.awxt;
		}
		if (width > table.awzh().__nd4735e3a265e16eee03f5971())
		{
			width = table.awzh().__nd4735e3a265e16eee03f5971();
		}
		if (width > table.awzh().akbb().__n4523540f1504cd17100c4835() - 2 * SeriesFactory.awyc)
		{
			width = table.awzh().akbb().__n4523540f1504cd17100c4835() - 2 * SeriesFactory.awyc;
		}
		return new Size(width, height * table.awzh().__n4523540f1504cd17100c4835().get_Count());
	}
	/// <summary>
	/// Width and height are maxima over all series, taken separately; with no series, the result is
	/// 0 by 0.
	/// </summary>
	private static SizeF MeasureSeriesNames(RenderContext context, RenderContext2 table)
	{
		Calendar seriesList = table.awzh().akbe();
		SizeF result = new SizeF(0f, 0f);
		for (int index = 0; index < seriesList.Count; index++)
		{
			CellFormat3 series = seriesList.omn(index);
			SizeF size = context.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b(), table.__n5feceb66ffc86f38d952786c());
			if (result.Width < size.Width)
			{
				result.Width = size.Width;
			}
			if (result.Height < size.Height)
			{
				result.Height = size.Height;
			}
		}
		return result;
	}
	/// <summary>
	/// The running height begins as padding plus the tallest category caption, and that value is
	/// passed to table.awzi before any level heights are added. When levels exist, the total then
	/// gains one padding per level plus each level's tallest item.
	/// </summary>
	internal static int CalculateRowHeight(RenderContext context, RenderContext2 table, Rectangle bounds)
	{
		ChartArea chartArea = table.awzh();
		Size markerSize = TextMeasurer2.afsn(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), table.__n5feceb66ffc86f38d952786c());
		int padding = markerSize.Width * table.awzh().akaz().__n785f3ec7eb32f30b90cd0fcf().__n4b227777d4dd1fc61c6f884f() / 300;
		int height = 0;
		height += padding;
		Font font = table.__n5feceb66ffc86f38d952786c();
		ChartArea area = table.awzh();
		ArrayList categories = area.akbe().omk();
		ArrayList[] levels = area.akbe().omo();
		float columnWidth = (float)bounds.Width / (float)categories.Count;
		SizeF maxSize = new SizeF(columnWidth, bounds.Height / 2f);
		Size headerSize = new Size(0, 0);
		if (categories.Count <= 0)
		{
			// With no categories, a fixed string is measured so the caption band still has a
			// height.
			headerSize = TextMeasurer2.afsm(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 0, font, maxSize, Alignment4.Center, Alignment4.Center);
		}
		else
		{
			for (int index = 0; index < categories.Count; index++)
			{
				Item category = (Item)categories[index];
				string text = TextFormatter3.xfy(chartArea.__n3d914f9348c9cc0ff8a79716(), category.__n5feceb66ffc86f38d952786c(), category.__nd4735e3a265e16eee03f5971(), category.__n6b86b273ff34fce19d6b804e());
				Size size = TextMeasurer2.afsm(context, text, 0, font, maxSize, Alignment4.Center, Alignment4.Center);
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
		height += headerSize.Height;
		table.awzi(height);
		int levelsHeight = 0;
		if (levels != null && levels.Length > 0 && categories.Count > 0)
		{
			height += padding * levels.Length;
			for (int level = 0; level < levels.Length; level++)
			{
				IList items = levels[level];
				Size levelSize = MeasureItems(context, items, 0, table, maxSize);
				levelsHeight += levelSize.Height;
			}
		}
		height += levelsHeight;
		return height;
	}
}
