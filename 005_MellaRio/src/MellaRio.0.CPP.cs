/*
 * Parses worksheet XML with a forward-only XmlReader and fills an XlsWorksheet or XlsWorksheetBase
 * by handing each child element, matched by its local name, to a handler method. Each nested
 * reader repeats one pattern: read past the start tag, loop to the first EndElement at that depth,
 * pass recognized elements to a handler, skip everything else, then read past the end tag.
 * ReadWorksheetContent is the top-level loop: it maps names to switch cases through a static table
 * built once, and copies one kind of element verbatim into an in-memory XML buffer. After the loop
 * it hands entries gathered in the sheet's data holder back to that holder, then parses any
 * extension-list stream stored on the sheet. Every handler must move the reader past the element
 * it was given, or the calling loop would revisit the same node forever.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader2
{
    /// <summary>
    /// Maps element local names to the case numbers in ReadWorksheetContent. It is static, so it is
    /// built on first use and shared by every reader instance; its keys must be distinct because
    /// Dictionary.Add throws on a duplicate.
    /// </summary>
    private static Dictionary<string, int> worksheetElementIndexes;

    /// <summary>
    /// Only reader, sheet and additionalRels are null-checked; partPath and namespaces are passed
    /// unchecked to ReadWorksheetBaseSettings and on to ReadShape.
    /// </summary>
    private void ReadWorksheetBase(XmlReader reader, XlsWorksheetBase sheet, string partPath, List<string> additionalRels, Dictionary<string, object> namespaces)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        if (additionalRels == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        // Moves off the parent's start tag onto its first child node.
        reader.Read();
        asng = true;
        // Ends at the parent's end tag: matched children are consumed by the handler and all other
        // nodes by Skip, so the first EndElement seen at this depth is the parent's.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName != null && localName == RecordTableEnumerator.b("", 4))
                {
                    ReadWorksheetBaseSettings(reader, sheet, partPath, additionalRels, namespaces);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                // For text, whitespace or comment nodes Skip advances a single node, because they
                // have no children.
                reader.Skip();
            }
        }
        // Consumes the parent's end tag so the caller's loop resumes at the next sibling.
        reader.Read();
    }

    /// <summary>
    /// Descends one level and forwards a single named child to ReadWorksheetViews, which in turn
    /// forwards to StoreWorksheetXml; the chain is reached from case 21 of ReadWorksheetContent.
    /// </summary>
    private void ReadWorksheetSettings(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName != null && localName == RecordTableEnumerator.b("", 7))
                {
                    ReadWorksheetViews(reader, sheet);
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
    /// Any of three element names is routed to ReadShape with the same part path, relationship list
    /// and namespace map, so shapes added from each are collected into the caller's additionalRels.
    /// </summary>
    private void ReadWorksheetBaseSettings(XmlReader reader, XlsWorksheetBase sheet, string partPath, List<string> additionalRels, Dictionary<string, object> namespaces)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (additionalRels == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName != null
                    && (localName == RecordTableEnumerator.b("", 9)
                        || localName == RecordTableEnumerator.b("", 9)
                        || localName == RecordTableEnumerator.b("", 9)))
                {
                    ReadShape(reader, sheet, partPath, additionalRels, namespaces);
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
    /// Last level of the chain from ReadWorksheetSettings; only matching children reach
    /// StoreWorksheetXml and the rest are skipped.
    /// </summary>
    private void ReadWorksheetViews(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName != null && localName == RecordTableEnumerator.b("", 12))
                {
                    StoreWorksheetXml(reader, sheet);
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
    /// Replaces the caller's stream through ref, so the caller receives the buffer that case 6
    /// writes into. Unlike the other readers it does not check its arguments and also stops at EOF.
    /// </summary>
    private void ReadWorksheetContent(XmlReader reader, XlsWorksheet sheet, ref MemoryStream stream, string partPath, Dictionary<string, object> namespaces)
    {
        stream = new MemoryStream();
        XmlWriter writer = UtilityMethods.bur((Stream)stream, Encoding.UTF8);
        // Opens a root element so that any number of copied elements still form one well-formed
        // document in the buffer.
        writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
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
            // The table is built once, the first time any element is seen; 25 names map to 0
            // through 24, matching the initial capacity. For example, a name mapped to 18 is sent
            // to ReadSheetData.
            if (worksheetElementIndexes == null)
            {
                Dictionary<string, int> indexes = new Dictionary<string, int>(25);
                indexes.Add(RecordTableEnumerator.b("", 3), 0);
                indexes.Add(RecordTableEnumerator.b("", 3), 1);
                indexes.Add(RecordTableEnumerator.b("", 3), 2);
                indexes.Add(RecordTableEnumerator.b("", 3), 3);
                indexes.Add(RecordTableEnumerator.b("", 3), 4);
                indexes.Add(RecordTableEnumerator.b("", 3), 5);
                indexes.Add(RecordTableEnumerator.b("", 3), 6);
                indexes.Add(RecordTableEnumerator.b("", 3), 7);
                indexes.Add(RecordTableEnumerator.b("", 3), 8);
                indexes.Add(RecordTableEnumerator.b("", 3), 9);
                indexes.Add(RecordTableEnumerator.b("", 3), 10);
                indexes.Add(RecordTableEnumerator.b("", 3), 11);
                indexes.Add(RecordTableEnumerator.b("", 3), 12);
                indexes.Add(RecordTableEnumerator.b("", 3), 13);
                indexes.Add(RecordTableEnumerator.b("", 3), 14);
                indexes.Add(RecordTableEnumerator.b("", 3), 15);
                indexes.Add(RecordTableEnumerator.b("", 3), 16);
                indexes.Add(RecordTableEnumerator.b("", 3), 17);
                indexes.Add(RecordTableEnumerator.b("", 3), 18);
                indexes.Add(RecordTableEnumerator.b("", 3), 19);
                indexes.Add(RecordTableEnumerator.b("", 3), 20);
                indexes.Add(RecordTableEnumerator.b("", 3), 21);
                indexes.Add(RecordTableEnumerator.b("", 3), 22);
                indexes.Add(RecordTableEnumerator.b("", 3), 23);
                indexes.Add(RecordTableEnumerator.b("", 3), 24);
                worksheetElementIndexes = indexes;
            }
            int index;
            // Names absent from the table are skipped along with their whole subtree, so unknown
            // elements are ignored.
            if (!worksheetElementIndexes.TryGetValue(localName, out index))
            {
                reader.Skip();
                continue;
            }
            switch (index)
            {
                case 0:
                    ReadWorksheet(reader, sheet);
                    break;
                case 1:
                    // This name is known but deliberately skipped.
                    reader.Skip();
                    break;
                case 2:
                    ReadInnerShapes(reader, sheet);
                    break;
                case 3:
                    ReadOleObjectsSection(reader, sheet);
                    break;
                case 4:
                    ReadHeaderFooterShapes(reader, sheet, null);
                    break;
                case 5:
                    ReadWorksheetPart(reader, sheet, namespaces);
                    break;
                case 6:
                    // WriteNode with false copies the element and all its children into the buffer
                    // and moves the reader past it; default attributes from a schema are not
                    // written.
                    writer.WriteNode(reader, false);
                    break;
                case 7:
                    ReadBackgroundImage(reader, sheet, partPath);
                    break;
                case 8:
                    ReadDataValidations(reader, sheet);
                    break;
                case 9:
                    ReadWorksheetOptions(reader, sheet);
                    break;
                case 10:
                    ReadWorksheetElement(reader, sheet);
                    break;
                case 11:
                    ReadPageSetup(reader, sheet.PageSetup);
                    break;
                case 12:
                    // A fresh TableNameProvider is created for each margins element, so nothing
                    // carries over between occurrences.
                    ReadPageSetupMargins(reader, sheet.PageSetup, new TableNameProvider());
                    break;
                case 13:
                    // PageSetup is cast to XlsPageSetup here and in case 14; an object of another
                    // type would throw InvalidCastException.
                    ReadSheetPageSetup(reader, (XlsPageSetup)sheet.PageSetup);
                    break;
                case 14:
                    ReadHeaderFooter(reader, (XlsPageSetup)sheet.PageSetup);
                    break;
                case 15:
                    ReadWorksheetSection(reader, sheet);
                    break;
                case 16:
                    ReadSheetProperties(reader, sheet);
                    break;
                case 17:
                    ReadCustomPropertyList(reader, sheet);
                    break;
                case 18:
                    ReadSheetData(reader, sheet);
                    break;
                case 19:
                    ReadSheetProtection(reader, sheet, RecordTableEnumerator.b("", 3));
                    break;
                case 20:
                    ReadAllowEditRanges(reader, sheet);
                    break;
                case 21:
                    ReadWorksheetSettings(reader, sheet);
                    break;
                case 22:
                    StoreWorksheetXml(reader, sheet);
                    break;
                case 23:
                    ReadWorksheetEntry(reader, sheet, partPath);
                    break;
                case 24:
                    CaptureExtLst(reader, sheet);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        // The root is closed and the writer flushed before rewinding, so the stream holds every
        // byte before anyone reads it from position 0.
        writer.WriteEndElement();
        writer.Flush();
        stream.Position = 0L;
        UtilityMethods.bur((Stream)stream);
        // This runs only after the loop, so the holder's entries reflect everything the handlers
        // stored while reading, and they are applied together with the sheet.
        WorksheetDataHolder holder = sheet.DataHolder;
        ChartContext context = holder.uxu();
        List<ConditionalFormatEntry> entries = context.alod();
        holder.uxw(entries, sheet);
        // The extension list is parsed only after the main content and the holder step. The
        // position is reset before reading and again afterwards, so the stream can be read once
        // more later.
        if (sheet.ExtLstStream != null && sheet.ExtLstStream.Length > 0L)
        {
            sheet.ExtLstStream.Position = 0L;
            XmlReader extReader = UtilityMethods.bur(sheet.ExtLstStream);
            ReadExtensionList(extReader, sheet);
            sheet.ExtLstStream.Position = 0L;
        }
    }

    /// <summary>
    /// Requires the reader to sit on one specific element and throws XmlException otherwise. An
    /// empty element skips the loop, and the final Read consumes either the empty tag or the end
    /// tag.
    /// </summary>
    private void ReadExtensionList(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 0))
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
                    if (localName != null && localName == RecordTableEnumerator.b("", 0))
                    {
                        // The sheet comes first in this call, and the method must consume the
                        // whole extension element or this loop would not advance.
                        ReadWorksheetExtensions(sheet, reader);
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
