/// <summary>
/// Parses a spreadsheet-style fraction pattern such as "# ?/?" into a whole-number part, a
/// numerator and a denominator, and later rounds and writes values as fractions with them. The
/// parse method must run first, because it fills every field the other methods read: hyw, hyy and
/// hyz for the three parts, hyx for whole-only output, hzc for a fixed denominator (positive) or
/// the negated denominator digit count, and hza and hzb for collected index arrays. The writing
/// method splits the value into whole and fractional parts and takes the denominator either from
/// hzc or from a search in FindDenominator. It falls back to WriteWholeNumber when the fraction
/// rounds to 0 or to a full unit. When '?' placeholders call for alignment, a padded copy of the
/// pattern is built so that whole-only output keeps the width of the fraction.
/// </summary>
internal class FormatPatternParser : FormatNode {
    internal FormatPatternParser(FormatContext context, string pattern) : base(context, pattern) {
    }
    /// <summary>
    /// Returns the indexes gathered from the whole, numerator and denominator nodes built as
    /// sections or literals; stays null when none of them reported any.
    /// </summary>
    internal override int[] GetSectionIndexes() {
        return hza;
    }
    /// <summary>
    /// Works in two stages: a first scan finds where the whole-number group ends, where the slash
    /// is and whether '?' alignment applies, then three loops build the whole, numerator and
    /// denominator patterns; each loop resumes at the position where the previous one stopped, so
    /// their order matters.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(char[] chars, int position, int end) {
        System.Text.StringBuilder a = new System.Text.StringBuilder(end - position);
        // The characters are rebuilt through hyu into a, and from here on all positions index that
        // rebuilt copy starting at 0, with a cleared for reuse.
        hyu(chars, position, end, a);
        chars = a.ToString().ToCharArray();
        position = 0;
        end = chars.Length;
        a.Length = 0;
        // wholeEnd is the index just past the last placeholder of the whole-number group, or -1
        // when there is none; slash stays -1 if no '/' is found.
        int wholeEnd = -1;
        int slash = -1;
        // lastDigit is the index just past the latest placeholder, so a value below the current
        // position means other characters came in between.
        int lastDigit = -1;
        bool usesQuestion = false;
        bool aligned = false;
        // onlyQuestions stays true unless a '#' or '0' comes before the denominator's first '?'.
        bool onlyQuestions = false;
        while (position < end)
        {
            char current = chars[position];
            if (current == '#' || current == '0')
            {
                // A placeholder after a gap starts a new group, so the group before it becomes the
                // whole-number part, and usesQuestion is reset so that only '?' in the numerator
                // group counts.
                if (lastDigit > 0 && lastDigit < position)
                {
                    wholeEnd = lastDigit;
                    usesQuestion = false;
                }
                position++;
                lastDigit = position;
            }
            else if (current == '/')
            {
                slash = position;
                // Without a whole-number group the pattern is a bare numerator over denominator,
                // so '?' alignment is dropped and the scan stops.
                if (wholeEnd < 0)
                {
                    usesQuestion = false;
                    position = end;
                }
                else if (usesQuestion)
                {
                    aligned = true;
                    position = end;
                }
                else
                {
                    // Otherwise the denominator decides alignment; lastDigit restarts at -1 so
                    // non-placeholder text before its first placeholder is stepped over through
                    // eom.
                    position++;
                    lastDigit = -1;
                    onlyQuestions = true;
                    while (position < end)
                    {
                        char next = chars[position];
                        if (next == '#' || next == '0')
                        {
                            position++;
                            lastDigit = position;
                            if (!aligned)
                            {
                                onlyQuestions = false;
                            }
                        }
                        else if (next == '?')
                        {
                            aligned = true;
                            position++;
                            lastDigit = position;
                        }
                        else if (lastDigit <= -1)
                        {
                            position = FormatEvaluator.eom(chars, position, end);
                        }
                        else if (next > '0' && next <= '9')
                        {
                            position++;
                            lastDigit = position;
                        }
                        else
                        {
                            position = end;
                        }
                    }
                    // For "# #/?" usesQuestion becomes true, while "# #/0?" leaves it false but
                    // keeps aligned true.
                    if (aligned && onlyQuestions)
                    {
                        usesQuestion = true;
                    }
                }
            }
            else if (current == '?')
            {
                // For "# ?/?" the '?' at index 2 follows a gap and sets wholeEnd to 1.
                if (lastDigit > 0 && lastDigit < position)
                {
                    wholeEnd = lastDigit;
                }
                usesQuestion = true;
                position++;
                lastDigit = position;
            }
            else
            {
                // Any other character is handed to eom, whose returned position replaces position.
                position = FormatEvaluator.eom(chars, position, end);
            }
        }

        // plain decides whether a part can use ScientificNumberWriter or needs FormatSection;
        // indexes collects the index arrays of every section or literal built below.
        bool plain = true;
        bool hasZero = false;
        System.Text.StringBuilder padding = null;
        bool paddingPlain = true;
        System.Collections.ArrayList indexes = new System.Collections.ArrayList();
        lastDigit = -1;
        position = 0;
        // The whole part covers characters 0 to wholeEnd-1, and the numerator loop resumes where
        // this loop stops.
        if (wholeEnd > -1)
        {
            a.Length = 0;
            while (position < wholeEnd)
            {
                char current = chars[position];
                switch (current)
                {
                    case '#':
                        // After a '0' has been seen, later '#' are written as '0'; a placeholder
                        // after a gap makes the part not plain.
                        if (lastDigit > -1 && lastDigit < position)
                        {
                            plain = false;
                        }
                        a.Append(hasZero ? '0' : '#');
                        lastDigit = position + 1;
                        position++;
                        break;
                    case '0':
                        if (lastDigit > -1 && lastDigit < position)
                        {
                            plain = false;
                        }
                        hasZero = true;
                        a.Append('0');
                        lastDigit = position + 1;
                        position++;
                        break;
                    case '?':
                        a.Append('?');
                        plain = false;
                        lastDigit = position + 1;
                        position++;
                        break;
                    case '[':
                        position = eoj.acza(chars, position, end, a, false);
                        break;
                    case '*':
                    // '*' and '_' take the following character with them, matching the spreadsheet
                    // meaning of repeat-fill and of spacing by the width of the next character;
                    // either makes the part not plain.
                    case '_':
                        plain = false;
                        a.Append(current);
                        position++;
                        if (position < end)
                        {
                            a.Append(chars[position]);
                            position++;
                        }
                        break;
                    default:
                        position = eol(chars, position, end, a);
                        break;
                }
            }
            // With alignment, padding starts as the whole pattern plus a separating space, and its
            // last whole placeholder is forced to '0' so a zero whole part still shows a digit.
            if (aligned)
            {
                padding = new System.Text.StringBuilder(chars.Length);
                padding.Append(a.ToString());
                if (!hasZero)
                {
                    padding[wholeEnd - 1] = '0';
                }
                padding.Append(' ');
                paddingPlain = plain;
            }
            else if (!hasZero)
            {
                a[wholeEnd - 1] = '0';
            }
            if (!plain)
            {
                FormatSection wholeSection = new FormatSection(eoj, a.ToString());
                CopyIndexes(wholeSection.__nd4735e3a265e16eee03f5971(), indexes);
                hyw = wholeSection;
                // hzb keeps these indexes for whole-only output; a padded section built later
                // replaces them.
                hzb = wholeSection.__nd4735e3a265e16eee03f5971();
            }
            else
            {
                hyw = new ScientificNumberWriter(eoj, a.ToString());
            }
        }
        // The numerator runs from where the whole part stopped, or from 0, up to the slash, with
        // its flags reset first.
        plain = true;
        hasZero = false;
        a.Length = 0;
        lastDigit = -1;

        while (position < slash)
        {
            char current = chars[position];
            switch (current)
            {
                case '#':
                    if (hasZero)
                    {
                        a.Append('0');
                    }
                    else
                    {
                        // A '#' before any '0' is not written; lastDigit instead records
                        // -(length)-2 as the place where a '0' may be inserted later, so a
                        // numerator "#" gives -2.
                        lastDigit = -a.Length - 2;
                    }
                    position++;
                    break;
                case '0':
                    hasZero = true;
                    a.Append('0');
                    // Numerator characters are mirrored into padding only under usesQuestion, and
                    // anything other than a space there makes padding not plain.
                    if (usesQuestion)
                    {
                        paddingPlain = false;
                        padding.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                    }
                    position++;
                    break;
                case '?':
                    a.Append('?');
                    plain = false;
                    if (usesQuestion)
                    {
                        padding.Append(' ');
                    }
                    // lastDigit points one past this '?' in a, so the fix-up after the loop can
                    // turn it into '0'.
                    lastDigit = a.Length;
                    position++;
                    break;
                case '[':
                    position = eoj.acza(chars, position, end, a, false);
                    break;
                case '*':
                case '_':
                    plain = false;
                    a.Append(current);
                    if (usesQuestion)
                    {
                        paddingPlain = false;
                        padding.Append(current);
                    }
                    position++;
                    if (position < end)
                    {
                        a.Append(chars[position]);
                        if (usesQuestion)
                        {
                            padding.Append(chars[position]);
                        }
                        position++;
                    }
                    break;
                default:
                    // Literal text is mirrored into padding as width-only spacing before eol takes
                    // it into a.
                    if (usesQuestion)
                    {
                        paddingPlain = false;
                        AppendPadding(chars, position, end, padding);
                    }
                    position = eol(chars, position, end, a);
                    break;
            }
        }
        // Without any '0', the last placeholder becomes one so a digit is always shown: "??"
        // becomes "?0" in place, and a skipped '#' is inserted at its recorded index, so "#"
        // becomes "0".
        if (!hasZero)
        {
            if (lastDigit > 0)
            {
                a[lastDigit - 1] = '0';
            }
            else if (lastDigit < -1)
            {
                a.Insert(-lastDigit - 2, '0');
            }
        }
        if (!plain)
        {
            FormatSection numeratorSection = new FormatSection(eoj, a.ToString());
            CopyIndexes(numeratorSection.__nd4735e3a265e16eee03f5971(), indexes);
            hyy = numeratorSection;
        }
        else
        {
            hyy = new ScientificNumberWriter(eoj, a.ToString());
        }
        // Padding gets the same piece the '0' case appends, at the point where the slash falls.
        if (usesQuestion)
        {
            padding.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        plain = true;
        hasZero = false;
        a.Length = 0;
        lastDigit = -1;
        // hzc accumulates a denominator written as digits, denominatorDigits counts placeholders
        // for the search limit, and position++ steps over the slash.
        hzc = 0;
        int denominatorDigits = 0;
        position++;

        while (position < end)
        {
            char current = chars[position];
            switch (current)
            {
                case '#':
                    // A placeholder after a gap is not counted as a denominator digit; the piece
                    // used elsewhere for padding is appended instead.
                    if (lastDigit > -1 && lastDigit < position)
                    {
                        a.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                    }
                    else
                    {
                        a.Append(hasZero ? '0' : '#');
                        denominatorDigits++;
                        lastDigit = position + 1;
                    }
                    position++;
                    break;
                case '?':
                    if (lastDigit > -1 && lastDigit < position)
                    {
                        a.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                    }
                    else
                    {
                        a.Append('?');
                        denominatorDigits++;
                        plain = false;
                        if (aligned)
                        {
                            padding.Append(' ');
                        }
                        lastDigit = position + 1;
                    }
                    position++;
                    break;
                case '0':
                    if (lastDigit > -1 && lastDigit < position)
                    {
                        a.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                    }
                    else
                    {
                        hasZero = true;
                        a.Append('0');
                        denominatorDigits++;
                        // A '0' directly after fixed digits extends the fixed denominator, so
                        // "/100" grows hzc from 1 to 10 to 100.
                        if (hzc > 0)
                        {
                            hzc *= 10;
                        }
                        lastDigit = position + 1;
                    }
                    if (aligned)
                    {
                        paddingPlain = false;
                        padding.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                    }
                    position++;
                    break;
                case '[':
                    position = eoj.acza(chars, position, end, a, false);
                    break;
                case '*':
                case '_':
                    plain = false;
                    a.Append(current);
                    if (aligned)
                    {
                        paddingPlain = false;
                        padding.Append(current);
                    }
                    position++;
                    if (position < end)
                    {
                        a.Append(chars[position]);
                        if (aligned)
                        {
                            padding.Append(chars[position]);
                        }
                        position++;
                    }
                    break;
                default:
                    // Digits 1-9 extend the fixed denominator only at the start or right after the
                    // previous digit: "/16" sets hzc to 1 and then 16.
                    if ((lastDigit < 0 || lastDigit == position) && current > '0' && current <= '9')
                    {
                        if (hzc > 0)
                        {
                            hzc = hzc * 10 + (current - '0');
                        }
                        else
                        {
                            hzc = current - '0';
                        }
                        a.Append(current);
                        lastDigit = position + 1;
                        position++;
                    }
                    else
                    {
                        // Other characters go through eol and, once a denominator placeholder has
                        // been seen, are also mirrored into padding.
                        if (aligned && lastDigit > -1)
                        {
                            paddingPlain = false;
                            AppendPadding(chars, position, end, padding);
                        }
                        position = eol(chars, position, end, a);
                    }
                    break;
            }
        }
        // A fixed denominator uses FormatFraction; otherwise CreateNumberNode chooses by the plain
        // flag.
        if (hzc != 0)
        {
            hyz = new FormatFraction(eoj, a.ToString());
        }
        else
        {
            hyz = CreateNumberNode(plain, a, indexes);
        }
        // Without a fixed denominator, hzc becomes the negated placeholder count, which
        // FindDenominator turns into a limit: "?/??" gives -2 and a limit of 100.
        if (hzc == 0)
        {
            hzc = -denominatorDigits;
        }
        // hza stays null unless some section or literal reported indexes.
        if (indexes.Count > 0)
        {
            hza = new int[indexes.Count];
            for (int i = 0; i < hza.Length; i++)
            {
                hza[i] = (int)indexes[i];
            }
        }
        // With alignment, hyx writes the padded pattern and hzb takes that section's indexes;
        // otherwise whole-only output reuses hyw, and this method leaves hyx unassigned when there
        // is no whole part.
        if (aligned)
        {
            if (paddingPlain)
            {
                hyx = new ScientificNumberWriter(eoj, padding.ToString());
            }
            else
            {
                FormatSection paddedSection = new FormatSection(eoj, padding.ToString());
                hzb = paddedSection.__nd4735e3a265e16eee03f5971();
                hyx = paddedSection;
            }
        }
        else if (hyw != null)
        {
            hyx = hyw;
        }
    }

    /// <summary>
    /// Mirrors a literal into padding as '_' pairs, reserving its width without printing it: quoted
    /// "ab" becomes "_a_b", an escape \x becomes "_x", any other character c becomes "_c"; a
    /// missing closing quote runs to end, and position is local, so the caller still advances
    /// through eol.
    /// </summary>
    private void AppendPadding(char[] chars, int position, int end, System.Text.StringBuilder builder)
    {
        char first = chars[position];
        if (first == '"')
        {
            position++;
            while (position < end)
            {
                if (chars[position] == '"')
                {
                    return;
                }
                builder.Append('_');
                builder.Append(chars[position]);
                position++;
            }
        }
        else if (first == '\\')
        {
            builder.Append('_');
            position++;
            if (position < end)
            {
                builder.Append(chars[position]);
            }
        }
        else
        {
            builder.Append('_');
            builder.Append(chars[position]);
        }
    }

    /// <summary>
    /// Builds the denominator node and clears builder afterwards, so its pattern is gone once this
    /// returns.
    /// </summary>
    private FormatNode CreateNumberNode(bool plain, System.Text.StringBuilder builder, System.Collections.ArrayList indexes)
    {
        FormatNode node;
        if (plain)
        {
            node = new ScientificNumberWriter(eoj, builder.ToString());
        }
        else
        {
            FormatLiteral literal = new FormatLiteral(eoj, builder.ToString());
            CopyIndexes(literal.__nd4735e3a265e16eee03f5971(), indexes);
            node = literal;
        }
        builder.Length = 0;
        return node;
    }

    /// <summary>
    /// Appends in call order, so indexes holds the whole, numerator and denominator entries in that
    /// order; a null source adds nothing.
    /// </summary>
    private void CopyIndexes(int[] source, System.Collections.ArrayList target)
    {
        if (source == null)
        {
            return;
        }
        for (int i = 0; i < source.Length; i++)
        {
            target.Add(source[i]);
        }
    }

    /// <summary>
    /// Rounds a value to the nearest fraction the pattern can show, keeping its sign: with hzc 4,
    /// 2.3 gives floor(9.2 + 0.5) / 4 = 2.25, and with hzc not positive, the searched denominator
    /// for the fractional part is used.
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
        if (hzc <= 0)
        {
            denominator = FindDenominator(value - System.Math.Floor(value));
        }
        else
        {
            denominator = hzc;
        }
        value = System.Math.Floor(value * denominator + 0.5) / denominator;
        if (negative)
        {
            return -value;
        }
        return value;
    }

    /// <summary>
    /// Builds optional sign and whole part, numerator, '/' and denominator into text, then emits it
    /// as one text output.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(FormatSource context, double value, FormatWriter writer)
    {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        bool negative = value < 0.0;
        if (negative)
        {
            value = -value;
        }
        double whole = System.Math.Floor(value);
        double numerator;
        int denominator;
        if (hyw != null)
        {
            value -= whole;
            if (value == 0.0)
            {
                WriteWholeNumber(context, negative ? -whole : whole, writer, text);
                return;
            }
        }
        if (hzc > 0)
        {
            numerator = value * hzc;
            // A numerator of 32767.5 or more is not written; the writer gets context.alod()
            // instead.
            if (numerator >= 32767.5)
            {
                writer.acyk(context.alod());
                return;
            }
            if (hyw != null)
            {
                // With hzc 4, 2.9 leaves a fraction near 0.9 whose numerator 3.6 rounds to 4,
                // equal to hzc, so 3 is written.
                int rounded = (int)(numerator + 0.5);
                if (rounded == 0)
                {
                    WriteWholeNumber(context, negative ? -whole : whole, writer, text);
                    return;
                }
                if (rounded == hzc)
                {
                    WriteWholeNumber(context, negative ? -whole - 1.0 : whole + 1.0, writer, text);
                    return;
                }
            }
            denominator = hzc;
        }
        else
        {
            if (value == 0.0)
            {
                numerator = 0.0;
                denominator = 1;
            }
            else
            {
                // Without a whole part the search uses only the fractional part but the numerator
                // uses the full value, so 2.25 under "?/?" gives denominator 4 and numerator 9,
                // written 9/4.
                denominator = FindDenominator(hyw != null ? value : value - whole);
                numerator = value * denominator;
            }
            int rounded = (int)(numerator + 0.5);
            if (rounded == 0)
            {
                if (hyw != null)
                {
                    WriteWholeNumber(context, negative ? -whole : whole, writer, text);
                    return;
                }
                // Without a whole part, a fraction rounding to 0 keeps its small numerator over 1,
                // and one rounding to a full unit becomes 1/1.
                denominator = 1;
            }
            else if (rounded == denominator)
            {
                if (hyw != null)
                {
                    WriteWholeNumber(context, negative ? -whole - 1.0 : whole + 1.0, writer, text);
                    return;
                }
                numerator = 1.0;
                denominator = 1;
            }
        }
        int offset = 0;
        // Collected indexes reach the writer before any text.
        if (hza != null)
        {
            writer.acyk(hza);
        }
        // The sign goes before the whole part and is then cleared so the numerator is unsigned;
        // without a whole part the numerator carries it, and each part is appended to text through
        // the chained offset.
        if (hyw != null)
        {
            if (negative)
            {
                text.Append('-');
            }
            offset = __n5feceb66ffc86f38d952786c(writer, ((FormatEvaluator)hyw).__n5feceb66ffc86f38d952786c(context, System.TypeCode.Double, whole), text, 0);
            negative = false;
        }
        offset = __n5feceb66ffc86f38d952786c(writer, ((FormatEvaluator)hyy).__n5feceb66ffc86f38d952786c(context, System.TypeCode.Double, negative ? -numerator : numerator), text, offset);
        text.Append('/');
        if (hyz != null)
        {
            // The denominator is formatted as an Int32.
            offset = __n5feceb66ffc86f38d952786c(writer, hyz.__n5feceb66ffc86f38d952786c(context, System.TypeCode.Int32, denominator), text, offset);
        }
        writer.acyk(OutputKind.Text, text.ToString().ToCharArray());
    }

    /// <summary>
    /// Sends hzb, then writes only the whole number through hyx; under alignment hyx is the padded
    /// pattern, whose spaces and width-only pieces take the place of the missing fraction.
    /// </summary>
    private void WriteWholeNumber(FormatSource context, double value, FormatWriter writer, System.Text.StringBuilder text)
    {
        writer.acyk(hzb);
        __n5feceb66ffc86f38d952786c(writer, ((FormatEvaluator)hyx).__n5feceb66ffc86f38d952786c(context, System.TypeCode.Double, value), text, 0);
        writer.acyk(OutputKind.Text, text.ToString().ToCharArray());
    }

    /// <summary>
    /// Tries each denominator from 2 up to but not including 10 to the power -hzc and keeps the one
    /// whose multiple of the fraction lies closest to an integer, the strict comparison keeping the
    /// smaller on ties: for 0.25 with hzc -1, 2 gives error 0.5, 3 gives 0.25 and 4 gives 0, so 4
    /// is returned; a limit of 2 or less returns 2.
    /// </summary>
    private int FindDenominator(double fraction)
    {
        int limit = (int)System.Math.Pow(10.0, (double)(-hzc));
        int best = 2;
        double bestError = 1.0;
        for (int candidate = 2; candidate < limit; candidate++)
        {
            double error = fraction * candidate;
            error -= System.Math.Floor(error);
            // A remainder of 0.5 or more is measured to the next integer up.
            if (!(error < 0.5))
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
    /// Passes options only to the numerator and denominator nodes; the whole-number and padding
    /// nodes are not given them here.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(FormatOptions options)
    {
        hyy.__n9f14025af0065b30e47e23eb(options);
        hyz.__n9f14025af0065b30e47e23eb(options);
    }
}
