/*
 * Opens one markup element while styled text is turned into slide content. It pushes the current
 * ParseState and the tag's name and attributes onto parallel stacks, then starts a new ParseState.
 * Onto that state it layers style values from stylesheet entries, class and id selectors, the
 * tables resolved from the stack, and raw attributes. Tag names are looked up once in the shared
 * table LookupTables.bdic; the chosen case either marks text formatting, sets bullets on the last
 * paragraph, or appends a rule, image, audio or video shape below the last shape. Each step can
 * overwrite values set by earlier steps, so the order of the steps decides which source wins for
 * any one property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal partial class HtmlTextParser : ElementHandler
{
    /// <summary>
    /// Called once per opening tag. Any exception from a color, length or cast step below leaves
    /// the three stacks already pushed and state already replaced, because those pushes happen
    /// first.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(int level, string tagName, IDictionary attributes, Dictionary<string, object> styleSheet, ArrayList classList)
    {
        // The same key goes into every TextLineFormatCollection.b lookup in this method.
        int key = 12;

        // The outer state is saved before it is replaced, so the enclosing element's settings can
        // be restored from pendingItems later. This method pushes exactly one entry onto each of
        // pendingItems, savedParameters and savedNulls, which keeps the three lists the same
        // length.
        pendingItems.Add(state);
        // The tag name and raw attributes are stacked here because buffer.ResolveTables reads the
        // whole savedParameters list further down; pushing later would leave this element out of
        // rc.
        savedParameters.Add(new SectionParser.LookupEntry(tagName, attributes));
        savedNulls.Add(null);
        // For a nested element (level above zero) the enclosing state is handed to the ParseState
        // constructor. At level zero a fresh ParseState is built with no link to the saved state.
        state = level > 0 ? new ParseState(state) : new ParseState();

        // First and weakest style layer. Every stylesheet entry whose key contains the tested
        // marker is applied, in the dictionary's enumeration order, so a later matching entry
        // overwrites an earlier one for the same property.
        foreach (KeyValuePair<string, object> entry in styleSheet)
        {
            if (!entry.Key.Contains(TextLineFormatCollection.b("", key)))
                continue;
            // Stylesheet values are used as Hashtables. A missing property name reads as null from
            // the Hashtable indexer, which is what each null check below relies on.
            Hashtable entryStyle = styleSheet[entry.Key] as Hashtable;
            // A color value switches the run fill to solid with that color. Text that
            // ColorTranslator.FromHtml cannot parse throws, and nothing in this method catches it.
            if (entryStyle[TextLineFormatCollection.b("", key)] != null)
            {
                state.agzv.Fill.SolidColor.Color = ColorTranslator.FromHtml(entryStyle[TextLineFormatCollection.b("", key)].ToString());
                state.agzv.Fill.FillType = FillFormatType.Solid;
            }
            // When the font value contains the tested marker, only the text before the first comma
            // becomes the Latin font. For example, "FaceA,FaceB" gives "FaceA"; without the marker
            // the whole string is used as the name.
            if (entryStyle[TextLineFormatCollection.b("", key)] != null)
            {
                if (entryStyle[TextLineFormatCollection.b("", key)].ToString().Contains(TextLineFormatCollection.b("", key)))
                    state.agzv.LatinFont = new TextFont(entryStyle[TextLineFormatCollection.b("", key)].ToString().Split(',')[0]);
                else
                    state.agzv.LatinFont = new TextFont(entryStyle[TextLineFormatCollection.b("", key)].ToString());
            }
            // Two lookups both write state.ahag. When both are present, the second one is kept.
            if (entryStyle[TextLineFormatCollection.b("", key)] != null)
                state.ahag = entryStyle[TextLineFormatCollection.b("", key)].ToString();
            if (entryStyle[TextLineFormatCollection.b("", key)] != null)
                state.ahag = entryStyle[TextLineFormatCollection.b("", key)].ToString();
            // A second font lookup repeats the comma rule. Because it runs after the first, its
            // value wins when both keys are present.
            if (entryStyle[TextLineFormatCollection.b("", key)] != null)
            {
                if (entryStyle[TextLineFormatCollection.b("", key)].ToString().Contains(TextLineFormatCollection.b("", key)))
                    state.agzv.LatinFont = new TextFont(entryStyle[TextLineFormatCollection.b("", key)].ToString().Split(',')[0]);
                else
                    state.agzv.LatinFont = new TextFont(entryStyle[TextLineFormatCollection.b("", key)].ToString());
            }
            // The size text goes through ValueParser.ReadRequiredLength, and the resulting number
            // becomes FontHeight directly.
            if (entryStyle[TextLineFormatCollection.b("", key)] != null)
                state.agzv.FontHeight = new ValueParser(entryStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
        }

        // Class and id styles apply only when a class list was supplied. With a null classList,
        // neither layer runs, even if the element carries an id attribute.
        if (classList != null)
        {
            // Classes are applied in list order, so a property set by a later class overrides the
            // same property from an earlier class and from the stylesheet pass above.
            for (int i = 0; i < classList.Count; i++)
            {
                string className = (string)classList[i];
                // A class name with no stylesheet entry, or with a null entry, is skipped rather
                // than failing.
                if (!styleSheet.ContainsKey(className) || styleSheet[className] == null)
                    continue;
                Hashtable classStyle = styleSheet[className] as Hashtable;
                // Same property set as the stylesheet pass: fill color, font with the comma rule,
                // ahag, and FontHeight. Here the values are read from the class's own table.
                if (classStyle[TextLineFormatCollection.b("", key)] != null)
                {
                    state.agzv.Fill.SolidColor.Color = ColorTranslator.FromHtml(classStyle[TextLineFormatCollection.b("", key)].ToString());
                    state.agzv.Fill.FillType = FillFormatType.Solid;
                }
                if (classStyle[TextLineFormatCollection.b("", key)] != null)
                {
                    if (classStyle[TextLineFormatCollection.b("", key)].ToString().Contains(TextLineFormatCollection.b("", key)))
                        state.agzv.LatinFont = new TextFont(classStyle[TextLineFormatCollection.b("", key)].ToString().Split(',')[0]);
                    else
                        state.agzv.LatinFont = new TextFont(classStyle[TextLineFormatCollection.b("", key)].ToString());
                }
                // As in the first pass, the second of the two ahag lookups wins when both exist.
                if (classStyle[TextLineFormatCollection.b("", key)] != null)
                    state.ahag = classStyle[TextLineFormatCollection.b("", key)].ToString();
                if (classStyle[TextLineFormatCollection.b("", key)] != null)
                    state.ahag = classStyle[TextLineFormatCollection.b("", key)].ToString();
                // The second font key overrides the first when both are set for this class.
                if (classStyle[TextLineFormatCollection.b("", key)] != null)
                {
                    if (classStyle[TextLineFormatCollection.b("", key)].ToString().Contains(TextLineFormatCollection.b("", key)))
                        state.agzv.LatinFont = new TextFont(classStyle[TextLineFormatCollection.b("", key)].ToString().Split(',')[0]);
                    else
                        state.agzv.LatinFont = new TextFont(classStyle[TextLineFormatCollection.b("", key)].ToString());
                }
                if (classStyle[TextLineFormatCollection.b("", key)] != null)
                    state.agzv.FontHeight = new ValueParser(classStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
            }

            // The id text is read from the element's attributes, and blank or whitespace-only text
            // adds no id styles.
            string idText = (string)attributes[TextLineFormatCollection.b("", key)];
            if (idText != null && idText.Trim() != "")
            {
                string[] ids = null;
                // The text is split on spaces only when it contains the tested marker. Otherwise
                // ids stays null and the loop below never runs, so no id styles apply.
                if (idText.Contains(TextLineFormatCollection.b("", key)))
                    ids = idText.Split(' ');
                if (ids != null)
                {
                    // Each id is checked against every stylesheet key. Ids later in the list
                    // override earlier ones, and this layer overrides class styles.
                    for (int idIndex = 0; idIndex < ids.Length; idIndex++)
                    {
                        foreach (KeyValuePair<string, object> entry in styleSheet)
                        {
                            // Matching is by substring, so any key that contains the marker
                            // followed by this id applies. That includes keys where the id text is
                            // only part of a longer selector.
                            if (!entry.Key.Contains(string.Concat(TextLineFormatCollection.b("", key), ids[idIndex])))
                                continue;
                            // As with classes, a matched entry is read as a Hashtable of property
                            // name to value.
                            Hashtable idStyle = styleSheet[entry.Key] as Hashtable;
                            // The id layer reads the same properties again: solid fill color, font
                            // with the comma split, ahag, and FontHeight.
                            if (idStyle[TextLineFormatCollection.b("", key)] != null)
                            {
                                state.agzv.Fill.SolidColor.Color = ColorTranslator.FromHtml(idStyle[TextLineFormatCollection.b("", key)].ToString());
                                state.agzv.Fill.FillType = FillFormatType.Solid;
                            }
                            if (idStyle[TextLineFormatCollection.b("", key)] != null)
                            {
                                if (idStyle[TextLineFormatCollection.b("", key)].ToString().Contains(TextLineFormatCollection.b("", key)))
                                    state.agzv.LatinFont = new TextFont(idStyle[TextLineFormatCollection.b("", key)].ToString().Split(',')[0]);
                                else
                                    state.agzv.LatinFont = new TextFont(idStyle[TextLineFormatCollection.b("", key)].ToString());
                            }
                            // Of the two ahag lookups, the later one wins when both are present.
                            if (idStyle[TextLineFormatCollection.b("", key)] != null)
                                state.ahag = idStyle[TextLineFormatCollection.b("", key)].ToString();
                            if (idStyle[TextLineFormatCollection.b("", key)] != null)
                                state.ahag = idStyle[TextLineFormatCollection.b("", key)].ToString();
                            if (idStyle[TextLineFormatCollection.b("", key)] != null)
                            {
                                if (idStyle[TextLineFormatCollection.b("", key)].ToString().Contains(TextLineFormatCollection.b("", key)))
                                    state.agzv.LatinFont = new TextFont(idStyle[TextLineFormatCollection.b("", key)].ToString().Split(',')[0]);
                                else
                                    state.agzv.LatinFont = new TextFont(idStyle[TextLineFormatCollection.b("", key)].ToString());
                            }
                            // Font size from an id selector replaces any size set by class or
                            // stylesheet passes.
                            if (idStyle[TextLineFormatCollection.b("", key)] != null)
                                state.agzv.FontHeight = new ValueParser(idStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                        }
                    }
                }
            }
        }

        // rc is resolved from the full stacks of tag parameters, including this element pushed
        // above. The lookups that follow read rc first and fall back to this element's raw
        // attributes.
        SectionParser.LookupResult rc = buffer.ResolveTables(savedParameters, savedNulls);
        // inheritedProperties collects values that must survive the merge into state.agzv near the
        // end of the method. The color below is written here as well as onto state for that
        // reason.
        DefaultTextRangeProperties inheritedProperties = new DefaultTextRangeProperties();

        // The font name takes the first non-empty result from four sources, in order: two rc keys,
        // then two attribute keys. An empty string means "not found" and moves on to the next
        // source.
        string fontName = __n5feceb66ffc86f38d952786c(rc, TextLineFormatCollection.b("", key));
        if (fontName == "")
            fontName = __n5feceb66ffc86f38d952786c(rc, TextLineFormatCollection.b("", key));
        if (fontName == "")
            fontName = __n5feceb66ffc86f38d952786c(attributes, TextLineFormatCollection.b("", key));
        if (fontName == "")
            fontName = __n5feceb66ffc86f38d952786c(attributes, TextLineFormatCollection.b("", key));
        // The same comma rule applies: with the marker present, only the first comma-separated
        // name is used.
        if (fontName != "")
        {
            if (fontName.Contains(TextLineFormatCollection.b("", key)))
                state.agzv.LatinFont = new TextFont(fontName.Split(',')[0]);
            else
                state.agzv.LatinFont = new TextFont(fontName);
        }

        // The font size falls back from rc to attributes. The result replaces any size set by the
        // selector layers above.
        string fontSizeText = __n5feceb66ffc86f38d952786c(rc, TextLineFormatCollection.b("", key));
        if (fontSizeText == "")
            fontSizeText = __n5feceb66ffc86f38d952786c(attributes, TextLineFormatCollection.b("", key));
        if (fontSizeText != "")
            state.agzv.FontHeight = new ValueParser(fontSizeText).ReadRequiredLength();

        // The color comes from rc first, then from attributes.
        string colorText = __n5feceb66ffc86f38d952786c(rc, TextLineFormatCollection.b("", key));
        if (colorText == "")
            colorText = __n5feceb66ffc86f38d952786c(attributes, TextLineFormatCollection.b("", key));
        if (colorText != "")
        {
            // Only the color is set here, not the fill type. The fill type stays whatever earlier
            // layers or the ParseState constructor left it.
            state.agzv.Fill.SolidColor.Color = ColorTranslator.FromHtml(colorText);
            // Written into inheritedProperties too, so the merge through ciq at the end carries
            // this color rather than dropping it.
            inheritedProperties.Fill.SolidColor.Color = ColorTranslator.FromHtml(colorText);
        }

        // An indent found here sets ahaf. The indent lookup near the end of the method can
        // overwrite it again.
        string indentText = __n5feceb66ffc86f38d952786c(rc, TextLineFormatCollection.b("", key));
        if (indentText == "")
            indentText = __n5feceb66ffc86f38d952786c(attributes, TextLineFormatCollection.b("", key));
        if (indentText != "")
            state.ahaf = new ValueParser(indentText).ReadRequiredLength();

        // styleName is only read by the paragraph-tag cases below, where a non-empty value is
        // copied into state.ahag.
        string styleName = __n5feceb66ffc86f38d952786c(rc, TextLineFormatCollection.b("", key));
        if (styleName == "")
            styleName = __n5feceb66ffc86f38d952786c(rc, TextLineFormatCollection.b("", key));
        if (styleName == "")
            styleName = __n5feceb66ffc86f38d952786c(attributes, TextLineFormatCollection.b("", key));
        if (styleName == "")
            styleName = __n5feceb66ffc86f38d952786c(attributes, TextLineFormatCollection.b("", key));

        // backgroundColor keeps the last slide background color applied here. The rule-drawing
        // case uses it to color the rule, so this block must run before the tag switch.
        string backgroundColor = "";
        // Applies only when the stylesheet holds the tested entry with a non-null value.
        if (styleSheet.ContainsKey(TextLineFormatCollection.b("", key)) && styleSheet[TextLineFormatCollection.b("", key)] != null)
        {
            Hashtable bodyStyle = styleSheet[TextLineFormatCollection.b("", key)] as Hashtable;
            // A color found here turns the owning slide's background into a custom solid fill. The
            // collection must sit in a GroupShape whose Parent is a SlideContext; otherwise the
            // casts give null and the property access throws.
            if (bodyStyle[TextLineFormatCollection.b("", key)] != null)
            {
                GroupShape bodyGroup = shapes.Parent as GroupShape;
                SlideContext bodySlide = (object)bodyGroup.Parent as SlideContext;
                bodySlide.SlideBackground.Type = BackgroundType.Custom;
                bodySlide.SlideBackground.Fill.SolidColor.Color = ColorTranslator.FromHtml(bodyStyle[TextLineFormatCollection.b("", key)].ToString());
                bodySlide.SlideBackground.Fill.FillType = FillFormatType.Solid;
                backgroundColor = bodyStyle[TextLineFormatCollection.b("", key)].ToString();
            }
            // A second key repeats the background step. When both keys exist, this one wins for
            // the slide and for backgroundColor.
            if (bodyStyle[TextLineFormatCollection.b("", key)] != null)
            {
                GroupShape bodyGroup = shapes.Parent as GroupShape;
                SlideContext bodySlide = (object)bodyGroup.Parent as SlideContext;
                bodySlide.SlideBackground.Type = BackgroundType.Custom;
                bodySlide.SlideBackground.Fill.SolidColor.Color = ColorTranslator.FromHtml(bodyStyle[TextLineFormatCollection.b("", key)].ToString());
                bodySlide.SlideBackground.Fill.FillType = FillFormatType.Solid;
                backgroundColor = bodyStyle[TextLineFormatCollection.b("", key)].ToString();
            }
        }

        string tagKey = tagName;
        int tagIndex;
        // A null tag name skips the whole switch. The common steps after it still run.
        if (tagKey != null)
        {
            // The tag table is shared through LookupTables.bdic and built on the first call only.
            // Later calls reuse it.
            if (LookupTables.bdic == null)
            {
                // Twenty-five keys map to indexes 0 through 24, matching the switch cases.
                // Dictionary.Add throws on a repeated key, so every key must be distinct.
                Dictionary<string, int> tagTable = new Dictionary<string, int>(25);
                tagTable.Add(TextLineFormatCollection.b("", key), 0);
                tagTable.Add(TextLineFormatCollection.b("", key), 1);
                tagTable.Add(TextLineFormatCollection.b("", key), 2);
                tagTable.Add(TextLineFormatCollection.b("", key), 3);
                tagTable.Add(TextLineFormatCollection.b("", key), 4);
                tagTable.Add(TextLineFormatCollection.b("", key), 5);
                tagTable.Add(TextLineFormatCollection.b("", key), 6);
                tagTable.Add(TextLineFormatCollection.b("", key), 7);
                tagTable.Add(TextLineFormatCollection.b("", key), 8);
                tagTable.Add(TextLineFormatCollection.b("", key), 9);
                tagTable.Add(TextLineFormatCollection.b("", key), 10);
                tagTable.Add(TextLineFormatCollection.b("", key), 11);
                tagTable.Add(TextLineFormatCollection.b("", key), 12);
                tagTable.Add(TextLineFormatCollection.b("", key), 13);
                tagTable.Add(TextLineFormatCollection.b("", key), 14);
                tagTable.Add(TextLineFormatCollection.b("", key), 15);
                tagTable.Add(TextLineFormatCollection.b("", key), 16);
                tagTable.Add(TextLineFormatCollection.b("", key), 17);
                tagTable.Add(TextLineFormatCollection.b("", key), 18);
                tagTable.Add(TextLineFormatCollection.b("", key), 19);
                tagTable.Add(TextLineFormatCollection.b("", key), 20);
                tagTable.Add(TextLineFormatCollection.b("", key), 21);
                tagTable.Add(TextLineFormatCollection.b("", key), 22);
                tagTable.Add(TextLineFormatCollection.b("", key), 23);
                tagTable.Add(TextLineFormatCollection.b("", key), 24);
                LookupTables.bdic = tagTable;
            }
            // A tag missing from the table matches no case and only gets the generic margin,
            // spacing and alignment handling below.
            if (LookupTables.bdic.TryGetValue(tagKey, out tagIndex))
            {
                switch (tagIndex)
                {
                    // Two tag names share the italic setting, and two more share bold. Each sets
                    // TriState.True without clearing other flags.
                    case 0:
                    case 1:
                        state.agzv.IsItalic = TriState.True;
                        break;
                    case 2:
                    case 3:
                        state.agzv.IsBold = TriState.True;
                        break;
                    // Underline is always single for this tag.
                    case 4:
                        state.agzv.TextUnderlineType = TextUnderlineType.Single;
                        break;
                    // The size attribute sets FontHeight from fontSizeTable, and a face attribute
                    // sets all three script fonts. Either one can be missing without affecting the
                    // other.
                    case 5:
                    {
                        string fontText = (string)attributes[TextLineFormatCollection.b("", key)];
                        // Blank or whitespace-only size text is ignored, and FontHeight is left as
                        // set by earlier layers.
                        if (fontText != null && fontText.Trim() != "")
                        {
                            ValueParser sizeParser = new ValueParser(fontText);
                            sizeParser.SkipWhitespace();
                            // A leading '-' or '+' marks a relative step. The rounded number goes
                            // through ErrorLogger.aepy with -2 and 4, then 2 is added to get the
                            // table index. For example, "+1" rounds to 1 and, if aepy returns it
                            // unchanged, selects fontSizeTable[3].
                            if (sizeParser.PeekChar() == '-' || sizeParser.PeekChar() == '+')
                            {
                                // If ParseNumber returns NaN, the default it is given, FontHeight
                                // stays unchanged.
                                float relativeSize = sizeParser.ParseNumber(float.NaN);
                                if (!float.IsNaN(relativeSize))
                                    state.agzv.FontHeight = fontSizeTable[(int)ErrorLogger.aepy(Math.Round(relativeSize), -2d, 4d) + 2];
                            }
                            else
                            {
                                // An unsigned number goes through aepy with bounds 1 and 7, then 1
                                // is subtracted. For example, "3" selects fontSizeTable[2] when
                                // aepy passes it through.
                                float absoluteSize = sizeParser.ParseNumber(float.NaN);
                                if (!float.IsNaN(absoluteSize))
                                    state.agzv.FontHeight = fontSizeTable[(int)ErrorLogger.aepy(Math.Round(absoluteSize), 1d, 7d) - 1];
                            }
                        }
                        fontText = (string)attributes[TextLineFormatCollection.b("", key)];
                        // Unlike the size check, this test does not trim, so whitespace-only face
                        // text is still used as a font name.
                        if (fontText != null && fontText != "")
                        {
                            // One TextFont instance is assigned to the complex-script, East Asian
                            // and Latin slots alike.
                            TextFont faceFont = new TextFont(fontText);
                            state.agzv.ComplexScriptFont = faceFont;
                            state.agzv.EastAsianFont = faceFont;
                            state.agzv.LatinFont = faceFont;
                        }
                        break;
                    }
                    case 6:
                    {
                        // A hyperlink is attached only for non-blank text. The untrimmed attribute
                        // value is what goes into ClickHyperlink.
                        string hyperlink = (string)attributes[TextLineFormatCollection.b("", key)];
                        if (hyperlink != null && hyperlink.Trim() != "")
                            state.agzv.Click = new ClickHyperlink(hyperlink);
                        break;
                    }
                    case 7:
                    {
                        // The rule is placed 10 points below the bottom of the last shape, or at
                        // 20 when the collection is empty. For example, a last shape at Top 100
                        // with Height 40 gives 150.
                        float ruleTop = 20f;
                        if (shapes.Count > 0)
                            ruleTop = shapes[shapes.Count - 1].Top + shapes[shapes.Count - 1].Height + 10f;
                        // Same ownership rule as the background step: the shapes' parent must be a
                        // GroupShape on a SlideContext.
                        GroupShape ruleGroup = shapes.Parent as GroupShape;
                        SlideContext ruleSlide = (object)ruleGroup.Parent as SlideContext;
                        // The rule spans the full width reported by ruleSlide.Parent.akhx().Size,
                        // from left 0, and is 5 points tall.
                        IAutoShape ruleShape = shapes.AppendShape((ShapeType)5, new RectangleF(0f, ruleTop, ruleSlide.Parent.akhx().Size.Width, 5f));
                        ruleShape.Fill.FillType = FillFormatType.Solid;
                        // The rule takes the slide background color found earlier when there is
                        // one; otherwise fill and line get Color.Empty.
                        if (backgroundColor != "")
                        {
                            ruleShape.Fill.SolidColor.Color = ColorTranslator.FromHtml(backgroundColor);
                            ruleShape.ShapeStyle.LineColor.Color = ColorTranslator.FromHtml(backgroundColor);
                        }
                        else
                        {
                            ruleShape.Fill.SolidColor.Color = System.Drawing.Color.Empty;
                            ruleShape.ShapeStyle.LineColor.Color = System.Drawing.Color.Empty;
                        }
                        break;
                    }
                    // Strikethrough is always single for this tag.
                    case 8:
                        state.agzv.TextStrikethroughType = TextStrikethroughType.Single;
                        break;
                    case 9:
                    {
                        // rc values are compared with CaseInsensitiveComparer.DefaultInvariant, so
                        // letter case in the looked-up value does not matter. A match sets
                        // state.ahaa.
                        if (CaseInsensitiveComparer.DefaultInvariant.Compare(rc.ggw(TextLineFormatCollection.b("", key)), TextLineFormatCollection.b("", key)) == 0)
                            state.ahaa = true;
                        // Any non-null list type sets agzy. Only the two recognised forms below
                        // change the bullet of the last paragraph.
                        string listType = rc.ggw(TextLineFormatCollection.b("", key));
                        if (listType != null)
                        {
                            state.agzy = true;
                            // The symbol form gives a symbol bullet. The code reads
                            // paragraphs[paragraphs.Count - 1], so at least one paragraph must
                            // already exist.
                            if (CaseInsensitiveComparer.DefaultInvariant.Compare(listType, TextLineFormatCollection.b("", key)) == 0)
                            {
                                state.agzz = true;
                                paragraphs[paragraphs.Count - 1].ParagraphProperties.TextTextBulletType = TextBulletType.Symbol;
                                // When rc holds a bullet-font value, the first name
                                // StyleHelper.pyg returns becomes the bullet font, and
                                // IsBulletInheritFont is set to True. A null or empty result
                                // leaves the bullet font alone.
                                if (rc.ContainsKey(TextLineFormatCollection.b("", key)))
                                {
                                    string[] bulletFonts = StyleHelper.pyg(rc, TextLineFormatCollection.b("", key));
                                    if (bulletFonts != null && bulletFonts.Length > 0)
                                    {
                                        paragraphs[paragraphs.Count - 1].ParagraphProperties.IsBulletInheritFont = TriState.True;
                                        paragraphs[paragraphs.Count - 1].ParagraphProperties.BulletFont = new TextFont(bulletFonts[0]);
                                    }
                                }
                            }
                            else if (listType.ToLower().StartsWith(TextLineFormatCollection.b("", key)) || listType.ToLower().StartsWith(TextLineFormatCollection.b("", key)))
                            {
                                // Both accepted prefixes are treated as having the length of the
                                // first one. Parsing starts right after it, and the last character
                                // of listType is left out of the range.
                                int prefixLength = TextLineFormatCollection.b("", key).Length;
                                ValueParser listParser = new ValueParser(listType, prefixLength, listType.Length - 1 - prefixLength);
                                // The text after the prefix is read as a number style, then
                                // optional whitespace, an optional backslash, one skipped
                                // separator character, and a start number.
                                int numberStyle = listParser.ParseInteger(-1);
                                listParser.SkipWhitespace();
                                if (listParser.PeekChar() == '\\')
                                    listParser.ReadChar();
                                listParser.ReadChar();
                                int startNumber = listParser.ParseInteger(-1);
                                // Both numbers must be non-negative, so a parse that yields the -1
                                // default for either one leaves the bullet type unchanged. The
                                // style integer is cast straight to NumberedBulletStyle, and the
                                // start value to short.
                                if (numberStyle >= 0 && startNumber >= 0)
                                {
                                    TextParagraph lastParagraph = paragraphs[paragraphs.Count - 1];
                                    lastParagraph.ParagraphProperties.TextTextBulletType = TextBulletType.Numbered;
                                    lastParagraph.ParagraphProperties.NumberedBulletStyle = (NumberedBulletStyle)numberStyle;
                                    lastParagraph.ParagraphProperties.NumberedBulletStartWith = (short)startNumber;
                                }
                                // The bullet font applies even when the numbers failed to parse,
                                // as long as rc has the font key.
                                if (rc.ContainsKey(TextLineFormatCollection.b("", key)))
                                {
                                    string[] bulletFonts = StyleHelper.pyg(rc, TextLineFormatCollection.b("", key));
                                    if (bulletFonts != null && bulletFonts.Length > 0)
                                    {
                                        paragraphs[paragraphs.Count - 1].ParagraphProperties.IsBulletInheritFont = TriState.True;
                                        paragraphs[paragraphs.Count - 1].ParagraphProperties.BulletFont = new TextFont(bulletFonts[0]);
                                    }
                                }
                            }
                        }
                        else if (rc.ContainsKey(TextLineFormatCollection.b("", key)))
                        {
                            // When there is no list type but rc holds a level value, a positive
                            // level N emits N tab characters before the text. For example, 2 gives
                            // two tabs; zero, negative or unparsable levels emit none.
                            string levelText = rc.ggw(TextLineFormatCollection.b("", key));
                            int indentLevel = new ValueParser(levelText).ParseInteger(-1);
                            if (indentLevel > 0)
                                __n5feceb66ffc86f38d952786c(new string('\t', indentLevel));
                            state.agzy = true;
                        }
                        break;
                    }
                    case 10:
                    {
                        // The thin rule is drawn only while gfk is true. The flag is cleared right
                        // after, so later tags of this kind add nothing until gfk is set true
                        // again.
                        if (gfk)
                        {
                            // Same stacking rule as the other rule: 10 points below the last
                            // shape, or 20 on an empty collection.
                            float lineTop = 20f;
                            if (shapes.Count > 0)
                                lineTop = shapes[shapes.Count - 1].Top + shapes[shapes.Count - 1].Height + 10f;
                            // This rule has a fixed left of 10, width of 700 and height of 0.1
                            // points, whatever the slide width.
                            IAutoShape lineShape = shapes.AppendShape(ShapeType.Rectangle, new RectangleF(10f, lineTop, 700f, 0.1f));
                            lineShape.Fill.FillType = FillFormatType.Solid;
                            lineShape.ShapeStyle.LineColor.Color = System.Drawing.Color.Black;
                            gfk = false;
                        }
                        break;
                    }
                    // Eleven tags share paragraph handling. Paragraph properties are filled from
                    // rc, and then this element's own style name, font, color and indent are
                    // re-applied to state.
                    case 11:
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
                    {
                        // paragraphProperties holds the same object reference as state.agzw, so
                        // StyleHelper.pyg writes into the state's paragraph properties directly.
                        TextParagraphProperties paragraphProperties = state.agzw;
                        StyleHelper.pyg(rc, paragraphProperties, 1024f);
                        // The values found earlier are re-applied here so they override whatever
                        // StyleHelper.pyg just wrote. Unlike the earlier font step, the full
                        // fontName string is used here.
                        if (styleName != "")
                            state.ahag = styleName;
                        if (fontName != "")
                            state.agzv.LatinFont = new TextFont(fontName);
                        // Here the color also sets the fill type to solid, which the earlier color
                        // step does not do.
                        if (colorText != "")
                        {
                            state.agzv.Fill.SolidColor.Color = ColorTranslator.FromHtml(colorText);
                            state.agzv.Fill.FillType = FillFormatType.Solid;
                        }
                        // The indent is re-parsed from indentText, which again makes it take
                        // precedence over values set by StyleHelper.pyg.
                        if (indentText != "")
                            state.ahaf = new ValueParser(indentText).ReadRequiredLength();
                        state.agzw.clt(paragraphProperties);
                        // agzx is set for every tag in this group.
                        state.agzx = true;
                        // One tag gets ahac of 30. A margin-top value found at the end of the
                        // method replaces it.
                        if (tagName == TextLineFormatCollection.b("", key))
                            state.ahac = 30f;
                        // Six tags in this group also get bold.
                        if (tagName == TextLineFormatCollection.b("", key)
                            || tagName == TextLineFormatCollection.b("", key)
                            || tagName == TextLineFormatCollection.b("", key)
                            || tagName == TextLineFormatCollection.b("", key)
                            || tagName == TextLineFormatCollection.b("", key)
                            || tagName == TextLineFormatCollection.b("", key))
                            state.agzv.IsBold = TriState.True;
                        break;
                    }
                    case 22:
                    {
                        // An image needs a non-blank source attribute. Without one, the fallback
                        // text attribute, when present, is passed to the text overload instead.
                        string imagePath = (string)attributes[TextLineFormatCollection.b("", key)];
                        if (imagePath != null && imagePath.Trim() != "")
                        {
                            // agzu is tried first. Only when it returns null is the path opened as
                            // a file, and any exception while opening is swallowed, leaving the
                            // stream null.
                            Stream imageStream = agzu(imagePath);
                            if (imageStream == null)
                            {
                                try
                                {
                                    imageStream = File.OpenRead(imagePath);
                                }
                                catch (Exception)
                                {
                                }
                            }
                            // Defaults: left 10 and 100 by 100 points. Top is 50, or 10 below the
                            // last shape when the collection has any.
                            float imageTop = 50f;
                            if (shapes.Count > 0)
                                imageTop = shapes[shapes.Count - 1].Top + shapes[shapes.Count - 1].Height + 10f;
                            float imageLeft = 10f;
                            float imageWidth = 100f;
                            float imageHeight = 100f;
                            // With no stream, no shape is added. If the alternative-text attribute
                            // is non-empty, it goes to the text overload, and the case ends.
                            if (imageStream == null)
                            {
                                if (attributes[TextLineFormatCollection.b("", key)] != null && (string)attributes[TextLineFormatCollection.b("", key)] != "")
                                    __n5feceb66ffc86f38d952786c(level, (string)attributes[TextLineFormatCollection.b("", key)], styleSheet);
                                break;
                            }

                            RectangleF imageBounds = new RectangleF(imageLeft, imageTop, imageWidth, imageHeight);
                            // The new image is appended last, so shapes[shapes.Count - 1] is that
                            // image. Its fill is cleared so only the picture shows.
                            shapes.AppendEmbedImage(ShapeType.Rectangle, imageStream, imageBounds);
                            IEmbedImage image = shapes[shapes.Count - 1] as IEmbedImage;
                            image.Fill.FillType = FillFormatType.None;
                            // The natural size is read from the bitmap and converted from pixels
                            // with integer arithmetic at 72/96. For example, 250 px gives
                            // 250*72/96 = 187, since 187.5 is truncated.
                            System.Drawing.Image bitmap = System.Drawing.Image.FromStream(imageStream);
                            imageWidth = bitmap.Width * 72 / 96;
                            imageHeight = bitmap.Height * 72 / 96;
                            // The slide width found through this parent chain is used below for
                            // width clamping and for the center and right alignment positions.
                            GroupShape imageGroup = shapes.Parent as GroupShape;
                            SlideContext imageSlide = (object)imageGroup.Parent as SlideContext;
                            // Only the width is clamped to the slide width. The height is kept as
                            // is, so a clamped image changes aspect ratio.
                            if (imageWidth > imageSlide.Parent.akhx().Size.Width)
                                imageWidth = imageSlide.Parent.akhx().Size.Width;

                            // The placement layers run from weakest to strongest: a general
                            // stylesheet entry, the stylesheet entry named by one attribute, the
                            // entry named by a second attribute, and finally the element's own
                            // attributes.
                            if (styleSheet.ContainsKey(TextLineFormatCollection.b("", key)) && styleSheet[TextLineFormatCollection.b("", key)] != null)
                            {
                                Hashtable alignStyle = styleSheet[TextLineFormatCollection.b("", key)] as Hashtable;
                                if (alignStyle[TextLineFormatCollection.b("", key)] != null)
                                {
                                    string align = alignStyle[TextLineFormatCollection.b("", key)].ToString();
                                    // Alignment values pick center, left or right placement.
                                    // Centering uses imageWidth as it is at this moment. For
                                    // example, slide width 720 and width 150 give left 285, and a
                                    // later width change does not re-center.
                                    if (align == TextLineFormatCollection.b("", key))
                                        imageLeft = imageSlide.Parent.akhx().Size.Width / 2f - imageWidth / 2f;
                                    else if (align == TextLineFormatCollection.b("", key))
                                        imageLeft = 10f;
                                    else if (align == TextLineFormatCollection.b("", key))
                                        imageLeft = imageSlide.Parent.akhx().Size.Width - imageWidth;
                                }
                            }

                            // The value of this attribute is used as a stylesheet key, and a
                            // matching entry supplies alignment, fill color and explicit geometry.
                            if (attributes[TextLineFormatCollection.b("", key)] != null && styleSheet.ContainsKey(attributes[TextLineFormatCollection.b("", key)].ToString()))
                            {
                                Hashtable imageStyle = styleSheet[attributes[TextLineFormatCollection.b("", key)].ToString()] as Hashtable;
                                if (imageStyle[TextLineFormatCollection.b("", key)] != null)
                                {
                                    string align = imageStyle[TextLineFormatCollection.b("", key)].ToString();
                                    if (align == TextLineFormatCollection.b("", key))
                                        imageLeft = imageSlide.Parent.akhx().Size.Width / 2f - imageWidth / 2f;
                                    else if (align == TextLineFormatCollection.b("", key))
                                        imageLeft = 10f;
                                    else if (align == TextLineFormatCollection.b("", key))
                                        imageLeft = imageSlide.Parent.akhx().Size.Width - imageWidth;
                                }
                                // Explicit width, height, top and left from this style entry
                                // override the natural size and any alignment-derived left
                                // computed above.
                                if (imageStyle[TextLineFormatCollection.b("", key)] != null)
                                    image.Fill.SolidColor.Color = ColorTranslator.FromHtml(imageStyle[TextLineFormatCollection.b("", key)].ToString());
                                if (imageStyle[TextLineFormatCollection.b("", key)] != null)
                                    imageWidth = new ValueParser(imageStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                                if (imageStyle[TextLineFormatCollection.b("", key)] != null)
                                    imageHeight = new ValueParser(imageStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                                if (imageStyle[TextLineFormatCollection.b("", key)] != null)
                                    imageTop = new ValueParser(imageStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                                if (imageStyle[TextLineFormatCollection.b("", key)] != null)
                                    imageLeft = new ValueParser(imageStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                            }

                            // The second attribute-named entry is applied after the first, so its
                            // sizes and positions win where both are set.
                            if (attributes[TextLineFormatCollection.b("", key)] != null && styleSheet.ContainsKey(attributes[TextLineFormatCollection.b("", key)].ToString()))
                            {
                                Hashtable imageClassStyle = styleSheet[attributes[TextLineFormatCollection.b("", key)].ToString()] as Hashtable;
                                if (imageClassStyle[TextLineFormatCollection.b("", key)] != null)
                                {
                                    string align = imageClassStyle[TextLineFormatCollection.b("", key)].ToString();
                                    // In this layer, two of the alignment branches write
                                    // image.Left directly while the right branch writes imageLeft.
                                    // The final geometry step later assigns image.Left from
                                    // imageLeft.
                                    if (align == TextLineFormatCollection.b("", key))
                                        image.Left = imageSlide.Parent.akhx().Size.Width / 2f - imageWidth / 2f;
                                    else if (align == TextLineFormatCollection.b("", key))
                                        image.Left = 10f;
                                    else if (align == TextLineFormatCollection.b("", key))
                                        imageLeft = imageSlide.Parent.akhx().Size.Width - imageWidth;
                                }
                                // Fill color and explicit geometry from this entry follow the same
                                // rules as the previous layer.
                                if (imageClassStyle[TextLineFormatCollection.b("", key)] != null)
                                    image.Fill.SolidColor.Color = ColorTranslator.FromHtml(imageClassStyle[TextLineFormatCollection.b("", key)].ToString());
                                if (imageClassStyle[TextLineFormatCollection.b("", key)] != null)
                                    imageWidth = new ValueParser(imageClassStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                                if (imageClassStyle[TextLineFormatCollection.b("", key)] != null)
                                    imageHeight = new ValueParser(imageClassStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                                if (imageClassStyle[TextLineFormatCollection.b("", key)] != null)
                                    imageLeft = new ValueParser(imageClassStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                                if (imageClassStyle[TextLineFormatCollection.b("", key)] != null)
                                    imageTop = new ValueParser(imageClassStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                            }

                            // Geometry attributes on the element itself are the last override for
                            // top, left, width and height.
                            if (attributes[TextLineFormatCollection.b("", key)] != null)
                                imageTop = new ValueParser(attributes[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                            if (attributes[TextLineFormatCollection.b("", key)] != null)
                                imageLeft = new ValueParser(attributes[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                            if (attributes[TextLineFormatCollection.b("", key)] != null)
                                imageWidth = new ValueParser(attributes[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                            if (attributes[TextLineFormatCollection.b("", key)] != null)
                                imageHeight = new ValueParser(attributes[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                            // The element's own alignment attribute is checked after its own left
                            // and width. It can therefore replace an explicit left, and centering
                            // uses the final width.
                            if (attributes[TextLineFormatCollection.b("", key)] != null)
                            {
                                string align = attributes[TextLineFormatCollection.b("", key)].ToString();
                                if (align == TextLineFormatCollection.b("", key))
                                    imageLeft = 10f;
                                else if (align == TextLineFormatCollection.b("", key))
                                    imageLeft = imageSlide.Parent.akhx().Size.Width / 2f - imageWidth / 2f;
                                else if (align == TextLineFormatCollection.b("", key))
                                    imageLeft = imageSlide.Parent.akhx().Size.Width - imageWidth;
                            }

                            // Geometry is written to the shape only here, so every override above
                            // takes effect through these four assignments.
                            image.Top = imageTop;
                            image.Left = imageLeft;
                            image.Width = imageWidth;
                            image.Height = imageHeight;
                        }
                        else if (attributes[TextLineFormatCollection.b("", key)] != null)
                        {
                            // Reached when the source attribute is missing or blank but the other
                            // attribute is non-null. Its text goes through the text overload.
                            __n5feceb66ffc86f38d952786c(level, (string)attributes[TextLineFormatCollection.b("", key)], styleSheet);
                        }
                        break;
                    }
                    case 23:
                    {
                        // Audio needs a non-empty source path. The path is opened only as a file,
                        // and open failures are swallowed.
                        string audioPath = (string)attributes[TextLineFormatCollection.b("", key)];
                        if (audioPath == null || audioPath == "")
                            break;
                        Stream audioStream = null;
                        try
                        {
                            audioStream = File.OpenRead(audioPath);
                        }
                        catch (Exception)
                        {
                        }
                        // Defaults are left 10 and 20 by 20 points. Top is 50, or 10 below the
                        // last shape.
                        float audioTop = 50f;
                        if (shapes.Count > 0)
                            audioTop = shapes[shapes.Count - 1].Top + shapes[shapes.Count - 1].Height + 10f;
                        float audioLeft = 10f;
                        float audioWidth = 20f;
                        float audioHeight = 20f;
                        // Width and height attributes are read before the shape exists, so the
                        // appended audio starts at that size.
                        if (attributes[TextLineFormatCollection.b("", key)] != null)
                            audioWidth = new ValueParser(attributes[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                        if (attributes[TextLineFormatCollection.b("", key)] != null)
                            audioHeight = new ValueParser(attributes[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                        RectangleF audioBounds = new RectangleF(audioLeft, audioTop, audioWidth, audioHeight);
                        GroupShape audioGroup = shapes.Parent as GroupShape;
                        SlideContext audioSlide = (object)audioGroup.Parent as SlideContext;
                        // A path that could not be opened adds no shape. The bounds computed above
                        // are simply dropped.
                        if (audioStream == null)
                            break;

                        shapes.AppendAudioMedia(audioStream, audioBounds);
                        // The new audio shape is appended last and read back as a PictureShape3.
                        PictureShape3 audio = shapes[shapes.Count - 1] as PictureShape3;

                        // The same layered placement as for images applies. Centering uses the
                        // shape's current Width, while right alignment uses audioWidth.
                        if (styleSheet.ContainsKey(TextLineFormatCollection.b("", key)) && styleSheet[TextLineFormatCollection.b("", key)] != null)
                        {
                            Hashtable alignStyle = styleSheet[TextLineFormatCollection.b("", key)] as Hashtable;
                            if (alignStyle[TextLineFormatCollection.b("", key)] != null)
                            {
                                string align = alignStyle[TextLineFormatCollection.b("", key)].ToString();
                                if (align == TextLineFormatCollection.b("", key))
                                    audioLeft = audioSlide.Parent.akhx().Size.Width / 2f - audio.Width / 2f;
                                else if (align == TextLineFormatCollection.b("", key))
                                    audioLeft = 10f;
                                else if (align == TextLineFormatCollection.b("", key))
                                    audioLeft = audioSlide.Parent.akhx().Size.Width - audioWidth;
                            }
                        }

                        // The style entry named by the attribute adjusts alignment, size and
                        // position, with explicit values applied after alignment.
                        if (attributes[TextLineFormatCollection.b("", key)] != null && styleSheet.ContainsKey(attributes[TextLineFormatCollection.b("", key)].ToString()))
                        {
                            Hashtable audioStyle = styleSheet[attributes[TextLineFormatCollection.b("", key)].ToString()] as Hashtable;
                            if (audioStyle[TextLineFormatCollection.b("", key)] != null)
                            {
                                string align = audioStyle[TextLineFormatCollection.b("", key)].ToString();
                                if (align == TextLineFormatCollection.b("", key))
                                    audioLeft = audioSlide.Parent.akhx().Size.Width / 2f - audio.Width / 2f;
                                else if (align == TextLineFormatCollection.b("", key))
                                    audioLeft = 10f;
                                else if (align == TextLineFormatCollection.b("", key))
                                    audioLeft = audioSlide.Parent.akhx().Size.Width - audioWidth;
                            }
                            if (audioStyle[TextLineFormatCollection.b("", key)] != null)
                                audioWidth = new ValueParser(audioStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                            if (audioStyle[TextLineFormatCollection.b("", key)] != null)
                                audioHeight = new ValueParser(audioStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                            if (audioStyle[TextLineFormatCollection.b("", key)] != null)
                                audioLeft = new ValueParser(audioStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                            if (audioStyle[TextLineFormatCollection.b("", key)] != null)
                                audioTop = new ValueParser(audioStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                        }

                        // The second attribute-named entry carries no alignment here, only size
                        // and position, which override the previous layer.
                        if (attributes[TextLineFormatCollection.b("", key)] != null && styleSheet.ContainsKey(attributes[TextLineFormatCollection.b("", key)].ToString()))
                        {
                            Hashtable audioClassStyle = styleSheet[attributes[TextLineFormatCollection.b("", key)].ToString()] as Hashtable;
                            if (audioClassStyle[TextLineFormatCollection.b("", key)] != null)
                                audioWidth = new ValueParser(audioClassStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                            if (audioClassStyle[TextLineFormatCollection.b("", key)] != null)
                                audioHeight = new ValueParser(audioClassStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                            if (audioClassStyle[TextLineFormatCollection.b("", key)] != null)
                                audioLeft = new ValueParser(audioClassStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                            if (audioClassStyle[TextLineFormatCollection.b("", key)] != null)
                                audioTop = new ValueParser(audioClassStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                        }

                        // The element's own attributes are the final override before the geometry
                        // is written to the shape.
                        if (attributes[TextLineFormatCollection.b("", key)] != null)
                            audioTop = new ValueParser(attributes[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                        if (attributes[TextLineFormatCollection.b("", key)] != null)
                            audioLeft = new ValueParser(attributes[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                        if (attributes[TextLineFormatCollection.b("", key)] != null)
                            audioWidth = new ValueParser(attributes[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                        if (attributes[TextLineFormatCollection.b("", key)] != null)
                            audioHeight = new ValueParser(attributes[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                        // The attribute alignment runs last and uses the final audioWidth for
                        // center and right placement.
                        if (attributes[TextLineFormatCollection.b("", key)] != null)
                        {
                            string align = attributes[TextLineFormatCollection.b("", key)].ToString();
                            if (align == TextLineFormatCollection.b("", key))
                                audioLeft = 10f;
                            else if (align == TextLineFormatCollection.b("", key))
                                audioLeft = audioSlide.Parent.akhx().Size.Width / 2f - audioWidth / 2f;
                            else if (align == TextLineFormatCollection.b("", key))
                                audioLeft = audioSlide.Parent.akhx().Size.Width - audioWidth;
                        }

                        // Geometry reaches the audio shape only through these assignments.
                        audio.Top = audioTop;
                        audio.Left = audioLeft;
                        audio.Width = audioWidth;
                        audio.Height = audioHeight;
                        break;
                    }
                    case 24:
                    {
                        // Video needs a non-blank source path. No file check is made here; the
                        // full path from Path.GetFullPath is passed to AppendVideoMedia.
                        string videoPath = (string)attributes[TextLineFormatCollection.b("", key)];
                        if (videoPath == null || videoPath.Trim() == "")
                            break;
                        // Defaults mirror audio: left 10, 20 by 20 points, and top 50 or 10 below
                        // the last shape.
                        float videoTop = 50f;
                        if (shapes.Count > 0)
                            videoTop = shapes[shapes.Count - 1].Top + shapes[shapes.Count - 1].Height + 10f;
                        float videoWidth = 20f;
                        float videoHeight = 20f;
                        float videoLeft = 10f;
                        if (attributes[TextLineFormatCollection.b("", key)] != null)
                            videoWidth = new ValueParser(attributes[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                        if (attributes[TextLineFormatCollection.b("", key)] != null)
                            videoHeight = new ValueParser(attributes[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                        // The initial bounds always use left 10. Any other left is applied at the
                        // end.
                        RectangleF videoBounds = new RectangleF(10f, videoTop, videoWidth, videoHeight);
                        shapes.AppendVideoMedia(Path.GetFullPath(videoPath), videoBounds);
                        // The new video is appended last and read back as a ConnectorShape2.
                        ConnectorShape2 video = shapes[shapes.Count - 1] as ConnectorShape2;
                        GroupShape videoGroup = shapes.Parent as GroupShape;
                        SlideContext videoSlide = (object)videoGroup.Parent as SlideContext;

                        // The layering matches the image and audio cases: general entry, two
                        // attribute-named entries, then the element's attributes. Later layers
                        // win.
                        if (styleSheet.ContainsKey(TextLineFormatCollection.b("", key)) && styleSheet[TextLineFormatCollection.b("", key)] != null)
                        {
                            Hashtable alignStyle = styleSheet[TextLineFormatCollection.b("", key)] as Hashtable;
                            if (alignStyle[TextLineFormatCollection.b("", key)] != null)
                            {
                                string align = alignStyle[TextLineFormatCollection.b("", key)].ToString();
                                if (align == TextLineFormatCollection.b("", key))
                                    videoLeft = videoSlide.Parent.akhx().Size.Width / 2f - video.Width / 2f;
                                else if (align == TextLineFormatCollection.b("", key))
                                    videoLeft = 10f;
                                else if (align == TextLineFormatCollection.b("", key))
                                    videoLeft = videoSlide.Parent.akhx().Size.Width - videoWidth;
                            }
                        }

                        // As with audio, centering here uses the shape's current Width, while
                        // right alignment uses videoWidth.
                        if (attributes[TextLineFormatCollection.b("", key)] != null && styleSheet.ContainsKey(attributes[TextLineFormatCollection.b("", key)].ToString()))
                        {
                            Hashtable videoStyle = styleSheet[attributes[TextLineFormatCollection.b("", key)].ToString()] as Hashtable;
                            if (videoStyle[TextLineFormatCollection.b("", key)] != null)
                            {
                                string align = videoStyle[TextLineFormatCollection.b("", key)].ToString();
                                if (align == TextLineFormatCollection.b("", key))
                                    videoLeft = videoSlide.Parent.akhx().Size.Width / 2f - video.Width / 2f;
                                else if (align == TextLineFormatCollection.b("", key))
                                    videoLeft = 10f;
                                else if (align == TextLineFormatCollection.b("", key))
                                    videoLeft = videoSlide.Parent.akhx().Size.Width - videoWidth;
                            }
                            if (videoStyle[TextLineFormatCollection.b("", key)] != null)
                                videoWidth = new ValueParser(videoStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                            if (videoStyle[TextLineFormatCollection.b("", key)] != null)
                                videoHeight = new ValueParser(videoStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                            if (videoStyle[TextLineFormatCollection.b("", key)] != null)
                                videoLeft = new ValueParser(videoStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                            if (videoStyle[TextLineFormatCollection.b("", key)] != null)
                                videoTop = new ValueParser(videoStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                        }

                        // In this layer, two alignment branches write video.Left directly, and the
                        // final step sets video.Left from videoLeft.
                        if (attributes[TextLineFormatCollection.b("", key)] != null && styleSheet.ContainsKey(attributes[TextLineFormatCollection.b("", key)].ToString()))
                        {
                            Hashtable videoClassStyle = styleSheet[attributes[TextLineFormatCollection.b("", key)].ToString()] as Hashtable;
                            if (videoClassStyle[TextLineFormatCollection.b("", key)] != null)
                            {
                                string align = videoClassStyle[TextLineFormatCollection.b("", key)].ToString();
                                if (align == TextLineFormatCollection.b("", key))
                                    video.Left = videoSlide.Parent.akhx().Size.Width / 2f - video.Width / 2f;
                                else if (align == TextLineFormatCollection.b("", key))
                                    video.Left = 10f;
                                else if (align == TextLineFormatCollection.b("", key))
                                    videoLeft = videoSlide.Parent.akhx().Size.Width - videoWidth;
                            }
                            if (videoClassStyle[TextLineFormatCollection.b("", key)] != null)
                                videoWidth = new ValueParser(videoClassStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                            if (videoClassStyle[TextLineFormatCollection.b("", key)] != null)
                                videoHeight = new ValueParser(videoClassStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                            if (videoClassStyle[TextLineFormatCollection.b("", key)] != null)
                                videoLeft = new ValueParser(videoClassStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                            if (videoClassStyle[TextLineFormatCollection.b("", key)] != null)
                                videoTop = new ValueParser(videoClassStyle[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                        }

                        // The element's own geometry attributes override every style layer.
                        if (attributes[TextLineFormatCollection.b("", key)] != null)
                            videoTop = new ValueParser(attributes[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                        if (attributes[TextLineFormatCollection.b("", key)] != null)
                            videoLeft = new ValueParser(attributes[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                        if (attributes[TextLineFormatCollection.b("", key)] != null)
                            videoWidth = new ValueParser(attributes[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                        if (attributes[TextLineFormatCollection.b("", key)] != null)
                            videoHeight = new ValueParser(attributes[TextLineFormatCollection.b("", key)].ToString()).ReadRequiredLength();
                        // The attribute alignment is applied last and uses the final videoWidth.
                        if (attributes[TextLineFormatCollection.b("", key)] != null)
                        {
                            string align = attributes[TextLineFormatCollection.b("", key)].ToString();
                            if (align == TextLineFormatCollection.b("", key))
                                videoLeft = 10f;
                            else if (align == TextLineFormatCollection.b("", key))
                                videoLeft = videoSlide.Parent.akhx().Size.Width / 2f - videoWidth / 2f;
                            else if (align == TextLineFormatCollection.b("", key))
                                videoLeft = videoSlide.Parent.akhx().Size.Width - videoWidth;
                        }

                        // The video shape's geometry is set only through these four assignments.
                        video.Top = videoTop;
                        video.Left = videoLeft;
                        video.Width = videoWidth;
                        video.Height = videoHeight;
                        break;
                    }
                }
            }
        }

        // Runs for every tag, listed or not. inheritedProperties gets the rc values for this tag
        // name on top of the color stored earlier.
        StyleHelper.pyg(rc, inheritedProperties, tagName);
        // The font height is saved before the merge so it can be restored if the merge resets it.
        float previousFontHeight = state.agzv.FontHeight;
        state.agzv.ciq(inheritedProperties);
        // If the merge produces exactly 18 while the saved height was different, the saved height
        // is restored. For example, 24 before and 18 after gives 24 again, while 18 before stays
        // 18.
        if (previousFontHeight != 18f && state.agzv.FontHeight == 18f)
            state.agzv.FontHeight = previousFontHeight;
        // state.ahab remembers which tag opened this state.
        state.ahab = tagName;

        // The top margin takes the first non-empty value from four sources, alternating rc and
        // attributes. It replaces the 30 set for one paragraph tag.
        string marginTopText = __n5feceb66ffc86f38d952786c(rc, TextLineFormatCollection.b("", key));
        if (marginTopText == "")
            marginTopText = __n5feceb66ffc86f38d952786c(attributes, TextLineFormatCollection.b("", key));
        if (marginTopText == "")
            marginTopText = __n5feceb66ffc86f38d952786c(rc, TextLineFormatCollection.b("", key));
        if (marginTopText == "")
            marginTopText = __n5feceb66ffc86f38d952786c(attributes, TextLineFormatCollection.b("", key));
        if (marginTopText != "")
            state.ahac = new ValueParser(marginTopText).ReadRequiredLength();

        // The bottom margin uses the same four-step fallback, and the result is stored in ahad.
        string marginBottomText = __n5feceb66ffc86f38d952786c(rc, TextLineFormatCollection.b("", key));
        if (marginBottomText == "")
            marginBottomText = __n5feceb66ffc86f38d952786c(attributes, TextLineFormatCollection.b("", key));
        if (marginBottomText == "")
            marginBottomText = __n5feceb66ffc86f38d952786c(rc, TextLineFormatCollection.b("", key));
        if (marginBottomText == "")
            marginBottomText = __n5feceb66ffc86f38d952786c(attributes, TextLineFormatCollection.b("", key));
        if (marginBottomText != "")
            state.ahad = new ValueParser(marginBottomText).ReadRequiredLength();

        // Line spacing falls back from rc to attributes and is stored as a parsed length in ahae.
        string lineHeightText = __n5feceb66ffc86f38d952786c(rc, TextLineFormatCollection.b("", key));
        if (lineHeightText == "")
            lineHeightText = __n5feceb66ffc86f38d952786c(attributes, TextLineFormatCollection.b("", key));
        if (lineHeightText != "")
            state.ahae = new ValueParser(lineHeightText).ReadRequiredLength();

        // This indent lookup runs last, so it overwrites ahaf values from the earlier indent step
        // and from the paragraph cases whenever it finds text.
        string indentValue = __n5feceb66ffc86f38d952786c(rc, TextLineFormatCollection.b("", key));
        if (indentValue == "")
            indentValue = __n5feceb66ffc86f38d952786c(attributes, TextLineFormatCollection.b("", key));
        if (indentValue != "")
            state.ahaf = new ValueParser(indentValue).ReadRequiredLength();

        // Alignment text takes the first non-empty value from the four-step fallback and is stored
        // unparsed. An empty result keeps whatever ahah the new state already holds.
        string alignText = __n5feceb66ffc86f38d952786c(rc, TextLineFormatCollection.b("", key));
        if (alignText == "")
            alignText = __n5feceb66ffc86f38d952786c(attributes, TextLineFormatCollection.b("", key));
        if (alignText == "")
            alignText = __n5feceb66ffc86f38d952786c(rc, TextLineFormatCollection.b("", key));
        if (alignText == "")
            alignText = __n5feceb66ffc86f38d952786c(attributes, TextLineFormatCollection.b("", key));
        if (alignText != "")
            state.ahah = alignText;
    }
}
