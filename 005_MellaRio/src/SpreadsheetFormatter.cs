/*
 * Turns cell values into display text by mapping spreadsheet-style number and date format codes
 * onto .NET custom format strings. Numbers go through FormatNumber, which lets NumberPrefixParser
 * adjust the value and format. FormatNumberSections then picks a semicolon section, either by a
 * bracketed condition or by sign, and FormatNumberSection handles currency-style tags, date
 * detection, quoted literals, thousands scaling and fractions. DateTime values go through
 * FormatDate, which uses the first section and rewrites month/minute tokens before calling
 * DateTime.ToString. All members are static; the only shared state is DateFormatPattern, assigned
 * once in the static constructor and only read afterwards.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Has no instance fields; every member is static, so the struct only serves as a container for
/// these helpers.
/// </summary>
internal struct SpreadsheetFormatter
{
    /// <summary>
    /// Regex pattern that FormatNumberSection tests against a format with its quoted literals
    /// removed; a match makes the number be read as a date serial and formatted through DateTime.
    /// </summary>
    private static readonly string DateFormatPattern;

    static SpreadsheetFormatter()
    {
        // Computed once, so every call to FormatNumberSection reuses the same pattern text instead
        // of rebuilding it.
        DateFormatPattern = RecordTableEnumerator.b("", 17);
    }

    /// <summary>
    /// An empty format is turned into null before it reaches settings.ohp, so an empty format and a
    /// missing one take the same path; the returned FormatResult2 is then turned into text by
    /// afwd(0, true).
    /// </summary>
    internal static string FormatWithContext(FormatSettings settings, object value, string format)
    {
        if (format == "")
        {
            format = null;
        }
        FormatResult2 result = settings.ohp(format, value, false);
        return result.afwd(0, true);
    }

    /// <summary>
    /// Dispatches on the runtime TypeCode. Null yields null, strings come back unchanged, Int32 and
    /// Double go to FormatNumber, DateTime goes to FormatDate, and anything else uses ToString. The
    /// flag is passed only to FormatDate, where it selects invariant-culture formatting.
    /// </summary>
    private static string FormatValue(object value, string format, bool flag)
    {
        if (value == null)
        {
            return null;
        }
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            if ((bool)value)
            {
                return RecordTableEnumerator.b("", 16);
            }
            return RecordTableEnumerator.b("", 16);
        }
        if (typeCode == TypeCode.String)
        {
            return (string)value;
        }
        string result;
        // Any exception raised while formatting is caught, and the value's default ToString text
        // is used instead. This includes a FormatException from a bad pattern and the exception
        // Replace throws on a null format in the DateTime case.
        try
        {
            switch (typeCode)
            {
                case TypeCode.Int32:
                    // The int is widened to double because only the double overload of
                    // FormatNumber exists, so integers follow the same section and scaling rules
                    // as doubles.
                    result = FormatNumber(format, (int)value);
                    break;
                case TypeCode.Double:
                    result = FormatNumber(format, (double)value);
                    break;
                case TypeCode.DateTime:
                    // Replace with null removes every occurrence of this marker from the format
                    // before the date is formatted.
                    format = format.Replace(RecordTableEnumerator.b("", 16), null);
                    result = FormatDate(format, (DateTime)value, flag);
                    break;
                default:
                    result = value.ToString();
                    break;
            }
        }
        catch (Exception)
        {
            result = value.ToString();
        }
        return result;
    }

    /// <summary>
    /// Rewrites a format for DateTime.ToString by deciding whether each run of 'm' means minutes or
    /// month. A run keeps its length and becomes lowercase 'm' when the character before or after
    /// it is an hour, second, colon or period character, as checked by IsTimeChar; otherwise it
    /// becomes 'M'. Example: "h:mm" becomes "H:mm", because the lone 'h' precedes ':' and the "mm"
    /// follows ':'. "dd/mm/yyyy" becomes "dd/MM/yyyy", because '/' is not a time character.
    /// </summary>
    private static string ConvertMonthMinuteTokens(string format)
    {
        int length = format.Length;
        StringBuilder builder = new StringBuilder(length);
        int index = 0;
        while (index < length)
        {
            char ch = format[index];
            if (ch == 'm')
            {
                int end = index + 1;
                while (end < length && format[end] == 'm')
                {
                    end++;
                }
                bool minutes = (index > 0 && IsTimeChar(format[index - 1]))
                    || (end < length && IsTimeChar(format[end]));
                builder.Append(minutes ? 'm' : 'M', end - index);
                index = end;
                continue;
            }
            // Skips the underscore and the character after it. An underscore in the last position
            // is skipped alone, so the index never passes the end.
            if (ch == '_')
            {
                if (index != length - 1)
                {
                    index++;
                }
                index++;
                continue;
            }
            // Asterisks are dropped and never copied to the output.
            if (ch == '*')
            {
                index++;
                continue;
            }
            if (ch != 'h')
            {
                builder.Append(ch);
                index++;
                continue;
            }
            // A single 'h' directly followed by ':' or '.' is emitted as 24-hour 'H'.
            if ((index == 0 || format[index - 1] != 'h')
                && index < format.Length - 1
                && (format[index + 1] == ':' || format[index + 1] == '.'))
            {
                builder.Append('H');
            }
            index++;
        }
        // When the whole rewritten format equals this fixed string, an empty format is returned
        // instead.
        if (builder.ToString().Equals(RecordTableEnumerator.b("", 17)))
        {
            return "";
        }
        return builder.ToString();
    }

    /// <summary>
    /// The characters that mark a neighbouring 'm' run as minutes: 'h', 's', ':' and '.'.
    /// </summary>
    private static bool IsTimeChar(char ch)
    {
        if (ch == 'h' || ch == 's' || ch == ':')
        {
            return true;
        }
        return ch == '.';
    }

    /// <summary>
    /// Only the first ';' section applies to dates; with no ';' the whole format is that first
    /// section, so both branches format the same text.
    /// </summary>
    private static string FormatDate(string format, DateTime value, bool invariant)
    {
        string[] sections = format.Split(';');
        if (sections.Length == 1)
        {
            return FormatDateSection(format, value, invariant);
        }
        return FormatDateSection(sections[0], value, invariant);
    }

    /// <summary>
    /// A null or empty format falls back to DateTime's default text, in the invariant or current
    /// culture depending on the flag. Otherwise the month/minute tokens are rewritten first. A
    /// delimited span found by IndexOf is then removed from its opening index through its closing
    /// index inclusive (close - open + 1 characters). If the closing delimiter is missing, the
    /// default text is used.
    /// </summary>
    private static string FormatDateSection(string format, DateTime value, bool invariant)
    {
        if (format == null || format == "")
        {
            if (invariant)
            {
                return value.ToString(DateTimeFormatInfo.InvariantInfo);
            }
            return value.ToString();
        }
        format = ConvertMonthMinuteTokens(format);
        int open = format.IndexOf(RecordTableEnumerator.b("", 1));
        if (open == -1)
        {
            if (!invariant)
            {
                return value.ToString(format);
            }
            return value.ToString(format, DateTimeFormatInfo.InvariantInfo);
        }
        int close = format.IndexOf(RecordTableEnumerator.b("", 1));
        if (close == -1)
        {
            return value.ToString();
        }
        format = format.Remove(open, close - open + 1);
        string result;
        if (invariant)
        {
            result = value.ToString(format, DateTimeFormatInfo.InvariantInfo);
        }
        else
        {
            result = value.ToString(format);
            // When the remaining format equals this marker, only the first character of the
            // current-culture output is kept.
            if (format == RecordTableEnumerator.b("", 1))
            {
                result = result.Substring(0, 1);
            }
        }
        return result;
    }

    /// <summary>
    /// NumberPrefixParser.yhm may change value through ref and returns the format still to apply.
    /// An empty result prints the plain number. A result equal to the marker is delegated to
    /// MathHelper.aevm. A result starting with the marker has the marker removed, and its text from
    /// the eighth character on is appended after the plain number as a literal suffix. Everything
    /// else goes through the section logic with the 1900 date system.
    /// </summary>
    private static string FormatNumber(string format, double value)
    {
        string numberFormat = NumberPrefixParser.yhm(ref value, format);
        if (numberFormat == null || numberFormat == "")
        {
            return value.ToString();
        }
        if (numberFormat == RecordTableEnumerator.b("", 7))
        {
            return MathHelper.aevm(value);
        }
        if (numberFormat.StartsWith(RecordTableEnumerator.b("", 7)))
        {
            numberFormat = numberFormat.Replace(RecordTableEnumerator.b("", 7), null);
            return value.ToString() + numberFormat.Substring(7);
        }
        return FormatNumberSections(numberFormat, value, false);
    }

    /// <summary>
    /// Formats a number whose format may hold a tag whose second character is '$'. With no tag,
    /// month/minute tokens are rewritten and the format is applied directly. A tag at index 0
    /// supplies a prefix, taken from index 2 up to the closing delimiter and cut at a marker if one
    /// is present; the text after the tag formats the number. A tag elsewhere becomes a suffix.
    /// Formats wrapped in parentheses are split into regex groups.
    /// </summary>
    private static string FormatCurrencyTag(string format, double value)
    {
        if (format == null || format == "" || format == RecordTableEnumerator.b("", 9))
        {
            return value.ToString();
        }
        int open = format.IndexOf(RecordTableEnumerator.b("", 9));
        if (open == -1)
        {
            format = ConvertMonthMinuteTokens(format);
            if (value == 0d)
            {
                format = format.Replace(RecordTableEnumerator.b("", 9), null);
            }
            return value.ToString(format);
        }
        int close = format.IndexOf(RecordTableEnumerator.b("", 9));
        if (close == -1)
        {
            return value.ToString();
        }
        // A tag not followed by '$' is removed entirely, including both delimiters, and the rest
        // formats the number.
        if (format[open + 1] != '$')
        {
            format = format.Remove(open, close - open + 1);
            return value.ToString(format);
        }
        if (open == 0)
        {
            string prefix = format.Substring(2, close - 2);
            int dash = prefix.IndexOf(RecordTableEnumerator.b("", 9));
            if (dash != -1)
            {
                prefix = prefix.Substring(0, dash);
            }
            string number = value.ToString(format.Substring(close + 1));
            return prefix + number;
        }
        if (format[0] != '(' || format[format.Length - 1] != ')')
        {
            // The number is formatted with the text before the tag, and the tag's inner text is
            // appended after it. That inner text skips the tag's first two characters: with open =
            // 5 and close = 10, the characters at indices 7 to 9 are appended.
            return value.ToString(format.Substring(0, open)) + format.Substring(open + 2, close - open - 2);
        }
        Regex regex = new Regex(RecordTableEnumerator.b("", 9), RegexOptions.IgnoreCase);
        Match match = regex.Match(format);
        GroupCollection groups = match.Groups;
        // A match with only group 0 has no captured parts, so the inner text between the
        // parentheses is formatted as one pattern and wrapped in the markers.
        if (groups.Count == 1)
        {
            return RecordTableEnumerator.b("", 9) + value.ToString(format.Substring(1, format.Length - 2)) + RecordTableEnumerator.b("", 9);
        }
        string result = "";
        // Each captured group is handled in order. A group without the marker is used as a number
        // pattern when something remains after removing the marker, and is copied as a literal
        // otherwise. A group with the marker contributes the marker when it is 3 characters long
        // or has '-' at index 2, and its character at index 2 otherwise.
        for (int i = 1; i < groups.Count; i++)
        {
            string part = groups[i].Value;
            if (part.IndexOf(RecordTableEnumerator.b("", 9)) == -1)
            {
                if (part.Replace(RecordTableEnumerator.b("", 9), null) != "")
                {
                    result += value.ToString(part);
                }
                else
                {
                    result += part;
                }
            }
            else if (part.Length == 3 || part[2] == '-')
            {
                result += RecordTableEnumerator.b("", 9);
            }
            else
            {
                result += part[2];
            }
        }
        return result;
    }

    /// <summary>
    /// Chooses which ';' section formats the value. A single section is used as is. A leading '['
    /// followed by a comparison character starts a condition whose operator and numeric limit pick
    /// section 0 when the condition holds and section 1 otherwise. Without a usable condition the
    /// choice goes by sign: positive uses section 0, negative uses section 1 with the absolute
    /// value, and zero uses section 2 if present and section 0 if not.
    /// </summary>
    private static string FormatNumberSections(string format, double value, bool date1904)
    {
        string[] sections = format.Split(';');
        if (sections.Length == 1)
        {
            return FormatNumberSection(format, value, date1904);
        }
        if (format.Length > 2 && format[0] == '[')
        {
            string op = null;
            switch (format[1])
            {
                case '<':
                    {
                        char second = format[2];
                        if (second == '=')
                        {
                            op = RecordTableEnumerator.b("", 3);
                        }
                        else if (second == '>')
                        {
                            op = RecordTableEnumerator.b("", 3);
                        }
                        else
                        {
                            op = RecordTableEnumerator.b("", 3);
                        }
                        break;
                    }
                case '=':
                    op = RecordTableEnumerator.b("", 3);
                    break;
                case '>':
                    if (format[2] != '=')
                    {
                        op = RecordTableEnumerator.b("", 3);
                    }
                    else
                    {
                        op = RecordTableEnumerator.b("", 3);
                    }
                    break;
            }
            if (op != null)
            {
                int close = format.IndexOf(']');
                // The limit text starts right after '[' and the operator, at index op.Length + 1,
                // and runs up to the first ']'.
                string limitText = format.Substring(op.Length + 1, close - (op.Length + 1));
                if (IsNumeric(limitText))
                {
                    // Any parse failure is swallowed, so the code falls through to the sign-based
                    // choice below. An operator that EvaluateCondition does not recognise returns
                    // false and so selects section 1.
                    try
                    {
                        double limit = double.Parse(limitText);
                        if (EvaluateCondition(value, limit, op))
                        {
                            return FormatNumberSection(sections[0], value, date1904);
                        }
                        return FormatNumberSection(sections[1], value, date1904);
                    }
                    catch
                    {
                    }
                }
            }
        }
        if (value > 0d)
        {
            return FormatNumberSection(sections[0], value, date1904);
        }
        if (value < 0d)
        {
            // The negative section gets the absolute value, so its own literals must supply any
            // sign or parentheses. Example: with "0.00;(0.00)" and -3.5, the second section is
            // formatted with 3.5.
            return FormatNumberSection(sections[1], Math.Abs(value), date1904);
        }
        if (sections.Length >= 3)
        {
            return FormatNumberSection(sections[2], value, date1904);
        }
        return FormatNumberSection(sections[0], value, date1904);
    }

    /// <summary>
    /// Formats one section. A format matching the general pattern is passed straight to ToString.
    /// Otherwise a marker is removed, date tokens are converted in mode 1, and the code branches on
    /// whether a delimited tag is present. With no tag, it detects dates, splices quoted literals
    /// and scales by trailing commas. With a tag, it handles '$' prefixes, parenthesised groups and
    /// embedded symbols. A non-'$' tag is stripped, and the rest is processed again.
    /// </summary>
    private static string FormatNumberSection(string format, double value, bool date1904)
    {
        if (format == null || format == "")
        {
            return "";
        }
        // When the pattern matches and its named group did not take part, the whole format is
        // given to ToString; when the group did match, a fixed format replaces it.
        Match generalMatch = Regex.Match(format, RecordTableEnumerator.b("", 17));
        if (generalMatch.Success)
        {
            if (!generalMatch.Groups[RecordTableEnumerator.b("", 17)].Success)
            {
                return value.ToString(format);
            }
            return value.ToString(RecordTableEnumerator.b("", 17));
        }
        // The unmodified format is kept because the month branch further down checks how the
        // original text began, after the working copy has been cut.
        string originalFormat = format;
        format = format.Replace(RecordTableEnumerator.b("", 17), null);
        format = ConvertDateFormat(format, (FormatToken2)1);
        int open = format.IndexOf(RecordTableEnumerator.b("", 17));
        if (open == -1)
        {
            // For a zero value this marker is removed before formatting, so zero output can differ
            // from other values in the same section.
            if (value == 0d)
            {
                format = format.Replace(RecordTableEnumerator.b("", 17), null);
            }
            string unquoted = StripQuotedText(format);
            // The date test runs on the format with its quoted literals removed, so letters inside
            // quotes cannot turn a number format into a date. When it matches, the number is read
            // as a serial date in the chosen date system.
            if (Regex.IsMatch(unquoted, DateFormatPattern, RegexOptions.IgnoreCase))
            {
                DateTime date = ToDateTime(value, date1904);
                return date.ToString(format);
            }
            if (format.ToUpper() == RecordTableEnumerator.b("", 17))
            {
                return value.ToString();
            }
            if (format == RecordTableEnumerator.b("", 17))
            {
                return value.ToString();
            }
            if (format.IndexOf(RecordTableEnumerator.b("", 17)) != -1)
            {
                return value.ToString(format);
            }
            int quote = format.IndexOf(RecordTableEnumerator.b("", 17));
            if (quote == -1)
            {
                return FormatScaled(format, value);
            }
            // Splits the format at double quotes. Each unquoted run before a quote is formatted
            // with FormatScaled, and quoted text is copied without its quotes. Example: 0"kg" with
            // value 5 gives "5" from the run "0", then "kg", and the closing quote sets start past
            // the end, so "5kg" is returned.
            StringBuilder builder = new StringBuilder();
            int start = 0;
            int index = 0;
            while (index < format.Length)
            {
                if (format[index] == '"')
                {
                    if (start < index)
                    {
                        builder.Append(FormatScaled(format.Substring(start, index - start), value));
                    }
                    index++;
                    while (index < format.Length && format[index] != '"')
                    {
                        builder.Append(format[index]);
                        index++;
                    }
                    if (index < format.Length)
                    {
                        start = index + 1;
                    }
                }
                index++;
            }
            if (start >= format.Length)
            {
                return builder.ToString();
            }
            // When an unquoted tail remains and the value is negative, '-' is put at the very
            // front of the output and the tail is formatted with the absolute value.
            if (value < 0d)
            {
                builder.Insert(0, '-');
                builder.Append(FormatScaled(format.Substring(start), -value));
            }
            else
            {
                builder.Append(FormatScaled(format.Substring(start), value));
            }
            return builder.ToString();
        }

        int close = format.IndexOf(RecordTableEnumerator.b("", 17));
        if (close == -1)
        {
            return value.ToString();
        }

        if (format[open + 1] == '$')
        {
            // A '$' tag at the start supplies the prefix from index 2 up to the closing delimiter,
            // cut at a marker if one is present. The text after the tag has its date tokens
            // converted in mode 0 and one marker removed. GetScaleDivisor then counts trailing
            // separators after the last digit placeholder and divides the value by 1000 per
            // separator before formatting.
            if (open == 0)
            {
                string prefix = format.Substring(2, close - 2);
                int dash = prefix.IndexOf(RecordTableEnumerator.b("", 17));
                if (dash != -1)
                {
                    prefix = prefix.Substring(0, dash);
                }
                format = format.Substring(close + 1);
                if (format.ToLower() == RecordTableEnumerator.b("", 17))
                {
                    return value.ToString();
                }
                format = ConvertDateFormat(format, (FormatToken2)0);
                format = format.Replace(RecordTableEnumerator.b("", 17), "");
                int divisor = GetScaleDivisor(format, ',');
                if (divisor > 1)
                {
                    value /= divisor;
                }
                string number = value.ToString(format);
                return prefix + number;
            }
            // For a format wrapped in parentheses, the first group only contributes its character
            // at index 2, and only when '-' sits at index 3. The other groups are formatted as
            // number patterns or copied as literals, and the result is wrapped in the markers.
            if (format[0] == '(' && format[format.Length - 1] == ')')
            {
                Regex regex = new Regex(RecordTableEnumerator.b("", 17), RegexOptions.IgnoreCase);
                Match match = regex.Match(format);
                GroupCollection groups = match.Groups;
                if (groups.Count == 1)
                {
                    return RecordTableEnumerator.b("", 17) + value.ToString(format.Substring(1, format.Length - 2)) + RecordTableEnumerator.b("", 17);
                }
                string result = "";
                for (int i = 1; i < groups.Count; i++)
                {
                    string part = groups[i].Value;
                    if (i == 1 && part[1] == '$')
                    {
                        if (part.Length > 3 && part[3] == '-')
                        {
                            result += part[2];
                        }
                    }
                    else if (part.Replace(RecordTableEnumerator.b("", 17), null) != "")
                    {
                        result += value.ToString(part);
                    }
                    else
                    {
                        result += part;
                    }
                }
                return RecordTableEnumerator.b("", 17) + result + RecordTableEnumerator.b("", 17);
            }

            // Rebuilds the format by replacing each tag match with the tag's characters from its
            // third position up to, but not including, the first '-'. Example: a tag whose text
            // after the first two characters is "EUR-409" contributes "EUR". Text between matches
            // is copied unchanged. If nothing matches, open still holds the index found earlier by
            // IndexOf, which the fallback below relies on.
            StringBuilder text = new StringBuilder();
            int position = 0;
            MatchCollection matches = Regex.Matches(format, RecordTableEnumerator.b("", 17), RegexOptions.IgnoreCase);
            foreach (Match tag in matches)
            {
                if (!tag.Success)
                {
                    continue;
                }
                open = tag.Index;
                int end = tag.Length + open;
                text.Append(format.Substring(position, open - position));
                for (int i = open + 2; i < end; i++)
                {
                    if (format[i] == '-')
                    {
                        break;
                    }
                    text.Append(format[i]);
                }
                position = end;
            }
            // After the last tag, a leading '*' is skipped, unless it is the final character. Two
            // characters are dropped from the end when the format ends with the marker, and the
            // rest is appended.
            if (position != 0)
            {
                if (position < format.Length - 1 && format[position] == '*')
                {
                    position++;
                }
                int remaining = format.Length - position;
                if (format.EndsWith(RecordTableEnumerator.b("", 17)))
                {
                    remaining -= 2;
                }
                text.Append(format.Substring(position, remaining));
            }
            if (text.Length == 0)
            {
                return value.ToString(format.Substring(0, open)) + format.Substring(open + 2, close - open - 2);
            }
            return value.ToString(text.ToString());
        }

        // A tag without '$' is removed together with its delimiters and the format is trimmed. The
        // remaining text is then searched again for a '$' tag; if none is found, the value is
        // scaled by trailing separators and formatted directly.
        format = format.Remove(open, close - open + 1).Trim();
        open = format.IndexOf(RecordTableEnumerator.b("", 17));
        close = format.IndexOf(RecordTableEnumerator.b("", 17));
        if (open == -1 || format[open + 1] != '$')
        {
            int divisor = GetScaleDivisor(format, ',');
            if (divisor > 1)
            {
                value /= divisor;
            }
            return value.ToString(format);
        }
        if (open == 0)
        {
            string prefix = format.Substring(2, close - 2);
            int dash = prefix.IndexOf(RecordTableEnumerator.b("", 17));
            if (dash != -1)
            {
                prefix = prefix.Substring(0, dash);
            }
            format = format.Substring(close + 1);
            // A leading '*' after the tag is dropped and the rest trimmed; a trailing marker
            // character is also cut.
            if (format[0] == '*')
            {
                format = format.Substring(1).Trim();
            }
            if (format.EndsWith(RecordTableEnumerator.b("", 17)))
            {
                format = format.Substring(0, format.Length - 1);
            }
            // A case-insensitive match against this fixed code makes the value be read as a date
            // serial. The month number is returned as digits unless the original format began with
            // the marker. In that case one of twelve fixed strings is returned, chosen by the
            // month 1 to 12.
            if (string.Compare(RecordTableEnumerator.b("", 17), format, true) == 0)
            {
                DateTime date = ToDateTime(value, date1904);
                int month = date.Month;
                if (!originalFormat.StartsWith(RecordTableEnumerator.b("", 17)))
                {
                    return month.ToString();
                }
                switch (month)
                {
                    case 1:
                        return RecordTableEnumerator.b("", 17);
                    case 2:
                        return RecordTableEnumerator.b("", 17);
                    case 3:
                        return RecordTableEnumerator.b("", 17);
                    case 4:
                        return RecordTableEnumerator.b("", 17);
                    case 5:
                        return RecordTableEnumerator.b("", 17);
                    case 6:
                        return RecordTableEnumerator.b("", 17);
                    case 7:
                        return RecordTableEnumerator.b("", 17);
                    case 8:
                        return RecordTableEnumerator.b("", 17);
                    case 9:
                        return RecordTableEnumerator.b("", 17);
                    case 10:
                        return RecordTableEnumerator.b("", 17);
                    case 11:
                        return RecordTableEnumerator.b("", 17);
                    case 12:
                        return RecordTableEnumerator.b("", 17);
                    default:
                        return month.ToString();
                }
            }
            string number = value.ToString(format);
            // If the formatted number ends with the marker, its last two characters are removed
            // before the prefix is added.
            if (number.EndsWith(RecordTableEnumerator.b("", 17)))
            {
                number = number.Substring(0, number.Length - 2);
            }
            return prefix + number;
        }
        if (format[0] == '(' && format[format.Length - 1] == ')')
        {
            Regex regex = new Regex(RecordTableEnumerator.b("", 17), RegexOptions.IgnoreCase);
            Match match = regex.Match(format);
            GroupCollection groups = match.Groups;
            if (groups.Count == 1)
            {
                return RecordTableEnumerator.b("", 17) + value.ToString(format.Substring(1, format.Length - 2)) + RecordTableEnumerator.b("", 17);
            }
            string result = "";
            for (int i = 1; i < groups.Count; i++)
            {
                string part = groups[i].Value;
                if (part.IndexOf(RecordTableEnumerator.b("", 17)) == -1)
                {
                    if (part.Replace(RecordTableEnumerator.b("", 17), null) != "")
                    {
                        result += value.ToString(part);
                    }
                    else
                    {
                        result += part;
                    }
                }
                else if (part.Length == 3 || part[2] == '-')
                {
                    result += RecordTableEnumerator.b("", 17);
                }
                else
                {
                    result += part[2];
                }
            }
            return RecordTableEnumerator.b("", 17) + result + RecordTableEnumerator.b("", 17);
        }
        // The tag is neither at the start nor inside parentheses, so the number is formatted with
        // the text before it, and the tag's inner text after its first two characters is appended.
        return value.ToString(format.Substring(0, open)) + format.Substring(open + 2, close - open - 2);
    }

    /// <summary>
    /// Removes double-quoted literals together with their quotes. Example: 0 "days" becomes "0 ".
    /// An unmatched opening quote drops everything after it.
    /// </summary>
    private static string StripQuotedText(string format)
    {
        int length = format.Length;
        StringBuilder builder = new StringBuilder(length);
        for (int index = 0; index < length; index++)
        {
            if (format[index] != '"')
            {
                builder.Append(format[index]);
                continue;
            }
            index++;
            while (index < length && format[index] != '"')
            {
                index++;
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Scans from the end, skipping quoted text. A '#' or '0' reached before any separator returns
    /// 1. A run of separators multiplies the scale by 1000 per separator and is returned once a '#'
    /// or '0' precedes it. A run preceded by another character resets the scale to 1, and the scan
    /// continues left. Example: "#,##0,," finds two trailing commas before '0' and returns
    /// 1,000,000.
    /// </summary>
    private static int GetScaleDivisor(string format, char separator)
    {
        int scale = 1;
        int index = format.Length - 1;
        while (index >= 0)
        {
            char ch = format[index];
            if (ch == '"')
            {
                index--;
                while (index >= 0 && format[index] != '"')
                {
                    index--;
                }
                index--;
                continue;
            }
            if (ch == '#' || ch == '0')
            {
                return 1;
            }
            if (ch != separator)
            {
                index--;
                continue;
            }
            scale = 1000;
            index--;
            while (index >= 0)
            {
                ch = format[index];
                if (ch == '#' || ch == '0')
                {
                    return scale;
                }
                if (ch != separator)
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
    /// Rewrites spreadsheet date and time codes into .NET custom format letters. The mode argument
    /// decides how 'a', 'g', 'J', 'T' and AM/PM are treated. Quoted literals are copied with their
    /// quotes, and '*' is dropped. An underscore skips the next character. 'd' and 'y' are
    /// lowercased in either case. 'h' becomes 'H', while 'm' runs are split into minutes or month
    /// using the same neighbour test as ConvertMonthMinuteTokens.
    /// </summary>
    private static string ConvertDateFormat(string format, FormatToken2 mode)
    {
        int length = format.Length;
        StringBuilder builder = new StringBuilder(length);
        int index = 0;
        while (index < length)
        {
            char ch = format[index];
            switch (ch)
            {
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
                // An apostrophe starts a double-quoted literal that opens with the marker. Each
                // further apostrophe is copied, each backslash is replaced by the character it
                // escapes, and a '"' closes the literal at the first ordinary character or at the
                // end. The index-- cancels the loop's final increment, so that ordinary character
                // is processed next.
                case '\'':
                    builder.Append(RecordTableEnumerator.b("", 0));
                    index++;
                    while (true)
                    {
                        if (index >= length)
                        {
                            builder.Append('"');
                            break;
                        }
                        if (format[index] == '\'')
                        {
                            builder.Append('\'');
                            index++;
                        }
                        else if (format[index] == '\\')
                        {
                            builder.Append(format[index + 1]);
                            index += 2;
                        }
                        else
                        {
                            builder.Append('"');
                            index--;
                            break;
                        }
                    }
                    break;
                case '*':
                    break;
                // A backslash is kept only when a character follows that is not a space,
                // apostrophe, '-' or '/'. Either way, the next character is processed normally on
                // the following pass.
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
                case '_':
                    if (index != length - 1)
                    {
                        index++;
                    }
                    break;
                // The count includes every lowercase 'a' after this position, not only adjacent
                // ones. Three or more make the code append one of two markers and skip ahead by
                // count - 1 characters.
                case 'a':
                case 'A':
                    if (format.Length - index >= 3)
                    {
                        int count = 1;
                        for (int i = index + 1; i < format.Length; i++)
                        {
                            if (format[i] == 'a')
                            {
                                count++;
                            }
                        }
                        if (count >= 3)
                        {
                            if (count != 3)
                            {
                                builder.Append(RecordTableEnumerator.b("", 0));
                            }
                            else
                            {
                                builder.Append(RecordTableEnumerator.b("", 0));
                            }
                            index += count - 1;
                            break;
                        }
                    }
                    // "AM/PM" is replaced by the marker, and every 'H' already emitted becomes
                    // 'h', switching earlier hours to 12-hour form. Example: "h:mm AM/PM" yields
                    // "h:mm " followed by the marker. In mode 49, this happens only when the
                    // format does not start with the marker.
                    if (format.Length > index + 4
                        && format[index + 1] == 'M'
                        && format[index + 2] == '/'
                        && format[index + 3] == 'P'
                        && format[index + 4] == 'M')
                    {
                        if (mode != (FormatToken2)49)
                        {
                            builder.Append(RecordTableEnumerator.b("", 0));
                            builder.Replace('H', 'h');
                        }
                        else if (!format.StartsWith(RecordTableEnumerator.b("", 0)))
                        {
                            builder.Append(RecordTableEnumerator.b("", 0));
                            builder.Replace('H', 'h');
                        }
                        index += 4;
                    }
                    else if (mode != (FormatToken2)39)
                    {
                        builder.Append(format[index]);
                    }
                    else
                    {
                        builder.Append('y');
                    }
                    break;
                case 'd':
                case 'D':
                    builder.Append('d');
                    break;
                case 'g':
                case 'G':
                    if (mode != (FormatToken2)39)
                    {
                        builder.Append(format[index]);
                    }
                    else
                    {
                        builder.Append('d');
                    }
                    break;
                // An 'h' or 'H' becomes 'H' when it is first, when it does not follow a lowercase
                // 'h', or when ':' comes next. Example: "hh:mm" gives "HH:mm", while a trailing
                // "hh" collapses to "H".
                case 'h':
                case 'H':
                    if (index == 0
                        || format[index - 1] != 'h'
                        || (index < format.Length - 1 && format[index + 1] == ':'))
                    {
                        builder.Append('H');
                    }
                    break;
                case 'J':
                    if (mode != (FormatToken2)49)
                    {
                        builder.Append('J');
                    }
                    else
                    {
                        builder.Append('y');
                    }
                    break;
                case 'm':
                case 'M':
                    {
                        int end = index + 1;
                        while (end < length && format[end] == 'm')
                        {
                            end++;
                        }
                        bool minutes = (index > 0 && IsTimeChar(format[index - 1]))
                            || (end < length && IsTimeChar(format[end]));
                        builder.Append(minutes ? 'm' : 'M', end - index);
                        index = end;
                        continue;
                    }
                case 'T':
                    if (mode != (FormatToken2)49)
                    {
                        builder.Append('T');
                    }
                    else
                    {
                        builder.Append('d');
                    }
                    break;
                case 'y':
                case 'Y':
                    builder.Append('y');
                    break;
                default:
                    builder.Append(ch);
                    break;
            }
            index++;
        }
        string result = builder.ToString();
        // In mode 49, a result that starts with the marker has every occurrence of one marker
        // replaced by another.
        if (mode == (FormatToken2)49 && result.StartsWith(RecordTableEnumerator.b("", 0)))
        {
            result = result.Replace(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        }
        return result;
    }

    /// <summary>
    /// Checks whether condition limit text can be read as a number. The text is trimmed first. It
    /// allows digits and at most one decimal separator, either the culture's or '.'. A sign may
    /// appear only at index 0. 'E' must be followed by a sign and at least one more character.
    /// Group separators must come before any decimal, more than 3 characters apart, with at least 3
    /// characters after them. True is returned only if a digit was seen.
    /// </summary>
    private static bool IsNumeric(string text)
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
        int signCount = 0;
        bool hasDigit = false;
        char decimalSeparator = CultureProvider2.arai().NumberFormat.NumberDecimalSeparator[0];
        int lastGroup = -1;
        for (int i = 0; i < text.Length; i++)
        {
            char ch = text[i];
            if (ch >= '0' && ch <= '9')
            {
                hasDigit = true;
                continue;
            }
            if (ch == decimalSeparator || ch == '.')
            {
                decimalCount++;
                if (decimalCount > 1)
                {
                    return false;
                }
                if (text.Length == 1)
                {
                    return false;
                }
                continue;
            }
            if (ch == '+' || ch == '-')
            {
                if (i != 0)
                {
                    return false;
                }
                if (text.Length == 1)
                {
                    return false;
                }
                continue;
            }
            if (ch == 'E')
            {
                if (text.Length == 1 || i == 0)
                {
                    return false;
                }
                if (i > text.Length - 3)
                {
                    return false;
                }
                if (text[i + 1] != '+' && text[i + 1] != '-')
                {
                    return false;
                }
                signCount++;
                if (signCount > 1)
                {
                    return false;
                }
                i++;
                continue;
            }
            if (decimalCount != 0)
            {
                return false;
            }
            if (ch != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
            {
                return false;
            }
            if (lastGroup != -1 && i - lastGroup <= 3)
            {
                return false;
            }
            lastGroup = i;
            // Fewer than three characters after a group separator is rejected. Example: "1,00"
            // fails because 1 + 3 >= 4, while "1,000" passes.
            if (i + 3 >= text.Length)
            {
                return false;
            }
        }
        return hasDigit;
    }

    /// <summary>
    /// Compares the value with the limit using the operator text. One test counts a match within
    /// AlmostEqual or 1e-16. The two strict tests reject almost-equal values, and the two inclusive
    /// tests accept differences up to 1e-16. The last test is true unless the difference is at most
    /// double.Epsilon. A null or unrecognised operator gives false.
    /// </summary>
    private static bool EvaluateCondition(double value, double limit, string op)
    {
        if (op == null)
        {
            return false;
        }
        if (op == RecordTableEnumerator.b("", 18))
        {
            return AlmostEqual(value, limit) || Math.Abs(value - limit) <= 1e-16;
        }
        if (op == RecordTableEnumerator.b("", 18))
        {
            if (AlmostEqual(value, limit))
            {
                return false;
            }
            return value < limit;
        }
        if (op == RecordTableEnumerator.b("", 18))
        {
            if (AlmostEqual(value, limit))
            {
                return false;
            }
            return value > limit;
        }
        if (op == RecordTableEnumerator.b("", 18))
        {
            return value < limit || Math.Abs(value - limit) <= 1e-16;
        }
        if (op == RecordTableEnumerator.b("", 18))
        {
            return value > limit || Math.Abs(value - limit) <= 1e-16;
        }
        if (op == RecordTableEnumerator.b("", 18))
        {
            return !(Math.Abs(value - limit) <= double.Epsilon);
        }
        return false;
    }

    /// <summary>
    /// Differences below double.Epsilon count as equal. Differences below 0.0001 are compared after
    /// conversion to decimal, which rounds to about 15 significant digits, so 0.1 + 0.2 equals 0.3.
    /// The magnitude check keeps the decimal cast inside decimal's range and avoids an
    /// OverflowException. All other pairs need exact equality.
    /// </summary>
    private static bool AlmostEqual(double first, double second)
    {
        double difference = Math.Abs(first - second);
        if (difference < double.Epsilon)
        {
            return true;
        }
        if (difference < 0.0001 && Math.Abs(first) < 7.922816251426434e+28)
        {
            return (decimal)first == (decimal)second;
        }
        return first == second;
    }

    /// <summary>
    /// Serials above the largest value DateTime.FromOADate accepts give DateTime.MaxValue. A
    /// 1904-based serial is shifted by 1462 days onto the 1900 scale. Serials below 60 get one
    /// extra day, to cover the fictitious 29 February 1900 of the 1900 system. So serial 1 maps to
    /// OADate 2, which is 1 January 1900, and serial 61 stays 61, which is 1 March 1900.
    /// </summary>
    private static DateTime ToDateTime(double serial, bool date1904)
    {
        if (serial > 2958465.99)
        {
            return DateTime.MaxValue;
        }
        if (date1904)
        {
            serial += 1462d;
        }
        if (serial < 60d)
        {
            serial++;
        }
        return DateTime.FromOADate(serial);
    }

    private static string FormatScaled(string format, double value)
    {
        // When the format ends with one of the markers, commas just before an optional closing ')'
        // are counted and removed, and the value is divided by 1000 for each one.
        if (format.EndsWith(RecordTableEnumerator.b("", 19)) || format.EndsWith(RecordTableEnumerator.b("", 19)))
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
            // Counts commas after the last digit, '#' or '.', divides by 1000 per comma and
            // removes that many characters after the placeholder. Example: "0.0,," with 2,500,000
            // becomes "0.0" with 2.5, giving "2.5".
            int count = 0;
            int index = format.Length - 1;
            while (index >= 0)
            {
                char ch = format[index];
                if (char.IsDigit(ch) || ch == '#' || ch == '.')
                {
                    break;
                }
                if (ch == ',')
                {
                    count++;
                }
                index--;
            }
            if (count > 0)
            {
                value /= Math.Pow(1000d, count);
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
        // A format containing either marker goes to FormatFraction, with the value already scaled.
        // Formats with quotes or an exponent letter are passed to ToString as they are.
        if (format.IndexOf(RecordTableEnumerator.b("", 19)) != -1 || format.IndexOf(RecordTableEnumerator.b("", 19)) != -1)
        {
            return FormatFraction(format, value);
        }
        if (format.IndexOf('"') != -1)
        {
            return value.ToString(format);
        }
        if (format.IndexOf('E') != -1 || format.IndexOf('e') != -1)
        {
            return value.ToString(format);
        }
        if (format.StartsWith(RecordTableEnumerator.b("", 19)))
        {
            format = format.Replace(RecordTableEnumerator.b("", 19), null);
        }
        // Group 1 and group 3 of the match are copied as a literal prefix and suffix around the
        // number formatted with group 2, with the marker removed. Without a match, the whole
        // format is applied.
        Regex regex = new Regex(RecordTableEnumerator.b("", 19));
        Match match = regex.Match(format);
        if (!match.Success)
        {
            return value.ToString(format);
        }
        return match.Groups[1].Value
            + value.ToString(match.Groups[2].Value.Replace(RecordTableEnumerator.b("", 19), null))
            + match.Groups[3].Value;
    }

    /// <summary>
    /// Formats a fraction. Text before the first space formats the integer part, and the text after
    /// it, split at '/', gives the fraction. A whole number returns early. A '?' denominator is
    /// chosen by trying every value from 2 up to 10^length - 1 and keeping the first one that
    /// brings fraction * d closest to an integer. Example: 0.75 with "?/?" picks 4 and numerator 3.
    /// Without an integer format the value is not reduced, so 1.75 gives numerator 7 over 4.
    /// </summary>
    private static string FormatFraction(string format, double value)
    {
        int space = format.IndexOf(' ');
        string integerFormat = null;
        double integerPart = Math.Floor(value);
        double fraction = value - integerPart;
        if (space != -1)
        {
            integerFormat = format.Substring(0, space);
            format = format.Substring(space + 1);
        }
        StringBuilder builder = new StringBuilder();
        if (integerPart == value)
        {
            if (integerFormat == null)
            {
                return value.ToString(RecordTableEnumerator.b("", 16));
            }
            return value.ToString(integerFormat);
        }
        if (integerFormat != null)
        {
            builder.Append(integerPart.ToString(integerFormat));
            builder.Append(' ');
            value -= integerPart;
        }
        string[] parts = format.Split('/');
        if (parts.Length == 1)
        {
            return builder.ToString();
        }
        int numerator;
        int denominator;
        if (parts[1].IndexOf('?') != -1)
        {
            int limit = (int)Math.Pow(10d, parts[1].Length);
            double bestError = 1d;
            denominator = 2;
            for (int candidate = 2; candidate < limit; candidate++)
            {
                double error = fraction * candidate;
                error -= (int)error;
                if (!(error < 0.5))
                {
                    error = 1d - error;
                }
                if (error < bestError)
                {
                    bestError = error;
                    denominator = candidate;
                }
            }
            numerator = (int)(value * denominator + 0.5);
            if (numerator == 0)
            {
                return RecordTableEnumerator.b("", 16);
            }
            builder.Append(numerator);
            builder.Append(RecordTableEnumerator.b("", 16));
            builder.Append(denominator);
            return builder.ToString();
        }
        // A fixed denominator is read from the text after '/'. When rounding lifts the numerator
        // to the denominator, the next whole number is returned instead. Example: 2.9 with "0 ?/4"
        // gives numerator (int)(3.6 + 0.5) = 4, so "3" is returned. A zero numerator leaves only
        // the integer part and its trailing space.
        denominator = int.Parse(parts[1]);
        numerator = (int)(value * denominator + 0.5);
        if (numerator == denominator)
        {
            double rounded = integerPart + 1d;
            return rounded.ToString(integerFormat);
        }
        if (numerator == 0)
        {
            return builder.ToString();
        }
        builder.Append(numerator);
        builder.Append(RecordTableEnumerator.b("", 16));
        builder.Append(parts[1]);
        return builder.ToString();
    }
}
