/*
 * Recognizes the "tt" AM/PM token in a format string and renders it. ParseToken moves past the
 * token, and GetFormattedValue picks the AM or PM designator of the given culture from the hour of
 * an OLE Automation date. The static NormalizeAmPm swaps "AM" for "PM" in a format, depending on
 * three other date token parsers and the current thread culture.
 */
using System;
using System.Globalization;
using System.Threading;
using MellaRio.Core.FormatParser.FormatTokens;

internal class AmPmFormat : FormatToken
{
    #region Consts
    private const string mstrToken = "tt";
    private const string mstrAMPM = "AM/PM";
    private const int miSplitHour = 12;

    #endregion
    #region Fields
    private const string AmDesignator = "AM";
    private const string PmDesignator = "PM";

    /// <summary>
    /// Holds the length of "tt", which is 2. The static constructor sets it, and ParseToken uses it
    /// both to compare and to advance.
    /// </summary>
    private static readonly int mLen;


    #endregion Fields

    #region Methods

    /// <returns>Offset for next parsing step.</returns>
    public override int ParseToken(string strFormat, int iIndex)
    {
        if (strFormat == null)
            throw new ArgumentNullException("strFormat");

        int iLen = strFormat.Length;

        if (iLen == 0)
            throw new ArgumentException("iSubLen");

        // The index must point at an existing character, so an index equal to the length throws
        // instead of returning unchanged.
        if (iIndex < 0 || iIndex > iLen - 1)
            throw new ArgumentOutOfRangeException("iIndex");

        // If there is no match, the index comes back unchanged, which tells the caller this token
        // is not here. In "h:mm tt", index 5 matches, and the method returns 7.
        if (String.Compare(strFormat, iIndex, mstrToken, 0, mLen, StringComparison.CurrentCultureIgnoreCase) != 0)
            return iIndex;

        mstrTokenValue = mstrToken;
        iIndex += mLen;
        return iIndex;
    }



    #endregion Methods

    #region IDateTokenParser Members

    /// <summary>
    /// Gets the AM or PM designator for the time of the value provided.
    /// </summary>
    public override string GetFormattedValue(ref double doubleValue, bool bIsTimeSpan,
        CultureInfo cultureInfo, FormatContext parent)
    {
        DateTime date = DateTime.FromOADate(doubleValue);
        int hour = date.Hour;
        // Hours 0 to 11 give AM and 12 to 23 give PM. For example, 0.75 is 18:00, so the result is
        // the culture's PM designator.
        if (hour < miSplitHour)
        {
            return cultureInfo.DateTimeFormat.AMDesignator;
        }
        else
        {
            return cultureInfo.DateTimeFormat.PMDesignator;
        }
    }

    public override string ParseUnformattedStringInternal(string sValue, bool bIsTimeSpan)
    {
        throw new NotSupportedException();
    }

    #endregion

    #region Static members

    internal static string NormalizeAmPm(string format)
    {
        if (format == null)
            throw new ArgumentNullException(format);

        CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;
        // Each parser starts where the previous one stopped. isMode is true when any of them
        // returns a non-zero position.
        int iPos = new DateTokenParserOne().ParseToken(format, 0);
        int iPos2 = new DateTokenParserTwo().ParseToken(format, iPos);
        int iPos3 = new DateTokenParserThree().ParseToken(format, iPos2);

        bool isMode = iPos != 0 || iPos2 != 0 || iPos3 != 0;

        // Replace changes every "AM" in the format, so "h AM/PM" becomes "h PM/PM".
        if (isMode && format.Contains(mstrAMPM) &&
            cultureInfo.DateTimeFormat.ShortTimePattern.Contains(PmDesignator))
            return format.Replace(AmDesignator, PmDesignator);

        return format;
    }

    #endregion

    internal override TokenType GetTokenType()
    {
        return TokenType.AmPm;
    }

    static AmPmFormat()
    {
        mLen = mstrToken.Length;

    }
}
