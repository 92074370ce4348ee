/*
 * Sizes columns of a sheet grid to fit the text in a given row and column window. RenderSheet
 * creates a Graphics and calls AutoFitColumns, which walks row blocks and their cells within the
 * bounds and keeps the largest width found for each column. Some cells are measured at once with
 * MeasureCellWidth; the rest are grouped by font through AddText and measured later by
 * MeasureBlockWidth. Every measurement sums per-character widths from a CharWidthTable and adds a
 * margin based on the average digit width from MeasureTextWidth. The nonzero results are written
 * back to the grid's columns.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetRenderer
{
	private static Graphics CreateGraphics()
	{
		using (Bitmap bitmap = new Bitmap(100, 2000))
		{
			return Graphics.FromImage(bitmap);
		}
	}

	internal static void RenderSheet(CellGrid grid, int firstRow, int lastRow, int firstColumn, int lastColumn, RenderOptions2 options)
	{
		Graphics graphics = CreateGraphics();
		try
		{
			// The zoj flag is set on only while AutoFitColumns runs.
			grid.agqu().tcn().afnp().zoj = true;
			AutoFitColumns(graphics, grid, firstRow, lastRow, firstColumn, lastColumn, options);
			grid.agqu().tcn().afnp().zoj = false;
		}
		finally
		{
			if (graphics != null)
			{
				graphics.Dispose();
			}
		}
	}

	private static int MeasureCellWidth(Graphics graphics, CellStyle5 style, string text, int padding, RectangleF bounds)
	{
		FontStyle fontStyle = FontStyle.Regular;
		int fontSize = 10;
		string fontName = RecordTableEnumerator.b("Q,", 16);
		// When apck() is null, the font stays Regular at size 10 with the default name.
		if (style.apck() != null)
		{
			CellData3 font = style.apck();
			if (font.xpx())
			{
				fontStyle |= FontStyle.Bold;
			}
			if (font.xpw())
			{
				fontStyle |= FontStyle.Italic;
			}
			if (font.xqa())
			{
				fontStyle |= FontStyle.Strikeout;
			}
			if (font.xqh() != 0)
			{
				fontStyle |= FontStyle.Underline;
			}
			fontName = style.apbr().tcn().afno(font.xqi());
			fontSize = font.xql();
		}
		CharWidthTable widthTable = FontFactory.aqyw(fontName, fontStyle, false);
		int digitWidth = MeasureTextWidth(fontName, fontSize, fontStyle);
		int width = 0;
		// apcm() is used as an angle in degrees; 0 and 255 both take the plain horizontal path
		// below.
		if (style.apcm() != 0 && style.apcm() != 255)
		{
			int angle = Math.Abs(style.apcm());
			// An angle of exactly 90, or -90 through Math.Abs, returns the measured height with no
			// margin added.
			if (angle == 90)
			{
				Size verticalSize = CharWidthTable.aall(fontName, fontSize, RecordTableEnumerator.b("Q,", 16), fontStyle);
				width = verticalSize.Height;
				return width;
			}
			int textWidth = width;
			Size size = CharWidthTable.aall(fontName, fontSize, RecordTableEnumerator.b("Q,", 16), fontStyle);
			int height = size.Height;
			double radians = Math.PI * Math.Abs(style.apcm()) / 180.0;
			width = (int)(textWidth * Math.Cos(radians) + height * Math.Sin(radians) + 6.5);
			return width + digitWidth * 4 + 1;
		}
		// Each character's width is cast to int on its own, so fractional widths are dropped per
		// character, not once for the whole string.
		for (int i = 0; i < text.Length; i++)
		{
			width += (int)widthTable.aalj(text[i], (float)fontSize);
		}
		// The margin is four units of MeasureTextWidth plus one; with a result of 2 it adds 9
		// pixels.
		return width + digitWidth * 4 + 1;
	}

	public static int MeasureTextWidth(string fontName, int fontSize, FontStyle fontStyle)
	{
		int dpi = 96;
		// Converts the point size to pixels at 96 dpi, rounding to nearest; size 10 gives (19200 +
		// 720) / 1440 = 13.
		int pixelHeight = (fontSize * 20 * dpi + 720) / 1440;
		pixelHeight = -pixelHeight;
		int[] digitWidths = new int[10];
		CharWidthTable widthTable = FontFactory.aqyw(fontName, fontStyle, false);
		int digit = '0';
		while (digit <= '9')
		{
			CharMetrics metrics = widthTable.aall(Math.Abs(pixelHeight), (char)digit, fontSize);
			digitWidths[digit - '0'] = metrics.axbq;
			digit++;
		}
		int total = 0;
		for (int i = 0; i < 10; i++)
		{
			total += digitWidths[i];
		}
		// Both divisions round up: digit widths summing to 70 give an average of (70 + 9) / 10 =
		// 7, then (7 + 3) / 4 = 2.
		int averageWidth = (total + 9) / 10;
		int result = (averageWidth + 3) / 4;
		return result;
	}

	private static int MeasureBlockWidth(TextBlock block, int padding, RectangleF bounds)
	{
		int maxWidth = 0;
		// Because character widths vary, the longest string by length need not be the widest, so
		// every stored string is measured. An empty list returns 0.
		for (int i = 0; i < block.aeec.Count; i++)
		{
			string text = (string)block.aeec[i];
			CharWidthTable widthTable = FontFactory.aqyw(block.aedz, block.aeeb, false);
			int digitWidth = MeasureTextWidth(block.aedz, block.aeea, block.aeeb);
			int width = digitWidth * 4 + 1;
			for (int j = 0; j < text.Length; j++)
			{
				width += (int)widthTable.aalj(text[j], (float)block.aeea);
			}
			if (maxWidth < width)
			{
				maxWidth = width;
			}
		}
		return maxWidth;
	}

	private static bool IsInRangeList(CellGrid grid, int row, int column)
	{
		// A single range is checked first; it matches only on its row aedv, with the column
		// between aedx and aedy inclusive.
		if (grid.agpp().lpf() > 0)
		{
			CellRange4 range = grid.agpp().lni().agsd();
			if (range.aedv == row && range.aedx <= column && range.aedy >= column)
			{
				return true;
			}
		}
		if (grid.agpp().lop().Count <= 0)
		{
			return false;
		}
		return grid.agpp().lop().tlg(row, column);
	}

	private static void AutoFitColumns(Graphics graphics, CellGrid grid, int firstRow, int lastRow, int firstColumn, int lastColumn, RenderOptions2 options)
	{
		// padding and bounds are passed down to the measuring methods.
		int padding = grid.agqu().tej() + grid.agqu().tbq() + 2;
		CellStyle5 defaultStyle = grid.agqu().tec();
		Hashtable skippedColumns = new Hashtable();
		// Columns are skipped only when options is non-null, its arjb() is true and the column's
		// xvh() is true.
		if (options != null)
		{
			for (int i = 0; i < grid.Cells().Count; i++)
			{
				BlockInfo columnInfo = grid.Cells().arcw(i);
				if (columnInfo.xuz() >= firstColumn && columnInfo.xuz() <= lastColumn && options.arjb() && columnInfo.xvh())
				{
					skippedColumns[columnInfo.xuz()] = true;
				}
			}
		}
		Hashtable widths = new Hashtable();
		Hashtable overflowTexts = new Hashtable();
		RectangleF bounds = new RectangleF(0f, 0f, 1800f, 100f);
		CellBlockCollection blocks = grid.agpo();
		// Blocks must be in ascending akce order and cells in ascending column order, since
		// passing lastRow or lastColumn ends the loop with break.
		for (int i = 0; i < blocks.Count; i++)
		{
			CellInfo4 block = blocks.GetBlock(i);
			if (block.akce < firstRow)
			{
				continue;
			}
			if (block.akce > lastRow)
			{
				break;
			}
			ArrayList cells = block.akcl();
			for (int j = 0; j < cells.Count; j++)
			{
				CellValue8 cell = (CellValue8)cells[j];
				if (cell.Column() < firstColumn)
				{
					continue;
				}
				if (cell.Column() > lastColumn)
				{
					break;
				}
				if (skippedColumns[cell.Column()] != null || IsInMergedColumns(grid, cell.uac(), cell.Column()))
				{
					continue;
				}
				// Every visited column gets an entry of 0 before the empty-text check, so the
				// later (int)widths[column] cast never finds null. Columns left at 0 are never
				// applied.
				if (widths[cell.Column()] == null)
				{
					widths[cell.Column()] = 0;
				}
				string text = cell.FormatInteger(1, false);
				if (text == null || text == "")
				{
					continue;
				}
				CellStyle5 style = cell.NormalizeCell(defaultStyle);
				if (IsInRangeList(grid, cell.uac(), cell.Column()))
				{
					int width = MeasureCellWidth(graphics, style, text, padding, bounds);
					// Cells in the range list get 20 extra pixels and bypass the overflow
					// grouping.
					width += 20;
					if ((int)widths[cell.Column()] < width)
					{
						widths[cell.Column()] = width;
					}
					continue;
				}
				if (style.apcm() != 0 && style.apcm() != 255)
				{
					int rotatedWidth = MeasureCellWidth(graphics, style, text, padding, bounds);
					if ((int)widths[cell.Column()] < rotatedWidth)
					{
						widths[cell.Column()] = rotatedWidth;
					}
					continue;
				}
				ArrayList texts = (ArrayList)overflowTexts[cell.Column()];
				if (texts == null)
				{
					texts = new ArrayList();
					overflowTexts[cell.Column()] = texts;
				}
				// An Overflow cell is left out when the cell to its right also resolves to
				// Overflow. The last cell of a block is always kept.
				if (style.apcp() == TextAlignment3.Overflow && j != block.akck() - 1)
				{
					CellValue8 next = block.akco(j + 1);
					CellStyle5 nextStyle = null;
					if (next.Column() == cell.Column() + 1)
					{
						// An adjacent next cell whose uag() is false leaves nextStyle null, so the
						// cell is kept.
						if (next.uag())
						{
							nextStyle = next.NormalizeCell(defaultStyle);
						}
					}
					else
					{
						int styleIndex = block.akcw();
						// A style index below zero or equal to 15 falls back first to the next
						// column's xva(), then to the default style.
						if (styleIndex < 0 || styleIndex == 15)
						{
							BlockInfo nextColumn = grid.Cells().arct(cell.Column() + 1);
							if (nextColumn != null)
							{
								styleIndex = nextColumn.xva();
							}
						}
						if (styleIndex < 0 || styleIndex == 15)
						{
							nextStyle = defaultStyle;
						}
						else
						{
							nextStyle = grid.agqu().tea().aayo(styleIndex);
						}
					}
					if (nextStyle != null && nextStyle.apcp() == TextAlignment3.Overflow)
					{
						continue;
					}
				}
				AddText(texts, style, text);
			}
		}
		foreach (DictionaryEntry entry in overflowTexts)
		{
			ArrayList texts = (ArrayList)entry.Value;
			int column = (int)entry.Key;
			int maxWidth = 0;
			for (int k = 0; k < texts.Count; k++)
			{
				TextBlock textBlock = (TextBlock)texts[k];
				int blockWidth = MeasureBlockWidth(textBlock, padding, bounds);
				if (maxWidth < blockWidth)
				{
					maxWidth = blockWidth;
				}
			}
			if (maxWidth > (int)widths[column])
			{
				widths[column] = maxWidth;
			}
		}
		// Only nonzero widths are applied, through agpt, and each applied column's entry from arcy
		// gets xve(true).
		foreach (DictionaryEntry entry in widths)
		{
			int width = (int)entry.Value;
			if (width != 0)
			{
				grid.agpt((int)entry.Key, width);
				grid.Cells().arcy((int)entry.Key).xve(true);
			}
		}
	}

	private static void AddText(ArrayList blocks, CellStyle5 style, string text)
	{
		FontStyle fontStyle = FontStyle.Regular;
		int fontSize = 10;
		string fontName = RecordTableEnumerator.b("Q,", 3);
		if (style.apck() != null)
		{
			CellData3 font = style.apck();
			if (font.xpx())
			{
				fontStyle |= FontStyle.Bold;
			}
			if (font.xpw())
			{
				fontStyle |= FontStyle.Italic;
			}
			if (font.xqa())
			{
				fontStyle |= FontStyle.Strikeout;
			}
			if (font.xqh() != 0)
			{
				fontStyle |= FontStyle.Underline;
			}
			fontName = font.xqi();
			fontSize = font.xql();
		}
		// When apcq() is set, multi-line text is reduced to its longest line; among lines of equal
		// length the earliest wins.
		if (style.apcq())
		{
			string[] lines = text.Split('\n');
			if (lines.Length > 1)
			{
				text = lines[0] ?? "";
				for (int g = 1; g < lines.Length; g++)
				{
					if (lines[g] != null && lines[g].Length > text.Length)
					{
						text = lines[g];
					}
				}
			}
		}
		// Texts are grouped by exact font name, size and style. Each group keeps at most 10
		// distinct strings, longest first.
		for (int i = 0; i < blocks.Count; i++)
		{
			TextBlock block = (TextBlock)blocks[i];
			if (block.aedz != fontName || block.aeea != fontSize || block.aeeb != fontStyle)
			{
				continue;
			}
			for (int n = 0; n < block.aeec.Count; n++)
			{
				string existing = (string)block.aeec[n];
				if (existing == text)
				{
					return;
				}
				// A longer string goes before the first shorter one: lengths 8, 5 plus a new 6
				// become 8, 6, 5. Once there are 11 entries the shortest is dropped, and a string
				// of equal length is placed after the existing ones.
				if (existing.Length < text.Length)
				{
					block.aeec.Insert(n, text);
					if (block.aeec.Count > 10)
					{
						block.aeec.RemoveAt(10);
					}
					return;
				}
			}
			// A string shorter than all others is added only while the group holds fewer than 10.
			if (block.aeec.Count < 10)
			{
				block.aeec.Add(text);
			}
			return;
		}
		TextBlock newBlock = new TextBlock();
		newBlock.aedz = fontName;
		newBlock.aeea = fontSize;
		newBlock.aeeb = fontStyle;
		newBlock.aeec.Add(text);
		blocks.Add(newBlock);
	}

	private static bool IsInMergedColumns(CellGrid grid, int row, int column)
	{
		for (int i = 0; i < grid.agpy().Count; i++)
		{
			CellRange4 range = grid.agpy().lwd(i);
			// Only the first range containing the cell is used. It counts only if it spans more
			// than one column, so a single-column range over several rows returns false.
			if (range.aedv <= row && range.aedw >= row && range.aedx <= column && range.aedy >= column)
			{
				return range.aedx != range.aedy;
			}
		}
		return false;
	}
}
