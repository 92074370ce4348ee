/*
 * Translates DrawingML shape-property XML and gradient stop lists into chart formatting objects.
 * ReadShapeFill walks the children of a spPr element and routes line, fill, effect and 3D children
 * to dedicated readers. Their results go into the interior, fill, shadow and 3D parts of the
 * supplied ChartFrameFormat. A gradFill child is read into stops and passed to ApplyGradientFill,
 * which chooses between a preset and a two-color or classified gradient and derives style, variant
 * and degree from the same stops. The readers finish just past the element they handle, so the
 * enclosing loops continue with the next sibling, and ApplyTextAreaDefaults separately marks a
 * text area's paragraph type when any font property differs from its default.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using XlsGradientStops = MellaRio.Core.Spreadsheet.Shapes.GradientStops;

internal partial class ChartBorderReader
{
    /// <summary>
    /// Sets FillType to Gradient, style, variant and degree on every path, and picks the color type
    /// in up to three stages: ClassifyGradientStops first, then a preset lookup if classification
    /// gives a negative value, and finally TwoColor with IsGradientSupported cleared when both
    /// fail.
    /// </summary>
    internal static void ApplyGradientFill(XlsGradientStops presetStops, IGradientFill gradientFill)
    {
        GradientPresetType gradientPreset;
        bool isRaised;
        GradientColorType preserveColorType;
        GradientStyleType gradientStyle;

        if (presetStops == null)
            throw new ArgumentNullException("presetStops");

        if (gradientFill == null)
            throw new ArgumentNullException("gradientFill");

        // Defaults used when the preset lookup is never reached; isRaised stays false unless
        // FindMatchingPreset sets it.
        gradientPreset = GradientPresetType.GradBrass;
        isRaised = false;
        preserveColorType = ClassifyGradientStops(presetStops);
        // Assumed supported at first and reset only in the TwoColor fallback below.
        gradientFill.IsGradientSupported = true;

        if (preserveColorType < 0)
        {
            gradientPreset = FindMatchingPreset(presetStops, out isRaised);

            // A negative preset value means no preset matched, so preserveColorType stays negative
            // and falls into the TwoColor branch.
            if (gradientPreset >= 0)
            {
                // Gradient Preset
                preserveColorType = GradientColorType.Preset;
                ((IShapeFill)gradientFill).PresetGradient(gradientPreset);
            }
        }

        if (preserveColorType < 0)
        {
            preserveColorType = GradientColorType.TwoColor;
            gradientFill.IsGradientSupported = false;
        }

        // For non-preset gradients only the first and last stops feed the two colors, so at least
        // one stop is required; with a single stop both colors come from it, and intermediate
        // stops are not copied here.
        if (preserveColorType != GradientColorType.Preset)
        {
            ApplyGradientStopColor(gradientFill.__n6b86b273ff34fce19d6b804e(), presetStops[0]);
            ApplyGradientStopColor(gradientFill.__n5feceb66ffc86f38d952786c(), presetStops[presetStops.Count - 1]);
            gradientFill.FillType = ShapeFillType.Gradient;
            gradientFill.GradientColorType = preserveColorType;
        }

        gradientFill.FillType = ShapeFillType.Gradient;
        // Style is computed first because the variant calculation on the next line takes it as
        // input.
        gradientFill.GradientStyle = gradientStyle = GetGradientStyle(presetStops);
        gradientFill.GradientVariant = ResolveShadingVariant(presetStops, gradientStyle, preserveColorType, isRaised);
        ApplyGradientDegree(presetStops, preserveColorType, (IShapeFill)gradientFill);
    }

    /// <summary>
    /// The flags are only combined with OR, so any single non-default property, such as a Size
    /// other than 10, a non-empty FontName or a non-automatic color, sets ParagraphType to Default;
    /// when none differ the text area is left unchanged. The cast requires the instance to be a
    /// ChartTextArea2.
    /// </summary>
    internal static void ApplyTextAreaDefaults(XlsChartTextArea textArea)
    {
        // Init Font Flags
        bool hasFontSizeData = textArea.Font.Language != null;
        bool hasFontNameData = textArea.FontName != String.Empty;
        bool hasFontSizeAttribute = textArea.Size != 10;
        bool isFontBold = textArea.IsBold;
        bool isFontItalic = textArea.IsItalic;
        bool hasFontUnderlineData = textArea.Underline != FontUnderlineType.None;
        bool hasSupperscript = textArea.IsSuperscript;
        bool hasSubscript = textArea.IsSubscript;
        bool hasStrikethrough = textArea.IsStrikethrough;
        bool hasFontFontData = textArea.Font.HasLatin;
        bool hasFontColorData = !textArea.IsAutoColor;

        if (hasFontSizeData ||
            hasFontNameData ||
            hasFontSizeAttribute ||
            isFontBold ||
            isFontItalic ||
            hasFontUnderlineData ||
            hasSupperscript ||
            hasSubscript ||
            hasStrikethrough ||
            hasFontFontData ||
            hasFontColorData)
        {
            ((ChartTextArea2)textArea).ParagraphType = ChartParagraphType.Default;
        }
    }

    /// <summary>
    /// Tint is on a 100000 scale, so a tint of 50000 becomes 0.5 before ApplyTint; a negative tint
    /// means no tint and the stop color is passed to the target unchanged.
    /// </summary>
    private static void ApplyGradientStopColor(OColor targetColor, XlsGradientStop gradientStop)
    {
        OColor newColor = gradientStop.OColor;
        int tint = gradientStop.Tint;

        if (tint >= 0)
        {
            double doubleValue = tint / 100000d;
            newColor = (OColor)WorksheetReader2.ApplyTint(newColor.akb((IWorkbook)null), doubleValue);
        }

        targetColor.aka(newColor, true);
    }

    /// <summary>
    /// Convenience overload that reads every fill child, equivalent to passing skipFills as false.
    /// </summary>
    internal static void ReadShapeFill(System.Xml.XmlReader reader, ChartFrameFormat frameFormat, ChartContext context, RelationsCollection relations)
    {
        ChartBorderReader.ReadShapeFill(reader, frameFormat, context, relations, false);
    }

    /// <summary>
    /// Expects the reader on a spPr element and consumes it entirely, including its end tag. When
    /// skipFills is true the solidFill, pattFill, gradFill and blipFill children are skipped, while
    /// ln, noFill, effectLst, scene3d and sp3d are still read.
    /// </summary>
    internal static void ReadShapeFill(System.Xml.XmlReader reader, ChartFrameFormat frameFormat, ChartContext context, RelationsCollection relations, bool skipFills)
    {
        WorksheetReader2 neutralColor;
        XlsChartInterior retreivedInterior;
        XlsGradientStops retreivedGradientStops;

        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != "spPr")
            throw new XmlException("Unexpected xml tag.");

        if (frameFormat == null)
            throw new ArgumentNullException("frameFormat");

        // The interior is reset to no pattern and default format before any child is read, so an
        // empty spPr or one without fill children leaves these defaults in place.
        retreivedInterior = frameFormat.__nd4735e3a265e16eee03f5971();

        if (retreivedInterior != null)
        {
            retreivedInterior.Pattern = ExcelPatternType.None;
            retreivedInterior.UseDefaultFormat = true;
        }

        // Obtained once and handed to each child reader that resolves colors.
        neutralColor = context.alnb();

        // An empty spPr has no end tag, so one Read moves past it and the child loop must not run.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        reader.Read();

        if (frameFormat.__n5feceb66ffc86f38d952786c())
            frameFormat.__n6b86b273ff34fce19d6b804e().UseDefaultFormat = true;

        // Each case must leave the reader on the next sibling or on the closing tag; non-element
        // nodes such as whitespace are skipped.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            switch (reader.LocalName)
            {
                case "ln":
                    ReadChartBorder(reader, frameFormat.__n6b86b273ff34fce19d6b804e(), neutralColor);
                    break;

                case "solidFill":
                    if (skipFills)
                    {
                        reader.Skip();
                    }
                    else
                    {
                        int transparency;
                        // Transparency arrives on the same 100000 scale and is inverted into an
                        // opacity fraction: a value of 25000 gives 1 - 0.25 = 0.75.
                        ReadInteriorColorIndex(reader, frameFormat.__nd4735e3a265e16eee03f5971(), neutralColor, out transparency);
                        frameFormat.__n4e07408562bedb8b60ce05c1().Transparency = 1f - transparency / 100000f;

                        if (frameFormat.__n4e07408562bedb8b60ce05c1() != null)
                            frameFormat.__n4e07408562bedb8b60ce05c1().FillType = ShapeFillType.SolidColor;
                    }
                    break;

                case "pattFill":
                    if (skipFills)
                        reader.Skip();
                    else
                        ReadShapeFill(reader, (IShapeFill)frameFormat.__n4e07408562bedb8b60ce05c1(), neutralColor);
                    break;

                case "gradFill":
                    if (skipFills)
                    {
                        reader.Skip();
                    }
                    else
                    {
                        // The stops are applied first and then kept as PreservedGradient, and the
                        // interior's UseDefaultFormat is cleared so the default format does not
                        // take precedence over the gradient.
                        retreivedGradientStops = ReadLinearGradient(reader, neutralColor);
                        ApplyGradientFill(retreivedGradientStops, frameFormat.__n4e07408562bedb8b60ce05c1());
                        frameFormat.__n4e07408562bedb8b60ce05c1().PreservedGradient = retreivedGradientStops;
                        frameFormat.__nd4735e3a265e16eee03f5971().UseDefaultFormat = false;
                    }
                    break;

                case "blipFill":
                    if (skipFills)
                        reader.Skip();
                    else
                        ReadShapeFill(reader, (IShapeFill)frameFormat.__n4e07408562bedb8b60ce05c1(), relations, context);
                    break;

                // noFill is represented as a pattern fill with the default pattern plus an
                // interior pattern of None; unlike the other fills it is handled even when
                // skipFills is true.
                case "noFill":
                    if (frameFormat.__n4e07408562bedb8b60ce05c1() == null)
                    {
                        reader.Skip();
                    }
                    else
                    {
                        frameFormat.__n4e07408562bedb8b60ce05c1().FillType = ShapeFillType.Pattern;
                        frameFormat.__n4e07408562bedb8b60ce05c1().Pattern = default(GradientPatternType);
                        frameFormat.__nd4735e3a265e16eee03f5971().Pattern = ExcelPatternType.None;
                        reader.Skip();
                    }
                    break;

                case "effectLst":
                    ReadShadow(reader, frameFormat.__n4b227777d4dd1fc61c6f884f(), relations, context, neutralColor);
                    break;

                case "scene3d":
                    ReadFormat3D(reader, frameFormat.__nef2d127de37b942baad06145(), relations, context);
                    break;

                case "sp3d":
                    // For 3D Walls and Floor
                    if (reader.MoveToAttribute("val"))
                    {
                        string wallShadeName = reader.Value;
                        frameFormat.__nef2d127de37b942baad06145().MaterialType = ParseMaterialType(wallShadeName, reader);
                    }
                    else
                    {
                        frameFormat.__nef2d127de37b942baad06145().MaterialType = XLSXChartMaterialType.None;
                    }

                    // Returning to the element is needed before checking IsEmptyElement, which
                    // only reflects the element node and not an attribute the reader was moved to.
                    reader.MoveToElement();

                    if (reader.IsEmptyElement)
                    {
                        reader.Read();
                        break;
                    }

                    reader.Read();

                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        if (reader.NodeType != XmlNodeType.Element)
                        {
                            reader.Skip();
                            continue;
                        }

                        // Reset for every child so a value read for one bevel does not carry into
                        // the next when its attribute is absent.
                        string presetStyleName = "";
                        String bevelWidth = "";
                        String bevelHeight = "";

                        switch (reader.LocalName)
                        {
                            case "bevelT":
                                if (reader.MoveToAttribute("prst"))
                                    presetStyleName = reader.Value;
                                if (reader.MoveToAttribute("h"))
                                    bevelWidth = reader.Value;
                                if (reader.MoveToAttribute("w"))
                                    bevelHeight = reader.Value;

                                // Top and bottom bevels are parsed the same way and differ only in
                                // the property they set.
                                frameFormat.__nef2d127de37b942baad06145().BevelTopType = ParseBevelType(presetStyleName, bevelWidth, bevelHeight, reader);
                                break;

                            case "bevelB":
                                if (reader.MoveToAttribute("prst"))
                                    presetStyleName = reader.Value;
                                if (reader.MoveToAttribute("h"))
                                    bevelWidth = reader.Value;
                                if (reader.MoveToAttribute("w"))
                                    bevelHeight = reader.Value;

                                frameFormat.__nef2d127de37b942baad06145().BevelBottomType = ParseBevelType(presetStyleName, bevelWidth, bevelHeight, reader);
                                break;

                            default:
                                reader.Skip();
                                break;
                        }
                    }

                    // Consumes the sp3d closing tag that ends the inner loop.
                    reader.Read();
                    break;

                default:
                    reader.Skip();
                    break;
            }
        }

        // Consumes the spPr closing tag so the caller resumes at the next sibling.
        reader.Read();
    }

    /// <summary>
    /// Only lightRig is interpreted, taking its prst attribute as the lighting type; every other
    /// child of scene3d is skipped. Like ReadShapeFill it consumes the whole element, and an empty
    /// scene3d is stepped over with a single Read.
    /// </summary>
    private static void ReadFormat3D(System.Xml.XmlReader reader, Format3D format3D, RelationsCollection relations, ChartContext context)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != "scene3d")
            throw new XmlException("Unexpected xml tag.");

        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            switch (reader.LocalName)
            {
                case "lightRig":
                    reader.MoveToAttribute("prst");
                    string presetStyleName = reader.Value;
                    format3D.LightingType = ParseLightingType(presetStyleName);
                    break;

                default:
                    reader.Skip();
                    break;
            }
        }

        // Consumes the scene3d closing tag.
        reader.Read();
    }
}
