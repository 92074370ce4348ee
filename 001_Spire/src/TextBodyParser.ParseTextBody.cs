internal sealed partial class TextBodyParser : Spire.Presentation.PptObject, Spire.Presentation.IActiveSlide, Spire.Presentation.ITextFrameProperties {

    /// <summary>
    /// Builds the paragraphs and text ranges of a text body from the raw text in textBreak and a
    /// binary record of paragraph and character runs, then calls atns.Load on every path that gets
    /// past the null check. With no record data it only sets the text; otherwise it decodes all
    /// paragraph runs, then all character runs, then merges both with the '\r' breaks in the raw
    /// text.
    /// </summary>
    private void ParseTextBody(Spire.Presentation.TextFont[] fonts, System.Collections.IDictionary styles, TextBreak textBreak, StyleContext styleContext, BinaryRecord record, ReaderState readerState) {
        if (textBreak == null) {

            return;
        }

        // Running read cursor into record.Data; it carries on from the paragraph runs into the
        // character runs, so the two blocks must sit back to back in the buffer.
        int offset = 0;

        char[] separators = new char[1]{'\r'};

        // Without record data there are no runs to decode, so the plain text is assigned and the
        // method returns early.
        if (record == null || record.Data == null) {

            atnt.Text = textBreak.GetText();

            // On a master slide whose active shape is a body placeholder, each paragraph gets its
            // index as its depth, so paragraph 0 is depth 0, paragraph 1 is depth 1, and so on.
            if (GetOwnerSlide() != null && GetOwnerSlide() is MasterSlide && ActiveSlide != null) {

                Spire.Presentation.Shape shape = ActiveSlide as Spire.Presentation.Shape;

                if (shape != null && shape.Placeholder != null && shape.Placeholder.Type == Spire.Presentation.PlaceholderType.Body) {

                    for (int index = 0; index < atnt.Count; index++) {

                        if (atnt[index] != null) {

                            atnt[index].Depth = (short)index;
                        }
                    }
                }
            }

            atns.Load(readerState);
            return;
        }

        byte[] data = record.Data;

        int start = 0;

        int position = 0;

        // Length of the raw text including its '\r' separators; every run length below is measured
        // against it.
        int textLength = textBreak.GetRawText().Length;

        System.Collections.ArrayList paragraphs = new System.Collections.ArrayList();

        System.Collections.ArrayList paragraphLengths = new System.Collections.ArrayList();

        // Uses <= rather than <, so one more paragraph run is read whenever the lengths add up to
        // exactly textLength. With textLength 10 and runs of 6 and 4, position goes 0, 6, 10 and a
        // third run is read.
        while (position <= textLength) {

            Spire.Presentation.TextParagraph paragraph = new Spire.Presentation.TextParagraph();

            Spire.Presentation.TextParagraphProperties properties = paragraph.InternalProperties;

            paragraphs.Add(paragraph);

            // Each paragraph run starts with a 4-byte character count, clamped to at least 1 so
            // that position always moves forward.
            int length = BinaryHelper.ReadInt32(data, start + offset);

            offset += 4;

            if (length < 1) {

                length = 1;
            }

            properties.Level = BinaryHelper.ReadInt16(data, start + offset);

            offset += 2;

            // The stored length goes back to the clamped count: a read of 0 becomes 1, then 0, and
            // 1 is stored; a read of 6 becomes 5, and 6 is stored. Position advances by the same
            // amount.
            length--;

            int paragraphLength = length;

            // The 4-byte mask says which optional fields follow. The fields are read in the fixed
            // order of the if blocks below, not in bit order, so offset only stays aligned if that
            // order is kept.
            int mask = BinaryHelper.ReadInt32(data, start + offset);

            offset += 4;

            Spire.Presentation.TriState bulletState = Spire.Presentation.TriState.Null;

            // A 2-byte flag word follows only when one of the low four mask bits is set.
            if ((mask & 15) != 0) {

                int bulletFlags = BinaryHelper.ReadInt16(data, start + offset);

                offset += 2;

                properties.HasBullet = ReadTriState(mask, bulletFlags, 4);

                // Mask bit 4 overrides the tri-state result: the flag bit alone then decides
                // between True and False.
                if ((mask & 4) != 0 && (bulletFlags & 4) == 0) {

                    properties.HasBullet = Spire.Presentation.TriState.False;
                } else if ((mask & 4) != 0) {

                    properties.HasBullet = Spire.Presentation.TriState.True;
                }

                bulletState = ReadTriState(mask, bulletFlags, 1);
            } else {

                properties.HasBullet = Spire.Presentation.TriState.Null;
            }

            if (bulletState == Spire.Presentation.TriState.True) {

                properties.BulletType = Spire.Presentation.TextBulletType.Symbol;
            } else if (bulletState == Spire.Presentation.TriState.False) {

                properties.BulletType = Spire.Presentation.TextBulletType.None;
            }

            // An explicit bullet character forces a symbol bullet, even if the bullet state above
            // chose None.
            if ((mask & 128) != 0) {

                properties.BulletChar = (char)BinaryHelper.ReadInt16(data, start + offset);
                properties.BulletType = Spire.Presentation.TextBulletType.Symbol;
                offset += 2;
            }

            if ((mask & 16) != 0) {

                properties.BulletFont = ResolveFont(fonts, BinaryHelper.ReadInt16(data, start + offset));
                properties.HasBulletFont = Spire.Presentation.TriState.True;
                offset += 2;
            }

            if ((mask & 64) != 0) {

                properties.BulletSize = BinaryHelper.ReadInt16(data, start + offset);
                offset += 2;
            }

            if ((mask & 32) != 0) {

                // Three color encodings are decoded: all bits set clears the color; otherwise,
                // unless every bit of the high mask is set, the value is a scheme index; otherwise
                // the low 24 bits are an RGB color.
                uint bulletColor = (uint)BinaryHelper.ReadInt32(data, start + offset);

                offset += 4;

                if (bulletColor == uint.MaxValue) {

                    properties.BulletColor.ColorTypePptx = ColorKind.None;
                } else if ((bulletColor & 4261412864u) != 4261412864u) {

                    byte colorIndex = (byte)(bulletColor >> 24);
                    // When bit 8 of the top byte is set, the index is the low 16 bits; otherwise
                    // it is the top byte itself.
                    properties.BulletColor.SchemeColor = SchemeColorMapper.FromIndex((int)((colorIndex & 8) != 0 ? bulletColor & 65535u : colorIndex));
                } else {

                    bulletColor &= 16777215u;
                    properties.BulletColor.Color = ErrorLogger.ToColor(bulletColor);
                }
            }

            // Of this mask group, only bit 2048 reads a value here; the alignment keeps just the
            // low two bits, so a raw 6 gives alignment 2.
            if ((mask & 3840) != 0) {

                if ((mask & 2048) != 0) {

                    short alignment = BinaryHelper.ReadInt16(data, start + offset);

                    offset += 2;

                    properties.Alignment = (Spire.Presentation.TextAlignmentType)(alignment & 3);
                }
            }

            if ((mask & 4096) != 0) {

                // Negative spacing values are passed through ConvertSpacing; zero or positive
                // values are kept as read. The same rule applies to space before and after.
                properties.LineSpacing = BinaryHelper.ReadInt16(data, start + offset);

                if (properties.LineSpacing < 0f) {

                    properties.LineSpacing = (float)BinaryHelper.ConvertSpacing(properties.LineSpacing);
                }

                offset += 2;
            }

            if ((mask & 8192) != 0) {

                properties.SpaceBefore = BinaryHelper.ReadInt16(data, start + offset);

                if (properties.SpaceBefore < 0f) {

                    properties.SpaceBefore = (float)BinaryHelper.ConvertSpacing(properties.SpaceBefore);
                }

                offset += 2;
            }

            if ((mask & 16384) != 0) {

                properties.SpaceAfter = BinaryHelper.ReadInt16(data, start + offset);

                if (properties.SpaceAfter < 0f) {

                    properties.SpaceAfter = (float)BinaryHelper.ConvertSpacing(properties.SpaceAfter);
                }

                offset += 2;
            }

            if ((mask & 256) != 0) {

                properties.LeftMargin = BinaryHelper.ReadInt16(data, start + offset);

                offset += 2;
            }

            // The stored value is taken as an absolute position and the left margin is subtracted
            // from it. With a left margin of 200 and a read of 500, the indent is 300, which
            // relies on the margin being read first just above.
            if ((mask & 1024) != 0) {

                properties.Indent = BinaryHelper.ReadInt16(data, start + offset) - properties.LeftMargin;
                offset += 2;
            }

            if ((mask & 1048576) != 0) {

                properties.DefaultTabSize = BinaryHelper.ReadInt16(data, start + offset);

                offset += 2;
            }

            // These two mask bits only skip their 2-byte value to keep offset aligned.
            if ((mask & 32768) != 0) {

                offset += 2;
            }

            if ((mask & 65536) != 0) {

                offset += 2;
            }

            // The three wrap bits share one 2-byte word, and all of them write WrapFlag. When
            // several are set, the last one read wins, so bit 524288 takes precedence.
            if ((mask & 917504) != 0) {

                short wrapFlags = BinaryHelper.ReadInt16(data, start + offset);

                offset += 2;

                if ((mask & 131072) != 0) {

                    properties.WrapFlag = (wrapFlags & 1) == 1 ? Spire.Presentation.TriState.True : Spire.Presentation.TriState.False;
                }

                if ((mask & 262144) != 0) {

                    properties.WrapFlag = (wrapFlags >> 1 & 1) == 1 ? Spire.Presentation.TriState.True : Spire.Presentation.TriState.False;
                }

                if ((mask & 524288) != 0) {

                    properties.WrapFlag = (wrapFlags >> 2 & 1) == 1 ? Spire.Presentation.TriState.True : Spire.Presentation.TriState.False;
                }
            }

            if ((mask & 2097152) != 0) {

                offset += 2;
            }

            // paragraphLengths holds relative lengths; the merge loop below adds them up into
            // absolute end positions.
            paragraphLengths.Add(paragraphLength + 1);
            position += length + 1;
        }

        position = 0;

        System.Collections.ArrayList ranges = new System.Collections.ArrayList();

        System.Collections.ArrayList rangeLengths = new System.Collections.ArrayList();

        System.Collections.ArrayList rangeFlagList = new System.Collections.ArrayList();

        // A do-while reads at least one character run, even for empty text. With textLength 0 the
        // clamp below sets the length to 0 and the loop ends.
        do {

            Spire.Presentation.TextRange range = new Spire.Presentation.TextRange();

            Spire.Presentation.DefaultTextRangeProperties format = range.Format;

            ranges.Add(range);

            int length = BinaryHelper.ReadInt32(data, start + offset);

            offset += 4;

            if (length < 1) {

                length = 1;
            }

            // The run is cut to the text that remains. With textLength 10, position 8 and a read
            // of 5, the length becomes 2.
            if (textLength - (position + length) < 0) {

                length = textLength - position;
            }

            rangeLengths.Add(length);

            int styleMask = BinaryHelper.ReadInt32(data, start + offset);

            int rangeFlags = 0;

            offset += 4;

            bool hasShadow = false;

            // The style flag word is present only when any of the low 16 mask bits is set;
            // otherwise rangeFlags stays 0 and is still recorded per range for
            // ApplyParagraphFormat.
            if ((styleMask & 65535) != 0) {

                rangeFlags = (ushort)BinaryHelper.ReadInt16(data, start + offset);

                offset += 2;

                format.IsBold = ReadTriState(styleMask, rangeFlags, 1);

                format.IsItalic = ReadTriState(styleMask, rangeFlags, 2);

                // The shadow is enabled by mask bit 16 alone, whatever the matching flag bit
                // holds.
                hasShadow = (styleMask & 16) != 0;

                switch (ReadTriState(styleMask, rangeFlags, 4)) {

                    case Spire.Presentation.TriState.Null:

                        format.TextUnderlineType = Spire.Presentation.TextUnderlineType.UnDefined;
                        break;

                    case Spire.Presentation.TriState.False:

                        format.TextUnderlineType = Spire.Presentation.TextUnderlineType.None;
                        break;

                    case Spire.Presentation.TriState.True:

                        format.TextUnderlineType = Spire.Presentation.TextUnderlineType.Single;
                        break;
                }
            }

            rangeFlagList.Add(rangeFlags);

            // Mask bits 16 to 31 are visited in this order, with 21 to 23 before 17 to 20. The
            // order fixes where each field sits in the buffer, so it must not be sorted.
            short[] bitOrder = new short[16]{16, 21, 22, 23, 17, 18, 19, 20, 24, 25, 26, 27, 28, 29, 30, 31};

            short bitIndex = 0;

            while (bitIndex < 16) {

                short bit = bitOrder[bitIndex];

                if ((styleMask & 1 << bit) != 0) {

                    switch (bit) {

                        case 16:

                            format.LatinFont = ResolveFont(fonts, BinaryHelper.ReadInt16(data, start + offset));
                            offset += 2;
                            break;

                        case 21:

                            format.EastAsianFont = ResolveFont(fonts, BinaryHelper.ReadInt16(data, start + offset));
                            offset += 2;
                            break;

                        case 22:

                            // Bit 22, and every bit handled by the default case, only skips two
                            // bytes.
                            offset += 2;
                            break;

                        case 23:

                            format.SymbolFont = ResolveFont(fonts, BinaryHelper.ReadInt16(data, start + offset));
                            offset += 2;
                            break;

                        case 17:

                            format.FontHeight = BinaryHelper.ReadInt16(data, start + offset);
                            offset += 2;
                            break;

                        case 18:

                            // Uses the same three color encodings as the bullet color, except that
                            // all bits set selects scheme index 3 instead of clearing the fill.
                            // Every branch sets a solid fill.
                            uint fillColor = (uint)BinaryHelper.ReadInt32(data, start + offset);

                            offset += 4;

                            if (fillColor == uint.MaxValue) {

                                format.Fill.FillType = Spire.Presentation.Drawing.FillFormatType.Solid;
                                format.Fill.SolidColor.SchemeColor = SchemeColorMapper.FromIndex(3);
                            } else if ((fillColor & 4261412864u) != 4261412864u) {

                                byte colorIndex = (byte)(fillColor >> 24);

                                format.Fill.FillType = Spire.Presentation.Drawing.FillFormatType.Solid;
                                format.Fill.SolidColor.SchemeColor = SchemeColorMapper.FromIndex((int)((colorIndex & 8) != 0 ? fillColor & 65535u : colorIndex));
                            } else {

                                fillColor &= 16777215u;

                                format.Fill.FillType = Spire.Presentation.Drawing.FillFormatType.Solid;
                                format.Fill.SolidColor.Color = ErrorLogger.ToColor(fillColor);
                            }

                            break;

                        case 19:

                            format.ScriptDistance = BinaryHelper.ReadInt16(data, start + offset);
                            offset += 2;
                            break;

                        default:

                            offset += 2;
                            break;
                    }
                }

                bitIndex = (short)(bitIndex + 1);
            }

            position += length;

            // The shadow color contrasts with the text: it is black when the solid fill color is
            // brighter than 0.5, and white otherwise, including when there is no solid fill.
            if (hasShadow) {

                Spire.Presentation.Drawing.OuterShadowEffect shadow = new Spire.Presentation.Drawing.OuterShadowEffect {
                    BlurRadius = 3.0,
                    Distance = 3.0,
                    Direction = 45f,
                    RectangleAlign = Spire.Presentation.RectangleAlignment.TopLeft
                };

                Spire.Presentation.Drawing.ColorFormat colorFormat = shadow.ColorFormat;

                System.Drawing.Color shadowColor = System.Drawing.Color.White;
                if (format.Fill.ActualFillType == Spire.Presentation.Drawing.FillFormatType.Solid) {

                    System.Drawing.Color color = format.Fill.SolidColor.Color;
                    if (color.GetBrightness() > 0.5) {

                        shadowColor = System.Drawing.Color.Black;
                    }
                }

                colorFormat.Color = shadowColor;
                range.EffectDag.OuterShadowEffect = shadow;
            }
        } while (position < textLength);

        // The merge walks three boundaries at once, each an absolute character position:
        // paragraphEnd, rangeEnd and the next '\r' in breakIndex. Each pass handles the one that
        // comes first, and the loop ends when all three have been set to int.MaxValue.
        int charIndex = 0;

        int paragraphIndex = 0;

        int rangeIndex = 0;

        int paragraphEnd = (int)paragraphLengths[paragraphIndex];

        int rangeEnd = (int)rangeLengths[rangeIndex];

        int breakIndex = textBreak.GetRawText().IndexOfAny(separators);

        bool lastBreak = false;

        // Text without any '\r' is treated as having a final break at its end, and lastBreak marks
        // it.
        if (breakIndex < 0) {

            breakIndex = textBreak.GetRawText().Length;

            lastBreak = true;
        }

        Spire.Presentation.TextRange currentRange = (Spire.Presentation.TextRange)ranges[rangeIndex];

        int currentFlags = (int)rangeFlagList[rangeIndex];

        Spire.Presentation.TextParagraph currentParagraph = (Spire.Presentation.TextParagraph)paragraphs[paragraphIndex];

        while (paragraphEnd != int.MaxValue || rangeEnd != int.MaxValue || breakIndex != int.MaxValue) {

            // A range end that comes first, or ties with the paragraph end and the break, closes
            // the current range. A range that runs past the break falls through to the split code
            // further down.
            if (rangeEnd <= paragraphEnd) {

                if (rangeEnd <= breakIndex) {

                    int count = rangeEnd - charIndex;

                    if (count > 0) {

                        // This gives the range only the characters from charIndex. If part of the
                        // range was already emitted before a break, that part went into a copy,
                        // and the original keeps the rest.
                        currentRange.TextInternal = ExtractText(textBreak.GetRawText(), charIndex, count);
                    }

                    rangeIndex++;

                    charIndex = rangeEnd;

                    // Ranges left with empty text are not attached to the paragraph.
                    if (currentRange.TextInternal.Length > 0) {

                        currentParagraph.TextRanges.Append(currentRange);
                    }

                    if (rangeIndex >= ranges.Count) {

                        rangeEnd = int.MaxValue;
                    } else {

                        rangeEnd += (int)rangeLengths[rangeIndex];

                        currentRange = (Spire.Presentation.TextRange)ranges[rangeIndex];

                        currentFlags = (int)rangeFlagList[rangeIndex];
                    }

                    continue;
                }
            } else if (paragraphEnd <= breakIndex) {

                paragraphIndex++;

                if (paragraphIndex >= paragraphs.Count) {

                    paragraphEnd = int.MaxValue;

                    currentParagraph = new Spire.Presentation.TextParagraph(currentParagraph);

                    currentParagraph.TextRanges.Clear();
                } else {

                    currentParagraph = (Spire.Presentation.TextParagraph)paragraphs[paragraphIndex];

                    paragraphEnd += (int)paragraphLengths[paragraphIndex];
                }

                continue;
            }

            // A '\r' comes first. Text of the current range before the break goes into a copy of
            // that range, so the original can still receive its later characters. For "Hi\rYo"
            // with one range of 5, "Hi" goes into a copy and the original later gets "Yo".
            if (charIndex < breakIndex) {

                Spire.Presentation.TextRange tailRange = new Spire.Presentation.TextRange(currentRange);

                tailRange.TextInternal = ExtractText(textBreak.GetRawText(), charIndex, breakIndex - charIndex);

                currentParagraph.TextRanges.Append(tailRange);
            }

            // Skips the '\r' itself, so it never ends up in any range.
            charIndex = breakIndex + 1;

            // An empty line still gets one range, copied from the current range, so it keeps
            // character formatting.
            if (currentParagraph.TextRanges.Count == 0) {

                Spire.Presentation.TextRange emptyRange = new Spire.Presentation.TextRange(currentRange);

                currentParagraph.TextRanges.Append(emptyRange);
            }

            atnt.Append(currentParagraph);

            ApplyParagraphFormat(currentParagraph, currentFlags, styles, styleContext);

            if (currentParagraph.ParagraphProperties.TextTextBulletType == Spire.Presentation.TextBulletType.Symbol && currentParagraph.ParagraphProperties.BulletChar == '\uffff') {

                currentParagraph.ParagraphProperties.BulletChar = '•';
            }

            // The next line starts as a copy of this paragraph's properties, with its ranges
            // cleared.
            currentParagraph = new Spire.Presentation.TextParagraph(currentParagraph);

            currentParagraph.TextRanges.Clear();

            // After the last break has been handled, breakIndex becomes int.MaxValue, so only
            // range and paragraph ends are left to close.
            if (lastBreak) {

                breakIndex = int.MaxValue;
            } else {

                // Searching is skipped once charIndex is past the end, where IndexOfAny with that
                // start index would throw.
                if (charIndex < textBreak.GetRawText().Length) {

                    breakIndex = textBreak.GetRawText().IndexOfAny(separators, charIndex);
                } else {

                    breakIndex = -1;
                }

                if (breakIndex < 0) {

                    breakIndex = textBreak.GetRawText().Length;

                    lastBreak = true;
                }
            }
        }

        atns.Load(readerState);
    }
}
