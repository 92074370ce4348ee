/*
 * Writes the drawing shapes of a sheet, or of an embedded collection, as XML to a caller's
 * XmlTextWriter. The constructor chooses embedded or sheet mode once and builds an XmlDocument.
 * WriteTo must be the entry point: it opens the root element, writes the shapes, then closes the
 * element and document and flushes. WriteShapes sends each entry to one writer by its kind. Most
 * of those writers build a RecordWriter4 over the shared table writer, while raw XML is copied
 * verbatim.
 */
using System;
using System.Collections;
using System.Runtime;
using System.Xml;

internal partial class ObjectWriter
{
    /// <summary>
    /// Set only in sheet mode; it supplies the workbook whose sheet kind selects chart-sheet and
    /// control handling.
    /// </summary>
    private PackageWriter2 packageWriter;
    private WorkbookContext2 workbookContext;
    /// <summary>
    /// True when the source table writer has a Collection; every writing method reads it.
    /// </summary>
    private bool isEmbedded;
    /// <summary>
    /// Source of the shape entries and chart parts; every RecordContext is built over it.
    /// </summary>
    private PictureTableWriter tableWriter;
    private System.Xml.XmlDocument document;

    private void WriteShapes(System.Xml.XmlTextWriter writer)
    {
        DrawingShape current;
        DrawingShape[] autoFilterHiddenCells;
        int ai;
        // On a non-embedded chart sheet, the whole output is the chart targeted by the first
        // drawing, and no entries are written.
        if (!isEmbedded)
        {
            if ((packageWriter.Workbook.GetSheetKind() == SheetKind2.ChartSheet))
            {
                WriteChart(((DrawingShape)(packageWriter.Workbook.GetDrawings().GetItem(0).GetTarget())), writer);
                return;
            }
        }
        // Null or empty entries produce no shape output, but WriteTo still closes the element and
        // document.
        if (((tableWriter.Entries == null) || (tableWriter.Entries.Length == 0)))
        {
            return;
        }
        autoFilterHiddenCells = tableWriter.Entries;
        for (ai = 0; (ai < autoFilterHiddenCells.Length); ai++)
        {
            current = autoFilterHiddenCells[ai];
            if ((current == null))
            {
                continue;
            }
            // Standard shapes, and shapes that have a kind but style 0, take the full record path
            // before the kind-based dispatch.
            if ((CodeTranslator.IsStandardShape(current)
                        || ((current.GetAlignment() != NodeKind.None) && (current.GetStyle() == 0))))
            {
                WriteShape(current, writer);
                continue;
            }
            NodeKind kind = current.GetAlignment();
            if ((kind == NodeKind.Chart))
            {
                WriteChart(current, writer);
            }
            else if ((kind == NodeKind.Control))
            {
                // Controls that carry stored raw XML are copied verbatim; others are rebuilt
                // through the record writer.
                if (((current.Anchor != null) && (current.Anchor.RawXml != null)))
                {
                    WriteRawXml(current, writer);
                }
                else
                {
                    WriteControl(current, writer);
                }
            }
            else if (((kind == NodeKind.Group) || (kind == NodeKind.TextBox)))
            {
                // Groups and text boxes with a preset style write only their content; other styles
                // fall back to raw XML, which writes nothing when the anchor has none.
                if (CodeTranslator.IsPresetStyle(current.GetStyle()))
                {
                    WriteShapeContent(current, writer);
                }
                else
                {
                    WriteRawXml(current, writer);
                }
            }
            else
            {
                WriteShape(current, writer);
            }
        }
    }

    /// <summary>
    /// Copies the anchor's stored XML text into the output without escaping; a shape with no anchor
    /// or no raw XML writes nothing.
    /// </summary>
    private void WriteRawXml(DrawingShape shape, System.Xml.XmlTextWriter writer)
    {
        if ((shape.Anchor != null))
        {
            if ((shape.Anchor.RawXml != null))
            {
                writer.WriteRaw(shape.Anchor.RawXml);
            }
        }
    }

    /// <summary>
    /// Builds an x:ws root when embedded, or an XML declaration plus a worksheet root otherwise;
    /// both roots get the SpreadsheetML main namespace as xmlns.
    /// </summary>
    private void CreateDocument()
    {
        document = new System.Xml.XmlDocument();
        System.Xml.XmlElement root = null;
        if (isEmbedded)
        {
            root = document.CreateElement("", "x:ws", "");
            document.AppendChild(root);
        }
        else
        {
            System.Xml.XmlNode docNode = document.CreateXmlDeclaration("1.0", "", null);
            document.AppendChild(docNode);
            root = document.CreateElement("", "worksheet", "");
            document.AppendChild(root);
        }
        string xmlns = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        System.Xml.XmlAttribute attr = document.CreateAttribute("", "xmlns", xmlns);
        attr.Value = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        root.Attributes.Append(attr);
    }

    private void WriteShape(DrawingShape shape, System.Xml.XmlTextWriter writer)
    {
        RecordContext c = new RecordContext(tableWriter, shape);
        RecordWriter4 r = new RecordWriter4(c);
        r.Write(writer);
    }

    private void WriteShapeContent(DrawingShape shape, System.Xml.XmlTextWriter writer)
    {
        RecordContext c = new RecordContext(tableWriter, shape);
        RecordWriter4 r = new RecordWriter4(c);
        r.WriteContent(writer);
    }

    /// <summary>
    /// Controls are written only when embedded or on a worksheet; on other sheet kinds they are
    /// skipped without notice.
    /// </summary>
    private void WriteControl(DrawingShape shape, System.Xml.XmlTextWriter writer)
    {
        if ((isEmbedded || (packageWriter.Workbook.GetSheetKind() == SheetKind2.Worksheet)))
        {
            RecordContext c = new RecordContext(tableWriter, shape);
            RecordWriter4 r = new RecordWriter4(c);
            r.Write(writer);
        }
    }

    /// <summary>
    /// A chart is written from the target of its matching part, not from the shape itself; with no
    /// match, nothing is written.
    /// </summary>
    private void WriteChart(DrawingShape shape, System.Xml.XmlTextWriter writer)
    {
        ContentTypes r = FindPart(shape);
        if ((r == null))
        {
            return;
        }
        RecordContext c = new RecordContext(tableWriter, r.Source.GetTarget());
        RecordWriter4 ps = new RecordWriter4(c);
        ps.Write(writer);
    }

    /// <summary>
    /// Searches the parts in order for one whose source target is this same object instance,
    /// compared by reference; it returns null when none matches.
    /// </summary>
    private ContentTypes FindPart(DrawingShape shape)
    {
        BaseRecord record = ((BaseRecord)((object)(shape)));
        System.Collections.ArrayList sheetViewsList = tableWriter.Parts;
        int num = sheetViewsList.Count;
        if (!isEmbedded)
        {
            if ((packageWriter.Workbook.GetSheetKind() == SheetKind2.ChartSheet))
            {
                // On a chart sheet only the first part is searched: 4 parts give num 1, and 0
                // parts leave it 0.
                num = System.Math.Min(1, num);
            }
        }
        for (int i = 0; (i < num); i++)
        {
            if (((ContentTypes)(sheetViewsList[i])).Source != null)
            {
                ContentTypes sheetView = ((ContentTypes)(sheetViewsList[i]));
                if (((object)(sheetView.Source.GetTarget())) == ((object)(record)))
                {
                    return sheetView;
                }
            }
        }
        return null;
    }

    private void WriteStart(System.Xml.XmlTextWriter writer)
    {
        if (!isEmbedded)
        {
            writer.WriteStartDocument(true);
            writer.WriteStartElement("");
            writer.WriteAttributeString("", "", null, "");
        }
        else
        {
            writer.WriteStartDocument(false);
            writer.WriteStartElement("");
            writer.WriteAttributeString("", "", null, "");
        }
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
    }

    /// <summary>
    /// A non-null Collection selects embedded mode and is kept as the workbook context; otherwise
    /// the sheet's package writer is kept for later sheet-kind checks.
    /// </summary>
    internal ObjectWriter(PictureTableWriter source)
    {
        tableWriter = source;
        if ((tableWriter.Collection != null))
        {
            isEmbedded = true;
            workbookContext = source.Collection;
        }
        else
        {
            packageWriter = source.Sheet;
        }
        CreateDocument();
    }

    /// <summary>
    /// WriteStart must run first, because it opens the element that WriteEndElement closes; Flush
    /// pushes buffered output to the underlying stream.
    /// </summary>
    internal void WriteTo(System.Xml.XmlTextWriter writer)
    {
        WriteStart(writer);
        WriteShapes(writer);
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }
}
