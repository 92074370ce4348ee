/*
 * Recognises a single bracketed directive inside a char array and records what it finds on this
 * object. ParseColor switches on the character at index and handles three kinds of directive. A
 * '$' directive copies its text into an optional StringBuilder and may parse a hex number into
 * Code. A colour directive is an English colour name, "Color" plus a number, or one of several
 * two-character non-ASCII words, and it sets Color. In every case the method returns the position
 * just past the closing ']', or end if there is none, so a caller can carry on scanning from the
 * returned index.
 */
using System.Globalization;
using System.Text;
using System.Drawing;

internal class ExportOptions
{
    private string label;
    private LocaleFormatter source;
    /// <summary>
    /// Only a '$' directive with a hex part after '-' sets this; the value is kept to its low 16
    /// bits.
    /// </summary>
    private short code;
    /// <summary>
    /// Stays Color.Empty until ParseColor matches a colour directive, so Empty means no directive
    /// has set a colour.
    /// </summary>
    private Color color = Color.Empty;

    internal string Label
    {
        get { return label; }
        set { label = value; }
    }

    internal LocaleFormatter Source
    {
        get { return source; }
        set { source = value; }
    }

    internal Color Color
    {
        get { return color; }
        set { color = value; }
    }

    internal short Code
    {
        get { return code; }
        set { code = value; }
    }

    /// <summary>
    /// Scans format between index and end, where index is the first character of the directive and
    /// end is exclusive. If nothing below matches, control falls through to the final loop, which
    /// skips to the next ']'. A directive that is not recognised is therefore consumed without
    /// changing any state.
    /// </summary>
    internal int ParseColor(char[] format, int index, int end, StringBuilder builder, bool escapeLiterals)
    {
        switch (format[index])
        {
            case '$':
                {
                    // Skips the '$'. Text up to the first '-' is the symbol, and whatever follows
                    // before ']' is read as hex.
                    index++;
                    bool inSymbol = true;
                    int start = index;
                    while (index < end)
                    {
                        char current = format[index];
                        if (current == '-')
                        {
                            // Each '-' flushes the pending segment as a literal. If a directive
                            // has more than one '-', each segment between dashes is also appended,
                            // and only the last one is parsed as hex.
                            AppendLiteral(builder, format, start, index, escapeLiterals);
                            index++;
                            start = index;
                            inSymbol = false;
                            continue;
                        }
                        if (current == ']')
                        {
                            // With no '-' at all, everything after '$' is appended and Code is
                            // left unchanged.
                            if (inSymbol)
                            {
                                AppendLiteral(builder, format, start, index, escapeLiterals);
                            }
                            else if (start < index)
                            {
                                // Example: "$x-12345]" appends "x" and parses 0x12345, and the
                                // mask keeps 0x2345 (9029). A part that is not hex, or that
                                // overflows int, throws, the exception is swallowed, and Code
                                // keeps its previous value.
                                try
                                {
                                    int value = int.Parse(new string(format, start, index - start), NumberStyles.HexNumber);
                                    code = (short)(value & 65535);
                                }
                                catch
                                {
                                }
                            }
                            // The position just past ']' is returned even when the hex part was
                            // empty.
                            return index + 1;
                        }
                        index++;
                    }
                    // No ']' was found before end, so the fallback loop runs with index already at
                    // end and returns end.
                    break;
                }
            case 'B':
            case 'b':
                {
                    // Requires at least five characters before end, which covers "Blue]" (index+4
                    // is ']') and the first part of "Black]". The second length check below then
                    // confirms room for "Black]".
                    if (index + 4 >= end)
                    {
                        break;
                    }
                    index++;
                    if (format[index] != 'l' && format[index] != 'L')
                    {
                        break;
                    }
                    index++;
                    char third = format[index];
                    if (third == 'a' || third == 'A')
                    {
                        // At this point index sits on the third letter, so index+3 must be the ']'
                        // of "Black]". The second letter was already checked as 'l' or 'L'.
                        if (index + 3 >= end || format[index + 3] != ']')
                        {
                            break;
                        }
                        if ((format[index + 1] == 'c' || format[index + 1] == 'C')
                            && (format[index + 2] == 'k' || format[index + 2] == 'K'))
                        {
                            color = Color.Black;
                            return index + 4;
                        }
                        break;
                    }
                    if (third == 'u' || third == 'U')
                    {
                        // Inside this branch index+2 is the original index+4, so the bound check
                        // at the top already keeps this read inside end.
                        if (format[index + 2] != ']')
                        {
                            break;
                        }
                        if (format[index + 1] == 'e' || format[index + 1] == 'E')
                        {
                            color = Color.Blue;
                            return index + 3;
                        }
                    }
                    break;
                }
            case 'C':
            case 'c':
                {
                    // Needs room for at least "Cyan]". The "Color" form needs at least "ColorN]",
                    // which is checked next.
                    if (index + 4 >= end)
                    {
                        break;
                    }
                    char second = format[index + 1];
                    if (second == 'o' || second == 'O')
                    {
                        if (index + 6 >= end)
                        {
                            break;
                        }
                        if ((format[index + 2] != 'l' && format[index + 2] != 'L')
                            || (format[index + 3] != 'o' && format[index + 3] != 'O')
                            || (format[index + 4] != 'r' && format[index + 4] != 'R'))
                        {
                            break;
                        }
                        index += 5;
                        // After "Color" one or two digits are read. For example, "Color12]" gives
                        // 12, while "Color123]" reads 12, finds '3' where ']' should be, and is
                        // skipped as unrecognised.
                        if (format[index] < '0' || format[index] > '9')
                        {
                            break;
                        }
                        int number = format[index] - '0';
                        index++;
                        if (format[index] >= '0' && format[index] <= '9')
                        {
                            number = number * 10 + (format[index] - '0');
                            index++;
                        }
                        // Only numbers 1 to 56 followed directly by ']' are accepted. "Color0]"
                        // and "Color57]" leave Color unchanged.
                        if (index >= end || format[index] != ']' || number <= 0 || number >= 57)
                        {
                            break;
                        }
                        // When source's GetOwner returns an object, that object resolves the
                        // number to a colour; otherwise NamedColors.aosu does. source must be set
                        // before a "Color" directive is parsed, because it is dereferenced here.
                        if (source.GetOwner() != null)
                        {
                            color = source.GetOwner().__n5feceb66ffc86f38d952786c(number);
                        }
                        else
                        {
                            color = NamedColors.aosu(number);
                        }
                        return index + 1;
                    }
                    if (second == 'y' || second == 'Y')
                    {
                        if (format[index + 4] != ']')
                        {
                            break;
                        }
                        if ((format[index + 2] == 'a' || format[index + 2] == 'A')
                            && (format[index + 3] == 'n' || format[index + 3] == 'N'))
                        {
                            color = Color.Cyan;
                            return index + 5;
                        }
                    }
                    break;
                }
            // Here, and for 'M', 'R', 'W' and 'Y', only the upper-case first letter reaches the
            // match, while the remaining letters may be in either case. 'B' and 'C' accept both
            // cases for the first letter.
            case 'G':
                if (index + 5 >= end || format[index + 5] != ']')
                {
                    break;
                }
                if ((format[index + 1] == 'r' || format[index + 1] == 'R')
                    && (format[index + 2] == 'e' || format[index + 2] == 'E')
                    && (format[index + 3] == 'e' || format[index + 3] == 'E')
                    && (format[index + 4] == 'n' || format[index + 4] == 'N'))
                {
                    color = Color.Green;
                    return index + 6;
                }
                break;
            case 'M':
                if (index + 7 >= end || format[index + 7] != ']')
                {
                    break;
                }
                if ((format[index + 1] == 'a' || format[index + 1] == 'A')
                    && (format[index + 2] == 'g' || format[index + 2] == 'G')
                    && (format[index + 3] == 'e' || format[index + 3] == 'E')
                    && (format[index + 4] == 'n' || format[index + 4] == 'N')
                    && (format[index + 5] == 't' || format[index + 5] == 'T')
                    && (format[index + 6] == 'a' || format[index + 6] == 'A'))
                {
                    color = Color.Magenta;
                    return index + 8;
                }
                break;
            case 'R':
                if (index + 3 >= end || format[index + 3] != ']')
                {
                    break;
                }
                if ((format[index + 1] == 'e' || format[index + 1] == 'E')
                    && (format[index + 2] == 'd' || format[index + 2] == 'D'))
                {
                    color = Color.Red;
                    return index + 4;
                }
                break;
            case 'W':
                if (index + 5 >= end || format[index + 5] != ']')
                {
                    break;
                }
                if ((format[index + 1] == 'h' || format[index + 1] == 'H')
                    && (format[index + 2] == 'i' || format[index + 2] == 'I')
                    && (format[index + 3] == 't' || format[index + 3] == 'T')
                    && (format[index + 4] == 'e' || format[index + 4] == 'E'))
                {
                    color = Color.White;
                    return index + 6;
                }
                break;
            case 'Y':
                if (index + 6 >= end || format[index + 6] != ']')
                {
                    break;
                }
                if ((format[index + 1] == 'e' || format[index + 1] == 'E')
                    && (format[index + 2] == 'l' || format[index + 2] == 'L')
                    && (format[index + 3] == 'l' || format[index + 3] == 'L')
                    && (format[index + 4] == 'o' || format[index + 4] == 'O')
                    && (format[index + 5] == 'w' || format[index + 5] == 'W'))
                {
                    color = Color.Yellow;
                    return index + 7;
                }
                break;
            default:
                {
                    // Two-character directives need index+2 inside end so that the ']' check can
                    // be made.
                    if (index + 2 >= end)
                    {
                        break;
                    }
                    // A two-character word ending in a fixed second character selects one of six
                    // colours by its first character. One other specific pair selects Magenta.
                    if (format[index + 2] == ']')
                    {
                        if (format[index + 1] == '\u8272')
                        {
                            switch (format[index])
                            {
                                case '\u767D':
                                    color = Color.White;
                                    return index + 3;
                                case '\u7EA2':
                                    color = Color.Red;
                                    return index + 3;
                                case '\u7EFF':
                                    color = Color.Green;
                                    return index + 3;
                                case '\u84DD':
                                    color = Color.Blue;
                                    return index + 3;
                                case '\u9EC4':
                                    color = Color.Yellow;
                                    return index + 3;
                                case '\u9ED1':
                                    color = Color.Black;
                                    return index + 3;
                            }
                        }
                        else if (format[index] == '\u6D0B' && format[index + 1] == '\u7EA2')
                        {
                            color = Color.Magenta;
                            return index + 3;
                        }
                        break;
                    }
                    if (index + 3 >= end || format[index + 3] != ']')
                    {
                        break;
                    }
                    if (format[index + 2] == '\u8272' && format[index] == '\u84DD' && format[index + 1] == '\u7EFF')
                    {
                        return index + 4;
                    }
                    break;
                }
        }
        // This is the fallback for every unmatched or truncated directive. It starts from wherever
        // index has been advanced to, so a partial match resumes from its last checked position
        // rather than from the start of the directive.
        while (index < end)
        {
            if (format[index] == ']')
            {
                return index + 1;
            }
            index++;
        }
        return index;
    }

    /// <summary>
    /// Appends chars from start up to end (exclusive). It does nothing when the range is empty or
    /// the builder is null, so the '$' branch also works when the caller collects no output.
    /// </summary>
    private void AppendLiteral(StringBuilder builder, char[] chars, int start, int end, bool escape)
    {
        if (start >= end || builder == null)
        {
            return;
        }
        // If escape is set, SpreadsheetValueHelpers.AppendEscapedValue formats the text; otherwise
        // the raw text is wrapped in double quotes, so "x" is appended as "\"x\"".
        if (escape)
        {
            SpreadsheetValueHelpers.AppendEscapedValue(builder, chars, start, end);
            return;
        }
        builder.Append('"');
        builder.Append(chars, start, end - start);
        builder.Append('"');
    }
}
