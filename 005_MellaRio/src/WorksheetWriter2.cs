/// <summary>
/// Writes parts of a workbook model as XML through one shared XmlTextWriter. WriteXml stores the
/// writer, writes a numFmts element, then opens a "c" element holding row formats, fills, sheet
/// records, cell styles, font infos and tables, in that fixed order, and closes it. Each section
/// method walks one workbook collection and hands each item to a per-item writer that opens an
/// element, adds attributes and closes it. WriteCellFormat, WriteFontFormat, WriteKindFormat and
/// WriteSnapshot add the nested or following elements. Every write goes through the writer field,
/// which must be set by the two-argument constructor or by WriteXml before any write method runs.
/// </summary>
internal class WorksheetWriter2 {
    /// <summary>
    /// Shared by every write method. It stays null after the one-argument constructor until
    /// WriteXml assigns it.
    /// </summary>
    private System.Xml.XmlTextWriter writer;
    /// <summary>
    /// Source of every collection that the section methods enumerate.
    /// </summary>
    private WorkbookData workbook;

    /// <summary>
    /// Stores only the workbook, so WriteXml must run before internal writers such as WriteCells or
    /// WriteCell are called.
    /// </summary>
    public WorksheetWriter2(WorkbookData workbook) {
        this.workbook = workbook;
    }

    /// <summary>
    /// Sets both fields, so WriteCells and WriteCell can be called directly without going through
    /// WriteXml.
    /// </summary>
    internal WorksheetWriter2(WorkbookData workbook, System.Xml.XmlTextWriter writer) {
        this.workbook = workbook;
        this.writer = writer;
    }

    /// <summary>
    /// Replaces any writer given earlier. Each per-item writer balances its own start and end
    /// calls, so the end call at the bottom closes the "c" element opened here.
    /// </summary>
    internal void WriteXml(System.Xml.XmlTextWriter xmlWriter) {
        this.writer = xmlWriter;
        // Runs before "c" is opened, so numFmts is written ahead of "c" at the same level rather
        // than inside it.
        this.WriteColumnInfos();
        xmlWriter.WriteStartElement("c");
        this.WriteRowFormats();
        this.WriteFills();
        this.WriteWorksheets();
        this.WriteCells();
        this.WriteFontInfos();
        this.WriteTables();
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Wraps all items in one numFmts element, which is written even when the collection is empty.
    /// The cast throws InvalidCastException if an item is not a ColumnInfo2.
    /// </summary>
    private void WriteColumnInfos() {
        ColumnInfo2 info;
        System.Collections.IEnumerator enumerator;
        System.IDisposable disposable;

        this.writer.WriteStartElement("numFmts");
        enumerator = this.workbook.abco.GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                info = (ColumnInfo2)enumerator.Current;
                this.WriteColumnInfo(info);
            }
        }
        finally {
            // Disposes the enumerator if it supports IDisposable, as foreach would, and does so
            // even when a write throws partway through.
            disposable = enumerator as System.IDisposable;
            if ((disposable != null)) {
                disposable.Dispose();
            }
        }
        this.writer.WriteEndElement();
    }
    
    /// <summary>
    /// Has no wrapper element: each RowFormat adds its own font element directly inside "c", and an
    /// empty collection writes nothing.
    /// </summary>
    private void WriteRowFormats() {
        RowFormat format;
        System.Collections.IEnumerator enumerator;
        System.IDisposable disposable;

        enumerator = this.workbook.abcp.GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                format = (RowFormat)enumerator.Current;
                this.WriteRowFormat(format);
            }
        }
        finally {
            disposable = enumerator as System.IDisposable;
            if ((disposable != null)) {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Same pattern as WriteRowFormats: one fill element per item and nothing for an empty
    /// collection.
    /// </summary>
    private void WriteFills() {
        CellFormat6 fill;
        System.Collections.IEnumerator enumerator;
        System.IDisposable disposable;

        enumerator = this.workbook.abcq.GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                fill = (CellFormat6)enumerator.Current;
                this.WriteFill(fill);
            }
        }
        finally {
            disposable = enumerator as System.IDisposable;
            if ((disposable != null)) {
                disposable.Dispose();
            }
        }
    }

    private void WriteWorksheets() {
        WorksheetRecord sheet;
        System.Collections.IEnumerator enumerator;
        System.IDisposable disposable;
		
        // The aemy() call is evaluated once, and its result is the collection walked here.
        enumerator = this.workbook.abcn.aemy().GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                sheet = (WorksheetRecord)enumerator.Current;
                this.WriteWorksheet(sheet);
            }
        }
        finally {
            disposable = enumerator as System.IDisposable;
            if ((disposable != null)) {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Internal and usable on its own once the writer is set. Only cells whose aubt.anvl() returns
    /// null are written; all others are skipped.
    /// </summary>
    internal void WriteCells() {
        CellInfo2 cell = default(CellInfo2);
        System.Collections.IEnumerator enumerator = this.workbook.abcs.GetEnumerator();
        System.IDisposable disposable;
        try {
            while (enumerator.MoveNext()) {
                cell = ((CellInfo2)(enumerator.Current));
                if ((cell.aubt.anvl() == null)) {
                    this.WriteCell(cell);
                }
            }
        }
        finally {
            disposable = (enumerator as System.IDisposable);
            if ((disposable != null)) {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Uses an index loop over the ArrayList from abcn.aemy().stb(). The number passed to
    /// WriteFontInfo comes from each item's own wuy(), not from the loop index.
    /// </summary>
    private void WriteFontInfos() {
        System.Collections.ArrayList list = this.workbook.abcn.aemy().stb();
        int index = 0;
        for (; (index < list.Count); index = (index + 1)) {
            FontInfo2 info = ((FontInfo2)(list[index]));
            this.WriteFontInfo(info.wuy(), info);
        }
    }

    /// <summary>
    /// A null or empty abct writes nothing. Checking for null first keeps Count from being read on
    /// a null collection.
    /// </summary>
    private void WriteTables() {
        System.Collections.IEnumerator enumerator = default(System.Collections.IEnumerator);
        if ((this.workbook.abct == null)) {
        }
        else {
            if ((this.workbook.abct.Count > 0)) {
                enumerator = this.workbook.abct.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        TableInfo2 table = ((TableInfo2)(enumerator.Current));
                        this.WriteTable(table);
                    }
                }
                finally {
                    System.IDisposable disposable = (enumerator as System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes one numFmt element. Both attributes are filled from info.xyg(), which is called once
    /// for each.
    /// </summary>
    private void WriteColumnInfo(ColumnInfo2 info) {
        this.writer.WriteStartElement("numFmt");
        this.writer.WriteAttributeString("", "numFmtId", null, info.xyg());
        this.writer.WriteAttributeString("", "formatCode", null, info.xyg());
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a font element with an sz child. The sz val comes from EscapeDecoder.aoof, and the
    /// concatenation turns the NumberParser.abbk result for cs into a string.
    /// </summary>
    private void WriteRowFormat(RowFormat format) {
        this.writer.WriteStartElement("font");
        this.writer.WriteAttributeString("", "name", null, format.aebk());
        this.writer.WriteAttributeString("", "charset", null, "");
        this.writer.WriteStartElement("sz");
        this.writer.WriteAttributeString("", "val", null, EscapeDecoder.aoof(format.aebl()));
        this.writer.WriteAttributeString("", "cs", null, NumberParser.abbk(format.aebj()) + "");
        this.writer.WriteEndElement();
        // The two end calls close sz first and then font. The order keeps the nesting balanced.
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a fill element with an fgColor child. The rgb, tint and theme values are formatted by
    /// NumberParser.abbk, EscapeDecoder.aoof and NumberParser.abbe respectively.
    /// </summary>
    private void WriteFill(CellFormat6 fill) {
        this.writer.WriteStartElement("fill");
        this.writer.WriteAttributeString("", "patternType", null, fill.aqzg());
        this.writer.WriteAttributeString("", "recShifted", null, "");
        this.writer.WriteStartElement("fgColor");
        this.writer.WriteAttributeString("", "rgb", null, NumberParser.abbk(fill.aqzi()) + "");
        this.writer.WriteAttributeString("", "tint", null, EscapeDecoder.aoof(fill.aqzj()));
        this.writer.WriteAttributeString("", "theme", null, NumberParser.abbe(fill.aqzh()));
        this.writer.WriteEndElement();
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a dxf element that carries the sheet's count and name as attributes, followed by a
    /// child element named specCount.
    /// </summary>
    private void WriteWorksheet(WorksheetRecord sheet) {
        int count;

        this.writer.WriteStartElement("dxf");
        // The count is one more than the sheet's item count, so an item count of 4 is written as
        // "5".
        count = (sheet.GetItemCountValue() + 1);
        this.writer.WriteAttributeString("", "count", null, ("" + count));
        this.writer.WriteAttributeString("", "recount", null, "");
        this.writer.WriteAttributeString("", "specCount", null, ("" + sheet.GetSheetName()));
        this.writer.WriteStartElement("specCount");
        string locked;
        if (sheet.IsAutoLocked()) {
            locked = "";
        }
        else {
            locked = "";
        }
        this.writer.WriteAttributeString("", "locked", null, locked);
        this.writer.WriteAttributeString("", "recNotLogged", null, "");
        this.writer.WriteEndElement();
        this.writer.WriteEndElement();
    }
    
    /// <summary>
    /// Writes a cellStyle element. The shift and height attributes are added only when
    /// NumberParser.abbd returns false for their values. Child elements follow all of the
    /// attributes, because attributes cannot be added once a child has started.
    /// </summary>
    internal void WriteCell(CellInfo2 cell) {
        this.writer.WriteStartElement("cellStyle");
        this.writer.WriteAttributeString("", "count", null, cell.auby());
        this.writer.WriteAttributeString("", "recordTableXfCount", null, "");
        if (!NumberParser.abbd(cell.auca())) {
            this.writer.WriteAttributeString("", "shift", null, cell.auca());
        }
        if (!NumberParser.abbd(cell.aubo)) {
            this.writer.WriteAttributeString("", "height", null, cell.aubo);
        }
        // Any one of the four flags is enough to produce the parent element. Within
        // WriteCellFormat, the same flags decide which attributes it gets.
        if (cell.aubx || cell.aubw || cell.aubv || cell.aubu) {
            this.WriteCellFormat(cell, cell.aubt);
        }
        if ((cell.aubp != null)) {
            // Passing true makes WriteFontFormat always write contdraw and contxt for this font.
            this.WriteFontFormat(cell.aubp, true);
        }
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a dxf element whose type joins "table" and the index, so index 3 gives "table3". It
    /// then adds a font child built from the info, with forceColor off.
    /// </summary>
    private void WriteFontInfo(int index, FontInfo2 info) {
        this.writer.WriteStartElement("dxf");
        this.writer.WriteAttributeString("", "type", null, "table" + index);
        this.writer.WriteAttributeString("", "recInt", null, "");
        this.WriteFontFormat(new FontFormat(info), false);
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Writes nothing for a null table or for a null or empty aebb. Otherwise it writes one dxf
    /// element per snapshot, each holding a font element from WriteSnapshot followed by an
    /// ablebitmap element from WriteKindFormat.
    /// </summary>
    private void WriteTable(TableInfo2 table) {
        System.Collections.IEnumerator enumerator = default(System.Collections.IEnumerator);
        if ((table == null)) {
        }
        else {
            if ((table.aebb != null) && (table.aebb.Count > 0)) {
                enumerator = table.aebb.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        CellStateSnapshot snapshot = ((CellStateSnapshot)(enumerator.Current));
                        this.writer.WriteStartElement("dxf");
                        // The count adds the table's item count, the context's fqh() and one. For
                        // example, 2 and 3 give "6".
                        int count = ((table.aeap.GetItemCountValue() + snapshot.Context.fqh()) 
                                    + 1);
                        this.writer.WriteAttributeString("", "count", null, ("" + count));
                        this.writer.WriteAttributeString("", "recCount", null, "");
                        this.WriteSnapshot(snapshot);
                        // The kind comes from the context's binding vbr(), and a new CellFormat7
                        // is built around the context's frt().
                        this.WriteKindFormat(snapshot.Context.fva().vbr(), new CellFormat7(snapshot.Context.frt()));
                        this.writer.WriteEndElement();
                    }
                }
                finally {
                    System.IDisposable disposable = (enumerator as System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns without writing for a null snapshot. Otherwise it writes one font element whose
    /// attributes come from four independently gated groups: binding, fill, geometry and shape.
    /// </summary>
    private void WriteSnapshot(CellStateSnapshot snapshot) {
        RecordBase record = default(RecordBase);
        BindingHandler binding = default(BindingHandler);
        FillInfo fill = default(FillInfo);
        ShapeGeometry2 geometry = default(ShapeGeometry2);
        ShapeFormat shape = default(ShapeFormat);
        ColorMode2 mode = default(ColorMode2);
        if ((snapshot == null)) {
            return;
        }
        record = snapshot.Context;
        this.writer.WriteStartElement("font");
        binding = record.fva();
        // recFlags is always written. recType and listTabCount follow only when vbg is true.
        this.writer.WriteAttributeString("", "recFlags", null, NumberParser.abbf(binding.vbg));
        if (binding.vbg) {
            this.writer.WriteAttributeString("", "recType", null, NumberParser.abbe(binding.vbs()));
            this.writer.WriteAttributeString("", "listTabCount", null, NumberParser.abbf(binding.vbr()));
        }
        fill = record.fqy();
        // The fill group is written only when azuy() is not null. recStyle is added only for Solid
        // mode, and recCount only when fpp is false.
        if ((fill.azuy() != null)) {
            mode = fill.azud();
            if ((mode == ColorMode2.Solid)) {
                this.writer.WriteAttributeString("", "recStyle", null, "");
            }
            int count = ((record.fru().GetItemCountValue() + record.fqh()) 
                        + 1);
            this.writer.WriteAttributeString("", "count", null, ("" + count));
            if (!record.fpp) {
                this.writer.WriteAttributeString("", "recCount", null, "");
            }
        }
        geometry = record.fqt();
        // The geometry group is written only when acgc() is true. The hidden attribute pairs the
        // frt().stq() value, as a double, with acfz(), as an int.
        if (geometry.acgc()) {
            this.writer.WriteAttributeString("", "protection", null, "");
            this.writer.WriteAttributeString("", "hidden", null, NumberParser.abbf(((double)(record.frt().stq())), ((int)(geometry.acfz()))));
            this.writer.WriteAttributeString("", "locked", null, NumberParser.abbf(geometry.acgf()));
            this.writer.WriteAttributeString("", "list", null, NumberParser.abbq(geometry.acgj()));
        }
        shape = record.fqz();
        // The shape group is written only when avmz() is false. Each size attribute pairs the same
        // stq() double with a different shape value.
        if (!shape.avmz()) {
            this.writer.WriteAttributeString("", "recHeightSize", null, NumberParser.abbf(((double)(record.frt().stq())), shape.avnf()));
            this.writer.WriteAttributeString("", "recWidthSize", null, NumberParser.abbf(((double)(record.frt().stq())), shape.avmy()));
            this.writer.WriteAttributeString("", "recFontId", null, NumberParser.abbf(((double)(record.frt().stq())), shape.avna()));
            this.writer.WriteAttributeString("", "recHidden", null, NumberParser.abbf(((double)(record.frt().stq())), shape.avnd()));
            this.writer.WriteAttributeString("", "recPlain", null, "");
            this.writer.WriteAttributeString("", "recCellFlags", null, "");
        }
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a parent element whose attributes come from up to four sections, each gated by a cell
    /// flag: aubw, aubx, aubu and aubv. When aubx is set, an ablebitmap element follows after
    /// parent is closed.
    /// </summary>
    private void WriteCellFormat(CellInfo2 cell, CellFormat7 format) {
        ValueKind3 horizontal = default(ValueKind3);
        int rotation = default(int);
        string rotationText = default(string);
        string rotationSuffix = default(string);
        string verticalText = default(string);
        ValueKind3 vertical = default(ValueKind3);
        System.Drawing.Color color = default(System.Drawing.Color);
        bool allowed = default(bool);
        this.writer.WriteStartElement("parent");
        if (cell.aubw) {
            // The six field attributes go through WriteFormulaAttribute, which leaves out any
            // field whose value is zero. When anvs() is false, only selectMe is written.
            if (format.anvs()) {
                this.WriteFormulaAttribute(format.anvo().aado(FieldId.Width), "", "widthMode");
                this.WriteFormulaAttribute(format.anvo().aado(FieldId.Height), "", "heightMode");
                this.WriteFormulaAttribute(format.anvo().aado(FieldId.WordWrap), "", "wordwrap");
                this.WriteFormulaAttribute(format.anvo().aado(FieldId.ShrinkToFit), "", "shrinkToFit");
                this.WriteFormulaAttribute(format.anvo().aado(FieldId.JustifyLastLine), "", "justifyLastLine");
                this.WriteFormulaAttribute(format.anvo().aado(FieldId.Rotation), "", "rotationAngleGroup");
            }
            else {
                this.writer.WriteAttributeString("", "selectMe", null, "");
            }
        }
        // Read before the aubx check because it is used both inside parent and for the
        // WriteKindFormat call after parent closes.
        horizontal = format.anwn();
        if (cell.aubx) {
            rotation = format.anwk();
            rotationText = null;
            rotationSuffix = "";
            // A rotation of 0 writes no rotation attributes, and 255 is handled apart from the
            // numeric cases. A negative value has 360 added, so -45 becomes "315". A positive
            // value is written as it is, so 90 stays "90".
            if (rotation != 0) {
                if (rotation == 255) {
                    rotationSuffix = "";
                    rotationText = "";
                }
                else if (rotation < 0) {
                    rotation = (360 + rotation);
                    rotationText = rotation.ToString();
                }
                else {
                    rotationText = rotation.ToString();
                }
                this.writer.WriteAttributeString("", "rotationAngle", null, rotationText);
                this.writer.WriteAttributeString("", "relation", null, "");
                this.writer.WriteAttributeString("", "rel", null, rotationSuffix);
            }
            if (format.anwu()) {
                this.writer.WriteAttributeString("", "relativeSize", null, "");
            }
            if (format.anwo()) {
                this.writer.WriteAttributeString("", "relSize", null, "");
            }
            verticalText = null;
            vertical = format.anwm();
            // A vertical value of Middle writes no rel3d attribute. Auto, Left and Fill each set
            // the text before it is written.
            if ((vertical != ValueKind3.Middle)) {
                if ((vertical == ValueKind3.Auto)) {
                    verticalText = "";
                }
                else if ((vertical == ValueKind3.Left)) {
                    verticalText = "";
                }
                else if ((vertical == ValueKind3.Fill)) {
                    verticalText = "";
                }
                this.writer.WriteAttributeString("", "rel3d", null, verticalText);
            }
            // rel2d depends on the horizontal value read earlier and is written only for Top.
            if ((horizontal == ValueKind3.Top)) {
                this.writer.WriteAttributeString("", "rel2d", null, "");
            }
        }
        if (cell.aubu) {
            color = format.anvr();
            // The formatted color is used only when anvn() is non-zero and the color is not empty.
            // Otherwise the alternative fgColor value is written.
            if ((format.anvn() == 0) || color.IsEmpty) {
                this.writer.WriteAttributeString("", "fgColor", null, "");
            }
            else {
                string colorText = NumberParser.abbf(color);
                this.writer.WriteAttributeString("", "fgColor", null, colorText);
            }
        }
        if (cell.aubv) {
            // When anvl() is null, bk2 is always allowed. Otherwise anwe() decides. The value
            // written is then chosen by anvj() and anwq().
            if ((format.anvl() == null)) {
                allowed = true;
            }
            else {
                allowed = format.anwe();
            }
            if (allowed) {
                if (format.anvj()) {
                    if (format.anwq()) {
                        this.writer.WriteAttributeString("", "bk2", null, "");
                    }
                    else {
                        this.writer.WriteAttributeString("", "bk2", null, "");
                    }
                }
                else {
                    if (format.anwq()) {
                        this.writer.WriteAttributeString("", "bk2", null, "");
                    }
                    else {
                        this.writer.WriteAttributeString("", "bk2", null, "");
                    }
                }
            }
        }
        this.writer.WriteEndElement();
        // Written after parent is closed, so ablebitmap follows parent at the same level rather
        // than nesting inside it.
        if (cell.aubx) {
            this.WriteKindFormat(horizontal, format);
        }
    }

    /// <summary>
    /// Writes nothing when azri() is zero. Otherwise the value is the formatted azri(), with the
    /// formatted azrg() appended when azrd.gxn() is false.
    /// </summary>
    internal void WriteFormulaAttribute(FieldHandle field, string prefix, string localName) {
        string value;

        if ((field.azri() == 0)) {
            return;
        }
        value = NumberParser.abbf(field.azri());
        if ((field.azrd.gxn() == false)) {
            value += NumberParser.abbf(field.azrg());
        }
        this.writer.WriteAttributeString(prefix, localName, null, value);
    }

    /// <summary>
    /// Always writes an ablebitmap element, even when it has no attributes. Kinds not listed in the
    /// switch leave style null, so the type attribute is left out for them.
    /// </summary>
    private void WriteKindFormat(ValueKind3 kind, CellFormat7 format) {
        double width = default(double);
        string style = null;
        string size = null;
        this.writer.WriteStartElement("ablebitmap");
        switch (kind) {
            case ValueKind3.Left:
            case ValueKind3.Center:
                style = "";
                break;
            case ValueKind3.Right:
            case ValueKind3.Bottom:
                style = "";
                break;
            case ValueKind3.Top:
            case ValueKind3.Justify:
                style = "";
                break;
            case ValueKind3.Distributed:
                style = "";
                break;
        }
        // Only Justify gets a height: anwh() is multiplied by 0.353, so 10 gives 3.53 before
        // NumberParser.abbk formats it.
        if ((kind == ValueKind3.Justify)) {
            width = (format.anwh() * 0.353);
            size = (NumberParser.abbk(width) + "");
        }
        if (null != style) {
            this.writer.WriteAttributeString("", "type", null, style);
        }
        if (null != size) {
            this.writer.WriteAttributeString("", "height", null, size);
        }
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one font element. selfproto, selftail, ContourConnInd, ContourConnx, ContourConny,
    /// ContourConncnx, prevx, adj and count are always written, while the angle, recOptions and
    /// recPosition attributes are optional.
    /// </summary>
    private void WriteFontFormat(FontFormat format, bool forceColor) {
        TokenKind underline;
        string value;
        underline = format.abch();
        this.writer.WriteStartElement("font");
        // Without forceColor, contdraw and contxt are written only when NumberParser.abbd returns
        // false for abcm() and abcc carries the FontColor flag.
        if (forceColor || (!NumberParser.abbd(format.abcm()) && format.abcc.wua(ColorFlag.FontColor))) {
            this.writer.WriteAttributeString("", "contdraw", null, format.abcm());
            this.writer.WriteAttributeString("", "contxt", null, format.abcm());
        }
        if (format.abcg()) {
            this.writer.WriteAttributeString("", "selfproto", null, "");
            this.writer.WriteAttributeString("", "selftail", null, "");
            this.writer.WriteAttributeString("", "ContourConnInd", null, "");
        }
        else {
            this.writer.WriteAttributeString("", "selfproto", null, "");
            this.writer.WriteAttributeString("", "selftail", null, "");
            this.writer.WriteAttributeString("", "ContourConnInd", null, "");
        }
        if (format.abcf()) {
            this.writer.WriteAttributeString("", "ContourConnx", null, "");
            this.writer.WriteAttributeString("", "ContourConny", null, "");
            this.writer.WriteAttributeString("", "ContourConncnx", null, "");
        }
        else {
            this.writer.WriteAttributeString("", "ContourConnx", null, "");
            this.writer.WriteAttributeString("", "ContourConny", null, "");
            this.writer.WriteAttributeString("", "ContourConncnx", null, "");
        }
        if (format.abcj()) {
            this.writer.WriteAttributeString("", "prevx", null, "");
        }
        else {
            this.writer.WriteAttributeString("", "prevx", null, "");
        }
        // All three angle attributes take the same abci() value, and they are left out entirely
        // when it is zero.
        if (format.abci() != 0) {
            this.writer.WriteAttributeString("", "angle1", null, NumberParser.abbj(format.abci()) + "");
            this.writer.WriteAttributeString("", "angle2", null, NumberParser.abbj(format.abci()) + "");
            this.writer.WriteAttributeString("", "angle3", null, NumberParser.abbj(format.abci()) + "");
        }
        if (format.abcd) {
            this.writer.WriteAttributeString("", "adj", null, "");
        }
        else {
            // Used only when abcd is false. The adj value is abce() formatted by
            // NumberParser.abbf.
            value = NumberParser.abbf(format.abce());
            this.writer.WriteAttributeString("", "adj", null, value);
        }
        // Double and single underline kinds, including their accounting forms, write both count
        // and high. Any other kind writes only count.
        if (underline == TokenKind.Double || underline == TokenKind.DoubleAccounting) {
            this.writer.WriteAttributeString("", "count", null, "");
            this.writer.WriteAttributeString("", "high", null, "");
        }
        else if (underline == TokenKind.Single || underline == TokenKind.SingleAccounting) {
            this.writer.WriteAttributeString("", "count", null, "");
            this.writer.WriteAttributeString("", "high", null, "");
        }
        else {
            this.writer.WriteAttributeString("", "count", null, "");
        }
        if (format.abck()) {
            this.writer.WriteAttributeString("", "recOptions", null, "");
        }
        if (format.abcl()) {
            this.writer.WriteAttributeString("", "recPosition", null, "");
        }
        this.writer.WriteEndElement();
    }
}
