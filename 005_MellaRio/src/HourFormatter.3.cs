/*
 * Renders the hour part of a date/time number format as a format token. Parse matches the token
 * text with the static compiled regex through the base Parse. ApplyFormat reads the hour from the
 * value as an OLE Automation date and can shift it to a 12-hour clock. Text values yield nothing.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.Parser.Biff_Records;

    class HourFormatter : FormatToken
    {
        #region Constants

        private const string DoubleDigitFormat = @"00";

        #endregion

        #region Regex
        static readonly Regex s_hourRegex;
        #endregion

        #region Properties

            #region Fields
                private bool m_bUse12Hour = false;
            #endregion

            #region Property Use12HourClock
            public bool Use12HourClock
            { get { return m_bUse12Hour; } set { m_bUse12Hour = value; } }
            #endregion
        #endregion

        #region Constructor
        public HourFormatter()
        {}
        #endregion

        #region Methods

        public override int Parse(string format, int iIndex)
        {
            return Parse(s_hourRegex, format, iIndex);
        }

        public override string ApplyFormat(ref double value, bool bShowHiddenSymbols, CultureInfo culture,
            FormatContext2 context)
        {
            // DateTime.FromOADate takes the fractional part as the time of day, so 0.75 gives hour
            // 18, or 6 with Use12HourClock set. It throws for values outside the OLE date range.
            DateTime date = DateTime.FromOADate(value);
            int hour = date.Hour;

            if (Use12HourClock)
            {
                if (hour > 12) hour -= 12;
            }

            // A token longer than one character, such as a doubled symbol, uses the format string
            // from FilePassRecord.b; a single character gives plain digits, so 6 becomes "6".
            if (m_strFormat.Length > 1)
                return hour.ToString(FilePassRecord.b("", 18));

            return hour.ToString();
        }

        public override string ApplyFormat(string value, bool bShowHiddenSymbols)
        {
            // String input never produces hour text.
            return string.Empty;
        }

        #endregion

        #region Static constructor

        static HourFormatter()
        {
            s_hourRegex = new Regex(FilePassRecord.b("", 17),
                RegexOptions.Compiled);
        }

        #endregion
        /// <summary>
        /// Gets token type.
        /// </summary>
        internal override TokenType TokenType { get { return TokenType.Hour; } }
    }
