internal abstract partial class ShapeXmlWriterBase
{
    /// <summary>
    /// Single-letter form of a false boolean value; TrueValue below holds the matching "t".
    /// </summary>
    public const string FalseValue = "f";

    public const string TrueValue = "t";

    /// <summary>
    /// Writes one concrete shape as XML. The part writer supplies the image store that fill writers
    /// reach through Package(), and relations collects the relationship entries that image-backed
    /// fills add.
    /// </summary>
    public abstract void Serialize(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, SpreadsheetPartWriter partWriter, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations);

    /// <summary>
    /// Overload that works from a shape type alone, with no shape instance, part writer or relation
    /// collection.
    /// </summary>
    public abstract void Serialize(System.Xml.XmlWriter writer, System.Type shapeType);

    /// <summary>
    /// Builds the anchor text from the shape's client anchor. It produces eight values: column,
    /// column offset, row and row offset for the start corner, then the same four for the end
    /// corner. Each raw offset from the anchor is passed through shape.dvf together with the cell
    /// index plus one and a flag that is true for columns and false for rows. The column and row
    /// indexes themselves are written unchanged.
    /// </summary>
    protected static string GetAnchorString(MellaRio.Core.Spreadsheet.Shapes.XlsShape shape)
    {
        ClientAnchorRecord anchor;
        int index;
        int offset;
        string startColumn;
        string startColumnOffset;
        string endColumn;
        string endColumnOffset;
        string startRow;
        string startRowOffset;
        string endRow;
        string endRowOffset;
        string[] parts;
        string result;
        anchor = shape.ClientAnchor;
        // Only the offset conversion receives index + 1; the text written for the column stays
        // zero-based as the anchor returns it. For example, start column 2 writes "2" but passes 3
        // to dvf.
        index = anchor.GetStartColumn();
        offset = shape.dvf(index + 1, anchor.GetStartColumnOffset(), true);
        startColumn = index.ToString();
        startColumnOffset = offset.ToString();
        index = anchor.GetEndColumn();
        offset = shape.dvf(index + 1, anchor.GetEndColumnOffset(), true);
        endColumn = index.ToString();
        endColumnOffset = offset.ToString();
        index = anchor.GetStartRow();
        // Rows use false as the last argument where columns use true, so the same conversion
        // method can tell the two axes apart.
        offset = shape.dvf(index + 1, anchor.GetStartRowOffset(), false);
        startRow = index.ToString();
        startRowOffset = offset.ToString();
        index = anchor.GetEndRow();
        offset = shape.dvf(index + 1, anchor.GetEndRowOffset(), false);
        endRow = index.ToString();
        endRowOffset = offset.ToString();
        // The order here is the order in the output: start column pair, start row pair, end column
        // pair, end row pair. The locals were filled column-first, so reordering this array
        // changes the meaning of every position.
        parts = new string[8]
        {
            startColumn,
            startColumnOffset,
            startRow,
            startRowOffset,
            endColumn,
            endColumnOffset,
            endRow,
            endRowOffset
        };
        // Joins the eight values with the separator string from the lookup. The result always has
        // exactly eight fields, because the array has a fixed size.
        result = string.Join(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), parts);
        return result;
    }

    /// <summary>
    /// Writes one client-data element whose type attribute is objectType. Its children come in a
    /// fixed order: two move/size flags, the anchor text, then anything a subclass adds. The
    /// element is closed only after WriteAdditionalClientData returns, so subclass output always
    /// lands inside it.
    /// </summary>
    protected void WriteClientData(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, string objectType)
    {
        string anchor;
        // Both arguments are checked before anything is written, so a null argument leaves the
        // writer untouched rather than holding a half-open element.
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }

        if (shape == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }

        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), objectType);
        // The flags are inverted, so a shape that moves with its cell writes "False".
        // bool.ToString() yields "True" or "False", not the short TrueValue and FalseValue
        // constants.
        writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), (!shape.IsMoveWithCell).ToString());
        writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), (!shape.IsSizeWithCell).ToString());
        // The anchor is computed only after both flag elements are written, so any exception from
        // the anchor conversion leaves a partly written element behind.
        anchor = GetAnchorString(shape);
        writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), anchor);
        // The extension point runs while the client-data element is still open.
        WriteAdditionalClientData(writer, shape);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Empty by default. Overrides may write extra child elements, and they must not close the
    /// element that WriteClientData opened.
    /// </summary>
    protected virtual void WriteAdditionalClientData(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape)
    {
    }

    /// <summary>
    /// Writes the fill element for a shape that has a fill, picking the attribute set by the fill
    /// type. Pattern, picture and texture fills fetch the image store from partWriter.Package() and
    /// hand it to writers that register images in relations. Gradient and solid fills use only
    /// shape properties. A fill type not listed in the switch still produces the element, but with
    /// no attributes.
    /// </summary>
    protected virtual void WriteFill(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, SpreadsheetPartWriter partWriter, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase textBox;
        MellaRio.ShapeFillType fillType;
        ChartDataRecords records;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }

        if (shape == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }

        // Shapes without a fill produce no element at all, not an empty one.
        if (!shape.HasFill)
        {
            return;
        }

        // The cast result is used without a type check. Every branch below reads fill settings
        // from the text-box view of the shape.
        textBox = shape as MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase;
        // All attributes written by the helper methods in the switch go onto this element, so
        // every helper must write attributes before any child content.
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        fillType = textBox.Fill.FillType;
        switch (fillType)
        {
            case MellaRio.ShapeFillType.Pattern:
                // The image store is fetched only in the branches that add images, so solid and
                // gradient fills never call Package().
                records = partWriter.Package();
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                // Pattern fills carry both colors: the back color first, then the fore color, each
                // formatted by FormatColor.
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), FormatColor(textBox.Fill.BackColor));
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), FormatColor(textBox.Fill.ForeColor));
                WritePatternFillImage(writer, textBox, records, relations);
                // The texture and pattern branches add the transparency attributes after the image
                // reference. The picture branch does not call this; WritePictureFill writes its
                // own transparency.
                WriteSolidFillTransparency(writer, textBox);
                break;
            case MellaRio.ShapeFillType.Gradient:
                WriteGradientFill(writer, textBox);
                break;
            case MellaRio.ShapeFillType.SolidColor:
                WriteSolidFill(writer, textBox);
                break;
            case MellaRio.ShapeFillType.Picture:
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                records = partWriter.Package();
                WritePictureFill(writer, textBox, records, relations);
                break;
            case MellaRio.ShapeFillType.Texture:
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                records = partWriter.Package();
                WriteTextureFill(writer, textBox, records, relations);
                WriteSolidFillTransparency(writer, textBox);
                break;
        }

        // Closes the fill element in every branch that the switch returns from normally.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the solid-fill color and transparency attributes onto the element the caller has
    /// open.
    /// </summary>
    protected virtual void WriteSolidFill(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase textBox)
    {
        string color;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }

        if (textBox == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }

        // An empty fore color writes no color attribute at all, while transparency below is
        // written either way. IsEmptyColor compares against ColorConverter.EmptyColor, not the
        // ARGB value alone.
        if (!IsEmptyColor(textBox.Fill.ForeColor))
        {
            color = FormatColor(textBox.Fill.ForeColor);
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), color);
        }

        WriteSolidFillTransparency(writer, textBox);
    }

    /// <summary>
    /// Writes gradient attributes by color type, then always appends the gradient style attributes.
    /// A color type other than the three handled here writes only the style part.
    /// </summary>
    protected virtual void WriteGradientFill(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase textBox)
    {
        MellaRio.GradientColorType colorType;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }

        if (textBox == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }

        colorType = textBox.Fill.GradientColorType;
        switch (colorType)
        {
            case MellaRio.GradientColorType.OneColor:
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), FormatColor(textBox.Fill.BackColor));
                // Only one-color gradients write a degree, formatted by FormatDegree; for example,
                // a degree of 0.3 becomes 76 before the suffix.
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), FormatDegree(textBox.Fill.GradientDegree));
                break;
            case MellaRio.GradientColorType.Preset:
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
                // Preset gradients write a fixed attribute plus the resource-table name for the
                // preset. That name can be null if the resources have no entry for the enum name.
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), GetPresetGradientName(textBox.Fill.PresetGradientType));
                break;
            case MellaRio.GradientColorType.TwoColor:
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), FormatColor(textBox.Fill.BackColor));
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), FormatColor(textBox.Fill.ForeColor));
                break;
        }

        WriteGradientStyle(writer, textBox);
    }

    /// <summary>
    /// Writes the texture image reference for a texture fill. A user-defined texture is reapplied
    /// from the fill's own picture and written through WriteImage. A built-in texture is rebuilt
    /// from embedded resource data, stored as an image and referenced by a new relation id and its
    /// display name.
    /// </summary>
    protected virtual void WriteTextureFill(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase textBox, ChartDataRecords records, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        MellaRio.GradientTextureType texture;
        System.Drawing.Image image;
        byte[] resourceData;
        byte[] imageData;
        System.IO.MemoryStream stream;
        string textureName;
        string imageName;
        string relationId;
        string pictureName;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }

        if (textBox == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }

        if (records == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }

        if (relations == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }

        texture = textBox.Fill.Texture;
        // The user-defined path returns early, so the resource lookup below runs only for built-in
        // textures.
        if (texture == MellaRio.GradientTextureType.UserDefined)
        {
            image = textBox.Fill.Picture;
            pictureName = textBox.Fill.PictureName;
            // The picture and its name are read before CustomTexture is called and then passed
            // back into it, so the fill is reset with its current image before WriteImage reads
            // Picture and PictureName again.
            textBox.Fill.CustomTexture(image, pictureName);
            WriteImage(writer, textBox, records, relations);
            return;
        }

        // The resource key is a fixed prefix followed by the numeric value of the enum.
        // Renumbering GradientTextureType members therefore changes which resource is loaded.
        resourceData = MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill.GetResData(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + ((int)texture).ToString());
        // The first 25 bytes of the resource are skipped for the image body. Resource data shorter
        // than 25 bytes gives a negative array size and throws here.
        imageData = new byte[resourceData.Length - 25];
        System.Array.Copy(resourceData, 25, imageData, 0, imageData.Length);
        stream = new System.IO.MemoryStream();
        // The full resource array goes to edd first, and the trimmed body is written after it. The
        // stream is therefore built in two steps, and their order is fixed.
        MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill.edd(stream, resourceData);
        stream.Write(imageData, 0, imageData.Length);
        // The stream is not rewound after writing; the image is decoded with embedded color
        // management and validation both enabled.
        image = System.Drawing.Image.FromStream(stream, true, true);
        textureName = texture.ToString();
        // Turns the enum name into display text by replacing underscores with spaces and trimming;
        // for example, a member named "Water_Drops_" would become "Water Drops".
        textureName = textureName.Replace('_', ' ').Trim();
        // The image store returns the name under which the image is kept; a leading slash is added
        // to that name to form the relation target.
        imageName = records.alln(image, null);
        relationId = relations.GenerateRelationId();
        // Every call generates a relation id and adds an entry, so writing the same texture twice
        // registers it twice.
        relations[relationId] = new RelationEntry("/" + imageName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), relationId);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), textureName);
    }

    protected virtual void WritePatternFillImage(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase textBox, ChartDataRecords records, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        throw new System.NotImplementedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
    }

    /// <summary>
    /// Writes a picture fill: its transparency first, then the image reference through WriteImage.
    /// </summary>
    protected virtual void WritePictureFill(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase textBox, ChartDataRecords records, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        System.Drawing.Image picture;
        string pictureName;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }

        if (textBox == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }

        if (records == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }

        if (relations == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }

        // Picture and name are captured before the fill type is changed, so they are still
        // available to pass to CustomPicture afterward.
        picture = textBox.Fill.Picture;
        pictureName = textBox.Fill.PictureName;
        // The fill type is switched to SolidColor before Transparency is read, the same switch
        // WriteSolidFillTransparency makes around its read. Here the fill type is left as
        // SolidColor when the method returns.
        textBox.Fill.FillType = MellaRio.ShapeFillType.SolidColor;
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), FormatTransparency(textBox.Fill.Transparency));
        // Reapplies the captured picture so that WriteImage reads the same picture and name that
        // the fill had on entry.
        textBox.Fill.CustomPicture(picture, pictureName);
        WriteImage(writer, textBox, records, relations);
    }

    /// <summary>
    /// Stores the fill's current picture in the image store and writes two namespaced attributes.
    /// One is a new relation id pointing at the stored image, and the other is the picture name.
    /// The relation entry and the attribute share the same id string, which ties the XML to the
    /// package relationship.
    /// </summary>
    protected virtual void WriteImage(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase textBox, ChartDataRecords records, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        System.Drawing.Image picture;
        string pictureName;
        string imageName;
        string relationId;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }

        if (textBox == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }

        if (records == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }

        if (relations == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }

        picture = textBox.Fill.Picture;
        pictureName = textBox.Fill.PictureName;
        // The name returned by alln, not PictureName, becomes the relation target. PictureName is
        // written only as the descriptive attribute.
        imageName = records.alln(picture, null);
        relationId = relations.GenerateRelationId();
        relations[relationId] = new RelationEntry("/" + imageName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), relationId);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), pictureName);
    }

    /// <summary>
    /// Writes the gradient's transparency range, fixed attributes, the angle or focus for the
    /// style, and the shading variant. Transparency From and To are both converted by
    /// FormatTransparency; for example, 0.25 becomes 49152.
    /// </summary>
    protected virtual void WriteGradientStyle(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase textBox)
    {
        MellaRio.GradientStyleType style;
        MellaRio.GradientVariantsType variant;
        double angle;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }

        if (textBox == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }

        // The start transparency is written as a plain attribute, while the end transparency uses
        // the namespaced overload. The two are not symmetrical in the output.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), FormatTransparency(textBox.Fill.TransparencyFrom));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), FormatTransparency(textBox.Fill.TransparencyTo));
        // The angle starts at zero, and only styles that write it replace that value.
        angle = 0;
        style = textBox.Fill.GradientStyle;
        switch (style)
        {
            // Diagonal down, from center and from corner all use -45 degrees, and diagonal up uses
            // -135. angle.ToString() follows the current culture, but these whole numbers have no
            // decimal separator.
            case MellaRio.GradientStyleType.Diagonl_Down:
                angle = -45d;
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), angle.ToString());
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                break;
            case MellaRio.GradientStyleType.Diagonl_Up:
                angle = -135d;
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), angle.ToString());
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                break;
            case MellaRio.GradientStyleType.From_Center:
                angle = -45d;
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), angle.ToString());
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                break;
            case MellaRio.GradientStyleType.From_Corner:
                angle = -45d;
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), angle.ToString());
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                // Only the from-corner style opens a child element. It gets one namespaced
                // attribute and one plain attribute and is closed before the variant attributes
                // are written.
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                writer.WriteEndElement();
                break;
            // The horizontal style writes a single fixed attribute and no angle, even though angle
            // is set to zero.
            case MellaRio.GradientStyleType.Horizontal:
                angle = 0;
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                break;
            // The vertical style writes its fixed attribute first and the -90 angle second, the
            // reverse of the diagonal cases.
            case MellaRio.GradientStyleType.Vertical:
                angle = -90d;
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), angle.ToString());
                break;
        }

        variant = textBox.Fill.GradientVariant;
        // The shading variant adds one attribute for variants 1, 3 and 4. Variant 2, and any value
        // not listed, adds nothing.
        switch (variant)
        {
            case MellaRio.GradientVariantsType.ShadingVariants1:
                // An int added to a string concatenates text here, so this writes "100" followed
                // by the looked-up suffix rather than doing arithmetic; variants 3 and 4 give "50"
                // and "-50" the same way.
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 100 + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                break;
            case MellaRio.GradientVariantsType.ShadingVariants2:
                break;
            case MellaRio.GradientVariantsType.ShadingVariants3:
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 50 + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                break;
            case MellaRio.GradientVariantsType.ShadingVariants4:
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), -50 + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                break;
        }
    }

    /// <summary>
    /// Writes the fill transparency and two fixed attributes. Transparency is read while the fill
    /// type is temporarily SolidColor.
    /// </summary>
    protected virtual void WriteSolidFillTransparency(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase textBox)
    {
        MellaRio.ShapeFillType fillType;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }

        if (textBox == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }

        // Saves the current fill type so it can be restored right after Transparency is read; the
        // caller's fill type is unchanged when this returns.
        fillType = textBox.Fill.FillType;
        textBox.Fill.FillType = MellaRio.ShapeFillType.SolidColor;
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), FormatTransparency(textBox.Fill.Transparency));
        textBox.Fill.FillType = fillType;
        // These two fixed attributes follow the transparency value on every call, whichever fill
        // type the caller is writing.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
    }

    /// <summary>
    /// Writes the line element of a text box. A patterned line gets a pattern image reference and
    /// its fore color. Otherwise it gets dash style, line style and color names. records and
    /// relations are used only in the pattern branch, where WritePatternFill checks them for null.
    /// </summary>
    protected virtual void WriteLine(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase textBox, ChartDataRecords records, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }

        if (textBox == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }

        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        // The pattern branch writes no dash or line style; only its color attribute is shared with
        // the other branch.
        if (textBox.Line.HasPattern)
        {
            WritePatternFill(writer, textBox, records, relations);
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), FormatColor(textBox.Line.ForeColor));
        }
        else
        {
            // The dash and line style names come from reverse lookups in the static style tables.
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), GetDashStyleName(textBox.Line.DashStyle));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), GetLineStyleName(textBox.Line.Style));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), FormatColor(textBox.Line.ForeColor));
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Builds the line pattern image from embedded resource data, stores it and writes a relation
    /// id and pattern name onto the open line element. It follows the same resource, stream and
    /// relation steps as the built-in texture path, except that the image is produced by
    /// UnitConverter.vab and the name by GetPatternName.
    /// </summary>
    protected virtual void WritePatternFill(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase textBox, ChartDataRecords records, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        System.Drawing.Image image;
        MellaRio.GradientPatternType pattern;
        byte[] resourceData;
        byte[] imageData;
        System.IO.MemoryStream stream;
        string patternName;
        string imageName;
        string relationId;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        }

        if (textBox == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        }

        if (records == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        }

        if (relations == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        }

        pattern = textBox.Line.Pattern;
        // The resource key is a prefix plus the pattern's numeric enum value. The first 25 bytes
        // are skipped for the body, so the resource must be at least 25 bytes long.
        resourceData = MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill.GetResData(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + ((int)pattern).ToString());
        imageData = new byte[resourceData.Length - 25];
        System.Array.Copy(resourceData, 25, imageData, 0, imageData.Length);
        stream = new System.IO.MemoryStream();
        MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill.edd(stream, resourceData);
        stream.Write(imageData, 0, imageData.Length);
        // The stream holds the full resource followed by the trimmed body, just as in the texture
        // path, and is passed on without being rewound.
        image = UnitConverter.vab(stream);
        patternName = GetPatternName(pattern);
        imageName = records.alln(image, null);
        relationId = relations.GenerateRelationId();
        relations[relationId] = new RelationEntry("/" + imageName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), relationId);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), patternName);
    }

    /// <summary>
    /// Scales a 0-to-1 degree by 255 and appends fixed text before and after it. Values above 0.5
    /// are rounded and all others are truncated. For example, 0.7 gives 178.5 plus 0.5, which is
    /// 179, while 0.3 gives 76.5, truncated to 76.
    /// </summary>
    protected string FormatDegree(double degree)
    {
        string result;
        // Exactly 0.5 takes the truncating branch: 127.5 becomes 127.
        if (degree > 0.5)
        {
            result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
            result += (int)(degree * 255 + 0.5) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
        }
        else
        {
            result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
            result += (int)(degree * 255) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
        }

        return result;
    }

    /// <summary>
    /// Formats a color as '#' followed by its RGB part.
    /// </summary>
    protected string FormatColor(System.Drawing.Color color)
    {
        int rgb;
        // The mask keeps the low 24 bits and drops the alpha channel; for example, ARGB FF336699
        // becomes 336699, so transparency never reaches this string.
        rgb = color.ToArgb() & 16777215;
        // The number is formatted with the looked-up format string, and TrimLeading then strips
        // the matching leading characters before '#' is prefixed.
        return '#' + TrimLeading(rgb.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)));
    }

    /// <summary>
    /// Looks up a display name for a preset gradient by its enum member name, in the current
    /// culture.
    /// </summary>
    protected string GetPresetGradientName(MellaRio.GradientPresetType presetType)
    {
        System.Resources.ResourceManager resources;
        // A new ResourceManager over the assembly of ResourceHost is created on every call, with
        // no caching.
        resources = new System.Resources.ResourceManager(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), typeof(ResourceHost).Assembly);
        // ResourceManager.GetString returns null when no resource has this name, and that null
        // goes straight back to the caller.
        return resources.GetString(presetType.ToString(), System.Globalization.CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Builds a display name from the pattern's enum name by dropping a fixed-length prefix,
    /// replacing underscores with spaces and trimming.
    /// </summary>
    protected string GetPatternName(MellaRio.GradientPatternType pattern)
    {
        string name;
        name = pattern.ToString();
        // The number of characters removed is one less than the length of the looked-up string; if
        // that string has 4 characters, the first 3 characters of the enum name are dropped. Enum
        // names shorter than that make Remove throw.
        name = name.Remove(0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10).ToString().Length - 1);
        name = name.Replace('_', ' ');
        return name.Trim();
    }

    /// <summary>
    /// Converts a transparency into an opacity scaled to 65536, with a fixed suffix appended.
    /// </summary>
    protected string FormatTransparency(double transparency)
    {
        transparency = 1 - transparency;
        // The product is truncated, not rounded; for example, transparency 0.25 gives opacity
        // 0.75, which becomes 49152, and transparency 0 gives 65536.
        return (int)(transparency * 65536) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
    }

    /// <summary>
    /// Strips leading characters while the value begins with the looked-up string, removing one
    /// character per step.
    /// </summary>
    protected string TrimLeading(string value)
    {
        int index;
        for (index = 0; index < value.Length; index++)
        {
            // The loop stops at the first character that no longer matches, so only a leading run
            // is affected. The loop bound is checked against the shrinking string.
            if (value.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
                value = value.Remove(0, 1);
            else
                break;
        }

        return value;
    }

    /// <summary>
    /// Reverse lookup from a dash style value to its name in the static dash-style table. The table
    /// is built on first use.
    /// </summary>
    protected string GetDashStyleName(MellaRio.ShapeDashLineStyleType dashStyle)
    {
        System.Collections.Generic.Dictionary<string, MellaRio.ShapeDashLineStyleType> styles;
        System.Collections.Generic.IEnumerator<string> keys;
        System.Collections.Generic.IEnumerator<MellaRio.ShapeDashLineStyleType> values;
        // The table is built by ijj only when it is null, then read from the field.
        if (LineStyleLookup.ijg == null)
        {
            LineStyleLookup.ijj();
        }

        styles = LineStyleLookup.ijg;
        // The Keys and Values of a Dictionary enumerate in matching order, so advancing both
        // together pairs each key with its own value.
        keys = styles.Keys.GetEnumerator();
        values = styles.Values.GetEnumerator();
        while (keys.MoveNext())
        {
            values.MoveNext();
            if (values.Current == dashStyle)
            {
                break;
            }
        }

        // Returns the key at which the loop stopped. If several keys map to the same style, the
        // first one in enumeration order is returned.
        return keys.Current;
    }

    /// <summary>
    /// Same reverse lookup as GetDashStyleName, but over the line-style table, which iji builds
    /// when ijf is null.
    /// </summary>
    protected string GetLineStyleName(MellaRio.ShapeLineStyleType lineStyle)
    {
        System.Collections.Generic.Dictionary<string, MellaRio.ShapeLineStyleType> styles;
        System.Collections.Generic.IEnumerator<string> keys;
        System.Collections.Generic.IEnumerator<MellaRio.ShapeLineStyleType> values;
        if (LineStyleLookup.ijf == null)
        {
            LineStyleLookup.iji();
        }

        styles = LineStyleLookup.ijf;
        keys = styles.Keys.GetEnumerator();
        values = styles.Values.GetEnumerator();
        while (keys.MoveNext())
        {
            values.MoveNext();
            if (values.Current == lineStyle)
            {
                break;
            }
        }

        return keys.Current;
    }

    /// <summary>
    /// Tests for the converter's empty color. System.Drawing.Color equality also compares name and
    /// state, so a color with the same ARGB value but a different origin does not count as empty.
    /// </summary>
    public static bool IsEmptyColor(System.Drawing.Color color)
    {
        return color == ColorConverter.EmptyColor;
    }
}
