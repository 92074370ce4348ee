/*
 * Reads four kinds of worksheet record from XML, each into a new AttributeName that is registered
 * through context.prb().koo before any child element is read. Every method steps inside the
 * record, walks its child elements until the closing tag, dispatches on each child's LocalName,
 * skips non-element nodes and unrecognised children, then consumes the closing tag with
 * ReadEndElement. All but ReadRecordEntries join their text parts and store them in attributeMap
 * under the attribute. Each method settles the attribute's final kind only after the loop and then
 * passes attribute.aian() to context.pqk.
 */
using System.Collections;
using System.Text;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader
{
    /// <summary>
    /// Expects the reader on the record's start element; Read steps inside it. kindText keeps its
    /// default unless a kind child replaces it, and it is converted with flag only after the loop,
    /// so that child may appear anywhere among the siblings.
    /// </summary>
    private void ReadTextRecord(XmlTextReader reader, bool flag)
    {
        AttributeName attribute = new AttributeName(context.prb());
        // The attribute is registered before the children are read, so ReadSheetElement and the
        // format branch receive an instance that is already registered.
        context.prb().koo(attribute);
        attribute.aiao((CellKind)0);
        string kindText = RecordTableEnumerator.b("", 18);
        StringBuilder text = new StringBuilder(20);

        reader.Read();

        // Each branch must leave the reader past the child it handled; the loop depends on this to
        // reach the record's own closing tag.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 18))
            {
                kindText = ReadAttributeText(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 18))
            {
                string hidden = ReadAttributeText(reader);
                // A missing value leaves aiay uncalled, so the attribute keeps whatever state it
                // had for that setting.
                if (hidden != null)
                    attribute.aiay(hidden != RecordTableEnumerator.b("", 18));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 18))
            {
                ReadSheetElement(reader, attribute);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 18))
            {
                // aiav(true) is set whenever this child appears, before ParseChildren fills the
                // collection returned by aiby().
                attribute.aiav(true);
                ParseChildren(reader, attribute.aiby());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 18))
            {
                string part = ReadAttributeText(reader);
                if (part != null)
                {
                    // The separator goes only between parts: "A" then "B" gives "A", separator,
                    // "B". An empty first part leaves Length at 0, so "" then "B" gives just "B".
                    if (text.Length > 0)
                        text.Append(RecordTableEnumerator.b("", 18));
                    text.Append(part);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 18) && !reader.IsEmptyElement)
            {
                CellFormat3 format = new CellFormat3(context, context);
                ReadSectionOptions(reader, format, null);
                context.prc().ahyn(attribute, format);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 18))
            {
                string index = ReadAttributeText(reader);
                if (index != null)
                    context.psa(ValueConverter.ParseInteger(index));
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
        attribute.aiao(ValueConverter.aklo(kindText, flag));
        // With no text children the stored value is the empty string.
        attributeMap.Add(attribute, text.ToString());
        context.pqk(attribute.aian());
    }

    /// <summary>
    /// Unlike the other readers, this stores no text in attributeMap. Its final kind depends on
    /// alternate and on the items in context.prc(), and it ends by calling arjm on the entry with
    /// the lowest arih.
    /// </summary>
    private void ReadRecordEntries(XmlTextReader reader, bool alternate)
    {
        AttributeName attribute = new AttributeName(context.prb());
        context.prb().koo(attribute);
        attribute.aiao((CellKind)44);

        reader.Read();

        ArrayList entries = new ArrayList();
        // Entries with no index of their own (arih of -1) inherit the previous entry's index,
        // starting from 0.
        int lastIndex = 0;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 16))
            {
                string hidden = ReadAttributeText(reader);
                if (hidden != null)
                    attribute.aiay(hidden != RecordTableEnumerator.b("", 16));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 16))
            {
                RowInfo entry = ReadSheetElement(reader, attribute);
                // For entries read with arih -1, 3, -1, the stored indices become 0, 3, 3.
                if (entry.arih == -1)
                    entry.arih = lastIndex;
                lastIndex = entry.arih;
                entries.Add(entry);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 16))
            {
                string kind = ReadAttributeText(reader);
                if (kind != null)
                    attribute.aiah(ValueConverter.ParseInteger(kind));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 16) && !reader.IsEmptyElement)
            {
                CellFormat3 format = new CellFormat3(context, context);
                ReadSectionOptions(reader, format, null);
                context.prc().ahyn(attribute, format);
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();

        bool hasContent = false;
        ItemList items = context.prc();
        // Scans every item in context.prc(), not only those tied to this attribute. An empty list
        // leaves hasContent false.
        for (int i = 0; i < items.Count; i++)
        {
            if (items.ahyn(i).arll() > 0)
            {
                hasContent = true;
                break;
            }
        }

        // The four outcomes are: no content gives 45 when alternate, otherwise 44; content gives
        // 48 when alternate, otherwise 47.
        if (!hasContent)
            attribute.aiah(alternate ? (CellKind)45 : (CellKind)44);
        else
            attribute.aiah(alternate ? (CellKind)48 : (CellKind)47);

        context.pqk(attribute.aian());

        RowInfo first = null;
        // Picks the entry with the smallest arih. The strict comparison keeps the earliest-read
        // entry on ties, and with no entries nothing is called.
        foreach (RowInfo candidate in entries)
        {
            if (first == null || candidate.arih < first.arih)
                first = candidate;
        }
        if (first != null)
            first.arjm(first.arlp());
    }

    /// <summary>
    /// Follows ReadTextRecord without the hidden, nested-children and index children, and converts
    /// kindText with aknx, which takes no flag.
    /// </summary>
    private void ReadStringRecord(XmlTextReader reader)
    {
        AttributeName attribute = new AttributeName(context.prb());
        context.prb().koo(attribute);
        attribute.aiao((CellKind)63);
        string kindText = RecordTableEnumerator.b("", 19);
        StringBuilder text = new StringBuilder(20);

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                kindText = ReadAttributeText(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                ReadSheetElement(reader, attribute);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                string part = ReadAttributeText(reader);
                if (part != null)
                {
                    if (text.Length > 0)
                        text.Append(RecordTableEnumerator.b("", 19));
                    text.Append(part);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 19) && !reader.IsEmptyElement)
            {
                CellFormat3 format = new CellFormat3(context, context);
                ReadSectionOptions(reader, format, null);
                context.prc().ahyn(attribute, format);
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
        attribute.aiao(ValueConverter.aknx(kindText));
        attributeMap.Add(attribute, text.ToString());
        context.pqk(attribute.aian());
    }

    /// <summary>
    /// The final aiao call after the loop runs unconditionally with 13 or 12, after any value the
    /// kind child passed to aiao.
    /// </summary>
    private void ReadRichTextRecord(XmlTextReader reader)
    {
        AttributeName attribute = new AttributeName(context.prb());
        context.prb().koo(attribute);
        attribute.aiao((CellKind)12);
        StringBuilder text = new StringBuilder(20);

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                string kind = ReadAttributeText(reader);
                if (kind != null)
                    attribute.aiao(ValueConverter.ParseInteger(kind));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                string hidden = ReadAttributeText(reader);
                if (hidden != null)
                    attribute.aiay(hidden != RecordTableEnumerator.b("", 11));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                ReadSheetElement(reader, attribute);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                string value = ReadAttributeText(reader);
                // This runs even when the value is null, and null compares unequal to any string,
                // so a missing value passes true to aibj.
                attribute.aibj(value != RecordTableEnumerator.b("", 11));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                string value = ReadAttributeText(reader);
                // RecordFlag2 1 is applied only on an exact match; any other value, including
                // null, changes nothing.
                if (value == RecordTableEnumerator.b("", 11))
                    attribute.aiah((RecordFlag2)1);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                string part = ReadAttributeText(reader);
                if (part != null)
                {
                    if (text.Length > 0)
                        text.Append(RecordTableEnumerator.b("", 11));
                    text.Append(part);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 11) && !reader.IsEmptyElement)
            {
                CellFormat3 format = new CellFormat3(context, context);
                ReadSectionOptions(reader, format, null);
                context.prc().ahyn(attribute, format);
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();

        // Starts true, so an empty item list, or one with no items tied to this attribute, yields
        // kind 13.
        bool allSet = true;
        ItemList items = context.prc();
        for (int i = 0; i < items.Count; i++)
        {
            RowInfo item = items.ahyn(i);
            // Only items whose arkd() is this very attribute instance count. For example, two such
            // items with one returning false from arjv gives kind 12.
            if (ReferenceEquals(item.arkd(), attribute) && !item.arjv())
            {
                allSet = false;
                break;
            }
        }

        attribute.aiao(allSet ? (CellKind)13 : (CellKind)12);
        attributeMap.Add(attribute, text.ToString());
        context.pqk(attribute.aian());
    }
}
