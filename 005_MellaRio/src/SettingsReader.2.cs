/*
 * Reads one settings element from an XmlTextReader and applies each recognised child element to a
 * settings record made by the workbook's settings factory. ReadRoot must run first: it sets
 * whitespace handling, adds the expected namespace and name to the reader's name table, and throws
 * SpreadsheetException2 with ErrorCode2.InvalidFormat unless the reader stands on the expected
 * root element. ReadSettings then walks the children, skipping non-elements and unknown names,
 * turns each local name into an index through a lookup table built once and shared, and calls a
 * setter for that index. Numeric children go through ReadInt, which returns -1 when parsing fails
 * so that the setter is not called.
 */
using System.Collections.Generic;
using System.Xml;

internal partial class SettingsReader
{
    /// <summary>
    /// Gives access to the workbook whose settings factory creates the record that ReadSettings
    /// fills.
    /// </summary>
    private WorkbookContext3 context;

    /// <summary>
    /// Set by ReadRoot to the string the reader's name table holds for the expected namespace, so
    /// it can be compared by reference.
    /// </summary>
    private string namespaceUri;

    private string elementName;

    internal SettingsReader(WorkbookContext3 context)
    {
        this.context = context;
    }

    internal void ReadSettings(XmlTextReader r)
    {
        SheetSettings record;
        string text;
        string name;
        int value;
        int index;

        ReadRoot(r);

        // An empty root has no children, so the method returns before making a record or reading
        // further.
        if (r.IsEmptyElement)
        {
            return;
        }

        record = context.Workbook.GetSettingsFactory().CreateSettings();
        // Moves from the root's start tag to its first child; the loop then runs until the root's
        // end tag.
        r.Read();

        while (r.NodeType != XmlNodeType.EndElement)
        {
            // Skips whitespace, comments and processing instructions so the checks below see the
            // next element or the end tag.
            r.MoveToContent();

            if (r.NodeType != XmlNodeType.Element)
            {
                r.Skip();
                continue;
            }

            name = r.LocalName;
            if (name == null)
            {
                r.Skip();
                continue;
            }

            // The table lives in AttributeTables, so only the first call builds it; its capacity
            // of 14 matches its 14 entries.
            if (AttributeTables.SettingsElements == null)
            {
                AttributeTables.SettingsElements = new Dictionary<string, int>(14)
                {
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 0 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 1 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 2 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 3 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 4 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 5 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 6 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 7 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 8 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 9 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 10 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 11 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 12 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 13 }
                };
            }

            // Names not in the table are skipped along with their whole subtree.
            if (!AttributeTables.SettingsElements.TryGetValue(name, out index))
            {
                r.Skip();
                continue;
            }

            // Some setters get more than one index, with text in one case and an integer in the
            // other (1 and 10, 2 and 8, 6 and 7, 5 and 12); when both elements appear, the calls
            // run in document order.
            switch (index)
            {
                case 0:
                    record.SetName(r.ReadElementString());
                    break;
                case 1:
                    record.SetPrimaryValue(r.ReadElementString());
                    break;
                case 2:
                    record.SetSecondaryValue(r.ReadElementString());
                    break;
                case 3:
                    record.SetTitle(r.ReadElementString());
                    break;
                case 4:
                    text = r.ReadElementString();
                    // If the text does not parse, the exception is swallowed and the mode stays
                    // unset; a fractional result is cut toward zero by the int cast, so 2.7
                    // becomes 2.
                    try
                    {
                        record.SetMode((int)ValueFormatter.ParseNumber(text));
                    }
                    catch
                    {
                    }
                    break;
                case 5:
                    value = ReadInt(r);
                    if (value != -1)
                    {
                        record.SetFactor(value);
                    }
                    break;
                case 6:
                    record.SetKind(r.ReadElementString());
                    break;
                case 7:
                    value = ReadInt(r);
                    if (value != -1)
                    {
                        record.SetKind(value);
                    }
                    break;
                case 8:
                    value = ReadInt(r);
                    if (value != -1)
                    {
                        record.SetSecondaryValue(value);
                    }
                    break;
                case 9:
                    value = ReadInt(r);
                    if (value != -1)
                    {
                        record.SetStartValue(value);
                    }
                    break;
                case 10:
                    value = ReadInt(r);
                    if (value != -1)
                    {
                        record.SetPrimaryValue(value);
                    }
                    break;
                case 11:
                    value = ReadInt(r);
                    if (value != -1)
                    {
                        record.SetLimit(value);
                    }
                    break;
                case 12:
                    value = ReadInt(r);
                    if (value != -1)
                    {
                        // The integer is divided by 60 before it is stored, so 90 is stored as
                        // 1.5.
                        record.SetFactor(value / 60d);
                    }
                    break;
                case 13:
                    value = ReadInt(r);
                    if (value != -1)
                    {
                        record.SetIndex(value);
                    }
                    break;
                default:
                    r.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Consumes the current element, returns its text as an int, and returns -1 when parsing
    /// throws; a literal -1 in the document is treated like a bad value and ignored by every
    /// caller.
    /// </summary>
    private int ReadInt(XmlTextReader r)
    {
        int result = -1;
        string value = r.ReadElementString();

        try
        {
            result = ValueFormatter.ParseInt(value);
        }
        catch
        {
            result = -1;
        }

        return result;
    }

    private void ReadRoot(XmlTextReader r)
    {
        // Significant whitespace keeps whitespace inside mixed content but drops indentation
        // between elements.
        r.WhitespaceHandling = WhitespaceHandling.Significant;

        XmlNameTable table = r.NameTable;

        // XmlNameTable.Add returns the stored instance, which is why the check below can compare
        // the namespace with ReferenceEquals against the reader's own stored name.
        namespaceUri = table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));

        elementName = table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));

        // Skips any declaration, comments or whitespace before the root so its node type and names
        // can be checked.
        r.MoveToContent();

        if (r.NodeType != XmlNodeType.Element
            || !ReferenceEquals(r.NamespaceURI, namespaceUri)
            || r.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
        {
            throw new SpreadsheetException2(ErrorCode2.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }
    }
}
