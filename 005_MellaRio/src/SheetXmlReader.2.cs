/*
 * Reads several sheet XML sections into shared state on sheetBuilder. ReadHeaderItems and
 * ReadFooterItems attach entries to the builder's Footers and Headers lists. ReadRowList and
 * ReadRowRecords then build one int array per "col" element, stored in ColumnIndexes and
 * ColumnFields. Each array is 4 plus the current count of the matching list long, so those lists
 * must be filled first; if they are not, later writes past the end are dropped by the range
 * checks. ReadColumnBounds fills slot 2 and the per-item slots from child elements, and
 * ReadContainer passes matching children on to ReadWorksheetEntry.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Base;
using MellaRio.Base.Collections;
using MellaRio.Base.Drawing;
using MellaRio.Base.Model;
using MellaRio.Base.Model.Strings;
using MellaRio.Base.OOXML;
using MellaRio.Base.Security;
using MellaRio.Base.Style;
using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.HashValues;
using MellaRio.Core.Spreadsheet.Querying;
using MellaRio.Core.Spreadsheet.QueryTables;
using MellaRio.Core.Spreadsheet.Rendering;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Styles;
using MellaRio.Core.Spreadsheet.Validation;

internal partial class SheetXmlReader
{
    /// <summary>
    /// Fills the list returned by sheetBuilder.Footers() with one entry per child "cols" element;
    /// ReadRowList later sizes its arrays from this list's Count.
    /// </summary>
    private void ReadHeaderItems(XmlTextReader reader)
    {
        EntryList items = sheetBuilder.Footers();
        // A self-closing element has no children or end tag, so it is skipped whole and the list
        // stays unchanged.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Steps into the first child; the loop runs until the parent's end tag, and every branch
        // ends in Skip so each child is consumed.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == "cols" && reader.NodeType == XmlNodeType.Element)
            {
                int num = CodeTranslator.ParseInt(reader.GetAttribute("id"));
                // On a match, a fresh CellEntry3 replaces CurrentCell with Index -2 and Kind
                // Footer, and whatever sheetBuilder.Default() returns afterwards is attached
                // instead of a looked-up entry.
                if (reader.GetAttribute(RecordTableEnumerator.b("", 19)) == RecordTableEnumerator.b("", 19))
                {
                    sheetBuilder.CurrentCell = new CellEntry3(sheetBuilder, sheetBuilder.Groups());
                    sheetBuilder.CurrentCell.Index = -2;
                    sheetBuilder.CurrentCell.Kind = ContentKind2.Footer;
                    items.Attach(sheetBuilder.Default());
                }
                else
                {
                    // Otherwise the entry is looked up by the parsed "id", stamped with that
                    // index, attached, and kept in itemInfo, so itemInfo holds the last looked-up
                    // entry.
                    CellEntry3 entry = sheetBuilder.Entries().GetEntry(num);
                    entry.Index = num;
                    items.Attach(entry);
                    itemInfo = entry;
                }
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the parent's closing tag so the caller resumes after this section.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Builds ColumnIndexes, one int array per "col" child: slot 0 holds min, slot 1 the parsed
    /// customWidth code, slot 2 the bound set by ReadColumnBounds, slot 3 bit flags, and slots 4
    /// onward per-item values.
    /// </summary>
    private void ReadRowList(XmlTextReader reader)
    {
        ArrayList list = new ArrayList();
        // The new list is published before the empty-element check, so a self-closing element
        // still leaves an empty list rather than the previous one.
        sheetBuilder.ColumnIndexes = list;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == "col" && reader.NodeType == XmlNodeType.Element)
            {
                // One slot per entry in Footers follows the four fixed slots; with three footer
                // entries the array has 7 slots.
                int num = 4 + sheetBuilder.Footers().Count();
                int[] item = new int[num];
                for (int i = 4; i < num; i++)
                {
                    // Per-item slots start at 0x7fff and keep it unless a later step overwrites
                    // them.
                    item[i] = 0x7fff;
                }
                // The array is added before it is filled, so later writes are visible through the
                // list and the last element of the list is this array itself.
                list.Add(item);
                if (sheetBuilder.Default() != null && sheetBuilder.Default().Kind == ContentKind2.Footer)
                {
                    // Flag 0x1000 marks a row read while the builder's Default() entry is of Kind
                    // Footer.
                    item[3] |= 0x1000;
                }
                string style = reader.GetAttribute("s");
                if (style != null)
                {
                    // The style is shifted left one bit so bit 0 stays free for the visible-count
                    // flag; s="3" adds 6 to slot 3.
                    item[3] |= CodeTranslator.ParseInt(style) << 1;
                }
                string attribute = reader.GetAttribute("customWidth");
                if (attribute != null)
                {
                    item[1] = (int)CodeTranslator.ParseCode(attribute);
                    if (attribute == RecordTableEnumerator.b("", 8))
                    {
                        item[3] |= 0xa00;
                        if (sheetBuilder.Entries().CountVisible() > 1)
                        {
                            item[3] |= 1;
                        }
                    }
                    else if (attribute == RecordTableEnumerator.b("", 8))
                    {
                        // This branch assigns rather than ORs, dropping the 0x1000 and style bits
                        // already set.
                        item[3] = 0x2000;
                    }
                    else if (attribute == RecordTableEnumerator.b("", 8))
                    {
                        item[3] |= 0x200;
                    }
                    // For any value other than the compared one, the 0x7fff defaults are reset to
                    // 0.
                    if (attribute != RecordTableEnumerator.b("", 8))
                    {
                        for (int i = 4; i < num; i++)
                        {
                            item[i] = 0;
                        }
                    }
                }
                string minimum = reader.GetAttribute("min");
                int index = 0;
                if (minimum != null)
                {
                    index = CodeTranslator.ParseInt(minimum);
                }
                item[0] = index;
                if (index > 0)
                {
                    ArrayList rows = sheetBuilder.ColumnIndexes;
                    int count = rows.Count;
                    // Because this array is already the last in the list, the record before it is
                    // at count - 2; with only one record, previous is this array and the copy
                    // changes nothing.
                    int[] previous = count > 1 ? (int[])rows[count - 2] : (int[])rows[count - 1];
                    // Copies the first min per-item values from the previous record, stopping at
                    // the shorter array; with min=2 slots 4 and 5 are inherited.
                    for (int i = 0; i < index && 4 + i < item.Length && 4 + i < previous.Length; i++)
                    {
                        item[4 + i] = previous[4 + i];
                    }
                }
                // Child elements then fill slots from 4 + min onward and set slot 2.
                ReadColumnBounds(reader, item, index);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Writes the parsed "ndx" of each matching child into values, starting at slot 4 + values[0],
    /// and counts them.
    /// </summary>
    private void ReadColumnBounds(XmlTextReader reader, int[] values, int count)
    {
        int num4 = 4;
        int num = 0;
        int num2 = values[0];
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Reference equality works because XmlTextReader atomizes names through its NameTable;
            // mainNamespaceUri must be the atomized string from that same table.
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, this.mainNamespaceUri)
                && reader.LocalName == "cols"
                && reader.NodeType == XmlNodeType.Element)
            {
                num++;
                string attribute = reader.GetAttribute("ndx");
                // Positions outside the array are counted but not written; a missing "ndx" writes
                // 0.
                int position = num4 + num2;
                if (position >= 0 && position < values.Length)
                {
                    values[position] = attribute == null ? 0 : CodeTranslator.ParseInt(attribute);
                }
                num4++;
            }
            reader.Skip();
        }
        reader.ReadEndElement();
        // Slot 2 becomes min plus the number of matching children; with min=2 and three children
        // slots 6 to 8 are written and slot 2 is 5. A self-closing element returns early and
        // leaves slot 2 untouched.
        values[2] = num + num2;
    }

    /// <summary>
    /// Mirrors ReadRowList for ColumnFields, sized from Headers() and flagged against Kind Header;
    /// here the per-item slots start at 0, not 0x7fff.
    /// </summary>
    private void ReadRowRecords(XmlTextReader reader)
    {
        ArrayList list = new ArrayList();
        sheetBuilder.ColumnFields = list;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == "col" && reader.NodeType == XmlNodeType.Element)
            {
                int num = 4 + sheetBuilder.Headers().Count();
                int[] item = new int[num];
                list.Add(item);
                if (sheetBuilder.Default() != null && sheetBuilder.Default().Kind == ContentKind2.Header)
                {
                    item[3] |= 0x1000;
                }
                string style = reader.GetAttribute("s");
                if (style != null)
                {
                    item[3] |= CodeTranslator.ParseInt(style) << 1;
                }
                string attribute = reader.GetAttribute("customWidth");
                if (attribute != null)
                {
                    item[1] = (int)CodeTranslator.ParseCode(attribute);
                    if (attribute == RecordTableEnumerator.b("", 19))
                    {
                        item[3] |= 0xa00;
                        if (sheetBuilder.Entries().CountVisible() > 1)
                        {
                            item[3] |= 1;
                        }
                    }
                    else if (attribute == RecordTableEnumerator.b("", 19))
                    {
                        item[3] = 0x2000;
                    }
                    else if (attribute == RecordTableEnumerator.b("", 19))
                    {
                        item[3] |= 0x200;
                    }
                    if (attribute != RecordTableEnumerator.b("", 19))
                    {
                        for (int i = 4; i < num; i++)
                        {
                            item[i] = 0;
                        }
                    }
                }
                // Unlike ReadRowList, the value stored in slot 0 comes from a differently resolved
                // attribute name.
                string minimum = reader.GetAttribute(RecordTableEnumerator.b("", 19));
                int index = 0;
                if (minimum != null)
                {
                    index = CodeTranslator.ParseInt(minimum);
                }
                item[0] = index;
                if (index > 0)
                {
                    ArrayList rows = sheetBuilder.ColumnFields;
                    int count = rows.Count;
                    int[] previous = count > 1 ? (int[])rows[count - 2] : (int[])rows[count - 1];
                    for (int i = 0; i < index && 4 + i < item.Length && 4 + i < previous.Length; i++)
                    {
                        item[4 + i] = previous[4 + i];
                    }
                }
                ReadColumnBounds(reader, item, index);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Copies an attribute from each matching child into values sequentially from slot 4.
    /// </summary>
    private void ReadColumnAttributes(XmlTextReader reader, int[] values)
    {
        int num = 4;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, this.mainNamespaceUri)
                && reader.LocalName == RecordTableEnumerator.b("", 9)
                && reader.NodeType == XmlNodeType.Element)
            {
                // Children lacking the attribute do not advance the slot, and values beyond the
                // array's length are dropped.
                if (reader.GetAttribute(RecordTableEnumerator.b("", 9)) != null && num < values.Length)
                {
                    values[num] = CodeTranslator.ParseInt(reader.GetAttribute(RecordTableEnumerator.b("", 9)));
                    num++;
                }
            }
            reader.Skip();
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Mirror of ReadHeaderItems that fills sheetBuilder.Headers(), marking a new CurrentCell as
    /// Kind Header; ReadRowRecords sizes its arrays from this list.
    /// </summary>
    private void ReadFooterItems(XmlTextReader reader)
    {
        EntryList items = sheetBuilder.Headers();
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", 8) && reader.NodeType == XmlNodeType.Element)
            {
                int num = CodeTranslator.ParseInt(reader.GetAttribute(RecordTableEnumerator.b("", 8)));
                if (reader.GetAttribute(RecordTableEnumerator.b("", 8)) == RecordTableEnumerator.b("", 8))
                {
                    sheetBuilder.CurrentCell = new CellEntry3(sheetBuilder, sheetBuilder.Groups());
                    sheetBuilder.CurrentCell.Index = -2;
                    sheetBuilder.CurrentCell.Kind = ContentKind2.Header;
                    items.Attach(sheetBuilder.Default());
                }
                else
                {
                    CellEntry3 entry = sheetBuilder.Entries().GetEntry(num);
                    entry.Index = num;
                    items.Attach(entry);
                    itemInfo = entry;
                }
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Walks the children of a container element and hands each matching child to
    /// ReadWorksheetEntry, skipping all others.
    /// </summary>
    private void ReadContainer(XmlTextReader reader)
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
            if (reader.LocalName == RecordTableEnumerator.b("", 12) && reader.NodeType == XmlNodeType.Element)
            {
                // No Skip follows this call, so the loop only advances if ReadWorksheetEntry
                // consumes the element itself.
                ReadWorksheetEntry(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }
}
