/*
 * Converts one presentation table into a grid object, filling every cell with text, autofit mode,
 * borders, anchoring, fill and per-paragraph bullet and run formatting, then merges spanned cells.
 * The grid comes from the passed factory. Fonts seen for the first time are appended to the shared
 * fonts dictionary and also recorded in the document reached through locator, and bullet pictures
 * go into locator's registry, so the call changes state that outlives it. Span information is
 * gathered as strings during the cell pass and used only after every cell is written. The merge
 * pass then compares the grid's apxm and apxn values with those read before merging, and shifts
 * cell indices when they have dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using EntityFillType = Spire.Presentation.Converter.Entity.FillType;

internal sealed partial class SlideShapeConverter
{
    /// <summary>
    /// Builds the grid for table and writes every cell, then merges spanned cells. fonts is read
    /// and extended: new fonts get the next integer key, and the same index is written into a font
    /// record that is registered with the document, so the dictionary keys and the document's font
    /// list must stay in step across calls. textStyles is indexed by key for placeholder tables,
    /// and a missing key throws KeyNotFoundException. container resolves scheme colours and
    /// supplies the theme's major font.
    /// </summary>
    private void ConvertTable(SlideContainer container, CustomSlide table, PathSegmentFactory factory, CellLocator locator, Dictionary<int, TextFont> fonts, Dictionary<string, TextStyle> textStyles)
    {
        // Passed as the second argument to every TextLineFormatCollection.b call in this method.
        int stringKey = 5;

        // Position and size are truncated to integers before the multiplication by 8, so X = 12.9
        // gives 12 * 8 = 96, not 103. The last two arguments are the column count and the row
        // count, the same counts the loops below iterate over.
        TableGrid grid = factory.rml((int)table.X * 8, (int)table.Y * 8, (int)table.Width * 8, (int)table.Height * 8, table.__nb17ef6d19c7a5b1ee83b907c().Count, table.__nef2d127de37b942baad06145().Count);
        // AlternativeText and IsHidden go to two overloads of the same method, told apart by
        // argument type.
        grid.__n4b227777d4dd1fc61c6f884f(table.AlternativeText);
        grid.__n4b227777d4dd1fc61c6f884f(table.IsHidden);
        grid.__nef2d127de37b942baad06145(table.Name);
        // Width 1 with the table's line colour; a table whose Line is null gets gray instead.
        grid.__n5feceb66ffc86f38d952786c(1d, table.Line != null ? table.Line.SolidFillColor.Color : System.Drawing.Color.Gray);

        // spanEntries holds one string per spanned cell, in visiting order. spanKeys holds each
        // distinct span key once; its values are never read. The merge pass uses the keys to walk
        // the entries grouped by key.
        ArrayList spanEntries = new ArrayList();
        Dictionary<string, object> spanKeys = new Dictionary<string, object>();

        // Rows form the outer loop and columns the inner one, so cells are visited row by row and
        // spanEntries keeps that row-major order.
        for (int row = 0; row < table.__nef2d127de37b942baad06145().Count; row++)
        {
            // The row height is truncated and then scaled by 8, the same way as the table
            // position.
            grid.apxt(row, (int)table.__nef2d127de37b942baad06145()[row].Height * 8);

            for (int column = 0; column < table.__nb17ef6d19c7a5b1ee83b907c().Count; column++)
            {
                // Column widths are set again on every row pass, with the same values each time.
                grid.apxw(column, (int)table.__nb17ef6d19c7a5b1ee83b907c()[column].Width * 8);
                // cell is the target grid cell and tableCell the source cell; both lookups take
                // the column first and the row second.
                CellBorderCollection cell = grid.apxq(column, row);
                Cell tableCell = table.__n4b227777d4dd1fc61c6f884f(column, row);
                // The whole cell text is stored after two chained Replace calls. The same pair of
                // replacements is applied again to each paragraph's text and to each run's text
                // below.
                cell.azqe().ahzf(tableCell.TextFrame.Text.Replace(TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey)).Replace(TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey)));
                // Word wrap is set here and again just before the paragraph loop, with the same
                // value both times.
                cell.azqe().ahza(tableCell.TextFrame.WordWrap);

                // Shape autofit passes true and Normal passes false to the bool overload of ahzf;
                // every other autofit type calls aiaa instead.
                if (tableCell.TextFrame.AutofitType == TextAutofitType.Shape)
                {
                    cell.azqe().ahzf(true);
                }
                else if (tableCell.TextFrame.AutofitType == TextAutofitType.Normal)
                {
                    cell.azqe().ahzf(false);
                }
                else
                {
                    cell.azqe().aiaa();
                }

                // Cells spanning more than one row or column are recorded here, and the actual
                // merging is done after the loops.
                if (tableCell.RowSpan > 1 || tableCell.ColSpan > 1)
                {
                    string spanEntry = "";

                    if (tableCell.RowSpan > 1)
                    {
                        // The entry concatenates a key built from the span count, then the row,
                        // then the column. The merge pass splits it on '|' and reads field 0 as
                        // the key, field 1 as the row and field 2 as the column.
                        spanEntry = string.Concat(TextLineFormatCollection.b("", stringKey), tableCell.RowSpan.ToString(), TextLineFormatCollection.b("", stringKey), row, TextLineFormatCollection.b("", stringKey), column);
                        // Each distinct key is added once, so the merge pass visits each span
                        // value once even when many cells share it.
                        if (!spanKeys.ContainsKey(string.Concat(TextLineFormatCollection.b("", stringKey), tableCell.RowSpan.ToString())))
                        {
                            spanKeys.Add(string.Concat(TextLineFormatCollection.b("", stringKey), tableCell.RowSpan.ToString()), 0);
                        }
                    }

                    // When both spans exceed one, this column-span string replaces the row-span
                    // string built above, so spanEntries gets one entry for the cell. Both keys
                    // still stay in spanKeys.
                    if (tableCell.ColSpan > 1)
                    {
                        spanEntry = string.Concat(TextLineFormatCollection.b("", stringKey), tableCell.ColSpan.ToString(), TextLineFormatCollection.b("", stringKey), row, TextLineFormatCollection.b("", stringKey), column);
                        if (!spanKeys.ContainsKey(string.Concat(TextLineFormatCollection.b("", stringKey), tableCell.ColSpan.ToString())))
                        {
                            spanKeys.Add(string.Concat(TextLineFormatCollection.b("", stringKey), tableCell.ColSpan.ToString()), 0);
                        }
                    }

                    // Added once per spanned cell, after both span checks.
                    spanEntries.Add(spanEntry);
                }

                // Borders are handed to a helper before anchoring and fill are set.
                ApplyCellBorders(cell, tableCell);

                // Only Top and Bottom map directly; every other anchoring value becomes Center.
                switch (tableCell.TextFrame.AnchoringType)
                {
                    case TextAnchorType.Top:
                        cell.azqe().__n5feceb66ffc86f38d952786c(AnchorValue.Top);
                        break;
                    case TextAnchorType.Bottom:
                        cell.azqe().__n5feceb66ffc86f38d952786c(AnchorValue.Bottom);
                        break;
                    default:
                        cell.azqe().__n5feceb66ffc86f38d952786c(AnchorValue.Center);
                        break;
                }

                // The five common fill types map one to one, and any other fill type is marked
                // NotSupported.
                switch (tableCell.FillFormat.FillType)
                {
                    case FillFormatType.None:
                        cell.azqf().aipr(EntityFillType.NoFill);
                        break;
                    case FillFormatType.Solid:
                        cell.azqf().aipr(EntityFillType.Solid);
                        break;
                    case FillFormatType.Gradient:
                        cell.azqf().aipr(EntityFillType.Gradient);
                        break;
                    case FillFormatType.Pattern:
                        cell.azqf().aipr(EntityFillType.Pattern);
                        break;
                    case FillFormatType.Picture:
                        cell.azqf().aipr(EntityFillType.Picture);
                        break;
                    default:
                        cell.azqf().aipr(EntityFillType.NotSupported);
                        break;
                }

                // The colour is copied only for solid fills whose colour Name differs from
                // Color.Empty's Name, so an unset solid colour leaves the grid cell's fill colour
                // untouched.
                if (tableCell.FillFormat.FillType == FillFormatType.Solid)
                {
                    System.Drawing.Color fillColor = tableCell.FillFormat.SolidColor.Color;
                    if (fillColor.Name != System.Drawing.Color.Empty.Name)
                    {
                        cell.azqf().aipw(table.__n4b227777d4dd1fc61c6f884f(column, row).FillFormat.SolidColor.Color);
                    }
                }

                // paragraphs is the cell's paragraph list. Its first item is edited in place for
                // the first source paragraph, and later formats are appended at the end of each
                // iteration.
                SyncItemCollection paragraphs = cell.azqe().__n9400f1b21cb527d7fa3d3eab();
                cell.azqe().ahza(tableCell.TextFrame.WordWrap);

                for (int paragraphIndex = 0; paragraphIndex < tableCell.TextFrame.Paragraphs.Count; paragraphIndex++)
                {
                    TextParagraph paragraph = tableCell.TextFrame.Paragraphs[paragraphIndex];
                    BulletFormat4 paragraphFormat;
                    // The first paragraph reuses the format the cell already holds, so a cell
                    // whose text frame has no paragraphs keeps that item with nothing written to
                    // it here.
                    if (paragraphIndex == 0)
                    {
                        paragraphFormat = paragraphs.avud(0);
                    }
                    else
                    {
                        paragraphFormat = new BulletFormat4();
                    }

                    // The bullet flag is written for every paragraph, but the other bullet
                    // settings are written only when HasBullet is true.
                    paragraphFormat.plw(paragraph.HasBullet);

                    if (paragraph.HasBullet)
                    {
                        paragraphFormat.plw(paragraph.BulletChar);

                        // RGB colours are copied as they are, scheme colours are resolved through
                        // container, and known colours go through a ColorFormat with no slide. Any
                        // other colour type leaves the bullet colour unset.
                        switch (paragraph.BulletColor.ColorType)
                        {
                            case ColorType.RGB:
                                paragraphFormat.pmd(paragraph.BulletColor.Color);
                                break;
                            case ColorType.Scheme:
                                paragraphFormat.pmd(container.btp(paragraph.BulletColor.SchemeColor).Color);
                                break;
                            case ColorType.KnownColor:
                                paragraphFormat.pmd(new ColorFormat((IActiveSlide)null, paragraph.BulletColor.KnownColor).Color);
                                break;
                        }

                        // NaN marks an unset size. The cast truncates, so 87.5 becomes 87.
                        if (!float.IsNaN(paragraph.BulletSize))
                        {
                            paragraphFormat.pmm((short)paragraph.BulletSize);
                        }

                        // Numbered bullets also copy their start number. Bullet types not listed
                        // leave the kind unset.
                        switch (paragraph.BulletType)
                        {
                            case TextBulletType.Symbol:
                                paragraphFormat.plw(BulletKind.Symbol);
                                break;
                            case TextBulletType.Numbered:
                                paragraphFormat.plw(BulletKind.Numbered);
                                paragraphFormat.plv(paragraph.BulletNumber);
                                break;
                            case TextBulletType.Picture:
                                paragraphFormat.plw(BulletKind.Picture);
                                break;
                        }

                        // Maps each numbered style to its value. A few source styles share one
                        // value, such as both Hindi number styles becoming HindiNumPeriod, and
                        // unlisted styles leave the style unset.
                        if (paragraph.BulletType == TextBulletType.Numbered)
                        {
                            switch (paragraph.BulletStyle)
                            {
                                case NumberedBulletStyle.BulletAlphaLCPeriod:
                                    paragraphFormat.plw(BulletStyleValue.AlphaLCPeriod);
                                    break;
                                case NumberedBulletStyle.BulletAlphaUCPeriod:
                                    paragraphFormat.plw(BulletStyleValue.AlphaUCPeriod);
                                    break;
                                case NumberedBulletStyle.BulletArabicParenRight:
                                    paragraphFormat.plw(BulletStyleValue.ArabicParenRight);
                                    break;
                                case NumberedBulletStyle.BulletArabicPeriod:
                                    paragraphFormat.plw(BulletStyleValue.ArabicPeriod);
                                    break;
                                case NumberedBulletStyle.BulletRomanLCParenBoth:
                                    paragraphFormat.plw(BulletStyleValue.RomanLCParenBoth);
                                    break;
                                case NumberedBulletStyle.BulletRomanLCParenRight:
                                    paragraphFormat.plw(BulletStyleValue.RomanLCParenRight);
                                    break;
                                case NumberedBulletStyle.BulletRomanLCPeriod:
                                    paragraphFormat.plw(BulletStyleValue.RomanLCPeriod);
                                    break;
                                case NumberedBulletStyle.BulletRomanUCPeriod:
                                    paragraphFormat.plw(BulletStyleValue.RomanUCPeriod);
                                    break;
                                case NumberedBulletStyle.BulletAlphaLCParenBoth:
                                    paragraphFormat.plw(BulletStyleValue.AlphaLCParenBoth);
                                    break;
                                case NumberedBulletStyle.BulletAlphaLCParenRight:
                                    paragraphFormat.plw(BulletStyleValue.AlphaLCParenRight);
                                    break;
                                case NumberedBulletStyle.BulletAlphaUCParenBoth:
                                    paragraphFormat.plw(BulletStyleValue.AlphaUCParenBoth);
                                    break;
                                case NumberedBulletStyle.BulletAlphaUCParenRight:
                                    paragraphFormat.plw(BulletStyleValue.AlphaUCParenRight);
                                    break;
                                case NumberedBulletStyle.BulletArabicParenBoth:
                                    paragraphFormat.plw(BulletStyleValue.ArabicParenBoth);
                                    break;
                                case NumberedBulletStyle.BulletArabicPlain:
                                    paragraphFormat.plw(BulletStyleValue.ArabicPlain);
                                    break;
                                case NumberedBulletStyle.BulletRomanUCParenBoth:
                                    paragraphFormat.plw(BulletStyleValue.RomanUCParenBoth);
                                    break;
                                case NumberedBulletStyle.BulletRomanUCParenRight:
                                    paragraphFormat.plw(BulletStyleValue.RomanUCParenRight);
                                    break;
                                case NumberedBulletStyle.BulletSimpChinPlain:
                                    paragraphFormat.plw(BulletStyleValue.SimpChinPlain);
                                    break;
                                case NumberedBulletStyle.BulletSimpChinPeriod:
                                    paragraphFormat.plw(BulletStyleValue.SimpChinPeriod);
                                    break;
                                case NumberedBulletStyle.BulletCircleNumDBPlain:
                                    paragraphFormat.plw(BulletStyleValue.CircleNumDBPlain);
                                    break;
                                case NumberedBulletStyle.BulletCircleNumWDWhitePlain:
                                    paragraphFormat.plw(BulletStyleValue.CircleNumWDWhitePlain);
                                    break;
                                case NumberedBulletStyle.BulletCircleNumWDBlackPlain:
                                    paragraphFormat.plw(BulletStyleValue.CircleNumWDBlackPlain);
                                    break;
                                case NumberedBulletStyle.BulletTradChinPlain:
                                    paragraphFormat.plw(BulletStyleValue.TradChinPlain);
                                    break;
                                case NumberedBulletStyle.BulletTradChinPeriod:
                                    paragraphFormat.plw(BulletStyleValue.TradChinPeriod);
                                    break;
                                case NumberedBulletStyle.BulletArabicAlphaDash:
                                    paragraphFormat.plw(BulletStyleValue.ArabicAlphaDash);
                                    break;
                                case NumberedBulletStyle.BulletArabicAbjadDash:
                                    paragraphFormat.plw(BulletStyleValue.ArabicAbjadDash);
                                    break;
                                case NumberedBulletStyle.BulletHebrewAlphaDash:
                                    paragraphFormat.plw(BulletStyleValue.HebrewAlphaDash);
                                    break;
                                case NumberedBulletStyle.BulletKanjiKoreanPlain:
                                    paragraphFormat.plw(BulletStyleValue.KanjiKoreanPlain);
                                    break;
                                case NumberedBulletStyle.BulletKanjiKoreanPeriod:
                                case NumberedBulletStyle.BulletKanjiSimpChinDBPeriod:
                                    paragraphFormat.plw(BulletStyleValue.KanjiKoreanPeriod);
                                    break;
                                case NumberedBulletStyle.BulletArabicDBPlain:
                                    paragraphFormat.plw(BulletStyleValue.ArabicDBPlain);
                                    break;
                                case NumberedBulletStyle.BulletArabicDBPeriod:
                                    paragraphFormat.plw(BulletStyleValue.ArabicDBPeriod);
                                    break;
                                case NumberedBulletStyle.BulletThaiAlphaPeriod:
                                    paragraphFormat.plw(BulletStyleValue.ThaiAlphaPeriod);
                                    break;
                                case NumberedBulletStyle.BulletThaiAlphaParenRight:
                                    paragraphFormat.plw(BulletStyleValue.ThaiAlphaParenRight);
                                    break;
                                case NumberedBulletStyle.BulletThaiAlphaParenBoth:
                                    paragraphFormat.plw(BulletStyleValue.ThaiAlphaParenBoth);
                                    break;
                                case NumberedBulletStyle.BulletThaiNumPeriod:
                                    paragraphFormat.plw(BulletStyleValue.ThaiNumPeriod);
                                    break;
                                case NumberedBulletStyle.BulletThaiNumParenRight:
                                    paragraphFormat.plw(BulletStyleValue.ThaiNumParenRight);
                                    break;
                                case NumberedBulletStyle.BulletThaiNumParenBoth:
                                    paragraphFormat.plw(BulletStyleValue.ThaiNumParenBoth);
                                    break;
                                case NumberedBulletStyle.BulletHindiAlphaPeriod:
                                case NumberedBulletStyle.BulletHindiAlpha1Period:
                                    paragraphFormat.plw(BulletStyleValue.HindiAlphaPeriod);
                                    break;
                                case NumberedBulletStyle.BulletHindiNumPeriod:
                                case NumberedBulletStyle.BulletHindiNumParenRight:
                                    paragraphFormat.plw(BulletStyleValue.HindiNumPeriod);
                                    break;
                            }
                        }

                        // An embedded bullet picture is copied into a new Bitmap and registered as
                        // an image part. The paragraph stores the new part's position: if the
                        // registry held 4 parts, the count becomes 5 and the stored index is 4.
                        if (paragraph.BulletPicture.EmbedImage != null)
                        {
                            System.Drawing.Bitmap bulletImage = new System.Drawing.Bitmap(paragraph.BulletPicture.EmbedImage.Image);
                            BulletImagePart imagePart = new BulletImagePart(locator, bulletImage);
                            locator.Registry().dqy(imagePart);
                            paragraphFormat.pmz((short)(locator.Registry().Count - 1));
                        }
                    }

                    // The paragraph text gets the same two replacements as the cell text.
                    paragraphFormat.plw(paragraph.Text.Replace(TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey)).Replace(TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey)));

                    // Placeholder tables first take spacing from the text style that textStyles
                    // gives for the placeholder type. Title, Body and all other types each use
                    // their own key.
                    if (table.Placeholder != null)
                    {
                        new FontRecord();
                        TextStyle placeholderStyle;
                        switch (table.Placeholder.Type)
                        {
                            case PlaceholderType.Title:
                                placeholderStyle = textStyles[TextLineFormatCollection.b("", stringKey)];
                                break;
                            case PlaceholderType.Body:
                                placeholderStyle = textStyles[TextLineFormatCollection.b("", stringKey)];
                                break;
                            default:
                                placeholderStyle = textStyles[TextLineFormatCollection.b("", stringKey)];
                                break;
                        }

                        // A negative level is skipped before indexing LevelStyles. If the level
                        // has no style, spacing is left to the paragraph's own values below.
                        if (paragraph.ParagraphProperties.Level >= 0 && placeholderStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level] != null)
                        {
                            var levelProperties = placeholderStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level];
                            if (!float.IsNaN(levelProperties.DefaultTabSize))
                            {
                                paragraphFormat.pmo((short)levelProperties.DefaultTabSize);
                            }
                            if (!float.IsNaN(levelProperties.SpaceAfter))
                            {
                                paragraphFormat.pmp((short)levelProperties.SpaceAfter);
                            }
                            if (!float.IsNaN(levelProperties.SpaceBefore))
                            {
                                paragraphFormat.pmd((short)levelProperties.SpaceBefore);
                            }
                        }
                    }

                    // The paragraph's own tab size and spacing are applied after the placeholder
                    // level values, and NaN means the paragraph has no value of its own. For
                    // example, SpaceAfter = 6 from the level and NaN on the paragraph leaves only
                    // the call with 6.
                    if (!float.IsNaN(paragraph.DefaultTabSize))
                    {
                        paragraphFormat.pmo((short)paragraph.DefaultTabSize);
                    }
                    if (!float.IsNaN(paragraph.SpaceAfter))
                    {
                        paragraphFormat.pmp((short)paragraph.SpaceAfter);
                    }
                    if (!float.IsNaN(paragraph.SpaceBefore))
                    {
                        paragraphFormat.pmd((short)paragraph.SpaceBefore);
                    }

                    // Runs are written only when the paragraph has at least one text range. tml is
                    // called once, before the runs are added with tmk at the end of each pass.
                    if (paragraph.TextRanges.Count > 0)
                    {
                        paragraphFormat.pnm().tml();

                        for (int rangeIndex = 0; rangeIndex < paragraph.TextRanges.Count; rangeIndex++)
                        {
                            // Each run gets a fresh item. Its font index and size come from a
                            // fixed order of sources: the theme major font, the placeholder level
                            // style, level 1 of the cell's text style, the range itself, and then
                            // the paragraph's default character font. Each later source calls the
                            // same setter after the earlier ones.
                            OwnedItem textRun = new OwnedItem();
                            FontRecord majorFontRecord = new FontRecord();
                            TextFont majorFont = container.Theme.FontScheme.MajorFont.LatinFont;

                            // When the font is already known, the first entry with the same
                            // FontName supplies the index. Otherwise it is added under key
                            // fonts.Count. For example, with 3 fonts held, the new font gets key
                            // 3, the record gets index 3, the run gets 3, and the record is added
                            // to the document's font list and wrapped in a FontReference for the
                            // font scheme.
                            if (fonts.ContainsValue(majorFont))
                            {
                                foreach (KeyValuePair<int, TextFont> entry in fonts)
                                {
                                    if (entry.Value.FontName == majorFont.FontName)
                                    {
                                        textRun.aigx(entry.Key);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                majorFontRecord.__n5feceb66ffc86f38d952786c(majorFont.FontName);
                                majorFontRecord.__n4b227777d4dd1fc61c6f884f(majorFont.CharSet);
                                majorFontRecord.ajyu(majorFont.PitchFamily);
                                majorFontRecord.__n5feceb66ffc86f38d952786c(majorFont.PitchFamily);
                                fonts.Add(fonts.Count, majorFont);
                                ((BlockItem)majorFontRecord).__n4b227777d4dd1fc61c6f884f((short)(fonts.Count - 1));
                                textRun.aigx(fonts.Count - 1);
                                locator.Document().ajyd().agqw().ajzw().dkj().Add(majorFontRecord);
                                locator.FontSchemeAccess().dvu(new FontReference(majorFontRecord));
                            }

                            // Font height 18 is the starting value, before any style or range
                            // value is applied.
                            textRun.aigo((short)18);

                            // For placeholder tables, the run's colour, height, bold, italic,
                            // underline flag and Latin font come from the paragraph's level in the
                            // placeholder text style.
                            if (table.Placeholder != null)
                            {
                                FontRecord styleFontRecord = new FontRecord();
                                TextStyle runStyle;
                                bool repeatFontHeight = false;
                                switch (table.Placeholder.Type)
                                {
                                    case PlaceholderType.Title:
                                        runStyle = textStyles[TextLineFormatCollection.b("", stringKey)];
                                        break;
                                    case PlaceholderType.Body:
                                        runStyle = textStyles[TextLineFormatCollection.b("", stringKey)];
                                        break;
                                    default:
                                        runStyle = textStyles[TextLineFormatCollection.b("", stringKey)];
                                        repeatFontHeight = true;
                                        break;
                                }

                                if (paragraph.ParagraphProperties.Level >= 0 && runStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level] != null)
                                {
                                    var runProperties = runStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties;
                                    textRun.aigx(runProperties.Fill.SolidColor.Color);
                                    if (!float.IsNaN(runProperties.FontHeight))
                                    {
                                        textRun.aigo((short)runProperties.FontHeight);
                                    }
                                    // In the default placeholder branch, the font height is
                                    // written a second time with the same value.
                                    if (repeatFontHeight && !float.IsNaN(runProperties.FontHeight))
                                    {
                                        textRun.aigo((short)runProperties.FontHeight);
                                    }
                                    // TriState.Null leaves a property untouched, and True or False
                                    // becomes the matching bool. The range's own values further
                                    // down follow the same rule.
                                    if (runProperties.IsBold != TriState.Null)
                                    {
                                        textRun.aigq(runProperties.IsBold == TriState.True);
                                    }
                                    if (runProperties.IsItalic != TriState.Null)
                                    {
                                        textRun.aigs(runProperties.IsItalic == TriState.True);
                                    }
                                    if (runProperties.IsInheritUnderlineLine != TriState.Null)
                                    {
                                        textRun.aigo(runProperties.IsInheritUnderlineLine == TriState.True);
                                    }

                                    // The style font is matched by FontName against the known
                                    // fonts, or registered with the next key as for the theme
                                    // font.
                                    TextFont styleFont = runProperties.LatinFont;
                                    if (styleFont != null)
                                    {
                                        if (fonts.ContainsValue(styleFont))
                                        {
                                            foreach (KeyValuePair<int, TextFont> entry in fonts)
                                            {
                                                if (entry.Value.FontName == styleFont.FontName)
                                                {
                                                    textRun.aigx(entry.Key);
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            styleFontRecord.__n5feceb66ffc86f38d952786c(styleFont.FontName);
                                            styleFontRecord.__n4b227777d4dd1fc61c6f884f(styleFont.CharSet);
                                            styleFontRecord.ajyu(styleFont.PitchFamily);
                                            styleFontRecord.__n5feceb66ffc86f38d952786c(styleFont.PitchFamily);
                                            fonts.Add(fonts.Count, styleFont);
                                            ((BlockItem)styleFontRecord).__n4b227777d4dd1fc61c6f884f((short)(fonts.Count - 1));
                                            textRun.aigx(fonts.Count - 1);
                                            locator.Document().ajyd().agqw().ajzw().dkj().Add(styleFontRecord);
                                            locator.FontSchemeAccess().dvu(new FontReference(styleFontRecord));
                                        }
                                    }
                                }
                            }

                            // This one record is used by whichever of the cell-style, range and
                            // paragraph-default font branches below registers a new font.
                            FontRecord rangeFontRecord = new FontRecord();
                            var range = paragraph.TextRanges[rangeIndex];
                            // The range's internal text and its visible text are passed to two
                            // different setters, each after the same two replacements.
                            textRun.aigx(range.TextInternal.Replace(TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey)).Replace(TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey)));
                            textRun.aigo(range.Text.Replace(TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey)).Replace(TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey)));

                            // Only a solid range fill sets the run colour, and it runs after any
                            // placeholder colour.
                            if (range.Fill.FillType == FillFormatType.Solid)
                            {
                                textRun.aigx(range.Fill.SolidColor.Color);
                            }

                            // Level 1 of the cell's own text style is read whatever the
                            // paragraph's level is.
                            if (tableCell.TextFrame.TextStyle != null && tableCell.TextFrame.TextStyle.LevelStyles[1] != null)
                            {
                                var cellRangeProperties = tableCell.TextFrame.TextStyle.LevelStyles[1].DefaultTextRangeProperties;
                                if (!float.IsNaN(cellRangeProperties.FontHeight))
                                {
                                    textRun.aigo((short)cellRangeProperties.FontHeight);
                                }

                                TextFont cellFont = cellRangeProperties.LatinFont;
                                if (cellFont != null)
                                {
                                    // A known cell-style font is matched by FontName. An unknown
                                    // one is registered only when its name does not contain the
                                    // string from TextLineFormatCollection.b; otherwise the run
                                    // keeps the font index set so far.
                                    if (fonts.ContainsValue(cellFont))
                                    {
                                        foreach (KeyValuePair<int, TextFont> entry in fonts)
                                        {
                                            if (entry.Value.FontName == cellFont.FontName)
                                            {
                                                textRun.aigx(entry.Key);
                                                break;
                                            }
                                        }
                                    }
                                    else if (!cellFont.FontName.Contains(TextLineFormatCollection.b("", stringKey)))
                                    {
                                        rangeFontRecord.__n5feceb66ffc86f38d952786c(cellFont.FontName);
                                        rangeFontRecord.__n4b227777d4dd1fc61c6f884f(cellFont.CharSet);
                                        rangeFontRecord.ajyu(cellFont.PitchFamily);
                                        rangeFontRecord.__n5feceb66ffc86f38d952786c(cellFont.PitchFamily);
                                        fonts.Add(fonts.Count, cellFont);
                                        ((BlockItem)rangeFontRecord).__n4b227777d4dd1fc61c6f884f((short)(fonts.Count - 1));
                                        textRun.aigx(fonts.Count - 1);
                                        locator.Document().ajyd().agqw().ajzw().dkj().Add(rangeFontRecord);
                                        locator.FontSchemeAccess().dvu(new FontReference(rangeFontRecord));
                                    }
                                }
                            }

                            // The range's explicit height, bold, italic and underline values come
                            // after all style-derived values.
                            if (!float.IsNaN(range.FontHeight))
                            {
                                textRun.aigo((short)range.FontHeight);
                            }
                            if (range.IsBold != TriState.Null)
                            {
                                textRun.aigq(range.IsBold == TriState.True);
                            }
                            if (range.IsItalic != TriState.Null)
                            {
                                textRun.aigs(range.IsItalic == TriState.True);
                            }
                            if (range.IsInheritUnderlineLine != TriState.Null)
                            {
                                textRun.aigo(range.IsInheritUnderlineLine == TriState.True);
                            }

                            // For the range's own font, a known entry is found by reference, not
                            // by FontName as in the branches above.
                            TextFont rangeFont = range.LatinFont;
                            if (rangeFont != null)
                            {
                                if (fonts.ContainsValue(rangeFont))
                                {
                                    foreach (KeyValuePair<int, TextFont> entry in fonts)
                                    {
                                        if (ReferenceEquals(entry.Value, range.LatinFont))
                                        {
                                            textRun.aigx(entry.Key);
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    rangeFontRecord.__n5feceb66ffc86f38d952786c(rangeFont.FontName);
                                    rangeFontRecord.__n4b227777d4dd1fc61c6f884f(rangeFont.CharSet);
                                    rangeFontRecord.ajyu(rangeFont.PitchFamily);
                                    rangeFontRecord.__n5feceb66ffc86f38d952786c(rangeFont.PitchFamily);
                                    fonts.Add(fonts.Count, rangeFont);
                                    ((BlockItem)rangeFontRecord).__n4b227777d4dd1fc61c6f884f((short)(fonts.Count - 1));
                                    textRun.aigx(fonts.Count - 1);
                                    locator.Document().ajyd().agqw().ajzw().dkj().Add(rangeFontRecord);
                                    locator.FontSchemeAccess().dvu(new FontReference(rangeFontRecord));
                                }
                            }

                            // The paragraph's default character font is handled last, also
                            // matching by reference.
                            TextFont paragraphFont = range.Paragraph.DefaultCharacterProperties.LatinFont;
                            if (paragraphFont != null)
                            {
                                if (fonts.ContainsValue(paragraphFont))
                                {
                                    foreach (KeyValuePair<int, TextFont> entry in fonts)
                                    {
                                        if (ReferenceEquals(entry.Value, range.Paragraph.DefaultCharacterProperties.LatinFont))
                                        {
                                            textRun.aigx(entry.Key);
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    rangeFontRecord.__n5feceb66ffc86f38d952786c(paragraphFont.FontName);
                                    rangeFontRecord.__n4b227777d4dd1fc61c6f884f(paragraphFont.CharSet);
                                    rangeFontRecord.ajyu(paragraphFont.PitchFamily);
                                    rangeFontRecord.__n5feceb66ffc86f38d952786c(paragraphFont.PitchFamily);
                                    fonts.Add(fonts.Count, paragraphFont);
                                    ((BlockItem)rangeFontRecord).__n4b227777d4dd1fc61c6f884f((short)(fonts.Count - 1));
                                    textRun.aigx(fonts.Count - 1);
                                    locator.Document().ajyd().agqw().ajzw().dkj().Add(rangeFontRecord);
                                    locator.FontSchemeAccess().dvu(new FontReference(rangeFontRecord));
                                }
                            }

                            // The finished run is appended to the paragraph's run list.
                            paragraphFormat.pnm().tmk(textRun);
                        }
                    }

                    // Hanging punctuation is written only when it is set to True or False.
                    if (paragraph.HangingPunctuation != TriState.Null)
                    {
                        paragraphFormat.pmd(paragraph.HangingPunctuation == TriState.True);
                    }

                    // Left, Center, Right and Justify map directly, and every other alignment
                    // becomes None.
                    switch (paragraph.Alignment)
                    {
                        case TextAlignmentType.Left:
                            paragraphFormat.pmh(AlignmentValue.Left);
                            break;
                        case TextAlignmentType.Center:
                            paragraphFormat.pmh(AlignmentValue.Center);
                            break;
                        case TextAlignmentType.Right:
                            paragraphFormat.pmh(AlignmentValue.Right);
                            break;
                        case TextAlignmentType.Justify:
                            paragraphFormat.pmh(AlignmentValue.Justify);
                            break;
                        default:
                            paragraphFormat.pmh(AlignmentValue.None);
                            break;
                    }

                    // Paragraphs after the first are appended; the first was edited in place, so
                    // appending it would duplicate it.
                    if (paragraphIndex > 0)
                    {
                        paragraphs.avue(paragraphFormat);
                    }
                }
            }
        }

        // Builds mergeEntries by taking, for each key in spanKeys, every span entry whose field 0
        // equals that key, in row-major order. Entries with the same key therefore sit next to
        // each other for the merge loop below.
        ArrayList mergeEntries = new ArrayList();
        if (spanEntries.Count > 0)
        {
            foreach (string spanKey in spanKeys.Keys)
            {
                for (int index = 0; index < spanEntries.Count; index++)
                {
                    string[] entryParts = spanEntries[index].ToString().Split('|');
                    if (entryParts[0] == spanKey)
                    {
                        mergeEntries.Add(spanEntries[index].ToString());
                    }
                }
            }
        }

        // A table with no spanned cells ends here, with no merging.
        if (mergeEntries.Count <= 0)
        {
            return;
        }

        // The first grouped entry starts as the anchor. Its field 2 is the column and field 1 the
        // row, matching the grid's column-first lookup.
        string[] anchorParts = mergeEntries[0].ToString().Split('|');
        CellBorderCollection mergedCell = grid.apxq(Convert.ToInt32(anchorParts[2]), Convert.ToInt32(anchorParts[1]));
        string anchorText = table.__n4b227777d4dd1fc61c6f884f(Convert.ToInt32(anchorParts[2]), Convert.ToInt32(anchorParts[1])).TextFrame.Text;
        int horizontalOffset = 0;
        int verticalOffset = 0;
        // These extents are read before any merge. Later comparisons against the current values
        // decide whether row or column indices must be shifted back by the number of merges
        // already done.
        int startExtentM = grid.apxm();
        int startExtentN = grid.apxn();
        // The counts start at zero for the first anchor.
        int verticalCount = 0;
        int horizontalCount = 0;

        // Each later entry either joins the current anchor or becomes the new anchor.
        for (int entryIndex = 1; entryIndex < mergeEntries.Count; entryIndex++)
        {
            string[] parts = mergeEntries[entryIndex].ToString().Split('|');
            int partColumn = Convert.ToInt32(parts[2]);
            int partRow = Convert.ToInt32(parts[1]);
            string partText = table.__n4b227777d4dd1fc61c6f884f(partColumn, partRow).TextFrame.Text;

            // Row-span handling runs only when field 0 contains the string from
            // TextLineFormatCollection.b.
            if (parts[0].Contains(TextLineFormatCollection.b("", stringKey)))
            {
                // The span count is recovered by removing that string from the key.
                int verticalSpan = Convert.ToInt32(parts[0].Replace(TextLineFormatCollection.b("", stringKey), ""));
                // An entry joins the anchor only if it has the same key, the same column and the
                // same cell text, and verticalCount is still below the span. Any other entry
                // becomes the new anchor.
                if (parts[0] == anchorParts[0] && parts[2] == anchorParts[2] && anchorText == partText && verticalCount < verticalSpan)
                {
                    // While apxn has not dropped below its starting value, the entry's own row is
                    // used. Otherwise the row moves up by verticalOffset. For example, with an
                    // anchor at row 0 and entries at rows 1 and 2, after one merge the second
                    // entry is looked up at row 2 - 1 = 1.
                    CellBorderCollection nextCell = grid.apxn() >= startExtentN
                        ? grid.apxq(partColumn, partRow)
                        : grid.apxq(partColumn, partRow - verticalOffset);
                    if (mergedCell != null)
                    {
                        // apxp returns the merged cell, which becomes the anchor for the next
                        // merge. Each merge advances both the row offset and the count.
                        mergedCell = grid.apxp(mergedCell, nextCell);
                        verticalOffset++;
                        verticalCount++;
                    }
                }
                else
                {
                    // A new anchor restarts the count at one, so with a span of 3 it can take at
                    // most two further merges. Its text is re-read for the comparisons that
                    // follow.
                    anchorParts = mergeEntries[entryIndex].ToString().Split('|');
                    if (grid.apxn() >= startExtentN)
                    {
                        mergedCell = grid.apxq(partColumn, partRow);
                    }
                    else
                    {
                        mergedCell = grid.apxq(partColumn, partRow - verticalOffset);
                    }
                    verticalCount = 1;
                    anchorText = table.__n4b227777d4dd1fc61c6f884f(Convert.ToInt32(anchorParts[2]), Convert.ToInt32(anchorParts[1])).TextFrame.Text;
                }
            }

            // Column-span handling mirrors the row case, keyed on another string from
            // TextLineFormatCollection.b.
            if (parts[0].Contains(TextLineFormatCollection.b("", stringKey)))
            {
                int horizontalSpan = Convert.ToInt32(parts[0].Replace(TextLineFormatCollection.b("", stringKey), ""));
                // The entry must have the same key, the same row and the same text as the anchor,
                // and horizontalCount must still be below the span.
                if (parts[0] == anchorParts[0] && parts[1] == anchorParts[1] && anchorText == partText && horizontalCount < horizontalSpan)
                {
                    // While apxm has not dropped below its starting value, the entry's own column
                    // is used. Otherwise the column moves left by horizontalOffset, as rows do in
                    // the vertical case.
                    CellBorderCollection nextCell = grid.apxm() >= startExtentM
                        ? grid.apxq(partColumn, partRow)
                        : grid.apxq(partColumn - horizontalOffset, partRow);
                    if (mergedCell != null)
                    {
                        mergedCell = grid.apxp(mergedCell, nextCell);
                        horizontalOffset++;
                        horizontalCount++;
                    }
                }
                else
                {
                    // The entry becomes the new horizontal anchor, the count restarts at one and
                    // the anchor text is refreshed.
                    anchorParts = mergeEntries[entryIndex].ToString().Split('|');
                    if (grid.apxm() >= startExtentM)
                    {
                        mergedCell = grid.apxq(partColumn, partRow);
                    }
                    else
                    {
                        mergedCell = grid.apxq(partColumn - horizontalOffset, partRow);
                    }
                    horizontalCount = 1;
                    anchorText = table.__n4b227777d4dd1fc61c6f884f(Convert.ToInt32(anchorParts[2]), Convert.ToInt32(anchorParts[1])).TextFrame.Text;
                }
            }
        }
    }
}
