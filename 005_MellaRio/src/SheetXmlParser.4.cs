/*
 * Parses drawing-object elements from a sheet's XML stream into DrawingObject records. ReadRecord,
 * the boolean ReadChildren overload and ReadTextElement each build a new record and register it
 * through context2.rpd().mju. Each then walks the element's children up to the end tag, stores the
 * joined text in cellTextMap and passes the final ObjectKind to context2.roj. The other
 * ReadChildren overloads read nested sections: one fills margins and format sub-elements of an
 * existing record, the other hands body elements to ReadBody for a ChartGroup2. Every loop follows
 * the same pattern: step past the start tag, skip non-element nodes and unrecognised children,
 * then consume the end tag.
 */
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlParser
{
    #region Methods
    /// <summary>
    /// Reads one paragraph-or-line element. isParagraph picks which pair of kinds applies, and the
    /// style value found among the children picks the styled or plain member of that pair.
    /// </summary>
    private void ReadRecord(XmlTextReader reader, bool isParagraph)
    {
        int key = 4;
        string styleName = null;
        string text = null;
        // The record is created and registered before any child is read, so ReadSheetElement and
        // the cell-format branch can attach data to it.
        DrawingObject record = new DrawingObject(context2.rpd());
        context2.rpd().mju(record);
        // Provisional kind only; it is replaced after the loop once the style value is known.
        record.ObjectKind = RecordKind.Paragraph;
        bool styled = false;
        StringBuilder builder = new StringBuilder(20);
        // Read moves past the start tag. The loop stops at the first EndElement it meets, which is
        // this element's own end tag only as long as every branch consumes its whole child.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Whitespace, comments and text nodes between children are skipped so that only
            // elements are matched.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                styleName = ReadStringValue(reader);
                if (styleName != null)
                {
                    // styled becomes true for any non-null value that differs from the compared
                    // string. A missing or null value leaves it false.
                    styled = styleName != RecordTableEnumerator.b("", key);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                this.ReadSheetElement(reader, record);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                text = ReadStringValue(reader);
                if (text != null)
                {
                    // The separator goes only between pieces: text children "a" and "b" give "a",
                    // separator, "b", and a single child gets no separator.
                    if (builder.Length > 0)
                    {
                        builder.Append(RecordTableEnumerator.b("", key));
                    }
                    builder.Append(text);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                // Empty elements are excluded by the condition above, so ReadCellFormat only
                // receives elements with content. The filled border is tied to this record through
                // context2.rpe().aksc.
                BorderRecord2 border = new BorderRecord2(context2, context2);
                this.ReadCellFormat(reader, border, null);
                context2.rpe().aksc(record, border);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes this element's end tag, leaving the reader on the node after it for the caller.
        reader.ReadEndElement();
        if (styled)
        {
            // For example, a differing style value with isParagraph false yields StyledLine.
            record.ObjectKind = isParagraph ? RecordKind.StyledParagraph : RecordKind.StyledLine;
        }
        else
        {
            record.ObjectKind = isParagraph ? RecordKind.Paragraph : RecordKind.Line;
        }
        cellTextMap.Add(record, builder.ToString());
        context2.roj(record.ObjectKind);
    }

    /// <summary>
    /// Reads a container element. When isGroup is true the kind ends as ContainerGroup whatever the
    /// children hold; otherwise it is computed after the loop.
    /// </summary>
    private void ReadChildren(XmlTextReader reader, bool isGroup)
    {
        int key = 12;
        string kindName;
        string hiddenValue;
        string text;
        string value;
        DrawingObject record = new DrawingObject(context2.rpd());
        context2.rpd().mju(record);
        record.ObjectKind = RecordKind.Container;
        if (isGroup)
        {
            record.ObjectKind = RecordKind.ContainerGroup;
        }
        // Default kind name, used when no child element supplies one. It feeds ValueFormatter.angb
        // after the loop.
        kindName = RecordTableEnumerator.b("", key);
        StringBuilder builder = new StringBuilder(20);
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
                kindName = ReadStringValue(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                hiddenValue = ReadStringValue(reader);
                if (hiddenValue != null)
                {
                    // IsDirty is set only when the element is present with a non-null value, so an
                    // absent element leaves the constructor's value in place.
                    record.IsDirty = hiddenValue != RecordTableEnumerator.b("", key);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                this.ReadSheetElement(reader, record);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // The flag is set before the nested read, so it marks that the section appeared
                // even if the section turns out empty.
                record.IsLocked = true;
                ReadChildren(reader, record.ShapeCollection);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                record.IsEnabled = true;
                ReadChildren(reader, record.CommentCollection);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                record.IsVisible = true;
                ReadChildren(reader, record);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                text = ReadStringValue(reader);
                if (text != null)
                {
                    if (builder.Length > 0)
                    {
                        builder.Append(RecordTableEnumerator.b("", key));
                    }
                    builder.Append(text);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                BorderRecord2 border = new BorderRecord2(context2, context2);
                this.ReadCellFormat(reader, border, null);
                context2.rpe().aksc(record, border);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                value = ReadStringValue(reader);
                if (value != null)
                {
                    // The value goes through ValueFormatter.anhs to context2.roj at the point it
                    // is read, before the record's own kind is reported.
                    context2.roj(ValueFormatter.anhs(value));
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // plain stays true unless a cell in context2.rpe() belongs to this record, has a non-null
        // aukj() and a Thick style. The scan stops at the first such cell, and an empty collection
        // leaves plain true.
        bool plain = true;
        CellCollection cells = context2.rpe();
        for (int index = 0; index < cells.Count; index++)
        {
            RangeCell cell = cells.aksa(index);
            if (cell.auiq() == record && cell.aukj() != null && cell.GetCellStyle() == BorderLineStyle.Thick)
            {
                plain = false;
                break;
            }
        }
        if (!isGroup)
        {
            // The kind is derived from both the cell scan and the kind name.
            record.ObjectKind = ValueFormatter.angb(plain, kindName);
        }
        else
        {
            record.ObjectKind = RecordKind.ContainerGroup;
        }
        cellTextMap.Add(record, builder.ToString());
        context2.roj(record.ObjectKind);
    }

    /// <summary>
    /// Reads a nested section into an existing record. An empty element has no end tag, so it is
    /// skipped whole; otherwise Read followed later by ReadEndElement would fail.
    /// </summary>
    private void ReadChildren(XmlTextReader reader, DrawingObject record)
    {
        int key = 10;
        string margin = null;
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
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                margin = ReadStringValue(reader);
                if (margin != null)
                {
                    // The margin string is converted by ValueFormatter.anhs; a null value leaves
                    // LeftMargin unchanged.
                    record.LeftMargin = ValueFormatter.anhs(margin);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadChildren(reader, record.FormatStyle.abcl());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadChildren(reader, record.FormatOverride.abcl());
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Returns true only if at least one non-empty matching child was passed to ReadBody. An empty
    /// element, or one with no matching children, returns false.
    /// </summary>
    private bool ReadChildren(XmlTextReader reader, ChartGroup2 group)
    {
        int key = 18;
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
            // Matching but empty children are skipped instead of passed to ReadBody, so they do
            // not set found.
            if (reader.NodeType == XmlNodeType.Element
                && reader.LocalName == RecordTableEnumerator.b("", key)
                && !reader.IsEmptyElement)
            {
                this.ReadBody(reader, group);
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
    /// Reads a text object. hasGroup decides whether the group reference takes part in the text
    /// format and whether a Group is attached.
    /// </summary>
    private void ReadTextElement(XmlTextReader reader, bool hasGroup)
    {
        int key = 0;
        DrawingObject record = new DrawingObject(context2.rpd());
        context2.rpd().mju(record);
        record.ObjectKind = RecordKind.Text;
        // Defaults used when the matching children are absent. firstReference and secondReference
        // are overwritten without a null check, while groupReference only changes for a non-null
        // value.
        string firstReference = RecordTableEnumerator.b("", key);
        string secondReference = RecordTableEnumerator.b("", key);
        string groupReference = RecordTableEnumerator.b("", key);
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
                firstReference = ReadStringValue(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                secondReference = ReadStringValue(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string hiddenValue = ReadStringValue(reader);
                if (hiddenValue != null)
                {
                    record.IsDirty = hiddenValue != RecordTableEnumerator.b("", key);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                this.ReadSheetElement(reader, record);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string transparency = ReadStringValue(reader);
                if (transparency != null)
                {
                    record.Transparency = ValueFormatter.anhs(transparency);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string margin = ReadStringValue(reader);
                if (margin != null)
                {
                    record.LeftMargin = ValueFormatter.anhs(margin);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    context2.roj(ValueFormatter.anhs(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string textValue = ReadStringValue(reader);
                if (textValue != null)
                {
                    if (text.Length > 0)
                    {
                        text.Append(RecordTableEnumerator.b("", key));
                    }
                    text.Append(textValue);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string reference = ReadStringValue(reader);
                if (reference != null)
                {
                    groupReference = reference;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                BorderRecord2 border = new BorderRecord2(context2, context2);
                this.ReadCellFormat(reader, border, null);
                context2.rpe().aksc(record, border);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadChildren(reader, record.ChildCollection);
                // Called after the nested read completes, so it applies whether or not the nested
                // section held anything.
                record.SetAllowedSilently(true);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // The text format is computed only after all children are read, because both references
        // and the group reference may appear in any order.
        record.TextFormat = ValueFormatter.angb(firstReference, secondReference, hasGroup, groupReference);
        // The Group is created lazily and an existing one is reused, so a record without hasGroup
        // never gets one here.
        if (hasGroup && groupReference != null)
        {
            if (record.Group == null)
            {
                record.Group = new CellRecord3(record);
            }
            // The reference string is converted by ValueFormatter.anim before being handed to the
            // group.
            record.Group.oss(ValueFormatter.anim(groupReference));
        }
        // The text is stored under the record even when empty, so every record read here gets an
        // entry.
        cellTextMap.Add(record, text.ToString());
        context2.roj(record.ObjectKind);
    }
    #endregion
}
