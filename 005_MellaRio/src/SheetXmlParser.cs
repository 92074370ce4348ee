/*
 * Reads three kinds of XML record with an XmlTextReader and passes what they hold to shared state.
 * Each method steps from the record's start tag into its children and, until the record's end tag,
 * sends each child element to a branch chosen by its local name. Other nodes and unmatched
 * elements are skipped. Values go to context2, to a CellValueWriter taken from context2.roi(), or
 * to the isDirty, asdo and asdr fields. The reader must sit on the record's start tag, and each
 * method consumes everything through the matching end tag.
 */
using System;
using System.Xml;

internal partial class SheetXmlParser {
    /// <summary>
    /// useDefault is cleared only by the second branch, and only when that branch had a value; it
    /// decides whether context2.rof(false) runs after the loop.
    /// </summary>
    private void ReadDataRecord(XmlTextReader reader) {
        bool useDefault = true;
        // Read moves from the record's start tag to its first child, so the loop tests the
        // children and not the record itself.
        reader.Read();
        // The loop ends only on an end tag, so each branch must move the reader past the child it
        // handled; a branch that left the reader in place would loop forever.
        while (reader.NodeType != XmlNodeType.EndElement) {
            // MoveToContent passes over whitespace, comments and processing instructions; a text
            // node still lands here as a non-element and is skipped below.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
                string value = ReadStringValue(reader);
                // A null value makes no call to context2, so a missing value leaves the earlier
                // setting unchanged.
                if (value != null)
                    context2.rps(ValueFormatter.anhs(value));
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
                string value = ReadStringValue(reader);
                if (value != null) {
                    context2.rny(ValueFormatter.anhu(value));
                    useDefault = false;
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
                string value = ReadStringValue(reader);
                if (value != null) {
                    context2.rod(ValueFormatter.anhs(value));
                    // isDirty is a field of the class, so this flag outlives the call and is seen
                    // by its other methods.
                    isDirty = true;
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
                string value = ReadStringValue(reader);
                if (value != null)
                    context2.roi(ValueFormatter.anhs(value));
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
                string value = ReadStringValue(reader);
                // Unlike the other branches there is no null check: rny is always called, with
                // true whenever the text differs from the string b returns.
                context2.rny(value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
                string value = ReadStringValue(reader);
                if (value != null)
                    context2.roj(ValueFormatter.anhu(value));
                // rny(false) runs even when value is null, after roj has been given any parsed
                // value.
                context2.rny(false);
            } else {
                // Skip drops the whole unmatched child, including its subtree.
                reader.Skip();
            }
        }
        // This consumes the record's end tag and leaves the reader on the node that follows the
        // record.
        reader.ReadEndElement();
        if (!useDefault)
            context2.rof(false);
    }
    private void ReadCellRecord(XmlTextReader reader) {
        CellValueWriter writer;
        // One writer is taken before the children are read, and every branch fills either it or
        // the object its rli() returns.
        writer = context2.roi();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            // When an element of this name is empty, this branch does not run; the element moves
            // on to the later tests and is skipped if none of them matches.
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement) {
                AnchorInfo anchor = ReadOptionalFont(reader);
                // A null anchor means there is no font to apply, and the writer is left untouched.
                if (anchor != null)
                    anchor.ahjc(context2, writer);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) {
                string value = ReadStringValue(reader);
                if (value != null)
                    writer.abbw(ValueFormatter.anhh(value));
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement) {
                this.aseb(reader, writer);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement) {
                // This uses the same aseb helper as the branch above, but targets writer.rli()
                // rather than the writer itself.
                this.aseb(reader, writer.rli());
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement) {
                RichTextBuilder builder = ReadShapeFormatOrDefault(reader);
                // The style, the font runs and the formatted value are written only when the
                // builder ended with a font. The run writing and the value formatting both use
                // asdo.
                if (builder.currentFont != null) {
                    builder.ApplyStyleSource(context2, false);
                    builder.WriteFontRuns(builder.currentFont, asdo);
                    writer.rkj(ValueFormatter.angb(builder.currentFont, asdo));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) {
                string value = ReadStringValue(reader);
                // Only an exact match with b's string sets true; any other value sets false.
                if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                    writer.abbv(true);
                else
                    writer.abbv(false);
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }
    private void ReadRowBlock(XmlTextReader reader) {
        reader.Read();
        // The flag on context2.rpn() is reset before the children are read. Within this method,
        // only the branch that calls txw(true) sets it, so afterwards it shows whether that child
        // appeared.
        context2.rpn().txw(false);
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            // Empty elements are skipped before dispatch here, so no handler below is given an
            // empty element.
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
                AnchorInfo anchor = ReadOptionalFont(reader);
                if (anchor != null)
                    anchor.ahjc(context2);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)
                || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
                // Two names share one handler. The bool tells the handler which of the two it got,
                // by checking whether the local name contains a given substring.
                ReadTextElement(reader, reader.LocalName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) != -1);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)
                || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
                ReadChildren(reader, reader.LocalName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) != -1);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)
                || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
                ReadRowRecord(reader, reader.LocalName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) != -1);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
                ReadCellRecord2(reader);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)
                || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
                ReadTextRecord(reader, reader.LocalName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) != -1);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
                ReadStringItem(reader);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
                ReadRowElement(reader);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
                ReadSharedStringElement(reader);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
                ReadCellElement(reader);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
                ReadTextElement(reader);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)
                || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
                ReadRecord(reader, reader.LocalName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) != -1);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
                // ReadNode is given a name string along with the reader, and this string differs
                // from branch to branch.
                ReadNode(reader, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
                ReadNode(reader, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
                ReadNode(reader, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
                // The flag is set before ReadNode runs, so it is already true while the child is
                // read.
                context2.rpn().txw(true);
                ReadNode(reader, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) && !reader.IsEmptyElement) {
                this.aseb(reader, context2.rph().rli());
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
                // rpw(true) is set before the drawing is fetched, and ReadElements then fills the
                // DrawingPart that rpq returned.
                context2.rpw(true);
                DrawingPart drawing = context2.rpq();
                ReadElements(reader, drawing);
            } else {
                reader.Skip();
            }
        }
        // This consumes the block's end tag, after which the children can no longer be read.
        reader.ReadEndElement();
        // ProcessEntries runs once, after the whole block is read, and is skipped when asdr is
        // empty.
        if (asdr.Count > 0)
            ProcessEntries();
    }
}
