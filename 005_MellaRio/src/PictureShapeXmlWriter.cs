/*
 * Writes a bitmap picture shape as drawing XML through an XmlWriter. The public override
 * __n5feceb66ffc86f38d952786c checks the shape and gets its relationship id from
 * GetPictureRelationId. It then writes an anchor element holding cell markers and the picture body
 * from WritePictureElement. WritePictureElement and SerializePicture both write the picture body
 * in a fixed order: non-visual properties, blip fill, then shape properties. WriteBlipFill calls
 * WriteSourceRectangle when no stored source-rectangle stream exists. GetPictureRelationId can add
 * an entry to the collection returned by holder.uyc(), so resolving an id changes that shared
 * collection.
 */
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Globalization;

/// <summary>
/// Derives from DrawingShapeSerializer and calls its base non-visual writer, its static attribute
/// and transform overloads, and its instance geometry writer.
/// </summary>
internal class PictureShapeXmlWriter : DrawingShapeSerializer
{
    /// <summary>
    /// Throws ArgumentNullException for a null writer and ArgumentOutOfRangeException when the
    /// shape is not an XlsBitmapShape. It then writes one of two layouts: a start marker plus an
    /// EMU extent, or start and end markers.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(System.Xml.XmlWriter writer, XlsShape shape, WorksheetDataHolder holder, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        XlsBitmapShape xlsPicture;
        string relationId;
        bool isChart;
        bool noWorksheet;
        string tagName;
        string namespaceUri;
        int num;
        int n = 12;

        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", n));
        }
        xlsPicture = (shape as XlsBitmapShape);
        if (xlsPicture == null)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", n));
        }
        holder.uxu();
        // The id is resolved before any element is written, so a new relation entry is already
        // registered even if a later write throws.
        relationId = GetPictureRelationId(holder, xlsPicture, relations);
        // isChart is false for a null Worksheet, while noWorksheet is true whenever the owner is
        // not an XlsWorksheet, including null.
        isChart = (shape.Worksheet is ChartSeriesOwner);
        noWorksheet = ((shape.Worksheet as MellaRio.Core.Spreadsheet.XlsWorksheet) == null);
        // The element name and namespace depend on whether the owner is a worksheet, and
        // namespaceUri is passed down to every child writer in the two-marker layout.
        if (!noWorksheet)
        {
            tagName = RecordTableEnumerator.b("", n);
            namespaceUri = RecordTableEnumerator.b("", n);
        }
        else
        {
            tagName = RecordTableEnumerator.b("", n);
            namespaceUri = RecordTableEnumerator.b("", n);
        }
        int rightColumn = shape.RightColumn;
        int leftColumn = shape.LeftColumn;
        int bottomRow = shape.BottomRow;
        int topRow = shape.TopRow;
        // The single-marker layout needs all four conditions: an ExcelPicture, a non-chart owner,
        // a non-null client anchor, and galtenix() returning true. It returns early, so no end
        // marker is written and the clamp below never runs.
        if (shape is MellaRio.ExcelPicture && !isChart && shape.ClientAnchor != null && shape.ClientAnchor.galtenix())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
            WriteCellMarker(writer, RecordTableEnumerator.b("", n), shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, RecordTableEnumerator.b("", n));
            writer.WriteStartElement(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
            // The converted size is truncated by the int cast, so a converted width of 952500.7 is
            // written as 952500.
            num = (int)UnitConverter.vbn((double)shape.Width, MellaRio.MeasureUnits.EMU);
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), num.ToString());
            num = (int)UnitConverter.vbn((double)shape.Height, MellaRio.MeasureUnits.EMU);
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), num.ToString());
            writer.WriteEndElement();
            WritePictureElement(writer, xlsPicture, relationId, holder, namespaceUri);
            writer.WriteEndElement();
            return;
        }
        // Two-marker layout, used whenever any single-marker condition fails.
        writer.WriteStartElement(tagName, namespaceUri);
        if (!noWorksheet)
        {
            // Only worksheet owners get this attribute, and its value comes from the base class's
            // static overload that takes the shape.
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), DrawingShapeSerializer.__n5feceb66ffc86f38d952786c(shape));
        }
        WriteCellMarker(writer, RecordTableEnumerator.b("", n), shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, namespaceUri);
        // For a chart owner that is not a worksheet, the end column and row are capped at 4000
        // before the end marker is written. RightColumn 5000 becomes 4000, while 120 stays 120.
        // The cap is assigned back to the shape, so it persists after serialization.
        if (noWorksheet && isChart)
        {
            shape.RightColumn = ((shape.RightColumn <= 4000) ? shape.RightColumn : 4000);
            shape.BottomRow = ((shape.BottomRow <= 4000) ? shape.BottomRow : 4000);
        }
        WriteCellMarker(writer, RecordTableEnumerator.b("", n), shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, namespaceUri);
        WritePictureElement(writer, xlsPicture, relationId, holder, namespaceUri);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the same three-part picture body as WritePictureElement, but picks the namespace
    /// itself from the picture's owner and resolves the relation id itself. It adds no trailing
    /// element after the picture.
    /// </summary>
    internal void SerializePicture(System.Xml.XmlWriter writer, XlsBitmapShape picture, WorksheetDataHolder holder, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        int n = 0;

        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", n));
        }

        if (picture == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", n));
        }

        string namespaceUri;
        string macro;
        // A picture whose owner is not an XlsWorksheet, including a null owner, takes the first
        // namespace.
        if ((picture.Worksheet as MellaRio.Core.Spreadsheet.XlsWorksheet) == null)
        {
            namespaceUri = RecordTableEnumerator.b("", n);
        }
        else
        {
            namespaceUri = RecordTableEnumerator.b("", n);
        }

        string relationId = GetPictureRelationId(holder, picture, relations);
        writer.WriteStartElement(RecordTableEnumerator.b("", n), namespaceUri);
        macro = picture.Macro;
        // The attribute is skipped only for null, so an empty Macro still produces an empty
        // attribute.
        if (macro != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), macro);
        }
        // Child order is fixed: non-visual properties, blip fill, then shape properties.
        WriteNonVisualProperties(writer, picture, holder, namespaceUri);
        WriteBlipFill(writer, picture, relationId, namespaceUri);
        WriteShapeProperties(writer, picture, namespaceUri);
        writer.WriteEndElement();
    }

    /// <summary>
    /// A null or empty relationId throws ArgumentOutOfRangeException before anything is written, so
    /// no partial element is left open.
    /// </summary>
    internal void WritePictureElement(System.Xml.XmlWriter writer, XlsBitmapShape picture, string relationId, WorksheetDataHolder holder, string namespaceUri)
    {
        int n = 3;

        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", n));
        }

        if (picture == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", n));
        }

        if (relationId == null || relationId.Length == 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", n));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", n), namespaceUri);
        string macro = picture.Macro;
        if (macro != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), macro);
        }
        WriteNonVisualProperties(writer, picture, holder, namespaceUri);
        WriteBlipFill(writer, picture, relationId, namespaceUri);
        WriteShapeProperties(writer, picture, namespaceUri);
        writer.WriteEndElement();
        // An extra empty element follows the picture only when namespaceUri equals one specific
        // value. Other namespaces produce nothing extra.
        if (namespaceUri == RecordTableEnumerator.b("", n))
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Wraps the base class's common non-visual shape output and the picture-specific properties in
    /// one element, in that order.
    /// </summary>
    private void WriteNonVisualProperties(System.Xml.XmlWriter writer, XlsBitmapShape picture, WorksheetDataHolder holder, string namespaceUri)
    {
        int n = 3;

        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", n));
        }

        if (picture == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", n));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", n), namespaceUri);
        base.__n5feceb66ffc86f38d952786c(writer, (XlsShape)picture, holder, namespaceUri);
        WriteNonVisualPictureProperties(writer, picture, namespaceUri);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a fixed nested element with one constant attribute. Nothing is read from picture
    /// beyond the null check.
    /// </summary>
    private void WriteNonVisualPictureProperties(System.Xml.XmlWriter writer, XlsBitmapShape picture, string namespaceUri)
    {
        int n = 9;

        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", n));
        }

        if (picture == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", n));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", n), namespaceUri);
        writer.WriteStartElement(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// A stored ShapePropertiesStream takes precedence and is copied out through SheetXmlWriter4.
    /// In that case no element is generated and namespaceUri is unused.
    /// </summary>
    private void WriteShapeProperties(System.Xml.XmlWriter writer, XlsBitmapShape picture, string namespaceUri)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }

        if (picture == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }

        if (picture.ShapePropertiesStream != null)
        {
            SheetXmlWriter4.__n5feceb66ffc86f38d952786c(writer, picture.ShapePropertiesStream, (string)null);
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 5), namespaceUri);
        // When dvi is false, the transform uses fixed values: offset (0, 1) and extent 2076450 by
        // 1557338.
        if (!picture.dvi)
        {
            DrawingShapeSerializer.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), 0, 1, 2076450, 1557338, (MellaRio.Core.IShape)picture);
        }
        else
        {
            // Size is derived from ChildAnchor edges: width is astk() minus asth(), so edges 100
            // and 400 give a width of 300. Height is astl() minus astj() in the same way.
            int left = picture.ChildAnchor.asth();
            int top = picture.ChildAnchor.astj();
            int width = picture.ChildAnchor.astk() - picture.ChildAnchor.asth();
            int height = picture.ChildAnchor.astl() - picture.ChildAnchor.astj();
            DrawingShapeSerializer.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), left, top, width, height, (MellaRio.Core.IShape)picture);
        }
        // Geometry for the Picture shape type goes after the transform, inside the same element.
        __n5feceb66ffc86f38d952786c(writer, MellaRio.ExcelShapeType.Picture);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes nothing when all four crop offsets are zero. Otherwise each offset becomes an
    /// invariant-culture attribute only when positive. For top 0, bottom 0, left 5000 and right 0,
    /// the element gets one attribute with value 5000. If every offset is negative, an element with
    /// no attributes is written.
    /// </summary>
    private void WriteSourceRectangle(System.Xml.XmlWriter writer, XlsBitmapShape picture, string namespaceUri)
    {
        int n = 19;
        int cropTopOffset = picture.CropTopOffset;
        int cropBottomOffset = picture.CropBottomOffset;
        int cropLeftOffset = picture.CropLeftOffset;
        int cropRightOffset = picture.CropRightOffset;
        if (cropTopOffset == 0 && cropBottomOffset == 0 && cropLeftOffset == 0 && cropRightOffset == 0)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", n), namespaceUri);
        if (cropLeftOffset > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), cropLeftOffset.ToString(CultureInfo.InvariantCulture));
        }
        if (cropTopOffset > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), cropTopOffset.ToString(CultureInfo.InvariantCulture));
        }
        if (cropRightOffset > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), cropRightOffset.ToString(CultureInfo.InvariantCulture));
        }
        if (cropBottomOffset > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), cropBottomOffset.ToString(CultureInfo.InvariantCulture));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Validates the same arguments as WritePictureElement, since it can also be reached from
    /// SerializePicture.
    /// </summary>
    private void WriteBlipFill(System.Xml.XmlWriter writer, XlsBitmapShape picture, string relationId, string namespaceUri)
    {
        int n = 19;

        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", n));
        }

        if (picture == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", n));
        }

        if (relationId == null || relationId.Length == 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", n));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", n), namespaceUri);
        writer.WriteStartElement(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        // The relation id is the only attribute of the blip element and ties the image to the
        // entry registered by GetPictureRelationId.
        writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n), relationId);
        // Stored blip child nodes take precedence. Otherwise a two-color block is generated only
        // when both ColorFrom and ColorTo differ from Color.Empty. If just one color is set, the
        // blip stays empty.
        if (picture.BlipSubNodesStream != null)
        {
            SheetXmlWriter4.__n5feceb66ffc86f38d952786c(writer, picture.BlipSubNodesStream, RecordTableEnumerator.b("", n));
        }
        else if (picture.ColorFrom != System.Drawing.Color.Empty && picture.ColorTo != System.Drawing.Color.Empty)
        {
            System.Drawing.Color colorFrom;
            writer.WriteStartElement(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
            writer.WriteStartElement(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
            writer.WriteStartElement(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
            colorFrom = picture.ColorFrom;
            int argb = colorFrom.ToArgb();
            // ToArgb packs alpha into the top byte, and the formatted value loses its first two
            // characters before being written.
            string value = argb.ToString(RecordTableEnumerator.b("", n), CultureInfo.InvariantCulture).Substring(2);
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), value);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteStartElement(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
            writer.WriteStartElement(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
            colorFrom = picture.ColorTo;
            int argb2 = colorFrom.ToArgb();
            value = argb2.ToString(RecordTableEnumerator.b("", n), CultureInfo.InvariantCulture).Substring(2);
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), value);
            writer.WriteStartElement(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
            System.Xml.XmlWriter xmlWriter = writer;
            string localName = RecordTableEnumerator.b("", n);
            colorFrom = picture.ColorTo;
            // ColorTo's alpha is written separately as a decimal byte from 0 to 255.
            xmlWriter.WriteAttributeString(localName, colorFrom.A.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        // Closes the blip element, so the source rectangle written next becomes its sibling inside
        // the blip fill.
        writer.WriteEndElement();
        // A stored source-rectangle stream is copied when present. Otherwise the element is
        // rebuilt from the crop offsets, with the namespace passed explicitly rather than
        // namespaceUri.
        if (picture.SourceRectStream != null)
        {
            SheetXmlWriter4.__n5feceb66ffc86f38d952786c(writer, picture.SourceRectStream, RecordTableEnumerator.b("", n));
        }
        else
        {
            WriteSourceRectangle(writer, picture, RecordTableEnumerator.b("", n));
        }
        // Writes a wrapper holding one empty child element, then closes the blip fill.
        writer.WriteStartElement(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        writer.WriteElementString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n), string.Empty);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// This type-based overload always throws, so callers must use the shape-based override.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(System.Xml.XmlWriter writer, Type type)
    {
        throw new Exception(RecordTableEnumerator.b("", 9));
    }

    /// <summary>
    /// The target is '/' followed by the string that holder.uxu().alof returns for BlipId minus 1,
    /// so BlipId 1 uses index 0. An existing relation with that target is reused unchanged. Throws
    /// ArgumentNullException for a null holder or picture.
    /// </summary>
    public string GetPictureRelationId(WorksheetDataHolder holder, XlsBitmapShape picture, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        int n = 3;

        if (holder == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", n));
        }

        if (picture == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", n));
        }

        MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relationsCollection = holder.uyc();
        string target = ('/' + holder.uxu().alof((int)picture.BlipId - 1));
        string relationId = relationsCollection.FindRelationByTarget(target);
        if (relationId == null)
        {
            // When no relation matches, the id stored in awu is preferred, so a picture can keep
            // its earlier id where that id is still free.
            if (!string.IsNullOrEmpty(picture.awu))
            {
                relationId = picture.awu;
                int result;
                // While the candidate is taken and its text after the first three characters
                // parses as an integer, the next number is tried. If ids ending in 4 and 5 exist,
                // a candidate ending in 4 moves to 5 and then 6. The loop stops at the first free
                // id or at a suffix that fails to parse.
                while (relationsCollection.Contains(relationId) && int.TryParse(relationId.Substring(3), out result))
                {
                    relationId = RecordTableEnumerator.b("", n) + (result + 1);
                }
                relationsCollection[relationId] = new RelationEntry(target, RecordTableEnumerator.b("", n));
            }
            else
            {
                // With no preferred id, the collection generates a new id, and the entry for the
                // target is stored under it.
                relationId = relationsCollection.GenerateRelationId();
                relationsCollection[relationId] = new RelationEntry(target, RecordTableEnumerator.b("", n));
            }
        }
        return relationId;
    }
}
