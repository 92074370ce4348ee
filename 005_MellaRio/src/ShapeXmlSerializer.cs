/*
 * Writes a bitmap shape as one XML element, with its attributes, properties, inner records and
 * child nodes. Serialize opens the element and sets two ids, one from the shape id and one from
 * the inner record. It turns position, size and visibility into formatted strings through
 * ProcessShapeProperties and hands them to ShapeXmlWriter. Then it writes fixed attributes, a
 * child element and the child shape nodes before closing. GetBitmapRelationId maps the picture's
 * blip id to a file name and registers it under a new relation id.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing.Imaging;
using System.Drawing;
using System.Globalization;

using MellaRio;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;

using RelationsCollection = MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Class that serializes bitmap shape nodes.
/// </summary>
internal class ShapeXmlSerializer : BitmapShapeWriter
{
    #region Methods

    /// <summary>
    /// The element opened here stays open while attributes, properties and children are written,
    /// and is closed by the final WriteEndElement.
    /// </summary>
    public override void Serialize(XmlWriter writer, XlsShape shape, WorksheetDataHolder converter,
        RelationsCollection relations)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 21), RecordTableEnumerator.b("", 21));
        string imageRelationId = '#' + String.Format(RecordTableEnumerator.b("", 21), shape.InnerSpRecord.fff());
        // For example, ShapeId 5 gives "#5".
        string fillolorString = String.Format("#{0}", shape.ShapeId);

        writer.WriteAttributeString(RecordTableEnumerator.b("", 21), fillolorString);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 21), imageRelationId);
        List<String> listString = new List<string>();
        ProcessShapeProperties(listString, shape);
        ShapeXmlWriter.Serialize(writer, listString);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 22), RecordTableEnumerator.b("", 21));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 20));
        // Only bordered shapes get the two extra attributes.
        if (shape.HasBorder)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 20));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 20));
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 20));
        // This child element gets one attribute and is closed at once, so the child nodes below go
        // into the outer element.
        writer.WriteStartElement(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 20), null);

        writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 20));

        writer.WriteEndElement();
        // Both overloads run in this order; the first gets an empty string, true and the relation
        // collection.
        SerializeChildrenShapeNodes(writer, shape, converter, string.Empty, true,relations);
        SerializeChildrenShapeNodes(writer, shape, RecordTableEnumerator.b("", 27));

        writer.WriteEndElement();
    }

    /// <summary>
    /// Base-class output comes first, then the fixed elements and the optional ones below.
    /// </summary>
    protected override void ProcessInnerRecord(XmlWriter writer, XlsShape shape)
    {
        base.ProcessInnerRecord(writer, shape);

        writer.WriteElementString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        writer.WriteElementString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 17), string.Empty);

        // The shape must be an XlsBitmapShape; the members below are read with no null check.
        XlsBitmapShape bitmapShape = shape as XlsBitmapShape;

        if (bitmapShape.IsDDE)
            writer.WriteElementString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 17), null);

        if (bitmapShape.IsCamera)
            writer.WriteElementString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 17), null);

        // A null or empty RefRange writes no element.
        if (!String.IsNullOrEmpty(bitmapShape.RefRange))
            writer.WriteElementString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 17), bitmapShape.RefRange);
    }

    /// <summary>
    /// Entries are added in a fixed order: one leading entry, then left, top, width and height, and
    /// one last entry only when the shape is hidden.
    /// </summary>
    public static void ProcessShapeProperties(List<string> list, XlsShape shape)
    {
        list.Add(RecordTableEnumerator.b("", 24));
        ProcessSingleShapeProperty(list, RecordTableEnumerator.b("", 24), shape.Left);
        ProcessSingleShapeProperty(list, RecordTableEnumerator.b("", 24), shape.Top);
        ProcessSingleShapeProperty(list, RecordTableEnumerator.b("", 24), shape.Width);
        ProcessSingleShapeProperty(list, RecordTableEnumerator.b("", 24), shape.Height);
        if (!shape.Visible)
            list.Add(RecordTableEnumerator.b("", 23));
    }

    private static void ProcessSingleShapeProperty(List<string> list, string keyString, int value)
    {
        // The value is converted with MeasureUnits.Point and rounded to two decimals, so a result
        // of 12.3456 becomes 12.35. A fixed culture sets the number format, so output does not
        // change with the thread's current culture.
        double val = Math.Round(UnitConverter.vbn((double)value, MeasureUnits.Point), 2);
        list.Add(String.Format(RecordTableEnumerator.b("", 25), keyString, val.ToString(new
        CultureInfo(RecordTableEnumerator.b("", 26)))));
    }

    protected override string GetBitmapRelationId(XlsShape shape, WorksheetDataHolder converter, bool IsGradPicture, RelationsCollection relations)
    {
        Image pic;
        int blipId;
        if (shape == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));

        XlsBitmapShape bitmapShape = shape as XlsBitmapShape;
        pic = bitmapShape.Picture;
        // BlipId is used as a 1-based number in the lookup below.
        blipId = (int)bitmapShape.BlipId;

        // Pictures are exported as PNG unless IsGradPicture is set; then the picture's own
        // RawFormat is kept.
        ImageFormat exportFormat = ImageFormat.Png;
        if (IsGradPicture)
            exportFormat = pic.RawFormat;

        ChartContext context = converter.uxu();
        converter.uxu().almz(exportFormat);

        // The context's list is 0-based, so blip id 1 reads entry 0.
        string filename = context.alof(blipId - 1);
        string relationId = relations.GenerateRelationId();

        // A name without the prefix is stored with a leading '/'. A name with the prefix has one
        // substring replaced and is stored without it. Both use the same relation type string.
        if (!filename.StartsWith(RecordTableEnumerator.b("", 15)))
        {
            relations[relationId] = new RelationEntry('/' + filename, RecordTableEnumerator.b("", 15));
        }
        else
        {
            filename = filename.Replace(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 14));
            relations[relationId] = new RelationEntry(filename, RecordTableEnumerator.b("", 15));
        }

        return relationId;
    }
    #endregion
}
