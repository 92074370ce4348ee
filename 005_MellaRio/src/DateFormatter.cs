/*
 * Formats a numeric date value as its seconds component, rounded to the nearest second.
 * FormatValue converts the number through DateTime.FromOADate, adds half a second and returns the
 * resulting Second. Text input yields an empty string. One compiled regex, shared by all
 * instances, tokenizes format strings for GetIntervalLength.
 */
using System;
using System.Text.RegularExpressions;

internal class DateFormatter : FormatterBase
{
    #region Constants

    private const string SECONDS_FORMAT = "00";

    private const int MILLISECONDS = 500;
    #endregion

    #region Members

    private static readonly Regex s_regex;

    private bool m_roundMilliSeconds = true;

    #endregion

    #region Constructors and Destructor

    public DateFormatter()
        : base()
    {
    }
    #endregion

    #region FormatterBase members

    public override int GetIntervalLength(string iFormat, int iStart)
    {
        return GetIntervalLength(s_regex, iFormat, iStart);
    }

    public override string FormatValue(ref double iValue, bool iHasSectionFalse, System.Globalization.CultureInfo iCultureInfo, FormatOptions iXF)
    {
        DateTime dt;
        // Values beyond these thresholds are clamped to DateTime.MaxValue or MinValue instead of
        // reaching FromOADate, which throws for values outside its range.
        if (iValue > 2.95846599999999E6)
        {
            dt = DateTime.MaxValue;
        }
        else if (iValue < -657435)
        {
            dt = DateTime.MinValue;
        }
        else
        {
            dt = DateTime.FromOADate(iValue);
        } // if

        int ms = 0;
        // Adding 500 ms rounds to the nearest second: a time of 10:15:29.600 becomes 10:15:30.100,
        // which gives 30.
        dt = dt.AddMilliseconds(MILLISECONDS);
        ms = dt.Second;
        // When flb has at most one character the seconds are unpadded, so 5 gives "5"; otherwise
        // SECONDS_FORMAT gives "05".
        if (flb.Length <= 1)
            return ms.ToString();
        return ms.ToString(SECONDS_FORMAT);
    }

    public override string FormatValue(string iValue, bool iIsNegativeBracket)
    {
        // Only a number will have a format applied to it.
        return string.Empty;
    }

    internal override TokenKind2 GetRowType()
    {
        return TokenKind2.DateTime;
    }

    #endregion

    public bool Enabled
    {
        get
        {
            return m_roundMilliSeconds;
        }
        set
        {
            m_roundMilliSeconds = value;
        }
    }

    #region Constructors

    static DateFormatter()
    {
        // We'll instantiate the Regex class once, what will make for a good performance. 
        s_regex = new Regex(@"""[^""]*""|\\\(|\\/|@|_[^""][^""]|_/|dd?|mm?|m|pp?|ss?|hh?|AM?|PM?|FM?|A/P|/P|/[-]?|[^""]", RegexOptions.Compiled);

    }

    #endregion
}
