/*
 * Parses sparkline and OLE object elements from worksheet XML with a forward-only XmlReader,
 * turning attributes and element text into Sparkline, OleObject and OleLinkInfo values. Each
 * reader method expects the cursor on its own start element and moves it forward past what it
 * consumes. ReadOleObjects dispatches to ReadOleObject for a single entry or to ReadOleObjectList
 * for a nested list, which in turn uses ReadOleObjectChoice and ReadOleObjectWrapper, both
 * delegating to ReadOleObject. Embedded objects are registered with the worksheet's data holder
 * through Ole2 using their relationship id, while linked objects resolve their source through the
 * workbook's external workbook list.
 */
using System;
using System.Linq;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Builds a Sparkline from a sparkline element: the sqref child's text becomes DataRange and
    /// the f child's text becomes RefRange, each looked up through worksheet.Range and cast with
    /// as, so a lookup yielding another range type leaves that property null. Unknown children are
    /// skipped, and an empty element returns a sparkline with neither range set.
    /// </summary>
    private Sparkline ReadSparkline(XmlReader reader, XlsWorksheet worksheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (worksheet == null)
        {
            throw new ArgumentNullException("worksheet");
        }
        if (reader.LocalName != "sparkline")
        {
            throw new XmlException();
        }
        Sparkline sparkline = new Sparkline();
        if (reader.IsEmptyElement)
        {
            return sparkline;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            bool isEmpty;
            switch (reader.LocalName)
            {
                case "sqref":
                    isEmpty = reader.IsEmptyElement;
                    if (!isEmpty)
                    {
                        // Stepping into a non-empty element puts the reader on its text node, so
                        // reader.Value holds the range reference, for example A1:D1.
                        reader.Read();
                    }
                    sparkline.DataRange = worksheet.Range[reader.Value] as CellRange;
                    if (!isEmpty)
                    {
                        // This Skip moves off the text node onto the closing tag; the Skip after
                        // it moves past that tag to the next sibling.
                        reader.Skip();
                    }
                    reader.Skip();
                    break;
                case "f":
                    isEmpty = reader.IsEmptyElement;
                    if (!isEmpty)
                    {
                        reader.Read();
                    }
                    sparkline.RefRange = worksheet.Range[reader.Value] as CellRange;
                    if (!isEmpty)
                    {
                        reader.Skip();
                    }
                    reader.Read();
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        return sparkline;
    }

    private void ReadOleObjects(XmlReader reader, XlsWorksheetBase sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (sheet == null)
        {
            throw new ArgumentNullException("worksheet");
        }
        if (reader.LocalName != "oleObjects")
        {
            throw new XmlException();
        }
        // Only XlsWorksheet instances take OLE objects here; for any other sheet type the method
        // returns with the reader still on the oleObjects start tag.
        XlsWorksheet worksheet = sheet as XlsWorksheet;
        if (worksheet == null)
        {
            return;
        }
        reader.ReadSubtree();
        // The direct cast throws InvalidCastException if the worksheet exposes a different
        // collection implementation.
        OleObjectCollection oleObjects = (OleObjectCollection)worksheet.OleObjects;
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        // Each branch that handles a known child returns right after it, so at most one oleObject,
        // extLst or nested oleObjects child is consumed per call; other nodes are skipped until
        // one is found or the end tag is reached.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace, comments and processing instructions so the
            // element checks see the next real node.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "oleObject")
            {
                OleObject oleObject = ReadOleObject(reader, worksheet);
                oleObjects.Add(oleObject);
                return;
            }
            if (reader.LocalName == "extLst")
            {
                ReadRectangle(reader);
                reader.Read();
                return;
            }
            if (reader.LocalName == "oleObjects")
            {
                ReadOleObjectList(reader, worksheet, oleObjects);
                return;
            }
            reader.Skip();
        }
    }

    /// <summary>
    /// Builds one OleObject from an oleObject element's attributes and then reads an optional
    /// objectPr child. The object must carry either a relationships-namespace id, making it
    /// embedded, or a link attribute, making it linked; with neither an XmlException is thrown.
    /// autoLoad goes through XmlConvert.ToInt32, which throws FormatException on non-integer text.
    /// </summary>
    private OleObject ReadOleObject(XmlReader reader, XlsWorksheet worksheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (worksheet == null)
        {
            throw new ArgumentNullException("worksheet");
        }
        if (reader.LocalName != "oleObject")
        {
            throw new XmlException();
        }
        OleObject oleObject = new OleObject(worksheet);
        if (reader.MoveToAttribute("shapeId"))
        {
            oleObject.ShapeObjectId = OleValueConverter.ParseShapeId(reader.Value);
        }
        // The comparison is against the enum member's name, so only the exact text DVASPECT_ICON
        // turns DisplayAsIcon on.
        if (reader.MoveToAttribute("dvAspect") && reader.Value == DVAspect.DVASPECT_ICON.ToString())
        {
            oleObject.DisplayAsIcon = true;
        }
        // The id is checked before link, so when both attributes are present the object is treated
        // as embedded.
        if (reader.MoveToAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
        {
            string value = reader.Value;
            WorksheetDataHolder dataHolder = worksheet.DataHolder;
            dataHolder.Ole2(worksheet, value, oleObject);
            oleObject.ObjectStorageID = value;
            oleObject.LinkType = OleLinkType.Embed;
        }
        else if (reader.MoveToAttribute("link"))
        {
            oleObject.LinkType = OleLinkType.Link;
            string linkSource = ResolveLinkSource(reader.Value, oleObject);
            oleObject.LinkSource = linkSource;
        }
        else
        {
            throw new XmlException();
        }
        if (reader.MoveToAttribute("autoLoad"))
        {
            oleObject.AutoLoad = XmlConvert.ToInt32(reader.Value);
        }
        // MoveToElement returns from the last attribute tried to the element, so the following
        // Read advances to its first child; for an empty oleObject it reaches the next sibling,
        // which is consumed only if named objectPr.
        reader.MoveToElement();
        reader.Read();
        if (reader.LocalName == "objectPr")
        {
            OleLinkInfo properties = ReadObjectProperties(reader, worksheet, oleObject);
            oleObject.Properties = properties;
            reader.Read();
        }
        return oleObject;
    }

    /// <summary>
    /// Walks a nested oleObjects list, adding each object parsed by ReadOleObjectChoice or
    /// ReadOleObjectWrapper to the collection. An empty list is skipped; otherwise the loop stops
    /// on an end tag, which ReadEndElement then consumes.
    /// </summary>
    public void ReadOleObjectList(XmlReader reader, XlsWorksheet worksheet, OleObjectCollection oleObjects)
    {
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
            if (reader.LocalName == "oleObjects")
            {
                OleObject oleObject = ReadOleObjectChoice(reader, worksheet);
                oleObjects.Add(oleObject);
                reader.Read();
            }
            reader.Skip();
            if (reader.LocalName == "oleObject")
            {
                OleObject oleObject = ReadOleObjectWrapper(reader, worksheet);
                oleObjects.Add(oleObject);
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
    /// Returns the last oleObject parsed among the wrapper's children, or a blank OleObject bound
    /// to the worksheet if none is found; an empty wrapper element throws ArgumentNullException.
    /// </summary>
    private OleObject ReadOleObjectWrapper(XmlReader reader, XlsWorksheet worksheet)
    {
        OleObject result = new OleObject(worksheet);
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
            if (reader.LocalName == "oleObject")
            {
                result = ReadOleObject(reader, worksheet);
            }
            else
            {
                reader.Read();
            }
        }
        reader.ReadEndElement();
        return result;
    }

    /// <summary>
    /// Starts from a blank OleObject so a choice without an oleObject child still yields a usable
    /// object; the first non-element node ends the loop after being skipped, and the final Read
    /// moves past the current node.
    /// </summary>
    private OleObject ReadOleObjectChoice(XmlReader reader, XlsWorksheet worksheet)
    {
        OleObject result = null;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (worksheet == null)
        {
            throw new ArgumentNullException("worksheet");
        }
        result = new OleObject(worksheet);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                break;
            }
            if (reader.LocalName == "oleObject")
            {
                result = ReadOleObject(reader, worksheet);
            }
            else
            {
                reader.Read();
            }
        }
        reader.Read();
        return result;
    }

    /// <summary>
    /// Reads objectPr: defaultSize via int.Parse, and a relationship id that is registered through
    /// Ole2 and stored as Link. If the first node after the start tag is not picture, only these
    /// are returned; otherwise fmId and macro feed SetPrimaryValue, print and linkedCell feed
    /// SetSecondaryValue, and the list is passed to ObjectPicturePr_FmlaLink.
    /// </summary>
    public OleLinkInfo ReadObjectProperties(XmlReader reader, XlsWorksheet worksheet, OleObject oleObject)
    {
        OleLinkList linkList = null;
        OleLinkInfo result = new OleLinkInfo();
        // An empty objectPr is skipped before its attributes are read, so defaultSize and id on it
        // are ignored.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return result;
        }
        if (reader.MoveToAttribute("defaultSize"))
        {
            result.ObjectPicturePr_DefaultSize = int.Parse(reader.Value);
        }
        if (reader.MoveToAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
        {
            string value = reader.Value;
            WorksheetDataHolder dataHolder = worksheet.DataHolder;
            dataHolder.Ole2(worksheet, value, oleObject);
            result.Link = value;
        }
        reader.MoveToElement();
        reader.Read();
        if (reader.LocalName != "picture")
        {
            return result;
        }
        linkList = new OleLinkList();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                break;
            }
            if (reader.MoveToAttribute("fmId"))
            {
                linkList.SetPrimaryValue(int.Parse(reader.Value));
            }
            if (reader.MoveToAttribute("print"))
            {
                linkList.SetSecondaryValue(int.Parse(reader.Value));
            }
            reader.MoveToElement();
            reader.Read();
            if (reader.LocalName == "linkedCell")
            {
                linkList.SetSecondaryValue(ReadRectangle(reader));
            }
            if (reader.LocalName == "macro")
            {
                linkList.SetPrimaryValue(ReadRectangle(reader));
            }
        }
        result.ObjectPicturePr_FmlaLink(linkList);
        return result;
    }

    /// <summary>
    /// Expects link text of the form [n]!item; a missing '!' or a bracket part that does not start
    /// with '[' and end with ']' raises XmlException. The returned value is the URL of the external
    /// workbook selected by n.
    /// </summary>
    private string ResolveLinkSource(string link, OleObject oleObject)
    {
        int separatorIndex = link.IndexOf('!');
        if (separatorIndex < 0)
        {
            throw new XmlException();
        }
        string text = link.Substring(0, separatorIndex);
        string itemName = link.Substring(separatorIndex + 1, link.Length - separatorIndex - 1);
        if (text[0] != '[')
        {
            throw new XmlException();
        }
        if (text[text.Length - 1] != ']')
        {
            throw new XmlException();
        }
        text = text.Substring(1, text.Length - 2);
        if (itemName[0] == '\'' && itemName[itemName.Length - 1] == '\'')
        {
            itemName = itemName.Substring(1, itemName.Length - 2);
        }
        // The bracketed number is one-based: for a link of [2]!Sheet1 the text 2 parses to 2 and
        // selects ExternWorkbooks[1].
        int externIndex = int.Parse(text);
        itemName = itemName.Replace("'", "''");
        XlsExternWorkbook externWorkbook = this.workbook.ExternWorkbooks[externIndex - 1];
        return externWorkbook.URL;
    }
}
