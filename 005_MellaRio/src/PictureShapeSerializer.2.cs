/*
 * Writes a picture shape as XML. WriteShape opens the outer element, gives it a type and an object
 * id built from the shape id, adds attributes collected from the shape, and nests the image
 * element built by WriteShapeBody. WriteShapeBody adds optional tone and crop attributes for
 * bitmap shapes, then calls SavePictureRelation. That method stores the image in the package and
 * records a relationship, and its id becomes an attribute. WriteTypeElement writes a fixed
 * shape-type description, with one child for each entry of the static formulas array.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

internal class PictureShapeSerializer : ShapeWriter {
    /// <summary>
    /// Holds twelve entries, filled once by the static constructor; WriteTypeElement emits one
    /// child element for each, in array order.
    /// </summary>
    private static string[] formulas;

    static PictureShapeSerializer() {
        formulas = new string[] {
            Schemas.Name, Schemas.Name, Schemas.Name, Schemas.Name,
            Schemas.Name, Schemas.Name, Schemas.Name, Schemas.Name,
            Schemas.Name, Schemas.Name, Schemas.Name, Schemas.Name
        };
    }

    public PictureShapeSerializer() {
    }

    /// <summary>
    /// Expects an XlsBitmapShape; the hard cast below throws InvalidCastException for any other
    /// shape type, after the outer element has already been started.
    /// </summary>
    public override void WriteShape(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetPartSerializer serializer, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations) {
        if (writer == null) {
            throw new ArgumentNullException(nameof(writer));
        }
        if (shape == null) {
            throw new ArgumentNullException(nameof(shape));
        }

        // D4 pads the shape id to at least four digits, so id 7 gives "#_x0000_i0007" and id 12345
        // gives "#_x0000_i12345".
        string picId = '#' + string.Format(CultureInfo.InvariantCulture, "_x0000_i{0:D4}", shape.InnerSpRecord.GetShapeId());
        writer.WriteStartElement(Schemas.Prefix, Schemas.Name);
        writer.WriteAttributeString("Type", shape.Name);
        writer.WriteAttributeString("ObjectID", picId);

        var bitmapShape = (MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape)shape;
        
        var inPicture = bitmapShape.Picture;
        var pageSetup = bitmapShape.Worksheet.PageSetupBase;
        List<string> parentIDs = new List<string>();
        // The list is filled from the shape and then written, so these attributes land on the
        // outer element before any child element is opened.
        ShapeAttributeCollector.Collect(parentIDs, shape);
        AttributeWriter.Write(writer, parentIDs);

        // Must run before WriteEndElement so the image element nests inside the outer one;
        // keepRawFormat true keeps the picture's own format, and a null title means no title
        // attribute.
        WriteShapeBody(writer, shape, serializer, null, true, serializer.DrawingRelations);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Gives the same output on every call, since every value comes from fixed strings, the number
    /// 75 or the formulas array.
    /// </summary>
    public override void WriteTypeElement(System.Xml.XmlWriter writer, Type type) {
        if (writer == null)
            throw new ArgumentNullException(nameof(writer));

        writer.WriteStartElement(Schemas.Prefix, Schemas.Name);
        var dw = string.Format(
            CultureInfo.InvariantCulture,
                @"{0}",
                75);
        writer.WriteAttributeString(Schemas.Name, dw);

        writer.WriteAttributeString(Schemas.Name, Schemas.Name);

        writer.WriteAttributeString(Schemas.Name, Schemas.Name, 75.ToString());
        writer.WriteAttributeString(Schemas.Name, Schemas.Name, Schemas.Name);

        writer.WriteAttributeString(Schemas.Name, Schemas.Name);
        writer.WriteAttributeString(Schemas.Name, Schemas.Name);
        writer.WriteAttributeString(Schemas.Name, Schemas.Name);

        writer.WriteStartElement(Schemas.Prefix, Schemas.Name);
        writer.WriteAttributeString(Schemas.Name, Schemas.Name);
        writer.WriteEndElement();

        writer.WriteStartElement(Schemas.Prefix, Schemas.Name);
        int index = 0;
        for (int iMax = formulas.Length; index < iMax; ++index)
        {
            writer.WriteStartElement(Schemas.Prefix, Schemas.Name);
            writer.WriteAttributeString(Schemas.Name, formulas[index]);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();

        writer.WriteStartElement(Schemas.Prefix, Schemas.Name);
        writer.WriteAttributeString(Schemas.Name, Schemas.Name, Schemas.Name);
        writer.WriteAttributeString(Schemas.Name, Schemas.Name);
        writer.WriteAttributeString(Schemas.Name, Schemas.Name, Schemas.Name);
        writer.WriteEndElement();

        writer.WriteStartElement(Schemas.Prefix, Schemas.Name);
        writer.WriteAttributeString(Schemas.Name, Schemas.Name, Schemas.Name);
        writer.WriteAttributeString(Schemas.Name, Schemas.Name);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Writes one element; tone and crop attributes appear only for bitmap shapes, while the
    /// relation id attribute is written for every shape.
    /// </summary>
    internal void WriteShapeBody(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetPartSerializer serializer, string title, bool keepRawFormat, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations) {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");
        writer.WriteStartElement(Schemas.Prefix, Schemas.Name);
        if (shape is MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape) {
            var bitmapShape = shape as MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape;
            // Each of these attributes is written only when its property is set; a null value
            // leaves it out.
            if (bitmapShape.Gain != null)
                writer.WriteAttributeString(Schemas.Name, bitmapShape.Gain);
            if (bitmapShape.Blacklevel != null)
                writer.WriteAttributeString(Schemas.Name, bitmapShape.Blacklevel);

            // Offsets are scaled by two thirds with integer division: an offset of 9 gives 6, and
            // an offset of 1 gives 0, which is not written, nor is any negative result.
            int cropTop = bitmapShape.CropTopOffset * 2 / 3;
            if (cropTop > 0)
                writer.WriteAttributeString(Schemas.Name, cropTop.ToString(CultureInfo.InvariantCulture) + Schemas.Name);
            int cropBottom = bitmapShape.CropBottomOffset * 2 / 3;
            if (cropBottom > 0)
                writer.WriteAttributeString(Schemas.Name, cropBottom.ToString(CultureInfo.InvariantCulture) + Schemas.Name);
            int cropLeft = bitmapShape.CropLeftOffset * 2 / 3;
            if (cropLeft > 0)
                writer.WriteAttributeString(Schemas.Name, cropLeft.ToString(CultureInfo.InvariantCulture) + Schemas.Name);
            int cropRight = bitmapShape.CropRightOffset * 2 / 3;
            if (cropRight > 0)
                writer.WriteAttributeString(Schemas.Name, cropRight.ToString(CultureInfo.InvariantCulture) + Schemas.Name);
        }
        // Saving the image here also records its relationship, so the id written next refers to an
        // entry in the given relations collection.
        string sourceRelId = SavePictureRelation(shape, serializer, keepRawFormat, relations);
        writer.WriteAttributeString(Schemas.Name, Schemas.Name, sourceRelId);
        if (title != null)
            writer.WriteAttributeString(Schemas.Name, Schemas.Name, title);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Picks the image format, stores the image through the package, and records an image
    /// relationship under an id generated by the relations collection; that id is returned for the
    /// caller to write.
    /// </summary>
    protected virtual string SavePictureRelation(MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetPartSerializer serializer, bool keepRawFormat, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations) {
        if (shape == null)
            throw new ArgumentNullException("shape");

        var ps = shape as MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape;
        var picture = ps.Picture;

        System.Drawing.Imaging.ImageFormat imageFormat;
        // keepRawFormat keeps the picture's original encoding; otherwise the image is stored as
        // PNG.
        if (keepRawFormat) {
            imageFormat = picture.RawFormat;
        }
        else {
            imageFormat = System.Drawing.Imaging.ImageFormat.Png;
        }
        // The format is registered with the package before the image is added through the same
        // package object.
        serializer.Package.RegisterImageFormat(imageFormat);
        ImagePartWriter picturePart = serializer.Package;
        string contentType = picturePart.AddImage(picture, imageFormat, null);
        string pictureId = relations.GenerateRelationId();
        // The string returned by AddImage becomes the relationship target, with a leading slash
        // added.
        relations[pictureId] = new PackageRelationship2('/' + contentType, OpenXmlRelationships.OfficeDocumentRelationshipType.Image);
        return pictureId;
    }

    /// <summary>
    /// Shorthand that stores the image as PNG and records the relationship in the serializer's
    /// drawing relations.
    /// </summary>
    private string SavePictureRelation(MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetPartSerializer serializer) {
        if (shape == null)
            throw new ArgumentNullException(nameof(shape));
        return SavePictureRelation(shape, serializer, false, serializer.DrawingRelations);
    }

}
