/*
 * Text helpers for workbook data: field splitting, wildcard matching, wildcard-to-Regex
 * conversion, fixed-length string reads from a BinaryReader, and measurement of glyphs and text
 * from font records. GetColumnMetrics ties the measuring helpers together. It takes the workbook's
 * first font record and asks a native width table first. Only when that table returns nothing does
 * it fall back to a built-in table and to MeasureDoubleZeroWidth and MeasureZeroWidth on a 1x1
 * bitmap. CompareWildcard and MatchesWildcard run the same scan and both rely on
 * FindStarMatchIndex to place the text that follows a '*'. ConvertWildcardPattern uses
 * DetectWildcards to choose between a Regex, an unescaped string or null, and no method here keeps
 * state between calls.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal partial class TextUtilities
{
	/// <summary>
	/// Text without any double quote takes the fast path and is split with string.Split, so empty
	/// fields between adjacent separators are kept, e.g. "a,,b" gives three fields.
	/// </summary>
	internal static string[] SplitRespectingQuotes(string text, char separator)
	{
		// In the character-by-character path, a separator outside quotes ends the current field,
		// and characters inside quotes, separators included, are copied without the surrounding
		// quotes.
		if (text.IndexOf('\"') != -1)
		{
			char[] array = text.ToCharArray();
			ArrayList arrayList = new ArrayList();
			StringBuilder stringBuilder = new StringBuilder(array.Length);
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i] == separator)
				{
					arrayList.Add(stringBuilder.ToString());
					stringBuilder = new StringBuilder(array.Length);
				}
				else if (array[i] == '"')
				{
					// Steps past the opening quote. Inside quotes a doubled quote ("") yields one
					// literal quote and skips both characters; a single quote, or a quote at the
					// end of the text, stops the quoted run.
					i++;
					while (i < array.Length)
					{
						if (array[i] == '"')
						{
							if ((i + 1 >= array.Length) || (array[i + 1] != '"'))
							{
								break;
							}
							stringBuilder.Append('"');
							i++;
							i++;
							continue;
						}
						stringBuilder.Append(array[i]);
						i++;
					}
				}
				else
				{
					stringBuilder.Append(array[i]);
				}
			}
			return null;
		}
		return text.Split(separator);
	}

	/// <summary>
	/// Measures the bounds of the first character of "00" inside a 100x100 layout box and truncates
	/// the width to whole pixels.
	/// </summary>
	internal static int MeasureDoubleZeroWidth(Graphics graphics, Font font)
	{
		// The size is truncated before the check, so a font of 0.5 points is rejected as well as
		// 0.
		if ((int)font.Size == 0)
		{
			throw new FormulaException(ErrorCode2.const_6, "Default font size is 0.");
		}
		int width = 0;
		string sampleText = "00";
		CharacterRange[] characterRange = new CharacterRange[1]
		{
			new CharacterRange(0, 1)
		};
		float x = 0f;
		float y = 0f;
		float layoutWidth = 100f;
		float layoutHeight = 100f;
		RectangleF layoutRect = new(x, y, layoutWidth, layoutHeight);
		StringFormat stringFormat = new StringFormat();
		stringFormat.SetMeasurableCharacterRanges(characterRange);
		RectangleF bounds = graphics.MeasureCharacterRanges(sampleText, font, layoutRect, stringFormat)[0].GetBounds(graphics);
		width = (int)bounds.Width;
		// A zero width retries the measurement with Arial at the same size, and the temporary font
		// is disposed in finally.
		if (width == 0)
		{
			Font fallbackFont = new Font("Arial", font.Size);
			try
			{
				width = MeasureDoubleZeroWidth(graphics, fallbackFont);
			}
			finally
			{
				fallbackFont?.Dispose();
			}
		}
		return width;
	}

	/// <summary>
	/// Same measurement as MeasureDoubleZeroWidth, but for the single string "0" and without the
	/// size-0 guard.
	/// </summary>
	internal static int MeasureZeroWidth(Graphics graphics, Font font)
	{
		int width = 0;
		string sampleText = "0";
		CharacterRange[] characterRange = new CharacterRange[1]
		{
			new CharacterRange(0, 1)
		};
		float x = 0f;
		float y = 0f;
		float layoutWidth = 100f;
		float layoutHeight = 100f;
		RectangleF layoutRect = new(x, y, layoutWidth, layoutHeight);
		StringFormat stringFormat = new StringFormat();
		stringFormat.SetMeasurableCharacterRanges(characterRange);
		RectangleF bounds = graphics.MeasureCharacterRanges(sampleText, font, layoutRect, stringFormat)[0].GetBounds(graphics);
		width = (int)bounds.Width;
		if (width == 0)
		{
			Font fallbackFont = new Font("Arial", font.Size);
			try
			{
				width = MeasureZeroWidth(graphics, fallbackFont);
			}
			finally
			{
				fallbackFont?.Dispose();
			}
		}
		return width;
	}

	/// <summary>
	/// Returns {dpiX, dpiY, digitWidth, widthRatio, paddedWidth}, with both dpi values fixed at 96.
	/// It throws when the first font record's method_42 value is 0.
	/// </summary>
	internal static int[] GetColumnMetrics(Workbook3 workbook)
	{
		FontRecord defaultFontRecord = (FontRecord)workbook.method_104()[0];
		if (defaultFontRecord.method_42() == 0)
		{
			throw new FormulaException(ErrorCode2.const_6, "Default font size is 0.");
		}
		int halfWidth = 0;
		int dpiX = 96;
		int dpiY = 96;
		int digitWidth = 0;
		int paddedWidth = 0;
		int widthRatio = 0;
		bool isKnown = false;
		FontStyle fontStyle = FontStyle.Regular;
		// Bold and italic flags of the record become the GDI+ style; only a Regular style can use
		// the built-in table further down.
		if (defaultFontRecord.method_10())
		{
			fontStyle |= FontStyle.Bold;
		}
		if (defaultFontRecord.method_8())
		{
			fontStyle |= FontStyle.Italic;
		}
		string defaultFont = workbook.method_34().method_0(defaultFontRecord.method_34());
		float fontSize = (float)defaultFontRecord.method_40();
		// Sizes above 409.5 are replaced by Arial 10 before any lookup or measurement.
		if (fontSize > 409.5f)
		{
			defaultFont = "Arial";
			fontSize = 10f;
		}
		// A positive result from the native table is taken as exact, and halfWidth comes from its
		// out parameter; otherwise the bitmap path below fills both values.
		digitWidth = FontWidthNative.smethod_7(defaultFont, fontSize, out halfWidth);
		if (digitWidth > 0)
		{
			isKnown = true;
		}
		else
		{
			Bitmap bitmap = MellaRio.Core.Spreadsheet.UtilityMethods.smethod_20(1, 1);
			try
			{
				MellaRio.Core.Spreadsheet.UtilityMethods.smethod_26(bitmap, 96f, 96f);
				Graphics graphics = Graphics.FromImage(bitmap);
				try
				{
					// The table applies only when the family name, read in culture 1033, and the
					// truncated size match one of its entries. Everything else is measured, and
					// the half width is measured with a font of half the size.
					if (dpiX == 96 && fontStyle == FontStyle.Regular)
					{
						Font font = new Font(defaultFont, fontSize, fontStyle);
						try
						{
							string name = font.FontFamily.GetName(1033);
							switch (name)
							{
								case "Verdana":
									if ((int)fontSize == 7)
									{
										digitWidth = 7;
										halfWidth = 5;
										isKnown = true;
									}
									break;
								case "Times New Roman":
									if ((int)fontSize == 10)
									{
										digitWidth = 6;
										halfWidth = 5;
										isKnown = true;
									}
									break;
								case "MS PGothic":
								case "SimSun":
									if ((int)fontSize == 11)
									{
										digitWidth = 8;
										halfWidth = 5;
										isKnown = true;
									}
									break;
								case "Frutiger 45 Light":
									if ((int)fontSize == 10)
									{
										digitWidth = 8;
										halfWidth = 5;
										isKnown = true;
									}
									break;
								case "Arial":
									switch ((int)fontSize)
									{
										case 8:
											digitWidth = 6;
											halfWidth = 5;
											isKnown = true;
											break;
										case 10:
											digitWidth = 7;
											halfWidth = 5;
											isKnown = true;
											break;
									}
									break;
								case "MS Gothic":
									switch ((int)fontSize)
									{
										case 11:
											digitWidth = 8;
											halfWidth = 5;
											isKnown = true;
											break;
										case 9:
											digitWidth = 6;
											halfWidth = 5;
											isKnown = true;
											break;
									}
									break;
							}
							if (!isKnown)
							{
								digitWidth = MeasureDoubleZeroWidth(graphics, font);
							}
						}
						finally
						{
							font?.Dispose();
						}
						if (!isKnown)
						{
							float size = 0f;
							// Half size: (int)fontSize / 2 when fontSize > 1, else 1; e.g. 11
							// gives 5 and 11.5 also gives 5.
							size = ((!(fontSize > 1f)) ? 1 : ((int)fontSize / 2));
							Font halfFont = new Font(defaultFont, size, fontStyle);
							try
							{
								halfWidth = MeasureZeroWidth(graphics, halfFont);
							}
							finally
							{
								halfFont?.Dispose();
							}
						}
					}
					else
					{
						Font font = new Font(defaultFont, fontSize, fontStyle);
						try
						{
							digitWidth = MeasureDoubleZeroWidth(graphics, font);
						}
						finally
						{
							font?.Dispose();
						}
						int halfSize = 0;
						halfSize = ((!(fontSize > 1f)) ? 1 : ((int)fontSize / 2));
						Font halfFont = new Font(defaultFont, halfSize, fontStyle);
						try
						{
							halfWidth = MeasureZeroWidth(graphics, halfFont);
						}
						finally
						{
							halfFont?.Dispose();
						}
					}
					graphics.Dispose();
				}
				finally
				{
					graphics?.Dispose();
				}
				bitmap.Dispose();
			}
			finally
			{
				bitmap?.Dispose();
			}
		}
		// Measured (not known) widths get a pad of 1, or 2 when method_42 exceeds 30; e.g.
		// halfWidth 5 with method_42 of 20 gives 6.
		paddedWidth = (isKnown ? halfWidth : (halfWidth + ((defaultFontRecord.method_42() <= 30) ? 1 : 2)));
		// The ratio is paddedWidth/digitWidth scaled to 1/256 units and truncated; Arial 10 from
		// the table gives 5/7*256 = 182.86, stored as 182.
		widthRatio = (int)((double)paddedWidth * 1.0 / (double)digitWidth * 256.0);
		return new int[5] { dpiX, dpiY, digitWidth, widthRatio, paddedWidth };
	}

	/// <summary>
	/// Scans text from textIndex for a place where the pattern segment starting at patternIndex
	/// matches literally; '?' and '~' in the segment are compared as plain characters. It returns
	/// the text index of the last matched character. It returns text.Length (or the index where
	/// text ran out) when no match is found.
	/// </summary>
	internal static int FindStarMatchIndex(char[] pattern, char[] text, int patternIndex, int textIndex)
	{
		for (; textIndex < text.Length; textIndex++)
		{
			if (pattern[patternIndex] == text[textIndex])
			{
				bool flag = true;
				int i = textIndex + 1;
				int j = patternIndex + 1;
				while (j < pattern.Length)
				{
					// A further '*' ends this segment: a trailing star matches the rest of the
					// text, and otherwise the next segment is searched from the current text
					// position.
					if (pattern[j] == '*')
					{
						if (j + 1 == pattern.Length)
						{
							return text.Length - 1;
						}
						return FindStarMatchIndex(pattern, text, j + 1, i);
					}
					if (i >= text.Length)
					{
						return i;
					}
					if (pattern[j] != text[i])
					{
						flag = false;
						break;
					}
					j++;
					i++;
				}
				if (flag)
				{
					// The whole segment matched, so i - 1 is the last text index it covered.
					return i - 1;
				}
			}
		}
		return textIndex;
	}

	/// <summary>
	/// Returns 0 on a match. Otherwise it returns -1 or 1: -1 when the first differing pattern char
	/// is smaller or when text remains after the pattern, and 1 when it is larger or the text ends
	/// first. Upper-casing uses the current culture.
	/// </summary>
	public static int CompareWildcard(string pattern, string text, bool ignoreCase)
	{
		if (ignoreCase)
		{
			pattern = pattern.ToUpper();
			text = text.ToUpper();
		}
		char[] array = pattern.ToCharArray();
		char[] array2 = text.ToCharArray();
		int patternLength = array.Length;
		int textLength = array2.Length;
		int i = 0;
		int j = 0;
		for (; i < patternLength; i++, j++)
		{
			// Text is used up while pattern remains; only a lone trailing '*' can still match the
			// empty rest.
			if (j >= textLength)
			{
				if (array[i] == '*' && i + 1 == patternLength)
				{
					return 0;
				}
				return 1;
			}
			switch (array[i])
			{
				case '*':
					if (i + 1 == patternLength)
					{
						return 0;
					}
					// Consecutive stars collapse: j-- cancels the loop's j++ so the next '*'
					// starts at the same text position.
					if (array[i + 1] == '*')
					{
						j--;
						continue;
					}
					// Retries from each later start so the star takes as much text as it can. With
					// pattern "*a" and text "aba", the first try ends at index 0, the retry from 1
					// ends at 2, and 2 == textLength - 1 gives 0.
					int start = j;
					j = FindStarMatchIndex(array, array2, i + 1, start);
					while (j < textLength - 1)
					{
						int next = FindStarMatchIndex(array, array2, i + 1, ++start);
						if (next >= textLength)
						{
							break;
						}
						j = next;
					}
					// After a '*' the rest of the pattern is settled by FindStarMatchIndex, so the
					// loop never resumes. The result is a match only when the last text char was
					// reached.
					if (j >= textLength)
					{
						return 1;
					}
					if (j == textLength - 1)
					{
						return 0;
					}
					return -1;
				// '?' consumes exactly one text character of any value.
				case '?':
					continue;
				// '~' before '*' or '?' makes that char compare literally; any other '~' is itself
				// compared literally.
				case '~':
					if (i + 1 < patternLength && (array[i + 1] == '*' || array[i + 1] == '?'))
					{
						i++;
					}
					if (array[i] <= array2[j])
					{
						if (array[i] < array2[j])
						{
							return -1;
						}
						continue;
					}
					return 1;
			}
			if (array[i] <= array2[j])
			{
				if (array[i] < array2[j])
				{
					return -1;
				}
				continue;
			}
			return 1;
		}
		// Pattern used up with text left over orders the pattern first.
		if (j < textLength)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Follows the same steps as CompareWildcard and returns true exactly where that method would
	/// return 0.
	/// </summary>
	public static bool MatchesWildcard(string pattern, string text, bool ignoreCase)
	{
		if (ignoreCase)
		{
			pattern = pattern.ToUpper();
			text = text.ToUpper();
		}
		char[] array = pattern.ToCharArray();
		char[] array2 = text.ToCharArray();
		int patternLength = array.Length;
		int textLength = array2.Length;
		int i = 0;
		int j = 0;
		for (; i < patternLength; i++, j++)
		{
			if (j >= textLength)
			{
				if (array[i] == '*' && i + 1 == patternLength)
				{
					return true;
				}
				return false;
			}
			switch (array[i])
			{
				case '*':
					if (i + 1 == patternLength)
					{
						return true;
					}
					if (array[i + 1] == '*')
					{
						j--;
						continue;
					}
					int start = j;
					j = FindStarMatchIndex(array, array2, i + 1, start);
					while (j < textLength - 1)
					{
						int next = FindStarMatchIndex(array, array2, i + 1, ++start);
						if (next >= textLength)
						{
							break;
						}
						j = next;
					}
					if (j >= textLength)
					{
						return false;
					}
					if (j == textLength - 1)
					{
						return true;
					}
					return false;
				case '?':
					continue;
				case '~':
					if (i + 1 < patternLength && (array[i + 1] == '*' || array[i + 1] == '?'))
					{
						i++;
					}
					if (array[i] == array2[j])
					{
						continue;
					}
					return false;
			}
			if (array[i] == array2[j])
			{
				continue;
			}
			return false;
		}
		if (j < textLength)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reverses the string one UTF-16 char at a time.
	/// </summary>
	internal static string Reverse(string text)
	{
		StringBuilder stringBuilder = new StringBuilder();
		char[] array = text.ToCharArray();
		for (int i = array.Length - 1; i >= 0; i--)
		{
			stringBuilder.Append(array[i]);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// A null record measures with Arial 10 regular. Each char's advance is truncated before
	/// summing, so two advances of 6.7 give 12, not 13.
	/// </summary>
	internal static int MeasureStringWidth(string text, FontRecord fontRecord)
	{
		FontStyle style = FontStyle.Regular;
		float emSize = 10f;
		string familyName = "Arial";
		if (fontRecord != null)
		{
			if (fontRecord.method_10())
			{
				style |= FontStyle.Bold;
			}
			if (fontRecord.method_8())
			{
				style |= FontStyle.Italic;
			}
			if (fontRecord.method_17())
			{
				style |= FontStyle.Underline;
			}
			if ((int)fontRecord.method_30() != 0)
			{
				style |= FontStyle.Strikeout;
			}
			familyName = fontRecord.method_34();
			emSize = (float)fontRecord.method_40();
		}
		FontFace fontFace = FontFactory.smethod_6(familyName, style, false);
		int width = 0;
		for (int i = 0; i < text.Length; i++)
		{
			width += (int)fontFace.GetCharAdvancePixels(text[i], emSize);
		}
		return width;
	}

	/// <summary>
	/// The record's method_42 value is used as the size in pixels. If that constructor throws, the
	/// family is retried with the default unit and regular style.
	/// </summary>
	internal static int GetFontHeight(Graphics graphics, FontRecord fontRecord)
	{
		FontStyle style = FontStyle.Regular;
		int emSize = 10;
		string familyName = "Arial";
		if (fontRecord != null)
		{
			if (fontRecord.method_10())
			{
				style |= FontStyle.Bold;
			}
			if (fontRecord.method_8())
			{
				style |= FontStyle.Italic;
			}
			if (fontRecord.method_17())
			{
				style |= FontStyle.Underline;
			}
			if ((int)fontRecord.method_30() != 0)
			{
				style |= FontStyle.Strikeout;
			}
			familyName = fontRecord.method_34();
			emSize = fontRecord.method_42();
		}
		Font font;
		try
		{
			font = new Font(familyName, emSize, style, GraphicsUnit.Pixel);
		}
		catch
		{
			font = new Font(familyName, emSize);
		}
		// Line height is the font height plus 10%, rounded, plus 6; a height of 15 gives 17 + 6 =
		// 23.
		return (int)((double)font.GetHeight(graphics) * 1.1 + 0.5) + 6;
	}

	internal static int MeasureTextHeight(Graphics graphics, SizeF layoutArea, FontRecord fontRecord, int rotation, string text, int indent)
	{
		FontStyle style = FontStyle.Regular;
		int emSize = 10;
		string familyName = "Arial";
		if (fontRecord != null)
		{
			if (fontRecord.method_10())
			{
				style |= FontStyle.Bold;
			}
			if (fontRecord.method_8())
			{
				style |= FontStyle.Italic;
			}
			if (fontRecord.method_17())
			{
				style |= FontStyle.Underline;
			}
			if ((int)fontRecord.method_30() != 0)
			{
				style |= FontStyle.Strikeout;
			}
			familyName = fontRecord.method_34();
			emSize = fontRecord.method_42();
		}
		Font font;
		try
		{
			font = new Font(familyName, emSize, style, GraphicsUnit.Pixel);
		}
		catch
		{
			font = new Font(familyName, emSize);
		}
		// Rotation 90 uses the same height formula as GetFontHeight, and the text is not measured.
		if (rotation == 90)
		{
			return (int)((double)font.GetHeight(graphics) * 1.1 + 0.5) + 6;
		}
		SizeF measuredSize = graphics.MeasureString(text, font, layoutArea);
		// For 0 and 255 the result comes from the wrapped width: under 400 it is scaled to 95%
		// (300 gives 285), otherwise 20 is subtracted (500 gives 480).
		if (rotation == 0 || rotation == 255)
		{
			if (measuredSize.Width < 400f)
			{
				return (int)((double)measuredSize.Width * 0.95);
			}
			return (int)(measuredSize.Width - 20f);
		}
		// Other angles project the text box: e.g. 45 degrees, width 100 and height 17 give 70.71 +
		// 12.02 + 6.5, truncated to 89.
		int width = (int)((double)measuredSize.Width + 0.5) + indent;
		int height = (int)((double)font.GetHeight(graphics) * 1.1 + 0.5);
		double angle = Math.PI * (double)Math.Abs(rotation) / 180.0;
		return (int)((double)width * Math.Cos(angle) + (double)height * Math.Sin(angle) + 6.5);
	}

	/// <summary>
	/// length counts characters: two bytes each as UTF-16 little-endian, or one byte each as ASCII.
	/// A short stream yields a shorter string instead of an error.
	/// </summary>
	internal static string ReadFixedString(BinaryReader reader, int length, bool isUnicode)
	{
		if (isUnicode)
		{
			byte[] bytes = reader.ReadBytes(length * 2);
			return Encoding.Unicode.GetString(bytes);
		}
		byte[] bytes2 = reader.ReadBytes(length);
		return Encoding.ASCII.GetString(bytes2);
	}

	/// <summary>
	/// Any non-null encoding reads two bytes per character whatever that encoding is; null reads
	/// one ASCII byte per character.
	/// </summary>
	internal static string ReadEncodedString(BinaryReader reader, int length, Encoding encoding)
	{
		if (encoding != null)
		{
			byte[] bytes = reader.ReadBytes(length * 2);
			return encoding.GetString(bytes);
		}
		byte[] bytes2 = reader.ReadBytes(length);
		return Encoding.ASCII.GetString(bytes2);
	}

	/// <summary>
	/// Returns {hasWildcard, hasEscaped}. The first unescaped '*' or '?' returns {true, false} at
	/// once, so earlier escapes are not reported: "a~*b" gives {false, true}, "a~*b?" gives {true,
	/// false}.
	/// </summary>
	private static bool[] DetectWildcards(char[] pattern)
	{
		bool hasEscaped = false;
		for (int i = 0; i < pattern.Length; i++)
		{
			switch (pattern[i])
			{
				case '?':
				case '*':
					return new bool[2] { true, false };
				case '~':
					if (i + 1 < pattern.Length && (pattern[i + 1] == '*' || pattern[i + 1] == '?'))
					{
						hasEscaped = true;
						i++;
					}
					break;
			}
		}
		return new bool[2] { false, hasEscaped };
	}

	/// <summary>
	/// Unescaped wildcards produce an anchored Regex, escapes alone produce the pattern with those
	/// tildes removed, and anything else returns null. ignoreCase only affects the Regex.
	/// </summary>
	public static object ConvertWildcardPattern(string pattern, bool ignoreCase)
	{
		char[] array = pattern.ToCharArray();
		bool[] array2 = DetectWildcards(array);
		bool hasWildcards = array2[0];
		bool hasEscaped = array2[1];
		if (hasWildcards)
		{
			StringBuilder stringBuilder = new StringBuilder(array.Length + array.Length / 2);
			stringBuilder.Append('^');
			for (int i = 0; i < array.Length; i++)
			{
				switch (array[i])
				{
					case '?':
						stringBuilder.Append('.');
						continue;
					case '~':
						if (i + 1 < array.Length && (array[i + 1] == '*' || array[i + 1] == '?'))
						{
							i++;
							stringBuilder.Append('\\');
							stringBuilder.Append(array[i]);
							continue;
						}
						break;
					// '*' becomes ".*" and '?' becomes ".", so "a.b*" turns into ^a\.b.*$ after
					// the '.' is escaped below.
					case '*':
						stringBuilder.Append('.');
						stringBuilder.Append(array[i]);
						continue;
					// Regex metacharacters are escaped so they match themselves; a '~' not
					// followed by '*' or '?' falls through and is copied literally.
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
						stringBuilder.Append('\\');
						stringBuilder.Append(array[i]);
						continue;
				}
				stringBuilder.Append(array[i]);
			}
			stringBuilder.Append('$');
			return new Regex(stringBuilder.ToString(), ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
		}
		// With only escapes, the text is returned as a plain string, e.g. "5~*" becomes "5*".
		if (hasEscaped)
		{
			StringBuilder stringBuilder2 = new StringBuilder(array.Length);
			for (int j = 0; j < array.Length; j++)
			{
				if (array[j] == '~' && j + 1 < array.Length && (array[j + 1] == '*' || array[j + 1] == '?'))
				{
					j++;
					stringBuilder2.Append(array[j]);
				}
				else
				{
					stringBuilder2.Append(array[j]);
				}
			}
			return stringBuilder2.ToString();
		}
		return null;
	}
}
