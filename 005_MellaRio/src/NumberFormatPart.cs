/*
 * Parses a fraction number format such as "# ??/??" into separate integer, numerator and
 * denominator sub-formatters, then renders a double as whole part, numerator, slash and
 * denominator. Tokenize normalizes the pattern through PrepareFormat and scans it once to find
 * where the integer digit group ends and where the slash is. It then rebuilds each section's
 * pattern and hands it to ScientificNumberWriter, FormatParser, NumberFormatter or ChildFormat,
 * collecting token positions along the way. The denominator field links parsing to formatting: a
 * positive value is a fixed denominator, and a negative value is minus the number of denominator
 * placeholders, which bounds the search in FindDenominator. Format and Round rely on Tokenize
 * having filled these fields first. When the fraction rounds to nothing, WriteInteger prints
 * through integerOnlyPart, which may be a pattern that blanks out the fraction.
 */
using System;
using System.Collections;
using System.Text;

/// <summary>
/// Class representing Excel's number format
/// </summary>
internal class NumberFormatPart : FormatSection
{
    internal NumberFormatPart(FormatContext strFormat, string strBase) : base(strFormat, strBase)
    {
    }

    /// <summary>
    /// Returns the token positions gathered from every non-simple sub-parser during Tokenize; the
    /// array is left unassigned when no sub-parser contributed any.
    /// </summary>
    internal override int[] GetPositions()
    {
        return positions;
    }

    protected override void Tokenize(char[] value, int startIndex, int endIndex)
    {
        #region Variables

        StringBuilder resultSB = new StringBuilder(endIndex - startIndex);
        StringBuilder blankSB;
        ArrayList positionList;
        int integerEnd;
        int slashIndex;
        int lastDigit;
        int denominatorDigits;
        bool blankNumerator;
        bool blankFraction;
        bool leadingQuestion;
        bool isSimple;
        bool hasZero;
        bool blankIsSimple;
        char ch;

        #endregion

        // PrepareFormat writes a normalized copy of the range into resultSB; the rest of the
        // method works on that copy, indexed from zero, and reuses the emptied builder.
        this.PrepareFormat(value, startIndex, endIndex, resultSB);

        value = resultSB.ToString().ToCharArray();
        startIndex = 0;
        endIndex = value.Length;
        resultSB.Length = 0;

        // integerEnd is the index just past the integer digit group, slashIndex the first '/', and
        // lastDigit the index just past the latest placeholder; -1 means not found yet.
        integerEnd = -1;
        slashIndex = -1;
        lastDigit = -1;
        blankNumerator = false;
        blankFraction = false;
        leadingQuestion = false;

        #region Locating sections
        while (startIndex < endIndex)
        {
            ch = value[startIndex];
            switch (ch)
            {
                case '#':
                case '0':
                    // A placeholder after a gap that follows earlier placeholders starts a new
                    // group, so the earlier group is the integer part; in "# ?/?" integerEnd
                    // becomes 1.
                    if (lastDigit > 0 && lastDigit < startIndex)
                    {
                        integerEnd = lastDigit;
                        // Only a group that starts with '#' or '0' clears the flag, so
                        // blankNumerator ends up true when the current group holds any '?'.
                        blankNumerator = false;
                    }
                    startIndex++;
                    lastDigit = startIndex;
                    break;

                case '?':
                    if (lastDigit > 0 && lastDigit < startIndex)
                    {
                        integerEnd = lastDigit;
                    }
                    blankNumerator = true;
                    startIndex++;
                    lastDigit = startIndex;
                    break;

                // Only the first slash is handled, because every branch below ends the outer scan.
                case '/':
                    slashIndex = startIndex;
                    // Without a separate integer group the fraction can never be blanked.
                    if (integerEnd < 0)
                    {
                        blankNumerator = false;
                        startIndex = endIndex;
                    }
                    else if (blankNumerator)
                    {
                        // A '?' in the numerator is enough to make the whole fraction blankable.
                        blankFraction = true;
                        startIndex = endIndex;
                    }
                    else
                    {
                        // Otherwise the denominator is scanned; leadingQuestion stays true only
                        // while no '#' or '0' comes before its first '?'.
                        startIndex++;
                        lastDigit = -1;
                        leadingQuestion = true;
                        while (startIndex < endIndex)
                        {
                            ch = value[startIndex];
                            if (ch == '#' || ch == '0')
                            {
                                startIndex++;
                                lastDigit = startIndex;
                                if (!blankFraction)
                                    leadingQuestion = false;
                            }
                            else if (ch == '?')
                            {
                                blankFraction = true;
                                startIndex++;
                                lastDigit = startIndex;
                            }
                            else if (lastDigit <= -1)
                            {
                                // Literals before the first denominator placeholder are skipped;
                                // after one, digits 1 to 9 extend the group and any other
                                // character ends the scan.
                                startIndex = CharComparer.SkipLiteral(value, startIndex, endIndex);
                            }
                            else if (ch > '0' && ch <= '9')
                            {
                                startIndex++;
                                lastDigit = startIndex;
                            }
                            else
                            {
                                startIndex = endIndex;
                            }
                        }
                        // A denominator led by '?' also makes the numerator blankable.
                        if (blankFraction && leadingQuestion)
                            blankNumerator = true;
                    }
                    break;

                default:
                    startIndex = CharComparer.SkipLiteral(value, startIndex, endIndex);
                    break;
            }
        }
        #endregion

        // Second pass: rebuild each section's pattern from the start of the prepared text.
        isSimple = true;
        hasZero = false;
        blankSB = null;
        blankIsSimple = true;
        positionList = new ArrayList();
        lastDigit = -1;
        startIndex = 0;

        #region Integer part
        if (integerEnd > -1)
        {
            resultSB.Length = 0;
            while (startIndex < integerEnd)
            {
                ch = value[startIndex];
                switch (ch)
                {
                    case '#':
                        // A placeholder after a literal inside the integer group makes the pattern
                        // non-simple, so the full parser is used instead of the simple writer.
                        if (lastDigit > -1 && lastDigit < startIndex)
                            isSimple = false;
                        // Once a '0' has been seen, later '#' become '0'; for example "#0#" is
                        // rebuilt as "#00".
                        resultSB.Append(hasZero ? '0' : '#');
                        lastDigit = startIndex + 1;
                        startIndex++;
                        break;

                    case '0':
                        if (lastDigit > -1 && lastDigit < startIndex)
                            isSimple = false;
                        hasZero = true;
                        resultSB.Append('0');
                        lastDigit = startIndex + 1;
                        startIndex++;
                        break;

                    case '?':
                        resultSB.Append('?');
                        isSimple = false;
                        lastDigit = startIndex + 1;
                        startIndex++;
                        break;

                    case '[':
                        startIndex = ConverterOptions.ReadBracket(value, startIndex, endIndex, resultSB, false);
                        break;

                    // '*' and '_' carry the next character with them as their argument, and that
                    // pair is copied unchanged.
                    case '*':
                    case '_':
                        isSimple = false;
                        resultSB.Append(ch);
                        startIndex++;
                        if (startIndex < endIndex)
                        {
                            resultSB.Append(value[startIndex]);
                            startIndex++;
                        }
                        break;

                    default:
                        startIndex = CopyLiteral(value, startIndex, endIndex, resultSB);
                        break;
                }
            }

            // For a blankable fraction, blankSB gets a copy of the integer pattern with the
            // character at integerEnd - 1 forced to '0' when no '0' is present, followed by a
            // space; the integer pattern itself keeps its '#'.
            if (blankFraction)
            {
                blankSB = new StringBuilder(value.Length);
                blankSB.Append(resultSB.ToString());
                if (!hasZero)
                    blankSB[integerEnd - 1] = '0';
                blankSB.Append(' ');
                blankIsSimple = isSimple;
            }
            else if (!hasZero)
            {
                // With no '0' in the integer group, the character at integerEnd - 1 becomes '0',
                // so a zero whole part still prints a digit.
                resultSB[integerEnd - 1] = '0';
            }

            // Only a non-simple pattern contributes positions to positionList and to
            // integerOnlyPositions.
            if (isSimple)
            {
                integerPart = new ScientificNumberWriter(ConverterOptions, resultSB.ToString());
            }
            else
            {
                FormatParser integerParser = new FormatParser(ConverterOptions, resultSB.ToString());
                AddTokens(integerParser.GetPositions(), positionList);
                integerPart = integerParser;
                integerOnlyPositions = integerParser.GetPositions();
            }
        }
        #endregion

        #region Numerator
        isSimple = true;
        hasZero = false;
        resultSB.Length = 0;
        lastDigit = -1;

        // The numerator pattern runs from where the integer loop stopped up to the slash.
        while (startIndex < slashIndex)
        {
            ch = value[startIndex];
            switch (ch)
            {
                case '#':
                    // A '#' before any '0' is dropped, and lastDigit records where it would go as
                    // -length-2, which keeps it apart from positive '?' positions and from the -1
                    // marker.
                    if (hasZero)
                        resultSB.Append('0');
                    else
                        lastDigit = -resultSB.Length - 2;
                    startIndex++;
                    break;

                case '0':
                    hasZero = true;
                    resultSB.Append('0');
                    // blankNumerator is only true together with blankFraction, and blankFraction
                    // only with an integer group, so blankSB already exists here.
                    if (blankNumerator)
                    {
                        blankIsSimple = false;
                        blankSB.Append("");
                    }
                    startIndex++;
                    break;

                case '?':
                    resultSB.Append('?');
                    isSimple = false;
                    // Each '?' contributes a space to the blank pattern, keeping its width.
                    if (blankNumerator)
                        blankSB.Append(' ');
                    // lastDigit now holds the 1-based position of this '?' in the rebuilt pattern.
                    lastDigit = resultSB.Length;
                    startIndex++;
                    break;

                case '[':
                    startIndex = ConverterOptions.ReadBracket(value, startIndex, endIndex, resultSB, false);
                    break;

                case '*':
                case '_':
                    isSimple = false;
                    resultSB.Append(ch);
                    if (blankNumerator)
                    {
                        blankIsSimple = false;
                        blankSB.Append(ch);
                    }
                    startIndex++;
                    if (startIndex < endIndex)
                    {
                        resultSB.Append(value[startIndex]);
                        if (blankNumerator)
                            blankSB.Append(value[startIndex]);
                        startIndex++;
                    }
                    break;

                default:
                    // A literal in a blankable numerator is mirrored into blankSB as '_' padding
                    // by AppendBlank, and then CopyLiteral advances past it.
                    if (blankNumerator)
                    {
                        blankIsSimple = false;
                        AppendBlank(value, startIndex, endIndex, blankSB);
                    }
                    startIndex = CopyLiteral(value, startIndex, endIndex, resultSB);
                    break;
            }
        }

        // With no '0', the last placeholder becomes mandatory: "?#" leaves lastDigit at -3 and
        // becomes "?0", "#?" leaves 1 and becomes "0", and "##" leaves -2, so "0" is inserted at
        // index 0.
        if (!hasZero)
        {
            if (lastDigit > 0)
                resultSB[lastDigit - 1] = '0';
            else if (lastDigit < -1)
                resultSB.Insert(-lastDigit - 2, '0');
        }

        if (isSimple)
        {
            numeratorPart = new ScientificNumberWriter(ConverterOptions, resultSB.ToString());
        }
        else
        {
            FormatParser numeratorParser = new FormatParser(ConverterOptions, resultSB.ToString());
            AddTokens(numeratorParser.GetPositions(), positionList);
            numeratorPart = numeratorParser;
        }

        if (blankNumerator)
            blankSB.Append("");
        #endregion

        #region Denominator
        isSimple = true;
        hasZero = false;
        resultSB.Length = 0;
        lastDigit = -1;
        denominator = 0;
        denominatorDigits = 0;
        // Skips the character on which the numerator loop stopped, normally the slash.
        startIndex++;

        while (startIndex < endIndex)
        {
            ch = value[startIndex];
            switch (ch)
            {
                case '#':
                    // Placeholders after a gap in the denominator are dropped; only the first
                    // contiguous group, fixed digits included, counts toward denominatorDigits.
                    if (lastDigit > -1 && lastDigit < startIndex)
                    {
                        resultSB.Append("");
                    }
                    else
                    {
                        resultSB.Append(hasZero ? '0' : '#');
                        denominatorDigits++;
                        lastDigit = startIndex + 1;
                    }
                    startIndex++;
                    break;

                case '0':
                    if (lastDigit > -1 && lastDigit < startIndex)
                    {
                        resultSB.Append("");
                    }
                    else
                    {
                        hasZero = true;
                        resultSB.Append('0');
                        denominatorDigits++;
                        // A '0' after fixed digits scales the fixed denominator, so "/100" goes 1,
                        // then 10, then 100.
                        if (denominator > 0)
                            denominator *= 10;
                        lastDigit = startIndex + 1;
                    }
                    if (blankFraction)
                    {
                        blankIsSimple = false;
                        blankSB.Append("");
                    }
                    startIndex++;
                    break;

                case '?':
                    if (lastDigit > -1 && lastDigit < startIndex)
                    {
                        resultSB.Append("");
                    }
                    else
                    {
                        resultSB.Append('?');
                        denominatorDigits++;
                        isSimple = false;
                        if (blankFraction)
                            blankSB.Append(' ');
                        lastDigit = startIndex + 1;
                    }
                    startIndex++;
                    break;

                case '[':
                    startIndex = ConverterOptions.ReadBracket(value, startIndex, endIndex, resultSB, false);
                    break;

                case '*':
                case '_':
                    isSimple = false;
                    resultSB.Append(ch);
                    if (blankFraction)
                    {
                        blankIsSimple = false;
                        blankSB.Append(ch);
                    }
                    startIndex++;
                    if (startIndex < endIndex)
                    {
                        resultSB.Append(value[startIndex]);
                        if (blankFraction)
                            blankSB.Append(value[startIndex]);
                        startIndex++;
                    }
                    break;

                default:
                    // Digits 1 to 9 at the start or directly after the group build a fixed
                    // denominator; "/16" gives 1 and then 16.
                    if ((lastDigit < 0 || lastDigit == startIndex) && ch > '0' && ch <= '9')
                    {
                        if (denominator > 0)
                            denominator = denominator * 10 + (ch - '0');
                        else
                            denominator = ch - '0';
                        resultSB.Append(ch);
                        lastDigit = startIndex + 1;
                        startIndex++;
                    }
                    else
                    {
                        // Literals after the denominator digits become '_' padding in the blank
                        // pattern.
                        if (blankFraction && lastDigit > -1)
                        {
                            blankIsSimple = false;
                            AppendBlank(value, startIndex, endIndex, blankSB);
                        }
                        startIndex = CopyLiteral(value, startIndex, endIndex, resultSB);
                    }
                    break;
            }
        }

        // A fixed denominator is written by NumberFormatter; otherwise CreateSection chooses the
        // simple writer or a ChildFormat and empties resultSB.
        if (denominator != 0)
            denominatorPart = new NumberFormatter(ConverterOptions, resultSB.ToString());
        else
            denominatorPart = CreateSection(isSimple, resultSB, positionList);

        // From here denominator is positive for a fixed value, or minus the placeholder count;
        // "??" stores -2, which FindDenominator turns into a limit of 100.
        if (denominator == 0)
            denominator = -denominatorDigits;
        #endregion

        if (positionList.Count > 0)
        {
            positions = new int[positionList.Count];
            for (int i = 0; i < positions.Length; i++)
            {
                positions[i] = (int)positionList[i];
            }
        }

        // integerOnlyPart prints values whose fraction rounds away: the blank pattern when the
        // fraction is blankable, otherwise the integer pattern, and it stays unset when neither
        // exists.
        if (blankFraction)
        {
            if (blankIsSimple)
            {
                integerOnlyPart = new ScientificNumberWriter(ConverterOptions, blankSB.ToString());
            }
            else
            {
                FormatParser blankParser = new FormatParser(ConverterOptions, blankSB.ToString());
                integerOnlyPositions = blankParser.GetPositions();
                integerOnlyPart = blankParser;
            }
        }
        else if (integerPart != null)
        {
            integerOnlyPart = integerPart;
        }
    }

    /// <summary>
    /// Writes '_' plus each character of the literal at startIndex into sb, so the literal turns
    /// into space as wide as itself; a quoted literal stops at its closing quote, and an escape
    /// contributes only the escaped character.
    /// </summary>
    private void AppendBlank(char[] value, int startIndex, int endIndex, StringBuilder sb)
    {
        char ch = value[startIndex];

        if (ch == '"')
        {
            startIndex++;
            while (startIndex < endIndex)
            {
                if (value[startIndex] == '"')
                    return;

                sb.Append('_');
                sb.Append(value[startIndex]);
                startIndex++;
            }
            return;
        }

        if (ch == '\\')
        {
            sb.Append('_');
            startIndex++;
            if (startIndex < endIndex)
                sb.Append(value[startIndex]);
            return;
        }

        sb.Append('_');
        sb.Append(value[startIndex]);
    }

    /// <summary>
    /// Builds the denominator section from the pattern in value, adds a ChildFormat's positions to
    /// positionList, and empties the builder for reuse.
    /// </summary>
    private FormatSection CreateSection(bool isSimple, StringBuilder value, ArrayList positionList)
    {
        FormatSection f = null;
        if (isSimple)
        {
            f = new ScientificNumberWriter(ConverterOptions, value.ToString());
        }
        else
        {
            ChildFormat t = new ChildFormat(ConverterOptions, value.ToString());
            this.AddTokens(t.GetPositions(), positionList);
            f = t;
        }
        value.Length = 0;
        return f;
    }

    /// <summary>
    /// Appends each token to positionList; a null array adds nothing.
    /// </summary>
    private void AddTokens(int[] tokens, ArrayList positionList)
    {
        if (tokens != null)
        {
            for (int i = 0; i < tokens.Length; i++)
            {
                positionList.Add(tokens[i]);
            }
        }
    }

    /// <summary>
    /// Rounds the magnitude half up to the nearest multiple of 1/t and restores the sign; for
    /// example 0.33 with denominator 4 gives floor(1.82) / 4 = 0.25. Zero returns at once.
    /// </summary>
    protected override double Round(double number)
    {
        if (number == 0d)
            return 0d;

        bool neg = number < 0d;
        int t;

        if (neg)
            number = -number;

        if (this.denominator <= 0)
            t = FindDenominator(number - Math.Floor(number));
        else
            t = this.denominator;

        number = Math.Floor(number * t + 0.5) / t;
        if (neg)
            return -number;

        return number;
    }

    internal override void Format(CellWriter writer, double value, ConversionResult result)
    {
        StringBuilder sb = new StringBuilder();

        bool neg = value < 0d;
        double whole;
        double numerator = 0d;
        int denominatorValue;
        int rounded;
        int len;

        if (neg)
            value = -value;

        // With an integer section, value becomes the fractional part, and an exact integer skips
        // the fraction entirely.
        whole = Math.Floor(value);

        if (this.integerPart != null)
        {
            value -= whole;
            if (value == 0d)
            {
                WriteInteger(writer, neg ? -whole : whole, result, sb);
                return;
            }
        }

        if (this.denominator > 0)
        {
            numerator = value * this.denominator;
            // Numerators that would round to 32768 or more produce the writer's overflow text;
            // without an integer section value is the whole magnitude, so 5000 in eighths gives
            // 40000 and overflows.
            if (numerator >= 32767.5)
            {
                result.Add(writer.GetOverflowText());
                return;
            }

            if (this.integerPart != null)
            {
                // A fraction that rounds to 0/d or d/d is folded into the whole part; 2.97 in
                // eighths gives 7.76, which rounds to 8, so only 3 is printed.
                rounded = (int)(numerator + 0.5);
                if (rounded == 0)
                {
                    WriteInteger(writer, neg ? -whole : whole, result, sb);
                    return;
                }
                if (rounded == this.denominator)
                {
                    WriteInteger(writer, neg ? -whole - 1d : whole + 1d, result, sb);
                    return;
                }
            }

            denominatorValue = this.denominator;
        }
        else
        {
            if (value == 0d)
            {
                numerator = 0d;
                denominatorValue = 1;
            }
            else
            {
                // Both branches pass the fractional part, since value was already reduced when an
                // integer section exists; the numerator, however, uses the full magnitude when
                // there is none, giving an improper fraction.
                denominatorValue = FindDenominator(this.integerPart != null ? value : value - whole);
                numerator = value * denominatorValue;
            }

            rounded = (int)(numerator + 0.5);
            if (rounded == 0)
            {
                if (this.integerPart != null)
                {
                    WriteInteger(writer, neg ? -whole : whole, result, sb);
                    return;
                }
                // Without an integer section a zero numerator is printed over 1.
                denominatorValue = 1;
            }
            else if (rounded == denominatorValue)
            {
                if (this.integerPart != null)
                {
                    WriteInteger(writer, neg ? -whole - 1d : whole + 1d, result, sb);
                    return;
                }
                // Without an integer section a full fraction becomes 1/1; for 1.0,
                // FindDenominator(0) returns 2, the numerator 2 rounds to 2, so 1/1 is written.
                numerator = 1d;
                denominatorValue = 1;
            }
        }

        len = 0;
        // The section's positions are added before the text they describe.
        if (this.positions != null)
            result.Add(this.positions);

        if (this.integerPart != null)
        {
            // The sign goes before the whole part and is then cleared so the numerator prints
            // unsigned; without a whole part the numerator carries the sign instead.
            if (neg)
                sb.Append('-');
            len = AppendResult(result,
                ((CharComparer)this.integerPart).FormatValue(writer, TypeCode.Double, whole), sb, 0);
            neg = false;
        }

        len = AppendResult(result,
            ((CharComparer)this.numeratorPart).FormatValue(writer, TypeCode.Double, neg ? -numerator : numerator), sb, len);
        sb.Append('/');

        // The denominator is formatted as an Int32.
        if (this.denominatorPart != null)
            len = AppendResult(result,
                this.denominatorPart.FormatValue(writer, TypeCode.Int32, denominatorValue), sb, len);

        result.Add(ValueKind.Text, sb.ToString().ToCharArray());
    }

    /// <summary>
    /// Prints only the whole part through integerOnlyPart, together with its positions, for
    /// fractions that rounded to 0 or to a full unit.
    /// </summary>
    private void WriteInteger(CellWriter writer, double value, ConversionResult result, StringBuilder sb)
    {
        result.Add(this.integerOnlyPositions);
        this.AppendResult(result,
            ((CharComparer)this.integerOnlyPart).FormatValue(writer, TypeCode.Double, value), sb, 0);
        result.Add(ValueKind.Text, sb.ToString().ToCharArray());
    }

    /// <summary>
    /// Tries every denominator from 2 up to one below 10^digits and keeps the first whose multiple
    /// of value lies closest to an integer; 0.333 with a limit of 10 picks 3, at distance 0.001,
    /// over 6 and 9, at 0.002 and 0.003.
    /// </summary>
    private int FindDenominator(double value)
    {
        int maxDenominator = (int)Math.Pow(10d, -this.denominator);
        int bestDenominator = 2;
        double bestDelta = 1d;
        int denominator = 2;

        double number;

        while (denominator < maxDenominator)
        {
            number = value * denominator;
            number -= Math.Floor(number);

            if (number >= 0.5)
                number = 1d - number;

            if (number < bestDelta)
            {
                bestDelta = number;
                bestDenominator = denominator;
            }

            denominator++;
        }

        return bestDenominator;
    }

    /// <summary>
    /// Visits the numerator section and then the denominator section; the integer section is not
    /// visited.
    /// </summary>
    public override void Accept(FormatVisitor visitor)
    {
        this.numeratorPart.AcceptVisitor(visitor);
        this.denominatorPart.AcceptVisitor(visitor);
    }
}
