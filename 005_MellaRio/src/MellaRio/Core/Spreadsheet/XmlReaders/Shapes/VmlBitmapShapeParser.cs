/*
 * Turns one VML picture element of a spreadsheet drawing into a bitmap shape. ParseShapeType skips
 * the element and returns an empty ExcelPicture; ParseShape then reads the same kind of element
 * for real. It clones the given shape into an XlsBitmapShape and fills it from the element's
 * attributes. It then hands child elements to ParseImages, which loads the picture through the
 * relations and registers the shape, and to ParseClientData, which reads the anchoring flags. Each
 * child handler must leave the reader past its own element, so that ParseShape's loop stays in
 * step.
 */
using System;
using System.Linq;
using System.Xml;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.XmlReaders.Shapes
{
    internal class VmlBitmapShapeParser : ShapeParser
    {
        #region ShapeParser Overrides

        public override XlsShape ParseShapeType(XmlReader reader, ShapeCollectionBase iShapes)
        {
            if (reader == null)
                throw new ArgumentNullException(
                    System.Reflection.MethodInfo.GetCurrentMethod().GetParameters()[0].Name);
            if (iShapes == null)
                throw new ArgumentNullException(
                    System.Reflection.MethodInfo.GetCurrentMethod().GetParameters()[1].Name);

            // Skip moves past the whole element, including its children, so nothing inside it is
            // read here.
            reader.Skip();

            return new ExcelPicture((BufferSource)(object)iShapes.AppImplementation, iShapes);
        }

        public override bool ParseShape(XmlReader reader, XlsShape shape, RelationsCollection relations, string path)
        {
            if (reader == null)
                throw new ArgumentNullException(
                    System.Reflection.MethodInfo.GetCurrentMethod().GetParameters()[0].Name);
            #region GetCurrentMethodParameters
            if (shape == null)
                throw new ArgumentNullException(
                    System.Reflection.MethodInfo.GetCurrentMethod().GetParameters()[1].Name);
            #endregion
            string id = null;
            int parsedId = -1;

            // ParseShape must be called with the reader on the shape element itself; any other
            // element is rejected before any state changes.
            if (reader.LocalName != RecordTableEnumerator.b("", 9))
                throw new XmlException(RecordTableEnumerator.b("", 9));

            // Two id attributes are read, one namespace-qualified and one plain. The number parsed
            // from the qualified one wins; the id string, however, ends up holding the plain one's
            // value when both exist.
            if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9)))
            {
                id = reader.Value;
                parsedId = ParseId(id);
            }

            if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9)))
            {
                id = reader.Value;
                if (parsedId == -1)
                    parsedId = ParseId(id);
            }

            // The result is a clone, not the passed shape; every later setting and the
            // registration in ParseImages apply to this clone. The cast throws if the clone is not
            // an XlsBitmapShape.
            var bitmap = (XlsBitmapShape)shape.Clone(shape.Parent, null, null, false);
            bitmap.CopyLocation(shape);

            if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9)))
                bitmap.HasBorder = reader.Value == RecordTableEnumerator.b("", 9);

            if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9)))
                VmlStyleParser.ParseStyle(reader.Value, bitmap);

            #region ParseShapeName
            if (!string.IsNullOrEmpty(id))
                bitmap.SetName(id);
            #endregion

            // Read leaves the attributes and moves to the first child node, or past the element
            // when it has none.
            reader.Read();

            if (parsedId != -1)
                bitmap.ShapeId = parsedId;

            // Any element other than the two handled ones is skipped with its subtree; text and
            // whitespace are stepped over one node at a time.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string localName = reader.LocalName;
                    if (localName == RecordTableEnumerator.b("", 9))
                        ParseImages(reader, id, bitmap, relations, path);
                    else if (localName == RecordTableEnumerator.b("", 9))
                        ParseClientData(reader, bitmap);
                    else
                        reader.Skip();
                }
                else
                    reader.Read();
            }

            // Consumes the closing tag so the caller resumes at the next sibling. The method
            // returns true on every path that does not throw.
            reader.Read();

            return true;
        }
        #endregion
        #region Private
        /// <summary>
        /// Returns -1 when the marker is absent or the text after it is not an integer. Parsing
        /// starts two characters past the start of the match: with the marker at index 3, the
        /// digits are read from index 5.
        /// </summary>
        private int ParseId(string text)
        {
            int value;
            int startIndex = text.IndexOf(RecordTableEnumerator.b("", 6));
            int id = -1;

            if (startIndex >= 0 && int.TryParse(text.Substring(startIndex + 2), out value))
            {
                id = value;
            }

            return id;
        }

        private void ParseClientData(XmlReader reader, XlsBitmapShape a_3)
        {
            if (reader.LocalName != RecordTableEnumerator.b("", 8))
                throw new XmlException(RecordTableEnumerator.b("", 8));
            if (a_3 == null)
                throw new ArgumentNullException(
                    System.Reflection.MethodInfo.GetCurrentMethod().GetParameters()[1].Name);

            // Both flags default to true, so a client-data element that omits them leaves the
            // picture moving and sizing with its cells.
            reader.Read();
            a_3.IsMoveWithCell = true;
            a_3.IsSizeWithCell = true;

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                string value = reader.LocalName;
                if (value == RecordTableEnumerator.b("", 8))
                {
                    // ReadBool is given true as its default, matching the defaults set above.
                    a_3.IsMoveWithCell = XmlReadHelper.ReadBool(reader, true);
                }
                else if (value == RecordTableEnumerator.b("", 8))
                {
                    a_3.IsSizeWithCell = XmlReadHelper.ReadBool(reader, true);
                }
                else if (value == RecordTableEnumerator.b("", 8))
                {
                    ParseAnchor(reader, a_3);
                }
                else if (value == RecordTableEnumerator.b("", 8))
                {
                    // These two flags are set by the mere presence of the element; its content is
                    // not inspected.
                    a_3.IsDDE = true;
                    reader.Read();
                }
                else if (value == RecordTableEnumerator.b("", 8))
                {
                    a_3.IsCamera = true;
                    reader.Read();
                }
                else
                    reader.Skip();
            }

            // Consumes the client-data end tag, which ParseShape's loop relies on.
            reader.Read();
        }

        private void ParseImages(XmlReader reader, string id, XlsBitmapShape shape, RelationsCollection relations, string path)
        {
            if (reader == null)
                throw new ArgumentNullException(
                    System.Reflection.MethodInfo.GetCurrentMethod().GetParameters()[0].Name);
            #region GetCurrentMethodParameters
            if (shape == null)
                throw new ArgumentNullException(
                    System.Reflection.MethodInfo.GetCurrentMethod().GetParameters()[2].Name);
            // An image child therefore requires the shape element to carry a non-empty id;
            // otherwise the whole parse fails here.
            if (id == null || id.Length == 0)
                throw new ArgumentOutOfRangeException(
                    System.Reflection.MethodInfo.GetCurrentMethod().GetParameters()[1].Name);
            if (path == null || path.Length == 0)
                throw new ArgumentOutOfRangeException(
                    System.Reflection.MethodInfo.GetCurrentMethod().GetParameters()[4].Name);
            #endregion
            if (relations == null)
                throw new ArgumentNullException(
                    System.Reflection.MethodInfo.GetCurrentMethod().GetParameters()[3].Name);

            if (reader.LocalName != RecordTableEnumerator.b("", 5))
                throw new XmlException(RecordTableEnumerator.b("", 5));

            if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5)))
            {
                string relationId = reader.Value;
                // A relation id that is not found in the relations collection aborts parsing with
                // an XmlException, rather than leaving the picture empty.
                var relation = relations[relationId];
                if (relation == null)
                    throw new XmlException(RecordTableEnumerator.b("", 5));

                Image image = null;
                XlsWorksheetBase worksheet = (XlsWorksheetBase)shape.Worksheet;

                // The relation target is resolved against the part path, and the resulting full
                // path is used both to load the image and to record it on the picture entry below.
                string iPath = ChartData2.ParseFullName(path, relation.GetTarget());
                image = worksheet.DataHolder.ParseImage().ParseShapeImages(iPath);

                #region ParseShapeCrop
                if (reader.MoveToAttribute("croptop"))
                {
                    // The last character of the value is dropped and the rest parsed as an
                    // integer, then scaled by 3/2 with integer division. For example, a value of
                    // 10 plus one trailing character gives 10 and then 15, and 7 gives 21 / 2 =
                    // 10. A value that is not numeric makes Convert.ToInt32 throw.
                    shape.CropTopOffset = Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
                    shape.CropTopOffset = shape.CropTopOffset * 3 / 2;
                }
                if (reader.MoveToAttribute("cropleft"))
                {
                    shape.CropLeftOffset = Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
                    shape.CropLeftOffset = shape.CropLeftOffset * 3 / 2;
                }
                if (reader.MoveToAttribute("cropbottom"))
                {
                    shape.CropBottomOffset = Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
                    shape.CropBottomOffset = shape.CropBottomOffset * 3 / 2;
                }
                if (reader.MoveToAttribute("cropright"))
                {
                    shape.CropRightOffset = Convert.ToInt32(reader.Value.Substring(0, reader.Value.Length - 1));
                    shape.CropRightOffset = shape.CropRightOffset * 3 / 2;
                }
                #endregion

                // Header/footer pictures go to the header/footer collection, keyed by the shape
                // id, instead of the worksheet's ordinary shapes.
                if (!(shape.ParentShapes is XlsHeaderFooterShapeCollection))
                {
                    shape.Picture = image;
                    worksheet.InnerShapes.Add(shape);

                    XlsWorkbook iBook = (XlsWorkbook)shape.Workbook;
                    // BlipId is treated as one-based: a BlipId of 1 selects Pictures[0]. The
                    // lookup comes after the Picture assignment and Add, so it uses whatever
                    // BlipId holds at that point.
                    MulRkRecord2 iPict = iBook.ShapesData.Pictures[(int)shape.BlipId - 1];
                    iPict.SetPath(iPath);
                }
                else
                {
                    worksheet.HeaderFooterShapes.AddShape(shape);
                    worksheet.HeaderFooterShapes.SetPicture(id, image, -1, false);
                }
            }

            reader.MoveToAttribute(RecordTableEnumerator.b("", 5));

            #region ParseShapeImageInfo
            // Gain and black level are stored as the raw attribute strings, without parsing.
            if (reader.MoveToAttribute("gain"))
                shape.Gain = reader.Value;
            if (reader.MoveToAttribute("blacklevel"))
                shape.Blacklevel = reader.Value;
            #endregion

            // Skip consumes the image element and any children, returning control to ParseShape's
            // loop at the next sibling.
            reader.Skip();
        }
        #endregion
    }
}
