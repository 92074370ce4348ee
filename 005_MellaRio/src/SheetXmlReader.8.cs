/*
 * Reads nested sheet XML with an XmlTextReader in a forward-only, recursive-descent way. Each
 * method handles one element: it copies that element's unqualified attributes onto a model object
 * obtained through sheetBuilder, passes matching child elements to the next method down, and skips
 * every other node. InitializeReader must run first. It checks the root element and stores the
 * atomized namespace that ReadRow compares by reference. Every element method leaves the reader
 * just past its own element, so callers can keep looping over siblings.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
    private void ReadSheet(XmlTextReader reader)
    {
        // The node is created and passed to FieldInfos.afqy before any attribute is read, so an
        // empty element still produces a node that holds only its constructor values.
        CellNode node = new CellNode(sheetBuilder.FieldInfos);
        sheetBuilder.FieldInfos.afqy(node);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // Only unqualified attributes are used. Attributes in a namespace, including xmlns
                // declarations, are ignored.
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                string localName = reader.LocalName;
                if (localName == null)
                {
                    continue;
                }
                if (localName == RecordTableEnumerator.b("", 3))
                {
                    // afqt is set to 0 only when the value matches. Any other value leaves
                    // whatever the CellNode constructor set.
                    if (reader.Value == RecordTableEnumerator.b("", 3))
                    {
                        node.afqt = 0;
                    }
                }
                else if (localName == RecordTableEnumerator.b("", 3))
                {
                    node.afqu = CodeTranslator.anin(reader.Value);
                }
            }
            // Returns from the last attribute to the element node. Without this, IsEmptyElement
            // and Read below would act on an attribute instead of the element.
            reader.MoveToElement();
        }
        // An empty element has no end tag, so Skip moves past it. Calling Read and looping instead
        // would consume the parent's later siblings and then its end tag.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        // Each pass either hands a matching child to a method that leaves the reader after that
        // child, or skips one node. This is why the loop stops exactly at this element's end tag.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", 3) && reader.NodeType == XmlNodeType.Element)
            {
                ReadStyleRecord(reader, node);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadSheets(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Only child elements with the expected local name become cursors through ReadCell2.
            // Text, comments and other elements are skipped.
            if (reader.LocalName == RecordTableEnumerator.b("", 18) && reader.NodeType == XmlNodeType.Element)
            {
                ReadCell2(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadCell2(XmlTextReader reader)
    {
        // The cursor is built on context2.RootNode and passed to ColumnLayout.adly before its
        // attributes are read.
        SheetCursor sheetCursor = new SheetCursor(context2.RootNode);
        sheetBuilder.ColumnLayout.adly(sheetCursor);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                string attribute = reader.LocalName;
                if (attribute == null)
                {
                    continue;
                }
                // The attribute-name table is built once, on the first attribute seen, and kept in
                // LookupTables.bccs for all later calls. Its values 0 to 8 select the switch cases
                // below.
                if (LookupTables.bccs == null)
                {
                    Dictionary<string, int> lookup = new Dictionary<string, int>(9);
                    lookup.Add(RecordTableEnumerator.b("", 0), 0);
                    lookup.Add(RecordTableEnumerator.b("", 0), 1);
                    lookup.Add(RecordTableEnumerator.b("", 0), 2);
                    lookup.Add(RecordTableEnumerator.b("", 0), 3);
                    lookup.Add(RecordTableEnumerator.b("", 0), 4);
                    lookup.Add(RecordTableEnumerator.b("", 0), 5);
                    lookup.Add(RecordTableEnumerator.b("", 0), 6);
                    lookup.Add(RecordTableEnumerator.b("", 0), 7);
                    lookup.Add(RecordTableEnumerator.b("", 0), 8);
                    LookupTables.bccs = lookup;
                }
                int attributeIndex;
                // Attribute names missing from the table are ignored.
                if (!LookupTables.bccs.TryGetValue(attribute, out attributeIndex))
                {
                    continue;
                }
                switch (attributeIndex)
                {
                    case 0:
                        sheetCursor.position = CodeTranslator.anin(reader.Value);
                        break;
                    case 1:
                        sheetCursor.marker = CodeTranslator.anin(reader.Value);
                        break;
                    case 2:
                        sheetCursor.extra = CodeTranslator.anin(reader.Value);
                        break;
                    case 3:
                        sheetCursor.length = CodeTranslator.anin(reader.Value);
                        break;
                    case 4:
                        sheetCursor.parent = CellHelper.fzl(reader.Value);
                        break;
                    case 5:
                        sheetCursor.axab = reader.Value;
                        break;
                    case 6:
                        sheetCursor.axac = reader.Value;
                        break;
                    case 7:
                        sheetCursor.tag = reader.Value;
                        break;
                    case 8:
                        sheetCursor.axad = CodeTranslator.anin(reader.Value);
                        break;
                }
            }
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", 0) && reader.NodeType == XmlNodeType.Element)
            {
                // Parses the child into sheetCursor.cursor. The loop after it scans every entry of
                // cursor.agsw(), so when there are several such children, entries added by earlier
                // ones are visited again.
                SheetReader.ReadRootElement(reader, sheetCursor.cursor);
                for (int index = 0; index < sheetCursor.cursor.agsw().Count; index++)
                {
                    CellEntry4 entry = sheetCursor.cursor.agsw().ariz(index);
                    if (entry.arjm() == ChartType.DataField)
                    {
                        // For each DataField entry, the CellEntry3 at the cursor's position
                        // receives Order() from that entry's SheetOptions. With several DataField
                        // entries, the last one wins. The cast throws InvalidCastException if
                        // arjl() returns another type.
                        CellEntry3 target = sheetBuilder.Entries().aqtp(sheetCursor.position);
                        target.qmw = ((SheetOptions)entry.arjl()).Order();
                    }
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadRow(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // The evaluator is fetched once and shared by every row group read from this element.
        RuleCollection3 rules = sheetBuilder.Evaluator;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // The namespace is matched by reference. mainNamespaceUri holds the string that
            // InitializeReader atomized in the reader's NameTable, and XmlTextReader reports names
            // from that table, so equal namespaces are the same instance. Elements in other
            // namespaces are skipped.
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, mainNamespaceUri)
                && reader.LocalName == RecordTableEnumerator.b("", 6))
            {
                ReadRowGroup(reader, rules);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadRowGroup(XmlTextReader reader, RuleCollection3 rules)
    {
        // A new entry is appended to rules and fetched by its index before attributes are read, so
        // an empty element still leaves an entry in rules.
        int entryIndex = rules.AddEntry();
        CellBlockRecord cell = rules.GetEntry(entryIndex);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                string localName = reader.LocalName;
                if (localName == null)
                {
                    continue;
                }
                if (localName == RecordTableEnumerator.b("", 1))
                {
                    cell.adls = CodeTranslator.anin(reader.Value);
                }
                else if (localName == RecordTableEnumerator.b("", 1))
                {
                    cell.adlt = CellHelper.fzk(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", 1) && reader.NodeType == XmlNodeType.Element)
            {
                // Every matching child goes to ReadCellGroup with the same record, so all of them
                // fill one CellBlockRecord.
                ReadCellGroup(reader, cell);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads no attributes. It only forwards matching children to ReadRecordList together with the
    /// record created by ReadRowGroup.
    /// </summary>
    private void ReadCellGroup(XmlTextReader reader, CellBlockRecord cell)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", 16) && reader.NodeType == XmlNodeType.Element)
            {
                ReadRecordList(reader, cell);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void InitializeReader(XmlTextReader reader)
    {
        // Drops insignificant whitespace nodes, so the element loops have fewer nodes to skip.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        // Moves past the XML declaration, comments and whitespace to the root element.
        reader.MoveToContent();
        string namespaceURI = reader.NamespaceURI;
        // The namespace is checked before the root's node type and name. A document in an
        // unsupported namespace therefore fails with FormulaException even if its root name is
        // also wrong.
        if (!CodeTranslator.angv(namespaceURI))
        {
            throw new FormulaException(ErrorCode3.UnsupportedNamespace, RecordTableEnumerator.b("", 2) + namespaceURI);
        }
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 2))
        {
            throw new ApplicationException(RecordTableEnumerator.b("", 2));
        }
        XmlNameTable nameTable = reader.NameTable;
        // Add returns the table's atomized instance. ReadRow's reference comparison depends on it,
        // so this method must run before any row is read.
        mainNamespaceUri = nameTable.Add(namespaceURI);
    }
}
