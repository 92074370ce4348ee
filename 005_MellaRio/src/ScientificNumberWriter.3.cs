/*
 * Turns a scientific-notation number format into a .NET custom numeric format string and writes
 * numbers with it. Parsing goes character by character through the base class. ParseCharacter
 * notes where the '.' and the first 'E' fall and leaves a count in m_integerDigits. Parse then
 * builds a second, shorter format for values with a small exponent. Format chooses between the two
 * strings, puts back a decimal separator the .NET output dropped, and hands the text to the
 * writer. The culture provider and separator come from default options until Configure replaces
 * them.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class ScientificNumberWriter : FormatNode
{
    private IFormatProvider m_formatProvider;
    private string m_format;
    private int m_integerDigits;
    private string m_decimalSeparator;
    private string m_shortFormat;

    internal ScientificNumberWriter(FormatContext context, string format)
        : base(context, format)
    {
        ApplyOptions(CharBufferFactory.GetDefaultOptions());
    }

    protected override void Parse(char[] format, int start, int end)
    {
        // -1 means neither '.' nor 'E' has been seen yet. Values below -1 hold a pending '.'
        // position. Values from 0 up hold the count once 'E' is reached.
        m_integerDigits = -1;
        StringBuilder builder = new StringBuilder(end - start + 1);
        ParseCharacters(format, start, end, builder);
        m_format = builder.ToString();

        // The short format is built only when more than one character comes before the exponent.
        // It keeps the original tail from the '.' or, if there is no '.', from the 'E'.
        if (m_integerDigits > 1)
        {
            if (FormatState.GetDecimalPointIndex() <= -1)
            {
                m_shortFormat = string.Concat(RecordTableEnumerator.b("", 12), m_format.Substring(m_format.IndexOf('E')));
            }
            else
            {
                m_shortFormat = string.Concat(RecordTableEnumerator.b("", 12), m_format.Substring(m_format.IndexOf('.')));
            }
        }
    }

    protected override int ParseCharacter(char[] format, int index, int end, StringBuilder builder)
    {
        char current = format[index];

        if (current == '.')
        {
            if (m_integerDigits == -1)
            {
                // Stores the number of characters so far as a negative value kept clear of -1. Two
                // characters before '.' give -4, which the 'E' branch turns back into 2.
                m_integerDigits = -builder.Length - 2;
            }
            return base.ParseCharacter(format, index, end, builder);
        }

        // Only the first 'e' or 'E' is handled here, and it is written as upper case. Any later
        // one, once the count is non-negative, goes to the base parser.
        if ((current != 'E' && current != 'e') || m_integerDigits >= 0)
        {
            return base.ParseCharacter(format, index, end, builder);
        }

        if (m_integerDigits != -1)
        {
            m_integerDigits = -m_integerDigits - 2;
        }
        else
        {
            m_integerDigits = builder.Length;
        }

        builder.Append('E');
        index++;
        return index;
    }

    protected override double RoundValue(double value)
    {
        if (value == 0d)
        {
            return 0d;
        }
        return DoubleRounding.Round(value, FormatState.GetSignificantDigits());
    }

    internal override void Format(FormatSource context, double value, FormatWriter writer)
    {
        string text = null;

        if (m_integerDigits > 1 && value != 0d)
        {
            // The cast truncates toward zero. 123.4 gives 2 and 0.05 gives -1, so with a count of
            // 2 both values use the short format.
            int exponent = (int)Math.Log10(Math.Abs(value));
            if (Math.Abs(exponent) <= m_integerDigits)
            {
                text = value.ToString(m_shortFormat, m_formatProvider);
            }
        }

        if (text == null)
        {
            text = value.ToString(m_format, m_formatProvider);
        }

        // Keep the decimal separator even when no fraction digits are shown
        if (FormatState.GetDecimalPointIndex() > -1 && text.IndexOf(m_decimalSeparator) < 0)
        {
            // A negative count means no exponent was parsed, so the separator goes at the end.
            // Otherwise it is placed just before the 'E'.
            if (m_integerDigits <= -1)
            {
                text = string.Concat(text, m_decimalSeparator);
            }
            else
            {
                int exponentPosition = text.IndexOf('E');
                text = string.Concat(text.Substring(0, exponentPosition), m_decimalSeparator, text.Substring(exponentPosition));
            }
        }

        writer.Append(OutputKind.Text, text);
    }

    private void ApplyOptions(FormatOptions options)
    {
        m_formatProvider = options.GetFormatProvider();
        m_decimalSeparator = options.GetSymbols().GetDecimalSeparator();
    }

    public override void Configure(FormatOptions options)
    {
        ApplyOptions(options);
    }
}
