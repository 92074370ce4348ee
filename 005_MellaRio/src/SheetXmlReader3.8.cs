/*
 * Parses the children of the current XML element into the shared context2 object, with each method
 * following one pattern: return early on an empty element, step into the children, use
 * MoveToContent to pass whitespace, handle or Skip each child, then consume the end tag.
 * ReadColumnItems and ReadRowItems turn DxfId children into records added to the column or row
 * collection. ReadColumnGroups and ReadColumnList build one int array per color child, sized as
 * four header slots plus the value aplo() reports for that collection. ReadIndexedValues then
 * fills each array's tail from theme children.
 */
using System.Collections;
using System.Xml;

internal partial class SheetXmlReader3
{
    private void ReadColumnItems(XmlTextReader reader)
    {
        // Only used as a scratch value; it is reparsed for each DxfId child before use.
        int index = 0;
        CellCollection2 items = context2.Columns();
        // An empty element has no children and no EndElement node, so Read followed by
        // ReadEndElement would fail or consume the wrong node; Skip moves past it instead.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Children with any other name are passed over by the Skip at the end of the loop
            // body.
            if (reader.LocalName == "DxfId" && reader.NodeType == XmlNodeType.Element)
            {
                index = CodeMapper.ParseInvariantInt(reader.GetAttribute("DxfId"));
                // When the attribute is this exact literal, a fresh ActiveCell is created and
                // given qcl -2 and qce 1, and DefaultReference() is added to the collection. The
                // value 1 is the one ReadColumnGroups tests for.
                if (reader.GetAttribute("DxfId") == "DxfId")
                {
                    context2.ActiveCell = new CellRecord9(context2, context2.Names());
                    context2.ActiveCell.qcl = -2;
                    context2.ActiveCell.qce = (FlagSet)1;
                    items.apls(context2.DefaultReference());
                }
                else
                {
                    // Otherwise the record is fetched from the value collection by its parsed
                    // index. It is stamped with that index, added, and kept as lastCell for later
                    // code in the class.
                    CellRecord9 record = context2.Values().aplp(index);
                    record.qcl = index;
                    items.apls(record);
                    lastCell = record;
                }
            }
            // Skip runs after both branches, so handled children are also stepped past together
            // with their subtrees.
            reader.Skip();
        }
        reader.ReadEndElement();
    }

    private void ReadColumnGroups(XmlTextReader reader)
    {
        // A new list replaces any earlier ColumnGroups, so every call starts from an empty set of
        // groups.
        ArrayList groups = new ArrayList();
        context2.ColumnGroups = groups;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName != "color" || reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            // Slots 0 to 3 are a header: 0 holds the count, 1 the pattern kind, 2 the total set by
            // ReadIndexedValues, and 3 the flag bits. For example, if aplo() returns 3, the array
            // has 7 slots and slots 4 to 6 start at 32767.
            int length = 4 + context2.Columns().aplo();
            int[] values = new int[length];
            for (int i = 4; i < length; i++)
            {
                values[i] = 32767;
            }
            // The array is added before it is filled, so the copy step below sees it as the last
            // list entry.
            groups.Add(values);

            if (context2.DefaultReference() != null && context2.DefaultReference().qce == (FlagSet)1)
            {
                values[3] |= 4096;
            }

            string shift = reader.GetAttribute("val");
            if (shift != null)
            {
                // The parsed value is shifted left one bit and ORed in, so it keeps the 4096 bit
                // set above.
                values[3] |= CodeMapper.ParseInvariantInt(shift) << 1;
            }

            string kind = reader.GetAttribute("val");
            if (kind != null)
            {
                values[1] = (int)CodeMapper.ParsePatternKind(kind);
                if (kind == "solid")
                {
                    values[3] |= 2560;
                    if (context2.Values().aplq() > 1)
                    {
                        values[3] |= 1;
                    }
                }
                else if (kind == "none")
                {
                    // Unlike the other kinds, this is an assignment, so it discards any bits
                    // already in slot 3.
                    values[3] = 8192;
                }
                else if (kind == "gray125")
                {
                    values[3] |= 512;
                }

                // For every kind except none, slots 4 and up are reset from 32767 to 0.
                if (kind != "none")
                {
                    for (int i = 4; i < length; i++)
                    {
                        values[i] = 0;
                    }
                }
            }

            string countText = reader.GetAttribute("theme");
            int count = 0;
            if (countText != null)
            {
                count = CodeMapper.ParseInvariantInt(countText);
            }
            values[0] = count;

            // The list always contains the current array at this point, so total is at least 1.
            // With one entry, previous is the current array itself. Otherwise it is the entry just
            // before. For example, with count 2 on a second entry, slots 4 and 5 are copied from
            // the first entry, bounded by both lengths.
            if (count > 0)
            {
                ArrayList list = context2.ColumnGroups;
                int total = list.Count;
                int[] previous;
                if (total <= 1)
                {
                    previous = (int[])list[total - 1];
                }
                else
                {
                    previous = (int[])list[total - 2];
                }
                for (int i = 0; i < count && 4 + i < values.Length && 4 + i < previous.Length; i++)
                {
                    values[4 + i] = previous[4 + i];
                }
            }

            ReadIndexedValues(reader, values, count);
        }
        reader.ReadEndElement();
    }

    private void ReadIndexedValues(XmlTextReader reader, int[] values, int count)
    {
        int position = 4;
        int found = 0;
        // The start offset is the count stored in slot 0, so theme values are written after the
        // prefix copied from the previous entry.
        int start = values[0];
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // The namespace is compared by reference, so it matches only when mainNamespace is the
            // same string instance the reader returns, as with names atomized in the reader's name
            // table.
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, mainNamespace)
                && reader.LocalName == "theme")
            {
                found++;
                string text = reader.GetAttribute("theme");
                // For example, with start 2, the first theme child writes slot 6, the next writes
                // slot 7, and so on. Writes outside the array are dropped, but the child is still
                // counted.
                int target = position + start;
                if (target >= 4 && target < values.Length)
                {
                    if (text == null)
                    {
                        values[target] = 0;
                    }
                    else
                    {
                        values[target] = CodeMapper.ParseInvariantInt(text);
                    }
                }
                position++;
            }
            reader.Skip();
        }
        reader.ReadEndElement();
        // Slot 2 receives the number of matching children plus the copied prefix length, even when
        // some of those writes fell outside the array.
        values[2] = found + start;
    }

    private void ReadColumnList(XmlTextReader reader)
    {
        ArrayList entries = new ArrayList();
        // The same as ReadColumnGroups, except the width comes from the row collection, the 4096
        // bit is tied to qce 2, and the kind and count come from other attributes.
        context2.ColumnList = entries;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName != "color" || reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            int length = 4 + context2.Rows().aplo();
            int[] values = new int[length];
            entries.Add(values);

            if (context2.DefaultReference() != null && context2.DefaultReference().qce == (FlagSet)2)
            {
                values[3] |= 4096;
            }

            string shift = reader.GetAttribute("val");
            if (shift != null)
            {
                values[3] = CodeMapper.ParseInvariantInt(shift) << 1 | values[3];
            }

            string kind = reader.GetAttribute("theme");
            if (kind != null)
            {
                values[1] = (int)CodeMapper.ParsePatternKind(kind);
                if (kind == "solid")
                {
                    values[3] |= 2560;
                    if (context2.Values().aplq() > 1)
                    {
                        values[3] |= 1;
                    }
                }
                else if (kind == "none")
                {
                    values[3] = 8192;
                }
                else if (kind == "gray125")
                {
                    values[3] |= 512;
                }

                if (kind != "none")
                {
                    for (int i = 4; i < length; i++)
                    {
                        values[i] = 0;
                    }
                }
            }

            string countText = reader.GetAttribute("style");
            int count = 0;
            if (countText != null)
            {
                count = CodeMapper.ParseInvariantInt(countText);
            }
            values[0] = count;

            if (count > 0)
            {
                ArrayList list = context2.ColumnList;
                int total = list.Count;
                int[] previous;
                if (total <= 1)
                {
                    previous = (int[])list[total - 1];
                }
                else
                {
                    previous = (int[])list[total - 2];
                }
                for (int i = 0; i < count && 4 + i < values.Length && 4 + i < previous.Length; i++)
                {
                    values[4 + i] = previous[4 + i];
                }
            }

            ReadIndexedValues(reader, values, count);
        }
        reader.ReadEndElement();
    }

    private void ReadValues(XmlTextReader reader, int[] values)
    {
        // Values fill slots 4 and up in order. Theme children without the attribute are skipped
        // entirely and do not advance the position.
        int position = 4;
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
                && object.ReferenceEquals(reader.NamespaceURI, mainNamespace)
                && reader.LocalName == "theme"
                && reader.GetAttribute("theme") != null)
            {
                if (position < values.Length)
                {
                    values[position] = CodeMapper.ParseInvariantInt(reader.GetAttribute("theme"));
                }
                position++;
            }
            reader.Skip();
        }
        reader.ReadEndElement();
    }

    private void ReadRowItems(XmlTextReader reader)
    {
        int index = 0;
        CellCollection2 items = context2.Rows();
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == "DxfId" && reader.NodeType == XmlNodeType.Element)
            {
                index = CodeMapper.ParseInvariantInt(reader.GetAttribute("DxfId"));
                if (reader.GetAttribute("DxfId") == "DxfId")
                {
                    context2.ActiveCell = new CellRecord9(context2, context2.Names());
                    context2.ActiveCell.qcl = -2;
                    // Row defaults get qce 2, the value that ReadColumnList tests for when setting
                    // the 4096 bit.
                    context2.ActiveCell.qce = (FlagSet)2;
                    items.apls(context2.DefaultReference());
                }
                else
                {
                    CellRecord9 record = context2.Values().aplp(index);
                    record.qcl = index;
                    items.apls(record);
                    lastCell = record;
                }
            }
            reader.Skip();
        }
        reader.ReadEndElement();
    }

    private void ReadCellElements(XmlTextReader reader)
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
            if (reader.LocalName == "color" && reader.NodeType == XmlNodeType.Element)
            {
                // No Skip follows in this branch, so the loop depends on ReadCellElement moving
                // the reader past the element.
                ReadCellElement(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }
}
