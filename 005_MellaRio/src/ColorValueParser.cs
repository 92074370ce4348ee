/*
 * Reads one bracket-terminated tag from a character array and either records a color or copies
 * text out. A tag starting with '$' is split on '-': the first segment is written to a
 * StringBuilder, and the last is read as hex into HexValue. Any other tag is matched against a
 * fixed set of English and Chinese color words, or "Color" plus an index into the palette, and the
 * result goes to ParsedColor. Each path returns the position just after the closing ']' so the
 * caller can resume scanning there. Malformed tags are skipped up to the next ']' or up to end.
 */
using System.Drawing;
using System.Globalization;
using System.Text;

internal class ColorValueParser
{
    private string name;
    private ColorPalette2 palette;
    /// <summary>
    /// Set only by a '$' tag with two or more segments. It keeps its old value when the last
    /// segment is empty or not valid hex.
    /// </summary>
    private short hexValue;
    /// <summary>
    /// Starts as Color.Empty and is overwritten only when a tag matches. A skipped tag leaves the
    /// previous color in place, so callers cannot tell a failed parse from this field alone.
    /// </summary>
    private Color parsedColor = Color.Empty;

    internal string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    internal ColorPalette2 Palette
    {
        get { return this.palette; }
        set { this.palette = value; }
    }

    internal Color ParsedColor
    {
        get { return this.parsedColor; }
        set { this.parsedColor = value; }
    }

    internal short HexValue
    {
        get { return this.hexValue; }
        set { this.hexValue = value; }
    }

    /// <summary>
    /// Reads chars[index] without a bounds check, so index must be below end. end is exclusive. The
    /// return value is the index after the consumed ']'. If no ']' is found, it is end.
    /// </summary>
    internal int ParseColorAt(char[] chars, int index, int end, StringBuilder output, bool escape)
    {
        char first = chars[index];

        // A dollar tag such as "$abc-1F]" appends "abc" to output and stores 0x1F in hexValue,
        // returning the position after ']'.
        if (first == '$')
        {
            index++;
            bool firstSegment = true;
            int segmentStart = index;
            while (index < end)
            {
                char current = chars[index];
                if (current == '-')
                {
                    // Every segment ended by '-' is appended, so "$a-b-1F]" writes "a" and then
                    // "b" before the final segment is parsed.
                    AppendSegment(output, chars, segmentStart, index, escape);
                    index++;
                    segmentStart = index;
                    firstSegment = false;
                }
                else if (current == ']')
                {
                    // With no '-' seen, the whole body is text and nothing is parsed as hex.
                    if (firstSegment)
                    {
                        AppendSegment(output, chars, segmentStart, index, escape);
                    }
                    else if (segmentStart < index)
                    {
                        try
                        {
                            // Parse failures are swallowed by the empty catch. A bad segment such
                            // as "zz" just leaves hexValue unchanged.
                            int value = int.Parse(new string(chars, segmentStart, index - segmentStart), NumberStyles.HexNumber);
                            // Masking keeps the low 16 bits before narrowing. "12345" becomes
                            // 0x2345, and "FFFF" becomes -1 as a short.
                            this.hexValue = (short)(value & 0xFFFF);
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
            // Reaching end without ']' returns end. Any first segment that was not followed by '-'
            // is not appended.
            return index;
        }

        switch (first)
        {
            case 'B':
            case 'b':
            {
                // The initial check that index + 4 is below end guards the reads at offsets 1 to 4
                // shared by "Black]" and "Blue]".
                if (index + 4 >= end)
                {
                    return SkipToClosingBracket(chars, index, end);
                }
                index++;
                if (!Matches(chars[index], 'l', 'L'))
                {
                    return SkipToClosingBracket(chars, index, end);
                }
                index++;
                char third = chars[index];
                if (Matches(third, 'a', 'A'))
                {
                    // By this point index has advanced two places, so these offsets check "ck]"
                    // after "Bla". Success returns the position past ']', five characters after
                    // the 'B'.
                    if (index + 3 >= end
                        || chars[index + 3] != ']'
                        || !Matches(chars[index + 1], 'c', 'C')
                        || !Matches(chars[index + 2], 'k', 'K'))
                    {
                        return SkipToClosingBracket(chars, index, end);
                    }
                    this.parsedColor = Color.Black;
                    return index + 4;
                }
                if (Matches(third, 'u', 'U'))
                {
                    // No further length check is needed here, because index + 2 equals the
                    // original index + 4, which was already bounded.
                    if (chars[index + 2] != ']' || !Matches(chars[index + 1], 'e', 'E'))
                    {
                        return SkipToClosingBracket(chars, index, end);
                    }
                    this.parsedColor = Color.Blue;
                    return index + 3;
                }
                return SkipToClosingBracket(chars, index, end);
            }
            case 'C':
            case 'c':
            {
                if (index + 4 >= end)
                {
                    return SkipToClosingBracket(chars, index, end);
                }
                char second = chars[index + 1];
                if (Matches(second, 'y', 'Y'))
                {
                    if (chars[index + 4] != ']'
                        || !Matches(chars[index + 2], 'a', 'A')
                        || !Matches(chars[index + 3], 'n', 'N'))
                    {
                        return SkipToClosingBracket(chars, index, end);
                    }
                    this.parsedColor = Color.Cyan;
                    return index + 5;
                }
                if (Matches(second, 'o', 'O'))
                {
                    // The index + 6 bound covers the first digit and one more character, which is
                    // either the second digit or ']'.
                    if (index + 6 >= end
                        || !Matches(chars[index + 2], 'l', 'L')
                        || !Matches(chars[index + 3], 'o', 'O')
                        || !Matches(chars[index + 4], 'r', 'R'))
                    {
                        return SkipToClosingBracket(chars, index, end);
                    }
                    // index now points at the first character after "Color". For "Color12]", the
                    // digits give 12, and ']' sits at the original index + 7.
                    index += 5;
                    int colorIndex = 0;
                    // A non-digit below '0' leaves colorIndex at 0, which the range check below
                    // then rejects.
                    if (chars[index] >= '0')
                    {
                        if (chars[index] > '9')
                        {
                            return SkipToClosingBracket(chars, index, end);
                        }
                        colorIndex = chars[index] - '0';
                        index++;
                        if (chars[index] >= '0' && chars[index] <= '9')
                        {
                            colorIndex = colorIndex * 10 + (chars[index] - '0');
                            index++;
                        }
                    }
                    // Only indexes 1 to 56 are accepted. "Color0]" and "Color57]" are skipped.
                    if (index >= end || chars[index] != ']' || colorIndex <= 0 || colorIndex >= 57)
                    {
                        return SkipToClosingBracket(chars, index, end);
                    }
                    // The palette field must be set before a Color tag is parsed, because its
                    // method is called without a null check.
                    if (this.palette.ᜆ() == null)
                    {
                        this.parsedColor = sprᾒ.ᜁ(colorIndex);
                    }
                    else
                    {
                        this.parsedColor = this.palette.ᜆ().ᜀ(colorIndex);
                    }
                    return index + 1;
                }
                return SkipToClosingBracket(chars, index, end);
            }
            // Unlike 'B' and 'C', this case and the ones below it match only an uppercase first
            // letter. A lowercase 'g' falls through to the two-character checks below and is then
            // skipped.
            case 'G':
                if (index + 5 >= end
                    || chars[index + 5] != ']'
                    || !Matches(chars[index + 1], 'r', 'R')
                    || !Matches(chars[index + 2], 'e', 'E')
                    || !Matches(chars[index + 3], 'e', 'E')
                    || !Matches(chars[index + 4], 'n', 'N'))
                {
                    return SkipToClosingBracket(chars, index, end);
                }
                this.parsedColor = Color.Green;
                return index + 6;
            case 'M':
                if (index + 7 >= end
                    || chars[index + 7] != ']'
                    || !Matches(chars[index + 1], 'a', 'A')
                    || !Matches(chars[index + 2], 'g', 'G')
                    || !Matches(chars[index + 3], 'e', 'E')
                    || !Matches(chars[index + 4], 'n', 'N')
                    || !Matches(chars[index + 5], 't', 'T')
                    || !Matches(chars[index + 6], 'a', 'A'))
                {
                    return SkipToClosingBracket(chars, index, end);
                }
                this.parsedColor = Color.Magenta;
                return index + 8;
            case 'R':
                if (index + 3 >= end
                    || chars[index + 3] != ']'
                    || !Matches(chars[index + 1], 'e', 'E')
                    || !Matches(chars[index + 2], 'd', 'D'))
                {
                    return SkipToClosingBracket(chars, index, end);
                }
                this.parsedColor = Color.Red;
                return index + 4;
            case 'W':
                if (index + 5 >= end
                    || chars[index + 5] != ']'
                    || !Matches(chars[index + 1], 'h', 'H')
                    || !Matches(chars[index + 2], 'i', 'I')
                    || !Matches(chars[index + 3], 't', 'T')
                    || !Matches(chars[index + 4], 'e', 'E'))
                {
                    return SkipToClosingBracket(chars, index, end);
                }
                this.parsedColor = Color.White;
                return index + 6;
            case 'Y':
                if (index + 6 >= end
                    || chars[index + 6] != ']'
                    || !Matches(chars[index + 1], 'e', 'E')
                    || !Matches(chars[index + 2], 'l', 'L')
                    || !Matches(chars[index + 3], 'l', 'L')
                    || !Matches(chars[index + 4], 'o', 'O')
                    || !Matches(chars[index + 5], 'w', 'W'))
                {
                    return SkipToClosingBracket(chars, index, end);
                }
                this.parsedColor = Color.Yellow;
                return index + 7;
        }

        // Tags that match no English word are tried as two- or three-character words followed by
        // ']', using fixed Unicode characters.
        if (index + 2 >= end)
        {
            return SkipToClosingBracket(chars, index, end);
        }
        // A two-character tag whose second character is '色' is chosen by its first character. Any
        // character not listed is skipped.
        if (chars[index + 2] == ']')
        {
            if (chars[index + 1] == '色')
            {
                switch (chars[index])
                {
                    case '蓝':
                        this.parsedColor = Color.Blue;
                        break;
                    case '黄':
                        this.parsedColor = Color.Yellow;
                        break;
                    case '黑':
                        this.parsedColor = Color.Black;
                        break;
                    case '白':
                        this.parsedColor = Color.White;
                        break;
                    case '红':
                        this.parsedColor = Color.Red;
                        break;
                    case '绿':
                        this.parsedColor = Color.Green;
                        break;
                    default:
                        return SkipToClosingBracket(chars, index, end);
                }
                return index + 3;
            }
            // This pair maps to Magenta and does not use the '色' suffix.
            if (chars[index] == '洋' && chars[index + 1] == '红')
            {
                this.parsedColor = Color.Magenta;
                return index + 3;
            }
            return SkipToClosingBracket(chars, index, end);
        }
        // The only three-character form accepted returns past ']' without assigning parsedColor.
        if (index + 3 >= end
            || chars[index + 3] != ']'
            || chars[index + 2] != '色'
            || chars[index] != '蓝'
            || chars[index + 1] != '绿')
        {
            return SkipToClosingBracket(chars, index, end);
        }
        return index + 4;
    }

    /// <summary>
    /// The check is exact per character, with no culture-aware case folding. The caller passes both
    /// cases explicitly.
    /// </summary>
    private static bool Matches(char value, char lower, char upper)
    {
        return value == lower || value == upper;
    }

    /// <summary>
    /// Searching starts at index itself, so a ']' already at index is consumed at once. With no ']'
    /// before end, it returns end.
    /// </summary>
    private static int SkipToClosingBracket(char[] chars, int index, int end)
    {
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
    /// end is an exclusive index, not a length. An empty range or a null output writes nothing.
    /// </summary>
    private void AppendSegment(StringBuilder output, char[] chars, int start, int end, bool escape)
    {
        if (start >= end || output == null)
        {
            return;
        }
        if (escape)
        {
            // In escape mode the range is handed to the writer as start and end indexes instead of
            // being quoted here.
            StringBufferWriter.ᜀ(output, chars, start, end);
            return;
        }
        // Unescaped segments are wrapped in double quotes as they stand. Any quote character
        // inside the segment is not altered.
        output.Append('"');
        output.Append(chars, start, end - start);
        output.Append('"');
    }
}
