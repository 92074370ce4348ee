/*
 * Turns a culture or a built-in format id into a set of culture-dependent helpers, and resolves
 * number and date format strings into formatter objects. SetCulture and SetCultureId work out the
 * language code and format id, then rebuild the date symbols and clear every lazily built piece:
 * the number formatter, date and time formatters, built-in format table, formatter cache and
 * default formatter. The getters rebuild each piece on demand for the new culture. Built-in ids
 * become format strings in BuildFormat and formatters in GetFormatterByName. The Resolve methods
 * apply those formatters to values with one shared EvalContext, and the Append helpers order date
 * parts by the culture's date system.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class LocaleFormatter
{

    /// <summary>
    /// Format id paired with cultureInfo; NormalText marks an instance that follows
    /// CultureInfo.CurrentCulture rather than a chosen culture, which SetCulture relies on when
    /// given null.
    /// </summary>
    private NumberFormatId languageType;

    /// <summary>
    /// Read and written through GetIsFrozen and SetIsFrozen, and carried over by CopyFrom.
    /// </summary>
    private bool isHiddenDay;

    /// <summary>
    /// Set and read through SetOwner and GetOwner; CopyFrom leaves it unchanged.
    /// </summary>
    private FormatOwner owner;

    /// <summary>
    /// Language code computed from the culture by CultureChecker.axli; BuildFormat tests it to
    /// choose between alternative format strings.
    /// </summary>
    private short language;

    private CultureInfo cultureInfo;

    /// <summary>
    /// Built lazily by GetNumberFormatter, and also used as the Owner of the ServiceOptions given
    /// to the date and time formatters.
    /// </summary>
    private NumberFormatter3 numberFormatter;

    private DateSymbols dateSymbols;

    /// <summary>
    /// Caches the result of GetDateFormatter.
    /// </summary>
    private DateFormatter2 dateParser;

    /// <summary>
    /// Caches the result of GetTimeFormatter.
    /// </summary>
    private DataSource2 dateFormatter;

    /// <summary>
    /// Built-in format strings indexed by id, 59 entries, filled on the first BuildFormat call and
    /// null again after any culture change.
    /// </summary>
    private String[] formats;

    /// <summary>
    /// Formatter cache keyed by format string, exposed by GetCache; it is only created when a
    /// lookup passes isDate as true.
    /// </summary>
    private Hashtable formatTable;

    /// <summary>
    /// The same EvalContext is handed to every Resolve call; culture changes do not replace it and
    /// CopyFrom does not copy it.
    /// </summary>
    private EvalContext valueManager = new EvalContext();

    /// <summary>
    /// Precision exposed by GetPrecision and SetPrecision, starting at 11.
    /// </summary>
    private int side = 11;

    /// <summary>
    /// Creates a new instance of LocaleFormatter for the current culture.
    /// </summary>
    public LocaleFormatter()
        : this((CultureInfo)null)
    {
    }

    /// <summary>
    /// Creates a new instance of LocaleFormatter for the given culture.
    /// </summary>
    public LocaleFormatter(CultureInfo info)
    {
        // A null culture is resolved by SetCulture to the current culture.
        SetCulture(info);
    }

    /// <summary>
    /// Creates a new instance of LocaleFormatter for the given format id.
    /// </summary>
    public LocaleFormatter(NumberFormatId language)
    {
        // NormalText goes through SetCulture(null) so the culture becomes
        // CultureInfo.CurrentCulture; any other id has its culture looked up by SetCultureId.
        if ( language != NumberFormatId.NormalText )
            SetCultureId(language);
        else
            SetCulture(null);
    }

    /// <summary>
    /// Copies the settings of another formatter.
    /// </summary>
    /// <param name="copy"></param>
    internal void CopyFrom(LocaleFormatter copy)
    {
        // The plain settings are taken from the other formatter, but owner and valueManager stay
        // those of this instance.
        this.isHiddenDay = copy.isHiddenDay;
        this.languageType = copy.languageType;
        this.cultureInfo = copy.cultureInfo;
        this.language = copy.language;
        this.dateSymbols = copy.dateSymbols;
        this.numberFormatter = copy.numberFormatter;
        this.side = copy.side;
        // Lazily built pieces are cleared instead of copied, so the getters rebuild them from this
        // instance's own settings.
        dateFormatter = null;
        dateParser = null;
        formats = null;
        formatTable = null;
        defaultFormatter = null;
    }

    private void createDependentClass()
    {
        // Date symbols are rebuilt at once, not lazily, because BuildFormat and the Append helpers
        // read dateSymbols directly with no null check.
        this.dateSymbols = new DateSymbols(this.cultureInfo);
        // Every other culture-dependent piece is cleared so the next getter call rebuilds it for
        // the new culture.
        this.numberFormatter = null;
        this.dateFormatter = null;
        this.dateParser = null;
        this.formats = null;
        this.formatTable = null;
        this.defaultFormatter = null;
    }

    /// <summary>
    /// Gets culture info of this LocaleFormatter.
    /// </summary>
    public CultureInfo GetCulture()
    {
        return this.cultureInfo;
    }

    /// <summary>
    /// Sets a new culture info of this LocaleFormatter.
    /// </summary>
    public void SetCulture(CultureInfo value)
    {
        if (value != null)
        {
            // Setting an equal culture returns early, so the cached formatters and format table
            // survive.
            if (value.Equals(this.cultureInfo))
                return;

            this.cultureInfo = value;
            // The language code is derived first because the format id is computed from it.
            this.language = CultureChecker.axli(value);
            this.languageType = CultureChecker.axlh(this.language);
            this.createDependentClass();
            return;
        }

        // With null, an instance that already follows the current culture is left alone, so its
        // captured CurrentCulture is not refreshed.
        if (this.cultureInfo != null && this.languageType == NumberFormatId.NormalText)
            return;

        this.cultureInfo = CultureInfo.CurrentCulture;
        this.languageType = NumberFormatId.NormalText;
        this.language = CultureChecker.axli(CultureInfo.CurrentCulture);
        this.createDependentClass();
    }

    /// <summary>
    /// Gets the format id of the LocaleFormatter.
    /// </summary>
    public NumberFormatId GetCultureId()
    {
        return this.languageType;
    }

    /// <summary>
    /// Sets the format id of the LocaleFormatter.
    /// </summary>
    /// <param name="type">Format id</param>
    public void SetCultureId(NumberFormatId type)
    {
        // Setting the same id again is a no-op and keeps the caches.
        if (this.languageType == type)
            return;

        this.languageType = type;

        if (type != NumberFormatId.NormalText)
        {
            // A specific id is mapped to its culture, and the language code is derived from the id
            // rather than from that culture.
            this.cultureInfo = CultureHelper.afzq(type);

            this.language = CultureChecker.axli(type);
        }
        else
        {
            // NormalText captures the current culture at this moment, matching what
            // SetCulture(null) does.
            this.cultureInfo = CultureInfo.CurrentCulture;
            this.language = CultureChecker.axli(this.cultureInfo);
        }

        this.createDependentClass();
    }

    public bool GetIsFrozen()
    {
        return isHiddenDay;
    }

    public void SetIsFrozen(bool value)
    {
        isHiddenDay = value;
    }

    internal FormatOwner GetOwner()
    {
        return owner;
    }

    internal void SetOwner(FormatOwner value)
    {
        owner = value;
    }

    /// <summary>
    /// Gets language code of the LocaleFormatter.
    /// </summary>
    internal short GetCultureCode()
    {
        return language;
    }

    internal DateSymbols GetDateSymbols()
    {
        return dateSymbols;
    }

    internal NumberFormatter3 GetNumberFormatter()
    {
        // Built on first use from the current culture and date symbols; createDependentClass and
        // CopyFrom clear it.
        if (numberFormatter == null)
            numberFormatter = new NumberFormatter3(cultureInfo, GetDateSymbols());
        return numberFormatter;
    }

    internal DateFormatter2 GetDateFormatter()
    {
        ServiceOptions constants;
        // Built once per culture; GetNumberFormatter runs first, so a missing number formatter is
        // created before being set as Owner.
        if (dateParser == null)
        {
            constants = new ServiceOptions();
            // The number formatter is cast to ICharReader, so this needs NumberFormatter3 to
            // implement that interface.
            constants.Owner = (ICharReader)GetNumberFormatter();
            constants.Culture = cultureInfo;
            dateParser = new DateFormatter2(constants.Culture, GetDateSymbols(), constants);
        }

        return dateParser;
    }

    internal DataSource2 GetTimeFormatter()
    {
        ServiceOptions constants;
        if (dateFormatter == null)
        {
            constants = new ServiceOptions();
            // Same setup as GetDateFormatter, but the result is a DataSource2 stored in
            // dateFormatter.
            constants.Owner = (ICharReader)GetNumberFormatter();
            constants.Culture = cultureInfo;
            dateFormatter = new DataSource2(constants.Culture, GetDateSymbols(), constants);
        }

        return dateFormatter;
    }

    /// <summary>
    /// Gets the format string of a built-in format id.
    /// </summary>
    /// <param name="arrayIndex">The index of the array.</param>
    /// <returns>The format string, or null when the id is out of range.</returns>
    internal String BuildFormat(int arrayIndex)
    {
        // Every string lookup in this method uses this key.
        int key = 19;

        // The table is built only once per culture; later calls just index into it.
        if (formats == null)
        {
            // The culture's CurrencySymbol is placed between two table strings, and this piece is
            // reused in ids 5 to 8, 42 and 44.
            String currency = RecordTableEnumerator.b("", key) + cultureInfo.NumberFormat.CurrencySymbol + RecordTableEnumerator.b("", key);
            StringBuilder builder = new StringBuilder(20);
            formats = new String[59];
            formats[0] = RecordTableEnumerator.b("", key);
            formats[1] = RecordTableEnumerator.b("", key);
            formats[2] = RecordTableEnumerator.b("", key);
            formats[3] = RecordTableEnumerator.b("", key);
            formats[4] = RecordTableEnumerator.b("", key);

            // Which branch runs depends on the language code; both fill the same slots, 5 to 8 and
            // 37 to 44.
            if (CultureChecker.axli((int)language))
            {
                builder.Length = 0;
                formats[5] = builder.Append(currency).Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).ToString();
                builder.Length = 0;
                formats[6] = builder.Append(currency).Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).ToString();
                builder.Length = 0;
                formats[7] = builder.Append(currency).Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).ToString();
                builder.Length = 0;
                formats[8] = builder.Append(currency).Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).ToString();
                formats[37] = RecordTableEnumerator.b("", key);
                formats[38] = RecordTableEnumerator.b("", key);
                formats[39] = RecordTableEnumerator.b("", key);
                formats[40] = RecordTableEnumerator.b("", key);
                formats[41] = RecordTableEnumerator.b("", key);
                builder.Length = 0;
                formats[42] = builder.Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).ToString();
                formats[43] = RecordTableEnumerator.b("", key);
                builder.Length = 0;
                formats[44] = builder.Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).ToString();
            }
            else
            {
                builder.Length = 0;
                formats[5] = builder.Append(currency).Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).ToString();
                builder.Length = 0;
                formats[6] = builder.Append(currency).Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).ToString();
                builder.Length = 0;
                formats[7] = builder.Append(currency).Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).ToString();
                builder.Length = 0;
                formats[8] = builder.Append(currency).Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).ToString();
                formats[37] = RecordTableEnumerator.b("", key);
                formats[38] = RecordTableEnumerator.b("", key);
                formats[39] = RecordTableEnumerator.b("", key);
                formats[40] = RecordTableEnumerator.b("", key);
                formats[41] = RecordTableEnumerator.b("", key);
                builder.Length = 0;
                formats[42] = builder.Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).ToString();
                formats[43] = RecordTableEnumerator.b("", key);
                builder.Length = 0;
                formats[44] = builder.Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).Append(currency).Append(RecordTableEnumerator.b("", key)).ToString();
            }

            formats[9] = RecordTableEnumerator.b("", key);
            formats[10] = RecordTableEnumerator.b("", key);
            formats[11] = RecordTableEnumerator.b("", key);
            formats[12] = RecordTableEnumerator.b("", key);
            formats[13] = RecordTableEnumerator.b("", key);
            builder.Length = 0;
            // Slot 14 is a date pattern laid out by AppendDateParts, with a table string as year
            // group, akkx as month group and akky as day group, ordered by the culture's date
            // system.
            formats[14] = AppendDateParts(RecordTableEnumerator.b("", key), dateSymbols.akkx(), dateSymbols.akky(), builder).ToString();

            // Slots 15 and 16 take one of two forms, depending on a language check against 7.
            if (CultureChecker.axli((short)7, language))
            {
                builder.Length = 0;
                formats[15] = builder.Append(dateSymbols.akky()).Append(RecordTableEnumerator.b("", key)).ToString();
                builder.Length = 0;
                formats[16] = builder.Append(dateSymbols.akky()).Append(RecordTableEnumerator.b("", key)).ToString();
            }
            else
            {
                builder.Length = 0;
                formats[15] = builder.Append(dateSymbols.akky()).Append(RecordTableEnumerator.b("", key)).ToString();
                builder.Length = 0;
                formats[16] = builder.Append(dateSymbols.akky()).Append(RecordTableEnumerator.b("", key)).ToString();
            }

            formats[17] = RecordTableEnumerator.b("", key);
            formats[18] = RecordTableEnumerator.b("", key);
            formats[19] = RecordTableEnumerator.b("", key);
            formats[20] = RecordTableEnumerator.b("", key);
            builder.Length = 0;
            // Slot 21 joins the three symbols akkz, akla and aklb with a table string between each
            // pair.
            formats[21] = builder.Append(dateSymbols.akkz()).Append(RecordTableEnumerator.b("", key)).Append(dateSymbols.akla()).Append(RecordTableEnumerator.b("", key)).Append(dateSymbols.aklb()).ToString();
            builder.Length = 0;
            // Slot 22 extends slot 14, so slot 14 must be filled first.
            formats[22] = builder.Append(formats[14]).Append(RecordTableEnumerator.b("", key)).ToString();
            formats[23] = RecordTableEnumerator.b("", key);
            // Ids 24 and 26 reuse the strings of ids 23 and 25.
            formats[24] = formats[23];
            formats[25] = RecordTableEnumerator.b("", key);
            formats[26] = formats[25];
            builder.Length = 0;
            // Slot 27 appends literal characters, some wrapped in double quotes, around the month
            // group akkx.
            formats[27] = builder.Append(RecordTableEnumerator.b("", key)).Append('年').Append('"').Append(dateSymbols.akkx()).Append('"').Append('月').Append('"').ToString();
            builder.Length = 0;
            // Slot 28 places the month group and the day group, each followed by a quoted literal
            // character.
            formats[28] = builder.Append(dateSymbols.akkx()).Append('"').Append('月').Append('"').Append(dateSymbols.akky()).Append('"').Append('日').Append('"').ToString();
            formats[29] = formats[28];
            builder.Length = 0;
            formats[30] = builder.Append(dateSymbols.akkx()).Append(dateSymbols.akku()).Append(dateSymbols.akky()).Append(dateSymbols.akku()).Append(RecordTableEnumerator.b("", key)).ToString();
            builder.Length = 0;
            // Slot 31 orders year, month and day parts with their suffixes by date system; it is
            // replaced again below when the language check against 17 succeeds.
            formats[31] = AppendDateTimeParts(RecordTableEnumerator.b("", key),
                                              RecordTableEnumerator.b("", key) + "年" + RecordTableEnumerator.b("", key),
                                              dateSymbols.akkx(),
                                              RecordTableEnumerator.b("", key) + "月" + RecordTableEnumerator.b("", key),
                                              dateSymbols.akky(),
                                              RecordTableEnumerator.b("", key) + "日" + RecordTableEnumerator.b("", key),
                                              builder).ToString();
            builder.Length = 0;
            // Slots 32 to 35 form a chain: 33 and 34 extend 32, and 35 extends 34, so they must be
            // built in this order.
            formats[32] = builder.Append(dateSymbols.akkz()).Append('"').Append('时').Append(RecordTableEnumerator.b("", key)).Append('分').Append('"').ToString();
            builder.Length = 0;
            formats[33] = builder.Append(formats[32]).Append(RecordTableEnumerator.b("", key)).Append('秒').Append('"').ToString();
            builder.Length = 0;
            // Slot 34 puts two AngleUnits values joined by '/' in front of slot 32.
            formats[34] = builder.Append(AngleUnits.mjg).Append('/').Append(AngleUnits.mjh).Append(formats[32]).ToString();
            builder.Length = 0;
            formats[35] = builder.Append(formats[34]).Append(RecordTableEnumerator.b("", key)).Append('秒').Append('"').ToString();
            // Many later ids reuse earlier slots instead of building new strings: 36, 50, 52 and
            // 57 reuse 27; 51, 53, 54 and 58 reuse 28; 55 reuses 34.
            formats[36] = formats[27];
            formats[45] = RecordTableEnumerator.b("", key);
            formats[46] = RecordTableEnumerator.b("", key);
            formats[47] = RecordTableEnumerator.b("", key);
            formats[48] = RecordTableEnumerator.b("", key);
            formats[49] = RecordTableEnumerator.b("", key);
            formats[50] = formats[27];
            formats[51] = formats[28];
            formats[52] = formats[27];
            formats[53] = formats[28];
            formats[54] = formats[28];
            formats[55] = formats[34];

            // Slot 56 takes one of three forms, depending on language checks against 17 and then
            // 18.
            if (CultureChecker.axli((short)17, language))
            {
                builder.Length = 0;
                formats[31] = builder.Append(RecordTableEnumerator.b("", key)).Append('年').Append(RecordTableEnumerator.b("", key)).Append('月').Append(RecordTableEnumerator.b("", key)).Append('日').ToString();
                builder.Length = 0;
                formats[56] = builder.Append(RecordTableEnumerator.b("", key)).Append('月').Append(RecordTableEnumerator.b("", key)).Append('日').Append('"').ToString();
            }
            else if (CultureChecker.axli((short)18, language))
            {
                builder.Length = 0;
                formats[56] = RecordTableEnumerator.b("", key);
            }
            else
            {
                // This fallback relies on slot 35 having already been filled above.
                formats[56] = formats[35];
            }

            formats[57] = formats[27];
            formats[58] = formats[28];
        }

        // A negative id, or one of 59 or more, gives null; GetFormatterById then falls back to the
        // default formatter.
        if (arrayIndex < 0 || arrayIndex >= formats.Length)
            return null;

        return formats[arrayIndex];
    }

    internal EvalContext GetStore()
    {
        return valueManager;
    }

    /// <summary>
    /// Formats a value with the built-in format of the given id.
    /// </summary>
    internal FormatResult ResolveValue(int id, Object value)
    {
        // Resolves the id to a formatter and formats the value with the shared EvalContext.
        return this.GetFormatterById(id).__n5feceb66ffc86f38d952786c(valueManager, value);
    }

    /// <summary>
    /// Formats a value with the given format string.
    /// </summary>
    internal FormatResult ResolveValueByName(string id, Object value, bool isDate)
    {
        return this.GetFormatterByName(id, isDate).__n5feceb66ffc86f38d952786c(valueManager, value);
    }

    internal FormatResult ResolveTypedValue(int id, TypeCode typeCode, Object value)
    {
        // Same as ResolveValue, but passes the caller's TypeCode on to the formatter.
        return GetFormatterById(id).__n5feceb66ffc86f38d952786c(valueManager, typeCode, value);
    }

    internal FormatResult ResolveTypedValueByName(string id, TypeCode typeCode, Object value, bool isDate)
    {
        return GetFormatterByName(id, isDate).__n5feceb66ffc86f38d952786c(valueManager, typeCode, value);
    }

    /// <summary>
    /// Gets a formatter according to a built-in format id.
    /// </summary>
    /// <param name="id"></param>
    internal Branch GetFormatterById(int id)
    {
        string typeId;

        // Id 0 uses the default formatter without touching the table, so slot 0 is never reached
        // through this method.
        if (id == 0)
            return this.GetDefaultFormatter();

        typeId = BuildFormat(id);

        if (typeId != null)
        {
            // Built-in strings are resolved with isDate true, so this path also creates the
            // formatter cache if it is missing.
            return this.GetFormatterByName(typeId, true);
        }
        return this.GetDefaultFormatter();
    }

    /// <summary>
    /// Gets a formatter according to a format string, using the cache when present.
    /// </summary>
    /// <param name="identifier"></param>
    /// <param name="isDate"></param>
    internal Branch GetFormatterByName(String identifier, bool isDate)
    {
        // A null identifier, or one equal to the table string under key 4, gets the default
        // formatter.
        if (identifier == null || identifier.Equals(RecordTableEnumerator.b("", 4)))
            return this.GetDefaultFormatter();

        if (this.formatTable != null)
        {
            // The Hashtable indexer gives null for a missing key, and a miss falls through to a
            // fresh resolution below.
            object cached = this.formatTable[identifier];
            if (cached != null)
                return (Branch)cached;
        }
        else if (isDate)
        {
            this.formatTable = new Hashtable(50);
        }

        // A new FormatResolver is made for each call that is not served from the cache.
        return new FormatResolver(this).bavo(identifier, isDate);
    }

    internal Branch GetCachedFormatter(String identifier, bool isDate)
    {
        // Same guard as GetFormatterByName but with the string under key 18; the table is created
        // when needed, but never read here.
        if (identifier == null || identifier.Equals(RecordTableEnumerator.b("", 18)))
            return this.GetDefaultFormatter();

        if (isDate && this.formatTable == null)
            this.formatTable = new Hashtable(50);

        return new FormatResolver(this).bavo(identifier, isDate);
    }

    /// <summary>
    /// Gets the default formatter.
    /// </summary>
    internal NumberFormatter4 GetDefaultFormatter()
    {
        ExportOptions normalFormat;
        // Built on first use from ExportOptions filled from this formatter, and cleared on every
        // culture change.
        if (defaultFormatter == null)
        {
            normalFormat = new ExportOptions();
            normalFormat.afxj(this);
            defaultFormatter = new NumberFormatter4(normalFormat, null, null);
        }

        return defaultFormatter;
    }

    internal int GetPrecision()
    {
        // Returns side, which CopyFrom copies from another formatter.
        return side;
    }

    internal void SetPrecision(int value)
    {
        side = value;
    }

    /// <summary>
    /// Gets the cache table of the number format.
    /// </summary>
    internal Hashtable GetCache()
    {
        return formatTable;
    }

    internal StringBuilder AppendDate(StringBuilder builder)
    {
        // akkw is the year group, akkx the month group and akky the day group, laid out by
        // AppendDateParts.
        return this.AppendDateParts(dateSymbols.akkw(),
                                    dateSymbols.akkx(), dateSymbols.akky(), builder);
    }

    /// <summary>
    /// Appends year, month and day in the order of the culture's date system.
    /// </summary>
    internal StringBuilder AppendDateParts(string yearGroup, string monthGroup,
                                           string dayGroup, StringBuilder builder)
    {
        DateSystem currentEra;

        // With a null builder a new one is made, so callers can chain on the returned builder
        // either way.
        if (builder == null)
            builder = new StringBuilder();

        currentEra = dateSymbols.akkt();

        // Groups are joined by the akku separator. For example, with DayMonthYear, groups "yyyy",
        // "MM", "dd" and an akku of "/", the result is "dd/MM/yyyy". A date system outside these
        // six cases appends nothing and returns the builder as it was.
        switch (currentEra)
        {
            case DateSystem.YearMonthDay:
                builder.Append(yearGroup);
                builder.Append(dateSymbols.akku());
                builder.Append(monthGroup);
                builder.Append(dateSymbols.akku());
                builder.Append(dayGroup);
                break;
            case DateSystem.DayMonthYear:
                builder.Append(dayGroup);
                builder.Append(dateSymbols.akku());
                builder.Append(monthGroup);
                builder.Append(dateSymbols.akku());
                builder.Append(yearGroup);
                break;
            case DateSystem.MonthDayYear:
                builder.Append(monthGroup);
                builder.Append(dateSymbols.akku());
                builder.Append(dayGroup);
                builder.Append(dateSymbols.akku());
                builder.Append(yearGroup);
                break;
            case DateSystem.YearDayMonth:
                builder.Append(yearGroup);
                builder.Append(dateSymbols.akku());
                builder.Append(dayGroup);
                builder.Append(dateSymbols.akku());
                builder.Append(monthGroup);
                break;
            case DateSystem.MonthYearDay:
                builder.Append(monthGroup);
                builder.Append(dateSymbols.akku());
                builder.Append(yearGroup);
                builder.Append(dateSymbols.akku());
                builder.Append(dayGroup);
                break;
            case DateSystem.DayYearMonth:
                builder.Append(dayGroup);
                builder.Append(dateSymbols.akku());
                builder.Append(yearGroup);
                builder.Append(dateSymbols.akku());
                builder.Append(monthGroup);
                break;
        }
        return builder;
    }

    /// <summary>
    /// Appends year, month and day, each followed by its suffix, in the order of the culture's date system.
    /// </summary>
    internal StringBuilder AppendDateTimeParts(string year, string yearSuffix,
                                               string month, string monthSuffix, string day, string daySuffix, StringBuilder builder)
    {
        DateSystem currentEra;

        if (builder == null)
            builder = new StringBuilder();

        currentEra = dateSymbols.akkt();

        // No separator is added; each part is followed by its own suffix. For example, with
        // MonthDayYear, month "M" and suffix "a", day "d" and suffix "b", year "y" and suffix "c",
        // the result is "MadbYc" with "y" in place of "Y". A date system outside these cases
        // appends nothing.
        switch (currentEra)
        {
            case DateSystem.YearMonthDay:
                builder.Append(year);
                builder.Append(yearSuffix);
                builder.Append(month);
                builder.Append(monthSuffix);
                builder.Append(day);
                builder.Append(daySuffix);
                break;
            case DateSystem.DayMonthYear:
                builder.Append(day);
                builder.Append(daySuffix);
                builder.Append(month);
                builder.Append(monthSuffix);
                builder.Append(year);
                builder.Append(yearSuffix);
                break;
            case DateSystem.MonthDayYear:
                builder.Append(month);
                builder.Append(monthSuffix);
                builder.Append(day);
                builder.Append(daySuffix);
                builder.Append(year);
                builder.Append(yearSuffix);
                break;
            case DateSystem.YearDayMonth:
                builder.Append(year);
                builder.Append(yearSuffix);
                builder.Append(day);
                builder.Append(daySuffix);
                builder.Append(month);
                builder.Append(monthSuffix);
                break;
            case DateSystem.MonthYearDay:
                builder.Append(month);
                builder.Append(monthSuffix);
                builder.Append(year);
                builder.Append(yearSuffix);
                builder.Append(day);
                builder.Append(daySuffix);
                break;
            case DateSystem.DayYearMonth:
                builder.Append(day);
                builder.Append(daySuffix);
                builder.Append(year);
                builder.Append(yearSuffix);
                builder.Append(month);
                builder.Append(monthSuffix);
                break;
        }
        return builder;
    }
}
