/*
 * Converts cell values and spreadsheet-style format strings into display text. FormatCellValue
 * hands the work to a FormatPart from the palette. The private helpers dispatch on the runtime
 * type: strings pass through, Int32 and Double values go through NumberFormatResolver and then
 * section selection, and DateTime values go through date-token normalization. A numeric format is
 * split on ';' into sections, picked by a bracketed condition or by sign. The chosen section is
 * then rewritten into a .NET custom format (quoted literals, scaling commas, fractions, date
 * tokens) before ToString. The only shared state is one regex pattern, loaded by the static
 * constructor and never reassigned.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Has no instance fields; every member is static, so the struct only serves as a namespace for the
/// formatting helpers.
/// </summary>
internal struct TextFormatter
{
    /// <summary>
    /// Regex tested in FormatNumberSection against a section with its quoted text removed; a match
    /// makes the number be treated as a date serial and printed through ToDateTime.
    /// </summary>
    private static readonly string dateFormatPattern;

    /// <summary>
    /// Result comes entirely from the palette: GetFormatPart picks a FormatPart for this format and
    /// value, and Format(0, true) renders it; none of the private helpers below run on this path.
    /// </summary>
    internal static string FormatCellValue(ColorPalette2 palette, object value, string format)
    {
        // An empty format is turned into null so GetFormatPart sees a single "no format" value
        // instead of two.
        if (format != null && format == "")
        {
            format = null;
        }
        FormatPart part = palette.GetFormatPart(format, value, false);
        return part.Format(0, true);
    }

    /// <summary>
    /// Returns null for null input, lets strings pass through unchanged, and maps booleans to
    /// RecordTableEnumerator text. Int32, Double and DateTime are formatted with the given format,
    /// and any other type uses its own ToString.
    /// </summary>
    private static string FormatValue(object value, string format, bool invariantCulture)
    {
        if (value == null)
        {
            return null;
        }
        // GetTypeCode reads the boxed runtime type, so Int64, Single or Decimal values land in the
        // default branch and are not number-formatted.
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            if ((bool)value)
            {
                return RecordTableEnumerator.GetString("", 14);
            }
            return RecordTableEnumerator.GetString("", 14);
        }
        if (typeCode == TypeCode.String)
        {
            return (string)value;
        }
        string text;
        try
        {
            // Any exception from the helpers below, such as a Substring or Parse failure inside
            // the number path, is caught and replaced by the value's plain ToString text.
            switch (typeCode)
            {
                case TypeCode.Int32:
                    // The Int32 is widened to double so integers and doubles share one formatting
                    // path.
                    text = FormatDouble(format, (int)value);
                    break;
                case TypeCode.Double:
                    text = FormatDouble(format, (double)value);
                    break;
                case TypeCode.DateTime:
                    // A RecordTableEnumerator token is stripped from the format before the date
                    // sections are examined; a null format throws here and ends in the catch
                    // below.
                    format = format.Replace(RecordTableEnumerator.GetString("", 14), null);
                    text = FormatDateSections(format, (DateTime)value, invariantCulture);
                    break;
                default:
                    text = value.ToString();
                    break;
            }
        }
        catch (Exception)
        {
            text = value.ToString();
        }
        return text;
    }

    /// <summary>
    /// Rewrites a spreadsheet date/time pattern toward .NET DateTime specifiers in a single
    /// left-to-right pass. 'm' runs become minutes or months depending on their neighbours. '_'
    /// drops itself and the character after it, '*' is dropped, and 'h' is handled by the rule
    /// below; all other characters are copied.
    /// </summary>
    private static string NormalizeTimeFormat(string format)
    {
        int length = format.Length;
        StringBuilder builder = new StringBuilder(length);
        int index = 0;
        while (index < length)
        {
            char current = format[index];
            if (current == 'm')
            {
                int end = index + 1;
                while (end < length && format[end] == 'm')
                {
                    end++;
                }
                // A run counts as minutes when the character just before it or just after it is h,
                // s, ':' or '.'. So in "h:mm" the run stays "mm", while in "dd/mm/yyyy" it becomes
                // "MM". The whole run is written at once and index jumps past it, which is why the
                // loop continues without the final increment.
                bool minutes = (index > 0 && IsTimeChar(format[index - 1])) || (end < length && IsTimeChar(format[end]));
                builder.Append(minutes ? 'm' : 'M', end - index);
                index = end;
                continue;
            }
            // When '_' is not the last character, index is advanced here and again at the bottom
            // of the loop, so both the underscore and the character after it are skipped. A
            // trailing '_' is simply dropped.
            if (current == '_')
            {
                if (index != length - 1)
                {
                    index++;
                }
            }
            else if (current == 'h')
            {
                // An 'h' that starts its run and is directly followed by ':' or '.' is written as
                // 'H', so "h:mm" becomes "H:mm". Any other 'h' is not copied at all.
                if ((index == 0 || format[index - 1] != 'h') && index < length - 1 && (format[index + 1] == ':' || format[index + 1] == '.'))
                {
                    builder.Append('H');
                }
            }
            else if (current != '*')
            {
                builder.Append(current);
            }
            index++;
        }
        // A normalized result equal to this RecordTableEnumerator string collapses to an empty
        // format.
        if (builder.ToString().Equals(RecordTableEnumerator.GetString("", 4)))
        {
            return "";
        }
        return builder.ToString();
    }

    /// <summary>
    /// Lowercase only: 'H' or 'S' next to an 'm' run do not make it minutes. Shared by
    /// NormalizeTimeFormat and ConvertFormat.
    /// </summary>
    private static bool IsTimeChar(char value)
    {
        if (value == 'h' || value == 's' || value == ':')
        {
            return true;
        }
        return value == '.';
    }

    /// <summary>
    /// Only the first ';'-separated section is ever used for dates. For example "dd/mm;other" is
    /// formatted with "dd/mm" alone.
    /// </summary>
    private static string FormatDateSections(string format, DateTime value, bool invariantCulture)
    {
        string[] sections = format.Split(new char[] { ';' });
        if (sections.Length == 1)
        {
            return FormatDate(format, value, invariantCulture);
        }
        return FormatDate(sections[0], value, invariantCulture);
    }

    /// <summary>
    /// Formats a DateTime with either the invariant or the current culture. A null or empty format
    /// uses the default ToString. Otherwise the format is normalized first, and if a
    /// RecordTableEnumerator marker is present, the span from start to end inclusive is removed
    /// before formatting.
    /// </summary>
    private static string FormatDate(string format, DateTime value, bool invariantCulture)
    {
        if (format == null || format == "")
        {
            if (invariantCulture)
            {
                return value.ToString(DateTimeFormatInfo.InvariantInfo);
            }
            return value.ToString();
        }
        // Normalization has to come before the marker search so the marker is looked for in the
        // rewritten pattern rather than the raw spreadsheet one.
        format = NormalizeTimeFormat(format);
        int start = format.IndexOf(RecordTableEnumerator.GetString("", 12));
        if (start == -1)
        {
            if (!invariantCulture)
            {
                return value.ToString(format);
            }
            return value.ToString(format, DateTimeFormatInfo.InvariantInfo);
        }
        int end = format.IndexOf(RecordTableEnumerator.GetString("", 12));
        if (end == -1)
        {
            return value.ToString();
        }
        // Both indexes come from the same IndexOf, so end - start + 1 removes exactly one
        // character, the first character of the marker.
        format = format.Remove(start, end - start + 1);
        string text;
        if (!invariantCulture)
        {
            text = value.ToString(format);
            // Only for the current culture: when the remaining format equals the marker, the
            // formatted text is cut to its first character.
            if (format == RecordTableEnumerator.GetString("", 12))
            {
                text = text.Substring(0, 1);
            }
        }
        else
        {
            text = value.ToString(format, DateTimeFormatInfo.InvariantInfo);
        }
        return text;
    }

    /// <summary>
    /// Resolve may change the value through ref as well as return the format to use. An empty
    /// result falls back to plain ToString, a result equal to the marker uses MathHelper's general
    /// form, and the rest go through section selection with the 1900 date base.
    /// </summary>
    private static string FormatDouble(string format, double value)
    {
        string resolved = NumberFormatResolver.Resolve(ref value, format);
        if (resolved == null || resolved == "")
        {
            return value.ToString();
        }
        // The marker check runs before the StartsWith test below, so a format that is exactly the
        // marker never reaches the suffix path.
        if (resolved == RecordTableEnumerator.GetString("", 13))
        {
            return MathHelper.ToGeneralString(value);
        }
        if (!resolved.StartsWith(RecordTableEnumerator.GetString("", 13)))
        {
            return FormatNumberSections(resolved, value, false);
        }
        // After the marker is removed, the text from index 7 onward is appended as a suffix to the
        // plain number. A remainder shorter than seven characters makes Substring throw, which
        // FormatValue's catch turns into plain ToString.
        resolved = resolved.Replace(RecordTableEnumerator.GetString("", 13), null);
        return value.ToString() + resolved.Substring(7);
    }

    /// <summary>
    /// Chooses which ';' section formats the value. A leading bracketed condition is tried first;
    /// otherwise the sign decides, with positive, negative and zero sections.
    /// </summary>
    private static string FormatNumberSections(string format, double value, bool use1904)
    {
        string[] sections = format.Split(new char[] { ';' });
        if (sections.Length == 1)
        {
            return FormatNumberSection(format, value, use1904);
        }
        // Characters 1 and 2 after '[' pick the condition text that Compare later matches. If
        // first is not '<', '=' or '>', condition stays null and only the sign rules apply.
        if (format.Length > 2 && format[0] == '[')
        {
            string condition = null;
            char first = format[1];
            if (first == '<')
            {
                char second = format[2];
                if (second == '=')
                {
                    condition = RecordTableEnumerator.GetString("", 0);
                }
                else if (second == '>')
                {
                    condition = RecordTableEnumerator.GetString("", 0);
                }
                else
                {
                    condition = RecordTableEnumerator.GetString("", 0);
                }
            }
            else if (first == '=')
            {
                condition = RecordTableEnumerator.GetString("", 0);
            }
            else if (first == '>')
            {
                if (format[2] != '=')
                {
                    condition = RecordTableEnumerator.GetString("", 0);
                }
                else
                {
                    condition = RecordTableEnumerator.GetString("", 0);
                }
            }
            if (condition != null)
            {
                int close = format.IndexOf(']');
                // The limit starts one character past '[' plus the condition's length and runs up
                // to the first ']'. A ']' earlier than that gives a negative length and throws,
                // which the FormatValue catch absorbs.
                string limitText = format.Substring(condition.Length + 1, close - (condition.Length + 1));
                // IsNumber filters out non-numeric limits before double.Parse. A Parse or
                // formatting exception inside is swallowed, so the code falls through to the
                // sign-based choice.
                if (IsNumber(limitText))
                {
                    try
                    {
                        double limit = double.Parse(limitText);
                        // A true comparison selects the first section; anything else selects the
                        // second. A third section is never consulted on this path.
                        if (Compare(value, limit, condition))
                        {
                            return FormatNumberSection(sections[0], value, use1904);
                        }
                        return FormatNumberSection(sections[1], value, use1904);
                    }
                    catch
                    {
                    }
                }
            }
        }
        // Sign rules: positive values use section 0, negative values use section 1, and zero uses
        // section 2 when it exists, otherwise section 0.
        if (value > 0d)
        {
            return FormatNumberSection(sections[0], value, use1904);
        }
        if (value < 0d)
        {
            // The negative section gets the absolute value, so that section must supply any minus
            // sign or parentheses itself. For example -3.5 is formatted by section 1 as 3.5.
            return FormatNumberSection(sections[1], Math.Abs(value), use1904);
        }
        // For zero with only two sections, e.g. "0;(0)", section 0 is used, not the negative one.
        if (sections.Length >= 3)
        {
            return FormatNumberSection(sections[2], value, use1904);
        }
        return FormatNumberSection(sections[0], value, use1904);
    }

    /// <summary>
    /// Renders one section, with the 1904 flag used only when the number is printed as a date. A
    /// RecordTableEnumerator regex is checked first. Then bracketed blocks are handled, currency
    /// blocks ('[' followed by '$') or others. After that come date patterns, quoted literals, and
    /// finally FormatNumber for plain numeric patterns.
    /// </summary>
    private static string FormatNumberSection(string format, double value, bool use1904)
    {
        if (format == null || format == "")
        {
            return "";
        }
        // When this pattern matches, the section is printed directly. The result depends on
        // whether the named group succeeded: failure uses the section itself as the .NET format,
        // success uses a fixed RecordTableEnumerator format.
        Match match = Regex.Match(format, RecordTableEnumerator.GetString("", 19));
        if (match.Success)
        {
            if (!match.Groups[RecordTableEnumerator.GetString("", 19)].Success)
            {
                return value.ToString(format);
            }
            return value.ToString(RecordTableEnumerator.GetString("", 19));
        }
        // The untouched section is kept so the month branch further down can test its original
        // prefix after the format has been rewritten.
        string original = format;
        format = format.Replace(RecordTableEnumerator.GetString("", 19), null);
        // The Locale conversion runs before the bracket search, so any bracket found below is
        // looked for in converted text.
        format = ConvertFormat(format, DateSection.Locale);
        int start = format.IndexOf(RecordTableEnumerator.GetString("", 19));
        // start and end come from the same IndexOf call, so a found block always has end equal to
        // start here.
        if (start != -1)
        {
            int end = format.IndexOf(RecordTableEnumerator.GetString("", 19));
            if (end == -1)
            {
                return value.ToString();
            }
            // The character right after the bracket start being '$' marks a currency or locale
            // block, which gets its own text extraction.
            if (format[start + 1] == '$')
            {
                if (start == 0)
                {
                    // The prefix is the text from index 2 up to end, cut at the first
                    // RecordTableEnumerator separator when one is present. It is printed in front
                    // of the number.
                    string prefix = format.Substring(2, end - 2);
                    int dash = prefix.IndexOf(RecordTableEnumerator.GetString("", 19));
                    if (dash != -1)
                    {
                        prefix = prefix.Substring(0, dash);
                    }
                    // The remaining format follows the block. It is converted again with the
                    // Standard section and divided by the GetScale factor before ToString.
                    format = format.Substring(end + 1);
                    if (format.ToLower() == RecordTableEnumerator.GetString("", 19))
                    {
                        return value.ToString();
                    }
                    format = ConvertFormat(format, DateSection.Standard);
                    format = format.Replace(RecordTableEnumerator.GetString("", 19), "");
                    // GetScale returns 1000 per comma that sits directly right of the last digit
                    // placeholder. For example "0.0," gives 1000, so 2500 prints as "2.5".
                    int scale = GetScale(format, ',');
                    if (scale > 1)
                    {
                        value /= scale;
                    }
                    return prefix + value.ToString(format);
                }
                // A fully parenthesized format is split by regex groups. Each group is printed in
                // turn between two RecordTableEnumerator strings.
                if (format[0] == '(' && format[format.Length - 1] == ')')
                {
                    Regex regex = new Regex(RecordTableEnumerator.GetString("", 19), RegexOptions.IgnoreCase);
                    GroupCollection groups = regex.Match(format).Groups;
                    // With only group 0, the value is formatted with the text inside the
                    // parentheses, and the two strings are added around it.
                    if (groups.Count == 1)
                    {
                        return RecordTableEnumerator.GetString("", 19) + value.ToString(format.Substring(1, format.Length - 2)) + RecordTableEnumerator.GetString("", 19);
                    }
                    string text = "";
                    for (int index = 1; index < groups.Count; index++)
                    {
                        string group = groups[index].Value;
                        // For the first group, when its second character is '$', only the
                        // character at index 2 is kept, and only if a '-' follows at index 3.
                        // Otherwise that group contributes nothing.
                        if (index == 1 && group[1] == '$')
                        {
                            if (group.Length > 3 && group[3] == '-')
                            {
                                text = text + group[2];
                            }
                        }
                        else if (group.Replace(RecordTableEnumerator.GetString("", 19), null) == "")
                        {
                            text += group;
                        }
                        else
                        {
                            text += value.ToString(group);
                        }
                    }
                    return RecordTableEnumerator.GetString("", 19) + text + RecordTableEnumerator.GetString("", 19);
                }
                // General currency case: text between matches is copied, and from each match only
                // the characters from its third one up to the first '-' are kept. The result is
                // then used as the .NET format.
                StringBuilder builder = new StringBuilder();
                int position = 0;
                MatchCollection matches = Regex.Matches(format, RecordTableEnumerator.GetString("", 19), RegexOptions.IgnoreCase);
                foreach (Match currency in matches)
                {
                    if (!currency.Success)
                    {
                        continue;
                    }
                    start = currency.Index;
                    int matchEnd = currency.Length + start;
                    builder.Append(format.Substring(position, start - position));
                    for (int index = start + 2; index < matchEnd; index++)
                    {
                        if (format[index] == '-')
                        {
                            break;
                        }
                        builder.Append(format[index]);
                    }
                    position = matchEnd;
                }
                // Text after the last match is appended too. A '*' right after the match is
                // skipped, and when the format ends with the token, its last two characters are
                // left out.
                if (position != 0)
                {
                    if (position < format.Length - 1 && format[position] == '*')
                    {
                        position++;
                    }
                    int length = format.Length - position;
                    if (format.EndsWith(RecordTableEnumerator.GetString("", 19)))
                    {
                        length -= 2;
                    }
                    builder.Append(format.Substring(position, length));
                }
                // With no matches the builder stays empty. The number is then formatted with the
                // text before the block and followed by the block's inner text from start + 2 to
                // end.
                if (builder.Length == 0)
                {
                    return value.ToString(format.Substring(0, start)) + format.Substring(start + 2, end - start - 2);
                }
                return value.ToString(builder.ToString());
            }
            // A non-currency bracket block is cut out and the rest is trimmed. The search is
            // repeated in case a currency block follows.
            format = format.Remove(start, end - start + 1).Trim();
            start = format.IndexOf(RecordTableEnumerator.GetString("", 19));
            end = format.IndexOf(RecordTableEnumerator.GetString("", 19));
            // No further block, or one without '$': the format is scaled by trailing commas and
            // used directly.
            if (start == -1 || format[start + 1] != '$')
            {
                int scale = GetScale(format, ',');
                if (scale > 1)
                {
                    value /= scale;
                }
                return value.ToString(format);
            }
            if (start == 0)
            {
                string prefix = format.Substring(2, end - 2);
                int dash = prefix.IndexOf(RecordTableEnumerator.GetString("", 19));
                if (dash != -1)
                {
                    prefix = prefix.Substring(0, dash);
                }
                format = format.Substring(end + 1);
                // A leading '*' after the block is dropped together with the surrounding
                // whitespace. A trailing token is trimmed by one character.
                if (format[0] == '*')
                {
                    format = format.Substring(1).Trim();
                }
                if (format.EndsWith(RecordTableEnumerator.GetString("", 19)))
                {
                    format = format.Substring(0, format.Length - 1);
                }
                // When the rest equals this token (compared case-insensitively), the value is read
                // as a date serial and only its month is printed.
                if (string.Compare(RecordTableEnumerator.GetString("", 19), format, true) == 0)
                {
                    DateTime date = ToDateTime(value, use1904);
                    int month = date.Month;
                    // If the original section started with the RecordTableEnumerator prefix, each
                    // month number 1 to 12 maps to its own looked-up string. Otherwise the month
                    // number itself is returned, e.g. "3".
                    if (original.StartsWith(RecordTableEnumerator.GetString("", 19)))
                    {
                        switch (month)
                        {
                            case 1:
                                return RecordTableEnumerator.GetString("", 19);
                            case 2:
                                return RecordTableEnumerator.GetString("", 19);
                            case 3:
                                return RecordTableEnumerator.GetString("", 19);
                            case 4:
                                return RecordTableEnumerator.GetString("", 19);
                            case 5:
                                return RecordTableEnumerator.GetString("", 19);
                            case 6:
                                return RecordTableEnumerator.GetString("", 19);
                            case 7:
                                return RecordTableEnumerator.GetString("", 19);
                            case 8:
                                return RecordTableEnumerator.GetString("", 19);
                            case 9:
                                return RecordTableEnumerator.GetString("", 19);
                            case 10:
                                return RecordTableEnumerator.GetString("", 19);
                            case 11:
                                return RecordTableEnumerator.GetString("", 19);
                            case 12:
                                return RecordTableEnumerator.GetString("", 19);
                        }
                    }
                    return month.ToString();
                }
                // Output that ends with the token loses its last two characters before the prefix
                // is put in front.
                string formatted = value.ToString(format);
                if (formatted.EndsWith(RecordTableEnumerator.GetString("", 19)))
                {
                    formatted = formatted.Substring(0, formatted.Length - 2);
                }
                return prefix + formatted;
            }
            // Same parenthesized splitting as above, except here any group containing the token
            // contributes either the looked-up string, when the group has three characters or a
            // '-' at index 2, or else its character at index 2.
            if (format[0] == '(' && format[format.Length - 1] == ')')
            {
                Regex regex = new Regex(RecordTableEnumerator.GetString("", 19), RegexOptions.IgnoreCase);
                GroupCollection groups = regex.Match(format).Groups;
                if (groups.Count == 1)
                {
                    return RecordTableEnumerator.GetString("", 19) + value.ToString(format.Substring(1, format.Length - 2)) + RecordTableEnumerator.GetString("", 19);
                }
                string text = "";
                for (int index = 1; index < groups.Count; index++)
                {
                    string group = groups[index].Value;
                    if (group.IndexOf(RecordTableEnumerator.GetString("", 19)) != -1)
                    {
                        if (group.Length == 3 || group[2] == '-')
                        {
                            text += RecordTableEnumerator.GetString("", 19);
                        }
                        else
                        {
                            text = text + group[2];
                        }
                    }
                    else if (group.Replace(RecordTableEnumerator.GetString("", 19), null) == "")
                    {
                        text += group;
                    }
                    else
                    {
                        text += value.ToString(group);
                    }
                }
                return RecordTableEnumerator.GetString("", 19) + text + RecordTableEnumerator.GetString("", 19);
            }
            // Fallback for a currency block that is not at the start: the number is formatted with
            // the text before the block, followed by the block's inner text.
            return value.ToString(format.Substring(0, start)) + format.Substring(start + 2, end - start - 2);
        }
        // For zero, the token is removed everywhere before the date and numeric checks below.
        if (value == 0d)
        {
            format = format.Replace(RecordTableEnumerator.GetString("", 19), null);
        }
        // Quoted literals are removed only for the date test, so words inside quotes cannot make a
        // number look like a date. The unaltered format is still used to print it.
        string unquoted = RemoveQuotedText(format);
        // A date-looking section turns the number into a DateTime through ToDateTime (1900 or 1904
        // base) and formats it with the section as written.
        if (Regex.IsMatch(unquoted, dateFormatPattern, RegexOptions.IgnoreCase))
        {
            DateTime date = ToDateTime(value, use1904);
            return date.ToString(format);
        }
        // Exact matches of the looked-up general formats fall back to the plain number text.
        if (format.ToUpper() == RecordTableEnumerator.GetString("", 19) || format == RecordTableEnumerator.GetString("", 19))
        {
            return value.ToString();
        }
        if (format.IndexOf(RecordTableEnumerator.GetString("", 19)) != -1)
        {
            return value.ToString(format);
        }
        // When the looked-up quote marker is absent, the whole section is a numeric pattern for
        // FormatNumber.
        int quote = format.IndexOf(RecordTableEnumerator.GetString("", 19));
        if (quote == -1)
        {
            return FormatNumber(format, value);
        }
        // Splits the section at double quotes: unquoted runs are number-formatted, and quoted text
        // is copied without its quotes. Once this loop runs with 0 "kg" and 5, "0 " becomes "5 ",
        // kg is copied, segmentStart lands past the end, and "5 kg" is returned.
        StringBuilder result = new StringBuilder();
        int segmentStart = 0;
        int cursor = 0;
        while (cursor < format.Length)
        {
            // An unterminated quote copies everything to the end, and segmentStart is left at the
            // start of the quoted text.
            if (format[cursor] == '"')
            {
                if (segmentStart < cursor)
                {
                    result.Append(FormatNumber(format.Substring(segmentStart, cursor - segmentStart), value));
                }
                cursor++;
                while (cursor < format.Length)
                {
                    if (format[cursor] == '"')
                    {
                        segmentStart = cursor + 1;
                        break;
                    }
                    result.Append(format[cursor]);
                    cursor++;
                }
            }
            cursor++;
        }
        if (segmentStart >= format.Length)
        {
            return result.ToString();
        }
        // Only the trailing unquoted run gets the sign handling: the minus is placed at the very
        // front of the result and the magnitude is formatted. Runs before a quote were formatted
        // with the signed value.
        if (value < 0d)
        {
            result.Insert(0, '-');
            result.Append(FormatNumber(format.Substring(segmentStart), -value));
        }
        else
        {
            result.Append(FormatNumber(format.Substring(segmentStart), value));
        }
        return result.ToString();
    }

    /// <summary>
    /// Removes every "..." span including its quotes; an unterminated quote removes the rest of the
    /// string. For example 0.0" days" becomes 0.0.
    /// </summary>
    private static string RemoveQuotedText(string format)
    {
        int length = format.Length;
        StringBuilder builder = new StringBuilder(length);
        int index = 0;
        while (index < length)
        {
            if (format[index] == '"')
            {
                index++;
                while (index < length && format[index] != '"')
                {
                    index++;
                }
            }
            else
            {
                builder.Append(format[index]);
            }
            index++;
        }
        return builder.ToString();
    }

    /// <summary>
    /// Scans from the right, skipping quoted spans. The first digit placeholder seen returns 1. A
    /// run of separators ending directly at a placeholder returns 1000 per separator, e.g.
    /// "#,##0,," gives 1,000,000.
    /// </summary>
    private static int GetScale(string format, char separator)
    {
        int scale = 1;
        int index = format.Length - 1;
        while (index >= 0)
        {
            char current = format[index];
            if (current == '"')
            {
                index--;
                while (index >= 0 && format[index] != '"')
                {
                    index--;
                }
                index--;
                continue;
            }
            // A placeholder found before any separator means no trailing scaling commas, as in
            // "#,##0" which returns 1.
            if (current == '#' || current == '0')
            {
                return 1;
            }
            // Other characters, such as literals after the number, are stepped over, so "0, k"
            // still sees the comma.
            if (current != separator)
            {
                index--;
                continue;
            }
            // Each further separator to the left multiplies the scale by 1000. Reaching a
            // placeholder confirms the run.
            scale = 1000;
            index--;
            while (index >= 0)
            {
                char previous = format[index];
                if (previous == '#' || previous == '0')
                {
                    return scale;
                }
                // A separator run followed by a non-placeholder is not a scaling run: scale resets
                // to 1 and the outer scan continues from that character.
                if (previous != separator)
                {
                    scale = 1;
                    break;
                }
                scale *= 1000;
                index--;
            }
        }
        return scale;
    }

    /// <summary>
    /// Rewrites one spreadsheet section into .NET custom format syntax. DateSection selects
    /// variants: Era swaps some letters, and Alternate maps J and T and post-processes the result.
    /// Quoted text is copied through; other characters are mapped one or a run at a time.
    /// </summary>
    private static string ConvertFormat(string format, DateSection section)
    {
        int length = format.Length;
        StringBuilder builder = new StringBuilder(length);
        int index = 0;
        while (index < length)
        {
            char current = format[index];
            switch (current)
            {
                // The quoted span is copied with both quotes so later steps still see it as a
                // literal; an unterminated quote copies to the end.
                case '"':
                    builder.Append(format[index]);
                    index++;
                    while (index < length)
                    {
                        builder.Append(format[index]);
                        if (format[index] == '"')
                        {
                            break;
                        }
                        index++;
                    }
                    break;
                // A single quote opens a looked-up prefix. Consecutive single quotes are copied, a
                // backslash copies the character after it, and the first other character closes
                // with '"'. index is stepped back so that character is processed normally on the
                // next iteration.
                case '\'':
                    builder.Append(RecordTableEnumerator.GetString("", 18));
                    index++;
                    while (true)
                    {
                        if (index >= length)
                        {
                            builder.Append('"');
                            break;
                        }
                        char next = format[index];
                        if (next == '\'')
                        {
                            builder.Append('\'');
                            index++;
                            continue;
                        }
                        if (next == '\\')
                        {
                            builder.Append(format[index + 1]);
                            index += 2;
                            continue;
                        }
                        builder.Append('"');
                        index--;
                        break;
                    }
                    break;
                // '*' is dropped; the fill character after it is processed like any other
                // character.
                case '*':
                    break;
                // '_' and the character after it are both dropped, as in NormalizeTimeFormat.
                case '_':
                    if (index != length - 1)
                    {
                        index++;
                    }
                    break;
                // Lowercase 'a' characters anywhere after this one are counted, not just the
                // adjacent ones. Three or more produce a looked-up day-name token, and count - 1
                // characters are skipped.
                case 'A':
                case 'a':
                {
                    bool handled = false;
                    if (format.Length - index >= 3)
                    {
                        int count = 1;
                        for (int next = index + 1; next < format.Length; next++)
                        {
                            if (format[next] == 'a')
                            {
                                count++;
                            }
                        }
                        if (count >= 3)
                        {
                            if (count != 3)
                            {
                                builder.Append(RecordTableEnumerator.GetString("", 18));
                            }
                            else
                            {
                                builder.Append(RecordTableEnumerator.GetString("", 18));
                            }
                            index += count - 1;
                            handled = true;
                        }
                    }
                    if (!handled)
                    {
                        // An AM/PM marker is replaced by a looked-up designator, and every 'H'
                        // already written becomes 'h' so the hour switches to 12-hour form. The
                        // Alternate case skips this when the section has a specific start.
                        if (format.Length > index + 4 && format[index + 1] == 'M' && format[index + 2] == '/' && format[index + 3] == 'P' && format[index + 4] == 'M')
                        {
                            if (section != DateSection.Alternate || !format.StartsWith(RecordTableEnumerator.GetString("", 18)))
                            {
                                builder.Append(RecordTableEnumerator.GetString("", 18));
                                builder.Replace('H', 'h');
                            }
                            index += 4;
                        }
                        else if (section != DateSection.Era)
                        {
                            builder.Append(format[index]);
                        }
                        else
                        {
                            // In the Era section a single 'a' or 'A' becomes 'y'.
                            builder.Append('y');
                        }
                    }
                    break;
                }
                case 'D':
                case 'd':
                    builder.Append('d');
                    break;
                // 'g'/'G' is kept as written except in the Era section, where it becomes 'd'.
                case 'G':
                case 'g':
                    if (section != DateSection.Era)
                    {
                        builder.Append(format[index]);
                    }
                    else
                    {
                        builder.Append('d');
                    }
                    break;
                // An 'h' is written as 'H' when it starts its run or is followed by ':'. So
                // "hh:mm" becomes "HH:mm", while a bare "hh" becomes "H" because the second 'h' is
                // dropped.
                case 'H':
                case 'h':
                    if (index == 0 || format[index - 1] != 'h' || (index < format.Length - 1 && format[index + 1] == ':'))
                    {
                        builder.Append('H');
                    }
                    break;
                // J and T become year and day letters only in the Alternate section.
                case 'J':
                    builder.Append(section != DateSection.Alternate ? 'J' : 'y');
                    break;
                case 'T':
                    builder.Append(section != DateSection.Alternate ? 'T' : 'd');
                    break;
                case 'Y':
                case 'y':
                    builder.Append('y');
                    break;
                // A backslash is kept only before characters other than space, single quote, '-'
                // and '/'. The next character is processed on the following iteration, so "\-"
                // becomes "-". A trailing backslash is dropped.
                case '\\':
                    if (index + 1 < length)
                    {
                        char next = format[index + 1];
                        if (next != ' ' && next != '\'' && next != '-' && next != '/')
                        {
                            builder.Append(format[index]);
                        }
                    }
                    break;
                // The run starts at 'M' or 'm' but extends only over lowercase 'm'. Minutes versus
                // months uses the same neighbour rule as NormalizeTimeFormat.
                case 'M':
                case 'm':
                {
                    int end = index + 1;
                    while (end < length && format[end] == 'm')
                    {
                        end++;
                    }
                    bool minutes = (index > 0 && IsTimeChar(format[index - 1])) || (end < length && IsTimeChar(format[end]));
                    builder.Append(minutes ? 'm' : 'M', end - index);
                    index = end;
                    // index already points past the run, so the shared increment must be skipped.
                    continue;
                }
                default:
                    builder.Append(current);
                    break;
            }
            index++;
        }
        string result = builder.ToString();
        // In the Alternate section, a result that starts with the looked-up prefix gets one more
        // RecordTableEnumerator substitution.
        if (section == DateSection.Alternate && result.StartsWith(RecordTableEnumerator.GetString("", 18)))
        {
            result = result.Replace(RecordTableEnumerator.GetString("", 18), RecordTableEnumerator.GetString("", 18));
        }
        return result;
    }

    /// <summary>
    /// Checks that a condition limit will parse as a number. It allows digits, one decimal
    /// separator (current culture or '.'), a sign only at position 0, one 'E' with an explicit
    /// sign, and group separators spaced like thousands. At least one digit is required.
    /// </summary>
    private static bool IsNumber(string text)
    {
        if (text == null || text == "")
        {
            return false;
        }
        text = text.Trim();
        if (text.Length == 0)
        {
            return false;
        }
        int decimalCount = 0;
        int exponentSignCount = 0;
        bool hasDigit = false;
        // The decimal separator comes from CultureHelper, while the group separator below is read
        // from CultureInfo.CurrentCulture.
        char decimalSeparator = CultureHelper.GetCurrentCulture().NumberFormat.NumberDecimalSeparator[0];
        int groupIndex = -1;
        for (int index = 0; index < text.Length; index++)
        {
            char current = text[index];
            if (current >= '0' && current <= '9')
            {
                hasDigit = true;
                continue;
            }
            // A lone separator such as "." is rejected, as is a second one, e.g. "1.2.3".
            if (current == decimalSeparator || current == '.')
            {
                decimalCount++;
                if (decimalCount > 1 || text.Length == 1)
                {
                    return false;
                }
                continue;
            }
            if (current == '+' || current == '-')
            {
                if (index != 0 || text.Length == 1)
                {
                    return false;
                }
                continue;
            }
            // 'E' must not be first and must leave room for a sign and at least one digit. The
            // sign character is consumed here, so "1E+5" passes and "1E5" fails.
            if (current == 'E')
            {
                if (text.Length == 1 || index == 0 || index > text.Length - 3)
                {
                    return false;
                }
                char sign = text[index + 1];
                if (sign != '+' && sign != '-')
                {
                    return false;
                }
                exponentSignCount++;
                if (exponentSignCount > 1)
                {
                    return false;
                }
                index++;
                continue;
            }
            // Any other character after a decimal point fails; before it, only the group separator
            // is accepted.
            if (decimalCount != 0)
            {
                return false;
            }
            if (current != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
            {
                return false;
            }
            // A group separator needs at least three characters after it and more than three since
            // the previous one. With ',' grouping, "1,000" passes and "1,00" fails.
            if (groupIndex != -1 && index - groupIndex <= 3)
            {
                return false;
            }
            groupIndex = index;
            if (index + 3 >= text.Length)
            {
                return false;
            }
        }
        return hasDigit;
    }

    /// <summary>
    /// Tests the condition strings in order and applies the first that matches. Near-equality
    /// decides equality, strict comparisons exclude nearly equal values, and inclusive ones allow a
    /// 1e-16 tolerance. A null or unmatched condition returns false, so the second section is
    /// chosen.
    /// </summary>
    private static bool Compare(double value, double limit, string condition)
    {
        if (condition == null)
        {
            return false;
        }
        if (condition == RecordTableEnumerator.GetString("", 0))
        {
            return NearlyEqual(value, limit) || Math.Abs(value - limit) <= 1e-16;
        }
        if (condition == RecordTableEnumerator.GetString("", 0))
        {
            return !NearlyEqual(value, limit) && value < limit;
        }
        if (condition == RecordTableEnumerator.GetString("", 0))
        {
            return !NearlyEqual(value, limit) && value > limit;
        }
        if (condition == RecordTableEnumerator.GetString("", 0))
        {
            return value < limit || Math.Abs(value - limit) <= 1e-16;
        }
        if (condition == RecordTableEnumerator.GetString("", 0))
        {
            return value > limit || Math.Abs(value - limit) <= 1e-16;
        }
        // The last test is true only when the difference is larger than double.Epsilon.
        if (condition == RecordTableEnumerator.GetString("", 0))
        {
            return !(Math.Abs(value - limit) <= double.Epsilon);
        }
        return false;
    }

    /// <summary>
    /// Treats two doubles as equal when their difference is below double.Epsilon. Close values
    /// (difference under 0.0001) are compared after converting to decimal, which rounds to about 15
    /// significant digits, so 0.1 + 0.2 and 0.3 compare equal. Otherwise exact equality decides.
    /// </summary>
    private static bool NearlyEqual(double first, double second)
    {
        double difference = Math.Abs(first - second);
        if (difference < double.Epsilon)
        {
            return true;
        }
        // The bound is decimal.MaxValue, so the decimal casts cannot overflow for first. second
        // lies within 0.0001 of it.
        if (difference < 0.0001 && Math.Abs(first) < 7.922816251426434e+28)
        {
            return (decimal)first == (decimal)second;
        }
        return first == second;
    }

    /// <summary>
    /// Turns a spreadsheet day serial into a DateTime through DateTime.FromOADate. Serials above
    /// the cap return DateTime.MaxValue instead of converting.
    /// </summary>
    private static DateTime ToDateTime(double value, bool use1904)
    {
        if (value > 2958465.99)
        {
            return DateTime.MaxValue;
        }
        // With the 1904 base, 1462 days are added so the serial lines up with the OLE Automation
        // date scale.
        if (use1904)
        {
            value += 1462d;
        }
        // Serials below 60 are moved up by one day, e.g. 59 is converted as 60; serials from 60 up
        // pass unchanged.
        if (value < 60d)
        {
            value++;
        }
        return DateTime.FromOADate(value);
    }

    /// <summary>
    /// Applies trailing-comma scaling, then picks a renderer: FormatFraction for fraction markers,
    /// direct ToString for quotes or exponents, or a three-group regex that keeps literal prefix
    /// and suffix around the formatted number.
    /// </summary>
    private static string FormatNumber(string format, double value)
    {
        // Commas counted from the end, after an optional closing ')', each divide by 1000 and are
        // removed from the format.
        if (format.EndsWith(RecordTableEnumerator.GetString("", 10)) || format.EndsWith(RecordTableEnumerator.GetString("", 10)))
        {
            int count = 0;
            int end = format.Length - 1;
            if (format[end] == ')')
            {
                end--;
            }
            int index = end;
            while (index >= 0 && format[index] == ',')
            {
                count++;
                index--;
            }
            value /= Math.Pow(1000d, count);
            format = format.Remove(end - count + 1, count);
        }
        else
        {
            // Otherwise commas are counted among the characters after the last digit, '#' or '.'.
            // For "#,##0," and 12345, one comma divides to 12.345, and the format becomes "#,##0",
            // giving "12".
            int count = 0;
            int index = format.Length - 1;
            while (index >= 0)
            {
                char current = format[index];
                if (char.IsDigit(current) || current == '#' || current == '.')
                {
                    break;
                }
                if (current == ',')
                {
                    count++;
                }
                index--;
            }
            if (count > 0)
            {
                value /= Math.Pow(1000d, count);
                // The removal assumes the commas sit right after the last placeholder. Without any
                // placeholder, the first count characters are dropped instead.
                if (index >= 0)
                {
                    format = format.Remove(index + 1, count);
                }
                else
                {
                    format = format.Substring(count);
                }
            }
        }
        if (format.IndexOf(RecordTableEnumerator.GetString("", 10)) != -1 || format.IndexOf(RecordTableEnumerator.GetString("", 10)) != -1)
        {
            return FormatFraction(format, value);
        }
        // Quotes or exponent letters are left to .NET's own format handling.
        if (format.IndexOf('"') != -1 || format.IndexOf('E') != -1 || format.IndexOf('e') != -1)
        {
            return value.ToString(format);
        }
        if (format.StartsWith(RecordTableEnumerator.GetString("", 10)))
        {
            format = format.Replace(RecordTableEnumerator.GetString("", 10), null);
        }
        // Group 1 and group 3 are copied as literal text around the number; group 2, with the
        // token removed, is the format for the value.
        Regex regex = new Regex(RecordTableEnumerator.GetString("", 10));
        Match match = regex.Match(format);
        if (!match.Success)
        {
            return value.ToString(format);
        }
        return match.Groups[1].Value + value.ToString(match.Groups[2].Value.Replace(RecordTableEnumerator.GetString("", 10), null)) + match.Groups[3].Value;
    }

    /// <summary>
    /// Prints a value as a fraction. Text before the first space formats the whole part, and the
    /// rest is numerator/denominator, either with a fixed denominator or with '?' digits that bound
    /// a searched denominator.
    /// </summary>
    private static string FormatFraction(string format, double value)
    {
        int space = format.IndexOf(' ');
        string integerFormat = null;
        // Floor is used, so -1.25 splits into -2 and 0.75.
        double integerPart = Math.Floor(value);
        double fractionPart = value - integerPart;
        if (space != -1)
        {
            integerFormat = format.Substring(0, space);
            format = format.Substring(space + 1);
        }
        StringBuilder builder = new StringBuilder();
        // Whole numbers skip the fraction entirely, using the integer format or the looked-up
        // default.
        if (integerPart == value)
        {
            if (integerFormat == null)
            {
                return value.ToString(RecordTableEnumerator.GetString("", 15));
            }
            return value.ToString(integerFormat);
        }
        // Without a whole-part format the value keeps its integer part, so the result is an
        // improper fraction. With "?/?", 1.5 gives numerator 3 over denominator 2.
        if (integerFormat != null)
        {
            builder.Append(integerPart.ToString(integerFormat));
            builder.Append(' ');
            value -= integerPart;
        }
        string[] parts = format.Split(new char[] { '/' });
        if (parts.Length == 1)
        {
            return builder.ToString();
        }
        int numerator;
        int denominator;
        // Fixed denominator: the numerator is rounded to nearest. For "# ?/8" and 2.3, 0.3 × 8
        // rounds to 2, giving "2 " then 2, the separator and 8.
        if (parts[1].IndexOf('?') == -1)
        {
            denominator = int.Parse(parts[1]);
            numerator = (int)(value * denominator + 0.5);
            // A fraction that rounds up to a whole unit prints the next integer instead, e.g. 0.97
            // over 8 becomes integerPart + 1.
            if (numerator == denominator)
            {
                double next = integerPart + 1d;
                return next.ToString(integerFormat);
            }
            // A zero numerator leaves only the whole part and its trailing space, or an empty
            // string when there is no whole part.
            if (numerator == 0)
            {
                return builder.ToString();
            }
            builder.Append(numerator);
            builder.Append(RecordTableEnumerator.GetString("", 15));
            builder.Append(parts[1]);
            return builder.ToString();
        }
        // The number of '?' characters bounds the search: "??" tries denominators 2 to 99.
        int limit = (int)Math.Pow(10d, parts[1].Length);
        double bestError = 1d;
        denominator = 2;
        for (int candidate = 2; candidate < limit; candidate++)
        {
            double error = fractionPart * candidate;
            error -= (int)error;
            if (!(error < 0.5))
            {
                error = 1d - error;
            }
            // Strict less-than keeps the smallest denominator with the best error. For 0.25, 4
            // gives error 0 and later multiples like 8 do not replace it.
            if (error < bestError)
            {
                bestError = error;
                denominator = candidate;
            }
        }
        // The numerator uses value, not fractionPart, which is why the improper fraction appears
        // when there is no whole-part format.
        numerator = (int)(value * denominator + 0.5);
        if (numerator == 0)
        {
            return RecordTableEnumerator.GetString("", 15);
        }
        builder.Append(numerator);
        builder.Append(RecordTableEnumerator.GetString("", 15));
        builder.Append(denominator);
        return builder.ToString();
    }

    /// <summary>
    /// Loads the date-detection pattern once, before any member of the struct is first used.
    /// </summary>
    static TextFormatter()
    {
        dateFormatPattern = RecordTableEnumerator.GetString("", 12);
    }
}
