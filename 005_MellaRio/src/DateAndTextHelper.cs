/// <summary>
/// Holds static helpers for two jobs: comparing, shifting and parsing DateTime values, and building
/// quoted literal text in a StringBuilder. The quoting helpers share one rule: if the builder
/// already ends with a ' or " quote, they remove it, append the new text, and close with that same
/// quote, so successive calls extend one quoted run. NormalizeDateArguments rewrites an argument
/// array in place. It replaces a date string with its parsed DateTime and, when no pattern was
/// given, fills one in from the culture.
/// </summary>
internal class DateAndTextHelper {
    /// <summary>
    /// DateTime operators compare ticks only, so Kind is ignored: a UTC and a local value with the
    /// same clock reading compare equal here and in the three helpers below.
    /// </summary>
    internal static bool IsOnOrAfter(System.DateTime A_0, System.DateTime A_1)
    {
        return A_0 >= A_1;
    }

    internal static bool IsAfter(System.DateTime A_0, System.DateTime A_1)
    {
        return A_0 > A_1;
    }

    internal static bool IsOnOrBefore(System.DateTime A_0, System.DateTime A_1)
    {
        return A_0 <= A_1;
    }

    internal static bool IsBefore(System.DateTime A_0, System.DateTime A_1)
    {
        return A_0 < A_1;
    }

    /// <summary>
    /// The result is negative when A_0 is earlier than A_1.
    /// </summary>
    internal static System.TimeSpan Subtract(System.DateTime A_0, System.DateTime A_1)
    {
        return A_0 - A_1;
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException if the sum falls outside the DateTime range.
    /// </summary>
    internal static System.DateTime Add(System.DateTime A_0, System.TimeSpan A_1)
    {
        return A_0 + A_1;
    }

    /// <summary>
    /// A null culture makes DateTime.Parse use the current culture; text that cannot be parsed
    /// throws FormatException.
    /// </summary>
    internal static System.DateTime ParseDate(string A_0, System.Globalization.CultureInfo A_1)
    {
        return System.DateTime.Parse(A_0, (System.IFormatProvider)A_1);
    }

    internal static System.DateTime ParseDateText(string A_0, System.Globalization.CultureInfo A_1)
    {
        return System.DateTime.Parse(A_0, (System.IFormatProvider)A_1);
    }

    internal static bool IsDateTime(object A_0)
    {
        return A_0 is System.DateTime;
    }
    
    /// <summary>
    /// Any non-DateTime argument, null included, yields DateTime.MinValue rather than throwing.
    /// </summary>
    internal static System.DateTime ToDateTimeOrMin(object A_0)
    {
        if (A_0 is System.DateTime)
        {
            return (System.DateTime)A_0;
        }

        return System.DateTime.MinValue;
    }

    /// <summary>
    /// Returns the index just past A_1 when that character is one of the listed format letters, and
    /// A_1 unchanged otherwise; A_2 is not read, and A_1 must be a valid index into A_0.
    /// </summary>
    internal static int SkipDateToken(char[] A_0, int A_1, int A_2)
    {
        char c1 = A_0[A_1];
        switch (c1)
        {
            case 'M':
                return A_1 + 1;
            case 'd':
            case 'y':
            case 'z':
                return A_1 + 1;
            case 'f':
            case 'g':
            case 'h':
            case 'G':
            case 'H':
                return A_1 + 1;
            case 's':
            case 't':
                return A_1 + 1;
            case 'm':
                return A_1 + 1;
            default:
                return A_1;
        }
    }

    internal static string GetDatePattern()
    {
        return "";
    }

    internal static string GetDatePatternWithArgs(int A_0, short A_1)
    {
        return "";
    }

    internal static string GetTimePattern()
    {
        return "";
    }

    internal static string GetDateTimeToken()
    {
        return "";
    }

    /// <summary>
    /// Wraps one character in the quote that differs from it. For example, appending x to "ab'"
    /// reopens the run and gives "ab'x'", while appending " to an empty builder gives '"'.
    /// </summary>
    internal static void AppendQuoted(System.Text.StringBuilder A_0, char A_1)
    {
        char char_3 = A_1;
        if (char_3 == '"')
        {
            if (A_0.Length > 0)
            {
                char char_1 = A_0[A_0.Length - 1];
                if (char_1 == '\'')
                {
                    // Drops the trailing closing quote so the character lands inside the existing
                    // run, then restores that quote after it.
                    A_0.Length--;
                    A_0.Append(A_1);
                    A_0.Append(char_1);
                    return;
                }
            }

            A_0.Append('\'');
            A_0.Append(A_1);
            A_0.Append('\'');
            return;
        }

        if (char_3 == '\'')
        {
            if (A_0.Length > 0)
            {
                char char_1 = A_0[A_0.Length - 1];
                if (char_1 == '"')
                {
                    A_0.Length--;
                    A_0.Append(A_1);
                    A_0.Append(char_1);
                    return;
                }
            }

            A_0.Append('"');
            A_0.Append(A_1);
            A_0.Append('"');
            return;
        }

        if (A_0.Length > 0)
        {
            char char_1 = A_0[A_0.Length - 1];
            if (char_1 == '"' || char_1 == '\'')
            {
                A_0.Length--;
                A_0.Append(A_1);
                A_0.Append(char_1);
                return;
            }
        }

        A_0.Append('\'');
        A_0.Append(A_1);
        A_0.Append('\'');
        return;
    }

    /// <summary>
    /// Copies A_1[A_2..A_3) into a quoted run, switching quote style whenever a character equals
    /// the current quote. Example: on an empty builder, ab'c becomes 'ab'"'c".
    /// </summary>
    internal static void AppendEscapedRange(System.Text.StringBuilder A_0, char[] A_1, int A_2, int A_3)
    {
        char cquote = ' ';
        char c1 = A_0.Length > 0 ? A_0[A_0.Length - 1] : ' ';
        if (A_0.Length > 0 && (c1 == '"' || c1 == '\''))
        {
            cquote = c1;
            A_0.Length--;
        }
        else
        {
            // With no run open, A_1[A_2] is read directly, so the range must hold at least one
            // character here.
            if (A_1[A_2] == '\'')
            {
                cquote = '"';
            }
            else
            {
                cquote = '\'';
            }

            A_0.Append(cquote);
            A_0.Append(A_1[A_2]);
            A_2++;
        }

        while (A_2 < A_3)
        {
            // Closes the current run and opens one with the other quote, so the matching character
            // is emitted inside a run that can contain it.
            if (A_1[A_2] == cquote)
            {
                A_0.Append(cquote);
                char c2 = cquote;
                if (c2 == '"')
                {
                    cquote = '\'';
                }
                else if (c2 == '\'')
                {
                    cquote = '"';
                }

                A_0.Append(cquote);
            }

            A_0.Append(A_1[A_2]);
            A_2++;
        }

        A_0.Append(cquote);
    }

    /// <summary>
    /// Expects A_0[0] to be a date string and A_0[1] an optional pattern. Returns false on any
    /// failure: a non-string value, unparsable text, or an array shorter than two.
    /// </summary>
    internal static bool NormalizeDateArguments(object[] A_0, System.Globalization.CultureInfo A_1)
    {
        System.DateTime datetime;
        string date;
        try
        {
            date = (string)A_0[0];
            datetime = System.DateTime.Parse(date, A_1);

            // Years before 1900 are rejected after a successful parse, so such input also returns
            // false.
            if (datetime.Year < 1900)
            {
                return false;
            }

            // A_0[0] is overwritten before A_0[1] is read, so a one-element array ends up modified
            // even though the method returns false.
            A_0[0] = datetime;

            // IndexOf > 0 means a space or colon in position 0 does not count. A string with both
            // a space and a colon gets the short date and short time patterns joined by a comma; a
            // space alone gets the long date pattern; a colon alone gets the short time pattern.
            if (A_0[1] == null && A_1 != null)
            {
                if (date.IndexOf(' ') > 0)
                {
                    if (date.IndexOf(':') > 0)
                    {
                        A_0[1] = A_1.DateTimeFormat.ShortDatePattern + "," + A_1.DateTimeFormat.ShortTimePattern;
                    }
                    else
                    {
                        A_0[1] = A_1.DateTimeFormat.LongDatePattern;
                    }
                }
                else if (date.IndexOf(':') > 0)
                {
                    A_0[1] = A_1.DateTimeFormat.ShortTimePattern;
                }
                else
                {
                    A_0[1] = A_1.DateTimeFormat.ShortDatePattern;
                }
            }
        }
        catch
        {
            return false;
        }

        return true;
    }
}
