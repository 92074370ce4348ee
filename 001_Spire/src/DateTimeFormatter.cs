/*
 * Turns a DateTime into text for a date or time field, using per-culture formatters held in a
 * static, case-insensitive table keyed by culture name. FormatDateTime picks the formatter and one
 * of its patterns by field type. Format then strips leading calendar or culture selector sections
 * from that pattern. FormatPattern walks the rest, gathering runs of repeated token letters and
 * handing each run to FormatPart. The static constructor fills the tables once, and the other
 * methods only read them.
 */
using System;
using System.Text;
using System.Collections;

using Spire.Presentation;

internal class DateTimeFormatter
{
	private string name;
	/// <summary>
	/// Calendars this culture can format with. Format uses element 0 unless a calendar section
	/// names another, so the array must not be empty.
	/// </summary>
	private CultureCalendarInfo[] calendars;
	private FieldFormatter fieldFormatter;
	/// <summary>
	/// Patterns indexed by the value FieldTypeIndexes gives for a field type. An empty entry makes
	/// FormatDateTime fall back to the "d" formatter's pattern at the same index.
	/// </summary>
	private string[] patterns;

	private static readonly IDictionary Formatters;
	/// <summary>
	/// Maps a field type's InternalString, ignoring case, to a pattern index; "false" and "0" both
	/// map to 0.
	/// </summary>
	private static readonly IDictionary FieldTypeIndexes;
	/// <summary>
	/// Numeric format strings indexed by digit count, so "D2" pads 7 to "07".
	/// </summary>
	private static string[] Formats;

	internal DateTimeFormatter(string name, CultureCalendarInfo[] calendars, FieldFormatter fieldFormatter, string[] patterns)
	{
		this.name = name;
		this.calendars = calendars;
		this.patterns = patterns;
		this.fieldFormatter = fieldFormatter;
	}

	private static FormatException InvalidPart(char ch, int count)
	{
		return new FormatException(Spire.Presentation.Collections.AnimationEffectCollection.b("", 17) + new string(ch, count));
	}

	/// <summary>
	/// Appends the text for one run of count copies of token letter ch, and throws the
	/// FormatException from InvalidPart for a count the letter does not accept. When formatter is
	/// null, numbers are zero-padded to the run length; otherwise the field formatter and argument
	/// decide the text.
	/// </summary>
	private void FormatPart(string argument, StringBuilder result, char ch, int count, DateTime date, CultureCalendarInfo culture, FieldFormatter formatter)
	{
		switch (ch)
		{
			case 'y':
				// Short year forms keep only the low digits: with "yy", 2024 gives "24" and 2005
				// gives "05".
				if (count == 1)
					result.Append(FormatInt(formatter, argument, 1, culture.Calendar.GetYear(date) % 10));
				else if (count == 2)
					result.Append(FormatInt(formatter, argument, 2, culture.Calendar.GetYear(date) % 100));
				else if (count == 3)
					result.Append(FormatInt(formatter, argument, 3, culture.Calendar.GetYear(date) % 1000));
				else if (count == 4)
					result.Append(FormatInt(formatter, argument, 4, culture.Calendar.GetYear(date)));
				else
					throw InvalidPart(ch, count);
				break;

			case 'M':
				if (count == 1)
					result.Append(FormatInt(formatter, argument, 1, culture.Calendar.GetMonth(date)));
				else if (count == 2)
					result.Append(FormatInt(formatter, argument, 2, culture.Calendar.GetMonth(date)));
				else if (count == 3)
					result.Append(culture.AbbreviatedDayNames[culture.Calendar.GetMonth(date) - 1]);
				else if (count == 4)
					result.Append(culture.DayNames[culture.Calendar.GetMonth(date) - 1]);
				else
					throw InvalidPart(ch, count);
				break;

			case 'G':
				if (count == 3)
					result.Append(culture.MonthGenitiveNames[culture.Calendar.GetMonth(date) - 1]);
				else if (count == 4)
					result.Append(culture.ShortestDayNames[culture.Calendar.GetMonth(date) - 1]);
				else
					throw InvalidPart(ch, count);
				break;

			case 'd':
				if (count == 1)
					result.Append(FormatInt(formatter, argument, 1, culture.Calendar.GetDayOfMonth(date)));
				else if (count == 2)
					result.Append(FormatInt(formatter, argument, 2, culture.Calendar.GetDayOfMonth(date)));
				else if (count == 3)
					result.Append(culture.AbbreviatedMonthNames[(int)culture.Calendar.GetDayOfWeek(date)]);
				else if (count == 4)
					result.Append(culture.MonthNames[(int)culture.Calendar.GetDayOfWeek(date)]);
				else
					throw InvalidPart(ch, count);
				break;

			case 'H':
				if (count == 1)
					result.Append(FormatInt(formatter, argument, 1, culture.Calendar.GetHour(date)));
				else if (count == 2)
					result.Append(FormatInt(formatter, argument, 2, culture.Calendar.GetHour(date)));
				else
					throw InvalidPart(ch, count);
				break;

			case 'h':
				// Twelve-hour clock: hour 0 becomes 12 and hour 13 becomes 1.
				int hour = culture.Calendar.GetHour(date) % 12;
				if (hour == 0)
					hour = 12;
				if (count == 1)
					result.Append(FormatInt(formatter, argument, 1, hour));
				else if (count == 2)
					result.Append(FormatInt(formatter, argument, 2, hour));
				else
					throw InvalidPart(ch, count);
				break;

			case 'm':
				if (count == 1)
					result.Append(FormatInt(formatter, argument, 1, culture.Calendar.GetMinute(date)));
				else if (count == 2)
					result.Append(FormatInt(formatter, argument, 2, culture.Calendar.GetMinute(date)));
				else
					throw InvalidPart(ch, count);
				break;

			case 's':
				if (count == 1)
					result.Append(FormatInt(formatter, argument, 1, culture.Calendar.GetSecond(date)));
				else if (count == 2)
					result.Append(FormatInt(formatter, argument, 2, culture.Calendar.GetSecond(date)));
				else
					throw InvalidPart(ch, count);
				break;

			case 't':
				if (count != 2)
					throw InvalidPart(ch, count);
				int fullHour = culture.Calendar.GetHour(date);
				result.Append(culture.EraNames[fullHour < 12 ? 0 : 1]);
				break;
		}
	}

	/// <summary>
	/// With no field formatter, value is padded to digits places through Formats; for example,
	/// digits 4 and value 7 give "0007". Otherwise the argument from a {...} suffix and the value
	/// go to the field formatter.
	/// </summary>
	private string FormatInt(FieldFormatter formatter, string argument, int digits, int value)
	{
		if (formatter == null)
			return value.ToString(Formats[digits]);
		return formatter.__n5feceb66ffc86f38d952786c(argument, value);
	}

	/// <summary>
	/// Scans format from pos, copying literal characters and counting repeats of the current token
	/// letter in previous and count. A run is flushed to FormatPart as soon as a different
	/// character arrives, before that character is handled, so "dd/MM" emits the day run when '/'
	/// is read.
	/// </summary>
	private string FormatPattern(CultureCalendarInfo culture, string format, int pos, DateTime date)
	{
		int count = 0;
		bool inQuotes = false;
		int previous = int.MinValue;
		StringBuilder result = new StringBuilder();
		bool escaped = false;
		while (pos < format.Length)
		{
			char ch = format[pos++];
			// Inside quotes, every character but the closing quote is copied as is, and no run is
			// counted.
			if (ch != '\'' && inQuotes)
			{
				result.Append(ch);
				continue;
			}

			if (ch != previous && count > 0)
			{
				FieldFormatter formatter = null;
				string argument = null;
				// A {...} right after a run supplies that run's argument and routes its number
				// through fieldFormatter. The braces are consumed and ch becomes the character
				// after '}', or '\0' at the end of the string, which the switch ignores. Empty
				// braces leave argument null.
				if (ch == '{')
				{
					int start = pos;
					while (pos < format.Length && format[pos] != '}')
						pos++;
					if (start < pos)
						argument = format.Substring(start, pos - start);
					formatter = fieldFormatter;
					pos++;
					ch = pos < format.Length ? format[pos++] : '\0';
				}
				FormatPart(argument, result, (char)previous, count, date, culture, formatter);
				count = 0;
			}

			// The character after a backslash is copied literally, even a token letter or a quote.
			if (escaped)
			{
				result.Append(ch);
				escaped = false;
				continue;
			}

			switch (ch)
			{
				case '\0':
					break;
				case '\'':
					inQuotes = !inQuotes;
					// Resetting previous keeps a letter after the quote from joining a run that
					// began before it.
					previous = int.MinValue;
					count = 0;
					break;
				case '\\':
					escaped = true;
					break;
				case 'G':
				case 'H':
				case 'M':
				case 'd':
				case 'h':
				case 'm':
				case 's':
				case 't':
				case 'y':
					if (ch != previous)
					{
						previous = ch;
						count = 1;
					}
					else
						count++;
					break;
				default:
					result.Append(ch);
					break;
			}
		}

		// Flushes a run that reaches the end of the pattern; such a run never gets a {...}
		// argument.
		if (count > 0)
			FormatPart(null, result, (char)previous, count, date, culture, null);
		return result.ToString();
	}

	/// <summary>
	/// Unknown cultures use the formatter stored under "d", and unknown field types use pattern
	/// index 0. The fallback pattern is read at the same index, so each formatter needs at least as
	/// many patterns as the largest index used.
	/// </summary>
	public static string FormatDateTime(DateTime date, string culture, FieldType fieldType)
	{
		DateTimeFormatter formatter = (DateTimeFormatter)Formatters[culture];
		if (formatter == null)
			formatter = (DateTimeFormatter)Formatters["d"];

		object index = FieldTypeIndexes[fieldType.InternalString];
		int i = index == null ? 0 : (int)index;
		string format = formatter.patterns[i];
		if (format == "")
		{
			formatter = (DateTimeFormatter)Formatters["d"];
			format = formatter.patterns[i];
		}
		return Format(formatter, format, date);
	}

	/// <summary>
	/// Leading sections of the form l&lt;name&gt;; or c&lt;name&gt;; are consumed before the
	/// pattern proper. An l section switches to the formatter registered under that name, if any,
	/// and resets to its first calendar. A c section selects the current formatter's calendar with
	/// that Name. A section with no closing ';' stops the scan and stays in the pattern.
	/// </summary>
	private static string Format(DateTimeFormatter formatter, string format, DateTime date)
	{
		CultureCalendarInfo calendar = formatter.calendars[0];
		int pos = 0;
		while (pos < format.Length && (format[pos] == 'c' || format[pos] == 'l'))
		{
			int end = format.IndexOf(';', pos);
			if (end < 0)
				break;

			if (format[pos] == 'l')
			{
				object other = Formatters[format.Substring(pos + 1, end - pos - 1)];
				if (other != null)
				{
					formatter = (DateTimeFormatter)other;
					calendar = formatter.calendars[0];
				}
			}
			else
			{
				string calendarName = format.Substring(pos + 1, end - pos - 1);
				for (int n = 0; n < formatter.calendars.Length; n++)
				{
					// There is no break, so if several calendars share the name, the last one
					// wins; an unmatched name keeps the current calendar.
					if (formatter.calendars[n].Name == calendarName)
						calendar = formatter.calendars[n];
				}
			}
			pos = end + 1;
		}
		return formatter.FormatPattern(calendar, format, pos, date);
	}

	static DateTimeFormatter()
	{
		// Both tables ignore case, so culture and field-type lookups are case-insensitive.
		Formatters = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
		FieldTypeIndexes = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
		Formats = new string[] { "d", "D1", "D2", "D3", "D4" };
		FieldTypeIndexes.Add("false", 0);
		FieldTypeIndexes.Add("0", 0);
		FieldTypeIndexes.Add("1", 1);
		FieldTypeIndexes.Add("2", 2);
		FieldTypeIndexes.Add("3", 3);
		FieldTypeIndexes.Add("4", 4);
		FieldTypeIndexes.Add("5", 5);
		FieldTypeIndexes.Add("6", 6);
		FieldTypeIndexes.Add("7", 7);
		FieldTypeIndexes.Add("8", 8);
		FieldTypeIndexes.Add("9", 9);
		FieldTypeIndexes.Add("10", 10);
		FieldTypeIndexes.Add("11", 11);
		FieldTypeIndexes.Add("12", 12);

		// Formatters starts empty here; each call below is handed the table, and FormatDateTime's
		// lookups, including the "d" fallback, find only what it holds afterwards.
		EraTokenTable.dee(Formatters);
		AnimationPresetTable.FillPresetTable(Formatters);
		EffectPresetTable.RegisterPresets(Formatters);
		EffectTableBuilder3.PopulateEffectTable(Formatters);
		SharedHelpers.ukw(Formatters);
		EffectTableBuilder.PopulateEffects(Formatters);
		AnimationEffectRegistrar.RegisterEffects(Formatters);
		DayTokenTable.qsv(Formatters);
		AnimationPresetRegistry.PopulatePresets(Formatters);
		CultureDataRegistry.RegisterCultures(Formatters);
		AnimationEffectRegistry.PopulateEffects(Formatters);
		CalendarTokenTable.lcz(Formatters);
		EffectPresetTable2.PopulateEffects(Formatters);
		EffectTableFactory.PopulateEffects(Formatters);
		PatternTokenTable.hjc(Formatters);
		TableBuilder.PopulateTables(Formatters);
		PresetTables.FillPresetDictionary(Formatters);
		EffectRegistry.PopulateEffects(Formatters);
		EffectTableBuilder2.PopulateTables(Formatters);
		AnimationEffectRegistry4.RegisterAnimationEffects(Formatters);
		AnimationEffectRegistry2.AddAnimationEffects(Formatters);
		DictionaryHelper.Apply(Formatters);
		OffsetTokenTable.tne(Formatters);
		SuffixTokenTable.scr(Formatters);
		PrefixTokenTable.qsw(Formatters);
		DefaultTokenTable.ppg(Formatters);
	}
}
