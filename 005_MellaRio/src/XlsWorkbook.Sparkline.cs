/*
 * Reads sparkline and OLE object elements from worksheet XML with a forward-only XmlReader and
 * builds model objects for the given sheet. ReadSparkline turns the formula and sqref children
 * into two cell ranges, looked up through the sheet's Range indexer. ReadOleObjects acts on the
 * first recognised child element, passing OleObject elements to ReadOleObject and ObjectLink
 * elements to ReadOleObjectCollection; both paths register the objects they read with the sheet's
 * OleObjectCollection. ReadOleObject chooses embedded or linked from the attributes present, and
 * for linked objects ResolveExternalReference maps a bracketed workbook reference to an external
 * workbook URL.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// A self-closing element yields an empty Sparkline; otherwise the children are walked until
    /// the parent's end tag, and text, whitespace and unrecognised elements are skipped.
    /// </summary>
    private Sparkline ReadSparkline(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }
        if (reader.LocalName != "x14:sparkline")
        {
            throw new XmlException();
        }
        Sparkline sparkline = new Sparkline();
        if (reader.IsEmptyElement)
        {
            return sparkline;
        }
        reader.Read();
        bool isEmpty;
        string value;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if ((value = reader.LocalName) != null)
            {
                if (value == "xm:f")
                {
                    // For a non-empty element, Read steps from the start tag onto its text
                    // content, so reader.Value holds the range reference given to sheet.Range; the
                    // result is cast to CellRange.
                    isEmpty = reader.IsEmptyElement;
                    if (!isEmpty)
                    {
                        reader.Read();
                    }
                    sparkline.DataRange = (CellRange)sheet.Range[reader.Value];
                    if (!isEmpty)
                    {
                        // This Skip passes the text node and leaves the reader on the end tag,
                        // which the next Skip moves past; for a self-closing element that single
                        // Skip passes the whole element.
                        reader.Skip();
                    }
                    reader.Skip();
                    continue;
                }
                if (value == "xm:sqref")
                {
                    isEmpty = reader.IsEmptyElement;
                    if (!isEmpty)
                    {
                        reader.Read();
                    }
                    sparkline.RefRange = (CellRange)sheet.Range[reader.Value];
                    if (!isEmpty)
                    {
                        reader.Skip();
                    }
                    // Read is used here instead of Skip; on an end tag both simply advance to the
                    // next node.
                    reader.Read();
                    continue;
                }
            }
            reader.Skip();
        }
        return sparkline;
    }

    /// <summary>
    /// Nothing is read when sheetBase is not an XlsWorksheet.
    /// </summary>
    private void ReadOleObjects(XmlReader reader, XlsWorksheetBase sheetBase)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (sheetBase == null)
        {
            throw new ArgumentNullException("sheet");
        }
        if (reader.LocalName != "OleObjects")
        {
            throw new XmlException();
        }
        XlsWorksheet sheet = sheetBase as XlsWorksheet;
        if (sheet == null)
        {
            return;
        }
        reader.ReadSubtree();
        OleObjectCollection oleObjects = (OleObjectCollection)sheet.OleObjects;
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        // Only the first recognised child is handled: OleObject, Anchor and ObjectLink each end
        // the method once processed, while other elements are skipped.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "OleObject")
            {
                OleObject oleObject = ReadOleObject(reader, sheet);
                oleObjects.RegisterOleObject(oleObject);
                return;
            }
            if (reader.LocalName == "Anchor")
            {
                ReadAnchorRectangle(reader);
                reader.Read();
                return;
            }
            if (reader.LocalName == "ObjectLink")
            {
                ReadOleObjectCollection(reader, sheet, oleObjects);
                return;
            }
            reader.Skip();
        }
    }

    /// <summary>
    /// Builds an OleObject from the element's attributes: a Destination attribute, looked up with
    /// "Destination" as its namespace URI, marks it embedded; otherwise a ProgID attribute marks it
    /// linked; with neither, XmlException is thrown.
    /// </summary>
    private OleObject ReadOleObject(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }
        if (reader.LocalName != "OleObject")
        {
            throw new XmlException();
        }
        OleObject oleObject = new OleObject(sheet);
        if (reader.MoveToAttribute("Type"))
        {
            oleObject.__n5feceb66ffc86f38d952786c(OleTypeParser.aztv(reader.Value));
        }
        // The icon aspect is detected by comparing the attribute text with the enum member's name,
        // "DVASPECT_ICON".
        if (reader.MoveToAttribute("DvAspect") && reader.Value == DVAspect.DVASPECT_ICON.ToString())
        {
            oleObject.__n6b86b273ff34fce19d6b804e(true);
        }
        if (reader.MoveToAttribute("Destination", "Destination"))
        {
            // The destination string goes to the sheet's DataHolder together with the object
            // before the link type is set to Embed.
            string destination = reader.Value;
            WorksheetDataHolder dataHolder = sheet.DataHolder;
            dataHolder.uxb(sheet, destination, oleObject);
            oleObject.ajgs(destination);
            oleObject.__n5feceb66ffc86f38d952786c(OleLinkType.Embed);
        }
        else if (reader.MoveToAttribute("ProgID"))
        {
            oleObject.__n5feceb66ffc86f38d952786c(OleLinkType.Link);
            // The ProgID value is parsed as an external reference; for example "[1]Sheet1"
            // resolves to the URL of the first external workbook.
            string linkPath = ResolveExternalReference(reader.Value, oleObject);
            oleObject.ajgr(linkPath);
        }
        else
        {
            throw new XmlException();
        }
        if (reader.MoveToAttribute("Id"))
        {
            // XmlConvert.ToInt32 throws FormatException when Id is not an integer.
            oleObject.__n5feceb66ffc86f38d952786c(XmlConvert.ToInt32(reader.Value));
        }
        // MoveToElement leaves the attributes so Read advances to the first child; a Link child is
        // read into ItemInfo, and an ObjectLink element directly after it is skipped.
        reader.MoveToElement();
        reader.Read();
        if (reader.LocalName == "Link")
        {
            ItemInfo linkInfo = ReadOleLinkSettings(reader, sheet, oleObject);
            oleObject.__n5feceb66ffc86f38d952786c(linkInfo);
            reader.Read();
            if (reader.LocalName == "ObjectLink")
            {
                reader.Skip();
            }
        }
        return oleObject;
    }

    /// <summary>
    /// Reads an ObjectLink container, skipping it whole when it is self-closing. Link children are
    /// read through ReadOleObjectWrapper and OleObject children through ReadOleObjectElement, and
    /// each result is registered in the collection; ReadEndElement then consumes the container's
    /// closing tag.
    /// </summary>
    public void ReadOleObjectCollection(XmlReader reader, XlsWorksheet sheet, OleObjectCollection collection)
    {
        OleObject linked, embedded;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.Read();
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "Link")
            {
                linked = new OleObject(sheet);
                linked = ReadOleObjectWrapper(reader, sheet);
                collection.RegisterOleObject(linked);
                reader.Read();
            }
            reader.Skip();
            // This test runs after the Skip above, so it checks whichever node that Skip landed
            // on.
            if (reader.LocalName == "OleObject")
            {
                embedded = new OleObject(sheet);
                embedded = ReadOleObjectElement(reader, sheet);
                collection.RegisterOleObject(embedded);
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// A self-closing element raises ArgumentNullException rather than an XML error.
    /// </summary>
    private OleObject ReadOleObjectElement(XmlReader reader, XlsWorksheet sheet)
    {
        OleObject oleObject = new OleObject(sheet);
        if (reader.IsEmptyElement)
        {
            throw new ArgumentNullException("reader");
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // Non-Link elements are entered with Read instead of skipped, so the scan descends
            // through their children.
            if (!(reader.LocalName == "Link"))
            {
                reader.Read();
                continue;
            }
            oleObject = ReadOleObject(reader, sheet);
        }
        reader.ReadEndElement();
        return oleObject;
    }

    /// <summary>
    /// Unlike ReadOleObjectElement, this leaves the reader on the closing tag and does not consume
    /// it.
    /// </summary>
    private OleObject ReadOleObjectWrapper(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }
        OleObject oleObject = new OleObject(sheet);
        string name;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if ((name = reader.LocalName) == null || !(name == "Link"))
            {
                reader.Read();
                continue;
            }
            oleObject = ReadOleObject(reader, sheet);
        }
        return oleObject;
    }

    /// <summary>
    /// Builds ItemInfo from a Link element: Id becomes the index, and XmlSource becomes the label
    /// and is also handed to the sheet's DataHolder with the object. When the first child is not
    /// LinkSet, the info is returned without a target.
    /// </summary>
    public ItemInfo ReadOleLinkSettings(XmlReader reader, XlsWorksheet sheet, OleObject oleObject)
    {
        ItemInfo linkInfo = new ItemInfo();
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return linkInfo;
        }
        if (reader.MoveToAttribute("Id"))
        {
            linkInfo.SetIndex(int.Parse(reader.Value));
        }
        if (reader.MoveToAttribute("XmlSource", "XmlSource"))
        {
            string source = reader.Value;
            WorksheetDataHolder dataHolder = sheet.DataHolder;
            dataHolder.uxb(sheet, source, oleObject);
            linkInfo.SetLabel(source);
        }
        reader.MoveToElement();
        reader.Read();
        if (!(reader.LocalName == "LinkSet"))
        {
            return linkInfo;
        }
        ColumnTarget target = new ColumnTarget();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // A non-element node here ends the loop after being skipped, rather than continuing
            // the scan.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                break;
            }
            // int.Parse throws FormatException or OverflowException when LinkIndex or Connection
            // is not a valid integer.
            if (reader.MoveToAttribute("LinkIndex"))
            {
                target.ezj(int.Parse(reader.Value));
            }
            if (reader.MoveToAttribute("Connection"))
            {
                target.ezl(int.Parse(reader.Value));
            }
            reader.MoveToElement();
            reader.Read();
            // ListObject and NoRelativeLinks children are read through ReadAnchorRectangle and
            // their results are passed to the target.
            if (reader.LocalName == "ListObject")
            {
                target.ezl(ReadAnchorRectangle(reader));
            }
            if (reader.LocalName == "NoRelativeLinks")
            {
                target.ezj(ReadAnchorRectangle(reader));
            }
        }
        linkInfo.SetTarget(target);
        return linkInfo;
    }

    /// <summary>
    /// Splits at the first '!'; the part before must be bracketed. For example, "[2]'My Sheet'"
    /// gives bookPart "2" and sheetPart "My Sheet", and the URL of ExternWorkbooks[1] is returned.
    /// </summary>
    private string ResolveExternalReference(string reference, OleObject oleObject)
    {
        int separator = reference.IndexOf('!');
        if (separator < 0)
        {
            throw new XmlException();
        }
        string bookPart = reference.Substring(0, separator);
        string sheetPart = reference.Substring(separator + 1, reference.Length - separator - 1);
        if (bookPart.Length == 0 || bookPart[0] != '[' || bookPart[bookPart.Length - 1] != ']')
        {
            throw new XmlException();
        }
        bookPart = bookPart.Substring(1, bookPart.Length - 2);
        // The length check keeps a sheet part made of a single apostrophe from being stripped as
        // if it were quoted.
        if (sheetPart.Length > 1 && sheetPart[0] == '\'' && sheetPart[sheetPart.Length - 1] == '\'')
        {
            sheetPart = sheetPart.Substring(1, sheetPart.Length - 2);
        }
        // int.Parse throws FormatException when the bracketed text is not a number, such as
        // "[Book1]".
        int index = int.Parse(bookPart);
        sheetPart = sheetPart.Replace("''", "'");
        // The bracketed number is 1-based, so it is reduced by one to index ExternWorkbooks.
        XlsExternWorkbook externWorkbook = this.asmd.ExternWorkbooks[index - 1];
        return externWorkbook.URL;
    }
}
