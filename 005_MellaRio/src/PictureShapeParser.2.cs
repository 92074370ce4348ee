internal partial class PictureShapeParser : MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser
{
    /// <summary>
    /// Consumes the whole current element without reading its content and returns an empty picture
    /// bound to the collection's application object; both arguments must be non-null, and the
    /// reader null check comes before the shapes check.
    /// </summary>
    public override MellaRio.Core.Spreadsheet.Shapes.XlsShape ParseShapeType(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Collections.ShapeCollectionBase shapes)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        if (shapes != null)
        {
            reader.Skip();
            return new MellaRio.ExcelPicture((ObjectHandle)shapes.AppImplementation, shapes);
        }
        throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
    }
    /// <summary>
    /// Reads one picture element: attributes first, then child elements until the matching end tag,
    /// which is consumed before returning; the result is true whenever no exception is thrown.
    /// </summary>
    public override bool ParseShape(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, string drawingPath)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }
        if (shape == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }
        // The reader must already be positioned on the expected element name; any other element is
        // rejected rather than skipped.
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
        {
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }
        string xmlIntId = null;
        int sId = -1;
        // The id comes from the namespaced attribute when it parses, and the second attribute is
        // only a fallback for the id. The second attribute still overwrites the text used for the
        // name, so when both exist the name comes from the second one.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
        {
            xmlIntId = reader.Value;
            sId = ExtractId(xmlIntId);
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
        {
            xmlIntId = reader.Value;
            if (sId == -1)
            {
                sId = ExtractId(xmlIntId);
            }
        }
        // Further settings go onto a detached copy of the incoming shape, and that copy, not the
        // argument, is what the image branch registers with the worksheet.
        MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape pictureShape = (MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape)shape.Clone(shape.Parent, null, null, false);
        pictureShape.bdc(shape);
        // An absent attribute leaves the cloned border setting unchanged; when present, only one
        // exact value turns the border on and any other value turns it off.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
        {
            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                pictureShape.HasBorder = true;
            }
            else
            {
                pictureShape.HasBorder = false;
            }
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
        {
            string attributeValue = reader.Value;
            spr5331.__n5feceb66ffc86f38d952786c(attributeValue, pictureShape);
        }
        // The name is applied only for non-empty text. ParseImageData demands a non-empty name, so
        // an element without either id attribute fails once it reaches an image child.
        if (xmlIntId != null && xmlIntId != "")
        {
            pictureShape.SetName(xmlIntId);
        }
        // Moves off the attributes to the first node after the start tag, so the loop below sees
        // the element's content.
        reader.Read();
        if (sId != -1)
        {
            pictureShape.ShapeId = sId;
        }
        // Non-element nodes such as whitespace or comments are stepped over one at a time.
        // Recognised children are handed to their parser, which must leave the reader past that
        // child, and unknown children are skipped whole.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string sLocalName = reader.LocalName;
            if (sLocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                ParseImageData(reader, xmlIntId, pictureShape, relations, drawingPath);
            }
            else if (sLocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                ParseClientData(reader, pictureShape);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
        return true;
    }
    /// <summary>
    /// Returns -1 when the marker text is absent or the remainder is not an integer. Parsing starts
    /// two characters after the marker's position: with the marker found at index 3 in a
    /// nine-character string, characters 5 to 8 are parsed.
    /// </summary>
    private int ExtractId(string strId)
    {
        int num = -1;
        int num2 = strId.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        if (num2 >= 0)
        {
            string text = strId.Substring(num2 + 2);
            int parsed;
            if (int.TryParse(text, out parsed))
            {
                num = parsed;
            }
        }
        return num;
    }
    private void ParseClientData(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape shape)
    {
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
        {
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        if (shape == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        // Move and size with cells both default to true and stay true unless a matching child
        // element says otherwise.
        reader.Read();
        shape.IsMoveWithCell = true;
        shape.IsSizeWithCell = true;
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string sLocalName = reader.LocalName;
            if (sLocalName == null)
            {
                reader.Skip();
                continue;
            }
            // The name-to-case table is built once on first use and kept in a static field, so
            // later calls share it.
            if (spr4676.bboq == null)
            {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 0);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 1);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 2);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 3);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 4);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 5);
                spr4676.bboq = dictionary;
            }
            int value;
            // Child names not in the table are skipped whole, so unknown content never reaches the
            // switch.
            if (!spr4676.bboq.TryGetValue(sLocalName, out value))
            {
                reader.Skip();
                continue;
            }
            switch (value)
            {
                case 0:
                    // The flag stores the inverse of the helper's result for this element, with
                    // true passed as the helper's second argument.
                    shape.IsMoveWithCell = !spr5351.icp(reader, true);
                    break;
                case 1:
                    shape.IsSizeWithCell = !spr5351.icp(reader, true);
                    break;
                case 2:
                    ParseAnchor(reader, shape);
                    break;
                case 3:
                    shape.IsDDE = true;
                    // Presence alone sets this flag, and Read steps past the element without
                    // looking at its content.
                    reader.Read();
                    break;
                case 4:
                    shape.IsCamera = true;
                    reader.Read();
                    break;
                case 5:
                    // Reads the element's text as the reference range and leaves the reader after
                    // its end tag.
                    shape.RefRange = reader.ReadElementContentAsString();
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        // Consumes the client-data end tag so the caller's loop continues with the next sibling.
        reader.Read();
    }
    private void ParseImageData(System.Xml.XmlReader reader, string shapeName, MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape shape, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, string drawingPath)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        if (shape == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        // A missing shape name or drawing path throws ArgumentOutOfRangeException, not
        // ArgumentNullException.
        if (shapeName == null || shapeName.Length == 0)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        if (drawingPath == null || drawingPath.Length == 0)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        if (relations == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
        {
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
        {
            string relationId = reader.Value;
            // The relationship id must exist in the collection. A dangling id throws XmlException
            // instead of producing a picture without an image.
            ChartRelation relation = relations[relationId];
            if (relation == null)
            {
                throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
            }
            MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet = shape.Worksheet;
            // The image path is resolved from the drawing's own path and the relation's target,
            // and that same resolved path is later stored as the picture's file link.
            string drawingPath2 = spr342.akhx(drawingPath, relation.aebr());
            System.Drawing.Image image = sheet.DataHolder.ulk().akji(drawingPath2);
            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
            {
                // Each crop value drops its last character, parses the rest as an integer and
                // scales it by 3/2 with integer division. Text 40 plus one suffix character gives
                // 60, and 7 gives 10. Non-numeric text makes Convert.ToInt32 throw
                // FormatException.
                shape.CropLeftOffset = System.Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
                shape.CropLeftOffset = shape.CropLeftOffset * 3 / 2;
            }
            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
            {
                shape.CropRightOffset = System.Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
                shape.CropRightOffset = shape.CropRightOffset * 3 / 2;
            }
            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
            {
                shape.CropBottomOffset = System.Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
                shape.CropBottomOffset = shape.CropBottomOffset * 3 / 2;
            }
            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
            {
                shape.CropTopOffset = System.Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
                shape.CropTopOffset = shape.CropTopOffset * 3 / 2;
            }
            // Header and footer pictures are registered by shape name in the header/footer
            // collection. All other pictures get the image directly and are added to the sheet's
            // inner shapes.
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
                // BlipId is treated as one-based: BlipId 1 reads store entry 0. The entry's file
                // link is then set to the resolved path.
                BlipStoreEntry blipEntry = workbook.ShapesData.Pictures[(int)shape.BlipId - 1];
                blipEntry.set_FileLink(drawingPath2);
            }
        }
        reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        // Gain and black level are kept as the raw attribute text, without parsing.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
        {
            shape.Gain = reader.Value;
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
        {
            shape.Blacklevel = reader.Value;
        }
        // Skips the rest of the image element, including any children, so the caller's loop
        // resumes at the next sibling.
        reader.Skip();
    }
}
