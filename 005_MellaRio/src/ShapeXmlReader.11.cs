/*
 * Builds one drawing-anchor shape from XML and reads chart shapes from a saved copy of that XML.
 * ReadShape copies the current element into a MemoryStream and scans it once to decide between a
 * text box, a preset-geometry shape and a generic shape, collecting shadow settings on the way. It
 * then rewinds the stream and hands a fresh reader to TextBoxPropertyReader. The copy goes back to
 * the caller through the ref parameter. ReadChartShape takes such a stream, rewinds it, collects
 * naming attributes, and adds a chart whose relations are parsed while the worksheet's DataHolder
 * is briefly attached to it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;


internal partial class ShapeXmlReader {
    /// <summary>
    /// The first scan only classifies the shape and gathers shadow values. All shape objects are
    /// built after the stream is replayed, so the property readers see the element from its start.
    /// </summary>
    private XlsShape ReadShape(XmlReader reader, XlsWorksheetBase sheet, string partPath, List<string> names, ref MemoryStream shapeStream) {
        (reader as XmlTextReader).WhitespaceHandling = WhitespaceHandling.All;
        shapeStream = this.CopyElementToStream(reader);
        (reader as XmlTextReader).WhitespaceHandling = WhitespaceHandling.Significant;
        // The copy is rewound and read through a new reader, so the caller's reader stays at the
        // end of the element.
        shapeStream.Position = 0L;
        reader = UtilityMethods.CreateReader(shapeStream);
        ExcelShapeType shapeType = ExcelShapeType.Unknown;
        PrstGeomShapeType geometryType = PrstGeomShapeType.Rect;
        XlsShape shape = null;
        int? shapeId = null;
        // These shadow values stay 0 unless their attributes parse. A 0 later means "leave the
        // shadow's own default".
        int transparency = 0;
        int blur = 0;
        int distance = 0;
        int angle = 0;
        int size = 0;
        string colorName = null;
        string colorValue = null;
        SpreadsheetPartWriter holder = sheet.DataHolder;
        RelationsCollection relations = holder.ChartRelations();
        ChartDataRecords package = holder.Package();
        string formulaLink = null;
        string name = null;
        int value;
        // The formula link comes from the node the new reader is on before the scan starts. It is
        // used for text boxes and geometry shapes only.
        if (reader.MoveToAttribute(@""))
        {
            formulaLink = reader.Value;
        }
        while (reader.NodeType != XmlNodeType.None)
        {
            reader.Read();
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            if (reader.LocalName == @"")
            {
                // A true flag marks a text box and ends the whole scan at once, so no geometry or
                // shadow data is gathered for it.
                if (reader.MoveToAttribute(@"") && XmlConvert.ToBoolean(reader.Value))
                {
                    shapeType = ExcelShapeType.TextBox;
                    break;
                }
                continue;
            }
            // The id and name are captured only when alternate content is enabled. Ids that are
            // not integers are skipped, and shapeId stays null.
            if (enableAlternateContent && reader.LocalName == @"" && reader.MoveToAttribute(@""))
            {
                int id;
                if (int.TryParse(reader.Value, out id))
                {
                    shapeId = id;
                }
                if (reader.MoveToAttribute(@""))
                {
                    name = reader.Value;
                }
                continue;
            }
            if (reader.LocalName != @"")
            {
                continue;
            }
            // This inner loop runs to the end of the buffered element. Geometry detection and
            // shadow parsing may both happen in it.
            while (reader.NodeType != XmlNodeType.None)
            {
                reader.Read();
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == @"" && reader.MoveToAttribute(@""))
                {
                    char[] chars = reader.Value.ToCharArray();
                    // The first letter is upper-cased so the XML value matches the enum member
                    // names. Enum.Parse is case-sensitive here.
                    chars[0] = char.ToUpper(chars[0]);
                    string geometryName = new string(chars);
                    try
                    {
                        geometryType = (PrstGeomShapeType)Enum.Parse(typeof(PrstGeomShapeType), geometryName, false);
                        shapeType = ExcelShapeType.PrstGomShape;
                    }
                    catch
                    {
                        // An unknown geometry name turns the shape into a generic one and leaves
                        // the inner loop. The outer loop then keeps reading.
                        shapeType = ExcelShapeType.Unknown;
                        break;
                    }
                }
                if (reader.NodeType != XmlNodeType.Element || reader.LocalName != @"")
                {
                    continue;
                }
                reader.Read();
                if (reader.NodeType != XmlNodeType.Element || reader.LocalName != @"")
                {
                    continue;
                }
                if (reader.MoveToAttribute(@"") && int.TryParse(reader.Value, out value))
                {
                    // Integer division truncates. A raw value of 50800 gives 4, while 12000 gives
                    // 0, which leaves blur at its default.
                    blur = value / 12700;
                }
                if (reader.MoveToAttribute(@"") && int.TryParse(reader.Value, out value))
                {
                    distance = value / 12700;
                }
                if (reader.MoveToAttribute(@"") && int.TryParse(reader.Value, out value))
                {
                    // For example, 2700000 becomes 45. Any value under 60000 gives 0, so the angle
                    // is not applied.
                    angle = value / 60000;
                }
                if (reader.MoveToAttribute(@"") && int.TryParse(reader.Value, out value))
                {
                    size = value / 1000;
                }
                reader.Read();
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == @"")
                {
                    if (reader.MoveToAttribute(@""))
                    {
                        colorName = reader.Value;
                    }
                    reader.Read();
                    if (reader.NodeType == XmlNodeType.Element && reader.LocalName == @"" && reader.MoveToAttribute(@"") && int.TryParse(reader.Value, out value))
                    {
                        // Transparency is 100 minus the scaled value. For example, 40000 gives 100
                        // - 40 = 60.
                        transparency = 100 - value / 1000;
                    }
                }
                if (reader.NodeType != XmlNodeType.Element || reader.LocalName != @"")
                {
                    continue;
                }
                if (reader.MoveToAttribute(@""))
                {
                    colorValue = reader.Value;
                }
                reader.Read();
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == @"" && reader.MoveToAttribute(@"") && int.TryParse(reader.Value, out value))
                {
                    // This element sets the same transparency as the one above. Whichever is read
                    // last wins.
                    transparency = 100 - value / 1000;
                }
            }
        }
        // The stream is rewound again because the scan consumed the previous reader.
        shapeStream.Position = 0L;
        reader = UtilityMethods.CreateReader(shapeStream);
        // On a ShapeWorksheet only text boxes are built with full properties. Every other shape
        // falls through to the generic path.
        if (sheet is ShapeWorksheet && shapeType != ExcelShapeType.TextBox)
        {
            shapeType = ExcelShapeType.Unknown;
        }
        if (shapeType == ExcelShapeType.TextBox)
        {
            ITextBoxLinkShape textBox = sheet.Shapes.AddTextBox();
            if (formulaLink != null && formulaLink.Length > 0)
            {
                textBox.FormulaLink = string.Format(@"", formulaLink);
            }
            shape = (XlsShape)textBox;
            // Text properties are read from the replayed reader. The shape id is applied
            // afterwards, so it replaces any id set while those properties were read.
            TextBoxPropertyReader.ReadTextBoxProperties((ITextBox)textBox, reader, relations, partPath, names, package, this);
            if (shapeId.HasValue)
            {
                shape.ShapeId = shapeId.Value;
            }
            return shape;
        }
        if (shapeType == ExcelShapeType.PrstGomShape)
        {
            IPrstGeomShape geometryShape = sheet.Shapes.AddPrstGeomShape(geometryType);
            shape = (XlsShape)geometryShape;
            if (formulaLink != null && formulaLink.Length > 0)
            {
                if (formulaLink.StartsWith(@""))
                {
                    // When the link starts with the checked prefix, its first character is dropped
                    // before formatting.
                    formulaLink = formulaLink.Substring(1, formulaLink.Length - 1);
                }
                geometryShape.FormulaLink = string.Format(@"", formulaLink);
            }
            TextBoxPropertyReader.ReadTextBoxProperties((ITextBox)geometryShape, reader, relations, partPath, names, package, this);
            if (shapeId.HasValue)
            {
                shape.ShapeId = shapeId.Value;
            }
            // The shadow is changed only when a colour was found. Without one, the parsed blur,
            // distance, angle and size are ignored.
            if (colorName == null && colorValue == null)
            {
                return shape;
            }
            if (blur != 0)
            {
                geometryShape.Shadow.Blur = blur;
            }
            if (distance != 0)
            {
                geometryShape.Shadow.Distance = distance;
            }
            if (angle != 0)
            {
                geometryShape.Shadow.Angle = angle;
            }
            if (size != 0)
            {
                geometryShape.Shadow.Size = size;
            }
            // Transparency is always assigned here. It can be 0 when no alpha element was present.
            geometryShape.Shadow.Transparency = transparency;
            // An explicit colour value takes priority over a colour name. The value gets the
            // literal prefix so ColorTranslator.FromHtml can parse it.
            if (colorValue != null)
            {
                geometryShape.Shadow.Color = ColorTranslator.FromHtml(@"" + colorValue);
            }
            else
            {
                geometryShape.Shadow.Color = Color.FromName(colorName);
            }
            geometryShape.Shadow.HasCustomStyle = true;
            return shape;
        }
        // The generic shape keeps only the id and name. It is registered directly in InnerShapes
        // rather than through the Shapes collection.
        shape = new XlsShape((ApplicationHost)sheet.AppImplementation, sheet.InnerShapes);
        if (shapeId.HasValue)
        {
            shape.ShapeId = shapeId.Value;
        }
        if (name != null)
        {
            shape.Name = name;
        }
        sheet.InnerShapes.AddShape(shape);
        return shape;
    }
    private XlsShape ReadChartShape(MemoryStream shapeStream, XlsWorksheetBase sheet, string partPath) {
        if (shapeStream == null)
        {
            throw new ArgumentNullException(@"");
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(@"");
        }
        shapeStream.Position = 0L;
        XmlReader reader = UtilityMethods.CreateReader(shapeStream);
        reader.Read();
        string name = null;
        // The id defaults to an empty string. int.Parse further down throws a FormatException if
        // no numeric id was captured.
        string shapeId = @"";
        string description = null;
        string title = null;
        // The scan stops at the chart element or at the end of the stream. Naming attributes are
        // taken from any matching element before that point, and a later match replaces an earlier
        // one.
        while (reader.LocalName != @"" && reader.NodeType != XmlNodeType.None)
        {
            if (reader.LocalName == @"" && reader.MoveToAttribute(@""))
            {
                name = reader.Value;
                if (reader.MoveToAttribute(@""))
                {
                    shapeId = reader.Value;
                }
                if (reader.MoveToAttribute(@""))
                {
                    description = reader.Value;
                }
                if (reader.MoveToAttribute(@""))
                {
                    title = reader.Value;
                }
            }
            reader.Read();
        }
        XlsChartShape chartShape = null;
        // No chart is created unless the target element was reached. Otherwise the method returns
        // null.
        if (reader.LocalName == @"")
        {
            chartShape = (XlsChartShape)(sheet.Charts as XlsWorksheetChartsCollection).Add();
            XlsChart chart = chartShape.ChartObject;
            SpreadsheetPartWriter holder = sheet.DataHolder;
            ChartDataRecords package = holder.Package();
            RelationsCollection relations = holder.ChartRelations();
            // The worksheet's DataHolder is attached to the chart only while its relations are
            // parsed. It is then set back to null so the chart does not keep holding it.
            chart.DataHolder = holder;
            this.ParseChartRelations(reader, chart, relations, package, partPath);
            ((XlsWorksheetBase)chart).DataHolder = null;
            if (name != null)
            {
                chartShape.Name = name;
            }
            if (description != null)
            {
                chartShape.AlternativeText = description;
            }
            if (title != null)
            {
                chartShape.AlternativeTextTitle = title;
            }
            // The id is applied last, after the chart has been added to the collection and its
            // relations parsed.
            chartShape.ShapeId = int.Parse(shapeId);
        }
        return chartShape;
    }
}
