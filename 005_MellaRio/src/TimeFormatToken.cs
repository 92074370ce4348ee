using System;
using System.Globalization;
using System.Text.RegularExpressions;


/// <summary>
/// Used to keep calculation on tokens [h*] such as [h]:mm.
/// </summary>
internal class TimeFormatToken:FormatToken
{
    private static readonly Regex regex
        = new Regex(@"^(?'h'[h]{1})((?=$)|(?=[^h]))",
                       RegexOptions.Compiled);

    /// <summary>
    /// Common constructor.
    /// </summary>
    public TimeFormatToken() { }

    /// <summary>
    /// Tries to match token
    /// </summary>
    /// <param name="str">String to parse</param>
    /// <param name="start">Start index</param>
    /// <returns>-1 if no success or index of the end of match.</returns>
    public override int TryMatch(string str, int start)
    {
        return TryMatch(regex, str, start);
    }

    public override string DisplayString(ref double number, bool showColor, 
        CultureInfo cultureInfo, FormatContext formatRunsController)
    {
        double num = number * 24;
        double result;
        if (number > 0)
            result = Math.Floor(num);
        else
            result = Math.Ceiling(num);
        num = result;
        return ((int)num).ToString();
    }

    public override string DisplayString(string value, bool showColor)
    {
        return string.Empty;
    }

    internal override MellaRio.Core.FormatParser.FormatTokens.TokenType TokenType
    {
        get 
        {
            return MellaRio.Core.FormatParser.FormatTokens.TokenType.Hour24;
        }
    }
}
