/*
 * Formats a DateTime as text for a given field type and locale by choosing a per-locale pattern
 * and expanding the date and time tokens in it. The public Format looks up a DateFormatter2 in the
 * shared Formatters table and maps the field type to a pattern index through FieldTypeIndexes. It
 * falls back to a fixed default locale key when the locale is unknown or its pattern is empty. The
 * private static Format then reads optional calendar and locale prefixes, and the instance Format
 * scans the rest, grouping repeated token letters and passing each run to AppendToken, which
 * renders numbers through FormatNumber. Both tables are filled once in the static constructor
 * before any lookup.
 */
using System;
using System.Collections;
using System.Text;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class DateFormatter2
{
    private string name;
    /// <summary>
    /// Calendars for this locale; entry 0 is the default unless a 'c' prefix selects another one by
    /// name.
    /// </summary>
    private CalendarData[] calendars;
    /// <summary>
    /// Custom number renderer, passed to AppendToken only for a token run followed by a {…} format;
    /// otherwise NumberFormats is used.
    /// </summary>
    private IFieldFormatter formatter;
    /// <summary>
    /// Patterns indexed by the values stored in FieldTypeIndexes; an empty entry makes the public
    /// Format use the default locale's pattern at the same index.
    /// </summary>
    private string[] fieldFormats;
    /// <summary>
    /// Maps a locale key to a DateFormatter2, compared case-insensitively, and is filled by the
    /// builder calls in the static constructor.
    /// </summary>
    private static readonly IDictionary Formatters;
    private static readonly IDictionary FieldTypeIndexes;
    /// <summary>
    /// Numeric format strings indexed by digit count; AppendToken only passes 1 to 4, so entry 0 is
    /// never read through it.
    /// </summary>
    private static string[] NumberFormats;

    internal DateFormatter2(string name, CalendarData[] calendars, IFieldFormatter formatter, string[] fieldFormats)
    {
        this.name = name;
        this.calendars = calendars;
        this.fieldFormats = fieldFormats;
        this.formatter = formatter;
    }

    /// <summary>
    /// Renders one run of a repeated token letter into result, where count is the run length.
    /// Numeric runs go through FormatNumber with count as the digit index, and three or four M's or
    /// d's pick names from the calendar's arrays. A run length the token does not support, such as
    /// five d's, leaves the switch and throws FormatException whose message ends with the run
    /// itself, e.g. "ddddd". A letter outside the switch returns without output.
    /// </summary>
    private void AppendToken(string numberFormat, StringBuilder result, char token, int count, DateTime date, CalendarData calendar, IFieldFormatter fieldFormatter)
    {
        switch (token)
        {
            case 'G':
                switch (count)
                {
                    case 3:
                        result.Append(calendar.ShortDayPatterns[calendar.Calendar.GetMonth(date) - 1]);
                        return;
                    case 4:
                        result.Append(calendar.DayPatterns[calendar.Calendar.GetMonth(date) - 1]);
                        return;
                }
                break;
            case 'H':
                switch (count)
                {
                    case 1:
                        result.Append(FormatNumber(fieldFormatter, numberFormat, 1, calendar.Calendar.GetHour(date)));
                        return;
                    case 2:
                        result.Append(FormatNumber(fieldFormatter, numberFormat, 2, calendar.Calendar.GetHour(date)));
                        return;
                }
                break;
            case 'M':
                switch (count)
                {
                    case 1:
                        result.Append(FormatNumber(fieldFormatter, numberFormat, 1, calendar.Calendar.GetMonth(date)));
                        return;
                    case 2:
                        result.Append(FormatNumber(fieldFormatter, numberFormat, 2, calendar.Calendar.GetMonth(date)));
                        return;
                    case 3:
                        // GetMonth is one-based, so March (3) reads element 2 of the zero-based
                        // name arrays.
                        result.Append(calendar.AbbreviatedMonthPatterns[calendar.Calendar.GetMonth(date) - 1]);
                        return;
                    case 4:
                        result.Append(calendar.MonthPatterns[calendar.Calendar.GetMonth(date) - 1]);
                        return;
                }
                break;
            case 'd':
                switch (count)
                {
                    case 1:
                        result.Append(FormatNumber(fieldFormatter, numberFormat, 1, calendar.Calendar.GetDayOfMonth(date)));
                        return;
                    case 2:
                        result.Append(FormatNumber(fieldFormatter, numberFormat, 2, calendar.Calendar.GetDayOfMonth(date)));
                        return;
                    case 3:
                        // DayOfWeek casts to 0 for Sunday through 6 for Saturday, which is the
                        // index into the day arrays.
                        result.Append(calendar.ShortPatterns[(int)calendar.Calendar.GetDayOfWeek(date)]);
                        return;
                    case 4:
                        result.Append(calendar.LongPatterns[(int)calendar.Calendar.GetDayOfWeek(date)]);
                        return;
                }
                break;
            case 'h':
                // 12-hour clock: hour 0 becomes 12 and hour 13 becomes 1, so the value passed on
                // always lies between 1 and 12.
                int hour12 = calendar.Calendar.GetHour(date) % 12;
                if (hour12 == 0)
                    hour12 = 12;
                switch (count)
                {
                    case 1:
                        result.Append(FormatNumber(fieldFormatter, numberFormat, 1, hour12));
                        return;
                    case 2:
                        result.Append(FormatNumber(fieldFormatter, numberFormat, 2, hour12));
                        return;
                }
                break;
            case 'm':
                switch (count)
                {
                    case 1:
                        result.Append(FormatNumber(fieldFormatter, numberFormat, 1, calendar.Calendar.GetMinute(date)));
                        return;
                    case 2:
                        result.Append(FormatNumber(fieldFormatter, numberFormat, 2, calendar.Calendar.GetMinute(date)));
                        return;
                }
                break;
            case 's':
                switch (count)
                {
                    case 1:
                        result.Append(FormatNumber(fieldFormatter, numberFormat, 1, calendar.Calendar.GetSecond(date)));
                        return;
                    case 2:
                        result.Append(FormatNumber(fieldFormatter, numberFormat, 2, calendar.Calendar.GetSecond(date)));
                        return;
                }
                break;
            case 't':
                if (count == 2)
                {
                    // "tt" is the only supported form; hours 0 to 11 take element 0 and hours 12
                    // to 23 take element 1.
                    int hour = calendar.Calendar.GetHour(date);
                    result.Append(calendar.EraPatterns[hour < 12 ? 0 : 1]);
                    return;
                }
                break;
            case 'y':
                switch (count)
                {
                    case 1:
                        // Shorter year runs keep only the low digits: for 2024, "y" passes 4, "yy"
                        // passes 24 and "yyy" passes 24 (2024 % 1000), while "yyyy" passes the
                        // full year.
                        result.Append(FormatNumber(fieldFormatter, numberFormat, 1, calendar.Calendar.GetYear(date) % 10));
                        return;
                    case 2:
                        result.Append(FormatNumber(fieldFormatter, numberFormat, 2, calendar.Calendar.GetYear(date) % 100));
                        return;
                    case 3:
                        result.Append(FormatNumber(fieldFormatter, numberFormat, 3, calendar.Calendar.GetYear(date) % 1000));
                        return;
                    case 4:
                        result.Append(FormatNumber(fieldFormatter, numberFormat, 4, calendar.Calendar.GetYear(date)));
                        return;
                }
                break;
            default:
                return;
        }
        throw new FormatException(TextLineFormatCollection.b("", 1) + new string(token, count));
    }

    /// <summary>
    /// digits selects a NumberFormats entry only when no formatter is attached; with a formatter
    /// the digit count is ignored, and numberFormat (null for an empty "{}") is passed to it with
    /// the value.
    /// </summary>
    private string FormatNumber(IFieldFormatter fieldFormatter, string numberFormat, int digits, int value)
    {
        if (fieldFormatter == null)
            return value.ToString(NumberFormats[digits]);
        return fieldFormatter.__n5feceb66ffc86f38d952786c(numberFormat, value);
    }

    /// <summary>
    /// Scans pattern from index, keeping the current token letter and its run length, and emits the
    /// run once a different character arrives. Text between single quotes is copied unchanged, a
    /// backslash makes the next character literal, and any other non-token character is copied.
    /// Example: "dd/MM" gives a run of two d's, a literal '/', and a run of two M's that is flushed
    /// after the loop.
    /// </summary>
    private string Format(CalendarData calendar, string pattern, int index, DateTime date)
    {
        int count = 0;
        bool inQuote = false;
        // int.MinValue can never equal a char, so the first token letter always starts a new run.
        int current = int.MinValue;
        StringBuilder result = new StringBuilder();
        bool escaped = false;

        while (index < pattern.Length)
        {
            char ch = pattern[index++];
            // Inside quotes even backslashes and token letters are literal; only a closing quote
            // gets past this check.
            if (ch != '\'' && inQuote)
            {
                result.Append(ch);
                continue;
            }

            // The pending run is emitted before ch itself is handled, so a quote or backslash
            // right after a token still flushes that token first.
            if (ch != current && count > 0)
            {
                IFieldFormatter fieldFormatter = null;
                string numberFormat = null;
                // A brace right after a run attaches the text up to '}' as that run's number
                // format and routes it through the instance formatter. The brace text is consumed
                // and the following character takes the place of ch, or '\0' at the end of the
                // pattern. Example: "yyyy{F}-" formats the year with "F" and then copies '-'. A
                // brace with no pending run is copied as plain text.
                if (ch == '{')
                {
                    int start = index;
                    while (index < pattern.Length && pattern[index] != '}')
                        index++;
                    if (start < index)
                        numberFormat = pattern.Substring(start, index - start);
                    fieldFormatter = formatter;
                    index++;
                    ch = index < pattern.Length ? pattern[index++] : '\0';
                }
                AppendToken(numberFormat, result, (char)current, count, date, calendar, fieldFormatter);
                count = 0;
            }

            // After a backslash count is 0 and the escaped character is copied; current is kept,
            // so the same token letter right after it starts a new run of one.
            if (escaped)
            {
                result.Append(ch);
                escaped = false;
                continue;
            }

            switch (ch)
            {
                case 'G':
                case 'H':
                case 'M':
                case 'd':
                case 'h':
                case 'm':
                case 's':
                case 't':
                case 'y':
                    if (ch != current)
                    {
                        current = ch;
                        count = 1;
                    }
                    else
                    {
                        count++;
                    }
                    break;
                case '\\':
                    escaped = true;
                    break;
                // '\0' is the filler set when a brace group ends the pattern, and it produces no
                // output.
                case '\0':
                    break;
                case '\'':
                    inQuote = !inQuote;
                    // Resetting the run means a letter after a quote always starts a new run, even
                    // if it matches the letter before the quote.
                    current = int.MinValue;
                    count = 0;
                    break;
                default:
                    result.Append(ch);
                    break;
            }
        }

        // A run still open here had no brace after it, so it is always formatted through
        // NumberFormats.
        if (count > 0)
            AppendToken(null, result, (char)current, count, date, calendar, null);
        return result.ToString();
    }

    /// <summary>
    /// Hashtable indexers return null for a missing key, so an unknown locale uses the default
    /// entry and an unknown field type uses index 0. An empty pattern at that index is replaced by
    /// the default locale's pattern at the same index before any prefixes are parsed.
    /// </summary>
    public static string Format(DateTime date, string locale, FieldType fieldType)
    {
        DateFormatter2 dateFormatter = (DateFormatter2)Formatters[locale];
        if (dateFormatter == null)
            dateFormatter = (DateFormatter2)Formatters[TextLineFormatCollection.b("", 18)];

        object fieldIndex = FieldTypeIndexes[fieldType.InternalString];
        int index = fieldIndex != null ? (int)fieldIndex : 0;
        string pattern = dateFormatter.fieldFormats[index];
        if (pattern == "")
        {
            dateFormatter = (DateFormatter2)Formatters[TextLineFormatCollection.b("", 18)];
            pattern = dateFormatter.fieldFormats[index];
        }
        return Format(dateFormatter, pattern, date);
    }

    /// <summary>
    /// Consumes leading directives of the form 'c' or 'l', a name and ';', then formats the
    /// remainder. "cName;" picks the calendar whose CalendarName matches, and the last match wins
    /// because the loop does not stop early. "lKey;" switches to the formatter stored under that
    /// locale key and to its first calendar, and an unknown key is ignored. Example: "cX;dd"
    /// selects calendar X and starts scanning at index 3.
    /// </summary>
    private static string Format(DateFormatter2 dateFormatter, string pattern, DateTime date)
    {
        CalendarData calendar = dateFormatter.calendars[0];
        int position = 0;
        while (position < pattern.Length && (pattern[position] == 'c' || pattern[position] == 'l'))
        {
            int end = pattern.IndexOf(';', position);
            // Without a closing ';' the prefix stays in place and is scanned as ordinary text from
            // this position.
            if (end < 0)
                break;

            // Directives apply left to right, so a 'c' after an 'l' searches the calendars of the
            // newly chosen locale.
            if (pattern[position] != 'l')
            {
                string calendarName = pattern.Substring(position + 1, end - position - 1);
                for (int i = 0; i < dateFormatter.calendars.Length; i++)
                {
                    if (dateFormatter.calendars[i].CalendarName == calendarName)
                        calendar = dateFormatter.calendars[i];
                }
            }
            else
            {
                object other = Formatters[pattern.Substring(position + 1, end - position - 1)];
                if (other != null)
                {
                    dateFormatter = (DateFormatter2)other;
                    calendar = dateFormatter.calendars[0];
                }
            }
            position = end + 1;
        }
        // The instance call uses the formatter chosen by the prefixes, so that formatter's own
        // renderer serves any {…} formats.
        return dateFormatter.Format(calendar, pattern, position, date);
    }

    /// <summary>
    /// Builds both tables with case-insensitive invariant-culture keys before any lookup can run.
    /// FieldTypeIndexes gets fourteen keys over indexes 0 to 12, two of which share index 0, and
    /// each builder call then adds locale entries to the same Formatters table.
    /// </summary>
    static DateFormatter2()
    {
        Formatters = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
        FieldTypeIndexes = new Hashtable(StringComparer.InvariantCultureIgnoreCase);

        string[] numberFormats = new string[5];
        numberFormats[0] = TextLineFormatCollection.b("", 1);
        numberFormats[1] = TextLineFormatCollection.b("", 1);
        numberFormats[2] = TextLineFormatCollection.b("", 1);
        numberFormats[3] = TextLineFormatCollection.b("", 1);
        numberFormats[4] = TextLineFormatCollection.b("", 1);
        NumberFormats = numberFormats;

        FieldTypeIndexes.Add(TextLineFormatCollection.b("", 1), 0);
        FieldTypeIndexes.Add(TextLineFormatCollection.b("", 1), 0);
        FieldTypeIndexes.Add(TextLineFormatCollection.b("", 1), 1);
        FieldTypeIndexes.Add(TextLineFormatCollection.b("", 1), 2);
        FieldTypeIndexes.Add(TextLineFormatCollection.b("", 1), 3);
        FieldTypeIndexes.Add(TextLineFormatCollection.b("", 1), 4);
        FieldTypeIndexes.Add(TextLineFormatCollection.b("", 1), 5);
        FieldTypeIndexes.Add(TextLineFormatCollection.b("", 1), 6);
        FieldTypeIndexes.Add(TextLineFormatCollection.b("", 1), 7);
        FieldTypeIndexes.Add(TextLineFormatCollection.b("", 1), 8);
        FieldTypeIndexes.Add(TextLineFormatCollection.b("", 1), 9);
        FieldTypeIndexes.Add(TextLineFormatCollection.b("", 1), 10);
        FieldTypeIndexes.Add(TextLineFormatCollection.b("", 1), 11);
        FieldTypeIndexes.Add(TextLineFormatCollection.b("", 1), 12);

        LookupTableBuilder.PopulateLookup(Formatters);
        FormatTableBuilder.PopulateFormats(Formatters);
        FormatRegistrar.RegisterEntries(Formatters);
        ResourceTableBuilder.PopulateTable(Formatters);
        TokenRegistrarFive.tux(Formatters);
        LocaleTableLoader.PopulateDictionary(Formatters);
        EntryLoader.LoadEntries(Formatters);
        LookupTableBuilder2.BuildTables(Formatters);
        SymbolTableBuilder.PopulateTable(Formatters);
        TokenRegistrarTen.bbpj(Formatters);
        EntryTableBuilder.PopulateEntries(Formatters);
        SmartArtLayoutRegistry.PopulateLayouts(Formatters);
        StyleCatalogBuilder.PopulateCatalog(Formatters);
        FormatDataTables.PopulateEntries(Formatters);
        TokenRegistrarFifteen.aqhx(Formatters);
        DefaultEntryRegistry.PopulateDefaults(Formatters);
        FormatRegistry.RegisterFormats(Formatters);
        FormatTableBuilder3.FillFormatTable(Formatters);
        LocaleTableBuilder.PopulateTable(Formatters);
        FunctionTable.Populate(Formatters);
        ResourceTableLoader.PopulateEntries(Formatters);
        TokenRegistrarTwentyTwo.tuy(Formatters);
        TokenRegistrarTwentyThree.scq(Formatters);
        FormatTableBuilder2.PopulateFormats(Formatters);
        FormatTableInitializer.PopulateFormats(Formatters);
        RuleTableBuilder.edp(Formatters);
    }
}
