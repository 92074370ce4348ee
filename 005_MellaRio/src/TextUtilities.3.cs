/*
 * Text helpers for a spreadsheet engine that split a line on a separator while honouring
 * double-quoted fields. They also measure characters, text widths and font heights with
 * System.Drawing, and match or compare text against wildcard patterns using '*', '?' and '~'
 * escapes. Other helpers read fixed-length ASCII or UTF-16 strings and turn wildcard patterns into
 * a Regex. GetCellMetrics makes its own Graphics on a 1x1 bitmap at 96 DPI and combines
 * MeasureTextWidth and MeasureTextWidthFallback results with a fixed table for some regular fonts,
 * kept in the static LookupTables.bcpg. CompareWildcard and MatchWildcard share one walk over
 * pattern and text and hand each stretch after a '*' to MatchPatternIndex, while
 * ConvertWildcardToRegex relies on GetWildcardFlags to choose its result type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class TextUtilities
{
	/// <summary>
	/// Splits text at each separator but treats a double-quoted run as literal: separators inside
	/// it are kept, a doubled quote becomes one quote, and the enclosing quotes are dropped. For
	/// example a,"b,c""d",e with ',' gives a | b,c"d | e. Text after a closing quote joins the same
	/// field, and an unclosed quote runs to the end of the text.
	/// </summary>
	internal static string[] SplitQuoted(string text, char separator)
	{
		// Without any quote character the plain String.Split result is the same, so the char walk
		// is skipped.
		if (text.IndexOf('"') == -1)
		{
			return text.Split(new char[] { separator });
		}
		char[] chars = text.ToCharArray();
		ArrayList parts = new ArrayList();
		StringBuilder current = new StringBuilder(chars.Length);
		int index = 0;
		while (index < chars.Length)
		{
			if (chars[index] == separator)
			{
				parts.Add(current.ToString());
				current = new StringBuilder(chars.Length);
			}
			else if (chars[index] == '"')
			{
				// Skips the opening quote; the inner loop stops on the closing quote, which the
				// outer index++ below steps over.
				index++;
				while (index < chars.Length)
				{
					if (chars[index] == '"')
					{
						// A quote followed by another quote is an escaped quote, so both are
						// consumed and one is kept.
						if (index + 1 < chars.Length && chars[index + 1] == '"')
						{
							current.Append('"');
							index += 2;
							continue;
						}
						break;
					}
					current.Append(chars[index]);
					index++;
				}
			}
			else
			{
				current.Append(chars[index]);
			}
			index++;
		}
		// The last field is added after the loop, so a trailing separator yields an empty last
		// field and the result is never empty.
		parts.Add(current.ToString());
		return (string[])parts.ToArray(typeof(string));
	}

	/// <summary>
	/// Returns the truncated pixel width of the first character of a sample string in the given
	/// font, measured with MeasureCharacterRanges on a single range inside a 100 by 100 layout box.
	/// </summary>
	internal static int MeasureTextWidth(Graphics graphics, Font font)
	{
		const int key = 17;
		// The size is truncated before the check, so any font under one point is rejected, not
		// just zero.
		if ((int)font.Size == 0)
		{
			throw new SpreadsheetException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", key));
		}
		string sample = RecordTableEnumerator.b("", key);
		CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, 1) };
		RectangleF layout = new RectangleF(0f, 0f, 100f, 100f);
		StringFormat format = new StringFormat();
		format.SetMeasurableCharacterRanges(ranges);
		Region[] regions = graphics.MeasureCharacterRanges(sample, font, layout, format);
		RectangleF bounds = regions[0].GetBounds(graphics);
		int width = (int)bounds.Width;
		// A zero width means the character has no measurable extent in this font, so it is
		// measured again in another family at the same size, and that font is disposed afterwards.
		if (width == 0)
		{
			using (Font fallback = new Font(RecordTableEnumerator.b("", key), font.Size))
			{
				width = MeasureTextWidth(graphics, fallback);
			}
		}
		return width;
	}

	/// <summary>
	/// Works like MeasureTextWidth with its own sample string and fallback family but without the
	/// size check; GetCellMetrics applies it to a font of half the cell's size.
	/// </summary>
	internal static int MeasureTextWidthFallback(Graphics graphics, Font font)
	{
		const int key = 12;
		string sample = RecordTableEnumerator.b("", key);
		CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, 1) };
		RectangleF layout = new RectangleF(0f, 0f, 100f, 100f);
		StringFormat format = new StringFormat();
		format.SetMeasurableCharacterRanges(ranges);
		Region[] regions = graphics.MeasureCharacterRanges(sample, font, layout, format);
		RectangleF bounds = regions[0].GetBounds(graphics);
		int width = (int)bounds.Width;
		if (width == 0)
		{
			using (Font fallback = new Font(RecordTableEnumerator.b("", key), font.Size))
			{
				width = MeasureTextWidthFallback(graphics, fallback);
			}
		}
		return width;
	}

	/// <summary>
	/// Builds width metrics for the font of the first entry of context.tax() and returns
	/// {horizontal DPI, vertical DPI, character width, scaled width, column width}, logging the
	/// font and the resulting character width.
	/// </summary>
	internal static int[] GetCellMetrics(SheetContext3 context)
	{
		const int key = 9;
		CellInfo3 cell = (CellInfo3)context.tax()[0];
		// xpw() must be non-zero; it later decides whether one or two pixels are added to the
		// column width.
		if (cell.xpw() == 0)
		{
			throw new SpreadsheetException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", key));
		}
		int digitWidth = 0;
		// Both DPI values stay 96, matching the bitmap resolution set below, and are returned
		// unchanged.
		int horizontalDpi = 96;
		int verticalDpi = 96;
		int charWidth = 0;
		int columnWidth = 0;
		int scaledWidth = 0;
		bool fixedMetrics = false;
		// A 1x1 bitmap at 96 DPI supplies a Graphics for measuring, so results do not depend on
		// any screen.
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			bitmap.SetResolution(96f, 96f);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				FontStyle style = FontStyle.Regular;
				if (cell.xpi())
				{
					style |= FontStyle.Bold;
				}
				if (cell.xph())
				{
					style |= FontStyle.Italic;
				}
				string fontName = context.tby().afmy(cell.xpu());
				float fontSize = (float)cell.xpv();
				UtilityMethods.WriteLineToLogFile(context.tby().afns(), "", 0, 0, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), string.Concat(new object[]
				{
					fontName,
					RecordTableEnumerator.b("", key),
					fontSize,
					RecordTableEnumerator.b("", key),
					cell.xpt(),
					RecordTableEnumerator.b("", key)
				}));
				// Sizes above 409.5 are replaced by a set family at 10 points before any font is
				// created.
				if (fontSize > 409.5)
				{
					fontName = RecordTableEnumerator.b("", key);
					fontSize = 10f;
				}
				// With horizontalDpi still 96, this branch runs only for bold or italic fonts,
				// which are always measured and never use the fixed table.
				if (horizontalDpi != 96 || style != FontStyle.Regular)
				{
					using (Font font = new Font(fontName, fontSize, style))
					{
						charWidth = MeasureTextWidth(graphics, font);
					}
					// Halving uses integer division of the truncated size, so 11.5 gives 11 / 2 =
					// 5; sizes of 1 or less use 1.
					int smallSize = fontSize > 1f ? (int)fontSize / 2 : 1;
					using (Font smallFont = new Font(fontName, (float)smallSize, style))
					{
						digitWidth = MeasureTextWidthFallback(graphics, smallFont);
					}
				}
				else
				{
					using (Font font = new Font(fontName, fontSize, style))
					{
						// The family name is taken for language 1033, so the lookup compares
						// English family names whatever the system language.
						string familyName = font.FontFamily.GetName(1033);
						if (familyName != null)
						{
							// The seven-entry family table is built on first use and kept in
							// LookupTables.bcpg for later calls.
							if (LookupTables.bcpg == null)
							{
								Dictionary<string, int> fontIndexes = new Dictionary<string, int>(7);
								fontIndexes.Add(RecordTableEnumerator.b("", key), 0);
								fontIndexes.Add(RecordTableEnumerator.b("", key), 1);
								fontIndexes.Add(RecordTableEnumerator.b("", key), 2);
								fontIndexes.Add(RecordTableEnumerator.b("", key), 3);
								fontIndexes.Add(RecordTableEnumerator.b("", key), 4);
								fontIndexes.Add(RecordTableEnumerator.b("", key), 5);
								fontIndexes.Add(RecordTableEnumerator.b("", key), 6);
								LookupTables.bcpg = fontIndexes;
							}
							int fontIndex;
							if (LookupTables.bcpg.TryGetValue(familyName, out fontIndex))
							{
								// Only the whole-point sizes listed here get fixed widths, and the
								// size is truncated first, so 10.5 counts as 10.
								int size = (int)fontSize;
								switch (fontIndex)
								{
								case 0:
									if (size == 8)
									{
										charWidth = 6;
										digitWidth = 5;
										fixedMetrics = true;
									}
									else if (size == 10)
									{
										charWidth = 7;
										digitWidth = 5;
										fixedMetrics = true;
									}
									break;
								case 1:
									if (size == 7)
									{
										charWidth = 7;
										digitWidth = 5;
										fixedMetrics = true;
									}
									break;
								case 2:
								case 3:
									if (size == 11)
									{
										charWidth = 8;
										digitWidth = 5;
										fixedMetrics = true;
									}
									break;
								case 4:
									if (size == 9)
									{
										charWidth = 6;
										digitWidth = 5;
										fixedMetrics = true;
									}
									else if (size == 11)
									{
										charWidth = 8;
										digitWidth = 5;
										fixedMetrics = true;
									}
									break;
								case 5:
									if (size == 10)
									{
										charWidth = 6;
										digitWidth = 5;
										fixedMetrics = true;
									}
									break;
								case 6:
									if (size == 10)
									{
										charWidth = 8;
										digitWidth = 5;
										fixedMetrics = true;
									}
									break;
								}
							}
						}
						// Families or sizes not in the table fall back to measuring the font.
						if (!fixedMetrics)
						{
							charWidth = MeasureTextWidth(graphics, font);
						}
					}
					if (!fixedMetrics)
					{
						float smallSize = fontSize > 1f ? (float)((int)fontSize / 2) : 1f;
						using (Font smallFont = new Font(fontName, smallSize, style))
						{
							digitWidth = MeasureTextWidthFallback(graphics, smallFont);
						}
					}
				}
			}
		}
		// Fixed widths are used as they are, while measured widths get one extra pixel, or two
		// when xpw() is above 30.
		if (fixedMetrics)
		{
			columnWidth = digitWidth;
		}
		else
		{
			columnWidth = digitWidth + (cell.xpw() > 30 ? 2 : 1);
		}
		// Expresses the column width as a share of the character width in 256ths. For a table
		// entry with charWidth 7 and digitWidth 5, columnWidth is 5 and 5 / 7 * 256 = 182.86
		// truncates to 182.
		scaledWidth = (int)(columnWidth * 1d / charWidth * 256d);
		int[] metrics = new int[] { horizontalDpi, verticalDpi, charWidth, scaledWidth, columnWidth };
		UtilityMethods.WriteLineToLogFile(context.tby().afns(), "", 0, 0, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), string.Concat((object)charWidth, (object)RecordTableEnumerator.b("", key)));
		return metrics;
	}

	/// <summary>
	/// From textIndex on, looks for a text position where the literal pattern run from patternIndex
	/// up to the next '*' matches, and returns the text index of its last matched character; '?'
	/// and '~' are compared literally here. On reaching another '*' it recurses after that star,
	/// and a final star returns text.Length - 1. A result of text.Length or more means no match.
	/// Example: pattern *bc, text abc, patternIndex 1 finds b at 1 and c at 2, returning 2.
	/// </summary>
	internal static int MatchPatternIndex(char[] pattern, char[] text, int patternIndex, int textIndex)
	{
		while (textIndex < text.Length)
		{
			if (pattern[patternIndex] == text[textIndex])
			{
				bool matched = true;
				int textPos = textIndex + 1;
				int patternPos = patternIndex + 1;
				while (patternPos < pattern.Length)
				{
					if (pattern[patternPos] == '*')
					{
						if (patternPos + 1 != pattern.Length)
						{
							return MatchPatternIndex(pattern, text, patternPos + 1, textPos);
						}
						return text.Length - 1;
					}
					// Text ran out while pattern characters remain, so text.Length signals no
					// match.
					if (textPos >= text.Length)
					{
						return textPos;
					}
					if (pattern[patternPos] != text[textPos])
					{
						matched = false;
						break;
					}
					patternPos++;
					textPos++;
				}
				if (matched)
				{
					return textPos - 1;
				}
			}
			textIndex++;
		}
		return textIndex;
	}

	/// <summary>
	/// Returns 0 when text matches the wildcard pattern, otherwise 1 or -1 from the first differing
	/// ordinal character or from which side runs out first. '*' matches any run, '?' one character,
	/// and '~' before '*' or '?' makes it literal. With ignoreCase both are upper-cased, so A?C
	/// against abc gives 0, while abd against abc gives 1 since 'd' is greater than 'c'.
	/// </summary>
	public static int CompareWildcard(string pattern, string text, bool ignoreCase)
	{
		if (ignoreCase)
		{
			pattern = pattern.ToUpper();
			text = text.ToUpper();
		}
		char[] patternChars = pattern.ToCharArray();
		char[] textChars = text.ToCharArray();
		int patternLength = patternChars.Length;
		int textLength = textChars.Length;
		int patternIndex = 0;
		int textIndex = 0;
		while (patternIndex < patternLength)
		{
			// With the text used up, only a single trailing '*' still matches; any other remaining
			// pattern makes the pattern greater.
			if (textIndex >= textLength)
			{
				if (patternChars[patternIndex] == '*' && patternIndex + 1 == patternLength)
				{
					return 0;
				}
				return 1;
			}
			char current = patternChars[patternIndex];
			if (current == '*')
			{
				if (patternIndex + 1 == patternLength)
				{
					return 0;
				}
				// For a star before a literal, MatchPatternIndex is retried from each later start
				// and the last successful result kept; that call also consumes the rest of the
				// pattern, so the match holds only if it ends on the last text character.
				if (patternChars[patternIndex + 1] != '*')
				{
					int start = textIndex;
					textIndex = MatchPatternIndex(patternChars, textChars, patternIndex + 1, start);
					while (textIndex < textLength - 1)
					{
						int next = MatchPatternIndex(patternChars, textChars, patternIndex + 1, ++start);
						if (next >= textLength)
						{
							break;
						}
						textIndex = next;
					}
					// No match found gives 1; a match ending before the end of the text gives -1
					// because text is left over.
					if (textIndex >= textLength)
					{
						return 1;
					}
					if (textIndex != textLength - 1)
					{
						return -1;
					}
					return 0;
				}
				// For "**" this decrement cancels the text step below, so the first star is
				// dropped and the second handled next.
				textIndex--;
			}
			else if (current != '?')
			{
				// An escaping tilde is skipped so the following '*' or '?' is compared as an
				// ordinary character.
				if (current == '~' && patternIndex + 1 < patternLength && (patternChars[patternIndex + 1] == '*' || patternChars[patternIndex + 1] == '?'))
				{
					patternIndex++;
				}
				if (patternChars[patternIndex] > textChars[textIndex])
				{
					return 1;
				}
				if (patternChars[patternIndex] < textChars[textIndex])
				{
					return -1;
				}
			}
			patternIndex++;
			textIndex++;
		}
		// With the pattern used up, leftover text makes the text greater, giving -1.
		if (textIndex >= textLength)
		{
			return 0;
		}
		return -1;
	}

	/// <summary>
	/// Boolean form of CompareWildcard with the same walk and rules; it returns true exactly where
	/// CompareWildcard returns 0.
	/// </summary>
	public static bool MatchWildcard(string pattern, string text, bool ignoreCase)
	{
		if (ignoreCase)
		{
			pattern = pattern.ToUpper();
			text = text.ToUpper();
		}
		char[] patternChars = pattern.ToCharArray();
		char[] textChars = text.ToCharArray();
		int patternLength = patternChars.Length;
		int textLength = textChars.Length;
		int patternIndex = 0;
		int textIndex = 0;
		while (patternIndex < patternLength)
		{
			if (textIndex >= textLength)
			{
				return patternChars[patternIndex] == '*' && patternIndex + 1 == patternLength;
			}
			char current = patternChars[patternIndex];
			if (current == '*')
			{
				if (patternIndex + 1 == patternLength)
				{
					return true;
				}
				if (patternChars[patternIndex + 1] != '*')
				{
					int start = textIndex;
					textIndex = MatchPatternIndex(patternChars, textChars, patternIndex + 1, start);
					while (textIndex < textLength - 1)
					{
						int next = MatchPatternIndex(patternChars, textChars, patternIndex + 1, ++start);
						if (next >= textLength)
						{
							break;
						}
						textIndex = next;
					}
					if (textIndex >= textLength)
					{
						return false;
					}
					return textIndex == textLength - 1;
				}
				textIndex--;
			}
			else if (current != '?')
			{
				if (current == '~' && patternIndex + 1 < patternLength && (patternChars[patternIndex + 1] == '*' || patternChars[patternIndex + 1] == '?'))
				{
					patternIndex++;
				}
				if (patternChars[patternIndex] != textChars[textIndex])
				{
					return false;
				}
			}
			patternIndex++;
			textIndex++;
		}
		return textIndex >= textLength;
	}

	/// <summary>
	/// Builds the reversed string one UTF-16 char at a time, so "abc" becomes "cba" and an empty
	/// string stays empty.
	/// </summary>
	internal static string ReverseString(string text)
	{
		StringBuilder builder = new StringBuilder();
		char[] chars = text.ToCharArray();
		for (int index = chars.Length - 1; index >= 0; index--)
		{
			builder.Append(chars[index]);
		}
		return builder.ToString();
	}

	/// <summary>
	/// Sums per-character glyph widths at the cell's font size from the GlyphMetrics returned by
	/// FontFactory2.aqyg, with no Graphics needed; without a cell a 10-point regular default font
	/// is used. Each width is truncated before adding, so the sum can fall below the exact total;
	/// empty text gives 0.
	/// </summary>
	internal static int GetTextWidth(string text, CellInfo3 cell)
	{
		FontStyle style = FontStyle.Regular;
		float size = 10f;
		string fontName = "Microsoft Sans Serif";
		if (cell != null)
		{
			if (cell.xpi())
			{
				style |= FontStyle.Bold;
			}
			if (cell.xph())
			{
				style |= FontStyle.Italic;
			}
			if (cell.xpl())
			{
				style |= FontStyle.Strikeout;
			}
			// Any non-zero xps() value adds underline.
			if ((int)cell.xps() != 0)
			{
				style |= FontStyle.Underline;
			}
			fontName = cell.xpt();
			// The size comes from xpv() here, while GetFontHeight and MeasureRotatedTextSize use
			// xpw().
			size = (float)cell.xpv();
		}
		GlyphMetrics metrics = FontFactory2.aqyg(fontName, style, false);
		int width = 0;
		for (int index = 0; index < text.Length; index++)
		{
			width += (int)metrics.GetCharGlyphSize(text[index], size);
		}
		return width;
	}

	/// <summary>
	/// Returns a row height in pixels: the font's line height on the given Graphics times 1.1,
	/// rounded, plus 6. A 15-pixel line height gives 16.5, rounded to 17, then 23.
	/// </summary>
	internal static int GetFontHeight(Graphics graphics, CellInfo3 cell)
	{
		FontStyle style = FontStyle.Regular;
		int size = 10;
		string fontName = "Microsoft Sans Serif";
		Font font;
		if (cell != null)
		{
			if (cell.xpi())
			{
				style |= FontStyle.Bold;
			}
			if (cell.xph())
			{
				style |= FontStyle.Italic;
			}
			if (cell.xpl())
			{
				style |= FontStyle.Strikeout;
			}
			if ((int)cell.xps() != 0)
			{
				style |= FontStyle.Underline;
			}
			fontName = cell.xpt();
			size = cell.xpw();
		}
		// If the styled font cannot be created, it is created with name and size only, so the
		// style is lost rather than the call failing.
		try
		{
			font = new Font(fontName, (float)size, style, GraphicsUnit.Point);
		}
		catch
		{
			font = new Font(fontName, (float)size);
		}
		return (int)(font.GetHeight(graphics) * 1.1 + 0.5) + 6;
	}

	/// <summary>
	/// Returns the pixel extent of text at a rotation in degrees: for 90 the GetFontHeight row
	/// height, for 0 or 255 a trimmed horizontal width, otherwise the width of the rotated box.
	/// </summary>
	private static int MeasureRotatedTextBounds(Graphics graphics, RectangleF layout, Font font, int rotation, string text, int padding)
	{
		if (rotation == 90)
		{
			return (int)(font.GetHeight(graphics) * 1.1 + 0.5) + 6;
		}
		CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
		StringFormat format = new StringFormat();
		format.SetMeasurableCharacterRanges(ranges);
		Region[] regions = graphics.MeasureCharacterRanges(text, font, layout, format);
		RectangleF bounds = regions[0].GetBounds(graphics);
		if (rotation == 0 || rotation == 255)
		{
			// Horizontal widths under 400 pixels lose 5 percent, so 200 gives 190; wider ones lose
			// a flat 20, so 500 gives 480.
			if (bounds.Width < 400f)
			{
				return (int)(bounds.Width * 0.95);
			}
			return (int)(bounds.Width - 20f);
		}
		// The rotated box spans width times cosine plus height times sine, plus 6.5 before
		// truncation. At 45 degrees with width 100, no padding and height 17 that is 70.7 + 12.0 +
		// 6.5 = 89.2, giving 89; negative angles use their absolute value.
		int width = (int)(bounds.Width + 0.5) + padding;
		int height = (int)(font.GetHeight(graphics) * 1.1 + 0.5);
		double radian = Math.PI * Math.Abs(rotation) / 180d;
		return (int)(width * Math.Cos(radian) + height * Math.Sin(radian) + 6.5);
	}

	/// <summary>
	/// Builds the cell's font as GetFontHeight does and applies the rotation rules of
	/// MeasureRotatedTextBounds, but measures with MeasureString within layoutSize instead of
	/// character ranges.
	/// </summary>
	internal static int MeasureRotatedTextSize(Graphics graphics, SizeF layoutSize, CellInfo3 cell, int rotation, string text, int padding)
	{
		FontStyle style = FontStyle.Regular;
		int size = 10;
		string fontName = "Microsoft Sans Serif";
		Font font;
		if (cell != null)
		{
			if (cell.xpi())
			{
				style |= FontStyle.Bold;
			}
			if (cell.xph())
			{
				style |= FontStyle.Italic;
			}
			if (cell.xpl())
			{
				style |= FontStyle.Strikeout;
			}
			if ((int)cell.xps() != 0)
			{
				style |= FontStyle.Underline;
			}
			fontName = cell.xpt();
			size = cell.xpw();
		}
		try
		{
			font = new Font(fontName, (float)size, style, GraphicsUnit.Point);
		}
		catch
		{
			font = new Font(fontName, (float)size);
		}
		if (rotation == 90)
		{
			return (int)(font.GetHeight(graphics) * 1.1 + 0.5) + 6;
		}
		SizeF measured = graphics.MeasureString(text, font, layoutSize, (StringFormat)null);
		if (rotation == 0 || rotation == 255)
		{
			if (measured.Width < 400f)
			{
				return (int)(measured.Width * 0.95);
			}
			return (int)(measured.Width - 20f);
		}
		int width = (int)(measured.Width + 0.5) + padding;
		int height = (int)(font.GetHeight(graphics) * 1.1 + 0.5);
		double radian = Math.PI * Math.Abs(rotation) / 180d;
		return (int)(width * Math.Cos(radian) + height * Math.Sin(radian) + 6.5);
	}

	/// <summary>
	/// Reads length characters: for unicode, 2 * length bytes decoded as little-endian UTF-16,
	/// otherwise length bytes decoded as ASCII. If the stream ends early, ReadBytes returns fewer
	/// bytes and the string is shorter.
	/// </summary>
	internal static string ReadEncodedString(BinaryReader reader, int length, bool unicode)
	{
		if (unicode)
		{
			byte[] unicodeBytes = reader.ReadBytes(length * 2);
			return Encoding.Unicode.GetString(unicodeBytes);
		}
		byte[] asciiBytes = reader.ReadBytes(length);
		return Encoding.ASCII.GetString(asciiBytes);
	}

	/// <summary>
	/// Returns {unescaped wildcard found, escaped wildcard found}, stopping at the first unescaped
	/// '*' or '?' with {true, false}, so escapes seen before it are not reported.
	/// </summary>
	private static bool[] GetWildcardFlags(char[] pattern)
	{
		bool hasEscapedWildcard = false;
		int index = 0;
		while (index < pattern.Length)
		{
			char current = pattern[index];
			if (current == '*' || current == '?')
			{
				return new bool[] { true, false };
			}
			// A tilde before '*' or '?' marks an escape and skips that wildcard so it is not
			// counted as unescaped.
			if (current == '~' && index + 1 < pattern.Length && (pattern[index + 1] == '*' || pattern[index + 1] == '?'))
			{
				hasEscapedWildcard = true;
				index++;
			}
			index++;
		}
		return new bool[] { false, hasEscapedWildcard };
	}

	/// <summary>
	/// Returns a fully anchored Regex when the pattern has an unescaped '*' or '?', null when it
	/// has no wildcard escaped or not, and otherwise the pattern with escaping tildes removed. For
	/// example a?b* becomes the regex ^a.b.*$ and a~*b becomes the string a*b.
	/// </summary>
	public static object ConvertWildcardToRegex(string pattern, bool ignoreCase)
	{
		char[] chars = pattern.ToCharArray();
		bool[] flags = GetWildcardFlags(chars);
		bool hasWildcard = flags[0];
		bool hasEscapedWildcard = flags[1];
		if (hasWildcard)
		{
			StringBuilder builder = new StringBuilder(chars.Length + chars.Length / 2);
			builder.Append('^');
			for (int index = 0; index < chars.Length; index++)
			{
				char current = chars[index];
				switch (current)
				{
				// Regex metacharacters other than '*' and '?' are backslash-escaped so they match
				// literally.
				case '$':
				case '(':
				case ')':
				case '+':
				case '.':
				case '[':
				case '\\':
				case ']':
				case '^':
				case '{':
				case '|':
				case '}':
					builder.Append('\\');
					builder.Append(current);
					break;
				case '~':
					// An escaped wildcard becomes a backslash-escaped literal; a tilde before
					// anything else is copied as it is.
					if (index + 1 < chars.Length && (chars[index + 1] == '*' || chars[index + 1] == '?'))
					{
						index++;
						builder.Append('\\');
						builder.Append(chars[index]);
					}
					else
					{
						builder.Append(current);
					}
					break;
				case '*':
					builder.Append('.');
					builder.Append(current);
					break;
				case '?':
					builder.Append('.');
					break;
				default:
					builder.Append(current);
					break;
				}
			}
			builder.Append('$');
			string regexPattern = builder.ToString();
			// 1 is RegexOptions.IgnoreCase.
			int options = ignoreCase ? 1 : 0;
			return new Regex(regexPattern, (RegexOptions)options);
		}
		if (!hasEscapedWildcard)
		{
			return null;
		}
		// Each tilde before a wildcard is dropped and the wildcard kept as a plain character.
		StringBuilder unescaped = new StringBuilder(chars.Length);
		for (int index = 0; index < chars.Length; index++)
		{
			if (chars[index] != '~')
			{
				unescaped.Append(chars[index]);
			}
			else if (index + 1 < chars.Length && (chars[index + 1] == '*' || chars[index + 1] == '?'))
			{
				index++;
				unescaped.Append(chars[index]);
			}
		}
		return unescaped.ToString();
	}
}
