/*
 * Turns an Int32, Double or DateTime into general-style number text with a limited budget of
 * significant characters, optionally surrounded by prefix and suffix sections. Format lets the
 * base class try first and converts the value to a double only when the base reports Unhandled.
 * FormatNumber then removes the sign, formats the affixes, gets the budget from the writer and
 * calls FormatGeneral. It joins sign, prefix, digits and suffix into one char array for the sink
 * and shifts the affix position offsets. The decimal separator is set from defaults in the
 * constructor, and Configure replaces it for later calls.
 */
using System;
using System.Text;

internal class NumericFormatter
: FormatSection {
    private FormatSection prefix = null;
    private FormatSection suffix = null;
    private bool prefixHidesNegative;
    private bool suffixHidesNegative;
    private bool hasAffix;
    private int[] positions = null;
    private string decimalSeparator = null;
    private static double[] roundingLimits = null;

    /// <summary>
    /// hasAffix is set when either section is present. A Literal section whose FormatSectionInfo
    /// has a sign sets its HidesNegative flag. positions becomes the prefix offsets followed by the
    /// suffix offsets, so prefix [a,b] and suffix [c] give [a,b,c].
    /// </summary>
    internal NumericFormatter(FormatContext2 context, FormatSection prefixSection, FormatSection suffixSection)
        : base(context, "") {
        this.ApplyOptions(FormatDefaults.tny());
        this.prefix = prefixSection;
        this.suffix = suffixSection;
        this.hasAffix = false;
        this.prefixHidesNegative = false;
        this.suffixHidesNegative = false;
        if (prefixSection != null) {
            this.hasAffix = true;
            if (prefixSection.Kind == FormatTokenKind.Literal && ((FormatSectionInfo)prefixSection).HasSign) {
                this.prefixHidesNegative = true;
            }
            if (prefixSection.Positions != null) {
                this.positions = prefixSection.Positions;
            }
        }
        if (suffixSection != null) {
            this.hasAffix = true;
            if (suffixSection.Kind == FormatTokenKind.Literal && ((FormatSectionInfo)suffixSection).HasSign) {
                this.suffixHidesNegative = true;
            }
            if (suffixSection.Positions != null) {
                if (this.positions == null) {
                    this.positions = new int[suffixSection.Positions.Length];
                    Array.Copy(suffixSection.Positions, this.positions, this.positions.Length);
                } else {
                    int[] nArray = new int[this.positions.Length + suffixSection.Positions.Length];
                    Array.Copy(this.positions, nArray, this.positions.Length);
                    Array.Copy(suffixSection.Positions, 0, nArray, this.positions.Length, suffixSection.Positions.Length);
                    this.positions = nArray;
                }
            }
        }
    }

    internal override int[] Positions {
        get { return this.positions; }
    }

    protected override void AppendLiteral(char[] cArray, int n, int n2) {
    }

    public override FormatSink Format(FormatWriter writer, System.TypeCode typeCode, object value) {
        FormatSink sink = base.Format(writer, typeCode, value);
        // Any kind other than Unhandled means the base class already produced the output.
        if (sink.qjp() != FormatTokenKind.Unhandled) {
            return sink;
        }
        switch (typeCode) {
            // The boxed int must be unboxed as int before it is widened, because unboxing it
            // directly as double would throw InvalidCastException.
            case System.TypeCode.Int32:
                this.FormatNumber(writer, (double)(int)value, sink);
                return sink;
            case System.TypeCode.Double:
                this.FormatNumber(writer, (double)value, sink);
                return sink;
            case System.TypeCode.DateTime:
                this.FormatNumber(writer, this.ToSerialNumber((DateTime)value), sink);
                return sink;
            default:
                base.FormatDefault(value, typeCode, sink);
                return sink;
        }
    }

    /// <summary>
    /// The digits are built from the absolute value, and negative records whether a '-' goes in
    /// front.
    /// </summary>
    private void FormatNumber(FormatWriter writer, double n, FormatSink sink) {
        bool negative;
        if (n < 0d) {
            negative = true;
            n = -n;
        } else {
            negative = false;
        }
        FormatSink prefixSink = null;
        FormatSink suffixSink = null;
        if (this.hasAffix) {
            // A negative value cannot be shown when an affix literal carries its own sign, so
            // xsb() from the writer is passed to the sink and nothing is formatted.
            if (negative && (this.prefixHidesNegative || this.suffixHidesNegative)) {
                sink.qjn(writer.xsb());
                return;
            }
            if (this.prefix != null) {
                // Each affix section is formatted with the absolute value, and if its sink reports
                // qjn() the whole number is given up the same way.
                prefixSink = this.prefix.Format(writer, System.TypeCode.Double, n);
                if (prefixSink.qjn()) {
                    sink.qjn(writer.xsb());
                    return;
                }
            }
            if (this.suffix != null) {
                suffixSink = this.suffix.Format(writer, System.TypeCode.Double, n);
                if (suffixSink.qjn()) {
                    sink.qjn(writer.xsb());
                    return;
                }
            }
        }
        int digits;
        // The writer's xsa() works out the character budget from the combined prefix and suffix
        // text and the sign. Without it, the default qkw() is used, and a budget below 1 aborts.
        if (writer.xsa() != null) {
            StringBuilder affixText = null;
            if (this.hasAffix) {
                affixText = new StringBuilder();
                if (prefixSink != null) {
                    affixText.Append(prefixSink.qjn(0, false));
                }
                if (suffixSink != null) {
                    affixText.Append(suffixSink.qjn(0, false));
                }
            }
            digits = writer.xsa().GetSignificantDigits(affixText == null ? null : affixText.ToString(), negative);
        } else {
            digits = FormatDefaults.tny().qkw();
        }
        if (digits < 1) {
            sink.qjn(writer.xsb());
            return;
        }
        string text;
        // Zero skips FormatGeneral and uses a fixed string from FilePassRecord.b.
        if (n == 0d) {
            text = MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 6);
        } else {
            text = this.FormatGeneral(writer, n, digits);
            // A null result means the value cannot fit in the budget.
            if (text == null) {
                sink.qjn(writer.xsb());
                return;
            }
        }
        char[] chars = text.ToCharArray();
        if (this.hasAffix) {
            // The size is the sign, plus the prefix chars, plus the digits, plus the suffix chars.
            // For example, a negative value with prefix "$" and digits "12.5" needs 6 slots for
            // "-$12.5".
            char[] result = new char[(negative ? 1 : 0)
                + (prefixSink == null || prefixSink.qjq() == null ? 0 : prefixSink.qjq().Length)
                + chars.Length
                + (suffixSink == null || suffixSink.qjq() == null ? 0 : suffixSink.qjq().Length)];
            if (this.positions != null) {
                sink.qjn(this.positions);
            }
            int length = 0;
            if (negative) {
                result[0] = '-';
                length = 1;
            }
            int count = 0;
            if (prefixSink != null) {
                // count holds how many position slots the prefix used, so suffix offsets are
                // stored in the slots after them. When a sign was written, each prefix offset
                // moves right by one.
                if (prefixSink.qjt() != null) {
                    count = prefixSink.qjt().Length;
                    if (length > 0) {
                        for (int i = 0; i < count; ++i) {
                            sink.qjn(i, prefixSink.qjm(i) + length);
                        }
                    } else if (count != this.positions.Length) {
                        Array.Copy(prefixSink.qjt(), this.positions, count);
                    }
                }
                char[] prefixChars = prefixSink.qjq();
                if (prefixChars != null) {
                    Array.Copy(prefixChars, 0, result, length, prefixChars.Length);
                    length += prefixChars.Length;
                }
            }
            Array.Copy(chars, 0, result, length, chars.Length);
            length += chars.Length;
            if (suffixSink != null) {
                // Suffix offsets are shifted by everything written before them. After "-$12.5"
                // that is 6 characters, so a suffix offset of 0 becomes 6.
                int suffixCount = suffixSink.qjv();
                for (int i = 0; i < suffixCount; ++i) {
                    sink.qjn(count, suffixSink.qjm(i) + length);
                    ++count;
                }
                char[] suffixChars = suffixSink.qjq();
                if (suffixChars != null) {
                    Array.Copy(suffixChars, 0, result, length, suffixChars.Length);
                    length += suffixChars.Length;
                }
            }
            chars = result;
        } else if (negative) {
            char[] signed = new char[chars.Length + 1];
            signed[0] = '-';
            Array.Copy(chars, 0, signed, 1, chars.Length);
            chars = signed;
        }
        sink.qjn(FormatTokenKind.Number, chars);
    }

    /// <summary>
    /// Returns text of at most digits characters, or null when the value cannot fit. digits indexes
    /// roundingLimits, so it must be between 0 and 16.
    /// </summary>
    private string FormatGeneral(FormatWriter writer, double n, int digits) {
        if (n == 0d) {
            return MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 5);
        }
        // Values that would round to five or more integer digits need at least five characters.
        if (n >= 9999.5) {
            if (digits < 5) {
                return null;
            }
            StringBuilder stringBuilder = new StringBuilder(digits);
            int exponent = (int)Math.Log10(n);
            // Scientific form gives up 6 characters of the budget to the exponent text, or 7 when
            // the exponent has three digits. For n=123456 and digits=5, the budget drops to -1 and
            // n becomes 1.23456, which rounds to "1" with exponent 5.
            if (n >= roundingLimits[digits]) {
                digits -= exponent > 99 ? 7 : 6;
                if (digits > 0) {
                    n /= Math.Pow(10d, (double)(exponent - digits));
                } else {
                    n /= Math.Pow(10d, (double)exponent);
                }
                stringBuilder.Append((long)(n + 0.5));
                // Rounding that adds a digit, such as 9.99 becoming 10, raises the exponent by
                // one.
                if (stringBuilder.Length > (digits > 0 ? digits + 1 : 1)) {
                    ++exponent;
                }
                this.TrimTrailingZeros(stringBuilder, 0);
                this.AppendExponent(stringBuilder, exponent);
                return stringBuilder.ToString();
            }
            // In fixed form the number is scaled to digits-1 figures, leaving one slot for the
            // separator. For n=12345.678 and digits=8, the code scales by 100, rounds to 1234568
            // and inserts the separator to give "12345.68".
            if (digits > exponent + 2) {
                n *= Math.Pow(10d, (double)(digits - (exponent + 2)));
            }
            stringBuilder.Append((long)(n + 0.5));
            if (stringBuilder.Length > (digits >= exponent + 2 ? digits - 1 : digits)) {
                ++exponent;
            }
            this.TrimTrailingZeros(stringBuilder, exponent);
            if (stringBuilder.Length > exponent + 1) {
                stringBuilder.Insert(exponent + 1, this.decimalSeparator);
            }
            return stringBuilder.ToString();
        }
        if (n < 1d) {
            // zeros counts the places after the separator up to the first significant digit. For
            // 0.00123, log10 is about -2.91, so zeros is 3.
            int zeros = -(int)Math.Floor(Math.Log10(n));
            if (zeros < digits - 1) {
                StringBuilder fraction = new StringBuilder(digits);
                // For very small values with a large enough budget, the code compares a
                // zero-padded fraction with scientific form and keeps the fraction only when it
                // fits.
                if (digits >= 5 && zeros >= 4 && digits != 6) {
                    if (zeros == 4) {
                        long rounded = (long)(n * Math.Pow(10d, (double)(digits - 2)) + 0.5);
                        string roundedText = rounded.ToString();
                        // With four leading zeros, if rounding gives more than digits-5
                        // characters, the result is the four zeros followed by only the first
                        // rounded digit.
                        if (roundedText.Length > digits - 5) {
                            this.AppendZeroPrefix(fraction, 3);
                            fraction.Append(roundedText[0]);
                            return fraction.ToString();
                        }
                    }
                    if (digits > 6) {
                        n *= Math.Pow(10d, (double)(digits + zeros - 6));
                    } else {
                        n *= Math.Pow(10d, (double)zeros);
                    }
                    fraction.Append((long)(n + 0.5));
                    bool carried = false;
                    // A mantissa that grew through rounding moves the value one decade up, and in
                    // that case scientific form is used.
                    if (fraction.Length > digits - 5) {
                        --zeros;
                        carried = true;
                    }
                    this.TrimTrailingZeros(fraction, 0);
                    if (!carried && fraction.Length < digits - zeros) {
                        string mantissa = fraction.ToString();
                        fraction.Length = 0;
                        this.AppendZeroPrefix(fraction, zeros);
                        fraction.Append(mantissa);
                        return fraction.ToString();
                    }
                    this.AppendExponent(fraction, -zeros);
                    return fraction.ToString();
                }
                // Example: for 0.00123 with digits=8, the prefix is 0.00 and the scaled digits are
                // 1230, giving 0.001230, which trims to 0.00123.
                this.AppendZeroPrefix(fraction, zeros);
                int start = fraction.Length;
                fraction.Append((long)(n * Math.Pow(10d, (double)(digits - 2)) + 0.5));
                // If rounding carried into the last prefix zero, that zero is removed. For
                // 0.0999999 with digits=5, the text 0.0100 becomes 0.100 and then trims to 0.1.
                if (fraction.Length - start > digits - 1 - zeros) {
                    if (zeros > 1) {
                        fraction.Remove(start - 1, 1);
                        start -= 2;
                    } else {
                        fraction.Remove(0, 2);
                        start = 0;
                    }
                }
                this.TrimTrailingZeros(fraction, start);
                return fraction.ToString();
            }
            // Below five characters there is no room for an exponent, so the same text used for
            // zero is returned.
            if (digits < 5) {
                return MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 5);
            }
            StringBuilder scientific = new StringBuilder(digits);
            digits -= zeros > 99 ? 7 : 6;
            if (digits > 0) {
                n *= Math.Pow(10d, (double)(digits + zeros));
            } else {
                n *= Math.Pow(10d, (double)zeros);
            }
            scientific.Append((long)(n + 0.5));
            if (scientific.Length > (digits > 0 ? digits + 1 : 1)) {
                --zeros;
            }
            this.TrimTrailingZeros(scientific, 0);
            this.AppendExponent(scientific, -zeros);
            return scientific.ToString();
        }
        // Between 1 and 9999.5, a value that reaches the limit for the budget returns null. With
        // digits=4 the limit is 999.5, so 1234 gives null.
        if (n >= roundingLimits[digits]) {
            return null;
        }
        int integerDigits;
        // integerDigits is the index of the last integer digit, which is one less than the number
        // of integer digits.
        if (n >= 1000d) {
            integerDigits = 3;
        } else if (n >= 100d) {
            integerDigits = 2;
        } else if (n >= 10d) {
            integerDigits = 1;
        } else {
            integerDigits = 0;
        }
        // For n=3.14159 and digits=5, n is scaled by 1000 and rounds to 3142, and inserting the
        // separator at index 1 gives "3.142".
        if (digits > integerDigits + 2) {
            n *= Math.Pow(10d, (double)(digits - integerDigits - 2));
        }
        StringBuilder builder = new StringBuilder(digits);
        builder.Append((long)(n + 0.5));
        if (builder.Length > (digits >= integerDigits + 2 ? digits - 1 : digits)) {
            ++integerDigits;
        }
        this.TrimTrailingZeros(builder, integerDigits);
        if (builder.Length > integerDigits + 1) {
            builder.Insert(integerDigits + 1, this.decimalSeparator);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Removes trailing '0' characters but never the one at index n or any before it. With n=0,
    /// "1000" becomes "1", and with n=1, "1200" becomes "12".
    /// </summary>
    private void TrimTrailingZeros(StringBuilder stringBuilder, int n) {
        int n2 = stringBuilder.Length - 1;
        while (n2 > n && stringBuilder[n2] == '0') {
            --n2;
        }
        stringBuilder.Length = n2 + 1;
    }

    /// <summary>
    /// Writes "0", the separator and then n-1 more zeros. With n=3 and '.' as the separator, this
    /// gives "0.00", and any n of 1 or less gives only "0.".
    /// </summary>
    private void AppendZeroPrefix(StringBuilder stringBuilder, int n) {
        stringBuilder.Append('0');
        stringBuilder.Append(this.decimalSeparator);
        int n2 = 1;
        while (n2 < n) {
            stringBuilder.Append('0');
            ++n2;
        }
    }

    /// <summary>
    /// The separator is placed after the first digit only when the mantissa has more than one
    /// digit. The exponent is always signed and padded to at least two digits, so 5 becomes "+05"
    /// and -123 becomes "-123".
    /// </summary>
    private void AppendExponent(StringBuilder stringBuilder, int n) {
        if (stringBuilder.Length > 1) {
            stringBuilder.Insert(1, this.decimalSeparator);
        }
        stringBuilder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17));
        if (n >= 0) {
            stringBuilder.Append('+');
        } else {
            stringBuilder.Append('-');
            n = -n;
        }
        if (n < 10) {
            stringBuilder.Append('0');
        }
        stringBuilder.Append(n);
    }

    public override FormatTokenKind TokenKind {
        get { return FormatTokenKind.General; }
    }

    /// <summary>
    /// Every later separator insert in FormatGeneral uses the string read here.
    /// </summary>
    private void ApplyOptions(FormatOptions options) {
        this.decimalSeparator = options.qkq().tlz();
    }

    public override void Configure(FormatOptions options) {
        this.ApplyOptions(options);
    }

    static NumericFormatter() {
        // From index 1 to 15, entry k equals 10^k - 0.5, the smallest value that rounds to k+1
        // integer digits.
        NumericFormatter.roundingLimits = new double[]{0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9999999.5, 99999999.5, 999999999.5, 9999999999.5, 99999999999.5, 999999999999.5, 9999999999999.5, 99999999999999.5, 999999999999999.5, 1.0E+16};
    }
}
