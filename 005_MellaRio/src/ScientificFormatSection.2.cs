/*
 * Formats numbers for a scientific number-format section by building a .NET custom format string
 * containing 'E'. When more than one character comes before the exponent, an alternate engineering
 * format is built as well. ParseToken tracks integerDigits while the base parser fills the
 * builder, ParseFormat derives the engineering format from it, and Format chooses between the two
 * formats. The format provider and decimal separator come from the current culture at construction
 * and from UpdateCulture.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class ScientificFormatSection : NumberFormatSection
{
    /// <summary>
    /// -1 means neither a point nor an E has been seen; a value at or below -2 encodes the builder
    /// length at the point; 0 or more is the builder length before 'E'.
    /// </summary>
    private int integerDigits;
    private string engineeringFormat;
    private string decimalSeparator;
    private string formatString;
    private IFormatProvider formatProvider;

    internal ScientificFormatSection(NumberFormatParser parser, string format)
        : base(parser, format)
    {
        ApplyCulture(FormatCultureProvider.GetCurrent());
    }

    protected override void ParseFormat(char[] format, int start, int end)
    {
        integerDigits = -1;
        StringBuilder builder = new StringBuilder(end - start + 1);
        ParseTokens(format, start, end, builder);
        formatString = builder.ToString();
        // One or no characters before the exponent means no engineering format; Format then always
        // uses formatString.
        if (integerDigits <= 1)
        {
            return;
        }
        if (digitInfo.DecimalPointPosition() <= -1)
        {
            engineeringFormat = string.Concat(RecordTableEnumerator.b("", 3), formatString.Substring(formatString.IndexOf('E')));
        }
        else
        {
            engineeringFormat = string.Concat(RecordTableEnumerator.b("", 3), formatString.Substring(formatString.IndexOf('.')));
        }
    }

    protected override int ParseToken(char[] format, int index, int end, StringBuilder builder)
    {
        char current = format[index];
        if (current == '.')
        {
            if (integerDigits == -1)
            {
                // Stores the length as -length-2, e.g. length 3 gives -5, so it cannot collide
                // with -1 and the E handler can recover it.
                integerDigits = -builder.Length - 2;
            }
            return base.ParseToken(format, index, end, builder);
        }
        if (current == 'E' || current == 'e')
        {
            // Only the first E is special; any later E is handled by the base parser.
            if (integerDigits >= 0)
            {
                return base.ParseToken(format, index, end, builder);
            }
            if (integerDigits == -1)
            {
                integerDigits = builder.Length;
            }
            else
            {
                // Recovers the length saved at the point, e.g. -(-5)-2 = 3, so the count is of
                // characters before the point.
                integerDigits = -integerDigits - 2;
            }
            // A lowercase 'e' is normalised to 'E', which the IndexOf('E') calls depend on.
            builder.Append('E');
            index++;
            return index;
        }
        return base.ParseToken(format, index, end, builder);
    }

    protected override double AdjustValue(double value)
    {
        if (value == 0d)
        {
            return 0d;
        }
        return NumberHelper.RoundToSignificant(value, digitInfo.SignificantDigits());
    }

    internal override void Format(FormatContext context, double value, FormattedResult result)
    {
        string text = null;
        if (integerDigits > 1 && value != 0d)
        {
            // Log10 is truncated toward zero, e.g. 1234 gives 3 and 0.05 gives -1; with
            // integerDigits 3, both use the engineering format.
            int exponent = (int)Math.Log10(Math.Abs(value));
            if (Math.Abs(exponent) <= integerDigits)
            {
                text = value.ToString(engineeringFormat, formatProvider);
            }
        }
        if (text == null)
        {
            text = value.ToString(formatString, formatProvider);
        }
        // When the section has a decimal point but the result has no separator, one is added at
        // the end if no E was parsed, otherwise just before the 'E'.
        if (digitInfo.DecimalPointPosition() > -1 && text.IndexOf(decimalSeparator) < 0)
        {
            if (integerDigits <= -1)
            {
                text = string.Concat(text, decimalSeparator);
            }
            else
            {
                int position = text.IndexOf('E');
                text = string.Concat(text.Substring(0, position), decimalSeparator, text.Substring(position));
            }
        }
        result.Append(TokenKind.Number, text);
    }

    private void ApplyCulture(FormatCulture culture)
    {
        formatProvider = culture.GetNumberFormat();
        decimalSeparator = culture.GetSeparators().GetDecimalSeparator();
    }

    public override void UpdateCulture(FormatCulture culture)
    {
        ApplyCulture(culture);
    }
}
