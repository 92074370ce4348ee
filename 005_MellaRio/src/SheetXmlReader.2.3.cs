/*
 * Reads three kinds of XML container element by stepping into each one, looping over its child
 * elements, dispatching on each child's local name and then consuming the closing tag. Child
 * values are converted through ValueConverter and passed to setters on the shared workbook2
 * object; one container instead feeds a FormulaWriter that workbook2 supplies once and every child
 * handler reuses. Non-element nodes and unrecognised children are skipped. Some results depend on
 * order: a later child can override what an earlier one set, and the pvs call and ResolveSeries
 * run only after the whole container has been read.
 */
using System;
using System.Xml;

internal partial class SheetXmlReader {
    /// <summary>
    /// Expects the reader on the container's start tag. The loop relies on each handler moving the
    /// reader past the element it handled; otherwise the same element would be matched again.
    /// </summary>
    private void ReadSheetAttributes(System.Xml.XmlTextReader reader) {
        string fillText, sizeText, flagText, enabledText, visibleText, countText;
        bool keepDefault;
        // Stays true unless the element that feeds psz has a value; it decides the pvs call made
        // after the loop.
        keepDefault = true;
        // Steps from the container's start tag onto its first child node.
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            // Moves past whitespace, comments and processing instructions, so the check below sees
            // the next real node or the closing tag.
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
                fillText = ReadStringValue(reader);
                if (fillText != null) {
                    // A missing value (null) leaves the workbook setting untouched rather than
                    // passing null to the converter.
                    workbook2.ptf(ValueConverter.akrf(fillText));
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("n'", 11)) {
                sizeText = ReadStringValue(reader);
                if (sizeText != null) {
                    workbook2.psz(ValueConverter.akrh(sizeText));
                    keepDefault = false;
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
                flagText = ReadStringValue(reader);
                if (flagText != null) {
                    workbook2.puw(ValueConverter.akrf(flagText));
                    // Sets hasSheetData only when this element carries a value; an element without
                    // one changes nothing.
                    hasSheetData = true;
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("[\xb1]", 11)) {
                enabledText = ReadStringValue(reader);
                if (enabledText != null) {
                    workbook2.pti(ValueConverter.akrf(enabledText));
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
                visibleText = ReadStringValue(reader);
                // A null value also differs from the compared string, so a missing value passes
                // true to psw.
                workbook2.psw(visibleText != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("[\xa1]", 11)) {
                countText = ReadStringValue(reader);
                if (countText != null) {
                    workbook2.ptk(ValueConverter.akrh(countText));
                }
                // Passes false to psw even when countText is null. If this element and the one
                // above both appear, whichever comes later decides the psw value.
                workbook2.psw(false);
            }
            else {
                // Skip consumes the whole unknown element, children included, so the loop stays at
                // sibling level.
                reader.Skip();
            }
        }
        // Consumes the container's end tag and leaves the reader on whatever follows it.
        reader.ReadEndElement();
        // Runs after every child is read, so the pvs call happens at most once, however many times
        // the size element appears.
        if (!keepDefault) {
            workbook2.pvs(false);
        }
    }
    private void ReadWorkbookPart(System.Xml.XmlTextReader reader) {
        Border border;
        string formatText;
        Brush2 brush;
        string flagText;
        FormulaWriter writer;
        // Obtained once and shared by every child handler below, so all of them write into the
        // same FormulaWriter.
        writer = workbook2.pup();
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            // The IsEmptyElement check keeps self-closing forms away from ReadBorder; the same
            // guard appears on the formula, properties and brush branches.
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) && !reader.IsEmptyElement) {
                border = ReadBorder(reader);
                if (border != null) {
                    // This aewe overload also receives the writer, unlike the call in
                    // ReadSheetData.
                    border.aewe(workbook2, writer);
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
                formatText = ReadStringValue(reader);
                if (formatText != null) {
                    writer.yud(ValueConverter.akqu(formatText));
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("i?", 11) && !reader.IsEmptyElement) {
                ReadFormulaCell(reader, writer);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) && !reader.IsEmptyElement) {
                ReadProperties(reader, writer.pqe());
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("X'", 11) && !reader.IsEmptyElement) {
                // Only brush.amwx is checked for null afterward, so the code assumes ReadBrush
                // returns an object.
                brush = ReadBrush(reader);
                if (brush.amwx != null) {
                    // amxe runs before amwx is converted with formatter and handed to the writer.
                    brush.amxe(workbook2, false);
                    writer.__n4a44dc15364204a80fe80e90(ValueConverter.akpo(brush.amwx, formatter));
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
                flagText = ReadStringValue(reader);
                // yuc gets true only on an exact match; a null or different value gives false.
                writer.yuc(flagText == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            }
            else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }
    /// <summary>
    /// Each recognised child goes to its own reader. Paired names share one reader and differ by a
    /// flag.
    /// </summary>
    private void ReadSheetData(System.Xml.XmlTextReader reader) {
        Border border;
        bool isCellVariant, isGroupVariant, isCollectionVariant, isTextVariant, isEntryVariant;
        PropertyBag properties;
        reader.Read();
        // Resets sbr at the start, so it ends true only if the element handled further down
        // appears in this container.
        workbook2.pun().sbr(false);
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            // Unlike the other two loops, this one skips self-closing children before dispatch, so
            // no handler here receives an empty element.
            if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.IsEmptyElement) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                border = ReadBorder(reader);
                if (border != null) {
                    border.aewe(workbook2);
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)
                || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                // The flag is true when the matched local name contains the given substring, which
                // tells apart the two names accepted by this branch; the same test is used for the
                // group, collection, text and entry pairs.
                isCellVariant = reader.LocalName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) != -1;
                ReadCell(reader, isCellVariant);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("^h", 3)
                || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                isGroupVariant = reader.LocalName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c\t", 3)) != -1;
                ReadGroup(reader, isGroupVariant);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)
                || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                isCollectionVariant = reader.LocalName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) != -1;
                this.ReadEntryCollection(reader, isCollectionVariant);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("X/", 3)) {
                ReadEntryRecord(reader);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("|#", 3)
                || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                isTextVariant = reader.LocalName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) != -1;
                ReadTextRecord(reader, isTextVariant);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("v\u0005", 3)) {
                ReadNamedTextEntry(reader);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                ReadCategoryText(reader);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                ReadValueText(reader);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("(5", 3)) {
                ReadSeriesText(reader);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("~", 3)) {
                ReadLabelText(reader);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)
                || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                isEntryVariant = reader.LocalName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) != -1;
                this.ReadEntry(reader, isEntryVariant);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                ReadElement(reader, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("h=", 3)) {
                ReadElement(reader, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                ReadElement(reader, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                // Set before the element is read, and never reset within this loop once set.
                workbook2.pun().sbr(true);
                ReadElement(reader, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                ReadProperties(reader, workbook2.puh().pqe());
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
                // ptk(true) is applied before the bag from pur is fetched and filled.
                workbook2.ptk(true);
                properties = workbook2.pur();
                ReadProperties(reader, properties);
            }
            else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // ResolveSeries waits until the end tag has been consumed, so it sees everything read from
        // this container, and it is not called when apje is empty.
        if (apje.Count > 0) {
            ResolveSeries();
        }
    }
}
