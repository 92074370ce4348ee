/*
 * Formats numbers with a pattern that may hold an exponent marker. AnalyzeString tracks where the
 * first '.' and 'E' fall in the collected text, and Parse keeps that text as rawText. When the
 * tracked position is above 1, Parse also builds scientificFormat. OnStoreToken later picks one of
 * the two patterns by the value's magnitude, formats with the cached culture provider and may add
 * the exponent symbol. SetCulture has to run before formatting; the constructor calls it and
 * Configure calls it again.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class ScientificFormatter : NumberFormatterBase
{
    private IFormatProvider formatProvider;
    private string rawText;
    /// <summary>
    /// Holds the parse state: -1 means nothing seen yet, -(n + 2) means a '.' arrived while the
    /// builder held n characters, and a value of 0 or more is a position stored when 'E' arrives.
    /// </summary>
    private int exponentIndex;
    private string exponentSeparator;
    private string scientificFormat;

    internal ScientificFormatter(FormatContext context, string format)
        : base(context, format)
    {
        SetCulture(ExpressionUtil.GetCultureSettings());
    }

    protected override void Parse(char[] rstrSource, int iStart, int iEnd)
    {
        exponentIndex = -1;
        StringBuilder builder = new StringBuilder(iEnd - iStart + 1);
        ParseTokens(rstrSource, iStart, iEnd, builder);
        rawText = builder.ToString();
        // A value of 1 or less, including every negative state, leaves scientificFormat unset, and
        // OnStoreToken then formats with rawText.
        if (exponentIndex <= 1)
            return;
        if (FormatState.GetDecimalPlaces() <= -1)
        {
            scientificFormat = string.Concat(RecordTableEnumerator.b("", 12), rawText.Substring(rawText.IndexOf('E')));
        }
        else
        {
            scientificFormat = string.Concat(RecordTableEnumerator.b("", 12), rawText.Substring(rawText.IndexOf('.')));
        }
    }

    protected override int AnalyzeString(char[] rstrSource, int iStart, int iEnd, StringBuilder builder)
    {
        char c = rstrSource[iStart];
        switch (c)
        {
            case '.':
                {
                    // E.g. a '.' arriving after "000" stores -5.
                    if (exponentIndex == -1)
                        exponentIndex = -builder.Length - 2;
                    return base.AnalyzeString(rstrSource, iStart, iEnd, builder);
                }
            case 'E':
            case 'e':
                {
                    if (exponentIndex >= 0)
                        return base.AnalyzeString(rstrSource, iStart, iEnd, builder);

                    // With no '.' before it, the position of 'E' is stored; after one, -(-5) - 2 =
                    // 3 gives back the '.' position. The 'E' is written in upper case and consumed
                    // here, so a second E goes to the base.
                    if (exponentIndex == -1)
                        exponentIndex = builder.Length;
                    else
                        exponentIndex = -exponentIndex - 2;
                    builder.Append('E');
                    ++iStart;
                    return iStart;
                }
            default:
                {
                    return base.AnalyzeString(rstrSource, iStart, iEnd, builder);
                }
        }
    }

    protected override double PreprocessNumber(double ret)
    {
        // Zero skips rounding; OnStoreToken also checks for zero because Log10(0) is negative
        // infinity.
        if (ret == 0.0)
            return 0.0;
        return NumberRounder.Round(ret, FormatState.GetPrecision());
    }

    internal override void OnStoreToken(DateArguments arguments, double dRet, FormatResult result)
    {
        string str = null;
        if (exponentIndex > 1 && dRet != 0.0)
        {
            // Truncated decimal exponent: 250 gives 2, which passes when exponentIndex is 3, while
            // 12345 gives 4 and falls back to rawText.
            int exp = (int)System.Math.Log10(System.Math.Abs(dRet));
            if (System.Math.Abs(exp) <= exponentIndex)
            {
                str = dRet.ToString(scientificFormat, formatProvider);
            }
        }
        if (str == null)
        {
            str = dRet.ToString(rawText, formatProvider);
        }
        // When decimal places are set and the text lacks the exponent symbol, the symbol goes just
        // before the first 'E' if an 'E' position was stored, and is appended otherwise.
        if (FormatState.GetDecimalPlaces() > -1 && str.IndexOf(exponentSeparator) < 0)
        {
            if (exponentIndex > -1)
            {
                int pos = str.IndexOf('E');
                str = str.Substring(0, pos) + exponentSeparator + str.Substring(pos);
            }
            else
            {
                str = str + exponentSeparator;
            }
        }
        result.SetString(TokenKind.Number, str);
    }

    private void SetCulture(CultureSettings settings)
    {
        formatProvider = settings.GetProvider();
        exponentSeparator = settings.GetSymbols().GetExponentSymbol();
    }

    public override void Configure(CultureSettings settings)
    {
        SetCulture(settings);
    }
}
