internal partial class ChartReader2 {
    private static MellaRio.Core.Spreadsheet.Shapes.GradientStops ReadGradientStops(System.Xml.XmlReader reader, ReadContext context) {
        int stringKey = 4;
        if (reader == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        // Step past the start tag into the content; a self-closing element is not handled
        // separately here.
        reader.Read();
        MellaRio.Core.Spreadsheet.Shapes.GradientStops stops = new MellaRio.Core.Spreadsheet.Shapes.GradientStops();
        // Collect the child elements until the matching end tag. Each child with the expected name
        // is parsed into one stop and appended in document order. Every other node, whatever its
        // name or type, is passed with a single Read.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            if (reader.NodeType == System.Xml.XmlNodeType.Element) {
                string name = reader.LocalName;
                if (name != null && name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                    MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop stop = ReadGradientStop(reader, context);
                    stops.Add(stop);
                } else {
                    reader.Read();
                }
            } else {
                reader.Read();
            }
        }
        // Consume the closing tag, so the caller resumes at the next sibling.
        reader.Read();
        return stops;
    }
    /// <summary>
    /// Builds one gradient stop from the current element, which must carry the expected name or an
    /// XmlException is thrown. The position attribute is read first and then the colour child.
    /// Position, alpha, tint and shade all stay at -1 when their source is absent.
    /// </summary>
    private static MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop ReadGradientStop(System.Xml.XmlReader reader, ReadContext context) {
        int stringKey = 9;
        if (reader == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        int position = -1;
        // XmlConvert.ToInt32 throws a FormatException or OverflowException when the attribute is
        // not a whole number in Int32 range.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
            position = System.Xml.XmlConvert.ToInt32(reader.Value);
        }
        ReadContext.ᜀ(reader);
        int alpha, tint, shade;
        // The colour reader sets all three outputs. Alpha, tint and shade that the colour element
        // does not supply come back as -1.
        System.Drawing.Color color = ReadStopColor(reader, out alpha, out tint, out shade, context);
        // Advance past the node left current by the colour read before the stop is built.
        reader.Read();
        MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop stop = new MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop((MellaRio.OColor)color, position, alpha, tint, shade);
        return stop;
    }
    /// <summary>
    /// Dispatches on the current element's local name to one of three colour readers. A null or
    /// unrecognised name is skipped with its whole subtree, and the result is the default colour
    /// with every offset at -1.
    /// </summary>
    private static System.Drawing.Color ReadStopColor(System.Xml.XmlReader reader, out int alpha, out int tint, out int shade, ReadContext context) {
        int stringKey = 12;
        if (reader == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        System.Drawing.Color color = sprῥ.ᜂ;
        // -1 is the "not present" marker that ApplyStopColor checks for tint.
        alpha = -1;
        tint = -1;
        shade = -1;
        string name = reader.LocalName;
        if (name == null) {
            reader.Skip();
        } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
            // Only this branch fills tint and shade; the two branches below report alpha alone and
            // leave tint and shade at -1.
            color = ReadColorWithOffsets(reader, out alpha, out tint, out shade, context);
        } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
            color = ReadColorWithAlpha(reader, out alpha, context);
        } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
            color = ReadColorChoice(reader, out alpha, context);
        } else {
            reader.Skip();
        }
        return color;
    }
    /// <summary>
    /// Turns parsed stops into the fill's gradient settings. First it tries a direct colour type.
    /// If that result is negative, it looks for a matching preset. If that also fails, it falls
    /// back to two-colour and marks the gradient as unsupported. Style, variant and degree are then
    /// derived from the same stops.
    /// </summary>
    private static void ApplyGradientFill(MellaRio.Core.Spreadsheet.Shapes.GradientStops stops, sprṨ fill) {
        int stringKey = 11;
        if (stops == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (fill == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        // This starting value is overwritten by FindPresetType before it is ever read.
        MellaRio.GradientPresetType preset = MellaRio.GradientPresetType.GradBrass;
        // Stays false unless the preset search runs. It is passed to ResolveVariant so the variant
        // can depend on how the preset was matched.
        bool presetFlag = false;
        MellaRio.GradientColorType colorType = ResolveColorType(stops);
        fill.IsGradientSupported = true;
        // A negative enum value means "unresolved". Both checks below rely on that convention.
        if (colorType < 0) {
            preset = FindPresetType(stops, out presetFlag);
            if (preset >= 0) {
                colorType = MellaRio.GradientColorType.Preset;
                ((MellaRio.Core.IShapeFill)fill).PresetGradient(preset);
            }
        }
        if (colorType < 0) {
            colorType = MellaRio.GradientColorType.TwoColor;
            // Records that the stops could be neither matched nor mapped, while still giving the
            // fill a usable two-colour setup.
            fill.IsGradientSupported = false;
        }
        // Preset fills take their colours from the preset. Only the other types copy explicit
        // colours, and that path indexes the first and last stops, so it needs at least one stop.
        if (colorType != MellaRio.GradientColorType.Preset) {
            // The mapping is reversed: the first stop goes to GradientTo and the last to
            // GradientFrom. With a single stop both ends get the same colour.
            ApplyStopColor(fill.GradientTo(), stops[0]);
            ApplyStopColor(fill.GradientFrom(), stops[stops.Count - 1]);
            fill.FillType = MellaRio.ShapeFillType.Gradient;
            fill.GradientColorType = colorType;
        }
        fill.FillType = MellaRio.ShapeFillType.Gradient;
        MellaRio.GradientStyleType style;
        // The style is computed before the variant because ResolveVariant takes it as an input.
        fill.GradientStyle = style = GetGradientStyle(stops);
        fill.GradientVariant = ResolveVariant(stops, style, colorType, presetFlag);
        ApplyGradientDegree(stops, colorType, (MellaRio.Core.IShapeFill)fill);
    }
    /// <summary>
    /// Sets the text area's paragraph type to Default when any font property differs from its
    /// baseline. The baselines are: no language, the stored default name, size 10, no bold, italic,
    /// underline, super- or subscript or strikethrough, no Latin font, and automatic colour. For
    /// example, size 12 with everything else at baseline sets the type; a fully baseline font
    /// leaves it unchanged. A null textArea raises NullReferenceException at the first property
    /// access.
    /// </summary>
    internal static void ApplyTextAreaFont(MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea textArea) {
        int stringKey = 12;
        bool hasLanguage = !(textArea.Font.Language == null);
        bool hasFontName = textArea.FontName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        bool hasSize = !(textArea.Size == 10d);
        bool isBold = textArea.IsBold;
        bool isItalic = textArea.IsItalic;
        bool isUnderlined = !(textArea.Underline == MellaRio.FontUnderlineType.None);
        bool isSuperscript = textArea.IsSuperscript;
        bool isSubscript = textArea.IsSubscript;
        bool isStrikethrough = textArea.IsStrikethrough;
        bool hasLatin = textArea.Font.HasLatin;
        bool hasColor = !textArea.IsAutoColor;
        if (hasLanguage || hasFontName || hasSize || isBold || isItalic || isUnderlined || isSuperscript || isSubscript || isStrikethrough || hasLatin || hasColor) {
            ((IChartTextArea2)textArea).ParagraphType = MellaRio.ChartParagraphType.Default;
        }
    }
    /// <summary>
    /// Copies a stop's colour into the target and applies the tint first when one is present.
    /// </summary>
    private static void ApplyStopColor(MellaRio.OColor target, MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop stop) {
        MellaRio.OColor color = stop.OColor;
        int tint = stop.Tint;
        // Tint is stored in hundred-thousandths, so 50000 becomes a ratio of 0.5. The -1 "absent"
        // marker skips this step entirely.
        if (tint >= 0) {
            double ratio = tint / 100000d;
            color = (MellaRio.OColor)ReadContext.ᜀ(color.ᜁ((MellaRio.Core.IWorkbook)null), ratio);
        }
        target.ᜀ(color, true);
    }
    /// <summary>
    /// Reads a chart element's fill, border, shadow and 3-D settings from the current element into
    /// the format context. Children are dispatched by local name, and unknown children are skipped
    /// whole.
    /// </summary>
    internal static void ReadChartInterior(System.Xml.XmlReader reader, ChartFormatContext format, ChartContext chartData, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations) {
        int stringKey = 13;
        if (reader == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (format == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        // Reset the interior to no pattern and default formatting before reading. Any property the
        // XML omits therefore ends at this baseline, including when the element is empty.
        MellaRio.Core.Spreadsheet.Charts.XlsChartInterior interior = format.ᜂ();
        // Alpha is in hundred-thousandths; 100000 means fully opaque.
        int alpha = 100000;
        if (interior != null) {
            interior.Pattern = MellaRio.ExcelPatternType.None;
            interior.UseDefaultFormat = true;
        }
        // This runs before the empty-element check, so chartData is dereferenced even when there
        // is nothing to read.
        ReadContext context = chartData.rfq();
        // A self-closing element has no children and no end tag, so a single Read consumes it.
        if (reader.IsEmptyElement) {
            reader.Read();
            return;
        }
        reader.Read();
        if (format.ᜀ()) {
            format.ᜁ().UseDefaultFormat = true;
        }
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            // Comments, whitespace and similar nodes are skipped, so only elements reach the name
            // dispatch.
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == null) {
                reader.Skip();
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                ReadChartBorder(reader, format.ᜁ(), context);
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                ReadInteriorOpacity(reader, format.ᜂ(), context, out alpha);
                // Transparency is the complement of alpha. For example, alpha 25000 gives 1 - 0.25
                // = 0.75.
                format.ᜃ().Transparency = 1f - alpha / 100000f;
                if (format.ᜃ() != null) {
                    format.ᜃ().FillType = MellaRio.ShapeFillType.SolidColor;
                }
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                ReadShapeFill(reader, (MellaRio.Core.IShapeFill)format.ᜃ(), context);
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                // The stops are applied to the fill and also kept as PreservedGradient. Setting
                // UseDefaultFormat to false stops the interior from falling back to defaults after
                // an explicit gradient.
                MellaRio.Core.Spreadsheet.Shapes.GradientStops stops = ReadGradientStops(reader, context);
                ApplyGradientFill(stops, format.ᜃ());
                format.ᜃ().PreservedGradient = stops;
                format.ᜂ().UseDefaultFormat = false;
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                ReadShapeFill(reader, (MellaRio.Core.IShapeFill)format.ᜃ(), relations, chartData);
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                if (format.ᜃ() == null) {
                    reader.Skip();
                } else {
                    // The pattern element's contents are not parsed. The fill gets the default
                    // gradient pattern, the interior pattern stays None, and the subtree is
                    // skipped.
                    format.ᜃ().FillType = MellaRio.ShapeFillType.Pattern;
                    format.ᜃ().Pattern = default(MellaRio.GradientPatternType);
                    format.ᜂ().Pattern = MellaRio.ExcelPatternType.None;
                    reader.Skip();
                }
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                ReadShadow(reader, format.ᜄ(), relations, chartData, context);
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                ReadLighting(reader, format.ᜅ(), relations, chartData);
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                // The material starts at a stored default and is replaced only when the attribute
                // exists. A missing attribute sets MaterialType to None rather than parsing that
                // default.
                string material = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
                    material = reader.Value;
                    format.ᜅ().MaterialType = ParseMaterialType(material, reader);
                } else {
                    format.ᜅ().MaterialType = MellaRio.XLSXChartMaterialType.None;
                }
                // Return from the attribute to the element. Otherwise IsEmptyElement and Read
                // would act on the attribute node instead of the element.
                reader.MoveToElement();
                if (reader.IsEmptyElement) {
                    reader.Read();
                } else {
                    reader.Read();
                    while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
                        if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                            reader.Skip();
                            continue;
                        }
                        // Width, height and preset are reset for every child, so a bevel missing
                        // an attribute never inherits one from the previous bevel.
                        string width = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        string height = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        string preset = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        string childName = reader.LocalName;
                        if (childName == null) {
                            reader.Skip();
                        } else if (childName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
                                width = reader.Value;
                            }
                            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
                                height = reader.Value;
                            }
                            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
                                preset = reader.Value;
                            }
                            // The same three attributes feed both bevels; only the target property
                            // differs between these two branches.
                            format.ᜅ().BevelTopType = ParseBevelType(width, height, preset, reader);
                        } else if (childName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
                                width = reader.Value;
                            }
                            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
                                height = reader.Value;
                            }
                            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
                                preset = reader.Value;
                            }
                            format.ᜅ().BevelBottomType = ParseBevelType(width, height, preset, reader);
                        } else {
                            reader.Skip();
                        }
                    }
                    // Consume the end tag of the 3-D element before returning to the outer loop.
                    reader.Read();
                }
            } else {
                reader.Skip();
            }
        }
        // Consume the end tag of the element this method was called on.
        reader.Read();
    }
}
