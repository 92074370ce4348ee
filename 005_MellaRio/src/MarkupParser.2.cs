/*
 * Parses a date/time display format into an ordered array of segment formatters and later renders
 * a DateTime through them. The parse pass walks the characters once. It collects runs of date
 * letters into plain patterns and fill or padding text into number sections. Recognized tokens
 * (fractional seconds, A/P and AM/PM style designators, day-name runs, five-M markers, bracketed
 * elapsed units) become dedicated segments. Parsing also records state that formatting reads:
 * whether an elapsed unit appeared, whether a date part exists, a rounding offset in milliseconds
 * and the positions reported by number sections, so formatting must follow parsing.
 */
using System;
using System.Collections;
using System.Text;

internal class MarkupParser : CultureFormatterBase
{
    /// <summary>
    /// Flag bit passed to the base flag accessors; it is set whenever a 12-hour designator is
    /// parsed and read afterwards to choose the hour-letter conversion for plain patterns.
    /// </summary>
    private const short TwelveHourClockFlag = 128;

    internal MarkupParser(FormatContext2 context, string format) : base(context, format)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int[] SegmentWidths()
    {
        // Null until a parse produces at least one number-section position; it then holds them in
        // the order the sections were flushed.
        return ajhq;
    }

    /// <summary>
    /// Renders value by optionally rounding it, letting the base class produce the overall result,
    /// then replacing that result's text with the concatenation of the parsed segments.
    /// </summary>
    internal override ConversionResult __n5feceb66ffc86f38d952786c(ConvertContext context, DateTime value, double number, bool round)
    {
        ConversionResult result;
        ConversionResult segmentResult;
        StringBuilder leadingBuilder;
        ValueKind5 marker;
        int patternIndex;
        int position;

        // Rounding happens only when requested, when the parse left a nonzero offset (500, 50 or 5
        // ms depending on the fractional digits shown) and when the format has a date part.
        if (round && ajhr != 0 && __n5feceb66ffc86f38d952786c())
        {
            // values too close to the upper limit are not rounded up
            if (value.CompareTo(ajhs) > 0)
            {
                // Adding the offset near DateTime.MaxValue would throw
                // ArgumentOutOfRangeException, so the base result is produced unrounded and, if
                // formatted, updated with what context.anmj returns.
                result = base.__n5feceb66ffc86f38d952786c(context, value, number, round);
                if (ValueKind5.Formatted == result.aevd())
                    result.aevb(context.anmj());
                return result;
            }

            // Adds half of one unit of the finest shown seconds digit; for example, with no
            // fractional digits 10:00:00.6 becomes 10:00:01.1, whose whole-second part is 01.
            value = value.AddMilliseconds(ajhr);
        }

        // The base pass gets round false because any rounding was already applied above; a result
        // of any kind other than Formatted is returned as it stands.
        result = base.__n5feceb66ffc86f38d952786c(context, value, number, false);
        if (ValueKind5.Formatted != result.aevd())
            return result;

        // Attaches the remembered number-section positions to the result before the text is
        // assembled.
        if (ajhq != null)
            result.aevb(ajhq);

        leadingBuilder = new StringBuilder();
        position = 0;
        // Segments are rendered in parse order into one string; non-number segments append their
        // own text, while number sections are formatted with a zero double and merged by the
        // helper, which returns the running position for the next number section.
        for (patternIndex = 0; patternIndex < ajhn.Length; patternIndex++)
        {
            marker = ajhn[patternIndex].__nf5ca38f748a1d6eaf726b8a4();
            if (ValueKind5.Number != marker)
            {
                segmentResult = ((CultureFormatterBase)ajhn[patternIndex]).__n5feceb66ffc86f38d952786c(context, value, number, false);

                leadingBuilder.Append(segmentResult.aeve());
            }
            else
            {
                position = __n5feceb66ffc86f38d952786c(result,
                    ((NumberFormatSection)ajhn[patternIndex]).__n5feceb66ffc86f38d952786c(context, TypeCode.Double, 0d), leadingBuilder, position
                );
            }
        }

        // return resulting data
        result.aevb(ValueKind5.Date, leadingBuilder.ToString());
        return result;
    }

    /// <summary>
    /// Resets the parse state, then runs one left-to-right state machine in which inPattern and
    /// inFill mark what kind of text the builder holds; at most one is true at a time, and any
    /// token of a different kind first flushes the pending text.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(char[] chars, int start, int end)
    {
        int elapsedKind;      // elapsed unit: 0 hours, 1 minutes, 2 seconds
        int elapsedStart;     // first position after the elapsed unit letter
        int monthStart;       // position of the first 'M' in a run
        int fractionStart;    // first digit after the decimal point
        int scanEnd;          // end of a scanned run of letters
        int fractionDigits;   // number of fractional second digits
        int index;            // index into the parsed formats
        int countIndex;       // index into the remembered positions
        string pattern;       // temporary pattern text
        char[] patternChars;  // temporary pattern characters
        char current;
        char nextChar;
        char secondChar;
        char scanChar;
        bool inPattern;       // true while date pattern text is pending
        bool inFill;          // true while fill or padding text is pending

        ajho = false;   // no elapsed unit seen yet
        ajhp = false;
        // The default offset is half a second, used when no fractional seconds are shown; runs of
        // '0' after 's.' lower it below.
        ajhr = 500;
        inPattern = false;
        inFill = false;
        ArrayList formats = new ArrayList(3);
        ArrayList positions = new ArrayList(3);
        StringBuilder builder = new StringBuilder(end - start);

        // assemble target string
        ged(chars, start, end, builder);
        chars = builder.ToString().ToCharArray();
        builder.Length = 0;
        start = 0; end = chars.Length;

        while (start < end)
        {
            current = chars[start];
            switch (current)
            {
                case 'd':
                case 'g':
                case 'h':
                case 'm':
                case 's':
                case 'y':
                case 'G':
                case 'H':
                    // A date letter ends pending fill text, which becomes its own number section;
                    // plain literal text already in the builder is kept and becomes part of the
                    // pattern.
                    if (inFill)
                    {
                        FlushNumberSection(formats, positions, builder);
                        inFill = false;
                    }

                    inPattern = true;
                    builder.Append(chars[start]);
                    start++;
                    break;

                case '*':
                case '_':
                    // A pending pattern is stored as a raw string so the fill text starts in an
                    // empty builder.
                    if (inPattern)
                    {
                        formats.Add(builder.ToString());
                        builder.Length = 0;
                        inPattern = false;
                    }

                    // fill or padding character with its argument
                    inFill = true;
                    builder.Append(chars[start]);
                    start++;
                    // The character after '*' or '_' is its argument and is taken only when the
                    // format does not end there.
                    if (start < end)
                    {
                        builder.Append(chars[start]);
                        start++;
                    }
                    break;

                case '.':
                    // Only a '.' right after lowercase 's' in the normalized text starts
                    // fractional seconds; the digits counted are consecutive '0' characters.
                    if (start > 0 && 's' == chars[start - 1])
                    {
                        // fractional seconds
                        start++;
                        fractionStart = start;
                        while ((start < end) && ('0' == chars[start]))
                            start++;

                        // With no zeros the '.' is already consumed and is kept as literal text,
                        // leaving both flags unchanged.
                        if (start <= fractionStart)
                        {
                            builder.Append('.');
                            break;
                        }

                        AddSegment(formats, positions, builder, inPattern, inFill,
                            new FractionalSecondsFormat(ApplicationHost, null, null, start - fractionStart)
                        );
                        inPattern = inFill = false;

                        // round to the shown precision
                        fractionDigits = start - fractionStart;
                        // Min keeps the finest precision when several fraction runs appear: '.0'
                        // gives 50 ms, '.00' gives 5 ms, and three or more zeros set the offset to
                        // 0, which turns rounding off.
                        if (1 == fractionDigits)
                            ajhr = System.Math.Min(50, ajhr);
                        else if (2 == fractionDigits)
                            ajhr = System.Math.Min(5, ajhr);
                        else
                            ajhr = 0;
                        break;
                    }

                    builder.Append('.');
                    start++;
                    break;

                case 'A':
                case 'a':
                    // Every designator check needs at least three characters from here; shorter
                    // tails and unmatched forms fall through to gdq as ordinary text.
                    if (start + 2 < chars.Length)
                    {
                        secondChar = chars[start + 1];
                        if ('/' == secondChar)
                        {
                            // A/P designator
                            if ('p' == chars[start + 2] || 'P' == chars[start + 2])
                            {
                                // A/P form: the two single letters become the tag pair, three
                                // characters are consumed and the 12-hour flag is set.
                                AddSegment(formats, positions, builder, inPattern, inFill,
                                    new TaggedSegment(ApplicationHost, null, null, new String(chars, start, 1), new String(chars, start + 2, 1))
                                );
                                inPattern = inFill = false;
                                start += 3;
                                __n5feceb66ffc86f38d952786c(TwelveHourClockFlag, true);
                                break;
                            }
                        }
                        else if ('A' == secondChar || 'a' == secondChar)
                        {
                            // run of day name letters
                            scanEnd = start + 2;
                            // Counts the run of A/a letters; 'aaa' gives a run of 3 and passes
                            // false, 'aaaa' or longer passes true, and a run of two falls through
                            // to gdq.
                            while (scanEnd < chars.Length)
                            {
                                scanChar = chars[scanEnd];
                                if ('A' != scanChar && 'a' != scanChar)
                                    break;
                                scanEnd++;
                            }

                            if (scanEnd - start > 2)
                            {
                                AddSegment(formats, positions, builder, inPattern, inFill,
                                    new TextSegmentWriter(ApplicationHost, null, null, scanEnd - start > 3)
                                );
                                inPattern = inFill = false;
                                start = scanEnd;
                                break;
                            }
                        }
                        else if ('M' == secondChar || 'm' == secondChar)
                        {
                            // AM/PM designator
                            if (('/' == chars[start + 2]) && (start + 4 < chars.Length) &&
                                ('p' == chars[start + 3] || 'P' == chars[start + 3]) &&
                                ('m' == chars[start + 4] || 'M' == chars[start + 4]))
                            {
                                // AM/PM form: the first two and last two characters become the
                                // tags and five characters are consumed.
                                AddSegment(formats, positions, builder, inPattern, inFill,
                                    new TaggedSegment(ApplicationHost, null, null, new String(chars, start, 2), new String(chars, start + 3, 2))
                                );
                                inPattern = inFill = false;
                                __n5feceb66ffc86f38d952786c(TwelveHourClockFlag, true);
                                start += 5;
                                break;
                            }
                        }
                    }

                    start = gdq(chars, start, chars.Length, builder);
                    break;

                case 'M':
                    // count the run of M characters
                    monthStart = start;
                    start++;
                    while ((start < end) && ('M' == chars[start]))
                        start++;

                    // Exactly five M characters become a marker segment; any other run length,
                    // such as MMM or MMMMMM, is copied unchanged into the pending date pattern.
                    if (5 == start - monthStart)
                    {
                        AddSegment(formats, positions, builder, inPattern, inFill,
                            new MarkerSegment(ApplicationHost, null, null)
                        );
                        inPattern = inFill = false;
                        break;
                    }

                    if (inFill)
                    {
                        FlushNumberSection(formats, positions, builder);
                        inFill = false;
                    }

                    inPattern = true;
                    for (; monthStart < start; monthStart++)
                        builder.Append('M');
                    break;

                case '[':
                    // elapsed hours, minutes or seconds
                    elapsedKind = -1;
                    if (start + 1 < end)
                    {
                        nextChar = chars[start + 1];
                        if ('H' == nextChar || 'h' == nextChar)
                            elapsedKind = 0;
                        else if ('M' == nextChar || 'm' == nextChar)
                            elapsedKind = 1;
                        else if ('S' == nextChar || 's' == nextChar)
                            elapsedKind = 2;
                    }

                    if (elapsedKind > -1)
                    {
                        // Marks the format as containing an elapsed unit, which IsOpen reports.
                        ajho = true;
                        start += 2;
                        elapsedStart = start;
                        while ((start < end) && (']' != chars[start]))
                            start++;

                        // For '[hh]', start goes past '[' and 'h' to 2, stops at ']' at 3 and
                        // steps to 4, so the width is 4 - 2 = 2, the letters inside the brackets;
                        // without a closing ']' the scan runs to the end.
                        start++;
                        AddSegment(formats, positions, builder, inPattern, inFill,
                            new IntervalFormatter(ApplicationHost, null, null, elapsedKind, start - elapsedStart)
                        );
                        inPattern = inFill = false;
                        break;
                    }

                    // A '[' not followed by h, m or s is passed to the host's bracket handling,
                    // which returns the next index to scan.
                    start = ApplicationHost.aevr(chars, start, end, builder, false);
                    break;

                // A match of the five-character form against ValueConstants yields a two-character
                // tag pair as in the AM/PM case; otherwise the character is kept as literal text.
                case '\u4E0A':
                    // morning/afternoon designator
                    if ((start + 4 < chars.Length) &&
                        (ValueConstants.mal[1] == chars[start + 1]) &&
                        ('/' == chars[start + 2]) &&
                        (ValueConstants.mam[0] == chars[start + 3]) &&
                        (ValueConstants.mam[1] == chars[start + 4]))
                    {
                        AddSegment(formats, positions, builder, inPattern, inFill,
                            new TaggedSegment(ApplicationHost, null, null, new String(chars, start, 2), new String(chars, start + 3, 2))
                        );
                        inPattern = inFill = false;
                        __n5feceb66ffc86f38d952786c(TwelveHourClockFlag, true);
                        start += 5;
                        break;
                    }

                    builder.Append(chars[start]);
                    start++;
                    break;

                default:
                    // Other characters go to gdq, which receives the builder and returns the next
                    // index to scan.
                    start = gdq(chars, start, end, builder);
                    break;
            }
        }

        // Pending text is flushed as AddSegment does, except that trailing literal text is
        // attached to the last entry, which here is always a segment added by AddSegment, or kept
        // as a plain string when nothing was parsed.
        if (inPattern)
        {
            formats.Add(builder.ToString());
        }
        else if (inFill)
        {
            FlushNumberSection(formats, positions, builder);
        }
        else if (builder.Length > 0)
        {
            // trailing literal belongs to the last segment
            if (formats.Count > 0)
                ((DateFormatterBase)formats[formats.Count - 1]).gei(TakeLiteralText(builder));
            else
                formats.Add(builder.ToString());
        }

        if (formats.Count > 0)
        {
            // Builds the final segment array in parse order; when no entries were produced ajhn
            // keeps its previous value.
            ajhn = new SegmentNode[formats.Count];
            for (index = 0; index < ajhn.Length; index++)
            {
                if (formats[index] is string)
                {
                    pattern = (string)formats[index];
                    patternChars = pattern.ToCharArray();
                    // The hour-letter helper gets 'H','h' when a 12-hour designator was seen and
                    // 'h','H' otherwise; the pattern is rebuilt from the array only when the call
                    // returns true.
                    if (__n5feceb66ffc86f38d952786c(TwelveHourClockFlag))
                    {
                        if (ValueFormatter.__n5feceb66ffc86f38d952786c(patternChars, 0, patternChars.Length, 'H', 'h'))
                            pattern = new String(patternChars);
                    }
                    else if (ValueFormatter.__n5feceb66ffc86f38d952786c(patternChars, 0, patternChars.Length, 'h', 'H'))
                    {
                        pattern = new String(patternChars);
                    }

                    ajhn[index] = new LocaleDateTimeFormatter(ApplicationHost, pattern, false);
                    // Any plain pattern marks the format as having a date part; otherwise a
                    // Date-kind segment decides it, and the first true result sticks.
                    ajhp = true;
                }
                else
                {
                    ajhn[index] = (SegmentNode)formats[index];
                    if (!ajhp && ValueKind5.Date == ajhn[index].__nf5ca38f748a1d6eaf726b8a4())
                        ajhp = ((CultureFormatterBase)ajhn[index]).__n5feceb66ffc86f38d952786c();
                }
            }
        }

        if (positions.Count > 0)
        {
            // create remembered position array
            ajhq = new int[positions.Count];
            for (countIndex = 0; countIndex < ajhq.Length; countIndex++)
                ajhq[countIndex] = (int)positions[countIndex];
        }

        // Precomputes the latest value that can take the offset without overflow, checked before
        // rounding in the formatting method.
        if (ajhr > 0)
            ajhs = DateTime.MaxValue.AddMilliseconds(-ajhr);
    }

    /// <summary>
    /// Closes pending text before a dedicated segment: a date pattern is stored as a string, fill
    /// text becomes a number section, and plain literal text, with quotes and escapes removed,
    /// becomes the segment's leading text. The segment is then appended, so formats keeps source
    /// order.
    /// </summary>
    private void AddSegment(ArrayList formats, ArrayList positions, StringBuilder builder, bool hasPattern, bool hasFill, DateFormatterBase segment)
    {
        if (hasPattern)
        {
            formats.Add(builder.ToString());
            builder.Length = 0;
        }
        else if (hasFill)
        {
            FlushNumberSection(formats, positions, builder);
        }
        else if (builder.Length > 0)
        {
            // pending literal text leads the segment
            segment.__n5feceb66ffc86f38d952786c(TakeLiteralText(builder));
        }

        formats.Add(segment);
    }

    /// <summary>
    /// Turns the builder's fill text into a number section, clears the builder and appends the
    /// section's positions to the shared list that later becomes ajhq.
    /// </summary>
    private void FlushNumberSection(ArrayList formats, ArrayList positions, StringBuilder builder)
    {
        NumberFormatSection format = new NumberFormatSection(ApplicationHost, builder.ToString());
        builder.Length = 0;

        formats.Add(format);
        int[] counts = format.Positions();
        for (int index = 0; index < counts.Length; index++)
        {
            int x = counts[index];
            positions.Add(x);
        }
    }

    /// <summary>
    /// Removes double quotes and backslashes from literal text and returns the rest, leaving the
    /// builder empty; "ab"c yields abc, \" yields a quote because the index steps over the escaped
    /// character, and an unclosed quote only loses its opening mark.
    /// </summary>
    private string TakeLiteralText(StringBuilder builder)
    {
        char x;
        string result;

        // strip quotes and escapes
        int index = 0;
        while (index < builder.Length)
        {
            x = builder[index];
            if (x == '"')
            {
                builder.Remove(index, 1);
                while (index < builder.Length)
                {
                    if ('"' == builder[index])
                    {
                        builder.Remove(index, 1);
                        // After the closing quote is removed, this offsets the shared increment
                        // below so scanning resumes at the character that followed the quote.
                        index--;
                        break;
                    }
                    index++;
                }
            }
            else if (x == '\\')
            {
                builder.Remove(index, 1);
            }

            index++;
        }

        result = builder.ToString();
        builder.Length = 0;
        return result;
    }

    /// <summary>
    /// True once a bracketed elapsed hours, minutes or seconds unit was parsed.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsOpen()
    {
        return ajho;
    }

    /// <summary>
    /// True when the parsed format has a date part; formatting rounds only in that case.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override bool __n5feceb66ffc86f38d952786c()
    {
        return ajhp;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override ValueKind5 __n4e07408562bedb8b60ce05c1()
    {
        return ValueKind5.Date;
    }

    /// <summary>
    /// Forwards the settings to every parsed segment in order.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(FormatSettings settings)
    {
        foreach (SegmentNode item in ajhn)
        {
            item.__n6f4b6612125fb3a0daecd279(settings);
        }
    }
}
