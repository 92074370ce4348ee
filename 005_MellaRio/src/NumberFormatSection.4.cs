/*
 * Parses a fraction number pattern and formats numbers as an optional whole part, a numerator, a
 * slash and a denominator. ParsePattern runs first: it splits the pattern at the slash into
 * integer, numerator and denominator sub-patterns and builds a sub-formatter for each. It also
 * records a fixed denominator, or a negative digit count that bounds the divisor search.
 * RoundValue and FormatNumber both pick the divisor the same way, through the fixed denominator or
 * Format(double), and FormatNumber routes whole-only results through AppendWhole and wholeFormat.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class NumberFormatSection : NumberFormatterBase
{
    internal NumberFormatSection(FormatBase owner, string pattern) : base(owner, pattern)
    {
    }

    /// <summary>
    /// Returns the codes gathered from non-simple sub-patterns during parsing; stays null when no
    /// sub-pattern produced any.
    /// </summary>
    internal override int[] GetCodes()
    {
        return codes;
    }

    protected override void ParsePattern(char[] pattern, int start, int end)
    {
        int stringKey = 10;
        // The pattern is first rewritten through Format, and every later index refers to that
        // rewritten text, not to the caller's array.
        var builder = new StringBuilder(end - start);
        Format(pattern, start, end, builder);
        pattern = builder.ToString().ToCharArray();
        start = 0;
        end = pattern.Length;
        builder.Length = 0;

        // numeratorStart ends the integer digit group, -1 when there is no integer part;
        // slashIndex marks the '/'; padded and blankFraction record where '?' placeholders occur
        // and decide whether a blank-fraction variant of the whole part is built.
        int numeratorStart = -1;
        int slashIndex = -1;
        int lastDigit = -1;
        bool padded = false;
        bool blankFraction = false;

        while (start < end)
        {
            char ch = pattern[start];
            if (ch == '#' || ch == '0')
            {
                // A digit that follows a gap after an earlier digit starts the numerator, so the
                // previous group is the integer part. For "0 0/0", the second '0' sets
                // numeratorStart to 1.
                if (lastDigit > 0 && lastDigit < start)
                {
                    numeratorStart = lastDigit;
                    padded = false;
                }
                start++;
                lastDigit = start;
            }
            else if (ch == '/')
            {
                slashIndex = start;
                // With no separate integer group the whole text before the slash is the numerator,
                // so scanning stops at once.
                if (numeratorStart < 0)
                {
                    padded = false;
                    start = end;
                }
                else if (padded)
                {
                    blankFraction = true;
                    start = end;
                }
                else
                {
                    start++;
                    lastDigit = -1;
                    bool denominatorPadded = true;
                    // Scans the denominator: '?' turns on blankFraction, and '#' or '0' seen
                    // before any '?' clears denominatorPadded. Literals are skipped only before
                    // the first digit, and a non-digit after the digits ends the scan.
                    while (start < end)
                    {
                        char next = pattern[start];
                        if (next == '#' || next == '0')
                        {
                            start++;
                            lastDigit = start;
                            if (!blankFraction)
                            {
                                denominatorPadded = false;
                            }
                        }
                        else if (next == '?')
                        {
                            blankFraction = true;
                            start++;
                            lastDigit = start;
                        }
                        else if (lastDigit <= -1)
                        {
                            start = FormatSection.SkipLiteral(pattern, start, end);
                        }
                        else if (next > '0' && next <= '9')
                        {
                            start++;
                            lastDigit = start;
                        }
                        else
                        {
                            start = end;
                        }
                    }
                    if (blankFraction && denominatorPadded)
                    {
                        padded = true;
                    }
                }
            }
            else if (ch == '?')
            {
                // A '?' after a gap also starts the numerator. It marks the scan as padded, which
                // the slash branch then turns into blankFraction.
                if (lastDigit > 0 && lastDigit < start)
                {
                    numeratorStart = lastDigit;
                }
                padded = true;
                start++;
                lastDigit = start;
            }
            else
            {
                start = FormatSection.SkipLiteral(pattern, start, end);
            }
        }

        bool simple = true;
        bool zeroSeen = false;
        StringBuilder blank = null;
        bool blankSimple = true;
        ArrayList codeList = new ArrayList();
        lastDigit = -1;
        start = 0;

        // Builds the integer sub-pattern from everything before numeratorStart. A '#' after any
        // '0' is written as '0', and a gap between digits, a '?' or a '*'/'_' pair makes the
        // pattern non-simple.
        if (numeratorStart > -1)
        {
            builder.Length = 0;
            while (start < numeratorStart)
            {
                char ch = pattern[start];
                switch (ch)
                {
                    case '#':
                        if (lastDigit > -1 && lastDigit < start)
                        {
                            simple = false;
                        }
                        builder.Append(zeroSeen ? '0' : '#');
                        lastDigit = start + 1;
                        start++;
                        break;
                    case '0':
                        if (lastDigit > -1 && lastDigit < start)
                        {
                            simple = false;
                        }
                        zeroSeen = true;
                        builder.Append('0');
                        lastDigit = start + 1;
                        start++;
                        break;
                    case '?':
                        builder.Append('?');
                        simple = false;
                        lastDigit = start + 1;
                        start++;
                        break;
                    case '[':
                        start = FormatSource.ParseBracket(pattern, start, end, builder, false);
                        break;
                    case '*':
                    case '_':
                        simple = false;
                        builder.Append(pattern[start]);
                        start++;
                        // '*' and '_' consume the following character as their argument; a
                        // trailing one at the end takes nothing.
                        if (start < end)
                        {
                            builder.Append(pattern[start]);
                            start++;
                        }
                        break;
                    default:
                        start = AppendLiteral(pattern, start, end, builder);
                        break;
                }
            }

            // The blank variant copies the integer pattern and adds a space; it is used when the
            // fraction part is dropped. Without any '0', the last integer placeholder is forced to
            // '0' so a zero whole part still prints a digit.
            if (blankFraction)
            {
                blank = new StringBuilder(pattern.Length);
                blank.Append(builder.ToString());
                if (!zeroSeen)
                {
                    blank[numeratorStart - 1] = '0';
                }
                blank.Append(' ');
                blankSimple = simple;
            }
            else if (!zeroSeen)
            {
                builder[numeratorStart - 1] = '0';
            }

            // Simple patterns go to ScientificNumberFormatter. Others become a FormatPattern whose
            // codes are collected into codeList and kept in integerCodes.
            if (simple)
            {
                integerFormat = new ScientificNumberFormatter(FormatSource, builder.ToString());
            }
            else
            {
                FormatPattern integerPattern = new FormatPattern(FormatSource, builder.ToString());
                AddCodes(integerPattern.GetCodes(), codeList);
                integerFormat = integerPattern;
                integerCodes = integerPattern.GetCodes();
            }
        }

        simple = true;
        zeroSeen = false;
        builder.Length = 0;
        lastDigit = -1;

        // Numerator placeholders up to the slash. A leading '#' is dropped, and its insert
        // position is stored negatively as -(length + 2), which tells it apart from the positive
        // position after a '?'.
        while (start < slashIndex)
        {
            char ch = pattern[start];
            switch (ch)
            {
                case '#':
                    if (zeroSeen)
                    {
                        builder.Append('0');
                    }
                    else
                    {
                        lastDigit = -builder.Length - 2;
                    }
                    start++;
                    break;
                case '0':
                    zeroSeen = true;
                    builder.Append('0');
                    if (padded)
                    {
                        blankSimple = false;
                        blank.Append(RecordTableEnumerator.Decode("", stringKey));
                    }
                    start++;
                    break;
                case '?':
                    builder.Append('?');
                    simple = false;
                    if (padded)
                    {
                        blank.Append(' ');
                    }
                    lastDigit = builder.Length;
                    start++;
                    break;
                case '[':
                    start = FormatSource.ParseBracket(pattern, start, end, builder, false);
                    break;
                case '*':
                case '_':
                    simple = false;
                    builder.Append(pattern[start]);
                    if (padded)
                    {
                        blankSimple = false;
                        blank.Append(pattern[start]);
                    }
                    start++;
                    if (start < end)
                    {
                        builder.Append(pattern[start]);
                        if (padded)
                        {
                            blank.Append(pattern[start]);
                        }
                        start++;
                    }
                    break;
                default:
                    if (padded)
                    {
                        blankSimple = false;
                        AppendBlank(pattern, start, end, blank);
                    }
                    start = AppendLiteral(pattern, start, end, builder);
                    break;
            }
        }

        // Guarantees at least one '0' in the numerator. "??" ends with lastDigit 2 and becomes
        // "?0". "##" leaves lastDigit -2, so a '0' is inserted at index 0, giving "0".
        if (!zeroSeen)
        {
            if (lastDigit > 0)
            {
                builder[lastDigit - 1] = '0';
            }
            else if (lastDigit < -1)
            {
                builder.Insert(-lastDigit - 2, '0');
            }
        }

        if (simple)
        {
            numeratorFormat = new ScientificNumberFormatter(FormatSource, builder.ToString());
        }
        else
        {
            FormatPattern numeratorPattern = new FormatPattern(FormatSource, builder.ToString());
            AddCodes(numeratorPattern.GetCodes(), codeList);
            numeratorFormat = numeratorPattern;
        }
        if (padded)
        {
            blank.Append(RecordTableEnumerator.Decode("", stringKey));
        }

        simple = true;
        zeroSeen = false;
        builder.Length = 0;
        lastDigit = -1;
        denominator = 0;
        int digitCount = 0;
        // Skips the '/' itself; the denominator pattern starts after it.
        start++;

        while (start < end)
        {
            char ch = pattern[start];
            switch (ch)
            {
                case '#':
                    // Any digit placeholder that comes after a gap from the last denominator digit
                    // is replaced by the decoded text rather than counted.
                    if (lastDigit > -1 && lastDigit < start)
                    {
                        builder.Append(RecordTableEnumerator.Decode("", stringKey));
                    }
                    else
                    {
                        builder.Append(zeroSeen ? '0' : '#');
                        digitCount++;
                        lastDigit = start + 1;
                    }
                    start++;
                    break;
                case '0':
                    if (lastDigit > -1 && lastDigit < start)
                    {
                        builder.Append(RecordTableEnumerator.Decode("", stringKey));
                    }
                    else
                    {
                        zeroSeen = true;
                        builder.Append('0');
                        digitCount++;
                        // A '0' that follows fixed digits multiplies the fixed denominator, so
                        // "/10" reads '1' and then '0', giving 10.
                        if (denominator > 0)
                        {
                            denominator *= 10;
                        }
                        lastDigit = start + 1;
                    }
                    if (blankFraction)
                    {
                        blankSimple = false;
                        blank.Append(RecordTableEnumerator.Decode("", stringKey));
                    }
                    start++;
                    break;
                case '?':
                    if (lastDigit > -1 && lastDigit < start)
                    {
                        builder.Append(RecordTableEnumerator.Decode("", stringKey));
                    }
                    else
                    {
                        builder.Append('?');
                        digitCount++;
                        simple = false;
                        if (blankFraction)
                        {
                            blank.Append(' ');
                        }
                        lastDigit = start + 1;
                    }
                    start++;
                    break;
                case '[':
                    start = FormatSource.ParseBracket(pattern, start, end, builder, false);
                    break;
                case '*':
                case '_':
                    simple = false;
                    builder.Append(pattern[start]);
                    if (blankFraction)
                    {
                        blankSimple = false;
                        blank.Append(pattern[start]);
                    }
                    start++;
                    if (start < end)
                    {
                        builder.Append(pattern[start]);
                        if (blankFraction)
                        {
                            blank.Append(pattern[start]);
                        }
                        start++;
                    }
                    break;
                default:
                    // Digits 1–9 that start the denominator or directly follow a digit form a
                    // fixed denominator: "/16" gives 1, then 1 * 10 + 6 = 16.
                    if ((lastDigit < 0 || lastDigit == start) && ch > '0' && ch <= '9')
                    {
                        if (denominator > 0)
                        {
                            denominator = denominator * 10 + (ch - '0');
                        }
                        else
                        {
                            denominator = ch - '0';
                        }
                        builder.Append(ch);
                        lastDigit = start + 1;
                        start++;
                    }
                    else
                    {
                        if (blankFraction && lastDigit > -1)
                        {
                            blankSimple = false;
                            AppendBlank(pattern, start, end, blank);
                        }
                        start = AppendLiteral(pattern, start, end, builder);
                    }
                    break;
            }
        }

        // A fixed denominator gets a FormatPatternParser. Otherwise the placeholder pattern goes
        // through CreateDenominatorFormat.
        if (denominator != 0)
        {
            denominatorFormat = new FormatPatternParser(FormatSource, builder.ToString());
        }
        else
        {
            denominatorFormat = CreateDenominatorFormat(simple, builder, codeList);
        }
        // Without a fixed value the denominator stores the negated placeholder count, so "?/??"
        // stores -2 and later limits the divisor search to values below 100.
        if (denominator == 0)
        {
            denominator = -digitCount;
        }

        if (codeList.Count > 0)
        {
            codes = new int[codeList.Count];
            for (int index = 0; index < codes.Length; index++)
            {
                codes[index] = (int)codeList[index];
            }
        }

        // wholeFormat prints results that have no fractional part: the integer format normally, or
        // the blank variant when blankFraction is set.
        if (!blankFraction)
        {
            if (integerFormat != null)
            {
                wholeFormat = integerFormat;
            }
        }
        else if (!blankSimple)
        {
            FormatPattern wholePattern = new FormatPattern(FormatSource, blank.ToString());
            integerCodes = wholePattern.GetCodes();
            wholeFormat = wholePattern;
        }
        else
        {
            wholeFormat = new ScientificNumberFormatter(FormatSource, blank.ToString());
        }
    }

    /// <summary>
    /// Writes one literal into the blank variant as '_' pairs, so it takes up the literal's width
    /// without showing it. A quoted run is padded character by character up to the closing quote,
    /// and a backslash escape pads just the escaped character.
    /// </summary>
    private void AppendBlank(char[] pattern, int index, int end, StringBuilder target)
    {
        char ch = pattern[index];
        if (ch == '"')
        {
            index++;
            while (index < end && pattern[index] != '"')
            {
                target.Append('_');
                target.Append(pattern[index]);
                index++;
            }
        }
        else if (ch == '\\')
        {
            target.Append('_');
            index++;
            if (index < end)
            {
                target.Append(pattern[index]);
            }
        }
        else
        {
            target.Append('_');
            target.Append(ch);
        }
    }

    /// <summary>
    /// Builds the denominator formatter for a non-fixed denominator, collecting its codes into
    /// codeList when it is not simple. It clears the shared builder afterwards.
    /// </summary>
    private NumberFormatterBase CreateDenominatorFormat(bool simple, StringBuilder builder, ArrayList codeList)
    {
        NumberFormatterBase format;
        if (simple)
        {
            format = new ScientificNumberFormatter(FormatSource, builder.ToString());
        }
        else
        {
            TextPart part = new TextPart(FormatSource, builder.ToString());
            AddCodes(part.GetCodes(), codeList);
            format = part;
        }
        builder.Length = 0;
        return format;
    }

    private void AddCodes(int[] source, ArrayList target)
    {
        if (source != null)
        {
            for (int i = 0; i < source.Length; i++)
            {
                target.Add((object)source[i]);
            }
        }
    }

    /// <summary>
    /// Rounds to the nearest multiple of 1/divisor, working on the magnitude. With denominator 4,
    /// 2.3 gives floor(9.2 + 0.5) / 4 = 2.25. Negative values are mirrored, so halves round away
    /// from zero.
    /// </summary>
    protected override double RoundValue(double value)
    {
        if (value == 0d)
        {
            return 0d;
        }
        bool negative = value < 0d;
        if (negative)
        {
            value = -value;
        }
        int divisor;
        if (denominator > 0)
        {
            divisor = denominator;
        }
        else
        {
            // With no fixed denominator, the divisor is the best fit found for the fractional part
            // only.
            divisor = Format(value - Math.Floor(value));
        }
        value = Math.Floor(value * divisor + 0.5) / divisor;
        if (negative)
        {
            return -value;
        }
        return value;
    }

    internal override void FormatNumber(FormatContext2 context, double value, FormatResult result)
    {
        StringBuilder text = new StringBuilder();
        bool negative = value < 0d;
        if (negative)
        {
            value = -value;
        }
        // With an integer part, only the fractional remainder goes into the fraction; a zero
        // remainder prints just the whole number.
        double whole = Math.Floor(value);
        if (integerFormat != null)
        {
            value -= whole;
            if (value == 0d)
            {
                AppendWhole(context, negative ? -whole : whole, result, text);
                return;
            }
        }

        double numerator;
        int divisor;
        if (denominator > 0)
        {
            numerator = value * denominator;
            // A fixed-denominator numerator that would round above 32767 produces the context's
            // overflow text instead.
            if (numerator >= 32767.5)
            {
                result.Append(context.GetOverflowText());
                return;
            }
            if (integerFormat != null)
            {
                // When the fraction rounds to 0 or to a full unit, only the whole number is
                // printed, adjusted by one in the second case. For 2.99 with denominator 4, 3.96
                // rounds to 4 and 3 is printed.
                int rounded = (int)(numerator + 0.5);
                if (rounded == 0)
                {
                    AppendWhole(context, negative ? -whole : whole, result, text);
                    return;
                }
                if (rounded == denominator)
                {
                    AppendWhole(context, negative ? -whole - 1d : whole + 1d, result, text);
                    return;
                }
            }
            divisor = denominator;
        }
        else
        {
            if (value == 0d)
            {
                numerator = 0d;
                divisor = 1;
            }
            else
            {
                // Without an integer part, value still holds the whole number, so the numerator
                // absorbs it. For 1.5 with "?/?", Format(0.5) returns 2 and the numerator is 3,
                // giving 3/2.
                divisor = Format(integerFormat != null ? value : value - whole);
                numerator = value * divisor;
            }
            int rounded = (int)(numerator + 0.5);
            if (rounded == 0)
            {
                if (integerFormat != null)
                {
                    AppendWhole(context, negative ? -whole : whole, result, text);
                    return;
                }
                // Without an integer part, a fraction that rounds to zero is shown over 1, and one
                // that rounds to a full unit becomes 1/1.
                divisor = 1;
            }
            else if (rounded == divisor)
            {
                if (integerFormat != null)
                {
                    AppendWhole(context, negative ? -whole - 1d : whole + 1d, result, text);
                    return;
                }
                numerator = 1d;
                divisor = 1;
            }
        }

        int position = 0;
        if (codes != null)
        {
            result.Append(codes);
        }
        if (integerFormat != null)
        {
            // The sign goes before the integer part and negative is then cleared, so the numerator
            // is only negated when there is no integer part.
            if (negative)
            {
                text.Append('-');
            }
            position = AppendParts(result, ((FormatSection)integerFormat).FormatValue(context, TypeCode.Double, (object)whole), text, 0);
            negative = false;
        }
        position = AppendParts(result, ((FormatSection)numeratorFormat).FormatValue(context, TypeCode.Double, (object)(negative ? -numerator : numerator)), text, position);
        text.Append('/');
        if (denominatorFormat != null)
        {
            // The denominator is formatted as an Int32 from the chosen divisor, not from the
            // pattern text.
            position = AppendParts(result, denominatorFormat.FormatValue(context, TypeCode.Int32, (object)divisor), text, position);
        }
        result.Append(CellValueKind.Text, text.ToString().ToCharArray());
    }

    /// <summary>
    /// Prints a value with no fraction part through wholeFormat, preceded by the integer codes,
    /// into a fresh text run.
    /// </summary>
    private void AppendWhole(FormatContext2 context, double value, FormatResult result, StringBuilder text)
    {
        result.Append(integerCodes);
        AppendParts(result, ((FormatSection)wholeFormat).FormatValue(context, TypeCode.Double, (object)value), text, 0);
        result.Append(CellValueKind.Text, text.ToString().ToCharArray());
    }

    /// <summary>
    /// Finds the divisor from 2 up to 10^digitCount - 1 whose multiple of value lies closest to an
    /// integer; strict comparison keeps the smallest on ties. For 0.333 with one digit, 3 gives
    /// error 0.001 and wins. The result defaults to 2 if the range is empty.
    /// </summary>
    private int Format(double value)
    {
        int limit = (int)Math.Pow(10d, (double)(-denominator));
        int best = 2;
        double bestError = 1d;
        for (int i = 2; i < limit; i++)
        {
            double error = value * i;
            error -= Math.Floor(error);
            if (error >= 0.5)
            {
                error = 1d - error;
            }
            if (error < bestError)
            {
                bestError = error;
                best = i;
            }
        }
        return best;
    }

    /// <summary>
    /// Only the numerator and denominator formatters receive the new context.
    /// </summary>
    public override void UpdateContext(FormatContext context)
    {
        numeratorFormat.SetContext(context);
        denominatorFormat.SetContext(context);
    }
}
