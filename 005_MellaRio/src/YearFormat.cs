using System;
using System.Globalization;
using System.Text.RegularExpressions;
using MellaRio.Core.FormatParser.FormatTokens;

/// <summary>
/// Represents year part of format.
/// </summary>
internal class YearFormat : FormatToken
{
    #region Fields
    private static readonly System.Text.RegularExpressions.Regex mRegexParser;

    #endregion Fields

    #region Methods

    static YearFormat()
    {
        mRegexParser = new System.Text.RegularExpressions.Regex(@"([\s,><^]|^)(yy?y?y?)([/\s\t\-,;<>])?", System.Text.RegularExpressions.RegexOptions.Compiled);
    }


    /// <returns>Offset for next parsing step.</returns>
    public override int ParseToken(string strFormat, int iIndex)
    {
        return ParseToken(mRegexParser, strFormat, iIndex);
    }
    #endregion Methods

    #region IDateTokenParser  Members

    internal override TokenType GetTokenType()
    {
        return TokenType.Year;
    }


    /// <summary>
    /// Gets string representation of this part, based on value provided.
    /// </summary>
    /// <param name="doubleValue">double value of date will be added</param>
    /// <param name="bIsTimeSpan">Specify if value specified can be treated as time span.</param>
    /// <param name="cultureInfo">Culture info value.</param>
    /// <returns>
    /// The string representation of this part, based on value provided.
    /// </returns>
    public override string GetFormattedValue(ref double doubleValue, bool bIsTimeSpan, CultureInfo cultureInfo, FormatContext parent)
    {
        DateTime dt = DateTime.FromOADate(doubleValue);
        int iYear = dt.Year;

        if (mstrTokenValue.Length > 2)
            return iYear.ToString();

        int iYearModulePart = iYear % 100;
        return iYearModulePart.ToString("D2");
    }
    /// <summary>
    /// Not used for the year part.
    /// </summary>
    public override string ParseUnformattedStringInternal(string sValue, bool bIsTimeSpan)
    {
        return String.Empty;
    }

    #endregion
}
