/*
 * Renders a numeric OLE Automation date as month text using a .NET date format string built from
 * the token's text. OnFormatChanged upper-cases that text so the letters read as month codes, and
 * TryParse recognises the token through one shared compiled regex.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;
using MellaRio.Core.FormatParser.FormatTokens;

internal class MonthFormatter : FormatToken
{
    private const string DefaultFormat = "00";
    private const int FullMonthNameLength = 4;
    private const int ShortMonthNameLength = 3;
    private const int MinimumLength = 3;
    private const string ShortFormat = "00";
    private static readonly Regex monthRegex;
    public MonthFormatter()
    {
    }

    public override int TryParse(string formatString, int startIndex)
    {
        return TryParseRegex(monthRegex, formatString, startIndex);
    }

    public override string ApplyFormat(ref double value, bool showHiddenSymbols, CultureInfo culture, FormatContext2 section)
    {
        // Out-of-range OLE Automation values make FromOADate throw ArgumentException.
        DateTime time = DateTime.FromOADate(value);
        string format = "";
        format = format + formatText;
        // The first character of the culture-formatted text is dropped, so an empty result throws
        // ArgumentOutOfRangeException.
        return time.ToString(format, culture).Substring(1);
    }

    public override string ApplyFormat(string value, bool showHiddenSymbols)
    {
        // Text values produce no month output.
        return string.Empty;
    }

    internal override TokenType TokenType
    {
        get
        {
            return TokenType.Month;
        }
    }

    protected override void OnFormatChanged()
    {
        base.OnFormatChanged();
        // In .NET date patterns "m" means minutes and "M" means month, so upper-casing keeps "mm"
        // from printing minutes.
        base.formatText = formatText.ToUpper();
    }

    static MonthFormatter()
    {
        // Built once in the static constructor and shared by all instances.
        monthRegex = new Regex("", RegexOptions.Compiled);
    }
}
