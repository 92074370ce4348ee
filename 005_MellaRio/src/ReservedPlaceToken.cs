/*
 * Handles a format placeholder made of an underscore followed by one character. MatchPlaceholder
 * captures that character, and formatting emits it only when the value-equals-zero flag is set;
 * otherwise the output is empty.
 */
using System;
using System.Globalization;
using MellaRio.Core.FormatParser.FormatTokens;

internal class ReservedPlaceToken : FormatToken
{
    #region Constants

    private const char cFormatToken = '_';
    private const string strSpace = " ";

    #endregion

    #region Public methods

    public ReservedPlaceToken()
    {
    }

    public override int MatchPlaceholder(string strFormat, int iPartStart)
    {
        if (strFormat == null)
            throw new ArgumentNullException("strFormat");

        int iStrLength = strFormat.Length;
        if (iStrLength == 0)
            throw new ArgumentException("strFormat");

        // The position is returned unchanged, meaning no match, when the character is not '_' or
        // has no character after it. For example, "_)" at 0 stores ")" and returns 2.
        bool bLastChar = iPartStart + 1 >= iStrLength;
        if (strFormat[iPartStart] != cFormatToken || bLastChar)
            return iPartStart;

        strToken = strFormat[iPartStart + 1].ToString();
        iPartStart += 2;

        return iPartStart;
    }

    public override string FormatNumber(ref double dValue, bool isValueEquals0, CultureInfo cultureInfo, FormatContext provider)
    {
        // The numeric value is ignored here; the output depends only on the zero flag.
        return FormatText(string.Empty, isValueEquals0);
    }

    public override string FormatText(string strFormatString, bool isValueEquals0)
    {
        if (isValueEquals0)
            return strToken;
        return string.Empty;
    }

    #endregion

    internal override TokenType TokenType
    {
        get { return TokenType.ReservedPlace; }
    }

}
