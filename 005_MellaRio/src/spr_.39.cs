/// <summary>
/// Parses a fraction number format such as "# ?/?" or "?/16" into up to four sub-sections, then
/// formats doubles with it. The parser makes one scan to find where the whole-number group ends,
/// where the slash is, and whether a space-padded copy of the whole part is needed. It then builds
/// the whole part into ggd, the numerator into ggf and the denominator into ᜃ, plus an optional
/// aligned whole-number section in gge. The denominator is stored in ᜆ: a positive value is a fixed
/// denominator, and zero or a negative value is minus the count of denominator digit placeholders,
/// which FindDenominator uses as its search bound. Parsing must run before formatting or ᜎ, because
/// both read these fields.
/// </summary>
internal class sprᰦ : sprឹ
{
    internal sprᰦ(sprᢖ A_0, string A_1) : base(A_0, A_1)
    { }

    /// <summary>
    /// Returns the int codes gathered from every sub-section into ᜄ during parsing; if no section
    /// reported any, ᜄ keeps whatever value it held before.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override int[] ᜂ()
    {
        return ᜄ;
    }

    /// <summary>
    /// Parses one format section: a scan for structure, then separate passes for the whole,
    /// numerator and denominator parts, each reusing builder.
    /// </summary>
    protected override void ᜀ(char[] format, int start, int end)
    {
        var builder = new System.Text.StringBuilder(end - start);
        ᜂ(format, start, end, builder);
        // From here on, the text written by ᜂ is parsed instead of the incoming slice, so start
        // and end are reset to cover it.
        format = builder.ToString().ToCharArray();
        start = 0;
        end = format.Length;
        builder.Length = 0;
        // integerEnd is the index just past the whole-number digit group (-1 if there is none),
        // slashIndex is the slash position, and placeholderEnd is the index just past the last
        // placeholder seen.
        int integerEnd = -1;
        int slashIndex = -1;
        int placeholderEnd = -1;
        bool spaceAligned = false;
        bool alignedCopy = false;
        bool onlyQuestionMarks = false;

        while (start < end)
        {
            switch (format[start])
            {
                case '#':
                case '0':
                    // A placeholder that follows a gap after an earlier placeholder run means that
                    // earlier run was the whole part; for "# ?/?", the '?' at index 2 sets
                    // integerEnd to 1.
                    if (placeholderEnd > 0 && placeholderEnd < start)
                    {
                        integerEnd = placeholderEnd;
                        spaceAligned = false;
                    }
                    start++;
                    placeholderEnd = start;
                    break;
                case '?':
                    if (placeholderEnd > 0 && placeholderEnd < start)
                    {
                        integerEnd = placeholderEnd;
                    }
                    // A '?' directly before the slash is what makes the whole part need a
                    // space-padded copy, which is decided at the slash.
                    spaceAligned = true;
                    start++;
                    placeholderEnd = start;
                    break;
                case '/':
                    slashIndex = start;
                    // Without a whole part, the fraction needs no alignment handling, so the scan
                    // stops at the first slash.
                    if (integerEnd < 0)
                    {
                        spaceAligned = false;
                        start = end;
                    }
                    else if (spaceAligned)
                    {
                        // A '?' numerator with a whole part always gets the aligned copy, so the
                        // denominator need not be examined.
                        alignedCopy = true;
                        start = end;
                    }
                    else
                    {
                        start++;
                        placeholderEnd = -1;
                        // Stays true unless a '#' or '0' appears in the denominator before its
                        // first '?'.
                        onlyQuestionMarks = true;
                        while (start < end)
                        {
                            switch (format[start])
                            {
                                case '#':
                                case '0':
                                    start++;
                                    placeholderEnd = start;
                                    if (!alignedCopy)
                                    {
                                        onlyQuestionMarks = false;
                                    }
                                    break;
                                case '?':
                                    // Any '?' in the denominator also turns on the aligned copy.
                                    alignedCopy = true;
                                    start++;
                                    placeholderEnd = start;
                                    break;
                                default:
                                    // Literal text before the first denominator placeholder is
                                    // skipped; after it, digits 1-9 are part of a fixed
                                    // denominator, and anything else ends the scan.
                                    if (placeholderEnd <= -1)
                                    {
                                        start = sprℌ.ᜁ(format, start, end);
                                    }
                                    else if (format[start] > '0' && format[start] <= '9')
                                    {
                                        start++;
                                        placeholderEnd = start;
                                    }
                                    else
                                    {
                                        start = end;
                                    }
                                    break;
                            }
                        }
                        // The aligned copy uses spaces for the numerator's '?' placeholders only
                        // when the denominator leads with '?'.
                        if (alignedCopy && onlyQuestionMarks)
                        {
                            spaceAligned = true;
                        }
                    }
                    break;
                default:
                    start = sprℌ.ᜁ(format, start, end);
                    break;
            }
        }

        // isLiteral becomes false once a part holds '?', '_', '*' or split placeholder runs; it
        // then chooses the spr᪆ class over sprᤪ.
        bool isLiteral = true;
        bool hasZero = false;
        System.Text.StringBuilder alignedBuilder = null;
        bool alignedIsLiteral = true;
        var colors = new System.Collections.ArrayList();
        placeholderEnd = -1;
        start = 0;

        // The whole-part pass runs only when the scan found a whole-number group, and it leaves
        // start at integerEnd for the numerator pass.
        if (integerEnd > -1)
        {
            builder.Length = 0;
            while (start < integerEnd)
            {
                switch (format[start])
                {
                    case '?':
                        builder.Append('?');
                        isLiteral = false;
                        placeholderEnd = start + 1;
                        start++;
                        break;
                    case '[':
                        start = etv.ᜀ(format, start, end, builder, false);
                        break;
                    case '_':
                    case '*':
                        isLiteral = false;
                        builder.Append(format[start]);
                        start++;
                        if (start < end)
                        {
                            builder.Append(format[start]);
                            start++;
                        }
                        break;
                    case '#':
                        // Consecutive '#'/'0' keep the part literal; only a placeholder after a
                        // gap clears isLiteral.
                        if (placeholderEnd > -1 && placeholderEnd < start)
                        {
                            isLiteral = false;
                        }
                        // Once a '0' has appeared, later '#' placeholders are written as '0'.
                        builder.Append(hasZero ? '0' : '#');
                        placeholderEnd = start + 1;
                        start++;
                        break;
                    case '0':
                        if (placeholderEnd > -1 && placeholderEnd < start)
                        {
                            isLiteral = false;
                        }
                        hasZero = true;
                        builder.Append('0');
                        placeholderEnd = start + 1;
                        start++;
                        break;
                    default:
                        start = ᜃ(format, start, end, builder);
                        break;
                }
            }

            // The aligned copy starts as the whole-part pattern followed by a space separator, and
            // later passes add padding to it.
            if (alignedCopy)
            {
                alignedBuilder = new System.Text.StringBuilder(format.Length);
                alignedBuilder.Append(builder.ToString());
                if (!hasZero)
                {
                    // Forcing the character at integerEnd-1 to '0' makes a whole number print at
                    // least one digit, for example 0 rather than an empty string.
                    alignedBuilder[integerEnd - 1] = '0';
                }
                alignedBuilder.Append(' ');
                alignedIsLiteral = isLiteral;
            }
            else if (!hasZero)
            {
                builder[integerEnd - 1] = '0';
            }

            if (isLiteral)
            {
                ggd = new sprᤪ(etv, builder.ToString());
            }
            else
            {
                var integerSection = new spr᪆(etv, builder.ToString());
                AddColors(integerSection.ᜂ(), colors);
                ggd = integerSection;
                // ᜅ holds the whole section's codes, which FormatWholeNumber writes; the aligned
                // section may replace it later.
                ᜅ = integerSection.ᜂ();
            }
        }

        isLiteral = true;
        hasZero = false;
        builder.Length = 0;
        placeholderEnd = -1;

        // The numerator pass covers the text from the end of the whole part up to the slash.
        while (start < slashIndex)
        {
            switch (format[start])
            {
                case '?':
                    builder.Append('?');
                    isLiteral = false;
                    // Each numerator '?' becomes a space in the aligned copy, so a whole number
                    // printed alone leaves room where the numerator would be.
                    if (spaceAligned)
                    {
                        alignedBuilder.Append(' ');
                    }
                    placeholderEnd = builder.Length;
                    start++;
                    break;
                case '[':
                    start = etv.ᜀ(format, start, end, builder, false);
                    break;
                case '_':
                case '*':
                    isLiteral = false;
                    builder.Append(format[start]);
                    if (spaceAligned)
                    {
                        alignedIsLiteral = false;
                        alignedBuilder.Append(format[start]);
                    }
                    start++;
                    if (start < end)
                    {
                        builder.Append(format[start]);
                        if (spaceAligned)
                        {
                            alignedBuilder.Append(format[start]);
                        }
                        start++;
                    }
                    break;
                // Before any '0', a '#' adds nothing and only records where a zero may be
                // inserted, encoded as -(builder length)-2 so that -1 can still mean "none".
                case '#':
                    if (hasZero)
                    {
                        builder.Append('0');
                    }
                    else
                    {
                        placeholderEnd = -builder.Length - 2;
                    }
                    start++;
                    break;
                case '0':
                    hasZero = true;
                    builder.Append('0');
                    if (spaceAligned)
                    {
                        alignedIsLiteral = false;
                        alignedBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                    }
                    start++;
                    break;
                default:
                    if (spaceAligned)
                    {
                        alignedIsLiteral = false;
                        AppendEscapedLiteral(format, start, end, alignedBuilder);
                    }
                    start = ᜃ(format, start, end, builder);
                    break;
            }
        }

        // Numerators with no '0' get one forced digit. For "??" (placeholderEnd 2) the builder
        // becomes "?0"; for "##" (placeholderEnd -2) a '0' is inserted at index 0, giving "0".
        if (!hasZero)
        {
            if (placeholderEnd > 0)
            {
                builder[placeholderEnd - 1] = '0';
            }
            else if (placeholderEnd < -1)
            {
                builder.Insert(-placeholderEnd - 2, '0');
            }
        }

        if (isLiteral)
        {
            ggf = new sprᤪ(etv, builder.ToString());
        }
        else
        {
            var numeratorSection = new spr᪆(etv, builder.ToString());
            AddColors(numeratorSection.ᜂ(), colors);
            ggf = numeratorSection;
        }

        if (spaceAligned)
        {
            alignedBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }

        // The denominator pass starts one past the slash. ᜆ collects a fixed denominator, and
        // digitCount counts placeholders.
        isLiteral = true;
        hasZero = false;
        builder.Length = 0;
        placeholderEnd = -1;
        ᜆ = 0;
        int digitCount = 0;
        start++;

        while (start < end)
        {
            switch (format[start])
            {
                case '?':
                    // Placeholders after a gap in the denominator do not count toward digitCount.
                    if (placeholderEnd > -1 && placeholderEnd < start)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                    }
                    else
                    {
                        builder.Append('?');
                        digitCount++;
                        isLiteral = false;
                        if (alignedCopy)
                        {
                            alignedBuilder.Append(' ');
                        }
                        placeholderEnd = start + 1;
                    }
                    start++;
                    break;
                case '[':
                    start = etv.ᜀ(format, start, end, builder, false);
                    break;
                case '_':
                case '*':
                    isLiteral = false;
                    builder.Append(format[start]);
                    if (alignedCopy)
                    {
                        alignedIsLiteral = false;
                        alignedBuilder.Append(format[start]);
                    }
                    start++;
                    if (start < end)
                    {
                        builder.Append(format[start]);
                        if (alignedCopy)
                        {
                            alignedBuilder.Append(format[start]);
                        }
                        start++;
                    }
                    break;
                case '#':
                    if (placeholderEnd > -1 && placeholderEnd < start)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                    }
                    else
                    {
                        builder.Append(hasZero ? '0' : '#');
                        digitCount++;
                        placeholderEnd = start + 1;
                    }
                    start++;
                    break;
                case '0':
                    if (placeholderEnd > -1 && placeholderEnd < start)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                    }
                    else
                    {
                        hasZero = true;
                        builder.Append('0');
                        digitCount++;
                        // A '0' after fixed digits shifts them: for "/10", '1' sets ᜆ to 1 and the
                        // following '0' makes it 10.
                        if (ᜆ > 0)
                        {
                            ᜆ *= 10;
                        }
                        placeholderEnd = start + 1;
                    }
                    if (alignedCopy)
                    {
                        alignedIsLiteral = false;
                        alignedBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                    }
                    start++;
                    break;
                default:
                    // A digit 1-9 counts as part of a fixed denominator only before any
                    // placeholder or immediately after the previous one; for "/16", ᜆ becomes 1
                    // and then 16.
                    if ((placeholderEnd < 0 || placeholderEnd == start) && format[start] > '0' && format[start] <= '9')
                    {
                        if (ᜆ > 0)
                        {
                            ᜆ = ᜆ * 10 + (format[start] - '0');
                        }
                        else
                        {
                            ᜆ = format[start] - '0';
                        }
                        builder.Append(format[start]);
                        placeholderEnd = start + 1;
                        start++;
                    }
                    else
                    {
                        // Literal text after the denominator placeholders is added to the aligned
                        // copy through AppendEscapedLiteral, while ᜃ advances the position.
                        if (alignedCopy && placeholderEnd > -1)
                        {
                            alignedIsLiteral = false;
                            AppendEscapedLiteral(format, start, end, alignedBuilder);
                        }
                        start = ᜃ(format, start, end, builder);
                    }
                    break;
            }
        }

        // A fixed denominator is built as an aew section; otherwise CreateSection picks a literal
        // or bam section.
        if (ᜆ != 0)
        {
            ᜃ = new aew(etv, builder.ToString());
        }
        else
        {
            ᜃ = CreateSection(isLiteral, builder, colors);
        }

        // For "/??", ᜆ becomes -2, so FindDenominator later tries the candidates 2 through 99.
        if (ᜆ == 0)
        {
            ᜆ = -digitCount;
        }

        // ᜄ is replaced only when some section reported codes; the list keeps the whole, numerator
        // and denominator order.
        if (colors.Count > 0)
        {
            ᜄ = new int[colors.Count];
            for (int index = 0; index < ᜄ.Length; index++)
            {
                ᜄ[index] = (int)colors[index];
            }
        }

        // Without the aligned copy, whole numbers reuse the plain whole-number section.
        if (alignedCopy)
        {
            if (alignedIsLiteral)
            {
                gge = new sprᤪ(etv, alignedBuilder.ToString());
            }
            else
            {
                var alignedSection = new spr᪆(etv, alignedBuilder.ToString());
                ᜅ = alignedSection.ᜂ();
                gge = alignedSection;
            }
        }
        else if (ggd != null)
        {
            gge = ggd;
        }
    }

    /// <summary>
    /// Appends the literal text at the position, escaping each character.
    /// </summary>
    private void AppendEscapedLiteral(char[] format, int start, int end, System.Text.StringBuilder target)
    {
        // Writes each literal character as a '_' pair into target, but does not advance the
        // caller's position; the caller advances it separately through ᜃ.
        char current = format[start];

        switch (current)
        {
            // Quoted text is copied up to the closing quote, and an unterminated quote runs to
            // end.
            case '"':
                start++;

                while (start < end)
                {
                    if (format[start] == '"')
                    {
                        return;
                    }

                    target.Append('_');
                    target.Append(format[start]);
                    start++;
                }

                break;
            // A backslash escape writes the single following character, if there is one.
            case '\\':
                target.Append('_');
                start++;

                if (start < end)
                {
                    target.Append(format[start]);
                }

                break;
            default:
                target.Append('_');
                target.Append(format[start]);

                break;
        }
    }

    /// <summary>
    /// Creates the section.
    /// </summary>
    private sprឹ CreateSection(bool isLiteral, System.Text.StringBuilder builder, System.Collections.ArrayList colors)
    {
        sprឹ section;
        // The builder is cleared after either path, so the caller can reuse it right away.
        if (isLiteral)
        {
            section = new sprᤪ(etv, builder.ToString());
        }
        else
        {
            bam numberSection = new bam(etv, builder.ToString());
            AddColors(numberSection.ᜂ(), colors);

            section = numberSection;
        }

        builder.Length = 0;

        return section;
    }

    /// <summary>
    /// Adds the color to list.
    /// </summary>
    private void AddColors(int[] source, System.Collections.ArrayList colors)
    {
        // A null code array from a section adds nothing.
        if (source == null)
        {
            return;
        }

        for (int index = 0; index < source.Length; index++)
        {
            colors.Add(source[index]);
        }
    }

    /// <summary>
    /// Rounds the numeric value to the nearest fraction of the denominator.
    /// </summary>
    protected override double ᜀ(double value)
    {
        // Zero returns early, and negatives are rounded by magnitude so the result is symmetric
        // about zero.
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

        // With no fixed denominator, the best one for the fractional part is searched; for 0.25
        // with "/?", FindDenominator returns 4.
        if (ᜆ <= 0)
        {
            denominator = FindDenominator(value - global::System.Math.Floor(value));
        }
        else
        {
            denominator = ᜆ;
        }

        // Rounds to the nearest multiple of 1/denominator; 0.3 with ᜆ 4 gives floor(1.2+0.5)/4 =
        // 0.25.
        value = global::System.Math.Floor(value * denominator + 0.5) / denominator;

        return negative ? -value : value;
    }

    /// <summary>
    /// Formats the number as a fraction, with an optional whole part,
    /// and appends it to the output.
    /// </summary>
    internal override void ᜀ(ber context, double value, asn output)
    {
        var builder = new System.Text.StringBuilder();

        // The sign is removed here and reapplied once, on the whole part if there is one,
        // otherwise on the numerator.
        bool negative = value < 0.0;

        if (negative)
        {
            value = -value;
        }

        double whole = global::System.Math.Floor(value);

        // With a whole-part section, only the fractional part goes into the fraction, and an exact
        // integer prints as a whole number alone.
        if (ggd != null)
        {
            value -= whole;

            if (value == 0.0)
            {
                FormatWholeNumber(context, negative ? -whole : whole, output, builder);
                return;
            }
        }

        double numerator;
        int denominator;

        // Fixed-denominator path: the numerator is value times ᜆ, left unrounded for the numerator
        // section.
        if (ᜆ > 0)
        {
            numerator = value * ᜆ;
            // Numerators of 32767.5 or more write context.ᜁ() instead of the fraction.
            if (numerator >= 32767.5)
            {
                output.ᜀ(context.ᜁ());
                return;
            }
            // Rounding carries into the whole part: 2.99 with "# ?/4" gives 3.96, which rounds to
            // 4, so 3 is printed.
            if (ggd != null)
            {
                int rounded = (int)(numerator + 0.5);
                if (rounded == 0)
                {
                    FormatWholeNumber(context, negative ? -whole : whole, output, builder);
                    return;
                }
                if (rounded == ᜆ)
                {
                    FormatWholeNumber(context, negative ? -whole - 1 : whole + 1, output, builder);
                    return;
                }
            }
            denominator = ᜆ;
        }
        else
        {
            // Searching path: with no whole part, value still includes the integer, so 1.25 with
            // "?/?" finds denominator 4 from 0.25 and gives numerator 5, that is 5/4.
            if (value == 0.0)
            {
                numerator = 0.0;
                denominator = 1;
            }
            else
            {
                denominator = FindDenominator(ggd != null ? value : (value - whole));
                numerator = value * denominator;
            }

            int rounded = (int)(numerator + 0.5);

            if (rounded == 0)
            {
                if (ggd != null)
                {
                    FormatWholeNumber(context, negative ? -whole : whole, output, builder);
                    return;
                }

                // With no whole part, a numerator that rounds to zero prints over denominator 1.
                denominator = 1;
            }
            else if (rounded == denominator)
            {
                if (ggd != null)
                {
                    FormatWholeNumber(context, negative ? -whole - 1 : whole + 1, output, builder);
                    return;
                }

                // A fraction that rounds up to a whole becomes 1/1 when there is no whole part to
                // carry into.
                numerator = 1.0;
                denominator = 1;
            }
        }

        int length = 0;

        // The codes from parsing are written before any text.
        if (ᜄ != null)
        {
            output.ᜀ(ᜄ);
        }

        // The whole number is formatted first and its length carried into the numerator call.
        // Clearing negative stops the numerator from repeating the sign.
        if (ggd != null)
        {
            if (negative)
            {
                builder.Append('-');
            }

            length = ᜀ(output, ((sprℌ)ggd).ᜀ(context, System.TypeCode.Double, (object)whole), builder, 0);
            negative = false;
        }

        length = ᜀ(output, ((sprℌ)ggf).ᜀ(context, System.TypeCode.Double, (object)(negative ? -numerator : numerator)), builder, length);
        builder.Append('/');

        // Output reaches this point only after the '/' has been appended, and the denominator is
        // formatted as an Int32.
        if (ᜃ != null)
        {
            length = ᜀ(output, ᜃ.ᜀ(context, System.TypeCode.Int32, (object)denominator), builder, length);
        }

        // The text built up in builder is written to output in one call.
        output.ᜀ(bwk.ᜄ, builder.ToString().ToCharArray());
    }

    /// <summary>
    /// Formats the whole number.
    /// </summary>
    private void FormatWholeNumber(ber context, double value, asn output, System.Text.StringBuilder builder)
    {
        // Writes the whole-part codes and then formats through gge. When the aligned copy was
        // built, '?' placeholders of the fraction appear there as spaces.
        output.ᜀ(ᜅ);
        ᜀ(output, ((sprℌ)gge).ᜀ(context, System.TypeCode.Double, (object)value), builder, 0);
        output.ᜀ(bwk.ᜄ, builder.ToString().ToCharArray());
    }

    /// <summary>
    /// Finds the denominator that best fits the fraction part of the number.
    /// </summary>
    private int FindDenominator(double fraction)
    {
        // ᜆ here is minus the denominator digit count, so one '?' gives the limit 10 and the
        // candidates 2-9. A limit of 2 or less skips the loop and returns 2.
        int limit = (int)global::System.Math.Pow(10, -ᜆ);
        int best = 2;

        double smallestError = 1.0;
        int candidate = 2;

        while (candidate < limit)
        {
            double error = fraction * candidate;
            error -= global::System.Math.Floor(error);

            // The error is the distance from fraction×candidate to the nearest integer, so it is
            // at most 0.5.
            if (error >= 0.5)
            {
                error = 1 - error;
            }

            // Strict comparison keeps the smallest candidate on ties, and an exact fit (error 0)
            // is never replaced.
            if (error < smallestError)
            {
                smallestError = error;
                best = candidate;
            }

            candidate++;
        }

        return best;
    }

    /// <summary>
    /// Passes A_0 to the base, then to the numerator and denominator sections. Both are set only by
    /// parsing, which must therefore run first.
    /// </summary>
    public override void ᜎ(ru A_0)
    {
        base.ᜎ( A_0);
        ggf.ᜎ(A_0);
        ᜃ.ᜎ(A_0);
    }
}
