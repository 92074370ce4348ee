/*
 * Formats numeric values as text that fits a character width, with optional prefix and suffix
 * formatters around the number. The conversion entry point lets the base class try first, and
 * formats only Int32, Double and DateTime values whose result is still Pending, turning each into
 * a double for FormatDouble. FormatDouble removes the sign and runs the affix formatters on the
 * absolute value. It then picks a width, gets the digits from FormatDigits and assembles sign,
 * prefix, number and suffix, shifting the affixes' code positions to match. FormatDigits chooses
 * between plain, leading-zero fraction and exponent forms, using the decimalSeparator that the
 * constructor and Configure read from settings.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

internal class NumberFormatter2 : ValueFormatter
{
    /// <summary>
    /// For k from 1 to 15, entry k is 10^k - 0.5: the smallest value that rounds up to k+1 integer
    /// digits and so no longer fits a width of k characters (k = 3: 999.5 rounds to 1000).
    /// FormatDigits indexes this table by the width.
    /// </summary>
    private static readonly double[] RoundingThresholds;

    private ValueFormatter prefixFormatter;
    private ValueFormatter suffixFormatter;
    private bool hasAffixes;
    private bool prefixIsCultureBound;
    private bool suffixIsCultureBound;
    /// <summary>
    /// Codes gathered from the prefix followed by those of the suffix, in that order. FormatDouble
    /// writes the affixes' shifted positions into the result in the same order.
    /// </summary>
    private int[] codes;
    /// <summary>
    /// Text put between integer and fractional digits, and after the first mantissa digit in
    /// exponent form. It is refreshed by Configure.
    /// </summary>
    private string decimalSeparator;

    static NumberFormatter2()
    {
        RoundingThresholds = new double[]
        {
            0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9999999.5, 99999999.5,
            999999999.5, 9999999999.5, 99999999999.5, 999999999999.5, 9999999999999.5,
            99999999999999.5, 999999999999999.5, 1e16
        };
    }

    internal NumberFormatter2(FormatContext2 context, ValueFormatter prefix, ValueFormatter suffix)
        : base(context, "")
    {
        // The separator is read from the host's current settings at construction, so a formatter
        // works before Configure is ever called.
        ApplySettings(ApplicationHost.aevs());
        prefixFormatter = prefix;
        suffixFormatter = suffix;
        hasAffixes = false;
        prefixIsCultureBound = false;
        suffixIsCultureBound = false;
        if (prefix != null)
        {
            hasAffixes = true;
            // An affix counts as culture bound only when it is a literal and its own check agrees.
            // FormatDouble refuses negative values when either affix is culture bound.
            if (prefix.__nf5ca38f748a1d6eaf726b8a4() == ValueKind5.Literal
                && ((CultureFormatterBase)(object)prefix).__n5feceb66ffc86f38d952786c())
            {
                prefixIsCultureBound = true;
            }
            // When only the prefix has codes, codes holds the prefix's array; later branches build
            // a new array instead of writing into it.
            if (prefix.Codes() != null)
            {
                codes = prefix.Codes();
            }
        }
        if (suffix == null)
        {
            return;
        }
        hasAffixes = true;
        if (suffix.__nf5ca38f748a1d6eaf726b8a4() == ValueKind5.Literal
            && ((CultureFormatterBase)(object)suffix).__n5feceb66ffc86f38d952786c())
        {
            suffixIsCultureBound = true;
        }
        if (suffix.Codes() == null)
        {
            return;
        }
        // With no prefix codes, the suffix codes are copied into a new array of the same length;
        // otherwise a combined array holds prefix codes first, then suffix codes.
        if (codes == null)
        {
            codes = new int[suffix.Codes().Length];
            Array.Copy(suffix.Codes(), codes, codes.Length);
        }
        else
        {
            int[] combined = new int[codes.Length + suffix.Codes().Length];
            Array.Copy(codes, combined, codes.Length);
            Array.Copy(suffix.Codes(), 0, combined, codes.Length, suffix.Codes().Length);
            codes = combined;
        }
    }

    [SpecialName]
    internal override int[] Codes()
    {
        return codes;
    }

    protected override void __n5feceb66ffc86f38d952786c(char[] A_0, int A_1, int A_2)
    {
    }

    public override ConversionResult __n5feceb66ffc86f38d952786c(ConvertContext context, TypeCode typeCode, object value)
    {
        // The base class gets the first chance; any result that is not Pending is already final
        // and is returned untouched.
        ConversionResult result = base.__n5feceb66ffc86f38d952786c(context, typeCode, value);
        if (result.aevd() != ValueKind5.Pending)
        {
            return result;
        }
        switch (typeCode)
        {
            case TypeCode.Int32:
                FormatDouble(context, (double)(int)value, result);
                return result;

            case TypeCode.Double:
                FormatDouble(context, (double)value, result);
                return result;

            case TypeCode.DateTime:
                // Dates go through the DateTime overload, which yields a double, so they share the
                // number formatting path.
                FormatDouble(context, __n5feceb66ffc86f38d952786c((DateTime)value), result);
                return result;

            default:
                // Types other than these three fall back to the base handling, which fills the
                // same result object.
                base.__n5feceb66ffc86f38d952786c(value, typeCode, result);
                return result;
        }
    }

    private void FormatDouble(ConvertContext context, double value, ConversionResult result)
    {
        bool negative;
        // Only the magnitude is formatted; the sign is re-added as a leading '-' when the text is
        // assembled.
        if (value < 0.0)
        {
            negative = true;
            value = -value;
        }
        else
        {
            negative = false;
        }

        ConversionResult prefixResult = null;
        ConversionResult suffixResult = null;
        if (hasAffixes)
        {
            // A negative value next to a culture-bound literal affix is not formatted: the result
            // gets the context's anmj() value and nothing else is built.
            if (negative && (prefixIsCultureBound || suffixIsCultureBound))
            {
                result.aevb(context.anmj());
                return;
            }
            if (prefixFormatter != null)
            {
                // Each affix formatter sees the absolute value, never the signed one. If it
                // reports failure, the whole value falls back to anmj().
                prefixResult = prefixFormatter.__n5feceb66ffc86f38d952786c(context, TypeCode.Double, value);
                if (prefixResult.aevb())
                {
                    result.aevb(context.anmj());
                    return;
                }
            }
            if (suffixFormatter != null)
            {
                suffixResult = suffixFormatter.__n5feceb66ffc86f38d952786c(context, TypeCode.Double, value);
                if (suffixResult.aevb())
                {
                    result.aevb(context.anmj());
                    return;
                }
            }
        }

        int digits;
        // When the context supplies anmi(), the width depends on the joined affix text and the
        // sign, so the number gets the room the affixes leave. Otherwise the width comes from the
        // host settings.
        if (context.anmi() != null)
        {
            StringBuilder affixText = null;
            if (hasAffixes)
            {
                affixText = new StringBuilder();
                if (prefixResult != null)
                {
                    affixText.Append(prefixResult.aevb(0, false));
                }
                if (suffixResult != null)
                {
                    affixText.Append(suffixResult.aevb(0, false));
                }
            }
            digits = context.anmi().__n5feceb66ffc86f38d952786c(affixText == null ? null : affixText.ToString(), negative);
        }
        else
        {
            digits = ApplicationHost.aevs().nyv();
        }

        // A width below one cannot hold even one digit, so the result falls back to anmj().
        if (digits < 1)
        {
            result.aevb(context.anmj());
            return;
        }

        string text;
        if (value != 0.0)
        {
            text = FormatDigits(context, value, digits);
            if (text == null)
            {
                result.aevb(context.anmj());
                return;
            }
        }
        else
        {
            // Zero skips FormatDigits and uses this fixed text.
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
        }

        char[] chars = text.ToCharArray();
        if (hasAffixes)
        {
            // The buffer holds exactly the sign, prefix text, number and suffix text, each counted
            // as zero when absent.
            int signLength = negative ? 1 : 0;
            char[] buffer = new char[signLength
                + (prefixResult == null || prefixResult.aeve() == null ? 0 : prefixResult.aeve().Length)
                + chars.Length
                + (suffixResult == null || suffixResult.aeve() == null ? 0 : suffixResult.aeve().Length)];
            // The result receives the combined code array first; the loops below then overwrite
            // entries with positions inside the finished text.
            if (codes != null)
            {
                result.aevb(codes);
            }

            int position = 0;
            if (negative)
            {
                buffer[0] = '-';
                position = 1;
            }

            // Prefix positions move right by one when a '-' comes first. codeIndex then points
            // past the prefix entries, so suffix entries follow them.
            int codeIndex = 0;
            if (prefixResult != null)
            {
                if (prefixResult.aevh() != null)
                {
                    codeIndex = prefixResult.aevh().Length;
                    if (position > 0)
                    {
                        for (int i = 0; i < codeIndex; i++)
                        {
                            result.aevb(i, prefixResult.aeva(i) + position);
                        }
                    }
                    else if (codeIndex != codes.Length)
                    {
                        Array.Copy(prefixResult.aevh(), codes, codeIndex);
                    }
                }
                char[] prefixText = prefixResult.aeve();
                if (prefixText != null)
                {
                    Array.Copy(prefixText, buffer, prefixText.Length);
                    position += prefixText.Length;
                }
            }

            // The number starts right after the sign and prefix. position then marks where the
            // suffix begins.
            Array.Copy(chars, 0, buffer, position, chars.Length);
            position += chars.Length;

            if (suffixResult != null)
            {
                // Suffix positions are relative to the suffix, so each is shifted by the suffix's
                // start offset. Example: sign, 2-char prefix and 5-char number put the suffix at
                // 8, so a suffix code at 0 becomes 8.
                int suffixCodeCount = suffixResult.aevj();
                for (int i = 0; i < suffixCodeCount; i++)
                {
                    result.aevb(codeIndex, suffixResult.aeva(i) + position);
                    codeIndex++;
                }
                char[] suffixText = suffixResult.aeve();
                if (suffixText != null)
                {
                    Array.Copy(suffixText, 0, buffer, position, suffixText.Length);
                    position += suffixText.Length;
                }
            }
            chars = buffer;
        }
        else if (negative)
        {
            char[] signed = new char[chars.Length + 1];
            signed[0] = '-';
            Array.Copy(chars, 0, signed, 1, chars.Length);
            chars = signed;
        }

        result.aevb(ValueKind5.Text, chars);
    }

    /// <summary>
    /// Returns text of at most digits characters for a positive value, or null when the value
    /// cannot fit and the caller must fall back. Zero returns a fixed string.
    /// </summary>
    private string FormatDigits(ConvertContext context, double value, int digits)
    {
        if (value == 0.0)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        }

        // Values from 9999.5 up need at least five characters, or they return null; they go to
        // exponent form only when they reach the threshold for this width.
        if (value >= 9999.5)
        {
            if (digits < 5)
            {
                return null;
            }
            StringBuilder builder = new StringBuilder(digits);
            // exponent is the index of the last integer digit: 123456 gives 5.
            int exponent = (int)Math.Log10(value);
            if (value >= RoundingThresholds[digits])
            {
                // Six characters (seven when the exponent has three digits) are set aside for the
                // leading digit and exponent part; what remains is the number of extra mantissa
                // digits. Example: 123456789 at width 8 leaves 2, scales to 123, and prints 1,
                // separator, 23 and exponent 08.
                digits -= exponent > 99 ? 7 : 6;
                if (digits > 0)
                {
                    value /= Math.Pow(10.0, exponent - digits);
                }
                else
                {
                    value /= Math.Pow(10.0, exponent);
                }
                // Rounding can add a digit (9.99 becomes 10); the length check catches that and
                // raises the exponent, and the trim removes the extra zero.
                builder.Append((long)(value + 0.5));
                if (builder.Length > (digits > 0 ? digits + 1 : 1))
                {
                    exponent++;
                }
                TrimTrailingZeros(builder, 0);
                AppendExponent(builder, exponent);
                return builder.ToString();
            }

            // The value fits as plain text: it is scaled so one rounding keeps digits-1 digits,
            // leaving one place for the separator. Example: 12345.6 at width 8 becomes 1234560,
            // then 12345, separator, 6.
            if (digits > exponent + 2)
            {
                value *= Math.Pow(10.0, digits - (exponent + 2));
            }
            builder.Append((long)(value + 0.5));
            if (builder.Length > (digits >= exponent + 2 ? digits - 1 : digits))
            {
                exponent++;
            }
            // Trimming stops at the last integer digit, so only fractional zeros go and the
            // integer part is kept whole.
            TrimTrailingZeros(builder, exponent);
            if (builder.Length > exponent + 1)
            {
                builder.Insert(exponent + 1, decimalSeparator);
            }
            return builder.ToString();
        }

        if (value < 1.0)
        {
            // zeros is the decimal place of the first significant digit: 0.05 gives 2, 0.5 gives
            // 1.
            int zeros = -(int)Math.Floor(Math.Log10(value));
            // If the first significant digit cannot fit after "0" and the separator, the value is
            // shown in exponent form, or below width 5 as the same text as zero.
            if (zeros >= digits - 1)
            {
                if (digits < 5)
                {
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
                }
                StringBuilder scientific = new StringBuilder(digits);
                // Same budget as for large values. Example: 0.00001234 at width 6 keeps no extra
                // digits and prints 1 with exponent -05.
                digits -= zeros > 99 ? 7 : 6;
                if (digits > 0)
                {
                    value *= Math.Pow(10.0, digits + zeros);
                }
                else
                {
                    value *= Math.Pow(10.0, zeros);
                }
                scientific.Append((long)(value + 0.5));
                if (scientific.Length > (digits > 0 ? digits + 1 : 1))
                {
                    zeros--;
                }
                TrimTrailingZeros(scientific, 0);
                AppendExponent(scientific, -zeros);
                return scientific.ToString();
            }

            StringBuilder fraction = new StringBuilder(digits);
            // Plain fraction form: the prefix is "0", separator and zeros-1 zeros, followed by
            // digits-1-zeros rounded digits. Example: 0.05 at width 6 gives 500 after the prefix,
            // trimmed to 0, separator, 05.
            if (digits < 5 || zeros < 4 || digits == 6)
            {
                AppendFractionPrefix(fraction, zeros);
                int start = fraction.Length;
                fraction.Append((long)(value * Math.Pow(10.0, digits - 2) + 0.5));
                // An extra digit means rounding carried into the previous place. One prefix zero
                // is removed, or the "0" and separator when zeros is 1, so 0.99999 at width 6
                // becomes 1.
                if (fraction.Length - start > digits - 1 - zeros)
                {
                    if (zeros > 1)
                    {
                        fraction.Remove(start - 1, 1);
                        start -= 2;
                    }
                    else
                    {
                        fraction.Remove(0, 2);
                        start = 0;
                    }
                }
                TrimTrailingZeros(fraction, start);
                return fraction.ToString();
            }

            // With four leading zeros, a carry may round the value up into the third decimal
            // place. Example: 0.0009999 at width 7 rounds to 100, so the result is 0, separator,
            // 001.
            if (zeros == 4)
            {
                string rounded = ((long)(value * Math.Pow(10.0, digits - 2) + 0.5)).ToString();
                if (rounded.Length > digits - 5)
                {
                    AppendFractionPrefix(fraction, 3);
                    fraction.Append(rounded[0]);
                    return fraction.ToString();
                }
            }

            // For widths above 6, digits+zeros-6 significant digits are kept. For example,
            // 0.0001234 at width 7 keeps 12, which then fits as 0, separator, 00012.
            if (digits > 6)
            {
                value *= Math.Pow(10.0, digits + zeros - 6);
            }
            else
            {
                value *= Math.Pow(10.0, zeros);
            }
            fraction.Append((long)(value + 0.5));
            bool carried = false;
            // A carry or too many kept digits forces exponent form; otherwise the digits are
            // placed after the leading-zero prefix.
            if (fraction.Length > digits - 5)
            {
                zeros--;
                carried = true;
            }
            TrimTrailingZeros(fraction, 0);
            if (carried || fraction.Length >= digits - zeros)
            {
                AppendExponent(fraction, -zeros);
                return fraction.ToString();
            }
            string mantissa = fraction.ToString();
            fraction.Length = 0;
            AppendFractionPrefix(fraction, zeros);
            fraction.Append(mantissa);
            return fraction.ToString();
        }

        // From 1 up to 9999.5, a value that rounds to more integer digits than the width allows
        // returns null.
        if (value >= RoundingThresholds[digits])
        {
            return null;
        }

        int lastIntegerIndex;
        if (value >= 1000.0)
        {
            lastIntegerIndex = 3;
        }
        else if (value >= 100.0)
        {
            lastIntegerIndex = 2;
        }
        else if (value >= 10.0)
        {
            lastIntegerIndex = 1;
        }
        else
        {
            lastIntegerIndex = 0;
        }

        if (digits > lastIntegerIndex + 2)
        {
            value *= Math.Pow(10.0, digits - lastIntegerIndex - 2);
        }
        StringBuilder plain = new StringBuilder(digits);
        plain.Append((long)(value + 0.5));
        // As in the large branch, a longer rounded result means a carry into a new integer digit.
        // Example: 999.996 at width 6 rounds to 100000 and trims to 1000.
        if (plain.Length > (digits >= lastIntegerIndex + 2 ? digits - 1 : digits))
        {
            lastIntegerIndex++;
        }
        TrimTrailingZeros(plain, lastIntegerIndex);
        if (plain.Length > lastIntegerIndex + 1)
        {
            plain.Insert(lastIntegerIndex + 1, decimalSeparator);
        }
        return plain.ToString();
    }

    /// <summary>
    /// Removes trailing '0' characters but never the character at minIndex or any before it, so at
    /// least minIndex+1 characters stay.
    /// </summary>
    private void TrimTrailingZeros(StringBuilder builder, int minIndex)
    {
        int index = builder.Length - 1;
        while (index > minIndex && builder[index] == '0')
        {
            index--;
        }
        builder.Length = index + 1;
    }

    /// <summary>
    /// Writes "0", the separator and zeroCount-1 zeros, so the next appended digit lands in decimal
    /// place zeroCount.
    /// </summary>
    private void AppendFractionPrefix(StringBuilder builder, int zeroCount)
    {
        builder.Append('0');
        builder.Append(decimalSeparator);
        for (int i = 1; i < zeroCount; i++)
        {
            builder.Append('0');
        }
    }

    /// <summary>
    /// Puts the separator after the first mantissa digit only when more digits follow. It then
    /// appends the marker text, an explicit sign, and an exponent padded to at least two digits.
    /// </summary>
    private void AppendExponent(StringBuilder builder, int exponent)
    {
        if (builder.Length > 1)
        {
            builder.Insert(1, decimalSeparator);
        }
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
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

    [SpecialName]
    public override ValueKind5 __n5feceb66ffc86f38d952786c()
    {
        return ValueKind5.General;
    }

    /// <summary>
    /// Only the decimal separator is taken from the settings; Configure calls this again to pick up
    /// changed settings.
    /// </summary>
    private void ApplySettings(FormatSettings settings)
    {
        decimalSeparator = settings.nyp().ajgt();
    }

    public override void Configure(FormatSettings settings)
    {
        ApplySettings(settings);
    }
}
