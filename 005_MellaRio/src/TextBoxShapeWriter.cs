/*
 * Writes a text-box shape's anchor, text body, fill and line settings to an XmlWriter as XML
 * elements and attributes. Subclasses implement SerializeShapeBody and LoadShape, and may override
 * the virtual writers. SerializeShape opens one spPr element and branches on the fill type to the
 * solid, pattern, texture, picture or gradient writer, each of which writes attributes onto that
 * open element. The image-based writers (built-in texture, user texture, picture and line pattern)
 * add an image part through the WorkbookSerializer, register a fresh relation id in the
 * RelationsCollection and write that id as an "embed" attribute. Some writers change
 * shape.Fill.FillType while writing, so the shape object can differ after serialization.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal abstract partial class TextBoxShapeWriter
{
   public const string FalseValue = "f";
   public const string TrueValue = "t";
   /// <summary>
   /// Implemented by derived writers; takes the same arguments as SerializeShape, with the
   /// worksheet supplying the WorkbookSerializer that image fills need.
   /// </summary>
   public abstract void SerializeShapeBody(XmlWriter writer, XlsShape shape, WorksheetDataHolder sheet, RelationsCollection relations);   
   public abstract void LoadShape(XmlWriter writer, Type shapeType);
   /// <summary>
   /// Reads the four cell indices of the client anchor and asks GetAnchorOffset for each one's
   /// offset, passing index + 1 and the raw in-cell offset, with true for columns and false for
   /// rows. The eight strings are joined in the order col1, col1Offset, row1, row1Offset, col2,
   /// col2Offset, row2, row2Offset. With a comma delimiter, Col1 = 2 (offset 15), Row1 = 3 (offset
   /// 0), Col2 = 5 (offset 30) and Row2 = 8 (offset 10) give "2,15,3,0,5,30,8,10".
   /// </summary>
   protected static string GetShapeOffsetAndSize(XlsShape shape)
    {
        AnchorData anchor = shape.ClientAnchor;

        // colAnchor and colOffset are reused for all four corners, rows included, so each pair
        // must be turned into strings before the next block overwrites them.
        int colAnchor = anchor.Col1;
        int colOffset = shape.GetAnchorOffset(colAnchor + 1, anchor.Col1X, true);
        string col1 = colAnchor.ToString();
        string col1Offset = colOffset.ToString();

        colAnchor = anchor.Col2;
        colOffset = shape.GetAnchorOffset(colAnchor + 1, anchor.Col2X, true);
        string col2 = colAnchor.ToString();
        string col2Offset = colOffset.ToString();

        colAnchor = anchor.Row1;
        colOffset = shape.GetAnchorOffset(colAnchor + 1, anchor.Row1Y, false);
        string row1 = colAnchor.ToString();
        string row1Offset = colOffset.ToString();

        colAnchor = anchor.Row2;
        colOffset = shape.GetAnchorOffset(colAnchor + 1, anchor.Row2Y, false);
        string row2 = colAnchor.ToString();
        string row2Offset = colOffset.ToString();
        char delimiter = OfficeDataConverter.DefaultDelimiter;
        // The array order groups the starting corner before the ending corner; it is not the order
        // in which the values were computed above.
        string[] args = new string[] { col1, col1Offset, row1, row1Offset, col2, col2Offset, row2, row2Offset };

        string result = string.Join(delimiter.ToString(), args);

        return result;
    }
    /// <summary>
    /// Opens txBody in the "a" namespace and writes the textlink attribute, then the fLocksText,
    /// fPublished and shape_anchor children in the 2009/9 main namespace. Derived writers add more
    /// children through WriteOptionItemElements before the element closes.
    /// </summary>
    protected void WriteTxBodyElement(XmlWriter writer, XlsShape shape, string textLink)
    {
        if (writer == null) throw new ArgumentNullException(nameof(writer));
        if (shape == null) throw new ArgumentNullException(nameof(shape));

        writer.WriteStartElement("txBody", XmlSerializationHelper.GetNamespaceByPrefix("a"));

        writer.WriteAttributeString("textlink", textLink);

        // fLocksText is the negation of IsMoveWithCell and fPublished the negation of
        // IsSizeWithCell. bool.ToString gives "True" or "False" here, not the FalseValue/TrueValue
        // tokens.
        writer.WriteElementString("fLocksText", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main", (!shape.IsMoveWithCell).ToString());

        writer.WriteElementString("fPublished", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main", (!shape.IsSizeWithCell).ToString());

        string value = GetShapeOffsetAndSize(shape);


        writer.WriteElementString("shape_anchor", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main", value);

        // Runs while txBody is still open, so anything the override writes becomes a child of
        // txBody.
        WriteOptionItemElements(writer, shape);

        writer.WriteEndElement();
    }

    /// <summary>
    /// The default writes nothing; override it to add elements inside txBody.
    /// </summary>
    protected virtual void WriteOptionItemElements(XmlWriter writer, XlsShape shape)
    {
        return;
    }

    /// <summary>
    /// Writes nothing at all, not even an empty spPr, when the shape has no fill. Otherwise the
    /// shape must be a TextBoxShapeBase: the as-cast yields null for other types, and the
    /// textBox.Fill access that follows then throws.
    /// </summary>
    protected virtual void SerializeShape(XmlWriter writer, XlsShape shape, WorksheetDataHolder sheet, RelationsCollection relations)
    {
        if (writer == null) throw new ArgumentNullException(nameof(writer));
        if (shape == null) throw new ArgumentNullException(nameof(shape));
        if (!shape.HasFill)
        {
            return;
        }

        TextBoxShapeBase textBox = shape as TextBoxShapeBase;
        // Every fill branch writes attributes onto this single spPr element. XmlWriter only
        // accepts attributes before an element's content, so branch writers must emit their
        // attributes before any child element.
        writer.WriteStartElement("spPr", XmlSerializationHelper.GetNamespaceByPrefix("a"));
        var fillType = textBox.Fill.FillType;
        WorkbookSerializer book;

        switch (fillType)
        {
            case ShapeFillType.SolidColor:
                SerializeSolidFill(writer, textBox);
                break;
            case ShapeFillType.Pattern:
                // The WorkbookSerializer is fetched only for the fill types that embed images; the
                // solid and gradient branches never touch the worksheet.
                book = sheet.GetChartData();
                writer.WriteAttributeString("prst", "pattFill");
                writer.WriteAttributeString("fgClr", FormatColor(textBox.Fill.BackColor));
                writer.WriteAttributeString("bgClr", FormatColor(textBox.Fill.ForeColor));

                WriteShapePatternFill(writer, textBox, book, relations);
                WriteFillTransparency(writer, textBox);
                break;
            case ShapeFillType.Texture:
                writer.WriteAttributeString("rotWithShape", "0");
                book = sheet.GetChartData();
                WriteTextureFill(writer, textBox, book, relations);
                WriteFillTransparency(writer, textBox);
                break;
            case ShapeFillType.Picture:
                writer.WriteAttributeString("rotWithShape", "1");
                book = sheet.GetChartData();
                SerializePictureFill(writer, textBox, book, relations);
                break;
            // These fill types, along with any value without a case, produce an empty spPr
            // element.
            case ShapeFillType.UnknownGradient:
            case ShapeFillType.None:
            case ShapeFillType.Automatic:
                break;
            case ShapeFillType.Gradient:
                WriteGradientFill(writer, textBox);
                break;
            default:
                break;
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// The gradient colour type decides the attributes. OneColor writes the back colour and the
    /// degree string, TwoColor writes both colours, and Preset writes a fixed description plus a
    /// resource-looked-up name. Every case, unmatched values included, then writes the style and
    /// variant through WriteGradientStyle.
    /// </summary>
    protected virtual void WriteGradientFill(XmlWriter writer, TextBoxShapeBase shape)
    {
        if (writer == null) throw new ArgumentNullException(nameof(writer));
        if (shape == null) throw new ArgumentNullException(nameof(shape));
        GradientColorType gradientColorType = shape.Fill.GradientColorType;
        switch (gradientColorType)
        {
            case GradientColorType.OneColor:
                writer.WriteAttributeString("endClr", FormatColor(shape.Fill.BackColor));
                writer.WriteAttributeString("bwMode", ConvertShapeFillGradientDegreeToString(shape.Fill.GradientDegree));
                break;
            case GradientColorType.TwoColor:
                writer.WriteAttributeString("endClr", FormatColor(shape.Fill.BackColor));
                writer.WriteAttributeString("bwMode", FormatColor(shape.Fill.ForeColor));
                break;
            case GradientColorType.Preset:
                writer.WriteAttributeString("desc", "Preset Gradient");
                writer.WriteAttributeString("preset", ConvertShapeFillPresetGradientTypeToString(shape.Fill.PresetGradientType));
                break;
            default:
                break;
        }
        WriteGradientStyle(writer, shape);
    }
    /// <summary>
    /// A UserDefined texture re-applies the shape's own picture and name as a custom texture and
    /// embeds that picture through WritePictureRelation. Any other texture loads a built-in image
    /// resource, so book and relations are required on both paths.
    /// </summary>
    protected virtual void WriteTextureFill(XmlWriter writer, TextBoxShapeBase shape, WorkbookSerializer book, RelationsCollection relations)
    {
        if (writer == null) throw new ArgumentNullException(nameof(writer));
        if (shape == null) throw new ArgumentNullException(nameof(shape));
        if (book == null) throw new ArgumentNullException(nameof(book));
        if (relations == null) throw new ArgumentNullException(nameof(relations));

        GradientTextureType texture = shape.Fill.Texture;

        if (texture == GradientTextureType.UserDefined)
        {
            Image textureImage = shape.Fill.Picture;
            string pictureName = shape.Fill.PictureName;
            shape.Fill.CustomTexture(textureImage, pictureName);
            WritePictureRelation(writer, shape, book, relations);
            return;
        }

        // The resource key is the prefix plus the enum's integer value; a texture with value 3
        // reads the "GradientPatternType3" resource.
        byte[] var_image = XlsShapeFill.GetResData("GradientPatternType" + ((int)texture).ToString());
        int offset = 25;      //skip 25 byte drawing info
        // The resource must hold at least 25 bytes. A shorter array makes data_length negative,
        // and the array allocation then throws OverflowException.
        int data_length = var_image.Length - offset;
        byte[] temp = new byte[data_length];
        Array.Copy(var_image, offset, temp, 0, temp.Length);

        MemoryStream stream = new MemoryStream();
        // InitialFunction receives the whole resource array, and only the bytes after the header
        // are appended after it; Image.FromStream then decodes from this stream with
        // colour-management and validation flags set.
        XlsShapeFill.InitialFunction(stream, var_image);
        stream.Write(temp, 0, temp.Length);   //write data to MemoryStream

        Image var_pic = Image.FromStream(stream, true, true);

        string name = texture.ToString();
        // The enum member name becomes the display name with underscores turned into spaces; a
        // member named A_B is written as "A B".
        name = name.Replace('_', ' ').Trim();

        // AddImagePart returns the part path. The leading '/' added below makes the relation
        // target an absolute part name from the package root.
        string partString = book.AddImagePart(var_pic, null);
        // A new relation id is generated on every call, so embedding the same image twice creates
        // two parts and two relations.
        string imageId = relations.GenerateRelationId();
        relations[imageId] = new RelationEntry('/' + partString, Relation.ImageRelationType);
        writer.WriteAttributeString("embed", XmlSerializationHelper.GetNamespaceByPrefix("r"), imageId);
        writer.WriteAttributeString("name", XmlSerializationHelper.GetNamespaceByPrefix("r"), name);
    }

    /// <summary>
    /// Embeds shape.Fill.Picture as it stands, writing the new relation id and the picture name
    /// under the "r" namespace.
    /// </summary>
    protected virtual void WritePictureRelation(XmlWriter writer, TextBoxShapeBase shape, WorkbookSerializer book, RelationsCollection relations)
    {
        if (writer == null) throw new ArgumentNullException(nameof(writer));
        if (book == null) throw new ArgumentNullException(nameof(book));
        if (relations == null) throw new ArgumentNullException(nameof(relations));
        if (shape == null) throw new ArgumentNullException(nameof(shape));

        Image textureImage = shape.Fill.Picture;
        string pictureName = shape.Fill.PictureName;

        string partString = book.AddImagePart(textureImage, null);
        string imageId = relations.GenerateRelationId();
        relations[imageId] = new RelationEntry('/' + partString, Relation.ImageRelationType);
        writer.WriteAttributeString("embed", XmlSerializationHelper.GetNamespaceByPrefix("r"), imageId);
        writer.WriteAttributeString("name", XmlSerializationHelper.GetNamespaceByPrefix("r"), pictureName);
    }
    /// <summary>
    /// The val attribute is written only when the fore colour differs from
    /// DefaultColors.EmptyColor. The transparency attributes are written in either case.
    /// </summary>
    protected virtual void SerializeSolidFill(XmlWriter writer, TextBoxShapeBase shape)
    {
        if (writer == null) throw new ArgumentNullException(nameof(writer));
        if (shape == null) throw new ArgumentNullException(nameof(shape));

        if (!IsEmptyColor(shape.Fill.ForeColor))
        {
            string color = FormatColor(shape.Fill.ForeColor);
            writer.WriteAttributeString("val", color);
        }
        WriteFillTransparency(writer, shape);

    }
    /// <summary>
    /// Transparency is read while FillType is temporarily SolidColor, and the original type is put
    /// back straight after. A caller's fill type is therefore unchanged when this returns normally.
    /// </summary>
    protected virtual void WriteFillTransparency(XmlWriter writer, TextBoxShapeBase shape)
    {
        if (writer == null) throw new ArgumentNullException(nameof(writer));
        if (shape == null)     throw new ArgumentNullException(nameof(shape));

        ShapeFillType fillType = shape.Fill.FillType;
        shape.Fill.FillType = ShapeFillType.SolidColor;
        writer.WriteAttributeString("alpha", FormatTransparency(shape.Fill.Transparency));
        shape.Fill.FillType = fillType;
        // These two fixed values are written on every call, whichever fill branch invoked it.
        writer.WriteAttributeString("w", "9525");
        writer.WriteAttributeString("bwMode", "auto");

    }
    /// <summary>
    /// Follows the same resource-to-image steps as the built-in texture path, but is keyed by
    /// shape.Line.Pattern, decodes with UnitConverter.LoadImage and names the image through
    /// ConvertShapeFillPatternType. WriteLineStyle calls it only for patterned lines.
    /// </summary>
    protected virtual void WritePatternFill(XmlWriter writer, TextBoxShapeBase shape, WorkbookSerializer book, RelationsCollection relations)
    {
        if (writer == null) throw new ArgumentNullException(nameof(writer));
        if (shape == null) throw new ArgumentNullException(nameof(shape));
        if (book == null) throw new ArgumentNullException(nameof(book));
        if (relations == null) throw new ArgumentNullException(nameof(relations));

        GradientPatternType texture = shape.Line.Pattern;

        byte[] var_image = XlsShapeFill.GetResData("GradientPatternType" + ((int)texture).ToString());
        int offset = 25;      //skip 25 byte drawing info
        int data_length = var_image.Length - offset;
        byte[] temp = new byte[data_length];
        Array.Copy(var_image, offset, temp, 0, temp.Length);

        MemoryStream stream = new MemoryStream();
        XlsShapeFill.InitialFunction(stream, var_image);
        stream.Write(temp, 0, temp.Length);   //write data to MemoryStream

        Image var_pic = UnitConverter.LoadImage(stream);

        string name = texture.ToString();
        name = ConvertShapeFillPatternType(texture);

        string partString = book.AddImagePart(var_pic, null);
        string imageId = relations.GenerateRelationId();
        relations[imageId] = new RelationEntry('/' + partString, Relation.ImageRelationType);
        writer.WriteAttributeString("embed", XmlSerializationHelper.GetNamespaceByPrefix("r"), imageId);
        writer.WriteAttributeString("name", XmlSerializationHelper.GetNamespaceByPrefix("r"), name);
    }
    /// <summary>
    /// Sets FillType to SolidColor and leaves it that way, so the shape reports a solid fill after
    /// this call. It then writes alpha, re-applies the same picture and name through CustomPicture,
    /// and embeds the picture.
    /// </summary>
    protected virtual void SerializePictureFill(XmlWriter writer, TextBoxShapeBase shape, WorkbookSerializer book, RelationsCollection relations)
    {
        if (writer == null) throw new ArgumentNullException(nameof(writer));
        if (book == null) throw new ArgumentNullException(nameof(book));
        if (relations == null) throw new ArgumentNullException(nameof(relations));
        if (shape == null) throw new ArgumentNullException(nameof(shape));

        Image textureImage = shape.Fill.Picture;
        string pictureName = shape.Fill.PictureName;

        shape.Fill.FillType = ShapeFillType.SolidColor;
        writer.WriteAttributeString("alpha", FormatTransparency(shape.Fill.Transparency));
        shape.Fill.CustomPicture(textureImage, pictureName);
        WritePictureRelation(writer, shape, book, relations);
    }

    /// <summary>
    /// Writes tint and shade from TransparencyFrom and TransparencyTo, then angle attributes by
    /// style. Horizontal writes no ang attribute; Vertical writes -90, Diagonl_Up -135, and
    /// Diagonl_Down, From_Corner and From_Center -45. From_Corner also writes a nested pos element.
    /// </summary>
    protected virtual void WriteGradientStyle(XmlWriter writer, TextBoxShapeBase shape)
    {
        if (writer == null) throw new ArgumentNullException(nameof(writer));
        if (shape == null)  throw new ArgumentNullException(nameof(shape));

        writer.WriteAttributeString("tint", FormatTransparency(shape.Fill.TransparencyFrom));
        writer.WriteAttributeString("rotWithShape", "1");
        writer.WriteAttributeString("pos", "0");
        // Only shade is written with the "a" namespace; tint and the other attributes here carry
        // none.
        writer.WriteAttributeString("shade", XmlSerializationHelper.GetNamespaceByPrefix("a"), FormatTransparency(shape.Fill.TransparencyTo));
        double angle = 0;

        GradientStyleType gradientStyle = shape.Fill.GradientStyle;


        switch (gradientStyle)
        {
            case GradientStyleType.Horizontal:
                angle = 0;
                writer.WriteAttributeString("scaled", "");
                break;
            case GradientStyleType.Vertical:
                angle = -90;
                writer.WriteAttributeString("scaled", "");
                writer.WriteAttributeString("ang", angle.ToString());
                break;
            case GradientStyleType.Diagonl_Up:
                angle = -135;
                writer.WriteAttributeString("ang", angle.ToString());
                writer.WriteAttributeString("scaled", "");
                break;
            case GradientStyleType.Diagonl_Down:
                angle = -45;
                writer.WriteAttributeString("ang", angle.ToString());
                writer.WriteAttributeString("scaled", "");
                break;
            case GradientStyleType.From_Corner:
                angle = -45;
                writer.WriteAttributeString("ang", angle.ToString());
                writer.WriteAttributeString("scaled", "");
                writer.WriteStartElement("pos", XmlSerializationHelper.GetNamespaceByPrefix("a"));
                writer.WriteAttributeString("val", XmlSerializationHelper.GetNamespaceByPrefix("a"), "2700");
                writer.WriteAttributeString("scaled", "");
                writer.WriteEndElement();
                break;
            case GradientStyleType.From_Center:
                angle = -45;
                writer.WriteAttributeString("ang", angle.ToString());
                writer.WriteAttributeString("scaled", "");
                break;
            default:
                break;
        }

        GradientVariantsType gradientVatiant = shape.Fill.GradientVariant;
        // Variant 1 writes "100%", 3 writes "50%" and 4 writes "-50%"; variant 2 and unmatched
        // values write no val.
        switch (gradientVatiant)
        {
            case GradientVariantsType.ShadingVariants1:
                writer.WriteAttributeString("val", String.Concat(100, "%"));
                break;
            case GradientVariantsType.ShadingVariants2:
                break;
            case GradientVariantsType.ShadingVariants3:
                writer.WriteAttributeString("val", String.Concat(50, "%"));
                break;
            case GradientVariantsType.ShadingVariants4:
                writer.WriteAttributeString("val", String.Concat(-50, "%"));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Opens an ln element. A line without a pattern gets cap from the dash style, cmpd from the
    /// line style and val from the fore colour. A patterned line embeds the pattern image and then
    /// writes val. book and relations are checked only on the pattern path, so they may be null for
    /// plain lines.
    /// </summary>
    protected virtual void WriteLineStyle(XmlWriter writer, TextBoxShapeBase shape, WorkbookSerializer book, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(nameof(writer));
        }
        if (shape == null)
        {
            throw new ArgumentNullException(nameof(shape));
        }
        writer.WriteStartElement("ln", XmlSerializationHelper.GetNamespaceByPrefix("a"));

        if (!shape.Line.HasPattern)
        {
            writer.WriteAttributeString("cap", ConvertShapeDashLineStyleTypeToString(shape.Line.DashStyle));

            writer.WriteAttributeString("cmpd", ConvertShapeLineStyleTypeToString(shape.Line.Style));

            writer.WriteAttributeString("val", FormatColor(shape.Line.ForeColor));
        }
        else
        {
            WritePatternFill(writer, shape, book, relations);
            writer.WriteAttributeString("val", FormatColor(shape.Line.ForeColor));
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Inverts the transparency, scales it by 65536, truncates and appends PercentString. For
    /// example, 0.25 becomes 0.75 * 65536 = 49152; 0 gives 65536 and 1 gives 0.
    /// </summary>
    protected String FormatTransparency(Double transparency)
    {
        transparency = 1 - transparency;
        return String.Concat((int)(transparency * 65536), XlsShapeAspectRatio.PercentString);
    }

    protected string FormatColor(Color color)
    {
        // Color.ToArgb keeps alpha in the top 8 bits; this mask keeps only the low 24 RGB bits
        // before formatting.
        int rgb = color.ToArgb() & 16777215;
        return '#' + TrimLeadingZeros(rgb.ToString(XlsShapeAspectRatio.WidthToHeightAspectRatioString));
    }

    /// <summary>
    /// Removes one leading '0' per pass and stops at the first other character or once count
    /// reaches the shrinking length; "00FF80" becomes "FF80".
    /// </summary>
    protected string TrimLeadingZeros(string value)
    {
        int count = 0;
        while (count < value.Length)
        {
            if (!value.StartsWith("0"))
            {
                break;
            }
            value = value.Remove(0, 1);
            count++;
        }
        return value;
    }

    protected string ConvertShapeFillPresetGradientTypeToString(GradientPresetType presetType)
    {
        // A new ResourceManager is built on every call. GetString returns null when the enum
        // member name has no entry, and that null is returned to the caller.
        ResourceManager manager = new ResourceManager("MellaRio.Skins.ShapeGradientPresetType", typeof(ShapeXmlWriter).Assembly);
        return manager.GetString(presetType.ToString(), System.Globalization.CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Scales the degree by 255. Values up to 0.5 are truncated and larger values have 0.5 added
    /// before truncation. For example, 0.25 gives 63 (from 63.75), and 1.0 gives 255 (from 255.5).
    /// </summary>
    protected string ConvertShapeFillGradientDegreeToString(Double degree)
    {
        if (degree <= 0.5)
        {
            return String.Concat((int)(degree * 0xFF), XlsShapeAspectRatio.PercentString);
        }
        return String.Concat((int)(degree * 0xFF + 0.5), XlsShapeAspectRatio.PercentString);
    }


    protected String ConvertShapeFillPatternType(GradientPatternType patternType)
    {
        String result = null;
        result = patternType.ToString();
        // "Texture_ShingleAtLast" has 21 characters, so the first 20 characters of the member name
        // are dropped. A member name shorter than 20 characters makes String.Remove throw
        // ArgumentOutOfRangeException.
        result = result.Remove(0, GradientPatternType.Texture_ShingleAtLast.ToString().Length - 1);
        result = result.Replace('_', ' ');
        return result.Trim();
    }

    /// <summary>
    /// Builds the shared name map on first use, then scans keys and values in step; a Dictionary's
    /// Keys and Values enumerate in matching order. Returns the first name whose value equals type,
    /// or null when none does.
    /// </summary>
    protected String ConvertShapeLineStyleTypeToString(ShapeLineStyleType type)
    {
        String result = null;

        if (ShapeXmlHelper.MapOfShapeLineStyleByName == null)
        {
            ShapeXmlHelper.InitializeLineStyleMap();
        }

        Dictionary<String, ShapeLineStyleType>.KeyCollection keyCollection = ShapeXmlHelper.MapOfShapeLineStyleByName.Keys;
        Dictionary<String, ShapeLineStyleType>.ValueCollection valueCollection = ShapeXmlHelper.MapOfShapeLineStyleByName.Values;
        IEnumerator<String> keyIterator = keyCollection.GetEnumerator();
        IEnumerator<ShapeLineStyleType> valueIterator = valueCollection.GetEnumerator();

        while (keyIterator.MoveNext())
        {
            valueIterator.MoveNext();
            if (valueIterator.Current == type)
            {
                return keyIterator.Current;
            }
        }
        return result;
    }

    /// <summary>
    /// Uses the same lazy map and parallel key/value scan as the line-style lookup, here over the
    /// dash-style map; returns null when no name maps to type.
    /// </summary>
    protected String ConvertShapeDashLineStyleTypeToString(ShapeDashLineStyleType type)
    {
        String result = null;

        if (ShapeXmlHelper.MapOfShapeDashLineStyleByName == null)
        {
            ShapeXmlHelper.InitializeDashLineStyleMap();
        }

        Dictionary<String, ShapeDashLineStyleType>.KeyCollection keyCollection = ShapeXmlHelper.MapOfShapeDashLineStyleByName.Keys;
        Dictionary<String, ShapeDashLineStyleType>.ValueCollection valueCollection = ShapeXmlHelper.MapOfShapeDashLineStyleByName.Values;
        IEnumerator<String> keyIterator = keyCollection.GetEnumerator();
        IEnumerator<ShapeDashLineStyleType> valueIterator = valueCollection.GetEnumerator();

        while (keyIterator.MoveNext())
        {
            valueIterator.MoveNext();
            if (valueIterator.Current == type)
            {
                return keyIterator.Current;
            }
        }
        return result;
    }


    /// <summary>
    /// Compares with the Color equality operator, which also compares name and known-colour state,
    /// so a named colour and an ARGB colour with the same components are not equal.
    /// </summary>
    public static Boolean IsEmptyColor(Color color)
    {

        return color == DefaultColors.EmptyColor;
    }
}
