/*
 * Reads the top-level XML part of a workbook package and copies its settings onto a Worksheet2
 * root, a shared CellFormat11 and the FileIndex. ReadRootElement must be called first: it checks
 * the root element through ReadNamespaces, then walks the root's direct children and sends each
 * known element to its own reader. Every handler is entered on the start tag of its element and
 * must leave the reader past that element, so the main loop always advances. The attribute-based
 * handlers either apply fixed defaults before reading attributes or change only the values
 * actually present.
 */
using System;
using System.Globalization;
using System.Xml;

internal class WorksheetReader5 {
    /// <summary>
    /// Used only by ReadFileSharing, where it is handed to CellStyleParser.pit.
    /// </summary>
    private RecordTable6 recordTable;
    /// <summary>
    /// Atomized through the reader's NameTable by ReadNamespaces, so element namespaces can be
    /// compared by reference instead of by string content.
    /// </summary>
    private string mainNamespace;
    /// <summary>
    /// Namespace used for the attributes read by ReadIdAttribute, ReadFileVersion and
    /// ReadWorkbookProperties; it stays null until ReadNamespaces runs.
    /// </summary>
    private string attributeNamespace;
    private Worksheet2 worksheet;
    private FileIndex fileIndex;
    /// <summary>
    /// Shared target of the protection, recovery, function-group and sheet readers, so each of them
    /// edits the same format object.
    /// </summary>
    private CellFormat11 cellFormat;

    /// <summary>
    /// Constructor.
    /// </summary>
    internal WorksheetReader5(RecordTable6 table, FileIndex index) {
        this.recordTable = table;
        this.fileIndex = index;
        // The worksheet comes from the index's root node, so settings written here land on the
        // object that the index exposes.
        this.worksheet = index.RootNode;
        this.worksheet.lpe().amnx(new WorkbookContext2(this.worksheet));
        this.worksheet.loa(SheetKind2.Xlsx);
        // The format is fetched only after the new context has been attached above, and every
        // later handler writes into this one object.
        this.cellFormat = this.worksheet.lpe().amnw(0).rrx();
    }

    // Parse XML
    internal void ReadRootElement(XmlTextReader reader) {
        // Validates the root and fixes the namespace atoms before anything is compared, because
        // the loop below depends on mainNamespace.
        this.ReadNamespaces(reader);
        // An empty root has no children and no end tag, so returning here keeps the loop from
        // waiting for an EndElement that never comes.
        if (reader.IsEmptyElement) {
            return;
        }
        reader.Read();
        // The loop stops on the root's EndElement and does not consume it.
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            // A reference check is enough because both strings come from the same name table;
            // children in any other namespace are skipped whole.
            if (!object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace)) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "workbookProtection") {
                this.ReadWorkbookProtection(reader);
            } else if (reader.LocalName == "fileSharing") {
                this.ReadFileSharing(reader);
            } else if (reader.LocalName == "sheets") {
                this.ReadSheets(reader);
            } else if (reader.LocalName == "functionGroups") {
                this.ReadFunctionGroups(reader);
            } else if (reader.LocalName == "fileRecoveryPr") {
                this.ReadFileRecoveryProperties(reader);
            } else if (reader.LocalName == "workbookPr") {
                this.ReadWorkbookProperties(reader);
            } else if (reader.LocalName == "fileVersion") {
                this.ReadFileVersion(reader);
            } else if (reader.LocalName == "calcPr") {
                this.ReadCalculationProperties(reader);
            } else if (reader.LocalName == "element1") {
                this.ReadIdAttribute(reader);
            } else if (reader.LocalName == "announcements") {
                this.StoreOuterXml(reader);
            } else {
                reader.Skip();
            }
        }
    }

    // Parse XML
    private void StoreOuterXml(XmlTextReader reader) {
        // Keeps the whole element, including its markup, as a string instead of parsing it;
        // ReadOuterXml also moves the reader past the element.
        this.worksheet.lnd.aypc = reader.ReadOuterXml();
    }

    // Parse XML
    private void ReadIdAttribute(XmlTextReader reader) {
        // The attribute has to be read before Skip, since Skip moves the reader off the element;
        // the reader is skipped even when the exception below is thrown.
        this.fileIndex.SixthPart = reader.GetAttribute("id", this.attributeNamespace);
        reader.Skip();
        if (this.fileIndex.SixthPart == null) {
            throw new FormulaException(ErrorCode3.MissedSchemaAttribute, "id");
        }
    }

    /// <summary>
    /// Both options start as true, so a calcPr element that lacks calcMode or calcId leaves them
    /// true.
    /// </summary>
    private void SetDefaultCalculationOptions() {
        SheetOptions2 options = this.worksheet.lny();
        options.qlm(true);
        options.qko(true);
    }

    // Parse XML
    private void ReadCalculationProperties(XmlTextReader reader) {
        // Without attributes the defaults are not applied and the existing options stay as they
        // were.
        if (!reader.HasAttributes) {
            reader.Skip();
            return;
        }
        this.SetDefaultCalculationOptions();
        SheetOptions2 options = this.worksheet.lny();
        while (reader.MoveToNextAttribute()) {
            if (reader.NamespaceURI != "") {
                continue;
            }
            if (reader.LocalName == "refMode") {
                // The value is parsed as hexadecimal, so "1A" gives 26; text that is not hex makes
                // ushort.Parse throw a FormatException.
                options.qkl(ushort.Parse(reader.Value, NumberStyles.HexNumber));
            } else if (reader.LocalName == "calcMode") {
                options.qlm(reader.Value == "auto");
            } else if (reader.LocalName == "calcId") {
                // The second option stays true only when calcId equals this exact string; any
                // other calcId sets it to false.
                options.qko(reader.Value == "124519");
            }
        }
        // Returns from the attributes to the element so that Skip moves past the whole calcPr
        // element.
        reader.MoveToElement();
        reader.Skip();
    }

    // Parse XML
    private void ReadFileVersion(XmlTextReader reader) {
        this.fileIndex.FifthPart = reader.GetAttribute("appName", this.attributeNamespace);
        reader.Skip();
        if (this.fileIndex.FifthPart == null) {
            throw new FormulaException(ErrorCode3.MissedSchemaAttribute, "appName");
        }
    }

    // Parse XML
    private void ReadFileSharing(XmlTextReader reader) {
        // Both attributes are read without a namespace, unlike those in the handlers that use
        // attributeNamespace.
        this.worksheet.lnd.aypb = reader.GetAttribute("readOnlyRecommended");
        string password = reader.GetAttribute("reservationPassword");
        if (password != null) {
            this.worksheet.lod(password);
        }
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.LocalName == "element1") {
                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement) {
                    reader.MoveToContent();
                    if (reader.LocalName == "element2") {
                        string userName = reader.GetAttribute("userName");
                        // Only this exact user name turns the format flag on; other names leave it
                        // as it was.
                        if (userName != null && userName == "value1") {
                            this.cellFormat.whm(true);
                        }
                    }
                    // Each inner child, matched or not, is skipped, which moves the inner loop
                    // forward.
                    reader.Skip();
                }
                // Consumes the end tag of element1 so the outer loop continues with its next
                // sibling.
                reader.ReadEndElement();
            } else if (reader.LocalName == "element3") {
                // The parser is expected to leave the reader past element3, or the outer loop
                // would not move on.
                this.worksheet.lnp = CellStyleParser.pit(reader, this.recordTable);
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    // Parse XML
    private void ReadWorkbookProperties(XmlTextReader reader) {
        this.fileIndex.ThirdPart = reader.GetAttribute("password", this.attributeNamespace);
        reader.Skip();
        if (this.fileIndex.ThirdPart == null) {
            throw new FormulaException(ErrorCode3.MissedSchemaAttribute, "password");
        }
        // The stored value keeps the fixed prefix plus the resolved path without its first
        // segment; for example "ab/c" and "/ab/c" both give "password/c", because two or three
        // leading characters are dropped depending on the leading slash.
        string path = this.fileIndex.GetPathByKey(this.fileIndex.ThirdPart);
        if (path[0] != '/') {
            this.worksheet.lnd.aypa = "password" + path.Substring(2);
        } else {
            this.worksheet.lnd.aypa = "password" + path.Substring(3);
        }
    }

    // Parse XML
    private void ReadFileRecoveryProperties(XmlTextReader reader) {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        // Both child kinds fill three slots, index 0 to 2, of the shared format, once through whc
        // and once through whi.
        CellFormat11 format = this.cellFormat;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (!object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace)) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "element1") {
                string[] sections = SplitSections(reader.ReadElementString());
                for (int index = 0; index < 3; index++) {
                    // Only sections that actually appeared in the text are written, so slots
                    // missing from the text keep their earlier values.
                    if (sections[index] != null) {
                        format.whc(index, sections[index]);
                    }
                }
            } else if (reader.LocalName == "element2") {
                string[] sections = SplitSections(reader.ReadElementString());
                for (int index = 0; index < 3; index++) {
                    if (sections[index] != null) {
                        format.whi(index, sections[index]);
                    }
                }
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    // Split text into left, center and right sections
    private static string[] SplitSections(string text) {
        string[] sections = new string[3];
        int current = 1;
        int start = 0;
        int next = 0;
        for (int position = 0; position < text.Length; position++) {
            // An ampersand in the last position has no code letter after it and is left in the
            // text.
            if (text[position] != '&' || position + 1 >= text.Length) {
                continue;
            }
            char marker = text[position + 1];
            bool isSection = true;
            if (marker == 'L' || marker == 'l') {
                next = 0;
            } else if (marker == 'C' || marker == 'c') {
                next = 1;
            } else if (marker == 'R' || marker == 'r') {
                next = 2;
            } else {
                // Other codes such as "&P" are not section markers and stay inside the current
                // section's text.
                isSection = false;
            }
            if (!isSection) {
                continue;
            }
            // An empty run between markers, or before a leading marker, is not stored, so that
            // slot stays null.
            if (position - start > 0) {
                sections[current] = text.Substring(start, position - start);
            }
            current = next;
            // Skips the two-character marker. Trace of "&Lleft&Cmid&Rright": the marker at 0
            // stores nothing, the marker at 6 stores "left" in slot 0, the marker at 11 stores
            // "mid" in slot 1, and the text after the loop puts "right" in slot 2.
            start = position + 2;
        }
        // Empty text, or text that ends right after a marker, leaves the last slot unset.
        if (start < text.Length) {
            sections[current] = text.Substring(start);
        }
        return sections;
    }

    // Parse XML
    private void ReadFunctionGroups(XmlTextReader reader) {
        if (!reader.HasAttributes) {
            reader.Skip();
            return;
        }
        CellFormat11 format = this.cellFormat;
        // Defaults are applied first, so any attribute that is missing keeps its fixed value.
        this.ApplyDefaults(format);
        while (reader.MoveToNextAttribute()) {
            if (reader.NamespaceURI != "") {
                continue;
            }
            if (reader.LocalName == "attribute1" && reader.Value == "value1") {
                format.whi(true);
            } else if (reader.LocalName == "attribute2") {
                format.wgx(CodeTranslator.anhf(reader.Value));
            } else if (reader.LocalName == "attribute3" && reader.Value == "value2") {
                format.whp(true);
            } else if (reader.LocalName == "attribute4") {
                format.wgx(CodeTranslator.anhg(reader.Value));
            } else if (reader.LocalName == "attribute5") {
                format.wid(CodeTranslator.anin(reader.Value));
            } else if (reader.LocalName == "attribute6") {
                format.wie(CodeTranslator.anin(reader.Value));
            } else if (reader.LocalName == "attribute7") {
                format.wig(CodeTranslator.anin(reader.Value));
            } else if (reader.LocalName == "attribute8") {
                // Attributes 8 and 9 both write the same setter, so whichever comes later in the
                // element wins.
                this.ApplyNumberSafely(format, reader.Value);
            } else if (reader.LocalName == "attribute9") {
                this.ApplyNumberSafely(format, reader.Value);
            } else if (reader.LocalName == "attribute10") {
                format.wgx(CodeTranslator.anhe(reader.Value));
            } else if (reader.LocalName == "attribute11") {
                format.wgx(CodeTranslator.anhh(reader.Value));
            } else if (reader.LocalName == "attribute12") {
                format.wgx((AlignmentKind)CodeTranslator.anin(reader.Value));
            } else if (reader.LocalName == "attribute13") {
                int value = CodeTranslator.anin(reader.Value);
                // Values outside 10 to 400 are ignored and the default of 100 stays; for example 5
                // is dropped and 150 is applied.
                if (value >= 10 && value <= 400) {
                    format.whc(value);
                }
            }
        }
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Any exception from the conversion or the setter is swallowed, which keeps the earlier value,
    /// by default 600.
    /// </summary>
    private void ApplyNumberSafely(CellFormat11 format, string value) {
        try {
            format.whl(CodeTranslator.anin(value));
        } catch {
        }
    }

    private void ApplyDefaults(CellFormat11 format) {
        format.whi(false);
        format.wgx(UnderlineKind.Single);
        format.whp(false);
        format.wgx(BorderStyle3.Medium);
        format.wid(1);
        format.wie(1);
        format.wig(1);
        format.whl(600);
        format.wgx(ValueKind3.None);
        format.wgx(AlignmentKind.Left);
        format.whc(100);
    }

    // Parse XML
    private void ReadSheets(XmlTextReader reader) {
        // Unlike ReadFunctionGroups, no defaults are applied here, so only the attributes present
        // change the format.
        if (!reader.HasAttributes) {
            reader.Skip();
            return;
        }
        CellFormat11 format = this.cellFormat;
        while (reader.MoveToNextAttribute()) {
            if (reader.NamespaceURI != "") {
                continue;
            }
            if (reader.LocalName == "attribute1") {
                format.wgx(CodeTranslator.anim(reader.Value));
            } else if (reader.LocalName == "attribute2") {
                format.whi(CodeTranslator.anim(reader.Value));
            } else if (reader.LocalName == "attribute3") {
                format.whc(CodeTranslator.anim(reader.Value));
            } else if (reader.LocalName == "attribute4") {
                format.whm(CodeTranslator.anim(reader.Value));
            } else if (reader.LocalName == "attribute5") {
                format.wgy(CodeTranslator.anim(reader.Value));
            } else if (reader.LocalName == "attribute6") {
                format.whe(CodeTranslator.anim(reader.Value));
            }
        }
        reader.MoveToElement();
        reader.Skip();
    }

    // Parse XML
    private void ReadWorkbookProtection(XmlTextReader reader) {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (!object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace)) {
                reader.Skip();
                continue;
            }
            // Only child elements with this local name in the main namespace are read for their
            // attributes; all other children are skipped.
            if (reader.LocalName == "workbookProtection") {
                this.ReadProtectionAttributes(reader);
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    // Parse XML
    private void ReadProtectionAttributes(XmlTextReader reader) {
        // Records whether attribute3 or lockStructure was seen, so the fallback below runs only
        // when neither was present.
        bool protectionSet = false;
        if (reader.HasAttributes) {
            while (reader.MoveToNextAttribute()) {
                if (reader.NamespaceURI != "") {
                    continue;
                }
                if (reader.LocalName == "attribute1") {
                    this.worksheet.lot(CodeTranslator.ankq(reader.Value));
                } else if (reader.LocalName == "attribute2") {
                    this.worksheet.lov(CodeTranslator.ankq(reader.Value));
                } else if (reader.LocalName == "lockRevision") {
                    this.worksheet.lpe(CodeTranslator.ankq(reader.Value));
                } else if (reader.LocalName == "lockWindows") {
                    this.worksheet.lop(reader.Value == "1");
                } else if (reader.LocalName == "attribute3") {
                    this.worksheet.loa(CodeTranslator.anin(reader.Value));
                    protectionSet = true;
                } else if (reader.LocalName == "attribute4") {
                    int first;
                    int second;
                    // One attribute value is split into two integers, which are stored separately
                    // on the worksheet.
                    DateConverter.avgo(reader.Value, out first, out second);
                    this.worksheet.lqh(first);
                    this.worksheet.lpb(second);
                } else if (reader.LocalName == "lockStructure") {
                    this.worksheet.lpe().amnw(0).rpl(CodeTranslator.ankq(reader.Value));
                    protectionSet = true;
                }
            }
            reader.MoveToElement();
            // The fallback applies only when the element has attributes; an element with none
            // changes nothing.
            if (!protectionSet) {
                this.worksheet.lpe().amnw(0).rpl(false);
            }
        }
        // Skip leaves the reader past the element, whether or not it had attributes.
        reader.Skip();
    }

    // Parse XML
    private void ReadNamespaces(XmlTextReader reader) {
        // Set before the first read, so the parse reports only significant whitespace.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        reader.MoveToContent();
        string namespaceUri = reader.NamespaceURI;
        // The namespace is checked before the node type and name, so a wrong namespace is reported
        // first, with the URI appended to the message.
        if (!CodeTranslator.angv(namespaceUri)) {
            throw new FormulaException(ErrorCode3.MissedSchemaAttribute, "message1" + namespaceUri);
        }
        if (reader.NodeType != XmlNodeType.Element) {
            throw new FormulaException(ErrorCode3.MissedSchemaAttribute, "message2");
        }
        if (reader.LocalName != "rootElement") {
            throw new FormulaException(ErrorCode3.MissedSchemaAttribute, "message2");
        }
        XmlNameTable nameTable = reader.NameTable;
        // NameTable.Add returns the atomized instance that the reader itself uses, which is what
        // makes the reference comparisons elsewhere valid.
        this.mainNamespace = nameTable.Add(namespaceUri);
        this.attributeNamespace = nameTable.Add("namespace1");
    }
}
