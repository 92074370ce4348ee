internal partial class ScientificNumberFormat : NumberFormatBase {
    /// <summary>
    /// Formatting starts with the current culture; UpdateCulture can swap the provider and
    /// separator later.
    /// </summary>
    internal ScientificNumberFormat(NumberFormatParser parser, string section) : base(parser, section) {
        ApplyCulture(FormatCulture.GetCurrent());
    }
    protected override void Parse(char[] format, int start, int end) {
        {
            // -1 means neither '.' nor 'E' has been seen yet. A '.' stores -(builder length)-2,
            // and the first 'E' decodes it back: a length of 2 at '.' gives -4, and at 'E' -(-4)-2
            // = 2.
            integerDigits = -1;
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(end - start + 1);
            ParseTokens(format, start, end, stringBuilder);
            numberFormat = stringBuilder.ToString();
            if (integerDigits > 1) {
                if (numberInfo.GetDecimalPointIndex() <= -1) {
                    // The alternate format is a fixed prefix followed by the format from its
                    // decimal point, or from the exponent when there is no decimal point.
                    alternateFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̟", 9) + numberFormat.Substring(numberFormat.IndexOf('E'));
                } else {
                    alternateFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̟", 9) + numberFormat.Substring(numberFormat.IndexOf('.'));
                }
            }
        }
    }
    protected override int ParseToken(char[] format, int index, int end, System.Text.StringBuilder builder) {
        char c = format[index];
        if (c == '.') {
            if (integerDigits == -1) {
                integerDigits = -builder.Length - 2;
            }
            return base.ParseToken(format, index, end, builder);
        }
        // Only the first E or e counts, because integerDigits is non-negative afterward. With no
        // earlier '.', the builder length before E is used.
        if ((c == 'E' || c == 'e') && integerDigits < 0) {
            if (integerDigits != -1) {
                integerDigits = -integerDigits - 2;
            } else {
                integerDigits = builder.Length;
            }
            // A lowercase e is normalized to 'E'. Only this character is consumed; the sign and
            // exponent digits go through the base parser.
            builder.Append('E');
            index++;
            return index;
        }
        return base.ParseToken(format, index, end, builder);
    }
    protected override double PrepareValue(double value) {
        // Zero skips significant-digit rounding.
        if (value == 0.0) {
            return 0.0;
        }
        return NumberRounding.Round(value, numberInfo.GetSignificantDigits());
    }
    internal override void Format(FormatContext context, double value, FormatOutput output) {
        string text = null;
        // The alternate format applies when the truncated magnitude of log10 is at most
        // integerDigits. With integerDigits 3, 500 gives 2 and uses it, 0.001 gives |-3| = 3 and
        // uses it, and 12345 gives 4 and does not.
        if (integerDigits > 1 && value != 0.0
            && System.Math.Abs((int)System.Math.Log10(System.Math.Abs(value))) <= integerDigits) {
            text = value.ToString(alternateFormat, formatProvider);
        }
        if (text == null) {
            text = value.ToString(numberFormat, formatProvider);
        }
        // When the format has a decimal point but the output lacks the separator, the separator is
        // appended if the format has no exponent, or inserted just before the 'E' if it does.
        if (numberInfo.GetDecimalPointIndex() > -1 && text.IndexOf(decimalSeparator) < 0) {
            if (integerDigits <= -1) {
                text = text + decimalSeparator;
            } else {
                int exponentIndex = text.IndexOf('E');
                text = text.Substring(0, exponentIndex) + decimalSeparator + text.Substring(exponentIndex);
            }
        }
        output.Append(TokenKind.Number, text);
    }
    private void ApplyCulture(CultureData culture) {
        formatProvider = culture.GetFormatProvider();
        decimalSeparator = culture.GetNumberFormat().GetDecimalSeparator();
    }
    public override void UpdateCulture(CultureData culture) {
        ApplyCulture(culture);
    }
}
