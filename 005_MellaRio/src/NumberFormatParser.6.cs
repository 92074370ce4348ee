/*
 * Turns a fraction number format such as "# ?/?" into separate formatters for the whole part, the
 * numerator, the denominator and values with no fraction, then uses them to render doubles. The
 * parse method first scans the pattern to find where the whole part ends, where the slash is and
 * whether '?' placeholders call for padding. It then rebuilds each part's pattern in further
 * passes over the same array. The denominator pass leaves in jqn either a fixed denominator
 * (positive) or the negated count of its placeholders, which the rounding and writing methods read
 * later. Writing splits off the whole part, picks a denominator, handles fractions that round to
 * zero or one, and joins the pieces with '/'.
 */
using System;
using System.Collections;
using System.Text;

/// <summary>
/// Parses a fraction number format and writes values as whole part, numerator and denominator.
/// </summary>
internal partial class NumberFormatParser : FormatNode
{
    internal NumberFormatParser(FormatContext A_0, string A_1) : base(A_0, A_1) {}

    /// <summary>
    /// Returns the indices gathered from all tokenized parts, or null when none of them reported
    /// any.
    /// </summary>
    internal override int[] GetIndices() { return this.jql; }

    // Methods

    /// <inheritdoc/>
    protected override void __n5feceb66ffc86f38d952786c(char[] A_0, int A_1, int A_2)
    {
        int textKey = 9;
        StringBuilder builder = new StringBuilder(A_2 - A_1);
        // Works on the text jqf writes into builder rather than the caller's range; from here on
        // A_1..A_2 cover that copy, so every position below refers to it.
        this.jqf(A_0, A_1, A_2, builder);
        A_0 = builder.ToString().ToCharArray();
        A_1 = 0;
        A_2 = A_0.Length;
        builder.Length = 0;
        // integerEnd marks the end of the whole-part placeholder run and is found when a later
        // placeholder follows a gap; -1 means the format has no whole part. lastPos holds the
        // index just past the latest placeholder, so lastPos < A_1 means something else sits
        // between two placeholders.
        int integerEnd = -1;
        int slashPos = -1;
        int lastPos = -1;
        // questionPadding ends up true when the numerator group holds a '?' or the denominator
        // starts with one; padded records a '?' in the numerator or denominator once a whole part
        // exists. Together they decide whether a padded pattern for whole numbers is built.
        bool questionPadding = false;
        bool padded = false;
        bool onlyQuestions = false;

        while (A_1 < A_2)
        {
            char ch = A_0[A_1];
            if (ch == '#' || ch == '0')
            {
                // A gap since the previous placeholder means the earlier run was the whole part;
                // starting a new digit group also resets questionPadding, so only a '?' in the
                // current group counts.
                if (lastPos > 0 && lastPos < A_1)
                {
                    integerEnd = lastPos;
                    questionPadding = false;
                }
                A_1++;
                lastPos = A_1;
            }
            else if (ch == '/')
            {
                slashPos = A_1;
                // Without a whole part no padding is built, so scanning stops at the slash.
                if (integerEnd < 0)
                {
                    questionPadding = false;
                    A_1 = A_2;
                }
                else if (questionPadding)
                {
                    // A '?' in the numerator already decides padding, so the denominator is not
                    // scanned.
                    padded = true;
                    A_1 = A_2;
                }
                else
                {
                    // Scans the denominator: onlyQuestions stays true only if no '#' or '0' comes
                    // before its first '?'. Literals before any placeholder are skipped through
                    // gdo, digits 1-9 count only after a placeholder, and any other character ends
                    // the scan.
                    A_1++;
                    lastPos = -1;
                    onlyQuestions = true;
                    while (A_1 < A_2)
                    {
                        char next = A_0[A_1];
                        if (next == '#' || next == '0')
                        {
                            A_1++;
                            lastPos = A_1;
                            if (!padded)
                                onlyQuestions = false;
                        }
                        else if (next == '?')
                        {
                            padded = true;
                            A_1++;
                            lastPos = A_1;
                        }
                        else if (lastPos <= -1)
                        {
                            A_1 = FormatValueWriter.gdo(A_0, A_1, A_2);
                        }
                        else if (next > '0' && next <= '9')
                        {
                            A_1++;
                            lastPos = A_1;
                        }
                        else
                        {
                            A_1 = A_2;
                        }
                    }
                    if (padded && onlyQuestions)
                        questionPadding = true;
                }
            }
            else if (ch == '?')
            {
                // Example "# ?/?": the '#' leaves lastPos 1, the space is skipped, and this '?' at
                // index 2 sets integerEnd to 1; at the slash questionPadding is true, so padded
                // becomes true.
                if (lastPos > 0 && lastPos < A_1)
                    integerEnd = lastPos;
                questionPadding = true;
                A_1++;
                lastPos = A_1;
            }
            else
            {
                A_1 = FormatValueWriter.gdo(A_0, A_1, A_2);
            }
        }

        // Rebuilds the whole-part pattern up to integerEnd. simple stays true only for a plain run
        // of '#' and '0'; a '?', a '_' or '*' pair, or a gap makes it false and calls for the
        // tokenizing formatter.
        bool simple = true;
        bool hasZero = false;
        StringBuilder padding = null;
        bool paddingSimple = true;
        ArrayList indices = new ArrayList();
        lastPos = -1;
        A_1 = 0;

        if (integerEnd > -1)
        {
            builder.Length = 0;
            while (A_1 < integerEnd)
            {
                char ch = A_0[A_1];
                switch (ch)
                {
                    case '?':
                        builder.Append('?');
                        simple = false;
                        lastPos = A_1 + 1;
                        A_1++;
                        break;
                    case '[':
                        A_1 = gdl.aeul(A_0, A_1, A_2, builder, false);
                        break;
                    case '_':
                    case '*':
                        simple = false;
                        builder.Append(ch);
                        A_1++;
                        if (A_1 < A_2)
                        {
                            builder.Append(A_0[A_1]);
                            A_1++;
                        }
                        break;
                    case '#':
                        if (lastPos > -1 && lastPos < A_1)
                            simple = false;
                        // Once a '0' has been seen, later '#' are written as '0' too.
                        builder.Append(hasZero ? '0' : '#');
                        lastPos = A_1 + 1;
                        A_1++;
                        break;
                    case '0':
                        if (lastPos > -1 && lastPos < A_1)
                            simple = false;
                        hasZero = true;
                        builder.Append('0');
                        lastPos = A_1 + 1;
                        A_1++;
                        break;
                    default:
                        A_1 = this.gdn(A_0, A_1, A_2, builder);
                        break;
                }
            }

            // Without padding, the character at integerEnd - 1 is forced to '0' if no zero was
            // present; with padding only the copy for whole numbers gets that change plus a
            // trailing space, and the mixed-number pattern keeps its '#'. For "# ?/?" the whole
            // part stays "#" and the padded copy starts as "0 ".
            if (!padded)
            {
                if (!hasZero)
                    builder[integerEnd - 1] = '0';
            }
            else
            {
                padding = new StringBuilder(A_0.Length);
                padding.Append(builder.ToString());
                if (!hasZero)
                    padding[integerEnd - 1] = '0';
                padding.Append(' ');
                paddingSimple = simple;
            }

            // A non-simple whole part uses FormatTokenizer, whose indices are collected and also
            // kept in jqm for WriteWholeNumber.
            if (!simple)
            {
                FormatTokenizer tokenizer = new FormatTokenizer(gdl, builder.ToString());
                AddIndices(tokenizer.GetIndices(), indices);
                jqh = tokenizer;
                jqm = tokenizer.GetIndices();
            }
            else
            {
                jqh = new ScientificNumberFormatter(gdl, builder.ToString());
            }
        }

        // Builds the numerator from where the whole part ended (0 without one) up to the slash.
        // When questionPadding is set, each piece that takes width also goes into the padded text:
        // '?' as a space, '_' and '*' pairs as they are, literals through AppendEscaped.
        simple = true;
        hasZero = false;
        builder.Length = 0;
        lastPos = -1;

        while (A_1 < slashPos)
        {
            char ch = A_0[A_1];
            switch (ch)
            {
                case '?':
                    builder.Append('?');
                    simple = false;
                    if (questionPadding)
                        padding.Append(' ');
                    // A positive lastPos is the index just past this '?' in the built text.
                    lastPos = builder.Length;
                    A_1++;
                    break;
                case '[':
                    A_1 = gdl.aeul(A_0, A_1, A_2, builder, false);
                    break;
                case '_':
                case '*':
                    simple = false;
                    builder.Append(ch);
                    if (questionPadding)
                    {
                        paddingSimple = false;
                        padding.Append(ch);
                    }
                    A_1++;
                    if (A_1 < A_2)
                    {
                        builder.Append(A_0[A_1]);
                        if (questionPadding)
                            padding.Append(A_0[A_1]);
                        A_1++;
                    }
                    break;
                case '#':
                    if (hasZero)
                        builder.Append('0');
                    else
                        lastPos = -builder.Length - 2;
                    A_1++;
                    break;
                case '0':
                    hasZero = true;
                    builder.Append('0');
                    if (questionPadding)
                    {
                        paddingSimple = false;
                        padding.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey));
                    }
                    A_1++;
                    break;
                default:
                    if (questionPadding)
                    {
                        paddingSimple = false;
                        AppendEscaped(A_0, A_1, A_2, padding);
                    }
                    A_1 = this.gdn(A_0, A_1, A_2, builder);
                    break;
            }
        }

        // With no '0' in the numerator, its last placeholder becomes one: a trailing '?' is
        // replaced, or a '0' is inserted where the last dropped '#' stood. For a numerator of just
        // "#", lastPos is -2 and the result is "0".
        if (!hasZero)
        {
            if (lastPos > 0)
                builder[lastPos - 1] = '0';
            else if (lastPos < -1)
                builder.Insert(-lastPos - 2, '0');
        }

        if (!simple)
        {
            FormatTokenizer tokenizer = new FormatTokenizer(gdl, builder.ToString());
            AddIndices(tokenizer.GetIndices(), indices);
            jqj = tokenizer;
        }
        else
        {
            jqj = new ScientificNumberFormatter(gdl, builder.ToString());
        }

        if (questionPadding)
            padding.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey));

        // Builds the denominator after the slash. jqn collects a fixed denominator from a digit
        // 1-9 and the digits after it, and digitCount counts placeholders. A placeholder after a
        // gap is not kept as a digit; the text from RecordTableEnumerator.b is appended instead.
        simple = true;
        hasZero = false;
        builder.Length = 0;
        lastPos = -1;
        jqn = 0;
        int digitCount = 0;
        A_1++;

        while (A_1 < A_2)
        {
            char ch = A_0[A_1];
            switch (ch)
            {
                case '?':
                    if (lastPos > -1 && lastPos < A_1)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey));
                    }
                    else
                    {
                        builder.Append('?');
                        digitCount++;
                        simple = false;
                        if (padded)
                            padding.Append(' ');
                        lastPos = A_1 + 1;
                    }
                    A_1++;
                    break;
                case '[':
                    A_1 = gdl.aeul(A_0, A_1, A_2, builder, false);
                    break;
                case '_':
                case '*':
                    simple = false;
                    builder.Append(ch);
                    if (padded)
                    {
                        paddingSimple = false;
                        padding.Append(ch);
                    }
                    A_1++;
                    if (A_1 < A_2)
                    {
                        builder.Append(A_0[A_1]);
                        if (padded)
                            padding.Append(A_0[A_1]);
                        A_1++;
                    }
                    break;
                case '#':
                    if (lastPos > -1 && lastPos < A_1)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey));
                    }
                    else
                    {
                        builder.Append(hasZero ? '0' : '#');
                        digitCount++;
                        lastPos = A_1 + 1;
                    }
                    A_1++;
                    break;
                case '0':
                    if (lastPos > -1 && lastPos < A_1)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey));
                    }
                    else
                    {
                        hasZero = true;
                        builder.Append('0');
                        digitCount++;
                        // A '0' after a fixed denominator digit extends the number: "/10" gives 1
                        // and then 10.
                        if (jqn > 0)
                            jqn *= 10;
                        lastPos = A_1 + 1;
                    }
                    if (padded)
                    {
                        paddingSimple = false;
                        padding.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey));
                    }
                    A_1++;
                    break;
                default:
                    // A digit 1-9 starts or continues a fixed denominator only when no placeholder
                    // came yet or it directly follows the previous one; "/16" gives jqn 1, then
                    // 16.
                    if ((lastPos < 0 || lastPos == A_1) && ch > '0' && ch <= '9')
                    {
                        if (jqn > 0)
                            jqn = jqn * 10 + (ch - '0');
                        else
                            jqn = ch - '0';
                        builder.Append(ch);
                        lastPos = A_1 + 1;
                        A_1++;
                    }
                    else
                    {
                        if (padded && lastPos > -1)
                        {
                            paddingSimple = false;
                            AppendEscaped(A_0, A_1, A_2, padding);
                        }
                        A_1 = this.gdn(A_0, A_1, A_2, builder);
                    }
                    break;
            }
        }

        // A fixed denominator is written through FormattedTextTokenizer; otherwise CreateSection
        // picks the formatter for the placeholders.
        if (jqn != 0)
            jqk = new FormattedTextTokenizer(gdl, builder.ToString());
        else
            jqk = CreateSection(simple, builder, indices);

        // A negative jqn carries the number of denominator placeholders, which FindDenominator
        // turns into its search bound: -2 gives 100. With no placeholders jqn stays 0.
        if (jqn == 0)
            jqn = -digitCount;

        // Indices from all tokenized parts are flattened into jql; it stays null when none
        // reported any.
        if (indices.Count > 0)
        {
            jql = new int[indices.Count];
            for (int index = 0; index < jql.Length; index++)
                jql[index] = (int)indices[index];
        }

        // jqi formats values with no fraction to show: the padded pattern when '?' padding
        // applies, otherwise the whole-part formatter itself.
        if (padded)
        {
            if (!paddingSimple)
            {
                FormatTokenizer tokenizer = new FormatTokenizer(gdl, padding.ToString());
                jqm = tokenizer.GetIndices();
                jqi = tokenizer;
            }
            else
            {
                jqi = new ScientificNumberFormatter(gdl, padding.ToString());
            }
        }
        else if (jqh != null)
        {
            jqi = jqh;
        }
    }

    /// <summary>
    /// Adds the literal at A_1 to the padded text as '_' pairs, which in number formats reserve the
    /// width of the following character. A quoted string adds one pair per character up to its
    /// closing quote, a backslash escape adds one for the escaped character, and any other
    /// character adds one for itself. The caller's index is not moved; gdn advances it afterwards.
    /// </summary>
    private void AppendEscaped(char[] A_0, int A_1, int A_2, StringBuilder A_3)
    {
        char ch = A_0[A_1];
        if (ch == '"')
        {
            A_1++;
            while (A_1 < A_2)
            {
                if (A_0[A_1] == '"')
                    return;
                A_3.Append('_');
                A_3.Append(A_0[A_1]);
                A_1++;
            }
        }
        else if (ch == '\\')
        {
            A_3.Append('_');
            A_1++;
            if (A_1 < A_2)
                A_3.Append(A_0[A_1]);
        }
        else
        {
            A_3.Append('_');
            A_3.Append(A_0[A_1]);
        }
    }

    /// <summary>
    /// Uses ScientificNumberFormatter for a plain digit pattern and FormatSection otherwise, adding
    /// the section's indices to A_2. The builder is cleared afterwards so the caller can reuse it.
    /// </summary>
    private FormatNode CreateSection(bool A_0, StringBuilder A_1, ArrayList A_2)
    {
        FormatNode node;
        if (A_0)
        {
            node = new ScientificNumberFormatter(gdl, A_1.ToString());
        }
        else
        {
            FormatSection section = new FormatSection(gdl, A_1.ToString());
            AddIndices(section.GetIndices(), A_2);
            node = section;
        }
        A_1.Length = 0;
        return node;
    }

    private void AddIndices(int[] A_0, ArrayList A_1)
    {
        // A null array adds nothing.
        if (A_0 == null)
            return;
        for (int index = 0; index < A_0.Length; index++)
            A_1.Add(A_0[index]);
    }

    /// <inheritdoc/>
    protected override double __n5feceb66ffc86f38d952786c(double A_0)
    {
        // Rounds a value to the nearest fraction the format can show, removing the sign first and
        // restoring it at the end. The denominator is jqn when fixed, otherwise FindDenominator on
        // the fractional part: for 0.25 with one placeholder it returns 4, and floor(0.25 * 4 +
        // 0.5) / 4 gives 0.25.
        if (A_0 == 0d)
            return 0d;
        bool negative = A_0 < 0d;
        if (negative)
            A_0 = -A_0;
        int denominator = jqn > 0 ? jqn : FindDenominator(A_0 - Math.Floor(A_0));
        A_0 = Math.Floor(A_0 * denominator + 0.5) / denominator;
        return negative ? -A_0 : A_0;
    }

    /// <summary>
    /// Writes a value as a fraction, or as a mixed number when jqh is set. The sign is taken off
    /// first and applied once, to the whole part if there is one and otherwise to the numerator.
    /// With a whole part only the remainder goes into the fraction, and an exact whole number goes
    /// through WriteWholeNumber.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(FormatSpec A_0, double A_1, ResultWriter A_2)
    {
        StringBuilder builder = new StringBuilder();
        bool negative = A_1 < 0d;
        if (negative)
            A_1 = -A_1;
        double whole = Math.Floor(A_1);
        if (jqh != null)
        {
            A_1 -= whole;
            if (A_1 == 0d)
            {
                WriteWholeNumber(A_0, negative ? -whole : whole, A_2, builder);
                return;
            }
        }

        double numerator;
        int denominator;
        if (jqn > 0)
        {
            numerator = A_1 * jqn;
            // At 32767.5 the rounded numerator would exceed 32767; such values are written as what
            // A_0.anks() returns instead of a fraction.
            if (numerator >= 32767.5)
            {
                A_2.aetv(A_0.anks());
                return;
            }
            if (jqh != null)
            {
                // A remainder that rounds to 0 or to the full denominator shows no fraction: with
                // /4, 2.99 gives 3.96, which rounds to 4, so 3 is written as a whole number.
                int rounded = (int)(numerator + 0.5);
                if (rounded == 0)
                {
                    WriteWholeNumber(A_0, negative ? -whole : whole, A_2, builder);
                    return;
                }
                if (rounded == jqn)
                {
                    WriteWholeNumber(A_0, negative ? -whole - 1d : whole + 1d, A_2, builder);
                    return;
                }
            }
            denominator = jqn;
        }
        else
        {
            // Without a whole part, A_1 is the full value, giving an improper fraction, while the
            // denominator still comes from its fractional part. A zero remainder becomes 0 over 1.
            if (A_1 != 0d)
            {
                denominator = FindDenominator(jqh != null ? A_1 : A_1 - whole);
                numerator = A_1 * denominator;
            }
            else
            {
                numerator = 0d;
                denominator = 1;
            }
            int rounded = (int)(numerator + 0.5);
            if (rounded == 0)
            {
                if (jqh != null)
                {
                    WriteWholeNumber(A_0, negative ? -whole : whole, A_2, builder);
                    return;
                }
                // Without a whole part, a fraction that rounds to zero is shown over 1, and one
                // that rounds to the denominator becomes 1/1.
                denominator = 1;
            }
            else if (rounded == denominator)
            {
                if (jqh != null)
                {
                    WriteWholeNumber(A_0, negative ? -whole - 1d : whole + 1d, A_2, builder);
                    return;
                }
                numerator = 1d;
                denominator = 1;
            }
        }

        int position = 0;
        if (jql != null)
            A_2.aetv(jql);
        // The whole part carries the minus sign, so negative is cleared and the numerator is
        // written unsigned; position carries on across the successive writes into builder.
        if (jqh != null)
        {
            if (negative)
                builder.Append('-');
            position = this.__n5feceb66ffc86f38d952786c(A_2, ((FormatValueWriter)jqh).__n5feceb66ffc86f38d952786c(A_0, TypeCode.Double, whole), builder, 0);
            negative = false;
        }
        position = this.__n5feceb66ffc86f38d952786c(A_2, ((FormatValueWriter)jqj).__n5feceb66ffc86f38d952786c(A_0, TypeCode.Double, negative ? -numerator : numerator), builder, position);
        builder.Append('/');
        // The denominator, fixed or found, is written as an Int32.
        if (jqk != null)
            position = this.__n5feceb66ffc86f38d952786c(A_2, jqk.__n5feceb66ffc86f38d952786c(A_0, TypeCode.Int32, denominator), builder, position);
        A_2.aetv(ValueKind2.Text, builder.ToString().ToCharArray());
    }

    /// <summary>
    /// Writes a value with no fraction through jqi, passing jqm to the writer first as the indices.
    /// </summary>
    private void WriteWholeNumber(FormatSpec A_0, double A_1, ResultWriter A_2, StringBuilder A_3)
    {
        A_2.aetv(jqm);
        this.__n5feceb66ffc86f38d952786c(A_2, ((FormatValueWriter)jqi).__n5feceb66ffc86f38d952786c(A_0, TypeCode.Double, A_1), A_3, 0);
        A_2.aetv(ValueKind2.Text, A_3.ToString().ToCharArray());
    }

    /// <summary>
    /// Tries each denominator from 2 up to, but not including, 10 raised to the number of
    /// denominator placeholders, and keeps the one whose multiple of A_0 lies nearest an integer;
    /// the strict comparison keeps the smallest on ties. For 0.25, 2 leaves error 0.5, 3 leaves
    /// 0.25 and 4 leaves 0, so 4 is returned. When the bound is 2 or less the loop never runs and 2
    /// is returned.
    /// </summary>
    private int FindDenominator(double A_0)
    {
        int limit = (int)Math.Pow(10d, -jqn);
        int best = 2;
        double bestError = 1d;
        for (int denominator = 2; denominator < limit; denominator++)
        {
            double error = A_0 * denominator;
            error -= Math.Floor(error);
            if (!(error < 0.5))
                error = 1d - error;
            if (error < bestError)
            {
                bestError = error;
                best = denominator;
            }
        }
        return best;
    }

    /// <summary>
    /// Passes the data source on to the numerator and denominator formatters.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(FormatDataSource A_0)
    {
        this.jqj.__n4523540f1504cd17100c4835(A_0);
        this.jqk.__n4523540f1504cd17100c4835(A_0);
    }
}
