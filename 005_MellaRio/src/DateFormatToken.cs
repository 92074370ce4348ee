using System;
using System.Globalization;
using System.Text.RegularExpressions;


/// <summary>
/// Month token
/// </summary>
internal class DateFormatToken: FormatToken
{
    private const int DEF_INVALID_NUMBER = -657435;

    private static readonly Regex regex = new Regex(@"^(?'m'm{1,5})(?=$|[^m])",
        RegexOptions.Compiled);

    /// <summary>
    /// Common constructor.
    /// </summary>
    public DateFormatToken() { }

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
    /// <summary>
    /// Gets string to display a number
    /// </summary>
    public override string DisplayString(ref double number, bool showColor, 
        CultureInfo cultureInfo, FormatContext formatRunsController)
    {
        DateTime date;
        if (number > 2.95846599999999e+006)
        {
            date = DateTime.MaxValue;
        }
        else if (number < DEF_INVALID_NUMBER)
        {
            date = DateTime.MinValue;
        }
        else
        {
            date = DateTime.FromOADate(number);
        }

        return date.ToString("gg" + m_strMonthFormat, cultureInfo).Substring(1);
    }

    /// <summary>
    /// Keeps to display the string when the value of the cell is string
    /// </summary>
    public override string DisplayString(string value, bool showColor)
    {
        return string.Empty;
    }
    /// <summary>
    /// Raises upper bound.
    /// </summary>
    protected override void RaiseBounds()
    {
        base.RaiseBounds();
        m_strMonthFormat = m_strMonthFormat.ToUpper();
    }

    internal override MellaRio.Core.FormatParser.FormatTokens.TokenType TokenType
    {
        get 
        {
            return MellaRio.Core.FormatParser.FormatTokens.TokenType.Month;
        }
    }
}
