/*
 * Formats numbers, and dates as serial numbers, as general-style text with a limited count of
 * significant digits, optionally between a prefix and a suffix formatter. Format gives the base
 * class the first attempt, then FormatNumber strips the sign, formats both affixes with the
 * absolute value, picks a precision, and calls FormatDigits to build the digit text. FormatDigits
 * chooses fixed or exponent form by magnitude, rounds by scaling to a whole number, and trims
 * trailing zeros through the helpers at the end. The decimal separator is read from settings at
 * construction and again on each Initialize call, so output uses the last separator loaded.
 */
using System;
using System.Text;

internal class DecimalFormatter : FormatUtility
{
    /// <summary>
    /// Indexed by precision: FormatDigits compares the absolute value with the entry for the
    /// current precision to move values of 9999.5 or more to exponent form and to reject smaller
    /// ones with null.
    /// </summary>
    private static readonly double[] roundingLimits;

    private readonly FormatUtility prefix;
    private readonly FormatUtility suffix;
    private string decimalSeparator;
    private int[] digits;
    /// <summary>
    /// Set when the prefix is a literal part whose IsZero test holds; FormatNumber then returns the
    /// error text for any negative value, and suffixRejectsNegative does the same for the suffix.
    /// </summary>
    private bool prefixRejectsNegative;
    private bool suffixRejectsNegative;
    /// <summary>
    /// True when either affix exists; it makes FormatNumber join sign, prefix, number and suffix
    /// into one buffer.
    /// </summary>
    private bool hasAffixes;

    static DecimalFormatter()
    {
        roundingLimits = new double[]
        {
            0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9.9999995e+06, 9.99999995e+07,
            9.999999995e+08, 9.9999999995e+09, 9.99999999995e+10, 9.999999999995e+11,
            9.9999999999995e+12, 9.99999999999995e+13, 9.999999999999995e+14, 1e+16
        };
    }

    /// <summary>
    /// The base receives an empty pattern, so ParsePattern has nothing to read; either affix may be
    /// null.
    /// </summary>
    internal DecimalFormatter(FormatContext context, FormatUtility prefix, FormatUtility suffix) : base(context, "")
    {
        LoadSeparator(Context.GetSettings());
        this.prefix = prefix;
        this.suffix = suffix;
        hasAffixes = false;
        prefixRejectsNegative = false;
        suffixRejectsNegative = false;

        if (prefix != null)
        {
            hasAffixes = true;
            // The cast requires a literal affix to implement IZeroTest, otherwise it throws
            // InvalidCastException.
            if (prefix.ElementKind == FormatPartKind.Literal && ((IZeroTest)prefix).IsZero())
            {
                prefixRejectsNegative = true;
            }
            if (prefix.Digits != null)
            {
                // Takes the prefix's array itself, while the suffix branch below copies its array.
                digits = prefix.Digits;
            }
        }

        if (suffix != null)
        {
            hasAffixes = true;
            if (suffix.ElementKind == FormatPartKind.Literal && ((IZeroTest)suffix).IsZero())
            {
                suffixRejectsNegative = true;
            }
            if (suffix.Digits != null)
            {
                if (digits == null)
                {
                    digits = new int[suffix.Digits.Length];
                    Array.Copy(suffix.Digits, digits, digits.Length);
                }
                else
                {
                    // With both affixes the list holds the prefix entries first, then the suffix
                    // entries, so [1,2] and [5] give [1,2,5].
                    int[] combined = new int[digits.Length + suffix.Digits.Length];
                    Array.Copy(digits, combined, digits.Length);
                    Array.Copy(suffix.Digits, 0, combined, digits.Length, suffix.Digits.Length);
                    digits = combined;
                }
            }
        }
    }

    internal override int[] Digits
    {
        get { return digits; }
    }

    public override FormatPartKind Kind
    {
        get { return FormatPartKind.General; }
    }

    protected override void ParsePattern(char[] pattern, int start, int length)
    {
    }

    /// <summary>
    /// Only a result the base still marks Unresolved is formatted here. Int32 is widened and
    /// DateTime goes through ToSerialNumber, so all three reach FormatNumber as a double; other
    /// types go to FormatOther.
    /// </summary>
    public override DigitBuffer Format(FormatState state, TypeCode typeCode, object value)
    {
        DigitBuffer result = base.Format(state, typeCode, value);
        if (result.GetKind() != FormatPartKind.Unresolved)
        {
            return result;
        }

        switch (typeCode)
        {
            case TypeCode.Int32:
                int number = (int)value;
                FormatNumber(state, (double)number, result);
                return result;
            case TypeCode.Double:
                FormatNumber(state, (double)value, result);
                return result;
            case TypeCode.DateTime:
                FormatNumber(state, ToSerialNumber((DateTime)value), result);
                return result;
            default:
                base.FormatOther(value, typeCode, result);
                return result;
        }
    }

    /// <summary>
    /// Reloads only the separator; without a precision provider the precision is still read through
    /// Context.
    /// </summary>
    public override void Initialize(FormatSettings settings)
    {
        LoadSeparator(settings);
    }

    private void LoadSeparator(FormatSettings settings)
    {
        decimalSeparator = settings.GetNumberFormat().GetDecimalSeparator();
    }

    /// <summary>
    /// Works on the absolute value and adds the '-' at the end, so the affixes and FormatDigits
    /// never see a negative number. Each failure writes the state's error text into result and
    /// returns early.
    /// </summary>
    private void FormatNumber(FormatState state, double value, DigitBuffer result)
    {
        bool negative;
        if (value < 0d)
        {
            negative = true;
            value = -value;
        }
        else
        {
            negative = false;
        }

        DigitBuffer prefixResult = null;
        DigitBuffer suffixResult = null;

        // Checked before either affix runs, so this case fails without formatting anything.
        if (hasAffixes && negative && (prefixRejectsNegative || suffixRejectsNegative))
        {
            result.SetError(state.GetErrorText());
            return;
        }

        if (prefix != null)
        {
            // An error from either affix turns the whole result into the error text.
            prefixResult = prefix.Format(state, TypeCode.Double, (object)value);
            if (prefixResult.HasError())
            {
                result.SetError(state.GetErrorText());
                return;
            }
        }

        if (suffix != null)
        {
            suffixResult = suffix.Format(state, TypeCode.Double, (object)value);
            if (suffixResult.HasError())
            {
                result.SetError(state.GetErrorText());
                return;
            }
        }

        int precision;
        // A provider from the state takes precedence and receives the joined prefix and suffix
        // text, or null when there are no affixes, along with the sign; otherwise the context
        // settings give the precision.
        if (state.GetPrecisionProvider() != null)
        {
            StringBuilder affixText = null;
            if (hasAffixes)
            {
                affixText = new StringBuilder();
                if (prefixResult != null)
                {
                    affixText.Append(prefixResult.GetText(0, false));
                }
                if (suffixResult != null)
                {
                    affixText.Append(suffixResult.GetText(0, false));
                }
            }
            precision = state.GetPrecisionProvider().GetPrecision(affixText == null ? null : affixText.ToString(), negative);
        }
        else
        {
            precision = Context.GetSettings().GetPrecision();
        }

        if (precision < 1)
        {
            result.SetError(state.GetErrorText());
            return;
        }

        string text;
        // Zero skips FormatDigits and uses the fixed text from RecordTableEnumerator.b;
        // FormatDigits returns null when the value cannot be shown at this precision.
        if (value == 0d)
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
        }
        else
        {
            text = FormatDigits(state, value, precision);
            if (text == null)
            {
                result.SetError(state.GetErrorText());
                return;
            }
        }

        char[] chars = text.ToCharArray();
        if (hasAffixes)
        {
            // The buffer holds an optional sign, the prefix characters, the number and the suffix
            // characters, filled in that order; offset marks the next free index.
            int signLength = negative ? 1 : 0;
            char[] buffer = new char[signLength
                + (prefixResult == null || prefixResult.GetChars() == null ? 0 : prefixResult.GetChars().Length)
                + chars.Length
                + (suffixResult == null || suffixResult.GetChars() == null ? 0 : suffixResult.GetChars().Length)];

            if (digits != null)
            {
                result.SetDigits(digits);
            }

            int offset = 0;
            if (negative)
            {
                buffer[0] = '-';
                offset = 1;
            }

            // position counts the prefix positions placed, so suffix positions follow them; with a
            // sign each prefix position is shifted by one for the leading '-'.
            int position = 0;
            if (prefixResult != null)
            {
                if (prefixResult.GetPositions() != null)
                {
                    position = prefixResult.GetPositions().Length;
                    if (offset > 0)
                    {
                        for (int index = 0; index < position; index++)
                        {
                            result.SetPosition(index, prefixResult.GetPosition(index) + offset);
                        }
                    }
                    else if (position != digits.Length)
                    {
                        Array.Copy(prefixResult.GetPositions(), digits, position);
                    }
                }

                char[] prefixChars = prefixResult.GetChars();
                if (prefixChars != null)
                {
                    Array.Copy(prefixChars, 0, buffer, offset, prefixChars.Length);
                    offset += prefixChars.Length;
                }
            }

            Array.Copy(chars, 0, buffer, offset, chars.Length);
            offset += chars.Length;

            if (suffixResult != null)
            {
                int count = suffixResult.GetPositionCount();
                for (int index = 0; index < count; index++)
                {
                    // Suffix positions are relative to the suffix text; adding offset makes them
                    // buffer indexes, e.g. a sign, a 2-char prefix and a 5-char number put suffix
                    // position 0 at index 8.
                    result.SetPosition(position, suffixResult.GetPosition(index) + offset);
                    position++;
                }

                char[] suffixChars = suffixResult.GetChars();
                if (suffixChars != null)
                {
                    Array.Copy(suffixChars, 0, buffer, offset, suffixChars.Length);
                    offset += suffixChars.Length;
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

        result.SetResult(FormatPartKind.Number, chars);
    }

    /// <summary>
    /// Builds unsigned digit text for a positive value, or null when it cannot fit. Each branch
    /// scales the value so that adding 0.5 and casting to long leaves the wanted digits, detects a
    /// carry when rounding adds a digit, trims trailing zeros, then places the separator or an
    /// exponent.
    /// </summary>
    private string FormatDigits(FormatState state, double value, int precision)
    {
        if (value == 0d)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        }

        if (value >= 9999.5)
        {
            if (precision < 5)
            {
                return null;
            }

            StringBuilder builder = new StringBuilder(precision);
            // exponent is the integer digit count minus one, e.g. 5 for 123456.
            int exponent = (int)Math.Log10(value);
            // Exponent form reserves 6 characters, or 7 for a three-digit exponent, and scales to
            // precision+1 digits. E.g. 1.5e20 at precision 11: precision 5, dividing by 10^15
            // gives 150000, trimmed to 15, shown as 1.5 with exponent +20.
            if (value >= roundingLimits[precision])
            {
                precision -= exponent > 99 ? 7 : 6;
                if (precision > 0)
                {
                    value /= Math.Pow(10d, (double)(exponent - precision));
                }
                else
                {
                    value /= Math.Pow(10d, (double)exponent);
                }
                builder.Append((long)(value + 0.5));
                // Rounding up to an extra digit means the next power of ten, so the exponent grows
                // by one.
                if (builder.Length > (precision > 0 ? precision + 1 : 1))
                {
                    exponent++;
                }
                TrimTrailingZeros(builder, 0);
                AppendExponent(builder, exponent);
                return builder.ToString();
            }

            // Fixed form keeps precision-1 significant digits: 123456 at precision 11 is scaled by
            // 10^4 to 1234560000, trimmed no further than index 5 to 123456, and gets no separator
            // since no fraction digits remain.
            if (precision > exponent + 2)
            {
                value *= Math.Pow(10d, (double)(precision - (exponent + 2)));
            }
            builder.Append((long)(value + 0.5));
            // An extra digit means rounding carried into a new integer digit, so the separator
            // moves right by one.
            if (builder.Length > (precision >= exponent + 2 ? precision - 1 : precision))
            {
                exponent++;
            }
            TrimTrailingZeros(builder, exponent);
            if (builder.Length > exponent + 1)
            {
                builder.Insert(exponent + 1, decimalSeparator);
            }
            return builder.ToString();
        }

        if (value < 1d)
        {
            // zeros is the place of the first significant digit after the separator: 0.5 gives 1,
            // 0.05 gives 2.
            int zeros = -(int)Math.Floor(Math.Log10(value));
            // A first significant digit at place precision-1 or later needs exponent form, or the
            // fixed text from RecordTableEnumerator.b below precision 5. E.g. 1.5e-12 at precision
            // 11: zeros 12, precision 5, scaled by 10^17 to 150000, shown as 1.5 with exponent
            // -12.
            if (zeros >= precision - 1)
            {
                if (precision < 5)
                {
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
                }

                StringBuilder scientific = new StringBuilder(precision);
                precision -= zeros > 99 ? 7 : 6;
                if (precision > 0)
                {
                    value *= Math.Pow(10d, (double)(precision + zeros));
                }
                else
                {
                    value *= Math.Pow(10d, (double)zeros);
                }
                scientific.Append((long)(value + 0.5));
                // A carry rounded the value up to the next power of ten, so the exponent's
                // magnitude drops by one.
                if (scientific.Length > (precision > 0 ? precision + 1 : 1))
                {
                    zeros--;
                }
                TrimTrailingZeros(scientific, 0);
                AppendExponent(scientific, -zeros);
                return scientific.ToString();
            }

            StringBuilder fraction = new StringBuilder(precision);
            // Plain fraction: a leading part from AppendLeadingZeros, then the value scaled by
            // 10^(precision-2). E.g. 0.05 at precision 11 gives 0.0 plus 50000000, trimmed back to
            // 0.05; trimming stops at start so leading zeros stay.
            if (precision < 5 || zeros < 4 || precision == 6)
            {
                AppendLeadingZeros(fraction, zeros);
                int start = fraction.Length;
                fraction.Append((long)(value * Math.Pow(10d, (double)(precision - 2)) + 0.5));
                // Too many digits means rounding carried one place left: with zeros 1 the leading
                // 0 and separator go (0.99999999999 becomes 1), otherwise one leading zero goes
                // (0.0999999999999 becomes 0.1).
                if (fraction.Length - start > precision - 1 - zeros)
                {
                    if (zeros <= 1)
                    {
                        fraction.Remove(0, 2);
                        start = 0;
                    }
                    else
                    {
                        fraction.Remove(start - 1, 1);
                        start -= 2;
                    }
                }
                TrimTrailingZeros(fraction, start);
                return fraction.ToString();
            }

            // At exactly four places, a rounded value longer than precision-5 digits becomes 0.000
            // plus its first digit, e.g. 0.00099999999999 at precision 11 gives 0.0001.
            if (zeros == 4)
            {
                long scaled = (long)(value * Math.Pow(10d, (double)(precision - 2)) + 0.5);
                string rounded = scaled.ToString();
                if (rounded.Length > precision - 5)
                {
                    AppendLeadingZeros(fraction, 3);
                    fraction.Append(rounded[0]);
                    return fraction.ToString();
                }
            }

            // The value is scaled to precision-5 significant digits; a carry past that count
            // forces exponent form.
            if (precision > 6)
            {
                value *= Math.Pow(10d, (double)(precision + zeros - 6));
            }
            else
            {
                value *= Math.Pow(10d, (double)zeros);
            }
            fraction.Append((long)(value + 0.5));
            bool useExponent = false;
            if (fraction.Length > precision - 5)
            {
                zeros--;
                useExponent = true;
            }
            TrimTrailingZeros(fraction, 0);
            // Short enough results stay fixed: 0.00012345 at precision 11 gives 12345, 5 digits
            // under 7, so 0.00012345; 0.0000012345 has zeros 6, fails the test, and becomes 1.2345
            // with exponent -06.
            if (!useExponent && fraction.Length < precision - zeros)
            {
                string significant = fraction.ToString();
                fraction.Length = 0;
                AppendLeadingZeros(fraction, zeros);
                fraction.Append(significant);
                return fraction.ToString();
            }
            AppendExponent(fraction, -zeros);
            return fraction.ToString();
        }

        if (value >= roundingLimits[precision])
        {
            return null;
        }

        // integerDigits is the integer digit count minus one, from 0 below 10 up to 3 from 1000.
        int integerDigits;
        if (value >= 1000d)
        {
            integerDigits = 3;
        }
        else if (value >= 100d)
        {
            integerDigits = 2;
        }
        else if (value >= 10d)
        {
            integerDigits = 1;
        }
        else
        {
            integerDigits = 0;
        }

        // E.g. 12.345 at precision 11: integerDigits 1, scaled by 10^8 to 1234500000, trimmed to
        // 12345, separator inserted at index 2, giving 12.345.
        if (precision > integerDigits + 2)
        {
            value *= Math.Pow(10d, (double)(precision - integerDigits - 2));
        }
        StringBuilder plain = new StringBuilder(precision);
        plain.Append((long)(value + 0.5));
        if (plain.Length > (precision >= integerDigits + 2 ? precision - 1 : precision))
        {
            integerDigits++;
        }
        TrimTrailingZeros(plain, integerDigits);
        if (plain.Length > integerDigits + 1)
        {
            plain.Insert(integerDigits + 1, decimalSeparator);
        }
        return plain.ToString();
    }

    /// <summary>
    /// Drops trailing '0' characters but never the one at minimumIndex or before it; an empty
    /// builder stays empty.
    /// </summary>
    private void TrimTrailingZeros(StringBuilder builder, int minimumIndex)
    {
        int last = builder.Length - 1;
        while (last > minimumIndex && builder[last] == '0')
        {
            last--;
        }
        builder.Length = last + 1;
    }

    /// <summary>
    /// Writes 0, the separator and count-1 zeros, so the next digit lands at place count; a count
    /// of 0 or 1 gives only 0 and the separator.
    /// </summary>
    private void AppendLeadingZeros(StringBuilder builder, int count)
    {
        builder.Append('0');
        builder.Append(decimalSeparator);
        for (int index = 1; index < count; index++)
        {
            builder.Append('0');
        }
    }

    /// <summary>
    /// Puts the separator after the first digit when more follow, then the marker text from
    /// RecordTableEnumerator.b, a sign, and the exponent padded to two digits, so -6 becomes -06.
    /// </summary>
    private void AppendExponent(StringBuilder builder, int exponent)
    {
        if (builder.Length > 1)
        {
            builder.Insert(1, decimalSeparator);
        }
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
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
}
