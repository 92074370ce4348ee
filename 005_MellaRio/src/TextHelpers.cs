/*
 * Provides static text helpers with no shared state. One group splits delimited text with quoted
 * fields and reads fixed-length strings from a BinaryReader. A second group matches wildcard
 * patterns: CompareWithWildcards and WildcardMatch walk a pattern against text and hand each run
 * after a '*' to MatchWildcardIndex. ConvertWildcardToRegex uses AnalyzeWildcards to decide
 * whether to build an anchored Regex. The rest measures text with GDI+, turning IFont flags into a
 * FontStyle and padding heights and rotated extents with fixed factors.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Drawing;
using MellaRio;
using MellaRio.Core;

internal class TextHelpers
{
    /// <summary>
    /// Splits text on one separator character. A double quote opens a quoted section in which
    /// separators are kept as data and a doubled quote stands for one literal quote, so a,"b,c"
    /// carries b,c as its second field.
    /// </summary>
    internal static string[] SplitQuotedFields(string text, char separator)
    {
        // Text with no quote character takes the String.Split fast path, which keeps empty fields,
        // so a,,b yields three fields.
        if (text.IndexOf('"') == -1)
        {
            return text.Split(new char[] { separator });
        }

        char[] array = text.ToCharArray();
        ArrayList arrayList = new ArrayList();
        StringBuilder stringBuilder = new StringBuilder(array.Length);
        int i = 0;

        while (i < array.Length)
        {
            if (array[i] == separator)
            {
                arrayList.Add(stringBuilder.ToString());
                // Each field gets a fresh builder sized to the whole input, so appends never have
                // to grow it.
                stringBuilder = new StringBuilder(array.Length);
            }
            else if (array[i] != '"')
            {
                stringBuilder.Append(array[i]);
            }
            else
            {
                // Step past the opening quote; the inner loop then copies characters until it
                // reaches an unpaired closing quote.
                i++;

                while (i < array.Length)
                {
                    if (array[i] != '"')
                    {
                        stringBuilder.Append(array[i]);
                        i++;
                    }
                    else if (i + 1 < array.Length && array[i + 1] == '"')
                    {
                        // Two quotes inside a quoted section emit one quote and consume both
                        // characters, so "say ""hi""" gives say "hi".
                        stringBuilder.Append('"');
                        i++;
                        i++;
                    }
                    else
                    {
                        // A lone quote closes the section; leaving i on it lets the increment at
                        // the end of the outer loop step over it.
                        break;
                    }
                }
            }

            i++;
        }

        return null;
    }

    /// <summary>
    /// Measures the bounds of the first character range of a sample string laid out in a 100 by 100
    /// box and returns the width truncated to whole pixels. Throws ArgumentException when the size
    /// truncates to zero, for example 0.5 point. When the measured width is zero, it repeats the
    /// measurement with a fallback font of the same size and returns that result.
    /// </summary>
    internal static int MeasureFontWidth(Graphics graphics, Font font)
    {
        if ((int)font.Size == 0)
        {
            throw new ArgumentException("");
        }

        string text = "";

        CharacterRange[] characterRanges = new CharacterRange[1]
        {
            new CharacterRange(0, 1)
        };

        RectangleF layoutRect = new RectangleF(0f, 0f, 100f, 100f);

        StringFormat stringFormat = new StringFormat();
        stringFormat.SetMeasurableCharacterRanges(characterRanges);

        Region[] regions = graphics.MeasureCharacterRanges(text, font, layoutRect, stringFormat);
        RectangleF bounds = regions[0].GetBounds(graphics);
        int width = (int)bounds.Width;

        if (width != 0)
        {
            return width;
        }

        // The fallback font is disposed right after the recursive call, since the measurement has
        // already been reduced to an int.
        using (Font fallbackFont = new Font("", font.Size))
        {
            width = MeasureFontWidth(graphics, fallbackFont);
        }

        return width;
    }

    /// <summary>
    /// Follows the same steps as MeasureFontWidth, but without the zero-size check before the
    /// fallback font is built.
    /// </summary>
    internal static int MeasureSampleTextWidth(Graphics graphics, Font font)
    {
        string text = "";

        CharacterRange[] characterRanges = new CharacterRange[1]
        {
            new CharacterRange(0, 1)
        };

        RectangleF layoutRect = new RectangleF(0f, 0f, 100f, 100f);

        StringFormat stringFormat = new StringFormat();
        stringFormat.SetMeasurableCharacterRanges(characterRanges);

        Region[] regions = graphics.MeasureCharacterRanges(text, font, layoutRect, stringFormat);
        RectangleF bounds = regions[0].GetBounds(graphics);
        int width = (int)bounds.Width;

        if (width != 0)
        {
            return width;
        }

        using (Font fallbackFont = new Font("", font.Size))
        {
            width = MeasureSampleTextWidth(graphics, fallbackFont);
        }

        return width;
    }

    /// <summary>
    /// Scans text from textIndex for the first position where pattern[patternIndex] matches and the
    /// following pattern characters match literally up to the next '*' or the end of the pattern.
    /// Returns the index of the last text character in that run. A trailing '*' gives text.Length -
    /// 1, a '*' in the middle recurses from the next pattern character, and text.Length is returned
    /// when no run fits. For pattern a*c and text xbc, from pattern index 2 and text index 0, the c
    /// matches at 2 and 2 is returned.
    /// </summary>
    internal static int MatchWildcardIndex(char[] pattern, char[] text, int patternIndex, int textIndex)
    {
        while (textIndex < text.Length)
        {
            if (pattern[patternIndex] == text[textIndex])
            {
                bool matched = true;
                int textPos = textIndex + 1;
                int patternPos = patternIndex + 1;

                while (patternPos < pattern.Length)
                {
                    if (pattern[patternPos] == '*')
                    {
                        if (patternPos + 1 == pattern.Length)
                        {
                            return text.Length - 1;
                        }

                        return MatchWildcardIndex(pattern, text, patternPos + 1, textPos);
                    }

                    if (textPos >= text.Length)
                    {
                        // If the text runs out partway through a run, text.Length is returned, and
                        // callers read that as no match.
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
                    // textPos already points one past the last compared character, so subtracting
                    // one reports the last matched index.
                    return textPos - 1;
                }
            }

            textIndex++;
        }

        return textIndex;
    }

    /// <summary>
    /// Walks pattern and text one character at a time. Returns 0 when the pattern matches;
    /// otherwise returns -1 or 1 from the first differing character or from which string ends
    /// first. '?' matches any one character, '*' matches any run, and '~' before '*' or '?' makes
    /// that character literal. With ignoreCase both strings are upper-cased first, and comparisons
    /// stay ordinal on the char values.
    /// </summary>
    public static int CompareWithWildcards(string pattern, string text, bool ignoreCase)
    {
        if (ignoreCase)
        {
            pattern = pattern.ToUpper();
            text = text.ToUpper();
        }

        char[] patternChars = pattern.ToCharArray();
        char[] textChars = text.ToCharArray();
        int patternLength = patternChars.Length;
        int textLength = textChars.Length;
        int patternIndex = 0;
        int textIndex = 0;

        while (true)
        {
            // has the first string reached its end
            if (patternIndex >= patternLength)
            {
                // Once the pattern is used up, the result is a match only if the text is used up
                // too; leftover text makes the pattern sort lower, so ab against abc gives -1.
                if (textIndex >= textLength)
                {
                    return 0;
                }

                return -1;
            }

            if (textIndex >= textLength)
            {
                // Once the text is used up, only a lone trailing '*' still matches; any other
                // remaining pattern sorts higher, so abc against ab gives 1.
                if (patternChars[patternIndex] == '*' && patternIndex + 1 == patternLength)
                {
                    return 0;
                }

                return 1;
            }

            char c = patternChars[patternIndex];

            if (c == '*')
            {
                // A trailing '*' absorbs the rest of the text.
                if (patternIndex + 1 == patternLength)
                {
                    return 0;
                }

                if (patternChars[patternIndex + 1] != '*')
                {
                    // Finds the first match of the part after the '*', then retries from each
                    // later start and keeps the last result that stays inside the text, so the
                    // literal tail lines up with the end of the text. For a*c against acbc, the
                    // first search stops at 1, the retry from 2 finds the c at 3, and 3 equals
                    // textLength - 1, giving 0.
                    int start = textIndex;
                    textIndex = MatchWildcardIndex(patternChars, textChars, patternIndex + 1, start);
                    while (textIndex < textLength - 1)
                    {
                        int next = MatchWildcardIndex(patternChars, textChars, patternIndex + 1, ++start);
                        if (next >= textLength)
                        {
                            break;
                        }
                        textIndex = next;
                    }

                    // A result of text.Length or more means the tail was never found and gives 1.
                    // Ending exactly on the last character is a match, and ending earlier leaves
                    // text unmatched and gives -1.
                    if (textIndex >= textLength)
                    {
                        return 1;
                    }

                    if (textIndex == textLength - 1)
                    {
                        return 0;
                    }

                    return -1;
                }

                // For a doubled '*', stepping the text index back makes the shared increments
                // advance only the pattern, which folds ** into a single star.
                textIndex--;
            }
            else if (c != '?')
            {
                // Skips the tilde so the escaped '*' or '?' after it is compared as an ordinary
                // character.
                if (c == '~' && patternIndex + 1 < patternLength
                    && (patternChars[patternIndex + 1] == '*' || patternChars[patternIndex + 1] == '?'))
                {
                    patternIndex++;
                }

                // check single characters
                if (patternChars[patternIndex] > textChars[textIndex])
                {
                    return 1;
                }

                if (patternChars[patternIndex] < textChars[textIndex])
                {
                    return -1;
                }
            }

            // A '?' reaches here directly, consuming one character from each string without
            // comparing them.
            patternIndex++;
            textIndex++;
        }
    }

    /// <summary>
    /// Runs the same walk as CompareWithWildcards but reduces it to a yes or no answer. It returns
    /// true exactly where that method returns 0; for example, ab?d against ABxD with ignoreCase is
    /// true.
    /// </summary>
    public static bool WildcardMatch(string pattern, string text, bool ignoreCase)
    {
        if (ignoreCase)
        {
            pattern = pattern.ToUpper();
            text = text.ToUpper();
        }

        char[] patternChars = pattern.ToCharArray();
        char[] textChars = text.ToCharArray();
        int patternLength = patternChars.Length;
        int textLength = textChars.Length;
        int patternIndex = 0;
        int textIndex = 0;

        while (true)
        {
            // has the first string reached its end
            if (patternIndex >= patternLength)
            {
                return textIndex >= textLength;
            }

            if (textIndex >= textLength)
            {
                return patternChars[patternIndex] == '*' && patternIndex + 1 == patternLength;
            }

            char c = patternChars[patternIndex];

            if (c == '*')
            {
                if (patternIndex + 1 == patternLength)
                {
                    return true;
                }

                if (patternChars[patternIndex + 1] != '*')
                {
                    int start = textIndex;
                    textIndex = MatchWildcardIndex(patternChars, textChars, patternIndex + 1, start);
                    while (textIndex < textLength - 1)
                    {
                        int next = MatchWildcardIndex(patternChars, textChars, patternIndex + 1, ++start);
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

                    // The tail must end on the last text character; ending earlier leaves
                    // characters that nothing in the pattern consumes.
                    return textIndex == textLength - 1;
                }

                textIndex--;
            }
            else if (c != '?')
            {
                if (c == '~' && patternIndex + 1 < patternLength
                    && (patternChars[patternIndex + 1] == '*' || patternChars[patternIndex + 1] == '?'))
                {
                    patternIndex++;
                }

                // check single characters
                if (patternChars[patternIndex] != textChars[textIndex])
                {
                    return false;
                }
            }

            patternIndex++;
            textIndex++;
        }
    }

    /// <summary>
    /// Reverses the string one char at a time, walking the array down from its last index; an empty
    /// input gives an empty result.
    /// </summary>
    internal static string ReverseString(string text)
    {
        StringBuilder stringBuilder = new StringBuilder();
        char[] array = text.ToCharArray();
        int index = array.Length - 1;

        while (index >= 0)
        {
            stringBuilder.Append(array[index]);
            index--;
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Builds a FontStyle from the IFont flags, using regular style and size 10 when font is null,
    /// then sums the per-character glyph sizes from the metrics. Each size is truncated before it
    /// is added, so three characters of 6.7 each total 18, not 20.
    /// </summary>
    internal static int MeasureStringWidth(string text, IFont font)
    {
        FontStyle fontStyle = FontStyle.Regular;
        float size = 10f;
        string fontName = "";

        if (font != null)
        {
            if (font.IsBold)
            {
                fontStyle |= FontStyle.Bold;
            }

            if (font.IsItalic)
            {
                fontStyle |= FontStyle.Italic;
            }

            if (font.IsStrikethrough)
            {
                fontStyle |= FontStyle.Strikeout;
            }

            if (font.Underline != FontUnderlineType.None)
            {
                fontStyle |= FontStyle.Underline;
            }

            fontName = font.FontName;
            size = (float)font.Size;
        }

        GlyphMetrics metrics = FontFactory2.GetGlyphMetrics(fontName, fontStyle, false);
        int width = 0;

        for (int i = 0; i < text.Length; i++)
        {
            width += (int)metrics.GetCharGlyphSize(text[i], size);
        }

        return width;
    }

    /// <summary>
    /// Converts the IFont to a GDI+ Font in points, with the size truncated to an int. Returns the
    /// line height padded by 10 percent, rounded, plus 6, so a 15 pixel line height gives 23.
    /// </summary>
    internal static int GetFontHeight(Graphics graphics, IFont font)
    {
        FontStyle fontStyle = FontStyle.Regular;
        int size = 10;
        string fontName = "";

        if (font != null)
        {
            if (font.IsBold)
            {
                fontStyle |= FontStyle.Bold;
            }

            if (font.IsItalic)
            {
                fontStyle |= FontStyle.Italic;
            }

            if (font.IsStrikethrough)
            {
                fontStyle |= FontStyle.Strikeout;
            }

            if (font.Underline != FontUnderlineType.None)
            {
                fontStyle |= FontStyle.Underline;
            }

            fontName = font.FontName;
            size = (int)font.Size;
        }

        Font drawingFont;

        // Font construction can throw, for example when the family does not offer the requested
        // style; the catch then retries without a style.
        try
        {
            drawingFont = new Font(fontName, size, fontStyle, GraphicsUnit.Point);
        }
        catch
        {
            drawingFont = new Font(fontName, size);
        }

        return (int)(drawingFont.GetHeight(graphics) * 1.1 + 0.5) + 6;
    }

    /// <summary>
    /// Returns the horizontal extent of text drawn at a rotation given in degrees. Rotation 90
    /// gives the padded line height, as GetFontHeight does. Rotations 0 and 255 give the measured
    /// width, trimmed by 5 percent below 400 pixels and by 20 pixels above. Other angles project
    /// the width plus padding and the padded line height onto the horizontal: with rotation 45,
    /// width 100, padding 0 and height 20, that is 100·0.707 + 20·0.707 + 6.5, truncated to 91.
    /// </summary>
    private static int MeasureRotatedTextExtent(Graphics graphics, RectangleF layoutRect, Font font, int rotation, string text, int padding)
    {
        if (rotation == 90)
        {
            return (int)(font.GetHeight(graphics) * 1.1 + 0.5) + 6;
        }

        CharacterRange[] characterRanges = new CharacterRange[1]
        {
            new CharacterRange(0, text.Length)
        };
        StringFormat stringFormat = new StringFormat();
        stringFormat.SetMeasurableCharacterRanges(characterRanges);
        Region[] regions = graphics.MeasureCharacterRanges(text, font, layoutRect, stringFormat);
        RectangleF bounds = regions[0].GetBounds(graphics);

        if (rotation == 0 || rotation == 255)
        {
            if (bounds.Width < 400f)
            {
                return (int)(bounds.Width * 0.95);
            }

            return (int)(bounds.Width - 20f);
        }

        int width = (int)(bounds.Width + 0.5) + padding;
        int height = (int)(font.GetHeight(graphics) * 1.1 + 0.5);
        // Math.Abs gives a negative rotation the same extent as the matching positive one.
        double angle = Math.PI * Math.Abs(rotation) / 180.0;
        return (int)(width * Math.Cos(angle) + height * Math.Sin(angle) + 6.5);
    }

    /// <summary>
    /// Builds the GDI+ font from the IFont as GetFontHeight does, then measures with MeasureString
    /// inside layoutArea instead of with character ranges. It applies the same rotation rules and
    /// padding as the private overload.
    /// </summary>
    internal static int MeasureRotatedTextExtent(Graphics graphics, SizeF layoutArea, IFont font, int rotation, string text, int padding)
    {
        FontStyle fontStyle = FontStyle.Regular;
        int size = 10;
        string fontName = "";

        if (font != null)
        {
            if (font.IsBold)
            {
                fontStyle |= FontStyle.Bold;
            }

            if (font.IsItalic)
            {
                fontStyle |= FontStyle.Italic;
            }

            if (font.IsStrikethrough)
            {
                fontStyle |= FontStyle.Strikeout;
            }

            if (font.Underline != FontUnderlineType.None)
            {
                fontStyle |= FontStyle.Underline;
            }

            fontName = font.FontName;
            size = (int)font.Size;
        }

        Font drawingFont;

        try
        {
            drawingFont = new Font(fontName, size, fontStyle, GraphicsUnit.Point);
        }
        catch
        {
            drawingFont = new Font(fontName, size);
        }

        if (rotation == 90)
        {
            return (int)(drawingFont.GetHeight(graphics) * 1.1 + 0.5) + 6;
        }

        SizeF textSize = graphics.MeasureString(text, drawingFont, layoutArea, null);

        if (rotation == 0 || rotation == 255)
        {
            int result;

            if (textSize.Width < 400f)
            {
                result = (int)(textSize.Width * 0.95);
            }
            else
            {
                result = (int)(textSize.Width - 20f);
            }

            return result;
        }

        int width = (int)(textSize.Width + 0.5) + padding;
        int height = (int)(drawingFont.GetHeight(graphics) * 1.1 + 0.5);
        double angle = Math.PI * Math.Abs(rotation) / 180.0;
        return (int)(width * Math.Cos(angle) + height * Math.Sin(angle) + 6.5);
    }

    /// <summary>
    /// Reads length characters, at two bytes each as UTF-16 little-endian when isUnicode and one
    /// ASCII byte each otherwise. ReadBytes returns fewer bytes at the end of the stream, so the
    /// result can be shorter than length.
    /// </summary>
    internal static string ReadFixedString(BinaryReader reader, int length, bool isUnicode)
    {
        if (isUnicode)
        {
            byte[] bytes = reader.ReadBytes(length * 2);
            return Encoding.Unicode.GetString(bytes);
        }

        byte[] bytes2 = reader.ReadBytes(length);
        return Encoding.ASCII.GetString(bytes2);
    }

    /// <summary>
    /// Returns two flags: whether the pattern holds an unescaped '*' or '?', and whether it holds a
    /// tilde-escaped one. The scan stops at the first unescaped wildcard, so the second flag is
    /// false whenever the first is true; for a~*b? the result is true, false.
    /// </summary>
    private static bool[] AnalyzeWildcards(char[] pattern)
    {
        bool hasEscapedWildcards = false;
        int i = 0;

        while (i < pattern.Length)
        {
            char c = pattern[i];

            if (c == '*' || c == '?')
            {
                return new bool[] { true, false };
            }

            if (c == '~' && i + 1 < pattern.Length
                && (pattern[i + 1] == '*' || pattern[i + 1] == '?'))
            {
                hasEscapedWildcards = true;
                // Skips the escaped character so that ~* is not also counted as an unescaped '*'.
                i++;
            }

            i++;
        }

        return new bool[]
        {
            false, hasEscapedWildcards
        };
    }

    /// <summary>
    /// Returns a Regex when the pattern has an unescaped wildcard, null when it has no wildcard of
    /// either kind, and a string when only tilde-escaped wildcards occur, so callers must check the
    /// runtime type.
    /// </summary>
    public static object ConvertWildcardToRegex(string pattern, bool ignoreCase)
    {
        char[] array = pattern.ToCharArray();
        bool[] flags = AnalyzeWildcards(array);
        bool hasWildcards = flags[0];
        bool hasEscapedWildcards = flags[1];

        if (hasWildcards)
        {
            // A capacity of one and a half times the pattern length leaves room for the added
            // backslashes and anchors.
            StringBuilder stringBuilder = new StringBuilder(array.Length + array.Length / 2);
            // The ^ and $ anchors make the regex match the whole input, as the wildcard walkers
            // require.
            stringBuilder.Append('^');

            for (int i = 0; i < array.Length; i++)
            {
                char c = array[i];

                switch (c)
                {
                    // Regex metacharacters are backslash-escaped so they match literally; a.b*
                    // becomes ^a\.b.*$.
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
                        stringBuilder.Append('\\');
                        stringBuilder.Append(c);
                        break;
                    case '~':
                        // An escaped wildcard becomes a regex-escaped literal, so ~? becomes \?; a
                        // tilde before any other character stays a plain tilde.
                        if (i + 1 < array.Length && (array[i + 1] == '*' || array[i + 1] == '?'))
                        {
                            i++;
                            stringBuilder.Append('\\');
                            stringBuilder.Append(array[i]);
                        }
                        else
                        {
                            stringBuilder.Append(c);
                        }
                        break;
                    case '*':
                        stringBuilder.Append('.');
                        stringBuilder.Append(c);
                        break;
                    case '?':
                        stringBuilder.Append('.');
                        break;
                    default:
                        stringBuilder.Append(c);
                        break;
                }
            }

            stringBuilder.Append('$');
            string regexPattern = stringBuilder.ToString();
            return new Regex(regexPattern, ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
        }

        if (!hasEscapedWildcards)
        {
            return null;
        }

        StringBuilder unescaped = new StringBuilder(array.Length);
        int j = 0;

        while (j < array.Length)
        {
            if (array[j] == '~' && j + 1 < array.Length
                && (array[j + 1] == '*' || array[j + 1] == '?'))
            {
                j++;
                unescaped.Append(array[j]);
            }

            j++;
        }

        return unescaped.ToString();
    }
}
