/*
 * Converts a presentation table shape into a grid built inside a Container2. It copies the table's
 * geometry, borders, cell text, anchoring, fill, bullets, paragraph spacing and per-run
 * formatting, then combines cells that span rows or columns. ConvertCell visits every row and
 * column once, filling each cell's BorderSet and paragraphs and recording a key string for each
 * spanning cell, which a second pass after the loop uses to call grid.Combine. Run formatting is
 * layered: theme font and a default height, then placeholder level style, range fill, the cell's
 * level-1 style, the range's own settings, and last the paragraph's default font, each later step
 * overwriting earlier ones. Fonts are shared through the caller's fonts dictionary, and
 * RegisterRunFont grows that map and the document font table under the same index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal sealed partial class PresentationLoader
{
    /// <summary>
    /// Takes the source table, the target container, the resolver that owns bullet images and font
    /// references, the shared font map keyed by font-table index, and the named text styles read
    /// for placeholder tables. Nothing is returned: the grid is filled in place, and the fonts map
    /// and the resolver's lists grow whenever a new font or bullet image is met.
    /// </summary>
    private void ConvertCell(SlideContext slide, DefaultTable table, Container2 container, EntryResolver resolver, Dictionary<int, TextFont> fonts, Dictionary<string, TextStyle> styles)
    {
        // Passed to every TextLineFormatCollection.Decode call below; each of those calls uses
        // this same value together with an empty string.
        int stringKey = 16;
        // Each coordinate is cast to int before it is multiplied, so fractions are dropped first:
        // an X of 10.7 becomes 10 and then 80. The column and row counts size the grid, so GetCell
        // is valid for every index the loops below visit.
        IWritable grid = container.FillTable((int)table.X * 8, (int)table.Y * 8, (int)table.Width * 8, (int)table.Height * 8, table.TableColumns.Count, table.TableRows.Count);

        // Alternative text, hidden state and name are copied before any cell is touched, so they
        // do not depend on the cell loop.
        grid.SetAlternativeText(table.AlternativeText);
        grid.SetHidden(table.IsHidden);

        grid.SetName(table.Name);

        //draw table line
        grid.DrawLine(1d, table.Line != null ? table.Line.SolidFillColor.Color : Color.Gray);

        // Collects one key string per cell whose RowSpan or ColSpan exceeds one, in row-major
        // visit order; the merge pass after the loop reads these keys back.
        ArrayList spanKeys = new ArrayList();
        // Serves as a set of span-group names such as "TableCellitem3"; every stored value is 0
        // and only the keys are read later.
        Dictionary<string, object> spanGroups = new Dictionary<string, object>();
        // Rows are the outer loop and columns the inner one, so spanKeys ends up ordered row by
        // row, left to right.
        for (int row = 0; row < table.TableRows.Count; row++)
        {
            // Row height uses the same truncate-then-scale rule as the table bounds; a height of
            // 20.9 becomes 20 and then 160.
            grid.SetRowHeight(row, (int)table.TableRows[row].Height * 8);
            for (int column = 0; column < table.TableColumns.Count; column++)
            {
                // Column widths are set again on every row with the same values, so the widths
                // after the last row match those after the first.
                grid.SetColWidth(column, (int)table.TableColumns[column].Width * 8);
                //draw cell text
                BorderSet target = grid.GetCell(column, row);
                // TableCell takes the column first and then the row, the same order as
                // grid.GetCell above.
                Cell cell = table.TableCell(column, row);
                // Every brace in the whole-cell text is doubled, so "a{b}" is stored as "a{{b}}".
                // The paragraph pass below then writes per-paragraph text, reusing the body's
                // first paragraph.
                target.GetTextBody().SetText(cell.TextFrame.Text.Replace("{", "{{").Replace("}", "}}"));
                // Word wrap is set here and again after the paragraph list is fetched; both calls
                // copy the same flag.
                target.GetTextBody().SetWordWrap(cell.TextFrame.WordWrap);

                // Shape autofit maps to resize-shape on, Normal autofit to resize-shape off, and
                // any other autofit type clears autofit on the target body.
                if (cell.TextFrame.AutofitType == Spire.Presentation.TextAutofitType.Shape)
                {
                    target.GetTextBody().SetResizeShape(true);
                }
                else if (cell.TextFrame.AutofitType == Spire.Presentation.TextAutofitType.Normal)
                {
                    target.GetTextBody().SetResizeShape(false);
                }
                else
                {
                    target.GetTextBody().ClearAutofit();
                }

                // Only cells that span more than one row or column produce a key; all other cells
                // skip the merge bookkeeping.
                if (cell.RowSpan > 1 || cell.ColSpan > 1)
                {
                    string key = "";
                    if (cell.RowSpan > 1)
                    {
                        // For RowSpan 3 at row 1, column 2 this builds "TableCellitem3item1item2"
                        // and registers the group "TableCellitem3" once, however many cells share
                        // that span.
                        key = "TableCellitem" + cell.RowSpan.ToString() + "item" + row + "item" + column;
                        if (!spanGroups.ContainsKey("TableCellitem" + cell.RowSpan.ToString()))
                        {
                            spanGroups.Add("TableCellitem" + cell.RowSpan.ToString(), 0);
                        }
                    }
                    // When a cell spans both ways this second assignment replaces the row-span
                    // key, so the stored key reflects ColSpan only, while the RowSpan group stays
                    // registered in spanGroups.
                    if (cell.ColSpan > 1)
                    {
                        key = "TableCellitem" + cell.ColSpan.ToString() + "item" + row + "item" + column;
                        if (!spanGroups.ContainsKey("TableCellitem" + cell.ColSpan.ToString()))
                        {
                            spanGroups.Add("TableCellitem" + cell.ColSpan.ToString(), 0);
                        }
                    }

                    // Because the key ends with the row and column, each spanning cell adds one
                    // distinct entry.
                    spanKeys.Add(key);
                }

                // Borders are applied through ApplyCellBorders before anchoring and fill are
                // copied onto the same target.
                this.ApplyCellBorders(target, cell);
                // Bottom, Center and Top map directly; any other anchoring type falls back to
                // Middle, the same value as Center.
                switch (cell.TextFrame.AnchoringType)
                {
                    case TextAnchorType.Bottom:
                        target.GetTextBody().SetAnchor(AnchorCode.Bottom);
                        break;
                    case TextAnchorType.Center:
                        target.GetTextBody().SetAnchor(AnchorCode.Middle);
                        break;
                    case TextAnchorType.Top:
                        target.GetTextBody().SetAnchor(AnchorCode.Top);
                        break;
                    default:
                        target.GetTextBody().SetAnchor(AnchorCode.Middle);
                        break;
                }

                // Each listed fill type maps to the converter FillType of the same kind; any other
                // type becomes NotSupported.
                switch (cell.FillFormat.FillType)
                {
                    case FillFormatType.None:
                        target.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.NoFill);
                        break;
                    case FillFormatType.Solid:
                        target.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Solid);
                        break;
                    case FillFormatType.Gradient:
                        target.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Gradient);
                        break;
                    case FillFormatType.Pattern:
                        target.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Pattern);
                        break;
                    case FillFormatType.Picture:
                        target.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Picture);
                        break;
                    default:
                        target.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.NotSupported);
                        break;
                }

                // A colour is copied only for solid fills whose colour name differs from
                // Color.Empty's name, so a solid fill without a colour keeps just its fill type.
                if (cell.FillFormat.FillType == FillFormatType.Solid && cell.FillFormat.SolidColor.Color.Name != Color.Empty.Name)
                {
                    // Reads the same cell again through table.TableCell with the loop's column and
                    // row.
                    target.GetFill().SetColor(table.TableCell(column, row).FillFormat.SolidColor.Color);
                }

                // The body's existing paragraph list: entry 0 is reused for the first source
                // paragraph and later paragraphs are appended after it.
                ParagraphList2 paragraphs = target.GetTextBody().GetParagraphs();
                target.GetTextBody().SetWordWrap(cell.TextFrame.WordWrap);
                // A cell with no source paragraphs keeps only the whole-cell text, wrap and anchor
                // set above.
                if (cell.TextFrame.Paragraphs.Count > 0)
                {
                    for (int index = 0; index < cell.TextFrame.Paragraphs.Count; index++)
                    {
                        TextParagraph source = cell.TextFrame.Paragraphs[index];
                        Paragraph paragraph = null;
                        //set paragraph bullet
                        if (index == 0)
                        {
                            // The first paragraph is taken from the list rather than created, so
                            // the body must already hold a paragraph at index 0; it is not added
                            // again at the end of the loop.
                            paragraph = paragraphs.GetParagraph(0);
                        }
                        else
                        {
                            paragraph = new Paragraph();
                        }
                        // HasBullet is copied even when false, which switches bullets off on the
                        // reused first paragraph.
                        paragraph.SetHasBullet(source.HasBullet);
                        if (source.HasBullet)
                        {
                            paragraph.SetBulletChar(source.BulletChar);
                            // Known colours are resolved through a ColorFormat built with a null
                            // slide, scheme colours through the slide's colour scheme, and RGB
                            // colours are used directly; HSL bullet colours leave the bullet
                            // colour unset.
                            switch (source.BulletColor.ColorType)
                            {
                                case ColorType.KnownColor:
                                    paragraph.SetBulletColor(new ColorFormat((IActiveSlide)null, source.BulletColor.KnownColor).Color);
                                    break;
                                case ColorType.Scheme:
                                    paragraph.SetBulletColor(slide.GetSchemeColor(source.BulletColor.SchemeColor).Color);
                                    break;
                                case ColorType.RGB:
                                    paragraph.SetBulletColor(source.BulletColor.Color);
                                    break;
                                case ColorType.HSL:
                                    break;
                            }

                            // NaN marks an unset size; a set size is truncated to short, so 87.5
                            // becomes 87.
                            if (!float.IsNaN(source.BulletSize))
                                paragraph.SetBulletSize((short)source.BulletSize);

                            // Bullet types other than Numbered, Picture and Symbol leave the
                            // bullet kind unchanged.
                            switch (source.BulletType)
                            {
                                case Spire.Presentation.TextBulletType.Numbered:
                                    paragraph.SetBulletKind(SelectionMode.Numbered);
                                    paragraph.SetBulletNumber(source.BulletNumber);
                                    break;

                                case Spire.Presentation.TextBulletType.Picture:
                                    paragraph.SetBulletKind(SelectionMode.Picture);
                                    break;

                                case Spire.Presentation.TextBulletType.Symbol:
                                    paragraph.SetBulletKind(SelectionMode.Symbol);
                                    break;
                            }
                            // The numbering style is copied only for numbered bullets; each listed
                            // style maps to the ResultCode2 member of the same name without the
                            // Bullet prefix.
                            if (source.BulletType == Spire.Presentation.TextBulletType.Numbered)
                            {
                                switch (source.BulletStyle)
                                {
                                    case NumberedBulletStyle.BulletAlphaLCParenBoth:
                                        paragraph.SetNumberingStyle(ResultCode2.AlphaLCParenBoth);
                                        break;
                                    case NumberedBulletStyle.BulletAlphaLCParenRight:
                                        paragraph.SetNumberingStyle(ResultCode2.AlphaLCParenRight);
                                        break;
                                    case NumberedBulletStyle.BulletAlphaLCPeriod:
                                        paragraph.SetNumberingStyle(ResultCode2.AlphaLCPeriod);
                                        break;
                                    case NumberedBulletStyle.BulletAlphaUCParenBoth:
                                        paragraph.SetNumberingStyle(ResultCode2.AlphaUCParenBoth);
                                        break;
                                    case NumberedBulletStyle.BulletAlphaUCParenRight:
                                        paragraph.SetNumberingStyle(ResultCode2.AlphaUCParenRight);
                                        break;
                                    case NumberedBulletStyle.BulletAlphaUCPeriod:
                                        paragraph.SetNumberingStyle(ResultCode2.AlphaUCPeriod);
                                        break;
                                    case NumberedBulletStyle.BulletArabicAbjadDash:
                                        paragraph.SetNumberingStyle(ResultCode2.ArabicAbjadDash);
                                        break;
                                    case NumberedBulletStyle.BulletArabicAlphaDash:
                                        paragraph.SetNumberingStyle(ResultCode2.ArabicAlphaDash);
                                        break;
                                    case NumberedBulletStyle.BulletArabicDBPeriod:
                                        paragraph.SetNumberingStyle(ResultCode2.ArabicDBPeriod);
                                        break;
                                    case NumberedBulletStyle.BulletArabicDBPlain:
                                        paragraph.SetNumberingStyle(ResultCode2.ArabicDBPlain);
                                        break;
                                    case NumberedBulletStyle.BulletArabicParenBoth:
                                        paragraph.SetNumberingStyle(ResultCode2.ArabicParenBoth);
                                        break;
                                    case NumberedBulletStyle.BulletArabicParenRight:
                                        paragraph.SetNumberingStyle(ResultCode2.ArabicParenRight);
                                        break;
                                    case NumberedBulletStyle.BulletArabicPeriod:
                                        paragraph.SetNumberingStyle(ResultCode2.ArabicPeriod);
                                        break;
                                    case NumberedBulletStyle.BulletArabicPlain:
                                        paragraph.SetNumberingStyle(ResultCode2.ArabicPlain);
                                        break;
                                    case NumberedBulletStyle.BulletCircleNumDBPlain:
                                        paragraph.SetNumberingStyle(ResultCode2.CircleNumDBPlain);
                                        break;
                                    case NumberedBulletStyle.BulletCircleNumWDBlackPlain:
                                        paragraph.SetNumberingStyle(ResultCode2.CircleNumWDBlackPlain);
                                        break;
                                    case NumberedBulletStyle.BulletCircleNumWDWhitePlain:
                                        paragraph.SetNumberingStyle(ResultCode2.CircleNumWDWhitePlain);
                                        break;
                                    case NumberedBulletStyle.BulletHebrewAlphaDash:
                                        paragraph.SetNumberingStyle(ResultCode2.HebrewAlphaDash);
                                        break;
                                    // The two Hindi alpha styles share one target value, as do the
                                    // two Hindi numeric styles and the two Kanji period styles
                                    // below; styles the switch does not list leave the numbering
                                    // style untouched.
                                    case NumberedBulletStyle.BulletHindiAlpha1Period:
                                    case NumberedBulletStyle.BulletHindiAlphaPeriod:
                                        paragraph.SetNumberingStyle(ResultCode2.HindiAlphaPeriod);
                                        break;
                                    case NumberedBulletStyle.BulletHindiNumPeriod:
                                    case NumberedBulletStyle.BulletHindiNumParenRight:
                                        paragraph.SetNumberingStyle(ResultCode2.HindiNumParenRight);
                                        break;
                                    case NumberedBulletStyle.BulletKanjiKoreanPeriod:
                                    case NumberedBulletStyle.BulletKanjiSimpChinDBPeriod:
                                        paragraph.SetNumberingStyle(ResultCode2.KanjiKoreanPeriod);
                                        break;
                                    case NumberedBulletStyle.BulletKanjiKoreanPlain:
                                        paragraph.SetNumberingStyle(ResultCode2.KanjiKoreanPlain);
                                        break;
                                    case NumberedBulletStyle.BulletRomanLCParenBoth:
                                        paragraph.SetNumberingStyle(ResultCode2.RomanLCParenBoth);
                                        break;
                                    case NumberedBulletStyle.BulletRomanLCParenRight:
                                        paragraph.SetNumberingStyle(ResultCode2.RomanLCParenRight);
                                        break;
                                    case NumberedBulletStyle.BulletRomanLCPeriod:
                                        paragraph.SetNumberingStyle(ResultCode2.RomanLCPeriod);
                                        break;
                                    case NumberedBulletStyle.BulletRomanUCParenBoth:
                                        paragraph.SetNumberingStyle(ResultCode2.RomanUCParenBoth);
                                        break;
                                    case NumberedBulletStyle.BulletRomanUCParenRight:
                                        paragraph.SetNumberingStyle(ResultCode2.RomanUCParenRight);
                                        break;
                                    case NumberedBulletStyle.BulletRomanUCPeriod:
                                        paragraph.SetNumberingStyle(ResultCode2.RomanUCPeriod);
                                        break;
                                    case NumberedBulletStyle.BulletSimpChinPeriod:
                                        paragraph.SetNumberingStyle(ResultCode2.SimpChinPeriod);
                                        break;
                                    case NumberedBulletStyle.BulletSimpChinPlain:
                                        paragraph.SetNumberingStyle(ResultCode2.SimpChinPlain);
                                        break;
                                    case NumberedBulletStyle.BulletThaiAlphaParenBoth:
                                        paragraph.SetNumberingStyle(ResultCode2.ThaiAlphaParenBoth);
                                        break;
                                    case NumberedBulletStyle.BulletThaiAlphaParenRight:
                                        paragraph.SetNumberingStyle(ResultCode2.ThaiAlphaParenRight);
                                        break;
                                    case NumberedBulletStyle.BulletThaiAlphaPeriod:
                                        paragraph.SetNumberingStyle(ResultCode2.ThaiAlphaPeriod);
                                        break;
                                    case NumberedBulletStyle.BulletThaiNumParenBoth:
                                        paragraph.SetNumberingStyle(ResultCode2.ThaiNumParenBoth);
                                        break;
                                    case NumberedBulletStyle.BulletThaiNumParenRight:
                                        paragraph.SetNumberingStyle(ResultCode2.ThaiNumParenRight);
                                        break;
                                    case NumberedBulletStyle.BulletThaiNumPeriod:
                                        paragraph.SetNumberingStyle(ResultCode2.ThaiNumPeriod);
                                        break;
                                    case NumberedBulletStyle.BulletTradChinPeriod:
                                        paragraph.SetNumberingStyle(ResultCode2.TradChinPeriod);
                                        break;
                                    case NumberedBulletStyle.BulletTradChinPlain:
                                        paragraph.SetNumberingStyle(ResultCode2.TradChinPlain);
                                        break;
                                }
                            }
                            // Checked for every bulleted paragraph, not only picture bullets, so
                            // any embedded image on the bullet picture is copied.
                            if (source.BulletPicture.EmbedImage != null)
                            {
                                // The image is copied into a new Bitmap and wrapped in a
                                // BulletImagePart that is registered with the resolver.
                                Bitmap picBitmap = new Bitmap(source.BulletPicture.EmbedImage.Image);
                                BulletImagePart image = new BulletImagePart(resolver, picBitmap);
                                resolver.GetBulletImages().Add(image);
                                // The bullet refers to its image by position in the resolver's
                                // list: with two images already present the new one is at index 2,
                                // cast to short.
                                paragraph.SetBulletPicture((short)(resolver.GetBulletImages().Count - 1));
                            }
                        }

                        // Two chained Replace calls whose search and replacement strings all come
                        // from Decode with stringKey; the result becomes the paragraph text before
                        // runs are built.
                        paragraph.SetText(source.Text.Replace(TextLineFormatCollection.Decode("", stringKey), TextLineFormatCollection.Decode("", stringKey)).Replace(TextLineFormatCollection.Decode("", stringKey), TextLineFormatCollection.Decode("", stringKey)));

                        //get paragraph level properties
                        if (table.Placeholder != null)
                        {
                            // Only tables with a placeholder read a named style: each case picks
                            // its key through Decode and reads the level style at the paragraph's
                            // level. If that key is missing from styles, the dictionary indexer
                            // throws KeyNotFoundException.
                            TextStyle pStyle = null;
                            switch (table.Placeholder.Type)
                            {
                                case PlaceholderType.Title:
                                    pStyle = styles[TextLineFormatCollection.Decode("", stringKey)];
                                    // The level must be non-negative and its LevelStyles entry
                                    // non-null; each tab size and spacing value is copied only
                                    // when it is not NaN, truncated to short.
                                    if (source.ParagraphProperties.Level >= 0
                                        && pStyle.LevelStyles[source.ParagraphProperties.Level] != null)
                                    {
                                        if (!float.IsNaN(pStyle.LevelStyles[source.ParagraphProperties.Level].DefaultTabSize))
                                            paragraph.SetDefaultTabSize((short)pStyle.LevelStyles[source.ParagraphProperties.Level].DefaultTabSize);
                                        if (!float.IsNaN(pStyle.LevelStyles[source.ParagraphProperties.Level].SpaceAfter))
                                            paragraph.SetSpaceAfter((short)pStyle.LevelStyles[source.ParagraphProperties.Level].SpaceAfter);
                                        if (!float.IsNaN(pStyle.LevelStyles[source.ParagraphProperties.Level].SpaceBefore))
                                            paragraph.SetSpaceBefore((short)pStyle.LevelStyles[source.ParagraphProperties.Level].SpaceBefore);
                                    }
                                    break;
                                // Same steps as the Title case, using this case's style key.
                                case PlaceholderType.Body:
                                    pStyle = styles[TextLineFormatCollection.Decode("", stringKey)];
                                    if (source.ParagraphProperties.Level >= 0
                                        && pStyle.LevelStyles[source.ParagraphProperties.Level] != null)
                                    {
                                        if (!float.IsNaN(pStyle.LevelStyles[source.ParagraphProperties.Level].DefaultTabSize))
                                            paragraph.SetDefaultTabSize((short)pStyle.LevelStyles[source.ParagraphProperties.Level].DefaultTabSize);
                                        if (!float.IsNaN(pStyle.LevelStyles[source.ParagraphProperties.Level].SpaceAfter))
                                            paragraph.SetSpaceAfter((short)pStyle.LevelStyles[source.ParagraphProperties.Level].SpaceAfter);
                                        if (!float.IsNaN(pStyle.LevelStyles[source.ParagraphProperties.Level].SpaceBefore))
                                            paragraph.SetSpaceBefore((short)pStyle.LevelStyles[source.ParagraphProperties.Level].SpaceBefore);
                                    }
                                    break;
                                // Any other placeholder type follows the same steps with its own
                                // Decode key.
                                default:
                                    pStyle = styles[TextLineFormatCollection.Decode("", stringKey)];
                                    if (source.ParagraphProperties.Level >= 0
                                        && pStyle.LevelStyles[source.ParagraphProperties.Level] != null)
                                    {
                                        if (!float.IsNaN(pStyle.LevelStyles[source.ParagraphProperties.Level].DefaultTabSize))
                                            paragraph.SetDefaultTabSize((short)pStyle.LevelStyles[source.ParagraphProperties.Level].DefaultTabSize);
                                        if (!float.IsNaN(pStyle.LevelStyles[source.ParagraphProperties.Level].SpaceAfter))
                                            paragraph.SetSpaceAfter((short)pStyle.LevelStyles[source.ParagraphProperties.Level].SpaceAfter);
                                        if (!float.IsNaN(pStyle.LevelStyles[source.ParagraphProperties.Level].SpaceBefore))
                                            paragraph.SetSpaceBefore((short)pStyle.LevelStyles[source.ParagraphProperties.Level].SpaceBefore);
                                    }
                                    break;
                            }
                        }

                        // The paragraph's own tab size and spacing are applied after the
                        // placeholder style, so any value that is set overrides the style's value.
                        if (!float.IsNaN(source.DefaultTabSize))
                            paragraph.SetDefaultTabSize((short)source.DefaultTabSize);
                        if (!float.IsNaN(source.SpaceAfter))
                            paragraph.SetSpaceAfter((short)source.SpaceAfter);
                        if (!float.IsNaN(source.SpaceBefore))
                            paragraph.SetSpaceBefore((short)source.SpaceBefore);

                        //get Ranges in paragraph
                        if (source.TextRanges.Count > 0)
                        {
                            // Existing runs are cleared only when the source has ranges; otherwise
                            // the paragraph keeps whatever runs it already held.
                            paragraph.GetRuns().Clear();
                            for (int rangeIndex = 0; rangeIndex < source.TextRanges.Count; rangeIndex++)
                            {
                                var range = source.TextRanges[rangeIndex];
                                // Each source range becomes one new run, appended to the paragraph
                                // at the end of this loop.
                                LineFormat4 run = new LineFormat4();

                                // The theme's major Latin font is the first font choice.
                                // ContainsValue decides whether it is already mapped; if so, the
                                // index comes from the first entry with the same FontName, and if
                                // not, RegisterRunFont adds it and sets the run's index.
                                TextFont majorFont = slide.Theme.FontScheme.MajorFont.LatinFont;
                                if (!fonts.ContainsValue(majorFont))
                                {
                                    this.RegisterRunFont(majorFont, run, fonts, resolver);
                                }
                                else
                                {
                                    foreach (KeyValuePair<int, TextFont> item in fonts)
                                    {
                                        if (item.Value.FontName == majorFont.FontName)
                                        {
                                            run.SetFontIndex(item.Key);
                                            break;
                                        }
                                    }
                                }
                                // Default height applied before any style; every later non-NaN
                                // height overrides it.
                                run.SetFontHeight((short)18);

                                if (table.Placeholder != null)
                                {
                                    TextStyle rStyle = null;
                                    // The style is chosen by the same three Decode keys as in the
                                    // paragraph-level pass above.
                                    switch (table.Placeholder.Type)
                                    {
                                        case PlaceholderType.Title:
                                            rStyle = styles[TextLineFormatCollection.Decode("", stringKey)];
                                            break;
                                        case PlaceholderType.Body:
                                            rStyle = styles[TextLineFormatCollection.Decode("", stringKey)];
                                            break;
                                        default:
                                            rStyle = styles[TextLineFormatCollection.Decode("", stringKey)];
                                            break;
                                    }
                                    // Same level guard as for paragraph spacing; without a usable
                                    // level entry the run keeps the theme font and the default
                                    // height.
                                    if (source.ParagraphProperties.Level >= 0
                                        && rStyle.LevelStyles[source.ParagraphProperties.Level] != null)
                                    {
                                        var levelProperties = rStyle.LevelStyles[source.ParagraphProperties.Level].DefaultTextRangeProperties;
                                        // The level colour is copied unconditionally, before the
                                        // range's own solid fill can replace it.
                                        run.SetColor(levelProperties.Fill.SolidColor.Color);
                                        if (!float.IsNaN(levelProperties.FontHeight))
                                            run.SetFontHeight((short)levelProperties.FontHeight);
                                        // TriState.Null leaves bold unchanged, while True and
                                        // False switch it on or off; italic and underline follow
                                        // the same rule.
                                        if (levelProperties.IsBold != TriState.Null)
                                            run.SetBold(levelProperties.IsBold == TriState.True);
                                        if (levelProperties.IsItalic != TriState.Null)
                                            run.SetItalic(levelProperties.IsItalic == TriState.True);
                                        if (levelProperties.IsInheritUnderlineLine != TriState.Null)
                                            run.SetUnderline(levelProperties.IsInheritUnderlineLine == TriState.True);
                                        // A style font that is already mapped is found by
                                        // FontName; an unmapped one is registered and becomes the
                                        // run's font.
                                        if (levelProperties.LatinFont != null)
                                        {
                                            TextFont styleFont = levelProperties.LatinFont;
                                            if (!fonts.ContainsValue(styleFont))
                                            {
                                                this.RegisterRunFont(styleFont, run, fonts, resolver);
                                            }
                                            else
                                            {
                                                foreach (KeyValuePair<int, TextFont> item in fonts)
                                                {
                                                    if (item.Value.FontName == styleFont.FontName)
                                                    {
                                                        run.SetFontIndex(item.Key);
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // Both the internal text and the visible text pass through the
                                // same pair of Decode-based Replace calls used for the paragraph
                                // text.
                                run.SetInternalText(range.TextInternal.Replace(TextLineFormatCollection.Decode("", stringKey), TextLineFormatCollection.Decode("", stringKey)).Replace(TextLineFormatCollection.Decode("", stringKey), TextLineFormatCollection.Decode("", stringKey)));
                                run.SetText(range.Text.Replace(TextLineFormatCollection.Decode("", stringKey), TextLineFormatCollection.Decode("", stringKey)).Replace(TextLineFormatCollection.Decode("", stringKey), TextLineFormatCollection.Decode("", stringKey)));
                                // A solid range fill overrides any colour taken from the
                                // placeholder style.
                                if (range.Fill.FillType == FillFormatType.Solid)
                                {
                                    run.SetColor(range.Fill.SolidColor.Color);
                                }

                                // The cell's own text style is read at LevelStyles[1] for every
                                // run, whatever the paragraph level; a set height there overrides
                                // the placeholder height.
                                TextStyle cellStyle = cell.TextFrame.TextStyle;
                                if (cellStyle != null && cellStyle.LevelStyles[1] != null)
                                {
                                    if (!float.IsNaN(cellStyle.LevelStyles[1].DefaultTextRangeProperties.FontHeight))
                                        run.SetFontHeight((short)cellStyle.LevelStyles[1].DefaultTextRangeProperties.FontHeight);
                                    if (cellStyle.LevelStyles[1].DefaultTextRangeProperties.LatinFont != null)
                                    {
                                        TextFont cellFont = cellStyle.LevelStyles[1].DefaultTextRangeProperties.LatinFont;
                                        // An unmapped cell font is registered only when its name
                                        // does not contain the Decode result; a name that does
                                        // contain it leaves the run's current font index.
                                        if (!fonts.ContainsValue(cellFont))
                                        {
                                            if (!cellFont.FontName.Contains(TextLineFormatCollection.Decode("", stringKey)))
                                            {
                                                this.RegisterRunFont(cellFont, run, fonts, resolver);
                                            }
                                        }
                                        else
                                        {
                                            foreach (KeyValuePair<int, TextFont> item in fonts)
                                            {
                                                if (item.Value.FontName == cellFont.FontName)
                                                {
                                                    run.SetFontIndex(item.Key);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                                // The range's own height, bold, italic and underline are applied
                                // after the style layers, so each value that is set wins.
                                if (!float.IsNaN(range.FontHeight))
                                    run.SetFontHeight((short)range.FontHeight);
                                if (range.IsBold != TriState.Null)
                                    run.SetBold(range.IsBold == TriState.True);
                                if (range.IsItalic != TriState.Null)
                                    run.SetItalic(range.IsItalic == TriState.True);
                                if (range.IsInheritUnderlineLine != TriState.Null)
                                    run.SetUnderline(range.IsInheritUnderlineLine == TriState.True);
                                if (range.LatinFont != null)
                                {
                                    TextFont latinFont = range.LatinFont;
                                    // The index lookup here matches entries by reference, not by
                                    // FontName as the earlier lookups do.
                                    if (!fonts.ContainsValue(latinFont))
                                    {
                                        this.RegisterRunFont(latinFont, run, fonts, resolver);
                                    }
                                    else
                                    {
                                        foreach (KeyValuePair<int, TextFont> item in fonts)
                                        {
                                            if (object.ReferenceEquals(item.Value, range.LatinFont))
                                            {
                                                run.SetFontIndex(item.Key);
                                                break;
                                            }
                                        }
                                    }
                                }
                                // The paragraph's default character font is checked last, so when
                                // it is set its index replaces the one from the range's own Latin
                                // font.
                                if (range.Paragraph.DefaultCharacterProperties.LatinFont != null)
                                {
                                    TextFont defaultFont = range.Paragraph.DefaultCharacterProperties.LatinFont;
                                    if (!fonts.ContainsValue(defaultFont))
                                    {
                                        this.RegisterRunFont(defaultFont, run, fonts, resolver);
                                    }
                                    else
                                    {
                                        foreach (KeyValuePair<int, TextFont> item in fonts)
                                        {
                                            if (object.ReferenceEquals(item.Value, range.Paragraph.DefaultCharacterProperties.LatinFont))
                                            {
                                                run.SetFontIndex(item.Key);
                                                break;
                                            }
                                        }
                                    }
                                }
                                // The finished run is appended after all layers have been applied,
                                // keeping the source range order.
                                paragraph.GetRuns().Add(run);
                            }
                        }
                        // Hanging punctuation is copied only when the source sets it; Null leaves
                        // the paragraph's value as is.
                        if (source.HangingPunctuation != TriState.Null)
                        {
                            paragraph.SetHangingPunctuation(source.HangingPunctuation == TriState.True);
                        }

                        // Center, Left, Right and Justify map directly; any other alignment is
                        // stored as Unknown.
                        switch (source.Alignment)
                        {
                            case TextAlignmentType.Center:
                                paragraph.SetAlignment(AlignmentCode.Center);
                                break;
                            case TextAlignmentType.Left:
                                paragraph.SetAlignment(AlignmentCode.Left);
                                break;
                            case TextAlignmentType.Right:
                                paragraph.SetAlignment(AlignmentCode.Right);
                                break;
                            case TextAlignmentType.Justify:
                                paragraph.SetAlignment(AlignmentCode.Justify);
                                break;
                            default:
                                paragraph.SetAlignment(AlignmentCode.Unknown);
                                break;
                        }

                        // Only newly created paragraphs are appended; the reused first one is
                        // already in the list.
                        if (index > 0)
                            paragraphs.Add(paragraph);
                    }
                }
            }
        }

        // Reorders span keys by group: for each group name in spanGroups, every key whose first
        // '|' part equals that group is appended in spanKeys order.
        ArrayList spannedCells = new ArrayList();
        if (spanKeys.Count > 0)
        {
            foreach (string group in spanGroups.Keys)
            {
                for (int k = 0; k < spanKeys.Count; k++)
                {
                    // keyParts[0] is the text before the first '|', or the whole key when it
                    // contains none.
                    string[] keyParts = spanKeys[k].ToString().Split('|');
                    if (keyParts[0] == group)
                    {
                        spannedCells.Add(spanKeys[k].ToString());
                    }
                }
            }
        }

        if (spannedCells.Count > 0)
        {
            // The first collected key starts the first merge run; in its split parts, index 1 is
            // read as the row and index 2 as the column.
            string[] first = spannedCells[0].ToString().Split('|');
            BorderSet merged = grid.GetCell(Convert.ToInt32(first[2]), Convert.ToInt32(first[1]));
            string firstText = table.TableCell(Convert.ToInt32(first[2]), Convert.ToInt32(first[1])).TextFrame.Text;
            // These offsets count combines made along each axis and shift later cell lookups once
            // the grid has shrunk.
            int columnOffset = 0;
            int rowOffset = 0;
            // Snapshot of the grid size before any Combine; comparing the current counts with it
            // tells whether combining has reduced them.
            int intColumn = grid.GetColumnCount();
            int intRow = grid.GetRowCount();
            int rowsMerged = 0;
            int columnsMerged = 0;
            // Starts at 1 because entry 0 is already the anchor held in merged.
            for (int i = 1; i < spannedCells.Count; i++)
            {
                string[] parts = spannedCells[i].ToString().Split('|');
                int partRow = Convert.ToInt32(parts[1]);
                int partColumn = Convert.ToInt32(parts[2]);
                // The text of each candidate cell is compared with the anchor's text as one of the
                // conditions for joining the run.
                string text = table.TableCell(partColumn, partRow).TextFrame.Text;

                //vertical
                if (parts[0].Contains("|" + "TableCellitem"))
                {
                    // The span count is whatever remains of the group part after removing the
                    // "|TableCellitem" prefix, converted with Convert.ToInt32.
                    int span = Convert.ToInt32(parts[0].Replace("|" + "TableCellitem", ""));
                    // A cell extends the current vertical run only when it shares the run's group
                    // and column, has the same text as the anchor, and fewer than span cells have
                    // been merged; otherwise it starts a new run.
                    if (parts[0] == first[0] && parts[2] == first[2] && firstText == text && rowsMerged < span)
                    {
                        // Once the row count is below the snapshot, the row index is reduced by
                        // rowOffset to address the cell's current position.
                        BorderSet next = grid.GetRowCount() < intRow
                            ? grid.GetCell(partColumn, partRow - rowOffset)
                            : grid.GetCell(partColumn, partRow);
                        if (merged != null)
                        {
                            // Combine returns the merged cell, which becomes the anchor for the
                            // next combine in this run.
                            merged = grid.Combine(merged, next);
                            rowOffset++;
                            rowsMerged++;
                        }
                    }
                    else
                    {
                        first = spannedCells[i].ToString().Split('|');
                        merged = grid.GetRowCount() < intRow
                            ? grid.GetCell(partColumn, partRow - rowOffset)
                            : grid.GetCell(partColumn, partRow);
                        // A restarted run counts its anchor as one merged cell, while the very
                        // first run starts counting at zero.
                        rowsMerged = 1;
                        firstText = table.TableCell(Convert.ToInt32(first[2]), Convert.ToInt32(first[1])).TextFrame.Text;
                    }
                }

                //horizontal
                if (parts[0].Contains("|" + "TableCellitem"))
                {
                    int span = Convert.ToInt32(parts[0].Replace("|" + "TableCellitem", ""));
                    // Horizontal counterpart: the candidate must share the run's group and row,
                    // match the anchor text, and stay below the span count.
                    if (parts[0] == first[0] && parts[1] == first[1] && firstText == text && columnsMerged < span)
                    {
                        // Once the column count is below the snapshot, the column index is reduced
                        // by columnOffset before the lookup.
                        BorderSet next = grid.GetColumnCount() < intColumn
                            ? grid.GetCell(partColumn - columnOffset, partRow)
                            : grid.GetCell(partColumn, partRow);
                        if (merged != null)
                        {
                            merged = grid.Combine(merged, next);
                            columnOffset++;
                            columnsMerged++;
                        }
                    }
                    else
                    {
                        first = spannedCells[i].ToString().Split('|');
                        // A new horizontal run is anchored at this cell, using the same
                        // shrink-aware column lookup.
                        merged = grid.GetColumnCount() < intColumn
                            ? grid.GetCell(partColumn - columnOffset, partRow)
                            : grid.GetCell(partColumn, partRow);
                        columnsMerged = 1;
                        firstText = table.TableCell(Convert.ToInt32(first[2]), Convert.ToInt32(first[1])).TextFrame.Text;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds a font to the shared map under key fonts.Count, so with keys 0 to 2 present the new
    /// font gets key and index 3, and points the run at that index. The map key, the builder's
    /// index and the font-table entry share one number, so keys stay contiguous only while every
    /// addition goes through this method.
    /// </summary>
    private void RegisterRunFont(TextFont font, LineFormat4 run, Dictionary<int, TextFont> fonts, EntryResolver resolver)
    {
        FontBuilder builder = new FontBuilder();
        builder.SetFontName(font.FontName);
        builder.SetCharSet(font.CharSet);
        // Pitch and family are both set from the same PitchFamily value.
        builder.SetPitch(font.PitchFamily);
        builder.SetFamily(font.PitchFamily);
        fonts.Add(fonts.Count, font);
        builder.SetFontIndex((short)(fonts.Count - 1));
        run.SetFontIndex(fonts.Count - 1);
        //add to font collection
        resolver.GetOwner().GetDocument().GetContent().GetFontTable().GetEntries().Add(builder);
        // A FontReference wrapping the same builder is kept on the resolver alongside the
        // font-table entry.
        resolver.GetFontReferences().Add(new FontReference(builder));
    }
}
