/*
 * Converts cell values to display text under spreadsheet-style format patterns, and turns typed
 * text back into typed values. Format(object) dispatches on the runtime type. Int values go
 * through a string-rewriting chain around Int32.ToString. Doubles pick a semicolon-separated
 * section, which ParsePattern translates into a .NET format string. A color found in the pattern
 * or in the output is reported through the ref Color argument, which is otherwise left as the
 * caller passed it. ParseValue goes the other way, trying boolean, then number, then date, before
 * keeping the string.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Spire.Spreadsheet.Forms;

internal class CellValueFormatter
{
	public static string Format(object value, string format, ref Color color)
	{
		// For a non-null value, a format equal to this constant skips all formatting. A null value
		// falls through to the null branch and is formatted as zero.
		if (format == HeaderClickEventHandler.b("", 12) && value != null)
		{
			return value.ToString();
		}
		if (value is int)
		{
			return Format((int)value, format, ref color);
		}
		if (value is double)
		{
			return Format((double)value, format, ref color);
		}
		if (value is string)
		{
			return Format((string)value, format, ref color);
		}
		if (value is DateTime)
		{
			return Format((DateTime)value, format, ref color);
		}
		if (value is bool)
		{
			bool flag = (bool)value;
			// The format is ignored here: true becomes "TRUE" and false becomes "FALSE".
			return flag.ToString().ToUpper();
		}
		if (value is char)
		{
			return Format(value.ToString(), format, ref color);
		}
		if (value == null)
		{
			// A null value is formatted as the number zero, so SelectSection picks the zero
			// section, which is the third section when there are three.
			double zero = 0.0;
			return Format(zero, format, ref color);
		}
		if (value is cd)
		{
			return HeaderClickEventHandler.b("", 12) + cd.ᜀ(((cd)value).ᜁ()) + HeaderClickEventHandler.b("", 12);
		}
		return "";
	}

	/// <summary>
	/// A fraction result from FormatFraction wins whenever it is non-empty. Otherwise the format is
	/// rewritten in three steps before Int32.ToString runs under the current culture. The output is
	/// then cleaned in three more steps. ExtractColor works on the formatted text, not on the
	/// format, so any color token must come through ToString to be found.
	/// </summary>
	public static string Format(int value, string format, ref Color color)
	{
		if (format == null || format.Length == 0)
		{
			return value.ToString();
		}
		// The int is widened to double only for the fraction check; FormatFraction returns "" for
		// every format except its two recognised ones.
		string text = FormatFraction(format, (double)value);
		if (text != "")
		{
			return text;
		}
		format = ApplyCurrencySymbol(format);
		format = RemoveMarkers(format);
		format = ReplacePatterns(format);
		text = value.ToString(format);
		text = ExtractColor(text, ref color);
		text = NormalizeText(text);
		text = RemovePattern(text);
		return text;
	}

	public static string Format(double value, string format, ref Color color)
	{
		if (format == null || format.Length == 0)
		{
			return value.ToString();
		}
		string text = FormatFraction(format, value);
		if (text != "")
		{
			return text;
		}
		// ParsePattern returns a four-element array: the translated format string, the pattern
		// type, the quoted-text flag and the color, in that order.
		string section = SelectSection(value, format);
		object[] parsed = ParsePattern(section);
		// A zero or None type means no digit, date, text, fraction or exponent token was
		// recognised, so the value is shown with plain ToString.
		if ((Utility.NumberPatternType)parsed[1] == 0)
		{
			return value.ToString();
		}
		if ((Utility.NumberPatternType)parsed[1] == Utility.NumberPatternType.None)
		{
			return value.ToString();
		}
		text = value.ToString(parsed[0].ToString());
		Color patternColor = (Color)parsed[3];
		// The caller's color is replaced only when the section carried a bracketed color;
		// otherwise it keeps its incoming value.
		if (!patternColor.IsEmpty)
		{
			color = patternColor;
		}
		return text;
	}

	/// <summary>
	/// The sections are positive;negative;zero. With "0.00;(0.00);-", the value -3 picks "(0.00)"
	/// and 0 picks "-". With two sections, zero falls back to the first. NaN fails both comparisons
	/// and is handled as zero.
	/// </summary>
	private static string SelectSection(double value, string format)
	{
		string result = "";
		string[] sections = format.Split(new char[1] { ';' });
		if (value > 0.0)
		{
			result = sections[0];
		}
		else if (value < 0.0)
		{
			if (sections.Length > 1)
			{
				result = sections[1];
			}
			else
			{
				result = sections[0];
			}
		}
		else if (sections.Length >= 3)
		{
			result = sections[2];
		}
		else
		{
			result = sections[0];
		}
		return result;
	}

	internal static object[] ParsePattern(string pattern)
	{
		return ParsePattern(pattern, (__nc904947baac6776d75bbf7a2)1);
	}

	/// <summary>
	/// The pattern is scanned one character at a time and translated into builder. The pattern
	/// type, the quoted-text flag, the locale characters and a bracket color are recorded along the
	/// way. Most cases overwrite the type, so the last recognised token usually decides it. Digits
	/// set Number only while the type is still None, though. Every case except m/M relies on the
	/// index++ at the loop bottom to advance.
	/// </summary>
	internal static object[] ParsePattern(string pattern, __nc904947baac6776d75bbf7a2 mode)
	{
		Utility.NumberPatternType numberPatternType = Utility.NumberPatternType.None;
		bool hasQuotedText = false;
		int length = pattern.Length;
		StringBuilder builder = new StringBuilder(length);
		StringBuilder localeBuilder = new StringBuilder(length);
		Color color = Color.Empty;
		int index = 0;
		while (index < length)
		{
			char c = pattern[index];
			switch (c)
			{
			case '*':
				// Only the asterisk is dropped; the character after it is still processed on the
				// next pass.
				break;
			case '0':
			case '#':
				if (numberPatternType == Utility.NumberPatternType.None)
				{
					numberPatternType = Utility.NumberPatternType.Number;
				}
				builder.Append(c);
				break;
			case '/':
				// A slash counts as a fraction marker only next to '?', as in "# ?/?". Otherwise
				// it is copied as a plain separator.
				if (index + 1 < pattern.Length && pattern[index + 1] == '?')
				{
					numberPatternType = Utility.NumberPatternType.Fraction;
				}
				else if (index > 0 && pattern[index - 1] == '?')
				{
					numberPatternType = Utility.NumberPatternType.Fraction;
				}
				builder.Append(c);
				break;
			case '"':
				// The text between double quotes is copied verbatim with its quotes and is not
				// interpreted, so a "d" inside it does not make the section a date. An
				// unterminated quote copies everything up to the end.
				hasQuotedText = true;
				builder.Append(c);
				index++;
				while (index < length && pattern[index] != '"')
				{
					builder.Append(pattern[index]);
					index++;
				}
				if (index < length)
				{
					builder.Append(pattern[index]);
				}
				break;
			case '\'':
				hasQuotedText = true;
				builder.Append(HeaderClickEventHandler.b("", 15));
				// Consecutive apostrophes and backslash-escaped characters are copied. A double
				// quote closes the run at the first other character, and index-- steps back so the
				// main loop's increment lands on that character.
				while (true)
				{
					index++;
					if (index >= length)
					{
						builder.Append('"');
						break;
					}
					if (pattern[index] == '\'')
					{
						builder.Append('\'');
					}
					else if (pattern[index] == '\\')
					{
						builder.Append(pattern[index + 1]);
						index++;
					}
					else
					{
						builder.Append('"');
						index--;
						break;
					}
				}
				break;
			case '[':
			{
				StringBuilder bracketBuilder = new StringBuilder();
				bool isCurrency = false;
				bool isLocale = false;
				index++;
				// In "[$€-409]", '$' switches to currency mode and '€' goes into the output. '-'
				// switches to locale mode, and "409" goes into localeBuilder. The '-' itself is
				// kept out of both. The closing ']' is consumed by the loop-bottom increment.
				while (index < length && pattern[index] != ']')
				{
					char current = pattern[index];
					if (current == '-')
					{
						isLocale = true;
					}
					else if (current == '$' && !isCurrency)
					{
						isLocale = false;
						isCurrency = true;
					}
					else if (isLocale)
					{
						localeBuilder.Append(current);
					}
					else if (isCurrency)
					{
						builder.Append(current);
					}
					bracketBuilder.Append(current);
					index++;
				}
				// Only a bracket with neither '$' nor '-' is checked for a color name.
				if (!isCurrency && !isLocale)
				{
					string bracketText = bracketBuilder.ToString();
					string colorPattern = HeaderClickEventHandler.b("", 15);
					Match match = Regex.Match(bracketText, colorPattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
					if (match.Success)
					{
						string colorName = match.Value;
						color = Color.FromName(colorName);
					}
				}
				break;
			}
			case '\\':
				// The backslash is kept before most characters but dropped before a space, an
				// apostrophe, '-' or '/'. The escaped character is then handled by the next
				// iteration. A trailing backslash is dropped.
				if (index + 1 < length)
				{
					char next = pattern[index + 1];
					if (next != ' ' && next != '\'' && next != '-' && next != '/')
					{
						builder.Append(c);
					}
				}
				break;
			case '_':
				// The underscore and the one character after it are both skipped. An underscore at
				// the very end drops only itself.
				if (index != length - 1)
				{
					index++;
				}
				break;
			case '@':
				numberPatternType = Utility.NumberPatternType.Text;
				builder.Append(c);
				break;
			case 'a':
			case 'A':
			{
				int count = 0;
				// When at least three characters remain, count starts at 1 for this letter and
				// adds every later lowercase 'a' in the pattern, not only adjacent ones. For
				// "aaaa", count is 4, and index then jumps past the run.
				if (pattern.Length - index >= 3)
				{
					count = 1;
					for (int i = index + 1; i < pattern.Length; i++)
					{
						if (pattern[i] == 'a')
						{
							count++;
						}
					}
				}
				if (count >= 3)
				{
					numberPatternType = Utility.NumberPatternType.DateTime;
					if (count != 3)
					{
						builder.Append(HeaderClickEventHandler.b("", 15));
					}
					else
					{
						builder.Append(HeaderClickEventHandler.b("", 15));
					}
					index += count - 1;
				}
				else if (pattern.Length > index + 4 && pattern[index + 1] == 'M' && pattern[index + 2] == '/' && pattern[index + 3] == 'P' && pattern[index + 4] == 'M')
				{
					if (mode != (__nc904947baac6776d75bbf7a2)49)
					{
						builder.Append(HeaderClickEventHandler.b("", 15));
						builder.Replace('H', 'h');
						numberPatternType = Utility.NumberPatternType.DateTime;
					}
					else
					{
						numberPatternType = Utility.NumberPatternType.DateTime;
						if (!pattern.StartsWith(HeaderClickEventHandler.b("", 15)))
						{
							builder.Append(HeaderClickEventHandler.b("", 15));
							builder.Replace('H', 'h');
						}
					}
					index += 4;
				}
				else if (mode != (__nc904947baac6776d75bbf7a2)39)
				{
					builder.Append(c);
				}
				else
				{
					numberPatternType = Utility.NumberPatternType.DateTime;
					builder.Append('y');
				}
				break;
			}
			case 'd':
			case 'D':
				numberPatternType = Utility.NumberPatternType.DateTime;
				builder.Append('d');
				break;
			case 'e':
			case 'E':
				// An 'e' after '#', '.' or '0' is an exponent, written as 'E'. A following '+' is
				// skipped, so "0.00E+00" becomes "0.00E00". Elsewhere the letter is copied as it
				// is.
				if (index > 0)
				{
					char previous = pattern[index - 1];
					if (previous == '#' || previous == '.' || previous == '0')
					{
						numberPatternType = Utility.NumberPatternType.Scientific;
						builder.Append('E');
						if (index + 1 < length && pattern[index + 1] == '+')
						{
							index++;
						}
					}
					else
					{
						builder.Append(c);
					}
				}
				else
				{
					builder.Append(c);
				}
				break;
			case 'g':
			case 'G':
				if (mode != (__nc904947baac6776d75bbf7a2)39)
				{
					builder.Append(c);
					// OR-ing 0x20 folds an ASCII uppercase letter to lowercase before the
					// comparison.
					if (index + 6 < length && ((pattern[index + 1] | 0x20) == 'e' || (pattern[index + 2] | 0x20) == 'n' || (pattern[index + 3] | 0x20) == 'e' || (pattern[index + 4] | 0x20) == 'r' || (pattern[index + 5] | 0x20) == 'a' || (pattern[index + 6] | 0x20) == 'l'))
					{
						numberPatternType = Utility.NumberPatternType.Text;
						builder.Append(pattern, index + 1, 6);
					}
				}
				else
				{
					numberPatternType = Utility.NumberPatternType.DateTime;
					builder.Append('d');
				}
				break;
			case 'h':
			case 'H':
				numberPatternType = Utility.NumberPatternType.DateTime;
				// Only the first 'h' of a run emits 'H', unless a later 'h' is followed by ':'.
				// "hh:mm" yields "HH" (the second 'h' precedes ':'), while "hhh" yields "H".
				if (index == 0 || pattern[index - 1] != 'h' || (index < pattern.Length - 1 && pattern[index + 1] == ':'))
				{
					builder.Append('H');
				}
				break;
			case 'J':
				if (mode != (__nc904947baac6776d75bbf7a2)49)
				{
					builder.Append('J');
				}
				else
				{
					numberPatternType = Utility.NumberPatternType.DateTime;
					builder.Append('y');
				}
				break;
			case 'T':
				if (mode != (__nc904947baac6776d75bbf7a2)49)
				{
					builder.Append('T');
				}
				else
				{
					numberPatternType = Utility.NumberPatternType.DateTime;
					builder.Append('d');
				}
				break;
			case 'y':
			case 'Y':
				numberPatternType = Utility.NumberPatternType.DateTime;
				builder.Append('y');
				break;
			case 'm':
			case 'M':
			{
				numberPatternType = Utility.NumberPatternType.DateTime;
				// Only lowercase 'm' extends the run, so "MM" is handled as two separate runs.
				int end = index + 1;
				while (end < length && pattern[end] == 'm')
				{
					end++;
				}
				char monthChar;
				// The run is minutes when an 'h', 's' or ':' sits right before or right after it,
				// and months otherwise. "h:mm" gives "mm" and "mmm d" gives "MMM". The continue
				// skips the loop-bottom increment because index already points past the run.
				if ((index > 0 && IsTimeChar(pattern[index - 1])) || (end < length && IsTimeChar(pattern[end])))
				{
					monthChar = 'm';
				}
				else
				{
					monthChar = 'M';
				}
				builder.Append(monthChar, end - index);
				index = end;
				continue;
			}
			default:
				builder.Append(c);
				break;
			}
			index++;
		}
		// This constant is stripped from every translated pattern except fraction patterns.
		if (numberPatternType != Utility.NumberPatternType.Fraction)
		{
			builder.Replace(HeaderClickEventHandler.b("", 15), "");
		}
		string format = builder.ToString();
		string locale = localeBuilder.ToString();
		if (mode == (__nc904947baac6776d75bbf7a2)49 && locale == HeaderClickEventHandler.b("", 15))
		{
			format = format.Replace(HeaderClickEventHandler.b("", 15), HeaderClickEventHandler.b("", 15));
		}
		return new object[4] { format, numberPatternType, hasQuotedText, color };
	}

	/// <summary>
	/// Only lowercase 'h', 's' and ':' count here, so an uppercase 'H' or 'S' next to an 'm' does
	/// not make it minutes.
	/// </summary>
	internal static bool IsTimeChar(char value)
	{
		return value == 'h' || value == 's' || value == ':';
	}

	/// <summary>
	/// Text values are returned unchanged; the format and color are ignored.
	/// </summary>
	public static string Format(string value, string format, ref Color color)
	{
		return value;
	}

	/// <summary>
	/// The format is rewritten, then applied with the invariant culture, so month names and
	/// separators do not follow the thread culture. If ToString throws, the file-time number is
	/// shown instead. A null or empty format falls back to the default ToString under the current
	/// culture.
	/// </summary>
	public static string Format(DateTime value, string format, ref Color color)
	{
		string text;
		if (format != null)
		{
			if (format.Length != 0)
			{
				format = RemoveMarkers(format);
				format = ReplacePatterns(format);
				format = ConvertDateFormat(format);
				try
				{
					text = value.ToString(format, DateTimeFormatInfo.InvariantInfo);
				}
				catch
				{
					long fileTime = value.ToFileTime();
					text = fileTime.ToString();
				}
				return ExtractColor(text, ref color);
			}
		}
		return value.ToString();
	}

	internal static string RemoveMarkers(string format)
	{
		return format.Replace(HeaderClickEventHandler.b("", 3), "");
	}

	/// <summary>
	/// The format, including null, is returned unchanged when the guard constant is absent.
	/// Otherwise three regex substitutions run in order, and each one sees the output of the
	/// previous one.
	/// </summary>
	internal static string ReplacePatterns(string format)
	{
		if (format == null || format.IndexOf(HeaderClickEventHandler.b("", 3)) < 0)
		{
			return format;
		}
		string pattern = HeaderClickEventHandler.b("", 3);
		format = Regex.Replace(format, pattern, HeaderClickEventHandler.b("", 3));
		pattern = HeaderClickEventHandler.b("", 3);
		format = Regex.Replace(format, pattern, HeaderClickEventHandler.b("", 3));
		pattern = HeaderClickEventHandler.b("", 3);
		format = Regex.Replace(format, pattern, HeaderClickEventHandler.b("", 3));
		return format;
	}

	/// <summary>
	/// The first match supplies the color name after a regex rewrite. Every match of the pattern is
	/// then removed from the text. The color is set only when there is a match.
	/// </summary>
	internal static string ExtractColor(string text, ref Color color)
	{
		string pattern = HeaderClickEventHandler.b("", 1);
		Match match = Regex.Match(text, pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
		if (match.Success)
		{
			string colorName = match.Value;
			colorName = Regex.Replace(colorName, pattern, HeaderClickEventHandler.b("", 1), RegexOptions.IgnoreCase | RegexOptions.Compiled);
			color = Color.FromName(colorName);
			text = Regex.Replace(text, pattern, "", RegexOptions.IgnoreCase | RegexOptions.Compiled);
		}
		return text;
	}

	internal static string NormalizeText(string text)
	{
		string pattern = HeaderClickEventHandler.b("", 1);
		text = Regex.Replace(text, pattern, HeaderClickEventHandler.b("", 1), RegexOptions.IgnoreCase | RegexOptions.Compiled);
		pattern = HeaderClickEventHandler.b("", 1);
		text = Regex.Replace(text, pattern, HeaderClickEventHandler.b("", 1), RegexOptions.IgnoreCase | RegexOptions.Compiled);
		pattern = HeaderClickEventHandler.b("", 1);
		text = Regex.Replace(text, pattern, HeaderClickEventHandler.b("", 1), RegexOptions.IgnoreCase | RegexOptions.Compiled);
		return text;
	}

	internal static string RemovePattern(string text)
	{
		string pattern = HeaderClickEventHandler.b("", 6);
		text = Regex.Replace(text, pattern, "", RegexOptions.IgnoreCase | RegexOptions.Compiled);
		return text;
	}

	internal static string ApplyCurrencySymbol(string format)
	{
		// Only the six listed table entries, compared exactly, get the constant replaced by the
		// current culture's currency symbol, so their output depends on the thread culture.
		if (format == sprᥭ.ᜀ[5] || format == sprᥭ.ᜀ[42] || format == sprᥭ.ᜀ[8] || format == sprᥭ.ᜀ[44] || format == sprᥭ.ᜀ[7] || format == sprᥭ.ᜀ[6])
		{
			NumberFormatInfo numberFormatInfo = NumberFormatInfo.CurrentInfo;
			format = format.Replace(HeaderClickEventHandler.b("", 0), numberFormatInfo.CurrencySymbol);
		}
		return format;
	}

	internal static string ConvertDateFormat(string format)
	{
		// Whether an uppercase 'H' was present is recorded before everything is lowercased, so a
		// 24-hour pattern gets its 'H' back afterward.
		bool hasUpperHour = format.IndexOf('H') >= 0;
		format = format.ToLower();
		format = format.Replace(HeaderClickEventHandler.b("", 15), HeaderClickEventHandler.b("", 15));
		if (hasUpperHour)
		{
			format = format.Replace('h', 'H');
		}
		// After every 'm' becomes month 'M', the regex picks out the minute part. Every match is
		// replaced by the first match's text with its 'M' lowered back to 'm'.
		format = format.Replace('m', 'M');
		string pattern = HeaderClickEventHandler.b("", 15);
		Match match = Regex.Match(format, pattern, RegexOptions.Compiled);
		string minutes = "";
		if (match.Success)
		{
			minutes = match.Value;
			minutes = minutes.Replace('M', 'm');
		}
		format = Regex.Replace(format, pattern, minutes, RegexOptions.Compiled);
		if (format.ToUpper() == HeaderClickEventHandler.b("", 15))
		{
			format = HeaderClickEventHandler.b("", 15);
		}
		if (format.ToUpper() == HeaderClickEventHandler.b("", 15))
		{
			format = HeaderClickEventHandler.b("", 15);
		}
		format = format.Replace(HeaderClickEventHandler.b("", 15), "");
		return format;
	}

	internal static string FormatFraction(string format, double value)
	{
		string text = "";
		int maxDenominator;
		// Only two exact formats are handled, with denominators searched from 2 up to 9 or 99.
		if (format == HeaderClickEventHandler.b("", 1))
		{
			maxDenominator = 10;
		}
		else if (format == HeaderClickEventHandler.b("", 1))
		{
			maxDenominator = 100;
		}
		else
		{
			return text;
		}
		// The cast truncates toward zero, so -2.75 gives a whole part of -2 and a fraction of 0.75
		// once the absolute value is taken.
		int whole = (int)value;
		double fraction = value - whole;
		text = whole.ToString(HeaderClickEventHandler.b("", 1));
		fraction = Math.Abs(fraction);
		// double.Epsilon is the smallest positive double, so this test succeeds only for a
		// fraction of exactly zero, and only the whole part is shown.
		if (!(fraction >= double.Epsilon))
		{
			return text;
		}
		double bestError = 1.0;
		int bestDenominator = 2;
		// The error is the distance of fraction*denominator from the nearest integer. The strict <
		// keeps the smallest denominator on ties. For 2.75: d=2 gives 0.5, d=3 gives 0.25 and d=4
		// gives 0. The numerator is then (int)(0.75*4+0.5) = 3, giving a "3/4" part.
		for (int denominator = 2; denominator < maxDenominator; denominator++)
		{
			double error = fraction * denominator;
			error -= (int)error;
			if (!(error < 0.5))
			{
				error = 1.0 - error;
			}
			if (error < bestError)
			{
				bestError = error;
				bestDenominator = denominator;
			}
		}
		int numerator = (int)(fraction * bestDenominator + 0.5);
		if (value < 0.0)
		{
			// When the whole part is zero, its text carries no minus sign, so the negative case
			// builds its own prefix.
			if (whole != 0)
			{
				text = text + HeaderClickEventHandler.b("", 1) + numerator.ToString() + HeaderClickEventHandler.b("", 1) + bestDenominator.ToString();
			}
			else
			{
				text = HeaderClickEventHandler.b("", 1) + numerator.ToString() + HeaderClickEventHandler.b("", 1) + bestDenominator.ToString();
			}
		}
		else if (whole != 0)
		{
			text = text + HeaderClickEventHandler.b("", 1) + numerator.ToString() + HeaderClickEventHandler.b("", 1) + bestDenominator.ToString();
		}
		else
		{
			text = HeaderClickEventHandler.b("", 1) + numerator.ToString() + HeaderClickEventHandler.b("", 1) + bestDenominator.ToString();
		}
		return text;
	}

	/// <summary>
	/// The rules are as follows. Digits may appear anywhere. The culture decimal separator or '.'
	/// may appear once. A sign is allowed only as the first character. An uppercase 'E' must not be
	/// first, must be followed by a sign and at least one more character, and may appear once. The
	/// culture group separator may appear anywhere. Anything else fails. "1.5E+3" passes, while
	/// "1E3" and "1e+3" fail.
	/// </summary>
	internal static bool IsNumeric(string value)
	{
		if (value == null || value == "")
		{
			return false;
		}
		value = value.Trim();
		if (value.Length == 0)
		{
			return false;
		}
		int decimalCount = 0;
		int exponentSignCount = 0;
		char decimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
		for (int i = 0; i < value.Length; i++)
		{
			char current = value[i];
			if (current >= '0' && current <= '9')
			{
				continue;
			}
			if (current == decimalSeparator || current == '.')
			{
				decimalCount++;
				if (decimalCount > 1 || value.Length == 1)
				{
					return false;
				}
				continue;
			}
			if (current == '+' || current == '-')
			{
				if (i != 0 || value.Length == 1)
				{
					return false;
				}
				continue;
			}
			if (current == 'E')
			{
				if (value.Length == 1 || i == 0 || i > value.Length - 3)
				{
					return false;
				}
				if (value[i + 1] != '+' && value[i + 1] != '-')
				{
					return false;
				}
				exponentSignCount++;
				if (exponentSignCount > 1)
				{
					return false;
				}
				// This skips the exponent's sign so the first-character sign rule does not reject
				// it.
				i++;
				continue;
			}
			if (current != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
			{
				return false;
			}
		}
		return true;
	}

	internal static object ConvertValue(string value, string format)
	{
		// A format equal to this constant keeps the raw text; any other format is parsed.
		return (format != HeaderClickEventHandler.b("", 4)) ? ParseValue(value) : value;
	}

	internal static object ParseValue(string value)
	{
		// Each parser returns null to pass the text on. "true" becomes a bool before number
		// parsing is tried.
		return ParseBoolean(value) ?? ParseNumber(value) ?? ParseDate(value) ?? value;
	}

	private static object ParseBoolean(string value)
	{
		int length = value.Length;
		// The length check avoids lowercasing text that cannot match either of the boolean
		// constants.
		if (length == 4 || length == 5)
		{
			if (value.ToLower() == HeaderClickEventHandler.b("", 19))
			{
				return true;
			}
			if (value.ToLower() == HeaderClickEventHandler.b("", 19))
			{
				return false;
			}
		}
		return null;
	}

	internal static object ParseNumber(string value)
	{
		if (value == null || value == "")
		{
			return null;
		}
		int percentIndex = value.IndexOf('%');
		// A trailing percent sign followed only by whitespace divides by 100, so "50%" becomes
		// 0.5. A leading '%' is not handled this way.
		if (percentIndex > 0 && value.Substring(percentIndex + 1).Trim() == "")
		{
			value = value.Substring(0, percentIndex);
			if (!IsNumeric(value))
			{
				return null;
			}
			try
			{
				return double.Parse(value) / 100.0;
			}
			catch
			{
				return null;
			}
		}
		if (!IsNumeric(value))
		{
			return null;
		}
		try
		{
			// This uses double.Parse under the current culture; any parse exception yields null,
			// so the caller moves on to the date check.
			return double.Parse(value);
		}
		catch
		{
			return null;
		}
	}

	internal static object ParseDate(string value)
	{
		string pattern = HeaderClickEventHandler.b("", 4);
		// DateTime.Parse is tried only on text matching the regex, and any parse failure returns
		// null, so the original string is kept.
		if (Regex.IsMatch(value, pattern, RegexOptions.IgnoreCase))
		{
			try
			{
				return DateTime.Parse(value);
			}
			catch
			{
			}
		}
		return null;
	}
}
