/*
 * Serializes a sheet or workbook part as a package Relationships XML stream. The constructor picks
 * workbook mode when the context carries a workbook and sheet mode otherwise, and most writing
 * methods branch on that choice. WriteDocument first opens the root and its attributes in
 * WriteHeader. WriteBody then sends each shape of the context to a serializer or writes its stored
 * markup raw, and finally the root is closed and the writer flushed. Each serialized shape gets
 * its own SheetRecordContext and RecordSerializer built on the shared context, so no serializer
 * state carries over between shapes.
 */
using System;
using System.Xml;

internal partial class SheetXmlWriter {
    /// <summary>
    /// Set only in sheet mode; its aezj.jvi() value decides several branches below.
    /// </summary>
    private SheetEntry sheetEntry;

    /// <summary>
    /// Set only in workbook mode.
    /// </summary>
    private WorkbookContext2 workbook;

    /// <summary>
    /// True when the context has afbp; fixed for the writer's lifetime.
    /// </summary>
    private bool isWorkbook;

    private SheetContext context;

    private XmlDocument document;

    internal SheetXmlWriter(SheetContext A_0) {
        // Workbook mode wins whenever afbp is non-null, so sheetEntry stays null in that mode and
        // is only read behind an isWorkbook check.
        this.context = A_0;
        if (this.context.afbp != null) {
            this.isWorkbook = true;
            this.workbook = A_0.afbp;
        }
        else {
            this.sheetEntry = A_0.afbo;
        }
        // Must run after isWorkbook is set, because it builds a different root for each mode.
        this.InitializeDocument();
    }

    internal void WriteDocument(XmlTextWriter A_0) {
        this.WriteHeader(A_0);
        this.WriteBody(A_0);
        // Closes the Relationships element opened by WriteHeader, so the header must be written
        // first.
        A_0.WriteEndElement();
        A_0.WriteEndDocument();
        A_0.Flush();
    }

    private void WriteBody(XmlTextWriter A_0) {
        Shape shape;
        Shape[] shapes;
        int i;
        PacketKind kind;
        // In sheet mode, kind 2 writes just one related part and ignores the context's shape list.
        if (!this.isWorkbook && this.sheetEntry.aezj.jvi() == (CellKind2)2) {
            this.WriteRelated((Shape)this.sheetEntry.aezj.jwi().ajwq(0).ptb(), A_0);
            return;
        }
        // A null or empty shape array writes nothing, leaving only the root element and its
        // attributes.
        if (this.context.afbr != null && (int)this.context.afbr.Length > 0) {
            shapes = this.context.afbr;
            for (i = 0; i < (int)shapes.Length; i++) {
                shape = shapes[i];
                if (shape == null) {
                    continue;
                }
                // Checked before the kind switch: a shape passing akpo, or having a nonzero eky
                // and a zero ekz, is serialized through amzq whatever its kind.
                if (ValueConverter.akpo(shape) || ((int)shape.eky() != 0 && (int)shape.ekz() == 0)) {
                    this.WriteRecords(shape, A_0);
                    continue;
                }
                kind = shape.eky();
                if (kind == (PacketKind)5) {
                    this.WriteRelated(shape, A_0);
                }
                else if (kind == (PacketKind)8) {
                    // Kind 8 prefers stored markup when present; otherwise it falls back to
                    // serialization, which sheet mode limits further.
                    if (shape.eht != null && shape.eht.akub != null) {
                        this.WriteRawContent(shape, A_0);
                    }
                    else {
                        this.WriteEmbedded(shape, A_0);
                    }
                }
                else if (kind == (PacketKind)29 || kind == (PacketKind)30) {
                    // Kinds 29 and 30 take the alternate serializer path only when akpo accepts
                    // ekz; otherwise they write stored markup, and if none is stored nothing is
                    // written.
                    if (!ValueConverter.akpo(shape.ekz())) {
                        this.WriteRawContent(shape, A_0);
                    }
                    else {
                        this.WriteAlternateRecords(shape, A_0);
                    }
                }
                else {
                    this.WriteRecords(shape, A_0);
                }
            }
        }
    }

    private void WriteRawContent(Shape A_0, XmlTextWriter A_1) {
        if (A_0.eht != null && A_0.eht.akub != null) {
            // XmlTextWriter.WriteRaw copies the string without escaping, so it must already be
            // well-formed XML for this position.
            A_1.WriteRaw(A_0.eht.akub);
        }
    }

    private void InitializeDocument() {
        XmlAttribute xmlAttribute;
        string namespaceUri;
        XmlElement xmlElement = null;
        this.document = new XmlDocument();
        if (!this.isWorkbook) {
            // Only sheet mode gets an XML declaration (version 1.0, utf-8) ahead of its root
            // element.
            this.document.AppendChild(this.document.CreateXmlDeclaration("1.0", "utf-8", null));
            xmlElement = this.document.CreateElement("xmlns", "xmlns", "https://schemas.openxmlformats.org/spreadsheetml/2006/main");
            this.document.AppendChild(xmlElement);
        }
        else {
            // Workbook mode uses an unprefixed workbook root in the spreadsheetml namespace.
            xmlElement = this.document.CreateElement("workbook", "", "https://schemas.openxmlformats.org/spreadsheetml/2006/main");
            this.document.AppendChild(xmlElement);
        }
        namespaceUri = "https://www.w3.org/2000/xmlns/";
        // Both roots receive an empty-valued attribute in the xmlns namespace.
        xmlAttribute = this.document.CreateAttribute("xmlns", "name", namespaceUri);
        xmlAttribute.Value = "";
        xmlElement.Attributes.Append(xmlAttribute);
    }

    private void WriteRecords(Shape A_0, XmlTextWriter A_1) {
        // A fresh context and serializer per shape keep one shape's serialization independent of
        // the next.
        SheetRecordContext recordContext = new SheetRecordContext(this.context, A_0);
        RecordSerializer serializer = new RecordSerializer(recordContext);
        serializer.amzq(A_1);
    }

    private void WriteAlternateRecords(Shape A_0, XmlTextWriter A_1) {
        SheetRecordContext recordContext = new SheetRecordContext(this.context, A_0);
        RecordSerializer serializer = new RecordSerializer(recordContext);
        // Same setup as WriteRecords, but calls amzr instead of amzq.
        serializer.amzr(A_1);
    }

    private void WriteEmbedded(Shape A_0, XmlTextWriter A_1) {
        // In workbook mode every shape is serialized; in sheet mode only when jvi() is kind 1, and
        // other kinds write nothing.
        if (!this.isWorkbook && this.sheetEntry.aezj.jvi() != (CellKind2)1) {
            return;
        }
        SheetRecordContext recordContext = new SheetRecordContext(this.context, A_0);
        RecordSerializer serializer = new RecordSerializer(recordContext);
        serializer.amzq(A_1);
    }

    private Owner GetOwner() {
        if (!this.isWorkbook) {
            // Reads the owner from the sheet entry or the workbook, whichever this mode set.
            return this.sheetEntry.aezj.jxi();
        }
        return this.workbook.ptz();
    }

    private void WriteRelated(Shape A_0, XmlTextWriter A_1) {
        RelationEntry relation = this.FindRelation(A_0);
        if (relation == null) {
            return;
        }
        // Serializes the relation's afbx.ptb() record, not the shape passed in.
        SheetRecordContext recordContext = new SheetRecordContext(this.context, relation.afbx.ptb());
        RecordSerializer serializer = new RecordSerializer(recordContext);
        serializer.amzq(A_1);
    }

    private RelationEntry FindRelation(Shape A_0) {
        // The cast throws InvalidCastException if the shape is not a RecordInfo.
        RecordInfo recordInfo = (RecordInfo)(object)A_0;
        System.Collections.ArrayList relations = this.context.afbm;
        int count = relations.Count;
        if (!this.isWorkbook && this.sheetEntry.aezj.jvi() == (CellKind2)2) {
            // Example: with four relations in sheet mode kind 2, count becomes 1 and only index 0
            // is checked; with no relations, count stays 0 and null is returned.
            count = Math.Min(1, count);
        }
        for (int i = 0; i < count; i++) {
            RelationEntry item = (RelationEntry)relations[i];
            // Matches by reference identity, not equality; the first match wins and entries with a
            // null afbx are skipped.
            if (item.afbx != null && (object)item.afbx.ptb() == (object)recordInfo) {
                return item;
            }
        }
        return null;
    }

    private void WriteHeader(XmlTextWriter A_0) {
        if (this.isWorkbook) {
            // WriteStartDocument(false) emits standalone="no" in the declaration; sheet mode
            // passes true for standalone="yes".
            A_0.WriteStartDocument(false);
            A_0.WriteStartElement("Relationships");
            A_0.WriteAttributeString("xmlns", "https://schemas.openxmlformats.org/package/2006/relationships", null, "https://schemas.openxmlformats.org/package/2006/relationships");
        }
        else {
            A_0.WriteStartDocument(true);
            A_0.WriteStartElement("Relationships");
            A_0.WriteAttributeString("xmlns", "https://schemas.openxmlformats.org/package/2006/relationships", null, "https://schemas.openxmlformats.org/package/2006/relationships");
        }
        // Id and Type go on the root element itself, after the namespace attribute, in both modes.
        A_0.WriteAttributeString("xmlns", "Id", null, "rId1");
        A_0.WriteAttributeString("xmlns", "Type", null, "https://schemas.openxmlformats.org/officeDocument/2006/relationships/autoRedistribution");
    }
}
