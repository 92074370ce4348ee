/// <summary>
/// Static helpers for spreadsheet cells: comparison and arithmetic wrappers over DateTime,
/// culture-aware date parsing, a test for date-format token letters, and building of quoted literal
/// text in a StringBuilder. The two quoting methods share state only through the builder's last
/// character. When it is a closing quote, they remove it, append inside that open literal, and put
/// a quote back, so consecutive calls extend one literal. TryParseDateArgs rewrites its argument
/// array in place, replacing the text with the parsed date and filling a missing format from the
/// culture.
/// </summary>
internal class SpreadsheetDateHelper {
	internal static bool IsOnOrAfter(System.DateTime left, System.DateTime right) {
		return left >= right;
	}
	internal static bool IsAfter(System.DateTime left, System.DateTime right) {
		return left > right;
	}
	internal static bool IsOnOrBefore(System.DateTime left, System.DateTime right) {
		return left <= right;
	}
	internal static bool IsBefore(System.DateTime left, System.DateTime right) {
		return left < right;
	}
	internal static System.TimeSpan Subtract(System.DateTime left, System.DateTime right) {
		return left - right;
	}
	internal static System.DateTime AddTime(System.DateTime date, System.TimeSpan span) {
		return date + span;
	}
	/// <summary>
	/// DateTime.Parse throws on null or unparsable text instead of returning a default.
	/// </summary>
	internal static System.DateTime ParseDate(string text, System.Globalization.CultureInfo culture) {
		return System.DateTime.Parse(text, culture);
	}
	internal static System.DateTime ParseDate2(string text, System.Globalization.CultureInfo culture) {
		return System.DateTime.Parse(text, culture);
	}
	internal static bool IsDateTime(object value) {
		return value is System.DateTime;
	}
	/// <summary>
	/// Any non-DateTime value, including null, yields DateTime.MinValue rather than throwing.
	/// </summary>
	internal static System.DateTime AsDateTime(object value) {
		if (value is System.DateTime) {
			return (System.DateTime)value;
		} else {
			return System.DateTime.MinValue;
		}
	}
	/// <summary>
	/// Returns index + 1 when the character at index is one of the listed format letters, otherwise
	/// index unchanged, so a caller can tell whether it advanced; end is not read. For example 'y'
	/// at 4 gives 5, and 'x' at 4 gives 4.
	/// </summary>
	internal static int FindTokenEnd(char[] chars, int index, int end) {
		char c = chars[index];
		if (c > 'h') {
			switch (c) {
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
		switch (c) {
			case 'G':
			case 'H':
			case 'M':
			case 'd':
			case 'f':
			case 'g':
			case 'h':
				return index + 1;
			default:
				return index;
		}
	}
	internal static string BlankCellText() {
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
	}
	internal static string BlankCellTextWithWidth(int column, short width) {
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
	}
	internal static string BlankRowText() {
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
	}
	internal static string BlankColumnText() {
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
	}
	/// <summary>
	/// A double quote is wrapped in single quotes, a single quote in double quotes, and any other
	/// character in single quotes. For example, a builder holding 'ab' given c becomes 'abc'.
	/// </summary>
	internal static void AppendQuotedChar(System.Text.StringBuilder builder, char value) {
		char last;
		if (value == '"') {
			if (builder.Length > 0) {
				last = builder[builder.Length - 1];
				if (last == '\'') {
					builder.Length = builder.Length - 1;
					builder.Append(value);
					builder.Append(last);
					return;
				}
			}
			builder.Append('\'');
			builder.Append(value);
			builder.Append('\'');
			return;
		}
		if (value == '\'') {
			if (builder.Length > 0) {
				last = builder[builder.Length - 1];
				if (last == '"') {
					builder.Length = builder.Length - 1;
					builder.Append(value);
					builder.Append(last);
					return;
				}
			}
			builder.Append('"');
			builder.Append(value);
			builder.Append('"');
			return;
		}
		if (builder.Length > 0) {
			last = builder[builder.Length - 1];
			if (last == '"' || last == '\'') {
				builder.Length = builder.Length - 1;
				builder.Append(value);
				builder.Append(last);
				return;
			}
		}
		builder.Append('\'');
		builder.Append(value);
		builder.Append('\'');
	}
	internal static void AppendQuotedSpan(System.Text.StringBuilder builder, char[] chars, int start, int end) {
		char quote;
		// Reopens a literal the builder already ends with; otherwise opens one with a quote
		// different from the first character, which requires start < end.
		if (builder.Length > 0 && (builder[builder.Length - 1] == '"' || builder[builder.Length - 1] == '\'')) {
			quote = builder[builder.Length - 1];
			builder.Length = builder.Length - 1;
		} else {
			quote = chars[start] == '\'' ? '"' : '\'';
			builder.Append(quote);
			builder.Append(chars[start]);
			start++;
		}
		while (start < end) {
			// Meeting the current quote character closes the literal and opens a double-quoted
			// one. For example, with quote ' and char ', the output is '"' so the apostrophe sits
			// inside double quotes.
			if (chars[start] == quote) {
				builder.Append(quote);
				quote = '"';
				builder.Append(quote);
			}
			builder.Append(chars[start]);
			start++;
		}
		builder.Append(quote);
	}
	/// <summary>
	/// Returns false on any exception, such as a non-string args[0] or an array shorter than two. A
	/// short array fails only after args[0] has already been replaced.
	/// </summary>
	internal static bool TryParseDateArgs(object[] args, System.Globalization.CultureInfo culture) {
		try {
			string text = (string)args[0];
			System.DateTime date = System.DateTime.Parse(text, culture);
			// Parsed dates before year 1900 are rejected and args is left untouched.
			if (date.Year < 1900) {
				return false;
			}
			args[0] = date;
			if (args[1] != null || culture == null) {
				return true;
			}
			// A space after the first character plus a colon selects short date, separator and
			// short time. A space alone selects the long date pattern, a colon alone the short
			// time pattern, and neither the short date pattern.
			if (text.IndexOf(' ') > 0) {
				if (text.IndexOf(':') > 0) {
					args[1] = culture.DateTimeFormat.ShortDatePattern + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + culture.DateTimeFormat.ShortTimePattern;
				} else {
					args[1] = culture.DateTimeFormat.LongDatePattern;
				}
			} else if (text.IndexOf(':') > 0) {
				args[1] = culture.DateTimeFormat.ShortTimePattern;
			} else {
				args[1] = culture.DateTimeFormat.ShortDatePattern;
			}
			return true;
		} catch {
			return false;
		}
	}
}
