/*
 * Writes a spreadsheet shape's layout and appearance as XML through an XmlWriter: anchor position,
 * move and size flags, fill, gradient, texture, picture and line settings. The class is abstract,
 * so derived classes supply the public Serialize overloads and can override the virtual hooks.
 * SerializeElements writes the flags and the anchor, then calls the two-argument hook for extra
 * child elements. SerializeShapeFill opens one element and hands it to the fill helpers, which add
 * attributes to it. Image-based fills and patterned lines store an image through a ChartContext,
 * add an entry to a RelationsCollection and write the new relationship id as an attribute, and
 * some helpers temporarily or permanently change Fill.FillType on the shape.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Xml;

using MellaRio;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Collections;

using Resources = System.Resources;
using Drawing = System.Drawing;
using IO = System.IO;
using Globalization = System.Globalization;
using System.Drawing.Imaging;

internal abstract partial class ColorHelper3
{ 
    #region main nodes
    public const string FalseText = "f"; 
    public const string TrueText = "t"; 
    #endregion
    #region public methods
    /// <summary>
    /// Entry point for a whole shape; dataHolder and relations are taken here because the fill
    /// helpers need a ChartContext from the holder and a collection to record image relationships
    /// in.
    /// </summary>
    public abstract void Serialize(XmlWriter writer, XlsShape xlsShape, WorksheetDataHolder dataHolder, RelationsCollection relations);
    /// <summary>
    /// Second entry point, keyed by a Type rather than a shape instance; its behaviour is defined
    /// entirely by the derived class.
    /// </summary>
    public abstract void Serialize(XmlWriter writer, Type type);
    #endregion
    #region protected Methods


    /// <summary>
    /// Builds the eight-part anchor text in the order left column, left offset, top row, top
    /// offset, right column, right offset, bottom row, bottom offset. Each index is written as read
    /// from the anchor, while its offset is passed through shape.GetPosition with the index plus
    /// one and a flag that is true for columns and false for rows.
    /// </summary>
    protected static string GetAnchor(XlsShape shape)
    {
        ShapeAnchor anchor = shape.ClientAnchor;
        int left = anchor.GetLeftColumn();
        // The variable left is reused for all four indices, so each position must be computed
        // before left is reassigned on the following line.
        int x1 = shape.GetPosition(left + 1, anchor.GetDX1(), true);
        string x1Strv = left.ToString();
        string x1PosStrv = x1.ToString();
        left = anchor.GetRightColumn();
        int x2 = shape.GetPosition(left + 1, anchor.GetDX2(), true);
        string x2Strv = left.ToString();
        string x2PosStrv = x2.ToString();
        left = anchor.GetTopRow();
        int y1 = shape.GetPosition(left + 1, anchor.GetDY1(), false);
        string y1Strv = left.ToString();
        string y1PosStrv = y1.ToString();
        left = anchor.GetBottomRow();
        int y2 = shape.GetPosition(left + 1, anchor.GetDY2(), false);
        string y2Strv = left.ToString();
        string y2PosStrv = y2.ToString();
        const int INDENT = 12;
        // The separator between fields is the root path constant right-padded to at least 12
        // characters; PadRight leaves a longer string unchanged.
        string indent = RecordTableEnumerator.c_GlobalRootPath.PadRight(INDENT);
        // Field order here, not the order of computation above, decides the output: both x values
        // come first for the start corner, then y, then the end corner.
        string[] fields = new string[] {
            x1Strv, x1PosStrv, y1Strv, y1PosStrv, x2Strv, x2PosStrv, y2Strv, y2PosStrv,
        };
        string anchorStrv = string.Join(indent, fields);
        return anchorStrv;
    }
    /// <summary>
    /// Writes one wrapping element holding the compatibility attribute, two inverted flags, the
    /// anchor text and whatever the two-argument overload adds. Throws ArgumentNullException for a
    /// null writer or shape before anything is written.
    /// </summary>
    protected void SerializeElements(XmlWriter writer, XlsShape xlsShape, string compatibility)
    {

        const int ERROR_CODE = 4;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (xlsShape == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        writer.WriteStartElement(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
        {
            // The attribute has to be written before any child element, because XmlWriter rejects
            // attributes once element content has started.
            writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, compatibility);
            // The flags are written inverted, so a shape that moves with its cells produces
            // "False"; bool.ToString gives "True" or "False".
            writer.WriteElementString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue, (!xlsShape.IsMoveWithCell).ToString());
            writer.WriteElementString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue, (!xlsShape.IsSizeWithCell).ToString());
        }
        string anchor = GetAnchor(xlsShape);
        writer.WriteElementString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue, anchor);
        // Hook for derived classes to add child elements inside the same wrapper; the base version
        // writes nothing, and it must run before the closing call below.
        SerializeElements(writer, xlsShape);




        writer.WriteEndElement();
    }
    protected virtual void SerializeElements(XmlWriter writer, XlsShape xlsShape)
    {
    }
    /// <summary>
    /// Writes a single fill element for the shape and fills its attributes by fill type. A shape
    /// without a fill produces no element at all; an unlisted fill type produces an empty element.
    /// </summary>
    protected virtual void SerializeShapeFill(XmlWriter writer, XlsShape xlsShape, WorksheetDataHolder dataHolder, RelationsCollection relations)
    {
        const int ERROR_CODE = 17;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (xlsShape == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (!xlsShape.HasFill)
            return;
        // The shape is cast with as, so the fill members below are read from the TextBoxShapeBase
        // view of the same object.
        TextBoxShapeBase textBoxShape = xlsShape as TextBoxShapeBase;
        writer.WriteStartElement(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
        ShapeFillType fillType = textBoxShape.Fill.FillType;
        switch (fillType)
        {
            case ShapeFillType.SolidColor:
                {
                    SerializeSoildFillProperty(writer, textBoxShape);
                }
                break;
            case ShapeFillType.Pattern:
                {
                    // Pattern, texture and picture fills fetch a ChartContext because they store
                    // an image part; solid and gradient fills do not touch dataHolder.
                    ChartContext part = dataHolder.GetChartContext();
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
                    // Background colour is written before foreground colour, and both go through
                    // FormatColor, so alpha is dropped.
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, FormatColor(textBoxShape.Fill.BackColor));
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, FormatColor(textBoxShape.Fill.ForeColor));
                    WritePatternFill(writer, textBoxShape, part, relations);
                    WriteFillTransparency(writer, textBoxShape);
                }
                break;
            case ShapeFillType.Texture:
                {
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
                    ChartContext part = dataHolder.GetChartContext();
                    WriteTextureFill(writer, textBoxShape, part, relations);
                    WriteFillTransparency(writer, textBoxShape);
                }
                break;
            case ShapeFillType.Picture:
                {
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
                    ChartContext part = dataHolder.GetChartContext();
                    // The picture path writes its own transparency inside
                    // SerializeSoildFillPicture, unlike pattern and texture, which call
                    // WriteFillTransparency afterwards.
                    SerializeSoildFillPicture(writer, textBoxShape, part, relations);
                }
                break;
            case ShapeFillType.Gradient:
                {
                    WriteGradientFill(writer, textBoxShape);
                }
                break;
            default:
                break;
        }
        // The element is closed for every fill type, including the default case, so the opening
        // and closing calls always pair up.
        writer.WriteEndElement();
    }
    /// <summary>
    /// Solid fill: writes the foreground colour only when it is not the automatic colour, then
    /// always writes the transparency attributes.
    /// </summary>
    protected virtual void SerializeSoildFillProperty(XmlWriter writer, TextBoxShapeBase textBoxShape)
    {

        const int ERROR_CODE = 11;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (textBoxShape == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());

        // An automatic colour is left out entirely rather than written as a value, so the reader's
        // default applies.
        if (!IsAutomatic(textBoxShape.Fill.ForeColor))
            writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, FormatColor(textBoxShape.Fill.ForeColor));
        WriteFillTransparency(writer, textBoxShape);
    }
    /// <summary>
    /// Gradient fill: the attributes depend on the colour mode, and then the shared gradient
    /// attributes are always appended by SerializegradientFillExtLst. For an unlisted colour mode
    /// only those shared attributes are written.
    /// </summary>
    protected virtual void WriteGradientFill(XmlWriter writer, TextBoxShapeBase textBoxShape)
    {
        const int ERROR_CODE = 0;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (textBoxShape == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        switch (textBoxShape.Fill.GradientColorType)
        {
            case GradientColorType.OneColor:
                {
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, FormatColor(textBoxShape.Fill.BackColor));
                    // In one-colour mode the darkness comes from GradientDegree, turned into a
                    // 0–255 based number by GetShapeFillGradientVariant.
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, GetShapeFillGradientVariant(textBoxShape.Fill.GradientDegree));
                    break;
                }
            case GradientColorType.TwoColor:
                {
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, FormatColor(textBoxShape.Fill.BackColor));
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, FormatColor(textBoxShape.Fill.ForeColor));
                    break;
                }
            case GradientColorType.Preset:
                {
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
                    // The preset name comes from a resource lookup keyed by the enum member's
                    // name, so it can be null when no resource entry exists.
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, GetShapeFillGradientPresetType(textBoxShape.Fill.PresetGradientType));
                    break;
                }
            default:
                break;
        }
        SerializegradientFillExtLst(writer, textBoxShape);
    }
    /// <summary>
    /// Texture fill: built-in textures are rebuilt from embedded resource bytes, while a
    /// user-defined texture reuses the picture already held on the fill. Throws
    /// ArgumentNullException for any null argument.
    /// </summary>
    protected virtual void WriteTextureFill(XmlWriter writer, TextBoxShapeBase textBoxShape, ChartContext part, RelationsCollection relations)
    {

        const int ERROR_CODE = 14;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (textBoxShape == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (part == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (relations == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());

        GradientTextureType gradientTextureType = textBoxShape.Fill.Texture;
        const int EXTRA_DATA_LENGTH = 25;
        // Every texture other than UserDefined is read from resources keyed by the constant
        // followed by the enum's integer value.
        if (gradientTextureType != GradientTextureType.UserDefined)
        {
            byte[] imageData = XlsShapeFill.GetResData(RecordTableEnumerator.c_emptyValue + ((int)gradientTextureType));
            // Takes every byte after the first 25 of the resource data; resource data shorter than
            // 25 bytes gives a negative array size, and the array creation then throws
            // OverflowException.
            byte[] extraArr = new byte[imageData.Length - EXTRA_DATA_LENGTH];
            Array.Copy(imageData, EXTRA_DATA_LENGTH, extraArr, 0, extraArr.Length);

            var ms = new IO::MemoryStream();
            // The stream gets whatever XlsShapeFill.Copy writes from the full data, followed by
            // the bytes after the first 25, and the image is then decoded from this combined
            // stream.
            XlsShapeFill.Copy(ms, imageData);
            ms.Write(extraArr, 0, extraArr.Length);
            // The true arguments ask GDI+ to use embedded colour management and to validate the
            // image data, so bad resource bytes fail here with an exception.
            Drawing::Image image = Drawing::Image.FromStream(ms, true, true);
            string name = gradientTextureType.ToString();
            // Underscores in the enum name become spaces and outer spaces are trimmed, so a member
            // named A_B is written as "A B".
            name = name.Replace('_', ' ').Trim();
            // GenerateRelationId on the part stores the image and returns a part name, while the
            // collection's GenerateRelationId returns a fresh id that is then mapped to that name
            // prefixed with '/'.
            string partName = part.GenerateRelationId(image, null);
            string picRelationId = relations.GenerateRelationId();
            relations[picRelationId] = new RelationEntry('/' + partName, RecordTableEnumerator.c_emptyValue);
            writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue, picRelationId);
            writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue, name);
        }
        else
        {
            Drawing::Image image = textBoxShape.Fill.Picture;
            string picName = textBoxShape.Fill.PictureName;
            // A user-defined texture is passed through CustomTexture with its current picture and
            // name before SerializeFillProperty reads them back to write the relationship.
            textBoxShape.Fill.CustomTexture(image, picName);
            SerializeFillProperty(writer, textBoxShape, part, relations);
        }

    }
    /// <summary>
    /// Appends the gradient attributes shared by all colour modes: start transparency, two fixed
    /// attributes, end transparency, then angle-related attributes by gradient style and a
    /// focus-related value by variant.
    /// </summary>
    protected void SerializegradientFillExtLst(XmlWriter writer, TextBoxShapeBase textBoxShape)
    {
        const int ERROR_CODE = 6;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (textBoxShape == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        // Both ends use FormatTransparency, so a TransparencyFrom of 0.25 becomes 49152 and a
        // TransparencyTo of 0 becomes 65536.
        writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, FormatTransparency(textBoxShape.Fill.TransparencyFrom));
        writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
        writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
        writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue, FormatTransparency(textBoxShape.Fill.TransparencyTo));
        switch (textBoxShape.Fill.GradientStyle)
        {
            case GradientStyleType.Horizontal:
                {
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
                    break;
                }
            case GradientStyleType.Vertical:
                {
                    // Vertical uses -90 degrees; double.ToString uses the current culture, which
                    // is harmless here because whole numbers have no decimal separator.
                    double num = -90.0;
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, num.ToString());
                    break;
                }
            case GradientStyleType.Diagonl_Up:
                {
                    // Diagonal up uses -135 degrees, while diagonal down, from corner and from
                    // center all use -45 degrees; for these styles the angle attribute comes
                    // before the fixed attribute, unlike the vertical case.
                    double val = -135.0;
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, val.ToString());
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
                    break;
                }
            case GradientStyleType.Diagonl_Down:
                {
                    double val = -45.0;
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, val.ToString());
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
                    break;
                }
            case GradientStyleType.From_Corner:
                {
                    double val = -45.0;
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, val.ToString());
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
                    // From corner is the only style that also writes a nested child element,
                    // opened and closed inside this case.
                    writer.WriteStartElement(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
                    writer.WriteEndElement();
                    break;
                }
            case GradientStyleType.From_Center:
                {
                    double val = -45.0;
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, val.ToString());
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
                    break;
                }
            default:
                break;
        }
        // The variant picks a signed offset: variant 1 writes 100, variant 3 writes 50, variant 4
        // writes -50, and variant 2 writes no attribute, leaving the reader's default.
        switch (textBoxShape.Fill.GradientVariant)
        {
            case GradientVariantsType.ShadingVariants1:
                {
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, (100 + RecordTableEnumerator.c_emptyValue));
                    break;
                }
            case GradientVariantsType.ShadingVariants2:
                {
                    break;
                }
            case GradientVariantsType.ShadingVariants3:
                {
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, (50 + RecordTableEnumerator.c_emptyValue));
                    break;
                }
            case GradientVariantsType.ShadingVariants4:
                {
                    writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, (-50 + RecordTableEnumerator.c_emptyValue));
                    break;
                }
            default:
                break;
        }
    }
    /// <summary>
    /// Writes the overall fill transparency plus two fixed attributes on the currently open
    /// element.
    /// </summary>
    protected virtual void WriteFillTransparency(XmlWriter writer, TextBoxShapeBase textBoxShape)
    {
        const int ERROR_CODE = 3;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (textBoxShape == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());

        var type = textBoxShape.Fill.FillType;
        // Transparency is read while FillType is SolidColor, and the original type is put back
        // right after, so callers keep their fill type once this method returns normally.
        textBoxShape.Fill.FillType = ShapeFillType.SolidColor;
        writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, FormatTransparency(textBoxShape.Fill.Transparency));
        textBoxShape.Fill.FillType = type;
        writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
        writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
    }
    /// <summary>
    /// Picture fill: writes transparency, then the image relationship and picture name through
    /// SerializeFillProperty. Throws ArgumentNullException for any null argument.
    /// </summary>
    protected virtual void SerializeSoildFillPicture(XmlWriter writer, TextBoxShapeBase textBoxShape, ChartContext part, RelationsCollection relations)
    {

        const int ERROR_CODE = 0;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (part == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (relations == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (textBoxShape == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        {
            // The image and name are captured before FillType is changed, so they come from the
            // fill as it was on entry.
            Drawing::Image image = textBoxShape.Fill.Picture;
            string picName = textBoxShape.Fill.PictureName;
            // Unlike WriteFillTransparency, the type is not restored here, and the following
            // CustomPicture call is given the captured image and name again before serialization.
            textBoxShape.Fill.FillType = ShapeFillType.SolidColor;
            writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, FormatTransparency(textBoxShape.Fill.Transparency));
            textBoxShape.Fill.CustomPicture(image, picName);
            SerializeFillProperty(writer, textBoxShape, part, relations);
        }

    }
    /// <summary>
    /// Stores the fill's picture as a part, records a relationship from a new id to '/' plus the
    /// part name, and writes the id and the picture name as attributes. Requires writer, part,
    /// relations and shape to be non-null.
    /// </summary>
    protected virtual void SerializeFillProperty(XmlWriter writer, TextBoxShapeBase textBoxShape, ChartContext part, RelationsCollection relations)
    {
        const int ERROR_CODE = 19;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (part == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (relations == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (textBoxShape == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        Drawing::Image image = textBoxShape.Fill.Picture;
        string picName = textBoxShape.Fill.PictureName;

        string partName = part.GenerateRelationId(image, null);
        string picRelationId = relations.GenerateRelationId();
        // Assigning through the indexer maps the freshly generated id to its target; the id must
        // be generated first so the written attribute and the collection entry match.
        relations[picRelationId] = new RelationEntry('/' + partName, RecordTableEnumerator.c_emptyValue);
        writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue, picRelationId);
        writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue, picName);
    }
    /// <summary>
    /// Writes one line element for the shape. A plain line gets dash style, line style and colour
    /// attributes; a patterned line gets the pattern image relationship followed by the colour.
    /// </summary>
    protected virtual void WriteLine(XmlWriter writer, TextBoxShapeBase textBoxShape, ChartContext part, RelationsCollection relations)
    {

        const int ERROR_CODE = 4;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (textBoxShape == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        writer.WriteStartElement(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue);
        // part and relations are not checked here, so they may be null for plain lines, but a
        // patterned line passes them to WriteLinePattern, which throws if either is null.
        if (!textBoxShape.Line.HasPattern)
        {
            writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, GetShapeDashStyle(textBoxShape.Line.DashStyle));
            writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, GetShapeLineStyle(textBoxShape.Line.Style));
            // FormatColor already returns text starting with '#', and another '#' is placed in
            // front of it here.
            writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, '#' + FormatColor(textBoxShape.Line.ForeColor));
        }
        else
        {
            WriteLinePattern(writer, textBoxShape, part, relations);
            writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, '#' + FormatColor(textBoxShape.Line.ForeColor));
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Loads the line pattern image from embedded resources keyed by the constant followed by the
    /// pattern's integer value, stores it as a part and writes the relationship id and display
    /// name.
    /// </summary>
    protected virtual void WriteLinePattern(XmlWriter writer, TextBoxShapeBase textBoxShape,
       ChartContext part, RelationsCollection relations)
    {
        const int ERROR_CODE = 11;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (textBoxShape == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (part == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        if (relations == null)
            throw new ArgumentNullException(RecordTableEnumerator.c_GlobalRootPath, ERROR_CODE.ToString());
        GradientPatternType gradientPatternType = textBoxShape.Line.Pattern;
        {
            const int EXTRA_DATA_LENGTH = 25;
            byte[] imageData = XlsShapeFill.GetResData(RecordTableEnumerator.c_emptyValue + ((int)gradientPatternType));
            // Same layout handling as for textures: the bytes after the first 25 are appended
            // after what Copy writes, and data shorter than 25 bytes makes the array creation
            // throw OverflowException.
            byte[] extraArr = new byte[imageData.Length - EXTRA_DATA_LENGTH];
            Array.Copy(imageData, EXTRA_DATA_LENGTH, extraArr, 0, extraArr.Length);
            var ms = new IO::MemoryStream();
            XlsShapeFill.Copy(ms, imageData);
            ms.Write(extraArr, 0, extraArr.Length);
            // Decoding goes through UnitConverter.LoadImage here, while textures use
            // Image.FromStream.
            Drawing::Image image = UnitConverter.LoadImage(ms);
            string name = gradientPatternType.ToString();
            // The written name comes from GetShapeFillGradientPattrenType, which replaces the
            // plain ToString value assigned just above.
            name = GetShapeFillGradientPattrenType(gradientPatternType);
            string partName = part.GenerateRelationId(image, null);
            string picRelationId = relations.GenerateRelationId();
            relations[picRelationId] = new RelationEntry('/' + partName, RecordTableEnumerator.c_emptyValue);
            writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue, picRelationId);
            writer.WriteAttributeString(RecordTableEnumerator.c_emptyValue, RecordTableEnumerator.c_emptyValue, name);
        }
    }
    #endregion

    #region private Methods

    /// <summary>
    /// Converts a 0–1 degree to an integer scaled by 255, rounding above 0.5 and truncating
    /// otherwise, then wraps it with the constant on both sides.
    /// </summary>
    protected string GetShapeFillGradientVariant(Double degree)
    {
        string variant = null;
        // Example: 0.75 gives 191.25 plus 0.5, truncated to 191; 0.25 gives 63.75 truncated to 63,
        // where rounding would have given 64. Exactly 0.5 takes the truncating branch and gives
        // 127.
        if (degree > 0.5)
        {
            variant = RecordTableEnumerator.c_emptyValue;
            variant = variant + (int)(degree * 255 + 0.5);
            variant += RecordTableEnumerator.c_emptyValue;
        }
        else
        {
            variant = RecordTableEnumerator.c_emptyValue;
            variant = variant + (int)(degree * 255);
            variant += RecordTableEnumerator.c_emptyValue;
        }
        return variant;
    }
    /// <summary>
    /// Formats a colour as '#' plus uppercase hex of its red, green and blue parts, with some
    /// leading zeros removed.
    /// </summary>
    protected string FormatColor(Drawing.Color color)
    {
        // Masking with 0xffffff drops the alpha byte, so transparency in the Color itself never
        // reaches the output.
        int rgb = color.ToArgb() & 0xffffff;
        // Example: opaque pure green is 0xFF00FF00, masked to 0x00FF00, printed as "00FF00",
        // trimmed to "FF00", and returned as "#FF00".
        return '#' + GetHexNoneZero(rgb.ToString("X6"));
    }
    /// <summary>
    /// Looks up the preset gradient's text by the enum member name in the current UI culture's
    /// resources; a missing key yields null.
    /// </summary>
    protected string GetShapeFillGradientPresetType(GradientPresetType gradientPresetType)
    {
        // A new ResourceManager is created on every call, bound to the assembly that contains
        // ShapeXmlWriter.
        Resources.ResourceManager resourceManager = new Resources.ResourceManager(RecordTableEnumerator.c_emptyValue, typeof(ShapeXmlWriter).Assembly);
        return resourceManager.GetString(gradientPresetType.ToString(), Globalization.CultureInfo.CurrentCulture);
    }
    /// <summary>
    /// Makes a display name from the pattern enum name: removes as many leading characters as the
    /// constant's length minus one, turns underscores into spaces and trims the ends.
    /// </summary>
    protected string GetShapeFillGradientPattrenType(GradientPatternType gradientPatternType)
    {
        string shapeFillTextureType = null;
        shapeFillTextureType = gradientPatternType.ToString();
        const int CUT_POINT = 1;
        shapeFillTextureType = shapeFillTextureType.Remove(0, RecordTableEnumerator.c_emptyValue.Length - CUT_POINT);
        shapeFillTextureType = shapeFillTextureType.Replace('_', ' ');
        return shapeFillTextureType.Trim();
    }
    /// <summary>
    /// Converts transparency to opacity in 1/65536 units, truncating toward zero. Example: 0.25
    /// gives 0.75 * 65536 = 49152, and 0 gives 65536.
    /// </summary>
    protected string FormatTransparency(double transparency)
    {
        transparency = 1 - transparency;
        return ((int)(transparency * 65536)) + RecordTableEnumerator.c_emptyValue;
    }
    /// <summary>
    /// Removes one leading '0' on each loop pass, stopping at the first other character or when the
    /// counter reaches the shortened string's length.
    /// </summary>
    protected string GetHexNoneZero(string numstr)
    {
        int i;
        // Example: "00FF00" loses one zero at i = 0 and another at i = 1, then stops because
        // "FF00" does not start with '0'.
        for (i = 0; i < numstr.Length; i++)
        {
            if (!numstr.StartsWith("0"))
                break;
            else
                numstr = numstr.Remove(0, 1);
        }
        return numstr;
    }
    /// <summary>
    /// Reverse lookup from a dash style value to its name in the shared dictionary, initialising
    /// the dictionary on first use; returns null when no entry matches.
    /// </summary>
    protected string GetShapeDashStyle(ShapeDashLineStyleType border)
    {
        if (ShapeAttributeReader.DashLineStyles == null)
            ShapeAttributeReader.InitDashLineStyles();
        // Keys and Values are walked side by side, pairing the n-th key with the n-th value, and
        // the first key whose value matches is returned, so a value shared by several keys
        // resolves to the first one met.
        using (IEnumerator<string> nameEnumerator = ShapeAttributeReader.DashLineStyles.Keys.GetEnumerator())
        using (IEnumerator<ShapeDashLineStyleType> borderEnumerator = ShapeAttributeReader.DashLineStyles.Values.GetEnumerator())
        {
            while (true)
            {
                bool nameFetched = nameEnumerator.MoveNext();
                bool borderFetched = borderEnumerator.MoveNext();
                // Stops without a result if one enumerator runs out before the other, rather than
                // pairing mismatched entries.
                if (nameFetched != borderFetched)
                    // Not same sizes
                    break;
                if (!(nameFetched && borderFetched))
                    // Reached end, not found
                    break;
                ShapeDashLineStyleType borderData = borderEnumerator.Current;
                if (borderData == border)
                    return nameEnumerator.Current;
            }
        }
        return null;
    }
    /// <summary>
    /// Same parallel key/value search as GetShapeDashStyle, but over the line style dictionary,
    /// with the same lazy initialisation and null result when nothing matches.
    /// </summary>
    protected string GetShapeLineStyle(ShapeLineStyleType border)
    {
        if (ShapeAttributeReader.LineStyles == null)
            ShapeAttributeReader.InitLineStyles();
        using (IEnumerator<string> nameEnumerator = ShapeAttributeReader.LineStyles.Keys.GetEnumerator())
        using (IEnumerator<ShapeLineStyleType> borderEnumerator = ShapeAttributeReader.LineStyles.Values.GetEnumerator())
        {
            while (true)
            {
                bool nameFetched = nameEnumerator.MoveNext();
                bool borderFetched = borderEnumerator.MoveNext();
                if (nameFetched != borderFetched)
                    // Not same sizes
                    break;
                if (!(nameFetched && borderFetched))
                    // Reached end, not found
                    break;
                ShapeLineStyleType borderData = borderEnumerator.Current;
                if (borderData == border)
                    return nameEnumerator.Current;
            }
        }
        return null;
    }

    /// <summary>
    /// Compares with the automatic colour using Color equality, which also compares the name and
    /// known-colour state, so a colour with the same ARGB value but built differently may not count
    /// as automatic.
    /// </summary>
    public static bool IsAutomatic(Drawing.Color color)
    {
        return (color == ColorConstants.AutomaticColor);
    }

    #endregion
}
