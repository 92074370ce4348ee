/*
 * Parses a fraction number pattern into separate formatters for the whole part, the numerator and
 * the denominator, and then writes doubles as mixed or improper fractions. The parsing method runs
 * first and fills the fields that every other method reads. It finds the boundaries of the parts,
 * builds a pattern for each part, and builds an extra "aligned" pattern used when a value has no
 * fractional remainder and the fraction is padded. A rounding method and the main formatting
 * method both choose the denominator the same way. That is either a fixed number written in the
 * pattern or the best fit within the number of digit places.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;
/// <summary>
/// The parser fills these fields and the formatters read them: jpu holds the whole part, jpw the
/// numerator and jpx the denominator. jpv formats values printed without a fraction. jqa is a fixed
/// denominator when positive, and otherwise the negated count of denominator digit places.
/// </summary>
internal class NumberFormatParser : FormatNode
{
    internal NumberFormatParser(FormatContext2 context, string format)
                : base (context, format)
            {
            }
    /// <summary>
    /// Returns the index tables collected from the whole, numerator and denominator sub-sections;
    /// jpy is assigned only when at least one of them supplied entries.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override int[] IndexTable()
    {
        return jpy;
    }
    /// <summary>
    /// Splits the pattern at the whole part and at the slash, then builds one sub-formatter per
    /// part.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(char[] chars, int start, int end)
    {
        // jps writes its rewrite of the range into pattern; the rest of the method works on that
        // copy from index 0, and the builder is emptied for reuse.
        StringBuilder pattern = new StringBuilder(end - start);
        jps(chars, start, end, pattern);
        chars = pattern.ToString().ToCharArray();
        start = 0;
        end = chars.Length;
        pattern.Length = 0;
        // The first pass only finds boundaries. wholeEnd is the end of a digit run that is
        // followed by a gap and another run, slashIndex is the '/', and the pad flags mark where
        // '?' placeholders call for padded output.
        int wholeEnd = -1;
        int slashIndex = -1;
        int lastIndex = -1;
        bool padNumerator = false;
        bool padDenominator = false;
        bool questionOnly = false;

        while (start < end)
        {
            char ch = chars[start];
            if (ch == '#' || ch == '0')
            {
                // A placeholder after a gap closes the previous run as the whole part. Example: in
                // "# ?/?" the '?' at index 2 follows the run ending at 1, so wholeEnd becomes 1.
                if (lastIndex > 0 && lastIndex < start)
                {
                    wholeEnd = lastIndex;
                    padNumerator = false;
                }
                start++;
                lastIndex = start;
            }
            else if (ch == '/')
            {
                slashIndex = start;
                // Without a whole part the pad flags stay off and nothing after the slash is
                // scanned.
                if (wholeEnd < 0)
                {
                    padNumerator = false;
                    start = end;
                }
                else if (padNumerator)
                {
                    padDenominator = true;
                    start = end;
                }
                else
                {
                    start++;
                    lastIndex = -1;
                    // questionOnly stays true only if the first denominator placeholder is '?',
                    // because a later '#' or '0' cannot clear it once padDenominator is set; that
                    // case pads the numerator as well.
                    questionOnly = true;
                    while (start < end)
                    {
                        char next = chars[start];
                        if (next == '#' || next == '0')
                        {
                            start++;
                            lastIndex = start;
                            if (!padDenominator)
                            {
                                questionOnly = false;
                            }
                        }
                        else if (next == '?')
                        {
                            padDenominator = true;
                            start++;
                            lastIndex = start;
                        }
                        else if (lastIndex <= -1)
                        {
                            start = BaseFormatter.gcy(chars, start, end);
                        }
                        else if (next > '0' && next <= '9')
                        {
                            start++;
                            lastIndex = start;
                        }
                        else
                        {
                            start = end;
                        }
                    }
                    if (padDenominator && questionOnly)
                    {
                        padNumerator = true;
                    }
                }
            }
            else if (ch == '?')
            {
                if (lastIndex > 0 && lastIndex < start)
                {
                    wholeEnd = lastIndex;
                }
                padNumerator = true;
                start++;
                lastIndex = start;
            }
            else
            {
                start = BaseFormatter.gcy(chars, start, end);
            }
        }

        // The second phase rebuilds each part's pattern. plain stays true only while a part uses
        // nothing but '#' and '0' in one run, and it selects ScientificNumberFormatter over
        // FormatSection.
        bool plain = true;
        bool hasZero = false;
        StringBuilder aligned = null;
        bool alignedPlain = true;
        ArrayList indexes = new ArrayList();
        int denominatorDigits = 0;
        lastIndex = -1;
        start = 0;

        if (wholeEnd > -1)
        {
            pattern.Length = 0;
            while (start < wholeEnd)
            {
                char ch = chars[start];
                if (ch == '#')
                {
                    // A '#' after a gap inside the whole part is dropped and forces the section
                    // form; once a '0' has been seen, a '#' is written as '0'.
                    if (lastIndex > -1 && lastIndex < start)
                    {
                        plain = false;
                    }
                    else
                    {
                        pattern.Append(hasZero ? '0' : '#');
                        lastIndex = start + 1;
                    }
                    start++;
                }
                else if (ch == '0')
                {
                    if (lastIndex > -1 && lastIndex < start)
                    {
                        plain = false;
                    }
                    hasZero = true;
                    pattern.Append('0');
                    lastIndex = start + 1;
                    start++;
                }
                else if (ch == '?')
                {
                    pattern.Append('?');
                    plain = false;
                    lastIndex = start + 1;
                    start++;
                }
                else if (ch == '[')
                {
                    // Bracketed elements are consumed by FormatContext.aeuu, which returns the
                    // next index.
                    start = FormatContext.aeuu(chars, start, end, pattern, false);
                }
                else if (ch == '*' || ch == '_')
                {
                    plain = false;
                    pattern.Append(chars[start]);
                    start++;
                    if (start < end)
                    {
                        pattern.Append(chars[start]);
                        start++;
                    }
                }
                else
                {
                    start = gcx(chars, start, end, pattern);
                }
            }

            // The aligned pattern copies the whole pattern, forces its last placeholder to '0' and
            // appends a space; the pattern kept for mixed values is left unchanged.
            if (padDenominator)
            {
                aligned = new StringBuilder(chars.Length);
                aligned.Append(pattern.ToString());
                if (!hasZero)
                {
                    aligned[wholeEnd - 1] = '0';
                }
                aligned.Append(' ');
                alignedPlain = plain;
            }
            else if (!hasZero)
            {
                pattern[wholeEnd - 1] = '0';
            }

            if (plain)
            {
                jpu = new ScientificNumberFormatter(FormatContext, pattern.ToString());
            }
            else
            {
                // A whole part in section form adds its index table to indexes and also sets jpz.
                FormatSection wholeSection = new FormatSection(FormatContext, pattern.ToString());
                AddIndexes(wholeSection.IndexTable(), indexes);
                jpu = wholeSection;
                jpz = wholeSection.IndexTable();
            }

            // State is reset so the numerator pass starts at wholeEnd, or at 0 when no whole part
            // was found.
            plain = true;
            hasZero = false;
            pattern.Length = 0;
            lastIndex = -1;
        }

        while (start < slashIndex)
        {
            char ch = chars[start];
            if (ch == '#')
            {
                // Leading '#' characters are not copied until a '0' appears; lastIndex instead
                // stores -(length + 2), which encodes where a '0' may later be inserted.
                if (hasZero)
                {
                    pattern.Append('0');
                }
                else
                {
                    lastIndex = -pattern.Length - 2;
                }
                start++;
            }
            else if (ch == '0')
            {
                hasZero = true;
                pattern.Append('0');
                // While the numerator is padded, each placeholder also appends to aligned, a space
                // in the case of '?'.
                if (padNumerator)
                {
                    alignedPlain = false;
                    aligned.Append(RecordTableEnumerator.b("", 9));
                }
                start++;
            }
            else if (ch == '?')
            {
                pattern.Append('?');
                plain = false;
                if (padNumerator)
                {
                    aligned.Append(' ');
                }
                // lastIndex holds the one-based position of the latest '?' in pattern.
                lastIndex = pattern.Length;
                start++;
            }
            else if (ch == '[')
            {
                start = FormatContext.aeuu(chars, start, end, pattern, false);
            }
            else if (ch == '*' || ch == '_')
            {
                plain = false;
                pattern.Append(chars[start]);
                if (padNumerator)
                {
                    alignedPlain = false;
                    aligned.Append(chars[start]);
                }
                start++;
                if (start < end)
                {
                    pattern.Append(chars[start]);
                    if (padNumerator)
                    {
                        aligned.Append(chars[start]);
                    }
                    start++;
                }
            }
            else
            {
                if (padNumerator)
                {
                    alignedPlain = false;
                    // Literal text is mirrored into aligned in padding form before gcx copies it
                    // into pattern.
                    CopyAsPadding(chars, start, end, aligned);
                }
                start = gcx(chars, start, end, pattern);
            }
        }

        // The numerator must show at least one digit. With no '0', the last '?' becomes '0', or a
        // '0' is inserted where a dropped '#' was. Example: "??" becomes "?0"; "#" leaves
        // lastIndex at -2 and becomes "0".
        if (!hasZero)
        {
            if (lastIndex > 0)
            {
                pattern[lastIndex - 1] = '0';
            }
            else if (lastIndex < -1)
            {
                pattern.Insert(-lastIndex - 2, '0');
            }
        }

        if (plain)
        {
            jpw = new ScientificNumberFormatter(FormatContext, pattern.ToString());
        }
        else
        {
            FormatSection numeratorSection = new FormatSection(FormatContext, pattern.ToString());
            AddIndexes(numeratorSection.IndexTable(), indexes);
            jpw = numeratorSection;
        }

        if (padNumerator)
        {
            aligned.Append(RecordTableEnumerator.b("", 9));
        }

        plain = true;
        hasZero = false;
        pattern.Length = 0;
        lastIndex = -1;
        // jqa collects a literal denominator and denominatorDigits counts denominator
        // placeholders; start++ steps over the '/'.
        jqa = 0;
        denominatorDigits = 0;
        start++;

        while (start < end)
        {
            char ch = chars[start];
            if (ch == '#')
            {
                // Placeholders after a gap no longer count as denominator digits; the value
                // returned by RecordTableEnumerator.b is appended instead.
                if (lastIndex > -1 && lastIndex < start)
                {
                    pattern.Append(RecordTableEnumerator.b("", 9));
                }
                else
                {
                    pattern.Append(hasZero ? '0' : '#');
                    denominatorDigits++;
                    lastIndex = start + 1;
                }
                start++;
            }
            else if (ch == '0')
            {
                if (lastIndex > -1 && lastIndex < start)
                {
                    pattern.Append(RecordTableEnumerator.b("", 9));
                }
                else
                {
                    hasZero = true;
                    pattern.Append('0');
                    denominatorDigits++;
                    // A '0' after literal digits scales the fixed denominator. Example: "/10"
                    // gives jqa 1, then 10.
                    if (jqa > 0)
                    {
                        jqa *= 10;
                    }
                    lastIndex = start + 1;
                }
                if (padDenominator)
                {
                    alignedPlain = false;
                    aligned.Append(RecordTableEnumerator.b("", 9));
                }
                start++;
            }
            else if (ch == '?')
            {
                if (lastIndex > -1 && lastIndex < start)
                {
                    pattern.Append(RecordTableEnumerator.b("", 9));
                }
                else
                {
                    pattern.Append('?');
                    denominatorDigits++;
                    plain = false;
                    if (padDenominator)
                    {
                        aligned.Append(' ');
                    }
                    lastIndex = start + 1;
                }
                start++;
            }
            else if (ch == '[')
            {
                start = FormatContext.aeuu(chars, start, end, pattern, false);
            }
            else if (ch == '*' || ch == '_')
            {
                plain = false;
                pattern.Append(chars[start]);
                if (padDenominator)
                {
                    alignedPlain = false;
                    aligned.Append(chars[start]);
                }
                start++;
                if (start < end)
                {
                    pattern.Append(chars[start]);
                    if (padDenominator)
                    {
                        aligned.Append(chars[start]);
                    }
                    start++;
                }
            }
            else if ((lastIndex < 0 || lastIndex == start) && ch > '0' && ch <= '9')
            {
                if (jqa > 0)
                {
                    jqa = jqa * 10 + (chars[start] - '0');
                }
                else
                {
                    jqa = chars[start] - '0';
                }
                pattern.Append(chars[start]);
                lastIndex = start + 1;
                start++;
            }
            else
            {
                if (padDenominator && lastIndex > -1)
                {
                    alignedPlain = false;
                    CopyAsPadding(chars, start, end, aligned);
                }
                start = gcx(chars, start, end, pattern);
            }
        }

        // A fixed denominator goes to TemplateSplitter, otherwise the placeholders build the node.
        // After this step jqa is either the fixed value or minus the digit count, so "?/??" leaves
        // jqa at -2.
        if (jqa != 0)
        {
            jpx = new TemplateSplitter(FormatContext, pattern.ToString());
        }
        else
        {
            jpx = CreateDenominatorNode(plain, pattern, indexes);
        }
        if (jqa == 0)
        {
            jqa = -denominatorDigits;
        }

        if (indexes.Count > 0)
        {
            jpy = new int[indexes.Count];
            for (int k = 0; k < jpy.Length; k++)
            {
                jpy[k] = (int)indexes[k];
            }
        }

        // Without denominator padding, values with no remainder reuse the whole-part formatter.
        if (!padDenominator)
        {
            if (jpu != null)
            {
                jpv = jpu;
            }
            return;
        }

        // Otherwise aligned becomes jpv, and an aligned pattern in section form replaces jpz with
        // its own index table.
        if (alignedPlain)
        {
            jpv = new ScientificNumberFormatter(FormatContext, aligned.ToString());
            return;
        }
        FormatSection alignedSection = new FormatSection(FormatContext, aligned.ToString());
        jpz = alignedSection.IndexTable();
        jpv = alignedSection;
    }
    /// <summary>
    /// Writes one literal element into target as '_' pairs: one pair per inner character of a
    /// quoted string, one pair for a backslash escape, and one pair otherwise. start is a local
    /// copy, so the caller advances past the element itself.
    /// </summary>
    private void CopyAsPadding(char[] chars, int start, int end, StringBuilder target)
    {
        char ch = chars[start];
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
    /// Builds the node for a placeholder denominator: ScientificNumberFormatter when plain,
    /// otherwise ConditionalFormat, whose index table joins indexes. The shared pattern builder is
    /// cleared afterwards.
    /// </summary>
    private FormatNode CreateDenominatorNode(bool plain, StringBuilder pattern, ArrayList indexes)
    {
        FormatNode node;
        if (plain)
        {
            node = new ScientificNumberFormatter(FormatContext, pattern.ToString());
        }
        else
        {
            ConditionalFormat conditional = new ConditionalFormat(FormatContext, pattern.ToString());
            AddIndexes(conditional.IndexTable(), indexes);
            node = conditional;
        }
        pattern.Length = 0;
        return node;
    }
    /// <summary>
    /// Appends every entry of source to target; a null source adds nothing.
    /// </summary>
    private void AddIndexes(int[] source, ArrayList target)
    {
        if (source == null)
        {
            return;
        }
        for (int k = 0; k < source.Length; k++)
        {
            target.Add(source[k]);
        }
    }
    /// <summary>
    /// Rounds to the nearest multiple of one over the denominator the fraction would use, working
    /// on the magnitude so negative values round the same way. Example: with jqa 4, 2.3 gives
    /// floor(9.2 + 0.5) / 4 = 2.25. A placeholder denominator is chosen from the fractional part
    /// only.
    /// </summary>
    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        if (value == 0.0)
        {
            return 0.0;
        }
        bool negative = value < 0.0;
        if (negative)
        {
            value = -value;
        }
        int denominator;
        if (jqa <= 0)
        {
            denominator = FindBestDenominator(value - Math.Floor(value));
        }
        else
        {
            denominator = jqa;
        }
        value = Math.Floor(value * denominator + 0.5) / denominator;
        if (negative)
        {
            return -value;
        }
        return value;
    }
    /// <summary>
    /// With a whole-part node, the remainder after Math.Floor becomes numerator/denominator beside
    /// the whole number. Without one, the full magnitude becomes an improper fraction, so 1.5 with
    /// a '?' denominator gives 3/2.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(FormatOptions options, double value, FormatResult6 result)
    {
        StringBuilder text = new StringBuilder();
        bool negative = value < 0.0;
        if (negative)
        {
            value = -value;
        }
        double whole = Math.Floor(value);
        if (jpu != null)
        {
            value -= whole;
            // An exact integer skips the fraction and uses the whole-only layout.
            if (value == 0.0)
            {
                FormatWholeNumber(options, negative ? -whole : whole, result, text);
                return;
            }
        }

        double scaled;
        int denominator;
        if (jqa > 0)
        {
            scaled = value * jqa;
            // With a fixed denominator, a scaled numerator of 32767.5 or more is not written as a
            // fraction; options.anlj() goes to result instead. Without a whole part this includes
            // the whole magnitude: 5000 with /8 gives 40000.
            if (scaled >= 32767.5)
            {
                result.aeue(options.anlj());
                return;
            }
            if (jpu != null)
            {
                // A remainder that rounds to 0 or to a full unit prints only the whole number,
                // carried up in the second case. Example: 2.99 with /4 rounds to 4/4 and prints 3.
                int nearest = (int)(scaled + 0.5);
                if (nearest == 0)
                {
                    FormatWholeNumber(options, negative ? -whole : whole, result, text);
                    return;
                }
                if (nearest == jqa)
                {
                    FormatWholeNumber(options, negative ? -whole - 1.0 : whole + 1.0, result, text);
                    return;
                }
            }
            denominator = jqa;
        }
        else
        {
            if (value == 0.0)
            {
                scaled = 0.0;
                denominator = 1;
            }
            else
            {
                // Both choices are the fractional part, because whole has already been subtracted
                // from value when jpu exists.
                denominator = FindBestDenominator(jpu != null ? value : value - whole);
                scaled = value * denominator;
            }
            int numerator = (int)(scaled + 0.5);
            // Without a whole part, a zero numerator is shown over 1, and a numerator equal to the
            // denominator becomes 1/1.
            if (numerator == 0)
            {
                if (jpu != null)
                {
                    FormatWholeNumber(options, negative ? -whole : whole, result, text);
                    return;
                }
                denominator = 1;
            }
            else if (numerator == denominator)
            {
                if (jpu != null)
                {
                    FormatWholeNumber(options, negative ? -whole - 1.0 : whole + 1.0, result, text);
                    return;
                }
                scaled = 1.0;
                denominator = 1;
            }
        }

        int position = 0;
        // The combined index table goes to result before any text.
        if (jpy != null)
        {
            result.aeue(jpy);
        }
        if (jpu != null)
        {
            // The sign is written once: before the whole number when there is one, otherwise on
            // the numerator.
            if (negative)
            {
                text.Append('-');
            }
            // The four-argument overload merges each formatted part into text, and its returned
            // position is passed on to the next part.
            position = __n5feceb66ffc86f38d952786c(result, ((BaseFormatter)jpu).__n5feceb66ffc86f38d952786c(options, TypeCode.Double, (object)whole), text, 0);
            negative = false;
        }
        position = __n5feceb66ffc86f38d952786c(result, ((BaseFormatter)jpw).__n5feceb66ffc86f38d952786c(options, TypeCode.Double, (object)(negative ? -scaled : scaled)), text, position);
        // The slash is always written literally, and the denominator is formatted as an integer.
        text.Append('/');
        if (jpx != null)
        {
            position = __n5feceb66ffc86f38d952786c(result, jpx.__n5feceb66ffc86f38d952786c(options, TypeCode.Int32, (object)denominator), text, position);
        }
        result.aeue(ValueKind.Text, text.ToString().ToCharArray());
    }
    /// <summary>
    /// Writes a value with no fraction remainder through jpv, after passing jpz's index table to
    /// result.
    /// </summary>
    private void FormatWholeNumber(FormatOptions options, double value, FormatResult6 result, StringBuilder text)
    {
        result.aeue(jpz);
        __n5feceb66ffc86f38d952786c(result, ((BaseFormatter)jpv).__n5feceb66ffc86f38d952786c(options, TypeCode.Double, (object)value), text, 0);
        result.aeue(ValueKind.Text, text.ToString().ToCharArray());
    }
    /// <summary>
    /// Tries each denominator from 2 up to 10^(-jqa) - 1 and keeps the one whose multiple of
    /// fraction is closest to an integer; on a tie the smaller one is kept. Example: jqa -1 tests 2
    /// to 9, and 0.333 picks 3. When the limit is 2 or less the loop does not run and 2 is
    /// returned.
    /// </summary>
    private int FindBestDenominator(double fraction)
    {
        int limit = (int)Math.Pow(10.0, -jqa);
        int best = 2;
        double bestError = 1.0;
        for (int candidate = 2; candidate < limit; candidate++)
        {
            double error = fraction * candidate;
            error -= Math.Floor(error);
            if (error >= 0.5)
            {
                error = 1.0 - error;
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
    /// Forwards the visitor to the numerator and denominator nodes only.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(ContentVisitor visitor)
    {
        jpw.__n6f4b6612125fb3a0daecd279(visitor);
        jpx.__n6f4b6612125fb3a0daecd279(visitor);
    }
}
