/*
 * Reads the OLE-object parts of a worksheet's XML with a forward-only XmlReader and turns them
 * into OleObject instances that go into the sheet's OleObjectCollection. ReadOleObjects picks a
 * branch from the name of the first child element it finds, and the collection, entry and block
 * readers each call ReadOleObject for the object elements they find. ReadOleObject fills the
 * object from attributes and then does one of two things: for an embedded object it registers the
 * relationship id with the sheet's ChartDataHolder, and for a linked object it resolves the
 * reference to an external workbook URL. The readers rely on the cursor being on their own element
 * when they start, and they advance it past what they consume. ReadOleObjectTargets,
 * ReadOleDataReference and WriteRawNode also pass relationship ids or a raw copy of XML to the
 * same ChartDataHolder.
 */
using System;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using System.IO;
using System.Xml;
using System.Text;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.PageSetup;
using MellaRio.Core.Parser.Biff_Records.MsObDraw.CtlPart;
using MellaRio.Core.Parser.Biff_Records.MsObDraw;


internal partial class WorksheetXmlParser
{
    /// <summary>
    /// Must be called with the reader on the start tag of the expected element, or an XmlException
    /// is thrown before any reading.
    /// </summary>
    private void ReadOleObjects(XmlReader reader, XlsWorksheetBase sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b(null, 2));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(FilePassRecord.b(null, 2));
        }
        if (reader.LocalName != FilePassRecord.b(null, 2))
        {
            throw new System.Xml.XmlException();
        }
        XlsWorksheet worksheet = sheet as XlsWorksheet;
        // A sheet that is only an XlsWorksheetBase and not an XlsWorksheet is ignored, and the
        // reader stays on the start tag.
        if (worksheet == null)
        {
            return;
        }
        OleObjectCollection oleObjects = (OleObjectCollection)worksheet.OleObjects;
        // An empty element has no children, so the method returns with the reader still on that
        // element.
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            // MoveToContent skips whitespace, comments and processing instructions, so only
            // elements reach the name checks below.
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // Each recognized branch returns, so only the first matching child is handled and the
            // loop goes on only while unknown elements are being skipped.
            if (reader.LocalName == FilePassRecord.b(null, 2))
            {
                OleObject oleObject = this.ReadOleObject(reader, worksheet);
                oleObjects.qnm(oleObject);
                return;
            }
            if (reader.LocalName == FilePassRecord.b(null, 2))
            {
                ReadAnchorRect(reader);
                reader.Read();
                return;
            }
            if (reader.LocalName == FilePassRecord.b(null, 2))
            {
                this.ReadOleObjectCollection(reader, worksheet, oleObjects);
                return;
            }
            reader.Skip();
        }
    }

    private OleObject ReadOleObject(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b(null, 10));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(FilePassRecord.b(null, 10));
        }
        if (reader.LocalName != FilePassRecord.b(null, 10))
        {
            throw new System.Xml.XmlException();
        }
        OleObject oleObject = new OleObject(sheet);
        // The string attribute is converted through OleStringHelper.qnq before it is stored.
        if (reader.MoveToAttribute(FilePassRecord.b(null, 10)))
        {
            oleObject.__n5feceb66ffc86f38d952786c(OleStringHelper.qnq(reader.Value));
        }
        if (reader.MoveToAttribute(FilePassRecord.b(null, 10)))
        {
            // Only an exact match with the enum name "DVASPECT_ICON" sets the flag, and any other
            // value leaves the default.
            if (reader.Value == Enum.GetName(typeof(DVAspect), DVAspect.DVASPECT_ICON))
            {
                oleObject.__n6b86b273ff34fce19d6b804e(true);
            }
        }
        // The two-argument MoveToAttribute matches a local name within a namespace URI, and this
        // attribute takes priority over the link reference checked next.
        if (reader.MoveToAttribute(FilePassRecord.b(null, 10), FilePassRecord.b(null, 10)))
        {
            string relationId = reader.Value;
            ChartDataHolder dataHolder = sheet.DataHolder;
            dataHolder.aqsk(sheet, relationId, oleObject);
            oleObject.kox(relationId);
            oleObject.__n5feceb66ffc86f38d952786c(OleLinkType.Embed);
        }
        else if (reader.MoveToAttribute(FilePassRecord.b(null, 10)))
        {
            oleObject.__n5feceb66ffc86f38d952786c(OleLinkType.Link);
            string url = this.ResolveExternalUrl(reader.Value, oleObject);
            oleObject.kow(url);
        }
        else
        {
            // An object element with neither attribute is rejected, so every OleObject read here
            // is either embedded or linked.
            throw new System.Xml.XmlException();
        }
        if (reader.MoveToAttribute(FilePassRecord.b(null, 10)))
        {
            // XmlConvert.ToInt32 is culture-invariant and throws on text that is not an integer or
            // that overflows Int32.
            oleObject.__n5feceb66ffc86f38d952786c(XmlConvert.ToInt32(reader.Value));
        }
        // The reader must go back from the attribute to the element before Read, so that Read
        // moves on to the first child or the next node.
        reader.MoveToElement();
        reader.Read();
        // Only the node right after the start tag is checked, and a whitespace node there has an
        // empty LocalName, so the data child is read only when it follows directly.
        if (reader.LocalName == FilePassRecord.b(null, 10))
        {
            OleObjectInfo info = this.ReadOleObjectData(reader, sheet, oleObject);
            oleObject.__n5feceb66ffc86f38d952786c(info);
            reader.Read();
        }
        return oleObject;
    }

    public void ReadOleObjectCollection(XmlReader reader, XlsWorksheet sheet, OleObjectCollection oleObjects)
    {
        // Skip moves past the self-closing element, so the caller continues after it.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == FilePassRecord.b(null, 9))
            {
                OleObject blockObject = new OleObject(sheet);
                blockObject = this.ReadOleObjectBlock(reader, sheet);
                oleObjects.qnm(blockObject);
                reader.Read();
            }
            reader.Skip();
            if (reader.LocalName == FilePassRecord.b(null, 9))
            {
                OleObject entryObject = new OleObject(sheet);
                entryObject = this.ReadOleObjectEntry(reader, sheet);
                oleObjects.qnm(entryObject);
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        // ReadEndElement consumes the closing tag and throws XmlException if the reader is not on
        // an end element.
        reader.ReadEndElement();
    }

    /// <summary>
    /// An empty element throws, and if no matching child is found the freshly built OleObject with
    /// no attributes applied is returned; when several children match, the last one wins.
    /// </summary>
    private OleObject ReadOleObjectEntry(XmlReader reader, XlsWorksheet sheet)
    {
        OleObject result = new OleObject(sheet);
        if (reader.IsEmptyElement)
        {
            throw new ArgumentNullException(FilePassRecord.b(null, 5));
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.LocalName == FilePassRecord.b(null, 5))
                {
                    result = this.ReadOleObject(reader, sheet);
                }
                else
                {
                    // Read steps into a non-matching element instead of skipping it, so its
                    // children are visited by this same loop.
                    reader.Read();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return result;
    }

    private OleObject ReadOleObjectBlock(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b(null, 6));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(FilePassRecord.b(null, 6));
        }
        OleObject oleObject = new OleObject(sheet);
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                break;
            }
            if (reader.LocalName == FilePassRecord.b(null, 6))
            {
                oleObject = this.ReadOleObject(reader, sheet);
            }
            else
            {
                reader.Read();
            }
        }
        // Moves past the end tag of the block element.
        reader.Read();
        return oleObject;
    }

    /// <summary>
    /// Returns an empty OleObjectInfo for a self-closing element; otherwise it reads two attributes
    /// and an optional keys child.
    /// </summary>
    public OleObjectInfo ReadOleObjectData(XmlReader reader, XlsWorksheet sheet, OleObject oleObject)
    {
        OleObjectInfo info = new OleObjectInfo();
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return info;
        }
        if (reader.MoveToAttribute(FilePassRecord.b(null, 19)))
        {
            // int.Parse uses the current culture and throws on text that is not numeric.
            info.yhn(int.Parse(reader.Value));
        }
        if (reader.MoveToAttribute(FilePassRecord.b(null, 19), FilePassRecord.b(null, 19)))
        {
            string relationId = reader.Value;
            ChartDataHolder dataHolder = sheet.DataHolder;
            // The relationship id is registered together with the owning oleObject, as
            // ReadOleObject does for embedded objects.
            dataHolder.aqsk(sheet, relationId, oleObject);
            info.yhn(relationId);
        }
        reader.MoveToElement();
        reader.Read();
        if (reader.LocalName == FilePassRecord.b(null, 19))
        {
            OleObjectKeys keys = new OleObjectKeys();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                if (reader.NodeType != System.Xml.XmlNodeType.Element)
                {
                    reader.Skip();
                    break;
                }
                if (reader.MoveToAttribute(FilePassRecord.b(null, 19)))
                {
                    keys.ekd(int.Parse(reader.Value));
                }
                if (reader.MoveToAttribute(FilePassRecord.b(null, 19)))
                {
                    keys.ekf(int.Parse(reader.Value));
                }
                reader.MoveToElement();
                reader.Read();
                // The results of ReadAnchorRect for the two anchor children are stored on the keys
                // through the ekf and ekd overloads.
                if (reader.LocalName == FilePassRecord.b(null, 19))
                {
                    keys.ekf(ReadAnchorRect(reader));
                }
                if (reader.LocalName == FilePassRecord.b(null, 19))
                {
                    keys.ekd(ReadAnchorRect(reader));
                }
            }
            info.yhn(keys);
        }
        return info;
    }

    /// <summary>
    /// Expects a reference of the form "[n]!sheet", where n is a one-based index into the
    /// workbook's external workbooks; for example "[2]!'Sheet1'" has '!' at index 3, prefix "[2]"
    /// becomes "2", and ExternWorkbooks[1] supplies the URL.
    /// </summary>
    private string ResolveExternalUrl(string reference, OleObject oleObject)
    {
        int num = reference.IndexOf('!');
        if (num < 0)
        {
            // A reference without '!' cannot name an external workbook.
            throw new XmlException();
        }
        string text2 = reference.Substring(0, num);
        string text = reference.Substring(num + 1, reference.Length - num - 1);
        // A '!' at position 0 leaves an empty prefix, and indexing it throws
        // IndexOutOfRangeException before this check can fail.
        if (text2[0] != '[' || text2[text2.Length - 1] != ']')
        {
            throw new XmlException();
        }
        text2 = text2.Substring(1, text2.Length - 2);
        if (text[0] == '\'' && text[text.Length - 1] == '\'')
        {
            text = text.Substring(1, text.Length - 2);
        }
        // int.Parse throws on a bracketed value that is not numeric.
        int num2 = int.Parse(text2);
        text = text.Replace(FilePassRecord.b(null, 2), FilePassRecord.b(null, 2));
        XlsExternWorkbook externWorkbook = this.workbook.ExternWorkbooks[num2 - 1];
        return externWorkbook.URL;
    }

    /// <summary>
    /// Calls ReadOleDataReference for each matching child element, and that method skips the whole
    /// element, so the loop always moves forward.
    /// </summary>
    private void ReadOleObjectTargets(XmlReader reader, XlsWorksheet sheet, string parentPath)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException(FilePassRecord.b(null, 11));
        }
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b(null, 11));
        }
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                if (reader.NodeType != System.Xml.XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                if (reader.LocalName == FilePassRecord.b(null, 11))
                {
                    this.ReadOleDataReference(reader, sheet, parentPath);
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        // This consumes the end tag, or for a self-closing element moves past the element itself.
        reader.Read();
    }

    private string ReadOleDataReference(XmlReader reader, XlsWorksheet sheet, string parentPath)
    {
        if (reader == null)
        {
            throw new System.ArgumentException(FilePassRecord.b(null, 2));
        }
        if (sheet == null)
        {
            throw new System.ArgumentException(FilePassRecord.b(null, 2));
        }
        if (reader.LocalName != FilePassRecord.b(null, 2))
        {
            throw new System.Xml.XmlException();
        }
        // The namespaced relationship attribute is required, and without it the element is
        // rejected.
        if (!reader.MoveToAttribute(FilePassRecord.b(null, 2), FilePassRecord.b(null, 2)))
        {
            throw new System.Xml.XmlException();
        }
        string relationId = reader.Value;
        // The id is registered with parentPath, so the target is tied to the part that contains
        // this element.
        sheet.DataHolder.aqsk(sheet, relationId, parentPath);
        reader.MoveToElement();
        // Skip goes past the whole element and any children, leaving the reader on the next
        // sibling.
        reader.Skip();
        return relationId;
    }

    private void WriteRawNode(XmlReader reader, XlsWorksheet sheet)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException(FilePassRecord.b(null, 13));
        }
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b(null, 13));
        }
        ChartDataHolder dataHolder = sheet.DataHolder;
        MemoryStream memoryStream = new MemoryStream();
        // UtilityMethods.cjq supplies an XmlWriter that writes UTF-8 into the in-memory buffer.
        XmlWriter xmlWriter = UtilityMethods.cjq(memoryStream, Encoding.UTF8);
        // WriteNode copies the current node and its whole subtree and leaves the reader past it,
        // and false means attributes that come only from schema defaults are not written.
        xmlWriter.WriteNode(reader, false);
        // Flush pushes any buffered output into the MemoryStream before the stream is handed to
        // the data holder.
        xmlWriter.Flush();
        dataHolder.aqsk(memoryStream);
    }
}
