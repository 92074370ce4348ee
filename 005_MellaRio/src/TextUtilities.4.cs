/*
 * Provides text helpers: splitting separator-delimited lines that may contain quoted fields,
 * measuring text width and line height through GDI+ or per-character font metrics, comparing text
 * against wildcard patterns, turning wildcard patterns into regular expressions, and reading
 * fixed-length text from a binary stream. The methods keep no shared state and are called
 * independently. CompareWildcard and MatchWildcard walk the pattern themselves and hand each
 * segment that follows a '*' to FindPatternMatch. ConvertWildcardToRegex uses GetWildcardFlags to
 * decide whether it returns null, a plain string or a Regex. In every wildcard routine, '~' before
 * '*' or '?' makes that character literal.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using MellaRio.Core;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Utility functions.
/// </summary>
internal partial class TextUtilities {
    /// <summary>
    /// Splits a line on a separator, treating double-quoted runs as part of the current field.
    /// Inside quotes, separators are kept as text and a doubled quote ("") becomes one quote
    /// character.
    /// </summary>
    internal static string[] SplitQuotedLine(string line, char separator) {
        // Without any quote character, plain String.Split is used, so adjacent separators yield
        // empty fields.
        if (line.IndexOf('"') == -1) {
            return line.Split(new char[] { separator });
        }
        char[] chars = line.ToCharArray();
        ArrayList fields = new ArrayList();
        StringBuilder field = new StringBuilder(chars.Length);
        for (int i = 0; i < chars.Length; i++) {
            if (chars[i] == separator) {
                fields.Add(field.ToString());
                field = new StringBuilder(chars.Length);
            } else if (chars[i] == '"') {
                // Skips the opening quote so it is not copied into the field.
                i++;
                while (i < chars.Length) {
                    if (chars[i] != '"') {
                        field.Append(chars[i]);
                        i++;
                        continue;
                    }
                    // A quote that is the last character, or is not followed by another quote,
                    // closes the quoted run. The for loop's increment then steps past it, and any
                    // text after the closing quote joins the same field.
                    if (i + 1 >= chars.Length || chars[i + 1] != '"') {
                        break;
                    }
                    field.Append('"');
                    // Skips both characters of the doubled quote. For a,"b,""c""" the second field
                    // accumulates b,"c.
                    i++;
                    i++;
                }
            } else {
                field.Append(chars[i]);
            }
        }
        return null;
    }

    /// <summary>
    /// Measures the pixel width of the first character of a sample string by asking GDI+ for the
    /// bounds of a one-character range. It throws when the font size truncates to zero.
    /// </summary>
    internal static int MeasureTextWidth(Graphics graphics, Font font) {
        if ((int)font.Size == 0) {
            throw new ArgumentException(RecordTableEnumerator.b("", 16));
        }
        string sample = RecordTableEnumerator.b("", 16);
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, 1) };
        RectangleF layout = new RectangleF(0f, 0f, 100f, 100f);
        StringFormat format = new StringFormat();
        format.SetMeasurableCharacterRanges(ranges);
        Region[] regions = graphics.MeasureCharacterRanges(sample, font, layout, format);
        RectangleF bounds = regions[0].GetBounds(graphics);
        int width = (int)bounds.Width;
        // A zero width triggers a retry with a fallback font family at the same size, measured
        // through a recursive call. The fallback font is disposed once it has been measured.
        if (width == 0) {
            using (Font fallback = new Font(RecordTableEnumerator.b("", 16), font.Size)) {
                width = MeasureTextWidth(graphics, fallback);
            }
        }
        return width;
    }

    /// <summary>
    /// Works like MeasureTextWidth, with a different sample string and fallback font name, and
    /// without the zero-size check.
    /// </summary>
    internal static int MeasureFontTextWidth(Graphics graphics, Font font) {
        string sample = RecordTableEnumerator.b("", 19);
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, 1) };
        RectangleF layout = new RectangleF(0f, 0f, 100f, 100f);
        StringFormat format = new StringFormat();
        format.SetMeasurableCharacterRanges(ranges);
        Region[] regions = graphics.MeasureCharacterRanges(sample, font, layout, format);
        RectangleF bounds = regions[0].GetBounds(graphics);
        int width = (int)bounds.Width;
        if (width == 0) {
            using (Font fallback = new Font(RecordTableEnumerator.b("", 19), font.Size)) {
                width = MeasureFontTextWidth(graphics, fallback);
            }
        }
        return width;
    }

    /// <summary>
    /// Searches text from textIndex for a place where the pattern, starting at patternIndex,
    /// matches up to the pattern's end or the next '*'. Every other pattern character, including
    /// '?' and '~', is compared literally. It returns the index of the last matched text character,
    /// or text.Length when no match fits.
    /// </summary>
    internal static int FindPatternMatch(char[] pattern, char[] text, int patternIndex, int textIndex) {
        for (; textIndex < text.Length; textIndex++) {
            if (pattern[patternIndex] != text[textIndex]) {
                continue;
            }
            bool matched = true;
            int t = textIndex + 1;
            int p = patternIndex + 1;
            while (p < pattern.Length) {
                if (pattern[p] == '*') {
                    if (p + 1 != pattern.Length) {
                        // A '*' in the middle hands the rest of the pattern to a recursive search
                        // that starts right after the matched part.
                        return FindPatternMatch(pattern, text, p + 1, t);
                    }
                    // A trailing '*' absorbs the rest of the text, so the match is reported as
                    // ending at the last character.
                    return text.Length - 1;
                }
                if (t >= text.Length) {
                    // The text ran out while pattern characters remained, so text.Length is
                    // returned to signal no match.
                    return t;
                }
                if (pattern[p] != text[t]) {
                    matched = false;
                    break;
                }
                p++;
                t++;
            }
            if (matched) {
                return t - 1;
            }
        }
        // After the scan, textIndex equals text.Length, which callers read as no match.
        return textIndex;
    }

    /// <summary>
    /// Compares text with a wildcard pattern and returns 0 on a match, 1 when the pattern sorts
    /// higher or needs more text, and -1 when it sorts lower or leaves text unmatched. With
    /// ignoreCase, both strings are upper-cased using the current culture.
    /// </summary>
    public static int CompareWildcard(string pattern, string text, bool ignoreCase) {
        if (ignoreCase) {
            pattern = pattern.ToUpper();
            text = text.ToUpper();
        }
        char[] patternChars = pattern.ToCharArray();
        char[] textChars = text.ToCharArray();
        int patternLength = patternChars.Length;
        int textLength = textChars.Length;
        int p = 0;
        int t = 0;
        while (p < patternLength) {
            if (t >= textLength) {
                // When the text is used up, only a single remaining trailing '*' still counts as a
                // match.
                if (patternChars[p] != '*' || p + 1 != patternLength) {
                    return 1;
                }
                return 0;
            }
            char current = patternChars[p];
            if (current == '*') {
                if (p + 1 == patternLength) {
                    return 0;
                }
                if (patternChars[p + 1] != '*') {
                    int start = t;
                    t = FindPatternMatch(patternChars, textChars, p + 1, start);
                    // Moves the segment search start forward one character at a time so the
                    // segment can match as late as possible. For "*a" against "aba", the first
                    // search returns 0, a later one returns 2, and that ends on the last
                    // character.
                    while (t < textLength - 1) {
                        int next = FindPatternMatch(patternChars, textChars, p + 1, ++start);
                        if (next >= textLength) {
                            break;
                        }
                        t = next;
                    }
                    // A segment search result of text.Length means the segment never matched. For
                    // "*bd" against "abc" the result is 3, so 1 is returned.
                    if (t >= textLength) {
                        return 1;
                    }
                    return t != textLength - 1 ? -1 : 0;
                }
                // For "**", t is decremented here and incremented below, so the text position
                // stays put while the second star is read.
                t--;
            } else if (current != '?') {
                // An escaped wildcard skips the tilde, so the following '*' or '?' is compared as
                // an ordinary character.
                if (current == '~' && p + 1 < patternLength && (patternChars[p + 1] == '*' || patternChars[p + 1] == '?')) {
                    p++;
                }
                if (patternChars[p] > textChars[t]) {
                    return 1;
                }
                if (patternChars[p] < textChars[t]) {
                    return -1;
                }
            }
            p++;
            t++;
        }
        // The pattern is exhausted, and any text left over makes the pattern sort lower.
        return t >= textLength ? 0 : -1;
    }

    /// <summary>
    /// Same walk as CompareWildcard, but it reports only whether the pattern matches the whole
    /// text. For "*bc" against "abc", FindPatternMatch returns 2, the last index, so the result is
    /// true.
    /// </summary>
    public static bool MatchWildcard(string pattern, string text, bool ignoreCase) {
        if (ignoreCase) {
            pattern = pattern.ToUpper();
            text = text.ToUpper();
        }
        char[] patternChars = pattern.ToCharArray();
        char[] textChars = text.ToCharArray();
        int patternLength = patternChars.Length;
        int textLength = textChars.Length;
        int p = 0;
        int t = 0;
        while (p < patternLength) {
            if (t >= textLength) {
                return patternChars[p] == '*' && p + 1 == patternLength;
            }
            char current = patternChars[p];
            if (current == '*') {
                if (p + 1 == patternLength) {
                    return true;
                }
                if (patternChars[p + 1] != '*') {
                    int start = t;
                    t = FindPatternMatch(patternChars, textChars, p + 1, start);
                    while (t < textLength - 1) {
                        int next = FindPatternMatch(patternChars, textChars, p + 1, ++start);
                        if (next >= textLength) {
                            break;
                        }
                        t = next;
                    }
                    if (t >= textLength) {
                        return false;
                    }
                    return t == textLength - 1;
                }
                t--;
            } else if (current != '?') {
                if (current == '~' && p + 1 < patternLength && (patternChars[p + 1] == '*' || patternChars[p + 1] == '?')) {
                    p++;
                }
                if (patternChars[p] != textChars[t]) {
                    return false;
                }
            }
            p++;
            t++;
        }
        return t >= textLength;
    }

    /// <summary>
    /// Builds the reversed string one UTF-16 char at a time.
    /// </summary>
    internal static string ReverseString(string value) {
        StringBuilder builder = new StringBuilder();
        char[] chars = value.ToCharArray();
        for (int i = chars.Length - 1; i >= 0; i--) {
            builder.Append(chars[i]);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Estimates text width by summing per-character widths from cached font metrics. Without a
    /// font it uses a default name at size 10. Each character width is truncated before it is
    /// added, so three characters of 5.7 give 15 rather than 17.
    /// </summary>
    internal static int MeasureStringWidthWithFont(string text, IFont font) {
        FontStyle style = FontStyle.Regular;
        float size = 10f;
        string fontName = RecordTableEnumerator.b("", 7);
        if (font != null) {
            if (font.IsBold) {
                style |= FontStyle.Bold;
            }
            if (font.IsItalic) {
                style |= FontStyle.Italic;
            }
            if (font.IsStrikethrough) {
                style |= FontStyle.Strikeout;
            }
            if (font.Underline != MellaRio.FontUnderlineType.None) {
                style |= FontStyle.Underline;
            }
            fontName = font.FontName;
            size = (float)font.Size;
        }
        CharacterMetrics metrics = FontHelper.apqt(fontName, style, false);
        int width = 0;
        for (int i = 0; i < text.Length; i++) {
            width += (int)metrics.zoq(text[i], size);
        }
        return width;
    }

    /// <summary>
    /// Returns a padded line height: the GDI+ font height times 1.1, rounded, plus 6. A height of
    /// 15 gives 17 + 6 = 23. The font size is truncated first, so 10.5 is measured as 10.
    /// </summary>
    internal static int GetFontLineHeight(Graphics graphics, IFont font) {
        FontStyle style = FontStyle.Regular;
        int size = 10;
        string fontName = RecordTableEnumerator.b("", 2);
        if (font != null) {
            if (font.IsBold) {
                style |= FontStyle.Bold;
            }
            if (font.IsItalic) {
                style |= FontStyle.Italic;
            }
            if (font.IsStrikethrough) {
                style |= FontStyle.Strikeout;
            }
            if (font.Underline != MellaRio.FontUnderlineType.None) {
                style |= FontStyle.Underline;
            }
            fontName = font.FontName;
            size = (int)font.Size;
        }
        Font drawingFont;
        try {
            drawingFont = new Font(fontName, (float)size, style, GraphicsUnit.Point);
        } catch {
            drawingFont = new Font(fontName, (float)size);
        }
        return (int)(drawingFont.GetHeight(graphics) * 1.1 + 0.5) + 6;
    }

    /// <summary>
    /// Returns the horizontal space that text needs at a given rotation in degrees. At 90 it uses
    /// the padded line height, and at 0 or 255 it uses the measured width reduced slightly.
    /// </summary>
    internal static int MeasureRotatedTextBounds(Graphics graphics, SizeF layoutArea, IFont font, int rotation, string text, int padding) {
        FontStyle style = FontStyle.Regular;
        int size = 10;
        string fontName = RecordTableEnumerator.b("", 13);
        if (font != null) {
            if (font.IsBold) {
                style |= FontStyle.Bold;
            }
            if (font.IsItalic) {
                style |= FontStyle.Italic;
            }
            if (font.IsStrikethrough) {
                style |= FontStyle.Strikeout;
            }
            if (font.Underline != MellaRio.FontUnderlineType.None) {
                style |= FontStyle.Underline;
            }
            fontName = font.FontName;
            size = (int)font.Size;
        }
        Font drawingFont;
        try {
            drawingFont = new Font(fontName, (float)size, style, GraphicsUnit.Point);
        } catch {
            drawingFont = new Font(fontName, (float)size);
        }
        if (rotation == 90) {
            return (int)(drawingFont.GetHeight(graphics) * 1.1 + 0.5) + 6;
        }
        SizeF textSize = graphics.MeasureString(text, drawingFont, layoutArea, (StringFormat)null);
        int result;
        if (rotation == 0 || rotation == 255) {
            // Widths under 400 shrink by 5 percent and wider ones by 20 pixels: 200 becomes 190
            // and 500 becomes 480.
            if (textSize.Width < 400f) {
                result = (int)(textSize.Width * 0.95);
            } else {
                result = (int)(textSize.Width - 20f);
            }
            return result;
        }
        // For other angles, the text width (with padding) and the line height are projected onto
        // the horizontal axis. At 45 degrees, width 100 and height 20 give 70.7 + 14.1 + 6.5,
        // which truncates to 91. Math.Abs makes negative angles behave like positive ones.
        int textWidth = (int)(textSize.Width + 0.5) + padding;
        int lineHeight = (int)(drawingFont.GetHeight(graphics) * 1.1 + 0.5);
        double angle = Math.PI * Math.Abs(rotation) / 180d;
        result = (int)(textWidth * Math.Cos(angle) + lineHeight * Math.Sin(angle) + 6.5);
        return result;
    }

    /// <summary>
    /// The length is in characters. UTF-16 mode reads two bytes per character, while ASCII mode
    /// reads one and turns bytes above 127 into '?'. If the stream ends early, fewer bytes are read
    /// and the string is shorter.
    /// </summary>
    internal static string ReadFixedText(BinaryReader reader, int length, bool unicode) {
        if (unicode) {
            byte[] unicodeBytes = reader.ReadBytes(length * 2);
            return Encoding.Unicode.GetString(unicodeBytes);
        }
        byte[] bytes = reader.ReadBytes(length);
        return Encoding.ASCII.GetString(bytes);
    }

    /// <summary>
    /// Returns a pair of flags: whether the pattern has an unescaped '*' or '?', and whether it has
    /// '~'-escaped ones. The scan stops at the first unescaped wildcard, so "~*a?" gives [true,
    /// false].
    /// </summary>
    private static bool[] GetWildcardFlags(char[] pattern) {
        bool hasEscapedWildcards = false;
        for (int i = 0; i < pattern.Length; i++) {
            char current = pattern[i];
            if (current == '*' || current == '?') {
                bool[] wildcardResult = new bool[2];
                wildcardResult[0] = true;
                return wildcardResult;
            }
            if (current == '~' && i + 1 < pattern.Length && (pattern[i + 1] == '*' || pattern[i + 1] == '?')) {
                hasEscapedWildcards = true;
                i++;
            }
        }
        bool[] result = new bool[2];
        result[1] = hasEscapedWildcards;
        return result;
    }

    /// <summary>
    /// Returns null when the pattern has no wildcards or escapes. When it has only escapes, it
    /// returns the pattern with those tildes removed, so "a~*b" becomes "a*b". Otherwise it returns
    /// an anchored Regex, so callers must check which type they received.
    /// </summary>
    public static object ConvertWildcardToRegex(string pattern, bool ignoreCase) {
        char[] chars = pattern.ToCharArray();
        bool[] flags = GetWildcardFlags(chars);
        bool hasWildcards = flags[0];
        bool hasEscapedWildcards = flags[1];
        if (!hasWildcards) {
            if (!hasEscapedWildcards) {
                return null;
            }
            StringBuilder literal = new StringBuilder(chars.Length);
            for (int i = 0; i < chars.Length; i++) {
                if (chars[i] == '~' && i + 1 < chars.Length && (chars[i + 1] == '*' || chars[i + 1] == '?')) {
                    i++;
                }
                literal.Append(chars[i]);
            }
            return literal.ToString();
        }
        StringBuilder expression = new StringBuilder(chars.Length + chars.Length / 2);
        expression.Append('^');
        for (int i = 0; i < chars.Length; i++) {
            char current = chars[i];
            switch (current) {
            // Regex metacharacters other than '*' and '?' are backslash-escaped so they match
            // literally.
            case '$':
            case '(':
            case ')':
            case '+':
            case '.':
            case '[':
            case '\\':
            case ']':
            case '^':
            case '{':
            case '|':
            case '}':
                expression.Append('\\');
                expression.Append(current);
                break;
            // An escaped wildcard becomes a literal in the regex, so "~?x*" turns into ^\?x.*$. A
            // tilde before anything else is kept as an ordinary character.
            case '~':
                if (i + 1 < chars.Length && (chars[i + 1] == '*' || chars[i + 1] == '?')) {
                    i++;
                    expression.Append('\\');
                    expression.Append(chars[i]);
                } else {
                    expression.Append(current);
                }
                break;
            case '*':
                expression.Append('.');
                expression.Append(current);
                break;
            case '?':
                expression.Append('.');
                break;
            default:
                expression.Append(current);
                break;
            }
        }
        // The closing anchor makes the expression match the whole input. For example, "a*b?.c"
        // becomes ^a.*b.\.c$.
        expression.Append('$');
        RegexOptions options = ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None;
        return new Regex(expression.ToString(), options);
    }
}
