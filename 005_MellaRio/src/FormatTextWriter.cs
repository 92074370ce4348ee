/*
 * Formats dates and serial numbers through a date/time format section, and translates the
 * section's format string before use. Write sends Int32 and Double values down the serial-number
 * path and DateTime values down the date path. Both paths end in ConvertDateTimeCore, which calls
 * the base writer and swaps in the overflow text for negative serials; other type codes go
 * straight to the base writer. WriteEscaped runs ReadIdentifier to map locale letters and settle
 * whether each M run means month or minute, then rescans the output with the ReadToken and
 * ReadQuoted overrides. The parse pass records the parts it met in a bit field read through
 * HasFlag.
 */
using System;
using System.Text;

using Collections = MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Base class for date/time format sections.
/// </summary>
internal abstract class FormatTextWriter : ValueWriterBase
{
    #region Flags
    /// <summary>
    /// Single-bit masks that ReadIdentifier ORs into _flags; each bit stays set once raised, and
    /// SetFlag with false is the only way to clear it.
    /// </summary>
    internal const Int16 ParseFlag1 = 0x1;
    internal const Int16 ParseFlag2 = 0x2;
    internal const Int16 ParseFlag4 = 0x4;
    internal const Int16 ParseFlag8 = 0x8;
    internal const Int16 ParseFlag16 = 0x10;
    internal const Int16 ParseFlag32 = 0x20;
    internal const Int16 ParseFlag64 = 0x40;
    internal const Int16 ParseFlag128 = 0x80;
    internal const Int16 ParseFlag256 = 0x100;
    /// <summary>
    /// Accumulates across every ReadIdentifier call on this instance, because nothing in the parser
    /// resets it before a pass.
    /// </summary>
    private Int16 _flags;
    #endregion

    #region Constants
    /// <summary>
    /// Largest serial number that still represents a valid date.
    /// </summary>
    private const double MaxDateSerial = 2958465.999994;

    private const short GermanPrimaryId = 7;
    private const short ItalianPrimaryId = 16;
    private const short JapanesePrimaryId = 17;
    private const short ThaiPrimaryId = 30;
    private const short ChineseSimplifiedLcid = 2052;

    /// <summary>
    /// Thai month letter.
    /// </summary>
    private const char ThaiMonthChar = '\u0E14';

    /// <summary>
    /// Passed as the second argument of every RecordTableEnumerator.b call the parser makes.
    /// </summary>
    private const int StringKey = 8;
    #endregion

    #region .ctor
    /// <summary>
    /// Initializes a new instance of the <see cref="FormatTextWriter"/> class.
    /// </summary>
    /// <param name="parser">The color parser.</param>
    /// <param name="strFormat">The string format.</param>
    internal FormatTextWriter(ColorValueParser parser, string strFormat)
        : base(parser, strFormat)
    {
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets whether dates are converted to their serial number.
    /// </summary>
    public virtual bool IsExtended
    {
        // False here, so Write(DateTime) passes a serial of 0 and that path never yields the
        // overflow text unless an override returns true.
        get { return false; }
    }

    /// <summary>
    /// Gets whether numeric values are interpreted as dates.
    /// </summary>
    public virtual bool IsActive
    {
        // When an override returns false, Write(double) keeps DateTime.MinValue instead of
        // converting, and ConvertDateTimeCore never substitutes the overflow text.
        get { return true; }
    }

    /// <summary>
    /// Gets the kind of value this format produces.
    /// </summary>
    public override ValueTag ValueKind
    {
        get { return ValueTag.DateTime; }
    }
    #endregion

    /// <summary>
    /// Apply this format to the given value and return the result.
    /// </summary>
    /// <param name="descriptor"></param>
    /// <param name="typeCode"></param>
    /// <param name="objValue"></param>
    /// <returns></returns>
    public override FormatPart Write(ValueDescriptor descriptor,
                                       TypeCode typeCode,
                                       object objValue)
    {
        FormatPart varResult;
        switch (typeCode)
        {
            // Unboxing requires objValue to be a boxed Int32; the cast to double then sends it
            // through the serial-number path, so 45000 is handled exactly like 45000.0.
            case TypeCode.Int32:
                return Write(descriptor,
                    (double)(Int32)objValue);
            case TypeCode.Double:
                return Write(descriptor,
                    (double)objValue);
            case TypeCode.DateTime:
                return Write(descriptor,
                    (System.DateTime)objValue);
            default:
                // Values that are neither numbers nor dates are formatted by the base writer, and
                // WriteObject is applied only when that result came out as text.
                varResult = base.Write(descriptor,
                    typeCode, objValue);
                if (varResult.GetTag() == ValueTag.Text)
                    WriteObject(objValue, typeCode, varResult);
                return varResult;
        }
    }

    internal virtual FormatPart ConvertDateTimeCore(ValueDescriptor descriptor,
           System.DateTime date,
           double decDate,
           bool bIgnoreTime)
    {
        // The base writer does the actual formatting of the date; this method only post-processes
        // the result.
        FormatPart varResult = base.Write(descriptor,
            System.TypeCode.DateTime,
            date);

        // A text result is replaced when the serial is negative and dates are active; for example,
        // Write(double) with -1 reaches this line with decDate -1 and date MinValue, so the
        // overflow text is produced.
        if (varResult.GetTag() == ValueTag.Text && decDate < 0 && IsActive)
            varResult.SetText(descriptor.GetOverflowText());
        return varResult;
    }

    /// <summary>
    /// Apply a date/time format to a date value.
    /// </summary>
    /// <param name="descriptor"></param>
    /// <param name="date"></param>
    /// <returns></returns>
    private FormatPart Write(ValueDescriptor descriptor
        , System.DateTime date)
    {
        // Stays 0 unless IsExtended is true, so the negative-serial check in ConvertDateTimeCore
        // cannot fire for plain DateTime input by default.
        double decDate = 0;
        if (IsExtended)
            decDate = ToOADate(date);

        return ConvertDateTimeCore(descriptor, date, decDate, true);
    }

    /// <summary>
    /// Apply a date/time format to a serial number. Serial numbers beyond
    /// the last valid date produce the overflow text.
    /// </summary>
    /// <param name="descriptor"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    private FormatPart Write(ValueDescriptor descriptor, double value)
    {
        // Serials past the last valid date skip date conversion entirely: the base writer formats
        // the number, and its text is then overwritten with the overflow text.
        if (value > MaxDateSerial)
        {
            FormatPart varResult = base.Write(descriptor,
               TypeCode.Double, value);
            varResult.SetText(descriptor.GetOverflowText());
            return varResult;
        }

        // Negative serials and inactive formats keep MinValue, and the real value is still passed
        // on as decDate so ConvertDateTimeCore can detect the negative case.
        System.DateTime date = System.DateTime.MinValue;
        if (IsActive && value >= 0)
            date = ToDateTime(value);

        return ConvertDateTimeCore(descriptor, date, value, true);
    }

    #region Parsing
    /// <summary>
    /// Translate the format and write it again, keeping designators as they are.
    /// </summary>
    protected void WriteEscaped(char[] chars, int start, int end, StringBuilder builder)
    {
        // The translated text is appended after mark, copied out as the new input, and the builder
        // is truncated back to mark. The second pass below therefore rewrites only the translated
        // output, leaving the caller's earlier content untouched.
        int mark = builder.Length;
        ReadIdentifier(chars, start, end, builder);
        chars = builder.ToString().Substring(mark).ToCharArray();
        builder.Length = mark;
        start = 0;
        end = chars.Length;

        // The second pass keeps designators that begin with A or a intact, and hands every other
        // position to ReadQuoted. ReadQuoted always returns an index past start, which guarantees
        // the loop advances.
        while (start < end)
        {
            char ch = chars[start];
            if (ch == 'A' || ch == 'a')
            {
                // A result greater than start means a designator begins here, so it is copied as a
                // whole rather than character by character.
                int designatorEnd = StringBufferWriter.FindDesignatorEnd(chars, start, end);
                if (designatorEnd > start)
                {
                    StringBufferWriter.AppendDesignator(builder, chars, start, designatorEnd);
                    start = designatorEnd;
                    continue;
                }
            }
            start = ReadQuoted(chars, start, end, builder);
        }
    }

    /// <summary>
    /// Translate the date/time specifiers of the format, deciding whether
    /// M stands for month or minute, and record which parts occur.
    /// </summary>
    protected void ReadIdentifier(char[] chars, int start, int end, StringBuilder builder)
    {
        // pendingMonth holds the builder index of the last one- or two-letter M run not yet
        // classified, or -1; lastUnit is the last d, h, s or y unit seen; minuteSeen notes that a
        // minute has already been emitted.
        int pendingMonth = -1;
        char lastUnit = ' ';
        bool minuteSeen = false;

        while (start < end)
        {
            char ch = chars[start];
            switch (ch)
            {
                case 'A':
                case 'a':
                    builder.Append(ch);
                    start++;
                    break;

                case 'B':
                case 'b':
                    // Under a Thai locale B becomes the year letter y; under any other locale it
                    // is copied unchanged.
                    if (LcidTable.HasSamePrimaryId(ThaiPrimaryId, Source.GetLocale().GetLanguageId()))
                    {
                        builder.Append('y');
                        SetFlag(ParseFlag1, true);
                    }
                    else
                    {
                        builder.Append(ch);
                    }
                    start++;
                    break;

                case 'D':
                case 'd':
                    if (pendingMonth > -1)
                        SetFlag(ParseFlag2, true);
                    pendingMonth = -1;
                    builder.Append('d');
                    lastUnit = 'd';
                    SetFlag(ParseFlag4, true);
                    start++;
                    break;

                case 'E':
                case 'e':
                    // An E run of any length produces one appended string, and the loop below
                    // skips the remaining E and e letters.
                    builder.Append(Collections.RecordTableEnumerator.b("", StringKey));
                    SetFlag(ParseFlag1, true);
                    start++;
                    while (start < end && (chars[start] == 'e' || chars[start] == 'E'))
                        start++;
                    break;

                case 'G':
                case 'g':
                    if (LcidTable.HasSamePrimaryId(ItalianPrimaryId, Source.GetLocale().GetLanguageId()))
                    {
                        builder.Append('d');
                        SetFlag(ParseFlag4, true);
                    }
                    else
                    {
                        // Outside Italian locales, G is kept as written and raises ParseFlag256,
                        // while under Italian it is translated to the day letter d.
                        SetFlag(ParseFlag256, true);
                        builder.Append(ch);
                    }
                    start++;
                    break;

                case 'H':
                case 'h':
                    // A day, hour or year letter that follows an unresolved M run confirms that
                    // run as a month, and the pending index is dropped.
                    if (pendingMonth > -1)
                        SetFlag(ParseFlag2, true);
                    pendingMonth = -1;
                    lastUnit = ch;
                    builder.Append(ch);
                    SetFlag(ParseFlag8, true);
                    start++;
                    break;

                case 'J':
                    if (LcidTable.HasSamePrimaryId(GermanPrimaryId, Source.GetLocale().GetLanguageId()))
                    {
                        builder.Append('y');
                        SetFlag(ParseFlag1, true);
                    }
                    else
                    {
                        builder.Append(ch);
                    }
                    start++;
                    break;

                case 'M':
                case 'm':
                    // Recognises the m/pm of an am/pm designator. The a itself was already
                    // appended by the A case, so "am/pm" is passed through unchanged as four
                    // characters and raises ParseFlag128 instead of being read as month or minute.
                    if (start > 0 && start + 3 < end && chars[start + 1] == '/'
                        && (chars[start - 1] == 'a' || chars[start - 1] == 'A')
                        && (chars[start + 2] == 'p' || chars[start + 2] == 'P')
                        && (chars[start + 3] == 'm' || chars[start + 3] == 'M'))
                    {
                        builder.Append(chars, start, 4);
                        start += 4;
                        SetFlag(ParseFlag128, true);
                        break;
                    }

                    // Counts the whole M run at once: "mmm" gives count 3, and the switch below
                    // handles that length differently from one or two letters.
                    int runStart = start;
                    start++;
                    while (start < end && (chars[start] == 'M' || chars[start] == 'm'))
                        start++;
                    int count = start - runStart;

                    switch (count)
                    {
                        case 1:
                        case 2:
                            {
                                // One or two letters default to month (M). After an hour they
                                // become minute; after a second they become minute only if no
                                // minute was emitted yet, otherwise they stay month but count as
                                // resolved.
                                char unit = 'M';
                                bool resolved = false;
                                if (lastUnit == 'H' || lastUnit == 'h')
                                {
                                    unit = 'm';
                                    minuteSeen = true;
                                    resolved = true;
                                    SetFlag(ParseFlag16, true);
                                }
                                else if (lastUnit == 's')
                                {
                                    if (!minuteSeen)
                                    {
                                        unit = 'm';
                                        minuteSeen = true;
                                        SetFlag(ParseFlag16, true);
                                    }
                                    resolved = true;
                                }

                                for (int i = 0; i < count; i++)
                                    builder.Append(unit);

                                // An unresolved run stores where its first letter was appended.
                                // For "mm:ss", the run is written as "MM" at index 0, pendingMonth
                                // becomes 0, and the later s rewrites it to "mm".
                                pendingMonth = resolved ? -1 : builder.Length - count;
                            }
                            break;
                        // Runs of three letters or more are always months and raise ParseFlag64.
                        // The 3, 5 and other branches are identical, so every such length appends
                        // the same string.
                        case 3:
                            pendingMonth = -1;
                            builder.Append(Collections.RecordTableEnumerator.b("", StringKey));
                            SetFlag(ParseFlag2, true);
                            SetFlag(ParseFlag64, true);
                            break;
                        case 5:
                            pendingMonth = -1;
                            builder.Append(Collections.RecordTableEnumerator.b("", StringKey));
                            SetFlag(ParseFlag2, true);
                            SetFlag(ParseFlag64, true);
                            break;
                        default:
                            pendingMonth = -1;
                            builder.Append(Collections.RecordTableEnumerator.b("", StringKey));
                            SetFlag(ParseFlag2, true);
                            SetFlag(ParseFlag64, true);
                            break;
                    }
                    break;

                case 'R':
                case 'r':
                    if (LcidTable.HasSamePrimaryId(JapanesePrimaryId, Source.GetLocale().GetLanguageId())
                        || LcidTable.HasSamePrimaryId(ChineseSimplifiedLcid, Source.GetLocale().GetLanguageId()))
                    {
                        // Under Japanese or Chinese (Simplified) locales, a whole R run becomes
                        // one appended string raising ParseFlag1; otherwise a single R is copied
                        // and the next R is read on its own.
                        builder.Append(Collections.RecordTableEnumerator.b("", StringKey));
                        SetFlag(ParseFlag1, true);
                        start++;
                        while (start < end && (chars[start] == 'r' || chars[start] == 'R'))
                            start++;
                    }
                    else
                    {
                        builder.Append(ch);
                        start++;
                    }
                    break;

                case 'S':
                case 's':
                    // A second after an unresolved M run turns that run into minutes. The scan
                    // stops at the first non-M character, so only the letters of that run are
                    // rewritten, each one raising ParseFlag16.
                    if (pendingMonth > -1)
                    {
                        int length = builder.Length;
                        while (pendingMonth < length && builder[pendingMonth] == 'M')
                        {
                            builder[pendingMonth] = 'm';
                            SetFlag(ParseFlag16, true);
                            pendingMonth++;
                        }
                        pendingMonth = -1;
                        minuteSeen = true;
                    }
                    lastUnit = 's';
                    builder.Append('s');
                    SetFlag(ParseFlag32, true);
                    start++;
                    break;

                case 'T':
                    if (LcidTable.HasSamePrimaryId(GermanPrimaryId, Source.GetLocale().GetLanguageId()))
                    {
                        builder.Append('d');
                        SetFlag(ParseFlag4, true);
                    }
                    else
                    {
                        builder.Append(ch);
                    }
                    start++;
                    break;

                case 'Y':
                case 'y':
                    if (pendingMonth > -1)
                        SetFlag(ParseFlag2, true);
                    pendingMonth = -1;
                    builder.Append('y');
                    lastUnit = 'y';
                    SetFlag(ParseFlag1, true);
                    start++;
                    break;

                case '[':
                    // For an elapsed-time bracket such as [h] or [mm], only the letter after the
                    // bracket is inspected, to set the hour or minute state; the bracketed text
                    // itself is consumed by ReadToken.
                    if (start + 1 < end)
                    {
                        char next = chars[start + 1];
                        if (next == 'h' || next == 'H')
                        {
                            lastUnit = next;
                            SetFlag(ParseFlag8, true);
                        }
                        else if (next == 'm' || next == 'M')
                        {
                            minuteSeen = true;
                            SetFlag(ParseFlag16, true);
                        }
                    }
                    start = ReadToken(chars, start, end, builder);
                    break;

                // Under a Thai locale the Thai month letter is translated to M and counts as a
                // month immediately; it never becomes pending.
                case ThaiMonthChar:
                    if (LcidTable.HasSamePrimaryId(ThaiPrimaryId, Source.GetLocale().GetLanguageId()))
                    {
                        builder.Append('M');
                        SetFlag(ParseFlag2, true);
                    }
                    else
                    {
                        builder.Append(ch);
                    }
                    start++;
                    break;

                default:
                    // Every other character is left to ReadToken, so literals and designators are
                    // handled there.
                    start = ReadToken(chars, start, end, builder);
                    break;
            }
        }

        // An M run still unresolved at the end of the format is taken as a month: "yyyy/mm" ends
        // with its run still pending and raises ParseFlag2 here.
        if (pendingMonth > -1)
            SetFlag(ParseFlag2, true);
    }

    /// <summary>
    /// Read a token; designators are written escaped character by character.
    /// </summary>
    protected override int ReadToken(char[] chars, int start, int end, StringBuilder builder)
    {
        // When no designator starts at start, the base tokenizer reads the character and decides
        // how far to advance.
        int designatorEnd = StringBufferWriter.FindDesignatorEnd(chars, start, end);
        if (designatorEnd <= start)
            return base.ReadToken(chars, start, end, builder);

        // Each designator character is backslash-escaped, which stops the identifier pass from
        // translating letters such as M or A inside it; for example "PM" is written as "\P\M".
        while (start < designatorEnd)
        {
            builder.Append('\\');
            builder.Append(chars[start]);
            start++;
        }
        return start;
    }

    /// <summary>
    /// Copy designators as they are and replace '/' with the culture's date separator.
    /// </summary>
    protected override int ReadQuoted(char[] chars, int start, int end, StringBuilder builder)
    {
        // In the rescan pass, designators are copied as they stand, since ReadIdentifier already
        // kept them intact.
        int designatorEnd = StringBufferWriter.FindDesignatorEnd(chars, start, end);
        if (designatorEnd > start)
        {
            builder.Append(chars, start, designatorEnd - start);
            return designatorEnd;
        }

        // Only a bare slash is localized; the separator string comes from the current locale, so
        // "dd/MM" becomes "dd.MM" when that separator is ".".
        if (chars[start] == '/')
        {
            builder.Append(Source.GetLocale().GetDateTimeFormat().GetDateSeparator());
            start++;
            return start;
        }

        return base.ReadQuoted(chars, start, end, builder);
    }
    #endregion

    #region Flag access
    /// <summary>
    /// Returns whether the given flag is set.
    /// </summary>
    internal bool HasFlag(Int16 flag)
    {
        // Passing a mask with several bits returns true when any one of them is set.
        return (_flags & flag) != 0;
    }

    /// <summary>
    /// Sets or clears the given flag.
    /// </summary>
    protected void SetFlag(Int16 flag, bool value)
    {
        // Clearing uses the complement cast back to Int16; for ParseFlag2 (0x2) the mask is
        // 0xFFFD, which clears bit 1 and leaves the other bits unchanged.
        if (value)
            _flags |= flag;
        else
            _flags &= (Int16)~flag;
    }
    #endregion
}
