/*
 * Formats a number as a fraction from a spreadsheet-style number format that may have a whole
 * part, a numerator and a denominator. Parse first scans the prepared format to find where the
 * whole digits end, where the slash is and whether '?' padding applies. It then builds one
 * sub-node for each part, plus a separate whole-only pattern for values with no fraction left when
 * the denominator is padded. fixedDenominator holds either a fixed denominator (positive) or minus
 * the number of denominator digits. Format and Round use it to choose the denominator, which is
 * either fixed or found by FindDenominator, and then pass each part to its sub-node.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class FractionFormatter : FormatNode
{
    internal FractionFormatter(ColorParser parser, string format) : base(parser, format)
    {
    }

    /// <summary>
    /// Digit widths gathered from the integer, numerator and non-fixed denominator sub-nodes during
    /// Parse; null when none of them reports any.
    /// </summary>
    internal override int[] Digits
    {
        get { return widths; }
    }

    /// <summary>
    /// Works in two stages: a first scan that only sets markers, then three loops that share the
    /// cursor start, each continuing where the previous one stopped, for the whole part, the
    /// numerator and the denominator.
    /// </summary>
    protected override void Parse(char[] format, int start, int end)
    {
        const int key = 6;
        StringBuilder text = new StringBuilder(end - start);
        // Prepare fills text from the raw range, and the rest of Parse works on that copy, so
        // numeratorStart, slash and every cursor below index into it from 0.
        Prepare(format, start, end, text);
        format = text.ToString().ToCharArray();
        start = 0;
        end = format.Length;
        text.Length = 0;

        // numeratorStart becomes the index just after the digit run before the numerator, or stays
        // -1 without a whole part; slash becomes the '/' index, or stays -1 if there is none.
        int numeratorStart = -1;
        int slash = -1;
        int last = -1;
        bool padNumerator = false;
        bool padDenominator = false;
        bool allPadded = false;

        // For "# ?/?" the scan sets last=1 after '#', skips the space, sets numeratorStart=1 and
        // padNumerator at '?', then at '/' sees padNumerator, sets padDenominator and stops.
        while (start < end)
        {
            char ch = format[start];
            if (ch == '#' || ch == '0')
            {
                // A digit after a gap that follows an earlier digit run starts a new run, so the
                // earlier run becomes the whole part; padNumerator resets because any '?' seen so
                // far belonged to that whole part.
                if (last > 0 && last < start)
                {
                    numeratorStart = last;
                    padNumerator = false;
                }
                start++;
                last = start;
            }
            else if (ch == '/')
            {
                slash = start;
                // Without a whole part no padding is tracked, and a padded numerator directly
                // implies a padded denominator; either way the scan ends here.
                if (numeratorStart < 0)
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
                    last = -1;
                    // allPadded stays true only while every denominator digit is '?' or comes
                    // after a '?', so a denominator like "??" also marks the numerator as padded.
                    allPadded = true;
                    while (start < end)
                    {
                        char next = format[start];
                        if (next == '#' || next == '0')
                        {
                            start++;
                            last = start;
                            if (!padDenominator)
                                allPadded = false;
                        }
                        else if (next == '?')
                        {
                            padDenominator = true;
                            start++;
                            last = start;
                        }
                        else if (last <= -1)
                        {
                            // Literals before the first denominator digit are skipped; after a
                            // digit only '1' to '9' extend the run, and any other character ends
                            // the scan.
                            start = FormatSection.SkipLiteral(format, start, end);
                        }
                        else if (format[start] > '0' && format[start] <= '9')
                        {
                            start++;
                            last = start;
                        }
                        else
                        {
                            start = end;
                        }
                    }
                    if (padDenominator && allPadded)
                        padNumerator = true;
                }
            }
            else if (ch == '?')
            {
                if (last > 0 && last < start)
                    numeratorStart = last;
                padNumerator = true;
                start++;
                last = start;
            }
            else
            {
                start = FormatSection.SkipLiteral(format, start, end);
            }
        }

        // Second stage. For the whole part, literal stays true only while there is no '?', '_' or
        // '*' and no digit run is split by other characters; then a LiteralNode replaces the
        // TextNode.
        bool literal = true;
        bool zero = false;
        StringBuilder wholeText = null;
        bool wholeLiteral = true;
        ArrayList widthList = new ArrayList();
        last = -1;
        start = 0;

        if (numeratorStart > -1)
        {
            text.Length = 0;
            while (start < numeratorStart)
            {
                switch (format[start])
                {
                    case '?':
                        text.Append('?');
                        literal = false;
                        last = start + 1;
                        start++;
                        break;
                    case '[':
                        start = parser.ParseColor(format, start, end, text, false);
                        break;
                    // '_' and '*' take the following character with them, so the pair is copied as
                    // one unit and its second character is never read as a digit.
                    case '_':
                    case '*':
                        literal = false;
                        text.Append(format[start]);
                        start++;
                        if (start < end)
                        {
                            text.Append(format[start]);
                            start++;
                        }
                        break;
                    case '#':
                        if (last > -1 && last < start)
                            literal = false;
                        // After the first '0', later '#' are copied as '0', so every position
                        // after it prints a digit.
                        text.Append(zero ? '0' : '#');
                        last = start + 1;
                        start++;
                        break;
                    case '0':
                        if (last > -1 && last < start)
                            literal = false;
                        zero = true;
                        text.Append('0');
                        last = start + 1;
                        start++;
                        break;
                    default:
                        start = AppendLiteral(format, start, end, text);
                        break;
                }
            }

            // With a padded denominator the whole part gets two patterns: text keeps its '#' for
            // values that still have a fraction, while wholeText, used when the fraction is zero,
            // forces a '0' so zero still prints a digit, followed by a space.
            if (padDenominator)
            {
                wholeText = new StringBuilder(format.Length);
                wholeText.Append(text.ToString());
                if (!zero)
                    wholeText[numeratorStart - 1] = '0';
                wholeText.Append(' ');
                wholeLiteral = literal;
            }
            else if (!zero)
            {
                text[numeratorStart - 1] = '0';
            }

            if (literal)
            {
                integerPart = new LiteralNode(parser, text.ToString());
            }
            else
            {
                TextNode node = new TextNode(parser, text.ToString());
                AddWidths(node.Digits, widthList);
                integerPart = node;
                // wholeWidths is what FormatWhole writes when wholePart ends up being this same
                // node.
                wholeWidths = node.Digits;
            }
        }

        literal = true;
        zero = false;
        text.Length = 0;
        last = -1;

        // A numerator '#' before any '0' is not copied; last records where it would go, encoded as
        // -(length)-2, while after a '?' last holds the positive length. The step after the loop
        // puts one '0' back, so the numerator prints at least one digit.
        while (start < slash)
        {
            switch (format[start])
            {
                case '?':
                    text.Append('?');
                    literal = false;
                    // Each numerator '?' is mirrored in the whole-only pattern as a blank, so that
                    // pattern takes the same width.
                    if (padNumerator)
                        wholeText.Append(' ');
                    last = text.Length;
                    start++;
                    break;
                case '[':
                    start = parser.ParseColor(format, start, end, text, false);
                    break;
                case '_':
                case '*':
                    literal = false;
                    text.Append(format[start]);
                    if (padNumerator)
                    {
                        wholeLiteral = false;
                        wholeText.Append(format[start]);
                    }
                    start++;
                    if (start < end)
                    {
                        text.Append(format[start]);
                        if (padNumerator)
                            wholeText.Append(format[start]);
                        start++;
                    }
                    break;
                case '#':
                    if (zero)
                        text.Append('0');
                    else
                        last = -text.Length - 2;
                    start++;
                    break;
                case '0':
                    zero = true;
                    text.Append('0');
                    if (padNumerator)
                    {
                        wholeLiteral = false;
                        wholeText.Append(RecordTableEnumerator.Decode("", key));
                    }
                    start++;
                    break;
                default:
                    if (padNumerator)
                    {
                        wholeLiteral = false;
                        AppendSpacing(format, start, end, wholeText);
                    }
                    start = AppendLiteral(format, start, end, text);
                    break;
            }
        }

        // For "#/#" the '#' left text empty with last=-2, so '0' is inserted at index 0; for
        // "??/??" last=2, and text "??" becomes "?0".
        if (!zero)
        {
            if (last > 0)
                text[last - 1] = '0';
            else if (last < -1)
                text.Insert(-last - 2, '0');
        }

        if (literal)
        {
            numerator = new LiteralNode(parser, text.ToString());
        }
        else
        {
            TextNode node = new TextNode(parser, text.ToString());
            AddWidths(node.Digits, widthList);
            numerator = node;
        }

        if (padNumerator)
            wholeText.Append(RecordTableEnumerator.Decode("", key));

        // fixedDenominator collects a number written out in the denominator, while
        // denominatorDigits counts its '?', '#' and '0' positions for a searched denominator.
        literal = true;
        zero = false;
        text.Length = 0;
        last = -1;
        fixedDenominator = 0;
        int denominatorDigits = 0;
        start++;

        while (start < end)
        {
            switch (format[start])
            {
                case '?':
                    // A digit after a gap in an already started denominator is not counted as a
                    // position; the Decode result is appended in its place.
                    if (last > -1 && last < start)
                    {
                        text.Append(RecordTableEnumerator.Decode("", key));
                    }
                    else
                    {
                        text.Append('?');
                        denominatorDigits++;
                        literal = false;
                        if (padDenominator)
                            wholeText.Append(' ');
                        last = start + 1;
                    }
                    start++;
                    break;
                case '[':
                    start = parser.ParseColor(format, start, end, text, false);
                    break;
                case '_':
                case '*':
                    literal = false;
                    text.Append(format[start]);
                    if (padDenominator)
                    {
                        wholeLiteral = false;
                        wholeText.Append(format[start]);
                    }
                    start++;
                    if (start < end)
                    {
                        text.Append(format[start]);
                        if (padDenominator)
                            wholeText.Append(format[start]);
                        start++;
                    }
                    break;
                case '#':
                    if (last > -1 && last < start)
                    {
                        text.Append(RecordTableEnumerator.Decode("", key));
                    }
                    else
                    {
                        text.Append(zero ? '0' : '#');
                        denominatorDigits++;
                        last = start + 1;
                    }
                    start++;
                    break;
                case '0':
                    if (last > -1 && last < start)
                    {
                        text.Append(RecordTableEnumerator.Decode("", key));
                    }
                    else
                    {
                        zero = true;
                        text.Append('0');
                        denominatorDigits++;
                        // A '0' directly after a fixed number extends it: "/10" reads '1' as 1 in
                        // the default branch, then this '0' makes it 10.
                        if (fixedDenominator > 0)
                            fixedDenominator *= 10;
                        last = start + 1;
                    }
                    if (padDenominator)
                    {
                        wholeLiteral = false;
                        wholeText.Append(RecordTableEnumerator.Decode("", key));
                    }
                    start++;
                    break;
                default:
                    // '1' to '9' build the fixed denominator only at the start or directly after
                    // the previous digit; for "/16" '1' gives 1 and '6' gives 1*10+6=16.
                    if ((last < 0 || last == start) && format[start] > '0' && format[start] <= '9')
                    {
                        if (fixedDenominator > 0)
                            fixedDenominator = fixedDenominator * 10 + (format[start] - '0');
                        else
                            fixedDenominator = format[start] - '0';
                        text.Append(format[start]);
                        last = start + 1;
                        start++;
                    }
                    else
                    {
                        // Only literals after a denominator digit are mirrored into the whole-only
                        // pattern through AppendSpacing; the literal itself still goes to text.
                        if (padDenominator && last > -1)
                        {
                            wholeLiteral = false;
                            AppendSpacing(format, start, end, wholeText);
                        }
                        start = AppendLiteral(format, start, end, text);
                    }
                    break;
            }
        }

        // A fixed denominator gets a CompositeFormatter and adds no widths, while a searched one
        // goes through CreateNode, which adds its widths.
        if (fixedDenominator != 0)
            denominator = new CompositeFormatter(parser, text.ToString());
        else
            denominator = CreateNode(literal, text, widthList);

        // From here, zero or less means a searched denominator: "?/??" gives -2, which
        // FindDenominator turns into a limit of 100.
        if (fixedDenominator == 0)
            fixedDenominator = -denominatorDigits;

        if (widthList.Count > 0)
        {
            widths = new int[widthList.Count];
            for (int index = 0; index < widths.Length; index++)
                widths[index] = (int)widthList[index];
        }

        // The whole-only pattern is wholeText when the denominator is padded, otherwise the
        // integer part itself. It stays null without a whole part, and Format calls FormatWhole
        // only when integerPart is set.
        if (padDenominator)
        {
            if (wholeLiteral)
            {
                wholePart = new LiteralNode(parser, wholeText.ToString());
            }
            else
            {
                TextNode node = new TextNode(parser, wholeText.ToString());
                wholeWidths = node.Digits;
                wholePart = node;
            }
        }
        else if (integerPart != null)
        {
            wholePart = integerPart;
        }
    }

    /// <summary>
    /// Writes the literal at start into builder as '_' pairs: quoted text one character at a time
    /// without the quotes, a backslash escape as '_' plus the escaped character, and any other
    /// character as '_' plus itself. Only its own copy of start advances, so the caller reads the
    /// same literal again with AppendLiteral.
    /// </summary>
    private void AppendSpacing(char[] format, int start, int end, StringBuilder builder)
    {
        char ch = format[start];
        if (ch == '"')
        {
            start++;
            while (start < end)
            {
                if (format[start] == '"')
                {
                    start++;
                    return;
                }
                builder.Append('_');
                builder.Append(format[start]);
                start++;
            }
        }
        else if (ch == '\\')
        {
            builder.Append('_');
            start++;
            if (start < end)
            {
                builder.Append(format[start]);
                start++;
            }
        }
        else
        {
            builder.Append('_');
            builder.Append(format[start]);
            start++;
        }
    }

    /// <summary>
    /// Builds a LiteralNode, or a SectionNode whose digit widths go into widthList when the part
    /// has positions, then clears text so the builder can be reused.
    /// </summary>
    private FormatNode CreateNode(bool literal, StringBuilder text, ArrayList widthList)
    {
        FormatNode node;
        if (literal)
        {
            node = new LiteralNode(parser, text.ToString());
        }
        else
        {
            SectionNode section = new SectionNode(parser, text.ToString());
            AddWidths(section.Digits, widthList);
            node = section;
        }
        text.Length = 0;
        return node;
    }

    /// <summary>
    /// Appends widths in call order, which is integer, numerator, denominator; a part that reports
    /// null adds nothing.
    /// </summary>
    private void AddWidths(int[] values, ArrayList widthList)
    {
        if (values == null)
            return;
        for (int index = 0; index < values.Length; index++)
            widthList.Add(values[index]);
    }

    /// <summary>
    /// Rounds the magnitude to the nearest multiple of 1/denominator and restores the sign, so
    /// rounding is symmetric about zero; with fixed denominator 4, 0.3*4+0.5 = 1.7 floors to 1 and
    /// gives 0.25. A searched denominator is based on the fractional part only.
    /// </summary>
    protected override double Round(double value)
    {
        if (value == 0d)
            return 0d;

        bool negative = value < 0d;
        if (negative)
            value = -value;

        int denominatorValue;
        if (fixedDenominator > 0)
            denominatorValue = fixedDenominator;
        else
            denominatorValue = FindDenominator(value - Math.Floor(value));

        value = Math.Floor(value * denominatorValue + 0.5) / denominatorValue;
        return negative ? -value : value;
    }

    /// <summary>
    /// With a whole part, the value is split into whole and fraction; without one, the whole amount
    /// goes into the numerator, so 1.75 with "?/?" searches 0.75, gets 4, and prints 7 over 4.
    /// </summary>
    internal override void Format(FormatContext2 cell, double value, FormatBuffer buffer)
    {
        double scaled = 0d;
        int denominatorValue = 0;
        StringBuilder text = new StringBuilder();
        bool negative = value < 0d;
        if (negative)
            value = -value;

        double whole = Math.Floor(value);
        if (integerPart != null)
        {
            value -= whole;
            if (value == 0d)
            {
                FormatWhole(cell, negative ? -whole : whole, buffer, text);
                return;
            }
        }

        if (fixedDenominator > 0)
        {
            scaled = value * fixedDenominator;
            // From 32767.5 up the cell's overflow text is written instead of the fraction.
            if (scaled >= 32767.5)
            {
                buffer.Append(cell.GetOverflow());
                return;
            }
            if (integerPart != null)
            {
                // Rounding the numerator can empty or fill the fraction: with denominator 4, 2.99
                // leaves 0.99, which scales to 3.96 and rounds to 4, so 3 is printed with no
                // fraction.
                int rounded = (int)(scaled + 0.5);
                if (rounded == 0)
                {
                    FormatWhole(cell, negative ? -whole : whole, buffer, text);
                    return;
                }
                if (rounded == fixedDenominator)
                {
                    FormatWhole(cell, negative ? -whole - 1d : whole + 1d, buffer, text);
                    return;
                }
            }
            denominatorValue = fixedDenominator;
        }
        else
        {
            if (value == 0d)
            {
                scaled = 0d;
                denominatorValue = 1;
            }
            else
            {
                // With a whole part, value already holds only the fraction; without one, the
                // search still uses the fractional part, but scaled keeps the whole amount.
                denominatorValue = FindDenominator(integerPart != null ? value : value - whole);
                scaled = value * denominatorValue;
            }

            int numeratorValue = (int)(scaled + 0.5);
            if (numeratorValue == 0)
            {
                if (integerPart != null)
                {
                    FormatWhole(cell, negative ? -whole : whole, buffer, text);
                    return;
                }
                // Without a whole part, a numerator that rounds to zero is printed over a
                // denominator of 1.
                denominatorValue = 1;
            }
            else if (numeratorValue == denominatorValue)
            {
                if (integerPart != null)
                {
                    FormatWhole(cell, negative ? -whole - 1d : whole + 1d, buffer, text);
                    return;
                }
                // Without a whole part, a fraction that rounds up to one whole is printed as 1
                // over 1.
                scaled = 1d;
                denominatorValue = 1;
            }
        }

        int position = 0;
        // The collected digit widths go into the buffer ahead of the fraction's text.
        if (widths != null)
            buffer.Append(widths);

        if (integerPart != null)
        {
            if (negative)
                text.Append('-');
            position = AppendDigits(buffer, ((FormatSection)integerPart).Format(cell, TypeCode.Double, whole), text, 0);
            // The sign was written once in front of the whole part, so the numerator is formatted
            // unsigned; without a whole part the numerator carries the sign.
            negative = false;
        }

        position = AppendDigits(buffer, ((FormatSection)numerator).Format(cell, TypeCode.Double, negative ? -scaled : scaled), text, position);
        text.Append('/');

        if (denominator != null)
            position = AppendDigits(buffer, denominator.Format(cell, TypeCode.Int32, denominatorValue), text, position);

        buffer.Append(NumberKind.Fraction, text.ToString().ToCharArray());
    }

    /// <summary>
    /// Prints a value with no fraction left, using wholePart and wholeWidths. With a padded
    /// denominator, wholePart comes from wholeText, which holds blanks in place of the fraction.
    /// </summary>
    private void FormatWhole(FormatContext2 cell, double value, FormatBuffer buffer, StringBuilder text)
    {
        buffer.Append(wholeWidths);
        AppendDigits(buffer, ((FormatSection)wholePart).Format(cell, TypeCode.Double, value), text, 0);
        buffer.Append(NumberKind.Fraction, text.ToString().ToCharArray());
    }

    /// <summary>
    /// Tries denominators from 2 up to 10^digits - 1 and picks the one that brings
    /// fraction*candidate closest to an integer; on a tie the smaller candidate wins, because only
    /// a strictly smaller error replaces the best. For 0.75 with one digit, 2 gives error 0.5, 3
    /// gives 0.25 and 4 gives 0, so 4 is returned. With no digits the limit is 1, the loop never
    /// runs, and 2 is returned.
    /// </summary>
    private int FindDenominator(double fraction)
    {
        int limit = (int)Math.Pow(10d, -fixedDenominator);
        int best = 2;
        double bestError = 1d;
        for (int candidate = 2; candidate < limit; candidate++)
        {
            double error = fraction * candidate;
            error -= Math.Floor(error);
            if (error >= 0.5)
                error = 1d - error;
            if (error < bestError)
            {
                bestError = error;
                best = candidate;
            }
        }
        return best;
    }

    /// <summary>
    /// Only the numerator and denominator nodes are visited; the integer and whole-only parts are
    /// not.
    /// </summary>
    public override void VisitChildren(FormatVisitor visitor)
    {
        numerator.Accept(visitor);
        denominator.Accept(visitor);
    }
}
