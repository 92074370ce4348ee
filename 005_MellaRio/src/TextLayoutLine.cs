/*
 * Lays out one line from a list of styled text fragments. The constructor asks FindLineBreak where
 * the text stops fitting, may move that point with AdjustBreakForWord or alignment rules, then
 * measures each fragment that belongs on the line and records it with its horizontal start offset.
 * The input ArrayList is consumed: fragments placed on the line are removed and a split fragment
 * keeps only its remainder, so a caller can build further lines from the same list. FindLineBreak
 * adds up pixel advances against the available width minus two font-height margins and remembers
 * the latest allowed break (spaces, hyphens, characters above 255, full-width brackets and
 * punctuation). The final pixel width and height become TotalWidth, LineHeight and BaselineOffset,
 * and the scale factors are applied only in that last step.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal class TextLayoutLine
{
    /// <summary>
    /// AnchorOffset entries, one per measured piece of text placed on this line, each with the
    /// running offset at which it starts.
    /// </summary>
    internal ArrayList Fragments;

    internal float ExtraSpacing;

    /// <summary>
    /// Sum of the fragments' measured widths times scale[0], set at the end of the constructor.
    /// </summary>
    internal float TotalWidth;

    /// <summary>
    /// Line height converted from 96-dpi pixels to points and multiplied by scale[1].
    /// </summary>
    internal float LineHeight;

    internal float AscentOffset;

    internal float DescentOffset;

    internal float LeadingOffset;

    /// <summary>
    /// Largest scaled descender among the measured fragments, later raised by half the space left
    /// after the largest leading.
    /// </summary>
    internal float BaselineOffset;

    /// <summary>
    /// Pixel width and height that FindLineBreak reports for the part of the text that fits.
    /// </summary>
    internal SizeF Bounds;

    internal float TrailingSpace;

    /// <summary>
    /// Set by FindLineBreak when it meets a fragment flagged Bit4; the line then ends before that
    /// fragment and the constructor may drop it from the input.
    /// </summary>
    internal bool ForceBreak;

    /// <summary>
    /// Returns the point size as given, so every width below is measured at the unscaled size; the
    /// constructor applies scale[0] and scale[1] only to the final width and height.
    /// </summary>
    internal static float ResolveSize(float size, double[] scale)
    {
        return size;
    }

    /// <summary>
    /// Moves a break that falls inside a word back to the end of the fragment before the word, when
    /// no non-digit character of the word fails the keep-together test below. The word is gathered
    /// from the fragments back to the nearest whitespace-only fragment, the text on both sides of
    /// the break, and, while no space has been seen, the fragments forward to the next
    /// whitespace-only one. Both indices change through ref; nothing moves when the break already
    /// touches a space, lies in the last fragment or a Bit4 fragment, or the boundary index is 0.
    /// </summary>
    private void AdjustBreakForWord(ref int fragmentIndex, ref int charOffset, ArrayList fragments, ArrayList keepTogetherChars)
    {
        string head = ((CellFragment)fragments[fragmentIndex]).Text.Substring(0, charOffset);
        string tail = ((CellFragment)fragments[fragmentIndex]).Text.Substring(charOffset);
        string nextText = "";
        if (fragmentIndex + 1 < fragments.Count)
        {
            nextText = ((CellFragment)fragments[fragmentIndex + 1]).Text;
        }
        // A break counts as mid-word only with no space at the end of head, the start of tail, or
        // the start of the next fragment.
        if (!head.EndsWith(" ") && !tail.StartsWith(" ") && !nextText.StartsWith(" ") && fragmentIndex != fragments.Count - 1)
        {
            // Bit4 fragments are the ones FindLineBreak stops at, so a break in one is left where
            // it is.
            if (((CellFragment)fragments[fragmentIndex]).Flags == AccessFlags4.Bit4)
            {
                return;
            }
            string word = "";
            // wordStart stays at fragmentIndex when no whitespace-only fragment precedes it, so
            // the break can still move to the end of the previous fragment.
            int wordStart = fragmentIndex;
            // Walks backwards, so earlier fragment texts are appended in reverse order; only which
            // characters occur matters for the check below.
            for (int i = fragmentIndex - 1; i >= 0; i--)
            {
                CellFragment previous = (CellFragment)fragments[i];
                if (previous.Text.Trim().Equals(""))
                {
                    wordStart = i;
                    break;
                }
                else
                {
                    word += previous.Text;
                }
            }
            bool hasSpace = false;
            for (int j = 0; j < head.Length; j++)
            {
                if (" ".Equals(head[j]))
                {
                    hasSpace = true;
                    break;
                }
                else
                {
                    word = string.Concat(word, head[j].ToString());
                }
            }
            for (int k = 0; k < tail.Length; k++)
            {
                if (" ".Equals(tail[k]) | hasSpace)
                {
                    hasSpace = true;
                    break;
                }
                else
                {
                    word = string.Concat(word, tail[k].ToString());
                }
            }
            // The following fragments are added only while the flag still says no space was met in
            // the broken fragment.
            if (!hasSpace)
            {
                for (int l = fragmentIndex + 1; l < fragments.Count; l++)
                {
                    CellFragment following = (CellFragment)fragments[l];
                    if (following.Text.Trim().Equals(""))
                    {
                        break;
                    }
                    else
                    {
                        word += following.Text;
                    }
                }
            }
            // A non-digit character clears keepTogether when it is not listed in keepTogetherChars
            // and is either a space or equal to BreakCharacters.Characters[0]; digits never clear
            // it. Example: in the word "A-1" the '1' is skipped, and 'A' or '-' clears the flag
            // only if it is that first entry and is not listed.
            bool keepTogether = true;
            string wordText = word;
            for (int m = 0; m < wordText.Length; m++)
            {
                char ch = wordText[m];
                if (ch < '0' || ch > '9')
                {
                    if (!keepTogetherChars.Contains((ch.ToString() ?? "")) && (Array.IndexOf<string>(BreakCharacters.Characters, ch.ToString() ?? "") == 0 || ch == ' '))
                    {
                        keepTogether = false;
                    }
                }
            }
            // Example: fragments "ab", " ", "cd", "ef", "gh" with the break at offset 1 of "ef"
            // give wordStart 1, so the break becomes fragment 0 at offset 2, the end of "ab".
            if (keepTogether && wordStart != 0)
            {
                fragmentIndex = wordStart - 1;
                charOffset = ((CellFragment)fragments[fragmentIndex]).Text.Length;
                return;
            }
        }
    }

    /// <summary>
    /// Builds one line from the front of fragments and removes what it places there. When
    /// isContinuation is true the first fragment keeps its leading spaces; keepLeadingSpaces does
    /// the same otherwise. scale[0] and scale[1] are the horizontal and vertical factors used at
    /// the end.
    /// </summary>
    internal TextLayoutLine(ArrayList fragments, bool isContinuation, float availableWidth, CellAlignment alignment, LayoutContext context, double[] scale, float availableHeight, ArrayList keepTogetherChars, FontCache fontCache, bool keepLeadingSpaces)
    {
        FontRecord defaultFont = context.CellStyle.Font;
        Fragments = new ArrayList();
        int breakFragment = -1;
        int breakOffset = -1;
        Bounds = new SizeF();
        FontFace fontFace = null;
        float maxLeading = 0f;
        bool isSmallScale = false;
        // With both scales under 0.8, FindLineBreak lets a final ';' or '.' overhang the usable
        // width by up to 2 pixels instead of breaking.
        if (scale[0] < 0.8 && scale[1] < 0.8)
        {
            isSmallScale = true;
        }
        // Rotation 255 is passed as isVertical, which makes FindLineBreak stop after the first
        // character; Bounds receives the pixel size of the part that fits.
        bool mustBreak = FindLineBreak(defaultFont, availableWidth, fragments, isContinuation, context.CellStyle.Rotation == 255, out breakFragment, out breakOffset, out Bounds, out maxLeading, availableHeight, fontCache, isSmallScale);
        float offset = 0f;
        float width = 0f;
        float scaledWidth = 0f;
        // A break offset of int.MaxValue stands for the whole fragment, which has no inner
        // position to move, so only a real character offset is adjusted.
        if (mustBreak && breakFragment >= 0 && breakOffset >= 0 && breakOffset != int.MaxValue && keepTogetherChars.Count != 0)
        {
            AdjustBreakForWord(ref breakFragment, ref breakOffset, fragments, keepTogetherChars);
        }
        // Justified text does not split a non-blank fragment: the break moves to the end of the
        // previous fragment, e.g. offset 3 in fragment 4 becomes the full length of fragment 3.
        // This needs breakFragment above 1.
        if (alignment == CellAlignment.Justify && breakFragment > 1 && breakOffset != ((CellFragment)fragments[breakFragment]).Text.Length && !"".Equals(((CellFragment)fragments[breakFragment]).Text.Trim()))
        {
            breakFragment--;
            breakOffset = ((CellFragment)fragments[breakFragment]).Text.Length;
        }
        // A single-value cell held in one fragment whose cell text has the separator at index 2 or
        // later is not broken; breakOffset becomes the whole text length.
        if (mustBreak && context.IsSingleValue && fragments.Count == 1 && context.Cell.Text.IndexOf(context.Cell.Separator, 0) > 1)
        {
            mustBreak = false;
            breakOffset = ((CellFragment)fragments[0]).Text.Length;
        }
        bool isSplit = false;
        if (mustBreak && breakOffset >= 0 && breakFragment >= 0)
        {
            // Only wrapping, justified, vertically right-aligned or rotation-255 styles split the
            // text; for any other style every fragment goes on this line below even when too wide.
            if (context.CellStyle.WrapText || context.CellStyle.HorizontalAlignment == CellAlignment.Justify || context.CellStyle.VerticalAlignment == CellAlignment.Justify || context.CellStyle.VerticalAlignment == CellAlignment.Right || context.CellStyle.Rotation == 255)
            {
                isSplit = true;
                // Always reads index 0 because each pass ends by removing it, so the fragments
                // before breakFragment are taken in order.
                for (int i = 0; i < breakFragment; i++)
                {
                    CellFragment item = (CellFragment)fragments[0];
                    if (context.CellStyle.WrapText)
                    {
                        // Trims the start of the first fragment unless the line is a continuation,
                        // the vertical alignment is Distributed or leading spaces are kept.
                        if (i == 0 && !isContinuation)
                        {
                            if (context.CellStyle.VerticalAlignment != CellAlignment.Distributed && !keepLeadingSpaces)
                            {
                                item.Text = item.Text.TrimStart();
                            }
                        }
                        else if (i == breakFragment - 1 && alignment != CellAlignment.Justify && ((CellFragment)fragments[1]).Text.Substring(0, breakOffset).Trim().Equals(""))
                        {
                            // On the last pass, fragments[1] is the fragment holding the break;
                            // when its text before breakOffset is blank, this fragment ends the
                            // line and loses its trailing spaces.
                            item.Text = item.Text.TrimEnd();
                        }
                        // Example: with breakFragment 1, a lone fragment "a " becomes "a".
                        if (breakFragment == 1 && item.Text.Length == 2 && item.Text[1] == ' ')
                        {
                            item.Text = item.Text.TrimEnd();
                        }
                    }
                    if (item.Text != null && item.Text.Length > 0)
                    {
                        // If the face cannot render the text, its name is set back to the
                        // fragment's font name; if the face's name then does not contain the
                        // fragment's font name, the fragment takes the face's name.
                        fontFace = FontFactory.GetFontFace(item.Font.FontName, item.Font.Style, false);
                        bool hasFallback = false;
                        if (!FontFactory.SupportsText(fontFace.FontName, fontFace.Style, item.Text, out hasFallback))
                        {
                            fontFace.FontName = item.Font.FontName;
                        }
                        if (!fontFace.FontName.Contains(item.Font.FontName))
                        {
                            item.Font.FontName = fontFace.FontName;
                        }
                        // Descenders are measured at the resolved size; BaselineOffset keeps the
                        // largest one seen on the line.
                        float fontSize = ResolveSize(item.Font.Size, scale);
                        float descender = fontFace.ScaleDescender(fontSize);
                        if (BaselineOffset < descender)
                        {
                            BaselineOffset = descender;
                        }
                        if (!item.Font.IsSuperscript && !item.Font.IsSubscript)
                        {
                            width = fontFace.MeasureString(item.Text, fontSize);
                            scaledWidth = fontFace.MeasureStringScaled(item.Text, fontSize);
                        }
                        else
                        {
                            // Superscript and subscript text counts at 0.6 of its measured width,
                            // the same factor FindLineBreak uses for advances.
                            width = fontFace.MeasureString(item.Text, fontSize) * 0.6f;
                            scaledWidth = fontFace.MeasureStringScaled(item.Text, fontSize) * 0.6f;
                        }
                        // Each fragment records where it starts and offset grows by width only,
                        // e.g. widths 30 and 12 give starts 0 and 30 and an offset of 42.
                        Fragments.Add(new AnchorOffset(item, offset, width, scaledWidth));
                        offset = offset + width;
                    }
                    // Empty fragments are removed as well, though nothing is added to Fragments
                    // for them.
                    fragments.RemoveAt(0);
                }
                // fragments[0] is now the fragment the break falls in.
                CellFragment rest = (CellFragment)fragments[0];
                if (rest.Text == null || rest.Text.Length <= 0)
                {
                    fragments.RemoveAt(0);
                }
                else
                {
                    CellFragment head = new CellFragment();
                    // int.MaxValue means the whole fragment ends this line: its trimmed width is
                    // added to offset and the fragment is removed from the input.
                    if (breakOffset == int.MaxValue)
                    {
                        fontFace = FontFactory.GetFontFace(rest.Font.FontName, rest.Font.Style, false);
                        bool hasFallback = false;
                        if (!FontFactory.SupportsText(fontFace.FontName, fontFace.Style, rest.Text, out hasFallback))
                        {
                            fontFace.FontName = rest.Font.FontName;
                        }
                        if (!fontFace.FontName.Contains(rest.Font.FontName))
                        {
                            rest.Font.FontName = fontFace.FontName;
                        }
                        float fontSize = ResolveSize(rest.Font.Size, scale);
                        float descender = fontFace.ScaleDescender(fontSize);
                        if (BaselineOffset < descender)
                        {
                            BaselineOffset = descender;
                        }
                        rest.Text = rest.Text.TrimEnd();
                        if (!rest.Font.IsSuperscript && !rest.Font.IsSubscript)
                        {
                            width = fontFace.MeasureString(rest.Text, fontSize);
                            scaledWidth = fontFace.MeasureStringScaled(rest.Text, fontSize);
                        }
                        else
                        {
                            width = fontFace.MeasureString(rest.Text, fontSize) * 0.6f;
                            scaledWidth = fontFace.MeasureStringScaled(rest.Text, fontSize) * 0.6f;
                        }
                        offset = offset + width;
                        fragments.RemoveAt(0);
                    }
                    else
                    {
                        // Splits at breakOffset: head keeps the text before it for this line and
                        // rest keeps the text after it, without leading spaces, for the next line.
                        // Example: "hello world" with breakOffset 6 gives head "hello" and rest
                        // "world". The size below is read from rest.Font, which head also takes.
                        head.Text = rest.Text.Substring(0, breakOffset);
                        rest.Text = rest.Text.Substring(breakOffset);
                        rest.Text = rest.Text.TrimStart();
                        head.Font = rest.Font;
                        head.Text = head.Text.TrimEnd();
                        // A rest made only of spaces is removed so the next line does not start
                        // with an empty fragment.
                        if (rest.Text.Length == 0)
                        {
                            fragments.Remove(rest);
                        }
                        if (head.Text.Length != 0)
                        {
                            fontFace = FontFactory.GetFontFace(head.Font.FontName, head.Font.Style, false);
                            bool hasFallback = false;
                            if (!FontFactory.SupportsText(fontFace.FontName, fontFace.Style, head.Text, out hasFallback))
                            {
                                fontFace.FontName = head.Font.FontName;
                            }
                            if (!fontFace.FontName.Contains(head.Font.FontName))
                            {
                                head.Font.FontName = fontFace.FontName;
                            }
                            float fontSize = ResolveSize(rest.Font.Size, scale);
                            float descender = fontFace.ScaleDescender(fontSize);
                            if (BaselineOffset < descender)
                            {
                                BaselineOffset = descender;
                            }
                            if (!head.Font.IsSuperscript && !head.Font.IsSubscript)
                            {
                                width = fontFace.MeasureString(head.Text, fontSize);
                                scaledWidth = fontFace.MeasureStringScaled(head.Text, fontSize);
                            }
                            else
                            {
                                width = fontFace.MeasureString(head.Text, fontSize) * 0.6f;
                                scaledWidth = fontFace.MeasureStringScaled(head.Text, fontSize) * 0.6f;
                            }
                            Fragments.Add(new AnchorOffset(head, offset, width, scaledWidth));
                            offset = offset + width;
                        }
                        else if (ForceBreak && (fragments[0] as CellFragment).Flags == AccessFlags4.Bit4)
                        {
                            // With an empty head after a Bit4 stop, the marker at the front is
                            // removed; left in place, FindLineBreak would meet it first on the
                            // next line and stop again at once.
                            fragments.RemoveAt(0);
                        }
                    }
                }
            }
        }
        // No split: every remaining fragment is measured onto this line and the input list is
        // emptied.
        if (!isSplit)
        {
            for (int i = 0; i < fragments.Count; i++)
            {
                CellFragment item = (CellFragment)fragments[i];
                if (context.CellStyle.WrapText && fragments.Count == 1)
                {
                    item.Text = item.Text.TrimEnd();
                }
                // A fragment without a font falls back to the cell style's font.
                if (item.Font == null)
                {
                    item.Font = defaultFont;
                }
                fontFace = FontFactory.GetFontFace(item.Font.FontName, item.Font.Style, false);
                bool hasFallback = false;
                if (!FontFactory.SupportsText(fontFace.FontName, fontFace.Style, item.Text, out hasFallback))
                {
                    fontFace.FontName = item.Font.FontName;
                }
                if (!fontFace.FontName.Contains(item.Font.FontName))
                {
                    item.Font.FontName = fontFace.FontName;
                }
                float fontSize = ResolveSize(item.Font.Size, scale);
                float descender = fontFace.ScaleDescender(fontSize);
                if (BaselineOffset < descender)
                {
                    BaselineOffset = descender;
                }
                if (!item.Font.IsSuperscript && !item.Font.IsSubscript)
                {
                    width = fontFace.MeasureString(item.Text, fontSize);
                    scaledWidth = fontFace.MeasureStringScaled(item.Text, fontSize);
                }
                else
                {
                    width = fontFace.MeasureString(item.Text, fontSize) * 0.6f;
                    scaledWidth = fontFace.MeasureStringScaled(item.Text, fontSize) * 0.6f;
                }
                Fragments.Add(new AnchorOffset(item, offset, width, scaledWidth));
                // Here offset advances by the mean of the plain and scaled widths, unlike the
                // split path, e.g. 40 and 44 add 42.
                offset = offset + (width + scaledWidth) / 2f;
            }
            fragments.RemoveRange(0, fragments.Count);
        }
        // Bounds.Height is in 96-dpi pixels, so times 72/96 gives points, e.g. 20 px becomes 15
        // pt, before scale[1] applies.
        LineHeight = Bounds.Height * 72f / 96f * (float)scale[1];
        // offset was measured at unscaled font sizes, so the horizontal scale is applied here
        // once.
        TotalWidth = offset * (float)scale[0];
        // 1.33333 is 96/72, so this adds half of the line height in points minus the largest
        // leading, e.g. 20 px with leading 3 adds (15 - 3) / 2 = 6.
        BaselineOffset += (Bounds.Height / 1.33333f - maxLeading) / 2f;
    }

    /// <summary>
    /// Derives an integer width from the glyph extents of '0' and '1' at the font's pixel size.
    /// </summary>
    public static int MeasureDigitWidth(string fontName, int fontSize, FontStyle fontStyle)
    {
        // Converts points to 96-dpi pixels by way of twips, rounding to nearest: fontSize 11 gives
        // (21120 + 720) / 1440 = 15.
        int pixelSize = (fontSize * 20 * 96 + 720) / 1440;
        // ~x + 1 is two's complement negation; Math.Abs below turns it back to 15 for the glyph
        // lookups.
        pixelSize = ~pixelSize + 1;
        FontFace fontFace = FontFactory.GetFontFace(fontName, fontStyle, false);
        SheetLayout zeroMetrics = fontFace.GetGlyphMetrics(Math.Abs(pixelSize), '0', fontSize);
        SheetLayout oneMetrics = fontFace.GetGlyphMetrics(Math.Abs(pixelSize), '1', fontSize);
        // Weights the '0' extent nine to one against '1' with the tenth rounded up, then divides
        // by 4 rounding up: extents 32 and 28 give (288 + 28 + 9) / 10 = 32, then (32 + 3) / 4 =
        // 8.
        return ((zeroMetrics.Extent * 9 + oneMetrics.Extent + 9) / 10 + 3) / 4;
    }

    /// <summary>
    /// Scans the fragments character by character, adding each pixel advance to lineWidth until a
    /// character would pass availableWidth less leadMargin and trailMargin, and records the latest
    /// allowed break in the candidate variables. On overflow it returns true with breakFragment and
    /// breakOffset at the first character of the next line and size holding the fitting width and
    /// the tallest '|' height. It returns false when everything fits, leaving breakOffset at -1,
    /// and in one case where the first character already overflows.
    /// </summary>
    private bool FindLineBreak(FontRecord defaultFont, float availableWidth, ArrayList fragments, bool isContinuation, bool isVertical, out int breakFragment, out int breakOffset, out SizeF size, out float maxLeading, float availableHeight, FontCache fontCache, bool isSmallScale)
    {
        float lineWidth = 0f;
        float lineHeight = 0f;
        // charCounter counts characters across all fragments, so candidateCounter < charCounter
        // tells whether a candidate was already set at this character.
        int charCounter = -1;
        int candidateOffset = -1;
        int candidateFragment = -1;
        int candidateCounter = -1;
        float candidateWidth = 0f;
        breakOffset = -1;
        breakFragment = -1;
        size = new SizeF();
        maxLeading = 0f;
        float fontSize = 0f;
        float markerHeight = 0f;
        // The margins come from the first fragment's font height: a height of 15 leaves
        // availableWidth - 15 - 16, e.g. 100 gives 69 usable pixels.
        int leadMargin = 1;
        int trailMargin = 1;
        if (fragments.Count > 0)
        {
            CellFragment first = (CellFragment)fragments[0];
            if (first.Font == null)
            {
                first.Font = defaultFont;
            }
            leadMargin = fontCache.GetFontHeight(first.Font.FontName, first.Font.Size, first.Font.Style);
            trailMargin = leadMargin + 1;
        }
        bool mustBreak = false;
        int charIndex = 0;
        for (int i = 0; i < fragments.Count; i++)
        {
            CellFragment fragment = (CellFragment)fragments[i];
            // breakFragment follows i, the index of the fragment being scanned.
            breakFragment++;
            if (fragment.Font == null)
            {
                fragment.Font = defaultFont;
            }
            FontFace fontFace = FontFactory.GetFontFace(fragment.Font.FontName, fragment.Font.Style, false);
            fontSize = fragment.Font.Size;
            float leading = fontFace.ScaleLeading(fragment.Font.Size);
            if (maxLeading < leading)
            {
                maxLeading = leading;
            }
            // Line height is the tallest '|' measured among the fragments reached, in pixels.
            Size markerSize = FontFace.MeasureTextWithCache(fragment.Font.FontName, fragment.Font.Size, "|", fragment.Font.Style, fontFace);
            markerHeight = markerSize.Height;
            if (lineHeight < markerHeight)
            {
                lineHeight = markerHeight;
            }
            // A Bit4 fragment ends the line before it: breakFragment is its index, breakOffset 0
            // and the reported width 1.
            if (fragment.Flags == AccessFlags4.Bit4)
            {
                ForceBreak = true;
                size.Width = 1f;
                size.Height = lineHeight;
                breakOffset = 0;
                return true;
            }
            fragment.Text = fragment.Text.Replace("\0", "");
            // When the next fragment is Bit4 and the text is horizontal, trailingSpaceStart is
            // where this fragment's trailing spaces begin, e.g. 2 for "ab  "; overflow inside
            // those spaces does not cause a break.
            int trailingSpaceStart = int.MaxValue;
            if (i + 1 < fragments.Count && (fragments[i + 1] as CellFragment).Flags == AccessFlags4.Bit4 && !isVertical)
            {
                string text = fragment.Text;
                for (int j = text.Length - 1; j >= 0; j--)
                {
                    if (text[j] != ' ')
                    {
                        break;
                    }
                    trailingSpaceStart = j;
                }
            }
            if (i + 1 < fragments.Count)
            {
                CellFragment next = (CellFragment)fragments[i + 1];
                int fullWidth = fontFace.MeasureStringRaw(fragment.Text, fontSize);
                int trimmedWidth = fontFace.MeasureStringRaw(fragment.Text.TrimEnd(), fontSize);
                // Before a Bit4 fragment, trailing spaces are dropped when they alone push a
                // non-blank fragment past the usable width.
                if (next.Flags == AccessFlags4.Bit4 && fragment.Text.Trim().Length != 0 && fullWidth > availableWidth - leadMargin - trailMargin && trimmedWidth <= availableWidth - leadMargin - trailMargin)
                {
                    fragment.Text = fragment.Text.TrimEnd();
                }
            }
            int length = fragment.Text.Length;
            for (charIndex = 0; charIndex < length; charIndex++)
            {
                charCounter++;
                char ch = fragment.Text[charIndex];
                fontSize = fragment.Font.Size;
                // Pixel advance at the unscaled size; superscript and subscript use 0.6 of it.
                float advance = fontFace.GetCharAdvancePixels(ch, fontSize);
                if (fragment.Font.IsSubscript || fragment.Font.IsSuperscript)
                {
                    advance = advance * 0.6f;
                }
                if (!isVertical)
                {
                    // Characters above 255, except those in 1024–1327 and 7680–7935, may break
                    // next to each other; the branches below place the candidate relative to
                    // brackets and punctuation.
                    if (IsWideChar(fragment.Text[charIndex]) && (ch < 7680 || ch > 7935) && (ch < 1024 || ch > 1327))
                    {
                        string punctuation = ",.?;:%! ";
                        // After '（' the candidate goes before the bracket, so breakOffset becomes
                        // charIndex - 1 and the bracket moves to the next line with this
                        // character.
                        if (charIndex > 2 && fragment.Text[charIndex - 1] == '（')
                        {
                            candidateFragment = breakFragment;
                            candidateOffset = charIndex - 2;
                            candidateWidth = lineWidth - advance;
                            candidateCounter = charCounter - 2;
                        }
                        else if (fragment.Text.Length > charIndex + 1 && (punctuation.Contains(fragment.Text[charIndex + 1].ToString()) || IsWideChar(fragment.Text[charIndex + 1])))
                        {
                            // The next character is listed narrow punctuation or another wide
                            // character; by default the candidate is placed before this character,
                            // giving breakOffset = charIndex.
                            int openIndex = charIndex - 1;
                            float groupWidth = advance;
                            // An overflowing '）' walks back to the nearest wide character, summing
                            // advances; if that character is '（' the break goes before it so the
                            // bracketed group moves together, otherwise the default applies.
                            if ("）".Equals(ch.ToString()) && lineWidth + advance > availableWidth - leadMargin - trailMargin)
                            {
                                bool foundWide = false;
                                char previous = '\0';
                                for (; openIndex > 0; openIndex--)
                                {
                                    previous = fragment.Text[openIndex];
                                    float previousAdvance = fontFace.GetCharAdvancePixels(previous, fontSize);
                                    if (fragment.Font.IsSubscript || fragment.Font.IsSuperscript)
                                    {
                                        previousAdvance = previousAdvance * 0.6f;
                                    }
                                    groupWidth = groupWidth + previousAdvance;
                                    if (IsWideChar(previous))
                                    {
                                        foundWide = true;
                                        break;
                                    }
                                }
                                if (foundWide && previous != '（')
                                {
                                    openIndex = int.MinValue;
                                }
                            }
                            else
                            {
                                openIndex = int.MinValue;
                            }
                            if (openIndex != int.MinValue && openIndex > 0)
                            {
                                candidateFragment = breakFragment;
                                candidateOffset = openIndex - 1;
                                candidateWidth = lineWidth - groupWidth;
                                candidateCounter = charCounter - 1;
                            }
                            else
                            {
                                candidateFragment = breakFragment;
                                candidateOffset = charIndex - 1;
                                candidateWidth = lineWidth - advance;
                                candidateCounter = charCounter - 1;
                            }
                        }
                        else if (candidateCounter < charCounter && charIndex < fragment.Text.Length - 1 && lineWidth + advance <= availableWidth - leadMargin - trailMargin)
                        {
                            // A wide character that still fits and is not the fragment's last gets
                            // a candidate right after it.
                            candidateFragment = breakFragment;
                            candidateOffset = charIndex;
                            candidateWidth = lineWidth;
                            candidateCounter = charCounter;
                        }
                        else if ("：；，".Contains(ch.ToString()) && lineWidth + advance > availableWidth - leadMargin - trailMargin)
                        {
                            // An overflowing '：', '；' or '，' walks back over narrow characters:
                            // reaching '（' puts the break before that bracket, while a wide or
                            // listed punctuation character stops the walk with the break after it.
                            int groupStart = charIndex - 1;
                            float groupWidth = advance;
                            for (; groupStart > 0; groupStart--)
                            {
                                char previous = fragment.Text[groupStart];
                                float previousAdvance = fontFace.GetCharAdvancePixels(previous, fontSize);
                                if (fragment.Font.IsSubscript || fragment.Font.IsSuperscript)
                                {
                                    previousAdvance = previousAdvance * 0.6f;
                                }
                                if ("（".Contains(previous.ToString()))
                                {
                                    groupStart--;
                                    groupWidth = groupWidth + previousAdvance;
                                    break;
                                }
                                else if (IsWideChar(previous) || punctuation.Contains(previous.ToString()))
                                {
                                    break;
                                }
                                else
                                {
                                    groupWidth = groupWidth + previousAdvance;
                                }
                            }
                            if (groupStart > 0)
                            {
                                candidateFragment = breakFragment;
                                candidateOffset = groupStart;
                                candidateWidth = lineWidth - groupWidth;
                                candidateCounter = charCounter - 1;
                            }
                        }
                        else
                        {
                            candidateFragment = breakFragment;
                            candidateOffset = charIndex - 1;
                            candidateWidth = lineWidth - advance;
                            candidateCounter = charCounter - 1;
                        }
                    }
                    else if (ch == ' ' && candidateCounter < charCounter && charIndex < fragment.Text.Length)
                    {
                        // A space gives a candidate after itself, breakOffset = charIndex + 1; the
                        // constructor then trims it from both sides of the split.
                        candidateFragment = breakFragment;
                        candidateOffset = charIndex;
                        candidateWidth = lineWidth;
                        candidateCounter = charCounter;
                    }
                    else if (ch == '-' && candidateCounter < charCounter && charIndex < fragment.Text.Length && (charIndex > 0 || i > 0))
                    {
                        // A hyphen that is not the very first character allows a break after it
                        // when the character before it, possibly the previous fragment's last, is
                        // not a space or hyphen and is narrow or in 7680–7935; otherwise only
                        // while it still fits.
                        char previous = '\0';
                        if (charIndex <= 0)
                        {
                            CellFragment previousFragment = (CellFragment)fragments[i - 1];
                            if (previousFragment.Text.Length != 0)
                            {
                                previous = previousFragment.Text[previousFragment.Text.Length - 1];
                            }
                        }
                        else
                        {
                            previous = fragment.Text[charIndex - 1];
                        }
                        bool alwaysAllowed = previous != ' ' && previous != '-' && (!IsWideChar(previous) || previous >= 7680 && previous <= 7935);
                        if (alwaysAllowed || lineWidth + advance <= availableWidth - leadMargin - trailMargin)
                        {
                            candidateFragment = breakFragment;
                            candidateOffset = charIndex;
                            candidateWidth = lineWidth;
                            candidateCounter = charCounter;
                        }
                    }
                }
                // When both this and the next character fail IsSimpleChar and IsFourByteLead
                // holds, the next character is skipped, so the pair counts once with this
                // character's advance.
                if (charIndex + 1 < fragment.Text.Length && !UnicodeHelper.IsSimpleChar(ch) && !UnicodeHelper.IsSimpleChar(fragment.Text[charIndex + 1]) && IsFourByteLead(fragment.Text, charIndex))
                {
                    charIndex++;
                }
                bool breakHere = false;
                // Vertical text breaks at every character after the first, giving one character
                // per line.
                if (lineWidth + advance > availableWidth - leadMargin - trailMargin || isVertical && charCounter > 0)
                {
                    // Overflow inside the trailing spaces before a Bit4 fragment is ignored; at
                    // the fragment's last character those spaces are cut off.
                    if (trailingSpaceStart < charIndex)
                    {
                        breakHere = false;
                        if (charIndex == fragment.Text.Length - 1)
                        {
                            fragment.Text = fragment.Text.Substring(0, trailingSpaceStart);
                        }
                    }
                    else if (isVertical || charIndex != fragment.Text.Length - 1)
                    {
                        breakHere = true;
                    }
                    else
                    {
                        // At a fragment's last character, a final ';' or '.' at small scale may
                        // overhang by 2 pixels; otherwise it breaks when the height fits two
                        // lines, and stays when it fits availableWidth without margins.
                        string endPunctuation = ";.";
                        if (i == fragments.Count - 1 && endPunctuation.Contains(fragment.Text.Substring(charIndex)) && lineWidth + advance <= availableWidth - leadMargin - trailMargin + 2 && isSmallScale)
                        {
                            breakHere = false;
                        }
                        else if (availableHeight >= lineHeight * 2f)
                        {
                            breakHere = true;
                        }
                        else if (lineWidth + advance <= availableWidth)
                        {
                            breakHere = false;
                        }
                        else
                        {
                            breakHere = true;
                        }
                    }
                }
                // A one-character vertical fragment before a Bit4 fragment breaks after that
                // character, so charIndex points past it.
                if (isVertical && length == 1 && i + 1 < fragments.Count)
                {
                    CellFragment next = (CellFragment)fragments[i + 1];
                    if (next.Flags == AccessFlags4.Bit4)
                    {
                        breakHere = true;
                        charIndex++;
                    }
                }
                if (breakHere)
                {
                    mustBreak = true;
                    break;
                }
                // The breaking character's advance is never added, so lineWidth stays the width
                // that fits.
                lineWidth = lineWidth + advance;
            }
            if (mustBreak)
            {
                break;
            }
        }
        if (!mustBreak)
        {
            size.Width = lineWidth;
            size.Height = lineHeight;
            return false;
        }
        // Overflow at the first character of a fragment, unless the candidate offset is 0, breaks
        // at the end of the previous fragment; with no previous fragment it reports breakOffset 0
        // and returns false.
        if (charIndex == 0 && !isVertical && candidateOffset != 0)
        {
            breakFragment = breakFragment - 1;
            if (breakFragment < 0)
            {
                breakOffset = 0;
                size.Width = lineWidth;
                size.Height = lineHeight;
                return false;
            }
            else
            {
                breakOffset = ((CellFragment)fragments[breakFragment]).Text.Length;
                size.Width = lineWidth;
                size.Height = lineHeight;
            }
        }
        else if (candidateCounter < 0)
        {
            // With no candidate recorded, the text is cut at the overflowing character, e.g.
            // "abcdef" overflowing at 'd' gives breakOffset 3.
            if (breakFragment > 0 && candidateCounter < 0 && fragments.Count < 2)
            {
                breakFragment--;
                breakOffset = int.MaxValue;
                size.Width = lineWidth;
                size.Height = lineHeight;
            }
            else
            {
                if (breakFragment >= 0)
                {
                    breakOffset = charIndex;
                }
                size.Width = lineWidth;
                size.Height = lineHeight;
            }
        }
        else
        {
            // When the candidate lies in an earlier fragment ending with '，', '；' or '。', the
            // break goes after that whole fragment so the mark stays on this line; otherwise right
            // after the candidate offset, with size using the width up to the candidate.
            string closingPunctuation = "，；。";
            string candidateText = ((CellFragment)fragments[candidateFragment]).Text;
            if (!isVertical && breakFragment != candidateFragment && closingPunctuation.Contains(candidateText.Substring(candidateText.Length - 1)))
            {
                breakOffset = ((CellFragment)fragments[candidateFragment]).Text.Length;
            }
            else
            {
                breakOffset = candidateOffset + 1;
            }
            breakFragment = candidateFragment;
            size.Width = candidateWidth;
            size.Height = lineHeight;
        }
        return true;
    }

    /// <summary>
    /// Encodes the whole text as UTF-8 and tests whether the byte at position index is 240–247, the
    /// lead-byte range of a four-byte UTF-8 sequence; any exception gives false.
    /// </summary>
    private bool IsFourByteLead(string text, int index)
    {
        if (string.IsNullOrEmpty(text) || text.Length < 2)
        {
            return false;
        }
        try
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            if (bytes[index] >= 240 && bytes[index] <= 247)
            {
                return true;
            }
        }
        catch (Exception)
        {
            return false;
        }
        return false;
    }

    /// <summary>
    /// Any UTF-16 code unit above 255 counts as wide, including each half of a surrogate pair.
    /// </summary>
    private bool IsWideChar(char ch)
    {
        return ch > 255;
    }
}
