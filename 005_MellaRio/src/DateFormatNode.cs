/*
 * Turns a date and time format string into an ordered array of items and builds the formatted text
 * by joining what each item produces for a given DateTime. The items are runs of date letters,
 * AM/PM and weekday tokens, counts of fractional-second digits, elapsed-unit tokens and composite
 * argument pieces. Parse scans the normalized characters, collecting text in a shared buffer that
 * is tagged as either date letters or an argument piece, and flushes it into a parts list at each
 * boundary. It then builds the items, argument indexes and rounding limit that FormatValue reads,
 * so FormatValue depends on Parse having filled those fields.
 */
using System;
using System.Collections;
using System.Text;

internal partial class DateFormatNode : FormatNode2
{
    /// <summary>
    /// Flag value for SetFlag and HasFlag; it is set when any AM/PM marker is parsed and later
    /// decides whether hour letters become 'h' or 'H'.
    /// </summary>
    private const short AmPmFlag = 128;

    internal DateFormatNode(FormatContext context, string format) : base(context, format)
    {
    }

    /// <summary>
    /// Indexes gathered from every argument piece in parse order; Parse assigns the array only when
    /// at least one index was found.
    /// </summary>
    internal override int[] SpanIndexes
    {
        get { return argIndexes; }
    }

    /// <summary>
    /// True when the format contains an elapsed-unit part such as [h], [m] or [s].
    /// </summary>
    public override bool IsClosing
    {
        get { return hasElapsedPart; }
    }

    public override bool HasDateText
    {
        get { return hasDateText; }
    }

    public override OutputKind NodeKind
    {
        get { return OutputKind.Date; }
    }

    /// <summary>
    /// Adds half of the smallest unit shown to the date before formatting, then joins the text of
    /// each item when the base result is composite; callers pass round as true to get this
    /// rounding.
    /// </summary>
    internal override CellValueSink FormatValue(FormatArgs args, DateTime date, double value, bool round)
    {
        //Rounds the time to the precision shown by the format
        if (round && roundingMs != 0 && HasDateText)
        {
            // Past roundingLimit, adding roundingMs would exceed DateTime.MaxValue and make
            // AddMilliseconds throw, so the date is formatted unrounded and a composite result
            // gets the overflow value instead.
            if (date.CompareTo(roundingLimit) > 0)
            {
                CellValueSink rounded = base.FormatValue(args, date, value, round);
                if (rounded.GetKind() == OutputKind.Composite)
                {
                    rounded.SetValue(args.GetOverflowValue());
                }
                return rounded;
            }
            // With the default 500 ms, 10:15:30.600 becomes 10:15:31.100, so a format ending in
            // seconds shows 31.
            date = date.AddMilliseconds((double)roundingMs);
        }
        CellValueSink result = base.FormatValue(args, date, value, false);
        // Only composite results are assembled from the items below; any other kind is returned as
        // the base produced it.
        if (result.GetKind() != OutputKind.Composite)
        {
            return result;
        }
        if (argIndexes != null)
        {
            result.SetValue(argIndexes);
        }
        //Builds the text from each part of the format
        StringBuilder text = new StringBuilder();
        // Offset threaded through successive AppendArgumentValue calls so each argument piece
        // continues where the previous one stopped.
        int position = 0;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].GetKind() == OutputKind.Argument)
            {
                // Argument pieces are formatted with a zero double rather than the date.
                position = AppendArgumentValue(result, ((CompositeFormatter)items[i]).Format(args, TypeCode.Double, (object)0d), text, position);
            }
            else
            {
                // Every item that is not an argument is cast to FormatNode2, so each such item
                // must derive from it or the cast throws.
                CellValueSink part = ((FormatNode2)items[i]).FormatValue(args, date, value, false);
                text.Append(part.GetText());
            }
        }
        result.SetValue(OutputKind.Date, text.ToString());
        return result;
    }

    /// <summary>
    /// Rebuilds all parse state; inDateText and inArgument record what the buffer currently holds
    /// and are never both true. roundingMs starts at 500, which rounds to whole seconds, and is
    /// lowered when fractional digits are found.
    /// </summary>
    protected override void Parse(char[] chars, int start, int end)
    {
        hasElapsedPart = false;
        hasDateText = false;
        roundingMs = 500;
        bool inDateText = false;
        bool inArgument = false;
        ArrayList parts = new ArrayList(3);
        ArrayList indexes = new ArrayList(3);
        StringBuilder buffer = new StringBuilder(end - start);
        // Scanning runs over the normalized copy, so the indexes below refer to that copy rather
        // than the caller's array.
        Normalize(chars, start, end, buffer);
        chars = buffer.ToString().ToCharArray();
        buffer.Length = 0;
        start = 0;
        end = chars.Length;
        while (start < end)
        {
            char ch = chars[start];
            switch (ch)
            {
                case 'd':
                case 'g':
                case 'h':
                case 'm':
                case 's':
                case 'y':
                case 'G':
                case 'H':
                    // A pending argument piece is closed before date letters start, so a buffer
                    // never mixes the two.
                    if (inArgument)
                    {
                        AddArgument(parts, indexes, buffer);
                        inArgument = false;
                    }
                    inDateText = true;
                    buffer.Append(chars[start]);
                    start++;
                    break;
                // The marker and the one character after it are taken together; a trailing '_'
                // or '*' with nothing after it takes only the marker.
                case '_':
                case '*':
                    // Date letters collected so far become their own string part before the
                    // argument piece starts.
                    if (inDateText)
                    {
                        parts.Add(buffer.ToString());
                        buffer.Length = 0;
                        inDateText = false;
                    }
                    inArgument = true;
                    buffer.Append(chars[start]);
                    start++;
                    if (start < end)
                    {
                        buffer.Append(chars[start]);
                        start++;
                    }
                    break;
                case 'a':
                case 'A':
                    // Every marker below needs at least two characters after the 'a'; if none
                    // matches, the 'a' falls through to AppendLiteral.
                    if (start + 2 < chars.Length)
                    {
                        char next = chars[start + 1];
                        //A/P marker
                        if (next == '/')
                        {
                            if (chars[start + 2] == 'p' || chars[start + 2] == 'P')
                            {
                                AddToken(parts, indexes, buffer, inDateText, inArgument, new LiteralSegment(FormatUtil, null, null, new string(chars, start, 1), new string(chars, start + 2, 1)));
                                inDateText = false;
                                inArgument = false;
                                // "A/P" takes three characters; the literal segment receives "A"
                                // and "P" as its two texts.
                                start += 3;
                                SetFlag(AmPmFlag, true);
                                break;
                            }
                        }
                        //AM/PM marker
                        else if (next == 'M' || next == 'm')
                        {
                            // "AM/PM" needs five characters, so start + 4 is checked before
                            // indexes 3 and 4 are read.
                            if (chars[start + 2] == '/' && start + 4 < chars.Length
                                && (chars[start + 3] == 'p' || chars[start + 3] == 'P')
                                && (chars[start + 4] == 'm' || chars[start + 4] == 'M'))
                            {
                                AddToken(parts, indexes, buffer, inDateText, inArgument, new LiteralSegment(FormatUtil, null, null, new string(chars, start, 2), new string(chars, start + 3, 2)));
                                inDateText = false;
                                inArgument = false;
                                SetFlag(AmPmFlag, true);
                                start += 5;
                                break;
                            }
                        }
                        //Weekday names
                        else if (next == 'a' || next == 'A')
                        {
                            int stop = start + 2;
                            while (stop < chars.Length && (chars[stop] == 'A' || chars[stop] == 'a'))
                            {
                                stop++;
                            }
                            // At least three a's are needed; the boolean passed to the weekday
                            // formatter is true when the run has four or more.
                            if (stop - start > 2)
                            {
                                AddToken(parts, indexes, buffer, inDateText, inArgument, new DateTimeFormatter(FormatUtil, null, null, stop - start > 3));
                                inDateText = false;
                                inArgument = false;
                                start = stop;
                                break;
                            }
                        }
                    }
                    start = AppendLiteral(chars, start, chars.Length, buffer);
                    break;
                case '\u4E0A':
                    // Matches a five-character marker whose following characters equal the second
                    // AM character, a slash and both PM characters from FormatChars; otherwise the
                    // character stays in the buffer.
                    if (start + 4 < chars.Length
                        && chars[start + 1] == FormatChars.AmMarker[1]
                        && chars[start + 2] == '/'
                        && chars[start + 3] == FormatChars.PmMarker[0]
                        && chars[start + 4] == FormatChars.PmMarker[1])
                    {
                        AddToken(parts, indexes, buffer, inDateText, inArgument, new LiteralSegment(FormatUtil, null, null, new string(chars, start, 2), new string(chars, start + 3, 2)));
                        inDateText = false;
                        inArgument = false;
                        SetFlag(AmPmFlag, true);
                        start += 5;
                    }
                    else
                    {
                        buffer.Append(chars[start]);
                        start++;
                    }
                    break;
                case '.':
                    //Fractions of a second
                    if (start > 0 && chars[start - 1] == 's')
                    {
                        start++;
                        int digitsStart = start;
                        while (start < end && chars[start] == '0')
                        {
                            start++;
                        }
                        // With no zeros, start is already past the dot, so the dot is added to the
                        // buffer without moving start again.
                        if (start > digitsStart)
                        {
                            AddToken(parts, indexes, buffer, inDateText, inArgument, new CountSegment(FormatUtil, null, null, start - digitsStart));
                            inDateText = false;
                            inArgument = false;
                            // Rounding becomes half the last shown digit: one zero gives 50 ms,
                            // two give 5 ms, three or more disable rounding. Math.Min keeps the
                            // finest value when several fractions occur.
                            switch (start - digitsStart)
                            {
                                case 1:
                                    roundingMs = Math.Min(50, roundingMs);
                                    break;
                                case 2:
                                    roundingMs = Math.Min(5, roundingMs);
                                    break;
                                default:
                                    roundingMs = 0;
                                    break;
                            }
                        }
                        else
                        {
                            buffer.Append('.');
                        }
                    }
                    else
                    {
                        buffer.Append('.');
                        start++;
                    }
                    break;
                case 'M':
                    {
                        int first = start;
                        start++;
                        while (start < end && chars[start] == 'M')
                        {
                            start++;
                        }
                        // Exactly five M's become a separator segment; runs of any other length,
                        // such as "MMM", stay date letters.
                        if (start - first == 5)
                        {
                            AddToken(parts, indexes, buffer, inDateText, inArgument, new SeparatorSegment(FormatUtil, null, null));
                            inDateText = false;
                            inArgument = false;
                        }
                        else
                        {
                            if (inArgument)
                            {
                                AddArgument(parts, indexes, buffer);
                                inArgument = false;
                            }
                            inDateText = true;
                            for (; first < start; first++)
                            {
                                buffer.Append('M');
                            }
                        }
                    }
                    break;
                case '[':
                    {
                        //Elapsed hours, minutes or seconds
                        int unit = -1;
                        // An elapsed unit needs a letter after '['; h, m and s in either case map
                        // to units 0, 1 and 2.
                        if (start + 1 < end)
                        {
                            switch (chars[start + 1])
                            {
                                case 'h':
                                case 'H':
                                    unit = 0;
                                    break;
                                case 'm':
                                case 'M':
                                    unit = 1;
                                    break;
                                case 's':
                                case 'S':
                                    unit = 2;
                                    break;
                            }
                        }
                        if (unit > -1)
                        {
                            hasElapsedPart = true;
                            start += 2;
                            int widthStart = start;
                            while (start < end && chars[start] != ']')
                            {
                                start++;
                            }
                            // Skips the closing bracket. For "[hh]" widthStart is the second 'h',
                            // the scan stops at ']', and the width is 4 - 2 = 2, the number of
                            // unit letters.
                            start++;
                            AddToken(parts, indexes, buffer, inDateText, inArgument, new WidthSegment(FormatUtil, null, null, unit, start - widthStart));
                            inDateText = false;
                            inArgument = false;
                        }
                        else
                        {
                            // Brackets that are not elapsed units are read by
                            // FormatUtil.ReadBracket, which returns the position after them.
                            start = FormatUtil.ReadBracket(chars, start, end, buffer, false);
                        }
                    }
                    break;
                default:
                    start = AppendLiteral(chars, start, end, buffer);
                    break;
            }
        }
        // Closes whatever the buffer still holds; a plain literal attaches as the suffix of the
        // last part, which is cast to FormatToken, or becomes a string part when there are no
        // parts.
        if (inDateText)
        {
            parts.Add(buffer.ToString());
        }
        else if (inArgument)
        {
            AddArgument(parts, indexes, buffer);
        }
        else if (buffer.Length > 0)
        {
            if (parts.Count > 0)
            {
                ((FormatToken)parts[parts.Count - 1]).SetSuffix(Unescape(buffer));
            }
            else
            {
                parts.Add(buffer.ToString());
            }
        }
        if (parts.Count > 0)
        {
            items = new FormatItem[parts.Count];
            for (int r = 0; r < items.Length; r++)
            {
                string text = parts[r] as string;
                if (text != null)
                {
                    //Hour letters follow the 12 or 24 hour clock
                    char[] letters = text.ToCharArray();
                    // Hour letters follow the clock: with an AM/PM marker "HH:mm" becomes "hh:mm",
                    // and without one "hh:mm" becomes "HH:mm".
                    bool changed = HasFlag(AmPmFlag)
                        ? FormatBase.ReplaceChar(letters, 0, letters.Length, 'H', 'h')
                        : FormatBase.ReplaceChar(letters, 0, letters.Length, 'h', 'H');
                    if (changed)
                    {
                        text = new string(letters);
                    }
                    items[r] = new LiteralItem(FormatUtil, text, false);
                    // Any string part, including a trailing plain literal, marks the node as
                    // having date text.
                    hasDateText = true;
                }
                else
                {
                    items[r] = (FormatItem)parts[r];
                    // Token parts count only when they are date-kind nodes that themselves report
                    // date text.
                    if (!hasDateText && items[r].GetKind() == OutputKind.Date)
                    {
                        hasDateText = ((FormatNode2)items[r]).HasDateText;
                    }
                }
            }
        }
        if (indexes.Count > 0)
        {
            argIndexes = new int[indexes.Count];
            for (int x = 0; x < argIndexes.Length; x++)
            {
                argIndexes[x] = (int)indexes[x];
            }
        }
        // Latest date to which roundingMs can still be added; when rounding is off the limit is
        // left alone, because FormatValue skips rounding then.
        if (roundingMs > 0)
        {
            roundingLimit = DateTime.MaxValue.AddMilliseconds((double)(-roundingMs));
        }
    }

    /// <summary>
    /// Flushes the buffer before appending the token: date letters become a string part, an
    /// argument becomes a composite formatter, and a plain literal is unescaped into the token's
    /// prefix. Each path leaves the buffer empty.
    /// </summary>
    private void AddToken(ArrayList parts, ArrayList indexes, StringBuilder buffer, bool inDateText, bool inArgument, FormatToken token)
    {
        if (inDateText)
        {
            parts.Add(buffer.ToString());
            buffer.Length = 0;
        }
        else if (inArgument)
        {
            AddArgument(parts, indexes, buffer);
        }
        else if (buffer.Length > 0)
        {
            token.SetPrefix(Unescape(buffer));
        }
        parts.Add(token);
    }

    /// <summary>
    /// Builds a composite formatter from the buffered argument text, empties the buffer and appends
    /// that formatter's argument indexes in order.
    /// </summary>
    private void AddArgument(ArrayList parts, ArrayList indexes, StringBuilder buffer)
    {
        CompositeFormatter argument = new CompositeFormatter(FormatUtil, buffer.ToString());
        buffer.Length = 0;
        parts.Add(argument);
        int[] argumentIndexes = argument.GetArgIndexes();
        for (int i = 0; i < argumentIndexes.Length; i++)
        {
            indexes.Add(argumentIndexes[i]);
        }
    }

    /// <summary>
    /// Removes double quotes but keeps the text between them. It removes a backslash and then steps
    /// past the character that followed, so that character is kept verbatim. For example "h"\m
    /// becomes hm. An unclosed quote keeps the rest of the text, and the buffer is emptied
    /// afterwards.
    /// </summary>
    private string Unescape(StringBuilder buffer)
    {
        //Drops quotes and escape characters
        for (int i = 0; i < buffer.Length; i++)
        {
            char ch = buffer[i];
            if (ch == '"')
            {
                buffer.Remove(i, 1);
                while (i < buffer.Length && buffer[i] != '"')
                {
                    i++;
                }
                // Removing the closing quote and stepping back one lets the loop's increment
                // resume at the character right after it.
                if (i < buffer.Length)
                {
                    buffer.Remove(i, 1);
                    i--;
                }
            }
            else if (ch == '\\')
            {
                buffer.Remove(i, 1);
            }
        }
        string result = buffer.ToString();
        buffer.Length = 0;
        return result;
    }

    /// <summary>
    /// Passes the settings to each parsed item in order.
    /// </summary>
    public override void ApplySettings(FormatSettings settings)
    {
        foreach (FormatItem item in items)
        {
            item.Apply(settings);
        }
    }
}
