/*
 * Formats numbers with a scientific pattern and tracks how many integer digit positions come
 * before the exponent, so that values with small exponents can use a shorter pattern. ParseFormat
 * must run before Format: it resets m_integerDigits, then drives ParseToken, which builds the .NET
 * format string and records that count, and it derives the short pattern from the result. Format
 * chooses between the short and full pattern and applies the configured format provider. It also
 * adds a decimal separator when the settings require one.
 */
using System;
using System.Text;

internal class ScientificNumberFormatter : NumberFormatterBase
{
    #region Private
    private IFormatProvider m_formatProvider;
    private string m_decimalSeparator;
    private string m_formatString;
    private string m_shortFormatString;
    private int m_integerDigits;

    private void Init(DateInfoSource source)
    {
        m_formatProvider = source.GetFormatProvider();
        m_decimalSeparator = source.GetNumberFormat().GetDecimalSeparator();
    }
    #endregion

    #region Ctor
    internal ScientificNumberFormatter(FormatContext context, string format)
        : base(context, format)
    {
        Init(ApplicationInfo.GetDateInfoSource());
    }
    #endregion

    #region Internal
    public override void Configure(DateInfoSource source)
    {
        Init(source);
    }

    protected override void ParseFormat(char[] format, int start, int end)
    {
        m_integerDigits = -1;
        StringBuilder builder = new StringBuilder(end - start + 1);
        ParseTokens(format, start, end, builder);
        m_formatString = builder.ToString();

        if (m_integerDigits <= 1)
        {
            return;
        }
        // The short pattern keeps only the part from the decimal point, or from 'E' when there is
        // no decimal point, dropping the leading integer placeholders.
        if (Settings.GetDecimalPointIndex() <= -1)
        {
            m_shortFormatString = "" + m_formatString.Substring(m_formatString.IndexOf('E'));
        }
        else
        {
            m_shortFormatString = "" + m_formatString.Substring(m_formatString.IndexOf('.'));
        }
    }

    protected override int ParseToken(char[] format, int index, int end, StringBuilder builder)
    {
        char current = format[index];

        if (current == '.')
        {
            // Before any exponent, m_integerDigits encodes the builder length at the first point
            // as -(length) - 2, so a length of 2 is stored as -4, which keeps it distinct from the
            // unset value -1.
            if (m_integerDigits == -1)
            {
                m_integerDigits = -builder.Length - 2;
            }
            return base.ParseToken(format, index, end, builder);
        }

        if ((current == 'E' || current == 'e') && m_integerDigits < 0)
        {
            // The encoded value is decoded back, so -4 becomes 2. Without a point, the builder
            // length at 'E' is used instead. Once this count is not negative, any later 'E' falls
            // through to the base parser.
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

        return base.ParseToken(format, index, end, builder);
    }

    protected override double Round(double value)
    {
        if (value == 0d)
        {
            return 0d;
        }
        return NumberRounder.RoundToDigits(value, Settings.GetDigitCount());
    }

    internal override void Format(FormatContext context, double value, CellValueSink sink)
    {
        string text = null;

        if (m_integerDigits > 1 && value != 0d)
        {
            // The exponent is truncated toward zero, so 12345 gives 4 and 0.005 gives -2. The
            // short pattern is used when the absolute exponent is at most m_integerDigits.
            int exponent = (int)Math.Log10(Math.Abs(value));
            if (Math.Abs(exponent) <= m_integerDigits)
            {
                text = value.ToString(m_shortFormatString, m_formatProvider);
            }
        }

        if (text == null)
        {
            text = value.ToString(m_formatString, m_formatProvider);
        }

        // When the settings expect a decimal point and the output has none, the separator is
        // appended at the end if no exponent was parsed, or inserted before 'E' otherwise, so
        // "12E+3" becomes "12.E+3".
        if (Settings.GetDecimalPointIndex() > -1 && text.IndexOf(m_decimalSeparator) < 0)
        {
            if (m_integerDigits <= -1)
            {
                text = text + m_decimalSeparator;
            }
            else
            {
                int index = text.IndexOf('E');
                text = text.Substring(0, index) + m_decimalSeparator + text.Substring(index);
            }
        }

        sink.SetValue(ValueKind.Number, text);
    }
    #endregion
}
