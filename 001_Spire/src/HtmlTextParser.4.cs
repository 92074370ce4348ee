/*
 * Handles an opening HTML tag, turning it into formatting on the parse state and, for some tags, a
 * new text paragraph. Each call pushes the previous state onto pendingItems and pushes the tag and
 * its attributes onto savedParameters, with a matching null onto savedNulls. It then builds a
 * fresh ParseState and resolves the style entries from those stacks. The tag is looked up in a
 * lazily built static table that maps it to an index from 0 to 25, and a switch on that index sets
 * run properties (agzv) or paragraph properties (agzw). Block-level tags append a paragraph, and
 * resolved style values are then merged into the run properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using Spire.Presentation;


/// <summary>
/// Represents HTML parser, which converts HTML to text paragraphs.
/// </summary>
internal partial class HtmlTextParser : ElementHandler
{
    #region Public Methods

    /// <summary>
    /// Opening-tag handler. The three lists grow together by one entry per call, so an index in one
    /// matches the same index in the others. Any step below that reads paragraphs[paragraphs.Count
    /// - 1] needs at least one paragraph to already exist.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(string tag, IDictionary attributes)
    {
        pendingItems.Add(state);
        savedParameters.Add(new SectionParser.LookupEntry(tag, attributes));
        savedNulls.Add(null);

        // The new state is built from the previous one. The previous state stays in pendingItems,
        // so changes below touch only this tag's state.
        state = new ParseState(state);

        // Resolution runs after the pushes, so the current tag's own attributes are part of the
        // lookup.
        SectionParser.LookupResult styles = buffer.ResolveTables(savedParameters, savedNulls);

        bool newParagraph = false;
        int tagIndex;

        if (tag != null)
        {
            // The table is built once, on the first call, and cached in a static field. Every
            // later call reuses it.
            if (LookupTables.bdib == null)
            {
                Dictionary<string, int> tagIndices = new Dictionary<string, int>(26);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 0);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 1);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 2);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 3);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 4);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 5);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 6);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 7);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 8);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 9);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 10);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 11);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 12);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 13);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 14);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 15);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 16);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 17);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 18);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 19);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 20);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 21);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 22);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 23);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 24);
                tagIndices.Add(TextLineFormatCollection.b("", 3), 25);
                LookupTables.bdib = tagIndices;
            }

            // Tags that are not in the table skip the switch but can still open a paragraph only
            // through newParagraph, which stays false here. Their style values are still merged at
            // the end.
            if (LookupTables.bdib.TryGetValue(tag, out tagIndex))
            {
                switch (tagIndex)
                {
                    case 0:
                    case 1:
                        state.agzv.IsItalic = TriState.True;
                        break;

                    case 2:
                    case 3:
                        state.agzv.IsBold = TriState.True;
                        break;

                    case 4:
                        state.agzv.TextUnderlineType = TextUnderlineType.Single;
                        break;

                    case 5:
                        {
                            // Reads three attributes in turn: a size, a font name and a color.
                            // Each one is applied only when it is present and not blank.
                            string value = (string)attributes[TextLineFormatCollection.b("", 3)];
                            if (value != null && value.Trim() != "")
                            {
                                ValueParser sizeParser = new ValueParser(value);
                                sizeParser.SkipWhitespace();
                                // A leading sign makes the size relative, and aepy is given -2 and
                                // 4 as bounds before the +2 offset. For example, if aepy returns
                                // its input unchanged, "+1" rounds to 1 and picks
                                // fontSizeTable[3].
                                if (sizeParser.PeekChar() == '-' || sizeParser.PeekChar() == '+')
                                {
                                    float relativeSize = sizeParser.ParseNumber(float.NaN);
                                    if (!float.IsNaN(relativeSize))
                                        state.agzv.FontHeight = fontSizeTable[(int)ErrorLogger.aepy(Math.Round((double)relativeSize), -2d, 4d) + 2];
                                }
                                else
                                {
                                    // An unsigned size passes through aepy with bounds 1 and 7,
                                    // then has 1 subtracted. If aepy returns its input unchanged,
                                    // "3" picks fontSizeTable[2].
                                    float size = sizeParser.ParseNumber(float.NaN);
                                    if (!float.IsNaN(size))
                                        state.agzv.FontHeight = fontSizeTable[(int)ErrorLogger.aepy(Math.Round((double)size), 1d, 7d) - 1];
                                }
                            }

                            value = (string)attributes[TextLineFormatCollection.b("", 3)];
                            if (value != null && value != "")
                            {
                                // One TextFont object is assigned to the Latin, East Asian and
                                // complex-script slots alike.
                                state.agzv.LatinFont = state.agzv.EastAsianFont = state.agzv.ComplexScriptFont = new TextFont(value);
                            }

                            value = (string)attributes[TextLineFormatCollection.b("", 3)];
                            if (value != null && value.Trim() != "")
                            {
                                ValueParser colorParser = new ValueParser(value);
                                // The color is parsed straight into the fill's solid color. The
                                // fill type becomes Solid only if the parse left a color type
                                // other than None.
                                colorParser.ParseColor(state.agzv.Fill.SolidColor);
                                if (state.agzv.Fill.SolidColor.ColorTypePptx != ColorType2.None)
                                    state.agzv.Fill.FillType = FillFormatType.Solid;
                            }
                        }
                        break;

                    case 6:
                        {
                            string link = (string)attributes[TextLineFormatCollection.b("", 3)];
                            if (link != null && link.Trim() != "")
                                state.agzv.Click = new ClickHyperlink(link);
                        }
                        break;

                    case 7:
                        {
                            TextParagraph currentParagraph = paragraphs[paragraphs.Count - 1];
                            int lastIndex = currentParagraph.TextRanges.Count - 1;
                            // When the last range already has the current run format (cin returns
                            // true), a vertical-tab character is appended to that range instead of
                            // adding a range. With lastIndex 0 or -1, a new range is always
                            // appended.
                            if (lastIndex > 0 && currentParagraph.TextRanges[lastIndex].Format.cin(state.agzv))
                            {
                                TextRange lastRange = currentParagraph.TextRanges[lastIndex];
                                lastRange.TextInternal = lastRange.TextInternal + '\v';
                            }
                            else
                            {
                                TextRange lineBreak = new TextRange(state.agzv);
                                lineBreak.Text = TextLineFormatCollection.b("", 3);
                                currentParagraph.TextRanges.Append(lineBreak);
                            }
                        }
                        break;

                    case 8:
                        state.agzv.TextStrikethroughType = TextStrikethroughType.Single;
                        break;

                    case 9:
                        {
                            // A numbered list nests one level deeper than its parent and starts at
                            // 1 unless the attribute gives a start value.
                            state.agzw.Level += 1;
                            state.agzw.TextTextBulletType = TextBulletType.Numbered;
                            state.agzw.NumberedBulletStyle = NumberedBulletStyle.BulletArabicPeriod;
                            short startWith = 1;
                            if (attributes[TextLineFormatCollection.b("", 3)] != null)
                                startWith = short.Parse((string)attributes[TextLineFormatCollection.b("", 3)]);
                            state.agzw.NumberedBulletStartWith = startWith;
                            newParagraph = true;
                        }
                        break;

                    case 10:
                        // A symbol list also nests one level deeper and uses '•' as its bullet.
                        // Both list kinds request a new paragraph.
                        state.agzw.Level += 1;
                        state.agzw.TextTextBulletType = TextBulletType.Symbol;
                        state.agzw.BulletChar = '•';
                        newParagraph = true;
                        break;

                    case 11:
                        {
                            // Compares a resolved style value case-insensitively against a fixed
                            // text. On a match, ahaa is set on the state.
                            if (CaseInsensitiveComparer.DefaultInvariant.Compare(styles.ggw(TextLineFormatCollection.b("", 3)), TextLineFormatCollection.b("", 3)) == 0)
                                state.ahaa = true;

                            string listStyle = styles.ggw(TextLineFormatCollection.b("", 3));
                            if (listStyle == null)
                            {
                                // With no list style but a specific key present, the integer
                                // parsed from that key's value gives a count of tab characters.
                                // The tabs go to the one-argument overload, for example 2 produces
                                // "\t\t". agzy is set even when the count is not positive.
                                if (styles.ContainsKey(TextLineFormatCollection.b("", 3)))
                                {
                                    string indent = styles.ggw(TextLineFormatCollection.b("", 3));
                                    int tabs = new ValueParser(indent).ParseInteger(-1);
                                    if (tabs > 0)
                                        __n5feceb66ffc86f38d952786c(new string('\t', tabs));
                                    state.agzy = true;
                                }
                            }
                            else
                            {
                                state.agzy = true;
                                if (CaseInsensitiveComparer.DefaultInvariant.Compare(listStyle, TextLineFormatCollection.b("", 3)) == 0)
                                {
                                    // Here the bullet settings go to the last paragraph already
                                    // appended, not to agzw. A bullet font is set only when pyg
                                    // yields at least one font, and only the first font is used.
                                    state.agzz = true;
                                    paragraphs[paragraphs.Count - 1].ParagraphProperties.TextTextBulletType = TextBulletType.Symbol;
                                    if (styles.ContainsKey(TextLineFormatCollection.b("", 3)))
                                    {
                                        string[] symbolFonts = StyleHelper.pyg(styles, TextLineFormatCollection.b("", 3));
                                        if (symbolFonts != null && symbolFonts.Length > 0)
                                        {
                                            paragraphs[paragraphs.Count - 1].ParagraphProperties.IsBulletInheritFont = TriState.True;
                                            paragraphs[paragraphs.Count - 1].ParagraphProperties.BulletFont = new TextFont(symbolFonts[0]);
                                        }
                                    }
                                }
                                else if (listStyle.ToLower().StartsWith(TextLineFormatCollection.b("", 3)) || listStyle.ToLower().StartsWith(TextLineFormatCollection.b("", 3)))
                                {
                                    int prefixLength = TextLineFormatCollection.b("", 3).Length;
                                    ValueParser numberParser = new ValueParser(listStyle, prefixLength, listStyle.Length - 1 - prefixLength);
                                    // The expected layout is a style number, optional whitespace,
                                    // an optional backslash, one separator character, then the
                                    // start value. -1 is passed as each parse's default.
                                    int numberStyle = numberParser.ParseInteger(-1);
                                    numberParser.SkipWhitespace();
                                    if (numberParser.PeekChar() == '\\')
                                        numberParser.ReadChar();
                                    numberParser.ReadChar();
                                    int startAt = numberParser.ParseInteger(-1);

                                    // A negative result from either parse leaves the bullet type
                                    // unchanged. The style number is cast straight to
                                    // NumberedBulletStyle without a range check.
                                    if (numberStyle >= 0 && startAt >= 0)
                                    {
                                        TextParagraph lastParagraph = paragraphs[paragraphs.Count - 1];
                                        lastParagraph.ParagraphProperties.TextTextBulletType = TextBulletType.Numbered;
                                        lastParagraph.ParagraphProperties.NumberedBulletStyle = (NumberedBulletStyle)numberStyle;
                                        lastParagraph.ParagraphProperties.NumberedBulletStartWith = (short)startAt;
                                    }

                                    if (styles.ContainsKey(TextLineFormatCollection.b("", 3)))
                                    {
                                        string[] numberFonts = StyleHelper.pyg(styles, TextLineFormatCollection.b("", 3));
                                        if (numberFonts != null && numberFonts.Length > 0)
                                        {
                                            paragraphs[paragraphs.Count - 1].ParagraphProperties.IsBulletInheritFont = TriState.True;
                                            paragraphs[paragraphs.Count - 1].ParagraphProperties.BulletFont = new TextFont(numberFonts[0]);
                                        }
                                    }
                                }
                            }
                        }
                        break;

                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                    case 20:
                    case 21:
                    case 22:
                    case 23:
                    case 24:
                        // These indices only request a new paragraph. Their formatting comes from
                        // the block below and from the resolved styles.
                        newParagraph = true;
                        break;

                    case 25:
                        {
                            TextParagraph bulletParagraph = paragraphs[paragraphs.Count - 1];
                            string source = (string)attributes[TextLineFormatCollection.b("", 3)];
                            // A picture bullet is tried only while the last paragraph has no text
                            // ranges and the source is not blank. The source is resolved against
                            // baseUri.
                            if (bulletParagraph.TextRanges.Count == 0 && source != null && source.Trim() != "")
                            {
                                string path = context.__n5feceb66ffc86f38d952786c(baseUri, source);
                                try
                                {
                                    Stream stream = File.OpenRead(path);
                                    if (stream != null)
                                    {
                                        // The image is added to the presentation that is reached
                                        // by casting the paragraph collection to
                                        // IActivePresentation.
                                        EmbeddedImage image = ((IActivePresentation)paragraphs).Presentation.ccg.akim().Append(stream) as EmbeddedImage;
                                        bulletParagraph.ParagraphProperties.BulletPicture.EmbedImage = image;
                                        bulletParagraph.ParagraphProperties.TextTextBulletType = TextBulletType.Picture;
                                    }
                                    else if (attributes[TextLineFormatCollection.b("", 3)] != null && (string)attributes[TextLineFormatCollection.b("", 3)] != "")
                                    {
                                        bulletParagraph.ParagraphProperties.TextTextBulletType = TextBulletType.Symbol;
                                        bulletParagraph.ParagraphProperties.BulletChar = ((string)attributes[TextLineFormatCollection.b("", 3)])[0];
                                    }
                                }
                                catch
                                {
                                    // Any exception while opening or adding the image falls back
                                    // to a symbol bullet. That bullet is the first character of
                                    // another attribute, if that attribute is non-empty.
                                    if (attributes[TextLineFormatCollection.b("", 3)] != null && (string)attributes[TextLineFormatCollection.b("", 3)] != "")
                                    {
                                        bulletParagraph.ParagraphProperties.TextTextBulletType = TextBulletType.Symbol;
                                        bulletParagraph.ParagraphProperties.BulletChar = ((string)attributes[TextLineFormatCollection.b("", 3)])[0];
                                    }
                                }
                            }
                            else if (attributes[TextLineFormatCollection.b("", 3)] != null)
                            {
                                // When no picture is tried, the attribute's text is passed to the
                                // one-argument overload instead.
                                __n5feceb66ffc86f38d952786c((string)attributes[TextLineFormatCollection.b("", 3)]);
                            }
                        }
                        break;
                }
            }
        }

        if (newParagraph)
        {
            // paragraphProperties and state.agzw are the same object, so pyg and the level parsing
            // change agzw directly. clt is then called with agzw itself.
            TextParagraphProperties paragraphProperties = state.agzw;
            StyleHelper.pyg(styles, paragraphProperties, 1024f);

            string style = (string)attributes[TextLineFormatCollection.b(";,", 3)];
            // A style value of 'O' or 'o' followed by an integer sets the list level. For example,
            // "o3" gives level 3. "o3x" is ignored because characters remain, and "o9" is ignored
            // because it is outside 1..7.
            if (style != null && style != "" && (style[0] == 'O' || style[0] == 'o'))
            {
                ValueParser levelParser = new ValueParser(style, 1, style.Length - 1);
                int level = levelParser.ParseInteger(-1);
                if (level > 0 && level < 8 && levelParser.Remaining == 0)
                    paragraphProperties.Level = (short)level;
            }

            state.agzw.clt(paragraphProperties);
            state.agzx = true;
            // The new paragraph is built from agzw, and agzx records on the state that this tag
            // opened a paragraph.
            paragraphs.Append(new TextParagraph(state.agzw));

            if (tag == TextLineFormatCollection.b("", 3)
                || tag == TextLineFormatCollection.b("", 3)
                || tag == TextLineFormatCollection.b("", 3)
                || tag == TextLineFormatCollection.b("", 3)
                || tag == TextLineFormatCollection.b("", 3)
                || tag == TextLineFormatCollection.b("", 3))
            {
                // Six specific tags also make their run bold. This applies only when they opened a
                // paragraph.
                state.agzv.IsBold = TriState.True;
            }
        }

        DefaultTextRangeProperties textProperties = new DefaultTextRangeProperties();
        StyleHelper.pyg(styles, textProperties, tag);
        // The height is saved before merging so that a resolved height of 18 does not override an
        // inherited one. For example, if the previous height was 24 and the styles give 18, the
        // height returns to 24. A NaN or 18 previous height is not restored.
        float previousHeight = state.agzv.FontHeight;
        state.agzv.ciq(textProperties);
        if (!float.IsNaN(previousHeight) && previousHeight != 18f && textProperties.FontHeight == 18f)
            state.agzv.FontHeight = previousHeight;

        // The style entry's value is stored in ahag as a string only when the entry resolves to
        // non-null.
        if (styles.ggw(TextLineFormatCollection.b("", 3)) != null)
            state.ahag = styles.ggw(TextLineFormatCollection.b("", 3)).ToString();
    }

    #endregion

    /// <summary>
    /// Returns the trimmed text of a resolved style value. It returns string.Empty when the value
    /// is null or holds only whitespace, so callers never get null.
    /// </summary>
    private string __n5feceb66ffc86f38d952786c(SectionParser.LookupResult values, string name)
    {
        if (values.ggw(name) == null)
            return string.Empty;
        if (values.ggw(name).ToString().Trim() == "")
            return string.Empty;
        return values.ggw(name).ToString().Trim();
    }
}
