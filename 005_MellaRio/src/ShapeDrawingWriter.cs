/*
 * Writes drawing-anchor XML for spreadsheet shapes: a cell-based or chart-relative anchor, then
 * the shape's stored XML copied into the output, then a closing element. The main entry point
 * checks `IsRelative` and sends relative shapes to `WriteAnchorContent`. Other shapes get two
 * anchor points, or one point plus an extent, before their stored XML; that XML may first be
 * rewritten so a matching node carries the current `Name`. Both anchor paths go through
 * `WriteAnchorPoint`, which picks cell/offset output for worksheets and scaled coordinates for
 * other sheets. Further overloads write transforms, non-visual properties, shadow, fill and line
 * properties straight to the forward-only `XmlWriter`, so call order fixes element order.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class ShapeDrawingWriter : TextBoxShapeWriter
{
    /// <summary>
    /// Emits the whole anchor for one shape; `relations` is not null-checked here and is only
    /// passed on to `WriteAnchorContent`. A shape with no stored XML, or a zero-length stream,
    /// produces no output at all, not even the start element.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(XmlWriter writer, XlsShape shape, WorksheetDataHolder holder, RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (shape == null)
            throw new ArgumentNullException("");
        if (holder == null)
            throw new ArgumentNullException("");

        // Relative shapes are handled entirely by `WriteAnchorContent`, which always writes two
        // anchor points and copies the stored XML unchanged.
        if (shape.IsRelative)
        {
            WriteAnchorContent(writer, shape, holder, relations);
            return;
        }

        Stream dataStream = shape.XmlDataStream;
        if (dataStream == null || dataStream.Length <= 0L)
            return;

        // The result of `alsf` decides two things: which start element is opened here, and whether
        // the second anchor point or a width/height extent follows the first point.
        AnchorData anchor = shape.ClientAnchor;
        if (!anchor.alsf())
            writer.WriteStartElement("", "");
        else
            writer.WriteStartElement("", "");

        WriteAnchorPoint(writer, "", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, "");

        if (!anchor.alsf())
        {
            // Without the flag, the shape is anchored by its bottom-right cell and offsets as well
            // as its top-left one.
            WriteAnchorPoint(writer, "", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, "");
        }
        else
        {
            // With the flag, only the top-left point is cell-based and the size is written as
            // width and height, each passed through `UnitConverter.vas` with `MeasureUnits.EMU`
            // and truncated to int.
            writer.WriteStartElement("", "");
            int size = (int)UnitConverter.vas(shape.Width, MeasureUnits.EMU);
            writer.WriteAttributeString("", size.ToString());
            size = (int)UnitConverter.vas(shape.Height, MeasureUnits.EMU);
            writer.WriteAttributeString("", size.ToString());
            writer.WriteEndElement();
        }

        // The stream is rewound before loading because its position may have been left at the end
        // by an earlier read; otherwise the loader would see no content.
        dataStream.Position = 0L;
        XmlReader sourceReader = UtilityMethods.buc(dataStream);
        bool idMatched = false;
        XmlDocument document = new XmlDocument();
        document.Load(sourceReader);
        // Each element with the searched tag is scanned for an attribute whose value equals the
        // shape's ID as text. Once such a node is found, the first attribute with the target name
        // on that node receives `shape.Name`.
        XmlNodeList nodes = document.GetElementsByTagName("");

        for (int nodeIndex = 0; nodeIndex < nodes.Count; nodeIndex++)
        {
            XmlAttributeCollection attributes = nodes[nodeIndex].Attributes;
            if (attributes.Count <= 0)
                continue;

            for (int attributeIndex = 0; attributeIndex < attributes.Count; attributeIndex++)
            {
                if (attributes[attributeIndex].Name == "" && attributes[attributeIndex].Value == shape.ID.ToString())
                    idMatched = true;
            }

            // `idMatched` is set once and never cleared inside the loop, so every node visited
            // after the first match is also renamed.
            if (!idMatched)
                continue;

            for (int attributeIndex = 0; attributeIndex < attributes.Count; attributeIndex++)
            {
                if (attributes[attributeIndex].Name == "")
                {
                    attributes[attributeIndex].Value = shape.Name;
                    break;
                }
            }
        }

        // The possibly edited document is saved to memory and re-read. It is written out only if a
        // match was found, so an unmatched shape keeps its stored XML byte for byte.
        MemoryStream buffer = new MemoryStream();
        document.Save(buffer);
        buffer.Position = 0L;
        XmlReader shapeReader = UtilityMethods.buc(buffer);

        if (shapeReader != null && idMatched)
        {
            writer.WriteNode(shapeReader, false);
        }
        else
        {
            // Fallback path: the original stream is rewound and copied with all whitespace
            // preserved, with no rename applied.
            dataStream.Position = 0L;
            shapeReader = UtilityMethods.buc(dataStream);
            (shapeReader as XmlTextReader).WhitespaceHandling = WhitespaceHandling.All;
            writer.WriteNode(shapeReader, false);
        }

        // The trailing empty element and the end tag must come after the copied shape XML, because
        // the writer cannot insert content earlier.
        writer.WriteElementString("", "", string.Empty);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes two cell-based anchor points and then copies the stored shape XML as is, with no ID
    /// matching or renaming. It returns without output when the stream is null or empty, and throws
    /// when `writer`, `shape` or `holder` is null.
    /// </summary>
    public void WriteAnchorContent(XmlWriter writer, XlsShape shape, WorksheetDataHolder holder, RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (shape == null)
            throw new ArgumentNullException("");
        if (holder == null)
            throw new ArgumentNullException("");

        Stream dataStream = shape.XmlDataStream;
        if (dataStream == null || dataStream.Length <= 0L)
            return;

        string elementNamespace = "";
        writer.WriteStartElement("", elementNamespace);
        WriteAnchorPoint(writer, "", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, elementNamespace);
        WriteAnchorPoint(writer, "", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, elementNamespace);
        dataStream.Position = 0L;
        XmlReader reader = UtilityMethods.buc(dataStream);
        writer.WriteNode(reader, false);
        writer.WriteElementString("", "", string.Empty);
        writer.WriteEndElement();
    }

    /// <summary>
    /// This overload is not supported by this writer and always throws.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(XmlWriter writer, Type type)
    {
        throw new Exception("");
    }

    /// <summary>
    /// Maps the shape's move/size behaviour to one of three attribute values. A shape that does not
    /// move with cells gets the first value. One that moves but does not resize gets the second.
    /// One that both moves and resizes gets the third.
    /// </summary>
    public static string __n5feceb66ffc86f38d952786c(XlsShape shape)
    {
        if (shape == null)
            throw new ArgumentNullException("");

        if (!shape.IsMoveWithCell)
            return "";
        if (!shape.IsSizeWithCell)
            return "";
        return "";
    }

    /// <summary>
    /// Dispatches on the sheet type. An `XlsWorksheet` gets column/row indexes with EMU offsets.
    /// Any other sheet, including null, gets the chart form, where the offsets are ignored and
    /// column and row are scaled as plain coordinates.
    /// </summary>
    internal void WriteAnchorPoint(XmlWriter writer, string elementName, int column, int columnOffset, int row, int rowOffset, XlsWorksheetBase sheet, string elementNamespace)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (elementName == null || elementName.Length == 0)
            throw new ArgumentOutOfRangeException("");

        if (sheet is XlsWorksheet)
        {
            WriteWorksheetAnchorPoint(writer, elementName, column, columnOffset, row, rowOffset, sheet, elementNamespace);
            return;
        }

        WriteChartAnchorPoint(writer, elementName, column, row, elementNamespace);
    }

    /// <summary>
    /// `columnOffset` is treated as 1024ths of the column's pixel width and `rowOffset` as 256ths
    /// of the row's pixel height. Each is scaled to pixels, converted with `UnitConverter.vas` to
    /// EMU and rounded. For example, a 64-pixel column with offset 512 gives 32 pixels before
    /// conversion.
    /// </summary>
    private void WriteWorksheetAnchorPoint(XmlWriter writer, string elementName, int column, int columnOffset, int row, int rowOffset, XlsWorksheetBase sheet, string elementNamespace)
    {
        if (sheet == null)
            throw new ArgumentNullException("");
        if (writer == null)
            throw new ArgumentNullException("");
        if (elementName == null || elementName.Length == 0)
            throw new ArgumentOutOfRangeException("");

        XlsWorksheet worksheet = sheet as XlsWorksheet;

        // Without a worksheet the cell size falls back to 1 pixel, so the offset alone sets the
        // scaled value.
        int columnWidth = worksheet != null ? worksheet.GetColumnWidthPixels(column) : 1;
        double columnOffsetEmu = columnWidth;
        columnOffsetEmu = columnOffsetEmu * columnOffset / 1024d;
        columnOffsetEmu = Math.Round(UnitConverter.vas(columnOffsetEmu, MeasureUnits.EMU));
        // The written column and row are one less than the values passed in; for example, column 3
        // is written as 2.
        column--;

        int rowHeight = worksheet != null ? worksheet.GetRowHeightPixels(row) : 1;
        double rowOffsetEmu = rowHeight;
        rowOffsetEmu = rowOffsetEmu * rowOffset / 256d;
        rowOffsetEmu = Math.Round(UnitConverter.vas(rowOffsetEmu, MeasureUnits.EMU));
        row--;

        writer.WriteStartElement(elementName, elementNamespace);
        writer.WriteElementString("", elementNamespace, column.ToString());
        writer.WriteElementString("", elementNamespace, ((int)columnOffsetEmu).ToString());
        writer.WriteElementString("", elementNamespace, row.ToString());
        writer.WriteElementString("", elementNamespace, ((int)rowOffsetEmu).ToString());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes an anchor point as two fractional coordinates, x then y. Unlike the worksheet form,
    /// this form has no offsets.
    /// </summary>
    private void WriteChartAnchorPoint(XmlWriter writer, string elementName, int x, int y, string elementNamespace)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (elementName == null || elementName.Length == 0)
            throw new ArgumentOutOfRangeException("");

        writer.WriteStartElement(elementName, elementNamespace);
        string value = ToRelativeCoordinate(x);
        writer.WriteElementString("", elementNamespace, value);
        value = ToRelativeCoordinate(y);
        writer.WriteElementString("", elementNamespace, value);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Divides by 4000 and formats with `XmlConvert`, which uses invariant formatting. For example,
    /// 2000 becomes "0.5" and 4000 becomes "1".
    /// </summary>
    private string ToRelativeCoordinate(int value)
    {
        return XmlConvert.ToString(value / 4000d);
    }

    /// <summary>
    /// Writes a transform with a position child holding x and y, then a size child holding width
    /// and height, in that fixed order. No rotation, flip or child values are written.
    /// </summary>
    public static void __n5feceb66ffc86f38d952786c(XmlWriter writer, string outerNamespace, string innerNamespace, int x, int y, int width, int height)
    {
        if (writer == null)
            throw new ArgumentNullException("");

        writer.WriteStartElement("", outerNamespace);
        writer.WriteStartElement("", innerNamespace);
        writer.WriteAttributeString("", x.ToString());
        writer.WriteAttributeString("", y.ToString());
        writer.WriteEndElement();
        writer.WriteStartElement("", innerNamespace);
        writer.WriteAttributeString("", width.ToString());
        writer.WriteAttributeString("", height.ToString());
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Same as the plain transform, but adds rotation and flips from the shape and, when `dts` is
    /// present, child offset and extent elements. `shape` is cast to `XlsShape` for the flip
    /// checks, so it must be one.
    /// </summary>
    internal static void __n5feceb66ffc86f38d952786c(XmlWriter writer, string outerNamespace, string innerNamespace, int x, int y, int width, int height, IShape shape)
    {
        if (writer == null)
            throw new ArgumentNullException("");

        writer.WriteStartElement("", outerNamespace);

        if (shape.Rotation != 0)
        {
            // Rotation is multiplied by 60000 before writing; for example, 45 becomes 2700000. A
            // rotation of zero writes no attribute at all.
            int rotation = shape.Rotation * 60000;
            writer.WriteAttributeString("", rotation.ToString());
        }
        if (((XlsShape)shape).IsFlipH)
            writer.WriteAttributeString("", "");
        if (((XlsShape)shape).IsFlipV)
            writer.WriteAttributeString("", "");

        writer.WriteStartElement("", innerNamespace);
        writer.WriteAttributeString("", x.ToString());
        writer.WriteAttributeString("", y.ToString());
        writer.WriteEndElement();
        writer.WriteStartElement("", innerNamespace);
        writer.WriteAttributeString("", width.ToString());
        writer.WriteAttributeString("", height.ToString());
        writer.WriteEndElement();

        XlsShape xlsShape = shape as XlsShape;
        if (xlsShape != null && xlsShape.dts != null)
        {
            writer.WriteStartElement("", innerNamespace);
            int childX = xlsShape.dts.azyu();
            writer.WriteAttributeString("", childX.ToString());
            int childY = xlsShape.dts.azyw();
            writer.WriteAttributeString("", childY.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("", innerNamespace);
            // The child extent is the difference between the values from `dts`: `azyx` minus
            // `azyu` for width and `azyy` minus `azyw` for height. For example, 100 and 400 give
            // 300.
            int childWidth = xlsShape.dts.azyx() - xlsShape.dts.azyu();
            int childHeight = xlsShape.dts.azyy() - xlsShape.dts.azyw();
            writer.WriteAttributeString("", childWidth.ToString());
            writer.WriteAttributeString("", childHeight.ToString());
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the non-visual properties element: id, name, optional alternative text, hidden flag,
    /// optional hyperlink relation and raw extra XML from `dtu`.
    /// </summary>
    protected void __n5feceb66ffc86f38d952786c(XmlWriter writer, XlsShape shape, WorksheetDataHolder holder, string elementNamespace)
    {
        writer.WriteStartElement("", elementNamespace);

        int shapeId;
        // Only a preset-geometry shape with a positive ID keeps its own ID. Every other shape
        // draws a new one: the value from `alms` plus one is written back through `almt`. For
        // example, 7 yields ID 8 and stores 8, so the next shape gets 9.
        if (shape.ID > 0 && shape is XlsPrstGeomShape)
        {
            shapeId = shape.ID;
        }
        else
        {
            WorkbookSerializer chartData = holder.uwz();
            int nextId = chartData.alms() + 1;
            chartData.almt(nextId);
            shapeId = nextId;
        }

        writer.WriteAttributeString("", shapeId.ToString());

        string name = shape.Name;
        if (name != null && name.Length > 0)
            writer.WriteAttributeString("", name);
        else
            writer.WriteAttributeString("", "" + shapeId.ToString());

        string alternativeText = shape.AlternativeText;
        if (alternativeText != null && alternativeText.Length > 0)
            writer.WriteAttributeString("", alternativeText);

        // The hidden attribute is written only for invisible shapes; visible shapes omit it.
        if (!shape.Visible)
            writer.WriteAttributeString("", "");

        if (shape.IsHyperlink)
        {
            writer.WriteStartElement("", "");
            // The shape's image relation is added to the collection from `uxh`, and the returned
            // relation id is written as the link reference.
            string relationId = holder.uxh().Add(shape.ImageRelation);
            writer.WriteAttributeString("", "", relationId);
            writer.WriteEndElement();
        }

        string extraXml;
        // Extra XML stored under the lookup key is inserted raw, so it must already be well-formed
        // in this position.
        if (shape.dtu != null && shape.dtu.TryGetValue("", out extraXml))
            writer.WriteRaw(extraXml);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a geometry element whose attribute value depends only on whether the shape type is
    /// `Oval`, followed by one empty child element.
    /// </summary>
    protected void __n5feceb66ffc86f38d952786c(XmlWriter writer, ExcelShapeType shapeType)
    {
        if (writer == null)
            throw new ArgumentNullException("");

        writer.WriteStartElement("", "");
        if (shapeType == ExcelShapeType.Oval)
            writer.WriteAttributeString("", "");
        else
            writer.WriteAttributeString("", "");
        writer.WriteStartElement("", "");
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a shadow effect from `shape.Shadow`: blur, distance and angle attributes, scale or a
    /// fixed alternative, a fixed attribute, then a color with optional transparency.
    /// </summary>
    protected void __n5feceb66ffc86f38d952786c(XmlWriter writer, XlsPrstGeomShape shape)
    {
        if (writer == null)
            throw new ArgumentNullException("");

        writer.WriteStartElement("", "");
        writer.WriteStartElement("", "");
        int blur = shape.Shadow.Blur;
        writer.WriteAttributeString("", blur.ToString());
        int distance = shape.Shadow.Distance;
        writer.WriteAttributeString("", distance.ToString());
        int angle = shape.Shadow.Angle;
        writer.WriteAttributeString("", angle.ToString());

        // Scale is written twice (x and y) only when `Size` is positive and not 100000. Zero,
        // negative or exactly 100000 all take the fixed attribute instead.
        if (shape.Shadow.Size > 0 && shape.Shadow.Size != 100000)
        {
            int scaleX = shape.Shadow.Size;
            writer.WriteAttributeString("", scaleX.ToString());
            int scaleY = shape.Shadow.Size;
            writer.WriteAttributeString("", scaleY.ToString());
        }
        else
        {
            writer.WriteAttributeString("", "");
        }

        writer.WriteAttributeString("", "");
        writer.WriteStartElement("", "");
        Color color = shape.Shadow.Color;
        // The color is written as six uppercase hex digits from RGB; for example, R=255, G=128,
        // B=0 gives "FF8000". The alpha channel of `Color` is not used here.
        writer.WriteAttributeString("", string.Format("{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B));

        // A transparency child is added only above 1000; smaller values write no transparency.
        if (shape.Shadow.Transparency > 1000)
        {
            writer.WriteStartElement("", "");
            int transparency = shape.Shadow.Transparency;
            writer.WriteAttributeString("", transparency.ToString());
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes fill then line properties. The fill is skipped when `HasFill` is false, and a
    /// `NoFill` fill writes an empty element instead of calling `WriteShapeFill`.
    /// </summary>
    protected void __n5feceb66ffc86f38d952786c(XmlWriter writer, XlsShape shape, WorkbookSerializer chartData, RelationsCollection relations)
    {
        if (shape.HasFill)
        {
            if (shape.Fill.FillType != ShapeFillType.NoFill)
            {
                FillFormat fill = (FillFormat)shape.Fill;
                ChartTextWriter.WriteShapeFill(writer, fill, chartData, relations);
            }
            else
            {
                writer.WriteStartElement("", "");
                writer.WriteEndElement();
            }
        }

        // Line and straight-connector presets always get line properties, even without
        // `HasLineFormat`. Other shapes get them only when they have a line format that is
        // visible.
        if (shape.prstGomShapeType == PrstGeomShapeType.Line
            || (shape.HasLineFormat && shape.Line.Visible)
            || shape.prstGomShapeType == PrstGeomShapeType.StraightConnector1)
        {
            IShapeLineFormat line = shape.Line;
            this.__n5feceb66ffc86f38d952786c(writer, line, chartData.almf());
        }
    }

    /// <summary>
    /// Writes line properties in a fixed order: width, optional style, color, dash, then begin and
    /// end arrowheads. `line` must be an `XlsShapeLineFormat` when its weight is positive, because
    /// of the cast for `NoFill`.
    /// </summary>
    protected void __n5feceb66ffc86f38d952786c(XmlWriter writer, IShapeLineFormat line, IWorkbook workbook)
    {
        writer.WriteStartElement("", "");

        // A zero weight is written as is and followed by an empty child element. Any other weight
        // is converted from points at 12700 per point and truncated; for example, 0.75 becomes
        // 9525.
        if (line.Weight == 0d)
        {
            double weight = line.Weight;
            writer.WriteAttributeString("", weight.ToString());
            writer.WriteStartElement("", "");
            writer.WriteEndElement();
        }
        else
        {
            int width = (int)(line.Weight * 12700d);
            writer.WriteAttributeString("", width.ToString());
        }

        XLSXShapeLineStyle lineStyle = (XLSXShapeLineStyle)line.Style;
        // The style attribute is omitted for `sng`; other styles are written using the enum member
        // name.
        if (lineStyle != XLSXShapeLineStyle.sng)
            writer.WriteAttributeString("", lineStyle.ToString());

        // Color is written only for a positive weight and a line that is not `NoFill`. Alpha is
        // one minus transparency; for example, 0.25 gives 0.75.
        if (line.Weight > 0d && !((XlsShapeLineFormat)line).NoFill)
            ChartTextWriter.WriteColorWithAlpha(writer, (OColor)line.ForeColor, false, workbook, 1d - line.Transparency);

        // The dash element appears only for non-solid styles, so its `Solid` case is never
        // reached. A dash style not listed leaves the element without an attribute.
        if (line.DashStyle != ShapeDashLineStyleType.Solid)
        {
            writer.WriteStartElement("", "");
            switch (line.DashStyle)
            {
                case ShapeDashLineStyleType.Solid:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeDashLineStyleType.DottedRound:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeDashLineStyleType.Dotted:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeDashLineStyleType.Dashed:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeDashLineStyleType.MediumDashed:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeDashLineStyleType.DashDot:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeDashLineStyleType.MediumDashDot:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeDashLineStyleType.DashDotDot:
                    writer.WriteAttributeString("", "");
                    break;
            }
            writer.WriteEndElement();
        }

        // The begin arrowhead element is written only when it has a style. Its width and length
        // attributes are added only for the listed enum values.
        if (line.BeginArrowHeadStyle != ShapeArrowStyleType.LineNoArrow)
        {
            writer.WriteStartElement("", "");
            switch (line.BeginArrowHeadStyle)
            {
                case ShapeArrowStyleType.LineNoArrow:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeArrowStyleType.LineArrow:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeArrowStyleType.LineArrowStealth:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeArrowStyleType.LineArrowDiamond:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeArrowStyleType.LineArrowOval:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeArrowStyleType.LineArrowOpen:
                    writer.WriteAttributeString("", "");
                    break;
            }

            switch (line.BeginArrowheadWidth)
            {
                case ShapeArrowWidthType.ArrowHeadNarrow:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeArrowWidthType.ArrowHeadMedium:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeArrowWidthType.ArrowHeadWide:
                    writer.WriteAttributeString("", "");
                    break;
            }

            switch (line.BeginArrowheadLength)
            {
                case ShapeArrowLengthType.ArrowHeadShort:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeArrowLengthType.ArrowHeadMedium:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeArrowLengthType.ArrowHeadLong:
                    writer.WriteAttributeString("", "");
                    break;
            }
            writer.WriteEndElement();
        }

        // The end arrowhead follows the same rules as the begin arrowhead, but uses the end style,
        // width and length properties.
        if (line.EndArrowHeadStyle != ShapeArrowStyleType.LineNoArrow)
        {
            writer.WriteStartElement("", "");
            switch (line.EndArrowHeadStyle)
            {
                case ShapeArrowStyleType.LineNoArrow:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeArrowStyleType.LineArrow:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeArrowStyleType.LineArrowStealth:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeArrowStyleType.LineArrowDiamond:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeArrowStyleType.LineArrowOval:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeArrowStyleType.LineArrowOpen:
                    writer.WriteAttributeString("", "");
                    break;
            }

            switch (line.EndArrowheadWidth)
            {
                case ShapeArrowWidthType.ArrowHeadNarrow:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeArrowWidthType.ArrowHeadMedium:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeArrowWidthType.ArrowHeadWide:
                    writer.WriteAttributeString("", "");
                    break;
            }

            switch (line.EndArrowheadLength)
            {
                case ShapeArrowLengthType.ArrowHeadShort:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeArrowLengthType.ArrowHeadMedium:
                    writer.WriteAttributeString("", "");
                    break;
                case ShapeArrowLengthType.ArrowHeadLong:
                    writer.WriteAttributeString("", "");
                    break;
            }
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    public ShapeDrawingWriter()
    {
    }
}
