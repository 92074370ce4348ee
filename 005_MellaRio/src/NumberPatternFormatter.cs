/*
 * Formats a number as a fraction such as "3/4" or "2 1/8", using a number-format pattern split at
 * its slash. Parse runs once per pattern and must finish before Format or Round are used. It first
 * scans the normalized pattern to find where a separate whole-number group ends, where the slash
 * is and whether question-mark padding is used, then builds a formatter for each part. Format
 * reuses those parts: it splits the absolute value into whole and fraction, picks or searches for
 * a denominator, and writes whole, numerator, slash and denominator as one text slot. A second
 * formatter, integerOnlyPart, is used when the fraction rounds away.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class NumberPatternFormatter : FormatSection
{
    /// <summary>
    /// Key passed to RecordTableEnumerator.Decrypt by EncodedText.
    /// </summary>
    private const int TextKey = 17;

    /// <summary>
    /// Formatter for the whole-number group before the fraction; null when the pattern has no
    /// separate whole group, in which case Format writes an improper fraction.
    /// </summary>
    private FormatSection wholePart;
    /// <summary>
    /// Formatter used by FormatWhole when the fraction rounds to zero or to one; built from
    /// wholeBuilder when question-mark padding is in play, otherwise the same object as wholePart.
    /// </summary>
    private FormatSection integerOnlyPart;
    private FormatSection numeratorPart;
    private FormatSection denominatorPart;
    /// <summary>
    /// Positions collected from the non-plain part formatters in whole, numerator, denominator
    /// order; stays null when none report any.
    /// </summary>
    private int[] positions;
    private int[] wholePositions;
    /// <summary>
    /// Positive means a fixed denominator read from the pattern (for example 16 from "/16");
    /// otherwise it is minus the number of denominator digit slots, which FindDenominator turns
    /// into a search limit.
    /// </summary>
    private int denominatorValue;

    internal NumberPatternFormatter(FormatContext2 context, string pattern) : base(context, pattern)
    {
    }

    /// <summary>
    /// May return null when no part reported positions.
    /// </summary>
    internal override int[] GetPositions()
    {
        return positions;
    }

    /// <summary>
    /// Returns the text appended in place of digit slots and of the slash in the padded whole-only
    /// pattern, and in place of digits that follow a gap in the denominator.
    /// </summary>
    private static string EncodedText()
    {
        return RecordTableEnumerator.Decrypt("", TextKey);
    }

    /// <summary>
    /// Parse is done in three passes over the normalized pattern: a scan for the boundaries, then
    /// the whole and numerator sections, then the denominator, each reusing builder, plain,
    /// seenZero and last.
    /// </summary>
    protected override void Parse(char[] pattern, int start, int end)
    {
        StringBuilder builder = new StringBuilder(end - start);
        NormalizePattern(pattern, start, end, builder);
        pattern = builder.ToString().ToCharArray();
        start = 0;
        end = pattern.Length;
        builder.Length = 0;
        // wholeEnd is the index just past the whole-number digit group, or -1 when none is found;
        // slashIndex stays -1 when the pattern has no slash.
        int wholeEnd = -1;
        int slashIndex = -1;
        int last = -1;
        bool spacedWhole = false;
        bool hasWhole = false;
        bool onlyPlaceholders = false;

        while (start < end)
        {
            char ch = pattern[start];
            if (ch == '#' || ch == '0')
            {
                // A digit after a gap means the earlier run was the whole part; for "# ?/?" the
                // '#' ends at 1, so wholeEnd becomes 1.
                if (last > 0 && last < start)
                {
                    wholeEnd = last;
                    spacedWhole = false;
                }
                start++;
                last = start;
            }
            else if (ch == '/')
            {
                slashIndex = start;
                // Without a whole group there is nothing more to learn from the denominator, so
                // the scan stops.
                if (wholeEnd < 0)
                {
                    spacedWhole = false;
                    start = end;
                }
                else if (spacedWhole)
                {
                    // A '?' already seen before the slash means the whole part is padded, so the
                    // scan can stop.
                    hasWhole = true;
                    start = end;
                }
                else
                {
                    // Scans the denominator: onlyPlaceholders stays true only when a '?' comes
                    // before any '#' or '0'.
                    start++;
                    last = -1;
                    onlyPlaceholders = true;
                    while (start < end)
                    {
                        char next = pattern[start];
                        if (next == '#' || next == '0')
                        {
                            start++;
                            last = start;
                            if (!hasWhole)
                            {
                                onlyPlaceholders = false;
                            }
                        }
                        else if (next == '?')
                        {
                            hasWhole = true;
                            start++;
                            last = start;
                        }
                        else if (last <= -1)
                        {
                            // Literals before the first denominator digit are skipped as whole
                            // tokens.
                            start = BufferHelper.SkipToken(pattern, start, end);
                        }
                        else if (pattern[start] > '0' && pattern[start] <= '9')
                        {
                            // Fixed digits 1-9 directly after a digit extend the denominator; any
                            // other character ends the scan.
                            start++;
                            last = start;
                        }
                        else
                        {
                            start = end;
                        }
                    }
                    if (hasWhole && onlyPlaceholders)
                    {
                        spacedWhole = true;
                    }
                }
            }
            else if (ch == '?')
            {
                // '?' also closes an earlier digit run as the whole part and switches on padding.
                if (last > 0 && last < start)
                {
                    wholeEnd = last;
                }
                spacedWhole = true;
                start++;
                last = start;
            }
            else
            {
                start = BufferHelper.SkipToken(pattern, start, end);
            }
        }

        bool plain = true;
        bool seenZero = false;
        StringBuilder wholeBuilder = null;
        bool wholePlain = true;
        // Collects positions from every non-plain part, copied into the positions array at the
        // end.
        ArrayList positionList = new ArrayList();
        last = -1;
        start = 0;

        // When wholeEnd is -1, start stays 0 so the numerator pass below begins at the pattern
        // start.
        if (wholeEnd > -1)
        {
            builder.Length = 0;
            while (start < wholeEnd)
            {
                char ch = pattern[start];
                switch (ch)
                {
                    case '?':
                        builder.Append('?');
                        plain = false;
                        last = start + 1;
                        start++;
                        break;
                    case '[':
                        start = Host.ReadBracket(pattern, start, end, builder, false);
                        break;
                    // '*' and '_' take the next character with them as a two-character token.
                    case '*':
                    case '_':
                        plain = false;
                        builder.Append(pattern[start]);
                        start++;
                        if (start < end)
                        {
                            builder.Append(pattern[start]);
                            start++;
                        }
                        break;
                    case '#':
                        // A '#' after a gap makes the section non-plain; once a '0' has been seen,
                        // later '#' slots are written as '0'.
                        if (last > -1 && last < start)
                        {
                            plain = false;
                        }
                        builder.Append(seenZero ? '0' : '#');
                        last = start + 1;
                        start++;
                        break;
                    case '0':
                        if (last > -1 && last < start)
                        {
                            plain = false;
                        }
                        seenZero = true;
                        builder.Append('0');
                        last = start + 1;
                        start++;
                        break;
                    default:
                        start = AppendLiteral(pattern, start, end, builder);
                        break;
                }
            }

            // With padding, a copy feeds integerOnlyPart; only that copy gets its digit slot at
            // wholeEnd - 1 forced to '0', and a trailing space separates it from the padded
            // fraction text added later.
            if (hasWhole)
            {
                wholeBuilder = new StringBuilder(pattern.Length);
                wholeBuilder.Append(builder.ToString());
                if (!seenZero)
                {
                    wholeBuilder[wholeEnd - 1] = '0';
                }
                wholeBuilder.Append(' ');
                wholePlain = plain;
            }
            else if (!seenZero)
            {
                // Without padding, the whole part itself gets its slot at wholeEnd - 1 forced to
                // '0'.
                builder[wholeEnd - 1] = '0';
            }

            // Sections using only plain digit slots go to ScientificFormatter; others go through
            // FormatTokenizer, which reports positions.
            if (plain)
            {
                wholePart = new ScientificFormatter(Host, builder.ToString());
            }
            else
            {
                FormatTokenizer tokenizer = new FormatTokenizer(Host, builder.ToString());
                AddPositions(tokenizer.GetPositions(), positionList);
                wholePart = tokenizer;
                wholePositions = tokenizer.GetPositions();
            }
        }

        plain = true;
        seenZero = false;
        builder.Length = 0;
        last = -1;

        // The numerator pass starts where the whole pass stopped; while spacedWhole is set,
        // wholeBuilder receives a space for each '?' so the whole-only text keeps the fraction's
        // width.
        while (start < slashIndex)
        {
            char ch = pattern[start];
            switch (ch)
            {
                case '?':
                    builder.Append('?');
                    plain = false;
                    // wholeBuilder is non-null here because spacedWhole is only set together with
                    // hasWhole before the slash.
                    if (spacedWhole)
                    {
                        wholeBuilder.Append(' ');
                    }
                    last = builder.Length;
                    start++;
                    break;
                case '[':
                    start = Host.ReadBracket(pattern, start, end, builder, false);
                    break;
                case '_':
                case '*':
                    plain = false;
                    builder.Append(pattern[start]);
                    if (spacedWhole)
                    {
                        wholePlain = false;
                        wholeBuilder.Append(pattern[start]);
                    }
                    start++;
                    if (start < end)
                    {
                        builder.Append(pattern[start]);
                        if (spacedWhole)
                        {
                            wholeBuilder.Append(pattern[start]);
                        }
                        start++;
                    }
                    break;
                case '#':
                    if (seenZero)
                    {
                        builder.Append('0');
                    }
                    else
                    {
                        // Leading '#' slots are dropped but remembered as a negative insertion
                        // index, -length - 2, so it cannot clash with the positive index a '?'
                        // stores.
                        last = -builder.Length - 2;
                    }
                    start++;
                    break;
                case '0':
                    seenZero = true;
                    builder.Append('0');
                    if (spacedWhole)
                    {
                        wholePlain = false;
                        wholeBuilder.Append(EncodedText());
                    }
                    start++;
                    break;
                default:
                    // Literals are mirrored into wholeBuilder as padding rather than visible text.
                    if (spacedWhole)
                    {
                        wholePlain = false;
                        AppendAsSpacing(pattern, start, end, wholeBuilder);
                    }
                    start = AppendLiteral(pattern, start, end, builder);
                    break;
            }
        }

        // Ensures the numerator has a '0' slot: "#?" becomes "0" by replacing the '?', and "?#"
        // becomes "?0" by inserting at index 1.
        if (!seenZero)
        {
            if (last > 0)
            {
                builder[last - 1] = '0';
            }
            else if (last < -1)
            {
                builder.Insert(-last - 2, '0');
            }
        }

        if (plain)
        {
            numeratorPart = new ScientificFormatter(Host, builder.ToString());
        }
        else
        {
            FormatTokenizer tokenizer = new FormatTokenizer(Host, builder.ToString());
            AddPositions(tokenizer.GetPositions(), positionList);
            numeratorPart = tokenizer;
        }

        // Appended at the slash position of the whole-only text.
        if (spacedWhole)
        {
            wholeBuilder.Append(EncodedText());
        }

        plain = true;
        seenZero = false;
        builder.Length = 0;
        last = -1;
        denominatorValue = 0;
        int digitCount = 0;
        // Skips the slash itself.
        start++;

        while (start < end)
        {
            char ch = pattern[start];
            switch (ch)
            {
                case '?':
                    // A slot that follows a gap is not treated as a digit; EncodedText is appended
                    // in its place.
                    if (last > -1 && last < start)
                    {
                        builder.Append(EncodedText());
                    }
                    else
                    {
                        builder.Append('?');
                        digitCount++;
                        plain = false;
                        if (hasWhole)
                        {
                            wholeBuilder.Append(' ');
                        }
                        last = start + 1;
                    }
                    start++;
                    break;
                case '[':
                    start = Host.ReadBracket(pattern, start, end, builder, false);
                    break;
                case '_':
                case '*':
                    plain = false;
                    builder.Append(pattern[start]);
                    if (hasWhole)
                    {
                        wholePlain = false;
                        wholeBuilder.Append(pattern[start]);
                    }
                    start++;
                    if (start < end)
                    {
                        builder.Append(pattern[start]);
                        if (hasWhole)
                        {
                            wholeBuilder.Append(pattern[start]);
                        }
                        start++;
                    }
                    break;
                case '#':
                    if (last > -1 && last < start)
                    {
                        builder.Append(EncodedText());
                    }
                    else
                    {
                        builder.Append(seenZero ? '0' : '#');
                        digitCount++;
                        last = start + 1;
                    }
                    start++;
                    break;
                case '0':
                    if (last > -1 && last < start)
                    {
                        builder.Append(EncodedText());
                    }
                    else
                    {
                        seenZero = true;
                        builder.Append('0');
                        digitCount++;
                        // A '0' after fixed digits scales the value: "/10" reads '1' as 1, then
                        // '0' gives 10.
                        if (denominatorValue > 0)
                        {
                            denominatorValue *= 10;
                        }
                        last = start + 1;
                    }
                    if (hasWhole)
                    {
                        wholePlain = false;
                        wholeBuilder.Append(EncodedText());
                    }
                    start++;
                    break;
                default:
                    // Digits 1-9 count as a fixed denominator only at the start or straight after
                    // another digit, so "/16" gives 16.
                    if ((last < 0 || last == start) && pattern[start] > '0' && pattern[start] <= '9')
                    {
                        if (denominatorValue > 0)
                        {
                            denominatorValue = denominatorValue * 10 + (pattern[start] - '0');
                        }
                        else
                        {
                            denominatorValue = pattern[start] - '0';
                        }
                        builder.Append(pattern[start]);
                        last = start + 1;
                        start++;
                    }
                    else
                    {
                        if (hasWhole && last > -1)
                        {
                            wholePlain = false;
                            AppendAsSpacing(pattern, start, end, wholeBuilder);
                        }
                        start = AppendLiteral(pattern, start, end, builder);
                    }
                    break;
            }
        }

        // A fixed denominator is written as given by RichTextWriter; otherwise the digit slots
        // format the searched denominator.
        if (denominatorValue != 0)
        {
            denominatorPart = new RichTextWriter(Host, builder.ToString());
        }
        else
        {
            denominatorPart = CreateNumericPart(plain, builder, positionList);
        }

        // For "?/??" digitCount is 2, so denominatorValue becomes -2 and the search covers
        // denominators below 100.
        if (denominatorValue == 0)
        {
            denominatorValue = -digitCount;
        }

        if (positionList.Count > 0)
        {
            positions = new int[positionList.Count];
            for (int y = 0; y < positions.Length; y++)
            {
                positions[y] = (int)positionList[y];
            }
        }

        // With padding, integerOnlyPart is built from the padded text and its positions replace
        // those of wholePart.
        if (hasWhole)
        {
            if (wholePlain)
            {
                integerOnlyPart = new ScientificFormatter(Host, wholeBuilder.ToString());
            }
            else
            {
                FormatTokenizer tokenizer = new FormatTokenizer(Host, wholeBuilder.ToString());
                wholePositions = tokenizer.GetPositions();
                integerOnlyPart = tokenizer;
            }
            return;
        }

        // Without padding, the plain whole formatter also serves for whole-only output; if there
        // is no whole part, integerOnlyPart stays null.
        if (wholePart != null)
        {
            integerOnlyPart = wholePart;
        }
    }

    /// <summary>
    /// Writes each character as '_' followed by that character, so the whole-only text reserves
    /// space for it; for a quoted run every character up to the closing quote is treated this way.
    /// It does not advance the caller's index, which AppendLiteral does.
    /// </summary>
    private void AppendAsSpacing(char[] pattern, int index, int end, StringBuilder builder)
    {
        char ch = pattern[index];
        if (ch == '"')
        {
            index++;
            while (index < end)
            {
                if (pattern[index] == '"')
                {
                    return;
                }
                builder.Append('_');
                builder.Append(pattern[index]);
                index++;
            }
            return;
        }
        if (ch == '\\')
        {
            builder.Append('_');
            index++;
            if (index < end)
            {
                builder.Append(pattern[index]);
            }
            return;
        }
        builder.Append('_');
        builder.Append(pattern[index]);
    }

    /// <summary>
    /// Builds a formatter for the denominator digit slots, adding positions when not plain, and
    /// clears builder for reuse.
    /// </summary>
    private FormatSection CreateNumericPart(bool plain, StringBuilder builder, ArrayList positionList)
    {
        FormatSection part;
        if (plain)
        {
            part = new ScientificFormatter(Host, builder.ToString());
        }
        else
        {
            NumericFormatPart numeric = new NumericFormatPart(Host, builder.ToString());
            AddPositions(numeric.GetPositions(), positionList);
            part = numeric;
        }
        builder.Length = 0;
        return part;
    }

    private void AddPositions(int[] source, ArrayList target)
    {
        if (source == null)
        {
            return;
        }
        for (int index = 0; index < source.Length; index++)
        {
            target.Add(source[index]);
        }
    }

    /// <summary>
    /// Rounds the absolute value to the nearest multiple of one over the denominator, halves going
    /// up, then restores the sign: 2.3 with a fixed denominator of 4 gives floor(9.2 + 0.5) / 4 =
    /// 2.25.
    /// </summary>
    protected override double Round(double value)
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
        int denominator;
        if (denominatorValue > 0)
        {
            denominator = denominatorValue;
        }
        else
        {
            denominator = FindDenominator(value - Math.Floor(value));
        }
        value = Math.Floor(value * denominator + 0.5) / denominator;
        if (negative)
        {
            return -value;
        }
        return value;
    }

    /// <summary>
    /// With a whole part the numerator comes only from the fractional part; without one the
    /// numerator includes the whole, so 1.5 becomes 3/2.
    /// </summary>
    internal override void Format(CellContext context, double value, CellWriter writer)
    {
        StringBuilder builder = new StringBuilder();
        bool negative = value < 0d;
        if (negative)
        {
            value = -value;
        }
        // Both the fixed and searched paths work on the absolute value; the sign is added when the
        // parts are written.
        double whole = Math.Floor(value);
        if (wholePart != null)
        {
            value -= whole;
            // An exact integer skips the fraction and prints only the whole part.
            if (value == 0d)
            {
                FormatWhole(context, negative ? -whole : whole, writer, builder);
                return;
            }
        }

        double numerator;
        int denominator;
        if (denominatorValue > 0)
        {
            numerator = value * denominatorValue;
            // Numerators of 32767.5 or more print the overflow text instead.
            if (numerator >= 32767.5)
            {
                writer.Write(context.GetOverflowText());
                return;
            }
            if (wholePart != null)
            {
                // Rounded numerators of 0 or of the full denominator collapse to a whole number:
                // 2.97 with /8 gives 7.76, rounded to 8, so 3 is printed.
                int rounded = (int)(numerator + 0.5);
                if (rounded == 0)
                {
                    FormatWhole(context, negative ? -whole : whole, writer, builder);
                    return;
                }
                if (rounded == denominatorValue)
                {
                    FormatWhole(context, negative ? -whole - 1d : whole + 1d, writer, builder);
                    return;
                }
            }
            denominator = denominatorValue;
        }
        else
        {
            if (value == 0d)
            {
                numerator = 0d;
                denominator = 1;
            }
            else
            {
                // Both arguments are the fractional part, since value already lost its whole part
                // when wholePart is set.
                denominator = FindDenominator(wholePart != null ? value : value - whole);
                numerator = value * denominator;
            }
            int rounded = (int)(numerator + 0.5);
            // Without a whole part, a zero numerator is shown over 1.
            if (rounded == 0)
            {
                if (wholePart != null)
                {
                    FormatWhole(context, negative ? -whole : whole, writer, builder);
                    return;
                }
                denominator = 1;
            }
            else if (rounded == denominator)
            {
                if (wholePart != null)
                {
                    FormatWhole(context, negative ? -whole - 1d : whole + 1d, writer, builder);
                    return;
                }
                // Without a whole part, a numerator equal to the denominator is shown as 1/1.
                numerator = 1d;
                denominator = 1;
            }
        }

        int length = 0;
        // Positions are written before the text slot they describe.
        if (positions != null)
        {
            writer.Write(positions);
        }
        if (wholePart != null)
        {
            if (negative)
            {
                builder.Append('-');
            }
            length = AppendFormatted(writer, ((BufferHelper)wholePart).FormatValue(context, TypeCode.Double, whole), builder, 0);
            // The sign goes before the whole part only, so the numerator is written unsigned.
            negative = false;
        }
        length = AppendFormatted(writer, ((BufferHelper)numeratorPart).FormatValue(context, TypeCode.Double, negative ? -numerator : numerator), builder, length);
        builder.Append('/');
        if (denominatorPart != null)
        {
            length = AppendFormatted(writer, denominatorPart.FormatValue(context, TypeCode.Int32, denominator), builder, length);
        }
        writer.Write(SlotKind2.Text, builder.ToString().ToCharArray());
    }

    /// <summary>
    /// Writes only the integerOnlyPart output, used when the fraction rounds to nothing or to a
    /// whole unit.
    /// </summary>
    private void FormatWhole(CellContext context, double value, CellWriter writer, StringBuilder builder)
    {
        writer.Write(wholePositions);
        AppendFormatted(writer, ((BufferHelper)integerOnlyPart).FormatValue(context, TypeCode.Double, value), builder, 0);
        writer.Write(SlotKind2.Text, builder.ToString().ToCharArray());
    }

    /// <summary>
    /// Returns the denominator from 2 up to the search limit that brings fraction times denominator
    /// nearest a whole number; ties keep the smaller one, so a fraction of 0 gives 2.
    /// </summary>
    private int FindDenominator(double fraction)
    {
        // Limit is 10 to the number of digit slots: -denominatorValue of 2 gives 100, so
        // candidates run 2 to 99; a limit of 1 or less skips the loop and returns 2.
        int limit = (int)Math.Pow(10d, -denominatorValue);
        int best = 2;
        double bestError = 1d;
        for (int candidate = 2; candidate < limit; candidate++)
        {
            double error = fraction * candidate;
            error -= Math.Floor(error);
            if (error >= 0.5)
            {
                error = 1d - error;
            }
            // Strict comparison keeps the first, smallest denominator among equal errors.
            if (error < bestError)
            {
                bestError = error;
                best = candidate;
            }
        }
        return best;
    }

    /// <summary>
    /// Visits the numerator and denominator parts only; the whole-number formatters are not
    /// visited.
    /// </summary>
    public override void Accept(IVisitor visitor)
    {
        numeratorPart.Visit(visitor);
        denominatorPart.Visit(visitor);
    }
}
