/*
 * Reads parts of a worksheet from XML by walking down element by element. Each container reader
 * steps into its element, hands children with a known name to a deeper reader, skips every other
 * node, and then steps past its own end tag. The chains run from the sheet body to the rows
 * section to shapes, from the sheet format to sheet data to stored extension nodes, and from a
 * sheet section to a header-footer reader to sparkline groups. WriteWorksheetContent is the wide
 * dispatcher: it maps each child name through a lazily built static table to one of 25 cases,
 * copies some children into a new in-memory XML stream, and finally hands the sheet's differential
 * formats back to its data holder. All readers share one forward-only XmlReader, so each handler
 * must leave it just past the element it was given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Expects the reader on the start tag of a container element that has children. Each matching
    /// child goes to ReadRowsSection with the same namespace, missing-name list and properties, and
    /// the method returns with the reader on the node after the container's end tag. A null reader,
    /// sheet or missing list throws ArgumentNullException, while ns and properties are passed on
    /// without a check.
    /// </summary>
    private void ReadSheetBody(XmlReader reader, XlsWorksheetBase sheet, string ns, List<string> missing, Dictionary<string, object> properties)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }
        if (missing == null)
        {
            throw new ArgumentNullException("missing");
        }
        // Moves from the container's start tag to its first child, so the loop sees the children
        // and not the container itself.
        reader.Read();
        // Set before any child is read, so every nested reader reached from here sees it on;
        // nothing in this method turns it back off.
        this.enableAlternateContent = true;
        // Ends on the container's own end tag. This works only if every handler below leaves the
        // reader just after the child it consumed; otherwise the loop would visit that child again
        // or stall on it.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName != null && localName == RecordTableEnumerator.b("", 13))
                {
                    this.ReadRowsSection(reader, sheet, ns, missing, properties);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                // Text, whitespace and comments between children are passed over one node at a
                // time. For example, in a body holding a whitespace node and then a matching
                // element, the first pass skips the whitespace and the second calls
                // ReadRowsSection.
                reader.Skip();
            }
        }
        // Consumes the container's end tag, so the caller can go on with the next sibling.
        reader.Read();
    }

    /// <summary>
    /// Same walk as ReadSheetBody in a different chain: matching children go to ReadSheetData,
    /// which in turn passes its own matches to StoreExtLstNode.
    /// </summary>
    private void ReadSheetFormat(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName != null && localName == RecordTableEnumerator.b("", 18))
                {
                    this.ReadSheetData(reader, sheet);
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
        reader.Read();
    }

    /// <summary>
    /// Second step of the body chain. A child whose local name passes the three-way comparison goes
    /// to ReadShapes with the namespace, missing-name list and properties unchanged; every other
    /// child is skipped along with its subtree.
    /// </summary>
    private void ReadRowsSection(XmlReader reader, XlsWorksheetBase sheet, string ns, List<string> missing, Dictionary<string, object> properties)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (missing == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName != null
                    && (localName == RecordTableEnumerator.b("", 8)
                        || localName == RecordTableEnumerator.b("", 8)
                        || localName == RecordTableEnumerator.b("", 8)))
                {
                    this.ReadShapes(reader, sheet, ns, missing, properties);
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
        reader.Read();
    }

    /// <summary>
    /// Innermost step of the format chain. Each matching child is given to StoreExtLstNode, which
    /// WriteWorksheetContent also calls directly for case 22, so the same node handling is reached
    /// both nested and at the top level.
    /// </summary>
    private void ReadSheetData(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName != null && localName == RecordTableEnumerator.b("", 17))
                {
                    this.StoreExtLstNode(reader, sheet);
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
        reader.Read();
    }

    /// <summary>
    /// Dispatches every element child of the current node to its handler and builds a fresh UTF-8
    /// MemoryStream that holds a single wrapper element. The stream is assigned through the ref
    /// parameter, so any stream the caller passed in is replaced, not reused. Unlike the other
    /// readers, it does not step into an element first and does not read past the closing tag: it
    /// starts on the current node and stops on the first end tag or at the end of input.
    /// </summary>
    private void WriteWorksheetContent(XmlReader reader, XlsWorksheet sheet, ref MemoryStream stream, string ns, Dictionary<string, object> properties)
    {
        stream = new MemoryStream();
        XmlWriter writer = UtilityMethods.bqz(stream, Encoding.UTF8);
        // Opens the wrapper element; only children copied by case 6 end up inside it.
        writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        // The EOF test stops the loop on cut-off input, where NodeType would never become
        // EndElement.
        while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == null)
            {
                reader.Skip();
                continue;
            }
            // The name-to-index table is built on the first call and kept in a static field, so
            // later calls, for any sheet, reuse it without building it again.
            if (ElementIndexTable.bawv == null)
            {
                // The capacity matches the 25 entries added below, indices 0 through 24, one for
                // each switch case.
                Dictionary<string, int> table = new Dictionary<string, int>(25);
                table.Add(RecordTableEnumerator.b("", 0), 0);
                table.Add(RecordTableEnumerator.b("", 0), 1);
                table.Add(RecordTableEnumerator.b("", 0), 2);
                table.Add(RecordTableEnumerator.b("", 0), 3);
                table.Add(RecordTableEnumerator.b("", 0), 4);
                table.Add(RecordTableEnumerator.b("", 0), 5);
                table.Add(RecordTableEnumerator.b("", 0), 6);
                table.Add(RecordTableEnumerator.b("", 0), 7);
                table.Add(RecordTableEnumerator.b("", 0), 8);
                table.Add(RecordTableEnumerator.b("", 0), 9);
                table.Add(RecordTableEnumerator.b("", 0), 10);
                table.Add(RecordTableEnumerator.b("", 0), 11);
                table.Add(RecordTableEnumerator.b("", 0), 12);
                table.Add(RecordTableEnumerator.b("", 0), 13);
                table.Add(RecordTableEnumerator.b("", 0), 14);
                table.Add(RecordTableEnumerator.b("", 0), 15);
                table.Add(RecordTableEnumerator.b("", 0), 16);
                table.Add(RecordTableEnumerator.b("", 0), 17);
                table.Add(RecordTableEnumerator.b("", 0), 18);
                table.Add(RecordTableEnumerator.b("", 0), 19);
                table.Add(RecordTableEnumerator.b("", 0), 20);
                table.Add(RecordTableEnumerator.b("", 0), 21);
                table.Add(RecordTableEnumerator.b("", 0), 22);
                table.Add(RecordTableEnumerator.b("", 0), 23);
                table.Add(RecordTableEnumerator.b("", 0), 24);
                ElementIndexTable.bawv = table;
            }
            int index;
            // A child whose name is not in the table is skipped together with its subtree.
            if (!ElementIndexTable.bawv.TryGetValue(localName, out index))
            {
                reader.Skip();
                continue;
            }
            // Each case gets the reader on the child's start tag and must leave it past that
            // child. For example, a name mapped to 12 goes to ReadPageMargins with the sheet's
            // page setup and a new DefaultPageSetupContext created for that element alone.
            switch (index)
            {
                case 0:
                    this.ReadWorksheetData(reader, sheet);
                    break;
                // A name mapped to 1 is recognized, but its content is discarded.
                case 1:
                    reader.Skip();
                    break;
                case 2:
                    this.ReadInnerShapes(reader, (XlsWorksheetBase)sheet);
                    break;
                case 3:
                    this.ReadSheetBaseElement(reader, (XlsWorksheetBase)sheet);
                    break;
                case 4:
                    this.ReadHeaderFooterShapes(reader, sheet, null);
                    break;
                case 5:
                    this.ReadWorksheetDataValues(reader, sheet, properties);
                    break;
                case 6:
                    // With false, WriteNode copies the child and its whole subtree into the
                    // wrapper without default attributes and leaves the reader after the copied
                    // node.
                    writer.WriteNode(reader, false);
                    break;
                case 7:
                    this.ReadBackgroundImage(reader, sheet, ns);
                    break;
                case 8:
                    this.ReadDataValidations(reader, sheet);
                    break;
                case 9:
                    this.ReadWorksheetPart(reader, sheet);
                    break;
                case 10:
                    this.ReadWorksheetElement(reader, sheet);
                    break;
                case 11:
                    this.ReadPageSetup(reader, (IPageSetupBase)sheet.PageSetup);
                    break;
                case 12:
                    this.ReadPageMargins(reader, sheet.PageSetup, new DefaultPageSetupContext());
                    break;
                case 13:
                    // Cases 11 and 13 both pass the page setup to ReadPageSetup, but their
                    // different casts select different overloads. The casts here and in case 14
                    // throw InvalidCastException if PageSetup is not an XlsPageSetup.
                    this.ReadPageSetup(reader, (XlsPageSetupBase)(XlsPageSetup)sheet.PageSetup);
                    break;
                case 14:
                    this.ReadHeaderFooter(reader, (XlsPageSetup)sheet.PageSetup);
                    break;
                case 15:
                    this.ReadHorizontalPageBreaks(reader, sheet);
                    break;
                case 16:
                    this.ReadVerticalPageBreaks(reader, sheet);
                    break;
                case 17:
                    this.ReadCustomProperties(reader, sheet);
                    break;
                case 18:
                    this.ReadWorksheetExtensions(reader, sheet);
                    break;
                case 19:
                    this.ReadSheetProtection(reader, sheet, RecordTableEnumerator.b("", 0));
                    break;
                case 20:
                    this.ReadAllowEditRanges(reader, sheet);
                    break;
                case 21:
                    this.ReadSheetFormat(reader, sheet);
                    break;
                case 22:
                    this.StoreExtLstNode(reader, sheet);
                    break;
                case 23:
                    this.ReadExtensionElement(reader, sheet, ns);
                    break;
                case 24:
                    this.CaptureExtLstStream(reader, sheet);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        // Closes the wrapper and flushes, so the stream holds the complete document before it is
        // rewound.
        writer.WriteEndElement();
        writer.Flush();
        // Rewound before it is passed on, so any read of it starts at the first byte.
        stream.Position = 0L;
        UtilityMethods.bqz(stream);
        // After all children are handled, the differential formats obtained through the holder's
        // resolver go back to the holder together with the sheet. This runs even when no child
        // matched the table.
        WorksheetDataHolder dataHolder = sheet.DataHolder;
        RelationResolver resolver = dataHolder.uaa();
        List<DifferentialFormat> formats = resolver.ajvu();
        dataHolder.uac(formats, sheet);
    }

    /// <summary>
    /// Unlike the chain readers above, it first checks that the reader sits on the expected element
    /// and throws XmlException otherwise. A self-closing element is read past once, with no search
    /// for children. Matching children go to the ReadHeaderFooter overload that takes the sheet
    /// first.
    /// </summary>
    private void ReadSheetSection(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 3))
        {
            throw new XmlException();
        }
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string localName = reader.LocalName;
                    if (localName != null && localName == RecordTableEnumerator.b("", 3))
                    {
                        this.ReadHeaderFooter(sheet, reader);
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
        }
        // For a self-closing element this single Read is the whole walk; otherwise it consumes the
        // end tag.
        reader.Read();
    }

    /// <summary>
    /// This overload, chosen by its sheet-first parameter order, is not the page-setup
    /// ReadHeaderFooter used by case 14 of WriteWorksheetContent. It applies the same position
    /// check and empty-element handling, and it passes matching children to ReadSparklineGroups.
    /// </summary>
    private void ReadHeaderFooter(XlsWorksheet sheet, XmlReader reader)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 16))
        {
            throw new XmlException();
        }
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string localName = reader.LocalName;
                    if (localName != null && localName == RecordTableEnumerator.b("", 16))
                    {
                        this.ReadSparklineGroups(sheet, reader);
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
        }
        reader.Read();
    }
}
