/*
 * Reads a worksheet picture and its anchor rectangle out of drawing XML into shape objects.
 * ReadShape2 is the entry point: it builds a bitmap shape, hands each known child element to
 * ReadShapeElement, ReadBlipProperties or ReadShapeProperties, and adds the shape to the sheet's
 * InnerShapes only after every child has been read. ReadBlipProperties passes its children to
 * ReadShapeBlip and ReadCropOffsets. ReadShapeBlip resolves the image through the relationship id,
 * records that id and the image key in the caller's relationIds list and images dictionary, and
 * copies its inner nodes into a stream that ReadBlipSubNodes then re-reads. Each reader method
 * expects to start on its own start element; all but ReadBlipSubNodes leave the reader past their
 * end element.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetReader2
{
    /// <summary>
    /// Expects the reader on the anchor start element and returns a rectangle built from its child
    /// elements; any coordinate that is never read stays zero.
    /// </summary>
    private Rectangle ReadAnchor(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }

        Rectangle result = default(Rectangle);
        // Steps from the start element to its first child.
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            // ReadElementContentAsString reads the text and moves past the child's end element, so
            // the loop advances without a separate Read; a child that holds elements of its own
            // makes it throw.
            string value = reader.ReadElementContentAsString();
            int index;

            if (name == null)
            {
                throw new XmlException(RecordTableEnumerator.b("", 1));
            }

            // The name-to-case table is built on first use and stored in LookupTables.bcyn, so
            // later calls reuse it.
            if (LookupTables.bcyn == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(6);
                table.Add(RecordTableEnumerator.b("", 1), 0);
                table.Add(RecordTableEnumerator.b("", 1), 1);
                table.Add(RecordTableEnumerator.b("", 1), 2);
                table.Add(RecordTableEnumerator.b("", 1), 3);
                table.Add(RecordTableEnumerator.b("", 1), 4);
                table.Add(RecordTableEnumerator.b("", 1), 5);
                LookupTables.bcyn = table;
            }

            // An element name missing from the table throws rather than being skipped, so unknown
            // anchor children are fatal.
            if (!LookupTables.bcyn.TryGetValue(name, out index))
            {
                throw new XmlException(RecordTableEnumerator.b("", 1));
            }

            switch (index)
            {
                case 0:
                    result.X = XmlConvert.ToInt32(value);
                    break;
                case 1:
                    result.Width = XmlConvert.ToInt32(value);
                    break;
                case 2:
                    result.Y = XmlConvert.ToInt32(value);
                    break;
                case 3:
                    result.Height = XmlConvert.ToInt32(value);
                    break;
                case 4:
                    // Fractional values are scaled by 4000 and truncated toward zero, e.g. "1.5"
                    // gives 6000 and "0.0004" gives 1. Because this assigns X, whichever X element
                    // comes last in the document wins.
                    result.X = (int)(XmlConvert.ToDouble(value) * 4000d);
                    break;
                case 5:
                    result.Y = (int)(XmlConvert.ToDouble(value) * 4000d);
                    break;
                default:
                    throw new XmlException(RecordTableEnumerator.b("", 1));
            }
        }

        // Moves past the anchor's end element so the caller continues with the next sibling.
        reader.Read();
        return result;
    }

    /// <summary>
    /// Builds one picture from the current element and returns it after adding it to
    /// sheet.InnerShapes. relationIds and images are filled through ReadShapeBlip and persist
    /// beyond this call.
    /// </summary>
    private XlsShape ReadShape2(XmlReader reader, XlsWorksheetBase sheet, string parentPath, List<string> relationIds, Dictionary<string, object> images)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        if (relationIds == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 2))
        {
            throw new XmlException(RecordTableEnumerator.b("", 2));
        }

        XlsBitmapShape picture = new ExcelPicture((ExcelObjectFactory)sheet.AppImplementation, sheet.InnerShapes);
        WorksheetDataHolder dataHolder = sheet.DataHolder;
        RelationsCollection relations = dataHolder.uyc();
        ChartContext context = dataHolder.uxu();

        // The attribute value, when present, becomes the Macro. MoveToElement returns from the
        // attribute so the Read below steps into the children.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
        {
            picture.Macro = reader.Value;
            reader.MoveToElement();
        }

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 2))
            {
                ReadShapeElement(reader, picture, relations, parentPath, context, relationIds, images);
            }
            else if (name == RecordTableEnumerator.b("", 2))
            {
                ReadBlipProperties(reader, picture, relations, parentPath, context, relationIds, images);
            }
            else if (name == RecordTableEnumerator.b("", 2))
            {
                ReadShapeProperties(reader, picture);
            }
            else
            {
                reader.Skip();
            }
        }

        reader.Read();
        // This line is reached only when no child reader has thrown, so a failed read leaves the
        // picture out of InnerShapes.
        sheet.InnerShapes.__n5feceb66ffc86f38d952786c(picture);
        return picture;
    }

    private void ReadShapeProperties(XmlReader reader, XlsShape shape)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 2))
        {
            throw new XmlException(RecordTableEnumerator.b("", 2));
        }

        // Only bitmap shapes keep these properties; for any other shape the whole element is
        // skipped.
        XlsBitmapShape picture = shape as XlsBitmapShape;
        if (picture == null)
        {
            reader.Skip();
            return;
        }

        Stream stream = new MemoryStream();
        XmlWriter writer = UtilityMethods.bur(stream, Encoding.UTF8);
        // WriteNode copies the current element, its start tag included, with all its descendants,
        // and moves the reader past its end.
        writer.WriteNode(reader, false);
        writer.Flush();
        picture.ShapePropertiesStream = stream;
    }

    private void ReadBlipProperties(XmlReader reader, XlsBitmapShape shape, RelationsCollection relations, string parentPath, ChartContext context, List<string> relationIds, Dictionary<string, object> images)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        if (relationIds == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 2))
        {
            throw new XmlException(RecordTableEnumerator.b("", 2));
        }

        reader.Read();

        // Known children are dispatched, two names are skipped, and any other name throws.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            if (name == null)
            {
                throw new XmlException(RecordTableEnumerator.b("", 2));
            }

            if (name == RecordTableEnumerator.b("", 2))
            {
                ReadShapeBlip(reader, shape, relations, parentPath, context, relationIds, images);
            }
            else if (name == RecordTableEnumerator.b("", 2))
            {
                ReadCropOffsets(reader, shape);
            }
            else if (name == RecordTableEnumerator.b("", 2) || name == RecordTableEnumerator.b("", 2))
            {
                reader.Skip();
            }
            else
            {
                throw new XmlException(RecordTableEnumerator.b("", 2));
            }
        }

        reader.Read();
    }

    private void ReadShapeBlip(XmlReader reader, XlsBitmapShape shape, RelationsCollection relations, string parentPath, ChartContext context, List<string> relationIds, Dictionary<string, object> images)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        if (relations == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        if (parentPath == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        if (context == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        if (relationIds == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }

        // Without this attribute no image is attached, but the inner nodes are still copied below.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14)))
        {
            string id = reader.Value;
            RelationEntry relation = relations[id];
            // The id is added before the lookup result is checked, so it remains in relationIds
            // even when the exception below is thrown.
            relationIds.Add(id);

            if (relation == null)
            {
                throw new XmlException(RecordTableEnumerator.b("", 14));
            }

            CustomPropertyPart part = context.almz(relation, parentPath);
            if (part != null)
            {
                // The same key from part.anpj() names the picture entry's Description and is
                // stored in images; the indexer overwrites an existing key instead of throwing.
                Image image = context.aloh(part.anpj());
                shape.Picture = image;
                shape.awu = id;
                XlsWorkbook workbook = (XlsWorkbook)shape.Workbook;
                // The index is BlipId minus one, e.g. a BlipId of 3 reads Pictures[2].
                BlipStoreEntry entry = workbook.ShapesData.Pictures[(int)shape.BlipId - 1];
                entry.Description(part.anpj());
                images[part.anpj()] = null;
            }
        }

        reader.MoveToElement();

        // An empty element has no inner nodes to keep, so it is skipped and BlipSubNodesStream is
        // left unset.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();

        // A start tag followed directly by its end tag likewise leaves nothing to copy; Skip moves
        // past the end tag.
        if (reader.NodeType == XmlNodeType.EndElement)
        {
            reader.Skip();
            return;
        }

        MemoryStream stream = new MemoryStream();
        XmlWriter writer = UtilityMethods.bur((Stream)stream, Encoding.UTF8);
        // The copied nodes are wrapped in one new element so the stream holds a single root for
        // the reader below.
        writer.WriteStartElement(RecordTableEnumerator.b("", 14));

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Each WriteNode call copies one node with its subtree and advances the reader, so the
            // loop stops on the blip's own end element.
            writer.WriteNode(reader, false);
        }

        writer.WriteEndElement();
        writer.Flush();
        shape.BlipSubNodesStream = stream;
        // The position is rewound so the new reader starts from the first byte that was written.
        shape.BlipSubNodesStream.Position = 0L;

        XmlReader subReader = UtilityMethods.bur(shape.BlipSubNodesStream);
        subReader.Read();

        // Walks the copy node by node, handing matching elements to ReadBlipSubNodes, and stops at
        // the first end element it meets.
        while (subReader.NodeType != XmlNodeType.EndElement)
        {
            if (subReader.NodeType == XmlNodeType.Element)
            {
                string name = subReader.LocalName;
                if (name != null && name == RecordTableEnumerator.b("", 14))
                {
                    ReadBlipSubNodes(subReader, shape);
                }
            }
            subReader.Read();
        }

        // The reader is on the blip's end element here, so Skip moves past it.
        reader.Skip();
    }

    /// <summary>
    /// Walks the children of the current element and dispatches two known names; all other nodes
    /// are stepped over. It stops on its own end element without reading past it, so the caller's
    /// Read moves beyond it.
    /// </summary>
    private void ReadBlipSubNodes(XmlReader reader, XlsBitmapShape shape)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 12))
        {
            throw new XmlException(RecordTableEnumerator.b("", 12));
        }

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name != null)
                {
                    if (name == RecordTableEnumerator.b("", 12))
                    {
                        ReadColorStops(reader, shape);
                    }
                    else if (name == RecordTableEnumerator.b("", 12))
                    {
                        ReadBitmapShape(reader, shape);
                    }
                }
            }
            reader.Read();
        }
    }
}
