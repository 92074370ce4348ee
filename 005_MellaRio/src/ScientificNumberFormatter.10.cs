/*
 * Formats doubles as text in scientific notation from a number-format pattern, optionally using a
 * shorter pattern for values of moderate magnitude and inserting a suffix from the provider.
 * Parsing runs once from the constructor and records in markerPosition where the point and
 * exponent marker sit. ApplySettings must run before Format, because it supplies the format
 * provider and the suffix that Format uses.
 */
using System;
using System.Text;

internal class ScientificNumberFormatter : NumberFormatBase
{
    private IFormatProvider formatProvider;
    private string formatPattern;
    /// <summary>
    /// -1 means nothing seen; -2 or below marks a point at builder index -value-2 with no exponent
    /// yet; 0 or more is set once an exponent marker is found.
    /// </summary>
    private int markerPosition;
    private string suffix;
    private string shortPattern;

    internal ScientificNumberFormatter(FormatContext context, string format)
        : base(context, format)
    {
        ParsePattern(Pattern.GetChars());
    }

    protected override void ParsePattern(char[] pattern, int start, int end)
    {
        markerPosition = -1;
        StringBuilder builder = new StringBuilder(end - start + 1);
        AppendPattern(pattern, start, end, builder);
        formatPattern = builder.ToString();

        // The short pattern exists only when the recorded position is above 1.
        if (markerPosition <= 1)
            return;

        if (Options.GetPointPosition() <= -1)
            shortPattern = "" + formatPattern.Substring(formatPattern.IndexOf('E'));
        else
            shortPattern = "" + formatPattern.Substring(formatPattern.IndexOf('.'));
    }

    protected override int ParseSymbol(char[] pattern, int index, int end, StringBuilder builder)
    {
        char symbol = pattern[index];

        if (symbol == '.')
        {
            if (markerPosition == -1)
                markerPosition = -builder.Length - 2;
            return base.ParseSymbol(pattern, index, end, builder);
        }

        if (symbol == 'E' || symbol == 'e')
        {
            if (markerPosition >= 0)
                return base.ParseSymbol(pattern, index, end, builder);

            if (markerPosition == -1)
                markerPosition = builder.Length;
            else
                markerPosition = -markerPosition - 2;

            // Both 'E' and 'e' are written as 'E', which the short-pattern and suffix lookups
            // search for.
            builder.Append('E');
            index++;
            return index;
        }

        return base.ParseSymbol(pattern, index, end, builder);
    }

    protected override double PrepareValue(double value)
    {
        if (value == 0d)
            return 0d;
        return NumberUtil.Round(value, Options.GetDigits());
    }

    internal override void Format(FormatContext2 context, double value, IValueSink sink)
    {
        string text = null;

        if (markerPosition > 1 && value != 0d)
        {
            // The exponent is truncated toward zero, e.g. 1234.5 gives 3 and 0.05 gives -1, then
            // compared by magnitude against markerPosition.
            int exponent = (int)Math.Log10(Math.Abs(value));
            if (Math.Abs(exponent) <= markerPosition)
                text = value.ToString(shortPattern, formatProvider);
        }

        if (text == null)
            text = value.ToString(formatPattern, formatProvider);

        if (Options.GetPointPosition() > -1 && text.IndexOf(suffix) < 0)
        {
            // Without an exponent position the suffix goes at the end; otherwise it is inserted
            // just before the 'E'.
            if (markerPosition <= -1)
            {
                text = text + suffix;
            }
            else
            {
                int exponentIndex = text.IndexOf('E');
                text = text.Substring(0, exponentIndex) + suffix + text.Substring(exponentIndex);
            }
        }

        sink.SetResult(ResultKind.Text, text);
    }

    private void LoadSettings(FormatProvider provider)
    {
        formatProvider = provider.GetNumberFormat();
        suffix = provider.GetSymbols().GetSuffix();
    }

    public override void ApplySettings(FormatProvider provider)
    {
        LoadSettings(provider);
    }
}
