/*
 * Parses the date/time section of a number format into a list of elements, then renders a DateTime
 * through them. ParseChars first resolves delimited text. It then scans the characters. Runs of
 * date/time pattern letters become DateTimePattern elements. Fill or padding pairs become
 * WrappedTextFormatter elements, and their index maps are gathered into offsets. Fractional
 * seconds, AM/PM designators, MMMMM and elapsed [h]/[m]/[s] tokens become dedicated formatters.
 * Parsing also sets pending, finished, roundMilliseconds and roundLimit, which Tokenize reads when
 * it rounds the time and joins each element's output into a composite result.
 */
using System;
using System.Text;
using System.Collections;

/// <summary>
/// Represents the date/time section of an excel number format string.
/// </summary>
internal class DateTimeToken : TokenBase
{
    /// <summary>
    /// All parsing happens in ParseChars; the constructor only hands the parser and format text to
    /// the base.
    /// </summary>
    internal DateTimeToken(ColorParser parser, string str)
        : base(parser, str)
    {
    }


    #region Formatting

    /// <summary>
    /// offsets holds the index maps gathered by FlushNumber during parsing; it is null when no fill
    /// or padding pair was collected.
    /// </summary>
    internal override int[] Offsets()
    {
        return offsets;
    }

    /// <summary>
    /// Gets a composite result from the base, then rebuilds its text from the elements in order.
    /// Non-numeric elements format themselves, and numeric ones are merged by JoinSegments, which
    /// threads a running decimals count through successive calls. A result that is not composite is
    /// returned unchanged.
    /// </summary>
    internal override StyleRef Tokenize(FormatWriter writer, DateTime dateTime, double number, bool round)
    {
        StyleRef text;

        // Rounding applies only when requested, when the format shows a finite precision
        // (roundMilliseconds is 0 for three or more fraction digits) and when IsFinished reports
        // true.
        if (round && roundMilliseconds != 0 && IsFinished())
        {
            // Adding roundMilliseconds to a date later than roundLimit would pass
            // DateTime.MaxValue, so such dates go through the base with the round flag and skip
            // the element rebuild below.
            if (dateTime.CompareTo(roundLimit) > 0)
            {
                text = base.Tokenize(writer, dateTime, number, round);
                if (text.GetKind() == CellStyle3.Composite)
                {
                    // The fill text comes from the writer for composite results on this
                    // early-return path.
                    text.SetFillText(writer.GetFillText());
                }
                return text;
            }

            // Adds half a unit of the finest shown digit, so dropping the extra digits yields a
            // rounded value: with "ss.0" the step is 50 ms, and 12.96 s becomes 13.01 s, shown as
            // 13.0.
            dateTime = dateTime.AddMilliseconds((double)roundMilliseconds);
        }

        // round is passed as false because any rounding has already been applied to dateTime
        // above.
        StyleRef core = base.Tokenize(writer, dateTime, number, false);
        if (core.GetKind() != CellStyle3.Composite)
        {
            return core;
        }

        if (offsets != null)
        {
            core.SetOffsets(offsets);
        }

        StringBuilder builder = new StringBuilder();

        // decimals carries state from one JoinSegments call to the next across all numeric
        // elements.
        int decimals = 0;

        for (int i = 0; i < elements.Length; i++)
        {
            // Number-kind elements are the WrappedTextFormatter entries created by FlushNumber;
            // all others format themselves from the possibly rounded dateTime.
            if (elements[i].ResultKind() != CellStyle3.Number)
            {
                text = ((TokenBase)elements[i]).Tokenize(writer, dateTime, number, false);
                builder.Append(text.GetText());
            }
            else // Numeric type
            {
                // The numeric element is read through ConvertValue with a Double type code and a
                // 0.0 input; JoinSegments appends its output to builder and returns the updated
                // decimals.
                decimals = JoinSegments(core, ((ValueReaderBase)(WrappedTextFormatter)elements[i]).ConvertValue(writer, TypeCode.Double, 0.0), builder, decimals);
            }
        }

        // The concatenated text replaces the composite result, which is marked as DateTime.
        core.SetResult(CellStyle3.DateTime, builder.ToString());

        return core;
    }

    public override bool IsPending()
    {
        // pending is set by ParseChars when an elapsed-time token such as [h] is parsed.
        return pending;
    }

    public override bool IsFinished()
    {
        // finished is set by ParseChars once a plain pattern run or a finished DateTime-kind
        // element is present.
        return finished;
    }

    public override CellStyle3 Kind()
    {
        return CellStyle3.DateTime;
    }

    public override void Accept(Palette palette)
    {
        // The palette visits every element in element order.
        FormatElement[] items = elements;
        for (int i = 0; i < items.Length; i++)
        {
            items[i].Accept(palette);
        }
    }

    #endregion Formatting

    #region Parse methods

    /// <summary>
    /// Parses the date/time format string.
    /// </summary>
    /// <param name="chars">
    /// Array of characters contained in the format string.
    /// </param>
    /// <param name="start">
    /// Start of the characters to process.
    /// </param>
    /// <param name="last">
    /// Last character to process.
    /// </param>
    protected override void ParseChars(char[] chars, int start, int last)
    {
        int i, j, k, count, markStart, elapsedType;
        char c, next;
        string str;
        char[] value;
        bool handled;

        bool bPrevIsChar, bPrevIsNumChar;
        ArrayList formatInfoArray;
        ArrayList valuesArray;

        StringBuilder builder;

        // These are reset on each parse, so a reparse does not keep values from an earlier format.
        this.pending = false;
        this.finished = false;
        // 500 ms is half a second, the rounding step for whole seconds; a fractional-seconds token
        // lowers it.
        roundMilliseconds = 500;

        bPrevIsChar = false;
        bPrevIsNumChar = false; // Whether the previous char to be added to the StringBuilder is a number character

        formatInfoArray = new ArrayList(3);
        valuesArray = new ArrayList(3);

        builder = new StringBuilder(last - start);

        // ReadDelimitedText writes the processed text of chars[start..last) into builder, and the
        // scan below works on that result from index 0.
        this.ReadDelimitedText(chars, start, last, builder);
        chars = builder.ToString().ToCharArray();
        builder.Length = 0;
        start = 0;
        last = chars.Length;

        // Each case advances i itself, sometimes by several characters, so the loop header has no
        // increment.
        for (i = start; i < last; )
        {
            c = chars[i];

            switch (c)
            {
                case 'G':
                case 'H':
                case 'd':
                case 'g':
                case 'h':
                case 'm':
                case 's':
                case 'y':
                    // A pending fill run is flushed first, so pattern letters and fill pairs never
                    // share the buffer.
                    if (bPrevIsNumChar)
                    {
                        FlushNumber(formatInfoArray, valuesArray, builder);
                        bPrevIsNumChar = false;
                    }
                    bPrevIsChar = true;
                    builder.Append(chars[i]);
                    i++;
                    break;

                case '*':
                case '_':
                    // A '*' or '_' and the character after it form one pair; any pending pattern
                    // run is stored as a plain string entry first.
                    if (bPrevIsChar)
                    {
                        formatInfoArray.Add(builder.ToString());
                        builder.Length = 0;
                        bPrevIsChar = false;
                    }
                    bPrevIsNumChar = true;
                    builder.Append(chars[i]);
                    i++;
                    if (i < last)
                    {
                        builder.Append(chars[i]);
                        i++;
                    }
                    break;

                case '.':
                    // A '.' directly after 's' starts fractional seconds, whose zeros are counted:
                    // "ss.00" gives count 2.
                    if (i > 0 && chars[i - 1] == 's')
                    {
                        i++;
                        markStart = i;
                        while (i < last && chars[i] == '0')
                        {
                            i++;
                        }

                        count = i - markStart;
                        if (count > 0)
                        {
                            AddFormatter(formatInfoArray, valuesArray, builder, bPrevIsChar, bPrevIsNumChar, new CountMarker(parseContext, null, null, count));
                            bPrevIsChar = false;
                            bPrevIsNumChar = false;

                            // The step is half of the last shown digit: one zero gives 50 ms and
                            // two give 5 ms, while three or more turn rounding off. Math.Min keeps
                            // the finest step when several fraction parts appear.
                            switch (count)
                            {
                                case 1:
                                    roundMilliseconds = Math.Min(50, roundMilliseconds);
                                    break;
                                case 2:
                                    roundMilliseconds = Math.Min(5, roundMilliseconds);
                                    break;
                                default:
                                    roundMilliseconds = 0;
                                    break;
                            }
                        }
                        else
                        {
                            // No zeros follow, so the '.' is kept as text; i already points past
                            // it.
                            builder.Append('.');
                        }
                    }
                    else
                    {
                        builder.Append('.');
                        i++;
                    }
                    break;

                case 'A':
                case 'a':
                    handled = false;
                    // Each designator form needs at least three characters from i, which also
                    // keeps the chars[i + 2] reads below in range.
                    if (i + 2 < chars.Length)
                    {
                        next = chars[i + 1];
                        if (next == '/')
                        {
                            // "A/P" maps to single-letter designators taken from the format with
                            // their case; flag 128 records that a designator is present.
                            if (chars[i + 2] == 'p' || chars[i + 2] == 'P')
                            {
                                AddFormatter(formatInfoArray, valuesArray, builder, bPrevIsChar, bPrevIsNumChar, new AttributeItem(parseContext, null, null, new string(chars, i, 1), new string(chars, i + 2, 1)));
                                bPrevIsChar = false;
                                bPrevIsNumChar = false;
                                i += 3;
                                SetFlag((short)128, true);
                                handled = true;
                            }
                        }
                        else if (next == 'A' || next == 'a')
                        {
                            // k - i is the length of the A run: "AAA" gives a
                            // CultureAwareFormatter with false, four or more letters give true,
                            // and "AA" falls through to ReadIdentifier.
                            k = i + 2;
                            while (k < chars.Length && (chars[k] == 'A' || chars[k] == 'a'))
                            {
                                k++;
                            }

                            if (k - i > 2)
                            {
                                AddFormatter(formatInfoArray, valuesArray, builder, bPrevIsChar, bPrevIsNumChar, new CultureAwareFormatter(parseContext, null, null, k - i > 3));
                                bPrevIsChar = false;
                                bPrevIsNumChar = false;
                                i = k;
                                handled = true;
                            }
                        }
                        else if (next == 'M' || next == 'm')
                        {
                            // Matches the five-character "AM/PM" form in any letter case, and
                            // passes both halves to AttributeItem as written.
                            if (chars[i + 2] == '/' && i + 4 < chars.Length
                                && (chars[i + 3] == 'p' || chars[i + 3] == 'P')
                                && (chars[i + 4] == 'm' || chars[i + 4] == 'M'))
                            {
                                AddFormatter(formatInfoArray, valuesArray, builder, bPrevIsChar, bPrevIsNumChar, new AttributeItem(parseContext, null, null, new string(chars, i, 2), new string(chars, i + 3, 2)));
                                bPrevIsChar = false;
                                bPrevIsNumChar = false;
                                SetFlag((short)128, true);
                                i += 5;
                                handled = true;
                            }
                        }
                    }

                    if (!handled)
                    {
                        // A letters that form no designator are read as ordinary text.
                        i = ReadIdentifier(chars, i, chars.Length, builder);
                    }
                    break;

                case 'M':
                    markStart = i;
                    i++;
                    while (i < last && chars[i] == 'M')
                    {
                        i++;
                    }

                    // Only a run of exactly five M letters maps to a ReadyMarker; any other
                    // length, such as "MMM", stays in the pattern run with the same number of M
                    // letters.
                    if (i - markStart == 5)
                    {
                        AddFormatter(formatInfoArray, valuesArray, builder, bPrevIsChar, bPrevIsNumChar, new ReadyMarker(parseContext, null, null));
                        bPrevIsChar = false;
                        bPrevIsNumChar = false;
                    }
                    else
                    {
                        if (bPrevIsNumChar)
                        {
                            FlushNumber(formatInfoArray, valuesArray, builder);
                            bPrevIsNumChar = false;
                        }
                        bPrevIsChar = true;
                        for (; markStart < i; markStart++)
                        {
                            builder.Append('M');
                        }
                    }
                    break;

                case '[':
                    elapsedType = -1;
                    // '[' followed by h, m or s in either case starts an elapsed-time token;
                    // anything else, including a trailing '[', goes to ScanColor.
                    if (i + 1 < last)
                    {
                        switch (chars[i + 1])
                        {
                            case 'H':
                            case 'h':
                                elapsedType = 0;
                                break;
                            case 'M':
                            case 'm':
                                elapsedType = 1;
                                break;
                            case 'S':
                            case 's':
                                elapsedType = 2;
                                break;
                        }
                    }

                    if (elapsedType > -1)
                    {
                        // [hh], [mm] or [ss] format
                        pending = true;
                        // Skips '[' and the first letter, so i - j equals the letter count: "[hh]"
                        // gives 2 and "[h]" gives 1.
                        i += 2;
                        j = i;
                        while (i < last && chars[i] != ']')
                        {
                            i++;
                        }
                        i++;

                        AddFormatter(formatInfoArray, valuesArray, builder, bPrevIsChar, bPrevIsNumChar, new ElapsedTimeFormatter(parseContext, null, null, elapsedType, i - j));
                        bPrevIsChar = false;
                        bPrevIsNumChar = false;
                    }
                    else
                    {
                        // ScanColor handles the bracketed text and returns the index to resume
                        // from.
                        i = parseContext.ScanColor(chars, i, last, builder, false);
                    }
                    break;

                case '\u4E0A':
                    // Checks the next four characters against DesignatorText.Am[1], a slash and
                    // the first two characters of DesignatorText.Pm. A match becomes a
                    // two-character designator pair, and anything else is kept as text.
                    if (i + 4 < chars.Length
                        && chars[i + 1] == DesignatorText.Am[1]
                        && chars[i + 2] == '/'
                        && chars[i + 3] == DesignatorText.Pm[0]
                        && chars[i + 4] == DesignatorText.Pm[1])
                    {
                        AddFormatter(formatInfoArray, valuesArray, builder, bPrevIsChar, bPrevIsNumChar, new AttributeItem(parseContext, null, null, new string(chars, i, 2), new string(chars, i + 3, 2)));
                        bPrevIsChar = false;
                        bPrevIsNumChar = false;
                        SetFlag((short)128, true);
                        i += 5;
                    }
                    else
                    {
                        builder.Append(chars[i]);
                        i++;
                    }
                    break;

                default:
                    // ReadIdentifier appends the text it reads to builder and returns the next
                    // index.
                    i = ReadIdentifier(chars, i, last, builder);
                    break;
            }
        }

        // Closes the last open run as AddFormatter does, except that leftover literal text becomes
        // the suffix of the last entry, or a lone string entry when nothing else was parsed.
        if (bPrevIsChar)
        {
            formatInfoArray.Add(builder.ToString());
        }
        else if (bPrevIsNumChar)
        {
            FlushNumber(formatInfoArray, valuesArray, builder);
        }
        else if (builder.Length > 0)
        {
            if (formatInfoArray.Count > 0)
            {
                ((FormatterBase)formatInfoArray[formatInfoArray.Count - 1]).SetSuffix(StripQuotes(builder));
            }
            else
            {
                formatInfoArray.Add(builder.ToString());
            }
        }

        // Formatter objects are kept as elements, and each string entry becomes a DateTimePattern.
        if (formatInfoArray.Count > 0)
        {
            elements = new FormatElement[formatInfoArray.Count];
            for (j = 0; j < elements.Length; j++)
            {
                if (!(formatInfoArray[j] is string))
                {
                    elements[j] = (FormatElement)formatInfoArray[j];
                    // finished is taken from the first DateTime-kind element met while it is still
                    // false.
                    if (!finished && elements[j].ResultKind() == CellStyle3.DateTime)
                    {
                        finished = ((TokenBase)elements[j]).IsFinished();
                    }
                    continue;
                }

                str = (string)formatInfoArray[j];
                value = str.ToCharArray();
                // Flag 128 means a designator was parsed anywhere in the format. The call is then
                // made with 'H','h', and otherwise with 'h','H', so every run's hour letters
                // follow one rule. The string changes only when TryReplaceDelimiter returns true.
                if (HasFlag((short)128))
                {
                    if (ValueReaderBase.TryReplaceDelimiter(value, 0, value.Length, 'H', 'h'))
                    {
                        str = new string(value);
                    }
                }
                else if (ValueReaderBase.TryReplaceDelimiter(value, 0, value.Length, 'h', 'H'))
                {
                    str = new string(value);
                }

                elements[j] = new DateTimePattern(parseContext, str, false);
                // Any plain pattern run sets finished.
                finished = true;
            }
        }

        // The boxed ints collected by FlushNumber are copied in order; offsets is assigned only
        // when values exist.
        if (valuesArray.Count > 0)
        {
            int[] flags = new int[valuesArray.Count];
            for (int k2 = 0; k2 < flags.Length; k2++)
            {
                flags[k2] = (int)valuesArray[k2];
            }
            offsets = flags;
        }

        // roundLimit is the latest DateTime to which roundMilliseconds can be added without
        // passing DateTime.MaxValue; it is not assigned when rounding is off.
        if (roundMilliseconds > 0)
        {
            roundLimit = DateTime.MaxValue.AddMilliseconds((double)(-roundMilliseconds));
        }
    }


    /// <summary>
    /// Empties the buffer before appending format: a pattern run becomes a string entry, a fill run
    /// becomes a WrappedTextFormatter, and leftover literal text is unquoted and attached as
    /// format's prefix. Callers clear both flags afterwards because the buffer is then empty.
    /// </summary>
    private void AddFormatter(ArrayList formats, ArrayList values, StringBuilder builder, bool bPrevIsChar, bool bPrevIsNumChar, FormatterBase format)
    {
        if (bPrevIsChar)
        {
            formats.Add(builder.ToString());
            builder.Length = 0;
        }
        else if (bPrevIsNumChar)
        {
            FlushNumber(formats, values, builder);
        }
        else if (builder.Length > 0)
        {
            string strLast = StripQuotes(builder);

            format.SetPrefix(strLast);
        }
        formats.Add(format);
    }

    /// <summary>
    /// Turns the buffered fill text into a WrappedTextFormatter entry and clears the buffer. Each
    /// value from its GetIndexMap is appended to values, which ParseChars later copies into offsets
    /// in the same order.
    /// </summary>
    private void FlushNumber(ArrayList formats, ArrayList values, StringBuilder text)
    {
        int[] arr;
        WrappedTextFormatter tim;
        int time;
        int j;

        tim = new WrappedTextFormatter(parseContext, text.ToString());
        formats.Add(tim);
        text.Length = 0;

        arr = tim.GetIndexMap();

        for (j = 0; j < arr.Length; j++)
        {
            time = arr[j];
            values.Add(time);
        }
    }

    /// <summary>
    /// Empties the StringBuilder, removing \ escape characters and quotes.
    /// </summary>
    /// <param name="sb">
    /// StringBuilder to adjust.
    /// </param>
    /// <returns>String formatted</returns>
    private string StripQuotes(StringBuilder sb)
    {
        int i;
        char c;

        for (i = 0; i < sb.Length; i++)
        {
            c = sb[i];
            // A quoted span keeps its inner text and loses both quotes, and an unterminated quote
            // keeps the rest of the text: "ab"-c becomes ab-c.
            if (c == '\"')
            {
                sb.Remove(i, 1);
                while (i < sb.Length && sb[i] != '\"')
                {
                    i++;
                }
                if (i < sb.Length)
                {
                    sb.Remove(i, 1);
                    // The i-- offsets the loop increment, so the character that followed the
                    // closing quote is still examined.
                    i--;
                }
            }
            else if (c == '\\')
            {
                // Removing the backslash shifts the escaped character to i, and the loop increment
                // then skips it, so an escaped quote or backslash stays as text.
                sb.Remove(i, 1);
            }
        }
        string str = sb.ToString();
        sb.Length = 0;

        return str;
    }
    #endregion Parse methods
}
