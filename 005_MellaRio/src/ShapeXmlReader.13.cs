/*
 * Turns drawing XML into a picture shape on a worksheet. ReadShape builds an ExcelPicture, walks
 * its child elements and hands each known child to ReadShapeProperties, ReadBlipAttributes or
 * CaptureShapeProperties. ReadBlipAttributes passes the fill to ReadPictureFill, which resolves a
 * relationship id to a package image and stores it on the shape. ReadPictureFill then buffers the
 * fill's child nodes and re-reads them through ReadShapeChildren. Most readers are entered on
 * their start element and leave the reader past its end element, so the callers' loops can carry
 * on with the next sibling. ReadShapeChildren is the exception: it stops on the end element and
 * leaves that step to its caller. ReadBounds parses a rectangle from child elements in the same
 * way.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Builds a Rectangle from child elements, each holding one number. The element name picks the
    /// field being set, and later elements overwrite earlier ones.
    /// </summary>
    private Rectangle ReadBounds(XmlReader reader)
    {
        Rectangle bounds = default;
        string name = null;
        string value = null;
        int index = default;
        int i = 11;

        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 20));
        }

        bounds = default(Rectangle);
        // Steps from the start element to its first child so the loop sees the children, not the
        // parent.
        reader.Read();

        // Whitespace, comments and other non-element nodes are skipped, so only element children
        // reach the name lookup.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            name = reader.LocalName;
            value = reader.ReadElementContentAsString();
            // The name-to-case table is built on first use and cached in a static field on
            // LookupTables, so every later call reuses it.
            if (LookupTables.bcxa == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                dictionary.Add(RecordTableEnumerator.b("", i), 0);
                dictionary.Add(RecordTableEnumerator.b("", i), 1);
                dictionary.Add(RecordTableEnumerator.b("", i), 2);
                dictionary.Add(RecordTableEnumerator.b("", i), 3);
                dictionary.Add(RecordTableEnumerator.b("", i), 4);
                dictionary.Add(RecordTableEnumerator.b("", i), 5);
                LookupTables.bcxa = dictionary;
            }

            if (LookupTables.bcxa.TryGetValue(name, out index))
            {
                switch (index)
                {
                    case 0:
                        bounds.X = XmlConvert.ToInt32(value);
                        break;
                    case 1:
                        bounds.Width = XmlConvert.ToInt32(value);
                        break;
                    case 2:
                        bounds.Y = XmlConvert.ToInt32(value);
                        break;
                    case 3:
                        bounds.Height = XmlConvert.ToInt32(value);
                        break;
                    case 4:
                        // Cases 4 and 5 read a decimal and scale it by 4000, and the cast
                        // truncates toward zero. For example, "0.25" gives 1000 and "0.00049"
                        // gives 1.
                        bounds.X = (int)(XmlConvert.ToDouble(value) * 4000.0);
                        break;
                    case 5:
                        bounds.Y = (int)(XmlConvert.ToDouble(value) * 4000.0);
                        break;
                    default:
                        throw new XmlException(RecordTableEnumerator.b("", i));
                }
            }
            else
            {
                // Any child name not in the table aborts the whole read with an XmlException.
                throw new XmlException(RecordTableEnumerator.b("", i));
            }
        }

        // Consumes the end element so the caller's loop resumes at the following sibling.
        reader.Read();
        return bounds;
    }

    /// <summary>
    /// Reads one picture element into a new ExcelPicture and returns it. The reader must be on the
    /// expected element name, otherwise an XmlException is thrown.
    /// </summary>
    private XlsShape ReadShape(XmlReader reader, XlsWorksheetBase sheet, string partPath, List<string> relationIds, Dictionary<string, object> imageNames)
    {
        XlsBitmapShape xlsBitmapShape = null;
        string localName = null;
        int num = 0;

        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", num));
        }

        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", num));
        }

        if (relationIds == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", num));
        }

        if (reader.LocalName != RecordTableEnumerator.b("", num))
        {
            throw new XmlException(RecordTableEnumerator.b("", num));
        }

        // The relations and package records are fetched once from the sheet's DataHolder and
        // handed down to every nested reader.
        xlsBitmapShape = new ExcelPicture(sheet.AppImplementation, sheet.InnerShapes);
        SpreadsheetPartWriter dataHolder = sheet.DataHolder;
        RelationsCollection relations = dataHolder.ChartRelations();
        ChartDataRecords dataRecords = dataHolder.Package();
        // The optional attribute becomes Macro. MoveToElement returns to the element so the Read
        // below steps into its children.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", num)))
        {
            xlsBitmapShape.Macro = reader.Value;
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

            localName = reader.LocalName;
            if (localName == RecordTableEnumerator.b("", num))
            {
                ReadShapeProperties(reader, xlsBitmapShape, relations, partPath, dataRecords, relationIds, imageNames);
            }
            else if (localName == RecordTableEnumerator.b("", num))
            {
                ReadBlipAttributes(reader, xlsBitmapShape, relations, partPath, dataRecords, relationIds, imageNames);
            }
            else if (localName == RecordTableEnumerator.b("", num))
            {
                CaptureShapeProperties(reader, xlsBitmapShape);
            }
            else
            {
                // Unrecognized children are skipped whole, subtree and all, rather than rejected.
                reader.Skip();
            }
        }

        reader.Read();
        // The shape joins sheet.InnerShapes only after its whole element parsed, so a thrown
        // exception leaves the collection unchanged.
        sheet.InnerShapes.Add(xlsBitmapShape);
        return xlsBitmapShape;
    }

    /// <summary>
    /// Keeps the raw XML of a properties element on a bitmap shape as a UTF-8 stream. For any other
    /// kind of shape the subtree is skipped, so the reader advances either way.
    /// </summary>
    private void CaptureShapeProperties(XmlReader reader, XlsShape shape)
    {
        XlsBitmapShape xlsBitmapShape = shape as XlsBitmapShape;

        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }

        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }

        if (reader.LocalName != RecordTableEnumerator.b("", 4))
        {
            throw new XmlException(RecordTableEnumerator.b("", 4));
        }

        if (xlsBitmapShape == null)
        {
            reader.Skip();
            return;
        }

        Stream stream = new MemoryStream();
        XmlWriter xmlWriter = UtilityMethods.buq(stream, UTF8Encoding.UTF8);
        // WriteNode copies the current element with its whole subtree and leaves the reader after
        // it. Flush then pushes the buffered output into the stream before it is stored.
        xmlWriter.WriteNode(reader, defattr: false);
        xmlWriter.Flush();
        xlsBitmapShape.ShapePropertiesStream = stream;
    }

    /// <summary>
    /// Dispatches the children of a blip container. One name goes to ReadPictureFill and one to
    /// ReadCropOffsets. Two names are skipped, and any other name throws, so an unexpected child
    /// fails the parse.
    /// </summary>
    private void ReadBlipAttributes(XmlReader reader, XlsBitmapShape shape, RelationsCollection relations, string partPath, ChartDataRecords dataRecords, List<string> relationIds, Dictionary<string, object> imageNames)
    {
        string localName = null;
        int num = 2;

        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", num));
        }

        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", num));
        }

        if (relationIds == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", num));
        }

        if (reader.LocalName != RecordTableEnumerator.b("", num))
        {
            throw new XmlException(RecordTableEnumerator.b("", num));
        }

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            localName = reader.LocalName;
            if (localName == RecordTableEnumerator.b("", num))
            {
                ReadPictureFill(reader, shape, relations, partPath, dataRecords, relationIds, imageNames);
            }
            else if (localName == RecordTableEnumerator.b("", num))
            {
                ReadCropOffsets(reader, shape);
            }
            else if (localName == RecordTableEnumerator.b("", num) || localName == RecordTableEnumerator.b("", num))
            {
                reader.Skip();
            }
            else
            {
                throw new XmlException(RecordTableEnumerator.b("", num));
            }
        }

        reader.Read();
    }

    /// <summary>
    /// Sets the shape's picture from a relationship id and keeps any child nodes of the fill for
    /// later re-reading. On return the reader is past the fill element.
    /// </summary>
    private void ReadPictureFill(XmlReader reader, XlsBitmapShape shape, RelationsCollection relations, string partPath, ChartDataRecords dataRecords, List<string> relationIds, Dictionary<string, object> imageNames)
    {
        string text = null;
        int num = 15;

        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", num));
        }

        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", num));
        }

        if (relations == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", num));
        }

        if (partPath == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", num));
        }

        if (dataRecords == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", num));
        }

        if (relationIds == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", num));
        }

        // The relationship attribute is looked up by name and namespace. When it is absent, no
        // picture is set but the child nodes are still processed.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num)))
        {
            text = reader.Value;
            RelationEntry relation = relations[text];
            // The id is recorded before the null check, so it is added to relationIds even when
            // the relation is missing and the exception below is thrown.
            relationIds.Add(text);
            if (relation == null)
            {
                throw new XmlException(RecordTableEnumerator.b("", num));
            }

            PackageImageStream imageStream = dataRecords.allo(relation, partPath);
            // A null image stream leaves the shape without a picture and no error is raised.
            if (imageStream != null)
            {
                Image image = dataRecords.almw(imageStream.anny());
                shape.Picture = image;
                shape.awl = text;
                XlsWorkbook workbook = (XlsWorkbook)shape.Workbook;
                // BlipId is treated as 1-based here: a BlipId of 3 selects Pictures[2], the third
                // entry in the workbook's picture list.
                PictureData2 pictureData = workbook.ShapesData.Pictures[(int)shape.BlipId - 1];
                pictureData.nss(imageStream.anny());
                // imageNames serves as a set, keyed by the value from imageStream.anny(). The
                // indexer overwrites, so seeing the same image twice does not throw.
                imageNames[imageStream.anny()] = null;
            }
        }

        reader.MoveToElement();

        if (!reader.IsEmptyElement)
        {
            // Stepping inside and finding the end element at once means an element with no
            // children; the buffering below then does not run.
            reader.Read();
            if (reader.NodeType != XmlNodeType.EndElement)
            {
                MemoryStream memoryStream = new MemoryStream();
                XmlWriter xmlWriter = UtilityMethods.buq(memoryStream, UTF8Encoding.UTF8);
                // The copied sibling nodes are wrapped in one element so the stream holds a single
                // root and can be re-read as one document.
                xmlWriter.WriteStartElement(RecordTableEnumerator.b("", num));
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    // Each WriteNode call advances the reader past the node it copied, which is
                    // what lets this loop terminate on the fill's end element.
                    xmlWriter.WriteNode(reader, defattr: false);
                }

                xmlWriter.WriteEndElement();
                xmlWriter.Flush();
                shape.BlipSubNodesStream = memoryStream;
                // The buffered stream is rewound so that the second reader starts from the wrapper
                // element.
                shape.BlipSubNodesStream.Position = 0L;
                XmlReader subNodesReader = UtilityMethods.buq(shape.BlipSubNodesStream);
                subNodesReader.Read();
                while (subNodesReader.NodeType != XmlNodeType.EndElement)
                {
                    if (subNodesReader.NodeType == XmlNodeType.Element && subNodesReader.LocalName == RecordTableEnumerator.b("", num))
                    {
                        ReadShapeChildren(subNodesReader, shape);
                    }

                    // ReadShapeChildren stops on the end element of its subtree, and this Read
                    // moves past it before the loop checks again.
                    subNodesReader.Read();
                }
            }
        }

        // In every path the reader is now on the fill element or its end element, and Skip moves
        // past it to the next sibling.
        reader.Skip();
    }

    /// <summary>
    /// Scans one element's children and sends two known names to ReadBitmapColors and
    /// ReadBitmapShape. It returns on the end element without consuming it.
    /// </summary>
    private void ReadShapeChildren(XmlReader reader, XlsBitmapShape shape)
    {
        string localName = null;
        int num = 15;

        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", num));
        }

        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", num));
        }

        if (reader.LocalName != RecordTableEnumerator.b("", num))
        {
            throw new XmlException(RecordTableEnumerator.b("", num));
        }

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Uses Read rather than Skip, so the loop advances one node at a time instead of
                // jumping over subtrees.
                reader.Read();
                continue;
            }

            localName = reader.LocalName;
            if (localName == RecordTableEnumerator.b("", num))
            {
                ReadBitmapColors(reader, shape);
            }
            else if (localName == RecordTableEnumerator.b("", num))
            {
                ReadBitmapShape(reader, shape);
            }
            else
            {
                reader.Read();
            }
        }
    }
}
