/*
 * Converts one slide text shape into a text box and a rendered shape inside a container, copying
 * geometry, fill, outline, shadow, rotation and every paragraph and text run. Text defaults are
 * gathered first from matching placeholder shapes in two shape collections of the slide, then from
 * the shape's own frame, and each later source overwrites the earlier one. Shape-level settings go
 * to the container's last entry, and the paragraphs are written last into the text box's paragraph
 * list. The caller's font dictionary is shared state that grows as new fonts are met, with each
 * new font also registered with the resolver, while images and hyperlinks are added to the
 * resolver and the text box as they appear.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

/// <summary>
/// 核心文件，包含ppt幻灯片 形状元素信息解析等相关操作
/// </summary>
internal sealed partial class PresentationLoader
{
    /// <summary>
    /// Everything is written into container, textBox and resolver, and nothing is returned. The
    /// fonts dictionary is shared with the caller and modified: each TextFont not yet present is
    /// added under key fonts.Count, so the keys must run contiguously from 0, or Add throws
    /// ArgumentException on a duplicate key. styles must hold every key looked up for placeholder
    /// types. linkBlock is written into each hyperlink entry this method creates.
    /// </summary>
    private void WriteShape(ActiveSlide slide, TextShape2 textShape, Container2 container, EntryResolver resolver, Dictionary<int, TextFont> fonts, uint linkBlock, Dictionary<string, TextStyle> styles)
    {
        // Position and size are each truncated to int and multiplied by 8 before rmi is called;
        // for example X = 12.9 gives 12 and then 96. The box starts with empty text, and the
        // paragraphs are filled in at the very end of this method.
        FillConverterBase textBox = container.rmi((int)textShape.X * 8, (int)textShape.Y * 8, (int)textShape.Width * 8, (int)textShape.Height * 8).SetText("");
        // This list is kept for the final loop, which reuses its entry 0 for the first source
        // paragraph and appends the rest with avtz.
        ParagraphList2 paragraphs = textBox.__n9400f1b21cb527d7fa3d3eab();
        // On textBox this accessor only receives false. The accessor of the same name on renderer
        // later receives all the outline settings.
        textBox.__n31489056e0916d59fe3add79().atxq(false);
        // ahyu starts as true. Each frame with non-empty text below replaces it with that frame's
        // WordWrap.
        textBox.ahyu(true);
        // The cast goes through object, so it compiles whatever the declared relationship between
        // ActiveSlide and SlideContext is. A slide that is not a SlideContext therefore throws
        // InvalidCastException here at run time.
        SlideContext slideContext = (SlideContext)(object)slide;
        // These locals carry text formatting inherited from matching placeholder shapes into every
        // run written at the end. They start as no font, height 0 (which leaves runs at their
        // default of 18), not bold, italic or underlined, and black. Each later match overwrites
        // whatever it defines.
        TextFont textFont = null;
        float fontHeight = 0f;
        bool bold = false;
        bool italic = false;
        bool underline = false;
        Color color = Color.Black;
        // anchorSet records whether the first pass found a real anchor. It stops the second pass
        // from replacing that anchor, and it decides whether the shape's own frame must force
        // anchor code 0.
        bool anchorSet = false;
        // Holds the outline of the last matching placeholder shape whose line has a real fill; it
        // stays null when no such shape exists.
        TextLineFormat lineFormat = null;

        // First pass: shapes from akbt() that share this shape's placeholder. Values are only ever
        // overwritten, so the last matching shape, and within it the last text range, decides each
        // inherited value. The second pass overrides this one for everything except the anchor.
        foreach (Shape item in slideContext.akbt().Shapes)
        {
            bool matched = false;
            // A shape matches when both shapes have placeholders and either the Index or the Type
            // is equal. If either shape lacks a placeholder there is no match, so for a
            // non-placeholder textShape both passes do nothing.
            if (item.Placeholder != null && textShape.Placeholder != null)
            {
                if (textShape.Placeholder.Index == item.Placeholder.Index)
                    matched = true;
                if (!matched && textShape.Placeholder.Type == item.Placeholder.Type)
                    matched = true;
            }
            if (!matched)
                continue;
            // Matches that are not TextShape2, have no text frame, or have zero paragraphs are
            // skipped entirely, so their outline and style settings are not inherited either.
            TextShape2 placeholderShape = item as TextShape2;
            if (placeholderShape == null)
                continue;
            var placeholderFrame = placeholderShape.__ne7f6c011776e8db7cd330b54();
            if (placeholderFrame == null || placeholderFrame.Paragraphs.Count <= 0)
                continue;

            // The switch also runs for TextAnchorType.None, which falls through to the default
            // code 3. anchorSet stays false in that case, so the layout pass and the shape's own
            // frame can still replace the anchor.
            if (placeholderFrame.AnchoringType != TextAnchorType.None)
                anchorSet = true;
            switch (placeholderFrame.AnchoringType)
            {
                case TextAnchorType.Top:
                    textBox.__n5feceb66ffc86f38d952786c((AnchorCode)0);
                    break;
                case TextAnchorType.Center:
                    textBox.__n5feceb66ffc86f38d952786c((AnchorCode)1);
                    break;
                case TextAnchorType.Bottom:
                    textBox.__n5feceb66ffc86f38d952786c((AnchorCode)2);
                    break;
                default:
                    textBox.__n5feceb66ffc86f38d952786c((AnchorCode)3);
                    break;
            }
            // Vertical and EastAsianVertical text both select the box and apply rotation code 270.
            // Any other type clears the selection, so the last frame visited decides this.
            if (placeholderFrame.VerticalTextType == VerticalTextType.Vertical || placeholderFrame.VerticalTextType == VerticalTextType.EastAsianVertical)
            {
                textBox.SetSelected(true);
                textBox.__n5feceb66ffc86f38d952786c((RotationCode)270);
            }
            else
            {
                textBox.SetSelected(false);
            }
            // Only an outline with an actual fill, neither UnDefined nor None, is kept. It is
            // written to the renderer before the shape's own line settings, which then override
            // most of it.
            if (item.Line.FillType != FillFormatType.UnDefined && item.Line.FillType != FillFormatType.None)
                lineFormat = item.Line;
            // Wrap and autofit are copied only from frames that contain text. Shape autofit passes
            // true to ahyz, Normal passes false, and every other autofit type calls ahzu instead.
            if (placeholderFrame.Text != "")
            {
                textBox.ahyu(placeholderFrame.WordWrap);
                if (placeholderFrame.AutofitType == TextAutofitType.Shape)
                    textBox.ahyz(true);
                else if (placeholderFrame.AutofitType == TextAutofitType.Normal)
                    textBox.ahyz(false);
                else
                    textBox.ahzu();
            }

            // The placeholder type chooses which styles entry supplies the default run properties.
            // The key comes from TextLineFormatCollection.b, and a key absent from styles makes
            // the indexer throw KeyNotFoundException. item.Placeholder cannot be null here,
            // because only placeholder matches reach this point.
            TextStyle placeholderStyle;
            switch (item.Placeholder.Type)
            {
                case PlaceholderType.Title:
                case PlaceholderType.CenteredTitle:
                    placeholderStyle = styles[TextLineFormatCollection.b("", 4)];
                    break;
                case PlaceholderType.Body:
                    placeholderStyle = styles[TextLineFormatCollection.b("", 4)];
                    break;
                default:
                    placeholderStyle = styles[TextLineFormatCollection.b("", 4)];
                    break;
            }
            // Only level 1 of the chosen style's cpt collection is read. Its colour is taken
            // unconditionally; height, bold, italic, underline and font are taken only when
            // defined. The height is cast to short, so 20.7 becomes 20, and this step can only
            // turn underline on.
            if (placeholderStyle.cpt[1] != null)
            {
                var properties = placeholderStyle.cpt[1].DefaultTextRangeProperties;
                color = properties.Fill.SolidColor.Color;
                if (!float.IsNaN(properties.FontHeight))
                    fontHeight = (short)properties.FontHeight;
                if (properties.IsBold != TriState.Null)
                    bold = properties.IsBold == TriState.True;
                if (properties.IsItalic != TriState.Null)
                    italic = properties.IsItalic == TriState.True;
                if (properties.TextUnderlineType != TextUnderlineType.UnDefined && properties.TextUnderlineType != TextUnderlineType.None)
                    underline = true;
                if (properties.LatinFont != null)
                    textFont = properties.LatinFont;
            }

            // For every text range, the frame's own level-1 style is applied first and the range's
            // explicit values second. The final values therefore reflect the last range. A
            // property that range leaves unset keeps its value from an earlier range or from a
            // style.
            for (int paragraphPos = 0; paragraphPos < placeholderFrame.Paragraphs.Count; paragraphPos++)
            {
                TextParagraph placeholderParagraph = placeholderFrame.Paragraphs[paragraphPos];
                for (int rangePos = 0; rangePos < placeholderParagraph.TextRanges.Count; rangePos++)
                {
                    // Unlike the master style above, this height is stored without the short cast.
                    // The colour is taken only when clg is TriState.True.
                    if (placeholderFrame.TextStyle != null && placeholderFrame.TextStyle.cpt[1] != null)
                    {
                        var levelStyle = placeholderFrame.TextStyle.cpt[1];
                        if (!float.IsNaN(levelStyle.DefaultTextRangeProperties.FontHeight))
                            fontHeight = levelStyle.DefaultTextRangeProperties.FontHeight;
                        if (levelStyle.DefaultTextRangeProperties.LatinFont != null)
                            textFont = levelStyle.DefaultTextRangeProperties.LatinFont;
                        if (levelStyle.clg == TriState.True)
                            color = levelStyle.DefaultTextRangeProperties.Fill.SolidColor.Color;
                    }
                    TextRange range = placeholderParagraph.TextRanges[rangePos];
                    if (!float.IsNaN(range.FontHeight))
                        fontHeight = (short)range.FontHeight;
                    if (range.IsBold != TriState.Null)
                        bold = range.IsBold == TriState.True;
                    if (range.IsItalic != TriState.Null)
                        italic = range.IsItalic == TriState.True;
                    // Explicit underline comes from IsInheritUnderlineLine here and can turn
                    // underline off, whereas the style step above could only turn it on.
                    if (range.IsInheritUnderlineLine != TriState.Null)
                        underline = range.IsInheritUnderlineLine == TriState.True;
                    if (range.Fill.FillType == FillFormatType.Solid)
                        color = range.Fill.SolidColor.Color;
                    // The paragraph's default Latin font is applied before the range's own Latin
                    // font, so a range font, when present, is the one inherited.
                    if (range.Paragraph.DefaultCharacterProperties.LatinFont != null)
                        textFont = range.Paragraph.DefaultCharacterProperties.LatinFont;
                    if (range.LatinFont != null)
                        textFont = range.LatinFont;
                }
            }
        }

        // Second pass over akbs(): the same matching and copying as the first pass, without the
        // styles lookup. Because it runs later, its vertical text, outline, wrap, autofit and
        // text-range values replace those from the first pass. Its anchor is used only when the
        // first pass set none.
        foreach (Shape item in slideContext.akbs().Shapes)
        {
            bool matched = false;
            if (item.Placeholder != null && textShape.Placeholder != null)
            {
                if (textShape.Placeholder.Index == item.Placeholder.Index)
                    matched = true;
                if (!matched && textShape.Placeholder.Type == item.Placeholder.Type)
                    matched = true;
            }
            if (!matched)
                continue;
            TextShape2 layoutShape = item as TextShape2;
            if (layoutShape == null)
                continue;
            var layoutFrame = layoutShape.__ne7f6c011776e8db7cd330b54();
            if (layoutFrame == null || layoutFrame.Paragraphs.Count <= 0)
                continue;

            // While anchorSet is false, even a None-anchored frame here writes the default code 3.
            // anchorSet becomes true only for a real anchor.
            if (!anchorSet)
            {
                if (layoutFrame.AnchoringType != TextAnchorType.None)
                    anchorSet = true;
                switch (layoutFrame.AnchoringType)
                {
                    case TextAnchorType.Top:
                        textBox.__n5feceb66ffc86f38d952786c((AnchorCode)0);
                        break;
                    case TextAnchorType.Center:
                        textBox.__n5feceb66ffc86f38d952786c((AnchorCode)1);
                        break;
                    case TextAnchorType.Bottom:
                        textBox.__n5feceb66ffc86f38d952786c((AnchorCode)2);
                        break;
                    default:
                        textBox.__n5feceb66ffc86f38d952786c((AnchorCode)3);
                        break;
                }
            }
            if (layoutFrame.VerticalTextType == VerticalTextType.Vertical || layoutFrame.VerticalTextType == VerticalTextType.EastAsianVertical)
            {
                textBox.SetSelected(true);
                textBox.__n5feceb66ffc86f38d952786c((RotationCode)270);
            }
            else
            {
                textBox.SetSelected(false);
            }
            if (item.Line.FillType != FillFormatType.UnDefined && item.Line.FillType != FillFormatType.None)
                lineFormat = item.Line;
            if (layoutFrame.Text != "")
            {
                textBox.ahyu(layoutFrame.WordWrap);
                if (layoutFrame.AutofitType == TextAutofitType.Shape)
                    textBox.ahyz(true);
                else if (layoutFrame.AutofitType == TextAutofitType.Normal)
                    textBox.ahyz(false);
                else
                    textBox.ahzu();
            }

            for (int paragraphPos = 0; paragraphPos < layoutFrame.Paragraphs.Count; paragraphPos++)
            {
                TextParagraph layoutParagraph = layoutFrame.Paragraphs[paragraphPos];
                for (int rangePos = 0; rangePos < layoutParagraph.TextRanges.Count; rangePos++)
                {
                    if (layoutFrame.TextStyle != null && layoutFrame.TextStyle.cpt[1] != null)
                    {
                        var levelStyle = layoutFrame.TextStyle.cpt[1];
                        if (!float.IsNaN(levelStyle.DefaultTextRangeProperties.FontHeight))
                            fontHeight = levelStyle.DefaultTextRangeProperties.FontHeight;
                        if (levelStyle.DefaultTextRangeProperties.LatinFont != null)
                            textFont = levelStyle.DefaultTextRangeProperties.LatinFont;
                        if (levelStyle.clg == TriState.True)
                            color = levelStyle.DefaultTextRangeProperties.Fill.SolidColor.Color;
                    }
                    TextRange range = layoutParagraph.TextRanges[rangePos];
                    if (!float.IsNaN(range.FontHeight))
                        fontHeight = (short)range.FontHeight;
                    if (range.IsBold != TriState.Null)
                        bold = range.IsBold == TriState.True;
                    if (range.IsItalic != TriState.Null)
                        italic = range.IsItalic == TriState.True;
                    if (range.IsInheritUnderlineLine != TriState.Null)
                        underline = range.IsInheritUnderlineLine == TriState.True;
                    if (range.Fill.FillType == FillFormatType.Solid)
                        color = range.Fill.SolidColor.Color;
                    if (range.Paragraph.DefaultCharacterProperties.LatinFont != null)
                        textFont = range.Paragraph.DefaultCharacterProperties.LatinFont;
                    if (range.LatinFont != null)
                        textFont = range.LatinFont;
                }
            }
        }

        // The shape's own text frame is applied last, so it has the final word on anchor, vertical
        // text, wrap and autofit. Its paragraphs are the ones written at the end. When it is null,
        // the shape styling below still runs and the method returns before the text loop.
        var frame = textShape.__ne7f6c011776e8db7cd330b54();
        if (frame != null)
        {
            // An explicit anchor here overrides any inherited one. Unlike the two passes above,
            // unlisted anchor values map to code 0 rather than 3.
            if (frame.AnchoringType != TextAnchorType.None)
            {
                switch (frame.AnchoringType)
                {
                    case TextAnchorType.Top:
                        textBox.__n5feceb66ffc86f38d952786c((AnchorCode)0);
                        break;
                    case TextAnchorType.Center:
                        textBox.__n5feceb66ffc86f38d952786c((AnchorCode)1);
                        break;
                    case TextAnchorType.Bottom:
                        textBox.__n5feceb66ffc86f38d952786c((AnchorCode)2);
                        break;
                    default:
                        textBox.__n5feceb66ffc86f38d952786c((AnchorCode)0);
                        break;
                }
            }
            // If no source supplied an anchor, code 0 replaces the code 3 that a None-anchored
            // placeholder may have written. If a placeholder did supply one, a None anchor here
            // keeps it.
            if (!anchorSet && frame.AnchoringType == TextAnchorType.None)
                textBox.__n5feceb66ffc86f38d952786c((AnchorCode)0);
            if (frame.VerticalTextType == VerticalTextType.Vertical || frame.VerticalTextType == VerticalTextType.EastAsianVertical)
            {
                textBox.SetSelected(true);
                textBox.__n5feceb66ffc86f38d952786c((RotationCode)270);
            }
            else
            {
                textBox.SetSelected(false);
            }
            if (frame.Text != "")
            {
                textBox.ahyu(frame.WordWrap);
                if (frame.AutofitType == TextAutofitType.Shape)
                    textBox.ahyz(true);
                else if (frame.AutofitType == TextAutofitType.Normal)
                    textBox.ahyz(false);
                else
                    textBox.ahzu();
            }
        }

        // The renderer is the container's entry at index Count - 1. All shape-level settings
        // below, from the name to the background fill, go to it rather than to textBox.
        PathRenderer renderer = container.rmg(container.get_Count() - 1);
        renderer.__nef2d127de37b942baad06145(textShape.Name);
        // With an outer shadow, the shadow is enabled and the same Distance, cast to float, goes
        // to both fma and fmb, followed by the shadow colour. Without one, no shadow setter is
        // called.
        if (textShape.EffectDag.OuterShadowEffect != null)
        {
            renderer.__n81b8a03f97e8787c53fe1a86().flu(true);
            renderer.__n81b8a03f97e8787c53fe1a86().fma((float)textShape.EffectDag.OuterShadowEffect.Distance);
            renderer.__n81b8a03f97e8787c53fe1a86().fmb((float)textShape.EffectDag.OuterShadowEffect.Distance);
            renderer.__n81b8a03f97e8787c53fe1a86().flu(textShape.EffectDag.OuterShadowEffect.ColorFormat.Color);
        }

        // Translates the preset geometry into an integer code for the renderer. A type with no
        // case here, such as ShapeType.None, keeps -1, so the call after the switch is skipped and
        // the renderer's existing geometry is left as it is. Line and LineInverse share code 20.
        int shapeKind = -1;
        switch (textShape.ShapeType)
        {
            case ShapeType.Custom: shapeKind = 0; break;
            case ShapeType.Line: shapeKind = 20; break;
            case ShapeType.LineInverse: shapeKind = 20; break;
            case ShapeType.Triangle: shapeKind = 5; break;
            case ShapeType.RightTriangle: shapeKind = 6; break;
            case ShapeType.Rectangle: shapeKind = 1; break;
            case ShapeType.Diamond: shapeKind = 4; break;
            case ShapeType.Parallelogram: shapeKind = 7; break;
            case ShapeType.Pentagon: shapeKind = 56; break;
            case ShapeType.Hexagon: shapeKind = 9; break;
            case ShapeType.Octagon: shapeKind = 10; break;
            case ShapeType.FourPointedStar: shapeKind = 187; break;
            case ShapeType.FivePointedStar: shapeKind = 12; break;
            case ShapeType.EightPointedStar: shapeKind = 58; break;
            case ShapeType.SixteenPointedStar: shapeKind = 59; break;
            case ShapeType.TwentyFourPointedStar: shapeKind = 92; break;
            case ShapeType.ThirtyTwoPointedStar: shapeKind = 60; break;
            case ShapeType.RoundCornerRectangle: shapeKind = 2; break;
            case ShapeType.Plaque: shapeKind = 21; break;
            case ShapeType.Ellipse: shapeKind = 3; break;
            case ShapeType.HomePlate: shapeKind = 15; break;
            case ShapeType.Chevron: shapeKind = 55; break;
            case ShapeType.BlockArc: shapeKind = 95; break;
            case ShapeType.Donut: shapeKind = 23; break;
            case ShapeType.NoSmoking: shapeKind = 57; break;
            case ShapeType.RightArrow: shapeKind = 13; break;
            case ShapeType.LeftArrow: shapeKind = 66; break;
            case ShapeType.UpArrow: shapeKind = 68; break;
            case ShapeType.DownArrow: shapeKind = 67; break;
            case ShapeType.NotchedRightArrow: shapeKind = 94; break;
            case ShapeType.LeftRightArrow: shapeKind = 69; break;
            case ShapeType.UpDownArrow: shapeKind = 70; break;
            case ShapeType.CalloutLeftArrow: shapeKind = 77; break;
            case ShapeType.CalloutRightArrow: shapeKind = 78; break;
            case ShapeType.CalloutUpArrow: shapeKind = 79; break;
            case ShapeType.CalloutDownArrow: shapeKind = 80; break;
            case ShapeType.CalloutLeftRightArrow: shapeKind = 81; break;
            case ShapeType.CalloutUpDownArrow: shapeKind = 82; break;
            case ShapeType.CurvedRightArrow: shapeKind = 102; break;
            case ShapeType.CurvedLeftArrow: shapeKind = 103; break;
            case ShapeType.CurvedUpArrow: shapeKind = 104; break;
            case ShapeType.CurvedDownArrow: shapeKind = 105; break;
            case ShapeType.Cube: shapeKind = 16; break;
            case ShapeType.Can: shapeKind = 22; break;
            case ShapeType.LightningBolt: shapeKind = 73; break;
            case ShapeType.Sun: shapeKind = 183; break;
            case ShapeType.Moon: shapeKind = 184; break;
            case ShapeType.SmileyFace: shapeKind = 96; break;
            case ShapeType.IrregularSeal1: shapeKind = 71; break;
            case ShapeType.IrregularSeal2: shapeKind = 72; break;
            case ShapeType.FoldedCorner: shapeKind = 65; break;
            case ShapeType.Bevel: shapeKind = 84; break;
            case ShapeType.CurvedArc: shapeKind = 19; break;
            case ShapeType.LeftBracket: shapeKind = 85; break;
            case ShapeType.RightBracket: shapeKind = 86; break;
            case ShapeType.LeftBrace: shapeKind = 87; break;
            case ShapeType.RightBrace: shapeKind = 88; break;
            case ShapeType.BracketPair: shapeKind = 185; break;
            case ShapeType.BracePair: shapeKind = 186; break;
            case ShapeType.BentConnector2: shapeKind = 33; break;
            case ShapeType.BentConnector3: shapeKind = 34; break;
            case ShapeType.BentConnector4: shapeKind = 35; break;
            case ShapeType.BentConnector5: shapeKind = 36; break;
            case ShapeType.CurvedConnector2: shapeKind = 37; break;
            case ShapeType.CurvedConnector3: shapeKind = 38; break;
            case ShapeType.CurvedConnector4: shapeKind = 39; break;
            case ShapeType.CurvedConnector5: shapeKind = 40; break;
            case ShapeType.Callout1: shapeKind = 41; break;
            case ShapeType.Callout2: shapeKind = 42; break;
            case ShapeType.Callout3: shapeKind = 43; break;
            case ShapeType.Callout1WithAccent: shapeKind = 44; break;
            case ShapeType.Callout2WithAccent: shapeKind = 45; break;
            case ShapeType.Callout3WithAccent: shapeKind = 46; break;
            case ShapeType.Callout1WithBorder: shapeKind = 47; break;
            case ShapeType.Callout2WithBorder: shapeKind = 48; break;
            case ShapeType.Callout3WithBorder: shapeKind = 49; break;
            case ShapeType.Callout1WithBorderAndAccent: shapeKind = 50; break;
            case ShapeType.Callout2WithBorderAndAccent: shapeKind = 51; break;
            case ShapeType.Callout3WithBorderAndAccent: shapeKind = 52; break;
            case ShapeType.CalloutWedgeRectangle: shapeKind = 61; break;
            case ShapeType.CalloutWedgeRoundRectangle: shapeKind = 62; break;
            case ShapeType.CalloutWedgeEllipse: shapeKind = 63; break;
            case ShapeType.CalloutCloud: shapeKind = 106; break;
            case ShapeType.Ribbon: shapeKind = 53; break;
            case ShapeType.Ribbon2: shapeKind = 54; break;
            case ShapeType.EllipseRibbon: shapeKind = 107; break;
            case ShapeType.EllipseRibbon2: shapeKind = 108; break;
            case ShapeType.VerticalScroll: shapeKind = 97; break;
            case ShapeType.HorizontalScroll: shapeKind = 98; break;
            case ShapeType.Wave: shapeKind = 64; break;
            case ShapeType.DoubleWave: shapeKind = 188; break;
            case ShapeType.Plus: shapeKind = 11; break;
            case ShapeType.ProcessFlow: shapeKind = 109; break;
            case ShapeType.DecisionFlow: shapeKind = 110; break;
            case ShapeType.InputOutputFlow: shapeKind = 111; break;
            case ShapeType.PredefinedProcessFlow: shapeKind = 112; break;
            case ShapeType.InternalStorageFlow: shapeKind = 113; break;
            case ShapeType.DocumentFlow: shapeKind = 114; break;
            case ShapeType.MultiDocumentFlow: shapeKind = 115; break;
            case ShapeType.TerminatorFlow: shapeKind = 116; break;
            case ShapeType.PreparationFlow: shapeKind = 117; break;
            case ShapeType.ManualInputFlow: shapeKind = 118; break;
            case ShapeType.ManualOperationFlow: shapeKind = 119; break;
            case ShapeType.ConnectorFlow: shapeKind = 120; break;
            case ShapeType.PunchedCardFlow: shapeKind = 121; break;
            case ShapeType.PunchedTapeFlow: shapeKind = 122; break;
            case ShapeType.SummingJunctionFlow: shapeKind = 123; break;
            case ShapeType.OrFlow: shapeKind = 124; break;
            case ShapeType.CollateFlow: shapeKind = 125; break;
            case ShapeType.SortFlow: shapeKind = 126; break;
            case ShapeType.ExtractFlow: shapeKind = 127; break;
            case ShapeType.MergeFlow: shapeKind = 128; break;
            case ShapeType.OnlineStorageFlow: shapeKind = 130; break;
            case ShapeType.MagneticTapeFlow: shapeKind = 131; break;
            case ShapeType.MagneticDiskFlow: shapeKind = 132; break;
            case ShapeType.MagneticDrumFlow: shapeKind = 133; break;
            case ShapeType.DisplayFlow: shapeKind = 134; break;
            case ShapeType.DelayFlow: shapeKind = 135; break;
            case ShapeType.AlternateProcessFlow: shapeKind = 176; break;
            case ShapeType.OffPageConnectorFlow: shapeKind = 177; break;
            case ShapeType.HomeButton: shapeKind = 190; break;
            case ShapeType.HelpButton: shapeKind = 191; break;
            case ShapeType.InformationButton: shapeKind = 192; break;
            case ShapeType.ForwardOrNextButton: shapeKind = 193; break;
            case ShapeType.BackOrPreviousButton: shapeKind = 194; break;
            case ShapeType.EndButton: shapeKind = 195; break;
            case ShapeType.BeginningButton: shapeKind = 196; break;
            case ShapeType.ReturnButton: shapeKind = 197; break;
            case ShapeType.DocumentButton: shapeKind = 198; break;
            case ShapeType.SoundButton: shapeKind = 199; break;
            case ShapeType.MovieButton: shapeKind = 200; break;
        }
        // The geometry code goes through the renderer's Owner() chain rather than to the renderer
        // itself.
        if (shapeKind >= 0)
            renderer.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(shapeKind);

        // This method is called with a bool here and with a string two statements below, and C#
        // picks the overload from the argument's static type. The same holds for the many atxq,
        // aipl, aipq, pma, aigi and aigr calls in this method. The enum casts and short casts on
        // those arguments therefore decide which overload runs.
        renderer.__n4b227777d4dd1fc61c6f884f(textShape.IsHidden);
        // Rotation is truncated to int. When bpe exists and aicb() returns true, 180 is
        // subtracted, so 200.6 becomes 20 and 90 becomes -90; otherwise the truncated angle is
        // passed unchanged.
        if (textShape.bpe != null && textShape.bpe.aicb())
            renderer.__n5feceb66ffc86f38d952786c((int)textShape.Rotation - 180);
        else
            renderer.__n5feceb66ffc86f38d952786c((int)textShape.Rotation);
        renderer.__n4b227777d4dd1fc61c6f884f(textShape.AlternativeText);

        // Records the fill kind first; the blocks that follow add gradient, solid, pattern and
        // picture details. UnDefined and every other unlisted fill type become NotSupported, which
        // the ShapeStyle fallback further down may replace with Solid.
        switch (textShape.Fill.FillType)
        {
            case FillFormatType.None:
                renderer.__n98010bd9270f9b100b6214a2().aipl(Spire.Presentation.Converter.Entity.FillType.NoFill);
                break;
            case FillFormatType.Solid:
                renderer.__n98010bd9270f9b100b6214a2().aipl(Spire.Presentation.Converter.Entity.FillType.Solid);
                break;
            case FillFormatType.Gradient:
                renderer.__n98010bd9270f9b100b6214a2().aipl(Spire.Presentation.Converter.Entity.FillType.Gradient);
                break;
            case FillFormatType.Pattern:
                renderer.__n98010bd9270f9b100b6214a2().aipl(Spire.Presentation.Converter.Entity.FillType.Pattern);
                break;
            case FillFormatType.Picture:
                renderer.__n98010bd9270f9b100b6214a2().aipl(Spire.Presentation.Converter.Entity.FillType.Picture);
                break;
            default:
                renderer.__n98010bd9270f9b100b6214a2().aipl(Spire.Presentation.Converter.Entity.FillType.NotSupported);
                break;
        }

        // Gradient styles map to FillKind2 codes 0 and 2 to 6, and every other style maps to 1.
        // The stops are then copied into a ColorBlend.
        if (textShape.Fill.FillType == FillFormatType.Gradient)
        {
            switch (textShape.Fill.Gradient.GradientStyle)
            {
                case GradientStyle.None:
                    renderer.__n98010bd9270f9b100b6214a2().aipl((FillKind2)0);
                    break;
                case GradientStyle.FromCorner1:
                    renderer.__n98010bd9270f9b100b6214a2().aipl((FillKind2)2);
                    break;
                case GradientStyle.FromCorner2:
                    renderer.__n98010bd9270f9b100b6214a2().aipl((FillKind2)3);
                    break;
                case GradientStyle.FromCorner3:
                    renderer.__n98010bd9270f9b100b6214a2().aipl((FillKind2)4);
                    break;
                case GradientStyle.FromCorner4:
                    renderer.__n98010bd9270f9b100b6214a2().aipl((FillKind2)5);
                    break;
                case GradientStyle.FromCenter:
                    renderer.__n98010bd9270f9b100b6214a2().aipl((FillKind2)6);
                    break;
                default:
                    renderer.__n98010bd9270f9b100b6214a2().aipl((FillKind2)1);
                    break;
            }
            // The ColorBlend has one colour slot and one position slot per stop. A stop whose
            // colour has the same Name as Color.Empty leaves its colour slot at the default Color
            // value, but its position is still copied. With zero stops, no blend is passed at all.
            ColorBlend colorBlend = new ColorBlend(textShape.Fill.Gradient.GradientStops.Count);
            if (textShape.Fill.Gradient.GradientStops.Count > 0)
            {
                for (int stopIndex = 0; stopIndex < textShape.Fill.Gradient.GradientStops.Count; stopIndex++)
                {
                    GradientStop gradientStop = textShape.Fill.Gradient.GradientStops[stopIndex];
                    if (gradientStop.Color.Color.Name != Color.Empty.Name)
                        colorBlend.Colors[stopIndex] = gradientStop.Color.Color;
                    colorBlend.Positions[stopIndex] = gradientStop.Position;
                }
                renderer.__n98010bd9270f9b100b6214a2().aipl(colorBlend);
            }
        }

        // A solid fill is written again only when its colour differs by Name from Color.Empty. An
        // empty solid colour leaves only the fill kind set above.
        if (textShape.Fill.FillType == FillFormatType.Solid && textShape.Fill.SolidColor.Color.Name != Color.Empty.Name)
        {
            renderer.__n98010bd9270f9b100b6214a2().aipl(Spire.Presentation.Converter.Entity.FillType.Solid);
            renderer.__n98010bd9270f9b100b6214a2().aipq(textShape.Fill.SolidColor.Color);
        }

        // Pattern fills pass the background colour to aipl and the foreground colour to aipq. The
        // pattern type then maps to PictureEffect codes 1 to 48 in the order listed, and unlisted
        // types use 0.
        if (textShape.Fill.FillType == FillFormatType.Pattern)
        {
            renderer.__n98010bd9270f9b100b6214a2().aipl(textShape.Fill.Pattern.BackgroundColor.Color);
            renderer.__n98010bd9270f9b100b6214a2().aipq(textShape.Fill.Pattern.ForegroundColor.Color);
            switch (textShape.Fill.Pattern.PatternType)
            {
                case PatternFillType.Percent05: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)1); break;
                case PatternFillType.Percent10: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)2); break;
                case PatternFillType.Percent20: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)3); break;
                case PatternFillType.Percent25: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)4); break;
                case PatternFillType.Percent30: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)5); break;
                case PatternFillType.Percent40: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)6); break;
                case PatternFillType.Percent50: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)7); break;
                case PatternFillType.Percent60: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)8); break;
                case PatternFillType.Percent70: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)9); break;
                case PatternFillType.Percent75: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)10); break;
                case PatternFillType.Percent80: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)11); break;
                case PatternFillType.Percent90: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)12); break;
                case PatternFillType.DarkHorizontal: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)13); break;
                case PatternFillType.DarkVertical: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)14); break;
                case PatternFillType.DarkDownwardDiagonal: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)15); break;
                case PatternFillType.DarkUpwardDiagonal: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)16); break;
                case PatternFillType.SmallCheckerBoard: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)17); break;
                case PatternFillType.Trellis: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)18); break;
                case PatternFillType.LightHorizontal: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)19); break;
                case PatternFillType.LightVertical: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)20); break;
                case PatternFillType.LightDownwardDiagonal: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)21); break;
                case PatternFillType.LightUpwardDiagonal: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)22); break;
                case PatternFillType.SmallGrid: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)23); break;
                case PatternFillType.DottedDiamond: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)24); break;
                case PatternFillType.WideDownwardDiagonal: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)25); break;
                case PatternFillType.WideUpwardDiagonal: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)26); break;
                case PatternFillType.DashedUpwardDiagonal: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)27); break;
                case PatternFillType.DashedDownwardDiagonal: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)28); break;
                case PatternFillType.NarrowVertical: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)29); break;
                case PatternFillType.NarrowHorizontal: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)30); break;
                case PatternFillType.DashedVertical: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)31); break;
                case PatternFillType.DashedHorizontal: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)32); break;
                case PatternFillType.LargeConfetti: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)33); break;
                case PatternFillType.LargeGrid: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)34); break;
                case PatternFillType.HorizontalBrick: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)35); break;
                case PatternFillType.LargeCheckerBoard: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)36); break;
                case PatternFillType.SmallConfetti: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)37); break;
                case PatternFillType.Zigzag: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)38); break;
                case PatternFillType.SolidDiamond: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)39); break;
                case PatternFillType.DiagonalBrick: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)40); break;
                case PatternFillType.OutlinedDiamond: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)41); break;
                case PatternFillType.Plaid: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)42); break;
                case PatternFillType.Sphere: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)43); break;
                case PatternFillType.Weave: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)44); break;
                case PatternFillType.DottedGrid: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)45); break;
                case PatternFillType.Divot: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)46); break;
                case PatternFillType.Shingle: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)47); break;
                case PatternFillType.Wave: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)48); break;
                default: renderer.__n98010bd9270f9b100b6214a2().aipq((PictureEffect)0); break;
            }
        }

        // Fallback for presets other than Rectangle. When the type's name contains the string from
        // TextLineFormatCollection.b and a ShapeStyle exists, the outline is enabled with the
        // style's line colour and the fill kind is set to Solid.
        if (textShape.ShapeType != ShapeType.None && textShape.ShapeType != ShapeType.Rectangle)
        {
            if (((object)textShape.ShapeType).ToString().Contains(TextLineFormatCollection.b("", 4)) && textShape.ShapeStyle != null)
            {
                renderer.__n31489056e0916d59fe3add79().atxq(true);
                renderer.__n98010bd9270f9b100b6214a2().aipl(Spire.Presentation.Converter.Entity.FillType.Solid);
                renderer.__n31489056e0916d59fe3add79().atxq(textShape.ShapeStyle.LineColor.Color);
            }
            // Independently of the check above, a shape that is not a brace or bracket and has an
            // UnDefined fill takes the ShapeStyle fill colour as a solid fill. This replaces the
            // NotSupported kind written earlier.
            if (textShape.ShapeType != ShapeType.BracePair && textShape.ShapeType != ShapeType.BracketPair && textShape.ShapeType != ShapeType.LeftBrace && textShape.ShapeType != ShapeType.LeftBracket && textShape.ShapeType != ShapeType.RightBrace && textShape.ShapeType != ShapeType.RightBracket && textShape.Fill.FillType == FillFormatType.UnDefined && textShape.ShapeStyle != null)
            {
                renderer.__n98010bd9270f9b100b6214a2().aipl(Spire.Presentation.Converter.Entity.FillType.Solid);
                renderer.__n98010bd9270f9b100b6214a2().aipq(textShape.ShapeStyle.FillColor.Color);
            }
        }

        // A picture fill with an embedded image is copied into a new Bitmap, wrapped in an
        // ImagePart and registered through resolver.adao().rtn. The fill stores the returned
        // index, not the image. A picture fill without an embedded image sets no index.
        if (textShape.Fill.FillType == FillFormatType.Picture)
        {
            IImageData embedImage = textShape.Fill.PictureFill.Picture.EmbedImage;
            if (embedImage != null)
            {
                Bitmap fillBitmap = new Bitmap(embedImage.Image);
                ImagePart imagePart = new ImagePart(resolver, fillBitmap);
                int imageIndex = resolver.adao().rtn(imagePart);
                renderer.__n98010bd9270f9b100b6214a2().aipq(imageIndex);
            }
        }

        // Outline inherited from the placeholder passes. textShape.Line rewrites every setting
        // below. Where the shape's switch has a default case, its value always replaces the
        // inherited one. For Style, begin and end length, join style, and begin and end width, an
        // unlisted shape value leaves the inherited code in place.
        if (lineFormat != null)
        {
            // A solid outline enables the line and passes its colour. A gradient outline only
            // enables it, without passing colours or stops.
            if (lineFormat.FillType == FillFormatType.Solid)
            {
                renderer.__n31489056e0916d59fe3add79().atxq(true);
                renderer.__n31489056e0916d59fe3add79().atxq(lineFormat.SolidFillColor.Color);
            }
            if (lineFormat.FillType == FillFormatType.Gradient)
            {
                renderer.__n31489056e0916d59fe3add79().atxq(true);
            }
            // None and Single both map to code 0, the next three styles map to 1 to 3, and
            // ThickBetweenThin maps to 4. Any other style writes nothing.
            switch (lineFormat.Style)
            {
                case TextLineStyle.None:
                case TextLineStyle.Single:
                    renderer.__n31489056e0916d59fe3add79().atxq((ZOrder)0);
                    break;
                case TextLineStyle.ThinThin:
                    renderer.__n31489056e0916d59fe3add79().atxq((ZOrder)1);
                    break;
                case TextLineStyle.ThinThick:
                    renderer.__n31489056e0916d59fe3add79().atxq((ZOrder)2);
                    break;
                case TextLineStyle.ThickThin:
                    renderer.__n31489056e0916d59fe3add79().atxq((ZOrder)3);
                    break;
                case TextLineStyle.ThickBetweenThin:
                    renderer.__n31489056e0916d59fe3add79().atxq((ZOrder)4);
                    break;
            }
            // A NaN width falls back to 2.0. Any defined width, including 0, is passed as it is.
            renderer.__n31489056e0916d59fe3add79().atxq(double.IsNaN(lineFormat.Width) ? 2.0 : lineFormat.Width);
            // Custom dashes share the Dash code 1. Any dash style not listed writes code 0.
            switch (lineFormat.DashStyle)
            {
                case LineDashStyleType.Dot:
                    renderer.__n31489056e0916d59fe3add79().atxr((DozenCode)2);
                    break;
                case LineDashStyleType.Dash:
                case LineDashStyleType.Custom:
                    renderer.__n31489056e0916d59fe3add79().atxr((DozenCode)1);
                    break;
                case LineDashStyleType.LargeDash:
                    renderer.__n31489056e0916d59fe3add79().atxr((DozenCode)6);
                    break;
                case LineDashStyleType.DashDot:
                    renderer.__n31489056e0916d59fe3add79().atxr((DozenCode)3);
                    break;
                case LineDashStyleType.LargeDashDot:
                    renderer.__n31489056e0916d59fe3add79().atxr((DozenCode)8);
                    break;
                case LineDashStyleType.LargeDashDotDot:
                    renderer.__n31489056e0916d59fe3add79().atxr((DozenCode)10);
                    break;
                case LineDashStyleType.SystemDash:
                    renderer.__n31489056e0916d59fe3add79().atxr((DozenCode)7);
                    break;
                case LineDashStyleType.SystemDashDot:
                    renderer.__n31489056e0916d59fe3add79().atxr((DozenCode)9);
                    break;
                default:
                    renderer.__n31489056e0916d59fe3add79().atxr((DozenCode)0);
                    break;
            }
            // atxq and atxr accept the same enum types. Begin length goes to atxq and end length
            // to atxr, while begin arrow type and width go to atxr and end arrow type and width go
            // to atxq. None shares code 0 with Short, and with Narrow for widths.
            switch (lineFormat.LineBeginLength)
            {
                case LineEndLength.None:
                case LineEndLength.Short:
                    renderer.__n31489056e0916d59fe3add79().atxq((TextAnchor)0);
                    break;
                case LineEndLength.Medium:
                    renderer.__n31489056e0916d59fe3add79().atxq((TextAnchor)1);
                    break;
                case LineEndLength.Long:
                    renderer.__n31489056e0916d59fe3add79().atxq((TextAnchor)2);
                    break;
            }
            // None and Bevel joins map to 0, Miter to 1 and Round to 2. Any other join type writes
            // nothing.
            switch (lineFormat.JoinStyle)
            {
                case LineJoinType.None:
                case LineJoinType.Bevel:
                    renderer.__n31489056e0916d59fe3add79().atxq((LineJoinKind)0);
                    break;
                case LineJoinType.Round:
                    renderer.__n31489056e0916d59fe3add79().atxq((LineJoinKind)2);
                    break;
                case LineJoinType.Miter:
                    renderer.__n31489056e0916d59fe3add79().atxq((LineJoinKind)1);
                    break;
            }
            // Arrow heads map TriangleArrowHead to 1 through NoEnd to 5, and any other type,
            // including None, maps to 0. The same table is used for the line's end arrow below.
            switch (lineFormat.LineBeginType)
            {
                case LineEndType.TriangleArrowHead:
                    renderer.__n31489056e0916d59fe3add79().atxr((DashStyle2)1);
                    break;
                case LineEndType.StealthArrow:
                    renderer.__n31489056e0916d59fe3add79().atxr((DashStyle2)2);
                    break;
                case LineEndType.Diamond:
                    renderer.__n31489056e0916d59fe3add79().atxr((DashStyle2)3);
                    break;
                case LineEndType.Oval:
                    renderer.__n31489056e0916d59fe3add79().atxr((DashStyle2)4);
                    break;
                case LineEndType.NoEnd:
                    renderer.__n31489056e0916d59fe3add79().atxr((DashStyle2)5);
                    break;
                default:
                    renderer.__n31489056e0916d59fe3add79().atxr((DashStyle2)0);
                    break;
            }
            switch (lineFormat.LineBeginWidth)
            {
                case LineEndWidth.None:
                case LineEndWidth.Narrow:
                    renderer.__n31489056e0916d59fe3add79().atxr((Orientation2)0);
                    break;
                case LineEndWidth.Medium:
                    renderer.__n31489056e0916d59fe3add79().atxr((Orientation2)1);
                    break;
                case LineEndWidth.Wide:
                    renderer.__n31489056e0916d59fe3add79().atxr((Orientation2)2);
                    break;
            }
            switch (lineFormat.LineEndLength)
            {
                case LineEndLength.None:
                case LineEndLength.Short:
                    renderer.__n31489056e0916d59fe3add79().atxr((TextAnchor)0);
                    break;
                case LineEndLength.Medium:
                    renderer.__n31489056e0916d59fe3add79().atxr((TextAnchor)1);
                    break;
                case LineEndLength.Long:
                    renderer.__n31489056e0916d59fe3add79().atxr((TextAnchor)2);
                    break;
            }
            switch (lineFormat.LineEndType)
            {
                case LineEndType.TriangleArrowHead:
                    renderer.__n31489056e0916d59fe3add79().atxq((DashStyle2)1);
                    break;
                case LineEndType.StealthArrow:
                    renderer.__n31489056e0916d59fe3add79().atxq((DashStyle2)2);
                    break;
                case LineEndType.Diamond:
                    renderer.__n31489056e0916d59fe3add79().atxq((DashStyle2)3);
                    break;
                case LineEndType.Oval:
                    renderer.__n31489056e0916d59fe3add79().atxq((DashStyle2)4);
                    break;
                case LineEndType.NoEnd:
                    renderer.__n31489056e0916d59fe3add79().atxq((DashStyle2)5);
                    break;
                default:
                    renderer.__n31489056e0916d59fe3add79().atxq((DashStyle2)0);
                    break;
            }
            switch (lineFormat.LineEndWidth)
            {
                case LineEndWidth.None:
                case LineEndWidth.Narrow:
                    renderer.__n31489056e0916d59fe3add79().atxq((Orientation2)0);
                    break;
                case LineEndWidth.Medium:
                    renderer.__n31489056e0916d59fe3add79().atxq((Orientation2)1);
                    break;
                case LineEndWidth.Wide:
                    renderer.__n31489056e0916d59fe3add79().atxq((Orientation2)2);
                    break;
            }
        }

        // The shape's own outline is written after the inherited one, so it wins wherever both
        // define a value. The mapping tables below repeat those used for the inherited outline.
        if (textShape.Line.FillType == FillFormatType.Solid)
        {
            renderer.__n31489056e0916d59fe3add79().atxq(true);
            renderer.__n31489056e0916d59fe3add79().atxq(textShape.Line.SolidFillColor.Color);
        }
        if (textShape.Line.FillType == FillFormatType.Gradient)
        {
            renderer.__n31489056e0916d59fe3add79().atxq(true);
        }
        switch (textShape.Line.Style)
        {
            case TextLineStyle.None:
            case TextLineStyle.Single:
                renderer.__n31489056e0916d59fe3add79().atxq((ZOrder)0);
                break;
            case TextLineStyle.ThinThin:
                renderer.__n31489056e0916d59fe3add79().atxq((ZOrder)1);
                break;
            case TextLineStyle.ThinThick:
                renderer.__n31489056e0916d59fe3add79().atxq((ZOrder)2);
                break;
            case TextLineStyle.ThickThin:
                renderer.__n31489056e0916d59fe3add79().atxq((ZOrder)3);
                break;
            case TextLineStyle.ThickBetweenThin:
                renderer.__n31489056e0916d59fe3add79().atxq((ZOrder)4);
                break;
        }
        // The width is always written here, so it replaces any inherited width; NaN again falls
        // back to 2.0.
        renderer.__n31489056e0916d59fe3add79().atxq(double.IsNaN(textShape.Line.Width) ? 2.0 : textShape.Line.Width);
        switch (textShape.Line.DashStyle)
        {
            case LineDashStyleType.Dot:
                renderer.__n31489056e0916d59fe3add79().atxr((DozenCode)2);
                break;
            case LineDashStyleType.Dash:
            case LineDashStyleType.Custom:
                renderer.__n31489056e0916d59fe3add79().atxr((DozenCode)1);
                break;
            case LineDashStyleType.LargeDash:
                renderer.__n31489056e0916d59fe3add79().atxr((DozenCode)6);
                break;
            case LineDashStyleType.DashDot:
                renderer.__n31489056e0916d59fe3add79().atxr((DozenCode)3);
                break;
            case LineDashStyleType.LargeDashDot:
                renderer.__n31489056e0916d59fe3add79().atxr((DozenCode)8);
                break;
            case LineDashStyleType.LargeDashDotDot:
                renderer.__n31489056e0916d59fe3add79().atxr((DozenCode)10);
                break;
            case LineDashStyleType.SystemDash:
                renderer.__n31489056e0916d59fe3add79().atxr((DozenCode)7);
                break;
            case LineDashStyleType.SystemDashDot:
                renderer.__n31489056e0916d59fe3add79().atxr((DozenCode)9);
                break;
            default:
                renderer.__n31489056e0916d59fe3add79().atxr((DozenCode)0);
                break;
        }
        // A dashed outline whose fill is UnDefined is enabled and takes its colour from
        // ShapeStyle.LineColor. This check comes after the dash code, so both end up set.
        if (textShape.Line.DashStyle != LineDashStyleType.None && textShape.Line.FillFormat.FillType == FillFormatType.UnDefined && textShape.ShapeStyle != null)
        {
            renderer.__n31489056e0916d59fe3add79().atxq(true);
            renderer.__n31489056e0916d59fe3add79().atxq(textShape.ShapeStyle.LineColor.Color);
        }
        switch (textShape.Line.LineBeginLength)
        {
            case LineEndLength.None:
            case LineEndLength.Short:
                renderer.__n31489056e0916d59fe3add79().atxq((TextAnchor)0);
                break;
            case LineEndLength.Medium:
                renderer.__n31489056e0916d59fe3add79().atxq((TextAnchor)1);
                break;
            case LineEndLength.Long:
                renderer.__n31489056e0916d59fe3add79().atxq((TextAnchor)2);
                break;
        }
        switch (textShape.Line.JoinStyle)
        {
            case LineJoinType.None:
            case LineJoinType.Bevel:
                renderer.__n31489056e0916d59fe3add79().atxq((LineJoinKind)0);
                break;
            case LineJoinType.Round:
                renderer.__n31489056e0916d59fe3add79().atxq((LineJoinKind)2);
                break;
            case LineJoinType.Miter:
                renderer.__n31489056e0916d59fe3add79().atxq((LineJoinKind)1);
                break;
        }
        switch (textShape.Line.LineBeginType)
        {
            case LineEndType.TriangleArrowHead:
                renderer.__n31489056e0916d59fe3add79().atxr((DashStyle2)1);
                break;
            case LineEndType.StealthArrow:
                renderer.__n31489056e0916d59fe3add79().atxr((DashStyle2)2);
                break;
            case LineEndType.Diamond:
                renderer.__n31489056e0916d59fe3add79().atxr((DashStyle2)3);
                break;
            case LineEndType.Oval:
                renderer.__n31489056e0916d59fe3add79().atxr((DashStyle2)4);
                break;
            case LineEndType.NoEnd:
                renderer.__n31489056e0916d59fe3add79().atxr((DashStyle2)5);
                break;
            default:
                renderer.__n31489056e0916d59fe3add79().atxr((DashStyle2)0);
                break;
        }
        switch (textShape.Line.LineBeginWidth)
        {
            case LineEndWidth.None:
            case LineEndWidth.Narrow:
                renderer.__n31489056e0916d59fe3add79().atxr((Orientation2)0);
                break;
            case LineEndWidth.Medium:
                renderer.__n31489056e0916d59fe3add79().atxr((Orientation2)1);
                break;
            case LineEndWidth.Wide:
                renderer.__n31489056e0916d59fe3add79().atxr((Orientation2)2);
                break;
        }
        switch (textShape.Line.LineEndLength)
        {
            case LineEndLength.None:
            case LineEndLength.Short:
                renderer.__n31489056e0916d59fe3add79().atxr((TextAnchor)0);
                break;
            case LineEndLength.Medium:
                renderer.__n31489056e0916d59fe3add79().atxr((TextAnchor)1);
                break;
            case LineEndLength.Long:
                renderer.__n31489056e0916d59fe3add79().atxr((TextAnchor)2);
                break;
        }
        switch (textShape.Line.LineEndType)
        {
            case LineEndType.TriangleArrowHead:
                renderer.__n31489056e0916d59fe3add79().atxq((DashStyle2)1);
                break;
            case LineEndType.StealthArrow:
                renderer.__n31489056e0916d59fe3add79().atxq((DashStyle2)2);
                break;
            case LineEndType.Diamond:
                renderer.__n31489056e0916d59fe3add79().atxq((DashStyle2)3);
                break;
            case LineEndType.Oval:
                renderer.__n31489056e0916d59fe3add79().atxq((DashStyle2)4);
                break;
            case LineEndType.NoEnd:
                renderer.__n31489056e0916d59fe3add79().atxq((DashStyle2)5);
                break;
            default:
                renderer.__n31489056e0916d59fe3add79().atxq((DashStyle2)0);
                break;
        }
        switch (textShape.Line.LineEndWidth)
        {
            case LineEndWidth.None:
            case LineEndWidth.Narrow:
                renderer.__n31489056e0916d59fe3add79().atxq((Orientation2)0);
                break;
            case LineEndWidth.Medium:
                renderer.__n31489056e0916d59fe3add79().atxq((Orientation2)1);
                break;
            case LineEndWidth.Wide:
                renderer.__n31489056e0916d59fe3add79().atxq((Orientation2)2);
                break;
        }

        // When __n8527a891e224136950ff32ca() returns true, the fill is replaced by the parent
        // slide's background fill. A solid background passes its colour and then the Solid kind. A
        // gradient background is converted the same way as a gradient shape fill. Any other
        // background type leaves the shape's own fill in place.
        if (textShape.__n8527a891e224136950ff32ca())
        {
            if (textShape.Parent.SlideBackground.Fill.FillType == FillFormatType.Solid)
            {
                renderer.__n98010bd9270f9b100b6214a2().aipq(textShape.Parent.SlideBackground.Fill.SolidColor.Color);
                renderer.__n98010bd9270f9b100b6214a2().aipl(Spire.Presentation.Converter.Entity.FillType.Solid);
            }
            else if (textShape.Parent.SlideBackground.Fill.FillType == FillFormatType.Gradient)
            {
                switch (textShape.Parent.SlideBackground.Fill.Gradient.GradientStyle)
                {
                    case GradientStyle.None:
                        renderer.__n98010bd9270f9b100b6214a2().aipl((FillKind2)0);
                        break;
                    case GradientStyle.FromCorner1:
                        renderer.__n98010bd9270f9b100b6214a2().aipl((FillKind2)2);
                        break;
                    case GradientStyle.FromCorner2:
                        renderer.__n98010bd9270f9b100b6214a2().aipl((FillKind2)3);
                        break;
                    case GradientStyle.FromCorner3:
                        renderer.__n98010bd9270f9b100b6214a2().aipl((FillKind2)4);
                        break;
                    case GradientStyle.FromCorner4:
                        renderer.__n98010bd9270f9b100b6214a2().aipl((FillKind2)5);
                        break;
                    case GradientStyle.FromCenter:
                        renderer.__n98010bd9270f9b100b6214a2().aipl((FillKind2)6);
                        break;
                    default:
                        renderer.__n98010bd9270f9b100b6214a2().aipl((FillKind2)1);
                        break;
                }
                // Same ColorBlend rules as for the shape's gradient: one slot per stop,
                // Empty-named colours left at their default, and no blend for zero stops.
                ColorBlend colorBlend = new ColorBlend(textShape.Parent.SlideBackground.Fill.Gradient.GradientStops.Count);
                if (textShape.Parent.SlideBackground.Fill.Gradient.GradientStops.Count > 0)
                {
                    for (int stopIndex = 0; stopIndex < textShape.Parent.SlideBackground.Fill.Gradient.GradientStops.Count; stopIndex++)
                    {
                        GradientStop gradientStop = textShape.Parent.SlideBackground.Fill.Gradient.GradientStops[stopIndex];
                        if (gradientStop.Color.Color.Name != Color.Empty.Name)
                            colorBlend.Colors[stopIndex] = gradientStop.Color.Color;
                        colorBlend.Positions[stopIndex] = gradientStop.Position;
                    }
                    renderer.__n98010bd9270f9b100b6214a2().aipl(colorBlend);
                }
            }
        }

        // RotateWithShape is passed as a bool only when it is defined; TriState.Null leaves the
        // renderer's value alone.
        if (textShape.Fill.RotateWithShape != TriState.Null)
        {
            renderer.__n98010bd9270f9b100b6214a2().aipl(textShape.Fill.RotateWithShape == TriState.True);
        }

        // Without a frame, or with zero paragraphs, the method ends here, and the text box keeps
        // the empty text it was created with.
        if (frame == null || frame.Paragraphs.Count <= 0)
            return;

        // Paragraph 0 reuses the entry already at index 0 of the text box's paragraph list. Later
        // paragraphs are new objects, appended only at the end of their iteration, so the list
        // order matches the frame order.
        for (int paragraphIndex = 0; paragraphIndex < frame.Paragraphs.Count; paragraphIndex++)
        {
            TextParagraph sourceParagraph = frame.Paragraphs[paragraphIndex];
            Paragraph paragraph = null;
            if (paragraphIndex != 0)
                paragraph = new Paragraph();
            else
                paragraph = paragraphs.avty(0);

            // The bullet flag is always written. Bullet character, colour, font, size, type,
            // numbering and picture are read only when HasBullet is true.
            paragraph.plt(sourceParagraph.HasBullet);
            if (sourceParagraph.HasBullet)
            {
                paragraph.plt(sourceParagraph.BulletChar);
                // A custom bullet colour is resolved by colour type: RGB directly, Scheme through
                // slide.bti, and KnownColor through a ColorFormat built with no slide; other
                // colour types set nothing. Without a custom colour, a solid default character
                // fill supplies it. Run colours later in the loop also overwrite it unless
                // CustomBulletColor is true.
                if (sourceParagraph.CustomBulletColor)
                {
                    switch (sourceParagraph.BulletColor.ColorType)
                    {
                        case ColorType.RGB:
                            paragraph.pma(sourceParagraph.BulletColor.Color);
                            break;
                        case ColorType.Scheme:
                            paragraph.pma(slide.bti(sourceParagraph.BulletColor.SchemeColor).Color);
                            break;
                        case ColorType.KnownColor:
                            paragraph.pma(new ColorFormat((IActiveSlide)null, sourceParagraph.BulletColor.KnownColor).Color);
                            break;
                    }
                }
                else if (sourceParagraph.DefaultCharacterProperties.Fill.FillType == FillFormatType.Solid)
                {
                    paragraph.pma(sourceParagraph.DefaultCharacterProperties.Fill.SolidColor.Color);
                }

                // A custom bullet font is registered once per TextFont. A new entry takes key
                // fonts.Count, so with three fonts present it gets key 3, and the builder, the
                // paragraph and the resolver's font lists all receive index 3. A font already
                // present is instead found by FontName. If no entry matches by name, no index is
                // set.
                if (sourceParagraph.CustomBulletFont && sourceParagraph.BulletFont != null)
                {
                    FontBuilder bulletFontBuilder = new FontBuilder();
                    TextFont bulletFont = sourceParagraph.BulletFont;
                    if (!fonts.ContainsValue(bulletFont))
                    {
                        bulletFontBuilder.__n5feceb66ffc86f38d952786c(bulletFont.FontName);
                        bulletFontBuilder.__n4b227777d4dd1fc61c6f884f(bulletFont.CharSet);
                        bulletFontBuilder.ajyo(bulletFont.PitchFamily);
                        bulletFontBuilder.__n5feceb66ffc86f38d952786c(bulletFont.PitchFamily);
                        fonts.Add(fonts.Count, bulletFont);
                        ((BinaryBlock)bulletFontBuilder).__n4b227777d4dd1fc61c6f884f((short)(fonts.Count - 1));
                        paragraph.pma(fonts.Count - 1);
                        resolver.adav().ajxx().agqq().ajzq().dkf().Add(bulletFontBuilder);
                        resolver.adap().dvq(new FontReference(bulletFontBuilder));
                    }
                    else
                    {
                        foreach (KeyValuePair<int, TextFont> entry in fonts)
                        {
                            if (entry.Value.FontName == bulletFont.FontName)
                            {
                                paragraph.pma(entry.Key);
                                break;
                            }
                        }
                    }
                }
                // A NaN BulletSize keeps the value pmi() currently returns, and pmh records
                // whether the size was undefined. A defined size is truncated to short, so 75.5
                // becomes 75.
                paragraph.pmj(float.IsNaN(sourceParagraph.BulletSize) ? paragraph.pmi() : (short)sourceParagraph.BulletSize);
                paragraph.pmh(float.IsNaN(sourceParagraph.BulletSize));

                // Symbol, Numbered and Picture bullets map to SelectionMode 1, 2 and 0, and only
                // numbered bullets also pass their starting BulletNumber. UnDefined and None write
                // no mode.
                if (sourceParagraph.BulletType != TextBulletType.UnDefined && sourceParagraph.BulletType != TextBulletType.None)
                {
                    switch (sourceParagraph.BulletType)
                    {
                        case TextBulletType.Symbol:
                            paragraph.plt((SelectionMode)1);
                            break;
                        case TextBulletType.Numbered:
                            paragraph.plt((SelectionMode)2);
                            paragraph.pls(sourceParagraph.BulletNumber);
                            break;
                        case TextBulletType.Picture:
                            paragraph.plt((SelectionMode)0);
                            break;
                    }
                }
                // Numbered styles map to ResultCode2 values 0 to 37 in the order listed. The last
                // three listed styles reuse codes 27, 37 and 36. Any style not listed writes no
                // code.
                if (sourceParagraph.BulletType == TextBulletType.Numbered)
                {
                    switch (sourceParagraph.BulletStyle)
                    {
                        case NumberedBulletStyle.BulletAlphaLCPeriod: paragraph.plt((ResultCode2)0); break;
                        case NumberedBulletStyle.BulletAlphaUCPeriod: paragraph.plt((ResultCode2)1); break;
                        case NumberedBulletStyle.BulletArabicParenRight: paragraph.plt((ResultCode2)2); break;
                        case NumberedBulletStyle.BulletArabicPeriod: paragraph.plt((ResultCode2)3); break;
                        case NumberedBulletStyle.BulletRomanLCParenBoth: paragraph.plt((ResultCode2)4); break;
                        case NumberedBulletStyle.BulletRomanLCParenRight: paragraph.plt((ResultCode2)5); break;
                        case NumberedBulletStyle.BulletRomanLCPeriod: paragraph.plt((ResultCode2)6); break;
                        case NumberedBulletStyle.BulletRomanUCPeriod: paragraph.plt((ResultCode2)7); break;
                        case NumberedBulletStyle.BulletAlphaLCParenBoth: paragraph.plt((ResultCode2)8); break;
                        case NumberedBulletStyle.BulletAlphaLCParenRight: paragraph.plt((ResultCode2)9); break;
                        case NumberedBulletStyle.BulletAlphaUCParenBoth: paragraph.plt((ResultCode2)10); break;
                        case NumberedBulletStyle.BulletAlphaUCParenRight: paragraph.plt((ResultCode2)11); break;
                        case NumberedBulletStyle.BulletArabicParenBoth: paragraph.plt((ResultCode2)12); break;
                        case NumberedBulletStyle.BulletArabicPlain: paragraph.plt((ResultCode2)13); break;
                        case NumberedBulletStyle.BulletRomanUCParenBoth: paragraph.plt((ResultCode2)14); break;
                        case NumberedBulletStyle.BulletRomanUCParenRight: paragraph.plt((ResultCode2)15); break;
                        case NumberedBulletStyle.BulletSimpChinPlain: paragraph.plt((ResultCode2)16); break;
                        case NumberedBulletStyle.BulletSimpChinPeriod: paragraph.plt((ResultCode2)17); break;
                        case NumberedBulletStyle.BulletCircleNumDBPlain: paragraph.plt((ResultCode2)18); break;
                        case NumberedBulletStyle.BulletCircleNumWDWhitePlain: paragraph.plt((ResultCode2)19); break;
                        case NumberedBulletStyle.BulletCircleNumWDBlackPlain: paragraph.plt((ResultCode2)20); break;
                        case NumberedBulletStyle.BulletTradChinPlain: paragraph.plt((ResultCode2)21); break;
                        case NumberedBulletStyle.BulletTradChinPeriod: paragraph.plt((ResultCode2)22); break;
                        case NumberedBulletStyle.BulletArabicAlphaDash: paragraph.plt((ResultCode2)23); break;
                        case NumberedBulletStyle.BulletArabicAbjadDash: paragraph.plt((ResultCode2)24); break;
                        case NumberedBulletStyle.BulletHebrewAlphaDash: paragraph.plt((ResultCode2)25); break;
                        case NumberedBulletStyle.BulletKanjiKoreanPlain: paragraph.plt((ResultCode2)26); break;
                        case NumberedBulletStyle.BulletKanjiKoreanPeriod: paragraph.plt((ResultCode2)27); break;
                        case NumberedBulletStyle.BulletArabicDBPlain: paragraph.plt((ResultCode2)28); break;
                        case NumberedBulletStyle.BulletArabicDBPeriod: paragraph.plt((ResultCode2)29); break;
                        case NumberedBulletStyle.BulletThaiAlphaPeriod: paragraph.plt((ResultCode2)30); break;
                        case NumberedBulletStyle.BulletThaiAlphaParenRight: paragraph.plt((ResultCode2)31); break;
                        case NumberedBulletStyle.BulletThaiAlphaParenBoth: paragraph.plt((ResultCode2)32); break;
                        case NumberedBulletStyle.BulletThaiNumPeriod: paragraph.plt((ResultCode2)33); break;
                        case NumberedBulletStyle.BulletThaiNumParenRight: paragraph.plt((ResultCode2)34); break;
                        case NumberedBulletStyle.BulletThaiNumParenBoth: paragraph.plt((ResultCode2)35); break;
                        case NumberedBulletStyle.BulletHindiAlphaPeriod: paragraph.plt((ResultCode2)36); break;
                        case NumberedBulletStyle.BulletHindiNumPeriod: paragraph.plt((ResultCode2)37); break;
                        case NumberedBulletStyle.BulletKanjiSimpChinDBPeriod: paragraph.plt((ResultCode2)27); break;
                        case NumberedBulletStyle.BulletHindiNumParenRight: paragraph.plt((ResultCode2)37); break;
                        case NumberedBulletStyle.BulletHindiAlpha1Period: paragraph.plt((ResultCode2)36); break;
                    }
                }
                // A bullet picture is copied into a new Bitmap, wrapped in a BulletImagePart and
                // handed to resolver.adbg().dqu. The paragraph stores adbg().get_Count() - 1, read
                // right after that call and cast to short.
                if (sourceParagraph.BulletPicture.EmbedImage != null)
                {
                    Bitmap bulletBitmap = new Bitmap(sourceParagraph.BulletPicture.EmbedImage.Image);
                    BulletImagePart bulletImage = new BulletImagePart(resolver, bulletBitmap);
                    resolver.adbg().dqu(bulletImage);
                    paragraph.pmw((short)(resolver.adbg().get_Count() - 1));
                }
            }
            // The paragraph text passes through two Replace calls whose search and replacement
            // strings come from TextLineFormatCollection.b. Run texts and the hyperlink positions
            // below use the same two replacements, so link offsets are counted in the replaced
            // text.
            paragraph.plt(sourceParagraph.Text.Replace(TextLineFormatCollection.b("", 4), TextLineFormatCollection.b("", 4)).Replace(TextLineFormatCollection.b("", 4), TextLineFormatCollection.b("", 4)));

            // For placeholder shapes, the level-1 entry of the style picked by placeholder type
            // supplies tab size, spacing and line spacing first. Each value is truncated to short,
            // so a SpaceAfter of 6.5 becomes 6.
            if (textShape.Placeholder != null)
            {
                new FontBuilder();
                TextStyle levelStyles;
                switch (textShape.Placeholder.Type)
                {
                    case PlaceholderType.Title:
                    case PlaceholderType.CenteredTitle:
                        levelStyles = styles[TextLineFormatCollection.b("", 4)];
                        break;
                    case PlaceholderType.Body:
                        levelStyles = styles[TextLineFormatCollection.b("", 4)];
                        break;
                    default:
                        levelStyles = styles[TextLineFormatCollection.b("", 4)];
                        break;
                }
                if (levelStyles.cpt[1] != null)
                {
                    if (!float.IsNaN(levelStyles.cpt[1].DefaultTabSize))
                        paragraph.pml((short)levelStyles.cpt[1].DefaultTabSize);
                    if (!float.IsNaN(levelStyles.cpt[1].SpaceAfter))
                        paragraph.pmm((short)levelStyles.cpt[1].SpaceAfter);
                    if (!float.IsNaN(levelStyles.cpt[1].SpaceBefore))
                        paragraph.pma((short)levelStyles.cpt[1].SpaceBefore);
                    if (!float.IsNaN(levelStyles.cpt[1].LineSpacing))
                        paragraph.plu((short)levelStyles.cpt[1].LineSpacing);
                }
            }
            // The paragraph's own defined values are applied after the placeholder style, so they
            // take precedence. An undefined NaN value keeps whatever the style set.
            if (!float.IsNaN(sourceParagraph.DefaultTabSize))
                paragraph.pml((short)sourceParagraph.DefaultTabSize);
            if (!float.IsNaN(sourceParagraph.SpaceBefore))
                paragraph.pma((short)sourceParagraph.SpaceBefore);
            if (!float.IsNaN(sourceParagraph.SpaceAfter))
                paragraph.pmm((short)sourceParagraph.SpaceAfter);
            if (!float.IsNaN(sourceParagraph.LineSpacing))
                paragraph.plu((short)sourceParagraph.LineSpacing);

            // tmf is called on pnj() once, before any run is added with tme, and only when the
            // paragraph has ranges. A paragraph without ranges keeps only the text set above.
            if (sourceParagraph.TextRanges.Count > 0)
            {
                paragraph.pnj().tmf();
                for (int rangeIndex = 0; rangeIndex < sourceParagraph.TextRanges.Count; rangeIndex++)
                {
                    // Each range produces one run. Its font index, colour and height are written
                    // several times in priority order, and the last write of each wins.
                    TextRange range = sourceParagraph.TextRanges[rangeIndex];
                    LineFormat4 runFormat = new LineFormat4();
                    FontBuilder themeFontBuilder = new FontBuilder();
                    TextFont themeFont;
                    // The base font is the theme's minor Latin font when the theme name is
                    // non-null and, lower-cased, differs from the string from
                    // TextLineFormatCollection.b. Otherwise, including a null name, it is the
                    // major Latin font.
                    if (slide.Theme.Name != null && slide.Theme.Name.ToLower() != TextLineFormatCollection.b("", 4))
                        themeFont = slide.Theme.FontScheme.MinorFont.LatinFont;
                    else
                        themeFont = slide.Theme.FontScheme.MajorFont.LatinFont;
                    // The theme font is registered or looked up the same way as the bullet font.
                    // It also becomes the paragraph's font index unless the bullet font is custom.
                    // A font found by ContainsValue but matched by no FontName sets no index.
                    if (!fonts.ContainsValue(themeFont))
                    {
                        themeFontBuilder.__n5feceb66ffc86f38d952786c(themeFont.FontName);
                        themeFontBuilder.__n4b227777d4dd1fc61c6f884f(themeFont.CharSet);
                        themeFontBuilder.ajyo(themeFont.PitchFamily);
                        themeFontBuilder.__n5feceb66ffc86f38d952786c(themeFont.PitchFamily);
                        fonts.Add(fonts.Count, themeFont);
                        ((BinaryBlock)themeFontBuilder).__n4b227777d4dd1fc61c6f884f((short)(fonts.Count - 1));
                        runFormat.aigr(fonts.Count - 1);
                        resolver.adav().ajxx().agqq().ajzq().dkf().Add(themeFontBuilder);
                        resolver.adap().dvq(new FontReference(themeFontBuilder));
                        if (!sourceParagraph.CustomBulletFont)
                            paragraph.pma(fonts.Count - 1);
                    }
                    else
                    {
                        foreach (KeyValuePair<int, TextFont> entry in fonts)
                        {
                            if (entry.Value.FontName == themeFont.FontName)
                            {
                                runFormat.aigr(entry.Key);
                                if (!sourceParagraph.CustomBulletFont)
                                    paragraph.pma(entry.Key);
                                break;
                            }
                        }
                    }
                    // Height starts at 18 and is replaced by the inherited fontHeight only when
                    // that is positive, so the initial 0 keeps 18. An inherited 24.9 becomes 24
                    // for the run, and also for the bullet size unless the bullet font is custom.
                    runFormat.aigi((short)18);
                    // The inherited colour always goes to the run, and to the bullet unless the
                    // bullet colour is custom.
                    runFormat.aigr(color);
                    if (!sourceParagraph.CustomBulletColor)
                        paragraph.pma(color);
                    if (fontHeight > 0f)
                    {
                        runFormat.aigi((short)fontHeight);
                        if (!sourceParagraph.CustomBulletFont)
                            paragraph.pmj((short)fontHeight);
                    }

                    FontBuilder rangeFontBuilder = new FontBuilder();
                    // TextInternal goes to the string overload of aigr and Text to the string
                    // overload of aigi, both after the same two replacements.
                    runFormat.aigr(range.TextInternal.Replace(TextLineFormatCollection.b("", 4), TextLineFormatCollection.b("", 4)).Replace(TextLineFormatCollection.b("", 4), TextLineFormatCollection.b("", 4)));
                    runFormat.aigi(range.Text.Replace(TextLineFormatCollection.b("", 4), TextLineFormatCollection.b("", 4)).Replace(TextLineFormatCollection.b("", 4), TextLineFormatCollection.b("", 4)));
                    // A solid range fill overrides the inherited colour for the run and, unless
                    // CustomBulletColor is set, for the bullet.
                    if (range.Fill.FillType == FillFormatType.Solid)
                    {
                        runFormat.aigr(range.Fill.SolidColor.Color);
                        if (!sourceParagraph.CustomBulletColor)
                            paragraph.pma(range.Fill.SolidColor.Color);
                    }

                    // A range with a non-empty ClickAction address adds a hyperlink to the text
                    // box. linkBlock is written first, then the address, then the start position,
                    // and finally the end position, offset + linkLength. An empty range text still
                    // counts as length 1.
                    if (range.ClickAction.Address != null && range.ClickAction.Address != "")
                    {
                        int linkLength;
                        if (range.Text == "")
                            linkLength = 1;
                        else
                            linkLength = range.Text.Replace(TextLineFormatCollection.b("", 4), TextLineFormatCollection.b("", 4)).Replace(TextLineFormatCollection.b("", 4), TextLineFormatCollection.b("", 4)).Length;
                        // Every linked range creates its own entry from textBox.ahyt().tru(), so
                        // two linked ranges give two entries.
                        TextRunEditor link = textBox.ahyt().tru();
                        link.WriteBlock(linkBlock);
                        link.WriteText(range.ClickAction.Address);
                        // offset is the run's start position, counted over the whole frame's
                        // replaced text. Each earlier paragraph adds its length, or 1 if empty.
                        // Each non-empty earlier paragraph after the first adds 1 more, and the
                        // current paragraph adds 1 when it is not the first. Example: a first
                        // paragraph of length 2, an empty second one and a link in the first run
                        // of the third give 2 + 1 + 1 = 4.
                        int offset = 0;
                        if (paragraphIndex == 0 && rangeIndex == 0)
                        {
                            link.SetSize(0);
                        }
                        else
                        {
                            if (paragraphIndex > 0)
                            {
                                for (int k = 0; k <= paragraphIndex; k++)
                                {
                                    if (k == paragraphIndex && k > 0)
                                    {
                                        offset++;
                                        continue;
                                    }
                                    if (k > 0 && frame.Paragraphs[k].Text != "")
                                        offset++;
                                    if (frame.Paragraphs[k].Text == "")
                                        offset++;
                                    else
                                        offset += frame.Paragraphs[k].Text.Replace(TextLineFormatCollection.b("", 4), TextLineFormatCollection.b("", 4)).Replace(TextLineFormatCollection.b("", 4), TextLineFormatCollection.b("", 4)).Length;
                                }
                            }
                            // Earlier ranges of the current paragraph then add their replaced
                            // lengths, and an empty range adds 1, so ranges of lengths 3 and 0 add
                            // 3 + 1 = 4. The first run of the first paragraph skips all of this
                            // and starts at 0.
                            for (int k = 0; k < rangeIndex; k++)
                            {
                                if (sourceParagraph.TextRanges[k].Text == "")
                                    offset++;
                                offset += sourceParagraph.TextRanges[k].Text.Replace(TextLineFormatCollection.b("", 4), TextLineFormatCollection.b("", 4)).Replace(TextLineFormatCollection.b("", 4), TextLineFormatCollection.b("", 4)).Length;
                            }
                            link.SetSize(offset);
                        }
                        link.SetCapacity(offset + linkLength);
                    }

                    // The frame's own level-1 style overrides the run height and may supply a
                    // font. A known font is looked up by FontName. An unknown one is registered
                    // under the next key, unless its name contains the string from
                    // TextLineFormatCollection.b, in which case no index is set from it.
                    if (frame.TextStyle != null && frame.TextStyle.cpt[1] != null)
                    {
                        if (!float.IsNaN(frame.TextStyle.cpt[1].DefaultTextRangeProperties.FontHeight))
                            runFormat.aigi((short)frame.TextStyle.cpt[1].DefaultTextRangeProperties.FontHeight);
                        if (frame.TextStyle.cpt[1].DefaultTextRangeProperties.LatinFont != null)
                        {
                            TextFont styleFont = frame.TextStyle.cpt[1].DefaultTextRangeProperties.LatinFont;
                            if (fonts.ContainsValue(styleFont))
                            {
                                foreach (KeyValuePair<int, TextFont> entry in fonts)
                                {
                                    if (entry.Value.FontName == styleFont.FontName)
                                    {
                                        runFormat.aigr(entry.Key);
                                        if (!sourceParagraph.CustomBulletFont)
                                            paragraph.pma(entry.Key);
                                        break;
                                    }
                                }
                            }
                            else if (!styleFont.FontName.Contains(TextLineFormatCollection.b("", 4)))
                            {
                                rangeFontBuilder.__n5feceb66ffc86f38d952786c(styleFont.FontName);
                                rangeFontBuilder.__n4b227777d4dd1fc61c6f884f(styleFont.CharSet);
                                rangeFontBuilder.ajyo(styleFont.PitchFamily);
                                rangeFontBuilder.__n5feceb66ffc86f38d952786c(styleFont.PitchFamily);
                                fonts.Add(fonts.Count, styleFont);
                                ((BinaryBlock)rangeFontBuilder).__n4b227777d4dd1fc61c6f884f((short)(fonts.Count - 1));
                                runFormat.aigr(fonts.Count - 1);
                                resolver.adav().ajxx().agqq().ajzq().dkf().Add(rangeFontBuilder);
                                resolver.adap().dvq(new FontReference(rangeFontBuilder));
                                if (!sourceParagraph.CustomBulletFont)
                                    paragraph.pma(fonts.Count - 1);
                            }
                        }
                    }

                    // Range height, bold and italic write the inherited value first and the
                    // range's explicit value second. Underline starts from the inherited flag, and
                    // the range can only turn it on, through a TextUnderlineType other than
                    // UnDefined and None.
                    if (!float.IsNaN(range.FontHeight))
                        runFormat.aigi((short)range.FontHeight);
                    runFormat.aigk(bold);
                    if (range.IsBold != TriState.Null)
                        runFormat.aigk(range.IsBold == TriState.True);
                    runFormat.aigm(italic);
                    if (range.IsItalic != TriState.Null)
                        runFormat.aigm(range.IsItalic == TriState.True);
                    runFormat.aigi(underline);
                    if (range.TextUnderlineType != TextUnderlineType.UnDefined && range.TextUnderlineType != TextUnderlineType.None)
                        runFormat.aigi(true);

                    // Font index priority, from lowest to highest: theme font, frame style font,
                    // inherited textFont, paragraph default font, range Latin font. Each step
                    // looks a known font up by name or registers a new one under key fonts.Count,
                    // skipping names that contain the string from TextLineFormatCollection.b. Each
                    // step also sets the paragraph's font index unless the bullet font is custom.
                    if (textFont != null)
                    {
                        if (fonts.ContainsValue(textFont))
                        {
                            foreach (KeyValuePair<int, TextFont> entry in fonts)
                            {
                                if (entry.Value.FontName == textFont.FontName)
                                {
                                    runFormat.aigr(entry.Key);
                                    if (!sourceParagraph.CustomBulletFont)
                                        paragraph.pma(entry.Key);
                                    break;
                                }
                            }
                        }
                        else if (!textFont.FontName.Contains(TextLineFormatCollection.b("", 4)))
                        {
                            rangeFontBuilder.__n5feceb66ffc86f38d952786c(textFont.FontName);
                            rangeFontBuilder.__n4b227777d4dd1fc61c6f884f(textFont.CharSet);
                            rangeFontBuilder.ajyo(textFont.PitchFamily);
                            rangeFontBuilder.__n5feceb66ffc86f38d952786c(textFont.PitchFamily);
                            fonts.Add(fonts.Count, textFont);
                            ((BinaryBlock)rangeFontBuilder).__n4b227777d4dd1fc61c6f884f((short)(fonts.Count - 1));
                            runFormat.aigr(fonts.Count - 1);
                            resolver.adav().ajxx().agqq().ajzq().dkf().Add(rangeFontBuilder);
                            resolver.adap().dvq(new FontReference(rangeFontBuilder));
                            if (!sourceParagraph.CustomBulletFont)
                                paragraph.pma(fonts.Count - 1);
                        }
                    }

                    // The paragraph's default Latin font is written after the inherited font, so
                    // it replaces that font's index for this run.
                    if (range.Paragraph.DefaultCharacterProperties.LatinFont != null)
                    {
                        TextFont paragraphFont = range.Paragraph.DefaultCharacterProperties.LatinFont;
                        if (fonts.ContainsValue(paragraphFont))
                        {
                            foreach (KeyValuePair<int, TextFont> entry in fonts)
                            {
                                if (entry.Value.FontName == paragraphFont.FontName)
                                {
                                    runFormat.aigr(entry.Key);
                                    if (!sourceParagraph.CustomBulletFont)
                                        paragraph.pma(entry.Key);
                                    break;
                                }
                            }
                        }
                        else if (!paragraphFont.FontName.Contains(TextLineFormatCollection.b("", 4)))
                        {
                            rangeFontBuilder.__n5feceb66ffc86f38d952786c(paragraphFont.FontName);
                            rangeFontBuilder.__n4b227777d4dd1fc61c6f884f(paragraphFont.CharSet);
                            rangeFontBuilder.ajyo(paragraphFont.PitchFamily);
                            rangeFontBuilder.__n5feceb66ffc86f38d952786c(paragraphFont.PitchFamily);
                            fonts.Add(fonts.Count, paragraphFont);
                            ((BinaryBlock)rangeFontBuilder).__n4b227777d4dd1fc61c6f884f((short)(fonts.Count - 1));
                            runFormat.aigr(fonts.Count - 1);
                            resolver.adav().ajxx().agqq().ajzq().dkf().Add(rangeFontBuilder);
                            resolver.adap().dvq(new FontReference(rangeFontBuilder));
                            if (!sourceParagraph.CustomBulletFont)
                                paragraph.pma(fonts.Count - 1);
                        }
                    }

                    // The range's own Latin font is written last, so it decides the run's font
                    // index whenever it is present and its name passes the contains check.
                    if (range.LatinFont != null)
                    {
                        TextFont rangeFont = range.LatinFont;
                        if (fonts.ContainsValue(rangeFont))
                        {
                            foreach (KeyValuePair<int, TextFont> entry in fonts)
                            {
                                if (entry.Value.FontName == rangeFont.FontName)
                                {
                                    runFormat.aigr(entry.Key);
                                    if (!sourceParagraph.CustomBulletFont)
                                        paragraph.pma(entry.Key);
                                    break;
                                }
                            }
                        }
                        else if (!rangeFont.FontName.Contains(TextLineFormatCollection.b("", 4)))
                        {
                            rangeFontBuilder.__n5feceb66ffc86f38d952786c(rangeFont.FontName);
                            rangeFontBuilder.__n4b227777d4dd1fc61c6f884f(rangeFont.CharSet);
                            rangeFontBuilder.ajyo(rangeFont.PitchFamily);
                            rangeFontBuilder.__n5feceb66ffc86f38d952786c(rangeFont.PitchFamily);
                            fonts.Add(fonts.Count, rangeFont);
                            ((BinaryBlock)rangeFontBuilder).__n4b227777d4dd1fc61c6f884f((short)(fonts.Count - 1));
                            runFormat.aigr(fonts.Count - 1);
                            resolver.adav().ajxx().agqq().ajzq().dkf().Add(rangeFontBuilder);
                            resolver.adap().dvq(new FontReference(rangeFontBuilder));
                            if (!sourceParagraph.CustomBulletFont)
                                paragraph.pma(fonts.Count - 1);
                        }
                    }

                    // The run is added to the paragraph only after all its properties are set.
                    paragraph.pnj().tme(runFormat);
                }
            }

            // Hanging punctuation is passed as a bool only when it is defined.
            if (sourceParagraph.HangingPunctuation != TriState.Null)
            {
                paragraph.pma(sourceParagraph.HangingPunctuation == TriState.True);
            }
            // Left, Center, Right and Justify map to codes 0 to 3, and any other alignment is
            // passed as -1.
            switch (sourceParagraph.Alignment)
            {
                case TextAlignmentType.Left:
                    paragraph.pme((AlignmentCode)0);
                    break;
                case TextAlignmentType.Center:
                    paragraph.pme((AlignmentCode)1);
                    break;
                case TextAlignmentType.Right:
                    paragraph.pme((AlignmentCode)2);
                    break;
                case TextAlignmentType.Justify:
                    paragraph.pme((AlignmentCode)3);
                    break;
                default:
                    paragraph.pme((AlignmentCode)(-1));
                    break;
            }
            // Paragraph 0 is already in the list, so only later paragraphs are appended, each
            // after it is fully configured.
            if (paragraphIndex > 0)
            {
                paragraphs.avtz(paragraph);
            }
        }
    }
}
