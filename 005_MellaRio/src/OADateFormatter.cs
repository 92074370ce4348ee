/*
 * Formats the minute of a numeric date value: a compiled regex matches a leading "m" or "mm" run,
 * and formatting converts the number to a DateTime, rounds it to the nearest second and prints the
 * minute, padded to two digits for longer token text.
 */
using System;
using System.Globalization;
using MellaRio.Core;
using MellaRio.Core.FormatParser.FormatTokens;
using System.Text.RegularExpressions;

internal class OADateFormatter : FormatToken
{
    private const string TwoDigitFormat = "00";
    private static readonly Regex minuteRegex;

    public OADateFormatter()
    {
    }

    public override int __n5feceb66ffc86f38d952786c(string A_0, int A_1)
    {
        return __n5feceb66ffc86f38d952786c(minuteRegex, A_0, A_1);
    }

    public override string __n5feceb66ffc86f38d952786c(ref double A_0, bool A_1, CultureInfo A_2, FormatContext A_3)
    {
        DateTime j;
        // Values outside these bounds are clamped to DateTime.MaxValue or MinValue rather than
        // converted.
        if (A_0 > 2958465.99999999)
        {
            j = DateTime.MaxValue;
        }
        else
        {
            if (A_0 < -657435.0)
            {
                j = DateTime.MinValue;
            }
            else
            {
                j = DateTime.FromOADate(A_0);
            }
        }

        // Rounding to the nearest second comes first, so 10:14:59.6 becomes 10:15:00.1 and prints
        // minute 15.
        j = j.AddMilliseconds(500.0);
        int num = j.Minute;
        if (fij.Length > 1)
        {
            return num.ToString("00");
        }

        return num.ToString();
    }

    public override string __n5feceb66ffc86f38d952786c(string A_0, bool A_1)
    {
        return string.Empty;
    }

    internal override TokenType __n5feceb66ffc86f38d952786c()
    {
        return TokenType.Minute;
    }

    protected override void __n4e07408562bedb8b60ce05c1()
    {
        base.__n4e07408562bedb8b60ce05c1();
        fij = fij.ToLower();
    }

    static OADateFormatter()
    {
        // The lookahead rejects an m-run followed, optionally through a backslash, by a separator
        // and another m-run.
        minuteRegex = new Regex("^m{1,2}(?!\\\\?[\\s;:/\\(\\)\\.\\,]m{1,2})", RegexOptions.Compiled);
    }
}
