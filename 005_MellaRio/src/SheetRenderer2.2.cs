/*
 * Computes and applies automatic column widths for a block of worksheet rows and columns by
 * measuring cell text with glyph metrics. RenderSheet raises a flag on the sheet, runs
 * AutoFitColumns and then clears the flag. AutoFitColumns measures auto-filter and rotated cells
 * at once, while ordinary cells are grouped by font and keep their longest texts for measuring
 * later. Each column's widest result is then written back to the sheet, and that column is marked.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetRenderer2
{
	public SheetRenderer2()
	{
	}

	private static Graphics CreateMeasureGraphics()
	{
		using (Bitmap bitmap = new Bitmap(100, 2000))
		{
			Graphics graphics;
			graphics = Graphics.FromImage(bitmap);
			return graphics;
		}
	}

	/// <summary>
	/// The flag set through agqe().tby().afmz() stays raised only while AutoFitColumns runs, so
	/// code reading it sees true only during fitting.
	/// </summary>
	internal static void RenderSheet(Worksheet2 sheet, int firstRow, int lastRow, int firstColumn, int lastColumn, RenderOptions options)
	{
		using (Graphics graphics = SheetRenderer2.CreateMeasureGraphics())
		{
			sheet.agqe().tby().afmz().znu = true;
			SheetRenderer2.AutoFitColumns(graphics, sheet, firstRow, lastRow, firstColumn, lastColumn, options);
			sheet.agqe().tby().afmz().znu = false;
		}
	}

	/// <summary>
	/// Returns pixel width plus a margin of four average digit widths plus one. Style rotation 0 or
	/// 255 sums the glyph sizes of each character; 90 returns only the height of a string measured
	/// in the font; other angles use the cosine and sine projection below.
	/// </summary>
	private static int MeasureCellWidth(Graphics graphics, CellStyle4 style, string text, int padding, RectangleF bounds)
	{
		FontStyle fontStyle = FontStyle.Regular;
		int fontSize = 10;
		// Default font name when the style has no font record.
		string fontName = RecordTableEnumerator.b("", 9);
		if (style.apbu() != null)
		{
			CellInfo3 font = style.apbu();
			fontName = style.apbb().tby().afmy(font.xpt());
			fontSize = font.xpw();
			if (font.xpi())
			{
				fontStyle |= FontStyle.Bold;
			}
			if (font.xph())
			{
				fontStyle |= FontStyle.Italic;
			}
			if (font.xpl())
			{
				fontStyle |= FontStyle.Strikeout;
			}
			if (font.xps() != 0)
			{
				fontStyle |= FontStyle.Underline;
			}
		}
		GlyphMetrics metrics = FontFactory2.aqyg(fontName, fontStyle, false);
		int digitWidth = SheetRenderer2.MeasureNumberWidth(fontName, fontSize, fontStyle);
		int width = 0;
		if (style.apbw() == 0 || style.apbw() == 255)
		{
			for (int i = 0; i < text.Length; i++)
			{
				width += (int)metrics.GetCharGlyphSize(text[i], (float)fontSize);
			}
			return width + digitWidth * 4 + 1;
		}
		int angle = Math.Abs(style.apbw());
		if (angle == 90)
		{
			Size size = GlyphMetrics.MeasureString(fontName, fontSize, RecordTableEnumerator.b("", 9), fontStyle);
			return size.Height;
		}
		int textWidth = width;
		Size size2 = GlyphMetrics.MeasureString(fontName, fontSize, RecordTableEnumerator.b("", 9), fontStyle);
		int height = size2.Height;
		// Degrees are converted to radians; the added 6.5 is part of the width before truncation
		// to int.
		double radians = 3.141592653589793 * (double)Math.Abs(style.apbw()) / 180.0;
		width = (int)((double)textWidth * Math.Cos(radians) + (double)height * Math.Sin(radians) + 6.5);
		return width + digitWidth * 4 + 1;
	}

	/// <summary>
	/// Returns a quarter of the average digit width, rounded up. For 10 pt: (10*20*96 + 720) / 1440
	/// = 13 pixels for the glyph size. Digits of 7 pixels each give (70+9)/10 = 7, then (7+3)/4 =
	/// 2.
	/// </summary>
	public static int MeasureNumberWidth(string fontName, int fontSize, FontStyle fontStyle)
	{
		int dpi = 96;
		int emsize = (fontSize * 20 * dpi + 1440 / 2) / 1440;
		// Two's complement negation; Math.Abs below turns it back to the positive size.
		emsize = ~emsize + 1;
		int[] array = new int[10];
		GlyphMetrics metrics = FontFactory2.aqyg(fontName, fontStyle, false);
		// Character codes 48 to 57 are the digits '0' to '9'.
		for (int i = 48; i < 58; i++)
		{
			GlyphBitmapMetrics glyph = metrics.BuildGlyph(Math.Abs(emsize), (char)i, fontSize);
			array[i - 48] = glyph.axay;
		}
		int num = 0;
		for (int i = 0; i < 10; i++)
		{
			num += array[i];
		}
		int num4 = (num + 9) / 10;
		int result = (num4 + 3) / 4;
		return result;
	}

	/// <summary>
	/// Each item is measured as the digit margin plus its summed glyph sizes, and the largest is
	/// returned; an empty Items list gives 0.
	/// </summary>
	private static int MeasureFontSpecWidth(FontSpec spec, int padding, RectangleF bounds)
	{
		int num = 0;
		for (int i = 0; i < spec.Items.Count; i++)
		{
			string item = (string)spec.Items[i];
			GlyphMetrics metrics = FontFactory2.aqyg(spec.FontName, spec.aedl, false);
			int num2 = SheetRenderer2.MeasureNumberWidth(spec.FontName, spec.FontSize, spec.aedl);
			int num3 = num2 * 4 + 1;
			for (int j = 0; j < item.Length; j++)
			{
				num3 += (int)metrics.GetCharGlyphSize(item[j], (float)spec.FontSize);
			}
			if (num3 > num)
			{
				num = num3;
			}
		}
		return num;
	}

	/// <summary>
	/// True when the cell is in the range given by agoz().lmt() at the matching row, or when the
	/// agoz().lnz() collection reports it through tkr.
	/// </summary>
	private static bool IsAutoFilterCell(Worksheet2 sheet, int row, int column)
	{
		CellRange4 range;
		if (sheet.agoz().loq() > 0)
		{
			range = sheet.agoz().lmt().agrn();
			if (row == range.FirstColumn && column >= range.FirstRow && column <= range.aedi)
			{
				return true;
			}
		}
		if (sheet.agoz().lnz().Count <= 0)
		{
			return false;
		}
		return sheet.agoz().lnz().tkr(row, column);
	}

	/// <summary>
	/// padding and bounds are passed to the measuring helpers. Rows and cells are expected in
	/// ascending order, because the loops stop at the first index past the upper bound.
	/// </summary>
	private static void AutoFitColumns(Graphics graphics, Worksheet2 sheet, int firstRow, int lastRow, int firstColumn, int lastColumn, RenderOptions options)
	{
		int padding = sheet.agqe().tdu() + sheet.agqe().tbb() + 2;
		CellStyle4 defaultStyle = sheet.agqe().tdn();
		// Columns listed here are left out of fitting; they are collected only when options is
		// given, options.aril() is true and the column's xus() is true.
		Hashtable skippedColumns = new Hashtable();
		if (options != null)
		{
			for (int i = 0; i < sheet.agqj().Count; i++)
			{
				ColumnInfo3 columnInfo = sheet.agqj().arcg(i);
				if (columnInfo.xuk() >= firstColumn && columnInfo.xuk() <= lastColumn && options.aril() && columnInfo.xus())
				{
					skippedColumns[columnInfo.xuk()] = true;
				}
			}
		}
		Hashtable widths = new Hashtable();
		Hashtable fontGroups = new Hashtable();
		RectangleF bounds = new RectangleF(0f, 0f, 1800f, 100f);
		CellBlock2 rows = sheet.agoy();
		for (int i = 0; i < rows.Count; i++)
		{
			CellRange7 row = rows.wbt(i);
			if (row.akbo < firstRow)
			{
				continue;
			}
			if (row.akbo > lastRow)
			{
				break;
			}
			ArrayList cells = row.akbv();
			for (int j = 0; j < cells.Count; j++)
			{
				Cell5 cell = (Cell5)cells[j];
				if (cell.ColumnIndex() < firstColumn)
				{
					continue;
				}
				if (cell.ColumnIndex() > lastColumn)
				{
					break;
				}
				if (skippedColumns[cell.ColumnIndex()] != null)
				{
					continue;
				}
				if (SheetRenderer2.IsInSpanningMergedRange(sheet, cell.RowIndex(), cell.ColumnIndex()))
				{
					continue;
				}
				// Every considered column gets an entry of 0 before its text is checked, so the
				// later unboxing of widths[column] always finds a value; columns still at 0 are
				// never written.
				if (widths[cell.ColumnIndex()] == null)
				{
					widths[cell.ColumnIndex()] = 0;
				}
				string text = cell.FormatNumber(1, false);
				if (text == null || text == "")
				{
					continue;
				}
				CellStyle4 style = cell.AdjustReference(defaultStyle);
				if (SheetRenderer2.IsAutoFilterCell(sheet, cell.RowIndex(), cell.ColumnIndex()))
				{
					// Auto-filter cells get 20 extra pixels on top of their measured width.
					int filterWidth = SheetRenderer2.MeasureCellWidth(graphics, style, text, padding, bounds);
					filterWidth += 20;
					if ((int)widths[cell.ColumnIndex()] < filterWidth)
					{
						widths[cell.ColumnIndex()] = filterWidth;
					}
					continue;
				}
				// Rotated cells are measured directly and never join a font group.
				if (style.apbw() != 0 && style.apbw() != 255)
				{
					int rotatedWidth = SheetRenderer2.MeasureCellWidth(graphics, style, text, padding, bounds);
					if ((int)widths[cell.ColumnIndex()] < rotatedWidth)
					{
						widths[cell.ColumnIndex()] = rotatedWidth;
					}
					continue;
				}
				ArrayList groups = (ArrayList)fontGroups[cell.ColumnIndex()];
				if (groups == null)
				{
					groups = new ArrayList();
					fontGroups[cell.ColumnIndex()] = groups;
				}
				// A center-across-selection cell is skipped when the next column also continues
				// the selection. A gap column takes its style from the row's akcg(), or else from
				// the column's xul(); negative or 15 means the default style. An adjacent blank
				// cell uses its own style, while an adjacent cell that is not blank leaves
				// nextStyle null, so the text is kept.
				if (style.apbz() == FillKind2.CenterAcrossSelection && j != row.akbu() - 1)
				{
					Cell5 nextCell = row.akby(j + 1);
					CellStyle4 nextStyle = null;
					if (nextCell.ColumnIndex() != cell.ColumnIndex() + 1)
					{
						int styleIndex = row.akcg();
						if (styleIndex < 0 || styleIndex == 15)
						{
							ColumnInfo3 nextColumn = sheet.agqj().arcd(cell.ColumnIndex() + 1);
							if (nextColumn != null)
							{
								styleIndex = nextColumn.xul();
							}
						}
						if (styleIndex < 0 || styleIndex == 15)
						{
							nextStyle = defaultStyle;
						}
						else
						{
							nextStyle = sheet.agqe().tdl().aaxz(styleIndex);
						}
					}
					else if (nextCell.IsBlank())
					{
						nextStyle = nextCell.AdjustReference(defaultStyle);
					}
					if (nextStyle != null && nextStyle.apbz() == FillKind2.CenterAcrossSelection)
					{
						continue;
					}
				}
				SheetRenderer2.AddToFontGroups(groups, style, text);
			}
		}
		foreach (DictionaryEntry entry in fontGroups)
		{
			ArrayList groups = (ArrayList)entry.Value;
			int column = (int)entry.Key;
			int maxWidth = 0;
			for (int k = 0; k < groups.Count; k++)
			{
				FontSpec spec = (FontSpec)groups[k];
				int specWidth = SheetRenderer2.MeasureFontSpecWidth(spec, padding, bounds);
				if (maxWidth < specWidth)
				{
					maxWidth = specWidth;
				}
			}
			if (maxWidth > (int)widths[column])
			{
				widths[column] = maxWidth;
			}
		}
		// Only non-zero widths are applied, and the column's info is marked through xup(true).
		foreach (DictionaryEntry entry in widths)
		{
			int width = (int)entry.Value;
			if (width != 0)
			{
				sheet.agpd((int)entry.Key, width);
				sheet.agqj().arci((int)entry.Key).xup(true);
			}
		}
	}

	/// <summary>
	/// Groups cell text by font name, size and style. Each group keeps at most 10 texts ordered
	/// from longest to shortest, so only the longest texts per font are measured later.
	/// </summary>
	private static void AddToFontGroups(ArrayList groups, CellStyle4 style, string text)
	{
		FontStyle fontStyle = FontStyle.Regular;
		int fontSize = 10;
		string fontName = RecordTableEnumerator.b("", 1);
		if (style.apbu() != null)
		{
			CellInfo3 font = style.apbu();
			if (font.xpi())
			{
				fontStyle |= FontStyle.Bold;
			}
			if (font.xph())
			{
				fontStyle |= FontStyle.Italic;
			}
			if (font.xpl())
			{
				fontStyle |= FontStyle.Strikeout;
			}
			if (font.xps() != 0)
			{
				fontStyle |= FontStyle.Underline;
			}
			fontName = font.xpt();
			fontSize = font.xpw();
		}
		// When apca() is set, only the longest line of the text is kept for measuring.
		if (style.apca())
		{
			string[] lines = text.Split(new char[] { '\n' });
			if (lines.Length > 1)
			{
				text = lines[0] ?? "";
				for (int j = 1; j < lines.Length; j++)
				{
					if (lines[j] != null && lines[j].Length > text.Length)
					{
						text = lines[j];
					}
				}
			}
		}
		for (int i = 0; i < groups.Count; i++)
		{
			FontSpec spec = (FontSpec)groups[i];
			if (spec.FontName == fontName && spec.FontSize == fontSize && spec.aedl == fontStyle)
			{
				for (int k = 0; k < spec.Items.Count; k++)
				{
					string item = (string)spec.Items[k];
					// Duplicate texts are ignored.
					if (item == text)
					{
						return;
					}
					// Texts are inserted before the first shorter item. Lengths [8,5] plus a text
					// of length 6 give [8,6,5]; an eleventh item is dropped.
					if (item.Length < text.Length)
					{
						spec.Items.Insert(k, text);
						if (spec.Items.Count > 10)
						{
							spec.Items.RemoveAt(10);
						}
						return;
					}
				}
				// A text no longer than any item is appended only while the list holds fewer than
				// 10.
				if (spec.Items.Count < 10)
				{
					spec.Items.Add(text);
				}
				return;
			}
		}
		FontSpec newSpec = new FontSpec();
		newSpec.FontName = fontName;
		newSpec.FontSize = fontSize;
		newSpec.aedl = fontStyle;
		newSpec.Items.Add(text);
		groups.Add(newSpec);
	}

	/// <summary>
	/// The first merged range containing the cell decides the result: true only when FirstRow and
	/// aedi differ. A cell in a merge with equal bounds is still measured.
	/// </summary>
	private static bool IsInSpanningMergedRange(Worksheet2 sheet, int row, int column)
	{
		for (int i = 0; i < sheet.agpi().Count; i++)
		{
			CellRange4 range = sheet.agpi().lvo(i);
			if (range.FirstColumn <= row && range.aedg >= row && range.FirstRow <= column && range.aedi >= column)
			{
				return !(range.FirstRow == range.aedi);
			}
		}
		return false;
	}
}
