/*
 * Reads the child elements of a sheet node into a CellValue2, with one method for each kind of
 * element. Every method uses the same loop: skip an empty element, otherwise step into its
 * children, send each child element by local name to a setter or a nested reader, skip anything
 * else, and then consume the closing tag. ReadBooleanFlags passes children on to ReadContainer and
 * ReadSharedReference, and ReadContainer passes them on to ReadTypedAttribute, so each nested
 * reader starts on its own start tag and returns past its end tag. ReadFormulaEntries writes into
 * one of two CellFormatRecord objects and can switch between them partway through, using
 * ReadStringArray to collect string parts.
 */
using System;
using System.Xml;

internal partial class SheetXmlReader
{
    /// <summary>
    /// Expects the reader on this element's start tag and leaves it past the matching end tag,
    /// which the caller's loop relies on to move forward.
    /// </summary>
    private void ReadBooleanFlags(XmlTextReader reader, CellValue2 value)
    {
        // Every element and attribute name compared in this method comes from
        // RecordTableEnumerator.b with this key.
        int key = 17;
        // A self-closing element has no children and no end tag, so ReadEndElement would fail
        // here; Skip consumes the whole element instead.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Moves from the start tag to the first child node.
        reader.Read();
        // Each branch must leave the reader past the current child, or the loop would see the same
        // element again and never end.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Text, whitespace and other non-element nodes are stepped over so that only child
            // elements are matched.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                ReadContainer(reader, value);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // The flag is set only when this attribute exists and has the expected value, and
                // it is only ever set to true, so a missing or different attribute leaves the
                // earlier state unchanged.
                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
                {
                    if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                    {
                        value.ataz(true);
                    }
                }
                // Consumes the whole child, including any content, after its attribute has been
                // checked.
                reader.Skip();
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
                {
                    if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                    {
                        value.ataq(true);
                    }
                }
                reader.Skip();
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // The nested reader consumes this child through its own ReadEndElement.
                ReadSharedReference(reader, value);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes this element's own end tag, so the caller continues with the next sibling.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Collects the text of matching children, turns each into a CellRange5 through the workbook,
    /// and stores it on the value; with several matches, each one is passed to atat in document
    /// order.
    /// </summary>
    private void ReadSharedReference(XmlTextReader reader, CellValue2 value)
    {
        int key = 19;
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

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // ReadElementString reads the text content and moves past the child's end tag, so
                // the loop moves on.
                string text = reader.ReadElementString();
                CellRange5 range = workbook.Book().lfm().afpb(text);
                value.atat(range);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Only matching children are passed to ReadTypedAttribute, and all other children are skipped.
    /// </summary>
    private void ReadContainer(XmlTextReader reader, CellValue2 value)
    {
        int key = 9;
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

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                ReadTypedAttribute(reader, value);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Each matching child is parsed into a PropertyBag.
    /// </summary>
    private void ReadTypedAttribute(XmlTextReader reader, CellValue2 value)
    {
        int key = 1;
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

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                PropertyBag bag = GroupParser.bacs(reader, new ParseOptions());
                // The bag is stored only when gxn() is false and the value's color mode is Custom;
                // in any other case the parsed bag is dropped.
                if (!bag.gxn() && value.ataw().ohq().azud() == ColorMode2.Custom)
                {
                    value.ataw().ohq().azue().aszd = bag;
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
    /// Fetches or creates the CellAttributes of the value's FillImageRef before any reading starts,
    /// so even an empty element leaves a non-null attributes object behind.
    /// </summary>
    private void ReadFormatFlags(XmlTextReader reader, CellValue2 value)
    {
        int key = 3;
        FillImageRef fill = value.ataw().ohq().azuk();
        if (fill.afgi() == null)
        {
            fill.afgi(new CellAttributes());
        }
        CellAttributes attributes = fill.afgi();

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

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // A child whose string is null leaves the attribute unchanged.
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    attributes.ham(CodeMapper.amfv(text));
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string number = ReadStringValue(reader);
                if (number != null)
                {
                    // Parsed with the invariant culture, so a decimal point is read the same way
                    // whatever the machine's locale.
                    attributes.ham(CodeMapper.ParseInvariantDouble(number));
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string flag = ReadStringValue(reader);
                // This flag and the two below are true for any string except the one compared
                // against, including null, so a child with no value turns the flag on.
                attributes.ham(flag != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string flag = ReadStringValue(reader);
                attributes.hat(flag != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string flag = ReadStringValue(reader);
                attributes.har(flag != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Unlike the other readers, this method calls Read without first checking IsEmptyElement, so
    /// the caller decides when to enter it.
    /// </summary>
    private void ReadFormulaEntries(XmlTextReader reader, CellValue2 value)
    {
        int key = 3;
        CellFormatRecord record;
        // The first target record is atbk() when atcu() is set and atct() when it is not; later
        // children write to whichever record is selected at that moment.
        if (value.atcu() != null)
        {
            record = value.atbk();
        }
        else
        {
            record = value.atct();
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

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string kind = ReadStringValue(reader);
                // This child switches the target record for every child that follows, so the order
                // of children in the document decides where the values land.
                if (kind == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                {
                    record = value.atct();
                }
                else
                {
                    record = value.atbk();
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    record.apzn(CodeMapper.amej(text));
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    record.apzk(CodeMapper.amek(text));
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                // These children are read only when they are not empty, and ReadStringArray then
                // returns up to four parts.
                string[] parts = ReadStringArray(reader);
                // If applying parts[0] throws, parts[1] is tried as a fallback; a failure of the
                // fallback is ignored and the record keeps its earlier value.
                try
                {
                    if (parts[0] != null)
                    {
                        record.apzn(parts[0]);
                    }
                }
                catch
                {
                    try
                    {
                        if (parts[1] != null)
                        {
                            record.apzn(parts[1]);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                string[] parts = ReadStringArray(reader);
                try
                {
                    if (parts[0] != null)
                    {
                        record.apzt(parts[0]);
                    }
                }
                catch
                {
                    try
                    {
                        if (parts[1] != null)
                        {
                            record.apzt(parts[1]);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string number = ReadStringValue(reader);
                if (number != null)
                {
                    record.apzk(CodeMapper.ParseInvariantDouble(number));
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string flag = ReadStringValue(reader);
                // A missing value leaves the record unchanged here, whereas any other string that
                // differs from the compared one sets the flag to true.
                if (flag != null)
                {
                    record.apzk(flag != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                // Hands the value returned by record.apzn() to ReadSheetElement, so that object is
                // filled in place.
                ReadSheetElement(reader, record.apzn());
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Returns a four-slot array whose last slot starts with a preset string and whose other slots
    /// start as null.
    /// </summary>
    private string[] ReadStringArray(XmlTextReader reader)
    {
        int key = 3;
        string[] parts = new string[4];
        parts[3] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Empty child elements are skipped along with non-element nodes, so they never
            // overwrite any part.
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // Replaces the whole array with the one returned by ReadFormulaParts, so the
                // preset in slot 3 remains only if that method supplies it.
                parts = ReadFormulaParts(reader);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // ReadElementParts receives the current array and its result goes into slot 0,
                // which the caller tries first.
                parts[0] = ReadElementParts(reader, parts);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the container's end tag before the collected parts are returned.
        reader.ReadEndElement();
        return parts;
    }
}
