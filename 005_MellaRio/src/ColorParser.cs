internal partial class ColorParser {
    private string label;
    /// <summary>
    /// Used only for numbered "ColorNN" tokens.
    /// </summary>
    private FormatVisitor source;
    /// <summary>
    /// Set only by a '$' token that contains a dash. It keeps its previous value when the hex text
    /// fails to parse.
    /// </summary>
    private short hexCode;
    internal string Label {
        get { return label; }
        set { label = value; }
    }
    internal FormatVisitor Source {
        get { return source; }
        set { source = value; }
    }
    internal System.Drawing.Color ParsedColor {
        get { return parsedColor; }
        set { parsedColor = value; }
    }
    internal short HexCode {
        get { return hexCode; }
        set { hexCode = value; }
    }
    /// <summary>
    /// Reads one bracketed format token that begins at index and returns the position just past its
    /// closing ']', or end when no ']' is found. A colour name updates parsedColor. A '$' token
    /// writes its symbol into builder and may set hexCode. Anything not recognised falls through to
    /// the skip loop at the bottom, so the caller always moves past the token.
    /// </summary>
    internal int ParseColor(char[] format, int index, int end, System.Text.StringBuilder builder, bool useValueAppender) {
        char first = format[index];
        // Example "$USD-409]": the '-' writes the text before it, "USD", as a symbol. At ']' the
        // text after the last dash, "409", is read as hex, which puts 0x409 = 1033 in hexCode.
        if (first == '$') {
            index++;
            bool inSymbol = true;
            int segmentStart = index;
            while (index < end) {
                char current = format[index];
                // Each dash writes the segment since the previous dash, so "$A-B-1]" appends both
                // "A" and "B" before reading "1" as hex.
                if (current == '-') {
                    AppendSymbol(builder, format, segmentStart, index, useValueAppender);
                    index++;
                    segmentStart = index;
                    inSymbol = false;
                    continue;
                }
                // If no dash was seen, the whole text after '$' is the symbol. After a dash, the
                // trailing segment is parsed as hex instead, and an empty trailing segment is
                // ignored.
                if (current == ']') {
                    if (inSymbol) {
                        AppendSymbol(builder, format, segmentStart, index, useValueAppender);
                    } else if (segmentStart < index) {
                        try {
                            // A parse failure such as "$A-xyz]" is swallowed by the empty catch
                            // and leaves hexCode unchanged.
                            int code = int.Parse(new string(format, segmentStart, index - segmentStart), System.Globalization.NumberStyles.HexNumber);
                            // Masking keeps the low 16 bits before the narrowing cast, so "FFFF"
                            // becomes -1.
                            hexCode = (short)(code & 65535);
                        } catch {
                        }
                    }
                    return index + 1;
                }
                index++;
            }
            // Reaching end without ']' returns end, and the symbol text collected since the last
            // dash is not appended.
            return index;
        }
        if (first == 'B' || first == 'b') {
            // This check makes the reads up to the start plus 4 safe for "Blue". "Black" reaches
            // one character further, so it checks its own bound.
            if (index + 4 < end) {
                index++;
                if (format[index] == 'l' || format[index] == 'L') {
                    index++;
                    char third = format[index];
                    if (third == 'a' || third == 'A') {
                        // After the two increments, index is the start plus 2, so index+3 here is
                        // the start plus 5, the ']' that must follow "Black".
                        if (index + 3 < end && format[index + 3] == ']'
                            && (format[index + 1] == 'c' || format[index + 1] == 'C')
                            && (format[index + 2] == 'k' || format[index + 2] == 'K')) {
                            parsedColor = System.Drawing.Color.Black;
                            return index + 4;
                        }
                    } else if (third == 'u' || third == 'U') {
                        if (format[index + 2] == ']'
                            && (format[index + 1] == 'e' || format[index + 1] == 'E')) {
                            parsedColor = System.Drawing.Color.Blue;
                            return index + 3;
                        }
                    }
                }
            }
        } else if (first == 'C' || first == 'c') {
            if (index + 4 < end) {
                char second = format[index + 1];
                if (second == 'Y' || second == 'y') {
                    if (format[index + 4] == ']'
                        && (format[index + 2] == 'a' || format[index + 2] == 'A')
                        && (format[index + 3] == 'n' || format[index + 3] == 'N')) {
                        parsedColor = System.Drawing.Color.Cyan;
                        return index + 5;
                    }
                } else if (second == 'O' || second == 'o') {
                    // "Color" followed by one or two digits and then ']' picks an indexed colour.
                    // The bound index+6<end makes sure the first digit and the character after it
                    // can be read.
                    if (index + 6 < end
                        && (format[index + 2] == 'l' || format[index + 2] == 'L')
                        && (format[index + 3] == 'o' || format[index + 3] == 'O')
                        && (format[index + 4] == 'r' || format[index + 4] == 'R')) {
                        index += 5;
                        if (format[index] >= '0' && format[index] <= '9') {
                            int colorIndex = format[index] - '0';
                            index++;
                            if (format[index] >= '0' && format[index] <= '9') {
                                colorIndex = colorIndex * 10 + (format[index] - '0');
                                index++;
                            }
                            // Only 1 to 56 are accepted. For example, "Color7]" gives 7 and
                            // "Color10]" gives 10. "Color0]", "Color57]" or a third digit fall
                            // through to the skip loop.
                            if (index < end && format[index] == ']' && colorIndex > 0 && colorIndex < 57) {
                                // When source.mlb() returns null, the colour comes from
                                // ColorNames.aluz. Otherwise it comes from the object that call
                                // returns. source must be set before this branch runs, because it
                                // is dereferenced here with no null check.
                                if (source.mlb() == null) {
                                    parsedColor = ColorNames.aluz(colorIndex);
                                } else {
                                    parsedColor = source.mlb().__n5feceb66ffc86f38d952786c(colorIndex);
                                }
                                return index + 1;
                            }
                        }
                    }
                }
            }
        } else if (first == 'G') {
            // The G, M, R, W and Y branches match only an uppercase first letter. The rest of each
            // name is case-insensitive.
            if (index + 5 < end && format[index + 5] == ']'
                && (format[index + 1] == 'r' || format[index + 1] == 'R')
                && (format[index + 2] == 'e' || format[index + 2] == 'E')
                && (format[index + 3] == 'e' || format[index + 3] == 'E')
                && (format[index + 4] == 'n' || format[index + 4] == 'N')) {
                parsedColor = System.Drawing.Color.Green;
                return index + 6;
            }
        } else if (first == 'M') {
            if (index + 7 < end && format[index + 7] == ']'
                && (format[index + 1] == 'a' || format[index + 1] == 'A')
                && (format[index + 2] == 'g' || format[index + 2] == 'G')
                && (format[index + 3] == 'e' || format[index + 3] == 'E')
                && (format[index + 4] == 'n' || format[index + 4] == 'N')
                && (format[index + 5] == 't' || format[index + 5] == 'T')
                && (format[index + 6] == 'a' || format[index + 6] == 'A')) {
                parsedColor = System.Drawing.Color.Magenta;
                return index + 8;
            }
        } else if (first == 'R') {
            if (index + 3 < end && format[index + 3] == ']'
                && (format[index + 1] == 'e' || format[index + 1] == 'E')
                && (format[index + 2] == 'd' || format[index + 2] == 'D')) {
                parsedColor = System.Drawing.Color.Red;
                return index + 4;
            }
        } else if (first == 'W') {
            if (index + 5 < end && format[index + 5] == ']'
                && (format[index + 1] == 'h' || format[index + 1] == 'H')
                && (format[index + 2] == 'i' || format[index + 2] == 'I')
                && (format[index + 3] == 't' || format[index + 3] == 'T')
                && (format[index + 4] == 'e' || format[index + 4] == 'E')) {
                parsedColor = System.Drawing.Color.White;
                return index + 6;
            }
        } else if (first == 'Y') {
            if (index + 6 < end && format[index + 6] == ']'
                && (format[index + 1] == 'e' || format[index + 1] == 'E')
                && (format[index + 2] == 'l' || format[index + 2] == 'L')
                && (format[index + 3] == 'l' || format[index + 3] == 'L')
                && (format[index + 4] == 'o' || format[index + 4] == 'O')
                && (format[index + 5] == 'w' || format[index + 5] == 'W')) {
                parsedColor = System.Drawing.Color.Yellow;
                return index + 7;
            }
        } else {
            if (index + 2 < end) {
                if (format[index + 2] == ']') {
                    if (format[index + 1] == '\u8272') {
                        switch (format[index]) {
                        case '\u9ED1':
                            parsedColor = System.Drawing.Color.Black;
                            return index + 3;
                        case '\u767D':
                            parsedColor = System.Drawing.Color.White;
                            return index + 3;
                        case '\u7EA2':
                            parsedColor = System.Drawing.Color.Red;
                            return index + 3;
                        case '\u7EFF':
                            parsedColor = System.Drawing.Color.Green;
                            return index + 3;
                        case '\u84DD':
                            parsedColor = System.Drawing.Color.Blue;
                            return index + 3;
                        case '\u9EC4':
                            parsedColor = System.Drawing.Color.Yellow;
                            return index + 3;
                        }
                    } else if (format[index] == '\u6D0B' && format[index + 1] == '\u7EA2') {
                        parsedColor = System.Drawing.Color.Magenta;
                        return index + 3;
                    }
                } else if (index + 3 < end && format[index + 3] == ']'
                    && format[index + 2] == '\u8272'
                    && format[index] == '\u84DD'
                    && format[index + 1] == '\u7EFF') {
                    parsedColor = System.Drawing.Color.Cyan;
                    return index + 4;
                }
            }
        }
        // This loop skips the rest of any token that was not recognised or only partly matched, so
        // parsing resumes after its ']'.
        while (index < end) {
            if (format[index] == ']') {
                return index + 1;
            }
            index++;
        }
        return index;
    }
    /// <summary>
    /// Writes chars from start up to, but not including, end into builder. An empty range or a null
    /// builder writes nothing.
    /// </summary>
    private void AppendSymbol(System.Text.StringBuilder builder, char[] chars, int start, int end, bool useValueAppender) {
        if (start >= end || builder == null) {
            return;
        }
        // Without the value appender the symbol is wrapped in double quotes, so USD is written as
        // "USD".
        if (!useValueAppender) {
            builder.Append('"');
            builder.Append(chars, start, end - start);
            builder.Append('"');
            return;
        }
        // With the flag set, the same range is handed to ValueAppender.rpi instead of being
        // quoted.
        ValueAppender.rpi(builder, chars, start, end);
    }
    /// <summary>
    /// Stays Color.Empty until some colour token matches. Each later match overwrites it, and
    /// tokens that do not match leave the previous value in place.
    /// </summary>
    private System.Drawing.Color parsedColor = System.Drawing.Color.Empty;
    public ColorParser() {
    }
}
