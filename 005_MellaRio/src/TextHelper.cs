/*
 * Provides static text helpers for a spreadsheet layer. They split separator-delimited lines that
 * contain quoted fields, compare and match text against patterns in which * and ? are wildcards
 * and ~ escapes them, turn such patterns into regular expressions, read length-given strings from
 * a binary reader, and measure text in pixels with GDI+. The compare and match routines run the
 * same walk over pattern and text, and both call FindWildcardMatch to find where the part of the
 * pattern after a star can land. The measuring methods build a System.Drawing style from an
 * IFont's bold, italic, strikeout and underline flags, and use a default name and size when the
 * IFont is null.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;


internal class TextHelper
{
    /// <summary>
    /// Walks the characters and cuts a field at each separator found outside quotes. Inside a
    /// quoted run, separators are copied as text, a doubled quote yields one quote, and a single
    /// quote ends the run. For a,"b,c" with ',' the first field is a and the second collects b,c.
    /// </summary>
    internal static string[] SplitQuotedFields(string value, char separator)
    {
        // With no quote anywhere, a plain Split gives the same fields without the character walk.
        if (value.IndexOf('"') == -1)
        {
            return value.Split(new char[] { separator });
        }
        char[] chArray = value.ToCharArray();
        ArrayList list = new ArrayList();
        StringBuilder builder = new StringBuilder(chArray.Length);
        for (int i = 0; i < chArray.Length; i++)
        {
            if (chArray[i] == separator)
            {
                list.Add(builder.ToString());
                // Each field gets its own builder, sized to the whole input so it never has to
                // grow.
                builder = new StringBuilder(chArray.Length);
            }
            else if (chArray[i] != '"')
            {
                builder.Append(chArray[i]);
            }
            else
            {
                // Steps past the opening quote so that the quote itself is not appended.
                i++;
                while (i < chArray.Length)
                {
                    if (chArray[i] != '"')
                    {
                        builder.Append(chArray[i]);
                        i++;
                    }
                    else if ((i + 1) < chArray.Length && chArray[i + 1] == '"')
                    {
                        builder.Append('"');
                        i++;
                        i++;
                    }
                    else
                    {
                        // Leaves i on the closing quote, so the outer loop's increment steps past
                        // it and the quote is never appended. An unterminated quote instead runs
                        // the inner loop to the end of the input.
                        break;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Measures the pixel width of only the first character of a fixed sample string, laid out in a
    /// 100 by 100 box. If that width comes out as zero, it measures again with a fallback-named
    /// font of the same size.
    /// </summary>
    internal static int MeasureTextWidth(Graphics graphics, Font font)
    {
        // The cast truncates, so a size such as 0.9 also counts as zero and throws.
        if ((int)font.Size == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("\0\0\f=\v$-:?+\x3f&$2=# <n \x1c\x0f", 10));
        }
        string text = RecordTableEnumerator.b("\0\0\f=\v$-:?+\x3f&$2=# <n \x1c\x0f", 10);
        CharacterRange[] rangeArray = new CharacterRange[] { new CharacterRange(0, 1) };
        RectangleF layout = new RectangleF(0f, 0f, 100f, 100f);
        StringFormat format = new StringFormat();
        format.SetMeasurableCharacterRanges(rangeArray);
        Region[] regions = graphics.MeasureCharacterRanges(text, font, layout, format);
        int width = (int)regions[0].GetBounds(graphics).Width;
        if (width != 0)
        {
            return width;
        }
        // The using block disposes the fallback font once the recursive measurement has returned.
        using (Font fallback = new Font(RecordTableEnumerator.b("\0\0\x7ff\x1f|rx?vu\x75wb\x19\x1c\x12\x1d", 10), font.Size))
        {
            width = MeasureTextWidth(graphics, fallback);
        }
        return width;
    }

    /// <summary>
    /// Runs the same first-character measurement and zero-width fallback as MeasureTextWidth, with
    /// a different second argument to the string lookups and no check on the font size.
    /// </summary>
    internal static int MeasureLabelWidth(Graphics graphics, Font font)
    {
        string text = RecordTableEnumerator.b("\0\0\f=\v$-:?+\x3f&$2=# <n \x1c\x0f", 0x11);
        CharacterRange[] rangeArray = new CharacterRange[] { new CharacterRange(0, 1) };
        RectangleF layout = new RectangleF(0f, 0f, 100f, 100f);
        StringFormat format = new StringFormat();
        format.SetMeasurableCharacterRanges(rangeArray);
        Region[] regions = graphics.MeasureCharacterRanges(text, font, layout, format);
        int width = (int)regions[0].GetBounds(graphics).Width;
        if (width != 0)
        {
            return width;
        }
        using (Font fallback = new Font(RecordTableEnumerator.b("\0\0\x7ff\x1f|rx?vu\x75wb\x19\x1c\x12\x1d", 0x11), font.Size))
        {
            width = MeasureLabelWidth(graphics, fallback);
        }
        return width;
    }

    /// <summary>
    /// Searches text from textIndex for a spot where the pattern, from patternIndex, matches
    /// character for character up to the next star or the end of the pattern. It returns the index
    /// of the last matched text character. A value of text.Length or more means no match. For
    /// pattern *bc, text abc and indexes 1 and 0, 'b' anchors at 1, 'c' follows at 2, and the
    /// result is 2.
    /// </summary>
    internal static int FindWildcardMatch(char[] pattern, char[] text, int patternIndex, int textIndex)
    {
        bool matched = false;
        int textPos = 0;
        int patternPos = 0;
        while (textIndex < text.Length)
        {
            // Only a text position whose character equals the current pattern character is tried
            // as a start. '?' gets no special meaning here.
            if (pattern[patternIndex] == text[textIndex])
            {
                matched = true;
                textPos = textIndex + 1;
                patternPos = patternIndex + 1;
                while (patternPos < pattern.Length)
                {
                    if (pattern[patternPos] == '*')
                    {
                        if (patternPos + 1 != pattern.Length)
                        {
                            // Another star ends the literal run, so the rest of the pattern is
                            // searched from just past the text matched so far.
                            return FindWildcardMatch(pattern, text, patternPos + 1, textPos);
                        }
                        // A trailing star swallows the rest of the text, so the match is reported
                        // as reaching the last character.
                        return text.Length - 1;
                    }
                    if (textPos >= text.Length)
                    {
                        // The text ran out before the pattern did, and textPos equals text.Length,
                        // which callers read as failure.
                        return textPos;
                    }
                    if (pattern[patternPos] != text[textPos])
                    {
                        matched = false;
                        break;
                    }
                    patternPos++;
                    textPos++;
                }
                if (matched)
                {
                    return textPos - 1;
                }
            }
            textIndex++;
        }
        // When no start position works, the loop leaves textIndex at text.Length, which signals
        // failure.
        return textIndex;
    }

    /// <summary>
    /// Returns 0 when the text matches the pattern. Otherwise it returns 1 or -1, taken from the
    /// first differing literal character or from which side ran out. For pattern a*c and text abc,
    /// 'a' matches, the star sends FindWildcardMatch from position 1, it returns 2, the last index,
    /// and the result is 0.
    /// </summary>
    public static int CompareWithWildcards(string pattern, string text, bool ignoreCase)
    {
        if (ignoreCase)
        {
            // Both strings are upper-cased with the current culture before any character is
            // compared.
            pattern = pattern.ToUpper();
            text = text.ToUpper();
        }
        char[] chArray = pattern.ToCharArray();
        char[] chArray2 = text.ToCharArray();
        int patternLength = chArray.Length;
        int textLength = chArray2.Length;
        int index = 0;
        int textIndex = 0;
        while (index < patternLength)
        {
            if (textIndex >= textLength)
            {
                // Once the text is used up, only a single trailing star can still match the empty
                // rest. So ab* against ab gives 0, while abc against ab gives 1.
                if (chArray[index] != '*' || index + 1 != patternLength)
                {
                    return 1;
                }
                return 0;
            }
            char ch = chArray[index];
            if (ch == '*')
            {
                if (index + 1 == patternLength)
                {
                    return 0;
                }
                if (chArray[index + 1] != '*')
                {
                    int start = textIndex;
                    textIndex = FindWildcardMatch(chArray, chArray2, index + 1, start);
                    // Retries the search from each later start, keeping the last result that stays
                    // inside the text. This lets the part after the star line up with the end of
                    // the text.
                    while (textIndex < textLength - 1)
                    {
                        int next = FindWildcardMatch(chArray, chArray2, index + 1, ++start);
                        if (next >= textLength)
                        {
                            break;
                        }
                        textIndex = next;
                    }
                    if (textIndex >= textLength)
                    {
                        return 1;
                    }
                    // The star's tail ended before the last character, so text is left over and
                    // the result is -1.
                    if (textIndex != textLength - 1)
                    {
                        return -1;
                    }
                    return 0;
                }
                // A star followed by another star consumes no text. The decrement cancels the
                // increment below, so the next star sees the same position.
                textIndex--;
            }
            else if (ch != '?')
            {
                // ~ before * or ? makes that wildcard literal. The index moves onto it, and it is
                // compared like any other character.
                if (ch == '~' && index + 1 < patternLength && (chArray[index + 1] == '*' || chArray[index + 1] == '?'))
                {
                    index++;
                }
                // Compares ordinal char values, so the sign follows the first differing UTF-16
                // code unit.
                if (chArray[index] > chArray2[textIndex])
                {
                    return 1;
                }
                if (chArray[index] < chArray2[textIndex])
                {
                    return -1;
                }
            }
            index++;
            textIndex++;
        }
        // The pattern is exhausted. Any text left over makes the result -1.
        if (textIndex >= textLength)
        {
            return 0;
        }
        return -1;
    }

    /// <summary>
    /// Runs the same walk as CompareWithWildcards but reports only whether the text matches, so
    /// every non-zero case there becomes false here.
    /// </summary>
    public static bool MatchesWildcard(string pattern, string text, bool ignoreCase)
    {
        if (ignoreCase)
        {
            pattern = pattern.ToUpper();
            text = text.ToUpper();
        }
        char[] chArray = pattern.ToCharArray();
        char[] chArray2 = text.ToCharArray();
        int patternLength = chArray.Length;
        int textLength = chArray2.Length;
        int index = 0;
        int textIndex = 0;
        while (index < patternLength)
        {
            if (textIndex >= textLength)
            {
                // With the text used up, only a lone trailing star still matches.
                return chArray[index] == '*' && index + 1 == patternLength;
            }
            char ch = chArray[index];
            if (ch == '*')
            {
                if (index + 1 == patternLength)
                {
                    return true;
                }
                if (chArray[index + 1] != '*')
                {
                    int start = textIndex;
                    textIndex = FindWildcardMatch(chArray, chArray2, index + 1, start);
                    while (textIndex < textLength - 1)
                    {
                        int next = FindWildcardMatch(chArray, chArray2, index + 1, ++start);
                        if (next >= textLength)
                        {
                            break;
                        }
                        textIndex = next;
                    }
                    if (textIndex >= textLength)
                    {
                        return false;
                    }
                    // A match must end exactly on the last text character.
                    return textIndex == textLength - 1;
                }
                // Consecutive stars share one text position, as in CompareWithWildcards.
                textIndex--;
            }
            else if (ch != '?')
            {
                if (ch == '~' && index + 1 < patternLength && (chArray[index + 1] == '*' || chArray[index + 1] == '?'))
                {
                    index++;
                }
                if (chArray[index] != chArray2[textIndex])
                {
                    return false;
                }
            }
            index++;
            textIndex++;
        }
        return textIndex >= textLength;
    }

    /// <summary>
    /// Reverses the string one UTF-16 code unit at a time. An empty string gives an empty result.
    /// </summary>
    internal static string ReverseString(string value)
    {
        StringBuilder builder = new StringBuilder();
        char[] chArray = value.ToCharArray();
        int index = chArray.Length - 1;
        while (index >= 0)
        {
            builder.Append(chArray[index]);
            index--;
        }
        return builder.ToString();
    }

    /// <summary>
    /// Sums the per-character values that zpp returns on the FontFamilyInfo from FontFactory.aprr.
    /// When font is null, a default name and size 10 are used.
    /// </summary>
    internal static int MeasureStringWidth(string text, IFont font)
    {
        FontStyle style = FontStyle.Regular;
        float size = 10f;
        string fontName = RecordTableEnumerator.b("\0\0\x7ff\x1f|rx?vu\x75wb\x19\x1c\x12\x1d", 9);
        if (font != null)
        {
            if (font.IsBold)
            {
                style |= FontStyle.Bold;
            }
            if (font.IsItalic)
            {
                style |= FontStyle.Italic;
            }
            if (font.IsStrikethrough)
            {
                style |= FontStyle.Strikeout;
            }
            if (font.Underline != FontUnderlineType.None)
            {
                style |= FontStyle.Underline;
            }
            fontName = font.FontName;
            size = (float)font.Size;
        }
        FontFamilyInfo fontInfo = FontFactory.aprr(fontName, style, false);
        int width = 0;
        for (int index = 0; index < text.Length; index++)
        {
            // Each character's value is truncated before it is added, so fractions are dropped per
            // character and not once for the total.
            width += (int)fontInfo.zpp(text[index], size);
        }
        return width;
    }

    /// <summary>
    /// Returns the font's line height at the graphics resolution, scaled by 1.1, rounded, plus 6
    /// pixels. A 15-pixel height gives 16.5 + 0.5 = 17, then 23. The size is truncated to whole
    /// points, so 10.5 becomes 10.
    /// </summary>
    internal static int GetFontHeight(Graphics graphics, IFont font)
    {
        FontStyle style = FontStyle.Regular;
        int size = 10;
        string fontName = RecordTableEnumerator.b("\0\0\f=\v$-:?+\x3f&$2=# <n \x1c\x0f", 13);
        if (font != null)
        {
            if (font.IsBold)
            {
                style |= FontStyle.Bold;
            }
            if (font.IsItalic)
            {
                style |= FontStyle.Italic;
            }
            if (font.IsStrikethrough)
            {
                style |= FontStyle.Strikeout;
            }
            if (font.Underline != FontUnderlineType.None)
            {
                style |= FontStyle.Underline;
            }
            fontName = font.FontName;
            size = (int)font.Size;
        }
        Font measureFont;
        try
        {
            measureFont = new Font(fontName, (float)size, style, GraphicsUnit.Point);
        }
        catch
        {
            measureFont = new Font(fontName, (float)size);
        }
        return (int)(measureFont.GetHeight(graphics) * 1.1 + 0.5) + 6;
    }

    /// <summary>
    /// Returns an extent for text at a rotation. At 90 it is the line height plus padding. At 0 and
    /// 0xff it is the measured width, slightly reduced. At other angles the width plus indent and
    /// the line height are projected through the angle.
    /// </summary>
    private static int MeasureRotatedTextInRectangle(Graphics graphics, RectangleF layout, Font font, int rotation, string text, int indent)
    {
        if (rotation == 90)
        {
            return (int)(font.GetHeight(graphics) * 1.1 + 0.5) + 6;
        }
        CharacterRange[] rangeArray = new CharacterRange[] { new CharacterRange(0, text.Length) };
        StringFormat format = new StringFormat();
        format.SetMeasurableCharacterRanges(rangeArray);
        Region[] regionArray = graphics.MeasureCharacterRanges(text, font, layout, format);
        RectangleF bounds = regionArray[0].GetBounds(graphics);
        if (rotation == 0 || rotation == 0xff)
        {
            // Below 400 pixels the width is scaled by 0.95, otherwise 20 is subtracted, and both
            // give 380 at exactly 400. For example, 200 becomes 190 and 500 becomes 480.
            if (bounds.Width < 400f)
            {
                return (int)(bounds.Width * 0.95);
            }
            return (int)(bounds.Width - 20f);
        }
        int textWidth = ((int)(bounds.Width + 0.5)) + indent;
        int textHeight = (int)(font.GetHeight(graphics) * 1.1 + 0.5);
        // Math.Abs makes a negative rotation give the same extent as the positive one. With a
        // width of 100, a height of 20 and an angle of 45, the result is 70.71 + 14.14 + 6.5,
        // which truncates to 91.
        double angle = (3.1415926535897931 * Math.Abs(rotation)) / 180.0;
        return (int)((textWidth * Math.Cos(angle)) + (textHeight * Math.Sin(angle)) + 6.5);
    }

    /// <summary>
    /// Builds a Font from the IFont the way GetFontHeight does, then applies the same rotation
    /// branches as MeasureRotatedTextInRectangle. The text is sized with MeasureString inside
    /// layoutArea, not with character ranges.
    /// </summary>
    internal static int MeasureRotatedTextSize(Graphics graphics, SizeF layoutArea, IFont font, int rotation, string text, int indent)
    {
        FontStyle style = FontStyle.Regular;
        int size = 10;
        string familyName = RecordTableEnumerator.b("\0\0\f=\v$-:?+\x3f&$2=# <n \x1c\x0f", 19);
        if (font != null)
        {
            if (font.IsBold)
            {
                style |= FontStyle.Bold;
            }
            if (font.IsItalic)
            {
                style |= FontStyle.Italic;
            }
            if (font.IsStrikethrough)
            {
                style |= FontStyle.Strikeout;
            }
            if (font.Underline != FontUnderlineType.None)
            {
                style |= FontStyle.Underline;
            }
            familyName = font.FontName;
            size = (int)font.Size;
        }
        Font measureFont;
        try
        {
            measureFont = new Font(familyName, (float)size, style, GraphicsUnit.Point);
        }
        catch
        {
            measureFont = new Font(familyName, (float)size);
        }
        if (rotation == 90)
        {
            return (int)(measureFont.GetHeight(graphics) * 1.1 + 0.5) + 6;
        }
        SizeF measured = graphics.MeasureString(text, measureFont, layoutArea, null);
        if (rotation == 0 || rotation == 0xff)
        {
            if (measured.Width < 400f)
            {
                return (int)(measured.Width * 0.95);
            }
            return (int)(measured.Width - 20f);
        }
        int textWidth = ((int)(measured.Width + 0.5)) + indent;
        int textHeight = (int)(measureFont.GetHeight(graphics) * 1.1 + 0.5);
        double angle = (3.1415926535897931 * Math.Abs(rotation)) / 180.0;
        return (int)((textWidth * Math.Cos(angle)) + (textHeight * Math.Sin(angle)) + 6.5);
    }

    /// <summary>
    /// Here length counts characters, so a Unicode string reads two bytes per character as UTF-16
    /// little-endian. Otherwise one byte per character is decoded as ASCII, where bytes above 127
    /// become '?'. If the stream ends early, ReadBytes returns fewer bytes and the string is
    /// shorter.
    /// </summary>
    internal static string ReadEncodedString(BinaryReader reader, int length, bool isUnicode)
    {
        if (isUnicode)
        {
            byte[] buffer2 = reader.ReadBytes(length * 2);
            return Encoding.Unicode.GetString(buffer2);
        }
        byte[] bytes = reader.ReadBytes(length);
        return Encoding.ASCII.GetString(bytes);
    }

    /// <summary>
    /// Returns two flags. The first is true as soon as an unescaped * or ? appears, and the second
    /// is then false. The second is true when only escaped forms such as ~* or ~? occur.
    /// </summary>
    private static bool[] AnalyzePattern(char[] chars)
    {
        bool hasEscape = false;
        for (int index = 0; index < chars.Length; index++)
        {
            char ch = chars[index];
            if (ch == '*' || ch == '?')
            {
                return new bool[] { true, false };
            }
            if (ch == '~' && (index + 1) < chars.Length && (chars[index + 1] == '*' || chars[index + 1] == '?'))
            {
                hasEscape = true;
                // Skips the escaped wildcard so that it is not counted as a real one.
                index++;
            }
        }
        return new bool[] { false, hasEscape };
    }

    /// <summary>
    /// Returns an anchored Regex when the pattern has real wildcards. It returns the pattern with
    /// its ~ escapes removed when there are only escaped wildcards, and null when neither kind
    /// appears. For example, a.b* becomes ^a\.b.*$, and ~*x becomes the string *x.
    /// </summary>
    public static object WildcardToRegex(string pattern, bool ignoreCase)
    {
        char[] chars = pattern.ToCharArray();
        bool[] expressionFlag = AnalyzePattern(chars);
        bool flag = expressionFlag[0];
        bool flag2 = expressionFlag[1];
        if (flag)
        {
            // Reserves room for roughly half again the pattern length, to cover the added
            // backslashes and dots.
            StringBuilder builder = new StringBuilder(chars.Length + chars.Length / 2);
            builder.Append('^');
            for (int index = 0; index < chars.Length; index++)
            {
                char ch = chars[index];
                switch (ch)
                {
                    // Regex metacharacters other than * and ? are escaped so that they match
                    // themselves.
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
                        builder.Append('\\');
                        builder.Append(ch);
                        break;
                    case '~':
                        // ~* or ~? turns into an escaped literal, while a ~ before any other
                        // character is kept as it is.
                        if (index + 1 < chars.Length && (chars[index + 1] == '*' || chars[index + 1] == '?'))
                        {
                            index++;
                            builder.Append('\\');
                            builder.Append(chars[index]);
                        }
                        else
                        {
                            builder.Append(ch);
                        }
                        break;
                    case '*':
                        builder.Append('.');
                        builder.Append(ch);
                        break;
                    case '?':
                        builder.Append('.');
                        break;
                    default:
                        builder.Append(ch);
                        break;
                }
            }
            builder.Append('$');
            RegexOptions options = ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None;
            return new Regex(builder.ToString(), options);
        }
        // With no wildcards of either kind there is nothing to convert, and null is returned.
        if (!flag2)
        {
            return null;
        }
        StringBuilder builder2 = new StringBuilder(chars.Length);
        for (int index = 0; index < chars.Length; index++)
        {
            if (chars[index] == '~' && (index + 1) < chars.Length && (chars[index + 1] == '*' || chars[index + 1] == '?'))
            {
                index++;
            }
            builder2.Append(chars[index]);
        }
        return builder2.ToString();
    }
}
