using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Drawing.Imaging;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class TextUtilities
{
	/// <summary>
	/// Splits a line at the separator. Lines that hold quotes are scanned but yield null.
	/// </summary>
	/// <param name="line">Input line</param>
	/// <param name="separator">Field separator</param>
	/// <returns>The fields, or null when the line holds quotes</returns>
	internal static string[] SplitQuotedFields(string line, char separator)
	{
		if (line.IndexOf('"') == -1)
		{
			return line.Split(new char[1]
			{
				separator
			});
		}
		char[] chars = line.ToCharArray();
		ArrayList fields = new ArrayList();
		System.Text.StringBuilder field = new System.Text.StringBuilder(chars.Length);
		int index = 0;
		while (index < chars.Length)
		{
			if (chars[index] == separator)
			{
				fields.Add(field.ToString());
				field = new System.Text.StringBuilder(chars.Length);
			}
			else if (chars[index] != '"')
			{
				field.Append(chars[index]);
			}
			else
			{
				index++;
				while (index < chars.Length)
				{
					if (chars[index] != '"')
					{
						field.Append(chars[index]);
						index++;
					}
					else if (index + 1 < chars.Length && chars[index + 1] == '"')
					{
						field.Append('"');
						index += 2;
					}
					else
					{
						break;
					}
				}
			}
			index++;
		}
		return null;
	}

	/// <summary>
	/// Measures the width of the sample text in the given font.
	/// When the width is zero, the sample font of the same size is measured instead.
	/// </summary>
	/// <param name="graphics">Graphics used for measuring</param>
	/// <param name="font">Font</param>
	/// <returns>Width in pixels</returns>
	internal static int MeasureStringWidth(Graphics graphics, Font font)
	{
		if ((int)font.Size == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 14));
		}
		int result = 0;
		string text = RecordTableEnumerator.b("", 14);
		CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, 1) };
		RectangleF layout = new RectangleF(0f, 0f, 100f, 100f);
		StringFormat stringFormat = new StringFormat();
		stringFormat.SetMeasurableCharacterRanges(ranges);
		Region[] regions = graphics.MeasureCharacterRanges(text, font, layout, stringFormat);
		RectangleF bounds = regions[0].GetBounds(graphics);
		result = (int)bounds.Width;
		if (result == 0)
		{
			using (Font fallbackFont = new Font(RecordTableEnumerator.b("", 14), font.Size))
			{
				result = MeasureStringWidth(graphics, fallbackFont);
			}
		}
		return result;
	}

	/// <summary>
	/// Measures the width of the default sample text in the given font.
	/// When the width is zero, the default font of the same size is measured instead.
	/// </summary>
	/// <param name="graphics">Graphics used for measuring</param>
	/// <param name="font">Font</param>
	/// <returns>Width in pixels</returns>
	internal static int MeasureDefaultTextWidth(Graphics graphics, Font font)
	{
		int result = 0;
		string text = RecordTableEnumerator.b("", 10);
		CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, 1) };
		RectangleF layout = new RectangleF(0f, 0f, 100f, 100f);
		StringFormat stringFormat = new StringFormat();
		stringFormat.SetMeasurableCharacterRanges(ranges);
		Region[] regions = graphics.MeasureCharacterRanges(text, font, layout, stringFormat);
		RectangleF bounds = regions[0].GetBounds(graphics);
		result = (int)bounds.Width;
		if (result != 0)
		{
			return result;
		}
		Font fallbackFont = new Font(RecordTableEnumerator.b("", 10), font.Size);
		try
		{
			result = MeasureDefaultTextWidth(graphics, fallbackFont);
		}
		finally
		{
			if (fallbackFont != null)
			{
				fallbackFont.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Finds where the pattern segment starting after a '*' matches in the text.
	/// </summary>
	/// <param name="pattern">Pattern characters</param>
	/// <param name="text">Text characters</param>
	/// <param name="patternStart">Start of the segment in the pattern</param>
	/// <param name="textStart">Position in the text to search from</param>
	/// <returns>Index in the text where matching ended</returns>
	internal static int MatchWildcardSegment(char[] pattern, char[] text, int patternStart, int textStart)
	{
		bool matched = false;
		int textIndex = 0;
		int patternIndex = 0;
		while (textStart < text.Length)
		{
			if (pattern[patternStart] == text[textStart])
			{
				matched = true;
				textIndex = textStart + 1;
				patternIndex = patternStart + 1;
				while (patternIndex < pattern.Length)
				{
					if (pattern[patternIndex] == '*')
					{
						if (patternIndex + 1 == pattern.Length)
						{
							return text.Length - 1;
						}
						return MatchWildcardSegment(pattern, text, patternIndex + 1, textIndex);
					}
					if (textIndex >= text.Length)
					{
						return textIndex;
					}
					if (pattern[patternIndex] != text[textIndex])
					{
						matched = false;
						break;
					}
					patternIndex++;
					textIndex++;
				}
				if (matched)
				{
					return textIndex - 1;
				}
			}
			textStart++;
		}
		return textStart;
	}

	/// <summary>
	/// Compares a wildcard pattern with a text.
	/// </summary>
	/// <param name="pattern">Pattern with '*', '?' and '~' escapes</param>
	/// <param name="text">Text to compare with</param>
	/// <param name="ignoreCase">Ignore case</param>
	/// <returns>0 when they match, 1 when the pattern sorts after the text, -1 otherwise</returns>
	public static int CompareWithWildcards(string pattern, string text, bool ignoreCase)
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
		char current = '\0';
		while (patternIndex < patternLength)
		{
			if (textIndex >= textLength)
			{
				if (patternChars[patternIndex] != '*')
				{
					return 1;
				}
				if (patternIndex + 1 != patternLength)
				{
					return 1;
				}
				return 0;
			}
			current = patternChars[patternIndex];
			if (current == '*')
			{
				if (patternIndex + 1 == patternLength)
				{
					return 0;
				}
				if (patternChars[patternIndex + 1] != '*')
				{
					int start = textIndex;
					textIndex = MatchWildcardSegment(patternChars, textChars, patternIndex + 1, start);
					while (textIndex < textLength - 1)
					{
						int next = MatchWildcardSegment(patternChars, textChars, patternIndex + 1, ++start);
						if (next >= textLength)
						{
							break;
						}
						textIndex = next;
					}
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
				textIndex--;
			}
			else if (current != '?')
			{
				if (current == '~' && patternIndex + 1 < patternLength
					&& (patternChars[patternIndex + 1] == '*' || patternChars[patternIndex + 1] == '?'))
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
		if (textIndex >= textLength)
		{
			return 0;
		}
		return -1;
	}

	/// <summary>
	/// Tells whether a text matches a wildcard pattern.
	/// </summary>
	/// <param name="pattern">Pattern with '*', '?' and '~' escapes</param>
	/// <param name="text">Text for comparison</param>
	/// <param name="ignoreCase">Ignore case</param>
	/// <returns>True when the text matches</returns>
	public static bool IsWildcardMatch(string pattern, string text, bool ignoreCase)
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
				if (patternChars[patternIndex] != '*')
				{
					return false;
				}
				return patternIndex + 1 == patternLength;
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
					textIndex = MatchWildcardSegment(patternChars, textChars, patternIndex + 1, start);
					while (textIndex < textLength - 1)
					{
						int next = MatchWildcardSegment(patternChars, textChars, patternIndex + 1, ++start);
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
				if (current == '~' && patternIndex + 1 < patternLength
					&& (patternChars[patternIndex + 1] == '*' || patternChars[patternIndex + 1] == '?'))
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

	internal static string ReverseString(string value)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		char[] chars = value.ToCharArray();
		int index = chars.Length - 1;
		while (index >= 0)
		{
			stringBuilder.Append(chars[index]);
			index--;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Sums the character widths of a text in the given font.
	/// </summary>
	/// <param name="text">Text</param>
	/// <param name="font">Font, or null for the default font</param>
	/// <returns>Width of the text</returns>
	internal static int MeasureTextWidthWithFont(string text, IFont font)
	{
		int currWidth = 0;
		int charIndex = 0;
		string fontName = "Arial";
		float fontSize = 10f;
		FontStyle fontStyle = FontStyle.Regular;
		if (font != null)
		{
			if (font.Underline != 0)
			{
				fontStyle = (FontStyle.Underline);
			}

			if (font.IsBold)
			{
				fontStyle |= (FontStyle.Bold);
			}
			if (font.IsItalic)
			{
				fontStyle |= (FontStyle.Italic);
			}
			if (font.IsStrikethrough)
			{
				fontStyle |= (FontStyle.Strikeout);
			}
			fontName = font.FontName;
			fontSize = (float)font.Size;
		}
		FontMetrics fontMetrics = FontFactory.aqzr(fontName, fontStyle, false);
		while (charIndex < text.Length)
		{
			currWidth += (int)fontMetrics.aame(text[charIndex], fontSize);
			charIndex++;
		}
		return currWidth;
	}

	/// <summary>
	/// Gets the line height of text in the given font.
	/// </summary>
	/// <param name="graphics">Graphics used for measuring</param>
	/// <param name="font">Font, or null for the default font</param>
	/// <returns>Line height in pixels</returns>
	internal static int GetFontLineHeight(Graphics graphics, IFont font)
	{
		FontStyle fontStyle = FontStyle.Regular;
		int size = 10;
		string fontFamily = "Arial";
		if (font != null)
		{
			if ((font.Underline)!= 0)
			{
				fontStyle |= (FontStyle.Underline);
			}
			if (font.IsBold)
			{
				fontStyle |= (FontStyle.Bold);
			}
			if (font.IsItalic)
			{
				fontStyle |= (FontStyle.Italic);
			}
			if (font.IsStrikethrough)
			{
				fontStyle |= (FontStyle.Strikeout);
			}
			fontFamily = font.FontName;
			size = (int)(font.Size);
		}
		Font drawingFont;
		try
		{
			drawingFont = new Font(fontFamily, size, fontStyle);
		}
		catch
		{
			drawingFont = new Font(fontFamily, size);
		}
		return (int)(drawingFont.GetHeight(graphics) * 1.1 + 0.5) + 6;
	}

	/// <summary>
	/// Gets the extent of text in a cell, taking the text rotation into account.
	/// </summary>
	/// <param name="g">Graphics used for measuring</param>
	/// <param name="rect">Limiting size</param>
	/// <param name="font1">Font, or null for the default font</param>
	/// <param name="angle">Rotation angle; 255 means vertical text</param>
	/// <param name="text">Text</param>
	/// <param name="nFmtWidth">Extra width added for the format</param>
	/// <returns>Extent in pixels</returns>
	internal static int MeasureRotatedTextExtent(Graphics g, SizeF rect, IFont font1, int angle,
                           string text, int nFmtWidth)
    {
		Font font;
		FontStyle fs = FontStyle.Regular;
		int fheight = 10;
		string fname = "Arial";

		if (font1 != null)
		{
			if ((font1.Underline)!=0)
				fs |= (FontStyle.Underline);
			if (font1.IsBold)
				fs |= (FontStyle.Bold);
			if (font1.IsItalic)
				fs |= (FontStyle.Italic);
			if (font1.IsStrikethrough)
				fs |= (FontStyle.Strikeout);
			fname = font1.FontName;
			fheight = (int)(font1.Size);
		}

		try
		{
			font = new Font(fname, fheight, fs, GraphicsUnit.Point);
		}
		catch
		{
			font = new Font(fname, fheight);
		}

		if (angle == 90)
		{
			return (int)(font.GetHeight(g) * 1.1 + 0.5) + 6;
		}

		SizeF measured = g.MeasureString(text, font, rect, null);
		if (angle == 0 || angle == 255)
		{
			if (measured.Width < 400)
				return (int)(measured.Width * 0.95);
			else
				return (int)(measured.Width - 20);
		}

		int width = (int)(measured.Width + 0.5) + nFmtWidth;
		int height = (int)(font.GetHeight(g) * 1.1 + 0.5);
		double radians = Math.PI * Math.Abs(angle) / 180d;
		return (int)(width * Math.Cos(radians) + height * Math.Sin(radians) + 6.5);
    }

	/// <summary>
	/// Reads a string of the given character count.
	/// </summary>
	/// <param name="reader">Reader</param>
	/// <param name="length">Number of characters</param>
	/// <param name="isUnicode">True for UTF-16 text, false for ASCII</param>
	/// <returns>The string read</returns>
	internal static string ReadFixedLengthString(BinaryReader reader, int length, bool isUnicode)
    {
        if (isUnicode)
        {
            byte[] bytes = reader.ReadBytes(length * 2);
            return System.Text.Encoding.Unicode.GetString(bytes);
        }
        byte[] asciiBytes = reader.ReadBytes(length);
        return System.Text.Encoding.ASCII.GetString(asciiBytes);
    }

	/// <summary>
	/// Checks a pattern for wildcards.
	/// </summary>
	/// <param name="chars">Pattern characters</param>
	/// <returns>First item: the pattern holds an unescaped wildcard; second item: it holds an escaped wildcard</returns>
	private static bool[] AnalyzeWildcards(char[] chars)
    {
        bool hasEscapedWildcard = false;
        int index = 0;
        while (index < chars.Length)
        {
            char current = chars[index];
            if (current == '*' || current == '?')
            {
                bool[] wildcardResult = new bool[2];
                wildcardResult[0] = true;
                return wildcardResult;
            }
            if (current == '~' && index + 1 < chars.Length
                && (chars[index + 1] == '*' || chars[index + 1] == '?'))
            {
                hasEscapedWildcard = true;
                index++;
            }
            index++;
        }
        bool[] result = new bool[2];
        result[1] = hasEscapedWildcard;
        return result;
    }

	/// <summary>
	/// Converts a wildcard pattern to a regular expression.
	/// </summary>
	/// <param name="pattern">Pattern with '*', '?' and '~' escapes</param>
	/// <param name="ignoreCase">Ignore case</param>
	/// <returns>A Regex when the pattern holds wildcards, the unescaped text when it only holds escaped wildcards, otherwise null</returns>
	public static object WildcardToRegex(string pattern, bool ignoreCase)
    {
        char[] chars = pattern.ToCharArray();
		bool[] wildcardInfo = AnalyzeWildcards(chars);
		bool hasWildcard = wildcardInfo[0];
		bool hasEscapedWildcard = wildcardInfo[1];

		if (hasWildcard)
		{
			StringBuilder stringBuilder = new System.Text.StringBuilder(chars.Length + chars.Length / 2);
			stringBuilder.Append('^');
			int index = 0;
			while (index < chars.Length)
			{
				switch (chars[index])
				{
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
					stringBuilder.Append(chars[index]);
					break;
					case '?':
					stringBuilder.Append('.');
					break;
					case '~':
					if (index + 1 < chars.Length && (chars[index + 1] == '*' || chars[index + 1] == '?'))
					{
						index++;
						stringBuilder.Append('\\');
						stringBuilder.Append(chars[index]);
					}
					else
					{
						stringBuilder.Append(chars[index]);
					}
					break;
					case '*':
					stringBuilder.Append('.');
					stringBuilder.Append(chars[index]);
					break;
					default:
					stringBuilder.Append(chars[index]);
					break;
				}
				index++;
			}
			stringBuilder.Append('$');
			string regexPattern = stringBuilder.ToString();
			return new System.Text.RegularExpressions.Regex(regexPattern, ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
		}

		if (hasEscapedWildcard)
		{
			StringBuilder unescaped = new System.Text.StringBuilder(chars.Length);
			int index = 0;
			while (index < chars.Length)
			{
				if (chars[index] == '~' && index + 1 < chars.Length
					&& (chars[index + 1] == '*' || chars[index + 1] == '?'))
				{
					index++;
				}
				unescaped.Append(chars[index]);
				index++;
			}
			return unescaped.ToString();
		}
		return null;
    }
}
