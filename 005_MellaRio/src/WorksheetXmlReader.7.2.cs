/*
 * Reads the sparkline and OLE object parts of a worksheet from an XmlReader that is positioned on
 * the matching element, and builds SparklineCollection, Sparkline, OleObject and OleAnchorInfo
 * instances from them. Most of the readers first check their arguments and the current local name.
 * They return early on a self-closing element, step into the children with Read, and loop until
 * the parent's EndElement, skipping non-element nodes and unrecognized children.
 * ReadSparklineCollection hands matching children to ReadSparkline. ReadOleObjectsBlock dispatches
 * to ReadOleObject, ReadShapeBounds or ReadOleObjectList, and the list path reaches ReadOleObject
 * through ReadOleLinkObject or ReadOleObjectElement. ReadOleObject then calls ReadOleAnchor, and
 * relationship ids found on either are passed to the sheet's DataHolder along with the OleObject.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Returns an empty collection for a self-closing element. Otherwise each matching child goes
    /// to ReadSparkline, and a Read afterwards steps past that child's end, so the loop finishes on
    /// the collection's own EndElement, where the reader is left.
    /// </summary>
    private SparklineCollection ReadSparklineCollection(XmlReader reader, XlsWorksheet sheet)
    {
        int stringKey = 11;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
            throw new XmlException();

        SparklineCollection sparklines = new SparklineCollection();
        // A self-closing element has no children and no EndElement, so stepping into it with Read
        // would move the reader into the parent's content.
        if (reader.IsEmptyElement)
            return sparklines;

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Skip on text, whitespace or comments moves to the next sibling, which keeps the
                // loop at child level.
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            if (name == RecordTableEnumerator.b("", stringKey))
            {
                sparklines.Add((ISparkline)this.ReadSparkline(reader, sheet));
                reader.Read();
            }
            else
            {
                reader.Skip();
            }
        }
        return sparklines;
    }

    /// <summary>
    /// Builds one Sparkline from its children. A matching child's text is resolved through
    /// sheet.Range and stored as DataRange or RefRange, depending on which name check matches;
    /// other children are skipped.
    /// </summary>
    private Sparkline ReadSparkline(XmlReader reader, XlsWorksheet sheet)
    {
        int stringKey = 18;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
            throw new XmlException();

        Sparkline sparkline = new Sparkline();
        if (reader.IsEmptyElement)
            return sparkline;

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            if (name == RecordTableEnumerator.b("", stringKey))
            {
                // IsEmptyElement is captured before Read, because its value changes once the
                // reader moves off the element.
                bool isEmpty = reader.IsEmptyElement;
                if (!isEmpty)
                    reader.Read();
                // For a reference such as A1:B1, this looks up sheet.Range["A1:B1"]; the cast
                // requires the indexer to return a CellRange.
                sparkline.DataRange = (CellRange)sheet.Range[reader.Value];
                // Skip on the text node moves past it, toward the child's closing tag.
                if (!isEmpty)
                    reader.Skip();
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", stringKey))
            {
                bool isEmpty = reader.IsEmptyElement;
                if (!isEmpty)
                    reader.Read();
                sparkline.RefRange = (CellRange)sheet.Range[reader.Value];
                if (!isEmpty)
                    reader.Skip();
                reader.Read();
            }
            else
            {
                reader.Skip();
            }
        }
        return sparkline;
    }

    /// <summary>
    /// Only an XlsWorksheet receives OLE objects; any other sheet type returns without moving the
    /// reader. Each recognized child branch returns right after handling it, so only the first
    /// single object, shape bounds or list is read, and later siblings are left for the caller.
    /// </summary>
    private void ReadOleObjectsBlock(XmlReader reader, XlsWorksheetBase sheetBase)
    {
        int stringKey = 15;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        if (sheetBase == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
            throw new XmlException();

        XlsWorksheet sheet = sheetBase as XlsWorksheet;
        if (sheet == null)
            return;

        reader.ReadSubtree();
        // The sheet's OleObjects is cast to the concrete collection so that ayla can be called on
        // it below; the cast requires that concrete type.
        OleObjectCollection oleObjects = (OleObjectCollection)sheet.OleObjects;
        if (reader.IsEmptyElement)
            return;

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace, comments and processing instructions before
            // the node type is checked.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
            {
                OleObject oleObject = this.ReadOleObject(reader, sheet);
                oleObjects.ayla(oleObject);
                return;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
            {
                ReadShapeBounds(reader);
                reader.Read();
                return;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
            {
                this.ReadOleObjectList(reader, sheet, oleObjects);
                return;
            }
            reader.Skip();
        }
    }

    /// <summary>
    /// Reads an object element's attributes into a new OleObject bound to the sheet, then an
    /// optional anchor child. One of two attributes must be present: a namespaced relationship id
    /// marks the object Embed and registers it with the sheet's DataHolder, and otherwise a plain
    /// attribute is resolved through ResolveExternalUrl and marks it Link; with neither, an
    /// XmlException is thrown.
    /// </summary>
    private OleObject ReadOleObject(XmlReader reader, XlsWorksheet sheet)
    {
        int stringKey = 9;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
            throw new XmlException();

        OleObject oleObject = new OleObject(sheet);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
            oleObject.__n5feceb66ffc86f38d952786c(ValueParser.ayle(reader.Value));

        // Enum.ToString yields the member name, so only the exact text "DVASPECT_ICON" sets this
        // flag to true; any other text leaves the object unchanged.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey))
            && reader.Value == DVAspect.DVASPECT_ICON.ToString())
            oleObject.__n5feceb66ffc86f38d952786c(true);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey)))
        {
            string relationId = reader.Value;
            WorksheetDataHolder dataHolder = sheet.DataHolder;
            dataHolder.uml(sheet, relationId, oleObject);
            oleObject.aied(relationId);
            oleObject.__n5feceb66ffc86f38d952786c(OleLinkType.Embed);
        }
        else if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
        {
            oleObject.__n5feceb66ffc86f38d952786c(OleLinkType.Link);
            string url = this.ResolveExternalUrl(reader.Value, oleObject);
            oleObject.aiec(url);
        }
        else
        {
            throw new XmlException();
        }

        // XmlConvert.ToInt32 throws on text that is not an integer or is outside the Int32 range.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
            oleObject.__n5feceb66ffc86f38d952786c(XmlConvert.ToInt32(reader.Value));

        // MoveToElement returns from the attribute to the element, so that Read steps to its first
        // child rather than continuing from an attribute.
        reader.MoveToElement();
        reader.Read();
        // Only an anchor child that comes directly after the start tag is read. ReadOleAnchor
        // registers its relationship id for this same OleObject, and a following sibling that
        // passes the next check is skipped.
        if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
        {
            OleAnchorInfo anchor = this.ReadOleAnchor(reader, sheet, oleObject);
            oleObject.__n5feceb66ffc86f38d952786c(anchor);
            reader.Read();
            if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
                reader.Skip();
        }
        return oleObject;
    }

    /// <summary>
    /// Unlike the other readers, this checks neither its arguments nor the element name. A
    /// self-closing list is skipped whole. Otherwise each pass reads forward and adds any link
    /// object or object element it finds to oleObjects, and ReadEndElement then consumes the
    /// closing tag.
    /// </summary>
    public void ReadOleObjectList(XmlReader reader, XlsWorksheet sheet, OleObjectCollection oleObjects)
    {
        int stringKey = 12;
        if (reader.IsEmptyElement)
        {
            // Skip passes over the self-closing element, leaving the reader on the next sibling,
            // as the non-empty path does after ReadEndElement.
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

            if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
            {
                OleObject linkObject = new OleObject(sheet);
                linkObject = ReadOleLinkObject(reader, sheet);
                oleObjects.ayla(linkObject);
                reader.Read();
            }
            reader.Skip();

            if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
            {
                OleObject oleObject = new OleObject(sheet);
                oleObject = this.ReadOleObjectElement(reader, sheet);
                oleObjects.ayla(oleObject);
            }
            reader.Skip();
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// A self-closing wrapper throws ArgumentNullException instead of returning a blank object. The
    /// result is the object from the last matching child read by ReadOleObject, or a fresh blank
    /// OleObject when no child matches; ReadEndElement then consumes the wrapper's closing tag.
    /// </summary>
    private OleObject ReadOleObjectElement(XmlReader reader, XlsWorksheet sheet)
    {
        int stringKey = 14;
        OleObject oleObject = new OleObject(sheet);
        if (reader.IsEmptyElement)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
                    oleObject = this.ReadOleObject(reader, sheet);
                else
                    reader.Read();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return oleObject;
    }

    /// <summary>
    /// Does not check the element's own name and steps straight into its children. It returns the
    /// current object either at the EndElement or at the first non-element node, after skipping
    /// that node.
    /// </summary>
    private OleObject ReadOleLinkObject(XmlReader reader, XlsWorksheet sheet)
    {
        int stringKey = 18;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));

        OleObject oleObject = new OleObject(sheet);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                return oleObject;
            }

            string name = reader.LocalName;
            if (name == RecordTableEnumerator.b("", stringKey))
                oleObject = this.ReadOleObject(reader, sheet);
            else
                reader.Read();
        }
        return oleObject;
    }

    /// <summary>
    /// Reads an integer attribute and an optional namespaced relationship id; the id is registered
    /// with sheet.DataHolder for the owning oleObject and stored on the anchor. When the first
    /// child matches, its attributes and the shape bounds of its children fill an OleRangeInfo that
    /// is attached to the anchor; otherwise the anchor is returned without it.
    /// </summary>
    public OleAnchorInfo ReadOleAnchor(XmlReader reader, XlsWorksheet sheet, OleObject oleObject)
    {
        int stringKey = 7;
        OleAnchorInfo anchor = new OleAnchorInfo();
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return anchor;
        }

        // int.Parse uses the current culture and throws on text that is not an integer.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
            anchor.yix(int.Parse(reader.Value));

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey)))
        {
            string relationId = reader.Value;
            WorksheetDataHolder dataHolder = sheet.DataHolder;
            dataHolder.uml(sheet, relationId, oleObject);
            anchor.yix(relationId);
        }

        reader.MoveToElement();
        reader.Read();
        if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
            return anchor;

        OleRangeInfo range = new OleRangeInfo();
        // The loop ends at the first EndElement or, after one Skip, at the first non-element node.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                break;
            }

            if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
                range.exj(int.Parse(reader.Value));
            if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
                range.exl(int.Parse(reader.Value));

            reader.MoveToElement();
            reader.Read();
            // The ReadShapeBounds result goes to exj or exl, the same members used for the two
            // integer attributes, depending on which name check matches.
            if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
                range.exj(ReadShapeBounds(reader));
            if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
                range.exl(ReadShapeBounds(reader));
        }
        // The range is attached even when no child set any value, so the anchor then holds a
        // default OleRangeInfo.
        anchor.yix(range);
        return anchor;
    }
}
