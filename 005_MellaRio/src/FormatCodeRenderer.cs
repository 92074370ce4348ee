/*
 * Turns spreadsheet-style number and date format codes into .NET format strings and uses them to
 * render cell values as text. FormatObject is the entry point: a custom format on an Int32, Double
 * or DateTime goes to FormatNumberSections or FormatDateSections, and anything else goes to
 * FormatValue, which switches on a built-in format index. Number sections are translated and
 * classified by ParseFormatSection, then rendered by the branch that matches their kind: scaled
 * number, fraction, date or text. Date sections are rewritten by NormalizeDateFormat and formatted
 * with a DateTimeFormatInfo chosen from the CalendarSetting. The only shared state is a lazily
 * built Regex, which FormatScaledNumber uses to split a numeric format into its prefix, core and
 * suffix.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Stateless except for the cached regex, so every method can be called on its own; the helpers
/// near the top (UnwrapQuotes, SplitAtDelimiter, TrimTrailingQuote) are building blocks for the
/// parsing and rendering methods below them.
/// </summary>
internal class FormatCodeRenderer
{
	/// <summary>
	/// Table of font family names in a fixed order, exposed as a read-only static array.
	/// </summary>
	internal static readonly string[] FormatTokens = new string[]
	{
		"Times New Roman",
		"Arial",
		"Tahoma",
		"Courier New",
		"Symbol",
		"Wingdings",
		"Wingdings 2",
		"Marlett",
		"Arial Black",
		"Comic Sans MS",
		"Impact",
		"Verdana",
		"Geneva",
		"Georgia",
		"Helvetica",
		"Segoe UI",
		"Candara",
		"Corbel",
		"Cambria",
		"Constantia",
		"Calibri",
		"Franklin Gothic Medium",
		"Gabriola",
		"Haettenschweiler",
		"Segoe Print",
		"Segoe Script",
		"Refrence Sans Serif",
		"Webdings",
		"Playbill",
		"Microsoft YaHei",
		"System",
		"",
		""
	};

	/// <summary>
	/// Detects date/time tokens: runs of i/m followed by s or h, fractional seconds such as s.00,
	/// a/p markers, and month-name prefixes, each bounded by a non-word character or the string
	/// edge; MatchesPattern applies it case-insensitively.
	/// </summary>
	internal static readonly string DateTokenPattern = "(^|\\W)([im]+([ :\\\\]?([sh]+|M:ss))|s+\\.\\d+|[\\w\\s]*a+\\s*[/\\\\]s*p+|(s[ep]|o[ct]|nov|dec|jan|feb|ma[ry]|jun|jul|aug|apr)\\w*)($|\\W)";

	/// <summary>
	/// Built on first use by GetPattern and reused afterwards; it is not guarded by a lock.
	/// </summary>
	private static Regex patternRegex;

	[System.Runtime.CompilerServices.SpecialName]
	internal static Regex GetPattern()
	{
		// Lazy creation, so the Regex is compiled at most once per successful check; concurrent
		// first calls may each build one, and the last assignment wins.
		if (patternRegex == null)
		{
			patternRegex = new Regex("");
		}
		return patternRegex;
	}

	internal static bool MatchesPattern(string format)
	{
		// Quoted literals are removed first, so literal text such as "Jan" inside quotes cannot
		// make a plain number format look like a date.
		string input = UnwrapQuotes(format);
		return Regex.IsMatch(input, DateTokenPattern, RegexOptions.IgnoreCase);
	}

	/// <summary>
	/// Copies the format while dropping every double- or single-quoted section, quotes included,
	/// and keeps backslash escapes as two characters. An unclosed quote drops everything to the
	/// end. Example: 0.0 "kg" becomes 0.0 followed by a space.
	/// </summary>
	internal static string UnwrapQuotes(string format)
	{
		int length = format.Length;
		StringBuilder stringBuilder = new StringBuilder(length);
		int i = 0;
		while (i < length)
		{
			char c = format[i];
			if (c == '"')
			{
				i++;
				while (i < length && format[i] != '"')
				{
					i++;
				}
			}
			else if (c == '\'')
			{
				i++;
				while (i < length && format[i] != '\'')
				{
					i++;
				}
			}
			else if (c == '\\')
			{
				// The escape and the escaped character are both kept, so a quote after a backslash
				// is not treated as the start of a literal.
				stringBuilder.Append(format[i++]);
				stringBuilder.Append(format[i]);
			}
			else
			{
				stringBuilder.Append(c);
			}
			// Shared step: after a quoted run this moves past the closing quote, and after an
			// escape it moves past the escaped character.
			i++;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Scans from the end for a run of delimiters that sits directly after a digit placeholder (#
	/// or 0), and returns { scale, format }. Each delimiter in such a run multiplies the scale by
	/// 1000 and is removed from the format. Example with ',': 0.0,, gives { 1000000, "0.0" }. If a
	/// # or 0 is met before any delimiter, the result is { 1, format } unchanged.
	/// </summary>
	internal static object[] SplitAtDelimiter(string format, char delimiter)
	{
		int length = format.Length;
		int scale = 1;
		int delimiterCount = 0;
		object[] result = new object[2];
		result[0] = scale;
		result[1] = format;
		int i = length - 1;
		while (i >= 0)
		{
			char c = format[i];
			// Quoted sections are skipped whole while walking backwards, so commas inside literals
			// never count as scaling.
			if (c == '"')
			{
				i--;
				while (i >= 0 && format[i] != '"')
				{
					i--;
				}
			}
			else if (c == '#' || c == '0')
			{
				// A placeholder found before any delimiter means there is no trailing scaling run.
				return result;
			}
			else if (c == '\'')
			{
				i--;
				while (i >= 0 && format[i] != '\'')
				{
					i--;
				}
			}
			else if (c == delimiter)
			{
				scale = 1000;
				delimiterCount = 1;
				i--;
				// Counts how many delimiters follow one another, working leftwards from the first
				// one found.
				while (i >= 0)
				{
					char previous = format[i];
					if (previous == '#' || previous == '0')
					{
						result[0] = scale;
						// Keeps the text up to and including the placeholder and cuts out exactly
						// delimiterCount characters after it.
						result[1] = format.Substring(0, i + 1) + format.Substring(i + delimiterCount + 1);
						return result;
					}
					if (previous != delimiter)
					{
						break;
					}
					scale *= 1000;
					delimiterCount++;
					i--;
				}
				// The run was preceded by some other character, so it is not scaling. The scan
				// resets and re-examines that character on the next pass, which is why there is no
				// decrement before continue.
				if (i >= 0)
				{
					scale = 1;
					delimiterCount = 0;
					continue;
				}
			}
			i--;
		}
		result[0] = scale;
		result[1] = format;
		return result;
	}

	internal static string PassThrough(string format)
	{
		return format;
	}

	/// <summary>
	/// Toggles a single quote at the end of the builder. A trailing quote is removed, which reopens
	/// the previous literal so adjacent literals merge; otherwise a quote is appended to open or
	/// close one. ParseFormatSection calls it in pairs around currency symbols and padding
	/// characters.
	/// </summary>
	internal static void TrimTrailingQuote(StringBuilder builder)
	{
		if (builder.Length > 0 && builder[builder.Length - 1] == '\'')
		{
			builder.Remove(builder.Length - 1, 1);
			return;
		}
		builder.Append('\'');
	}

	/// <summary>
	/// Translates one format section into a .NET custom format and returns { text, ValueKind3 kind,
	/// hasLiteral }. The kind starts as General; the first # or 0 makes it Number only while it is
	/// still General, and later tokens such as '/', '@', E or date letters overwrite it. Examples:
	/// 0.00 gives Number, # ?/? gives Fraction, yyyy-mm-dd gives DateTime. keepPadding controls
	/// whether the width character after '_' is emitted.
	/// </summary>
	internal static object[] ParseFormatSection(string format, CalendarSetting calendar, bool keepPadding)
	{
		ValueKind3 kind = ValueKind3.General;
		bool hasLiteral = false;
		int length = format.Length;
		StringBuilder stringBuilder = new StringBuilder(length);
		StringBuilder localeBuilder = new StringBuilder(length);
		int i = 0;
		while (i < length)
		{
			char c = format[i];
			switch (c)
			{
			// A double-quoted literal is copied with its quotes. If it is unclosed, the rest of
			// the format is copied and the loop ends.
			case '"':
				hasLiteral = true;
				stringBuilder.Append(format[i]);
				i++;
				while (i < length && format[i] != '"')
				{
					stringBuilder.Append(format[i]);
					i++;
				}
				if (i < length)
				{
					stringBuilder.Append(format[i]);
				}
				i++;
				break;
			case '#':
			case '0':
				if (kind == ValueKind3.General)
				{
					kind = ValueKind3.Number;
				}
				stringBuilder.Append(format[i]);
				i++;
				break;
			case '\'':
				hasLiteral = true;
				stringBuilder.Append("");
				i++;
				// Consumes a run of single-quote and backslash pairs. Each quote adds one quote,
				// and each backslash adds the character after it. The run is closed with a double
				// quote, and i steps back one so the shared i++ below lands on the first character
				// after the run.
				while (true)
				{
					if (i >= length)
					{
						stringBuilder.Append('"');
						break;
					}
					if (format[i] == '\'')
					{
						stringBuilder.Append('\'');
						i++;
					}
					else if (format[i] == '\\')
					{
						stringBuilder.Append(format[i + 1]);
						i += 2;
					}
					else
					{
						stringBuilder.Append('"');
						i--;
						break;
					}
				}
				i++;
				break;
			case '*':
				// Only the asterisk is dropped; the character after it is handled on the next pass
				// like any other.
				i++;
				break;
			case '/':
				// A slash counts as a fraction bar only next to a '?' digit placeholder; otherwise
				// it stays a plain separator, for example in dates.
				if (i + 1 < format.Length && format[i + 1] == '?')
				{
					kind = ValueKind3.Fraction;
				}
				else if (i > 0 && format[i - 1] == '?')
				{
					kind = ValueKind3.Fraction;
				}
				stringBuilder.Append(format[i]);
				i++;
				break;
			case '@':
				kind = ValueKind3.Text;
				stringBuilder.Append(format[i]);
				i++;
				break;
			case 'A':
			case 'a':
			{
				if (format.Length - i >= 3)
				{
					int count = 1;
					// Counts this character plus every later lowercase 'a' anywhere in the rest of
					// the section, not only the adjacent ones; three or more mark a day-name
					// token.
					for (int j = i + 1; j < format.Length; j++)
					{
						if (format[j] == 'a')
						{
							count++;
						}
					}
					if (count >= 3)
					{
						kind = ValueKind3.DateTime;
						if (count != 3)
						{
							stringBuilder.Append("");
						}
						else
						{
							stringBuilder.Append("");
						}
						// Skips past as many characters as were counted.
						i += count - 1;
						i++;
						break;
					}
				}
				// Recognises an A followed by M/PM. The H characters already emitted are rewritten
				// to h, so earlier hours switch to 12-hour form; hours that come later are not
				// affected.
				if (format.Length > i + 4 && format[i + 1] == 'M' && format[i + 2] == '/' && format[i + 3] == 'P' && format[i + 4] == 'M')
				{
					if (calendar != CalendarSetting.Germany)
					{
						stringBuilder.Append("");
						stringBuilder.Replace('H', 'h');
						kind = ValueKind3.DateTime;
					}
					else
					{
						kind = ValueKind3.DateTime;
						if (!format.StartsWith(""))
						{
							stringBuilder.Append("");
							stringBuilder.Replace('H', 'h');
						}
					}
					i += 4;
					i++;
					break;
				}
				// Under the Italy setting a lone 'a' is a year letter.
				if (calendar != CalendarSetting.Italy)
				{
					stringBuilder.Append(format[i]);
				}
				else
				{
					kind = ValueKind3.DateTime;
					stringBuilder.Append('y');
				}
				i++;
				break;
			}
			case 'D':
			case 'd':
				kind = ValueKind3.DateTime;
				stringBuilder.Append('d');
				i++;
				break;
			case 'E':
			case 'e':
				// E counts as an exponent only after a digit placeholder or decimal point, so an
				// 'e' in text stays literal. Any '+' after it is skipped.
				if (i > 0 && (format[i - 1] == '#' || format[i - 1] == '.' || format[i - 1] == '0'))
				{
					kind = ValueKind3.Scientific;
					stringBuilder.Append('E');
					if (i + 1 < length && format[i + 1] == '+')
					{
						i++;
					}
				}
				else
				{
					stringBuilder.Append(format[i]);
				}
				i++;
				break;
			case 'G':
			case 'g':
				// Under the Italy setting 'g' is a day letter; in every other calendar it is
				// copied unchanged.
				if (calendar == CalendarSetting.Italy)
				{
					kind = ValueKind3.DateTime;
					stringBuilder.Append('d');
				}
				else
				{
					stringBuilder.Append(format[i]);
					if (i + 6 < length && ((format[i + 1] | 32) == 'e' || (format[i + 2] | 32) == 'n' || (format[i + 3] | 32) == 'e' || (format[i + 4] | 32) == 'r' || (format[i + 5] | 32) == 'a' || (format[i + 6] | 32) == 'l'))
					{
						kind = ValueKind3.Text;
						stringBuilder.Append(format, i + 1, 6);
					}
				}
				i++;
				break;
			case 'H':
			case 'h':
				kind = ValueKind3.DateTime;
				// h becomes H (24-hour). A second h right after another h is emitted only when ':'
				// follows. Example: hh:mm gives HH:mm, while hh alone gives a single H.
				if (i == 0 || format[i - 1] != 'h')
				{
					stringBuilder.Append('H');
				}
				else if (i < format.Length - 1 && format[i + 1] == ':')
				{
					stringBuilder.Append('H');
				}
				i++;
				break;
			case 'J':
				// J and T are year and day letters only under the Germany setting; elsewhere they
				// are copied unchanged.
				if (calendar != CalendarSetting.Germany)
				{
					stringBuilder.Append('J');
				}
				else
				{
					kind = ValueKind3.DateTime;
					stringBuilder.Append('y');
				}
				i++;
				break;
			case 'T':
				if (calendar != CalendarSetting.Germany)
				{
					stringBuilder.Append('T');
				}
				else
				{
					kind = ValueKind3.DateTime;
					stringBuilder.Append('d');
				}
				i++;
				break;
			case 'M':
			case 'm':
			{
				kind = ValueKind3.DateTime;
				// The run covers the first letter plus any following lowercase m.
				int end = i + 1;
				while (end < length && format[end] == 'm')
				{
					end++;
				}
				// Minutes rather than month when the run touches h, s or ':'. Example: in h:mm the
				// preceding ':' gives mm, while in mm/dd the run becomes MM.
				bool minutes = (i > 0 && IsTimeUnitChar(format[i - 1])) || (end < length && IsTimeUnitChar(format[end]));
				stringBuilder.Append(minutes ? 'm' : 'M', end - i);
				i = end;
				break;
			}
			case 'Y':
			case 'y':
				kind = ValueKind3.DateTime;
				stringBuilder.Append('y');
				i++;
				break;
			case '[':
			{
				// Bracket contents are split in two. Characters after '-' go to localeBuilder, and
				// characters after the first '$' are the currency symbol, which is copied into the
				// output wrapped in quote toggles. Brackets with neither part, such as a colour
				// name, are dropped completely. Example: [$€-407] emits the euro sign as a literal
				// and collects 407 as locale text.
				bool inCurrency = false;
				bool inLocale = false;
				bool symbolOpened = false;
				i++;
				while (i < length && format[i] != ']')
				{
					if (format[i] == '-')
					{
						inLocale = true;
					}
					else if (format[i] == '$' && !inCurrency)
					{
						inLocale = false;
						inCurrency = true;
					}
					else if (inLocale)
					{
						localeBuilder.Append(format[i]);
					}
					else if (inCurrency)
					{
						if (!symbolOpened)
						{
							symbolOpened = true;
							TrimTrailingQuote(stringBuilder);
						}
						stringBuilder.Append(format[i]);
					}
					i++;
				}
				if (symbolOpened)
				{
					TrimTrailingQuote(stringBuilder);
					hasLiteral = true;
				}
				i++;
				break;
			}
			case '\\':
				// Before a quote, both characters are copied. Before '-', '/', a space or an en
				// dash, only the backslash is dropped and the character is copied on the next
				// pass. Any other escape keeps its backslash. A trailing backslash is discarded.
				if (i + 1 < length)
				{
					char next = format[i + 1];
					if (next == '\'')
					{
						stringBuilder.Append(format[i]);
						stringBuilder.Append(format[i + 1]);
						i++;
					}
					else if (next != '-' && next != '/' && next != ' ' && next != '\u2013')
					{
						stringBuilder.Append(format[i]);
					}
				}
				i++;
				break;
			case '_':
				// '_' reserves the width of the next character. That character is always consumed
				// and is emitted as a quoted literal only when keepPadding is set. A '_' at the
				// very end is simply skipped.
				if (i != length - 1)
				{
					if (keepPadding)
					{
						TrimTrailingQuote(stringBuilder);
						stringBuilder.Append(format[i + 1]);
						TrimTrailingQuote(stringBuilder);
					}
					i++;
				}
				i++;
				break;
			default:
				stringBuilder.Append(format[i]);
				i++;
				break;
			}
		}
		if (kind != ValueKind3.Fraction)
		{
			stringBuilder.Replace("", "");
		}
		string text = stringBuilder.ToString();
		string localeText = localeBuilder.ToString();
		if (calendar == CalendarSetting.Germany && localeText == "")
		{
			text = text.Replace("", "");
		}
		// Fixed three-slot layout read by FormatNumberSection: [0] the translated text, [1] the
		// kind, [2] whether any literal or currency text was seen.
		object[] array = new object[3];
		array[0] = text;
		array[1] = kind;
		array[2] = hasLiteral;
		return array;
	}

	/// <summary>
	/// Date-only version of ParseFormatSection: it makes the same letter translations but does not
	/// classify a kind. It also maps 'b' and the Thai character U+0E14 under the Thailand setting.
	/// hasDayName is set when a run of three or more 'a' characters is replaced, and
	/// FormatDateSection uses that flag to pick a culture for Korea.
	/// </summary>
	internal static string NormalizeDateFormat(string format, CalendarSetting calendar, out bool hasDayName)
	{
		int length = format.Length;
		StringBuilder stringBuilder = new StringBuilder(length);
		hasDayName = false;
		int i = 0;
		while (i < length)
		{
			char c = format[i];
			switch (c)
			{
			case '"':
				stringBuilder.Append(format[i]);
				i++;
				while (i < length && format[i] != '"')
				{
					stringBuilder.Append(format[i]);
					i++;
				}
				if (i < length)
				{
					stringBuilder.Append(format[i]);
				}
				i++;
				break;
			case '\'':
				stringBuilder.Append("");
				i++;
				while (true)
				{
					if (i >= length)
					{
						stringBuilder.Append('"');
						break;
					}
					if (format[i] == '\'')
					{
						stringBuilder.Append('\'');
						i++;
					}
					else if (format[i] == '\\')
					{
						stringBuilder.Append(format[i + 1]);
						i += 2;
					}
					else
					{
						stringBuilder.Append('"');
						i--;
						break;
					}
				}
				i++;
				break;
			case '*':
				i++;
				break;
			case 'A':
			case 'a':
			{
				if (format.Length - i >= 3)
				{
					int count = 1;
					for (int j = i + 1; j < format.Length; j++)
					{
						if (format[j] == 'a')
						{
							count++;
						}
					}
					if (count >= 3)
					{
						if (count != 3)
						{
							stringBuilder.Append("");
						}
						else
						{
							stringBuilder.Append("");
						}
						i += count - 1;
						hasDayName = true;
						i++;
						break;
					}
				}
				if (format.Length > i + 4 && format[i + 1] == 'M' && format[i + 2] == '/' && format[i + 3] == 'P' && format[i + 4] == 'M')
				{
					if (calendar != CalendarSetting.Germany)
					{
						stringBuilder.Append("");
						stringBuilder.Replace('H', 'h');
					}
					else if (!format.StartsWith(""))
					{
						stringBuilder.Append("");
						stringBuilder.Replace('H', 'h');
					}
					i += 4;
					i++;
					break;
				}
				if (calendar != CalendarSetting.Italy)
				{
					stringBuilder.Append(format[i]);
				}
				else
				{
					stringBuilder.Append('y');
				}
				i++;
				break;
			}
			case 'B':
			case 'b':
				if (calendar != CalendarSetting.Thailand)
				{
					stringBuilder.Append(format[i]);
				}
				else
				{
					stringBuilder.Append('y');
				}
				i++;
				break;
			case 'D':
			case 'd':
				stringBuilder.Append('d');
				i++;
				break;
			case 'G':
			case 'g':
				if (calendar != CalendarSetting.Italy)
				{
					stringBuilder.Append(format[i]);
				}
				else
				{
					stringBuilder.Append('d');
				}
				i++;
				break;
			case 'H':
			case 'h':
				if (i == 0 || format[i - 1] != 'h')
				{
					stringBuilder.Append('H');
				}
				else if (i < format.Length - 1 && format[i + 1] == ':')
				{
					stringBuilder.Append('H');
				}
				i++;
				break;
			case 'J':
				if (calendar != CalendarSetting.Germany)
				{
					stringBuilder.Append('J');
				}
				else
				{
					stringBuilder.Append('y');
				}
				i++;
				break;
			case 'T':
				if (calendar != CalendarSetting.Germany)
				{
					stringBuilder.Append('T');
				}
				else
				{
					stringBuilder.Append('d');
				}
				i++;
				break;
			case 'M':
			case 'm':
			{
				int end = i + 1;
				while (end < length && format[end] == 'm')
				{
					end++;
				}
				// Same month-or-minute rule as in ParseFormatSection: a run next to h, s or ':' is
				// minutes.
				bool minutes = (i > 0 && IsTimeUnitChar(format[i - 1])) || (end < length && IsTimeUnitChar(format[end]));
				stringBuilder.Append(minutes ? 'm' : 'M', end - i);
				i = end;
				break;
			}
			case 'Y':
			case 'y':
				stringBuilder.Append('y');
				i++;
				break;
			case '\u0E14':
				if (calendar != CalendarSetting.Thailand)
				{
					stringBuilder.Append(format[i]);
				}
				else
				{
					stringBuilder.Append('M');
				}
				i++;
				break;
			case '\\':
				// A backslash is dropped before a quote, '-' or '/'. This set differs from
				// ParseFormatSection, which keeps the pair before a quote and also drops the
				// backslash before a space or an en dash.
				if (i + 1 < length)
				{
					char next = format[i + 1];
					if (next != '\'' && next != '-' && next != '/')
					{
						stringBuilder.Append(format[i]);
					}
				}
				i++;
				break;
			case '_':
				// Padding is always discarded here, both '_' and its width character.
				if (i != length - 1)
				{
					i++;
				}
				i++;
				break;
			default:
				stringBuilder.Append(format[i]);
				i++;
				break;
			}
		}
		string text = stringBuilder.ToString();
		if (calendar == CalendarSetting.Germany && text.StartsWith(""))
		{
			text = text.Replace("", "");
		}
		return text;
	}

	/// <summary>
	/// Characters whose presence beside an m run makes it mean minutes.
	/// </summary>
	internal static bool IsTimeUnitChar(char c)
	{
		return c == 'h' || c == 's' || c == ':';
	}

	/// <summary>
	/// Renders a value through a built-in format index. Int32 and Double values are first widened
	/// into number, and other types leave it at 0. Negative branches format negated, the positive
	/// magnitude, and wrap it in their own markers. Date indexes turn numeric serials into a
	/// DateTime through DateConverter.avft using the date1904 flag. Indexes with no case return
	/// null.
	/// </summary>
	internal static string FormatValue(int formatIndex, string format, object value, TypeCode typeCode, bool date1904, CalendarSetting calendar, CultureInfo culture, bool displayMode)
	{
		string result = null;
		if (culture == null)
		{
			culture = CultureInfo.CurrentCulture;
		}
		double number = 0.0;
		int integer = 0;
		if (typeCode == TypeCode.Int32)
		{
			number = (int)value;
		}
		else if (typeCode == TypeCode.Double)
		{
			number = (double)value;
		}
		double negated = -number;
		switch (formatIndex)
		{
		case 0:
			if (typeCode == TypeCode.Int32)
			{
				integer = (int)value;
				result = integer.ToString();
			}
			else if (typeCode == TypeCode.Double)
			{
				number = (double)value;
				// For the general index, a non-empty custom format wins. Otherwise values above
				// 1E+11 use default ToString before any display-width logic runs.
				if (format != null && format != "")
				{
					result = FormatNumberSections(format, number, date1904, false);
				}
				else if (number > 1E+11)
				{
					return number.ToString();
				}
				else
				{
					if (displayMode)
					{
						double magnitude = Math.Abs(number);
						if (magnitude > 1.0)
						{
							// Counts whole-number digits minus one, plus one for a minus sign, and
							// gives the remaining budget of ten to decimals. Example: 1234.5678
							// gives digits 3 and decimals 7.
							int digits = (int)Math.Log10((double)(int)magnitude);
							if (number < 0.0)
							{
								digits++;
							}
							int decimals = 10 - digits;
							if (decimals > 0)
							{
								StringBuilder pattern = new StringBuilder(10);
								pattern.Append("");
								for (int i = 0; i < decimals; i++)
								{
									pattern.Append("");
								}
								return number.ToString(pattern.ToString());
							}
						}
					}
					result = number.ToString("");
				}
			}
			break;
		case 1:
			result = number.ToString("");
			break;
		case 2:
			result = number.ToString("");
			break;
		case 3:
			result = number.ToString("");
			break;
		case 4:
			result = number.ToString("");
			break;
		case 5:
		case 6:
			// Currency indexes defer to a custom format when one is supplied. Otherwise they
			// prepend the current culture's currency symbol, with a separate branch for zero and
			// negatives.
			if (format != null && format != "")
			{
				result = FormatNumberSections(format, number, date1904, displayMode);
			}
			else if (number > 0.0)
			{
				result = NumberFormatInfo.CurrentInfo.CurrencySymbol + number.ToString("");
			}
			else
			{
				result = "" + NumberFormatInfo.CurrentInfo.CurrencySymbol + negated.ToString("") + "";
			}
			break;
		case 7:
		case 8:
			if (format != null && format != "")
			{
				result = FormatNumberSections(format, number, date1904, displayMode);
			}
			else if (number > 0.0)
			{
				result = NumberFormatInfo.CurrentInfo.CurrencySymbol + number.ToString("");
			}
			else
			{
				result = "" + NumberFormatInfo.CurrentInfo.CurrencySymbol + negated.ToString("") + "";
			}
			break;
		case 9:
			result = number.ToString("");
			break;
		case 10:
			result = number.ToString("");
			break;
		case 11:
			if (typeCode == TypeCode.Int32)
			{
				integer = (int)value;
				result = FormatDouble((double)integer, "", "");
			}
			else if (typeCode == TypeCode.Double)
			{
				number = (double)value;
				result = FormatDouble(number, "", "");
			}
			break;
		case 12:
			if (typeCode == TypeCode.Int32)
			{
				integer = (int)value;
				result = integer.ToString("");
			}
			else if (typeCode == TypeCode.Double)
			{
				number = (double)value;
				result = FormatFraction("", number);
			}
			break;
		case 13:
			if (typeCode == TypeCode.Int32)
			{
				integer = (int)value;
				result = integer.ToString("");
			}
			else if (typeCode == TypeCode.Double)
			{
				number = (double)value;
				result = FormatFraction("", number);
			}
			break;
		case 14:
		case 15:
		case 16:
		case 17:
		case 18:
		case 19:
		case 20:
		case 21:
		case 22:
		case 27:
		case 28:
		case 29:
		case 30:
		case 31:
		case 32:
		case 33:
		case 34:
		case 35:
		case 36:
		case 45:
		case 46:
		case 47:
		case 50:
		case 51:
		case 52:
		case 53:
		case 54:
		case 55:
		case 56:
		case 57:
		case 58:
		{
			DateTime date;
			if (typeCode == TypeCode.Int32)
			{
				integer = (int)value;
				date = DateConverter.avft((double)integer, date1904);
			}
			else if (typeCode == TypeCode.Double)
			{
				number = (double)value;
				date = DateConverter.avft(number, date1904);
			}
			else
			{
				date = (DateTime)value;
			}
			// Some indexes return at once, and some of those choose the invariant culture or,
			// under the Germany setting, the caller's culture. The rest assign result and fall
			// through to the shared return.
			switch (formatIndex)
			{
			case 14:
				return date.ToString(NumberFormatter2.auba(14, (int)calendar));
			case 15:
				if (calendar != CalendarSetting.Germany)
				{
					return date.ToString("", CultureInfo.InvariantCulture);
				}
				return date.ToString("", culture);
			case 16:
				if (calendar != CalendarSetting.Germany)
				{
					return date.ToString("", CultureInfo.InvariantCulture);
				}
				return date.ToString("", culture);
			case 17:
				return date.ToString("", CultureInfo.InvariantCulture);
			case 18:
				if (calendar != CalendarSetting.Germany)
				{
					return date.ToString("", CultureInfo.InvariantCulture);
				}
				return date.ToString("", culture);
			case 19:
				return date.ToString("", CultureInfo.InvariantCulture);
			case 20:
				return date.ToString("", CultureInfo.InvariantCulture);
			case 21:
				return date.ToString("", CultureInfo.InvariantCulture);
			case 22:
				return date.ToString(NumberFormatter2.auba(22, (int)calendar));
			case 27:
			case 36:
			case 50:
			case 52:
			case 57:
				result = date.ToString("");
				break;
			case 28:
			case 29:
			case 51:
			case 53:
			case 54:
			case 58:
				result = date.ToString("");
				break;
			case 30:
				result = date.ToString("");
				break;
			case 31:
				result = date.ToString("");
				break;
			case 32:
				result = date.ToString("");
				break;
			case 33:
				result = date.ToString("");
				break;
			case 34:
			case 55:
				result = date.ToString("");
				break;
			case 35:
			case 56:
				result = date.ToString("");
				break;
			case 45:
				result = date.ToString("");
				break;
			case 46:
				// Elapsed hours: the DateTime is turned back into a serial and multiplied by 24
				// before truncation. Example: serial 1.5 gives 36, followed by the date's own
				// formatted part.
				number = DateConverter.avft(date, date1904);
				result = string.Concat((int)(number * 24.0), "", date.ToString(""));
				break;
			case 47:
				result = date.ToString("");
				break;
			}
			break;
		}
		case 23:
		case 24:
			if (number >= 0.0)
			{
				result = "" + number.ToString("");
			}
			else
			{
				result = "" + negated.ToString("") + "";
			}
			break;
		case 25:
		case 26:
			if (number >= 0.0)
			{
				result = "" + number.ToString("");
			}
			else
			{
				result = "" + negated.ToString("") + "";
			}
			break;
		case 37:
		case 38:
			result = number.ToString("");
			break;
		case 39:
		case 40:
			result = number.ToString("");
			break;
		case 41:
			// Accounting-style indexes use three branches: positive, negative (formatted from
			// negated), and exactly zero, which has its own text.
			if (number > 0.0)
			{
				result = number.ToString("");
			}
			else if (number != 0.0)
			{
				result = negated.ToString("");
			}
			else
			{
				result = "";
			}
			break;
		case 42:
			if (number > 0.0)
			{
				result = NumberFormatInfo.CurrentInfo.CurrencySymbol + "" + number.ToString("");
			}
			else if (number != 0.0)
			{
				result = NumberFormatInfo.CurrentInfo.CurrencySymbol + "" + negated.ToString("");
			}
			else
			{
				result = "";
			}
			break;
		case 43:
			if (number > 0.0)
			{
				result = number.ToString("");
			}
			else if (number != 0.0)
			{
				result = negated.ToString("");
			}
			else
			{
				result = "";
			}
			break;
		case 44:
			if (number > 0.0)
			{
				result = NumberFormatInfo.CurrentInfo.CurrencySymbol + "" + number.ToString("");
			}
			else if (number != 0.0)
			{
				result = NumberFormatInfo.CurrentInfo.CurrencySymbol + "" + negated.ToString("");
			}
			else
			{
				result = "";
			}
			break;
		case 48:
			if (typeCode == TypeCode.Int32)
			{
				integer = (int)value;
				result = FormatDouble((double)integer, "", "");
			}
			else if (typeCode == TypeCode.Double)
			{
				number = (double)value;
				result = FormatDouble(number, "", "");
			}
			break;
		case 49:
			if (typeCode == TypeCode.Int32)
			{
				integer = (int)value;
				result = integer.ToString();
			}
			else if (typeCode == TypeCode.Double)
			{
				number = (double)value;
				if (culture == null)
				{
					result = number.ToString();
				}
				else
				{
					result = number.ToString("", culture);
				}
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Only the first ';'-separated section is used for dates; any other sections are ignored.
	/// </summary>
	internal static string FormatDateSections(string format, DateTime date, CalendarSetting calendar, bool date1904)
	{
		string[] sections = format.Split(new char[]
		{
			';'
		});
		if (sections.Length == 1)
		{
			return FormatDateSection(format, date, calendar, date1904);
		}
		return FormatDateSection(sections[0], date, calendar, date1904);
	}

	/// <summary>
	/// Normalizes the section, then handles the marker-delimited span before falling back to a
	/// calendar-based DateTimeFormatInfo. Null or empty input gives an empty result.
	/// </summary>
	private static string FormatDateSection(string format, DateTime date, CalendarSetting calendar, bool date1904)
	{
		if (format == null || format == "")
		{
			return "";
		}
		bool hasDayName;
		format = NormalizeDateFormat(format, calendar, out hasDayName);
		if (format == "")
		{
			return date.ToString("");
		}
		int start = format.IndexOf("");
		if (start != -1)
		{
			int end = format.IndexOf("");
			if (end == -1)
			{
				return date.ToString();
			}
			// One h or H between the markers means elapsed hours. The text before and after is
			// formatted around the total hours since the serial origin. Example: serial 2.25 gives
			// 54.
			if (end - start == 2 && (format[start + 1] == 'h' || format[start + 1] == 'H'))
			{
				StringBuilder stringBuilder = new StringBuilder();
				if (start != 0)
				{
					stringBuilder.Append(date.ToString(format.Substring(0, start), DateTimeFormatInfo.InvariantInfo));
				}
				int hours = (int)(DateConverter.avft(date, date1904) * 24.0);
				stringBuilder.Append(hours.ToString(DateTimeFormatInfo.InvariantInfo));
				if (end != format.Length - 1)
				{
					stringBuilder.Append(date.ToString(format.Substring(end + 1), DateTimeFormatInfo.InvariantInfo));
				}
				return stringBuilder.ToString();
			}
			string bracketContent = format.Substring(start + 1, end - start - 1);
			// Any other marked span is cut out, and the remaining pattern is formatted with the
			// current culture.
			format = format.Remove(start, end - start + 1);
			if (bracketContent == "" && format == "")
			{
				return string.Concat(date.ToString("")[0], "", date.ToString(""));
			}
			return date.ToString(format, DateTimeFormatInfo.CurrentInfo);
		}
		DateTimeFormatInfo formatInfo;
		switch (calendar)
		{
		case CalendarSetting.Thailand:
			formatInfo = new CultureInfo("", false).DateTimeFormat;
			break;
		case CalendarSetting.Korea:
			// Korea uses the invariant format unless a day name was requested, because only then
			// does the culture-specific naming matter.
			if (!hasDayName)
			{
				formatInfo = DateTimeFormatInfo.InvariantInfo;
			}
			else
			{
				formatInfo = new CultureInfo("", false).DateTimeFormat;
			}
			break;
		case CalendarSetting.SaudiArabia:
			formatInfo = new CultureInfo("", false).DateTimeFormat;
			break;
		case CalendarSetting.Italy:
			formatInfo = new CultureInfo("", false).DateTimeFormat;
			break;
		case CalendarSetting.Germany:
			formatInfo = new CultureInfo("", false).DateTimeFormat;
			break;
		default:
			formatInfo = DateTimeFormatInfo.InvariantInfo;
			break;
		}
		return date.ToString(format, formatInfo);
	}

	/// <summary>
	/// NumberPrefixParser.yhm receives value by reference, so any change it makes to the value
	/// carries into the section that is formatted.
	/// </summary>
	internal static string FormatNumberSections(string format, double value, bool date1904, bool displayMode)
	{
		string prepared = NumberPrefixParser.yhm(ref value, format);
		return FormatNumberSection(prepared, value, date1904, displayMode);
	}

	private static string FormatNumberSection(string format, double value, bool date1904, bool displayMode)
	{
		if (format == null || format == "")
		{
			return "";
		}
		// Always parsed with the UnitedStates setting, so the calendar-specific letter mappings
		// never apply to number formats.
		object[] parsed = ParseFormatSection(format, CalendarSetting.UnitedStates, displayMode);
		format = (string)parsed[0];
		ValueKind3 kind = (ValueKind3)parsed[1];
		bool hasLiteral = (bool)parsed[2];
		switch (kind)
		{
		case ValueKind3.Text:
			// Text sections ignore the format and print the value's default string.
			return value.ToString();
		case ValueKind3.DateTime:
		{
			DateTime date = DateConverter.avft(value, date1904);
			return date.ToString(format);
		}
		case ValueKind3.Fraction:
			return FormatFraction(format, value);
		case ValueKind3.Scientific:
			return value.ToString(format);
		case ValueKind3.General:
			format = format.Replace("", null);
			format = format.Replace("", null);
			return format;
		default:
		{
			// Without literals the whole translated format goes to FormatScaledNumber at once.
			// With literals, the format is cut at double-quoted runs: the numeric pieces are
			// formatted separately and the literal text is copied verbatim.
			if (!hasLiteral)
			{
				return FormatScaledNumber(format, value, hasLiteral);
			}
			StringBuilder stringBuilder = new StringBuilder();
			int start = 0;
			int i = 0;
			while (i < format.Length)
			{
				if (format[i] == '"')
				{
					if (start < i)
					{
						stringBuilder.Append(FormatScaledNumber(format.Substring(start, i - start), value, hasLiteral));
					}
					i++;
					while (i < format.Length && format[i] != '"')
					{
						stringBuilder.Append(format[i]);
						i++;
					}
					if (i < format.Length)
					{
						start = i + 1;
					}
				}
				i++;
			}
			if (start < format.Length)
			{
				// For the final piece a negative value is formatted as its magnitude, and the
				// minus sign goes to the very front. Example: "USD "0.00 with -5 gives -USD 5.00.
				// Pieces before a literal are formatted with the signed value.
				if (value < 0.0)
				{
					stringBuilder.Insert(0, '-');
					stringBuilder.Append(FormatScaledNumber(format.Substring(start), -value, hasLiteral));
				}
				else
				{
					stringBuilder.Append(FormatScaledNumber(format.Substring(start), value, hasLiteral));
				}
			}
			return stringBuilder.ToString();
		}
		}
	}

	/// <summary>
	/// Applies thousands scaling from trailing commas before formatting. Example: 0.0,, divides
	/// 2,500,000 by 1,000,000 and gives 2.5. When the cached regex matches, groups 1 and 3 are kept
	/// as text around group 2, which is used as the numeric format.
	/// </summary>
	internal static string FormatScaledNumber(string format, double value, bool hasLiteral)
	{
		object[] split = SplitAtDelimiter(format, ',');
		int scale = (int)split[0];
		if (scale > 1)
		{
			value /= scale;
			format = (string)split[1];
		}
		format = PassThrough(format);
		Match match = GetPattern().Match(format);
		if (!match.Success)
		{
			return value.ToString(format);
		}
		return match.Groups[1].Value + value.ToString(match.Groups[2].Value) + match.Groups[3].Value;
	}

	/// <summary>
	/// Renders a value as an optional whole part and a fraction. Text before the first space
	/// formats the whole part, and the rest is the numerator/denominator pattern. Whole values
	/// return early with no fraction at all.
	/// </summary>
	private static string FormatFraction(string format, double value)
	{
		int spaceIndex = format.IndexOf(' ');
		string integerFormat = null;
		double integerPart = Math.Floor(value);
		// The fraction is taken before the format is split, so the denominator search always uses
		// only the part after the decimal point.
		double fraction = value - integerPart;
		if (spaceIndex != -1)
		{
			integerFormat = format.Substring(0, spaceIndex);
			format = format.Substring(spaceIndex + 1);
		}
		StringBuilder stringBuilder = new StringBuilder();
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
			stringBuilder.Append(integerPart.ToString(integerFormat));
			stringBuilder.Append(' ');
			// Only when there is a whole-number format is the value reduced to its fraction.
			// Without one, the numerator carries the whole amount: 1.75 with ?/? gives 7/4.
			value -= integerPart;
		}
		string[] parts = format.Split(new char[]
		{
			'/'
		});
		if (parts.Length == 1)
		{
			return stringBuilder.ToString();
		}
		int numerator = 0;
		int denominator = 2;
		if (parts[1].IndexOf('?') != -1)
		{
			// With '?' placeholders the denominator is searched from 2 up to 10^n-1, where n is
			// the length of the denominator pattern; ?? searches up to 99. The candidate whose
			// multiple lies nearest an integer wins, and on ties the first one is kept. Example:
			// 0.75 with ?/? settles on 4 and gives 3/4.
			int limit = (int)Math.Pow(10.0, (double)parts[1].Length);
			double bestError = 1.0;
			for (int candidate = 2; candidate < limit; candidate++)
			{
				double error = fraction * candidate;
				error -= (int)error;
				if (!(error < 0.5))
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
			if (numerator != 0)
			{
				stringBuilder.Append(numerator);
				stringBuilder.Append("");
				stringBuilder.Append(denominator);
				return stringBuilder.ToString();
			}
			return "";
		}
		// A fixed denominator is parsed from the pattern text, and the numerator is rounded to the
		// nearest integer.
		denominator = int.Parse(parts[1]);
		numerator = (int)(value * denominator + 0.5);
		// A fraction that rounds up to a whole carries into the integer part. Example: 2.97 with #
		// ?/8 gives numerator 8, so the result is 3.
		if (numerator == denominator)
		{
			double rounded = integerPart + 1.0;
			return rounded.ToString(integerFormat);
		}
		if (numerator != 0)
		{
			stringBuilder.Append(numerator);
			stringBuilder.Append("");
			stringBuilder.Append(parts[1]);
			return stringBuilder.ToString();
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// The value must be non-null, because its runtime type is read first. A non-empty custom
	/// format on Int32, Double or DateTime takes the custom paths; every other combination goes to
	/// the built-in index switch.
	/// </summary>
	internal static string FormatObject(int formatIndex, string format, object value, bool date1904, CalendarSetting calendar, CultureInfo culture, bool displayMode)
	{
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (format != null && format != "")
		{
			switch (typeCode)
			{
			case TypeCode.Int32:
				return FormatNumberSections(format, (double)(int)value, date1904, displayMode);
			case TypeCode.Double:
				return FormatNumberSections(format, (double)value, date1904, displayMode);
			case TypeCode.DateTime:
				return FormatDateSections(format, (DateTime)value, calendar, date1904);
			}
		}
		return FormatValue(formatIndex, format, value, typeCode, date1904, calendar, culture, displayMode);
	}

	internal static string FormatDouble(double value, string format, string unused)
	{
		return value.ToString(format);
	}
}
