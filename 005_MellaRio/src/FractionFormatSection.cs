/// <summary>
/// Formats a number as an optional whole part followed by a fraction, driven by a number-format
/// section such as "# ?/?" or "0/8". ParseSection splits the preprocessed section text into whole,
/// numerator and denominator patterns and builds a formatter for each. It also builds an extra
/// "padded" whole-only pattern, used when the fraction rounds away, and collects the index arrays
/// that the sub-parsers report. It stores either a fixed denominator or, as a negative number, the
/// count of denominator digit placeholders in fixedDenominator. RoundValue, FormatValue and
/// FindBestDenominator all branch on that field, so ParseSection must have run before any of them.
/// </summary>
internal class FractionFormatSection : FormatSectionBase
{
    internal FractionFormatSection(FormatContext A_0, string A_1) : base(A_0, A_1)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int[] GetIndexArray()
    {
        // Stays null when none of the sub-parsers built during parsing reported any indices.
        return indexArray;
    }

    /// <summary>
    /// Works in two phases. A scan first finds where the whole-number placeholders end and where
    /// the slash is. Three passes then rebuild the whole, numerator and denominator patterns from
    /// those positions.
    /// </summary>
    protected override void ParseSection(char[] A_0, int A_1, int A_2)
    {
        // The same key is passed to every DecodeString call below.
        int stringKey = 15;
        System.Text.StringBuilder buffer = new System.Text.StringBuilder(A_2 - A_1);
        Preprocess(A_0, A_1, A_2, buffer);
        // From here on, positions refer to the preprocessed text, not the caller's array.
        A_0 = buffer.ToString().ToCharArray();
        A_1 = 0;
        A_2 = A_0.Length;
        buffer.Length = 0;
        // Index just past the last placeholder of the whole part; stays -1 when the placeholders
        // form a single group.
        int wholeEnd = -1;
        int slashIndex = -1;
        // Index just past the most recent digit placeholder, so a larger current index reveals a
        // gap between placeholder groups.
        int lastPos = -1;
        bool questionMarks = false;
        bool padFraction = false;
        bool denominatorStartsWithQuestion = false;

        while (A_1 < A_2)
        {
            char ch = A_0[A_1];
            if (ch == '#' || ch == '0')
            {
                // A placeholder after a gap shows that the earlier group was the whole part. For
                // "# ?/?", the '?' at index 2 sees lastPos 1, so wholeEnd becomes 1.
                if (lastPos > 0 && lastPos < A_1)
                {
                    wholeEnd = lastPos;
                    // questionMarks only describes the group currently being scanned, which is now
                    // the numerator.
                    questionMarks = false;
                }
                A_1++;
                lastPos = A_1;
            }
            else if (ch == '?')
            {
                if (lastPos > 0 && lastPos < A_1)
                {
                    wholeEnd = lastPos;
                }
                questionMarks = true;
                A_1++;
                lastPos = A_1;
            }
            else if (ch == '/')
            {
                slashIndex = A_1;
                // With no whole part, the slash ends the scan and no padding is planned.
                if (wholeEnd < 0)
                {
                    questionMarks = false;
                    break;
                }
                // A '?' in the numerator turns on padding, and the denominator is not scanned
                // further.
                if (questionMarks)
                {
                    padFraction = true;
                    break;
                }
                A_1++;
                lastPos = -1;
                // Starts true and is cleared by a '#' or '0' that comes before any '?' in the
                // denominator.
                denominatorStartsWithQuestion = true;
                while (A_1 < A_2)
                {
                    char next = A_0[A_1];
                    if (next == '#' || next == '0')
                    {
                        A_1++;
                        lastPos = A_1;
                        if (!padFraction)
                        {
                            denominatorStartsWithQuestion = false;
                        }
                    }
                    else if (next == '?')
                    {
                        padFraction = true;
                        A_1++;
                        lastPos = A_1;
                    }
                    else if (lastPos <= -1)
                    {
                        A_1 = FormatElement.SkipElement(A_0, A_1, A_2);
                    }
                    else if (next > '0' && next <= '9')
                    {
                        A_1++;
                        lastPos = A_1;
                    }
                    else
                    {
                        // Any other element ends the denominator scan.
                        A_1 = A_2;
                    }
                }
                // A denominator whose first placeholders are '?' also makes the numerator pass add
                // to the padded pattern.
                if (padFraction && denominatorStartsWithQuestion)
                {
                    questionMarks = true;
                }
                break;
            }
            else
            {
                A_1 = FormatElement.SkipElement(A_0, A_1, A_2);
            }
        }

        bool isSimple = true;
        bool hasZero = false;
        System.Text.StringBuilder padded = null;
        bool paddedSimple = true;
        System.Collections.ArrayList indices = new System.Collections.ArrayList();
        lastPos = -1;
        A_1 = 0;

        // The whole pattern is rebuilt from characters 0 to wholeEnd. A_1 ends at wholeEnd, so the
        // numerator pass continues from there.
        if (wholeEnd > -1)
        {
            buffer.Length = 0;
            while (A_1 < wholeEnd)
            {
                char ch = A_0[A_1];
                switch (ch)
                {
                    case '?':
                        buffer.Append('?');
                        isSimple = false;
                        lastPos = A_1 + 1;
                        A_1++;
                        break;
                    case '[':
                        A_1 = FormatHelper.ParseBracket(A_0, A_1, A_2, buffer, false);
                        break;
                    case '_':
                    case '*':
                        isSimple = false;
                        buffer.Append(ch);
                        A_1++;
                        if (A_1 < A_2)
                        {
                            buffer.Append(A_0[A_1]);
                            A_1++;
                        }
                        break;
                    case '#':
                        // A placeholder after a gap means the pattern cannot use the simple
                        // formatter.
                        if (lastPos > -1 && lastPos < A_1)
                        {
                            isSimple = false;
                        }
                        // Once a '0' has appeared, each later '#' becomes '0' as well.
                        buffer.Append(hasZero ? '0' : '#');
                        lastPos = A_1 + 1;
                        A_1++;
                        break;
                    case '0':
                        if (lastPos > -1 && lastPos < A_1)
                        {
                            isSimple = false;
                        }
                        hasZero = true;
                        buffer.Append('0');
                        lastPos = A_1 + 1;
                        A_1++;
                        break;
                    default:
                        A_1 = CopyElement(A_0, A_1, A_2, buffer);
                        break;
                }
            }

            // The padded pattern starts as the whole pattern with a '0' forced at wholeEnd - 1,
            // followed by a space. A zero whole number then still shows a digit when the fraction
            // is dropped.
            if (padFraction)
            {
                padded = new System.Text.StringBuilder(A_0.Length);
                padded.Append(buffer.ToString());
                if (!hasZero)
                {
                    padded[wholeEnd - 1] = '0';
                }
                padded.Append(' ');
                paddedSimple = isSimple;
            }
            else if (!hasZero)
            {
                buffer[wholeEnd - 1] = '0';
            }

            // A simple pattern uses ScientificNumberFormatter. Otherwise a FormatSectionParser is
            // used, and its index array is both collected and kept as wholeIndexArray for
            // whole-only output.
            if (isSimple)
            {
                wholePart = new ScientificNumberFormatter(FormatHelper, buffer.ToString());
            }
            else
            {
                FormatSectionParser wholeParser = new FormatSectionParser(FormatHelper, buffer.ToString());
                AddIndices(wholeParser.GetIndexArray(), indices);
                wholePart = wholeParser;
                wholeIndexArray = wholeParser.GetIndexArray();
            }
        }

        isSimple = true;
        hasZero = false;
        buffer.Length = 0;
        lastPos = -1;

        // The numerator pattern is read from the end of the whole part, or from 0, up to the
        // slash.
        while (A_1 < slashIndex)
        {
            char ch = A_0[A_1];
            switch (ch)
            {
                case '?':
                    buffer.Append('?');
                    isSimple = false;
                    // Each numerator '?' adds a space to the padded pattern, so whole-only output
                    // keeps the width of the fraction.
                    if (questionMarks)
                    {
                        padded.Append(' ');
                    }
                    // A positive lastPos points one past the '?' just appended to the buffer.
                    lastPos = buffer.Length;
                    A_1++;
                    break;
                case '[':
                    A_1 = FormatHelper.ParseBracket(A_0, A_1, A_2, buffer, false);
                    break;
                case '_':
                case '*':
                    isSimple = false;
                    buffer.Append(ch);
                    if (questionMarks)
                    {
                        paddedSimple = false;
                        padded.Append(ch);
                    }
                    A_1++;
                    if (A_1 < A_2)
                    {
                        buffer.Append(A_0[A_1]);
                        if (questionMarks)
                        {
                            padded.Append(A_0[A_1]);
                        }
                        A_1++;
                    }
                    break;
                case '#':
                    if (hasZero)
                    {
                        buffer.Append('0');
                    }
                    else
                    {
                        // A '#' before any '0' is dropped. lastPos stores the buffer length,
                        // encoded as -length - 2, so a '0' can be inserted there later. An empty
                        // buffer gives -2, which maps back to position 0.
                        lastPos = -buffer.Length - 2;
                    }
                    A_1++;
                    break;
                case '0':
                    hasZero = true;
                    buffer.Append('0');
                    if (questionMarks)
                    {
                        paddedSimple = false;
                        padded.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey));
                    }
                    A_1++;
                    break;
                default:
                    if (questionMarks)
                    {
                        paddedSimple = false;
                        AppendPaddedLiteral(A_0, A_1, A_2, padded);
                    }
                    A_1 = CopyElement(A_0, A_1, A_2, buffer);
                    break;
            }
        }

        // A numerator with no '0' gets one digit forced. The last '?' is replaced by '0', or a '0'
        // is inserted where the last dropped '#' stood. For the numerator "#", the empty buffer
        // becomes "0".
        if (!hasZero)
        {
            if (lastPos > 0)
            {
                buffer[lastPos - 1] = '0';
            }
            else if (lastPos < -1)
            {
                buffer.Insert(-lastPos - 2, '0');
            }
        }

        if (isSimple)
        {
            numeratorPart = new ScientificNumberFormatter(FormatHelper, buffer.ToString());
        }
        else
        {
            FormatSectionParser numeratorParser = new FormatSectionParser(FormatHelper, buffer.ToString());
            AddIndices(numeratorParser.GetIndexArray(), indices);
            numeratorPart = numeratorParser;
        }

        if (questionMarks)
        {
            padded.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey));
        }

        // The denominator pass resets its state. digitCount counts the placeholders, and
        // fixedDenominator collects literal digits.
        isSimple = true;
        hasZero = false;
        buffer.Length = 0;
        lastPos = -1;
        fixedDenominator = 0;
        int digitCount = 0;
        // Steps past the slash.
        A_1++;

        while (A_1 < A_2)
        {
            char ch = A_0[A_1];
            switch (ch)
            {
                case '?':
                    // A placeholder after a gap no longer counts as a digit and is replaced by the
                    // decoded string.
                    if (lastPos > -1 && lastPos < A_1)
                    {
                        buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey));
                    }
                    else
                    {
                        buffer.Append('?');
                        digitCount++;
                        isSimple = false;
                        if (padFraction)
                        {
                            padded.Append(' ');
                        }
                        lastPos = A_1 + 1;
                    }
                    A_1++;
                    break;
                case '[':
                    A_1 = FormatHelper.ParseBracket(A_0, A_1, A_2, buffer, false);
                    break;
                case '_':
                case '*':
                    isSimple = false;
                    buffer.Append(ch);
                    if (padFraction)
                    {
                        paddedSimple = false;
                        padded.Append(ch);
                    }
                    A_1++;
                    if (A_1 < A_2)
                    {
                        buffer.Append(A_0[A_1]);
                        if (padFraction)
                        {
                            padded.Append(A_0[A_1]);
                        }
                        A_1++;
                    }
                    break;
                case '#':
                    if (lastPos > -1 && lastPos < A_1)
                    {
                        buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey));
                    }
                    else
                    {
                        buffer.Append(hasZero ? '0' : '#');
                        digitCount++;
                        lastPos = A_1 + 1;
                    }
                    A_1++;
                    break;
                case '0':
                    if (lastPos > -1 && lastPos < A_1)
                    {
                        buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey));
                    }
                    else
                    {
                        hasZero = true;
                        buffer.Append('0');
                        digitCount++;
                        // A '0' after literal digits scales the fixed denominator. For "/10", '1'
                        // gives 1 and the following '0' makes it 10.
                        if (fixedDenominator > 0)
                        {
                            fixedDenominator *= 10;
                        }
                        lastPos = A_1 + 1;
                    }
                    if (padFraction)
                    {
                        paddedSimple = false;
                        padded.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey));
                    }
                    A_1++;
                    break;
                default:
                    // Digits 1-9, at the start or directly after the previous denominator
                    // character, build the fixed denominator. For "/16", they give 1 and then 16.
                    if ((lastPos < 0 || lastPos == A_1) && ch > '0' && ch <= '9')
                    {
                        if (fixedDenominator > 0)
                        {
                            fixedDenominator = fixedDenominator * 10 + (ch - '0');
                        }
                        else
                        {
                            fixedDenominator = ch - '0';
                        }
                        buffer.Append(ch);
                        lastPos = A_1 + 1;
                        A_1++;
                    }
                    else
                    {
                        // Literals after a placeholder are added to the padded pattern as reserved
                        // width.
                        if (padFraction && lastPos > -1)
                        {
                            paddedSimple = false;
                            AppendPaddedLiteral(A_0, A_1, A_2, padded);
                        }
                        A_1 = CopyElement(A_0, A_1, A_2, buffer);
                    }
                    break;
            }
        }

        // A fixed denominator is printed with ValueFormatter. A placeholder-only denominator goes
        // through CreateSection.
        if (fixedDenominator != 0)
        {
            denominatorPart = new ValueFormatter(FormatHelper, buffer.ToString());
        }
        else
        {
            denominatorPart = CreateSection(isSimple, buffer, indices);
        }

        // A negative value records the number of denominator digits. For example, -2 makes
        // FindBestDenominator try denominators below 100.
        if (fixedDenominator == 0)
        {
            fixedDenominator = -digitCount;
        }

        if (indices.Count > 0)
        {
            indexArray = new int[indices.Count];
            for (int y = 0; y < indexArray.Length; y++)
            {
                indexArray[y] = (int)indices[y];
            }
        }

        // With padding, whole-only output uses the padded pattern and its index array. Otherwise
        // it reuses the whole-part formatter.
        if (padFraction)
        {
            if (paddedSimple)
            {
                wholeOnlyPart = new ScientificNumberFormatter(FormatHelper, padded.ToString());
            }
            else
            {
                FormatSectionParser paddedParser = new FormatSectionParser(FormatHelper, padded.ToString());
                wholeIndexArray = paddedParser.GetIndexArray();
                wholeOnlyPart = paddedParser;
            }
        }
        else if (wholePart != null)
        {
            wholeOnlyPart = wholePart;
        }
    }

    /// <summary>
    /// Adds one literal to the padded pattern. Each character is written as '_' plus that
    /// character, the two-character form the '_' cases above treat as a unit. A quoted run adds
    /// each character up to the closing quote, a backslash escape adds the escaped character, and
    /// anything else adds one character. Only the local copy of A_1 moves, so the caller advances
    /// with CopyElement separately.
    /// </summary>
    private void AppendPaddedLiteral(char[] A_0, int A_1, int A_2, System.Text.StringBuilder A_3)
    {
        char ch = A_0[A_1];
        if (ch == '"')
        {
            A_1++;
            while (A_1 < A_2)
            {
                if (A_0[A_1] == '"')
                {
                    A_1++;
                    return;
                }
                A_3.Append('_');
                A_3.Append(A_0[A_1]);
                A_1++;
            }
            return;
        }
        if (ch == '\\')
        {
            A_3.Append('_');
            A_1++;
            if (A_1 < A_2)
            {
                A_3.Append(A_0[A_1]);
                A_1++;
            }
            return;
        }
        A_3.Append('_');
        A_3.Append(A_0[A_1]);
        A_1++;
    }

    /// <summary>
    /// Builds the denominator formatter. A simple pattern uses ScientificNumberFormatter; otherwise
    /// a SectionParser is used and its indices are collected. The buffer is then cleared for reuse.
    /// </summary>
    private FormatSectionBase CreateSection(bool A_0, System.Text.StringBuilder A_1, System.Collections.ArrayList A_2)
    {
        FormatSectionBase result;
        if (A_0)
        {
            result = new ScientificNumberFormatter(FormatHelper, A_1.ToString());
        }
        else
        {
            SectionParser parser = new SectionParser(FormatHelper, A_1.ToString());
            AddIndices(parser.GetIndexArray(), A_2);
            result = parser;
        }
        A_1.Length = 0;
        return result;
    }

    /// <summary>
    /// A null array is ignored; otherwise the values are added in order.
    /// </summary>
    private void AddIndices(int[] A_0, System.Collections.ArrayList A_1)
    {
        if (A_0 == null)
        {
            return;
        }
        for (int a = 0; a < A_0.Length; a++)
        {
            A_1.Add(A_0[a]);
        }
    }

    /// <summary>
    /// Rounds the magnitude to the nearest multiple of 1/denominator and then restores the sign.
    /// With a fixed denominator of 4, 0.3 gives floor(1.2 + 0.5) / 4 = 0.25. With no fixed
    /// denominator, the best denominator is searched for using only the fractional part.
    /// </summary>
    protected override double RoundValue(double A_0)
    {
        if (A_0 == 0.0)
        {
            return 0.0;
        }
        bool negative = A_0 < 0.0;
        if (negative)
        {
            A_0 = -A_0;
        }
        int denominator;
        if (fixedDenominator <= 0)
        {
            denominator = FindBestDenominator(A_0 - System.Math.Floor(A_0));
        }
        else
        {
            denominator = fixedDenominator;
        }
        A_0 = System.Math.Floor(A_0 * denominator + 0.5) / denominator;
        if (negative)
        {
            return -A_0;
        }
        return A_0;
    }

    /// <summary>
    /// Writes the value as optional whole part, numerator, '/' and denominator. Cases where the
    /// fraction rounds to 0 or to 1 switch to whole-only output, but only when a whole part exists.
    /// </summary>
    internal override void FormatValue(FormatSpec A_0, double A_1, FormatSink A_2)
    {
        System.Text.StringBuilder a = new System.Text.StringBuilder();
        bool negative = A_1 < 0.0;
        if (negative)
        {
            A_1 = -A_1;
        }
        double whole = System.Math.Floor(A_1);
        double numerator;
        int denominator;

        // With a whole part, only the fractional remainder goes into the fraction. An exact
        // integer is written as a whole number at once.
        if (wholePart != null)
        {
            A_1 -= whole;
            if (A_1 == 0.0)
            {
                WriteWholeNumber(A_0, negative ? -whole : whole, A_2, a);
                return;
            }
        }

        if (fixedDenominator > 0)
        {
            numerator = A_1 * fixedDenominator;
            // Numerators that round to 32768 or more produce the overflow text instead.
            if (numerator >= 32767.5)
            {
                A_2.Write(A_0.GetOverflowText());
                return;
            }
            if (wholePart != null)
            {
                int rounded = (int)(numerator + 0.5);
                if (rounded == 0)
                {
                    WriteWholeNumber(A_0, negative ? -whole : whole, A_2, a);
                    return;
                }
                // A fraction that rounds up to a full unit carries into the whole part. With a
                // fixed denominator of 8, 2.97 gives 7.76 eighths, which rounds to 8, so 3 is
                // written.
                if (rounded == fixedDenominator)
                {
                    WriteWholeNumber(A_0, negative ? -whole - 1.0 : whole + 1.0, A_2, a);
                    return;
                }
            }
            denominator = fixedDenominator;
        }
        else
        {
            if (A_1 != 0.0)
            {
                // Without a whole part, the denominator is chosen from the fractional part, but
                // the numerator covers the full value. For example, 2.5 could become 5/2.
                denominator = FindBestDenominator(wholePart != null ? A_1 : A_1 - whole);
                numerator = A_1 * denominator;
            }
            else
            {
                numerator = 0.0;
                denominator = 1;
            }
            int rounded = (int)(numerator + 0.5);
            if (rounded == 0)
            {
                if (wholePart != null)
                {
                    WriteWholeNumber(A_0, negative ? -whole : whole, A_2, a);
                    return;
                }
                // Without a whole part, a fraction that rounds to zero keeps its numerator over a
                // denominator of 1.
                denominator = 1;
            }
            else if (rounded == denominator)
            {
                if (wholePart != null)
                {
                    WriteWholeNumber(A_0, negative ? -whole - 1.0 : whole + 1.0, A_2, a);
                    return;
                }
                // Without a whole part, a value that rounds to one unit is shown as 1/1.
                numerator = 1.0;
                denominator = 1;
            }
        }

        int position = 0;
        if (indexArray != null)
        {
            A_2.Write(indexArray);
        }
        // The sign is written before the whole part and then cleared, so the numerator prints
        // unsigned. Without a whole part, the numerator carries the sign.
        if (wholePart != null)
        {
            if (negative)
            {
                a.Append('-');
            }
            // The position returned by each AppendFormatted call is passed into the next one.
            position = AppendFormatted(A_2, ((FormatElement)wholePart).Format(A_0, System.TypeCode.Double, whole), a, 0);
            negative = false;
        }
        position = AppendFormatted(A_2, ((FormatElement)numeratorPart).Format(A_0, System.TypeCode.Double, negative ? -numerator : numerator), a, position);
        a.Append('/');
        if (denominatorPart != null)
        {
            position = AppendFormatted(A_2, denominatorPart.Format(A_0, System.TypeCode.Int32, denominator), a, position);
        }
        A_2.Write(FormatOutputKind.Text, a.ToString().ToCharArray());
    }

    /// <summary>
    /// Writes wholeIndexArray first, then the value formatted with wholeOnlyPart. The sign is
    /// carried in A_1.
    /// </summary>
    private void WriteWholeNumber(FormatSpec A_0, double A_1, FormatSink A_2, System.Text.StringBuilder A_3)
    {
        A_2.Write(wholeIndexArray);
        AppendFormatted(A_2, ((FormatElement)wholeOnlyPart).Format(A_0, System.TypeCode.Double, A_1), A_3, 0);
        A_2.Write(FormatOutputKind.Text, A_3.ToString().ToCharArray());
    }

    /// <summary>
    /// Tries each denominator from 2 up to, but not including, 10 to the power -fixedDenominator.
    /// It keeps the one where A_0 times the denominator lands nearest to an integer, and the first
    /// such candidate wins ties. For 0.333 with a limit of 10, 3 gives 0.999, an error of 0.001, so
    /// 3 is returned. When the limit is 2 or less, 2 is returned.
    /// </summary>
    private int FindBestDenominator(double A_0)
    {
        int limit = (int)System.Math.Pow(10.0, -fixedDenominator);
        int best = 2;
        double bestError = 1.0;
        for (int candidate = 2; candidate < limit; candidate++)
        {
            double error = A_0 * candidate;
            error -= System.Math.Floor(error);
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
    /// Only the numerator and denominator formatters receive the source; the whole-part formatters
    /// are not passed it here.
    /// </summary>
    public override void ApplySource(FormatInfoSource A_0)
    {
        numeratorPart.AttachSource(A_0);
        denominatorPart.AttachSource(A_0);
    }
}
