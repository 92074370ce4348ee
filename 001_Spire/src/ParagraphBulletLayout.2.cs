/*
 * Breaks each paragraph of Paragraphs into lines and stores them as HyperlinkRun objects in Lines.
 * For each paragraph it sets a starting position from the indent and bullet, then walks the text
 * with a TextCursor word by word, adding up width, ascent and descent. Tabs, including decimal
 * tabs, as well as hard breaks, East Asian break rules and hanging punctuation are handled along
 * the way. When a word overflows, the line either falls back to the last committed point or, on an
 * empty line, splits the word. The method resets akly and IsLayoutDirty on entry, counts hard
 * breaks in akly, sets IsLayoutDirty when a word is split, and finally sets Lines and aklo.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal sealed partial class ParagraphBulletLayout
{
    internal void LayoutParagraphs()
    {
        if (Paragraphs == null)
        {
            return;
        }

        // lineList gathers the lines of every paragraph. segmentList holds the tab segments of the
        // current line only and is emptied each time a line is emitted.
        ArrayList lineList = new ArrayList();
        ArrayList segmentList = new ArrayList();
        // akly counts the '\n' and '\v' breaks met during this pass, so it starts from zero.
        akly = 0;
        IsLayoutDirty = false;
        // markerKey is the argument passed to TextLineFormatCollection.b below to get the string
        // that selects the looser overflow test.
        int markerKey = 19;

        for (int paragraphIndex = 0; paragraphIndex < Paragraphs.Length; paragraphIndex++)
        {
            // These locals are per paragraph. maxAscent and maxDescent hold metrics for the line,
            // while the word* values hold the word still being measured and are folded into the
            // line only when the word is committed or split.
            bool softWrapped = false;
            bool hardBreak = false;
            bool isParagraphStart = true;
            float offsetX = 0f;
            float offsetY = 0f;
            float maxAscent = 0f;
            float maxDescent = 0f;
            float wordWidth = 0f;
            float wordAscent = 0f;
            float wordDescent = 0f;
            TextParagraph paragraph = Paragraphs[paragraphIndex];
            ParagraphWrapper wrapper = new ParagraphWrapper(paragraph);
            TextCursor paragraphStart = TextCursor.aknv(wrapper);
            // lineStart marks where the current line begins. committed is the cursor position
            // after the last accepted word and its trailing spaces, and the layout falls back
            // there on overflow. committedEnd is the end of that word without its trailing spaces.
            TextCursor cursor = paragraphStart;
            TextCursor lineStart = paragraphStart;
            TextCursor committedEnd = paragraphStart;
            TextCursor committed = paragraphStart;
            TextCursor paragraphEnd = paragraphStart.akog();
            // The wrap limit is ColumnHeight only when aklt is set. Otherwise the fixed limit
            // 11520 applies.
            float maxWidth = ColumnHeight;
            if (!aklt)
            {
                maxWidth = 11520f;
            }

            float position;
            float lineWidth;
            // Only the first line starts at akmh(paragraph). Every later line starts at
            // LeftMargin, which is reset after each emitted line.
            lineWidth = position = akmh(paragraph);

            // Bullets are measured only for non-empty paragraphs, so an empty bulleted paragraph
            // keeps the start position from akmh.
            if (paragraph.HasBullet && paragraph.TextInternal.Length > 0)
            {
                TextFont bulletFont = null;
                if (paragraph.ParagraphProperties.IsBulletInheritFont == TriState.True)
                {
                    bulletFont = paragraph.ParagraphProperties.BulletFont;
                }

                BulletFormat bulletFormat;
                if (bulletFont == null)
                {
                    bulletFormat = this.akmi((RenderContext4)null, paragraphStart.aknn());
                }
                else
                {
                    bulletFormat = this.akmg((RenderContext4)null, paragraphStart.aknn(), bulletFont, ParentContext.asiq(), false);
                }

                _ = (LayoutKey)FontLookup[bulletFormat.ris()];
                // A NaN BulletSize leaves the size from the format unchanged. A negative value
                // sets an absolute size, and a positive value is a percentage of riq() rounded to
                // nearest, for example 18 at 150 gives 18*150/100+0.5 = 27.5, stored as 27.
                if (!float.IsNaN(paragraph.ParagraphProperties.BulletSize))
                {
                    if (paragraph.ParagraphProperties.BulletSize < 0f)
                    {
                        bulletFormat.rie((short)(-paragraph.ParagraphProperties.BulletSize));
                    }
                    else
                    {
                        bulletFormat.rie((short)(bulletFormat.riq() * paragraph.ParagraphProperties.BulletSize / 100f + 0.5f));
                    }
                }

                if (paragraph.ParagraphProperties.TextTextBulletType == TextBulletType.Picture)
                {
                    EmbeddedImage bulletImage = paragraph.ParagraphProperties.BulletPicture.EmbedImage as EmbeddedImage;
                    // With no embedded image, the start position is computed with a bullet width
                    // of zero.
                    if (bulletImage == null)
                    {
                        lineWidth = position = akmg(paragraph, 0f);
                    }
                    else
                    {
                        // The picture height is 0.7 times rdz() of the bullet format at 96, and
                        // the width keeps the ratio of the two image values. For example, a ratio
                        // of 2 with a height of 14 gives a width of 28.
                        float imageHeight = bulletFormat.ric(96f).rdz() * 0.7f;
                        float imageWidth = (float)bulletImage.__n19581e27de7ced00ff1ce50b() / (float)bulletImage.__ne7f6c011776e8db7cd330b54() * imageHeight;
                        lineWidth = position = akmg(paragraph, imageWidth);
                    }
                }
                else
                {
                    // FontNameList is indexed by paragraph, so it needs an entry for every
                    // paragraph that has a text bullet.
                    string bulletText = FontNameList[paragraphIndex];
                    if (paragraph.ParagraphProperties.RightToLeft == TriState.True)
                    {
                        CharTests.rfl(ref bulletText);
                    }

                    _ = (LayoutKey)FontLookup[bulletFormat.ris()];
                    SizeF textSize = this.MeasureText(bulletText, bulletFormat);
                    float bulletWidth = textSize.Width;
                    lineWidth = position = akmg(paragraph, bulletWidth);
                }
            }

            // Tab state for the current line: tabSegmentStart is where the pending tab segment
            // begins, tabStop is the tab position reached, and tabStart to tabEnd is the text the
            // tab aligns. decimalOffset is set once the decimal point of a decimal tab is reached.
            float tabSegmentStart = position;
            float tabStop = position;
            TabAlignmentType tabAlignment = TabAlignmentType.Left;
            TextCursor tabStart = paragraphStart;
            TextCursor tabEnd = paragraphEnd;
            float decimalOffset = 0f;
            bool pendingDecimal = false;
            bool endLine = false;
            // scanLimit bounds how far one scan step may advance. It is narrowed to tabEnd while a
            // decimal tab waits for its decimal point.
            TextCursor scanLimit = cursor.akof();

            while (true)
            {
                // The break character that ended the last line is skipped here, so the next line,
                // committed point and committedEnd all start after it.
                if (hardBreak)
                {
                    cursor.akod();
                    committed = cursor;
                    committedEnd = cursor;
                    lineStart = cursor;
                }

                TextCursor wordBegin = cursor;
                bool wordBreakFound = false;
                float segmentWidth = 0f;
                float segmentAscent = 0f;
                float segmentDescent = 0f;
                // While a decimal tab is pending, the scan stops at tabEnd so the position before
                // the decimal point can be recorded.
                if (pendingDecimal && TextCursor.aknv(scanLimit, tabEnd))
                {
                    scanLimit = tabEnd;
                }

                // On a tab, the previous tab segment is first flushed into segmentList, which may
                // update position. Only then is the new tab stop measured from that position.
                if (TextCursor.akof(cursor, scanLimit) && cursor.akno() == '\t')
                {
                    this.akmg(segmentList, tabAlignment, tabStart, tabStop, tabSegmentStart, decimalOffset, maxWidth, ref position);
                    tabSegmentStart = position;
                    segmentWidth = this.akmg(cursor, position, out tabAlignment);
                    Font runFont = this.akmg(cursor.aknn());
                    akmg(runFont, out segmentAscent, out segmentDescent);
                    tabStop = position + segmentWidth;
                    // For Right, Center or Decimal tabs the text after the tab is placed back from
                    // the stop, so the tab adds no width of its own here.
                    if (tabAlignment != TabAlignmentType.Left)
                    {
                        segmentWidth = 0f;
                    }

                    cursor.akod();
                    tabStart = cursor;
                    tabEnd = cursor.akog();
                    // For a decimal tab, tabEnd skips to the first digit and then past the digits
                    // and rfy characters. If that run reaches akog() the tab is treated as Right,
                    // otherwise pendingDecimal narrows the scan to tabEnd.
                    if (tabAlignment == TabAlignmentType.Decimal)
                    {
                        tabEnd = cursor;
                        while (TextCursor.akof(tabEnd, cursor.akog()) && (tabEnd.akno() < '0' || tabEnd.akno() > '9'))
                        {
                            tabEnd.akod();
                        }

                        while (TextCursor.akof(tabEnd, cursor.akog()) && ((tabEnd.akno() >= '0' && tabEnd.akno() <= '9') || CharTests.rfy(tabEnd.akno())))
                        {
                            tabEnd.akod();
                        }

                        if (TextCursor.aknr(tabEnd, cursor.akog()))
                        {
                            tabAlignment = TabAlignmentType.Right;
                        }
                        else
                        {
                            pendingDecimal = true;
                        }
                    }
                }
                else
                {
                    // rfp characters and positions where akny() is true form a word of one
                    // character. With hanging punctuation in an East Asian language, a following
                    // rfo character is taken into the same word.
                    if (CharTests.rfp(cursor.akno()) || cursor.akny())
                    {
                        bool isEastAsian = LocaleFonts.ccw(cursor.aknn().Format.Language) == LocaleId.EastAsian;
                        cursor.akod();
                        wordBreakFound = true;
                        if (cursor.aknl().ParagraphProperties.HangingPunctuation == TriState.True && isEastAsian && CharTests.rfo(cursor.akno()))
                        {
                            cursor.akod();
                        }
                    }
                    else
                    {
                        // This reads an ordinary word up to a space-like, newline, vertical tab,
                        // tab or rfp character, or up to the scan limit.
                        while (TextCursor.akof(cursor, scanLimit)
                            && !CharTests.rfy(cursor.akno())
                            && cursor.akno() != '\n'
                            && cursor.akno() != '\v'
                            && cursor.akno() != '\t'
                            && !CharTests.rfp(cursor.akno())
                            && !cursor.akny())
                        {
                            cursor.akod();
                        }
                    }

                    // Under East Asian line breaking the cursor looks one character ahead. It
                    // keeps that character only when rfw is true for it and akob does not report
                    // NoBreak from the committed point. Otherwise it steps back.
                    if (cursor.akno() != '\0' && cursor.aknl().EastAsianLineBreak != TriState.False)
                    {
                        cursor.akod();
                        if (CharTests.rfw(cursor.akno()))
                        {
                            TextCursor probeCursor = committed;
                            CharTests.CharFlag charFlag;
                            TextCursor.akob(ref probeCursor, cursor, out charFlag, false);
                            if (charFlag == CharTests.CharFlag.NoBreak)
                            {
                                cursor.akoe();
                            }
                        }
                        else
                        {
                            cursor.akoe();
                        }
                    }

                    segmentWidth = this.akmg(wordBegin, cursor, wordBegin.aknn(), out segmentAscent, out segmentDescent);
                }

                TextCursor segmentEnd = cursor;
                wordAscent = Math.Max(wordAscent, segmentAscent);
                wordDescent = Math.Max(wordDescent, segmentDescent);
                wordWidth += segmentWidth;
                // '\n' and '\v' both force a line end, but only '\n' makes the next line count as
                // a paragraph start, see endsWithNewLine.
                hardBreak = cursor.akno() == '\n' || cursor.akno() == '\v';
                if (hardBreak)
                {
                    akly++;
                }

                bool endsWithNewLine = cursor.akno() == '\n';
                bool endAfterWord = TextCursor.aknr(cursor, paragraphEnd) || hardBreak;
                // A word is complete at paragraph end, at a hard break, or before a space-like,
                // tab, rfp or akny position. Otherwise the next pass keeps adding segments to the
                // same word.
                wordBreakFound = wordBreakFound
                    || endAfterWord
                    || CharTests.rfy(cursor.akno())
                    || cursor.akno() == '\t'
                    || CharTests.rfp(cursor.akno())
                    || cursor.akny();

                // Trailing rfy characters are consumed here but measured apart from the word, so
                // they count toward position and not toward lineWidth.
                while (TextCursor.akof(cursor, scanLimit) && CharTests.rfy(cursor.akno()))
                {
                    cursor.akod();
                }

                if (TextCursor.aknr(cursor, paragraphEnd))
                {
                    endAfterWord = true;
                }

                // When the scan reaches tabEnd, the decimal position is position plus the word
                // width so far, and the scan limit goes back to the normal limit.
                if (pendingDecimal && TextCursor.aknr(cursor, tabEnd))
                {
                    decimalOffset = position + wordWidth;
                    scanLimit = cursor.akof();
                    pendingDecimal = false;
                }

                string marker = TextLineFormatCollection.b("", markerKey);
                // The overflow test allows 7.2 extra units only when the first paragraph's text
                // equals the marker string.
                bool overflow = (position + wordWidth > maxWidth && Paragraphs[0].Text != marker)
                    || (position + wordWidth > maxWidth + 7.2f && Paragraphs[0].Text == marker);
                if (overflow)
                {
                    hardBreak = false;
                    // When nothing has been committed on this line yet, there is nowhere to fall
                    // back, so the word is split inside itself at the remaining width minus the
                    // earlier segments of the word.
                    if (TextCursor.aknr(lineStart, committedEnd))
                    {
                        TextCursor breakCursor = this.akmg(wordBegin, segmentEnd, maxWidth - position - (wordWidth - segmentWidth));
                        while (this.akmj() is TextShape2
                            && (this.akmj() as TextShape2).eby()
                            && breakCursor.aknn().SmartTagClean
                            && breakCursor.aknx() == 0
                            && breakCursor.akno() != ' '
                            && TextCursor.akod(breakCursor, breakCursor.akog()))
                        {
                            breakCursor.akod();
                        }

                        // If the split point is still at the line start, it moves one character
                        // forward. Without this an empty line would be emitted and the same
                        // position retried forever.
                        if (TextCursor.aknr(lineStart, breakCursor))
                        {
                            breakCursor.akod();
                        }

                        cursor = breakCursor;
                        committed = breakCursor;
                        committedEnd = breakCursor;
                        // The line width gets the earlier segments of the word plus the measured
                        // part up to the split, and setting IsLayoutDirty records that a word was
                        // split.
                        lineWidth += wordWidth - segmentWidth + this.akmg(wordBegin, breakCursor, wordBegin.aknn());
                        maxAscent = Math.Max(maxAscent, wordAscent);
                        maxDescent = Math.Max(maxDescent, wordDescent);
                        wordDescent = wordAscent = 0f;
                        endLine = true;
                        wordBreakFound = false;
                        wordWidth = 0f;
                        IsLayoutDirty = true;
                    }
                    else
                    {
                        // With hanging punctuation, an overflowing word that ends in an rfo mark
                        // after a printable character may still fit if that trailing mark is left
                        // out of the width test. In that case the word is accepted and the mark
                        // hangs.
                        bool fitsWithHanging = false;
                        if (cursor.aknl().ParagraphProperties.HangingPunctuation == TriState.True)
                        {
                            TextCursor hangingCursor = TextCursor.akob(cursor, 1);
                            while (CharTests.rfy(hangingCursor.akno()) && hangingCursor.aknp())
                            {
                                hangingCursor.akoe();
                            }

                            if (CharTests.rfo(hangingCursor.akno()) && !hangingCursor.aknp())
                            {
                                hangingCursor.akoe();
                                if (hangingCursor.akno() > ' ' && !CharTests.rfo(hangingCursor.akno()))
                                {
                                    hangingCursor.akod();
                                    fitsWithHanging = position + wordWidth - this.akmg(hangingCursor, cursor, hangingCursor.aknn()) <= maxWidth;
                                    wordBreakFound = true;
                                }
                            }
                        }

                        // Otherwise the word moves to the next line: the cursor rewinds to the
                        // last committed point and the current line ends there.
                        if (!fitsWithHanging)
                        {
                            endLine = true;
                            cursor = committed;
                            scanLimit = cursor.akof();
                            wordWidth = 0f;
                            wordBreakFound = false;
                        }
                    }
                }

                if (wordBreakFound)
                {
                    maxAscent = Math.Max(maxAscent, wordAscent);
                    maxDescent = Math.Max(maxDescent, wordDescent);
                    wordDescent = wordAscent = 0f;
                    // pendingWidth is the word plus its trailing spaces. It advances position,
                    // while lineWidth stops after the word, for example position 100, word 30,
                    // spaces 5 gives lineWidth 130 and position 135.
                    float pendingWidth = wordWidth + this.akmg(segmentEnd, cursor, wordBegin.aknn());
                    // After a soft wrap, a step that read only spaces at the start of a
                    // still-empty line is dropped. The line start moves past it and the metrics
                    // restart from zero, so leading spaces take no width.
                    if (softWrapped && TextCursor.aknr(lineStart, committedEnd) && TextCursor.aknr(wordBegin, segmentEnd))
                    {
                        lineStart = cursor;
                        position = 0f;
                        lineWidth = 0f;
                        maxAscent = 0f;
                        maxDescent = 0f;
                    }
                    else
                    {
                        if (TextCursor.akof(wordBegin, segmentEnd))
                        {
                            lineWidth = position + wordWidth;
                        }

                        position += pendingWidth;
                    }

                    committed = cursor;
                    wordWidth = 0f;
                    committedEnd = segmentEnd;
                    if (endAfterWord)
                    {
                        endLine = true;
                    }
                }

                if (endLine)
                {
                    // The last tab segment is flushed before the line is stored, and it may adjust
                    // lineWidth.
                    this.akmg(segmentList, tabAlignment, tabStart, tabStop, tabSegmentStart, decimalOffset, maxWidth, ref lineWidth);
                    float lineRight = lineWidth;
                    // Without aklt, the right edge also covers trailing spaces through position.
                    // With aklt, a line holding only a leading space-like character gets
                    // committedEnd one step after lineStart.
                    if (!aklt)
                    {
                        lineRight = Math.Max(lineRight, position);
                    }
                    else if (TextCursor.aknr(lineStart, committedEnd) && TextCursor.akof(lineStart, paragraphEnd) && CharTests.rfy(lineStart.akno()))
                    {
                        committedEnd = TextCursor.akoa(lineStart, 1);
                    }

                    float hangingWidth = 0f;
                    // A trailing rfo mark under hanging punctuation is measured so the line can
                    // report a right edge with the mark left out alongside the full edge.
                    if (lineStart.aknl().ParagraphProperties.HangingPunctuation == TriState.True)
                    {
                        TextCursor trailingCursor = TextCursor.akob(cursor, 1);
                        if (CharTests.rfo(trailingCursor.akno()))
                        {
                            hangingWidth = this.akmg(trailingCursor, cursor, trailingCursor.aknn());
                        }
                    }

                    SegmentInfo[] segments = null;
                    // segments stays null when the line has no tab segments.
                    if (segmentList.Count > 0)
                    {
                        segments = new SegmentInfo[segmentList.Count];
                        for (int index = 0; index < segmentList.Count; index++)
                        {
                            segments[index] = (SegmentInfo)segmentList[index];
                        }
                    }

                    segmentList.Clear();
                    HyperlinkRun line = new HyperlinkRun(wrapper, lineStart, cursor, offsetX, offsetY, lineRight - hangingWidth, lineRight, maxAscent, maxDescent, segments, isParagraphStart);
                    // The next line is a paragraph start only if this line ended with '\n'.
                    isParagraphStart = endsWithNewLine;
                    lineList.Add(line);
                    offsetX = 0f;
                    offsetY = 0f;
                    maxDescent = maxAscent = 0f;
                    lineStart = committedEnd = cursor;
                    wordWidth = 0f;
                    lineWidth = position = paragraph.ParagraphProperties.LeftMargin;
                    // A line that ends by wrapping, not at a hard break, sets softWrapped when
                    // aklt is set, so leading spaces on the following line are dropped.
                    softWrapped = aklt ? !hardBreak : false;
                    endLine = false;
                    tabAlignment = TabAlignmentType.Left;
                    tabStart = lineStart;
                    tabStop = 0f;
                }

                // The scan goes on while the cursor is before the scan limit. It stops at
                // paragraph end, and otherwise the limit is widened again for the text that
                // follows.
                if (TextCursor.akof(cursor, scanLimit))
                {
                    continue;
                }

                if (!TextCursor.akof(cursor, paragraphEnd))
                {
                    break;
                }

                endLine = false;
                scanLimit = cursor.akof();
            }
        }

        Lines = (HyperlinkRun[])lineList.ToArray(typeof(HyperlinkRun));
        // aklo starts at the line count and goes down past trailing lines until one is found for
        // which akod(akom, akon) is true. With no such line it ends at zero.
        aklo = Lines.Length;
        while (aklo > 0)
        {
            HyperlinkRun lastLine = Lines[aklo - 1];
            if (TextCursor.akod(lastLine.akom, lastLine.akon))
            {
                return;
            }

            aklo--;
        }
    }
}
