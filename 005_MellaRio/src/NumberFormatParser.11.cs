/*
 * Parses a fraction number format such as "# ?/?" into sub-formats for the whole part, numerator
 * and denominator, plus a whole-only variant for values whose fraction rounds away, and then
 * formats doubles with them. Round, Format and ApplyOptions read fields that only Parse fills:
 * wholeNode, numeratorNode, denominatorNode, wholeOnlyNode, positions and denominator. The
 * denominator field is positive for a fixed denominator written in the format; otherwise it holds
 * minus the count of denominator placeholders, which BestDenominator turns into a search limit.
 * Format splits off the integer part, fixes or searches the divisor, then writes either the whole
 * number alone or whole, numerator, '/' and denominator as one text run.
 */
using System;
using System.Collections;
using System.Text;

/// <summary>
/// Number format node for fractions: optional whole part, numerator and denominator.
/// </summary>
internal partial class NumberFormatParser : FormatNode
{
#region Constructors
    internal NumberFormatParser(FormatContext context, String format)
        : base(context, format)
    {
    }
#endregion

    /// <summary>
    /// Returns the position markers gathered from the sub-formats during Parse; stays null when
    /// none of them produced any.
    /// </summary>
    internal override Int32[] GetPositions()
    {
        return positions;
    }

    protected override void Parse(Char[] chars, Int32 start, Int32 end)
    {
        StringBuilder pattern = new StringBuilder(end - start);
        // The pattern is normalized into a fresh array and parsing restarts over it from index
        // zero, so every index below refers to the normalized text; the builder is then emptied
        // and reused for each part.
        Normalize(chars, start, end, pattern);
        chars = pattern.ToString().ToCharArray();
        start = 0;
        end = chars.Length;
        pattern.Length = 0;

        // wholeEnd is the index just after the whole part's last placeholder and stays -1 when
        // there is no whole part; lastDigit holds the index just after the latest placeholder
        // seen.
        Int32 wholeEnd = -1;
        Int32 slashIndex = -1;
        Int32 lastDigit = -1;
        // padNumerator means the numerator pads with '?'; buildWholeOnly requests a separate
        // whole-only pattern in which the fraction is blanked out.
        Boolean padNumerator = false;
        Boolean buildWholeOnly = false;

        // First pass: find where the whole part ends and where the slash is.
        while (start < end)
        {
            Char ch = chars[start];
            if (ch == '#' || ch == '0')
            {
                // A placeholder that follows a gap after an earlier placeholder run starts the
                // numerator, so the earlier run ends the whole part. For "# ?/?", the '?' at index
                // 2 follows lastDigit 1, making wholeEnd 1.
                if (lastDigit > 0 && lastDigit < start)
                {
                    wholeEnd = lastDigit;
                    padNumerator = false;
                }
                start++;
                lastDigit = start;
            }
            else if (ch == '?')
            {
                if (lastDigit > 0 && lastDigit < start)
                {
                    wholeEnd = lastDigit;
                }
                padNumerator = true;
                start++;
                lastDigit = start;
            }
            else if (ch == '/')
            {
                slashIndex = start;
                // Without a whole part there is nothing to show on its own, so scanning stops at
                // the slash.
                if (wholeEnd < 0)
                {
                    padNumerator = false;
                    start = end;
                }
                else if (padNumerator)
                {
                    buildWholeOnly = true;
                    start = end;
                }
                else
                {
                    // Otherwise the denominator is scanned; questionOnly remains true only if no
                    // '#' or '0' came before the first '?'.
                    start++;
                    lastDigit = -1;
                    Boolean questionOnly = true;
                    while (start < end)
                    {
                        Char next = chars[start];
                        if (next == '#' || next == '0')
                        {
                            start++;
                            lastDigit = start;
                            if (!buildWholeOnly)
                            {
                                questionOnly = false;
                            }
                        }
                        else if (next == '?')
                        {
                            buildWholeOnly = true;
                            start++;
                            lastDigit = start;
                        }
                        else if (lastDigit <= -1)
                        {
                            // Text before the first denominator placeholder is skipped as a token,
                            // so digits 1-9 are only accepted after a placeholder has been seen.
                            start = FormatSection.SkipToken(chars, start, end);
                        }
                        else if (next > '0' && next <= '9')
                        {
                            start++;
                            lastDigit = start;
                        }
                        else
                        {
                            // Any other character after the placeholders ends the scan.
                            start = end;
                        }
                    }
                    // A denominator that pads with '?' before any '#' or '0' also turns on
                    // numerator padding.
                    if (buildWholeOnly && questionOnly)
                    {
                        padNumerator = true;
                    }
                }
            }
            else
            {
                start = FormatSection.SkipToken(chars, start, end);
            }
        }

        // isSimple stays true while a part holds only plain digit runs and literals; a '?', a '*'
        // or '_' pair, or a digit separated from the previous one makes the part need a full
        // section.
        Boolean isSimple = true;
        Boolean hasZero = false;
        StringBuilder wholeOnlyPattern = null;
        Boolean wholeOnlyIsSimple = true;
        ArrayList positionList = new ArrayList();
        Int32 denominatorDigits = 0;
        lastDigit = -1;
        start = 0;

        // Whole part.
        if (wholeEnd > -1)
        {
            // The whole part covers the normalized text up to wholeEnd.
            while (start < wholeEnd)
            {
                Char ch = chars[start];
                switch (ch)
                {
                    case '?':
                        pattern.Append('?');
                        isSimple = false;
                        lastDigit = start + 1;
                        start++;
                        break;
                    case '[':
                        start = RuntimeContext.ParseBracket(chars, start, end, pattern, false);
                        break;
                    // '*' and '_' take the following character with them, so both are copied as a
                    // pair.
                    case '*':
                    case '_':
                        isSimple = false;
                        pattern.Append(ch);
                        start++;
                        if (start < end)
                        {
                            pattern.Append(chars[start]);
                            start++;
                        }
                        break;
                    case '#':
                        // A digit placeholder separated from the previous one by other text makes
                        // the part non-simple.
                        if (lastDigit > -1 && lastDigit < start)
                        {
                            isSimple = false;
                        }
                        // Once a '0' has been seen, later '#' are emitted as '0', so "0#" becomes
                        // "00".
                        pattern.Append(hasZero ? '0' : '#');
                        lastDigit = start + 1;
                        start++;
                        break;
                    case '0':
                        if (lastDigit > -1 && lastDigit < start)
                        {
                            isSimple = false;
                        }
                        hasZero = true;
                        pattern.Append('0');
                        lastDigit = start + 1;
                        start++;
                        break;
                    default:
                        start = CopyLiteral(chars, start, end, pattern);
                        break;
                }
            }

            // Only the whole-only copy gets its last whole placeholder set to '0' and a trailing
            // space; the mixed pattern keeps its '#'.
            if (buildWholeOnly)
            {
                wholeOnlyPattern = new StringBuilder(chars.Length);
                wholeOnlyPattern.Append(pattern.ToString());
                if (!hasZero)
                {
                    wholeOnlyPattern[wholeEnd - 1] = '0';
                }
                wholeOnlyPattern.Append(' ');
                wholeOnlyIsSimple = isSimple;
            }
            else if (!hasZero)
            {
                pattern[wholeEnd - 1] = '0';
            }

            // A non-simple whole part is parsed as a full section; its positions are collected and
            // also kept for whole-only output.
            if (!isSimple)
            {
                FormatSection2 section = new FormatSection2(RuntimeContext, pattern.ToString());
                AddPositions(section.GetPositions(), positionList);
                wholeNode = section;
                wholeOnlyPositions = section.GetPositions();
            }
            else
            {
                wholeNode = new LiteralFormatNode(RuntimeContext, pattern.ToString());
            }
        }

        isSimple = true;
        hasZero = false;
        pattern.Length = 0;
        lastDigit = -1;

        // Numerator.
        while (start < slashIndex)
        {
            Char ch = chars[start];
            switch (ch)
            {
                case '?':
                    pattern.Append('?');
                    isSimple = false;
                    // Padding is mirrored into the whole-only pattern as spaces, so the whole-only
                    // output keeps the fraction's width.
                    if (padNumerator)
                    {
                        wholeOnlyPattern.Append(' ');
                    }
                    // A positive lastDigit records the pattern index just after the latest '?'.
                    lastDigit = pattern.Length;
                    start++;
                    break;
                case '[':
                    start = RuntimeContext.ParseBracket(chars, start, end, pattern, false);
                    break;
                case '*':
                case '_':
                    isSimple = false;
                    pattern.Append(ch);
                    if (padNumerator)
                    {
                        wholeOnlyIsSimple = false;
                        wholeOnlyPattern.Append(ch);
                    }
                    start++;
                    if (start < end)
                    {
                        pattern.Append(chars[start]);
                        if (padNumerator)
                        {
                            wholeOnlyPattern.Append(chars[start]);
                        }
                        start++;
                    }
                    break;
                case '#':
                    if (hasZero)
                    {
                        pattern.Append('0');
                    }
                    else
                    {
                        // A '#' before any '0' is dropped; its place is encoded as -(length)-2 so
                        // it can't be confused with a '?' marker. With three characters already in
                        // the pattern lastDigit becomes -5, and a '0' is later inserted at index
                        // 3.
                        lastDigit = -pattern.Length - 2;
                    }
                    start++;
                    break;
                case '0':
                    hasZero = true;
                    pattern.Append('0');
                    if (padNumerator)
                    {
                        wholeOnlyIsSimple = false;
                        wholeOnlyPattern.Append("");
                    }
                    start++;
                    break;
                default:
                    if (padNumerator)
                    {
                        wholeOnlyIsSimple = false;
                        AppendAsSpacing(chars, start, end, wholeOnlyPattern);
                    }
                    start = CopyLiteral(chars, start, end, pattern);
                    break;
            }
        }

        // A numerator without '0' gets exactly one: the last '?' becomes '0' or a '0' goes where
        // the last dropped '#' stood, so any numerator with a placeholder ends up holding a '0'.
        if (!hasZero)
        {
            if (lastDigit > 0)
            {
                pattern[lastDigit - 1] = '0';
            }
            else if (lastDigit < -1)
            {
                pattern.Insert(-lastDigit - 2, '0');
            }
        }

        if (!isSimple)
        {
            FormatSection2 section = new FormatSection2(RuntimeContext, pattern.ToString());
            AddPositions(section.GetPositions(), positionList);
            numeratorNode = section;
        }
        else
        {
            numeratorNode = new LiteralFormatNode(RuntimeContext, pattern.ToString());
        }

        if (padNumerator)
        {
            wholeOnlyPattern.Append("");
        }

        isSimple = true;
        hasZero = false;
        pattern.Length = 0;
        lastDigit = -1;
        // denominator starts at 0 and only becomes positive when literal digits 1-9 are found.
        denominator = 0;
        denominatorDigits = 0;
        // Skips the '/'.
        start++;

        // Denominator.
        while (start < end)
        {
            Char ch = chars[start];
            switch (ch)
            {
                case '?':
                    // Only the first unbroken run of placeholders counts; a placeholder after a
                    // gap is left out of the denominator pattern.
                    if (lastDigit > -1 && lastDigit < start)
                    {
                        pattern.Append("");
                    }
                    else
                    {
                        pattern.Append('?');
                        denominatorDigits++;
                        isSimple = false;
                        if (buildWholeOnly)
                        {
                            wholeOnlyPattern.Append(' ');
                        }
                        lastDigit = start + 1;
                    }
                    start++;
                    break;
                case '[':
                    start = RuntimeContext.ParseBracket(chars, start, end, pattern, false);
                    break;
                case '*':
                case '_':
                    isSimple = false;
                    pattern.Append(ch);
                    if (buildWholeOnly)
                    {
                        wholeOnlyIsSimple = false;
                        wholeOnlyPattern.Append(ch);
                    }
                    start++;
                    if (start < end)
                    {
                        pattern.Append(chars[start]);
                        if (buildWholeOnly)
                        {
                            wholeOnlyPattern.Append(chars[start]);
                        }
                        start++;
                    }
                    break;
                case '#':
                    if (lastDigit > -1 && lastDigit < start)
                    {
                        pattern.Append("");
                    }
                    else
                    {
                        pattern.Append(hasZero ? '0' : '#');
                        denominatorDigits++;
                        lastDigit = start + 1;
                    }
                    start++;
                    break;
                case '0':
                    if (lastDigit > -1 && lastDigit < start)
                    {
                        pattern.Append("");
                    }
                    else
                    {
                        hasZero = true;
                        pattern.Append('0');
                        denominatorDigits++;
                        // A '0' directly after literal digits scales the fixed denominator, so
                        // "/10" gives 1 and then 10.
                        if (denominator > 0)
                        {
                            denominator *= 10;
                        }
                        lastDigit = start + 1;
                    }
                    if (buildWholeOnly)
                    {
                        wholeOnlyIsSimple = false;
                        wholeOnlyPattern.Append("");
                    }
                    start++;
                    break;
                default:
                    // Digits 1-9 build a fixed denominator only at the start or directly after the
                    // previous digit; "/16" yields 1 and then 1*10+6 = 16.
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
                        pattern.Append(ch);
                        lastDigit = start + 1;
                        start++;
                    }
                    else
                    {
                        // Literals after the placeholders are mirrored into the whole-only pattern
                        // as spacing.
                        if (buildWholeOnly && lastDigit > -1)
                        {
                            wholeOnlyIsSimple = false;
                            AppendAsSpacing(chars, start, end, wholeOnlyPattern);
                        }
                        start = CopyLiteral(chars, start, end, pattern);
                    }
                    break;
            }
        }

        // A fixed denominator gets a tokenized node; otherwise the placeholders form a literal or
        // composite node through BuildNode.
        if (denominator != 0)
        {
            denominatorNode = new TokenizedFormat(RuntimeContext, pattern.ToString());
        }
        else
        {
            denominatorNode = BuildNode(isSimple, pattern, positionList);
        }

        // For "# ??/??" no fixed denominator is found, two '?' are counted and denominator becomes
        // -2, which BestDenominator turns into a search up to 99.
        if (denominator == 0)
        {
            // A negative value holds the number of denominator digits.
            denominator = -denominatorDigits;
        }

        // positions stays null when no sub-format contributed any.
        if (positionList.Count > 0)
        {
            positions = new Int32[positionList.Count];
            for (Int32 k = 0; k < positions.Length; k++)
            {
                positions[k] = (Int32)positionList[k];
            }
        }

        // The whole-only node is the padded pattern when one was built, else the plain whole node;
        // it stays null when the format has neither.
        if (buildWholeOnly)
        {
            if (wholeOnlyIsSimple)
            {
                wholeOnlyNode = new LiteralFormatNode(RuntimeContext, wholeOnlyPattern.ToString());
            }
            else
            {
                FormatSection2 section = new FormatSection2(RuntimeContext, wholeOnlyPattern.ToString());
                wholeOnlyPositions = section.GetPositions();
                wholeOnlyNode = section;
            }
        }
        else if (wholeNode != null)
        {
            wholeOnlyNode = wholeNode;
        }
    }

    /// <summary>
    /// Writes literal text as spacing of the same width.
    /// </summary>
    private void AppendAsSpacing(Char[] chars, Int32 start, Int32 end, StringBuilder target)
    {
        // This method advances only a local index; the caller moves past the literal with
        // CopyLiteral afterwards.
        Char ch = chars[start];
        // A quoted string yields '_' plus each character up to the closing quote, or up to the end
        // when the quote is never closed.
        if (ch == '"')
        {
            start++;
            while (start < end)
            {
                if (chars[start] == '"')
                {
                    start++;
                    return;
                }
                target.Append('_');
                target.Append(chars[start]);
                start++;
            }
            return;
        }

        // A backslash escape yields '_' plus the escaped character only.
        if (ch == '\\')
        {
            target.Append('_');
            start++;
            if (start < end)
            {
                target.Append(chars[start]);
                start++;
            }
            return;
        }

        target.Append('_');
        target.Append(chars[start]);
        start++;
    }

    /// <summary>
    /// Creates a literal node for a simple pattern or a composite node whose positions join
    /// positionList, then empties the builder for reuse.
    /// </summary>
    private FormatNode BuildNode(Boolean isSimple, StringBuilder pattern, ArrayList positionList)
    {
        FormatNode node;
        if (isSimple)
        {
            node = new LiteralFormatNode(RuntimeContext, pattern.ToString());
        }
        else
        {
            CompositeFormatNode composite = new CompositeFormatNode(RuntimeContext, pattern.ToString());
            AddPositions(composite.GetPositions(), positionList);
            node = composite;
        }
        pattern.Length = 0;
        return node;
    }

    /// <summary>
    /// Copies position values into the list in order; a null array adds nothing.
    /// </summary>
    private void AddPositions(Int32[] values, ArrayList positionList)
    {
        if (values == null)
        {
            return;
        }
        for (Int32 k = 0; k < values.Length; k++)
        {
            positionList.Add(values[k]);
        }
    }

    /// <summary>
    /// Rounds the magnitude to the nearest multiple of 1/divisor, halves up, and restores the sign.
    /// With a fixed denominator of 4, 2.3 gives floor(9.2 + 0.5)/4 = 2.25; otherwise the divisor is
    /// searched from the fractional part only.
    /// </summary>
    protected override Double Round(Double value)
    {
        if (value == 0d)
        {
            return 0d;
        }

        Boolean negative = value < 0d;
        if (negative)
        {
            value = -value;
        }

        Int32 divisor;
        if (denominator > 0)
        {
            divisor = denominator;
        }
        else
        {
            divisor = BestDenominator(value - Math.Floor(value));
        }

        value = Math.Floor(value * divisor + 0.5) / divisor;
        if (negative)
        {
            return -value;
        }
        return value;
    }

    internal override void Format(FormatOutput output, Double value, FormatBuffer buffer)
    {
        StringBuilder text = new StringBuilder();
        Boolean negative = value < 0d;
        if (negative)
        {
            value = -value;
        }

        // The integer part is removed only when a whole node exists; without one, value keeps it
        // and the numerator becomes an improper count.
        Double whole = Math.Floor(value);
        if (wholeNode != null)
        {
            value -= whole;
            if (value == 0d)
            {
                FormatWhole(output, negative ? -whole : whole, buffer, text);
                return;
            }
        }

        Double numerator;
        Int32 divisor;
        if (denominator > 0)
        {
            numerator = value * denominator;
            // A numerator that would round above 32767 writes the overflow text instead; without a
            // whole node, 5000 over 8 gives 40000 and overflows.
            if (numerator >= 32767.5)
            {
                buffer.Append(output.GetOverflow());
                return;
            }

            // With a whole part, a numerator that rounds to 0 or to the full denominator is shown
            // as a whole number: 2.99 over 8 gives 7.92, rounds to 8 and prints only 3.
            if (wholeNode != null)
            {
                Int32 rounded = (Int32)(numerator + 0.5);
                if (rounded == 0)
                {
                    FormatWhole(output, negative ? -whole : whole, buffer, text);
                    return;
                }
                if (rounded == denominator)
                {
                    FormatWhole(output, negative ? -whole - 1d : whole + 1d, buffer, text);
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
                // The search always uses the fractional part, but without a whole node the
                // numerator multiplies the full value, so 1.75 with one digit finds divisor 4 and
                // numerator 7, printing 7/4.
                divisor = BestDenominator(wholeNode != null ? value : value - whole);
                numerator = value * divisor;
            }

            // Without a whole part, a zero rounding prints as 0/1 and a full rounding as 1/1, so
            // 0.999 with one digit gives 1/1.
            Int32 rounded = (Int32)(numerator + 0.5);
            if (rounded == 0)
            {
                if (wholeNode != null)
                {
                    FormatWhole(output, negative ? -whole : whole, buffer, text);
                    return;
                }
                divisor = 1;
            }
            else if (rounded == divisor)
            {
                if (wholeNode != null)
                {
                    FormatWhole(output, negative ? -whole - 1d : whole + 1d, buffer, text);
                    return;
                }
                numerator = 1d;
                divisor = 1;
            }
        }

        Int32 length = 0;
        // Position markers are written before the text they belong to.
        if (positions != null)
        {
            buffer.Append(positions);
        }

        // The sign goes in front of the whole part and is then cleared so the numerator prints
        // unsigned; without a whole part the numerator carries the sign itself.
        if (wholeNode != null)
        {
            if (negative)
            {
                text.Append('-');
            }
            length = AppendFormatted(buffer, ((FormatSection)wholeNode).Format(output, TypeCode.Double, whole), text, 0);
            negative = false;
        }

        length = AppendFormatted(buffer, ((FormatSection)numeratorNode).Format(output, TypeCode.Double, negative ? -numerator : numerator), text, length);
        text.Append('/');
        if (denominatorNode != null)
        {
            // The denominator is formatted as an integer from the chosen divisor.
            length = AppendFormatted(buffer, denominatorNode.Format(output, TypeCode.Int32, divisor), text, length);
        }

        // All parts are gathered in text and written as a single text run.
        buffer.Append(FormatKind.Text, text.ToString().ToCharArray());
    }

    /// <summary>
    /// Writes a value with no fractional remainder using the whole-only node and its positions;
    /// callers pass the sign in value, so 2.999 with one denominator digit arrives here as 3.
    /// </summary>
    private void FormatWhole(FormatOutput output, Double value, FormatBuffer buffer, StringBuilder text)
    {
        buffer.Append(wholeOnlyPositions);
        AppendFormatted(buffer, ((FormatSection)wholeOnlyNode).Format(output, TypeCode.Double, value), text, 0);
        buffer.Append(FormatKind.Text, text.ToString().ToCharArray());
    }

    /// <summary>
    /// Finds the denominator below the allowed digit limit that best approximates the fraction.
    /// </summary>
    private Int32 BestDenominator(Double fraction)
    {
        // limit is 10 to the power of the digit count held negatively in denominator; two digits
        // give 100 and candidates 2 through 99, while zero digits skip the loop and return 2. Only
        // a strictly smaller error replaces the best, so ties keep the smaller denominator.
        Int32 limit = (Int32)Math.Pow(10d, -denominator);
        Int32 best = 2;
        Double bestError = 1d;

        for (Int32 candidate = 2; candidate < limit; candidate++)
        {
            // The error is the distance from fraction*candidate to the nearest integer; for 0.999
            // and candidate 2, 1.998 leaves 0.998 and thus error 0.002.
            Double error = fraction * candidate;
            error -= Math.Floor(error);
            if (!(error < 0.5))
            {
                error = 1d - error;
            }
            if (error < bestError)
            {
                bestError = error;
                best = candidate;
            }
        }

        return best;
    }

    /// <summary>
    /// Options go only to the numerator and denominator nodes; the whole and whole-only nodes
    /// aren't updated here.
    /// </summary>
    public override void ApplyOptions(FormatOptions options)
    {
        numeratorNode.SetOptions(options);
        denominatorNode.SetOptions(options);
    }
}
