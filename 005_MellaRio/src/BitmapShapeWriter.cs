/*
 * Writes a bitmap shape as XML and stores its picture through the data holder's chart context. The
 * per-shape override opens an element and writes the shape's name and a "#"-prefixed id. It then
 * hands the names gathered by ShapeXmlSerializer to ShapeXmlWriter and writes a blip fill through
 * WriteBlipFill. WriteBlipFill emits optional gain, black level and crop attributes plus a
 * relation id. AddImageRelation gets that id by asking the context for an image path and recording
 * a new entry in the relations collection. A separate override writes a fixed, type-level
 * definition that reads no shape.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;
using System.Drawing.Imaging;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet;

internal class BitmapShapeWriter : ColorHelper3
{
    /// <summary>
    /// Twelve entries; the type-level override writes one child element per entry, in this order.
    /// </summary>
    private static string[] itemValues = new string[12] { "", "", "", "", "", "", "", "", "", "", "", "" };

    public override void __n5feceb66ffc86f38d952786c(XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetDataHolder dataHolder, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(nameof(writer));
        }

        if (shape == null)
        {
            throw new ArgumentNullException(nameof(shape));
        }

        // shapeId joins "#" with the formatted value taken from the shape's inner record.
        string shapeId = "#" + string.Format("", shape.InnerSpRecord.fff());

        A_0_WriteStart(writer);

        // These attributes must come straight after the start element, because XmlWriter rejects
        // attributes once child content such as the names or the blip fill has been written.
        writer.WriteAttributeString("", shape.Name);
        writer.WriteAttributeString("", shapeId);

        // The shape must be an XlsBitmapShape; for any other shape the cast throws
        // InvalidCastException.
        XlsBitmapShape str = (XlsBitmapShape)shape;
        var image = str.Picture;

        var wsetup = str.Worksheet.PageSetupBase;

        List<string> names = new List<string>();

        // Names are first collected from the shape into the list and only then written, so
        // ShapeXmlWriter sees the complete list.
        ShapeXmlSerializer.__n5feceb66ffc86f38d952786c(names, shape);

        ShapeXmlWriter.__n5feceb66ffc86f38d952786c(writer, names);

        // No extra id is passed and PNG is forced, so the picture is stored as PNG whatever its
        // own format; the relation goes into the collection returned by dataHolder.uyd().
        WriteBlipFill(writer, shape, dataHolder, null, true, dataHolder.uyd());

        // Closes the element opened by A_0_WriteStart.
        writer.WriteEndElement();
    }

    private static void A_0_WriteStart(XmlWriter writer)
    {
        writer.WriteStartElement("", "");
    }

    /// <summary>
    /// Output is identical on every call because shapeType is not read; 75 is written both as
    /// formatted text and as a plain number.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(XmlWriter writer, System.Type shapeType)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(nameof(writer));
        }

        writer.WriteStartElement("", "");
        string sizeText = string.Format("", 75);
        writer.WriteAttributeString("", sizeText);
        writer.WriteAttributeString("", "");
        int size = 75;
        writer.WriteAttributeString("", "", size.ToString());
        writer.WriteAttributeString("", "", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");

        writer.WriteStartElement("", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();

        writer.WriteStartElement("", "");
        for (int index = 0; index < itemValues.Length; index++)
        {
            writer.WriteStartElement("", "");
            writer.WriteAttributeString("", itemValues[index]);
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

        // Closes the outermost element; each inner element is closed right after its own
        // attributes and children.
        writer.WriteEndElement();
    }

    /// <summary>
    /// usePng chooses between PNG and the picture's own format, and a non-null extraId adds one
    /// more attribute after the relation id. Shapes that are not XlsBitmapShape get only the
    /// relation attribute, with no gain, black level or crop.
    /// </summary>
    internal void WriteBlipFill(XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetDataHolder dataHolder, string extraId, bool usePng, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(nameof(writer));
        }
        if (shape == null)
        {
            throw new ArgumentNullException(nameof(shape));
        }

        writer.WriteStartElement("", "");

        if (shape is XlsBitmapShape)
        {
            XlsBitmapShape bitmapShape = shape as XlsBitmapShape;

            if (bitmapShape.Gain != null)
            {
                writer.WriteAttributeString("", bitmapShape.Gain);
            }

            if (bitmapShape.Blacklevel != null)
            {
                writer.WriteAttributeString("", bitmapShape.Blacklevel);
            }

            // Each crop offset is scaled to two thirds, so 300 becomes 200, and is written only
            // when the result is positive; a zero or negative crop leaves its attribute out.
            var cropTopOffset = bitmapShape.CropTopOffset * 2 / 3;
            if (cropTopOffset > 0)
            {
                writer.WriteAttributeString("", cropTopOffset.ToString(CultureInfo.InvariantCulture) + "");
            }

            var cropBottomOffset = (bitmapShape.CropBottomOffset * 2) / 3;
            if (cropBottomOffset > 0)
            {
                writer.WriteAttributeString("", cropBottomOffset.ToString(CultureInfo.InvariantCulture) + "");
            }

            var cropLeftOffset = (bitmapShape.CropLeftOffset * 2) / 3;
            if (cropLeftOffset > 0)
            {
                writer.WriteAttributeString("", cropLeftOffset.ToString(CultureInfo.InvariantCulture) + "");
            }

            var cropRightOffset = (bitmapShape.CropRightOffset * 2) / 3;
            if (cropRightOffset > 0)
            {
                writer.WriteAttributeString("", cropRightOffset.ToString(CultureInfo.InvariantCulture) + "");
            }
        }

        // This is called while the element is still open, so the returned id lands as an attribute
        // on it. Each call asks for an image path again and adds a new relation under a freshly
        // generated id.
        var value = AddImageRelation(shape, dataHolder, usePng, relations);
        writer.WriteAttributeString("", "", value);

        if (extraId != null)
        {
            writer.WriteAttributeString("", "", extraId);
        }

        writer.WriteEndElement();
    }

    #region Helpers

    /// <summary>
    /// Uses PNG when usePng is true, otherwise the picture's RawFormat. The format is first passed
    /// to the context's almz, then almy returns the image path, and the relation target is that
    /// path with a leading "/". The shape must be an XlsBitmapShape.
    /// </summary>
    protected virtual string AddImageRelation(MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetDataHolder dataHolder, bool usePng, RelationsCollection relations)
    {
        System.Drawing.Image image;
        if (shape == null)
        {
            throw new ArgumentNullException(nameof(shape));
        }

        var bitmapShape = shape as XlsBitmapShape;

        image = bitmapShape.Picture;

        ImageFormat rawFormat;
        if (usePng)
        {
            rawFormat = ImageFormat.Png;
        }
        else
        {
            rawFormat = image.RawFormat;
        }

        ImageFormat format = rawFormat;
        ChartContext context = dataHolder.uxu();
        dataHolder.uxu().almz(format);
        string imagePath = context.almy(image, format, null);
        string relationId = relations.GenerateRelationId();

        // The indexer stores the entry under the id just generated.
        relations[relationId] = new RelationEntry("/" + imagePath, "");

        return relationId;
    }


    /// <summary>
    /// Shorthand that keeps the picture's own format and records the relation in dataHolder.uyd().
    /// </summary>
    private string AddImageRelation(MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetDataHolder dataHolder)
    {
        if (shape == null)
        {
            throw new ArgumentNullException(nameof(shape));
        }
        return AddImageRelation(shape, dataHolder, false, dataHolder.uyd());
    }

    #endregion
}
