/*
 * Builds one RowInfo from a worksheet XML element by sending each child element to a dedicated
 * reader method, then adds the row to both the context's row collection and apff. ApplyValues
 * turns a two-string array into source, target or filter settings on the row, falling back to the
 * second string whenever the normal path throws. ReadChildren and ReadAttributes walk a nested
 * subtree, which ReadSheetElement feeds from a re-parsed copy of one child's outer XML, and set
 * override, marker and child values on the same row. Each loop steps inside its element, skips
 * non-element nodes and unmatched children, and consumes the matching end tag.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.IO;
using System.Xml;

internal partial class WorksheetReader
{
    /// <summary>
    /// The reader must be on the start tag of an element that has content; on return it sits just
    /// past that element's end tag, and the new row has already been added to the context and to
    /// apff.
    /// </summary>
    private RowInfo ReadSheetElement(XmlTextReader reader, AttributeName attributeName)
    {
        RowInfo item = new RowInfo(this.styleTable, this.context.GetRowCollection(), 0);
        item.SetValue(attributeName);
        // Marker text is only kept here and applied after the loop, so a repeated marker child
        // overwrites the earlier one and only the last is parsed.
        string str = null;
        reader.Read();
        // This loop stops at the parent's end tag only if every branch consumes its whole child
        // element, so any new branch must leave the reader after the child it handles.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // Branches are tested in order and the first matching one handles the child, so the
            // order matters wherever names overlap.
            if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12))
            {
                str = this.ReadAttributeText(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12))
            {
                // The text is read and discarded; the call only moves the reader past this child.
                this.ReadAttributeText(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12))
            {
                this.ReadRichTextRuns(reader, item);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12))
            {
                string source = this.ReadAttributeText(reader);
                if (source != null)
                {
                    item.SetSource(ValueConverter.ParseInteger(source));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12) && !reader.IsEmptyElement)
            {
                this.ReadSection(reader, item.GetSection());
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12))
            {
                // This uses only state set by children already read, so whether the child is kept
                // depends on it appearing after the enabling child or the content.
                if (item.GetOptions().IsEnabled() || item.HasContent())
                {
                    // ReadOuterXml stores the raw markup and moves the main reader past the child;
                    // a separate reader over the stored copy lets ReadChildren walk it without
                    // shifting the main position.
                    item.Xml.OuterXml = reader.ReadOuterXml();
                    XmlTextReader xmlReader = XmlReaderFactory.CreateReader(new StringReader(item.Xml.OuterXml));
                    xmlReader.Read();
                    xmlReader.MoveToContent();
                    // The copy is walked only when its root element has the expected name;
                    // otherwise only the raw markup is kept.
                    if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == RecordTableEnumerator.GetString("", 0x12))
                    {
                        this.ReadChildren(xmlReader, item);
                    }
                    xmlReader.Close();
                }
                else
                {
                    reader.Skip();
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12))
            {
                string enabled = this.ReadAttributeText(reader);
                if (enabled != null)
                {
                    // Any text other than the one compared string enables the options; a missing
                    // child leaves them unchanged.
                    item.GetOptions().SetEnabled(enabled != RecordTableEnumerator.GetString("", 0x12));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12) && !reader.IsEmptyElement)
            {
                item.SetElement(this.ParseElement(reader, item.GetElement()));
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12) && !reader.IsEmptyElement)
            {
                this.ReadAxisEntry(reader, item);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12) && !reader.IsEmptyElement)
            {
                this.ReadSectionOptions(reader, item.GetSectionOptions(), item);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12) && !reader.IsEmptyElement)
            {
                this.ReadRecord(reader, item);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12) && !reader.IsEmptyElement)
            {
                this.ReadFormulaElement(reader, item);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12) && !reader.IsEmptyElement)
            {
                // The two flags choose the target of ApplyValues: (false, true) sets target
                // values, (false, false) sets filter values, and (true, false) sets source values.
                this.ApplyValues(item, this.ReadStringArray(reader), false, true);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12) && !reader.IsEmptyElement)
            {
                this.ApplyValues(item, this.ReadStringArray(reader), false, false);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12) && !reader.IsEmptyElement)
            {
                this.ApplyValues(item, this.ReadStringArray(reader), false, true);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12) && !reader.IsEmptyElement)
            {
                this.ApplyValues(item, this.ReadStringArray(reader), false, false);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12) && !reader.IsEmptyElement)
            {
                this.ApplyValues(item, this.ReadStringArray(reader), true, false);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12))
            {
                string flag = this.ReadAttributeText(reader);
                if (flag != null)
                {
                    item.SetValue(flag != RecordTableEnumerator.GetString("", 0x12));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12))
            {
                string option = this.ReadAttributeText(reader);
                if (option != null)
                {
                    item.SetOption(option != RecordTableEnumerator.GetString("", 0x12));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12))
            {
                string key = this.ReadAttributeText(reader);
                if (key != null)
                {
                    item.SetValue(ValueConverter.ParseValue(key));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 0x12))
            {
                this.ReadStyleFlags(reader, item);
            }
            else
            {
                reader.Skip();
            }
        }
        // This consumes the row element's own end tag, which is why the marker is applied only
        // afterwards.
        reader.ReadEndElement();
        if (str != null)
        {
            item.SetMarker(ValueConverter.ParseInteger(str));
        }
        this.context.GetRowCollection().Add(item);
        this.apff.Add(item);
        return item;
    }

    /// <summary>
    /// values[0] holds a single value and values[1] holds a list wrapped in one delimiter character
    /// at each end, for example "{a,b}" of length 5, whose Substring(1, 3) is "a,b", split at
    /// commas into "a" and "b".
    /// </summary>
    private void ApplyValues(RowInfo row, string[] values, bool isSource, bool isTarget)
    {
        char[] separator = new char[] { ',' };
        if (isSource)
        {
            try
            {
                if (values[0] != null)
                {
                    row.SetSource(values[0]);
                }
                // A length of 2 or less means nothing lies between the delimiters, so the source
                // list is left unchanged.
                if (values[1] == null || values[1].Length <= 2)
                {
                    return;
                }
                string text1 = values[1].Substring(1, values[1].Length - 2);
                ArrayList list1 = new ArrayList();
                list1.AddRange(text1.Split(separator));
                row.GetSourceList().SetValues(list1);
            }
            catch
            {
                // Any exception above, including an index error when fewer than two values were
                // read, falls back to using values[1] as the source, and a failure there is
                // ignored; a source already set from values[0] stays.
                try
                {
                    if (values[1] != null)
                    {
                        row.SetSource(values[1]);
                    }
                }
                catch (Exception)
                {
                }
            }
            return;
        }
        if (isTarget)
        {
            try
            {
                bool hasValues = false;
                if (values[0] != null)
                {
                    row.SetTarget(values[0]);
                    hasValues = row.GetTargetList().HasValues();
                }
                // Outside strict mode, a target that already has values after parsing values[0]
                // keeps them and the list in values[1] is ignored; in strict mode values[1]
                // replaces them.
                if (hasValues && !this.context.IsStrict())
                {
                    return;
                }
                if (values[1] == null || values[1].Length <= 2)
                {
                    return;
                }
                string text2 = values[1].Substring(1, values[1].Length - 2);
                ArrayList list2 = new ArrayList();
                list2.AddRange(text2.Split(separator));
                row.GetTargetList().SetValues(list2);
            }
            catch
            {
                try
                {
                    if (values[1] != null)
                    {
                        row.SetTarget(values[1]);
                    }
                }
                catch (Exception)
                {
                }
            }
            return;
        }
        try
        {
            bool matched = false;
            bool hasItems = false;
            if (values[0] != null)
            {
                // The comparison is made on the uppercased text, so the match ignores letter case;
                // on a match values[1] becomes the filter and the list step is skipped.
                if (values[0].ToUpper() == RecordTableEnumerator.GetString("", 10))
                {
                    matched = true;
                    if (values[1] != null)
                    {
                        row.SetFilter(values[1]);
                    }
                }
                else
                {
                    row.SetFilter(values[0]);
                    hasItems = row.GetFilterList().HasValues();
                }
            }
            // As with targets, a filter that already has values is replaced by the values[1] list
            // only in strict mode.
            if (hasItems && !this.context.IsStrict())
            {
                return;
            }
            if (values[1] == null || matched)
            {
                return;
            }
            // An empty bracketed list clears the filter list only when the context has a source;
            // otherwise the list is left unchanged.
            if (values[1].Length > 2)
            {
                string str = values[1].Substring(1, values[1].Length - 2);
                ArrayList list = new ArrayList();
                list.AddRange(str.Split(separator));
                row.GetFilterList().SetValues(list);
            }
            else if (this.context.GetSource() != null)
            {
                row.GetFilterList().SetValues(new ArrayList());
            }
        }
        catch
        {
            // Any failure falls back to values[1] as the filter, and a second failure is ignored.
            try
            {
                if (values[1] != null)
                {
                    row.SetFilter(values[1]);
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// An empty element is skipped whole; otherwise only children with one particular name go to
    /// ReadAttributes and the rest are skipped.
    /// </summary>
    private void ReadChildren(XmlTextReader reader, RowInfo row)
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
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == RecordTableEnumerator.GetString("", 5))
                {
                    this.ReadAttributes(reader, row);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Flags here are only ever turned on: override and marker are set to true when the named
    /// attribute has the compared value, and nothing in this method sets them to false.
    /// </summary>
    private void ReadAttributes(XmlTextReader reader, RowInfo row)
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
            if (reader.LocalName == RecordTableEnumerator.GetString("", 1))
            {
                this.ReadChildElements(reader, row);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 1))
            {
                if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 1)) && reader.Value == RecordTableEnumerator.GetString("", 1))
                {
                    row.SetOverride(true);
                }
                // Skip consumes the whole child whether or not the attribute matched, keeping the
                // loop on the next sibling.
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 1))
            {
                if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 1)) && reader.Value == RecordTableEnumerator.GetString("", 1))
                {
                    row.SetMarker(true);
                }
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", 1))
            {
                this.ReadElementValue(reader, row);
            }
            else
            {
                reader.Skip();
            }
        }
        // This consumes the end tag of the element passed in, returning control to ReadChildren
        // after its child.
        reader.ReadEndElement();
    }
}
