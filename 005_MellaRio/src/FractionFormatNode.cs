/*
 * Parses a spreadsheet-style fraction format (optional whole part, numerator, slash, denominator)
 * into child format nodes and renders doubles as mixed or improper fractions. Parse normalizes the
 * format and scans it once to find where the whole section ends, where the slash is, and whether
 * '?' padding is used. It then walks each section to build the text for wholeNode, numeratorNode
 * and denominatorNode, plus wholeOnlyNode, which is used when the fraction rounds away. The
 * denominator field holds either a fixed denominator read from literal digits or, when not
 * positive, minus the count of denominator placeholders. RoundValue, Format and ApplySettings all
 * rely on the fields Parse leaves behind.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FractionFormatNode : FormatNode
{
    internal FractionFormatNode(FormatContext context, string format) : base(context, format)
    {
    }

    /// <summary>
    /// Returns the placeholder indices gathered from the non-simple child nodes during Parse, or
    /// null when none were gathered.
    /// </summary>
    internal override int[] GetIndices()
    {
        return indices;
    }

    /// <summary>
    /// Works on a normalized copy of the format. A first scan locates the sections, then three
    /// passes (whole, numerator, denominator) rebuild each section's text in the shared builder.
    /// The builder is cleared before each reuse.
    /// </summary>
    protected override void Parse(char[] chars, int start, int end)
    {
        int textKey = 18;
        StringBuilder text = new StringBuilder(end - start);
        // From here on, all positions refer to the normalized array, not the caller's, so start
        // and end are reset to cover it.
        Normalize(chars, start, end, text);
        chars = text.ToString().ToCharArray();
        start = 0;
        end = chars.Length;
        text.Length = 0;

        // wholeEnd is the position just past the whole section's last placeholder, or -1 when the
        // format has no separate whole part. mark is the position just past the most recent
        // placeholder, or -1 before any.
        int wholeEnd = -1;
        int slashPos = -1;
        int mark = -1;
        bool padNumerator = false;
        bool padded = false;
        bool allPadded = false;

        while (start < end)
        {
            char ch = chars[start];
            if (ch == '#' || ch == '0')
            {
                // A placeholder that follows a gap after an earlier placeholder closes the whole
                // section there. For "# #/#", the '#' at 2 sees mark 1 and sets wholeEnd to 1.
                if (mark > 0 && mark < start)
                {
                    wholeEnd = mark;
                    padNumerator = false;
                }
                start++;
                mark = start;
            }
            else if (ch == '/')
            {
                slashPos = start;
                // With no whole part, nothing after the slash matters to this scan, so it stops.
                if (wholeEnd < 0)
                {
                    padNumerator = false;
                    start = end;
                }
                else if (padNumerator)
                {
                    padded = true;
                    start = end;
                }
                else
                {
                    start++;
                    mark = -1;
                    allPadded = true;
                    // Reads the denominator to see whether a '?' comes before any '#' or '0'. Only
                    // then does padNumerator become true. So padNumerator always implies padded,
                    // and padded implies wholeEnd is at least 0.
                    while (start < end)
                    {
                        char current = chars[start];
                        if (current == '#' || current == '0')
                        {
                            start++;
                            mark = start;
                            if (!padded)
                            {
                                allPadded = false;
                            }
                        }
                        else if (current == '?')
                        {
                            padded = true;
                            start++;
                            mark = start;
                        }
                        else if (mark <= -1)
                        {
                            // Literals before the first denominator placeholder are skipped whole.
                            start = FormatUtility.SkipToken(chars, start, end);
                        }
                        else if (chars[start] > '0' && chars[start] <= '9')
                        {
                            start++;
                            mark = start;
                        }
                        else
                        {
                            start = end;
                        }
                    }
                    if (padded && allPadded)
                    {
                        padNumerator = true;
                    }
                }
            }
            else if (ch == '?')
            {
                if (mark > 0 && mark < start)
                {
                    wholeEnd = mark;
                }
                padNumerator = true;
                start++;
                mark = start;
            }
            else
            {
                start = FormatUtility.SkipToken(chars, start, end);
            }
        }

        bool isSimple = true;
        bool hasZero = false;
        StringBuilder wholeOnlyText = null;
        bool wholeOnlyIsLiteral = true;
        ArrayList indexList = new ArrayList();
        mark = -1;
        start = 0;

        // Rebuilds the whole section. Once a '0' is seen, later '#' are written as '0', so "0#"
        // becomes "00". Gaps between placeholders, '?', and '*'/'_' make the section non-simple.
        if (wholeEnd > -1)
        {
            text.Length = 0;
            while (start < wholeEnd)
            {
                char ch = chars[start];
                switch (ch)
                {
                    case '#':
                        if (mark > -1 && mark < start)
                        {
                            isSimple = false;
                        }
                        text.Append(hasZero ? '0' : '#');
                        mark = start + 1;
                        start++;
                        break;
                    case '0':
                        if (mark > -1 && mark < start)
                        {
                            isSimple = false;
                        }
                        hasZero = true;
                        text.Append('0');
                        mark = start + 1;
                        start++;
                        break;
                    case '?':
                        text.Append('?');
                        isSimple = false;
                        mark = start + 1;
                        start++;
                        break;
                    case '*':
                    // '*' and '_' take the next character as their operand, so both are copied
                    // together.
                    case '_':
                        isSimple = false;
                        text.Append(chars[start]);
                        start++;
                        if (start < end)
                        {
                            text.Append(chars[start]);
                            start++;
                        }
                        break;
                    case '[':
                        start = Context.ReadBracket(chars, start, end, text, false);
                        break;
                    default:
                        start = ReadLiteral(chars, start, end, text);
                        break;
                }
            }

            // wholeOnlyText starts as the whole section with a trailing space. The section's later
            // passes then mirror the fraction into it, using blanks and '_' width reservations in
            // place of its characters.
            if (padded)
            {
                wholeOnlyText = new StringBuilder(chars.Length);
                wholeOnlyText.Append(text.ToString());
                if (!hasZero)
                {
                    // Without a '0', the character at wholeEnd - 1 becomes '0'. When padded, this
                    // goes only into wholeOnlyText; otherwise it changes wholeNode's own text.
                    wholeOnlyText[wholeEnd - 1] = '0';
                }
                wholeOnlyText.Append(' ');
                wholeOnlyIsLiteral = isSimple;
            }
            else if (!hasZero)
            {
                text[wholeEnd - 1] = '0';
            }

            if (isSimple)
            {
                // Both whole branches keep a node in wholeNode. The block branch also records its
                // indices for FormatWholeOnly.
                wholeNode = new FormatTextNode(Context, text.ToString());
            }
            else
            {
                FormatBlock block = new FormatBlock(Context, text.ToString());
                CollectIndices(block.GetIndices(), indexList);
                wholeNode = block;
                wholeIndices = block.GetIndices();
            }
        }

        // The numerator pass continues from wherever the whole pass stopped and runs up to the
        // slash.
        isSimple = true;
        hasZero = false;
        text.Length = 0;
        mark = -1;

        while (start < slashPos)
        {
            char ch = chars[start];
            switch (ch)
            {
                case '#':
                    if (hasZero)
                    {
                        text.Append('0');
                    }
                    else
                    {
                        // '#' before any '0' is dropped. Its would-be position is stored as
                        // -(length) - 2, so the stored value is at most -2 and cannot be confused
                        // with -1 (none seen).
                        mark = -text.Length - 2;
                    }
                    start++;
                    break;
                case '*':
                case '_':
                    isSimple = false;
                    text.Append(chars[start]);
                    // padNumerator is only true when wholeOnlyText was created, because
                    // padNumerator implies padded.
                    if (padNumerator)
                    {
                        wholeOnlyIsLiteral = false;
                        wholeOnlyText.Append(chars[start]);
                    }
                    start++;
                    if (start < end)
                    {
                        text.Append(chars[start]);
                        if (padNumerator)
                        {
                            wholeOnlyText.Append(chars[start]);
                        }
                        start++;
                    }
                    break;
                case '0':
                    hasZero = true;
                    text.Append('0');
                    if (padNumerator)
                    {
                        wholeOnlyIsLiteral = false;
                        wholeOnlyText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey));
                    }
                    start++;
                    break;
                case '?':
                    text.Append('?');
                    isSimple = false;
                    if (padNumerator)
                    {
                        wholeOnlyText.Append(' ');
                    }
                    // A '?' stores a positive mark: the text length just after it.
                    mark = text.Length;
                    start++;
                    break;
                case '[':
                    start = Context.ReadBracket(chars, start, end, text, false);
                    break;
                default:
                    if (padNumerator)
                    {
                        wholeOnlyIsLiteral = false;
                        AppendLiteralPlaceholders(chars, start, end, wholeOnlyText);
                    }
                    start = ReadLiteral(chars, start, end, text);
                    break;
            }
        }

        // Guarantees one mandatory digit when the numerator has no '0'. "??" becomes "?0" through
        // mark 2. "##" appends nothing, leaves mark at -2, and gets '0' inserted at 0, giving "0".
        if (!hasZero)
        {
            if (mark > 0)
            {
                text[mark - 1] = '0';
            }
            else if (mark < -1)
            {
                text.Insert(-mark - 2, '0');
            }
        }

        if (isSimple)
        {
            numeratorNode = new FormatTextNode(Context, text.ToString());
        }
        else
        {
            FormatBlock block = new FormatBlock(Context, text.ToString());
            CollectIndices(block.GetIndices(), indexList);
            numeratorNode = block;
        }

        if (padNumerator)
        {
            wholeOnlyText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey));
        }

        isSimple = true;
        hasZero = false;
        text.Length = 0;
        mark = -1;
        denominator = 0;
        int digitCount = 0;
        // Steps past the slash. Here denominator is reset: it accumulates fixed digits, and
        // digitCount counts placeholders.
        start++;

        while (start < end)
        {
            char ch = chars[start];
            switch (ch)
            {
                case '#':
                    // A placeholder after a gap is not kept as a digit. The text from
                    // RecordTableEnumerator.b is appended instead.
                    if (mark > -1 && mark < start)
                    {
                        text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey));
                    }
                    else
                    {
                        text.Append(hasZero ? '0' : '#');
                        digitCount++;
                        mark = start + 1;
                    }
                    start++;
                    break;
                case '*':
                case '_':
                    isSimple = false;
                    text.Append(chars[start]);
                    if (padded)
                    {
                        wholeOnlyIsLiteral = false;
                        wholeOnlyText.Append(chars[start]);
                    }
                    start++;
                    if (start < end)
                    {
                        text.Append(chars[start]);
                        if (padded)
                        {
                            wholeOnlyText.Append(chars[start]);
                        }
                        start++;
                    }
                    break;
                case '0':
                    if (mark > -1 && mark < start)
                    {
                        text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey));
                    }
                    else
                    {
                        hasZero = true;
                        text.Append('0');
                        digitCount++;
                        // A '0' right after fixed digits scales them. For "/10", '1' gives 1, then
                        // '0' gives 10.
                        if (denominator > 0)
                        {
                            denominator *= 10;
                        }
                        mark = start + 1;
                    }
                    if (padded)
                    {
                        wholeOnlyIsLiteral = false;
                        wholeOnlyText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey));
                    }
                    start++;
                    break;
                case '?':
                    if (mark > -1 && mark < start)
                    {
                        text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey));
                    }
                    else
                    {
                        text.Append('?');
                        digitCount++;
                        isSimple = false;
                        if (padded)
                        {
                            wholeOnlyText.Append(' ');
                        }
                        mark = start + 1;
                    }
                    start++;
                    break;
                case '[':
                    start = Context.ReadBracket(chars, start, end, text, false);
                    break;
                default:
                    // Digits 1-9 count as fixed only before any placeholder or directly after the
                    // previous one. For "/16", '1' gives 1, then '6' at mark gives 16.
                    if ((mark < 0 || mark == start) && chars[start] > '0' && chars[start] <= '9')
                    {
                        if (denominator > 0)
                        {
                            denominator = denominator * 10 + (chars[start] - '0');
                        }
                        else
                        {
                            denominator = chars[start] - '0';
                        }
                        text.Append(chars[start]);
                        mark = start + 1;
                        start++;
                    }
                    else
                    {
                        // Literals after the denominator's first placeholder are mirrored into
                        // wholeOnlyText as width reservations.
                        if (padded && mark > -1)
                        {
                            wholeOnlyIsLiteral = false;
                            AppendLiteralPlaceholders(chars, start, end, wholeOnlyText);
                        }
                        start = ReadLiteral(chars, start, end, text);
                    }
                    break;
            }
        }

        // A fixed denominator is rendered through TemplateRenderer. Otherwise the section goes
        // through CreateNode.
        if (denominator != 0)
        {
            denominatorNode = new TemplateRenderer(Context, text.ToString());
        }
        else
        {
            denominatorNode = CreateNode(isSimple, text, indexList);
        }

        // With no fixed digits, the field becomes minus the placeholder count. For "/??" it
        // becomes -2, which FindDenominator turns into a search below 100.
        if (denominator == 0)
        {
            denominator = -digitCount;
        }

        if (indexList.Count > 0)
        {
            indices = new int[indexList.Count];
            for (int index = 0; index < indices.Length; index++)
            {
                indices[index] = (int)indexList[index];
            }
        }

        // When the format is not padded, the plain whole node doubles as the whole-only node.
        // wholeOnlyNode stays null only when wholeNode is null too, and FormatWholeOnly is never
        // reached in that case.
        if (padded)
        {
            if (wholeOnlyIsLiteral)
            {
                wholeOnlyNode = new FormatTextNode(Context, wholeOnlyText.ToString());
            }
            else
            {
                FormatBlock block = new FormatBlock(Context, wholeOnlyText.ToString());
                wholeIndices = block.GetIndices();
                wholeOnlyNode = block;
            }
        }
        else if (wholeNode != null)
        {
            wholeOnlyNode = wholeNode;
        }
    }

    /// <summary>
    /// Mirrors one literal token as "_x" pairs, which in spreadsheet formats reserve the width of
    /// x. A quoted string yields one pair per character up to the closing quote or end. A backslash
    /// yields '_' plus the escaped character.
    /// </summary>
    private void AppendLiteralPlaceholders(char[] chars, int position, int end, StringBuilder target)
    {
        char ch = chars[position];
        if (ch == '"')
        {
            position++;
            while (position < end && chars[position] != '"')
            {
                target.Append('_');
                target.Append(chars[position]);
                position++;
            }
            return;
        }
        if (ch == '\\')
        {
            target.Append('_');
            position++;
            if (position < end)
            {
                target.Append(chars[position]);
            }
            return;
        }
        target.Append('_');
        target.Append(ch);
    }

    /// <summary>
    /// Builds a text node or a group node for the section. It clears the builder, so the caller can
    /// reuse it.
    /// </summary>
    private FormatNode CreateNode(bool isSimple, StringBuilder text, ArrayList indexList)
    {
        FormatNode node;
        if (isSimple)
        {
            node = new FormatTextNode(Context, text.ToString());
        }
        else
        {
            FormatGroupNode group = new FormatGroupNode(Context, text.ToString());
            CollectIndices(group.GetIndices(), indexList);
            node = group;
        }
        text.Length = 0;
        return node;
    }

    /// <summary>
    /// A null source adds nothing.
    /// </summary>
    private void CollectIndices(int[] source, ArrayList target)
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
    /// Rounds the magnitude to the nearest multiple of 1/denom, then restores the sign. With
    /// denominator 4, 2.3 becomes floor(9.2 + 0.5) / 4 = 2.25. Without a fixed denominator, one is
    /// searched for from the fractional part alone.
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
        int denom;
        if (denominator > 0)
        {
            denom = denominator;
        }
        else
        {
            denom = FindDenominator(value - Math.Floor(value));
        }
        value = Math.Floor(value * denom + 0.5) / denom;
        return negative ? -value : value;
    }

    /// <summary>
    /// Works on the magnitude. With a whole node, only the fractional part goes to the numerator,
    /// and a fraction that is zero or rounds to 0 or to denom is shown through FormatWholeOnly.
    /// Without one, the full value becomes an improper fraction.
    /// </summary>
    internal override void Format(FormatState state, double value, DigitBuffer buffer)
    {
        StringBuilder text = new StringBuilder();
        bool negative = value < 0d;
        if (negative)
        {
            value = -value;
        }
        double whole = Math.Floor(value);
        if (wholeNode != null)
        {
            value -= whole;
            if (value == 0d)
            {
                FormatWholeOnly(state, negative ? -whole : whole, buffer, text);
                return;
            }
        }

        double numerator;
        int denom;
        if (denominator > 0)
        {
            numerator = value * denominator;
            // A numerator that would round to 32768 or more is replaced by the overflow text.
            if (numerator >= 32767.5)
            {
                buffer.Append(state.GetOverflowText());
                return;
            }
            if (wholeNode != null)
            {
                int rounded = (int)(numerator + 0.5);
                if (rounded == 0)
                {
                    FormatWholeOnly(state, negative ? -whole : whole, buffer, text);
                    return;
                }
                // A fraction that rounds up to a full unit carries into the whole part. With
                // denominator 4, 2.99 gives 3.96, which rounds to 4 and renders as whole 3.
                if (rounded == denominator)
                {
                    FormatWholeOnly(state, negative ? -whole - 1d : whole + 1d, buffer, text);
                    return;
                }
            }
            denom = denominator;
        }
        else
        {
            if (value == 0d)
            {
                numerator = 0d;
                denom = 1;
            }
            else
            {
                // The denominator is searched from the fractional part, but the numerator uses the
                // full value. So 2.5 gives denom 2 and numerator 5, shown as 5/2 when there is no
                // whole node.
                denom = FindDenominator(wholeNode != null ? value : value - whole);
                numerator = value * denom;
            }
            int rounded = (int)(numerator + 0.5);
            if (rounded == 0)
            {
                if (wholeNode != null)
                {
                    FormatWholeOnly(state, negative ? -whole : whole, buffer, text);
                    return;
                }
                // Without a whole node, a numerator that rounds to zero is shown over 1.
                denom = 1;
            }
            else if (rounded == denom)
            {
                if (wholeNode != null)
                {
                    FormatWholeOnly(state, negative ? -whole - 1d : whole + 1d, buffer, text);
                    return;
                }
                // Without a whole node, a value that rounds to a full unit is shown as 1/1.
                numerator = 1d;
                denom = 1;
            }
        }

        int position = 0;
        // The collected placeholder indices go into the buffer ahead of the rendered text.
        if (indices != null)
        {
            buffer.Append(indices);
        }
        if (wholeNode != null)
        {
            if (negative)
            {
                text.Append('-');
            }
            position = AppendRendered(buffer, ((FormatUtility)wholeNode).FormatValue(state, TypeCode.Double, whole), text, 0);
            // The sign is written once, before the whole part, so the numerator is formatted
            // unsigned. Without a whole node, the numerator carries the sign itself.
            negative = false;
        }
        position = AppendRendered(buffer, ((FormatUtility)numeratorNode).FormatValue(state, TypeCode.Double, negative ? -numerator : numerator), text, position);
        text.Append('/');
        if (denominatorNode != null)
        {
            // The denominator is rendered as an integer. position threads each rendered piece into
            // the same text builder.
            position = AppendRendered(buffer, denominatorNode.FormatValue(state, TypeCode.Int32, denom), text, position);
        }
        buffer.Append(FormatPartKind.Text, text.ToString().ToCharArray());
    }

    /// <summary>
    /// Renders only the whole part, with wholeIndices and wholeOnlyNode set up in Parse.
    /// </summary>
    private void FormatWholeOnly(FormatState state, double value, DigitBuffer buffer, StringBuilder text)
    {
        buffer.Append(wholeIndices);
        AppendRendered(buffer, ((FormatUtility)wholeOnlyNode).FormatValue(state, TypeCode.Double, value), text, 0);
        buffer.Append(FormatPartKind.Text, text.ToString().ToCharArray());
    }

    /// <summary>
    /// Brute-force search over 2 to limit - 1 for the candidate whose multiple of value is nearest
    /// an integer. For 0.25 with limit 10, candidate 4 gives an error of 0 and wins. If limit is 2
    /// or less, the loop is skipped and 2 is returned.
    /// </summary>
    private int FindDenominator(double value)
    {
        // denominator is not positive here, so -denominator is the placeholder count. Two
        // placeholders give limit 100.
        int limit = (int)Math.Pow(10d, -denominator);
        int best = 2;
        double bestError = 1d;
        for (int candidate = 2; candidate < limit; candidate++)
        {
            double error = value * candidate;
            error -= Math.Floor(error);
            // Folds the fractional remainder, so the error is the distance to the nearest integer,
            // never above 0.5.
            if (!(error < 0.5))
            {
                error = 1d - error;
            }
            // The comparison is strict, so on a tie the smaller candidate is kept. For 0.25, both
            // 4 and 8 score 0 and 4 stays.
            if (error < bestError)
            {
                bestError = error;
                best = candidate;
            }
        }
        return best;
    }

    /// <summary>
    /// Forwards the settings to the numerator and denominator nodes only.
    /// </summary>
    public override void ApplySettings(FormatSettings settings)
    {
        numeratorNode.Configure(settings);
        denominatorNode.Configure(settings);
    }
}
