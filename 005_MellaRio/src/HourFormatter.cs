/*
 * Converts a serial value measured in days into a whole number of hours. FindMatch locates the
 * hour token with a compiled regex built once in the static constructor.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

internal class HourFormatter : FormatterBase
{
    private static readonly Regex formatRegex;

    public HourFormatter()
    {
    }

    public override int FindMatch(string format, int startIndex)
    {
        return FindMatch(formatRegex, format, startIndex);
    }

    public override string ApplyFormat(ref double value, bool flag, CultureInfo culture, FormatOptions options)
    {
        double num = value * 24.0;
        // Positive values round down and all others round up, so the result is truncated toward
        // zero: 1.75 gives 42.0 and then 42, while -0.3 gives -7.2 and then -7.
        if (value > 0.0)
        {
            num = Math.Floor(num);
        }
        else
        {
            num = Math.Ceiling(num);
        }
        return ((int)num).ToString();
    }

    public override string ConvertFormat(string format, bool flag)
    {
        return string.Empty;
    }

    internal override TokenKind2 TokenKind
    {
        get { return TokenKind2.Hour; }
    }

    static HourFormatter()
    {
        HourFormatter.formatRegex = new Regex(RecordTableEnumerator.b("", 9), RegexOptions.Compiled);
    }
}
