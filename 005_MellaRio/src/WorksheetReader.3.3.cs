/*
 * Reads four kinds of record element from an XML stream and turns each into a FormatDefinition.
 * Each parser creates a format, adds it to the shared format collection in context2, and gives it
 * a provisional kind. It then walks the child elements up to the record's end element, dispatching
 * on each child's local name. Child values go into the format, the shared cell-record list
 * (brushes and items) or TextByNode. Each parser finishes by consuming the end element and
 * registering the format's key with context2. The reader must be positioned on the record's start
 * element, because the first Read steps into its children.
 */
using System.Collections;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader
{
    private void ParseSheetRecord(XmlTextReader reader)
    {
        // Every name lookup in this method uses this key; the other parsers use 7, 4 and 2.
        int key = 6;
        FormatDefinition format = new FormatDefinition(context2.GetFormats());
        // The format joins the shared collection before any child is read, so ReadItem,
        // ReadSheetContent and the brush attach all see it already there.
        context2.GetFormats().Add(format);
        // Standard is the default. It stays if the kind child is absent, its value is null, or the
        // value matches neither compared string.
        format.SetKind(TokenKind3.Standard);
        reader.Read();
        // The loop stops at the first end element at this depth. Every branch must move the reader
        // past its child, or the loop would revisit the same node.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent skips whitespace, comments and processing instructions. Any remaining
            // non-element node, such as text, is skipped so only elements are dispatched.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string kind = ReadValueAttribute(reader);
                // A null value leaves the format's current setting untouched. The same null check
                // guards every attribute branch below.
                if (kind != null)
                {
                    if (kind == RecordTableEnumerator.b("", key))
                    {
                        format.SetKind(TokenKind3.Standard);
                    }
                    else if (kind == RecordTableEnumerator.b("", key))
                    {
                        format.SetKind(TokenKind3.Alternate);
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = ReadValueAttribute(reader);
                if (value != null)
                {
                    format.SetAlternateValue(ValueConverter2.ParseBoolean(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = ReadValueAttribute(reader);
                if (value != null)
                {
                    // SetValue is also called with ParseOrder and ParseBoolean results in later
                    // branches, so the overload used follows each parser's return type.
                    format.SetValue(ValueConverter2.ParseSource(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = ReadValueAttribute(reader);
                if (value != null)
                {
                    format.SetValue(ValueConverter2.ParseOrder(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = ReadValueAttribute(reader);
                if (value != null)
                {
                    format.SetExtraValue(ValueConverter2.ParseBoolean(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadSheetContent(reader, format.GetContent());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = ReadValueAttribute(reader);
                if (value != null)
                {
                    // The flag is true for any value except the compared string, so an unexpected
                    // value also sets it.
                    format.SetSourceFlag(value != RecordTableEnumerator.b("", key));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // The returned item is ignored here. ParseRangeList keeps it to assign positions.
                ReadItem(reader, format);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = ReadValueAttribute(reader);
                if (value != null)
                {
                    format.SetValue(ValueConverter2.ParseBoolean(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                BrushStyle brush = new BrushStyle(context2, context2);
                ReadSheetDetails(reader, brush, null);
                // The brush is filled by ReadSheetDetails and then attached to this format through
                // the shared cell-record list.
                context2.GetCellRecords().Attach(format, brush);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // Registration comes after ReadEndElement, so the key is registered only once every child
        // has updated the format.
        context2.Register(format.GetKey());
    }

    private void ParseContentRecord(XmlTextReader reader, bool useAlternate)
    {
        int key = 7;
        FormatDefinition format = new FormatDefinition(context2.GetFormats());
        context2.GetFormats().Add(format);
        format.SetKind(TokenKind3.Content);
        // The kind is collected as a string and resolved after the loop. A kind child with no
        // value sets it to null, which is then passed to ToKind.
        string kind = RecordTableEnumerator.b("", key);
        // Collects the values of repeated text children. A capacity of 20 is only an initial size.
        StringBuilder text = new StringBuilder(20);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                kind = ReadValueAttribute(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = ReadValueAttribute(reader);
                if (value != null)
                {
                    format.SetSourceFlag(value != RecordTableEnumerator.b("", key));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadItem(reader, format);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // The nested flag is set before the text content is read.
                format.SetNested(true);
                ReadSheetContent(reader, format.GetTextContent());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = ReadValueAttribute(reader);
                if (value != null)
                {
                    // The separator goes only between values. For example, "a", "b", "c" become a,
                    // separator, b, separator, c, with no leading separator.
                    if (text.Length > 0)
                    {
                        text.Append(RecordTableEnumerator.b("", key));
                    }
                    text.Append(value);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                BrushStyle brush = new BrushStyle(context2, context2);
                ReadSheetDetails(reader, brush, null);
                context2.GetCellRecords().Attach(format, brush);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = ReadValueAttribute(reader);
                if (value != null)
                {
                    // This changes an option on context2 itself, not on the format, so it can
                    // affect formats parsed later with the same context.
                    context2.SetOption(ValueConverter2.ParseBoolean(value));
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // The provisional Content kind is replaced here by the kind derived from the collected
        // string and useAlternate.
        format.SetKind(ValueConverter2.ToKind(kind, useAlternate));
        // The text is stored even when no text children appeared; it is then the empty string.
        TextByNode.Add(format, text.ToString());
        context2.Register(format.GetKey());
    }

    private void ParseRangeList(XmlTextReader reader, bool useAlternate)
    {
        int key = 4;
        FormatDefinition format = new FormatDefinition(context2.GetFormats());
        context2.GetFormats().Add(format);
        format.SetKind(TokenKind3.Range);
        reader.Read();
        ArrayList records = new ArrayList();
        // Carries the last item's position forward. An item that reports -1 inherits it. For
        // example, reported positions 3, -1, 5, -1 become 3, 3, 5, 5, and a leading -1 becomes 0.
        int position = 0;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = ReadValueAttribute(reader);
                if (value != null)
                {
                    format.SetSourceFlag(value != RecordTableEnumerator.b("", key));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // The result is dereferenced at once, so ReadItem must return an item here.
                CellRecord4 record = ReadItem(reader, format);
                if (record.Position == -1)
                {
                    record.Position = position;
                }
                position = record.Position;
                records.Add(record);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = ReadValueAttribute(reader);
                if (value != null)
                {
                    format.SetValue(ValueConverter2.ParseBoolean(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                BrushStyle brush = new BrushStyle(context2, context2);
                ReadSheetDetails(reader, brush, null);
                context2.GetCellRecords().Attach(format, brush);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();

        // Scans every record in the context's cell-record list, not only this format's, and stops
        // at the first with a positive length.
        bool hasContent = false;
        CellRecordList cellRecords = context2.GetCellRecords();
        for (int i = 0; i < cellRecords.Count; i++)
        {
            if (cellRecords.GetAt(i).GetLength() > 0)
            {
                hasContent = true;
                break;
            }
        }
        // Four outcomes: content with alternate gives RangeFull, content alone RangeStart, no
        // content with alternate RangeEnd, otherwise Range.
        if (hasContent)
        {
            format.SetSubKind(useAlternate ? TokenKind3.RangeFull : TokenKind3.RangeStart);
        }
        else
        {
            format.SetSubKind(useAlternate ? TokenKind3.RangeEnd : TokenKind3.Range);
        }
        context2.Register(format.GetKey());

        // Finds the item with the smallest position. The strict comparison keeps the earliest of
        // equal positions, so 3, 3, 5, 5 selects the first 3.
        CellRecord4 first = null;
        foreach (CellRecord4 record in records)
        {
            if (first == null || record.Position < first.Position)
            {
                first = record;
            }
        }
        // first stays null when the range had no item children.
        if (first != null)
        {
            first.SetLeading(first.GetLeading());
        }
    }

    private void ParseStringRecord(XmlTextReader reader)
    {
        int key = 2;
        FormatDefinition format = new FormatDefinition(context2.GetFormats());
        context2.GetFormats().Add(format);
        // Like ParseContentRecord but without the nested-text and option branches. The kind is
        // resolved without useAlternate.
        format.SetKind(TokenKind3.StringValue);
        string kind = RecordTableEnumerator.b("", key);
        StringBuilder text = new StringBuilder(20);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // A kind child with no value sets the kind to null before it reaches ToStringKind.
                kind = ReadValueAttribute(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadItem(reader, format);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = ReadValueAttribute(reader);
                if (value != null)
                {
                    // As in ParseContentRecord, the separator appears only between collected
                    // values.
                    if (text.Length > 0)
                    {
                        text.Append(RecordTableEnumerator.b("", key));
                    }
                    text.Append(value);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                BrushStyle brush = new BrushStyle(context2, context2);
                ReadSheetDetails(reader, brush, null);
                context2.GetCellRecords().Attach(format, brush);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        format.SetKind(ValueConverter2.ToStringKind(kind));
        // An empty string is stored when no text child supplied a value.
        TextByNode.Add(format, text.ToString());
        context2.Register(format.GetKey());
    }
}
