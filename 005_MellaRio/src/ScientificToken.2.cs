/*
 * Recognizes an exponent pattern "E+00" or "E-00" at a section start and records which one matched
 * in iSelectedIndex. FormatNumber reads that index later, so MatchSign must run on the same
 * instance first. Number formatting returns "E+00" only when the plus pattern matched and the
 * value is non-negative; text formatting always returns empty.
 */
using System;
using System.Globalization;
using MellaRio.Core;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.Parser;

internal partial class ScientificToken : FormatToken
{
    private const string cstrToken = "E";
    private static readonly string[] arrStrPatterns =
        new string[] { "E+00", "E-00" };

    /// <summary>
    /// A value of -1 means nothing has matched yet. Each MatchSign call overwrites it.
    /// </summary>
    private int iSelectedIndex = -1;

    #region Public methods

    public override int MatchSign(string strFormat, int iSectionStart)
    {
        if (strFormat == null)
            throw new ArgumentNullException("strFormat");
        int iFormatLength = strFormat.Length;
        if (iFormatLength == 0)
            throw new ArgumentException("strFormat", ExceptionMessages.StringMustContain + cstrToken);
        // The start must point inside the string, from 0 to length-1.
        if (iSectionStart < 0 || iSectionStart > iFormatLength - 1)
            throw new ArgumentOutOfRangeException("iSectionStart",
                ExceptionMessages.ValueShouldBeInCertainRange);

        // On a match, the position moves past the pattern. For example, "0.00E+00" at 4 selects
        // index 0 and returns 8; otherwise the start is returned unchanged.
        iSelectedIndex = FindString(arrStrPatterns, strFormat, iSectionStart, false);
        if (iSelectedIndex >= 0)
            return iSectionStart + arrStrPatterns[iSelectedIndex].Length;
        else
            return iSectionStart;
    }

    public override string FormatNumber(ref double dValue, bool isValueEquals0, CultureInfo cultureInfo, FormatContext provider)
    {
        // The minus pattern and negative values both produce an empty string here.
        if (iSelectedIndex == 0 && dValue >= 0)
        {
            return arrStrPatterns[0];
        }

        return string.Empty;
    }

    public override string FormatText(string strFormatString, bool isValueEquals0)
    {
        return string.Empty;
    }

    #endregion

    #region Properties

    #region Override properties

    /// <summary>
    /// Gets format part type.
    /// </summary>
    internal override TokenType TokenType
    {
        get { return TokenType.Scientific; }
    }

    #endregion

    #endregion
}
