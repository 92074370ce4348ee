internal partial class SheetXmlReader {
    /// <summary>
    /// Reads the children of the current interval element into builder and stops at its closing
    /// tag. Each child's local name is tested against the branches in order, and the first match
    /// decides how that child is read; any other child is skipped whole.
    /// </summary>
    private void ReadIntervalElement(System.Xml.XmlTextReader reader, ElementBuilder builder) {
        int key = 9;
        bool hasTypeElement = false;
        bool hasItem = false;
        // Moves off the start tag onto the first child, so the loop begins inside the element.
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            // MoveToContent passes over whitespace, comments and processing instructions. Text
            // nodes that remain are skipped below, so each pass either handles an element or moves
            // past one node.
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                // Records that a type element was seen, which stops the default applied after the
                // loop.
                hasTypeElement = true;
                string value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (value != null) {
                    builder.ᜂ(value);
                }
                value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (value != null) {
                    // The flag is true whenever the attribute is present and differs from the
                    // compared string, so any unexpected value counts as true.
                    builder.ᜍ(value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
                // Only this element's attributes are used; Skip steps over the element and
                // anything inside it.
                reader.Skip();
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                hasItem = true;
                // ReadItem runs even when builder is null so the reader still moves past the
                // element; its result is applied only when a builder exists.
                ParsedValue item = ReadItem(reader);
                if (builder != null) {
                    item.ᜀ(builder, twt);
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                ParsedValue pair = ReadItemPair(reader);
                if (pair != null && builder != null) {
                    pair.ᜀ(builder, twt);
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement) {
                this.ReadElement(reader, builder.jdh());
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                PageLayoutWriter layout = ReadElementData(reader);
                if (layout != null) {
                    layout.WriteIntervalLayout(twu, builder);
                }
            } else {
                reader.Skip();
            }
        }
        // The loop ends only on an EndElement node, so this consumes the interval element's own
        // closing tag.
        reader.ReadEndElement();
        // A null builder is reported only after the whole element has been read. The return keeps
        // the default step below from using a null builder if ThrowInvalidValue returns.
        if (builder == null) {
            this.ThrowInvalidValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            return;
        }
        // When items were read but no type element was seen, ᜂ(true) is applied as a default.
        if (!hasTypeElement && hasItem) {
            builder.ᜂ(true);
        }
    }

    /// <summary>
    /// Reads the children of a properties element into builder, using the same ordered name tests
    /// as ReadIntervalElement. Branches guarded by data != null are passed over when data is null,
    /// so such a child is tested against the later branches or skipped.
    /// </summary>
    private void ReadIntervalProperties(System.Xml.XmlTextReader reader, ElementBuilder builder, ChartSeriesNode data) {
        int key = 1;
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && data != null) {
                this.ReadSheetRecords(reader, data);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                string attribute = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (attribute != null) {
                    builder.ᜂ(attribute);
                }
                attribute = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (attribute != null) {
                    builder.ᜍ(attribute != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
                reader.Skip();
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement) {
                this.ReadElement(reader, builder.jdh());
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                ParsedValue item = ReadItem(reader);
                item.ᜀ(builder, twt);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                // ReadAttributeValue returns a string or null; the value goes through
                // ValueConverter2.ᝄ before it is stored.
                string alignment = ReadAttributeValue(reader);
                if (alignment != null) {
                    builder.ᜂ(ValueConverter2.ᝄ(alignment));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                // The value is read and discarded, which only moves the reader past this element.
                ReadAttributeValue(reader);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                string visible = ReadAttributeValue(reader);
                if (visible != null) {
                    builder.ᜏ(visible != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                string firstFlag = ReadAttributeValue(reader);
                if (firstFlag != null) {
                    // Each of these flag branches sets one CellFlags member to true when the value
                    // differs from the compared string; a missing value leaves the flag unchanged.
                    builder.ᜀ(CellFlags.ᜁ, firstFlag != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                string locked = ReadAttributeValue(reader);
                if (locked != null && builder != null) {
                    builder.ᜈ(locked != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                string secondFlag = ReadAttributeValue(reader);
                if (secondFlag != null) {
                    builder.ᜀ(CellFlags.ᜃ, secondFlag != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                string thirdFlag = ReadAttributeValue(reader);
                if (thirdFlag != null) {
                    builder.ᜀ(CellFlags.ᜅ, thirdFlag != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                string fourthFlag = ReadAttributeValue(reader);
                if (fourthFlag != null) {
                    builder.ᜀ(CellFlags.ᜂ, fourthFlag != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                // Whitespace handling is switched to All so ReadElementString keeps text made only
                // of whitespace, which Significant mode would drop.
                reader.WhitespaceHandling = System.Xml.WhitespaceHandling.All;
                string text = reader.ReadElementString();
                if (text != null) {
                    builder.ᜁ(ValueConverter2.sbf(text));
                }
                // Sets the mode to Significant, not to whatever mode was active before this
                // branch.
                reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && data != null) {
                string marker = ReadAttributeValue(reader);
                // ᜈ(true) is called only on an exact match; any other value, or null, changes
                // nothing.
                if (marker == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                    data.ᜈ(true);
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                // The children are read into the object returned by data.uuu().ᜆ().
                ReadChildren(reader, data.uuu().ᜆ());
            } else {
                reader.Skip();
            }
        }
        // Consumes the closing tag of the properties element, which the loop condition has
        // reached.
        reader.ReadEndElement();
    }
}
