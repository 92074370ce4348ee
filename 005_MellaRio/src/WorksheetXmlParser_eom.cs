internal partial class WorksheetXmlParser {
    /// <summary>
    /// Before the loop the method takes the sheet's hyperlink collection and its relations
    /// collection, so every matching child element is handled with the same two objects.
    /// </summary>
    private void ReadWorksheet(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet) {
        if (reader == null) throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 8));
        if (sheet == null) throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 8));
        MellaRio.Core.Spreadsheet.Collections.XlsHyperLinksCollection hyperLinks = sheet.InnerHyperLinks;
        MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations = sheet.DataHolder.aqsp();
        // Read moves off the element the reader stands on, so the loop starts at the first node
        // after that start tag.
        reader.Read();
        for (;;) {
            // Every node before the closing tag goes through Skip, whether or not it matched. Skip
            // passes over a node together with its whole subtree, so nested content is never seen
            // by this loop.
            if (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
                if (reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 8)) {
                    // Skip on the next line then starts from wherever ReadHyperlinks leaves the
                    // reader, so that method's final position decides which node is passed over
                    // next.
                    this.ReadHyperlinks(reader, sheet, hyperLinks, relations);
                }
                reader.Skip();
                continue;
            }
            // Skip consumes the closing tag, so the caller resumes at the node after this element.
            reader.Skip();
            return;
        }
    }
    private void ReadSheetProperties(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet) {
        if (reader == null) throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 9));
        if (sheet == null) throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 9));
        // Both attributes are optional; when one is absent, the sheet keeps its current value.
        // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" (surrounding whitespace
        // allowed) and throws FormatException on anything else.
        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 9))) {
            sheet.CodeName = reader.Value;
        }
        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 9))) {
            sheet.IsTransitionEvaluation = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }
        // MoveToElement brings the reader back from an attribute to the element node, because
        // IsEmptyElement only reports on an element node.
        reader.MoveToElement();
        if (!reader.IsEmptyElement) {
            reader.Read();
            // Children are handled one at a time until the closing tag. Text, whitespace and
            // comment nodes are skipped, and only names matching one of the three keys get their
            // own reader.
            for (;;) {
                if (reader.NodeType == System.Xml.XmlNodeType.EndElement) {
                    break;
                }
                if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                    reader.Skip();
                    continue;
                }
                string name = reader.LocalName;
                if (name == null) {
                    reader.Skip();
                }
                else if (name == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 9)) {
                    // The tab colour is filled from this element's attributes, and the following
                    // Read advances so the loop moves on to the next node.
                    this.ReadColorAttributes(reader, sheet.TabColorObject);
                    reader.Read();
                }
                else if (name == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 9)) {
                    // PageSetupBase is cast with as, so a page setup that does not implement
                    // IPageSetup arrives as null. The called method then throws
                    // ArgumentNullException.
                    this.ReadOutlineProperties(reader, sheet.PageSetupBase as MellaRio.Core.IPageSetup);
                }
                else if (name == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 9)) {
                    this.ReadFitToPage(reader, sheet.PageSetupBase as MellaRio.Core.IPageSetup);
                }
                else {
                    reader.Skip();
                }
            }
        }
        // One Read serves both cases. It passes the closing tag when the element had children, or
        // moves past the self-closing element when it had none.
        reader.Read();
    }
    private void ReadFitToPage(System.Xml.XmlReader reader, MellaRio.Core.IPageSetup pageSetup) {
        if (reader == null) throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 19));
        if (pageSetup == null) throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 19));
        // The reader must already be on the matching element, otherwise XmlException is thrown
        // before any attribute is read.
        if (reader.LocalName != MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 19)) throw new System.Xml.XmlException();
        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 19))) {
            pageSetup.IsFitToPage = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }
        // Read advances from the attribute or element to the following node, so the caller's loop
        // goes on with whatever comes next.
        reader.Read();
    }
    private void ReadOutlineProperties(System.Xml.XmlReader reader, MellaRio.Core.IPageSetup pageSetup) {
        if (reader == null) throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 6));
        if (pageSetup == null) throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 6));
        // Both flags are optional; an absent attribute leaves the page setup's value unchanged.
        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 6))) {
            pageSetup.IsSummaryRowBelow = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 6))) {
            pageSetup.IsSummaryColumnRight = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }
        // The reader returns to the element before Skip, so Skip starts from the element node and
        // passes over it along with any content.
        reader.MoveToElement();
        reader.Skip();
    }
    private void ReadBackgroundImage(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, string parentPath) {
        if (reader == null) throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12));
        if (sheet == null) throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12));
        if (parentPath == null) throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12));
        // The two-argument MoveToAttribute matches a local name within a namespace URI. Without
        // that attribute, nothing on the sheet changes and the element is only skipped.
        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12))) {
            // The attribute value is a key into the sheet's relations collection. The entry found
            // there, together with parentPath, is resolved through the data holder's cache into an
            // image part.
            string relationId = reader.Value;
            ChartDataHolder holder = sheet.DataHolder;
            MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations = holder.aqsp();
            RelationEntry relation = relations[relationId];
            ChartDataCache cache = holder.aqsi();
            ImagePart image = cache.myn(relation, parentPath);
            System.IO.Stream imageStream = new System.IO.MemoryStream();
            // The image part's stream is cast to MemoryStream, so any other stream type throws
            // InvalidCastException here. WriteTo copies the whole buffer into the new stream
            // regardless of the source's current position.
            System.IO.MemoryStream imageData = (System.IO.MemoryStream) image.adrx();
            imageData.WriteTo(imageStream);
            // Image.FromStream decodes the bytes, and the cast requires the decoded image to be a
            // Bitmap, otherwise InvalidCastException is thrown.
            sheet.PageSetup.BackgoundImage = (System.Drawing.Bitmap) System.Drawing.Image.FromStream(imageStream);
            // Once the image has been assigned, its entry is removed from the sheet's relations
            // collection.
            relations.Remove(relationId);
        }
        reader.Skip();
    }
    public void ReadCoreProperties(System.Xml.XmlReader reader) {
        if (reader == null) throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12));
        // Read runs until the first element, which steps over the XML declaration, whitespace and
        // comments in front of the root.
        while (reader.NodeType != System.Xml.XmlNodeType.Element) {
            reader.Read();
        }
        if (reader.LocalName != MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12)) {
            // The exception message joins a fixed prefix with the root element's actual local
            // name.
            throw new System.Xml.XmlException(string.Concat(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12), reader.LocalName));
        }
        // A self-closing root carries no properties, so the method returns with every property
        // untouched.
        if (reader.IsEmptyElement) {
            return;
        }
        MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties properties = workbook.BuiltInDocumentProperties as MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties;
        reader.Read();
        for (;;) {
            if (reader.NodeType == System.Xml.XmlNodeType.EndElement) {
                return;
            }
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == null) {
                reader.Skip();
                continue;
            }
            // The name-to-index table is built once, on the first child element of the first call.
            // It is kept in a static field and reused by later calls, and its capacity of 10
            // matches its ten entries.
            if (LookupTables.baiv == null) {
                System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(10);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12), 0);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12), 1);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12), 2);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12), 3);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12), 4);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12), 5);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12), 6);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12), 7);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12), 8);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12), 9);
                LookupTables.baiv = table;
            }
            int index;
            // Element names missing from the table are skipped with their subtree, so unrecognised
            // properties are ignored rather than rejected.
            if (!LookupTables.baiv.TryGetValue(name, out index)) {
                reader.Skip();
                continue;
            }
            // Each branch has to leave the reader beyond the current element, otherwise the loop
            // would meet the same element again. The loop returns on the root's closing tag
            // without consuming it.
            switch (index) {
                case 0:
                    properties.Category = this.ReadElementValue(reader);
                    break;
                case 1:
                    // DateTime.Parse reads the text under the current culture's rules and throws
                    // FormatException when the text is not a date. The same holds for the two
                    // other date properties below.
                    properties.CreatedTime = System.DateTime.Parse(this.ReadElementValue(reader));
                    break;
                case 2:
                    properties.Author = this.ReadElementValue(reader);
                    break;
                case 3:
                    properties.Comments = this.ReadElementValue(reader);
                    break;
                case 4:
                    properties.Keywords = this.ReadElementValue(reader);
                    break;
                case 5:
                    properties.LastAuthor = this.ReadElementValue(reader);
                    break;
                case 6:
                    properties.LastPrinted = System.DateTime.Parse(this.ReadElementValue(reader));
                    break;
                case 7:
                    properties.LastSaveTime = System.DateTime.Parse(this.ReadElementValue(reader));
                    break;
                case 8:
                    properties.Subject = this.ReadElementValue(reader);
                    break;
                case 9:
                    properties.Title = this.ReadElementValue(reader);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
    }
    public void ReadExtendedProperties(System.Xml.XmlReader reader) {
        if (reader == null) throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17));
        // The root is found the same way as in ReadCoreProperties: non-element nodes are read past
        // until the first element.
        while (reader.NodeType != System.Xml.XmlNodeType.Element) {
            reader.Read();
        }
        if (reader.LocalName != MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17)) {
            throw new System.Xml.XmlException(string.Concat(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17), reader.LocalName));
        }
        // A self-closing root returns at once, leaving all extended properties unchanged.
        if (reader.IsEmptyElement) {
            return;
        }
        MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties properties = workbook.BuiltInDocumentProperties as MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties;
        reader.Read();
        for (;;) {
            if (reader.NodeType == System.Xml.XmlNodeType.EndElement) {
                return;
            }
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == null) {
                reader.Skip();
                continue;
            }
            // This second lazily built static table maps fifteen names to indexes 0 through 14 and
            // is also shared across calls.
            if (LookupTables.baiw == null) {
                System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(15);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17), 0);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17), 1);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17), 2);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17), 3);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17), 4);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17), 5);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17), 6);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17), 7);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17), 8);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17), 9);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17), 10);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17), 11);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17), 12);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17), 13);
                table.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17), 14);
                LookupTables.baiw = table;
            }
            int index;
            if (!LookupTables.baiw.TryGetValue(name, out index)) {
                reader.Skip();
                continue;
            }
            switch (index) {
                case 0:
                    properties.ApplicationName = this.ReadElementValue(reader);
                    break;
                case 1:
                    // XmlConvert.ToInt32 accepts only a whole number in Int32 range. For example,
                    // "3.5" throws FormatException and "3000000000" throws OverflowException, and
                    // the same applies to every other count in this switch.
                    properties.Characters = System.Xml.XmlConvert.ToInt32(this.ReadElementValue(reader));
                    break;
                case 2:
                    properties.Company = this.ReadElementValue(reader);
                    break;
                case 3:
                    properties.LineCount = System.Xml.XmlConvert.ToInt32(this.ReadElementValue(reader));
                    break;
                case 4:
                    properties.Manager = this.ReadElementValue(reader);
                    break;
                case 5:
                    properties.MultimediaClipCount = System.Xml.XmlConvert.ToInt32(this.ReadElementValue(reader));
                    break;
                case 6:
                    properties.SlideCount = System.Xml.XmlConvert.ToInt32(this.ReadElementValue(reader));
                    break;
                case 7:
                    properties.PageCount = System.Xml.XmlConvert.ToInt32(this.ReadElementValue(reader));
                    break;
                case 8:
                    properties.ParagraphCount = System.Xml.XmlConvert.ToInt32(this.ReadElementValue(reader));
                    break;
                case 9:
                    properties.PresentationTarget = this.ReadElementValue(reader);
                    break;
                case 10:
                    properties.Template = this.ReadElementValue(reader);
                    break;
                case 11:
                    // The integer is read as minutes, so a value of 90 becomes a TimeSpan of 1
                    // hour 30 minutes.
                    properties.EditTime = System.TimeSpan.FromMinutes(System.Xml.XmlConvert.ToInt32(this.ReadElementValue(reader)));
                    break;
                case 12:
                    properties.WordCount = System.Xml.XmlConvert.ToInt32(this.ReadElementValue(reader));
                    break;
                case 13:
                    // The custom property collection is looked up by a fixed name through tdt, and
                    // the result is cast to XlsDocumentProperty. Any other type throws
                    // InvalidCastException.
                    CustomPropertiesCollection customProperties = (CustomPropertiesCollection) workbook.CustomDocumentProperties;
                    Spire.CompoundFile.XLS.XlsDocumentProperty property = (Spire.CompoundFile.XLS.XlsDocumentProperty) customProperties.tdt(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17));
                    // The element text, followed by a fixed suffix, is stored as UTF-16
                    // little-endian bytes with two bytes per character, so "ab" alone yields four
                    // bytes before the suffix.
                    property.Blob = System.Text.Encoding.Unicode.GetBytes(string.Concat(this.ReadElementValue(reader), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17)));
                    break;
                case 14:
                    // ReadElementContentAsDouble parses the text under XML number rules, which do
                    // not depend on culture, and leaves the reader past the closing tag.
                    double appVersion = reader.ReadElementContentAsDouble();
                    // Only a value strictly above 14 sets Version2010. For example, 14.03 sets it,
                    // while 14 or 12 leave the workbook's version as it was.
                    if (appVersion > 14d) {
                        workbook.Version = MellaRio.ExcelVersion.Version2010;
                    }
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
    }
}
