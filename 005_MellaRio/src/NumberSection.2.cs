/*
 * Parses a fraction-style number format into separate integer, numerator and denominator
 * formatters, and formats doubles as an optional whole part followed by "numerator/denominator".
 * Parse works in four steps over the literal-normalized pattern. Step 1 locates the end of the
 * integer group and the slash, and Steps 2 to 4 build the integer, numerator and denominator
 * patterns, each handed to ScientificFormatter, NumberFormatParser, ConditionSection or Formatter.
 * Parse leaves state that ModifyDoubleBeforeFormat and FormatDouble read later: FixedDenominator,
 * Values collected from the sub-parsers, and WholeFormatter, which is used when the fraction
 * rounds away. When '?' padding is present, a parallel padding pattern is built in which spaces
 * and '_' pairs stand in for fraction characters, and it becomes WholeFormatter.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class NumberSection : Comparable {

    /// <summary>
    /// Key passed to RecordTableEnumerator.Decode wherever a padding or gap placeholder is emitted.
    /// </summary>
    private const int LiteralKey = 4;

    internal NumberSection(FormatContext fmtInfo, string text)
        : base(fmtInfo, text) {
    }

    /// <summary>
    /// Returns the values collected from the integer, numerator and denominator sub-parsers; stays
    /// null when none of them produced any.
    /// </summary>
    internal override int[] GetValues() {
        return Values;
    }


    #region Some constructor utilities

    /// <summary>
    /// Parse replaces literals first and then rescans the result, so every later index refers to
    /// the normalized array, not the caller's.
    /// </summary>
    protected override void Parse(char[] cs, int start, int end) {

        StringBuilder builder = new StringBuilder(end - start);

        ReplaceAllLiterals(cs, start, end, builder);

        // From here on, start, end and positions index the normalized copy, and builder is cleared
        // for reuse by each step.
        cs = builder.ToString().ToCharArray();
        start = 0;
        end = cs.Length;
        builder.Length = 0;

        // integerEnd marks where the integer digit group ends and stays -1 when there is no
        // integer part. lastDigit is the index just past the latest placeholder, so "lastDigit <
        // currentPosition" means a gap separates two digit groups.
        int integerEnd = -1;
        int slashIndex = -1;
        int lastDigit = -1;
        bool questionMarks = false;
        bool padded = false;
        bool onlyQuestionMarks = false;

        char c;

        #region Step 1. Locating the integer part and the fraction sign

        int currentPosition = start;
        while (currentPosition < end) {
            c = cs[currentPosition];
            if (c == '#' || c == '0') {
                // A placeholder after a gap starts a new group, so the group before it becomes the
                // integer part; questionMarks then tracks only the new group. For "# ?/?",
                // integerEnd becomes 1.
                if (lastDigit > 0 && lastDigit < currentPosition) {
                    integerEnd = lastDigit;
                    questionMarks = false;
                }
                currentPosition++;
                lastDigit = currentPosition;
            }
            else if (c == '/') {
                slashIndex = currentPosition;
                // A slash without an earlier integer group means the pattern is
                // numerator/denominator only, so no padding is possible and scanning stops.
                if (integerEnd < 0) {
                    questionMarks = false;
                    currentPosition = end;
                }
                else if (questionMarks) {
                    padded = true;
                    currentPosition = end;
                }
                else {
                    currentPosition++;
                    lastDigit = -1;
                    onlyQuestionMarks = true;
                    // Scans the denominator. onlyQuestionMarks survives only if '?' comes before
                    // any '#' or '0', and in that case the numerator is also treated as padded.
                    while (currentPosition < end) {
                        c = cs[currentPosition];
                        if (c == '#' || c == '0') {
                            currentPosition++;
                            lastDigit = currentPosition;
                            if (!padded) {
                                onlyQuestionMarks = false;
                            }
                        }
                        else if (c == '?') {
                            padded = true;
                            currentPosition++;
                            lastDigit = currentPosition;
                        }
                        else if (lastDigit <= -1) {
                            currentPosition = CharScanner.SkipToken(cs, currentPosition, end);
                        }
                        else if (c > '0' && c <= '9') {
                            currentPosition++;
                            lastDigit = currentPosition;
                        }
                        else {
                            currentPosition = end;
                        }
                    }
                    if (padded && onlyQuestionMarks) {
                        questionMarks = true;
                    }
                }
            }
            else if (c == '?') {
                if (lastDigit > 0 && lastDigit < currentPosition) {
                    integerEnd = lastDigit;
                }
                questionMarks = true;
                currentPosition++;
                lastDigit = currentPosition;
            }
            else {
                currentPosition = CharScanner.SkipToken(cs, currentPosition, end);
            }
        }
        #endregion

        bool isSimple = true;
        bool hasZero = false;
        StringBuilder paddingBuilder = null;
        bool paddingSimple = true;
        ArrayList array = new ArrayList();
        int denominatorDigits = 0;
        lastDigit = -1;
        currentPosition = 0;

        #region Step 2. The integer part

        // Step 2 copies the integer group. Once a '0' has been seen, later '#' are written as '0',
        // and any gap between placeholders makes the pattern non-simple.
        if (integerEnd > -1) {
            builder.Length = 0;
            while (currentPosition < integerEnd) {
                c = cs[currentPosition];
                switch (c) {
                    case '#':
                        if (lastDigit > -1 && lastDigit < currentPosition) {
                            isSimple = false;
                        }
                        builder.Append(hasZero ? '0' : '#');
                        lastDigit = currentPosition + 1;
                        currentPosition++;
                        break;
                    case '0':
                        if (lastDigit > -1 && lastDigit < currentPosition) {
                            isSimple = false;
                        }
                        hasZero = true;
                        builder.Append('0');
                        lastDigit = currentPosition + 1;
                        currentPosition++;
                        break;
                    case '?':
                        builder.Append('?');
                        isSimple = false;
                        lastDigit = currentPosition + 1;
                        currentPosition++;
                        break;
                    case '[':
                        currentPosition = fmtInfo.ParseColorSpec(cs, currentPosition, end, builder, false);
                        break;
                    // '_' and '*' take the following character with them, so the pair is copied
                    // together and the pair's second character is never read as a placeholder.
                    case '*':
                    case '_':
                        isSimple = false;
                        builder.Append(cs[currentPosition]);
                        currentPosition++;
                        if (currentPosition < end) {
                            builder.Append(cs[currentPosition]);
                            currentPosition++;
                        }
                        break;
                    default:
                        currentPosition = AppendLiteral(cs, currentPosition, end, builder);
                        break;
                }
            }

            // The padding pattern begins with the integer pattern and a space, and its last
            // integer placeholder is forced to '0' when none was given.
            if (padded) {
                paddingBuilder = new StringBuilder(cs.Length);
                paddingBuilder.Append(builder.ToString());
                if (!hasZero) {
                    paddingBuilder[integerEnd - 1] = '0';
                }
                paddingBuilder.Append(' ');
                paddingSimple = isSimple;
            }
            else if (!hasZero) {
                builder[integerEnd - 1] = '0';
            }

            // Non-simple patterns need the full NumberFormatParser, whose values are collected for
            // Values and kept as WholeValues.
            if (!isSimple) {
                NumberFormatParser integerParser = new NumberFormatParser(fmtInfo, builder.ToString());
                AmendAstArray(integerParser.GetValues(), array);
                IntegerPart = integerParser;
                WholeValues = integerParser.GetValues();
            }
            else {
                IntegerPart = new ScientificFormatter(fmtInfo, builder.ToString());
            }
        }

        isSimple = true;
        hasZero = false;
        builder.Length = 0;
        lastDigit = -1;
        #endregion

        #region Step 3. The numerator

        // Step 3 builds the numerator from the end of the integer part up to the slash. While
        // questionMarks is set, each character is mirrored into paddingBuilder: '?' as a space,
        // '_'/'*' pairs as copied, and literals through AppendPadding.
        while (currentPosition < slashIndex) {
            c = cs[currentPosition];
            switch (c) {
                case '?':
                    builder.Append('?');
                    isSimple = false;
                    if (questionMarks) {
                        paddingBuilder.Append(' ');
                    }
                    lastDigit = builder.Length;
                    currentPosition++;
                    break;
                case '[':
                    currentPosition = fmtInfo.ParseColorSpec(cs, currentPosition, end, builder, false);
                    break;
                case '_':
                case '*':
                    isSimple = false;
                    builder.Append(cs[currentPosition]);
                    if (questionMarks) {
                        paddingSimple = false;
                        paddingBuilder.Append(cs[currentPosition]);
                    }
                    currentPosition++;
                    if (currentPosition < end) {
                        builder.Append(cs[currentPosition]);
                        if (questionMarks) {
                            paddingBuilder.Append(cs[currentPosition]);
                        }
                        currentPosition++;
                    }
                    break;
                // A leading '#' is not written. Its insertion point is stored as -(builder.Length
                // + 2) so it can be told apart from a '?' position, and a later '0' turns
                // following '#' into '0'.
                case '#':
                    if (hasZero) {
                        builder.Append('0');
                    }
                    else {
                        lastDigit = -builder.Length - 2;
                    }
                    currentPosition++;
                    break;
                case '0':
                    hasZero = true;
                    builder.Append('0');
                    if (questionMarks) {
                        paddingSimple = false;
                        paddingBuilder.Append(RecordTableEnumerator.Decode("", LiteralKey));
                    }
                    currentPosition++;
                    break;
                default:
                    if (questionMarks) {
                        paddingSimple = false;
                        AppendPadding(cs, currentPosition, end, paddingBuilder);
                    }
                    currentPosition = AppendLiteral(cs, currentPosition, end, builder);
                    break;
            }
        }

        // Guarantees one '0' placeholder in the numerator. For "??", lastDigit is 2 and the last
        // '?' becomes '0'. For "#", lastDigit is -2 and a '0' is inserted at index 0.
        if (!hasZero) {
            if (lastDigit > 0) {
                builder[lastDigit - 1] = '0';
            }
            else if (lastDigit < -1) {
                builder.Insert(-lastDigit - 2, '0');
            }
        }

        if (!isSimple) {
            NumberFormatParser numeratorParser = new NumberFormatParser(fmtInfo, builder.ToString());
            AmendAstArray(numeratorParser.GetValues(), array);
            Numerator = numeratorParser;
        }
        else {
            Numerator = new ScientificFormatter(fmtInfo, builder.ToString());
        }

        if (questionMarks) {
            paddingBuilder.Append(RecordTableEnumerator.Decode("", LiteralKey));
        }

        isSimple = true;
        hasZero = false;
        builder.Length = 0;
        lastDigit = -1;
        FixedDenominator = 0;
        denominatorDigits = 0;
        // Moves past the slash so that Step 4 starts on the denominator.
        currentPosition++;
        #endregion

        #region Step 4. The denominator

        // Step 4 builds the denominator. A placeholder after a gap following the first digit group
        // is written as the decoded placeholder instead of counting as a digit. denominatorDigits
        // counts the real placeholders.
        while (currentPosition < end) {
            c = cs[currentPosition];
            switch (c) {
                case '?':
                    if (lastDigit > -1 && lastDigit < currentPosition) {
                        builder.Append(RecordTableEnumerator.Decode("", LiteralKey));
                    }
                    else {
                        builder.Append('?');
                        denominatorDigits++;
                        isSimple = false;
                        if (padded) {
                            paddingBuilder.Append(' ');
                        }
                        lastDigit = currentPosition + 1;
                    }
                    currentPosition++;
                    break;
                case '[':
                    currentPosition = fmtInfo.ParseColorSpec(cs, currentPosition, end, builder, false);
                    break;
                case '_':
                case '*':
                    isSimple = false;
                    builder.Append(cs[currentPosition]);
                    if (padded) {
                        paddingSimple = false;
                        paddingBuilder.Append(cs[currentPosition]);
                    }
                    currentPosition++;
                    if (currentPosition < end) {
                        builder.Append(cs[currentPosition]);
                        if (padded) {
                            paddingBuilder.Append(cs[currentPosition]);
                        }
                        currentPosition++;
                    }
                    break;
                case '#':
                    if (lastDigit > -1 && lastDigit < currentPosition) {
                        builder.Append(RecordTableEnumerator.Decode("", LiteralKey));
                    }
                    else {
                        builder.Append(hasZero ? '0' : '#');
                        denominatorDigits++;
                        lastDigit = currentPosition + 1;
                    }
                    currentPosition++;
                    break;
                case '0':
                    if (lastDigit > -1 && lastDigit < currentPosition) {
                        builder.Append(RecordTableEnumerator.Decode("", LiteralKey));
                    }
                    else {
                        hasZero = true;
                        builder.Append('0');
                        denominatorDigits++;
                        // A '0' after a literal leading digit extends the fixed denominator: for
                        // "/10", '1' gives 1 and '0' gives 10.
                        if (FixedDenominator > 0) {
                            FixedDenominator *= 10;
                        }
                        lastDigit = currentPosition + 1;
                    }
                    if (padded) {
                        paddingSimple = false;
                        paddingBuilder.Append(RecordTableEnumerator.Decode("", LiteralKey));
                    }
                    currentPosition++;
                    break;
                default:
                    // Digits 1-9 at the start or directly after the previous digit build the
                    // literal denominator. For "/16", '1' gives 1 and '6' gives 16.
                    if ((lastDigit < 0 || lastDigit == currentPosition) && c > '0' && c <= '9') {
                        if (FixedDenominator > 0) {
                            FixedDenominator = FixedDenominator * 10 + (c - '0');
                        }
                        else {
                            FixedDenominator = c - '0';
                        }
                        builder.Append(c);
                        lastDigit = currentPosition + 1;
                        currentPosition++;
                    }
                    else {
                        if (padded && lastDigit > -1) {
                            paddingSimple = false;
                            AppendPadding(cs, currentPosition, end, paddingBuilder);
                        }
                        currentPosition = AppendLiteral(cs, currentPosition, end, builder);
                    }
                    break;
            }
        }

        // A literal denominator is printed by a plain Formatter. Otherwise CreateAST picks the
        // formatter by whether the denominator pattern stayed simple.
        if (FixedDenominator != 0) {
            Denominator = new Formatter(fmtInfo, builder.ToString());
        }
        else {
            Denominator = CreateAST(isSimple, builder, array);
        }

        // A non-positive FixedDenominator means "choose the denominator", with its negation giving
        // the allowed digit count: "?/??" stores -2.
        if (FixedDenominator == 0) {
            FixedDenominator = -denominatorDigits;
        }
        #endregion

        if (array.Count > 0) {
            Values = new int[array.Count];
            for (int i = 0; i < Values.Length; i++) {
                Values[i] = (int)array[i];
            }
        }

        // In padded patterns the padding formatter replaces the plain integer formatter for whole
        // numbers, and its values overwrite WholeValues.
        if (padded) {
            if (!paddingSimple) {
                NumberFormatParser paddingParser = new NumberFormatParser(fmtInfo, paddingBuilder.ToString());
                WholeValues = paddingParser.GetValues();
                WholeFormatter = paddingParser;
                return;
            }
            WholeFormatter = new ScientificFormatter(fmtInfo, paddingBuilder.ToString());
            return;
        }

        if (IntegerPart != null) {
            WholeFormatter = IntegerPart;
        }
    }

    /// <summary>
    /// Copies a literal into the padding pattern as '_' pairs, the same two-character form the
    /// parse steps keep together. Quoted text gives one pair per character up to the closing quote,
    /// an escape gives '_' plus the escaped character, and anything else gives '_' plus itself.
    /// </summary>
    private void AppendPadding(char[] cs, int start, int end, StringBuilder builder) {

        char c = cs[start];

        if (c == '"') {
            start++;
            while (start < end) {
                if (cs[start] == '"') {
                    return;
                }
                builder.Append('_');
                builder.Append(cs[start]);
                start++;
            }
            return;
        }

        if (c == '\\') {
            builder.Append('_');
            start++;
            if (start < end) {
                builder.Append(cs[start]);
            }
            return;
        }

        builder.Append('_');
        builder.Append(cs[start]);
    }

    /// <summary>
    /// A non-simple pattern goes to ConditionSection, whose values are added to array. A simple one
    /// goes to ScientificFormatter. builder is cleared before returning.
    /// </summary>
    private Comparable CreateAST(bool decimalComma, StringBuilder builder, ArrayList array) {  
        
        Comparable result;
  
        if (!decimalComma) {
            ConditionSection astToken= new ConditionSection(fmtInfo, builder.ToString());
            AmendAstArray( astToken.GetValues(), array);
            result = astToken;
        }
        else {
            result = new ScientificFormatter(fmtInfo, builder.ToString());
        }

        builder.Length = 0;
        return result;
        
    }

    /// <summary>
    /// Appends each value in order and ignores a null array, so sub-parsers without values add
    /// nothing.
    /// </summary>
    private void AmendAstArray (int[] ast, ArrayList array){

        if( ast == null ){ return; }

        for ( int i = 0; i < ast.Length; i++) {
            array.Add(ast[i]);
        }
        
    }
    #endregion

    #region Format Double

    /// <summary>
    /// Rounds the magnitude to the nearest multiple of 1/d and keeps the sign. With
    /// FixedDenominator 4, 2.3 becomes floor(9.2 + 0.5) / 4 = 2.25.
    /// </summary>
    protected override double ModifyDoubleBeforeFormat(double value) {

        if (value == 0) return 0;

        bool negative = value < 0;
        if (negative) value = -value;

        int d;
        if (FixedDenominator <= 0) {
            // Without a literal denominator, d is the best-fitting denominator for the fractional
            // part within the allowed digit count.
            d = FindTenAndUpdateValue(value - Math.Floor(value));
        }
        else {
            d = FixedDenominator;
        }
        value = Math.Floor(value * d + 0.5) / d;

        return negative ? -value : value;

    }

    #endregion

    #region Fraction related methods

    /// <summary>
    /// The sign is removed first and re-applied once, either on the integer text or on the
    /// numerator, so the fraction never carries a second sign.
    /// </summary>
    internal override void FormatDouble(FormatContext2 ci, double value, FormatResult cw) {

        double intPart;
        double fractionDouble;

        int tens;
        int allDigits;
        int trailing;
        StringBuilder tempIntegerPartBuilder = new StringBuilder();

        bool negative = value < 0;
        if (negative) value = -value;


        intPart = Math.Floor(value);

        // With an integer part, only the fraction remains in value. An exact whole number is
        // formatted by FormatWholeNumber without any fraction.
        if (IntegerPart != null) {
            value -= intPart;
            if (value == 0) {
                FormatWholeNumber(ci, negative ? -intPart : intPart, cw, tempIntegerPartBuilder);
                return;
            }
        }

        // Without an integer part, value still holds the whole number, so the numerator becomes
        // value × denominator, giving an improper fraction.
        if (FixedDenominator > 0) {
            fractionDouble = value * FixedDenominator;
            // Numerators that would round to 32768 or more produce the context's overflow text
            // instead of a fraction.
            if (fractionDouble >= 32767.5) {
                cw.Write(ci.GetOverflowText());
                return;
            }
            if (IntegerPart != null) {
                // The rounded numerator decides whether the fraction vanishes or reaches 1. With
                // /4, 2.99 gives 3.96, m becomes 4 and "3" is written as a whole number.
                int m = (int)(fractionDouble + 0.5);
                if (m == 0) {
                    FormatWholeNumber(ci, negative ? -intPart : intPart, cw, tempIntegerPartBuilder);
                    return;
                }
                if (m == FixedDenominator) {
                    FormatWholeNumber(ci, negative ? -intPart - 1 : intPart + 1, cw, tempIntegerPartBuilder);
                    return;
                }
            }
            tens = FixedDenominator;
        }
        else {
            if (value == 0) {
                fractionDouble = 0;
                tens = 1;
            }
            else {
                // tens is the chosen denominator. Without an integer part, only the fractional
                // part is used to choose it, but the whole value is still scaled.
                tens = FindTenAndUpdateValue(IntegerPart != null ? value : value - intPart);
                fractionDouble = value * tens;
            }

            allDigits = (int)(fractionDouble + 0.5);

            // A fraction rounding to zero becomes a whole number when an integer part exists;
            // otherwise it is printed over 1.
            if (allDigits == 0) {
                if (IntegerPart != null) {
                    FormatWholeNumber(ci, negative ? -intPart : intPart, cw, tempIntegerPartBuilder);
                    return;
                }
                tens = 1;
            }
            else if (allDigits == tens) {
                if (IntegerPart != null) {
                    FormatWholeNumber(ci, negative ? -intPart - 1 : intPart + 1, cw, tempIntegerPartBuilder);
                    return;
                }
                fractionDouble = 1;
                tens = 1;
            }
        }

        trailing = 0;

        if (Values != null) {
            cw.Write(Values);
        }

        if (IntegerPart != null) {
            if (negative) {
                tempIntegerPartBuilder.Append('-');
            }
            // FormatRemainder collects the text into tempIntegerPartBuilder and returns a count
            // that is threaded through the numerator and denominator calls.
            trailing = FormatRemainder(cw, ((CharScanner)IntegerPart).Format(ci, TypeCode.Double, intPart), tempIntegerPartBuilder, 0);
            negative = false;
        }

        trailing = FormatRemainder(cw, ((CharScanner)Numerator).Format(ci, TypeCode.Double, negative ? -fractionDouble : fractionDouble), tempIntegerPartBuilder, trailing);
        tempIntegerPartBuilder.Append('/');

        if (Denominator != null) {
            trailing = FormatRemainder(cw, Denominator.Format(ci, TypeCode.Int32, tens), tempIntegerPartBuilder, trailing);
        }

        // The integer, numerator, slash and denominator are written as a single text run after any
        // Values.
        cw.Write(ValueKind3.Text, tempIntegerPartBuilder.ToString().ToCharArray());

    }

    /// <summary>
    /// Writes whole numbers through WholeFormatter, which is the padding pattern when padding
    /// exists and otherwise the integer formatter.
    /// </summary>
    private void FormatWholeNumber(FormatContext2 ci, double integer, FormatResult cw, StringBuilder tempIntegerPartBuilder) {

        cw.Write(WholeValues);
        FormatRemainder(cw, ((CharScanner)WholeFormatter).Format(ci, TypeCode.Double, integer), tempIntegerPartBuilder, 0);
        cw.Write(ValueKind3.Text, tempIntegerPartBuilder.ToString().ToCharArray());

    }

    /// <summary>
    /// Returns the d in [2, 10^digits) for which value × d is closest to an integer, keeping the
    /// first d on ties. For 0.25 with one digit allowed, d = 4 gives a distance of 0. When the
    /// limit is 2 or less, the loop is skipped and 2 is returned.
    /// </summary>
    private int FindTenAndUpdateValue(double value) {
        int limit = (int)Math.Pow(10, -FixedDenominator);
        int power1 = 2;
        double value1 = 1;

        for (int d = 2; d < limit; d++) {
            double difference = value * d;
            difference -= Math.Floor(difference);
            if (difference >= 0.5) {
                difference = 1 - difference;
            }

            if (difference < value1) {
                value1 = difference;
                power1 = d;
            }
        }

        return power1;
    }
    #endregion

    /// <summary>
    /// Only the numerator and denominator are visited; the integer and padding formatters are not.
    /// </summary>
    public override void Visit(FormatSettings visitor) {
        Numerator.Accept(visitor);
        Denominator.Accept(visitor);
    }
}
