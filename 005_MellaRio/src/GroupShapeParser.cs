/*
 * Reads one picture shape element from an XML stream into an XlsBitmapShape and attaches its image
 * to the owning worksheet. ParseShape is the entry point: it clones a default shape, copies
 * attributes such as name, id and border onto the clone, then walks the child elements, handing
 * one kind to ParseImageData and another to ParseClientData. ParseImageData resolves a
 * relationship id to an image path, loads the image through the worksheet's data holder, and
 * registers the shape either with the header/footer shapes or with the sheet's inner shapes and
 * the workbook's picture list.
 */
using System;
using System.Xml;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Shape parser for bitmap shapes; the shape returned or filled in is always an XlsBitmapShape.
/// </summary>
internal class GroupShapeParser : MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser
{
    /// <summary>
    /// Creates an empty picture shape for parentShapes without reading any data from the element;
    /// the whole element is skipped first, so the reader ends up on the node after it.
    /// </summary>
    public override MellaRio.Core.Spreadsheet.Shapes.XlsShape ParseShapeType(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Collections.ShapeCollectionBase parentShapes)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        if (parentShapes == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        reader.Skip();
        // The new picture is bound to the collection's AppImplementation, cast to ObjectHandle,
        // and to the collection itself.
        MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape picture = new MellaRio.ExcelPicture((ObjectHandle)parentShapes.AppImplementation, parentShapes);
        return picture;
    }

    public override bool ParseShape(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsShape defaultShape, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, System.String parentItemPath)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }
        if (defaultShape == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }
        // The reader must be on the shape's start element, because the attributes below are read
        // from it.
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
        {
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }

        string name = null;
        // -1 is the marker for "no id found"; ParseShapeId returns the same value when it cannot
        // parse one.
        int shapeId = -1;
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
        {
            name = reader.Value;
            shapeId = ParseShapeId(name);
        }
        // When both attributes are present, this one supplies the name. The id from the first
        // attribute is kept, and the id from this attribute is used only when the first gave none.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
        {
            name = reader.Value;
            if (shapeId == -1)
            {
                shapeId = ParseShapeId(name);
            }
        }

        // Properties are set on a clone, so defaultShape itself is never changed by this parse.
        MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape bitmapShape = (MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape)defaultShape.Clone(defaultShape.Parent, (System.Collections.Generic.Dictionary<System.String, System.String>)null, (System.Collections.Generic.Dictionary<System.Int32, System.Int32>)null, false);
        bitmapShape.awv(defaultShape);

        // The border is on only when the value equals one specific string; any other value turns
        // it off, and when the attribute is missing the cloned setting is kept.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
        {
            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
            {
                bitmapShape.HasBorder = true;
            }
            else
            {
                bitmapShape.HasBorder = false;
            }
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
        {
            string attributeValue = reader.Value;
            ComboBoxShapeParser.__n5feceb66ffc86f38d952786c(attributeValue, bitmapShape);
        }

        if (!string.IsNullOrEmpty(name))
        {
            bitmapShape.SetName(name);
        }

        // Leaves the attributes and moves to the first node inside the element.
        reader.Read();
        if (shapeId != -1)
        {
            bitmapShape.ShapeId = shapeId;
        }

        // Each pass either reads past a non-element node, hands a known child to its parser, or
        // skips an unknown child with its subtree. Each branch therefore advances the reader, and
        // the loop ends at the shape's end element.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == null)
            {
                reader.Skip();
            }
            else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
            {
                ParseImageData(reader, name, bitmapShape, relations, parentItemPath);
            }
            else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
            {
                ParseClientData(reader, bitmapShape);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the shape's end element, so the caller sees the next sibling. The method always
        // returns true.
        reader.Read();
        return true;
    }

    /// <summary>
    /// Finds a marker in the value and parses the text that starts two characters after where the
    /// marker begins. For example, if the marker is found at index 3 in "xxx??42", then "42" is
    /// parsed and 42 is returned. The result is -1 if the marker is missing or the rest is not an
    /// integer.
    /// </summary>
    private int ParseShapeId(System.String value)
    {
        int index = value.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        int result = -1;
        if (index >= 0)
        {
            string number = value.Substring(index + 2);
            if (int.TryParse(number, out index))
            {
                result = index;
            }
        }
        return result;
    }

    private void ParseClientData(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape shape)
    {
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
        {
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }
        if (shape == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }

        // Both flags default to true, so a child element only needs to be present to turn one off.
        reader.Read();
        shape.IsMoveWithCell = true;
        shape.IsSizeWithCell = true;

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            // Uses Skip rather than Read here, so text or whitespace nodes are stepped over along
            // with anything under them.
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            {
                // The flag is the inverse of what the helper reads from the element, given a
                // default of true.
                shape.IsMoveWithCell = !LineStyleLookup.ijk(reader, true);
            }
            else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            {
                shape.IsSizeWithCell = !LineStyleLookup.ijk(reader, true);
            }
            else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            {
                ParseAnchor(reader, shape);
            }
            else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            {
                // These flag elements carry no content that is read. Read steps past their start
                // tag.
                shape.IsDDE = true;
                reader.Read();
            }
            else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            {
                shape.IsCamera = true;
                reader.Read();
            }
            else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            {
                shape.RefRange = reader.ReadElementContentAsString();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Requires a non-empty shape name and parent path. A shape element without a name that
    /// contains an image child therefore throws ArgumentOutOfRangeException.
    /// </summary>
    private void ParseImageData(System.Xml.XmlReader reader, System.String shapeName, MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape shape, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, System.String parentItemPath)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }
        if (shape == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }
        if (shapeName == null || shapeName.Length == 0)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }
        if (parentItemPath == null || parentItemPath.Length == 0)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }
        if (relations == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
        {
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }

        // Without this attribute, no image is loaded and the shape is not added to any collection;
        // only the attributes read later are applied.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
        {
            string relationId = reader.Value;
            RelationEntry relation = relations[relationId];
            // An id that has no entry in relations is treated as malformed XML.
            if (relation == null)
            {
                throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
            }

            MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet = shape.Worksheet;
            // The image path is formed from the parent item's path and the relation's target. That
            // path is used both to load the image and to record it on the picture entry.
            string imagePath = ChartDataRecords.alln(parentItemPath, relation.afcx());
            System.Drawing.Image image = sheet.DataHolder.uwk().almw(imagePath);

            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
            {
                // The last character of the value is dropped, the rest is parsed as an integer,
                // and the result is scaled by 3/2 using integer division. For example, "40" plus a
                // final character gives 60, and "5" plus a final character gives 7.
                // Convert.ToInt32 throws on text that is not numeric.
                shape.CropLeftOffset = System.Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
                shape.CropLeftOffset = shape.CropLeftOffset * 3 / 2;
            }
            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
            {
                shape.CropRightOffset = System.Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
                shape.CropRightOffset = shape.CropRightOffset * 3 / 2;
            }
            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
            {
                shape.CropBottomOffset = System.Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
                shape.CropBottomOffset = shape.CropBottomOffset * 3 / 2;
            }
            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
            {
                shape.CropTopOffset = System.Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
                shape.CropTopOffset = shape.CropTopOffset * 3 / 2;
            }

            // Header and footer pictures are stored by shape name in the sheet's header/footer
            // collection. All other pictures get the image directly and join the sheet's inner
            // shapes.
            if (shape.ParentShapes is MellaRio.Core.Spreadsheet.Collections.XlsHeaderFooterShapeCollection)
            {
                sheet.HeaderFooterShapes.AddShape(shape);
                sheet.HeaderFooterShapes.SetPicture(shapeName, image, -1, false);
            }
            else
            {
                shape.Picture = image;
                sheet.InnerShapes.Add(shape);
                MellaRio.Core.Spreadsheet.XlsWorkbook workbook = (MellaRio.Core.Spreadsheet.XlsWorkbook)shape.Workbook;
                // BlipId is 1-based while Pictures is 0-based, so BlipId 3 selects the entry at
                // index 2.
                PictureData2 pictureData = workbook.ShapesData.Pictures[(int)shape.BlipId - 1];
                pictureData.nss(imagePath);
            }
        }

        // The result of this call is not used. Positioning on the attribute does not affect the
        // checks that follow.
        reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
        {
            // Gain and Blacklevel are stored as the raw attribute strings, without parsing.
            shape.Gain = reader.Value;
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
        {
            shape.Blacklevel = reader.Value;
        }
        // Skips the image element together with any children, so the caller's loop continues after
        // it.
        reader.Skip();
    }
}
