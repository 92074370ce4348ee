/*
 * Formats numbers and dates in a general format that picks plain or scientific notation to fit the
 * available characters, optionally joined with prefix and suffix sections. Format first defers to
 * the base class and only handles values it leaves Unformatted. FormatNumber then formats the
 * sections, asks the width measurer how many characters remain, builds the digits with
 * ToShortStringUsingSignificants, and joins sign, prefix, number and suffix into one array. Digit
 * positions reported by the sections are shifted to their place in that array. The decimal
 * separator comes from the default visitor at construction and is replaced when Configure runs.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
///   The general number format, optionally enclosed by a prefix and a suffix section
/// </summary>
internal class GeneralNumberFormat : CaseInsensitiveMatcher
{
    /// <summary>
    /// Indexed by the number of available characters: a value at or above the entry cannot be shown
    /// in plain digits. The above-9999.5 path then switches to scientific notation, and the
    /// 1-to-9999.5 path returns null. For example, index 6 holds 999999.5, the smallest value that
    /// rounds to seven digits.
    /// </summary>
    private static readonly double[] RoundedPowers = new double[]
    {
        0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9.9999995e+06, 9.99999995e+07,
        9.999999995e+08, 9.9999999995e+09, 9.99999999995e+10, 9.999999999995e+11,
        9.9999999999995e+12, 9.99999999999995e+13, 9.999999999999995e+14, 1e+16
    };

    private CaseInsensitiveMatcher prefix;
    private CaseInsensitiveMatcher suffix;
    /// <summary>
    /// True when a prefix or suffix exists; only then does FormatNumber build a combined array and
    /// pass section text to the width measurer.
    /// </summary>
    private bool hasSections;
    /// <summary>
    /// Set when the prefix is a conditional section whose IsZero reports true; a negative value
    /// then overflows.
    /// </summary>
    private bool prefixTestsZero;
    private bool suffixTestsZero;
    /// <summary>
    /// Digit positions of the prefix followed by those of the suffix, handed to the writer; null
    /// when neither section reports digits.
    /// </summary>
    private int[] modifiers;
    /// <summary>
    /// Decimal separator, set from the default visitor in the constructor and replaced by
    /// Configure.
    /// </summary>
    private char decSep;

    internal GeneralNumberFormat(FormatContext context,
        CaseInsensitiveMatcher prefix,
        CaseInsensitiveMatcher suffix)
        : base(context, "")
    {
        // Seeds decSep from the default visitor so formatting works before Configure is called.
        ApplySymbols(FormatUtil.GetDefaultVisitor());
        this.prefix = prefix;
        this.suffix = suffix;

        this.hasSections = false;
        this.prefixTestsZero = false;
        this.suffixTestsZero = false;
        if (prefix != null)
        {
            this.hasSections = true;
            if (prefix.GetSectionKind() == ValueKind3.Conditional && ((IZeroTestable)prefix).IsZero())
                this.prefixTestsZero = true;
            // Keeps the array the prefix returns; the suffix branch below copies it or appends to
            // it, so prefix positions come first.
            if (prefix.GetDigits() != null)
                this.modifiers = prefix.GetDigits();
        }
        if (suffix != null)
        {
            this.hasSections = true;
            if (suffix.GetSectionKind() == ValueKind3.Conditional && ((IZeroTestable)suffix).IsZero())
                this.suffixTestsZero = true;
            if (suffix.GetDigits() != null)
            {
                if (this.modifiers == null)
                {
                    this.modifiers = new int[suffix.GetDigits().Length];
                    Array.Copy(suffix.GetDigits(), this.modifiers, modifiers.Length);
                }
                else
                {
                    // For example, prefix digits {1,2} and suffix digits {5} become {1,2,5}.
                    int[] combi = new int[modifiers.Length + suffix.GetDigits().Length];
                    Array.Copy(modifiers, combi, modifiers.Length);
                    Array.Copy(suffix.GetDigits(), 0, combi, modifiers.Length, suffix.GetDigits().Length);
                    modifiers = combi;
                }
            }
        }
    }

    internal override int[] GetDigits()
    {
        return this.modifiers;
    }

    protected override void Print(char[] format, int offset, int length) { }

    /// <summary>
    ///   Formats a number, or the serial number of a date, in the general format
    /// </summary>
    /// <param name="source">the formatting source</param>
    /// <param name="valueTypeCode">the type of the value</param>
    /// <param name="value">the value to format</param>
    public override FormatWriter Format(FormatSource source, TypeCode valueTypeCode, object value)
    {
        // Only a result the base class leaves Unformatted falls through to general formatting.
        FormatWriter writer = base.Format(source, valueTypeCode, value);
        if (writer.GetKind() != ValueKind3.Unformatted)
            return writer;

        switch (valueTypeCode)
        {
            // Int32 is widened to double so both share FormatNumber; DateTime is converted with
            // ToSerialNumber first, and other type codes go to WriteDefault.
            case TypeCode.Int32:
                {
                    int intValue = (int)value;
                    FormatNumber(source, (double)intValue, writer);
                    return writer;
                }
            case TypeCode.Double:
                FormatNumber(source, (double)value, writer);
                return writer;
            case TypeCode.DateTime:
                FormatNumber(source, ToSerialNumber((DateTime)value), writer);
                return writer;
            default:
                WriteDefault(value, valueTypeCode, writer);
                return writer;
        }
    }

    /// <summary>
    /// Formats a double into the given writer, together with the prefix and suffix sections
    /// </summary>
    /// <param name="source">the formatting source</param>
    /// <param name="value">the value to print</param>
    /// <param name="writer">the writer that receives the result</param>
    private void FormatNumber(FormatSource source, double value, FormatWriter writer)
    {
        // The number is formatted as an absolute value, and the minus sign is added only after the
        // digits and sections are built.
        bool isNegative = false;
        if (value < 0)
        {
            isNegative = true;
            value = -value;// remove the sign
        }
        else
            isNegative = false;

        FormatWriter valPrefix = null;
        FormatWriter valSuffix = null;
        if (hasSections)
        {
            // A conditional section that tests for zero cannot take a negative value, so the whole
            // result becomes the source's overflow value.
            if (isNegative && (prefixTestsZero || suffixTestsZero))
            {
                writer.SetOverflow(source.GetOverflowValue());
                return;
            }
            if (prefix != null)
            {
                // Each section receives the absolute value, and an overflowing section overflows
                // the whole result.
                valPrefix = prefix.Format(source, TypeCode.Double, value);
                if (valPrefix.HasOverflow())
                {
                    writer.SetOverflow(source.GetOverflowValue());
                    return;
                }
            }
            if (suffix != null)
            {
                valSuffix = suffix.Format(source, TypeCode.Double, value);
                if (valSuffix.HasOverflow())
                {
                    writer.SetOverflow(source.GetOverflowValue());
                    return;
                }
            }
        }

        int significantDigits;
        // With a width measurer, the characters left for the number depend on the section texts
        // and on the sign; without one, the default visitor supplies a fixed count.
        if (source.GetWidthMeasurer() != null)
        {
            StringBuilder sectionText = null;
            if (hasSections)
            {
                sectionText = new StringBuilder();
                if (valPrefix != null)
                    sectionText.Append(valPrefix.GetText(0, false));
                if (valSuffix != null)
                    sectionText.Append(valSuffix.GetText(0, false));
            }
            significantDigits = source.GetWidthMeasurer().GetAvailableDigits(sectionText == null ? null : sectionText.ToString(), isNegative);
        }
        else
            significantDigits = FormatUtil.GetDefaultVisitor().GetSignificantDigits();

        // Fewer than one character means nothing fits, so the result is the overflow value.
        if (significantDigits < 1)
        {
            writer.SetOverflow(source.GetOverflowValue());
            return;
        }

        string text = null;
        // Zero bypasses ToShortStringUsingSignificants, whose logarithm steps are undefined at
        // zero.
        if (value == 0)
            text = RecordTableEnumerator.b("༾", 17);
        else
        {
            // A null result means the value cannot fit in significantDigits characters.
            text = ToShortStringUsingSignificants(source, value, significantDigits);
            if (text == null)
            {
                writer.SetOverflow(source.GetOverflowValue());
                return;
            }
        }

        char[] dest = text.ToCharArray();
        if (hasSections)
        {
            // Sized for an optional sign, the prefix chars, the number chars and the suffix chars,
            // in that order.
            char[] combined = new char[(isNegative ? 1 : 0)
                + (valPrefix == null || valPrefix.GetChars() == null ? 0 : valPrefix.GetChars().Length)
                + dest.Length
                + (valSuffix == null || valSuffix.GetChars() == null ? 0 : valSuffix.GetChars().Length)];
            // The writer receives the combined digit array; the entries for each section are then
            // rewritten with positions shifted to where that section lands in combined.
            if (modifiers != null)
                writer.SetDigits(modifiers);

            int pos = 0;
            if (isNegative)
            {
                combined[0] = '-';
                pos = 1;
            }

            int digitIndex = 0;
            if (valPrefix != null)
            {
                if (valPrefix.GetDigits() != null)
                {
                    digitIndex = valPrefix.GetDigits().Length;
                    // With a leading minus, every prefix digit position moves one place right, so
                    // position 0 becomes 1. Without a sign, positions are copied into modifiers
                    // only when its length differs from the prefix's.
                    if (pos > 0)
                    {
                        for (int ind = 0; ind < digitIndex; ind++)
                            writer.SetDigit(ind, valPrefix.GetDigit(ind) + pos);
                    }
                    else if (digitIndex != modifiers.Length)
                        Array.Copy(valPrefix.GetDigits(), modifiers, digitIndex);
                }
                char[] prefixChars = valPrefix.GetChars();
                if (prefixChars != null)
                {
                    Array.Copy(prefixChars, 0, combined, pos, prefixChars.Length);
                    pos += prefixChars.Length;
                }
            }

            Array.Copy(dest, 0, combined, pos, dest.Length);
            pos += dest.Length;

            if (valSuffix != null)
            {
                // Suffix entries follow the prefix entries in the writer's digit list and are
                // offset by pos, the suffix's start in combined. For example, a sign, a 2-char
                // prefix and a 5-char number move a suffix digit at 0 to 8.
                int count = valSuffix.GetDigitCount();
                for (int ind = 0; ind < count; ind++)
                {
                    writer.SetDigit(digitIndex, valSuffix.GetDigit(ind) + pos);
                    digitIndex++;
                }
                char[] suffixChars = valSuffix.GetChars();
                if (suffixChars != null)
                {
                    Array.Copy(suffixChars, 0, combined, pos, suffixChars.Length);
                    pos += suffixChars.Length;
                }
            }
            dest = combined;
        }
        else if (isNegative)
        {
            char[] tempDest;
            tempDest = new char[dest.Length + 1];
            tempDest[0] = '-';
            Array.Copy(dest, 0, tempDest, 1, dest.Length);
            dest = tempDest;
        }

        writer.SetResult(ValueKind3.Text, dest);
    }

    /// <summary>
    ///   Formats a positive double with the given number of significant characters
    /// </summary>
    /// <param name="source">the formatting source</param>
    /// <param name="value">the value to print</param>
    /// <param name="significantDigits">the number of characters available</param>
    /// <returns>the text, or null if the value does not fit</returns>
    string ToShortStringUsingSignificants(FormatSource source, double value, int significantDigits)
    {
        // Zero is handled apart because Math.Log10 of zero is negative infinity.
        if (value == 0)
            return RecordTableEnumerator.b("̲", 5);

        // Values from 9999.5 up use plain digits while RoundedPowers allows, otherwise scientific
        // notation; with fewer than five characters neither form is attempted and null signals
        // overflow.
        if (value >= 9999.5)
        {
            if (significantDigits < 5)
                return null;

            StringBuilder sb = new StringBuilder(significantDigits);
            // The exponent is the integer digit count minus one, for example 6 for 1234567.
            int exponent = (int)Math.Log10(value);
            if (value >= RoundedPowers[significantDigits])
            {
                //set to scientific notation
                significantDigits -= exponent > 99 ? 7 : 6;
                if (significantDigits <= 0)
                    value /= Math.Pow(10.0D, exponent);
                else
                    value /= Math.Pow(10.0D, exponent - significantDigits);

                sb.Append((long)(value + 0.5D));
                // A rounding carry, such as 9.6 rounding to 10, adds a digit, so the exponent
                // grows by one.
                if (sb.Length > (significantDigits > 0 ? (significantDigits + 1) : 1))
                    exponent++;

                RemoveTrailingZeros(sb, 0);
                AppendExponent(sb, exponent);
                return sb.ToString();
            }

            // Scales the value so the rounded integer holds significantDigits-1 digits, leaving
            // one character for the separator; for example, 1234567 with 10 characters is scaled
            // by 100 to 123456700.
            if (significantDigits > exponent + 2)
                value *= Math.Pow(10.0D, significantDigits - (exponent + 2));

            sb.Append((long)(value + 0.5D));
            // A longer integer means rounding carried into a new integer digit, so one more digit
            // sits before the separator.
            if (sb.Length > (significantDigits >= exponent + 2 ? (significantDigits - 1) : significantDigits))
                exponent++;

            // Zeros are trimmed only after the integer digits, so 123456700 becomes 1234567 and no
            // separator is inserted.
            RemoveTrailingZeros(sb, exponent);
            if (sb.Length > exponent + 1)
                sb.Insert(exponent + 1, decSep);
            return sb.ToString();
        }
        else if (value < 1)
        {
            // For values below 1, exponent counts the places to the first significant digit, for
            // example 2 for 0.0123.
            int exponent = -(int)Math.Floor(Math.Log10(value));
            // Fixed point is tried only while the leading zeros leave room for digits.
            if (exponent < significantDigits - 1)
            {
                StringBuilder fractionBuilder = new StringBuilder(significantDigits);
                // For example, 0.0123 with 6 characters writes the zero prefix 0.0, appends
                // 0.0123·10^4 rounded to 123, and returns 0.0123.
                if (significantDigits < 5 || exponent < 4 || significantDigits == 6)
                {
                    Append0Fraction(fractionBuilder, exponent);
                    int startFraction = fractionBuilder.Length;
                    fractionBuilder.Append((long)(value * Math.Pow(10.0D, significantDigits - 2) + 0.5D));
                    // Extra digits mean rounding carried into a shorter zero prefix. For
                    // 0.0999999, the digits 1000 follow 0.0, the zero before them is removed, and
                    // trimming leaves 0.1. For 0.999999 (exponent 1), the 0 and separator are
                    // dropped and 10000 trims to 1.
                    if (fractionBuilder.Length - startFraction > significantDigits - 1 - exponent)
                    {
                        if (exponent <= 1)
                        {
                            fractionBuilder.Remove(0, 2);
                            startFraction = 0;
                        }
                        else
                        {
                            fractionBuilder.Remove(startFraction - 1, 1);
                            startFraction -= 2;
                        }
                    }
                    RemoveTrailingZeros(fractionBuilder, startFraction);
                    return fractionBuilder.ToString();
                }

                // When the rounded mantissa has more than significantDigits-5 digits, the result
                // is 0, the separator, two zeros and the mantissa's first digit.
                if (exponent == 4)
                {
                    long mantissa = (long)(value * Math.Pow(10.0D, significantDigits - 2) + 0.5D);
                    String buf = mantissa.ToString();
                    if (buf.Length > significantDigits - 5)
                    {
                        Append0Fraction(fractionBuilder, 3);
                        fractionBuilder.Append(buf[0]);
                        return fractionBuilder.ToString();
                    }
                }

                // Scales the value so its integer part has significantDigits-5 digits when more
                // than six characters exist, or one digit otherwise.
                if (significantDigits > 6)
                    value *= Math.Pow(10.0D, significantDigits + exponent - 6);
                else
                    value *= Math.Pow(10.0D, exponent);

                fractionBuilder.Append((long)(value + 0.5D));
                bool normalizeFraction = false;
                // More digits than significantDigits-5 force scientific notation with the exponent
                // reduced by one.
                if (fractionBuilder.Length > significantDigits - 5)
                {
                    exponent--;
                    normalizeFraction = true;
                }
                RemoveTrailingZeros(fractionBuilder, 0);
                // Scientific notation is also used when the digits would not fit after the zeros;
                // otherwise they follow a 0, the separator and exponent-1 zeros.
                if (normalizeFraction || fractionBuilder.Length >= significantDigits - exponent)
                    AppendExponent(fractionBuilder, -exponent);
                else
                {
                    string digits = fractionBuilder.ToString();
                    fractionBuilder.Length = 0;
                    Append0Fraction(fractionBuilder, exponent);
                    fractionBuilder.Append(digits);
                }
                return fractionBuilder.ToString();
            }

            // The value is too small for fixed point; with under five characters it gets the same
            // text as zero.
            if (significantDigits < 5)
                return RecordTableEnumerator.b("̲", 5);

            StringBuilder mini = new StringBuilder(significantDigits);
            // As in the large-value path, the exponent part takes six or seven characters. For
            // example, 1.5e-7 with 6 characters leaves 0, is scaled by 10^7 to 1.5, rounds to 2
            // and gives 2 with exponent -07.
            significantDigits -= exponent > 99 ? 7 : 6;
            if (significantDigits <= 0)
                value *= Math.Pow(10.0D, exponent);
            else
                value *= Math.Pow(10.0D, significantDigits + exponent);

            mini.Append((long)(value + 0.5D));
            // A rounding carry, such as 9.7 rounding to 10, moves the first digit one place up, so
            // the negative exponent shrinks.
            if (mini.Length > (significantDigits > 0 ? (significantDigits + 1) : 1))
                exponent--;

            RemoveTrailingZeros(mini, 0);
            AppendExponent(mini, -exponent);
            return mini.ToString();
        }
        else
        {
            // Between 1 and 9999.5 plain notation is used; a value that would round to more digits
            // than fit returns null, for example 9.5 with 1 character.
            if (value >= RoundedPowers[significantDigits])
                return null;

            // The exponent is the integer digit count minus one, found by comparison.
            int exponent;// find number of exponents
            if (value >= 1000D)
                exponent = 3;
            else if (value >= 100D)
                exponent = 2;
            else if (value >= 10D)
                exponent = 1;
            else
                exponent = 0;

            // For example, 123.456 with 6 characters is scaled by 100 to 12345.6, rounds to 12346,
            // and gets the separator after three digits: 123.46.
            if (significantDigits > exponent + 2)
                value *= Math.Pow(10.0D, significantDigits - exponent - 2);

            StringBuilder mantissa = new StringBuilder(significantDigits);
            mantissa.Append((long)(value + 0.5D));
            // A carry such as 9.99999 with 6 characters, which rounds to 100000, adds an integer
            // digit; trimming down to two digits then leaves 10.
            if (mantissa.Length > (significantDigits >= exponent + 2 ? (significantDigits - 1) : significantDigits))
                exponent++;

            RemoveTrailingZeros(mantissa, exponent);
            if (mantissa.Length > exponent + 1)
                mantissa.Insert(exponent + 1, decSep);
            return mantissa.ToString();
        }
    }

    /// <summary>
    ///   Appends a leading zero, the decimal separator and further zeros
    /// </summary>
    /// <param name="buf">the buffer to append to</param>
    /// <param name="frac">number of zeros, the leading one included</param>
    private void Append0Fraction(StringBuilder buf, int frac)
    {
        // For example, frac 2 gives 0, the separator and one zero, while frac 1 gives only 0 and
        // the separator.
        buf.Append('0');
        buf.Append(decSep);
        for (int ind = 1; ind < frac; ind++)
            buf.Append('0');
    }

    /// <summary>
    /// Deletes Zeros from a string builder from end to a given minimum length
    /// </summary>
    /// <param name="buf"></param>
    /// <param name="min"></param>
    void RemoveTrailingZeros(StringBuilder buf, int min)
    {
        int strLen;
        strLen = buf.Length - 1;
        // Stops at index min, so at least min+1 characters stay: 12300 with min 1 becomes 123, and
        // 10000 with min 0 becomes 1. An empty buffer stays empty.
        while (strLen > min)
        {
            if (((char)buf[strLen]) != '0')
                break;
            strLen--;
        }
        buf.Length = strLen + 1;
    }

    /// <summary>
    ///   Inserts the decimal separator after the first digit and appends the exponent
    /// </summary>
    /// <param name="buf">the string builder to append to</param>
    /// <param name="exp">the exponent</param>
    private void AppendExponent(StringBuilder buf, int exp)
    {
        // A single digit gets no separator. The marker text follows, then an explicit sign and the
        // exponent padded to at least two digits, so 6 is written as +06.
        if (buf.Length > 1)
            buf.Insert(1, decSep);
        buf.Append(RecordTableEnumerator.b("礻", 14));
        if (exp < 0)
        {
            buf.Append('-');
            exp = -exp;
        }
        else
            buf.Append('+');

        if (exp < 10)
            buf.Append('0');
        buf.Append(exp);
    }

    #region properties-declarations, misc

    public override ValueKind3 ResultKind
    {
        get
        {
            return ValueKind3.General;
        }
    }

    private void ApplySymbols(FormatVisitor visitor)
    {
        decSep = visitor.GetNumberSymbols().GetDecimalSeparator();
    }

    /// <summary>
    /// Reapplies the visitor's decimal separator, replacing the default one set in the constructor.
    /// </summary>
    public override void Configure(FormatVisitor visitor)
    {
        ApplySymbols(visitor);
    }

    #endregion
}
