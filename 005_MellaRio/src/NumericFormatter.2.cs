internal partial class NumericFormatter : ConverterBase {
    /// <summary>
    /// Reads the decimal separator from the current FormatEnvironment, then stores the two optional
    /// section converters. Passing either one marks the format as custom. A non-text section whose
    /// HasCondition is true sets hasZeroSection for the primary and hasNegativeSection for the
    /// secondary. Index arrays are gathered primary first. A primary-only array is kept as the same
    /// array object, while a secondary's array is copied or appended after the primary's.
    /// </summary>
    internal NumericFormatter(FormatContext context, ConverterBase primary, ConverterBase secondary) : base(context, "") {
        ApplySettings(FormatEnvironment.GetCurrent());
        primaryFormat = primary;
        secondaryFormat = secondary;
        isCustomFormat = false;
        hasZeroSection = false;
        hasNegativeSection = false;
        if (primary != null) {
            isCustomFormat = true;
            // The cast to FormatSection is only reached for sections whose kind is not Text.
            if (primary.GetSectionKind() != ValueKind2.Text) {
                if (((FormatSection)(object)primary).HasCondition())
                    hasZeroSection = true;
            }
            if (primary.GetIndexes() != null) {
                digitIndexes = primary.GetIndexes();
            }
        }
        if (secondary != null) {
            isCustomFormat = true;
            if (secondary.GetSectionKind() != ValueKind2.Text) {
                if (((FormatSection)(object)secondary).HasCondition())
                    hasNegativeSection = true;
            }
            if (secondary.GetIndexes() != null) {
                if (digitIndexes == null) {
                    digitIndexes = new int[secondary.GetIndexes().Length];
                    System.Array.Copy(secondary.GetIndexes(), digitIndexes, digitIndexes.Length);
                }
                else {
                    // With a primary holding 2 indexes and a secondary holding 3, merged has 5
                    // slots: the primary's fill slots 0 to 1 and the secondary's fill slots 2 to
                    // 4.
                    int[] merged = new int[digitIndexes.Length + secondary.GetIndexes().Length];
                    System.Array.Copy(digitIndexes, merged, digitIndexes.Length);
                    System.Array.Copy(secondary.GetIndexes(), 0, merged, digitIndexes.Length,
                                      secondary.GetIndexes().Length);
                    digitIndexes = merged;
                }
            }
        }
    }
    /// <summary>
    /// Returns the primary-then-secondary index list built by the constructor, or null when neither
    /// section had indexes.
    /// </summary>
    internal override int[] GetIndexes() {
        return digitIndexes;
    }
    /// <summary>
    /// Ignores the given characters; this formatter's format comes from the sections passed to the
    /// constructor.
    /// </summary>
    protected override void ParseFormat(char[] chars, int start, int length) {
        return;
    }
    /// <summary>
    /// The base class gets the first chance, and its output is returned unchanged unless its kind
    /// is Pending. Int32 and Double values are formatted as doubles. A DateTime is turned into a
    /// double by DateToNumber first. Any other type goes to FormatOther.
    /// </summary>
    public override FormatOutput Format(FormatContext2 context, System.TypeCode typeCode, object value) {
        FormatOutput output = base.Format(context, typeCode, value);
        if (output.GetResultKind() != ValueKind2.Pending)
            return output;
        if (typeCode == System.TypeCode.Int32)
        {
            int number = (int)value;
            FormatNumber(context, (double)number, output);
            return output;
        }
        switch (typeCode) {
            case System.TypeCode.Double:
                FormatNumber(context, (double)value, output);
                return output;
            case System.TypeCode.DateTime:
                FormatNumber(context, DateToNumber((System.DateTime)value), output);
                return output;
        }
        base.FormatOther(value, typeCode, output);
        return output;
    }
    private void FormatNumber(FormatContext2 context, double value, FormatOutput output) {
        // The sign is split off so the sections and FormatGeneral only ever see a non-negative
        // magnitude; a '-' is put back in front at the end.
        bool negative = false;
        if (value < 0)
        {
            negative = true;
            value = -value;
        }
        FormatOutput prefixOutput = null, suffixOutput = null;
        if (isCustomFormat)
        {
            // A negative value is rejected outright when either section reported a condition.
            if (negative && (hasZeroSection || hasNegativeSection))
            {
                output.SetResult(context.GetErrorResult());
                return;
            }
            // Each section formats the magnitude as a Double; an error from either one makes the
            // whole result the context's error result.
            if (primaryFormat != null)
            {
                prefixOutput = primaryFormat.Format(context, System.TypeCode.Double, (object)value);
                if (prefixOutput.HasError())
                {
                    output.SetResult(context.GetErrorResult());
                    return;
                }
            }
            if (secondaryFormat != null)
            {
                suffixOutput = secondaryFormat.Format(context, System.TypeCode.Double, (object)value);
                if (suffixOutput.HasError())
                {
                    output.SetResult(context.GetErrorResult());
                    return;
                }
            }
        }
        int digits;
        // Without a digit provider, the width comes from the environment default. Otherwise the
        // provider gets the prefix and suffix texts joined together (null when not custom) plus
        // the sign, and returns the width.
        if (context.GetDigitProvider() == null)
        {
            digits = FormatEnvironment.GetCurrent().GetDefaultDigits();
        }
        else
        {
            System.Text.StringBuilder pattern = null;
            if (isCustomFormat)
            {
                pattern = new System.Text.StringBuilder();
                if (prefixOutput != null)
                    pattern.Append(prefixOutput.GetText(0, false));
                if (suffixOutput != null)
                    pattern.Append(suffixOutput.GetText(0, false));
            }
            digits = context.GetDigitProvider().GetDigits(pattern == null ? null : pattern.ToString(), negative);
        }
        // A width below 1 leaves no room for any digit, so it is treated as an error.
        if (digits < 1)
        {
            output.SetResult(context.GetErrorResult());
            return;
        }
        string text;
        if (value == 0)
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        }
        else
        {
            // FormatGeneral returns null when the value cannot fit in the width, for example 123
            // with width 2; that becomes the error result.
            text = FormatGeneral(context, value, digits);
            if (text == null)
            {
                output.SetResult(context.GetErrorResult());
                return;
            }
        }
        char[] chars = text.ToCharArray();
        if (isCustomFormat)
        {
            int sign = 0;
            if (negative)
                sign = 1;
            // Sizes the output as one slot for the sign if negative, plus prefix characters,
            // number characters and suffix characters.
            char[] combined = new char[sign + (prefixOutput == null || prefixOutput.GetChars() == null ? 0 : prefixOutput.GetChars().Length) + chars.Length +
                                       (suffixOutput == null || suffixOutput.GetChars() == null ? 0 : suffixOutput.GetChars().Length)];
            if (digitIndexes != null)
            {
                output.SetIndexes(digitIndexes);
            }
            int count = 0;
            if (negative)
            {
                combined[0] = '-';
                count = 1;
            }
            int indexCount = 0;
            if (prefixOutput != null)
            {
                if (prefixOutput.GetIndexArray() != null)
                {
                    indexCount = prefixOutput.GetIndexArray().Length;
                    // A leading '-' moves everything one place right, so each prefix index is
                    // shifted by the sign count; index 0 becomes 1.
                    if (count > 0)
                    {
                        for (int ii = 0; ii < indexCount; ++ii)
                        {
                            output.SetIndex(ii, prefixOutput.GetIndex(ii) + count);
                        }
                    }
                    else
                    {
                        // Without a sign, the prefix indexes are copied into the front of
                        // digitIndexes unless the two arrays have the same length.
                        if (indexCount != digitIndexes.Length)
                            System.Array.Copy(prefixOutput.GetIndexArray(), digitIndexes, indexCount);
                    }
                }
                char[] prefix = prefixOutput.GetChars();
                if (prefix != null)
                {
                    System.Array.Copy(prefix, 0, combined, count, prefix.Length);
                    count += prefix.Length;
                }
            }
            System.Array.Copy(chars, 0, combined, count, chars.Length);
            count += chars.Length;
            if (suffixOutput != null)
            {
                // Suffix indexes go into the slots after the prefix's and are offset by count,
                // where the suffix starts. With a sign, a 2-character prefix and the number
                // "12.5", count is 7, so suffix index 0 becomes 7.
                int suffixCount = suffixOutput.GetIndexCount();
                for (int ii = 0; ii < suffixCount; ++ii)
                {
                    output.SetIndex(indexCount, suffixOutput.GetIndex(ii) + count);
                    indexCount++;
                }
                char[] suffix = suffixOutput.GetChars();
                if (suffix != null)
                {
                    System.Array.Copy(suffix, 0, combined, count, suffix.Length);
                    count += suffix.Length;
                }
            }
            chars = combined;
        }
        else
        {
            // Plain formats only need the sign put back before the digits.
            if (negative)
            {
                char[] signed = new char[chars.Length + 1];
                signed[0] = '-';
                System.Array.Copy(chars, 0, signed, 1, chars.Length);
                chars = signed;
            }
        }
        output.SetValue(ValueKind2.Formatted, chars);
    }
    /// <summary>
    /// Writes a positive value in at most width characters, choosing fixed or scientific form. If
    /// the last digit rounds up and adds a digit, the exponent or the count of integer digits is
    /// adjusted. Trailing zeros after the decimal point are then dropped.
    /// </summary>
    private string FormatGeneral(FormatContext2 context, double value, int width) {
        if (value == 0)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
        }
        // This branch handles values that round to five or more integer digits; a width under 5
        // cannot hold them.
        if (value >= 9999.5)
        {
            if (width < 5)
                return null;
            System.Text.StringBuilder large = new System.Text.StringBuilder(width);
            int exponent = (int)System.Math.Log10(value);
            // Width indexes the 17-entry table directly, so it is used from 0 to 16. At or above
            // the entry, the value needs more than width integer digits and goes to scientific
            // form. Six characters are reserved for the exponent part, or seven for a three-digit
            // exponent.
            if (value >= roundingThresholds[width])
            {
                width -= exponent > 99 ? 7 : 6;
                if (width <= 0)
                    value /= System.Math.Pow(10, exponent);
                else
                    value /= System.Math.Pow(10, exponent - width);
                // For 123456 with width 10, the exponent is 5 and width becomes 4. The value
                // becomes 12345.6 and rounds to 12346, giving "1.2346" plus the exponent text and
                // "+05". For 999999.7 the rounding gives 100000, one digit too many, so the
                // exponent becomes 6 and trimming leaves "1".
                large.Append((long)(value + 0.5));
                if (large.Length > (width > 0 ? width + 1 : 1))
                {
                    exponent++;
                }
                TrimTrailingZeros(large, 0);
                AppendExponent(large, exponent);
                return large.ToString();
            }
            // Scales so the rounded number has width-1 digits, leaving one character for the
            // separator. For 12345.678 with width 8, the exponent is 4, the scaled value rounds to
            // 1234568, and the separator goes after five digits: "12345.68".
            if (width > exponent + 2)
                value *= System.Math.Pow(10, width - (exponent + 2));
            large.Append((long)(value + 0.5));
            // If rounding adds a digit, as 99999.996 with width 8 becoming 10000000, the integer
            // part grows by one and the result is "100000".
            if (large.Length > (width >= exponent + 2 ? width - 1 : width))
            {
                exponent++;
            }
            TrimTrailingZeros(large, exponent);
            if (large.Length > exponent + 1)
                large.Insert(exponent + 1, decimalSeparator);
            return large.ToString();
        }
        if (value < 1)
        {
            // The exponent is the position of the first significant digit after the separator; for
            // 0.00123 it is 3.
            int exp = -(int)System.Math.Floor(System.Math.Log10(value));
            // When the leading zeros leave no room for digits, scientific form is used. For
            // 0.000000123456 with width 8, the exponent is 7, width becomes 2, and the scaled
            // value rounds to 123. The result is "1.23" plus the exponent text and "-07". A width
            // under 5 returns the same text used for zero.
            if (exp >= width - 1)
            {
                if (width < 5)
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
                System.Text.StringBuilder scientific = new System.Text.StringBuilder(width);
                width -= exp > 99 ? 7 : 6;
                if (width <= 0)
                    value *= System.Math.Pow(10, exp);
                else
                    value *= System.Math.Pow(10, width + exp);
                scientific.Append((long)(value + 0.5));
                if (scientific.Length > (width > 0 ? width + 1 : 1))
                {
                    exp--;
                }
                TrimTrailingZeros(scientific, 0);
                AppendExponent(scientific, -exp);
                return scientific.ToString();
            }
            System.Text.StringBuilder b = new System.Text.StringBuilder(width);
            if (width >= 5 && exp >= 4 && width != 6)
            {
                // For exponent 4, a value from 0.000995 to just under 0.001 with width 7 rounds to
                // 100. That is longer than width-5, so the result is "0.001".
                if (exp == 4)
                {
                    string num = ((long)(value * System.Math.Pow(10, width - 2) + 0.5)).ToString();
                    if (num.Length > width - 5)
                    {
                        AppendLeadingZeros(b, 3);
                        b.Append(num[0]);
                        return b.ToString();
                    }
                }
                // After scaling, a result longer than width-5 digits means rounding carried.
                // Otherwise the digits are written after leading zeros when they fit. For
                // 0.0001234 with width 10 the digits are "1234", written as "0.0001234". For
                // 0.00001234567 they are "12346", which does not fit and gives "1.2346" plus
                // "-05".
                if (width > 6)
                    value *= System.Math.Pow(10, width + exp - 6);
                else
                    value *= System.Math.Pow(10, exp);
                b.Append((long)(value + 0.5));
                bool carried = false;
                if (b.Length > width - 5)
                {
                    exp--;
                    carried = true;
                }
                TrimTrailingZeros(b, 0);
                if (!carried && b.Length < width - exp)
                {
                    string s = b.ToString();
                    b.Length = 0;
                    AppendLeadingZeros(b, exp);
                    b.Append(s);
                    return b.ToString();
                }
                AppendExponent(b, -exp);
                return b.ToString();
            }
            // Writes "0.", the leading zeros, then the value scaled to width-1-exp digits. For 0.5
            // with width 10 that is 50000000, trimmed back to "0.5".
            AppendLeadingZeros(b, exp);
            int count = b.Length;
            b.Append((long)(value * System.Math.Pow(10, width - 2) + 0.5));
            if (b.Length - count > width - 1 - exp)
            {
                // A carry adds one digit. For 0.99999999996 the "0." is dropped and the result is
                // "1". For 0.0999999999 the zero before the digits is removed, giving "0.1".
                if (exp <= 1)
                {
                    b.Remove(0, 2);
                    count = 0;
                }
                else
                {
                    b.Remove(count - 1, 1);
                    count -= 2;
                }
            }
            TrimTrailingZeros(b, count);
            return b.ToString();
        }
        // Values from 1 up to 9999.5 that round to more than width digits cannot be shown.
        if (value >= roundingThresholds[width])
            return null;
        int intDigits;
        if (value >= 1000)
            intDigits = 3;
        else if (value >= 100)
            intDigits = 2;
        else if (value >= 10)
            intDigits = 1;
        else
            intDigits = 0;
        // intDigits is one less than the number of integer digits. For 3.14159 with width 6, the
        // value is scaled to 31416, giving "3.1416". For 9.99996 it rounds to 100000, intDigits
        // becomes 1, and the result is "10".
        if (width > intDigits + 2)
            value *= System.Math.Pow(10, width - intDigits - 2);
        System.Text.StringBuilder result = new System.Text.StringBuilder(width);
        result.Append((long)(value + 0.5));
        if (result.Length > (width >= intDigits + 2 ? width - 1 : width))
        {
            intDigits++;
        }
        TrimTrailingZeros(result, intDigits);
        if (result.Length > intDigits + 1)
            result.Insert(intDigits + 1, decimalSeparator);
        return result.ToString();
    }
    /// <summary>
    /// Drops trailing '0' characters but never at or before minIndex, so integer digits survive;
    /// "1234500" with minIndex 4 becomes "12345".
    /// </summary>
    private void TrimTrailingZeros(System.Text.StringBuilder builder, int minIndex) {
        int idx = builder.Length - 1;
        while (idx > minIndex)
        {
            if (builder[idx] != '0')
            {
                break;
            }
            --idx;
        }
        builder.Length = idx + 1;
    }
    /// <summary>
    /// Writes "0", the separator, then count-1 zeros; count 3 gives "0" followed by the separator
    /// and "00".
    /// </summary>
    private void AppendLeadingZeros(System.Text.StringBuilder builder, int count) {
        builder.Append('0');
        builder.Append(decimalSeparator);
        for (int i = 1; i < count; i++)
        {
            builder.Append('0');
        }
    }
    /// <summary>
    /// Puts the separator after the first digit when there are more digits, then appends the text
    /// from RecordTableEnumerator.b, a sign and at least two exponent digits: 5 becomes "+05", and
    /// -123 becomes "-123".
    /// </summary>
    private void AppendExponent(System.Text.StringBuilder builder, int exponent) {
        if (builder.Length > 1)
        {
            builder.Insert(1, decimalSeparator);
        }
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        if (exponent < 0)
        {
            builder.Append('-');
            exponent = -exponent;
        }
        else
        {
            builder.Append('+');
        }
        if (exponent < 10)
        {
            builder.Append('0');
        }
        builder.Append(exponent);
    }
    public override ValueKind2 GetKind() {
        return ValueKind2.General;
    }
    /// <summary>
    /// The decimal separator read here is used by every string that FormatGeneral and its helpers
    /// build; Configure replaces it with another settings object's separator.
    /// </summary>
    private void ApplySettings(Visitor settings) {
        decimalSeparator = settings.GetNumberFormat().GetDecimalSeparator();
    }
    public override void Configure(Visitor settings) {
        ApplySettings(settings);
    }
    static NumericFormatter() {
        // For entries 1 to 15, each value is 10 to the power of its index minus 0.5, so a value at
        // or above entry w rounds to more than w integer digits.
        roundingThresholds = new double[] {
                               0.95, 9.5, 99.5, 999.5, 9999.5,
                               99999.5, 999999.5, 9999999.5, 99999999.5, 999999999.5,
                               9999999999.5, 99999999999.5, 999999999999.5, 9999999999999.5, 99999999999999.5,
                               999999999999999.5, 1e16
                           };
    }
}
