/// <summary>
/// Serializes a bitmap shape to XML as a shape element holding its style list and a nested
/// image-data element, whose picture is stored through the chart data cache and referenced by a
/// relation id. The shape override builds the style list with ShapeXmlWriter, writes it with
/// GradientResources, then hands off to WriteImageData, which calls AddPictureRelation to save the
/// picture and register the relation. The type override writes a fixed shape-type definition whose
/// formula children come from the static formulas array, which the static constructor fills once.
/// Each method closes every element it opens.
/// </summary>
internal class PictureShapeSerializer : ShapeXmlWriterBase {
    /// <summary>
    /// Shared by all instances and filled once by the static constructor; the type-definition
    /// writer emits one child element per entry, in array order.
    /// </summary>
    private static string[] formulas;
    public override void __n5feceb66ffc86f38d952786c(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, ChartDataHolder holder, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations) {
        string typeReference;
        MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape xlsBitmapShape;
        System.Collections.Generic.List<string> styles;
        // A null writer or shape throws ArgumentNullException before anything is written, so a
        // failed call leaves the output untouched.
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 11));
        }
        if (shape == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 11));
        }
        // The reference is '#' followed by the formatted value of euw() on the shape's inner
        // record.
        typeReference = '#' + System.String.Format(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 11), shape.InnerSpRecord.euw());
        writer.WriteStartElement(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 11), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 11));
        // Attributes must follow WriteStartElement and precede any child content, which is why
        // name and reference are written here.
        writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 11), shape.Name);
        writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 11), typeReference);
        // A direct cast throws InvalidCastException for any shape that is not an XlsBitmapShape,
        // so this override accepts bitmap shapes only, while WriteImageData tests the type
        // instead.
        xlsBitmapShape = (MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape)shape;
        _ = xlsBitmapShape.Picture;
        _ = xlsBitmapShape.Worksheet.PageSetupBase;
        styles = new System.Collections.Generic.List<string>();
        // The list is filled here before GradientResources writes it; swapping these two calls
        // would write an empty list.
        ShapeXmlWriter.__n5feceb66ffc86f38d952786c(styles, shape);
        GradientResources.__n5feceb66ffc86f38d952786c(writer, styles);
        // A null title means no title attribute is written, and keepFormat true keeps the
        // picture's RawFormat instead of converting to PNG; the relations collection used is
        // holder.aqsr(), not the relations parameter.
        WriteImageData(writer, shape, holder, (string)null, true, holder.aqsr());
        // Closing after WriteImageData nests the image-data element inside the shape element.
        writer.WriteEndElement();
    }
    public override void __n5feceb66ffc86f38d952786c(System.Xml.XmlWriter writer, System.Type type)
    {
        int index = default, count = default;
        string shapeTypeId;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16));
        }
        writer.WriteStartElement(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16));
        // The identifier is formatted from the value 75, which is also written on its own as text
        // in a separate attribute.
        shapeTypeId = string.Format(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), 75);
        writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), shapeTypeId);
        writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16));
        writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), 75.ToString());
        writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16));
        writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16));
        writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16));
        writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16));
        // This child is opened and closed with only one attribute, so it is written as an empty
        // element.
        writer.WriteStartElement(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16));
        writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16));
        writer.WriteEndElement();
        // Opens the formula container; the loop below adds formulas.Length children, twelve with
        // the array as built, each holding one formula string as an attribute.
        writer.WriteStartElement(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16));
        index = 0;
        // The static constructor runs before this static field is first read, so formulas is
        // already populated here.
        count = formulas.Length;
        while (index < count)
        {
            writer.WriteStartElement(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16));
            writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), formulas[index]);
            writer.WriteEndElement();
            index++;
        }
        // Closes the formula container; the next two elements are its siblings, not its children.
        writer.WriteEndElement();
        writer.WriteStartElement(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16));
        writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16));
        writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16));
        writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16));
        writer.WriteEndElement();
        writer.WriteStartElement(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16));
        writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16));
        writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 16));
        writer.WriteEndElement();
        // Closes the outer shape-type element opened first in this method.
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one image-data element with optional gain and black-level attributes, a relation id
    /// attribute and an optional title attribute.
    /// </summary>
    internal void WriteImageData(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, ChartDataHolder holder, string title, bool keepFormat, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape xlsBitmapShape = default;
        string relationId;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 17));
        }
        if (shape == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 17));
        }
        writer.WriteStartElement(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 17), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 17));
        // Shapes of any other type skip these attributes; for bitmap shapes each is written only
        // when non-null, so an unset value leaves its attribute out.
        if (shape is MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape)
        {
            xlsBitmapShape = shape as MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape;
            if (xlsBitmapShape.Gain != null)
            {
                writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 17), xlsBitmapShape.Gain);
            }
            if (xlsBitmapShape.Blacklevel != null)
            {
                writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 17), xlsBitmapShape.Blacklevel);
            }
        }
        // Each call stores the picture and adds a new relation, so writing the same shape twice
        // yields two stored copies and two ids.
        relationId = AddPictureRelation(shape, holder, keepFormat, relations);
        writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 17), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 17), relationId);
        // A null title omits the attribute, as happens for every call from the shape override.
        if (title != null)
        {
            writer.WriteAttributeString(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 17), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 17), title);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Stores the shape's picture through the holder's data cache and registers a relation whose
    /// target is that stored path, returning the new relation id for the caller to write; virtual,
    /// so a derived serializer can replace the storage step.
    /// </summary>
    protected virtual string AddPictureRelation(MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, ChartDataHolder holder, bool keepFormat, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        System.Drawing.Image picture = default;
        MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape xlsBitmapShape;
        System.Drawing.Imaging.ImageFormat imageFormat;
        ChartDataCache dataCache;
        string imagePath, relationId;
        if (shape == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 1));
        }
        xlsBitmapShape = shape as MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape;
        picture = xlsBitmapShape.Picture;
        // keepFormat true keeps the picture's own format, so a JPEG stays JPEG; false converts to
        // PNG whatever the source format.
        imageFormat = ((!keepFormat) ? System.Drawing.Imaging.ImageFormat.Png : picture.RawFormat);
        dataCache = holder.aqsi();
        // The format is passed to the cache through myn before mym stores the picture, so this
        // step runs first.
        holder.aqsi().myn(imageFormat);
        // mym returns the stored path, which becomes the relation target with a leading '/' added;
        // for a returned path P the target is "/P".
        imagePath = dataCache.mym(picture, imageFormat, null);
        // A fresh id is generated per call and then used as the indexer key for the new entry.
        relationId = relations.GenerateRelationId();
        relations[relationId] = new RelationEntry('/' + imagePath, MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 1));
        return relationId;
    }
    static PictureShapeSerializer()
    {
        // Runs once before the class's statics are first used; the array length of twelve fixes
        // how many formula children the type definition gets.
        PictureShapeSerializer.formulas = new string[12]
        {
            MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 15),
            MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 15),
            MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 15),
            MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 15),
            MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 15),
            MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 15),
            MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 15),
            MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 15),
            MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 15),
            MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 15),
            MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 15),
            MellaRio.Core.Parser.Biff_Records.FilePassRecord.b(@"J)F :s$3xH", 15)
        };
    }
}
