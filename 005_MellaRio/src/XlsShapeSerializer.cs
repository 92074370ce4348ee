using System;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using System.Xml;
using MellaRio.Core;
using System.Drawing;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class XlsShapeSerializer : ShapeWriter
{
    #region convertion

    /// <summary>
    /// Writes shape data from <see cref="XlsShape"/> object to <see cref="XmlWriter"/>.
    /// </summary>
    /// <param name="writer">XmlWriter object.</param>
    /// <param name="shape">XlsShape object.</param>
    /// <param name="context">Serialization context of the file.</param>
    /// <param name="relations">collection of all ralationships in the current worksheet/chartsheet.</param>
    public override void WriteShape(XmlWriter writer, XlsShape shape, SerializationContext context, RelationsCollection relations)
    {
        const string mainNamespace = DrawingsConst.MainNamespaceStrict;

        if (writer == null)
            throw new ArgumentNullException("writer");

        if (shape == null)
            throw new ArgumentNullException("shape");

        if(context == null)
            throw new ArgumentNullException("context");

        if (shape.IsRelative)
        {
            this.WriteShapeContent(writer, shape, context, relations);
            return;
        }

        // Save work data from dataStream.
        Stream dataStream = shape.XmlDataStream;

        if (dataStream == null || dataStream.Length <= 0)
            return;

        AnchorData anchor = shape.ClientAnchor;

        if (anchor.IsOneCellAnchor)
            writer.WriteStartElement(DrawingsConst.OneCellAnchor, mainNamespace);
        else
            writer.WriteStartElement(DrawingsConst.TwoCellAnchor, mainNamespace);

        this.WriteAnchorPoint(writer, DrawingsConst.FromMarkerName, shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, DrawingsConst.DrawingNameSpace);// <xdr:from>

        if (anchor.IsOneCellAnchor)
        {
            // Size of the shape.
            writer.WriteStartElement(DrawingsConst.Extent, mainNamespace);
            int val = (int)UnitConvertor.ConvertFromPixel(shape.Width, MellaRio.MeasureUnits.EMU);
            writer.WriteAttributeString(DrawingsConst.X, val.ToString());
            val = (int)UnitConvertor.ConvertFromPixel(shape.Height, MellaRio.MeasureUnits.EMU);
            writer.WriteAttributeString(DrawingsConst.Y, val.ToString());
            writer.WriteEndElement();
        }
        else
        {
            this.WriteAnchorPoint(writer, DrawingsConst.FromToMarkerName, shape.RightColumn, shape.RightColumnOffset,shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, DrawingsConst.DrawingNameSpace);// <xdr:to>
        }

        // Inner content:

        // Mso option settings
        dataStream.Position = 0;
        XmlReader reader2 = UtilityMethods.GetDataReader(dataStream);
        writer.WriteNode(reader2, false);

        //<xdr:clientData/>
        writer.WriteElementString(DrawingsConst.ClientData, mainNamespace, string.Empty);

        writer.WriteEndElement();// end of anchor tag
    }

    /// <summary>
    /// Writes shape data of a relative positioned shape from <see cref="XlsShape"/> to <see cref="XmlWriter"/>.
    /// </summary>
    /// <param name="writer">XmlWriter object.</param>
    /// <param name="shape">XlsShape object.</param>
    /// <param name="context">Serialization context of the file.</param>
    /// <param name="relations">collection of all ralationships in the current worksheet/chartsheet.</param>
    public void WriteShapeContent(XmlWriter writer, XlsShape shape, SerializationContext context, RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (shape == null)
            throw new ArgumentNullException("shape");

        if (context == null)
            throw new ArgumentNullException("context");

        // Save work data from dataStream.
        Stream dataStream = shape.XmlDataStream;

        if (dataStream == null || dataStream.Length <= 0)
            return;

        string mainNamespace = DrawingsConst.DrawingNameSpace;
        _ = shape.ClientAnchor;
        writer.WriteStartElement(DrawingsConst.TwoCellAnchor, mainNamespace);// "twoCellAnchor"
        this.WriteAnchorPoint(writer, DrawingsConst.FromMarkerName, shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, mainNamespace);// <xdr:from>
        this.WriteAnchorPoint(writer, DrawingsConst.FromToMarkerName, shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, mainNamespace);// <xdr:to>

        // Inner content:

        // Mso option settings
        dataStream.Position = 0;
        XmlReader reader2 = UtilityMethods.GetDataReader(dataStream);
        writer.WriteNode(reader2, false);

        //<xdr:clientData/>
        writer.WriteElementString(DrawingsConst.ClientData, DrawingsConst.DrawingNameSpace, string.Empty);

        writer.WriteEndElement();// end of tag twoCellAnchor
    }

    /// <summary>
    /// Can't write other object then XlsShape.
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="type"></param>
    public override void WriteTypeSchema(XmlWriter writer, Type type)
    {
        throw new Exception(OpenXmlConsts.WriteShapeError);
    }

    /// <summary>
    /// Gets the anchor type of the shape.
    /// </summary>
    /// <param name="shape">XlsShape object.</param>
    /// <returns>The anchor type.</returns>
    public static string GetAnchorType(XlsShape shape)
    {
        string anchorType;

        if (shape == null)
            throw new ArgumentNullException("shape");

        if (!shape.IsMoveWithCell)
            anchorType = DrawingsConst.AbsoluteAnchorType;
        else if (!shape.IsSizeWithCell)
            anchorType = DrawingsConst.OneCellAnchorType;
        else
            anchorType = DrawingsConst.TwoCellAnchorType;

        return anchorType;
    }

    /// <summary>
    /// Write the Marker's position.
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="markerName">Marker name("from" or  "to").</param>
    /// <param name="columnNumber">Column number(1 baes).</param>
    /// <param name="columnOffset">Column offset.</param>
    /// <param name="rowNumber">Row number(1 baes).</param>
    /// <param name="rowOffset">Row offset.</param>
    /// <param name="worksheet">The marker in which worksheet.</param>
    /// <param name="namespace">The namespace.</param>
    internal void WriteAnchorPoint(XmlWriter writer, string markerName, int columnNumber, int columnOffset, int rowNumber, int rowOffset, XlsWorksheetBase worksheet, string @namespace)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (markerName == null || markerName.Length == 0)
            throw new ArgumentOutOfRangeException("markerName");

        if (worksheet is XlsWorksheet)
        {
            this.WriteWorksheetMarker(writer, markerName, columnNumber, columnOffset, rowNumber, rowOffset, worksheet, @namespace);
            return;
        }

        this.WriteRelativeMarker(writer, markerName, columnNumber, rowNumber, @namespace);
    }

    /// <summary>
    /// Write the Marker's cell position and offsets in a worksheet.
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="markerName">Marker name("from" or  "to").</param>
    /// <param name="columnNumber">Column number(1 baes).</param>
    /// <param name="columnOffset">Column offset.</param>
    /// <param name="rowNumber">Row number(1 baes).</param>
    /// <param name="rowOffset">Row offset.</param>
    /// <param name="worksheet">The marker in which worksheet.</param>
    /// <param name="namespace">The namespace.</param>
    private void WriteWorksheetMarker(XmlWriter writer, string markerName, int columnNumber, int columnOffset, int rowNumber, int rowOffset, XlsWorksheetBase worksheet, string @namespace)
    {
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        if (writer == null)
            throw new ArgumentNullException("writer");

        if (markerName == null || markerName.Length == 0)
            throw new ArgumentOutOfRangeException("markerName");

        XlsWorksheet sheet = worksheet as XlsWorksheet;
        double columnWidth = 0, rowOrColumHeight = 0;

        int bestStandardWidth = (sheet != null) ? sheet.GetColumnWidthPixels(columnNumber) : 1;
        columnWidth = bestStandardWidth;
        columnWidth = columnWidth * columnOffset / 1024d;
        columnWidth = Math.Round(UnitConvertor.ConvertFromPixel(columnWidth, MellaRio.MeasureUnits.EMU));
        columnNumber -= 1;

        int rowHeight = (sheet != null) ? sheet.GetRowHeightPixels(rowNumber) : 1;
        rowOrColumHeight = rowHeight;
        rowOrColumHeight = rowOrColumHeight * rowOffset / 256d;
        rowOrColumHeight = Math.Round(UnitConvertor.ConvertFromPixel(rowOrColumHeight, MellaRio.MeasureUnits.EMU));
        rowNumber -= 1;

        writer.WriteStartElement(markerName, @namespace); // <xdr:from>
        writer.WriteElementString(DrawingsConst.Column, @namespace, columnNumber.ToString()); //  <xdr:col>1</xdr:col>
        writer.WriteElementString(DrawingsConst.ColumnOffset, @namespace, ((int)columnWidth).ToString()); //  <xdr:colOff>0</xdr:colOff>
        writer.WriteElementString(DrawingsConst.Row, @namespace, rowNumber.ToString()); //  <xdr:row>0</xdr:row>
        writer.WriteElementString(DrawingsConst.RowOffset, @namespace, ((int)rowOrColumHeight).ToString()); //  <xdr:rowOff>0</xdr:rowOff>

        writer.WriteEndElement(); // </xdr:from>
    }

    /// <summary>
    /// Write the Marker's relative position(x,y).
    /// </summary>
    /// <param name="writer">XmlWrite.</param>
    /// <param name="markerName">Marker name("from" or  "to").</param>
    /// <param name="positionX">X in thousandths.</param>
    /// <param name="positionY">Y in thousandths.</param>
    /// <param name="namespace">The namespace.</param>
    private void WriteRelativeMarker(XmlWriter writer, string markerName, int positionX, int positionY, string @namespace)
    {
        string valueString;

        if (writer == null)
            throw new ArgumentNullException("writer");

        if (markerName == null || markerName.Length == 0)
            throw new ArgumentOutOfRangeException("markerName");

        writer.WriteStartElement(markerName, @namespace);

        valueString = this.GetTimeValueString(positionX); //X
        writer.WriteElementString(DrawingsConst.X, @namespace, valueString);

        valueString = this.GetTimeValueString(positionY); //Y
        writer.WriteElementString(DrawingsConst.Y, @namespace, valueString);

        writer.WriteEndElement();
    }

    #endregion

    /// <summary>
    /// Converts a value given in thousandths to its xml string form.
    /// </summary>
    /// <param name="value">value in thousandths</param>
    /// <returns>xml format value</returns>
    private string GetTimeValueString(int value)
    {
        return System.Xml.XmlConvert.ToString(value / 1000d);
    }

    /// <summary>
    /// Writes the offset and extent elements.
    /// </summary>
    /// <param name="writer">XmlWriter object.</param>
    /// <param name="mainName">The namespace of the outer element.</param>
    /// <param name="subName">The namespace of the offset and extent elements.</param>
    /// <param name="positionX">X of the offset.</param>
    /// <param name="positionY">Y of the offset.</param>
    /// <param name="width">Width of the extent.</param>
    /// <param name="height">Height of the extent.</param>
    public static void WriteOffsetAndExtent(XmlWriter writer, string mainName, string subName,
        int positionX, int positionY, int width, int height)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        //location and size
        writer.WriteStartElement(DrawingsConst.Transform, mainName);

        writer.WriteStartElement(DrawingsConst.Offset, subName);//<a:off x="266700" y="381000" />
        writer.WriteAttributeString(DrawingsConst.X, positionX.ToString());
        writer.WriteAttributeString(DrawingsConst.Y, positionY.ToString());
        writer.WriteEndElement();

        writer.WriteStartElement(DrawingsConst.Extent, subName);
        writer.WriteAttributeString(DrawingsConst.CX, width.ToString());
        writer.WriteAttributeString(DrawingsConst.CY, height.ToString());
        writer.WriteEndElement();

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the offset and extent elements with the rotation of the shape.
    /// </summary>
    /// <param name="writer">XmlWriter object.</param>
    /// <param name="mainName">The namespace of the outer element.</param>
    /// <param name="subName">The namespace of the offset and extent elements.</param>
    /// <param name="positionX">X of the offset.</param>
    /// <param name="positionY">Y of the offset.</param>
    /// <param name="width">Width of the extent.</param>
    /// <param name="height">Height of the extent.</param>
    /// <param name="shape">The shape.</param>
    internal static void WriteTransformWithRotation(XmlWriter writer, string mainName, string subName,
        int positionX, int positionY, int width, int height, IShape shape)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        writer.WriteStartElement(DrawingsConst.Transform, mainName);

        if (shape.Rotation != 0)// <a:xfrm rot="0">
        {
            int value = shape.Rotation * 60000; //60000 steps = 1 degree
            writer.WriteAttributeString(DrawingsConst.Rotation, value.ToString());
        }

        writer.WriteStartElement(DrawingsConst.Offset, subName);//<a:off x="266700" y="381000" />
        writer.WriteAttributeString(DrawingsConst.X, positionX.ToString());
        writer.WriteAttributeString(DrawingsConst.Y, positionY.ToString());
        writer.WriteEndElement();

        writer.WriteStartElement(DrawingsConst.Extent, subName);
        writer.WriteAttributeString(DrawingsConst.CX, width.ToString());
        writer.WriteAttributeString(DrawingsConst.CY, height.ToString());
        writer.WriteEndElement();

        writer.WriteEndElement();
    }

    /// <summary>
    /// Write non visual properties of the shape from <see cref="XlsShape"/> to <see cref="XmlWriter"/>.
    /// </summary>
    /// <param name="writer">XmlWriter object.</param>
    /// <param name="shape">XlsShape object.</param>
    /// <param name="context">Serialization context of the file.</param>
    /// <param name="namespaceUri">The namespace of the element.</param>
    protected void WriteNonVisualProperties(XmlWriter writer, XlsShape shape, SerializationContext context, string namespaceUri)
    {
        string tempValue = null;
        const string Id = DrawingsConst.Id;
        const string Name = DrawingsConst.Name;
        const string Description = DrawingsConst.Description;
        string namespaceURI2 = OpenXmlConsts.RelationshipsNamespaceTransitional;

        writer.WriteStartElement(DrawingsConst.NonVisualProperties, namespaceUri);

        ImagePartWriter package = context.Package;
        int shapeId = package.LastShapeId + 1;
        package.LastShapeId = shapeId;
        writer.WriteAttributeString(Id, shapeId.ToString());

        tempValue = shape.Name;
        if (tempValue != null && tempValue.Length > 0)
            writer.WriteAttributeString(Name, tempValue);
        else
            writer.WriteAttributeString(Name, DrawingsConst.DefaultShapeName + shapeId.ToString());

        tempValue = shape.AlternativeText;
        if (tempValue != null && tempValue.Length > 0)
            writer.WriteAttributeString(Description, tempValue);

        if (!shape.Visible)
            writer.WriteAttributeString(DrawingsConst.Hidden, DrawingsConst.TrueValue);

        if (shape.IsHyperlink)
        {
            writer.WriteStartElement(DrawingsConst.HyperlinkClick, DrawingsConst.MainNamespaceStrict);
            string relationId = context.ObjectRelations.Add(shape.ImageRelation);
            writer.WriteAttributeString(Id, namespaceURI2, relationId);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the placeholder element.
    /// </summary>
    /// <param name="writer">XmlWriter object.</param>
    protected void WritePlaceholderElement(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        writer.WriteStartElement(DrawingsConst.PlaceholderElement, DrawingsConst.DrawingNameSpace);
        writer.WriteAttributeString(DrawingsConst.PlaceholderAttribute, DrawingsConst.PlaceholderAttributeValue);
        writer.WriteStartElement(DrawingsConst.PlaceholderChildElement, DrawingsConst.MainNamespaceStrict);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes shape fill and line data from <see cref="XlsShape"/> to <see cref="XmlWriter"/>.
    /// </summary>
    /// <param name="writer">XmlWriter object.</param>
    /// <param name="shape">XlsShape object.</param>
    /// <param name="context">Image part writer of the file.</param>
    /// <param name="relations">collection of all ralationships in the current worksheet/chartsheet.</param>
    protected void WriteFillAndLine(XmlWriter writer, XlsShape shape, ImagePartWriter context, RelationsCollection relations)
    {
        if (shape.HasFill)
        {
            // 1. Remember fill
            ExcelFill excelFill = (ExcelFill)shape.Fill;

            // 2. Now write fill
            FillImpl.WriteXml(writer, excelFill, context, relations);
        }

        if (shape.HasLineFormat)
        {
            if (shape.Line.Visible)
            {
                IShapeLineFormat shapeLineFormat = shape.Line;

                this.WriteLineFormat(writer, shapeLineFormat, (IWorkbook)context.Workbook);
            }
        }
    }

    /// <summary>
    /// Writes ShapeLineFormat class data.
    /// </summary>
    /// <param name="writer">XmlWriter object.</param>
    /// <param name="lineFormat">ShapeLineFormatImpl class.</param>
    /// <param name="book">Book class.</param>
    protected void WriteLineFormat(XmlWriter writer, IShapeLineFormat lineFormat, IWorkbook book)
    {
        const string mainNamespace = DrawingsConst.MainNamespaceStrict;

        writer.WriteStartElement(DrawingsConst.OutLine, mainNamespace);// "ln"

        if (lineFormat.Weight == 0)
        {
            writer.WriteAttributeString(DrawingsConst.OutLineWidth, lineFormat.Weight.ToString());
            writer.WriteStartElement(DrawingsConst.NoFill, mainNamespace);
            writer.WriteEndElement();
        }
        else
        {
            int value = (int)(lineFormat.Weight * 12700);
            writer.WriteAttributeString(DrawingsConst.OutLineWidth, value.ToString());
        }

        XLSXShapeLineStyle pattern = (XLSXShapeLineStyle)lineFormat.Style;
        if (pattern != XLSXShapeLineStyle.sng)
        {
            writer.WriteAttributeString(DrawingsConst.Style, pattern.ToString());
        }

        if (lineFormat.Weight > 0)
        {
            FillImpl.Write(writer, (OColor)lineFormat.ForeColor, false, book, 1 - lineFormat.Transparency);
        }

        writer.WriteEndElement();
    }
}
