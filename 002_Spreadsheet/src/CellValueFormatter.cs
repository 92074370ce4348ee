/*
 * Turns cell values into display text and parses typed text back into values. FormatValue
 * dispatches on the runtime type. Doubles first try FormatWithPattern for the fraction formats.
 * Format then picks the positive, negative or zero section of a semicolon-separated format, and
 * TokenizeFormat rewrites that section into a .NET custom format string plus a pattern type, a
 * quote flag and a color. Integers and dates instead pass through a chain of string rewrites
 * before ToString, while ParseValue goes the other way by trying bool, then number, then date;
 * every member is static and no state is shared between calls.
 */
using System;
using System.Text;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Threading;
using Spire.Spreadsheet.Forms;
using Utility = Spire.Spreadsheet.Forms.Utility;

internal class CellValueFormatter
{
    /// <summary>The locales whose format letters differ (the country calling code, as in the other copy's FormatRegion).</summary>
    internal enum FormatToken
    {
        /// <summary>
        /// Only equality with Germany and Italy changes behaviour in the tokenizer; UnitedStates is
        /// the default that ParseNumberFormat passes, and the numeric values themselves are never
        /// used as numbers here.
        /// </summary>
        UnitedStates = 1,
        Italy = 39,
        Germany = 49
    }


    #region FormatString

    /// <summary>
    /// Format the value object using specific format.
    /// </summary>
    /// <param name="value">Original value.</param>
    /// <param name="format">The format string for the text value of the cell.</param>
    /// <param name="textColor">The text color for the value of the cell.</param>
    /// <returns>The formated string.</returns>
    public static string FormatValue(object value, string format, ref Color textColor)
    {
        // On a match with this looked-up text, any non-null value is shown through its own
        // ToString and all format handling is skipped; a null value falls through to the null
        // branch below.
        if (format == HeaderClickEventHandler.b("", 9) && value != null)
            return value.ToString();
        // char and string both reach FormatText, which returns the text unchanged; bool ignores
        // the format and shows upper-cased bool.ToString text (TRUE/FALSE); a FormulaException
        // shows its bracketed message; null is formatted as the number 0, so an empty cell with a
        // numeric format shows zero text; any other type yields an empty string.
        if (value is char)
            return FormatText(value.ToString(), format, ref textColor);
        else if (value is string)
            return FormatText((string)value, format, ref textColor);
        else if (value is DateTime)
            return FormatDateTime((DateTime)value, format, ref textColor);
        else if (value is double)
            return FormatDouble((double)value, format, ref textColor);
        else if (value is int)
            return FormatInt((int)value, format, ref textColor);
        else if (value is bool)
            return ((bool)value).ToString().ToUpper();
        else if (value is FormulaException)
            return "[Error:" + FormulaException.GetMessage(((FormulaException)value).ErrorType) + "]";
        else if (value == null)
            return FormatDouble(0d, format, ref textColor);
        else
            return "";
    }


    /// <summary>
    /// Format the integer value using specific format.
    /// </summary>
    /// <param name="value">Original value.</param>
    /// <param name="format">The format string for the text value of the cell.</param>
    /// <param name="textColor">The text color for the value of the cell.</param>
    /// <returns>The formated string.</returns>
    public static string FormatInt(int value, string format, ref Color textColor)
    {
        // A null or empty format falls back to int.ToString under the current culture.
        if (format != null && format.Length > 0)
        {
            // The int widens to double here. A non-empty result means the format is one of the
            // fraction formats, and that text is returned as is; with no fractional part only the
            // whole-number text comes back.
            string text = FormatWithPattern(format, value);
            if (text != "")
                return text;
            // ReplaceCurrencySymbol compares the whole format against fixed table entries, so it
            // has to run before the other rewrites alter the text; the rewritten format is then
            // used by int.ToString under the current culture.
            format = ReplaceCurrencySymbol(format);
            format = StripLiteralMarks(format);
            format = NormalizeSeparators(format);
            text = value.ToString(format);
            // The remaining rewrites act on the formatted output rather than on the format, so a
            // color marker that survives ToString is cut out of the shown text and moved into
            // textColor.
            text = ExtractColor(text, ref textColor);
            text = NormalizeDigits(text);
            text = RemoveTrailingBlanks(text);
            return text;
        }
        return value.ToString();
    }

    /// <summary>
    /// Format the double value.
    /// </summary>
    /// <param name="value">Original value</param>
    /// <param name="format">The format string for the text value of the cell.</param>
    /// <param name="textColor">text color, e.g. textColor='Red'</param>
    /// <returns>The string of a double value.</returns>
    public static string FormatDouble(double value, string format, ref Color textColor)
    {
        // Null and empty formats both give the plain culture-dependent ToString text.
        if (format == null)
            return value.ToString();
        if (format.Length == 0)
            return value.ToString();
        // A non-empty result means a fraction format matched, which bypasses section and token
        // handling.
        string text = FormatWithPattern(format, value);
        if (text != "")
            return text;
        // Picks one semicolon section by the sign of the value, e.g. -3 with "0.00;[Red]-0.00"
        // selects "[Red]-0.00".
        string cText = Format(value, format);
        object[] result = ParseNumberFormat(cText);
        // None means the section had no digit placeholder, fraction, text, date or scientific
        // token (e.g. a section that is only "-"), so the raw number is shown.
        if ((Utility.NumberPatternType)result[1] == Utility.NumberPatternType.None)
            return value.ToString();
        // Index 0 holds the rewritten .NET custom format; the value keeps its sign when formatted
        // with it.
        text = value.ToString(result[0].ToString());
        Color color = (Color)result[3];
        // Only a color found in the section overrides the caller's textColor, so without one the
        // caller's default stays.
        if (!color.IsEmpty)
            textColor = color;
        return text;
    }

    
    /// <summary>
    /// The function split the number format into positive, negative and zero format.
    /// </summary>
    /// <param name="value">The double value which will be formatted.</param>
    /// <param name="format">The format string for the text value of the cell.</param>
    /// <returns>Return the string of the number text.</returns>
    private static string Format(double value, string format)
    {
        string result = "";
        // Sections are split on every ';', and the value then selects one of them.
        string[] formatArray = format.Split(new char[] { ';' });
        switch (formatArray.Length)
        {
            case 1:
                result = formatArray[0];
                break;
            // With two sections, zero shares the positive section, e.g. "0;(0)" shows 0 as "0".
            case 2:
                if (value > 0)
                    result = formatArray[0];
                else if (value < 0)
                    result = formatArray[1];
                else
                    result = formatArray[0];
                break;
            // Three or more sections give zero its own third section, e.g. value 0 with
            // "0;(0);\"-\"" picks "\"-\""; any sections after the third are never selected.
            case 3:
            default:
                if (value > 0)
                    result = formatArray[0];
                else if (value < 0)
                    result = formatArray[1];
                else
                    result = formatArray[2];
                break;
        }
        return result;
    }

    /// <summary>
    /// Split the format string into the number text and color text.
    /// </summary>
    /// <param name="format">The format string which should be formatted by the value of the cell.</param>
    /// <returns>Return the formated result which include formated string and format color.</returns>
    internal static object[] ParseNumberFormat(string format)
    {
        // Always tokenizes with the default letter set, so the Germany and Italy branches of
        // TokenizeFormat are not reached through this method.
        return TokenizeFormat(format, FormatToken.UnitedStates);
    }

    /// <summary>
    /// Split the format string into the number text and color text.
    /// </summary>
    /// <param name="format">The format string which should be formatted by the value of the cell.</param>
    /// <param name="token">The locale of the format letters.</param>
    /// <returns>Return the formated result which include formated string, pattern type, quote flag and format color.</returns>
    internal static object[] TokenizeFormat(string format, FormatToken token)
    {
        // Each recognised token overwrites the type, so mostly the last one wins; digit
        // placeholders only set Number while the type is still None, so "yyyy 0" stays DateTime.
        Utility.NumberPatternType type = Utility.NumberPatternType.None;
        bool hasQuote = false;
        int len = format.Length;
        // numberPart collects the rewritten .NET format; suffixPart collects bracket text after a
        // '-' and is only checked at the end for the Germany letter set.
        StringBuilder numberPart = new StringBuilder(len);
        StringBuilder suffixPart = new StringBuilder(len);
        Color textColor = Color.Empty;
        for (int i = 0; i < format.Length; i++)
        {
            char ch = format[i];
            switch (ch)
            {
                // Only the '*' itself is dropped; the character after it is handled by the next
                // pass of the loop.
                case '*':
                    break;
                // Reads the text between '[' and ']': after '$' characters go into numberPart,
                // after '-' into suffixPart, e.g. "[$X-409]" adds "X" to numberPart and "409" to
                // suffixPart, while colorPart keeps every character except ']'.
                case '[':
                    {
                        StringBuilder colorPart = new StringBuilder();
                        bool hasDollar = false;
                        bool inSuffix = false;
                        // Skips the '['; the inner loop stops on ']', which the outer i++ then
                        // moves past, or runs to the end when no ']' follows.
                        i++;
                        for (; i < len; i++)
                        {
                            char bracketChar = format[i];
                            if (bracketChar == ']')
                                break;
                            if (bracketChar == '-')
                                inSuffix = true;
                            else if (bracketChar == '$' && !hasDollar)
                            {
                                inSuffix = false;
                                hasDollar = true;
                            }
                            else if (inSuffix)
                                suffixPart.Append(bracketChar);
                            else if (hasDollar)
                                numberPart.Append(bracketChar);
                            colorPart.Append(bracketChar);
                        }
                        // Only brackets without '$' or '-' are tried as colors: a looked-up
                        // pattern is matched case-insensitively and the matched text is given to
                        // Color.FromName; other bracket text adds nothing to the format.
                        if (!hasDollar && !inSuffix)
                        {
                            string colorText = colorPart.ToString();
                            Match res = Regex.Match(colorText, HeaderClickEventHandler.b("", 17), RegexOptions.IgnoreCase | RegexOptions.Compiled);
                            if (res.Success)
                                textColor = Color.FromName(res.Value);
                        }
                        break;
                    }
                // A double-quoted literal is copied with both quotes so .NET treats it as literal
                // text; an unclosed quote copies the rest of the format.
                case '"':
                    hasQuote = true;
                    numberPart.Append(format[i]);
                    i++;
                    for (; i < len; i++)
                    {
                        numberPart.Append(format[i]);
                        if (format[i] == '"')
                            break;
                    }
                    break;
                // A single quote opens with a looked-up text, then consumes a run of quotes and
                // backslash escapes, copying the escaped characters, and closes with '"'.
                case '\'':
                    hasQuote = true;
                    numberPart.Append(HeaderClickEventHandler.b("", 17));
                    i++;
                    while (i < len && (format[i] == '\'' || format[i] == '\\'))
                    {
                        if (format[i] == '\\')
                        {
                            numberPart.Append(format[i + 1]);
                            i++;
                        }
                        else
                        {
                            numberPart.Append('\'');
                        }
                        i++;
                    }
                    numberPart.Append('"');
                    // The outer loop's i++ would skip the character that ended the run, so
                    // stepping back makes it the next one processed.
                    if (i < len)
                        i--;
                    break;
                // The backslash is kept only when the next character is not a space, quote, '-' or
                // '/'; otherwise it is dropped and that next character goes through on the
                // following pass; a trailing backslash is dropped.
                case '\\':
                    if (i + 1 < len)
                    {
                        char next = format[i + 1];
                        if (next != ' ' && next != '\'' && next != '-' && next != '/')
                            numberPart.Append(ch);
                    }
                    break;
                // The underscore and the one character after it are both dropped; an underscore at
                // the very end is dropped alone.
                case '_':
                    if (i != len - 1)
                        i++;
                    break;
                case '0':
                case '#':
                    if (type == Utility.NumberPatternType.None)
                        type = Utility.NumberPatternType.Number;
                    numberPart.Append(ch);
                    break;
                // A '/' next to '?' marks a fraction, e.g. "# ?/?"; the '/' is copied either way.
                case '/':
                    if ((i + 1 < len && format[i + 1] == '?') || (i - 1 < len && format[i - 1] == '?'))
                        type = Utility.NumberPatternType.Fraction;
                    numberPart.Append(ch);
                    break;
                case '@':
                    type = Utility.NumberPatternType.Text;
                    numberPart.Append(ch);
                    break;
                case 'D':
                case 'd':
                    {
                        type = Utility.NumberPatternType.DateTime;
                        numberPart.Append('d');
                        break;
                    }
                case 'Y':
                case 'y':
                    {
                        type = Utility.NumberPatternType.DateTime;
                        numberPart.Append('y');
                        break;
                    }
                // Emits 'H' for the first 'h' of a run or for an 'h' followed by ':', e.g. "hh:mm"
                // gives "HH" but "hh" alone gives "H"; the AM/PM branch later turns these into
                // 'h'.
                case 'H':
                case 'h':
                    type = Utility.NumberPatternType.DateTime;
                    if (i == 0 || format[i - 1] != 'h' || (i < len - 1 && format[i + 1] == ':'))
                        numberPart.Append('H');
                    break;
                case 'E':
                case 'e':
                    {
                        // An 'E' at the start cannot follow a digit placeholder, so it is copied
                        // as a plain letter.
                        if (i <= 0)
                        {
                            numberPart.Append(ch);
                            break;
                        }
                        char previous = format[i - 1];
                        // An 'E' after '#', '.' or '0' is a scientific exponent: it is emitted as
                        // 'E' and a following '+' is skipped, e.g. "0.00E+00" becomes "0.00E00".
                        if (previous == '#' || previous == '.' || previous == '0')
                        {
                            type = Utility.NumberPatternType.Scientific;
                            numberPart.Append('E');
                            if (i + 1 < len && format[i + 1] == '+')
                                i++;
                        }
                        else
                        {
                            numberPart.Append(ch);
                        }
                        break;
                    }
                case 'A':
                case 'a':
                    {
                        // Counts this letter plus every later lowercase 'a' anywhere in the rest
                        // of the format, not only adjacent ones; at three or more it appends a
                        // looked-up text and skips count-1 characters.
                        if (len - i >= 3)
                        {
                            int count = 1;
                            for (int k = i + 1; k < len; k++)
                            {
                                if (format[k] == 'a')
                                    count++;
                            }
                            if (count >= 3)
                            {
                                type = Utility.NumberPatternType.DateTime;
                                if (count != 3)
                                    numberPart.Append(HeaderClickEventHandler.b("", 17));
                                else
                                    numberPart.Append(HeaderClickEventHandler.b("", 17));
                                i += count - 1;
                                break;
                            }
                        }
                        // An exact uppercase "M/PM" after the letter forms an AM/PM marker: a
                        // looked-up text is appended and every 'H' already emitted becomes 'h',
                        // giving a 12-hour clock; the four marker characters are then skipped.
                        if (len > i + 4 && format[i + 1] == 'M' && format[i + 2] == '/' && format[i + 3] == 'P' && format[i + 4] == 'M')
                        {
                            if (token == FormatToken.Germany)
                            {
                                type = Utility.NumberPatternType.DateTime;
                                // Under the Germany letter set the marker is only rewritten when
                                // the format does not start with a looked-up text.
                                if (!format.StartsWith(HeaderClickEventHandler.b("", 17)))
                                {
                                    numberPart.Append(HeaderClickEventHandler.b("", 17));
                                    numberPart.Replace('H', 'h');
                                }
                            }
                            else
                            {
                                numberPart.Append(HeaderClickEventHandler.b("", 17));
                                numberPart.Replace('H', 'h');
                                type = Utility.NumberPatternType.DateTime;
                            }
                            i += 4;
                            break;
                        }
                        // Under the Italy letter set a lone 'a' (fewer than three lowercase a's
                        // from here to the end) is read as a year letter.
                        if (token == FormatToken.Italy)
                        {
                            type = Utility.NumberPatternType.DateTime;
                            numberPart.Append('y');
                        }
                        else
                        {
                            numberPart.Append(ch);
                        }
                        break;
                    }
                case 'G':
                case 'g':
                    {
                        // Under the Italy letter set 'g' is a day letter.
                        if (token == FormatToken.Italy)
                        {
                            type = Utility.NumberPatternType.DateTime;
                            numberPart.Append('d');
                            break;
                        }
                        numberPart.Append(ch);
                        // The condition holds when at least six characters follow and any one of
                        // them matches, case-insensitively through | 0x20, the letter at the same
                        // position in "eneral"; those six characters are then copied and the
                        // section is marked as text.
                        if (i + 6 < len
                            && ((format[i + 1] | 0x20) == 'e'
                                || (format[i + 2] | 0x20) == 'n'
                                || (format[i + 3] | 0x20) == 'e'
                                || (format[i + 4] | 0x20) == 'r'
                                || (format[i + 5] | 0x20) == 'a'
                                || (format[i + 6] | 0x20) == 'l'))
                        {
                            type = Utility.NumberPatternType.Text;
                            numberPart.Append(format, i + 1, 6);
                        }
                        break;
                    }
                case 'M':
                case 'm':
                    {
                        type = Utility.NumberPatternType.DateTime;
                        // Measures the run of lowercase 'm' after this letter; a time symbol just
                        // before the run or just after it makes it minutes ('m'), otherwise it is
                        // a month ('M'), e.g. "h:mm" gives "mm" and "dd/mm" gives "MM".
                        int j = i + 1;
                        while (j < len && format[j] == 'm')
                            j++;
                        char monthChar = 'M';
                        if ((i > 0 && IsTimeSymbol(format[i - 1])) || (j < len && IsTimeSymbol(format[j])))
                            monthChar = 'm';
                        numberPart.Append(monthChar, j - i);
                        // Leaves i on the last character of the run, so the outer i++ lands on the
                        // first character after it.
                        i = j - 1;
                        break;
                    }
                case 'J':
                    // Under the Germany letter set 'J' is a year letter and 'T' below is a day
                    // letter; with other letter sets both are copied unchanged.
                    if (token == FormatToken.Germany)
                    {
                        type = Utility.NumberPatternType.DateTime;
                        numberPart.Append('y');
                    }
                    else
                    {
                        numberPart.Append('J');
                    }
                    break;
                case 'T':
                    if (token == FormatToken.Germany)
                    {
                        type = Utility.NumberPatternType.DateTime;
                        numberPart.Append('d');
                    }
                    else
                    {
                        numberPart.Append('T');
                    }
                    break;
                default:
                    numberPart.Append(format[i]);
                    break;
            }
        }
        // The looked-up text is removed from every result except fraction formats.
        if (type != Utility.NumberPatternType.Fraction)
            numberPart.Replace(HeaderClickEventHandler.b("", 17), "");

        string numberText = numberPart.ToString();
        // Under the Germany letter set, a bracket suffix equal to a looked-up text causes one
        // looked-up text to be replaced by another in the final format.
        if (token == FormatToken.Germany && suffixPart.ToString() == HeaderClickEventHandler.b("", 17))
            numberText = numberText.Replace(HeaderClickEventHandler.b("", 17), HeaderClickEventHandler.b("", 17));

        // Callers read the result by index and cast it: [0] format string, [1] NumberPatternType,
        // [2] quote flag, [3] Color; FormatDouble uses 0, 1 and 3, so the order has to stay as it
        // is.
        return new object[] { numberText, type, hasQuote, textColor };
    }
    #endregion

    #region FormatString Internal methods

    /// <summary>
    /// Decides between minutes and month in TokenizeFormat; only lowercase 'h' and 's' count,
    /// together with ':'.
    /// </summary>
    internal static bool IsTimeSymbol(char ch)
    {
        return ch == 'h' || ch == 's' || ch == ':';
    }

    /// <summary>
    /// Format the system string including date time and culture.
    /// </summary>
    /// <param name="value">Original string value.</param>
    /// <param name="format">The format string for the text value of the cell.</param>
    /// <param name="textColor">The text color for the value of the cell.</param>
    /// <returns>The formated string.</returns>
    public static string FormatText(string value, string format, ref Color textColor)
    {
        // Returns the text unchanged, ignoring both the format and textColor, so text cells keep
        // the caller's color.
        return value;
    }

    /// <summary>
    /// Format the datetime string
    /// </summary>
    /// <param name="value">Original string value.</param>
    /// <param name="format">The format string for the text value of the cell.</param>
    /// <param name="textColor">The text color for the value of the cell.</param>
    /// <returns></returns>
    public static string FormatDateTime(DateTime value, string format, ref Color textColor)
    {
        // Without a format the culture-dependent default date text is used.
        if (format == null || format.Length == 0)
            return value.ToString();
        // The three rewrites run in order and each one sees the output of the previous one.
        format = StripLiteralMarks(format);
        format = NormalizeSeparators(format);
        format = NormalizeDateFormat(format);
        string text;
        try
        {
            // The invariant culture keeps month names and separators independent of the thread
            // culture.
            text = value.ToString(format, DateTimeFormatInfo.InvariantInfo);
        }
        catch
        {
            // A format that ToString rejects shows the file-time tick count as plain digits
            // instead of throwing to the caller.
            long longValue = value.ToFileTime();
            text = longValue.ToString();
        }

        // Color markers are cut from the formatted output, not from the format, and any color
        // found goes into textColor.
        text = ExtractColor(text, ref textColor);
        return text;
    }

    internal static string StripLiteralMarks(string format)
    {
        // Removes every occurrence of a looked-up text.
        format = format.Replace(HeaderClickEventHandler.b("", 8), "");
        return format;
    }

    internal static string NormalizeSeparators(string format)
    {
        // The three regex replacements only run when the format contains a looked-up text; they
        // run in sequence, so each one works on the result of the one before.
        if (format != null && format.IndexOf(HeaderClickEventHandler.b("", 8)) >= 0)
        {
            string reg = HeaderClickEventHandler.b("", 8);
            format = System.Text.RegularExpressions.Regex.Replace(format, reg, HeaderClickEventHandler.b("", 8));
            reg = HeaderClickEventHandler.b("", 8);
            format = System.Text.RegularExpressions.Regex.Replace(format, reg, HeaderClickEventHandler.b("", 8));
            reg = HeaderClickEventHandler.b("", 8);
            format = System.Text.RegularExpressions.Regex.Replace(format, reg, HeaderClickEventHandler.b("", 8));
        }
        return format;
    }

    internal static string ExtractColor(string format, ref Color textColor)
    {
        // The first case-insensitive match is rewritten by a second replacement and then given to
        // Color.FromName; afterwards every match is removed from the text, and textColor changes
        // only when a match exists.
        Match m = System.Text.RegularExpressions.Regex.Match(format, HeaderClickEventHandler.b("", 6), RegexOptions.IgnoreCase | RegexOptions.Compiled);
        if (m.Success)
        {
            string temp = m.Value;
            temp = System.Text.RegularExpressions.Regex.Replace(temp, HeaderClickEventHandler.b("", 6), HeaderClickEventHandler.b("", 6), RegexOptions.IgnoreCase | RegexOptions.Compiled);
            textColor = Color.FromName(temp);
            format = System.Text.RegularExpressions.Regex.Replace(format, HeaderClickEventHandler.b("", 6), "", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        }
        return format;
    }

    internal static string NormalizeDigits(string format)
    {
        // Three case-insensitive regex replacements run in order, each on the previous result.
        string reg = HeaderClickEventHandler.b("", 2);
        format = Regex.Replace(format, reg, HeaderClickEventHandler.b("", 2), RegexOptions.IgnoreCase | RegexOptions.Compiled);
        reg = HeaderClickEventHandler.b("", 2);
        format = Regex.Replace(format, reg, HeaderClickEventHandler.b("", 2), RegexOptions.IgnoreCase | RegexOptions.Compiled);
        reg = HeaderClickEventHandler.b("", 2);
        format = Regex.Replace(format, reg, HeaderClickEventHandler.b("", 2), RegexOptions.IgnoreCase | RegexOptions.Compiled);
        return format;
    }

    internal static string RemoveTrailingBlanks(string format)
    {
        string reg = HeaderClickEventHandler.b("", 2);
        // Deletes every match of a looked-up pattern from the formatted text.
        format = Regex.Replace(format, reg, "", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        return format;
    }

    internal static string ReplaceCurrencySymbol(string format)
    {
        // Only formats equal to one of these six table entries are changed, so other formats keep
        // their placeholder as it is.
        if (format == StringTable.Values[44]
            || format == StringTable.Values[6]
            || format == StringTable.Values[7]
            || format == StringTable.Values[8]
            || format == StringTable.Values[5]
            || format == StringTable.Values[42])
        {
            NumberFormatInfo nfi = NumberFormatInfo.CurrentInfo;
            // The symbol comes from the current culture, so the same format shows a different
            // currency under another culture.
            format = format.Replace(HeaderClickEventHandler.b("", 19), nfi.CurrencySymbol);
        }
        return format;
    }

    internal static string NormalizeDateFormat(string format)
    {

        // The case of 'H' has to be captured before ToLower erases it, so that 24-hour formats can
        // get their 'H' back afterwards.
        bool hasHour = format.IndexOf('H') >= 0;
        format = format.ToLower();
        format = format.Replace(HeaderClickEventHandler.b("", 19), HeaderClickEventHandler.b("", 19));
        if (hasHour)
            format = format.Replace('h', 'H');
        // Every 'm' first becomes a month letter; the regex below then turns the 'M' in its first
        // match back into 'm' for minutes.
        format = format.Replace('m', 'M');
        string editStr = HeaderClickEventHandler.b("", 19);
        Match monthMatch = System.Text.RegularExpressions.Regex.Match(format, editStr, RegexOptions.Compiled);
        string toStr = "";
        if (monthMatch.Success)
        {
            toStr = monthMatch.Value;
            toStr = toStr.Replace('M', 'm');
        }
        // Every match is replaced with the converted text of the first match, or with nothing when
        // there was no match.
        format = Regex.Replace(format, editStr, toStr, RegexOptions.Compiled);
        // Two whole-format comparisons, case-insensitive through ToUpper, swap in fixed looked-up
        // formats before a looked-up text is stripped.
        if (format.ToUpper() == HeaderClickEventHandler.b("", 19))
            format = HeaderClickEventHandler.b("", 19);
        if (format.ToUpper() == HeaderClickEventHandler.b("", 19))
            format = HeaderClickEventHandler.b("", 19);
        format = format.Replace(HeaderClickEventHandler.b("", 19), "");
        return format;
    }

    /// <summary>
    /// Format a value as a fraction when the format asks for one.
    /// </summary>
    /// <param name="format">Original string value.</param>
    /// <param name="value">Original value.</param>
    /// <returns>The fraction text, or an empty string if the format is no fraction format.</returns>
    internal static string FormatWithPattern(string format, double value)
    {
        int integerValue;
        string text = "";
        double dotValue;
        // Only two looked-up formats are fraction formats; for any other format the empty text
        // tells callers to use their normal formatting.
        int maxDenominator = 10;

        if (format == HeaderClickEventHandler.b("", 5))
            maxDenominator = 10;
        else if (format == HeaderClickEventHandler.b("", 5))
            maxDenominator = 100;
        else
            return text;

        // The cast truncates toward zero, so -2.75 gives whole part -2 and fraction 0.75 after
        // Math.Abs.
        integerValue = (int)value;
        dotValue = value - integerValue;
        text = integerValue.ToString(HeaderClickEventHandler.b("", 5));
        dotValue = Math.Abs(dotValue);
        // A fractional part below double.Epsilon, in practice exactly zero, returns only the
        // whole-number text.
        if (!(dotValue >= double.Epsilon))
            return text;

        // Tries denominators from 2 to maxDenominator-1 and keeps the one whose multiple of the
        // fraction lies closest to a whole number; the strict < keeps the smallest denominator on
        // ties, e.g. for 0.75: d=2 gives error 0.5, d=3 gives 0.25 and d=4 gives 0, so 4 wins.
        double bestError = 1;
        int bestDenominator = 2;
        for (int denominator = 2; denominator < maxDenominator; denominator++)
        {
            double error = dotValue * denominator;
            error -= (int)error;
            if (!(error < 0.5))
                error = 1 - error;
            if (error < bestError)
            {
                bestError = error;
                bestDenominator = denominator;
            }
        }
        // Rounds half up to the nearest numerator, e.g. 0.75*4+0.5 gives 3, which yields 3/4.
        int numerator = (int)(dotValue * bestDenominator + 0.5);

        // When the whole part is zero (e.g. 0.75 or -0.75), the integer text is dropped and the
        // result is built from looked-up texts, numerator and denominator alone; otherwise the
        // fraction is appended to the integer text.
        if (value < 0)
        {
            if (integerValue != 0)
                text = text + HeaderClickEventHandler.b("", 5) + numerator.ToString() + HeaderClickEventHandler.b("", 5) + bestDenominator.ToString();
            else
                text = HeaderClickEventHandler.b("", 5) + numerator.ToString() + HeaderClickEventHandler.b("", 5) + bestDenominator.ToString();
        }
        else
        {
            if (integerValue != 0)
                text = text + HeaderClickEventHandler.b("", 5) + numerator.ToString() + HeaderClickEventHandler.b("", 5) + bestDenominator.ToString();
            else
                text = HeaderClickEventHandler.b("", 5) + numerator.ToString() + HeaderClickEventHandler.b("", 5) + bestDenominator.ToString();
        }
        return text;
    }
    #endregion

    #region FormatObject

    /// <summary>
    /// Convert a string to a bool, number or datetime object;
    /// the string itself is returned when no conversion applies.
    /// </summary>
    /// <param name="value">Original string value.</param>
    /// <returns></returns>
    internal static object ParseValue(string value)
    {
        // The first conversion that succeeds wins, so "1.5" becomes a number and never reaches the
        // date check; text that nothing converts is returned as the original string.
        object convertedObject = ParseBool(value);
        if (convertedObject != null)
            return convertedObject;
        convertedObject = ParseNumber(value);
        if (convertedObject != null)
            return convertedObject;
        convertedObject = ParseDateTime(value);
        if (convertedObject != null)
            return convertedObject;
        return value;
    }

    /// <summary>
    /// Format a value of the bool to a bool object.
    /// </summary>
    /// <param name="value">the bool string value.</param>
    /// <returns>return the bool object.</returns>
    private static object ParseBool(string value)
    {
        int len = value.Length;
        // The length check skips ToLower for most inputs; only 4- or 5-character text is compared
        // with the looked-up texts, case-insensitively.
        if (len == 4 || len == 5)
        {
            if (value.ToLower() == HeaderClickEventHandler.b("", 14))
                return true;
            if (value.ToLower() == HeaderClickEventHandler.b("", 14))
                return false;
        }
        return null;
    }

    /// <summary>
    /// Format the double or percent string value to a double object.
    /// </summary>
    /// <param name="value">the double string value.</param>
    /// <returns>return the double object.</returns>
    internal static object ParseNumber(string value)
    {
        if (value == null) return null;
        if (value == "") return null;
        // A '%' after position 0 followed only by whitespace marks a percentage, e.g. "12.5 %"
        // yields 0.125; a leading '%' is not a percentage and is later rejected by IsNumericText.
        int len = value.IndexOf('%');
        if (len > 0 && value.Substring(len + 1).Trim() == "")
        {
            value = value.Substring(0, len);
            // The character check avoids exceptions for most non-numeric text; parse failures that
            // still occur are caught and give null.
            if (!IsNumericText(value))
                return null;
            try
            {
                double val = double.Parse(value);
                return val / 100;
            }
            catch
            {
                return null;
            }
        }
        // Plain numbers are parsed with the current culture, so group and decimal marks follow the
        // thread culture.
        if (!IsNumericText(value))
            return null;
        try
        {
            double val = double.Parse(value);
            return val;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Format the datetime string value to a datetime object.
    /// </summary>
    /// <param name="value">the datetime string value.</param>
    /// <returns>return the datetime object.</returns>
    internal static object ParseDateTime(string value)
    {
        string reg = HeaderClickEventHandler.b("", 14);
        // DateTime.Parse is only attempted when a looked-up pattern matches case-insensitively;
        // failures give null, letting ParseValue keep the original string.
        if (Regex.IsMatch(value, reg, RegexOptions.IgnoreCase))
        {
            try
            {
                DateTime dtValue = DateTime.Parse(value);
                return dtValue;
            }
            catch
            {
                return null;
            }
        }
        return null;
    }

    /// <summary>
    /// Analyze the double value.
    /// </summary>
    /// <param name="value">Double string value.</param>
    /// <returns></returns>
    internal static bool IsNumericText(string value)
    {
        if (value == null)
            return false;
        if (value == "")
            return false;
        // Whitespace around the text is allowed and the trimmed text must not be empty.
        value = value.Trim();
        if (value.Length == 0)
            return false;
        int dot = 0;
        int signCount = 0;
        // Both the culture's decimal separator and '.' are accepted, with at most one of them in
        // total, so "1.2.3" is rejected.
        char dsep = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
        int i = 0;
        while (i < value.Length)
        {
            char ch = value[i];
            if ((ch >= '0') && (ch <= '9'))
            {
                i++;
                continue;
            }
            if (ch == dsep || ch == '.')
            {
                dot++;
                if (dot > 1)
                    return false;
                if (value.Length == 1)
                    return false;
                i++;
                continue;
            }
            switch (ch)
            {
                case '+':
                case '-':
                    // A sign is only allowed at index 0 and never alone, so "-" and "1-2" are
                    // rejected.
                    if (i != 0)
                        return false;
                    if (value.Length == 1)
                        return false;
                    i++;
                    continue;
                // Only uppercase 'E' is accepted; it needs a digit before it, a sign right after
                // it and at least one more character, so "1E+5" passes but "1e5" and "1E+" fail;
                // the sign is consumed here, so it never reaches the sign rule.
                case 'E':
                    if (value.Length == 1)
                        return false;
                    if (i == 0)
                        return false;
                    if (i > value.Length - 3)
                        return false;
                    if (value[i + 1] != '+' && value[i + 1] != '-')
                        return false;
                    signCount++;
                    if (signCount > 1)
                        return false;
                    i += 2;
                    continue;
            }
            // The group separator is accepted anywhere and any number of times; double.Parse then
            // decides whether the text is valid.
            if (ch == System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
            {
                i++;
                continue;
            }
            return false;
        }
        return true;
    }

    #endregion
    #region FormatText Convert

    internal static object ResolveInput(string text, string cellValue)
    {
        // When cellValue equals a looked-up text the typed text stays a string; otherwise
        // ParseValue tries bool, number and date in that order.
        if (cellValue == HeaderClickEventHandler.b("", 19))
            return text;
        return ParseValue(text);
    }

    #endregion
}
