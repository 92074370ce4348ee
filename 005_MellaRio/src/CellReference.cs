/*
 * Formats numbers, integers and DateTime values through a date/time format section, and rewrites
 * that section's format text into a normalized pattern. ParseSection drives parsing: ParseFormat
 * rewrites date and time letters into the shared StringBuilder, and ParseChar and ParseLiteral
 * then handle separators and the runs that ModeProvider.FindAmPmEnd reports. While parsing,
 * ParseFormat records in m_flags which components the section contains, and IsFlagSet exposes
 * them. The ConvertTo overloads dispatch on the destination TypeCode and substitute the context's
 * overflow text for values that are out of range.
 */
using System;
using System.Text;

internal abstract class CellReference : CharScanner
{
    /// <summary>
    /// Each flag is a distinct power of two, so several can be combined in m_flags and tested
    /// together through IsFlagSet.
    /// </summary>
    internal const short YearFlag = 0x01;
    internal const short MonthFlag = 0x02;
    internal const short DayFlag = 0x04;
    internal const short HourFlag = 0x08;
    internal const short MinuteFlag = 0x10;
    internal const short SecondFlag = 0x20;
    internal const short FractionFlag = 0x40;
    internal const short LiteralFlag = 0x80;
    internal const short QuotedFlag = 0x100;

    /// <summary>
    /// Bits only accumulate while ParseFormat runs; they are cleared only through SetFlag with set
    /// false.
    /// </summary>
    short m_flags = 0x00;

    internal CellReference(FormatContext context, string value) : base(context, value)
    { }

    public override FormatResult ConvertTo(FormatContext2 context, TypeCode destinationCode, object value)
    {
        // Int32 is unboxed to int before widening, because casting a boxed int straight to double
        // throws InvalidCastException; 5 therefore goes down the double path as 5.0.
        FormatResult result;
        switch (destinationCode)
        {
            case TypeCode.Double:
                result = ConvertTo(context, (double)value);
                break;
            case TypeCode.Int32:
                result = ConvertTo(context, (double)(int)value);
                break;
            case TypeCode.DateTime:
                result = ConvertTo(context, (DateTime)value);
                break;
            default:
                result = base.ConvertTo(context, destinationCode, value);
                // Destination codes other than Double, Int32 and DateTime go to the base
                // converter, and a Number result gets one extra ConvertTo call before it is
                // returned.
                if (result.GetKind() == ValueKind3.Number)
                    ConvertTo(value, destinationCode, result);
                break;
        }
        return result;
    }

    /// <summary>
    /// A negative numValue can only come from the double path, since the DateTime path passes 0
    /// unless IsTime is true. For example, -1 in a date section with a Number result gets the
    /// overflow text.
    /// </summary>
    internal virtual FormatResult ConvertTo(FormatContext2 context, DateTime value, double numValue, bool convert)
    {
        FormatResult result = base.ConvertTo(context, TypeCode.DateTime, value);
        if (result.GetKind() == ValueKind3.Number && numValue < 0.0d && IsDateSection)
            result.SetText(context.GetOverflowText());
        return result;
    }

    private FormatResult ConvertTo(FormatContext2 context, DateTime value)
    {
        // For sections that are not time sections, numValue stays 0, so the negative check in the
        // virtual overload cannot trigger.
        double dbl = 0.0d;
        if (this.IsTime)
            dbl = base.ConvertTo(value);
        return ConvertTo(context, value, dbl, true);
    }

    private FormatResult ConvertTo(FormatContext2 context, double value)
    {
        FormatResult result;
        // Values above this threshold are never turned into a DateTime; the base double result is
        // kept and only its text is replaced with the overflow text.
        if (2958465.999994d < value)
        {
            result = base.ConvertTo(context, TypeCode.Double, value);
            result.SetText(context.GetOverflowText());
        }
        else
        {
            // Negative values, and values in sections that are not date sections, get
            // DateTime.MinValue. The raw double is still passed on so the virtual overload can
            // detect a negative value.
            DateTime dt = (IsDateSection && value >= 0.0d) ? ToDateTime(value) : DateTime.MinValue;
            result = ConvertTo(context, dt, value, true);
        }
        return result;
    }

    /// <summary>
    /// Subclasses override this; when it is true, the DateTime path derives its numeric value from
    /// base.ConvertTo(value).
    /// </summary>
    public virtual bool IsTime
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Controls both ToDateTime conversion and the negative-value overflow rule; it defaults to
    /// true here.
    /// </summary>
    public virtual bool IsDateSection
    {
        get
        {
            return true;
        }
    }

    public override ValueKind3 Kind
    {
        get
        {
            return ValueKind3.DateTime;
        }
    }

    /// <summary>
    /// Two passes. ParseFormat appends its rewritten text after the builder's existing contents;
    /// that tail is copied out and the builder is truncated back. The tail is then rescanned, and
    /// only the second pass's output remains.
    /// </summary>
    protected void ParseSection(char[] chars, int startIndex, int endIndex, StringBuilder sb)
    {
        int length = sb.Length;
        ParseFormat(chars, startIndex, endIndex, sb);
        // Reassigning chars and the bounds switches the second pass to the rewritten text, so
        // earlier builder contents are never scanned again.
        chars = sb.ToString().Substring(length).ToCharArray();
        sb.Length = length;

        startIndex = 0; endIndex = chars.Length;
        while (startIndex < endIndex)
        {
            char ch = chars[startIndex];
            // At an 'A' or 'a', a run reported by FindAmPmEnd is copied whole. Otherwise ParseChar
            // handles the character, which keeps the run's letters from being handled one
            // character at a time.
            if (ch == 'A' || ch == 'a')
            {
                int end = ModeProvider.FindAmPmEnd(chars, startIndex, endIndex);
                if (end > startIndex)
                {
                    ModeProvider.AppendRange(sb, chars, startIndex, end);
                    startIndex = end;
                    continue;
                }
            }
            startIndex = ParseChar(chars, startIndex, endIndex, sb);
        }
    }

    /// <summary>
    /// monthIndex marks a pending 'M' run that is not yet known to be month or minute. It first
    /// holds a position in chars and then, once letters are appended, a position in sb. last
    /// remembers the previous h/d/s/y token so that later m runs can be read as minutes.
    /// </summary>
    protected void ParseFormat(char[] chars, int startIndex, int endIndex, StringBuilder sb)
    {
        int monthIndex = -1;
        char last = ' ';
        bool minuteSeen = false;
        while (startIndex < endIndex)
        {
            char ch = chars[startIndex];
            switch (ch)
            {
                case 'A':
                case 'a':
                    sb.Append(ch);
                    startIndex++;
                    break;

                case 'B':
                case 'b':
                    // The letter becomes 'y' and sets the year flag only when SameLowByte(30, …)
                    // holds for the current language id; otherwise it is copied as is.
                    if (FormulaCodeTable.SameLowByte(30, CultureProvider.GetCurrent().GetLanguageId()))
                    {
                        sb.Append('y');
                        SetFlag(YearFlag, true);
                    }
                    else
                        sb.Append(ch);
                    startIndex++;
                    break;

                case 'D':
                case 'd':
                    // A following d, h or y settles a pending M run as a month; the same check
                    // appears before h and y.
                    if (monthIndex > -1)
                        SetFlag(MonthFlag, true);
                    monthIndex = -1;
                    sb.Append('d');
                    last = 'd';
                    SetFlag(DayFlag, true);
                    startIndex++;
                    break;

                case 'E':
                case 'e':
                    sb.Append("");
                    SetFlag(YearFlag, true);
                    startIndex++;
                    // Consumes the whole run of E/e letters, so "eeee" produces a single append
                    // and a single flag.
                    while (startIndex < endIndex && (chars[startIndex] == 'e' || chars[startIndex] == 'E'))
                        startIndex++;
                    break;

                case 'G':
                case 'g':
                    if (FormulaCodeTable.SameLowByte(16, CultureProvider.GetCurrent().GetLanguageId()))
                    {
                        sb.Append('d');
                        SetFlag(DayFlag, true);
                    }
                    else
                    {
                        SetFlag(QuotedFlag, true);
                        sb.Append(ch);
                    }
                    startIndex++;
                    break;

                case 'H':
                case 'h':
                    if (monthIndex > -1)
                        SetFlag(MonthFlag, true);
                    monthIndex = -1;
                    last = ch;
                    sb.Append(ch);
                    SetFlag(HourFlag, true);
                    startIndex++;
                    break;

                case 'J':
                    if (FormulaCodeTable.SameLowByte(7, CultureProvider.GetCurrent().GetLanguageId()))
                    {
                        sb.Append('y');
                        SetFlag(YearFlag, true);
                    }
                    else
                        sb.Append(ch);
                    startIndex++;
                    break;

                case 'T':
                    if (FormulaCodeTable.SameLowByte(7, CultureProvider.GetCurrent().GetLanguageId()))
                    {
                        sb.Append('d');
                        SetFlag(DayFlag, true);
                    }
                    else
                        sb.Append(ch);
                    startIndex++;
                    break;

                case 'M':
                case 'm':
                    {
                        // Matches an M that has an 'a'/'A' just before it and "/pm" after it, as
                        // in "AM/PM". The four characters starting at the M are copied verbatim
                        // and flagged as a literal. The bounds check keeps startIndex-1 and
                        // startIndex+3 inside the array.
                        if (startIndex > 0 && (startIndex + 3) < endIndex && chars[startIndex + 1] == '/'
                            && (chars[startIndex - 1] == 'a' || chars[startIndex - 1] == 'A')
                            && (chars[startIndex + 2] == 'p' || chars[startIndex + 2] == 'P')
                            && (chars[startIndex + 3] == 'm' || chars[startIndex + 3] == 'M'))
                        {
                            sb.Append(chars, startIndex, 4);
                            startIndex += 4;
                            SetFlag(LiteralFlag, true);
                            break;
                        }

                        monthIndex = startIndex;
                        startIndex++;
                        while (startIndex < endIndex && (chars[startIndex] == 'M' || chars[startIndex] == 'm'))
                            startIndex++;
                        int count = startIndex - monthIndex;

                        // count is the length of the m/M run. Runs of one or two letters may still
                        // be minutes; any longer run is settled as a month and also sets
                        // FractionFlag.
                        switch (count)
                        {
                            case 1:
                            case 2:
                                {
                                    char letter = 'M';
                                    bool isMinute = false;
                                    // After an hour, m becomes minutes: in "hh:mm" the ':' does
                                    // not reset last, so "mm" is appended in lowercase.
                                    if (last == 'H' || last == 'h')
                                    {
                                        letter = 'm';
                                        minuteSeen = true;
                                        isMinute = true;
                                        SetFlag(MinuteFlag, true);
                                    }
                                    else if (last == 's')
                                    {
                                        if (!minuteSeen)
                                        {
                                            letter = 'm';
                                            minuteSeen = true;
                                            SetFlag(MinuteFlag, true);
                                        }
                                        isMinute = true;
                                    }
                                    for (int i = 0; i < count; i++)
                                        sb.Append(letter);
                                    if (isMinute)
                                        monthIndex = -1;
                                    else
                                        monthIndex = sb.Length - count;
                                }
                                break;
                            case 3:
                                monthIndex = -1;
                                sb.Append("");
                                SetFlag(MonthFlag, true);
                                SetFlag(FractionFlag, true);
                                break;
                            case 5:
                                monthIndex = -1;
                                sb.Append("");
                                SetFlag(MonthFlag, true);
                                SetFlag(FractionFlag, true);
                                break;
                            default:
                                monthIndex = -1;
                                sb.Append("");
                                SetFlag(MonthFlag, true);
                                SetFlag(FractionFlag, true);
                                break;
                        }
                    }
                    break;

                case 'R':
                case 'r':
                    if (FormulaCodeTable.SameLowByte(17, CultureProvider.GetCurrent().GetLanguageId())
                        || FormulaCodeTable.SameLowByte(2052, CultureProvider.GetCurrent().GetLanguageId()))
                    {
                        sb.Append("");
                        SetFlag(YearFlag, true);
                        startIndex++;
                        // Like the E case, this consumes the whole r/R run when the language check
                        // passes.
                        while (startIndex < endIndex && (chars[startIndex] == 'r' || chars[startIndex] == 'R'))
                            startIndex++;
                    }
                    else
                    {
                        sb.Append(ch);
                        startIndex++;
                    }
                    break;

                case 'S':
                case 's':
                    // A seconds token turns a pending month back into minutes. For "mm:ss", "MM"
                    // is first appended at builder index 0, and at 's' both letters are lowercased
                    // to "mm".
                    if (monthIndex > -1)
                    {
                        int length = sb.Length;
                        while (monthIndex < length && sb[monthIndex] == 'M')
                        {
                            sb[monthIndex] = 'm';
                            SetFlag(MinuteFlag, true);
                            monthIndex++;
                        }
                        monthIndex = -1;
                        minuteSeen = true;
                    }
                    last = 's';
                    sb.Append('s');
                    SetFlag(SecondFlag, true);
                    startIndex++;
                    break;

                case 'Y':
                case 'y':
                    if (monthIndex > -1)
                        SetFlag(MonthFlag, true);
                    monthIndex = -1;
                    sb.Append('y');
                    last = 'y';
                    SetFlag(YearFlag, true);
                    startIndex++;
                    break;

                case '[':
                    // Peeks at the character after '[' for h or m and records an hour or minute
                    // component. The bracket text itself is then consumed by ParseLiteral.
                    if ((startIndex + 1) < endIndex)
                    {
                        char next = chars[startIndex + 1];
                        if (next == 'H' || next == 'h')
                        {
                            last = next;
                            SetFlag(HourFlag, true);
                        }
                        else if (next == 'M' || next == 'm')
                        {
                            minuteSeen = true;
                            SetFlag(MinuteFlag, true);
                        }
                    }
                    startIndex = ParseLiteral(chars, startIndex, endIndex, sb);
                    break;

                // This one specific character becomes 'M' with the month flag only when
                // SameLowByte(30, …) holds.
                case '\u0E14':
                    if (FormulaCodeTable.SameLowByte(30, CultureProvider.GetCurrent().GetLanguageId()))
                    {
                        sb.Append('M');
                        SetFlag(MonthFlag, true);
                    }
                    else
                        sb.Append(ch);
                    startIndex++;
                    break;

                default:
                    startIndex = ParseLiteral(chars, startIndex, endIndex, sb);
                    break;
            }
        }
        // A month run still pending at the end of the section, as in a lone "MM", counts as a
        // month.
        if (monthIndex > -1)
            SetFlag(MonthFlag, true);
    }

    protected override int ParseLiteral(char[] chars, int startIndex, int endIndex, StringBuilder sb)
    {
        // Each character of a reported run is escaped with a backslash. Anything else falls
        // through to the base literal handling.
        int end = ModeProvider.FindAmPmEnd(chars, startIndex, endIndex);
        if (end <= startIndex)
            return base.ParseLiteral(chars, startIndex, endIndex, sb);
        while (startIndex < end)
        {
            sb.Append('\\');
            sb.Append(chars[startIndex]);
            startIndex++;
        }
        return startIndex;
    }

    protected override int ParseChar(char[] chars, int startIndex, int endIndex, StringBuilder sb)
    {
        // A reported run is copied verbatim with no escaping. A '/' becomes the current culture's
        // date separator; for example "d/M" yields "d.M" when the separator is ".".
        int end = ModeProvider.FindAmPmEnd(chars, startIndex, endIndex);
        if (end > startIndex)
        {
            sb.Append(chars, startIndex, end - startIndex);
            return end;
        }
        if (chars[startIndex] == '/')
        {
            sb.Append(CultureProvider.GetCurrent().GetDateTimeFormat().GetDateSeparator());
            startIndex++;
        }
        else
            startIndex = base.ParseChar(chars, startIndex, endIndex, sb);
        return startIndex;
    }

    /// <summary>
    /// True if any of the given bits are set, not only when all of them are, so IsFlagSet(YearFlag
    /// | DayFlag) is true when just the day was seen.
    /// </summary>
    internal bool IsFlagSet(short flags)
    {
        return (m_flags & flags) != 0;
    }

    protected void SetFlag(short flag, bool set)
    {
        if (set)
            m_flags |= flag;
        else
            m_flags &= (short)~flag;
    }
}
