/*
 * Serialises spreadsheet content as nested XML through an XmlTextWriter, taking every element and
 * attribute name from RecordTableEnumerator.b. WriteRows emits one element per entry, holding the
 * cell's text (from WriteCellText), a set of conditional value elements and, when present, a
 * border-record block built from its text, cell data, name and table properties. WriteRow emits
 * one element per format that is not skipped as default, remapping its index through formatCodes.
 * WriteCommentInfo writes either a text element or an alignment-plus-worksheet block. Each method
 * closes every element it opens, returning the writer to the depth it received.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2 {
    /// <summary>
    /// Writes one wrapper element per entry, in list order; the wrapper is closed only after the
    /// optional border-record block below.
    /// </summary>
    private void WriteRows(System.Xml.XmlTextWriter writer, EntryList5 entries) {
        for (int i = 0; i < entries.Count; i++) {
            Cell cell = entries.hca(i);
            writer.WriteStartElement(RecordTableEnumerator.b("", 17), (string)null);
            // This element is written only when augi() is false.
            if (!cell.augi()) {
                writer.WriteElementString(RecordTableEnumerator.b("", 17), cell.augk());
            }
            this.WriteCellText(writer, cell.augy());
            // The formatted augj() value is always written; the checks that follow add elements
            // depending on that same type value.
            string value = ValueFormatter.angb(cell.augj());
            WriteValueElement(writer, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), value);
            if (cell.augj() == (CellDataType2)4) {
                WriteValueElement(writer, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), ValueFormatter.anhq(cell.augl()));
            }
            // Type 3 writes the augm() value and skips every optional element in the else branch;
            // other types get each of those only when its value is nonzero or its flag is true.
            if (cell.augj() == (CellDataType2)3) {
                WriteValueElement(writer, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), ValueFormatter.anhq(cell.augm()));
            } else {
                if (cell.augh() != 0d) {
                    WriteValueElement(writer, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), ValueFormatter.angb(cell.augh()));
                }
                if (cell.augp() != 0d) {
                    WriteValueElement(writer, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), ValueFormatter.angb(cell.augp()));
                }
                // augt() is left out for types 2 and 5 even when it is nonzero.
                if (cell.augj() != (CellDataType2)2 && cell.augj() != (CellDataType2)5 && cell.augt() != 0d) {
                    WriteValueElement(writer, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), ValueFormatter.angb(cell.augt()));
                }
                if (cell.augg()) {
                    WriteValueElement(writer, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
                }
                if (cell.augq()) {
                    WriteValueElement(writer, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
                }
            }
            BorderRecord2 record = cell.augo();
            if (record != null) {
                writer.WriteStartElement(RecordTableEnumerator.b("", 17), (string)null);
                // The sized record is written unless rkn() is true and rlj() is false.
                if (!record.rkn() || record.rlj()) {
                    this.WriteSizedRecord(writer, record, 2);
                }
                // A non-empty aebb() text body takes precedence, so cell data is written only when
                // there is no text.
                if (record.aebb() != null && record.aebb().Length > 0) {
                    this.WriteTextBody(writer, record);
                } else if (record.aebf() != null || record.aeaw() != 0) {
                    CellData3 data = record.rkh();
                    // Falls back to the alternate data only when aeaw() is nonzero; if rkh() is
                    // null and aeaw() is zero, WriteCell receives null.
                    if (data == null && record.aeaw() != 0) {
                        data = record.__n2c624232cdd221771294dfbb();
                    }
                    this.WriteCell(writer, data, false, record.aeaw(), record);
                }
                if (record.aean()) {
                    writer.WriteStartElement(RecordTableEnumerator.b("", 17), (string)null);
                    string name = this.GetRecordName(record);
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 17), name);
                    if (record.aebl()) {
                        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
                    }
                    writer.WriteEndElement();
                }
                // When table properties produced nothing but aeaw() is nonzero, an empty element
                // is written in their place.
                bool written = this.WriteTableProperties(writer, record.rli());
                if (!written && record.aeaw() != 0) {
                    writer.WriteElementString(RecordTableEnumerator.b("", 17), (string)null);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes nothing when abbz() is null or abbx() is empty.
    /// </summary>
    private void WriteRow(System.Xml.XmlTextWriter writer, CellValueWriter row) {
        if (row.abbz() == null) {
            return;
        }
        int count = row.abbx().Count;
        if (count == 0) {
            return;
        }
        for (int i = 0; i < count; i++) {
            CellFormat6 format = row.abbx().rgu(i);
            // aksa(i) runs for every index before the skip check, so formats skipped below still
            // advance the context.
            this.sheetContext.rpe().aksa(i);
            bool isDefault = IsDefaultCell(row.rkh(), format.tts());
            // A format is skipped only when ttp() is false and its data matches the default for
            // the row.
            if (!format.ttp() && isDefault) {
                continue;
            }
            writer.WriteStartElement(RecordTableEnumerator.b("", 14), (string)null);
            int index = format.ttv();
            // formatCodes remaps the stored index when it has an entry for it, e.g. ttv() of 3
            // mapped to 7 writes "7"; a missing or null entry keeps the original index.
            if (this.formatCodes != null) {
                object obj = this.formatCodes[index];
                if (obj != null) {
                    index = (int)obj;
                }
            }
            WriteNamedElement(writer, RecordTableEnumerator.b("", 14), ValueFormatter.anhq(index));
            // When ttp() is true, a fixed value is written instead of the format's cell content.
            if (format.ttp()) {
                WriteNamedElement(writer, RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
            } else {
                this.WriteCell(writer, format.tts(), false, 0, (BorderRecord2)null);
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes nothing when the value text is null or empty, so the check on its first character
    /// never sees an empty string.
    /// </summary>
    private void WriteCellText(System.Xml.XmlTextWriter writer, RangeCell cell) {
        if (cell.GetValueText() == null) {
            return;
        }
        if (cell.GetValueText().Length == 0) {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 16), (string)null);
        // A leading '=' marks a formula, written without that character, e.g. "=A1+B1" writes
        // "A1+B1".
        if (cell.GetValueText()[0] == '=') {
            writer.WriteStartElement(RecordTableEnumerator.b("", 16), (string)null);
            writer.WriteStartElement(RecordTableEnumerator.b("", 16), (string)null);
            writer.WriteString(cell.GetValueText().Substring(1));
            writer.WriteEndElement();
            // formulaText adds a further nested block beside the formula, closed before the
            // formula wrapper.
            if (cell.formulaText != null) {
                writer.WriteStartElement(RecordTableEnumerator.b("", 16), (string)null);
                writer.WriteStartElement(RecordTableEnumerator.b("", 16), (string)null);
                writer.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
                writer.WriteEndElement();
                writer.WriteStartElement(RecordTableEnumerator.b("", 16), (string)null);
                writer.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
                writer.WriteStartElement(RecordTableEnumerator.b("", 16), (string)null);
                writer.WriteString(cell.formulaText);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        } else {
            // Non-formula text is passed through angd before it is written.
            writer.WriteStartElement(RecordTableEnumerator.b("", 16), (string)null);
            writer.WriteString(ValueFormatter.angd(cell.GetValueText()));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The text goes through anhx and is written two elements deep.
    /// </summary>
    private void WriteTextElement(System.Xml.XmlTextWriter writer, string text) {
        text = ValueFormatter.anhx(text);
        writer.WriteStartElement(RecordTableEnumerator.b("", 14), (string)null);
        writer.WriteStartElement(RecordTableEnumerator.b("", 14), (string)null);
        writer.WriteString(text);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteListElement(System.Xml.XmlTextWriter writer, string text, string[] items) {
        text = ValueFormatter.anhx(text);
        writer.WriteStartElement(RecordTableEnumerator.b("", 19), (string)null);
        writer.WriteStartElement(RecordTableEnumerator.b("", 19), (string)null);
        writer.WriteString(text);
        writer.WriteEndElement();
        // A null or empty array writes only the text part; otherwise a count attribute comes
        // first, then one child per item carrying its zero-based position, e.g. {"a","b"} writes
        // count 2 and items 0 and 1.
        if (items != null && items.Length != 0) {
            writer.WriteStartElement(RecordTableEnumerator.b("", 19), (string)null);
            writer.WriteStartElement(RecordTableEnumerator.b("", 19), (string)null);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), ValueFormatter.anhq(items.Length));
            writer.WriteEndElement();
            for (int i = 0; i < items.Length; i++) {
                writer.WriteStartElement(RecordTableEnumerator.b("", 19), (string)null);
                writer.WriteAttributeString(RecordTableEnumerator.b("", 19), ValueFormatter.anhq(i));
                writer.WriteElementString(RecordTableEnumerator.b("", 19), items[i]);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a single element whose attributes depend on the arguments; with skipRotation set, no
    /// rotation attribute is written.
    /// </summary>
    private void WriteAlignment(System.Xml.XmlTextWriter writer, TextAlignment3 alignment, bool skipRotation, int rotation) {
        writer.WriteStartElement(RecordTableEnumerator.b("", 2), (string)null);
        if (!skipRotation) {
            // A rotation of 255 writes a fixed string; any other value is scaled, e.g. 45 becomes
            // -2700000.
            if (rotation != 255) {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 2), ValueFormatter.anhq(rotation * -60000));
            } else {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
            }
        }
        // Alignment value 9 writes no alignment attribute.
        if (alignment != (TextAlignment3)9) {
            string value = ValueFormatter.anha(alignment);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 2), value);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Alignment value 7 omits the alignment attribute and kind 2 adds one more; the empty child
    /// element is always written.
    /// </summary>
    private static void WriteBorderAttribute(System.Xml.XmlTextWriter writer, TextAlignment3 alignment, ValueKind2 kind) {
        writer.WriteStartElement(RecordTableEnumerator.b("", 11), (string)null);
        if (alignment != (TextAlignment3)7) {
            string value = ValueFormatter.angc(alignment);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), value);
        }
        if (kind == (ValueKind2)2) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
        writer.WriteElementString(RecordTableEnumerator.b("", 11), (string)null);
        writer.WriteEndElement();
    }

    private void WriteCommentInfo(System.Xml.XmlTextWriter writer, ShapeTextBox textBox) {
        string displayText = textBox.BuildDisplayText();
        // Returns without output only when both texts are null; BuildText() is called only when
        // displayText is null.
        if (displayText == null && textBox.BuildText() == null) {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 19), (string)null);
        // Display text takes precedence; without it, the block holds the vertical alignment with
        // rotation, an empty element, then the worksheet content built from the text box and
        // styleTable.
        if (displayText != null) {
            this.WriteTextElement(writer, displayText);
        } else {
            writer.WriteStartElement(RecordTableEnumerator.b("", 19), (string)null);
            this.WriteAlignment(writer, textBox.GetVerticalAlign(), false, textBox.GetRotation());
            writer.WriteElementString(RecordTableEnumerator.b("", 19), (string)null);
            DataValidationWriter value = DataValidationWriter.ayql(textBox, this.styleTable);
            WriteWorksheet(writer, value);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
}
