/*
 * Turns a date and time format pattern into an ordered array of nodes, then renders values through
 * those nodes. Parse first runs Preprocess and then scans the result once. Runs of date letters
 * are gathered as plain pattern strings. Literal pairs, five-letter month runs, fractional
 * seconds, AM/PM markers, bracketed elapsed units and colour tags each become their own segment.
 * Loose text is folded into the next segment's prefix or the last segment's suffix. Parse also
 * sets the rounding amount timeoutMs, the offsets taken from literal index maps, and the InTag and
 * HasTrailingSpace flags, and Format relies on all of that state, so Parse must run first.
 */
using System;
using System.Collections;
using System.Text;

internal partial class EscapedTextParser : FormatterBase2
{
    /// <summary>
    /// Bit set through SetFlag once any AM/PM marker is parsed; HasFlag on it decides which case
    /// the hour letters are normalised to in the final pattern strings.
    /// </summary>
    private const short AmPmFlag = 128;

    internal EscapedTextParser(ExportOptions parent, string format) : base(parent, format)
    {
    }

    /// <summary>
    /// Holds the index entries copied from each literal segment's index map, in parse order; it
    /// stays null when no literal contributes any.
    /// </summary>
    internal override int[] Offsets
    {
        get => offsets;
    }

    /// <summary>
    /// For formulas the value is moved forward by timeoutMs, which is half the finest shown unit
    /// (500 ms with no fraction, 50 ms with one digit), so it rounds to the shown precision rather
    /// than being cut off. A value past expiry cannot take that addition within the DateTime range,
    /// so it goes straight to base.Format, and an Overflow result gets the context's overflow text.
    /// </summary>
    internal override FormatResult Format(EvalContext app, DateTime value, double number, bool forFormula)
    {
        if (forFormula && timeoutMs != 0 && HasDateParts())
        {
            if (value.CompareTo(expiry) > 0)
            {
                FormatResult rounded = base.Format(app, value, number, forFormula);
                if (rounded.GetKind() == CellDataType2.Overflow)
                    rounded.SetText(app.GetOverflowText());
                return rounded;
            }
            value = value.AddMilliseconds(timeoutMs);
        }
        // The base result is returned as is unless its kind is Overflow; only in that case is the
        // text rebuilt node by node below.
        FormatResult result = base.Format(app, value, number, false);
        if (result.GetKind() != CellDataType2.Overflow)
            return result;
        if (offsets != null)
            result.SetOffsets(offsets);
        StringBuilder stringBuilder = new StringBuilder();
        int position = 0;
        for (int i = 0; i < nodes.Length; i++)
        {
            // Number-kind nodes are evaluated as doubles and placed by AppendNumber, which returns
            // the next position. Every other node formats the possibly shifted value itself, and
            // its text is appended.
            if (nodes[i].Kind() == CellDataType2.Number)
                position = AppendNumber(result, ((ExtendedBranch)nodes[i]).Evaluate(app, TypeCode.Double, 0d), stringBuilder, position);
            else
                stringBuilder.Append(((FormatterBase2)nodes[i]).Format(app, value, number, false).GetText());
        }
        // The joined text replaces the result's value with kind DateTime.
        result.SetValue(CellDataType2.DateTime, stringBuilder.ToString());
        return result;
    }

    /// <summary>
    /// Scanning keeps two open states: pendingDate means the buffer holds date letters, and
    /// pendingLiteral means it holds a '*' or '_' pair. At most one of them is true, and switching
    /// kind flushes the buffer first. arrayList collects pattern strings and segments in order,
    /// while arrayList2 collects literal offsets.
    /// </summary>
    protected override void Parse(char[] text, int start, int end)
    {
        inTag = false;
        hasTrailingSpace = false;
        // Default rounding is half a second; a fractional-seconds field found below narrows it.
        timeoutMs = 500;
        bool pendingDate = false;
        bool pendingLiteral = false;
        ArrayList arrayList = new ArrayList(3);
        ArrayList arrayList2 = new ArrayList(3);
        StringBuilder stringBuilder = new StringBuilder(end - start);
        // Preprocess writes a rewritten copy into the buffer, and the scan then runs over that
        // copy from index 0.
        Preprocess(text, start, end, stringBuilder);
        text = stringBuilder.ToString().ToCharArray();
        stringBuilder.Length = 0;
        start = 0;
        end = text.Length;
        while (start < end)
        {
            char c = text[start];
            switch (c)
            {
                // '*' and '_' take the next character, if any, with them as one literal pair.
                case '*':
                case '_':
                    // Open date letters are closed off as one pattern string before the literal
                    // pair starts.
                    if (pendingDate)
                    {
                        arrayList.Add(stringBuilder.ToString());
                        stringBuilder.Length = 0;
                        pendingDate = false;
                    }
                    pendingLiteral = true;
                    stringBuilder.Append(text[start]);
                    start++;
                    if (start < end)
                    {
                        stringBuilder.Append(text[start]);
                        start++;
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
                    // A date letter ends any open literal pair, and consecutive date letters
                    // accumulate into one buffer.
                    if (pendingLiteral)
                    {
                        AddLiteral(arrayList, arrayList2, stringBuilder);
                        pendingLiteral = false;
                    }
                    pendingDate = true;
                    stringBuilder.Append(text[start]);
                    start++;
                    break;
                case 'M':
                    {
                        int monthStart = start;
                        start++;
                        while (start < end && text[start] == 'M')
                            start++;
                        // Exactly five Ms become their own segment. Any other run, such as MMM, is
                        // copied back into the date buffer letter by letter.
                        if (start - monthStart == 5)
                        {
                            AddSegment(arrayList, arrayList2, stringBuilder, pendingDate, pendingLiteral, new EmphasisSegment(Context, null, null));
                            pendingDate = false;
                            pendingLiteral = false;
                        }
                        else
                        {
                            if (pendingLiteral)
                            {
                                AddLiteral(arrayList, arrayList2, stringBuilder);
                                pendingLiteral = false;
                            }
                            pendingDate = true;
                            while (monthStart < start)
                            {
                                stringBuilder.Append('M');
                                monthStart++;
                            }
                        }
                        break;
                    }
                case '.':
                    // A dot right after 's' starts a fraction: the dot is consumed and the zeros
                    // after it are counted. With no zeros only the dot is kept. Otherwise, for
                    // example "ss.00" gives digits 2, and a fractional-seconds segment is added.
                    if (start > 0 && text[start - 1] == 's')
                    {
                        start++;
                        int fractionStart = start;
                        while (start < end && text[start] == '0')
                            start++;
                        if (start <= fractionStart)
                        {
                            stringBuilder.Append('.');
                        }
                        else
                        {
                            int digits = start - fractionStart;
                            AddSegment(arrayList, arrayList2, stringBuilder, pendingDate, pendingLiteral, new FractionalSecondsFormatter(Context, null, null, digits));
                            pendingDate = false;
                            pendingLiteral = false;
                            // timeoutMs becomes 50 for one digit, 5 for two and 0 for three or
                            // more; Math.Min keeps the finest value when several fractions appear.
                            switch (digits)
                            {
                                case 1:
                                    timeoutMs = Math.Min(50, timeoutMs);
                                    break;
                                case 2:
                                    timeoutMs = Math.Min(5, timeoutMs);
                                    break;
                                default:
                                    timeoutMs = 0;
                                    break;
                            }
                        }
                    }
                    else
                    {
                        stringBuilder.Append('.');
                        start++;
                    }
                    break;
                case 'A':
                case 'a':
                    {
                        // With fewer than three characters left from here there is no room for a
                        // marker, so the letter is handled as ordinary text.
                        if (start + 2 >= text.Length)
                        {
                            start = ParseEscaped(text, start, text.Length, stringBuilder);
                            break;
                        }
                        char next = text[start + 1];
                        // A/P becomes a marker segment built from the two one-letter strings as
                        // typed, and three characters are skipped.
                        if (next == '/' && (text[start + 2] == 'p' || text[start + 2] == 'P'))
                        {
                            AddSegment(arrayList, arrayList2, stringBuilder, pendingDate, pendingLiteral, new SpanSegment(Context, null, null, new string(text, start, 1), new string(text, start + 2, 1)));
                            pendingDate = false;
                            pendingLiteral = false;
                            start += 3;
                            SetFlag(AmPmFlag, true);
                        }
                        else if ((next == 'M' || next == 'm') && text[start + 2] == '/' && start + 4 < text.Length
                            && (text[start + 3] == 'p' || text[start + 3] == 'P')
                            && (text[start + 4] == 'm' || text[start + 4] == 'M'))
                        {
                            // In the AM/PM form the check on start + 4 comes before the reads at
                            // start + 3 and start + 4; both two-letter halves are kept as typed
                            // and five characters are skipped.
                            AddSegment(arrayList, arrayList2, stringBuilder, pendingDate, pendingLiteral, new SpanSegment(Context, null, null, new string(text, start, 2), new string(text, start + 3, 2)));
                            pendingDate = false;
                            pendingLiteral = false;
                            SetFlag(AmPmFlag, true);
                            start += 5;
                        }
                        else if (next == 'A' || next == 'a')
                        {
                            int dayEnd = start + 2;
                            while (dayEnd < text.Length && (text[dayEnd] == 'A' || text[dayEnd] == 'a'))
                                dayEnd++;
                            // dayEnd marks the end of the whole run of a/A letters. "aa" alone is
                            // ordinary text, "aaa" gives a segment built with false, and "aaaa" or
                            // longer gives one built with true, since dayEnd - start is then
                            // greater than 3.
                            if (dayEnd - start <= 2)
                            {
                                start = ParseEscaped(text, start, text.Length, stringBuilder);
                            }
                            else
                            {
                                AddSegment(arrayList, arrayList2, stringBuilder, pendingDate, pendingLiteral, new TextSegmentWriter(Context, null, null, dayEnd - start > 3));
                                pendingDate = false;
                                pendingLiteral = false;
                                start = dayEnd;
                            }
                        }
                        else
                        {
                            start = ParseEscaped(text, start, text.Length, stringBuilder);
                        }
                        break;
                    }
                case '\u4E0A':
                    // Five characters matching the AmMarker and PmMarker characters around a slash
                    // are handled like AM/PM; otherwise the character is kept as text.
                    if (start + 4 < text.Length && text[start + 1] == AngleUnits.AmMarker[1] && text[start + 2] == '/'
                        && text[start + 3] == AngleUnits.PmMarker[0] && text[start + 4] == AngleUnits.PmMarker[1])
                    {
                        AddSegment(arrayList, arrayList2, stringBuilder, pendingDate, pendingLiteral, new SpanSegment(Context, null, null, new string(text, start, 2), new string(text, start + 3, 2)));
                        pendingDate = false;
                        pendingLiteral = false;
                        SetFlag(AmPmFlag, true);
                        start += 5;
                    }
                    else
                    {
                        stringBuilder.Append(text[start]);
                        start++;
                    }
                    break;
                case '[':
                    {
                        // unit is 0, 1 or 2 for an hours, minutes or seconds bracket; -1 sends the
                        // bracket to ParseColor.
                        int unit = -1;
                        if (start + 1 < end)
                        {
                            switch (text[start + 1])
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
                        }
                        if (unit > -1)
                        {
                            inTag = true;
                            start += 2;
                            int unitStart = start;
                            // The scan runs to the closing bracket and one past it, so the width
                            // counts the letters inside. For "[hh]", unitStart is 2, the loop
                            // stops at index 3, start ends at 4, and the width is 2.
                            while (start < end && text[start] != ']')
                                start++;
                            start++;
                            AddSegment(arrayList, arrayList2, stringBuilder, pendingDate, pendingLiteral, new DurationFormatter(Context, null, null, unit, start - unitStart));
                            pendingDate = false;
                            pendingLiteral = false;
                        }
                        else
                        {
                            start = Context.ParseColor(text, start, end, stringBuilder, false);
                        }
                        break;
                    }
                default:
                    start = ParseEscaped(text, start, end, stringBuilder);
                    break;
            }
        }
        // Whatever is open at the end is flushed. Loose text with no open state becomes the last
        // item's suffix, or a plain pattern string if nothing was collected.
        if (pendingDate)
        {
            arrayList.Add(stringBuilder.ToString());
        }
        else if (pendingLiteral)
        {
            AddLiteral(arrayList, arrayList2, stringBuilder);
        }
        else if (stringBuilder.Length > 0)
        {
            if (arrayList.Count > 0)
                ((FormatSection)arrayList[arrayList.Count - 1]).SetSuffix(Unquote(stringBuilder));
            else
                arrayList.Add(stringBuilder.ToString());
        }
        if (arrayList.Count > 0)
        {
            nodes = new Branch[arrayList.Count];
            for (int i = 0; i < nodes.Length; i++)
            {
                if (arrayList[i] is string)
                {
                    string pattern = (string)arrayList[i];
                    char[] chars = pattern.ToCharArray();
                    // Hour letters in each pattern string are brought to one case, one way when an
                    // AM/PM marker was parsed and the other way otherwise. A new string is built
                    // only when ReplaceChars reports a change.
                    bool replaced = HasFlag(AmPmFlag)
                        ? ValueWriterBase.ReplaceChars(chars, 0, chars.Length, 'H', 'h')
                        : ValueWriterBase.ReplaceChars(chars, 0, chars.Length, 'h', 'H');
                    if (replaced)
                        pattern = new string(chars);
                    nodes[i] = new DateCellFormatter(Context, pattern, false);
                    // hasTrailingSpace becomes true for any pattern-string node; for other
                    // DateTime-kind nodes it follows their HasDateParts.
                    hasTrailingSpace = true;
                }
                else
                {
                    nodes[i] = (Branch)arrayList[i];
                    if (!hasTrailingSpace && nodes[i].Kind() == CellDataType2.DateTime)
                        hasTrailingSpace = ((FormatterBase2)nodes[i]).HasDateParts();
                }
            }
        }
        if (arrayList2.Count > 0)
        {
            offsets = new int[arrayList2.Count];
            for (int i = 0; i < offsets.Length; i++)
            {
                offsets[i] = (int)arrayList2[i];
            }
        }
        // expiry is the latest value that can take timeoutMs without passing DateTime.MaxValue,
        // which is the limit Format checks.
        if (timeoutMs > 0)
        {
            DateTime dateTime = DateTime.MaxValue;
            expiry = dateTime.AddMilliseconds(-timeoutMs);
        }
    }

    /// <summary>
    /// The open buffer is closed before the segment is added: a date run becomes its own string, a
    /// literal pair its own literal node, and loose text is unquoted into the segment's prefix. The
    /// flags arrive by value, so callers reset their own flags afterwards.
    /// </summary>
    private void AddSegment(ArrayList items, ArrayList offsetList, StringBuilder buffer, bool pendingDate, bool pendingLiteral, FormatSection segment)
    {
        if (pendingDate)
        {
            items.Add(buffer.ToString());
            buffer.Length = 0;
        }
        else if (pendingLiteral)
        {
            AddLiteral(items, offsetList, buffer);
        }
        else if (buffer.Length > 0)
        {
            segment.SetPrefix(Unquote(buffer));
        }
        items.Add(segment);
    }

    /// <summary>
    /// Builds a literal node from the buffer and clears the buffer. The node's index map is
    /// appended to offsetList, so offsets follow the order of the literals.
    /// </summary>
    private void AddLiteral(ArrayList items, ArrayList offsetList, StringBuilder buffer)
    {
        ExtendedBranch branch = new ExtendedBranch(Context, buffer.ToString());
        buffer.Length = 0;
        items.Add(branch);
        int[] array = branch.GetIndexMap();
        foreach (int value in array)
        {
            offsetList.Add(value);
        }
    }

    /// <summary>
    /// Strips quoting in place. Text between double quotes is kept as is, backslashes included,
    /// while outside quotes a backslash is dropped and the next character kept. For example, \"x
    /// becomes "x and "ab"c becomes abc; an unclosed quote keeps the rest of the text.
    /// </summary>
    private string Unquote(StringBuilder buffer)
    {
        int i = 0;
        while (i < buffer.Length)
        {
            char c = buffer[i];
            if (c == '"')
            {
                buffer.Remove(i, 1);
                while (i < buffer.Length)
                {
                    if (buffer[i] == '"')
                    {
                        buffer.Remove(i, 1);
                        // Stepping back cancels the outer increment, so the character that slid
                        // into the removed quote's place is examined next.
                        i--;
                        break;
                    }
                    i++;
                }
            }
            else if (c == '\\')
            {
                buffer.Remove(i, 1);
            }
            // After a backslash is removed, this step passes over the character it escaped so that
            // character is kept.
            i++;
        }
        string result = buffer.ToString();
        // The buffer is emptied so the caller can keep filling it.
        buffer.Length = 0;
        return result;
    }

    public override bool InTag
    {
        // True once Parse has met an [h], [m] or [s] elapsed unit.
        get => inTag;
    }

    public override bool HasTrailingSpace
    {
        get => hasTrailingSpace;
    }

    public override CellDataType2 DataType
    {
        get => CellDataType2.DateTime;
    }

    public override void Localize(LocaleFormatter buffer)
    {
        // Passes the visitor to each node in order, using the nodes that Parse built.
        Branch[] array = nodes;
        foreach (Branch branch in array)
        {
            branch.Accept(buffer);
        }
    }
}
