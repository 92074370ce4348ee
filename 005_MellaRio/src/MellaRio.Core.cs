/*
 * Provides static text and font helpers for spreadsheet work: splitting delimited lines that
 * contain quoted fields, measuring glyph, cell and rotated-text sizes with System.Drawing,
 * matching spreadsheet-style wildcards ('*', '?', '~' escape), and reading fixed-length strings.
 * Most methods stand alone. ComputeFontScaleMetrics calls MeasureTextWidth and MeasureSampleWidth.
 * CompareWildcardOrder and MatchWildcard both hand every '*' to FindWildcardMatch, and
 * BuildWildcardRegex relies on ScanWildcards. The only shared state is the family table kept in
 * LookupTables2.bcpy, which is filled on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds only static methods and no fields of its own.
/// </summary>
internal class SpreadsheetTextHelpers
{
    /// <summary>
    /// Splits one line into fields at each separator and treats double-quoted runs as literal text,
    /// where the separator is kept and a doubled quote yields one quote. Example with ',' on
    /// a,"b,""c""",d: "a", then b,"c", then "d". Quote marks are never copied. Text after a closing
    /// quote joins the same field, and an unclosed quote runs to the end of the line.
    /// </summary>
    internal static string[] SplitQuotedFields(string text, char separator)
    {
        // Without any quote character, plain String.Split gives the same fields; it keeps empty
        // fields, so "a,,b" yields three fields and an empty line yields one empty field.
        if (text.IndexOf('"') == -1)
        {
            return text.Split(new char[] { separator });
        }
        char[] chars = text.ToCharArray();
        ArrayList fields = new ArrayList();
        StringBuilder field = new StringBuilder(chars.Length);
        int index = 0;
        while (index < chars.Length)
        {
            if (chars[index] == separator)
            {
                // Each separator outside quotes closes the current field, so n such separators
                // produce n+1 fields.
                fields.Add(field.ToString());
                field = new StringBuilder(chars.Length);
            }
            else if (chars[index] != '"')
            {
                field.Append(chars[index]);
            }
            else
            {
                // Steps past the opening quote and copies until the closing quote; the inner loop
                // leaves index on that closing quote, and the shared index++ below steps past it.
                index++;
                while (index < chars.Length)
                {
                    if (chars[index] != '"')
                    {
                        field.Append(chars[index]);
                        index++;
                    }
                    else if (index + 1 < chars.Length && chars[index + 1] == '"')
                    {
                        // A pair of quotes inside a quoted run stands for one literal quote, so
                        // both characters are consumed.
                        field.Append('"');
                        index += 2;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            index++;
        }
        // The last field has no trailing separator, so it is added after the loop; an input ending
        // in a separator therefore gets a trailing empty field.
        fields.Add(field.ToString());
        return (string[])fields.ToArray(typeof(string));
    }

    /// <summary>
    /// Measures the pixel width of only the first character of a fixed string in the given font,
    /// inside a 100 by 100 layout box, since the measurable range covers index 0 alone. A zero
    /// width triggers a recursive retry with a fallback family at the same size.
    /// </summary>
    internal static int MeasureTextWidth(Graphics graphics, Font font)
    {
        // The size is truncated before the test, so any font below 1 point, such as 0.5, is
        // rejected with InvalidArgument.
        if ((int)font.Size == 0)
        {
            throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 16));
        }
        string sample = RecordTableEnumerator.b("", 16);
        StringFormat format = new StringFormat();
        format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, 1) });
        Region[] regions = graphics.MeasureCharacterRanges(sample, font, new RectangleF(0f, 0f, 100f, 100f), format);
        // The width is truncated, so 7.8 pixels gives 7.
        int width = (int)regions[0].GetBounds(graphics).Width;
        if (width == 0)
        {
            using (Font fallbackFont = new Font(RecordTableEnumerator.b("", 16), font.Size))
            {
                width = MeasureTextWidth(graphics, fallbackFont);
            }
        }
        return width;
    }

    /// <summary>
    /// Does the same single-character measurement as MeasureTextWidth on a different string and
    /// fallback family, without the size check; ComputeFontScaleMetrics calls it with a half-size
    /// font.
    /// </summary>
    internal static int MeasureSampleWidth(Graphics graphics, Font font)
    {
        string sample = RecordTableEnumerator.b("", 9);
        StringFormat format = new StringFormat();
        format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, 1) });
        Region[] regions = graphics.MeasureCharacterRanges(sample, font, new RectangleF(0f, 0f, 100f, 100f), format);
        int width = (int)regions[0].GetBounds(graphics).Width;
        if (width == 0)
        {
            using (Font fallbackFont = new Font(RecordTableEnumerator.b("", 9), font.Size))
            {
                width = MeasureSampleWidth(graphics, fallbackFont);
            }
        }
        return width;
    }

    /// <summary>
    /// Works out font width metrics for the first entry of context.tbm(), cast to CellData3, and
    /// returns {dpiX, dpiY, digitWidth, scaledWidth, columnWidth}. Known family and size pairs take
    /// digitWidth from a fixed table, with columnWidth 5. Any other font is measured on a 1x1
    /// bitmap at 96 DPI.
    /// </summary>
    internal static int[] ComputeFontScaleMetrics(SheetContext3 context)
    {
        CellData3 cell = (CellData3)context.tbm()[0];
        // A zero from xql() is rejected before any drawing objects are created.
        if (cell.xql() == 0)
        {
            throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 3));
        }
        int sampleWidth = 0;
        // dpiX and dpiY are not changed afterwards, so the first two returned metrics are 96 and
        // the dpiX test below depends only on the style.
        int dpiX = 96;
        int dpiY = 96;
        int digitWidth = 0;
        bool knownFont = false;
        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            // Fixing the bitmap at 96 DPI keeps the Graphics measurements below independent of the
            // display.
            bitmap.SetResolution(96f, 96f);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                FontStyle style = FontStyle.Regular;
                if (cell.xpx())
                {
                    style |= FontStyle.Bold;
                }
                if (cell.xpw())
                {
                    style |= FontStyle.Italic;
                }
                // The font name comes from context.tcn().afno(cell.xqj()), while the log line
                // records cell.xqi().
                string fontName = context.tcn().afno(cell.xqj());
                float fontSize = (float)cell.xqk();
                UtilityMethods.WriteLineToLogFile(context.tcn().afoi(), "", 0, 0, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), string.Concat(new object[] { fontName, RecordTableEnumerator.b("", 3), fontSize, RecordTableEnumerator.b("", 3), cell.xqi(), RecordTableEnumerator.b("", 3) }));
                // Sizes above 409.5 points are replaced by a fallback family at 10 points before
                // any Font is built.
                if (fontSize > 409.5)
                {
                    fontName = RecordTableEnumerator.b("", 3);
                    fontSize = 10f;
                }
                // Only regular-style fonts can use the fixed table; bold or italic fonts go to the
                // else branch, where both widths are measured.
                if (dpiX == 96 && style == FontStyle.Regular)
                {
                    using (Font font = new Font(fontName, fontSize, style))
                    {
                        // The family name is read for LCID 1033 (US English), so the table keys
                        // match regardless of the system language.
                        string familyName = font.FontFamily.GetName(1033);
                        if (familyName != null)
                        {
                            // The family table is built once, on first use, and kept in the static
                            // LookupTables2.bcpy for later calls.
                            if (LookupTables2.bcpy == null)
                            {
                                Dictionary<string, int> familyTable = new Dictionary<string, int>(7);
                                familyTable.Add(RecordTableEnumerator.b("", 3), 0);
                                familyTable.Add(RecordTableEnumerator.b("", 3), 1);
                                familyTable.Add(RecordTableEnumerator.b("", 3), 2);
                                familyTable.Add(RecordTableEnumerator.b("", 3), 3);
                                familyTable.Add(RecordTableEnumerator.b("", 3), 4);
                                familyTable.Add(RecordTableEnumerator.b("", 3), 5);
                                familyTable.Add(RecordTableEnumerator.b("", 3), 6);
                                LookupTables2.bcpy = familyTable;
                            }
                            int familyIndex;
                            if (LookupTables2.bcpy.TryGetValue(familyName, out familyIndex))
                            {
                                // The size is truncated, so 10.5 points matches the entry for 10.
                                // Example: family index 0 at 10 points gives digitWidth 7, and
                                // sampleWidth then becomes 5.
                                int size = (int)fontSize;
                                switch (familyIndex)
                                {
                                    case 0:
                                        if (size == 8)
                                        {
                                            digitWidth = 6;
                                            knownFont = true;
                                        }
                                        else if (size == 10)
                                        {
                                            digitWidth = 7;
                                            knownFont = true;
                                        }
                                        break;
                                    case 1:
                                        if (size == 7)
                                        {
                                            digitWidth = 7;
                                            knownFont = true;
                                        }
                                        break;
                                    case 2:
                                    // Indexes 2 and 3 share one entry.
                                    case 3:
                                        if (size == 11)
                                        {
                                            digitWidth = 8;
                                            knownFont = true;
                                        }
                                        break;
                                    case 4:
                                        if (size == 9)
                                        {
                                            digitWidth = 6;
                                            knownFont = true;
                                        }
                                        else if (size == 11)
                                        {
                                            digitWidth = 8;
                                            knownFont = true;
                                        }
                                        break;
                                    case 5:
                                        if (size == 10)
                                        {
                                            digitWidth = 6;
                                            knownFont = true;
                                        }
                                        break;
                                    case 6:
                                        if (size == 10)
                                        {
                                            digitWidth = 8;
                                            knownFont = true;
                                        }
                                        break;
                                }
                                // sampleWidth is set to 5 only for a matched pair; both
                                // measurements are then skipped.
                                if (knownFont)
                                {
                                    sampleWidth = 5;
                                }
                            }
                        }
                        // A family missing from the table, or a size not listed for it, falls back
                        // to measuring the full-size font.
                        if (!knownFont)
                        {
                            digitWidth = MeasureTextWidth(graphics, font);
                        }
                    }
                    if (!knownFont)
                    {
                        // The half size uses integer division, so 11 points gives 5 and 9 gives 4;
                        // sizes of 1 point or less use 1.
                        float halfSize = fontSize > 1f ? (int)fontSize / 2 : 1f;
                        using (Font halfFont = new Font(fontName, halfSize, style))
                        {
                            sampleWidth = MeasureSampleWidth(graphics, halfFont);
                        }
                    }
                }
                else
                {
                    using (Font font = new Font(fontName, fontSize, style))
                    {
                        digitWidth = MeasureTextWidth(graphics, font);
                    }
                    // Same half-size rule as the regular branch, held as an int here: 11 gives 5.
                    int halfSize = fontSize > 1f ? (int)fontSize / 2 : 1;
                    using (Font halfFont = new Font(fontName, (float)halfSize, style))
                    {
                        sampleWidth = MeasureSampleWidth(graphics, halfFont);
                    }
                }
            }
        }
        int columnWidth;
        if (knownFont)
        {
            columnWidth = sampleWidth;
        }
        else
        {
            // Measured widths get 1 added, or 2 when xql() is above 30; table widths are used as
            // they stand.
            columnWidth = sampleWidth + (cell.xql() > 30 ? 2 : 1);
        }
        // The ratio of columnWidth to digitWidth, scaled by 256 and truncated. Example: digitWidth
        // 7 and columnWidth 5 give 5 / 7 * 256 = 182.857, stored as 182.
        int scaledWidth = (int)(columnWidth * 1d / digitWidth * 256d);
        int[] metrics = new int[] { dpiX, dpiY, digitWidth, scaledWidth, columnWidth };
        UtilityMethods.WriteLineToLogFile(context.tcn().afoi(), "", 0, 0, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), string.Concat((object)digitWidth, (object)RecordTableEnumerator.b("", 3)));
        return metrics;
    }

    /// <summary>
    /// Looks from textStartIndex onward for a place where patternChars, from patternStartIndex,
    /// match the text literally; '?' and '~' have no special meaning here. On success it returns
    /// the index of the last matched text character, or textChars.Length - 1 when a trailing '*' is
    /// reached. It recurses for the pattern part after an inner '*'. It returns textChars.Length or
    /// more when the text runs out or no start matches, which callers read as failure.
    /// </summary>
    internal static int FindWildcardMatch(char[] patternChars, char[] textChars, int patternStartIndex, int textStartIndex)
    {
        while (textStartIndex < textChars.Length)
        {
            if (patternChars[patternStartIndex] == textChars[textStartIndex])
            {
                bool matched = true;
                int textIndex = textStartIndex + 1;
                int patternIndex = patternStartIndex + 1;
                while (patternIndex < patternChars.Length)
                {
                    if (patternChars[patternIndex] == '*')
                    {
                        if (patternIndex + 1 != patternChars.Length)
                        {
                            // An inner '*' restarts the search for the rest of the pattern from
                            // the current text position, so each further '*' adds one level of
                            // recursion.
                            return FindWildcardMatch(patternChars, textChars, patternIndex + 1, textIndex);
                        }
                        return textChars.Length - 1;
                    }
                    if (textIndex >= textChars.Length)
                    {
                        // The text ended while pattern characters remain; this returns
                        // textChars.Length, which callers read as no match.
                        return textIndex;
                    }
                    if (patternChars[patternIndex] != textChars[textIndex])
                    {
                        // A mismatch abandons this start position, and the outer loop tries the
                        // next one.
                        matched = false;
                        break;
                    }
                    patternIndex++;
                    textIndex++;
                }
                if (matched)
                {
                    // Example: pattern "*c" searched from pattern index 1 over "abc": starts 0 and
                    // 1 fail, 'c' matches at 2 with the pattern used up, so 2 is returned.
                    return textIndex - 1;
                }
            }
            textStartIndex++;
        }
        return textStartIndex;
    }

    /// <summary>
    /// Walks pattern and text together like MatchWildcard but returns an order. It gives 0 when the
    /// text matches, and 1 when the pattern sorts after the text or the text runs out first. It
    /// gives -1 when the pattern sorts before the text or text is left over. Characters are
    /// compared by UTF-16 value, after current-culture upper-casing when ignoreCase is set.
    /// </summary>
    public static int CompareWildcardOrder(string pattern, string text, bool ignoreCase)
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
        while (patternIndex < patternLength)
        {
            // Once the text is used up, only a single trailing '*' still counts as a match;
            // otherwise the shorter text sorts first.
            if (textIndex >= textLength)
            {
                if (patternChars[patternIndex] == '*' && patternIndex + 1 == patternLength)
                {
                    return 0;
                }
                return 1;
            }
            char current = patternChars[patternIndex];
            if (current == '*')
            {
                if (patternIndex + 1 == patternLength)
                {
                    return 0;
                }
                // For "**" the text position steps back, so the shared increment below leaves it
                // unchanged while the pattern moves on to the second '*'.
                if (patternChars[patternIndex + 1] == '*')
                {
                    textIndex--;
                }
                else
                {
                    // Tries the rest of the pattern from each later start and keeps the last
                    // result inside the text, so the match ends as late as possible. The remainder
                    // of the pattern is handled here and the method returns. Example "a*c" against
                    // "acbc": the first try ends at 1 and the try from start 2 ends at 3, the last
                    // index, so the result is 0.
                    int start = textIndex;
                    textIndex = FindWildcardMatch(patternChars, textChars, patternIndex + 1, start);
                    while (textIndex < textLength - 1)
                    {
                        int next = FindWildcardMatch(patternChars, textChars, patternIndex + 1, ++start);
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
                    // A match that stops short of the last character counts as the pattern sorting
                    // before the text.
                    return textIndex == textLength - 1 ? 0 : -1;
                }
            }
            else if (current != '?')
            {
                // A '~' before '*' or '?' makes the next character literal; the pattern skips the
                // tilde and compares that character instead.
                if (current == '~' && patternIndex + 1 < patternLength && (patternChars[patternIndex + 1] == '*' || patternChars[patternIndex + 1] == '?'))
                {
                    patternIndex++;
                }
                if (patternChars[patternIndex] > textChars[textIndex])
                {
                    return 1;
                }
                if (patternChars[patternIndex] < textChars[textIndex])
                {
                    return -1;
                }
            }
            patternIndex++;
            textIndex++;
        }
        // When the pattern is used up, equal lengths give 0 and leftover text gives -1, so "A"
        // against "AB" is -1, as is an empty pattern against any non-empty text.
        return textIndex >= textLength ? 0 : -1;
    }

    /// <summary>
    /// Boolean form of the CompareWildcardOrder walk: '?' matches any one character, '*' matches
    /// any run including none, and '~' escapes either wildcard. With ignoreCase, both strings are
    /// upper-cased with the current culture first.
    /// </summary>
    public static bool MatchWildcard(string pattern, string text, bool ignoreCase)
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
        while (patternIndex < patternLength)
        {
            if (textIndex >= textLength)
            {
                return patternChars[patternIndex] == '*' && patternIndex + 1 == patternLength;
            }
            char current = patternChars[patternIndex];
            if (current == '*')
            {
                if (patternIndex + 1 == patternLength)
                {
                    return true;
                }
                if (patternChars[patternIndex + 1] == '*')
                {
                    textIndex--;
                }
                else
                {
                    int start = textIndex;
                    textIndex = FindWildcardMatch(patternChars, textChars, patternIndex + 1, start);
                    while (textIndex < textLength - 1)
                    {
                        int next = FindWildcardMatch(patternChars, textChars, patternIndex + 1, ++start);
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
                    // Succeeds only when the last match found ends on the final text character, so
                    // "a*c" matches "abc" while "a*b" does not: its best match ends at index 1,
                    // not 2.
                    return textIndex == textLength - 1;
                }
            }
            else if (current != '?')
            {
                if (current == '~' && patternIndex + 1 < patternLength && (patternChars[patternIndex + 1] == '*' || patternChars[patternIndex + 1] == '?'))
                {
                    patternIndex++;
                }
                if (patternChars[patternIndex] != textChars[textIndex])
                {
                    return false;
                }
            }
            patternIndex++;
            textIndex++;
        }
        // A pattern consumed with text remaining fails, so "ab" does not match "abc".
        return textIndex >= textLength;
    }

    /// <summary>
    /// Reverses the string one UTF-16 code unit at a time; an empty string gives an empty string.
    /// </summary>
    internal static string ReverseString(string text)
    {
        StringBuilder builder = new StringBuilder();
        char[] chars = text.ToCharArray();
        for (int index = chars.Length - 1; index >= 0; index--)
        {
            builder.Append(chars[index]);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Estimates text width by adding per-character widths from the CharWidthTable that
    /// FontFactory.aqyw returns for the font name and style. Without a cell, a regular 10-point
    /// default family is used. A cell adds bold, italic, strikeout and underline flags, and
    /// supplies xqi() as the name and xqk() as the size.
    /// </summary>
    internal static int MeasureCellTextWidth(string text, CellData3 cell)
    {
        FontStyle style = FontStyle.Regular;
        float fontSize = 10f;
        string fontName = RecordTableEnumerator.b("", 11);
        if (cell != null)
        {
            if (cell.xpx())
            {
                style |= FontStyle.Bold;
            }
            if (cell.xpw())
            {
                style |= FontStyle.Italic;
            }
            if (cell.xqa())
            {
                style |= FontStyle.Strikeout;
            }
            if ((int)cell.xqh() != 0)
            {
                style |= FontStyle.Underline;
            }
            fontName = cell.xqi();
            fontSize = (float)cell.xqk();
        }
        CharWidthTable widthTable = FontFactory.aqyw(fontName, style, false);
        int width = 0;
        for (int index = 0; index < text.Length; index++)
        {
            // Each character's width is truncated before it is added, so fractions are dropped per
            // character rather than once at the end.
            width += (int)widthTable.aalj(text[index], fontSize);
        }
        return width;
    }

    /// <summary>
    /// Returns a row height in pixels from the cell's font: the font's line height on the given
    /// graphics, times 1.1, rounded, plus 6. Example: a line height of 15 gives (int)(16.5 + 0.5) +
    /// 6 = 23. Here the size comes from xql() rather than xqk().
    /// </summary>
    internal static int MeasureCellHeight(Graphics graphics, CellData3 cell)
    {
        FontStyle style = FontStyle.Regular;
        int fontSize = 10;
        string fontName = RecordTableEnumerator.b("", 6);
        if (cell != null)
        {
            if (cell.xpx())
            {
                style |= FontStyle.Bold;
            }
            if (cell.xpw())
            {
                style |= FontStyle.Italic;
            }
            if (cell.xqa())
            {
                style |= FontStyle.Strikeout;
            }
            if ((int)cell.xqh() != 0)
            {
                style |= FontStyle.Underline;
            }
            fontName = cell.xqi();
            fontSize = cell.xql();
        }
        Font font;
        try
        {
            font = new Font(fontName, (float)fontSize, style, GraphicsUnit.Point);
        }
        catch
        {
            font = new Font(fontName, (float)fontSize);
        }
        return (int)(font.GetHeight(graphics) * 1.1 + 0.5) + 6;
    }

    /// <summary>
    /// Returns a pixel size for cell text drawn at the given rotation. A rotation of 90 uses the
    /// MeasureCellHeight formula. Rotations of 0 and 255 return the measured width within
    /// layoutArea, scaled down. Other values give the horizontal extent of the rotated text box.
    /// </summary>
    internal static int MeasureRotatedCellText(Graphics graphics, SizeF layoutArea, CellData3 cell, int rotation, string text, int padding)
    {
        FontStyle style = FontStyle.Regular;
        int fontSize = 10;
        string fontName = RecordTableEnumerator.b("", 9);
        if (cell != null)
        {
            if (cell.xpx())
            {
                style |= FontStyle.Bold;
            }
            if (cell.xpw())
            {
                style |= FontStyle.Italic;
            }
            if (cell.xqa())
            {
                style |= FontStyle.Strikeout;
            }
            if ((int)cell.xqh() != 0)
            {
                style |= FontStyle.Underline;
            }
            fontName = cell.xqi();
            fontSize = cell.xql();
        }
        Font font;
        try
        {
            font = new Font(fontName, (float)fontSize, style, GraphicsUnit.Point);
        }
        catch
        {
            font = new Font(fontName, (float)fontSize);
        }
        if (rotation == 90)
        {
            return (int)(font.GetHeight(graphics) * 1.1 + 0.5) + 6;
        }
        SizeF textSize = graphics.MeasureString(text, font, layoutArea, null);
        if (rotation != 0 && rotation != 255)
        {
            // padding is added only in this branch, to the measured width before projection.
            int textWidth = (int)(textSize.Width + 0.5) + padding;
            int textHeight = (int)(font.GetHeight(graphics) * 1.1 + 0.5);
            // rotation is read as degrees and its absolute value is used, so -45 and 45 agree.
            // Example at 45 with width 100 and height 20: 70.71 + 14.14 + 6.5 = 91.35, returned as
            // 91.
            double angle = Math.PI * Math.Abs(rotation) / 180d;
            return (int)(textWidth * Math.Cos(angle) + textHeight * Math.Sin(angle) + 6.5);
        }
        // Unrotated widths under 400 are cut to 95%, while wider ones lose a fixed 20 pixels, so
        // 300 gives 285 and 500 gives 480.
        if (textSize.Width < 400f)
        {
            return (int)(textSize.Width * 0.95);
        }
        return (int)(textSize.Width - 20f);
    }

    /// <summary>
    /// Reads a fixed-length string where length counts characters: 2 bytes each as UTF-16
    /// little-endian when isUnicode is set, otherwise 1 byte each as ASCII. BinaryReader.ReadBytes
    /// returns fewer bytes at the end of the stream, so the result can be shorter than length.
    /// </summary>
    internal static string ReadFixedString(BinaryReader reader, int length, bool isUnicode)
    {
        if (isUnicode)
        {
            byte[] unicodeBytes = reader.ReadBytes(length * 2);
            return Encoding.Unicode.GetString(unicodeBytes);
        }
        byte[] asciiBytes = reader.ReadBytes(length);
        return Encoding.ASCII.GetString(asciiBytes);
    }

    /// <summary>
    /// Returns two flags: [0] for an unescaped '*' or '?', and [1] for a '~'-escaped wildcard. The
    /// scan stops at the first unescaped wildcard, so [1] is then false even if an escape came
    /// earlier; BuildWildcardRegex reads [1] only when [0] is false.
    /// </summary>
    private static bool[] ScanWildcards(char[] chars)
    {
        bool hasEscapedWildcard = false;
        for (int index = 0; index < chars.Length; index++)
        {
            char current = chars[index];
            if (current == '*' || current == '?')
            {
                return new bool[] { true, false };
            }
            if (current == '~' && index + 1 < chars.Length && (chars[index + 1] == '*' || chars[index + 1] == '?'))
            {
                hasEscapedWildcard = true;
                // Skipping the escaped character keeps "~*" from being counted as a wildcard.
                index++;
            }
        }
        return new bool[] { false, hasEscapedWildcard };
    }

    /// <summary>
    /// Turns a criteria pattern into one of three results, so callers must test the returned type.
    /// It returns null when the pattern holds no wildcard or escape. It returns an unescaped plain
    /// string when only escaped wildcards appear, for example "5~?" gives "5?". Otherwise it
    /// returns a Regex anchored at both ends.
    /// </summary>
    public static object BuildWildcardRegex(string pattern, bool ignoreCase)
    {
        char[] chars = pattern.ToCharArray();
        bool[] scan = ScanWildcards(chars);
        bool hasWildcard = scan[0];
        bool hasEscapedWildcard = scan[1];
        if (!hasWildcard)
        {
            if (!hasEscapedWildcard)
            {
                return null;
            }
            StringBuilder unescaped = new StringBuilder(chars.Length);
            for (int index = 0; index < chars.Length; index++)
            {
                if (chars[index] == '~' && index + 1 < chars.Length && (chars[index + 1] == '*' || chars[index + 1] == '?'))
                {
                    index++;
                    unescaped.Append(chars[index]);
                }
                else
                {
                    unescaped.Append(chars[index]);
                }
            }
            return unescaped.ToString();
        }
        StringBuilder builder = new StringBuilder(chars.Length + chars.Length / 2);
        // The anchors make the whole text match rather than a substring.
        builder.Append('^');
        for (int index = 0; index < chars.Length; index++)
        {
            char current = chars[index];
            // Regex metacharacters other than '*' and '?' are backslash-escaped to match
            // literally, so "a.b*" becomes "^a\.b.*$".
            switch (current)
            {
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
                    builder.Append(current);
                    break;
                case '~':
                    // An escaped wildcard becomes a backslash-escaped literal in the expression; a
                    // tilde before anything else is copied as it is.
                    if (index + 1 < chars.Length && (chars[index + 1] == '*' || chars[index + 1] == '?'))
                    {
                        index++;
                        builder.Append('\\');
                        builder.Append(chars[index]);
                    }
                    else
                    {
                        builder.Append(current);
                    }
                    break;
                // '*' becomes ".*" (any run, including none) and '?' becomes "." (exactly one
                // character).
                case '*':
                    builder.Append('.');
                    builder.Append(current);
                    break;
                case '?':
                    builder.Append('.');
                    break;
                default:
                    builder.Append(current);
                    break;
            }
        }
        builder.Append('$');
        string expression = builder.ToString();
        return new Regex(expression, ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
    }
}
