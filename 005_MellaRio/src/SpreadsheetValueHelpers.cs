/// <summary>
/// Static helpers used when reading and writing spreadsheet cell values: thin wrappers over
/// DateTime comparison, arithmetic and culture-aware parsing, a value-to-date conversion, and
/// builders for format-code text. AppendQuotedValue and AppendEscapedValue share one convention on
/// the StringBuilder: a literal run is kept in quotes, and a trailing quote is treated as the
/// closing quote of the current run, so it is reopened rather than a new run being started.
/// TryParseDateArguments turns a date string in an argument array into a DateTime and, if no format
/// was given, picks a culture pattern from the text's shape. The format text getters take their
/// strings from RecordTableEnumerator.b by fixed index.
/// </summary>
internal class SpreadsheetValueHelpers
{
	internal static bool IsOnOrAfter(System.DateTime first, System.DateTime second)
	{
		return first >= second;
	}

	internal static bool IsAfter(System.DateTime first, System.DateTime second)
	{
		return first > second;
	}

	internal static bool IsOnOrBefore(System.DateTime first, System.DateTime second)
	{
		return first <= second;
	}

	internal static bool IsBefore(System.DateTime first, System.DateTime second)
	{
		return first < second;
	}

	internal static System.TimeSpan Subtract(System.DateTime first, System.DateTime second)
	{
		return first - second;
	}

	internal static System.DateTime AddInterval(System.DateTime date, System.TimeSpan interval)
	{
		return date + interval;
	}

	internal static System.DateTime ParseDate(string text, System.Globalization.CultureInfo culture)
	{
		return System.DateTime.Parse(text, culture);
	}

	internal static System.DateTime ParseDateInCulture(string text, System.Globalization.CultureInfo culture)
	{
		return System.DateTime.Parse(text, culture);
	}

	internal static bool IsDateTime(object value)
	{
		return value is System.DateTime;
	}

	/// <summary>
	/// A null or non-DateTime value yields DateTime.MinValue, so callers cannot tell it apart from
	/// a real MinValue.
	/// </summary>
	internal static System.DateTime ToDateTime(object value)
	{
		if (value is System.DateTime)
		{
			return (System.DateTime)value;
		}
		return System.DateTime.MinValue;
	}

	/// <summary>
	/// Returns index + 1 when the character is one of the listed date/time format letters,
	/// otherwise index unchanged, so a caller detects a non-token by equality; index must be inside
	/// chars.
	/// </summary>
	internal static int FindTokenEnd(char[] chars, int index, int length)
	{
		char c = chars[index];
		switch (c)
		{
		case 'G':
		case 'H':
		case 'M':
		case 'd':
		case 'f':
		case 'g':
		case 'h':
		case 'm':
		case 's':
		case 't':
		case 'y':
		case 'z':
			return index + 1;
		default:
			return index;
		}
	}

	internal static string GetDateFormatText()
	{
		int i = 19;
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", i);
	}

	internal static string GetNumericFormatText(int formatIndex, short formatId)
	{
		int i = 4;
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", i);
	}

	internal static string GetCurrencyFormatText()
	{
		int i = 8;
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", i);
	}

	internal static string GetPercentFormatText()
	{
		int i = 7;
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", i);
	}

	/// <summary>
	/// Consecutive literal characters merge into one quoted run: on "ab", 'x' gives "ab'x'", then
	/// 'y' removes the closing quote and gives "ab'xy'".
	/// </summary>
	internal static void AppendQuotedValue(System.Text.StringBuilder builder, char value)
	{
		// A double quote goes inside single quotes, being added before an open single-quoted run's
		// closing quote when the builder ends with one.
		if (value == '"')
		{
			if (builder.Length > 0 && builder[builder.Length - 1] == '\'')
			{
				char closing = builder[builder.Length - 1];
				builder.Length--;
				builder.Append(value);
				builder.Append(closing);
				return;
			}
			builder.Append('\'');
			builder.Append(value);
			builder.Append('\'');
			return;
		}
		if (value == '\'')
		{
			if (builder.Length > 0 && builder[builder.Length - 1] == '"')
			{
				char closing = builder[builder.Length - 1];
				builder.Length--;
				builder.Append(value);
				builder.Append(closing);
				return;
			}
			builder.Append('"');
			builder.Append(value);
			builder.Append('"');
			return;
		}
		if (builder.Length > 0)
		{
			char last = builder[builder.Length - 1];
			if (last == '"' || last == '\'')
			{
				builder.Length--;
				builder.Append(value);
				builder.Append(last);
				return;
			}
		}
		builder.Append('\'');
		builder.Append(value);
		builder.Append('\'');
	}

	internal static void AppendEscapedValue(System.Text.StringBuilder builder, char[] chars, int start, int end)
	{
		char quote;
		char last = builder.Length > 0 ? builder[builder.Length - 1] : '\0';
		if (builder.Length > 0 && (last == '"' || last == '\''))
		{
			quote = last;
			builder.Length--;
		}
		else
		{
			// A new run opens with the quote that differs from the first character, so that
			// character never forces a switch; this branch needs start < end.
			quote = chars[start] == '\'' ? '"' : '\'';
			builder.Append(quote);
			builder.Append(chars[start]);
			start++;
		}
		while (start < end)
		{
			// Hitting the current quote character closes the run and opens one with the other
			// quote, e.g. "a'b" on an empty builder becomes 'a'"'b".
			if (chars[start] == quote)
			{
				builder.Append(quote);
				quote = quote == '"' ? '\'' : '"';
				builder.Append(quote);
			}
			builder.Append(chars[start]);
			start++;
		}
		builder.Append(quote);
	}

	/// <summary>
	/// Any exception, such as a non-string first argument, a failed parse or fewer than two
	/// elements, returns false; with one element arguments[0] is already replaced.
	/// </summary>
	internal static bool TryParseDateArguments(object[] arguments, System.Globalization.CultureInfo culture)
	{
		int i = 13;
		try
		{
			string text = (string)arguments[0];
			System.DateTime dateTime = System.DateTime.Parse(text, culture);
			// Years before 1900 are rejected before the array is changed.
			if (dateTime.Year < 1900)
			{
				return false;
			}
			arguments[0] = dateTime;
			// An existing format in arguments[1] is kept; a null culture leaves no patterns to
			// choose from.
			if (arguments[1] != null || culture == null)
			{
				return true;
			}
			// IndexOf > 0 ignores a space or colon at position 0; "3/4/2020 10:15" has both and
			// gets short date, a separator string and short time.
			if (text.IndexOf(' ') > 0)
			{
				if (text.IndexOf(':') > 0)
				{
					arguments[1] = culture.DateTimeFormat.ShortDatePattern + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", i) + culture.DateTimeFormat.ShortTimePattern;
				}
				else
				{
					arguments[1] = culture.DateTimeFormat.LongDatePattern;
				}
			}
			else if (text.IndexOf(':') > 0)
			{
				arguments[1] = culture.DateTimeFormat.ShortTimePattern;
			}
			else
			{
				arguments[1] = culture.DateTimeFormat.ShortDatePattern;
			}
			return true;
		}
		catch
		{
			return false;
		}
	}
}
