/*
 * Parses XML elements that describe cell number formats and turns each one into a registered
 * FormatEntry. ReadSheet handles the date and time variant, ReadRows handles number and
 * percentage, and ReadCellEntries handles currency. Each of these creates an entry, registers it
 * with the workbook, walks the child elements of the current element and stores the settings it
 * finds on the entry or the workbook. When the walk ends, it fixes the cell type, pairs the entry
 * with its joined text in this.entries and adds the format code to the workbook.
 * ReadItemProperties and TryReadOptionalElement are helpers built on the same loop.
 */
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
    /// <summary>
    /// Expects the reader on the start tag of a format element. Read steps inside, the loop runs
    /// until the matching end tag, and ReadEndElement consumes that end tag. withTime and the
    /// isLong flag gathered here together decide the final cell type.
    /// </summary>
    private void ReadSheet(XmlTextReader reader, bool withTime)
    {
        // The entry is registered before any child is read, so style records added inside the loop
        // refer to an entry the collection already holds.
        FormatEntry cursor = new FormatEntry(this.workbook.GetFormatEntries());
        this.workbook.GetFormatEntries().Register(cursor);
        // This type is provisional; it is always replaced after the loop by one of four date
        // types.
        cursor.SetCellType(CellType.ShortDateTime);
        bool isLong = false;
        // Collects text pieces from child elements and joins them with a separator. For pieces "a"
        // and "b" the result is "a", then the separator, then "b".
        StringBuilder stringBuilder = new StringBuilder(20);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace and comments, and any remaining non-element
            // node is skipped so the loop always moves forward.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.GetString("", 13))
            {
                string name = this.ReadAttributeValue(reader);
                if (name != null)
                {
                    // A null attribute keeps the previous flag; any value other than the compared
                    // string marks the format as long.
                    isLong = name != RecordTableEnumerator.GetString("", 13);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 13))
            {
                this.ReadElement(reader, cursor);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 13))
            {
                string text = this.ReadAttributeValue(reader);
                if (text != null)
                {
                    // The separator is added only between pieces, never before the first one.
                    if (stringBuilder.Length > 0)
                        stringBuilder.Append(RecordTableEnumerator.GetString("", 13));
                    stringBuilder.Append(text);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 13) && !reader.IsEmptyElement)
            {
                // Nested cell elements go into a fresh ElementBuilder, which is then stored as a
                // style record tied to cursor. An empty element with this name fails the condition
                // above and falls through to Skip.
                ElementBuilder fontData = new ElementBuilder(this.workbook, this.workbook);
                this.ReadCellElements(reader, fontData, null);
                this.workbook.GetStyleRecords().AddRecord(cursor, fontData);
            }
            else
            {
                // Skip moves past an unknown element together with all its children, which keeps
                // the loop at one nesting level.
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // Example: isLong true with withTime false gives LongDate; isLong false with withTime true
        // gives ShortDateTime.
        if (isLong)
        {
            cursor.SetCellType(withTime ? CellType.LongDateTime : CellType.LongDate);
        }
        else
        {
            cursor.SetCellType(withTime ? CellType.ShortDateTime : CellType.ShortDate);
        }
        // If no text pieces were found, the entry is stored with an empty string.
        this.entries.Add(cursor, stringBuilder.ToString());
        this.workbook.AddFormatCode(cursor.GetFormatCode());
    }

    /// <summary>
    /// Reads a number format. When isPercentage is true the entry ends as Percentage whatever its
    /// children contain; otherwise the type is chosen from the title and a scan of the style
    /// records.
    /// </summary>
    private void ReadRows(XmlTextReader reader, bool isPercentage)
    {
        FormatEntry cursor = new FormatEntry(this.workbook.GetFormatEntries());
        this.workbook.GetFormatEntries().Register(cursor);
        cursor.SetCellType(CellType.Number);
        if (isPercentage)
        {
            cursor.SetCellType(CellType.Percentage);
        }
        // Holds a default until a matching child is read; the assignment below has no null check,
        // so a missing attribute can leave title null when it reaches ToCellType.
        string title = RecordTableEnumerator.GetString("", 10);
        StringBuilder stringBuilder = new StringBuilder(20);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.GetString("", 10))
            {
                title = this.ReadAttributeValue(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 10))
            {
                string style = this.ReadAttributeValue(reader);
                if (style != null)
                {
                    cursor.SetLongStyle(style != RecordTableEnumerator.GetString("", 10));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 10))
            {
                this.ReadElement(reader, cursor);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 10))
            {
                // Each part flag is set before its children are read into the part that the entry
                // returns.
                cursor.SetHasExponent(true);
                this.ReadChildren(reader, cursor.GetExponentPart());
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 10))
            {
                cursor.SetHasFraction(true);
                this.ReadChildren(reader, cursor.GetFractionPart());
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 10))
            {
                cursor.SetHasNumber(true);
                // Precision and the leading and trailing group parts come from a nested element
                // handled by ReadItemProperties.
                this.ReadItemProperties(reader, cursor);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 10))
            {
                string text = this.ReadAttributeValue(reader);
                if (text != null)
                {
                    if (stringBuilder.Length > 0)
                        stringBuilder.Append(RecordTableEnumerator.GetString("", 10));
                    stringBuilder.Append(text);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 10) && !reader.IsEmptyElement)
            {
                ElementBuilder fontData = new ElementBuilder(this.workbook, this.workbook);
                this.ReadCellElements(reader, fontData, null);
                this.workbook.GetStyleRecords().AddRecord(cursor, fontData);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 10))
            {
                string value = this.ReadAttributeValue(reader);
                if (value != null)
                {
                    // This option is set on the workbook, not on the entry, so a later format
                    // element can overwrite it.
                    this.workbook.SetFormatOption(ValueConverter2.ParseInt(value));
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // The scan looks for a style record that points at this exact entry (reference equality),
        // has text properties and is of kind Default. A match clears implicitNumFmt, and the flag
        // is passed to ToCellType.
        bool implicitNumFmt = true;
        StyleRecordCollection gRecords = this.workbook.GetStyleRecords();
        for (int index = 0; index < gRecords.Count; ++index)
        {
            CellXfData gRecord = gRecords.GetRecord(index);
            if (ReferenceEquals(gRecord.GetFormatEntry(), cursor)
                && gRecord.GetTextProperties() != null
                && gRecord.GetKind() == RecordKind.Default)
            {
                implicitNumFmt = false;
                break;
            }
        }
        // The percentage type is set again here because the loop calls above can change the entry
        // after it was first set.
        if (isPercentage)
        {
            cursor.SetCellType(CellType.Percentage);
        }
        else
        {
            cursor.SetCellType(ValueConverter2.ToCellType(implicitNumFmt, title));
        }
        this.entries.Add(cursor, stringBuilder.ToString());
        this.workbook.AddFormatCode(cursor.GetFormatCode());
    }

    /// <summary>
    /// An empty element is skipped and leaves the entry unchanged. Otherwise the method reads
    /// precision and fills the leading and trailing group parts of entry.
    /// </summary>
    private void ReadItemProperties(XmlTextReader reader, FormatEntry entry)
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
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // A null attribute value leaves the current precision unchanged.
            if (reader.LocalName == RecordTableEnumerator.GetString("", 19))
            {
                string value = this.ReadAttributeValue(reader);
                if (value != null)
                {
                    entry.SetPrecision(ValueConverter2.ParseInt(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 19))
            {
                this.ReadChildren(reader, entry.GetLeadingGroup().GetPart());
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 19))
            {
                this.ReadChildren(reader, entry.GetTrailingGroup().GetPart());
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Returns true only if at least one non-empty child with the matching name was read into
    /// context. It returns false for an empty element and for an element without such a child;
    /// every other node is skipped.
    /// </summary>
    private bool TryReadOptionalElement(XmlTextReader reader, ElementContext context)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return false;
        }
        bool found = false;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element
                && reader.LocalName == RecordTableEnumerator.GetString("", 11)
                && !reader.IsEmptyElement)
            {
                this.ReadElement(reader, context);
                found = true;
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return found;
    }

    /// <summary>
    /// Reads a currency format. str and text1 feed BuildCurrency, text2 holds the symbol text, and
    /// applySymbol controls whether the symbol is also set on the entry's wrapper.
    /// </summary>
    private void ReadCellEntries(XmlTextReader reader, bool applySymbol)
    {
        FormatEntry entry = new FormatEntry(this.workbook.GetFormatEntries());
        this.workbook.GetFormatEntries().Register(entry);
        entry.SetCellType(CellType.Currency);
        string str = RecordTableEnumerator.GetString("", 1);
        string text1 = RecordTableEnumerator.GetString("", 1);
        string text2 = RecordTableEnumerator.GetString("", 1);
        StringBuilder stringBuilder = new StringBuilder(20);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.GetString("", 1))
            {
                // str and text1 are assigned without a null check, so either one can reach
                // BuildCurrency as null.
                str = this.ReadAttributeValue(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 1))
            {
                text1 = this.ReadAttributeValue(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 1))
            {
                string style = this.ReadAttributeValue(reader);
                if (style != null)
                {
                    entry.SetLongStyle(style != RecordTableEnumerator.GetString("", 1));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 1))
            {
                this.ReadElement(reader, entry);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 1))
            {
                string value = this.ReadAttributeValue(reader);
                if (value != null)
                {
                    // Minimum digits and precision are parsed only when the attribute is present;
                    // otherwise the entry keeps its values.
                    entry.SetMinDigits(ValueConverter2.ParseInt(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 1))
            {
                string value = this.ReadAttributeValue(reader);
                if (value != null)
                {
                    entry.SetPrecision(ValueConverter2.ParseInt(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 1))
            {
                string value = this.ReadAttributeValue(reader);
                if (value != null)
                {
                    this.workbook.SetFormatOption(ValueConverter2.ParseInt(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 1))
            {
                string text = this.ReadAttributeValue(reader);
                if (text != null)
                {
                    if (stringBuilder.Length > 0)
                        stringBuilder.Append(RecordTableEnumerator.GetString("", 1));
                    stringBuilder.Append(text);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 1))
            {
                string symbol = this.ReadAttributeValue(reader);
                if (symbol != null)
                {
                    // text2 changes only when a value is present, so its default remains
                    // otherwise.
                    text2 = symbol;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 1) && !reader.IsEmptyElement)
            {
                ElementBuilder fontData = new ElementBuilder(this.workbook, this.workbook);
                this.ReadCellElements(reader, fontData, null);
                this.workbook.GetStyleRecords().AddRecord(entry, fontData);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 1))
            {
                // The sub-format part is filled first and then flagged as present on the entry.
                this.ReadChildren(reader, entry.GetSubFormat());
                entry.SetHasSubFormat(true);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // Runs after the loop so that it sees the last value read for each setting.
        entry.SetCurrency(ValueConverter2.BuildCurrency(str, text1, applySymbol, text2));
        if (applySymbol && text2 != null)
        {
            // An existing wrapper is reused and a new one is created only when needed; either way,
            // the parsed symbol is then set on it.
            if (entry.GetWrapper() == null)
            {
                entry.SetWrapper(new ItemWrapper(entry));
            }
            entry.GetWrapper().SetSymbol(ValueConverter2.ParseSymbol(text2));
        }
        // The entry is stored with its joined text, and its format code is added to the workbook
        // afterwards.
        this.entries.Add(entry, stringBuilder.ToString());
        this.workbook.AddFormatCode(entry.GetFormatCode());
    }
}
