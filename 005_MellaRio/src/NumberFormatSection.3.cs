/*
 * Formats numbers as fractions made of an optional whole part, a numerator and a denominator,
 * following a spreadsheet number-format pattern. Parse first normalizes the pattern with
 * PrepareFormat and scans it once to find where the whole-number digits end, where the slash sits
 * and whether question-mark padding applies. It then walks the pattern again to build separate
 * sub-formatters for the whole part, numerator and denominator, plus a whole-only layout for
 * values with no visible fraction. The denominator field holds either a fixed denominator read
 * from literal digits or, when negative, the count of denominator placeholders that bounds the
 * search in FindDenominator. Round and Format both rely on fields that Parse fills, so Parse must
 * run first.
 */
using System;
using System.Text;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Number format section that writes values as fractions
/// </summary>
internal partial class NumberFormatSection : FormatSection
{
    internal NumberFormatSection(FormatContext context, string format)
        : base(context, format)
    {
    }

    /// <summary>
    /// Returns the offsets gathered from the non-plain sub-parsers during Parse, which assigns the
    /// array only when at least one of them reported offsets.
    /// </summary>
    internal override int[] GetIntArray()
    {
        return offsets;
    }

    /// <summary>
    /// Splits the format into whole, numerator and denominator parts
    /// </summary>
    protected override void Parse(char[] format, int start, int end)
    {
        // Works on a prepared copy of the pattern, so start and end are reset to cover that copy
        // instead of the caller's range.
        StringBuilder sb = new StringBuilder(end - start);
        PrepareFormat(format, start, end, sb);
        format = sb.ToString().ToCharArray();
        start = 0;
        end = format.Length;
        sb.Length = 0;

        // integerEnd marks the end of the whole-number digits, found when a digit run is followed
        // by a gap and then another placeholder; last is the index just past the latest
        // placeholder, or -1 before any.
        int integerEnd = -1;
        int slashPos = -1;
        int last = -1;
        // questionMarks means the numerator's ? widths must be mirrored as spacing in the
        // whole-only layout; padded means a part right of the whole number uses ?; allPadded
        // checks that no # or 0 comes before the first ? in the denominator.
        bool questionMarks = false;
        bool padded = false;
        bool allPadded = false;
        while (start < end)
        {
            char ch = format[start];
            if (ch == '#' || ch == '0')
            {
                // A placeholder after a gap means the earlier run was the whole part. Example: in
                // "# 0/0" the # leaves last at 1, the space is skipped, and the 0 at index 2 sets
                // integerEnd to 1.
                if (last > 0 && last < start)
                {
                    integerEnd = last;
                    questionMarks = false;
                }
                start++;
                last = start;
            }
            else if (ch == '?')
            {
                if (last > 0 && last < start)
                    integerEnd = last;
                questionMarks = true;
                start++;
                last = start;
            }
            else if (ch == '/')
            {
                slashPos = start;
                // Without a whole part the rest of this scan is irrelevant, so it stops and
                // padding stays off.
                if (integerEnd < 0)
                {
                    questionMarks = false;
                    start = end;
                }
                else if (questionMarks)
                {
                    padded = true;
                    start = end;
                }
                else
                {
                    start++;
                    last = -1;
                    allPadded = true;
                    // Scans the denominator: literals before any placeholder are skipped, digits 1
                    // to 9 after one stay part of it, and the first other character ends the scan.
                    while (start < end)
                    {
                        char next = format[start];
                        if (next == '#' || next == '0')
                        {
                            start++;
                            last = start;
                            if (!padded)
                                allPadded = false;
                        }
                        else if (next == '?')
                        {
                            padded = true;
                            start++;
                            last = start;
                        }
                        else if (last <= -1)
                            start = CharSequenceComparer.SkipLiteral(format, start, end);
                        else if (next > '0' && next <= '9')
                        {
                            start++;
                            last = start;
                        }
                        else
                            start = end;
                    }
                    // Padding found only in the denominator extends to the numerator only when the
                    // denominator's first placeholder is a ?.
                    if (padded && allPadded)
                        questionMarks = true;
                }
            }
            else
                start = CharSequenceComparer.SkipLiteral(format, start, end);
        }

        // The second pass rebuilds each part into sb in turn; plain stays true only while a part
        // is a simple contiguous digit run, which lets it use a ScientificFormatter instead of a
        // FormatParser whose offsets are collected.
        bool plain = true;
        bool hasZero = false;
        StringBuilder wholeFormat = null;
        bool wholePlain = true;
        ArrayList offsetList = new ArrayList();
        last = -1;
        start = 0;
        if (integerEnd > -1)
        {
            sb.Length = 0;
            while (start < integerEnd)
            {
                char ch = format[start];
                switch (ch)
                {
                    case '#':
                        if (last > -1 && last < start)
                            plain = false;
                        // Once a 0 has appeared, later # placeholders become 0 too, so "0#" is
                        // built as "00".
                        sb.Append(hasZero ? '0' : '#');
                        last = start + 1;
                        start++;
                        break;
                    case '0':
                        if (last > -1 && last < start)
                            plain = false;
                        hasZero = true;
                        sb.Append('0');
                        last = start + 1;
                        start++;
                        break;
                    case '?':
                        sb.Append('?');
                        plain = false;
                        last = start + 1;
                        start++;
                        break;
                    case '[':
                        start = Context.ReadBracket(format, start, end, sb, false);
                        break;
                    case '*':
                    case '_':
                        plain = false;
                        sb.Append(ch);
                        start++;
                        if (start < end)
                        {
                            sb.Append(format[start]);
                            start++;
                        }
                        break;
                    default:
                        start = CopyLiteral(format, start, end, sb);
                        break;
                }
            }

            // With padding, a separate whole-only layout copies the whole part with its last
            // placeholder forced to 0 and a trailing space, and the fraction widths are appended
            // to it below; without padding the last whole placeholder is forced to 0 in the part
            // itself.
            if (padded)
            {
                wholeFormat = new StringBuilder(format.Length);
                wholeFormat.Append(sb.ToString());
                if (!hasZero)
                    wholeFormat[integerEnd - 1] = '0';
                wholeFormat.Append(' ');
                wholePlain = plain;
            }
            else if (!hasZero)
                sb[integerEnd - 1] = '0';

            if (plain)
                integerSection = new ScientificFormatter(Context, sb.ToString());
            else
            {
                FormatParser parser = new FormatParser(Context, sb.ToString());
                AddOffsets(parser.GetIntArray(), offsetList);
                integerSection = parser;
                wholeOffsets = parser.GetIntArray();
            }
        }

        plain = true;
        hasZero = false;
        sb.Length = 0;
        last = -1;
        // The numerator runs from where the whole part stopped, or from 0, up to the slash. Writes
        // to wholeFormat here depend on questionMarks implying padded, which in turn implies a
        // whole part and therefore a created wholeFormat.
        while (start < slashPos)
        {
            char ch = format[start];
            switch (ch)
            {
                case '?':
                    sb.Append('?');
                    plain = false;
                    if (questionMarks)
                        wholeFormat.Append(' ');
                    last = sb.Length;
                    start++;
                    break;
                case '[':
                    start = Context.ReadBracket(format, start, end, sb, false);
                    break;
                case '*':
                case '_':
                    plain = false;
                    sb.Append(ch);
                    if (questionMarks)
                    {
                        wholePlain = false;
                        wholeFormat.Append(ch);
                    }
                    start++;
                    if (start < end)
                    {
                        sb.Append(format[start]);
                        if (questionMarks)
                            wholeFormat.Append(format[start]);
                        start++;
                    }
                    break;
                // A # before any 0 is not copied; last records the insert point as minus sb.Length
                // minus 2 so a single 0 can be put there afterwards.
                case '#':
                    if (hasZero)
                        sb.Append('0');
                    else
                        last = -sb.Length - 2;
                    start++;
                    break;
                case '0':
                    hasZero = true;
                    sb.Append('0');
                    if (questionMarks)
                    {
                        wholePlain = false;
                        wholeFormat.Append(RecordTableEnumerator.b("", 3));
                    }
                    start++;
                    break;
                default:
                    if (questionMarks)
                    {
                        wholePlain = false;
                        AppendSpacing(format, start, end, wholeFormat);
                    }
                    start = CopyLiteral(format, start, end, sb);
                    break;
            }
        }

        // Makes the numerator show at least one digit. Example: "##" leaves sb empty with last at
        // -2, so 0 is inserted at index 0; "?#" leaves sb as "?" with last at -3, giving "?0"; a ?
        // that was the latest placeholder is turned into 0 instead.
        if (!hasZero)
        {
            if (last > 0)
                sb[last - 1] = '0';
            else if (last < -1)
                sb.Insert(-last - 2, '0');
        }

        if (plain)
            numeratorSection = new ScientificFormatter(Context, sb.ToString());
        else
        {
            FormatParser parser = new FormatParser(Context, sb.ToString());
            AddOffsets(parser.GetIntArray(), offsetList);
            numeratorSection = parser;
        }
        if (questionMarks)
            wholeFormat.Append(RecordTableEnumerator.b("", 3));

        plain = true;
        hasZero = false;
        sb.Length = 0;
        last = -1;
        denominator = 0;
        int digits = 0;
        // Steps past the slash; denominator accumulates literal digits while digits counts
        // placeholders.
        start++;
        while (start < end)
        {
            char ch = format[start];
            switch (ch)
            {
                case '#':
                    // A placeholder after a gap in the denominator is not counted as a digit and
                    // does not move last.
                    if (last > -1 && last < start)
                        sb.Append(RecordTableEnumerator.b("", 3));
                    else
                    {
                        sb.Append(hasZero ? '0' : '#');
                        digits++;
                        last = start + 1;
                    }
                    start++;
                    break;
                case '0':
                    if (last > -1 && last < start)
                        sb.Append(RecordTableEnumerator.b("", 3));
                    else
                    {
                        hasZero = true;
                        sb.Append('0');
                        digits++;
                        // A 0 right after literal digits extends the fixed denominator, so "/10"
                        // reads 1 and then becomes 10.
                        if (denominator > 0)
                            denominator *= 10;
                        last = start + 1;
                    }
                    if (padded)
                    {
                        wholePlain = false;
                        wholeFormat.Append(RecordTableEnumerator.b("", 3));
                    }
                    start++;
                    break;
                case '?':
                    if (last > -1 && last < start)
                        sb.Append(RecordTableEnumerator.b("", 3));
                    else
                    {
                        sb.Append('?');
                        digits++;
                        plain = false;
                        if (padded)
                            wholeFormat.Append(' ');
                        last = start + 1;
                    }
                    start++;
                    break;
                case '[':
                    start = Context.ReadBracket(format, start, end, sb, false);
                    break;
                case '*':
                case '_':
                    plain = false;
                    sb.Append(ch);
                    if (padded)
                    {
                        wholePlain = false;
                        wholeFormat.Append(ch);
                    }
                    start++;
                    if (start < end)
                    {
                        sb.Append(format[start]);
                        if (padded)
                            wholeFormat.Append(format[start]);
                        start++;
                    }
                    break;
                default:
                    // Digits 1 to 9 form a fixed denominator only when they start the part or
                    // directly follow the previous digit. Example: "/25" gives 2 and then 2 * 10 +
                    // 5 = 25.
                    if ((last < 0 || last == start) && ch > '0' && ch <= '9')
                    {
                        if (denominator > 0)
                            denominator = denominator * 10 + (ch - '0');
                        else
                            denominator = ch - '0';
                        sb.Append(ch);
                        last = start + 1;
                        start++;
                    }
                    else
                    {
                        // Literals after denominator placeholders are mirrored into the whole-only
                        // layout as spacing so both layouts keep the same width.
                        if (padded && last > -1)
                        {
                            wholePlain = false;
                            AppendSpacing(format, start, end, wholeFormat);
                        }
                        start = CopyLiteral(format, start, end, sb);
                    }
                    break;
            }
        }

        if (denominator != 0)
            denominatorSection = new SegmentFormatter(Context, sb.ToString());
        else
            denominatorSection = CreateDenominatorSection(plain, sb, offsetList);
        // A zero denominator becomes minus the placeholder count, so "??" stores -2 and
        // FindDenominator later tries denominators below 100.
        if (denominator == 0)
            denominator = -digits;

        if (offsetList.Count > 0)
        {
            offsets = new int[offsetList.Count];
            for (int k = 0; k < offsets.Length; k++)
                offsets[k] = (int)offsetList[k];
        }

        // Without padding the whole-only case reuses integerSection, which is null when the
        // pattern has no whole part.
        if (padded)
        {
            if (wholePlain)
                wholeSection = new ScientificFormatter(Context, wholeFormat.ToString());
            else
            {
                FormatParser parser = new FormatParser(Context, wholeFormat.ToString());
                wholeOffsets = parser.GetIntArray();
                wholeSection = parser;
            }
        }
        else if (integerSection != null)
            wholeSection = integerSection;
    }

    /// <summary>
    /// Adds spacing for one literal to the whole-only layout without advancing the caller, which
    /// then moves past it with CopyLiteral. Each character follows an underscore, which in
    /// number-format syntax reserves that character's width; a quoted run yields one pair per
    /// character and a backslash escape yields one pair.
    /// </summary>
    private void AppendSpacing(char[] format, int pos, int end, StringBuilder sb)
    {
        char ch = format[pos];
        if (ch == '"')
        {
            pos++;
            while (pos < end && format[pos] != '"')
            {
                sb.Append('_');
                sb.Append(format[pos]);
                pos++;
            }
            return;
        }
        if (ch == '\\')
        {
            sb.Append('_');
            pos++;
            if (pos < end)
                sb.Append(format[pos]);
            return;
        }
        sb.Append('_');
        sb.Append(ch);
    }

    /// <summary>
    /// Builds the denominator formatter for the variable case, adding the parser's offsets when it
    /// is not plain, and clears sb for reuse.
    /// </summary>
    private FormatSection CreateDenominatorSection(bool plain, StringBuilder sb, ArrayList offsetList)
    {
        FormatSection section;
        if (plain)
            section = new ScientificFormatter(Context, sb.ToString());
        else
        {
            ScientificSection parsed = new ScientificSection(Context, sb.ToString());
            AddOffsets(parsed.GetIntArray(), offsetList);
            section = parsed;
        }
        sb.Length = 0;
        return section;
    }

    /// <summary>
    /// Appends the values to the list in order; a null array adds nothing.
    /// </summary>
    private void AddOffsets(int[] values, ArrayList list)
    {
        if (values != null)
        {
            for (int i = 0; i < values.Length; i++)
                list.Add(values[i]);
        }
    }

    /// <summary>
    /// Rounds to the nearest fraction the format can show, working on the magnitude and restoring
    /// the sign afterwards. Example: 2.3 with a fixed denominator of 4 gives floor(9.2 + 0.5) / 4 =
    /// 2.25. A variable denominator is chosen from the fractional part only.
    /// </summary>
    protected override double Round(double value)
    {
        if (value == 0.0)
            return 0.0;
        bool negative = value < 0.0;
        if (negative)
            value = -value;
        int denom;
        if (denominator > 0)
            denom = denominator;
        else
            denom = FindDenominator(value - Math.Floor(value));
        value = Math.Floor(value * denom + 0.5) / denom;
        return negative ? -value : value;
    }

    /// <summary>
    /// With a whole part only the fractional remainder becomes the numerator; without one the
    /// numerator carries the whole value, so 2.5 with a fixed denominator of 4 is written as 10/4.
    /// </summary>
    internal override void Format(ConvertContext context, double value, FormatOutput output)
    {
        double numerator;
        int denom;
        int rounded;
        StringBuilder sb = new StringBuilder();
        bool negative = value < 0.0;
        if (negative)
            value = -value;
        double whole = Math.Floor(value);
        if (integerSection != null)
        {
            // An exact whole number skips the fraction and uses the whole-only layout.
            value -= whole;
            if (value == 0.0)
            {
                WriteWholeNumber(context, negative ? -whole : whole, output, sb);
                return;
            }
        }

        if (denominator > 0)
        {
            numerator = value * denominator;
            // A numerator that would round to 32768 or more is not written as a fraction; the
            // context's separator is written instead.
            if (numerator >= 32767.5)
            {
                output.Write(context.Separator());
                return;
            }
            if (integerSection != null)
            {
                rounded = (int)(numerator + 0.5);
                if (rounded == 0)
                {
                    WriteWholeNumber(context, negative ? -whole : whole, output, sb);
                    return;
                }
                // Rounding up to a full unit carries into the whole part. Example: 2.99 over 4
                // gives 3.96, which rounds to 4, so 3 is written alone.
                if (rounded == denominator)
                {
                    WriteWholeNumber(context, negative ? -whole - 1.0 : whole + 1.0, output, sb);
                    return;
                }
            }
            denom = denominator;
        }
        else
        {
            if (value == 0.0)
            {
                numerator = 0.0;
                denom = 1;
            }
            else
            {
                // With a whole part value is already the fraction; otherwise only the fractional
                // part picks the denominator while the numerator uses the full value, so 1.5 with
                // one placeholder picks 2 and writes 3/2.
                denom = FindDenominator(integerSection != null ? value : value - whole);
                numerator = value * denom;
            }
            rounded = (int)(numerator + 0.5);
            if (rounded == 0)
            {
                if (integerSection != null)
                {
                    WriteWholeNumber(context, negative ? -whole : whole, output, sb);
                    return;
                }
                // Without a whole part a fraction that rounds to zero falls back to a denominator
                // of 1.
                denom = 1;
            }
            else if (rounded == denom)
            {
                if (integerSection != null)
                {
                    WriteWholeNumber(context, negative ? -whole - 1.0 : whole + 1.0, output, sb);
                    return;
                }
                // Without a whole part a value that rounds to a full unit is written as 1 over 1.
                numerator = 1.0;
                denom = 1;
            }
        }

        int position = 0;
        if (offsets != null)
            output.Write(offsets);
        // The sign goes before the whole part and is then cleared so the numerator is formatted
        // unsigned; without a whole part the numerator carries the sign.
        if (integerSection != null)
        {
            if (negative)
                sb.Append('-');
            // AppendFormatted threads an output position from one part to the next, starting at 0.
            position = AppendFormatted(output, ((CharSequenceComparer)integerSection).FormatValue(context, TypeCode.Double, whole), sb, 0);
            negative = false;
        }
        position = AppendFormatted(output, ((CharSequenceComparer)numeratorSection).FormatValue(context, TypeCode.Double, negative ? -numerator : numerator), sb, position);
        sb.Append('/');
        if (denominatorSection != null)
            position = AppendFormatted(output, denominatorSection.FormatValue(context, TypeCode.Int32, denom), sb, position);
        // The whole part, numerator, slash and denominator are emitted together as one text token.
        output.Write(TokenKind.Text, sb.ToString().ToCharArray());
    }

    /// <summary>
    /// Writes a value with no visible fraction through wholeSection and its offsets; callers pass
    /// the sign already applied and any carry from rounding.
    /// </summary>
    private void WriteWholeNumber(ConvertContext context, double value, FormatOutput output, StringBuilder sb)
    {
        output.Write(wholeOffsets);
        AppendFormatted(output, ((CharSequenceComparer)wholeSection).FormatValue(context, TypeCode.Double, value), sb, 0);
        output.Write(TokenKind.Text, sb.ToString().ToCharArray());
    }

    /// <summary>
    /// Finds the denominator that gives the closest fraction within the allowed digits
    /// </summary>
    private int FindDenominator(double fraction)
    {
        // Only called while denominator holds minus the placeholder count, so limit is 10 raised
        // to that count and candidates run from 2 to limit - 1. The error is the distance from
        // fraction * candidate to the nearest integer, and only a strictly smaller error replaces
        // the best, so the smallest candidate wins ties. Example: 0.75 with one digit tries 2
        // (0.5), 3 (0.25) and 4 (0), returning 4; if limit is 2 or less, 2 is returned.
        int limit = (int)Math.Pow(10.0, -denominator);
        int best = 2;
        double bestError = 1.0;
        for (int candidate = 2; candidate < limit; candidate++)
        {
            double error = fraction * candidate;
            error -= Math.Floor(error);
            if (error >= 0.5)
                error = 1.0 - error;
            if (error < bestError)
            {
                bestError = error;
                best = candidate;
            }
        }
        return best;
    }

    /// <summary>
    /// Only the numerator and denominator formatters are visited; the whole part and the whole-only
    /// layout are not.
    /// </summary>
    public override void AcceptVisitor(ExpressionVisitor visitor)
    {
        numeratorSection.Accept(visitor);
        denominatorSection.Accept(visitor);
    }
}
