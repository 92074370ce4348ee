/*
 * Converts cell values to display text using spreadsheet-style format codes, and turns typed text
 * back into booleans, numbers or dates. The object overload of FormatValue dispatches on the
 * runtime type. The int, double and DateTime overloads each translate the format into a .NET
 * format string in a different way before calling ToString. The double path picks a
 * semicolon-separated section by sign and hands it to ParseNumberFormat, whose four-slot result
 * array callers read by position. The ref Color parameter is assigned only when a color is found
 * in the format or the output. ParseValue tries boolean, then number, then date, and otherwise
 * returns the text itself.
 */
using System;
using MellaRio;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using System.Text.RegularExpressions;
using Spire.Spreadsheet.Forms;

class CellValueFormatter
{
    /// <summary>
    /// Only Germany and Italy change how ParseNumberFormat maps letters; UnitedStates is what the
    /// single-argument ParseNumberFormat passes.
    /// </summary>
    internal enum FormatRegion
    {
        UnitedStates = 1,
        Italy = 39,
        Germany = 49
    }

    /// <summary>
    /// The first check returns the value's own ToString for one specific format before any type
    /// test. A null value is formatted as 0.0 through the double overload, so an empty cell still
    /// follows the zero section of the format. A bool becomes upper-case TRUE or FALSE, and a char
    /// goes through the string overload, which returns it unchanged. Any type not tested here
    /// yields an empty string.
    /// </summary>
    public static string FormatValue(object value, string format, ref Color color)
    {
        if (format == HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 1) && value != null)
            return value.ToString();

        if (value is int)
            return FormatValue((int)value, format, ref color);

        if (value is double)
            return FormatValue((double)value, format, ref color);

        if (value is string)
            return FormatValue((string)value, format, ref color);

        if (value is DateTime)
            return FormatValue((DateTime)value, format, ref color);

        if (value is bool)
            return ((bool)value).ToString().ToUpper();

        if (value is char)
            return FormatValue(value.ToString(), format, ref color);

        if (value == null)
            return FormatValue(0d, format, ref color);

        // The value's text is placed between two copies of the string returned by
        // HeaderClickEventHandler.b; the format is not used.
        if (value is ch)
            return HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 1) + ch.ᜀ(((ch)value).ᜁ()) + HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 1);

        return "";
    }

    /// <summary>
    /// Fraction formats are handled first. Any other format is rewritten by three helpers and then
    /// passed to Int32.ToString as a custom format. Color and output tokens are taken from the
    /// formatted text, not from the format, so anything they look for must come through ToString as
    /// literal text.
    /// </summary>
    public static string FormatValue(int value, string format, ref Color color)
    {
        if (format == null || format.Length == 0)
            return value.ToString();

        // FormatFraction returns an empty string for every format except its two fraction formats,
        // so non-empty text means the value is already fully formatted.
        var text = FormatFraction(format, (double)value);
        if (text != "")
            return text;

        format = ReplaceCurrencySymbol(format);
        format = StripFormatToken(format);
        format = ReplaceFormatTokens(format);
        text = value.ToString(format);
        text = ExtractColor(text, ref color);
        text = ReplaceOutputTokens(text);
        text = StripOutputToken(text);
        return text;
    }

    /// <summary>
    /// Unlike the int overload, this path uses section selection and ParseNumberFormat instead of
    /// the string-rewriting helpers. A section whose type comes back as None, or as the enum's
    /// default value, is ignored and the plain ToString is used.
    /// </summary>
    public static string FormatValue(double value, string format, ref Color color)
    {
        if (format == null || format.Length == 0)
            return value.ToString();

        var text = FormatFraction(format, value);
        if (text != "")
            return text;

        var section = SelectSection(value, format);
        var parsed = ParseNumberFormat(section);

        if ((Utility.NumberPatternType)parsed[1] == default(Utility.NumberPatternType))
            return value.ToString();

        if ((Utility.NumberPatternType)parsed[1] == Utility.NumberPatternType.None)
            return value.ToString();

        text = value.ToString(parsed[0].ToString());
        // A color from a bracketed part of the chosen section replaces the caller's color only
        // when one was found; otherwise the ref value is left as passed.
        var sectionColor = (Color)parsed[3];
        if (!sectionColor.IsEmpty)
            color = sectionColor;
        return text;
    }

    /// <summary>
    /// Chooses a section the way spreadsheet formats do: for "0;(0);-" a positive value uses "0", a
    /// negative one uses "(0)" and zero uses "-". With one section every value uses it. With two
    /// sections zero uses the first. Any fourth section is never chosen here. Split always returns
    /// at least one element, so sections[0] always exists.
    /// </summary>
    private static string SelectSection(double value, string format)
    {
        var section = "";
        var sections = format.Split(new char[] { ';' });
        if (value > 0d)
        {
            section = sections[0];
        }
        else if (value < 0d)
        {
            if (sections.Length > 1)
                section = sections[1];
            else
                section = sections[0];
        }
        else
        {
            if (sections.Length == 1)
                section = sections[0];
            else if (sections.Length == 2)
                section = sections[0];
            else if (sections.Length == 3)
                section = sections[2];
            else if (sections.Length > 3)
                section = sections[2];
        }
        return section;
    }

    internal static object[] ParseNumberFormat(string format)
    {
        return ParseNumberFormat(format, FormatRegion.UnitedStates);
    }

    /// <summary>
    /// Scans the format once, left to right, turning spreadsheet codes into .NET custom-format
    /// characters while it records a pattern type, whether quoted literals appeared, locale text
    /// from "[$...-...]" and a color. Date, text and scientific markers overwrite the type found so
    /// far. Example: "0.00E+00" is read as Number at the first '0', becomes Scientific at 'E',
    /// drops the '+', and returns "0.00E00". The result holds the pattern string, the type, the
    /// literal flag and the Color in that order.
    /// </summary>
    internal static object[] ParseNumberFormat(string format, FormatRegion region)
    {
        var patternType = Utility.NumberPatternType.None;
        var hasLiteral = false;
        var length = format.Length;
        var result = new StringBuilder(length);
        var localeId = new StringBuilder(length);
        var color = Color.Empty;
        var index = 0;

        while (index < length)
        {
            var current = format[index];

            // A double-quoted literal is copied together with its quotes. The inner loop stops
            // with index on the closing quote, so the shared increment at the bottom steps past
            // it. An unclosed quote copies the rest of the format.
            if (current == '"')
            {
                hasLiteral = true;
                result.Append(format[index]);
                index++;
                while (index < length)
                {
                    if (format[index] == '"')
                    {
                        result.Append(format[index]);
                        break;
                    }
                    result.Append(format[index]);
                    index++;
                }
            }

            else if (current == '\'')
            {
                hasLiteral = true;
                result.Append(HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 19));
                index++;
                // Consumes a run of single quotes and backslash-escaped characters. On the first
                // other character it closes with '"' and moves index back one, so the shared
                // increment lands on that character again and it is handled normally.
                while (true)
                {
                    if (index >= length)
                    {
                        result.Append('"');
                        break;
                    }
                    if (format[index] == '\'')
                    {
                        result.Append('\'');
                    }
                    else if (format[index] == '\\')
                    {
                        result.Append(format[index + 1]);
                        index++;
                    }
                    else
                    {
                        result.Append('"');
                        index--;
                        break;
                    }
                    index++;
                }
            }

            else if (current == '#' || current == '0')
            {
                // Digit placeholders set Number only when nothing else has been detected, so an
                // earlier date or text marker keeps its type.
                if (patternType == Utility.NumberPatternType.None)
                    patternType = Utility.NumberPatternType.Number;
                result.Append(format[index]);
            }

            else if (current == '*')
            {
            }

            else if (current == '/')
            {
                // A slash is a fraction marker only next to '?', as in "# ?/?"; in "mm/dd" it is
                // copied and the date type set by 'm' stays.
                if (index + 1 < format.Length && format[index + 1] == '?')
                    patternType = Utility.NumberPatternType.Fraction;
                else if (index > 0 && format[index - 1] == '?')
                    patternType = Utility.NumberPatternType.Fraction;
                result.Append(format[index]);
            }

            else if (current == '@')
            {
                patternType = Utility.NumberPatternType.Text;
                result.Append(format[index]);
            }

            else if (current == 'A' || current == 'a')
            {
                // dayCount includes the current character plus each following lowercase 'a', and
                // is computed only when at least three characters remain. For "aaaa" it is 4, so
                // the type becomes DateTime and index moves on three more, which, with the shared
                // increment, consumes the whole run.
                var dayCount = 0;
                if (format.Length - index >= 3)
                {
                    dayCount = 1;
                    for (var next = index + 1; next < format.Length; next++)
                    {
                        if (format[next] == 'a')
                            dayCount++;
                    }
                }

                if (dayCount >= 3)
                {
                    patternType = Utility.NumberPatternType.DateTime;
                    if (dayCount != 3)
                        result.Append(HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 19));
                    else
                        result.Append(HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 19));
                    index += dayCount - 1;
                }
                else if (format.Length > index + 4 && format[index + 1] == 'M' && format[index + 2] == '/'
                    && format[index + 3] == 'P' && format[index + 4] == 'M')
                {
                    if (region == FormatRegion.Germany)
                    {
                        patternType = Utility.NumberPatternType.DateTime;
                        if (!format.StartsWith(HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 19)))
                        {
                            result.Append(HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 19));
                            result.Replace('H', 'h');
                        }
                    }
                    else
                    {
                        result.Append(HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 19));
                        result.Replace('H', 'h');
                        patternType = Utility.NumberPatternType.DateTime;
                    }
                    index += 4;
                }
                else if (region == FormatRegion.Italy)
                {
                    patternType = Utility.NumberPatternType.DateTime;
                    result.Append('y');
                }
                else
                {
                    result.Append(format[index]);
                }
            }

            else if (current == 'D' || current == 'd')
            {
                patternType = Utility.NumberPatternType.DateTime;
                result.Append('d');
            }

            else if (current == 'E' || current == 'e')
            {
                // 'E' is read as an exponent only directly after '#', '.' or '0'; a '+' after it
                // is skipped because .NET's "E0" already prints a minus for negative exponents.
                // Elsewhere, such as inside a word, the letter is copied as written.
                if (index > 0 && (format[index - 1] == '#' || format[index - 1] == '.' || format[index - 1] == '0'))
                {
                    patternType = Utility.NumberPatternType.Scientific;
                    result.Append('E');
                    if (index + 1 < length && format[index + 1] == '+')
                        index++;
                }
                else
                {
                    result.Append(format[index]);
                }
            }

            else if (current == 'G' || current == 'g')
            {
                // In the Italy region the letter becomes the day code. OR-ing a character with 32
                // sets the ASCII lower-case bit, so the letter comparisons below ignore case.
                if (region == FormatRegion.Italy)
                {
                    patternType = Utility.NumberPatternType.DateTime;
                    result.Append('d');
                }
                else
                {
                    result.Append(format[index]);
                    if (index + 6 < length
                        && ((format[index + 1] | 32) == 'e' || (format[index + 2] | 32) == 'n'
                        || (format[index + 3] | 32) == 'e' || (format[index + 4] | 32) == 'r'
                        || (format[index + 5] | 32) == 'a' || (format[index + 6] | 32) == 'l'))
                    {
                        patternType = Utility.NumberPatternType.Text;
                        result.Append(format, index + 1, 6);
                    }
                }
            }

            else if (current == 'H' || current == 'h')
            {
                // A lower-case 'h' directly after another 'h' writes nothing unless ':' follows.
                // So "hh" gives "H", while "hh:mm" gives "HH" followed by the minutes.
                patternType = Utility.NumberPatternType.DateTime;
                if (index == 0 || format[index - 1] != 'h'
                    || (index < format.Length - 1 && format[index + 1] == ':'))
                    result.Append('H');
            }

            else if (current == 'J')
            {
                // Under Germany 'J' maps to the year code and 'T' maps to the day code below; in
                // other regions both letters are copied.
                if (region == FormatRegion.Germany)
                {
                    patternType = Utility.NumberPatternType.DateTime;
                    result.Append('y');
                }
                else
                {
                    result.Append('J');
                }
            }

            else if (current == 'M' || current == 'm')
            {
                // Reads the current letter plus any following lowercase 'm's as one run, and
                // writes minutes if an h, s or ':' comes right before or right after the run,
                // otherwise months. "hh:mm" yields "mm" and "mm/dd" yields "MM". Index is set to
                // the run's end and continue skips the shared increment.
                patternType = Utility.NumberPatternType.DateTime;
                var runEnd = index + 1;
                while (runEnd < length && format[runEnd] == 'm')
                    runEnd++;

                char monthOrMinute;
                if (index > 0 && IsTimeChar(format[index - 1]))
                    monthOrMinute = 'm';
                else if (runEnd < length && IsTimeChar(format[runEnd]))
                    monthOrMinute = 'm';
                else
                    monthOrMinute = 'M';

                result.Append(monthOrMinute, runEnd - index);
                index = runEnd;
                continue;
            }

            else if (current == 'T')
            {
                if (region == FormatRegion.Germany)
                {
                    patternType = Utility.NumberPatternType.DateTime;
                    result.Append('d');
                }
                else
                {
                    result.Append('T');
                }
            }

            else if (current == 'Y' || current == 'y')
            {
                patternType = Utility.NumberPatternType.DateTime;
                result.Append('y');
            }

            else if (current == '[')
            {
                // Reads up to ']'. A '-' starts collecting locale text and the first '$' starts
                // copying currency text into the pattern. In "[$X-12]", X goes into the pattern
                // and "12" into the locale text. The closing ']' is passed over by the shared
                // increment.
                var bracketText = new StringBuilder();
                var hasCurrency = false;
                var inLocale = false;
                index++;
                while (index < length && format[index] != ']')
                {
                    if (format[index] == '-')
                    {
                        inLocale = true;
                    }
                    else if (format[index] == '$' && !hasCurrency)
                    {
                        inLocale = false;
                        hasCurrency = true;
                    }
                    else if (inLocale)
                    {
                        localeId.Append(format[index]);
                    }
                    else if (hasCurrency)
                    {
                        result.Append(format[index]);
                    }
                    bracketText.Append(format[index]);
                    index++;
                }

                // Bracket text with neither '$' nor '-' is tested against a regex, and a match is
                // turned into a color with Color.FromName. Nothing from the bracket reaches the
                // pattern.
                if (!hasCurrency && !inLocale)
                {
                    var match = Regex.Match(bracketText.ToString(), HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 19), RegexOptions.IgnoreCase | RegexOptions.Compiled);
                    if (match.Success)
                        color = Color.FromName(match.Value);
                }
            }

            else if (current == '\\')
            {
                // The backslash is kept only before characters other than space, quote, '-' and
                // '/', so "\X" stays an escape for .NET while "\-" becomes a plain '-'. The next
                // character is handled on the next pass, and a trailing backslash is dropped.
                if (index + 1 < length)
                {
                    var next = format[index + 1];
                    if (next != ' ' && next != '\'' && next != '-' && next != '/')
                        result.Append(format[index]);
                }
            }

            else if (current == '_')
            {
                // Both the underscore and the character after it are dropped, because the shared
                // increment skips one more. A trailing underscore is dropped alone.
                if (index != length - 1)
                    index++;
            }

            else
            {
                // Everything else, such as '.', ',', '%', '?' and spaces, is copied unchanged.
                result.Append(format[index]);
            }

            index++;
        }

        // Unless the section was a fraction, every occurrence of the string returned by this call
        // is removed from the pattern.
        if (patternType != Utility.NumberPatternType.Fraction)
            result.Replace(HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 19), "");

        var pattern = result.ToString();
        var locale = localeId.ToString();
        if (region == FormatRegion.Germany && locale == HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 19))
            pattern = pattern.Replace(HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 19), HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 19));

        object[] returnObject = new object[4];

        returnObject[0] = pattern;
        returnObject[1] = patternType;
        returnObject[2] = hasLiteral;
        returnObject[3] = color;

        return returnObject;
    }

    /// <summary>
    /// Only lower-case h, s and ':' count, so an upper-case 'H' next to 'm' does not on its own
    /// make it minutes.
    /// </summary>
    internal static bool IsTimeChar(char value)
    {
        return value == 'h' || value == 's' || value == ':';
    }

    /// <summary>
    /// Text cells are shown as typed; the format and color are not used.
    /// </summary>
    public static string FormatValue(string value, string format, ref Color color)
    {
        return value;
    }

    /// <summary>
    /// Uses the invariant culture for the date format, so month and day names do not depend on the
    /// current culture. If ToString throws, the date's file-time number is shown instead. The color
    /// is taken from the formatted result, as in the int path.
    /// </summary>
    public static string FormatValue(DateTime value, string format, ref Color color)
    {
        string result;

        if (format == null || format.Length == 0)
            return value.ToString();

        format = StripFormatToken(format);
        format = ReplaceFormatTokens(format);
        format = ConvertDateFormat(format);

        try
        {
            result = value.ToString(format, DateTimeFormatInfo.InvariantInfo);
        }
        catch
        {
            Int64 lTemp = value.ToFileTime();
            result = lTemp.ToString();
        }
        result = ExtractColor(result, ref color);

        return result;
    }

    /// <summary>
    /// Removes every occurrence of one fixed string; used by both the int and DateTime paths before
    /// other rewrites.
    /// </summary>
    internal static string StripFormatToken(string format)
    {
        format = format.Replace(HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 10), "");
        return format;
    }

    /// <summary>
    /// A plain substring check guards three regex replacements. Each replacement runs on the output
    /// of the previous one, so their order matters.
    /// </summary>
    internal static string ReplaceFormatTokens(string format)
    {
        if (format != null && format.IndexOf(HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12)) >= 0)
        {
            format = Regex.Replace(format, HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12), HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12));
            format = Regex.Replace(format, HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12), HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12));
            format = Regex.Replace(format, HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12), HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12));
        }
        return format;
    }

    /// <summary>
    /// The first match is rewritten with the same pattern to get a color name for Color.FromName,
    /// and then all matches are removed from the text. An unknown name still returns a Color, whose
    /// IsKnownColor is false.
    /// </summary>
    internal static string ExtractColor(string text, ref Color color)
    {
        var pattern = HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12);
        var match = Regex.Match(text, pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
        if (match.Success)
        {
            var colorName = match.Value;
            colorName = Regex.Replace(colorName, pattern, HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12), RegexOptions.IgnoreCase | RegexOptions.Compiled);
            color = System.Drawing.Color.FromName(colorName);
            text = Regex.Replace(text, pattern, "", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        }

        return text;
    }

    /// <summary>
    /// Three case-insensitive replacements run in sequence, each on the result of the one before.
    /// </summary>
    internal static string ReplaceOutputTokens(string text)
    {
        var pattern = HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 9);
        text = Regex.Replace(text, pattern, HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 9), RegexOptions.IgnoreCase | RegexOptions.Compiled);
        pattern = HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 9);
        text = Regex.Replace(text, pattern, HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 9), RegexOptions.IgnoreCase | RegexOptions.Compiled);
        pattern = HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 9);
        text = Regex.Replace(text, pattern, HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 9), RegexOptions.IgnoreCase | RegexOptions.Compiled);
        return text;
    }

    internal static string StripOutputToken(string text)
    {
        text = Regex.Replace(text, HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 11), "", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        return text;
    }

    /// <summary>
    /// Only formats exactly equal to one of six entries of sprᥩ.ᜀ are changed. In those, one fixed
    /// string is replaced by the current culture's currency symbol. Any other format is returned
    /// unchanged.
    /// </summary>
    internal static string ReplaceCurrencySymbol(string format)
    {
        if (format == sprᥩ.ᜀ[5]
            || format == sprᥩ.ᜀ[6]
            || format == sprᥩ.ᜀ[7]
            || format == sprᥩ.ᜀ[8]
            || format == sprᥩ.ᜀ[42]
            || format == sprᥩ.ᜀ[44])
        {
            NumberFormatInfo numberFormat = NumberFormatInfo.CurrentInfo;
            format = format.Replace(HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 0), numberFormat.CurrencySymbol);
        }
        return format;
    }

    internal static string ConvertDateFormat(string format)
    {
        // Upper-case 'H' is recorded before the lower-casing, so a 24-hour format gets its 'H'
        // back after the format is lower-cased.
        var hasUpperHour = format.IndexOf('H') >= 0;

        format = format.ToLower();
        format = format.Replace(HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 1), HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 1));

        if (hasUpperHour)
            format = format.Replace('h', 'H');

        // Every 'm' becomes month 'M'. Then the first regex match is taken, its 'M's are turned
        // back into minute 'm's, and that one replacement text is written over every match of the
        // pattern.
        format = format.Replace('m', 'M');
        var pattern = HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 1);
        Regex.Matches(format, pattern, RegexOptions.Compiled);
        var match = Regex.Match(format, pattern, RegexOptions.Compiled);

        string replacement = "";
        if (match.Success)
        {
            replacement = match.Value;
            replacement = replacement.Replace('M', 'm');
        }

        format = Regex.Replace(format, pattern, replacement, RegexOptions.Compiled);

        if (format.ToUpper() == HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 1))
            format = HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 1);

        if (format.ToUpper() == HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 1))
            format = HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 1);

        format = format.Replace(HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 1), "");

        return format;
    }

    /// <summary>
    /// Only two exact format strings are handled: the first tries denominators 2 to 9 and the
    /// second 2 to 99; any other format returns an empty string. The whole part is truncated toward
    /// zero, so -2.25 gives whole -2 and fraction 0.25.
    /// </summary>
    internal static string FormatFraction(string format, double value)
    {
        var text = "";
        var maxDenominator = 10;
        if (format == HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12))
            maxDenominator = 10;
        else if (format == HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12))
            maxDenominator = 100;
        else
            return text;

        var whole = (int)value;
        var fraction = value - whole;
        text = whole.ToString(HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12));
        fraction = Math.Abs(fraction);
        // A value with no fractional part returns only the formatted whole number.
        if (!(fraction >= double.Epsilon))
            return text;

        var bestError = 1d;
        var bestDenominator = 2;
        // For each denominator the error is the distance of fraction times denominator from the
        // nearest integer, and strict less-than keeps the smaller denominator on ties. For 0.25:
        // d=2 gives error 0.5, d=3 gives 0.25 and d=4 gives 0, so the result is 1 over 4.
        for (var denominator = 2; denominator < maxDenominator; denominator++)
        {
            var error = fraction * denominator;
            error -= (int)error;
            if (error < 0.5)
            {
                if (error < bestError)
                {
                    bestError = error;
                    bestDenominator = denominator;
                }
            }
            else
            {
                error = 1d - error;
                if (error < bestError)
                {
                    bestError = error;
                    bestDenominator = denominator;
                }
            }
        }

        var numerator = (int)(fraction * bestDenominator + 0.5);
        // When the whole part is 0, that is for values between -1 and 1, the whole-number text is
        // left out and only the fraction is shown.
        if (value < 0d)
        {
            if (whole != 0)
                text = string.Concat(new string[] { text, HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12), numerator.ToString(), HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12), bestDenominator.ToString() });
            else
                text = HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12) + numerator.ToString() + HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12) + bestDenominator.ToString();
        }
        else
        {
            if (whole != 0)
                text = string.Concat(new string[] { text, HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12), numerator.ToString(), HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12), bestDenominator.ToString() });
            else
                text = HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12) + numerator.ToString() + HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 12) + bestDenominator.ToString();
        }
        return text;
    }

    /// <summary>
    /// Boolean text is tried before numbers and numbers before dates, so text such as "12" is
    /// always returned as a double. Text matching none of them is returned as the original string,
    /// never null.
    /// </summary>
    internal static object ParseValue(string text)
    {
        object value = ParseBoolean(text);
        if (value != null)
            return value;

        value = ParseNumber(text);
        if (value != null)
            return value;

        value = ParseDateTime(text);
        if (value != null)
            return value;

        return text;
    }

    /// <summary>
    /// Only texts of length 4 or 5 are compared, after lower-casing. The result is a boxed bool, or
    /// null for anything else.
    /// </summary>
    private static object ParseBoolean(string text)
    {
        var length = text.Length;
        if (length == 4 || length == 5)
        {
            if (text.ToLower() == HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 6))
                return true;
            if (text.ToLower() == HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 6))
                return false;
        }
        return null;
    }

    /// <summary>
    /// A percent sign counts only when it is not the first character and nothing but whitespace
    /// follows it: "50%" gives 0.5. IsNumeric screens the text first, and any exception from
    /// double.Parse, which uses the current culture, gives null.
    /// </summary>
    internal static object ParseNumber(string text)
    {
        if (text == null)
            return null;
        if (text == "")
            return null;

        var percentIndex = text.IndexOf('%');
        if (percentIndex > 0 && text.Substring(percentIndex + 1).Trim() == "")
        {
            text = text.Substring(0, percentIndex);
            if (!IsNumeric(text))
                return null;
            try
            {
                var percent = double.Parse(text);
                return percent / 100d;
            }
            catch
            {
                return null;
            }
        }

        if (!IsNumeric(text))
            return null;
        try
        {
            var number = double.Parse(text);
            return number;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// The regex gate comes first, so text that DateTime.Parse would accept is still not a date
    /// unless it also matches the pattern.
    /// </summary>
    internal static object ParseDateTime(string text)
    {
        var pattern = HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 11);
        if (Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase))
        {
            try
            {
                DateTime date = DateTime.Parse(text);
                return date;
            }
            catch
            {
                return null;
            }
        }
        return null;
    }

    /// <summary>
    /// Accepts digits, at most one decimal separator (the current culture's first character or
    /// '.'), a sign only at position 0, at most one upper-case 'E' with a sign after it, and
    /// group-separator characters anywhere. "1.5E+3" passes. "-" alone and "1e+3" (lower-case e)
    /// fail.
    /// </summary>
    internal static bool IsNumeric(string text)
    {
        if (text == null)
            return false;
        if (text == "")
            return false;
        text = text.Trim();
        if (text.Length == 0)
            return false;

        var separatorCount = 0;
        var exponentSignCount = 0;
        var decimalSeparator = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
        var index = 0;
        while (index < text.Length)
        {
            var current = text[index];
            if (current < '0' || current > '9')
            {
                if (current == decimalSeparator || current == '.')
                {
                    separatorCount++;
                    if (separatorCount > 1)
                        return false;
                    if (text.Length == 1)
                        return false;
                }
                else if (current == '+' || current == '-')
                {
                    if (index != 0)
                        return false;
                    if (text.Length == 1)
                        return false;
                }
                else if (current == 'E')
                {
                    if (text.Length == 1)
                        return false;
                    if (index == 0)
                        return false;
                    // At least two characters must follow 'E', the sign and one more, so "1E+"
                    // fails. The index++ after the checks below skips the sign, so the rule that a
                    // sign may only come first does not reject it.
                    if (index > text.Length - 3)
                        return false;
                    if (text[index + 1] != '+' && text[index + 1] != '-')
                        return false;
                    exponentSignCount++;
                    if (exponentSignCount > 1)
                        return false;
                    index++;
                }
                else if (current != System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
                {
                    return false;
                }
            }
            index++;
        }
        return true;
    }

    /// <summary>
    /// For one specific format the text is kept as a string without parsing; for any other format
    /// it goes through ParseValue.
    /// </summary>
    internal static object ParseCellValue(string text, string format)
    {
        if (format == HeaderClickEventHandler.b("ᥣᥪ᥶ᥒ", 4))
            return text;
        return ParseValue(text);
    }
}
