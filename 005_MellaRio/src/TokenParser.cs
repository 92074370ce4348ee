/*
 * Recognises a color token at a position in a string, either as one of the names in m_colorNames,
 * matched ignoring case, or as a number from 1 to 56. FindString tries the name first, then the
 * number, leaves the outcome in m_colorIndex and returns the position after the token, or
 * startIndex when nothing is taken.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

internal class TokenParser : ParserBase
{
	private const string COLOR_STR = "Color";

	private const int COLOR_MAXINDEX = 56;

	private const int COLOR_MININDEX = 1;

	private const int COLORCHAR_INDEX = 7;

	private static readonly Regex m_colorRegex = new Regex("");

	private static readonly string[] m_colorNames = new string[8] { "AliceBlue", "AntiqueWhite", "Aqua", "Aquamarine", "Azure", "Beige", "Bisque", "Black" };

	private int m_colorIndex = -1;

	public override int FindString(string data, int startIndex, int index, int lastIndex)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int num = data.Length;
		if (num == 0)
		{
			throw new ArgumentException("", "");
		}
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException("", "");
		}
		if (index > num - 1)
		{
			throw new ArgumentOutOfRangeException("", "");
		}
		m_colorIndex = FindColorName(data, index);
		if (m_colorIndex >= 0)
		{
			string text = m_colorNames[m_colorIndex];
			index += text.Length;
			base.m_tokenText = text;
			// A name is accepted only when the position just past it equals lastIndex; otherwise
			// startIndex is returned even though m_tokenText has already been set.
			if (index == lastIndex)
			{
				index++;
				return index;
			}
			return startIndex;
		}
		m_colorIndex = ParseColorNumber(data, index, lastIndex);
		if (m_colorIndex < 0)
		{
			return startIndex;
		}
		// Numbers are shifted up by 7, so they follow the eight name positions 0 to 7. For
		// example, "12" parses to 12 and is stored as 19.
		m_colorIndex += 7;
		index = lastIndex + 1;
		return index;
	}

	public override string Decode(ref double num, bool flag, CultureInfo ci, FormatOptions sp)
	{
		return string.Empty;
	}

	public override string EncodeString(string s, bool flag)
	{
		return string.Empty;
	}

	internal override TokenKind2 GetTokenKind()
	{
		return TokenKind2.Color;
	}

	private int FindColorName(string data, int index)
	{
		return GetIdentifierIndex(m_colorNames, data, index, ignorecase: true);
	}

	private int ParseColorNumber(string source, int index, int endIndex)
	{
		if (source == null)
		{
			throw new ArgumentNullException("");
		}
		int num = source.Length;
		if (num == 0)
		{
			throw new ArgumentException("", "");
		}
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException("", "");
		}
		if (index > num - 1)
		{
			throw new ArgumentOutOfRangeException("", "");
		}
		if (endIndex < 0)
		{
			throw new ArgumentOutOfRangeException("", "");
		}
		if (endIndex > num - 1)
		{
			throw new ArgumentOutOfRangeException("", "");
		}
		string prefix = "";
		int prefixLength = prefix.Length;
		if (string.Compare(source, index, prefix, 0, prefixLength, StringComparison.CurrentCultureIgnoreCase) != 0)
		{
			return -1;
		}
		int start = index + prefixLength;
		string substring = source.Substring(start, endIndex - start);
		// NumberStyles.Integer with a null provider uses the current culture and allows
		// surrounding whitespace and a leading sign, so "-3" parses and then fails the range check
		// below.
		if (!double.TryParse(substring, NumberStyles.Integer, null, out var result))
		{
			return -1;
		}
		int num2 = (int)result;
		if (num2 < 1)
		{
			throw new ArgumentOutOfRangeException("");
		}
		// Values from 1 to 56 are returned unchanged. Values outside that range throw, whereas
		// text that fails to parse returns -1.
		if (num2 <= 56)
		{
			return num2;
		}
		throw new ArgumentOutOfRangeException("");
	}
}
