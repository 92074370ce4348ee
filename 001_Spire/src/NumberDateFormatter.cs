/*
 * Turns a boxed value and a spreadsheet-style format code into display text. FormatValue chooses a
 * path by runtime type: strings pass through unchanged, Int32 and Double go to FormatNumber and
 * then FormatConditional, and DateTime goes to FormatDateSections and then FormatDate.
 * FormatConditional picks one ';'-separated section, either by a bracketed numeric condition or by
 * the value's sign, and hands it to FormatSection. FormatSection rewrites date letters with
 * ConvertDateFormat and then renders the section as a date through ToDateTime, peels bracketed
 * prefixes off, or scales and formats it as a number through FormatNumberPattern and
 * FormatFraction. CheckPattern is the only shared state.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

internal partial struct NumberDateFormatter
{
	/// <summary>
	/// Regex tested case-insensitively in FormatSection against a section with its quoted text
	/// removed; a match makes the number render as a date.
	/// </summary>
	internal static readonly string CheckPattern = "";

	internal static string FormatValue(object value, string format, bool useInvariantCulture)
	{
		if (value == null)
		{
			return null;
		}
		// Only Int32, Double and DateTime use the format argument; Int64, Single, Decimal and
		// other codes fall to the default branch and ignore it.
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			if ((bool)value)
			{
				return "";
			}
			return "";
		}
		if (typeCode == TypeCode.String)
		{
			return (string)value;
		}
		string text;
		// An exception from any of the three formatters is logged and replaced by the value's
		// plain ToString text, so a bad format code degrades to unformatted output instead of
		// reaching the caller.
		try
		{
			switch (typeCode)
			{
			case TypeCode.Int32:
				// The int is widened to double, so integers take the same conditional-section path
				// as doubles.
				text = FormatNumber(format, (int)value);
				break;
			case TypeCode.Double:
				text = FormatNumber(format, (double)value);
				break;
			case TypeCode.DateTime:
				format = format.Replace("", null);
				text = FormatDateSections(format, (DateTime)value, useInvariantCulture);
				break;
			default:
				text = value.ToString();
				break;
			}
		}
		catch (Exception ex)
		{
			GraphicsUtils.LogException(ex);
			text = value.ToString();
		}
		return text;
	}

	/// <summary>
	/// Rewrites a date pattern for .NET in one pass. A run of lowercase 'm' becomes 'M' (month)
	/// unless the character before it or after it is 'h', 's' or ':', in which case it stays
	/// minutes; "yyyy-mm-dd" becomes "yyyy-MM-dd", while "h:mm" keeps "mm". '_' drops itself and
	/// the next character, '*' drops itself, and a lone 'h' directly before ':' becomes 'H' while
	/// every other 'h' is dropped.
	/// </summary>
	private static string NormalizeDatePattern(string pattern)
	{
		int length = pattern.Length;
		StringBuilder builder = new StringBuilder(length);
		int index = 0;
		while (index < length)
		{
			char current = pattern[index];
			if (current == 'm')
			{
				int end = index + 1;
				while (end < length && pattern[end] == 'm')
				{
					end++;
				}
				char replacement = 'M';
				if (index > 0 && IsTimeChar(pattern[index - 1]))
				{
					replacement = 'm';
				}
				else if (end < length && IsTimeChar(pattern[end]))
				{
					replacement = 'm';
				}
				builder.Append(replacement, end - index);
				index = end;
				// index already points past the run, so the shared increment at the bottom of the
				// loop must be skipped.
				continue;
			}
			if (current == '_')
			{
				// A trailing '_' has no following character to skip, so only the '_' itself is
				// consumed.
				if (index != length - 1)
				{
					index++;
				}
				index++;
				continue;
			}
			if (current == '*')
			{
				index++;
				continue;
			}
			if (current == 'h')
			{
				if ((index == 0 || pattern[index - 1] != 'h') && index < pattern.Length - 1 && pattern[index + 1] == ':')
				{
					builder.Append('H');
				}
				index++;
				continue;
			}
			builder.Append(current);
			index++;
		}
		if (builder.ToString().Equals(""))
		{
			return "";
		}
		return builder.ToString();
	}

	private static bool IsTimeChar(char value)
	{
		if (value == 'h' || value == 's')
		{
			return true;
		}
		return value == ':';
	}

	/// <summary>
	/// Only the first ';'-section is used for dates; "dd/mm/yyyy;@" is formatted with "dd/mm/yyyy".
	/// </summary>
	private static string FormatDateSections(string format, DateTime value, bool useInvariantCulture)
	{
		string[] sections = format.Split(new char[1] { ';' });
		if (sections.Length == 1)
		{
			return FormatDate(format, value, useInvariantCulture);
		}
		return FormatDate(sections[0], value, useInvariantCulture);
	}

	/// <summary>
	/// A null or empty format gives DateTime's default text in the invariant or current culture.
	/// Otherwise the pattern is normalized, and a span from the first start marker through the end
	/// marker inclusive is removed; with start 0 and end 4, five characters go.
	/// </summary>
	private static string FormatDate(string format, DateTime value, bool useInvariantCulture)
	{
		if (format == null || format == "")
		{
			if (useInvariantCulture)
			{
				return value.ToString(DateTimeFormatInfo.InvariantInfo);
			}
			return value.ToString();
		}
		format = NormalizeDatePattern(format);
		int start = format.IndexOf("");
		if (start == -1)
		{
			if (useInvariantCulture)
			{
				return value.ToString(format, DateTimeFormatInfo.InvariantInfo);
			}
			return value.ToString(format);
		}
		int end = format.IndexOf("");
		// A start marker without an end marker abandons the format and uses the default text.
		if (end == -1)
		{
			return value.ToString();
		}
		format = format.Remove(start, end - start + 1);
		if (useInvariantCulture)
		{
			return value.ToString(format, DateTimeFormatInfo.InvariantInfo);
		}
		string text = value.ToString(format);
		// Only on the current-culture path, one specific remaining format keeps just the first
		// character of the output.
		if (format == "")
		{
			text = text.Substring(0, 1);
		}
		return text;
	}

	/// <summary>
	/// Null or empty formats give the default double text. One prefixed form appends everything
	/// after the first seven characters of the rewritten format to the unformatted number. All
	/// other formats go to section selection with the non-1904 date base.
	/// </summary>
	private static string FormatNumber(string format, double value)
	{
		if (format == null || format == "" || format == "")
		{
			return value.ToString();
		}
		if (format.StartsWith(""))
		{
			format = format.Replace("", null);
			return value.ToString() + format.Substring(7);
		}
		return FormatConditional(format, value, false);
	}

	private static string FormatLocalePattern(string format, double value)
	{
		if (format == null || format == "" || format == "")
		{
			return value.ToString();
		}
		int start = format.IndexOf("");
		if (start == -1)
		{
			format = NormalizeDatePattern(format);
			if (value == 0.0)
			{
				format = format.Replace("", null);
			}
			return value.ToString(format);
		}
		int end = format.IndexOf("");
		if (end == -1)
		{
			return value.ToString();
		}
		if (format[start + 1] != '$')
		{
			format = format.Remove(start, end - start + 1);
			return value.ToString(format);
		}
		if (start == 0)
		{
			string prefix = format.Substring(2, end - 2);
			int dashIndex = prefix.IndexOf("");
			if (dashIndex != -1)
			{
				prefix = prefix.Substring(0, dashIndex);
			}
			string text = value.ToString(format.Substring(end + 1));
			return prefix + text;
		}
		if (format[0] == '(' && format[format.Length - 1] == ')')
		{
			Regex regex = new Regex("", RegexOptions.IgnoreCase);
			GroupCollection groups = regex.Match(format).Groups;
			if (groups.Count == 1)
			{
				return "" + value.ToString(format.Substring(1, format.Length - 2)) + "";
			}
			string result = "";
			for (int groupIndex = 1; groupIndex < groups.Count; groupIndex++)
			{
				string part = groups[groupIndex].Value;
				if (part.IndexOf("") != -1)
				{
					if (part.Length != 3 && part[2] != '-')
					{
						result += part[2];
					}
					else
					{
						result += "";
					}
				}
				else if (part.Replace("", null) == "")
				{
					result += part;
				}
				else
				{
					result += value.ToString(part);
				}
			}
			return result;
		}
		return value.ToString(format.Substring(0, start)) + format.Substring(start + 2, end - start - 2);
	}

	/// <summary>
	/// A format with no ';' goes straight to FormatSection, so a negative value keeps its sign
	/// there. With several sections, a leading "[op number]" condition is tried first; if it is
	/// absent, unparsable or not numeric, the section is picked by sign.
	/// </summary>
	private static string FormatConditional(string format, double value, bool date1904)
	{
		string[] sections = format.Split(new char[1] { ';' });
		if (sections.Length == 1)
		{
			return FormatSection(format, value, date1904);
		}
		if (format.Length > 2 && format[0] == '[')
		{
			string operation = null;
			switch (format[1])
			{
			// Two-character operators are recognized by the third character; "<=" and "<>" consume
			// two characters, and any other character after '<' leaves the plain "<" operator.
			case '<':
				switch (format[2])
				{
				case '=':
					operation = "<=";
					break;
				case '>':
					operation = "<>";
					break;
				default:
					operation = "<";
					break;
				}
				break;
			case '=':
				operation = "=";
				break;
			case '>':
				if (format[2] != '=')
				{
					operation = ">";
				}
				else
				{
					// '>' followed by '=' maps to the operation string that Compare handles with
					// its greater-than-or-equal branch.
					operation = "";
				}
				break;
			}
			if (operation != null)
			{
				int closeIndex = format.IndexOf(']');
				// The threshold is the text between the operator and ']'. For "[<=100]a;b",
				// operation "<=" has length 2, closeIndex is 6, and Substring(3, 3) gives "100"; a
				// value of 50 then picks section 0. The chosen section still begins with its
				// bracket, and FormatSection deals with that.
				string number = format.Substring(operation.Length + 1, closeIndex - (operation.Length + 1));
				if (IsNumeric(number))
				{
					try
					{
						double limit = Convert.ToDouble(number, CultureInfo.InvariantCulture);
						if (Compare(value, limit, operation))
						{
							return FormatSection(sections[0], value, date1904);
						}
						return FormatSection(sections[1], value, date1904);
					}
					catch (Exception ex)
					{
						GraphicsUtils.LogException(ex);
					}
				}
			}
		}
		// NaN is neither greater nor less than zero, so it takes the zero path.
		if (value > 0.0)
		{
			return FormatSection(sections[0], value, date1904);
		}
		if (value < 0.0)
		{
			// The negative section receives the magnitude, so -5 is formatted as 5 and the section
			// itself has to supply any sign or parentheses.
			return FormatSection(sections[1], Math.Abs(value), date1904);
		}
		// Zero uses the third section when there is one and otherwise the first.
		if (sections.Length >= 3)
		{
			return FormatSection(sections[2], value, date1904);
		}
		return FormatSection(sections[0], value, date1904);
	}

	/// <summary>
	/// Renders one section. An empty section gives empty text. The section is then rewritten with
	/// ConvertDateFormat and split by whether it contains a bracketed span: without one it becomes
	/// a date, plain number or quoted-literal mix; with one, the bracket is removed or turned into
	/// a prefix or literal.
	/// </summary>
	private static string FormatSection(string format, double value, bool date1904)
	{
		if (format == null || format == "")
		{
			return "";
		}
		Match generalMatch = Regex.Match(format, "");
		// When this regex matches, the section is handled at once: without its first capture group
		// the whole section is used as a .NET format, and with it a fixed format is used.
		if (generalMatch.Success)
		{
			if (!generalMatch.Groups[1].Success)
			{
				return value.ToString(format);
			}
			return value.ToString("");
		}
		// The unconverted section is kept because the month-name check further down tests the
		// original text.
		string original = format;
		format = format.Replace("", null);
		format = ConvertDateFormat(format, spr7213.UnitedStates);
		int start = format.IndexOf("");
		if (start == -1)
		{
			if (value == 0.0)
			{
				format = format.Replace("", null);
			}
			// Quoted literals are ignored for the date test, so a section such as 0 "days" is not
			// taken as a date because of the letters in quotes.
			string unquoted = RemoveQuoted(format);
			if (Regex.IsMatch(unquoted, CheckPattern, RegexOptions.IgnoreCase))
			{
				// The number is read as a date serial. .NET date formatting also treats quoted
				// text as literal.
				return ToDateTime(value, date1904).ToString(format);
			}
			if (format.ToUpper() == "" || format == "")
			{
				return value.ToString();
			}
			if (format.IndexOf("") != -1)
			{
				return value.ToString(format);
			}
			int quoteIndex = format.IndexOf("");
			if (quoteIndex == -1)
			{
				return FormatNumberPattern(format, value);
			}
			// Splits the section at double quotes. Unquoted runs are formatted as numbers, and
			// quoted text is copied verbatim. For 0.0" kg" with 2.5, run "0.0" gives "2.5", then "
			// kg" is copied; sectionStart becomes 8, equal to the length, so the result is "2.5
			// kg".
			StringBuilder literalBuilder = new StringBuilder();
			int sectionStart = 0;
			int index = 0;
			while (index < format.Length)
			{
				if (format[index] == '"')
				{
					if (sectionStart < index)
					{
						literalBuilder.Append(FormatNumberPattern(format.Substring(sectionStart, index - sectionStart), value));
					}
					index++;
					while (index < format.Length)
					{
						if (format[index] == '"')
						{
							sectionStart = index + 1;
							break;
						}
						literalBuilder.Append(format[index]);
						index++;
					}
				}
				index++;
			}
			if (sectionStart >= format.Length)
			{
				return literalBuilder.ToString();
			}
			// For a number that follows the last literal, a negative value puts '-' at the very
			// front and formats the magnitude: "Total "0 with -3 gives "-Total 3".
			if (value < 0.0)
			{
				literalBuilder.Insert(0, '-');
				literalBuilder.Append(FormatNumberPattern(format.Substring(sectionStart), -value));
			}
			else
			{
				literalBuilder.Append(FormatNumberPattern(format.Substring(sectionStart), value));
			}
			return literalBuilder.ToString();
		}
		int end = format.IndexOf("");
		if (end == -1)
		{
			return value.ToString();
		}
		// The first bracket is not a '$' kind. It is removed together with its end marker, and the
		// search runs again on the trimmed rest.
		if (format[start + 1] != '$')
		{
			format = format.Remove(start, end - start + 1).Trim();
			start = format.IndexOf("");
			end = format.IndexOf("");
			if (start == -1 || format[start + 1] != '$')
			{
				// Trailing separators scale the value; "#,##0," gives divisor 1000, so 1500000
				// becomes 1500 before formatting.
				int divisor = GetScaleDivisor(format, ',');
				if (divisor > 1)
				{
					value /= divisor;
				}
				return value.ToString(format);
			}
			if (start == 0)
			{
				// For a '$' bracket at the start, the prefix is the bracket text from index 2 up
				// to the end marker, cut short at dashIndex when that is found.
				string prefix = format.Substring(2, end - 2);
				int dashIndex = prefix.IndexOf("");
				if (dashIndex != -1)
				{
					prefix = prefix.Substring(0, dashIndex);
				}
				format = format.Substring(end + 1);
				if (format[0] == '*')
				{
					format = format.Substring(1).Trim();
				}
				if (format.EndsWith(""))
				{
					format = format.Substring(0, format.Length - 1);
				}
				// A matching remaining code prints the month of the date serial: its number, or
				// one of twelve fixed names when the original section starts with a given prefix.
				if (string.Compare("", format, true) == 0)
				{
					int month = ToDateTime(value, date1904).Month;
					if (!original.StartsWith(""))
					{
						return month.ToString();
					}
					switch (month)
					{
					case 1:
						return "";
					case 2:
						return "";
					case 3:
						return "";
					case 4:
						return "";
					case 5:
						return "";
					case 6:
						return "";
					case 7:
						return "";
					case 8:
						return "";
					case 9:
						return "";
					case 10:
						return "";
					case 11:
						return "";
					case 12:
						return "";
					}
					return month.ToString();
				}
				// Otherwise the value is formatted with the rest of the section, two characters
				// are trimmed when the text ends with a given suffix, and the prefix is placed in
				// front.
				string text = value.ToString(format);
				if (text.EndsWith(""))
				{
					text = text.Substring(0, text.Length - 2);
				}
				return prefix + text;
			}
			if (format[0] == '(' && format[format.Length - 1] == ')')
			{
				Regex regex = new Regex("", RegexOptions.IgnoreCase);
				GroupCollection groups = regex.Match(format).Groups;
				// When the regex has no capture groups, the text inside the parentheses is the
				// format and is wrapped in fixed text. Otherwise each group is copied as a
				// literal, reduced to one character or fixed text, or used as a number format.
				if (groups.Count == 1)
				{
					return "" + value.ToString(format.Substring(1, format.Length - 2)) + "";
				}
				string result = "";
				for (int groupIndex = 1; groupIndex < groups.Count; groupIndex++)
				{
					string part = groups[groupIndex].Value;
					if (part.IndexOf("") != -1)
					{
						if (part.Length != 3 && part[2] != '-')
						{
							result += part[2];
						}
						else
						{
							result += "";
						}
					}
					else if (part.Replace("", null) == "")
					{
						result += part;
					}
					else
					{
						result += value.ToString(part);
					}
				}
				return "" + result + "";
			}
			// The text before the bracket is the number format, and the bracket content after its
			// first two characters is appended literally.
			return value.ToString(format.Substring(0, start)) + format.Substring(start + 2, end - start - 2);
		}
		// The section starts with a '$' bracket. The same prefix rule applies, then the rest is
		// converted with the Default option, scaled by trailing separators and formatted.
		if (start == 0)
		{
			string prefix = format.Substring(2, end - 2);
			int dashIndex = prefix.IndexOf("");
			if (dashIndex != -1)
			{
				prefix = prefix.Substring(0, dashIndex);
			}
			format = format.Substring(end + 1);
			if (format.ToLower() == "")
			{
				return value.ToString();
			}
			format = ConvertDateFormat(format, spr7213.Default);
			format = format.Replace("", "");
			int divisor = GetScaleDivisor(format, ',');
			if (divisor > 1)
			{
				value /= divisor;
			}
			return prefix + value.ToString(format);
		}
		if (format[0] == '(' && format[format.Length - 1] == ')')
		{
			Regex regex = new Regex("", RegexOptions.IgnoreCase);
			GroupCollection groups = regex.Match(format).Groups;
			if (groups.Count == 1)
			{
				return "" + value.ToString(format.Substring(1, format.Length - 2)) + "";
			}
			string result = "";
			for (int groupIndex = 1; groupIndex < groups.Count; groupIndex++)
			{
				string part = groups[groupIndex].Value;
				// Only the first group whose second character is '$' is treated as a marker. It
				// adds its third character, and only when it is longer than three characters and
				// its fourth is '-'.
				if (groupIndex == 1 && part[1] == '$')
				{
					if (part.Length > 3 && part[3] == '-')
					{
						result += part[2];
					}
				}
				else if (part.Replace("", null) == "")
				{
					result += part;
				}
				else
				{
					result += value.ToString(part);
				}
			}
			return "" + result + "";
		}
		// General case: each regex match is replaced by its characters from offset 2 up to the
		// first '-' or the end of the match, and the text between matches is copied. A match
		// covering indexes 3 to 9 with '-' at 7 contributes only the characters at 5 and 6.
		StringBuilder patternBuilder = new StringBuilder();
		int position = 0;
		MatchCollection matches = Regex.Matches(format, "", RegexOptions.IgnoreCase);
		foreach (Match current in matches)
		{
			if (!current.Success)
			{
				continue;
			}
			start = current.Index;
			int matchEnd = current.Length + start;
			patternBuilder.Append(format.Substring(position, start - position));
			for (int index = start + 2; index < matchEnd && format[index] != '-'; index++)
			{
				patternBuilder.Append(format[index]);
			}
			position = matchEnd;
		}
		if (position != 0)
		{
			// A '*' right after the last match is skipped unless it is the last character, and a
			// given suffix takes two characters off the tail.
			if (position < format.Length - 1 && format[position] == '*')
			{
				position++;
			}
			int count = format.Length - position;
			if (format.EndsWith(""))
			{
				count -= 2;
			}
			patternBuilder.Append(format.Substring(position, count));
		}
		// When nothing was built, the same before-bracket and bracket-content fallback as above is
		// used.
		if (patternBuilder.Length == 0)
		{
			return value.ToString(format.Substring(0, start)) + format.Substring(start + 2, end - start - 2);
		}
		return value.ToString(patternBuilder.ToString());
	}

	/// <summary>
	/// Drops every double-quoted span together with its quotes; an unclosed quote drops the rest.
	/// For 0 "days" the result is "0 ".
	/// </summary>
	private static string RemoveQuoted(string text)
	{
		int length = text.Length;
		StringBuilder builder = new StringBuilder(length);
		int index = 0;
		while (index < length)
		{
			if (text[index] == '"')
			{
				index++;
				while (index < length && text[index] != '"')
				{
					index++;
				}
			}
			else
			{
				builder.Append(text[index]);
			}
			index++;
		}
		return builder.ToString();
	}

	/// <summary>
	/// Scans from the right and skips quoted spans. A '#' or '0' reached before any separator gives
	/// 1, so "#,##0" does not scale. Each run of separators multiplies by 1000 and counts when a
	/// placeholder or the start of the string lies to its left: "0.0,," gives 1000000. A run
	/// followed by other text resets the divisor, and the scan carries on from that character.
	/// </summary>
	private static int GetScaleDivisor(string format, char separator)
	{
		int length = format.Length;
		int divisor = 1;
		int index = length - 1;
		while (index >= 0)
		{
			char current = format[index];
			if (current == '"')
			{
				index--;
				while (index >= 0 && format[index] != '"')
				{
					index--;
				}
				index--;
				continue;
			}
			if (current == '#' || current == '0')
			{
				return 1;
			}
			if (current != separator)
			{
				index--;
				continue;
			}
			divisor = 1000;
			index--;
			while (index >= 0)
			{
				char next = format[index];
				if (next == '#' || next == '0')
				{
					return divisor;
				}
				if (next != separator)
				{
					break;
				}
				divisor *= 1000;
				index--;
			}
			if (index < 0)
			{
				return divisor;
			}
			divisor = 1;
		}
		return divisor;
	}

	/// <summary>
	/// Rewrites spreadsheet date letters into .NET ones one character at a time. The spr7213 option
	/// changes some letters: with Italy, 'a' becomes 'y' and 'g' becomes 'd'; with Germany, 'J'
	/// becomes 'y' and 'T' becomes 'd'.
	/// </summary>
	private static string ConvertDateFormat(string format, spr7213 option)
	{
		int length = format.Length;
		StringBuilder builder = new StringBuilder(length);
		int index = 0;
		while (index < length)
		{
			char current = format[index];
			switch (current)
			{
			// A double-quoted span is copied through its closing quote, so letters inside it are
			// not rewritten.
			case '"':
				builder.Append(format[index]);
				index++;
				while (index < length)
				{
					builder.Append(format[index]);
					if (format[index] == '"')
					{
						break;
					}
					index++;
				}
				break;
			// Single quotes start a literal. Following apostrophes and backslash-escaped
			// characters are copied, and the literal closes with '"'. index-- lets the character
			// that ended it be handled normally after the loop increment.
			case '\'':
				builder.Append("");
				index++;
				while (true)
				{
					if (index >= length)
					{
						builder.Append('"');
						break;
					}
					if (format[index] == '\'')
					{
						builder.Append('\'');
						index++;
						continue;
					}
					if (format[index] == '\\')
					{
						builder.Append(format[index + 1]);
						index += 2;
						continue;
					}
					builder.Append('"');
					index--;
					break;
				}
				break;
			case '*':
				break;
			case 'A':
			case 'a':
				// Counts every lowercase 'a' after this position, adjacent or not. Three or more
				// replace the whole run with one of two fixed codes, exactly three versus more,
				// and skip count-1 characters.
				if (format.Length - index >= 3)
				{
					int count = 1;
					for (int next = index + 1; next < format.Length; next++)
					{
						if (format[next] == 'a')
						{
							count++;
						}
					}
					if (count >= 3)
					{
						if (count != 3)
						{
							builder.Append("");
						}
						else
						{
							builder.Append("");
						}
						index += count - 1;
						break;
					}
				}
				// An "AM/PM" marker appends a fixed code and turns every 'H' already written into
				// 'h', so hours become 12-hour. With Germany this happens only when the format
				// lacks a given prefix.
				if (format.Length > index + 4 && format[index + 1] == 'M' && format[index + 2] == '/' && format[index + 3] == 'P' && format[index + 4] == 'M')
				{
					if (option != spr7213.Germany)
					{
						builder.Append("");
						builder.Replace('H', 'h');
					}
					else if (!format.StartsWith(""))
					{
						builder.Append("");
						builder.Replace('H', 'h');
					}
					index += 4;
					break;
				}
				builder.Append(option == spr7213.Italy ? 'y' : format[index]);
				break;
			case 'D':
			case 'd':
				builder.Append('d');
				break;
			case 'G':
			case 'g':
				builder.Append(option == spr7213.Italy ? 'd' : format[index]);
				break;
			case 'H':
			case 'h':
				// 'h' becomes 'H' when it is first, not preceded by 'h', or directly before ':'.
				// "hh:mm" gives "HH:mm", while "hhh" gives a single "H".
				if (index == 0 || format[index - 1] != 'h' || (index < format.Length - 1 && format[index + 1] == ':'))
				{
					builder.Append('H');
				}
				break;
			case 'J':
				builder.Append(option == spr7213.Germany ? 'y' : 'J');
				break;
			case 'M':
			// Only lowercase 'm' extends the run, so each uppercase 'M' is judged alone by its
			// neighbours. continue skips the shared increment because index is already past the
			// run.
			case 'm':
			{
				int end = index + 1;
				while (end < length && format[end] == 'm')
				{
					end++;
				}
				char replacement = 'M';
				if (index > 0 && IsTimeChar(format[index - 1]))
				{
					replacement = 'm';
				}
				else if (end < length && IsTimeChar(format[end]))
				{
					replacement = 'm';
				}
				builder.Append(replacement, end - index);
				index = end;
				continue;
			}
			case 'T':
				builder.Append(option == spr7213.Germany ? 'd' : 'T');
				break;
			case 'Y':
			case 'y':
				builder.Append('y');
				break;
			// The backslash is kept unless the next character is a space, apostrophe, '-' or '/'.
			// The next character is then processed on the following pass, and a trailing backslash
			// is dropped.
			case '\\':
				if (index + 1 < length)
				{
					char next = format[index + 1];
					if (next != ' ' && next != '\'' && next != '-' && next != '/')
					{
						builder.Append(format[index]);
					}
				}
				break;
			// '_' and the character after it are dropped; a final '_' is dropped alone.
			case '_':
				if (index != length - 1)
				{
					index++;
				}
				break;
			default:
				builder.Append(format[index]);
				break;
			}
			index++;
		}
		string result = builder.ToString();
		if (option == spr7213.Germany && result.StartsWith(""))
		{
			result = result.Replace("", "");
		}
		return result;
	}

	/// <summary>
	/// Accepts trimmed numeric text with at least one digit. It allows one decimal point ('.' or
	/// the culture's separator), a sign only at index 0, and 'E' only when a sign and at least one
	/// more character follow. "1E+5" passes, but "1E5" and "1e+5" fail.
	/// </summary>
	private static bool IsNumeric(string text)
	{
		if (text == null || text == "")
		{
			return false;
		}
		text = text.Trim();
		if (text.Length == 0)
		{
			return false;
		}
		int decimalCount = 0;
		int exponentSignCount = 0;
		bool hasDigit = false;
		char decimalSeparator = CultureHelper.GetCurrentCulture().NumberFormat.NumberDecimalSeparator[0];
		int lastGroupIndex = -1;
		for (int index = 0; index < text.Length; index++)
		{
			char current = text[index];
			if (current >= '0' && current <= '9')
			{
				hasDigit = true;
				continue;
			}
			if (current == decimalSeparator || current == '.')
			{
				decimalCount++;
				if (decimalCount > 1 || text.Length == 1)
				{
					return false;
				}
				continue;
			}
			if (current == '+' || current == '-')
			{
				if (index != 0 || text.Length == 1)
				{
					return false;
				}
				continue;
			}
			if (current == 'E')
			{
				if (text.Length == 1 || index == 0 || index > text.Length - 3)
				{
					return false;
				}
				if (text[index + 1] != '+' && text[index + 1] != '-')
				{
					return false;
				}
				exponentSignCount++;
				if (exponentSignCount > 1)
				{
					return false;
				}
				index++;
				continue;
			}
			// Group separators may only come before the decimal point, must be more than three
			// characters apart, and need at least three characters after them: "1,000,000" passes
			// and "1,00" fails.
			if (decimalCount != 0)
			{
				return false;
			}
			if (current != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
			{
				return false;
			}
			if (lastGroupIndex != -1 && index - lastGroupIndex <= 3)
			{
				return false;
			}
			lastGroupIndex = index;
			if (index + 3 >= text.Length)
			{
				return false;
			}
		}
		return hasDigit;
	}

	/// <summary>
	/// Evaluates the section condition. Equality and the inclusive operators accept AreEqual or a
	/// gap of at most 1E-16. Strict operators reject values AreEqual finds equal. "&lt;&gt;" needs
	/// a gap larger than double.Epsilon, and an unknown operator gives false.
	/// </summary>
	private static bool Compare(double left, double right, string operation)
	{
		string text = operation;
		if (text == null)
		{
			return false;
		}
		if (text == "=")
		{
			if (AreEqual(left, right))
			{
				return true;
			}
			return Math.Abs(left - right) <= 1E-16;
		}
		if (text == "<")
		{
			if (AreEqual(left, right))
			{
				return false;
			}
			return left < right;
		}
		if (text == ">")
		{
			if (AreEqual(left, right))
			{
				return false;
			}
			return left > right;
		}
		if (text == "<=")
		{
			if (left < right || AreEqual(left, right))
			{
				return true;
			}
			return Math.Abs(left - right) <= 1E-16;
		}
		if (text == "")
		{
			if (left > right || AreEqual(left, right))
			{
				return true;
			}
			return Math.Abs(left - right) <= 1E-16;
		}
		if (text == "<>")
		{
			return Math.Abs(left - right) > double.Epsilon;
		}
		return false;
	}

	/// <summary>
	/// Differences below double.Epsilon count as equal. Differences below 0.0001 are compared after
	/// converting both values to decimal, which rounds each to 15 significant digits, so 0.1+0.2
	/// and 0.3 compare equal. The magnitude bound keeps the decimal cast in range; larger values
	/// use exact double equality.
	/// </summary>
	private static bool AreEqual(double left, double right)
	{
		double difference = Math.Abs(left - right);
		if (difference < double.Epsilon)
		{
			return true;
		}
		if (difference < 0.0001 && Math.Abs(left) < 7.922816251426434E+28)
		{
			return (decimal)left == (decimal)right;
		}
		return left == right;
	}

	/// <summary>
	/// Serials above the bound give DateTime.MaxValue. With the 1904 base, serial 0 becomes 1462
	/// before conversion. Serials below 60 get one more day, so 59 is passed to FromOADate as 60.
	/// </summary>
	private static DateTime ToDateTime(double serial, bool date1904)
	{
		if (serial > 2958465.99)
		{
			return DateTime.MaxValue;
		}
		if (date1904)
		{
			serial += 1462.0;
		}
		if (serial < 60.0)
		{
			serial += 1.0;
		}
		return DateTime.FromOADate(serial);
	}

	/// <summary>
	/// Trailing commas scale the value by 1000 each and are removed; "0.0,," with 2500000 becomes
	/// "0.0" with 2.5, giving "2.5". In the first branch a closing ')' is stepped over first.
	/// Fraction formats go to FormatFraction, formats with quotes or exponents go straight to .NET,
	/// and the rest are split by a regex into prefix, number format and suffix.
	/// </summary>
	private static string FormatNumberPattern(string format, double value)
	{
		if (format.EndsWith("") || format.EndsWith(""))
		{
			int commaCount = 0;
			int end = format.Length - 1;
			if (format[end] == ')')
			{
				end--;
			}
			int index = end;
			while (index >= 0 && format[index] == ',')
			{
				commaCount++;
				index--;
			}
			value /= Math.Pow(1000.0, commaCount);
			format = format.Remove(end - commaCount + 1, commaCount);
		}
		else
		{
			int commaCount = 0;
			int index = format.Length - 1;
			while (index >= 0)
			{
				char current = format[index];
				if (char.IsDigit(current) || current == '#' || current == '.')
				{
					break;
				}
				if (current == ',')
				{
					commaCount++;
				}
				index--;
			}
			if (commaCount > 0)
			{
				value /= Math.Pow(1000.0, commaCount);
				if (index >= 0)
				{
					format = format.Remove(index + 1, commaCount);
				}
				else
				{
					// With no digit, '#' or '.' in the format, the first commaCount characters are
					// cut instead.
					format = format.Substring(commaCount);
				}
			}
		}
		if (format.IndexOf("") != -1 || format.IndexOf("") != -1)
		{
			return FormatFraction(format, value);
		}
		if (format.IndexOf('"') != -1 || format.IndexOf('E') != -1 || format.IndexOf('e') != -1)
		{
			return value.ToString(format);
		}
		if (format.StartsWith(""))
		{
			format = format.Replace("", null);
		}
		Match match = new Regex("").Match(format);
		if (!match.Success)
		{
			return value.ToString(format);
		}
		return match.Groups[1].Value + value.ToString(match.Groups[2].Value.Replace("", null)) + match.Groups[3].Value;
	}

	/// <summary>
	/// Splits at the first space into an integer format and a fraction format. Whole values are
	/// formatted as integers. Without an integer format the value stays whole, so 1.5 gives an
	/// improper fraction: numerator 3 and denominator 2.
	/// </summary>
	private static string FormatFraction(string format, double value)
	{
		int spaceIndex = format.IndexOf(' ');
		string integerFormat = null;
		double integerPart = Math.Floor(value);
		double fraction = value - integerPart;
		if (spaceIndex != -1)
		{
			integerFormat = format.Substring(0, spaceIndex);
			format = format.Substring(spaceIndex + 1);
		}
		StringBuilder builder = new StringBuilder();
		if (integerPart == value)
		{
			if (integerFormat == null)
			{
				return value.ToString("");
			}
			return value.ToString(integerFormat);
		}
		if (integerFormat != null)
		{
			builder.Append(integerPart.ToString(integerFormat));
			builder.Append(' ');
			value -= integerPart;
		}
		string[] parts = format.Split(new char[1] { '/' });
		if (parts.Length == 1)
		{
			return builder.ToString();
		}
		int numerator;
		int denominator = 2;
		if (parts[1].IndexOf('?') != -1)
		{
			// With '?' the denominator has as many digits as the pattern has characters ("?" tries
			// 2 to 9). The first candidate with the smallest distance to a whole multiple wins, so
			// ties go to the smaller denominator; 0.5 picks 2.
			int limit = (int)Math.Pow(10.0, parts[1].Length);
			double bestError = 1.0;
			for (int candidate = 2; candidate < limit; candidate++)
			{
				double error = fraction * candidate;
				error -= (int)error;
				if (error >= 0.5)
				{
					error = 1.0 - error;
				}
				if (error < bestError)
				{
					bestError = error;
					denominator = candidate;
				}
			}
			numerator = (int)(value * denominator + 0.5);
			if (numerator == 0)
			{
				return "";
			}
			builder.Append(numerator);
			builder.Append("");
			builder.Append(denominator);
			return builder.ToString();
		}
		// A fixed denominator is parsed from the text. With "# ?/8", 2.3 gives "2 ", numerator
		// (int)(0.3*8+0.5)=2. A numerator that rounds up to the denominator, as for 2.97, becomes
		// the next whole number, 3. A zero numerator leaves only the integer text.
		denominator = int.Parse(parts[1]);
		numerator = (int)(value * denominator + 0.5);
		if (numerator == denominator)
		{
			double rounded = integerPart + 1.0;
			return rounded.ToString(integerFormat);
		}
		if (numerator == 0)
		{
			return builder.ToString();
		}
		builder.Append(numerator);
		builder.Append("");
		builder.Append(parts[1]);
		return builder.ToString();
	}
}
