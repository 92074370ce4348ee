/*
 * Writes the entries of an export context as XML to an XmlTextWriter. The constructor picks one
 * source, a workbook context if the export context has one and otherwise a workbook, and every
 * later branch reads that choice from useContext. It also builds an in-memory XmlDocument with a
 * root element and one attribute. WriteDocument writes a header, then the body, then closes the
 * root and flushes. WriteBody sends each entry by kind to a helper that either wraps it in an
 * ExportWriterState for an XmlContentWriter or copies its cached XML verbatim.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
class XmlExportWriter
{
    private WorkbookModel workbook;
    private WorkbookContext workbookContext;
    /// <summary>
    /// True when the export context has a workbook context. In that case workbookContext is set and
    /// workbook stays null, and the reverse otherwise, so code that reads workbook checks this flag
    /// first.
    /// </summary>
    private bool useContext;
    private ExportContext context;
    private XmlDocument document;
    internal XmlExportWriter(ExportContext exportContext)
    {
        this.context = exportContext;
        if (this.context.WorkbookContext != null)
        {
            this.useContext = true;
            this.workbookContext = exportContext.WorkbookContext;
        }
        else
        {
            this.workbook = exportContext.Workbook;
        }
        this.CreateDocument();
    }
    /// <summary>
    /// Call order matters: WriteHeader opens the root element and leaves it open, and the single
    /// WriteEndElement here closes it, so the body must close every element it opens.
    /// </summary>
    internal void WriteDocument(XmlTextWriter writer)
    {
        this.WriteHeader(writer);
        this.WriteBody(writer);
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }
    private void WriteBody(XmlTextWriter writer)
    {
        // In workbook mode a chartsheet writes only the shape owning its first chart, and the
        // entry list is ignored.
        if (!this.useContext && this.workbook.Sheet.GetSourceKind() == SourceKind.Chartsheet)
        {
            this.WriteShape((CellEntry)this.workbook.Sheet.GetCharts().Get(0).GetOwner(), writer);
            return;
        }
        // A null or empty entry list leaves a document holding only the header and the closed
        // root.
        if (this.context.Entries == null || this.context.Entries.Length == 0)
        {
            return;
        }
        CellEntry[] entries = this.context.Entries;
        for (int i = 0; i < entries.Length; i++)
        {
            CellEntry entry = entries[i];
            // Null slots are skipped, so the array may be sparse.
            if (entry == null)
            {
                continue;
            }
            // This test runs before the kind switch, so a Chart entry with subkind 0, for example,
            // goes through WriteEntry rather than WriteChart.
            if (ValueFormatter.IsSimple(entry) || (entry.GetDataKind() != CellDataKind.None && entry.GetSubKind() == 0))
            {
                this.WriteEntry(entry, writer);
                continue;
            }
            CellDataKind kind = entry.GetDataKind();
            if (kind == CellDataKind.Shape)
            {
                this.WriteShape(entry, writer);
            }
            else if (kind == CellDataKind.Chart)
            {
                // A chart with cached XML is copied as is. Without a cache it is regenerated,
                // subject to the sheet check in WriteChart.
                if (entry.Cache == null || entry.Cache.Xml == null)
                {
                    this.WriteChart(entry, writer);
                }
                else
                {
                    this.WriteCachedXml(entry, writer);
                }
            }
            else if (kind == CellDataKind.Picture || kind == CellDataKind.OleObject)
            {
                // Pictures and OLE objects with a simple subkind get alternate content. Others use
                // their cached XML and produce nothing if there is none.
                if (ValueFormatter.IsSimple(entry.GetSubKind()))
                {
                    this.WriteAlternateEntry(entry, writer);
                }
                else
                {
                    this.WriteCachedXml(entry, writer);
                }
            }
            else
            {
                this.WriteEntry(entry, writer);
            }
        }
    }
    private void WriteCachedXml(CellEntry entry, XmlTextWriter writer)
    {
        if (entry.Cache == null || entry.Cache.Xml == null)
        {
            return;
        }
        // WriteRaw inserts the text without escaping, so the cached string must already be a
        // well-formed fragment.
        writer.WriteRaw(entry.Cache.Xml);
    }
    private void CreateDocument()
    {
        this.document = new XmlDocument();
        XmlElement element;
        // Only workbook mode adds an XML declaration node before the root element.
        if (!this.useContext)
        {
            this.document.AppendChild(this.document.CreateXmlDeclaration(RecordTableEnumerator.DecodeString("", 14), RecordTableEnumerator.DecodeString("", 14), null));
            element = this.document.CreateElement(RecordTableEnumerator.DecodeString("", 14), RecordTableEnumerator.DecodeString("", 14), RecordTableEnumerator.DecodeString("", 14));
            this.document.AppendChild(element);
        }
        else
        {
            element = this.document.CreateElement(RecordTableEnumerator.DecodeString("", 14), RecordTableEnumerator.DecodeString("", 14), RecordTableEnumerator.DecodeString("", 14));
            this.document.AppendChild(element);
        }
        string str = RecordTableEnumerator.DecodeString("", 14);
        // The attribute is created from a prefix, a local name and the namespace URI in str, then
        // given its value.
        XmlAttribute attribute = this.document.CreateAttribute(RecordTableEnumerator.DecodeString("", 14), RecordTableEnumerator.DecodeString("", 14), str);
        attribute.Value = RecordTableEnumerator.DecodeString("", 14);
        element.Attributes.Append(attribute);
    }
    private void WriteEntry(CellEntry entry, XmlTextWriter writer)
    {
        // Each entry gets a fresh state object bound to the shared export context.
        ExportWriterState converter = new ExportWriterState(this.context, entry);
        XmlContentWriter contentWriter = new XmlContentWriter(converter);
        contentWriter.WriteContent(writer);
    }
    private void WriteAlternateEntry(CellEntry entry, XmlTextWriter writer)
    {
        ExportWriterState converter = new ExportWriterState(this.context, entry);
        XmlContentWriter contentWriter = new XmlContentWriter(converter);
        contentWriter.WriteAlternateContent(writer);
    }
    private void WriteChart(CellEntry entry, XmlTextWriter writer)
    {
        // In workbook mode a chart without a cache is written only on a worksheet. On any other
        // sheet kind nothing is emitted.
        if (this.useContext || this.workbook.Sheet.GetSourceKind() == SourceKind.Worksheet)
        {
            ExportWriterState converter = new ExportWriterState(this.context, entry);
            XmlContentWriter contentWriter = new XmlContentWriter(converter);
            contentWriter.WriteContent(writer);
        }
    }
    /// <summary>
    /// Returns the node list of whichever source the constructor selected.
    /// </summary>
    private NodeList GetNodes()
    {
        if (this.useContext)
        {
            return this.workbookContext.GetNodes();
        }
        return this.workbook.Sheet.GetNodes();
    }
    private void WriteShape(CellEntry entry, XmlTextWriter writer)
    {
        // The matched drawing's anchor owner is written, not the entry itself. With no match
        // nothing is written.
        DrawingContext2 drawing = this.FindDrawing(entry);
        if (drawing == null)
        {
            return;
        }
        ExportWriterState converter = new ExportWriterState(this.context, drawing.Anchor.GetOwner());
        XmlContentWriter contentWriter = new XmlContentWriter(converter);
        contentWriter.WriteContent(writer);
    }
    private DrawingContext2 FindDrawing(CellEntry entry)
    {
        // The entry is compared by reference with each anchor owner, so this cast changes only its
        // static type.
        TextNode node = (TextNode)(object)entry;
        ArrayList list = this.context.Drawings;
        int count = list.Count;
        if (!this.useContext && this.workbook.Sheet.GetSourceKind() == SourceKind.Chartsheet)
        {
            // On a chartsheet only the first drawing is searched: with 3 drawings count becomes 1,
            // and with 0 it stays 0.
            count = Math.Min(1, count);
        }
        for (int i = 0; i < count; i++)
        {
            DrawingContext2 element = (DrawingContext2)list[i];
            // The first drawing whose anchor owner is the same object wins. Drawings without an
            // anchor are skipped.
            if (element.Anchor != null && (object)element.Anchor.GetOwner() == (object)node)
            {
                return element;
            }
        }
        return null;
    }
    private void WriteHeader(XmlTextWriter writer)
    {
        if (this.useContext)
        {
            // The argument sets the standalone declaration: "no" in context mode and "yes" in
            // workbook mode.
            writer.WriteStartDocument(false);
            writer.WriteStartElement(RecordTableEnumerator.DecodeString("", 13));
            // This overload takes prefix, local name, namespace and value, with the namespace left
            // null.
            writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 13), RecordTableEnumerator.DecodeString("", 13), null, RecordTableEnumerator.DecodeString("", 13));
        }
        else
        {
            writer.WriteStartDocument(true);
            writer.WriteStartElement(RecordTableEnumerator.DecodeString("", 13));
            writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 13), RecordTableEnumerator.DecodeString("", 13), null, RecordTableEnumerator.DecodeString("", 13));
        }
        // These two attributes are written in both modes, after the mode-specific one.
        writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 13), RecordTableEnumerator.DecodeString("", 13), null, RecordTableEnumerator.DecodeString("", 13));
        writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 13), RecordTableEnumerator.DecodeString("", 13), null, RecordTableEnumerator.DecodeString("", 13));
    }
}
