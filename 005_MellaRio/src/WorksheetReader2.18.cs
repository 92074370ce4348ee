internal partial class WorksheetReader2 {
    /// <summary>
    /// Reads one sheet entry and turns it into a worksheet or chart in the workbook. It collects
    /// four attributes, then may return early without creating anything. Otherwise it adds the
    /// sheet to the collection that matches the relation's type and attaches the relation data. It
    /// then takes that relation out of the passed collection and skips past the element.
    /// </summary>
    private void ReadSheet(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, ChartContext context, string parentPath) {
        if (reader == null) {
            throw new System.ArgumentNullException(spr5937.bdds);
        }
        if (relations == null) {
            throw new System.ArgumentNullException(spr5937.bdds);
        }
        // Each value stays null when its attribute is absent, so the checks below must handle
        // null.
        string name = null, state = null, relationId = null, sheetId = null;
        if (reader.MoveToAttribute(spr5937.bdds)) {
            name = reader.Value;
        }
        if (reader.MoveToAttribute(spr5937.bdds)) {
            state = reader.Value;
        }
        // The two-argument overload matches on local name plus namespace URI, unlike the
        // single-name lookups around it.
        if (reader.MoveToAttribute(spr5937.bdds, spr5937.bdds)) {
            relationId = reader.Value;
        }
        if (reader.MoveToAttribute(spr5937.bdds)) {
            sheetId = reader.Value;
        }
        // This state with no relation id ends the method without calling Skip. The success path
        // does call Skip, so here the caller has to advance the reader.
        if (spr5937.bdds.Equals(state) && string.IsNullOrEmpty(relationId)) {
            return;
        }
        RelationEntry relation = relations[relationId];
        // A relation id that finds no entry stops the load with an XmlException.
        if (relation == null) {
            throw new System.Xml.XmlException(spr5937.bdds);
        }
        // A relation of this one type is dropped without creating a sheet and is left in
        // relations.
        if (relation.afej() == spr5937.bdds) {
            return;
        }
        // A name starting with either of two prefixes is passed over in the same way.
        if (name.StartsWith(spr5937.bdds) || name.StartsWith(spr5937.bdds)) {
            return;
        }
        MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet;
        string relationType = relation.afej();
        if (relationType == null) {
            throw new System.Xml.XmlException(spr5937.bdds + relation.afej());
        }
        // The relation type decides the target: one value goes to InnerWorksheets and another to
        // InnerCharts. Any other type throws, so an unknown sheet kind aborts reading.
        if (relationType == spr5937.bdds) {
            sheet = (MellaRio.Core.Spreadsheet.XlsWorksheetBase)asmy.InnerWorksheets.Add(name);
        } else if (relationType == spr5937.bdds) {
            sheet = (MellaRio.Core.Spreadsheet.XlsWorksheetBase)asmy.InnerCharts.Add(name);
        } else {
            throw new System.Xml.XmlException(spr5937.bdds + relation.afej());
        }
        // The sheet keeps the context, relation and parent path in its DataHolder instead of
        // reading cell content here.
        sheet.DataHolder = new WorksheetDataHolder(context, relation, parentPath);
        sheet.bom.uxy(relationId);
        sheet.bom.uya(sheetId);
        sheet.IsSaved = true;
        // Visibility is set only after the sheet exists in its collection, because ApplyVisibility
        // needs the created instance.
        this.ApplyVisibility(sheet, state);
        relations.Remove(relationId);
        // Skip moves past the whole element, children included, leaving the reader on the next
        // node.
        reader.Skip();
    }
    /// <summary>
    /// A null state keeps the sheet's existing visibility. The three recognised values are compared
    /// case-sensitively, and any other string throws ArgumentException.
    /// </summary>
    private void ApplyVisibility(MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet, string state) {
        if (state == null) {
            return;
        }
        if (state == spr5937.bdds) {
            sheet.Visibility = MellaRio.WorksheetVisibility.Hidden;
        } else if (state == spr5937.bdds) {
            sheet.Visibility = MellaRio.WorksheetVisibility.StrongHidden;
        } else if (state == spr5937.bdds) {
            sheet.Visibility = MellaRio.WorksheetVisibility.Visible;
        } else {
            throw new System.ArgumentException(spr5937.bdds);
        }
    }
    /// <summary>
    /// Adds one key/value pair read from two named attributes, and both must be present. A second
    /// element with a key already in the dictionary makes Add throw.
    /// </summary>
    private void ReadAttributes(System.Xml.XmlReader reader, System.Collections.Generic.IDictionary<string, string> attributes, string keyAttribute, string valueAttribute) {
        string key = null, value = null;
        if (reader.MoveToAttribute(keyAttribute)) {
            key = reader.Value;
        }
        if (reader.MoveToAttribute(valueAttribute)) {
            value = reader.Value;
        }
        if (key == null || value == null) {
            throw new XmlFormatException(spr5937.bdds);
        }
        // Only these seven keys are lowered, so a key differing only in case from one of them is
        // stored under the lower-case form.
        if (key.Equals(spr5937.bdds) || key.Equals(spr5937.bdds) || key.Equals(spr5937.bdds) || key.Equals(spr5937.bdds)
            || key.Equals(spr5937.bdds) || key.Equals(spr5937.bdds) || key.Equals(spr5937.bdds)) {
            key = key.ToLower();
        }
        attributes.Add(key, value);
    }
    /// <summary>
    /// Merges the range given by one attribute of the current element. When the reader sits on a
    /// different element, the method returns without moving the reader.
    /// </summary>
    private void ReadMergedCells(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet) {
        if (reader == null) {
            throw new System.ArgumentNullException(spr5937.bdds);
        }
        if (sheet == null) {
            throw new System.ArgumentNullException(spr5937.bdds);
        }
        if (reader.LocalName != spr5937.bdds) {
            return;
        }
        if (!reader.MoveToAttribute(spr5937.bdds)) {
            throw new System.IO.InvalidDataException();
        }
        string address = reader.Value;
        // The address string is passed straight to the range indexer, so its format is whatever
        // that indexer accepts.
        sheet.AllocatedRange[address].Merge();
        reader.Skip();
    }
    /// <summary>
    /// Returns an empty list when the reader is not on the expected element. Otherwise it steps
    /// into the element and registers one font per child element.
    /// </summary>
    private System.Collections.Generic.List<int> ReadFontIndexList(System.Xml.XmlReader reader) {
        if (reader == null) {
            throw new System.ArgumentNullException(spr5937.bdds);
        }
        System.Collections.Generic.List<int> fontIndexes = new System.Collections.Generic.List<int>();
        if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != spr5937.bdds) {
            return fontIndexes;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            if (reader.NodeType == System.Xml.XmlNodeType.Element) {
                this.ReadFontIndex(reader, fontIndexes);
            }
            // Skip runs after every node, element or not, so the loop walks siblings until the
            // parent's end tag.
            reader.Skip();
        }
        return fontIndexes;
    }
    /// <summary>
    /// Builds a font, registers it in InnerFonts and returns its index. When fontIndexes is given,
    /// that index is also appended to it.
    /// </summary>
    private int ReadFontIndex(System.Xml.XmlReader reader, System.Collections.Generic.List<int> fontIndexes) {
        if (reader == null) {
            throw new System.ArgumentNullException(spr5937.bdds);
        }
        MellaRio.Core.Spreadsheet.XlsFont font = (MellaRio.Core.Spreadsheet.XlsFont)asmy.CreateFont((MellaRio.Core.IFont)null, false);
        // An empty element yields a font with only default settings.
        if (!reader.IsEmptyElement) {
            reader.Read();
            // The theme colour is applied before the child properties, so an explicit colour
            // element read later replaces it.
            if (asnd.HasValue) {
                font.OColor.SetTheme(asnd.Value, asmy);
            }
            this.ReadFontProperties(reader, font);
        }
        // The index comes from the instance Add returns, not necessarily the one built above.
        font = (MellaRio.Core.Spreadsheet.XlsFont)asmy.InnerFonts.Add(font);
        if (fontIndexes != null) {
            fontIndexes.Add(font.Index);
        }
        return font.Index;
    }
    /// <summary>
    /// Unlike ReadFontIndex, the font built here is not added to InnerFonts and has no theme colour
    /// applied.
    /// </summary>
    private MellaRio.Core.Spreadsheet.XlsFont ReadFont(System.Xml.XmlReader reader) {
        if (reader == null) {
            throw new System.ArgumentNullException(spr5937.bdds);
        }
        MellaRio.Core.Spreadsheet.XlsFont font = new MellaRio.Core.Spreadsheet.XlsFont((IWorkbookApplication)asmy.AppImplementation, asmy);
        reader.Read();
        this.ReadFontProperties(reader, font);
        return font;
    }
    /// <summary>
    /// Applies each known child element of a font to the given font until the parent's end tag.
    /// Names not in the table are ignored.
    /// </summary>
    private void ReadFontProperties(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsFont font) {
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            string localName;
            int propertyIndex;
            if (reader.NodeType == System.Xml.XmlNodeType.Element && (localName = reader.LocalName) != null) {
                // The name-to-case table is built on first use and cached in a static field, so
                // later calls reuse it.
                if (LookupTables.bcyo == null) {
                    System.Collections.Generic.Dictionary<string, int> lookup = new System.Collections.Generic.Dictionary<string, int>(13);
                    lookup.Add(spr5937.bdds, 0);
                    lookup.Add(spr5937.bdds, 1);
                    lookup.Add(spr5937.bdds, 2);
                    lookup.Add(spr5937.bdds, 3);
                    lookup.Add(spr5937.bdds, 4);
                    lookup.Add(spr5937.bdds, 5);
                    lookup.Add(spr5937.bdds, 6);
                    lookup.Add(spr5937.bdds, 7);
                    lookup.Add(spr5937.bdds, 8);
                    lookup.Add(spr5937.bdds, 9);
                    lookup.Add(spr5937.bdds, 10);
                    lookup.Add(spr5937.bdds, 11);
                    lookup.Add(spr5937.bdds, 12);
                    LookupTables.bcyo = lookup;
                }
                if (LookupTables.bcyo.TryGetValue(localName, out propertyIndex)) {
                    switch (propertyIndex) {
                    case 0:
                        font.IsBold = this.ReadBoolAttribute(reader, spr5937.bdds, true);
                        break;
                    case 1:
                        font.IsItalic = this.ReadBoolAttribute(reader, spr5937.bdds, true);
                        break;
                    // Two different element names both set FontName.
                    case 2:
                    case 3:
                        font.FontName = this.ReadStringAttribute(reader, spr5937.bdds);
                        break;
                    case 4:
                        string size = this.ReadStringAttribute(reader, spr5937.bdds);
                        // Invariant culture makes "10.5" parse as 10.5 whatever the current
                        // locale's decimal separator is.
                        font.Size = double.Parse(size, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case 5:
                        font.IsStrikethrough = this.ReadBoolAttribute(reader, spr5937.bdds, true);
                        // The strikethrough type is read only when strikethrough is on.
                        if (font.IsStrikethrough) {
                            font.StrikethroughType = this.ReadStringAttribute(reader, spr5937.bdds);
                        }
                        break;
                    case 6:
                        string underline = this.ReadStringAttribute(reader, spr5937.bdds);
                        // A missing attribute means single underline. A present value is parsed
                        // ignoring case, so lower-case text still matches the enum member.
                        if (underline != null) {
                            font.Underline = (MellaRio.FontUnderlineType)System.Enum.Parse(typeof(MellaRio.FontUnderlineType), underline, true);
                        } else {
                            font.Underline = MellaRio.FontUnderlineType.Single;
                        }
                        break;
                    case 7:
                        string verticalAlignment = this.ReadStringAttribute(reader, spr5937.bdds);
                        // This attribute has no null fallback, unlike underline.
                        font.VerticalAlignment = (MellaRio.FontVertialAlignmentType)System.Enum.Parse(typeof(MellaRio.FontVertialAlignmentType), verticalAlignment, true);
                        break;
                    case 8:
                        font.MacOSShadow = this.ReadBoolAttribute(reader, spr5937.bdds, true);
                        break;
                    case 9:
                        font.OColor.aka(ReadColorElement(reader), true);
                        break;
                    case 10:
                        font.CharSet = ReadSecondByteAttribute(reader);
                        break;
                    case 11:
                        font.Family = ReadFirstByteAttribute(reader);
                        break;
                    case 12:
                        font.Scheme = this.ReadStringAttribute(reader, spr5937.bdds);
                        break;
                    }
                }
            }
            // Skip follows every node, handled or not, so each case only reads the current element
            // before the loop moves to the next sibling.
            reader.Skip();
        }
    }
}
