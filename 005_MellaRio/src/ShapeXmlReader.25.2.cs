internal partial class ShapeXmlReader {
    /// <summary>
    /// Returns the color list read from a themeElements child, a new empty list when no
    /// themeElements child is met, or null when the element itself is empty. A fontScheme child is
    /// read only for what ReadFontSection stores in the font fields.
    /// </summary>
    internal System.Collections.Generic.List<System.Drawing.Color> ReadColors(System.Xml.XmlReader reader) {
        System.Collections.Generic.List<System.Drawing.Color> themeColors;
        string localName;

        if (reader == null) { throw new System.ArgumentNullException("whg"); }
        // An empty element has no children and no separate end tag, so the caller gets null rather
        // than an empty list.
        if (reader.IsEmptyElement) { return null; }
        themeColors = new System.Collections.Generic.List<System.Drawing.Color>();
        // Steps from the start tag to the first child; the loop then runs until this element's
        // closing tag is current.
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            // Text, whitespace and comment nodes between children are skipped so that only
            // elements are matched by name.
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            localName = reader.LocalName;
            if (localName == "themeElements") {
                // The colorsByName field is passed as the out argument, so the dictionary created
                // inside ReadFonts becomes that field. The empty list made above is replaced by
                // the returned list.
                themeColors = ReadFonts(reader, out colorsByName);
            } else if (localName == "fontScheme") {
                ReadFontSection(reader);
            }
        }
        return themeColors;
    }
    /// <summary>
    /// Walks the children of a font section, filling the fontsByName field from a minorFont child
    /// and the fontCache field from a majorFont child.
    /// </summary>
    private void ReadFontSection(System.Xml.XmlReader reader) {
        string localName;

        if (reader == null) { throw new System.ArgumentNullException("whg"); }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            localName = reader.LocalName;
            if (localName == "minorFont") {
                ReadFonts(reader, out fontsByName);
                continue;
            }
            if (localName == "majorFont") {
                ReadNamedFonts(reader, out fontCache);
                continue;
            }
            // Any other child element is skipped whole, subtree included.
            reader.Skip();
        }
    }
    /// <summary>
    /// The dictionary is assigned to the out parameter before the loop, so a caller gets an empty
    /// dictionary when no majorFont or minorFont child is present.
    /// </summary>
    private void ReadNamedFonts(System.Xml.XmlReader reader, out System.Collections.Generic.Dictionary<string, MellaRio.Core.Spreadsheet.XlsFont> fonts) {
        string localName;
        MellaRio.Core.Spreadsheet.XlsFont font;

        if (reader == null) { throw new System.ArgumentNullException("whg"); }
        reader.Read();
        font = null;
        fonts = new System.Collections.Generic.Dictionary<string, MellaRio.Core.Spreadsheet.XlsFont>();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            if (reader.NodeType == System.Xml.XmlNodeType.Element) {
                localName = reader.LocalName;
                if (localName == "majorFont" || localName == "minorFont") {
                    // Dictionary.Add throws ArgumentException on a repeated key, for example two
                    // majorFont children.
                    font = ReadFont2(reader);
                    fonts.Add(localName, font);
                } else {
                    reader.Skip();
                }
            } else {
                reader.Skip();
            }
        }
        // Consumes the closing tag, so the caller's loop resumes at the next sibling.
        reader.Read();
    }
    private void ReadFonts(System.Xml.XmlReader reader, out System.Collections.Generic.Dictionary<string, MellaRio.Core.Spreadsheet.XlsFont> fonts) {
        string localName;
        MellaRio.Core.Spreadsheet.XlsFont font;

        if (reader == null) { throw new System.ArgumentNullException("whg"); }
        reader.Read();
        font = null;
        fonts = new System.Collections.Generic.Dictionary<string, MellaRio.Core.Spreadsheet.XlsFont>();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            if (reader.NodeType == System.Xml.XmlNodeType.Element) {
                localName = reader.LocalName;
                if (localName == "majorFont" || localName == "minorFont") {
                    font = ReadFont2(reader);
                    fonts.Add(localName, font);
                    continue;
                }
                reader.Skip();
                continue;
            }
            reader.Skip();
        }
        reader.Read();
    }
    /// <summary>
    /// Returns null when there is no typeface attribute; otherwise it returns a font from
    /// workbook.CreateFont with only FontName set from that attribute.
    /// </summary>
    internal MellaRio.Core.Spreadsheet.XlsFont ReadFont2(System.Xml.XmlReader reader) {
        MellaRio.Core.Spreadsheet.XlsFont font = null;
        if (reader.MoveToAttribute("typeface")) {
            font = (MellaRio.Core.Spreadsheet.XlsFont)workbook.CreateFont(null, false);
            font.FontName = reader.Value;
        }
        return font;
    }
    /// <summary>
    /// Each child element adds one color, in document order, both to the list and to the dictionary
    /// under the child's own local name.
    /// </summary>
    internal System.Collections.Generic.List<System.Drawing.Color> ReadFonts(System.Xml.XmlReader reader, out System.Collections.Generic.Dictionary<string, System.Drawing.Color> colors) {
        string name;
        System.Collections.Generic.List<System.Drawing.Color> list;
        System.Drawing.Color color;
        int num;

        if (reader == null) { throw new System.ArgumentNullException("whg"); }
        // Out parameters must be set before any return, so colors is null on the empty-element
        // path.
        colors = null;
        if (reader.IsEmptyElement) { return null; }
        reader.Read();
        list = new System.Collections.Generic.List<System.Drawing.Color>();
        colors = new System.Collections.Generic.Dictionary<string, System.Drawing.Color>();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            if (reader.NodeType == System.Xml.XmlNodeType.Element) {
                name = reader.LocalName;
                // After this call the color kind is taken from reader.LocalName, while name keeps
                // the outer child's name as the dictionary key.
                MoveToElementContent(reader);
                // Stays in place when the kind is neither srgbClr nor sysClr or the expected
                // attribute is missing.
                color = ColorConverter.DefaultColor;
                if (reader.LocalName == "srgbClr") {
                    if (reader.MoveToAttribute("val")) {
                        // The val attribute is parsed as hexadecimal, so "FF0000" gives 16711680;
                        // a non-hex value throws FormatException.
                        color = ColorConverter.ToColor(int.Parse(reader.Value, System.Globalization.NumberStyles.HexNumber));
                    }
                    MoveToElementContent(reader);
                } else if (reader.LocalName == "sysClr") {
                    if (reader.MoveToAttribute("lastClr")) {
                        color = ColorConverter.ToColor(reader.Value);
                    }
                    MoveToElementContent(reader);
                }
                list.Add(color);
                // On the ReadColors path this is the same dictionary as colors, which was just
                // allocated through the out argument.
                colorsByName.Add(name, color);
                reader.Skip();
                continue;
            }
            reader.Skip();
        }
        // The two calls swap the first pair and the second pair: [a, b, c, d, e] becomes [b, a, d,
        // c, e]. With fewer than four colors, Reverse throws ArgumentException.
        list.Reverse(0, 2);
        list.Reverse(2, 2);
        // activeIndex receives the first index whose color equals SystemColors.WindowText and is
        // left unchanged when none matches.
        for (num = 0; num < list.Count; ++num) {
            if (System.Drawing.SystemColors.WindowText == list[num]) {
                activeIndex = new System.Nullable<int>(num);
                break;
            }
        }
        // After the swaps, list[1] holds the first child's color and list[3] holds the third
        // child's color.
        colorsByName.Add("windowTextColor", list[1]);
        colorsByName.Add("windowColor", list[3]);
        // Consumes the closing tag so the caller continues after this element.
        reader.Read();
        return list;
    }
    /// <summary>
    /// The reader must be on a cfRule element, or an XmlException is thrown before anything is
    /// read.
    /// </summary>
    public System.Collections.Generic.List<DifferentialFormat> ReadDifferentialFormats(System.Xml.XmlReader reader) {
        System.Collections.Generic.List<DifferentialFormat> list;

        if (reader == null) {
            throw new System.ArgumentNullException("whg");
        }
        if (reader.LocalName != "cfRule") {
            throw new System.Xml.XmlException();
        }
        list = new System.Collections.Generic.List<DifferentialFormat>();
        reader.Read();
        // NodeType None after Read means the input has ended, so an empty list is returned.
        if (reader.NodeType == System.Xml.XmlNodeType.None) {
            return list;
        }
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            // Each non-empty cfRule is parsed by ReadDifferentialFormat, which reads through its
            // own end tag. Empty elements and other nodes are skipped.
            if (reader.LocalName == "cfRule" && !reader.IsEmptyElement) {
                list.Add(ReadDifferentialFormat(reader));
                continue;
            }
            reader.Skip();
        }
        return list;
    }
    private DifferentialFormat ReadDifferentialFormat(System.Xml.XmlReader reader) {
        DifferentialFormat formatting;
        string localName;
        int priority;
        string formula;
        ConditionalRule item;

        if (reader == null) {
            throw new System.ArgumentNullException("whg");
        }
        formatting = new DifferentialFormat();
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            localName = reader.LocalName;
            if (localName == "cfRule") {
                // The cfRule child is handed to ReadFill and then skipped, so the loop moves on to
                // the next sibling.
                formatting.Add(ReadFill(reader, false));
                reader.Skip();
            } else if (localName == "formula") {
                if (!reader.IsEmptyElement) {
                    // An empty formula element is not passed to ReadFont but is still skipped
                    // below.
                    formatting.Add(ReadFont(reader));
                }
                reader.Skip();
            } else if (localName == "cfRule") {
                formatting.Add(ReadBorderCollection(reader));
            } else if (localName == "formula") {
                priority = -1;
                formula = null;
                ReadFormatEntry(reader, out priority, out formula);
                item = new ConditionalRule(workbook.AppImplementation, workbook.InnerFormats, priority, formula);
                formatting.Add(item);
            } else {
                reader.Skip();
            }
        }
        // Consumes this element's end tag, which keeps the caller's loop in
        // ReadDifferentialFormats aligned.
        reader.Read();
        return formatting;
    }
    /// <summary>
    /// At end of input it returns before formats is checked, so a null formats argument is only
    /// rejected when there is content to read.
    /// </summary>
    public void ReadConditionalFormats(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Collections.XlsWorksheetConditionalFormats formats, System.Collections.Generic.List<DifferentialFormat> differentialFormats) {
        MellaRio.Core.Spreadsheet.Collections.XlsConditionalFormats cForm;
        bool cont;

        if (reader == null) {
            throw new System.ArgumentNullException("sdb");
        }
        if (reader.NodeType == System.Xml.XmlNodeType.None) {
            return;
        }
        if (formats == null) {
            throw new System.ArgumentNullException("dbhs");
        }
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            if (reader.NodeType == System.Xml.XmlNodeType.None) {
                return;
            }
            if (reader.LocalName == "conditionalFormatting") {
                cForm = new MellaRio.Core.Spreadsheet.Collections.XlsConditionalFormats(workbook.AppImplementation, formats);
                // Each conditionalFormatting element is read into a new collection. That
                // collection is added to formats only when ReadFormats returns true and at least
                // one entry was read.
                cont = ReadFormats(reader, cForm, differentialFormats);
                if (!cont) {
                    // Loops without advancing the reader here, so it relies on ReadFormats having
                    // moved past the element.
                    continue;
                }
                if (cForm.Count == 0) {
                    continue;
                }
                formats.Add(cForm);
                continue;
            }
            reader.Skip();
        }
    }
}
