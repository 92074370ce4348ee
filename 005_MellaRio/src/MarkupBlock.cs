/*
 * Parses a format section that mixes date and time letters, AM/PM markers, bracketed elapsed
 * units, fractional-second digits and number fields into an ordered array of parts, then renders a
 * date by formatting each part in turn. The parse method runs first: it walks the preprocessed
 * format once, buffering letters and literal text and flushing that buffer as a date pattern, a
 * number tokenizer or a literal handed to a part whenever a special part begins. It leaves behind
 * the part array, the concatenated field widths of every tokenizer, a rounding step in
 * milliseconds and the overflow limit for that step. The format method reads all of these: it
 * rounds the date, asks the base class for a result, and builds the part text only when the base
 * reports Pending.
 */
using System;

#pragma warning disable 109
internal class MarkupBlock : ConditionalSection
{
    internal MarkupBlock(FormatContext context, string format) : base(context, format)
    {
    }

    /// <summary>
    /// Returns the field widths gathered from every number tokenizer during parsing, in part order;
    /// parsing does not assign it when no tokenizer reported widths.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName
    ]internal override int[] SegmentWidths()
    {
        return ahvb;
    }

    /// <summary>
    /// Rounds by adding ahvc milliseconds before formatting, so a value is carried to the next
    /// shown unit: with whole seconds the step is 500, and 12:00:00.600 becomes 12:00:01.100, which
    /// shows as 12:00:01. Rounding needs round set, a non-zero step and a true result from the flag
    /// method.
    /// </summary>
    internal override FormatResult3 __n5feceb66ffc86f38d952786c(FormatContext2 context, System.DateTime value, double number, bool round)
    {
        if (round && ahvc != 0 && __n5feceb66ffc86f38d952786c())
        {
            // Values above ahvd lie within ahvc ms of DateTime.MaxValue, where AddMilliseconds
            // would throw ArgumentOutOfRangeException; they go to the base unrounded with round
            // still set, and a Pending result receives the context's value instead of part text.
            if (value.CompareTo(ahvd) > 0)
            {
                FormatResult3 limited = base.__n5feceb66ffc86f38d952786c(context, value, number, round);
                if (limited.adix() == ErrorCode.Pending)
                {
                    limited.adiv(context.alzc());
                }
                return limited;
            }
            value = value.AddMilliseconds(ahvc);
        }
        // Round is passed as false because any rounding is already in value; a result other than
        // Pending is final and returned as is.
        FormatResult3 result = base.__n5feceb66ffc86f38d952786c(context, value, number, false);
        if (result.adix() != ErrorCode.Pending)
        {
            return result;
        }
        // The result carries the same widths that SegmentWidths exposes, when any were parsed.
        if (ahvb != null)
        {
            result.adiv(ahvb);
        }
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        int position = 0;
        // Parts are rendered in parse order and their text concatenated; non-Number parts format
        // the date themselves, while each Number part is a tokenizer formatted against a double
        // zero and merged through the helper overload, which carries position from one tokenizer
        // to the next.
        for (int index = 0; index < ahuy.Length; index++)
        {
            ErrorCode kind = ahuy[index].__nb17ef6d19c7a5b1ee83b907c();
            if (kind != ErrorCode.Number)
            {
                FormatResult3 part = ((ConditionalSection) ahuy[index]).__n5feceb66ffc86f38d952786c(context, value, number, false);
                text.Append(part.adiy());
            }
            else
            {
                position = __n5feceb66ffc86f38d952786c(result, ((TemplateTokenizer) ahuy[index]).__n5feceb66ffc86f38d952786c(context,
                    System.TypeCode.Double, (object) 0d), text, position);
            }
        }
        result.adiv(ErrorCode.Markup, text.ToString());
        return result;
    }

    /// <summary>
    /// Resets both flags and sets the rounding step to 500 ms before parsing, so a later
    /// fractional-seconds run can only lower it.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(char[] format, int start, int end)
    {
        ahuz = false;
        ahva = false;
        ahvc = 500;
        bool pendingDate = false;
        bool pendingNumber = false;
        System.Collections.ArrayList parts = new System.Collections.ArrayList(
            3);
        System.Collections.ArrayList widths = new System.Collections.ArrayList(
            3);
        System.Text.StringBuilder text = new System.Text.StringBuilder(end - 
            start);
        // ewl first rewrites the range into text; the loop then works on that copy with indexes
        // reset to run from 0 to its length, so all lookahead checks use the copy's length.
        ewl(format, start, end, text);
        format = text.ToString().ToCharArray();
        text.Length = 0;
        start = 0;
        end = format.Length;
        while (start < end)
        {
            char current = format[start];
            switch (current)
            {
            // Each of these characters also consumes the next one, so a pair such as _) stays
            // together in the buffered number text; a date run buffered before it is flushed as
            // its own pattern string first.
            case '_':
            case '*':
                if (pendingDate)
                {
                    parts.Add(text.ToString());
                    text.Length = 0;
                    pendingDate = false;
                }
                pendingNumber = true;
                text.Append(format[start]);
                start++;
                if (start < end)
                {
                    text.Append(format[start]);
                    start++;
                }
                break;
            case '.':
                // A '.' right after 's' starts fractional seconds: the run of zeros after it sets
                // the digit count, e.g. ss.00 gives a CountedBlock of 2 and a 5 ms step; one zero
                // gives 50 ms and three or more give 0, which turns rounding off. Math.Min keeps
                // the finest step when several runs occur. A '.' with no zeros after it stays
                // literal.
                if (start > 0 && format[start - 1] == 's')
                {
                    start++;
                    int digitsStart = start;
                    while (start < end && format[start] == '0')
                    {
                        start++;
                    }
                    if (start <= digitsStart)
                    {
                        text.Append('.');
                    }
                    else
                    {
                        AddPart(parts, widths, text, pendingDate, pendingNumber,
                            new CountedBlock(evw, null, null, start - digitsStart));
                        pendingDate = false;
                        pendingNumber = false;
                        switch (start - digitsStart)
                        {
                        case 1:
                            ahvc = Math.Min(50, ahvc);
                            break;
                        case 2:
                            ahvc = Math.Min(5, ahvc);
                            break;
                        default:
                            ahvc = 0;
                            break;
                        }
                    }
                }
                else
                {
                    text.Append('.');
                    start++;
                }
                break;
            case 'A':
            case 'a':
            {
                bool handled = false;
                // Every A form needs at least three characters from start; A/P and AM/PM add an
                // AmPmPart holding the two marker texts as written and set flag 128, which later
                // selects the hour-letter conversion.
                if (start + 2 < format.Length)
                {
                    char next = format[start + 1];
                    if (next == '/')
                    {
                        if (format[start + 2] == 'p' || format[start + 2] == 'P')
                        {
                            AddPart(parts, widths, text, pendingDate, pendingNumber,
                                new AmPmPart(evw, null, null, new string(format, start, 1), new string(format, start + 2, 1)));
                            pendingDate = false;
                            pendingNumber = false;
                            start += 3;
                            __n5feceb66ffc86f38d952786c((short) 128, true);
                            handled = true;
                        }
                    }
                    else if (next == 'M' || next == 'm')
                    {
                        if (format[start + 2] == '/' && start + 4 < format.Length
                            && (format[start + 3] == 'p' || format[start + 3] == 'P')
                            && (format[start + 4] == 'm' || format[start + 4] == 'M'))
                        {
                            AddPart(parts, widths, text, pendingDate, pendingNumber,
                                new AmPmPart(evw, null, null, new string(format, start, 2), new string(format, start + 3, 2)));
                            pendingDate = false;
                            pendingNumber = false;
                            __n5feceb66ffc86f38d952786c((short) 128, true);
                            start += 5;
                            handled = true;
                        }
                    }
                    else if (next == 'A' || next == 'a')
                    {
                        // A run of three or more A's becomes a DateFormatter, with the flag true
                        // for four or more; a run of exactly two falls through to evy like any
                        // unmatched A.
                        int last = start + 2;
                        while (last < format.Length && (format[last] == 'A' || format[last] == 'a'))
                        {
                            last++;
                        }
                        if (last - start > 2)
                        {
                            AddPart(parts, widths, text, pendingDate, pendingNumber,
                                new DateFormatter(evw, null, null, last - start > 3));
                            pendingDate = false;
                            pendingNumber = false;
                            start = last;
                            handled = true;
                        }
                    }
                }
                if (!handled)
                {
                    start = evy(format, start, format.Length, text);
                }
                break;
            }
            // This five-character marker pair is matched against MarkerKeys entries the same way
            // as AM/PM, producing an AmPmPart and setting flag 128; otherwise the character is
            // kept as literal text.
            case '\u4E0A':
                if (start + 4 < format.Length
                    && format[start + 1] == MarkerKeys.kpw[1]
                    && format[start + 2] == '/'
                    && format[start + 3] == MarkerKeys.kpx[0]
                    && format[start + 4] == MarkerKeys.kpx[1])
                {
                    AddPart(parts, widths, text, pendingDate, pendingNumber,
                        new AmPmPart(evw, null, null, new string(format, start, 2), new string(format, start + 3, 2)));
                    pendingDate = false;
                    pendingNumber = false;
                    __n5feceb66ffc86f38d952786c((short) 128, true);
                    start += 5;
                }
                else
                {
                    text.Append(format[start]);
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
                // Date letters end any buffered number text, because a pattern string and a
                // tokenizer can't share the buffer.
                if (pendingNumber)
                {
                    AddTokenizer(parts, widths, text);
                    pendingNumber = false;
                }
                pendingDate = true;
                text.Append(format[start]);
                start++;
                break;
            case 'M':
            {
                int first = start;
                start++;
                while (start < end && format[start] == 'M')
                {
                    start++;
                }
                // Exactly five M's become a MonthLetterPart; any other run length is buffered as
                // date letters, the M's appended one by one.
                if (start - first == 5)
                {
                    AddPart(parts, widths, text, pendingDate, pendingNumber,
                        new MonthLetterPart(evw, null, null));
                    pendingDate = false;
                    pendingNumber = false;
                }
                else
                {
                    if (pendingNumber)
                    {
                        AddTokenizer(parts, widths, text);
                        pendingNumber = false;
                    }
                    pendingDate = true;
                    for (; first < start; first++)
                    {
                        text.Append('M');
                    }
                }
                break;
            }
            case '[':
            {
                // Brackets opening with H, M or S in either case become an elapsed-unit part with
                // unit 0, 1 or 2; the length counted from the second letter through the closing
                // bracket equals the letter count, e.g. [hh] gives 2 and [s] gives 1. Other
                // brackets go to evw.adjl. ahuz records that such a part was found.
                int unit = -1;
                if (start + 1 < end)
                {
                    switch (format[start + 1])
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
                if (unit <= -1)
                {
                    start = evw.adjl(format, start, end, text, false);
                }
                else
                {
                    ahuz = true;
                    start += 2;
                    int first = start;
                    while (start < end && format[start] != ']')
                    {
                        start++;
                    }
                    start++;
                    AddPart(parts, widths, text, pendingDate, pendingNumber,
                        new DayFractionFormat(evw, null, null, unit, start - first));
                    pendingDate = false;
                    pendingNumber = false;
                }
                break;
            }
            default:
                start = evy(format, start, end, text);
                break;
            }
        }
        // After the loop the buffer is flushed as in AddPart: date letters as a pattern string,
        // number text as a tokenizer, and plain literal text attached to the last part through
        // ewq, or kept as a lone string part when no parts exist.
        if (pendingDate)
        {
            parts.Add(text.ToString());
        }
        else if (pendingNumber)
        {
            AddTokenizer(parts, widths, text);
        }
        else if (text.Length > 0)
        {
            if (parts.Count > 0)
            {
                ((DateFormatterBase) parts[parts.Count - 1]).ewq(Unquote(text));
            }
            else
            {
                parts.Add(text.ToString());
            }
        }
        if (parts.Count > 0)
        {
            ahuy = new TagNode[parts.Count];
            for (int index = 0; index < ahuy.Length; index++)
            {
                string pattern = parts[index] as string;
                if (pattern != null)
                {
                    char[] letters = pattern.ToCharArray();
                    // String parts become DateFormatProvider patterns. The converter is called
                    // with the hour letters in one order when flag 128 is set and the other order
                    // when not, and a new string is built only when it reports a change. Any
                    // pattern part sets ahva, as does a Markup-kind part whose own flag is true.
                    bool changed = __n5feceb66ffc86f38d952786c((short) 128)
                        ? FormatConverter.__n5feceb66ffc86f38d952786c(letters, 0, letters.Length, 'H', 'h')
                        : FormatConverter.__n5feceb66ffc86f38d952786c(letters, 0, letters.Length, 'h', 'H');
                    if (changed)
                    {
                        pattern = new string(letters);
                    }
                    ahuy[index] = new DateFormatProvider(evw, pattern, false);
                    ahva = true;
                }
                else
                {
                    ahuy[index] = (TagNode) parts[index];
                    if (!ahva && ahuy[index].__nb17ef6d19c7a5b1ee83b907c() == ErrorCode.Markup)
                    {
                        ahva = ((ConditionalSection) ahuy[index]).__n5feceb66ffc86f38d952786c();
                    }
                }
            }
        }
        if (widths.Count > 0)
        {
            ahvb = new int[widths.Count];
            for (int index = 0; index < ahvb.Length; index++)
            {
                ahvb[index] = (int) widths[index];
            }
        }
        // ahvd is the largest value that can take the step without overflow; with a step of 0 it
        // is left as it was, since rounding is skipped then.
        if (ahvc > 0)
        {
            ahvd = DateTime.MaxValue.AddMilliseconds(-ahvc);
        }
    }

    /// <summary>
    /// Flushes the buffer before a special part: date letters become their own pattern string and
    /// number text a tokenizer, while plain literal text is unquoted and handed to the part. The
    /// caller clears its pending flags afterwards.
    /// </summary>
    private void AddPart(System.Collections.ArrayList
        parts, System.Collections.ArrayList widths, System.Text.StringBuilder
        text, bool pendingDate, bool pendingNumber, DateFormatterBase part)
    {
        if (pendingDate)
        {
            parts.Add(text.ToString());
            text.Length = 0;
        }
        else if (pendingNumber)
        {
            AddTokenizer(parts, widths, text);
        }
        else if (text.Length > 0)
        {
            part.__n5feceb66ffc86f38d952786c(Unquote(text));
        }
        parts.Add(part);
    }

    /// <summary>
    /// Turns the buffer into a tokenizer, clears the buffer and appends the tokenizer's field
    /// widths to the shared list, so ahvb ends up holding every tokenizer's widths concatenated in
    /// part order.
    /// </summary>
    private void AddTokenizer(System.Collections.ArrayList
        parts, System.Collections.ArrayList widths, System.Text.StringBuilder
        text)
    {
        TemplateTokenizer tokenizer = new TemplateTokenizer(evw, text.ToString());
        text.Length = 0;
        parts.Add(tokenizer);
        int[] fieldWidths = tokenizer.FieldWidths();
        for (int index = 0; index < fieldWidths.Length; index++)
        {
            widths.Add(fieldWidths[index]);
        }
    }

    /// <summary>
    /// Strips quoting from literal text: quote marks are removed with the text between them kept
    /// verbatim, and a backslash outside quotes is removed while the character after it is kept and
    /// skipped, e.g. "x" followed by \y becomes xy. An unclosed quote keeps the rest unchanged. The
    /// builder is cleared before returning.
    /// </summary>
    private string Unquote(System.Text.StringBuilder
        text)
    {
        int index = 0;
        while (index < text.Length)
        {
            char current = text[index];
            if (current == '"')
            {
                text.Remove(index, 1);
                while (index < text.Length && text[index] != '"')
                {
                    index++;
                }
                if (index < text.Length)
                {
                    text.Remove(index, 1);
                    // Stepping back after removing the closing quote makes the increment land on
                    // the character that followed it.
                    index--;
                }
            }
            else
            {
                if (current == '\\')
                {
                    text.Remove(index, 1);
                }
            }
            index++;
        }
        string result = text.ToString();
        text.Length = 0;
        return result;
    }

    /// <summary>
    /// True once parsing has found a bracketed H, M or S unit.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override bool HasMarker()
    {
        return ahuz;
    }

    /// <summary>
    /// True when parsing produced a date pattern part or a Markup part whose own flag was true; it
    /// gates rounding in the format method.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override bool __n5feceb66ffc86f38d952786c()
    {
        return ahva;
    }

    /// <summary>
    /// Reports Markup, the code the parse loop looks for on child parts when deciding ahva.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override ErrorCode __n4e07408562bedb8b60ce05c1()
    {
        return ErrorCode.Markup;
    }

    /// <summary>
    /// Passes info to every parsed part in order.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(FormatInfo info)
    {
        TagNode[] nodes = ahuy;
        for (int index = 0; (index < nodes.Length); index++)
        {
            TagNode node = nodes[index];
            node.__n4523540f1504cd17100c4835(info);
        }
    }
}
