/*
 * Turns a scientific format pattern into a .NET custom numeric format string and renders values
 * with the provider and decimal separator taken from a FormatDataSource. While parsing,
 * integerPartLength records how many characters come before the exponent. When that count is above
 * one, a reduced format starting at the decimal point or the exponent is kept for values whose
 * decimal exponent is within that count. After formatting, a decimal separator is inserted when
 * ParseState.aclg() is above -1 and the text has none.
 */
using System;
using System.Text;

/// <summary>
/// Formats numbers in scientific notation.
/// </summary>
internal class ScientificNumberFormatter : FormatNode
{
    private IFormatProvider formatProvider;
    private string numberFormat;
    private int integerPartLength;
    private string decimalSeparator;
    private string reducedFormat;

    internal ScientificNumberFormatter(FormatContext context, string format)
        : base(context, format)
    {
        ApplyDataSource(NumberFormats.aeum());
    }

    protected override void __n5feceb66ffc86f38d952786c(char[] chars, int start, int end)
    {
        integerPartLength = -1;
        StringBuilder builder = new StringBuilder(end - start + 1);
        jqg(chars, start, end, builder);
        numberFormat = builder.ToString();
        // Unless there is more than one integer character, formatting never reads reducedFormat
        // and every value uses numberFormat.
        if (integerPartLength <= 1)
            return;

        if (ParseState.aclg() > -1)
            reducedFormat = string.Concat("", numberFormat.Substring(numberFormat.IndexOf('.')));
        else
            reducedFormat = string.Concat("", numberFormat.Substring(numberFormat.IndexOf('E')));
    }

    protected override int __n5feceb66ffc86f38d952786c(char[] chars, int index, int end, StringBuilder builder)
    {
        char current = chars[index];
        if (current == '.')
        {
            // A dot stores -length - 2, so even zero leading characters give -2, which stays
            // distinct from the unset -1; "00.0E+0" stores -4 here, and the E branch decodes that
            // back to 2.
            if (integerPartLength == -1)
                integerPartLength = -builder.Length - 2;
            return base.__n5feceb66ffc86f38d952786c(chars, index, end, builder);
        }

        if (current == 'E' || current == 'e')
        {
            if (integerPartLength >= 0)
                return base.__n5feceb66ffc86f38d952786c(chars, index, end, builder);

            if (integerPartLength != -1)
                integerPartLength = -integerPartLength - 2;
            else
                integerPartLength = builder.Length;
            // A lower-case e is written as E, and parsing resumes after it.
            builder.Append('E');
            return index + 1;
        }

        return base.__n5feceb66ffc86f38d952786c(chars, index, end, builder);
    }

    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        if (value == 0d)
            return 0d;
        return NumberRounder.zsp(value, ParseState.aclf());
    }

    internal override void __n5feceb66ffc86f38d952786c(FormatSpec spec, double value, ResultWriter writer)
    {
        string text = null;
        if (integerPartLength > 1 && value != 0d)
        {
            // The exponent is truncated toward zero: 12345 gives 4, so the reduced format is used
            // when integerPartLength is at least 4.
            int exponent = (int)Math.Log10(Math.Abs(value));
            if (Math.Abs(exponent) <= integerPartLength)
                text = value.ToString(reducedFormat, formatProvider);
        }

        if (text == null)
            text = value.ToString(numberFormat, formatProvider);

        if (ParseState.aclg() > -1 && text.IndexOf(decimalSeparator) < 0)
        {
            // When the pattern has no exponent the separator is appended; otherwise it goes before
            // the E, turning 1E+03 into 1.E+03 when the separator is a dot.
            if (integerPartLength <= -1)
            {
                text = text + decimalSeparator;
            }
            else
            {
                int exponentIndex = text.IndexOf('E');
                text = text.Substring(0, exponentIndex) + decimalSeparator + text.Substring(exponentIndex);
            }
        }

        writer.aetv(ValueKind2.Text, text);
    }

    private void ApplyDataSource(FormatDataSource dataSource)
    {
        formatProvider = dataSource.nya();
        decimalSeparator = dataSource.nyf().ajfm();
    }

    public override void Configure(FormatDataSource dataSource)
    {
        ApplyDataSource(dataSource);
    }
}
