/*
 * Reads a worksheet-level XML element into the object reached through table.Parent.afos().tey().
 * ReadElement is the entry point: it calls ReadRoot, which checks the namespace and stores its
 * atomized form, then reads the root's attributes and walks the child elements. customProperty
 * children in that namespace are kept as raw outer XML, sheetPr children go to ReadRecord, and all
 * others are skipped. ReadRecord builds a CellFormat6 from its attributes and passes any nbg child
 * to ReadFormatRun, which reads only attributes and returns the reader to the element.
 */
using System;
using System.Xml;

using MellaRio;

internal class WorksheetReader4
{
    private RecordTable6 table;
    /// <summary>
    /// Atomized copy of the root namespace URI, set by ReadRoot. It is null until then, so the
    /// reference comparison in ReadElement can match only after ReadRoot has run.
    /// </summary>
    private string namespaceUri;

    internal WorksheetReader4(RecordTable6 table)
    {
        this.table = table;
    }

    internal void ReadElement(XmlTextReader reader)
    {
        this.ReadRoot(reader);
        if (reader.IsEmptyElement)
            return;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string name = reader.LocalName;
                if (name == "lastCell")
                {
                    this.table.Parent.afos().tey().asyz = reader.Value;
                }
                else if (name == "lazyLoad")
                {
                    this.table.Parent.afos().tey().asyy = reader.Value;
                }
            }
        }

        // Read moves from the root start tag to its first child. The loop then runs until the
        // root's end tag is the current node.
        reader.Read();
        try
        {
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                // Reference equality works because ReadRoot added the URI to the reader's own
                // NameTable, and the reader reports that same atomized string for a matching
                // namespace.
                if (reader.LocalName == "customProperty"
                    && object.ReferenceEquals((object)reader.NamespaceURI, (object)this.namespaceUri))
                {
                    // ReadOuterXml consumes the whole element and leaves the reader on the next
                    // node, so no Skip is needed before continue.
                    this.table.Parent.afos().tey().asyx.Add((object)reader.ReadOuterXml());
                    continue;
                }
                if (reader.LocalName != "sheetPr")
                {
                    reader.Skip();
                    continue;
                }
                this.ReadRecord(reader);
            }
        }
        catch
        {
            return;
        }
    }

    internal void ReadRecord(XmlTextReader reader)
    {
        CellFormat6 sheetPr = new CellFormat6();
        // The record is registered with asza before its attributes are parsed, so it is attached
        // even when it has no attributes or children.
        this.table.Parent.afos().tey().asza(sheetPr);

        #region Fields
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == RecordTable6.xtg)
                {
                    sheetPr.oaa = CodeTranslator.ankq(reader.Value);
                    continue;
                }
                if (reader.LocalName == RecordTable6.xth)
                {
                    sheetPr.oab = CodeTranslator.anin(reader.Value);
                    continue;
                }
                if (reader.LocalName == RecordTable6.xti)
                {
                    sheetPr.oad = CodeTranslator.ankq(reader.Value);
                    continue;
                }
                if (reader.LocalName == RecordTable6.xtj)
                {
                    sheetPr.oae = CodeTranslator.ankq(reader.Value);
                    continue;
                }
                if (reader.LocalName == RecordTable6.xtk)
                {
                    sheetPr.oaf = reader.Value;
                    continue;
                }
                if (reader.LocalName == RecordTable6.xtl)
                {
                    sheetPr.oag = reader.Value;
                    continue;
                }
                if (reader.LocalName == RecordTable6.xtm)
                {
                    sheetPr.oah = CodeTranslator.ankq(reader.Value);
                    continue;
                }
                if (reader.LocalName == "")
                {
                    sheetPr.nzz = CodeTranslator.ankq(reader.Value);
                    continue;
                }
                if (reader.LocalName == RecordTable6.xtn)
                {
                    sheetPr.oaj(reader.Value);
                }
            }
        }
        #endregion

        // Reading attributes leaves the reader on an attribute. MoveToElement returns it to the
        // element, so IsEmptyElement and Read apply to the element itself.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            reader.Skip();
        }
        else
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                // Each nbg child replaces the FormatRun stored in oai before it, so only the last
                // one is kept.
                if (reader.LocalName == RecordTable6.nbg)
                {
                    FormatRun ctor = new FormatRun();
                    sheetPr.oai = ctor;
                    this.ReadFormatRun(reader, ctor);
                    // ReadFormatRun leaves the reader on the nbg element, so Skip moves past that
                    // element and its content.
                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
            // Consumes the record's end tag so the caller's loop resumes at the next sibling.
            reader.ReadEndElement();
        }
    }

    #region private void ReadFormatRun(XmlTextReader reader, FormatRun run)
    private void ReadFormatRun(XmlTextReader reader, FormatRun run)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == RecordTable6.xtr)
                {
                    run.IsActive = CodeTranslator.ankq(reader.Value);
                    continue;
                }
                if (reader.LocalName == RecordTable6.xtq)
                {
                    run.Label = reader.Value;
                    continue;
                }
                if (reader.LocalName == RecordTable6.xto)
                {
                    run.Position = CodeTranslator.anin(reader.Value);
                    continue;
                }
                if (reader.LocalName == "")
                {
                    run.Position = CodeTranslator.anin(reader.Value);
                    continue;
                }
                if (reader.LocalName == RecordTable6.xts)
                {
                    run.Text(reader.Value);
                    continue;
                }
                run.Context = CodeTranslator.ParseSize(reader.Value);
            }
        }
        reader.MoveToElement();
    }
    #endregion

    #region private void ReadRoot(XmlTextReader reader)
    private void ReadRoot(XmlTextReader reader)
    {
        // From here on only significant whitespace is reported. MoveToContent then advances to the
        // root element.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        reader.MoveToContent();
        string uri = reader.NamespaceURI;
        // The namespace is checked before the node type, so a root in an unrecognised namespace
        // raises FormulaException with the Worksheet type name followed by the URI.
        if (!CodeTranslator.angv(uri))
            throw new FormulaException(ErrorCode3.ModelVU, typeof(Worksheet).ToString() + uri);
        if (reader.NodeType != XmlNodeType.Element)
            throw new ApplicationException("");
        if (reader.LocalName != "")
            throw new ApplicationException("");
        XmlNameTable nameTable = reader.NameTable;
        this.namespaceUri = nameTable.Add(uri);
    }
    #endregion
}
