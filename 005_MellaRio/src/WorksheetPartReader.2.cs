/*
 * Parses an XML part with a forward-only XmlTextReader and copies what it finds into a shared
 * RecordContext, the NameTable2 passed to the constructor, and the CellFormat8 of the first sheet.
 * The constructor must run first: it appends a SheetContext, sets the view mode and caches the
 * format at sheet index 0, which the header/footer, page setup and margin readers then write into.
 * ReadContent calls ReadRoot, which checks the root element and atomizes the namespace strings. It
 * then picks a Read method for each child in the main namespace by comparing local names, and
 * skips the rest. Each Read method leaves the reader after the element it consumed, so the loop
 * can continue.
 */
using System.Globalization;
using System.Xml;

internal partial class WorksheetPartReader {
    /// <summary>
    /// Passed unchanged to CellReader.Read when a cellXfs element is met.
    /// </summary>
    private AuxStore auxStore;
    /// <summary>
    /// Set by ReadRoot from the reader's own name table, so it can be compared with
    /// reader.NamespaceURI by reference instead of by value.
    /// </summary>
    private string mainNamespace;
    /// <summary>
    /// Namespace used to look up the attribute that supplies Title, Label and Suffix.
    /// </summary>
    private string relationshipNamespace;
    private RecordContext context;
    private NameTable2 nameTable;
    /// <summary>
    /// Format of the sheet at index 0, cached once in the constructor and shared by every reader
    /// that writes print settings.
    /// </summary>
    private CellFormat8 format;

    /// <summary>
    /// The sheet is added before GetItem(0) is called, so the cached format belongs to the new
    /// sheet only when the collection was empty beforehand.
    /// </summary>
    internal WorksheetPartReader(AuxStore auxStore, NameTable2 nameTable) {
        this.auxStore = auxStore;
        this.nameTable = nameTable;
        context = nameTable.Context;
        context.GetSheets().Add(new SheetContext(context));
        context.SetViewMode(LineStyle3.Medium);
        format = context.GetSheets().GetItem(0).GetFormat();
    }

    /// <summary>
    /// ReadRoot throws FormulaException for an unknown namespace or a wrong root name. The loop
    /// stops at the root's end element and does not consume it.
    /// </summary>
    internal void ReadContent(XmlTextReader reader) {
        ReadRoot(reader);
        // A self-closing root has no children, and calling Read here would move past the root
        // itself.
        if (reader.IsEmptyElement) {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            // ReferenceEquals holds because ReadRoot added the namespace to this reader's name
            // table, so equal URIs are the same string instance. Elements from any other
            // namespace, and text or other node types, are skipped whole.
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, mainNamespace)) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "worksheet") {
                ReadViews(reader);
            } else if (reader.LocalName == "worksheet") {
                ReadStyles(reader);
            } else if (reader.LocalName == "worksheet") {
                ReadMargins(reader);
            } else if (reader.LocalName == "worksheet") {
                ReadPageSetup(reader);
            } else if (reader.LocalName == "worksheet") {
                ReadHeaderFooter(reader);
            } else if (reader.LocalName == "worksheet") {
                ReadSuffix(reader);
            } else if (reader.LocalName == "worksheet") {
                ReadLabel(reader);
            } else if (reader.LocalName == "worksheet") {
                ReadProtection(reader);
            } else if (reader.LocalName == "worksheet") {
                ReadTitle(reader);
            } else if (reader.LocalName == "worksheet") {
                ReadExtensionXml(reader);
            } else {
                reader.Skip();
            }
        }
    }

    private void ReadExtensionXml(XmlTextReader reader) {
        // ReadOuterXml returns the element with its markup and children and moves the reader past
        // it.
        context.Extra.ExtensionXml = reader.ReadOuterXml();
    }

    /// <summary>
    /// The value is stored and the element skipped before the check, so a missing attribute leaves
    /// Title null and then raises FormulaException with InvalidFormat.
    /// </summary>
    private void ReadTitle(XmlTextReader reader) {
        nameTable.Title = reader.GetAttribute("", relationshipNamespace);
        reader.Skip();
        if (nameTable.Title == null) throw new FormulaException(ErrorCode2.InvalidFormat, "");
    }

    /// <summary>
    /// Sets the defaults, locked and hidden, which ReadProtection's attributes may then override.
    /// </summary>
    private void ResetView() {
        SheetView view = context.GetView();
        view.SetLocked(true);
        view.SetHidden(true);
    }

    /// <summary>
    /// An element without attributes is skipped and leaves the view as it was. Otherwise the
    /// defaults are applied first, so an attribute that is absent keeps its default of true.
    /// </summary>
    private void ReadProtection(XmlTextReader reader) {
        SheetView view = null;
        if (!reader.HasAttributes) {
            reader.Skip();
            return;
        }
        ResetView();
        view = context.GetView();
        while (reader.MoveToNextAttribute()) {
            // Only attributes without a namespace are considered.
            if (reader.NamespaceURI != "") {
                continue;
            }
            if (reader.LocalName == "xfIndex") {
                // The value is read as hexadecimal, so "1F" gives 31. Non-hex text or a value
                // above FFFF makes ushort.Parse throw.
                view.SetFormatIndex(ushort.Parse(reader.Value, NumberStyles.HexNumber));
            } else if (reader.LocalName == "locked") {
                // Only the exact text "1" counts as true; any other value, "true" included, clears
                // the flag.
                if (reader.Value == "1") {
                    view.SetLocked(true);
                } else {
                    view.SetLocked(false);
                }
            } else if (reader.LocalName == "hidden") {
                if (reader.Value == "1") {
                    view.SetHidden(true);
                } else {
                    view.SetHidden(false);
                }
            }
        }
        // The reader is back on the element before Skip, so the whole element is skipped rather
        // than the last attribute.
        reader.MoveToElement();
        reader.Skip();
    }

    private void ReadLabel(XmlTextReader reader) {
        nameTable.Label = reader.GetAttribute("", relationshipNamespace);
        reader.Skip();
        if (nameTable.Label == null) throw new FormulaException(ErrorCode2.InvalidFormat, "");
    }

    /// <summary>
    /// Stores a tag and the count as raw strings, then walks the children. Inside cellStyles, a
    /// cellStyle whose styleCount is "1" turns on the custom style flag of the first sheet's
    /// format. A cellXfs element is handed to CellReader.Read, which has to leave the reader after
    /// that element. The inner loops match local names without checking namespaces.
    /// </summary>
    private void ReadStyles(XmlTextReader reader) {
        string styleCount = null;
        string count;
        context.Extra.Tag = reader.GetAttribute("");
        count = reader.GetAttribute("count");
        if (count != null) {
            context.SetCount(count);
        }
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.LocalName == "cellStyles") {
                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement) {
                    reader.MoveToContent();
                    if (reader.LocalName == "cellStyle") {
                        styleCount = reader.GetAttribute("styleCount");
                        if (styleCount != null && styleCount == "1") {
                            format.SetCustomStyle(true);
                        }
                        reader.Skip();
                    } else {
                        reader.Skip();
                    }
                }
                // Consumes the end tag of cellStyles so the outer loop resumes on its next
                // sibling.
                reader.ReadEndElement();
            } else if (reader.LocalName == "cellXfs") {
                context.Cells = CellReader.Read(reader, auxStore);
            } else {
                reader.Skip();
            }
        }
        // Consumes the end tag of the element this method started on.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Resolves Suffix through nameTable.GetName and stores the target with a fixed prefix cut off.
    /// Two characters are dropped normally, or three when the target starts with '/'. For example,
    /// "abcd" gives "cd" and "/abcd" also gives "cd".
    /// </summary>
    private void ReadSuffix(XmlTextReader reader) {
        string target = null;
        nameTable.Suffix = reader.GetAttribute("", relationshipNamespace);
        reader.Skip();
        if (nameTable.Suffix == null) throw new FormulaException(ErrorCode2.InvalidFormat, "");
        target = nameTable.GetName(nameTable.Suffix);
        if (target[0] != '/') {
            context.Extra.TargetPath = "" + target.Substring(2);
        } else {
            context.Extra.TargetPath = "" + target.Substring(3);
        }
    }

    /// <summary>
    /// Text from a "color" child becomes the header and text from a "font" child becomes the
    /// footer. Each text is split into left, center and right parts, and only the non-null parts
    /// are written, so a part the text does not contain keeps its earlier value.
    /// </summary>
    private void ReadHeaderFooter(XmlTextReader reader) {
        CellFormat8 setup = null;
        string[] headerSections = null;
        int headerIndex = 0;
        string[] footerSections = null;
        int footerIndex = 0;
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        setup = format;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, mainNamespace)) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "color") {
                // ReadElementString returns the text content and moves the reader past the
                // element.
                headerSections = SplitSections(reader.ReadElementString());
                for (headerIndex = 0; headerIndex < 3; headerIndex++) {
                    if (headerSections[headerIndex] != null) {
                        setup.SetHeaderSection(headerIndex, headerSections[headerIndex]);
                    }
                }
            } else if (reader.LocalName == "font") {
                footerSections = SplitSections(reader.ReadElementString());
                for (footerIndex = 0; footerIndex < 3; footerIndex++) {
                    if (footerSections[footerIndex] != null) {
                        setup.SetFooterSection(footerIndex, footerSections[footerIndex]);
                    }
                }
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Text before any code goes to the center part. Each &amp;L, &amp;C or &amp;R, in either case,
    /// closes the running part and starts the named one. For "&amp;LLeft&amp;RRight", the text
    /// between the two codes, "Left", goes to slot 0, and the tail "Right" goes to slot 2, giving
    /// [Left, null, Right]. Plain "Page" gives [null, Page, null], and empty text gives three
    /// nulls.
    /// </summary>
    private static string[] SplitSections(string text) {
        string[] sections = new string[3];
        int current = 1;
        int start = 0;
        int section = 0;
        for (int index = 0; index < text.Length; index++) {
            // A '&' in the last position has no code after it and stays part of the text.
            if (text[index] != '&' || index + 1 >= text.Length) {
                continue;
            }
            switch (text[index + 1]) {
            case 'L':
            case 'l':
                section = 0;
                break;
            case 'C':
            case 'c':
                section = 1;
                break;
            case 'R':
            case 'r':
                section = 2;
                break;
            default:
                // Any other character after '&' is not a section code, and both characters stay in
                // the current part.
                continue;
            }
            // An empty stretch, such as a code at the very start, stores nothing. A second code
            // for the same part overwrites its earlier text.
            if (index - start > 0) {
                sections[current] = text.Substring(start, index - start);
            }
            current = section;
            start = index + 2;
        }
        if (start < text.Length) {
            sections[current] = text.Substring(start);
        }
        return sections;
    }

    /// <summary>
    /// Only an element with attributes resets the format to its defaults, and its attributes then
    /// override them. Resolution errors are swallowed by TrySetResolution, but failures from the
    /// other parses are not caught here.
    /// </summary>
    private void ReadPageSetup(XmlTextReader reader) {
        CellFormat8 setup = null;
        int scale = 0;
        if (!reader.HasAttributes) {
            reader.Skip();
            return;
        }
        setup = format;
        ResetFormat(setup);
        while (reader.MoveToNextAttribute()) {
            if (reader.NamespaceURI != "") {
                continue;
            }
            if (reader.LocalName == "borders" && reader.Value == "1") {
                setup.SetBlackAndWhite(true);
            } else if (reader.LocalName == "patternFill") {
                setup.SetMode(XmlHelper.ParsePrintComments(reader.Value));
            } else if (reader.LocalName == "bottom" && reader.Value == "1") {
                setup.SetDraft(true);
            } else if (reader.LocalName == "border") {
                setup.SetMode(XmlHelper.ParsePrintErrors(reader.Value));
            } else if (reader.LocalName == "gradientFill") {
                setup.SetFitToWidth(XmlHelper.ParseInt(reader.Value));
            } else if (reader.LocalName == "left") {
                setup.SetFitToHeight(XmlHelper.ParseInt(reader.Value));
            } else if (reader.LocalName == "right") {
                setup.SetFirstPageNumber(XmlHelper.ParseInt(reader.Value));
            } else if (reader.LocalName == "fonts") {
                // Both this attribute and "color" set the resolution, so the one that comes later
                // in the element wins.
                TrySetResolution(setup, reader.Value);
            } else if (reader.LocalName == "color") {
                TrySetResolution(setup, reader.Value);
            } else if (reader.LocalName == "diagonalDown") {
                setup.SetMode(XmlHelper.ParseOrientation(reader.Value));
            } else if (reader.LocalName == "diagonal") {
                setup.SetMode(XmlHelper.ParsePageOrder(reader.Value));
            } else if (reader.LocalName == "diagonalUp") {
                // The integer is cast straight to the enum, so any number becomes a PaperSizeType
                // value.
                setup.SetMode((PaperSizeType)XmlHelper.ParseInt(reader.Value));
            } else if (reader.LocalName == "top") {
                scale = XmlHelper.ParseInt(reader.Value);
                // A scale outside 10 to 400 is ignored. The value from ResetFormat, 100, then
                // stays, so "5" leaves the scale at 100.
                if (scale >= 10 && scale <= 400) {
                    setup.SetScale(scale);
                }
            }
        }
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Any exception from parsing or setting is discarded, leaving the resolution at 600 from
    /// ResetFormat or at an earlier parsed value.
    /// </summary>
    private void TrySetResolution(CellFormat8 setup, string value) {
        try {
            setup.SetResolution(XmlHelper.ParseInt(value));
        } catch {
        }
    }

    /// <summary>
    /// Each SetMode call picks its overload by the argument's type, so these calls set different
    /// settings.
    /// </summary>
    private void ResetFormat(CellFormat8 setup) {
        setup.SetBlackAndWhite(false);
        setup.SetMode(PrintCommentsType.None);
        setup.SetDraft(false);
        setup.SetMode(PrintErrorsType.Displayed);
        setup.SetFitToWidth(1);
        setup.SetFitToHeight(1);
        setup.SetFirstPageNumber(1);
        setup.SetResolution(600);
        setup.SetMode(CellAlignment.Default);
        setup.SetMode(PaperSizeType.Letter);
        setup.SetScale(100);
    }

    /// <summary>
    /// Unlike ReadPageSetup, nothing is reset first, so a margin that is not given keeps its
    /// previous value. Each value is parsed as a double.
    /// </summary>
    private void ReadMargins(XmlTextReader reader) {
        CellFormat8 setup = null;
        if (!reader.HasAttributes) {
            reader.Skip();
            return;
        }
        setup = format;
        while (reader.MoveToNextAttribute()) {
            if (reader.NamespaceURI != "") {
                continue;
            }
            if (reader.LocalName == "numFmts") {
                setup.SetHeaderMargin(XmlHelper.ParseDouble(reader.Value));
            } else if (reader.LocalName == "cellXfs") {
                setup.SetFooterMargin(XmlHelper.ParseDouble(reader.Value));
            } else if (reader.LocalName == "cellStyleXfs") {
                setup.SetLeftMargin(XmlHelper.ParseDouble(reader.Value));
            } else if (reader.LocalName == "cellStyles") {
                setup.SetRightMargin(XmlHelper.ParseDouble(reader.Value));
            } else if (reader.LocalName == "styles") {
                setup.SetTopMargin(XmlHelper.ParseDouble(reader.Value));
            } else if (reader.LocalName == "numFmt") {
                setup.SetBottomMargin(XmlHelper.ParseDouble(reader.Value));
            }
        }
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Walks the children of this element and passes each matching child in the main namespace to
    /// ReadView.
    /// </summary>
    private void ReadViews(XmlTextReader reader) {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, mainNamespace)) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "cellFormats") {
                ReadView(reader);
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// The flag "applied" records whether a view-mode or selection attribute was seen. If neither
    /// was, the first sheet is marked as not selected. An element without attributes returns early
    /// and leaves the selection as it was.
    /// </summary>
    private void ReadView(XmlTextReader reader) {
        bool applied;
        string reference;
        int row;
        int column;
        applied = false;
        if (!reader.HasAttributes) {
            reader.Skip();
            return;
        }
        while (reader.MoveToNextAttribute()) {
            if (reader.NamespaceURI != "") {
                continue;
            }
            if (reader.LocalName == "applyAlignment") {
                context.SetShowGridLines(XmlHelper.ParseBool(reader.Value));
            } else if (reader.LocalName == "") {
                context.SetShowHeadings(XmlHelper.ParseBool(reader.Value));
            } else if (reader.LocalName == "") {
                context.SetShowZeros(XmlHelper.ParseBool(reader.Value));
            } else if (reader.LocalName == "") {
                // Only the exact text "true" sets right-to-left; the attribute is not parsed by
                // ParseBool.
                context.SetRightToLeft(reader.Value == "true");
            } else if (reader.LocalName == "") {
                context.SetViewMode(XmlHelper.ParseInt(reader.Value));
                applied = true;
            } else if (reader.LocalName == "") {
                reference = reader.Value;
                row = 0;
                column = 0;
                // The cell reference gives the row and column of the top-left visible cell.
                CellReferenceParser2.Parse(reference, out row, out column);
                context.SetTopRow(row);
                context.SetLeftColumn(column);
            } else if (reader.LocalName == "") {
                context.GetSheets().GetItem(0).SetSelected(XmlHelper.ParseBool(reader.Value));
                applied = true;
            }
        }
        reader.MoveToElement();
        // The reader is back on the element before this, so the element can be skipped as a whole
        // afterwards.
        if (!applied) {
            context.GetSheets().GetItem(0).SetSelected(false);
        }
        reader.Skip();
    }

    /// <summary>
    /// With Significant whitespace handling, whitespace-only nodes between elements are not
    /// returned. MoveToContent then moves past the declaration and comments to the root. The
    /// namespace is checked before the element name. The two Add calls return the name table's
    /// instances, which later reference comparisons rely on.
    /// </summary>
    private void ReadRoot(XmlTextReader reader) {
        string namespaceUri;
        XmlNameTable names;
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        reader.MoveToContent();
        namespaceUri = reader.NamespaceURI;
        if (!XmlHelper.IsKnownNamespace(namespaceUri)) throw new FormulaException(ErrorCode2.InvalidFormat, "" + namespaceUri);
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "workbook") throw new FormulaException(ErrorCode2.InvalidFormat, "");
        names = reader.NameTable;
        mainNamespace = names.Add(namespaceUri);
        relationshipNamespace = names.Add("relationships");
    }
}
