/*
 * Formats a number as text within a character budget, optionally wrapped by two section writers
 * whose text goes before and after the digits. The constructor records which sections exist and
 * joins their index maps. The value-taking __n5feceb66ffc86f38d952786c override lets the base
 * writer try first, then sends Int32, Double or DateTime input to FormatNumber as a double.
 * FormatNumber strips the sign, runs both sections on the absolute value, picks a precision and
 * gets the digits from FormatDigits, which chooses fixed or exponent notation with
 * decimalSeparator from the locale. It then splices sign, section text and digits into one char
 * array and shifts the index map entries to match.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class NumberFormatter4 : ValueWriterBase {
    /// <summary>
    /// Each section that exists sets hasNumericSection. A Numeric section whose ggs() is true sets
    /// hasTextSection (positive) or hasZeroSection (negative), and either flag makes FormatNumber
    /// stop early on negative input.
    /// </summary>
    internal NumberFormatter4(ExportOptions options, ValueWriterBase positive, ValueWriterBase negative): base(options, "") {
        // The separator read here can be replaced later through Configure.
        ApplyLocale(Context.afxj());
        positiveSection = positive;
        negativeSection = negative;
        hasNumericSection = false;
        hasTextSection = false;
        hasZeroSection = false;
        if (positive != null) {
            hasNumericSection = true;
            if (positive.Kind() == CellDataType2.Numeric && ((FormatterBase2) positive).ggs()) {
                hasTextSection = true;
            }
            // elementIds holds the array returned by positive.GetIndexMap() without copying it.
            if (positive.GetIndexMap() != null) {
                elementIds = positive.GetIndexMap();
            }
        }
        if (negative != null) {
            hasNumericSection = true;
            if (negative.Kind() == CellDataType2.Numeric && ((FormatterBase2) negative).ggs()) {
                hasZeroSection = true;
            }
            if (negative.GetIndexMap() != null) {
                // With both maps present the result is the positive entries followed by the
                // negative ones; lengths 2 and 3 give five entries, with the negative ones at 2 to
                // 4.
                if (elementIds != null) {
                    int[] merged = new int[elementIds.Length + negative.GetIndexMap().Length];
                    Array.Copy(elementIds, merged, elementIds.Length);
                    Array.Copy(negative.GetIndexMap(), 0, merged, elementIds.Length,
                        negative.GetIndexMap().Length);
                    elementIds = merged;
                } else {
                    elementIds = new int[negative.GetIndexMap().Length];
                    Array.Copy(negative.GetIndexMap(), elementIds, elementIds.Length);
                }
            }
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override int[] GetIndexMap() {
        return elementIds;
    }
    /// <summary>
    /// Writing raw character ranges does nothing for this formatter.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(char[] buffer, int start, int length) {
    }
    /// <summary>
    /// Only a result the base still marks Unformatted is formatted here. Other type codes go back
    /// to the base three-argument overload.
    /// </summary>
    public override FormatResult2 __n5feceb66ffc86f38d952786c(EvalContext context, TypeCode typeCode, object value) {
        FormatResult2 result = base.__n5feceb66ffc86f38d952786c(context, typeCode, value);
        if (result.afww() != CellDataType2.Unformatted) {
            return result;
        }
        switch (typeCode) {
        case TypeCode.Int32: {
                int number = (int) value;
                FormatNumber(context, (double) number, result);
                return result;
            }
        case TypeCode.Double: {
                FormatNumber(context, (double) value, result);
                return result;
            }
        case TypeCode.DateTime: {
                // A DateTime is turned into a double by the one-argument overload and then
                // formatted like any number.
                FormatNumber(context, __n5feceb66ffc86f38d952786c((DateTime) value), result);
                return result;
            }
        default: {
                base.__n5feceb66ffc86f38d952786c(value, typeCode, result);
                return result;
            }
        }
    }
    /// <summary>
    /// Each failure stores context.aosz() in the result and returns without producing text.
    /// </summary>
    private void FormatNumber(EvalContext context, double value, FormatResult2 result) {
        bool negative = false;
        if (value < 0) {
            value = -value;
            negative = true;
        }
        FormatResult2 positiveResult = null, negativeResult = null;
        // Both sections run on the absolute value before any digits are built, so their afwv()
        // checks can stop formatting before a precision is chosen.
        if (hasNumericSection) {
            if (negative && (hasTextSection || hasZeroSection)) {
                result.afwt(context.aosz());
                return;
            }
            if (positiveSection != null) {
                positiveResult = positiveSection.__n5feceb66ffc86f38d952786c(context, TypeCode.Double, value);
                if (positiveResult.afwv()) {
                    result.afwt(context.aosz());
                    return;
                }
            }
            if (negativeSection != null) {
                negativeResult = negativeSection.__n5feceb66ffc86f38d952786c(context, TypeCode.Double, value);
                if (negativeResult.afwv()) {
                    result.afwt(context.aosz());
                    return;
                }
            }
        }
        // Without context.aosy() the precision comes from Context.afxj(). Otherwise the sections'
        // afwy(0, false) text is joined and passed with the sign flag to aosy(), which returns the
        // budget.
        int precision = 0;
        if (context.aosy() == null) {
            precision = Context.afxj().GetPrecision();
        } else {
            StringBuilder affixes = null;
            if (hasNumericSection) {
                affixes = new StringBuilder();
                if (positiveResult != null) {
                    affixes.Append(positiveResult.afwy(0, false));
                }
                if (negativeResult != null) {
                    affixes.Append(negativeResult.afwy(0, false));
                }
            }
            precision = context.aosy().__n5feceb66ffc86f38d952786c(affixes == null ? null : affixes.ToString(), negative);
        }
        // A budget below one character leaves no room for any digit.
        if (precision < 1) {
            result.afwt(context.aosz());
            return;
        }
        string text = null;
        // Zero bypasses FormatDigits and uses a fixed string from RecordTableEnumerator.b.
        if (value == 0) {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0", 10);
        } else {
            text = FormatDigits(context, value, precision);
            if (text == null) {
                result.afwt(context.aosz());
                return;
            }
        }
        char[] digits = text.ToCharArray();
        // The array is sized for sign, positive section text, digits and negative section text, in
        // that order, and is filled left to right.
        if (hasNumericSection) {
            char[] chars = new char[(negative ? 1 : 0)
                + (positiveResult == null || positiveResult.afwt() == null ? 0 : positiveResult.afwt().Length)
                + digits.Length
                + (negativeResult == null || negativeResult.afwt() == null ? 0 : negativeResult.afwt().Length)];
            if (elementIds != null) {
                result.afwt(elementIds);
            }
            int position = 0;
            if (negative) {
                chars[0] = '-';
                position = 1;
            }
            int mapIndex = 0;
            if (positiveResult != null) {
                // When a '-' was written first, each positive map entry is shifted right by one.
                // mapIndex ends at the positive entry count, so negative entries follow them.
                if (positiveResult.afxa() != null) {
                    mapIndex = positiveResult.afxa().Length;
                    if (position > 0) {
                        for (int index = 0; index < mapIndex; index++) {
                            result.afwt(index, positiveResult.afwt(index) + position);
                        }
                    } else if (mapIndex != elementIds.Length) {
                        Array.Copy(positiveResult.afxa(), elementIds, mapIndex);
                    }
                }
                char[] prefix = positiveResult.afwt();
                if (prefix != null) {
                    Array.Copy(prefix, chars, prefix.Length);
                    position += prefix.Length;
                }
            }
            // position now marks where the negative section's text starts, and each of its map
            // entries is offset by that much; sign, 2 prefix characters and 4 digits give 7.
            Array.Copy(digits, 0, chars, position, digits.Length);
            position += digits.Length;
            if (negativeResult != null) {
                int count = negativeResult.afwy();
                for (int index = 0; index < count; index++) {
                    result.afwt(mapIndex, negativeResult.afwt(index) + position);
                    mapIndex++;
                }
                char[] suffix = negativeResult.afwt();
                if (suffix != null) {
                    Array.Copy(suffix, 0, chars, position, suffix.Length);
                    position += suffix.Length;
                }
            }
            digits = chars;
        } else if (negative) {
            char[] signed = new char[digits.Length + 1];
            signed[0] = '-';
            Array.Copy(digits, 0, signed, 1, digits.Length);
            digits = signed;
        }
        result.afwt(CellDataType2.Text, digits);
    }
    /// <summary>
    /// Returns the digits of a positive value in at most precision characters, counting the
    /// separator. It returns null when a value of 1 or more cannot fit. For such values precision
    /// indexes roundingThresholds, so it has to stay between 0 and 16.
    /// </summary>
    private string FormatDigits(EvalContext context, double value, int precision) {
        if (value == 0) {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0", 0);
        }
        // A value reaching roundingThresholds[precision] would round to more integer digits than
        // fit, so it switches to exponent form.
        if (value >= 9999.5) {
            if (precision < 5) {
                return null;
            }
            StringBuilder builder = new StringBuilder(precision);
            int exponent = (int) Math.Log10(value);
            if (value >= roundingThresholds[precision]) {
                // After the reduction, precision is the number of digits kept after the first one.
                // For example, 123456789 with precision 8 leaves 2, is divided down to 123.456789
                // and rounds to 123. It then becomes 1.23 followed by the exponent text ending in
                // +08.
                precision -= exponent > 99 ? 7 : 6;
                if (precision <= 0) {
                    value /= Math.Pow(10, exponent);
                } else {
                    value /= Math.Pow(10, exponent - precision);
                }
                builder.Append((long) (value + 0.5));
                // Rounding can carry into an extra digit: 99999999.7 with precision 8 gives 1000,
                // so the exponent becomes 8 and trimming leaves 1.
                if (builder.Length > (precision > 0 ? precision + 1 : 1)) {
                    exponent++;
                }
                TrimTrailingZeros(builder, 0);
                AppendExponent(builder, exponent);
                return builder.ToString();
            }
            // When the integer part fits, the value is scaled to keep precision - 1 digits. For
            // example, 12345.6 with precision 8 becomes 1234560, trims to 123456 and gets the
            // separator after five digits.
            if (precision > exponent + 2) {
                value *= Math.Pow(10, precision - (exponent + 2));
            }
            builder.Append((long) (value + 0.5));
            // A carry adds an integer digit, so the separator moves one place right.
            if (builder.Length > (precision >= exponent + 2 ? precision - 1 : precision)) {
                exponent++;
            }
            TrimTrailingZeros(builder, exponent);
            if (builder.Length > exponent + 1) {
                builder.Insert(exponent + 1, decimalSeparator);
            }
            return builder.ToString();
        }
        // zeros is the place of the first significant digit after the separator, e.g. 2 for 0.05
        // and 4 for 0.00012.
        if (value < 1) {
            int zeros = -(int) Math.Floor(Math.Log10(value));
            if (zeros < precision - 1) {
                StringBuilder builder = new StringBuilder(precision);
                // Exponent notation is considered only with four or more leading zeros and a
                // precision of 5 or at least 7.
                if (precision >= 5 && zeros >= 4 && precision != 6) {
                    // With exactly four zeros, a carry up to 0.001 is written as 0.00 plus that
                    // single digit. For example, 0.00099999 with precision 7 scales to 99.999,
                    // which rounds to 100.
                    if (zeros == 4) {
                        long scaled = (long) (value * Math.Pow(10, precision - 2) + 0.5);
                        string scaledText = scaled.ToString();
                        if (scaledText.Length > precision - 5) {
                            AppendFractionPrefix(builder, 3);
                            builder.Append(scaledText[0]);
                            return builder.ToString();
                        }
                    }
                    if (precision > 6) {
                        value *= Math.Pow(10, precision + zeros - 6);
                    } else {
                        value *= Math.Pow(10, zeros);
                    }
                    builder.Append((long) (value + 0.5));
                    bool rounded = false;
                    // A carry to an extra digit means one fewer leading zero.
                    if (builder.Length > precision - 5) {
                        zeros--;
                        rounded = true;
                    }
                    TrimTrailingZeros(builder, 0);
                    // Without a carry, digits that fit after the leading zeros stay in fixed form;
                    // 0.00012345 with precision 7 gives 0.00012. Other cases get an exponent of
                    // -zeros.
                    if (!rounded && builder.Length < precision - zeros) {
                        string mantissa = builder.ToString();
                        builder.Length = 0;
                        AppendFractionPrefix(builder, zeros);
                        builder.Append(mantissa);
                        return builder.ToString();
                    }
                    AppendExponent(builder, -zeros);
                    return builder.ToString();
                }
                // Fixed form is "0.", then zeros - 1 zeros, then the value times 10^(precision -
                // 2) rounded. For example, 0.05 with precision 6 gives 0.0 plus 500, which trims
                // to 0.05.
                AppendFractionPrefix(builder, zeros);
                int start = builder.Length;
                builder.Append((long) (value * Math.Pow(10, precision - 2) + 0.5));
                // A carry made the digits one too long, so a leading zero is dropped. With
                // precision 6, 0.99999 gives 0.10000, loses "0." and trims to 1. Likewise
                // 0.0999999 gives 0.01000, loses one zero and trims to 0.1.
                if (builder.Length - start > precision - 1 - zeros) {
                    if (zeros <= 1) {
                        builder.Remove(0, 2);
                        start = 0;
                    } else {
                        builder.Remove(start - 1, 1);
                        start -= 2;
                    }
                }
                TrimTrailingZeros(builder, start);
                return builder.ToString();
            }
            // Values too small for fixed form use a fixed string from RecordTableEnumerator.b
            // below five characters. Otherwise they use exponent form, built as in the large-value
            // branch.
            if (precision < 5) {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0", 0);
            }
            StringBuilder scientific = new StringBuilder(precision);
            precision -= zeros > 99 ? 7 : 6;
            if (precision > 0) {
                value *= Math.Pow(10, precision + zeros);
            } else {
                value *= Math.Pow(10, zeros);
            }
            scientific.Append((long) (value + 0.5));
            if (scientific.Length > (precision > 0 ? precision + 1 : 1)) {
                zeros--;
            }
            TrimTrailingZeros(scientific, 0);
            AppendExponent(scientific, -zeros);
            return scientific.ToString();
        }
        // Between 1 and 9999.5, a value that rounds to more integer digits than precision allows
        // gives null.
        if (value >= roundingThresholds[precision]) {
            return null;
        }
        int integerDigits;
        // integerDigits is the integer digit count minus one, e.g. 0 for 3.14 and 3 for 1234.
        if (value >= 1000) {
            integerDigits = 3;
        } else if (value >= 100) {
            integerDigits = 2;
        } else if (value >= 10) {
            integerDigits = 1;
        } else {
            integerDigits = 0;
        }
        // With precision 6, 3.14159 scales to 31415.9 and becomes 3.1416. In the same way 9.99999
        // rounds to 100000, carries to two integer digits and trims to 10.
        if (precision > integerDigits + 2) {
            value *= Math.Pow(10, precision - integerDigits - 2);
        }
        StringBuilder digits = new StringBuilder(precision);
        digits.Append((long) (value + 0.5));
        if (digits.Length > (precision >= integerDigits + 2 ? precision - 1 : precision)) {
            integerDigits++;
        }
        TrimTrailingZeros(digits, integerDigits);
        if (digits.Length > integerDigits + 1) {
            digits.Insert(integerDigits + 1, decimalSeparator);
        }
        return digits.ToString();
    }
    /// <summary>
    /// Trailing '0' characters after minIndex are removed, and the character at minIndex is kept;
    /// an empty builder stays empty.
    /// </summary>
    private void TrimTrailingZeros(StringBuilder builder, int minIndex) {
        int index = builder.Length - 1;
        while (index > minIndex) {
            if (builder[index] != '0') {
                break;
            }
            index--;
        }
        builder.Length = index + 1;
    }
    /// <summary>
    /// The first significant digit then lands at position zeros after the separator; zeros of 0 or
    /// 1 add no extra zeros.
    /// </summary>
    private void AppendFractionPrefix(StringBuilder builder, int zeros) {
        builder.Append('0');
        builder.Append(decimalSeparator);
        for (int index = 1; index < zeros; index++) {
            builder.Append('0');
        }
    }
    /// <summary>
    /// The separator goes after the first mantissa digit only when more digits follow. The exponent
    /// always gets a sign and at least two digits, so -5 gives -05 and 123 stays 123.
    /// </summary>
    private void AppendExponent(StringBuilder builder, int exponent) {
        if (builder.Length > 1) {
            builder.Insert(1, decimalSeparator);
        }
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0", 12));
        if (exponent >= 0) {
            builder.Append('+');
        } else {
            builder.Append('-');
            exponent = -exponent;
        }
        if (exponent < 10) {
            builder.Append('0');
        }
        builder.Append(exponent);
    }
    /// <summary>
    /// Reports General as this writer's kind.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override CellDataType2 __n5feceb66ffc86f38d952786c() {
        return CellDataType2.General;
    }
    /// <summary>
    /// Only the decimal separator comes from the locale, via the date symbols' akkq().
    /// </summary>
    private void ApplyLocale(LocaleFormatter locale) {
        decimalSeparator = locale.GetDateSymbols().akkq();
    }
    public override void Configure(LocaleFormatter locale) {
        ApplyLocale(locale);
    }
    /// <summary>
    /// From index 1, entry p is 10^p - 0.5, the value from which rounding to an integer gives p + 1
    /// digits. FormatDigits compares against the entry at index precision.
    /// </summary>
    static NumberFormatter4() {
        roundingThresholds = new double[]{0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9999999.5, 99999999.5, 999999999.5,
            9999999999.5, 99999999999.5, 999999999999.5, 9999999999999.5, 99999999999999.5, 999999999999999.5,
            9999999999999999.5};
    }
}
