/*
 * Writes one XML document that describes a cell cursor's content through an XmlTextWriter.
 * WriteDocument writes the declaration and the root element with its version attribute. It then
 * picks a writer by the cursor's kind: a book gets a name list, a sheet list and named items with
 * their rows and cells, while a sheet or chart gets reference attributes and a sheet list. Any
 * other kind throws. The two fields are set once in the constructor and are only read after that.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class ContentXmlWriter
{

    #region Fields

    /// <summary>
    /// Source of everything written: kind, names, named items, sheets and reference strings.
    /// </summary>
    private CellCursor m_ownerBook;
    /// <summary>
    /// Used only in WriteSheets, which needs its book's context to resolve each sheet's alias.
    /// </summary>
    private PackageWriter m_ownerWorkbook;

    #endregion

    #region Constructors

    /// <summary>
    /// Stores both references without checking them, so a null argument only fails later, when a
    /// write method dereferences it.
    /// </summary>
    internal ContentXmlWriter(PackageWriter ownerWorkbook, CellCursor ownerBook)
    {
        m_ownerBook = ownerBook;
        m_ownerWorkbook = ownerWorkbook;
    }

    #endregion

    #region Methods

    /// <summary>
    /// The caller owns the writer. It is flushed here but not closed, so the caller must dispose
    /// it.
    /// </summary>
    internal void WriteDocument(XmlTextWriter writer)
    {
        // Passing true makes the XML declaration carry standalone="yes".
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("", 11));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), NumberFormatter3.FormatVersion);
        // GetKind is called again in each branch test, so a cursor whose kind is Chart is queried
        // three times before the chart writer runs.
        if (m_ownerBook.GetKind() == ItemKind.Book)
        {
            WriteBook(writer);
        }
        else if (m_ownerBook.GetKind() == ItemKind.Sheet)
        {
            WriteSheetBook(writer);
        }
        else if (m_ownerBook.GetKind() == ItemKind.Chart)
        {
            WriteChartBook(writer);
        }
        else
        {
            // No content element has been written yet, so the root element stays open when this
            // exception leaves the writer unfinished.
            throw new FormulaException(ErrorCode2.NotSupported, RecordTableEnumerator.b("", 11) + m_ownerBook.GetKind());
        }
        // Closes the root element opened above, after the kind-specific element has been closed by
        // its own writer.
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// All attributes are written before WriteNameList, because XmlWriter accepts attributes only
    /// before an element's first child. The child sections follow in a fixed order: names, sheets,
    /// named items.
    /// </summary>
    private void WriteBook(XmlTextWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        // The four-argument overload takes prefix, local name, namespace and value; the namespace
        // here is null.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), null, RecordTableEnumerator.b("", 2));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
        WriteNameList(writer);
        WriteSheets(writer);
        WriteNamedItems(writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Makes two passes over the names. The first pass only checks that at least one name resolves
    /// to an item, so no empty container element is written. For example, with names ["A","B"]
    /// where only B resolves, the container holds one child whose index attribute is "1".
    /// </summary>
    private void WriteNamedItems(XmlTextWriter writer)
    {
        string[] names = m_ownerBook.GetNames();
        if (names == null || names.Length == 0)
        {
            return;
        }

        int count = names.Length;
        bool hasItems = false;
        for (int index = 0; index < count; index++)
        {
            if (m_ownerBook.GetItem(names[index]) != null)
            {
                hasItems = true;
                break;
            }
        }
        if (!hasItems)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 9));
        for (int itemIndex = 0; itemIndex < count; itemIndex++)
        {
            CellItem3 item = m_ownerBook.GetItem(names[itemIndex]);
            if (item == null)
            {
                continue;
            }

            writer.WriteStartElement(RecordTableEnumerator.b("", 9));
            // The index is the item's position in the names array, not a count of written items,
            // so skipped names leave gaps in the numbering.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), NumberFormatter3.FormatInteger(itemIndex));
            if (item.Attributes != null)
            {
                // The value is cast to string, so a non-string value stored under DataFormat.Text
                // throws InvalidCastException.
                object text = item.Attributes.GetValue(DataFormat.Text);
                if (text != null)
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 9), (string)text);
                }
            }

            if (item.HasRows())
            {
                ArrayList rows = item.Rows;
                int rowCount = rows.Count;
                for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                {
                    RowItem row = (RowItem)rows[rowIndex];
                    writer.WriteStartElement(RecordTableEnumerator.b("", 9));
                    // Row indexes are zero-based, so a row with GetIndex 0 is written as "1".
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 9), NumberFormatter3.FormatInteger(row.GetIndex() + 1));
                    if (row.HasProperties())
                    {
                        ArrayList properties = row.GetProperties();
                        int propertyCount = properties.Count;
                        for (int propertyIndex = 0; propertyIndex < propertyCount; propertyIndex++)
                        {
                            PropertyItem property = (PropertyItem)properties[propertyIndex];
                            writer.WriteStartElement(RecordTableEnumerator.b("", 9));
                            // Here the raw zero-based row index goes to ToCellName together with
                            // the property's column, unlike the row attribute above, which adds
                            // one.
                            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), DateConverter.ToCellName(row.GetIndex(), property.Column));
                            string valueType = null;
                            string valueText = null;
                            // Both out values are always assigned, because every switch branch
                            // sets them before returning.
                            GetValueAttribute(property, out valueType, out valueText);
                            if (valueType != RecordTableEnumerator.b("", 9))
                            {
                                writer.WriteAttributeString(RecordTableEnumerator.b("", 9), valueType);
                            }
                            // The value text becomes a child element, so it must be written after
                            // every attribute of the cell element.
                            writer.WriteElementString(RecordTableEnumerator.b("", 9), valueText);
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Maps the property's value kind to a type string and a text form. Each branch unboxes or
    /// casts the value to the type its kind implies, so a value whose runtime type does not match
    /// throws InvalidCastException.
    /// </summary>
    private void GetValueAttribute(PropertyItem property, out string valueType, out string valueText)
    {
        object value = property.Value;
        ValueKind6 kind = property.GetValueKind();
        switch (kind)
        {
            case ValueKind6.Boolean:
                valueType = RecordTableEnumerator.b("", 7);
                valueText = (bool)value ? RecordTableEnumerator.b("", 7) : RecordTableEnumerator.b("", 7);
                return;

            case ValueKind6.Number:
            // Decimal shares this branch, so its value must be boxed as a double; a boxed
            // System.Decimal would fail to unbox.
            case ValueKind6.Decimal:
                valueType = RecordTableEnumerator.b("", 7);
                valueText = NumberFormatter3.FormatDouble((double)value);
                return;

            case ValueKind6.Error:
                valueType = RecordTableEnumerator.b("", 7);
                // Error values are turned into text by ErrorFactory.ToText rather than by
                // ToString.
                valueText = ErrorFactory.ToText((CalcError)value);
                return;

            case ValueKind6.String:
                valueType = RecordTableEnumerator.b("", 7);
                valueText = (string)value;
                return;

            default:
                valueType = RecordTableEnumerator.b("", 7);
                // Any other kind falls back to ToString, which throws NullReferenceException when
                // the value is null.
                valueText = value.ToString();
                return;
        }
    }

    /// <summary>
    /// Writes one child element per name, in array order, each carrying the name as an attribute. A
    /// null or empty array writes nothing, not even the container element.
    /// </summary>
    private void WriteNameList(XmlTextWriter writer)
    {
        string[] names = m_ownerBook.GetNames();
        if (names == null || names.Length == 0)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        for (int index = 0; index < names.Length; index++)
        {
            string name = names[index];
            writer.WriteStartElement(RecordTableEnumerator.b("", 7));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 7), name);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Lists each sheet with its name, an optional zero-based index and an optional alias. The
    /// index is written only when GetIndex is between 1 and 65534, and one is subtracted first:
    /// index 3 is written as "2", while 0 and 65535 are left out.
    /// </summary>
    private void WriteSheets(XmlTextWriter writer)
    {
        ArrayList sheets = m_ownerBook.GetSheets();
        // GetSheets is assumed to return a list; a null result would throw here on Count.
        if (sheets.Count == 0)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 12));
        for (int index = 0; index < sheets.Count; index++)
        {
            BufferStream sheet = (BufferStream)sheets[index];
            writer.WriteStartElement(RecordTableEnumerator.b("", 12));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), sheet.GetName());
            if (sheet.GetIndex() < 65535 && sheet.GetIndex() > 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 12), NumberFormatter3.FormatInteger(sheet.GetIndex() - 1));
            }
            string alias = sheet.GetAlias(m_ownerWorkbook.Book.GetContext());
            // An alias that is null or empty produces no attribute.
            if (alias != null && alias != "")
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 12), alias);
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Reads both reference strings first, then writes the attributes, then the sheet list, because
    /// the attributes must come before the list's child elements.
    /// </summary>
    private void WriteSheetBook(XmlTextWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 0));
        string first;
        string second;
        m_ownerBook.GetReferences(out first, out second);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), null, RecordTableEnumerator.b("", 0));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 0), first);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 0), second);
        WriteSheetList(writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Each sheet gets its name attribute, plus a flag attribute for selected and one for hidden,
    /// each written only when it is true. An empty sheet list writes no container.
    /// </summary>
    private void WriteSheetList(XmlTextWriter writer)
    {
        ArrayList sheets = m_ownerBook.GetSheets();
        if (sheets.Count == 0)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        for (int index = 0; index < sheets.Count; index++)
        {
            BufferStream sheet = (BufferStream)sheets[index];
            writer.WriteStartElement(RecordTableEnumerator.b("", 7));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 7), sheet.GetName());
            if (sheet.IsSelected())
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
            }
            if (sheet.IsHidden())
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The chart root gets a prefixed attribute, a fixed attribute and the first reference string,
    /// then the chart sheet list.
    /// </summary>
    private void WriteChartBook(XmlTextWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 10));
        string first;
        string second;
        m_ownerBook.GetReferences(out first, out second);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), null, RecordTableEnumerator.b("", 10));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 10), first);
        WriteChartSheetList(writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Same shape as WriteSheetList, but the flag attributes mark hidden and protected sheets, and
    /// there is no selected flag.
    /// </summary>
    private void WriteChartSheetList(XmlTextWriter writer)
    {
        ArrayList sheets = m_ownerBook.GetSheets();
        if (sheets.Count == 0)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        for (int index = 0; index < sheets.Count; index++)
        {
            BufferStream sheet = (BufferStream)sheets[index];
            writer.WriteStartElement(RecordTableEnumerator.b("", 2));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 2), sheet.GetName());
            if (sheet.IsHidden())
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
            }
            if (sheet.IsProtected())
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    #endregion
}
