/// <summary>
/// Writes VML markup for a picture shape: a shapetype element holding its data and an image-data
/// element, plus a path element whose formulas come from a shared static table. The first override
/// validates its inputs and opens the shapetype element. It then passes a string list through
/// ShapeMetadataWriter and ShapeXmlWriter, and calls WritePictureImageData. That method writes
/// crop, gain and black-level attributes, then calls SaveImageAndGetRelationId, which stores the
/// picture and registers a relation whose id the element references.
/// </summary>
internal class PictureShapeWriter : TextBoxShapeWriter {
    private static string[] shapeFormulas;

    /// <summary>
    /// The shape is cast directly to XlsBitmapShape, so any other shape type throws
    /// InvalidCastException here. The relations used for the image data come from holder.uxi(), not
    /// from the relations argument.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetDataHolder holder, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations) {
        string shapeType;
        MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape bitmapShape;
        System.Collections.Generic.List<string> pathParts;

        if (writer == null) {
            throw new System.ArgumentNullException("writer");
        }

        if (shape == null) {
            throw new System.ArgumentNullException("shp");
        }

        // A '#' character is concatenated with the formatted text, so a fek() result of 75 yields
        // "#_x0000_t75".
        shapeType = string.Concat('#', string.Format("_x0000_t{0}", shape.InnerSpRecord.fek()));

        writer.WriteStartElement("v", "shapetype");

        writer.WriteAttributeString("id", shape.Name);
        writer.WriteAttributeString("coordsize", shapeType);

        bitmapShape = (MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape)shape;

        _ = bitmapShape.Picture;

        _ = bitmapShape.Worksheet.PageSetupBase;

        pathParts = new System.Collections.Generic.List<string>();

        // The same pathParts list is passed first to ShapeMetadataWriter with the shape and then
        // to ShapeXmlWriter with the writer, so it carries data from the first call to the second.
        ShapeMetadataWriter.__n5feceb66ffc86f38d952786c(pathParts, shape);

        ShapeXmlWriter.__n5feceb66ffc86f38d952786c(writer, pathParts);

        // Called with a null imageId, so no id attribute is written, and with useOriginalFormat
        // true, so the picture keeps its own RawFormat rather than being converted to PNG.
        this.WritePictureImageData(writer, shape, holder, null, true, holder.uxi());

        // Closing only after the image data is written makes that element a child of the shapetype
        // element.
        writer.WriteEndElement();
    }

    public override void __n5feceb66ffc86f38d952786c(System.Xml.XmlWriter writer, System.Type type) {
        int index, count;
        string pathValue;

        if (writer == null) {
            throw new System.ArgumentNullException("writer");
        }

        writer.WriteStartElement("v", "path");

        // With 75 substituted twice this becomes "m,l,75,r,l,75,x,e".
        pathValue = string.Format("m,l,{0},r,l,{0},x,e", 75);

        writer.WriteAttributeString("connecttype", pathValue);

        writer.WriteAttributeString("gradientshapeok", "t");

        writer.WriteAttributeString("o", "extrusionok", 75.ToString());

        writer.WriteAttributeString("o", "connecttype", "rect");

        writer.WriteAttributeString("aspectratio", "f");

        writer.WriteAttributeString("", "");

        writer.WriteAttributeString("", "");

        // The path element is still open, so the lock element and everything written after it
        // become its children.
        writer.WriteStartElement("o", "lock");

        writer.WriteAttributeString("", "");

        writer.WriteEndElement();

        writer.WriteStartElement("v", "formulas");

        // The length is read once; the static constructor fills the table before any instance
        // exists, so it is never null here.
        for (index = 0, count = shapeFormulas.Length; index < count; index++) {
            writer.WriteStartElement("v", "f");
            writer.WriteAttributeString("eqn", shapeFormulas[index]);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();

        writer.WriteStartElement("", "");
        writer.WriteAttributeString("", "", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "", "");
        writer.WriteEndElement();

        writer.WriteStartElement("", "");
        writer.WriteAttributeString("", "", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();

        // Closes the v:path element opened at the start of the method.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Bitmap-specific attributes are written only when the shape is an XlsBitmapShape; the
    /// relation id attribute is written in every case.
    /// </summary>
    internal void WritePictureImageData(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetDataHolder holder, string imageId, bool useOriginalFormat, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations) {
        MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape bitmapShape = default;
        int cropTop = default, cropBottom = default, cropLeft = default, cropRight = default;
        string relationId;

        if (writer == null) {
            throw new System.ArgumentNullException("writer");
        }

        if (shape == null) {
            throw new System.ArgumentNullException("shp");
        }

        writer.WriteStartElement("", "");

        if (shape is MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape) {
            bitmapShape = shape as MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape;

            if (bitmapShape.Gain != null) {
                writer.WriteAttributeString("gain", bitmapShape.Gain);
            }

            if (bitmapShape.Blacklevel != null) {
                writer.WriteAttributeString("blacklevel", bitmapShape.Blacklevel);
            }

            // Each crop offset is scaled to two thirds with integer arithmetic, multiplying first:
            // 100 gives 200 / 3 = 66, while 1 gives 0. Results of zero or below are omitted, and
            // written values get an "f" suffix.
            cropTop = bitmapShape.CropTopOffset * 2 / 3;

            if (cropTop > 0) {
                writer.WriteAttributeString("croptop", cropTop.ToString(System.Globalization.CultureInfo.InvariantCulture) + "f");
            }

            cropBottom = bitmapShape.CropBottomOffset * 2 / 3;

            if (cropBottom > 0) {
                writer.WriteAttributeString("cropbottom", cropBottom.ToString(System.Globalization.CultureInfo.InvariantCulture) + "f");
            }

            cropLeft = bitmapShape.CropLeftOffset * 2 / 3;

            if (cropLeft > 0) {
                writer.WriteAttributeString("cropleft", cropLeft.ToString(System.Globalization.CultureInfo.InvariantCulture) + "f");
            }

            cropRight = bitmapShape.CropRightOffset * 2 / 3;

            if (cropRight > 0) {
                writer.WriteAttributeString("cropright", cropRight.ToString(System.Globalization.CultureInfo.InvariantCulture) + "f");
            }
        }

        // The image is saved and its relation registered as a side effect of getting this id,
        // after the crop attributes have been written.
        relationId = this.SaveImageAndGetRelationId(shape, holder, useOriginalFormat, relations);

        writer.WriteAttributeString("r", "id", relationId);

        // The first override always passes null here, so it never writes this attribute.
        if (imageId != null) {
            writer.WriteAttributeString("id", "", imageId);
        }

        writer.WriteEndElement();
    }

    // Save image and relation in XML and return Relation ID.
    protected virtual string SaveImageAndGetRelationId(MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetDataHolder holder, bool useOriginalFormat, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations) {
        System.Drawing.Image image = default;
        MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape bitmapShape;
        System.Drawing.Imaging.ImageFormat format;
        WorkbookSerializer imageStore;
        string imagePath, relationId;

        if (shape == null) {
            throw new System.ArgumentNullException("shape");
        }

        bitmapShape = shape as MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape;

        image = bitmapShape.Picture;

        // useOriginalFormat true keeps the image's RawFormat; false always stores the picture as
        // PNG.
        format = useOriginalFormat ? image.RawFormat : System.Drawing.Imaging.ImageFormat.Png;

        imageStore = holder.uwz();

        // The chosen format is handed to alme on the serializer before almd stores the image in
        // that format; almd's return value becomes the relation target.
        holder.uwz().alme(format);

        imagePath = imageStore.almd(image, format, (string)null);

        relationId = relations.GenerateRelationId();

        // The stored path P is recorded as "/P" under the new id, and the same id is returned so
        // the caller can reference it.
        relations[relationId] = new RelationEntry("/" + imagePath, "");
        return relationId;
    }

    /// <summary>
    /// Runs once, before the first use of the type, so every instance shares the same formula
    /// array.
    /// </summary>
    static PictureShapeWriter() {
        shapeFormulas = new string[12]
        {
            "if lineDrawn pixelLineWidth 0",
            "sum @0 1 0",
            "sum 0 0 @1",
            "prod @2 1 2",
            "prod @3 21600 pixelWidth",
            "prod @3 21600 pixelHeight",
            "sum @0 0 1",
            "prod @6 1 2",
            "prod @7 21600 pixelWidth",
            "sum @8 21600 0",
            "prod @7 21600 pixelHeight",
            "sum @10 21600 0"
        };
    }
}
