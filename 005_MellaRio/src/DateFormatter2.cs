/*
 * Parses a cell's text into a double while building, in a StringBuilder, a number-format string
 * that mirrors how the text was written, and stores both in a CacheResult. ParseValue first strips
 * leading spaces, a minus sign, an opening bracket and prefix tokens, then trailing spaces, a
 * closing bracket and suffix tokens. It then reads integer digits with digit-group checks, a
 * fraction and an optional exponent, which ParseExponent evaluates. Both sb and arabicParser are
 * reset by each ParseValue call and read afterwards through ResultSink or
 * __n5feceb66ffc86f38d952786c, so a caller must read them before the next parse.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class DateFormatter2 : NumberParserBase
{
    private CultureInfo culture;
    private DateSymbols converter;
    private ServiceOptions numberFormatDetector;
    /// <summary>
    /// Matcher for the tokens ParseValue looks for, taken from numberFormatDetector.Owner, or a new
    /// NumberFormatter3 when Owner is null.
    /// </summary>
    private ICharReader numberFormatHelper;
    /// <summary>
    /// Holds the format built during one parse; ParseExponent empties it to signal a malformed
    /// exponent.
    /// </summary>
    private StringBuilder sb = new StringBuilder(50);
    /// <summary>
    /// Shared result object; ResultSink hands out this same instance, so its contents change on
    /// every ParseValue call.
    /// </summary>
    private CacheResult arabicParser = new CacheResult();

    internal DateFormatter2(CultureInfo culture, DateSymbols converter, ServiceOptions numberFormatDetector)
    {
        this.culture = culture;
        this.converter = converter;
        this.numberFormatDetector = numberFormatDetector;
        numberFormatHelper = numberFormatDetector.Owner;
        if (numberFormatHelper == null)
        {
            numberFormatHelper = new NumberFormatter3(culture, converter);
        }
    }

    internal CultureInfo Culture
    {
        get { return culture; }
    }

    public object ParseValue(string value)
    {
        // Reset per call, because both buffers carry the previous parse's output.
        sb.Length = 0;
        arabicParser.aoqp();
        if (value == null || value == "")
            return null;

        char[] data = value.ToCharArray();
        int pos = 0;
        int count = data.Length;
        bool isNegative = false;
        bool inParentheses = false;
        int length;

        // Leading spaces, sign, opening bracket and currency symbol
        while (pos < count)
        {
            char ch = data[pos];
            if (ch == ' ')
            {
                sb.Append(' ');
                ++pos;
                continue;
            }
            if (ch == '(')
            {
                // Brackets are rejected when they follow a minus or another bracket, or when
                // numberFormatDetector.Enabled is false.
                if (inParentheses || isNegative || !numberFormatDetector.Enabled)
                    return null;
                inParentheses = true;
                sb.Append('(');
                ++pos;
                continue;
            }
            if (ch == '-')
            {
                if (inParentheses || isNegative)
                    return null;
                isNegative = true;
                ++pos;
                continue;
            }
            if (arabicParser.aoqu() != null)
                break;
            // A positive return is treated as the length of a prefix token at pos, which is
            // recorded through aoqt and copied into the format.
            length = numberFormatHelper.__n6b86b273ff34fce19d6b804e(data, pos, false);
            if (length <= 0)
                break;
            // A prefix reaching the end of the text leaves no digits, so the input is rejected.
            if (pos + length >= data.Length)
                return null;
            arabicParser.aoqt(new string(data, pos, length));
            sb.Append(data, pos, length);
            pos += length;
        }

        // Trailing spaces, closing bracket, currency and percent symbols
        bool closed = false;
        int percentEnd = -1;
        while (count > pos)
        {
            char last = data[count - 1];
            if (last == ' ')
            {
                --count;
                continue;
            }
            if (last == ')')
            {
                // A closing bracket needs an earlier opening one and may appear only once.
                if (!inParentheses || closed)
                    return null;
                closed = true;
                --count;
                continue;
            }
            if (percentEnd > -1 || arabicParser.aoqu() != null)
                break;
            // Scans backwards from the last kept character; a matched suffix shrinks count and
            // must not eat into the digits.
            length = numberFormatHelper.__n6b86b273ff34fce19d6b804e(data, count - 1, true);
            if (length > 0)
            {
                count -= length;
                if (count <= pos)
                    return null;
                arabicParser.aoqt(new string(data, count, length));
                continue;
            }
            // A match here sets percentEnd, which later divides the value by 100 and ends the
            // suffix scan.
            length = numberFormatHelper.__n5feceb66ffc86f38d952786c(data, count - 1, true);
            if (length <= 0)
                break;
            percentEnd = count;
            count -= length;
            if (count <= pos)
                return null;
            arabicParser.aoqu(new string(data, count, length));
        }

        if (pos >= count)
            return null;

        int formatStart = sb.Length;
        // Leading zeros are mirrored as '0' characters, e.g. "007" gives three zeros: one here,
        // one from the loop below, and one for the '7' in the integer loop.
        bool leadingZero = data[pos] == '0';
        if (leadingZero && ++pos < count)
        {
            sb.Append('0');
            while (data[pos] == '0')
            {
                sb.Append('0');
                if (++pos == count)
                    break;
            }
        }

        double accumulator = 0.0;
        bool hasExponent = false;
        if (pos < count)
        {
            int groupPos = -1;

            // Integer part
            while (pos < count)
            {
                char ch = data[pos];
                if (ch >= '0' && ch <= '9')
                {
                    // While leadingZero is false, accumulator stays integer-valued here, so
                    // accumulator < 0.1 below means no digit has been read yet.
                    accumulator = accumulator * 10 + (ch - '0');
                    if (leadingZero && groupPos < 0)
                        sb.Append('0');
                    ++pos;
                    continue;
                }

                // A match ends the integer part, so it acts as the decimal separator; a pending
                // digit group must be complete before it.
                length = numberFormatHelper.__n5feceb66ffc86f38d952786c(data, pos);
                if (length > 0)
                {
                    if (groupPos > -1)
                    {
                        // groupPos holds the index of the last group separator, so exactly three
                        // digits must follow it: for "1,234" the check at the end gives 5 - 1 = 4.
                        if (pos - groupPos != 4)
                            return null;
                        groupPos = -1;
                    }
                    pos += length;
                    if (sb.Length > formatStart)
                        sb.Append('.');
                    else if (formatStart > 0 || count < data.Length || pos == count || (!leadingZero && accumulator < 0.1))
                        sb.Append(RecordTableEnumerator.b(RecordTableEnumerator.Bit4Table, 3));
                    break;
                }

                // A character other than a digit or a decimal separator before any digit rejects
                // the input.
                if (!leadingZero && accumulator < 0.1)
                    return null;

                length = numberFormatHelper.__n6b86b273ff34fce19d6b804e(data, pos);
                if (length > 0)
                {
                    if (groupPos >= 0)
                    {
                        if (pos - groupPos != 4)
                            return null;
                        if (leadingZero)
                            sb.Append(RecordTableEnumerator.b(RecordTableEnumerator.Bit4Table, 3));
                    }
                    else
                    {
                        if (!leadingZero && (sb.Length < 1 || sb[sb.Length - 1] != '#'))
                            sb.Append('#');
                        sb.Append(',');
                        if (leadingZero)
                            sb.Append(RecordTableEnumerator.b(RecordTableEnumerator.Bit4Table, 3));
                        else
                            sb.Append(RecordTableEnumerator.b(RecordTableEnumerator.Bit4Table, 3));
                    }
                    // Records where this group starts so the next separator, the decimal separator
                    // or the end can check its width.
                    groupPos = pos;
                    pos += length;
                    continue;
                }

                if (groupPos > -1)
                {
                    if (pos - groupPos != 4)
                        return null;
                    groupPos = -1;
                }
                // Any other character must start an exponent, which consumes the rest of the text.
                if (ch != 'E' && ch != 'e')
                    return null;
                if (sb.Length == formatStart)
                    sb.Append(RecordTableEnumerator.b(RecordTableEnumerator.Bit4Table, 3));
                accumulator = ParseExponent(data, pos, count, accumulator);
                // ParseExponent empties sb when the exponent is malformed, which is detected here.
                if (sb.Length == 0)
                    return null;
                hasExponent = true;
                pos = count;
            }

            if (groupPos > -1 && pos - groupPos != 4)
                return null;

            // Fractional part
            if (pos < count)
            {
                int fractionStart = pos;
                double fraction = 0.0;
                while (pos < count)
                {
                    char ch = data[pos];
                    if (ch >= '0' && ch <= '9')
                    {
                        fraction = fraction * 10 + (ch - '0');
                        ++pos;
                        continue;
                    }
                    if (!leadingZero && accumulator < 0.1 && pos == fractionStart)
                        return null;
                    if (ch != 'E' && ch != 'e')
                        return null;
                    if (sb.Length == formatStart)
                        sb.Append(RecordTableEnumerator.b(RecordTableEnumerator.Bit4Table, 3));
                    // Fraction digits become '0' when the digit before the exponent is '0',
                    // otherwise '#', one per digit.
                    sb.Append(data[pos - 1] == '0' ? '0' : '#', pos - fractionStart);
                    accumulator += fraction / Math.Pow(10, pos - fractionStart);
                    accumulator = ParseExponent(data, pos, count, accumulator);
                    if (sb.Length == 0)
                        return null;
                    hasExponent = true;
                    pos = count;
                }
                if (!hasExponent)
                {
                    accumulator += fraction / Math.Pow(10, pos - fractionStart);
                    // A plain fraction adds to the format only when something is already there or
                    // it ends in '0': "12.5" leaves sb empty while "12.50" adds the separator and
                    // "00".
                    if (sb.Length > 0 || data[pos - 1] == '0')
                    {
                        if (sb.Length == formatStart)
                            sb.Append(RecordTableEnumerator.b(RecordTableEnumerator.Bit4Table, 3));
                        sb.Append(data[pos - 1] == '0' ? '0' : '#', pos - fractionStart);
                    }
                }
            }
            else if (!leadingZero && !hasExponent && accumulator < 0.1)
            {
                return null;
            }
        }

        // Copy the stripped suffix into the format
        if (count < data.Length)
        {
            if (sb.Length == formatStart)
                sb.Append('0');
            pos = count;
            count = data.Length;
            if (percentEnd > -1)
            {
                accumulator /= 100;
                // With an exponent, the first copy ends at percentEnd minus the length of the
                // string aoqq() returns, and the second loop copies from percentEnd to the end.
                if (hasExponent)
                    count = percentEnd - arabicParser.aoqq().Length;
            }
            while (pos < count)
            {
                sb.Append(data[pos]);
                ++pos;
            }
            if (count < data.Length && percentEnd < data.Length)
            {
                pos = percentEnd;
                count = data.Length;
                while (pos < count)
                {
                    sb.Append(data[pos]);
                    ++pos;
                }
            }
        }

        // A number written plainly, such as "12", leaves sb empty, so no format string is stored.
        if (sb.Length > 0)
        {
            if (sb.Length == formatStart)
                sb.Append('0');
            arabicParser.aoqq(sb.ToString());
            if (inParentheses)
            {
                sb.Replace(RecordTableEnumerator.b(RecordTableEnumerator.Bit4Table, 3), "");
                sb.Replace(RecordTableEnumerator.b(RecordTableEnumerator.Bit4Table, 3), "");
                sb.Append(RecordTableEnumerator.b(RecordTableEnumerator.Bit4Table, 3));
                sb.Append(arabicParser.aoqt());
                arabicParser.aoqq(sb.ToString());
            }
        }

        // Brackets and a leading minus both negate the value, e.g. "(5)" gives -5.
        if (isNegative || inParentheses)
            accumulator = -accumulator;
        arabicParser.aoqq(CellKind6.Number, accumulator);
        return accumulator;
    }

    /// <summary>
    /// Returns the live result object, not a copy; its contents are overwritten by the next
    /// ParseValue call.
    /// </summary>
    internal CacheResult ResultSink()
    {
        return arabicParser;
    }

    /// <summary>
    /// Appends exponent markers to sb and returns the mantissa scaled by the exponent; on a
    /// malformed or out-of-range exponent it empties sb and returns the mantissa unchanged.
    /// </summary>
    private double ParseExponent(char[] value, int pos, int count, double accumulator)
    {
        sb.Append(RecordTableEnumerator.b(RecordTableEnumerator.Bit4Table, 12));
        ++pos;
        // "E" or "E+" with nothing after it is malformed.
        if (pos == count)
        {
            sb.Length = 0;
            return accumulator;
        }

        bool isZero = accumulator == 0.0;
        bool isNegativeExp = false;
        char ch = value[pos];
        if (ch == '+' || ch == '-')
        {
            isNegativeExp = ch == '-';
            ++pos;
            if (pos == count)
            {
                sb.Length = 0;
                return accumulator;
            }
        }

        // An exponent written with a leading zero is mirrored as one '0' per digit; otherwise a
        // marker string is appended after the loop.
        bool padded = value[pos] == '0';
        int exp = 0;
        int limit = -1;
        int magnitude = 0;
        while (pos < count)
        {
            ch = value[pos];
            if (ch < '0' || ch > '9')
            {
                sb.Length = 0;
                return accumulator;
            }
            if (padded)
                sb.Append('0');
            exp = exp * 10 + (ch - '0');
            // The limit is computed once, from the mantissa's decimal magnitude: for 1234,
            // magnitude 3 allows positive exponents up to 304 and negative ones up to 312.
            if (limit < 0)
            {
                if (isZero)
                {
                    limit = isNegativeExp ? 307 : 309;
                }
                else
                {
                    magnitude = (int)Math.Floor(Math.Log10(accumulator));
                    limit = isNegativeExp ? 309 + magnitude : 307 - magnitude;
                }
            }
            if (exp > limit)
            {
                sb.Length = 0;
                return accumulator;
            }
            ++pos;
        }

        if (!padded)
            sb.Append(RecordTableEnumerator.b(RecordTableEnumerator.Bit4Table, 12));
        if (isZero)
            return accumulator;
        if (!isNegativeExp)
        {
            // Scaling in two steps keeps the power of ten within double range: for 0.05E309,
            // magnitude -2 gives 5 times 10^307 instead of 10^309, which would overflow.
            if (exp > 307)
                return accumulator / Math.Pow(10, magnitude) * Math.Pow(10, magnitude + exp);
        }
        else if (exp > 309)
        {
            // For 500E-310, dividing by 10^2 first gives 5 times 10^-308 instead of the subnormal
            // 10^-310.
            return accumulator / Math.Pow(10, magnitude) * Math.Pow(10, magnitude - exp);
        }
        return accumulator * Math.Pow(10, isNegativeExp ? -exp : exp);
    }

    /// <summary>
    /// Returns the aoqt() value of the shared result from the last parse.
    /// </summary>
    public string __n5feceb66ffc86f38d952786c()
    {
        return arabicParser.aoqt();
    }
}
