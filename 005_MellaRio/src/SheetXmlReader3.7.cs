/*
 * Reads parts of a worksheet XML document with a forward-only XmlTextReader, building objects held
 * by context2 and workbook as it goes. Most readers follow one pattern: create and register the
 * target object, copy the values of recognised no-namespace attributes onto it, skip an empty
 * element, otherwise send each matching child element to a nested reader, skip all other children,
 * and consume the end tag. ReadDocument checks the root element and stores its namespace in
 * mainNamespace. ReadItem compares child namespaces against mainNamespace by reference, so
 * ReadDocument must run first.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader3
{
    private void ReadRow(System.Xml.XmlTextReader reader)
    {
        string localName;
        // The item is handed to context2.FormatRules.aepe before any attribute is read, so it is
        // registered even when the element is empty or has no attributes.
        FieldItem fieldItem = new FieldItem(context2.FormatRules);
        context2.FormatRules.aepe(fieldItem);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // Attributes in any namespace are ignored, and only unqualified names are matched.
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                if ((localName = reader.LocalName) == "" + (char)(16 ^ (2 ^ 27)))
                {
                    // aeoy is set to 0 only when the value matches this string, and any other
                    // value leaves what the constructor set.
                    if (reader.Value == RecordTableEnumerator.b("", 13))
                    {
                        fieldItem.aeoy = 0;
                    }
                    continue;
                }
                if (localName == "" + (char)(16 ^ (2 ^ 27)))
                {
                    fieldItem.aeoz = CodeMapper.ParseInvariantInt(reader.Value);
                }
            }
            // This returns the reader from its last attribute to the element, so that
            // IsEmptyElement and Read below act on the element node and not on an attribute.
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement)
        {
            // An empty element has no end tag, so Skip is used here, because ReadEndElement would
            // throw.
            reader.Skip();
            return;
        }
        reader.Read();
        // Each pass consumes a whole child, either through the nested reader or through Skip, so
        // the loop stops exactly at this element's own end tag.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", 13) && reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                ReadItem(reader, fieldItem);
            }
            else
            {
                reader.Skip();
            }
        }
        // This consumes the closing tag and leaves the reader on the next sibling for the caller's
        // loop.
        reader.ReadEndElement();
    }

    /// <summary>
    /// This container has no attributes of its own, and each matching child becomes one
    /// WorksheetData through ReadSheet2.
    /// </summary>
    private void ReadSheetData(System.Xml.XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == "" + (char)(9 ^ (2 ^ 27)) && reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                ReadSheet2(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadSheet2(System.Xml.XmlTextReader reader)
    {
        // The new worksheet is added to context2.Extent through acki before its attributes are
        // parsed, so the fields below are filled on an object that is already registered.
        WorksheetData worksheetData = new WorksheetData(workbook.htp);
        context2.Extent.acki(worksheetData);
        if (reader.HasAttributes)
        {
            string text;
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                if ((text = reader.LocalName) == null)
                {
                    continue;
                }
                // The name-to-case map is static and built on first use, so later worksheets reuse
                // it without rebuilding.
                if (LookupTables.barm == null)
                {
                    Dictionary<string, int> attributeIndex = new Dictionary<string, int>(9);
                    attributeIndex.Add("" + (char)(6 ^ (1 ^ 31)), 0);
                    attributeIndex.Add("" + (char)(6 ^ (1 ^ 31)), 1);
                    attributeIndex.Add("" + (char)(6 ^ (1 ^ 31)), 2);
                    attributeIndex.Add("" + (char)(6 ^ (1 ^ 31)), 3);
                    attributeIndex.Add("" + (char)(6 ^ (1 ^ 31)), 4);
                    attributeIndex.Add("" + (char)(6 ^ (1 ^ 31)), 5);
                    attributeIndex.Add("" + (char)(6 ^ (1 ^ 31)), 6);
                    attributeIndex.Add("" + (char)(6 ^ (1 ^ 31)), 7);
                    attributeIndex.Add("" + (char)(6 ^ (1 ^ 31)), 8);
                    LookupTables.barm = attributeIndex;
                }
                // An attribute whose name is not in the map is ignored. Cases 5 to 7 store the raw
                // string, case 4 converts it with BitHelper.fws, and the rest parse an
                // invariant-culture integer.
                if (LookupTables.barm.TryGetValue(text, out int value))
                {
                    switch (value)
                    {
                        case 0:
                            worksheetData.avqb = CodeMapper.ParseInvariantInt(reader.Value);
                            break;
                        case 1:
                            worksheetData.avqf = CodeMapper.ParseInvariantInt(reader.Value);
                            break;
                        case 2:
                            worksheetData.avqd = CodeMapper.ParseInvariantInt(reader.Value);
                            break;
                        case 3:
                            worksheetData.avqe = CodeMapper.ParseInvariantInt(reader.Value);
                            break;
                        case 4:
                            worksheetData.avqc = BitHelper.fws(reader.Value);
                            break;
                        case 5:
                            worksheetData.avqh = reader.Value;
                            break;
                        case 6:
                            worksheetData.avqi = reader.Value;
                            break;
                        case 7:
                            worksheetData.avqk = reader.Value;
                            break;
                        case 8:
                            worksheetData.avqj = CodeMapper.ParseInvariantInt(reader.Value);
                            break;
                    }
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
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", 8) && reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                // This runs after the attributes, so avqb already holds its parsed value, or the
                // constructor default if that attribute was absent, when it is used as the lookup
                // key below.
                SheetXmlReader2.ReadNamedBlock(reader, worksheetData.avqg);
                for (int index = 0; index < worksheetData.avqg.afqz().Count; index++)
                {
                    CellValue4 cellValue = worksheetData.avqg.afqz().aqax(index);
                    // Only values of kind Flags are copied. Each one's hbt result is written to
                    // qby of the record that context2.Values().aplp returns for avqb.
                    if (cellValue.Kind() == CellDataType2.Flags)
                    {
                        CellRecord9 record = context2.Values().aplp(worksheetData.avqb);
                        record.qby = ((FlagSet2)cellValue.Value()).hbt();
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

    private void ReadItem(System.Xml.XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // The CellSorter is fetched once and shared by every section inside this element.
        CellSorter sorter = context2.GetGroup();
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // The ReferenceEquals check works because XmlTextReader returns names atomized in its
            // NameTable, and ReadDocument stored mainNamespace from that same table. An element in
            // another namespace is skipped even when its local name matches.
            if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 8))
                {
                    ReadSection(reader, sorter);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadSection(System.Xml.XmlTextReader reader, CellSorter sorter)
    {
        string localName;
        // The section's ParseContext comes from the index that sorter.apis returns, and every
        // attribute and child of this element writes into that context.
        int index = sorter.apis();
        ParseContext context = sorter.apiu(index);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                if ((localName = reader.LocalName) == null)
                {
                    continue;
                }
                if (localName == RecordTableEnumerator.b("", 14))
                {
                    // ackc is an invariant-culture integer, while ackd is converted through
                    // BitHelper.fwr.
                    context.ackc = CodeMapper.ParseInvariantInt(reader.Value);
                }
                else if (localName == RecordTableEnumerator.b("", 14))
                {
                    context.ackd = BitHelper.fwr(reader.Value);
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
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", 14) && reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                // Each matching child is parsed against the same context through ReadValueRecord.
                ReadValueRecord(reader, context);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// This has no attributes of its own and sends each matching child to ReadRecord, skipping the
    /// others.
    /// </summary>
    private void ReadValueRecord(System.Xml.XmlTextReader reader, ParseContext context)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", 12) && reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                ReadRecord(reader, context);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadDocument(System.Xml.XmlTextReader reader)
    {
        // With Significant handling, whitespace that is not significant is not reported as nodes,
        // which keeps the MoveToContent and LocalName checks in the child loops aligned with
        // element nodes.
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
        reader.MoveToContent();
        string namespaceUri = reader.NamespaceURI;
        // The namespace is validated before the element name, so a root in an unsupported
        // namespace raises FormulaException with the URI appended to its message, even if its
        // local name is wrong too.
        if (!CodeMapper.amcg(namespaceUri))
        {
            throw new FormulaException(ErrorCode3.UnsupportedNamespace, RecordTableEnumerator.b("", 11) + namespaceUri);
        }
        // After MoveToContent the reader should be on the root element. Any other node type or
        // local name raises an ApplicationException.
        if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 11))
        {
            throw new System.ApplicationException(RecordTableEnumerator.b("", 11));
        }
        System.Xml.XmlNameTable nameTable = reader.NameTable;
        // NameTable.Add returns the table's single instance of this string, and storing that
        // instance is what lets ReadItem compare namespaces by reference.
        mainNamespace = nameTable.Add(namespaceUri);
    }
}
