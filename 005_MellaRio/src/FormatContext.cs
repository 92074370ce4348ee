/*
 * Parses one bracketed color specification from a character array and stores what it finds in this
 * object's mutable state. ParseColorSpec is the entry point. A spec starting with '$' copies its
 * text into an optional StringBuilder through AppendText and may read a hexadecimal code after a
 * '-'. Other specs are matched against English color words, a "Color" plus number form, or fixed
 * non-ASCII character sequences, and any match sets Highlight. Every path returns the index just
 * past the closing ']', or the end bound if there is none, so a caller can resume scanning from
 * there.
 */
using System.Text;
using System.Drawing;
using System.Globalization;

internal class FormatContext
{
    private string title = null;
    /// <summary>
    /// Used only for numbered "Color" specs, where ParseColorSpec calls source.oht() without a null
    /// check. It must therefore be assigned before such a spec is parsed.
    /// </summary>
    private FormatSettings source = null;
    /// <summary>
    /// Stays Color.Empty until a spec matches. ParseColorSpec only ever overwrites it, so a later
    /// spec that matches nothing leaves the previous color in place.
    /// </summary>
    private Color highlight = Color.Empty;
    /// <summary>
    /// Written only by a '$' spec that has hex digits after '-'. Only the low 16 bits of the parsed
    /// value are kept.
    /// </summary>
    private short code;

    internal string Title
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
        }
    }

    internal FormatSettings Source
    {
        get
        {
            return source;
        }
        set
        {
            source = value;
        }
    }

    internal Color Highlight
    {
        get
        {
            return highlight;
        }
        set
        {
            highlight = value;
        }
    }

    internal short Code
    {
        get
        {
            return code;
        }
        set
        {
            code = value;
        }
    }

    /// <summary>
    /// index points at the first character of the spec and end is an exclusive bound. The return
    /// value is the position after the consumed ']'. When output is null, text is parsed but not
    /// copied.
    /// </summary>
    internal int ParseColorSpec(char[] chars, int index, int end, StringBuilder output, bool escapeText)
    {
        char first = chars[index];
        // Worked example for "$abc-1F]". The first '-' appends "abc", moves start past the '-' and
        // switches to code mode. The ']' then parses "1F" as hex, so code becomes 31 and the index
        // after ']' is returned.
        if (first == '$')
        {
            index++;
            bool inText = true;
            int start = index;
            while (index < end)
            {
                char c = chars[index];
                if (c == '-')
                {
                    AppendText(output, chars, start, index, escapeText);
                    index++;
                    start = index;
                    inText = false;
                }
                else if (c == ']')
                {
                    // With no '-', all text between '$' and ']' is appended and code is left
                    // unchanged. In code mode, an empty digit run such as "$abc-]" also leaves
                    // code unchanged.
                    if (inText)
                    {
                        AppendText(output, chars, start, index, escapeText);
                    }
                    else if (start < index)
                    {
                        // Digits that are not valid hex, or that overflow int, are silently
                        // ignored, and code keeps its previous value.
                        try
                        {
                            int value = int.Parse(new string(chars, start, index - start), NumberStyles.HexNumber);
                            code = (short)(value & 0xffff);
                        }
                        catch
                        {
                        }
                    }
                    return index + 1;
                }
                else
                {
                    index++;
                }
            }
            // If no ']' is found, the method returns end. Text still pending in text mode is not
            // appended in that case.
            return index;
        }

        // Each English color word is compared case-insensitively after its first letter, and its
        // ']' must sit at a fixed offset. B and C accept either case for the first letter, while
        // G, M, R, W and Y match only uppercase.
        switch (first)
        {
            case 'B':
            case 'b':
                // The index is advanced onto the third letter before comparing, so the ']' offsets
                // are relative to it. For "Black]" starting at i, index becomes i+2, the ']' is at
                // i+5, and i+6 is returned.
                if (index + 4 < end)
                {
                    index++;
                    if ((chars[index] == 'l') || (chars[index] == 'L'))
                    {
                        index++;
                        char next = chars[index];
                        if ((next == 'a') || (next == 'A'))
                        {
                            if ((index + 3 < end) && (chars[index + 3] == ']')
                                && ((chars[index + 1] == 'c') || (chars[index + 1] == 'C'))
                                && ((chars[index + 2] == 'k') || (chars[index + 2] == 'K')))
                            {
                                highlight = Color.Black;
                                return index + 4;
                            }
                        }
                        else if ((next == 'u') || (next == 'U'))
                        {
                            if ((chars[index + 2] == ']')
                                && ((chars[index + 1] == 'e') || (chars[index + 1] == 'E')))
                            {
                                highlight = Color.Blue;
                                return index + 3;
                            }
                        }
                    }
                }
                break;

            case 'C':
            case 'c':
                if (index + 4 < end)
                {
                    char second = chars[index + 1];
                    if ((second == 'o') || (second == 'O'))
                    {
                        // Accepts "Color" followed by one or two decimal digits, and only numbers
                        // 1 through 56. For "Color12]", index+=5 lands on '1', the number becomes
                        // 12, index rests on ']' and the position after it is returned.
                        if ((index + 6 < end)
                            && ((chars[index + 2] == 'l') || (chars[index + 2] == 'L'))
                            && ((chars[index + 3] == 'o') || (chars[index + 3] == 'O'))
                            && ((chars[index + 4] == 'r') || (chars[index + 4] == 'R')))
                        {
                            index += 5;
                            if ((chars[index] >= '0') && (chars[index] <= '9'))
                            {
                                int number = chars[index] - '0';
                                index++;
                                if ((chars[index] >= '0') && (chars[index] <= '9'))
                                {
                                    number = number * 10 + (chars[index] - '0');
                                    index++;
                                }
                                if ((index < end) && (chars[index] == ']') && (number > 0) && (number < 57))
                                {
                                    // The color for a number comes from NamedColors.aorz when
                                    // source.oht() yields null. Otherwise it comes from the object
                                    // that source.oht() returns.
                                    if (source.oht() == null)
                                    {
                                        highlight = NamedColors.aorz(number);
                                    }
                                    else
                                    {
                                        highlight = source.oht().__n5feceb66ffc86f38d952786c(number);
                                    }
                                    return index + 1;
                                }
                            }
                        }
                    }
                    else if ((second == 'y') || (second == 'Y'))
                    {
                        // Matches "Cyan]", with the ']' four characters after the first letter,
                        // and returns the position after it.
                        if ((chars[index + 4] == ']')
                            && ((chars[index + 2] == 'a') || (chars[index + 2] == 'A'))
                            && ((chars[index + 3] == 'n') || (chars[index + 3] == 'N')))
                        {
                            highlight = Color.Cyan;
                            return index + 5;
                        }
                    }
                }
                break;

            case 'G':
                if ((index + 5 < end) && (chars[index + 5] == ']')
                    && ((chars[index + 1] == 'r') || (chars[index + 1] == 'R'))
                    && ((chars[index + 2] == 'e') || (chars[index + 2] == 'E'))
                    && ((chars[index + 3] == 'e') || (chars[index + 3] == 'E'))
                    && ((chars[index + 4] == 'n') || (chars[index + 4] == 'N')))
                {
                    highlight = Color.Green;
                    return index + 6;
                }
                break;

            case 'M':
                if ((index + 7 < end) && (chars[index + 7] == ']')
                    && ((chars[index + 1] == 'a') || (chars[index + 1] == 'A'))
                    && ((chars[index + 2] == 'g') || (chars[index + 2] == 'G'))
                    && ((chars[index + 3] == 'e') || (chars[index + 3] == 'E'))
                    && ((chars[index + 4] == 'n') || (chars[index + 4] == 'N'))
                    && ((chars[index + 5] == 't') || (chars[index + 5] == 'T'))
                    && ((chars[index + 6] == 'a') || (chars[index + 6] == 'A')))
                {
                    highlight = Color.Magenta;
                    return index + 8;
                }
                break;

            case 'R':
                if ((index + 3 < end) && (chars[index + 3] == ']')
                    && ((chars[index + 1] == 'e') || (chars[index + 1] == 'E'))
                    && ((chars[index + 2] == 'd') || (chars[index + 2] == 'D')))
                {
                    highlight = Color.Red;
                    return index + 4;
                }
                break;

            case 'W':
                if ((index + 5 < end) && (chars[index + 5] == ']')
                    && ((chars[index + 1] == 'h') || (chars[index + 1] == 'H'))
                    && ((chars[index + 2] == 'i') || (chars[index + 2] == 'I'))
                    && ((chars[index + 3] == 't') || (chars[index + 3] == 'T'))
                    && ((chars[index + 4] == 'e') || (chars[index + 4] == 'E')))
                {
                    highlight = Color.White;
                    return index + 6;
                }
                break;

            case 'Y':
                if ((index + 6 < end) && (chars[index + 6] == ']')
                    && ((chars[index + 1] == 'e') || (chars[index + 1] == 'E'))
                    && ((chars[index + 2] == 'l') || (chars[index + 2] == 'L'))
                    && ((chars[index + 3] == 'l') || (chars[index + 3] == 'L'))
                    && ((chars[index + 4] == 'o') || (chars[index + 4] == 'O'))
                    && ((chars[index + 5] == 'w') || (chars[index + 5] == 'W')))
                {
                    highlight = Color.Yellow;
                    return index + 7;
                }
                break;

            default:
                if (index + 2 < end)
                {
                    if (chars[index + 2] == ']')
                    {
                        if (chars[index + 1] == '\u8272')
                        {
                            switch (chars[index])
                            {
                                case '\u84DD':
                                    highlight = Color.Blue;
                                    return index + 3;
                                case '\u9EC4':
                                    highlight = Color.Yellow;
                                    return index + 3;
                                case '\u9ED1':
                                    highlight = Color.Black;
                                    return index + 3;
                                case '\u767D':
                                    highlight = Color.White;
                                    return index + 3;
                                case '\u7EA2':
                                    highlight = Color.Red;
                                    return index + 3;
                                case '\u7EFF':
                                    highlight = Color.Green;
                                    return index + 3;
                            }
                        }
                        else if ((chars[index] == '\u6D0B') && (chars[index + 1] == '\u7EA2'))
                        {
                            highlight = Color.Magenta;
                            return index + 3;
                        }
                    }
                    else if ((index + 3 < end) && (chars[index + 3] == ']')
                        && (chars[index + 2] == '\u8272')
                        && (chars[index] == '\u84DD')
                        && (chars[index + 1] == '\u7EFF'))
                    {
                        return index + 4;
                    }
                }
                break;
        }

        // An unrecognised spec, for example "Pink]", is skipped up to and past the next ']', and
        // highlight is left unchanged. If there is no ']', end is returned.
        while (index < end)
        {
            if (chars[index] == ']')
            {
                return index + 1;
            }
            index++;
        }
        return index;
    }

    /// <summary>
    /// start and end form a half-open range into chars. Nothing is written when output is null or
    /// the range is empty. With escapeText set, the range is passed to ModeProvider.tpa. Otherwise
    /// it is wrapped in double quotes, so "abc" is written as "\"abc\"".
    /// </summary>
    private void AppendText(StringBuilder output, char[] chars, int start, int end, bool escapeText)
    {
        if ((output != null) && (start < end))
        {
            if (escapeText)
            {
                ModeProvider.tpa(output, chars, start, end);
            }
            else
            {
                output.Append('"');
                output.Append(chars, start, end - start);
                output.Append('"');
            }
        }
    }
}
