/*
 * Parses a fraction number format into up to three sub-nodes (an optional whole-number part, a
 * numerator and a denominator) and then rounds or formats double values as fractions with them.
 * The parse method first scans the pattern once to find where the whole-number digits end, where
 * the slash is, and whether '?' alignment is needed. It then builds each part's pattern in that
 * order, reusing one StringBuilder and one running start index. It leaves either a fixed
 * denominator or the negated count of denominator digits in igr. The rounding and formatting
 * methods read igr to choose between that fixed value and a search by FindDenominator.
 */
using System;
using System.Text;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class NumberFormatParser : NumberFormatNode
{
    /// <summary>
    /// Parsing happens through the base constructor, which receives the format string.
    /// </summary>
    internal NumberFormatParser(FormatContext2 formatContext, string format)
        : base(formatContext, format)
    {
    }

    /// <summary>
    /// Returns the positions gathered from the integer, numerator and denominator sub-parsers;
    /// stays null when none reported any.
    /// </summary>
    override internal int[] DigitPositions()
    {
        return igp;
    }

    /// <summary>
    /// Parses the pattern in three phases that share start, last and stringBuilder: locate the
    /// parts, build the integer and numerator patterns, then build the denominator.
    /// </summary>
    override protected void __n5feceb66ffc86f38d952786c(char[] chars, int start, int end)
    {
        int stringKey = 7;
        StringBuilder stringBuilder = new StringBuilder(end - start);
        // The raw pattern is passed through igj, and all scanning below runs over that result
        // rather than the original characters.
        igj(chars, start, end, stringBuilder);
        chars = stringBuilder.ToString().ToCharArray();
        start = 0;
        end = chars.Length;
        stringBuilder.Length = 0;
        // integerEnd marks the end of the whole-number digits, and stays -1 when the pattern has
        // no integer part. last is one past the most recent digit placeholder, or -1.
        int integerEnd = -1;
        int slashIndex = -1;
        int last = -1;
        bool questionAlign = false;
        bool useAligned = false;
        bool denominatorStartsWithQuestion = false;

        while (start < end)
        {
            switch (chars[start])
            {
                case '#':
                case '0':
                    // A digit placeholder after a gap (last < start) means the earlier run was the
                    // whole-number part. For "# #/#", the '#' at index 2 sets integerEnd to 1.
                    if (last > 0 && last < start)
                    {
                        integerEnd = last;
                        questionAlign = false;
                    }
                    ++start;
                    last = start;
                    continue;

                case '?':
                    // A '?' ending the integer run or numerator marks the layout as aligned,
                    // unless a later '#' or '0' run clears it.
                    if (last > 0 && last < start)
                        integerEnd = last;
                    questionAlign = true;
                    ++start;
                    last = start;
                    continue;

                case '/':
                    slashIndex = start;
                    // Without a separate integer part, no aligned whole-number pattern is needed,
                    // so scanning stops at the slash.
                    if (integerEnd < 0)
                    {
                        questionAlign = false;
                        start = end;
                        continue;
                    }
                    // For "# ?/?", the numerator ends in '?' and an integer part exists, so the
                    // aligned pattern is needed and the denominator is not inspected.
                    if (questionAlign)
                    {
                        useAligned = true;
                        start = end;
                        continue;
                    }
                    ++start;
                    last = -1;
                    denominatorStartsWithQuestion = true;
                    // Scans the denominator to learn whether its first digit placeholder is '?'. A
                    // '#' or '0' seen before any '?' clears denominatorStartsWithQuestion.
                    while (start < end)
                    {
                        char denominatorChar = chars[start];
                        if (denominatorChar == '#' || denominatorChar == '0')
                        {
                            ++start;
                            last = start;
                            if (!useAligned)
                                denominatorStartsWithQuestion = false;
                        }
                        else if (denominatorChar == '?')
                        {
                            useAligned = true;
                            ++start;
                            last = start;
                        }
                        else if (last <= -1)
                        {
                            start = ValueFormatter.SkipString(chars, start, end);
                        }
                        else if (chars[start] > '0' && chars[start] <= '9')
                        {
                            ++start;
                            last = start;
                        }
                        else
                        {
                            start = end;
                        }
                    }
                    // For "# ##/??", the leading '?' of the denominator switches on both the
                    // aligned pattern and questionAlign.
                    if (useAligned && denominatorStartsWithQuestion)
                        questionAlign = true;
                    continue;

                default:
                    start = ValueFormatter.SkipString(chars, start, end);
                    continue;
            }
        }

        bool literalOnly = true;
        bool hasZero = false;
        StringBuilder alignedBuilder = null;
        bool alignedLiteral = true;
        ArrayList arrayList = new ArrayList();
        last = -1;
        start = 0;

        // Builds the whole-number pattern from chars[0..integerEnd). A '#' after a '0' is written
        // as '0', so digits right of the first zero always show.
        if (integerEnd > -1)
        {
            stringBuilder.Length = 0;
            while (start < integerEnd)
            {
                switch (chars[start])
                {
                    case '?':
                        stringBuilder.Append('?');
                        literalOnly = false;
                        last = start + 1;
                        ++start;
                        continue;

                    case '[':
                        start = context.adjp(chars, start, end, stringBuilder, false);
                        continue;

                    case '*':
                    case '_':
                        literalOnly = false;
                        stringBuilder.Append(chars[start]);
                        ++start;
                        if (start < end)
                        {
                            stringBuilder.Append(chars[start]);
                            ++start;
                        }
                        continue;

                    case '#':
                        // A placeholder clears literalOnly only when something sits between it and
                        // the previous placeholder.
                        if (last > -1 && last < start)
                            literalOnly = false;
                        stringBuilder.Append(hasZero ? '0' : '#');
                        last = start + 1;
                        ++start;
                        continue;

                    case '0':
                        if (last > -1 && last < start)
                            literalOnly = false;
                        hasZero = true;
                        stringBuilder.Append('0');
                        last = start + 1;
                        ++start;
                        continue;

                    default:
                        start = Parse(chars, start, end, stringBuilder);
                        continue;
                }
            }

            // The aligned copy gets a trailing space, and a '0' at index integerEnd - 1 when no
            // zero was present. It also becomes igm, the pattern used when the value is whole. The
            // non-aligned case writes that '0' into stringBuilder itself, and igm later shares
            // igl.
            if (useAligned)
            {
                alignedBuilder = new StringBuilder(chars.Length);
                alignedBuilder.Append(stringBuilder.ToString());
                if (!hasZero)
                    alignedBuilder[integerEnd - 1] = '0';
                alignedBuilder.Append(' ');
                alignedLiteral = literalOnly;
            }
            else if (!hasZero)
            {
                stringBuilder[integerEnd - 1] = '0';
            }

            if (literalOnly)
            {
                igl = new LiteralNode(context, stringBuilder.ToString());
            }
            else
            {
                SubFormatParser integerParser = new SubFormatParser(context, stringBuilder.ToString());
                AddPositions(integerParser.Positions(), arrayList);
                igl = integerParser;
                igq = integerParser.Positions();
            }
        }

        // Builds the numerator from integerEnd (or 0) up to the slash. A '#' before any '0' is
        // dropped, and its insertion point is recorded in last as -length - 2, which keeps -1
        // meaning "nothing seen".
        literalOnly = true;
        hasZero = false;
        stringBuilder.Length = 0;
        last = -1;

        while (start < slashIndex)
        {
            switch (chars[start])
            {
                case '#':
                    if (hasZero)
                        stringBuilder.Append('0');
                    else
                        last = -stringBuilder.Length - 2;
                    ++start;
                    continue;

                case '0':
                    hasZero = true;
                    stringBuilder.Append('0');
                    if (questionAlign)
                    {
                        alignedLiteral = false;
                        // While questionAlign is set, each numerator character is mirrored into
                        // alignedBuilder so the whole-number output can keep the fraction's width.
                        alignedBuilder.Append(RecordTableEnumerator.b("", stringKey));
                    }
                    ++start;
                    continue;

                case '?':
                    stringBuilder.Append('?');
                    literalOnly = false;
                    if (questionAlign)
                        alignedBuilder.Append(' ');
                    // A positive last is one past the latest '?', so that '?' can be turned into
                    // '0' afterwards.
                    last = stringBuilder.Length;
                    ++start;
                    continue;

                case '*':
                case '_':
                    literalOnly = false;
                    stringBuilder.Append(chars[start]);
                    if (questionAlign)
                    {
                        alignedLiteral = false;
                        alignedBuilder.Append(chars[start]);
                    }
                    ++start;
                    if (start < end)
                    {
                        stringBuilder.Append(chars[start]);
                        if (questionAlign)
                            alignedBuilder.Append(chars[start]);
                        ++start;
                    }
                    continue;

                case '[':
                    start = context.adjp(chars, start, end, stringBuilder, false);
                    continue;

                default:
                    if (questionAlign)
                    {
                        alignedLiteral = false;
                        AppendAligned(chars, start, end, alignedBuilder);
                    }
                    start = Parse(chars, start, end, stringBuilder);
                    continue;
            }
        }

        // Without a '0', the numerator still gets one forced digit. For "??", the second '?'
        // becomes '0' ("?0"). For "#", last is -2, so '0' is inserted at index 0.
        if (!hasZero)
        {
            if (last > 0)
                stringBuilder[last - 1] = '0';
            else if (last < -1)
                stringBuilder.Insert(-last - 2, '0');
        }

        if (literalOnly)
        {
            ign = new LiteralNode(context, stringBuilder.ToString());
        }
        else
        {
            SubFormatParser numeratorParser = new SubFormatParser(context, stringBuilder.ToString());
            AddPositions(numeratorParser.Positions(), arrayList);
            ign = numeratorParser;
        }

        if (questionAlign)
            alignedBuilder.Append(RecordTableEnumerator.b("", stringKey));

        // Builds the denominator. igr collects a fixed denominator written as literal digits, and
        // digitCount counts its placeholders.
        literalOnly = true;
        hasZero = false;
        stringBuilder.Length = 0;
        last = -1;
        igr = 0;
        int digitCount = 0;
        ++start;

        while (start < end)
        {
            switch (chars[start])
            {
                case '#':
                    // A placeholder separated from the previous one by other text is not counted
                    // as a denominator digit.
                    if (last > -1 && last < start)
                    {
                        stringBuilder.Append(RecordTableEnumerator.b("", stringKey));
                    }
                    else
                    {
                        stringBuilder.Append(hasZero ? '0' : '#');
                        digitCount++;
                        last = start + 1;
                    }
                    ++start;
                    continue;

                case '0':
                    if (last > -1 && last < start)
                    {
                        stringBuilder.Append(RecordTableEnumerator.b("", stringKey));
                    }
                    else
                    {
                        hasZero = true;
                        stringBuilder.Append('0');
                        digitCount++;
                        // A '0' right after literal digits scales the fixed value. For "/10", '1'
                        // sets igr to 1 and the '0' makes it 10.
                        if (igr > 0)
                            igr *= 10;
                        last = start + 1;
                    }
                    if (useAligned)
                    {
                        alignedLiteral = false;
                        alignedBuilder.Append(RecordTableEnumerator.b("", stringKey));
                    }
                    ++start;
                    continue;

                case '?':
                    if (last > -1 && last < start)
                    {
                        stringBuilder.Append(RecordTableEnumerator.b("", stringKey));
                    }
                    else
                    {
                        stringBuilder.Append('?');
                        digitCount++;
                        literalOnly = false;
                        if (useAligned)
                            alignedBuilder.Append(' ');
                        last = start + 1;
                    }
                    ++start;
                    continue;

                case '*':
                case '_':
                    literalOnly = false;
                    stringBuilder.Append(chars[start]);
                    if (useAligned)
                    {
                        alignedLiteral = false;
                        alignedBuilder.Append(chars[start]);
                    }
                    ++start;
                    if (start < end)
                    {
                        stringBuilder.Append(chars[start]);
                        if (useAligned)
                            alignedBuilder.Append(chars[start]);
                        ++start;
                    }
                    continue;

                case '[':
                    start = context.adjp(chars, start, end, stringBuilder, false);
                    continue;

                default:
                    // Literal digits 1-9 accumulate only while contiguous. For "/16", igr goes 1,
                    // then 1*10+6 = 16.
                    if ((last < 0 || last == start) && chars[start] > '0' && chars[start] <= '9')
                    {
                        if (igr > 0)
                            igr = igr * 10 + (chars[start] - '0');
                        else
                            igr = chars[start] - '0';
                        stringBuilder.Append(chars[start]);
                        last = start + 1;
                        ++start;
                    }
                    else
                    {
                        if (useAligned && last > -1)
                        {
                            alignedLiteral = false;
                            AppendAligned(chars, start, end, alignedBuilder);
                        }
                        start = Parse(chars, start, end, stringBuilder);
                    }
                    continue;
            }
        }

        // A fixed denominator uses ExpressionTemplate; otherwise CreateNode picks a literal or
        // group node.
        if (igr != 0)
            igo = new ExpressionTemplate(context, stringBuilder.ToString());
        else
            igo = CreateNode(literalOnly, stringBuilder, arrayList);

        // A non-positive igr encodes the digit count. For "??", igr becomes -2, so FindDenominator
        // tries candidates below 100.
        if (igr == 0)
            igr = -digitCount;

        if (arrayList.Count > 0)
        {
            igp = new int[arrayList.Count];
            for (int k = 0; k < igp.Length; ++k)
                igp[k] = (int)arrayList[k];
        }

        // igm is the node used for whole values: the aligned pattern when alignment applies,
        // otherwise the integer node, and null when there is no integer part.
        if (useAligned)
        {
            if (alignedLiteral)
            {
                igm = new LiteralNode(context, alignedBuilder.ToString());
            }
            else
            {
                SubFormatParser alignedParser = new SubFormatParser(context, alignedBuilder.ToString());
                igq = alignedParser.Positions();
                igm = alignedParser;
            }
        }
        else if (igl != null)
        {
            igm = igl;
        }
    }

    /// <summary>
    /// Writes a literal as '_' + character pairs, so in the aligned pattern it takes up width
    /// without printing. It does not return a position; the caller advances start with Parse.
    /// </summary>
    private void AppendAligned(char[] chars, int start, int end, StringBuilder target)
    {
        char current = chars[start];
        if (current == '"')
        {
            ++start;
            while (start < end)
            {
                if (chars[start] == '"')
                {
                    ++start;
                    return;
                }
                target.Append('_');
                target.Append(chars[start]);
                ++start;
            }
        }
        else if (current == '\\')
        {
            target.Append('_');
            ++start;
            if (start < end)
            {
                target.Append(chars[start]);
                ++start;
            }
        }
        else
        {
            target.Append('_');
            target.Append(chars[start]);
            ++start;
        }
    }

    /// <summary>
    /// Returns a LiteralNode for literal text, otherwise a GroupNode whose positions are added to
    /// arrayList. Either way it empties the builder.
    /// </summary>
    private NumberFormatNode CreateNode(bool literal, StringBuilder stringBuilder, ArrayList arrayList)
    {
        NumberFormatNode node = null;
        if (literal)
        {
            node = new LiteralNode(context, stringBuilder.ToString());
        }
        else
        {
            GroupNode group = new GroupNode(context, stringBuilder.ToString());
            AddPositions(group.Positions(), arrayList);
            node = group;
        }
        stringBuilder.Length = 0;
        return node;
    }

    private void AddPositions(int[] source, ArrayList target)
    {
        if (source != null)
        {
            for (int k = 0;k < source.Length;++k)
                target.Add(source[k]);
        }
    }

    /// <summary>
    /// Rounds value to the nearest multiple of 1/denominator, keeping the sign. With igr = 4, 2.3
    /// becomes floor(9.2 + 0.5) / 4 = 2.25.
    /// </summary>
    override protected double __n5feceb66ffc86f38d952786c(double value)
    {
        if (value == 0)
            return 0;
        bool negative = value < 0;
        if (negative)
            value = -value;
        int denominator;
        if (igr > 0)
            denominator = igr;
        else
            denominator = FindDenominator(value - Math.Floor(value));
        value = Math.Floor(value * denominator + 0.5) / denominator;
        if (negative)
            return -value;
        else
            return value;
    }

    /// <summary>
    /// Formats value as a fraction. With an integer part, only the fractional remainder goes into
    /// the numerator; otherwise the whole value does, giving an improper fraction.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(FormatOptions options, double value, FormatResult3 result)
    {
        StringBuilder stringBuilder = new StringBuilder();
        bool negative = value < 0;
        if (negative)
            value = -value;

        double floor = Math.Floor(value);
        double numerator;
        int denominator;

        // A value with no fractional part is written through igm alone, with no slash.
        if (igl != null)
        {
            value -= floor;
            if (value == 0)
            {
                FormatInteger(options, negative ? -floor : floor, result, stringBuilder);
                return;
            }
        }

        if (igr > 0)
        {
            numerator = value * igr;
            // A numerator that would round above 32767 is handed to result through options.alzf()
            // instead of being formatted.
            if (numerator >= 32767.5)
            {
                result.adiz(options.alzf());
                return;
            }
            if (igl != null)
            {
                // A fraction that rounds to 0 or to a whole unit is folded into the integer. With
                // igr = 4, 2.99 gives 3.96 + 0.5, which rounds to 4, so 3 is printed.
                int rounded = (int)(numerator + 0.5);
                if (rounded == 0)
                {
                    FormatInteger(options, negative ? -floor : floor, result, stringBuilder);
                    return;
                }
                if (rounded == igr)
                {
                    FormatInteger(options, negative ? (-floor - 1) : (floor + 1), result, stringBuilder);
                    return;
                }
            }
            denominator = igr;
        }
        else
        {
            if (value == 0)
            {
                numerator = 0;
                denominator = 1;
            }
            else
            {
                // Without an integer part, the denominator is chosen from the fractional part, but
                // the numerator spans the whole value. So 1.5 finds 2 and prints 3/2.
                denominator = FindDenominator(igl != null ? value : value - floor);
                numerator = value * denominator;
            }

            int rounded = (int)(numerator + 0.5);
            if (rounded == 0)
            {
                if (igl != null)
                {
                    FormatInteger(options, negative ? -floor : floor, result, stringBuilder);
                    return;
                }
                // With no integer part, a fraction rounding to zero keeps its small numerator over
                // 1.
                denominator = 1;
            }
            else if (rounded == denominator)
            {
                if (igl != null)
                {
                    FormatInteger(options, negative ? (-floor - 1) : (floor + 1), result, stringBuilder);
                    return;
                }
                // With no integer part, 0.999 under "?/?" finds 2 and its numerator rounds to 2,
                // so it prints 1/1.
                numerator = 1;
                denominator = 1;
            }
        }

        int position = 0;
        if (igp != null)
            result.adiz(igp);

        if (igl != null)
        {
            // The minus sign goes before the integer part. negative is then cleared so the
            // numerator is not negated a second time.
            if (negative)
                stringBuilder.Append('-');
            // Each formatted piece is appended to stringBuilder, and the returned position feeds
            // the next call.
            position = __n5feceb66ffc86f38d952786c(result, ((ValueFormatter)igl).__n5feceb66ffc86f38d952786c(options, TypeCode.Double, floor), stringBuilder, 0);
            negative = false;
        }

        position = __n5feceb66ffc86f38d952786c(result, ((ValueFormatter)ign).__n5feceb66ffc86f38d952786c(options, TypeCode.Double, negative ? -numerator : numerator), stringBuilder, position);
        stringBuilder.Append('/');
        if (igo != null)
            position = __n5feceb66ffc86f38d952786c(result, igo.__n5feceb66ffc86f38d952786c(options, TypeCode.Int32, denominator), stringBuilder, position);

        // The assembled integer, numerator, slash and denominator text is added to result as one
        // literal.
        result.adiz(NodeKind2.Literal, stringBuilder.ToString().ToCharArray());
    }

    /// <summary>
    /// Writes a whole number through igm, first passing the matching positions in igq to result.
    /// </summary>
    private void FormatInteger(FormatOptions options, double value, FormatResult3 result, StringBuilder stringBuilder)
    {
        result.adiz(igq);
        __n5feceb66ffc86f38d952786c(result, ((ValueFormatter)igm).__n5feceb66ffc86f38d952786c(options, TypeCode.Double, value), stringBuilder, 0);
        result.adiz(NodeKind2.Literal, stringBuilder.ToString().ToCharArray());
    }

    /// <summary>
    /// Tries each denominator from 2 up to 10^digitCount - 1 and keeps the first with the smallest
    /// distance from a whole numerator. For 0.333 with one digit, 3 wins with error 0.001. If limit
    /// is 2 or less, it returns 2.
    /// </summary>
    private int FindDenominator(double fraction)
    {
        int limit = (int)Math.Pow(10, -igr);
        int best = 2;
        double bestError = 1.0;
        for (int candidate = 2; candidate < limit; candidate++)
        {
            double error = candidate * fraction;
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
    /// Only the numerator and denominator nodes are visited; the integer and aligned nodes are not.
    /// </summary>
    override public void __n5feceb66ffc86f38d952786c(INodeVisitor visitor)
    {
        ign.Accept(visitor);
        igo.Accept(visitor);
    }
}
