internal partial class WorksheetReader {
    /// <summary>
    /// Creates the record for tagName via ParseRecord, wraps it in a CellEntry4 that is appended to
    /// entries, then walks the child elements of the current element. Each child's local name picks
    /// one branch. That branch either stores a raw attribute string on the entry, converts a value
    /// and sets it on the record, or hands off to a nested reader. Unmatched children are skipped.
    /// Unlike ReadSheetContent it has no empty-element check, so it expects the reader on a start
    /// element that has content.
    /// </summary>
    private IRecordSink ReadSheet(System.Xml.XmlTextReader reader, string tagName) {
        IRecordSink record = this.ParseRecord(tagName);
        record.jzw = tagName;
        CellEntry4 entry = new CellEntry4();
        entry.ᜀ = record;
        // The entry is registered before any child is read; its remaining fields are only filled
        // in by the loop below.
        entries.Add(entry);
        // Steps off the start tag onto the first child node.
        reader.Read();
        // Every branch must consume its whole child, as Skip does in the fallback, so that the
        // next pass lands on the following sibling or on this element's closing tag.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            // MoveToContent passes over whitespace, comments and processing instructions; any
            // other non-element node, such as text, is skipped below.
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            // Names are compared with ==, which is ordinal and case-sensitive, and branches are
            // tried in order, so the first match wins.
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                entry.ᜂ = ReadValueAttribute(reader);
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                this.ReadRecordValues(reader, record);
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                string borderValue = ReadValueAttribute(reader);
                // The border value is applied only when the context kind passes one of the two
                // BlankTest checks; otherwise the attribute is read and dropped.
                if (BlankTest.ᜇ(context2.ᝅ()) || BlankTest.ᜁ(context2.ᝅ())) {
                    if (borderValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)
                        || borderValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                        record.ᜀ(BorderKind.ᜀ);
                    }
                }
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) && !reader.IsEmptyElement) {
                record.ᜰ().ᜂ(true);
                // For TokenKind3.ᜆ the value 90 or 0 is chosen by tagName and set before
                // ReadRecords runs; any other tagName leaves it unset.
                if (context2.ᝅ() == TokenKind3.ᜆ) {
                    if (tagName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                        record.ᜰ().ᜄ(90);
                    } else if (tagName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                        record.ᜰ().ᜄ(0);
                    }
                }
                this.ReadRecords(reader, record.ᜰ(), false);
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                CellFormat6 format = record.ᜐ();
                // The format is fetched before the read. If ReadOptionalItem reports nothing was
                // read, its Pattern is reset to ColorKind.ᜀ.
                bool hasItem = ReadOptionalItem(reader, record.ᜀ());
                if (!hasItem) {
                    format.Pattern = ColorKind.ᜀ;
                }
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                CellFormat6 fillFormat = record.kcg();
                bool hasFill = ReadOptionalItem(reader, record.ᜋ());
                if (!hasFill) {
                    fillFormat.Pattern = ColorKind.ᜀ;
                }
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                // Attributes are read without moving the reader, so Skip at the end must still
                // consume the element and any children.
                string attribute = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
                if (attribute != null) {
                    record.ᜁ().Text = attribute;
                }
                attribute = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
                // A missing attribute leaves IsAuto unchanged. A present one sets IsAuto true for
                // every value except the compared string.
                if (attribute != null) {
                    SheetRecord2 sheetRecord = record.ᜁ();
                    sheetRecord.IsAuto = attribute != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
                }
                reader.Skip();
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                string flagValue = ReadValueAttribute(reader);
                // This passes true only on an exact match; a null from a missing attribute yields
                // false.
                record.ᜅ(flagValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                string firstValue = ReadValueAttribute(reader);
                if (firstValue != null) {
                    record.ᜀ(ValueConverter2.rzq(firstValue));
                }
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                string secondValue = ReadValueAttribute(reader);
                if (secondValue != null) {
                    record.ᜁ(ValueConverter2.rzq(secondValue));
                }
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                string styleValue = ReadValueAttribute(reader);
                if (styleValue != null) {
                    record.ᜀ(ValueConverter2.rzr(styleValue));
                    // The first item of context2.jcw is changed only when all four conditions
                    // hold. The Count check keeps ᜀ(0) from running on an empty collection.
                    if (styleValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)
                        && ValueConverter2.ᜂ(context2.ᝅ())
                        && record.kbo() == 0
                        && context2.jcw.Count > 0) {
                        context2.jcw.ᜀ(0).ᜍ(false);
                    }
                }
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) && !reader.IsEmptyElement) {
                this.ReadItem(reader, record.ᜪ());
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                // ReadFillStyle builds the CellRecord3 from this child, which is then applied to
                // record.ᜁ() using both contexts.
                CellRecord3 cellRecord = ReadFillStyle(reader);
                cellRecord.ᜀ(record.ᜁ(), context2, workbookContext);
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                entry.ᜃ = ReadValueAttribute(reader);
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                entry.ᜄ = ReadValueAttribute(reader);
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                entry.ᜅ = ReadValueAttribute(reader);
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                string alignmentValue = ReadValueAttribute(reader);
                if (alignmentValue != null) {
                    // A match on the value gives Alignment3.ᜀ. Otherwise the choice turns on
                    // tagName rather than the value: one tag gives ᜂ and every other gives ᜁ.
                    if (alignmentValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                        record.ᜀ(Alignment3.ᜀ);
                    } else if (tagName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                        record.ᜀ(Alignment3.ᜂ);
                    } else {
                        record.ᜀ(Alignment3.ᜁ);
                    }
                    // kbb is set whenever the attribute is present, whichever alignment was
                    // chosen.
                    record.kbb = true;
                }
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                string formatValue = ReadValueAttribute(reader);
                if (formatValue != null) {
                    record.ᜁ().Format = ValueConverter2.ᝑ(formatValue);
                }
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                string thirdValue = ReadValueAttribute(reader);
                if (thirdValue != null) {
                    record.ᜂ(ValueConverter2.ᝃ(thirdValue));
                }
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                string numberText = ReadValueAttribute(reader);
                if (numberText != null) {
                    double number = ValueConverter2.ᝍ(numberText);
                    // A zero result is not passed on, so for example text converting to 0 leaves
                    // the record's current value in place.
                    if (number != 0d) {
                        record.ᜄ(number);
                    }
                }
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                string fourthValue = ReadValueAttribute(reader);
                if (fourthValue != null) {
                    record.ᜅ(ValueConverter2.ᝃ(fourthValue));
                }
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                string idValue = ReadValueAttribute(reader);
                if (idValue != null) {
                    record.ᜆ(ValueConverter2.ᝍ(idValue));
                }
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                string fifthValue = ReadValueAttribute(reader);
                if (fifthValue != null) {
                    record.ᜄ(ValueConverter2.ᝃ(fifthValue));
                }
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                string capacityValue = ReadValueAttribute(reader);
                if (capacityValue != null) {
                    record.ᜁ().Capacity = ValueConverter2.ᝌ(capacityValue);
                }
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                string sixthValue = ReadValueAttribute(reader);
                if (sixthValue != null) {
                    record.ᜂ(ValueConverter2.ᝌ(sixthValue));
                }
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                string seventhValue = ReadValueAttribute(reader);
                if (seventhValue != null) {
                    record.ᜁ(ValueConverter2.ᝌ(seventhValue));
                }
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                entry.ᜆ = ReadValueAttribute(reader);
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                // This is reset to false first; ReadSheetContent sets it true only if it reads its
                // item child, so the flag ends up recording whether that child appeared.
                record.ᜌ(false);
                ReadSheetContent(reader, record);
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                record.ᜊ(ReadValueAttribute(reader) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
            } else {
                reader.Skip();
            }
        }
        // This consumes the closing tag and leaves the reader on the node after this element;
        // XmlReader throws if the current node is not an end element.
        reader.ReadEndElement();
        return record;
    }

    /// <summary>
    /// Reads the children of one element into the record. An empty element is skipped whole and
    /// leaves the record untouched. Otherwise one child name has its value converted through
    /// ValueConverter2.sah and set on the record. A non-empty child of the other name is read into
    /// record.ᜈ() and marks the record with ᜌ(true). All other children are skipped.
    /// </summary>
    private void ReadSheetContent(System.Xml.XmlTextReader reader, IRecordSink record) {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        // Moves from the start tag to the first child; the loop ends at this element's closing
        // tag.
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
                string value = ReadValueAttribute(reader);
                record.ᜀ(ValueConverter2.sah(value));
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) && !reader.IsEmptyElement) {
                this.ReadItem(reader, record.ᜈ());
                record.ᜌ(true);
            } else {
                reader.Skip();
            }
        }
        // Consumes the closing tag so the caller's loop resumes at the next sibling.
        reader.ReadEndElement();
    }
}
