/*
 * Turns a value into display text using a spreadsheet-style number format string. FormatValue
 * switches on the runtime type: strings pass through unchanged, booleans map to looked-up strings,
 * Int32 and Double go through FormatNumber, FormatConditional and FormatSection, and DateTime goes
 * through FormatDateSections and FormatDate. Format codes are rewritten into .NET custom format
 * strings by ConvertFormat or ConvertDateFormat and then passed to ToString. Helpers handle
 * scaling by trailing commas, quoted literals, conditional sections, serial-number dates and
 * fractions. Many literals come from TextLineFormatCollection.b lookups, and FormatPattern, set
 * once by the static constructor, is the only shared state.
 */
using Spire.Presentation.Collections;
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
internal struct NumberFormatter
{
	/// <summary>
	/// Regex pattern that FormatSection tests against a section with its quoted text removed; a
	/// match makes the number be read as a serial date and printed with DateTime formatting.
	/// </summary>
	internal static readonly string FormatPattern;

	/// <summary>
	/// Null gives null. date1904 reaches only the DateTime path; numbers that FormatSection later
	/// treats as dates always use the 1900 count, because FormatNumber passes false. Any exception
	/// from the typed formatting is handed to ErrorLogger.aeqe, and value.ToString() is returned
	/// instead.
	/// </summary>
	internal static string FormatValue(object value, string format, bool date1904)
	{
		int key = 4;
		if (value == null)
		{
			return null;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			if ((bool)value)
			{
				return TextLineFormatCollection.b("", key);
			}
			return TextLineFormatCollection.b("", key);
		}
		if (typeCode == TypeCode.String)
		{
			return (string)value;
		}
		string text;
		try
		{
			switch (typeCode)
			{
			// The int is widened to double, because only the double overload of FormatNumber
			// exists. Other numeric types such as long, float or decimal fall to the default
			// branch and use plain ToString.
			case TypeCode.Int32:
				text = NumberFormatter.FormatNumber(format, (int)value);
				break;
			case TypeCode.Double:
				text = NumberFormatter.FormatNumber(format, (double)value);
				break;
			case TypeCode.DateTime:
				// A looked-up substring is removed before date formatting. If format is null,
				// Replace throws, and the catch below returns value.ToString().
				format = format.Replace(TextLineFormatCollection.b("", key), null);
				text = NumberFormatter.FormatDateSections(format, (DateTime)value, date1904);
				break;
			default:
				text = value.ToString();
				break;
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.aeqe(ex);
			text = value.ToString();
		}
		return text;
	}

	/// <summary>
	/// Rewrites a date format for DateTime.ToString in one left-to-right pass. Runs of 'm' become
	/// minutes or months by context. '_' is dropped together with the character after it, and '*'
	/// is dropped. Every other character except 'h' is copied. A result equal to the looked-up
	/// string becomes empty.
	/// </summary>
	private static string ConvertDateFormat(string format)
	{
		int key = 2;
		int length = format.Length;
		StringBuilder builder = new StringBuilder(length);
		int index = 0;
		while (index < length)
		{
			char current = format[index];
			if (current == 'm')
			{
				int end = index + 1;
				while (end < length && format[end] == 'm')
				{
					end++;
				}
				// A run is minutes when the character just before it or just after it is 's', 'h'
				// or ':'. For example, in "mm:ss" the run is followed by ':' and stays "mm", while
				// in "yyyy-mm-dd" it becomes "MM".
				bool isMinute = (index > 0 && NumberFormatter.IsTimeChar(format[index - 1])) || (end < length && NumberFormatter.IsTimeChar(format[end]));
				builder.Append(isMinute ? 'm' : 'M', end - index);
				index = end;
				continue;
			}
			if (current == '_')
			{
				// When '_' is last, only it is skipped. Otherwise this step plus the index++ at
				// the loop end skip both characters.
				if (index != length - 1)
				{
					index++;
				}
			}
			else if (current == '*')
			{
			}
			else if (current == 'h')
			{
				// An 'h' is emitted as a single 'H' only when it does not follow another 'h' and
				// is directly followed by ':'; every other 'h' is dropped. For example, "h:mm"
				// becomes "H:mm".
				if ((index == 0 || format[index - 1] != 'h') && index < format.Length - 1 && format[index + 1] == ':')
				{
					builder.Append('H');
				}
			}
			else
			{
				builder.Append(current);
			}
			index++;
		}
		if (builder.ToString().Equals(TextLineFormatCollection.b("", key)))
		{
			return "";
		}
		return builder.ToString();
	}

	private static bool IsTimeChar(char value)
	{
		return value == 's' || value == 'h' || value == ':';
	}

	/// <summary>
	/// Only the text before the first ';' is used. The flag that FormatValue passes here is its
	/// date1904 argument, and in FormatDate it chooses invariant-culture output.
	/// </summary>
	private static string FormatDateSections(string format, DateTime value, bool invariant)
	{
		string[] array = format.Split(new char[]
		{
			'\u003B'
		});
		if (array.Length == 1)
		{
			return NumberFormatter.FormatDate(format, value, invariant);
		}
		return NumberFormatter.FormatDate(array[0], value, invariant);
	}

	/// <summary>
	/// A null or empty format gives the default DateTime text, in the invariant or the current
	/// culture.
	/// </summary>
	private static string FormatDate(string format, DateTime value, bool invariant)
	{
		int key = 16;
		if (format == null || format == "")
		{
			if (invariant)
			{
				return value.ToString((IFormatProvider)DateTimeFormatInfo.InvariantInfo);
			}
			return value.ToString();
		}
		format = NumberFormatter.ConvertDateFormat(format);
		// Without the looked-up marker, the converted format goes straight to ToString. With it,
		// the span from start through end inclusive is cut out first, and a missing end marker
		// falls back to default ToString.
		int start = format.IndexOf(TextLineFormatCollection.b("", key));
		if (start == -1)
		{
			if (invariant)
			{
				return value.ToString(format, (IFormatProvider)DateTimeFormatInfo.InvariantInfo);
			}
			return value.ToString(format);
		}
		int end = format.IndexOf(TextLineFormatCollection.b("", key));
		if (end == -1)
		{
			return value.ToString();
		}
		format = format.Remove(start, end - start + 1);
		string text;
		if (invariant)
		{
			text = value.ToString(format, (IFormatProvider)DateTimeFormatInfo.InvariantInfo);
		}
		else
		{
			text = value.ToString(format);
			// With the current culture, when the remaining format equals the looked-up string,
			// only the first character of the formatted text is kept.
			if (format == TextLineFormatCollection.b("", key))
			{
				text = text.Substring(0, 1);
			}
		}
		return text;
	}

	/// <summary>
	/// A null, empty or specially matched format gives value.ToString() in the current culture.
	/// When the format starts with the looked-up prefix, every occurrence of it is removed, and the
	/// remainder after its first 7 characters is appended to the number. A remainder shorter than 7
	/// characters makes Substring throw, and FormatValue catches that.
	/// </summary>
	private static string FormatNumber(string format, double value)
	{
		int key = 9;
		string text = format;
		if (text != null && text != "")
		{
			if (!(text == TextLineFormatCollection.b("", key)))
			{
				if (text.StartsWith(TextLineFormatCollection.b("", key)))
				{
					text = text.Replace(TextLineFormatCollection.b("", key), null);
					return value.ToString() + text.Substring(7);
				}
				return NumberFormatter.FormatConditional(text, value, false);
			}
		}
		return value.ToString();
	}

	/// <summary>
	/// Sections are split on ';'. A single section is formatted directly. Otherwise a leading
	/// bracketed comparison, if present and readable, chooses between sections 0 and 1. Failing
	/// that, the sign of the value chooses the section.
	/// </summary>
	private static string FormatConditional(string format, double value, bool date1904)
	{
		int key = 14;
		string[] sections = format.Split(new char[]
		{
			'\u003B'
		});
		if (sections.Length == 1)
		{
			return NumberFormatter.FormatSection(format, value, date1904);
		}
		// The operator string is chosen from the first one or two characters after '['. The
		// threshold text is then read from op.Length + 1 up to the first ']', so op's length has
		// to match the operator characters in the format.
		if (format.Length > 2 && format[0] == '[')
		{
			string op = null;
			switch (format[1])
			{
			case '<':
				switch (format[2])
				{
				case '=':
					op = TextLineFormatCollection.b("", key);
					break;
				case '>':
					op = TextLineFormatCollection.b("", key);
					break;
				default:
					op = TextLineFormatCollection.b("", key);
					break;
				}
				break;
			case '=':
				op = TextLineFormatCollection.b("", key);
				break;
			case '>':
				if (format[2] == '=')
				{
					op = TextLineFormatCollection.b("", key);
				}
				else
				{
					op = TextLineFormatCollection.b("", key);
				}
				break;
			}
			if (op != null)
			{
				int close = format.IndexOf(']');
				string number = format.Substring(op.Length + 1, close - (op.Length + 1));
				if (NumberFormatter.IsNumeric(number))
				{
					try
					{
						// The threshold is parsed with the invariant culture, while IsNumeric
						// checks it against the current culture's separators. A failed parse is
						// logged, and control falls through to the sign-based choice. sections[0]
						// is passed on still starting with its bracketed condition.
						double limit = Convert.ToDouble(number, (IFormatProvider)CultureInfo.InvariantCulture);
						if (NumberFormatter.CompareValues(value, limit, op))
						{
							return NumberFormatter.FormatSection(sections[0], value, date1904);
						}
						return NumberFormatter.FormatSection(sections[1], value, date1904);
					}
					catch (Exception ex)
					{
						ErrorLogger.aeqe(ex);
					}
				}
			}
		}
		// Sign-based choice. A positive value uses section 0. A negative value uses section 1 with
		// its absolute value, since that section supplies its own sign or parentheses. Zero uses
		// section 2 when present, otherwise section 0. For example, with "0.00;(0.00)", -3 formats
		// 3 through "(0.00)". With "0;", a negative value gets an empty section and returns "".
		// NaN fails both comparisons and takes the zero path.
		if (value > 0.0)
		{
			return NumberFormatter.FormatSection(sections[0], value, date1904);
		}
		if (value < 0.0)
		{
			return NumberFormatter.FormatSection(sections[1], Math.Abs(value), date1904);
		}
		if (sections.Length >= 3)
		{
			return NumberFormatter.FormatSection(sections[2], value, date1904);
		}
		return NumberFormatter.FormatSection(sections[0], value, date1904);
	}

	private static string FormatSection(string format, double value, bool date1904)
	{
		int key = 3;
		if (format == null || format == "")
		{
			return "";
		}
		// The first looked-up regex is tried on the whole section. On a match, a successful group
		// 1 selects a looked-up .NET format; otherwise the section itself is used as the .NET
		// format.
		Match match = Regex.Match(format, TextLineFormatCollection.b("", key));
		if (match.Success)
		{
			if (match.Groups[1].Success)
			{
				return value.ToString(TextLineFormatCollection.b("", key));
			}
			return value.ToString(format);
		}
		string original = format;
		format = format.Replace(TextLineFormatCollection.b("", key), null);
		// The format is converted with United States rules first. Then a marker pair (start, end)
		// is looked for, which the following branches treat as a bracketed block.
		format = NumberFormatter.ConvertFormat(format, spr7213.UnitedStates);
		int start = format.IndexOf(TextLineFormatCollection.b("", key));
		if (start != -1)
		{
			int end = format.IndexOf(TextLineFormatCollection.b("", key));
			if (end == -1)
			{
				return value.ToString();
			}
			// A '$' right after the opening marker introduces a currency or locale block. At
			// position 0, the text between the '$' and the closing marker becomes a literal
			// prefix, cut at the looked-up separator. The rest is converted again with Default
			// rules, scaled by trailing commas and formatted.
			if (format[start + 1] == '$')
			{
				if (start == 0)
				{
					string prefix = format.Substring(2, end - 2);
					int dash = prefix.IndexOf(TextLineFormatCollection.b("", key));
					if (dash != -1)
					{
						prefix = prefix.Substring(0, dash);
					}
					format = format.Substring(end + 1);
					if (format.ToLower() == TextLineFormatCollection.b("", key))
					{
						return value.ToString();
					}
					format = NumberFormatter.ConvertFormat(format, spr7213.Default);
					format = format.Replace(TextLineFormatCollection.b("", key), "");
					int divisor = NumberFormatter.GetScaleDivisor(format, ',');
					if (divisor > 1)
					{
						value /= divisor;
					}
					string text = value.ToString(format);
					return prefix + text;
				}
				// For a format wrapped in parentheses, the looked-up regex splits it. With no
				// capture groups, the inner text is formatted and wrapped in looked-up strings.
				// Otherwise a first part with '$' second contributes only its third character, and
				// only when '-' follows it. Parts with content left after the looked-up removal
				// are formatted with the value, and the rest are copied as literals.
				if (format[0] == '(' && format[format.Length - 1] == ')')
				{
					Regex regex = new Regex(TextLineFormatCollection.b("", key), RegexOptions.IgnoreCase);
					GroupCollection groups = regex.Match(format).Groups;
					if (groups.Count == 1)
					{
						return TextLineFormatCollection.b("", key) + value.ToString(format.Substring(1, format.Length - 2)) + TextLineFormatCollection.b("", key);
					}
					string text = "";
					for (int i = 1; i < groups.Count; i++)
					{
						string part = groups[i].Value;
						if (i == 1 && part[1] == '$')
						{
							if (part.Length > 3 && part[3] == '-')
							{
								text += part[2];
							}
						}
						else if (part.Replace(TextLineFormatCollection.b("", key), null) != "")
						{
							text += value.ToString(part);
						}
						else
						{
							text += part;
						}
					}
					return TextLineFormatCollection.b("", key) + text + TextLineFormatCollection.b("", key);
				}
				StringBuilder builder = new StringBuilder();
				int position = 0;
				// Each regex match is replaced by its characters after the first two, up to any
				// '-'. The text before the match is copied as well.
				foreach (Match item in Regex.Matches(format, TextLineFormatCollection.b("", key), RegexOptions.IgnoreCase))
				{
					if (!item.Success)
					{
						continue;
					}
					start = item.Index;
					int matchEnd = item.Length + start;
					builder.Append(format.Substring(position, start));
					for (int i = start + 2; i < matchEnd; i++)
					{
						if (format[i] == '-')
						{
							break;
						}
						builder.Append(format[i]);
					}
					position = matchEnd;
				}
				// After the last match, a following '*' is skipped. Two trailing characters are
				// dropped when the format ends with the looked-up suffix.
				if (position != 0)
				{
					if (position < format.Length - 1 && format[position] == '*')
					{
						position++;
					}
					int count = format.Length - position;
					if (format.EndsWith(TextLineFormatCollection.b("", key)))
					{
						count -= 2;
					}
					builder.Append(format.Substring(position, count));
				}
				// When nothing was matched, the number is formatted with the text before the
				// block. The block's text after its first two characters is then appended as a
				// literal.
				if (builder.Length == 0)
				{
					return value.ToString(format.Substring(0, start)) + format.Substring(start + 2, end - start - 2);
				}
				return value.ToString(builder.ToString());
			}
			// A block that is not followed by '$' is removed from start through end, and the
			// trimmed format is searched once more for a '$' block.
			format = format.Remove(start, end - start + 1).Trim();
			start = format.IndexOf(TextLineFormatCollection.b("", key));
			end = format.IndexOf(TextLineFormatCollection.b("", key));
			if (start != -1 && format[start + 1] == '$')
			{
				if (start == 0)
				{
					string prefix = format.Substring(2, end - 2);
					int dash = prefix.IndexOf(TextLineFormatCollection.b("", key));
					if (dash != -1)
					{
						prefix = prefix.Substring(0, dash);
					}
					format = format.Substring(end + 1);
					if (format[0] == '*')
					{
						format = format.Substring(1).Trim();
					}
					if (format.EndsWith(TextLineFormatCollection.b("", key)))
					{
						format = format.Substring(0, format.Length - 1);
					}
					// When the remaining format equals the looked-up code (ignoring case), the
					// value is read as a serial date. Its month selects one of twelve looked-up
					// strings when the original section starts with the looked-up prefix;
					// otherwise the month number is returned.
					if (string.Compare(TextLineFormatCollection.b("", key), format, true) == 0)
					{
						int month = NumberFormatter.ToDateTime(value, date1904).Month;
						if (original.StartsWith(TextLineFormatCollection.b("", key)))
						{
							switch (month)
							{
							case 1:
								return TextLineFormatCollection.b("", key);
							case 2:
								return TextLineFormatCollection.b("", key);
							case 3:
								return TextLineFormatCollection.b("", key);
							case 4:
								return TextLineFormatCollection.b("", key);
							case 5:
								return TextLineFormatCollection.b("", key);
							case 6:
								return TextLineFormatCollection.b("", key);
							case 7:
								return TextLineFormatCollection.b("", key);
							case 8:
								return TextLineFormatCollection.b("", key);
							case 9:
								return TextLineFormatCollection.b("", key);
							case 10:
								return TextLineFormatCollection.b("", key);
							case 11:
								return TextLineFormatCollection.b("", key);
							case 12:
								return TextLineFormatCollection.b("", key);
							}
						}
						return month.ToString();
					}
					string text = value.ToString(format);
					// Two trailing characters are removed from the formatted text when it ends
					// with the looked-up suffix, and then the prefix is put in front.
					if (text.EndsWith(TextLineFormatCollection.b("", key)))
					{
						text = text.Substring(0, text.Length - 2);
					}
					return prefix + text;
				}
				if (format[0] == '(' && format[format.Length - 1] == ')')
				{
					Regex regex = new Regex(TextLineFormatCollection.b("", key), RegexOptions.IgnoreCase);
					GroupCollection groups = regex.Match(format).Groups;
					if (groups.Count == 1)
					{
						return TextLineFormatCollection.b("", key) + value.ToString(format.Substring(1, format.Length - 2)) + TextLineFormatCollection.b("", key);
					}
					string text = "";
					for (int i = 1; i < groups.Count; i++)
					{
						string part = groups[i].Value;
						if (part.IndexOf(TextLineFormatCollection.b("", key)) != -1)
						{
							if (part.Length == 3 || part[2] == '-')
							{
								text += TextLineFormatCollection.b("", key);
							}
							else
							{
								text += part[2];
							}
						}
						else if (part.Replace(TextLineFormatCollection.b("", key), null) != "")
						{
							text += value.ToString(part);
						}
						else
						{
							text += part;
						}
					}
					return TextLineFormatCollection.b("", key) + text + TextLineFormatCollection.b("", key);
				}
				return value.ToString(format.Substring(0, start)) + format.Substring(start + 2, end - start - 2);
			}
			// A block with no '$' ends in plain .NET formatting after scaling by trailing commas.
			int scale = NumberFormatter.GetScaleDivisor(format, ',');
			if (scale > 1)
			{
				value /= scale;
			}
			return value.ToString(format);
		}
		// For zero, a looked-up substring is stripped before any other check.
		if (value == 0.0)
		{
			format = format.Replace(TextLineFormatCollection.b("", key), null);
		}
		// Quoted literals are removed before the date check, so letters inside quotes cannot make
		// the section look like a date.
		string plain = NumberFormatter.RemoveQuotedText(format);
		if (Regex.IsMatch(plain, NumberFormatter.FormatPattern, RegexOptions.IgnoreCase))
		{
			DateTime date = NumberFormatter.ToDateTime(value, date1904);
			return date.ToString(format);
		}
		if (format.ToUpper() == TextLineFormatCollection.b("", key) || format == TextLineFormatCollection.b("", key))
		{
			return value.ToString();
		}
		if (format.IndexOf(TextLineFormatCollection.b("", key)) != -1)
		{
			return value.ToString(format);
		}
		if (format.IndexOf(TextLineFormatCollection.b("", key)) == -1)
		{
			return NumberFormatter.FormatNumberPattern(format, value);
		}
		// Splits the section at double-quoted literals. Each unquoted run before a quote is
		// formatted with FormatNumberPattern, and the quoted characters are copied without the
		// quotes. For example, "0.0\" kg\"" with 2.5 gives "2.5 kg" and returns early, because
		// segmentStart reaches the end.
		StringBuilder result = new StringBuilder();
		int segmentStart = 0;
		int index = 0;
		while (index < format.Length)
		{
			if (format[index] == '"')
			{
				if (segmentStart < index)
				{
					result.Append(NumberFormatter.FormatNumberPattern(format.Substring(segmentStart, index - segmentStart), value));
				}
				index++;
				while (index < format.Length)
				{
					if (format[index] == '"')
					{
						segmentStart = index + 1;
						break;
					}
					result.Append(format[index]);
					index++;
				}
			}
			// This also steps past the closing quote, so it is never copied.
			index++;
		}
		if (segmentStart >= format.Length)
		{
			return result.ToString();
		}
		// For a negative value, a '-' is put at the very front, and the trailing run is formatted
		// with the absolute value. Earlier runs were formatted with the signed value.
		if (value < 0.0)
		{
			result.Insert(0, '-');
			result.Append(NumberFormatter.FormatNumberPattern(format.Substring(segmentStart), -value));
		}
		else
		{
			result.Append(NumberFormatter.FormatNumberPattern(format.Substring(segmentStart), value));
		}
		return result.ToString();
	}

	/// <summary>
	/// Drops every double-quoted run together with its quotes; an unclosed quote drops the rest of
	/// the string. For example, "0\"h\"" gives "0".
	/// </summary>
	private static string RemoveQuotedText(string format)
	{
		int length = format.Length;
		StringBuilder builder = new StringBuilder(length);
		int index = 0;
		while (index < length)
		{
			if (format[index] == '"')
			{
				index++;
				while (index < length && format[index] != '"')
				{
					index++;
				}
			}
			else
			{
				builder.Append(format[index]);
			}
			index++;
		}
		return builder.ToString();
	}

	/// <summary>
	/// Scans from the end for separators that follow the last digit placeholder. Each one
	/// multiplies the divisor by 1000, and quoted text is skipped. For example, "0.0,," gives
	/// 1000000, "0,\"K\"" gives 1000, "#,##0" gives 1, and an empty format gives 1. A separator
	/// that is not preceded by '#', '0' or another separator resets the divisor to 1, and the scan
	/// continues leftward.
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
			}
			else if (current == '#' || current == '0')
			{
				return 1;
			}
			else if (current == separator)
			{
				divisor = 1000;
				index--;
				while (index >= 0)
				{
					char previous = format[index];
					if (previous == '#' || previous == '0')
					{
						return divisor;
					}
					if (previous != separator)
					{
						index++;
						divisor = 1;
						break;
					}
					divisor *= 1000;
					index--;
				}
			}
			index--;
		}
		return divisor;
	}

	/// <summary>
	/// Converts a format into .NET custom codes, with letters that depend on the country. Year, day
	/// and month or minute letters are normalized. Italy maps 'g' to 'd' and 'a' to 'y', and
	/// Germany maps 'J' to 'y' and 'T' to 'd'. Padding and fill codes are dropped, and quoted text
	/// is kept as it is.
	/// </summary>
	private static string ConvertFormat(string format, spr7213 country)
	{
		int key = 5;
		int length = format.Length;
		StringBuilder builder = new StringBuilder(length);
		int index = 0;
		while (index < length)
		{
			char current = format[index];
			switch (current)
			{
			case 'm':
			case 'M':
			{
				int end = index + 1;
				while (end < length && format[end] == 'm')
				{
					end++;
				}
				// Same minute-or-month rule as in ConvertDateFormat. A run may start with 'M' but
				// is extended only by lowercase 'm'.
				bool isMinute = (index > 0 && NumberFormatter.IsTimeChar(format[index - 1])) || (end < length && NumberFormatter.IsTimeChar(format[end]));
				builder.Append(isMinute ? 'm' : 'M', end - index);
				index = end;
				continue;
			}
			case 'y':
			case 'Y':
				builder.Append('y');
				break;
			case 'd':
			case 'D':
				builder.Append('d');
				break;
			case 'g':
			case 'G':
				if (country == spr7213.Italy)
				{
					builder.Append('d');
				}
				else
				{
					builder.Append(current);
				}
				break;
			case 'h':
			case 'H':
				// An 'h' or 'H' is emitted as 'H' unless it follows an 'h' and is not followed by
				// ':'. For example, "hh:mm" becomes "HH:mm".
				if (index == 0 || format[index - 1] != 'h' || (index < format.Length - 1 && format[index + 1] == ':'))
				{
					builder.Append('H');
				}
				break;
			case 'J':
				if (country == spr7213.Germany)
				{
					builder.Append('y');
				}
				else
				{
					builder.Append('J');
				}
				break;
			case 'T':
				if (country == spr7213.Germany)
				{
					builder.Append('d');
				}
				else
				{
					builder.Append('T');
				}
				break;
			case 'a':
			case 'A':
			{
				if (format.Length - index >= 3)
				{
					// Counts every later lowercase 'a' in the whole string, not only the adjacent
					// ones. With three or more, one of two looked-up codes is appended, and that
					// many characters minus one are skipped.
					int count = 1;
					for (int i = index + 1; i < format.Length; i++)
					{
						if (format[i] == 'a')
						{
							count++;
						}
					}
					if (count >= 3)
					{
						if (count == 3)
						{
							builder.Append(TextLineFormatCollection.b("", key));
						}
						else
						{
							builder.Append(TextLineFormatCollection.b("", key));
						}
						index += count - 1;
						break;
					}
				}
				// For an 'A' or 'a' followed by "M/PM", a looked-up code is appended and every 'H'
				// emitted so far becomes 'h'. Only the Germany case whose format starts with the
				// looked-up prefix skips this replacement. The five characters are consumed either
				// way.
				if (format.Length > index + 4 && format[index + 1] == 'M' && format[index + 2] == '/' && format[index + 3] == 'P' && format[index + 4] == 'M')
				{
					if (country != spr7213.Germany || !format.StartsWith(TextLineFormatCollection.b("", key)))
					{
						builder.Append(TextLineFormatCollection.b("", key));
						builder.Replace('H', 'h');
					}
					index += 4;
					break;
				}
				if (country == spr7213.Italy)
				{
					builder.Append('y');
				}
				else
				{
					builder.Append(current);
				}
				break;
			}
			case '\\':
				// A backslash is kept only when it is not last and the next character is not a
				// space, single quote, '-' or '/'. That next character is then copied on the
				// following pass.
				if (index + 1 < length)
				{
					char next = format[index + 1];
					if (next != ' ' && next != '\'' && next != '-' && next != '/')
					{
						builder.Append(current);
					}
				}
				break;
			case '_':
				if (index != length - 1)
				{
					index++;
				}
				break;
			case '*':
				break;
			case '"':
				builder.Append(current);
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
			case '\'':
				// Begins a quoted literal with a looked-up string. A run of single quotes each
				// adds a quote, and backslash escapes add the escaped character. The first other
				// character closes the literal with '"' and is stepped back onto, so the outer
				// loop processes it again.
				builder.Append(TextLineFormatCollection.b("", key));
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
			default:
				builder.Append(current);
				break;
			}
			index++;
		}
		string result = builder.ToString();
		if (country == spr7213.Germany && result.StartsWith(TextLineFormatCollection.b("", key)))
		{
			result = result.Replace(TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key));
		}
		return result;
	}

	/// <summary>
	/// Accepts optional leading '+' or '-', digits and at most one decimal point (the current
	/// culture's separator or '.'). It also accepts one uppercase 'E' that is followed by a sign
	/// and has at least two characters from the 'E' onward. A current-culture group separator is
	/// accepted only before the decimal point, more than 3 characters after the previous one, and
	/// with at least 3 characters after it. At least one digit is required. For example, in en-US
	/// "1,000" and "1.5E+3" pass, while "1,00" fails.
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
		int signCount = 0;
		bool hasDigit = false;
		char decimalSeparator = CultureHelper.GetCurrentCulture().NumberFormat.NumberDecimalSeparator[0];
		int lastGroup = -1;
		for (int i = 0; i < text.Length; i++)
		{
			char current = text[i];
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
			switch (current)
			{
			case '+':
			case '-':
				if (i != 0 || text.Length == 1)
				{
					return false;
				}
				break;
			case 'E':
				if (text.Length == 1 || i == 0 || i > text.Length - 3)
				{
					return false;
				}
				if (text[i + 1] != '+' && text[i + 1] != '-')
				{
					return false;
				}
				signCount++;
				if (signCount > 1)
				{
					return false;
				}
				i++;
				break;
			default:
				if (decimalCount != 0)
				{
					return false;
				}
				if (current != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
				{
					return false;
				}
				if (lastGroup != -1 && i - lastGroup <= 3)
				{
					return false;
				}
				lastGroup = i;
				if (i + 3 >= text.Length)
				{
					return false;
				}
				break;
			}
		}
		return hasDigit;
	}

	/// <summary>
	/// Each of six looked-up operator strings is tested in turn. The first uses equality through
	/// AreEqual or a 1E-16 tolerance. The next two are strict less-than and greater-than that
	/// exclude AreEqual matches, and the next two are inclusive versions of these. The last returns
	/// true when the values differ by more than double.Epsilon. A null or unrecognized op gives
	/// false.
	/// </summary>
	private static bool CompareValues(double value, double limit, string op)
	{
		int key = 8;
		string text = op;
		if (text == null)
		{
			return false;
		}
		if (text == TextLineFormatCollection.b("", key))
		{
			return NumberFormatter.AreEqual(value, limit) || Math.Abs(value - limit) <= 1E-16;
		}
		if (text == TextLineFormatCollection.b("", key))
		{
			return !NumberFormatter.AreEqual(value, limit) && value < limit;
		}
		if (text == TextLineFormatCollection.b("", key))
		{
			return !NumberFormatter.AreEqual(value, limit) && value > limit;
		}
		if (text == TextLineFormatCollection.b("", key))
		{
			return value < limit || NumberFormatter.AreEqual(value, limit) || Math.Abs(value - limit) <= 1E-16;
		}
		if (text == TextLineFormatCollection.b("", key))
		{
			return value > limit || NumberFormatter.AreEqual(value, limit) || Math.Abs(value - limit) <= 1E-16;
		}
		if (text == TextLineFormatCollection.b("", key))
		{
			return !(Math.Abs(value - limit) <= double.Epsilon);
		}
		return false;
	}

	/// <summary>
	/// Differences under 0.0001 are decided by casting both values to decimal, which rounds away
	/// the last binary noise; for example, 0.1 + 0.2 and 0.3 compare equal. Only values below the
	/// magnitude bound are cast, since a cast of a double outside decimal's range would throw.
	/// </summary>
	private static bool AreEqual(double first, double second)
	{
		double difference = Math.Abs(first - second);
		if (difference < double.Epsilon)
		{
			return true;
		}
		if (difference < 0.0001 && Math.Abs(first) < 7.922816251426434E+28)
		{
			return (decimal)first == (decimal)second;
		}
		return first == second;
	}

	/// <summary>
	/// Converts a spreadsheet serial number to DateTime. Serials above the bound give
	/// DateTime.MaxValue. A 1904-based serial is shifted by 1462 onto the 1900 count.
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
		// The 1900 count used here treats serial 60 as a leap day that OLE Automation dates do not
		// have, so serials below 60 are shifted by one; for example, serial 1 becomes OA date 2,
		// while serial 61 is used unchanged.
		if (serial < 60.0)
		{
			serial++;
		}
		return DateTime.FromOADate(serial);
	}

	/// <summary>
	/// Removes trailing scaling commas and divides by 1000 for each one. With a looked-up ending,
	/// commas are counted just before an optional final ')'. Otherwise they are counted after the
	/// last digit, '#' or '.'. For example, "0.0," with 1500 becomes "0.0" with 1.5 and prints
	/// "1.5".
	/// </summary>
	private static string FormatNumberPattern(string format, double value)
	{
		int key = 16;
		if (format.EndsWith(TextLineFormatCollection.b("", key)) || format.EndsWith(TextLineFormatCollection.b("", key)))
		{
			int count = 0;
			int last = format.Length - 1;
			if (format[last] == ')')
			{
				last--;
			}
			for (int i = last; i >= 0 && format[i] == ','; i--)
			{
				count++;
			}
			value /= Math.Pow(1000.0, (double)count);
			format = format.Remove(last - count + 1, count);
		}
		else
		{
			int count = 0;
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
					count++;
				}
				index--;
			}
			if (count > 0)
			{
				value /= Math.Pow(1000.0, (double)count);
				if (index >= 0)
				{
					format = format.Remove(index + 1, count);
				}
				else
				{
					format = format.Substring(count);
				}
			}
		}
		// Looked-up fraction markers send the work to FormatFraction. Formats with quotes or an
		// exponent 'E' or 'e' go straight to .NET.
		if (format.IndexOf(TextLineFormatCollection.b("", key)) != -1 || format.IndexOf(TextLineFormatCollection.b("", key)) != -1)
		{
			return NumberFormatter.FormatFraction(format, value);
		}
		if (format.IndexOf('"') != -1 || format.IndexOf('E') != -1 || format.IndexOf('e') != -1)
		{
			return value.ToString(format);
		}
		if (format.StartsWith(TextLineFormatCollection.b("", key)))
		{
			format = format.Replace(TextLineFormatCollection.b("", key), null);
		}
		Regex regex = new Regex(TextLineFormatCollection.b("", key));
		Match match = regex.Match(format);
		if (!match.Success)
		{
			return value.ToString(format);
		}
		// The regex splits the format into a literal prefix, a numeric part (cleaned of a
		// looked-up substring and formatted) and a literal suffix.
		return match.Groups[1].Value + value.ToString(match.Groups[2].Value.Replace(TextLineFormatCollection.b("", key), null)) + match.Groups[3].Value;
	}

	/// <summary>
	/// Splits the format at its first space into a whole-number format and a fraction format; the
	/// fractional part is value minus its floor.
	/// </summary>
	private static string FormatFraction(string format, double value)
	{
		int key = 17;
		int space = format.IndexOf(' ');
		string wholeFormat = null;
		double whole = Math.Floor(value);
		double fraction = value - whole;
		if (space != -1)
		{
			wholeFormat = format.Substring(0, space);
			format = format.Substring(space + 1);
		}
		StringBuilder builder = new StringBuilder();
		if (whole == value)
		{
			if (wholeFormat == null)
			{
				return value.ToString(TextLineFormatCollection.b("", key));
			}
			return value.ToString(wholeFormat);
		}
		// With a whole-number format, the integer part and a space are written first, and only the
		// fractional remainder goes on. Without one, the full value becomes the numerator, so
		// "?/?" with 2.75 gives "11/4".
		if (wholeFormat != null)
		{
			builder.Append(whole.ToString(wholeFormat));
			builder.Append(' ');
			value -= whole;
		}
		string[] parts = format.Split(new char[]
		{
			'/'
		});
		if (parts.Length == 1)
		{
			return builder.ToString();
		}
		int numerator;
		int denominator = 2;
		if (parts[1].IndexOf('?') != -1)
		{
			// With '?' placeholders, denominators from 2 up to 10^digits - 1 are tried, and the
			// one whose multiple of the fraction lies closest to an integer is kept; on a tie the
			// smaller one wins. For example, "# ?/?" with 2.75: denominator 4 gives exactly 3, so
			// the result is "2 3/4".
			int limit = (int)Math.Pow(10.0, (double)parts[1].Length);
			double best = 1.0;
			for (int candidate = 2; candidate < limit; candidate++)
			{
				double remainder = fraction * candidate;
				remainder -= (int)remainder;
				if (remainder >= 0.5)
				{
					remainder = 1.0 - remainder;
				}
				if (remainder < best)
				{
					best = remainder;
					denominator = candidate;
				}
			}
			numerator = (int)(value * denominator + 0.5);
			if (numerator == 0)
			{
				return TextLineFormatCollection.b("", key);
			}
			builder.Append(numerator);
			builder.Append(TextLineFormatCollection.b("", key));
			builder.Append(denominator);
			return builder.ToString();
		}
		// With a fixed denominator, the numerator is rounded half up. For example, "# ?/8" with
		// 2.3 gives "2 2/8". A numerator equal to the denominator rounds up to the next whole
		// number, and a zero numerator leaves only the whole part and space. int.Parse throws on a
		// non-digit denominator, and FormatValue's catch then takes over.
		denominator = int.Parse(parts[1]);
		numerator = (int)(value * denominator + 0.5);
		if (numerator == denominator)
		{
			double next = whole + 1.0;
			return next.ToString(wholeFormat);
		}
		if (numerator == 0)
		{
			return builder.ToString();
		}
		builder.Append(numerator);
		builder.Append(TextLineFormatCollection.b("", key));
		builder.Append(parts[1]);
		return builder.ToString();
	}

	static NumberFormatter()
	{
		// Runs once before any use, so FormatPattern is set before FormatSection reads it.
		NumberFormatter.FormatPattern = TextLineFormatCollection.b("", 10);
	}
}
