/*
 * Writes a standalone XML document with a single Table element built from the record collection
 * returned by the evaluation context. The Table gets optional Style and Count attributes, then
 * stored raw XML fragments, then one Column element per record. A column with a non-null style
 * also gets a StyleID child. The ExportContext2 constructor takes that object's evaluation context
 * and also keeps the export context; the other constructor leaves exportContext null.
 */
using System;
using System.Xml;

internal partial class XmlSheetWriter
{
    private EvaluationContext context;
    private ExportContext2 exportContext;

    internal XmlSheetWriter(ExportContext2 source)
    {
        context = source.absw;
        exportContext = source;
    }

    internal XmlSheetWriter(EvaluationContext source)
    {
        context = source;
    }

    internal void WriteSheet(XmlTextWriter writer)
    {
        // Passing true writes standalone="yes" in the declaration, which must come before any
        // element.
        writer.WriteStartDocument(true);
        writer.WriteStartElement("Table");
        ChartRecordCollection records = context.afnx().ted();
        // Style is written only for a non-empty string, while Count is written whenever it is
        // non-null, even if empty; both must come before WriteRaw, because content closes the
        // start tag.
        if (records.asye != null && records.asye.Length > 0)
        {
            writer.WriteAttributeString("Style", null, records.asye);
        }
        if (records.asyd != null)
        {
            writer.WriteAttributeString("Count", null, records.asyd);
        }
        // Fragments are written verbatim without escaping or checks, so each must already be
        // well-formed XML.
        int rawIndex = 0;
        while (rawIndex < records.asyc.Count)
        {
            string rawXml = (string)records.asyc[rawIndex];
            writer.WriteRaw(rawXml);
            rawIndex++;
        }
        // Columns follow record order, index 0 through Count - 1.
        int recordIndex = 0;
        while (recordIndex < records.Count)
        {
            XmlMapEntry record = records.GetRecord(recordIndex);
            WriteColumn(writer, record);
            recordIndex++;
        }
        // Flush pushes the buffered output to the underlying stream once the document is closed.
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Writes a Group whose Collapsed value comes from nzl, containing one Node with an empty
    /// Style.
    /// </summary>
    private void WriteGroup(XmlTextWriter writer, XmlMapEntry record)
    {
        string collapsed = record.nzl;
        writer.WriteStartElement("Group");
        writer.WriteAttributeString("Collapsed", null, collapsed);
        writer.WriteStartElement("Node");
        writer.WriteAttributeString("Style", null, "");
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteColumn(XmlTextWriter writer, XmlMapEntry record)
    {
        MessageState style = record.nzn;
        writer.WriteStartElement("Column");
        // Boolean fields are written as the lowercase literals "true" and "false".
        writer.WriteAttributeString("Index", ValueFormatter.anhq(record.nzg));
        writer.WriteAttributeString("Number", record.nzh);
        writer.WriteAttributeString("Width", record.nzk);
        writer.WriteAttributeString("Hidden", record.nzl);
        writer.WriteAttributeString("AutoFitWidth", record.nzm ? "true" : "false");
        writer.WriteAttributeString("Collapsed", record.nzf ? "true" : "false");
        writer.WriteAttributeString("Hidden", record.nze ? "true" : "false");
        writer.WriteAttributeString("ShowLevelBreaks", record.nzj ? "true" : "false");
        writer.WriteAttributeString("Phonetic", record.nzi ? "true" : "false");
        // Within StyleID, the two optional attributes appear only for non-empty strings, so a null
        // and an empty value give the same output.
        if (style != null)
        {
            writer.WriteStartElement("StyleID");
            writer.WriteAttributeString("UserDefined", style.IsEnabled ? "true" : "false");
            writer.WriteAttributeString("Index", ValueFormatter.anhq(style.Priority));
            writer.WriteAttributeString("HorizontalAlignment", ValueFormatter.angb(style.Owner));
            if (style.Title != null && style.Title.Length > 0)
            {
                writer.WriteAttributeString("HorizontalAlignmentRestriction", style.Title);
            }
            if (style.MessageText != null && style.MessageText.Length > 0)
            {
                writer.WriteAttributeString("CharacterProperties", style.MessageText);
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
}
