/// <summary>
/// Formats the day part of a date value. ParseMatch matches dayRegex at index through ᜀ and stores
/// ejz lowercased as dayFormat only when the returned index moved. FormatValue formats the value as
/// an OLE Automation date in the given culture. FormatText yields an empty string, and Kind reports
/// Day.
/// </summary>
internal class DayToken : FormatToken {
    private static readonly System.Text.RegularExpressions.Regex dayRegex;

    private string dayFormat;

    public override int ParseMatch(string format, int index)
    {
        int num = ᜀ(dayRegex, format, index);
        if (index != num)
        {
            dayFormat = this.ejz.ToLower();
        }

        return num;
    }

    public override string FormatValue(ref double value, bool showHiddenSymbols, System.Globalization.CultureInfo culture, FormatContext context)
    {
        // FromOADate throws ArgumentException for values outside the OLE Automation date range.
        System.DateTime dateTime = System.DateTime.FromOADate(value);
        // Lowercase d is the .NET custom day specifier; Substring(1) drops the first character of
        // the formatted text.
        return dateTime.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + dayFormat, (System.IFormatProvider)culture).Substring(1);
    }

    public override string FormatText(string value, bool showHiddenSymbols)
    {
        return string.Empty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override MellaRio.Core.FormatParser.FormatTokens.TokenType Kind()
    {
        return MellaRio.Core.FormatParser.FormatTokens.TokenType.Day;
    }

    static DayToken()
    {
        dayRegex = new System.Text.RegularExpressions.Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), System.Text.RegularExpressions.RegexOptions.Compiled);
    }
}
