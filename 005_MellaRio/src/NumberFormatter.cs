/*
 * Turns cell values into display text using spreadsheet-style number format codes. FormatValue
 * dispatches on the runtime type of the value. Numbers go through FormatNumber, which asks
 * NumberFormatSelector for a section, and then FormatConditional, which picks a sub-section by
 * condition or sign and passes it to FormatSection. Dates go through FormatDate and
 * FormatDateSection. On the way, ConvertTimeFormat and ConvertDateFormat rewrite format codes into
 * .NET custom format strings, GetScaleDivisor and FormatPlainNumber apply thousands scaling,
 * FormatFraction builds fractions, and FromSerialDate turns serial numbers into DateTime values.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds only static members and a read-only field, so no instance state is shared between calls
/// and the methods can be called in any order.
/// </summary>
internal struct NumberFormatter
{
    /// <summary>
    /// Regular expression used by FormatSection, case-insensitively, on a format whose quoted text
    /// has been removed; a match means the section is treated as a date format and the number as a
    /// serial date.
    /// </summary>
    private static readonly System.String DatePattern = RecordTableEnumerator.b("Mxp\x5aP\x7fTz~]Sc\\|S7^~XvY7PAA7c}r1", 10);

    /// <summary>
    /// Hands the work to the given LocaleFormatter rather than to the parsing code below; the
    /// result's afwy(0, true) gives the returned text.
    /// </summary>
    internal static System.String FormatWithEvaluator(LocaleFormatter formatter, System.Object value, System.String format)
    {
        // An empty format is passed on as null, so the formatter sees one "no format" value
        // instead of two.
        if (format == "") {
            format = null;
        }

        FormatResult2 result = formatter.ResolveValueByName(format, value, false);
        return result.afwy(0, true);
    }

    /// <summary>
    /// Returns null for a null value, returns strings unchanged, and maps booleans to one of two
    /// marker strings from RecordTableEnumerator.b. Int32 and Double go to FormatNumber (the Int32
    /// is widened to double) and DateTime goes to FormatDate; any other type uses ToString.
    /// </summary>
    private static System.String FormatValue(System.Object value, System.String format, System.Boolean invariant)
    {
        System.String result;
        System.TypeCode typeCode;

        if (value == null) {
            return null;
        }

        typeCode = System.Type.GetTypeCode(value.GetType());

        if (typeCode == System.TypeCode.Boolean) {
            if ((System.Boolean)value) {
                return RecordTableEnumerator.b("u4nv", 9);
            }

            return RecordTableEnumerator.b("`f", 9);
        }

        if (typeCode == System.TypeCode.String) {
            return (System.String)value;
        }

        // Any exception thrown while formatting falls back to value.ToString(). For example, a
        // DateTime with a null format throws at the Replace call and ends up in ToString.
        try {
            switch (typeCode) {
            case System.TypeCode.Int32:
                result = FormatNumber(format, (System.Int32)value);
                break;
            case System.TypeCode.Double:
                result = FormatNumber(format, (System.Double)value);
                break;
            case System.TypeCode.DateTime:
                // A marker string is stripped from the whole format before it is split into
                // sections.
                format = format.Replace(RecordTableEnumerator.b("nb", 9), null);
                result = FormatDate(format, (System.DateTime)value, invariant);
                break;
            default:
                result = value.ToString();
                break;
            }
        } catch (Exception) {
            result = value.ToString();
        }

        return result;
    }

    /// <summary>
    /// Rewrites a time format code into a .NET custom format. A run of 'm' becomes minutes ('m')
    /// when the character just before or just after the run is h, s, ':' or '.', and months ('M')
    /// otherwise. For example, "h:mm" becomes "H:mm", while a lone "mm" becomes "MM".
    /// </summary>
    private static System.String ConvertTimeFormat(System.String format)
    {
        System.Int32 len, pos, end;
        System.Text.StringBuilder sb;
        System.Char ch;

        len = format.Length;
        sb = new System.Text.StringBuilder(len);
        pos = 0;

        while (pos < len) {
            ch = format[pos];

            if (ch == 'm') {
                end = pos + 1;

                // Only lowercase 'm' extends the run, so the whole run keeps one case and its
                // length is kept.
                while (end < len && format[end] == 'm') {
                    end++;
                }

                if ((pos > 0 && IsTimeChar(format[pos - 1])) || (end < len && IsTimeChar(format[end]))) {
                    sb.Append('m', end - pos);
                } else {
                    sb.Append('M', end - pos);
                }

                pos = end;
                continue;
            }

            // An underscore reserves the width of the next character, so that character is
            // skipped; a trailing underscore has nothing to skip and is simply dropped.
            if (ch == '_') {
                if (pos != len - 1) {
                    pos++;
                }
            } else if (ch == '*') {
                // fill characters are dropped
            } else if (ch != 'h') {
                sb.Append(ch);
            } else if ((pos == 0 || format[pos - 1] != 'h') && pos < len - 1 && (format[pos + 1] == ':' || format[pos + 1] == '.')) {
                sb.Append('H');
            }

            pos++;
        }

        // A result equal to the marker string from RecordTableEnumerator.b is replaced by the
        // empty string.
        if (sb.ToString().Equals(RecordTableEnumerator.b("", 16))) {
            return "";
        }

        return sb.ToString();
    }

    /// <summary>
    /// Characters that mark a neighbouring 'm' run as minutes rather than months; used by
    /// ConvertTimeFormat and ConvertDateFormat.
    /// </summary>
    private static System.Boolean IsTimeChar(System.Char ch)
    {
        if (ch == 'h' || ch == 's' || ch == ':') {
            return true;
        }

        return ch == '.';
    }

    /// <summary>
    /// Only the first ';'-separated section is ever used for a date. A format without ';' is passed
    /// on whole.
    /// </summary>
    private static System.String FormatDate(System.String format, System.DateTime date, System.Boolean invariant)
    {
        System.String[] sections = format.Split(';');

        if (sections.Length == 1) {
            return FormatDateSection(format, date, invariant);
        }

        return FormatDateSection(sections[0], date, invariant);
    }

    /// <summary>
    /// A null or empty section gives the default DateTime text, in the invariant culture when
    /// invariant is true. Otherwise the section is converted with ConvertTimeFormat, and a marked
    /// span, if present, is removed before the date is formatted.
    /// </summary>
    private static System.String FormatDateSection(System.String format, System.DateTime date, System.Boolean invariant)
    {
        System.Int32 start, end;
        System.String result;

        if (format == null || format == "") {
            if (invariant) {
                // Only this path and the invariant branches below pass
                // DateTimeFormatInfo.InvariantInfo; the others use the current culture.
                return date.ToString(DateTimeFormatInfo.InvariantInfo);
            }

            return date.ToString();
        }

        format = ConvertTimeFormat(format);
        start = format.IndexOf(RecordTableEnumerator.b("", 19));

        if (start == -1) {
            if (!invariant) {
                return date.ToString(format);
            }

            return date.ToString(format, DateTimeFormatInfo.InvariantInfo);
        }

        end = format.IndexOf(RecordTableEnumerator.b("", 19));

        // If the closing marker is missing, the format is abandoned and the default DateTime text
        // is returned.
        if (end == -1) {
            return date.ToString();
        }

        // Removes the text from start through end, both included, so neither marker survives into
        // the .NET format.
        format = format.Remove(start, end - start + 1);

        if (invariant) {
            return date.ToString(format, DateTimeFormatInfo.InvariantInfo);
        }

        result = date.ToString(format);

        // When only the marker text is left as the format, just the first character of the
        // formatted result is kept.
        if (format == RecordTableEnumerator.b("", 19)) {
            result = result.Substring(0, 1);
        }

        return result;
    }

    /// <summary>
    /// NumberFormatSelector.FormatNumberSection takes the value by ref, so it may change the number
    /// before it is formatted, and it returns the section to use. A null or empty section gives
    /// plain ToString.
    /// </summary>
    private static System.String FormatNumber(System.String format, System.Double value)
    {
        System.String section;

        section = NumberFormatSelector.FormatNumberSection(ref value, format);

        if (section == null) {
            return value.ToString();
        }

        if (section == "") {
            return value.ToString();
        }

        if (section == RecordTableEnumerator.b("2", 12)) {
            return ShapeGeometry2.FormatScientific(value);
        }

        // For a section starting with this prefix, every copy of the prefix is removed and the
        // text from index 7 of what is left is appended to the plain number.
        if (section.StartsWith(RecordTableEnumerator.b("8<9", 12))) {
            section = section.Replace(RecordTableEnumerator.b("8<9", 12), null);
            return value.ToString() + section.Substring(7);
        }

        // Number sections here are always treated with the 1900 date base (is1904 false).
        return FormatConditional(section, value, false);
    }

    /// <summary>
    /// Handles a bracketed block inside a number format whose second character is '$'. When the
    /// block starts the format, its text becomes a prefix. Otherwise its text becomes a suffix, or
    /// it is dropped when the character after the opening marker is not '$'.
    /// </summary>
    private static System.String FormatWithCurrency(System.String format, System.Double value)
    {
        System.Int32 start, end, pos, i;
        System.String prefix, text, part;
        GroupCollection groups;

        if (format == null) {
            return value.ToString();
        }

        if (format == "") {
            return value.ToString();
        }

        if (format == RecordTableEnumerator.b("", 15)) {
            return value.ToString();
        }

        // With no bracket, the format only goes through the time-code rewrite, and for zero a
        // marker is also removed before .NET formats the number.
        start = format.IndexOf(RecordTableEnumerator.b("", 15));

        if (start == -1) {
            format = ConvertTimeFormat(format);

            if (value == 0d) {
                format = format.Replace(RecordTableEnumerator.b("", 15), null);
            }

            return value.ToString(format);
        }

        end = format.IndexOf(RecordTableEnumerator.b("", 15));

        if (end == -1) {
            return value.ToString();
        }

        if (format[start + 1] != '$') {
            format = format.Remove(start, end - start + 1);
            return value.ToString(format);
        }

        if (start == 0) {
            // Takes the text after the two opening characters (the marker and '$') up to the end
            // marker. Anything from the first inner marker onward is cut off.
            prefix = format.Substring(2, end - 2);
            pos = prefix.IndexOf(RecordTableEnumerator.b("", 15));

            if (pos != -1) {
                prefix = prefix.Substring(0, pos);
            }

            return prefix + value.ToString(format.Substring(end + 1));
        }

        if (format[0] != '(' || format[format.Length - 1] != ')') {
            // The number is formatted with the text before the block, and the block's text after
            // '$' is appended as a suffix.
            return value.ToString(format.Substring(0, start)) + format.Substring(start + 2, end - start - 2);
        }

        // For a format wrapped in parentheses, the regular expression splits it into groups that
        // are handled one by one. If the match has only group 0, the inner text is formatted and
        // wrapped in marker strings.
        groups = new Regex(RecordTableEnumerator.b("", 15), RegexOptions.IgnoreCase).Match(format).Groups;

        if (groups.Count == 1) {
            return RecordTableEnumerator.b("9", 15) + value.ToString(format.Substring(1, format.Length - 2)) + RecordTableEnumerator.b("9", 15);
        }

        text = "";

        for (i = 1; i < groups.Count; i++) {
            part = groups[i].Value;

            // Groups that hold a marker contribute either the marker (when they are three
            // characters long or their third character is '-') or their third character. Groups
            // made only of marker text are copied, and any other group is used as a .NET format
            // for the value.
            if (part.IndexOf(RecordTableEnumerator.b("", 15)) != -1) {
                if (part.Length == 3 || part[2] == '-') {
                    text += RecordTableEnumerator.b("", 15);
                } else {
                    text += part[2];
                }
            } else if (part.Replace(RecordTableEnumerator.b("", 15), null) == "") {
                text += part;
            } else {
                text += value.ToString(part);
            }
        }

        return text;
    }

    /// <summary>
    /// Picks one ';'-separated sub-section. A leading condition such as "[&gt;=100]" selects the
    /// first or second section by comparison. Otherwise the sign decides: positive takes the first
    /// section, negative takes the second, and zero takes the third if there is one.
    /// </summary>
    private static System.String FormatConditional(System.String format, System.Double value, System.Boolean is1904)
    {
        System.String[] sections;
        System.String op, operand, result;
        System.Int32 close;
        System.Double limit;

        sections = format.Split(';');

        if (sections.Length == 1) {
            return FormatSection(format, value, is1904);
        }

        // Only the character after '[' and, for '<' and '>', the one after it decide the operator.
        // Any other bracket start leaves op null and falls through to the sign rule.
        if (format.Length > 2 && format[0] == '[') {
            op = null;

            switch (format[1]) {
            case '<':
                switch (format[2]) {
                case '=':
                    op = "<=";
                    break;
                case '>':
                    op = "<>";
                    break;
                default:
                    op = "<";
                    break;
                }
                break;
            case '=':
                op = "=";
                break;
            case '>':
                if (format[2] != '=') {
                    op = ">";
                } else {
                    op = ">=";
                }
                break;
            }

            if (op != null) {
                close = format.IndexOf(']');
                // The operand lies between the operator and ']'. For "[>=100]0.0;0", op.Length + 1
                // is 3 and close is 6, so the operand is Substring(3, 3), which is "100".
                operand = format.Substring(op.Length + 1, close - (op.Length + 1));

                if (IsNumber(operand)) {
                    try {
                        limit = System.Double.Parse(operand);

                        // The chosen section still starts with its condition bracket when it is
                        // passed on. On this path a negative value keeps its sign.
                        if (CompareValues(value, limit, op)) {
                            result = FormatSection(sections[0], value, is1904);
                        } else {
                            result = FormatSection(sections[1], value, is1904);
                        }

                        return result;
                    } catch {
                    }
                }
            }
        }

        if (value > 0d) {
            return FormatSection(sections[0], value, is1904);
        }

        if (value < 0d) {
            // Negative values are passed as their absolute value, so any minus sign must come from
            // the section text itself.
            return FormatSection(sections[1], System.Math.Abs(value), is1904);
        }

        if (sections.Length >= 3) {
            return FormatSection(sections[2], value, is1904);
        }

        // With only two sections, zero uses the first (positive) section.
        return FormatSection(sections[0], value, is1904);
    }

    /// <summary>
    /// Formats one section. Formats that match the first regular expression go straight to .NET.
    /// Otherwise date-looking formats are applied to the serial date, and other formats have their
    /// quoted literals spliced in, bracketed currency blocks turned into prefixes or suffixes, and
    /// thousands scaling applied before .NET formatting.
    /// </summary>
    private static System.String FormatSection(System.String format, System.Double value, System.Boolean is1904)
    {
        Match match;
        System.String originalFormat, prefix, text, part;
        System.Int32 start, end, pos, literalStart, matchEnd, divisor, month, tailLength, i;
        System.Text.StringBuilder sb;
        GroupCollection groups;

        if (format == null) {
            return "";
        }

        if (format == "") {
            return "";
        }

        match = Regex.Match(format, RecordTableEnumerator.b("\x0024bgPNP", 10));

        if (match.Success) {
            if (!match.Groups[RecordTableEnumerator.b("", 10)].Success) {
                return value.ToString(format);
            }

            return value.ToString(RecordTableEnumerator.b("", 10));
        }

        // The unmodified text is kept because the month-name check further down looks at how the
        // original section begins.
        originalFormat = format;
        format = format.Replace(RecordTableEnumerator.b("1", 10), null);
        // Date letters are normalised first, so the date test and the .NET format below both see
        // the converted codes.
        format = ConvertDateFormat(format, FormatToken.Date);
        start = format.IndexOf(RecordTableEnumerator.b("1", 10));

        if (start == -1) {
            if (value == 0d) {
                format = format.Replace(RecordTableEnumerator.b("bg", 10), null);
            }

            // Quoted literals are removed before the date test so that letters inside quotes
            // cannot make a number format look like a date.
            if (Regex.IsMatch(RemoveQuotedText(format), DatePattern, RegexOptions.IgnoreCase)) {
                return FromSerialDate(value, is1904).ToString(format);
            }

            if (format.ToUpper() == RecordTableEnumerator.b("", 10)) {
                return value.ToString();
            }

            if (format == RecordTableEnumerator.b("", 10)) {
                return value.ToString();
            }

            if (format.IndexOf(RecordTableEnumerator.b("", 10)) != -1) {
                return value.ToString(format);
            }

            start = format.IndexOf(RecordTableEnumerator.b("", 10));

            if (start == -1) {
                return FormatPlainNumber(format, value);
            }

            // Quoted literal text is copied, the parts between are formatted
            sb = new System.Text.StringBuilder();
            literalStart = 0;
            pos = 0;

            while (pos < format.Length) {
                if (format[pos] == '"') {
                    if (literalStart < pos) {
                        sb.Append(FormatPlainNumber(format.Substring(literalStart, pos - literalStart), value));
                    }

                    pos++;

                    while (pos < format.Length && format[pos] != '"') {
                        sb.Append(format[pos]);
                        pos++;
                    }

                    if (pos < format.Length) {
                        literalStart = pos + 1;
                    }
                }

                pos++;
            }

            // Only the trailing piece handles the sign itself: it formats the absolute value and
            // puts a single '-' at the very front of the whole result.
            if (literalStart < format.Length) {
                if (value < 0d) {
                    sb.Insert(0, '-');
                    sb.Append(FormatPlainNumber(format.Substring(literalStart), -value));
                } else {
                    sb.Append(FormatPlainNumber(format.Substring(literalStart), value));
                }
            }

            return sb.ToString();
        }

        end = format.IndexOf(RecordTableEnumerator.b("", 10));

        if (end == -1) {
            return value.ToString();
        }

        if (format[start + 1] == '$') {
            if (start == 0) {
                // Text after "[$" up to the end marker becomes the prefix. Anything from an inner
                // marker onward is dropped.
                prefix = format.Substring(2, end - 2);
                pos = prefix.IndexOf(RecordTableEnumerator.b("", 10));

                if (pos != -1) {
                    prefix = prefix.Substring(0, pos);
                }

                format = format.Substring(end + 1);

                if (format.ToLower() == RecordTableEnumerator.b("", 10)) {
                    return value.ToString();
                }

                format = ConvertDateFormat(format, FormatToken.General);
                format = format.Replace(RecordTableEnumerator.b("", 10), "");
                // GetScaleDivisor returns 1000 for each comma that ends the number part, so
                // "#,##0," with 12500 formats 12.5.
                divisor = GetScaleDivisor(format, ',');

                if (divisor > 1) {
                    value /= divisor;
                }

                return prefix + value.ToString(format);
            }

            if (format[0] == '(' && format[format.Length - 1] == ')') {
                groups = new Regex(RecordTableEnumerator.b("", 10), RegexOptions.IgnoreCase).Match(format).Groups;

                if (groups.Count == 1) {
                    return RecordTableEnumerator.b("", 10) + value.ToString(format.Substring(1, format.Length - 2)) + RecordTableEnumerator.b("", 10);
                }

                text = "";

                for (i = 1; i < groups.Count; i++) {
                    part = groups[i].Value;

                    // In the first group, a '$' block contributes only its third character, and
                    // only when its fourth character is '-'.
                    if (i == 1 && part[1] == '$') {
                        if (part.Length > 3 && part[3] == '-') {
                            text += part[2];
                        }

                        continue;
                    }

                    if (part.Replace(RecordTableEnumerator.b("", 10), null) == "") {
                        text += part;
                    } else {
                        text += value.ToString(part);
                    }
                }

                return RecordTableEnumerator.b("", 10) + text + RecordTableEnumerator.b("", 10);
            }

            sb = new System.Text.StringBuilder();
            pos = 0;

            // Each currency block is replaced by its characters after the two opening characters,
            // up to the first '-'. The format text around the blocks is copied.
            foreach (Match currency in Regex.Matches(format, RecordTableEnumerator.b("", 10), RegexOptions.IgnoreCase)) {
                if (!currency.Success) {
                    continue;
                }

                start = currency.Index;
                matchEnd = currency.Length + start;
                sb.Append(format.Substring(pos, start));

                for (i = start + 2; i < matchEnd; i++) {
                    if (format[i] == '-') {
                        break;
                    }

                    sb.Append(format[i]);
                }

                pos = matchEnd;
            }

            if (pos != 0) {
                // A '*' fill marker right after the last block is skipped, and a trailing
                // two-character marker is cut from the tail.
                if (pos < format.Length - 1 && format[pos] == '*') {
                    pos++;
                }

                tailLength = format.Length - pos;

                if (format.EndsWith(RecordTableEnumerator.b("", 10))) {
                    tailLength -= 2;
                }

                sb.Append(format.Substring(pos, tailLength));
            }

            // If nothing was collected, the number is formatted with the text before the block and
            // the block's text after '$' is appended.
            if (sb.Length == 0) {
                return value.ToString(format.Substring(0, start)) + format.Substring(start + 2, end - start - 2);
            }

            return value.ToString(sb.ToString());
        }

        // A bracket not followed by '$' is removed, and the rest is searched once more for a '$'
        // block.
        format = format.Remove(start, end - start + 1).Trim();
        start = format.IndexOf(RecordTableEnumerator.b("", 10));
        end = format.IndexOf(RecordTableEnumerator.b("", 10));

        if (start != -1 && format[start + 1] == '$') {
            if (start == 0) {
                prefix = format.Substring(2, end - 2);
                pos = prefix.IndexOf(RecordTableEnumerator.b("", 10));

                if (pos != -1) {
                    prefix = prefix.Substring(0, pos);
                }

                format = format.Substring(end + 1);

                if (format[0] == '*') {
                    format = format.Substring(1).Trim();
                }

                if (format.EndsWith(RecordTableEnumerator.b("", 10))) {
                    format = format.Substring(0, format.Length - 1);
                }

                // This comparison treats the remaining format as a month code: the month of the
                // serial date is returned as a name when the original section starts with the
                // marker, and as a number otherwise.
                if (string.Compare(RecordTableEnumerator.b("", 10), format, true) == 0) {
                    month = FromSerialDate(value, is1904).Month;

                    if (originalFormat.StartsWith(RecordTableEnumerator.b("", 10))) {
                        // Maps months 1 to 12 to fixed strings from RecordTableEnumerator.b. Since
                        // DateTime.Month is always in that range, one of these returns whenever
                        // this switch is reached.
                        switch (month) {
                        case 1:
                            return RecordTableEnumerator.b("", 10);
                        case 2:
                            return RecordTableEnumerator.b("", 10);
                        case 3:
                            return RecordTableEnumerator.b("", 10);
                        case 4:
                            return RecordTableEnumerator.b("", 10);
                        case 5:
                            return RecordTableEnumerator.b("", 10);
                        case 6:
                            return RecordTableEnumerator.b("", 10);
                        case 7:
                            return RecordTableEnumerator.b("", 10);
                        case 8:
                            return RecordTableEnumerator.b("", 10);
                        case 9:
                            return RecordTableEnumerator.b("", 10);
                        case 10:
                            return RecordTableEnumerator.b("", 10);
                        case 11:
                            return RecordTableEnumerator.b("", 10);
                        case 12:
                            return RecordTableEnumerator.b("", 10);
                        }
                    }

                    return month.ToString();
                }

                text = value.ToString(format);

                if (text.EndsWith(RecordTableEnumerator.b("", 10))) {
                    text = text.Substring(0, text.Length - 2);
                }

                return prefix + text;
            }

            if (format[0] == '(' && format[format.Length - 1] == ')') {
                groups = new Regex(RecordTableEnumerator.b("", 10), RegexOptions.IgnoreCase).Match(format).Groups;

                if (groups.Count == 1) {
                    return RecordTableEnumerator.b("", 10) + value.ToString(format.Substring(1, format.Length - 2)) + RecordTableEnumerator.b("", 10);
                }

                text = "";

                for (i = 1; i < groups.Count; i++) {
                    part = groups[i].Value;

                    if (part.IndexOf(RecordTableEnumerator.b("", 10)) != -1) {
                        if (part.Length == 3 || part[2] == '-') {
                            text += RecordTableEnumerator.b("", 10);
                        } else {
                            text += part[2];
                        }
                    } else if (part.Replace(RecordTableEnumerator.b("", 10), null) == "") {
                        text += part;
                    } else {
                        text += value.ToString(part);
                    }
                }

                return RecordTableEnumerator.b("", 10) + text + RecordTableEnumerator.b("", 10);
            }

            return value.ToString(format.Substring(0, start)) + format.Substring(start + 2, end - start - 2);
        }

        // Plain number sections end here: trailing thousands commas divide the value, then .NET
        // formats it.
        divisor = GetScaleDivisor(format, ',');

        if (divisor > 1) {
            value /= divisor;
        }

        return value.ToString(format);
    }

    /// <summary>
    /// Removes each double-quoted span along with both quote characters. An unclosed quote removes
    /// everything after it, so `0"d"` becomes "0".
    /// </summary>
    private static System.String RemoveQuotedText(System.String format)
    {
        System.Int32 len, pos;
        System.Text.StringBuilder sb;

        len = format.Length;
        sb = new System.Text.StringBuilder(len);
        pos = 0;

        while (pos < len) {
            if (format[pos] == '"') {
                pos++;

                while (pos < len && format[pos] != '"') {
                    pos++;
                }
            } else {
                sb.Append(format[pos]);
            }

            pos++;
        }

        return sb.ToString();
    }

    /// <summary>
    /// Scans the format from the right, skipping quoted text. If a digit placeholder (# or 0) comes
    /// first, it returns 1. Each separator directly left of a placeholder multiplies the divisor by
    /// 1000. For "#,##0,," the two trailing commas give 1000000.
    /// </summary>
    private static System.Int32 GetScaleDivisor(System.String format, System.Char separator)
    {
        System.Int32 len, divisor, pos;
        System.Char ch;

        len = format.Length;
        divisor = 1;
        pos = len - 1;

        while (pos >= 0) {
            ch = format[pos];

            if (ch == '"') {
                pos--;

                while (pos >= 0 && format[pos] != '"') {
                    pos--;
                }
            } else if (ch == '#' || ch == '0') {
                // A placeholder reached before any separator means nothing follows the number
                // part, so there is no scaling.
                return 1;
            } else if (ch == separator) {
                divisor = 1000;
                pos--;

                while (pos >= 0) {
                    ch = format[pos];

                    if (ch == '#' || ch == '0') {
                        return divisor;
                    }

                    // Separators not preceded by a placeholder do not scale. The divisor resets to
                    // 1 and the outer loop picks up again at that character.
                    if (ch != separator) {
                        pos++;
                        divisor = 1;
                        break;
                    }

                    divisor *= 1000;
                    pos--;
                }
            }

            pos--;
        }

        return divisor;
    }

    /// <summary>
    /// Rewrites a date format code into a .NET custom format. Letters are normalised (D to d, Y to
    /// y), 'm' runs become months or minutes, quoted text is kept, and apostrophe runs become
    /// quoted text. The Korean and Japanese tokens remap era letters to day and year codes, and
    /// AM/PM turns the hours already written into 12-hour 'h'.
    /// </summary>
    private static System.String ConvertDateFormat(System.String format, FormatToken token)
    {
        System.Text.StringBuilder sb;
        System.String result;
        System.Int32 len, pos, end, count, i;
        System.Char ch, next;

        len = format.Length;
        sb = new System.Text.StringBuilder(len);
        pos = 0;

        while (pos < len) {
            ch = format[pos];

            switch (ch) {
            case 'M':
            case 'm':
                end = pos + 1;

                while (end < len && format[end] == 'm') {
                    end++;
                }

                if ((pos > 0 && IsTimeChar(format[pos - 1])) || (end < len && IsTimeChar(format[end]))) {
                    sb.Append('m', end - pos);
                } else {
                    sb.Append('M', end - pos);
                }

                pos = end;
                continue;

            // Double-quoted text is copied with both quotes. If the closing quote is missing,
            // everything up to the end is copied.
            case '"':
                sb.Append(format[pos]);
                pos++;

                while (pos < len) {
                    sb.Append(format[pos]);

                    if (format[pos] == '"') {
                        break;
                    }

                    pos++;
                }

                break;

            // A run of apostrophes, with backslash-escaped characters, is emitted inside a marker
            // and a closing '"'. Stepping back one position before the break makes the character
            // that ended the run get processed normally.
            case '\'':
                sb.Append(RecordTableEnumerator.b("", 17));
                pos++;

                while (true) {
                    if (pos >= len) {
                        sb.Append('"');
                        break;
                    }

                    if (format[pos] == '\'') {
                        sb.Append('\'');
                    } else if (format[pos] == '\\') {
                        sb.Append(format[pos + 1]);
                        pos++;
                    } else {
                        sb.Append('"');
                        pos--;
                        break;
                    }

                    pos++;
                }

                break;

            case '*':
                break;

            case 'D':
            case 'd':
                sb.Append('d');
                break;

            case 'Y':
            case 'y':
                sb.Append('y');
                break;

            case 'T':
                if (token != FormatToken.Korean) {
                    sb.Append('T');
                } else {
                    sb.Append('d');
                }
                break;

            case 'J':
                if (token != FormatToken.Korean) {
                    sb.Append('J');
                } else {
                    sb.Append('y');
                }
                break;

            case 'G':
            case 'g':
                if (token != FormatToken.Japanese) {
                    sb.Append(format[pos]);
                } else {
                    sb.Append('d');
                }
                break;

            case 'H':
            case 'h':
                // 'H' is written for the first 'h' of a run or when ':' follows. For example,
                // "hh:mm" becomes "HH:mm", but in "hhh" only the first 'h' is kept.
                if (pos == 0 || format[pos - 1] != 'h' || (pos < len - 1 && format[pos + 1] == ':')) {
                    sb.Append('H');
                }
                break;

            case '_':
                if (pos != len - 1) {
                    pos++;
                }
                break;

            // The backslash itself is kept unless it is last or escapes a space, apostrophe, '-'
            // or '/'. The escaped character is handled on the next pass either way.
            case '\\':
                if (pos + 1 < len) {
                    next = format[pos + 1];

                    if (next != ' ' && next != '\'' && next != '-' && next != '/') {
                        sb.Append(format[pos]);
                    }
                }
                break;

            case 'A':
            case 'a':
                if (format.Length - pos >= 3) {
                    count = 1;

                    // Counts every lowercase 'a' after pos, adjacent or not, plus the current one.
                    // At three or more, one of two marker strings is written and that many
                    // characters are skipped.
                    for (i = pos + 1; i < format.Length; i++) {
                        if (format[i] == 'a') {
                            count++;
                        }
                    }

                    if (count >= 3) {
                        if (count != 3) {
                            sb.Append(RecordTableEnumerator.b("", 17));
                        } else {
                            sb.Append(RecordTableEnumerator.b("", 17));
                        }

                        pos += count - 1;
                        break;
                    }
                }

                // For "AM/PM", earlier 'H' codes are switched to 'h', because .NET uses 'h' for
                // the 12-hour clock. 'H' codes written after this point are not changed.
                if (format.Length > pos + 4 && format[pos + 1] == 'M' && format[pos + 2] == '/' && format[pos + 3] == 'P' && format[pos + 4] == 'M') {
                    if (token != FormatToken.Korean) {
                        sb.Append(RecordTableEnumerator.b("", 17));
                        sb.Replace('H', 'h');
                    } else if (!format.StartsWith(RecordTableEnumerator.b("", 17))) {
                        sb.Append(RecordTableEnumerator.b("", 17));
                        sb.Replace('H', 'h');
                    }

                    pos += 4;
                    break;
                }

                if (token != FormatToken.Japanese) {
                    sb.Append(format[pos]);
                } else {
                    sb.Append('y');
                }
                break;

            default:
                sb.Append(format[pos]);
                break;
            }

            pos++;
        }

        result = sb.ToString();

        // For the Korean token, a result starting with the marker has one marker sequence replaced
        // by a shorter one.
        if (token == FormatToken.Korean && result.StartsWith(RecordTableEnumerator.b("", 17))) {
            result = result.Replace(RecordTableEnumerator.b("23465", 17), RecordTableEnumerator.b("23", 17));
        }

        return result;
    }

    /// <summary>
    /// Accepts numeric text: digits, at most one decimal point ('.' or the culture separator), a
    /// sign only at index 0, and one 'E' followed by a sign and at least one more character. Group
    /// separators may only appear before the decimal point, at least four positions apart, and with
    /// three or more characters after them.
    /// </summary>
    private static System.Boolean IsNumber(System.String text)
    {
        System.Int32 decimalCount, exponentCount, lastGroupPos, i;
        System.Boolean hasDigit;
        System.Char decSeparator, ch;

        if (text == null) {
            return false;
        }

        if (text == "") {
            return false;
        }

        text = text.Trim();

        if (text.Length == 0) {
            return false;
        }

        decimalCount = 0;
        exponentCount = 0;
        hasDigit = false;
        decSeparator = CultureHelper3.GetCurrentCulture().NumberFormat.NumberDecimalSeparator[0];
        lastGroupPos = -1;

        for (i = 0; i < text.Length; i++) {
            ch = text[i];

            if (ch >= '0' && ch <= '9') {
                hasDigit = true;
                continue;
            }

            // '.' always counts as a decimal point, so in cultures that group with '.' it never
            // reaches the group separator test.
            if (ch == decSeparator || ch == '.') {
                decimalCount++;

                if (decimalCount > 1 || text.Length == 1) {
                    return false;
                }

                continue;
            }

            if (ch == '+' || ch == '-') {
                if (i != 0 || text.Length == 1) {
                    return false;
                }

                continue;
            }

            // Only uppercase 'E' is taken as an exponent. The index skips the sign that follows
            // it.
            if (ch == 'E') {
                if (text.Length == 1 || i == 0 || i > text.Length - 3) {
                    return false;
                }

                if (text[i + 1] != '+' && text[i + 1] != '-') {
                    return false;
                }

                exponentCount++;

                if (exponentCount > 1) {
                    return false;
                }

                i++;
                continue;
            }

            if (decimalCount != 0) {
                return false;
            }

            if (ch != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0]) {
                return false;
            }

            if (lastGroupPos != -1 && i - lastGroupPos <= 3) {
                return false;
            }

            lastGroupPos = i;

            // A group separator needs at least three characters after it. "12,34" fails because i
            // + 3 is 5, the text length.
            if (i + 3 >= text.Length) {
                return false;
            }
        }

        return hasDigit;
    }

    /// <summary>
    /// Equality-style operators accept differences up to 1e-16. The strict '&lt;' and '&gt;' first
    /// exclude values that IsNearlyEqual treats as the same. An unknown operator gives false.
    /// </summary>
    private static System.Boolean CompareValues(System.Double value, System.Double limit, System.String op)
    {
        switch (op) {
        case "=":
            return IsNearlyEqual(value, limit) || System.Math.Abs(value - limit) <= 1e-16;
        case "<":
            return !IsNearlyEqual(value, limit) && value < limit;
        case ">":
            return !IsNearlyEqual(value, limit) && value > limit;
        case "<=":
            return value < limit || System.Math.Abs(value - limit) <= 1e-16;
        case ">=":
            return value > limit || System.Math.Abs(value - limit) <= 1e-16;
        case "<>":
            return !(System.Math.Abs(value - limit) <= double.Epsilon);
        }

        return false;
    }

    /// <summary>
    /// Values closer than double.Epsilon are equal. Small differences are settled by converting
    /// both values to decimal, which keeps at most 15 significant digits, so 0.1 + 0.2 equals 0.3.
    /// The 2^96 bound keeps the value within decimal's range, since converting anything larger
    /// throws.
    /// </summary>
    private static System.Boolean IsNearlyEqual(System.Double first, System.Double second)
    {
        System.Double combined;

        combined = System.Math.Abs(first - second);

        if (combined < double.Epsilon) {
            return true;
        }

        if (System.Math.Abs(first) < System.Math.Pow(2, 96) && combined < 0.0001d) {
            return (decimal)first == (decimal)second;
        }

        return first == second;
    }

    private static DateTime FromSerialDate(System.Double serial, System.Boolean is1904)
    {
        // Serials beyond the last day DateTime can hold give MaxValue instead of letting
        // FromOADate throw.
        if (serial > 2958465.99) {
            return System.DateTime.MaxValue;
        }

        if (is1904) {
            // The 1904 base is moved onto the 1900 scale by 1462 days, so serial 0 becomes OLE
            // value 1462, the first day of the 1904 base.
            serial += 1462d;
        }

        // Below 60, serial numbers run one day behind OLE dates, so 1 becomes OLE value 2, the
        // first day of the base year. Serials 59 and 60 both map to OLE value 60.
        if (serial < 60.0) {
            serial += 1.0;
        }

        return System.DateTime.FromOADate(serial);
    }

    /// <summary>
    /// Applies trailing-comma scaling, then sends fractions to FormatFraction and passes quoted or
    /// exponent formats straight to .NET. Otherwise it splits the format into prefix, number part
    /// and suffix with a regular expression and formats only the middle part.
    /// </summary>
    private static System.String FormatPlainNumber(System.String format, System.Double value)
    {
        System.Int32 count, end, pos;
        System.Char ch;
        Match match;

        if (format.EndsWith(RecordTableEnumerator.b("", 15)) || format.EndsWith(RecordTableEnumerator.b("", 15))) {
            // Trailing commas scale by thousands
            count = 0;
            // A closing parenthesis is stepped over so commas in front of it still count. For
            // "0.0,," with 2500000, two commas are found, the value becomes 2.5 and the format
            // becomes "0.0".
            end = format.Length - 1;

            if (format[end] == ')') {
                end--;
            }

            pos = end;

            while (pos >= 0 && format[pos] == ',') {
                count++;
                pos--;
            }

            value /= System.Math.Pow(1000d, (System.Double)count);
            format = format.Remove(end - count + 1, count);
        } else {
            // Counts commas among the trailing characters after the last digit, '#' or '.'. For
            // "0,k", one comma is found, the value is divided by 1000 and the format becomes "0k".
            count = 0;
            pos = format.Length - 1;

            while (pos >= 0) {
                ch = format[pos];

                if (char.IsDigit(ch) || ch == '#' || ch == '.') {
                    break;
                }

                if (ch == ',') {
                    count++;
                }

                pos--;
            }

            if (count > 0) {
                value /= System.Math.Pow(1000d, (System.Double)count);

                if (pos >= 0) {
                    format = format.Remove(pos + 1, count);
                } else {
                    // With no placeholder at all, the first count characters are cut instead.
                    format = format.Substring(count);
                }
            }
        }

        if (format.IndexOf(RecordTableEnumerator.b("", 15)) != -1 || format.IndexOf(RecordTableEnumerator.b("", 15)) != -1) {
            return FormatFraction(format, value);
        }

        if (format.IndexOf('"') != -1) {
            return value.ToString(format);
        }

        if (format.IndexOf('E') != -1 || format.IndexOf('e') != -1) {
            return value.ToString(format);
        }

        if (format.StartsWith(RecordTableEnumerator.b("", 15))) {
            format = format.Replace(RecordTableEnumerator.b("", 15), null);
        }

        match = new Regex(RecordTableEnumerator.b("", 15)).Match(format);

        if (match.Success) {
            return match.Groups[1].Value + value.ToString(match.Groups[2].Value.Replace(RecordTableEnumerator.b("8<9", 15), null)) + match.Groups[3].Value;
        }

        return value.ToString(format);
    }

    /// <summary>
    /// Splits an optional integer format at the first space and writes the fractional remainder as
    /// numerator and denominator. The denominator is either fixed by the format or the best one
    /// found by search. Math.Floor rounds toward negative infinity, so -1.25 has integer part -2
    /// and fraction 0.75.
    /// </summary>
    private static System.String FormatFraction(System.String format, System.Double value)
    {
        System.Int32 spacePos, numerator, denominator, maxDenominator, candidate;
        System.Text.StringBuilder sb;
        System.Double integerPart, fractionPart, bestError, error;
        System.String integerFormat;
        System.String[] parts;

        spacePos = format.IndexOf(' ');
        integerFormat = null;
        integerPart = System.Math.Floor(value);
        fractionPart = value - integerPart;

        if (spacePos != -1) {
            integerFormat = format.Substring(0, spacePos);
            format = format.Substring(spacePos + 1);
        }

        sb = new System.Text.StringBuilder();

        // Whole numbers skip the fraction entirely and use the integer format, or a marker format
        // when there is none.
        if (integerPart == value) {
            if (integerFormat == null) {
                return value.ToString(RecordTableEnumerator.b("", 3));
            }

            return value.ToString(integerFormat);
        }

        if (integerFormat != null) {
            sb.Append(integerPart.ToString(integerFormat));
            sb.Append(' ');
            // The whole part is subtracted only when an integer section exists. Without one, value
            // keeps its whole part, so 1.25 searched with "?/?" gives numerator 5 over denominator
            // 4.
            value -= integerPart;
        }

        parts = format.Split('/');

        if (parts.Length == 1) {
            // Without a '/', only the integer part and its space (or nothing) are returned.
            return sb.ToString();
        }

        numerator = 0;
        denominator = 2;

        if (parts[1].IndexOf('?') == -1) {
            // Fixed denominator
            denominator = System.Int32.Parse(parts[1]);
            // The numerator is rounded to the nearest whole number. For 2.3 with "# ?/8", it is
            // (int)(0.3 * 8 + 0.5) = 2.
            numerator = (System.Int32)(value * denominator + 0.5);

            // A fraction that rounds up to a whole unit returns the next integer instead. For 2.97
            // with "/8", the numerator is 8, so the result is 3.
            if (numerator == denominator) {
                return (integerPart + 1d).ToString(integerFormat);
            }

            if (numerator == 0) {
                return sb.ToString();
            }

            sb.Append(numerator);
            sb.Append(RecordTableEnumerator.b("4647:69", 3));
            sb.Append(parts[1]);
            return sb.ToString();
        }

        // The number of '?' characters bounds the search: "??" tries denominators 2 to 99, and "?"
        // tries 2 to 9.
        maxDenominator = (System.Int32)System.Math.Pow(10d, (System.Double)parts[1].Length);
        bestError = 1d;

        for (candidate = 2; candidate < maxDenominator; candidate++) {
            // The error is the distance of fractionPart times the candidate from the nearest
            // integer. Only a strictly smaller error replaces the best, so for 0.25 the candidates
            // 2, 3 and 4 give errors 0.5, 0.25 and 0, and 4 wins.
            error = fractionPart * candidate;
            error -= (System.Int32)error;

            if (!(error < 0.5)) {
                error = 1d - error;
            }

            if (error < bestError) {
                bestError = error;
                denominator = candidate;
            }
        }

        numerator = (System.Int32)(value * denominator + 0.5);

        // A fraction that rounds to zero returns a marker string, even when an integer part was
        // already written.
        if (numerator == 0) {
            return RecordTableEnumerator.b("", 3);
        }

        sb.Append(numerator);
        sb.Append(RecordTableEnumerator.b("047:69", 3));
        sb.Append(denominator);
        return sb.ToString();
    }
}
