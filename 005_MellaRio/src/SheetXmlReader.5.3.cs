/*
 * Reads XML element trees into ChartObject items for the workbook held in workbook2. ReadEntry,
 * ReadGroup and ReadCell each create a ChartObject, register it through workbook2.puc().kri, and
 * then walk the child elements with the same loop: non-element nodes and unmatched names are
 * skipped, and matched names are read as string values, nested formats or child lists. After the
 * closing tag they set the item's final ObjectFlag, store the joined text in attributeCache and
 * pass item.aien() to workbook2.ptk. ReadChildren recursively fills nested items, and ReadItemFlag
 * hands matching children to ReadExtension and reports whether any were found. Each method expects
 * the reader to be on its start element and leaves it just past the matching end element.
 */
using System.Text;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
    private void ReadEntry(XmlTextReader reader, bool alternate)
    {
        // The item is registered with the workbook before any children are read, so everything
        // parsed below attaches to an object the workbook already holds.
        ChartObject item = new ChartObject(workbook2.puc());
        workbook2.puc().kri(item);
        // Initial flag only; it is replaced after the end element by one of four values chosen
        // from flag and alternate.
        item.aieo((ObjectFlag)69);
        bool flag = false;
        StringBuilder stringBuilder = new StringBuilder(20);
        // Moves from the start element onto its first child; the loop runs until the parent's end
        // element becomes the current node.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Whitespace, comments and other non-element nodes are skipped. Every branch must
            // consume its node, otherwise the loop would not advance.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 6))
            {
                string text = ReadStringValue(reader);
                // A missing value leaves flag unchanged; any value that differs from the compared
                // string sets it to true.
                if (text != null)
                {
                    flag = text != RecordTableEnumerator.b("", 6);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 6))
            {
                ParseElement(reader, item);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 6))
            {
                string text2 = ReadStringValue(reader);
                if (text2 != null)
                {
                    // The separator goes only between values, so values "A" then "B" give "A",
                    // separator, "B". With no values the cache receives an empty string.
                    if (stringBuilder.Length > 0)
                    {
                        stringBuilder.Append(RecordTableEnumerator.b("", 6));
                    }
                    stringBuilder.Append(text2);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 6) && !reader.IsEmptyElement)
            {
                CellFormat5 format = new CellFormat5(workbook2, workbook2);
                ReadSheetProperties(reader, format, null);
                // The format read from the element is tied to this item in the workbook's entry
                // collection.
                workbook2.pud().aicn(item, format);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the parent's end element so the caller continues with the next sibling.
        reader.ReadEndElement();
        if (flag)
        {
            // flag true gives 70 when alternate and 72 otherwise; flag false gives 69 or 71.
            item.aieo(alternate ? (ObjectFlag)70 : (ObjectFlag)72);
        }
        else
        {
            item.aieo(alternate ? (ObjectFlag)69 : (ObjectFlag)71);
        }
        // Each item gets exactly one entry, even when no text was collected.
        attributeCache.Add(item, stringBuilder.ToString());
        workbook2.ptk(item.aien());
    }

    private void ReadGroup(XmlTextReader reader, bool alternate)
    {
        ChartObject item = new ChartObject(workbook2.puc());
        workbook2.puc().kri(item);
        item.aieo((ObjectFlag)40);
        if (alternate)
        {
            // The alternate form is marked right away and marked again after the loop, where the
            // non-alternate form takes its flag from akpo instead.
            item.aieo((ObjectFlag)43);
        }
        // Default used by akpo when the element supplies no value; a present element replaces it
        // even with a null result.
        string text = RecordTableEnumerator.b("", 18);
        StringBuilder stringBuilder = new StringBuilder(20);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 18))
            {
                text = ReadStringValue(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 18))
            {
                string text2 = ReadStringValue(reader);
                if (text2 != null)
                {
                    item.aiey(text2 != RecordTableEnumerator.b("", 18));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 18))
            {
                ParseElement(reader, item);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 18))
            {
                // The boolean setter runs before the children are read into the sub-item returned
                // by aify; the next branch does the same with aieu and aifz.
                item.aiev(true);
                ReadChildren(reader, item.aify());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 18))
            {
                item.aieu(true);
                ReadChildren(reader, item.aifz());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 18))
            {
                item.aifc(true);
                // Here the nested children are read into the group item itself, not into a
                // sub-item.
                ReadChildren(reader, item);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 18))
            {
                string text3 = ReadStringValue(reader);
                if (text3 != null)
                {
                    if (stringBuilder.Length > 0)
                    {
                        stringBuilder.Append(RecordTableEnumerator.b("", 18));
                    }
                    stringBuilder.Append(text3);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 18) && !reader.IsEmptyElement)
            {
                CellFormat5 format = new CellFormat5(workbook2, workbook2);
                ReadSheetProperties(reader, format, null);
                workbook2.pud().aicn(item, format);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 18))
            {
                string text4 = ReadStringValue(reader);
                if (text4 != null)
                {
                    // The converted value goes to the workbook, not to this item.
                    workbook2.pva(ValueConverter.akrf(text4));
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // flag stays true unless the entry collection already holds an entry for this same item,
        // compared by reference, with a non-null arpa and an arpb of (Region2)5.
        bool flag = true;
        EntryCollection entries = workbook2.pud();
        // Linear scan of every entry; the first match ends the search.
        for (int index = 0; index < entries.Count; index++)
        {
            IndexedEntry entry = entries.aicn(index);
            if (object.ReferenceEquals(entry.arov(), item) && entry.arpa() != null && entry.arpb() == (Region2)5)
            {
                flag = false;
                break;
            }
        }
        if (!alternate)
        {
            // Only the non-alternate form derives its final flag, from the scan result and text.
            item.aieo(ValueConverter.akpo(flag, text));
        }
        else
        {
            item.aieo((ObjectFlag)43);
        }
        attributeCache.Add(item, stringBuilder.ToString());
        workbook2.ptk(item.aien());
    }

    /// <summary>
    /// Recursive reader for nested child lists; it can call itself on sub-items obtained through
    /// aifc().yur() and aife().yur().
    /// </summary>
    private void ReadChildren(XmlTextReader reader, ChartObject item)
    {
        // A self-closing element has no children, so it is skipped and the item is left unchanged.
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
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    item.aifj(ValueConverter.akrf(text));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                // Each nested level is read through this same method, so the depth of recursion
                // follows the XML nesting.
                ReadChildren(reader, item.aifc().yur());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                ReadChildren(reader, item.aife().yur());
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Returns true if at least one matching non-empty child was passed to ReadExtension, and false
    /// for an empty element or when nothing matched.
    /// </summary>
    private bool ReadItemFlag(XmlTextReader reader, ElementContext context)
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
            // Only non-empty elements with the compared name reach ReadExtension; empty ones are
            // skipped and do not count as found.
            if (reader.NodeType == XmlNodeType.Element
                && reader.LocalName == RecordTableEnumerator.b("", 1)
                && !reader.IsEmptyElement)
            {
                ReadExtension(reader, context);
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

    private void ReadCell(XmlTextReader reader, bool alternate)
    {
        ChartObject item = new ChartObject(workbook2.puc());
        workbook2.puc().kri(item);
        item.aieo((ObjectFlag)6);
        // Defaults for akpo. text and text2 take whatever their elements return, null included,
        // but text3 changes only when a value is present.
        string text = RecordTableEnumerator.b("", 17);
        string text2 = RecordTableEnumerator.b("", 17);
        string text3 = RecordTableEnumerator.b("", 17);
        StringBuilder stringBuilder = new StringBuilder(20);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                text = ReadStringValue(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                text2 = ReadStringValue(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    // A value that differs from the compared string passes true to aiey, and a
                    // value equal to it passes false.
                    item.aiey(value != RecordTableEnumerator.b("", 17));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                ParseElement(reader, item);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    item.aifm(ValueConverter.akrf(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    item.aifj(ValueConverter.akrf(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    // As in ReadGroup, this value is sent to the workbook rather than the item.
                    workbook2.pva(ValueConverter.akrf(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    if (stringBuilder.Length > 0)
                    {
                        stringBuilder.Append(RecordTableEnumerator.b("", 17));
                    }
                    stringBuilder.Append(value);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    text3 = value;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17) && !reader.IsEmptyElement)
            {
                CellFormat5 format = new CellFormat5(workbook2, workbook2);
                ReadSheetProperties(reader, format, null);
                workbook2.pud().aicn(item, format);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                // Child elements are read into the sub-item from aifx, then aier(true) is set on
                // the cell.
                ReadChildren(reader, item.aifx());
                item.aier(true);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // The item's aieh value is built from all four inputs after the loop, so it does not
        // depend on the order of the child elements.
        item.aieh(ValueConverter.akpo(text, text2, alternate, text3));
        // Only in the alternate form does a read text3 also feed the wrapper. If aieh was given
        // null, an ItemWrapper around the item is created first so that myy has a target.
        if (alternate && text3 != null)
        {
            if (item.aieg() == null)
            {
                item.aieh(new ItemWrapper(item));
            }
            item.aieg().myy(ValueConverter.akrz(text3));
        }
        attributeCache.Add(item, stringBuilder.ToString());
        workbook2.ptk(item.aien());
    }
}
