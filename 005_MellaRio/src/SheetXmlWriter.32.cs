internal partial class SheetXmlWriter {
    /// <summary>
    /// Held for the writer's whole life; the workbook that every Write method reads is taken from
    /// this context's zms member when the object is built.
    /// </summary>
    private WorkbookContext context;
    private Workbook2 workbook;
    /// <summary>
    /// Set only inside WriteDocument, so the other Write methods depend on WriteDocument having
    /// created it first; they are all reached from inside that call, where the writer is open and
    /// an element is in progress.
    /// </summary>
    private System.Xml.XmlTextWriter writer;
    /// <summary>
    /// Keeps the context and reads its workbook once, so a later change to context.zms is not seen
    /// by this writer.
    /// </summary>
    internal SheetXmlWriter(WorkbookContext context) {
        this.context = context;
        this.workbook = context.zms;
    }
    /// <summary>
    /// Builds the whole XML part on the given stream: it creates the writer, adds one relationship
    /// entry to the caller's list, and writes a root element with five attributes. It then writes
    /// one nested element whose content comes from WriteWorkbookPart, closes both elements in
    /// reverse order, ends the document and flushes. The stream itself is left open for the caller.
    /// </summary>
    internal void WriteDocument(System.Collections.ArrayList relationships, OutputStream stream) {
        // The key selects which strings RecordTableEnumerator.b returns for this method; each
        // method uses its own key, so changing a key changes every element and attribute name that
        // method writes.
        int key = 10;
        // XmlWriterFactory.wnj gets a string from this method's key and the target stream, and
        // returns the writer that every later call in this class writes through.
        this.writer = XmlWriterFactory.wnj(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), stream);
        XmlRelationship relationship = new XmlRelationship(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // The entry goes into the caller's list before any XML is written, so it stays in the list
        // even if a later write throws.
        relationships.Add(relationship);
        this.writer.WriteStartDocument();
        this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // The four-argument WriteAttributeString takes prefix, local name, namespace and value;
        // the namespace argument is passed as null, so each attribute is identified only by its
        // prefix and local name.
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // This element stays open while WriteWorkbookPart writes inside it; the first
        // WriteEndElement below closes it, and the second closes the root.
        this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        this.WriteWorkbookPart();
        this.writer.WriteEndElement();
        this.writer.WriteEndElement();
        this.writer.WriteEndDocument();
        // Flush pushes buffered output into the stream; without it, the tail of the document could
        // stay in the writer's buffer.
        this.writer.Flush();
    }
    /// <summary>
    /// Adds one level of nesting: it opens an element with one attribute, lets WriteWorksheetPart
    /// fill it, and closes it, so the element depth of the output is fixed.
    /// </summary>
    internal void WriteWorkbookPart() {
        int key = 15;
        this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        this.WriteWorksheetPart();
        this.writer.WriteEndElement();
    }
    /// <summary>
    /// Same pattern one level deeper: one element with one attribute that wraps everything
    /// WriteSheetContent writes.
    /// </summary>
    internal void WriteWorksheetPart() {
        int key = 11;
        this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        this.WriteSheetContent();
        this.writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the settings element in a fixed order. It starts with one constant item and the
    /// per-sheet block from WriteSheetRows, then adds values read from the active sheet and two
    /// workbook-level values from acwp. A few conditional items close the element. Readers that
    /// depend on item position see this order.
    /// </summary>
    internal void WriteSheetContent() {
        int key = 6;
        this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // The block for every sheet is written before the active sheet's own values, so the
        // per-sheet list always comes second inside this element.
        this.WriteSheetRows();
        // The active sheet is the item of the acwy collection at the index returned by rda(); both
        // are read from the same collection, so the index must be in range for it.
        Worksheet3 activeSheet = this.workbook.acwy().rcq(this.workbook.acwy().rda());
        // The value is the sheet's jsq() string, the same accessor WriteCell uses for each sheet's
        // attribute.
        this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), activeSheet.jsq());
        // Each boolean accessor chooses between two strings from this method's key, so each of
        // these items is always written, whichever way the flag goes.
        this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), activeSheet.jvb() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), activeSheet.jta() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), activeSheet.jsx() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), activeSheet.jsv() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        System.Drawing.Color sheetColor = activeSheet.jsn();
        // Color.IsEmpty is true only for a default, unset Color, not for a color whose ARGB value
        // is zero, so an explicitly set black or transparent color still takes the first branch.
        if (!sheetColor.IsEmpty) {
            string itemName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            string itemType = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            System.Drawing.Color color = activeSheet.jsn();
            // ToArgb() & 16777215 (0xFFFFFF) drops the alpha byte and keeps only red, green and
            // blue; for opaque red, 0xFFFF0000 becomes 0xFF0000, that is 16711680, which
            // NumberParser.zlk turns into the written string.
            this.WriteElementWithValue(itemName, itemType, NumberParser.zlk(color.ToArgb() & 16777215));
        } else {
            // When no color is set, a fixed value is written under the same item, so the item is
            // present in both cases.
            this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        // This flag comes from the workbook's acwp object rather than the active sheet, so it
        // applies to the workbook as a whole.
        this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.workbook.acwp().xfk() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(this.workbook.acwp().xfj()));
        if (activeSheet.jvb()) {
            this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(activeSheet.juz()));
            this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(activeSheet.juz()));
        }
        // This item is written only when jtc() is false; when it is true, the item is left out
        // entirely.
        if (!activeSheet.jtc()) {
            this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        this.writer.WriteEndElement();
    }
    /// <summary>
    /// Opens a list element with one attribute and writes one WriteCell block per sheet, in
    /// collection order from index 0 up to Count. Count is read again on every pass. An empty
    /// collection gives an element with no children.
    /// </summary>
    internal void WriteSheetRows() {
        int key = 17;
        this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        for (int index = 0; index < this.workbook.acwy().Count; index++) {
            this.WriteCell(this.workbook.acwy().rcq(index));
        }
        this.writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one element per sheet. Its attribute carries the sheet's jsq() string; it may hold
    /// the sheet's parsed cell address, and it holds pane values chosen by whether a pane object
    /// exists and which of its sizes are zero. Three trailing items follow for every sheet.
    /// </summary>
    internal void WriteCell(Worksheet3 sheet) {
        int key = 18;
        this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, sheet.jsq());
        string address = sheet.jvl();
        // The address is parsed only when it differs from a fixed key-18 string; otherwise no
        // column or row item is written for this sheet.
        if (address != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
            int row;
            int column;
            // ParseCellReference fills row and column through out parameters; the column is
            // written before the row.
            AddressFormatter.ParseCellReference(address, out row, out column);
            this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(column));
            this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(row));
        }
        BorderInfo pane = sheet.jsf();
        // With no pane object, only jux() and juw() are written, with two fixed items between
        // them; none of the split logic below runs.
        if (pane == null) {
            this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(sheet.jux()));
            this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(sheet.juw()));
        } else {
            // The split mode is 1 by default and 2 when jsy() is true. The same flag decides, in
            // every branch below, whether pane values are written as-is (kap, kak) or converted
            // from kar and kaq.
            short splitMode = 1;
            if (sheet.jsy()) {
                splitMode = 2;
            }
            // Three cases follow: kaq() is zero; both kaq() and kar() are non-zero; or kaq() is
            // non-zero and kar() is zero. Each case writes only the values for the axes it
            // involves.
            if (pane.kaq() == 0) {
                this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(splitMode));
                this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (sheet.jsy()) {
                    this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(pane.kap()));
                } else {
                    // kar() * 4 / 60f + 0.5 is cast to int, which rounds to the nearest whole
                    // number for non-negative values. For example, 300 gives 1200 / 60 = 20, plus
                    // 0.5 is 20.5, stored as 20; 100 gives 6.667 + 0.5 = 7.167, stored as 7.
                    this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk((int)(pane.kar() * 4 / 60f + 0.5)));
                }
                this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                byte activePane = pane.kan();
                // Only kan() values 1 and 3 write an item here; any other value writes nothing for
                // this case.
                switch (activePane) {
                case 1:
                    this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    break;
                case 3:
                    this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    break;
                }
            } else if (pane.kar() != 0) {
                // With both sizes non-zero, the split mode is written twice, once under each of
                // two names.
                this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(splitMode));
                this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(splitMode));
                if (sheet.jsy()) {
                    this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(pane.kap()));
                    this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(pane.kak()));
                } else {
                    // The same rounding conversion as above is applied to each size: kar() first,
                    // then kaq().
                    this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk((int)(pane.kar() * 4 / 60f + 0.5)));
                    this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk((int)(pane.kaq() * 4 / 60f + 0.5)));
                }
                byte activePane = pane.kan();
                // All four values 0 to 3 map to their own item here; a kan() value outside that
                // range writes nothing.
                switch (activePane) {
                case 0:
                    this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    break;
                case 1:
                    this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    break;
                case 2:
                    this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    break;
                case 3:
                    this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    break;
                }
            } else {
                // This case is the mirror of the kaq() == 0 case: a fixed item comes before the
                // split mode, and the values come from kak() or kaq() instead of kap() or kar().
                this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(splitMode));
                this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (sheet.jsy()) {
                    this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(pane.kak()));
                } else {
                    this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk((int)(pane.kaq() * 4 / 60f + 0.5)));
                }
                byte activePane = pane.kan();
                // Only kan() values 2 and 3 write an item in this case.
                switch (activePane) {
                case 2:
                    this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    break;
                case 3:
                    this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    break;
                }
            }
            // After whichever case ran, jux() and juw() are written for every sheet that has a
            // pane object.
            this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(sheet.jux()));
            this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(sheet.juw()));
            if (sheet.jsy()) {
                // When jsy() is true, the written values are jux() + kar() and juw() + kaq(), so
                // jux() of 5 and kar() of 3 give 8; otherwise kap() and kak() are written
                // unchanged.
                this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(sheet.jux() + pane.kar()));
                this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(sheet.juw() + pane.kaq()));
            } else {
                this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(pane.kap()));
                this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(pane.kak()));
            }
        }
        // These trailing items are written for every sheet, whether it has a pane object or not.
        this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(sheet.juz()));
        this.WriteElementWithValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberParser.zlk(sheet.juz()));
        string itemName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        string itemType = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        string itemValue = sheet.jsv() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        this.WriteElementWithValue(itemName, itemType, itemValue);
        this.writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one element whose name comes from key 14. It carries the name and type arguments as
    /// two attributes and the value argument as its text. XmlTextWriter.WriteString escapes
    /// characters such as &lt; and &amp;, so callers pass raw text.
    /// </summary>
    internal void WriteElementWithValue(string name, string type, string value) {
        int key = 14;
        this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, name);
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, type);
        this.writer.WriteString(value);
        this.writer.WriteEndElement();
    }
}
