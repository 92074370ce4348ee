/*
 * Computes default column-width metrics for an XLS workbook from the font at index 0 of its
 * InnerFonts, by rendering that font with GDI+ on a 1x1 bitmap. GetFontMetrics chooses a face
 * name, size and style. It then either takes fixed widths from a small table keyed by family name
 * and point size, or calls MeasureTextWidth at full size and MeasureGlyphWidth at half size. Both
 * helpers measure one character and retry with another font when the width is zero.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet
{
	/// <summary>
	/// Holds only static helpers; the only shared state touched is the lazily built
	/// LookupTables.bcmb dictionary.
	/// </summary>
	public class StringUtil
	{
		/// <summary>
		/// Returns {dpiX, dpiY, charWidth, paddingUnits, columnPadding}, with both DPI values fixed
		/// at 96, and throws ImportException when the default font has size zero. paddingUnits
		/// expresses columnPadding in 1/256 fractions of charWidth.
		/// </summary>
		internal static int[] GetFontMetrics(XlsWorkbook workbook)
		{
			int key = 6;
			IFont defaultFont = workbook.InnerFonts[0];
			if (defaultFont.Size == 0.0)
			{
				throw new ImportException(RecordTableEnumerator.b("", key));
			}
			int padding = 0;
			int dpiX = 96;
			int dpiY = 96;
			int charWidth = 0;
			int columnPadding = 0;
			int paddingUnits = 0;
			bool fromTable = false;
			Bitmap bitmap = new Bitmap(1, 1);
			try
			{
				Graphics graphics = Graphics.FromImage(bitmap);
				try
				{
					FontStyle fontStyle = FontStyle.Regular;
					if (defaultFont.IsBold)
					{
						fontStyle |= FontStyle.Bold;
					}
					if (defaultFont.IsItalic)
					{
						fontStyle |= FontStyle.Italic;
					}
					string fontName = defaultFont.FontName;
					double size = defaultFont.Size;
					// Sizes above 409.5 are replaced by another face name at 10 points before any
					// Font is built.
					if (size > 409.5)
					{
						fontName = RecordTableEnumerator.b("", key);
						size = 10.0;
					}
					// Since dpiX is fixed at 96, this branch runs only for bold or italic fonts,
					// so the table lookup is reached only for regular style.
					if (dpiX != 96 || fontStyle != FontStyle.Regular)
					{
						Font font = new Font(fontName, (float)size, fontStyle);
						try
						{
							charWidth = StringUtil.MeasureTextWidth(graphics, font);
						}
						finally
						{
							if (font != null)
							{
								((IDisposable)font).Dispose();
							}
						}
						// Padding is measured at half the size truncated to an int: 11 points
						// gives 5, while sizes at or below 1 use 1.
						int halfSize = 0;
						if (size > 1.0)
						{
							halfSize = (int)size / 2;
						}
						else
						{
							halfSize = 1;
						}
						Font font2 = new Font(fontName, (float)halfSize, fontStyle);
						try
						{
							padding = StringUtil.MeasureGlyphWidth(graphics, font2);
						}
						finally
						{
							if (font2 != null)
							{
								((IDisposable)font2).Dispose();
							}
						}
					}
					else
					{
						Font font = new Font(fontName, (float)size, fontStyle);
						try
						{
							// The family name is read in locale 1033 (US English) so it can match
							// the dictionary keys.
							string text = font.FontFamily.GetName(1033);
							if (text != null)
							{
								// The map of seven family names is built on first use and cached
								// in a static field.
								if (LookupTables.bcmb == null)
								{
									Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
									dictionary.Add("Algerian", 0);
									dictionary.Add("Simpson", 1);
									dictionary.Add("DejaVu Sans", 2);
									dictionary.Add("Tw Cen MT", 3);
									dictionary.Add("Stamp Printmaking", 4);
									dictionary.Add("128mc_book", 5);
									dictionary.Add("Stamp", 6);
									LookupTables.bcmb = dictionary;
								}
								int fontIndex;
								if (LookupTables.bcmb.TryGetValue(text, out fontIndex))
								{
									// The size is truncated, so 10.5 is looked up as 10; a match
									// sets fixed widths with padding 5, and no match leaves
									// fromTable false so the width is measured.
									int points = (int)size;
									switch (fontIndex)
									{
										case 0:
											if (points == 8)
											{
												charWidth = 6;
												padding = 5;
												fromTable = true;
											}
											else if (points == 10)
											{
												charWidth = 7;
												padding = 5;
												fromTable = true;
											}
											break;
										case 1:
											if (points == 7)
											{
												charWidth = 7;
												padding = 5;
												fromTable = true;
											}
											break;
										case 2:
										case 3:
											if (points == 11)
											{
												charWidth = 8;
												padding = 5;
												fromTable = true;
											}
											break;
										case 4:
											if (points == 9)
											{
												charWidth = 6;
												padding = 5;
												fromTable = true;
											}
											else if (points == 11)
											{
												charWidth = 8;
												padding = 5;
												fromTable = true;
											}
											break;
										case 5:
											if (points == 10)
											{
												charWidth = 6;
												padding = 5;
												fromTable = true;
											}
											break;
										case 6:
											if (points == 10)
											{
												charWidth = 8;
												padding = 5;
												fromTable = true;
											}
											break;
									}
								}
							}
							if (!fromTable)
							{
								charWidth = StringUtil.MeasureTextWidth(graphics, font);
							}
						}
						finally
						{
							if (font != null)
							{
								((IDisposable)font).Dispose();
							}
						}
						if (!fromTable)
						{
							float halfSize = 0f;
							if (size > 1.0)
							{
								halfSize = (int)size / 2;
							}
							else
							{
								halfSize = 1f;
							}
							Font font2 = new Font(fontName, halfSize, fontStyle);
							try
							{
								padding = StringUtil.MeasureGlyphWidth(graphics, font2);
							}
							finally
							{
								if (font2 != null)
								{
									((IDisposable)font2).Dispose();
								}
							}
						}
					}
					graphics.Dispose();
				}
				finally
				{
					if (graphics != null)
					{
						((IDisposable)graphics).Dispose();
					}
				}
				bitmap.Dispose();
			}
			finally
			{
				if (bitmap != null)
				{
					((IDisposable)bitmap).Dispose();
				}
			}
			// Table padding is used as is; measured padding gets 1 extra pixel, or 2 when the
			// workbook's original size, not the clamped 10, exceeds 30.
			if (fromTable)
			{
				columnPadding = padding;
			}
			else if (defaultFont.Size > 30.0)
			{
				columnPadding = padding + 2;
			}
			else
			{
				columnPadding = padding + 1;
			}
			// Example: a table hit with charWidth 8 and padding 5 gives columnPadding 5 and
			// paddingUnits 5 / 8 * 256 = 160.
			paddingUnits = (int)((double)columnPadding * 1.0 / (double)charWidth * 256.0);
			return new int[]
			{
				dpiX,
				dpiY,
				charWidth,
				paddingUnits,
				columnPadding
			};
		}

		/// <summary>
		/// Measures the truncated pixel width of the first character, range (0, 1), of a fixed
		/// string in a 100x100 layout box. A font whose size truncates to 0 throws ImportException;
		/// a zero width triggers a recursive retry with a fallback font at the same size.
		/// </summary>
		internal static int MeasureTextWidth(Graphics graphics, Font font)
		{
			int key = 9;
			if ((int)font.Size == 0)
			{
				throw new ImportException(RecordTableEnumerator.b("", key));
			}
			int result = 0;
			string text = RecordTableEnumerator.b("", key);
			CharacterRange[] array = new CharacterRange[]
			{
				new CharacterRange(0, 1)
			};
			float x = 0f;
			float y = 0f;
			float width = 100f;
			float height = 100f;
			RectangleF layoutRectangle = new RectangleF(x, y, width, height);
			StringFormat stringFormat = new StringFormat();
			stringFormat.SetMeasurableCharacterRanges(array);
			Region[] array2 = new Region[1];
			array2 = graphics.MeasureCharacterRanges(text, font, layoutRectangle, stringFormat);
			RectangleF bounds = array2[0].GetBounds(graphics);
			result = (int)bounds.Width;
			if (result == 0)
			{
				Font fallbackFont = new Font(RecordTableEnumerator.b("", key), font.Size);
				try
				{
					result = StringUtil.MeasureTextWidth(graphics, fallbackFont);
				}
				finally
				{
					if (fallbackFont != null)
					{
						((IDisposable)fallbackFont).Dispose();
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Works like MeasureTextWidth with a different measured string and no zero-size check;
		/// GetFontMetrics uses its result as padding.
		/// </summary>
		internal static int MeasureGlyphWidth(Graphics graphics, Font font)
		{
			int key = 19;
			int result = 0;
			string text = RecordTableEnumerator.b("", key);
			CharacterRange[] array = new CharacterRange[]
			{
				new CharacterRange(0, 1)
			};
			float x = 0f;
			float y = 0f;
			float width = 100f;
			float height = 100f;
			RectangleF layoutRectangle = new RectangleF(x, y, width, height);
			StringFormat stringFormat = new StringFormat();
			stringFormat.SetMeasurableCharacterRanges(array);
			Region[] array2 = new Region[1];
			array2 = graphics.MeasureCharacterRanges(text, font, layoutRectangle, stringFormat);
			RectangleF bounds = array2[0].GetBounds(graphics);
			result = (int)bounds.Width;
			if (result == 0)
			{
				Font fallbackFont = new Font(RecordTableEnumerator.b("", key), font.Size);
				try
				{
					result = StringUtil.MeasureGlyphWidth(graphics, fallbackFont);
				}
				finally
				{
					if (fallbackFont != null)
					{
						((IDisposable)fallbackFont).Dispose();
					}
				}
			}
			return result;
		}
	}
}
