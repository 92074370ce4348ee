/*
 * Lays out one line of a paragraph, from layout.Start to layout.End, and paints it onto the
 * renderer when draw is set; with draw unset it only advances the pen and updates the hyperlink
 * and bullet state. When layout.IsLastLine is set, a picture or text bullet is placed first. The
 * line is then walked run by run, split at tabs and, for justified text, at word boundaries. Each
 * run updates the current hyperlink, the underline segment being collected and a per-run style
 * cache. Text is drawn at the pen position, or mirrored for right-to-left paragraphs. The caller's
 * hyperlink and bulletIndex are passed by ref, so they carry over from one line to the next.
 */
using System;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Drawing;

internal sealed partial class HyperlinkRenderer
{
    /// <summary>
    /// penX is a horizontal pen position relative to layout.Left. Absolute coordinates add
    /// LeftOrigin, offsetX and originX, plus TopOrigin, offsetY and layout.Top for y. noJustify
    /// suppresses the justify spacing for this line. hyperlinkFill replaces the fill of runs that
    /// carry a click or mouse-over action.
    /// </summary>
    private void LayoutParagraph(ShapeRenderer3 renderer, SlideTransitionState state, bool draw, HyperlinkRenderer.LayoutState layout, float offsetX, float offsetY, ref ClickHyperlink hyperlink, bool noJustify, ref int bulletIndex, ShapeFill hyperlinkFill)
    {
        TextRange lastRange = null;
        // One cached style per CharClassifier.FontKind slot, indexed by the enum value; it is
        // cleared whenever the run changes.
        TextStyle2[] styles = new TextStyle2[4];
        TextParagraph textParagraph = layout.Paragraph;
        bool flag = textParagraph.ParagraphProperties.RightToLeft == TriState.True;
        // Collects text whose direction flag differs from the paragraph's, so it is emitted as a
        // batch rather than piece by piece.
        HyperlinkRenderer.LineRenderer bq = new HyperlinkRenderer.LineRenderer();
        HyperlinkRenderer.RunCursor start = layout.Start;
        HyperlinkRenderer.RunCursor end = layout.End;
        // The underline state describes one pending underline segment, running from underlineStart
        // to the current penX. It is flushed whenever the underline type changes and once more
        // after the line ends.
        TextUnderlineType textUnderlineType = TextUnderlineType.UnDefined;
        float underlineStart = layout.Left;
        FillFormat fillFormat = start.Range().EffectiveFormat.UnderlineFill;
        TextLineFormat textLineFormat = start.Range().EffectiveFormat.UnderlineLine;
        float underlineWeight = 0f;
        int underlineChars = 0;
        HyperlinkRenderer.RunCursor cursor = start;
        float penX = textParagraph.ParagraphProperties.LeftMargin;

        // Only lines flagged IsLastLine start at the first-line indent and get a bullet; other
        // lines start at the paragraph's left margin.
        if (layout.IsLastLine)
        {
            penX = this.GetFirstLineIndent(textParagraph);
            if (textParagraph.ParagraphProperties.TextTextBulletType > TextBulletType.None && textParagraph.TextInternal.Length > 0)
            {
                TextRange bulletRange = cursor.Range();
                if (textParagraph.ParagraphProperties.TextTextBulletType == TextBulletType.Picture)
                {
                    try
                    {
                        BitmapImageData picture = textParagraph.ParagraphProperties.BulletPicture.EmbedImage as BitmapImageData;
                        float size;
                        // A negative BulletSize is an absolute size, and a positive one is a
                        // percentage of the run's font height. For example, ScaleSize giving 24
                        // with BulletSize 50 yields 12.
                        if (textParagraph.ParagraphProperties.BulletSize < 0f)
                        {
                            size = this.ScaleSize(-textParagraph.ParagraphProperties.BulletSize);
                        }
                        else
                        {
                            size = this.ScaleSize(bulletRange.FontHeight) * textParagraph.ParagraphProperties.BulletSize / 100f;
                        }
                        // The picture is 70% of the bullet size, so 12 gives 8.4. A 200x100 image
                        // then keeps its aspect ratio with a width of 16.8.
                        float bulletHeight = size * 0.7f;
                        float bulletWidth = 0f;
                        if (picture != null)
                        {
                            bulletWidth = (float)picture.Width() / (float)picture.Height() * bulletHeight;
                            if (draw)
                            {
                                // The rectangle's top is layout.Top minus the height, so the
                                // picture's bottom edge sits on the line's top coordinate.
                                renderer.DrawImage(picture, new RectangleF(offsetX + this.LeftOrigin + layout.Left + this.GetHangingIndent(textParagraph), offsetY + this.TopOrigin + layout.Top - bulletHeight, bulletWidth, bulletHeight), null);
                            }
                        }
                        // The pen for the line text is derived from the bullet width. If the image
                        // is not a BitmapImageData, that width stays 0.
                        penX = this.GetParagraphHeight(textParagraph, bulletWidth);
                    }
                    catch (Exception ex)
                    {
                        // Null-reference and index-out-of-range failures while placing a picture
                        // bullet are logged and the line continues without it. Any other exception
                        // propagates.
                        if (!(ex is NullReferenceException) && !(ex is IndexOutOfRangeException))
                        {
                            throw ex;
                        }
                        GraphicsUtils.LogException(ex);
                    }
                }
                else
                {
                    TextFont bulletFont = null;
                    // BulletFont is used only when IsBulletInheritFont is True and the bullet is
                    // not numbered; otherwise the bullet takes the run's own text style.
                    if (textParagraph.ParagraphProperties.IsBulletInheritFont == TriState.True && textParagraph.ParagraphProperties.TextTextBulletType != TextBulletType.Numbered)
                    {
                        bulletFont = textParagraph.ParagraphProperties.BulletFont;
                    }
                    TextStyle2 bulletStyle;
                    if (bulletFont != null)
                    {
                        bulletStyle = this.CreateFontRun(state, bulletRange, bulletFont, this.Measurer.GetPresetId(), false);
                    }
                    else
                    {
                        bulletStyle = this.CreateTextRun(state, bulletRange);
                    }
                    // NaN leaves the style size untouched. A negative value is an absolute size
                    // truncated to short. A positive value is a percentage rounded to the nearest
                    // unit, so 18 at 75% gives 13.5 + 0.5, truncated to 14.
                    if (!float.IsNaN(textParagraph.ParagraphProperties.BulletSize))
                    {
                        if (textParagraph.ParagraphProperties.BulletSize < 0f)
                        {
                            bulletStyle.SetSize((short)(-textParagraph.ParagraphProperties.BulletSize));
                        }
                        else
                        {
                            bulletStyle.SetSize((short)(bulletStyle.GetSize() * textParagraph.ParagraphProperties.BulletSize / 100f + 0.5f));
                        }
                    }
                    bulletStyle.SetUnderline(false);
                    // With IsBulletInheritColor True the bullet's own color format is used;
                    // otherwise the fill comes from the first run's fill.
                    if (textParagraph.ParagraphProperties.IsBulletInheritColor == TriState.True)
                    {
                        bulletStyle.SetFill(textParagraph.ParagraphProperties.TextBulletColorFormat.ToFill(this.activeSlide, this.colorFormat));
                    }
                    else
                    {
                        ShapeContext context = new ShapeContext(this.graphicFrame, renderer.GetCanvas(), null, this.activeSlide, state);
                        CellFillFormat[] fills = new CellFillFormat[1];
                        fills[0] = new FillFormatAdapter(bulletRange.Fill, this.colorFormat);
                        bulletStyle.SetFill(new ShapeFill(context, fills));
                    }
                    // ParagraphTexts is indexed by the running bulletIndex, so bullet text stays
                    // in step with the number of IsLastLine lines already laid out.
                    string bulletText = this.ParagraphTexts[bulletIndex];
                    if (flag)
                    {
                        CharClassifier.ReorderRightToLeft(ref bulletText);
                    }
                    SizeF bulletSize = this.MeasureWrappedText(bulletText, bulletStyle);
                    penX = this.GetParagraphHeight(textParagraph, bulletSize.Width);
                    float bulletX = offsetX + this.LeftOrigin + layout.Left + this.GetHangingIndent(textParagraph);
                    if (flag)
                    {
                        // The mirror formula reflects x across the span from Left to Left + Right,
                        // then subtracts the width so the text's right edge lands at the reflected
                        // point.
                        bulletX = layout.Left + layout.Right - (bulletX - layout.Left) - bulletSize.Width;
                    }
                    if (draw)
                    {
                        this.DrawWrappedText(renderer, bulletText, new RectangleF(bulletX, offsetY + this.TopOrigin + layout.Top, bulletSize.Width, bulletSize.Height), bulletStyle);
                    }
                }
            }
            // bulletIndex advances on every IsLastLine line, whether or not a bullet was drawn.
            bulletIndex = bulletIndex + 1;
        }

        underlineStart = penX;
        // tabCursor marks where justify spacing begins. It stays at end when not justifying, so
        // the word-splitting below never happens.
        HyperlinkRenderer.RunCursor tabCursor = end;
        float spaceExtra = 0f;
        float heightExtra = 0f;
        if (textParagraph.ParagraphProperties.Alignment == TextAlignmentType.Justify && !noJustify)
        {
            tabCursor = cursor;
            HyperlinkRenderer.RunCursor scan = cursor;
            // This pass leaves tabCursor just after the last tab in the line, or at the line start
            // if there is none. Only text after that point is stretched.
            while (HyperlinkRenderer.RunCursor.IsBefore(scan, end))
            {
                char ch = scan.CurrentChar();
                scan.StepForward();
                if (ch == '\t')
                {
                    tabCursor = scan;
                }
            }
            scan = tabCursor;
            int spaces = 0;
            float spaceHeights = 0f;
            while (HyperlinkRenderer.RunCursor.IsBefore(scan, end))
            {
                if (CharClassifier.IsSpace(scan.CurrentChar()))
                {
                    spaces++;
                    spaceHeights += scan.Range().FontHeight;
                }
                scan.StepForward();
            }
            if (spaces > 0)
            {
                // The slack is split, with 75% spread equally over the spaces and 25% in
                // proportion to each space's font height. For example, 40 slack, 4 spaces and
                // heights summing to 80 give 7.5 per space plus 0.125 per height unit, so a
                // 20-point space gets 10 and the total is 40.
                spaceExtra = (this.AvailableWidth - (layout.Right + layout.Left)) * 0.75f / spaces;
                heightExtra = (this.AvailableWidth - (layout.Right + layout.Left)) * 0.25f / spaceHeights;
            }
        }
        float originX = layout.Left;

        while (HyperlinkRenderer.RunCursor.IsBefore(cursor, end))
        {
            // Each pass handles at most one run, clipped to the line end.
            HyperlinkRenderer.RunCursor rangeEnd = cursor.RangeEnd();
            if (HyperlinkRenderer.RunCursor.IsAfter(rangeEnd, end))
            {
                rangeEnd = end;
            }
            TextRange textRange = cursor.Range();
            // When the run's click action differs from the current hyperlink, the old one is
            // closed and the new one opened. Because hyperlink is by ref, a link spanning a line
            // break stays open.
            if (textRange.EffectiveFormat.Click != hyperlink)
            {
                if (hyperlink != null)
                {
                    renderer.ClearCurrentHyperlink();
                }
                hyperlink = textRange.ClickAction;
                if (hyperlink != null)
                {
                    renderer.SetCurrentHyperlink(hyperlink);
                }
            }
            // An underline change first flushes the previous segment, then starts a new one at
            // penX. The first call flushes the initial UnDefined segment.
            if (draw && this.GetUnderlineType(textRange.Format) != textUnderlineType)
            {
                this.DrawUnderline(renderer, state, textUnderlineType, underlineChars, underlineWeight, fillFormat, textLineFormat, hyperlinkFill, this.LeftOrigin + offsetX + originX + underlineStart, this.LeftOrigin + offsetX + originX + penX, this.TopOrigin + offsetY + layout.Top);
                textUnderlineType = this.GetUnderlineType(textRange.Format);
                underlineStart = penX;
                underlineChars = 0;
                underlineWeight = 0f;
                // Plain runs prefer an explicitly defined underline fill and line and fall back to
                // the text's fill and outline. Hyperlink runs pass null for both.
                if (textRange.Format.Click == null && textRange.Format.MouseOver == null)
                {
                    if (textRange.EffectiveFormat.UnderlineFill.FillType != FillFormatType.UnDefined)
                    {
                        fillFormat = textRange.EffectiveFormat.UnderlineFill;
                    }
                    else
                    {
                        fillFormat = textRange.EffectiveFormat.Fill;
                    }
                    if (textRange.EffectiveFormat.UnderlineLine.FillFormat.FillType != FillFormatType.UnDefined)
                    {
                        textLineFormat = textRange.EffectiveFormat.UnderlineLine;
                    }
                    else
                    {
                        textLineFormat = textRange.EffectiveFormat.Line;
                    }
                }
                else
                {
                    fillFormat = null;
                    textLineFormat = null;
                }
            }

            // Leading tabs are consumed one at a time. A non-left tab with a precomputed offset
            // for this exact position sets penX absolutely; otherwise the tab's relative offset is
            // added.
            while (HyperlinkRenderer.RunCursor.IsNotEqual(cursor, rangeEnd) && cursor.CurrentChar() == '\t')
            {
                cursor.StepForward();
                TabAlignmentType tabAlignment;
                float tabOffset = this.GetTabOffset(cursor, penX, out tabAlignment);
                if (tabAlignment != TabAlignmentType.Left && layout.Offsets != null)
                {
                    int k = 0;
                    // Finds the first precomputed offset whose position is not before the cursor;
                    // this relies on Offsets being ordered by position.
                    while (k < layout.Offsets.Length && HyperlinkRenderer.RunCursor.IsBefore(layout.Offsets[k].Position, cursor))
                    {
                        k++;
                    }
                    if (k < layout.Offsets.Length && HyperlinkRenderer.RunCursor.IsEqual(layout.Offsets[k].Position, cursor))
                    {
                        penX = layout.Offsets[k].Offset;
                        continue;
                    }
                }
                penX += tabOffset;
            }

            HyperlinkRenderer.RunCursor segmentEnd = cursor;
            // Before the last tab, a segment runs up to the next tab. After it, the whole rest of
            // the run is taken and split into words below.
            bool afterLastTab = HyperlinkRenderer.RunCursor.IsNotBefore(cursor, tabCursor);
            if (afterLastTab)
            {
                segmentEnd = rangeEnd;
            }
            else
            {
                while (HyperlinkRenderer.RunCursor.IsBefore(segmentEnd, rangeEnd) && segmentEnd.CurrentChar() != '\t')
                {
                    segmentEnd.StepForward();
                }
            }
            rangeEnd = segmentEnd;
            // Starting wordEnd at the cursor after the last tab forces word-by-word extraction, so
            // that justify spacing can be inserted between words.
            HyperlinkRenderer.RunCursor wordEnd = rangeEnd;
            if (afterLastTab)
            {
                wordEnd = cursor;
            }

            do
            {
                // A word extends through its trailing space. ExtractText may stop earlier at a
                // font-kind change, in which case the same wordEnd is reused on the next pass.
                if (HyperlinkRenderer.RunCursor.IsNotAfter(wordEnd, cursor))
                {
                    while (HyperlinkRenderer.RunCursor.IsBefore(wordEnd, rangeEnd) && !CharClassifier.IsSpace(wordEnd.CurrentChar()))
                    {
                        wordEnd.StepForward();
                    }
                    if (HyperlinkRenderer.RunCursor.IsBefore(wordEnd, rangeEnd))
                    {
                        wordEnd.StepForward();
                    }
                }
                bool runFlag = cursor.IsHidden() || cursor.IsLocked();
                CharClassifier.FontKind fontKind;
                // ExtractText advances cursor and reports which FontKind the extracted text needs.
                string text = HyperlinkRenderer.RunCursor.ExtractText(ref cursor, wordEnd, out fontKind, renderer is SlideShape);
                if (textRange.EffectiveFormat.TextCapType == TextCapType.All)
                {
                    text = text.ToUpper();
                }
                // Reference comparison detects a new run, which invalidates every cached style.
                if (!object.ReferenceEquals(textRange, lastRange))
                {
                    for (int j = 0; j < styles.Length; j++)
                    {
                        styles[j] = null;
                    }
                    lastRange = textRange;
                }
                if (styles[(int)fontKind] == null)
                {
                    switch (fontKind)
                    {
                        case CharClassifier.FontKind.Latin:
                            styles[(int)fontKind] = this.CreateTextRun(state, textRange);
                            break;
                        case CharClassifier.FontKind.EastAsian:
                            styles[(int)fontKind] = this.CreateHeadingRun(state, textRange);
                            break;
                        case CharClassifier.FontKind.ComplexScript:
                            styles[(int)fontKind] = this.CreateFallbackRun(state, textRange);
                            break;
                        case CharClassifier.FontKind.Symbol:
                            styles[(int)fontKind] = this.CreateRun(state, textRange);
                            break;
                    }
                    // Runs with a click or mouse-over action are painted with hyperlinkFill
                    // instead of their own fill.
                    if (styles[(int)fontKind] != null && (textRange.Format.Click != null || textRange.Format.MouseOver != null))
                    {
                        styles[(int)fontKind].SetFill(hyperlinkFill);
                    }
                }
                TextStyle2 style = styles[(int)fontKind];
                PointF location = new PointF(this.LeftOrigin + offsetX + originX + penX, this.TopOrigin + offsetY + layout.Top);
                // The segment is measured before the right-to-left mirroring, since the mirrored x
                // needs the width.
                SizeF size = this.MeasureWrappedText(text, style);
                if (flag)
                {
                    float mirroredX = layout.Left + layout.Right - (location.X - layout.Left) - size.Width;
                    location = new PointF(mirroredX, location.Y);
                }
                // The character count and height-weighted total feed the underline, presumably to
                // derive its thickness.
                underlineChars += text.Length;
                underlineWeight += text.Length * textRange.FontHeight;
                // Text matching the paragraph direction is drawn at once, after first emitting any
                // queued opposite-direction text so the batch is drawn before it.
                if (flag == runFlag)
                {
                    if (bq.IsDirty())
                    {
                        bq.Render(renderer, this, flag);
                    }
                    if (draw)
                    {
                        this.DrawWrappedText(renderer, text, new RectangleF(location, size), style);
                    }
                }
                else if (draw && (!HyperlinkRenderer.RunCursor.IsEqual(cursor, end) || text != ""))
                {
                    // Empty text produced right at the line end is not queued.
                    bq.Add(new HyperlinkRenderer.DeferredText(text, new RectangleF(location, size), style));
                }
                penX += size.Width;
                // Justify spacing is added only when extraction reached the word's end and that
                // end is inside the segment, so it never trails the last word of a segment.
                if (HyperlinkRenderer.RunCursor.IsEqual(cursor, wordEnd) && HyperlinkRenderer.RunCursor.IsBefore(cursor, rangeEnd))
                {
                    penX += spaceExtra + heightExtra * textRange.FontHeight;
                }
            }
            while (HyperlinkRenderer.RunCursor.IsBefore(cursor, rangeEnd));
        }

        // Emits opposite-direction text still queued at the end of the line.
        if (bq.IsDirty())
        {
            bq.Render(renderer, this, flag);
        }
        if (draw)
        {
            TextStyle2 startStyle = this.CreateTextRun(state, layout.Start.Range());
            // The final underline is raised by the first run's baseline shift, computed as size
            // times baseline percent over 100. The flush inside the loop applies no such shift.
            float baseline = startStyle.GetSize() * startStyle.GetBaseline() / 100f;
            this.DrawUnderline(renderer, state, textUnderlineType, underlineChars, underlineWeight, fillFormat, textLineFormat, hyperlinkFill, this.LeftOrigin + offsetX + originX + underlineStart, this.LeftOrigin + offsetX + originX + penX, this.TopOrigin + offsetY + layout.Top - baseline);
        }
    }
}
