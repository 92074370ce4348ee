/*
 * Fills object arrays held by the binding context with typed values read from a worksheet XML
 * stream. ReadWorksheetRows first checks the root element through ReadRootElement. It then walks
 * the root's children and hands each matching element to ReadRow, along with a zero-based row
 * index. ReadRow turns each matching child's attribute into a value and stores it in the next
 * column of that row's array. HasCell guards every write, so values past the arrays' bounds are
 * dropped, and so is every value when no target is attached.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class WorksheetRowReader
{
    private string partName;
    private PartNameResolver partNameResolver;
    private BindingContext bindingContext;
    private WorkbookContext3 workbookContext;
    /// <summary>
    /// Atomized copy of the root element's namespace, set by ReadRootElement.
    /// </summary>
    private string namespaceUri;
    private RecordCollection4 records;
    private RecordTable6 table;
    internal WorksheetRowReader(RecordTable6 table, BindingContext bindingContext, string partName, RecordCollection4 records)
    {
        this.table = table;
        this.partName = partName;
        this.partNameResolver = table.Parent.afos().tfs();
        this.bindingContext = bindingContext;
        this.workbookContext = table.Parent;
        this.records = records;
    }

    internal void ReadWorksheetRows(XmlTextReader reader)
    {
        // rowIndex advances once per matching child element, empty ones included, so the order of
        // those elements maps directly to positions in qps.
        int key = 10;
        int rowIndex = 0;
        // The target is optional; without it the stream is still checked and consumed, but nothing
        // is stored.
        if (this.bindingContext.amej != null)
        {
            this.bindingContext.amej.qpw();
        }
        this.ReadRootElement(reader);
        // A self-closing root has no children, so reading stops before Read would move past it.
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        // The loop ends at the root's end tag, so each branch must advance the reader: ReadRow
        // consumes through its end element, and Skip passes over anything else.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
            {
                this.ReadRow(reader, rowIndex);
                rowIndex++;
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private void ReadRow(XmlTextReader reader, int rowIndex)
    {
        int key = 0;
        // column only advances when a value is stored, so it counts written cells rather than
        // child elements.
        int column = 0;
        // An empty row element is skipped whole, leaving its array untouched.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
            {
                reader.GetAttribute(RecordTableEnumerator.b("", key));
                if (this.HasCell(rowIndex, column))
                {
                    this.GetRow(rowIndex)[column] = CodeTranslator.anin(reader.GetAttribute(RecordTableEnumerator.b("", key)));
                    column++;
                }
                // Skip passes over the cell element and its content, so the next iteration starts
                // on its sibling.
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
            {
                if (this.HasCell(rowIndex, column))
                {
                    this.GetRow(rowIndex)[column] = reader.GetAttribute(RecordTableEnumerator.b("", key));
                    column++;
                }
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
            {
                if (this.HasCell(rowIndex, column))
                {
                    string value = reader.GetAttribute(RecordTableEnumerator.b("", key));
                    // Values that fail NameValidator.bbke are stored as zero instead of being
                    // converted.
                    if (NameValidator.bbke(value))
                    {
                        this.GetRow(rowIndex)[column] = CodeTranslator.anim(value);
                    }
                    else
                    {
                        this.GetRow(rowIndex)[column] = 0;
                    }
                    column++;
                }
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
            {
                if (this.HasCell(rowIndex, column))
                {
                    // Convert.ToDateTime parses with the current culture and throws
                    // FormatException on text it cannot read; a missing attribute yields
                    // DateTime.MinValue.
                    this.GetRow(rowIndex)[column] = Convert.ToDateTime(reader.GetAttribute(RecordTableEnumerator.b("", key)));
                    column++;
                }
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
            {
                if (this.HasCell(rowIndex, column))
                {
                    // Stores true only when the attribute equals the given string exactly, with
                    // case counted; a missing attribute gives false.
                    this.GetRow(rowIndex)[column] = reader.GetAttribute(RecordTableEnumerator.b("", key)) == RecordTableEnumerator.b("", key);
                    column++;
                }
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
            {
                if (this.HasCell(rowIndex, column))
                {
                    // Stores an explicit null, so the column slot is still used up.
                    this.GetRow(rowIndex)[column] = null;
                    column++;
                }
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the row's end tag, leaving the reader on the next sibling for
        // ReadWorksheetRows.
        reader.ReadEndElement();
    }

    private bool HasCell(int rowIndex, int column)
    {
        // Example: with two arrays of length 3, (1, 2) is true, while (2, 0) and (0, 3) are false.
        return this.bindingContext.amej != null
            && rowIndex < this.bindingContext.amej.qps.Count
            && column < ((object[])this.bindingContext.amej.qps[rowIndex]).Length;
    }

    private object[] GetRow(int rowIndex)
    {
        return (object[])this.bindingContext.amej.qps[rowIndex];
    }

    private void ReadRootElement(XmlTextReader reader)
    {
        int key = 0;
        // Significant handling drops insignificant whitespace nodes, so the loops mostly meet
        // elements and end tags.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        // MoveToContent passes over the declaration, comments and processing instructions to reach
        // the root element.
        reader.MoveToContent();
        string namespaceURI = reader.NamespaceURI;
        // The namespace is checked before the element name, and the rejected namespace is appended
        // to the error message.
        if (!CodeTranslator.angv(namespaceURI))
        {
            throw new FormulaException(ErrorCode3.InvalidFormat, RecordTableEnumerator.b("", key) + namespaceURI);
        }
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", key))
        {
            throw new ApplicationException(RecordTableEnumerator.b("", key));
        }
        XmlNameTable nameTable = reader.NameTable;
        // Adding the namespace to the reader's name table returns its atomized instance.
        this.namespaceUri = nameTable.Add(namespaceURI);
    }
}
