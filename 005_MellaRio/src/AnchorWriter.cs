/*
 * Converts spreadsheet shapes into DrawingML XML for a drawing part. Serialize opens a one-cell or
 * two-cell anchor and writes its cell markers through WriteMarkers. It then copies the shape's
 * stored XML, putting the shape name into the id of the matching nvSpPr element, and closes the
 * anchor with clientData. Relative shapes go to SerializeRelativeShape instead, which wraps the
 * same content in an sp element. The static Write overloads and the protected helpers write
 * transform, non-visual properties, style, shadow, fill and outline elements for other writers
 * that build shape XML.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Shape writer for anchored drawing shapes; it keeps no fields, so each call depends only on its
/// arguments and the shared WriteContext.
/// </summary>
internal class AnchorWriter : ShapeWriter2
{

    #region ctor
    public AnchorWriter()
        : base()
    {
    }

    #endregion

    /// <summary>
    /// Serializes data.
    /// </summary>
    public override void Serialize(XmlWriter writer, XlsShape data, WriteContext context, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (context == null)
        {
            throw new ArgumentNullException("context");
        }
        // Relative shapes are written as a nested sp element instead of an anchor, so the anchor
        // logic below is skipped for them.
        if (data.IsRelative)
        {
            SerializeRelativeShape(writer, data, context, relations);
            return;
        }
        System.IO.Stream xmlDataStream = data.XmlDataStream;
        // A shape with no stored XML produces no output at all, not even an empty anchor.
        if (xmlDataStream == null || xmlDataStream.Length <= 0)
        {
            return;
        }

        ClientAnchorRecord anchor = data.ClientAnchor;
        // The anchor kind picks both the element name here and, below, whether the second part is
        // a size (ext) or a second marker.
        if (anchor.IsOneCellAnchor())
        {
            writer.WriteStartElement("oneCellAnchor", "xdr");
        }
        else
        {
            writer.WriteStartElement("twoCellAnchor", "xdr");
        }

        // The first marker comes from the left column and top row with their offsets, converted by
        // WriteMarkers.
        WriteMarkers(writer, "xdr:twoCellAnchor", data.LeftColumn, data.LeftColumnOffset, data.TopRow, data.TopRowOffset, data.Worksheet, "xdr");

        if (anchor.IsOneCellAnchor())
        {
            writer.WriteStartElement("ext", "xdr");
            // A one-cell anchor stores its size instead of a bottom-right cell; the pixel width
            // and height are converted to EMU and truncated to int.
            int size = (int)UnitConverter.ConvertFromPixels((double)data.Width, MeasureUnits.EMU);
            writer.WriteAttributeString("cx", size.ToString());
            size = (int)UnitConverter.ConvertFromPixels((double)data.Height, MeasureUnits.EMU);
            writer.WriteAttributeString("cy", size.ToString());
            writer.WriteEndElement();
        }
        else
        {
            // A two-cell anchor closes with a second marker built from the right column and bottom
            // row.
            WriteMarkers(writer, "xdr:twoCellAnchor", data.RightColumn, data.RightColumnOffset, data.BottomRow, data.BottomRowOffset, data.Worksheet, "xdr");
        }

        // Rewinding is needed because the stream may have been read before; the document is loaded
        // from the start of it.
        xmlDataStream.Position = 0;
        XmlReader innerReader = UtilityMethods.CreateReader(xmlDataStream);
        XmlReader newReader = null;
        bool isModify = false;
        XmlDocument innerXmlDocument = new XmlDocument();
        innerXmlDocument.Load(innerReader);

        // Each xdr:nvSpPr element is checked for an id attribute equal to the shape ID's string
        // form; on a match, that attribute's value is replaced by the shape name.
        XmlNodeList nodeList = innerXmlDocument.GetElementsByTagName("xdr:nvSpPr");
        for (int i = 0; i < nodeList.Count; i++)
        {
            for (int j = 0; j < nodeList[i].Attributes.Count; j++)
            {
                if (nodeList[i].Attributes[j].Name == "id")
                {
                    if (nodeList[i].Attributes[j].Value == data.ID.ToString())
                    {
                        isModify = true;
                    }
                }
            }

            if (isModify)
            {
                for (int j = 0; j < nodeList[i].Attributes.Count; j++)
                {
                    if (nodeList[i].Attributes[j].Name == "id")
                    {
                        nodeList[i].Attributes[j].Value = data.Name;
                        break;
                    }
                }
            }
        }

        // The possibly edited document is saved to memory and read back so it can be copied into
        // the output with WriteNode.
        MemoryStream ms = new MemoryStream();
        innerXmlDocument.Save(ms);
        ms.Position = 0;
        newReader = UtilityMethods.CreateReader(ms);
        // The edited copy is written only if some id matched; otherwise the untouched stream is
        // re-read from position 0 and copied with all whitespace kept.
        if (newReader != null && isModify)
        {
            writer.WriteNode(newReader, false);
        }
        else
        {
            xmlDataStream.Position = 0;
            innerReader = UtilityMethods.CreateReader(xmlDataStream);
            (innerReader as XmlTextReader).WhitespaceHandling = WhitespaceHandling.All;
            writer.WriteNode(innerReader, false);
        }
        // Every anchor written here ends with an empty clientData element before the anchor
        // element closes.
        writer.WriteElementString("xdr:clientData", "xdr", string.Empty);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a relative shape as an sp element holding its two markers, the stored XML copied
    /// unchanged, and clientData. Unlike Serialize it does not rename ids and always writes both
    /// markers.
    /// </summary>
    public void SerializeRelativeShape(XmlWriter writer, XlsShape shape, WriteContext context, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (shape == null)
        {
            throw new ArgumentNullException("shape");
        }
        if (context == null)
        {
            throw new ArgumentNullException("context");
        }

        System.IO.Stream xmlDataStream = shape.XmlDataStream;
        if (xmlDataStream == null || xmlDataStream.Length <= 0)
        {
            return;
        }

        string prefix = "xdr";

        writer.WriteStartElement("sp", prefix);

        WriteMarkers(writer, "xdr:twoCellAnchor", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, prefix);
        WriteMarkers(writer, "xdr:twoCellAnchor", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, prefix);

        xmlDataStream.Position = 0;
        XmlReader innerReader = UtilityMethods.CreateReader(xmlDataStream);
        writer.WriteNode(innerReader, false);

        writer.WriteElementString("xdr:clientData", "xdr", string.Empty);

        writer.WriteEndElement();
    }

    /// <summary>
    /// This overload is not supported by this writer and throws on every call.
    /// </summary>
    public override void Serialize(XmlWriter writer, Type type)
    {
        throw new Exception("Serialization of this type is not supported.");
    }

    /// <summary>
    /// Maps the shape's move and size flags to an editAs value: move and size gives twoCell, move
    /// only gives oneCell, and no move gives absolute, whatever the size flag is.
    /// </summary>
    public static string GetEditAsValue(XlsShape shape)
    {
        if (shape == null)
        {
            throw new ArgumentNullException("shape");
        }

        string editAs;
        if (shape.IsMoveWithCell)
        {
            if (shape.IsSizeWithCell)
            {
                editAs = "twoCell";
            }
            else
            {
                editAs = "oneCell";
            }
        }
        else
        {
            editAs = "absolute";
        }
        return editAs;
    }

    /// <summary>
    /// Dispatches on the worksheet type: an XlsWorksheet gets pixel-based offsets, while any other
    /// worksheet, including null, gets the simpler base markers without offsets.
    /// </summary>
    internal void WriteMarkers(
        XmlWriter writer,
        string elementName,
        int col,
        int colOffset,
        int row,
        int rowOffset,
        XlsWorksheetBase worksheet,
        string sectionName)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (elementName == null || elementName.Length == 0)
        {
            throw new ArgumentOutOfRangeException("elementName");
        }

        if (worksheet is XlsWorksheet)
        {
            this.WriteWorksheetMarkers(writer, elementName, col, colOffset, row, rowOffset, worksheet, sectionName);
        }
        else
        {
            this.WriteBaseMarkers(writer, elementName, col, row, sectionName);
        }
    }

    /// <summary>
    /// Turns a cell index and a raw offset into a marker element with col, colOff, row and rowOff
    /// children.
    /// </summary>
    private void WriteWorksheetMarkers(
        XmlWriter writer,
        string elementName,
        int col,
        int colOffset,
        int row,
        int rowOffset,
        XlsWorksheetBase worksheet,
        string sectionName)
    {
        if (worksheet == null)
        {
            throw new ArgumentNullException("worksheet");
        }

        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (elementName == null || elementName.Length == 0)
        {
            throw new ArgumentOutOfRangeException("elementName");
        }

        XlsWorksheet xlsWorksheet = worksheet as XlsWorksheet;
        double colWidth = 0;
        double rowHeight = 0;

        if (xlsWorksheet != null)
        {
            // Offsets are scaled by the actual width of this column and height of this row, so the
            // same raw offset gives different EMU values in different cells.
            colWidth = xlsWorksheet.GetColumnWidthPixels(col);
            rowHeight = xlsWorksheet.GetRowHeightPixels(row);
        }
        else
        {
            // Without a worksheet, a 1-pixel cell size is used, so the offset becomes
            // colOffset/1024 or rowOffset/256 pixels.
            colWidth = 1;
            rowHeight = 1;
        }

        // colOffset is taken as a share of 1024 of the column width; e.g. a 64 px column with
        // colOffset 512 gives 32 px, which is then converted to EMU and rounded.
        colWidth = colWidth * colOffset / 1024;
        colWidth = Math.Round(UnitConverter.ConvertFromPixels(colWidth, MeasureUnits.EMU));
        // The written column index is one less than the one passed in, e.g. col 3 is written as 2.
        col--;


        // rowOffset is taken as a share of 256 of the row height; e.g. a 20 px row with rowOffset
        // 128 gives 10 px before EMU conversion.
        rowHeight = rowHeight * rowOffset / 256;
        rowHeight = Math.Round(UnitConverter.ConvertFromPixels(rowHeight, MeasureUnits.EMU));
        // As with the column, the written row index is the passed row minus one.
        row--;

        writer.WriteStartElement(elementName, sectionName);
        writer.WriteElementString("xdr:col", sectionName, col.ToString());
        // The rounded EMU value is cast to int, so very large offsets beyond the int range would
        // not keep their value.
        writer.WriteElementString("xdr:colOff", sectionName, ((int)colWidth).ToString());
        writer.WriteElementString("xdr:row", sectionName, row.ToString());
        writer.WriteElementString("xdr:rowOff", sectionName, ((int)rowHeight).ToString());
        writer.WriteEndElement();

    }

    /// <summary>
    /// Writes base markers info.
    /// </summary>
    private void WriteBaseMarkers(
        XmlWriter writer,
        string elementName,
        int col,
        int row,
        string sectionName)
    {
        string temp;
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (elementName == null || elementName.Length == 0)
        {
            throw new ArgumentOutOfRangeException("elementName");
        }

        writer.WriteStartElement(elementName, sectionName);

        // For example, col 8000 is written as "2" and col 6000 as "1.5".
        temp = ConvertValueIntoXmlString(col);
        writer.WriteElementString("xdr", sectionName, temp);

        temp = ConvertValueIntoXmlString(row);
        writer.WriteElementString("xdr", sectionName, temp);

        //end of element
        writer.WriteEndElement();
    }

    /// <summary>
    /// Converts int offset value into xml sting format.
    /// </summary>
    private string ConvertValueIntoXmlString(int offset)
    {
        return XmlConvert.ToString(offset / 4000d);
    }



    /// <summary>
    /// Writes an xfrm element with an off child holding the position and an ext child holding the
    /// size, each in the child namespace; the values are written as given, with no unit conversion.
    /// </summary>
    public static void Write(XmlWriter writer, string namespaceUri, string childNamespaceUri, int x, int y, int cx, int cy)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        writer.WriteStartElement("xfrm", namespaceUri);
        writer.WriteStartElement("off", childNamespaceUri);
        writer.WriteAttributeString("x", x.ToString());
        writer.WriteAttributeString("y", y.ToString());
        writer.WriteEndElement();

        writer.WriteStartElement("ext", childNamespaceUri);
        writer.WriteAttributeString("cx", cx.ToString());
        writer.WriteAttributeString("cy", cy.ToString());
        writer.WriteEndElement();

        writer.WriteEndElement();
    }

    /// <summary>
    /// Same as the plain overload, but also writes rotation, flip flags and extra offset elements;
    /// the direct casts require shape to be an XlsShape.
    /// </summary>
    internal static void Write(XmlWriter writer, string namespaceUri, string childNamespaceUri, int x, int y, int cx, int cy, IShape shape)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        writer.WriteStartElement("xfrm", namespaceUri);

        // Rotation is written only when nonzero and is multiplied by 60000, as DrawingML angles
        // use 60000ths of a degree; e.g. 45 becomes 2700000.
        if (shape.Rotation != 0)
        {
            writer.WriteAttributeString("rot", (shape.Rotation * 60000).ToString());
        }

        if (((XlsShape)shape).IsFlipH)
        {
            writer.WriteAttributeString("flipH", "1");
        }

        if (((XlsShape)shape).IsFlipV)
        {
            writer.WriteAttributeString("flipV", "1");
        }

        writer.WriteStartElement("off", childNamespaceUri);
        writer.WriteAttributeString("x", x.ToString());
        writer.WriteAttributeString("y", y.ToString());
        writer.WriteEndElement();

        writer.WriteStartElement("ext", childNamespaceUri);
        writer.WriteAttributeString("cx", cx.ToString());
        writer.WriteAttributeString("cy", cy.ToString());
        writer.WriteEndElement();

        XlsShape xlsShape = shape as XlsShape;

        // When the shape has an Offset, two more child elements follow: the first holds Top and
        // Left, the second the differences Bottom - Top and Right - Left; e.g. Top 10 and Bottom
        // 50 give 40.
        if (xlsShape != null && xlsShape.Offset != null)
        {
            writer.WriteStartElement("a", childNamespaceUri);
            writer.WriteAttributeString("x", xlsShape.Offset.Top.ToString());
            writer.WriteAttributeString("y", xlsShape.Offset.Left.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("a", childNamespaceUri);
            int width = xlsShape.Offset.Bottom - xlsShape.Offset.Top;
            int height = xlsShape.Offset.Right - xlsShape.Offset.Left;
            writer.WriteAttributeString("x", width.ToString());
            writer.WriteAttributeString("y", height.ToString());
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the cNvPr element (id, name, alternative text, hidden flag, hyperlink) for the shape.
    /// </summary>
    protected void WriteShapeProperties(XmlWriter writer, XlsShape shape, WriteContext context, string prefix)
    {
        writer.WriteStartElement("cNvPr", prefix);

        int id = 0;

        // Only a preset-geometry shape with a positive ID keeps its own id; every other shape
        // takes the next value of the counter shared through context.Files.
        if (shape.ID > 0 && shape is XlsPrstGeomShape)
        {
            id = shape.ID;
        }
        else
        {
            ChartReadContext files = context.Files;
            // The counter lives on the shared context, so ids handed out during one write keep
            // increasing across all shapes that use this path.
            files.UniqueShapeId = files.UniqueShapeId + 1;
            id = files.UniqueShapeId;
        }

        writer.WriteAttributeString("id", id.ToString());
        // A missing or empty name is replaced by "name" plus the id, e.g. id 7 gives "name7".
        if (shape.Name == null || shape.Name.Length == 0)
        {
            writer.WriteAttributeString("name", "name" + id.ToString());
        }
        else
        {
            writer.WriteAttributeString("name", shape.Name);
        }

        //write alternativeText 
        if (shape.AlternativeText != null && shape.AlternativeText.Length > 0)
        {
            writer.WriteAttributeString("", shape.AlternativeText);
        }

        //write shape's visible
        if (!shape.Visible)
        {
            writer.WriteAttributeString("hidden", "1");
        }

        if (shape.IsHyperlink)
        {
            writer.WriteStartElement("hlinkClick", "http://schemas.openxmlformats.org/drawingml/2006/main");
            // Adding the image relation to the context's relations returns the id that the
            // hlinkClick element then refers to.
            string str = context.Relations.Add(shape.ImageRelation);
            writer.WriteAttributeString("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", str);
            writer.WriteEndElement();
        }
        if (shape.AttributesCollection != null)
        {
            string rawXml;
            // A stored hover-image fragment is written raw inside cNvPr, so its text goes to the
            // output without any checking or escaping.
            if (shape.AttributesCollection.TryGetValue("hlinkHoverImage", out rawXml))
            {
                writer.WriteRaw(rawXml);
            }
        }
        writer.WriteEndElement();   //end of cNvPr
    }

    /// <summary>
    /// Writes a style element whose prst is ellipse for ovals and rect for every other shape type,
    /// followed by an empty fillRef.
    /// </summary>
    protected void WriteShapeStyle(XmlWriter writer, ExcelShapeType shapeType)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        writer.WriteStartElement("style", "xdr");

        if (shapeType == ExcelShapeType.Oval)
        {
            writer.WriteAttributeString("prst", "ellipse");
        }
        else
        {
            writer.WriteAttributeString("prst", "rect");
        }
        writer.WriteStartElement("fillRef", "xdr"); //xdr:fillRef
        writer.WriteEndElement(); //xdr:fillRef

        writer.WriteEndElement(); // style
    }

    /// <summary>
    /// Writes an effectLst holding one outer shadow with its blur, distance, angle, optional scale,
    /// colour and alpha taken from the shape's shadow.
    /// </summary>
    protected void WritePresetGeometry(XmlWriter writer, XlsPrstGeomShape prstShape)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        writer.WriteStartElement("effectLst", "http://schemas.openxmlformats.org/drawingml/2006/main");
        writer.WriteStartElement("outerShdw", "http://schemas.openxmlformats.org/drawingml/2006/main");
        writer.WriteAttributeString("blurRad", prstShape.Shadow.Blur.ToString());
        writer.WriteAttributeString("dist", prstShape.Shadow.Distance.ToString());
        writer.WriteAttributeString("dir", prstShape.Shadow.Angle.ToString());

        // Scale attributes are written only for a positive size other than 100000; any other size
        // gets a show attribute instead.
        if (prstShape.Shadow.Size > 0 && prstShape.Shadow.Size != 100000)
        {
            writer.WriteAttributeString("sx", prstShape.Shadow.Size.ToString());
            writer.WriteAttributeString("sy", prstShape.Shadow.Size.ToString());
        }
        else
        {
            writer.WriteAttributeString("show", "show");
        }

        writer.WriteAttributeString("rotWithShape", "0");
        writer.WriteStartElement("srgbClr", "http://schemas.openxmlformats.org/drawingml/2006/main");
        // Masking with 0xFFFFFF drops the alpha byte and X6 pads to six hex digits; e.g. opaque
        // red 0xFFFF0000 is written as FF0000.
        writer.WriteAttributeString("val", (prstShape.Shadow.Color.ToArgb() & 0xFFFFFF).ToString("X6"));

        // An alpha child is written only when transparency is above 1000; lower values write no
        // alpha element.
        if (prstShape.Shadow.Transparency > 1000)
        {
            writer.WriteStartElement("alpha", "http://schemas.openxmlformats.org/drawingml/2006/main");
            writer.WriteAttributeString("val", prstShape.Shadow.Transparency.ToString());
            writer.WriteEndElement();
        }

        // The three closes end srgbClr, outerShdw and effectLst, in the reverse order of their
        // opening.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes shape graphic properties (fill, outline).
    /// </summary>
    protected void WriteShapeGraphicProperties(XmlWriter writer, XlsShape shape, ChartReadContext files, RelationsCollection relations)
    {
        // With HasFill false no fill element is written at all; NoFill writes an explicit empty
        // noFill, and any other fill type goes through ChartEnumTables.
        if (shape.HasFill)
        {
            if (shape.Fill.FillType != ShapeFillType.NoFill)
            {
                ShapeFillTarget fill = (ShapeFillTarget)shape.Fill;
                ChartEnumTables.Serialize(writer, fill, files, relations);
            }
            else
            {
                writer.WriteStartElement("noFill", "http://schemas.openxmlformats.org/drawingml/2006/main");
                writer.WriteEndElement();
            }
        }

        // Line and straight-connector shapes always get an outline, even when their line is not
        // visible; other shapes get one only when they have a visible line format.
        if (shape.prstGomShapeType == PrstGeomShapeType.Line
            || (shape.HasLineFormat && shape.Line.Visible)
            || shape.prstGomShapeType == PrstGeomShapeType.StraightConnector1)
        {
            IShapeLineFormat line = shape.Line;
            WriteShapeOutline(writer, line, (IWorkbook)files.MainWorkBook);
        }
    }

    /// <summary>
    /// Writes shape outline properties (line style, fill etc.).
    /// </summary>
    protected void WriteShapeOutline(XmlWriter writer, IShapeLineFormat line, IWorkbook book)
    {
        writer.WriteStartElement("ln", "http://schemas.openxmlformats.org/drawingml/2006/main");

        // A zero weight is written as w="0" with an empty solidFill child.
        if (line.Weight == 0)
        {
            writer.WriteAttributeString("w", (line.Weight).ToString());
            writer.WriteStartElement("solidFill", "http://schemas.openxmlformats.org/drawingml/2006/main");
            writer.WriteEndElement();
        }
        else
        {
            // Other weights are multiplied by 12700, the EMU count per point, and truncated; e.g.
            // 1.5 gives 19050.
            writer.WriteAttributeString("w", ((int)(line.Weight * 12700)).ToString());
        }

        XLSXShapeLineStyle xlsxShapeLineStyle = (XLSXShapeLineStyle)line.Style;
        // The compound attribute is omitted for the single style sng.
        if (xlsxShapeLineStyle != XLSXShapeLineStyle.sng)
        {
            writer.WriteAttributeString("cmpd", xlsxShapeLineStyle.ToString());
        }

        //write line fill visuals
        if (line.Weight > 0 && !((XlsShapeLineFormat)line).NoFill)
        {
            ChartEnumTables.Serialize(writer, (OColor)line.ForeColor, false, book, 1 - line.Transparency);
        }

        //write dash/dots parameters
        if (line.DashStyle != ShapeDashLineStyleType.Solid)
        {
            writer.WriteStartElement("prstDash", "http://schemas.openxmlformats.org/drawingml/2006/main");
            switch (line.DashStyle)
            {
                case ShapeDashLineStyleType.Solid:
                    writer.WriteAttributeString("val", "solid");
                    break;
                case ShapeDashLineStyleType.DottedRound:
                    writer.WriteAttributeString("val", "sysDot");
                    break;
                case ShapeDashLineStyleType.Dotted:
                    writer.WriteAttributeString("val", "sysDot");
                    break;
                case ShapeDashLineStyleType.Dashed:
                    writer.WriteAttributeString("val", "sysDash");
                    break;
                case ShapeDashLineStyleType.MediumDashed:
                    writer.WriteAttributeString("val", "lgDash");
                    break;
                case ShapeDashLineStyleType.DashDot:
                    writer.WriteAttributeString("val", "dashDot");
                    break;
                case ShapeDashLineStyleType.MediumDashDot:
                    writer.WriteAttributeString("val", "lgDashDot");
                    break;
                case ShapeDashLineStyleType.DashDotDot:
                    writer.WriteAttributeString("val", "sysDashDotDot");
                    break;
            }
            writer.WriteEndElement();
        }

        // A head end is written only for a start arrow style other than LineNoArrow; the open
        // arrow style maps to triangle.
        if (line.BeginArrowHeadStyle != ShapeArrowStyleType.LineNoArrow)
        {
            writer.WriteStartElement("headEnd", "http://schemas.openxmlformats.org/drawingml/2006/main");
            switch (line.BeginArrowHeadStyle)
            {
                case ShapeArrowStyleType.LineNoArrow:
                    writer.WriteAttributeString("type", "none");
                    break;
                case ShapeArrowStyleType.LineArrow:
                    writer.WriteAttributeString("type", "arrow");
                    break;
                case ShapeArrowStyleType.LineArrowStealth:
                    writer.WriteAttributeString("type", "stealth");
                    break;
                case ShapeArrowStyleType.LineArrowDiamond:
                    writer.WriteAttributeString("type", "diamond");
                    break;
                case ShapeArrowStyleType.LineArrowOval:
                    writer.WriteAttributeString("type", "oval");
                    break;
                case ShapeArrowStyleType.LineArrowOpen:
                    writer.WriteAttributeString("type", "triangle");
                    break;
            }

            // Width and length map narrow/short to sm, medium to med and wide/long to lg; values
            // outside these cases leave the attribute out.
            switch (line.BeginArrowheadWidth)
            {
                case ShapeArrowWidthType.ArrowHeadNarrow:
                    writer.WriteAttributeString("w", "sm");
                    break;
                case ShapeArrowWidthType.ArrowHeadMedium:
                    writer.WriteAttributeString("w", "med");
                    break;
                case ShapeArrowWidthType.ArrowHeadWide:
                    writer.WriteAttributeString("w", "lg");
                    break;
            }

            switch (line.BeginArrowheadLength)
            {
                case ShapeArrowLengthType.ArrowHeadShort:
                    writer.WriteAttributeString("len", "sm");
                    break;
                case ShapeArrowLengthType.ArrowHeadMedium:
                    writer.WriteAttributeString("len", "med");
                    break;
                case ShapeArrowLengthType.ArrowHeadLong:
                    writer.WriteAttributeString("len", "lg");
                    break;
            }
            writer.WriteEndElement();
        }

        // The tail end follows the same mapping as the head end, using the end arrow's style,
        // width and length.
        if (line.EndArrowHeadStyle != ShapeArrowStyleType.LineNoArrow)
        {
            writer.WriteStartElement("tailEnd", "http://schemas.openxmlformats.org/drawingml/2006/main");
            switch (line.EndArrowHeadStyle)
            {
                case ShapeArrowStyleType.LineNoArrow:
                    writer.WriteAttributeString("type", "none");
                    break;
                case ShapeArrowStyleType.LineArrow:
                    writer.WriteAttributeString("type", "arrow");
                    break;
                case ShapeArrowStyleType.LineArrowStealth:
                    writer.WriteAttributeString("type", "stealth");
                    break;
                case ShapeArrowStyleType.LineArrowDiamond:
                    writer.WriteAttributeString("type", "diamond");
                    break;
                case ShapeArrowStyleType.LineArrowOval:
                    writer.WriteAttributeString("type", "oval");
                    break;
                case ShapeArrowStyleType.LineArrowOpen:
                    writer.WriteAttributeString("type", "triangle");
                    break;
            }

            switch (line.EndArrowheadWidth)
            {
                case ShapeArrowWidthType.ArrowHeadNarrow:
                    writer.WriteAttributeString("w", "sm");
                    break;
                case ShapeArrowWidthType.ArrowHeadMedium:
                    writer.WriteAttributeString("w", "med");
                    break;
                case ShapeArrowWidthType.ArrowHeadWide:
                    writer.WriteAttributeString("w", "lg");
                    break;
            }

            switch (line.EndArrowheadLength)
            {
                case ShapeArrowLengthType.ArrowHeadShort:
                    writer.WriteAttributeString("len", "sm");
                    break;
                case ShapeArrowLengthType.ArrowHeadMedium:
                    writer.WriteAttributeString("len", "med");
                    break;
                case ShapeArrowLengthType.ArrowHeadLong:
                    writer.WriteAttributeString("len", "lg");
                    break;
            }
            writer.WriteEndElement();
        }

        //close out tag for ln element
        writer.WriteEndElement();
    }
}
