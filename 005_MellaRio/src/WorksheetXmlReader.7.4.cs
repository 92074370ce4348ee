/*
 * Reads worksheet XML into an XlsWorksheet: print setup and margin attributes go into its page
 * setup, and child elements that match are turned into selection records added to its Selections.
 * ReadWorksheetChildren walks the children of the current element and hands each match to
 * ReadSelection. Each reader method throws ArgumentNullException on a null reader or sheet.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;

internal partial class WorksheetXmlReader : XlsObject {
    /// <summary>
    /// Orientation is reset to portrait first, so a missing orientation attribute still yields
    /// portrait. Each other setting changes only when its attribute is present. Malformed values
    /// throw from XmlConvert or Enum.Parse, which matches member names in any casing.
    /// </summary>
    private void ReadPrintSetup(XmlReader reader, XlsWorksheet sheet) {
        if (reader == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (sheet == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        IPageSetup pageSetup = sheet.PageSetup;
        pageSetup.Orientation = PageOrientationType.Portrait;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0))) {
            // An explicit first page number turns automatic numbering off.
            pageSetup.AutoFirstPageNumber = false;
            pageSetup.FirstPageNumber = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0))) {
            pageSetup.Orientation = (PageOrientationType)Enum.Parse(typeof(PageOrientationType), reader.Value, true);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0))) {
            pageSetup.CenterHorizontally = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0))) {
            pageSetup.CenterVertically = XmlConvert.ToBoolean(reader.Value);
        }
    }

    private void ReadPageMargins(XmlReader reader, XlsWorksheet sheet) {
        if (reader == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        if (sheet == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        XlsPageSetup pageSetup = (XlsPageSetup)sheet.PageSetup;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6))) {
            pageSetup.RightMargin = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6))) {
            pageSetup.LeftMargin = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6))) {
            pageSetup.BottomMargin = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6))) {
            pageSetup.TopMargin = XmlConvert.ToDouble(reader.Value);
        }
    }

    private void ReadWorksheetChildren(XmlReader reader, XlsWorksheet sheet) {
        if (reader == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }
        if (sheet == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }
        // Moving back from any attribute makes IsEmptyElement describe the element itself. An
        // empty element has no children and no end tag, so reading on would consume sibling nodes.
        reader.MoveToElement();
        if (reader.IsEmptyElement) {
            return;
        }
        reader.Read();
        // The loop stops at this element's end tag, and Skip passes each child with its whole
        // subtree, whether or not it matched.
        while (reader.NodeType != XmlNodeType.EndElement) {
            if (reader.LocalName == RecordTableEnumerator.b("", 11) && reader.NamespaceURI == RecordTableEnumerator.b("", 11)) {
                ReadSelection(reader, sheet);
            }
            reader.Skip();
        }
    }

    private void ReadSelection(XmlReader reader, XlsWorksheet sheet) {
        if (reader == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        if (sheet == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        reader.MoveToElement();
        if (reader.IsEmptyElement) {
            return;
        }
        reader.Read();
        // The record comes from the factory and is filled while the children are read.
        SheetSelection selection = (SheetSelection)RecordFactory.npe(TBIFFRecord.Selection);
        while (reader.NodeType != XmlNodeType.EndElement) {
            if (reader.LocalName == RecordTableEnumerator.b("", 16) && reader.NamespaceURI == RecordTableEnumerator.b("", 16)) {
                // Read steps into the child's text so its Value can be parsed, and Skip then moves
                // on. A value outside 0 to 255 makes ToByte throw OverflowException.
                reader.Read();
                selection.azvk(XmlConvert.ToByte(reader.Value));
                reader.Skip();
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 16) && reader.NamespaceURI == RecordTableEnumerator.b("", 16)) {
                reader.Read();
                selection.azvn(XmlConvert.ToUInt16(reader.Value));
                reader.Skip();
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 16) && reader.NamespaceURI == RecordTableEnumerator.b("", 16)) {
                reader.Read();
                selection.azvm(XmlConvert.ToUInt16(reader.Value));
                reader.Skip();
            }
            reader.Skip();
        }
        // A single range is built from the parsed values. The casts to byte keep only the low
        // eight bits, so 300 becomes 44.
        SelectionRange[] ranges = new SelectionRange[1];
        ranges[0] = new SelectionRange(selection.azvl(), selection.azvl(), (byte)selection.azvn(), (byte)selection.azvn());
        selection.azvk(ranges);
        // The selection is added only after every child parses, so an exception leaves the sheet
        // unchanged.
        sheet.Selections.Add(selection);
    }
}
