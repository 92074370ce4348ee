/*
 * Reads a picture shape from a worksheet drawing XML stream into the library's shape model.
 * ParseShapeType only consumes the element and creates an empty ExcelPicture. ParseShape then
 * clones the given shape into an XlsBitmapShape, copies its name, id, border and text attributes,
 * and walks its child elements. Image-data children resolve a relationship id to an image path,
 * load the image and attach it to the sheet's shapes or its header/footer shapes; client-data
 * children set anchoring and cell-movement flags. Each method starts with the reader on its own
 * start element and leaves it past that element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlReaders;

internal partial class PictureShapeParser : ShapeParser {
    /// <summary>
    /// Skip discards the whole element and its children, so the returned picture carries no parsed
    /// data; ParseShape fills in the content.
    /// </summary>
    public override XlsShape ParseShapeType(XmlReader reader, ShapeCollectionBase shapes) { if (reader == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        if (shapes == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        reader.Skip();
        return new ExcelPicture(shapes.AppImplementation, shapes); }
    public override bool ParseShape(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, string parentItemPath) {
        XlsBitmapShape picture;
        string text;
        string shapeName = null;
        int shapeId = -1;
        string name;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        if (shape == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        if (reader.LocalName != RecordTableEnumerator.b("", 8))
            throw new XmlException(RecordTableEnumerator.b("", 8));
        // The id comes from the first of these two attributes that yields one. The second
        // attribute still replaces shapeName, but it only supplies an id if the first gave none.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8))) { shapeName = reader.Value;
            shapeId = ParseShapeId(shapeName); }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8))) { shapeName = reader.Value;
            if (shapeId == -1)
                shapeId = ParseShapeId(shapeName); }
        // The attributes below are set on this clone, not on the passed shape. The cast throws
        // InvalidCastException unless the clone is an XlsBitmapShape.
        picture = (XlsBitmapShape) shape.Clone(shape.Parent, null, null, false);
        picture.bcy(shape);
        // HasBorder is true only when the attribute equals one fixed value. Any other value clears
        // it, and a missing attribute leaves the cloned value.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8))) {
            if (reader.Value == RecordTableEnumerator.b("", 8))
                picture.HasBorder = true;
            else
                picture.HasBorder = false;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8))) { text = reader.Value;
            ShapeTextSetter.__n5feceb66ffc86f38d952786c(text, picture); }
        // An empty or missing name is ignored, so the clone keeps whatever name it had.
        if (shapeName != null && shapeName != "")
            picture.SetName(shapeName);
        // This runs after every attribute lookup, because those lookups need the reader still on
        // the start element or its attributes; Read then moves into the children.
        reader.Read();
        if (shapeId != -1)
            picture.ShapeId = shapeId;
        // Text, whitespace and other non-element nodes are stepped over one at a time. Each
        // recognised child parser consumes its own element, and unknown children are skipped
        // whole.
        while (reader.NodeType != XmlNodeType.EndElement) { if (reader.NodeType != XmlNodeType.Element) { reader.Read(); continue; }
            name = reader.LocalName;
            if (name == null)
                reader.Skip();
            else if (name == RecordTableEnumerator.b("", 8))
                ParseImageData(reader, shapeName, picture, relations, parentItemPath);
            else if (name == RecordTableEnumerator.b("", 8))
                ParseClientData(reader, picture);
            else
                reader.Skip();
        }
        // Consumes the closing tag so the caller's reader sits on the next sibling.
        reader.Read();
        return true;
    }
    /// <summary>
    /// Finds a marker in the shape name and parses everything from two characters past its start as
    /// an integer. It returns -1 when the marker is absent or the rest is not a number. For
    /// example, a marker found at index 3 means the digits are read from index 5.
    /// </summary>
    private int ParseShapeId (string value) { int index;
        int shapeId = -1;
        string number;
        index = value.IndexOf(RecordTableEnumerator.b("", 6));
        if (index >= 0) {
            number = value.Substring(index + 2);
            if (int.TryParse(number, out index))
                shapeId = index;
        }
        return shapeId;
    }
    private void ParseClientData (XmlReader reader, XlsBitmapShape picture) {
        string name;
        int index;
        int key = 14;
        if (reader.LocalName != RecordTableEnumerator.b("", key))
            throw new XmlException(RecordTableEnumerator.b("", key));
        if (picture == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        reader.Read();
        // Both cell flags default to true before the children are read, so a client-data element
        // without those children keeps the picture moving and sizing with cells.
        picture.IsMoveWithCell = true;
        picture.IsSizeWithCell = true;
        while (reader.NodeType != XmlNodeType.EndElement) { if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue; }
            name = reader.LocalName;
            if (name == null) {
                reader.Skip();
                continue; }
            // The name-to-case table is built on the first call and cached in the static
            // LookupTables.babn, which every later call reuses.
            if (LookupTables.babn == null) {
                Dictionary<string, int> names = new Dictionary<string, int>(6);
                names.Add(RecordTableEnumerator.b("", key), 0);
                names.Add(RecordTableEnumerator.b("", key), 1);
                names.Add(RecordTableEnumerator.b("", key), 2);
                names.Add(RecordTableEnumerator.b("", key), 3);
                names.Add(RecordTableEnumerator.b("", key), 4);
                names.Add(RecordTableEnumerator.b("", key), 5);
                LookupTables.babn = names; }
            if (LookupTables.babn.TryGetValue(name, out index)) { switch (index) {
                case 0:
                    // The boolean read from the element is inverted, so a true value turns moving
                    // with cells off.
                    picture.IsMoveWithCell = !OoxmlBoolReader.gwi(reader, true);
                    break;
                case 1:
                    picture.IsSizeWithCell = !OoxmlBoolReader.gwi(reader, true);
                    break;
                case 2:
                    ParseAnchor(reader, picture);
                    break;
                case 3:
                    // This flag and the camera flag are set by the element's presence alone; Read
                    // then moves on from its start tag.
                    picture.IsDDE = true;
                    reader.Read();
                    break;
                case 4:
                    picture.IsCamera = true;
                    reader.Read();
                    break;
                case 5:
                    // ReadElementContentAsString returns the text and moves past the end tag.
                    picture.RefRange = reader.ReadElementContentAsString();
                    break;
                default:
                    reader.Skip();
                    break; } }
            else
                reader.Skip(); }
        reader.Read();
    }
    /// <summary>
    /// shapeName must be non-empty because header/footer pictures are registered under that name. A
    /// relation id not found in relations raises XmlException.
    /// </summary>
    private void ParseImageData (XmlReader reader, string shapeName, XlsBitmapShape picture, RelationsCollection relations, string parentItemPath) {
        string imagePath = default(string);
        string relationId;
        int key = 3;
        System.Drawing.Image image = default(System.Drawing.Image);
        XlsWorksheetBase sheet = default(XlsWorksheetBase);
        ImageKeyProvider relation;
        XlsWorkbook workbook;
        PictureItem pictureItem;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        if (picture == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        if (shapeName == null)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", key));
        if (shapeName.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", key));
        if (parentItemPath == null)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", key));
        if (parentItemPath.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", key));
        if (relations == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        if (reader.LocalName != RecordTableEnumerator.b("", key))
            throw new XmlException(RecordTableEnumerator.b("", key));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))) {
            relationId = reader.Value;
            relation = relations[relationId];
            if (relation == null)
                throw new XmlException(RecordTableEnumerator.b("", key));
            sheet = picture.Worksheet;
            // The relation's target is resolved against parentItemPath. The resulting path is used
            // both to fetch the image and to record on the workbook picture entry.
            imagePath = PathResolver.aiwk(parentItemPath, relation.acpw());
            image = sheet.DataHolder.tbf().aixv(imagePath);
            if (reader.MoveToAttribute(RecordTableEnumerator.b("", key))) {
                // Each crop value drops its last character, parses the rest as an integer and
                // scales it by 3/2 with integer division, so digits 41 give 41 * 3 / 2 = 61.
                picture.CropLeftOffset = System.Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
                picture.CropLeftOffset = picture.CropLeftOffset * 3 / 2; }
            if (reader.MoveToAttribute(RecordTableEnumerator.b("", key))) {
                picture.CropRightOffset = System.Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
                picture.CropRightOffset = picture.CropRightOffset * 3 / 2; }
            if (reader.MoveToAttribute(RecordTableEnumerator.b("", key))) {
                picture.CropBottomOffset = System.Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
                picture.CropBottomOffset = picture.CropBottomOffset * 3 / 2; }
            if (reader.MoveToAttribute(RecordTableEnumerator.b("", key))) {
                picture.CropTopOffset = System.Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
                picture.CropTopOffset = picture.CropTopOffset * 3 / 2; }
            // Pictures whose parent collection is a header/footer collection are added to the
            // header/footer shapes and given their image by name. All others get the image
            // directly, join the sheet's inner shapes and record the path on their workbook
            // picture entry.
            if (!((object) picture.ParentShapes is XlsHeaderFooterShapeCollection)) {
                picture.Picture = image;
                sheet.InnerShapes.Add(picture);
                workbook = (XlsWorkbook) picture.Workbook;
                // BlipId is treated as 1-based, so BlipId 1 selects Pictures[0]. It is read only
                // after the picture has joined InnerShapes.
                pictureItem = workbook.ShapesData.Pictures[(int) picture.BlipId - 1];
                pictureItem.lzq(imagePath); }
            else {
                sheet.HeaderFooterShapes.AddShape(picture);
                sheet.HeaderFooterShapes.SetPicture(shapeName, image, -1, false); }
        }
        reader.MoveToAttribute(RecordTableEnumerator.b("", key));
        // Gain and Blacklevel are copied as raw strings. They are read even when no relation
        // attribute was present.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
            picture.Gain = reader.Value;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
            picture.Blacklevel = reader.Value;
        // Skip moves past the whole image-data element and its children, leaving the reader on the
        // next sibling for ParseShape's loop.
        reader.Skip(); }
}
