/// <summary>
/// Loads sheet XML into cells. ReadSheetData has ReadRoot check the root element, then passes each
/// child with the expected cell name to ReadCell and skips the rest. ReadCell reads the address
/// attribute, creates a cell through the factory when a format attribute is present, and hands each
/// child in the value namespace to SetCellValue by local name and text. SetCellValue converts the
/// text to a date, int, double or bool and stores it on the cell or by address, falling back to the
/// raw text on unknown names or any exception. ReadRoot runs first because it sets the namespace
/// fields that later comparisons use.
/// </summary>
internal class CellXmlReader
{
    private LinkTable linkTable;
    /// <summary>
    /// Both namespace fields hold strings interned into the current reader's name table by
    /// ReadRoot, so they are only meaningful for that reader.
    /// </summary>
    private string rootNamespace;
    private string valueNamespace;
    /// <summary>
    /// Taken from the link table's host in the constructor; it receives every value whose cell
    /// object was not created up front.
    /// </summary>
    private CellFactory cellFactory;

    internal CellXmlReader(LinkTable linkTable)
    {
        this.linkTable = linkTable;
        cellFactory = this.linkTable.Host.afnh().tds();
    }

    internal void ReadSheetData(System.Xml.XmlTextReader reader)
    {
        ReadRoot(reader);
        // An empty root has no child nodes and no end tag, so the loop below must not run.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // Steps from the root start tag to its first child; the loop then stops at the root's end
        // tag without consuming it.
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            // Skips whitespace, comments and processing instructions so the checks below see an
            // element or the end tag.
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element
                && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
            {
                ReadCell(reader);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    internal void ReadCell(System.Xml.XmlTextReader reader)
    {
        string address = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        // A cell element with no address or no content is passed over whole.
        if (reader.IsEmptyElement || address == null || address.Length == 0)
        {
            reader.Skip();
            return;
        }
        // Stays null without a format attribute; values then go to the factory by address instead
        // of to a cell object.
        Cell2 cell = null;
        string format = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        if (format != null)
        {
            cell = cellFactory.mfp(address, format);
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element
                && object.ReferenceEquals((object)reader.NamespaceURI, (object)valueNamespace))
            {
                string typeName = reader.LocalName;
                string value = ValueFormatter.anfq(reader.ReadElementString());
                SetCellValue(cell, address, value, typeName);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the cell's end tag so ReadSheetData resumes at the next sibling.
        reader.ReadEndElement();
    }

    private void SetCellValue(Cell2 cell, string address, string value, string typeName)
    {
        try
        {
            int typeIndex;
            if (typeName != null)
            {
                // The name table is built once and kept in a static field shared by every reader.
                if (LookupTables.bcej == null)
                {
                    System.Collections.Generic.Dictionary<string, int> types = new System.Collections.Generic.Dictionary<string, int>(8);
                    types.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 0);
                    types.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 1);
                    types.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 2);
                    types.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 3);
                    types.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 4);
                    types.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 5);
                    types.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 6);
                    types.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 7);
                    LookupTables.bcej = types;
                }
                if (LookupTables.bcej.TryGetValue(typeName, out typeIndex))
                {
                    // Index 0 parses a date, 1 to 3 an int, 4 and 5 a double, 6 a bool; 7 has no
                    // case and falls through to storing the text.
                    switch (typeIndex)
                    {
                        case 0:
                            {
                                System.DateTime date = System.DateTime.ParseExact(value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), System.Globalization.CultureInfo.InvariantCulture);
                                if (cell != null)
                                {
                                    cell.meq((object)date);
                                }
                                else
                                {
                                    cellFactory.mfo(address, date);
                                }
                                return;
                            }
                        case 1:
                        case 2:
                        case 3:
                            {
                                int number = ValueFormatter.anhc(value);
                                if (cell != null)
                                {
                                    cell.meq((object)number);
                                }
                                else
                                {
                                    cellFactory.mfo(address, number);
                                }
                                return;
                            }
                        case 4:
                        case 5:
                            {
                                double real = ValueFormatter.anhb(value);
                                if (cell != null)
                                {
                                    cell.meq((object)real);
                                }
                                else
                                {
                                    cellFactory.mfo(address, real);
                                }
                                return;
                            }
                        case 6:
                            {
                                bool flag = value.ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                                if (cell != null)
                                {
                                    cell.meq((object)flag);
                                }
                                else
                                {
                                    cellFactory.mfo(address, flag);
                                }
                                return;
                            }
                    }
                }
            }
            if (cell != null)
            {
                cell.meq((object)value);
            }
            else
            {
                cellFactory.mfo(address, value);
            }
        }
        catch
        {
            // Any exception, e.g. text "abc" under a date name failing ParseExact, ends here and
            // the raw text is stored instead.
            if (cell != null)
            {
                cell.meq((object)value);
            }
            else
            {
                cellFactory.mfo(address, value);
            }
        }
    }

    private void ReadRoot(System.Xml.XmlTextReader reader)
    {
        // With no resolver, external entities and DTD references are not fetched.
        reader.XmlResolver = null;
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
        System.Xml.XmlNameTable nameTable = reader.NameTable;
        rootNamespace = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        valueNamespace = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        reader.MoveToContent();
        // Anything other than the expected root element in the root namespace is rejected as an
        // invalid format.
        if (reader.NodeType != System.Xml.XmlNodeType.Element
            || !object.ReferenceEquals((object)reader.NamespaceURI, (object)rootNamespace)
            || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
        {
            throw new SpreadsheetException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }
    }
}
