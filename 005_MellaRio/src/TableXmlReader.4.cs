/*
 * Reads one table element from XML into a list object on a worksheet. ReadTable expects the reader
 * to be on the table start element. It reads the attributes, creates the list object over the
 * referenced range, adds a hidden, table-flagged workbook name, and sets the id, display name,
 * insert-row, totals and header settings. It then walks the child elements and hands each
 * recognised kind to ParseShape, to Parse (which calls ParseColumn once per column), or to
 * ParseAttributes for style and stripe flags. Parse, ParseColumn and ParseAttributes each finish
 * by moving the reader past their own element, so the enclosing loop resumes at the next sibling.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class TableXmlReader
{
    /// <summary>
    /// Precondition: the reader is on the table start element, otherwise XmlException is thrown.
    /// Afterwards the reader is on the node that follows the table's end element, or the node that
    /// follows the element itself when it is empty.
    /// </summary>
    public void ReadTable(XmlReader reader, IWorksheet sheet)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));

        if (reader.LocalName != RecordTableEnumerator.b("", 4))
            throw new XmlException();

        // Both values stay null when their attributes are absent, and Create receives them as
        // null.
        string name = null;
        IXLSRange range = null;

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
        {
            name = reader.Value;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
        {
            // The attribute text is treated as an address and resolved through the sheet indexer.
            range = sheet[reader.Value];
        }

        IListObject item = sheet.ListObjects.Create(name, range);

        XlsWorkbook workbook = sheet.Workbook as XlsWorkbook;

        // A workbook name is added only when both the name and the range were read. It refers to
        // the range and is marked as a table name and as hidden.
        if (!string.IsNullOrEmpty(name) && range != null)
        {
            INamedRange namedRange = workbook.Names.Add(name);
            namedRange.RefersToRange = range;
            (namedRange as XlsName).Record.SetTableFlag(true);
            (namedRange as XlsName).Record.SetHiddenFlag(true);
        }

        // This attribute's value becomes the table id through SetId. XmlConvert.ToInt32 throws
        // FormatException on text that is not an integer.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
        {
            (item as TableObject).SetId(XmlConvert.ToInt32(reader.Value));

            int maxIndex = workbook.MaxTableIndex;
            workbook.MaxTableIndex = Math.Max(maxIndex, workbook.MaxTableIndex);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
        {
            item.DisplayName = reader.Value;
        }

        TableObject internalTable = item as TableObject;

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
        {
            internalTable.SetInsertRow(XmlConvert.ToBoolean(reader.Value));
        }

        // The totals row count defaults to 0 when its attribute is absent.
        int totalsRowCount;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
            totalsRowCount = XmlConvert.ToInt32(reader.Value);
        else
            totalsRowCount = 0;
        internalTable.SetTotalsRowCount(totalsRowCount);

        // When this attribute is present, any nonzero integer sets TotalsRowShown to true, and the
        // count stored just above is reset to 0. When it is absent, TotalsRowShown is set to true
        // only if the count is 0. For example, a count of 1 with no attribute leaves
        // TotalsRowShown unchanged.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
        {
            internalTable.SetTotalsRowShown(XmlConvert.ToInt32(reader.Value) != 0);
            internalTable.SetTotalsRowCount(0);
        }
        else if (internalTable.GetTotalsRowCount() == 0)
        {
            internalTable.SetTotalsRowShown(true);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
        {
            string value = reader.Value;
            internalTable.SetHeaderRowCount(XmlConvert.ToInt32(value));
        }

        // Returns from the last attribute to the element node, so IsEmptyElement and Read act on
        // the table element itself.
        reader.MoveToElement();

        if (!reader.IsEmptyElement)
        {
            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // Whitespace, text and other non-element nodes are skipped, and unrecognised child
                // elements are skipped whole.
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                string localName = reader.LocalName;

                if (localName == RecordTableEnumerator.b("", 4))
                {
                    ParseShape(reader, item);
                }
                else if (localName == RecordTableEnumerator.b("", 4))
                {
                    Parse(reader, item.Columns);
                }
                else if (localName == RecordTableEnumerator.b("", 4))
                {
                    ParseAttributes(reader, item);
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        // Consumes the end tag, or the empty element, so the caller continues after the table.
        reader.Read();
    }

    /// <summary>
    /// Stores the whole element on the table as raw data by way of ShapeParser.ReadNodeAsStream.
    /// The cast throws InvalidCastException when item is not a TableObject.
    /// </summary>
    private void ParseShape(XmlReader reader, IListObject item)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        if (item == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));

        if (reader.LocalName != RecordTableEnumerator.b("", 10))
            throw new XmlException();

        TableObject table = (TableObject)item;
        table.RawElementData = ShapeParser.ReadNodeAsStream(reader);
    }

    private void ParseAttributes(XmlReader reader, IListObject item)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        if (item == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

        if (reader.LocalName != RecordTableEnumerator.b("", 14))
            throw new XmlException();

        TableObject table = (TableObject)item;

        // The style name is always stored through SetStyleName. BuiltInTableStyle is set as well
        // only when the text exactly matches a TableBuiltInStyles member name, because
        // Enum.IsDefined with a string compares case-sensitively.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 14)))
        {
            if (Enum.IsDefined(typeof(TableBuiltInStyles), reader.Value))
                item.BuiltInTableStyle = (TableBuiltInStyles)Enum.Parse(typeof(TableBuiltInStyles), reader.Value, false);

            table.SetStyleName(reader.Value);
        }

        // XmlConvert.ToBoolean accepts "true", "false", "1" and "0", with surrounding whitespace
        // allowed; any other text throws FormatException.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 14)))
        {
            bool showFirstColumn = XmlConvert.ToBoolean(reader.Value);
            table.SetShowFirstColumn(showFirstColumn);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 14)))
        {
            bool showLastColumn = XmlConvert.ToBoolean(reader.Value);
            table.SetShowLastColumn(showLastColumn);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 14)))
        {
            bool bandedRows = XmlConvert.ToBoolean(reader.Value);
            table.SetShowRowStripes(bandedRows);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 14)))
        {
            bool bandedColumns = XmlConvert.ToBoolean(reader.Value);
            table.SetShowColumnStripes(bandedColumns);
        }

        // Moves back to the element, and Skip then passes over it together with any children, so
        // its content is not read.
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Does not create columns; it updates the columns already in the list by position. The nth
    /// matching child element, in document order, goes to ParseColumn with index n, and other
    /// children are skipped.
    /// </summary>
    private void Parse(XmlReader reader, IList<IListObjectColumn> columns)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        if (columns == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

        if (reader.LocalName != RecordTableEnumerator.b("", 5))
            throw new XmlException();

        // Counts only the matching column elements, so skipped nodes do not shift the positions.
        int index = 0;

        if (!reader.IsEmptyElement)
        {
            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                if (reader.LocalName == RecordTableEnumerator.b("", 5))
                {
                    ParseColumn(reader, columns, index);
                    index++;
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        reader.Read();
    }

    private void ParseColumn(XmlReader reader, IList<IListObjectColumn> columns, int k)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));

        if (reader.LocalName != RecordTableEnumerator.b("", 17))
            throw new XmlException();

        IListObjectColumn col = null;

        // The column is taken from columns[k] in this branch, and the later attribute branches act
        // on that same col.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            int id = XmlConvert.ToInt32(reader.Value);

            col = columns[k];
            (col as TableColumnObject).SetId(id);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            // The name text passes through ColumnNameHelper.DecodeName before it is assigned.
            col.Name = ColumnNameHelper.DecodeName(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            col.TotalsRowLabel = reader.Value;
        }

        // The parse ignores case, so text that differs from an ExcelTotalsCalculation member only
        // in letter case still maps to it. Text that matches no member throws ArgumentException.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            col.TotalsCalculation =
                (ExcelTotalsCalculation)Enum.Parse(typeof(ExcelTotalsCalculation),
                                                    reader.Value,
                                                    true);
        }

        reader.MoveToElement();

        if (!reader.IsEmptyElement)
        {
            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    // ReadElementContentAsString reads the text and moves past the end tag, so the
                    // loop needs no extra Read. If several such elements appear, the last one read
                    // wins.
                    col.CalculatedFormula = reader.ReadElementContentAsString();
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        // Consumes the column's end tag, or the empty column element, so Parse's loop sees the
        // next sibling.
        reader.Read();
    }
}
