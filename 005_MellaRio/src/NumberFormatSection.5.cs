internal partial class NumberFormatSection : NumberFormatterBase
{
    internal NumberFormatSection(FormatContext2 context, string format)
        : base(context, format)
    {
    }

    internal override int[] GetValues()
    {
        return xru;
    }

    /// <summary>
    /// Parses the fraction pattern in three scans over a normalized copy. The first scan only
    /// locates things: integerEnd, where a whole-number group ends before a gap; slash, where the
    /// '/' is; and whether '?' padding applies. The later scans build the whole-number formatter
    /// (xrq), the numerator formatter (xrs) and the denominator formatter (xrt). When padding
    /// applies they also build wholeText, the pattern used when the fraction rounds away.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(char[] format, int index, int end)
    {
        int stringKey = 10;
        System.Text.StringBuilder builder = new System.Text.StringBuilder(end - index);
        qjd(format, index, end, builder);
        // From here on, format, index and end refer to the copy produced by qjd, not to the
        // caller's array. Positions recorded in the first scan are reused by the later scans, so
        // all of them must index the same array.
        format = builder.ToString().ToCharArray();
        index = 0;
        end = format.Length;
        builder.Length = 0;
        int integerEnd = -1;
        int slash = -1;
        int last = -1;
        bool numeratorPadded = false;
        bool padded = false;

        // A placeholder that follows a gap after an earlier placeholder marks the previous group
        // as the whole-number part. For "# #/#", '#' at 0 leaves last at 1. The space is skipped
        // by eqi. The '#' at 2 sees last=1 < 2, so integerEnd becomes 1.
        while (index < end)
        {
            char ch = format[index];
            if (ch == '#' || ch == '0')
            {
                if (last > 0 && last < index)
                {
                    integerEnd = last;
                    numeratorPadded = false;
                }
                index++;
                last = index;
            }
            else if (ch == '/')
            {
                slash = index;
                // With no whole-number group before the slash, the scan stops: the pattern is a
                // plain fraction such as "?/?".
                if (integerEnd < 0)
                {
                    numeratorPadded = false;
                    index = end;
                }
                else if (numeratorPadded)
                {
                    padded = true;
                    index = end;
                }
                else
                {
                    index++;
                    last = -1;
                    // leadingQuestion becomes false once a '#' or '0' appears before any '?' in
                    // the denominator. It stays true when the denominator opens with '?', and then
                    // numeratorPadded is set after the loop.
                    bool leadingQuestion = true;
                    while (index < end)
                    {
                        char denominatorChar = format[index];
                        if (denominatorChar == '#' || denominatorChar == '0')
                        {
                            index++;
                            last = index;
                            if (!padded)
                            {
                                leadingQuestion = false;
                            }
                        }
                        else if (denominatorChar == '?')
                        {
                            padded = true;
                            index++;
                            last = index;
                        }
                        else if (last <= -1)
                        {
                            index = FormatSection.eqi(format, index, end);
                        }
                        else if (denominatorChar > '0' && denominatorChar <= '9')
                        {
                            index++;
                            last = index;
                        }
                        else
                        {
                            index = end;
                        }
                    }
                    if (padded && leadingQuestion)
                    {
                        numeratorPadded = true;
                    }
                }
            }
            else if (ch == '?')
            {
                if (last > 0 && last < index)
                {
                    integerEnd = last;
                }
                numeratorPadded = true;
                index++;
                last = index;
            }
            else
            {
                index = FormatSection.eqi(format, index, end);
            }
        }

        bool plain = true;
        bool hasZero = false;
        System.Text.StringBuilder wholeText = null;
        bool wholePlain = true;
        System.Collections.ArrayList values = new System.Collections.ArrayList();
        int placeholderCount = 0;
        last = -1;
        index = 0;

        // Builds the whole-number pattern from the characters before integerEnd. plain stays true
        // only while the placeholders are contiguous and no '?', '*' or '_' appears. Once a '0'
        // has been seen, later '#' are written as '0', so "#0#" becomes "#00".
        if (integerEnd > -1)
        {
            builder.Length = 0;
            while (index < integerEnd)
            {
                char ch = format[index];
                if (ch == '#')
                {
                    if (last > -1 && last < index)
                    {
                        plain = false;
                    }
                    builder.Append(hasZero ? '0' : '#');
                    last = index + 1;
                    index++;
                }
                else if (ch == '*' || ch == '_')
                {
                    plain = false;
                    builder.Append(format[index]);
                    index++;
                    if (index < end)
                    {
                        builder.Append(format[index]);
                        index++;
                    }
                }
                else if (ch == '0')
                {
                    if (last > -1 && last < index)
                    {
                        plain = false;
                    }
                    hasZero = true;
                    builder.Append('0');
                    last = index + 1;
                    index++;
                }
                else if (ch == '?')
                {
                    builder.Append('?');
                    plain = false;
                    last = index + 1;
                    index++;
                }
                else if (ch == '[')
                {
                    index = eqf.tnx(format, index, end, builder, false);
                }
                else
                {
                    index = eqh(format, index, end, builder);
                }
            }

            // For a padded pattern, wholeText starts as a copy of the whole-number pattern with
            // its last character forced to '0', plus one space. For "# ?/?" it starts as "0 ". The
            // numerator and denominator scans then append width-keeping characters to it.
            if (padded)
            {
                wholeText = new System.Text.StringBuilder(format.Length);
                wholeText.Append(builder.ToString());
                if (!hasZero)
                {
                    wholeText[integerEnd - 1] = '0';
                }
                wholeText.Append(' ');
                wholePlain = plain;
            }
            else if (!hasZero)
            {
                builder[integerEnd - 1] = '0';
            }

            // A non-plain pattern becomes a FormatSection2. Its values go first into values, and
            // xrv keeps them for WriteWholeNumber.
            if (!plain)
            {
                FormatSection2 integerSection = new FormatSection2(eqf, builder.ToString());
                AddValues(integerSection.GetValues(), values);
                xrq = integerSection;
                xrv = integerSection.GetValues();
            }
            else
            {
                xrq = new ScientificNumberFormatter(eqf, builder.ToString());
            }
        }

        // Numerator scan. last records where a '0' must go if the numerator has none. A positive
        // last points just past a '?'. A negative last encodes an insert position as
        // -(builder.Length) - 2. A '#' seen before any '0' is not appended, only remembered. So
        // "##" leaves the builder empty and last at -2, and the fix-up below inserts '0' at 0 to
        // give "0".
        plain = true;
        hasZero = false;
        builder.Length = 0;
        last = -1;

        while (index < slash)
        {
            char ch = format[index];
            if (ch == '#')
            {
                if (hasZero)
                {
                    builder.Append('0');
                }
                else
                {
                    last = -builder.Length - 2;
                }
                index++;
            }
            else if (ch == '*' || ch == '_')
            {
                plain = false;
                builder.Append(format[index]);
                // While numeratorPadded holds, each numerator character is mirrored into
                // wholeText. This keeps the whole-only output as wide as a whole number followed
                // by a fraction.
                if (numeratorPadded)
                {
                    wholePlain = false;
                    wholeText.Append(format[index]);
                }
                index++;
                if (index < end)
                {
                    builder.Append(format[index]);
                    if (numeratorPadded)
                    {
                        wholeText.Append(format[index]);
                    }
                    index++;
                }
            }
            else if (ch == '0')
            {
                hasZero = true;
                builder.Append('0');
                if (numeratorPadded)
                {
                    wholePlain = false;
                    wholeText.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey));
                }
                index++;
            }
            else if (ch == '?')
            {
                // In wholeText, a '?' becomes a plain space.
                builder.Append('?');
                plain = false;
                if (numeratorPadded)
                {
                    wholeText.Append(' ');
                }
                last = builder.Length;
                index++;
            }
            else if (ch == '[')
            {
                index = eqf.tnx(format, index, end, builder, false);
            }
            else
            {
                // Literal text is mirrored through AppendLiteral before eqh consumes it from the
                // pattern.
                if (numeratorPadded)
                {
                    wholePlain = false;
                    AppendLiteral(format, index, end, wholeText);
                }
                index = eqh(format, index, end, builder);
            }
        }

        // Forces one '0' so the numerator always renders a digit. "??" leaves last=2, and
        // builder[1] becomes '0', giving "?0".
        if (!hasZero)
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

        if (!plain)
        {
            FormatSection2 numeratorSection = new FormatSection2(eqf, builder.ToString());
            AddValues(numeratorSection.GetValues(), values);
            xrs = numeratorSection;
        }
        else
        {
            xrs = new ScientificNumberFormatter(eqf, builder.ToString());
        }

        if (numeratorPadded)
        {
            wholeText.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey));
        }

        // Denominator scan. The index++ steps over the '/'. xrw collects a fixed denominator from
        // its digits: for "/10", the '1' sets xrw=1 and the following '0' multiplies it to 10.
        // placeholderCount counts the denominator's placeholder digits.
        plain = true;
        hasZero = false;
        builder.Length = 0;
        last = -1;
        xrw = 0;
        placeholderCount = 0;
        index++;

        while (index < end)
        {
            char ch = format[index];
            if (ch == '#')
            {
                // A placeholder separated from the earlier ones by other characters is not
                // counted. The helper's text is appended in its place instead.
                if (last > -1 && last < index)
                {
                    builder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey));
                }
                else
                {
                    builder.Append(hasZero ? '0' : '#');
                    placeholderCount++;
                    last = index + 1;
                }
                index++;
            }
            else if (ch == '*' || ch == '_')
            {
                plain = false;
                builder.Append(format[index]);
                if (padded)
                {
                    wholePlain = false;
                    wholeText.Append(format[index]);
                }
                index++;
                if (index < end)
                {
                    builder.Append(format[index]);
                    if (padded)
                    {
                        wholeText.Append(format[index]);
                    }
                    index++;
                }
            }
            else if (ch == '0')
            {
                if (last > -1 && last < index)
                {
                    builder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey));
                }
                else
                {
                    hasZero = true;
                    builder.Append('0');
                    placeholderCount++;
                    if (xrw > 0)
                    {
                        xrw *= 10;
                    }
                    last = index + 1;
                }
                if (padded)
                {
                    wholePlain = false;
                    wholeText.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey));
                }
                index++;
            }
            else if (ch == '?')
            {
                if (last > -1 && last < index)
                {
                    builder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey));
                }
                else
                {
                    builder.Append('?');
                    placeholderCount++;
                    plain = false;
                    if (padded)
                    {
                        wholeText.Append(' ');
                    }
                    last = index + 1;
                }
                index++;
            }
            else if (ch == '[')
            {
                index = eqf.tnx(format, index, end, builder, false);
            }
            else if ((last < 0 || last == index) && ch > '0' && ch <= '9')
            {
                if (xrw > 0)
                {
                    xrw = xrw * 10 + (ch - '0');
                }
                else
                {
                    xrw = ch - '0';
                }
                builder.Append(ch);
                last = index + 1;
                index++;
            }
            else
            {
                // Literals go into wholeText only after a denominator placeholder has appeared.
                if (padded && last > -1)
                {
                    wholePlain = false;
                    AppendLiteral(format, index, end, wholeText);
                }
                index = eqh(format, index, end, builder);
            }
        }

        // A fixed denominator is formatted by a TemplateParser. Otherwise CreateFractionPart picks
        // the formatter and clears the builder.
        if (xrw != 0)
        {
            xrt = new TemplateParser(eqf, builder.ToString());
        }
        else
        {
            xrt = CreateFractionPart(plain, builder, values);
        }

        // With no fixed denominator, xrw is stored as minus the placeholder count. FindDenominator
        // reads this as a digit limit: "?/??" gives -2, so it searches denominators up to 99.
        if (xrw == 0)
        {
            xrw = -placeholderCount;
        }

        // xru holds the collected values in order: whole part, numerator, then denominator. If
        // nothing was collected, xru is not assigned here.
        if (values.Count > 0)
        {
            xru = new int[values.Count];
            for (int position = 0; position < xru.Length; position++)
            {
                xru[position] = (int)values[position];
            }
        }

        // xrr is the formatter WriteWholeNumber uses. It is the padded wholeText pattern when
        // padding applies, otherwise the whole-number formatter itself.
        if (padded)
        {
            if (!wholePlain)
            {
                FormatSection2 wholeSection = new FormatSection2(eqf, wholeText.ToString());
                xrv = wholeSection.GetValues();
                xrr = wholeSection;
            }
            else
            {
                xrr = new ScientificNumberFormatter(eqf, wholeText.ToString());
            }
        }
        else if (xrq != null)
        {
            xrr = xrq;
        }
    }

    /// <summary>
    /// Turns literal characters into '_' pairs, which keep their width in wholeText without
    /// printing them. A quoted run is handled character by character up to the closing quote, and a
    /// backslash escape becomes one pair. index is local, so the caller's position does not move.
    /// </summary>
    private void AppendLiteral(char[] format, int index, int end, System.Text.StringBuilder target)
    {
        char ch = format[index];
        if (ch == '"')
        {
            index++;
            while (index < end)
            {
                if (format[index] == '"')
                {
                    return;
                }
                target.Append('_');
                target.Append(format[index]);
                index++;
            }
            return;
        }

        if (ch == '\\')
        {
            target.Append('_');
            index++;
            if (index < end)
            {
                target.Append(format[index]);
            }
            return;
        }

        target.Append('_');
        target.Append(format[index]);
    }

    /// <summary>
    /// A plain denominator pattern gets a ScientificNumberFormatter. Otherwise a CharArrayProcessor
    /// is used and its values are appended to values. The builder is cleared in both cases.
    /// </summary>
    private NumberFormatterBase CreateFractionPart(bool plain, System.Text.StringBuilder builder, System.Collections.ArrayList values)
    {
        NumberFormatterBase part;
        if (plain)
        {
            part = new ScientificNumberFormatter(eqf, builder.ToString());
        }
        else
        {
            CharArrayProcessor processor = new CharArrayProcessor(eqf, builder.ToString());
            AddValues(processor.GetValues(), values);
            part = processor;
        }

        builder.Length = 0;
        return part;
    }

    /// <summary>
    /// A null source adds nothing, so formatters without values are skipped.
    /// </summary>
    private void AddValues(int[] source, System.Collections.ArrayList target)
    {
        if (source == null)
        {
            return;
        }

        for (int position = 0; position < source.Length; position++)
        {
            target.Add(source[position]);
        }
    }

    /// <summary>
    /// Rounds the value to the nearest multiple of 1/denominator that the pattern would show. Zero
    /// returns at once, and the sign is restored at the end. With a fixed xrw of 4, 2.3 gives
    /// floor(9.2 + 0.5) / 4 = 2.25.
    /// </summary>
    protected override double __n5feceb66ffc86f38d952786c(double value)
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
        // The denominator is searched for using only the fractional part, though the rounding
        // below applies to the full value.
        if (xrw <= 0)
        {
            denominator = FindDenominator(value - System.Math.Floor(value));
        }
        else
        {
            denominator = xrw;
        }

        value = System.Math.Floor(value * denominator + 0.5) / denominator;
        return negative ? -value : value;
    }

    /// <summary>
    /// When a whole-number part exists, the value is split into a whole part and a fraction.
    /// Without one, the whole part stays in the numerator, giving an improper fraction. With xrw=4,
    /// 2.25 is written "2 1/4" with a whole part and "9/4" without.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(FormatWriter writer, double value, FormatSink sink)
    {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        bool negative = value < 0d;
        if (negative)
        {
            value = -value;
        }

        double whole = System.Math.Floor(value);
        if (xrq != null)
        {
            value -= whole;
            if (value == 0d)
            {
                WriteWholeNumber(writer, negative ? -whole : whole, sink, text);
                return;
            }
        }

        double numerator;
        int denominator;
        if (xrw > 0)
        {
            numerator = value * xrw;
            // A numerator that would round above 32767 is not written as a fraction. The sink
            // receives writer.xsb() instead.
            if (numerator >= 32767.5)
            {
                sink.qjn(writer.xsb());
                return;
            }

            // When a whole part exists, a fraction that rounds to 0 or to the full denominator is
            // folded into it. With "# ?/4", 2.99 gives 3.96, which rounds to 4, so only the whole
            // number 3 is written.
            if (xrq != null)
            {
                int rounded = (int)(numerator + 0.5);
                if (rounded == 0)
                {
                    WriteWholeNumber(writer, negative ? -whole : whole, sink, text);
                    return;
                }

                if (rounded == xrw)
                {
                    WriteWholeNumber(writer, negative ? -whole - 1d : whole + 1d, sink, text);
                    return;
                }
            }

            denominator = xrw;
        }
        else
        {
            // A zero value here has no whole part, since a zero fraction with one already returned
            // above. It is written as 0 over 1.
            if (value == 0d)
            {
                numerator = 0d;
                denominator = 1;
            }
            else
            {
                denominator = FindDenominator(xrq != null ? value : value - whole);
                numerator = value * denominator;
            }

            // Without a whole part, a fraction that rounds to nothing keeps its unrounded
            // numerator over 1. One that rounds up to a whole becomes 1/1.
            int rounded = (int)(numerator + 0.5);
            if (rounded == 0)
            {
                if (xrq != null)
                {
                    WriteWholeNumber(writer, negative ? -whole : whole, sink, text);
                    return;
                }

                denominator = 1;
            }
            else if (rounded == denominator)
            {
                if (xrq != null)
                {
                    WriteWholeNumber(writer, negative ? -whole - 1d : whole + 1d, sink, text);
                    return;
                }

                numerator = 1d;
                denominator = 1;
            }
        }

        int length = 0;
        if (xru != null)
        {
            sink.qjn(xru);
        }

        // The sign goes before the whole part once. Clearing negative stops the numerator from
        // carrying it a second time. Without a whole part, the numerator is formatted as negative
        // instead.
        if (xrq != null)
        {
            if (negative)
            {
                text.Append('-');
            }

            // Each part's formatted output is merged into text through the base helper. Its
            // returned int feeds the next part's call.
            length = __n5feceb66ffc86f38d952786c(sink, ((FormatSection)xrq).__n5feceb66ffc86f38d952786c(writer, System.TypeCode.Double, whole), text, 0);
            negative = false;
        }

        length = __n5feceb66ffc86f38d952786c(sink, ((FormatSection)xrs).__n5feceb66ffc86f38d952786c(writer, System.TypeCode.Double, negative ? -numerator : numerator), text, length);
        text.Append('/');
        if (xrt != null)
        {
            length = __n5feceb66ffc86f38d952786c(sink, xrt.__n5feceb66ffc86f38d952786c(writer, System.TypeCode.Int32, denominator), text, length);
        }

        sink.qjn(FormatTokenKind.Text, text.ToString().ToCharArray());
    }

    /// <summary>
    /// Writes only the whole number, through xrr and its values xrv. This path is used when the
    /// fractional part is zero or rounds away.
    /// </summary>
    private void WriteWholeNumber(FormatWriter writer, double value, FormatSink sink, System.Text.StringBuilder text)
    {
        sink.qjn(xrv);
        __n5feceb66ffc86f38d952786c(sink, ((FormatSection)xrr).__n5feceb66ffc86f38d952786c(writer, System.TypeCode.Double, value), text, 0);
        sink.qjn(FormatTokenKind.Text, text.ToString().ToCharArray());
    }

    /// <summary>
    /// Tries every denominator from 2 up to 10 to the power of the placeholder count, minus one. It
    /// keeps the one whose multiple of the fraction lies closest to an integer. For 0.25 and one
    /// digit, 2 gives an error of 0.5, 4 gives 0, and 8 also gives 0 but doesn't replace 4 because
    /// the comparison is strict. So ties favour the smaller denominator, and a limit of 2 or less
    /// returns 2.
    /// </summary>
    private int FindDenominator(double fraction)
    {
        int limit = (int)System.Math.Pow(10d, -xrw);
        int best = 2;
        double bestError = 1d;
        for (int denominator = 2; denominator < limit; denominator++)
        {
            double error = fraction * denominator;
            error -= System.Math.Floor(error);
            if (!(error < 0.5))
            {
                error = 1d - error;
            }

            if (error < bestError)
            {
                bestError = error;
                best = denominator;
            }
        }

        return best;
    }

    /// <summary>
    /// Options are passed only to the numerator and denominator formatters.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(FormatOptions options)
    {
        xrs.__n7a61b53701befdae0eeeffae(options);
        xrt.__n7a61b53701befdae0eeeffae(options);
    }
}
