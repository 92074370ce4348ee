/*
 * Turns a date/time format string into an ordered list of segments and renders a DateTime through
 * them. Parse normalizes the format and scans it once. Runs of date letters and plain literals
 * collect into strings that become ReferenceSegment objects, and fill markers become
 * TokenizedFormat literals. Elapsed-time brackets, fractional seconds, AM/PM markers, a five-M run
 * and a-runs become tag segments through AddSegment. Parse also sets the flags, the millisecond
 * rounding offset, its overflow cutoff and the literal counts that Format and GetIndexes read, so
 * it has to run before them. Format tries the base formatter first and assembles the text segment
 * by segment only when that result is unresolved.
 */
using System;
using System.Collections;
using System.Text;

internal partial class CachingSegment : ExtendedFormat
{
    /// <summary>
    /// Option bit set by Parse when an AM/PM-style marker is found; it decides whether hour letters
    /// in string parts become 'h' or 'H'.
    /// </summary>
    private const short TwelveHourClock = 128;

    internal CachingSegment(FormatContext context, string format) : base(context, format)
    {
    }

    /// <summary>
    /// Returns the counts gathered from each fill literal's SegmentCounts, in format order; it
    /// stays unassigned when Parse collected none.
    /// </summary>
    internal override int[] GetIndexes()
    {
        return segmentIndexes;
    }

    internal override FormatBuffer Format(FormatOutput output, DateTime value, double number, bool allowRounding)
    {
        // Rounding works by adding cacheDuration milliseconds before formatting, so truncated
        // fields come out rounded. With the default 500, 10:15:30.700 becomes 10:15:31.200 and
        // shows second 31, while 30.400 still shows 30. A value of 0 means no shift.
        if (allowRounding && cacheDuration != 0 && IsComplete())
        {
            // Values after cutoff would pass DateTime.MaxValue when shifted, and AddMilliseconds
            // throws ArgumentOutOfRangeException then. These values are formatted unshifted with
            // the rounding request passed to the base formatter, and an unresolved result gets the
            // output's fallback.
            if (value.CompareTo(cutoff) > 0)
            {
                FormatBuffer direct = base.Format(output, value, number, allowRounding);
                if (direct.GetKind() == FormatKind.Unresolved)
                {
                    direct.Set(output.GetFallback());
                }
                return direct;
            }
            value = value.AddMilliseconds(cacheDuration);
        }

        // Any rounding is already applied through the shift above, so the base formatter and every
        // segment get allowRounding false.
        FormatBuffer buffer = base.Format(output, value, number, false);
        if (buffer.GetKind() != FormatKind.Unresolved)
        {
            return buffer;
        }
        if (segmentIndexes != null)
        {
            buffer.Set(segmentIndexes);
        }

        StringBuilder text = new StringBuilder();
        int position = 0;
        // Numeric-kind segments are treated as TokenizedFormat, evaluated as a double 0 and
        // written through AppendNumber, which returns the position the next one continues from.
        // Other segments format the possibly shifted value and append its text.
        for (int i = 0; i < segments.Length; i++)
        {
            if (segments[i].GetKind() == FormatKind.Numeric)
            {
                position = AppendNumber(buffer, ((TokenizedFormat)segments[i]).Evaluate(output, TypeCode.Double, 0d), text, position);
            }
            else
            {
                FormatBuffer part = ((ExtendedFormat)segments[i]).Format(output, value, number, false);
                text.Append(part.GetText());
            }
        }
        buffer.Set(FormatKind.Date, text.ToString());
        return buffer;
    }

    protected override void Parse(char[] chars, int index, int end)
    {
        // Resets the state that Format, IsFlagged and IsComplete read; 500 ms is the offset for
        // whole seconds and is only lowered by fractional-second markers.
        flagged = false;
        complete = false;
        cacheDuration = 500;
        // pendingText means text holds date letters, and any plain literals after them, waiting to
        // become a string part. pendingLiteral means text holds fill markers waiting for
        // FlushLiteral. At most one is set, and it is flushed before text is reused for the other
        // kind.
        bool pendingText = false;
        bool pendingLiteral = false;
        ArrayList parts = new ArrayList(3);
        ArrayList counts = new ArrayList(3);
        StringBuilder text = new StringBuilder(end - index);
        // The scan runs over the normalized copy, so index and end are reset to cover that copy
        // instead of the caller's range.
        Normalize(chars, index, end, text);
        chars = text.ToString().ToCharArray();
        text.Length = 0;
        index = 0;
        end = chars.Length;

        while (index < end)
        {
            char current = chars[index];
            switch (current)
            {
                // A fill or padding marker takes two characters when one follows: the marker and the
                // character after it.
                case '*':
                case '_':
                    // Gathered date letters are closed off as a string part so the marker starts a
                    // fresh literal; plain text already in the buffer with no flag set joins the
                    // literal.
                    if (pendingText)
                    {
                        parts.Add(text.ToString());
                        text.Length = 0;
                        pendingText = false;
                    }
                    pendingLiteral = true;
                    text.Append(chars[index]);
                    index++;
                    if (index < end)
                    {
                        text.Append(chars[index]);
                        index++;
                    }
                    break;

                case 'G':
                case 'H':
                case 'd':
                case 'g':
                case 'h':
                case 'm':
                case 's':
                case 'y':
                    // Plain literal characters already in text with no flag set stay and join this
                    // letter run, so "yyyy-mm" ends up as one string part.
                    if (pendingLiteral)
                    {
                        FlushLiteral(parts, counts, text);
                        pendingLiteral = false;
                    }
                    pendingText = true;
                    text.Append(chars[index]);
                    index++;
                    break;

                case 'M':
                    {
                        // Counts the whole run so that exactly five becomes a LiteralSegment;
                        // "MMMM" or "MMMMMM" stays as letters in the current string part.
                        int first = index;
                        index++;
                        while (index < end && chars[index] == 'M')
                        {
                            index++;
                        }
                        if (index - first == 5)
                        {
                            AddSegment(parts, counts, text, pendingText, pendingLiteral, new LiteralSegment(context, null, null));
                            pendingText = false;
                            pendingLiteral = false;
                        }
                        else
                        {
                            if (pendingLiteral)
                            {
                                FlushLiteral(parts, counts, text);
                                pendingLiteral = false;
                            }
                            pendingText = true;
                            for (; first < index; first++)
                            {
                                text.Append('M');
                            }
                        }
                        break;
                    }

                case '[':
                    // [h], [m] and [s], in either case, become a CountSegment with unit 0, 1 or 2
                    // and mark the format as flagged; any other bracket goes to
                    // context.ParseBracket.
                    if (index + 1 < end)
                    {
                        int unit = -1;
                        switch (chars[index + 1])
                        {
                            case 'H':
                            case 'h':
                                unit = 0;
                                break;
                            case 'M':
                            case 'm':
                                unit = 1;
                                break;
                            case 'S':
                            case 's':
                                unit = 2;
                                break;
                        }
                        if (unit > -1)
                        {
                            flagged = true;
                            index += 2;
                            // The length counts the unit letters up to the closing bracket. For
                            // "[hh]" start is on the second 'h', the scan stops at ']' one step
                            // later and index moves past it, giving 2; "[h]" gives 1.
                            int start = index;
                            while (index < end && chars[index] != ']')
                            {
                                index++;
                            }
                            index++;
                            AddSegment(parts, counts, text, pendingText, pendingLiteral, new CountSegment(context, null, null, unit, index - start));
                            pendingText = false;
                            pendingLiteral = false;
                            break;
                        }
                    }
                    // Reached when the next character is not a unit letter and also when the
                    // bracket ends the format.
                    index = context.ParseBracket(chars, index, end, text, false);
                    break;

                case '.':
                    // A dot counts as fractional seconds only when the character before it is 's'
                    // and at least one '0' follows; the zero count goes into the OffsetSegment.
                    if (index > 0 && chars[index - 1] == 's')
                    {
                        index++;
                        int start = index;
                        while (index < end && chars[index] == '0')
                        {
                            index++;
                        }
                        if (index > start)
                        {
                            AddSegment(parts, counts, text, pendingText, pendingLiteral, new OffsetSegment(context, null, null, index - start));
                            pendingText = false;
                            pendingLiteral = false;
                            int digits = index - start;
                            // The offset is half the smallest shown unit: tenths use 50 ms,
                            // hundredths 5 ms, and three or more digits use 0, which turns
                            // rounding off in Format. Math.Min keeps the smallest when several
                            // fractions appear.
                            if (digits == 1)
                            {
                                cacheDuration = Math.Min(50, cacheDuration);
                            }
                            else if (digits == 2)
                            {
                                cacheDuration = Math.Min(5, cacheDuration);
                            }
                            else
                            {
                                cacheDuration = 0;
                            }
                        }
                        else
                        {
                            // The dot after 's' was already consumed above, so here it is only
                            // kept as text.
                            text.Append('.');
                        }
                    }
                    else
                    {
                        text.Append('.');
                        index++;
                    }
                    break;

                case 'A':
                case 'a':
                    // Needs two more characters for the shortest marker, "A/P"; a shorter tail
                    // goes to CopyLiteral.
                    if (index + 2 < chars.Length)
                    {
                        char next = chars[index + 1];
                        if (next == '/')
                        {
                            if (chars[index + 2] == 'p' || chars[index + 2] == 'P')
                            {
                                // The marker strings keep the case as written, so "a/p" yields "a"
                                // and "p".
                                AddSegment(parts, counts, text, pendingText, pendingLiteral, new RangeSegment(context, null, null, new string(chars, index, 1), new string(chars, index + 2, 1)));
                                pendingText = false;
                                pendingLiteral = false;
                                index += 3;
                                SetOption(TwelveHourClock, true);
                                break;
                            }
                        }
                        else if (next == 'M' || next == 'm')
                        {
                            // The enclosing test already covers index + 2, so only index + 4 needs
                            // a bounds check for "AM/PM"; each letter may be either case.
                            if (chars[index + 2] == '/' && index + 4 < chars.Length
                                && (chars[index + 3] == 'p' || chars[index + 3] == 'P')
                                && (chars[index + 4] == 'm' || chars[index + 4] == 'M'))
                            {
                                AddSegment(parts, counts, text, pendingText, pendingLiteral, new RangeSegment(context, null, null, new string(chars, index, 2), new string(chars, index + 3, 2)));
                                pendingText = false;
                                pendingLiteral = false;
                                SetOption(TwelveHourClock, true);
                                index += 5;
                                break;
                            }
                        }
                        else if (next == 'A' || next == 'a')
                        {
                            // Runs of three or more a's become a ConditionalSegment whose flag is
                            // true for four or more; "aa" alone falls through to CopyLiteral.
                            int stop = index + 2;
                            while (stop < chars.Length && (chars[stop] == 'A' || chars[stop] == 'a'))
                            {
                                stop++;
                            }
                            if (stop - index > 2)
                            {
                                AddSegment(parts, counts, text, pendingText, pendingLiteral, new ConditionalSegment(context, null, null, stop - index > 3));
                                pendingText = false;
                                pendingLiteral = false;
                                index = stop;
                                break;
                            }
                        }
                    }
                    index = CopyLiteral(chars, index, chars.Length, text);
                    break;

                case '\u4E0A':
                    // Matches five characters: this one, Markers.Morning[1], a slash, then
                    // Markers.Afternoon[0] and [1]; the match is handled like AM/PM.
                    if (index + 4 < chars.Length
                        && chars[index + 1] == Markers.Morning[1]
                        && chars[index + 2] == '/'
                        && chars[index + 3] == Markers.Afternoon[0]
                        && chars[index + 4] == Markers.Afternoon[1])
                    {
                        AddSegment(parts, counts, text, pendingText, pendingLiteral, new RangeSegment(context, null, null, new string(chars, index, 2), new string(chars, index + 3, 2)));
                        pendingText = false;
                        pendingLiteral = false;
                        SetOption(TwelveHourClock, true);
                        index += 5;
                    }
                    else
                    {
                        text.Append(chars[index]);
                        index++;
                    }
                    break;

                default:
                    index = CopyLiteral(chars, index, end, text);
                    break;
            }
        }

        // Closes whatever is left in text after the scan, with the same precedence as AddSegment.
        if (pendingText)
        {
            parts.Add(text.ToString());
        }
        else if (pendingLiteral)
        {
            FlushLiteral(parts, counts, text);
            pendingLiteral = false;
        }
        else if (text.Length > 0)
        {
            // Every path that adds a string or fill literal leaves a flag set, so with both clear
            // the last part came from AddSegment and is a SegmentTag; trailing plain text becomes
            // its suffix.
            if (parts.Count > 0)
            {
                ((SegmentTag)parts[parts.Count - 1]).SetSuffix(Unquote(text));
            }
            else
            {
                // A format with plain text only and no markers keeps it as a single string part.
                parts.Add(text.ToString());
            }
        }

        if (parts.Count > 0)
        {
            segments = new Segment[parts.Count];
            for (int i = 0; i < segments.Length; i++)
            {
                string part = parts[i] as string;
                if (part != null)
                {
                    char[] letters = part.ToCharArray();
                    // Hour letters are made to agree with the presence of an AM/PM marker: 'H'
                    // becomes 'h' with one and 'h' becomes 'H' without; the string is rebuilt only
                    // when ReplaceChar returns true.
                    if (HasOption(TwelveHourClock))
                    {
                        if (FormatSection.ReplaceChar(letters, 0, letters.Length, 'H', 'h'))
                        {
                            part = new string(letters);
                        }
                    }
                    else if (FormatSection.ReplaceChar(letters, 0, letters.Length, 'h', 'H'))
                    {
                        part = new string(letters);
                    }
                    segments[i] = new ReferenceSegment(context, part, false);
                    // Any string part marks the format complete; otherwise complete becomes true
                    // once some Date-kind segment reports IsComplete, and then stays true.
                    complete = true;
                }
                else
                {
                    segments[i] = (Segment)parts[i];
                    if (!complete && segments[i].GetKind() == FormatKind.Date)
                    {
                        complete = ((ExtendedFormat)segments[i]).IsComplete();
                    }
                }
            }
        }

        if (counts.Count > 0)
        {
            // Unboxes the counts into the array that GetIndexes returns and that Format hands to
            // an unresolved buffer.
            segmentIndexes = new int[counts.Count];
            for (int i = 0; i < segmentIndexes.Length; i++)
            {
                segmentIndexes[i] = (int)counts[i];
            }
        }

        // The cutoff is the latest value that can take the offset without passing
        // DateTime.MaxValue; with 500 it lies 500 ms before MaxValue.
        if (cacheDuration > 0)
        {
            cutoff = DateTime.MaxValue.AddMilliseconds(-cacheDuration);
        }
    }

    /// <summary>
    /// Closes pending text before adding the tag. Plain literal text with no flag set becomes the
    /// tag's prefix instead of its own part. Flags are passed by value, so callers clear their own
    /// copies afterwards.
    /// </summary>
    private void AddSegment(ArrayList parts, ArrayList counts, StringBuilder text, bool pendingText, bool pendingLiteral, SegmentTag tag)
    {
        if (pendingText)
        {
            parts.Add(text.ToString());
            text.Length = 0;
        }
        else if (pendingLiteral)
        {
            FlushLiteral(parts, counts, text);
        }
        else if (text.Length > 0)
        {
            tag.SetPrefix(Unquote(text));
        }
        parts.Add(tag);
    }

    private void FlushLiteral(ArrayList parts, ArrayList counts, StringBuilder text)
    {
        // The literal's counts are appended in order, so counts follows the order of the fill
        // literals in the format.
        TokenizedFormat literal = new TokenizedFormat(context, text.ToString());
        text.Length = 0;
        parts.Add(literal);
        int[] segmentCounts = literal.SegmentCounts();
        for (int i = 0; i < segmentCounts.Length; i++)
        {
            counts.Add(segmentCounts[i]);
        }
    }

    /// <summary>
    /// Strips double quotes and keeps what they enclose, and removes each backslash but keeps the
    /// character after it. A quoted "at" followed by x, backslash, y gives "atxy". An unclosed
    /// quote only loses its opening mark. The builder is cleared afterwards.
    /// </summary>
    private string Unquote(StringBuilder text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            char current = text[i];
            if (current == '"')
            {
                text.Remove(i, 1);
                while (i < text.Length)
                {
                    if (text[i] == '"')
                    {
                        text.Remove(i, 1);
                        // Stepping back makes the outer increment land on the character that
                        // followed the closing quote.
                        i--;
                        break;
                    }
                    i++;
                }
            }
            else if (current == '\\')
            {
                text.Remove(i, 1);
            }
        }
        string result = text.ToString();
        text.Length = 0;
        return result;
    }

    /// <summary>
    /// True after Parse found an elapsed-time bracket such as [h].
    /// </summary>
    public override bool IsFlagged()
    {
        return flagged;
    }

    public override bool IsComplete()
    {
        return complete;
    }

    public override FormatKind GetFormatKind()
    {
        return FormatKind.Date;
    }

    /// <summary>
    /// Passes the options to each segment Parse built, in order.
    /// </summary>
    public override void Apply(FormatOptions options)
    {
        foreach (Segment segment in segments)
        {
            segment.ApplyOptions(options);
        }
    }
}
