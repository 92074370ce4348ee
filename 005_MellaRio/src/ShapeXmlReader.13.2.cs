/*
 * Parses drawing XML into a bitmap picture shape for a worksheet, using forward-only XmlReader
 * passes. ReadShape creates the picture, copies one optional attribute onto it, and hands each
 * child element to one of three helpers: shape elements, bitmap properties or raw shape
 * properties; it then adds the finished shape to the sheet. The bitmap-properties path reaches
 * ReadBlip. ReadBlip resolves a relationship id through the sheet's relations and resolver, loads
 * the image, sets the file name on the workbook's picture record and marks the package file in the
 * shared usedItems dictionary. Content that is kept verbatim is copied into memory streams on the
 * shape, and the blip's children are parsed again from that copy. Most methods expect the reader
 * on their element's start tag and leave it past that element; ReadBlipSubNodes instead stops on
 * its end tag.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ShapeXmlReader {
    /// <summary>
    /// Reads a rectangle from the child elements of the current element, each child's text holding
    /// one value. The reader must be on the start tag and finishes just past the closing tag.
    /// Children may come in any order, and a name missing from the lookup table throws
    /// XmlException.
    /// </summary>
    private Rectangle ReadRectangle(XmlReader reader) {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 4));
        }
        Rectangle result = new Rectangle();
        // Moves from the start tag to the first child node.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Whitespace, comments and other non-element nodes are skipped, so only child elements
            // are parsed.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // The name is captured first, because ReadElementContentAsString advances the reader
            // past the element.
            string text = reader.LocalName;
            string value = reader.ReadElementContentAsString();
            if (text == null)
            {
                throw new XmlException(RecordTableEnumerator.GetString("", 4));
            }
            // The name-to-index table is built on first use and stored in the static
            // ElementIndexTable, so later calls reuse it.
            if (ElementIndexTable.RectangleIndexes == null)
            {
                Dictionary<string, int> indexes = new Dictionary<string, int>(6);
                indexes.Add(RecordTableEnumerator.GetString("", 4), 0);
                indexes.Add(RecordTableEnumerator.GetString("", 4), 1);
                indexes.Add(RecordTableEnumerator.GetString("", 4), 2);
                indexes.Add(RecordTableEnumerator.GetString("", 4), 3);
                indexes.Add(RecordTableEnumerator.GetString("", 4), 4);
                indexes.Add(RecordTableEnumerator.GetString("", 4), 5);
                ElementIndexTable.RectangleIndexes = indexes;
            }
            int index;
            if (!ElementIndexTable.RectangleIndexes.TryGetValue(text, out index))
            {
                throw new XmlException(RecordTableEnumerator.GetString("", 4));
            }
            // Indexes 0 to 3 take integers as written. A value XmlConvert cannot parse throws out
            // of this method.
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
                // Indexes 4 and 5 take a decimal scaled by 1000 and truncated toward zero: "2.5"
                // gives 2500 and "0.0009" gives 0. They overwrite X and Y, so whichever X or Y
                // element comes last wins.
                case 4:
                    result.X = (int)(XmlConvert.ToDouble(value) * 1000.0);
                    break;
                case 5:
                    result.Y = (int)(XmlConvert.ToDouble(value) * 1000.0);
                    break;
                default:
                    throw new XmlException(RecordTableEnumerator.GetString("", 4));
            }
        }
        // Consumes the parent element's end tag.
        reader.Read();
        return result;
    }

    /// <summary>
    /// Builds one picture shape from the current element, which must carry the expected name. It
    /// returns the shape after adding it to the sheet.
    /// </summary>
    private XlsShape ReadShape(
         XmlReader reader,
         XlsWorksheetBase sheet,
         string parentPath,
        List<string> relationIds,
        Dictionary<string, object> usedItems)
    {
        if (reader==null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 16));
        }
        if (sheet==null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 16));
        }
        if (relationIds==null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 16));
        }
        if (reader.LocalName!=RecordTableEnumerator.GetString("", 16))
        {
            throw new XmlException(RecordTableEnumerator.GetString("", 16));
        }
        // The picture is tied to the sheet's application and shape collection here, but it joins
        // that collection only after all children are read.
        XlsBitmapShape xlsBitmapShape=new MellaRio.ExcelPicture((ApplicationImpl)sheet.AppImplementation,sheet.InnerShapes);
        WorksheetDataHolder dataHolder=sheet.DataHolder;
        RelationsCollection relationsCollection=dataHolder.GetRelations();
        RelationResolver resolver=dataHolder.GetResolver();
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 16)))
        {
            xlsBitmapShape.Macro=reader.Value;
            // Returns from the attribute to the element, so the following Read enters the
            // children.
            reader.MoveToElement();
        }
        reader.Read();
        string text;
        while (reader.NodeType!=XmlNodeType.EndElement)
        {
            if (reader.NodeType!=XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if ((text=reader.LocalName)== null)
            {
                reader.Skip();
                continue;
            }
            // Each recognised child goes to a helper that consumes it. Unrecognised children are
            // skipped, not rejected.
            if (text==RecordTableEnumerator.GetString("", 16))
            {
                ReadShapeElement(reader,xlsBitmapShape,relationsCollection,parentPath,resolver,relationIds,usedItems);
            }
            else if (text==RecordTableEnumerator.GetString("", 16))
            {
                ReadBitmapShapeProperties(reader,xlsBitmapShape,relationsCollection,parentPath,resolver,relationIds,usedItems);
            }
            else if (text==RecordTableEnumerator.GetString("", 16))
            {
                ReadShapeProperties(reader,xlsBitmapShape);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
        // If a helper throws, this line is not reached and the sheet never gets the shape.
        sheet.InnerShapes.AddShape(xlsBitmapShape);
        return xlsBitmapShape;
    }

    /// <summary>
    /// Stores the whole element verbatim, as UTF-8 XML, on a bitmap shape; for any other shape type
    /// the element is just skipped.
    /// </summary>
    private void ReadShapeProperties(XmlReader reader,XlsShape shape)
    {
        if (reader==null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 10));
        }
        if (shape==null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 10));
        }
        if (reader.LocalName!=RecordTableEnumerator.GetString("", 10))
        {
            throw new XmlException(RecordTableEnumerator.GetString("", 10));
        }
        XlsBitmapShape xlsBitmapShape=shape as XlsBitmapShape;
        if (xlsBitmapShape==null)
        {
            reader.Skip();
            return;
        }
        MemoryStream memoryStream=new MemoryStream();
        XmlWriter xmlWriter=UtilityMethods.CreateWriter(memoryStream,Encoding.UTF8);
        // WriteNode copies the element with its subtree and advances the reader past it, so the
        // caller's loop resumes at the next sibling.
        xmlWriter.WriteNode(reader,defattr:false);
        xmlWriter.Flush();
        xlsBitmapShape.ShapePropertiesStream=memoryStream;
    }

    /// <summary>
    /// Dispatches the children of the bitmap properties element. Unlike ReadShape, it throws on an
    /// unknown child name; two names are accepted but skipped.
    /// </summary>
    private void ReadBitmapShapeProperties(
         XmlReader reader,
         XlsBitmapShape shape,
         RelationsCollection relations,
         string parentPath,
         RelationResolver resolver,
        List<string> relationIds,
        Dictionary<string, object> usedItems)
    {
        if (reader==null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 7));
        }
        if (shape==null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 7));
        }
        if (relationIds==null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 7));
        }
        if (reader.LocalName!=RecordTableEnumerator.GetString("", 7))
        {
            throw new XmlException(RecordTableEnumerator.GetString("", 7));
        }
        reader.Read();
        string text;
        while (reader.NodeType!=XmlNodeType.EndElement)
        {
            if (reader.NodeType!=XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if ((text=reader.LocalName)== null)
            {
                throw new XmlException(RecordTableEnumerator.GetString("", 7));
            }
            // The first matching name wins, so the order of these comparisons decides which helper
            // runs.
            if (text==RecordTableEnumerator.GetString("", 7))
            {
                ReadBlip(reader,shape,relations,parentPath,resolver,relationIds,usedItems);
            }
            else if (text==RecordTableEnumerator.GetString("", 7))
            {
                ReadCropOffsets(reader,shape);
            }
            else if (text==RecordTableEnumerator.GetString("", 7)||text==RecordTableEnumerator.GetString("", 7))
            {
                reader.Skip();
            }
            else
            {
                throw new XmlException(RecordTableEnumerator.GetString("", 7));
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Attaches the referenced image to the shape and keeps any child content of the element for
    /// later use.
    /// </summary>
    private void ReadBlip(
         XmlReader reader,
         XlsBitmapShape shape,
         RelationsCollection relations,
         string parentPath,
         RelationResolver resolver,
        List<string> relationIds,
        Dictionary<string, object> usedItems)
    {
        if (reader==null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 13));
        }
        if (shape==null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 13));
        }
        if (relations==null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 13));
        }
        if (parentPath==null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 13));
        }
        if (resolver==null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 13));
        }
        if (relationIds==null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 13));
        }
        // The attribute is found by local name and namespace. If it is absent, no image is
        // attached and only the children are processed.
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 13),RecordTableEnumerator.GetString("", 13)))
        {
            string value=reader.Value;
            RelationEntry relation=relations[value];
            // The id goes into the caller's list of relationship ids.
            relationIds.Add(value);
            if (relation==null)
            {
                throw new XmlException(RecordTableEnumerator.GetString("", 13));
            }
            ZipEntry entry=resolver.GetEntry(relation,parentPath);
            // If the resolver finds no package entry, the picture stays unset and no error is
            // raised.
            if (entry!=null)
            {
                Image image=resolver.GetImage(entry.FileName());
                shape.Picture=image;
                shape.RelationId=value;
                XlsWorkbook xlsWorkbook=(XlsWorkbook)shape.Workbook;
                // BlipId is one-based: a BlipId of 3 selects Pictures[2].
                PictureData picture=xlsWorkbook.ShapesData.Pictures[(int)shape.BlipId-1];
                picture.SetFileName(entry.FileName());
                // The indexer marks the file name as used, so the same name seen again overwrites
                // and does not throw.
                usedItems[entry.FileName()]=null;
            }
        }
        reader.MoveToElement();
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            // Children are copied only when the element holds something before its end tag.
            if (reader.NodeType!=XmlNodeType.EndElement)
            {
                MemoryStream memoryStream=new MemoryStream();
                XmlWriter xmlWriter=UtilityMethods.CreateWriter(memoryStream,Encoding.UTF8);
                xmlWriter.WriteStartElement(RecordTableEnumerator.GetString("", 13));
                // Each WriteNode call writes one child subtree and advances the reader. The loop
                // therefore stops on the blip's end tag.
                while (reader.NodeType!=XmlNodeType.EndElement)
                {
                    xmlWriter.WriteNode(reader,defattr:false);
                }
                xmlWriter.WriteEndElement();
                xmlWriter.Flush();
                shape.BlipSubNodesStream=memoryStream;
                // Rewinds the stored stream so a fresh reader can parse the copy from the start.
                // The copied children sit inside the wrapper element written above.
                shape.BlipSubNodesStream.Position=0L;
                XmlReader xmlReader=UtilityMethods.CreateReader(shape.BlipSubNodesStream);
                xmlReader.Read();
                string text;
                // Matching elements go to ReadBlipSubNodes; every other node is passed over one
                // Read at a time.
                while (xmlReader.NodeType!=XmlNodeType.EndElement)
                {
                    if (xmlReader.NodeType==XmlNodeType.Element&&(text=xmlReader.LocalName)!=null&&text==RecordTableEnumerator.GetString("", 13))
                    {
                        ReadBlipSubNodes(xmlReader,shape);
                    }
                    xmlReader.Read();
                }
            }
        }
        // Skip moves past the empty element, or past the end tag the copy loop stopped on.
        reader.Skip();
    }

    /// <summary>
    /// Walks the children of the current element one node at a time and passes two element names to
    /// the bitmap helpers. It stops on the end tag without consuming it, leaving that to the
    /// caller's Read.
    /// </summary>
    private void ReadBlipSubNodes(XmlReader reader,XlsBitmapShape shape)
    {
        if (reader==null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 0));
        }
        if (shape==null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 0));
        }
        if (reader.LocalName!=RecordTableEnumerator.GetString("", 0))
        {
            throw new XmlException(RecordTableEnumerator.GetString("", 0));
        }
        reader.Read();
        string text;
        while (reader.NodeType!=XmlNodeType.EndElement)
        {
            if (reader.NodeType==XmlNodeType.Element&&(text=reader.LocalName)!=null)
            {
                if (text==RecordTableEnumerator.GetString("", 0))
                {
                    ReadBitmapChildren(reader,shape);
                }
                else if (text==RecordTableEnumerator.GetString("", 0))
                {
                    ReadBitmapShape(reader,shape);
                }
            }
            // Advances after each node, including after a helper returns, so the helper's final
            // position decides where scanning resumes.
            reader.Read();
        }
    }
}
