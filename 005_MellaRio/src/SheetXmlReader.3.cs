/*
 * Reads worksheet metadata from XML with an XmlTextReader, turning attributes into entries, cells
 * and builder flags held by sheetBuilder. Each reader walks an element's attributes, then goes
 * back to the element node and either skips it or reads its children. ReadSheetList hands each
 * matching child element to ReadRecordAttributes, which adds an entry to the builder's groups and
 * passes that entry to ReadCellFormat for its own matching children. Attributes with a namespace
 * are ignored throughout.
 */
using System.Collections.Generic;
using System.Xml;

internal partial class SheetXmlReader
{
    private void ReadWorksheetEntry(XmlTextReader reader)
    {
        CellEntry3 entry = null;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // Namespace-qualified attributes, including xmlns declarations, are skipped so
                // that only plain attribute names are compared.
                if (reader.NamespaceURI != "")
                    continue;
                string localName = reader.LocalName;
                if (localName == null)
                    continue;
                if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
                {
                    int styleIndex = CodeTranslator.anin(reader.Value);
                    entry.qmz.ofg = (short)styleIndex;
                    // The same parsed index both sets the short field and selects the record from
                    // entry.qmu whose oga result is stored, so the two stay paired.
                    entry.qmz.ofh = entry.qmu.qmp(styleIndex).oga();
                }
                else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
                {
                    int index = CodeTranslator.anin(reader.Value);
                    // Fetches the entry at the parsed index from the builder, registers it with
                    // the summaries, and gives it a fresh Cell and ColumnRange before any later
                    // attribute writes to them.
                    entry = sheetBuilder.Entries().aqtp(index);
                    sheetBuilder.Summaries().aqto(entry);
                    entry.qmy = new Cell();
                    entry.qmz = new ColumnRange(entry);
                    entry.qnj = index;
                }
                else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
                {
                    entry.qmz.ofi = CodeTranslator.anin(reader.Value);
                }
                else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
                {
                    entry.qmz.ofj = reader.Value;
                }
                else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
                {
                    entry.qmz.ofk = reader.Value;
                }
            }
            // Leaves the last attribute and returns to the element node so the Skip below passes
            // over the whole element.
            reader.MoveToElement();
        }
        reader.Skip();
    }

    private void ReadSheetList(XmlTextReader reader)
    {
        // Handles a self-closing element with no children; Read would otherwise step past it and
        // the loop would read the parent's content.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        // MoveToContent skips whitespace and comments, so each turn either handles a matching
        // element or skips one node until the parent's end tag is reached.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)
                && reader.NodeType == XmlNodeType.Element)
            {
                ReadRecordAttributes(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the parent's end tag, leaving the reader on the next sibling.
        reader.ReadEndElement();
    }

    private void ReadRecordAttributes(XmlTextReader reader)
    {
        EntryList groups = sheetBuilder.Groups();
        CellEntry3 entry = null;
        string name = null;
        Cell cell = null;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                    continue;
                string localName = reader.LocalName;
                if (localName == null)
                    continue;
                // The name-to-index table is built once on first use and stored statically, so
                // later calls only look names up; names not in it are ignored.
                if (LookupTables.bccn == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 0);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 1);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 2);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 3);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 4);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 5);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 6);
                    LookupTables.bccn = dictionary;
                }
                int attributeIndex;
                if (!LookupTables.bccn.TryGetValue(localName, out attributeIndex))
                    continue;
                switch (attributeIndex)
                {
                    case 0:
                        // The name is applied only if this attribute comes before the one handled
                        // in case 1, because case 1 copies it when it builds the cell.
                        name = reader.Value;
                        break;
                    case 1:
                        int index = CodeTranslator.anin(reader.Value);
                        entry = new CellEntry3();
                        entry.qmr = groups;
                        entry.qna = sheetBuilder.Entries().aqtp(index);
                        // Receives the group count before the entry is attached.
                        entry.qnu(groups.Count());
                        groups.Attach(entry);
                        entry.qnu(true);
                        entry.qmy = new Cell();
                        cell = entry.qmy;
                        if (name != null)
                            cell.adlk = name;
                        cell.adll = entry;
                        cell.adll.qog(CodeTranslator.anin(reader.Value));
                        break;
                    case 2:
                        // cell is assigned only in case 1, so cases 2 to 6 rely on that attribute
                        // appearing first.
                        cell.adlg = CodeTranslator.anin(reader.Value);
                        break;
                    case 3:
                        int result;
                        // A value that does not parse as an int falls back to zero: "12" gives 12
                        // and "abc" gives 0.
                        if (int.TryParse(reader.Value, out result))
                            cell.adlh = result;
                        else
                            cell.adlh = 0;
                        break;
                    case 4:
                        cell.adli = CodeTranslator.anip(reader.Value);
                        // The value parsed by anip is cast to int and used as a lookup key through
                        // the parent context, and the result is stored next to it.
                        cell.adlj = context.Parent.afos().tdd((int)cell.adli);
                        break;
                    case 5:
                        cell.adle = CodeTranslator.ParseHorizontalAlignment(reader.Value);
                        break;
                    case 6:
                        cell.adlf = CodeTranslator.ParseFunction(reader.Value);
                        break;
                }
            }
            reader.MoveToElement();
        }
        // With a Default present, a reference is registered on the current cell's qmu and pointed
        // at the last group index: with three groups it gets 2. Its Parent is the entry from case
        // 1, or null if that attribute was absent.
        if (sheetBuilder.Default() != null)
        {
            CellReference2 reference = new CellReference2(sheetBuilder.CurrentCell.qmu);
            sheetBuilder.CurrentCell.qmu.qmo(reference);
            reference.ogc(sheetBuilder.Groups().Count() - 1);
            reference.Parent = entry;
        }
        // Checked after MoveToElement, because IsEmptyElement reads false while the reader is on
        // an attribute.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)
                && reader.NodeType == XmlNodeType.Element)
            {
                // Child elements that match are read against the entry built above, so they attach
                // their formats to this record.
                ReadCellFormat(reader, entry);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadWorkbookProperties(XmlTextReader reader)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                    continue;
                string localName = reader.LocalName;
                if (localName == null)
                    continue;
                // String attributes go to sheetBuilder.Text, and the boolean flags are parsed with
                // ankq into the builder's properties.
                if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                    sheetBuilder.Text(reader.Value);
                else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                    sheetBuilder.Visible = CodeTranslator.ankq(reader.Value);
                else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                    sheetBuilder.Dirty = CodeTranslator.ankq(reader.Value);
                else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                    sheetBuilder.Hidden = CodeTranslator.ankq(reader.Value);
                else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                    sheetBuilder.Collapsed = CodeTranslator.ankq(reader.Value);
                else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                    sheetBuilder.Filtered = CodeTranslator.ankq(reader.Value);
            }
            reader.MoveToElement();
        }
        // Any child content of this element is skipped, so only its attributes take effect.
        reader.Skip();
    }
}
