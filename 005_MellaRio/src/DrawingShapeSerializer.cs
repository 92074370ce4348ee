/*
 * Turns spreadsheet shapes into DrawingML XML on an XmlWriter: it opens an anchor element
 * (oneCellAnchor, twoCellAnchor, or pic for relative shapes), writes from and to cell markers,
 * then copies the shape's stored XML stream into the output. Before copying, it may set the name
 * attribute of a cNvPr element whose id matches the shape's ID. Cell markers go through
 * WriteCellMarker, which uses pixel-scaled offsets for XlsWorksheet sheets and divided coordinates
 * otherwise. The other helpers write non-visual properties, body, shadow, fill and line
 * formatting. The class declares no fields; the only state it changes lives outside it, in the
 * holder's ChartContext counter and relation collection.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Declares no fields of its own, so every method works only from its arguments and the objects
/// they reach.
/// </summary>
internal class DrawingShapeSerializer : ColorHelper3
{
    /// <summary>
    /// Checks writer, shape and holder but not relations, which is passed on unchecked. Writes
    /// nothing when the shape's XML stream is missing or empty, so no element is left open.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(XmlWriter writer, XlsShape shape, WorksheetDataHolder holder, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (shape == null)
        {
            throw new ArgumentNullException("shape");
        }
        if (holder == null)
        {
            throw new ArgumentNullException("holder");
        }
        // Relative shapes are written entirely by WriteDrawingAnchor, which writes a pic element
        // instead of a spreadsheet anchor.
        if (shape.IsRelative)
        {
            WriteDrawingAnchor(writer, shape, holder, relations);
            return;
        }

        Stream dataStream = shape.XmlDataStream;
        // This return comes before any element is started, so an empty shape leaves the output
        // untouched.
        if (dataStream == null || dataStream.Length <= 0)
        {
            return;
        }

        ShapeAnchor anchor = shape.ClientAnchor;
        // galtenix() picks the anchor form: true gives oneCellAnchor with a from marker and a size
        // element; false gives twoCellAnchor with both from and to markers.
        if (anchor.galtenix())
        {
            writer.WriteStartElement("oneCellAnchor", "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing");
        }
        else
        {
            writer.WriteStartElement("twoCellAnchor", "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing");
        }
        WriteCellMarker(writer, "from", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing");
        if (anchor.galtenix())
        {
            writer.WriteStartElement("cNvPr", "http://schemas.openxmlformats.org/drawingml/2006/main");
            // The int cast truncates the converted size, so a converted value of 12.7 is written
            // as "12".
            int size = (int)UnitConverter.vbn(shape.Width, MeasureUnits.EMU);
            writer.WriteAttributeString("cx", size.ToString());
            size = (int)UnitConverter.vbn(shape.Height, MeasureUnits.EMU);
            writer.WriteAttributeString("cy", size.ToString());
            writer.WriteEndElement();
        }
        else
        {
            WriteCellMarker(writer, "to", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing");
        }

        // Reading begins at the stream's current Position, so it is reset to 0 to load the whole
        // content.
        dataStream.Position = 0;
        XmlReader dataReader = UtilityMethods.bur(dataStream);
        // Set once some cNvPr element has an id attribute equal to the shape's ID; it decides
        // which stream is copied below.
        bool found = false;
        XmlDocument document = new XmlDocument();
        document.Load(dataReader);
        // GetElementsByTagName matches the qualified name, so only elements written exactly as
        // "cNvPr" are found, not prefixed ones such as "xdr:cNvPr".
        XmlNodeList nodes = document.GetElementsByTagName("cNvPr");
        if (nodes.Count > 0)
        {
            for (int nodeIndex = 0; nodeIndex < nodes.Count; nodeIndex++)
            {
                if (nodes[nodeIndex].Attributes.Count <= 0)
                {
                    continue;
                }
                for (int attributeIndex = 0; attributeIndex < nodes[nodeIndex].Attributes.Count; attributeIndex++)
                {
                    // The id is compared as text, so an attribute value of "007" does not match an
                    // ID of 7.
                    if (nodes[nodeIndex].Attributes[attributeIndex].Name == "id"
                        && nodes[nodeIndex].Attributes[attributeIndex].Value == shape.ID.ToString())
                    {
                        found = true;
                    }
                }
                // An element's name attribute is rewritten only after found has been set by a
                // matching id.
                if (!found)
                {
                    continue;
                }
                for (int attributeIndex = 0; attributeIndex < nodes[nodeIndex].Attributes.Count; attributeIndex++)
                {
                    if (nodes[nodeIndex].Attributes[attributeIndex].Name == "name")
                    {
                        nodes[nodeIndex].Attributes[attributeIndex].Value = shape.Name;
                    }
                }
            }
        }

        // The edited tree is saved to memory and read back so that it reaches the writer through
        // the same bur reader as the original stream.
        MemoryStream buffer = new MemoryStream();
        document.Save(buffer);
        buffer.Position = 0;
        XmlReader reader = UtilityMethods.bur(buffer);
        // With no matching id, the edited copy is ignored and the original stream is copied
        // instead, with all whitespace kept.
        if (reader != null && found)
        {
            // With the reader not yet positioned, WriteNode copies every node up to the end of the
            // stream.
            writer.WriteNode(reader, false);
        }
        else
        {
            dataStream.Position = 0;
            reader = UtilityMethods.bur(dataStream);
            (reader as XmlTextReader).WhitespaceHandling = WhitespaceHandling.All;
            writer.WriteNode(reader, false);
        }
        // An empty cNvPr element in the main namespace follows the copied content; the next line
        // closes the anchor opened above.
        writer.WriteElementString("cNvPr", "http://schemas.openxmlformats.org/drawingml/2006/main", string.Empty);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a pic element in the main DrawingML namespace holding from and to markers in that
    /// namespace, the copied shape stream, and an empty clientData element. No id matching or
    /// renaming happens here. A missing or empty stream writes nothing.
    /// </summary>
    public void WriteDrawingAnchor(XmlWriter writer, XlsShape shape, WorksheetDataHolder shapeRelationsCollection, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (shape == null)
        {
            throw new ArgumentNullException("picture");
        }
        if (shapeRelationsCollection == null)
        {
            throw new ArgumentNullException("shapeRelationsCollection");
        }

        Stream stream = shape.XmlDataStream;
        if (stream == null || stream.Length <= 0)
        {
            return;
        }

        string namespaceUri = "http://schemas.openxmlformats.org/drawingml/2006/main";
        writer.WriteStartElement("pic", namespaceUri);
        WriteCellMarker(writer, "from", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, namespaceUri);
        WriteCellMarker(writer, "to", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, namespaceUri);
        // Rewound so the copy starts at the beginning of the stored XML whatever its prior
        // position.
        stream.Position = 0;
        XmlReader reader = UtilityMethods.bur(stream);
        writer.WriteNode(reader, false);
        writer.WriteElementString("clientData", "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing", string.Empty);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Any call to this overload throws, so callers must use the shape overload.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(XmlWriter writer, Type type)
    {
        throw new Exception();
    }

    /// <summary>
    /// Maps the two cell flags to a name: IsMoveWithCell false gives "onecell" whatever the size
    /// flag is; move true with size false gives "twoCell"; both true give "absolute". A null shape
    /// throws.
    /// </summary>
    public static string GetAnchorType(XlsShape shape)
    {
        if (shape == null)
        {
            throw new ArgumentNullException("oshape");
        }
        string anchorType;
        if (!shape.IsMoveWithCell)
        {
            anchorType = "onecell";
        }
        else if (!shape.IsSizeWithCell)
        {
            anchorType = "twoCell";
        }
        else
        {
            anchorType = "absolute";
        }
        return anchorType;
    }

    /// <summary>
    /// Writes one marker element named by tag in the namespace passed as prefix. XlsWorksheet
    /// sheets get column, row and pixel-scaled offsets; any other sheet, null included, gets a
    /// relative marker built from col and row only, with both offsets ignored.
    /// </summary>
    internal void WriteCellMarker(XmlWriter writer, string tag, int col, int colOffset, int row, int rowOffset, XlsWorksheetBase worksheet, string prefix)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        // A null tag also throws ArgumentOutOfRangeException here, not ArgumentNullException.
        if (tag == null || tag.Length == 0)
        {
            throw new ArgumentOutOfRangeException("tag");
        }
        if (worksheet is XlsWorksheet)
        {
            WriteWorksheetCellMarker(writer, tag, col, colOffset, row, rowOffset, worksheet, prefix);
            return;
        }
        WriteRelativeMarker(writer, tag, col, row, prefix);
    }

    /// <summary>
    /// Private and called only from WriteCellMarker, so the sheet always arrives as an
    /// XlsWorksheet. Offsets are scaled by the cell's pixel size, converted by UnitConverter.vbn
    /// with MeasureUnits.EMU, rounded, and written with zero-based indices.
    /// </summary>
    private void WriteWorksheetCellMarker(XmlWriter writer, string tag, int col, int colOffset, int row, int rowOffset, XlsWorksheetBase sheet, string prefix)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException("Worksheet");
        }
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (tag == null || tag.Length == 0)
        {
            throw new ArgumentOutOfRangeException("tag");
        }

        XlsWorksheet worksheet = sheet as XlsWorksheet;
        // The width is looked up with the incoming column, before the decrement below; 1 is the
        // fallback when the sheet is not an XlsWorksheet.
        int columnWidth = worksheet != null ? worksheet.GetColumnWidthPixels(col) : 1;
        double columnOffsetEmu = columnWidth;
        // For example, a 64-pixel column with offset 512 gives 64 * 512 / 1024 = 32 before
        // conversion and rounding.
        columnOffsetEmu = columnOffsetEmu * colOffset / 1024;
        columnOffsetEmu = Math.Round(UnitConverter.vbn(columnOffsetEmu, MeasureUnits.EMU));
        // The written index is one less than the input, so column 3 is written as "2".
        col--;

        int rowHeight = worksheet != null ? worksheet.GetRowHeightPixels(row) : 1;
        double rowOffsetEmu = rowHeight;
        // Rows divide by 256 rather than 1024: a 20-pixel row with offset 128 gives 20 * 128 / 256
        // = 10 before conversion.
        rowOffsetEmu = rowOffsetEmu * rowOffset / 256;
        rowOffsetEmu = Math.Round(UnitConverter.vbn(rowOffsetEmu, MeasureUnits.EMU));
        row--;

        writer.WriteStartElement(tag, prefix);
        writer.WriteElementString("col", prefix, col.ToString());
        // The value was already rounded, so this cast only drops the fraction-free double to int.
        writer.WriteElementString("colOff", prefix, ((int)columnOffsetEmu).ToString());
        writer.WriteElementString("row", prefix, row.ToString());
        writer.WriteElementString("rowOff", prefix, ((int)rowOffsetEmu).ToString());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes x into an off child and y into an ext child, each divided by 4000 and formatted with
    /// XmlConvert, so the text never depends on the current culture.
    /// </summary>
    private void WriteRelativeMarker(XmlWriter writer, string tag, int x, int y, string prefix)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (tag == null || tag.Length == 0)
        {
            throw new ArgumentOutOfRangeException("tag");
        }
        writer.WriteStartElement(tag, prefix);
        string value = this.FormatRelativeCoordinate(x);
        writer.WriteElementString("off", prefix, value);
        value = this.FormatRelativeCoordinate(y);
        writer.WriteElementString("ext", prefix, value);
        writer.WriteEndElement();
    }

    private string FormatRelativeCoordinate(int value)
    {
        // Double division keeps fractions: 6000 becomes "1.5" and 1000 becomes "0.25".
        return XmlConvert.ToString(value / 4000.0);
    }

    /// <summary>
    /// Writes an outer ext element in outerNamespace holding an off child with x and y attributes
    /// and an ext child with cx and cy, both in innerNamespace. Only writer is checked for null.
    /// </summary>
    public static void WriteOffsetAndExtent(XmlWriter writer, string outerNamespace, string innerNamespace, int x, int y, int width, int height)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        writer.WriteStartElement("ext", outerNamespace);

        writer.WriteStartElement("off", innerNamespace);
        writer.WriteAttributeString("x", x.ToString());
        writer.WriteAttributeString("y", y.ToString());
        writer.WriteEndElement();
        writer.WriteStartElement("ext", innerNamespace);
        writer.WriteAttributeString("cx", width.ToString());
        writer.WriteAttributeString("cy", height.ToString());
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Besides writer, shape must be non-null and an XlsShape, because the casts below throw for
    /// any other IShape. The x and y values go into the first inner ext as cx and cy, and width and
    /// height into the second. When dvj is set, two more elements carry values taken from it.
    /// </summary>
    internal static void WriteShapeTransform(XmlWriter writer, string outerNamespace, string innerNamespace, int x, int y, int width, int height, IShape shape)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("tagName");
        }
        writer.WriteStartElement("off", outerNamespace);
        if (shape.Rotation != 0)
        {
            // Rotation is multiplied by 60000, so 45 is written as "2700000"; a rotation of 0
            // writes no rot attribute.
            int rotation = shape.Rotation * 60000;
            writer.WriteAttributeString("rot", rotation.ToString());
        }
        if (((XlsShape)shape).IsFlipH)
        {
            writer.WriteAttributeString("descr", "");
        }
        if (((XlsShape)shape).IsFlipV)
        {
            writer.WriteAttributeString("name", "");
        }

        writer.WriteStartElement("ext", innerNamespace);
        writer.WriteAttributeString("cx", x.ToString());
        writer.WriteAttributeString("cy", y.ToString());
        writer.WriteEndElement();

        writer.WriteStartElement("ext", innerNamespace);
        writer.WriteAttributeString("cx", width.ToString());
        writer.WriteAttributeString("cy", height.ToString());
        writer.WriteEndElement();

        XlsShape xlsShape = shape as XlsShape;
        if (xlsShape != null && xlsShape.dvj != null)
        {
            writer.WriteStartElement("ext", innerNamespace);
            int left = xlsShape.dvj.azzp();
            writer.WriteAttributeString("uri", left.ToString());
            int top = xlsShape.dvj.azzr();
            writer.WriteAttributeString("fmla", top.ToString());
            writer.WriteEndElement();
            writer.WriteStartElement("ole", innerNamespace);
            // Each extent is a difference of two dvj results; for example, azzs() 400 and azzp()
            // 100 give 300.
            int childWidth = xlsShape.dvj.azzs() - xlsShape.dvj.azzp();
            int childHeight = xlsShape.dvj.azzt() - xlsShape.dvj.azzr();
            writer.WriteAttributeString("cx", childWidth.ToString());
            writer.WriteAttributeString("cy", childHeight.ToString());
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a cNvPr element with id, name, optional title and hidden attributes, an optional
    /// hlinkClick child, and optional raw XML. holder is not null-checked here and is used whenever
    /// a new id is needed or the shape is a hyperlink.
    /// </summary>
    protected void WriteNonVisualProperties(XmlWriter writer, XlsShape shape, WorksheetDataHolder holder, string namespaceUri)
    {
        writer.WriteStartElement("cNvPr", namespaceUri);
        int shapeId = 0;
        // A positive ID is kept only for XlsPrstGeomShape; every other shape gets a new number
        // from the context counter.
        if (shape.ID > 0 && shape is XlsPrstGeomShape)
        {
            shapeId = shape.ID;
        }
        else
        {
            ChartContext context = holder.uxu();
            int nextId;
            // Takes alnn() plus one, passes it to alno and uses it as the id; a counter of 4 gives
            // id 5, so each such call uses up a number.
            context.alno(nextId = context.alnn() + 1);
            shapeId = nextId;
        }
        writer.WriteAttributeString("id", shapeId.ToString());

        string name = shape.Name;
        if (name != null && name.Length > 0)
        {
            writer.WriteAttributeString("name", name);
        }
        else
        {
            // Without a name the shape is called "Shape " plus its id, for example "Shape 5".
            writer.WriteAttributeString("name", "Shape " + shapeId.ToString());
        }

        string alternativeText = shape.AlternativeText;
        if (alternativeText != null && alternativeText.Length > 0)
        {
            writer.WriteAttributeString("title", alternativeText);
        }

        if (!shape.Visible)
        {
            writer.WriteAttributeString("hidden", "1");
        }

        if (shape.IsHyperlink)
        {
            writer.WriteStartElement("hlinkClick", "http://schemas.openxmlformats.org/drawingml/2006/main");
            // Adds the shape's ImageRelation to the holder's collection and writes the returned
            // relation id as an r:id attribute.
            string relationId = holder.uyc().Add(shape.ImageRelation);
            writer.WriteAttributeString("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", relationId);
            writer.WriteEndElement();
        }

        string rawXml;
        // Stored text under the "rid" key is written verbatim inside cNvPr; WriteRaw does no
        // escaping or checking of it.
        if (shape.dvm != null && shape.dvm.TryGetValue("rid", out rawXml))
        {
            writer.WriteRaw(rawXml);
        }
        writer.WriteEndElement();
    }

    protected void WriteBodyProperties(XmlWriter writer, ExcelShapeType shapeType)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        // Writes a bodyPr element with a val2 attribute and an empty headEnd child.
        writer.WriteStartElement("bodyPr", "http://schemas.openxmlformats.org/drawingml/2006/main");
        if (shapeType == ExcelShapeType.Oval)
        {
            writer.WriteAttributeString("val2", "ctr");
        }
        else
        {
            writer.WriteAttributeString("val2", "ctr");
        }
        writer.WriteStartElement("headEnd", "http://schemas.openxmlformats.org/drawingml/2006/main");
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes an outer outerShdw in the urn:schemas-microsoft-com:office:cs namespace wrapping a
    /// DrawingML outerShdw with an srgbClr child. Only writer is checked for null; shape and its
    /// Shadow must be non-null.
    /// </summary>
    protected void WriteShadowEffect(XmlWriter writer, XlsPrstGeomShape shape)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        writer.WriteStartElement("outerShdw", "urn:schemas-microsoft-com:office:cs");
        writer.WriteStartElement("outerShdw", "http://schemas.openxmlformats.org/drawingml/2006/main");

        int blur = shape.Shadow.Blur;
        writer.WriteAttributeString("blurRad", blur.ToString());
        int distance = shape.Shadow.Distance;
        writer.WriteAttributeString("dist", distance.ToString());
        int angle = shape.Shadow.Angle;
        writer.WriteAttributeString("dir", angle.ToString());

        // A size of zero or less, or exactly 100000, writes algn="t" instead of scale attributes;
        // a size of 50000 writes sx and sy as "50000".
        if (shape.Shadow.Size <= 0 || shape.Shadow.Size == 100000)
        {
            writer.WriteAttributeString("algn", "t");
        }
        else
        {
            int size = shape.Shadow.Size;
            writer.WriteAttributeString("sx", size.ToString());
            writer.WriteAttributeString("sy", size.ToString());
        }

        writer.WriteAttributeString("rotWithShape", "0");
        writer.WriteStartElement("srgbClr", "http://schemas.openxmlformats.org/drawingml/2006/main");
        Color color = shape.Shadow.Color;
        // Writes six hex digits with alpha dropped, so (255, 128, 0) becomes "FF8000".
        writer.WriteAttributeString("val", string.Format("{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B));

        // Only a transparency above 1000 adds a schemeClr element, nested inside srgbClr.
        if (shape.Shadow.Transparency > 1000)
        {
            writer.WriteStartElement("schemeClr", "http://schemas.openxmlformats.org/drawingml/2006/main");
            int transparency = shape.Shadow.Transparency;
            writer.WriteAttributeString("val", transparency.ToString());
            writer.WriteEndElement();
        }
        // These three closes end srgbClr, then the inner outerShdw, then the outer one; schemeClr
        // is closed in its own branch.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes fill, then line formatting. A fill that is not NoFill must implement IGradientFill or
    /// the cast throws. NoFill writes an empty ln element. The line is written for Line and
    /// StraightConnector1 shapes whatever HasLineFormat says, and for other shapes only when the
    /// line format exists and is visible.
    /// </summary>
    protected void WriteShapeProperties(XmlWriter writer, XlsShape shape, ChartContext context, RelationsCollection relations)
    {
        if (shape.HasFill)
        {
            if (shape.Fill.FillType != ShapeFillType.NoFill)
            {
                IGradientFill fill = (IGradientFill)shape.Fill;
                ChartXmlWriter.WriteShapeFill(writer, fill, context, relations);
            }
            else
            {
                writer.WriteStartElement("ln", "http://schemas.openxmlformats.org/drawingml/2006/main");
                writer.WriteEndElement();
            }
        }

        if (shape.prstGomShapeType == PrstGeomShapeType.Line
            || (shape.HasLineFormat && shape.Line.Visible)
            || shape.prstGomShapeType == PrstGeomShapeType.StraightConnector1)
        {
            IShapeLineFormat line = shape.Line;
            // The workbook comes from the context and must be an IWorkbook, or the cast throws.
            this.WriteLineFormat(writer, line, (IWorkbook)context.alna());
        }
    }

    /// <summary>
    /// Writes one ln element with width, compound style, color, dash and arrowheads. lineFormat
    /// must be an XlsShapeLineFormat when Weight is above zero, because the NoFill check casts it.
    /// </summary>
    protected void WriteLineFormat(XmlWriter writer, IShapeLineFormat lineFormat, IWorkbook workbook)
    {
        writer.WriteStartElement("ln", "http://schemas.openxmlformats.org/drawingml/2006/main");
        // A zero weight writes w="0" plus noFill; any other weight is multiplied by 12700 and
        // truncated, so 0.75 gives "9525" and 1.5 gives "19050".
        if (lineFormat.Weight == 0)
        {
            double weight = lineFormat.Weight;
            writer.WriteAttributeString("w", weight.ToString());
            writer.WriteStartElement("noFill", "http://schemas.openxmlformats.org/drawingml/2006/main");
            writer.WriteEndElement();
        }
        else
        {
            int width = (int)(lineFormat.Weight * 12700);
            writer.WriteAttributeString("w", width.ToString());
        }

        XLSXShapeLineStyle lineStyle = (XLSXShapeLineStyle)lineFormat.Style;
        // Any style other than sng is written as its enum name in cmpd.
        if (lineStyle != XLSXShapeLineStyle.sng)
        {
            writer.WriteAttributeString("cmpd", lineStyle.ToString());
        }

        if (lineFormat.Weight > 0 && !((XlsShapeLineFormat)lineFormat).NoFill)
        {
            // The alpha passed is one minus Transparency, so a transparency of 0.25 gives 0.75.
            ChartXmlWriter.WriteColorWithAlpha(writer, (OColor)lineFormat.ForeColor, false, workbook, 1 - lineFormat.Transparency);
        }

        // A dash style with no case below leaves prstDash without a val attribute.
        if (lineFormat.DashStyle != ShapeDashLineStyleType.Solid)
        {
            writer.WriteStartElement("prstDash", "http://schemas.openxmlformats.org/drawingml/2006/main");
            ShapeDashLineStyleType dashStyle = lineFormat.DashStyle;
            switch (dashStyle)
            {
                case ShapeDashLineStyleType.Solid:
                    writer.WriteAttributeString("val", "solid");
                    break;
                case ShapeDashLineStyleType.DottedRound:
                    writer.WriteAttributeString("val", "sysDot");
                    break;
                case ShapeDashLineStyleType.Dotted:
                    writer.WriteAttributeString("val", "sysDash");
                    break;
                case ShapeDashLineStyleType.Dashed:
                    writer.WriteAttributeString("val", "dash");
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
                    writer.WriteAttributeString("val", "lgDashDotDot");
                    break;
            }
            writer.WriteEndElement();
        }

        // A head element is written only for an arrow style other than LineNoArrow. Width or
        // length values with no case below leave that attribute out.
        if (lineFormat.BeginArrowHeadStyle != ShapeArrowStyleType.LineNoArrow)
        {
            writer.WriteStartElement("headEnd", "http://schemas.openxmlformats.org/drawingml/2006/main");
            ShapeArrowStyleType beginStyle = lineFormat.BeginArrowHeadStyle;
            switch (beginStyle)
            {
                case ShapeArrowStyleType.LineNoArrow:
                    writer.WriteAttributeString("type", "none");
                    break;
                case ShapeArrowStyleType.LineArrow:
                    writer.WriteAttributeString("type", "triangle");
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
                    writer.WriteAttributeString("type", "arrow");
                    break;
            }
            ShapeArrowWidthType beginWidth = lineFormat.BeginArrowheadWidth;
            switch (beginWidth)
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
            ShapeArrowLengthType beginLength = lineFormat.BeginArrowheadLength;
            switch (beginLength)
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

        // Mirrors the head-end block for the tail end, using the End properties.
        if (lineFormat.EndArrowHeadStyle != ShapeArrowStyleType.LineNoArrow)
        {
            writer.WriteStartElement("tailEnd", "http://schemas.openxmlformats.org/drawingml/2006/main");
            ShapeArrowStyleType endStyle = lineFormat.EndArrowHeadStyle;
            switch (endStyle)
            {
                case ShapeArrowStyleType.LineNoArrow:
                    writer.WriteAttributeString("type", "none");
                    break;
                case ShapeArrowStyleType.LineArrow:
                    writer.WriteAttributeString("type", "triangle");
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
                    writer.WriteAttributeString("type", "arrow");
                    break;
            }
            ShapeArrowWidthType endWidth = lineFormat.EndArrowheadWidth;
            switch (endWidth)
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
            ShapeArrowLengthType endLength = lineFormat.EndArrowheadLength;
            switch (endLength)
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
        writer.WriteEndElement();
    }

    public DrawingShapeSerializer()
    {
    }
}
