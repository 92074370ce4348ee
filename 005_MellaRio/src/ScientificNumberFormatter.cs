using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Formats numbers in scientific notation.
/// </summary>
internal class ScientificNumberFormatter : FormatNode
{
    private IFormatProvider culture;
    private string format;
    private string shortFormat;
    private int integerDigits;
    private string suffix;

    internal ScientificNumberFormatter(FormatContext2 context, string formatText)
        : base(context, formatText)
    {
        Initialize(FormatContext.aeuv());
    }

    /// <summary>
    /// Builds the format strings from the given part of the buffer.
    /// </summary>
    /// <param name="buffer">Buffer holding the format.</param>
    /// <param name="start">Index of first byte in the buffer.</param>
    /// <param name="end">One over last byte of buffer.</param>
    protected override void __n5feceb66ffc86f38d952786c(char[] buffer, int start, int end)
    {
        integerDigits = -1;
        StringBuilder builder = new StringBuilder(end - start + 1);
        jpt(buffer, start, end, builder);
        format = builder.ToString();

        if (integerDigits > 1)
        {
            if (ParseState.aclp() > -1)
                shortFormat = RecordTableEnumerator.b("", 2) + format.Substring(format.IndexOf('.'));
            else
                shortFormat = RecordTableEnumerator.b("", 2) + format.Substring(format.IndexOf('E'));
        }
    }

    /// <summary>
    /// Copies one element of the format into the builder.
    /// </summary>
    /// <param name="buffer">Buffer holding the format.</param>
    /// <param name="index">Index of the current byte in the buffer.</param>
    /// <param name="end">One over last byte of buffer.</param>
    /// <param name="builder">Builder receiving the format.</param>
    /// <returns>The new offset in the buffer.</returns>
    protected override int __n5feceb66ffc86f38d952786c(char[] buffer, int index, int end, StringBuilder builder)
    {
        char current = buffer[index];

        if (current == '.')
        {
            if (integerDigits == -1)
                integerDigits = -builder.Length - 2;
            return base.__n5feceb66ffc86f38d952786c(buffer, index, end, builder);
        }

        if (current == 'E' || current == 'e')
        {
            if (integerDigits >= 0)
                return base.__n5feceb66ffc86f38d952786c(buffer, index, end, builder);

            if (integerDigits != -1)
                integerDigits = -integerDigits - 2;
            else
                integerDigits = builder.Length;

            builder.Append('E');
            index++;
            return index;
        }

        return base.__n5feceb66ffc86f38d952786c(buffer, index, end, builder);
    }

    /// <summary>
    /// Rounds the value to the current precision.
    /// </summary>
    /// <param name="value">Value to convert.</param>
    /// <returns>The rounded value.</returns>
    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        if (value == 0.0)
        {
            return 0.0;
        }
        return MathUtil.zst(value, ParseState.aclo());
    }

    /// <summary>
    /// Converts the value to text and stores it in the result.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(FormatOptions options, double value, FormatResult6 result)
    {
        string text = null;

        if (integerDigits > 1 && value != 0)
        {
            int magnitude = (int)Math.Log10(Math.Abs(value));
            if (Math.Abs(magnitude) <= integerDigits)
                text = value.ToString(shortFormat, culture);
        }

        if (text == null)
            text = value.ToString(format, culture);

        if (ParseState.aclp() > -1 && text.IndexOf(suffix) < 0)
        {
            if (integerDigits <= -1)
            {
                text = text + suffix;
            }
            else
            {
                int exponentIndex = text.IndexOf('E');
                text = text.Substring(0, exponentIndex) + suffix + text.Substring(exponentIndex);
            }
        }

        result.aeue(ValueKind.Numeric, text);
    }

    private void Initialize(ContentVisitor context)
    {
        culture = context.nxr();
        suffix = context.nxw().ajft();
    }

    public override void Configure(ContentVisitor context)
    {
        Initialize(context);
    }
}
