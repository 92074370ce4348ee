/*
 * Formats an OLE Automation date as month text by building a .NET date format string from the
 * upper-cased eli field and the caller's culture. Parsing goes through the base helper ᜀ with this
 * class's regex, and FormatText always yields an empty string.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

internal class MonthPart : FormatTokenBase
{
    private static readonly Regex MonthRegex = new Regex("", RegexOptions.Compiled);

    public override int ParseCount(string A_0, int A_1) =>
        ᜀ(MonthPart.MonthRegex, A_0, A_1);

    public override string FormatValue(ref double A_0, bool A_1, CultureInfo A_2, FormatContext A_3)
    {
        // DateTime.FromOADate throws ArgumentException for values outside the OLE Automation date
        // range.
        DateTime time = DateTime.FromOADate(A_0);
        // Concatenating with "" turns a null eli into an empty string. Substring(1) then drops the
        // first character of the culture-formatted result.
        return time.ToString("" + this.eli, A_2).Substring(1);
    }

    protected override void Initialize()
    {
        base.Initialize();
        // Upper-casing runs after base.Initialize, so FormatValue always builds its format string
        // from the upper-case form of eli.
        this.eli = this.eli.ToUpper();
    }

    internal override MellaRio.Core.FormatParser.FormatTokens.TokenType TokenType =>
        MellaRio.Core.FormatParser.FormatTokens.TokenType.Month;

    public override string FormatText(string A_0, bool A_1) =>
        string.Empty;
}
