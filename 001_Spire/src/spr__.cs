/*
 * Lays out and draws a chart's data table with GDI+, returning sizes through one set of methods
 * and painting through another. The size methods run first: ᜁ(vx, ark, Rectangle) measures each
 * row label, stores its size in the row's abll field and returns the label column size, while
 * ᜀ(vx, ark, Rectangle) returns the height needed for the category header and its label levels.
 * The main drawing method then draws borders and grid lines, the category header, the stacked
 * label levels, and each row's label, legend key and values, all laid out from those stored sizes.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal struct spr᪳
{
	/// <summary>
	/// Does nothing unless the chart's data table flag is set and table.ᜊ().ᜌ().yyk() is false; it
	/// switches to anti-aliased text only when chart.ᜏ().yye().ᜁ() is true, and restores the old
	/// hint at the end under the same condition.
	/// </summary>
	internal static void ᜀ(vx graphics, ark table, bool filtered)
	{
		if (!table.ᜊ().__n7e6de8310002e8a3b1672ab1())
		{
			return;
		}
		if (table.ᜊ().ᜌ().yyk())
		{
			return;
		}
		r chart = table.ᜊ();
		TextRenderingHint previousHint = chart.__nf49f21b85715087a7275ff65().__ndaa8f60f065c43639695d66b();
		if (chart.ᜏ().yye().ᜁ())
		{
			chart.__nf49f21b85715087a7275ff65().ᜀ(TextRenderingHint.AntiAlias);
		}
		chart.__nc88af6188d74664f0fe4e959();
		bool reverseOrder = chart.dtm().ᜎ();
		int left = table.tly.X;
		int top = table.tly.Y;
		int width = table.tly.Width;
		Size headerSize = table.ᜆ();
		// The data area spans the header strip, whose height is table.ᜅ(), plus the stacked row
		// heights taken from table.ᜆ().
		int height = headerSize.Height + table.ᜅ();
		sprⲗ.ᜂ(graphics, table.ᜊ().dtn());
		ArrayList rows = table.ᜑ().ᜀ(true, filtered);
		Rectangle dataBounds = new Rectangle(left, top, width, height);
		// The row area starts below the header strip and extends left of the value columns by the
		// label column width, so row labels sit outside the value grid.
		Rectangle headerBounds = new Rectangle(left - headerSize.Width, top + table.ᜅ(), width + headerSize.Width, headerSize.Height);
		if (table.ᜉ())
		{
			sprᥝ.ᜀ(graphics, dataBounds, table.ᜁ());
			sprᥝ.ᜀ(graphics, headerBounds, table.ᜁ());
		}
		if (table.__n01485efd6a05ab365aec7ee8())
		{
			float lineY = headerBounds.Top;
			// Stops one short of the last row, so lines fall only between rows; each line's y is
			// the running sum of row heights stored in abll.
			for (int rowIndex = 0; rowIndex < rows.Count - 1; rowIndex++)
			{
				czk rowCell = ((sprẅ)rows[rowIndex]).ᜀ();
				float lineLeft = headerBounds.Left;
				lineY += rowCell.abll.Height;
				float lineRight = headerBounds.Right;
				sprᥝ.ᜁ(graphics, lineLeft, lineY, lineRight, lineY, table.ᜁ());
			}
		}
		int columnCount = chart.dto().ᜏ();
		Font font = table.ᜌ();
		Brush brush = new SolidBrush(table.ᜄ());
		// Every column gets an equal share of the table width; with zero categories the column
		// loop below does not run.
		float columnWidth = (float)width / (float)columnCount;
		for (int column = 0; column < columnCount; column++)
		{
			if (table.ᜂ())
			{
				float lineX = left + columnWidth * column;
				float lineTop = dataBounds.Top;
				float lineBottom = lineTop + table.ᜏ();
				sprᥝ.ᜁ(graphics, lineX, lineTop, lineX, lineBottom, table.ᜁ());
			}
			int categoryIndex = column;
			if (reverseOrder)
			{
				// In reverse order the columns are mirrored: with 4 columns, column 0 shows
				// category 3.
				categoryIndex = columnCount - column - 1;
			}
			string categoryText;
			// A column past the end of the category list gets an empty label instead of an index
			// error.
			if (categoryIndex > chart.dto().ᜅ().Count - 1)
			{
				categoryText = "";
			}
			else
			{
				categoryText = ((sprᣣ)chart.dto().ᜅ()[categoryIndex]).ᜁ().ToString();
			}
			RectangleF textBounds = new RectangleF(left + column * columnWidth, (float)(top + table.ᜈ()), columnWidth, (float)(table.ᜏ() - table.ᜈ()));
			StringFormat format = new StringFormat(StringFormat.GenericTypographic);
			format.LineAlignment = StringAlignment.Near;
			format.Alignment = StringAlignment.Center;
			graphics.ᜀ(categoryText, font, brush, textBounds, format);
		}
		ArrayList[] series = chart.dto().ᜉ();
		// Label levels are drawn only when at least one level and one category exist.
		if (series != null && series.Length > 0 && chart.dto().ᜅ().Count > 0)
		{
			ol axis = chart.dtm();
			float rowSpacing = table.ᜈ();
			IList firstRow = series[0];
			sprᣣ firstEntry = (sprᣣ)firstRow[0];
			string firstText = sprḴ.ᜀ(firstEntry.ᜁ(), firstEntry.ᜆ(), firstEntry.ᜅ());
			sprⅱ.ᜁ(axis.ᜈ().__nf49f21b85715087a7275ff65(), firstText, 0, font, new Size(width, table.ᜅ()), clq.ᜁ, clq.ᜁ);
			float lineTop = top;
			float startY = headerBounds.Top;
			// In reverse order, layout starts at the right edge because the level renderer
			// subtracts each span width when the axis flag is set.
			float startX = reverseOrder ? dataBounds.Right : dataBounds.Left;
			// Passing false for the direction draws each level above the one before, moving upward
			// from the top of the row area.
			ᜀ(graphics, series, startX, startY, rowSpacing, false, axis, columnWidth, table, clq.ᜁ, lineTop, dataBounds, false);
		}
		float rowTop = headerBounds.Top;
		for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
		{
			czk cell = ((sprẅ)rows[rowIndex]).ᜀ();
			PointF textOrigin = new PointF((float)(headerBounds.Left + table.ᜐ()), rowTop + table.ᜈ());
			float textWidth = cell.abll.Width;
			float textHeight = cell.abll.Height;
			// With a legend key, the key sits table.ᜇ() from the left edge and is table.ᜋ() wide;
			// the label text is shifted right and narrowed by the same amount.
			if (table.ᜍ())
			{
				RectangleF keyBounds = new RectangleF((float)(headerBounds.Left + table.ᜇ()), rowTop + table.ᜈ(), (float)table.ᜋ(), table.ᜃ());
				ᜀ(graphics, table, keyBounds, cell);
				textOrigin.X += table.ᜇ() + table.ᜋ();
				textWidth -= table.ᜇ() + table.ᜋ();
			}
			string cellText = cell.__n19d038114b8b41930381dd60();
			RectangleF cellBounds = new RectangleF(textOrigin.X, textOrigin.Y, textWidth, textHeight);
			StringFormat cellFormat = new StringFormat(StringFormat.GenericTypographic);
			graphics.ᜀ(cellText, font, brush, cellBounds, cellFormat);
			for (int column = 0; column < cell.ᜐ().Count; column++)
			{
				// A divider goes on the right edge of every value column except the last, where
				// the table border already lies.
				if (table.ᜂ() && column < cell.ᜐ().Count - 1)
				{
					float lineX = left + (column + 1) * columnWidth;
					float lineBottom = rowTop + cell.abll.Height;
					sprᥝ.ᜁ(graphics, lineX, rowTop, lineX, lineBottom, table.ᜁ());
				}
				int valueIndex = column;
				if (reverseOrder)
				{
					// Values are mirrored like the header so that each value stays under its
					// category.
					valueIndex = cell.ᜐ().Count - column - 1;
				}
				bke value = cell.ᜐ().ᜁ(valueIndex);
				// Values for which value.ᜁ() is true are left blank.
				if (!value.ᜁ())
				{
					string numberFormat = value.ᜅ();
					bool linked = value.ᜀ();
					string valueText = sprḴ.ᜀ((object)value.__ne22aa5195d3e052c35b9387e(), numberFormat, linked);
					RectangleF valueBounds = new RectangleF(left + column * columnWidth, rowTop + table.ᜈ(), columnWidth, (float)(cell.abll.Height - 2 * table.ᜈ()));
					StringFormat valueFormat = new StringFormat(StringFormat.GenericTypographic);
					valueFormat.Alignment = StringAlignment.Center;
					valueFormat.LineAlignment = StringAlignment.Near;
					graphics.ᜀ(valueText, font, brush, valueBounds, valueFormat);
				}
			}
			rowTop += cell.abll.Height;
		}
		if (chart.ᜏ().yye().ᜁ())
		{
			chart.__nf49f21b85715087a7275ff65().ᜀ(previousHint);
		}
	}

	/// <summary>
	/// Draws one legend key: a filled and outlined square for the two sprᰊ types checked first,
	/// otherwise a full-width bar if cell.ᜑ() is false, otherwise a horizontal line and, unless the
	/// marker style is clr.ᜅ, a centred marker.
	/// </summary>
	internal static void ᜀ(vx graphics, ark table, RectangleF bounds, czk cell)
	{
		if (cell.ᝀ() == sprᰊ.ᜌ || cell.ᝀ() == sprᰊ.ᜍ)
		{
			float keySize = table.ᜎ();
			// The square has side table.ᜎ() and is centred vertically in the key bounds.
			RectangleF keyBounds = new RectangleF(bounds.X, bounds.Y + (bounds.Height - keySize) / 2f, keySize, keySize);
			Brush keyBrush = bea.ᜀ(cell.ᜏ(), keyBounds);
			Pen keyPen = sprᥝ.ᜀ(cell.ᜨ());
			graphics.ᜀ(keyBrush, keyBounds);
			graphics.ᜀ(keyPen, keyBounds);
			return;
		}
		if (!cell.ᜑ())
		{
			float barWidth = bounds.Width;
			float barHeight = table.ᜎ();
			RectangleF barBounds = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - barHeight / 2f, barWidth, barHeight);
			bea.ᜀ(graphics, barBounds, cell.ᜏ());
			sprᥝ.ᜀ(graphics, barBounds, cell.ᜨ());
			return;
		}
		if (cell.ᜨ().ᜆ())
		{
			sprᥝ.ᜁ(graphics, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, cell.ᜨ());
		}
		if (cell.ablp().ᜀ() == clr.ᜅ)
		{
			return;
		}
		float centerX = bounds.X + bounds.Width / 2f;
		float centerY = bounds.Y + bounds.Height / 2f;
		float markerSize;
		if (cell.ablp().ᜃ() == 0)
		{
			// A marker size of zero falls back to a share of the key height, sprⲗ.mrz times the
			// height.
			markerSize = bounds.Height * sprⲗ.mrz;
		}
		else
		{
			// The cell value is scaled by 72 over graphics.ᜇ() and truncated to an int before it
			// is compared with the default size.
			int pointSize = (int)(cell.ᜊ().ᜂ() * 72 / graphics.ᜇ());
			if (pointSize <= bounds.Height * sprⲗ.mrz)
			{
				markerSize = cell.ablp().ᜃ();
			}
			else
			{
				// The ratio is capped at 1, so a grown marker is at most twice the default height
				// share before it is scaled back by graphics.ᜇ()/72 and rounded half up.
				float ratio = pointSize / cell.ᜫ().ᜏ().__n9ba8e90e2376b82eff7294a5();
				if (ratio > 1f)
				{
					ratio = 1f;
				}
				markerSize = bounds.Height * sprⲗ.mrz * (1f + ratio);
				markerSize = (int)(markerSize * graphics.ᜇ() / 72f + 0.5);
			}
		}
		sprⲗ.ᜀ(graphics, centerX, centerY, cell.ablp(), markerSize);
	}

	/// <summary>
	/// Draws stacked label levels; scale is the width of one column, and each entry covers span
	/// times scale. All entries of a level share that level's largest measured size.
	/// </summary>
	private static void ᜀ(vx graphics, ArrayList[] rows, float startX, float startY, float rowSpacing, bool downward, ol axis, double scale, ark table, clq alignment, float lineTop, Rectangle bounds, bool reserved)
	{
		int textFlags = 0;
		float rowY = startY;
		SizeF maxCellSize = new SizeF((float)scale, bounds.Height / 2f);
		for (int i = 0; i < rows.Length; i++)
		{
			IList row = rows[i];
			Size rowSize = ᜀ(graphics, row, textFlags, table, maxCellSize);
			float cellX = startX;
			for (int j = 0; j < row.Count; j++)
			{
				sprᣣ entry = (sprᣣ)row[j];
				string text = sprḴ.ᜀ(entry.ᜁ(), entry.ᜆ(), entry.ᜅ());
				int span = hr.ᜁ(entry);
				float cellWidth = (float)(span * scale);
				float textX;
				if (axis.ᜎ())
				{
					// Text is centred over the entry's span; with cellX 100, span 2, scale 30 and
					// width 40, forward order gives 100 + 30 - 20 = 110. The width is halved as an
					// int, so 41 becomes 20.
					textX = cellX - cellWidth / 2f - rowSize.Width / 2;
				}
				else
				{
					textX = cellX + cellWidth / 2f - rowSize.Width / 2;
				}
				float textY;
				if (downward)
				{
					textY = rowY;
				}
				else
				{
					textY = rowY - rowSize.Height;
				}
				RectangleF textBounds = new RectangleF(textX, textY, (float)rowSize.Width, (float)rowSize.Height);
				hr.ᜁ(graphics, Rectangle.Round(textBounds), text, textFlags, table.ᜌ(), table.ᜄ(), clq.ᜁ, alignment);
				if (axis.ᜈ().__n9ba8e90e2376b82eff7294a5().ᜄ())
				{
					// A divider runs at the left edge of each entry, from lineTop to the current
					// level position.
					sprᥝ.ᜁ(graphics, cellX, lineTop, cellX, rowY, table.ᜁ());
				}
				if (axis.ᜈ().__n9ba8e90e2376b82eff7294a5().ᜄ() && entry.ᜂ() != null)
				{
					float lineBottom;
					if (downward)
					{
						lineBottom = rowY + (rowSpacing + rowSize.Height);
					}
					else
					{
						lineBottom = rowY - (rowSpacing + rowSize.Height);
					}
					// Child entries get separators that extend one level spacing plus the level
					// height past this level.
					ᜀ(graphics, entry.ᜂ(), cellX, lineTop, lineBottom, downward, axis, scale);
				}
				if (axis.ᜎ())
				{
					cellX -= cellWidth;
				}
				else
				{
					cellX += cellWidth;
				}
			}
			if (axis.ᜈ().__n9ba8e90e2376b82eff7294a5().ᜄ())
			{
				// Closes the level with a divider at the end position of its last entry.
				sprᥝ.ᜁ(graphics, cellX, lineTop, cellX, rowY, table.ᜁ());
			}
			if (downward)
			{
				rowY += rowSpacing + rowSize.Height;
			}
			else
			{
				rowY -= rowSpacing + rowSize.Height;
			}
		}
	}

	/// <summary>
	/// Width and height are maximised separately, so they may come from different entries; an empty
	/// list gives (0, 0).
	/// </summary>
	internal static Size ᜀ(vx graphics, IList entries, int textFlags, ark table, SizeF maxSize)
	{
		int maxWidth = 0;
		int maxHeight = 0;
		for (int i = 0; i < entries.Count; i++)
		{
			sprᣣ entry = (sprᣣ)entries[i];
			string text = sprḴ.ᜀ(entry.ᜁ(), entry.ᜆ(), entry.ᜅ());
			Size size = sprⅱ.ᜁ(graphics, text, textFlags, table.ᜌ(), maxSize, clq.ᜁ, clq.ᜁ);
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

	private static void ᜀ(vx graphics, sprⷯ entries, float startX, float lineTop, float lineBottom, bool downward, ol axis, double scale)
	{
		float lineX = startX;
		// Each separator is drawn after stepping past its entry's span, so lines mark span ends
		// and never the start position.
		for (int i = 0; i < entries.get_Count(); i++)
		{
			sprᣣ entry = (sprᣣ)(object)entries.ᜀ(i);
			int span = hr.ᜁ(entry);
			float width = (float)(span * scale);
			if (axis.ᜎ())
			{
				lineX -= width;
			}
			else
			{
				lineX += width;
			}
			sprᥝ.ᜁ(graphics, lineX, lineTop, lineX, lineBottom, axis.ᜈ().ᜎ().ᜁ());
		}
	}

	/// <summary>
	/// Text is limited to a third of the bounds in each direction, minus the key space when keys
	/// are shown, and then padded on both sides. Each row's size is written to cell.abll, which the
	/// drawing method reads later.
	/// </summary>
	internal static Size ᜁ(vx graphics, ark table, Rectangle bounds)
	{
		if (!table.ᜊ().__n7e6de8310002e8a3b1672ab1())
		{
			return new Size(0, 0);
		}
		table.ᜊ();
		SizeF maxTextSize = new SizeF((float)(bounds.Width / 3), (float)(bounds.Height / 3));
		int keyWidth = table.ᜋ();
		if (table.ᜍ())
		{
			maxTextSize.Width -= table.ᜇ() + keyWidth;
		}
		SizeF total = new SizeF(0f, 0f);
		byw rows = table.ᜑ();
		for (int i = 0; i < rows.Count; i++)
		{
			sprẅ row = rows.ᜁ(i);
			czk cell = row.ᜀ();
			string text = cell.__n19d038114b8b41930381dd60();
			SizeF cellSize = sprⅱ.ᜀ(graphics, text, table.ᜌ(), maxTextSize);
			cellSize.Width += 2 * table.ᜐ();
			cellSize.Height += 2 * table.ᜈ();
			if (table.ᜍ())
			{
				cellSize.Width += table.ᜇ() + keyWidth;
			}
			cell.abll = new Size(sprⲳ.ᜆ(cellSize.Width), sprⲳ.ᜆ(cellSize.Height));
			if (total.Width < cellSize.Width)
			{
				total.Width = cellSize.Width;
			}
			// The result is the widest row by the sum of all row heights; when the table is off,
			// it returns (0, 0).
			total.Height += cellSize.Height;
		}
		return new Size(sprⲳ.ᜆ(total.Width), sprⲳ.ᜆ(total.Height));
	}

	internal static int ᜀ(vx graphics, ark table, Rectangle bounds)
	{
		int sampleKey = 17;
		// Measures a fixed reference string to get the line height that caps the header below.
		Size sampleSize = sprⅱ.ᜅ(graphics, Spire.Presentation.Collections.TextLineFormatCollection.b("", sampleKey), table.ᜌ());
		int totalHeight = 0;
		Font font = table.ᜌ();
		r chart = table.ᜊ();
		ArrayList categories = chart.dto().ᜅ();
		ArrayList[] series = chart.dto().ᜉ();
		float columnWidth = (float)bounds.Width / (float)categories.Count;
		SizeF maxCellSize = new SizeF(columnWidth, bounds.Height / 2f);
		Size headerSize = new Size(0, 0);
		if (categories.Count > 0)
		{
			for (int i = 0; i < categories.Count; i++)
			{
				sprᣣ entry = (sprᣣ)categories[i];
				string text = sprḴ.ᜀ(entry.ᜁ(), entry.ᜆ(), entry.ᜅ());
				Size size = sprⅱ.ᜁ(graphics, text, 0, font, maxCellSize, clq.ᜁ, clq.ᜁ);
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
		else
		{
			// With no categories, the header is sized from the reference string alone.
			headerSize = sprⅱ.ᜁ(graphics, Spire.Presentation.Collections.TextLineFormatCollection.b("", sampleKey), 0, font, maxCellSize, clq.ᜁ, clq.ᜁ);
		}
		// Caps the header at two reference-line heights; a sample height of 15 caps a measured 48
		// at 30.
		if (headerSize.Height > sampleSize.Height * 2)
		{
			headerSize.Height = sampleSize.Height * 2;
		}
		table.ᜁ(headerSize.Height + table.ᜈ() * 2);
		totalHeight += table.ᜏ();
		int rowsHeight = 0;
		if (series != null && series.Length > 0 && categories.Count > 0)
		{
			// Adds one vertical padding per label level, then the level heights; with padding 2
			// and levels of 14 and 16, this adds 4 + 30 after table.ᜏ().
			totalHeight += table.ᜈ() * series.Length;
			for (int i = 0; i < series.Length; i++)
			{
				IList row = series[i];
				Size rowSize = ᜀ(graphics, row, 0, table, maxCellSize);
				rowsHeight += rowSize.Height;
			}
		}
		totalHeight += rowsHeight;
		return totalHeight;
	}
}
