/// <summary>
/// Parses a date/time format pattern into an ordered array of parts and renders a DateTime through
/// them. Parse normalizes the pattern and groups runs of date letters into DatePartField parts. It
/// turns day-period markers, fractional seconds, elapsed-time brackets, five-letter months and runs
/// of three or more A into their own elements, and collects delimiter text into TemplateFormatter
/// parts whose counts become the indexes. ReadValue may shift the value by the rounding amount
/// chosen during parsing, asks the base class to resolve it, and joins the text of each part in
/// order. Parse must run before ReadValue, Accept or the flag queries, since they read the fields
/// and flags it sets.
/// </summary>
internal class DateTimeFormatField : FieldBase
{
    internal DateTimeFormatField(FormatContext context, string format) : base(context, format)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int[] Indexes()
    {
        // Null unless Parse built at least one delimiter TemplateFormatter with counts; otherwise
        // it holds the counts of all of them, in pattern order.
        return indexes;
    }

    internal override FormatResult ReadValue(FormatTarget target, System.DateTime value, double number, bool round)
    {
        // Rounding is only applied when requested, when Parse left a non-zero amount, and when a
        // letter group or pending part can show it.
        if (round && roundingMilliseconds != 0 && IsPending())
        {
            // roundingLimit is DateTime.MaxValue minus the rounding amount, so shifting a later
            // value would overflow AddMilliseconds; such values go to the base with rounding still
            // requested and no shift.
            if (value.CompareTo(roundingLimit) > 0)
            {
                FormatResult result = base.ReadValue(target, value, number, round);
                if (result.GetFormat() == ValueFormat.Resolved)
                {
                    // This path takes its indexes from the target instead of this field's own.
                    result.SetIndexes(target.GetIndexes());
                }
                return result;
            }
            // Worked example: with a pattern ending in ss.0 the shift is 50 ms, so 10:00:00.960 is
            // rendered as 10:00:01.010.
            value = value.AddMilliseconds(roundingMilliseconds);
        }
        // Rounding was handled above, so the base is asked without it; any result other than
        // Resolved is passed back unchanged.
        FormatResult asn = base.ReadValue(target, value, number, false);
        if (asn.GetFormat() != ValueFormat.Resolved)
        {
            return asn;
        }
        if (indexes != null)
        {
            // This field's own delimiter counts replace whatever indexes the base result carried.
            asn.SetIndexes(indexes);
        }
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        int num = 0;
        // Each part renders in pattern order and the texts are concatenated into one string.
        for (int num2 = 0; num2 < fields.Length; num2++)
        {
            if (fields[num2].Kind() != ValueFormat.Number)
            {
                FormatResult partResult = ((FieldBase)(object)fields[num2]).ReadValue(target, value, number, false);
                stringBuilder.Append(partResult.GetText());
            }
            else
            {
                // Numeric parts are formatted from 0 as a Double and merged by AppendNumber, whose
                // return value is carried in num to the next numeric part, starting from 0.
                num = AppendNumber(asn, ((TemplateFormatter)(object)fields[num2]).Format(target, System.TypeCode.Double, 0d), stringBuilder, num);
            }
        }
        // The joined text replaces the resolved value, and the result is marked as a DateTime.
        asn.SetValue(ValueFormat.DateTime, stringBuilder.ToString());
        return asn;
    }

    protected override void Parse(char[] chars, int start, int end)
    {
        // State is reset so each parse starts fresh; 500 ms is the whole-second rounding, lowered
        // below when fractional-second digits appear.
        flagged = false;
        pending = false;
        roundingMilliseconds = 500;
        bool groupPassed = false;
        bool nonquotedDelimiter = false;
        // arrayList collects parts in order: a string is a run of date letters, anything else is a
        // FormatElement; arrayList2 collects the counts of each delimiter TemplateFormatter.
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList(3);
        System.Collections.ArrayList arrayList2 = new System.Collections.ArrayList(3);
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(end - start);
        // The scan works on the normalized copy, so start and end are rebased to cover all of it.
        Normalize(chars, start, end, stringBuilder);
        chars = stringBuilder.ToString().ToCharArray();
        stringBuilder.Length = 0;
        start = 0;
        end = chars.Length;
        while (start < end)
        {
            char c = chars[start];
            switch (c)
            {
                // A * or _ takes the following character with it, so two characters are copied; an
                // open letter group is closed first so the delimiter run starts its own part.
                case '*':
                case '_':
                    if (groupPassed)
                    {
                        arrayList.Add(stringBuilder.ToString());
                        stringBuilder.Length = 0;
                        groupPassed = false;
                    }
                    nonquotedDelimiter = true;
                    stringBuilder.Append(chars[start]);
                    start++;
                    if (start < end)
                    {
                        stringBuilder.Append(chars[start]);
                        start++;
                    }
                    break;
                case '.':
                    // A dot right after s starts fractional seconds, and the number of zeros after
                    // it is the digit count.
                    if (start > 0 && chars[start - 1] == 's')
                    {
                        start++;
                        int zeroStart = start;
                        while (start < end && chars[start] == '0')
                        {
                            start++;
                        }
                        // With no zeros the dot stays literal; start is already past it, so
                        // nothing is read twice.
                        if (start <= zeroStart)
                        {
                            stringBuilder.Append('.');
                            break;
                        }
                        Append(arrayList, arrayList2, stringBuilder, groupPassed, nonquotedDelimiter, new OffsetItem(DefaultFormats, null, null, start - zeroStart));
                        groupPassed = false;
                        nonquotedDelimiter = false;
                        // Rounding becomes half the smallest shown unit: 500 ms for seconds, 50
                        // for s.0, 5 for s.00; three or more digits turn the shift off. Math.Min
                        // keeps the smallest amount if several fraction groups appear.
                        switch (start - zeroStart)
                        {
                            case 1:
                                roundingMilliseconds = System.Math.Min(50, roundingMilliseconds);
                                break;
                            case 2:
                                roundingMilliseconds = System.Math.Min(5, roundingMilliseconds);
                                break;
                            default:
                                roundingMilliseconds = 0;
                                break;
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
                    // Each form below needs at least three characters from here; shorter tails
                    // fall through to literal text.
                    if (start + 2 < chars.Length)
                    {
                        char next = chars[start + 1];
                        // A/P gives single-letter period names; option 128 records that a day
                        // period exists, which later turns H into h in letter groups.
                        if (next == '/')
                        {
                            if (chars[start + 2] == 'p' || chars[start + 2] == 'P')
                            {
                                Append(arrayList, arrayList2, stringBuilder, groupPassed, nonquotedDelimiter, new DayPeriodFormat(DefaultFormats, null, null, new string(chars, start, 1), new string(chars, start + 2, 1)));
                                groupPassed = false;
                                nonquotedDelimiter = false;
                                start += 3;
                                SetOption(128, true);
                                break;
                            }
                        }
                        else if (next == 'M' || next == 'm')
                        {
                            // AM/PM needs two more characters than A/P, so it checks its own bound
                            // before reading them.
                            if (chars[start + 2] == '/' && start + 4 < chars.Length && (chars[start + 3] == 'p' || chars[start + 3] == 'P') && (chars[start + 4] == 'm' || chars[start + 4] == 'M'))
                            {
                                Append(arrayList, arrayList2, stringBuilder, groupPassed, nonquotedDelimiter, new DayPeriodFormat(DefaultFormats, null, null, new string(chars, start, 2), new string(chars, start + 3, 2)));
                                groupPassed = false;
                                nonquotedDelimiter = false;
                                SetOption(128, true);
                                start += 5;
                                break;
                            }
                        }
                        else if (next == 'A' || next == 'a')
                        {
                            // A run of three or more A/a becomes a FlaggedItem whose flag is true
                            // for four or more letters, such as AAAA; a run of two falls through
                            // as literal text.
                            int stop = start + 2;
                            while (stop < chars.Length && (chars[stop] == 'A' || chars[stop] == 'a'))
                            {
                                stop++;
                            }
                            if (stop - start > 2)
                            {
                                Append(arrayList, arrayList2, stringBuilder, groupPassed, nonquotedDelimiter, new FlaggedItem(DefaultFormats, null, null, stop - start > 3));
                                groupPassed = false;
                                nonquotedDelimiter = false;
                                start = stop;
                                break;
                            }
                        }
                    }
                    start = AppendLiteral(chars, start, chars.Length, stringBuilder);
                    break;
                case '\u4E0A':
                    // Matches this character, the second character of DayPeriodNames.Morning, a
                    // slash and both characters of DayPeriodNames.Afternoon; anything else is
                    // copied literally.
                    if (start + 4 < chars.Length && chars[start + 1] == DayPeriodNames.Morning[1] && chars[start + 2] == '/' && chars[start + 3] == DayPeriodNames.Afternoon[0] && chars[start + 4] == DayPeriodNames.Afternoon[1])
                    {
                        Append(arrayList, arrayList2, stringBuilder, groupPassed, nonquotedDelimiter, new DayPeriodFormat(DefaultFormats, null, null, new string(chars, start, 2), new string(chars, start + 3, 2)));
                        groupPassed = false;
                        nonquotedDelimiter = false;
                        SetOption(128, true);
                        start += 5;
                    }
                    else
                    {
                        stringBuilder.Append(chars[start]);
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
                    // A date letter ends any pending delimiter run, which becomes its own
                    // TemplateFormatter part, and then joins the current letter group.
                    if (nonquotedDelimiter)
                    {
                        Append(arrayList, arrayList2, stringBuilder);
                        nonquotedDelimiter = false;
                    }
                    groupPassed = true;
                    stringBuilder.Append(chars[start]);
                    start++;
                    break;
                case 'M':
                    {
                        // Exactly five Ms become a MonthInitialFormat; any other run length stays
                        // in the letter group as that many Ms.
                        int first = start;
                        start++;
                        while (start < end && chars[start] == 'M')
                        {
                            start++;
                        }
                        if (start - first == 5)
                        {
                            Append(arrayList, arrayList2, stringBuilder, groupPassed, nonquotedDelimiter, new MonthInitialFormat(DefaultFormats, null, null));
                            groupPassed = false;
                            nonquotedDelimiter = false;
                        }
                        else
                        {
                            if (nonquotedDelimiter)
                            {
                                Append(arrayList, arrayList2, stringBuilder);
                                nonquotedDelimiter = false;
                            }
                            groupPassed = true;
                            for (; first < start; first++)
                            {
                                stringBuilder.Append('M');
                            }
                        }
                        break;
                    }
                case '[':
                    {
                        // [h], [m] or [s] in either case starts an elapsed-time part of kind 0, 1
                        // or 2; other brackets go to DefaultFormats.ReadBracket.
                        int kind = -1;
                        if (start + 1 < end)
                        {
                            switch (chars[start + 1])
                            {
                                case 'H':
                                case 'h':
                                    kind = 0;
                                    break;
                                case 'M':
                                case 'm':
                                    kind = 1;
                                    break;
                                case 'S':
                                case 's':
                                    kind = 2;
                                    break;
                            }
                        }
                        if (kind > -1)
                        {
                            flagged = true;
                            start += 2;
                            // The width runs from just after the first letter through the closing
                            // bracket, which equals the letter count: [hh] gives 2, [h] gives 1.
                            // Without a closing bracket start ends one past end, which still stops
                            // the outer loop.
                            int letters = start;
                            while (start < end && chars[start] != ']')
                            {
                                start++;
                            }
                            start++;
                            Append(arrayList, arrayList2, stringBuilder, groupPassed, nonquotedDelimiter, new ElapsedTimeFormat(DefaultFormats, null, null, kind, start - letters));
                            groupPassed = false;
                            nonquotedDelimiter = false;
                        }
                        else
                        {
                            start = DefaultFormats.ReadBracket(chars, start, end, stringBuilder, false);
                        }
                        break;
                    }
                default:
                    start = AppendLiteral(chars, start, end, stringBuilder);
                    break;
            }
        }
        // Whatever remains is flushed: an open letter group, a delimiter run, or trailing literal
        // text, which becomes the suffix of the last part or a part of its own when there is none.
        if (groupPassed)
        {
            arrayList.Add(stringBuilder.ToString());
        }
        else if (nonquotedDelimiter)
        {
            Append(arrayList, arrayList2, stringBuilder);
            nonquotedDelimiter = false;
        }
        else if (stringBuilder.Length > 0)
        {
            if (arrayList.Count > 0)
            {
                ((FormatElement)arrayList[arrayList.Count - 1]).SetSuffix(Unescape(stringBuilder));
            }
            else
            {
                arrayList.Add(stringBuilder.ToString());
            }
        }
        if (arrayList.Count > 0)
        {
            fields = new Field[arrayList.Count];
            for (int i = 0; i < fields.Length; i++)
            {
                if (arrayList[i] is string)
                {
                    string s = (string)arrayList[i];
                    char[] letters = s.ToCharArray();
                    // When a day period was found every H in a letter group becomes h; without one
                    // every h becomes H, so hh:mm with no AM/PM is read as HH:mm.
                    if (HasOption(128))
                    {
                        if (CharUtil.Replace(letters, 0, letters.Length, 'H', 'h'))
                        {
                            s = new string(letters);
                        }
                    }
                    else if (CharUtil.Replace(letters, 0, letters.Length, 'h', 'H'))
                    {
                        s = new string(letters);
                    }
                    fields[i] = new DatePartField(DefaultFormats, s, false);
                    // Any letter group makes the whole field pending; otherwise pending comes from
                    // a DateTime-kind part that reports it.
                    pending = true;
                }
                else
                {
                    fields[i] = (Field)arrayList[i];
                    if (!pending && fields[i].Kind() == ValueFormat.DateTime)
                    {
                        pending = ((FieldBase)(object)fields[i]).IsPending();
                    }
                }
            }
        }
        if (arrayList2.Count > 0)
        {
            indexes = new int[arrayList2.Count];
            for (int i = 0; i < indexes.Length; i++)
            {
                indexes[i] = (int)arrayList2[i];
            }
        }
        // The limit keeps the shift in ReadValue below DateTime.MaxValue; with rounding 0 it is
        // never set or read.
        if (roundingMilliseconds > 0)
        {
            roundingLimit = System.DateTime.MaxValue.AddMilliseconds(-roundingMilliseconds);
        }
    }

    /// <summary>
    /// Closes the pending text before adding newPart: an open letter group becomes a string part, a
    /// delimiter run becomes a TemplateFormatter, and plain literal text is unescaped into
    /// newPart's prefix. The flags are passed by value, so callers reset their own copies
    /// afterwards.
    /// </summary>
    private void Append(System.Collections.ArrayList partsListText, System.Collections.ArrayList partsListDigital, System.Text.StringBuilder textCollector, bool groupPassed, bool nonquotedDelimiter, FormatElement newPart)
    {
        if (groupPassed)
        {
            partsListText.Add(textCollector.ToString());
            textCollector.Length = 0;
        }
        else if (nonquotedDelimiter)
        {
            Append(partsListText, partsListDigital, textCollector);
        }
        else if (textCollector.Length > 0)
        {
            newPart.SetPrefix(Unescape(textCollector));
        }
        partsListText.Add(newPart);
    }

    /// <summary>
    /// Turns the collected delimiter text into a TemplateFormatter part, empties the collector, and
    /// appends each of the formatter's counts to the index list in order.
    /// </summary>
    private void Append(System.Collections.ArrayList partsListText, System.Collections.ArrayList partsListDigital, System.Text.StringBuilder textCollector)
    {
        TemplateFormatter s = new TemplateFormatter(DefaultFormats, textCollector.ToString());
        textCollector.Length = 0;
        partsListText.Add(s);
        int[] array = s.Counts();
        for (int i = 0; i < array.Length; i++)
        {
            int num = array[i];
            partsListDigital.Add(num);
        }
    }

    /// <summary>
    /// Strips quote pairs and backslashes but keeps the characters they protect, then empties the
    /// builder, so "ab"\c gives abc. The character after a backslash is stepped over, so an escaped
    /// quote or backslash survives, and an unclosed quote only loses its opening mark.
    /// </summary>
    private string Unescape(System.Text.StringBuilder text)
    {
        int i = 0;
        while (i < text.Length)
        {
            char c = text[i];
            if (c == '"')
            {
                text.Remove(i, 1);
                while (i < text.Length && text[i] != '"')
                {
                    i++;
                }
                if (i < text.Length)
                {
                    text.Remove(i, 1);
                    // continue leaves i on the character that followed the closing quote, so it is
                    // examined rather than skipped.
                    continue;
                }
            }
            else if (c == '\\')
            {
                text.Remove(i, 1);
            }
            i++;
        }
        string result = text.ToString();
        text.Length = 0;
        return result;
    }

    /// <summary>
    /// Set once Parse has read an elapsed-time bracket such as [h].
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsFlagged()
    {
        return flagged;
    }

    /// <summary>
    /// Set by Parse when it produced a letter group or a DateTime-kind part that reports pending;
    /// ReadValue applies rounding only in that case.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsPending()
    {
        return pending;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override ValueFormat Kind()
    {
        return ValueFormat.DateTime;
    }

    /// <summary>
    /// Forwards the options to every parsed part, in pattern order.
    /// </summary>
    public override void Accept(FormatOptions options)
    {
        Field[] array = fields;
        foreach (Field field in array)
        {
            field.Accept(options);
        }
    }
}
