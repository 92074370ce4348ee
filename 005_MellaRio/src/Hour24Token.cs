/// <summary>
/// Formats elapsed whole hours from a day-based double without wrapping at 24. ParseMatch returns
/// ᜀ's result for hourRegex, FormatText yields an empty string and Kind reports Hour24.
/// </summary>
internal class Hour24Token : FormatToken {
    private static readonly System.Text.RegularExpressions.Regex hourRegex;

    public override int ParseMatch(string format, int index)
    {
        return ᜀ(hourRegex, format, index);
    }

    public override string FormatValue(ref double value, bool showHiddenSymbols, System.Globalization.CultureInfo culture, FormatContext context)
    {
        // Days times 24 is truncated toward zero: 1.75 gives 42.0 and then 42, while -0.3 gives
        // -7.2 and Ceiling makes it -7; zero takes the Ceiling branch and stays 0.
        double num = value * 24.0;
        if (value > 0.0)
        {
            num = System.Math.Floor(num);
        }
        else
        {
            num = System.Math.Ceiling(num);
        }

        return ((int)num).ToString();
    }

    public override string FormatText(string value, bool showHiddenSymbols)
    {
        return string.Empty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override MellaRio.Core.FormatParser.FormatTokens.TokenType Kind()
    {
        return MellaRio.Core.FormatParser.FormatTokens.TokenType.Hour24;
    }

    static Hour24Token()
    {
        hourRegex = new System.Text.RegularExpressions.Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), System.Text.RegularExpressions.RegexOptions.Compiled);
    }
}
