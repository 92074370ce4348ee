/*
 * Formats a numeric day value as a whole number of hours, truncated toward zero, and reports
 * itself as the Hour24 token. Parsing is passed to the base helper ᜀ with this class's regex, and
 * FormatText always yields an empty string.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

internal class Hour24Part : FormatTokenBase
{
    private static readonly Regex HourRegex = new Regex("", RegexOptions.Compiled);

    public override int ParseCount(string A_0, int A_1) =>
        ᜀ(Hour24Part.HourRegex, A_0, A_1);

    internal override MellaRio.Core.FormatParser.FormatTokens.TokenType TokenType =>
        MellaRio.Core.FormatParser.FormatTokens.TokenType.Hour24;

    public override string FormatValue(ref double A_0, bool A_1, CultureInfo A_2, FormatContext A_3)
    {
        // The value is scaled by 24, so 1.75 gives 42.0. Flooring positives and ceiling zero or
        // negatives truncates toward zero: 1.99 gives 47 and -0.5 gives -12. A_0 itself is left
        // unchanged.
        double x = A_0 * 24.0;
        if (A_0 > 0.0)
        {
            x = Math.Floor(x);
        }
        else
        {
            x = Math.Ceiling(x);
        }
        return ((int) x).ToString();
    }

    public override string FormatText(string A_0, bool A_1) =>
        string.Empty;
}
