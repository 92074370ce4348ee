/*
 * Reads a worksheet's XML into an XlsWorksheet by walking the child elements of the current
 * element and passing each one, by local name, to its own reader. One kind of element is copied
 * as-is into a MemoryStream that goes back to the caller through a ref parameter. After the walk,
 * the saved conditional-format blocks from the worksheet's data holder are handed to uxb with the
 * worksheet. If the worksheet's ExtLstStream is non-empty, it is parsed again: ReadSheetPart
 * passes matching children to ReadConditionalFormats, which goes on to ReadSparklineGroups or the
 * four-argument conditional-format overload. ReadSheetPart and ReadConditionalFormats finish by
 * reading past their own element, while ReadSparklineGroups stops on its closing tag and does not
 * move at all for an empty element.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader {
    /// <summary>
    /// Reads children until it meets the enclosing end tag, which it does not consume. The ref
    /// stream is replaced whatever the caller passed in.
    /// </summary>
    private void ReadWorksheet(XmlReader xmlReader, XlsWorksheet worksheet, ref MemoryStream extStreamContentStream, string sourceStorageId, Dictionary<string, object> contentData_)
    {
        string str_;
        int num_;
        XmlWriter writer_;
        WorksheetDataHolder dataHolder_;
        WorkbookSerializer chartData_;
        List<ConditionalFormatBlock> savedConditionalFormats_;
        XmlReader extReader_;

        extStreamContentStream = new MemoryStream();
        // The writer and the stream stay open together until the flush below; the stream becomes
        // the ref output.
        writer_ = UtilityMethods.buc((Stream)extStreamContentStream, Encoding.UTF8);
        // A single wrapper element gives every copied node one common root; it is closed by
        // WriteEndElement after the loop.
        writer_.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));

        // Every branch must move the reader forward, or the loop would repeat on the same node.
        // Skip on an element moves past its whole subtree to the next sibling.
        while (!xmlReader.EOF && xmlReader.NodeType != XmlNodeType.EndElement) {
            if (xmlReader.NodeType != XmlNodeType.Element) {
                xmlReader.Skip();
                continue;
            }
            if ((str_ = xmlReader.LocalName) == null) {
                xmlReader.Skip();
                continue;
            }
            // The 25-entry name table is built on the first call and kept in a static field for
            // later calls. Each name maps to one switch case from 0 to 24.
            if (LookupTables2.bcxo == null) {
                LookupTables2.bcxo = new Dictionary<string, int>(25) {
                    { RecordTableEnumerator.b("", 3), 0 },
                    { RecordTableEnumerator.b("", 3), 1 },
                    { RecordTableEnumerator.b("", 3), 2 },
                    { RecordTableEnumerator.b("", 3), 3 },
                    { RecordTableEnumerator.b("", 3), 4 },
                    { RecordTableEnumerator.b("", 3), 5 },
                    { RecordTableEnumerator.b("", 3), 6 },
                    { RecordTableEnumerator.b("", 3), 7 },
                    { RecordTableEnumerator.b("", 3), 8 },
                    { RecordTableEnumerator.b("", 3), 9 },
                    { RecordTableEnumerator.b("", 3), 10 },
                    { RecordTableEnumerator.b("", 3), 11 },
                    { RecordTableEnumerator.b("", 3), 12 },
                    { RecordTableEnumerator.b("", 3), 13 },
                    { RecordTableEnumerator.b("", 3), 14 },
                    { RecordTableEnumerator.b("", 3), 15 },
                    { RecordTableEnumerator.b("", 3), 16 },
                    { RecordTableEnumerator.b("", 3), 17 },
                    { RecordTableEnumerator.b("", 3), 18 },
                    { RecordTableEnumerator.b("", 3), 19 },
                    { RecordTableEnumerator.b("", 3), 20 },
                    { RecordTableEnumerator.b("", 3), 21 },
                    { RecordTableEnumerator.b("", 3), 22 },
                    { RecordTableEnumerator.b("", 3), 23 },
                    { RecordTableEnumerator.b("", 3), 24 }
                };
            }
            // Names missing from the table are skipped together with their subtrees.
            if (!LookupTables2.bcxo.TryGetValue(str_, out num_)) {
                xmlReader.Skip();
                continue;
            }
            switch (num_) {
                case 0:
                    ReadSheetData(xmlReader, worksheet);
                    break;
                // This element is recognised but dropped without being read.
                case 1:
                    xmlReader.Skip();
                    break;
                case 2:
                    ReadInnerShapes(xmlReader, worksheet);
                    break;
                case 3:
                    ReadOleObjects(xmlReader, worksheet);
                    break;
                case 4:
                    ReadHeaderFooter(xmlReader, worksheet, null);
                    break;
                case 5:
                    ReadSheetProperty(xmlReader, worksheet, contentData_);
                    break;
                // WriteNode copies the element and everything inside it into the ext stream,
                // without default attributes, and leaves the reader after that element.
                case 6:
                    writer_.WriteNode(xmlReader, false);
                    break;
                case 7:
                    ReadBackgroundImage(xmlReader, worksheet, sourceStorageId);
                    break;
                case 8:
                    ReadDataValidations(xmlReader, worksheet);
                    break;
                case 9:
                    asoe(xmlReader, worksheet);
                    break;
                case 10:
                    ReadWorksheetPageSetup(xmlReader, worksheet);
                    break;
                case 11:
                    ReadPageSetup(xmlReader, worksheet.PageSetup);
                    break;
                // A new RecordNameLookup is created for each margins element read.
                case 12:
                    ReadPageMargins(xmlReader, worksheet.PageSetup, new RecordNameLookup());
                    break;
                // Cases 13 and 14 cast PageSetup to XlsPageSetup; any other implementation would
                // throw InvalidCastException here.
                case 13:
                    ReadPageSetupAttributes(xmlReader, (XlsPageSetup)worksheet.PageSetup);
                    break;
                case 14:
                    ReadHeaderFooter(xmlReader, (XlsPageSetup)worksheet.PageSetup);
                    break;
                case 15:
                    ReadHorizontalPageBreaks(xmlReader, worksheet);
                    break;
                case 16:
                    ReadVerticalPageBreaks(xmlReader, worksheet);
                    break;
                case 17:
                    ReadCustomProperties(xmlReader, worksheet);
                    break;
                case 18:
                    ReadProtectedRanges(xmlReader, worksheet);
                    break;
                case 19:
                    ReadSheetProtection(xmlReader, worksheet, RecordTableEnumerator.b("", 3));
                    break;
                case 20:
                    ReadAllowEditRanges(xmlReader, worksheet);
                    break;
                case 21:
                    ReadSheetRows(xmlReader, worksheet);
                    break;
                case 22:
                    ReadDataHolderStream(xmlReader, worksheet);
                    break;
                case 23:
                    ReadCustomSheetEntry(xmlReader, worksheet, sourceStorageId);
                    break;
                case 24:
                    ReadExtLstStream(xmlReader, worksheet);
                    break;
                default:
                    xmlReader.Skip();
                    break;
            }
        }

        // The wrapper is closed and the writer flushed before rewinding, so the caller receives
        // the complete content starting at position 0.
        writer_.WriteEndElement();
        writer_.Flush();
        extStreamContentStream.Position = 0;
        UtilityMethods.buc((Stream)extStreamContentStream);
        // This runs only after every child has been read, so uxb receives the block list as it
        // stands once the whole sheet is parsed.
        dataHolder_ = worksheet.DataHolder;
        chartData_ = dataHolder_.uwz();
        savedConditionalFormats_ = chartData_.alni();
        dataHolder_.uxb(savedConditionalFormats_, worksheet);

        // Runs only for a non-null, non-empty stream. The position is reset to 0 both before and
        // after parsing, so anything reading the stream later also starts at its beginning.
        if (worksheet.ExtLstStream != null && worksheet.ExtLstStream.Length > 0) {
            worksheet.ExtLstStream.Position = 0;
            extReader_ = UtilityMethods.buc(worksheet.ExtLstStream);
            ReadSheetPart(extReader_, worksheet);
            worksheet.ExtLstStream.Position = 0;
        }
    }

    /// <summary>
    /// Throws ArgumentNullException for a null argument, and XmlException unless the reader is on
    /// the expected element. Matching children go to ReadConditionalFormats; all other children are
    /// skipped.
    /// </summary>
    private void ReadSheetPart(XmlReader xmlReader, XlsWorksheet worksheet)
    {
        string localName_;
        if (xmlReader == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (worksheet == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (xmlReader.LocalName != RecordTableEnumerator.b("", 18))
            throw new XmlException();
        // An empty element has no children, so only the final Read is needed to move past it.
        if (!xmlReader.IsEmptyElement) {
            xmlReader.Read();
            while (xmlReader.NodeType != XmlNodeType.EndElement) {
                if (xmlReader.NodeType != XmlNodeType.Element) {
                    xmlReader.Skip();
                    continue;
                }
                localName_ = xmlReader.LocalName;
                if (localName_ != null && localName_ == RecordTableEnumerator.b("", 18))
                    ReadConditionalFormats(worksheet, xmlReader);
                else
                    xmlReader.Skip();
            }
        }
        // Consumes the end tag, or the empty element, so the caller's loop carries on at the next
        // sibling.
        xmlReader.Read();
    }

    /// <summary>
    /// Checks its arguments and the element name the same way ReadSheetPart does, then sends each
    /// child to one of two handlers by local name and skips any other child.
    /// </summary>
    private void ReadConditionalFormats(XlsWorksheet worksheet, XmlReader xmlReader)
    {
        string localName_;
        WorkbookSerializer chartData_;
        List<ConditionalFormatBlock> savedConditionalFormats_;
        if (worksheet == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 13));
        if (xmlReader == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 13));
        if (xmlReader.LocalName != RecordTableEnumerator.b("", 13))
            throw new XmlException();
        if (!xmlReader.IsEmptyElement) {
            xmlReader.Read();
            while (xmlReader.NodeType != XmlNodeType.EndElement) {
                if (xmlReader.NodeType != XmlNodeType.Element) {
                    xmlReader.Skip();
                    continue;
                }
                if ((localName_ = xmlReader.LocalName) == null) {
                    xmlReader.Skip();
                }
                else if (localName_ == RecordTableEnumerator.b("", 13)) {
                    ReadSparklineGroups(worksheet, xmlReader);
                }
                else if (localName_ == RecordTableEnumerator.b("", 13)) {
                    // Steps inside the element before handing over, so the overload starts at its
                    // first child rather than at the element itself.
                    xmlReader.Read();
                    // The saved block list is fetched again from the data holder for each matching
                    // element and passed with worksheet.ConditionalFormats and a true flag.
                    chartData_ = worksheet.DataHolder.uwz();
                    savedConditionalFormats_ = chartData_.alni();
                    ReadConditionalFormats(xmlReader, worksheet.ConditionalFormats, savedConditionalFormats_, true);
                }
                else {
                    xmlReader.Skip();
                }
            }
        }
        // Moves past this element's end tag, or past the element itself if it was empty.
        xmlReader.Read();
    }

    /// <summary>
    /// Parses each matching child with ReadSparklineGroup and adds the result, cast to
    /// ISparklineGroup, to worksheet.SparklineGroups.
    /// </summary>
    private void ReadSparklineGroups(XlsWorksheet worksheet, XmlReader xmlReader)
    {
        string localName_;
        if (worksheet == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 10));
        if (xmlReader == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 10));
        if (xmlReader.LocalName != RecordTableEnumerator.b("", 10))
            throw new XmlException();
        // Unlike the other two readers, an empty element returns here with the reader still on it.
        if (xmlReader.IsEmptyElement)
            return;
        xmlReader.Read();
        // The loop stops on the closing tag and returns without consuming it.
        while (xmlReader.NodeType != XmlNodeType.EndElement) {
            if (xmlReader.NodeType != XmlNodeType.Element) {
                xmlReader.Skip();
                continue;
            }
            localName_ = xmlReader.LocalName;
            if (localName_ != null && localName_ == RecordTableEnumerator.b("", 10)) {
                worksheet.SparklineGroups.Add((ISparklineGroup)ReadSparklineGroup(xmlReader, worksheet));
                // After the group is added, one Read moves past the position where
                // ReadSparklineGroup left the reader.
                xmlReader.Read();
            }
            else {
                xmlReader.Skip();
            }
        }
    }
}
