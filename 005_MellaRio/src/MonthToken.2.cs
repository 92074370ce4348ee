internal partial class MonthToken : FormatToken {
    /// <summary>
    /// Built once in the static constructor and shared by every MonthToken.
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex monthRegex;

    public override int ParseMatch(string format, int index)
    {
        // Unlike DayToken, no state is stored here; the index from ᜀ is returned as is.
        return ᜀ(monthRegex, format, index);
    }

    public override string FormatValue(ref double value, bool showHiddenSymbols, System.Globalization.CultureInfo culture, FormatContext context)
    {
        System.DateTime dateTime = System.DateTime.FromOADate(value);
        // The specifier text is ejz, which Initialize uppercased; in .NET custom date formats
        // uppercase M means month while lowercase m means minutes. Substring(1) drops the first
        // character of the output.
        return dateTime.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + this.ejz, (System.IFormatProvider)culture).Substring(1);
    }

    public override string FormatText(string value, bool showHiddenSymbols)
    {
        return string.Empty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override MellaRio.Core.FormatParser.FormatTokens.TokenType Kind()
    {
        return MellaRio.Core.FormatParser.FormatTokens.TokenType.Month;
    }

    protected override void Initialize()
    {
        base.Initialize();
        // Runs after base.Initialize, so the uppercased text is what remains; a null ejz here
        // makes ToUpper throw NullReferenceException.
        ejz = ejz.ToUpper();
    }

    static MonthToken()
    {
        monthRegex = new System.Text.RegularExpressions.Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), System.Text.RegularExpressions.RegexOptions.Compiled);
    }
}
