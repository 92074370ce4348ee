/*
 * Draws and measures paragraph text that may need fallback fonts and may contain
 * direction-override spans, and draws underlines beneath it. DrawParagraph and MeasureParagraph
 * split the text the same way: plain stretches, then spans opened by a left-to-right or
 * right-to-left override and closed by a pop marker. Each stretch goes through DrawWrappedRuns (or
 * the akmm overload), which walks the primary format and then the fallback formats by recursion
 * and fills the shared formats array as it goes. Every piece of text ends up in DrawCappedText,
 * which applies capital-letter styles and per-glyph scaling before it calls the graphics object.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal sealed partial class ParagraphRenderer
{
    /// <summary>
    /// The override and pop characters are the markers that DrawParagraph and MeasureParagraph use
    /// to split text into direction spans; an override span runs up to and including the next pop
    /// marker.
    /// </summary>
    private const char LeftToRightOverride = '\u202D';

    private const char RightToLeftOverride = '\u202E';

    private const char PopDirectionalFormatting = '\u202C';

    /// <summary>
    /// A joiner just before a run is kept with that run by DrawWrappedRuns, so the joiner is drawn
    /// in the same font as the characters it joins.
    /// </summary>
    private const char ZeroWidthJoiner = '\u200D';

    /// <summary>
    /// Draws an underline from startX to endX below baseY, sized from the height of one line. The
    /// line is built as a path, widened with the pen and then filled, so dash and compound patterns
    /// become part of the filled shape.
    /// </summary>
    private void DrawUnderline(Graphics2 graphics, PaintOptions2 options, TextUnderlineType underlineType, int lineCount, float totalHeight, FillFormat fill, TextLineFormat lineFormat, Border border, float startX, float endX, float baseY)
    {
        // Values at or below None draw nothing, and a zero line count returns before the division
        // by lineCount.
        if (underlineType <= TextUnderlineType.None)
            return;
        if (lineCount <= 0)
            return;

        // Example: totalHeight 40 with lineCount 2 gives lineHeight 20, so a single underline gets
        // a pen width of 1.4 and a heavy one gets 2.6.
        float lineHeight = totalHeight / lineCount;
        GraphicsPath path = new GraphicsPath();
        // Underline types with no case in the switch keep this default width of one twentieth of
        // the line height.
        float penWidth = lineHeight / 20f;
        float[] compound = null;
        float[] dash = null;
        // NaN marks a straight underline; the wavy cases set a finite wave width, and that choice
        // decides which path branch is used below.
        float waveWidth = float.NaN;

        switch (underlineType)
        {
            case TextUnderlineType.Words:
            case TextUnderlineType.Single:
                penWidth = lineHeight * 0.07f;
                break;
            case TextUnderlineType.Double:
                penWidth = lineHeight * 0.13f;
                compound = DoublePattern;
                break;
            case TextUnderlineType.Heavy:
                penWidth = lineHeight * 0.13f;
                break;
            case TextUnderlineType.Dotted:
                penWidth = lineHeight * 0.07f;
                dash = DottedPattern;
                break;
            case TextUnderlineType.HeavyDotted:
                penWidth = lineHeight * 0.13f;
                dash = HeavyDottedPattern;
                break;
            case TextUnderlineType.Dashed:
                penWidth = lineHeight * 0.07f;
                dash = DashedPattern;
                break;
            case TextUnderlineType.HeavyDashed:
                penWidth = lineHeight * 0.13f;
                dash = HeavyDashedPattern;
                break;
            case TextUnderlineType.LongDashed:
                penWidth = lineHeight * 0.07f;
                dash = KerningTableE;
                break;
            case TextUnderlineType.HeavyLongDashed:
                penWidth = lineHeight * 0.13f;
                dash = HeavyLongDashedPattern;
                break;
            case TextUnderlineType.DotDash:
                penWidth = lineHeight * 0.07f;
                dash = DotDashPattern;
                break;
            case TextUnderlineType.HeavyDotDash:
                penWidth = lineHeight * 0.13f;
                dash = HeavyDotDashPattern;
                break;
            case TextUnderlineType.DotDotDash:
                penWidth = lineHeight * 0.07f;
                dash = akks;
                break;
            case TextUnderlineType.HeavyDotDotDash:
                penWidth = lineHeight * 0.13f;
                dash = HeavyDotDotDashPattern;
                break;
            case TextUnderlineType.Wavy:
                penWidth = lineHeight * 0.01f;
                // Example: lineHeight 20 gives a pen width of 0.2 and a wave width of 2.6 - 0.2 =
                // 2.4.
                waveWidth = lineHeight * 0.13f - penWidth;
                break;
            case TextUnderlineType.HeavyWavy:
                penWidth = lineHeight * 0.02f;
                waveWidth = lineHeight * 0.13f - penWidth;
                break;
            case TextUnderlineType.DoubleWavy:
                penWidth = lineHeight * 0.07f;
                compound = DoubleWavyPattern;
                waveWidth = lineHeight * 0.13f - penWidth;
                break;
        }

        Pen pen = new Pen(Color.Black, penWidth);
        if (compound != null)
            pen.CompoundArray = compound;
        if (dash != null)
            pen.DashPattern = dash;

        // The line is moved down by a tenth of the line height. With lineHeight 20 it sits 2 units
        // below the baseline.
        baseY += lineHeight / 10f;
        if (float.IsNaN(waveWidth))
        {
            path.AddLine(startX, baseY, endX, baseY);
        }
        else
        {
            float x = startX;
            // Each loop pass adds one zigzag period of two segments, rising and then falling. Wave
            // width 2.4 gives amplitude 1.2 and period 4.8, and the last period can reach up to
            // 4.8 units past endX.
            float amplitude = waveWidth / 2f;
            float period = waveWidth * 2f;
            while (x < endX)
            {
                path.AddLine(x, baseY - amplitude, x + waveWidth, baseY + amplitude);
                path.AddLine(x + waveWidth, baseY + amplitude, x + period, baseY - amplitude);
                x += period;
            }
        }
        // Widen turns the stroke into an outline area, so the fill and outline below paint the
        // shape of the underline.
        path.Widen(pen);

        Border fillBorder = border;
        // A given fill replaces the passed border with one built from that fill; without one, the
        // passed border is used as it is.
        if (fill != null)
        {
            PaintContext fillContext = new PaintContext(Frame, graphics.fzk(), null, CurrentSlide, options);
            FillBase[] fills = new FillBase[1];
            fills[0] = new FillFormatLayer(fill, DefaultColor);
            fillBorder = new Border(fillContext, fills);
        }

        BrushOptions outline;
        // An outline brush is built only when the line format has a fill type above None;
        // otherwise null is passed.
        if (lineFormat != null && lineFormat.FillFormat.FillType > FillFormatType.None)
        {
            PaintContext lineContext = new PaintContext(Frame, graphics.fzk(), null, CurrentSlide, options);
            PaintLayer[] layers = new PaintLayer[1];
            layers[0] = new LineFormatLayer(lineFormat, DefaultColor);
            outline = new BrushOptions(lineContext, layers);
        }
        else
        {
            outline = null;
        }

        graphics.__n5feceb66ffc86f38d952786c(path, outline, fillBorder);
    }

    /// <summary>
    /// Draws one line of text at bounds. Text that the primary font covers entirely is drawn in one
    /// call; otherwise the text is split into plain and override spans and each span is drawn
    /// through the fallback chain.
    /// </summary>
    private void DrawParagraph(Graphics2 graphics, string text, RectangleF bounds, BulletFormat2 format)
    {
        FontRegistry font = format.riz();
        // The result is used as the end index of the leading run the font covers, so a value equal
        // to the length means no fallback is needed.
        int supported = font.__n6b86b273ff34fce19d6b804e(text, 0, text.Length);
        if (supported == text.Length)
        {
            DrawCappedText(graphics, text, bounds, format);
            return;
        }

        string[] fallbackFonts = FontFallbackTable.GetFontFallbacks(format.riv(), format.riw());
        // Slot 0 holds the given format and slot i holds the format for fallback font i-1;
        // DrawWrappedRuns fills the null slots the first time it needs them.
        BulletFormat2[] formats = new BulletFormat2[fallbackFonts.Length + 1];
        formats[0] = format;
        int end = 0;
        int start = 0;
        float offset = 0f;

        while (start < text.Length)
        {
            // Scans forward to the next override marker; the text before it is a plain stretch,
            // drawn with direction 0 and shifting later spans right by its width.
            while (end < text.Length && text[end] != RightToLeftOverride && text[end] != LeftToRightOverride)
                end++;

            if (start < end)
                offset += DrawWrappedRuns(graphics, text, 0, start, end - start, new RectangleF(bounds.X + offset, bounds.Y, bounds.Width - offset, bounds.Height), 0, formats, fallbackFonts, (ArrayList)null);

            start = end;
            // Takes the span up to and including the pop marker. The marker and the pop character
            // are left out of the drawn text, which is why the call passes start + 1 and a length
            // of end - start - 2.
            while (end < text.Length && text[end] != PopDirectionalFormatting)
                end++;
            if (end < text.Length)
                end++;

            if (start >= end)
                continue;

            ArrayList segments = new ArrayList();
            // A right-to-left override gives direction -1, so DrawWrappedRuns collects runs into
            // segments instead of drawing them; any other marker gives 1.
            int direction = text[start] == RightToLeftOverride ? -1 : 1;
            DrawWrappedRuns(graphics, text, direction, start + 1, end - start - 2, bounds, 0, formats, fallbackFonts, segments);
            start = end;

            // Collected runs are drawn last-first, so their visual order is reversed: runs A, B, C
            // are drawn as C, B, A from left to right, each advancing offset by its measured
            // width.
            while (segments.Count > 0)
            {
                TextSegment segment = (TextSegment)segments[segments.Count - 1];
                segments.RemoveAt(segments.Count - 1);
                string run = string.Format(TextLineFormatCollection.b("", 7), (object)segment.akpj.Substring(segment.akpk, segment.akpl - segment.akpk));
                SizeF size = akmm(run, formats[0]);
                DrawCappedText(graphics, run, new RectangleF(bounds.X + offset, bounds.Y, bounds.Width - offset, bounds.Height), segment.akpm);
                offset += size.Width;
            }
        }
    }

    /// <summary>
    /// Draws (or, for a negative direction, collects) the text from start for length characters
    /// with formats[formatIndex], and returns the total width drawn. Characters the current font
    /// does not cover are passed to the next format by recursion; the last format draws them
    /// anyway.
    /// </summary>
    private float DrawWrappedRuns(Graphics2 graphics, string text, int direction, int start, int length, RectangleF bounds, int formatIndex, BulletFormat2[] formats, string[] fontNames, ArrayList segments)
    {
        BulletFormat2 format = formats[formatIndex];
        // Creates the fallback format on first use by cloning the primary format and applying the
        // matching fallback font name, so later calls reuse it.
        if (format == null)
        {
            formats[formatIndex] = format = (BulletFormat2)formats[0].Clone();
            format.rib(fontNames[formatIndex - 1]);
        }

        FontRegistry font = format.riz();
        int end = start + length;
        float x = bounds.X;
        float total = 0f;

        while (start < end)
        {
            // First takes the leading run that this font covers, which can be empty.
            int runEnd = font.__n6b86b273ff34fce19d6b804e(text, start, end - start);
            if (start < runEnd)
            {
                // Steps back one character so a joiner before the run is drawn with it, even
                // though the earlier pass has already handled it.
                if (start > 0 && text[start - 1] == ZeroWidthJoiner)
                    start--;

                if (direction == 0)
                {
                    string run = text.Substring(start, runEnd - start);
                    SizeF size = akmm(run, format);
                    total += size.Width;
                    DrawCappedText(graphics, run, new RectangleF(x, bounds.Y, size.Width, bounds.Height), format);
                    x += size.Width;
                }
                else if (direction > 0)
                {
                    string run = string.Format(TextLineFormatCollection.b("", 7), (object)text.Substring(start, runEnd - start));
                    SizeF size = akmm(run, format);
                    total += size.Width;
                    DrawCappedText(graphics, run, new RectangleF(x, bounds.Y, size.Width, bounds.Height), format);
                    x += size.Width;
                }
                else
                {
                    segments.Add((object)new TextSegment(text, start, runEnd, format));
                }
                start = runEnd;
            }

            if (start >= end)
                break;

            // Then finds where the uncovered run ends and hands just that range to the next
            // fallback format. Its remaining width is the bounds width less what has been drawn so
            // far.
            runEnd = font.rec(text, start, end - start);
            if (formatIndex + 1 < formats.Length)
            {
                float width = DrawWrappedRuns(graphics, text, direction, start, runEnd - start, new RectangleF(x, bounds.Y, bounds.Width - total, bounds.Height), formatIndex + 1, formats, fontNames, segments);
                x += width;
                total += width;
            }
            else if (direction == 0)
            {
                string run = text.Substring(start, runEnd - start);
                SizeF size = akmm(run, formats[0]);
                total += size.Width;
                DrawCappedText(graphics, run, new RectangleF(x, bounds.Y, size.Width, bounds.Height), format);
                x += size.Width;
            }
            else if (direction > 0)
            {
                string run = string.Format(TextLineFormatCollection.b("", 7), (object)text.Substring(start, runEnd - start));
                SizeF size = akmm(run, formats[0]);
                total += size.Width;
                DrawCappedText(graphics, run, new RectangleF(x, bounds.Y, size.Width, bounds.Height), format);
                x += size.Width;
            }
            else
            {
                segments.Add((object)new TextSegment(text, start, runEnd, format));
            }
            start = runEnd;
        }

        return total;
    }

    /// <summary>
    /// Draws text at bounds while applying the format's capital-letter style and any per-glyph
    /// scale factors stored in GlyphCache for the format's font.
    /// </summary>
    private void DrawCappedText(Graphics2 graphics, string text, RectangleF bounds, BulletFormat2 format)
    {
        float x = bounds.X;
        TextCapType capType = format.rin();
        // For small or all caps, each character is drawn separately through a recursive call whose
        // format has its cap type set to UnDefined, so the recursion goes to the glyph branch and
        // does not loop.
        if (capType == TextCapType.Small || capType == TextCapType.All)
        {
            format.riz().red();
            BulletFormat2 letterFormat = (BulletFormat2)format.Clone();
            letterFormat.rib(TextCapType.UnDefined);
            for (int index = 0; index < text.Length; index++)
            {
                string letter = text.Substring(index, 1);
                if (char.IsLower(letter, 0))
                {
                    letter = letter.ToUpper();
                    // Small caps draw a lowercase letter uppercased at three quarters of the size;
                    // for example, 24 becomes 18 through integer arithmetic. All caps keep the
                    // full size, and characters that are not lowercase also keep it.
                    if (format.rin() == TextCapType.Small)
                        letterFormat.rih((short)(format.rit() * 3 / 4));
                    else
                        letterFormat.rih(format.rit());
                }
                else
                {
                    letterFormat.rih(format.rit());
                }

                SizeF size = akly.__n5feceb66ffc86f38d952786c(letter, new PointF(0f, 0f), letterFormat);
                DrawCappedText(graphics, letter, new RectangleF(x, bounds.Y, size.Width, bounds.Height), letterFormat);
                x += size.Width;
            }
            return;
        }

        // When no cache entry exists for the format's font, the whole string is drawn in one call
        // with the format unchanged.
        ObjectKey glyphs = (ObjectKey)GlyphCache[(object)format.riv()];
        x = bounds.X;
        if (glyphs == null)
        {
            graphics.__n5feceb66ffc86f38d952786c(text, bounds, format);
            return;
        }

        int position = 0;
        while (position < text.Length)
        {
            // This akpi overload reads the next glyph string and moves position past it, which is
            // what ends the loop.
            string glyph = glyphs.akpi(text, ref position);
            float scale = glyphs.akpi(glyph[0]) * format.rit();
            BulletFormat2 glyphFormat = format;
            // A NaN scale leaves the shared format as it is; otherwise a clone carries the scaled
            // value, so the caller's format is not changed.
            if (!float.IsNaN(scale))
            {
                glyphFormat = (BulletFormat2)format.Clone();
                glyphFormat.rim(scale);
            }

            SizeF size = akly.__n5feceb66ffc86f38d952786c(glyph, new PointF(0f, 0f), glyphFormat);
            graphics.__n5feceb66ffc86f38d952786c(glyph, new RectangleF(x, bounds.Y, size.Width, bounds.Height), glyphFormat);
            x += size.Width;
        }
    }

    /// <summary>
    /// Measures text the same way DrawParagraph splits it. Widths of the plain and override spans
    /// are added up, and the height comes from the primary font's line metrics.
    /// </summary>
    private SizeF MeasureParagraph(string text, BulletFormat2 format)
    {
        FontRegistry font = format.riz();
        int supported = font.__n6b86b273ff34fce19d6b804e(text, 0, text.Length);
        float lineHeight;
        float other;
        if (supported == text.Length)
        {
            // When the primary font covers all of the text, the width comes from one measurement
            // and the height from the font's line metrics.
            akmm(font.red(), out lineHeight, out other);
            SizeF size = akmm(text, format);
            return new SizeF(size.Width, lineHeight);
        }

        string[] fallbackFonts = FontFallbackTable.GetFontFallbacks(format.riv(), format.riw());
        BulletFormat2[] formats = new BulletFormat2[fallbackFonts.Length + 1];
        formats[0] = format;
        int end = 0;
        int start = 0;
        float width = 0f;
        float height = 0f;

        while (start < text.Length)
        {
            while (end < text.Length && text[end] != RightToLeftOverride && text[end] != LeftToRightOverride)
                end++;

            if (start < end)
            {
                SizeF size = akmm(text, start, end - start, 0, formats, fallbackFonts);
                width += size.Width;
                if (size.Height > height)
                    height = size.Height;
            }

            start = end;
            while (end < text.Length && text[end] != PopDirectionalFormatting)
                end++;
            if (end < text.Length)
                end++;

            if (start < end)
            {
                // The override marker and its pop character are left out of the measured width,
                // matching the range DrawParagraph draws.
                SizeF size = akmm(text, start + 1, end - start - 2, 0, formats, fallbackFonts);
                width += size.Width;
                if (size.Height > height)
                    height = size.Height;
                start = end;
            }
        }

        // The returned height is taken from the primary font's metrics, in place of the largest
        // span height found in the loop.
        akmm(format.riz().red(), out height, out other);
        return new SizeF(width, height);
    }
}
