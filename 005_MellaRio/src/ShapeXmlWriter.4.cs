/*
 * Writes a picture shape as a "pic" element. SerializeShape opens the element, writes the shape's
 * ids and a style built from its position, size and visibility, then hands off to the base class
 * for the shape body and client data. SerializeShapeProperties adds transform, geometry and
 * flag-dependent child elements for bitmap shapes. SaveImage has the context's image manager
 * create an image file for the shape's blip, registers a relation to it and returns the new
 * relation id.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class ShapeXmlWriter : ShapeSerializerBase
{
    public override void SerializeShape(XmlWriter writer, XlsShape shape, WriteContext context, RelationsCollection keyPair)
    {
        string embedId, shapeId;
        List<string> shapeStyle;
        writer.WriteStartElement("pic", "");
        embedId = "#" + String.Format("", shape.InnerSpRecord.GetExcelShapeId());
        shapeId = String.Format("{0}", shape.ShapeId);
        writer.WriteAttributeString("", shapeId);
        writer.WriteAttributeString("", embedId);
        shapeStyle = new List<string>();
        // The style parts are gathered into a list first so the helper can write them together.
        SerializeStyle(shapeStyle, shape);
        ShapeWriterHelper.SerializeStyle(writer, shapeStyle);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        // The two border attributes are written only for shapes that have a border.
        if (shape.HasBorder)
        {
            writer.WriteAttributeString("", "");
            writer.WriteAttributeString("", "");
        }
        writer.WriteAttributeString("", "");
        writer.WriteStartElement("", "", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        // The shape body and then the client data must be written before the closing call below
        // ends the "pic" element.
        SerializeShape(writer, shape, context, string.Empty, true, keyPair);
        SerializeClientData(writer, shape, "");
        writer.WriteEndElement();
    }

    protected override void SerializeShapeProperties(XmlWriter writer, XlsShape shape)
    {
        XlsBitmapShape xlsPictureShapeBase;
        base.SerializeShapeProperties(writer, shape);
        writer.WriteElementString("xfrm", "", "");
        writer.WriteElementString("prstGeom", "", string.Empty);
        // The flags below are read through this cast, so the shape passed in must be an
        // XlsBitmapShape.
        xlsPictureShapeBase = shape as XlsBitmapShape;
        if (xlsPictureShapeBase.IsDDE)
            writer.WriteElementString("blipFill", "", null);
        if (xlsPictureShapeBase.IsCamera)
            writer.WriteElementString("", "", null);
        // Both a null and an empty RefRange skip the fillRect element.
        if (!String.IsNullOrEmpty(xlsPictureShapeBase.RefRange))
            writer.WriteElementString("fillRect", "", xlsPictureShapeBase.RefRange);
    }

    /// <summary>
    /// Appends left, top, width and height in that order, each converted to points, plus one more
    /// entry only when the shape is hidden.
    /// </summary>
    public static void SerializeStyle(List<string> keyPair, XlsShape shape)
    {
        keyPair.Add("");
        SerializeExtend(keyPair, "", shape.Left);
        SerializeExtend(keyPair, "", shape.Top);
        SerializeExtend(keyPair, "", shape.Width);
        SerializeExtend(keyPair, "", shape.Height);
        if (!shape.Visible)
            keyPair.Add("");
    }

    private static void SerializeExtend(List<string> keyPair, string name, int value)
    {
        // The value is converted to points and rounded to two decimals, so 12.3456 points becomes
        // 12.35.
        double pointValue = Math.Round(UnitConverter.ConvertUnits(value, MellaRio.MeasureUnits.Point), 2);
        keyPair.Add(String.Format("{0}:{1}", name, pointValue.ToString(new CultureInfo(""))));
    }

    protected override string SaveImage(XlsShape shape, WriteContext bsc, bool loaded, RelationsCollection keyPair)
    {
        Image image;
        int blipId;
        string embedId, outputFilename;
        XlsBitmapShape xlsPictureShapeBase;
        ImageFormat imgfmt;
        ChartReadContext ixr;
        if (shape == null)
            throw new ArgumentNullException("picture is null");
        xlsPictureShapeBase = shape as XlsBitmapShape;
        image = xlsPictureShapeBase.Picture;
        blipId = (int)xlsPictureShapeBase.BlipId;
        // A loaded image keeps its own format; any other image is saved as PNG.
        if (loaded)
            imgfmt = image.RawFormat;
        else
            imgfmt = ImageFormat.Png;
        ixr = bsc.GetImageManager();
        bsc.GetImageManager().SetImageFormat(imgfmt);
        // The file index is BlipId minus one, so blip 3 maps to index 2.
        outputFilename = ixr.CreateImageFile(blipId - 1);
        embedId = keyPair.GenerateRelationId();
        // A path without the "xl\/media" prefix gets a leading slash. A path with it has "\/"
        // replaced by "/", so "xl\/media/image1.png" becomes "xl/media/image1.png".
        if (!outputFilename.StartsWith("xl\\/media"))
        {
            keyPair[embedId] = new Relation(@"/" + outputFilename, "");
        }
        else
        {
            outputFilename = outputFilename.Replace(@"\/", "/");
            keyPair[embedId] = new Relation(outputFilename, "");
        }
        return embedId;
    }
}
