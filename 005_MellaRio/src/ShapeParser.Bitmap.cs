/*
 * Reads picture shapes from worksheet drawing XML into XlsBitmapShape objects. ParseShapeType
 * skips the element and only creates an empty ExcelPicture. ParseShape then copies the given
 * shape, reads its id, name, border and style attributes, and sends child elements to two helpers.
 * ParseProperties loads the linked image and crop values and puts the shape in the worksheet's
 * shapes or its header/footer shapes; ParseAttribute reads anchoring and flags. ParseShape and
 * ParseAttribute expect the reader on their own start element and leave it past the matching end
 * tag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class PictureShapeParser : ShapeParser
{
    /// <summary>
    /// ParseShape compares attribute names and one value against these; they are resolved once,
    /// when the class is first used.
    /// </summary>
    private static readonly string StrokedAttribute = RecordTableEnumerator.b("", 16);
    private static readonly string StrokedOnValue = RecordTableEnumerator.b("", 16);
    private static readonly string StyleAttribute = RecordTableEnumerator.b("", 16);

    public override XlsShape ParseShapeType(System.Xml.XmlReader reader, ShapeCollectionBase parentShapes)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (parentShapes == null)
            throw new ArgumentNullException("parentShapes");
        // The element's content is thrown away here; the returned picture gets its data later,
        // when ParseShape runs. AppImplementation must be an ExcelObjectFactory, or the cast
        // throws.
        reader.Skip();
        XlsBitmapShape shape = new ExcelPicture((ExcelObjectFactory)parentShapes.AppImplementation, parentShapes);
        return shape;
    }

    public override bool ParseShape(XmlReader reader, XlsShape shape, RelationsCollection rels, string refID)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (shape == null)
            throw new ArgumentNullException("shape");
        if (reader.LocalName != SharedStringKey)
            throw new XmlException("Worksheet:ShapeParser:Element must be '" + SharedStringKey + "'.");
        // The namespaced id attribute is tried first; if it is absent, shapeID stays -1 and the
        // name attribute below may still supply both the name and the id.
        bool movedToAttribute1 = reader.MoveToAttribute(Attribute_DropShapeId_C, Spreadsheetml_DrawingSchemaMain);
        string text;
        int shapeID;
        if (movedToAttribute1)
        {
            text = reader.Value;
            shapeID = ConvertShapeId(text);
        }
        else
        {
            text = null;
            shapeID = -1;
        }
        // When present, the name attribute replaces text, so it becomes the shape name, but it
        // supplies the id only if the first attribute gave none.
        if (reader.MoveToAttribute(Attribute_DropShapeName))
        {
            text = reader.Value;
            if (shapeID == -1)
                shapeID = ConvertShapeId(text);
        }
        // The method fills in and registers this clone rather than the shape that was passed in.
        XlsBitmapShape bitmapShape = (XlsBitmapShape)shape.Clone(shape.Parent, null, null, false);
        bitmapShape.Leader(shape);
        // HasBorder changes only when the attribute exists; any value other than StrokedOnValue
        // turns the border off.
        if (reader.MoveToAttribute(StrokedAttribute))
        {
            if (reader.Value == StrokedOnValue)
                bitmapShape.HasBorder = true;
            else
                bitmapShape.HasBorder = false;
        }
        string style = null;
        if (reader.MoveToAttribute(StyleAttribute))
        {
            style = reader.Value;
            ShapeAttributeApplier.ApplyStyle(style, bitmapShape);
        }
        // An empty or missing name keeps the name copied into the clone. ParseProperties throws on
        // an empty name, so a properties child needs one of the two naming attributes.
        if (text != null && text != "")
            bitmapShape.SetName(text);
        // Moves from the attributes to the first child node; the loop then walks the children
        // until this element's end tag, skipping non-element nodes and unknown elements.
        reader.Read();
        if (shapeID != -1)
            bitmapShape.ShapeId = shapeID;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == SpreadsheetDirective)
            {
                ParseProperties(reader, text, bitmapShape, rels, refID);
            }
            else if (localName == XdrPictureKey)
            {
                ParseAttribute(reader, bitmapShape);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the end tag so the caller resumes at the next sibling; every path that does not
        // throw returns true.
        reader.Read();
        return true;
    }

    /// <summary>
    /// Finds IntentKey in the id and parses the text that starts two characters after the match; a
    /// match at position 3 means parsing starts at position 5. Returns -1 when the key is absent or
    /// the remainder is not a whole integer.
    /// </summary>
    private int ConvertShapeId(string id)
    {
        int index = id.IndexOf(IntentKey);
        int result = -1;
        if (index >= 0)
        {
            string valStr = id.Substring(index + 2);
            int val;
            if (int.TryParse(valStr, out val))
            {
                result = val;
            }
        }
        return result;
    }
    private void ParseAttribute(System.Xml.XmlReader reader, XlsBitmapShape shape)
    {
        // Builds the element-name-to-case table once and keeps it in LookupTables2.ClientDataKeys
        // for reuse by later calls; the numbers match the switch cases below.
        if (LookupTables2.ClientDataKeys == null)
        {
            Dictionary<string, int> keys = new Dictionary<string, int>(6);
            keys.Add(TransformChildKey, 0);
            keys.Add(CodePage, 1);
            keys.Add(SpreadsheetCriteria, 2);
            keys.Add(SpreadsheetDirectiveC, 3);
            keys.Add(XdrCameraKey, 4);
            keys.Add(ColorModeKey, 5);
            LookupTables2.ClientDataKeys = keys;
        }
        if (reader.LocalName != XdrPictureKey)
            throw new XmlException("Worksheet:ShapeParser:Element must be '" + XdrPictureKey + "'.");
        if (shape == null)
            throw new ArgumentNullException("shape");
        reader.Read();
        // Both flags default to true; a child handled by case 0 or case 1 clears its flag when
        // IsEditAs returns true.
        shape.IsMoveWithCell = true;
        shape.IsSizeWithCell = true;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else
            {
                string key = reader.LocalName;

                int num;

                if (!LookupTables2.ClientDataKeys.TryGetValue(key, out num))
                {
                    reader.Skip();
                }
                else
                {
                    switch (num)
                    {
                        case 0:
                            {
                                shape.IsMoveWithCell = !ShapeXmlHelper.IsEditAs(reader, true);
                                break;
                            }

                        case 1:
                            {
                                shape.IsSizeWithCell = !ShapeXmlHelper.IsEditAs(reader, true);
                                break;
                            }

                        case 2:
                            {
                                ParseAnchor(reader, shape);
                                break;
                            }

                        case 3:
                            {
                                shape.IsDDE = true;
                                // Flag elements count by their presence alone; Read steps into the
                                // element, and the loop skips whatever it contains.
                                reader.Read();
                                break;
                            }
                        case 4:
                            {
                                shape.IsCamera = true;
                                reader.Read();
                                break;
                            }
                        case 5:
                            {
                                // Takes the element's text as the range and moves past its end
                                // tag.
                                shape.RefRange = reader.ReadElementContentAsString();
                                break;
                            }
                        default:
                            {
                                reader.Skip();
                                break;
                            }
                    }
                }
            }
        }
        // Consumes this element's end tag so ParseShape's loop continues with the next sibling.
        reader.Read();
    }

    private void ParseProperties(XmlReader reader, string shapeName, XlsBitmapShape shape, RelationsCollection rels, string refID)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (shape == null)
            throw new ArgumentNullException("shape");
        if (shapeName == null || shapeName.Length == 0)
            throw new ArgumentOutOfRangeException("shapeName");
        if (refID == null || refID.Length == 0)
            throw new ArgumentOutOfRangeException("refID");
        if (rels == null)
            throw new ArgumentNullException("rels");
        if (reader.LocalName != Attribute_Col)
            throw new System.Xml.XmlException("ParseBitmapAttributes: Picture element must be 'picture'.");
        // An image is loaded only if this relationship-namespace id attribute is present; without
        // it, only the gain and black-level attributes below are read.
        bool movedToAttribute = reader.MoveToAttribute(TransformSchemaStyleId, SpreadsheetRelationshipRefDrawings);
        if (movedToAttribute)
        {
            string relationId = reader.Value;
            // A relation id that rels does not contain is treated as malformed XML and throws.
            RelationEntry relation = rels[relationId];
            if (relation == null)
                throw new System.Xml.XmlException("Worksheet:ShapeParser:Shape name not found by Key 'r:id', name is " + relationId);
            XlsWorksheetBase xlsWorksheetBas = shape.Worksheet;
            // The target is resolved relative to refID; the resolved path is the key into the
            // worksheet's image store and is also saved as the blip's link path.
            string targetURI = WorkbookSerializer.ResolvePath(refID, relation.Target);
            Image image = xlsWorksheetBas.DataHolder.Images.GetImage(targetURI);
            if (reader.MoveToAttribute(SecondPrintPageYAttribute))
            {
                // Each crop value drops its final character and is scaled by 3/2 with integer
                // division: "20x" gives 20 and then 30, and "7x" gives 7 and then 10. The rest
                // must be an integer, or Convert throws.
                shape.CropLeftOffset = Convert.ToInt32(reader.Value.Substring(0, (reader.Value.Length - 1)));
                shape.CropLeftOffset = shape.CropLeftOffset * 3 / 2;
            }
            if (reader.MoveToAttribute(Attribute_Ql))
            {
                shape.CropRightOffset = Convert.ToInt32(reader.Value.Substring(0, (reader.Value.Length - 1)));
                shape.CropRightOffset = shape.CropRightOffset * 3 / 2;
            }
            if (reader.MoveToAttribute(ClimateCategory))
            {
                shape.CropBottomOffset = Convert.ToInt32(reader.Value.Substring(0, (reader.Value.Length - 1)));
                shape.CropBottomOffset = shape.CropBottomOffset * 3 / 2;
            }
            if (reader.MoveToAttribute(Attribute_o12))
            {
                shape.CropTopOffset = Convert.ToInt32(reader.Value.Substring(0, (reader.Value.Length - 1)));
                shape.CropTopOffset = shape.CropTopOffset * 3 / 2;
            }
            // Ordinary shapes receive the image directly and join the worksheet's shape list.
            // BlipId is read after that and treated as one-based, so BlipId 1 selects Pictures[0].
            if (!(shape.ParentShapes is XlsHeaderFooterShapeCollection))
            {
                shape.Picture = image;
                xlsWorksheetBas.InnerShapes.Add(shape);
                XlsWorkbook xlsWorkbook = (XlsWorkbook)shape.Workbook;
                BlipStoreEntry blipEntry = xlsWorkbook.ShapesData.Pictures[(int)shape.BlipId - 1];
                blipEntry.LinkPath = targetURI;
            }
            else
            {
                // Header/footer pictures are stored under the shape name instead, which is why the
                // name must be non-empty.
                xlsWorksheetBas.HeaderFooterShapes.AddShape(shape);
                xlsWorksheetBas.HeaderFooterShapes.SetPicture(shapeName, image, -1, false);
            }
        }
        reader.MoveToAttribute(Attribute_ExcelPictureId);
        if (reader.MoveToAttribute(OldBlackWhite))
        {
            // Gain and Blacklevel are stored as the raw attribute strings, without parsing.
            shape.Gain = reader.Value;
        }
        if (reader.MoveToAttribute(Attribute_InsertMode))
        {
            shape.Blacklevel = reader.Value;
        }
        reader.Skip();
    }
}
